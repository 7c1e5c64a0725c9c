/*
 * Loads and saves one language's translation of the article being edited. When the language
 * dropdown changes, the translation is read from a revision's JSON list or from the live data. Its
 * title, metadata, detail-type content and summary are then written into the localization
 * controls, or the controls are cleared. For live articles, localized custom field values and
 * per-attendee event cost names are loaded as well. The save handler builds an ArticleLocalization
 * from the same controls and stores it in the revision list or the database, then saves custom
 * fields and cost names, clears the index entry and caches, and may redirect. Both handlers rely
 * on Article_EDITING and ddlCLLanguageSelect, and the text conversions on save mirror the ones on
 * load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using DotNetNuke.Services.FileSystem;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Events;
using EvriRen.Modules.LanraVexNews.LinkManager;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : EvriRen.Modules.LanraVexnews.Library.AdminModuleBase
    {
        /// <summary>
        /// Refreshes every localization control for the newly selected locale, so values from the
        /// previously selected language never stay on screen.
        /// </summary>
        protected void ddlCLLanguageSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Outside edit mode there is no Article_EDITING to read from, so nothing is loaded.
            if (!IsArticleEditMode)
            {
                return;
            }

            ArticleLocalization localization = null;
            if (IS_ARTICLE_REVISION)
            {
                // A revision keeps all its localizations as one JSON list, so the list is
                // deserialized and searched in memory rather than queried per locale.
                string revisionsJson = ArticleRevisionsController.SelectLocalizationRevisions(RevisionHistoryEntryID);
                List<ArticleLocalization> revisions = LanraVexnews.JsonHelper.Deserialize<List<ArticleLocalization>>(revisionsJson);
                // Any guards the lookup, so FirstOrDefault below always finds an entry and
                // localization is non-null when IsDeleted is read.
                if (revisions != null && revisions.Any(HasSelectedLocale))
                {
                    localization = revisions.FirstOrDefault(HasSelectedLocale);
                    // Entries flagged IsDeleted are treated as missing, which sends control to the
                    // clearing branch. Saving sets IsDeleted back to false.
                    if (localization.IsDeleted)
                    {
                        localization = null;
                    }
                }
            }
            else
            {
                // Live path: reads the stored translation for this article and the selected locale
                // code. A null result clears the form below.
                localization = DataAccess.GetArticleLocalization(Article_EDITING.ArticleID, ddlCLLanguageSelect.SelectedValue);
            }

            if (localization != null)
            {
                tbCLArticleTitle.Text = localization.Title;
                tbCLArticleSubtitle.Text = localization.SubTitle;
                tbxCLArticleURL.Text = localization.TitleLink;
                tbxCLTitleTag.Text = localization.TitleTag;
                tbxCLMetaDescription.Text = localization.MetaDecription;
                tbxCLMetaKeywords.Text = localization.MetaKeywords;
                tbMainImageTitleLozalization.Text = localization.MainImageTitle;
                tbMainImageDescriptionLozalization.Text = localization.MainImageDescription;

                // Stored content is shown only when the translation's detail type matches the
                // article's current one. Otherwise the content controls are emptied, while title
                // and metadata are still filled.
                if (Article_EDITING.ArticleDetailType == localization.ArticleDetailType)
                {
                    switch (localization.ArticleDetailType)
                    {
                        case ArticleDetailType.Text:
                            // The module setting decides which of the two editor controls is in
                            // use. Only that control is written.
                            if (GetModuleSettings().TextEditorType == TextEditorType.HtmlEditor)
                            {
                                txtContentLocalized.Text = localization.Article;
                            }
                            else
                            {
                                // Plain-text mode reverses the save conversion: paragraph markup
                                // becomes newlines, then HTML entities are decoded, so the user
                                // edits raw text.
                                tbxContentLocalized.Text = HttpUtility.HtmlDecode(StringHelpers.ReplaceParagraphWithNewLine(localization.Article));
                            }
                            break;
                        case ArticleDetailType.Page:
                            // The stored page value is selected only if it is still in the
                            // dropdown. Otherwise the current selection stays as it is.
                            if (ddlDetailTypePageLoc.Items.FindByValue(localization.DetailTypeData) != null)
                            {
                                ddlDetailTypePageLoc.SelectedValue = localization.DetailTypeData;
                            }
                            break;
                        case ArticleDetailType.Url:
                            ctlURLLoc.Url = localization.DetailTypeData;
                            break;
                        case ArticleDetailType.File:
                            string homeDirectory = PortalSettings.HomeDirectory;
                            if (localization.DetailTypeData.Contains(homeDirectory))
                            {
                                // Strips everything up to and including the portal home directory,
                                // leaving a portal-relative path. For example, home "/Portals/0/"
                                // and data "/Portals/0/Docs/a.pdf" give "Docs/a.pdf".
                                localization.DetailTypeData = localization.DetailTypeData.Substring(localization.DetailTypeData.IndexOf(homeDirectory) + homeDirectory.Length);
                            }
                            // The relative path is resolved to a file record in this portal. If no
                            // file is found, the URL control is left untouched.
                            IFileInfo file = FileManager.Instance.GetFile(PortalId, localization.DetailTypeData);
                            if (file != null)
                            {
                                ctlURLLoc.UrlType = StringResources.StringTable.GetString(13238);
                                // The URL control receives a prefix string followed by the file's
                                // numeric id. The save handler parses this same form back into a
                                // file.
                                ctlURLLoc.Url = StringResources.StringTable.GetString(17062) + file.FileId;
                            }
                            break;
                    }

                    // The summary follows the same editor-type rule as the article body, including
                    // the decode step for plain text.
                    if (GetModuleSettings().TextEditorType == TextEditorType.HtmlEditor)
                    {
                        txtSummaryLocalized.Text = localization.Summary;
                    }
                    else
                    {
                        tbxSummaryLocalized.Text = HttpUtility.HtmlDecode(StringHelpers.ReplaceParagraphWithNewLine(localization.Summary));
                    }
                }
                else
                {
                    // Type mismatch: the content control for the translation's detail type is
                    // emptied.
                    switch (localization.ArticleDetailType)
                    {
                        case ArticleDetailType.Text:
                            if (GetModuleSettings().TextEditorType == TextEditorType.HtmlEditor)
                            {
                                txtContentLocalized.Text = string.Empty;
                            }
                            else
                            {
                                tbxContentLocalized.Text = string.Empty;
                            }
                            break;
                        case ArticleDetailType.Page:
                            try
                            {
                                // Any exception from clearing the dropdown selection is ignored.
                                ddlDetailTypePageLoc.SelectedIndex = -1;
                            }
                            catch
                            {
                            }
                            break;
                        case ArticleDetailType.Url:
                            ctlURLLoc.Url = string.Empty;
                            break;
                        case ArticleDetailType.File:
                            ctlURLLoc.UrlType = StringResources.StringTable.GetString(13238);
                            ctlURLLoc.Url = string.Empty;
                            break;
                    }

                    if (GetModuleSettings().TextEditorType == TextEditorType.HtmlEditor)
                    {
                        txtSummaryLocalized.Text = string.Empty;
                    }
                    else
                    {
                        tbxSummaryLocalized.Text = string.Empty;
                    }
                }
            }
            else
            {
                // No translation exists for this locale, so every text field is blanked.
                tbCLArticleTitle.Text = string.Empty;
                tbCLArticleSubtitle.Text = string.Empty;
                tbxCLArticleURL.Text = string.Empty;
                tbxCLTitleTag.Text = string.Empty;
                tbxCLMetaDescription.Text = string.Empty;
                tbxCLMetaKeywords.Text = string.Empty;
                tbMainImageDescriptionLozalization.Text = string.Empty;
                tbMainImageTitleLozalization.Text = string.Empty;

                // The article's own detail type is used here because localization is null.
                switch (Article_EDITING.ArticleDetailType)
                {
                    case ArticleDetailType.Text:
                        if (GetModuleSettings().TextEditorType == TextEditorType.HtmlEditor)
                        {
                            txtContentLocalized.Text = string.Empty;
                        }
                        else
                        {
                            tbxContentLocalized.Text = string.Empty;
                        }
                        break;
                    case ArticleDetailType.Page:
                        try
                        {
                            ddlDetailTypePageLoc.SelectedIndex = -1;
                        }
                        catch
                        {
                        }
                        break;
                    case ArticleDetailType.Url:
                        ctlURLLoc.Url = string.Empty;
                        break;
                    case ArticleDetailType.File:
                        ctlURLLoc.UrlType = StringResources.StringTable.GetString(13238);
                        ctlURLLoc.Url = string.Empty;
                        break;
                }

                if (GetModuleSettings().TextEditorType == TextEditorType.HtmlEditor)
                {
                    txtSummaryLocalized.Text = string.Empty;
                }
                else
                {
                    tbxSummaryLocalized.Text = string.Empty;
                }
            }

            // The character-count labels exist only for plain-text editing of Text articles. They
            // are recomputed from the values just loaded or cleared.
            if (Article_EDITING.ArticleDetailType == ArticleDetailType.Text && GetModuleSettings().TextEditorType == TextEditorType.PlainText)
            {
                UpdateCountLabel(lblSummaryLocalizedCountMaxChar, tbxSummaryLocalized.Text, GetModuleSettings().TextEditorMaxChar);
                UpdateCountLabel(lblContentLocalizedCountMaxChar, tbxContentLocalized.Text, GetModuleSettings().TextEditorArticleMaxChar);
            }

            // Revisions stop here, so custom fields and event cost names are loaded only for live
            // articles.
            if (IS_ARTICLE_REVISION)
            {
                return;
            }

            // Custom field values load only when the fields were rendered and the article's group
            // equals the current template group, so the control IDs built below can match.
            if (GetPermissions().CustomFields && phCustomFieldsLocalization.Controls.Count > 0 && Article_EDITING.CFGroupeID.HasValue && Article_EDITING.CFGroupeID.Value == GetTemplateGroupId())
            {
                DataSet customFields = CustomFieldsDB.GetArticleCustomFieldsTextBoxLoc(Article_EDITING.ArticleID, GetTemplateGroupId(), true, true, ddlCLLanguageSelect.SelectedItem.Value);
                if (customFields.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in customFields.Tables[0].Rows)
                    {
                        int fieldType = Convert.ToInt32(row[StringResources.StringTable.GetString(1604)]);
                        // Control IDs are formed from the template group id, a separator and a
                        // value from the row. A suffix chosen by field type then picks the
                        // control.
                        string controlIdPrefix = GetTemplateGroupId() + StringResources.StringTable.GetString(1342) + row[StringResources.StringTable.GetString(1348)].ToString();
                        switch (fieldType)
                        {
                            case (int)CustomFieldsDB.FieldTypes.TEXT_BOX:
                                TextBox textBox = (TextBox)phCustomFieldsLocalization.FindControl(controlIdPrefix + StringResources.StringTable.GetString(2426));
                                if (textBox != null)
                                {
                                    object textValue = row[StringResources.StringTable.GetString(14820)];
                                    // A DBNull value becomes an empty string, so a field with no
                                    // translation shows blank.
                                    textBox.Text = textValue != DBNull.Value ? textValue.ToString() : "";
                                }
                                break;
                            case (int)CustomFieldsDB.FieldTypes.TEXT_HTML:
                                DotNetNuke.UI.WebControls.DNNRichTextEditControl richText = (DotNetNuke.UI.WebControls.DNNRichTextEditControl)phCustomFieldsLocalization.FindControl(controlIdPrefix + StringResources.StringTable.GetString(2456));
                                if (richText != null)
                                {
                                    object richValue = row[StringResources.StringTable.GetString(48598)];
                                    richText.Value = richValue != DBNull.Value ? richValue.ToString() : "";
                                }
                                break;
                        }
                    }
                }
            }

            // The payment panel starts hidden, and only one of the two branches below shows it
            // again.
            pnlEventPaymentLocalization.Visible = false;
            if (!Article_EDITING.EventArticle)
            {
                return;
            }

            // Event settings are loaded lazily and kept in CurrentArticleEvent, which the save
            // handler reuses.
            if (CurrentArticleEvent == null)
            {
                CurrentArticleEvent = EventsDataDB.GetArticleEventDataSettings(Article_EDITING.ArticleID);
            }
            if (CurrentArticleEvent == null)
            {
                return;
            }

            // Stored event of type 0 with per-attendee payment: cost name boxes are first cleared
            // for every cost, so costs without a translation in this language show empty.
            if (CurrentArticleEvent.EventType == 0 && CurrentArticleEvent.PaymentEnabled && CurrentArticleEvent.PaymentByType == PaymentByType.Attendees)
            {
                pnlEventPaymentLocalization.Visible = true;
                List<EventPaymentCost> costs = EventsDataDB.GetEventPaymentCosts(Article_EDITING.ArticleID);
                if (costs.Count > 0)
                {
                    foreach (EventPaymentCost cost in costs)
                    {
                        TextBox costName = (TextBox)phEventPaymentByAttendees.FindControl(StringResources.StringTable.GetString(10170) + cost.Id);
                        if (costName != null)
                        {
                            costName.Text = string.Empty;
                        }
                    }
                }

                try
                {
                    // The hidden field holds XML with one element per cost. If its count differs
                    // from the stored cost count, a message is shown. If parsing fails, the
                    // message keeps its previous text.
                    XElement costsXml = XElement.Parse(hfCostPerAttendee.Value);
                    Literal costsMessage = (Literal)phEventPaymentByAttendees.FindControl(StringResources.StringTable.GetString(9938) + ModuleId);
                    if (costsMessage != null)
                    {
                        if (costsXml.Elements().Count() != costs.Count)
                        {
                            costsMessage.Text = StringResources.StringTable.GetString(48666);
                        }
                        else
                        {
                            costsMessage.Text = string.Empty;
                        }
                    }
                }
                catch
                {
                }

                // The translated names for the selected locale then overwrite the cleared boxes,
                // matched by cost id.
                List<EventPaymentCostLocalization> costLocalizations = EventsDataDB.GetEventPaymentCostLocalization(Article_EDITING.ArticleID, ddlCLLanguageSelect.SelectedValue);
                if (costLocalizations.Count > 0)
                {
                    foreach (EventPaymentCostLocalization costLocalization in costLocalizations)
                    {
                        TextBox costName = (TextBox)phEventPaymentByAttendees.FindControl(StringResources.StringTable.GetString(10170) + costLocalization.CostId);
                        if (costName != null)
                        {
                            costName.Text = costLocalization.Name;
                        }
                    }
                }
            }
            else if (cbRegistrationOnEvent.Checked
                && rblEventRegistrationType.SelectedValue == StringResources.StringTable.GetString(1020)
                && rblEventPayment.SelectedValue == StringResources.StringTable.GetString(11064)
                && rblEventPaymentType.SelectedValue == StringResources.StringTable.GetString(11064))
            {
                // Reached when the stored event does not qualify but the registration and payment
                // choices on the form match the given values. The panel is shown with a fixed
                // message.
                pnlEventPaymentLocalization.Visible = true;
                Literal costsMessage = (Literal)phEventPaymentByAttendees.FindControl(StringResources.StringTable.GetString(9938) + ModuleId);
                if (costsMessage != null)
                {
                    costsMessage.Text = StringResources.StringTable.GetString(48666);
                    // Returning here means the message literal is added only when no existing
                    // Literal was found.
                    return;
                }
                phEventPaymentByAttendees.Controls.Add(new LiteralControl(StringResources.StringTable.GetString(48666)));
            }
        }

        /// <summary>
        /// Saves the form as the translation for the selected locale, either to the current
        /// revision or to the live article, then returns to the main edit view.
        /// </summary>
        protected void lbCLSaveLocalization_Click(object sender, EventArgs e)
        {
            if (!IsArticleEditMode)
            {
                return;
            }
            // An empty title or URL after trimming ends the save silently, and nothing is stored.
            if (string.IsNullOrEmpty(tbCLArticleTitle.Text.Trim()))
            {
                return;
            }
            if (string.IsNullOrEmpty(tbxCLArticleURL.Text.Trim()))
            {
                return;
            }

            // A fresh object is built from the controls each time. InsertUpdateArticleLocalization
            // or the revision list decides whether it adds or replaces an entry.
            ArticleLocalization localization = new ArticleLocalization();
            localization.ArticleId = Article_EDITING.ArticleID;
            localization.LocaleCode = ddlCLLanguageSelect.SelectedValue;
            localization.LocaleString = ddlCLLanguageSelect.SelectedItem.Text;
            localization.Title = tbCLArticleTitle.Text.Trim();
            localization.SubTitle = tbCLArticleSubtitle.Text.Trim();
            localization.DetailType = Article_EDITING.DetailType;

            switch (Article_EDITING.ArticleDetailType)
            {
                case ArticleDetailType.Text:
                    if (GetModuleSettings().TextEditorType == TextEditorType.HtmlEditor)
                    {
                        localization.Article = txtContentLocalized.Text.Trim();
                    }
                    else
                    {
                        // Plain text is trimmed, HTML-encoded, then has newlines turned into
                        // paragraph markup. This is the inverse of the load path.
                        localization.Article = StringHelpers.ReplaceNewLineWithParagraph(HttpUtility.HtmlEncode(tbxContentLocalized.Text.Trim()));
                    }
                    break;
                case ArticleDetailType.Page:
                    localization.DetailTypeData = ddlDetailTypePageLoc.SelectedValue;
                    break;
                case ArticleDetailType.Url:
                    localization.DetailTypeData = ctlURLLoc.Url;
                    break;
                case ArticleDetailType.File:
                    int fileId;
                    // The URL must start with the file prefix, and the characters from index 7
                    // onward must parse as an int. Otherwise no file is looked up.
                    IFileInfo file = ctlURLLoc.Url.StartsWith(StringResources.StringTable.GetString(17062)) && int.TryParse(ctlURLLoc.Url.Substring(7), out fileId) ? FileManager.Instance.GetFile(fileId) : null;
                    // The file is stored as home directory plus folder plus file name, which the
                    // load path strips back to a relative path. An unresolved file stores an empty
                    // string.
                    localization.DetailTypeData = file == null ? string.Empty : PortalSettings.HomeDirectory + file.Folder + file.FileName;
                    break;
            }

            if (GetModuleSettings().TextEditorType == TextEditorType.HtmlEditor)
            {
                localization.Summary = txtSummaryLocalized.Text.Trim();
            }
            else
            {
                // The summary uses the same encoding as the article body, so both load back
                // identically.
                localization.Summary = StringHelpers.ReplaceNewLineWithParagraph(HttpUtility.HtmlEncode(tbxSummaryLocalized.Text.Trim()));
            }

            localization.TitleLink = tbxCLArticleURL.Text.Trim();
            localization.TitleTag = tbxCLTitleTag.Text.Trim();
            localization.MetaDecription = tbxCLMetaDescription.Text.Trim();
            localization.MetaKeywords = tbxCLMetaKeywords.Text.Trim();
            // The main image fields are stored without trimming, unlike the other text fields.
            localization.MainImageTitle = tbMainImageTitleLozalization.Text;
            localization.MainImageDescription = tbMainImageDescriptionLozalization.Text;

            // The separator is added only when both summary and article are non-empty. For
            // example, summary "<p>A</p>" with an empty article gives just the cleaned summary
            // text.
            string cleanSummary = string.IsNullOrEmpty(localization.Summary)
                ? ""
                : StringHelpers.DecodeAndCleanHtml(localization.Summary) + (string.IsNullOrEmpty(localization.Article) ? "" : StringResources.StringTable.GetString(3150));
            string cleanArticle = string.IsNullOrEmpty(localization.Article) ? "" : StringHelpers.DecodeAndCleanHtml(localization.Article);
            // CleanArticleData is the concatenation of the cleaned summary and the cleaned
            // article.
            localization.CleanArticleData = cleanSummary + cleanArticle;

            if (IS_ARTICLE_REVISION)
            {
                // IsDeleted is reset so that a translation previously marked deleted in this
                // revision becomes visible again when loaded.
                localization.IsDeleted = false;
                ArticleRevisionsController.AddUpdateLocalizationToRevisionList(RevisionHistoryEntryID, localization);
                ArticleRevisionsController.UpdateArticleHideDefaultLocaleOption(RevisionHistoryEntryID, cbHideDefaultLocale.Checked);
            }
            else
            {
                // The live path writes the translation and the hide-default-locale flag directly
                // for the article.
                NewsDataDB.InsertUpdateArticleLocalization(localization);
                NewsDataDB.UpdateArticleHideDefaultLocaleOption(Article_EDITING.ArticleID, cbHideDefaultLocale.Checked);
            }

            // Custom fields are saved only for live articles, with a non-zero template group that
            // matches the article's group.
            if (!IS_ARTICLE_REVISION && GetPermissions().CustomFields && GetTemplateGroupId() != 0)
            {
                if (Article_EDITING.CFGroupeID == GetTemplateGroupId())
                {
                    SaveCustomFieldsLocalization(CustomFieldsData, Article_EDITING.ArticleID, GetTemplateGroupId(), ddlCLLanguageSelect.SelectedValue);
                }
            }

            // Cost names are saved under the same event conditions the load handler used to show
            // the cost boxes.
            if (!IS_ARTICLE_REVISION && LocalizationEnabled && Article_EDITING.EventArticle)
            {
                if (CurrentArticleEvent == null)
                {
                    CurrentArticleEvent = EventsDataDB.GetArticleEventDataSettings(Article_EDITING.ArticleID);
                }
                if (CurrentArticleEvent != null && CurrentArticleEvent.EventType == 0 && CurrentArticleEvent.PaymentEnabled && CurrentArticleEvent.PaymentByType == PaymentByType.Attendees)
                {
                    List<EventPaymentCost> costs = EventsDataDB.GetEventPaymentCosts(Article_EDITING.ArticleID);
                    if (costs.Count > 0)
                    {
                        // A single cost localization object is reused. Its CostId and Name are
                        // overwritten for each cost before it is written.
                        EventPaymentCostLocalization costLocalization = new EventPaymentCostLocalization();
                        costLocalization.LocaleCode = ddlCLLanguageSelect.SelectedValue;
                        foreach (EventPaymentCost cost in costs)
                        {
                            costLocalization.CostId = cost.Id;
                            TextBox costName = (TextBox)phEventPaymentByAttendees.FindControl(StringResources.StringTable.GetString(10170) + cost.Id);
                            if (costName != null)
                            {
                                // A blank name deletes that cost's translation for this locale
                                // instead of storing an empty one.
                                if (string.IsNullOrEmpty(costName.Text.Trim()))
                                {
                                    EventsDataDB.DeleteEventPaymentCostsLocalization(cost.Id, ddlCLLanguageSelect.SelectedValue);
                                }
                                else
                                {
                                    costLocalization.Name = costName.Text.Trim();
                                    EventsDataDB.InsertUpdateEventPaymentCostLocalization(costLocalization);
                                }
                            }
                        }
                    }
                }
            }

            // Closes the localization panel and restores the main edit layout classes and the
            // sharing history.
            pnlContentLocalizationDetails.Visible = false;
            pnlMainEdit.CssClass = StringResources.StringTable.GetString(48510);
            pnlPreviousVersions.CssClass = StringResources.StringTable.GetString(48538);
            containerSocialSharingHistory.Visible = true;

            // The article's index entry is removed and the portal's news caches are cleared, so
            // listings do not show stale text.
            DataAccess.DeleteIndexedArticle(Article_EDITING.ArticleID);
            edsCacheManager.ClearNewsAndRotatorCacheByPortal(PortalId);

            string firstReturnKey = StringResources.StringTable.GetString(48858);
            // Query string flags choose where to go back to. The first matching key wins because
            // of the return. If neither matches, the page stays on the editor.
            if (Request.QueryString[firstReturnKey] != null && Request.QueryString[firstReturnKey].ToLower() == StringResources.StringTable.GetString(498))
            {
                base.Redirect(UrlResolve.GetUrl(TabId, ModuleId, StringResources.StringTable.GetString(48884), GetNewsPortalConfig().UseAdminNoSkinUrl, new List<string> { StringResources.StringTable.GetString(48914), SocialQuery }));
                return;
            }

            string secondReturnKey = StringResources.StringTable.GetString(48950);
            if (Request.QueryString[secondReturnKey] != null && Request.QueryString[secondReturnKey].ToLower() == StringResources.StringTable.GetString(498))
            {
                base.Redirect(UrlResolve.GetUrl(TabId, ModuleId, StringResources.StringTable.GetString(48996), GetNewsPortalConfig().UseAdminNoSkinUrl, new List<string> { StringResources.StringTable.GetString(49024), SocialQuery }));
            }
        }
    }
}
