namespace EvriRen.Modules.LanraVexNews.Events
{
    // an attendee option's name in one language
    public class EventPaymentCostLocalization
    {
        public int CostId { get; set; }
        public string LocaleCode { get; set; }
        public string Name { get; set; }
    }
}
