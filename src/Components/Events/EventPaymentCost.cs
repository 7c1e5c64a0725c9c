namespace EvriRen.Modules.LanraVexNews.Events
{
    // an attendee option of an event and what it costs
    public class EventPaymentCost
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Value { get; set; }
        public byte Position { get; set; }
    }
}
