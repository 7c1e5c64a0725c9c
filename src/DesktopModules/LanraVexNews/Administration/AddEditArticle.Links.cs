/*
 * Adds links to a news article from the editor form and fills the links grid. lbAddLink_Click
 * takes one of two paths. For an article already being edited, it writes Link rows and
 * article-link items through NewsLinksDB. For an article not yet saved, it builds LinkTemp entries
 * in a list read by GetLinkTemps and handed back to SetLinkTemps. In both paths rblCreateLinkType
 * picks one of four link kinds, and each kind checks its own input box and reports problems
 * through lblLinksInfo. BindArticleLinks rebinds gvArticleLinks, reading the revision's JSON when
 * IS_ARTICLE_REVISION is set and the database otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;

using DotNetNuke;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Entities.Users;
using DotNetNuke.Framework;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.Skins;
using DotNetNuke.UI.Skins.Controls;

using EvriRen.Modules.LanraVexNews;
using EvriRen.Modules.LanraVexnews;
using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        #region Events and Handlers 

        /// <summary>
        /// Adds one link from the form. When IsArticleEditMode holds, the link is stored at once
        /// and tied to Article_EDITING. Otherwise it is appended to the in-memory LinkTemp list. On
        /// success the entry boxes are cleared, a message goes to lblLinksInfo and gvArticleLinks
        /// is rebound.
        /// </summary>
        protected void lbAddLink_Click(object sender, EventArgs e)
        {
            if (IsArticleEditMode)
            {
                // Without the Links permission the click does nothing and shows no message. With a
                // LinkLimit set, the stored link count is checked before any input is read: for a
                // limit of 5 with 5 links stored, the red message below is shown and the method
                // returns.
                if (GetPermissions().Links)
                {
                    // updated for link limited support
                    if (GetPermissions().LinkLimit != null && NewsLinksDB.GetArticleLinksCount(Article_EDITING.ArticleID) >= GetPermissions().LinkLimit && GetPermissions().LinkLimit != null)
                    {
                        lblLinksInfo.Text = string.Format(_("This article already has the maximum number of links supported, {0}"), GetPermissions().LinkLimit);
                        lblLinksInfo.CssClass = "NormalRed";
                        return;
                    }

                    // insert is set only by the branches that need a new Link row. The
                    // ExistingLink branch attaches a stored link directly and leaves it false.
                    bool insert = false;
                    Link _link = new Link();
                    _link.PortalID = PortalId;
                    _link.UserID = UserId;
                    // On this path title and description are HTML-encoded before storage, while
                    // the unsaved-article path below keeps the raw text.
                    _link.Title = System.Web.HttpUtility.HtmlEncode(tbxLinkTitle.Text);
                    _link.Description = System.Web.HttpUtility.HtmlEncode(tbxLinkDescription.Text);
                    // Self is the default target; only the external branch switches it to
                    // NewWindow.
                    _link.Target = LinkTarget.Self;

                    // SelectedValue must parse as a byte; a blank or non-numeric value throws
                    // here, outside every try block in this method.
                    _link.Type = (LinkType)Convert.ToByte(rblCreateLinkType.SelectedValue);
                    switch (_link.Type)
                    {
                        case LinkType.ExternalLink:
                            _link.Target = LinkTarget.NewWindow;
                            try
                            {
                                if (tbxCustomLink.Text.Contains("://"))
                                    _link.URL = tbxCustomLink.Text;
                                else
                                    _link.URL = "http://" + tbxCustomLink.Text;

                                if (Uri.IsWellFormedUriString(_link.URL, UriKind.RelativeOrAbsolute))
                                {
                                    // The URL is stored without its scheme, which goes to Protocol
                                    // instead. A default port is dropped and any other port is
                                    // kept: https on port 443 stores host plus path, query and
                                    // fragment, while port 8080 stores host:8080 followed by the
                                    // same parts.
                                    UriBuilder newUri = new UriBuilder(_link.URL);
                                    if (newUri.Uri.IsDefaultPort)
                                    {
                                        _link.URL = newUri.Uri.Host + newUri.Uri.PathAndQuery + newUri.Uri.Fragment;
                                    }
                                    else
                                    {
                                        _link.URL = newUri.Uri.Host + ":" + newUri.Uri.Port + newUri.Uri.PathAndQuery + newUri.Uri.Fragment;
                                    }
                                    _link.Protocol = newUri.Uri.Scheme;
                                    insert = true;
                                }
                                else
                                {
                                    lblLinksInfo.Text = "URL specified is not valid!";
                                }
                            }
                            catch { lblLinksInfo.Text = "URL specified is not valid!"; }
                            break;
                        case LinkType.InternalTab:

                            try
                            {
                                int tabID;
                                // urlLinksIncluded.Url must hold a numeric tab ID; anything else
                                // leaves insert false and shows the message.
                                if (int.TryParse(urlLinksIncluded.Url, out tabID))
                                {
                                    _link.TabID = tabID;
                                    insert = true;
                                }
                                else
                                {
                                    lblLinksInfo.Text = "Cannot locate tab for in this portal for resource, ";
                                }

                            }
                            catch { }
                            break;
                        case LinkType.ExistingArticle:

                            try
                            {
                                int articleID;
                                if (int.TryParse(tbxExistingArticleID.Text, out articleID))
                                {
                                    // GetArticle is given the portal, module settings and
                                    // permissions. A null result counts as not found, and no link
                                    // is made.
                                    NewsDataController con = new NewsDataController(PortalSettings, UserInfo, GetNewsPortalConfig().DaylightSavingTime);
                                    Article article = con.GetArticle(PortalId, GetModuleSettings(), GetPermissions(), articleID);

                                    if (article != null)
                                    {
                                        _link.ArticleID = articleID;
                                        insert = true;
                                    }
                                    else
                                    {
                                        lblLinksInfo.Text = _("Cannot locate existing article for provided ID.");
                                    }
                                }
                                else
                                {
                                    lblLinksInfo.Text = _("Cannot parse ID for expecting integer.");
                                }
                            }
                            catch { lblLinksInfo.Text = _("An error occured while trying to insert link!"); }
                            break;
                        case LinkType.ExistingLink:
                            try
                            {
                                int linkID;
                                if (int.TryParse(tbxExistingLinksID.Text, out linkID))
                                {
                                    // No new Link row is made here. A found link is attached to
                                    // the article as-is through InsertArticleLinkItem, then this
                                    // branch itself clears the search boxes and refreshes the grid
                                    // and the limit. A null link or a LinkID of 0 ends with no
                                    // message.
                                    Link existingLink = NewsLinksDB.GetArticleLinkForAddControl(linkID, UserId);
                                    //if zero link did not exist or was not accessible
                                    if (existingLink != null && existingLink.LinkID != 0)
                                    {
                                        NewsLinksDB.InsertArticleLinkItem(Article_EDITING.ArticleID, linkID);
                                        tbxSearchLinkText.Text = "";
                                        tbxExistingLinksID.Text = "";
                                        BindArticleLinks(Article_EDITING.ArticleID);
                                        // updated for link limited support
                                        if (GetPermissions().LinkLimit != null)
                                            ApplyStoredLinkLimit();
                                    }
                                }
                                else
                                {
                                    lblLinksInfo.Text = _("Cannot parse ID for expecting integer.");
                                }
                            }
                            catch { }
                            break;
                    }

                    // A false insert means lblLinksInfo already holds the reason, or a swallowed
                    // exception left it unchanged.
                    if (insert)
                    {
                        // For an article revision the new link is saved hidden. After the article
                        // item is written, the link is also recorded in the revision list for
                        // RevisionHistoryEntryID.
                        if (IS_ARTICLE_REVISION)
                            _link.Visible = false;
                        // InsertLink returns the new link's ID. A result of 0 is read as failure,
                        // and then no article item is written.
                        int linkID = NewsLinksDB.InsertLink(_link);

                        if (linkID != 0)
                        {
                            tbxCustomLink.Text = "";
                            tbxLinkTitle.Text = "";
                            tbxLinkDescription.Text = "";
                            tbxSearchText.Text = "";
                            tbxExistingArticleID.Text = "";

                            // The article-link item needs the ID returned by InsertLink, so it
                            // must come after that call.
                            NewsLinksDB.InsertArticleLinkItem(Article_EDITING.ArticleID, linkID);
                            if (IS_ARTICLE_REVISION)
                                ArticleRevisions.ArticleRevisionsController.AddLinktToRevisionList(RevisionHistoryEntryID, linkID,Article_EDITING.ArticleID,false);

                            lblLinksInfo.Text = _("Link was successfully created!");
                            lblLinksInfo.CssClass = "Normal";

                            // The grid is reloaded through BindArticleLinks so the new link shows.
                            // ApplyStoredLinkLimit runs after it only when a limit is set.
                            BindArticleLinks(Article_EDITING.ArticleID);

                            // updated for link limited support
                            if (GetPermissions().LinkLimit != null)
                                ApplyStoredLinkLimit();
                        }
                        else { lblLinksInfo.Text = _("An error occured while trying to insert link!"); }
                    }
                }
            }
            else
            {
                // Unsaved-article path: links live in the list from GetLinkTemps until
                // SetLinkTemps receives it back. This path checks neither the Links permission nor
                // the stored link limit before adding; ApplyLinkCountLimit runs only once the
                // entry is in the list.
                List<LinkTemp> links = GetLinkTemps();

                LinkTemp _link = new LinkTemp();
                // "-1" marks an entry with no stored link. Only the ExistingLink branch replaces
                // it with a real ID.
                _link.LinkID = "-1";
                _link.Title = tbxLinkTitle.Text;
                _link.Description = tbxLinkDescription.Text;
                _link.Target = (byte)LinkTarget.Self;

                _link.Type = Convert.ToByte(rblCreateLinkType.SelectedValue);

                bool insert = false;

                LinkType type = (LinkType)Convert.ToByte(rblCreateLinkType.SelectedValue);
                switch (type)
                {
                    case LinkType.ExternalLink:
                        _link.Target = (byte)LinkTarget.NewWindow;
                        try
                        {
                            if (tbxCustomLink.Text.Contains("://"))
                                _link.URL = tbxCustomLink.Text;
                            else
                                _link.URL = "http://" + tbxCustomLink.Text;

                            if (Uri.IsWellFormedUriString(_link.URL, UriKind.RelativeOrAbsolute))
                            {
                                UriBuilder newUri = new UriBuilder(_link.URL);

                                if (newUri.Uri.IsDefaultPort)
                                {
                                    _link.URL = newUri.Uri.Host + newUri.Uri.PathAndQuery + newUri.Uri.Fragment;
                                }
                                else
                                {
                                    _link.URL = newUri.Uri.Host + ":" + newUri.Uri.Port + newUri.Uri.PathAndQuery + newUri.Uri.Fragment;
                                }
                                _link.Protocol = newUri.Uri.Scheme;
                                insert = true;
                            }
                            else
                            {
                                lblLinksInfo.Text = _("URL specified is not valid!");
                            }
                        }
                        catch { lblLinksInfo.Text = _("URL specified is not valid!"); }
                        break;
                    case LinkType.InternalTab:
                        try
                        {
                            int tabID;
                            if (int.TryParse(urlLinksIncluded.Url, out tabID))
                            {
                                _link.TabID = tabID;
                                insert = true;
                            }
                            else
                            {
                                lblLinksInfo.Text = _("Tab/Control selected is not valid!");
                            }

                        }
                        catch { }
                        break;
                    case LinkType.ExistingArticle:
                        try
                        {

                            int articleID;
                            if (int.TryParse(tbxExistingArticleID.Text, out articleID))
                            {
                                // The lookup mirrors the saved-article path. Here the found
                                // article's data is also kept in the entry, because no link row
                                // exists yet to read it from.
                                NewsDataController con = new NewsDataController(PortalSettings, UserInfo, GetNewsPortalConfig().DaylightSavingTime);
                                Article article = con.GetArticle(PortalId, GetModuleSettings(), GetPermissions(), articleID);

                                if (article != null)
                                {
                                    _link.ArticleID = articleID;
                                    // ExistingArticleData is a one-element XML snippet holding the
                                    // target article's title, title link, detail type and detail
                                    // data. Each value is attribute-encoded so that quotes or
                                    // angle brackets cannot break the markup.
                                    _link.ExistingArticleData = "<Article Title=\"" + System.Web.HttpUtility.HtmlAttributeEncode(article.Title) + "\" Link=\"" + System.Web.HttpUtility.HtmlAttributeEncode(article.TitleLink) + "\" DetailType=\"" + System.Web.HttpUtility.HtmlAttributeEncode(article.DetailType) + "\" DetailLink=\"" + System.Web.HttpUtility.HtmlAttributeEncode(article.DetailTypeData) + "\"></Article>";
                                    insert = true;
                                }
                                else
                                {
                                    lblLinksInfo.Text = _("Cannot locate existing article for provided ID.");
                                }
                            }
                            else
                            {
                                lblLinksInfo.Text = _("Cannot parse ID for expecting integer.");
                            }
                        }
                        catch { }
                        break;
                    case LinkType.ExistingLink:

                        try
                        {
                            int linkID;
                            if (int.TryParse(tbxExistingLinksID.Text, out linkID))
                            {
                                // The stored link is copied into the list entry, with its real ID
                                // and InUseByOther set, instead of creating a new link. Only a
                                // LinkID of 0 is turned away here.
                                Link link = NewsLinksDB.GetArticleLinkForAddControl(linkID, UserId);
                                //if zero link did not exist or was not accessible
                                if (link.LinkID != 0)
                                {
                                    _link.InUseByOther = true;
                                    _link.LinkID = linkID.ToString();
                                    _link.Title = link.Title;
                                    _link.Description = link.Description;
                                    _link.Target = (byte)link.Target;
                                    _link.Type = (byte)link.Type;
                                    // insert is already true before the type switch. If the
                                    // ExistingArticle case below fails to read its data, the entry
                                    // is still added, without ArticleID and ExistingArticleData.
                                    insert = true;

                                    switch (link.Type)
                                    {
                                        case LinkType.ExternalLink:
                                            _link.URL = link.URL;
                                            _link.Protocol = link.Protocol;
                                            break;
                                        case LinkType.InternalTab:
                                            _link.TabID = link.TabID.Value;
                                            insert = true;
                                            break;
                                        case LinkType.ExistingArticle:
                                            try
                                            {
                                                if (!string.IsNullOrEmpty(link.ExistingArticleData))
                                                {
                                                    // The stored snippet is parsed and its Article
                                                    // element is found with an XPath search from the
                                                    // root. A missing element leaves ArticleID unset.
                                                    XmlDocument doc = new XmlDocument();
                                                    doc.LoadXml(link.ExistingArticleData);
                                                    XmlNode nodeArticle = doc.DocumentElement;
                                                    XmlNode nodeAttribs = nodeArticle.SelectSingleNode("//Article");
                                                    //we have whats needed to show this article to user
                                                    if (nodeAttribs != null)
                                                    {
                                                        _link.ArticleID = link.ArticleID.Value;
                                                        _link.ExistingArticleData = "<Article Title=\"" + System.Web.HttpUtility.HtmlAttributeEncode(nodeAttribs.Attributes["Title"].Value) + "\" Link=\"" + System.Web.HttpUtility.HtmlAttributeEncode(nodeAttribs.Attributes["Title"].Value) + "\" DetailType=\"" + System.Web.HttpUtility.HtmlAttributeEncode(nodeAttribs.Attributes["Type"].Value) + "\" DetailLink=\"" + System.Web.HttpUtility.HtmlAttributeEncode(nodeAttribs.Attributes["Link"].Value) + "\"></Article>";
                                                        insert = true;
                                                    }
                                                }
                                            }
                                            catch { }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                lblLinksInfo.Text = _("Cannot parse ID for expecting integer.");
                            }
                        }
                        catch { }

                        break;
                }
                if (insert)
                {
                    // Position is one past the current largest: positions 1, 2 and 5 give 6. The
                    // nullable cast makes Max return null for an empty list instead of throwing,
                    // so the first entry gets 0 + 1 = 1.
                    _link.Position = (links.Max(x => (int?)x.Position) ?? 0) + 1;
                    links.Add(_link);

                    tbxCustomLink.Text = "";
                    tbxLinkTitle.Text = "";
                    tbxLinkDescription.Text = "";
                    tbxSearchText.Text = "";
                    tbxExistingArticleID.Text = "";
                    tbxSearchLinkText.Text = "";
                    tbxExistingLinksID.Text = "";
                    lblLinksInfo.Text = _("Link was successfully created!");
                    lblLinksInfo.CssClass = "Normal";
                    // The grid is bound straight from the in-memory list, which is then handed to
                    // SetLinkTemps with the new entry included.
                    gvArticleLinks.DataSource = links;
                    gvArticleLinks.DataBind();
                    SetLinkTemps(links);

                    if (GetPermissions().LinkLimit != null)
                        ApplyLinkCountLimit(links);
                }
            }
        }
        /// <summary>
        /// Loads the link grid for articleId. For a revision the links come from the revision's
        /// JSON, not from articleId: they are sorted by Position, and entries flagged Deleted are
        /// left out. Otherwise the grid shows NewsLinksDB.GetArticleLinksForEdit for the article.
        /// </summary>
        private void BindArticleLinks(int articleId)
        {
            if (IS_ARTICLE_REVISION)
            {
                string RevisionLinks = ArticleRevisionsController.SelectLinksRevisions(RevisionHistoryEntryID);
                List<LinkTempRevision> listRevisions = JsonHelper.Deserialize<List<LinkTempRevision>>(RevisionLinks);
                // A null list after deserializing is treated as no link data for the revision yet.
                // UpdateArticleLinkDataRevision is called and the JSON is read once more.
                if (listRevisions == null)
                {
                    UpdateArticleLinkDataRevision();
                    RevisionLinks = ArticleRevisionsController.SelectLinksRevisions(RevisionHistoryEntryID);
                    listRevisions = JsonHelper.Deserialize<List<LinkTempRevision>>(RevisionLinks);
                }
                if (listRevisions != null)
                    listRevisions = listRevisions.OrderBy(x => x.Position).ToList();

                List<LinkTemp> LinkTempList = new List<LinkTemp>();
                // If the list is still null, the grid is not rebound and keeps what it showed
                // before.
                if (listRevisions != null)
                {
                    foreach (LinkTempRevision linkRevision in listRevisions)
                    {
                        if (!linkRevision.Deleted) { LinkTempList.Add(linkRevision.LinkTemp); }
                    }
                    gvArticleLinks.DataSource = LinkTempList;
                    gvArticleLinks.DataBind();
                }
            }
            else
            {
                gvArticleLinks.DataSource = NewsLinksDB.GetArticleLinksForEdit(articleId);
                gvArticleLinks.DataBind();
            }
        }
        #endregion   
    }
}
