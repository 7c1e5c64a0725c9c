using System.Web.UI.WebControls;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle
    {
        // ViewState keys: the galleries included in the article (as btnIntegGallery_Click and ToggleDisplayGallery keep them)
        // and the main and details image chosen from the media (as SetArticleImageFromMedia keeps them)
        private const string CST_ARTICLEGALLERIES = "IncGalleryList";
        private const string CST_IMAGE = Literals.Img;
        private const string CST_DETAILSIMAGE = Literals.DetailsImg;

        // LoadGallerySettings shows the settings stored with the article being edited (SaveArticle and SaveEditArticle store them by ArticleID)
        private int? GallerySettingsArticleId
        {
            get { return IsArticleEditMode ? (int?)Article_EDITING.ArticleID : null; }
        }

        // the embed video validators (cvMainGalleryAddEmbedVideo, cvSharedAddEmbedVideo, cvCustomAddEmbedVideo):
        // only a YouTube, Vimeo or Wistia address makes a video item
        protected void cvAddEmbedVideo_ServerValidate(object source, ServerValidateEventArgs args)
        {
            string info, videoId, embedUrl;
            args.IsValid = GalleryDataAccess.ParseVideoUrl(args.Value, out info, out videoId, out embedUrl);
        }
    }
}
