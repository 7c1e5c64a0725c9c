/*
 * Builds the HTML list of links shown above the module's admin screens, picking the links from the
 * user's roles and the flags passed in. GenerateHTML resolves the resource file once, then calls
 * AddButton for each link in a fixed order, so the list always starts with Articles and Add
 * article. Categories and Comments need an admin or the matching flag; Settings needs an admin and
 * showSettings. Every URL is built by UrlResolve.GetUrl with the same one-item parameter list
 * holding socialQuery.
 */
using System.Collections.Generic;
using System.Text;
using System.Web;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.FrameworkHelpers;
using EvriRen.Modules.LanraVexNews.LinkManager;

namespace EvriRen.Modules.LanraVexNews
{
    // the navigation above the module's admin screens: the buttons the user may use
    public static class AdminTopButtons
    {
        public static string GenerateHTML(PortalSettings portalSettings, int moduleId, int tabId, UserInfo user, bool canEditCategories, bool canApproveComments,
            bool showSettings, string socialQuery, string controlPath, bool useAdminNoSkinUrl, string customResxFolder)
        {
            // A superuser counts as admin without holding the portal's administrator role.
            bool isAdmin = user.IsSuperUser || user.IsInRole(portalSettings.AdministratorRoleName);
            string resourceFile = LocalizationHelper.GetResxFile(controlPath + Localization.LocalResourceDirectory + "/AdminTopButtons.ascx", customResxFolder);
            var parameters = new List<string> { socialQuery };

            var html = new StringBuilder("<ul class=\"edsAdminTopButtons\">");
            AddButton(html, resourceFile, "ArticlesAdmin", "Articles", UrlResolve.GetUrl(tabId, moduleId, "ArticlesAdmin", useAdminNoSkinUrl, parameters));
            AddButton(html, resourceFile, "AddArticle", "Add article", UrlResolve.GetUrl(tabId, moduleId, UrlResolve.EditArticleControlKey, useAdminNoSkinUrl, parameters));
            if (isAdmin || canEditCategories)
                AddButton(html, resourceFile, "Categories", "Categories", UrlResolve.GetUrl(tabId, moduleId, "Categories", useAdminNoSkinUrl, parameters));
            if (isAdmin || canApproveComments)
                AddButton(html, resourceFile, "ApproveComments", "Comments", UrlResolve.GetUrl(tabId, moduleId, "ApproveComments", useAdminNoSkinUrl, parameters));
            if (isAdmin && showSettings)
                AddButton(html, resourceFile, "Settings", "Settings", UrlResolve.GetUrl(tabId, moduleId, "Settings", useAdminNoSkinUrl, parameters));
            html.Append("</ul>");
            return html.ToString();
        }

        static void AddButton(StringBuilder html, string resourceFile, string key, string defaultText, string url)
        {
            // The key gets ".Text" appended, so "Categories" is looked up as "Categories.Text";
            // only a null result falls back to the English default, and an empty string is shown
            // as is.
            string text = Localization.GetString(key + ".Text", resourceFile) ?? defaultText;
            // The URL is attribute-encoded and the text HTML-encoded, so quotes or angle brackets
            // in either cannot break the markup; the key also names the item's CSS class, as in
            // edsAdminTopButton_Settings.
            html.Append("<li class=\"edsAdminTopButton_" + key + "\"><a href=\"" + HttpUtility.HtmlAttributeEncode(url) + "\">" + HttpUtility.HtmlEncode(text) + "</a></li>");
        }
    }
}
