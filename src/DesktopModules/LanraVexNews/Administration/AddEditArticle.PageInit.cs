#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using System.Globalization;
using System.Resources;
using System.IO;

using Localization = DotNetNuke.Services.Localization.Localization;
using DotNetNuke.Services.Localization;
using System.Threading;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Controllers;
using DotNetNuke.Entities.Users;
using DotNetNuke.Framework.JavaScriptLibraries;
using System.Web.UI.HtmlControls;
using System.Web.Caching;


using ASP;

using System.Web.Script.Serialization;
using System.Dynamic;
using EvriRen.Modules.LanraVexNews.Common.View;
using DotNetNuke.Common;
#endregion

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : EvriRen.Modules.LanraVexnews.Library.AdminModuleBase
    {
        /// <summary>
        /// Runs once per request, on first load and on postback, so every setting here, including
        /// the dynamically added payment controls, is rebuilt each time the page is requested.
        /// </summary>
        protected void Page_Init()
        {
            // The same controller supplies both the portal-level config and the module settings,
            // and the module lookup needs the portal config to already be stored.
            var settingsController = new SettingsController();

            // Order matters: each Set call stores a value that the next line reads back through
            // its Get accessor, so module settings depend on the portal config and permissions
            // depend on the module settings.
            SetNewsPortalConfig(settingsController.GetPortalSettings(this.PortalId));
            SetModuleSettings(settingsController.GetModuleSettings(GetNewsPortalConfig(), this.ModuleId));
            SetPermissions(new PermissionsController().GetPermissions(this.PortalSettings, this.UserInfo, GetModuleSettings()));

            //if we have no permissions or module or edit article, we cannot continue
            if (GetNewsPortalConfig() == null || GetModuleSettings() == null || GetPermissions() == null)
            {
                // Any missing piece (config, module settings or permissions) sends the user back
                // to the page of the current tab.
                Redirect(Globals.NavigateURL(TabId));
            }

            // Becomes true only for a non-admin approver who is granted edit rights on a rejected
            // or unapproved article; it later exempts that user from the only-their-own-articles
            // check.
            bool isCategoriesSelectableForArticlePermissionsUsers = false;
            // Points resource lookups at the article folder instead of the administration path,
            // then lets the module's custom resx folder override the file, so every _() and
            // Localization.GetString call below resolves against that file.
            this.LocalResourceFile = this.LocalResourceFile.Replace(DynamicSharedConstants.AdministrationPath, DynamicSharedConstants.ArticleFolder);
            this.LocalResourceFile = EvriRen.Modules.LanraVexNews.FrameworkHelpers.LocalizationHelper.GetResxFile(this.LocalResourceFile, GetModuleSettings().CustomResxFolder);

            // The id is read only when the query string value parses as an integer key; the parsed
            // value is written straight into the editArticleId field.
            if (this.Request.QueryString["articleid"] != null && EvriRen.Modules.LanraVexNews.StringHelpers.TryParseIntPrimaryKeySql(this.Request.QueryString["articleid"], out editArticleId))
            {
                // The portal's daylight-saving setting is passed in so the loaded article's dates
                // are adjusted for the portal.
                Article_EDITING = NewsDataController.GetArticle(editArticleId, this.PortalId, this.PortalSettings, GetNewsPortalConfig().DaylightSavingTime);

                if (Article_EDITING != null && IsArticleEditMode)
                {
                    // Takes the id from the loaded article rather than from the query string
                    // value.
                    editArticleId = Article_EDITING.ArticleID;

                    // The article's current categories become the checked set; the edit-permission
                    // check and the revision category snapshot both read this set later.
                    SetCheckedCategories(DataAccess.GetArticleCategories(Article_EDITING.ArticleID));

                    List<Workflows.WorkflowStateViewMeta> _states = new List<Workflows.WorkflowStateViewMeta>();

                    // An article with no workflow of its own is assigned the module's workflow,
                    // both in the database and on the in-memory object, so the cast to int on the
                    // next states call cannot see a null.
                    if (Article_EDITING.WorkflowId != null)
                    {
                        WorkflowInfo = Workflows.WorkflowsController.GetWorkflowViewMeta((int)Article_EDITING.WorkflowId);
                    }
                    else
                    {
                        WorkflowInfo = Workflows.WorkflowsController.GetWorkflowViewMeta(GetModuleSettings().WorkflowId);
                        Workflows.WorkflowsController.UpdateArticleWorkflowId(Article_EDITING.ArticleID, GetModuleSettings().WorkflowId);
                        Article_EDITING.WorkflowId = GetModuleSettings().WorkflowId;
                    }

                    // Returns the workflow's states together with this article's state records for
                    // the current user; index 0 is taken as the starting current state.
                    _states = Workflows.WorkflowsController.GetArticleWorkflowStates((int)Article_EDITING.WorkflowId, Article_EDITING.ArticleID, this.UserId);

                    bool isNotDirectPublish = false;

                    // Default current state; replaced below by the last selectable state when the
                    // workflow has more than one state.
                    CurrentWorkflowState = _states[0];

                    // A single-state workflow keeps state 0 as current and skips both the history
                    // list and the first-time state insert.
                    if (_states.Count > 1)
                    {

                        if (WorkflowInfo.WorkflowType != Workflows.Workflowtype.DirectPublish)
                        {
                            // For each state, keeps only the state records that belong to this
                            // article, then drops states that have none, leaving one list per
                            // state this article has passed through.
                            var writableEditStats = _states.Select(f => f.WorkflowArticleState.Select(l => l).Where(m => m.ArticleId == Article_EDITING.ArticleID).ToList()).ToList();
                            writableEditStats.RemoveAll(f => f.Count == 0);

                            // Flattens the per-state lists and sorts them by creation time, oldest
                            // first; for example, records created at 09:00 in state B and 10:00 in
                            // state A list B before A.
                            var finalResult = writableEditStats.SelectMany(f => f).OrderBy(f => f.DateCreate).ToList();

                            if (finalResult.Count > 0)
                            {
                                // Builds the history list as raw HTML for a literal; state titles
                                // and user display names are HTML-encoded because they come from
                                // stored data, while the labels come from the resource file.
                                StringBuilder sb = new StringBuilder();
                                sb.AppendLine("<ul class='workflowtasks'>");
                                sb.AppendLine("<h3 class='workflowtasks'>" + _("ArticleState.Workflow") + "</h3>");
                                sb.AppendLine("<li><div class='workflowtasks'>");
                                sb.AppendLine("</div></li>");

                                divCurrentWorkflowStateList.Visible = true;

                                foreach (var item in finalResult)
                                {
                                    // Each entry's creation time is converted from UTC to portal
                                    // time, and the edit status enum name is used as a resource
                                    // key to get its localized label.
                                    sb.AppendLine("<li><div class='workflowtasks'><span>" + _("ArticleState.State") + ": " + HttpUtility.HtmlEncode(item.StateTitle) + "</span><span>" + _("ArticleState.By") + ": " + HttpUtility.HtmlEncode(item.FinishedByUserDisplayName) + "</span><span>" + _("ArticleState.On") + ": " + CommonHelper.DateTimeHelper.ConvertDateTimeFromUTC(item.DateCreate, this.PortalSettings, null).ToString() + "</span><span>" + _("ArticleState.StatusLabel") + ": " + _(item.EditStatus.ToString()) + "</span></div></li>");
                                }

                                sb.AppendLine("</ul>");
                                liCurrentWorkFlowState.Text = sb.ToString();

                            }
                        }

                        // States flagged as unpublished article states cannot become current; of
                        // the rest, the last one in the returned order is used.
                        var statesSelectable = _states.Where(l => l.IsUnpublishedArticleState == false).ToList();

                        // For example, if states 0 and 1 are selectable and state 2 is an
                        // unpublished article state, state 1 becomes the current state.
                        if (statesSelectable != null && statesSelectable.Count > 0)
                        {
                            // get last state, every time
                            CurrentWorkflowState = statesSelectable.Last();
                        }
                        else if (statesSelectable != null && statesSelectable.Count == 0)
                        {
                            //is first time we deal with that article
                            Workflows.WorkflowArticleState workflowArticleState = new Workflows.WorkflowArticleState();
                            // When no state is selectable, a Created record is stored for this
                            // article in the first state, attributed to the current user;
                            // CurrentWorkflowState stays at state 0.
                            workflowArticleState.ArticleId = Article_EDITING.ArticleID;

                            workflowArticleState.Status = Workflows.ArticleWorkflowStateStatus.Created;
                            workflowArticleState.FinishedByUserId = this.UserId;
                            workflowArticleState.StateId = _states[0].StateId;

                            Workflows.WorkflowsController.InsertUpdateArticleWorkflowState(workflowArticleState);
                        }
                    }


                    // Direct publish shows no workflow box; the approve checkbox simply mirrors
                    // the article's stored Approved flag and the direct-publish label replaces the
                    // normal approve label.
                    if (WorkflowInfo.WorkflowType == Workflows.Workflowtype.DirectPublish)
                    {
                        SetUpWorkflowBoxInfo(_states, _states[0]);
                        cbApproveArticle.Checked = Article_EDITING.Approved;
                        divWorkflowinfo.Visible = false;
                        lblApprove.Visible = false;
                        lblApproveDirectPublish.Visible = true;
                    }
                    else
                    {
                        lblApprove.Visible = true;
                        lblApproveDirectPublish.Visible = false;

                        // Non direct-publish workflows show the box and note field for the
                        // resolved current state; isNotDirectPublish later decides whether a
                        // published article is edited as a revision.
                        SetUpWorkflowBoxInfo(_states, CurrentWorkflowState);
                        isNotDirectPublish = true;
                        SetWorkflowNoteField(CurrentWorkflowState);
                    }

                    // Only articles in a rejected or published-but-unapproved state go through the
                    // lock and approver checks below; articles in other states skip straight to
                    // the title display.
                    if (CurrentWorkflowState.WorkflowStateType == Workflows.WorkflowStateType.RejectedArticle || CurrentWorkflowState.WorkflowStateType == Workflows.WorkflowStateType.PublishedUnapprovedArticle)
                    {
                        divRejectArticle.Visible = true;

                        // if value is 0 empty or value is set and current user equals set value
                        int articleLock = Convert.ToInt32(Cache[DynamicSharedConstants.ArticleLock + Article_EDITING.ArticleID]);

                        // The cache entry holds the id of the locking user; a missing entry
                        // converts to 0, so 0 means unlocked, and the user who already holds the
                        // lock may continue and renew it.
                        if (articleLock == 0 || articleLock == UserId)
                        {
                            // if article has no lock
                            if (UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName))
                            {
                                // if current user is admin or superuser
                                articleLockNeeded = true;
                                // then add lock with 5 minutes cache life time
                                Cache.Insert(DynamicSharedConstants.ArticleLock + Article_EDITING.ArticleID, UserId, null, DateTime.UtcNow.AddMinutes(5), TimeSpan.Zero);
                            }
                            else
                            {
                                // else current user has no administrator permissions
                                if (!UserInfo.IsSuperUser && !UserInfo.IsInRole(PortalSettings.AdministratorRoleName) && GetPermissions().ApproveArticles)
                                {
                                    // and if he can approve we let it edit
                                    if (CurrentWorkflowState.AllUserEdit || CurrentWorkflowState.CanuserApprove)
                                    {
                                        // Takes or renews the lock for five minutes from now with
                                        // no sliding expiration, so it lapses unless a later
                                        // request renews it.
                                        articleLockNeeded = true;
                                        Cache.Insert(DynamicSharedConstants.ArticleLock + Article_EDITING.ArticleID, UserId, null, DateTime.UtcNow.AddMinutes(5), TimeSpan.Zero);
                                        // Grants this approver every editing feature flag on the
                                        // shared permissions object for the rest of this request,
                                        // so the form shows all sections even if the user's normal
                                        // permissions hide some.
                                        isCategoriesSelectableForArticlePermissionsUsers = true;

                                        GetPermissions().ShowSharedGallery = true;
                                        GetPermissions().ShowCustomGallery = true;
                                        GetPermissions().AddPerArticle = true;
                                        GetPermissions().PostToSocialNetwork = true;
                                        GetPermissions().AddArticleToAll = true;
                                        GetPermissions().SubTitle = true;
                                        GetPermissions().SEO = true;
                                        GetPermissions().Summary = true;
                                        GetPermissions().Text = true;
                                        GetPermissions().Page = true;
                                        GetPermissions().File = true;
                                        GetPermissions().Link = true;
                                        GetPermissions().None = true;
                                        GetPermissions().Tags = true;
                                        GetPermissions().ArticleGallery = true;
                                        GetPermissions().GoogleMap = true;
                                        GetPermissions().Events = true;
                                        GetPermissions().Featured = true;
                                        GetPermissions().PublishExpire = true;
                                        GetPermissions().ChangeTemplate = true;
                                        GetPermissions().ContactEmail = true;
                                        GetPermissions().AuthorAlias = true;
                                        GetPermissions().AllowComments = true;
                                        GetPermissions().CustomFields = true;
                                        GetPermissions().Links = true;
                                        GetPermissions().EnabledEventRegistration = true;
                                        GetPermissions().EventRegistration = true;
                                        GetPermissions().DocumentUpload = true;
                                    }
                                    else
                                    {
                                        // Approvers who may neither edit in nor approve the
                                        // current state get the no-permission message; the return
                                        // skips locale, category and form setup entirely.
                                        CanEditArticle = false;
                                        pnlMainWrapper.Visible = false;
                                        pnlErrorInfo.Visible = true;
                                        lblErrorReasonMessage.InnerText = _("Youdonothavepermision");
                                        lblErrorReasonMessage.Visible = true;

                                        return;
                                    }
                                }
                                else
                                {
                                    // Reached by non-admin users who lack the approve permission;
                                    // they get the same no-permission message and early return.
                                    CanEditArticle = false;
                                    pnlMainWrapper.Visible = false;
                                    pnlErrorInfo.Visible = true;
                                    lblErrorReasonMessage.InnerText = _("Youdonothavepermision");
                                    lblErrorReasonMessage.Visible = true;

                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Another user holds the lock, so this user sees the locked-article
                            // message instead of the form and setup stops.
                            CanEditArticle = false;
                            pnlMainWrapper.Visible = false;
                            pnlErrorInfo.Visible = true;
                            lblErrorReasonMessage.InnerText = _("ArticleLockedMessage");
                            lblErrorReasonMessage.Visible = true;

                            return;
                        }
                    }

                    // Looks up a localized title under the key Workflow + name with spaces removed
                    // + suffix, falling back to the raw name when the resource is missing; for a
                    // name with two words such as Two Step, the middle part of the key is TwoStep.
                    string workflowTitle = (string.IsNullOrEmpty((Localization.GetString(SharedConstants.Workflow + WorkflowInfo.Name.Replace(DynamicSharedConstants.Space, "") + DynamicSharedConstants.ResourceKeySuffix, this.LocalResourceFile))) ? WorkflowInfo.Name : Localization.GetString(SharedConstants.Workflow + WorkflowInfo.Name.Replace(DynamicSharedConstants.Space, "") + DynamicSharedConstants.ResourceKeySuffix, this.LocalResourceFile));
                    // Same lookup for the current state's title, using the WorkflowState key
                    // prefix.
                    string workflowStateTitle = (string.IsNullOrEmpty((Localization.GetString(SharedConstants.WorkflowState + CurrentWorkflowState.Title.Replace(DynamicSharedConstants.Space, "") + DynamicSharedConstants.ResourceKeySuffix, this.LocalResourceFile))) ? CurrentWorkflowState.Title : Localization.GetString(SharedConstants.WorkflowState + CurrentWorkflowState.Title.Replace(DynamicSharedConstants.Space, "") + DynamicSharedConstants.ResourceKeySuffix, this.LocalResourceFile));
                    this.spnCurrentWorkFlow.InnerText = workflowTitle + " > " + _("txtEditArticleState.Text") + workflowStateTitle;

                    // Looks for a revision already linked to the article through its stored
                    // RevisionHistoryEntryID.
                    Article articleRevision = EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.GetArticleRevision(Article_EDITING.ArticleID, Article_EDITING.RevisionHistoryEntryID, PortalSettings);

                    // Reads as (published and not direct publish) or (a revision already exists);
                    // an existing revision is therefore loaded even for direct-publish or
                    // unpublished articles.
                    if (Article_EDITING.Published && isNotDirectPublish != false || articleRevision != null)
                    {
                        if (articleRevision != null)
                        {
                            // Marks that revision data exists, so later code works with the
                            // revision rather than the live article.
                            SAVE_REVISION_DATA = true;
                        }

                        if (Article_EDITING.Published)
                        {
                            if (isNotDirectPublish == true)
                            {
                                // A published article in an approval workflow is edited as a
                                // revision: fields that cannot be versioned (author alias, contact
                                // email, theme, gallery settings, event data, recurrence) are
                                // disabled and the revision notice is shown.
                                this.IS_ARTICLE_REVISION = true;

                                this.pnlGalleryMediaUpload.Attributes.Add("class", "labelforalertinput");
                                this.pnlPreviousVersions.Attributes.Add("class", "labelforalertinput");
                                this.pnlEventCostByAttendee.Attributes.Add("class", "labelfordisabledinput");
                                this.pnlAuthorAlias.Enabled = false;
                                this.pnlContactEmail.Enabled = false;
                                this.pnlChangeTheme.Enabled = false;
                                this.pnlViewGallerySettings.Enabled = false;
                                this.pnlPreviousVersions.Visible = false;
                                this.spnIsRevision.Visible = true;
                                this.pnlEventInfoAndData.Enabled = false;
                                cbRecurringEvent.Enabled = false;
                            }
                        }

                        if (articleRevision == null)
                        {
                            // First revision for this article: a clone of the live article is
                            // saved as a new revision entry, whose id is then stored on the
                            // article and in RevisionHistoryEntryID before the revision is read
                            // back.
                            Article revision = (Article)Article_EDITING.Clone();
                            RevisionHistoryEntryID = EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.InsertUpdateArticleRevision(revision, this.PortalSettings);

                            EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.UpdateArticleRevision(Article_EDITING.ArticleID, RevisionHistoryEntryID);

                            Article_EDITING.RevisionHistoryEntryID = RevisionHistoryEntryID;

                            articleRevision = EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.GetArticleRevision(Article_EDITING.ArticleID, Article_EDITING.RevisionHistoryEntryID, PortalSettings);

                            // A gallery is linked to the revision only when the article has a
                            // positive gallery id.
                            if (articleRevision.ArticleGalleryID.HasValue)
                            {
                                if (articleRevision.ArticleGalleryID.Value > 0)
                                {
                                    EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.SetArticleGalleryRevision(articleRevision.ArticleGalleryID.Value, RevisionHistoryEntryID);
                                }
                            }


                            // Copies the main image into a per-revision folder
                            // ArticleImagesFolder/articleId/revisionId/, so edits to the revision
                            // do not replace the live article's image file.
                            if (!string.IsNullOrEmpty(revision.ArticleImage))
                            {
                                string articleMainPhotoFilePath = this.Server.MapPath(this.PortalSettings.HomeDirectory + DynamicSharedConstants.ArticleImagesFolder + revision.ArticleID + SharedConstants.Slash + revision.ArticleImage);

                                if (File.Exists(articleMainPhotoFilePath))
                                {
                                    if (!Directory.Exists(this.PortalSettings.HomeDirectoryMapPath + DynamicSharedConstants.ArticleImagesFolder + revision.ArticleID + SharedConstants.Slash + RevisionHistoryEntryID + SharedConstants.Slash))
                                    {
                                        Directory.CreateDirectory(this.PortalSettings.HomeDirectoryMapPath + DynamicSharedConstants.ArticleImagesFolder + revision.ArticleID + SharedConstants.Slash + RevisionHistoryEntryID + SharedConstants.Slash);
                                    }

                                    string formatedFileName = revision.ArticleImage;
                                    // Picks a file name that does not collide in the revision
                                    // folder; the copy then overwrites only if a file with that
                                    // exact name still exists.
                                    formatedFileName = EvriRen.Modules.LanraVexNews.StringHelpers.GetAvailableFileName(this.Server.MapPath(this.PortalSettings.HomeDirectory + DynamicSharedConstants.ArticleImagesFolder + revision.ArticleID + "/" + RevisionHistoryEntryID + SharedConstants.Slash), Path.GetFileNameWithoutExtension(formatedFileName), Path.GetExtension(formatedFileName));
                                    File.Copy(articleMainPhotoFilePath, this.PortalSettings.HomeDirectoryMapPath + DynamicSharedConstants.ArticleImagesFolder + revision.ArticleID + SharedConstants.Slash + RevisionHistoryEntryID + SharedConstants.Slash + formatedFileName, true);

                                    // Produces the resized copy in the editor image folder from
                                    // the file just copied; the revision then points at the new
                                    // name and the upload folder.
                                    EvriRen.Modules.LanraVexNews.NewsData.ProportionalyResizeImage(this.PortalSettings.HomeDirectoryMapPath,
                                                                                                           this.PortalSettings.HomeDirectory,
                                                                                                           formatedFileName,
                                                                                                           150,
                                                                                                           150,
                                                                                                           DynamicSharedConstants.ArticleImagesFolder + Article_EDITING.ArticleID + "/" + RevisionHistoryEntryID + SharedConstants.Slash,
                                                                                                           10, 97, DynamicSharedConstants.EditorImageFolder, false, 95);
                                    articleRevision.ArticleImage = formatedFileName;
                                    articleRevision.ArticleImageFolder = SharedConstants.UploadFolder;

                                }
                            }

                                // Same copy, unique naming and resize for the details image, but
                                // the resized copy goes to the details folder.
                                if (!string.IsNullOrEmpty(revision.DetailsArticleImage))
                                {
                                    string articleDetailsMainPhotoFilePath = this.Server.MapPath(this.PortalSettings.HomeDirectory + DynamicSharedConstants.ArticleImagesFolder + revision.ArticleID + SharedConstants.Slash + revision.DetailsArticleImage);

                                    if (File.Exists(articleDetailsMainPhotoFilePath))
                                    {
                                        if (!Directory.Exists(this.PortalSettings.HomeDirectoryMapPath + DynamicSharedConstants.ArticleImagesFolder + revision.ArticleID + SharedConstants.Slash + RevisionHistoryEntryID + SharedConstants.Slash))
                                        {
                                            Directory.CreateDirectory(this.PortalSettings.HomeDirectoryMapPath + DynamicSharedConstants.ArticleImagesFolder + revision.ArticleID + SharedConstants.Slash + RevisionHistoryEntryID + SharedConstants.Slash);
                                        }

                                        string formatedFileName = revision.DetailsArticleImage;
                                        formatedFileName = EvriRen.Modules.LanraVexNews.StringHelpers.GetAvailableFileName(this.Server.MapPath(this.PortalSettings.HomeDirectory + DynamicSharedConstants.ArticleImagesFolder + revision.ArticleID + "/" + RevisionHistoryEntryID + SharedConstants.Slash), Path.GetFileNameWithoutExtension(formatedFileName), Path.GetExtension(formatedFileName));
                                        File.Copy(articleDetailsMainPhotoFilePath, this.PortalSettings.HomeDirectoryMapPath + DynamicSharedConstants.ArticleImagesFolder + revision.ArticleID + SharedConstants.Slash + RevisionHistoryEntryID + SharedConstants.Slash + formatedFileName, true);

                                        EvriRen.Modules.LanraVexNews.NewsData.ProportionalyResizeImage(this.PortalSettings.HomeDirectoryMapPath,
                                                                                                              this.PortalSettings.HomeDirectory,
                                                                                                              formatedFileName,
                                                                                                              150,
                                                                                                              150,
                                                                                                               DynamicSharedConstants.ArticleImagesFolder + Article_EDITING.ArticleID + "/" + RevisionHistoryEntryID + SharedConstants.Slash,
                                                                                                              10, 97, DynamicSharedConstants.DetailsFolder, false, 95);
                                        articleRevision.DetailsArticleImage = formatedFileName;
                                        articleRevision.ArticleImageFolder = SharedConstants.UploadFolder;
                                    }

                                }


                            // These snapshot steps run after RevisionHistoryEntryID holds the new
                            // entry, so gallery pictures, documents and links are stored against
                            // this revision.
                            InsertUpdateEditorAllGalleriesPictures_Revision();

                            UpdateArticleDocumentDataRevision();

                            UpdateArticleLinkDataRevision();

                            // Only the first map row for the article is captured; it is copied
                            // field by field into a revision object and stored as JSON, with
                            // Position left null.
                            DataSet ds = EvriRen.Modules.LanraVexNews.DataAccess.SelectAllArticleGoogleMapData(revision.ArticleID);

                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                EvriRen.Modules.LanraVexNews.ArticleRevisions.GoogleMapsDataRevision revisionData = new EvriRen.Modules.LanraVexNews.ArticleRevisions.GoogleMapsDataRevision()
                                {
                                    DateAdded = Convert.ToDateTime(ds.Tables[0].Rows[0]["dateadded"]),
                                    FullToken = Convert.ToString(ds.Tables[0].Rows[0]["fulltoken"]),
                                    Global = Convert.ToBoolean(ds.Tables[0].Rows[0]["global"]),
                                    GoogleMapID = Convert.ToInt32(ds.Tables[0].Rows[0]["googlemapID"]),
                                    Latitude = Convert.ToString(ds.Tables[0].Rows[0]["latitude"]),
                                    Longitude = Convert.ToString(ds.Tables[0].Rows[0]["longitude"]),
                                    MapHeight = Convert.ToInt32(ds.Tables[0].Rows[0]["MapHeight"]),
                                    MapType = Convert.ToString(ds.Tables[0].Rows[0]["maptype"]),
                                    MapWidth = Convert.ToInt32(ds.Tables[0].Rows[0]["MapWidth"]),
                                    MapZoom = Convert.ToInt32(ds.Tables[0].Rows[0]["mapzoom"]),
                                    PointData = Convert.ToString(ds.Tables[0].Rows[0]["pointdata"]),
                                    PortalID = Convert.ToInt32(ds.Tables[0].Rows[0]["portalid"]),
                                    Position = null,
                                    Scrollwheel = Convert.ToString(ds.Tables[0].Rows[0]["scrollwheel"]),
                                    UserID = Convert.ToInt32(ds.Tables[0].Rows[0]["userid"])
                                };

                                EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.UpdateArticleRevisionMapsRevisions(RevisionHistoryEntryID, LanraVexnews.JsonHelper.Serialize(revisionData));
                            }

                            // Tags are stored only when the article has any, while categories are
                            // always stored, even when the checked set is empty.
                            if (Article_EDITING.TagList.Any())
                            {
                                EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.UpdateArticleRevisionTagsRevision(RevisionHistoryEntryID, LanraVexnews.JsonHelper.Serialize(Article_EDITING.TagList));
                            }

                            EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.UpdateArticleCategoriesRevision(RevisionHistoryEntryID, LanraVexnews.JsonHelper.Serialize(GetCheckedCategories()));

                            // The article's integrated galleries are serialized as JSON into the
                            // revision.
                            List<EvriRen.Modules.LanraVexNews.ArticleIntegratedGallery> articleIntegratedGalleries = EvriRen.Modules.LanraVexNews.NewsGalleryContentController.GetArticleGaleriesForEditArticle(Article_EDITING.ArticleID);

                            // insert article galleries
                            EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.UpdateArticleRevisionIntegratedGalleries(RevisionHistoryEntryID, LanraVexnews.JsonHelper.Serialize(articleIntegratedGalleries));

                            // Only a non-recurring event with no event type is snapshot into the
                            // revision; recurring or typed events are left out and the event
                            // manager is disabled.
                            if (Article_EDITING.EventArticle)
                            {
                                CurrentArticleEvent = EvriRen.Modules.LanraVexNews.Events.EventsDataDB.GetArticleEventDataSettings(Article_EDITING.ArticleID);

                                if (CurrentArticleEvent != null)
                                {
                                    if (CurrentArticleEvent.Recurring == false && CurrentArticleEvent.EventType == null)
                                    {
                                        EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.UpdateArticleRevisionEventRevisions(RevisionHistoryEntryID, LanraVexnews.JsonHelper.Serialize(CurrentArticleEvent));
                                    }
                                    else
                                    {
                                        pnlEventManager.Enabled = false;
                                    }
                                }
                            }

                            // Saves the revision again so the new image file names and folder
                            // assigned above are persisted; unlike the first insert, no portal
                            // settings are passed.
                            EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.InsertUpdateArticleRevision(articleRevision, null);

                        }
                        else
                        {
                            // An existing revision is reused, so later saves go to the same entry.
                            RevisionHistoryEntryID = articleRevision.RevisionHistoryEntryID;
                        }

                        if (Article_EDITING.EventArticle)
                        {
                            CurrentArticleEvent = EvriRen.Modules.LanraVexNews.Events.EventsDataDB.GetArticleEventDataSettings(Article_EDITING.ArticleID);

                            if (CurrentArticleEvent != null)
                            {
                                // While a revision is open, recurring or typed events are locked:
                                // the event manager is disabled and DO_NOT_SAVE_EVENT keeps event
                                // data from being saved from this form.
                                if (CurrentArticleEvent.Recurring || CurrentArticleEvent.EventType != null)
                                {
                                    if (this.IS_ARTICLE_REVISION)
                                    {
                                        pnlEventManager.Enabled = false;
                                        this.DO_NOT_SAVE_EVENT = true;
                                    }
                                }
                            }
                        }


                        // pick fresh data
                        Article_EDITING.EventArticle = articleRevision.EventArticle;
                        // Overlays the revision's content onto the loaded article so the form
                        // shows the revision, not the live version; the three dates are converted
                        // from UTC to the portal time zone with daylight saving removed.
                        Article_EDITING.UserID = articleRevision.UserID;
                        Article_EDITING.Title = articleRevision.Title;
                        Article_EDITING.SubTitle = articleRevision.SubTitle;
                        Article_EDITING.Summary = articleRevision.Summary;
                        Article_EDITING.ArticleText = articleRevision.ArticleText;

                        Article_EDITING.ArticleImage = articleRevision.ArticleImage;
                        Article_EDITING.DetailsArticleImage = articleRevision.DetailsArticleImage;
                        Article_EDITING.LastModified = EvriRen.Modules.LanraVexNews.StringHelpers.ConvertFromUTCAndRemoveDST(articleRevision.LastModified, PortalSettings.TimeZone);
                        Article_EDITING.PublishDate = EvriRen.Modules.LanraVexNews.StringHelpers.ConvertFromUTCAndRemoveDST(articleRevision.PublishDate, PortalSettings.TimeZone);
                        Article_EDITING.ExpireDate = EvriRen.Modules.LanraVexNews.StringHelpers.ConvertFromUTCAndRemoveDST(articleRevision.ExpireDate, PortalSettings.TimeZone);

                        Article_EDITING.TitleLink = articleRevision.TitleLink;
                        Article_EDITING.DetailType = articleRevision.DetailType;
                        Article_EDITING.DetailTypeData = articleRevision.DetailTypeData;
                        Article_EDITING.DetailsTemplate = articleRevision.DetailsTemplate;
                        Article_EDITING.DetailsTheme = articleRevision.DetailsTheme;
                        Article_EDITING.GalleryPosition = articleRevision.GalleryPosition;
                        Article_EDITING.GalleryDisplayType = articleRevision.GalleryDisplayType;
                        Article_EDITING.CommentsTheme = articleRevision.CommentsTheme;
                        Article_EDITING.ArticleImageFolder = articleRevision.ArticleImageFolder;
                        Article_EDITING.Featured = articleRevision.Featured;
                        Article_EDITING.AllowComments = articleRevision.AllowComments;
                        Article_EDITING.ShowMainImage = articleRevision.ShowMainImage;
                        Article_EDITING.ShowMainImageFront = articleRevision.ShowMainImageFront;
                        Article_EDITING.ArticleImageSet = articleRevision.ArticleImageSet;
                        Article_EDITING.ArticleGalleryID = articleRevision.ArticleGalleryID;
                        Article_EDITING.ShowGallery = articleRevision.ShowGallery;
                        Article_EDITING.TitleTag = articleRevision.TitleTag;
                        Article_EDITING.MetaDecription = articleRevision.MetaDecription;
                        Article_EDITING.MetaKeywords = articleRevision.MetaKeywords;
                        Article_EDITING.OpenGraphMetaTags = articleRevision.OpenGraphMetaTags;
                        Article_EDITING.TwitterCardMetaTags = articleRevision.TwitterCardMetaTags;
                        Article_EDITING.StructuredDataJSON = articleRevision.StructuredDataJSON;

                        Article_EDITING.MainImageTitle = articleRevision.MainImageTitle;
                        Article_EDITING.MainImageDescription = articleRevision.MainImageDescription;

                        // Tags and categories come from the revision's JSON; either replaces the
                        // live values only when it deserializes to a non-null list.
                        string articletagsrevision = EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.SelectArticleTagssRevisions(RevisionHistoryEntryID);
                        List<EvriRen.Modules.LanraVexNews.Tag> articletags = LanraVexnews.JsonHelper.Deserialize<List<EvriRen.Modules.LanraVexNews.Tag>>(articletagsrevision);
                        if (articletags != null)
                        {
                            Article_EDITING.TagList = articletags;
                        }

                        string articlecategoriesrevision = EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.SelectArticleCategoriesRevisions(RevisionHistoryEntryID);
                        List<string> articlecats = LanraVexnews.JsonHelper.Deserialize<List<string>>(articlecategoriesrevision);
                        if (articlecats != null)
                        {
                            SetCheckedCategories(articlecats);
                        }

                        Article_EDITING.HideDefaultLocale = articleRevision.HideDefaultLocale;

                        // A stored value of -1 means the revision has no custom field group, so
                        // the article keeps its current group.
                        if (articleRevision.CFGroupeID != -1)
                        {
                            Article_EDITING.CFGroupeID = articleRevision.CFGroupeID;
                        }

                    }


                    // if user can delete article and prevent article deletion is true, and not our admin, and article is published, we prevent deletion anyway
                    if (GetModuleSettings().PreventArticleDeletion && Article_EDITING.Published && !UserInfo.IsSuperUser && !UserInfo.IsInRole(PortalSettings.AdministratorRoleName))
                    {
                        // Superusers and administrators keep the delete option even when deletion
                        // is prevented for published articles.
                        divDeleteArticle.Visible = false;
                    }

                    // Offers to create a forum topic for comments only for active articles when
                    // comments use SimpleForum and no topic exists yet.
                    if (Article_EDITING.Active && GetModuleSettings().AllowComments && GetModuleSettings().CommentsSource == "SimpleForum")
                    {
                        if (!Article_EDITING.SimpleForumTopicId.HasValue)
                        {
                            pnlAddTopicForComments.Visible = true;
                        }
                    }
                }
                else
                {
                    // An article that was not found, or a page not in edit mode, shows the error
                    // panel and setup stops.
                    pnlMainWrapper.Visible = false;
                    pnlErrorInfo.Visible = true;

                    return;
                }
            }

            // Localization counts as enabled only when the portal has more than one locale; the
            // language list is filled on first load only, leaving view state to carry it across
            // postbacks.
            SetLocales(new LocaleController().GetLocales(this.PortalId));

            LocalizationEnabled = GetLocales().Count > 1;
            if (LocalizationEnabled && !IsPostBack) FillContentLocalizationLanguages();

            // When the request culture differs from the portal default, it becomes the language
            // code used to load category names; otherwise LanguageCode is left as it was.
            if (LocalizationEnabled && PortalSettings.DefaultLanguage != System.Threading.Thread.CurrentThread.CurrentCulture.Name)
            {
                LanguageCode = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            }

            {
                // if user is admin or has rights to add news items to all categories
                if (UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || GetPermissions().AddArticleToAll)
                {
                    // Superusers, administrators and users allowed to add to all categories can
                    // always edit, and see the full category tree in the current language.
                    CanEditArticle = true;

                    if (!IsPostBack)
                    {
                        LanraVexNews.Categories.CategoryHelper.CreateCategoryTreeView(this.tvCatAndSubCat, LanraVexNews.Categories.CategoryDB.GetCategories(PortalId, LanguageCode));
                    }
                }
                else
                {
                    // Other users get only the categories they may edit, with levels fixed for the
                    // tree; their ids are kept as strings so they can be matched against the
                    // checked category set.
                    List<LanraVexNews.Categories.Category> cats = EvriRen.Modules.LanraVexNews.PermissionsDB.GetEditCategoriesForLevelFix(this.PortalId, this.ModuleId, this.UserId, (this.UserInfo.IsSuperUser || this.UserInfo.IsInRole(this.PortalSettings.AdministratorRoleName)), DateTime.UtcNow, LanguageCode);
                    EvriRen.Modules.LanraVexNews.Categories.CategoryController.FixCategoryLevels(cats);

                    if (cats.Count() > 0)
                    {
                        foreach (var cat in cats)
                        {
                            GetEditableCategories().Add(cat.CategoryID.ToString());
                        }

                        // When editing, the user needs at least one of the article's checked
                        // categories among the editable ones; the tree is built on the first match
                        // and the loop stops.
                        if (IsArticleEditMode)
                        {
                            foreach (var catId in GetCheckedCategories())
                            {
                                if (GetEditableCategories().Contains(catId))
                                {
                                    CanEditArticle = true;
                                    if (!IsPostBack)
                                    {
                                        LanraVexNews.Categories.CategoryHelper.CreateCategoryTreeView(this.tvCatAndSubCat, cats);
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // For a new article, having any editable category is enough to allow
                            // editing; with none, CanEditArticle is left unchanged here.
                            CanEditArticle = true;
                            if (!IsPostBack)
                            {
                                LanraVexNews.Categories.CategoryHelper.CreateCategoryTreeView(this.tvCatAndSubCat, cats);
                            }
                        }
                    }
                }

                // Applies the same folder replacement and custom resx lookup to LocalResourceFile
                // before the workflow title lookups below.
                this.LocalResourceFile = this.LocalResourceFile.Replace(DynamicSharedConstants.AdministrationPath, DynamicSharedConstants.ArticleFolder);
                this.LocalResourceFile = EvriRen.Modules.LanraVexNews.FrameworkHelpers.LocalizationHelper.GetResxFile(this.LocalResourceFile, GetModuleSettings().CustomResxFolder);


                if (IsArticleEditMode)
                {
                    bool usesArticlePermissions = Article_EDITING.HasPermissions;

                    // Per-article permission is the fallback when category rights did not allow
                    // editing: the permissions object is switched to per-article permissions and
                    // the editable category set is rebuilt from scratch.
                    if (!CanEditArticle && EvriRen.Modules.LanraVexNews.DataAccess.CanUserEditArticleByArticlePermission(this.UserId, Article_EDITING.ArticleID))
                    {
                        GetPermissions().PermissionsPerArticle(GetPermissions());
                        usesArticlePermissions = true;
                        CanEditArticle = true;
                        GetEditableCategories().Clear();

                        List<LanraVexNews.Categories.Category> cats = EvriRen.Modules.LanraVexNews.PermissionsDB.GetEditCategoriesForLevelFix(this.PortalId, this.ModuleId, this.UserId, (this.UserInfo.IsSuperUser || this.UserInfo.IsInRole(this.PortalSettings.AdministratorRoleName)), DateTime.UtcNow, LanguageCode);
                        EvriRen.Modules.LanraVexNews.Categories.CategoryController.FixCategoryLevels(cats);

                        if (cats.Count() > 0)
                        {
                            foreach (var cat in cats)
                            {
                                GetEditableCategories().Add(cat.CategoryID.ToString());
                            }

                            if (!IsPostBack)
                            {
                                LanraVexNews.Categories.CategoryHelper.CreateCategoryTreeView(this.tvCatAndSubCat, cats);
                            }
                        }

                        // IsEditingByArticlePermission is set in both branches; a user with no
                        // editable categories gets the category panel hidden, otherwise
                        // HasEditableCategories is set.
                        IsEditingByArticlePermission = true;
                        if (GetEditableCategories().Count == 0)
                        {
                            IsEditingByArticlePermission = true;
                            pnlCategoriesSelection.Visible = false;
                        }
                        else
                        {
                            HasEditableCategories = true;
                        }

                        // Users who cannot manage per-article permissions have the panel hidden
                        // and KeepArticlePermissions set; during a revision the panel is shown but
                        // disabled.
                        if (GetPermissions().AddPerArticle)
                        {
                            pnlPerArticlePermissions.Visible = true;
                            if (this.IS_ARTICLE_REVISION)
                            {
                                pnlPerArticlePermissions.Enabled = false;
                            }
                        }
                        else
                        {
                            pnlPerArticlePermissions.Visible = false;
                            KeepArticlePermissions = true;
                        }
                    }

                    // Applies only to users outside the administrator role who did not gain access
                    // through per-article permissions, and approvers granted access on a rejected
                    // article are exempt.
                    if (GetModuleSettings().UserCanEditOnlyTheirArticles && !UserInfo.IsInRole(PortalSettings.AdministratorRoleName) && !usesArticlePermissions)
                    {
                        // An article owned by another user is denied; an article with no owner is
                        // denied in both remaining branches, whether the visitor is logged in or
                        // anonymous (UserId -1).
                        if (Article_EDITING.UserID != null)
                        {
                            if (Article_EDITING.UserID != this.UserId && !isCategoriesSelectableForArticlePermissionsUsers)
                            {
                                CanEditArticle = false;
                                this.Youdonothavepermision = _("Youdonothavepermision");
                                this.pnlEditArticle.Visible = false;
                            }
                        }
                        else if (UserId != -1)
                        {
                            CanEditArticle = false;
                            this.Youdonothavepermision = _("Youdonothavepermision");
                            this.pnlEditArticle.Visible = false;
                        }
                        else
                        {
                            CanEditArticle = false;
                            this.Youdonothavepermision = _("Youdonothavepermision");
                            this.pnlEditArticle.Visible = false;
                        }
                    }
                }
                else
                {
                    // New articles always start in the first state of the module's workflow; the
                    // title, workflow box and note field are all built from allStates[0].
                    WorkflowInfo = Workflows.WorkflowsController.GetWorkflowViewMeta(GetModuleSettings().WorkflowId);
                    var allStates = Workflows.WorkflowsController.GetAllWorkflowStates(WorkflowInfo.Id);

                    string workflowTitle = (string.IsNullOrEmpty((Localization.GetString(SharedConstants.Workflow + WorkflowInfo.Name.Replace(DynamicSharedConstants.Space, "") + DynamicSharedConstants.ResourceKeySuffix, this.LocalResourceFile))) ? WorkflowInfo.Name : Localization.GetString(SharedConstants.Workflow + WorkflowInfo.Name.Replace(DynamicSharedConstants.Space, "") + DynamicSharedConstants.ResourceKeySuffix, this.LocalResourceFile));
                    string workflowStateTitle = (string.IsNullOrEmpty((Localization.GetString(SharedConstants.WorkflowState + allStates[0].Title.Replace(DynamicSharedConstants.Space, "") + DynamicSharedConstants.ResourceKeySuffix, this.LocalResourceFile))) ? allStates[0].Title : Localization.GetString(SharedConstants.WorkflowState + allStates[0].Title.Replace(DynamicSharedConstants.Space, "") + DynamicSharedConstants.ResourceKeySuffix, this.LocalResourceFile));
                    this.spnCurrentWorkFlow.InnerText = workflowTitle + " > " + _("txtEditArticleState.Text") + workflowStateTitle;


                    if (WorkflowInfo.WorkflowType == Workflows.Workflowtype.DirectPublish)
                    {
                        SetUpWorkflowBoxInfo(allStates, allStates[0]);
                        // For direct publish, the approve checkbox starts checked only when the
                        // module default is approved.
                        cbApproveArticle.Checked = (GetModuleSettings().DirectPublishDefaultState == DirectPublishState.ApprovedAsDefault);
                        divWorkflowinfo.Visible = false;
                        lblApprove.Visible = false;
                        lblApproveDirectPublish.Visible = true;

                    }
                    else
                    {
                        lblApprove.Visible = true;
                        lblApproveDirectPublish.Visible = false;

                        SetUpWorkflowBoxInfo(allStates, allStates[0]);

                        // Anonymous users (UserId -1) do not get the add-and-view button.
                        if (UserId == -1)
                        {
                            btnAddAndView.Visible = false;
                        }
                    }

                    SetWorkflowNoteField(allStates[0]);

                    // When the article limit check fails, setup stops before any form controls are
                    // prepared.
                    if (!CheckArticleLimit())
                    {
                        return;
                    }
                }


                if (CanEditArticle)
                {
                    Workflows.WorkflowsController.GetWorkflow(GetModuleSettings().WorkflowId);

                    // Read from the request so the social sharing settings survive the edit round
                    // trip.
                    SocialQuery = CommonView.GetSocialQueryString(this.Request);

                    // The document grid's fifth and the link grid's fourth column (zero-based
                    // indexes 4 and 3) show only when localization is enabled.
                    this.gvArticleDocuments.Columns[4].Visible = LocalizationEnabled;
                    this.gvArticleLinks.Columns[3].Visible = LocalizationEnabled;

                    // Date and time patterns come from the request culture; the time pattern is
                    // lowercased.
                    this.dateFormat = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    this.TimeFormat = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern.ToLower();

                    // Exactly two 'd' characters mean a two-digit day token, which is swapped for
                    // the one-digit day format; a pattern such as MM/dd/yyyy has two and is
                    // changed, while one containing dddd has four and is left alone.
                    if (this.dateFormat.Count(x => x.Equals('d')) == 2)
                    {
                        this.dateFormat = this.dateFormat.Replace(DynamicSharedConstants.TwoDigitDayFormat, DynamicSharedConstants.OneDigitDayFormat);
                    }

                    // Stored as the lowercase text true or false.
                    askForLocation = GetNewsPortalConfig().MapsUserLocationRequest.ToString().ToLower();

                    // The setting is either the current-tab marker or a tab id and module id
                    // joined by SharedConstants.Dot; with 57 and 412 around that separator,
                    // articles open on tab 57 in module 412.
                    if (GetModuleSettings().OpenInTab == DynamicSharedConstants.OpenInCurrentTab)
                    {
                        OpenInTabId = TabId;
                        OpenInModuleId = ModuleId;
                    }
                    else
                    {
                        OpenInTabId = Convert.ToInt32(GetModuleSettings().OpenInTab.Substring(0, GetModuleSettings().OpenInTab.IndexOf(SharedConstants.Dot)));
                        OpenInModuleId = Convert.ToInt32(GetModuleSettings().OpenInTab.Substring(GetModuleSettings().OpenInTab.IndexOf(SharedConstants.Dot) + 1));
                    }



                    // Repeats the per-article panel rule for every editable case, including
                    // category-based editors who hold AddPerArticle.
                    if (GetPermissions().AddPerArticle)
                    {
                        pnlPerArticlePermissions.Visible = true;
                        if (this.IS_ARTICLE_REVISION)
                        {
                            pnlPerArticlePermissions.Enabled = false;
                        }
                    }


                    // gallery integration

                    IsGalleryIntegrationEnabled = GalleryDataAccess.CheckForGallery(this.PortalId) && GetModuleSettings().EnableGalleryIntegration;

                    SelectFiles = _("SelectFiles");

                    if (IsGalleryIntegrationEnabled)
                    {
                        allowexExtenzions = DynamicSharedConstants.Gallery_file_filter_extension_jpg_jpeg;
                        SelectFiles = _("btnIntegratedGalleryPlusFiles.Text");
                    }

                    lblArticleFineUploaderSelectFiles.Text = SelectFiles;

                    if (!IsPostBack && !IsArticleEditMode) // an opened article's settings are loaded by FillArticleForm, after its display type's panel
                        LoadGallerySettings();



                    // Only the presence of a Google API key is passed on, as the text true;
                    // otherwise hasGapiKey keeps its initial value.
                    if (!string.IsNullOrEmpty(GetNewsPortalConfig().GoogleAPIKey))
                    {
                        hasGapiKey = "true";
                    }


                    LoadCustomFieldSelection();

                    // if we have localization reload and if we are editing article and article is an event possibility that ew want to add perarticle cost settings
                    if (LocalizationEnabled && IsArticleEditMode && Article_EDITING.EventArticle)
                    {
                        CurrentArticleEvent = LanraVexNews.Events.EventsDataDB.GetArticleEventDataSettings(Article_EDITING.ArticleID);

                        if (CurrentArticleEvent != null)
                        {
                            if (CurrentArticleEvent.EventType == ((int)Event_type.registration) && CurrentArticleEvent.PaymentEnabled && CurrentArticleEvent.PaymentByType == PaymentByType.All_Same)
                            {
                                var paymentByAttendees = LanraVexNews.Events.EventsDataDB.GetEventPaymentCosts(Article_EDITING.ArticleID);

                                if (paymentByAttendees.Count > 0)
                                {
                                    Literal literal_EventPaymentByAttendes = new Literal();
                                    // The literal and text box ids include the module id and each
                                    // attendee cost id, keeping them distinct per module and per
                                    // cost row.
                                    literal_EventPaymentByAttendes.ID = DynamicSharedConstants.literal_EventPaymentByAttendes_dynamicId + this.ModuleId;
                                    literal_EventPaymentByAttendes.EnableViewState = false;
                                    phEventPaymentByAttendees.Controls.Add(literal_EventPaymentByAttendes);
                                    phEventPaymentByAttendees.Controls.Add(new LiteralControl("<fieldset>  <legend>Event payment cost</legend>"));

                                    foreach (var paymentByAtendee in paymentByAttendees)
                                    {
                                        phEventPaymentByAttendees.Controls.Add(new LiteralControl("<span>" + HttpUtility.HtmlEncode(paymentByAtendee.Name) + "</span>"));

                                        TextBox txt_paymentByAttendee = new TextBox();
                                        txt_paymentByAttendee.ID = DynamicSharedConstants.txt_paymentByAttendee_dynamicId + paymentByAtendee.Id;

                                        phEventPaymentByAttendees.Controls.Add(txt_paymentByAttendee);
                                        // The stored cost is shown with the invariant culture, so
                                        // its decimal separator does not change with the user's
                                        // language.
                                        phEventPaymentByAttendees.Controls.Add(new LiteralControl("<span>" + paymentByAtendee.Value.ToString(CultureInfo.InvariantCulture) + "</span></br>"));

                                    }

                                    phEventPaymentByAttendees.Controls.Add(new LiteralControl("</fieldset>"));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Users who reach this point without edit rights see only the error panel.
                    pnlMainWrapper.Visible = false;
                    pnlErrorInfo.Visible = true;
                }
            }
        }
    }
}
