/*
 * Drives the article edit page of the shared site fixture by posting its form back. Shown ticks
 * the show-custom-fields checkbox, Kind re-posts the parent dropdown with the hidden fields its
 * page script fills, and Add submits a new article. Each post takes the page the previous one
 * returned. The tests then check the rendered HTML, the posted-back values or rows read from the
 * module's tables. All tests share one site, so each uses its own article title and finds its
 * article by that title.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

namespace LanraVexNews.Tests
{
    // The custom fields of the module's template group 1 (required text "Reference", dropdown "Kind"
    // whose choice Event shows the checkbox list "Topics", date) built, shown and hidden, validated and saved.
    [Collection("site")]
    public class CustomFieldsTests
    {
        readonly Site site;

        public CustomFieldsTests(Site site)
        {
            this.site = site;
        }

        Page Shown()
        {
            // ctr1 is the module control's id, "ctr" plus module id 1, and __EVENTTARGET names the
            // checkbox as its auto-postback would.
            return site.Post(site.Get("/"), "__EVENTTARGET=ctr1$cbShowCustomFields", new Dictionary<string, string> { { "ctr1$cbShowCustomFields", "on" } });
        }

        // the parent dropdown changed, as the page script (cfParentChanged) posts it, with the topic the browser has ticked
        Page Kind(Page page, string value, string topic = null)
        {
            // The hidden fields hold what cfParentChanged records: the changed field's position 2
            // and a trigger entry for the list 1_3, for example "1_3__2|2;" when Event is chosen.
            return site.Post(page, "__EVENTTARGET=ctr1$1_2_ddl", new Dictionary<string, string>
            {
                { "ctr1$1_2_ddl", value }, { "ctr1$hfLastSelectedIndexChanged", "2" }, { "ctr1$hfCFLastTriggerdByList", "1_3__2|" + value + ";" }, { "ctr1$1_3_cbl$1", topic }
            });
        }

        Page Add(Page page, string title, string reference)
        {
            // Each call also ticks the first category, topic 4 (the list's second box) and the
            // date, whatever the dropdown holds.
            return site.Post(page, "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string>
            {
                { "ctr1$tbArticleTitle", title }, { "ctr1_tvCatAndSubCat_cs_0", "on" }, { "ctr1$1_1ctlTextBox", reference },
                { "ctr1$1_3_cbl$1", "4" }, { "ctr1$1_4ctlDateTextBox", "2024-05-06" }
            });
        }

        [Fact]
        public void ShowingTheCustomFieldsBuildsTheGroupsInputs()
        {
            var page = Shown();
            Assert.Contains("<label for=\"ctr1_1_1ctlTextBox\" class=\"cfReference\">Reference</label>", page.Html);
            Assert.Equal("0", page.Value("ctr1$1_2_ddl"));
            Assert.Contains("<option value=\"2\">Event</option>", page.Html);
            Assert.Contains("id=\"ctr1_1_3_cblrfv1_1\" style=\"display:none;\"", page.Html);
            Assert.Equal("", page.Value("ctr1$1_4ctlDateTextBox"));
        }

        [Fact]
        public void ChoosingEventShowsTheTopicsAndNewsHidesThemThoughATopicIsTicked()
        {
            var page = Kind(Shown(), "2");
            Assert.Matches("^Concert\\W+Exhibition$", page.Text("ctr1_1_3_cbl"));

            // News is chosen with topic 4 ticked, so the Topics element hides again, and choosing
            // Event afterwards brings both topics back.
            page = Kind(page, "1", "4");
            Assert.Contains("id=\"ctr1_1_3_cblrfv1_1\" style=\"display:none;\"></div>", page.Html);
            Assert.Matches("^Concert\\W+Exhibition$", Kind(page, "2").Text("ctr1_1_3_cbl"));

            // Add posts topic 4 again, but with News chosen only the dropdown's element 1 is
            // stored.
            Add(page, "CF news", "REF-7");
            Assert.Equal("1", site.Scalar("SELECT group_concat(FieldElementID) FROM LanraVexNews_CFArticleSelectedValues s JOIN LanraVexNews_Articles a ON a.ArticleID = s.ArticleID WHERE a.Title = 'CF news'"));
        }

        [Fact]
        public void SavingWithoutTheReferenceShowsItsMessageAndStoresNothing()
        {
            var page = Add(Kind(Shown(), "2"), "CF no reference", "");
            Assert.Equal("The reference is required.", page.Text("ctr1_lblMainEditMessage"));
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_Articles WHERE Title = 'CF no reference'"));
        }

        [Fact]
        public void SavingStoresTheValuesAndTheReopenedArticleShowsThem()
        {
            Add(Kind(Shown(), "2"), "CF filled", "REF-42");
            long id = (long)site.Scalar("SELECT ArticleID FROM LanraVexNews_Articles WHERE Title = 'CF filled'");
            Assert.Equal("REF-42", site.Scalar("SELECT ValueText FROM LanraVexNews_CFArticleValues WHERE CustomFieldID = 1 AND ArticleID = " + id));
            // The inner ORDER BY fixes group_concat's order, so Event (2) and topic 4 read "2,4".
            Assert.Equal("2,4", site.Scalar("SELECT group_concat(FieldElementID) FROM (SELECT FieldElementID FROM LanraVexNews_CFArticleSelectedValues WHERE ArticleID = " + id + " ORDER BY 1)"));

            var page = site.Get("/Default.aspx?tabid=1&articleid=" + id);
            Assert.Equal("REF-42", page.Value("ctr1$1_1ctlTextBox"));
            Assert.Equal("2", page.Value("ctr1$1_2_ddl"));
            Assert.Equal("4", page.Value("ctr1$1_3_cbl$1"));
            Assert.Null(page.Value("ctr1$1_3_cbl$0"));
            // The date posted as 2024-05-06 is shown back as 05/06/2024.
            Assert.Equal("05/06/2024", page.Value("ctr1$1_4ctlDateTextBox"));
        }

        [Fact]
        public void AFileFieldsUploadWithAnEncodedSlashInItsNameIsStoredInTheArticlesFilesFolder()
        {
            // a file field of the group, as the module's custom fields screen adds it
            site.Get("/");
            // The field is added before Shown, so the form is built with its upload input, and it
            // is deleted right after the post, so later tests see the group without it.
            site.Query("INSERT INTO LanraVexNews_CustomFields (CustomFieldID, TemplateID, Position, ControlTypeID, Title, FrontLabel) VALUES (5, 1, 5, 24, 'Attachment', 'cfAttachment')");
            site.PostFiles(Shown(), "__EVENTTARGET=ctr1$btnAddNewArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "CF file" }, { "ctr1_tvCatAndSubCat_cs_0", "on" }, { "ctr1$1_1ctlTextBox", "REF-5" } },
                "ctr1$1_5ctlUpload", "Q1%2FQ2 figures.pdf", Encoding.UTF8.GetBytes("figures"));
            site.Query("DELETE FROM LanraVexNews_CustomFields WHERE CustomFieldID = 5");
            long id = (long)site.Scalar("SELECT ArticleID FROM LanraVexNews_Articles WHERE Title = 'CF file'");
            // The encoded slash in Q1%2FQ2 is dropped and does not become a folder: the file lands
            // as Q1Q2 figures.pdf in the article's Files folder.
            Assert.Equal("Q1Q2 figures.pdf", site.Scalar("SELECT ValueText FROM LanraVexNews_CFArticleValues WHERE CustomFieldID = 5 AND ArticleID = " + id));
            Assert.True(File.Exists(Path.Combine(site.Dir, "Portals", "0", "LanraVexNews", "Articles", id.ToString(), "Files", "Q1Q2 figures.pdf")));
        }
    }
}
