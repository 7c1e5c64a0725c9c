/*
 * Provides the test harness that serves the built site in-process on a freshly emptied database
 * and drives it over HTTP the way a browser would. The constructor picks the directory, which is
 * the shared build or a temp copy whose web.config names another user. It then empties App_Data
 * and the article folders and starts a Server on a random port. Get, Post and PostFiles wrap each
 * response in a Page, which checks the status and scrapes the form fields so the next Post can
 * resubmit them. Query and Scalar read the site's SQLite database directly. The xunit "site"
 * collection shares one default instance, and Dispose stops the server and deletes only a copied
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using LanraVexNews.WebServer;
using Mono.Data.Sqlite;
using Xunit;

// one site at a time: each serves a whole ASP.NET application, compiled on its first request
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanraVexNews.Tests
{
    // The assembled site (out/site) served in-process on a fresh database, as the README's start does.
    public class Site : IDisposable
    {
        /// <summary>
        /// Resolved four levels above the test binaries' base directory, as a full path, so the
        /// Replace calls in the constructor can rewrite it as a prefix.
        /// </summary>
        public static readonly string Built = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../out/site"));
        /// <summary>
        /// Stays Built unless the user constructor points it at a temp copy; Dispose compares
        /// against Built to decide whether to delete.
        /// </summary>
        public readonly string Dir = Built;
        readonly Server server;
        /// <summary>
        /// Redirects are off so tests see a 302 and its Location; cookies are off so no session
        /// carries between requests. The long timeout covers compilation on the first request.
        /// </summary>
        public readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false }) { Timeout = TimeSpan.FromMinutes(3) };

        /// <summary>
        /// xunit builds the shared fixture through this public constructor, so the shared site runs
        /// as the user its web.config already names.
        /// </summary>
        public Site() : this(null)
        {
        }

        // the site as another user sees it: a copy whose web.config names that user (and the portal's default language)
        internal Site(string user, string defaultLanguage = "en-US")
        {
            if (user != null)
            {
                // The Guid suffix makes each copy's path unique, so the Exists check below matters
                // only on a collision.
                Dir = Path.Combine(Path.GetTempPath(), "lanravexnews-site-" + user + "-" + Guid.NewGuid().ToString("N"));
                if (Directory.Exists(Dir))
                    Directory.Delete(Dir, true);
                // Directories are created first so every File.Copy has an existing target folder.
                foreach (string folder in Directory.GetDirectories(Built, "*", SearchOption.AllDirectories))
                    Directory.CreateDirectory(folder.Replace(Built, Dir));
                foreach (string file in Directory.GetFiles(Built, "*", SearchOption.AllDirectories))
                    File.Copy(file, file.Replace(Built, Dir));
                string config = Path.Combine(Dir, "web.config");
                // Each Replace matches the exact attribute text, so the copy changes only where
                // web.config holds admin and en-US written that way.
                File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"dnn:CurrentUser\" value=\"admin\"", "key=\"dnn:CurrentUser\" value=\"" + user + "\"")
                    .Replace("key=\"dnn:DefaultLanguage\" value=\"en-US\"", "key=\"dnn:DefaultLanguage\" value=\"" + defaultLanguage + "\""));
            }
            // Runs for the shared build too, so every Site starts without the database or logs of
            // an earlier run.
            foreach (string file in Directory.GetFiles(Path.Combine(Dir, "App_Data")))
                File.Delete(file);
            // the article folders of an earlier run name articles of the database just deleted
            foreach (string folder in new[] { "Articles", "NewsArticleImages", "LanraVexNews" })
                if (Directory.Exists(Path.Combine(Dir, "Portals/0", folder)))
                    Directory.Delete(Path.Combine(Dir, "Portals/0", folder), true);
            // The port is drawn from 18000 to 18999.
            server = new Server(Dir, 18000 + new Random().Next(1000));
            Client.BaseAddress = new Uri(server.Address);
        }

        public Page Get(string url)
        {
            // Blocks on the response; the Page constructor fails the test unless the status is 200
            // or 302.
            return new Page(url, Client.GetAsync(url).Result);
        }

        // submits the page's form as a browser does: every field with its current value, the given ones
        // changed, and the named button (or __EVENTTARGET for a control that posts back by itself)
        public Page Post(Page page, string button, IDictionary<string, string> fields = null)
        {
            // Posts back to the same URL, as an ASP.NET form does.
            return new Page(page.Url, Client.PostAsync(page.Url, new FormUrlEncodedContent(Submitted(page, button, fields))).Result);
        }

        // Post with a chosen file in the form's file input, sent as a browser sends it (multipart/form-data)
        public Page PostFiles(Page page, string button, IDictionary<string, string> fields, string fileField, string fileName, byte[] content)
        {
            // Each form field becomes a string part, followed by one file part that carries the
            // field name and file name.
            var body = new MultipartFormDataContent();
            foreach (var field in Submitted(page, button, fields))
                body.Add(new StringContent(field.Value), field.Key);
            body.Add(new ByteArrayContent(content), fileField, fileName);
            return new Page(page.Url, Client.PostAsync(page.Url, body).Result);
        }

        /// <summary>
        /// Builds the submitted fields from page.Form(). A null value removes a field, which is how
        /// a test unticks a checkbox. A "__EVENTTARGET=" prefix, which is 14 characters, sets the
        /// postback target: "__EVENTTARGET=ctr1$btnUpdateArticle" gives "ctr1$btnUpdateArticle",
        /// and a bare prefix gives an empty target. Any other string is a button name sent with its
        /// value attribute.
        /// </summary>
        static Dictionary<string, string> Submitted(Page page, string button, IDictionary<string, string> fields)
        {
            var form = page.Form();
            foreach (var field in fields ?? new Dictionary<string, string>())
                if (field.Value == null) form.Remove(field.Key); else form[field.Key] = field.Value;
            if (button.StartsWith("__EVENTTARGET="))
                form["__EVENTTARGET"] = button.Substring(14);
            else
                form[button] = page.SubmitValue(button);
            return form;
        }

        // the site's database, as the module made it (a statement may also set up data that another screen of the module makes)
        public DataTable Query(string sql)
        {
            // A new connection is opened for each call, so reads see whatever the site has
            // committed so far.
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(Dir, "App_Data", "LanraVexNews.db") + ";Version=3"))
            using (var adapter = new SqliteDataAdapter(sql, connection))
            {
                var table = new DataTable();
                // Tests also pass UPDATE and INSERT statements here; they run and leave the table
                // empty.
                adapter.Fill(table);
                return table;
            }
        }

        public object Scalar(string sql)
        {
            var table = Query(sql);
            // Gives null only when no row comes back; an aggregate such as MAX over no rows
            // returns one row holding DBNull.
            return table.Rows.Count == 0 ? null : table.Rows[0][0];
        }

        public string AppData(string file)
        {
            string path = Path.Combine(Dir, "App_Data", file);
            // A missing file reads as empty, so DoesNotContain checks pass when nothing was ever
            // logged.
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        public void Dispose()
        {
            // The server is stopped before its directory is deleted.
            server.Dispose();
            if (Dir != Built)
                Directory.Delete(Dir, true);
        }
    }

    /// <summary>
    /// Holds a snapshot of one response and scrapes its HTML with regular expressions rather than
    /// parsing it.
    /// </summary>
    public class Page
    {
        public readonly string Url;
        public readonly HttpStatusCode Status;
        public readonly string Html;
        public readonly string Location;

        public Page(string url, HttpResponseMessage response)
        {
            Url = url;
            Status = response.StatusCode;
            Html = response.Content.ReadAsStringAsync().Result;
            Location = response.Headers.Location == null ? null : response.Headers.Location.ToString();
            // On failure, the message shows the body with tags turned into spaces so the page's
            // error text is readable.
            Assert.True(Status == HttpStatusCode.OK || Status == HttpStatusCode.Found, Status + ": " + Regex.Replace(Html, "<[^>]*>", " "));
        }

        static string Attr(string tag, string name)
        {
            // Matches only a double-quoted attribute preceded by whitespace and returns the
            // HTML-decoded value, or null when it is absent.
            var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        public Dictionary<string, string> Form()
        {
            var form = new Dictionary<string, string>();
            // Quoted attribute values may contain '>'. Buttons and file inputs are skipped, as a
            // browser sends them only when clicked or in multipart. A checkbox or radio counts
            // only when its tag holds "checked", and without a value it sends "on".
            foreach (Match m in Regex.Matches(Html, "<input\\b(?:[^>\"]|\"[^\"]*\")*>"))
            {
                string tag = m.Value, name = Attr(tag, "name"), type = (Attr(tag, "type") ?? "text").ToLower();
                if (name == null || type == "submit" || type == "image" || type == "button" || type == "file")
                    continue;
                if ((type == "checkbox" || type == "radio") && !tag.Contains("checked"))
                    continue;
                form[name] = Attr(tag, "value") ?? (type == "checkbox" || type == "radio" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(Html, "<textarea\\b[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
            {
                // The first newline after the opening tag is trimmed, matching how HTML drops it
                // from a textarea's content.
                string name = Attr(m.Value.Substring(0, m.Value.IndexOf('>') + 1), "name");
                if (name != null)
                    form[name] = WebUtility.HtmlDecode(m.Groups[1].Value.TrimStart('\r', '\n'));
            }
            foreach (Match m in Regex.Matches(Html, "<select\\b[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                string name = Attr(m.Value.Substring(0, m.Value.IndexOf('>') + 1), "name");
                var options = Regex.Matches(m.Groups[1].Value, "<option\\b[^>]*>").Cast<Match>().Select(o => o.Value).ToList();
                // Takes the option marked selected, or else the first option, as a browser does
                // with a single select.
                var selected = options.FirstOrDefault(o => o.Contains("selected")) ?? options.FirstOrDefault();
                if (name != null && selected != null)
                    form[name] = Attr(selected, "value");
            }
            return form;
        }

        public string SubmitValue(string name)
        {
            // Takes the first input with that exact name; if there is none, or it has no value,
            // this gives "".
            var m = Regex.Match(Html, "<input\\b[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>");
            return m.Success ? Attr(m.Value, "value") ?? "" : "";
        }

        // the text of the element with that id (tags stripped)
        public string Text(string id)
        {
            // The backreference requires a closing tag of the same name, and the lazy match stops
            // at the first one, so a nested element of that name cuts the text short.
            var m = Regex.Match(Html, "<(\\w+)[^>]*\\sid=\"" + Regex.Escape(id) + "\"[^>]*>(.*?)</\\1>", RegexOptions.Singleline);
            return m.Success ? WebUtility.HtmlDecode(Regex.Replace(m.Groups[2].Value, "<[^>]*>", "")).Trim() : null;
        }

        public string Value(string name)
        {
            string value;
            // Reads through Form, so an unticked checkbox or a missing field gives null.
            return Form().TryGetValue(name, out value) ? value : null;
        }
    }

    /// <summary>
    /// Classes marked [Collection("site")] receive one shared Site, so their database changes are
    /// visible to one another.
    /// </summary>
    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }
}
