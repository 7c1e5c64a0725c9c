namespace EvriRen.Modules.LanraVexNews
{
    public static class DynamicSharedConstants
    {
        // the editor's resource file is the module's App_LocalResources/AddEditArticle.ascx.resx, not the one beside the control
        public const string AdministrationPath = "Administration/";
        public const string ArticleFolder = "";

        // cache key prefix of the user who holds an article's edit lock
        public const string ArticleLock = "LanraVexNews_ArticleLock_";

        // an article's own folder under the portal's home folder: NewsArticleImages/{articleId}/
        public const string ArticleImagesFolder = "NewsArticleImages/";
        /// <summary>
        /// like the folders above, these end in "/" so a name can be appended to them directly.
        /// </summary>
        public const string EditorImageFolder = "thumbs/";
        public const string DetailsFolder = "images/";

        // what the workflow and state names lose, and the suffix they gain, to become resource keys
        public const string Space = " ";
        public const string ResourceKeySuffix = ".Text";

        // the module setting OpenInTab when articles open on the editor's own page and module
        public const string OpenInCurrentTab = "0";

        /// <summary>
        /// comma separated without dots, and it holds png and gif as well.
        /// </summary>
        public const string Gallery_file_filter_extension_jpg_jpeg = "jpg,jpeg,png,gif";

        // a short date pattern with a two-digit day also takes one-digit days
        public const string TwoDigitDayFormat = "dd";
        public const string OneDigitDayFormat = "d";

        // ids of the controls of the event costs by attendee option
        public const string literal_EventPaymentByAttendes_dynamicId = "literal_EventPaymentByAttendes_";
        public const string txt_paymentByAttendee_dynamicId = "txt_paymentByAttendee_";
    }
}
