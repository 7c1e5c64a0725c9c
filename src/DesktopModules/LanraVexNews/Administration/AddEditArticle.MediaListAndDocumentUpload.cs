/*
 * Drives the article editor's media grid and its document attachments. Media grid row commands
 * toggle a media item's show flag, open the per-image localization panel, or reorder items, and
 * the grid's data-bound pass hides controls that do not apply to a row. Deleting a row either
 * records the deletion in the current revision or removes the media files and thumbnails from
 * disk. Documents are either saved into a per-article or per-GUID folder under the portal home
 * directory, or attached by ID. In edit mode they go through the document controller or revision
 * list; otherwise they go into a temporary list kept through GetDocumentTemps and
 * SetDocumentTemps. The remaining protected helpers build the strings and markup the document grid
 * shows for each row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using DotNetNuke;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Common;
using System.Web;
using DotNetNuke.Services.Cache;
using System.Data.SqlClient;
using DotNetNuke.Security;
using DotNetNuke.Services.Social.Notifications;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;


namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : EvriRen.Modules.LanraVexnews.Library.AdminModuleBase
    {
        #region gvArticleMediaList

        /// <summary>
        /// Dispatches on the command name, and each branch returns as soon as its work is done, so
        /// an unknown command does nothing. Every branch reads CommandArgument as an integer media
        /// or picture ID.
        /// </summary>
        protected void gvArticleMediaList_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            //update show media
            switch (e.CommandName)
            {
                case "enable":
                    // NamingContainer of the clicked link is its GridViewRow, so this finds the
                    // hidden show flag of the same row; Convert.ToBoolean accepts "True" or
                    // "False" in any case.
                    HiddenField hf = (HiddenField)((LinkButton)e.CommandSource).NamingContainer.FindControl("hfShowEnabled");
                    //update                        
                    GalleryDataAccess.UpdateShowMedia(Convert.ToInt32(e.CommandArgument), this.RevisionHistoryEntryID, Convert.ToBoolean(hf.Value));
                    gvArticleMediaList.DataBind();
                    return;
                case "image_localization":
                    // Switches the editor to the localization view by showing its panel and hiding
                    // the main edit and previous-versions panels through the hiddenTab CSS class.
                    pnlImagelocalization.Visible = true;
                    pnlMainEdit.CssClass = "hiddenTab";
                    pnlPreviousVersions.CssClass = "hiddenTab";

                    GalleryMedia media = GalleryDataAccess.LoadSingleMediaWithInfo(Convert.ToInt32(e.CommandArgument.ToString()), "");

                    // Keeps the picture ID in a hidden field so the localization save on a later
                    // postback knows which picture it targets.
                    hfImageLocaPicID.Value = media.PictureID.ToString();

                    // The list is rebuilt on each open; the first item, "Select" with an empty
                    // value, acts as the no-choice placeholder.
                    this.ddlContentLocalizationSelectLanguage.Items.Clear();
                    ddlContentLocalizationSelectLanguage.Items.Add(new ListItem("Select", ""));
                    foreach (DotNetNuke.Services.Localization.Locale lang in GetLocales().Values)
                    {
                        // The portal's default language is left out of the choices and shown as a
                        // label instead, beside the original title and description printed below.
                        if (this.PortalSettings.DefaultLanguage != lang.Code)
                        {
                            this.ddlContentLocalizationSelectLanguage.Items.Add(new ListItem(lang.Text, lang.Code));
                        }
                        else
                        {
                            this.lblDefaultPortalLangugageImage.Text = lang.Text;
                        }
                    }

                    lblContentLocalizationMediaTitleOriginal.Text = media.Title;
                    lblContentLocalizationMediaDescriptionOriginal.Text = media.Description;

                    //localized languages
                    DataSet ds_CL = GalleryDataAccess.GetMediaLocalizedLanguages(media.PictureID, this.PortalId);
                    // Joins the already localized languages with ", " after each entry, so rows
                    // "de-DE" and "fr-FR" give "de-DE, fr-FR, ".
                    lblContentLocalizationLocalizedLanguagesList.Text = "";
                    foreach (DataRow dr in ds_CL.Tables[0].Rows)
                    {
                        lblContentLocalizationLocalizedLanguagesList.Text += dr["Language"].ToString() + ", ";
                    }
                    ds_CL.Dispose();

                    //clear
                    tbContentLocalizationTitle.Text = "";
                    this.txtGalleryDescriptionLocalized.Text = ", ";
                    this.txtGalleryDescriptionLocalized.RichText.Text = "";

                    // Each Focus or SetFocus call replaces the focus target requested before it,
                    // so the language dropdown, set last, is the control that receives focus.
                    pnlImagelocalization.Focus();
                    this.Page.SetFocus(pnlImagelocalization);

                    pnlImagelocalization.Focus();
                    this.Page.SetFocus(ddlContentLocalizationSelectLanguage);
                    ddlContentLocalizationSelectLanguage.Focus();

                    return;

                case "moveup":
                    // Passes the media ID with false for "moveup" and true for "movedown"; all
                    // further work is done by SetArticleImageFromMedia.
                    SetArticleImageFromMedia(Convert.ToInt32(e.CommandArgument.ToString()), false);
                    return;
                case "movedown":
                    SetArticleImageFromMedia(Convert.ToInt32(e.CommandArgument.ToString()), true);
                    return;
                case "changePosition":
                    // Swaps the picture with its neighbour within the current revision entry, then
                    // clears the selected row and rebinds through BindArticleImages so the new
                    // order shows.
                    DataAccess.ExchangeGalleryPicturePositions(Convert.ToInt32(e.CommandArgument), (int)Enums.UpOrDown.Up, this.RevisionHistoryEntryID);
                    gvArticleMediaList.SelectedIndex = -1;
                    BindArticleImages();
                    return;
                case "changePositionR":
                    DataAccess.ExchangeGalleryPicturePositions(Convert.ToInt32(e.CommandArgument), (int)Enums.UpOrDown.Down, this.RevisionHistoryEntryID);
                    gvArticleMediaList.SelectedIndex = -1;
                    BindArticleImages();
                    return;
            }
        }

        /// <summary>
        /// Runs after every bind and sets per-row visibility; the gallery management panel and
        /// order-by block are shown only when the grid has at least one row.
        /// </summary>
        protected void gvArticleMediaList_DataBound(Object sender, EventArgs e)
        {
            if (gvArticleMediaList.Rows.Count > 0)
            {
                mediaPageManagment.Visible = true;
                divGalleryOrderBy.Visible = true;
                foreach (GridViewRow dr in gvArticleMediaList.Rows)
                {
                    Label lblShow = (Label)dr.FindControl("lblShow");
                    LinkButton lbEnableMedia = ((LinkButton)dr.FindControl("lbEnable"));
                    if (lblShow != null && lbEnableMedia != null)
                    {
                        // The enable link stays visible only for rows whose show label reads
                        // exactly "True".
                        if (lblShow.Text != "True")
                        {
                            lbEnableMedia.Visible = false;
                        }
                    }

                    ImageButton btnPrevious = (ImageButton)dr.FindControl("btnPrevious");
                    // The last row loses btnPrevious and the first row loses btnNext. With three
                    // rows, row 0 has no btnNext, row 2 has no btnPrevious, and row 1 keeps both;
                    // a single row loses both.
                    if (dr.RowIndex == gvArticleMediaList.Rows.Count - 1)
                    {
                        if (btnPrevious != null)
                        {
                            btnPrevious.Visible = false;
                            btnPrevious.Dispose();
                        }
                    }
                    ImageButton btnNext = (ImageButton)dr.FindControl("btnNext");
                    if (dr.RowIndex == 0)
                    {
                        if (btnNext != null)
                        {
                            btnNext.Visible = false;
                            btnNext.Dispose();
                        }
                    }
                }

                // Registering the localization links as postback controls makes their clicks do a
                // full page postback even inside an UpdatePanel.
                if (LocalizationEnabled)
                {
                    ScriptManager scriptMan = DotNetNuke.Framework.AJAX.GetScriptManager(this.Page);
                    foreach (GridViewRow dr in gvArticleMediaList.Rows)
                    {
                        LinkButton lbEdit = (LinkButton)dr.FindControl("lbContentLocalization");
                        if (lbEdit != null)
                            scriptMan.RegisterPostBackControl(lbEdit);
                    }
                }
            }
            else
            {
                mediaPageManagment.Visible = false;
                divGalleryOrderBy.Visible = false;
            }
        }

        protected void gvArticleMediaList_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The first data key of the row is taken as the media ID.
            int MediaID = Convert.ToInt32(e.Keys[0].ToString());
            try
            {
                // In revision mode the deletion is recorded on the revision entry with the final
                // flag set to true; the grid delete is cancelled so the data source keeps the row,
                // and the grid is rebound.
                if (IS_ARTICLE_REVISION)
                {
                    ArticleRevisionsController.UpdateArticleGalleryMediaRevision(this.RevisionHistoryEntryID, MediaID, "", "", null, true);
                    e.Cancel = true;
                    gvArticleMediaList.DataBind();
                }
                else
                {
                    // Outside revision mode the files are removed here and the grid's delete is
                    // left to go on to its data source.
                    DeleteMediaFiles(MediaID);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the delete is cancelled, so the row is not removed
                // from the data source.
                LogError(ex, "gvArticleMediaList_RowDeleting");
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Removes a media item's files: the main file unless the media type is YouTube, then its
        /// thumbnail, and in edit mode also its resized thumbnails and its own thumbnail folder.
        /// </summary>
        private void DeleteMediaFiles(int MediaID)
        {
            //remove from thumbs folder
            GalleryMedia media = GalleryDataAccess.LoadSingleMediaWithInfo(MediaID, "");
            //Delete file
            if (media.MediaType != "YouTube")
            {
                string fileUrl = media.FileName;
                // For names containing ".img", everything from the first '?' onward is cut off
                // before the path is mapped.
                if (fileUrl.Contains(".img"))
                    fileUrl = fileUrl.Remove(fileUrl.IndexOf('?'));

                LanraVexNews.FileHelper.DeleteFile(Server.MapPath(fileUrl));
            }
            LanraVexNews.FileHelper.DeleteFile(Server.MapPath(media.ThumbUrl));

            //Remove from thumb folder
            if (this.IsArticleEditMode)
            {
                //get the size tmbs and delete all of them
                DirectoryInfo dirSizeTumbs = new DirectoryInfo(Server.MapPath(PortalSettings.HomeDirectory + "Thumbs/" + Article_EDITING.ArticleID + "/"));
                // Each subfolder of Thumbs/{ArticleID}/ holds thumbnails of one size.
                if (dirSizeTumbs.Exists)
                {
                    DirectoryInfo[] dirsSizeTumbs = dirSizeTumbs.GetDirectories();
                    foreach (DirectoryInfo mediaOnSpecSizeDir in dirsSizeTumbs)
                    {
                        // Matches files ending in "_" plus the thumbnail's file name; with a
                        // thumbnail named abc.jpg the pattern "*_abc.jpg" matches
                        // "200x150_abc.jpg".
                        FileInfo[] actualFilesToDel = mediaOnSpecSizeDir.GetFiles("*_" + System.IO.Path.GetFileName(NewsGalleryData.StripQuery(media.ThumbUrl)));
                        if (actualFilesToDel.Length > 0)
                        {
                            foreach (FileInfo actualFileToDel in actualFilesToDel)
                            {
                                LanraVexNews.FileHelper.DeleteFile(actualFileToDel.FullName);
                            }
                        }
                    }
                }

                //Delete top folder
                string GalleryMediaFolderPath = Server.MapPath(PortalSettings.HomeDirectory + "Thumbs/" + Article_EDITING.ArticleID + "/" + MediaID);
                // The media's own folder Thumbs/{ArticleID}/{MediaID} is deleted recursively, with
                // all of its contents.
                if (System.IO.Directory.Exists(GalleryMediaFolderPath))
                {
                    System.IO.Directory.Delete(GalleryMediaFolderPath, true);
                }
            }
        }
        protected void gvArticleMediaList_RowDeleted(object sender, GridViewDeletedEventArgs e)
        {
            // Marks in ViewState that the last grid change was a delete, under the key "INSERTED"
            // with the value "client".
            this.ViewState["INSERTED"] = "client";
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Counts the media in the gallery whose ID sits in curentActiveGalleryId, then checks
        /// images and videos separately against the permission limits. A null limit means no limit,
        /// so the upload panel is shown and the warning hidden.
        /// </summary>
        private void UpdateUploadLimitVisibility()
        {
            MediaCount mediaCount = GalleryDataAccess.GetNumberOfMediaInGallery(Convert.ToInt32(curentActiveGalleryId.Value));

            //images
            if (GetPermissions().ImageLimit != null)
            {
                // Upload stops at the limit, not above it: with ImageLimit 10 and 10 images the
                // panel is hidden and the warning shown.
                if (mediaCount.ImageCount >= GetPermissions().ImageLimit)
                {
                    pnlArticleGalleryImageUpload.Visible = false;
                    divYouCanNotUploadMoreImages.Visible = true;
                    lblYouCanNotUploadMoreImages.Text = string.Format(_("You can't upload more images than the maximum number of {0}"), GetPermissions().ImageLimit);
                }
                else
                {
                    pnlArticleGalleryImageUpload.Visible = true;
                    divYouCanNotUploadMoreImages.Visible = false;
                }
            }
            else
            {
                pnlArticleGalleryImageUpload.Visible = true;
                divYouCanNotUploadMoreImages.Visible = false;
            }

            //videos
            if (GetPermissions().VideoLimit != null)
            {
                // Same rule for videos: the add-video panel is hidden once VideoCount reaches
                // VideoLimit.
                if (mediaCount.VideoCount >= GetPermissions().VideoLimit)
                {
                    pnlArticleGalleryAddVideo.Visible = false;
                    divYouCanNotAddMoreVideos.Visible = true;
                    lblYouCanNotAddMoreVideos.Text = string.Format(_("You can't upload more videos than the maximum number of {0}"), GetPermissions().VideoLimit);
                }
                else
                {
                    pnlArticleGalleryAddVideo.Visible = true;
                    divYouCanNotAddMoreVideos.Visible = false;
                }
            }
            else
            {
                pnlArticleGalleryAddVideo.Visible = true;
                divYouCanNotAddMoreVideos.Visible = false;
            }

        }

        /// <summary>
        /// Builds a map from message keys to localized texts and returns it as JSON for the page to
        /// emit.
        /// </summary>
        protected string FineUploaderLocalizationJs()
        {
            Dictionary<string, string> fineUploaderLang = new Dictionary<string, string>();
            fineUploaderLang.Add("dragZone", _("Drop files here to upload"));
            fineUploaderLang.Add("failUpload", _("Upload failed"));
            fineUploaderLang.Add("backendUnknownError", _("Unknown error!"));

            // The {file} and {sizeLimit} placeholders stay literal in these texts; nothing here
            // fills them.
            fineUploaderLang.Add("maximumFileSize", _("{file} is too large, maximum file size is {sizeLimit}."));
            fineUploaderLang.Add("hasToBeTheSingle", _("File has to be the single, not mutiple"));
            fineUploaderLang.Add("emptyErrorMessage", _("{file} is empty, please select files again."));

            return LanraVexnews.JsonHelper.Serialize(fineUploaderLang);
        }
        #endregion

        #region Documents

        protected string GenerateDocumentToken(string documentId)
        {
            // Returns only the opening div tag, with an id of "document-" plus the ID, so the
            // markup that uses it must close the element.
            return "<div id=\"document-" + documentId + "\" class=\"Document\">";
        }

        protected string GetDocumentFilename(string fileName, string fileExtension)
        {
            // The name and extension are joined before zero-width spaces are inserted, so the
            // extension is treated the same way as the rest of the name.
            return StringHelpers.InsertZeroWidthSpaces(fileName + fileExtension);
        }

        protected string GetDocumentDownloadLink(string documentId, string fileName, string fileExtension)
        {
            // In edit mode this returns an opening anchor to Tools/GetDocument.aspx carrying
            // portal, module, article and document IDs, and the processed file name as FilePath.
            if (IsArticleEditMode)
            {
                return "<a href=\"" + _ControlPath + "Tools/GetDocument.aspx?PortalID=" + PortalId + "&ModuleId=" + ModuleId + "&ArticleID=" + Article_EDITING.ArticleID + "&DocEntryID=" + documentId + "&FilePath=" + GetDocumentFilename(fileName, fileExtension) + "\" target=\"_new\">";
            }
            else
            {
                int outInt;
                // Outside edit mode, a numeric ID yields a placeholder anchor with class "skip",
                // while any other ID yields just the plain file name with no tag. For example,
                // "42" gives the anchor and a non-numeric ID gives "report.pdf".
                if (int.TryParse(documentId, out outInt))
                {
                    return "<a href=\"#\" class=\"skip\">";
                }
                return fileName + fileExtension;
            }
        }

        protected string NumberOfDownloadsText(string numberOfDownloads)
        {
            // The localized "NumOfDownloads" resource is used as a format string, with the count
            // as {0}.
            return string.Format(_("NumOfDownloads"), numberOfDownloads.ToString());
        }

        protected string PrintAlreadyInUseClass(bool alreadyInUse)
        {
            // Returns the "Hidden" CSS class for documents already in use and an empty class
            // otherwise.
            if (!alreadyInUse)
            {
                return "";
            }
            return "Hidden";
        }

        protected string GetDocumentLocalization(string selectedLocales)
        {
            // A null or empty locale list is shown as the localized "AllLanguages" text; any other
            // value is returned unchanged.
            if (string.IsNullOrEmpty(selectedLocales) || selectedLocales == "")
            {
                return _("AllLanguages");
            }
            else
            {
                return selectedLocales;
            }
        }

        protected string GetDocumentPermissions(string selectedRolePermissions, string selectedRolePermissionsText)
        {
            // Chooses the display text in this order: no role IDs gives "AllLangAppropriate", IDs
            // with ready text return that text, and IDs without text build it from the role list.
            if (string.IsNullOrEmpty(selectedRolePermissions))
            {
                return _("AllLangAppropriate");
            }
            else if (string.IsNullOrEmpty(selectedRolePermissionsText))
            {
                // IDs are split on commas with empty entries dropped; matching role names are
                // joined with ";" in the order GetRoleItems returns them. For example, "3,7" with
                // roles 3 Admins and 7 Editors gives "Admins;Editors" once the trailing ";" is
                // removed.
                string[] arrRolePermissions = selectedRolePermissions.Split((",").ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                foreach (ListItem li in GetRoleItems(true))
                {
                    if (arrRolePermissions.Contains(li.Value))
                        selectedRolePermissionsText += li.Text + ";";
                }
                if (selectedRolePermissionsText.Length > 0)
                {
                    selectedRolePermissionsText = selectedRolePermissionsText.Remove(selectedRolePermissionsText.Length - 1, 1);
                }
            }

            return selectedRolePermissionsText;
        }

        protected void btnDocUpload_Click(Object sender, EventArgs e)
        {
            // Without document upload permission the click does nothing. When a document limit is
            // set, SetupDocumentControlsForCountLimit must return true, or the upload stops before
            // any file is touched.
            if (GetPermissions().DocumentUpload)
            {
                if (GetPermissions().DocumentLimit != null)
                {
                    if (!SetupDocumentControlsForCountLimit())
                        return;
                }
                lblDocUploadmessage.Text = "";
                // The message label starts empty, styled as a warning and visible, so each branch
                // below only has to set its text.
                lblDocUploadmessage.CssClass = "Warning";
                lblDocUploadmessage.Visible = true;

                if (fuDocFileUpload.HasFile)
                {
                    // Spaces are removed from the client file name, and the extension is
                    // lowercased so the .aspx, .php and .asp checks are case-insensitive.
                    string fileName = fuDocFileUpload.FileName.Replace(" ", "");//Replace spaces
                    string fileExtension = Path.GetExtension(fileName).ToLower();
                    if (fileExtension != ".aspx" && fileExtension != ".php" && fileExtension != ".asp")
                    {

                        //build filepath
                        string articleDocumentsDirPath = null;
                        // Existing articles store documents in a folder named by article ID; new
                        // articles use the hidden GUID value, and Path.GetFileName keeps only its
                        // last path segment.
                        if (IsArticleEditMode)
                            articleDocumentsDirPath = PortalSettings.HomeDirectoryMapPath + "NewsArticleDocuments/" + Article_EDITING.ArticleID + "/";
                        else
                            articleDocumentsDirPath = PortalSettings.HomeDirectoryMapPath + "NewsArticleDocuments/" + Path.GetFileName(hfGUID.Value) + "/";

                        if (!Directory.Exists(articleDocumentsDirPath))
                            Directory.CreateDirectory(articleDocumentsDirPath);

                        var attachmentFileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(fileName);
                        int copyNumber = 0;
                        // Stored names get ".resources" appended. On a clash a counter goes before
                        // the extension: if "report.pdf.resources" exists, "report0.pdf.resources"
                        // is tried, then "report1.pdf.resources", and so on.
                        var attachmentFileName = attachmentFileNameWithoutExt + fileExtension + ".resources";

                        while (File.Exists(articleDocumentsDirPath + attachmentFileName))
                        {
                            attachmentFileName = attachmentFileNameWithoutExt + copyNumber.ToString() +
                                                 fileExtension + ".resources";
                            copyNumber++;
                        }

                        try
                        {
                            fuDocFileUpload.SaveAs(articleDocumentsDirPath + attachmentFileName);
                        }
                        catch (Exception ex) { }

                        // Passes both the cleaned client name and the stored name on disk;
                        // SaveUploadedDocument runs after the save attempt whether or not the save
                        // threw.
                        SaveUploadedDocument(fileName, attachmentFileName, lblDocUploadmessage, false);
                    }
                    else
                    {
                        lblDocUploadmessage.Text = _("InvalidFile");
                    }
                }
                else
                {
                    lblDocUploadmessage.Text = _("SelectFile");
                }
            }
        }

        protected void lbAddExistingDocument_Click(Object sender, EventArgs e)
        {
            try
            {
                if (GetPermissions().DocumentUpload)
                {
                    lblAddDocumentInfo.Visible = true;
                    int existingDocId;
                    // A non-numeric ID stops here with a message.
                    if (!int.TryParse(tbxExistingDocumentID.Text, out existingDocId))
                    {
                        lblAddDocumentInfo.Text = _("Doc_Id_Is_Not_Valid");
                        return;
                    }

                    if (IsArticleEditMode)
                    {
                        // For a revision the document is only added to the revision's list;
                        // otherwise the controller inserts the link and returns a code. Codes 1, 2
                        // and 3 are reported as errors, and any other value means success and
                        // clears the label's CSS class.
                        if (IS_ARTICLE_REVISION)
                        {
                            ArticleRevisionsController.AddDocumentToRevisionList(RevisionHistoryEntryID, existingDocId, Article_EDITING.ArticleID, true);
                        }
                        else
                        {
                            switch (Documents.DocumentController.InsertArticleDocumentItem(Article_EDITING.ArticleID, existingDocId))
                            {
                                case 1:
                                    lblAddDocumentInfo.Text = _("DOC_ID_ASSIGNED_TO_DIFFERENT_ARTICLE");
                                    break;
                                case 2:
                                    lblAddDocumentInfo.Text = _("DOC_ID_ALREADY_ADDED_IN_THIS_ARTICLE");
                                    break;
                                case 3:
                                    lblAddDocumentInfo.Text = _("DOC_ID_NOT_EXIST");
                                    break;
                                default:
                                    lblAddDocumentInfo.CssClass = "";
                                    lblAddDocumentInfo.Text = _("DOC_ID_ADDED_SUCCESSFULLY");
                                    break;
                            }
                        }
                        // After either edit-mode path the inputs are cleared, the grid is rebound
                        // from the article, and the document limit is reapplied when one is set.
                        tbxDocumentText.Text = "";
                        tbxExistingDocumentID.Text = "";
                        BindArticleDocuments(Article_EDITING.ArticleID);
                        if (GetPermissions().DocumentLimit != null)
                            SetupDocumentControlsForCountLimit();
                    }
                    else
                    {
                        var existingDoc = EvriRen.Modules.LanraVexNews.Documents.DocumentDataDB.GetDocument(existingDocId);
                        // Outside edit mode an unknown ID does nothing and shows no message; a
                        // known document is copied into the temporary list and marked as in use by
                        // another article.
                        if (existingDoc != null)
                        {
                            var listDocs = GetDocumentTemps();
                            var newDoc = new Documents.DocumentTemp();
                            newDoc.DocEntryID = existingDoc.DocumentID.ToString();
                            newDoc.TitleAsFilename = false;
                            newDoc.Title = existingDoc.Title;
                            newDoc.FilePath = existingDoc.FilePath;
                            newDoc.FileName = existingDoc.FileName;
                            newDoc.FileExtension = existingDoc.FileExtension;
                            newDoc.DateUploaded = existingDoc.DateUploaded;
                            newDoc.FileSize = existingDoc.FileSize;
                            newDoc.SelectedLocales = "";
                            newDoc.InUseByOther = true;
                            newDoc.DisplayName = this.UserInfo.DisplayName;
                            newDoc.NumberOfDownloads = existingDoc.NumberOfDownloads;
                            newDoc.Target = (byte)existingDoc.Target;
                            // Casting Position to int? makes Max return null on an empty list
                            // instead of throwing, so the first document gets position 1 and later
                            // ones get the highest position plus 1.
                            newDoc.Position = (listDocs.Max(o => (int?)o.Position) ?? 0) + 1;
                            lblDocUploadmessage.Text = _("AddedTemp");
                            listDocs.Add(newDoc);

                            tbxDocumentText.Text = "";
                            tbxExistingDocumentID.Text = "";

                            gvArticleDocuments.DataSource = listDocs;
                            gvArticleDocuments.DataBind();

                            // The grid is bound to the list first, and then the list is stored
                            // back through SetDocumentTemps so the added document is kept for the
                            // next postback.
                            SetDocumentTemps(listDocs);
                            if (GetPermissions().DocumentLimit != null)
                                ApplyDocumentLimit(listDocs);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex, "lbAddExistingDocument_Click");
                lblAddDocumentInfo.Text = _("ProblemWithDocId");
            }
        }

        /// <summary>
        /// Binds the document grid either from the revision's stored JSON or, outside revision
        /// mode, from the controller for the given article ID.
        /// </summary>
        private void BindArticleDocuments(int ArticleId)
        {
            if (IS_ARTICLE_REVISION)
            {
                string documentsJson = ArticleRevisionsController.SelectDocumetsRevisions(RevisionHistoryEntryID);
                List<Documents.DocumentTempRevision> listDocsRev = LanraVexnews.JsonHelper.Deserialize<List<Documents.DocumentTempRevision>>(documentsJson);

                // When the JSON does not deserialize, the revision's document data is written
                // again and read back once; there is no further retry.
                if (listDocsRev == null)
                {
                    //Serialize galleries again beacuse of the unkonw error
                    UpdateArticleDocumentDataRevision();
                    documentsJson = ArticleRevisionsController.SelectDocumetsRevisions(RevisionHistoryEntryID);
                    listDocsRev = LanraVexnews.JsonHelper.Deserialize<List<Documents.DocumentTempRevision>>(documentsJson);
                }

                //order by position
                if (listDocsRev != null)
                    listDocsRev = listDocsRev.OrderBy(o => o.DocumentTemp.Position).ToList();

                List<Documents.DocumentTemp> listDocs = new List<Documents.DocumentTemp>();
                if (listDocsRev != null)
                {
                    foreach (Documents.DocumentTempRevision dtr in listDocsRev)
                    {
                        if (!dtr.Deleted)
                        {
                            listDocs.Add(dtr.DocumentTemp);
                        }
                    }
                    // The grid is rebound only when the revision list was read; otherwise it keeps
                    // whatever it showed before.
                    gvArticleDocuments.DataSource = listDocs;
                    gvArticleDocuments.DataBind();
                }
            }
            else
            {
                gvArticleDocuments.DataSource = Documents.DocumentController.GetArticleDocumentsForEdit(ArticleId); ;
                gvArticleDocuments.DataBind();
            }
        }

        #endregion
    }
}
