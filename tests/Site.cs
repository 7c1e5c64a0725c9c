using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using LanraVexNews.WebServer;
using Xunit;

namespace LanraVexNews.Tests
{
    // The assembled site (out/site) served in-process on a fresh database, as the README's start does.
    public class Site : IDisposable
    {
        public static readonly string Dir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../out/site"));
        readonly Server server;
        public readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });

        public Site()
        {
            File.Delete(Path.Combine(Dir, "App_Data", "LanraVexNews.db"));
            server = new Server(Dir, 18000 + new Random().Next(1000));
            Client.BaseAddress = new Uri(server.Address);
        }

        public HttpResponseMessage Get(string url)
        {
            return Client.GetAsync(url).Result;
        }

        // posts the page back as a browser does: its hidden state fields, the given fields and the button pressed
        public HttpResponseMessage PostBack(string url, string page, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\""))
                form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
            foreach (var field in fields)
                form[field.Key] = field.Value;
            return Client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
        }

        public static string Body(HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }
}
