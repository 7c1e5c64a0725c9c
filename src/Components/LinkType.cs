namespace EvriRen.Modules.LanraVexNews
{
    // the values of rblCreateLinkType: 0 a URL, 1 a page of the portal, 2 a news article, 3 an existing link
    public enum LinkType : byte
    {
        Custom = 0,
        URL = 0,
        ExternalLink = 0,
        Website = 0,
        Link = 0,
        Page = 1,
        PAGE = 1,
        InternalTab = 1,
        Tab = 1,
        WebsiteTab = 1,
        Article = 2,
        ARTICLE = 2,
        ExistingArticle = 2,
        Normal = 2,
        Existing = 3,
        ExistingLink = 3,
        DocLink = 4
    }
}
