/*
 * Runs the article-side SQL of the shared DataAccess class through its ExecuteDataSet,
 * ExecuteScalar and ExecuteNonQuery helpers, passing each value as a positional parameter, @p0,
 * @p1 and so on in argument order. It covers category and tag links, the portal's tags, author
 * profiles, archived versions of article texts, a gallery file name, the search index marker and
 * the publish flag. Methods with several statements run them one after another as separate calls.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EvriRen.Modules.LanraVexNews
{
    public static partial class DataAccess
    {
        // tags are written in one text box, separated by commas
        public const string TagDelimiter = ",";

        #region Categories

        public static List<string> GetArticleCategories(int articleId)
        {
            List<string> categories = new List<string>();
            // Category ids come back as strings, one per link row; an article with no links gives
            // an empty list.
            foreach (DataRow row in ExecuteDataSet("SELECT CategoryID FROM LanraVexNews_ArticleCategories WHERE ArticleID = @p0", articleId).Tables[0].Rows)
            {
                categories.Add(row["CategoryID"].ToString());
            }
            return categories;
        }

        public static void DeleteArticleCategories(int articleId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_ArticleCategories WHERE ArticleID = @p0", articleId);
        }

        #endregion

        #region Tags

        // the id of the portal's tag of that name, added when the portal has no such tag yet
        public static int AddNewTag(int portalId, string name)
        {
            // INSERT OR IGNORE drops an insert that clashes with a uniqueness rule instead of
            // raising an error, so the SELECT below finds the id whether the row was just added or
            // was already there.
            ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_Tags (PortalID, Name, DateAdded) VALUES (@p0, @p1, @p2)", portalId, name, DateTime.UtcNow);
            return Convert.ToInt32(ExecuteScalar("SELECT TagID FROM LanraVexNews_Tags WHERE PortalID = @p0 AND Name = @p1", portalId, name));
        }

        public static void AddLanraVexNewsTagsItems(int articleId, int tagId)
        {
            ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_TagsItems (TagID, ArticleID, DateAdded) VALUES (@p0, @p1, @p2)", tagId, articleId, DateTime.UtcNow);
        }

        public static void DeleteNewTag(int tagId)
        {
            // Removes only the tag row, not its links in TagsItems; ExistsTagInItemsTable tells
            // whether any article still uses the tag.
            ExecuteNonQuery("DELETE FROM LanraVexNews_Tags WHERE TagID = @p0", tagId);
        }

        public static bool ExistsTagInItemsTable(int tagId)
        {
            // LIMIT 1 stops at the first link found; the query gives null when no article uses the
            // tag, which makes the result false.
            return ExecuteScalar("SELECT 1 FROM LanraVexNews_TagsItems WHERE TagID = @p0 LIMIT 1", tagId) != null;
        }

        public static int GetArticleTagsCount(int articleId)
        {
            return Convert.ToInt32(ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_TagsItems WHERE ArticleID = @p0", articleId));
        }

        public static void DeleteTagsItemsByArticleIDAndTagID(int articleId, int tagId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_TagsItems WHERE ArticleID = @p0 AND TagID = @p1", articleId, tagId);
        }

        #endregion

        #region Authors

        public static void AddNewAuthorProfile(int portalId, int userId, string shortInfo, string fullInfo, string facebookUrl, string twitterUrl, string linkedInUrl, string googlePlusUrl, string websiteUrl, int articleCount, int commentCount, string profileImage)
        {
            // With OR IGNORE, an insert that clashes with a uniqueness rule is dropped, so an
            // existing profile keeps its stored values, the counts included.
            ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_AuthorProfiles (PortalID, UserID, ShortInfo, FullInfo, FacebookURL, TwitterURL, LinkedInURL, GooglePlusURL, WebsiteURL, ArticleCount, CommentCount, ProfileImage) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)",
                portalId, userId, shortInfo, fullInfo, facebookUrl, twitterUrl, linkedInUrl, googlePlusUrl, websiteUrl, articleCount, commentCount, profileImage);
        }

        // counts again the articles the author has in the portal
        public static void UpdateAuthorArticleCount(int userId, int portalId)
        {
            // @p0 and @p1 serve both the subquery and the outer WHERE, so the count covers the
            // same user and portal as the row being updated; with no profile row nothing changes.
            ExecuteNonQuery("UPDATE LanraVexNews_AuthorProfiles SET ArticleCount = (SELECT COUNT(*) FROM LanraVexNews_Articles WHERE UserID = @p0 AND PortalID = @p1) WHERE UserID = @p0 AND PortalID = @p1", userId, portalId);
        }

        #endregion

        #region Archive

        // keeps the article's current texts as a previous version, and no more than numOfArticleHistory versions
        public static void LanraVexnewsArticleArchive(int articleId, int numOfArticleHistory)
        {
            // A limit of zero or less stores no new snapshot, and the trim below then removes
            // every stored version of the article.
            if (numOfArticleHistory > 0)
            {
                ExecuteNonQuery("INSERT INTO LanraVexNews_ArticleArchive (ArticleID, UserID, Title, SubTitle, Summary, Article, DateArchived) SELECT ArticleID, UserID, Title, SubTitle, Summary, Article, @p1 FROM LanraVexNews_Articles WHERE ArticleID = @p0",
                    articleId, DateTime.UtcNow);
            }
            // Keeps the rows with the highest ArchiveID, the newest ones. Example: with a limit of
            // 3 and versions 10 to 13 after the insert, 11, 12 and 13 stay and 10 is deleted.
            // Math.Max turns a negative limit into 0, since a negative LIMIT means no limit in
            // SQLite.
            ExecuteNonQuery("DELETE FROM LanraVexNews_ArticleArchive WHERE ArticleID = @p0 AND ArchiveID NOT IN (SELECT ArchiveID FROM LanraVexNews_ArticleArchive WHERE ArticleID = @p0 ORDER BY ArchiveID DESC LIMIT @p1)",
                articleId, Math.Max(numOfArticleHistory, 0));
        }

        // the newest top versions of the article, newest first
        public static DataSet GetArchiveArticles(int articleId, string top)
        {
            // Convert.ToInt32 throws FormatException for text that is not a number and gives 0 for
            // null, which returns no rows.
            return ExecuteDataSet("SELECT ArchiveID, ArticleID, UserID, Title, SubTitle, Summary, Article, DateArchived FROM LanraVexNews_ArticleArchive WHERE ArticleID = @p0 ORDER BY ArchiveID DESC LIMIT @p1",
                articleId, Convert.ToInt32(top));
        }

        public static DataSet GetOneArchiveArticle(int archiveId)
        {
            return ExecuteDataSet("SELECT ArchiveID, ArticleID, UserID, Title, SubTitle, Summary, Article, DateArchived FROM LanraVexNews_ArticleArchive WHERE ArchiveID = @p0", archiveId);
        }

        public static void DeleteOneArchiveArticle(int archiveId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_ArticleArchive WHERE ArchiveID = @p0", archiveId);
        }

        #endregion

        // the file of a gallery media item (its url under the portal's home folder)
        public static string SelectFileName(int pictureId)
        {
            // When no media item has that id, ExecuteScalar gives null, which becomes an empty
            // string.
            return (string)ExecuteScalar("SELECT FileName FROM LanraVexNews_GalleryMedia WHERE PictureID = @p0", pictureId) ?? string.Empty;
        }

        // takes the article out of the search index, so that the indexer indexes it again
        public static void DeleteIndexedArticle(int articleId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_IndexedArticles WHERE ArticleID = @p0", articleId);
        }

        public static void EditArticlePublishState(int articleId, bool published)
        {
            ExecuteNonQuery("UPDATE LanraVexNews_Articles SET Published = @p1 WHERE ArticleID = @p0", articleId, published);
        }
    }
}
