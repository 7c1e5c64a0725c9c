/*
 * Builds label markup for custom-field inputs, exposes localized date-restriction texts as JSON,
 * and validates event payment costs, including a date-by-attendee cost matrix. Each validation
 * failure writes a localized message and CSS class into a label and returns false. The button
 * handlers call SaveEditedArticle or SaveArticle. Only when that result is valid (or non-null) do
 * they clear the article's cache entry where needed and redirect to the edit page, the article
 * list, the active tab or the article view link. Cancel also clears the cache entry and, for a new
 * article, deletes the upload folder named by hfGUID and the gallery whose id is in hfGalID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Xml.Linq;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Security.Roles;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Content.Workflow;
using DotNetNuke.Entities.Content.Workflow.Entities;
using DotNetNuke.Services.Journal;

using EvriRen.Modules.LanraVexNews;
using EvriRen.Modules.LanraVexnews;
using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexnews.FrameworkHelpers;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        /// <summary>
        /// For each custom field, finds its input control by GetControlId and reads that control's
        /// ClientID. It then writes a label element into the field's Literal, so the label's for
        /// attribute points at the rendered input.
        /// </summary>
        private void SetCustomFieldLabels(PlaceHolder Container, List<ArticleGalleryItem> CustomFields)
        {
            foreach (var customField in CustomFields)
            {
                string inputClientId = String.Empty;

                // Control types not listed here reach default and leave the client id empty, so no
                // label is written for them.
                switch (customField.GetControlType())
                { 
                    case CFControlType.TextBox:
                    case CFControlType.Multiline:
                    case CFControlType.NumericTextbox:
                    case CFControlType.Decimal:
                    case CFControlType.Currency:
                    case CFControlType.Date:
                    case CFControlType.ColorPicker:
                    case CFControlType.Email:
                    case CFControlType.Phone:
                    case CFControlType.URL:
                        // The cast assumes the control under this id is a TextBox. A missing
                        // control gives null and is skipped, but a control of another type would
                        // throw InvalidCastException.
                        TextBox tbx = (TextBox)Container.FindControl(customField.GetControlId());
                        if (tbx != null)
                        {
                            inputClientId = tbx.ClientID;
                        }
                        break;

                    case CFControlType.Html:
                        DotNetNuke.UI.WebControls.DNNRichTextEditControl txaHtml = (DotNetNuke.UI.WebControls.DNNRichTextEditControl)Container.FindControl(customField.GetControlId());
                        if (txaHtml != null)
                        {
                            inputClientId = txaHtml.ClientID;
                        }
                        break;

                    case CFControlType.Checkbox:
                        CheckBox cbx = (CheckBox)Container.FindControl(customField.GetControlId());
                        if (cbx != null)
                        {
                            inputClientId = cbx.ClientID;
                        }
                        break;

                    case CFControlType.Dropdown:
                        DropDownList ddl = (DropDownList)Container.FindControl(customField.GetControlId());
                        if (ddl != null)
                        {
                            inputClientId = ddl.ClientID;
                        }
                        break;

                    case CFControlType.RadioButtonList:
                        RadioButtonList rbl = (RadioButtonList)Container.FindControl(customField.GetControlId());
                        if (rbl != null)
                        {
                            inputClientId = rbl.ClientID;
                        }
                        break;

                    case CFControlType.ListBox:
                        ListBox lbx = (ListBox)Container.FindControl(customField.GetControlId());
                        if (lbx != null)
                        {
                            inputClientId = lbx.ClientID;
                        }
                        break;

                    case CFControlType.CheckBoxList:
                        CheckBoxList cbl = (CheckBoxList)Container.FindControl(customField.GetControlId());
                        if (cbl != null)
                        {
                            inputClientId = cbl.ClientID;
                        }
                        break;

                    // Image fields are rendered as FileUpload controls, so the label targets the
                    // upload input.
                    case CFControlType.Image:
                        FileUpload fup = (FileUpload)Container.FindControl(customField.GetControlId());
                        if (fup != null)
                        {
                            inputClientId = fup.ClientID;
                        }
                        break;
                    
                    default:
                        break;
                }

                // When no input control was found, the literal is left untouched and keeps
                // whatever text it already had.
                if (!String.IsNullOrEmpty(inputClientId))
                {
                    Literal ltl = (Literal)Container.FindControl(customField.GetLabelControlId());
                    if (ltl != null)
                    {
                        // The class attribute is added only when both the CSS class and the text
                        // are non-empty. With empty text nothing is written, even if a class is
                        // set.
                        if (!String.IsNullOrEmpty(customField.GetCssClass()) && !String.IsNullOrEmpty(customField.Text))
                        {
                            ltl.Text = "<label for=\"" + inputClientId + "\" class=\"" + customField.GetCssClass() + "\">" + customField.Text + "</label>";
                        }
                        else if (!String.IsNullOrEmpty(customField.Text))
                        {
                            ltl.Text = "<label for=\"" + inputClientId + "\">" + customField.Text + "</label>";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the localized texts to a JSON string that page markup can embed.
        /// </summary>
        protected string I18n_dateRestriction
        {
            get
            {
                return JsonHelper.Serialize(GetDateRestrictionTexts());
            }
        }

        /// <summary>
        /// Each value is looked up through _ using its own key and then escaped with
        /// EscapeJavaScriptString, so the JSON keys match the resource keys.
        /// </summary>
        private Dictionary<string, string> GetDateRestrictionTexts()
        {
            return new Dictionary<string, string>
            {
                { "warnFormat", StringHelpers.EscapeJavaScriptString(_("warnFormat")) },
                { "warnDateRange", StringHelpers.EscapeJavaScriptString(_("warnDateRange")) },
                { "warnChooseDate", StringHelpers.EscapeJavaScriptString(_("warnChooseDate")) },
                { "warnEditingDate", StringHelpers.EscapeJavaScriptString(_("warnEditingDate")) },
                { "warnEnterName", StringHelpers.EscapeJavaScriptString(_("warnEnterName")) },
                { "warnCost", StringHelpers.EscapeJavaScriptString(_("warnCost")) },
                { "boxCancel", StringHelpers.EscapeJavaScriptString(_("boxCancel")) },
                { "boxDelete", StringHelpers.EscapeJavaScriptString(_("boxDelete")) },
                { "boxAdd", StringHelpers.EscapeJavaScriptString(_("boxAdd")) },
                { "boxUpdate", StringHelpers.EscapeJavaScriptString(_("boxUpdate")) },
                { "boxAddColumn", StringHelpers.EscapeJavaScriptString(_("boxAddColumn")) },
                { "boxAddRow", StringHelpers.EscapeJavaScriptString(_("boxAddRow")) },
                { "boxDeleteColumn", StringHelpers.EscapeJavaScriptString(_("boxDeleteColumn")) }
            };
        }

        /// <summary>
        /// Returns true without checks unless payments are enabled, the article is an event,
        /// registration is checked and payment option "1" is selected. It then branches on payment
        /// type: "0" is a single cost, "1" is a per-attendee list, "2" is the date matrix, and
        /// anything else is an error shown with class NormalRed.
        /// </summary>
        bool CheckIfCostsCorrect()
        {
            if (GetNewsPortalConfig().PaymentEnabled && cbIsArticleEvent.Checked && cbRegistrationOnEvent.Checked && rblEventPayment.SelectedValue == "1")
            {
                if (rblEventPaymentType.SelectedValue == "0")
                {
                    string eventCost = tbxEventCost.Text.Trim();

                    decimal costToCheck;
                    // NumberStyles.Any with the current culture accepts currency symbols, group
                    // separators and parentheses. For example, "(5)" parses as -5 and is then
                    // rejected by the sign check below. Under a culture that uses a comma decimal
                    // separator, "12,50" parses as 12.5.
                    if (!decimal.TryParse(eventCost, NumberStyles.Any, CultureInfo.CurrentCulture, out costToCheck))
                    {
                        lblMainEditMessage.Text = _("Messages.Error.NumericCost");
                        lblMainEditMessage.CssClass = "FormError";
                        return false;
                    }

                    // Zero passes, so a free event with a single cost is valid.
                    if (costToCheck < (decimal)0.0)
                    {
                        lblMainEditMessage.Text = _("Messages.Error.InputCostPositive");
                        lblMainEditMessage.CssClass = "FormError";
                        return false;
                    }

                    return true;
                }
                else if (rblEventPaymentType.SelectedValue == "1")
                {
                    // An empty hidden field is rejected before any XML parsing.
                    if (String.IsNullOrEmpty(hfCostPerAttendee.Value))
                    {
                        lblMainEditMessage.Text = _("Costs.Error.LeastOneCost");
                        lblMainEditMessage.CssClass = "FormError";
                        return false;
                    }

                    bool hasAtLeastOneCost = false;

                    try
                    {
                        decimal costToCheck;
                        // The hidden field holds an XML root whose children each carry option and
                        // cost elements. The loop stops at the first child with a non-empty option
                        // and a non-negative parseable cost; for example, option Adult with cost
                        // 10 is enough. A child missing either element throws, and the empty catch
                        // then ends the scan with whatever was found so far.
                        var elements = XElement.Parse(hfCostPerAttendee.Value).Elements();
                        foreach (var element in elements)
                        {
                            if (!String.IsNullOrEmpty(element.Element("option").Value.Trim()) && decimal.TryParse(element.Element("cost").Value.Trim(), NumberStyles.Any, CultureInfo.CurrentCulture, out costToCheck) && costToCheck >= (decimal)0.0)
                            {
                                hasAtLeastOneCost = true;
                                break;
                            }
                        }
                    }
                    catch { }

                    // Malformed XML and a list with no usable entry both end here with the same
                    // LeastOneCost message.
                    if (!hasAtLeastOneCost)
                    {
                        lblMainEditMessage.Text = _("Costs.Error.LeastOneCost");
                        lblMainEditMessage.CssClass = "FormError";
                        return false;
                    }
                    return hasAtLeastOneCost;
                }
                else if (rblEventPaymentType.SelectedValue == "2")
                {
                    // Matrix errors are written to the same main message label as the other cost
                    // errors.
                    return DateMatrixCostRestrictionIsCorrect(hfDateCostMatrix, lblMainEditMessage);
                }
                else
                {
                    lblMainEditMessage.Text = _("Messages.Error.PaymentEventNoOptionSelected");
                    lblMainEditMessage.CssClass = "NormalRed";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Runs its checks in a fixed order and stops at the first failure, each with its own
        /// message: data present, both axes non-empty, cell counts matching the axes, attendee
        /// names present, dates present and parseable, and every cost parseable.
        /// </summary>
        private bool DateMatrixCostRestrictionIsCorrect(HiddenField DateMatrixHf, Label lbltoshow)
        {
            // is hidden field empty
            if (String.IsNullOrEmpty(DateMatrixHf.Value))
            {
                lbltoshow.Text = _("Costs.DateCostMatrix.Error.MissingData");
                lbltoshow.CssClass = "FormError";
                return false;
            }

            try
            {
                // A value that cannot be deserialized, or a matrix whose Structure or Matrix is
                // null, throws. The catch below turns that into the InternalFailure message.
                var matrix = DataContractHelper.Deserialize<Events.MatrixMembers>(DateMatrixHf.Value);

                // Rejecting empty axes first means the dimension checks below never compare
                // against a zero-sized structure.
                if (matrix.Structure.x.Count == 0 || matrix.Structure.y.Count == 0)
                {
                    lbltoshow.Text = _("Costs.DateCostMatrix.Error.MissingColumns");
                    lbltoshow.CssClass = "FormError";
                    return false;
                }

                // matrix width = structure.x x-coordinate count
                if (matrix.Matrix.Length != matrix.Structure.x.Count)
                {
                    lbltoshow.Text = _("Costs.DateCostMatrix.Error.DifferentCellCount");
                    lbltoshow.CssClass = "FormError";
                    return false;
                }

                // matrix height = structure.y y-coordinate count
                for (int x = 0; x < matrix.Structure.x.Count; x++)
                {
                    // Matrix is indexed [x][y], with the outer array per date column and the inner
                    // array per attendee row. For example, 2 dates and 3 names need Matrix.Length
                    // 2, with each inner array of length 3.
                    if (matrix.Matrix[x].Length != matrix.Structure.y.Count)
                    {
                        lbltoshow.Text = _("Costs.DateCostMatrix.Error.DifferentCellCount");
                        lbltoshow.CssClass = "FormError";
                        return false;
                    }
                }

                // no empty names
                for (int y = 0; y < matrix.Structure.y.Count; y++)
                {
                    // Only the y entries, the attendee rows, are checked for a Name. The x entries
                    // are checked for a date Value in the next loop.
                    if (String.IsNullOrEmpty(matrix.Structure.y[y].Name))
                    {
                        lbltoshow.Text = _("Costs.DateCostMatrix.Error.MissingName");
                        lbltoshow.CssClass = "FormError";
                        return false;
                    }
                }

                // no empty dates
                for (int x = 0; x < matrix.Structure.x.Count; x++)
                {
                    if (String.IsNullOrEmpty(matrix.Structure.x[x].Value))
                    {
                        lbltoshow.Text = _("Costs.DateCostMatrix.Error.MissingDate");
                        lbltoshow.CssClass = "FormError";
                        return false;
                    }
                    DateTime outDateTime;
                    // DateTime.TryParse here uses the current culture's date formats.
                    if (!DateTime.TryParse(matrix.Structure.x[x].Value, out outDateTime))
                    {
                        lbltoshow.Text = _("Costs.DateCostMatrix.Error.WrongDateFormat");
                        lbltoshow.CssClass = "FormError";
                        return false;
                    }
                }

                // every cost must be numeric
                for (int x = 0; x < matrix.Structure.x.Count; x++)
                {
                    for (int y = 0; y < matrix.Structure.y.Count; y++)
                    {
                        decimal outNumeric;
                        // Cells only have to parse as decimals under the current culture; this
                        // loop applies no sign or range check.
                        if (!decimal.TryParse(matrix.Matrix[x][y], NumberStyles.Any, CultureInfo.CurrentCulture, out outNumeric))
                        {
                            lbltoshow.Text = _("Costs.DateCostMatrix.Error.WrongCostFormat");
                            lbltoshow.CssClass = "FormError";
                            return false;
                        }
                    }
                }

            }
            catch
            {
                lbltoshow.Text = _("Costs.DateCostMatrix.Error.InternalFailure");
                lbltoshow.CssClass = "FormError";
                return false;
            }


            return true;
        }

        /// <summary>
        /// Saves the edited article. On a valid result it disables the post settings panel when
        /// settings already exist for this event, then redirects back to the article's edit URL.
        /// </summary>
        protected void UpdateArticle_Click(object sender, EventArgs e)
        {
            ArticleSaveResult vr = SaveEditedArticle();

            if (vr.IsValid())
            {
                if (cbIsArticleEvent.Checked && EvriRen.Modules.LanraVexNews.Events.EventsDataDB.PostSettingsExist(vr.ArticleData().ArticleID, cbRecurringEvent.Checked) == true)
                {
                    pnlPostSettings.Enabled = false;
                }

                Redirect(EvriRen.Modules.LanraVexNews.LinkManager.UrlResolve.GetArticleEditUrl(base.TabId, base.ModuleId, GetNewsPortalConfig().UseAdminNoSkinUrl, vr.ArticleData().ArticleID, null, new List<string>() { SocialQuery }));
            }

            // Runs whenever execution reaches it, including after an invalid save, so the
            // previous-versions list is rebound for the redisplayed page.
            BindPreviousVersions();
        }

        protected void UpdateClose_Click(object sender, EventArgs e)
        {
            ArticleSaveResult vr = SaveEditedArticle();

            if (vr.IsValid())
            {
                // Drops the cached copy stored under the article cache key plus this article's id
                // before leaving for the list.
                Cache.Remove(LanraVexNewsCacheKeys.Article + Article_EDITING.ArticleID.ToString());

                RedirectToArticleList();
            }
        }

        protected void UpdateAndView_Click(object sender, EventArgs e)
        {
            ArticleSaveResult vr = SaveEditedArticle();

            if (vr.IsValid())
            {
                Cache.Remove(LanraVexNewsCacheKeys.Article + Article_EDITING.ArticleID.ToString());

                // Stays null for non-recurring articles, becomes 0 for a recurring event without a
                // usable occurrence id, and otherwise takes the eventRecurId value. For example,
                // eventRecurId=7 that exists for this article gives 7, a 7 that does not exist
                // gives 0, and "abc" falls to the else-if branch and gives 0.
                int? RecurranceID = null;

                // ParsedNumber is a member field, written by int.TryParse and read in the branches
                // below.
                if (cbRecurringEvent.Checked && vr.ArticleData().EventArticle && Request.QueryString["eventRecurId"] != null && int.TryParse(Request.QueryString["eventRecurId"], out ParsedNumber))
                {
                    if (EvriRen.Modules.LanraVexNews.Events.EventsDataDB.IsRecurringArticleAndRecurranceIdExists(vr.ArticleData().ArticleID, ParsedNumber))
                    {
                        RecurranceID = ParsedNumber;
                    }
                    else
                    {
                        RecurranceID = 0;
                    }
                    
                }
                else if (cbRecurringEvent.Checked && vr.ArticleData().EventArticle)
                {
                    RecurranceID = 0;
                }

                // Builds the public view link from the saved article's title link and detail
                // settings, passing the chosen recurrence id.
                Redirect(LanraVexNewsLinkManager.CreateArticleLink(_UseFriendlyUrls, base.PortalId, vr.ArticleData().ArticleID.ToString(), RecurranceID, Title, vr.ArticleData().TitleLink, vr.ArticleData().DetailType, vr.ArticleData().DetailTypeData, OpenInModuleId, OpenInTabId, SocialQuery, "AspxErrorPath"));
            }
        }

        protected void Cancel_Click(object sender, EventArgs e)
        {
            // Article_EDITING can be null here, so the cache entry is removed only when an article
            // was loaded.
            if (this.Article_EDITING != null)
            {
                // removes the cached article
                Cache.Remove(LanraVexNewsCacheKeys.Article + Article_EDITING.ArticleID.ToString());
            }

            // For an existing article nothing on disk or in the gallery is deleted; the handler
            // only returns to the list.
            if (IsArticleEditMode)
            {
                RedirectToArticleList();
                return;
            }

            // Delete the orphaned folder, if it exists
            try
            {
                // Both paths are resolved with GetFullPath and normalized, and the base gets
                // exactly one trailing separator. This keeps the prefix test below from matching a
                // sibling folder whose name merely starts with the same characters.
                string imgBasePath = Path.GetFullPath(Server.MapPath(PortalSettings.HomeDirectory + ArticleManagerArtImgPath)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string orphanPath = Path.GetFullPath(Server.MapPath(PortalSettings.HomeDirectory + ArticleManagerArtImgPath + hfGUID.Value)).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

                // The folder is deleted only when it lies strictly below the image base path. For
                // example, with base C:\p\img\, an hfGUID of ..\x resolves to C:\p\x, fails
                // StartsWith and is left alone. A path equal to the base is no longer than it and
                // is skipped as well.
                if (orphanPath.Length > imgBasePath.Length && orphanPath.StartsWith(imgBasePath, StringComparison.OrdinalIgnoreCase) && Directory.Exists(orphanPath))
                {
                    // Deletes recursively. Any IO or mapping failure is swallowed, so Cancel still
                    // redirects.
                    Directory.Delete(orphanPath, true);
                }
            }
            catch { }

            // Delete the gallery entry for the non existing article
            int galleryOrphan;
            // A non-numeric or non-positive gallery id skips gallery cleanup entirely.
            if (Int32.TryParse(hfGalID.Value, out galleryOrphan))
            {
                if (galleryOrphan > 0)
                {
                    try
                    {
                        // The gallery directory, built from the gallery category id and the
                        // gallery id, is removed only when the database delete reports success.
                        if (DataAccess.DeleteNewsArticleGallery(galleryOrphan))
                        {
                            // Delete the orphaned gallery directory, if it exists
                            if (Directory.Exists(Server.MapPath(PortalSettings.HomeDirectory + ArticleManagerArtGalPath + GalleryCategoryId.ToString() + "/" + galleryOrphan.ToString())))
                            {
                                Directory.Delete(Server.MapPath(PortalSettings.HomeDirectory + ArticleManagerArtGalPath + GalleryCategoryId.ToString() + "/" + galleryOrphan.ToString()), true);
                            }
                        }
                    }
                    catch { }
                }
            }

            // Returns to the active tab, carrying SocialQuery as the only extra URL parameter.
            Redirect(Globals.NavigateURL(PortalSettings.ActiveTab.TabID, "", new string[] { SocialQuery }));
        }

        protected void AddNewArticle_Click(object sender, EventArgs e)
        {
            // When CheckArticleLimit fails, the handler returns before any save is attempted.
            if (!CheckArticleLimit()) return;
            AddContext vr = SaveArticle();

            // A null result means no article was created, so the page stays as it is; otherwise it
            // goes to the new article's edit URL.
            if (vr != null)
            {
                Redirect(EvriRen.Modules.LanraVexNews.LinkManager.UrlResolve.GetArticleEditUrl(base.TabId, base.ModuleId, GetNewsPortalConfig().UseAdminNoSkinUrl, vr.ArticleData().ArticleID, null, new List<string>() { SocialQuery }));
            }
        }

        protected void AddAndClose_Click(object sender, EventArgs e)
        {
            if (!CheckArticleLimit()) return;
            AddContext vr = SaveArticle();

            if (vr != null)
            {
                // After adding, returns to the active tab rather than to the edit page.
                Redirect(Globals.NavigateURL(PortalSettings.ActiveTab.TabID, "", new string[] { SocialQuery }));
            }
        }

        protected void AddAndView_Click(object sender, EventArgs e)
        {
            if (!CheckArticleLimit()) return;
            AddContext vr = SaveArticle();

            if (vr != null)
            {
                int? RecurranceID = null;

                // A newly added article has no occurrence id to read from the query, so recurring
                // events always link with recurrence id 0.
                if (cbRecurringEvent.Checked && vr.ArticleData().EventArticle)
                {
                    RecurranceID = 0;
                }

                // Uses the same link-building arguments as UpdateAndView_Click, taken from the
                // newly saved article.
                Redirect(LanraVexNewsLinkManager.CreateArticleLink(_UseFriendlyUrls, base.PortalId, vr.ArticleData().ArticleID.ToString(), RecurranceID, Title, vr.ArticleData().TitleLink, vr.ArticleData().DetailType, vr.ArticleData().DetailTypeData, OpenInModuleId, OpenInTabId, SocialQuery, "AspxErrorPath"));
            }
        }
    }
}
