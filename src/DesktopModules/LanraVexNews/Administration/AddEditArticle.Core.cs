using static EvriRen.Modules.LanraVexNews.SettingsController;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle
    {
        // under the portal's home folder: a new article's images until it is stored (one folder per editor session, hfGUID),
        // and the galleries (LanraVexGallery/{categoryId}/{galleryId}/)
        private const string ArticleManagerArtImgPath = "NewsArticleImages/tmp/";
        private const string ArticleManagerArtGalPath = "LanraVexGallery/";

        // the portal's settings of the module (the admin theme of the editor)
        private NewsPortalSettings settings
        {
            get { return GetNewsPortalConfig(); }
        }
    }
}
