/*
 * A link record with title, description, type, target, URL and protocol, an optional page and
 * article, and a position that sets its order.
 */
namespace EvriRen.Modules.LanraVexNews
{
    public class Link
    {
        public int LinkID { get; set; }
        public int PortalID { get; set; }
        public int UserID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public LinkType Type { get; set; }
        public LinkTarget Target { get; set; }
        public string URL { get; set; }
        public string Protocol { get; set; }
        public int? TabID { get; set; }
        public int? ArticleID { get; set; }
        public string ExistingArticleData { get; set; }
        /// <summary>
        /// A new link starts in all languages and visible, and its other fields start at zero or
        /// null.
        /// </summary>
        public bool AllLanguages { get; set; } = true;
        public bool Visible { get; set; } = true;
        public int Position { get; set; }
    }
}
