using System.IO;

namespace EvriRen.Modules.LanraVexNews
{
    public static class DirectoryHelper
    {
        // deletes the folder if it is there
        public static void Delete(string path, bool recursive)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, recursive);
        }
    }
}
