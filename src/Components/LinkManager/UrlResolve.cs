using System.Collections.Generic;
using System.Linq;
using System.Web;
using DotNetNuke.Common;

namespace EvriRen.Modules.LanraVexNews.LinkManager
{
    // URLs of the module's screens on the host page, built the DNN way: Default.aspx?tabid=..&ctl=..&mid=..
    public static class UrlResolve
    {
        public const string EditArticleControlKey = "EditArticle";

        // parameters are DNN's additional parameters ("key=value" or a bare key); empty ones are left out
        public static string GetUrl(int tabId, int moduleId, string controlKey, bool useAdminNoSkinUrl, List<string> parameters)
        {
            var all = new List<string> { "mid=" + moduleId };
            if (parameters != null)
                all.AddRange(parameters.Where(p => !string.IsNullOrEmpty(p)));
            if (useAdminNoSkinUrl)
            {
                all.Add("SkinSrc=" + HttpUtility.UrlEncode("[G]Skins/_default/No Skin"));
                all.Add("ContainerSrc=" + HttpUtility.UrlEncode("[G]Containers/_default/No Container"));
            }
            return Globals.NavigateURL(tabId, controlKey, all.ToArray());
        }

        // the editor of the article; returnKey, if given, is the list the editor returns to (ReturnArticlesToListing, ...)
        public static string GetArticleEditUrl(int tabId, int moduleId, bool useAdminNoSkinUrl, int articleId, string returnKey, List<string> parameters)
        {
            var all = new List<string> { "articleid=" + articleId };
            if (!string.IsNullOrEmpty(returnKey))
                all.Add(returnKey + "=true");
            if (parameters != null)
                all.AddRange(parameters);
            return GetUrl(tabId, moduleId, EditArticleControlKey, useAdminNoSkinUrl, all);
        }
    }
}
