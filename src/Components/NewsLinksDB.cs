/*
 * Stores article links in three tables: LanraVexNews_Links holds each link once,
 * LanraVexNews_ArticleLinks attaches a link to an article at a Position, and
 * LanraVexNews_LinkLocales lists locale codes per link. Reads join the linked article for its
 * title and map rows through ToLink, and single-link lookups answer a Link with LinkID 0 instead
 * of null when nothing matches. Reordering reads the article's link ids in order, changes that
 * list in memory through DataAccess helpers and writes the positions back with ArticlePosition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml.Linq;

namespace EvriRen.Modules.LanraVexNews
{
    public static class NewsLinksDB
    {
        /// <summary>
        /// Any query that uses these columns must alias the links table as l and join the articles
        /// as a through ArticleJoin. ToLink also reads a Position column, which each query adds
        /// itself.
        /// </summary>
        const string LinkColumns = "l.LinkID, l.PortalID, l.UserID, l.Title, l.Description, l.Type, l.Target, l.URL, l.Protocol, l.TabID, l.ArticleID, l.AllLanguages, l.Visible, a.Title AS ArticleTitle";
        /// <summary>
        /// The LEFT JOIN keeps links that point to no existing article, leaving ArticleTitle NULL.
        /// </summary>
        const string ArticleJoin = " LEFT JOIN LanraVexNews_Articles a ON a.ArticleID = l.ArticleID";

        /// <summary>
        /// LinkID breaks ties, so links with equal positions still come back in a stable order.
        /// </summary>
        const string ArticleOrder = "SELECT LinkID FROM LanraVexNews_ArticleLinks WHERE ArticleID = @p0 ORDER BY Position, LinkID";
        const string ArticlePosition = "UPDATE LanraVexNews_ArticleLinks SET Position = @p0 WHERE LinkID = @p1 AND ArticleID = @p2";

        /// <summary>
        /// PortalID, UserID, Type and Target are read with Convert and must not be NULL, while text
        /// columns read with "as string" become null on NULL. Type and Target are cast straight to
        /// the enums, so a stored number outside them keeps its numeric value.
        /// </summary>
        static Link ToLink(DataRow row)
        {
            var link = new Link
            {
                LinkID = Convert.ToInt32(row["LinkID"]),
                PortalID = Convert.ToInt32(row["PortalID"]),
                UserID = Convert.ToInt32(row["UserID"]),
                Title = row["Title"] as string,
                Description = row["Description"] as string,
                Type = (LinkType)Convert.ToByte(row["Type"]),
                Target = (LinkTarget)Convert.ToByte(row["Target"]),
                URL = row["URL"] as string,
                Protocol = row["Protocol"] as string,
                TabID = DataAccess.NullableInt(row["TabID"]),
                ArticleID = DataAccess.NullableInt(row["ArticleID"]),
                AllLanguages = DataAccess.ToBool(row["AllLanguages"]),
                Visible = DataAccess.ToBool(row["Visible"]),
                Position = DataAccess.ToInt(row["Position"])
            };
            // Only article links with an ArticleID get ExistingArticleData. Example: title Budget
            // gives <Article Title="Budget" Type="" Link="" />, and when the article row is gone
            // the NULL title becomes an empty string.
            if (link.Type == LinkType.Article && link.ArticleID.HasValue)
                link.ExistingArticleData = new XElement("Article", new XAttribute("Title", row["ArticleTitle"].ToString()), new XAttribute("Type", ""), new XAttribute("Link", "")).ToString(SaveOptions.DisableFormatting);
            return link;
        }

        static Link SelectLink(string sql, params object[] args)
        {
            DataTable table = DataAccess.ExecuteDataSet(sql, args).Tables[0];
            // An empty result gives a new Link with LinkID 0, so callers test LinkID rather than
            // null; when there are several rows, only the first is used.
            return table.Rows.Count == 0 ? new Link { LinkID = 0 } : ToLink(table.Rows[0]);
        }

        // LinkID 0 when the article has no such link
        public static Link GetArticleLink(int linkId, int articleId)
        {
            // The link must be attached to that very article, and its Position comes from that
            // attachment.
            return SelectLink("SELECT " + LinkColumns + ", al.Position FROM LanraVexNews_ArticleLinks al JOIN LanraVexNews_Links l ON l.LinkID = al.LinkID" + ArticleJoin + " WHERE al.LinkID = @p0 AND al.ArticleID = @p1",
                linkId, articleId);
        }

        // an existing link to add to an article: LinkID 0 when it does not exist, or is hidden and not the user's own
        public static Link GetArticleLinkForAddControl(int linkId, int userId)
        {
            // Position is fixed at 0 because the link is not read through any attachment.
            return SelectLink("SELECT " + LinkColumns + ", 0 AS Position FROM LanraVexNews_Links l" + ArticleJoin + " WHERE l.LinkID = @p0 AND (l.Visible = 1 OR l.UserID = @p1)", linkId, userId);
        }

        public static List<LinkTemp> GetArticleLinksForEdit(int articleId)
        {
            // Two subqueries run per row: Locales joins the link's locale codes with commas
            // through GROUP_CONCAT, and OtherArticles counts attachments of the same link to other
            // articles.
            DataTable table = DataAccess.ExecuteDataSet("SELECT " + LinkColumns + ", al.Position, " +
                "(SELECT GROUP_CONCAT(LocaleCode) FROM LanraVexNews_LinkLocales WHERE LinkID = l.LinkID) AS Locales, " +
                "(SELECT COUNT(*) FROM LanraVexNews_ArticleLinks o WHERE o.LinkID = l.LinkID AND o.ArticleID <> al.ArticleID) AS OtherArticles " +
                "FROM LanraVexNews_ArticleLinks al JOIN LanraVexNews_Links l ON l.LinkID = al.LinkID" + ArticleJoin + " WHERE al.ArticleID = @p0 ORDER BY al.Position", articleId).Tables[0];

            var links = new List<LinkTemp>();
            foreach (DataRow row in table.Rows)
            {
                Link link = ToLink(row);
                // A link for all languages shows no locales even when LinkLocales rows exist.
                // Otherwise it shows the comma list, or an empty string when there are none, since
                // the NULL aggregate turns into empty text.
                string locales = link.AllLanguages ? "" : row["Locales"].ToString();
                // NULLs are flattened for the form: URL and Protocol become empty strings, and
                // TabID and ArticleID become 0. ExistingArticleData is an ArticleData/ArticlesEx
                // element carrying the joined title as Headline for article links, and empty for
                // the others.
                links.Add(new LinkTemp
                {
                    LinkID = link.LinkID.ToString(),
                    Title = link.Title,
                    Description = link.Description,
                    Type = (byte)link.Type,
                    Target = (byte)link.Target,
                    URL = link.URL ?? "",
                    Protocol = link.Protocol ?? "",
                    TabID = link.TabID ?? 0,
                    ArticleID = link.ArticleID ?? 0,
                    ExistingArticleData = link.Type == LinkType.Article && link.ArticleID.HasValue
                        ? new XElement("ArticleData", new XElement("ArticlesEx", new XAttribute("Headline", row["ArticleTitle"].ToString()), new XAttribute("FriendlyURL", ""), new XAttribute("CategoryPath", ""), new XAttribute("PublishDate", ""))).ToString(SaveOptions.DisableFormatting)
                        : "",
                    Position = link.Position,
                    Visible = link.Visible,
                    InUseByOther = DataAccess.ToInt(row["OtherArticles"]) > 0,
                    SelectedLocales = locales,
                    SelectedLocalesText = locales
                });
            }
            return links;
        }

        public static int GetArticleLinksCount(int articleId)
        {
            return DataAccess.ToInt(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_ArticleLinks WHERE ArticleID = @p0", articleId));
        }

        // the new link's id, 0 when it was not stored
        public static int InsertLink(Link link)
        {
            // DateAdded is set to the current UTC time, and Type and Target are written as their
            // numbers. PortalID and UserID are set only here, because UpdateLink does not touch
            // them.
            return DataAccess.ToInt(DataAccess.ExecuteScalar(
                "INSERT INTO LanraVexNews_Links (PortalID, UserID, Title, Description, Type, Target, URL, Protocol, TabID, ArticleID, AllLanguages, Visible, DateAdded) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12); SELECT last_insert_rowid();",
                link.PortalID, link.UserID, link.Title, link.Description, (int)link.Type, (int)link.Target, link.URL, link.Protocol, link.TabID, link.ArticleID,
                link.AllLanguages, link.Visible, DateTime.UtcNow));
        }

        // the link's id, 0 when there is no such link
        public static int UpdateLink(Link link)
        {
            // @p0 is the LinkID and the fields follow from @p1; PortalID, UserID and DateAdded
            // keep their inserted values. The link row is shared, so every article that lists this
            // link sees the change.
            int changed = DataAccess.ExecuteNonQuery(
                "UPDATE LanraVexNews_Links SET Title = @p1, Description = @p2, Type = @p3, Target = @p4, URL = @p5, Protocol = @p6, TabID = @p7, ArticleID = @p8, AllLanguages = @p9, Visible = @p10 WHERE LinkID = @p0",
                link.LinkID, link.Title, link.Description, (int)link.Type, (int)link.Target, link.URL, link.Protocol, link.TabID, link.ArticleID, link.AllLanguages, link.Visible);
            return changed > 0 ? link.LinkID : 0;
        }

        // appends the link to the article's links (nothing when it is there already)
        public static void InsertArticleLinkItem(int articleId, int linkId)
        {
            // The new position is one past the article's highest, or 1 for its first link;
            // example: positions 1, 2 and 4 give 5.
            DataAccess.ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_ArticleLinks (ArticleID, LinkID, Position) " +
                "SELECT @p0, @p1, COALESCE(MAX(Position), 0) + 1 FROM LanraVexNews_ArticleLinks WHERE ArticleID = @p0", articleId, linkId);
        }

        // takes the link off the article; the link itself goes when no other article uses it
        public static void DeleteLink(int linkId, int articleId)
        {
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_ArticleLinks WHERE LinkID = @p0 AND ArticleID = @p1", linkId, articleId);
            // After the attachment goes, the article's remaining links are renumbered in their
            // current order.
            DataAccess.WritePositions(ArticlePosition, DataAccess.SelectOrderedIds(ArticleOrder, articleId), articleId);
            // The null test means no attachment row was found for the link in any article; only
            // then are its locale rows and the link row itself deleted.
            if (DataAccess.ExecuteScalar("SELECT 1 FROM LanraVexNews_ArticleLinks WHERE LinkID = @p0", linkId) == null)
                DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_LinkLocales WHERE LinkID = @p0; DELETE FROM LanraVexNews_Links WHERE LinkID = @p0", linkId);
        }

        // upOrDown: 1 up (towards the first), 0 down
        public static void ExchangeArticleLinkPositions(int articleId, int linkId, int upOrDown)
        {
            // Example: links ordered 5, 8, 9 with linkId 8 and upOrDown 1 swap 8 with 5. Any value
            // other than Up counts as down, and the positions are written back only when
            // ExchangeWithNeighbour reports a change.
            List<int> ids = DataAccess.SelectOrderedIds(ArticleOrder, articleId);
            if (DataAccess.ExchangeWithNeighbour(ids, linkId, upOrDown == (int)Enums.UpOrDown.Up))
                DataAccess.WritePositions(ArticlePosition, ids, articleId);
        }

        public static void SetCustomPositionAndReOrder(int articleId, int linkId, int position)
        {
            List<int> ids = DataAccess.SelectOrderedIds(ArticleOrder, articleId);
            // position is handed to MoveToPosition as given, and the list is rewritten only when
            // it reports a move.
            if (DataAccess.MoveToPosition(ids, linkId, position))
                DataAccess.WritePositions(ArticlePosition, ids, articleId);
        }

        public static void InsertLinkLocale(LinkLocale locale)
        {
            DataAccess.ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_LinkLocales (LinkID, LocaleCode) VALUES (@p0, @p1)", locale.LinkID, locale.LocaleCode);
        }

        public static void DeleteLinkLocales(int linkId)
        {
            // Removes every locale row of the link, while the link itself and its attachments
            // stay.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_LinkLocales WHERE LinkID = @p0", linkId);
        }
    }
}
