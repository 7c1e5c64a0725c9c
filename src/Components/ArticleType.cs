namespace EvriRen.Modules.LanraVexNews
{
    // the values of the detail type radio list
    public static class ArticleType
    {
        public const string Text = "Text";
        public const string PageName = "Page";
        public const string File = "File";
        public const string Link = "Link";
        public const string None = "None";
    }
}
