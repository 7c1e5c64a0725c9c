namespace EvriRen.Modules.LanraVexNews
{
    public static partial class Literals
    {
        // gallery media types (LanraVexNews_GalleryMedia.MediaType) and what Info says of a video
        public const string Image = "image";
        public const string VideoUrl = "video";
        public const string EmbedVideo = "embed";
        public const string YouTubeInfo = "YouTube";
        public const string VimeoInfo = "Vimeo";
        public const string WistiaInfo = "Wistia";
        public const string MP4Info = "mp4";

        // the gallery display type and the layout choices of the gallery settings
        public const string Chameleon = "Chameleon Slider";
        public const string FixedString = "FixedWidth";
        public const string ResponsiveString = "responsive";

        // ViewState keys of the main and details article image chosen from the media: the keys under which
        // SaveEditArticle reads the article's images (SaveArticle reads them as CST_IMAGE and CST_DETAILSIMAGE)
        public const string Img = "DefaultArticleImageUrl";
        public const string DetailsImg = "DefaultGalleryImageUrl";
        public const string sendtwitter = "sendtwitter";

        public const string SrcFormat = "src";
        public const string Style = "style";
        public const string Text = "Text";
        public const string Value = "Value";
        public const string True = "1";
        public const string Zero = "0";
    }
}
