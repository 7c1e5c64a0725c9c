/*
 * Stores an article's social-network records in the module's SQLite database: pending network
 * posts, journal visibility keys, social group links, sharing history, one map per article, and
 * the article's forum topic id. Each method runs a single statement through ExecuteNonQuery,
 * ExecuteScalar or ExecuteDataSet. Arguments are bound in order to @p0, @p1 and so on, and a null
 * argument is stored as NULL.
 */
using System;
using System.Data;

namespace EvriRen.Modules.LanraVexNews
{
    public static partial class DataAccess
    {
        // a post kept until the article is approved or published (networkType: 1 Facebook, 2 Twitter, 3 journal, 4 LinkedIn)
        public static void InsertSocialNetworkPostTemp(int moduleId, int articleId, int networkType, int groupId, int authorId)
        {
            // DateAdded is the server's UTC time at the call, not a caller value. No check is made
            // that the module or article exists before the row is written.
            ExecuteNonQuery("INSERT INTO LanraVexNews_SocialNetworkPostTemp (ModuleID, ArticleID, NetworkType, GroupID, AuthorID, DateAdded) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                moduleId, articleId, networkType, groupId, authorId, DateTime.UtcNow);
        }

        public static void RemoveSocialNetworkPostTemp(int articleId)
        {
            // Removes every pending post of the article in one statement, whatever its network or
            // group.
            ExecuteNonQuery("DELETE FROM LanraVexNews_SocialNetworkPostTemp WHERE ArticleID = @p0", articleId);
        }

        // who may see the article in the social journal: "everyone", "user12", "friendsonly12", ...
        public static void InsertNewsSocialSecurity(int articleId, string securityKey)
        {
            // INSERT OR IGNORE drops a row that would break a table constraint instead of raising
            // an error, so a conflicting key leaves the table unchanged and the call does not
            // throw.
            ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_SocialSecurity (ArticleID, SecurityKey) VALUES (@p0, @p1)", articleId, securityKey);
        }

        public static void RemoveAllNewsSocialSecurity(int articleId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_SocialSecurity WHERE ArticleID = @p0", articleId);
        }

        public static void InsertNewsSocialGroupItem(int socialGroupId, int articleId)
        {
            // As with security keys, a group link that conflicts with a stored row is skipped
            // silently rather than throwing.
            ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_SocialGroupItems (SocialGroupID, ArticleID) VALUES (@p0, @p1)", socialGroupId, articleId);
        }

        public static void RemoveAllnewsSocialGroupsByArticleID(int articleId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_SocialGroupItems WHERE ArticleID = @p0", articleId);
        }

        // sharingType: 1 new version, 2 link shared, 3 author's activity, 4 other
        public static void InsertSocialSharing(int articleId, int? authorId, int journalTypeId, int sharingType, string articleUrl)
        {
            // A null authorId reaches the AuthorInfo column as NULL, because Command turns null
            // arguments into DBNull. CreatedDate is taken here in UTC.
            ExecuteNonQuery("INSERT INTO LanraVexNews_SocialSharing (ArticleID, AuthorInfo, JournalTypeID, SharingType, ArticleUrl, CreatedDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                articleId, authorId, journalTypeId, sharingType, articleUrl, DateTime.UtcNow);
        }

        public static DataSet GetSocialSharingByArticle(int articleId)
        {
            // Rows come newest first. Two rows with the same CreatedDate are ordered by descending
            // SharingID, so the order is fixed.
            return ExecuteDataSet("SELECT SharingID, ArticleID, AuthorInfo, JournalTypeID, SharingType, ArticleUrl, CreatedDate FROM LanraVexNews_SocialSharing WHERE ArticleID = @p0 ORDER BY CreatedDate DESC, SharingID DESC", articleId);
        }

        public static void InsertUpdateGoogleMapData(int portalId, int userId, int articleId, int global, string longitude, string latitude, string mapType, int mapZoom, string scrollwheel, int mapWidth, int mapHeight, string pointData, string fullToken)
        {
            // The subquery looks up the map id the article already has. When it is found, INSERT
            // OR REPLACE writes over that row and keeps the id, so each save updates the article's
            // map in place. When it is not found, the subquery yields NULL and the id is left to
            // the database. The integer global is stored as a bool, so any non-zero value, for
            // example 2, counts as true.
            ExecuteNonQuery("INSERT OR REPLACE INTO LanraVexNews_GoogleMaps (GoogleMapID, PortalID, UserID, ArticleID, Global, Longitude, Latitude, MapType, MapZoom, Scrollwheel, MapWidth, MapHeight, PointData, FullToken, DateAdded) " +
                "VALUES ((SELECT GoogleMapID FROM LanraVexNews_GoogleMaps WHERE ArticleID = @p2), @p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13)",
                portalId, userId, articleId, global != 0, longitude, latitude, mapType, mapZoom, scrollwheel, mapWidth, mapHeight, pointData, fullToken, DateTime.UtcNow);
        }

        public static string SelectArticleGoogleMapFullToken(int articleId)
        {
            // ExecuteScalar gives null both when the article has no map and when FullToken is
            // NULL, so the cast returns null in either case.
            return (string)ExecuteScalar("SELECT FullToken FROM LanraVexNews_GoogleMaps WHERE ArticleID = @p0", articleId);
        }

        public static DataSet SelectAllArticleGoogleMapData(int articleId)
        {
            return ExecuteDataSet("SELECT GoogleMapID, PortalID, UserID, ArticleID, Global, Longitude, Latitude, MapType, MapZoom, Scrollwheel, MapWidth, MapHeight, PointData, FullToken, DateAdded FROM LanraVexNews_GoogleMaps WHERE ArticleID = @p0", articleId);
        }

        public static void DeleteArticleGoogleMap(int articleId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_GoogleMaps WHERE ArticleID = @p0", articleId);
        }

        public static void UpdateArticleTopicId(int articleId, int topicId)
        {
            // An unknown articleId changes no row and raises no error.
            ExecuteNonQuery("UPDATE LanraVexNews_Articles SET SimpleForumTopicId = @p1 WHERE ArticleID = @p0", articleId, topicId);
        }
    }
}
