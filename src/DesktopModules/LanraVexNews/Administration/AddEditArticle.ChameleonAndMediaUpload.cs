/*
 * Handles the Chameleon gallery settings and the attaching of gallery media to an article on the
 * article editor page. Choosing a theme reads that theme's skin.xml to fill a styling list.
 * Switching between fixed and responsive layout resets the width and height controls and reloads
 * the layout file names. The embed-video handlers add a video through GalleryDataAccess and then
 * call galleryUploadComplete_Click, which rebinds the media grid and may take its first row as the
 * main article image. SetArticleImageFromMedia copies and resizes the chosen media, then updates
 * the image controls, hidden fields and ViewState keys that the rest of the page reads back.
 */
using System;
using System.IO;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;

using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexnews.Library;
using Localization = DotNetNuke.Services.Localization.Localization;

using EvriRen.Modules.LanraVexNews.GalleryIntegration.Common;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        #region Chameleon gallery

        /// <summary>
        /// Event handler for the Chameleon tab selecting a gallery Theme index change
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The Eventargs</param>
        protected void ddlChameleonGalleryThemeSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Collects one name/source pair per matching skin.xml node; if no node qualifies, the
            // styling list is still cleared, bound empty and enabled.
            List<ListItem> styleTypes = new List<ListItem>();
            // The path is built from the control path, the themes folder and the selected theme
            // value; if that file is missing, the else branch disables the styling list.
            string fileName = Server.MapPath(_ControlPath + Resources.ChameleonThemesFolder + ddlChameleonGalleryThemeSelect.SelectedValue + "/skin.xml");
            if (File.Exists(fileName))
            {
                XmlDocument objDom = new XmlDocument();
                objDom.Load(fileName);
                // The XPath comes from Resources; a malformed skin.xml makes Load throw, and
                // nothing here catches it.
                XmlNodeList objslidernodes = objDom.SelectNodes(Resources.SettingsSelNode);

                if (objslidernodes.Count > 0)
                {
                    foreach (XmlNode objslidernode in objslidernodes)
                    {
                        // Nodes lacking either attribute are skipped, so no blank entries reach
                        // the list.
                        if (objslidernode.Attributes[Literals.SrcFormat] != null && objslidernode.Attributes["name"] != null)
                        {
                            // The name attribute becomes the shown text and the source attribute
                            // becomes the submitted value.
                            styleTypes.Add(new ListItem(objslidernode.Attributes["name"].Value, objslidernode.Attributes[Literals.SrcFormat].Value));
                        }
                    }
                }
                // Clearing first ensures no styles of the previously selected theme remain after
                // the rebind.
                ddlChameleonGalleryThemeSelectStyling.Items.Clear();
                ddlChameleonGalleryThemeSelectStyling.DataSource = styleTypes;
                ddlChameleonGalleryThemeSelectStyling.DataTextField = Literals.Text;
                ddlChameleonGalleryThemeSelectStyling.DataValueField = Literals.Value;
                ddlChameleonGalleryThemeSelectStyling.DataBind();
                ddlChameleonGalleryThemeSelectStyling.Enabled = true;
            }
            else
            {
                // Without a skin.xml no style can be chosen, so the list is emptied and disabled.
                ddlChameleonGalleryThemeSelectStyling.Items.Clear();
                ddlChameleonGalleryThemeSelectStyling.Enabled = false;
            }

            // Programmatic callers pass a null sender and leave the panel style alone; a user
            // change forces the gallery settings panel to show after the postback.
            if (sender != null)//the selected index changed was called through the user
                pnlGallerySettings.Attributes.Add(Literals.Style, Resources.DisplayBlock);
        }

        #region Find layout XMLs

        /// <summary>
        /// Method for loading the XML files
        /// </summary>
        private void LoadChameleonLayouts()
        {
            // If the skin folder does not exist, the layout list is neither cleared nor refilled
            // and keeps its earlier items.
            DirectoryInfo dir = new DirectoryInfo(Server.MapPath(_ControlPath + Resources.TemplateSkinPath));
            if (dir.Exists)
            {
                FileInfo[] fiArray = dir.GetFiles(Resources.TemplateSkinWildCard);
                ddlChameleonLayout.Items.Clear();
                // Fixed lists only file names without the responsive marker, and any other
                // selection lists only names with it; the file name is lowercased before the
                // check, the marker is not.
                if (rblFixedResponsiveLayoutTypeSelect.SelectedValue == Literals.FixedString)
                {
                    foreach (FileInfo info in fiArray)
                    {
                        if (!info.Name.ToLower().Contains(Literals.ResponsiveString))
                            ddlChameleonLayout.Items.Add(new ListItem(info.Name, info.Name));
                    }
                }
                else
                {
                    foreach (FileInfo info in fiArray)
                    {
                        if (info.Name.ToLower().Contains(Literals.ResponsiveString))
                            ddlChameleonLayout.Items.Add(new ListItem(info.Name, info.Name));
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Gallery & media upload

        #region Event handlers

        #region General embed methods
        /// <summary>
        /// Event handler for the gallery embed video click
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The Eventargs</param>
        protected void lbAddEmedVideoToGallery_Click(object sender, EventArgs e)
        {
            // The URL box is cleared only when the add succeeded, so an invalid gallery id leaves
            // the text for another try.
            if (TryAddEmbedVideoToGallery(hfGalID.Value, tbEmbedVideoURL.Text))
                tbEmbedVideoURL.Text = "";
        }


        /// <summary>
        /// Event handler for the gallery embed video click
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The Eventargs</param>
        protected void lbSharedAddEmedVideoToGallery_Click(object sender, EventArgs e)
        {
            // Same flow for the shared gallery tab, whose gallery id sits in a hidden field.
            if (TryAddEmbedVideoToGallery(hfSharedGalID.Value, tbSharedEmbedVideoURL.Text))
                tbSharedEmbedVideoURL.Text = "";
        }

        /// <summary>
        /// Event handler for the gallery embed video click
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The Eventargs</param>
        protected void lbCustomAddEmedVideoToGallery_Click(object sender, EventArgs e)
        {
            // The custom tab takes the gallery id from the gallery dropdown's selected value.
            if (TryAddEmbedVideoToGallery(ddlGaleries.SelectedValue, tbCustomEmbedVideoURL.Text))
                tbCustomEmbedVideoURL.Text = "";
        }

        /// <summary>
        /// Method fo the event handler
        /// </summary>
        /// <param name="galID">The galleryitem id</param>
        /// <param name="url">The url of the video</param>
        /// <returns>True if ok</returns>
        private bool TryAddEmbedVideoToGallery(string galID, string url)
        {
            int id;
            // Non-numeric, zero and negative ids are rejected; the URL itself is passed on
            // unchecked.
            if (int.TryParse(galID, out id) && id > 0)
            {
                GalleryDataAccess.AddEmbedVideoToGallery(PortalSettings, PortalId, ModuleId, UserId, url, id, RevisionHistoryEntryID);
                // Calling the upload-complete handler with null arguments rebinds the grid and
                // runs the same main-image and limit logic as after a file upload.
                galleryUploadComplete_Click(null, null);
                return true;
            }
            return false;
        }

        #endregion

        #region General uploadmedia methods
        /// <summary>
        /// Event handler for clicking the show mdeia button
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The Eventargs</param>
        protected void btnGIShowMedia_Click(object sender, EventArgs e)
        {
            // SelectedIndex -1 means no gallery is chosen, and the media panel then keeps its
            // current visibility.
            if (ddlGaleries.SelectedIndex != -1)
            {
                pnlGalleryMediaUpload.Visible = true;
                // The first select parameter of the object data source carries the gallery id, so
                // the grid lists only that gallery's media.
                odsArticleImages.SelectParameters[0].DefaultValue = ddlGaleries.SelectedValue;
                gvArticleMediaList.DataSourceID = odsArticleImages.ID;
                gvArticleMediaList.DataBind();
            }
        }

        /// <summary>
        /// Event handler for uploadcomplete
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">the event args</param>
        protected void galleryUploadComplete_Click(object sender, EventArgs e)
        {
            // Rebinding first makes Rows.Count and DataKeys below reflect the media just added.
            gvArticleMediaList.DataBind();
            // The automatic image and gallery setup runs only while the ViewState sendtwitter
            // value equals Literals.True.
            if (ViewState[Literals.sendtwitter] as string == Literals.True)
            {
                // It runs when no count has been recorded yet (null, empty or Zero), or on every
                // call for a new article; for example, in edit mode with FilesUploaded holding
                // "3", it is skipped.
                if (ViewState["FilesUploaded"] as string == Literals.Zero || string.IsNullOrEmpty(ViewState["FilesUploaded"] as string) || !IsArticleEditMode)
                {
                    if (gvArticleMediaList.Rows.Count != 0)
                    {
                        // Recording the row count makes the edit-mode check above fail on later
                        // calls once media exists.
                        ViewState["FilesUploaded"] = gvArticleMediaList.Rows.Count.ToString();
                        if (GetModuleSettings().AutomaticallySetMainArticleImage)
                        {
                            if (!(IsArticleEditMode && GetShowMainImageLocalization())) //the main image needs to be set only once 
                            {
                                int id = 0;
                                // DataKeys[0] is the first row of the grid's current page; if its
                                // key does not parse as an int, no image is set.
                                if (int.TryParse(gvArticleMediaList.DataKeys[0].Value.ToString(), out id))
                                    SetArticleImageFromMedia(id, false);
                            }
                        }
                        // The gallery display toggle follows the module setting each time this
                        // block runs.
                        ToggleDisplayGallery(GetModuleSettings().AutomaticallyDisplayGalleryInArticle);
                    }
                }
            }

            //Check if we have limits present
            if (GetPermissions().ImageLimit.HasValue || GetPermissions().VideoLimit.HasValue)
            {
                // The upload limit visibility is recalculated only when the permissions carry an
                // image or a video limit.
                UpdateUploadLimitVisibility();
            }
        }
        #endregion
        #endregion
        #region General methods

        /// <summary>
        /// Event handler for switching between the fixed and the responsive layout
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The event args</param>
        protected void rblFixedResponsiveLayoutTypeSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Fixed layout resets the width to its fixed default and hides and disables the width
            // validator. It forces the height type to Zero and reruns that handler with a null
            // sender so the dependent controls update.
            if (rblFixedResponsiveLayoutTypeSelect.SelectedValue == Literals.FixedString)
            {
                tbxGalleryWidth.Text = Resources.WidthDefaultFixed;
                rvtbxGalleryWidth.Visible = false;
                rvtbxGalleryWidth.Enabled = false;
                ddlChameleonGalleryHeightType.Visible = false;
                lblChamMainPanelWidthType.Visible = false;
                trChameleonResponsiveMainImageWidth.Visible = false;
                ddlChameleonGalleryHeightType.SelectedValue = Literals.Zero;
                ddlChameleonGalleryHeightType_SelectedIndexChanged(null, null);
            }
            else
            {
                // Responsive layout restores the default width and the validator; the height type
                // keeps its selection, but its handler still reruns.
                tbxGalleryWidth.Text = Resources.WidthDefaultResponsive;
                rvtbxGalleryWidth.Visible = true;
                rvtbxGalleryWidth.Enabled = true;
                ddlChameleonGalleryHeightType.Visible = true;
                lblChamMainPanelWidthType.Visible = true;
                trChameleonResponsiveMainImageWidth.Visible = true;
                ddlChameleonGalleryHeightType_SelectedIndexChanged(null, null);
            }

            // Layout files are filtered by fixed or responsive, so they are reloaded here, but
            // only when the display type is Chameleon.
            if (ddlGalleryDisplayType.SelectedValue == Literals.Chameleon)
                LoadChameleonLayouts();

            //change the style type only if the user is changing it
            if (sender != null)//the selected index changed was called through the user
                pnlGallerySettings.Attributes.Add(Literals.Style, Resources.DisplayBlock);
        }

        /// <summary>
        /// Method for setting the main or the details article image from a gallery media item
        /// </summary>
        /// <param name="pictureId">The media id</param>
        /// <param name="isDetailsImage">True to set the details image, false to set the main image</param>
        private void SetArticleImageFromMedia(int pictureId, bool isDetailsImage)
        {
            // In edit mode the files go under a folder named by the article id; otherwise they go
            // to the general picture library folder.
            if (IsArticleEditMode)
            {
                // A web-relative path, used both for image URLs and, via MapPath, as the copy
                // target.
                string articleImgPath = PortalSettings.HomeDirectory + Resources.PictureLibarayFolder + Article_EDITING.ArticleID + Resources.PictureLibarayThumbnailFolder;

                // Creates the physical thumbnail folder on first use; CreateDirectory also creates
                // any missing parent folders.
                if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayMapFolder + Article_EDITING.ArticleID + Resources.PictureLibarayMapThumbnailFolder))
                    Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayMapFolder + Article_EDITING.ArticleID + Resources.PictureLibarayMapThumbnailFolder);

                // A revision gets its own folder per RevisionHistoryEntryID, and the URL path is
                // extended to match.
                if (IS_ARTICLE_REVISION)
                {
                    if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayMapFolder + Article_EDITING.ArticleID + Resources.ArticleRevisionsMap + RevisionHistoryEntryID + Resources.PictureLibarayMapThumbnailFolder))
                        Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayMapFolder + Article_EDITING.ArticleID + Resources.ArticleRevisionsMap + RevisionHistoryEntryID + Resources.PictureLibarayMapThumbnailFolder);

                    articleImgPath += Resources.RevisionsFolder + RevisionHistoryEntryID + Resources.PictureLibarayThumbnailFolder;
                }
                rblSelectMainImageEmbedTypeDiv.Visible = false;
                // The media record supplies title, description, file and type; the result is used
                // without a null check.
                GalleryMedia gfi = GalleryDataAccess.LoadSingleMediaWithInfo(pictureId, Null.NullString);

                tbMainImageTitle.Text = gfi.Title;
                tbMainImageDescription.Text = gfi.Description;
                // Images contribute their original file; any other media type, such as a video,
                // contributes its thumbnail.
                string newFileName = Path.GetFileName(gfi.MediaType == Literals.Image ? gfi.FileName : gfi.ThumbUrl);
                // The stored name comes from GetAvailableFileName for the target folder, base name
                // and extension; that name is used for the copy, resize, URL and ViewState.
                newFileName = StringHelpers.GetAvailableFileName(Server.MapPath(articleImgPath), Path.GetFileNameWithoutExtension(newFileName), Path.GetExtension(newFileName));
                // Copy with overwrite true, so an existing file of the returned name is replaced.
                File.Copy(Server.MapPath(gfi.MediaType == Literals.Image ? gfi.FileName : gfi.ThumbUrl), Server.MapPath(articleImgPath) + newFileName, true);

                // The details image is resized into the image library folder; the main image below
                // uses the thumbnail library folder with otherwise identical resize arguments.
                if (isDetailsImage)
                {
                    hfDetailsArticlePictureID.Value = pictureId.ToString();
                    if (IS_ARTICLE_REVISION)
                        EvriRen.Modules.LanraVexNews.NewsData.ProportionalyResizeImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, newFileName, 150, 150, Resources.PictureLibarayFolder + Article_EDITING.ArticleID + Resources.ArticleRevisions + RevisionHistoryEntryID + Resources.PictureLibarayThumbnailFolder, 10, 97, Resources.ImageLibraryFolder, false, 95);
                    else
                        EvriRen.Modules.LanraVexNews.NewsData.ProportionalyResizeImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, newFileName, 150, 150, Resources.PictureLibarayFolder + Article_EDITING.ArticleID, 10, 97, Resources.ImageLibraryFolder, false, 95);

                    // The preview URL is the article path plus the details image folder and the
                    // new file name.
                    imgDetailsArticleImage.ImageUrl = articleImgPath + Resources.DetailsImageFolder + newFileName;
                    imgDetailsArticleImage.Visible = true;
                    divRemoveDetailsImage.Visible = true;
                    divAddDetailsImageMessage.Visible = false;
                    ViewState[Literals.DetailsImg] = newFileName;
                    // The embed-type choice appears only for an animated GIF image, a video URL
                    // whose Info is YouTube, Vimeo or contains MP4, or an embed video.
                    if (gfi.MediaType == Literals.Image)
                    {
                        if (EvriRen.Modules.LanraVexNews.GalleryIntegration.Common.MediaManipulation.CheckIfFileIsAnimatedGif(Server.MapPath(gfi.FileName)))
                            rblSelectMainImageEmbedTypeDiv.Visible = true;
                    }
                    else if ((gfi.MediaType == Literals.VideoUrl && (gfi.Info == Literals.YouTubeInfo || gfi.Info == Literals.VimeoInfo || gfi.Info.Contains(Literals.MP4Info)))
                            || gfi.MediaType == Literals.EmbedVideo)
                        rblSelectMainImageEmbedTypeDiv.Visible = true;
                }
                else
                {
                    hfMainArticlePictureID.Value = pictureId.ToString();
                    if (IS_ARTICLE_REVISION)
                        EvriRen.Modules.LanraVexNews.NewsData.ProportionalyResizeImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, newFileName, 150, 150, Resources.PictureLibarayFolder + Article_EDITING.ArticleID + Resources.ArticleRevisions + RevisionHistoryEntryID + Resources.PictureLibarayThumbnailFolder, 10, 97, Resources.ThumbnailLibraryFolder, false, 95);
                    else
                        EvriRen.Modules.LanraVexNews.NewsData.ProportionalyResizeImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, newFileName, 150, 150, Resources.PictureLibarayFolder + Article_EDITING.ArticleID, 10, 97, Resources.ThumbnailLibraryFolder, false, 95);

                    imgArticleImage.ImageUrl = articleImgPath + Resources.ThumbFolder + newFileName;
                    cbShowMainArticleImageList.Checked = true;
                    imgArticleImage.Visible = true;
                    pnlArticleImage.Visible = true;
                    // Sets the flag that galleryUploadComplete_Click checks, so later uploads in
                    // edit mode do not replace this main image.
                    SetShowMainImageLocalization(true);
                    ViewState[Literals.Img] = newFileName;
                    // hfImageChanged is set only in this edit-mode main-image path.
                    hfImageChanged.Value = Literals.True;
                    // The main image re-evaluates the embed-type option only when no details image
                    // is recorded; otherwise the details image's media decides it.
                    if (string.IsNullOrEmpty(ViewState[Literals.DetailsImg] as string))
                    {
                        if (gfi.MediaType == Literals.Image)
                        {
                            if (EvriRen.Modules.LanraVexNews.GalleryIntegration.Common.MediaManipulation.CheckIfFileIsAnimatedGif(Server.MapPath(gfi.FileName)))
                                rblSelectMainImageEmbedTypeDiv.Visible = true;
                        }
                        else if ((gfi.MediaType == Literals.VideoUrl && (gfi.Info == Literals.YouTubeInfo || gfi.Info == Literals.VimeoInfo || gfi.Info.Contains(Literals.MP4Info)))
                            || gfi.MediaType == Literals.EmbedVideo)
                            rblSelectMainImageEmbedTypeDiv.Visible = true;
                    }
                    // When the module excludes the main image from the gallery, non-revision
                    // articles update the media show options for this picture; the grid is rebound
                    // in either case.
                    if (!GetModuleSettings().DisplayMainArticleImageInGallery)
                    {
                        if (!IS_ARTICLE_REVISION)
                        {
                            GalleryDataAccess.SetAllImagesShowOptionByNewsSettings(pictureId);
                        }
                        gvArticleMediaList.DataBind();
                    }
                }
                // Runs for both the details and the main image.
                cbShowMainArticleImage.Checked = true;
            }
            else
            {
                // In the new-article branch, hfMainArticlePictureID is written before the
                // details/main split, so it receives the id in both cases.
                hfMainArticlePictureID.Value = pictureId.ToString();
                rblSelectMainImageEmbedTypeDiv.Visible = false;
                GalleryMedia gfi = GalleryDataAccess.LoadSingleMediaWithInfo(pictureId, Null.NullString);

                tbMainImageTitle.Text = gfi.Title;
                tbMainImageDescription.Text = gfi.Description;
                // No article id exists yet, so the path stops at the picture library folder and no
                // folder is created.
                string articleImgPath = PortalSettings.HomeDirectory + Resources.PictureLibarayFolder;
                string newFileName = Path.GetFileName(gfi.MediaType == Literals.Image ? gfi.FileName : gfi.ThumbUrl);
                newFileName = StringHelpers.GetAvailableFileName(Server.MapPath(articleImgPath), Path.GetFileNameWithoutExtension(newFileName), Path.GetExtension(newFileName));
                // The copy target is built from HomeDirectoryMapPath and the map folder rather
                // than MapPath of the URL path.
                File.Copy(Server.MapPath(gfi.MediaType == Literals.Image ? gfi.FileName : gfi.ThumbUrl), PortalSettings.HomeDirectoryMapPath + Resources.PictureLibarayMapFolder + newFileName, true);

                if (isDetailsImage)
                {
                    hfDetailsArticlePictureID.Value = pictureId.ToString();
                    EvriRen.Modules.LanraVexNews.NewsData.ProportionalyResizeImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, newFileName, 150, 150, Resources.PictureLibarayFolder, 10, 97, Resources.ImageLibraryFolder, false, 95);
                    // The preview URL points into the new-images folder under the portal home
                    // directory.
                    imgDetailsArticleImage.ImageUrl = PortalSettings.HomeDirectory + Resources.NewImagesFolder + newFileName;
                    imgDetailsArticleImage.Visible = true;
                    divRemoveDetailsImage.Visible = true;
                    divAddDetailsImageMessage.Visible = false;
                    ViewState[Literals.DetailsImg] = newFileName;
                    if (gfi.MediaType == Literals.Image)
                    {
                        if (EvriRen.Modules.LanraVexNews.GalleryIntegration.Common.MediaManipulation.CheckIfFileIsAnimatedGif(Server.MapPath(gfi.FileName)))
                            rblSelectMainImageEmbedTypeDiv.Visible = true;
                    }
                    else if ((gfi.MediaType == Literals.VideoUrl && (gfi.Info == Literals.YouTubeInfo || gfi.Info == Literals.VimeoInfo || gfi.Info.Contains(Literals.MP4Info)))
                                || gfi.MediaType == Literals.EmbedVideo)
                        rblSelectMainImageEmbedTypeDiv.Visible = true;
                }
                else
                {
                    EvriRen.Modules.LanraVexNews.NewsData.ProportionalyResizeImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, newFileName, 150, 150, Resources.PictureLibarayFolder, 10, 97, Resources.ThumbnailLibraryFolder, false, 95);
                    // Unlike the edit branch, neither the localization flag nor hfImageChanged is
                    // set here.
                    imgArticleImage.ImageUrl = PortalSettings.HomeDirectory + Resources.NewThumbnailFolder + newFileName;
                    cbShowMainArticleImageList.Checked = true;
                    imgArticleImage.Visible = true;
                    pnlArticleImage.Visible = true;
                    ViewState[Literals.Img] = newFileName;
                    if (string.IsNullOrEmpty(ViewState[Literals.DetailsImg] as string))
                    {
                        if (gfi.MediaType == Literals.Image)
                        {
                            if (EvriRen.Modules.LanraVexNews.GalleryIntegration.Common.MediaManipulation.CheckIfFileIsAnimatedGif(Server.MapPath(gfi.FileName)))
                                rblSelectMainImageEmbedTypeDiv.Visible = true;
                        }
                        else if ((gfi.MediaType == Literals.VideoUrl && (gfi.Info == Literals.YouTubeInfo || gfi.Info == Literals.VimeoInfo || gfi.Info.Contains(Literals.MP4Info)))
                                || gfi.MediaType == Literals.EmbedVideo)
                            rblSelectMainImageEmbedTypeDiv.Visible = true;
                    }
                    // Same gallery visibility rule as in edit mode: show options are changed only
                    // for non-revisions, and the grid is rebound either way.
                    if (!GetModuleSettings().DisplayMainArticleImageInGallery)
                    {
                        if (!IS_ARTICLE_REVISION)
                        {
                            GalleryDataAccess.SetAllImagesShowOptionByNewsSettings(pictureId);
                        }
                        gvArticleMediaList.DataBind();
                    }
                }
                cbShowMainArticleImage.Checked = true;
            }
        }

        #endregion
        #endregion
    }
}
