// Stand-in for DNN Platform's page (Default.aspx): it does DNN's part and no more. It loads the
// module control with LoadControl, sets its module configuration and adds it to the form.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Host;
using DotNetNuke.Entities.Modules;

namespace DotNetNuke.Framework
{
    public class DefaultPage : Page
    {
        public const string ModuleControl = "~/DesktopModules/LanraVexNews/Administration/AddEditArticle.ascx";

        protected PlaceHolder ContentPane;

        protected override void OnInit(EventArgs e)
        {
            var module = (PortalModuleBase)LoadControl(ModuleControl);
            module.ID = "ctr" + HostSettings.ModuleId;
            module.ModuleConfiguration = new ModuleInfo { PortalID = 0, TabID = HostSettings.TabId, ModuleID = HostSettings.ModuleId, ModuleTitle = "LanraVexNews" };
            ContentPane.Controls.Add(module);
            base.OnInit(e);
        }

        // no indentation: Mono's writer would put it into a textarea's value, which the browser posts back
        protected override HtmlTextWriter CreateHtmlTextWriter(System.IO.TextWriter writer)
        {
            return new HtmlTextWriter(writer, string.Empty);
        }
    }
}

namespace ASP
{
    // The host application's class (DNN's Global.asax).
    public class global_asax : System.Web.HttpApplication
    {
    }
}
