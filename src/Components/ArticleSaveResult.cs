namespace EvriRen.Modules.LanraVexNews
{
    // what the update of an article hands back to its buttons: the saved article and whether the save went through
    public class ArticleSaveResult
    {
        private Article article;
        private bool success;

        public void SetArticle(Article value)
        {
            article = value;
        }

        public void SetSuccess(bool value)
        {
            success = value;
        }

        public Article ArticleData()
        {
            return article;
        }

        public bool IsValid()
        {
            return success && article != null;
        }
    }
}
