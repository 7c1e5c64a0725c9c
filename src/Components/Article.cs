using System;

namespace EvriRen.Modules.LanraVexNews
{
    [Serializable]
    public class Article
    {
        public int ArticleID { get; set; }
        public int? ArticleGalleryID { get; set; }
    }
}
