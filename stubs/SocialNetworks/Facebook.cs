// Stand-in for the Facebook SDK for .NET: Facebook can't be reached from here, so a feed post is
// recorded under App_Data/ and answered with its id.
using System.Collections.Generic;

namespace Facebook
{
    public class FacebookClient
    {
        // posts to a Graph API path such as "me/feed" the parameters "message", "link" and "picture"
        public IDictionary<string, object> Post(string path, IDictionary<string, object> parameters)
        {
            object message, link, picture;
            parameters.TryGetValue("message", out message);
            parameters.TryGetValue("link", out link);
            parameters.TryGetValue("picture", out picture);
            long id = SocialNetworks.PostLog.Record("facebook", (string)message, (string)link, (string)picture);
            return new Dictionary<string, object> { { "id", path + "_" + id } };
        }
    }
}
