using System;

namespace EvriRen.Modules.LanraVexNews.Workflows
{
    // a finished step of an article that has left its workflow
    [Serializable]
    public class WorkflowArticleStateLog
    {
        public int ArticleId { get; set; }
        public int StateId { get; set; }
        public int UserId { get; set; }
        public ArticleWorkflowStateEditedStatus EditStatus { get; set; }
        public DateTime DateFinished { get; set; }
    }
}
