/*
 * Tweets the article's title followed by a space and its link, shortening the title so the whole
 * status fits in 280 characters, then records the share.
 */
using DotNetNuke.Entities.Portals;
using TweetSharp;
using static EvriRen.Modules.LanraVexNews.SettingsController;

namespace EvriRen.Modules.LanraVexNews.ApiIntegration
{
    public static class TwitterApi
    {
        const int MaxTweetLength = 280;

        public static void PostOnTwitter(PortalSettings portalSettings, NewsPortalSettings portalConfig, NewsModuleSettings moduleSettings, Article article, string articleLink, string imageUrl)
        {
            // Example: a 270-character title and a 23-character link need 294 > 280, so the title
            // is cut to 280 - 23 - 4 = 253 characters plus "...", giving 256 + 1 + 23 = 280
            // characters in all.
            string title = article.Title.Length + articleLink.Length + 1 > MaxTweetLength ? article.Title.Substring(0, MaxTweetLength - articleLink.Length - 4) + "..." : article.Title;
            new TwitterService().SendTweet(new SendTweetOptions { Status = title + " " + articleLink });
            DataAccess.InsertSocialSharing(article.ArticleID, article.UserID, 0, 2, articleLink);
        }
    }
}
