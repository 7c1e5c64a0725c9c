using System.IO;

namespace EvriRen.Modules.LanraVexNews
{
    public static class FileHelper
    {
        // deletes the file if it is there
        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
