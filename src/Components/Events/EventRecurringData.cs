using System;

namespace EvriRen.Modules.LanraVexNews.Events
{
    // one occurrence of a recurring event (UTC) and its own date-restricted costs
    public class EventRecurringData
    {
        public int RecurringID { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string DateRestrictionPaymentJson { get; set; }
    }
}
