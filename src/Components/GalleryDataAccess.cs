/*
 * Reads and writes the module's gallery and media tables through DataAccess, and turns pasted or
 * uploaded videos into gallery items. Each query names its arguments @p0, @p1 and so on, in the
 * order they are passed. InsertGallery makes galleries, including the per-module shared gallery
 * that GetSharedGalleryId creates on first use. InsertMedia adds media rows at the end of their
 * gallery. Video addresses are matched by ParseVideoUrl, and both that path and the upload path
 * pass the result to NewsGalleryData.AddVideo. ShowMedia changes go to the revision's copy when a
 * revision entry id is given, and to the media row otherwise.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using DotNetNuke.Entities.Portals;
using VideoHosts;

namespace EvriRen.Modules.LanraVexNews
{
    public static class GalleryDataAccess
    {
        /// <summary>
        /// The columns that ToMedia reads back into a GalleryMedia.
        /// </summary>
        internal const string MediaColumns = "PictureID, GalleryID, Title, Description, FileName, ThumbUrl, MediaType, Info, ShortEmbedUrl, Position, ShowMedia";

        /// <summary>
        /// Group 1 is the 11-character video id. It may follow watch?v= (also when v comes after
        /// other query keys), embed/, v/ or shorts/ on youtube.com or youtube-nocookie.com, or
        /// follow youtu.be/.
        /// </summary>
        static readonly Regex YouTubeUrl = new Regex(@"(?:youtube(?:-nocookie)?\.com/(?:watch\?(?:.*&)?v=|embed/|v/|shorts/)|youtu\.be/)([\w-]{11})", RegexOptions.IgnoreCase);
        /// <summary>
        /// Group 1 is the numeric id, either straight after the host or after video/ or
        /// channels/{name}/.
        /// </summary>
        static readonly Regex VimeoUrl = new Regex(@"vimeo\.com/(?:video/|channels/[\w-]+/)?(\d+)", RegexOptions.IgnoreCase);
        /// <summary>
        /// Group 1 is the 10-word-character media id after medias/ or embed/iframe/ on wistia.com
        /// or wistia.net, or after medias/ on wi.st.
        /// </summary>
        static readonly Regex WistiaUrl = new Regex(@"(?:wistia\.(?:com|net)/(?:medias|embed/iframe)/|wi\.st/medias/)(\w{10})", RegexOptions.IgnoreCase);

        public static int InsertGallery(int portalId, int categoryId, string galleryName, string description, int userId)
        {
            // Returns the new row's id through SQLite's last_insert_rowid. A categoryId of 0 or
            // less is stored as NULL, and DateCreated is in UTC.
            return Convert.ToInt32(DataAccess.ExecuteScalar("INSERT INTO LanraVexNews_Gallery (PortalID, CategoryID, GalleryName, GalleryDescription, UserID, DateCreated) VALUES (@p0, @p1, @p2, @p3, @p4, @p5); SELECT last_insert_rowid();",
                portalId, categoryId > 0 ? (object)categoryId : null, galleryName, description, userId, DateTime.UtcNow));
        }

        public static void UpdateGalley(int galleryId, string galleryName, string description)
        {
            // Only the name and description change; the portal, category and owner stay as they
            // were.
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_Gallery SET GalleryName = @p1, GalleryDescription = @p2 WHERE GalleryID = @p0", galleryId, galleryName, description);
        }

        // the module's shared gallery: the portal's gallery named "Shared gallery" whose description is "ModuleID=<module id>", made on first need
        public static int GetSharedGalleryId(int portalId, int moduleId)
        {
            // The gallery is found only by this exact name and description. If either is edited,
            // the next call will not find it and will create a new shared gallery.
            object id = DataAccess.ExecuteScalar("SELECT GalleryID FROM LanraVexNews_Gallery WHERE PortalID = @p0 AND GalleryName = 'Shared gallery' AND GalleryDescription = @p1", portalId, "ModuleID=" + moduleId);
            // Category -1 becomes NULL in InsertGallery, and -1 is stored as the owner.
            return id != null ? Convert.ToInt32(id) : InsertGallery(portalId, -1, "Shared gallery", "ModuleID=" + moduleId, -1);
        }

        // custom galleries can be used when the portal has gallery categories
        public static bool CheckForGallery(int portalId)
        {
            // True as soon as the portal has one category row.
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_GalleryCategories WHERE PortalID = @p0", portalId)) > 0;
        }

        internal static int InsertMedia(int portalId, int moduleId, int userId, int galleryId, string title, string fileName, string thumbUrl, string mediaType, string info, string shortEmbedUrl, int revisionHistoryEntryID)
        {
            // Position is one more than the gallery's highest position, so positions 1, 2 and 5
            // lead to 6, and an empty gallery starts at 1. The description starts empty, ShowMedia
            // starts at 1, and a revision id of 0 or less is stored as NULL.
            return Convert.ToInt32(DataAccess.ExecuteScalar("INSERT INTO LanraVexNews_GalleryMedia (GalleryID, PortalID, ModuleID, UserID, Title, Description, FileName, ThumbUrl, MediaType, Info, ShortEmbedUrl, Position, ShowMedia, RevisionHistoryEntryID, DateUploaded) "
                + "VALUES (@p0, @p1, @p2, @p3, @p4, '', @p5, @p6, @p7, @p8, @p9, (SELECT IFNULL(MAX(Position), 0) + 1 FROM LanraVexNews_GalleryMedia WHERE GalleryID = @p0), 1, @p10, @p11); SELECT last_insert_rowid();",
                galleryId, portalId, moduleId, userId, title, fileName, thumbUrl, mediaType, info, shortEmbedUrl, revisionHistoryEntryID > 0 ? (object)revisionHistoryEntryID : null, DateTime.UtcNow));
        }

        // the media item, with its title and description in the given language when it has them
        public static GalleryMedia LoadSingleMediaWithInfo(int pictureId, string localeCode)
        {
            // The LEFT JOIN keeps the item when it has no translation, and IFNULL falls back to
            // the base title or description column by column. A null localeCode is sent as an
            // empty string.
            DataTable table = DataAccess.ExecuteDataSet("SELECT m.PictureID, m.GalleryID, IFNULL(l.Title, m.Title) AS Title, IFNULL(l.Description, m.Description) AS Description, m.FileName, m.ThumbUrl, m.MediaType, m.Info, m.ShortEmbedUrl, m.Position, m.ShowMedia "
                + "FROM LanraVexNews_GalleryMedia m LEFT JOIN LanraVexNews_GalleryMediaLocalization l ON l.PictureID = m.PictureID AND l.LocaleCode = @p1 WHERE m.PictureID = @p0", pictureId, localeCode ?? "").Tables[0];
            // Null when no item has this id.
            return table.Rows.Count == 0 ? null : ToMedia(table.Rows[0]);
        }

        internal static GalleryMedia ToMedia(DataRow row)
        {
            // Text columns go through ToString, so a DBNull becomes an empty string. ShowMedia is
            // read as a 64-bit integer, and any non-zero value counts as shown.
            return new GalleryMedia
            {
                PictureID = Convert.ToInt32(row["PictureID"]),
                GalleryID = Convert.ToInt32(row["GalleryID"]),
                Title = row["Title"].ToString(),
                Description = row["Description"].ToString(),
                FileName = row["FileName"].ToString(),
                ThumbUrl = row["ThumbUrl"].ToString(),
                MediaType = row["MediaType"].ToString(),
                Info = row["Info"].ToString(),
                ShortEmbedUrl = row["ShortEmbedUrl"].ToString(),
                Position = Convert.ToInt32(row["Position"]),
                ShowMedia = Convert.ToInt64(row["ShowMedia"]) != 0
            };
        }

        public static void UpdateShowMedia(int pictureId, int revisionHistoryEntryID, bool showMedia)
        {
            // With a revision entry, only the revision's copy changes and the live media row is
            // left as it is.
            if (revisionHistoryEntryID > 0)
                ArticleRevisions.ArticleRevisionsController.UpdateGalleryMediaRevisionShowMedia(revisionHistoryEntryID, pictureId, showMedia);
            else
                DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_GalleryMedia SET ShowMedia = @p1 WHERE PictureID = @p0", pictureId, showMedia ? 1 : 0);
        }

        // the main article image is left out of the gallery: that item is hidden, the others of its gallery shown
        public static void SetAllImagesShowOptionByNewsSettings(int pictureId)
        {
            // One statement covers the whole gallery, found through the picture's own GalleryID.
            // If the picture id does not exist, the subquery yields NULL and no row is updated.
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_GalleryMedia SET ShowMedia = CASE WHEN PictureID = @p0 THEN 0 ELSE 1 END WHERE GalleryID = (SELECT GalleryID FROM LanraVexNews_GalleryMedia WHERE PictureID = @p0)", pictureId);
        }

        public static MediaCount GetNumberOfMediaInGallery(int galleryId)
        {
            // The video count includes both linked video addresses and embedded videos.
            return new MediaCount
            {
                ImageCount = CountMedia(galleryId, Literals.Image),
                VideoCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_GalleryMedia WHERE GalleryID = @p0 AND MediaType IN (@p1, @p2)", galleryId, Literals.VideoUrl, Literals.EmbedVideo))
            };
        }

        public static int GetNumberOfMediaInGalleryByType(int galleryId, int mediaType)
        {
            // Any type other than Image is answered with the video count; that path also runs the
            // image count query.
            return (GalleryMediaType)mediaType == GalleryMediaType.Image ? CountMedia(galleryId, Literals.Image) : GetNumberOfMediaInGallery(galleryId).VideoCount;
        }

        static int CountMedia(int galleryId, string mediaType)
        {
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_GalleryMedia WHERE GalleryID = @p0 AND MediaType = @p1", galleryId, mediaType));
        }

        public static string[] GetMediaTitleAndDescription(int pictureId)
        {
            DataTable table = DataAccess.ExecuteDataSet("SELECT Title, Description FROM LanraVexNews_GalleryMedia WHERE PictureID = @p0", pictureId).Tables[0];
            // Two empty strings when the item is missing, so callers can always index [0] and [1].
            return table.Rows.Count == 0 ? new[] { "", "" } : new[] { table.Rows[0]["Title"].ToString(), table.Rows[0]["Description"].ToString() };
        }

        public static string[] GetLocalizedMediaTitleAndDescription(int pictureId, string localeCode, int portalId)
        {
            // Only an exact match of item, language and portal counts. Unlike
            // LoadSingleMediaWithInfo, there is no fallback to the base text.
            DataTable table = DataAccess.ExecuteDataSet("SELECT Title, Description FROM LanraVexNews_GalleryMediaLocalization WHERE PictureID = @p0 AND LocaleCode = @p1 AND PortalID = @p2", pictureId, localeCode, portalId).Tables[0];
            return table.Rows.Count == 0 ? new[] { "", "" } : new[] { table.Rows[0]["Title"].ToString(), table.Rows[0]["Description"].ToString() };
        }

        public static void InsertUpdateMediaContentLocalization(int pictureId, string localeCode, string localeName, string title, string description, string altText, int portalId)
        {
            DataAccess.ExecuteNonQuery("INSERT OR REPLACE INTO LanraVexNews_GalleryMediaLocalization (PictureID, LocaleCode, LocaleName, Title, Description, AltText, PortalID) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                pictureId, localeCode, localeName, title, description, altText, portalId);
        }

        // the languages the media item is translated to (column Language)
        public static DataSet GetMediaLocalizedLanguages(int pictureId, int portalId)
        {
            // Sorted by language name.
            return DataAccess.ExecuteDataSet("SELECT LocaleCode, LocaleName AS Language FROM LanraVexNews_GalleryMediaLocalization WHERE PictureID = @p0 AND PortalID = @p1 ORDER BY LocaleName", pictureId, portalId);
        }

        // a YouTube, Vimeo or Wistia address becomes a video item of the gallery; false for any other address
        public static bool AddEmbedVideoToGallery(PortalSettings portalSettings, int portalId, int moduleId, int userId, string url, int galleryId, int revisionHistoryEntryID)
        {
            string info, videoId, embedUrl;
            // Nothing is stored for an address that no pattern matches.
            if (!ParseVideoUrl(url, out info, out videoId, out embedUrl))
                return false;
            // The item's title is the host label, a space and the video id.
            NewsGalleryData.AddVideo(portalSettings, userId, moduleId, galleryId, info, videoId, embedUrl, info + " " + videoId, revisionHistoryEntryID);
            return true;
        }

        public static bool ParseVideoUrl(string url, out string info, out string videoId, out string embedUrl)
        {
            Match match;
            // All outputs start as null, so a false return leaves them null.
            info = videoId = embedUrl = null;
            // YouTube is tried first, then Vimeo, then Wistia, and the first match wins. A null
            // url is matched as an empty string, which fails every pattern.
            if ((match = YouTubeUrl.Match(url ?? "")).Success)
            {
                info = Literals.YouTubeInfo;
                embedUrl = "https://www.youtube.com/embed/" + match.Groups[1].Value;
            }
            else if ((match = VimeoUrl.Match(url ?? "")).Success)
            {
                info = Literals.VimeoInfo;
                embedUrl = "https://player.vimeo.com/video/" + match.Groups[1].Value;
            }
            else if ((match = WistiaUrl.Match(url ?? "")).Success)
            {
                info = Literals.WistiaInfo;
                embedUrl = "https://fast.wistia.net/embed/iframe/" + match.Groups[1].Value;
            }
            else
                return false;
            // match holds whichever pattern succeeded, and in each of them group 1 is the id.
            videoId = match.Groups[1].Value;
            return true;
        }

        // the portal's API keys: [0] Wistia, [1] Vimeo
        public static string[] SelectWistiaAndVimeoAPIKey(int portalId)
        {
            DataTable table = DataAccess.ExecuteDataSet("SELECT WistiaAPIKey, VimeoAPIKey FROM LanraVexNews_VideoHostKeys WHERE PortalID = @p0", portalId).Tables[0];
            // Two empty strings when the portal has no key row.
            return table.Rows.Count == 0 ? new[] { "", "" } : new[] { table.Rows[0]["WistiaAPIKey"].ToString(), table.Rows[0]["VimeoAPIKey"].ToString() };
        }

        public static bool UploadVideoFileToWistia(PortalSettings portalSettings, string apiKey, int userId, int moduleId, int galleryId, HttpPostedFile file, int revisionHistoryEntryID)
        {
            return UploadVideoFile(VideoHostClient.Wistia, "https://fast.wistia.net/embed/iframe/", portalSettings, apiKey, userId, moduleId, galleryId, file, revisionHistoryEntryID);
        }

        public static bool UploadVideoFileToVimeo(PortalSettings portalSettings, string apiKey, int userId, int moduleId, int galleryId, HttpPostedFile file, int revisionHistoryEntryID)
        {
            return UploadVideoFile(VideoHostClient.Vimeo, "https://player.vimeo.com/video/", portalSettings, apiKey, userId, moduleId, galleryId, file, revisionHistoryEntryID);
        }

        static bool UploadVideoFile(string service, string embedUrl, PortalSettings portalSettings, string apiKey, int userId, int moduleId, int galleryId, HttpPostedFile file, int revisionHistoryEntryID)
        {
            try
            {
                // The host's upload returns the video id, and the embed address is the fixed
                // prefix followed by that id. The service name becomes the item's Info, and the
                // file name without its extension becomes the title.
                string videoId = new VideoHostClient(service, apiKey, HostingEnvironment.MapPath("~/App_Data/VideoHosts")).Upload(file.FileName, file.InputStream);
                NewsGalleryData.AddVideo(portalSettings, userId, moduleId, galleryId, service, videoId, embedUrl + videoId, System.IO.Path.GetFileNameWithoutExtension(file.FileName), revisionHistoryEntryID);
                return true;
            }
            catch (Exception exception)
            {
                // Any failure in uploading or storing is logged and returned as false instead of
                // being thrown.
                DataAccess.LogException(exception, "Uploading a video to " + service, userId, portalSettings);
                return false;
            }
        }
    }
}
