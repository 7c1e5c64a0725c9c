/*
 * Tells whether a file on disk is an animated GIF by counting the frames of its time dimension.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace EvriRen.Modules.LanraVexNews.GalleryIntegration.Common
{
    public static class MediaManipulation
    {
        // a GIF with more than one frame
        public static bool CheckIfFileIsAnimatedGif(string path)
        {
            // Only existing .gif files, in any letter case, are opened as images.
            if (!File.Exists(path) || Path.GetExtension(path).ToLower() != ".gif")
                return false;
            using (Image image = Image.FromFile(path))
                return image.GetFrameCount(FrameDimension.Time) > 1;
        }
    }
}
