namespace EvriRen.Modules.LanraVexNews
{
    // the article's detail types as the detail type radio list names them
    public enum DetailType
    {
        Text,
        Page,
        File,
        Link,
        None
    }
}
