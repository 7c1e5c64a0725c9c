using System.Web.UI;

namespace EvriRen.Modules.LanraVexNews
{
    public static class edsJquery
    {
        // the module's copy of jQuery, registered once under the key
        public static void loadEdsJquery(Page page, string controlPath, string key)
        {
            page.ClientScript.RegisterClientScriptInclude(typeof(edsJquery), key, page.ResolveUrl(controlPath + "library/js/jquery.min.js"));
        }
    }
}
