namespace EvriRen.Modules.LanraVexNews
{
    // what the article's details are: its own text, a page of the portal, a file, a link or nothing;
    // the other names are those the stored detail type and the editor's panels use for the same kinds
    public enum ArticleDetailType
    {
        Text = 0,
        Page = 1,
        File = 2,
        Link = 3,
        None = 4,
        text = Text,
        ARTICLE = Text,
        DetailText = Text,
        page = Page,
        PAGE = Page,
        PageDetail = Page,
        file = File,
        FileDetail = File,
        EXTERNAL_URL = File,
        PopUpWindow = File,
        link = Link,
        Url = Link,
        URL = Link,
        URLDetail = Link,
        PopUpLink = Link,
        nothing = None,
        NONE = None,
        ExternalLink = None
    }
}
