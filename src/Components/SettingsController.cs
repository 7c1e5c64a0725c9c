/*
 * Both kinds of settings are read through SettingsDB, which creates a missing row before reading
 * it, so a read can also write to the database. Module settings are only read once portal settings
 * exist. The classes below are filled by matching each property to the database column of the same
 * name. NewsModuleSettings extends the shared NewsSettings with per-module values, and the
 * editor's permissions and notifications take these objects as input.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    // the module's settings: the portal's (LanraVexNews_PortalSettings) and each module's (LanraVexNews_ModuleSettings)
    public class SettingsController
    {
        // the portal's settings; a portal without them gets the install's defaults
        public NewsPortalSettings GetPortalSettings(int portalId)
        {
            return SettingsDB.GetPortalSettings(portalId);
        }

        // the module's settings; a module without them gets the install's defaults; none without the portal's settings
        public NewsModuleSettings GetModuleSettings(NewsPortalSettings portalSettings, int moduleId)
        {
            // A null portalSettings returns null without touching the database, and GetPermissions
            // then returns null too.
            return portalSettings == null ? null : SettingsDB.GetModuleSettings(moduleId);
        }

        /// <summary>
        /// Holds the values NewsModuleSettings inherits; SettingsDB.Fill sets these as well,
        /// because it walks inherited properties.
        /// </summary>
        [Serializable]
        public class NewsSettings
        {
            public int WorkflowId { get; set; }
            /// <summary>
            /// Stored as an integer; Fill turns it into the enum, so a number with no named member
            /// still loads.
            /// </summary>
            public TextEditorType TextEditorType { get; set; }
            public int TextEditorMaxChar { get; set; }
            public int TextEditorArticleMaxChar { get; set; }
            public bool AllowComments { get; set; }
            public string CommentsSource { get; set; }
            public bool SimpleForumAllCategoriesDefault { get; set; }
            /// <summary>
            /// Null when the column is NULL.
            /// </summary>
            public int? SimpleForumDefaultCategory { get; set; }
            public bool ContactEmailByArticle { get; set; }
            public bool EnableAuthorAliases { get; set; }
            public bool EnableThemeChange { get; set; }
            /// <summary>
            /// A NULL column gives an empty string rather than null, as for every string property
            /// here.
            /// </summary>
            public string CustomResxFolder { get; set; }
            public DirectPublishState DirectPublishDefaultState { get; set; }
            public bool PreventArticleDeletion { get; set; }
            public bool UserCanEditOnlyTheirArticles { get; set; }
            public bool UserCanSeeOnlyTheirGalleries { get; set; }
            public bool EnableGalleryIntegration { get; set; }
            public bool AutomaticallySetMainArticleImage { get; set; }
            public bool AutomaticallyDisplayGalleryInArticle { get; set; }
            public bool DisplayMainArticleImageInGallery { get; set; }
            public int CFUserSelectionType { get; set; }
            public string CropResizeMode { get; set; }
            public int ImageResizeWidth { get; set; }
            public int ImageResizeHeight { get; set; }
            public bool ResizeUploadImage { get; set; }
            public int TokenWidth { get; set; }
            public int TokenHeight { get; set; }
            public string TokenCSSClass { get; set; }
            public bool TokenResizeCrop { get; set; }
            public bool TokenLightBox { get; set; }
            public bool TokenTitle { get; set; }
            public bool TokenDescription { get; set; }

            // where the articles open: DynamicSharedConstants.Info for the editor's page and module, else "tabId.moduleId";
            // the social networks' and the journal's own targets, empty for OpenInTab
            public string OpenInTab { get; set; }
            public string ModuleToOpenFacebookDetails { get; set; }
            public string ModuleToOpenTwitterDetails { get; set; }
            public string ModuleToOpenLinkedInDetails { get; set; }
            public string ModuleToOpenGroupActivity { get; set; }
            public string ModuleToOpenUserActivity { get; set; }
        }

        [Serializable]
        public class NewsModuleSettings : NewsSettings
        {
            /// <summary>
            /// The module whose own rows PermissionsDB looks for before falling back to the
            /// portal's rows.
            /// </summary>
            public int ModuleID { get; set; }
            public bool ApproveArticles { get; set; }
            public bool CommentsPMSource { get; set; }
            public bool CFEnableGroupSelection { get; set; }
            public int? CFSelectedGroup { get; set; }

            // the default publish date of a new article: 0 now, 1 PublishDateValue, 2..8 the next Monday..Sunday at PublishDateValue's time
            public int PublishDateValueType { get; set; }
            /// <summary>
            /// Fill marks dates as UTC without converting them, so the stored clock time is taken
            /// as UTC.
            /// </summary>
            public DateTime? PublishDateValue { get; set; }

            // the default expire date: 0 days, 1 weeks, 2 months, 3 years (ExpireDateValueToAdd of them) after publishing, 4 ExpireDateValue
            public int ExpireDateValueType { get; set; }
            public int ExpireDateValueToAdd { get; set; }
            /// <summary>
            /// Read as UTC in the same way as PublishDateValue.
            /// </summary>
            public DateTime? ExpireDateValue { get; set; }

            public string GalleryDisplayData { get; set; }
            public bool LanraVexGalleryIntegrationPMSource { get; set; }
        }

        [Serializable]
        public class NewsPortalSettings
        {
            public bool DaylightSavingTime { get; set; }
            public bool UseAdminNoSkinUrl { get; set; }
            public string AdminTheme { get; set; }
            public int numOfArticleHistory { get; set; }
            public bool CustomRoles { get; set; }
            public string GoogleAPIKey { get; set; }
            public bool MapsUserLocationRequest { get; set; }
            /// <summary>
            /// For example, a stored 3 loads as an unnamed value; EdsNotifications then sends the
            /// DNN notification, because it is not Smtp, but no e-mail, because it is neither Smtp
            /// nor Both.
            /// </summary>
            public NotificationProvider NotificationProvider { get; set; }
            public bool PaymentEnabled { get; set; }
            public string PaymentCurrency { get; set; }
        }
    }
}
