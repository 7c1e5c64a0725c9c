using System;
using System.Collections.Generic;
using System.Web;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;

namespace EvriRen.Modules.LanraVexNews
{
    // links to an article as its readers follow them
    public static class LanraVexNewsLinkManager
    {
        // where the article leads: the page, link or file of its detail type, else its details on the module's page;
        // returnKey, if given, is the query string key that carries the current page back
        public static string CreateArticleLink(bool useFriendlyUrls, int portalId, string articleId, int? recurrenceId, string title, string titleLink,
            string detailType, string detailTypeData, int moduleId, int tabId, string socialQuery, string returnKey)
        {
            ArticleDetailType type;
            // an unknown or empty detail type is treated as Text, which leads to the article's own
            // details.
            if (!Enum.TryParse(detailType, true, out type))
                type = ArticleDetailType.Text;
            int pageTabId;
            // a Page type with a non-numeric tab id falls through to the details link.
            if (type == ArticleDetailType.Page && int.TryParse(detailTypeData, out pageTabId))
                return Globals.NavigateURL(pageTabId);
            // the stored link or file path is returned as it is, without the return key or the
            // social parameters.
            if ((type == ArticleDetailType.Link || type == ArticleDetailType.File) && !string.IsNullOrEmpty(detailTypeData))
                return detailTypeData;

            var parameters = new List<string> { "mid=" + moduleId, "ArticleID=" + articleId };
            if (recurrenceId.HasValue)
                parameters.Add("RecurrenceID=" + recurrenceId.Value);
            // when no titleLink is set, the title with ReplaceChars applied is used.
            if (useFriendlyUrls)
                parameters.Add("title=" + HttpUtility.UrlEncode(string.IsNullOrEmpty(titleLink) ? StringHelpers.ReplaceChars(title) : titleLink));
            parameters.Add(socialQuery);
            if (!string.IsNullOrEmpty(returnKey) && HttpContext.Current != null)
                parameters.Add(returnKey + "=" + HttpUtility.UrlEncode(HttpContext.Current.Request.RawUrl));
            return Globals.NavigateURL(tabId, "", parameters.ToArray());
        }

        // the article's absolute link for a post on a social network or the journal, on the page and module the module's
        // settings give for that network ("tabId.moduleId"), else those of OpenInTab, else the editor's own
        public static string CreateSocialArticleLink(PortalSettings portalSettings, Article article, int targetId, SocialNetworkType networkType, string forwardParameter,
            int moduleId, int tabId, int portalId, string facebookTarget, string twitterTarget, string linkedInTarget, string groupActivityTarget, string userActivityTarget, string openInTab)
        {
            string target;
            switch (networkType)
            {
                case SocialNetworkType.Facebook:
                    target = facebookTarget;
                    break;
                case SocialNetworkType.Twitter:
                    target = twitterTarget;
                    break;
                case SocialNetworkType.LinkedIn:
                    target = linkedInTarget;
                    break;
                case SocialNetworkType.JournalGroup:
                    target = groupActivityTarget;
                    break;
                default:
                    target = userActivityTarget;
                    break;
            }
            // each network falls back to OpenInTab when its own target is empty.
            if (string.IsNullOrEmpty(target))
                target = openInTab;
            // the target "12.34" gives tab 12 and module 34; "0" or a target without a dot keeps
            // the tab and module passed in.
            if (!string.IsNullOrEmpty(target) && target != DynamicSharedConstants.OpenInCurrentTab && target.Contains(SharedConstants.Dot))
            {
                // TryParse writes 0 on failure, so a part that does not parse sets that id to 0.
                int.TryParse(target.Substring(0, target.IndexOf(SharedConstants.Dot)), out tabId);
                int.TryParse(target.Substring(target.IndexOf(SharedConstants.Dot) + 1), out moduleId);
            }

            var parameters = new List<string> { "mid=" + moduleId, "ArticleID=" + article.ArticleID, forwardParameter };
            // only journal group posts carry the group id.
            if (networkType == SocialNetworkType.JournalGroup && targetId > 0)
                parameters.Add(Constants.URLParam_SocialGroupId + "=" + targetId);
            string url = Globals.NavigateURL(tabId, "", parameters.ToArray());
            // the scheme, host and port of the current request make the link absolute; without a
            // request the relative link is returned.
            return HttpContext.Current == null ? url : HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + url;
        }
    }
}
