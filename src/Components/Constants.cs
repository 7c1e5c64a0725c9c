namespace EvriRen.Modules.LanraVexNews
{
    public static class Constants
    {
        public const string STR_UnderScore = "_";

        // query string keys of the social profile (user) and social group the editor was opened from
        public const string URLParam_SocialId = "userid";
        public const string URLParam_SocialGroupId = "groupid";
    }
}
