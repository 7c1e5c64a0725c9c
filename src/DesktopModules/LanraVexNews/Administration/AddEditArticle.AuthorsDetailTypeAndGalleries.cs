/*
 * Handles the postback events of the article add/edit admin page in three areas: picking the
 * article's author, picking how the article's details are shown, and attaching image galleries to
 * the article. For authors, the role drop-down rebuilds the author drop-down from that role's
 * members, and the author name box is filled from the stored author, the current user or the
 * chosen author. For details, the detail-type radio list is mapped to an ArticleDetailType that
 * decides which panels are visible, and the theme drop-down fills the template lists from files in
 * the theme's folder. For galleries, a category drop-down feeds a gallery drop-down, which feeds
 * the media grid through the first select parameter of odsArticleImages. The list of integrated
 * galleries is kept in ViewState["IncGalleryList"] between postbacks, so each handler reads it
 * into IntegratedGalleries, changes it, rebinds repIncludedGalleries and stores it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.UI.UserControls;

using EvriRen.Modules.LanraVexnews.Library;


using static EvriRen.Modules.LanraVexNews.SettingsController;
using Newtonsoft.Json;
using System.IO;


namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        /// <summary>
        /// For a real role (not "-1") this resets the author name to a default and rebuilds
        /// ddlAuthors from that role's users. Otherwise it first runs
        /// ddlAuthors_SelectedIndexChanged, which takes its no-role branch and restores a default
        /// name, and then reduces ddlAuthors to the single placeholder item.
        /// </summary>
        protected void ddlRoles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlRoles.SelectedValue != "-1")
            {
                UserInfo article_author;
                // The default name comes from the edited article's stored UserID in edit mode, and
                // from the signed-in user for a new article.
                if (this.IsArticleEditMode)
                {
                    if (this.Article_EDITING.UserID.HasValue)
                    {
                        article_author = new UserController().GetUser(this.PortalId, this.Article_EDITING.UserID.Value);
                        if (article_author != null)
                        {
                            tbArticleAuthorName.Text = GetFullName(article_author);
                        }
                        else
                        {
                            // The stored author could not be loaded, so the name box gets marker
                            // text instead of a name.
                            tbArticleAuthorName.Text = "BAD_REFERENCE";
                        }

                    }
                    else
                    {
                        tbArticleAuthorName.Text = "BAD_REFERENCE";
                    }
                }
                else
                {
                    tbArticleAuthorName.Text = GetFullName(this.UserInfo);
                }




                // Each member of the role becomes one item, with the full name as text and the
                // user ID as a string value.
                List<ListItem> authorList = new List<ListItem>();

                foreach (UserInfo u in new RoleController().GetUsersByRoleName(this.PortalId, ddlRoles.SelectedItem.Text))
                {
                    authorList.Add(new ListItem(GetFullName(u), u.UserID.ToString()));
                }

                // The administrator role is recognised by comparing its ID as a string. For that
                // role, user 1 is added if the role query did not already return that user.
                if (ddlRoles.SelectedValue == base.PortalSettings.AdministratorRoleId.ToString())
                {
                    // Values are user IDs stored as strings, so the check compares against "1"
                    // rather than the number 1.
                    if (!authorList.Any(l => l.Value == "1"))
                    {
                        article_author = new UserController().GetUser(this.PortalId, 1);
                        if (article_author != null)
                        {
                            authorList.Add(new ListItem(GetFullName(article_author), article_author.UserID.ToString()));
                        }


                    }

                }

                // Sorts by display text with string.CompareTo, so "Ann Lee" comes before "Bob
                // Ray". Sorting runs before the placeholder is inserted, so the placeholder is not
                // moved by it.
                authorList.Sort(delegate(ListItem first, ListItem second)
                {
                    return first.Text.CompareTo(second.Text);
                });

                // The placeholder, with value "-1" and text from _(17003), goes in at index 0 so
                // it is always the first item.
                authorList.Insert(0, new ListItem(_(17003), "-1"));

                // Items are cleared before binding so the previous role's authors do not remain in
                // the list.
                ddlAuthors.Items.Clear();
                ddlAuthors.DataSource = authorList;
                ddlAuthors.DataTextField = "text";
                ddlAuthors.DataValueField = "Value";
                ddlAuthors.DataBind();


            }
            else
            {
                ddlAuthors_SelectedIndexChanged(sender, e);

                ddlAuthors.Items.Clear();
                ddlAuthors.Items.Add(new ListItem(_(17003), "-1"));
            }
        }




        /// <summary>
        /// When a role is selected, the chosen author's display text is copied into the name box;
        /// if the placeholder is selected, its text is copied. With no role, the name falls back to
        /// the stored author or the current user.
        /// </summary>
        protected void ddlAuthors_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlRoles.SelectedValue != "-1")
            {
                tbArticleAuthorName.Text = ddlAuthors.SelectedItem.Text;
            }
            else
            {
                // Unlike the roles handler, this falls back to the current user's name whenever
                // the stored author is missing or cannot be loaded.
                if (this.IsArticleEditMode)
                {
                    if (this.Article_EDITING.UserID.HasValue)
                    {
                        UserInfo article_author = new UserController().GetUser(this.PortalId, this.Article_EDITING.UserID.Value);
                        if (article_author != null)
                        {
                            tbArticleAuthorName.Text = GetFullName(article_author);
                        }
                        else
                        {
                            tbArticleAuthorName.Text = GetFullName(this.UserInfo);
                        }

                    }
                    else
                    {
                        tbArticleAuthorName.Text = GetFullName(this.UserInfo);
                    }
                }
                else
                {
                    tbArticleAuthorName.Text = GetFullName(this.UserInfo);
                }
            }
        }



        protected void rblDetailType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Passes false for langHadChanged, so an already filled pages list is kept rather than
            // reloaded.
            ApplyDetailTypeVisibility(ctlURL, pnlDetailTypeText, pnlDetailTypePage, pnlArticleDetailTypePage, ddlDetailTypePage, ParseDetailType(rblDetailType.SelectedValue), false);
        }

        /// <summary>
        /// Maps the radio values to the enum. For example, "Link" gives URLDetail and "siteURL"
        /// gives URL; any other value, including an empty one, gives PageDetail.
        /// </summary>
        private ArticleDetailType ParseDetailType(string value)
        {

            switch (value)
            {
                case "siteURL":
                    return ArticleDetailType.URL;
                case "Text":
                    return ArticleDetailType.DetailText;
                case "Page":
                    return ArticleDetailType.PageDetail;
                case "File":
                    return ArticleDetailType.FileDetail;
                case "Link":
                    return ArticleDetailType.URLDetail;
                default:
                    return ArticleDetailType.PageDetail;
            }
        }

        /// <summary>
        /// Loads the page list only once: it returns early if the list already has items and the
        /// language is unchanged. After a language change it clears the list and reloads it.
        /// </summary>
        private void LoadPortalTabs(DropDownList ddl, bool langHadChanged)
        {
            if (ddl.Items.Count > 0 && !langHadChanged)
                return;

            if (langHadChanged)
                ddl.Items.Clear();

            // The tabs are ordered by sort order for the culture in ddlCLLanguageSelect after a
            // language change, and for the portal's default language otherwise.
            ddl.DataSource = TabController.GetPortalTabs(TabController.GetTabsBySortOrder(this.PortalId, (langHadChanged)?ddlCLLanguageSelect.SelectedValue:this.PortalSettings.DefaultLanguage, true), Null.NullInteger,
        false, string.Empty, true, false, false, true, false);
            ddl.DataBind();

        }

        /// <summary>
        /// Hides all four controls first and then shows only what the chosen type needs. DetailText
        /// shows the text panel, PageDetail shows both detail panels and loads the pages, and File
        /// and URL detail show the URL control. URL and any other value leave everything hidden.
        /// </summary>
        private void ApplyDetailTypeVisibility(UrlControl urlContol, Panel pnlTextType, Panel pnlDetailType, Panel pnlArticleDetailType, DropDownList ddldetailPage, ArticleDetailType articleDetailType, bool langHadChanged)
        {
            pnlTextType.Visible = false;
            pnlDetailType.Visible = false;
            urlContol.Visible = false;
            pnlArticleDetailType.Visible = false;

            switch (articleDetailType)
            {

                case ArticleDetailType.DetailText:
                    pnlTextType.Visible = true;
                    break;

                case ArticleDetailType.PageDetail:
                    pnlDetailType.Visible = true;
                    pnlArticleDetailType.Visible = true;
                    LoadPortalTabs(ddldetailPage, langHadChanged);
                    break;

                // For file details the URL control is limited to picking and uploading files, with
                // the tab and URL pickers off.
                case ArticleDetailType.FileDetail:
                    pnlDetailType.Visible = true;
                    urlContol.Visible = true;
                    urlContol.ShowFiles = true;
                    urlContol.ShowTabs = false;
                    urlContol.ShowUrls = false;
                    urlContol.ShowUpLoad = true;
                    break;

                // For link details the URL control shows only URL entry, and files, tabs and
                // upload are off.
                case ArticleDetailType.URLDetail:
                    pnlDetailType.Visible = true;
                    urlContol.Visible = true;
                    urlContol.ShowFiles = false;
                    urlContol.ShowTabs = false;
                    urlContol.ShowUrls = true;
                    urlContol.ShowUpLoad = false;
                    break;
            }
        }

        /// <summary>
        /// Clears all six template lists and refills them from
        /// ArticleDetailTemplatesPacks/&lt;theme&gt;/, where the theme is read from
        /// ddlArticleDetailsTheme, not from the sender. The subfolder lists are filled only if the
        /// theme folder exists, but the display style list is rebuilt either way.
        /// </summary>
        protected void ddlArticleDetailsFolder_SelectedIndexChanged(object sender, EventArgs e)
        {
            ddlDetailsDocumentsTemplate.Items.Clear();
            ddlDetailsLinksTemplate.Items.Clear();
            ddlDetailsRelatedArticlesTemplate.Items.Clear();
            ddlGravityGallerySelectTemplate.Items.Clear();
            ddlArticleDetailsTemplate.Items.Clear();
            ddlCommentsTemplate.Items.Clear();
            DirectoryInfo dinfo = new DirectoryInfo(Server.MapPath(base._ControlPath + "ArticleDetailTemplatesPacks/" + ddlArticleDetailsTheme.SelectedValue + "/"));
            if (dinfo.Exists)
            {
                // The file names become the item text. A file such as "ArticleDetailComments.html"
                // matches both this pattern and "*Comment*.*", so it shows up in both lists.
                FileInfo[] templatesDetails = dinfo.GetFiles("ArticleDetail*.*");
                foreach (FileInfo fi in templatesDetails)
                {
                    ddlArticleDetailsTemplate.Items.Add(fi.Name);
                }

                FileInfo[] templatesComment = dinfo.GetFiles("*Comment*.*");
                foreach (FileInfo fi in templatesComment)
                {
                    ddlCommentsTemplate.Items.Add(fi.Name);
                }

                dinfo = new DirectoryInfo(Server.MapPath(base._ControlPath + "ArticleDetailTemplatesPacks/" + ddlArticleDetailsTheme.SelectedValue + "/Documents/"));
                if (dinfo.Exists)
                {
                    // Matches on the lower-cased name prefix, so both "Documents_List.html" and
                    // "documents.htm" are listed.
                    FileInfo[] templatesDetailsDocuments = dinfo.GetFiles().Where(f => f.Name.ToLower().StartsWith("documents") || f.Name.ToLower().StartsWith("documents")).ToArray();
                    foreach (FileInfo fi in templatesDetailsDocuments)
                    {
                        ddlDetailsDocumentsTemplate.Items.Add(new ListItem(fi.Name, fi.Name));
                    }
                }

                dinfo = new DirectoryInfo(Server.MapPath(base._ControlPath + "ArticleDetailTemplatesPacks/" + ddlArticleDetailsTheme.SelectedValue + "/Links/"));
                if (dinfo.Exists)
                {
                    // Accepts two prefixes, so "Links_Basic.html" and "Urls_Table.html" both
                    // become link templates.
                    FileInfo[] templatesDetailsLinks = dinfo.GetFiles().Where(f => f.Name.ToLower().StartsWith("links") || f.Name.ToLower().StartsWith("urls")).ToArray();
                    foreach (FileInfo fi in templatesDetailsLinks)
                    {
                        ddlDetailsLinksTemplate.Items.Add(new ListItem(fi.Name, fi.Name));
                    }
                }

                dinfo = new DirectoryInfo(Server.MapPath(base._ControlPath + "ArticleDetailTemplatesPacks/" + ddlArticleDetailsTheme.SelectedValue + "/RelatedArticles/"));
                if (dinfo.Exists)
                {
                    // Only files whose lower-cased names start with "relatedarticles" are offered
                    // as related-article templates.
                    FileInfo[] templatesDetailsRelatedArticles = dinfo.GetFiles().Where(f => f.Name.ToLower().StartsWith("relatedarticles") || f.Name.ToLower().StartsWith("relatedarticles")).ToArray();
                    foreach (FileInfo fi in templatesDetailsRelatedArticles)
                    {
                        ddlDetailsRelatedArticlesTemplate.Items.Add(new ListItem(fi.Name, fi.Name));
                    }
                }




                dinfo = new DirectoryInfo(Server.MapPath(base._ControlPath + "ArticleDetailTemplatesPacks/" + ddlArticleDetailsTheme.SelectedValue + "/GravityGallery/"));
                if (dinfo.Exists)
                {
                    // Only files named with the "galleryselect" prefix, in any case, are offered
                    // as gallery selection templates.
                    FileInfo[] gravityGalleryTemplates = dinfo.GetFiles().Where(f => f.Name.ToLower().StartsWith("galleryselect")).ToArray();
                    if (gravityGalleryTemplates.Length > 0)
                    {
                        foreach (FileInfo fi in gravityGalleryTemplates)
                        {
                            ddlGravityGallerySelectTemplate.Items.Add(new ListItem(fi.Name, fi.Name));
                        }

                    }


                }


            }

            // Display style always starts with the item from _(34624), followed by any
            // "Def_Style_" files found in the theme's DisplayStyles folder.
            ddlDisplayStyle.Items.Clear();
            ddlDisplayStyle.Items.Add(new ListItem(_(34624), ""));
            dinfo = new DirectoryInfo(Server.MapPath(base._ControlPath + "ArticleDetailTemplatesPacks/" + ddlArticleDetailsTheme.SelectedValue + "/DisplayStyles/"));
            if (dinfo.Exists)
            {
                FileInfo[] templatesDetails = dinfo.GetFiles("Def_Style_*.*");
                foreach (FileInfo fi in templatesDetails)
                {
                    ddlDisplayStyle.Items.Add(fi.Name);
                }
            }
        }




        /// <summary>
        /// Rebuilds the gallery list for the selected category, starting with a "-1" placeholder.
        /// The data call is given the module setting UserCanSeeOnlyTheirGalleries and the current
        /// user ID. The category value must convert to an integer, and the placeholder category
        /// passes -1. It ends by refreshing the media grid through the gallery handler.
        /// </summary>
        protected void ddlCategories_SelectedIndexChanged(object sender, EventArgs e)
        {

            ddlGaleries.Items.Clear();
            ddlGaleries.Items.Add(new ListItem(_(34625), "-1"));
            ddlGaleries.DataSource = DataAccess.GetCatGalleriesByUserID(Convert.ToInt32(ddlCategories.SelectedValue), GetModuleSettings().UserCanSeeOnlyTheirGalleries, base.UserId);
            ddlGaleries.DataBind();
            ddlGaleries_SelectedIndexChanged(sender, e);
        }


        protected void ddlGaleries_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the placeholder, so the grid is rebound only when a real gallery is
            // selected.
            if (ddlGaleries.SelectedIndex > 0)
            {
                // When editing a revision, selecting a gallery marks the shared custom gallery as
                // being edited.
                if (IS_ARTICLE_REVISION)
                    this.EditingSharedCustomGallery = true;                    

                this.pnlGalleryMediaUpload.Visible = true;
                // The chained assignment stores the gallery ID both in the curentActiveGalleryId
                // hidden field and in the image data source's first parameter. This keeps the
                // grid's query and later postbacks on the same gallery.
                this.odsArticleImages.SelectParameters[0].DefaultValue = curentActiveGalleryId.Value = ddlGaleries.SelectedValue;
                this.gvArticleMediaList.DataSourceID = odsArticleImages.ID;
                this.gvArticleMediaList.DataBind();

            }
        }

        /// <summary>
        /// When the gallery list holds more than one item, the selection is reset to the first item
        /// and the gallery handler runs again.
        /// </summary>
        protected void ddlCategories_DataBound(object sender, EventArgs e)
        {
            if (ddlGaleries.Items.Count > 1)
            {
                ddlGaleries.SelectedIndex = 0;
                ddlGaleries_SelectedIndexChanged(sender, e);
            }
        }

        protected void ddlGaleries_DataBound(object sender, EventArgs e)
        {
            // With no items at all after binding, the upload panel and the media grid are hidden.
            if (ddlGaleries.Items.Count < 1)
            {
                pnlGalleryMediaUpload.Visible = false;
                this.gvArticleMediaList.Visible = false;
            }
        }

        /// <summary>
        /// Reloads the portal's gallery categories behind a "-1" item, then cascades into the
        /// gallery list and the media grid.
        /// </summary>
        protected void btnRefrehsData_Click(object sender, EventArgs e)
        {
            ddlCategories.Items.Clear();
            ddlCategories.Items.Add(new ListItem(_(34624), "-1"));
            ddlCategories.DataSource = DataAccess.GetGalleryCategories(base.PortalId);
            ddlCategories.DataBind();
            ddlCategories_SelectedIndexChanged(sender, e);

        }

        /// <summary>
        /// Adds the selected gallery to the integrated list unless its ID is already there. The new
        /// entry gets ArticleID -1 and takes its name from the drop-down text.
        /// </summary>
        protected void btnIntegGallery_Click(object sender, EventArgs e)
        {
            if (ddlGaleries.SelectedIndex > 0)
            {
                string galleryId = ddlGaleries.SelectedValue;

                // The list comes from ViewState so that entries added on earlier postbacks are
                // kept. A missing entry starts an empty list.
                IntegratedGalleries = (ViewState["IncGalleryList"] as List<ArticleIntegratedGallery>);
                if (IntegratedGalleries == null)
                {
                    IntegratedGalleries = new List<ArticleIntegratedGallery>();
                }
                bool addInc = true;
                foreach (ArticleIntegratedGallery g in IntegratedGalleries)
                {
                    // Compares IDs as strings, so the selected value "12" matches a stored
                    // GalleryID of 12.
                    if (galleryId == g.GalleryID.ToString())
                    {
                        addInc = false;
                    }
                }

                if (addInc)
                {
                    pnlIncludedGalleries.Visible = true;
                    IntegratedGalleries.Add(new ArticleIntegratedGallery() { ArticleID = -1, GalleryID = Convert.ToInt32(galleryId), GalleryName = ddlGaleries.SelectedItem.Text });
                    repIncludedGalleries.DataSource = IntegratedGalleries;
                    repIncludedGalleries.DataBind();
                    // The changed list is written back to ViewState, which is the only place it is
                    // kept between postbacks.
                    ViewState["IncGalleryList"] = IntegratedGalleries;
                }

            }
        }

        /// <summary>
        /// Switches the view to the article's own gallery, whose ID is in hfGalID. If hfGalID does
        /// not parse as an integer, the grid's source is set but the grid is not rebound and the
        /// active gallery ID stays as it was.
        /// </summary>
        protected void lbArticleGallery_Click(object sender, EventArgs e)
        {
            this.EditingSharedCustomGallery =  false;
            this.ViewState["display"] = "default";

            int galleryId=0;         
            this.gvArticleMediaList.DataSourceID = odsArticleImages.ID;

            if(int.TryParse(hfGalID.Value, out galleryId))
            {
                this.curentActiveGalleryId.Value = hfGalID.Value;
                this.odsArticleImages.SelectParameters[0].DefaultValue = hfGalID.Value;
                this.gvArticleMediaList.DataBind();
            }

            pnlArticleGalleryUpload.Visible = true;
            pnlSharedGalleryUpload.Visible = false;
            pnlCustomIntegrationAndUpload.Visible = false;
            pnlCustomGalleryManager.Visible = false;

            // The tab that has the extra "LinkButton1_Link1" class is the one marked as current;
            // the other two get the plain class.
            lbSharedArticleGalleryImages.CssClass = "LinkButton1";
            lbArticleGalleryImages.CssClass = "LinkButton1 LinkButton1_Link1";
            lbCustomGallery.CssClass = "LinkButton1";
        }

        /// <summary>
        /// Switches the grid to the shared images source. In revision mode the shared upload panel
        /// stays hidden, and the active gallery ID is taken from hfSharedGalID.
        /// </summary>
        protected void lbSharedArticleGallery_Click(object sender, EventArgs e)
        {
            if (IS_ARTICLE_REVISION)
                this.EditingSharedCustomGallery = true;  

            this.ViewState["display"] = "custom";
            this.gvArticleMediaList.DataSourceID = odsSharedImages.ID;
            this.gvArticleMediaList.DataBind();
            pnlArticleGalleryUpload.Visible = false;

            if (IS_ARTICLE_REVISION)
                pnlSharedGalleryUpload.Visible = false;
            else
                pnlSharedGalleryUpload.Visible = true;

            pnlCustomIntegrationAndUpload.Visible = false;
            pnlCustomGalleryManager.Visible = false;

            lbSharedArticleGalleryImages.CssClass = "LinkButton1 LinkButton1_Link1";
            lbArticleGalleryImages.CssClass = "LinkButton1";
            lbCustomGallery.CssClass = "LinkButton1";

            curentActiveGalleryId.Value = hfSharedGalID.Value;
        }

        protected void lbCustomGallery_Click(object sender, EventArgs e)
        {

            // "custom" is stored in ViewState even when gallery integration is off, and in that
            // case nothing else changes.
            this.ViewState["display"] = "custom";
            if (IsGalleryIntegrationEnabled)
            {
                if (IS_ARTICLE_REVISION)
                    this.EditingSharedCustomGallery = true;

                this.gvArticleMediaList.DataSourceID = odsArticleImages.ID;
                // DataSource is cleared because ASP.NET rejects a data-bound control that has both
                // DataSource and DataSourceID set.
                this.gvArticleMediaList.DataSource = null;
                pnlArticleGalleryUpload.Visible = false;
                pnlSharedGalleryUpload.Visible = false;
                pnlCustomIntegrationAndUpload.Visible = true;
                pnlCustomGalleryManager.Visible = true;

                lbSharedArticleGalleryImages.CssClass = "LinkButton1";
                lbArticleGalleryImages.CssClass = "LinkButton1";
                lbCustomGallery.CssClass = "LinkButton1 LinkButton1_Link1";
            }
        }

        protected void lbDisplayArticleGallery_Click(object sender, EventArgs e)
        {
            ToggleDisplayGallery(true);


        }

        protected void lbRemoveDisplayArticleGallery_Click(object sender, EventArgs e)
        {
            ToggleDisplayGallery(false);
        }

        /// <summary>
        /// Adds or removes the article's own gallery (hfGalID) in the integrated list. A true
        /// argument adds it once and swaps the display panel for the remove panel; a false argument
        /// removes it and swaps the panels back.
        /// </summary>
        private void ToggleDisplayGallery(bool AddThisItem)
        {

            //if addItem Then make sure it is not already in the list
            if (AddThisItem)
            {
                bool AddThisInclude = true;

                this.IntegratedGalleries = (this.ViewState["IncGalleryList"] as List<ArticleIntegratedGallery>);
                if (IntegratedGalleries != null)
                {
                    if (IntegratedGalleries.Count > 0)
                    {
                        foreach (ArticleIntegratedGallery g in IntegratedGalleries)
                        {
                            if (g.GalleryID.ToString() == hfGalID.Value)
                            {
                                AddThisInclude = false;
                            }
                        }
                    }
                }
                else
                {

                    IntegratedGalleries = new List<ArticleIntegratedGallery>();
                }


                if (AddThisInclude)
                {
                    // The new entry gets the edited article's ID, or -1 for an unsaved article,
                    // and is named after the title currently typed in tbArticleTitle. hfGalID must
                    // hold an integer here.
                    ArticleIntegratedGallery NewInclude = new ArticleIntegratedGallery();
                    if (this.IsArticleEditMode)
                    {
                        NewInclude.ArticleID = this.Article_EDITING.ArticleID;
                    }
                    else
                    {
                        NewInclude.ArticleID = -1;
                    }
                    NewInclude.GalleryID = Convert.ToInt32(hfGalID.Value);
                    NewInclude.GalleryName = tbArticleTitle.Text;
                    IntegratedGalleries.Add(NewInclude);
                }

                // The included list is shown and saved only when it holds at least one entry.
                if (IntegratedGalleries.Count > 0)
                {
                    pnlIncludedGalleries.Visible = true;
                    pnlDisplayArticleGallery.Visible = false;
                    repIncludedGalleries.DataSource = IntegratedGalleries;
                    repIncludedGalleries.DataBind();
                    this.ViewState["IncGalleryList"] = IntegratedGalleries;
                    this.pnlRemoveArticleGallery.Visible = true;
                }
            }
            else
            {
                this.IntegratedGalleries = (this.ViewState["IncGalleryList"] as List<ArticleIntegratedGallery>);
                if (IntegratedGalleries == null)
                {
                    IntegratedGalleries = new List<ArticleIntegratedGallery>();
                }
                int CNT = IntegratedGalleries.Count;
                // Walks backwards so that RemoveAt never shifts an item that has not been checked
                // yet. For example, with [5, 12, 12] and hfGalID "12", indices 2 and 1 are
                // removed, leaving [5].
                for (int I = CNT - 1; I >= 0; I += -1)
                {
                    if (IntegratedGalleries[I].GalleryID.ToString() == hfGalID.Value)
                    {
                        IntegratedGalleries.RemoveAt(I);

                    }
                }
                repIncludedGalleries.DataSource = IntegratedGalleries;
                repIncludedGalleries.DataBind();
                pnlDisplayArticleGallery.Visible = true;
                pnlRemoveArticleGallery.Visible = false;
                if (IntegratedGalleries.Count < 1)
                {
                    pnlIncludedGalleries.Visible = false;
                }
                ViewState["IncGalleryList"] = IntegratedGalleries;
            }
        }

        /// <summary>
        /// A "showGallery" command carries a gallery ID. The article's own gallery opens the
        /// article tab; any other gallery opens the custom tab with that gallery's category and
        /// gallery selected. A "RemoveInclude" command carries a list position instead.
        /// </summary>
        protected void repIncludedGalleries_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName == "showGallery")
            {
                if (e.CommandArgument.ToString() == hfGalID.Value)
                {
                    lbArticleGallery_Click(source, e);
                }
                else
                {
                    lbCustomGallery_Click(source,e);
                    // The category is looked up and selected first, because the category handler
                    // rebuilds ddlGaleries from it. The gallery is selected only after that, and
                    // is skipped if it is not in the rebuilt list.
                    int CategoryID = DataAccess.SelectGalleryCategory(Convert.ToInt32(e.CommandArgument.ToString()));
                    if (ddlCategories.Items.FindByValue(CategoryID.ToString()) !=null)
                    {
                        ddlCategories.SelectedValue = CategoryID.ToString();
                    }
                    ddlCategories_SelectedIndexChanged(source, e);
                    if (ddlGaleries.Items.FindByValue(e.CommandArgument.ToString()) != null)
                    {
                        ddlGaleries.SelectedValue = e.CommandArgument.ToString();
                    }
                    ddlGaleries_SelectedIndexChanged(source, e);
                    
                                      
                }

            }
            else if (e.CommandName == "RemoveInclude")
            {
                IntegratedGalleries = (ViewState["IncGalleryList"] as List<ArticleIntegratedGallery>);
                // The argument is used as an index into the list, not as a gallery ID. It lines up
                // with the repeater rows only because the repeater is bound to this same list in
                // the same order.
                IntegratedGalleries.RemoveAt(Convert.ToInt32(e.CommandArgument));
                repIncludedGalleries.DataSource = IntegratedGalleries;
                repIncludedGalleries.DataBind();
                // The removed row's own hfGalID shows which gallery went away. If it was the
                // article's own gallery, the display panel comes back and the remove panel is
                // hidden.
                HiddenField hfDelGalID = (HiddenField)e.Item.FindControl("hfGalID");
                if (hfDelGalID != null)
                {
                    if (hfDelGalID.Value == hfGalID.Value)
                    {
                        pnlDisplayArticleGallery.Visible = true;
                        pnlRemoveArticleGallery.Visible = false;
                    }
                }
                if (IntegratedGalleries.Count < 1)
                {
                    pnlIncludedGalleries.Visible = false;
                }
                ViewState["IncGalleryList"] = IntegratedGalleries;
            }
        }
    }
}
