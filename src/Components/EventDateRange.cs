using System;

namespace EvriRen.Modules.LanraVexNews
{
    // an event's start and end as entered (portal time), once they are checked
    public class EventDateRange
    {
        public DateTime EventStartDate { get; set; }
        public DateTime EventEndDate { get; set; }

        public DateTime GetStartDate()
        {
            return EventStartDate;
        }

        public void SetStartDate(DateTime value)
        {
            EventStartDate = value;
        }

        public DateTime GetEndDate()
        {
            return EventEndDate;
        }

        public void SetEndDate(DateTime value)
        {
            EventEndDate = value;
        }
    }
}
