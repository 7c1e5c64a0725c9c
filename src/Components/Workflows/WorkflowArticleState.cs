using System;

namespace EvriRen.Modules.LanraVexNews.Workflows
{
    // the article in one state of its workflow; read back, one entry per user who finished it (EditStatus, by, on)
    [Serializable]
    public class WorkflowArticleState
    {
        public int ArticleId { get; set; }
        public int StateId { get; set; }
        public ArticleWorkflowStateStatus Status { get; set; }
        public int FinishedByUserId { get; set; }
        public string FinishedByUserDisplayName { get; set; }
        public string StateTitle { get; set; }
        public ArticleWorkflowStateEditedStatus EditStatus { get; set; }
        public DateTime DateCreate { get; set; }
    }
}
