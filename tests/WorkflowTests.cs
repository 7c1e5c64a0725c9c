/*
 * Tests per-article user and role permissions, restoring an earlier version of an article and the
 * review workflow, all by posting the edit form and reading the database back. WorkflowTests
 * shares the collection's site and its accumulated data. WorkflowUserTests builds its own Site in
 * each test, running as another user on a fresh database. AddArticle is shared between the two
 * classes: it posts the home page's add form and returns the newest article with the given title.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    // Per-article permissions, the history of an article's texts, and the workflow.
    [Collection("site")]
    public class WorkflowTests
    {
        readonly Site site;

        public WorkflowTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// With approve set, the form's approve checkbox is ticked, which under a review workflow
        /// sends the new article on to review.
        /// </summary>
        internal static long AddArticle(Site site, string title, bool approve)
        {
            var fields = new Dictionary<string, string> { { "ctr1$tbArticleTitle", title }, { "ctr1$txtSummary$Text", "The summary" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } };
            if (approve)
                fields["ctr1$cbApproveArticle"] = "on";
            site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", fields);
            return (long)site.Scalar("SELECT MAX(ArticleID) FROM LanraVexNews_Articles WHERE Title = '" + title + "'");
        }

        [Fact]
        public void PerArticlePermissionsAreStoredShownAndRemoved()
        {
            long id = AddArticle(site, "With permissions", false);
            string url = "/Default.aspx?tabid=1&articleid=" + id;
            // The checkbox posts back by itself, so it is ticked in the fields and named as the
            // event target.
            var page = site.Post(site.Get(url), "__EVENTTARGET=ctr1$cbAddPerArticlePermissions", new Dictionary<string, string> { { "ctr1$cbAddPerArticlePermissions", "on" } });
            // Adds a user by name; the grid then lists that user's display name.
            page = site.Post(page, "__EVENTTARGET=ctr1$lbUsernameAdd", new Dictionary<string, string> { { "ctr1$tbUserNameToAdd", "editor" } });
            Assert.Contains("News Editor", page.Text("ctr1_gvUserPermissions"));
            // the user may edit, the Editors role (the grid's third row) may see the article
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$gvUserPermissions$ctl02$cbAddPermission", "on" }, { "ctr1$gvRolePremissions$ctl04$cbShowUser", "on" } });
            // Show and Edit are concatenated into one string so a single Scalar checks both.
            Assert.Equal("1,1", site.Scalar("SELECT Show || ',' || Edit FROM LanraVexNews_ArticlePermissionsUsers WHERE ArticleID = " + id + " AND UserID = 3"));
            Assert.Equal("1,0", site.Scalar("SELECT Show || ',' || Edit FROM LanraVexNews_ArticlePermissionsRoles WHERE ArticleID = " + id + " AND RoleID = 3"));

            page = site.Get(url);
            Assert.Contains("News Editor", page.Text("ctr1_gvUserPermissions"));
            // Removing the row only changes the form; the update that follows stores it, and the
            // role row must survive.
            page = site.Post(page, "__EVENTTARGET=ctr1$gvUserPermissions$ctl02$lbRemoveUser");
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_ArticlePermissionsUsers WHERE ArticleID = " + id + " AND UserID = 3"));
            Assert.Equal(1L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_ArticlePermissionsRoles WHERE ArticleID = " + id + " AND RoleID = 3"));

            // unticked: the article's own user and role permissions are gone
            site.Post(site.Get(url), "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$cbAddPerArticlePermissions", null } });
            // Packs the article's flag and both permission counts into one string, so all three
            // must read zero.
            Assert.Equal("0,0,0", site.Scalar("SELECT HasPermissions || ',' || (SELECT COUNT(*) FROM LanraVexNews_ArticlePermissionsUsers WHERE ArticleID = a.ArticleID) || ',' || (SELECT COUNT(*) FROM LanraVexNews_ArticlePermissionsRoles WHERE ArticleID = a.ArticleID) FROM LanraVexNews_Articles a WHERE ArticleID = " + id));
        }

        [Fact]
        public void TheHistoryListsThePreviousVersionAndRestoresIt()
        {
            long id = AddArticle(site, "First version", true);
            string url = "/Default.aspx?tabid=1&articleid=" + id;
            // Renaming the article makes "First version" a previous version.
            site.Post(site.Get(url), "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Second version" } });

            var page = site.Get(url);
            Assert.Contains("First version", page.Text("ctr1_pnlPreviousVersions"));
            // Restoring only loads the old text into the form; the update below stores it.
            page = site.Post(page, "__EVENTTARGET=ctr1$repPreviousVersions$ctl00$lbRestoreVersion");
            Assert.Equal("First version", page.Value("ctr1$tbArticleTitle"));
            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            Assert.Equal("First version", site.Scalar("SELECT Title FROM LanraVexNews_Articles WHERE ArticleID = " + id));
        }
    }

    /// <summary>
    /// Not in the "site" collection, because each test needs a copy running as a different user;
    /// parallelization is off for the assembly, so only one site runs at a time.
    /// </summary>
    public class WorkflowUserTests
    {
        static string State(Site site, long id)
        {
            // The text of the span showing the current workflow state.
            return site.Get("/Default.aspx?tabid=1&articleid=" + id).Text("ctr1_spnCurrentWorkFlow");
        }

        // workflow 2: Draft -> Review -> Published, the Editors role in every state
        [Fact]
        public void AnEditorSendsToReviewTheReviewerRejectsWithANoteThenApprovesAndAnEditedPublishedArticleWaitsForReview()
        {
            using (var site = new Site("editor"))
            {
                // The first request lets the site create the empty database before the UPDATE
                // changes its settings.
                site.Get("/");
                site.Query("UPDATE LanraVexNews_ModuleSettings SET WorkflowId = 2 WHERE ModuleID = 1");
                long id = WorkflowTests.AddArticle(site, "Reviewed", true);
                string url = "/Default.aspx?tabid=1&articleid=" + id;
                // Sending an approved article to review leaves one tab-separated line naming the
                // roles, the users, the article and the message.
                Assert.EndsWith("State: Review", State(site, id));
                Assert.Contains("roles=Administrators,Editors\tusers=\tarticleid:" + id + "\tThe article \"Reviewed\" is in the state Review", site.AppData("notifications.log"));

                // Rejecting with a note deactivates the article, notifies its author with the note
                // and returns it to Draft.
                site.Post(site.Get(url), "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$cbRejectArticle", "on" }, { "ctr1$tbRejectMessage", "Needs a source" } });
                Assert.Equal(0L, site.Scalar("SELECT Active FROM LanraVexNews_Articles WHERE ArticleID = " + id));
                Assert.Contains("users=editor\tarticleid:" + id + "\tArticle rejected: Reviewed\tArticle rejected: Reviewed<br/>Message from the reviewer:<br/>Needs a source", site.AppData("notifications.log"));
                Assert.EndsWith("State: Draft", State(site, id));

                // Each approval moves one step: Draft to Review here, then Review to published
                // below.
                site.Post(site.Get(url), "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$cbApproveArticle", "on" } });
                Assert.EndsWith("State: Review", State(site, id));
                site.Post(site.Get(url), "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$cbApproveArticle", "on" } });
                Assert.Equal("1,1", site.Scalar("SELECT Approved || ',' || Published FROM LanraVexNews_Articles WHERE ArticleID = " + id));

                // the published article's edit is a revision: the article keeps its title until the review approves it
                site.Post(site.Get(url), "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Reviewed again" }, { "ctr1$cbApproveArticle", "on" } });
                // Until approved, the revision is stored apart from the article, while the edit
                // form shows it.
                Assert.Equal("Reviewed", site.Scalar("SELECT Title FROM LanraVexNews_Articles WHERE ArticleID = " + id));
                var page = site.Get(url);
                Assert.Equal("Reviewed again", page.Value("ctr1$tbArticleTitle"));
                site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$cbApproveArticle", "on" } });
                Assert.Equal("Reviewed again", site.Scalar("SELECT Title FROM LanraVexNews_Articles WHERE ArticleID = " + id));

                // a new article not sent to review is in Draft, its author's state done (stored as rejected with his approval), and opening it keeps that
                long draft = WorkflowTests.AddArticle(site, "Draft only", false);
                Assert.EndsWith("State: Draft", State(site, draft));
                // One joined row is expected: state status 3 with edit status 1.
                Assert.Equal("3,1", site.Scalar("SELECT group_concat(s.Status || ',' || e.EditStatus) FROM LanraVexNews_ArticleWorkflowStates s JOIN LanraVexNews_ArticleWorkflowStateUserEdits e ON e.ArticleWorkflowStateID = s.ArticleWorkflowStateID WHERE s.ArticleID = " + draft));
            }
        }

        static string ImageUrl(Page page)
        {
            // Gives "" when the page has no article image.
            return Regex.Match(page.Html, "id=\"ctr1_imgArticleImage\" src=\"([^\"]*)\"").Groups[1].Value;
        }

        // workflow 2: the editor's edit of a published article is a revision, in review until it is approved;
        // article 1 and its revision 1 (a path holding both ids), its image, gallery, documents
        [Fact]
        public void WhatTheEditorChangesInARevisionIsPublishedByItsApproval()
        {
            using (var site = new Site("editor"))
            {
                site.Get("/");
                site.Query("UPDATE LanraVexNews_ModuleSettings SET WorkflowId = 2 WHERE ModuleID = 1");
                // Opens image adding and picks the second upload type, which posts back by itself.
                var page = site.Post(site.Post(site.Get("/"), "__EVENTTARGET=ctr1$ibAddImages"), "__EVENTTARGET=ctr1$rblArticleGalleryUploadType$1", new Dictionary<string, string> { { "ctr1$rblArticleGalleryUploadType", "1" } });
                // Each image is uploaded as a file, then added to the gallery, in the order one,
                // two, three, four.
                foreach (var image in new[] { "one", "two", "three", "four" })
                    page = site.Post(site.PostFiles(page, "ctr1$urlAddGalleryImagesFromServer$Upload", null, "ctr1$urlAddGalleryImagesFromServer$File", image + ".png", GalleryTests.Png(Color.Red)), "__EVENTTARGET=ctr1$lbAddGalleryImageFromServer");
                // The first media row makes one.png the article image.
                page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleMediaList$ctl02$lbSetArticleImage");
                site.Post(page, "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Revised" }, { "ctr1$txtSummary$Text", "The summary" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } });
                // The database is fresh, so the article just added is number 1.
                string url = "/Default.aspx?tabid=1&articleid=1";
                site.PostFiles(site.Get(url), "__EVENTTARGET=ctr1$btnDocUpload", null, "ctr1$fuDocFileUpload", "old.txt", Encoding.UTF8.GetBytes("old content"));
                // Two approvals take the new article through review to published.
                for (int i = 0; i < 2; i++)
                    site.Post(site.Get(url), "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$cbApproveArticle", "on" } });
                long other = WorkflowTests.AddArticle(site, "Other", false);
                site.PostFiles(site.Get("/Default.aspx?tabid=1&articleid=" + other), "__EVENTTARGET=ctr1$btnDocUpload", null, "ctr1$fuDocFileUpload", "annex.txt", Encoding.UTF8.GetBytes("annex"));
                // The document is looked up by its name without an extension, and its id is typed
                // into the add-existing form below.
                string annex = site.Scalar("SELECT DocumentID FROM LanraVexNews_Documents WHERE FileName = 'annex'").ToString();

                // the revision: the document's file replaced, an existing and an uploaded document added (its file replaced by a PDF), two made the
                // image, four deleted, two moved up and three hidden
                page = site.Post(site.Get(url), "__EVENTTARGET=ctr1$gvArticleDocuments$ctl02$btnEditDocument");
                page = site.PostFiles(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl02$btnSaveDocument", null, "ctr1$gvArticleDocuments$ctl02$FileUploadArticleDocument", "new.txt", Encoding.UTF8.GetBytes("new content"));
                page = site.PostFiles(page, "__EVENTTARGET=ctr1$btnDocUpload", null, "ctr1$fuDocFileUpload", "fresh.txt", Encoding.UTF8.GetBytes("fresh"));
                page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl03$btnEditDocument");
                page = site.PostFiles(page, "__EVENTTARGET=ctr1$gvArticleDocuments$ctl03$btnSaveDocument", null, "ctr1$gvArticleDocuments$ctl03$FileUploadArticleDocument", "fresh.pdf", Encoding.UTF8.GetBytes("fresh pdf"));
                page = site.Post(page, "__EVENTTARGET=ctr1$rblAddDocumentType$1", new Dictionary<string, string> { { "ctr1$rblAddDocumentType", "1" } });
                page = site.Post(page, "__EVENTTARGET=ctr1$btnAddExistingDocument", new Dictionary<string, string> { { "ctr1$tbxExistingDocumentID", annex } });
                page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleMediaList$ctl03$lbSetArticleImage");
                page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleMediaList$ctl05$lbDeleteMedia");
                // An image button sends its name with .x and .y click coordinates and no event
                // target.
                page = site.Post(page, "__EVENTTARGET=", new Dictionary<string, string> { { "ctr1$gvArticleMediaList$ctl03$btnNext.x", "1" }, { "ctr1$gvArticleMediaList$ctl03$btnNext.y", "1" } });
                page = site.Post(page, "__EVENTTARGET=ctr1$gvArticleMediaList$ctl04$lbEnable");
                site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Revised again" }, { "ctr1$cbApproveArticle", "on" } });

                // Lists each gallery item's title followed by its show flag, in position order.
                string media = "SELECT group_concat(Title || ShowMedia, ',') FROM (SELECT Title, ShowMedia FROM LanraVexNews_GalleryMedia ORDER BY Position)";
                // Before approval the stored article keeps its old title and image, and all four
                // items are still shown.
                Assert.Equal("Revised|one.png", string.Join("|", site.Query("SELECT Title, ArticleImage FROM LanraVexNews_Articles WHERE ArticleID = 1").Rows[0].ItemArray));
                Assert.Equal("one1,two1,three1,four1", site.Scalar(media));
                // The edit form shows the revision: new title, two.png as the image, and
                // thumbnails two, one, three.
                page = site.Get(url);
                Assert.Equal("Revised again", page.Value("ctr1$tbArticleTitle"));
                Assert.EndsWith("/two.png", ImageUrl(page));
                // Page asserts 200 or 302, so this checks that the revision's image file is
                // served.
                site.Get(ImageUrl(page));
                Assert.Equal(new[] { "two", "one", "three" }, Regex.Matches(page.Html, "imgMediaThumb_\\d+\" src=\"[^\"]*/(\\w+)\\.png\"").Cast<Match>().Select(m => m.Groups[1].Value));

                // Approving the revision publishes it: four is gone, two is moved first and three
                // is hidden.
                site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$cbApproveArticle", "on" } });
                Assert.Equal("Revised again|two.png", string.Join("|", site.Query("SELECT Title, ArticleImage FROM LanraVexNews_Articles WHERE ArticleID = 1").Rows[0].ItemArray));
                site.Get("/Portals/0/NewsArticleImages/1/thumbs/two.png");
                Assert.Equal("two1,one1,three0", site.Scalar(media));
                // The article's documents in position order, each with its name, path and
                // visibility.
                var documents = site.Query("SELECT d.FileName, d.FilePath, d.Visible FROM LanraVexNews_ArticleDocuments a JOIN LanraVexNews_Documents d ON d.DocumentID = a.DocumentID WHERE a.ArticleID = 1 ORDER BY a.Position").Rows.Cast<DataRow>().ToList();
                Assert.Equal("new|fresh|annex", string.Join("|", documents.Select(d => d[0])));
                Assert.All(documents, d => Assert.Equal(1L, d[2]));
                // FilePath is requested as a URL, so the replaced file's content must be served
                // there.
                Assert.Equal("new content", site.Get((string)documents[0][1]).Html);
                Assert.EndsWith("/fresh.pdf", (string)documents[1][1]);
                Assert.Equal("fresh pdf", site.Get((string)documents[1][1]).Html);
            }
        }

        [Fact]
        public void AUserWithoutRightsGetsTheMessageUntilTheArticleLetsHimEdit()
        {
            // Runs as a user without edit rights on a fresh database.
            using (var site = new Site("user"))
            {
                site.Get("/");
                // Inserted directly, owned by user 2, so the site running as "user" did not write
                // it.
                site.Query("INSERT INTO LanraVexNews_Articles (PortalID, UserID, Title, DateAdded, LastModified, PublishDate, ExpireDate, WorkflowId) VALUES (0, 2, 'Not his', '2020-01-01', '2020-01-01', '2020-01-01', '3020-01-01', 1)");
                long id = (long)site.Scalar("SELECT ArticleID FROM LanraVexNews_Articles WHERE Title = 'Not his'");

                var page = site.Get("/Default.aspx?tabid=1&articleid=" + id);
                // Without rights the form shows the error and omits the update button.
                Assert.Contains("You do not have permission to add or edit this article.", page.Text("ctr1_pnlErrorInfo"));
                Assert.DoesNotContain("ctr1$btnUpdateArticle", page.Html);

                // the article's own permission, as the permissions grid stores it for user 4
                site.Query("INSERT INTO LanraVexNews_ArticlePermissionsUsers (ArticleID, UserID, Show, Edit) VALUES (" + id + ", 4, 1, 1)");
                // The same article becomes editable once the permission row exists, and the update
                // below is stored.
                page = site.Get("/Default.aspx?tabid=1&articleid=" + id);
                Assert.Equal("Not his", page.Value("ctr1$tbArticleTitle"));
                site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Edited by him" } });
                Assert.Equal("Edited by him", site.Scalar("SELECT Title FROM LanraVexNews_Articles WHERE ArticleID = " + id));
            }
        }
    }
}
