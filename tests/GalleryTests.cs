/*
 * Drives the news module's article editor through HTTP postbacks to check the article gallery. It
 * covers making a gallery, uploading images, adding files from the portal folder, embedding and
 * uploading videos, reordering and deleting media, and choosing the article image and main media.
 * It also covers including gallery-module galleries and storing their display settings. Each step
 * passes the previous Page to site.Get, Post or PostFiles and gets the next one back, so the order
 * of calls is the order a user would click. Results are checked in the returned HTML, in files
 * under site.Dir, and with SQL through site.Scalar and site.Query. OpenWithGallery, Upload and
 * IncludeGallery hold the postback sequences that several tests share, and Thumbs and Name turn
 * the rendered gallery into comparable file names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    // The article gallery (upload, add from the portal's folder, embed video, order, delete, article image),
    // the galleries included in the article and the gallery settings.
    [Collection("site")]
    public class GalleryTests
    {
        /// <summary>
        /// The Site that xUnit supplies to the "site" collection. Tests of one collection share it
        /// and do not run in parallel, so rows and files left by one test stay visible to the
        /// others. For this reason every test uses its own titles and file names.
        /// </summary>
        readonly Site site;

        public GalleryTests(Site site)
        {
            this.site = site;
        }

        // a stored article opened for editing, with its gallery made ("Add images") and "Add images from the server" chosen
        Page OpenWithGallery(string title)
        {
            // Adds the article with its title and the first category checked, then reads its id
            // back by title.
            site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", title }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            // MAX picks the newest article with this title, so one left by an earlier run is not
            // chosen. The title is pasted into the SQL as it is, so titles passed in must not
            // contain a single quote.
            var page = site.Get("/Default.aspx?tabid=1&articleid=" + site.Scalar("SELECT MAX(ArticleID) FROM LanraVexNews_Articles WHERE Title = '" + title + "'"));
            // Makes the article's gallery ("Add images"), which shows the upload type list.
            page = site.Post(page, "__EVENTTARGET=ctr1$ibAddImages");
            // Chooses item 1 of the upload type list, "Add images from the server", and also posts
            // the list's value so the server sees the selection.
            return site.Post(page, "__EVENTTARGET=ctr1$rblArticleGalleryUploadType$1", new Dictionary<string, string> { { "ctr1$rblArticleGalleryUploadType", "1" } });
        }

        /// <summary>
        /// A 400×300 PNG filled with one colour, so each upload has real image content to make
        /// thumbnails from.
        /// </summary>
        internal static byte[] Png(Color color)
        {
            using (var bitmap = new Bitmap(400, 300))
            using (var stream = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                bitmap.Save(stream, ImageFormat.Png);
                // ToArray returns the whole buffer whatever the stream's position is, so the
                // stream does not need rewinding after Save.
                return stream.ToArray();
            }
        }

        // uploads the image through the "File on the server" control (DNN's UrlControl), then adds it to the gallery
        Page Upload(Page page, string fileName, Color color)
        {
            // Posts the file to the UrlControl's Upload button. The control keeps it as its chosen
            // file, and the next postback adds that file to the gallery.
            page = site.PostFiles(page, "ctr1$urlAddGalleryImagesFromServer$Upload", null, "ctr1$urlAddGalleryImagesFromServer$File", fileName, Png(color));
            return site.Post(page, "__EVENTTARGET=ctr1$lbAddGalleryImageFromServer");
        }

        /// <summary>
        /// Reads the src of every element whose id ends in imgMediaThumb_&lt;n&gt;, in the order of
        /// the HTML, which is the gallery's order. The id must come directly before src, as in
        /// imgMediaThumb_0" src="/x/thumbs/a.png".
        /// </summary>
        static List<string> Thumbs(Page page)
        {
            return Regex.Matches(page.Html, "imgMediaThumb_\\d+\" src=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
        }

        // the file's name as uploaded (a gallery folder left by an earlier run of the tests makes it name_1.png)
        static string Name(string url)
        {
            // Only a trailing _<digits> before .png is removed. For example,
            // ".../thumbs/gallery-upload-red_1.png" gives "gallery-upload-red.png", while
            // "gallery-order-1.png" stays as it is because its suffix uses a hyphen.
            return Regex.Replace(Path.GetFileName(url), "_\\d+\\.png$", ".png");
        }

        string Disk(string url)
        {
            // The leading slashes are trimmed because Path.Combine would treat "/Portals/..." as
            // rooted and drop site.Dir.
            return Path.Combine(site.Dir, url.TrimStart('/'));
        }

        [Fact]
        public void UploadedImagesAndOneFromThePortalFolderAppearWithThumbnailsOnDisk()
        {
            // Puts the file straight into the portal folder, so it reaches the gallery only by
            // being chosen from there.
            File.WriteAllBytes(Path.Combine(site.Dir, "Portals/0/gallery-from-folder.png"), Png(Color.Blue));
            var page = Upload(OpenWithGallery("Gallery upload"), "gallery-upload-red.png", Color.Red);
            page = Upload(page, "gallery-upload-green.png", Color.Green);
            // Each line of files.txt is tab-separated, with the file id first and the name last.
            // First throws if no line ends with this name.
            string fileId = site.AppData("files.txt").Split('\n').First(l => l.EndsWith("\tgallery-from-folder.png")).Split('\t')[0];
            // Posting "FileID=<id>" in the control's Text field chooses the existing file instead
            // of uploading one.
            page = site.Post(page, "__EVENTTARGET=ctr1$lbAddGalleryImageFromServer", new Dictionary<string, string> { { "ctr1$urlAddGalleryImagesFromServer$Text", "FileID=" + fileId } });

            var thumbs = Thumbs(page);
            // The gallery order is the order in which the images were added, with the folder file
            // last.
            Assert.Equal(new[] { "gallery-upload-red.png", "gallery-upload-green.png", "gallery-from-folder.png" }, thumbs.Select(Name));
            Assert.All(thumbs, t => Assert.Contains("/thumbs/", t));
            Assert.All(thumbs, t => Assert.True(File.Exists(Disk(t)), t));
            // A 400-pixel-wide source gives a 150-pixel-wide thumbnail. The Image is disposed here
            // because Image.FromFile keeps the file open.
            using (var thumb = Image.FromFile(Disk(thumbs[0])))
                Assert.Equal(150, thumb.Width);
        }

        [Fact]
        public void MediaSwapTheirOrderAndADeletedOneLosesItsFileAndRow()
        {
            var page = Upload(Upload(OpenWithGallery("Gallery order"), "gallery-order-1.png", Color.Red), "gallery-order-2.png", Color.Green);

            // Image buttons post their click point as name.x and name.y instead of an event
            // target, so __EVENTTARGET stays empty. ctl02 is the grid's first row and ctl03 its
            // second, and this click on the first row is expected to swap the two items.
            page = site.Post(page, "__EVENTTARGET=", new Dictionary<string, string> { { "ctr1$gvArticleMediaList$ctl02$btnPrevious.x", "1" }, { "ctr1$gvArticleMediaList$ctl02$btnPrevious.y", "1" } });
            Assert.Equal(new[] { "gallery-order-2.png", "gallery-order-1.png" }, Thumbs(page).Select(Name));

            // The full-size file sits one level above its thumbs folder. After the swap, index 1
            // is gallery-order-1.
            string file = Thumbs(page)[1].Replace("/thumbs/", "/");
            // Deletes the second row, which is gallery-order-1 after the swap.
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleMediaList$ctl03$lbDeleteMedia");
            Assert.Equal(new[] { "gallery-order-2.png" }, Thumbs(page).Select(Name));
            Assert.False(File.Exists(Disk(file)));
            // The FileName column holds the same site-relative URL that the page shows, and
            // COUNT(*) comes back as a long.
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_GalleryMedia WHERE FileName = '" + file + "'"));
        }

        [Fact]
        public void AYouTubeUrlBecomesAVideoItemAndABadUrlGetsTheValidatorMessage()
        {
            // A youtu.be short link is the input. The result is checked both in the HTML and in
            // the stored embed URL.
            var page = site.Post(OpenWithGallery("Gallery video"), "__EVENTTARGET=ctr1$lbAddEmedVideoToGallery", new Dictionary<string, string> { { "ctr1$tbEmbedVideoURL", "https://youtu.be/dQw4w9WgXcQ" } });
            Assert.Contains("<div class='media-video'><img", page.Html);
            Assert.Equal("https://www.youtube.com/embed/dQw4w9WgXcQ", site.Scalar("SELECT ShortEmbedUrl FROM LanraVexNews_GalleryMedia WHERE Info = 'YouTube' AND ThumbUrl = '" + Thumbs(page)[0] + "'"));

            // A host the gallery does not support.
            page = site.Post(page, "__EVENTTARGET=ctr1$lbAddEmedVideoToGallery", new Dictionary<string, string> { { "ctr1$tbEmbedVideoURL", "https://example.com/clip" } });
            Assert.Equal("The video URL is not supported.", page.Text("ctr1_cvMainGalleryAddEmbedVideo"));
            // The rejected URL adds nothing, so only the first video remains.
            Assert.Single(Thumbs(page));
        }

        // cameras name their files clip.MP4 or clip.MOV
        [Fact]
        public void AVideoFileWithAnUpperCaseExtensionIsUploadedToWistiaAndVimeo()
        {
            // The page is chained, so the second service's upload is posted from the page the
            // first one returned.
            var page = OpenWithGallery("Gallery video upload");
            foreach (var service in new[] { "Wistia", "Vimeo" })
            {
                // A four-byte body named clip.MP4 is posted to each service's single-upload
                // button.
                page = site.PostFiles(page, "ctr1$btn" + service + "SingleUpload", null, "ctr1$fu" + service + "VideoFileInput", "clip.MP4", new byte[] { 0, 0, 0, 24 });
                Assert.Equal("The video was uploaded.", page.Text("ctr1_lbl" + service + "SingleUploadMessage"));
            }
        }

        // a video of the gallery module (after the gallery's poster image) made the main media: the article keeps the video's id
        [Fact]
        public void AVideoChosenAsMainMediaIsStoredWithItsVideoId()
        {
            // {0} is the gallery id, {1} the Info and {2} the ShortEmbedUrl. The statement copies
            // each row of the gallery as an "embed" item at Position 2. It runs when the gallery
            // holds only the poster image, so it adds exactly one video that reuses the poster's
            // file and thumbnail.
            string video = "INSERT INTO LanraVexNews_GalleryMedia (GalleryID, PortalID, Title, FileName, ThumbUrl, MediaType, Info, ShortEmbedUrl, Position) SELECT GalleryID, PortalID, 'clip', FileName, ThumbUrl, 'embed', '{1}', '{2}', 2 FROM LanraVexNews_GalleryMedia WHERE GalleryID = {0}";
            // The title is appended in quotes by each assert.
            string stored = "SELECT DetailMediaData FROM LanraVexNews_Articles WHERE Title = ";

            // a new article (Add)
            var page = site.Post(site.Post(site.Get("/"), "__EVENTTARGET=ctr1$ibAddImages"), "__EVENTTARGET=ctr1$rblArticleGalleryUploadType$1", new Dictionary<string, string> { { "ctr1$rblArticleGalleryUploadType", "1" } });
            // The poster image, which the inserted video copies.
            page = Upload(page, "main-media-poster.png", Color.Gray);
            // The unsaved article's gallery id is read from the hidden field hfGalID.
            site.Query(string.Format(video, page.Value("ctr1$hfGalID"), "You Tube Link", "https://www.youtube.com/watch?v=dQw4w9WgXcQ"));
            // A second image is uploaded, then row ctl03, which is expected to be the inserted
            // video, is made the main media.
            page = site.Post(Upload(page, "main-media-other.png", Color.Gray), "__EVENTTARGET=ctr1$gvArticleMediaList$ctl03$lbSetArticleImage");
            site.Post(page, "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Main media new" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            // Only the id taken from the watch?v= URL is stored, not the whole URL.
            Assert.Equal("dQw4w9WgXcQ", site.Scalar(stored + "'Main media new'"));

            // an opened article (Update)
            page = Upload(OpenWithGallery("Main media edited"), "main-media-poster.png", Color.Gray);
            // Saves the article with its gallery before the video row is inserted.
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            site.Query(string.Format(video, page.Value("ctr1$hfGalID"), "vimeo", "https://player.vimeo.com/video/76979871"));
            // The page is fetched again so the grid is rendered with the row that the SQL
            // inserted.
            page = site.Post(site.Get(page.Url), "__EVENTTARGET=ctr1$gvArticleMediaList$ctl03$lbSetArticleImage");
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            // For a player.vimeo.com/video/<id> URL, the number at the end is stored.
            Assert.Equal("76979871", site.Scalar(stored + "'Main media edited'"));
        }

        [Fact]
        public void AnImageOfTheGallerySetAsArticleImageIsStoredWithTheArticle()
        {
            var page = Upload(OpenWithGallery("Gallery main image"), "gallery-main.png", Color.Red);
            // Row ctl02 is the only image in the gallery.
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleMediaList$ctl02$lbSetArticleImage");
            Assert.Equal("gallery-main.png", Name(Regex.Match(page.Html, "id=\"ctr1_imgArticleImage\" src=\"([^\"]*)\"").Groups[1].Value));

            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            Assert.Equal("gallery-main.png", Name((string)site.Scalar("SELECT ArticleImage FROM LanraVexNews_Articles WHERE Title = 'Gallery main image'")));
            page = site.Get(page.Url);
            // After a fresh GET the image still comes from the stored article, not from the
            // earlier postback's state.
            Assert.Equal("gallery-main.png", Name(Regex.Match(page.Html, "id=\"ctr1_imgArticleImage\" src=\"([^\"]*)\"").Groups[1].Value));
        }

        [Fact]
        public void AnImageChosenForANewArticleIsStoredWithItAndARemovedOneIsGoneAfterUpdate()
        {
            // A new, unsaved article: the gallery is made from the add page.
            var page = site.Post(site.Post(site.Get("/"), "__EVENTTARGET=ctr1$ibAddImages"), "__EVENTTARGET=ctr1$rblArticleGalleryUploadType$1", new Dictionary<string, string> { { "ctr1$rblArticleGalleryUploadType", "1" } });
            page = site.Post(Upload(page, "gallery-new.png", Color.Red), "__EVENTTARGET=ctr1$gvArticleMediaList$ctl02$lbSetArticleImage");
            // The second image becomes the details image, and cbAddDetailsImage has to be posted
            // as on with it.
            page = site.Post(Upload(page, "gallery-deck.png", Color.Blue), "__EVENTTARGET=ctr1$gvArticleMediaList$ctl03$lbSetDetailsImage", new Dictionary<string, string> { { "ctr1$cbAddDetailsImage", "on" } });
            // The response's Location, the saved article's address, is used for every later
            // request.
            var added = site.Post(page, "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Gallery new image" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            // Joins the ArticleImageSet flag and the image name with "|", so one scalar checks
            // both.
            string stored = "SELECT ArticleImageSet || '|' || ArticleImage FROM LanraVexNews_Articles WHERE Title = 'Gallery new image'";
            // StartsWith is used because the stored name can carry a suffix.
            Assert.StartsWith("1|gallery-new", (string)site.Scalar(stored));
            // both images moved into the article's folder, shown again from there
            page = site.Get(added.Location);
            // Takes what follows "articleid=" (10 characters), so the id must be the last
            // parameter. For example, "...&articleid=42" gives "42".
            string id = added.Location.Substring(added.Location.IndexOf("articleid=") + 10);
            // Substring(2) drops "1|" and leaves the file name, which must exist in the article's
            // own folder.
            Assert.True(File.Exists(Path.Combine(site.Dir, "Portals/0/NewsArticleImages", id, ((string)site.Scalar(stored)).Substring(2))));
            Assert.StartsWith("/Portals/0/NewsArticleImages/" + id + "/images/gallery-deck", Regex.Match(page.Html, "id=\"ctr1_imgDetailsArticleImage\" src=\"([^\"]*)\"").Groups[1].Value);
            // Each shown image URL is also requested through the site.
            foreach (var image in new[] { "imgArticleImage", "imgDetailsArticleImage" })
                site.Get(Regex.Match(page.Html, "id=\"ctr1_" + image + "\" src=\"([^\"]*)\"").Groups[1].Value);

            page = site.Post(site.Get(added.Location), "__EVENTTARGET=ctr1$btnRemoveArticleImage");
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            // "0|" means the flag is cleared and ArticleImage is an empty string. A NULL would
            // make the whole concatenation NULL.
            Assert.Equal("0|", site.Scalar(stored));
            // The image control is not rendered at all, not just left empty.
            Assert.DoesNotContain("ctr1_imgArticleImage", site.Get(added.Location).Html);
        }

        [Fact]
        public void DisplayGalleryWithArticleIsOfferedOnceTheArticleHasItsGallery()
        {
            var added = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Gallery not made" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            // Both the add page and the saved article's page, neither of which has a gallery yet.
            var pages = new[] { site.Get("/"), site.Get(added.Location) };
            Assert.All(pages, p => Assert.DoesNotContain("ctr1$ibDisplayArticleGallery", p.Html));
            // The option shows up in the response to the "Add images" postback on each page.
            Assert.All(pages, p => Assert.Contains("ctr1$ibDisplayArticleGallery", site.Post(p, "__EVENTTARGET=ctr1$ibAddImages").Html));
        }

        [Fact]
        public void AnImageAddedToTheSharedGalleryIsShownInAnotherArticlesSharedGallery()
        {
            // Opens the shared gallery panel of an article that has its own gallery.
            var page = site.Post(OpenWithGallery("Gallery shared 1"), "__EVENTTARGET=ctr1$lbSharedArticleGalleryImages");
            page = site.Post(page, "__EVENTTARGET=ctr1$rblSharedGalleryUploadType$1", new Dictionary<string, string> { { "ctr1$rblSharedGalleryUploadType", "1" } });
            page = site.PostFiles(page, "ctr1$urlAddSharedGalleryImagesFromServer$Upload", null, "ctr1$urlAddSharedGalleryImagesFromServer$File", "gallery-shared.png", Png(Color.Yellow));
            page = site.Post(page, "__EVENTTARGET=ctr1$lbSharedAddGalleryImageFromServer");
            Assert.Equal("File is now in your gallery.", page.Text("ctr1_lblAddSharedGalleryImagesFromServerMessage"));
            // Last is used because images with this name may be left from earlier runs.
            string thumb = Thumbs(page).Last(t => Name(t) == "gallery-shared.png");

            page = site.Post(OpenWithGallery("Gallery shared 2"), "__EVENTTARGET=ctr1$lbSharedArticleGalleryImages");
            // The second article's shared gallery lists the same thumbnail URL.
            Assert.Contains(thumb, Thumbs(page));
        }

        // a gallery of the portal's gallery categories, made as the gallery module would make it (before the editor is opened)
        string MakeGallery(string name)
        {
            site.Get("/"); // the site makes its database on its first request
            // Each call adds a category, so the dropdown in IncludeGallery always has this
            // gallery's category.
            site.Query("INSERT INTO LanraVexNews_GalleryCategories (PortalID, CategoryName) VALUES (0, 'Gallery tests')");
            // The gallery goes under the newest category. Its name is pasted into the SQL as it
            // is.
            site.Query("INSERT INTO LanraVexNews_Gallery (PortalID, CategoryID, GalleryName, UserID) VALUES (0, " + site.Scalar("SELECT MAX(CategoryID) FROM LanraVexNews_GalleryCategories") + ", '" + name + "', 1)");
            // MAX(GalleryID) is the row just inserted, because the collection's tests run one at a
            // time.
            return site.Scalar("SELECT MAX(GalleryID) FROM LanraVexNews_Gallery").ToString();
        }

        // the Custom gallery tab opens with the portal's gallery categories; the gallery is chosen there and included
        Page IncludeGallery(Page page, string gallery)
        {
            page = site.Post(page, "__EVENTTARGET=ctr1$lbCustomGallery");
            // The category has to be chosen first so that the next dropdown lists its galleries.
            page = site.Post(page, "__EVENTTARGET=ctr1$ddlCategories", new Dictionary<string, string> { { "ctr1$ddlCategories", site.Scalar("SELECT CategoryID FROM LanraVexNews_Gallery WHERE GalleryID = " + gallery).ToString() } });
            page = site.Post(page, "__EVENTTARGET=ctr1$ddlGaleries", new Dictionary<string, string> { { "ctr1$ddlGaleries", gallery } });
            // Includes the chosen gallery in the article.
            return site.Post(page, "__EVENTTARGET=ctr1$btnIntegGallery");
        }

        [Fact]
        public void AnIncludedGalleryAndItsSettingsAreStoredAndShownAgainUntilItIsRemoved()
        {
            string gallery = MakeGallery("Beach");
            var page = IncludeGallery(OpenWithGallery("Gallery included"), gallery);
            // Kept so the article can be reopened after the update.
            string url = page.Url;
            Assert.Contains("Beach", page.Text("ctr1_pnlIncludedGalleries"));

            // Form field names mapped to the values that are posted with the update and expected
            // back in the reopened form.
            var settings = new Dictionary<string, string>
            {
                { "ctr1$ddlGalleryTheme", "Dark" }, { "ctr1$tbGIThumbnailWidth", "120" }, { "ctr1$tbGIThumbnailHeight", "90" }, { "ctr1$tbGIJpegQuality", "80" },
                { "ctr1$tbGIItemsPerPage", "12" }, { "ctr1$tbNumberOfColumns", "3" }, { "ctr1$rblLightboxGalleryResizeMethod", "Crop" }, { "ctr1$cbGIDisplayItemTitle", "on" }, { "ctr1$ddlGalleryPosition", "top" }
            };
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", settings);
            page = site.Get(url);
            Assert.Contains("Beach", page.Text("ctr1_pnlIncludedGalleries"));
            Assert.All(settings, s => Assert.Equal(s.Value, page.Value(s.Key)));

            // clicking the included gallery of the reopened article shows its media
            site.Query("INSERT INTO LanraVexNews_GalleryMedia (GalleryID, PortalID, FileName, ThumbUrl, MediaType) VALUES (" + gallery + ", 0, '/Portals/0/beach.png', '/Portals/0/beach-thumb.png', 'image')");
            // ctl00 is the first item of the included galleries repeater.
            Assert.Contains("beach-thumb.png", site.Post(page, "__EVENTTARGET=ctr1$repIncludedGalleries$ctl00$lbShowGallery").Html);

            page = site.Post(page, "__EVENTTARGET=ctr1$repIncludedGalleries$ctl00$lbRemoveInclude");
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            // Text returns null here because the panel is no longer in the page.
            Assert.Null(site.Get(url).Text("ctr1_pnlIncludedGalleries"));
            // The gallery was made by this test, so the count concerns only this article's link.
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_ArticleGalleries WHERE GalleryID = " + gallery));
        }

        [Fact]
        public void EachGalleryDisplayTypeShowsItsStoredSettingsInItsPanelAgainAndAPlainUpdateKeepsThem()
        {
            // Each tuple holds the display type's name, the suffix of its settings table and the
            // fields to post for that type.
            var types = new[]
            {
                Tuple.Create("Gravity Gallery", "GravityGallerySettings", new Dictionary<string, string> { { "ctr1$tbGravityGalleryThumbnailWidth", "210" }, { "ctr1$tbGravityGalleryThumbnailHeight", "160" }, { "ctr1$tbGravityGalleryItemsPerPage", "7" }, { "ctr1$tbGravityGalleryJpegQuality", "77" }, { "ctr1$rblGalleryLightbox", "4" } }),
                Tuple.Create("Chameleon Slider", "ChameleonSettings", new Dictionary<string, string> { { "ctr1$tbxGalleryWidth", "640" }, { "ctr1$tbxGalleryHeight", "360" }, { "ctr1$tbChameleonJpegQuality", "70" }, { "ctr1$rblChameleonResizeMethod", "Crop" }, { "ctr1$rblGalleryLightbox", "2" } }),
                Tuple.Create("LanraVex AudioGallery", "AudioGallerySettings", new Dictionary<string, string> { { "ctr1$tbGIThumbnailWidth", "130" }, { "ctr1$tbGIItemsPerPage", "9" }, { "ctr1$tbNumberOfColumns", "2" }, { "ctr1$ddlGalleryTheme", "Dark" } }),
                Tuple.Create("LanraVex VideoGallery", "VideoGallerySettings", new Dictionary<string, string> { { "ctr1$tbGIThumbnailHeight", "140" }, { "ctr1$tbGIItemsPerPage", "11" }, { "ctr1$tbNumberOfColumns", "5" }, { "ctr1$ddlGalleryTheme", "minimal" } })
            };
            // One gallery is included in all four articles.
            string gallery = MakeGallery("Display types");
            foreach (var type in types)
            {
                var page = IncludeGallery(OpenWithGallery("Gallery " + type.Item1), gallery);
                // The row query is keyed on the article id cut from the URL after "articleid=".
                string url = page.Url, row = "SELECT * FROM LanraVexNews_" + type.Item2 + " WHERE ArticleID = " + url.Substring(url.IndexOf("articleid=") + 10);
                // Changing the display type is a postback that shows that type's panel. FixedWidth
                // is posted with it.
                page = site.Post(page, "__EVENTTARGET=ctr1$ddlGalleryDisplayType", new Dictionary<string, string> { { "ctr1$ddlGalleryDisplayType", type.Item1 }, { "ctr1$rblFixedResponsiveLayoutTypeSelect", "FixedWidth" } });
                site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", type.Item3);
                // The whole settings row is joined with "|" as a snapshot for the later
                // comparison.
                string stored = string.Join("|", site.Query(row).Rows[0].ItemArray);

                page = site.Get(url);
                Assert.Equal(type.Item1, page.Value("ctr1$ddlGalleryDisplayType"));
                Assert.All(type.Item3, s => Assert.Equal(s.Value, page.Value(s.Key)));
                // An update that posts only what the reopened form holds must leave the row
                // exactly as it was.
                site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
                Assert.Equal(stored, string.Join("|", site.Query(row).Rows[0].ItemArray));
            }
        }

        // the Chameleon slider's layouts (fixed width or responsive) and its theme and styles ship with the module
        [Fact]
        public void AChameleonSliderKeepsItsResponsiveOrFixedLayoutThemeStyleAndWidth()
        {
            string gallery = MakeGallery("Chameleon layouts");
            // Each tuple holds the layout's radio value, its template file, the width field, the
            // width column and the expected Responsive flag.
            foreach (var layout in new[] { Tuple.Create("Responsive", "DefaultResponsive.html", "ctr1$tbxChameleonResponsiveMainImageWidth", "ResponsiveMainImageWidth", "1"), Tuple.Create("FixedWidth", "Default.html", "ctr1$tbxGalleryWidth", "MainImageWidth", "0") })
            {
                var page = IncludeGallery(OpenWithGallery("Chameleon " + layout.Item1), gallery);
                string url = page.Url, row = "SELECT Responsive, Template, Theme, ThemeStyle, " + layout.Item4 + " FROM LanraVexNews_ChameleonSettings WHERE ArticleID = " + url.Substring(url.IndexOf("articleid=") + 10);
                // For example, Responsive expects "1|DefaultResponsive.html|Default|dark.css|640"
                // and FixedWidth expects "0|Default.html|Default|dark.css|640".
                string stored = layout.Item5 + "|" + layout.Item2 + "|Default|dark.css|640";
                // Picking the slider together with the layout shows the fields that the settings
                // below fill.
                page = site.Post(page, "__EVENTTARGET=ctr1$ddlGalleryDisplayType", new Dictionary<string, string> { { "ctr1$ddlGalleryDisplayType", "Chameleon Slider" }, { "ctr1$rblFixedResponsiveLayoutTypeSelect", layout.Item1 } });
                var settings = new Dictionary<string, string> { { "ctr1$rblFixedResponsiveLayoutTypeSelect", layout.Item1 }, { "ctr1$ddlChameleonLayout", layout.Item2 }, { "ctr1$ddlChameleonGalleryThemeSelect", "Default" }, { "ctr1$ddlChameleonGalleryThemeSelectStyling", "dark.css" }, { layout.Item3, "640" } };
                site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", settings);
                Assert.Equal(stored, string.Join("|", site.Query(row).Rows[0].ItemArray));

                page = site.Get(url);
                Assert.All(settings, s => Assert.Equal(s.Value, page.Value(s.Key)));
                // Saving again without changes must not alter the stored layout, theme, style or
                // width.
                site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
                Assert.Equal(stored, string.Join("|", site.Query(row).Rows[0].ItemArray));
            }
        }
    }
}
