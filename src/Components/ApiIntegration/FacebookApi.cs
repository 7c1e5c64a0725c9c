/*
 * Posts the article's title and link to the "me/feed" edge of the Graph API, adding the picture
 * only when an image URL is given, then records the share.
 */
using System.Collections.Generic;
using Facebook;
using static EvriRen.Modules.LanraVexNews.SettingsController;

namespace EvriRen.Modules.LanraVexNews.ApiIntegration
{
    public static class FacebookApi
    {
        public static void PostOnFacebook(NewsModuleSettings moduleSettings, Article article, string articleLink, string imageUrl)
        {
            var parameters = new Dictionary<string, object> { { "message", article.Title }, { "link", articleLink } };
            if (!string.IsNullOrEmpty(imageUrl))
                parameters["picture"] = imageUrl;
            new FacebookClient().Post("me/feed", parameters);
            // The share is recorded only after Post returns, so an exception thrown by Post leaves
            // no record.
            DataAccess.InsertSocialSharing(article.ArticleID, article.UserID, 0, 2, articleLink);
        }
    }
}
