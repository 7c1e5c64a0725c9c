/*
 * Holds the state and small helpers behind the article add/edit page. The constructor gives every
 * list, string and limit a starting value, and private get/set pairs wrap the category lists,
 * settings, permissions and resource-file names. Values that must survive postbacks (template
 * group, details-image flag, temporary documents and links) live in ViewState and are created on
 * first read. Several helpers turn a gallery id, media type or flag into CSS or markup for the
 * media grid. Recursive tree walks visit the category TreeView to read checked values, check nodes
 * from a list, or link the article to checked categories through DataAccess.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;
using System.Web.UI.WebControls.WebParts;
using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexNews;
using System.Linq;
using System.Collections.Generic;
using static EvriRen.Modules.LanraVexNews.SettingsController;
using static EvriRen.Modules.LanraVexNews.PermissionsController;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Documents;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.Hosting;
using EvriRen.Modules.LanraVexNews.Workflows;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : EvriRen.Modules.LanraVexnews.Library.AdminModuleBase
    {
        #region "Properties"

        /// <summary>
        /// Hides the base Profile with a typed view of Context.Profile; the cast throws
        /// InvalidCastException if the profile is not a DefaultProfile.
        /// </summary>
        new protected DefaultProfile Profile
        {
            get { return (DefaultProfile)Context.Profile; }
        }

        /// <summary>
        /// Same pattern as Profile: a typed view of the running application instance, and the cast
        /// throws if the type differs.
        /// </summary>
        new protected ASP.global_asax ApplicationInstance
        {
            get { return (ASP.global_asax)Context.ApplicationInstance; }
        }

        /// <summary>
        /// Sets defaults before any page event runs, so list members start empty rather than null.
        /// Tags are capped at 200 and links at 50.
        /// </summary>
        public AddEditArticle()
        {
            MaxTags = 200;
            alertConfirm = string.Empty;
            WorkflowInfo = new WorkflowViewMeta();
            // Builds a JavaScript array of regex replacement rules. The first rule turns each
            // underscore or space into an underscore. The second turns a run of two or more
            // hyphens into one space, so "a--b" becomes "a b".
            jsReplaceCharacters = @"var replace______________ = [{ 
    	chars:/[____ ]/g, 
    	replacement: '_'
  },
  { 
    	chars:/[-]{2,}/g, 
    	replacement: ' '
            }];
//console.log(replace______________);
";
            // Extensions are comma-separated and have no leading dots, so matching code has to
            // compare bare extensions.
            allowexExtenzions = "gif,jpg,jpeg,png,pdf,doc,docx,xls,xlsx,mp3,wav,m3u,mp4,f4v,flv,ppt,pptx";
            languageDropdownCheckbox = string.Empty;
            includeDocumentLocalizationJS = string.Empty;
            includeDocumentLanguageJS = string.Empty;
            languageDropdownCheckboxGridViewJS = string.Empty;
            IsGalleryEditing = true;
            IsCategoryChanged = true;
            SocialQuery = string.Empty;
            askForLocation = "Please take a look at the data, and select the appropriate languages. If you are adding another language, feel free to add the copy of one existing localization, but then be sure to change the information to be correct for the new language.";
            LanguageCode = string.Empty;
            ThisDetailsImage = string.Empty;
            TemplateCustomFields = new System.Data.DataSet();
            CustomFieldsData = new System.Data.DataSet();
            // The pattern 'h:mm a' formats time as 12-hour with an AM/PM marker, for example 3:05
            // PM.
            time24h = "{pattern: 'h:mm a'}";
            IsTagsLoaded = true;
            TimeZoneOffsetMinutes = null;
            MaxLinks = 50;
            dateFormat = string.Empty;
            TimeFormat = string.Empty;
            hasGapiKey = string.Empty;
            IntegratedGalleries = new List<ArticleIntegratedGallery>();
            LoadedTemplateGroupIds = new List<int>();
            LastTriggeredByList = new List<CFLastTriggerdByList>();
            CustomFieldParentFields = new List<CustomFieldsParentHiddenField>();
            CustomFieldItems = new List<ArticleGalleryItem>();
            LocalizedCustomFieldItems = new List<ArticleGalleryItem>();
            FileUploadIdPrefixes = new List<string>();
            FileUploadFields = new List<ArticleLinkItem>();
            DynamicControls = new List<System.Web.UI.Control>();
            initTextEditorCountMaxChar = string.Empty;
            initDocumentUploadRblSelection = string.Empty;
            includeLanguageListboxFunctions = string.Empty;
            RoleListItems = new List<System.Web.UI.WebControls.ListItem>();
            PremiumRoleListItems = new List<System.Web.UI.WebControls.ListItem>();
            // The category lists are set through their setters, so their getters return an empty
            // list rather than null until another list is assigned.
            SetCheckedCategories(new List<string>());
            SetEditableCategories(new List<string>());
            SetPendingCategories(new List<string>());
            SetPaymentResourceFile(string.Empty);
            SetNotificationResourceFile(string.Empty);
        }

        private string GetPaymentResourceFile()
        {
            return PaymentResourceFile;
        }

        private void SetPaymentResourceFile(string value)
        {
            PaymentResourceFile = value;
        }

        private string GetNotificationResourceFile()
        {
            return NotificationResourceFile;
        }

        private void SetNotificationResourceFile(string value)
        {
            NotificationResourceFile = value;
        }

        /// <summary>
        /// Edit mode depends only on whether an article has been loaded; a null article means a new
        /// article is being added.
        /// </summary>
        protected bool IsArticleEditMode { get { return Article_EDITING != null; } }

        /// <summary>
        /// Passes the current user id and portal settings along with the exception, so logged
        /// entries can be traced to the editor.
        /// </summary>
        void LogError(Exception exception, string message)
        {
            LanraVexNews.DataAccess.LogException(exception, message, UserId, base.PortalSettings);
        }

        private Dictionary<string, Locale> GetLocales()
        {
            return LocalesByCode;
        }

        private void SetLocales(Dictionary<string, Locale> value)
        {
            LocalesByCode = value;
        }

        private List<string> GetCheckedCategories()
        {
            return CheckedCategories;
        }

        private void SetCheckedCategories(List<string> value)
        {
            CheckedCategories = value;
        }

        private List<string> GetEditableCategories()
        {
            return EditableCategories;
        }

        private void SetEditableCategories(List<string> value)
        {
            EditableCategories = value;
        }

        private List<string> GetPendingCategories()
        {
            return PendingCategories;
        }

        private void SetPendingCategories(List<string> value)
        {
            PendingCategories = value;
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// The first read stores 0 in ViewState, so the unboxing cast never sees null and the value
        /// is kept across postbacks.
        /// </summary>
        private int GetTemplateGroupId()
        {
            if (ViewState["TemplateGroupId"] == null)
            {
                ViewState["TemplateGroupId"] = 0;
            }

            return (int)ViewState["TemplateGroupId"];
        }

        private void SetTemplateGroupId(int value)
        {
            ViewState["TemplateGroupId"] = value;
        }

        /// <summary>
        /// Defaults to false in the same way, and the default is written into ViewState on first
        /// read.
        /// </summary>
        protected bool EnableDetailsImage
        {
            get
            {
                if (ViewState["EnableDetailsImage"] == null)
                { ViewState["EnableDetailsImage"] = false; }

                return (bool)ViewState["EnableDetailsImage"];
            }
            set
            {
                ViewState["EnableDetailsImage"] = value;
            }
        }

        /// <summary>
        /// Returns the same list instance that is stored in ViewState. Adding to it in place
        /// changes what is saved with the page, so no setter call is needed after a mutation.
        /// </summary>
        private List<DocumentTemp> GetDocumentTemps()
        {
            if (ViewState["DocumentTemps"] == null)
                ViewState["DocumentTemps"] = new List<DocumentTemp>();

            return (List<DocumentTemp>)ViewState["DocumentTemps"];
        }

        private void SetDocumentTemps(List<DocumentTemp> value)
        {
            ViewState["DocumentTemps"] = value;
        }

        /// <summary>
        /// Same lazy ViewState pattern as the document temps, keyed by "LinkTemps".
        /// </summary>
        private List<LinkTemp> GetLinkTemps()
        {
            if (ViewState["LinkTemps"] == null)
                ViewState["LinkTemps"] = new List<LinkTemp>();

            return (List<LinkTemp>)ViewState["LinkTemps"];
        }

        private void SetLinkTemps(List<LinkTemp> value)
        {
            ViewState["LinkTemps"] = value;
        }

        /// <summary>
        /// Alias for EditedArticle; IsArticleEditMode reads it.
        /// </summary>
        protected Article Article_EDITING
        {
            get { return this.EditedArticle; }
            set { this.EditedArticle = value; }
        }

        private NewsModuleSettings GetModuleSettings()
        {
            return this.ModuleSettings;
        }

        private void SetModuleSettings(NewsModuleSettings value)
        {
            this.ModuleSettings = value;
        }

        private NewsPortalSettings GetNewsPortalConfig()
        {
            return this.NewsPortalConfig;
        }

        private void SetNewsPortalConfig(NewsPortalSettings value)
        {
            this.NewsPortalConfig = value;
        }

        private Permissions GetPermissions()
        {
            return this.ArticlePermissions;
        }

        private void SetPermissions(Permissions value)
        {
            this.ArticlePermissions = value;
        }

        /// <summary>
        /// "image" maps to media-image and "video" to media-video. Any other value, including null,
        /// falls to media-sound.
        /// </summary>
        protected string GetMediaTypeClass(string mediaType)
        {
            switch (mediaType)
            {
                case "image":
                    return "media-image";
                case "video":
                    return "media-video";
                default:
                    return "media-sound";
            }
        }

        /// <summary>
        /// Compares by string: galleryId 12 against hfGalID "12" returns empty. Any other gallery
        /// gets a link whose href is the value returned by SelectCategoryNameByGalleryID.
        /// </summary>
        protected string GetCategoryName(int galleryId)
        {
            if ((galleryId.ToString() != hfGalID.Value))
                return ", <a href=\"" + LanraVexNews.DataAccess.SelectCategoryNameByGalleryID(galleryId) + "\" target=\"_blank\">Category</a>";
            else
                return String.Empty;
        }

        /// <summary>
        /// A hidden item gets "btn disabled", a visible one "eye-open".
        /// </summary>
        protected string GetShowMediaClass(bool showMedia)
        {
            if (!showMedia)
                return "btn disabled";
            else
                return "eye-open";
        }

        /// <summary>
        /// Binds the media grid. In edit mode it filters by the article's gallery, using "-1" when
        /// there is none, and by the revision entry. For a new article it filters by the gallery
        /// held in hfGalID.
        /// </summary>
        void BindArticleImages()
        {
            if (IsArticleEditMode == true)
            {
                if (Article_EDITING.ArticleGalleryID != null)
                    odsArticleImages.SelectParameters[0].DefaultValue = Article_EDITING.ArticleGalleryID.ToString();
                else
                    odsArticleImages.SelectParameters[0].DefaultValue = "-1";
                // Select parameters are addressed by position, so reordering them on the data
                // source would change which value fills which parameter.
                odsArticleImages.SelectParameters[2].DefaultValue = RevisionHistoryEntryID.ToString();

                gvArticleMediaList.DataBind();
                // The row count is stored as a string, so any reader must parse it. It is recorded
                // only in edit mode.
                ViewState["gvArticleMediaList.Rows.Count"] = gvArticleMediaList.Rows.Count.ToString();
            }
            else
            {
                odsArticleImages.SelectParameters[0].DefaultValue = hfGalID.Value;
                gvArticleMediaList.DataBind();
            }
        }

        /// <summary>
        /// Inverse of GetCategoryName: only the gallery matching hfGalID gets the active class
        /// attribute.
        /// </summary>
        protected string GetDotClass(int galleryId)
        {
            if ((galleryId.ToString() == hfGalID.Value))
                return " class='active' ";
            else
                return string.Empty;
        }

        /// <summary>
        /// Depth-first walk that removes every visited node's value from the pending list, checked
        /// or not, and links checked nodes to the article. With pending ["3","7"], a checked node 3
        /// and an unchecked child 7, both are removed and only category 3 is added. Convert.ToInt32
        /// throws on a non-numeric node value.
        /// </summary>
        private void AddCheckedCategoriesAndClearPending(System.Web.UI.WebControls.TreeNode node, int articleId)
        {
            if ((node.Checked == true))
            {
                if (GetPendingCategories().Contains(node.Value))
                {
                    GetPendingCategories().Remove(node.Value);
                }
                LanraVexNews.DataAccess.AddArticleToCategory(articleId, Convert.ToInt32(node.Value));
            }
            else
            {
                if (GetPendingCategories().Contains(node.Value))
                {
                    GetPendingCategories().Remove(node.Value);
                }
            }

            foreach (System.Web.UI.WebControls.TreeNode child in node.ChildNodes)
            {
                AddCheckedCategoriesAndClearPending(child, articleId);
            }
        }

        /// <summary>
        /// Pre-order walk, so a parent's value is appended before its children's values. A value
        /// that appears on several nodes is added once per checked node.
        /// </summary>
        private void CollectCheckedNodes(System.Web.UI.WebControls.TreeNode node, ref List<string> checkedValues)
        {
            if ((node.Checked == true))
            {
                checkedValues.Add(node.Value);
            }

            foreach (System.Web.UI.WebControls.TreeNode child in node.ChildNodes)
            {
                CollectCheckedNodes(child, ref checkedValues);
            }
        }

        /// <summary>
        /// Same walk as AddCheckedCategoriesAndClearPending, but it leaves the pending list
        /// untouched.
        /// </summary>
        private void AddArticleToCheckedCategories(System.Web.UI.WebControls.TreeNode node, int articleId)
        {
            if ((node.Checked == true))
            {
                LanraVexNews.DataAccess.AddArticleToCategory(articleId, Convert.ToInt32(node.Value));
            }

            foreach (System.Web.UI.WebControls.TreeNode child in node.ChildNodes)
            {
                AddArticleToCheckedCategories(child, articleId);
            }
        }
        #endregion

        #region "Main Tree View Methods"

        /// <summary>
        /// Only sets Checked to true, by exact string match against the checked-category list.
        /// Nodes that are already checked stay checked even when their value is absent from the
        /// list.
        /// </summary>
        private void CheckNodesFromList(System.Web.UI.WebControls.TreeNode node)
        {
            if (GetCheckedCategories().Contains(node.Value))
            {
                node.Checked = true;
            }

            foreach (System.Web.UI.WebControls.TreeNode child in node.ChildNodes)
            {
                CheckNodesFromList(child);
            }
        }
        #endregion
    }
}
