/*
 * Part of the article add/edit admin control. It builds localized custom-field inputs from a
 * template's custom-field group, shows or hides the custom-field panels, and sets up the summary
 * and content editors in either rich-text or plain-text mode. BuildLocalizedCustomFields fills the
 * shared CustomFieldsData and LocalizedCustomFieldItems, so other members of the class can read
 * the inputs it creates. UpdateCharacterCounters and ApplyEditorVisibility take the same editor
 * type and limits. Character limits only take effect in plain-text mode.
 */
using System;

using System.Web.UI;
using System.Web.UI.WebControls;
using EvriRen.Modules.LanraVexnews.Library;
using System.Data;
using DotNetNuke.Entities.Users;

using DotNetNuke.Security.Roles;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using EvriRen.Modules.LanraVexNews.CustomFields;
using System.Web;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        private void BuildLocalizedCustomFields(int TemplateCFGroupID) 
        {
            // Returning here leaves the localization panel hidden, so the other steps only run
            // when localization is on.
            if (!LocalizationEnabled ) return; // if localization is disabled, we dont need to create the fields...

            pnlCustomFieldsLocalization.Visible = true;
            // In edit mode, the article's own group is compared with GetTemplateGroupId(), not
            // with the parameter. If the article has no group, or a different one, its template
            // fields are not editable here.
            if ((IsArticleEditMode && Article_EDITING.CFGroupeID == null) || (IsArticleEditMode && Article_EDITING.CFGroupeID.Value != GetTemplateGroupId()))
            {
                CustomFieldsData = CustomFieldsDB.GetTemplateCustomFieldsLocalize(TemplateCFGroupID);
                // The notice is added only when the template group has fields. With zero rows the
                // panel is shown but stays empty.
                if (CustomFieldsData.Tables[0].Rows.Count > 0)
                {
                    phCustomFieldsLocalization.Controls.Add(new LiteralControl("<p>" + Localization.GetString("templateFieldsCannotEdit.Message", this.LocalResourceFile) + "</p>"));
                    return;
                }
                return;
            }
            CustomFieldsData = CustomFieldsDB.GetTemplateCustomFieldsLocalize(TemplateCFGroupID);
            if (CustomFieldsData.Tables[0].Rows.Count > 0)
            {
                Table t = new Table();
                t.CssClass = "dnnFormItem";

                foreach (DataRow row in CustomFieldsData.Tables[0].Rows)
                {
                    TableRow tr = new TableRow();

                    TableCell tcLit = new TableCell();
                    tcLit.CssClass = "dnnLabel dnnCustomFieldsLabel";
                    Literal li = new Literal();
                    // Each ID joins the group ID and the row's CFID, so group 5 and CFID 12 give
                    // "5_12_cfLIT". This keeps IDs unique for each field in the group. The literal
                    // gets no text here; only its ID goes into the item.
                    li.ID = TemplateCFGroupID + "_" + row["CFID"].ToString() + "_cfLIT";
                    // The item records the label ID, the HTML-encoded front label and value, and
                    // the control type, so the label and its input can be matched later.
                    ArticleGalleryItem item = new ArticleGalleryItem();

                    item.LID = li.ID;
                    item.CFD_Name = HttpUtility.HtmlEncode((row["FrontLabel"].ToString()));
                    item.Text = HttpUtility.HtmlEncode(row["Value"].ToString());
                    item.CFControlType = (CFControlType)Convert.ToInt32(row["ControlTypeID"]);

                    tcLit.Controls.Add(li);
                    tr.Cells.Add(tcLit);

                    TableCell tcControl = new TableCell();
                    tcControl.CssClass = "dnnFormRequired";

                    // Only Text and HTML produce an input. Any other control type leaves the cell
                    // empty and item.BID unset, but the item is still added below.
                    switch ((CFControlType)Convert.ToInt32(row["ControlTypeID"]))
                    {
                        case CFControlType.Text:
                            TextBox c = new TextBox();
                            c.ID = TemplateCFGroupID + "_" + row["CFID"].ToString() + "_cfTbx";
                            item.BID = TemplateCFGroupID + "_" + row["CFID"].ToString() + "_cfTbx";
                            // A DBNull default becomes an empty string, so the box starts blank
                            // rather than failing.
                            c.Text = (row["DefaultValue"] != DBNull.Value) ? row["DefaultValue"].ToString() : "";
                            tcControl.Controls.Add(c);
                            // Only text boxes can get a required validator. The validator joins
                            // the "LanraVexnews-AddEditArticle" group, so it fires only on a
                            // postback that validates that group.
                            if (Convert.ToBoolean(row["Validation_IsRequired"]))
                            {
                                RequiredFieldValidator validator = new RequiredFieldValidator();
                                validator.ID = TemplateCFGroupID + "_" + row["CFID"].ToString() + "_cfValidator";
                                validator.ControlToValidate = c.ID;
                                validator.Display = ValidatorDisplay.Dynamic;
                                validator.CssClass = "dnnFormMessage dnnFormError dnnSecondaryText";
                                validator.ErrorMessage = row["Validation_ErrorMessage"].ToString();
                                validator.SetFocusOnError = Convert.ToBoolean(row["Validation_IsSetFocusOnError"]);
                                validator.ValidationGroup = "LanraVexnews-AddEditArticle";
                                tcControl.Controls.Add(validator);
                            }
                            break;

                        case CFControlType.HTML:
                            DotNetNuke.UI.WebControls.DNNRichTextEditControl te = new DotNetNuke.UI.WebControls.DNNRichTextEditControl();
                            te.ID = TemplateCFGroupID + "_" + row["CFID"].ToString() + "_cfTEC";
                            item.BID = TemplateCFGroupID + "_" + row["CFID"].ToString() + "_cfTEC";
                            te.Value = (row["DefaultValue"] != DBNull.Value) ? row["DefaultValue"].ToString() : "";
                            te.CssClass = "dnnFormMessage dnnFormInfo dnnSecondaryText";
                            tcControl.Controls.Add(te);
                            break;
                    }

                    // One item is added for every row, whatever its control type, so the list
                    // stays in step with CustomFieldsData.
                    LocalizedCustomFieldItems.Add(item);

                    tr.Cells.Add(tcControl);
                    t.Rows.Add(tr);
                }
                phCustomFieldsLocalization.Controls.Add(t); 
            }
        }

        protected void cbShowCustomFields_CheckedChanged(object sender, EventArgs e)
        {
            pnlCustomFieldsDisplay.Visible = cbShowCustomFields.Checked;
            // The localization panel is touched only when localization is on, so it stays hidden
            // otherwise.
            if(LocalizationEnabled) pnlCustomFieldsLocalization.Visible = cbShowCustomFields.Checked;
        }

        /// <summary>
        /// A limit of zero or less leaves the label unchanged. Placeholder {0} gets the current
        /// length and {1} the characters left. For example, 30 characters against a limit of 100
        /// give 30 and 70. Text longer than the limit gives a negative remainder.
        /// </summary>
        private void UpdateCountLabel(Label pLabel, string pText, int pMax)
        {
            if (pMax > 0)
            {
                int currentLenght = pText.Length;
                pLabel.Text = string.Format(TextEditorInfoMaxChar, currentLenght, pMax - currentLenght);
            }
        }

        private void UpdateCharacterCounters(TextEditorType pTextEditor, int pSummaryMax, int pArticleMax, Article pArticle)
        {
            // Counters apply only to the plain-text editor and only when at least one limit is
            // set. A zero limit is then skipped inside UpdateCountLabel.
            if (pTextEditor == TextEditorType.Text && (pSummaryMax > 0 || pArticleMax > 0))
            {
                // Paragraph markup becomes newlines and entities are decoded, so the count matches
                // the raw text a textbox shows. A null article counts as empty, so the label shows
                // zero used and the full limit left.
                UpdateCountLabel(lblSummaryCountMaxChar, (pArticle == null ? string.Empty : HttpUtility.HtmlDecode(StringHelpers.ReplaceParagraphWithNewLine(pArticle.Summary))), pSummaryMax);
                UpdateCountLabel(lblContentCountMaxChar, (pArticle == null ? string.Empty : HttpUtility.HtmlDecode(StringHelpers.ReplaceParagraphWithNewLine(pArticle.ArticleText))), pArticleMax);

                // Stores script text that starts with a call to SetCountMaxChar in
                // initTextEditorCountMaxChar for later use on the page.
                initTextEditorCountMaxChar = "SetCountMaxChar();" + TextEditorInfoMaxChar + "==';";
            }
        }

        private void ApplyEditorVisibility(TextEditorType pTextEditor, int pSummaryMax, int pArticleMax)
        {
            // Only one editor family is made visible: rich-text editors or plain textboxes. This
            // method never hides the other family.
            if (pTextEditor == TextEditorType.RichText)
            {
                txtSummaryLocalized.Visible = true;
                txtContentLocalized.Visible = true;
                txtSummary.Visible = true;
                txtContent.Visible = true;
                teRecurringEventSummary.Visible = true;
                teRecurringEventArticle.Visible = true;
            }
            else
            {
                tbxSummaryLocalized.Visible = true;
                tbxContentLocalized.Visible = true;
                tbxSummary.Visible = true;
                tbxContent.Visible = true;
                tbxRecurringEventSummary.Visible = true;
                tbxRecurringEventArticle.Visible = true;

                // Each limited textbox gets two handlers. The keyup handler calls CheckMaxChar
                // with the limit, and the keydown handler calls LimitMaxChar with its own counter
                // label's client ID. The localized and recurring-event labels are wired here, but
                // UpdateCharacterCounters only fills the main summary and content labels.
                if (pSummaryMax > 0)
                {
                    tbxSummaryLocalized.Attributes.Add("onkeyup", "javascript:CheckMaxChar(this, " + pSummaryMax + ");");
                    tbxSummaryLocalized.Attributes.Add("onkeydown", "javascript:LimitMaxChar (this," + lblSummaryLocalizedCountMaxChar.ClientID + "," + pSummaryMax + ");");
                    tbxSummary.Attributes.Add("onkeyup", "javascript:CheckMaxChar(this, " + pSummaryMax + ");");
                    tbxSummary.Attributes.Add("onkeydown", "javascript:LimitMaxChar (this," + lblSummaryCountMaxChar.ClientID + "," + pSummaryMax + ");");
                    tbxRecurringEventSummary.Attributes.Add("onkeyup", "javascript:CheckMaxChar(this, " + pSummaryMax + ");");
                    tbxRecurringEventSummary.Attributes.Add("onkeydown", "javascript:LimitMaxChar (this," + lblRecurringEventSummaryCountMaxChar.ClientID + "," + pSummaryMax + ");");
                }

                // Uses the same wiring as the summary block, but with the article limit and the
                // content counter labels.
                if (pArticleMax > 0)
                {
                    tbxContentLocalized.Attributes.Add("onkeyup", "javascript:CheckMaxChar(this, " + pArticleMax + ");");
                    tbxContentLocalized.Attributes.Add("onkeydown", "javascript:LimitMaxChar (this," + lblContentLocalizedCountMaxChar.ClientID + "," + pArticleMax + ");");
                    tbxContent.Attributes.Add("onkeyup", "javascript:CheckMaxChar(this, " + pArticleMax + ");");
                    tbxContent.Attributes.Add("onkeydown", "javascript:LimitMaxChar (this," + lblContentCountMaxChar.ClientID + "," + pArticleMax + ");");
                    tbxRecurringEventArticle.Attributes.Add("onkeyup", "javascript:CheckMaxChar(this, " + pArticleMax + ");");
                    tbxRecurringEventArticle.Attributes.Add("onkeydown", "javascript:LimitMaxChar (this," + lblRecurringEventArticleCountMaxChar.ClientID + "," + pArticleMax + ");");
                }
            }
        }
    }
}
