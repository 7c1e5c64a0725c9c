using System.IO;
using System.Web.Hosting;

namespace EvriRen.Modules.LanraVexNews.FrameworkHelpers
{
    public static class LocalizationHelper
    {
        // the resource file of the module's custom resource folder (App_LocalResources/{folder}/) where it has one, else the file itself
        public static string GetResxFile(string resourceFile, string customResxFolder)
        {
            if (string.IsNullOrEmpty(customResxFolder))
                return resourceFile;
            string custom = Path.GetDirectoryName(resourceFile).Replace('\\', '/') + "/" + customResxFolder.Trim('/') + "/" + Path.GetFileName(resourceFile);
            string path = HostingEnvironment.MapPath(custom + ".resx");
            return path != null && File.Exists(path) ? custom : resourceFile;
        }
    }
}
