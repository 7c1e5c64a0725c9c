namespace EvriRen.Modules.LanraVexNews
{
    // the editor of the summary and text: DNN's rich text editor or plain text boxes
    public enum TextEditorType
    {
        RichText = 0,
        Text = 1,
        DNNTextEditor = RichText,
        RichTextEditor = RichText,
        HtmlEditor = RichText,
        Advanced = RichText,
        Basic = RichText,
        BasicText = RichText,
        PlainText = Text
    }
}
