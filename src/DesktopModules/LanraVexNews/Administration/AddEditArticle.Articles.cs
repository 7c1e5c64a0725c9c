/*
 * Prepares and fills the article editor form. Page_Load relies on Page_Init for the article, the
 * edit mode and the edit right; on the first request it fills the role and template lists before
 * FillArticleForm selects the stored values in them, or it sets defaults for a new article.
 * FillArticleForm moves the stored article into the controls and keeps image names and included
 * galleries in view state for later postbacks. validateInputForRTEVersion checks text lengths for
 * the rich text editor, and lbRemoveDetailsImage_Click clears the details image from the form.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI.WebControls;
using DotNetNuke.Security.Roles;
using EvriRen.Modules.LanraVexnews.Library;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        // after Page_Init has read the article and the settings: the labels, the editors, and on the first request the form
        protected void Page_Load(object sender, EventArgs e)
        {
            // Labels are localized on every request, even for users who can't edit.
            LocalizeLabels();
            // the notifications' texts (GetNotificationResourceFile) come from the control's resource file, as Page_Init set it
            SetNotificationResourceFile(LocalResourceFile);

            // a gallery made with "Add images" while editing is the article's gallery (BindArticleImages reads it) before the article is stored
            int newGalleryId;
            // Applies only when the article has no gallery yet and the hidden field holds a
            // number; an empty field is ignored.
            if (IsPostBack && IsArticleEditMode && !Article_EDITING.ArticleGalleryID.HasValue && int.TryParse(hfGalID.Value, out newGalleryId))
            {
                Article_EDITING.ArticleGalleryID = newGalleryId;
            }

            // A user without the edit right gets the labels only; no editors or lists are set up.
            if (!CanEditArticle)
            {
                return;
            }

            SettingsController.NewsSettings newsSettings = GetModuleSettings();
            // This runs before the postback return, so postbacks show the same editors as the
            // first request.
            ApplyEditorVisibility(newsSettings.TextEditorType, newsSettings.TextEditorMaxChar, newsSettings.TextEditorArticleMaxChar);

            // On postback the controls keep the user's input from view state. Filling them again
            // from here would overwrite what was typed.
            if (IsPostBack)
            {
                return;
            }

            ddlRoles.Items.Clear();
            // The "-1" entry stands for no role selected.
            ddlRoles.Items.Add(new ListItem(_("SelectOne"), "-1"));
            foreach (RoleInfo role in new RoleController().GetPortalRoles(PortalId))
            {
                ddlRoles.Items.Add(new ListItem(role.RoleName, role.RoleID.ToString()));
            }
            // Calling the handler directly brings the dependent controls in line with the first
            // entry, as if the user had picked it.
            ddlRoles_SelectedIndexChanged(null, null);

            // the detail template packs that ship with the module, and the templates of the first
            foreach (DirectoryInfo pack in new DirectoryInfo(Server.MapPath(_ControlPath + "ArticleDetailTemplatesPacks/")).GetDirectories())
            {
                // Each subfolder name is a pack. If the folder is missing, GetDirectories throws a
                // DirectoryNotFoundException.
                ddlArticleDetailsTheme.Items.Add(pack.Name);
            }
            ddlArticleDetailsFolder_SelectedIndexChanged(null, null);

            if (IsArticleEditMode)
            {
                // The role and template lists must already be filled here, because FillArticleForm
                // selects stored values in them.
                FillArticleForm(Article_EDITING, newsSettings);
                BuildSocialSharingHistory();

                // the history of the article's texts (a revision under review keeps it hidden, as Page_Init set)
                if (!IS_ARTICLE_REVISION)
                {
                    BindPreviousVersions();
                }

                BindArticleDocuments(Article_EDITING.ArticleID);
                // Document and link limits are applied only when the permissions set one.
                if (GetPermissions().DocumentLimit != null)
                    SetupDocumentControlsForCountLimit();
                BindArticleLinks(Article_EDITING.ArticleID);
                if (GetPermissions().LinkLimit != null)
                    ApplyStoredLinkLimit();

                // Only the root nodes are passed here; CheckNodesFromList is given each one.
                foreach (TreeNode node in tvCatAndSubCat.Nodes)
                {
                    CheckNodesFromList(node);
                }
            }
            else
            {
                // A new article is published now, in the portal's time zone, and expires 1000
                // years later at the same time of day.
                DateTime publishDate = CommonHelper.DateTimeHelper.ConvertDateTimeFromUTC(DateTime.UtcNow, PortalSettings, TimeZoneOffsetMinutes);
                tbPublishDate.Text = publishDate.ToString(dateFormat);
                tbPublishTime.Text = CommonHelper.DateTimeHelper.ToLocalTimeString(publishDate);
                tbExpireDate.Text = publishDate.AddYears(1000).ToString(dateFormat);
                tbExpireTime.Text = CommonHelper.DateTimeHelper.ToLocalTimeString(publishDate);
                cbAllowComments.Checked = newsSettings.AllowComments;
                // The default template is checked, and then its handler runs so the template
                // controls match the box.
                cbUseDefaultTemplate.Checked = true;
                cbUseDefaultTemplate_CheckedChanged(null, null);
                UpdateDetailTypeOptions();
            }

            UpdateCharacterCounters(newsSettings.TextEditorType, newsSettings.TextEditorMaxChar, newsSettings.TextEditorArticleMaxChar, Article_EDITING);
        }

        // the stored article's values into the form, as the update (SaveEditedArticle) reads them back
        private void FillArticleForm(Article article, SettingsController.NewsSettings newsSettings)
        {
            // Title, subtitle and link are HTML-decoded for the text boxes, while the meta fields
            // are shown as stored.
            tbArticleTitle.Text = HttpUtility.HtmlDecode(article.Title);
            txtSubtitle.Text = HttpUtility.HtmlDecode(article.SubTitle);
            tbArticleURL.Text = HttpUtility.HtmlDecode(article.TitleLink);
            tbTitleTag.Text = article.TitleTag;
            tbMetaDescription.Text = article.MetaDecription;
            tbMetaKeywords.Text = article.MetaKeywords;
            tbOpenGraphMetaTags.Text = article.OpenGraphMetaTags;
            tbTwitterCardMetaTags.Text = article.TwitterCardMetaTags;
            tbStructuredDataJSON.Text = article.StructuredDataJSON;
            hfGooglemapTokenGenerated.Value = DataAccess.SelectArticleGoogleMapFullToken(article.ArticleID);

            // Advanced, Basic, RichText and the other rich aliases all equal 0. So every rich text
            // setting takes this branch, and only Text or PlainText uses the plain boxes.
            if (newsSettings.TextEditorType == TextEditorType.Advanced)
            {
                txtSummary.Text = article.Summary;
                txtContent.Text = article.ArticleText;
            }
            else
            {
                // For the plain boxes, paragraphs are first turned into new lines and the result
                // is then HTML-decoded.
                tbxSummary.Text = HttpUtility.HtmlDecode(StringHelpers.ReplaceParagraphWithNewLine(article.Summary));
                tbxContent.Text = HttpUtility.HtmlDecode(StringHelpers.ReplaceParagraphWithNewLine(article.ArticleText));
            }

            // A stored value is selected only if the list offers it, because setting SelectedValue
            // to a missing value throws an ArgumentOutOfRangeException. The same rule applies to
            // the checks further down.
            if (rblDetailType.Items.FindByValue(article.DetailType) != null)
            {
                rblDetailType.SelectedValue = article.DetailType;
            }
            // The options are rebuilt and the change handler is run, so the selected type's panel
            // is ready before its data is set.
            UpdateDetailTypeOptions();
            rblDetailType_SelectedIndexChanged(null, null);
            if (article.DetailType == ArticleType.PageName && ddlDetailTypePage.Items.FindByValue(article.DetailTypeData) != null)
            {
                ddlDetailTypePage.SelectedValue = article.DetailTypeData;
            }
            else if (article.DetailType == ArticleType.Link)
            {
                ctlURL.Url = article.DetailTypeData;
            }
            else if (article.DetailType == ArticleType.File && article.DetailTypeData.StartsWith(PortalSettings.HomeDirectory))
            {
                // the stored path as DNN's UrlControl gives a file ("FileID=N"), as the update reads it
                DotNetNuke.Services.FileSystem.IFileInfo file = DotNetNuke.Services.FileSystem.FileManager.Instance.GetFile(PortalId, article.DetailTypeData.Substring(PortalSettings.HomeDirectory.Length));
                // If the file can't be found, the URL control is left empty.
                if (file != null)
                {
                    ctlURL.Url = StringResources.StringTable.GetString(17062) + file.FileId;
                }
            }
            if (ddlDetailTarget.Items.FindByValue(article.DetailTarget) != null)
            {
                ddlDetailTarget.SelectedValue = article.DetailTarget;
            }

            // Stored dates are shown as they are, with no time zone conversion, unlike the
            // defaults for a new article.
            tbPublishDate.Text = article.PublishDate.ToString(dateFormat);
            tbPublishTime.Text = CommonHelper.DateTimeHelper.ToLocalTimeString(article.PublishDate);
            tbExpireDate.Text = article.ExpireDate.ToString(dateFormat);
            tbExpireTime.Text = CommonHelper.DateTimeHelper.ToLocalTimeString(article.ExpireDate);

            // With a comma as the delimiter, the tags a and b show as "a, b".
            tbTags.Text = string.Join(DataAccess.TagDelimiter + " ", article.TagList.Select(t => t.Name));

            cbFeaturedArticle.Checked = article.Featured;
            cbAllowComments.Checked = article.AllowComments;
            cbIsArticleEvent.Checked = article.EventArticle;
            BindArticleEvent();
            cbAddPerArticlePermissions.Checked = article.HasPermissions;
            if (article.HasPermissions)
            {
                BindArticlePermissions(article);
            }
            tbAuthorAliasName.Text = article.AuthorAliasName;
            tbxContactEmail.Text = article.ContactEmail;

            // The stored image names outlive postbacks in view state; lbRemoveDetailsImage_Click
            // clears the gallery one.
            ViewState["DefaultArticleImageUrl"] = article.ArticleImage;
            ViewState["DefaultGalleryImageUrl"] = article.DetailsArticleImage;
            // a revision's images are in its own folder (as SetArticleImageFromMedia puts them) until its approval
            string imageFolder = PortalSettings.HomeDirectory + Resources.PictureLibarayFolder + article.ArticleID + Resources.PictureLibarayThumbnailFolder + (IS_ARTICLE_REVISION ? Resources.RevisionsFolder + RevisionHistoryEntryID + Resources.PictureLibarayThumbnailFolder : "");
            if (!string.IsNullOrEmpty(article.ArticleImage))
            {
                imgArticleImage.ImageUrl = imageFolder + Resources.ThumbFolder + article.ArticleImage;
                imgArticleImage.Visible = pnlArticleImage.Visible = true;
            }
            if (!string.IsNullOrEmpty(article.DetailsArticleImage))
            {
                imgDetailsArticleImage.ImageUrl = imageFolder + Resources.DetailsImageFolder + article.DetailsArticleImage;
                // A details image checks its box and hides the prompt that asks for one.
                imgDetailsArticleImage.Visible = cbAddDetailsImage.Checked = true;
                divAddDetailsImageMessage.Visible = false;
            }
            tbMainImageTitle.Text = article.MainImageTitle;
            tbMainImageDescription.Text = article.MainImageDescription;
            cbShowMainArticleImage.Checked = article.ShowMainImage;
            cbShowMainArticleImageList.Checked = article.ShowMainImageFront;
            if (ddlGalleryPosition.Items.FindByValue(article.GalleryPosition) != null)
            {
                ddlGalleryPosition.SelectedValue = article.GalleryPosition;
            }
            if (ddlGalleryDisplayType.Items.FindByValue(article.GalleryDisplayType) != null)
            {
                ddlGalleryDisplayType.SelectedValue = article.GalleryDisplayType;
            }
            // the display type's own panel, then the settings stored with the article into it
            ddlGalleryDisplayType_SelectedIndexChanged(null, null);
            LoadGallerySettings();

            // "0" (or a template no longer offered) is the module's default template
            cbUseDefaultTemplate.Checked = article.DetailsTemplate == "0" || ddlArticleDetailsTheme.Items.FindByValue(article.DetailsTemplate) == null;
            if (!cbUseDefaultTemplate.Checked)
            {
                // This SelectedValue is set without a check, because the line above already
                // confirmed that the pack is in the list.
                ddlArticleDetailsTheme.SelectedValue = article.DetailsTemplate;
                ddlArticleDetailsFolder_SelectedIndexChanged(null, null);
                if (ddlArticleDetailsTemplate.Items.FindByValue(article.DetailsTheme) != null)
                {
                    ddlArticleDetailsTemplate.SelectedValue = article.DetailsTheme;
                }
                if (ddlCommentsTemplate.Items.FindByValue(article.CommentsTheme) != null)
                {
                    ddlCommentsTemplate.SelectedValue = article.CommentsTheme;
                }
            }
            // The handler runs whether the box is checked or not, so the template controls match
            // it in both cases.
            cbUseDefaultTemplate_CheckedChanged(null, null);

            // the article's own gallery, its media and the galleries it includes (as ibAddImages_Click and ToggleDisplayGallery leave them)
            if (article.ArticleGalleryID.HasValue && article.ArticleGalleryID.Value > 0)
            {
                // Both hidden fields get the id. On postback, Page_Load reads hfGalID only while
                // the article has no gallery id.
                hfGalID.Value = curentActiveGalleryId.Value = article.ArticleGalleryID.Value.ToString();
                pnlEmptyGallery.Visible = false;
                pnlArticleGalleryAddMedia.Visible = true;
            }
            IntegratedGalleries = NewsGalleryContentController.GetArticleGaleriesForEditArticle(article.ArticleID);
            // The galleries go into view state under CST_ARTICLEGALLERIES so postbacks still have
            // them.
            ViewState[CST_ARTICLEGALLERIES] = IntegratedGalleries;
            repIncludedGalleries.DataSource = IntegratedGalleries;
            repIncludedGalleries.DataBind();
            pnlIncludedGalleries.Visible = IntegratedGalleries.Count > 0;
            // The remove panel shows when the article's own gallery is among the included ones. A
            // null ArticleGalleryID makes the lifted comparison in the next line false, so neither
            // panel shows.
            pnlRemoveArticleGallery.Visible = IntegratedGalleries.Any(g => g.GalleryID == article.ArticleGalleryID);
            pnlDisplayArticleGallery.Visible = article.ArticleGalleryID > 0 && !pnlRemoveArticleGallery.Visible;
            BindArticleImages();
        }

        // the rich text editor's counterpart of the plain editor's length checks: the text without its markup must keep to the module's limits
        private bool validateInputForRTEVersion()
        {
            SettingsController.NewsSettings newsSettings = GetModuleSettings();
            // Only the rich text editor types are checked here, so any other type passes.
            if (newsSettings.TextEditorType != TextEditorType.Advanced)
            {
                return true;
            }

            // A limit of 0 or less means no limit. The summary is checked first, and the first
            // failure sets the message and stops.
            if (newsSettings.TextEditorMaxChar > 0 && PlainTextLength(txtSummary.Text) > newsSettings.TextEditorMaxChar)
            {
                lblMainEditMessage.Text = "Content text entered is too large, please make it smaller.";
                lblMainEditMessage.CssClass = "NormalRed";
                return false;
            }

            if (newsSettings.TextEditorArticleMaxChar > 0 && PlainTextLength(txtContent.Text) > newsSettings.TextEditorArticleMaxChar)
            {
                lblMainEditMessage.Text = "Main text entered is too large, please make it smaller.";
                lblMainEditMessage.CssClass = "NormalRed";
                return false;
            }

            return true;
        }

        private static int PlainTextLength(string html)
        {
            // Tags are stripped before decoding, so "<p>a &amp; b</p>" counts as "a & b", which is
            // 5. A null text counts 0.
            return HttpUtility.HtmlDecode(Regex.Replace(html ?? string.Empty, "<[^>]*>", string.Empty)).Trim().Length;
        }

        protected void lbRemoveDetailsImage_Click(object sender, EventArgs e)
        {
            // Nothing is written to the database here; only the form, the hidden picture id and
            // view state change.
            ViewState["DefaultGalleryImageUrl"] = "";
            imgDetailsArticleImage.ImageUrl = "";
            imgDetailsArticleImage.Visible = false;
            hfDetailsArticlePictureID.Value = "-1";
            cbAddDetailsImage.Checked = false;
            divRemoveDetailsImage.Visible = false;
            divAddDetailsImageMessage.Visible = true;
        }
    }
}
