// Stand-in for the TweetSharp client library: Twitter can't be reached from here, so a tweet is
// recorded under App_Data/ and answered with its id.
namespace TweetSharp
{
    public class SendTweetOptions
    {
        public string Status { get; set; }
    }

    public class TwitterStatus
    {
        public long Id { get; set; }
        public string Text { get; set; }
    }

    public class TwitterService
    {
        public TwitterStatus SendTweet(SendTweetOptions options)
        {
            return new TwitterStatus { Id = SocialNetworks.PostLog.Record("twitter", options.Status, null, null), Text = options.Status };
        }
    }
}
