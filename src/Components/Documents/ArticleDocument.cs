/*
 * Holds one stored document row as the data layer reads and writes it. Position is the document's
 * place in an article's or occurrence's list and comes from the link table, not the document row.
 */
using System;

namespace EvriRen.Modules.LanraVexNews.Documents
{
    public class ArticleDocument
    {
        public int DocumentID { get; set; }
        public int PortalID { get; set; }
        public int UserID { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string FileExtension { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public long FileSize { get; set; }
        public DateTime DateUploaded { get; set; }
        public bool AllLanguages { get; set; } = true;
        public bool HasRolePermissions { get; set; }
        public bool Visible { get; set; } = true;
        /// <summary>
        /// Stored as its integer value and read back through a byte cast.
        /// </summary>
        public LinkTarget Target { get; set; }
        public int NumberOfDownloads { get; set; }
        public int Position { get; set; }
    }
}
