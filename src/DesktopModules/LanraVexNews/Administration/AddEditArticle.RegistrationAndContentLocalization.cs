/*
 * Event handlers for the article editor page cover three areas: the event registration options,
 * the per-language title and description of a gallery image, and the per-language copy of the
 * article itself. The radio list and checkbox handlers show or hide their panels from the selected
 * value and refill role or template dropdowns on demand. Some handlers are called directly with
 * null arguments so that one change can cascade into dependent panels. The image localization
 * handlers read and write through GalleryDataAccess, keyed by the picture id held in a hidden
 * field and the chosen language. The article localization handlers read the shared Article_EDITING
 * state, fill the localized controls from the default-language controls, and switch panel
 * visibility through CSS classes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using DotNetNuke.Instrumentation;
using EvriRen.Modules.LanraVexNews;
using EvriRen.Modules.LanraVexnews.Library;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Common;
using DotNetNuke.UI.UserControls;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Entities.Tabs;
using static EvriRen.Modules.LanraVexNews.SettingsController;
using EvriRen.Modules.LanraVexNews.CustomFields;
using DotNetNuke.UI.WebControls;


using EvriRen.Modules.LanraVexNews.Events;
using DotNetNuke.Security.Roles;
using DotNetNuke.Framework;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;
using EvriRen.Modules.LanraVexnews;
using TweetSharp;

using Facebook;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        /// <summary>
        /// A selected value of "0" hides the extra options panel; any other value, including an
        /// empty selection, shows it.
        /// </summary>
        protected void rblEnableRegistrationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblEnableRegistrationType.SelectedValue == "0")
            {
                pnlEnableRegistrationType.Visible = false;
            }
            else
                pnlEnableRegistrationType.Visible = true;
        }
        /// <summary>
        /// Works like the enable handler: "0" hides the panel and every other value shows it.
        /// </summary>
        protected void rblDisableRegistrationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblDisableRegistrationType.SelectedValue == "0")
            {
                pnlDisableRegistrationType.Visible = false;
            }
            else
                pnlDisableRegistrationType.Visible = true;
        }
        /// <summary>
        /// "0" hides the ticket limit panel and every other value shows it.
        /// </summary>
        protected void rblTicketsUserCanRegister_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblTicketsUserCanRegister.SelectedValue == "0")
            {
                pnlTicketsUserCanRegister.Visible = false;
            }
            else
                pnlTicketsUserCanRegister.Visible = true;
        }
        /// <summary>
        /// Choosing any value other than "0" shows the role panel and rebuilds the role dropdown
        /// from scratch, so repeated changes never add duplicate entries.
        /// </summary>
        protected void rblEventRegistrationRole_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblEventRegistrationRole.SelectedValue == "0")
            {
                pnlEventRegistrationRole.Visible = false;
            }
            else
            {
                pnlEventRegistrationRole.Visible = true;
                // Items are cleared first because the dropdown persists its items across
                // postbacks, and re-adding would otherwise append a second copy.
                ddlEventRegistrationRoles.Items.Clear();

                foreach (ListItem li in GetRoleItems(false))
                {
                    ddlEventRegistrationRoles.Items.Add(li);
                }
            }
        }
        protected void rblShowRegistredUsersTo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only "2" (role) shows the role dropdown; "0", "1" and any unknown value hide it.
            switch (rblShowRegistredUsersTo.SelectedValue)
            {
                case "0":
                    ddlShowRegistredUsersRole.Visible = false;
                    break;
                case "1":
                    ddlShowRegistredUsersRole.Visible = false;
                    break;
                case "2": //role
                    ddlShowRegistredUsersRole.Visible = true;
                    ddlShowRegistredUsersRole.Items.Clear();

                    foreach (ListItem li in GetRoleItems(false))
                    {
                        // New ListItem objects are built from each item's text and value, so the
                        // dropdown gets its own items instead of the ones GetRoleItems returned.
                        ddlShowRegistredUsersRole.Items.Add(new ListItem(li.Text, li.Value));
                    }
                    break;
                default:
                    ddlShowRegistredUsersRole.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Showing the registration panel also brings its dependent controls up to date: the
        /// visibility of the registered-users role dropdown, the custom field template list, and
        /// the registration type options.
        /// </summary>
        protected void cbRegistrationOnEvent_CheckedChanged(object sender, EventArgs e)
        {
            pnlEventRegistration.Visible = cbRegistrationOnEvent.Checked;
            if (cbRegistrationOnEvent.Checked)
            {
                // Called directly with null sender and args; the handler shown here reads only the
                // radio list's current value, so the nulls are not used.
                rblShowRegistredUsersTo_SelectedIndexChanged(null, null);
                ddlRegistrationCFtemplateID.Items.Clear();
                // The first entry has an empty value, so the form can be saved with no template
                // chosen.
                ddlRegistrationCFtemplateID.Items.Add(new ListItem(_("-- N/A --"), ""));
                var cftmps = CustomFieldsDB.GetCustomFieldTemplates(PortalId, CFTemplateType.Articles);
                if (cftmps.Count > 0)
                {
                    foreach (var template in cftmps)
                    {
                        ddlRegistrationCFtemplateID.Items.Add(new ListItem(template.Name, template.Id.ToString()));
                    }
                }

                rblEventRegistrationType_SelectedIndexChanged(null, null);
            }
        }

        /// <summary>
        /// Copies the default-language title and description of the image into the localization
        /// fields, but only once a language is selected. The hidden field must hold an integer
        /// picture id, otherwise Convert.ToInt32 throws.
        /// </summary>
        protected void btnContentLocalizationCopyDefault_Click(object sender, EventArgs e)
        {
            if (ddlContentLocalizationSelectLanguage.SelectedValue != "")
            {
                string[] result = GalleryDataAccess.GetMediaTitleAndDescription(Convert.ToInt32(hfImageLocaPicID.Value));
                // The returned array holds the title at index 0 and the description at index 1.
                tbContentLocalizationTitle.Text = result[0];
                txtGalleryDescriptionLocalized.Text = result[1];
            }
        }

        protected void ddlImageEditorContentLocalizationSelectLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The fields are cleared first, including the rich text view, so choosing the empty
            // language entry leaves them blank instead of showing the previous language's text.
            tbContentLocalizationTitle.Text = "";
            txtGalleryDescriptionLocalized.Text = "";
            txtGalleryDescriptionLocalized.RichText.Text = "";
            if (ddlContentLocalizationSelectLanguage.SelectedValue != "")
            {
                string[] result = GalleryDataAccess.GetLocalizedMediaTitleAndDescription(Convert.ToInt32(hfImageLocaPicID.Value), ddlContentLocalizationSelectLanguage.SelectedItem.Value, PortalId);
                tbContentLocalizationTitle.Text = result[0];
                txtGalleryDescriptionLocalized.Text = result[1];
            }
        }

        /// <summary>
        /// Saves the localized title and description for the selected language's value and display
        /// text; nothing is written while no language is selected.
        /// </summary>
        protected void btnImageEditorContentLocalizationUpdate_Click(object sender, EventArgs e)
        {
            if (ddlContentLocalizationSelectLanguage.SelectedValue != "")
            {
                GalleryDataAccess.InsertUpdateMediaContentLocalization(Convert.ToInt32(hfImageLocaPicID.Value), ddlContentLocalizationSelectLanguage.SelectedItem.Value, ddlContentLocalizationSelectLanguage.SelectedItem.Text, tbContentLocalizationTitle.Text, txtGalleryDescriptionLocalized.Text, "", PortalId);
            }
        }

        /// <summary>
        /// Closes the image localization panel and goes back to the main edit view; the previous
        /// versions panel stays hidden through its CSS class.
        /// </summary>
        protected void lbCloseImageLocalization_Click(object sender, EventArgs e)
        {
            pnlImagelocalization.Visible = false;
            pnlMainEdit.CssClass = "PnlEditShow";
            pnlPreviousVersions.CssClass = "pnlHide";
        }
        #region Content Localization
        #region "Buttons"
        /// <summary>
        /// Seeds every localized field with the current default-language value so translators can
        /// start from the original. It does nothing outside article edit mode, because
        /// Article_EDITING is read below.
        /// </summary>
        protected void lbCLCopyDefaults_Click(object sender, EventArgs e)
        {
            if (!IsArticleEditMode) return;
            tbCLArticleTitle.Text = tbArticleTitle.Text;
            tbCLArticleSubtitle.Text = txtSubtitle.Text;
            tbxCLArticleURL.Text = tbArticleURL.Text;
            tbxCLTitleTag.Text = tbTitleTag.Text;
            tbxCLMetaDescription.Text = tbMetaDescription.Text;
            tbxCLMetaKeywords.Text = tbMetaKeywords.Text;
            tbMainImageTitleLozalization.Text = tbMainImageTitle.Text;
            tbMainImageDescriptionLozalization.Text = tbMainImageDescription.Text;
            


            switch (Article_EDITING.ArticleDetailType)
            {
                case ArticleDetailType.Text:
                    // The editor type setting decides which control holds the content: the rich
                    // text editor or the plain textbox. With the plain textbox, the character
                    // count label is refreshed against TextEditorArticleMaxChar.
                    if (GetModuleSettings().TextEditorType == TextEditorType.RichTextEditor)
                    {
                        txtContentLocalized.Text = txtContent.Text;
                    }
                    else
                    {
                        tbxContentLocalized.Text = tbxContent.Text;
                        UpdateCountLabel(lblContentLocalizedCountMaxChar, tbxContentLocalized.Text, GetModuleSettings().TextEditorArticleMaxChar);
                        
                    }
                    break;
                case ArticleDetailType.Page:
                    
                        // The page is selected only if it exists in the localized dropdown,
                        // because setting SelectedValue to a value missing from the items throws
                        // in ASP.NET.
                        if (ddlDetailTypePageLoc.Items.FindByValue(ddlDetailTypePage.SelectedValue) != null)
                        {
                            ddlDetailTypePageLoc.SelectedValue = ddlDetailTypePage.SelectedValue;
                        }
                    
                    break;
                case ArticleDetailType.PopUpLink:
                    
                        ctlURLLoc.Url = ctlURL.Url;
                    
                    break;
                case ArticleDetailType.PopUpWindow:
                    
                        ctlURLLoc.Url = ctlURL.Url;
                    
                    break;
                // External link articles have no detail field to copy here.
                case ArticleDetailType.ExternalLink:
                    break;
            }
            // The summary follows the same editor-type split, but its plain-text counter uses
            // TextEditorMaxChar rather than the article limit.
            if (GetModuleSettings().TextEditorType == TextEditorType.RichTextEditor)
            {
                txtSummaryLocalized.Text = txtSummary.Text;
            }
            else
            {
                tbxSummaryLocalized.Text = tbxSummary.Text;
                UpdateCountLabel(lblSummaryLocalizedCountMaxChar, tbxSummaryLocalized.Text, GetModuleSettings().TextEditorMaxChar);
            }
           
            //get CustomFields for default
            if (GetPermissions().CustomFields && phCustomFieldsLocalization.Controls.Count > 0)
            {

                // Default custom field values are copied only when the article's custom field
                // group matches the template group currently in use; otherwise the dynamically
                // built localization controls would belong to a different group.
                if (Article_EDITING.CFGroupeID.HasValue)
                {
                    if (Article_EDITING.CFGroupeID == GetTemplateGroupId())
                    {
                        var ds = CustomFieldsDB.GetArticleCustomFieldsTextBoxDefaultValuesOnlyForLocalization(Article_EDITING.ArticleID, GetTemplateGroupId(), true, true);
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[0].Rows)
                            {
                                switch (Convert.ToInt32(dr["FieldTypeID"]))
                                {
                                    case (int)CustomFieldsDB.FieldTypes.TEXT_BOX:
                                        // Control ids follow the pattern groupId_fieldId_suffix;
                                        // for example group 5 and field 12 give "5_12_cfTbx". A
                                        // missing control is skipped, and a database null becomes
                                        // an empty string.
                                        var txtControl = (TextBox)phCustomFieldsLocalization.FindControl(GetTemplateGroupId() + "_" + dr["CustomFieldsID"].ToString() + "_cfTbx");

                                        if (txtControl != null)
                                        {
                                            txtControl.Text = dr["CFCDefaultValue"] != DBNull.Value ? dr["CFCDefaultValue"].ToString() : "";
                                        }

                                        break;
                                    case (int)CustomFieldsDB.FieldTypes.TEXT_HTML:

                                        var richTextEditor = (DNNRichTextEditControl)phCustomFieldsLocalization.FindControl(GetTemplateGroupId() + "_" + dr["CustomFieldsID"].ToString() + "_cfTEC");

                                        if (richTextEditor != null)
                                        {

                                            richTextEditor.Value = dr["CFCDefaultValue"] != DBNull.Value ? dr["CFCDefaultValue"].ToString() : "";
                                        }

                                        break;

                                }
                            }
                        }

                    }


                }

            }
          
            //event
            if (Article_EDITING.EventArticle)
            {
                // The event settings are loaded only when not already cached in
                // CurrentArticleEvent, and the result is stored for later calls.
                if (CurrentArticleEvent == null)
                {
                    CurrentArticleEvent = EventsDataDB.GetArticleEventDataSettings(Article_EDITING.ArticleID);
                }

                if (CurrentArticleEvent != null)
                {
                   
                    // Cost names are copied only for events without registration that have payment
                    // enabled and are priced by attendee role.
                    if (CurrentArticleEvent.EventType == (byte)EventTypes.EventWithoutRegistration && CurrentArticleEvent.PaymentEnabled)
                    {
                        if (CurrentArticleEvent.PaymentByType == PaymentByType.ByAttendeesRole)
                        {


                            List<EventPaymentCost> epcosts = EventsDataDB.GetEventPaymentCosts(Article_EDITING.ArticleID);
                            if (epcosts.Count > 0)
                            {
                                foreach (EventPaymentCost epc in epcosts)
                                {
                                    // Each cost has a textbox whose id is the prefix plus the cost
                                    // Id; for example Id 3 gives "txtPbaByAttendeesRoleName3".
                                    TextBox txt = (TextBox)this.phEventPaymentByAttendees.FindControl("txtPbaByAttendeesRoleName" + epc.Id);

                                    if (txt != null)
                                    {
                                        txt.Text = epc.Name;
                                    }
                                }
                            }

                        }
                    }
                }
            }

        }
        #endregion

        /// <summary>
        /// Reads a flag stored in view state under the key "IsFacebookUpdate", first storing false
        /// when the key is absent, so the value survives postbacks and defaults to false.
        /// </summary>
        private bool GetShowMainImageLocalization()
        {
            if (ViewState["IsFacebookUpdate"] == null)
            {
                ViewState["IsFacebookUpdate"] = false;
            }
            return (bool)ViewState["IsFacebookUpdate"];
        }

        private void SetShowMainImageLocalization(bool value)
        {
            ViewState["IsFacebookUpdate"] = value;
        }

        /// <summary>
        /// Opens the content localization view. For a revision it loads localization data from the
        /// revision history; otherwise it lists the languages the article is already translated
        /// into.
        /// </summary>
        protected void lbLocalizeContent_Click(object sender, EventArgs e)
        {
            if (!IsArticleEditMode) return;
            if (IS_ARTICLE_REVISION)
            {
                string jsonAL = ArticleRevisionsController.SelectLocalizationRevisions(RevisionHistoryEntryID);
                var AL = JsonHelper.Deserialize<List<ArticleLocalization>>(jsonAL);
                // If the stored revision JSON does not deserialize to a list, the localization
                // revision is written first and then read again before the revisions are loaded.
                if (AL == null)
                {
                    UpdateArticleLocalizationRevision();
                    jsonAL = ArticleRevisionsController.SelectLocalizationRevisions(RevisionHistoryEntryID);
                    AL = JsonHelper.Deserialize<List<ArticleLocalization>>(jsonAL);
                }
                LoadLocalizationRevisions();
            }
            else
            {
                lblLocalizedLanguages.Text = string.Empty;
                var localizedLanguages = DataAccess.GetArticleLocalizedLanguages(Article_EDITING.ArticleID);
                if (localizedLanguages.Count > 0)
                {
                    foreach (KeyValuePair<string, string> localizedLanguage in localizedLanguages)
                    {
                        lblLocalizedLanguages.Text += localizedLanguage.Value + ", ";
                    }
                    // Removes the trailing ", " left by the loop; for example "English, German, "
                    // becomes "English, German". With no languages the label stays empty.
                    lblLocalizedLanguages.Text = lblLocalizedLanguages.Text.Remove(lblLocalizedLanguages.Text.Length - 2);
                }
            }

            // The main image localization panel is shown only when the view-state flag above is
            // true.
            pnlMainImageLocalization.Visible = GetShowMainImageLocalization();
            pnlContentLocalizationDetails.Visible = true;
            pnlMainEdit.CssClass = "pnlHide";
            pnlPreviousVersions.CssClass = "pnlHide";
            containerSocialSharingHistory.Visible = false;
            // The language change handler is called before and after the detail type visibility is
            // applied, so the language-specific fields are refreshed for the selected language.
            ddlCLLanguageSelect_SelectedIndexChanged(null, null);
            ApplyDetailTypeVisibility(ctlURLLoc, pnlDetailTypeTextLocalization, pnlDetailTypePageLocalization, pnlArticleDetailTypePageLoc, ddlDetailTypePageLoc, Article_EDITING.ArticleDetailType, true);
            ddlCLLanguageSelect_SelectedIndexChanged(null, null);

        }
        #endregion
    }
}
