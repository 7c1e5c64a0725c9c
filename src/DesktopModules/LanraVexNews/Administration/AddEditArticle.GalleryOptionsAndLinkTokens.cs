/*
 * Handles postbacks on the article edit page for three features: adding an image already on the
 * portal to the shared or custom gallery, toggling gallery option rows and validators, and
 * building the tokens and preview markup for links included in an article. The two add-from-server
 * handlers follow the same path: check the image limit, parse the file ID from the URL control,
 * copy the file into the gallery, then run galleryUploadComplete_Click. The lightbox handlers read
 * and change the same rblGalleryLightbox items, so whichever one runs last decides item 3's
 * enabled state.
 */
using System;
using EvriRen.Modules.LanraVexnews.Library;
using System.Web.UI.WebControls;
using System.Web.UI;
using DotNetNuke.Framework;
using System.Web.UI.HtmlControls;
using System.Security;
using System.IO;
using static EvriRen.Modules.LanraVexNews.SettingsController;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Framework.Providers;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.FileSystem;
using System.Web;
using DotNetNuke.Services.Mail;
using DotNetNuke.Security.Roles;
using System.Net.Mail;
using System.Xml;
using DotNetNuke.Security;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        protected void lbSharedAddGalleryImageFromServer_Click(object sender, EventArgs e)
        {
            //From the context of the Edit article page, if the user is only allowed to have a certain number of images in the gallery, this will not let them exceed the limit.
            if (GetPermissions().ImageLimit.HasValue)
            {
                // The check uses >=, so with a limit of 5 a gallery holding 4 images still accepts
                // one more and then reaches 5, while one already holding 5 is refused. The shared
                // gallery's ID comes from the hfSharedGalID hidden field.
                if (GalleryDataAccess.GetNumberOfMediaInGalleryByType(Convert.ToInt32(hfSharedGalID.Value), (int)GalleryMediaType.Image) >= GetPermissions().ImageLimit)
                {
                    lblAddSharedGalleryImagesFromServerMessage.Visible = true;
                    lblAddSharedGalleryImagesFromServerMessage.Text = _("You cannot add media to a gallery that has reached its limit on the number of image files.");
                    lblAddSharedGalleryImagesFromServerMessage.CssClass = "tbxAlert";
                    return;
                }
            }

            if (!String.IsNullOrEmpty(urlAddSharedGalleryImagesFromServer.Url))
            {
                //The form of this in the database is "FileID=" and the number.
                var file = DotNetNuke.ComponentModel.ComponentBase<IFileManager, FileManager>.Instance.GetFile(Int32.Parse(urlAddSharedGalleryImagesFromServer.Url.Substring(7)));

                // The image is copied into the gallery using the module's resize width, height and
                // resize flag, and is tied to the current RevisionHistoryEntryID.
                NewsGalleryData.CopyAndAddImageToGallery(PortalSettings, UserId, file.RelativePath, ModuleId, Convert.ToInt32(hfSharedGalID.Value), GetModuleSettings().ImageResizeWidth, GetModuleSettings().ImageResizeHeight, GetModuleSettings().ResizeUploadImage, RevisionHistoryEntryID);
                // Passing null sender and args runs galleryUploadComplete_Click's steps here as
                // well, so adding from the server ends the same way as an upload.
                galleryUploadComplete_Click(null, null);

                lblAddSharedGalleryImagesFromServerMessage.Visible = true;
                lblAddSharedGalleryImagesFromServerMessage.Text = _("File is now in your gallery.");
                lblAddSharedGalleryImagesFromServerMessage.CssClass = "tbxSaved";
                
            }
            else
            {
                lblAddSharedGalleryImagesFromServerMessage.Visible = true;
                lblAddSharedGalleryImagesFromServerMessage.Text = _("You must first upload a file to your portal before you may add a file here.");
                lblAddSharedGalleryImagesFromServerMessage.CssClass = "tbxAlert";
            }
        }

        protected void rblCustomGalleryUploadType_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Switch between upload a new image and copying an existing image from the server upload custom galleries
            if (rblCustomGalleryUploadType.SelectedValue == "Image File")
            {
                pnlCustomGalleryUploadImages.Visible = true;
                pnlCustomGalleryAddImagesFromServer.Visible = false;
            }
            else
            {
                pnlCustomGalleryUploadImages.Visible = false;
                pnlCustomGalleryAddImagesFromServer.Visible = true;
            }
        }

        protected void lbAddCustomGalleryImageFromServer_Click(object sender, EventArgs e)
        {
            //From the context of the Edit article page, if the user is only allowed to have a certain number of images in the gallery, this will not let them exceed the limit.
            if (GetPermissions().ImageLimit.HasValue)
            {
                // Same limit rule as the shared gallery handler, but the gallery ID is the value
                // selected in ddlGaleries.
                if (GalleryDataAccess.GetNumberOfMediaInGalleryByType(Convert.ToInt32(ddlGaleries.SelectedValue), (int)GalleryMediaType.Image) >= GetPermissions().ImageLimit)
                {
                    lblAddCustomGalleryImagesFromServerMessage.Visible = true;
                    lblAddCustomGalleryImagesFromServerMessage.Text = _("You cannot add media to a gallery that has reached its limit on the number of image files.");
                    lblAddCustomGalleryImagesFromServerMessage.CssClass = "tbxAlert";
                    return;
                }
            }

            if (!String.IsNullOrEmpty(urlAddCustomGalleryImagesFromServer.Url))
            {
                //The form of this in the database is "FileID=dd".
                var file = DotNetNuke.ComponentModel.ComponentBase<IFileManager, FileManager>.Instance.GetFile(Int32.Parse(urlAddCustomGalleryImagesFromServer.Url.Substring(7)));

                NewsGalleryData.CopyAndAddImageToGallery(PortalSettings, UserId, file.RelativePath, ModuleId, Convert.ToInt32(ddlGaleries.SelectedValue), GetModuleSettings().ImageResizeWidth, GetModuleSettings().ImageResizeHeight, GetModuleSettings().ResizeUploadImage, RevisionHistoryEntryID);
                galleryUploadComplete_Click(null, null);

                lblAddCustomGalleryImagesFromServerMessage.Visible = true;
                lblAddCustomGalleryImagesFromServerMessage.Text = _("File is now in your gallery.");
                lblAddCustomGalleryImagesFromServerMessage.CssClass = "tbxSaved";
            }
            else
            {
                lblAddCustomGalleryImagesFromServerMessage.Visible = true;
                lblAddCustomGalleryImagesFromServerMessage.Text = _("You must first upload a file to your portal before you may add a file here.");
                lblAddCustomGalleryImagesFromServerMessage.CssClass = "tbxAlert";
            }
        }

        protected void cbShowLinkToGravityGallery_CheckedChanged(object sender, EventArgs e)
        {
            // The row, its required validator and lightbox item 3 follow the checkbox together, so
            // the instance list is required only while it is shown.
            trGravityGalleryInstances.Visible = cbShowLinkToGravityGallery.Checked;
            rfvGravityGalleryInstances.Enabled = cbShowLinkToGravityGallery.Checked;
            rblGalleryLightbox.Items[3].Enabled = cbShowLinkToGravityGallery.Checked;
            // Checking selects item 3. Unchecking clears it and falls back to item 2, because a
            // disabled item should not stay selected.
            if (cbShowLinkToGravityGallery.Checked)
            {
                rblGalleryLightbox.Items[3].Selected = true;
            }
            else
            {
                rblGalleryLightbox.Items[3].Selected = false;
                rblGalleryLightbox.Items[2].Selected = true;
            }

            // A null sender skips this step, as when the handler is called directly rather than by
            // a control. For a real change, the settings panel is forced open so it stays expanded
            // after the postback.
            if (sender != null)
            {
                pnlGallerySettings.Attributes.Add("style", "display: block;");
            }
        }

        protected void cbChameleonOpenDetailsInGravityGallery_CheckedChanged(object sender, EventArgs e)
        {
            trChameleonGravityGalleryInstances.Visible = cbChameleonOpenDetailsInGravityGallery.Checked;
            rfvChameleonGravityGalleryInstances.Enabled = cbChameleonOpenDetailsInGravityGallery.Checked;
            rblGalleryLightbox.Items[3].Enabled = cbChameleonOpenDetailsInGravityGallery.Checked;
            // Unlike the handler above, checking does not select item 3. Unchecking moves the
            // selection to item 2 only if item 3 was the selected one.
            if (!(cbChameleonOpenDetailsInGravityGallery.Checked) && rblGalleryLightbox.Items[3].Selected)
            {
                rblGalleryLightbox.Items[3].Selected = false;
                rblGalleryLightbox.Items[2].Selected = true;
            }

            if (sender != null)
            {
                pnlGallerySettings.Attributes.Add("style", "display: block;");
            }
        }

        protected void ddlChameleonGalleryHeightType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The enum value is compared as its integer string, because that is how the dropdown
            // stores its values. The height row and its range validator are active only for a
            // fixed height, so other height types skip that validation.
            if (ddlChameleonGalleryHeightType.SelectedValue == ((int)ChameleonController.HeightReference.FixedHeight).ToString())
            {
                trChameleonResponsiveMainImageHeight.Visible = true;
                rvtbxGalleryHeight.Enabled = true;
            }
            else
            {
                trChameleonResponsiveMainImageHeight.Visible = false;
                rvtbxGalleryHeight.Enabled = false;
            }
        }

        protected void lblCategorySelectionCollapseAll_Click(object sender, EventArgs e)
        {
            tvCatAndSubCat.CollapseAll();
        }

        protected void lblCategorySelectionExpandAll_Click(object sender, EventArgs e)
        {
            tvCatAndSubCat.ExpandAll();
        }

        protected string GenerateLinkToken(int linkId)
        {
            // A link ID of 12 gives "{{Link:12}}".
            return "{{Link:" + linkId + "}}";
        }

        protected string TargetToString(byte target)
        {
            // The byte is cast to LinkTarget and its name is returned. A byte with no matching
            // member comes back as its number written out.
            return ((LinkTarget)target).ToString();
        }

        protected string GetGeneratedLinkForEdit(object Type, object URL, object Protocol, object ArticleID, object TabID)
        {
            // Type must be a boxed byte and TabID a boxed int, because unboxing to any other type
            // throws InvalidCastException. Custom joins the protocol and URL with "://", Page
            // builds the tab's URL, and Article returns only the ID text. Any other type,
            // including Existing, gives an empty string.
            switch ((LinkType)(byte)Type)
            {
                case LinkType.Custom:
                    return Protocol.ToString() + @"://" + URL.ToString();
                case LinkType.Page:
                    return Globals.NavigateURL((int)TabID);
                case LinkType.Article:
                    return ArticleID.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds a preview anchor whose href is "#!", so clicking it does not navigate. The real
        /// address goes only into the title attribute, and the visible label is the same address.
        /// </summary>
        protected string GetGeneratedLink(object Type, object URL, object Protocol, object ArticleID, object TabID, object ExistingArticleData)
        {
            string linkAddress = "";
            string linkLabel = "";

            switch ((LinkType)(byte)Type)
            {
                case LinkType.Custom:
                    linkAddress = linkLabel = Protocol.ToString() + @"://" + URL.ToString();
                    break;
                case LinkType.Page:
                    linkAddress = linkLabel = Globals.NavigateURL((int)TabID);
                    break;
                case LinkType.Article:
                    // DBNull.ToString() is empty, so a missing value skips the XML work. In that
                    // case the address and label stay empty and the anchor has no text.
                    if (!string.IsNullOrEmpty(ExistingArticleData.ToString()))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(ExistingArticleData.ToString());
                        XmlElement root = doc.DocumentElement;
                        // The XPath is absolute, so ArticlesEx nodes count only directly under an
                        // ArticleData root. If no nodes match, address and label stay empty.
                        XmlNodeList Articles = root.SelectNodes("/ArticleData/ArticlesEx");

                        foreach (XmlNode ArticleEx in Articles)
                        {
                            // Each match overwrites the previous values, so the last ArticlesEx
                            // node wins. Each node must carry Headline, FriendlyURL, CategoryPath
                            // and PublishDate attributes, or reading .Value fails.
                            linkAddress = linkLabel = LanraVexNewsLinkManager.CreateArticleLink(_UseFriendlyUrls, PortalId, ArticleID.ToString(), null, ArticleEx.Attributes["Headline"].Value, ArticleEx.Attributes["FriendlyURL"].Value, ArticleEx.Attributes["CategoryPath"].Value, ArticleEx.Attributes["PublishDate"].Value, ModuleId, TabId, string.Empty, string.Empty);
                        }
                    }
                    break;
            }
            //Insert zero width spaces in case the text is very long without spaces.
            linkLabel = StringHelpers.InsertZeroWidthSpaces(HttpUtility.HtmlEncode(linkLabel));
            // The label is HTML-encoded before the zero-width spaces are added, so the helper
            // works on the encoded text. The address is attribute-encoded separately for the
            // title.
            return "<a href=\"#!\" title=\"" + HttpUtility.HtmlAttributeEncode(linkAddress) + "\">" + linkLabel + "</a>";
        }

        protected void rblCreateLinkType_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Hide all link panels and validators to begin with; only the one for the selected link type becomes visible.
            pnlLinksAddExistingLink.Visible = false;
            // The create-new wrapper is reset to visible here, because only the Existing type
            // hides it.
            rfvExistingLinksID.Visible = false;
            this.cvExistingLinksID.Visible = false;
            pnlLinksCreateNewWrapper.Visible = true;
            pnlAddCustomLink.Visible = false;
            rfvtbxCustomLink.Visible = false;
            pnlAddLinkPage.Visible = false;
            pnlAddNewsArticleLink.Visible = false;
            rfvNewsArticleID.Visible = false;

            // An empty selection gives "" to Convert.ToByte, which throws FormatException.
            // RegisterLinkTypeScript runs for every type, before the panels are chosen.
            LinkType linkType = (LinkType)Convert.ToByte(rblCreateLinkType.SelectedValue);
            RegisterLinkTypeScript(linkType);
            switch (linkType)
            {
                case LinkType.Custom:
                    pnlAddCustomLink.Visible = true;
                    rfvtbxCustomLink.Visible = true;
                    break;
                case LinkType.Page:
                    pnlAddLinkPage.Visible = true;
                    // For page links the URL control is limited to choosing a tab: no files, URLs
                    // or upload.
                    urlLinksIncluded.ShowFiles = false;
                    urlLinksIncluded.ShowTabs = true;
                    urlLinksIncluded.ShowUrls = false;
                    urlLinksIncluded.ShowUpLoad = false;
                    break;
                case LinkType.Article:
                    pnlAddNewsArticleLink.Visible = true;
                    rfvNewsArticleID.Visible = true;
                    break;
                case LinkType.Existing:
                    // Existing hides the whole create-new wrapper and turns on both the required
                    // validator and the custom validator for the chosen link.
                    pnlLinksAddExistingLink.Visible = true;
                    this.pnlLinksCreateNewWrapper.Visible = false;
                    this.rfvExistingLinksID.Visible = true;
                    this.cvExistingLinksID.Visible = true;
                    break;
            }
        }
    }
}
