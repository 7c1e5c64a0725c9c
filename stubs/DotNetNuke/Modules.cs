// Stand-in for DNN Platform's module base: DNN loads a module control, hands it its module
// configuration (portal, tab, module) and the current user; this plain version does the same.
using System.IO;
using System.Web.UI;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;

namespace DotNetNuke.Entities.Modules
{
    public static class ModulePermissionController
    {
        // DNN grants a module's edit permission per role; here the portal's administrators and editors hold it.
        public static bool CanEditModuleContent(ModuleInfo module)
        {
            var user = UserController.Instance.GetCurrentUserInfo();
            return user.IsInRole(PortalSettings.Current.AdministratorRoleName) || user.IsInRole("Editors");
        }
    }

    public class ModuleInfo
    {
        public int PortalID { get; set; }
        public int TabID { get; set; }
        public int ModuleID { get; set; }
        public string ModuleTitle { get; set; }
    }

    public class PortalModuleBase : UserControl
    {
        string localResourceFile;

        public ModuleInfo ModuleConfiguration { get; set; }
        public int PortalId { get { return ModuleConfiguration.PortalID; } }
        public int TabId { get { return ModuleConfiguration.TabID; } }
        public int ModuleId { get { return ModuleConfiguration.ModuleID; } }
        public bool IsEditable { get { return ModulePermissionController.CanEditModuleContent(ModuleConfiguration); } }
        public UserInfo UserInfo { get { return UserController.Instance.GetCurrentUserInfo(); } }
        public int UserId { get { return UserInfo.UserID; } }
        public PortalSettings PortalSettings { get { return PortalSettings.Current; } }
        public string ControlPath { get { return TemplateSourceDirectory + "/"; } }

        public string LocalizeString(string key)
        {
            return Localization.GetString(key, LocalResourceFile);
        }

        public string LocalResourceFile
        {
            get
            {
                return localResourceFile ?? (localResourceFile = TemplateSourceDirectory + "/" + Localization.LocalResourceDirectory + "/" + Path.GetFileName(AppRelativeVirtualPath));
            }
            set { localResourceFile = value; }
        }
    }
}
