namespace EvriRen.Modules.LanraVexNews
{
    // the article that adding stored
    public class AddContext
    {
        public Article Article { get; set; }

        public Article ArticleData()
        {
            return Article;
        }
    }
}
