namespace EvriRen.Modules.LanraVexNews
{
    public static class SharedConstants
    {
        public const string Dot = ".";
        public const string Slash = "/";

        // the folder of an article's images chosen for a revision
        public const string UploadFolder = "NewsArticleImages/";

        // resource key prefixes of the localized workflow and workflow state names
        public const string Workflow = "Workflow";
        public const string WorkflowState = "WorkflowState";
    }
}
