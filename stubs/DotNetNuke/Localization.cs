// Stand-in for DNN Platform's localization: the portal's languages en-US (its default, web.config's dnn:DefaultLanguage) and de-DE;
// GetString reads the key from the .resx of the resource file, and from its culture-specific
// .resx (AddEditArticle.ascx.de-DE.resx) where there is one for the current culture.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web.Hosting;
using System.Xml.Linq;

namespace DotNetNuke.Services.Localization
{
    public class Locale
    {
        public string Code { get; set; }
        public string Text { get; set; }
    }

    public class LocaleController
    {
        public Dictionary<string, Locale> GetLocales(int portalId)
        {
            // Always these two locales whatever the portal; DNN gives the languages enabled for
            // the portal.
            return new Dictionary<string, Locale>
            {
                { "en-US", new Locale { Code = "en-US", Text = "English (United States)" } },
                { "de-DE", new Locale { Code = "de-DE", Text = "Deutsch (Deutschland)" } },
            };
        }
    }

    public class Localization
    {
        public const string LocalResourceDirectory = "App_LocalResources";
        public const string GlobalResourceFile = "~/App_GlobalResources/GlobalResources.resx";
        static readonly ConcurrentDictionary<string, Dictionary<string, string>> files = new ConcurrentDictionary<string, Dictionary<string, string>>();

        public static Dictionary<string, Locale> GetLocales(int portalId)
        {
            return new LocaleController().GetLocales(portalId);
        }

        // resourceFile as DNN takes it: "~/.../X.ascx" (or with ".resx"; a path without "~/" is from the site root)
        public static string GetString(string key, string resourceFile)
        {
            if (key == null)
                return null;
            string file = resourceFile.EndsWith(".resx") ? resourceFile.Substring(0, resourceFile.Length - 5) : resourceFile;
            if (!file.StartsWith("~") && !file.StartsWith("/"))
                file = "~/" + file;
            string culture = Thread.CurrentThread.CurrentUICulture.Name;
            string value;
            if (culture != "" && files.GetOrAdd(file + "." + culture, Load).TryGetValue(key, out value))
                return value;
            return files.GetOrAdd(file, Load).TryGetValue(key, out value) ? value : null;
        }

        static Dictionary<string, string> Load(string file)
        {
            var strings = new Dictionary<string, string>();
            string path = HostingEnvironment.MapPath(file + ".resx");
            if (File.Exists(path))
                foreach (var data in XDocument.Load(path).Root.Elements("data"))
                    strings[(string)data.Attribute("name")] = (string)data.Element("value");
            return strings;
        }
    }
}
