// Where the DNN stand-in records what it is sent: the site's App_Data folder.
using System;
using System.IO;
using System.Linq;
using System.Web.Hosting;

namespace DotNetNuke
{
    static class AppData
    {
        public static string MapPath(string fileName)
        {
            return HostingEnvironment.MapPath("~/App_Data/" + fileName);
        }

        public static int LineCount(string fileName)
        {
            string path = MapPath(fileName);
            return File.Exists(path) ? File.ReadAllLines(path).Length : 0;
        }

        // one tab-separated line
        public static void AppendLine(string fileName, params object[] fields)
        {
            string path = MapPath(fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, string.Join("\t", fields.Select(f => Convert.ToString(f).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' '))) + Environment.NewLine);
        }
    }
}
