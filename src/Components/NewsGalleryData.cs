/*
 * Stores images and video posters of the article galleries on disk, records them through
 * GalleryDataAccess, and makes the resized copies that gallery tokens in article text ask for.
 * AddImageFile and AddVideo take the same path: they find the gallery's folder with
 * GetGalleryFolder, pick a free file name with GetAvailableFileName, write the main image, make a
 * thumbnail from it with SaveResizedImage, and then insert the media row. Because the row is
 * inserted last, a file step that throws leaves no row behind. SaveResizedImage does all the
 * scaling and passes the bitmap to SaveImage, which chooses the encoder from the target's
 * extension.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Hosting;
using DotNetNuke.Entities.Portals;

namespace EvriRen.Modules.LanraVexNews
{
    public class NewsGalleryData
    {
        // the galleries' files under the portal's home folder: LanraVexGallery/{categoryId}/{galleryId}/, thumbnails in thumbs/
        internal const string GalleryFolder = "LanraVexGallery/";
        /// <summary>
        /// This is the box for both sides of a thumbnail, and thumbnails keep their proportions: a
        /// 480x360 poster becomes 150x112, since 112.5 rounds to even.
        /// </summary>
        internal const int ThumbnailSize = 150;

        // #{[[123_image=0,Width=200,Height=150,CSSClass=...,ResizeCrop=True,...]]}#
        static readonly Regex GalleryToken = new Regex(@"#\{\[\[(\d+)_image=\d+,([^\]]*)\]\]\}#");

        // copies a file of the portal (path relative to its home folder) into the gallery as a new image
        public static void CopyAndAddImageToGallery(PortalSettings portalSettings, int userId, string relativePath, int moduleId, int galleryId, int resizeWidth, int resizeHeight, bool resizeUploadImage, int revisionHistoryEntryID)
        {
            // With resizeUploadImage off, 0 x 0 reaches AddImageFile, which then copies the file
            // unchanged.
            AddImageFile(portalSettings, userId, moduleId, galleryId, Path.Combine(portalSettings.HomeDirectoryMapPath, relativePath), Path.GetFileName(relativePath),
                resizeUploadImage ? resizeWidth : 0, resizeUploadImage ? resizeHeight : 0, revisionHistoryEntryID);
        }

        // the thumbnails that the gallery tokens in an article's text ask for: Thumbs/{articleId}/{width}x{height}/{pictureId}_{thumbnail name}
        public static void CreateImageThumbsForGalleryToken(PortalSettings portalSettings, SettingsController.NewsSettings settings, string text, int articleId)
        {
            // Empty or null text has no tokens, so nothing is written.
            if (string.IsNullOrEmpty(text))
                return;
            foreach (Match token in GalleryToken.Matches(text))
            {
                GalleryMedia media = GalleryDataAccess.LoadSingleMediaWithInfo(int.Parse(token.Groups[1].Value), "");
                if (media == null)
                    continue;
                // Turns "Width=200,Height=150,ResizeCrop=True" into a dictionary. Pieces without
                // exactly one '=' are dropped, keys are case-sensitive, and a key given twice
                // makes ToDictionary throw.
                var values = token.Groups[2].Value.Split(',').Select(p => p.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
                int width, height;
                string resizeCrop;
                // A token without a positive numeric Width and Height gets no thumbnail.
                if (!values.ContainsKey("Width") || !int.TryParse(values["Width"], out width) || width <= 0
                    || !values.ContainsKey("Height") || !int.TryParse(values["Height"], out height) || height <= 0)
                    continue;
                // A missing ResizeCrop leaves null, which the comparison below treats as no crop.
                values.TryGetValue("ResizeCrop", out resizeCrop);

                // Images are resized from their full file and videos from their poster thumbnail.
                // A query such as "?v=2" is cut off before MapPath.
                string source = HostingEnvironment.MapPath(StripQuery(media.MediaType == Literals.Image ? media.FileName : media.ThumbUrl));
                string folder = Path.Combine(portalSettings.HomeDirectoryMapPath, "Thumbs", articleId.ToString(), width + "x" + height);
                Directory.CreateDirectory(folder);
                // Example: article 7, a 200x150 token and picture 42 with ThumbUrl
                // ".../thumbs/a.jpg?v=2" write Thumbs/7/200x150/42_a.jpg, never enlarged, at JPEG
                // quality 90.
                SaveResizedImage(source, Path.Combine(folder, media.PictureID + "_" + Path.GetFileName(StripQuery(media.ThumbUrl))), width, height,
                    string.Equals(resizeCrop, "True", StringComparison.OrdinalIgnoreCase), false, 1, 90);
            }
        }

        // stores an image file in the gallery's folder (resized to fit maxWidth x maxHeight when they are set), makes its
        // thumbnail and adds it at the end of the gallery; returns its id
        internal static int AddImageFile(PortalSettings portalSettings, int userId, int moduleId, int galleryId, string sourcePath, string fileName, int maxWidth, int maxHeight, int revisionHistoryEntryID)
        {
            string folder = GetGalleryFolder(galleryId);
            string mapFolder = Path.Combine(portalSettings.HomeDirectoryMapPath, folder);
            // Creating thumbs also creates the gallery folder above it.
            Directory.CreateDirectory(Path.Combine(mapFolder, "thumbs"));
            // The free name keeps existing files, and the File.Copy below, which does not
            // overwrite, depends on it.
            string name = GetAvailableFileName(mapFolder, fileName);
            string target = Path.Combine(mapFolder, name);

            // The file is resized only when both limits are positive; otherwise it is copied byte
            // for byte.
            if (maxWidth > 0 && maxHeight > 0)
                SaveResizedImage(sourcePath, target, maxWidth, maxHeight, false, false, 1, 95);
            else
                File.Copy(sourcePath, target);
            // The thumbnail is made from the stored file, so it follows any resize just done.
            SaveResizedImage(target, Path.Combine(mapFolder, "thumbs", name), ThumbnailSize, ThumbnailSize, false, false, 1, 90);

            string url = portalSettings.HomeDirectory + folder + name;
            // The title is the uploaded name without its extension, even when the stored name got
            // a "_1" suffix.
            return GalleryDataAccess.InsertMedia(portalSettings.PortalId, moduleId, userId, galleryId, Path.GetFileNameWithoutExtension(fileName), url,
                portalSettings.HomeDirectory + folder + "thumbs/" + name, Literals.Image, "", url, revisionHistoryEntryID);
        }

        // a video of a hosting service: a poster image and its thumbnail made on disk (the video itself is not fetched)
        internal static int AddVideo(PortalSettings portalSettings, int userId, int moduleId, int galleryId, string info, string videoId, string embedUrl, string title, int revisionHistoryEntryID)
        {
            string folder = GetGalleryFolder(galleryId);
            string mapFolder = Path.Combine(portalSettings.HomeDirectoryMapPath, folder);
            Directory.CreateDirectory(Path.Combine(mapFolder, "thumbs"));
            // Example: info "YouTube" and video "abc" give youtube_abc.jpg, or youtube_abc_1.jpg
            // if that name is taken.
            string name = GetAvailableFileName(mapFolder, info.ToLower() + "_" + videoId + ".jpg");
            CreateVideoPoster(Path.Combine(mapFolder, name), 480, 360);
            SaveResizedImage(Path.Combine(mapFolder, name), Path.Combine(mapFolder, "thumbs", name), ThumbnailSize, ThumbnailSize, false, false, 1, 90);

            return GalleryDataAccess.InsertMedia(portalSettings.PortalId, moduleId, userId, galleryId, title, portalSettings.HomeDirectory + folder + name,
                portalSettings.HomeDirectory + folder + "thumbs/" + name, Literals.VideoUrl, info, embedUrl, revisionHistoryEntryID);
        }

        internal static string GetGalleryFolder(int galleryId)
        {
            // Example: gallery 12 in category 3 gives "LanraVexGallery/3/12/"; the trailing slash
            // lets callers append a file name directly.
            return GalleryFolder + DataAccess.SelectGalleryCategory(galleryId) + "/" + galleryId + "/";
        }

        internal static string StripQuery(string url)
        {
            // "a.jpg?v=2" gives "a.jpg"; everything from the first '?' on is removed.
            return url.Contains("?") ? url.Remove(url.IndexOf('?')) : url;
        }

        // fits the image into maxWidth x maxHeight keeping its proportions, or fills it and cuts the overflow when crop is set
        internal static void SaveResizedImage(string sourcePath, string targetPath, int maxWidth, int maxHeight, bool crop, bool enlarge, int minimumSize, int jpegQuality)
        {
            using (Image source = Image.FromFile(sourcePath))
            {
                // Fitting takes the smaller ratio, so both sides stay inside the box; cropping
                // takes the larger, so both sides reach it.
                double scale = crop
                    ? Math.Max((double)maxWidth / source.Width, (double)maxHeight / source.Height)
                    : Math.Min((double)maxWidth / source.Width, (double)maxHeight / source.Height);
                if (!enlarge)
                    scale = Math.Min(scale, 1);
                // minimumSize keeps a side from rounding to 0. For example, 1000x2 fitted into
                // 150x150 scales by 0.15, and the height of 0.3 rounds to 0, so it is kept at 1.
                int width = Math.Max(minimumSize, (int)Math.Round(source.Width * scale));
                int height = Math.Max(minimumSize, (int)Math.Round(source.Height * scale));
                // Example with crop: 800x400 into 200x150 scales by 0.375 to 300x150. The canvas
                // is 200x150 and the image is drawn at x = -50, so 50 pixels are cut from each
                // side. Without crop, the same image becomes 200x100 on a 200x100 canvas.
                int canvasWidth = crop ? Math.Min(width, maxWidth) : width;
                int canvasHeight = crop ? Math.Min(height, maxHeight) : height;

                // The source is still open here, because Image.FromFile keeps its file locked
                // until it is disposed.
                using (var bitmap = new Bitmap(canvasWidth, canvasHeight))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        graphics.DrawImage(source, (canvasWidth - width) / 2, (canvasHeight - height) / 2, width, height);
                    }
                    // Saving happens after the Graphics is disposed, so the drawing is complete.
                    SaveImage(bitmap, targetPath, jpegQuality);
                }
            }
        }

        static void SaveImage(Bitmap bitmap, string path, int jpegQuality)
        {
            // The extension is compared in lower case. Any other extension, such as .jpeg or .tif,
            // gets JPEG data at the given quality.
            switch (Path.GetExtension(path).ToLower())
            {
                case ".png":
                    bitmap.Save(path, ImageFormat.Png);
                    break;
                case ".gif":
                    bitmap.Save(path, ImageFormat.Gif);
                    break;
                case ".bmp":
                    bitmap.Save(path, ImageFormat.Bmp);
                    break;
                default:
                    var parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)jpegQuality);
                    bitmap.Save(path, ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), parameters);
                    break;
            }
        }

        // a dark frame with a play sign
        static void CreateVideoPoster(string path, int width, int height)
        {
            using (var bitmap = new Bitmap(width, height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    graphics.Clear(Color.FromArgb(32, 32, 32));
                    // On 480x360 the triangle's points are (210,140), (210,220) and (280,180), a
                    // right-pointing play sign around the centre.
                    graphics.FillPolygon(Brushes.White, new[] { new Point(width / 2 - 30, height / 2 - 40), new Point(width / 2 - 30, height / 2 + 40), new Point(width / 2 + 40, height / 2) });
                }
                SaveImage(bitmap, path, 90);
            }
        }

        static string GetAvailableFileName(string folder, string fileName)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            string extension = Path.GetExtension(fileName);
            string candidate = name + extension;
            // If "a.jpg" is taken, the loop tries "a_1.jpg", then "a_2.jpg", and so on until a
            // name is free.
            for (int i = 1; File.Exists(Path.Combine(folder, candidate)); i++)
                candidate = name + "_" + i + extension;
            return candidate;
        }
    }
}
