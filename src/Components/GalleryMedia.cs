/*
 * A serializable record of one gallery picture or video: its titles, file and thumbnail, embed
 * link, display position, extra info and whether it is shown.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    [Serializable]
    public class GalleryMedia
    {
        public int PictureID { get; set; }
        public int GalleryID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
        public string ThumbUrl { get; set; }
        public string MediaType { get; set; }
        public string Info { get; set; }
        public string ShortEmbedUrl { get; set; }
        public int Position { get; set; }
        public bool ShowMedia { get; set; }
    }
}
