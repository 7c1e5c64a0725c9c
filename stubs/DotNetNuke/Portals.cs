// Stand-in for DNN Platform's portal settings: one portal (id 0) with its home folder Portals/0/.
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
        public string AdministratorRoleName { get; set; }
        public string DefaultLanguage { get; set; }
        public string CultureCode { get; set; }
        public TabInfo ActiveTab { get; set; }

        public static PortalSettings Current
        {
            get
            {
                var items = HttpContext.Current.Items;
                var settings = (PortalSettings)items["PortalSettings"];
                if (settings == null)
                {
                    settings = new PortalSettings
                    {
                        PortalId = 0,
                        PortalName = "LanraVexNews",
                        HomeDirectory = HostingEnvironment.ApplicationVirtualPath.TrimEnd('/') + "/Portals/0/",
                        HomeDirectoryMapPath = HostingEnvironment.MapPath("~/Portals/0/"),
                        AdministratorRoleName = "Administrators",
                        DefaultLanguage = "en-US",
                        CultureCode = "en-US",
                        ActiveTab = new TabInfo { TabID = Host.HostSettings.TabId, PortalID = 0, TabName = "Home" }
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
}

namespace DotNetNuke.Entities.Host
{
    using System.Configuration;

    // The host's settings, read from web.config's appSettings.
    public static class HostSettings
    {
        public static int TabId { get { return int.Parse(ConfigurationManager.AppSettings["dnn:TabId"] ?? "1"); } }
        public static int ModuleId { get { return int.Parse(ConfigurationManager.AppSettings["dnn:ModuleId"] ?? "1"); } }
        public static bool UseFriendlyUrls { get { return bool.Parse(ConfigurationManager.AppSettings["dnn:UseFriendlyUrls"] ?? "false"); } }
        public static string CurrentUser { get { return ConfigurationManager.AppSettings["dnn:CurrentUser"] ?? "admin"; } }
    }
}
