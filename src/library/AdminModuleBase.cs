using System.Web;
using DotNetNuke.Entities.Host;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;

namespace EvriRen.Modules.LanraVexnews.Library
{
    public class AdminModuleBase : PortalModuleBase
    {
        // the module's root folder (the control itself sits in its Administration folder)
        protected string _ControlPath
        {
            get { return VirtualPathUtility.GetDirectory(TemplateSourceDirectory); }
        }

        protected bool _UseFriendlyUrls
        {
            get { return HostSettings.UseFriendlyUrls; }
        }

        protected bool HasDnnEditPermissions
        {
            get { return ModulePermissionController.CanEditModuleContent(ModuleConfiguration); }
        }

        // the localized text of key from the control's resource file; the key is its own English text
        protected string _(string key)
        {
            return Localization.GetString(key, LocalResourceFile) ?? key;
        }

        // the localized text of the module's numbered string
        protected string _(int id)
        {
            return _(EvriRen.Modules.LanraVexNews.StringResources.StringTable.GetString(id));
        }

        protected string GetFullName(UserInfo user)
        {
            return string.IsNullOrEmpty(user.DisplayName) ? (user.FirstName + " " + user.LastName).Trim() : user.DisplayName;
        }

        protected void Redirect(string url)
        {
            Response.Redirect(url, true);
        }
    }
}
