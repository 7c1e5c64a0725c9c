namespace EvriRen.Modules.LanraVexNews
{
    public static partial class Resources
    {
        // the article images chosen from the gallery, under the portal's home folder:
        // NewsArticleImages/{articleId}/[{revisionId}/]{file}, resized into images/ (details) and thumbs/ (main); a revision's
        // folder is the one its creation copies the article's images into and its approval copies them back from
        public const string PictureLibarayFolder = "NewsArticleImages/";
        public const string PictureLibarayMapFolder = "NewsArticleImages/";
        /// <summary>
        /// This is the separator after the article's id. FillArticleForm builds e.g.
        /// NewsArticleImages/12/thumbs/photo.jpg from it.
        /// </summary>
        public const string PictureLibarayThumbnailFolder = "/";
        public const string PictureLibarayMapThumbnailFolder = "/";
        public const string RevisionsFolder = "";
        public const string ArticleRevisions = "/";
        public const string ArticleRevisionsMap = "/";
        public const string ImageLibraryFolder = "images/";
        public const string ThumbnailLibraryFolder = "thumbs/";
        /// <summary>
        /// These folder names end in "/", so a file name is appended to them directly.
        /// </summary>
        public const string DetailsImageFolder = "images/";
        public const string ThumbFolder = "thumbs/";
        public const string NewImagesFolder = "NewsArticleImages/images/";
        public const string NewThumbnailFolder = "NewsArticleImages/thumbs/";

        // the Chameleon gallery's themes (each with its skin.xml) and layouts, under the module's folder
        public const string ChameleonThemesFolder = "ChameleonGallery/Themes/";
        /// <summary>
        /// This XPath selects every style element of a theme's skin.xml.
        /// </summary>
        public const string SettingsSelNode = "/skin/styles/style";
        public const string TemplateSkinPath = "ChameleonGallery/Layouts/";
        public const string TemplateSkinWildCard = "*.html";
        public const string WidthDefaultFixed = "600";
        public const string WidthDefaultResponsive = "100";

        // kept on the gallery settings panel after a postback that one of its own controls made
        public const string DisplayBlock = "display: block;";
    }
}
