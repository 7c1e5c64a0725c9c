// Stand-in for LinkedIn's share service: LinkedIn can't be reached from here, so a share is
// recorded under App_Data/ and answered with its id.
namespace LinkedInShares
{
    public class ShareClient
    {
        public string Share(string comment, string title, string url, string imageUrl)
        {
            return "share-" + SocialNetworks.PostLog.Record("linkedin", comment + " " + title, url, imageUrl);
        }
    }
}
