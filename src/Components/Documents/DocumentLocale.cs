/*
 * Pairs a document's ID with one locale code, one row per language the document is tied to.
 */
namespace EvriRen.Modules.LanraVexNews.Documents
{
    public class DocumentLocale
    {
        public int DocumentID { get; set; }
        public string LocaleCode { get; set; }
    }
}
