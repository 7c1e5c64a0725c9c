/*
 * Pairs an article id with a gallery's id and name, and is marked serializable.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    [Serializable]
    public class ArticleIntegratedGallery
    {
        public int ArticleID { get; set; }
        public int GalleryID { get; set; }
        public string GalleryName { get; set; }
    }
}
