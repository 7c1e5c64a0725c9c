using System;
using System.Collections.Generic;

namespace EvriRen.Modules.LanraVexNews.Workflows
{
    // a state of a workflow, and where an article is in it: Id is the article's row in the state (0 when it has none)
    [Serializable]
    public class WorkflowStateViewMeta
    {
        public WorkflowStateViewMeta()
        {
            WorkflowArticleState = new List<WorkflowArticleState>();
        }

        public int Id { get; set; }
        public int StateId { get; set; }
        public string Title { get; set; }
        public int SortOrder { get; set; }
        public int SmallestSortOrder { get; set; }
        public WorkflowStateType WorkflowStateType { get; set; }
        public bool AllUserEdit { get; set; }
        public bool CanuserApprove { get; set; }
        public List<string> Roles { get; set; }
        public string ApproveText { get; set; }
        public string ApproveHelpText { get; set; }
        public string RejectText { get; set; }
        public string RejectHelpText { get; set; }
        public ArticleWorkflowStateStatus StateStatus { get; set; }
        // the article is not (or no longer) in this state: it never reached it, or it was sent back from it
        public bool IsUnpublishedArticleState { get; set; }
        public List<WorkflowArticleState> WorkflowArticleState { get; set; }
    }
}
