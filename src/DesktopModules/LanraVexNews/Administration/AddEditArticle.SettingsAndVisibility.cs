/*
 * Supports the article add/edit page with save-time helpers and permission-driven page setup. Save
 * helpers create a forum topic for comments, copy the portal's invitation and reminder defaults to
 * an event, and move event registration fields from the form onto an ArticleEvent. Setup helpers
 * check the user's article limit, bind archived versions, show or hide sections by the current
 * user's permissions, and limit the article detail types offered. Most methods read
 * GetModuleSettings() and GetPermissions() and change shared form controls.
 * ApplyEventRegistrationSettings reuses the class field ParsedNumber as its TryParse target, so
 * each block overwrites the value parsed before it.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using DotNetNuke;
using DotNetNuke.Framework;
using DotNetNuke.Security;
using DotNetNuke.Security.Roles;
using DotNetNuke.Security.Permissions;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.Events;
using EvriRen.Modules.LanraVexNews.Common;
using EvriRen.Modules.LanraVexNews.Common.Settings;
using EvriRen.Modules.LanraVexNews.SimpleForumIntegration;
using System.Web.UI.WebControls;

using static EvriRen.Modules.LanraVexNews.SettingsController;
using EvriRen.Modules.LanraVexnews.Library;
#endregion

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        /// <summary>
        /// Acts only when the article has no topic yet, comments are allowed and SimpleForum is the
        /// comment source. It collects the checked category ids from the tree and starts from the
        /// default forum category. Unless SimpleForumAllCategoriesDefault is true, it swaps in the
        /// forum linked to the first checked category that has a link. It then creates the topic. A
        /// nonzero topic id is saved through DataAccess and written back to the caller's article,
        /// which is why the article is passed by ref.
        /// </summary>
        private void CreateSimpleForumTopic(ref Article article)
        {
            // This guard stops a second topic from being created when an article that already has
            // a topic is saved again.
            if (article.SimpleForumTopicId == null)
            {
                if (GetModuleSettings().AllowComments)
                {
                    if (GetModuleSettings().CommentsSource == EvriRen.Modules.LanraVexNews.Common.Settings.CommentsSources.SimpleForum)
                    {
                        // Each root node is passed to CollectCheckedNodeValues, which adds ids to
                        // this list through the ref parameter.
                        List<int> checkedCategoryIds = new List<int>();
                        try
                        {
                            // get checked categories ids
                            foreach (TreeNode n in tvCatAndSubCat.Nodes)
                            {
                                CollectCheckedNodeValues(n, ref checkedCategoryIds);
                            }//foreach
                        }
                        catch (Exception exc)
                        {
                            // On failure the error is logged and the method goes on with the ids
                            // gathered so far. If none of them match a link, the default forum is
                            // kept.
                            LogError(exc, "<br />Failed on SimpleForum Topics");
                        }


                        // make the forum for the topic                        
                        int intForumId = (int)GetModuleSettings().SimpleForumDefaultCategory;

                        // CommentsPMSource picks portal-wide category links. Otherwise the links
                        // for this module are used. In both cases SimpleForumAllCategoriesDefault
                        // set to true skips the lookup and keeps the default forum.
                        if (GetModuleSettings().CommentsPMSource)
                        {
                            if (GetModuleSettings().SimpleForumAllCategoriesDefault == false)
                            {
                                //get all the PM smf forums used by the articles cats
                                List<EvriRen.Modules.LanraVexNews.Common.Settings.NewsCategoryLink> smfForums = SimpleForumIntegratinDataDB.GetPortalNewsCategorySimpleForumLinks(PortalId);
                                // use a forumId that its cat an articlecat is associated to
                                foreach (int articleCategoryId in checkedCategoryIds)
                                {
                                    // The order of the checked ids decides the forum. For example,
                                    // if categories 5 and 9 are checked in that order and both
                                    // have links, the forum linked to 5 is used. If one category
                                    // has several links, the first one in the list wins.
                                    if (smfForums.Any(x => x.NewsCategoryId == articleCategoryId))
                                    {
                                        EvriRen.Modules.LanraVexNews.Common.Settings.NewsCategoryLink smfForum = smfForums.FirstOrDefault(CatLink => CatLink.NewsCategoryId == articleCategoryId);
                                        intForumId = smfForum.ForumId;
                                        break;
                                    }
                                }
                            }

                        }
                        else if (GetModuleSettings().SimpleForumAllCategoriesDefault == false)
                        {
                            //get all the cat smf forums used by the articles cats
                            List<EvriRen.Modules.LanraVexNews.Common.Settings.NewsCategoryLink> smfForums = SimpleForumIntegratinDataDB.GetModuleNewsCategorySimpleForumLinks(ModuleId);
                            // use a forumId that its cat an articlecat is associated to
                            foreach (int articleCategoryId in checkedCategoryIds)
                            {
                                if (smfForums.Any(x => x.NewsCategoryId == articleCategoryId))
                                {
                                    EvriRen.Modules.LanraVexNews.Common.Settings.NewsCategoryLink smfForum = smfForums.FirstOrDefault(CatLink => CatLink.NewsCategoryId == articleCategoryId);
                                    intForumId = smfForum.ForumId;
                                    break;
                                }
                            }

                        }
                        // The default category is also passed separately, alongside the forum id
                        // chosen above.
                        int simpleForumTopicId = SimpleForumController.AddNewForumTopic(PortalSettings, article, intForumId, (int)GetModuleSettings().SimpleForumDefaultCategory);
                        // A result of zero is treated as no topic created. SimpleForumTopicId
                        // stays null, so a later save passes the guard again and tries once more.
                        if (simpleForumTopicId != 0)
                        {

                            //we need to do this here not in objController because its called from other places.
                            DataAccess.UpdateArticleTopicId(article.ArticleID, simpleForumTopicId);
                            // Keeps the caller's article object in step with the stored topic id.
                            article.SimpleForumTopicId = simpleForumTopicId;
                        }



                    }
                    // END SimpleForum If






                }

            }
        }

        /// <summary>
        /// Runs only if invitations or reminders are checked, the article has no post settings yet
        /// for the current recurring flag, and portal-level post settings exist. The portal
        /// settings are then copied to this event along with a filter byte.
        /// </summary>
        private void SaveEventPostSettings(int articleId)
        {
            if (cbSendInvitations.Checked || cbSendReminders.Checked)
            {
                // This existence check stops a repeated save from adding the portal settings to
                // the same event a second time.
                if (!EventsDataDB.PostSettingsExist(articleId, cbRecurringEvent.Checked))
                {
                    //get portal settings
                    if (EventsDataDB.PortalPostSettingsExist(PortalId))
                    {
                        // Null is used when both boxes are checked. Only invitations checked gives
                        // InvitationOnly, and only reminders checked gives ReminderOnly.
                        byte? PostSetting = default(byte?);
                        if (cbSendInvitations.Checked && cbSendReminders.Checked)
                        {
                            //its null
                        }
                        else
                        {
                            if (cbSendInvitations.Checked)
                            {
                                PostSetting = (byte)PostSettings.InvitationOnly;
                            }
                            else
                            {
                                PostSetting = (byte)PostSettings.ReminderOnly;
                            }
                        }
                        EventsDataDB.AddPortalPostSettingsToEvent(PortalId, articleId, cbRecurringEvent.Checked, PostSetting);
                    }





                }

            }
        }



        /// <summary>
        /// The panel is hidden first, so it stays hidden for new articles, when history is turned
        /// off, and when the archive query returns no rows.
        /// </summary>
        private void BindPreviousVersions()
        {
            pnlPreviousVersions.Visible = false;

            if (IsArticleEditMode == false)
            {
                return;
            }

            if (GetNewsPortalConfig().numOfArticleHistory > 0)
            {
                // The configured history count is passed as a string and limits how many archived
                // copies are requested for the article being edited.
                repPreviousVersions.DataSource = DataAccess.GetArchiveArticles(Article_EDITING.ArticleID, GetNewsPortalConfig().numOfArticleHistory.ToString());
                repPreviousVersions.DataBind();
                if (repPreviousVersions.Items.Count > 0)
                {
                    pnlPreviousVersions.Visible = true;
                }
            }



        }



        /// <summary>
        /// Copies the registration controls onto the event object. Some blocks leave a property
        /// unchanged on bad input, while others reset it to a default or null, so the event's
        /// earlier values can carry through.
        /// </summary>
        private void ApplyEventRegistrationSettings(ArticleEvent a)
        {
            #region "Ticketing"
            //event types
            if (rblEventRegistrationType.SelectedValue == Null.NullString)
            {
                // An empty selection gives event type 0 and "CreateTickets" gives 1. Any other
                // value leaves EventType as it was.
                a.EventType = System.Convert.ToByte(0);

            }
            else if (rblEventRegistrationType.SelectedValue == "CreateTickets")
            {
                a.EventType = System.Convert.ToByte(1);
            }

            //number of tickets
            if (Int32.TryParse(tbxMaxNumberOfTickets.Text, out ParsedNumber))
            {
                // Zero, negative and unparsable input all store 0. For example, "-3" gives 0 and
                // "abc" gives 0.
                if (ParsedNumber > 0)
                {
                    a.MaxNumberOfTickets = ParsedNumber;
                }
                else
                {
                    a.MaxNumberOfTickets = 0;
                }

            }
            else
            {
                a.MaxNumberOfTickets = 0;
            }





            //enable registration days

            if (rblEnableRegistrationType.SelectedValue != Null.NullString)
            {
                // The number entered as days is stored as minutes. For example, 2 gives 2 * 24 *
                // 60 = 2880. An empty selection, unparsable text or a negative number leaves
                // EnableDaysBeforeStartDate unchanged.
                if (Int32.TryParse(tbxEnableDaysBeforeStartDate.Text, out ParsedNumber))
                {
                    if (ParsedNumber >= 0)
                    {
                        // The starting value of 525600 minutes (365 days) is kept only if the
                        // multiplication below throws.
                        int minutes = 365 * 24 * 60;
                        try
                        {
                            minutes = ParsedNumber * 24 * 60;
                        }
                        catch
                        {
                            //bypasssing the conversion error , 365 days is enough
                        }
                        a.EnableDaysBeforeStartDate = minutes;
                    }

                }
            }

            //disable reg days
            if (rblDisableRegistrationType.SelectedValue != Null.NullString)
            {
                // Works the same way as the enable block: days are turned into minutes, and the
                // property is left unchanged when the selection is empty or the input is bad.
                if (Int32.TryParse(tbxDisableDaysBeforeStartDate.Text, out ParsedNumber))
                {
                    if (ParsedNumber >= 0)
                    {
                        int minutes = 365 * 24 * 60;
                        try
                        {
                            minutes = ParsedNumber * 24 * 60;
                        }
                        catch
                        {


                            //bypasssing the conversion error , 365 days is enough
                        }
                        a.DisableDaysBeforeStartDate = minutes;
                    }

                }
            }
            //ticket settings
            if (rblTicketsUserCanRegister.SelectedValue != Null.NullString && Int32.TryParse(tbxEventRegisterMinTickets.Text, out ParsedNumber) && ParsedNumber > 0)
            {
                // The minimum is set only when a choice is selected and the minimum parses to a
                // positive number. The maximum is then set only if it is positive too. Otherwise
                // it keeps its old value, while the else branch clears both.
                a.EventRegisterMinTickets = ParsedNumber;

                if (Int32.TryParse(tbxEventRegisterMaxTickets.Text, out ParsedNumber))
                {
                    if (ParsedNumber > 0)
                    {
                        a.EventRegisterMaxTickets = ParsedNumber;
                    }


                }
            }
            else
            {
                a.EventRegisterMinTickets = null;
                a.EventRegisterMaxTickets = null;
            }





            //registration type
            if (Int32.TryParse(rblRegistrationType.SelectedValue, out ParsedNumber) && ParsedNumber >= 0 && ParsedNumber <= 1)
            {
                // Only 0 or 1 is accepted. Anything else, such as "2" or empty, falls back to 1.
                a.RegistrationType = (byte)ParsedNumber;
            }
            else
            {
                a.RegistrationType = System.Convert.ToByte(1);
            }



            // A role limit applies only when "Roles" is selected and the dropdown holds a
            // non-negative integer. Otherwise registration is not limited by role.
            if (rblEventRegistrationRole.SelectedValue == "Roles" && Int32.TryParse(ddlEventRegistrationRoles.SelectedValue, out ParsedNumber) && ParsedNumber >= 0)
            {
                a.EventRegistrationRole = ParsedNumber;
            }
            else
            {
                a.EventRegistrationRole = null;
            }

            a.RegistrationApproval = cbRegistrationApproval.Checked;
            a.DisableFurtherRegistration = cbDisableFurtherRegistration.Checked;
            a.EnableCancelRegistrations = cbEnableCancelRegistrations.Checked;


            // Both fields are reset first so an earlier role does not survive a switch to public
            // or admins. For "2" with an unparsable or negative role, both stay null.
            a.ShowRegistredUsersTo = null;
            a.ShowRegistredUsersRole = null;
            if (rblShowRegistredUsersTo.SelectedValue == "2")
            {
                if (Int32.TryParse(ddlShowRegistredUsersRole.SelectedValue, out ParsedNumber))
                {
                    if (ParsedNumber >= 0)
                    {
                        a.ShowRegistredUsersTo = (byte)EventRegistrationPermissionListTypes.Role;
                        a.ShowRegistredUsersRole = ParsedNumber;
                    }
                }

            }
            else if (rblShowRegistredUsersTo.SelectedValue == "1")
            {
                a.ShowRegistredUsersTo = (byte)EventRegistrationPermissionListTypes.Admins;
            }
            else
            {
                a.ShowRegistredUsersTo = (byte)EventRegistrationPermissionListTypes.Public;
            }

            int RegCFtemplateID;
            // Only a positive template id is stored. Empty, unparsable or 0 all give null.
            if (string.IsNullOrEmpty(ddlRegistrationCFtemplateID.SelectedValue) == false && Int32.TryParse(ddlRegistrationCFtemplateID.SelectedValue, out RegCFtemplateID) && RegCFtemplateID > 0)
            {
                a.RegistrationCFtemplateID = RegCFtemplateID;
            }
            else
            {
                a.RegistrationCFtemplateID = null;

            }


            #endregion

        }


        /// <summary>
        /// Superusers and portal administrators skip the check. Others with a set ArticleLimit are
        /// compared against their article count. For example, with a limit of 10 and 10 existing
        /// articles, the error panel is shown, the editor is hidden and false is returned.
        /// </summary>
        private bool CheckArticleLimit()
        {
            if (UserInfo.IsSuperUser == false && UserInfo.IsInRole(PortalSettings.AdministratorRoleName) == false)
            {
                if (GetPermissions().ArticleLimit != null)
                {
                    // Inside this branch the user is neither superuser nor administrator, so the
                    // fourth argument is always false here.
                    int UserArticleCount = PermissionsDB.GetUserArticleCount(PortalId, ModuleId, UserId, (UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName)), System.DateTime.UtcNow);
                    int? articleLimit = GetPermissions().ArticleLimit;
                    if (UserArticleCount >= articleLimit && articleLimit != null)
                    {
                        pnlErrorInfo.Visible = true;
                        // Puts the localized limit message in the field shown by the error panel.
                        Youdonothavepermision = _("YOUR_ARTICLE_LIMIT_IS_REACHED");
                        lblEditMessage.Visible = true;
                        pnlEditArticle.Visible = false;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Apply active permissions for loading
        /// </summary>
        private void UpdateSectionVisibility()
        {

            pnlSubTitle.Visible = GetPermissions().SubTitle;
            pnlSEO.Visible = GetPermissions().SEO;
            pnlSummary.Visible = GetPermissions().Summary;
            upArticleTags.Visible = GetPermissions().Tags;
            upArticleImages.Visible = GetPermissions().ArticleGallery || GetPermissions().ShowSharedGallery || GetPermissions().ShowCustomGallery;
            if (upArticleImages.Visible)
            {
                // Counts the gallery sources the user may use. When exactly one is shared or
                // custom, its click handler is called below so that gallery opens at once.
                int buttonCount = 0;
                if (GetPermissions().ArticleGallery)
                    buttonCount++;
                if (GetPermissions().ShowSharedGallery)
                    buttonCount++;
                if (GetPermissions().ShowCustomGallery)
                    buttonCount++;
                if (GetPermissions().ArticleGallery)
                {
                    lbArticleGalleryImages.Visible = true;
                }
                else
                {
                    lbArticleGalleryImages.Visible = false;
                    pnlArticleGalleryUpload.Visible = false;
                }

                // Permission alone is not enough here, because gallery integration must also be
                // on. buttonCount still counts the permission, so with two permissions and
                // integration off, neither gallery opens automatically.
                if (IsGalleryIntegrationEnabled && GetPermissions().ShowSharedGallery)
                {
                    // The chained assignment stores the shared gallery id both in the hidden field
                    // and in the third select parameter of the shared image data source.
                    odsSharedImages.SelectParameters[2].DefaultValue = hfSharedGalID.Value = GalleryDataAccess.GetSharedGalleryId(PortalId, ModuleId).ToString();
                    lbSharedArticleGalleryImages.Visible = true;
                    if (buttonCount == 1)
                        lbSharedArticleGallery_Click(null, null);
                }
                else
                {
                    lbSharedArticleGalleryImages.Visible = false;
                    pnlSharedGalleryUpload.Visible = false;
                }

                if (IsGalleryIntegrationEnabled && GetPermissions().ShowCustomGallery)
                {
                    lbCustomGallery.Visible = true;
                    // The custom gallery data is loaded only on the first request, not on
                    // postbacks.
                    if (!IsPostBack)
                        btnRefrehsData_Click(null, null);
                    if (buttonCount == 1)
                        lbCustomGallery_Click(null, null);
                }
                else
                {
                    lbCustomGallery.Visible = false;
                    pnlCustomIntegrationAndUpload.Visible = false;
                }

            }

            //check if google map is active and apply google permission
            if (google_maps_main.Visible)
            {
                // The permission can only hide the map: if the map is already hidden, it stays
                // hidden. The comments row and the per-article permissions panel below follow the
                // same rule.
                google_maps_main.Visible = GetPermissions().GoogleMap;
            }
            pnlEventManager.Visible = GetPermissions().Events;
            if (rowAllowComents.Visible) rowAllowComents.Visible = GetPermissions().AllowComments;
            rowFeaturedArticle.Visible = GetPermissions().Featured;
            // The publish date, expire date and time zone rows are shown or hidden together by one
            // permission.
            if (GetPermissions().PublishExpire)
            {

                rowPublishDate.Visible = true;
                rowExpireDate.Visible = true;


                rowTimeZone.Visible = true;
            }
            else
            {
                rowPublishDate.Visible = false;

                rowExpireDate.Visible = false;


                rowTimeZone.Visible = false;
            }
            if (pnlPerArticlePermissions.Visible) pnlPerArticlePermissions.Visible = GetPermissions().AddPerArticle;

        }

        /// <summary>
        /// UpdateDetailTypeOptions()
        /// Check roles and see what Article Types are allowed for current user
        /// show and select proper options       
        /// </summary>
        private void UpdateDetailTypeOptions()
        {

            // Disallowed detail types are removed from the radio list. If exactly one type is
            // allowed, it is preselected. If several are allowed and none is selected, the first
            // remaining item is selected. The change handler is then called so the panels match.
            if (GetPermissions().Text || GetPermissions().Page || GetPermissions().File || GetPermissions().Link || GetPermissions().None)
            {
                // Visiblity for #1 selection
                int TypesCount = 0;
                if (GetPermissions().Text) { TypesCount++; }
                if (GetPermissions().Page) { TypesCount++;; }
                if (GetPermissions().File) { TypesCount++; }
                if (GetPermissions().Link) { TypesCount++; }
                if (GetPermissions().None) { TypesCount++; }
                pnlDetailTypeSelection.Visible = true;
                //Article Type = Text
                if (GetPermissions().Text)
                {
                    if (TypesCount == 1) { rblDetailType.SelectedValue = ArticleType.Text; pnlDetailTypeText.Visible = true; }
                }
                else
                {
                    pnlDetailTypeText.Visible = false;
                    // Remove matches an item by both text and value, so a new ListItem is built
                    // from the text of the found item and the value.
                    if (rblDetailType.Items.FindByValue(ArticleType.Text) != null)
                        rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.Text).Text, ArticleType.Text));
                }
                //Article Type = Page
                if (GetPermissions().Page)
                {
                    if (TypesCount == 1) { rblDetailType.SelectedValue = ArticleType.PageName; pnlDetailTypePage.Visible = true; }
                }
                else
                {
                    pnlDetailTypePage.Visible = false;
                    if (rblDetailType.Items.FindByValue(ArticleType.PageName) != null)
                        rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.PageName).Text, ArticleType.PageName));
                }
                //Article Type = File

                if (GetPermissions().File)
                {
                    // When File or Link is the only allowed type, it is selected and
                    // pnlDetailTypePage is made visible.
                    if (TypesCount == 1) { rblDetailType.SelectedValue = ArticleType.File; pnlDetailTypePage.Visible = true; }
                }
                else
                {
                    if (rblDetailType.Items.FindByValue(ArticleType.File) != null)
                        rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.File).Text, ArticleType.File));
                }
                //Article Type = Link

                if (GetPermissions().Link)
                {
                    if (TypesCount == 1) { rblDetailType.SelectedValue = ArticleType.Link; pnlDetailTypePage.Visible = true; }
                }
                else
                {
                    if (rblDetailType.Items.FindByValue(ArticleType.Link) != null)
                        rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.Link).Text, ArticleType.Link));
                }
                //Article Type = None

                if (GetPermissions().None)
                {
                    if (TypesCount == 1) { rblDetailType.SelectedValue = ArticleType.None; }
                }
                else
                {
                    if (rblDetailType.Items.FindByValue(ArticleType.None) != null)
                        rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.None).Text, ArticleType.None));
                }


                if (TypesCount > 1)
                {
                    // This runs only with two or more allowed types; with one type the selection
                    // was already forced above.
                    if (rblDetailType.SelectedValue == null || string.IsNullOrEmpty(rblDetailType.SelectedValue))
                    {
                        if (rblDetailType.Items.Count > 0)
                        {
                            if (rblDetailType.Items.Count > 0)
                            {
                                rblDetailType.SelectedIndex = 0;
                            }
                        }
                    }
                }


                // Called directly with null arguments so the detail panels follow the selection
                // made here.
                rblDetailType_SelectedIndexChanged(null, null);
            }
            else
            {
                // With no type allowed, every item is removed, URL choices are hidden in ctlURL,
                // and all detail panels are hidden.
                pnlDetailTypeText.Visible = false;
                if (rblDetailType.Items.FindByValue(ArticleType.Text) != null)
                    rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.Text).Text, ArticleType.Text));

                pnlDetailTypePage.Visible = false;
                if (rblDetailType.Items.FindByValue(ArticleType.PageName) != null)
                    rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.PageName).Text, ArticleType.PageName));


                if (rblDetailType.Items.FindByValue(ArticleType.File) != null)
                    rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.File).Text, ArticleType.File));


                ctlURL.ShowUrls = false;
                if (rblDetailType.Items.FindByValue(ArticleType.Link) != null)
                    rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.Link).Text, ArticleType.Link));

                // If None is missing it is added and then removed at once, so either way the list
                // ends without a None item.
                if (rblDetailType.Items.FindByValue(ArticleType.None) != null)
                    rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.None).Text, ArticleType.None));
                else
                {
                    // its hidden first time
                    rblDetailType.Items.Add(new ListItem(ArticleType.None, ArticleType.None));
                    if (rblDetailType.Items.FindByValue(ArticleType.None) != null)
                        rblDetailType.Items.Remove(new ListItem(rblDetailType.Items.FindByValue(ArticleType.None).Text, ArticleType.None));
                }

                pnlDetailTypeSelection.Visible = false;
                pnlDetailTypeText.Visible = false;
                pnlDetailTypePage.Visible = false;
            }
        }




        /// <summary>
        /// Only items that have a "resourcekey" attribute get their text from the resource file.
        /// Items without one keep their text.
        /// </summary>
        public void LocalizeCheckListBox(CheckBoxList checkBoxList, string resourceFile)
        {
            string resKey;

            foreach (ListItem item in checkBoxList.Items)
            {
                resKey = item.Attributes["resourcekey"];

                if (!string.IsNullOrEmpty(resKey))
                    item.Text = Localization.GetString(resKey, resourceFile);
            }
        }


        protected string GenerateTokens(int pictureId)
        {
            // Builds an image token string from the picture id and the module's token settings.
            // For example, picture 42 gives a token that starts "#{[[42_image=0,Width=" followed
            // by the configured width. The link, percent, embed size and setting fields are always
            // fixed empty or zero values.
            return @"<div align=""left"">#{[[" + pictureId.ToString() + "_image=0,Width=" + GetModuleSettings().TokenWidth.ToString() + ",Height=" + GetModuleSettings().TokenHeight.ToString() + ",CSSClass=" + GetModuleSettings().TokenCSSClass + ",ResizeCrop=" + GetModuleSettings().TokenResizeCrop.ToString() + ",CreateLink_To_Page=,Image_Width_Percent=0,URLwithoutarticleID=False,LightBox=" + GetModuleSettings().TokenLightBox.ToString() + ",Title=" + GetModuleSettings().TokenTitle.ToString() + ",Description=" + GetModuleSettings().TokenDescription.ToString() + ",Setting1=,Setting2=,EmbedImage_Width=0,EmbedImage_Height=0]]}# </div>";
        }





        protected void ibAddImages_Click(object sender, System.EventArgs e)
        {

            // Switches from the empty-gallery panel to the media panels before the new gallery is
            // bound.
            pnlEmptyGallery.Visible = false;
            pnlArticleGalleryAddMedia.Visible = true;
            pnlDisplayArticleGallery.Visible = true;

            //insert a gallery
            curentActiveGalleryId.Value = hfGalID.Value = GalleryDataAccess.InsertGallery(PortalId, GalleryCategoryId, tbArticleTitle.Text, "", UserId).ToString();

            // Points the image data source at the new gallery and binds the media grid to it.
            odsArticleImages.SelectParameters[0].DefaultValue = hfGalID.Value;
            gvArticleMediaList.DataSourceID = odsArticleImages.ID;
            // Upload limit controls are refreshed only when an image or video limit is set.
            if (GetPermissions().ImageLimit != null || GetPermissions().VideoLimit != null)
            {
                UpdateUploadLimitVisibility();
            }



        }

        /// <summary>
        /// A path that starts with the portal home directory is resolved directly. If the home
        /// directory appears later in the path, everything before it is cut off and "~/" is added.
        /// For example, with a home directory of "Portals/0/", "x/Portals/0/a.jpg" resolves from
        /// "~/Portals/0/a.jpg". Any other path simply gets "~/" in front.
        /// </summary>
        protected string FixImageUrl(string thumURL)
        {
            if (thumURL.StartsWith(PortalSettings.HomeDirectory))
            {
                return ResolveUrl(thumURL);
            }
            else
            {
                if (thumURL.Contains(PortalSettings.HomeDirectory))
                {
                    thumURL = thumURL.Substring(thumURL.IndexOf(PortalSettings.HomeDirectory));
                }

                return ResolveUrl("~/" + thumURL);
            }
        }



        protected void cbUseDefaultTemplate_CheckedChanged(object sender, EventArgs e)
        {
            // The theme picker is shown only while the default template is not in use.
            pnlSelectThemes.Visible = !cbUseDefaultTemplate.Checked;
        }





    }
}
