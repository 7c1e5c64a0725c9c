using System.Collections.Generic;
using System.Net;
using Xunit;

namespace LanraVexNews.Tests
{
    [Collection("site")]
    public class EditorPageTests
    {
        readonly Site site;

        public EditorPageTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void HostPageServesTheEditorAndItsPostBack()
        {
            var response = site.Get("/");
            string page = Site.Body(response);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("id=\"ctr1_tbArticleTitle\"", page);

            response = site.PostBack("/Default.aspx", page, new Dictionary<string, string> { { "ctr1$tbArticleTitle", "Posted back" } });
            page = Site.Body(response);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("value=\"Posted back\"", page);
        }
    }
}
