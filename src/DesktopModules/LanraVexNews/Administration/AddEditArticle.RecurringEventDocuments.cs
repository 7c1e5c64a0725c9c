/*
 * Records uploaded documents against a news article and manages the documents attached to one
 * recurring event of that article. SaveUploadedDocument takes a file already written to disk and
 * either inserts it as a database document linked to the article or, outside article edit mode,
 * appends it to an in-memory DocumentTemp list kept through GetDocumentTemps and SetDocumentTemps.
 * The recurring-event handlers link an existing document ID to the event held in
 * EditEventRecurringID, then delete, reorder and edit rows of gvRecurringEventDocuments, rebinding
 * the grid from GetRecurringEventDocumentsForEdit after each change. Editing runs in order:
 * RowEditing sets the edit row, RowDataBound decodes its text and fills its language list,
 * RowCommand "Update" saves it, and RowUpdating leaves edit mode. When the permissions carry a
 * DocumentLimit, the limit display is refreshed after any change to the document count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DotNetNuke;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Security;
using DotNetNuke.Services.Localization;

using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexNews;
using EvriRen.Modules.LanraVexNews.Documents;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;

using static EvriRen.Modules.LanraVexNews.DataAccess;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        /// <summary>
        /// Adds an uploaded document to the article, or to the revision being edited
        /// </summary>
        private void SaveUploadedDocument(string sFilename, string sDocumentPath, Label lblMessage, bool bModeEdit)
        {
            // Set only on the success branch of the switch; the check further down relies on it to
            // make the label visible and red for failure codes 1 to 3, which set only the text.
            bool documentAdded = false;
            // there are two modes depending
            // whether editing an article or a revision
            if (IsArticleEditMode == true)
            {
                // The file must already be saved under NewsArticleDocuments/{ArticleID}/ in the
                // portal home directory; this method only records it, and reports
                // DocumentLoadError if nothing is found at that path.
                FileInfo documentFile = new FileInfo(Server.MapPath(base.PortalSettings.HomeDirectory + "NewsArticleDocuments/" + Article_EDITING.ArticleID + "/" + sDocumentPath));
                if (documentFile.Exists)
                {
                    // The stored FilePath is the virtual path, not the mapped disk path, so other
                    // code can map it again later with Server.MapPath.
                    ArticleDocument newDoc = new ArticleDocument();
                    newDoc.PortalID = base.PortalId;
                    newDoc.UserID = base.UserId;
                    newDoc.FilePath = base.PortalSettings.HomeDirectory + "NewsArticleDocuments/" + Article_EDITING.ArticleID + "/" + sDocumentPath;
                    // FileName drops the extension while Title keeps the whole name; for
                    // "Report.PDF" FileName is "Report", FileExtension is ".pdf" and Title is
                    // "Report.PDF", HTML-encoded.
                    newDoc.FileName = System.IO.Path.GetFileNameWithoutExtension(sFilename);
                    newDoc.FileExtension = System.IO.Path.GetExtension(sFilename).ToLower();
                    // Titles are stored HTML-encoded; the grid's RowDataBound decodes them again
                    // before they are shown for editing.
                    newDoc.Title = HttpUtility.HtmlEncode(sFilename);
                    newDoc.Description = null;
                    newDoc.FileSize = documentFile.Length;
                    // documents include whether they apply to all languages
                    newDoc.AllLanguages = true;
                    // set the default visibility to false if this is a revision
                    if (IS_ARTICLE_REVISION == true)
                    {
                        // A document added while a revision is being edited starts hidden.
                        newDoc.Visible = false;
                    }
                    else
                    {
                        newDoc.Visible = true;
                    }
                    // InsertDocument returns the new document ID, and 0 is treated as failure.
                    int insertResult = DocumentController.InsertDocument(newDoc);
                    if (insertResult != 0)
                    {
                        // Insert article document data
                        switch (DocumentController.InsertArticleDocumentItem(Article_EDITING.ArticleID, insertResult))
                        {
                            case 1:
                                lblMessage.Text = _("NoDocumentIDOrArticleID"); 
                                break;

                            case 2:
                                lblMessage.Text = _("DocumentPositionGreaterThanNumDocuments");
                                break;

                            case 3:
                                lblMessage.Text = _("FileDoesNotExist");
                                break;

                            default:
                                // if this is a revision, perform the action of adding the data to the revision db
                                if (IS_ARTICLE_REVISION == true)
                                {
                                    // For a revision the new document is also registered in the
                                    // revision's list under RevisionHistoryEntryID, so the
                                    // revision knows which documents it added.
                                    ArticleRevisionsController.AddDocumentToRevisionList(
                                        RevisionHistoryEntryID,
                                        insertResult,
                                        Article_EDITING.ArticleID,
                                        false);
                                }

                                documentAdded = true;

                                // The same red style is used for success and failure messages;
                                // only the text differs.
                                lblMessage.Visible = true;
                                lblMessage.CssClass = "NormalRed";
                                // bModeEdit chooses between the plain uploaded message and the one
                                // saying the upload waits for a revision.
                                if (bModeEdit == true)
                                {
                                    lblMessage.Text = _("DocumentUploaded");
                                }
                                else
                                {
                                    lblMessage.Text = _("DocumentUploadedPendingRevision");
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Document Insert FAILED - try delete file
                        try
                        {
                            // With no database record the file on disk would be orphaned, so it is
                            // removed; any error from the delete is swallowed so the user still
                            // sees the load error.
                            documentFile.Delete();
                        }
                        catch { }

                        lblMessage.Visible = true;
                        lblMessage.CssClass = "NormalRed";
                        lblMessage.Text = _("DocumentLoadError");
                    }
                }
                else
                {
                    // Reached when the expected file is not on disk, for example when the upload
                    // step did not write it.
                    lblMessage.Visible = true;
                    lblMessage.CssClass = "NormalRed";
                    lblMessage.Text = _("DocumentLoadError");
                }

                // Covers the switch's failure codes, which set the text but not visibility or
                // style.
                if (documentAdded == false)
                {
                    lblMessage.Visible = true;
                    lblMessage.CssClass = "NormalRed";
                }

                // The document grid is rebound in every outcome so it reflects the database state.
                BindArticleDocuments(Article_EDITING.ArticleID);

                // A null DocumentLimit means no limit applies, so the count-based controls are
                // left unchanged.
                int? docLimit = GetPermissions().DocumentLimit;
                if (docLimit != null)
                {
                    // this information must be regathered in different situations
                    // when the number of documents may have changed
                    SetupDocumentControlsForCountLimit();
                }
            }
            else
            {
                // This performs the process for adding a new document to the article documents
                // when editing a revision.

                FileInfo newDocumentFile = new FileInfo(Server.MapPath(base.PortalSettings.HomeDirectory + "NewsArticleDocuments/" + Path.GetFileName(hfGUID.Value) + "/" + sDocumentPath));
                // The folder name comes from hfGUID with Path.GetFileName, which keeps only the
                // last path segment; "x/abc" gives "abc". Nothing is saved to the database here,
                // and the document lives only in the temp list until later processing.
                if (newDocumentFile.Exists)
                {
                    // The virtual path doubles as the entry ID because the temporary document has
                    // no database ID yet.
                    var newDocumentPath =
                        base.PortalSettings.HomeDirectory + "NewsArticleDocuments/" + Path.GetFileName(hfGUID.Value) + "/" + sDocumentPath;

                    // Append the new document to the document collection
                    List<DocumentTemp> currentDocs = GetDocumentTemps();

                    // Any exception while building the entry is shown as the label text, and the
                    // entry is not added to the list.
                    try
                    {
                        var newTempDoc = new DocumentTemp();
                        // DocEntryID and FilePath hold the same path, so two uploads that land on
                        // the same path cannot be told apart by DocEntryID.
                        newTempDoc.DocEntryID = newDocumentPath;
                        newTempDoc.TitleAsFilename = true;
                        newTempDoc.Title = System.IO.Path.GetFileNameWithoutExtension(sFilename);
                        newTempDoc.FilePath = newDocumentPath;
                        newTempDoc.FileName = System.IO.Path.GetFileNameWithoutExtension(sFilename);
                        newTempDoc.FileExtension = System.IO.Path.GetExtension(sFilename).ToLower();
                        newTempDoc.DateUploaded = DateTime.UtcNow;
                        newTempDoc.FileSize = newDocumentFile.Length;
                        // An empty SelectedLocales value with no locale selection.
                        newTempDoc.SelectedLocales = "";
                        newTempDoc.InUseByOther = false;
                        newTempDoc.DisplayName = base.UserInfo.DisplayName;
                        newTempDoc.NumberOfDownloads = 0;
                        // New temporary documents open as a popup by default.
                        newTempDoc.Target = Convert.ToByte((byte)LinkTarget.Popup);
                        // Appends after the highest existing position; the nullable cast makes Max
                        // return null on an empty list, so the first document gets 0 + 1 = 1, and
                        // positions 1, 2 and 5 give 6.
                        newTempDoc.Position = (currentDocs.Max(d => (int?)d.Position) ?? 0) + 1;

                        lblMessage.Visible = true;
                        lblMessage.CssClass = "NormalRed";
                        if (bModeEdit == true)
                        {
                            lblMessage.Text = _("DocumentUploaded");
                        }
                        else
                        {
                            lblMessage.Text = _("DocumentUploadedPendingRevision");
                        }

                        // The entry is added only after every field is set, so a failure part way
                        // through leaves the list as it was.
                        currentDocs.Add(newTempDoc);
                    }
                    catch (Exception exc)
                    {
                        lblMessage.Visible = true;
                        lblMessage.CssClass = "NormalRed";
                        lblMessage.Text = exc.Message;
                    }

                    // The grid is rebound and the list saved back in both outcomes; on failure the
                    // list saved is the unchanged one.
                    gvArticleDocuments.DataSource = currentDocs;
                    gvArticleDocuments.DataBind();

                    SetDocumentTemps(currentDocs);

                    int? docLimit = GetPermissions().DocumentLimit;
                    if (docLimit != null)
                    {
                        // Here the limit is checked against the in-memory list, because these
                        // documents are not in the database yet.
                        ApplyDocumentLimit(currentDocs);
                    }
                }
            }
        }

        #region Documents ReOccuring Tab

        /// <summary>
        /// Links an already existing document, given by its numeric ID, to the recurring event
        /// being edited; nothing happens without the DocumentUpload permission or outside article
        /// edit mode.
        /// </summary>
        protected void lbRecurringEventAddExistingDocument_Click(object sender, EventArgs e)
        {
            if (GetPermissions().DocumentUpload &&
                IsArticleEditMode == true)
            {
                // The info label is made visible up front so that every branch below, including
                // the catch, shows its message.
                lblRecurringEventAddDocumentInfo.Visible = true;

                try
                {
                    int iSelectedDocumentID = 0;

                    // Non-numeric input such as "12a" fails the parse and produces the "enter a
                    // value" message without touching the database.
                    if (int.TryParse(tbxRecurringEventExistingDocumentID.Text, out iSelectedDocumentID))
                    {
                        // Insert article document data
                        switch (DocumentDataDB.InsertRecurringEventDocumentItem(Article_EDITING.ArticleID, EditEventRecurringID, iSelectedDocumentID))
                        {
                            // Codes 1 to 3 are failures; any other return value is treated as
                            // success.
                            case 1:
                                lblRecurringEventAddDocumentInfo.Text = _("NoDocumentIDOrArticleID");
                                break;

                            case 2:
                                lblRecurringEventAddDocumentInfo.Text = _("DocumentPositionGreaterThanNumDocuments");
                                break;

                            case 3:
                                lblRecurringEventAddDocumentInfo.Text = _("FileDoesNotExist");
                                break;

                            default:
                                // Only the success message clears the label's CSS class; failure
                                // messages keep whatever class it had.
                                lblRecurringEventAddDocumentInfo.CssClass = "";
                                lblRecurringEventAddDocumentInfo.Text = _("DocumentSignBolWadded");
                                break;
                        }// End switch

                        // Blank document information controls
                        tbxRecurringEventDocumentText.Text = "";
                        // The input boxes are cleared after failures as well as after success.
                        tbxRecurringEventExistingDocumentID.Text = "";

                        // Rebinding from the database shows the result of the insert, whatever its
                        // status code.
                        gvRecurringEventDocuments.DataSource = DocumentDataDB.GetRecurringEventDocumentsForEdit(Article_EDITING.ArticleID, EditEventRecurringID);
                        gvRecurringEventDocuments.DataBind();

                        // Event Recurring Documents - update document remaining display
                        int? docLimit = GetPermissions().DocumentLimit;
                        // The remaining-documents display for this recurring event is refreshed
                        // only when a limit is configured.
                        if (docLimit != null)
                        {
                            UpdateDocumentLimitState(EditEventRecurringID);
                        }
                    }
                    else
                    {
                        // Shown only when the ID text does not parse as an integer.
                        lblRecurringEventAddDocumentInfo.Text = _("DocumentEnterValTryAgain");
                    }
                }
                catch
                {
                    // Any exception from the database calls or the rebind is reduced to a generic
                    // error message.
                    lblRecurringEventAddDocumentInfo.Text = _("DocumentErrorAdding");
                }
            }
        }

        /// <summary>
        /// Handles the grid's row buttons. CommandArgument is the row index, used to read the
        /// DocumentID and RecurringEventID data keys. Each branch acts only when both keys parse
        /// and the row's recurring event equals EditEventRecurringID, so a row bound for another
        /// event is ignored.
        /// </summary>
        protected void gvRecurringEventDocuments_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (IsArticleEditMode == true)
            {
                // Filled by the TryParse calls in each branch before use.
                int iDocumentID = 0;
                int iRecurringEventID = 0;
                switch (e.CommandName)
                {
                    case "DeleteItem":
                        // Convert.ToInt32 throws if CommandArgument is not a number; the row
                        // lookup depends on the grid declaring both DocumentID and
                        // RecurringEventID as DataKeyNames.
                        if (int.TryParse(gvRecurringEventDocuments.DataKeys[Convert.ToInt32(e.CommandArgument)]["DocumentID"].ToString(),
                            out iDocumentID) &&
                            int.TryParse(gvRecurringEventDocuments.DataKeys[Convert.ToInt32(e.CommandArgument)]["RecurringEventID"].ToString(),
                            out iRecurringEventID) &&
                            iRecurringEventID == this.EditEventRecurringID)
                        {
                            // Get document document for file path
                            var ad = DocumentController.GetDocumentShortDataByDocumentID(iDocumentID, base.UserId);
                            // Delete article document data
                            if (DocumentDataDB.DeleteRecurringEventDocument(iDocumentID, Article_EDITING.ArticleID, iRecurringEventID) == false)
                            {
                                // The document's stored path is fetched before the link is
                                // deleted, so it is still at hand here; the physical file is
                                // removed only when the delete call returns false.
                                FileHelper.DeleteFile(Server.MapPath(ad.FilePath));
                            }
                            // Rebind Grid
                            gvRecurringEventDocuments.DataSource = DocumentDataDB.GetRecurringEventDocumentsForEdit(Article_EDITING.ArticleID, iRecurringEventID);
                            // Rebinding with iRecurringEventID is the same as using
                            // EditEventRecurringID, because the guard required them to be equal.
                            gvRecurringEventDocuments.DataBind();

                            // Event Recurring Documents - remaining documents refactored
                            int? docLimit = GetPermissions().DocumentLimit;
                            if (docLimit != null)
                            {
                                // Deleting changes the document count, so the remaining-documents
                                // display is refreshed when a limit exists.
                                UpdateDocumentLimitState(EditEventRecurringID);
                            }
                        }
                        break;

                    // Moves the document one place down by swapping positions with its neighbour;
                    // the count is unchanged, so the limit display is not refreshed.
                    case "DocumentDown":
                        if (int.TryParse(gvRecurringEventDocuments.DataKeys[Convert.ToInt32(e.CommandArgument)]["DocumentID"].ToString(),
                            out iDocumentID) &&
                            int.TryParse(gvRecurringEventDocuments.DataKeys[Convert.ToInt32(e.CommandArgument)]["RecurringEventID"].ToString(),
                            out iRecurringEventID) &&
                            iRecurringEventID == this.EditEventRecurringID)
                        {
                                // Exchange document position
                            DocumentDataDB.ExchangeRecurringEventDocumentsPositions(Article_EDITING.ArticleID, iRecurringEventID, iDocumentID, (byte)Enums.UpOrDown.Down);
                            // Rebind Grid
                            gvRecurringEventDocuments.DataSource = DocumentDataDB.GetRecurringEventDocumentsForEdit(Article_EDITING.ArticleID, iRecurringEventID);
                            // The rebind shows the new order as it is stored in the database.
                            gvRecurringEventDocuments.DataBind();
                        }
                        break;

                    // Mirror of DocumentDown: the same swap call with the Up direction.
                    case "DocumentUp":
                        if (int.TryParse(gvRecurringEventDocuments.DataKeys[Convert.ToInt32(e.CommandArgument)]["DocumentID"].ToString(),
                            out iDocumentID) &&
                            int.TryParse(gvRecurringEventDocuments.DataKeys[Convert.ToInt32(e.CommandArgument)]["RecurringEventID"].ToString(),
                            out iRecurringEventID) &&
                            iRecurringEventID == this.EditEventRecurringID)
                        {
                            // Exchange document position
                            DocumentDataDB.ExchangeRecurringEventDocumentsPositions(Article_EDITING.ArticleID, iRecurringEventID, iDocumentID, (byte)Enums.UpOrDown.Up);
                            // Rebind Grid
                            gvRecurringEventDocuments.DataSource = DocumentDataDB.GetRecurringEventDocumentsForEdit(Article_EDITING.ArticleID, iRecurringEventID);
                            gvRecurringEventDocuments.DataBind();
                        }
                        break;
                    // Saves the edit row. GridView raises RowCommand before RowUpdating, so the
                    // values are saved here while the row's edit controls still exist, and
                    // RowUpdating then leaves edit mode.
                    case "Update":
                        if (int.TryParse(gvRecurringEventDocuments.DataKeys[Convert.ToInt32(e.CommandArgument)]["DocumentID"].ToString(),
                            out iDocumentID) &&
                            int.TryParse(gvRecurringEventDocuments.DataKeys[Convert.ToInt32(e.CommandArgument)]["RecurringEventID"].ToString(),
                            out iRecurringEventID) &&
                            iRecurringEventID == this.EditEventRecurringID)
                        {
                            // get ArticleDocument directly because update doesn't actually need its ArticleDocumentID
                            ArticleDocument articleDocument = DocumentDataDB.GetDocument(Article_EDITING.ArticleID, iRecurringEventID, iDocumentID);
                            // If no document matches the article, recurring event and document ID,
                            // nothing is saved and no message is shown.
                            if (articleDocument != null)
                            {
                                try
                                {
                                    // The row is taken from the same index as the data keys, so
                                    // the controls read below belong to the same document.
                                    GridViewRow docRow = gvRecurringEventDocuments.Rows[Convert.ToInt32(e.CommandArgument)];

                                    // These direct casts assume the edit template has both text
                                    // boxes; a missing one throws, and the catch reports
                                    // Article_SomeError.
                                    TextBox tbTitle = (TextBox)docRow.FindControl("tbDocumentTitle");
                                    TextBox tbDescription = (TextBox)docRow.FindControl("tbDocumentDescription");

                                    // The file upload is optional, so it is read with "as" and a
                                    // missing control or empty upload just keeps the existing
                                    // file.
                                    FileUpload fuDocumentFile = docRow.FindControl("fuDocumentFile") as FileUpload;
                                    if (fuDocumentFile != null &&
                                        fuDocumentFile.HasFile)
                                    {
                                        // Kept so the old file can be deleted once the replacement
                                        // is confirmed on disk.
                                        string previousFilePath = articleDocument.FilePath;
                                        // Infopath 2 Attachment Cleanse
                                        string sNewFileName = fuDocumentFile.FileName.Replace("DocumentFileXMLAttachment", "");
                                        string sExtension = Path.GetExtension(sNewFileName).ToLower();
                                        // A replacement is accepted only if its extension is not
                                        // one of the three DocumentFileTypes values and is on the
                                        // host's allowed-extension whitelist; otherwise the old
                                        // file and file fields stay as they are.
                                        if (sExtension != DocumentFileTypes.OBJFileExtNoPeriod &&
                                            sExtension != DocumentFileTypes.XMLFileExtNoPeriod &&
                                            sExtension != DocumentFileTypes.XMLFileAttachmentExtNoPeriod &&
                                            DotNetNuke.Entities.Host.Host.AllowedExtensionWhitelist.IsAllowedExtension(sExtension))
                                        {
                                            // Replacement files go in the same per-article folder
                                            // as other article documents, created on first use.
                                            string sDocDir = base.PortalSettings.HomeDirectoryMapPath + DocumentFileStorage.DocumentFilePath + Article_EDITING.ArticleID + "/";

                                            if (!Directory.Exists(sDocDir))
                                            {
                                                Directory.CreateDirectory(sDocDir);
                                            }

                                            var fileNameDuplicateSearch = Path.GetFileNameWithoutExtension(sNewFileName);
                                            // The counter starts at 0, so the first alternative
                                            // name ends in 0.
                                            int i = 0;
                                            string newName = fileNameDuplicateSearch + sExtension;
                                            // Avoids overwriting an existing file: if "report.pdf"
                                            // exists it tries "report0.pdf", then "report1.pdf",
                                            // until a free name is found.
                                            while (File.Exists(sDocDir + newName))
                                            {
                                                newName = fileNameDuplicateSearch + i.ToString() + sExtension;
                                                i++;
                                            }
                                            try
                                            {
                                                // A failed save shows an upload error but does not
                                                // stop the update; the existence check below decides
                                                // whether the new file is used.
                                                fuDocumentFile.SaveAs(sDocDir + newName);
                                            }
                                            catch
                                            {
                                                lblRecurringEventDocUploadmessage.Visible = true;
                                                lblRecurringEventDocUploadmessage.Text = _("Article_CanNotUploadToServer");
                                            }

                                            // newName was chosen as a name not yet on disk, so the
                                            // file exists here only if the save just succeeded.
                                            FileInfo fi = new FileInfo(sDocDir + newName);
                                            if (fi.Exists)
                                            {
                                                // Stored as a virtual path, matching the form that
                                                // Server.MapPath turns back into a disk path
                                                // elsewhere.
                                                articleDocument.FilePath = base.PortalSettings.HomeDirectory + DocumentFileStorage.DocumentFilePath + Article_EDITING.ArticleID + "/" + newName;
                                                // FileName is the name without its counter suffix,
                                                // while FilePath holds the actual suffixed name.
                                                articleDocument.FileName = fileNameDuplicateSearch;
                                                articleDocument.FileExtension = sExtension;
                                                articleDocument.DateUploaded = DateTime.UtcNow;
                                                // The size comes from the posted content length, not
                                                // from the saved file.
                                                articleDocument.FileSize = fuDocumentFile.PostedFile.ContentLength;

                                                // The old file is deleted only after the new one is
                                                // on disk, so a failed upload never leaves the
                                                // document without a file.
                                                FileHelper.DeleteFile(Server.MapPath(previousFilePath));
                                            }
                                        }
                                    }
                                    // Encode document title as it encompasses only non-html wysiwyg input
                                    articleDocument.Title = HttpUtility.HtmlEncode(tbTitle.Text);
                                    // Both title and description are encoded before saving;
                                    // RowDataBound decodes them when the row is next edited.
                                    articleDocument.Description = HttpUtility.HtmlEncode(tbDescription.Text);

                                    DropDownList ddl = (DropDownList)docRow.FindControl("fvddlTarget");
                                    // The dropdown value must parse as a short; anything else
                                    // throws and is caught by the outer handler.
                                    articleDocument.Target = (LinkTarget)Convert.ToInt16(ddl.SelectedValue);

                                    // Set languages
                                    articleDocument.AllLanguages = true;
                                    // Without localization the document stays AllLanguages and its
                                    // locale rows are untouched.
                                    if (this.LocalizationEnabled)
                                    {
                                        // erase all rows associated
                                        DocumentController.DeleteDocumentLocales(articleDocument.DocumentID);

                                        // All existing locale rows are removed first and rebuilt
                                        // from the listbox selection, so nothing from the old
                                        // selection remains.
                                        bool foundAll = false;
                                        ListBox localisationList = (ListBox)docRow.FindControl("LbDocumentLocales");
                                        foreach (ListItem li in localisationList.Items)
                                        {
                                            if (li.Selected &&
                                                li.Value.Equals("SelectLanguage.Text"))
                                            {
                                                foundAll = true;
                                                break;
                                            }
                                        }

                                        // if All Languages is not found
                                        if (!foundAll)
                                        {
                                            // Starts true and is cleared when the first selected
                                            // language is seen.
                                            bool foundNone = true;
                                            articleDocument.AllLanguages = false;
                                            // Every selected item becomes a locale row, the
                                            // default language included under its
                                            // "DefaultLanguage.Text" value; selecting fr-FR and
                                            // de-DE writes two rows with AllLanguages false.
                                            foreach (ListItem li in localisationList.Items)
                                            {
                                                if (li.Selected)
                                                {
                                                    // if one language is found defer the “found the None item” flag
                                                    foundNone = false;
                                                    // insert a row
                                                    DocumentController.InsertDocumentLocale(new DocumentLocale()
                                                    {
                                                        DocumentID = articleDocument.DocumentID,
                                                        LocaleCode = li.Value
                                                    });
                                                }
                                            }
                                            // if no language item has been found, revert to AllLanguages
                                            if (foundNone)
                                            {
                                                // With nothing selected the rows are already
                                                // deleted, so the document falls back to all
                                                // languages rather than to none.
                                                articleDocument.AllLanguages = true;
                                            }
                                        }
                                    }

                                    // document visible is held in the documents table
                                    CheckBox cbDocumentVisible = (CheckBox)docRow.FindControl("fvddlDocumentVisible");
                                    // The visibility checkbox is optional in the template; without
                                    // it the stored visibility is kept.
                                    if (cbDocumentVisible != null)
                                    {
                                        articleDocument.Visible = cbDocumentVisible.Checked;
                                    }

                                    // Insert data to database
                                    int iResult = DocumentController.UpdateArticleDocument(articleDocument);

                                    // position manually set - instead of just setting the position number,
                                    // this re-orders so there is no issue with gaps in positioning schema
                                    if (iResult != 0 &&
                                        gvRecurringEventDocuments.Rows.Count > 1)
                                    {
                                        // Only done after a successful update with more than one
                                        // row, since a single document has nothing to reorder.
                                        TextBox tbDocumentPosition = (TextBox)docRow.FindControl("tbDocumentPosition");

                                        if (tbDocumentPosition != null)
                                        {
                                            int iNewPosition;
                                            // The new position must parse, be above 0 and differ
                                            // from the current one; entering 3 for a document at 1
                                            // moves it and renumbers the others without gaps.
                                            if (StringHelpers.TryParseIntSql(tbDocumentPosition.Text, out iNewPosition)&&
                                                iNewPosition > 0 &&
                                                iNewPosition != articleDocument.Position)
                                            {
                                                // The update's return value is passed as the
                                                // document identifier for the reorder.
                                                DocumentDataDB.SetCustomPositionAndReOrder(Article_EDITING.ArticleID, iRecurringEventID, iResult, iNewPosition);
                                            }
                                        }
                                    }

                                    docRow.Dispose();
                                    tbTitle.Dispose();
                                    tbDescription.Dispose();
                                }
                                catch
                                {
                                    // Any failure in the save, locale or reorder steps ends here
                                    // with a generic message, and steps already done stay done.
                                    lblRecurringEventDocUploadmessage.Visible = true;
                                    lblRecurringEventDocUploadmessage.Text = _("Article_SomeError");
                                }
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Puts the chosen row into edit mode and rebinds so the edit template is rendered;
        /// RowDataBound then fills that row's controls.
        /// </summary>
        protected void gvRecurringEventDocuments_RowEditing(object sender, GridViewEditEventArgs e)
        {
            if (IsArticleEditMode == true)
            {
                // The striped style marks edit mode; cancel and update switch back to the bordered
                // style.
                gvRecurringEventDocuments.CssClass = "table table-striped";
                gvRecurringEventDocuments.EditIndex = e.NewEditIndex;

                gvRecurringEventDocuments.DataSource = DocumentDataDB.GetRecurringEventDocumentsForEdit(Article_EDITING.ArticleID, this.EditEventRecurringID);
                gvRecurringEventDocuments.DataBind();
            }
        }

        /// <summary>
        /// Leaves edit mode without saving; EditIndex -1 means no row is in edit mode, and the
        /// rebind shows the stored values.
        /// </summary>
        protected void gvRecurringEventDocuments_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            if (IsArticleEditMode == true)
            {
                gvRecurringEventDocuments.CssClass = "table table_border_full";
                gvRecurringEventDocuments.EditIndex = -1;

                gvRecurringEventDocuments.DataSource = DocumentDataDB.GetRecurringEventDocumentsForEdit(Article_EDITING.ArticleID, this.EditEventRecurringID);
                gvRecurringEventDocuments.DataBind();
            }
        }

        /// <summary>
        /// Only leaves edit mode and rebinds; the data was already saved by the "Update" branch of
        /// RowCommand, which runs first.
        /// </summary>
        protected void gvRecurringEventDocuments_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            if (IsArticleEditMode == true)
            {
                gvRecurringEventDocuments.CssClass = "table table_border_full";
                gvRecurringEventDocuments.EditIndex = -1;

                gvRecurringEventDocuments.DataSource = DocumentDataDB.GetRecurringEventDocumentsForEdit(Article_EDITING.ArticleID, this.EditEventRecurringID);
                gvRecurringEventDocuments.DataBind();
            }
        }

        /// <summary>
        /// Left empty; all update work is done in RowCommand and RowUpdating.
        /// </summary>
        protected void gvRecurringEventDocuments_RowUpdated(object sender, GridViewUpdatedEventArgs e)
        {
            // Dummy method
        }

        /// <summary>
        /// Left empty; deletion is handled by the "DeleteItem" branch of RowCommand.
        /// </summary>
        protected void gvRecurringEventDocuments_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // Dummy method
        }

        /// <summary>
        /// Prepares only the row in edit mode. RowState is a flags value, so an alternating row in
        /// edit mode is Alternate | Edit and has to be matched as well as plain Edit.
        /// </summary>
        protected void gvRecurringEventDocuments_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
                if (e.Row.RowState == DataControlRowState.Edit ||
                    e.Row.RowState == (DataControlRowState.Alternate | DataControlRowState.Edit))
                {
                    // The cast assumes the grid's data source yields DataRowView items; it is used
                    // below to read SelectedLocales.
                    DataRowView drv = (DataRowView)e.Row.DataItem;

                    TextBox tbDocumentTitle = (TextBox)e.Row.FindControl("tbDocumentTitle");
                    // Titles and descriptions are stored HTML-encoded, so they are decoded for
                    // editing: "A &amp; B" shows as "A & B" and is encoded again on save.
                    tbDocumentTitle.Text = HttpUtility.HtmlDecode(tbDocumentTitle.Text);

                    TextBox tbDocumentDescription = (TextBox)e.Row.FindControl("tbDocumentDescription");
                    tbDocumentDescription.Text = HttpUtility.HtmlDecode(tbDocumentDescription.Text);

                    // multiple languages, populate list
                    if (this.LocalizationEnabled)
                    {
                        ListBox lbLanguages = (ListBox)e.Row.FindControl("LbDocumentLocales");
                        if (lbLanguages != null)
                        {
                            // The All Languages item uses the "SelectLanguage.Text" value that the
                            // Update branch of RowCommand checks for.
                            lbLanguages.Items.Add(new ListItem(_("AllLanguages"), "SelectLanguage.Text"));
                            foreach (var li in this.GetLocales().Values)
                            {
                                // The portal's default language is listed under the
                                // "DefaultLanguage.Text" value instead of its code, and the others
                                // under their locale codes.
                                if (base.PortalSettings.DefaultLanguage != li.Code)
                                {
                                    lbLanguages.Items.Add(new ListItem(li.Text, li.Code));
                                }
                                else
                                {
                                    lbLanguages.Items.Add(new ListItem(_("DefaultLanguage"), "DefaultLanguage.Text"));
                                }
                            }

                            // select languages
                            if (!string.IsNullOrEmpty(drv["SelectedLocales"].ToString()))
                            {
                                // SelectedLocales is a comma-separated list; "fr-FR, de-DE" is
                                // split, trimmed and each matching item is selected, while values
                                // with no matching item are ignored.
                                var splitListItems = drv["SelectedLocales"].ToString().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                foreach (string listItem in splitListItems)
                                {
                                    string listItemTrim = listItem.Trim();
                                    if (lbLanguages.Items.FindByValue(listItemTrim) != null)
                                    {
                                        lbLanguages.Items.FindByValue(listItemTrim).Selected = true;
                                    }
                                }
                            }

                            // add javascript for multi-language doc restrictions
                            if (includeDocumentLanguageJS.Length == 0)
                            {
                                // Only the first edit-row listbox is registered in this script,
                                // because it is added only while the string is still empty.
                                includeDocumentLanguageJS += STRING_INCLUDE_DOCUMENT_LANGUAGE_LISTBOX + lbLanguages.ClientID + STRING_INCLUDE_DOCUMENT_LANGUAGE_SELECT;
                            }

                            // add javascript for multi-language doc restrictions on row count change
                            languageDropdownCheckboxGridViewJS += STRING_LANGUAGE_DROPDOWN_CHECKBOX_GRIDVIEW_ID + lbLanguages.ClientID + STRING_LANGUAGE_DROPDOWN_CHECKBOX_GRIDVIEW_SELECT;
                        }
                    }
                }
        }

        #endregion
    }
}
