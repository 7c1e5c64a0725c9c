/*
 * Carries one article link through the edit form in serializable shape:
 * NewsLinksDB.GetArticleLinksForEdit fills it with LinkID as text, Type and Target as the raw
 * bytes of LinkType and LinkTarget, and a NULL URL, Protocol, TabID or ArticleID as empty text or
 * 0.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    [Serializable]
    public class LinkTemp
    {
        public string LinkID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public byte Type { get; set; }
        public byte Target { get; set; }
        public string URL { get; set; }
        public string Protocol { get; set; }
        public int TabID { get; set; }
        public int ArticleID { get; set; }
        public string ExistingArticleData { get; set; }
        public int Position { get; set; }
        public bool Visible { get; set; } = true;
        public bool InUseByOther { get; set; }
        public string SelectedLocales { get; set; }
        public string SelectedLocalesText { get; set; }
    }
}
