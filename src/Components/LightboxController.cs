/*
 * Keeps lightbox gallery settings for a portal, module or article in LanraVexNews_LightboxSettings
 * and leaves the storage to GallerySettingsStore through instance methods.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    public class LightboxController
    {
        const string Table = "LanraVexNews_LightboxSettings";

        /// <summary>
        /// Each property maps to a column of the same name, with enums stored as integers and
        /// booleans as 1 or 0.
        /// </summary>
        [Serializable]
        public class LightboxSettings
        {
            public int PortalID { get; set; }
            public int? ModuleID { get; set; }
            public int? ArticleID { get; set; }
            public int ThumbWidth { get; set; }
            public int ThumbHeight { get; set; }
            public int JpegQuality { get; set; }
            public int NumOfColumns { get; set; }
            public int ItemsPerPage { get; set; }
            public string GalleryTheme { get; set; }
            public bool ShowTitle { get; set; }
            public bool ShowDescription { get; set; }
            public bool ShowLightBoxTitle { get; set; }
            public bool ShowLightBoxDescription { get; set; }
            public LightboxResizeMethods ThumbnailResizeMethod { get; set; }
            public bool Responsive { get; set; }
            public GalleryLightboxType GalleryLightbox { get; set; }

            /// <summary>
            /// These values are the defaults for new settings and for any column that holds null
            /// when it is loaded.
            /// </summary>
            public LightboxSettings()
            {
                ThumbWidth = 100;
                ThumbHeight = 100;
                JpegQuality = 90;
                NumOfColumns = 4;
                ItemsPerPage = 20;
                GalleryTheme = "Light";
                GalleryLightbox = GalleryLightboxType.PrettyPhoto;
            }
        }

        /// <summary>
        /// Returns null when there is no article, module or portal row, so callers get no defaults
        /// in that case.
        /// </summary>
        public LightboxSettings GetSettings(int portalId, int? moduleId, int? articleId)
        {
            return GallerySettingsStore.Load<LightboxSettings>(Table, portalId, moduleId, articleId);
        }

        /// <summary>
        /// Replaces the row of the scope the settings name: the article row if ArticleID is set,
        /// else the module or portal row.
        /// </summary>
        public void InsertUpdateSettings(LightboxSettings settings)
        {
            GallerySettingsStore.Save(Table, settings, settings.PortalID, settings.ModuleID, settings.ArticleID);
        }
    }
}
