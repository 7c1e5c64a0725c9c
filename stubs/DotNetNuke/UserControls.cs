// Stand-in for DNN Platform's TextEditor and UrlControl: plain controls over a TextBox.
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
        public TextEditor() { Box.TextMode = TextBoxMode.MultiLine; }

        public string Text
        {
            get { EnsureChildControls(); return Box.Text; }
            set { EnsureChildControls(); Box.Text = value; }
        }
    }

    public class UrlControl : TextBoxControl
    {
        public string Url
        {
            get { EnsureChildControls(); return Box.Text; }
            set { EnsureChildControls(); Box.Text = value; }
        }

        public string UrlType { get; set; }
    }
}
