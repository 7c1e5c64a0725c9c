/*
 * Tests what saving an article triggers: posts written to log files in App_Data, the sharing
 * history on the article page, a forum topic per article and a stored map token. The tests share
 * the collection's site and database. A test that changes module settings restores them in a
 * finally block, and Add reads back the newest article with its title because titles can repeat
 * across tests.
 */
using System.Collections.Generic;
using Xunit;

namespace LanraVexNews.Tests
{
    // Social posts, sharing history, forum topic and Google map of an article on save.
    [Collection("site")]
    public class SocialTests
    {
        readonly Site site;

        public SocialTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// Submits the home page's add form with a title, a summary and the first category ticked,
        /// plus any extra fields. MAX picks the article just added, and the cast to long fits
        /// SQLite's 64-bit integers.
        /// </summary>
        long Add(string title, IDictionary<string, string> more = null)
        {
            var fields = new Dictionary<string, string> { { "ctr1$tbArticleTitle", title }, { "ctr1$txtSummary$Text", "The summary" }, { "ctr1_tvCatAndSubCat_cs_0", "on" } };
            foreach (var field in more ?? new Dictionary<string, string>())
                fields[field.Key] = field.Value;
            site.Post(site.Get("/"), "__EVENTTARGET=ctr1$btnAddNewArticle", fields);
            return (long)site.Scalar("SELECT MAX(ArticleID) FROM LanraVexNews_Articles WHERE Title = '" + title + "'");
        }

        [Fact]
        public void PostsGoToTwitterFacebookAndTheJournalAndAreListedInTheSharingHistory()
        {
            long id = Add("Shared news", new Dictionary<string, string> { { "ctr1$cbPostToTwitter", "on" }, { "ctr1$cbPostToFacebook", "on" }, { "ctr1$cbPostToJournal", "on" } });
            // The relative link each post must carry for the new article.
            string link = "Default.aspx?tabid=1&mid=1&ArticleID=" + id;
            // In each log, the title must be followed on the same line by the escaped link.
            foreach (string log in new[] { "twitter-posts.log", "facebook-posts.log", "journal.log" })
                Assert.Matches("Shared news[^\n]*" + System.Text.RegularExpressions.Regex.Escape(link), site.AppData(log));

            // The history is the markup from the section title's class up to the next closing h3.
            var history = System.Text.RegularExpressions.Regex.Match(site.Get("/Default.aspx?tabid=1&articleid=" + id).Html, "yt-producer-content-section-title(.*?)</h3>", System.Text.RegularExpressions.RegexOptions.Singleline).Groups[1].Value;
            // Exactly two absolute links ending in this article's id must be listed, along with a
            // publishing entry.
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(history, ">http://[^<]*ArticleID=" + id + "</a>").Count);
            Assert.Contains(">Article Publishing</a>", history);
        }

        [Fact]
        public void WithPostingOffNothingIsSent()
        {
            // Neither the add nor the following update posts any posting checkbox.
            long id = Add("Not shared");
            site.Post(site.Get("/Default.aspx?tabid=1&articleid=" + id), "__EVENTTARGET=ctr1$btnUpdateArticle");
            foreach (string log in new[] { "twitter-posts.log", "facebook-posts.log", "linkedin-posts.log", "journal.log" })
                Assert.DoesNotContain("Not shared", site.AppData(log));
            // COUNT returns a long, so the expected zero is written 0L.
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_SocialSharing WHERE ArticleID = " + id));
        }

        [Fact]
        public void WithForumCommentsAnArticleGetsItsForumTopic()
        {
            // Added before forum comments are switched on, so only the later update can give it a
            // topic.
            long earlier = Add("Forum topic on update");
            // Changes the shared database; the finally block puts the comment source back for the
            // other tests.
            site.Query("UPDATE LanraVexNews_ModuleSettings SET AllowComments = 1, CommentsSource = 'SimpleForum', SimpleForumDefaultCategory = 1 WHERE ModuleID = 1");
            try
            {
                long id = Add("Forum topic news");
                site.Post(site.Get("/Default.aspx?tabid=1&articleid=" + earlier), "__EVENTTARGET=ctr1$btnUpdateArticle");
                // Renaming on save must carry the new title into the topic's subject.
                site.Post(site.Get("/Default.aspx?tabid=1&articleid=" + id), "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Forum topic renamed" } });
                // Each article is checked through its SimpleForumTopicId joined to the topic
                // table.
                foreach (var article in new Dictionary<long, string> { { id, "Forum topic renamed" }, { earlier, "Forum topic on update" } })
                    Assert.Equal(article.Value, site.Scalar("SELECT t.Subject FROM LanraVexNews_Articles a JOIN SimpleForum_Topics t ON t.TopicID = a.SimpleForumTopicId WHERE a.ArticleID = " + article.Key));
            }
            finally
            {
                site.Query("UPDATE LanraVexNews_ModuleSettings SET CommentsSource = 'Module', SimpleForumDefaultCategory = NULL WHERE ModuleID = 1");
            }
        }

        [Fact]
        public void AStoredMapTokenIsShownAgainAndAMalformedOneGetsTheMessage()
        {
            // A full token; the malformed one posted below keeps only its first two fields.
            const string token = "GoogleMap|45.81:15.97|maptype:ROADMAP|zoom:12|scrollwheel:true|width:600|height:400|Zagreb|";
            long id = Add("Map news", new Dictionary<string, string> { { "ctr1$hfGooglemapTokenGenerated", token } });
            var page = site.Get("/Default.aspx?tabid=1&articleid=" + id);
            Assert.Equal(token, page.Value("ctr1$hfGooglemapTokenGenerated"));

            page = site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Map news changed" }, { "ctr1$hfGooglemapTokenGenerated", "GoogleMap|45.81:15.97|" } });
            // The rejected save reports the message and leaves both the title and the stored token
            // unchanged.
            Assert.Equal("Please provide a valid token!", page.Text("ctr1_lblMainEditMessage"));
            Assert.Equal("Map news", site.Scalar("SELECT Title FROM LanraVexNews_Articles WHERE ArticleID = " + id));
            Assert.Equal(token, site.Scalar("SELECT FullToken FROM LanraVexNews_GoogleMaps WHERE ArticleID = " + id));
        }
    }
}
