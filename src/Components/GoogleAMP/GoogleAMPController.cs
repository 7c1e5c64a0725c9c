using System;

namespace EvriRen.Modules.LanraVexNews.GoogleAMP
{
    public static class GoogleAMPController
    {
        // whether the portal keeps AMP versions of its articles
        public static bool GetCreateAMPArticlesOption(int portalId)
        {
            return Convert.ToBoolean(DataAccess.ExecuteScalar("SELECT CreateAMPArticles FROM LanraVexNews_GoogleAMPSettings WHERE PortalID = @p0", portalId) ?? false);
        }

        // marks the article for its AMP page to be made anew
        public static void InsertUpdatedArticle(int articleId)
        {
            DataAccess.ExecuteNonQuery("INSERT OR REPLACE INTO LanraVexNews_GoogleAMPUpdatedArticles (ArticleID, DateUpdated) VALUES (@p0, @p1)", articleId, DateTime.UtcNow);
        }
    }
}
