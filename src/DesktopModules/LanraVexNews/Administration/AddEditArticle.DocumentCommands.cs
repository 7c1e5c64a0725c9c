/*
 * Handles the row commands of the article documents grid: deleting a document, moving it up or
 * down, and saving the values edited in a row. In edit mode, changes go either to the article's
 * stored documents through DocumentController and DocumentDataDB, or, when a revision is being
 * edited, to a JSON list of revision documents that ArticleRevisionsController and
 * ArticleRevisionsDB read and write. In add mode, nothing is stored yet: the handler works on the
 * list of DocumentTemp items returned by GetDocumentTemps and saves it back with SetDocumentTemps,
 * matching each document by its file path. Each command ends by rebinding the grid or by calling
 * gvArticleDocuments_RowUpdating, so the grid always shows the updated state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexNews.Categories;
using EvriRen.Modules.LanraVexNews.Documents;
using System.Security.Cryptography;
using System.Xml.Linq;
using EvriRen.Modules.LanraVexnews;
using System.IO;
using System.Web.Script.Serialization;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;
using Newtonsoft.Json;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : EvriRen.Modules.LanraVexnews.Library.AdminModuleBase
    {
        #region documents
        /// <summary>
        /// Dispatches on e.CommandName, and the meaning of e.CommandArgument depends on the
        /// command. For delete and move commands in edit mode it is a document id. For the add-mode
        /// delete and move commands it is a file path. For "editDocument" in both modes it is the
        /// grid row index, which is used to look up DataKeys and Rows. Add mode expects "deleted"
        /// where edit mode expects "delete", and any command name not listed does nothing.
        /// </summary>
        protected void gvArticleDocuments_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Edit mode means the article already exists, so Article_EDITING.ArticleID is
            // available; add mode only has the temporary document list.
            if (IsArticleEditMode)
            {
                #region edit mode
                switch (e.CommandName)
                {

                    case "delete":
                        int documentid = Convert.ToInt32(e.CommandArgument);
                        EvriRen.Modules.LanraVexNews.Documents.ArticleDocumentShortData ds;
                        // For a revision, the document is removed from the revision data. The
                        // remaining positions are then renumbered so they stay continuous with no
                        // gap.
                        if (IS_ARTICLE_REVISION)
                        {
                            EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.DeleteRevisionDocument(RevisionHistoryEntryID,documentid);
                            EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.ReorganizeDocumentPositions(RevisionHistoryEntryID);
                            
                        }
                        else
                        {
                            // The document's short data, which includes FilePath, is read before
                            // the delete call so the file on disk can still be located afterwards.
                            ds = DocumentController.GetDocumentShortDataByDocumentID(documentid, UserId);
                            // The file on disk is removed only when DeleteArticleDocument returns
                            // false; when it returns true, the file is left in place.
                            if (!EvriRen.Modules.LanraVexNews.Documents.DocumentDataDB.DeleteArticleDocument(
                                documentid,
                                Article_EDITING.ArticleID))
                            {
                                EvriRen.Modules.LanraVexNews.FileHelper.DeleteFile(Server.MapPath(ds.FilePath));
                            }
                        }
                        // The grid is rebound from the article id in both branches, including the
                        // revision branch.
                        BindArticleDocuments(Article_EDITING.ArticleID);
                        // The controls tied to the document count limit are set up again only when
                        // the current permissions define a limit, because a delete may bring the
                        // count back under it.
                        if (GetPermissions().DocumentLimit != null)
                            SetupDocumentControlsForCountLimit();
                        break;


                    // The up and down moves pass Enums.UpOrDown cast to int to the controller,
                    // which works out which document to swap with. A revision changes only the
                    // revision's document list, while a regular article changes the stored article
                    // documents.
                    case "moveupDocument":
                        int moveUpDocumentId = Convert.ToInt32(e.CommandArgument);
                        if (IS_ARTICLE_REVISION)
                        {
                            ArticleRevisionsController.UpdateDocumentaRevisionPosition(this.RevisionHistoryEntryID,moveUpDocumentId,(int)Enums.UpOrDown.Up);
                        }
                        else
                        {
                            DocumentController.ExchangeArticleDocumentsPositions(Article_EDITING.ArticleID, moveUpDocumentId, (int)Enums.UpOrDown.Up);
                        }
                        BindArticleDocuments(Article_EDITING.ArticleID);
                        break;

                    case "movedownDocument":
                        int moveDownDocumentId = Convert.ToInt32(e.CommandArgument);
                        if (IS_ARTICLE_REVISION)
                        {
                            ArticleRevisionsController.UpdateDocumentaRevisionPosition(this.RevisionHistoryEntryID,moveDownDocumentId, (int)Enums.UpOrDown.Down);
                        }
                        else
                        {
                            DocumentController.ExchangeArticleDocumentsPositions(Article_EDITING.ArticleID, Convert.ToInt32(e.CommandArgument), (int)Enums.UpOrDown.Down);
                        }
                        BindArticleDocuments(Article_EDITING.ArticleID);
                        break;

                    // The row index in CommandArgument reads the DocumentID data key of that row,
                    // and the stored document is then loaded for the current article. If no
                    // document is found, nothing is saved, but gvArticleDocuments_RowUpdating is
                    // still called.
                    case "editDocument":
                        ArticleDocument ad = DocumentDataDB.GetDocument(Article_EDITING.ArticleID, Convert.ToInt32(gvArticleDocuments.DataKeys[Convert.ToInt32(e.CommandArgument)]["DocumentID"].ToString()));
                        if (ad != null)
                        {
                            try
                            {
                                // The edited values are read from the template controls in the
                                // same grid row that the data key came from.
                                GridViewRow gvr = gvArticleDocuments.Rows[Convert.ToInt32(e.CommandArgument)];
                                TextBox title = (TextBox)gvr.FindControl("txtDocumentTitle");
                                TextBox description = (TextBox)gvr.FindControl("txtDocumentDescription");
                                DropDownList target = (DropDownList)gvr.FindControl("ddlTarget");
                                CheckBox isVisible = (CheckBox)gvr.FindControl("ckIsVisible");
                                if (IS_ARTICLE_REVISION)
                                {
                                    // The revision documents are kept as one JSON string per
                                    // revision entry. The whole list is deserialized, one entry is
                                    // changed, and the whole list is serialized again and stored.
                                    String documentRevisionSerialized = ArticleRevisionsController.SelectDocumetsRevisions(this.RevisionHistoryEntryID);
                                    List<DocumentTempRevision> documentRevision = JsonHelper.Deserialize<List<DocumentTempRevision>>(documentRevisionSerialized);
                                    if (documentRevision != null)
                                    {
                                        // Nothing is written if no revision entry has the
                                        // DocumentId of the loaded document.
                                        if (documentRevision.Any(x => x.DocumentTemp.DocumentId == ad.DocumentID))
                                        {
                                            DocumentTempRevision chosen = documentRevision.FirstOrDefault(x => x.DocumentTemp.DocumentId == ad.DocumentID);
                                            // The index is kept so the changed entry can be put
                                            // back into the same slot before the list is
                                            // serialized.
                                            int Indexdocument = documentRevision.IndexOf(chosen);
                                            chosen.DocumentTemp.Visible = isVisible.Checked;
                                            // Title and description are HTML-encoded before they
                                            // are stored, in both the revision branch and the
                                            // regular branch of edit mode.
                                            chosen.DocumentTemp.Title = System.Web.HttpUtility.HtmlEncode(title.Text);
                                            chosen.DocumentTemp.Description = System.Web.HttpUtility.HtmlEncode(description.Text);
                                            // The selected target value is parsed as Int16 and
                                            // then narrowed to a byte to fit the revision field.
                                            chosen.DocumentTemp.Target = (Byte)Convert.ToInt16(target.SelectedValue);
                                            TextBox positionBox = (TextBox)gvr.FindControl("txtDocumentPosition");
                                            int pos;
                                            // A new position is taken only when the text parses as
                                            // an integer greater than zero. Empty or non-numeric
                                            // input keeps the old position.
                                            // ReorganizeDocumentPositions runs after the save.
                                            if (positionBox != null && StringHelpers.TryParseIntSql(positionBox.Text, out pos) && pos > 0)
                                            {
                                                chosen.DocumentTemp.Position = pos;
                                            }
                                            #region language
                                            // An empty SelectedLocales means the document is shown
                                            // for every language. It stays empty when localization
                                            // is off, when the "all" item (empty value) is
                                            // selected, or when no locale is selected.
                                            chosen.DocumentTemp.SelectedLocales = "";
                                            if (LocalizationEnabled)
                                            {
                                                // The first pass only checks whether the "all" item
                                                // is selected. If it is, specific locales are
                                                // ignored even when they are selected as well.
                                                bool isallChecked = false;
                                                ListBox lstLocales = (ListBox)gvr.FindControl("dllLocales");
                                                foreach (ListItem item in lstLocales.Items)
                                                {
                                                    if (item.Selected && item.Value == "")
                                                    {
                                                        isallChecked = true;
                                                        break;
                                                    }
                                                }
                                                if (!isallChecked)
                                                {
                                                    // The flag starts as true and is cleared when any
                                                    // locale is selected, so a true value after the loop
                                                    // means nothing was selected.
                                                    bool anyLocaleChecked = true;
                                                    chosen.DocumentTemp.SelectedLocales = "";
                                                    foreach (ListItem item in lstLocales.Items)
                                                    {
                                                        if (item.Selected)
                                                        {
                                                            anyLocaleChecked = false;
                                                            // The selected locale values are joined with commas,
                                                            // and the trailing comma is trimmed afterwards. For
                                                            // example, selecting "en-US" and "de-DE" gives
                                                            // "en-US,de-DE".
                                                            chosen.DocumentTemp.SelectedLocales += item.Value + ",";
                                                        }
                                                    }
                                                    chosen.DocumentTemp.SelectedLocales = chosen.DocumentTemp.SelectedLocales.TrimEnd(',');
                                                    if (anyLocaleChecked)
                                                    {
                                                        chosen.DocumentTemp.SelectedLocales = "";
                                                    }
                                                }
                                            }
                                            #endregion
                                            #region roles
                                            // HasRolePermissions starts as true and is turned off
                                            // when the "all" option is selected, or when no valid
                                            // role ends up being chosen.
                                            chosen.DocumentTemp.HasRolePermissions = true;
                                            chosen.DocumentTemp.SelectedRolePermissions = "";
                                            ListBox lstRoles = (ListBox)gvr.FindControl("dllRoles");
                                            // This loop always ends after the first list item, so
                                            // only the first item is tested for the empty "all"
                                            // value.
                                            foreach (ListItem item in lstRoles.Items)
                                            {
                                                if (item.Selected && item.Value == "")
                                                {
                                                    chosen.DocumentTemp.HasRolePermissions = false;
                                                    chosen.DocumentTemp.SelectedRolePermissions = "";
                                                }
                                                break;
                                            }
                                            if (chosen.DocumentTemp.HasRolePermissions)
                                            {
                                                bool anyRoleChecked = true;
                                                foreach (ListItem item in lstRoles.Items)
                                                {
                                                    if (item.Selected)
                                                    {
                                                        int roleid;
                                                        // Numeric values are stored as role ids, and
                                                        // "regusersOnly" is stored as that literal token.
                                                        // Any other selected value is skipped and does not
                                                        // count as a choice. For example, role 3 together
                                                        // with "regusersOnly" gives "3,regusersOnly".
                                                        if (int.TryParse(item.Value, out roleid))
                                                        {
                                                            anyRoleChecked = false;
                                                            chosen.DocumentTemp.SelectedRolePermissions += roleid + ",";
                                                        }
                                                        else if (item.Value == "regusersOnly")
                                                        {
                                                            anyRoleChecked = false;
                                                            chosen.DocumentTemp.SelectedRolePermissions += item.Value + ",";
                                                        }
                                                    }
                                                }
                                                chosen.DocumentTemp.SelectedRolePermissions = chosen.DocumentTemp.SelectedRolePermissions.TrimEnd(',');
                                                // If nothing usable was selected, the revision
                                                // document is left without role restrictions rather
                                                // than with an empty role list.
                                                if (anyRoleChecked)
                                                {
                                                    chosen.DocumentTemp.HasRolePermissions = false;
                                                    chosen.DocumentTemp.SelectedRolePermissions = "";
                                                }
                                            }
                                            #endregion
                                            #region replace
                                            FileUpload fu = gvr.FindControl("FileUploadArticleDocument") as FileUpload;
                                            // A replacement file is handled only when the row's
                                            // upload control exists and a file was posted.
                                            // Otherwise the current file data is kept.
                                            if (fu != null && fu.HasFile)
                                            {
                                                // Plus signs are removed from the uploaded name. The
                                                // extension is lowercased so it can be checked
                                                // against the host's allowed extension whitelist. A
                                                // file with an extension that is not allowed is
                                                // skipped and no message is shown.
                                                String sFileName = fu.FileName.Replace("+", "");
                                                string sExtension = System.IO.Path.GetExtension(sFileName).ToLower();
                                                if (DotNetNuke.Entities.Host.Host.AllowedExtensionWhitelist.IsAllowedExtension(sExtension))
                                                {
                                                    // Revision uploads go to
                                                    // Articles/{ArticleID}/Revisions/{RevisionHistoryEntryID}/
                                                    // under the portal home folder, apart from the files
                                                    // of the published article.
                                                    string strBaseFolder = PortalSettings.HomeDirectoryMapPath + @"Articles" + @"/" + Article_EDITING.ArticleID + @"/" + @"Revisions" + @"/" + RevisionHistoryEntryID + @"/";
                                                    if (!Directory.Exists(strBaseFolder))
                                                    {
                                                        Directory.CreateDirectory(strBaseFolder);
                                                    }
                                                    string filenamenoextension = Path.GetFileNameWithoutExtension(sFileName);
                                                    int filenamenoextension_counter = 0;
                                                    string FinalFileNameUpload = filenamenoextension + sExtension;
                                                    // The first candidate is the plain name. If it
                                                    // exists, a counter starting at 0 is added: when
                                                    // report.pdf exists the next try is report0.pdf,
                                                    // then report1.pdf, and so on until a free name is
                                                    // found.
                                                    while (File.Exists(strBaseFolder + FinalFileNameUpload))
                                                    {
                                                        FinalFileNameUpload = filenamenoextension + filenamenoextension_counter.ToString() + sExtension;
                                                        filenamenoextension_counter++;
                                                    }
                                                    try
                                                    {
                                                        fu.SaveAs(strBaseFolder + FinalFileNameUpload);
                                                    }
                                                    catch
                                                    {
                                                        lblDocUploadmessage.Visible = true;
                                                        lblDocUploadmessage.Text = _("Article_CanNotUploadToServer");
                                                    }
                                                    System.IO.FileInfo fi = new System.IO.FileInfo(strBaseFolder + FinalFileNameUpload);
                                                    // The loop above picked a name that did not exist,
                                                    // so the file exists here only if SaveAs wrote it.
                                                    // The document data is changed only in that case.
                                                    if (fi.Exists)
                                                    {
                                                        // The stored path is the web-relative path under
                                                        // PortalSettings.HomeDirectory, not the physical
                                                        // path used for saving. The delete code turns it
                                                        // back into a physical path with Server.MapPath.
                                                        chosen.DocumentTemp.FilePath = PortalSettings.HomeDirectory + @"Articles" + @"/" + Article_EDITING.ArticleID + @"/" + @"Revisions" + @"/" + RevisionHistoryEntryID + @"/" + FinalFileNameUpload;
                                                        chosen.DocumentTemp.FileName = filenamenoextension;
                                                        chosen.DocumentTemp.FileExtension = sExtension;
                                                        chosen.DocumentTemp.DateUploaded = DateTime.UtcNow;
                                                        chosen.DocumentTemp.FileSize = fu.PostedFile.ContentLength;
                                                        // Replaced marks that this revision entry now points
                                                        // to a newly uploaded file. The previous file is not
                                                        // deleted in the revision branch.
                                                        chosen.Replaced = true;
                                                    }
                                                }
                                            }
                                            #endregion

                                            documentRevision[Indexdocument] = chosen;
                                            // The whole list is serialized back into the revision
                                            // entry, and positions are then renumbered so a custom
                                            // position from the row fits into the order.
                                            ArticleRevisionsDB.UpdateArticleRevisionDocumetsRevisions(this.RevisionHistoryEntryID, JsonHelper.Serialize(documentRevision));
                                            ArticleRevisionsController.ReorganizeDocumentPositions(RevisionHistoryEntryID);
                                        }

                                    }
                                }
                                else
                                {
                                    #region main data
                                    // In the regular branch the document entity is changed in
                                    // memory and saved once by UpdateArticleDocument further down.
                                    // Locale and role rows, however, are written at once through
                                    // their own controller calls.
                                    ad.Visible = isVisible.Checked;
                                    ad.Title = System.Web.HttpUtility.HtmlEncode(title.Text);
                                    ad.Description = System.Web.HttpUtility.HtmlEncode(description.Text);
                                    // The target value is converted through Int16 to the
                                    // LinkTarget enum.
                                    ad.Target = (LinkTarget)Convert.ToInt16(target.SelectedValue);

                                    #endregion
                                    #region replace
                                    FileUpload fu = gvr.FindControl("FileUploadArticleDocument") as FileUpload;
                                    if (fu != null && fu.HasFile)
                                    {
                                        // The old path is kept so that the earlier file can be
                                        // removed once the replacement is on disk.
                                        String oldfilePath = ad.FilePath;
                                        String sFileName = fu.FileName.Replace("+", "");
                                        string sExtension = System.IO.Path.GetExtension(sFileName).ToLower();
                                        if (DotNetNuke.Entities.Host.Host.AllowedExtensionWhitelist.IsAllowedExtension(sExtension))
                                        {
                                            // Published article uploads go to
                                            // Articles/{ArticleID}/ under the portal home folder,
                                            // using the same whitelist check and the same rule for
                                            // making a unique name as the revision branch.
                                            string strBaseFolder = PortalSettings.HomeDirectoryMapPath + @"Articles" + @"/" + Article_EDITING.ArticleID + @"/";
                                            if (!Directory.Exists(strBaseFolder))
                                            {
                                                Directory.CreateDirectory(strBaseFolder);
                                            }
                                            string filenamenoextension = Path.GetFileNameWithoutExtension(sFileName);
                                            int filenamenoextension_counter = 0;
                                            string FinalFileNameUpload = filenamenoextension + sExtension;
                                            while (File.Exists(strBaseFolder + FinalFileNameUpload))
                                            {
                                                FinalFileNameUpload = filenamenoextension + filenamenoextension_counter.ToString() + sExtension;
                                                filenamenoextension_counter++;
                                            }
                                            try
                                            {
                                                fu.SaveAs(strBaseFolder + FinalFileNameUpload);

                                            }
                                            catch
                                            {
                                                lblDocUploadmessage.Visible = true;
                                                lblDocUploadmessage.Text = _("Article_CanNotUploadToServer");
                                            }
                                            System.IO.FileInfo fi = new System.IO.FileInfo(strBaseFolder + FinalFileNameUpload);
                                            if (fi.Exists)
                                            {
                                                ad.FilePath = PortalSettings.HomeDirectory + @"Articles" + @"/" + Article_EDITING.ArticleID + @"/" + FinalFileNameUpload;
                                                ad.FileName = filenamenoextension;
                                                ad.FileExtension = sExtension;
                                                ad.DateUploaded = DateTime.UtcNow;
                                                ad.FileSize = fu.PostedFile.ContentLength;
                                                // The old file is deleted only after the new file is
                                                // confirmed to exist, so a failed upload never
                                                // leaves the document without a file.
                                                FileHelper.DeleteFile(Server.MapPath(oldfilePath));
                                            }
                                        }
                                    }
                                    #endregion
                                    #region language
                                    // AllLanguages defaults to true, so that value is kept when
                                    // localization is off, when "all" is selected, or when no
                                    // locale is selected.
                                    ad.AllLanguages = true;
                                    if (LocalizationEnabled)
                                    {
                                        // The document's existing locale rows are deleted first
                                        // and then rebuilt from the current selection. This
                                        // happens even when "all" ends up selected, which leaves
                                        // no locale rows.
                                        DocumentController.DeleteDocumentLocales(ad.DocumentID);
                                        bool isallChecked = false;
                                        ListBox lstLocales = (ListBox)gvr.FindControl("dllLocales");
                                        foreach (ListItem item in lstLocales.Items)
                                        {
                                            if (item.Selected && item.Value == "")
                                            {
                                                isallChecked = true;
                                                break;
                                            }
                                        }
                                        if (!isallChecked)
                                        {
                                            // The flag is true while nothing has been selected. If
                                            // it is still true after the loop, AllLanguages is set
                                            // back to true because no locale rows were inserted.
                                            bool anyLocaleChecked = true;
                                            ad.AllLanguages = false;
                                            foreach (ListItem item in lstLocales.Items)
                                            {
                                                if (item.Selected)
                                                {
                                                    anyLocaleChecked = false;
                                                    // One locale row is inserted for each selected item,
                                                    // right away, before UpdateArticleDocument saves the
                                                    // document entity.
                                                    DocumentController.InsertDocumentLocale(new DocumentLocale() { DocumentID = ad.DocumentID, LocaleCode = item.Value });
                                                }
                                            }
                                            if (anyLocaleChecked)
                                            {
                                                ad.AllLanguages = true;
                                            }
                                        }
                                    }
                                    #endregion
                                    #region roles
                                    // The existing role permission rows are always cleared and
                                    // then rebuilt from the list. As in the revision branch, only
                                    // the first list item is tested for the "all" value.
                                    ad.HasRolePermissions = true;
                                    DocumentController.DeleteDocumentRolePermissions(ad.DocumentID);
                                    ListBox lstRoles = (ListBox)gvr.FindControl("dllRoles");
                                    foreach (ListItem item in lstRoles.Items)
                                    {
                                        if (item.Selected && item.Value == "")
                                        {
                                            ad.HasRolePermissions = false;
                                        }
                                        break;
                                    }
                                    if (ad.HasRolePermissions)
                                    {
                                        bool anyRoleChecked = true;
                                        foreach (ListItem item in lstRoles.Items)
                                        {
                                            if (item.Selected)
                                            {
                                                int roleid;
                                                // A numeric value inserts a permission for that role
                                                // id. "regusersOnly" inserts a permission with a
                                                // null role id. Other values are ignored.
                                                if (int.TryParse(item.Value, out roleid))
                                                {
                                                    anyRoleChecked = false;
                                                    DocumentController.InsertDocumentRolePermission(ad.DocumentID, roleid);
                                                }
                                                else if (item.Value == "regusersOnly")
                                                {
                                                    anyRoleChecked = false;
                                                    DocumentController.InsertDocumentRolePermission(ad.DocumentID, null);
                                                }
                                            }
                                        }
                                        // When no role permission row was inserted, the document
                                        // is saved as having no role restrictions.
                                        if (anyRoleChecked)
                                        {
                                            ad.HasRolePermissions = false;
                                        }
                                    }
                                    #endregion

                                    #region custom ordering
                                    // UpdateArticleDocument saves the entity and returns an id
                                    // that is used for reordering. A return value of 0 skips
                                    // reordering. Reordering is also skipped when the grid has
                                    // only one row, since there is nothing to reorder.
                                    int docid = DocumentController.UpdateArticleDocument(ad);
                                    if (docid != 0 && gvArticleDocuments.Rows.Count > 1)
                                    {
                                        TextBox positionBox = (TextBox)gvr.FindControl("txtDocumentPosition");
                                        int pos;
                                        // SetCustomPositionAndReOrder is called only for a
                                        // positive integer that differs from the current position.
                                        // For example, typing 1 for a document at position 3 moves
                                        // it to the top and renumbers the others.
                                        if (positionBox != null && StringHelpers.TryParseIntSql(positionBox.Text, out pos) && pos > 0 && pos != ad.Position)
                                        {
                                            DocumentDataDB.SetCustomPositionAndReOrder(Article_EDITING.ArticleID, docid, pos);
                                        }
                                    }
                                    #endregion

                                    gvr.Dispose();
                                    title.Dispose();
                                    description.Dispose();
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception raised while saving the row is logged under
                                // "GridView_OnRowUpdating" and is not passed on. The call after
                                // the catch still runs.
                                LogError(ex, "GridView_OnRowUpdating");
                            }
                        }
                        // gvArticleDocuments_RowUpdating is called directly with null event
                        // arguments after every edit attempt, whether it succeeded, failed or
                        // found no document.
                        gvArticleDocuments_RowUpdating(sender, null);
                        break;
                }
                #endregion
            }
            else
            {
                #region add mode
                switch (e.CommandName)
                {

                    case "deleted":
                        // In add mode the row is identified by its file path, because temporary
                        // documents have no id yet.
                        string filePath = Convert.ToString(e.CommandArgument);
                        // The uploaded file is deleted from disk only when no temporary entry with
                        // the same path is marked InUseByOther.
                        if (!GetDocumentTemps().Any(d => d.FilePath == filePath && d.InUseByOther))
                            FileHelper.DeleteFile(Server.MapPath(filePath));
                        // Every temporary entry with this path is dropped, the grid is bound to
                        // what is left, and that list is saved as the new temporary state.
                        List<DocumentTemp> remainingDocuments = GetDocumentTemps().Where(d => d.FilePath != filePath).ToList();
                        gvArticleDocuments.DataSource = remainingDocuments;
                        gvArticleDocuments.DataBind();
                        SetDocumentTemps(remainingDocuments);
                        if (GetPermissions().DocumentLimit != null)
                            ApplyDocumentLimit(remainingDocuments);
                        break;

                    case "moveupDocument":
                        filePath = Convert.ToString(e.CommandArgument);
                        List<DocumentTemp> TempDocuments = GetDocumentTemps();
                        if (TempDocuments.Count > 0 && !string.IsNullOrEmpty(filePath))
                        {

                            // FindIndex returns -1 when the path is not in the list. The check
                            // that follows, "> 0", skips both that case and the first document,
                            // which cannot move up.
                            int chosenIndexdocument = TempDocuments.FindIndex(d => d.FilePath == filePath);
                            if (chosenIndexdocument > 0)
                            {
                                // The Position values of the document and the one before it are
                                // swapped, and the list is then sorted by Position. The list is
                                // taken to be in Position order already. For example, positions
                                // 1,2,3 with the third document moved up become 1,3,2 and are
                                // re-sorted.
                                int documentPosition = TempDocuments[chosenIndexdocument].Position;
                                TempDocuments[chosenIndexdocument].Position = TempDocuments[chosenIndexdocument - 1].Position;
                                TempDocuments[chosenIndexdocument - 1].Position = documentPosition;
                                TempDocuments = TempDocuments.OrderBy(v => v.Position).ToList();
                                SetDocumentTemps(TempDocuments);
                                gvArticleDocuments.DataSource = TempDocuments;
                                gvArticleDocuments.DataBind();
                            }
                        }
                        break;

                    case "movedownDocument":
                        filePath = Convert.ToString(e.CommandArgument);
                        TempDocuments = GetDocumentTemps();
                        if (TempDocuments.Count > 0 && !string.IsNullOrEmpty(filePath))
                        {
                            int chosenIndexdocument = TempDocuments.FindIndex(d => d.FilePath == filePath);
                            // A move down is done only when the path was found and is not the last
                            // entry, so the index + 1 lookup stays within the list.
                            if (chosenIndexdocument >= 0 && chosenIndexdocument + 1 < TempDocuments.Count)
                            {
                                int documentPosition = TempDocuments[chosenIndexdocument].Position;
                                TempDocuments[chosenIndexdocument].Position = TempDocuments[chosenIndexdocument + 1].Position;
                                TempDocuments[chosenIndexdocument + 1].Position = documentPosition;
                                TempDocuments = TempDocuments.OrderBy(v => v.Position).ToList();
                                SetDocumentTemps(TempDocuments);
                                gvArticleDocuments.DataSource = TempDocuments;
                                gvArticleDocuments.DataBind();
                            }
                        }
                        break;

                    case "editDocument":
                        // The row index in CommandArgument reads the FilePath data key, which is
                        // matched against the temporary list below.
                        String docpath = gvArticleDocuments.DataKeys[Convert.ToInt32(e.CommandArgument)]["FilePath"].ToString();
                        try
                        {
                            GridViewRow gvr = gvArticleDocuments.Rows[Convert.ToInt32(e.CommandArgument)];
                            List<DocumentTemp> tempdocs = GetDocumentTemps();
                            DocumentTemp tempDocument = null;
                            int index = 0;
                            int previousPosition = 0;
                            int newPosition = 0;
                            // index counts the entries before the match, so after the loop it
                            // holds the list index of the edited document. If nothing matches, it
                            // equals the list count and tempDocument stays null.
                            foreach (DocumentTemp d in tempdocs)
                            {
                                if (d.FilePath == docpath)
                                {
                                    tempDocument = d;
                                    TextBox title = (TextBox)gvr.FindControl("txtDocumentTitle");
                                    TextBox description = (TextBox)gvr.FindControl("txtDocumentDescription");
                                    // Title, description and target are copied from the row's
                                    // controls onto the matching temporary entry.
                                    d.Title = title.Text;
                                    d.Description = description.Text;
                                    d.Target = (Byte)Convert.ToInt16(((DropDownList)gvr.FindControl("ddlTarget")).SelectedValue);
                                    bool isallChecked = false;
                                    string locales = "";
                                    if (LocalizationEnabled)
                                    {
                                        ListBox lstLocales = (ListBox)gvr.FindControl("dllLocales");
                                        foreach (ListItem item in lstLocales.Items)
                                        {
                                            // Selecting the empty "all" value clears
                                            // SelectedLocales, shows that item's text, and stops
                                            // the loop, which discards any specific locales
                                            // gathered before it.
                                            if (item.Selected)
                                            {
                                                if (item.Value == "")
                                                {
                                                    isallChecked = true;
                                                    d.SelectedLocales = "";
                                                    d.SelectedLocalesText = item.Text;
                                                    break;
                                                }
                                                else
                                                {
                                                    locales += item.Value + ",";
                                                }
                                            }
                                        }
                                        // For specific locales, the trailing comma is removed and
                                        // the list is used both as the value and as the display
                                        // text. For example, "en-US,fr-FR" is used for both. If
                                        // nothing is selected, the earlier locale values are kept.
                                        if (!isallChecked && locales.Length > 0)
                                        {
                                            locales = locales.Remove(locales.Length - 1, 1);
                                            d.SelectedLocales = locales;
                                            d.SelectedLocalesText = locales;
                                        }

                                    }
                                    bool isallrolesChecked = false;
                                    string roles = "";
                                    ListBox lstRoles = (ListBox)gvr.FindControl("dllRoles");
                                    // Roles follow the same rules as locales: "all" clears the
                                    // list and shows the item's text, and specific selections
                                    // become a comma-separated list. SelectedRolePermissionsText
                                    // is changed only in the "all" case.
                                    foreach (ListItem item in lstRoles.Items)
                                    {
                                        if (item.Selected)
                                        {
                                            if (item.Value == "")
                                            {
                                                isallrolesChecked = true;
                                                d.SelectedRolePermissions = "";
                                                d.SelectedRolePermissionsText = item.Text;
                                                break;
                                            }
                                            else
                                            {
                                                roles += item.Value + ",";
                                            }
                                        }
                                    }
                                    if (!isallrolesChecked && roles.Length > 0)
                                    {
                                        roles = roles.Remove(roles.Length - 1, 1);
                                        d.SelectedRolePermissions = roles;
                                    }

                                    // Visibility is updated only when the row has a visibility
                                    // checkbox.
                                    if (gvr.FindControl("ckIsVisible") as CheckBox != null)
                                    {
                                        d.Visible = (gvr.FindControl("ckIsVisible") as CheckBox).Checked;
                                    }
                                    // The old position is kept so that MoveDocumentPosition knows
                                    // where the document is moving from. The new position comes
                                    // from the row's position text box.
                                    previousPosition = d.Position;
                                    TextBox positionBox = (TextBox)gvr.FindControl("txtDocumentPosition");
                                    StringHelpers.TryParseIntSql(positionBox.Text, out newPosition);
                                    gvr.Dispose();
                                    title.Dispose();
                                    description.Dispose();
                                    break;
                                }
                                index++;

                            }
                            if(tempDocument!=null)
                            MoveDocumentPosition(tempdocs, newPosition, previousPosition, index);
                            SetDocumentTemps(tempdocs.OrderBy(o => o.Position).ToList());
                        }
                        catch (Exception ex)
                        {
                            LogError(ex, "GridView_OnRowUpdating");
                        }
                        // Add mode also finishes by calling gvArticleDocuments_RowUpdating with
                        // null event arguments, whether or not the edit succeeded.
                        gvArticleDocuments_RowUpdating(sender, null);
                        break;
                }
                #endregion

            }
        }
        #endregion
    }
}
