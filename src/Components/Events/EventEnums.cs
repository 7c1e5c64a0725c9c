namespace EvriRen.Modules.LanraVexNews.Events
{
    // ArticleEvent.RecurringEndType: 0 never ends
    public enum EventRecurringEndType : byte
    {
        OccurreneceCount = 1,
        TillDate = 2
    }

    // ArticleEvent.RecurringMonthType: the n-th week day of the month, or a day of the month
    public enum MonthRecurringType : byte
    {
        MonthlyType1 = 0,
        MonthyType2 = 1
    }

    // ArticleEvent.RecurringYearType: a day of a month, or the n-th week day of a month
    public enum YearRecurringType : byte
    {
        YearlyType1 = 0,
        YearlyType2 = 1
    }

    // ArticleEvent.ShowRegistredUsersTo
    public enum EventRegistrationPermissionListTypes : byte
    {
        Public = 0,
        Admins = 1,
        Role = 2
    }

    // ArticleEvent.EventType
    public enum EventTypes : byte
    {
        EventWithoutRegistration = 0
    }

    // an event's post setting: null sends invitations and reminders
    public enum PostSettings : byte
    {
        InvitationOnly = 1,
        ReminderOnly = 2
    }
}
