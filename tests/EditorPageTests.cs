/*
 * Drives the article editor through HTTP requests and checks both the returned pages and the
 * database rows behind them. Each test loads the editor at "/" or at an article's edit URL, posts
 * a postback named by __EVENTTARGET with the fields it wants to set, and reads the stored article,
 * category and tag rows back with SQL. AddArticle is the common way for tests that need an
 * existing article to get one, and it returns that article's id. The editor tests share one Site
 * through the "site" collection, so rows left by one test stay visible to the next. The portal
 * language and permission tests build their own Site instead.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace LanraVexNews.Tests
{
    // Open the editor, add, update, cancel and delete an article, its categories and tags.
    [Collection("site")]
    public class EditorPageTests
    {
        /// <summary>
        /// Supplied by xUnit's collection fixture, so every test in the "site" collection works on
        /// the same site and database rather than a fresh one.
        /// </summary>
        readonly Site site;

        public EditorPageTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// Posts the add form with a title, a summary, the tags "alpha, beta" and the first
        /// category ticked, then returns the new article's id. The button argument picks which
        /// postback submits the form. Entries in more are merged over the defaults, so more can add
        /// fields or replace one of the four above.
        /// </summary>
        int AddArticle(string title, string button = "ctr1$btnAddNewArticle", IDictionary<string, string> more = null)
        {
            var fields = new Dictionary<string, string>
            {
                { "ctr1$tbArticleTitle", title },
                { "ctr1$txtSummary$Text", "The summary" },
                { "ctr1$tbTags", "alpha, beta" },
                { "ctr1_tvCatAndSubCat_cs_0", "on" }
            };
            // A null more falls back to an empty dictionary, so the loop just does nothing.
            foreach (var field in more ?? new Dictionary<string, string>())
                fields[field.Key] = field.Value;
            site.Post(site.Get("/"), "__EVENTTARGET=" + button, fields);
            // MAX picks the newest of several articles with the same title, which the shared site
            // can hold from earlier tests. Convert.ToInt32 turns the scalar into the int that
            // callers build URLs with.
            return System.Convert.ToInt32(site.Scalar("SELECT MAX(ArticleID) FROM LanraVexNews_Articles WHERE Title = '" + title + "'"));
        }

        [Fact]
        public void NewArticleFormShowsItsLabelsCategoryTreeAndAddButtons()
        {
            var page = site.Get("/");
            Assert.Contains("id=\"ctr1_tbArticleTitle\"", page.Html);
            // The category tree's text must include the category "News".
            Assert.Contains("News", page.Text("ctr1_tvCatAndSubCat"));
            Assert.Contains("ctr1$btnAddNewArticle", page.Html);
            // A new article offers add and not update; the update button only appears once an
            // article is opened.
            Assert.DoesNotContain("ctr1$btnUpdateArticle", page.Html);
            Assert.DoesNotContain("You do not have permission", page.Html);
        }

        [Fact]
        public void AddingStoresTheArticleWithItsCategoriesAndTagsAndOpensItForEditing()
        {
            // Adds a category named Sport only if none exists, so repeated runs on the shared site
            // add no duplicates. This gives the tree the second checkbox, cs_1, that is ticked
            // below.
            site.Query("INSERT INTO LanraVexNews_Categories (PortalID, CategoryName, Position) SELECT 0, 'Sport', 2 WHERE NOT EXISTS (SELECT 1 FROM LanraVexNews_Categories WHERE CategoryName = 'Sport')");
            var fields = new Dictionary<string, string>
            {
                { "ctr1$tbArticleTitle", "Two categories" },
                { "ctr1$txtSummary$Text", "The summary" },
                { "ctr1$tbTags", "alpha, beta" },
                { "ctr1_tvCatAndSubCat_cs_0", "on" },
                { "ctr1_tvCatAndSubCat_cs_1", "on" }
            };
            var added = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", fields);
            long id = (long)site.Scalar("SELECT ArticleID FROM LanraVexNews_Articles WHERE Title = 'Two categories'");

            // The add redirects to the new article's edit URL, which ends in "articleid=" and its
            // id.
            Assert.EndsWith("articleid=" + id, added.Location);
            Assert.Equal("The summary", site.Scalar("SELECT Summary FROM LanraVexNews_Articles WHERE ArticleID = " + id));
            Assert.Equal(2L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_ArticleCategories WHERE ArticleID = " + id));
            // The tags typed as "alpha, beta" must come back from group_concat as "alpha,beta", so
            // the space after the comma is not stored as part of a name.
            Assert.Equal("alpha,beta", site.Scalar("SELECT group_concat(t.Name) FROM LanraVexNews_TagsItems i JOIN LanraVexNews_Tags t ON t.TagID = i.TagID WHERE i.ArticleID = " + id + " ORDER BY t.Name"));
            // No image was posted, so the image flag must be 0.
            Assert.Equal(0L, site.Scalar("SELECT ArticleImageSet FROM LanraVexNews_Articles WHERE ArticleID = " + id));
        }

        [Fact]
        public void AddingWithoutCategoryOrWithABadPublishDateStoresNothing()
        {
            // Only a title and no category: the page returns with the category error and does not
            // store the article.
            var page = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "No category" } });
            Assert.Equal("Category not selected!", page.Text("ctr1_lblCategorySelectError"));

            // "31.31.2020x" cannot be parsed as a date, so this attempt fails on the date even
            // though a category is ticked.
            page = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Bad date" }, { "ctr1_tvCatAndSubCat_cs_0", "on" }, { "ctr1$tbPublishDate", "31.31.2020x" } });
            Assert.Contains("The publish date is not a valid date.", page.Html);

            // Neither failed attempt may leave a row.
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_Articles WHERE Title IN ('No category', 'Bad date')"));
        }

        [Fact]
        public void AddAndCloseLeavesToThePageAndAddAndViewOpensTheArticle()
        {
            // Add-and-close redirects to the module's own page, tab 1, instead of the editor.
            var closed = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddAndClose", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Closed" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            Assert.Equal("/Default.aspx?tabid=1", closed.Location);

            var viewed = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddAndView", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Viewed" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            long id = (long)site.Scalar("SELECT ArticleID FROM LanraVexNews_Articles WHERE Title = 'Viewed'");
            // Add-and-view redirects to an address carrying "ArticleID=" and the new id, not to
            // the edit URL with lowercase "articleid=".
            Assert.Contains("ArticleID=" + id, viewed.Location);
        }

        [Fact]
        public void AnOpenedArticleShowsItsValuesAndUpdateStoresTheNewTitle()
        {
            int id = AddArticle("Before update");
            var page = site.Get("/Default.aspx?tabid=1&articleid=" + id);
            // Reopening fills the form from the stored row, with the tags joined again as "alpha,
            // beta".
            Assert.Equal("Before update", page.Value("ctr1$tbArticleTitle"));
            Assert.Equal("alpha, beta", page.Value("ctr1$tbTags"));
            Assert.Contains("ctr1$btnUpdateArticle", page.Html);

            // Posts the opened page back with only a new title.
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "After update" } });
            Assert.Equal("After update", site.Scalar("SELECT Title FROM LanraVexNews_Articles WHERE ArticleID = " + id));
        }

        [Fact]
        public void TheArticleUrlKeepsItsLettersAndAnUnchangedUpdateKeepsIt()
        {
            // The first article gets a typed URL with umlauts; the second leaves the URL blank, so
            // it is made from the title.
            int typed = AddArticle("Typed URL", more: new Dictionary<string, string> { { "ctr1$tbArticleURL", "fähren-über-land" } });
            int made = AddArticle("Q&A über Fähren");
            // The made article is updated with no change, and its URL must survive the update.
            site.Post(site.Get("/Default.aspx?tabid=1&articleid=" + made), "__EVENTTARGET=ctr1$btnUpdateArticle");
            // The rows are ordered by ArticleID and joined with '|', so the typed URL comes first.
            // "Q&A über Fähren" must become "q-a-über-fähren": lowercased, with the ampersand and
            // the spaces each turned into a hyphen, and the umlauts kept.
            Assert.Equal("fähren-über-land|q-a-über-fähren", site.Scalar("SELECT group_concat(TitleLink, '|') FROM (SELECT TitleLink FROM LanraVexNews_Articles WHERE ArticleID IN (" + typed + ", " + made + ") ORDER BY ArticleID)"));
        }

        [Fact]
        public void APageDetailTypeIsStoredShownAgainAndKeptByAnUpdate()
        {
            // The radio postback switches the detail type to Page, so the page list
            // ddlDetailTypePage is in the form before the add.
            var page = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$rblDetailType$1", new Dictionary<string, string> { { "ctr1$rblDetailType", "Page" } });
            var added = site.Post(page, "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Page detail" }, { "ctr1_tvCatAndSubCat_cs_0", "on" }, { "ctr1$ddlDetailTypePage", "2" } });

            // Following the add's redirect opens the new article for editing.
            page = site.Get(added.Location);
            Assert.Equal("Page", page.Value("ctr1$rblDetailType"));
            Assert.Equal("2", page.Value("ctr1$ddlDetailTypePage"));
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            // Joining DetailType and DetailTypeData checks the type and the chosen page in one
            // value. The unchanged update must keep both.
            Assert.Equal("Page|2", site.Scalar("SELECT DetailType || '|' || DetailTypeData FROM LanraVexNews_Articles WHERE Title = 'Page detail'"));
        }

        [Fact]
        public void AnOpenedArticleShowsItsStoredAuthorAndANewOneTheSignedInUser()
        {
            // On a new article, the author box shows the signed-in administrator.
            Assert.Equal("Site Administrator", site.Get("/").Text("ctr1_tbArticleAuthorName"));
            int id = AddArticle("By the editor");
            // Pointing the stored UserID at another user changes the name shown on reopening. The
            // name therefore comes from the stored row, not from whoever is signed in.
            site.Query("UPDATE LanraVexNews_Articles SET UserID = 3 WHERE ArticleID = " + id);
            Assert.Equal("News Editor", site.Get("/Default.aspx?tabid=1&articleid=" + id).Text("ctr1_tbArticleAuthorName"));
        }

        [Fact]
        public void AFileDetailIsShownAgainKeptByAnUpdateAndReplacedByANewFile()
        {
            var page = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$rblDetailType$2", new Dictionary<string, string> { { "ctr1$rblDetailType", "File" } });
            // Uploads detail-one.txt through the URL control's Upload postback before the article
            // exists. The add then stores that file's portal path.
            page = site.PostFiles(page, "ctr1$ctlURL$Upload", null, "ctr1$ctlURL$File", "detail-one.txt", new byte[] { 49 });
            var added = site.Post(page, "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "File detail" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            string stored = "SELECT DetailType || '|' || DetailTypeData FROM LanraVexNews_Articles WHERE Title = 'File detail'";
            Assert.Equal("File|/Portals/0/detail-one.txt", site.Scalar(stored));

            page = site.Get(added.Location);
            // Reopened, the control shows a "FileID=" reference instead of the path, yet the
            // following update must still store the path unchanged.
            Assert.StartsWith("FileID=", page.Value("ctr1$ctlURL$Text"));
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            Assert.Equal("File|/Portals/0/detail-one.txt", site.Scalar(stored));

            // A second upload on the reopened article replaces the stored path with
            // detail-two.txt.
            page = site.PostFiles(site.Get(added.Location), "ctr1$ctlURL$Upload", null, "ctr1$ctlURL$File", "detail-two.txt", new byte[] { 50 });
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            Assert.Equal("File|/Portals/0/detail-two.txt", site.Scalar(stored));

            // no file chosen: the update, and a new article, are stored without one and open again
            site.Post(site.Get(added.Location), "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$ctlURL$Text", "" } });
            // With the control's text cleared, the File type is kept and its data stored empty.
            Assert.Equal("File|", site.Scalar(stored));
            page = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$rblDetailType$2", new Dictionary<string, string> { { "ctr1$rblDetailType", "File" } });
            added = site.Post(page, "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "No file" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            Assert.Equal("File|", site.Scalar("SELECT DetailType || '|' || DetailTypeData FROM LanraVexNews_Articles WHERE Title = 'No file'"));
            // An article added without a file reopens with the control empty.
            Assert.Equal("", site.Get(added.Location).Value("ctr1$ctlURL$Text"));
        }

        [Fact]
        public void AChosenTemplateIsStoredByAddAndUpdateAndSelectedAgain()
        {
            // Posting the checkbox as null unticks "use default template", which brings the theme
            // and template lists into the form.
            var page = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$cbUseDefaultTemplate", new Dictionary<string, string> { { "ctr1$cbUseDefaultTemplate", null } });
            var added = site.Post(page, "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Own template" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
            string stored = "SELECT DetailsTemplate || '|' || DetailsTheme || '|' || CommentsTheme FROM LanraVexNews_Articles WHERE Title = 'Own template'";
            // With no change to the lists, the defaults are stored: "Default" in DetailsTemplate,
            // "ArticleDetail.html" in DetailsTheme and "Comments.html" in CommentsTheme.
            Assert.Equal("Default|ArticleDetail.html|Comments.html", site.Scalar(stored));

            page = site.Get(added.Location);
            Assert.Null(page.Value("ctr1$cbUseDefaultTemplate"));
            // The lists are read in the same order as the stored columns. ddlArticleDetailsTheme
            // shows the DetailsTemplate value, and ddlArticleDetailsTemplate shows the
            // DetailsTheme value.
            Assert.Equal(new[] { "Default", "ArticleDetail.html", "Comments.html" }, new[] { "ctr1$ddlArticleDetailsTheme", "ctr1$ddlArticleDetailsTemplate", "ctr1$ddlCommentsTemplate" }.Select(page.Value));
            // The columns are overwritten with '0' first. The following update then has to write
            // the form's selections back for the assertion to pass.
            site.Query("UPDATE LanraVexNews_Articles SET DetailsTemplate = '0', DetailsTheme = '0', CommentsTheme = '0' WHERE Title = 'Own template'");
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            Assert.Equal("Default|ArticleDetail.html|Comments.html", site.Scalar(stored));
        }

        [Fact]
        public void DeleteRemovesTheArticleAndCancelLeaves()
        {
            int id = AddArticle("To delete");
            var page = site.Get("/Default.aspx?tabid=1&articleid=" + id);
            var deleted = site.Post(page, "__EVENTTARGET=ctr1$lbDeleteArticle");
            // Delete answers with a 302 redirect, and the row must be gone.
            Assert.Equal(302, (int)deleted.Status);
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_Articles WHERE ArticleID = " + id));

            // Cancel on the new-article form goes back to tab 1.
            var cancelled = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnCancel");
            Assert.Equal("/Default.aspx?tabid=1", cancelled.Location);
        }

        [Fact]
        public void TheExistingTagsListShowsTheStoredTags()
        {
            AddArticle("Tagged");
            // The link postback lists every stored tag together with its use count.
            var page = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$lbAllAddedTags");
            // Singleline lets .* cross line breaks, and the pattern requires alpha before beta
            // inside the tag list. \d+ accepts any count, because earlier tests on the shared site
            // used the same tags.
            Assert.Matches(new System.Text.RegularExpressions.Regex("ctr1_dlListOfExistingTags.*>alpha \\(\\d+\\)<.*>beta \\(\\d+\\)<", System.Text.RegularExpressions.RegexOptions.Singleline), page.Html);
        }
    }

    // a portal whose default language is Bulgarian (add) or German (update) stores the texts' letters as typed
    public class PortalLanguageTests
    {
        [Fact]
        public void TheAddOnABulgarianAndTheUpdateOnAGermanPortalKeepTheLetters()
        {
            // A separate Site signed in as admin with bg-BG as its culture. The query below has no
            // WHERE, so the assertion relies on this site holding only the article added here.
            using (var site = new Site("admin", "bg-BG"))
            {
                site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Новини от София" }, { "ctr1$txtSubtitle", "Съобщение" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
                Assert.Equal("Новини от София|Съобщение", site.Scalar("SELECT Title || '|' || SubTitle FROM LanraVexNews_Articles"));
            }
            using (var site = new Site("admin", "de-DE"))
            {
                site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Fähren" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
                // Opens article 1, the one just added on this site, and updates it with German
                // title and subtitle text.
                site.Post(site.Get("/Default.aspx?tabid=1&articleid=1"), "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Fähren über die Straße" }, { "ctr1$txtSubtitle", "Grüße" } });
                Assert.Equal("Fähren über die Straße|Grüße", site.Scalar("SELECT Title || '|' || SubTitle FROM LanraVexNews_Articles"));
            }
        }
    }

    public class PermissionTests
    {
        [Fact]
        public void AUserWithoutPermissionGetsTheErrorPanel()
        {
            // A Site signed in as "user", who gets the error panel in place of the form.
            using (var site = new Site("user"))
            {
                var page = site.Get("/");
                Assert.Contains("You do not have permission to add or edit this article.", page.Html);
                Assert.DoesNotContain("ctr1$btnAddNewArticle", page.Html);
            }
        }
    }
}
