using System;
using System.Drawing;
using System.IO;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class NewsData
    {
        // resizes homeDirectoryMapPath/folder/fileName to fit maxWidth x maxHeight into folder/targetFolder/fileName and
        // returns its url; sides never get under minimumSize, small images are enlarged only when enlarge is set, and
        // an image that would keep copyThresholdPercent of its size or more is copied as it is
        public static string ProportionalyResizeImage(string homeDirectoryMapPath, string homeDirectory, string fileName, int maxWidth, int maxHeight, string folder, int minimumSize, int jpegQuality, string targetFolder, bool enlarge, int copyThresholdPercent)
        {
            string sourceFolder = Path.Combine(homeDirectoryMapPath, folder);
            string source = Path.Combine(sourceFolder, fileName);
            string targetDirectory = Path.Combine(sourceFolder, targetFolder);
            Directory.CreateDirectory(targetDirectory);
            string target = Path.Combine(targetDirectory, fileName);

            double scale;
            using (Image image = Image.FromFile(source))
                scale = Math.Min((double)maxWidth / image.Width, (double)maxHeight / image.Height);
            if (!enlarge)
                scale = Math.Min(scale, 1);

            if (scale * 100 >= copyThresholdPercent && scale <= 1)
                File.Copy(source, target, true);
            else
                NewsGalleryData.SaveResizedImage(source, target, maxWidth, maxHeight, false, enlarge, minimumSize, jpegQuality);

            return homeDirectory + folder.TrimEnd('/') + "/" + targetFolder + fileName;
        }
    }
}
