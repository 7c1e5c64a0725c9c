/*
 * Posts a published article to the DNN journal as a "link" item, then records the share through
 * DataAccess.
 */
using System;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Journal;
using static EvriRen.Modules.LanraVexNews.SettingsController;

namespace EvriRen.Modules.LanraVexNews
{
    // posts the article to the DNN journal, the user's or a social group's
    public static class EDSJournalController
    {
        public static void PostToJournal(PortalSettings portalSettings, NewsModuleSettings moduleSettings, int portalId, int tabId, DateTime dateCreated, string articleLink, int socialGroupId, Article article, UserInfo user)
        {
            // The "link" journal type must exist; its Id goes both into the journal item and into
            // the social sharing record below.
            JournalTypeInfo linkType = JournalController.Instance.GetJournalType("link");
            // The user is both the profile and the author; the summary is decoded and cleaned of
            // HTML.
            var item = new JournalItem
            {
                PortalId = portalId,
                ProfileId = user.UserID,
                UserId = user.UserID,
                SocialGroupId = socialGroupId,
                JournalTypeId = linkType.JournalTypeId,
                Title = article.Title,
                Summary = StringHelpers.DecodeAndCleanHtml(article.Summary),
                DateCreated = dateCreated,
                ItemData = new ItemData { Url = articleLink, Title = article.Title },
                ObjectKey = "LanraVexNews_" + article.ArticleID
            };
            // The item is saved first and the sharing record written only afterwards, so a failed
            // save leaves no sharing row.
            JournalController.Instance.SaveJournalItem(item, tabId);
            DataAccess.InsertSocialSharing(article.ArticleID, user.UserID, linkType.JournalTypeId, 3, "Article Publishing");
        }
    }
}
