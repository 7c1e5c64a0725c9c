namespace EvriRen.Modules.LanraVexNews
{
    // rblRecurringEventType's values; both spellings name the same rule
    public enum EventRecurringType : byte
    {
        Daily = 0,
        Weekly = 1,
        Monthly = 2,
        Yearly = 3,
        daily = Daily,
        weekly = Weekly,
        monthly = Monthly,
        yearly = Yearly
    }

    // rblEventPaymentType's values: 0 one fixed price, 1 a cost per attendee option, 2 costs by date (the cost matrix)
    public enum PaymentByType : byte
    {
        FixedPrice = 0,
        All_Same = 1,
        Attendees = 1,
        ByAttendeesOption = 1,
        ByAttendeesRole = 1,
        DateRestriction = 2,
        ByHumanDateRestriction = 2
    }

    // ArticleEvent.EventType of an event with registration
    public enum Event_type
    {
        registration = 0
    }
}
