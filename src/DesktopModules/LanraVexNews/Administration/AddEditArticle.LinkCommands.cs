/*
 * Handles the row commands of the article links grid: deleting a link, moving it up or down, and
 * saving what was typed into a row being edited. For an article that already exists, and only with
 * the Links permission, changes go either into the revision's JSON link list through
 * ArticleRevisionsController or straight to the stored links through NewsLinksDB, depending on
 * IS_ARTICLE_REVISION. For an article not yet saved, the links live in the list read with
 * GetLinkTemps and written back with SetLinkTemps, and rows are identified by Position instead of
 * LinkID. A temporary entry that already carries a numeric LinkID also has its stored copy
 * updated. Afterwards the grid is rebound, either through BindArticleLinks or DataBind, or by
 * calling gvArticleLinks_RowUpdating with null event arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using DotNetNuke.UI.UserControls;
using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexNews;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        /// <summary>
        /// Runs for each command button in a gvArticleLinks row. e.CommandArgument holds the row
        /// index, which is used against both DataKeys and Rows. Edit mode reads the LinkID data key
        /// and new-article mode reads the Position data key, so the grid's keys must include
        /// whichever one the current mode reads.
        /// </summary>
        protected void gvArticleLinks_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
            // IsArticleEditMode chooses between links already stored for Article_EDITING and links
            // kept only in the temporary list of an article that has not been saved yet.
            if (IsArticleEditMode)
            {
                // Without the Links permission, no command is handled in edit mode and the method
                // ends with the grid unchanged.
                if (GetPermissions().Links)
                {
                    // Each case ends in a return, so nothing after this switch runs for a known
                    // command. A command name matching no case simply falls through to the end of
                    // the method.
                    switch (e.CommandName)
                    {
                        case "DeleteRecord":
                            int DeleteLinkID;

                            // The row index from CommandArgument selects the DataKey, and its
                            // LinkID value is read as text and converted back to an integer, so a
                            // non-numeric value makes Convert.ToInt32 throw.
                            DeleteLinkID = Convert.ToInt32(gvArticleLinks.DataKeys[Convert.ToInt32(e.CommandArgument)]["LinkID"].ToString());

                            // In a revision, the links are entries of the revision identified by
                            // RevisionHistoryEntryID rather than the stored link rows, so delete
                            // and move go through ArticleRevisionsController instead of
                            // NewsLinksDB.
                            if (IS_ARTICLE_REVISION)
                            {
                                EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.DeleteRevisionLink(RevisionHistoryEntryID, DeleteLinkID);
                                // After the entry is deleted, ReorganizeLinkPositions runs for the
                                // same revision so the remaining entries get their positions
                                // recomputed. The order matters: reorganizing first would still
                                // count the deleted link.
                                EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.ReorganizeLinkPositions(RevisionHistoryEntryID);
                            }
                            else
                            {
                                // For stored links, the delete is scoped by both LinkID and the
                                // ArticleID of the article being edited.
                                EvriRen.Modules.LanraVexNews.NewsLinksDB.DeleteLink(DeleteLinkID, Article_EDITING.ArticleID);
                            }
                            // The grid is reloaded from storage by ArticleID in both branches,
                            // before the link limit is looked at again.
                            BindArticleLinks(Article_EDITING.ArticleID);
                            // A LinkLimit without a value means this handler enforces no count, so
                            // ApplyStoredLinkLimit is only called when a limit is set.
                            if (GetPermissions().LinkLimit.HasValue)
                            {
                                ApplyStoredLinkLimit();
                            }
                            return;

                        case "MoveUp":
                            int MoveUpLinkID;

                            // Same key lookup as for delete: the row index picks the DataKey and
                            // its LinkID is converted to an integer.
                            MoveUpLinkID = Convert.ToInt32(gvArticleLinks.DataKeys[Convert.ToInt32(e.CommandArgument)]["LinkID"].ToString());
                            if (IS_ARTICLE_REVISION)
                            {
                                // The direction is passed as the integer value of Enums.UpOrDown.
                                // The revision call and the stored-link call receive the same Up
                                // or Down code.
                                EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.UpdateLinkRevisionPosition(RevisionHistoryEntryID, MoveUpLinkID, (int)Enums.UpOrDown.Up);
                            }
                            else
                            {
                                // For stored links, ExchangeArticleLinkPositions receives the
                                // article, the chosen link and the direction, and the grid is
                                // rebound from storage afterwards.
                                EvriRen.Modules.LanraVexNews.NewsLinksDB.ExchangeArticleLinkPositions(Article_EDITING.ArticleID, MoveUpLinkID, (int)Enums.UpOrDown.Up);
                            }
                            BindArticleLinks(Article_EDITING.ArticleID);
                            return;

                        case "MoveDown":
                            int MoveDownLinkID;

                            // Mirrors MoveUp with Enums.UpOrDown.Down. The row's LinkID is again
                            // read from DataKeys by row index.
                            MoveDownLinkID = Convert.ToInt32(gvArticleLinks.DataKeys[Convert.ToInt32(e.CommandArgument)]["LinkID"].ToString());
                            if (IS_ARTICLE_REVISION)
                            {
                                EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.UpdateLinkRevisionPosition(RevisionHistoryEntryID, MoveDownLinkID, (int)Enums.UpOrDown.Down);
                            }
                            else
                            {
                                EvriRen.Modules.LanraVexNews.NewsLinksDB.ExchangeArticleLinkPositions(Article_EDITING.ArticleID, MoveDownLinkID, (int)Enums.UpOrDown.Down);
                            }
                            BindArticleLinks(Article_EDITING.ArticleID);
                            return;

                        case "EditLink":

                            // The link is looked up in NewsLinksDB by LinkID and ArticleID even
                            // when editing a revision. In the revision branch only its LinkID is
                            // used afterwards. Outside revisions, its Type, Position and other
                            // fields feed the update.
                            Link TEMP_LINK = EvriRen.Modules.LanraVexNews.NewsLinksDB.GetArticleLink(Convert.ToInt32(gvArticleLinks.DataKeys[Convert.ToInt32(e.CommandArgument)]["LinkID"].ToString()), Article_EDITING.ArticleID);

                            // A LinkID of 0 from the lookup counts as not found. The whole edit is
                            // skipped and control goes straight to gvArticleLinks_RowUpdating at
                            // the end of the case.
                            if (TEMP_LINK.LinkID != 0)
                            {
                                // edited becomes true only when the type-specific target (website
                                // URL, page or article) is accepted. Changes to title,
                                // description, target or visibility are therefore saved only
                                // together with a valid target. If the type matches none of the
                                // three cases, nothing is saved.
                                bool edited = false;
                                // The row's controls are found by ID in the row that raised the
                                // command. A control missing from the template leaves a null
                                // reference that throws when its Text, SelectedValue or Checked is
                                // read.
                                GridViewRow row = gvArticleLinks.Rows[Convert.ToInt32(e.CommandArgument)];
                                TextBox TEMP_LINK_Title = (TextBox)row.FindControl("txtTitle");
                                TextBox TEMP_LINK_TextBox_Description = (TextBox)row.FindControl("txtDescription");
                                DropDownList TEMP_LINK_DropDownList_Target = (DropDownList)row.FindControl("ddlLinkTarget");
                                CheckBox TEMP_LINK_CheckBox_Visible = (CheckBox)row.FindControl("cbLinkVisible");


                                if (IS_ARTICLE_REVISION)
                                {
                                    // The revision keeps all its links as one JSON string. It is
                                    // deserialized into LinkTempRevision entries, changed in
                                    // memory, and serialized back whole when saving.
                                    string EXISTING_LINKS = EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.SelectLinksRevisions(RevisionHistoryEntryID);
                                    List<EvriRen.Modules.LanraVexNews.LinkTempRevision> collLinks = EvriRen.Modules.LanraVexnews.JsonHelper.Deserialize<List<EvriRen.Modules.LanraVexNews.LinkTempRevision>>(EXISTING_LINKS);

                                    // A null result from Deserialize, or a list without this link,
                                    // leaves the revision untouched, and the handler falls through
                                    // to gvArticleLinks_RowUpdating.
                                    if (collLinks != null)
                                    {
                                        // LinkTemp.LinkID is a string, so the numeric LinkID is
                                        // converted with ToString for the comparison. For example,
                                        // LinkID 42 matches an entry whose LinkTemp.LinkID is
                                        // "42".
                                        if (collLinks.Any(p => p.LinkTemp.LinkID == TEMP_LINK.LinkID.ToString()))
                                        {
                                            EvriRen.Modules.LanraVexNews.LinkTempRevision LINK_TEMP_REVISION = collLinks.FirstOrDefault(p => p.LinkTemp.LinkID == TEMP_LINK.LinkID.ToString());
                                            // ItemIndex remembers where the entry sits, so the
                                            // changed entry can be written back at the same place
                                            // in the list.
                                            int ItemIndex = collLinks.IndexOf(LINK_TEMP_REVISION);

                                            LINK_TEMP_REVISION.LinkTemp.Visible = TEMP_LINK_CheckBox_Visible.Checked;
                                            // Title and description are HTML-encoded before
                                            // storing, so typed text such as <b> is kept as
                                            // &lt;b&gt;.
                                            LINK_TEMP_REVISION.LinkTemp.Title = HttpUtility.HtmlEncode(TEMP_LINK_Title.Text);
                                            LINK_TEMP_REVISION.LinkTemp.Description = HttpUtility.HtmlEncode(TEMP_LINK_TextBox_Description.Text);
                                            // The selected value of ddlLinkTarget is parsed as a
                                            // 16-bit number and then narrowed to the byte the
                                            // revision entry holds.
                                            LINK_TEMP_REVISION.LinkTemp.Target = (byte)Convert.ToInt16(TEMP_LINK_DropDownList_Target.SelectedValue);
                                            // A new position is taken only if txtLinkPosition
                                            // exists, parses as an integer and is greater than 0.
                                            // Blank, non-numeric, zero or negative input keeps the
                                            // entry's current position. ReorganizeLinkPositions is
                                            // called after the save.
                                            TextBox TxtLinkPosition = (TextBox)row.FindControl("txtLinkPosition");
                                            if (TxtLinkPosition != null)
                                            {
                                                int position = 0;
                                                if (Int32.TryParse(TxtLinkPosition.Text, out position))
                                                {
                                                    if (position > 0)
                                                    {
                                                        LINK_TEMP_REVISION.LinkTemp.Position = position;
                                                    }
                                                }

                                            }
                                            // GLOBAL is the default locale selection and is what
                                            // remains when localization is turned off.
                                            LINK_TEMP_REVISION.LinkTemp.SelectedLocales = GLOBAL;

                                            // With localization on, a selected GLOBAL item wins
                                            // over anything else selected. Otherwise the selected
                                            // locale values are joined, each followed by NEW_LINE.
                                            if (LocalizationEnabled)
                                            {
                                                bool hasGlobal = false;
                                                ListBox TempLinkListBox = (ListBox)row.FindControl("ListLinkLocales");
                                                foreach (ListItem li in TempLinkListBox.Items)
                                                {
                                                    if (li.Selected && li.Value == GLOBAL)
                                                    {
                                                        hasGlobal = true;
                                                        break;
                                                    }
                                                }

                                                // When GLOBAL is not selected, the selection is
                                                // rebuilt from scratch, starting from an empty
                                                // string.
                                                if (!hasGlobal)
                                                {
                                                    bool hasNone = true;
                                                    LINK_TEMP_REVISION.LinkTemp.SelectedLocales = "";
                                                    foreach (ListItem li in TempLinkListBox.Items)
                                                    {
                                                        if (li.Selected)
                                                        {
                                                            hasNone = false;
                                                            LINK_TEMP_REVISION.LinkTemp.SelectedLocales = LINK_TEMP_REVISION.LinkTemp.SelectedLocales + li.Value + NEW_LINE;
                                                        }
                                                    }
                                                    // TrimEnd only removes trailing comma characters
                                                    // from the joined value. If no item at all was
                                                    // selected, the value is replaced by GLOBAL just
                                                    // below.
                                                    LINK_TEMP_REVISION.LinkTemp.SelectedLocales = LINK_TEMP_REVISION.LinkTemp.SelectedLocales.TrimEnd(',');
                                                    if (hasNone)
                                                    {
                                                        LINK_TEMP_REVISION.LinkTemp.SelectedLocales = GLOBAL;
                                                    }
                                                }
                                            }

                                            // Type is stored on the entry as a number and cast to
                                            // LinkType. Each case reads a different row control to
                                            // get the link target.
                                            switch ((LinkType)LINK_TEMP_REVISION.LinkTemp.Type)
                                            {
                                                case LinkType.Website:


                                                    // Any exception in this block is swallowed by the
                                                    // empty catch. If it happens before edited is set,
                                                    // nothing is saved, and a message appears only if
                                                    // one was already set.
                                                    try
                                                    {
                                                        TextBox WebsiteLink = (TextBox)row.FindControl("txtType1");
                                                        if (WebsiteLink != null)
                                                        {
                                                            // Text that already contains IDENTIFY_PROTOCOL is
                                                            // used as typed. Anything else gets PROTOCOL_HTTP
                                                            // put in front before validation.
                                                            if (WebsiteLink.Text.Contains(IDENTIFY_PROTOCOL))
                                                            {
                                                                LINK_TEMP_REVISION.LinkTemp.URL = WebsiteLink.Text;
                                                            }
                                                            else
                                                            {
                                                                LINK_TEMP_REVISION.LinkTemp.URL = PROTOCOL_HTTP + WebsiteLink.Text;
                                                            }
                                                            // IsWellFormedUriString with RelativeOrAbsolute is
                                                            // the gate. When it rejects the text, URL has
                                                            // already been overwritten in memory, but edited
                                                            // stays false and the revision is not saved.
                                                            if (Uri.IsWellFormedUriString(LINK_TEMP_REVISION.LinkTemp.URL, UriKind.RelativeOrAbsolute))
                                                            {
                                                                UriBuilder linkuri = new UriBuilder(LINK_TEMP_REVISION.LinkTemp.URL);
                                                                if (linkuri.Uri.IsDefaultPort)
                                                                {
                                                                    LINK_TEMP_REVISION.LinkTemp.URL = linkuri.Uri.Host + linkuri.Uri.PathAndQuery + linkuri.Uri.Fragment;
                                                                }
                                                                else
                                                                {
                                                                    LINK_TEMP_REVISION.LinkTemp.URL = linkuri.Uri.Host + ":" + linkuri.Uri.Port + linkuri.Uri.PathAndQuery + linkuri.Uri.Fragment;
                                                                }
                                                                LINK_TEMP_REVISION.LinkTemp.Protocol = linkuri.Uri.Scheme;
                                                                edited = true;
                                                            }
                                                            else
                                                            {
                                                                // invalidEntry is shown both for a malformed address
                                                                // and for a row without the txtType1 box.
                                                                lblLinksInfo.Text = _("invalidEntry");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            lblLinksInfo.Text = _("invalidEntry");
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    break;
                                                case LinkType.Tab:
                                                    try
                                                    {
                                                        // The page picker is a UrlControl, and its Url value
                                                        // must parse as an integer page ID to be accepted.
                                                        UrlControl PageControl = (UrlControl)row.FindControl("ufLinksURLType2");
                                                        if (PageControl != null)
                                                        {
                                                            int tabid = 0;
                                                            // A Url that is not a plain integer, such as a file
                                                            // path or an external address, is rejected with
                                                            // invalidEntryTab and TabID is not changed.
                                                            if (Int32.TryParse(PageControl.Url, out tabid))
                                                            {
                                                                LINK_TEMP_REVISION.LinkTemp.TabID = tabid;
                                                                edited = true;
                                                            }
                                                            else
                                                            {
                                                                lblLinksInfo.Text = _("invalidEntryTab");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            lblLinksInfo.Text = _("invalidEntryTab");
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    break;
                                                case LinkType.Article:

                                                    try
                                                    {
                                                        TextBox articleIdBox = (TextBox)row.FindControl("txtType1");
                                                        if (articleIdBox != null)
                                                        {
                                                            int aid = 0;

                                                            if (Int32.TryParse(articleIdBox.Text, out aid))
                                                            {
                                                                // A NewsDataController is built for the current
                                                                // portal settings, user and the portal's daylight
                                                                // saving setting, so the article ID can be checked
                                                                // with the current module settings and permissions.
                                                                NewsDataController newsController = new NewsDataController(PortalSettings, UserInfo, GetNewsPortalConfig().DaylightSavingTime);

                                                                Article linkedArticle = newsController.GetArticle(PortalId, GetModuleSettings(), GetPermissions(), aid);

                                                                // An ID counts only if GetArticle returns an
                                                                // article. An ID that parses but finds nothing shows
                                                                // invalidEntryArticle, while text that is not an
                                                                // integer shows invalidEntryArticleID.
                                                                if (linkedArticle != null)
                                                                {
                                                                    LINK_TEMP_REVISION.LinkTemp.ArticleID = aid;
                                                                    edited = true;
                                                                }
                                                                else
                                                                {
                                                                    lblLinksInfo.Text = _("invalidEntryArticle");
                                                                }
                                                            }
                                                            else
                                                            {
                                                                lblLinksInfo.Text = _("invalidEntryArticleID");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            lblLinksInfo.Text = _("invalidEntryArticleID");
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    break;
                                            }
                                            // Only a validated target leads to a save. Otherwise
                                            // the in-memory changes are discarded and control
                                            // falls through to gvArticleLinks_RowUpdating.
                                            if (edited)
                                            {
                                                // The edited entry goes back at its index, the whole
                                                // list is re-serialized, and the revision's link
                                                // data is replaced with it.
                                                collLinks[ItemIndex] = LINK_TEMP_REVISION;
                                                EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsDB.UpdateArticleRevisionLinksRevisions(RevisionHistoryEntryID, EvriRen.Modules.LanraVexnews.JsonHelper.Serialize(collLinks));

                                                // ReorganizeLinkPositions runs after the save so
                                                // that a position typed into the row is applied
                                                // across the revision's links.
                                                EvriRen.Modules.LanraVexNews.ArticleRevisions.ArticleRevisionsController.ReorganizeLinkPositions(RevisionHistoryEntryID);
                                                // The revision branch returns here after a save.
                                                // When nothing was saved, it reaches the same
                                                // gvArticleLinks_RowUpdating call at the end of the
                                                // case instead.
                                                gvArticleLinks_RowUpdating(sender, null);
                                                return;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Outside a revision, the fields are set on the Link object
                                    // that was read from NewsLinksDB, again HTML-encoded.
                                    TEMP_LINK.Title = HttpUtility.HtmlEncode(TEMP_LINK_Title.Text);
                                    TEMP_LINK.Description = HttpUtility.HtmlEncode(TEMP_LINK_TextBox_Description.Text);
                                    // The parsed 16-bit value is cast to the LinkTarget enum, so
                                    // any number parses even if it names no defined target.
                                    TEMP_LINK.Target = (LinkTarget)Convert.ToInt16(TEMP_LINK_DropDownList_Target.SelectedValue);
                                    TEMP_LINK.Visible = TEMP_LINK_CheckBox_Visible.Checked;

                                    // AllLanguages starts as true and is cleared only when
                                    // specific locales other than GLOBAL are chosen. The chosen
                                    // locales are collected in locales and written only after the
                                    // link itself is saved.
                                    TEMP_LINK.AllLanguages = true;

                                    List<LinkLocale> locales = new List<LinkLocale>();

                                    // When localization is off, AllLanguages stays true and the
                                    // locale list stays empty, so saving leaves the link with no
                                    // locale rows.
                                    if (LocalizationEnabled)
                                    {
                                        bool hasGlobal = false;
                                        ListBox TempLinkListBox = (ListBox)row.FindControl("ListLinkLocales");
                                        foreach (ListItem li in TempLinkListBox.Items)
                                        {
                                            if (li.Selected && li.Value == GLOBAL)
                                            {
                                                hasGlobal = true;
                                                break;
                                            }
                                        }

                                        if (!hasGlobal)
                                        {
                                            bool hasNone = true;
                                            TEMP_LINK.AllLanguages = false;
                                            foreach (ListItem li in TempLinkListBox.Items)
                                            {
                                                if (li.Selected)
                                                {
                                                    hasNone = false;
                                                    LinkLocale link = new LinkLocale();
                                                    link.LocaleCode = li.Value;
                                                    locales.Add(link);
                                                }
                                            }

                                            // Selecting no item is treated like GLOBAL:
                                            // AllLanguages returns to true and the collected list
                                            // stays empty.
                                            if (hasNone)
                                            {
                                                TEMP_LINK.AllLanguages = true;
                                            }
                                        }
                                    }

                                    // The same three target types as in the revision branch,
                                    // applied to the Link object. Tab and Article set TabID or
                                    // ArticleID on it.
                                    switch (TEMP_LINK.Type)
                                    {
                                        case LinkType.Website:


                                            // As above, an exception in this block is swallowed
                                            // and leaves edited false unless it was already set.
                                            try
                                            {
                                                TextBox WebsiteLink = (TextBox)row.FindControl("txtType1");
                                                if (WebsiteLink != null)
                                                {
                                                    if (WebsiteLink.Text.Contains(IDENTIFY_PROTOCOL))
                                                    {
                                                        TEMP_LINK.URL = WebsiteLink.Text;
                                                    }
                                                    else
                                                    {
                                                        TEMP_LINK.URL = PROTOCOL_HTTP + WebsiteLink.Text;
                                                    }
                                                    // As in the revision branch, rejected text has
                                                    // already been written to URL, but without edited
                                                    // set, UpdateLink is not called.
                                                    if (Uri.IsWellFormedUriString(TEMP_LINK.URL, UriKind.RelativeOrAbsolute))
                                                    {
                                                        UriBuilder linkuri = new UriBuilder(TEMP_LINK.URL);
                                                        if (linkuri.Uri.IsDefaultPort)
                                                        {
                                                            TEMP_LINK.URL = linkuri.Uri.Host + linkuri.Uri.PathAndQuery + linkuri.Uri.Fragment;
                                                        }
                                                        else
                                                        {
                                                            TEMP_LINK.URL = linkuri.Uri.Host + ":" + linkuri.Uri.Port + linkuri.Uri.PathAndQuery + linkuri.Uri.Fragment;
                                                        }
                                                        TEMP_LINK.Protocol = linkuri.Uri.Scheme;
                                                        edited = true;
                                                    }
                                                    else
                                                    {
                                                        lblLinksInfo.Text = _("invalidEntry");
                                                    }
                                                }
                                                else
                                                {
                                                    lblLinksInfo.Text = _("invalidEntry");
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            break;
                                        case LinkType.Tab:
                                            try
                                            {
                                                UrlControl PageControl = (UrlControl)row.FindControl("ufLinksURLType2");
                                                if (PageControl != null)
                                                {
                                                    int tabid = 0;
                                                    // The page ID must parse as an integer, as above.
                                                    if (Int32.TryParse(PageControl.Url, out tabid))
                                                    {
                                                        TEMP_LINK.TabID = tabid;
                                                        edited = true;
                                                    }
                                                    else
                                                    {
                                                        lblLinksInfo.Text = _("invalidEntryTab");
                                                    }
                                                }
                                                else
                                                {
                                                    lblLinksInfo.Text = _("invalidEntryTab");
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            break;
                                        case LinkType.Article:

                                            try
                                            {
                                                TextBox articleIdBox = (TextBox)row.FindControl("txtType1");
                                                if (articleIdBox != null)
                                                {
                                                    int aid = 0;

                                                    // Non-numeric text is reported with
                                                    // invalidEntryArticleID, an unknown article with
                                                    // invalidEntryArticle.
                                                    if (Int32.TryParse(articleIdBox.Text, out aid))
                                                    {
                                                        NewsDataController newsController = new NewsDataController(PortalSettings, UserInfo, GetNewsPortalConfig().DaylightSavingTime);
                                                        Article linkedArticle = newsController.GetArticle(PortalId, GetModuleSettings(), GetPermissions(), aid);

                                                        if (linkedArticle != null)
                                                        {
                                                            TEMP_LINK.ArticleID = aid;
                                                            edited = true;
                                                        }
                                                        else
                                                        {
                                                            lblLinksInfo.Text = _("invalidEntryArticle");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lblLinksInfo.Text = _("invalidEntryArticleID");
                                                    }
                                                }
                                                else
                                                {
                                                    lblLinksInfo.Text = _("invalidEntryArticleID");
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            break;
                                    }
                                    // Nothing in this branch reaches storage unless a type case
                                    // accepted its target.
                                    if (edited)
                                    {
                                        // UpdateLink returns a LinkID, and 0 is treated as
                                        // failure. On failure, linkError04 is shown and the method
                                        // returns before gvArticleLinks_RowUpdating runs.
                                        int LinkID = NewsLinksDB.UpdateLink(TEMP_LINK);
                                        if (LinkID != 0)
                                        {
                                            // Custom positions are only worth applying when the
                                            // grid shows more than one link.
                                            if (gvArticleLinks.Rows.Count > 1)
                                            {
                                                TextBox TxtLinkPosition = (TextBox)row.FindControl("txtLinkPosition");
                                                if (TxtLinkPosition != null)
                                                {
                                                    int position = 0;
                                                    if (Int32.TryParse(TxtLinkPosition.Text, out position))
                                                    {
                                                        // All three conditions must hold: the typed position
                                                        // is positive, the link already has a nonzero
                                                        // position, and the two differ. For example, moving
                                                        // a link from position 2 to 4 calls
                                                        // SetCustomPositionAndReOrder with 4.
                                                        if ((position > 0) && (TEMP_LINK.Position != 0) && (position != TEMP_LINK.Position))
                                                        {
                                                            NewsLinksDB.SetCustomPositionAndReOrder(Article_EDITING.ArticleID, LinkID, position);
                                                        }
                                                    }
                                                }

                                            }

                                            // Existing locale rows are deleted before the inserts,
                                            // so the saved set replaces the old one instead of
                                            // adding to it. With AllLanguages true, the link ends
                                            // up with no locale rows.
                                            NewsLinksDB.DeleteLinkLocales(TEMP_LINK.LinkID);

                                            if (!TEMP_LINK.AllLanguages)
                                            {
                                                foreach (LinkLocale link in locales)
                                                {
                                                    // Each collected locale gets the LinkID returned by
                                                    // UpdateLink before it is inserted.
                                                    link.LinkID = LinkID;
                                                    NewsLinksDB.InsertLinkLocale(link);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The early return skips gvArticleLinks_RowUpdating,
                                            // so the row is not refreshed after a failed update.
                                            lblLinksInfo.Text = _("linkError04");
                                            return;
                                        }
                                    }
                                }


                            }

                            // Every EditLink path that has not already returned ends here,
                            // including a lookup that found nothing and an edit whose target was
                            // rejected. The event arguments are passed as null.
                            gvArticleLinks_RowUpdating(sender, null);
                            return;
                    } //switch (e.CommandName)

                }
            }
            else
            {
                // New-article mode: links exist only in the list from GetLinkTemps, rows are keyed
                // by Position, and changes are written back with SetLinkTemps. No permission check
                // is made on this path.
                switch (e.CommandName)
                {
                    case "DeleteRecord":
                        // Switch sections share one scope, so storedLinkId declared here is also
                        // the out variable of the EditLink case below. Its initializer runs only
                        // when this case is entered.
                        int DeleteLinkPosition, storedLinkId = 0;

                        DeleteLinkPosition = Convert.ToInt32(gvArticleLinks.DataKeys[Convert.ToInt32(e.CommandArgument)]["Position"].ToString());

                        // Each command reads the temporary list fresh, changes it, and stores it
                        // again, so the list is the only state shared between postbacks here.
                        List<LinkTemp> linksForDelete = GetLinkTemps();

                        // Position is the only identity a temporary link has here, so the first
                        // entry with that position is removed. If none matches, the method returns
                        // without rebinding or storing.
                        LinkTemp linkToDelete = linksForDelete.Where(q => q.Position.Equals(DeleteLinkPosition)).FirstOrDefault();

                        if (linkToDelete != null)
                        {
                            // The remaining positions are not renumbered. The move cases below
                            // swap with the list neighbour found by index, so they do not rely on
                            // positions being consecutive.
                            linksForDelete.Remove(linkToDelete);
                            // The grid is rebound from the shortened list before the limit is
                            // applied and before the list is stored.
                            gvArticleLinks.DataSource = linksForDelete;
                            gvArticleLinks.DataBind();
                            int? limit = GetPermissions().LinkLimit;
                            if (limit.HasValue)
                            {
                                // ApplyLinkCountLimit is given the list after removal, and only
                                // when LinkLimit has a value.
                                ApplyLinkCountLimit(linksForDelete);
                            }
                            // The list is stored last, so the stored state matches what was just
                            // bound to the grid.
                            SetLinkTemps(linksForDelete);
                        }
                        return;
                    case "MoveUp":
                        int MoveUpPosition;

                        // Here the Position data key, not LinkID, identifies the row.
                        MoveUpPosition = Convert.ToInt32(gvArticleLinks.DataKeys[Convert.ToInt32(e.CommandArgument)]["Position"].ToString());

                        List<LinkTemp> linksForMoveUp = GetLinkTemps();

                        // FindIndex returns -1 when no entry has the position, which fails the > 0
                        // test. Index 0 fails it too, because the first link cannot move up.
                        int moveUpFoundIndex = linksForMoveUp.FindIndex(p => p.Position == MoveUpPosition);
                        int moveUpIndex = moveUpFoundIndex;
                        if (moveUpIndex > 0)
                        {
                            // The Position values of the entry and its list predecessor are
                            // swapped, and the list is then sorted. With positions 1, 2, 3 and a
                            // move-up of the third entry, it takes 2, the second takes 3, and
                            // after sorting they have traded places.
                            int TEMPPOS = linksForMoveUp[moveUpIndex].Position;

                            linksForMoveUp[moveUpIndex].Position = linksForMoveUp[moveUpIndex - 1].Position;

                            linksForMoveUp[moveUpIndex - 1].Position = TEMPPOS;

                            // Sorting by Position makes the list order, the grid order and the
                            // stored order agree after the swap.
                            linksForMoveUp = linksForMoveUp.OrderBy(p => p.Position).ToList();

                            gvArticleLinks.DataSource = linksForMoveUp;
                            gvArticleLinks.DataBind();

                            SetLinkTemps(linksForMoveUp);

                        }
                        return;
                    case "MoveDown":
                        int MoveDownPosition;

                        // Identifies the row by its Position data key, as in MoveUp.
                        MoveDownPosition = Convert.ToInt32(gvArticleLinks.DataKeys[Convert.ToInt32(e.CommandArgument)]["Position"].ToString());

                        List<LinkTemp> linksForMoveDown = GetLinkTemps();

                        int moveDownFoundIndex = linksForMoveDown.FindIndex(p => p.Position == MoveDownPosition);
                        int moveDownIndex = moveDownFoundIndex;
                        // Both ends are checked: -1 means not found, and the last entry has no
                        // successor to swap with.
                        if (moveDownIndex >= 0 && ((moveDownIndex + 1) < linksForMoveDown.Count))
                        {
                            // Swaps the Position values with the next entry and re-sorts,
                            // mirroring MoveUp.
                            int TEMPPOS = linksForMoveDown[moveDownIndex].Position;

                            linksForMoveDown[moveDownIndex].Position = linksForMoveDown[moveDownIndex + 1].Position;

                            linksForMoveDown[moveDownIndex + 1].Position = TEMPPOS;

                            // As in MoveUp, sorting makes list, grid and stored order agree before
                            // binding and storing.
                            linksForMoveDown = linksForMoveDown.OrderBy(p => p.Position).ToList();

                            gvArticleLinks.DataSource = linksForMoveDown;
                            gvArticleLinks.DataBind();

                            SetLinkTemps(linksForMoveDown);

                        }
                        return;
                    case "EditLink":

                        // The Position data key selects the temporary entry to edit. It is read
                        // outside the try, so a bad key value throws from the handler.
                        int EditLinkPosition = Convert.ToInt32(gvArticleLinks.DataKeys[Convert.ToInt32(e.CommandArgument)]["Position"].ToString());

                        // The whole edit runs in a try with an empty catch. Any exception skips
                        // the remaining steps, including reordering and SetLinkTemps, but
                        // gvArticleLinks_RowUpdating still runs.
                        try {
                            GridViewRow row = gvArticleLinks.Rows[Convert.ToInt32(e.CommandArgument)];

                            // editablefromweb works as the flag for whether the GLOBAL locale item
                            // was selected, and it is reset before each use.
                            bool editablefromweb = false;
                            // editedLinkIndex stays null when no entry has the position, which
                            // skips reordering below.
                            Nullable<int> editedLinkIndex = null;
                            int index = 0, currentPosition = 0, requestedPosition = 0;


                            // index counts entries as the loop walks them, so it equals the list
                            // index of the matching entry when recorded.
                            List<LinkTemp> linksForEdit = GetLinkTemps();

                            foreach (LinkTemp TEMP_LINK in linksForEdit) {
                                if (TEMP_LINK.Position == EditLinkPosition) {

                                    // The loop edits only the first entry whose Position matches
                                    // and then breaks.
                                    editedLinkIndex = index;
                                    TextBox TEMP_LINK_Title = (TextBox)row.FindControl("txtTitle");
                                    TextBox TEMP_LINK_TextBox_Description = (TextBox)row.FindControl("txtDescription");

                                    // In the temporary list, title and description are kept as
                                    // typed. They are HTML-encoded only on the stored copy further
                                    // down.
                                    TEMP_LINK.Title = TEMP_LINK_Title.Text;
                                    TEMP_LINK.Description = TEMP_LINK_TextBox_Description.Text;

                                    DropDownList TEMP_LINK_DropDownList_Target = (DropDownList)row.FindControl("ddlLinkTarget");

                                    // Convert.ToByte throws for non-numeric text or a value
                                    // outside 0 to 255, and the outer catch then ends the whole
                                    // edit.
                                    TEMP_LINK.Target = Convert.ToByte(TEMP_LINK_DropDownList_Target.SelectedValue);

                                    CheckBox TEMP_LINK_CheckBox_Visible = (CheckBox)row.FindControl("cbLinkVisible");

                                    // Unlike edit mode, a missing cbLinkVisible control is
                                    // tolerated and keeps the entry's previous Visible value.
                                    if (TEMP_LINK_CheckBox_Visible != null)
                                    {
                                        TEMP_LINK.Visible = TEMP_LINK_CheckBox_Visible.Checked;
                                    }

                                    // Unlike the stored-link branches, there is no edited flag
                                    // here. Fields assigned before a check fails stay assigned,
                                    // and a rejection shows only in lblLinksInfo.
                                    switch ((LinkType)TEMP_LINK.Type)
                                    {
                                        case LinkType.Website:


                                            // Exceptions here are swallowed by this inner catch,
                                            // so the rest of the edit, including locales and
                                            // position, still runs.
                                            try
                                            {
                                                TextBox WebsiteLink = (TextBox)row.FindControl("txtType1");
                                                if (WebsiteLink != null)
                                                {
                                                    if (WebsiteLink.Text.Contains(IDENTIFY_PROTOCOL))
                                                    {
                                                        TEMP_LINK.URL = WebsiteLink.Text;
                                                    }
                                                    else
                                                    {
                                                        TEMP_LINK.URL = PROTOCOL_HTTP + WebsiteLink.Text;
                                                    }
                                                    // The address is split into host, optional
                                                    // non-default port, path, query and fragment, with
                                                    // the scheme kept in Protocol, as in the other
                                                    // branches.
                                                    if (Uri.IsWellFormedUriString(TEMP_LINK.URL, UriKind.RelativeOrAbsolute))
                                                    {
                                                        UriBuilder linkuri = new UriBuilder(TEMP_LINK.URL);
                                                        if (linkuri.Uri.IsDefaultPort)
                                                        {
                                                            TEMP_LINK.URL = linkuri.Uri.Host + linkuri.Uri.PathAndQuery + linkuri.Uri.Fragment;
                                                        }
                                                        else
                                                        {
                                                            TEMP_LINK.URL = linkuri.Uri.Host + ":" + linkuri.Uri.Port + linkuri.Uri.PathAndQuery + linkuri.Uri.Fragment;
                                                        }
                                                        TEMP_LINK.Protocol = linkuri.Uri.Scheme;


                                                    }
                                                    else
                                                    {
                                                        lblLinksInfo.Text = _("invalidEntry");
                                                    }
                                                }
                                                else
                                                {
                                                    lblLinksInfo.Text = _("invalidEntry");
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            break;
                                        case LinkType.Tab:
                                            try
                                            {
                                                UrlControl PageControl = (UrlControl)row.FindControl("ufLinksURLType2");
                                                if (PageControl != null)
                                                {
                                                    int tabid = 0;
                                                    // A Url that parses as an integer becomes the TabID.
                                                    // Otherwise invalidEntryTab is shown and TabID keeps
                                                    // its value.
                                                    if (Int32.TryParse(PageControl.Url, out tabid))
                                                    {
                                                        TEMP_LINK.TabID = tabid;

                                                    }
                                                    else
                                                    {
                                                        lblLinksInfo.Text = _("invalidEntryTab");
                                                    }
                                                }
                                                else
                                                {
                                                    lblLinksInfo.Text = _("invalidEntryTab");
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            break;
                                        case LinkType.Article:

                                            try
                                            {
                                                TextBox articleIdBox = (TextBox)row.FindControl("txtType1");
                                                if (articleIdBox != null)
                                                {
                                                    int aid = 0;


                                                    // Only an integer ID that GetArticle resolves is
                                                    // accepted for the temporary entry.
                                                    if (Int32.TryParse(articleIdBox.Text, out aid))
                                                    {
                                                        NewsDataController newsController = new NewsDataController(PortalSettings, UserInfo, GetNewsPortalConfig().DaylightSavingTime);
                                                        Article linkedArticle = newsController.GetArticle(PortalId, GetModuleSettings(), GetPermissions(), aid);

                                                        if (linkedArticle != null)
                                                        {
                                                            TEMP_LINK.ArticleID = aid;

                                                            // Alongside the ID, the linked article's title,
                                                            // title link, detail type and detail data are
                                                            // captured as an Article element string in
                                                            // ExistingArticleData. Each value is
                                                            // attribute-encoded, so a quote in a title becomes
                                                            // &quot; and the attribute stays intact.
                                                            TEMP_LINK.ExistingArticleData = "<Article Title=\"" + HttpUtility.HtmlAttributeEncode(linkedArticle.Title) + "\" Link=\"" + HttpUtility.HtmlAttributeEncode(linkedArticle.TitleLink) + "\" DetailType=\"" + HttpUtility.HtmlAttributeEncode(linkedArticle.DetailType) + "\" DetailLink=\"" + HttpUtility.HtmlAttributeEncode(linkedArticle.DetailTypeData) + "\"></Article>";
                                                        }
                                                        else
                                                        {
                                                            lblLinksInfo.Text = _("invalidEntryArticle");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lblLinksInfo.Text = _("invalidEntryArticleID");
                                                    }
                                                }
                                                else
                                                {
                                                    lblLinksInfo.Text = _("invalidEntryArticleID");
                                                }
                                            }
                                            catch
                                            {

                                            }
                                            break;
                                    }


                                    // Locale handling for the temporary entry keeps both a value
                                    // (SelectedLocales) and a display text (SelectedLocalesText).
                                    editablefromweb = false;
                                    string selectedLocales = "";
                                    // With localization off, SelectedLocales and
                                    // SelectedLocalesText keep whatever values the entry already
                                    // had.
                                    if (LocalizationEnabled)
                                    {
                                        ListBox TempLinkListBox = (ListBox)row.FindControl("ListLinkLocales");
                                        foreach (ListItem li in TempLinkListBox.Items)
                                        {
                                            // The loop stops at the first selected GLOBAL item and
                                            // sets both fields to it. Values of items selected
                                            // before it were appended to selectedLocales but are
                                            // then ignored.
                                            if (li.Selected)
                                            {
                                                if (li.Value == GLOBAL)
                                                {
                                                    editablefromweb = true;
                                                    TEMP_LINK.SelectedLocales = GLOBAL;
                                                    TEMP_LINK.SelectedLocalesText = li.Text;
                                                    break;
                                                }
                                                selectedLocales += li.Value + NEW_LINE;
                                            }
                                        }
                                        // When specific locales were chosen, the joined string
                                        // becomes both the value and the display text. With
                                        // nothing selected, both fields keep their earlier values.
                                        if ((!editablefromweb) && (selectedLocales.Length > 0))
                                        {
                                            // Remove drops exactly one character from the end of
                                            // the joined string.
                                            selectedLocales = selectedLocales.Remove(selectedLocales.Length - 1, 1);
                                            TEMP_LINK.SelectedLocales = selectedLocales;
                                            TEMP_LINK.SelectedLocalesText = selectedLocales;
                                        }

                                    }

                                    // A temporary entry whose LinkID is not GLOBAL and parses as
                                    // an integer also has a stored copy, which is updated here so
                                    // storage follows the edit.
                                    if ((TEMP_LINK.LinkID != GLOBAL) && int.TryParse(TEMP_LINK.LinkID, out storedLinkId))
                                    {
                                        // The stored copy is read with GetArticleLinkForAddControl
                                        // for the current UserId rather than by article, since the
                                        // article has no ID yet in this mode.
                                        Link storedLink = NewsLinksDB.GetArticleLinkForAddControl(storedLinkId, UserId);
                                        // A LinkID of 0 from that lookup means there is no stored
                                        // copy, and only the temporary entry changes.
                                        if (storedLink.LinkID != 0)
                                        {
                                            // As in edit mode, edited is set only when the
                                            // type-specific target validates, and the stored copy
                                            // gets HTML-encoded title and description.
                                            bool edited = false;
                                            storedLink.Title = HttpUtility.HtmlEncode(TEMP_LINK_Title.Text);
                                            storedLink.Description = HttpUtility.HtmlEncode(TEMP_LINK_TextBox_Description.Text);
                                            storedLink.Target = (LinkTarget)Convert.ToInt16(TEMP_LINK_DropDownList_Target.SelectedValue);
                                            storedLink.Visible = TEMP_LINK.Visible;

                                            // Locale rules match edit mode: AllLanguages stays
                                            // true unless specific non-GLOBAL locales are
                                            // selected, and an empty selection also counts as all
                                            // languages.
                                            storedLink.AllLanguages = true;

                                            List<LinkLocale> locales = new List<LinkLocale>();

                                            // editablefromweb is reset and reused as the
                                            // GLOBAL-selected flag for the stored copy.
                                            if (LocalizationEnabled)
                                            {
                                                editablefromweb = false;
                                                ListBox TempLinkListBox = (ListBox)row.FindControl("ListLinkLocales");
                                                foreach (ListItem li in TempLinkListBox.Items)
                                                {
                                                    if (li.Selected && li.Value == GLOBAL)
                                                    {
                                                        editablefromweb = true;
                                                        break;
                                                    }
                                                }

                                                if (!editablefromweb)
                                                {
                                                    bool hasNone = true;
                                                    storedLink.AllLanguages = false;
                                                    foreach (ListItem li in TempLinkListBox.Items)
                                                    {
                                                        if (li.Selected)
                                                        {
                                                            hasNone = false;
                                                            LinkLocale link = new LinkLocale();
                                                            link.LocaleCode = li.Value;
                                                            locales.Add(link);
                                                        }
                                                    }

                                                    if (hasNone)
                                                    {
                                                        storedLink.AllLanguages = true;
                                                    }
                                                }
                                            }

                                            // The type comes from the temporary entry, not from
                                            // storedLink, and the same validation is repeated
                                            // against the stored copy's fields.
                                            switch ((LinkType)TEMP_LINK.Type)
                                            {
                                                case LinkType.Website:


                                                    try
                                                    {
                                                        TextBox WebsiteLink = (TextBox)row.FindControl("txtType1");
                                                        if (WebsiteLink != null)
                                                        {
                                                            if (WebsiteLink.Text.Contains(IDENTIFY_PROTOCOL))
                                                            {
                                                                storedLink.URL = WebsiteLink.Text;
                                                            }
                                                            else
                                                            {
                                                                storedLink.URL = PROTOCOL_HTTP + WebsiteLink.Text;
                                                            }
                                                            // A rejected address leaves edited false, so the
                                                            // stored copy is not written even though its URL was
                                                            // changed in memory.
                                                            if (Uri.IsWellFormedUriString(storedLink.URL, UriKind.RelativeOrAbsolute))
                                                            {
                                                                UriBuilder linkuri = new UriBuilder(storedLink.URL);
                                                                if (linkuri.Uri.IsDefaultPort)
                                                                {
                                                                    storedLink.URL = linkuri.Uri.Host + linkuri.Uri.PathAndQuery + linkuri.Uri.Fragment;
                                                                }
                                                                else
                                                                {
                                                                    storedLink.URL = linkuri.Uri.Host + ":" + linkuri.Uri.Port + linkuri.Uri.PathAndQuery + linkuri.Uri.Fragment;
                                                                }
                                                                storedLink.Protocol = linkuri.Uri.Scheme;

                                                                edited = true;
                                                            }
                                                            else
                                                            {
                                                                lblLinksInfo.Text = _("invalidEntry");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            lblLinksInfo.Text = _("invalidEntry");
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    break;
                                                case LinkType.Tab:
                                                    try
                                                    {
                                                        UrlControl PageControl = (UrlControl)row.FindControl("ufLinksURLType2");
                                                        if (PageControl != null)
                                                        {
                                                            int tabid = 0;
                                                            if (Int32.TryParse(PageControl.Url, out tabid))
                                                            {
                                                                storedLink.TabID = tabid;
                                                                edited = true;
                                                            }
                                                            else
                                                            {
                                                                lblLinksInfo.Text = _("invalidEntryTab");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            lblLinksInfo.Text = _("invalidEntryTab");
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    break;
                                                case LinkType.Article:

                                                    try
                                                    {
                                                        TextBox articleIdBox = (TextBox)row.FindControl("txtType1");
                                                        if (articleIdBox != null)
                                                        {
                                                            int aid = 0;

                                                            if (Int32.TryParse(articleIdBox.Text, out aid))
                                                            {
                                                                NewsDataController newsController = new NewsDataController(PortalSettings, UserInfo, GetNewsPortalConfig().DaylightSavingTime);
                                                                Article linkedArticle = newsController.GetArticle(PortalId, GetModuleSettings(), GetPermissions(), aid);

                                                                if (linkedArticle != null)
                                                                {
                                                                    storedLink.ArticleID = aid;
                                                                    edited = true;
                                                                }
                                                                else
                                                                {
                                                                    lblLinksInfo.Text = _("invalidEntryArticle");
                                                                }
                                                            }
                                                            else
                                                            {
                                                                lblLinksInfo.Text = _("invalidEntryArticleID");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            lblLinksInfo.Text = _("invalidEntryArticleID");
                                                        }
                                                    }
                                                    catch
                                                    {

                                                    }
                                                    break;
                                            }
                                            // Without an accepted target, the stored copy is not
                                            // written, but the temporary entry keeps the changes
                                            // made above.
                                            if (edited)
                                            {
                                                // Unlike edit mode, a failed UpdateLink only sets
                                                // linkError04 and does not return, so the temporary
                                                // list is still reordered and stored below. The
                                                // stored copy's position is not touched here.
                                                int LinkID = NewsLinksDB.UpdateLink(storedLink);
                                                if (LinkID != 0)
                                                {
                                                    // Locale rows are replaced as in edit mode: all are
                                                    // deleted, then the collected ones are inserted with
                                                    // the returned LinkID when AllLanguages is false.
                                                    NewsLinksDB.DeleteLinkLocales(storedLink.LinkID);

                                                    if (!storedLink.AllLanguages)
                                                    {
                                                        foreach (LinkLocale link in locales)
                                                        {
                                                            link.LinkID = LinkID;
                                                            NewsLinksDB.InsertLinkLocale(link);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    lblLinksInfo.Text = _("linkError04");
                                                }
                                            }
                                        }
                                    }

                                    // currentPosition is recorded before any reordering, so it is
                                    // the position the entry had when the command arrived.
                                    currentPosition = TEMP_LINK.Position;
                                    TextBox txtLinkPosition = (TextBox)row.FindControl("txtLinkPosition");
                                    // Empty or non-numeric text leaves requestedPosition at 0,
                                    // which still differs from any nonzero current position and is
                                    // then passed to ReorderLinks. A missing txtLinkPosition
                                    // control throws here, and the outer catch skips the rest.
                                    int.TryParse(txtLinkPosition.Text, out requestedPosition);

                                    break;
                                }
                                index++;
                            }

                            // Reordering is considered only when an entry matched the row's
                            // position.
                            if (editedLinkIndex != null)
                            {

                                // ReorderLinks receives the list, the requested and current
                                // positions, and the entry's index. For example, moving the entry
                                // at index 0 from position 1 to 3 calls ReorderLinks(linksForEdit,
                                // 3, 1, 0).
                                if (requestedPosition != currentPosition)
                                {
                                    ReorderLinks(linksForEdit, requestedPosition, currentPosition, editedLinkIndex.Value);
                                }
                            }

                            // The list is stored sorted by Position, whatever positions
                            // ReorderLinks assigned, so later commands and bindings see it in
                            // order.
                            SetLinkTemps(linksForEdit.OrderBy(p => p.Position).ToList());
                        }
                        catch {
                        }
                        // Runs after the try whether or not the edit succeeded. This case ends
                        // with break rather than return, with the same effect, since nothing
                        // follows the switch.
                        gvArticleLinks_RowUpdating(sender, null);
                        break;
                }
            }
        }
    }
}
