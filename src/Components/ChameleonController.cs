/*
 * Loads and saves the settings of the Chameleon image gallery through GallerySettingsStore, keyed
 * by portal and optionally by module and article. CalculateAndSaveSettings derives the image panel
 * and slideshow thumbnail sizes from the chosen template and image sizes before storing them.
 * GetSettings shrinks the loaded panel height to leave room for a gallery selector strip when an
 * article has several galleries. Saving through CalculateAndSaveSettings recomputes the panel
 * height, so a shrunk value from GetSettings is not written back.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    public class ChameleonController
    {
        /// <summary>
        /// The same name is handed to GallerySettingsStore for loading and for saving, so both read
        /// and write one store.
        /// </summary>
        const string Table = "LanraVexNews_ChameleonSettings";

        // the height of the gallery selector strip shown above the image panel when an article has several galleries
        const int GallerySelectorHeight = 40;

        // the values of ddlChameleonGalleryHeightType
        public enum HeightReference
        {
            /// <summary>
            /// The panel height follows the main image's proportions, scaled to the responsive
            /// width.
            /// </summary>
            MainImage = 0,
            /// <summary>
            /// The panel height is the responsive height as entered.
            /// </summary>
            FixedHeight = 1
        }

        public enum MainImageResizeModeMethods
        {
            Proportional = 0,
            Crop = 1
        }

        [Serializable]
        public class ChameleonSettings
        {
            public int PortalID { get; set; }
            public int? ModuleID { get; set; }
            public int? ArticleID { get; set; }
            public bool Responsive { get; set; }
            public int MainImageWidth { get; set; }
            public int MainImageHeight { get; set; }
            public HeightReference HeightReference { get; set; }
            public int ResponsiveMainImageWidth { get; set; }
            public int ResponsiveMainImageHeight { get; set; }
            public int JpegQuality { get; set; }
            public string Theme { get; set; }
            public string ThemeStyle { get; set; }
            public string Template { get; set; }
            public MainImageResizeModeMethods MainImageResizeMode { get; set; }
            public GalleryLightboxType GalleryLightbox { get; set; }
            public bool ShowLinkToGravityGallery { get; set; }
            public int? GravityModuleTabId { get; set; }
            public int? GravityModuleModuleId { get; set; }
            public int ImapgePanelWidth { get; set; }
            public int ImapgePanelHeight { get; set; }
            public int SSThumbImageWidth { get; set; }
            public int SSThumbImageHeight { get; set; }

            /// <summary>
            /// Starting values of a new settings object: a 600×400 main image, 1200×800 responsive
            /// size and JPEG quality 90. Theme, style and template start as empty text and the
            /// lightbox as PrettyPhoto, while panel and thumbnail sizes stay 0 until
            /// CalculateAndSaveSettings runs.
            /// </summary>
            public ChameleonSettings()
            {
                MainImageWidth = 600;
                MainImageHeight = 400;
                ResponsiveMainImageWidth = 1200;
                ResponsiveMainImageHeight = 800;
                JpegQuality = 90;
                Theme = "";
                ThemeStyle = "";
                Template = "";
                GalleryLightbox = GalleryLightboxType.PrettyPhoto;
            }
        }

        public ChameleonSettings GetSettings(int portalId, int? moduleId, int? articleId, bool multipleGalleries)
        {
            ChameleonSettings settings = GallerySettingsStore.Load<ChameleonSettings>(Table, portalId, moduleId, articleId);
            // A null result from the store is returned as is. With several galleries the panel
            // loses the 40 px strip but never drops below 1: a stored height of 400 becomes 360.
            if (settings != null && multipleGalleries)
                settings.ImapgePanelHeight = Math.Max(1, settings.ImapgePanelHeight - GallerySelectorHeight);
            return settings;
        }

        // works out the image panel and slideshow thumbnail sizes from the chosen layout, then stores the settings
        public void CalculateAndSaveSettings(ChameleonSettings settings)
        {
            // The template name is lowercased before the check, and a null template is treated as
            // empty text.
            settings.Responsive = (settings.Template ?? "").ToLower().Contains(Literals.ResponsiveString);
            if (settings.Responsive)
            {
                settings.ImapgePanelWidth = settings.ResponsiveMainImageWidth;
                // With the main image as reference, a 600×400 main image and a responsive width of
                // 1200 give 1200*400/600 = 800. Integer division truncates the result, and
                // Math.Max keeps a zero main width from dividing by zero.
                settings.ImapgePanelHeight = settings.HeightReference == HeightReference.FixedHeight
                    ? settings.ResponsiveMainImageHeight
                    : settings.ResponsiveMainImageWidth * settings.MainImageHeight / Math.Max(1, settings.MainImageWidth);
            }
            else
            {
                // Fixed layouts use the main image size directly and ignore the responsive sizes.
                settings.ImapgePanelWidth = settings.MainImageWidth;
                settings.ImapgePanelHeight = settings.MainImageHeight;
            }
            // Thumbnails are a fifth of the panel, at least 1 px each way: a 600×400 panel gives
            // 120×80.
            settings.SSThumbImageWidth = Math.Max(1, settings.ImapgePanelWidth / 5);
            settings.SSThumbImageHeight = Math.Max(1, settings.ImapgePanelHeight / 5);
            // Stored under the portal, module and article ids carried in the settings object
            // itself.
            GallerySettingsStore.Save(Table, settings, settings.PortalID, settings.ModuleID, settings.ArticleID);
        }
    }
}
