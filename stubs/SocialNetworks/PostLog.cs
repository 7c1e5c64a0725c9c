// The stand-ins' record of what they were asked to post: one line a post in App_Data/<network>-posts.log.
using System;
using System.IO;
using System.Web.Hosting;

namespace SocialNetworks
{
    internal static class PostLog
    {
        static readonly object fileLock = new object();

        // records the post and answers with its id, the number of posts made to that network so far
        public static long Record(string network, string text, string link, string picture)
        {
            string file = Path.Combine(HostingEnvironment.MapPath("~/App_Data"), network + "-posts.log");
            lock (fileLock)
            {
                long id = File.Exists(file) ? File.ReadAllLines(file).Length + 1 : 1;
                File.AppendAllText(file, string.Join("\t", id, DateTime.UtcNow.ToString("o"), Clean(text), Clean(link), Clean(picture)) + Environment.NewLine);
                return id;
            }
        }

        static string Clean(string value)
        {
            return (value ?? string.Empty).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }
    }
}
