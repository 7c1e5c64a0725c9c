// Stand-in for DNN Platform's TextEditor and UrlControl (DotNetNuke.UI.UserControls) and
// DNNRichTextEditControl (DotNetNuke.UI.WebControls): plain controls over a TextBox.
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DotNetNuke.UI.UserControls
{
    public abstract class TextBoxControl : CompositeControl
    {
        protected readonly TextBox Box = new TextBox { ID = "Text" };

        protected override void CreateChildControls()
        {
            Controls.Add(Box);
        }
    }

    public class TextEditor : TextBoxControl
    {
        public TextEditor()
        {
            Box.TextMode = TextBoxMode.MultiLine;
            HtmlEncode = true;
        }

        // as in DNN, Text is HTML-encoded while HtmlEncode is on (the default), and decoded when set
        public bool HtmlEncode { get; set; }

        public string Text
        {
            get { EnsureChildControls(); return HtmlEncode ? HttpUtility.HtmlEncode(Box.Text) : Box.Text; }
            set { EnsureChildControls(); Box.Text = HtmlEncode ? HttpUtility.HtmlDecode(value) : value; }
        }

        // the editor itself (its text as it is written)
        public TextBox RichText
        {
            get { EnsureChildControls(); return Box; }
        }
    }

    public class UrlControl : TextBoxControl
    {
        // a file is written "FileID=N", a page by its tab id, a link as its URL
        public string Url
        {
            get { EnsureChildControls(); return Box.Text; }
            set { EnsureChildControls(); Box.Text = value; }
        }

        public string UrlType { get; set; }
        public bool ShowFiles { get; set; }
        public bool ShowTabs { get; set; }
        public bool ShowUrls { get; set; }
        public bool ShowUpLoad { get; set; }
    }
}

namespace DotNetNuke.UI.WebControls
{
    using DotNetNuke.UI.UserControls;

    public class DNNRichTextEditControl : TextBoxControl
    {
        public DNNRichTextEditControl()
        {
            Box.TextMode = TextBoxMode.MultiLine;
        }

        public object Value
        {
            get { EnsureChildControls(); return Box.Text; }
            set { EnsureChildControls(); Box.Text = value == null ? "" : value.ToString(); }
        }
    }
}
