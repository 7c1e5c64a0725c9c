/*
 * Gives gallery kinds that differ only in their table one settings shape and one load and save
 * path. A subclass passes its table name to the constructor, and GetSettings and
 * InsertUpdateSettings hand that name to GallerySettingsStore together with the portal, module and
 * article keys. TSettings must derive from the nested MediaGallerySettings, and the new()
 * constraint lets it be created without arguments.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    // the audio and the video gallery keep the same settings, each kind in its own table
    public abstract class MediaGalleryController<TSettings> where TSettings : MediaGalleryController<TSettings>.MediaGallerySettings, new()
    {
        /// <summary>
        /// Fixed at construction, so every load and save of this controller goes to the same table.
        /// </summary>
        readonly string table;

        protected MediaGalleryController(string table)
        {
            this.table = table;
        }

        [Serializable]
        public class MediaGallerySettings
        {
            public int PortalID { get; set; }
            /// <summary>
            /// ModuleID and ArticleID may be null and are passed on to the store as keys just as
            /// they are.
            /// </summary>
            public int? ModuleID { get; set; }
            public int? ArticleID { get; set; }
            public int ThumbWidth { get; set; }
            public int ThumbHeight { get; set; }
            public int NumOfColumns { get; set; }
            public int ItemsPerPage { get; set; }
            public string GalleryTheme { get; set; }
            public bool ShowTitle { get; set; }
            public bool ShowDescription { get; set; }

            public MediaGallerySettings()
            {
                ThumbWidth = 100;
                ThumbHeight = 100;
                NumOfColumns = 4;
                ItemsPerPage = 20;
                GalleryTheme = "Light";
            }
        }

        public TSettings GetSettings(int portalId, int? moduleId, int? articleId)
        {
            return GallerySettingsStore.Load<TSettings>(table, portalId, moduleId, articleId);
        }

        public void InsertUpdateSettings(TSettings settings)
        {
            // The keys come from the settings object itself, so its PortalID, ModuleID and
            // ArticleID must be set before saving.
            GallerySettingsStore.Save(table, settings, settings.PortalID, settings.ModuleID, settings.ArticleID);
        }
    }
}
