/*
 * Holds one document of an article while it is being edited, with its file details, display
 * options, downloads, order, and selected locales and role permissions.
 */
using System;

namespace EvriRen.Modules.LanraVexNews.Documents
{
    /// <summary>
    /// Marked serializable so whole instances can pass through standard .NET serialization.
    /// </summary>
    [Serializable]
    public class DocumentTemp
    {
        public int DocumentId { get; set; }
        public string DocEntryID { get; set; }
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string FileExtension { get; set; }
        public string Title { get; set; }
        public bool TitleAsFilename { get; set; }
        public string Description { get; set; }
        public DateTime DateUploaded { get; set; }
        public long FileSize { get; set; }
        public string DisplayName { get; set; }
        public int NumberOfDownloads { get; set; }
        public byte Target { get; set; }
        public int Position { get; set; }
        /// <summary>
        /// New instances start visible; only an explicit false hides the document.
        /// </summary>
        public bool Visible { get; set; } = true;
        public bool InUseByOther { get; set; }
        public string SelectedLocales { get; set; }
        public string SelectedLocalesText { get; set; }
        public bool HasRolePermissions { get; set; }
        public string SelectedRolePermissions { get; set; }
        public string SelectedRolePermissionsText { get; set; }
    }
}
