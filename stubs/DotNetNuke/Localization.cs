// Stand-in for DNN Platform's localization: GetString reads the key from the .resx of the resource file.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;
using System.Xml.Linq;

namespace DotNetNuke.Services.Localization
{
    public class Locale
    {
        public string Code { get; set; }
        public string Text { get; set; }
    }

    public class Localization
    {
        public const string LocalResourceDirectory = "App_LocalResources";
        static readonly ConcurrentDictionary<string, Dictionary<string, string>> files = new ConcurrentDictionary<string, Dictionary<string, string>>();

        public static string GetString(string key, string resourceFile)
        {
            var strings = files.GetOrAdd(resourceFile, Load);
            string value;
            return key != null && strings.TryGetValue(key, out value) ? value : null;
        }

        static Dictionary<string, string> Load(string resourceFile)
        {
            var strings = new Dictionary<string, string>();
            string path = HostingEnvironment.MapPath(resourceFile + ".resx");
            if (path != null && File.Exists(path))
                foreach (var data in XDocument.Load(path).Root.Elements("data"))
                    strings[(string)data.Attribute("name")] = (string)data.Element("value");
            return strings;
        }
    }
}
