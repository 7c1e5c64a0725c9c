namespace EvriRen.Modules.LanraVexNews
{
    // the numbers are the post types kept for a later post (DataAccess.InsertSocialNetworkPostTemp)
    public enum SocialNetworkType
    {
        Facebook = 1,
        Twitter = 2,
        Journal = 3,
        LinkedIn = 4,
        JournalGroup = 5
    }
}
