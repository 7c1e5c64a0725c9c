namespace EvriRen.Modules.LanraVexNews
{
    public static class LanraVexNewsCacheKeys
    {
        // prefix of a cached article, followed by its id
        public const string Article = "LanraVexNews_Article_";
    }
}
