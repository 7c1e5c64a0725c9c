namespace EvriRen.Modules.LanraVexNews.Documents
{
    // a document of the article as the revision has it; FromExistingArticle is the article it is to be added to
    // when it was an existing document, Replaced tells that its file was replaced in the revision's folder
    public class DocumentTempRevision
    {
        public DocumentTemp DocumentTemp { get; set; }
        public int FromExistingArticle { get; set; }
        public bool Replaced { get; set; }
        public bool Deleted { get; set; }
    }
}
