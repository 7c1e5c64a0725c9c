/*
 * Runs the documents grid on the article add/edit page: switching rows in and out of edit mode,
 * filling the language and role list boxes of the row being edited, hiding move buttons at the
 * ends of the list, and adding documents from an upload round-trip or from an existing portal
 * file. For an existing article the grid is rebound through BindArticleDocuments. Otherwise
 * documents live in a DocumentTemp list that is read with GetDocumentTemps and stored back with
 * SetDocumentTemps, and MoveDocumentPosition renumbers that list. The DocumentLimit from
 * GetPermissions drives SetupDocumentControlsForCountLimit, which hides the add controls once the
 * limit is reached.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using DotNetNuke.Security;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Permissions;

using EvriRen.Modules.LanraVexNews.Documents;
using System.Web.Services;
using System.Collections.Generic;
using System.IO;

using Newtonsoft.Json;
using EvriRen.Modules.LanraVexnews;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : EvriRen.Modules.LanraVexnews.Library.AdminModuleBase
    {
        // used when sorting documents
        private void MoveDocumentPosition(List<DocumentTemp> docs, int newPosition, int oldPosition, int index)
        {
            // A target position below 1 or equal to the old one does nothing, and so does a list
            // of fewer than two documents.
            if (newPosition < 1) return;
            if (newPosition == oldPosition) return;

            var dCount = docs.Count();
            if (dCount < 2) return;

            // Collects and sorts the current positions so the smallest and largest can bound the
            // move.
            var pos = new List<int>(dCount);
            foreach (var d in docs)
                pos.Add(d.Position);

            pos = pos.OrderBy(x => x).ToList();
            var firstPos = Convert.ToInt32(pos.First());
            var lastPos = Convert.ToInt32(pos.Last());


            // A target past either end puts the document one beyond the last or one before the
            // first without shifting the others, and the renumbering below closes the gap. For
            // example, with positions 1,2,3, moving the first document to 9 gives it 4, and
            // renumbering leaves the others at 1,2 and it at 3.
            if (newPosition > lastPos)
                docs[index].Position = lastPos + 1;
            else if (newPosition < firstPos)
                docs[index].Position = firstPos - 1;
            else if (newPosition < oldPosition)
            {
                // Moving up opens the slot by pushing every document from newPosition to just
                // before oldPosition down by one. For example, with 1..4, moving the document at 4
                // to 2 turns 2 and 3 into 3 and 4, and the moved one takes 2.
                foreach (var d in docs)
                    if (d.Position >= newPosition && d.Position < oldPosition)
                        d.Position++;

                docs[index].Position = newPosition;
            }
            else if (newPosition > oldPosition)
            {
                // Moving down closes the old slot by pulling every document after oldPosition up
                // to newPosition up by one. For example, with 1..4, moving the document at 1 to 3
                // turns 2 and 3 into 1 and 2, and the moved one takes 3.
                foreach (var d in docs)
                    if (d.Position <= newPosition && d.Position > oldPosition)
                        d.Position--;

                docs[index].Position = newPosition;

            }

            // Renumbers from 1 in position order so positions stay consecutive. OrderBy buffers
            // and sorts before the first item is returned, so the assignments in the loop do not
            // disturb the ordering, and ties keep their list order.
            var p = 1;
            foreach (var d in docs.OrderBy(x => x.Position))
            {
                d.Position = p;
                p++;
            }
        }


        /// <summary>
        /// Setting EditIndex before rebinding makes the chosen row render with its edit template.
        /// The CSS class marks the grid as being in edit mode.
        /// </summary>
        protected void gvArticleDocuments_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvArticleDocuments.CssClass = "gvArticleDocumentsEditMode";
            gvArticleDocuments.EditIndex = e.NewEditIndex;
            if (IsArticleEditMode)
                BindArticleDocuments(Article_EDITING.ArticleID);
            else
            {
                // An unsaved article has no stored documents, so the grid binds to the temporary
                // list instead.
                gvArticleDocuments.DataSource = GetDocumentTemps();
                gvArticleDocuments.DataBind();
            }

        }

        /// <summary>
        /// An EditIndex of -1 returns every row to read-only on the rebind below.
        /// </summary>
        protected void gvArticleDocuments_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvArticleDocuments.CssClass = "";
            gvArticleDocuments.EditIndex = -1;
            if (IsArticleEditMode)
                BindArticleDocuments(Article_EDITING.ArticleID);
            else
            {
                gvArticleDocuments.DataSource = GetDocumentTemps();
                gvArticleDocuments.DataBind();
            }
            gvArticleDocuments.DataBind();
        }

        /// <summary>
        /// Only leaves edit mode and rebinds. No edited values are read from the event arguments
        /// here.
        /// </summary>
        protected void gvArticleDocuments_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            gvArticleDocuments.CssClass = "";
            gvArticleDocuments.EditIndex = -1;

            if (IsArticleEditMode)
                BindArticleDocuments(Article_EDITING.ArticleID);
            else
            {
                gvArticleDocuments.DataSource = GetDocumentTemps();
                gvArticleDocuments.DataBind();
            }
        }

        protected void gvArticleDocuments_RowUpdated(object sender, GridViewUpdatedEventArgs e)
        {
        }

        protected void gvArticleDocuments_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        /// <summary>
        /// Both role lists act as caches: a non-empty list is returned as is, and an empty one is
        /// filled from the portal's roles. The same ListItem instances are handed to every caller,
        /// and each edited row adds them to its list box.
        /// </summary>
        List<ListItem> GetRoleItems(bool includeAuthenticatedUsers = false)
        {
            if (includeAuthenticatedUsers)
            {
                if (PremiumRoleListItems.Any()) return PremiumRoleListItems;
            }
            else
            {
                if (RoleListItems.Any()) return RoleListItems;
            }

            var roleCntr = new DotNetNuke.Security.Roles.RoleController();
            if (includeAuthenticatedUsers)
            {
                foreach (DotNetNuke.Security.Roles.RoleInfo r in roleCntr.GetPortalRoles(this.PortalId))
                    PremiumRoleListItems.Add(new ListItem(r.RoleName, r.RoleID.ToString()));

                // The premium list also offers a pseudo-role whose value "regusersOnly" stands for
                // any signed-in user.
                PremiumRoleListItems.Add(new ListItem("Any Authenticated User", "regusersOnly"));
                // Sorting by text puts the pseudo-role in alphabetical order among the real role
                // names.
                PremiumRoleListItems = PremiumRoleListItems.OrderBy(x => x.Text).ToList();
            }
            else
            {
                foreach (DotNetNuke.Security.Roles.RoleInfo r in roleCntr.GetPortalRoles(this.PortalId))
                    RoleListItems.Add(new ListItem(r.RoleName, r.RoleID.ToString()));
            }

            return includeAuthenticatedUsers ? PremiumRoleListItems : RoleListItems;
        }


        protected void gvArticleDocuments_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Only a row in edit state, plain or alternating, gets its edit controls filled. A
                // row whose state combines Edit with any other flag is skipped.
                if (e.Row.RowState != DataControlRowState.Edit && e.Row.RowState != (DataControlRowState.Alternate | DataControlRowState.Edit))
                    return;

                // The row's data item is read as a DocumentTemp, which supplies the stored locale
                // and role selections.
                DocumentTemp c = (DocumentTemp)e.Row.DataItem;

                TextBox txtEditTitle = (TextBox)e.Row.FindControl("txtDocumentTitle");
                // Title and description are HTML-decoded so the edit boxes show readable text
                // rather than entities.
                txtEditTitle.Text = HttpUtility.HtmlDecode(txtEditTitle.Text);

                TextBox txtEditDescription = (TextBox)e.Row.FindControl("txtDocumentDescription");
                txtEditDescription.Text = HttpUtility.HtmlDecode(txtEditDescription.Text);


                if (LocalizationEnabled)
                {
                    ListBox ddlEditLanguage = (ListBox)e.Row.FindControl("dllLocales");
                    if (ddlEditLanguage != null)
                    {
                        // The empty-valued first entry stands for all languages.
                        ddlEditLanguage.Items.Add(new ListItem(base.LocalizeString("AllLanguages.Text"), ""));

                        var enabledLanguages = GetLocales();

                        foreach (Locale l in enabledLanguages.Values)
                        {
                            // The portal's default language is labelled with a localized caption
                            // instead of its name but keeps its code as the value.
                            if (base.PortalSettings.DefaultLanguage != l.Code)
                                ddlEditLanguage.Items.Add(new ListItem(l.Text, l.Code));
                            else
                                ddlEditLanguage.Items.Add(new ListItem(base.LocalizeString("DefaultLanguage.Text"), l.Code));
                        }

                        // SelectedLocales is a comma-separated list of codes. Each trimmed code is
                        // selected when the list box offers it, and codes no longer enabled are
                        // ignored, so "en-US, de-DE" selects both when both are enabled.
                        if (!string.IsNullOrEmpty(c.SelectedLocales))
                        {
                            var selectedLocales = c.SelectedLocales.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            foreach (var locale in selectedLocales)
                            {
                                var l = locale.Trim();
                                if (ddlEditLanguage.Items.FindByValue(l) != null)
                                    ddlEditLanguage.Items.FindByValue(l).Selected = true;
                            }
                        }




                        // aggregate js to build the plugin initialize action within a document.ready
                        includeDocumentLanguageJS += STRING_INCLUDE_DOCUMENT_LANGUAGE_LISTBOX + ddlEditLanguage.ClientID + STRING_INCLUDE_DOCUMENT_LANGUAGE_SELECT;
                        // separate functions for handling "All Languages" situation when on the same dropdown as other languages
                        languageDropdownCheckboxGridViewJS += STRING_LANGUAGE_DROPDOWN_CHECKBOX_GRIDVIEW_ID + ddlEditLanguage.ClientID + STRING_LANGUAGE_DROPDOWN_CHECKBOX_GRIDVIEW_SELECT;
                        


                    }
                }


                ListBox ddlEditRolePermissions = (ListBox)e.Row.FindControl("dllRoles");
                if (ddlEditRolePermissions != null)
                {
                    // The empty-valued first entry means everyone. It is selected below when the
                    // document has no stored roles.
                    ddlEditRolePermissions.Items.Add(new ListItem(base.LocalizeString("EveryoneSelected.Text"), ""));

                    List<ListItem> portalRoles = GetRoleItems(true);

                    foreach (var r in portalRoles)
                        ddlEditRolePermissions.Items.Add(r);

                    if (!string.IsNullOrEmpty(c.SelectedRolePermissions))
                    {
                        // SelectedRolePermissions holds role IDs and possibly "regusersOnly",
                        // comma-separated. For example "3,regusersOnly" selects role 3 and the
                        // any-authenticated-user entry.
                        var selectedRoles = c.SelectedRolePermissions.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        foreach (var role in selectedRoles)
                            if (ddlEditRolePermissions.Items.FindByValue(role.Trim()) != null)
                                ddlEditRolePermissions.Items.FindByValue(role.Trim()).Selected = true;
                    }
                    else if (ddlEditRolePermissions.Items.FindByValue("") != null)
                        ddlEditRolePermissions.Items.FindByValue("").Selected = true;


                    // aggregate js to build the plugin initialize action within a document.ready
                    includeDocumentLanguageJS += STRING_INCLUDE_DOCUMENT_LANGUAGE_LISTBOX + ddlEditRolePermissions.ClientID + STRING_INCLUDE_DOCUMENT_LANGUAGE_SELECT;
                    // The role list box is wired with the same script fragments as the language
                    // box, so both get the same client-side setup.
                    languageDropdownCheckboxGridViewJS += STRING_LANGUAGE_DROPDOWN_CHECKBOX_GRIDVIEW_ID + ddlEditRolePermissions.ClientID + STRING_LANGUAGE_DROPDOWN_CHECKBOX_GRIDVIEW_SELECT;

                }


            }
        }

        /// <summary>
        /// Hides move-up on the first row of the whole list and move-down on its last row. Rows on
        /// middle pages keep both buttons.
        /// </summary>
        protected void gvArticleDocuments_PreRender(object sender, EventArgs e)
        {
            if (gvArticleDocuments.Rows.Count > 0)
            {
                // On the first of several pages only move-up on the top row is hidden, and only
                // when the page shows more than one row.
                if (gvArticleDocuments.PageIndex == 0 && gvArticleDocuments.PageCount != 1)
                {
                    if (gvArticleDocuments.Rows.Count != 1)
                    {
                        LinkButton moveUpButton = (LinkButton)gvArticleDocuments.Rows[0].FindControl("btnMoveUp");

                        if (moveUpButton != null)
                        {
                            moveUpButton.Visible = false;
                            moveUpButton.Dispose();
                        }
                    }
                }
                else if (gvArticleDocuments.PageIndex == 0 && gvArticleDocuments.PageCount == 1)
                {
                    // A single page with a single row has nowhere to move, so both buttons go.
                    if (gvArticleDocuments.Rows.Count == 1)
                    {
                        LinkButton moveUpButton = (LinkButton)gvArticleDocuments.Rows[0].FindControl("btnMoveUp");

                        if (moveUpButton != null)
                        {
                            moveUpButton.Visible = false;
                            moveUpButton.Dispose();
                        }

                        LinkButton moveDownButton = (LinkButton)gvArticleDocuments.Rows[0].FindControl("btnMoveDown");

                        if (moveDownButton != null)
                        {
                            moveDownButton.Visible = false;
                            moveDownButton.Dispose();
                        }
                    }
                    else
                    {
                        // A single page with several rows hides move-up on the top row and
                        // move-down on the bottom row.
                        LinkButton moveUpButton = (LinkButton)gvArticleDocuments.Rows[0].FindControl("btnMoveUp");

                        if (moveUpButton != null)
                        {
                            moveUpButton.Visible = false;
                            moveUpButton.Dispose();
                        }

                        LinkButton moveDownButton = (LinkButton)gvArticleDocuments.Rows[gvArticleDocuments.Rows.Count - 1].FindControl("btnMoveDown");

                        if (moveDownButton != null)
                        {
                            moveDownButton.Visible = false;
                            moveDownButton.Dispose();
                        }
                    }
                }
                else if (gvArticleDocuments.PageIndex == gvArticleDocuments.PageCount - 1)
                {
                    // On the last of several pages only move-down on the bottom row is hidden.
                    LinkButton moveDownButton = (LinkButton)gvArticleDocuments.Rows[gvArticleDocuments.Rows.Count - 1].FindControl("btnMoveDown");

                    if (moveDownButton != null)
                    {
                        moveDownButton.Visible = false;
                        moveDownButton.Dispose();
                    }
                }
            }
        }

        protected void rblAddDocumentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The value "0" shows the local upload panel, and any other value shows the server
            // file picker.
            if (rblAddDocumentType.SelectedValue == "0") //upload local
            {
                pnlAddDocument.Visible = true;
                pnlAddExistingDocument.Visible = false;
            }
            else //existing server file
            {
                pnlAddDocument.Visible = false;
                pnlAddExistingDocument.Visible = true;
            }
        }

        protected void gvArticleDocuments_PageIndexChanged(object sender, EventArgs e) { }
        protected void gvArticleDocuments_PageIndexChanging(object sender, GridViewPageEventArgs e) { }

        protected void btnDocUploadRefresh_Click(object sender, EventArgs e)
        {
            // For a saved article the uploads are already stored, so the grid is rebound and the
            // limit is checked again.
            if (IsArticleEditMode)
            {
                BindArticleDocuments(Article_EDITING.ArticleID);
                if (GetPermissions().DocumentLimit != null)
                    SetupDocumentControlsForCountLimit();
            }
            else
            {
                // hfUploadedDocs carries the just-uploaded documents as JSON. They are appended to
                // the temporary list.
                var uploadedDocs = JsonHelper.Deserialize<List<ArticleDocument>>(hfUploadedDocs.Value);
                var documentTemps = GetDocumentTemps();

                foreach (ArticleDocument doc in uploadedDocs)
                {
                    try
                    {
                        // convert ArticleDocument entity to DocumentTemp entity to a temp positional ArticleDocument entity
                        var adtemp = new DocumentTemp();
                        // An unsaved document has no database ID, so its file path serves as its
                        // entry ID.
                        adtemp.DocEntryID = doc.FilePath;
                        adtemp.TitleAsFilename = true;
                        adtemp.Title = doc.Title;
                        adtemp.FilePath = doc.FilePath;
                        adtemp.FileName = doc.FileName;
                        adtemp.FileExtension = doc.FileExtension;
                        adtemp.DateUploaded = DateTime.UtcNow;
                        adtemp.FileSize = doc.FileSize;
                        adtemp.SelectedLocales = "";
                        adtemp.InUseByOther = false;
                        adtemp.DisplayName = base.UserInfo.DisplayName;
                        adtemp.NumberOfDownloads = 0;
                        adtemp.Target = (byte)doc.Target;
                        // Appends after the current highest position. On an empty list, Max over
                        // nullable ints yields null, so the first document gets 1; with positions
                        // 1 and 2 the next gets 3.
                        adtemp.Position = (documentTemps.Max(dc => (int?)dc.Position) ?? 0) + 1;

                        documentTemps.Add(adtemp);
                    }
                    catch (Exception f)
                    {
                        lblDocUploadmessage.Text = f.Message;
                    }


                }

                lblDocUploadmessage.Text = "";
                gvArticleDocuments.DataSource = documentTemps;
                gvArticleDocuments.DataBind();
                // Storing the list back keeps the added documents available on later postbacks.
                SetDocumentTemps(documentTemps);
                if (GetPermissions().DocumentLimit != null)
                    ApplyDocumentLimit(documentTemps);

                // Clearing the field stops the same uploads from being appended again on the next
                // refresh.
                hfUploadedDocs.Value = string.Empty;
            }
        }
        // defaults to return true as this is not an article Edit and there is no limit to documents
        // in article Edit case, does some magic on the page based on the number of documents and the Doc Limit of the permissions
        private bool SetupDocumentControlsForCountLimit()
        {
            // Compares the stored document count with the permission limit. For example, with a
            // limit of 5 and 5 stored documents, the add controls are hidden, the message shows
            // the limit and the method returns false.
            if (IsArticleEditMode)
            {
                var currentAddedCount = DocumentDataDB.GetArticleDocumentsCount(Article_EDITING.ArticleID);
                var limit = GetPermissions().DocumentLimit;
                if (currentAddedCount >= limit && limit != null)
                {
                    rblAddDocumentType.Visible = false;
                    divAddDocuments.Visible = false;
                    divYouCanNotAddMoreDocuments.Visible = true;
                    lblYouCanNotAddMoreDocuments.Text = string.Format(base.LocalizeString("DocumentLimitReached.Text"), GetPermissions().DocumentLimit);
                    return false;
                }
            }
            // Outside edit mode, or under the limit, the add controls are shown again and the
            // method returns true.
            rblAddDocumentType.Visible = true;
            divAddDocuments.Visible = true;
            divYouCanNotAddMoreDocuments.Visible = false;
            return true;
        }

        protected void lbAddDocumentsFromServer_Click(object sender, EventArgs e)
        {
            // Nothing happens without the document upload permission. With a limit set, the count
            // check runs first and can stop the add.
            if (GetPermissions().DocumentUpload)
            {
                if (GetPermissions().DocumentLimit != null)
                    if (!SetupDocumentControlsForCountLimit())
                        return;

                if (string.IsNullOrEmpty(urlAddDocumentsFromServer.Url)) //no doc picked
                {
                    lblAddDocumentsFromServerMessage.Visible = true;
                    lblAddDocumentsFromServerMessage.CssClass = "NormalRed";
                    lblAddDocumentsFromServerMessage.Text = base.LocalizeString("NoDocPicked.Text");
                    return;
                }


                // The picked URL is read as a seven-character prefix followed by the numeric file
                // ID of the portal file.
                var fi = DotNetNuke.Services.FileSystem.FileManager.Instance.GetFile(int.Parse(urlAddDocumentsFromServer.Url.Substring(7)));
                // Spaces are stripped from the name and the extension is lowercased, so the image
                // check below ignores case.
                var fileNameWithoutSpaces = fi.FileName.Replace(" ", "");
                var extension = Path.GetExtension(fileNameWithoutSpaces).ToLower();

                // PNG and JPEG files are refused here with a message.
                if (extension == ".png" || extension == ".jpg" || extension == ".jpeg")
                {
                    lblAddDocumentsFromServerMessage.Visible = true;
                    lblAddDocumentsFromServerMessage.CssClass = "NormalRed";
                    lblAddDocumentsFromServerMessage.Text = base.LocalizeString("CantUploadImagesHere.Text");
                    return;
                }


                var selectedFilePath = string.Empty;
                // Files go under the portal home's NewsArticleDocuments folder, in a subfolder
                // named after the article ID or, for an unsaved article, after the hfGUID value.
                // Path.GetFileName keeps only the last segment of that value.
                if (IsArticleEditMode)
                    selectedFilePath = PortalSettings.HomeDirectoryMapPath + "NewsArticleDocuments/" + Article_EDITING.ArticleID + "/";
                else
                    selectedFilePath = PortalSettings.HomeDirectoryMapPath + "NewsArticleDocuments/" + Path.GetFileName(hfGUID.Value) + "/";

                if (!Directory.Exists(selectedFilePath))
                    Directory.CreateDirectory(selectedFilePath);


                // Avoids overwriting by adding a counter to the name. If report.pdf exists the
                // copy is named report0.pdf, and if that also exists it becomes report1.pdf.
                string fileName = Path.GetFileNameWithoutExtension(fileNameWithoutSpaces);
                int fileCount = 0;
                string fileNewName = fileName + extension;
                while (File.Exists(selectedFilePath + fileNewName))
                {
                    fileNewName = fileName + fileCount.ToString() + extension;
                    fileCount++;
                }

                // The source is first looked up as PhysicalPath joined with the bare name.
                // Otherwise PhysicalPath itself is copied.
                if (File.Exists(fi.PhysicalPath + fileName))
                {
                    File.Copy(fi.PhysicalPath + fileName, selectedFilePath + fileNewName);
                }
                else
                {
                    File.Copy(fi.PhysicalPath, selectedFilePath + fileNewName);
                }

                //success!
                SaveUploadedDocument(fileNameWithoutSpaces, fileNewName, lblAddDocumentsFromServerMessage, true);
            }
        }
    }
}
