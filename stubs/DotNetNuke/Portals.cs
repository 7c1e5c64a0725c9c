// Stand-in for DNN Platform's portal settings, pages and host settings: one portal (id 0) with its
// home folder Portals/0/ and a few pages of the host page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using DotNetNuke.Entities.Tabs;

namespace DotNetNuke.Entities.Portals
{
    public class PortalSettings
    {
        public int PortalId { get; set; }
        public string PortalName { get; set; }
        public string HomeDirectory { get; set; }
        public string HomeDirectoryMapPath { get; set; }
        public int AdministratorRoleId { get; set; }
        public string AdministratorRoleName { get; set; }
        public string DefaultLanguage { get; set; }
        public string CultureCode { get; set; }
        public TimeZoneInfo TimeZone { get; set; }
        public TabInfo ActiveTab { get; set; }

        public static PortalSettings Current
        {
            get
            {
                var items = HttpContext.Current.Items;
                var settings = (PortalSettings)items["PortalSettings"];
                if (settings == null)
                {
                    string culture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                    // The stub builds the settings from fixed values once per request, and
                    // ActiveTab is always the tab named by dnn:TabId; in DNN they come from the
                    // requested portal and page.
                    settings = new PortalSettings
                    {
                        PortalId = 0,
                        PortalName = "LanraVexNews",
                        HomeDirectory = HostingEnvironment.ApplicationVirtualPath.TrimEnd('/') + "/Portals/0/",
                        HomeDirectoryMapPath = HostingEnvironment.MapPath("~/Portals/0/"),
                        AdministratorRoleId = 0,
                        AdministratorRoleName = "Administrators",
                        DefaultLanguage = Host.HostSettings.DefaultLanguage,
                        CultureCode = culture == "" ? "en-US" : culture,
                        TimeZone = TimeZoneInfo.Local,
                        ActiveTab = TabController.Tabs.First(t => t.TabID == Host.HostSettings.TabId)
                    };
                    items["PortalSettings"] = settings;
                }
                return settings;
            }
        }
    }
}

namespace DotNetNuke.Entities.Tabs
{
    public class TabInfo
    {
        public int TabID { get; set; }
        public int PortalID { get; set; }
        public string TabName { get; set; }
    }

    public class TabController
    {
        // the portal's pages; the host page serves tab 1
        internal static readonly List<TabInfo> Tabs = new List<TabInfo>
        {
            new TabInfo { TabID = 1, PortalID = 0, TabName = "Home" },
            new TabInfo { TabID = 2, PortalID = 0, TabName = "News" },
            new TabInfo { TabID = 3, PortalID = 0, TabName = "About" },
        };

        // the pages are the same in every language
        public static List<TabInfo> GetTabsBySortOrder(int portalId, string cultureCode, bool includeNeutral)
        {
            return Tabs.Where(t => t.PortalID == portalId).ToList();
        }

        public static List<TabInfo> GetPortalTabs(List<TabInfo> tabs, int excludeTabId, bool includeNoneSpecified, string noneSpecifiedText, bool includeHidden, bool includeDeleted, bool includeURL, bool checkViewPermisison, bool checkEditPermission)
        {
            var list = new List<TabInfo>();
            if (includeNoneSpecified)
                list.Add(new TabInfo { TabID = -1, PortalID = 0, TabName = noneSpecifiedText });
            // Only excludeTabId filters here and the hidden, deleted, URL and permission flags are
            // ignored, whereas DNN's GetPortalTabs leaves tabs out by them.
            list.AddRange(tabs.Where(t => t.TabID != excludeTabId));
            return list;
        }
    }
}

namespace DotNetNuke.Entities.Host
{
    using System.Configuration;
    using DotNetNuke.Services.FileSystem;

    // The host's settings, read from web.config's appSettings.
    public static class HostSettings
    {
        public static int TabId { get { return int.Parse(ConfigurationManager.AppSettings["dnn:TabId"] ?? "1"); } }
        public static int ModuleId { get { return int.Parse(ConfigurationManager.AppSettings["dnn:ModuleId"] ?? "1"); } }
        public static bool UseFriendlyUrls { get { return bool.Parse(ConfigurationManager.AppSettings["dnn:UseFriendlyUrls"] ?? "false"); } }
        public static string CurrentUser { get { return ConfigurationManager.AppSettings["dnn:CurrentUser"] ?? "admin"; } }
        public static string DefaultLanguage { get { return ConfigurationManager.AppSettings["dnn:DefaultLanguage"] ?? "en-US"; } }
    }

    public static class Host
    {
        // DNN's default list of the file extensions that may be uploaded
        public static readonly FileExtensionWhitelist AllowedExtensionWhitelist = new FileExtensionWhitelist("jpg,jpeg,jpe,gif,bmp,png,svg,ico,doc,docx,xls,xlsx,ppt,pptx,pdf,txt,xml,xsl,xsd,css,zip,rar,template,htmtemplate,avi,mpg,mpeg,mp3,wmv,mov,wav,mp4,webm,ogv");
    }
}
