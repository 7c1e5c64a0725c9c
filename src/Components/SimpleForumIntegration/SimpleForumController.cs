/*
 * Creates and updates an article's topic in the SimpleForum_Topics table, writing the article's
 * title as the subject and its summary as the body.
 */
using System;
using DotNetNuke.Entities.Portals;

namespace EvriRen.Modules.LanraVexNews.SimpleForumIntegration
{
    // the article's comments topic in the SimpleForum module
    public static class SimpleForumController
    {
        public static int AddNewForumTopic(PortalSettings portalSettings, Article article, int forumId, int categoryId)
        {
            return Convert.ToInt32(DataAccess.ExecuteScalar("INSERT INTO SimpleForum_Topics (PortalID, ForumID, CategoryID, UserID, Subject, Body, DateCreated, DateUpdated) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p6); SELECT last_insert_rowid();",
                portalSettings.PortalId, forumId, categoryId, article.UserID, article.Title, article.Summary, DateTime.UtcNow));
        }

        /// <summary>
        /// Only the subject, body and update time change. An unknown topicId matches no row and
        /// raises no error.
        /// </summary>
        public static void UpdateForumTopic(PortalSettings portalSettings, Article article, int topicId)
        {
            DataAccess.ExecuteNonQuery("UPDATE SimpleForum_Topics SET Subject = @p1, Body = @p2, DateUpdated = @p3 WHERE TopicID = @p0", topicId, article.Title, article.Summary, DateTime.UtcNow);
        }
    }
}
