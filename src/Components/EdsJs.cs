/*
 * Builds the inline script that registers one EvriRen plugin's settings on window.edsJs, with
 * every name and value JavaScript-encoded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace EvriRen.Modules.LanraVexNews
{
    public class EdsJs
    {
        // a plugin of the EvriRen script: its name, the API key it uses and its "key=value" options
        public class EdsJsSettings
        {
            public EdsJsSettings(string name, string apiKey, List<string> options)
            {
                Name = name;
                ApiKey = apiKey;
                // A null options list becomes empty, so ToScript emits only the apiKey member.
                Options = options ?? new List<string>();
            }

            public string Name { get; private set; }
            public string ApiKey { get; private set; }
            public List<string> Options { get; private set; }

            // window.edsJs.{name} = { apiKey: '...', layout: '...', ... };
            public string ToScript()
            {
                var members = new List<string> { "apiKey: '" + HttpUtility.JavaScriptStringEncode(ApiKey) + "'" };
                // Each option is split at its first '='; options without '=' are dropped. Example:
                // "layout=grid=2" becomes 'layout': 'grid=2'.
                members.AddRange(Options.Where(o => o.Contains("=")).Select(o => "'" + HttpUtility.JavaScriptStringEncode(o.Substring(0, o.IndexOf('='))) + "': '" + HttpUtility.JavaScriptStringEncode(o.Substring(o.IndexOf('=') + 1)) + "'"));
                // An existing window.edsJs is reused, so several plugins' scripts can run on the
                // same page.
                return "window.edsJs = window.edsJs || {}; window.edsJs['" + HttpUtility.JavaScriptStringEncode(Name) + "'] = { " + string.Join(", ", members) + " };";
            }
        }
    }
}
