using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace EvriRen.Modules.LanraVexNews
{
    // registers the module's style sheets and scripts on the page, each once
    public class ResourceManager
    {
        readonly Page page;

        public ResourceManager(Page page)
        {
            this.page = page;
        }

        // url: app-relative ("~/DesktopModules/...")
        public void RegisterStyleSheet(string url)
        {
            string href = page.ResolveUrl(url);
            string key = "LanraVexNews_css_" + href;
            if (page.Header == null || page.Items[key] != null)
                return;
            page.Items[key] = true;
            var link = new HtmlLink { Href = href };
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            page.Header.Controls.Add(link);
        }

        // path: relative to the site's root ("DesktopModules/LanraVexNews/library/js/...")
        public void RegisterScript(string path)
        {
            RegisterScriptUrl(page.ResolveUrl("~/" + path.TrimStart('~', '/')));
        }

        void RegisterScriptUrl(string url)
        {
            page.ClientScript.RegisterClientScriptInclude(typeof(ResourceManager), url, url);
        }

        // jQuery UI's date picker with its texts in the language, from the module's library
        public void LoadDatePicker(string controlPath, string languageCode)
        {
            RegisterScriptUrl(page.ResolveUrl(controlPath + "library/js/jquery-ui.min.js"));
            if (!string.IsNullOrEmpty(languageCode))
                RegisterScriptUrl(page.ResolveUrl(controlPath + "library/js/i18n/datepicker-" + languageCode + ".js"));
        }

        // the bootstrap date time picker, with moment's texts in the language where the portal is not English
        public void LoadBootstrapDateTimePicker(string languageCode, bool loadLocale)
        {
            RegisterScript("DesktopModules/LanraVexNews/library/js/moment-with-locales.min.js");
            RegisterScript("DesktopModules/LanraVexNews/library/js/bootstrap-datetimepicker.min.js");
            if (loadLocale && !string.IsNullOrEmpty(languageCode))
                page.ClientScript.RegisterStartupScript(typeof(ResourceManager), "momentLocale", "if (window.moment) { moment.locale('" + languageCode.ToLowerInvariant() + "'); }", true);
        }

        // the EvriRen script plugin and its settings
        public void loadEdsJs(EdsJs.EdsJsSettings settings)
        {
            RegisterScript("DesktopModules/LanraVexNews/library/js/eds.js");
            page.ClientScript.RegisterStartupScript(typeof(ResourceManager), "edsJs_" + settings.Name, settings.ToScript(), true);
        }
    }
}
