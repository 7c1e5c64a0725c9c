namespace EvriRen.Modules.LanraVexNews.Documents
{
    public static class DocumentFileStorage
    {
        // the documents' folder under the portal's home folder: NewsArticleDocuments/{ArticleID}/ (a new article's: NewsArticleDocuments/{GUID}/)
        public const string DocumentFilePath = "NewsArticleDocuments/";
    }
}
