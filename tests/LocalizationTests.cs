/*
 * Checks the editor's content localization. German title, URL and summary are saved in a
 * localization row, and the article's own row keeps its default-language text. It also covers
 * copying the defaults, the required-title message, deleting a translation and a gallery item's
 * German title. Articles are added through the editor and their ids read back by title. Each test
 * then opens the localization panel with OpenLocalization and posts from the page it returns.
 */
using System.Collections.Generic;
using Xunit;

namespace LanraVexNews.Tests
{
    // An article's content per language (the portal has en-US, its default, and de-DE), and a media item's.
    [Collection("site")]
    public class LocalizationTests
    {
        /// <summary>
        /// Shared with the other tests of the "site" collection.
        /// </summary>
        readonly Site site;

        public LocalizationTests(Site site)
        {
            this.site = site;
        }

        string AddArticle(string title)
        {
            var fields = new Dictionary<string, string> { { "ctr1$tbArticleTitle", title }, { "ctr1$txtSummary$Text", "English summary" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } };
            site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", fields);
            // MAX picks the newest article with this title, in case an earlier run left one.
            return site.Scalar("SELECT MAX(ArticleID) FROM LanraVexNews_Articles WHERE Title = '" + title + "'").ToString();
        }

        // the article opened for editing, its content localization panel open
        Page OpenLocalization(string id)
        {
            return site.Post(site.Get("/Default.aspx?tabid=1&articleid=" + id), "__EVENTTARGET=ctr1$lbLocalizeContent");
        }

        Page SaveGerman(Page page, string title)
        {
            // No language is posted, so the save relies on the panel's preselected language,
            // de-DE.
            return site.Post(page, "__EVENTTARGET=ctr1$lbCLSaveLocalization", new Dictionary<string, string> { { "ctr1$tbCLArticleTitle", title }, { "ctr1$tbxCLArticleURL", "de-url" }, { "ctr1$txtSummaryLocalized$Text", "Deutsche Zusammenfassung" } });
        }

        [Fact]
        public void TheGermanContentIsSavedAndShownOnReopeningAndTheDefaultStaysAsItWas()
        {
            string id = AddArticle("Localized");
            var page = OpenLocalization(id);
            // de-DE is preselected because it is the portal's only other language.
            Assert.Equal("de-DE", page.Value("ctr1$ddlCLLanguageSelect"));
            SaveGerman(page, "Deutscher Titel");

            // The localization row also stores the language's display name.
            Assert.Equal("Deutscher Titel|Deutsche Zusammenfassung|Deutsch (Deutschland)", site.Scalar("SELECT Title || '|' || Summary || '|' || LocaleString FROM LanraVexNews_ArticleLocalization WHERE LocaleCode = 'de-DE' AND ArticleID = " + id));
            // The article's default-language title and summary are unchanged.
            Assert.Equal("Localized|English summary", site.Scalar("SELECT Title || '|' || Summary FROM LanraVexNews_Articles WHERE ArticleID = " + id));
            var reopened = OpenLocalization(id);
            Assert.Equal("Deutscher Titel", reopened.Value("ctr1$tbCLArticleTitle"));
            Assert.Equal("Deutsch (Deutschland)", reopened.Text("ctr1_lblLocalizedLanguages"));
        }

        [Fact]
        public void TheGermanContentOfAFileArticleIsSavedWithoutAFile()
        {
            // Item 2 of the detail type list makes the article a file article.
            var page = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$rblDetailType$2", new Dictionary<string, string> { { "ctr1$rblDetailType", "File" } });
            page = site.PostFiles(page, "ctr1$ctlURL$Upload", null, "ctr1$ctlURL$File", "english.txt", new byte[] { 49 });
            site.Post(page, "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "File in German" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            string id = site.Scalar("SELECT ArticleID FROM LanraVexNews_Articles WHERE Title = 'File in German'").ToString();

            SaveGerman(OpenLocalization(id), "Datei auf Deutsch");
            // The trailing "|" shows that DetailTypeData is an empty string: the German row gets
            // no file.
            Assert.Equal("Datei auf Deutsch|", site.Scalar("SELECT Title || '|' || DetailTypeData FROM LanraVexNews_ArticleLocalization WHERE ArticleID = " + id));
        }

        [Fact]
        public void CopyDefaultsFillsTheGermanFieldsFromTheDefaultOnes()
        {
            string id = AddArticle("Copied");
            var page = site.Post(OpenLocalization(id), "__EVENTTARGET=ctr1$lbCLCopyDefaults");
            Assert.Equal("Copied", page.Value("ctr1$tbCLArticleTitle"));
            // The URL is made from the title, here "Copied" becoming "copied".
            Assert.Equal("copied", page.Value("ctr1$tbxCLArticleURL"));
            // Contains is used so that any markup around the summary does not fail the check.
            Assert.Contains("English summary", page.Value("ctr1$txtSummaryLocalized$Text"));
        }

        [Fact]
        public void SavingWithAnEmptyTitleShowsTheMessageAndStoresNothing()
        {
            string id = AddArticle("Untitled German");
            var page = SaveGerman(OpenLocalization(id), "");
            Assert.Equal("A title is required.", page.Text("ctr1_rfvCLArticleTitle"));
            // With the validator failing, no localization row is written.
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_ArticleLocalization WHERE ArticleID = " + id));
        }

        [Fact]
        public void DeleteRemovesTheGermanContent()
        {
            string id = AddArticle("Deleted German");
            SaveGerman(OpenLocalization(id), "Zu löschen");
            var deleted = site.Post(OpenLocalization(id), "__EVENTTARGET=ctr1$btnDeleteLocalization");
            Assert.Equal("It was successfully deleted!", deleted.Text("ctr1_lblErrorInfoMsg"));
            // After deleting, the title field is shown empty.
            Assert.Equal("", deleted.Value("ctr1$tbCLArticleTitle"));
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_ArticleLocalization WHERE ArticleID = " + id));
        }

        [Fact]
        public void AGalleryItemsGermanTitleIsSaved()
        {
            string id = AddArticle("Localized media");
            // The gallery is made on the saved article, and its id is read next.
            var page = site.Post(site.Get("/Default.aspx?tabid=1&articleid=" + id), "__EVENTTARGET=ctr1$ibAddImages");
            string gallery = page.Value("ctr1$hfGalID");
            page = site.Post(page, "__EVENTTARGET=ctr1$lbAddEmedVideoToGallery", new Dictionary<string, string> { { "ctr1$tbEmbedVideoURL", "https://www.youtube.com/watch?v=dQw4w9WgXcQ" } });
            // Opens the localization of the first row, the embedded video.
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleMediaList$ctl02$lbContentLocalization");
            // Choosing the language is its own postback before the title is posted.
            page = site.Post(page, "__EVENTTARGET=ctr1$ddlContentLocalizationSelectLanguage", new Dictionary<string, string> { { "ctr1$ddlContentLocalizationSelectLanguage", "de-DE" } });
            site.Post(page, "__EVENTTARGET=ctr1$btnContentLocalizationUpdate", new Dictionary<string, string> { { "ctr1$tbContentLocalizationTitle", "Deutsches Video" } });

            // The localization row is joined to its media item by PictureID and limited to this
            // article's gallery.
            Assert.Equal("Deutsches Video", site.Scalar("SELECT l.Title FROM LanraVexNews_GalleryMediaLocalization l JOIN LanraVexNews_GalleryMedia m ON m.PictureID = l.PictureID WHERE l.LocaleCode = 'de-DE' AND m.GalleryID = " + gallery));
        }
    }
}
