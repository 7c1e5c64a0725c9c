/*
 * Handles the content-localization panel's buttons, renders the article's social sharing history,
 * and reads or writes the localization flag. Cancelling resets the panel layout and may redirect
 * back to the revisions or listing page, depending on query-string flags. Deleting removes the
 * selected language in one of two places: from a revision's stored localizations, or from the live
 * article together with its localized custom field values. It then rebuilds the comma-separated
 * language label and blanks the localized inputs. The sharing history is built as one HTML string
 * from the article's sharing rows, with each stored URL filtered through a scheme check before it
 * becomes an href.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Content.Taxonomy;
using System.Collections.Generic;
using DotNetNuke.UI.UserControls;
using System.Text;
using DotNetNuke.Security.Membership;
using DotNetNuke.Services.Journal;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexnews.Library;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        #region Buttons Events

        /// <summary>
        /// Hides the localization details, restores the default pane CSS on the main and
        /// previous-versions panels, and shows the sharing history again. A redirect happens only
        /// when one of the two query-string flags equals "true", compared case-insensitively. If
        /// neither flag is set, the user stays on the page with only the panels reset.
        /// </summary>
        protected void lbCancelLocalization_Click(object sender, EventArgs e)
        {
            this.pnlContentLocalizationDetails.Visible = false;
            this.pnlMainEdit.CssClass = DotNetNuke.Common.Globals.glbDefaultPane;
            this.pnlPreviousVersions.CssClass = DotNetNuke.Common.Globals.glbDefaultPane;
            containerSocialSharingHistory.Visible = true;
            // The revisions flag is checked first, so if both flags are "true" the revisions page
            // wins.
            if (Request.QueryString["ReturnArticlesToRevisions"] != null && Request.QueryString["ReturnArticlesToRevisions"].ToString().ToLower() == "true")
            {
                Redirect(EvriRen.Modules.LanraVexNews.LinkManager.UrlResolve.GetUrl(TabId, ModuleId, "ArticleRevisions", GetNewsPortalConfig().UseAdminNoSkinUrl, new List<string>() { "ReturnArticleToRevisions", SocialQuery }));
            }
            else if (Request.QueryString["ReturnArticlesToListing"] != null && Request.QueryString["ReturnArticlesToListing"].ToString().ToLower() == "true")
            {
                Redirect(EvriRen.Modules.LanraVexNews.LinkManager.UrlResolve.GetUrl(TabId, ModuleId, "ArticlesAdmin", GetNewsPortalConfig().UseAdminNoSkinUrl, new List<string>() { "backedfrom", SocialQuery }));
            }
        }
        /// <summary>
        /// Nothing happens outside article edit mode, and no message is shown in that case.
        /// </summary>
        protected void btnDeleteLocalization_Click(object sender, EventArgs e)
        {
            if (this.IsArticleEditMode)
            {
                // An empty value or "--" means no real language is selected, so the else branch
                // reports that the item cannot be deleted.
                if (this.ddlCLLanguageSelect.SelectedValue != "" && this.ddlCLLanguageSelect.SelectedValue != "--")
                {
                    // A revision keeps its localizations separately from the live article, so it
                    // is deleted through the revisions controller and its label is rebuilt from
                    // that revision's data.
                    if (IS_ARTICLE_REVISION == true)
                    {
                        ArticleRevisions.ArticleRevisionsController.DeleteRevisionLocalization(RevisionHistoryEntryID, this.ddlCLLanguageSelect.SelectedValue);
                        LoadLocalizationRevisions();
                    }
                    else
                    {
                        DeleteLocalizationAndCustomFields(this.ddlCLLanguageSelect.SelectedValue);
                        this.lblLocalizedLanguages.Text = string.Empty;
                        // The label is rebuilt from the database after the delete, so it lists
                        // only the languages still localized for this article.
                        Dictionary<string, string> localizedLanguages = EvriRen.Modules.LanraVexNews.DataAccess.GetArticleLocalizedLanguages(this.Article_EDITING.ArticleID);
                        if (localizedLanguages.Count > 0)
                        {
                            foreach (KeyValuePair<string, string> language in localizedLanguages)
                            {
                                this.lblLocalizedLanguages.Text = this.lblLocalizedLanguages.Text + language.Value + ", ";
                            }
                            // Drops the trailing ", " left by the loop: "English, German, "
                            // becomes "English, German". The Count check above keeps Remove from
                            // running on an empty string, where Length - 2 would be out of range.
                            this.lblLocalizedLanguages.Text = this.lblLocalizedLanguages.Text.Remove(this.lblLocalizedLanguages.Text.Length - 2);
                        }
                    }

                    // The success message and the field clearing run after either delete branch.
                    this.lblErrorInfoMsg.Visible = true;
                    this.lblErrorInfoMsg.Text = _("It was successfully deleted!");
                    this.lblErrorInfoMsg.CssClass = "NormalBold_Success";
                    this.tbCLArticleTitle.Text = string.Empty;
                    this.tbCLArticleSubtitle.Text = string.Empty;
                    this.tbxCLArticleURL.Text = string.Empty;
                    this.tbxCLTitleTag.Text = string.Empty;
                    this.tbxCLMetaDescription.Text = string.Empty;
                    this.tbxCLMetaKeywords.Text = string.Empty;

                    // Only the detail input that matches the article's detail type is reset. For
                    // URL and EXTERNAL_URL, the localized URL is set back to the main article URL
                    // rather than emptied.
                    switch (this.Article_EDITING.ArticleDetailType)
                    {
                        case EvriRen.Modules.LanraVexNews.ArticleDetailType.ARTICLE:
                            // The DNN editor and the plain textbox are separate controls, so only
                            // the one in use is cleared. Only the textbox has a character counter
                            // to refresh.
                            if (this.GetModuleSettings().TextEditorType == TextEditorType.DNNTextEditor)
                            {

                                this.txtContentLocalized.Text = string.Empty;

                            }
                            else
                            {

                                this.tbxContentLocalized.Text = string.Empty;
                                UpdateCountLabel(this.lblContentLocalizedCountMaxChar, tbxContentLocalized.Text, this.GetModuleSettings().TextEditorArticleMaxChar);

                            }
                            break;
                        case EvriRen.Modules.LanraVexNews.ArticleDetailType.PAGE:
                            // Any exception from clearing the page selection is swallowed, so the
                            // rest of the reset still runs.
                            try
                            {
                                ddlDetailTypePageLoc.SelectedIndex = -1;
                            }
                            catch { }
                            break;
                        case EvriRen.Modules.LanraVexNews.ArticleDetailType.URL:
                            this.ctlURLLoc.Url = this.ctlURL.Url;
                            break;
                        case EvriRen.Modules.LanraVexNews.ArticleDetailType.EXTERNAL_URL:
                            this.ctlURLLoc.Url = this.ctlURL.Url;
                            break;
                        case EvriRen.Modules.LanraVexNews.ArticleDetailType.NONE:
                            // NOTHING TO CLEAR
                            break;
                    }


                    // The summary follows the same editor split as the content. Its counter uses
                    // TextEditorMaxChar, while the article content uses TextEditorArticleMaxChar.
                    if (this.GetModuleSettings().TextEditorType == TextEditorType.DNNTextEditor)
                    {

                        this.txtSummaryLocalized.Text = string.Empty;
                    }
                    else
                    {

                        this.tbxSummaryLocalized.Text = string.Empty;
                        UpdateCountLabel(this.lblSummaryLocalizedCountMaxChar, tbxSummaryLocalized.Text, this.GetModuleSettings().TextEditorMaxChar);
                    }
                }
                else
                {
                    this.lblErrorInfoMsg.Visible = true;
                    this.lblErrorInfoMsg.Text = _("You can not delete this item!");
                    this.lblErrorInfoMsg.CssClass = "NormalBold";
                }

            }
        }

        /// <summary>
        /// Fills the localized-languages label from the JSON list of localizations stored for the
        /// current revision entry. Entries flagged IsDeleted are skipped.
        /// </summary>
        private void LoadLocalizationRevisions()
        {
            this.lblLocalizedLanguages.Text = string.Empty;
            string AllLocalizations = ArticleRevisions.ArticleRevisionsController.SelectLocalizationRevisions(RevisionHistoryEntryID);
            List<EvriRen.Modules.LanraVexNews.ArticleLocalization> arrLocalization = EvriRen.Modules.LanraVexnews.JsonHelper.Deserialize<List<EvriRen.Modules.LanraVexNews.ArticleLocalization>>(AllLocalizations);
            if (arrLocalization.Count > 0)
            {
                foreach (ArticleLocalization oAL in arrLocalization)
                {
                    if (oAL.IsDeleted == false)
                    {
                        this.lblLocalizedLanguages.Text = this.lblLocalizedLanguages.Text + oAL.LocaleString + ", ";
                    }
                }
                // If every entry is deleted, the label stays empty. The length guard then keeps
                // Remove from being called with a negative index.
                if (this.lblLocalizedLanguages.Text.Length > 2)
                {
                    this.lblLocalizedLanguages.Text = this.lblLocalizedLanguages.Text.Remove(this.lblLocalizedLanguages.Text.Length - 2);
                }
            }
        }

        /// <summary>
        /// Removes the article's localization row for the language first. Localized custom field
        /// values are removed only when three conditions hold: the user has custom-field
        /// permission, localization controls were rendered, and the article's field group matches
        /// the template group.
        /// </summary>
        private void DeleteLocalizationAndCustomFields(string languageCode)
        {
            EvriRen.Modules.LanraVexNews.DataAccess.DeleteArticleLocalization(this.Article_EDITING.ArticleID, languageCode);
            if (this.GetPermissions().CustomFields && this.phCustomFieldsLocalization.Controls.Count > 0)
            {
                if (this.Article_EDITING.CFGroupeID != null)
                {
                    if (this.Article_EDITING.CFGroupeID.Value == this.GetTemplateGroupId())
                    { 
                            // Deletes the stored localized values before re-reading them. The loop
                            // below therefore refreshes the visible controls with whatever remains
                            // for that language.
                            EvriRen.Modules.LanraVexNews.CustomFields.CustomFieldsDB.DeleteCustomFieldArticleValueLoc(this.Article_EDITING.ArticleID, languageCode);

                            // The fields are re-read for the language selected in the dropdown. In
                            // the delete handler this is the same value passed as languageCode.
                            DataSet dsCustomFields = EvriRen.Modules.LanraVexNews.CustomFields.CustomFieldsDB.GetArticleCustomFieldsTextBoxLoc(this.Article_EDITING.ArticleID, this.GetTemplateGroupId(), true, true, this.ddlCLLanguageSelect.SelectedItem.Value);
                            if (dsCustomFields.Tables[0].Rows.Count > 0)
                            {
                                foreach (System.Data.DataRow dr in dsCustomFields.Tables[0].Rows)
                                {
                                    int fieldType = Convert.ToInt32(dr["FieldType"]);
                                    switch (fieldType)
                                    {
                                        case (int)EvriRen.Modules.LanraVexNews.CustomFields.CustomFieldsDB.FieldTypes.TEXT_BOX:

                                            // Controls are found by the ID pattern
                                            // "<groupId>_<fieldLabel>_cfTbx". For example, group 5
                                            // and label "Source" give "5_Source_cfTbx". A field
                                            // with no matching control is skipped.
                                            TextBox txtCustomFieldTextBox = (TextBox)this.phCustomFieldsLocalization.FindControl(this.GetTemplateGroupId() + "_" + dr["fieldLabel"].ToString() + "_cfTbx");
                                            if (txtCustomFieldTextBox != null)
                                            {
                                                // A DBNull value shows as an empty string.
                                                txtCustomFieldTextBox.Text = ((dr["customFieldValue"] != System.DBNull.Value) ? dr["customFieldValue"].ToString() : "");
                                            }
                                            break;
                                        case (int)EvriRen.Modules.LanraVexNews.CustomFields.CustomFieldsDB.FieldTypes.TEXT_HTML:

                                            // Rich-text fields use the "_cfTEC" suffix and are set
                                            // through Value rather than Text. Field types other
                                            // than text box and HTML are left untouched.
                                            DotNetNuke.UI.WebControls.DNNRichTextEditControl txtCustomFieldTextHtml = (DotNetNuke.UI.WebControls.DNNRichTextEditControl)this.phCustomFieldsLocalization.FindControl(this.GetTemplateGroupId() + "_" + dr["fieldLabel"].ToString() + "_cfTEC");
                                            if (txtCustomFieldTextHtml != null)
                                            {
                                                txtCustomFieldTextHtml.Value = ((dr["customFieldValue"] != System.DBNull.Value) ? dr["customFieldValue"].ToString() : "");
                                            }
                                            break;
                                    }


                                }
                            }
                        
                    }
                }
            }
        }

        /// <summary>
        /// Closes the image localization panel and restores the default pane CSS on the main and
        /// previous-versions panels.
        /// </summary>
        protected void btnContentLocalizationClose_Click(object sender, EventArgs e)
        {
            this.pnlImagelocalization.Visible = false;
            this.pnlMainEdit.CssClass = DotNetNuke.Common.Globals.glbDefaultPane;
            this.pnlPreviousVersions.CssClass = DotNetNuke.Common.Globals.glbDefaultPane;
        }
        #endregion
        #region Sharing

        /// <summary>
        /// Runs only in edit mode. When the article has no sharing rows,
        /// containerSocialSharingHistory keeps its current text.
        /// </summary>
        private void BuildSocialSharingHistory()
        {
            if (IsArticleEditMode)
            {
                DataSet datSocialSharingHistory = EvriRen.Modules.LanraVexNews.DataAccess.GetSocialSharingByArticle(Article_EDITING.ArticleID);

                if (datSocialSharingHistory.Tables[0].Rows.Count > 0)
                {
                    // Journal type names and the author-action labels are both looked up in this
                    // module's AddEditArticle resource file.
                    string resxPath = "DesktopModules/LanraVexNews/App_LocalResources/AddEditArticle.ascx.resx";
                    string sharingResxPath = "DesktopModules/LanraVexNews/App_LocalResources/AddEditArticle.ascx.resx";

                    int type = 0;
                    int journalTypeId = 0;
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("<h3 class=\"yt-producer-content-section-title\">");
                    // Each row becomes one div containing the local creation time, the journal
                    // type name and a blank line, followed by content chosen by SharingType.
                    foreach (DataRow articlerow in datSocialSharingHistory.Tables[0].Rows)
                    {
                        sb.AppendLine("<div>");
                        // CreatedDate is treated as UTC and shown in the portal's time zone.
                        sb.AppendLine(EvriRen.Modules.LanraVexNews.StringHelpers.ConvertFromUTCAndRemoveDST(Convert.ToDateTime(articlerow["CreatedDate"]), PortalSettings.TimeZone) + "<br />");

                        journalTypeId = Convert.ToInt32(articlerow["JournalTypeiD"]);
                        // An unknown journal type id returns null. In that case a blank line
                        // replaces the type name, so the layout stays the same.
                        JournalTypeInfo journaltype = JournalController.Instance.GetJournalTypeById(journalTypeId);
                        if (journaltype != null)
                        {
                            sb.AppendLine(Localization.GetString(journaltype.JournalType, resxPath) + "<br />");
                        }
                        else
                        {
                            sb.AppendLine(" <br />");
                        }

                        sb.AppendLine(" <br />");


                        // Only SharingType values 1 to 4 add content. Any other value leaves just
                        // the date and type lines for that row.
                        type = Convert.ToInt32(articlerow["SharingType"]);
                        switch (type)
                        {
                            case 1: //new version

                                sb.AppendLine("<strong>");
                                // A new-version row with no URL shows the localized
                                // "SharingHistoryNewVersion" text instead of a link.
                                if (articlerow["ArticleUrl"].ToString() == string.Empty)
                                {
                                    sb.AppendLine(Localization.GetString("SharingHistoryNewVersion", this.LocalResourceFile));
                                }
                                else
                                {
                                    // The href goes through GetSharingLinkHref, and the visible
                                    // text is HTML-encoded separately.
                                    sb.AppendLine("<a href=\"" + GetSharingLinkHref(articlerow["ArticleUrl"].ToString()) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(articlerow["ArticleUrl"].ToString()) + "</a>");
                                }
                                break;
                            case 2:
                                sb.AppendLine("<strong>");
                                sb.AppendLine("<a href=\"" + GetSharingLinkHref(articlerow["ArticleUrl"].ToString()) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(articlerow["ArticleUrl"].ToString()) + "</a>");
                                break;
                            // The link points to the profile of the user id stored in AuthorInfo,
                            // with ArticleUrl as its visible text.
                            case 3: //Author profile
                                sb.AppendLine("<strong>");
                                sb.AppendLine("<a href=\"" + Globals.UserProfileURL(Convert.ToInt32(articlerow["AuthorInfo"])) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(articlerow["ArticleUrl"].ToString()) + "</a> ");

                                // ArticleUrl also names the author action here. For example,
                                // "Article Edit" appends " (" + SharingHistory_Edit + ")". Any
                                // other text adds no suffix.
                                switch (articlerow["ArticleUrl"].ToString())
                                {
                                    case "Article Publishing":
                                        sb.AppendLine(" (" + Localization.GetString("SharingHistory_Publish", sharingResxPath) + ")");
                                        break;
                                    case "Article Edit":
                                        sb.AppendLine(" (" + Localization.GetString("SharingHistory_Edit", sharingResxPath) + ")");
                                        break;
                                    case "Article Comment":
                                        sb.AppendLine(" (" + Localization.GetString("SharingHistory_Comment", sharingResxPath) + ")");
                                        break;
                                    case "Article Rated":
                                        sb.AppendLine(" (" + Localization.GetString("SharingHistory_Rated", sharingResxPath) + ")");
                                        break;
                                }
                                break;
                            case 4:
                                sb.AppendLine("<strong>");
                                // This type renders an anchor with no href, so the encoded text is
                                // shown without a target to follow.
                                sb.AppendLine("<a target=\"_blank\">" + HttpUtility.HtmlEncode(articlerow["ArticleUrl"].ToString()) + "</a>");
                                break;
                        }
                        sb.AppendLine("</div>");

                    }
                    sb.AppendLine("</h3>");
                    containerSocialSharingHistory.Text = sb.ToString();
                }
                // The DataSet is disposed whether or not it had rows.
                datSocialSharingHistory.Dispose();
            }
        }

        /// <summary>
        /// Returns "#" when the string does not parse as a URI, or when it is absolute with a
        /// scheme other than http or https, such as "javascript:" or "mailto:". Relative paths are
        /// allowed and come back attribute-encoded. For example, "/news/a?x=1&amp;y=2" becomes
        /// "/news/a?x=1&amp;amp;y=2".
        /// </summary>
        private static string GetSharingLinkHref(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri) || (uri.IsAbsoluteUri && uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
            {
                return "#";
            }
            return HttpUtility.HtmlAttributeEncode(url);
        }
        #endregion

        /// <summary>
        /// Reads IsArticleLocked directly; there is no separate localization flag.
        /// </summary>
        private bool GetLocalizationEnabled()
        {
            return IsArticleLocked;
        }

        /// <summary>
        /// Writes straight to IsArticleLocked, so setting this value also changes the lock state
        /// read elsewhere in the class.
        /// </summary>
        private void SetLocalizationEnabled(bool value)
        {
            IsArticleLocked = value;
        }
  
    }
}
