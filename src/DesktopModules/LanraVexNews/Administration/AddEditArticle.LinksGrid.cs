/*
 * Manages the links grid and nearby controls of the article add/edit page. The grid's edit, cancel
 * and update handlers set the edit index and rebind, from the stored article links in edit mode or
 * from the temporary link list otherwise; row binding then fills the editors of the edited row,
 * and pre-render hides move buttons at the list's ends. ReorderLinks renumbers a link list in
 * place after one item moves. The limit helpers swap the add controls for a warning once a count
 * reaches the permitted maximum. The event handlers show or hide registration and payment panels,
 * and two recursive walks gather checked category tree nodes.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;
using DotNetNuke.Security;
using DotNetNuke.Common.Utilities;
using DotNetNuke.UI.UserControls;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : EvriRen.Modules.LanraVexnews.Library.AdminModuleBase
    {
        #region private methods

        /// <summary>
        /// Moves the item at list index rowIndex (an index into the list, not a position) from
        /// oldPosition to newPosition and shifts the others, then renumbers every item 1..n.
        /// Positions below 1, no change, or fewer than two links leave the list untouched. Example
        /// with positions 1,2,3,4 and item 4 moved to 2: items at 2 and 3 become 3 and 4, the moved
        /// item becomes 2.
        /// </summary>
        private void ReorderLinks(List<EvriRen.Modules.LanraVexNews.LinkTemp> dataSourceLinks, int newPosition, int oldPosition, int rowIndex)
        {
            if (newPosition < 1)
            {
                return;
            }
            if (newPosition == oldPosition)
            {
                return;
            }
            int linkCount = dataSourceLinks.Count;
            if (linkCount < 2)
            {
                return;
            }

            List<int> positionList = new List<int>(linkCount);
            foreach (var item in dataSourceLinks)
            {
                positionList.Add(item.Position);
            }

            // Sorted only to read the smallest and largest positions in use, which decide whether
            // the target lies outside the current range.
            positionList = positionList.OrderBy(x => x).ToList();
            int smallest = Convert.ToInt32(positionList.First());
            int largest = Convert.ToInt32(positionList.Last());

            // A target past the end is parked one beyond the largest position, so the final
            // renumbering makes it last. Example: positions 1,2,3 and target 9 gives 4, renumbered
            // to 3.
            if (newPosition > largest)
            {
                dataSourceLinks[rowIndex].Position = largest + 1;
            }
            else if (newPosition < smallest)
            {
                // A target before the start is parked one below the smallest position, so
                // renumbering makes it first.
                dataSourceLinks[rowIndex].Position = smallest - 1;
            }
            else if (newPosition < oldPosition)
            {
                foreach (var item in dataSourceLinks)
                {
                    if (item.Position >= newPosition && item.Position < oldPosition)
                    {
                        item.Position = item.Position + 1;
                    }
                }
                dataSourceLinks[rowIndex].Position = newPosition;
            }
            else if (newPosition > oldPosition)
            {
                foreach (var item in dataSourceLinks)
                {
                    if (item.Position <= newPosition && item.Position > oldPosition)
                    {
                        item.Position = item.Position - 1;
                    }
                }
                dataSourceLinks[rowIndex].Position = newPosition;
            }

            // Renumbering closes gaps and removes any duplicate or out-of-range values left by the
            // branches above. OrderBy is stable, so tied positions keep their list order.
            int count = 1;
            foreach (var item in dataSourceLinks.OrderBy(x => x.Position))
            {
                item.Position = count;
                count++;
            }
        }

        #region RegisterStartupScripts

        /// <summary>
        /// Places the focus on the relevant control after a DNN page submits via ajax "ScriptManager.RegisterStartupScript".
        /// </summary>
        /// <param name="LinkType">The type of link set to be created - external, internal website, internal Dnn Tab.</param>
        private void RegisterLinkTypeScript(EvriRen.Modules.LanraVexNews.LinkType LinkType)
        {
            // Scripts are registered only during partial (async) postbacks; on a full postback
            // this does nothing.
            if (!ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
                return;

            // Each link type registers one startup script keyed by the radio list's client id;
            // setTimeout with 1 ms defers the action until the updated markup is in place. Other
            // link types register nothing.
            switch (LinkType)
            {
                case EvriRen.Modules.LanraVexNews.LinkType.Link:
                    ScriptManager.RegisterStartupScript(rblCreateLinkType, rblCreateLinkType.GetType(), rblCreateLinkType.ClientID,
                        "setTimeout(\"document.getElementById('divAddLinks').scrollIntoView(true)\",1);", true);
                    break;

                case EvriRen.Modules.LanraVexNews.LinkType.WebsiteTab:
                    // The popup's client id is built from "ctr" plus the module id, so it must
                    // match the id given to the modal popup in the markup.
                    ScriptManager.RegisterStartupScript(rblCreateLinkType, rblCreateLinkType.GetType(), rblCreateLinkType.ClientID,
                        "setTimeout(\"javascript:$find('ctr" + ModuleId + "_LinkWebsiteTabModalPopup').show();\",1);", true);
                    break;

                case EvriRen.Modules.LanraVexNews.LinkType.Normal:
                    ScriptManager.RegisterStartupScript(rblCreateLinkType, rblCreateLinkType.GetType(), rblCreateLinkType.ClientID,
                        "setTimeout(\"javascript:$find('ctr" + ModuleId + "_LinkTabModalPopup').show();\",1);", true);
                    break;
            }
        }

        #endregion

        #endregion
        #region Links

        #region gvArticleLinks

        /// <summary>
        /// A GridView renders the edit template only after a rebind with EditIndex set, so both
        /// data sources are rebound here. The grid-panel class is cleared while a row is edited and
        /// restored on cancel or update.
        /// </summary>
        protected void gvArticleLinks_RowEditing(object sender, GridViewEditEventArgs e)
        {
            this.gvArticleLinks.CssClass = "";
            gvArticleLinks.EditIndex = e.NewEditIndex;
            if (IsArticleEditMode)
            {
                this.BindArticleLinks(Article_EDITING.ArticleID);
            }
            else
            {
                this.gvArticleLinks.DataSource = GetLinkTemps();
                this.gvArticleLinks.DataBind();
            }
        }

        /// <summary>
        /// EditIndex -1 returns every row to its normal template; the rebind is needed for that to
        /// show.
        /// </summary>
        protected void gvArticleLinks_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            this.gvArticleLinks.CssClass = "grid-panel";
            gvArticleLinks.EditIndex = -1;
            if (IsArticleEditMode)
            {
                this.BindArticleLinks(Article_EDITING.ArticleID);
            }
            else
            {
                this.gvArticleLinks.DataSource = GetLinkTemps();
                this.gvArticleLinks.DataBind();
            }
        }

        /// <summary>
        /// Leaves edit mode and rebinds from the same source as cancel.
        /// </summary>
        protected void gvArticleLinks_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            this.gvArticleLinks.CssClass = "grid-panel";
            this.gvArticleLinks.EditIndex = -1;
            if (IsArticleEditMode)
            {
                this.BindArticleLinks(Article_EDITING.ArticleID);
            }
            else
            {
                this.gvArticleLinks.DataSource = GetLinkTemps();
                this.gvArticleLinks.DataBind();
            }
        }

        protected void gvArticleLinks_RowUpdated(object sender, GridViewUpdatedEventArgs e)
        {

        }

        protected void gvArticleLinks_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {

        }

        protected void gvArticleLinks_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Alternating rows carry Alternate and Edit together, so both flag combinations are
            // tested; testing only Edit would skip the editors on odd rows.
            if (e.Row.RowType == DataControlRowType.DataRow && (e.Row.RowState == DataControlRowState.Edit || e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Edit)))
            {
                #region Edit Row

                // The cast requires the bound item to be a LinkTemp, whichever source the grid was
                // bound from.
                EvriRen.Modules.LanraVexNews.LinkTemp t = (EvriRen.Modules.LanraVexNews.LinkTemp)e.Row.DataItem;
                // Normal, Link and DocLink rows show the txtType1 text box. WebsiteTab rows show
                // the URL control limited to picking a tab and preselected with the link's TabID.
                switch ((EvriRen.Modules.LanraVexNews.LinkType)t.Type)
                {
                    case EvriRen.Modules.LanraVexNews.LinkType.Normal:
                    case EvriRen.Modules.LanraVexNews.LinkType.Link:
                        TextBox txtLinkedUrl = (TextBox)e.Row.FindControl("txtType1");
                        if (txtLinkedUrl != null)
                        {
                            txtLinkedUrl.Visible = true;
                        }
                        break;

                    case EvriRen.Modules.LanraVexNews.LinkType.WebsiteTab:
                        UrlControl urlWebsiteTabControl = (UrlControl)e.Row.FindControl("ufLinksURLType2");
                        if (urlWebsiteTabControl != null)
                        {
                            urlWebsiteTabControl.Visible = true;
                            urlWebsiteTabControl.ShowFiles = false;
                            urlWebsiteTabControl.ShowTabs = true;
                            urlWebsiteTabControl.ShowUrls = false;
                            urlWebsiteTabControl.ShowUpLoad = false;
                            urlWebsiteTabControl.Url = t.TabID.ToString();
                        }
                        break;

                    case EvriRen.Modules.LanraVexNews.LinkType.DocLink:
                        TextBox txtLinkedDocUrl = (TextBox)e.Row.FindControl("txtType1");
                        if (txtLinkedDocUrl != null)
                        {
                            txtLinkedDocUrl.Visible = true;
                        }
                        break;
                }
                if (LocalizationEnabled)
                {
                    // The list begins with an "All Languages" entry whose value is GLOBAL,
                    // followed by one entry per portal locale. The portal default language is
                    // labelled "Default Language" but keeps its own locale code as its value.
                    ListBox ddlLanguages = (ListBox)e.Row.FindControl("ListLinkLocales");
                    if (ddlLanguages != null)
                    {
                        ddlLanguages.Items.Add(new ListItem(_("All Languages"), GLOBAL));
                        foreach (Locale lang in Localization.GetLocales(this.PortalId).Values)
                        {
                            if (PortalSettings.DefaultLanguage != lang.Code)
                            {
                                ddlLanguages.Items.Add(new ListItem(lang.Text, lang.Code));
                            }
                            else
                            {
                                ddlLanguages.Items.Add(new ListItem(_("Default Language"), lang.Code));
                            }
                        }
                        // SelectedLocales holds comma-separated codes. Each is trimmed, and codes
                        // absent from the list are ignored. Example: "en-US, fr-FR" selects both
                        // entries if both exist.
                        if (!string.IsNullOrEmpty(t.SelectedLocales))
                        {
                            string[] languageSelected = t.SelectedLocales.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            foreach (string language in languageSelected)
                            {
                                string localeCode = language.Trim();
                                if (ddlLanguages.Items.FindByValue(localeCode) != null)
                                {
                                    ddlLanguages.Items.FindByValue(localeCode).Selected = true;
                                }
                            }
                        }

                        // The multipleSelect widget is started on the list's client id only during
                        // async postbacks, since the row markup is replaced by the update panel.
                        if (ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
                        {
                            ScriptManager.RegisterStartupScript(upLinksIncluded, upLinksIncluded.GetType(), ddlLanguages.ClientID,
                            "$('#" + ddlLanguages.ClientID + "').multipleSelect({placeholder:'" + _("Languages") + "'});", true);
                        }
                    }

                }
                DropDownList ddlWindowTarget = (DropDownList)e.Row.FindControl("ddlLinkTarget");
                if (ddlWindowTarget != null)
                {
                    // The stored target is selected only when a matching option exists; otherwise
                    // the list keeps its default selection.
                    if (ddlWindowTarget.Items.FindByValue(t.Target.ToString()) != null)
                    {
                        ddlWindowTarget.SelectedValue = t.Target.ToString();
                    }
                }
                TextBox txtLinkTitle = (TextBox)e.Row.FindControl("txtTitle");
                if (txtLinkTitle != null)
                {
                    // Title and description are stored HTML-encoded and decoded here so the editor
                    // shows plain text.
                    txtLinkTitle.Text = HttpUtility.HtmlDecode(t.Title);
                }
                TextBox txtLinkDescription = (TextBox)e.Row.FindControl("txtDescription");
                if (txtLinkDescription != null)
                {
                    txtLinkDescription.Text = HttpUtility.HtmlDecode(t.Description);
                }
                #endregion
            }
        }

        /// <summary>
        /// Hides lnkDown on the first row and lnkUp on the last row, depending on paging. On the
        /// first of several pages only the first row's lnkDown is hidden, and only when that page
        /// has more than one row. On a single page a lone row loses both buttons; otherwise the
        /// first row loses lnkDown and the last row loses lnkUp. On the last of several pages only
        /// the last row's lnkUp is hidden. Middle pages keep all buttons.
        /// </summary>
        protected void gvArticleLinks_PreRender(object sender, EventArgs e)
        {
            if (this.gvArticleLinks.Rows.Count > 0)
            {
                if (this.gvArticleLinks.PageIndex == 0 && gvArticleLinks.PageCount != 1)
                {
                    if (this.gvArticleLinks.Rows.Count != 1)
                    {
                        LinkButton moveUpButton = (LinkButton)this.gvArticleLinks.Rows[0].FindControl("lnkDown");
                        if (moveUpButton != null)
                        {
                            moveUpButton.Visible = false;
                            moveUpButton.Dispose();
                        }
                    }
                }
                else if (this.gvArticleLinks.PageIndex == 0 && gvArticleLinks.PageCount == 1)
                {
                    if (this.gvArticleLinks.Rows.Count == 1)
                    {
                        LinkButton moveUpButton = (LinkButton)this.gvArticleLinks.Rows[0].FindControl("lnkDown");
                        if (moveUpButton != null)
                        {
                            moveUpButton.Visible = false;
                            moveUpButton.Dispose();
                        }
                        LinkButton moveDownButton = (LinkButton)this.gvArticleLinks.Rows[0].FindControl("lnkUp");
                        if (moveDownButton != null)
                        {
                            moveDownButton.Visible = false;
                            moveDownButton.Dispose();
                        }
                    }
                    else
                    {
                        LinkButton moveUpButton = (LinkButton)this.gvArticleLinks.Rows[0].FindControl("lnkDown");
                        if (moveUpButton != null)
                        {
                            moveUpButton.Visible = false;
                            moveUpButton.Dispose();
                        }

                        LinkButton moveDownButton = (LinkButton)this.gvArticleLinks.Rows[this.gvArticleLinks.Rows.Count - 1].FindControl("lnkUp");
                        if (moveDownButton != null)
                        {
                            moveDownButton.Visible = false;
                            moveDownButton.Dispose();
                        }
                    }
                }
                else if (this.gvArticleLinks.PageIndex == this.gvArticleLinks.PageCount - 1)
                {
                    LinkButton moveDownButton = (LinkButton)this.gvArticleLinks.Rows[this.gvArticleLinks.Rows.Count - 1].FindControl("lnkUp");
                    if (moveDownButton != null)
                    {
                        moveDownButton.Visible = false;
                        moveDownButton.Dispose();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Only in edit mode: counts the links stored for the article in the database, not the
        /// in-memory list. LinkLimit is nullable, so a null limit makes the lifted comparison false
        /// and adding stays enabled. Example: limit 5 and 5 stored links hides the add controls and
        /// shows the limit message.
        /// </summary>
        private void ApplyStoredLinkLimit()
        {
            if (IsArticleEditMode)
            {
                int linkCount = EvriRen.Modules.LanraVexNews.NewsLinksDB.GetArticleLinksCount(Article_EDITING.ArticleID);
                if (linkCount >= GetPermissions().LinkLimit && GetPermissions().LinkLimit != null)
                {
                    this.rblCreateLinkType.Visible = false;
                    this.divAddLinks.Visible = false;
                    this.divYouCanNotAddMoreLinks.Visible = true;
                    this.lblYouCanNotAddMoreLinks.Text = string.Format(_("You have reached your link limit.<br />You can only add a total of <strong>{0}</strong> documents."), GetPermissions().LinkLimit);
                }
                else
                {
                    this.rblCreateLinkType.Visible = true;
                    this.divAddLinks.Visible = true;
                    this.divYouCanNotAddMoreLinks.Visible = false;
                }
            }
        }

        /// <summary>
        /// Value "0" hides every registration row and the payment panel. Any other value shows the
        /// rows and shows the payment panel only when payments are enabled in the portal
        /// configuration.
        /// </summary>
        protected void rblEventRegistrationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblEventRegistrationType.SelectedValue == "0")
            {
                pnlEventPayment.Visible = false;
                this.rowEventMaxNumberOfTickets.Visible = false;
                this.rowTicketsUserCanRegister.Visible = false;
                this.rowRegistrationType.Visible = false;
                this.rowRegistrationApproval.Visible = false;
                this.rowRegistrationCFtemplateID.Visible = false;
            }
            else
            {
                pnlEventPayment.Visible = GetNewsPortalConfig().PaymentEnabled;
                this.rowEventMaxNumberOfTickets.Visible = true;
                this.rowTicketsUserCanRegister.Visible = true;
                this.rowRegistrationType.Visible = true;
                this.rowRegistrationApproval.Visible = true;
                this.rowRegistrationCFtemplateID.Visible = true;
            }
        }

        /// <summary>
        /// The currency hint uses the culture found for the configured payment currency. It shows
        /// "10" plus that culture's decimal separator plus "00", and 10 formatted with "n".
        /// Example: for a culture with a comma separator, the hint reads "10,00".
        /// </summary>
        protected void rblEventPayment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblEventPayment.SelectedValue == "0")
            {
                pnlEventPaymentSettings.Visible = false;
            }
            else
            {
                pnlEventPaymentSettings.Visible = true;
            }

            System.Globalization.CultureInfo ci = EvriRen.Modules.LanraVexNews.StringHelpers.GetCultureInfo(GetNewsPortalConfig().PaymentCurrency);
            lblPortalCurrency.Text = EvriRen.Modules.LanraVexNews.StringHelpers.getPortalCurrencyText + GetNewsPortalConfig().PaymentCurrency + "<br />The best format to enter an amount is: 10" + ci.NumberFormat.NumberDecimalSeparator + "00 or " + string.Format(ci, "{0:n}", 10);

            // Called with null arguments so the cost panels match the current payment type. The
            // handler does not read its arguments.
            rblEventPaymentType_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// All three cost panels are hidden first so exactly one ends up visible. "1" selects per
        /// attendee, "2" selects by date restriction, and any other value, including an empty one,
        /// selects per booking.
        /// </summary>
        protected void rblEventPaymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlEventCostByBooking.Visible = false;
            pnlEventCostByAttendee.Visible = false;
            pnlEventCostByDateRestriction.Visible = false;
            if (rblEventPaymentType.SelectedValue == "1")
            {
                pnlEventCostByAttendee.Visible = true;
            }
            else if (rblEventPaymentType.SelectedValue == "2")
            {
                pnlEventCostByDateRestriction.Visible = true;
            }
            else
            {
                pnlEventCostByBooking.Visible = true;
            }
        }

        /// <summary>
        /// When the module is not editable, invokes the ScriptManager's non-public explicit
        /// interface method RegisterUpdatePanel through reflection, passing the unloading panel.
        /// First() throws if no method of that name is found, and a sender that is not an
        /// UpdatePanel is passed as null.
        /// </summary>
        protected void UpdatePanel_Unload(object sender, EventArgs e)
        {
            if (!IsEditable)
            {
                var methods = typeof(ScriptManager).GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                System.Reflection.MethodInfo dynMethod = methods.Where(m => m.Name.Equals("System.Web.UI.IScriptManagerInternal.RegisterUpdatePanel")).First();
                dynMethod.Invoke(ScriptManager.GetCurrent(Page), new object[] { sender as UpdatePanel });
            }
        }
        /// <summary>
        /// Counts the in-memory document list against DocumentLimit; a null limit never triggers
        /// the message, as with links.
        /// </summary>
        private void ApplyDocumentLimit(List<EvriRen.Modules.LanraVexNews.Documents.DocumentTemp> dataSourceDocuments)
        {
            int documentCount = dataSourceDocuments.Count;
            if (documentCount >= GetPermissions().DocumentLimit && GetPermissions().DocumentLimit != null)
            {
                this.rblAddDocumentType.Visible = false;
                this.divAddDocuments.Visible = false;
                this.divYouCanNotAddMoreDocuments.Visible = true;
                this.lblYouCanNotAddMoreDocuments.Text = string.Format(_("You have reached your document limit.<br />You can only add a total of <strong>{0}</strong> documents."), GetPermissions().DocumentLimit);
            }
            else
            {
                this.rblAddDocumentType.Visible = true;
                this.divAddDocuments.Visible = true;
                this.divYouCanNotAddMoreDocuments.Visible = false;
            }
        }
        /// <summary>
        /// Same rule as ApplyStoredLinkLimit, but counts the given in-memory link list, so it also
        /// applies outside edit mode.
        /// </summary>
        private void ApplyLinkCountLimit(List<EvriRen.Modules.LanraVexNews.LinkTemp> dataSourceLinks)
        {
            int linkCount = dataSourceLinks.Count;
            if (linkCount >= GetPermissions().LinkLimit && GetPermissions().LinkLimit != null)
            {
                this.rblCreateLinkType.Visible = false;
                this.divAddLinks.Visible = false;
                this.divYouCanNotAddMoreLinks.Visible = true;
                this.lblYouCanNotAddMoreLinks.Text = string.Format(_("You have reached your link limit.<br />You can only add a total of <strong>{0}</strong> documents."), GetPermissions().LinkLimit);
            }
            else
            {
                this.rblCreateLinkType.Visible = true;
                this.divAddLinks.Visible = true;
                this.divYouCanNotAddMoreLinks.Visible = false;
            }
        }
        /// <summary>
        /// Depth-first walk over the node and all its descendants. Each checked node's value is
        /// parsed as a category id, the article is added to that category, and the id is appended
        /// to categoryIds. Children are visited even when their parent is unchecked. A non-numeric
        /// node value makes Convert.ToInt32 throw.
        /// </summary>
        private void AddCheckedNodesToCategory(TreeNode node, int articleId, ref List<int> categoryIds)
        {
            if (node.Checked)
            {
                EvriRen.Modules.LanraVexNews.DataAccess.AddArticleToCategory(articleId, Convert.ToInt32(node.Value));
                categoryIds.Add(Convert.ToInt32(node.Value));
            }
            foreach (TreeNode childNode in node.ChildNodes)
            {
                AddCheckedNodesToCategory(childNode, articleId, ref categoryIds);
            }
        }
        #region WildCard
        /// <summary>
        /// Same depth-first walk as AddCheckedNodesToCategory, but it only collects the checked
        /// values as integers without writing anything.
        /// </summary>
        private void CollectCheckedNodeValues(TreeNode node, ref List<int> checkedValues)
        {
            if (node.Checked)
            {
                checkedValues.Add(Convert.ToInt32(node.Value));
            }
            foreach (TreeNode childNode in node.ChildNodes)
            {
                CollectCheckedNodeValues(childNode, ref checkedValues);
            }
        }
        #endregion
        #endregion
    }
}
