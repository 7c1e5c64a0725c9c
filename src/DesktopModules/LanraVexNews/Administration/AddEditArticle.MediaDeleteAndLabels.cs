/*
 * Handles gallery media deletion, removal of the main article image, two list settings for the
 * media grids, and filling localized label text. When a gallery row is deleted, the stored file
 * path is looked up by the row key, any query string is cut off, and the picture plus its derived
 * thumbnail paths are deleted from disk. An exception is logged and cancels that row delete.
 * Removing the main image resets controls, view state and hidden fields, then runs the
 * details-image removal handler. The two localization methods read strings and column headers from
 * LocalResourceFile through `_` and helper classes.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Threading;

using EvriRen.Modules.LanraVexnews;
using EvriRen.Modules.LanraVexnews.Library;

using Thread = System.Threading.Thread;


namespace EvriRen.Modules.LanraVexNews.Administration {
    public partial class AddEditArticle : AdminModuleBase {
      
        /// <summary>
        /// Runs before the grid performs the delete. Setting e.Cancel in the catch stops the row
        /// removal whenever any lookup or file deletion throws, so the grid delete goes ahead only
        /// after the file steps finish without an exception.
        /// </summary>
        protected void gvGalleryMediaList_RowDeleting(object sender, GridViewDeleteEventArgs e) {
            try {
                if (IsArticleEditMode) {
                    // The first data key of the row is converted to an int and used to fetch the
                    // stored path. A null path makes the Contains call below throw, which lands in
                    // the catch and cancels the delete.
                    string fileName = EvriRen.Modules.LanraVexNews.DataAccess.SelectFileName(Convert.ToInt32(e.Keys[0].ToString()));
                    // Cuts the path at the first '?', so "/img/a.jpg?w=100" becomes "/img/a.jpg".
                    if (fileName.Contains("?"))
                        fileName = fileName.Remove(fileName.IndexOf('?'));//delete resize parameters

                    //find thumb name
                    int nameStart = fileName.LastIndexOf('/') + 1;
                    // For "/img/a.jpg", LastIndexOf('/') is 4 and nameStart is 5, so thumbName
                    // becomes "/img/thumbs/a.jpg". A path with no '/' gives nameStart 0 and
                    // "thumbs/a.jpg".
                    string thumbName = fileName.Insert(nameStart, "thumbs/");
                    //find picture name
                    string pictName = fileName.Substring(nameStart);
                    // Both pictName and galleryThumbName begin as the bare file name, for example
                    // "a.jpg". They are rebuilt into full paths next.
                    string galleryThumbName = fileName.Substring(nameStart);

                    // Builds the picture and thumbnail paths under the portal home directory's
                    // contentimages/{ArticleID}/gallery folder. Edit mode therefore targets four
                    // files: the stored path, its thumbs sibling, and the two copies in the
                    // article gallery folders.
                    pictName = PortalSettings.HomeDirectory + "contentimages/" + Article_EDITING.ArticleID + "/gallery/" + pictName;
                    galleryThumbName = PortalSettings.HomeDirectory + "contentimages/" + Article_EDITING.ArticleID + "/gallery/thumbs/" + galleryThumbName;

                    LanraVexNews.FileHelper.DeleteFile(Server.MapPath(fileName));//delete picture
                    // A stored path with a doubled slash before the name, such as "/img//a.jpg",
                    // turns into "/img//thumbs/a.jpg" after the insert. This replace collapses it
                    // to "/img/thumbs/a.jpg" before MapPath.
                    if (thumbName.Contains("//thumbs/")) {
                        thumbName = thumbName.Replace("//thumbs/", "/thumbs/");
                    }

                    LanraVexNews.FileHelper.DeleteFile(Server.MapPath(thumbName));
                    EvriRen.Modules.LanraVexNews.FileHelper.DeleteFile(Server.MapPath(pictName));
                    EvriRen.Modules.LanraVexNews.FileHelper.DeleteFile(Server.MapPath(galleryThumbName));

                }
                else {
                    // Outside edit mode, only the stored file and its thumbs sibling are deleted.
                    // The article gallery folder paths are not built here.
                    string fileName = EvriRen.Modules.LanraVexNews.DataAccess.SelectFileName(Convert.ToInt32(e.Keys[0].ToString()));

                    if (fileName.Contains("?"))
                        fileName = fileName.Remove(fileName.IndexOf('?'));//delete resize parameters

                    // The picture is deleted before the thumb path is computed. That order is
                    // harmless, because the thumb path is derived only from the string.
                    EvriRen.Modules.LanraVexNews.FileHelper.DeleteFile(Server.MapPath(fileName));

                    // The thumb path is derived with the same insert rule as in edit mode:
                    // "thumbs/" goes right after the last '/'.
                    string thumbName = fileName.Insert(fileName.LastIndexOf('/') + 1, "thumbs/");

                    if (thumbName.Contains("//thumbs/")) {
                        thumbName = thumbName.Replace("//thumbs/", "/thumbs/");
                    }
                    EvriRen.Modules.LanraVexNews.FileHelper.DeleteFile(Server.MapPath(thumbName));
                }
            }
            catch (Exception ex) {
                // The method name is passed so the log shows which handler failed.
                LogError(ex, "gvGalleryMediaList_RowDeleting");
                e.Cancel = true;
            }        
        }

        /// <summary>
        /// Clears every trace of the main article image on the form: checkboxes, the preview, view
        /// state entries and the hidden picture IDs. The IDs are set to "0" and hfImageChanged to
        /// "true".
        /// </summary>
        protected void btnRemoveArticleImage_Click(object sender, EventArgs e) {
            cbShowMainArticleImage.Checked = false;
            cbShowMainArticleImageList.Checked = false;
            pnlArticleImage.Visible = false;
            imgArticleImage.ImageUrl = "";
            ViewState[CST_IMAGE] = "";
            ViewState["ArticleImageUrlRelative"] = "";
            imgDetailsArticleImage.ImageUrl = "";
            hfImageChanged.Value = "true"; // removed
            hfMainArticlePictureID.Value = "0";
            hfDetailsArticlePictureID.Value = "0";
            // Switches the show-main-image text to its no-image state.
            SetShowMainImageLocalization(false);

            divAddDetailsImageMessage.Visible = true;
            cbAddDetailsImage.Checked = false;
            divRemoveDetailsImage.Visible = false;

            // Also clears the details image by calling its click handler directly with null sender
            // and args. That handler must therefore not rely on its parameters.
            lbRemoveDetailsImage_Click(null, null);

        }

        protected void ddlArticleViewNumberOfItems_SelectedIndexChanged(object sender, EventArgs e) {
            // The selected value is parsed as the page size. A non-numeric value makes
            // Convert.ToInt32 throw a FormatException.
            gvArticleMediaList.PageSize = Convert.ToInt32(ddlArticleViewNumberOfItems.SelectedValue);
        }

        protected void ddlGalleryOrderBy_SelectedIndexChanged(object sender, EventArgs e) {
            // bool.ToString yields "True" when the order is "Description" and "False" otherwise.
            // Each data source receives the flag by parameter position (1 and 4), so reordering
            // their select parameters changes which one gets it.
            odsArticleImages.SelectParameters[1].DefaultValue = ((ddlGalleryOrderBy.SelectedValue == "Description") ? true : false).ToString();
            odsSharedImages.SelectParameters[4].DefaultValue = ((ddlGalleryOrderBy.SelectedValue == "Description") ? true : false).ToString();
            // Only gvArticleMediaList is rebound here. The shared images source picks up its new
            // default on its next data bind.
            gvArticleMediaList.DataBind();
        }

        #region Language Settings

        /// <summary>
        /// Assigns resource strings to page members and control attributes. The video placeholders
        /// near the end read EnterVideoURL, so they must stay after it is assigned.
        /// </summary>
        private void LocalizeLabels() {


            #region Images and Photo Upload
            ImagesNotUploaded = _("Skins.ImageNotUploaded");
            Searchforlocation = _("SearchForLocation");
            #endregion

            #region AddEditArticle 
            // The heading text is picked by mode: "EditArticle" when editing an existing article,
            // "AddArticle" otherwise.
            EditArticleTitle = (IsArticleEditMode) ? _("EditArticle") : _("AddArticle");
            SEOsettings = _("SEOsettings");
            this.Categories = _("Categories");
            Articledetailtype = _("ArticleDetailType");
            ADDEXISTINGTAGS = _("ADDEXISTINGTAGS");


            Width = _("Width");
            Height = _("Height");
            Position = _("Position");
            Leftclear = _("Leftclear");
            Leftwrap = _("Leftwrap");
            Rightwrap = _("Rightwrap");
            Proportional = _("Proportional");
            Croptosize = _("Croptosize");
            Onclickaction = _("Onclickaction");
            Sizing = _("Sizing");


            Openiteminlightbox = _("Openiteminlightbox");
            RedirecttosetURL = _("RedirecttosetURL");
            None = _("None");


            Showtitle = _("Showtitle");
            Showdescription = _("Showdescription");
            Showastandardtextlink = _("Showastandardtextlink");
            Linktext = _("Linktext");
            Note = _("Note");
            Mainarticlemap = _("Mainarticlemap");
            Generatetoken = _("Generatetoken");
            Showtitle = _("Showtitle");

            Generalsettings = _("Generalsettings");
            Maptype = _("Maptype");

            Latitude = _("Latitude");
            Longitude = _("Longitude");
            Zoom = _("Zoom");

            WidthMap = _("WidthMap");
            HeightMap = _("HeightMap");

            Enablescrollwheelzoom = _("Enablescrollwheelzoom");
            Addmarker = _("Addmarker");
            Mapmarkers = _("Mapmarkers");
            Delete = _("Delete");

            CopyAndPasteToken = _("CopyAndPasteToken");
            // Both CopyAndPasteToken and CopyAndPaste receive the same resource key.
            CopyAndPaste = _("CopyAndPasteToken");
            Itemtokensettings = _("Itemtokensettings");

            Backtoediting = _("Backtoediting");
            Addmap = _("Addmap");
            Mainarticlemapisnotset = _("Mainarticlemapisnotset");
            Remove = _("Remove");
            Mainarticlemapisset = _("Mainarticlemapisset");
            Mapeditor = _("Mapeditor");
            Mainarticleimage = _("Mainarticleimage");
            ThisImage = _("ThisImage");
            AddDetailsImage = _("AddDetailsImage");
            ArticleDetailsImage = _("ArticleDetailsImage");
            SelectArticleDetailsImage = _("SelectArticleDetailsImage");
            ThisDetailsImage = _("ThisDetailsImage");

            Galleriesincluded = _("Galleriesincluded");
            StartUpload = _("StartUpload");
            Thegalleryisempty = _("Thegalleryisempty");

            GalleryPanel = _("GalleryPanel");
            galleryPanelTooltip = _("galleryPanelTooltip");

            NotWithArticle = _("NotWithArticle");
            GalleryWithArticle = _("GalleryWithArticle");

            Action = _("Action");
            Title = _("Title");
            Description = _("Description");
            Show = _("Show");
            Media = _("Media");
            Customtoken = _("Customtoken");


            DOCUMENTSincluded = _("DOCUMENTSincluded");
            documentsIncludedTooltip = _("documentsIncludedTooltip");
            EnterVideoURL = _("EnterVideoURL");
            ResetarticleURL = _("ResetarticleURL");

            AllTags = _("AllTags");
            AdvancedSettings = _("AdvancedSettings");
            advancedSettingsTooltip = _("advancedSettingsTooltip");
            Savelocalization = _("Savelocalization");
            Close = _("Close");
            Defaultportallanguage = _("Defaultportallanguage");


            Permissionsperarticleoverride = _("Permissionsperarticleoverride");
            Social = _("Social");
            Security = _("Security");

            DeleteArticleConfirm = _("DeleteArticleConfirm");
            Previousversionsaved = _("Previousversionsaved");
            History = _("History");

            // Filled only when empty, so a value assigned before this call is kept.
            if (string.IsNullOrEmpty(Youdonothavepermision)) {
                Youdonothavepermision = _("Youdonothavepermision");
            }

            Customizegalleryitemtoken = _("Customizegalleryitemtoken");

            //HTML COntrols
            Addasarticlemap = _("Addasarticlemap");
            // AddGoogleMapslocation reuses the "Addasarticlemap" resource string.
            AddGoogleMapslocation = _("Addasarticlemap");
            Edit = _("Edit");
            Addmapmarker = _("Addmapmarker");
            Centeronmap = _("Centeronmap");
            Atitleisrequired = _("Atitleisrequired");
            HTMoptional = _("HTMoptional");
            Confirm = _("Confirm");
            Cancel = _("Cancel");
            Post = _("Post");
            Articleto = _("Articleto");
            UploadComplete = _("UploadComplete");
            ResetarticleURL = _("ResetarticleURL");

            Summary = _("Summary");

            tbTokenList.Text = _("TokenList");
            Timezone = _("Timezone");

            //Tooltips
            lbArticleGalleryImages.ToolTip = _("articleGalleryImagesTooltip");
            // The custom gallery tooltip uses the same key as the shared gallery tooltip.
            lbSharedArticleGalleryImages.ToolTip = _("sharedArticleGalleryImagesTooltip");
            lbCustomGallery.ToolTip = _("sharedArticleGalleryImagesTooltip");
            btnCancel.ToolTip = _("cancelButtonTooltip");
            lbDeleteArticle.ToolTip = _("deleteArticleTooltip");
            btnUpdateAndView.ToolTip = _("updateAndViewArticleTooltip");
            btnUpdateClose.ToolTip = _("updateAndCloseFormTooltip");
            btnUpdateArticle.ToolTip = _("updateArticleTooltip");
            btnDocUpload.ToolTip = _("uploadDoc");
            lbLocalizeContent.ToolTip = _("localizeContentTooltip");
            ImgeTitleDescriptionSettings = _("imageTitleDescriptionTooltip");
            lbCLCopyDefaults.ToolTip = _("contentLocalizationCopyDefaultsTooltip");
            btnDeleteLocalization.ToolTip = _("deleteLocalizationTooltip");
            Deletethisdocument = _("deleteDocumentTooltip");
            Editthisdocument = _("editDocumentTooltip");
            Deletethislink = _("deleteLinkTooltip");
            Editthislink = _("editLinkTooltip");
            Links = _("Links");
            linksTooltip = _("linksTooltip");
            Add = _("Add");
            Searchdocuments = _("Searchdocuments");
            Documentid = _("Documentid");
            Viewsettings = _("Viewsettings");
            Closesettings = _("Closesettings");
            isArticleEventTooltip = _("isArticleEventTooltip");
            AddTag = _("AddTags");

            #endregion

            //video
            tbEmbedVideoURL.Attributes.Add("placeholder", EnterVideoURL);
            // The three video URL boxes get the same localized placeholder attribute.
            tbSharedEmbedVideoURL.Attributes.Add("placeholder", EnterVideoURL);
            tbCustomEmbedVideoURL.Attributes.Add("placeholder", EnterVideoURL);

            #region Recurring Events

            // Localizes the item texts of the weekly recurrence checkbox list from the same
            // resource file.
            LocalizeCheckListBox(cblWeeklyRecurringEvent, LocalResourceFile);
            RecurringEventsCopyContent = _("WeeklyRecurringEventCopySettings");
            RecurringEventsDeleteContent = _("DeleteRecurringEventsConfirmation");

            #endregion

            #region Service Item

            TextEditorInfoMaxChar = _("TextEditorInfoMaxChar");

            #endregion

            #region Review Item


            // Each review text and its help text is loaded only when still empty, so values set
            // before this call take precedence.
            if (string.IsNullOrEmpty(ApproveText)) {
                ApproveText = _("Review.Approve");
            }
            if (string.IsNullOrEmpty(RejectText)) {
                RejectText = _("Review.Reject");
            }
            if (string.IsNullOrEmpty(ApproveHelpText)) {
                ApproveHelpText = _("Review.Approve_Help");
            }
            if (string.IsNullOrEmpty(RejectHelpText)) {
                RejectHelpText = _("Review.Reject_Help");
            }
            #endregion
        }

        /// <summary>
        /// Localizes the column headers of the document, media, permission, link and recurring
        /// event grids from LocalResourceFile.
        /// </summary>
        private void LocalizeDataControlHeaderText() {
            GridViewHelper.LocalizeHeaderColumns(gvArticleDocuments, LocalResourceFile);
            GridViewHelper.LocalizeHeaderColumns(gvRecurringEventDocuments, LocalResourceFile);

            GridViewHelper.LocalizeHeaderColumns(gvArticleMediaList, LocalResourceFile);

            GridViewHelper.LocalizeHeaderColumns(gvRolePremissions, LocalResourceFile);
            GridViewHelper.LocalizeHeaderColumns(gvUserPermissions, LocalResourceFile);
            GridViewHelper.LocalizeHeaderColumns(gvPermissionDefault, LocalResourceFile);

            GridViewHelper.LocalizeHeaderColumns(gvArticleLinks, LocalResourceFile);
            GridViewHelper.LocalizeHeaderColumns(gvRecurringEvents, LocalResourceFile);

        }

        #endregion
    }
}
