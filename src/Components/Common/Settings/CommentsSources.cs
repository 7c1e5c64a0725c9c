namespace EvriRen.Modules.LanraVexNews.Common.Settings
{
    // the module setting CommentsSource: where the articles' comments are kept
    public static class CommentsSources
    {
        public const string SimpleForum = "SimpleForum";
    }
}
