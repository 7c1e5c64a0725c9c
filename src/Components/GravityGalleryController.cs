/*
 * Loads and saves GravityGallerySettings in its table through GallerySettingsStore. On save, the
 * scope comes from the settings' own PortalID, ModuleID and ArticleID.
 */
namespace EvriRen.Modules.LanraVexNews
{
    public class GravityGalleryController
    {
        const string Table = "LanraVexNews_GravityGallerySettings";

        public static GravityGallerySettings LoadSettings(int portalId, int? moduleId, int? articleId)
        {
            return GallerySettingsStore.Load<GravityGallerySettings>(Table, portalId, moduleId, articleId);
        }

        public static void InsertUpdateSettings(GravityGallerySettings settings)
        {
            GallerySettingsStore.Save(Table, settings, settings.PortalID, settings.ModuleID, settings.ArticleID);
        }
    }
}
