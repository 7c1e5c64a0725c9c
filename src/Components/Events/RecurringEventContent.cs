namespace EvriRen.Modules.LanraVexNews.Events
{
    // an occurrence's own summary and text in one language
    public class RecurringEventContent
    {
        public int ArticleID { get; set; }
        public int RecurringID { get; set; }
        public string LocaleCode { get; set; }
        public string Summary { get; set; }
        public string Article { get; set; }
        // the languages this occurrence has content in, comma separated
        public string ListOfLocaleCode { get; set; }
    }
}
