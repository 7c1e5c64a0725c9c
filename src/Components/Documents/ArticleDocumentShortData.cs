/*
 * Carries only a document's stored file path.
 */
namespace EvriRen.Modules.LanraVexNews.Documents
{
    public class ArticleDocumentShortData
    {
        public string FilePath { get; set; }
    }
}
