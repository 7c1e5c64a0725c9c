/*
 * Event handlers for the article edit page. They restore or delete archived versions of an article
 * and switch which gallery settings are visible for the chosen display type. They redirect after
 * an article is deleted and maintain the per-article user and role permission grids. They also
 * upload single videos to Wistia or Vimeo and add gallery images from server files. The permission
 * grids keep no list elsewhere: each handler reads the current rows, changes that list, then
 * rebinds it. The upload handlers all share the gallery id in hfGalID and RevisionHistoryEntryID,
 * and refresh through galleryUploadComplete_Click.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;

using DotNetNuke.ComponentModel;
using DotNetNuke.Framework;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.UI.UserControls;
using DotNetNuke.Services.Localization;

using EvriRen.Modules.LanraVexnews.Library;

using EvriRen.Modules.LanraVexNews;
using static EvriRen.Modules.LanraVexNews.SettingsController;
using EvriRen.Modules.LanraVexNews.LinkManager;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        /// <summary>
        /// Handles two repeater commands, told apart by comparing CommandName with looked-up table
        /// values. CommandArgument must hold a numeric archive record id, because Convert.ToInt32
        /// throws on anything else. The first command copies an archived version into the edit
        /// fields. The second deletes an archive entry, but only while an existing article is being
        /// edited, and then rebinds the list.
        /// </summary>
        protected void repPreviousVersions_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == StringResources.StringTable.GetString(54478))
            {
                // Reads row 0 by column position: 3 is the title, 4 the subtitle, 5 the summary
                // and 6 the content. An empty result makes Rows[0] throw, and any change to the
                // column order of the archive query changes which fields get which values.
                System.Data.DataSet ds = DataAccess.GetOneArchiveArticle(Convert.ToInt32(e.CommandArgument));
                tbArticleTitle.Text = ds.Tables[0].Rows[0].ItemArray[3].ToString();
                txtSubtitle.Text = ds.Tables[0].Rows[0].ItemArray[4].ToString();
                // The editor type decides which controls are filled. The basic text editor gets
                // the stored values unchanged. Otherwise paragraphs are turned into newlines and
                // HTML entities are decoded, so for example &amp; appears as & in the tbx boxes.
                if (GetModuleSettings().TextEditorType == TextEditorType.BasicText)
                {
                    txtSummary.Text = ds.Tables[0].Rows[0].ItemArray[5].ToString();
                    txtContent.Text = ds.Tables[0].Rows[0].ItemArray[6].ToString();
                }
                else
                {
                    tbxSummary.Text = System.Web.HttpUtility.HtmlDecode(StringHelpers.ReplaceParagraphWithNewLine(ds.Tables[0].Rows[0].ItemArray[5].ToString()));
                    tbxContent.Text = System.Web.HttpUtility.HtmlDecode(StringHelpers.ReplaceParagraphWithNewLine(ds.Tables[0].Rows[0].ItemArray[6].ToString()));
                }
                // Disposal is reached only if every read above succeeded.
                ds.Dispose();
            }
            else if (e.CommandName == StringResources.StringTable.GetString(54510) && this.IsArticleEditMode)
            { //if we are deleting an article history entry
                DataAccess.DeleteOneArchiveArticle(Convert.ToInt32(e.CommandArgument));
                // numOfArticleHistory is both the on/off switch and the row limit, passed as a
                // string. With a limit of 5 and one entry left, deleting that entry rebinds zero
                // items and hides the panel. A value of zero or less hides the panel without
                // querying again.
                if (GetNewsPortalConfig().numOfArticleHistory > 0)
                {
                    repPreviousVersions.DataSource = DataAccess.GetArchiveArticles(Article_EDITING.ArticleID, GetNewsPortalConfig().numOfArticleHistory.ToString());
                    repPreviousVersions.DataBind();
                    if (repPreviousVersions.Items.Count == 0)
                    {
                        pnlPreviousVersions.Visible = false;
                    }
                }
                else
                {
                    pnlPreviousVersions.Visible = false;
                }
            }
        }

        #region Events
        /// <summary>
        /// Four display type values are recognised, each with its own set of visible panels; any
        /// other value leaves visibility as it was. Items 2, 3 and 4 of rblGalleryLightbox are
        /// enabled or disabled by index, so the list must have at least five items in this order.
        /// </summary>
        protected void ddlGalleryDisplayType_SelectedIndexChanged(object sender, EventArgs e)
        {
            string displayType = ddlGalleryDisplayType.SelectedValue;
            if (displayType == StringResources.StringTable.GetString(14672))
            {
                rowOldGalleryTitleLightbox.Visible = true;
                rowOldGalleryDescriptionLightbox.Visible = true;
                trGalleryLightboxSelection.Visible = true;
                pnlChameleonGallery.Visible = false;
                pnlLightboxGallery.Visible = true;
                pnlGravityGallerySettings.Visible = false;
                tblCommonGallerySettings.Visible = true;
                trGIJpegQuality.Visible = true;
                rblGalleryLightbox.Items[2].Enabled = false;
                rblGalleryLightbox.Items[3].Enabled = false;
                rblGalleryLightbox.Items[4].Enabled = false;
                // The selection is reset to one fixed value, replacing whatever was chosen under
                // the previous display type.
                rblGalleryLightbox.SelectedValue = StringResources.StringTable.GetString(11064);
            }
            else if (displayType == StringResources.StringTable.GetString(14714) || displayType == StringResources.StringTable.GetString(14728))
            {
                rowOldGalleryTitleLightbox.Visible = false;
                rowOldGalleryDescriptionLightbox.Visible = false;
                trGalleryLightboxSelection.Visible = false;
                trGIJpegQuality.Visible = false;
                pnlChameleonGallery.Visible = false;
                pnlLightboxGallery.Visible = true;
                pnlGravityGallerySettings.Visible = false;
                tblCommonGallerySettings.Visible = true;
            }
            else if (displayType == StringResources.StringTable.GetString(14692))
            {
                pnlChameleonGallery.Visible = true;
                pnlLightboxGallery.Visible = false;
                // The theme list is cleared before it is refilled, so choosing this type again
                // does not add duplicate entries. Each subdirectory of the themes folder under the
                // control path becomes one item named after the folder. If the folder is missing,
                // GetDirectories throws DirectoryNotFoundException.
                LoadChameleonLayouts();
                ddlChameleonGalleryThemeSelect.Items.Clear();
                foreach (DirectoryInfo theme in new DirectoryInfo(Server.MapPath(_ControlPath + Resources.ChameleonThemesFolder)).GetDirectories())
                {
                    ddlChameleonGalleryThemeSelect.Items.Add(theme.Name);
                }
                // Called with null arguments so that controls which depend on the theme follow the
                // rebuilt list, where a DropDownList selects its first item by default.
                ddlChameleonGalleryThemeSelect_SelectedIndexChanged(null, null);
                trGalleryLightboxSelection.Visible = true;
                tblCommonGallerySettings.Visible = true;
                pnlGravityGallerySettings.Visible = false;
                rblGalleryLightbox.Items[2].Enabled = true;
                rblGalleryLightbox.Items[3].Enabled = false;
                rblGalleryLightbox.Items[4].Enabled = false;
                rblGalleryLightbox.SelectedValue = StringResources.StringTable.GetString(11064);
            }
            else if (displayType == StringResources.StringTable.GetString(14518))
            {
                // This type shows only the Gravity settings panel and hides the common settings
                // table. It enables lightbox items 2 and 4 and disables item 3.
                pnlChameleonGallery.Visible = false;
                pnlLightboxGallery.Visible = false;
                pnlGravityGallerySettings.Visible = true;
                trGalleryLightboxSelection.Visible = true;
                tblCommonGallerySettings.Visible = false;
                rblGalleryLightbox.Items[2].Enabled = true;
                rblGalleryLightbox.Items[3].Enabled = false;
                rblGalleryLightbox.Items[4].Enabled = true;
                rblGalleryLightbox.SelectedValue = StringResources.StringTable.GetString(11064);
            }
            // sender is null when another method calls this handler in code, so the attribute is
            // added only after a real change by the user.
            if (sender != null)
            {
                pnlGallerySettings.Attributes.Add(StringResources.StringTable.GetString(9030), StringResources.StringTable.GetString(43230));
            }
        }
        /// <summary>
        /// Checks two query string keys in order and lowercases each value before comparing it, so
        /// a value differing only in case still matches. The first match chooses the target view.
        /// When neither matches, the page navigates to the active tab. SocialQuery is carried along
        /// in all three cases.
        /// </summary>
        private void RedirectToArticleList()
        {
            if (Request.QueryString[StringResources.StringTable.GetString(48858)] != null && Request.QueryString[StringResources.StringTable.GetString(48858)].ToString().ToLower() == StringResources.StringTable.GetString(498))
            {
                Redirect(UrlResolve.GetUrl(TabId, ModuleId, StringResources.StringTable.GetString(48884), GetNewsPortalConfig().UseAdminNoSkinUrl, new List<string> { StringResources.StringTable.GetString(48914), SocialQuery }));
            }
            else if (Request.QueryString[StringResources.StringTable.GetString(48950)] != null && Request.QueryString[StringResources.StringTable.GetString(48950)].ToString().ToLower() == StringResources.StringTable.GetString(498))
            {
                Redirect(UrlResolve.GetUrl(TabId, ModuleId, StringResources.StringTable.GetString(48996), GetNewsPortalConfig().UseAdminNoSkinUrl, new List<string> { StringResources.StringTable.GetString(49024), SocialQuery }));
            }
            else
            {
                Redirect(DotNetNuke.Common.Globals.NavigateURL(PortalSettings.ActiveTab.TabID, "", SocialQuery));
            }
        }

        /// <summary>
        /// Deletes only in edit mode, where Article_EDITING is the loaded article. Both portal
        /// caches are cleared before the redirect so that cached news, rotator and URL data do not
        /// go on listing the deleted article.
        /// </summary>
        protected void lbDeleteArticle_Click(object sender, EventArgs e)
        {
            if (this.IsArticleEditMode)
            {
                NewsDataController.DeleteArticle(this.Article_EDITING, PortalSettings);

                edsCacheManager.ClearNewsAndRotatorCacheByPortal(PortalId);
                edsCacheManager.ClearUrlProviderCacheByPortal(PortalId);

                this.RedirectToArticleList();
            }
        }

        protected void lbUsernameAdd_Click(object sender, EventArgs e)
        {
            // Trimming keeps surrounding spaces out of both the reserved-name check and the user
            // lookup.
            string permissionsUserName = tbUserNameToAdd.Text.Trim();
            // Two reserved names from the string table are refused before any lookup takes place.
            if (permissionsUserName == StringResources.StringTable.GetString(54540) || permissionsUserName == StringResources.StringTable.GetString(54554))
            {
                lblAdduserMessage.Text = _(StringResources.StringTable.GetString(54566));
                return;
            }
            else
            {
                // The user is looked up by name only within the current portal; an unknown name
                // ends the handler with a message.
                UserInfo item_user = UserController.GetUserByName(PortalId, permissionsUserName);

                if (item_user == null)
                {
                    lblAdduserMessage.Text = _(StringResources.StringTable.GetString(54624));
                    return;
                }

                //don't allow for adding the current user to the gridview
                if (item_user.UserID == UserId)
                {
                    this.lblAdduserMessage.Text = _(StringResources.StringTable.GetString(54668));
                    return;
                }

                // Snapshots every row, including its hidden user id, label name and four checkbox
                // states, so rebinding keeps ticks the editor has not saved yet. Convert.ToInt32
                // throws if a row's hidden id is not numeric.
                List<ArticleCustomPermissionByUser> userPermissions = new List<ArticleCustomPermissionByUser>();
                foreach (GridViewRow row in gvUserPermissions.Rows)
                {
                    userPermissions.Add(new ArticleCustomPermissionByUser
                    {
                        UserId = Convert.ToInt32(((HiddenField)row.FindControl(StringResources.StringTable.GetString(38700))).Value),
                        Name = ((Label)row.FindControl(StringResources.StringTable.GetString(54722))).Text,
                        Show = ((CheckBox)row.FindControl(StringResources.StringTable.GetString(13996))).Checked,
                        Edit = ((CheckBox)row.FindControl(StringResources.StringTable.GetString(14026))).Checked,
                        EventRegistration = ((CheckBox)row.FindControl(StringResources.StringTable.GetString(14056))).Checked,
                        DocumentDownload = ((CheckBox)row.FindControl(StringResources.StringTable.GetString(14098))).Checked
                    });
                }

                // The duplicate check returns before anything is bound. The grid keeps its rows,
                // and the text box keeps the typed name, because it is cleared only after a
                // successful bind. Rows whose hidden id does not parse are skipped here.
                foreach (GridViewRow row in gvUserPermissions.Rows)
                {
                    int recordId = 0;
                    HiddenField hf_UserId = (HiddenField)row.FindControl(StringResources.StringTable.GetString(38700));
                    if (int.TryParse(hf_UserId.Value, out recordId))
                    {
                        if (item_user.UserID == recordId)
                        {
                            this.lblAdduserMessage.Text = _(StringResources.StringTable.GetString(54748));
                            return;
                        }
                    }
                }

                // A newly added user starts with all four permissions off, to be ticked in the
                // grid.
                userPermissions.Add(new ArticleCustomPermissionByUser
                {
                    UserId = item_user.UserID,
                    Name = item_user.DisplayName,
                    Show = false,
                    Edit = false,
                    EventRegistration = false,
                    DocumentDownload = false
                });

                gvUserPermissions.DataSource = userPermissions;
                gvUserPermissions.DataBind();
                tbUserNameToAdd.Text = string.Empty;
            }
        }

        /// <summary>
        /// Shows the panel only when the role allows per-article permissions and the box is
        /// checked, and hides it in every other case. Each time the box is checked, both grids are
        /// rebuilt from scratch, so earlier ticks in the role grid are replaced by the defaults
        /// below.
        /// </summary>
        protected void cbAddPerArticlePermissions_CheckedChanged(object sender, EventArgs e)
        {
            if (GetPermissions().AddPerArticle == true && cbAddPerArticlePermissions.Checked == true)
            {
                pnlAddPerArticlePermissions.Visible = true;

                List<ArticleCustomPermissionByRole> defaultPermissions = new List<ArticleCustomPermissionByRole>();
                // The administrator role row is granted all four permissions.
                defaultPermissions.Add(new ArticleCustomPermissionByRole
                {
                    RoleId = PortalSettings.AdministratorRoleId,
                    Name = PortalSettings.AdministratorRoleName,
                    Show = true,
                    Edit = true,
                    EventRegistration = true,
                    DocumentDownload = true,
                });
                // A second fixed row with RoleId 0 and a localised name, also granted every
                // permission.
                defaultPermissions.Add(new ArticleCustomPermissionByRole
                {
                    RoleId = 0,
                    Name = _(StringResources.StringTable.GetString(54796)),
                    Show = true,
                    Edit = true,
                    EventRegistration = true,
                    DocumentDownload = true,
                });

                gvPermissionDefault.DataSource = defaultPermissions;
                gvPermissionDefault.DataBind();

                List<ArticleCustomPermissionByRole> rolePermissions = new List<ArticleCustomPermissionByRole>();
                // The CustomRoles setting chooses the source of the role list. Either source fills
                // every role row with all permissions off.
                if (GetNewsPortalConfig().CustomRoles == true)
                {
                    // Gets the custom roles for the portal; the administrator role id is passed
                    // in. Each key becomes the RoleId and each value the displayed name.
                    Dictionary<int, string> portalRoles = SettingsDB.GetAllCustomPortalRoles(PortalId, PortalSettings.AdministratorRoleId);
                    foreach (var portalRole in portalRoles)
                    {
                        rolePermissions.Add(new ArticleCustomPermissionByRole
                        {
                            RoleId = portalRole.Key,
                            Name = portalRole.Value,
                            Show = false,
                            Edit = false,
                            EventRegistration = false,
                            DocumentDownload = false,
                        });
                    }
                }
                else
                {
                    RoleController rc = new RoleController();
                    IList<RoleInfo> portalRoles = rc.GetPortalRoles(PortalId);
                    foreach (var portalRole in portalRoles)
                    {
                        // The administrator role is left out by comparing names, not ids, because
                        // it already sits in the default grid above.
                        if (portalRole.RoleName != PortalSettings.AdministratorRoleName)
                        {
                            rolePermissions.Add(new ArticleCustomPermissionByRole
                            {
                                RoleId = portalRole.RoleID,
                                Name = portalRole.RoleName,
                                Show = false,
                                Edit = false,
                                EventRegistration = false,
                                DocumentDownload = false,
                            });
                        }
                    }
                }

                gvRolePremissions.DataSource = rolePermissions;
                gvRolePremissions.DataBind();
            }
            else
            {
                pnlAddPerArticlePermissions.Visible = false;
            }
        }

        /// <summary>
        /// Only the looked-up command name with a numeric argument acts; anything else does
        /// nothing. The grid is rebuilt from every row whose user id differs from the argument,
        /// with checkbox states kept. An id not in the grid rebinds the same rows, and if an id
        /// appears twice, both rows are removed.
        /// </summary>
        protected void gvUserPermissions_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int recordToRemove = 0;
            if (e.CommandName == StringResources.StringTable.GetString(51434) && int.TryParse(e.CommandArgument.ToString(), out recordToRemove))
            {
                List<ArticleCustomPermissionByUser> userPermissions = new List<ArticleCustomPermissionByUser>();
                foreach (GridViewRow row in gvUserPermissions.Rows)
                {
                    if (recordToRemove != Convert.ToInt32(((HiddenField)row.FindControl(StringResources.StringTable.GetString(38700))).Value))
                    {
                        userPermissions.Add(new ArticleCustomPermissionByUser
                        {
                            UserId = Convert.ToInt32(((HiddenField)row.FindControl(StringResources.StringTable.GetString(38700))).Value),
                            Name = ((Label)row.FindControl(StringResources.StringTable.GetString(54722))).Text,
                            Show = ((CheckBox)row.FindControl(StringResources.StringTable.GetString(13996))).Checked,
                            Edit = ((CheckBox)row.FindControl(StringResources.StringTable.GetString(14026))).Checked,
                            EventRegistration = ((CheckBox)row.FindControl(StringResources.StringTable.GetString(14056))).Checked,
                            DocumentDownload = ((CheckBox)row.FindControl(StringResources.StringTable.GetString(14098))).Checked
                        });
                    }
                }

                gvUserPermissions.DataSource = userPermissions;
                gvUserPermissions.DataBind();
            }
        }

        #endregion
        #region Gallery Image functions

        #region Single Item File Uploaders
        /// <summary>
        /// Checks run in order: a file is present, its extension is one of nine looked-up values,
        /// and a Wistia key is stored. Each failure sets its own message. hfGalID must hold a
        /// numeric gallery id, or Convert.ToInt32 throws.
        /// </summary>
        protected void btnWistiaSingleUpload_Click(object sender, EventArgs e)
        {
            if (fuWistiaVideoFileInput.HasFile == true)
            {
                // GetExtension keeps the leading dot, and lowercasing lets a name like "Clip.MOV"
                // compare as ".mov".
                string fileExt = Path.GetExtension(fuWistiaVideoFileInput.PostedFile.FileName).ToLower();
                if (fileExt == StringResources.StringTable.GetString(54810) || fileExt == StringResources.StringTable.GetString(54822) || fileExt == StringResources.StringTable.GetString(54834)
                    || fileExt == StringResources.StringTable.GetString(54846) || fileExt == StringResources.StringTable.GetString(54860) || fileExt == StringResources.StringTable.GetString(54872)
                    || fileExt == StringResources.StringTable.GetString(54884) || fileExt == StringResources.StringTable.GetString(54896) || fileExt == StringResources.StringTable.GetString(54908))
                {
                    // The returned keys are read by position: index 0 holds the Wistia key and
                    // index 1 the Vimeo key.
                    var videoAPIKey = GalleryDataAccess.SelectWistiaAndVimeoAPIKey(PortalId);
                    if (!String.IsNullOrEmpty(videoAPIKey[0]))
                    {
                        if (GalleryDataAccess.UploadVideoFileToWistia(PortalSettings, videoAPIKey[0], UserId, ModuleId, Convert.ToInt32(hfGalID.Value), fuWistiaVideoFileInput.PostedFile, this.RevisionHistoryEntryID) == true)
                        {
                            lblWistiaSingleUploadMessage.Text = _(StringResources.StringTable.GetString(54920));
                            // Refreshes the gallery by calling its upload-complete handler
                            // directly, with null arguments.
                            galleryUploadComplete_Click(null, null);
                        }
                        else
                        {
                            lblWistiaSingleUploadMessage.Text = _(StringResources.StringTable.GetString(54950));
                        }
                    }
                    else
                    {
                        lblWistiaSingleUploadMessage.Text = _(StringResources.StringTable.GetString(55002));
                    }
                }
                else
                {
                    lblWistiaSingleUploadMessage.Text = _(StringResources.StringTable.GetString(55032));
                }
            }
            else
            {
                lblWistiaSingleUploadMessage.Text = _(StringResources.StringTable.GetString(55062));
            }
        }

        /// <summary>
        /// Works the same way as the Wistia handler, with the same extension list and message
        /// entries. It differs in using key index 1, the Vimeo upload call and the Vimeo label.
        /// </summary>
        protected void btnVimeoSingleUpload_Click(object sender, EventArgs e)
        {
            if (fuVimeoVideoFileInput.HasFile == true)
            {
                string fileExt = Path.GetExtension(fuVimeoVideoFileInput.PostedFile.FileName).ToLower();
                if (fileExt == StringResources.StringTable.GetString(54810) || fileExt == StringResources.StringTable.GetString(54822) || fileExt == StringResources.StringTable.GetString(54834)
                    || fileExt == StringResources.StringTable.GetString(54846) || fileExt == StringResources.StringTable.GetString(54860) || fileExt == StringResources.StringTable.GetString(54872)
                    || fileExt == StringResources.StringTable.GetString(54884) || fileExt == StringResources.StringTable.GetString(54896) || fileExt == StringResources.StringTable.GetString(54908))
                {
                    var videoAPIKey = GalleryDataAccess.SelectWistiaAndVimeoAPIKey(PortalId);
                    if (!String.IsNullOrEmpty(videoAPIKey[1]))
                    {
                        if (GalleryDataAccess.UploadVideoFileToVimeo(PortalSettings, videoAPIKey[1], UserId, ModuleId, Convert.ToInt32(hfGalID.Value), fuVimeoVideoFileInput.PostedFile, this.RevisionHistoryEntryID) == true)
                        {
                            lblVimeoSingleUploadMessage.Text = _(StringResources.StringTable.GetString(54920));
                            galleryUploadComplete_Click(null, null);
                        }
                        else
                        {
                            lblVimeoSingleUploadMessage.Text = _(StringResources.StringTable.GetString(54950));
                        }
                    }
                    else
                    {
                        lblVimeoSingleUploadMessage.Text = _(StringResources.StringTable.GetString(55002));
                    }
                }
                else
                {
                    lblVimeoSingleUploadMessage.Text = _(StringResources.StringTable.GetString(55032));
                }
            }
            else
            {
                lblVimeoSingleUploadMessage.Text = _(StringResources.StringTable.GetString(55062));
            }
        }
        #endregion

        #region Article Gallery
        /// <summary>
        /// One looked-up value shows the upload panel; every other value shows the add-from-server
        /// panel, so exactly one of the two is visible.
        /// </summary>
        protected void rblArticleGalleryUploadType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblArticleGalleryUploadType.SelectedValue == StringResources.StringTable.GetString(1020))
            {
                pnlArticleGalleryUploadImages.Visible = true;
                pnlArticleGalleryAddImagesFromServer.Visible = false;
            }
            else
            {
                pnlArticleGalleryUploadImages.Visible = false;
                pnlArticleGalleryAddImagesFromServer.Visible = true;
            }
        }
        /// <summary>
        /// Adds one server file to the article gallery and then refreshes the gallery. An empty Url
        /// shows an error message with a different CSS class instead.
        /// </summary>
        protected void lbAddGalleryImageFromServer_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(urlAddGalleryImagesFromServer.Url)) //if it has a value
            {
                // Drops the first seven characters of the Url and parses the rest as a file id.
                // int.Parse throws if the rest is not numeric, and a Url shorter than seven
                // characters makes Substring throw.
                IFileInfo fileInfo = ComponentBase<IFileManager, FileManager>.Instance.GetFile(int.Parse(urlAddGalleryImagesFromServer.Url.Substring(7)));
                // Copies the file into the gallery identified by hfGalID. Resize width, height and
                // the on/off flag come from module settings, and the copy is tied to the current
                // revision entry.
                NewsGalleryData.CopyAndAddImageToGallery(PortalSettings, UserId, fileInfo.RelativePath, ModuleId, Convert.ToInt32(hfGalID.Value),
                        GetModuleSettings().ImageResizeWidth, GetModuleSettings().ImageResizeHeight, GetModuleSettings().ResizeUploadImage, this.RevisionHistoryEntryID);
                galleryUploadComplete_Click(null, null);

                lblAddGalleryImagesFromServerMessage.Visible = true;
                lblAddGalleryImagesFromServerMessage.Text = _(StringResources.StringTable.GetString(55108));
                lblAddGalleryImagesFromServerMessage.CssClass = StringResources.StringTable.GetString(46922);
            }
            else
            {
                lblAddGalleryImagesFromServerMessage.Visible = true;
                lblAddGalleryImagesFromServerMessage.Text = _(StringResources.StringTable.GetString(55132));
                lblAddGalleryImagesFromServerMessage.CssClass = StringResources.StringTable.GetString(46836);
            }

        }
        #endregion

        #region Shared Gallery
        /// <summary>
        /// Works like the article gallery switch: one value shows the upload panel, and any other
        /// value shows the add-from-server panel.
        /// </summary>
        protected void rblSharedGalleryUploadType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblSharedGalleryUploadType.SelectedValue == StringResources.StringTable.GetString(1020))
            {
                pnlSharedGalleryUploadImages.Visible = true;
                pnlSharedGalleryAddImagesFromServer.Visible = false;
            }
            else
            {
                pnlSharedGalleryUploadImages.Visible = false;
                pnlSharedGalleryAddImagesFromServer.Visible = true;
            }
        }
        #endregion
        #endregion
    }
}
