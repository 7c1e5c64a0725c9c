/*
 * Renders an article's resized or cropped JPEG copy of an image with System.Drawing, in a static
 * part of NewsData.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace EvriRen.Modules.LanraVexNews
{
    public partial class NewsData
    {
        // makes the article's copy of an image at width x height in Images/{articleId}/{moduleId}/, named after the image with the
        // size name and the size: cropped to fill the size when the crop mode is crop, else resized inside it keeping its proportions;
        // a smaller image is enlarged only when enlarge is set
        public static void SmartResizeAndCropArticleWithSizeName(string homeDirectoryMapPath, string homeDirectory, string sourceFile, int width, int height, int articleId, int moduleId, int jpegQuality, string sizeName, object cropResizeMode, bool enlarge, int defaultJpegQuality)
        {
            // A non-positive size or a missing source file makes the call return without writing
            // anything.
            if (width <= 0 || height <= 0 || !File.Exists(sourceFile))
            {
                return;
            }

            string folder = Path.Combine(homeDirectoryMapPath, "Images", articleId.ToString(), moduleId.ToString());
            Directory.CreateDirectory(folder);
            // Example: source photo.png, sizeName "_thumb" and 200x150 give
            // photo_thumb_200x150.jpg; the output is JPEG whatever the source format.
            string target = Path.Combine(folder, Path.GetFileNameWithoutExtension(sourceFile) + sizeName + "_" + width + "x" + height + ".jpg");
            // Any cropResizeMode whose text starts with "crop", in any case, selects cropping; a
            // null mode converts to an empty string and so selects resizing.
            bool crop = Convert.ToString(cropResizeMode).StartsWith("crop", StringComparison.OrdinalIgnoreCase);

            using (Image source = Image.FromFile(sourceFile))
            {
                // Crop takes the larger ratio so the image covers the whole box, and resize takes
                // the smaller so it fits inside it. Example: an 800x400 source into 200x200 gives
                // crop scale 0.5 and draws 400x200, or resize scale 0.25 and draws 200x100.
                double scale = crop ? Math.Max((double)width / source.Width, (double)height / source.Height) : Math.Min((double)width / source.Width, (double)height / source.Height);
                if (!enlarge && scale > 1)
                {
                    scale = 1;
                }
                int drawWidth = Math.Max(1, (int)Math.Round(source.Width * scale));
                int drawHeight = Math.Max(1, (int)Math.Round(source.Height * scale));
                // In crop mode the canvas is the box, clipped to the drawn size when no enlarging
                // happened; in resize mode it is the drawn size. Example: crop of a 100x50 source
                // into 200x200 without enlarge caps the scale at 1 and gives a 100x50 output.
                int outWidth = crop ? Math.Min(width, drawWidth) : drawWidth;
                int outHeight = crop ? Math.Min(height, drawHeight) : drawHeight;

                using (Bitmap result = new Bitmap(outWidth, outHeight))
                using (Graphics graphics = Graphics.FromImage(result))
                {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.Clear(Color.White);
                    // In crop mode the offsets are zero or negative, so the overflow is cut
                    // equally off both sides; the white clear shows through wherever the source is
                    // transparent.
                    graphics.DrawImage(source, (outWidth - drawWidth) / 2, (outHeight - drawHeight) / 2, drawWidth, drawHeight);

                    ImageCodecInfo jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
                    using (EncoderParameters parameters = new EncoderParameters(1))
                    {
                        // A quality outside 1 to 100 falls back to defaultJpegQuality, which gets
                        // no range check of its own.
                        parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)(jpegQuality > 0 && jpegQuality <= 100 ? jpegQuality : defaultJpegQuality));
                        result.Save(target, jpeg, parameters);
                    }
                }
            }
        }
    }
}
