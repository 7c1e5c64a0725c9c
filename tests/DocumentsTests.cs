/*
 * Exercises the documents and links sections of the article edit page on the shared site fixture
 * by chaining form posts. AddArticle saves an article through the add button and returns its id,
 * Url reopens that article, and Upload posts a file to the document upload button. Each later post
 * takes the page the previous one returned. Results are read back from the rendered grids and
 * messages and from the article, document and link tables. Passing a page that is not yet saved to
 * AddArticle stores what was added before the first save, and the document limit test runs on a
 * separate Site that it creates and disposes.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace LanraVexNews.Tests
{
    // An article's documents (upload, add from the portal's folder, the grid, the limit) and links.
    [Collection("site")]
    public class DocumentsTests
    {
        readonly Site site;

        public DocumentsTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// The edit page of an existing article is tab 1 with that article's articleid.
        /// </summary>
        static string Url(long id)
        {
            return "/Default.aspx?tabid=1&articleid=" + id;
        }

        static long AddArticle(Site site, string title, Page page = null)
        {
            // A page that is passed in is posted as it stands, along with what was added on it
            // before saving; otherwise a fresh home page is used. The $Text suffix names the inner
            // TextBox of the text editor, and the box ticked is the category tree's first node.
            site.Post(page ?? site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", title }, { "ctr1$txtSummary$Text", "s" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            // MAX picks the newest article with that title. The title is placed inside single
            // quotes in the SQL, so the titles used here hold none.
            return (long)site.Scalar("SELECT MAX(ArticleID) FROM LanraVexNews_Articles WHERE Title = '" + title + "'");
        }

        static Page Upload(Site site, Page page, string name)
        {
            // The file's content is "content of " plus its name, and no other form fields are
            // sent.
            return site.PostFiles(page, "__EVENTTARGET=ctr1$btnDocUpload", null, "ctr1$fuDocFileUpload", name, Encoding.UTF8.GetBytes("content of " + name));
        }

        string Titles(long id)
        {
            // Returns the titles of the article's documents in Position order joined by |, for
            // example "minutes.txt|budget.pdf|Handbook.pdf".
            return (string)site.Scalar("SELECT group_concat(Title, '|') FROM (SELECT d.Title FROM LanraVexNews_ArticleDocuments a JOIN LanraVexNews_Documents d ON d.DocumentID = a.DocumentID WHERE a.ArticleID = " + id + " ORDER BY a.Position)");
        }

        [Fact]
        public void UploadedDocumentsAndOneFromThePortalFolderAreListedWithDownloadLinks()
        {
            long id = AddArticle(site, "Docs listed");
            var page = Upload(site, site.Get(Url(id)), "minutes.txt");
            page = Upload(site, page, "budget.pdf");
            Assert.Equal("The document was uploaded. It is saved with the article revision.", page.Text("ctr1_lblDocUploadmessage"));

            // a file of the portal's folder, with the id that the DNN stand-in's FileManager keeps for it
            File.AppendAllText(Path.Combine(site.Dir, "App_Data", "files.txt"), "7001\tDocuments/Handbook.pdf\n");
            Directory.CreateDirectory(Path.Combine(site.Dir, "Portals", "0", "Documents"));
            File.WriteAllText(Path.Combine(site.Dir, "Portals", "0", "Documents", "Handbook.pdf"), "handbook");
            // The URL control's inner TextBox takes a portal file as "FileID=N", here the id
            // registered above.
            site.Post(page, "__EVENTTARGET=ctr1$lbAddDocumentsFromServer", new Dictionary<string, string> { { "ctr1$urlAddDocumentsFromServer$Text", "FileID=7001" } });

            Assert.Equal("minutes.txt|budget.pdf|Handbook.pdf", Titles(id));
            var reopened = site.Get(Url(id));
            var documentIds = site.Query("SELECT DocumentID FROM LanraVexNews_ArticleDocuments WHERE ArticleID = " + id + " ORDER BY Position");
            // Each document's download link carries its DocumentID as DocEntryID, and the trailing
            // & keeps id 12 from also matching 123.
            foreach (System.Data.DataRow row in documentIds.Rows)
                Assert.Contains("Tools/GetDocument.aspx?PortalID=0&ModuleId=1&ArticleID=" + id + "&DocEntryID=" + row[0] + "&", reopened.Html);
            Assert.Contains("Handbook.pdf", reopened.Text("ctr1_gvArticleDocuments"));
            Assert.Contains("budget.pdf", reopened.Text("ctr1_gvArticleDocuments"));
            Assert.Contains("<div>Downloads: 0</div>", reopened.Html);
        }

        [Fact]
        public void ADocumentIsRenamedMovedUpAndDeletedInTheGrid()
        {
            long id = AddArticle(site, "Docs grid");
            var page = Upload(site, site.Get(Url(id)), "one.txt");
            page = Upload(site, page, "two.txt");
            page = Upload(site, page, "three.txt");

            // GridView names its first data row ctl02 (the header is ctl01), so ctl02 is one.txt,
            // ctl03 is two.txt and ctl04 is three.txt.
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl02$btnEditDocument");
            // renamed, and its file replaced in the edit row
            page = site.PostFiles(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl02$btnSaveDocument", new Dictionary<string, string> { { "ctr1$gvArticleDocuments$ctl02$txtDocumentTitle", "First one" } }, "ctr1$gvArticleDocuments$ctl02$FileUploadArticleDocument", "new.txt", Encoding.UTF8.GetBytes("new content"));
            Assert.DoesNotContain("txtDocumentTitle", page.Html);
            // a PDF replaces the third one's file
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl04$btnEditDocument");
            page = site.PostFiles(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl04$btnSaveDocument", null, "ctr1$gvArticleDocuments$ctl04$FileUploadArticleDocument", "three.pdf", Encoding.UTF8.GetBytes("pdf content"));
            // Moving three.txt up gives the order First one, three.txt, two.txt, so the delete on
            // ctl04 removes two.txt.
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl04$btnMoveUp");
            site.Post(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl04$btnDeleteDocument");
            // a replacement that can't be saved (a folder holds its name) keeps the document's file
            Directory.CreateDirectory(Path.Combine(site.Dir, "Portals", "0", "Articles", id.ToString(), "blocked.txt"));
            page = site.Post(site.Get(Url(id)), "__EVENTTARGET=ctr1$gvArticleDocuments$ctl02$btnEditDocument");
            site.PostFiles(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl02$btnSaveDocument", null, "ctr1$gvArticleDocuments$ctl02$FileUploadArticleDocument", "blocked.txt", Encoding.UTF8.GetBytes("blocked"));

            // Replacing files changed only the file paths. The first document keeps its new title
            // with new.txt, the third keeps the title three.txt with three.pdf, and the blocked
            // upload left new.txt in place.
            Assert.Equal("First one|three.txt", Titles(id));
            // The grid shows each file name with a zero-width space after the dot, ahead of its
            // title.
            Assert.Matches("(?s)new\\.\u200Btxt.*First one.*three\\.txt", site.Get(Url(id)).Text("ctr1_gvArticleDocuments"));
            string path = (string)site.Scalar("SELECT d.FilePath FROM LanraVexNews_ArticleDocuments a JOIN LanraVexNews_Documents d ON d.DocumentID = a.DocumentID WHERE a.ArticleID = " + id + " AND d.Title = 'First one'");
            Assert.Equal("/Portals/0/Articles/" + id + "/new.txt", path);
            // The site serves the stored path and returns the replacement's content.
            Assert.Equal("new content", site.Get(path).Html);
            Assert.Equal("/Portals/0/Articles/" + id + "/three.pdf", site.Scalar("SELECT d.FilePath FROM LanraVexNews_ArticleDocuments a JOIN LanraVexNews_Documents d ON d.DocumentID = a.DocumentID WHERE a.ArticleID = " + id + " AND d.Title = 'three.txt'"));
        }

        [Fact]
        public void ADocumentsLanguageAndRoleAreStoredAndShownAgainOnReopening()
        {
            long id = AddArticle(site, "Docs locales");
            var page = Upload(site, site.Get(Url(id)), "german.txt");
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl02$btnEditDocument");
            // The save posts the language de-DE and the role value 3, which the grid lists as
            // Editors.
            site.Post(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl02$btnSaveDocument", new Dictionary<string, string> { { "ctr1$gvArticleDocuments$ctl02$dllLocales", "de-DE" }, { "ctr1$gvArticleDocuments$ctl02$dllRoles", "3" } });

            var reopened = site.Get(Url(id));
            Assert.Matches("Editors\\s*</td><td>de-DE", reopened.Html);
            var edited = site.Post(reopened, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl02$btnEditDocument").Html;
            // Reopening the edit row must preselect both stored choices.
            Assert.Contains("<option selected=\"selected\" value=\"de-DE\">", edited);
            Assert.Contains("<option selected=\"selected\" value=\"3\">Editors", edited);
        }

        [Fact]
        public void DocumentsOfANewArticleAreStoredAsEditedBeforeItsFirstSaveAndAnotherArticlesDocumentKeepsItsFile()
        {
            long other = AddArticle(site, "Docs annex");
            Upload(site, site.Get(Url(other)), "annex.txt");
            // annex holds the other article's DocumentID and FilePath.
            var annex = site.Query("SELECT d.DocumentID, d.FilePath FROM LanraVexNews_ArticleDocuments a JOIN LanraVexNews_Documents d ON d.DocumentID = a.DocumentID WHERE a.ArticleID = " + other).Rows[0];

            // the title's row is not edited: the edit row posts its title back as typed
            var page = Upload(site, Upload(site, site.Get("/"), "R&D plan.txt"), "one.txt");
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl03$btnEditDocument");
            // The second row, one.txt, is saved with target 0, and the first row is not edited.
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl03$btnSaveDocument", new Dictionary<string, string> { { "ctr1$gvArticleDocuments$ctl03$ddlTarget", "0" } });
            page = site.Post(page, "__EVENTTARGET=ctr1$rblAddDocumentType$1", new Dictionary<string, string> { { "ctr1$rblAddDocumentType", "1" } });
            // Switching the document type to 1 shows the existing-document box, where the other
            // article's document is added by id as a third row.
            page = site.Post(page, "__EVENTTARGET=ctr1$btnAddExistingDocument", new Dictionary<string, string> { { "ctr1$tbxExistingDocumentID", annex[0].ToString() } });
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl04$btnDeleteDocument");
            // Deleting that row from this unsaved article leaves the other article's file on disk.
            Assert.True(File.Exists(Path.Combine(site.Dir, ((string)annex[1]).TrimStart('/'))));

            long id = AddArticle(site, "Docs before saving", page);
            // The pairs of title and target come in Position order: R&D plan.txt is stored as
            // R&amp;Dplan with target 2, one.txt as one with target 0, and the deleted annex row
            // is absent.
            Assert.Equal("R&amp;Dplan|2|one|0", site.Scalar("SELECT group_concat(Title || '|' || Target, '|') FROM (SELECT d.Title, d.Target FROM LanraVexNews_ArticleDocuments a JOIN LanraVexNews_Documents d ON d.DocumentID = a.DocumentID WHERE a.ArticleID = " + id + " ORDER BY a.Position)"));
        }

        [Fact]
        public void PastTheDocumentLimitTheControlSaysSoAndAddsNothing()
        {
            // A separate Site, created with "editor" and disposed at the end, takes the role
            // permission update instead of the shared fixture.
            using (var editor = new Site("editor"))
            {
                long id = AddArticle(editor, "Docs limit");
                // The limit drops to 1 after the article exists, so the first upload reaches it.
                editor.Query("UPDATE LanraVexNews_RolePermissions SET DocumentLimit = 1 WHERE RoleName = 'Editors'");
                var opened = editor.Get(Url(id));
                var page = Upload(editor, opened, "first.txt");
                Assert.Equal("You have reached your document limit of 1 documents.", page.Text("ctr1_lblYouCanNotAddMoreDocuments"));
                Assert.DoesNotContain("ctr1$fuDocFileUpload", page.Html);

                // the form as it was before the first upload
                page = Upload(editor, opened, "second.txt");
                Assert.Equal("You have reached your document limit of 1 documents.", page.Text("ctr1_lblYouCanNotAddMoreDocuments"));
                // The older form still had the upload input, yet the server adds nothing and the
                // count stays at 1.
                Assert.Equal(1L, editor.Scalar("SELECT COUNT(*) FROM LanraVexNews_ArticleDocuments WHERE ArticleID = " + id));
            }
        }

        [Fact]
        public void LinksToAUrlAndAPageAreAddedWithTokensEditedAndDeleted()
        {
            long id = AddArticle(site, "Links");
            var page = site.Post(site.Get(Url(id)), "__EVENTTARGET=ctr1$lbAddLink", new Dictionary<string, string> { { "ctr1$tbxCustomLink", "example.com/a" }, { "ctr1$tbxLinkTitle", "Example" } });
            Assert.Equal("Link was successfully created!", page.Text("ctr1_lblLinksInfo"));
            // Link type 1 is a page: the URL control then takes a tab id, and 3 is the About page.
            page = site.Post(page, "__EVENTTARGET=ctr1$rblCreateLinkType$1", new Dictionary<string, string> { { "ctr1$rblCreateLinkType", "1" } });
            page = site.Post(page, "__EVENTTARGET=ctr1$lbAddLink", new Dictionary<string, string> { { "ctr1$urlLinksIncluded$Text", "3" }, { "ctr1$tbxLinkTitle", "About" } });

            var links = site.Query("SELECT l.LinkID, l.URL, l.TabID FROM LanraVexNews_ArticleLinks a JOIN LanraVexNews_Links l ON l.LinkID = a.LinkID WHERE a.ArticleID = " + id + " ORDER BY a.Position");
            Assert.Equal("example.com/a", links.Rows[0][1]);
            Assert.Equal(3L, links.Rows[1][2]);
            // Each added link shows its token {{Link:id}} with its LinkID.
            Assert.Contains("{{Link:" + links.Rows[0][0] + "}}", page.Html);
            Assert.Contains("{{Link:" + links.Rows[1][0] + "}}", page.Html);

            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleLinks$ctl02$lnkEditLink");
            page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleLinks$ctl02$lnkSaveLink", new Dictionary<string, string> { { "ctr1$gvArticleLinks$ctl02$txtTitle", "Example site" }, { "ctr1$gvArticleLinks$ctl02$txtType1", "https://example.org/" } });
            Assert.DoesNotContain("txtType1", page.Html);
            // ctl03 is the second link, About, which the reopened grid no longer lists.
            site.Post(page, "__EVENTTARGET=ctr1$gvArticleLinks$ctl03$lnkDeleteLink");

            var reopened = site.Get(Url(id)).Text("ctr1_gvArticleLinks");
            Assert.Contains("Example site", reopened);
            Assert.DoesNotContain("About", reopened);
            Assert.Equal("example.org/", site.Scalar("SELECT URL FROM LanraVexNews_Links WHERE LinkID = " + links.Rows[0][0]));
        }

        [Fact]
        public void LinksAddedBeforeTheFirstSaveKeepAnHttpsSchemeAndAnArticleWithQuotesInItsTitle()
        {
            // This article's title holds & and double quotes, for the article-type link below.
            long qa = AddArticle(site, "Q&A \"live\"");
            var page = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$lbAddLink", new Dictionary<string, string> { { "ctr1$tbxCustomLink", "https://port.example.org:8443/x" }, { "ctr1$tbxLinkTitle", "Port" } });
            page = site.Post(page, "__EVENTTARGET=ctr1$rblCreateLinkType$2", new Dictionary<string, string> { { "ctr1$rblCreateLinkType", "2" } });
            page = site.Post(page, "__EVENTTARGET=ctr1$lbAddLink", new Dictionary<string, string> { { "ctr1$tbxExistingArticleID", qa.ToString() }, { "ctr1$tbxLinkTitle", "Q&A" } });
            // The article link, the second row, is opened and saved unchanged before the new
            // article is saved.
            page = site.Post(site.Post(page, "__EVENTTARGET=ctr1$gvArticleLinks$ctl03$lnkEditLink"), "__EVENTTARGET=ctr1$gvArticleLinks$ctl03$lnkSaveLink");
            long id = AddArticle(site, "Https link", page);
            // The custom link, type 0, is stored with the scheme https in Protocol and the host,
            // port and path in URL.
            Assert.Equal("https|port.example.org:8443/x", site.Scalar("SELECT l.Protocol || '|' || l.URL FROM LanraVexNews_ArticleLinks a JOIN LanraVexNews_Links l ON l.LinkID = a.LinkID WHERE a.ArticleID = " + id + " AND l.Type = 0"));
            Assert.Equal(qa, site.Scalar("SELECT l.ArticleID FROM LanraVexNews_ArticleLinks a JOIN LanraVexNews_Links l ON l.LinkID = a.LinkID WHERE a.ArticleID = " + id + " AND l.Type = 2"));
        }

        [Fact]
        public void ALinkWithAnEmptyUrlGetsTheMessageAndIsNotStored()
        {
            long id = AddArticle(site, "Empty link");
            var page = site.Post(site.Get(Url(id)), "__EVENTTARGET=ctr1$lbAddLink", new Dictionary<string, string> { { "ctr1$tbxCustomLink", "" }, { "ctr1$tbxLinkTitle", "Nowhere" } });
            // Both the link message and the URL box's validator text appear.
            Assert.Equal("URL specified is not valid!", page.Text("ctr1_lblLinksInfo"));
            Assert.Equal("Enter the link URL.", page.Text("ctr1_rfvtbxCustomLink"));
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_ArticleLinks WHERE ArticleID = " + id));
        }
    }
}
