using System;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle
    {
        [Serializable]
        public class ArticleGalleryItem
        {
        }

        [Serializable]
        public class ArticleLinkItem
        {
        }
    }
}
