/*
 * Gravity gallery settings for one portal, module or article. GallerySettingsStore stores each
 * property as a column of the same name.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    [Serializable]
    public class GravityGallerySettings
    {
        public int PortalID { get; set; }
        /// <summary>
        /// A null ModuleID and ArticleID widen the scope, and with both null the row belongs to the
        /// portal.
        /// </summary>
        public int? ModuleID { get; set; }
        public int? ArticleID { get; set; }
        public int ThumbnailWidth { get; set; }
        public int ThumbnailHeight { get; set; }
        public int ItemsPerPage { get; set; }
        public int JpegQuality { get; set; }
        public string Template { get; set; }
        public GalleryLightboxType GalleryLightbox { get; set; }
        public ResizeMethod ThumbnailResizeMethod { get; set; }
        public bool EnablePagination { get; set; }
        public bool DisplayTitle { get; set; }
        public bool DisplayDescription { get; set; }
        public bool DisplayTitleInLightbox { get; set; }
        public bool DisplayDescriptionInLightbox { get; set; }
        public bool ShowLinkToGravityGallery { get; set; }
        public int? GravityModuleTabId { get; set; }
        public int? GravityModuleModuleId { get; set; }

        /// <summary>
        /// These defaults apply to new objects and to any column read back as null. The enums and
        /// the other bool properties start at zero and false.
        /// </summary>
        public GravityGallerySettings()
        {
            ThumbnailWidth = 100;
            ThumbnailHeight = 100;
            ItemsPerPage = 20;
            JpegQuality = 90;
            Template = "";
            EnablePagination = true;
        }
    }
}
