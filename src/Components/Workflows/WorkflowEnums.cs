namespace EvriRen.Modules.LanraVexNews.Workflows
{
    // the kind of a workflow; Basic and Simple are the older names of the one-state direct publish workflow
    public enum Workflowtype
    {
        NoWorkflow = 0,
        DirectPublish = 1,
        Basic = 1,
        Simple = 1,
        WithReviewer = 2,
        Recurring = 3
    }

    // what a state means for the article in it: Draft is where the author writes it, PublishedUnapprovedArticle waits
    // for the approval of the state's roles, ArticleAdded publishes the article, RejectedArticle is where a rejected article goes
    public enum WorkflowStateType
    {
        Draft = 0,
        ArticleAdded = 1,
        PublishedUnapprovedArticle = 2,
        RejectedArticle = 3
    }

    // the article's status in one state of its workflow
    public enum ArticleWorkflowStateStatus
    {
        Pending = 0,
        Created = 1,
        Approved = 2,
        Rejected = 3
    }

    // what one user did to the article in a state
    public enum ArticleWorkflowStateEditedStatus
    {
        NotApproved = 0,
        Approved = 1,
        Rejected = 2
    }
}
