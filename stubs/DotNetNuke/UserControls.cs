// Stand-in for DNN Platform's TextEditor and UrlControl (DotNetNuke.UI.UserControls) and
// DNNRichTextEditControl (DotNetNuke.UI.WebControls): plain controls over a TextBox (UrlControl also uploads a file into the portal).
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Services.FileSystem;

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

        // DNN's upload of a new file (ShowUpLoad): the file is saved in the portal's home folder and becomes the Url ("FileID=N")
        readonly FileUpload upload = new FileUpload { ID = "File" };
        readonly Button save = new Button { ID = "Upload", Text = "Upload selected file", CausesValidation = false };

        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            save.Click += (sender, e) =>
            {
                if (upload.HasFile)
                    Url = "FileID=" + FileManager.Instance.AddFile(FolderManager.Instance.GetFolder(0, ""), Path.GetFileName(upload.FileName), upload.FileContent).FileId;
            };
            Controls.Add(upload);
            Controls.Add(save);
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            upload.Visible = save.Visible = ShowUpLoad;
        }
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
