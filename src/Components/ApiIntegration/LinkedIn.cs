/*
 * Shares the article with its summary turned into plain text, its title, link and image, then
 * records the share with the same arguments the Facebook and Twitter posts use.
 */
using LinkedInShares;
using static EvriRen.Modules.LanraVexNews.SettingsController;

namespace EvriRen.Modules.LanraVexNews.ApiIntegration
{
    public static class LinkedIn
    {
        public static void ShareOnLinkeIn(NewsModuleSettings moduleSettings, NewsPortalSettings portalConfig, Article article, string articleLink, string imageUrl)
        {
            new ShareClient().Share(StringHelpers.DecodeAndCleanHtml(article.Summary), article.Title, articleLink, imageUrl);
            DataAccess.InsertSocialSharing(article.ArticleID, article.UserID, 0, 2, articleLink);
        }
    }
}
