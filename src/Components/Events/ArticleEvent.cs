/*
 * Carries one event row together with its optional registration and payment columns, in the shape
 * EventsDataDB reads and writes.
 */
using System;
using System.Xml.Linq;

namespace EvriRen.Modules.LanraVexNews.Events
{
    // an article's event: its dates (UTC when read back), its recurrence rule, its registration and payment settings
    [Serializable]
    public class ArticleEvent
    {
        public int ArticleID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Whole-day flag, stored under this same column name.
        /// </summary>
        public bool WhloeDay { get; set; }
        public bool ShowEndDate { get; set; }
        /// <summary>
        /// True when the stored UTC day falls after the entered day, false when before, null on the
        /// same day; EventsDataDB.DayOffset sets both of these.
        /// </summary>
        public bool? StartDateOffsetByDay { get; set; }
        public bool? EndDateOffsetByDay { get; set; }

        public bool Recurring { get; set; }
        public EventRecurringType RecurringType { get; set; }
        public int RecurringDay { get; set; }
        public int RecurringWeek { get; set; }
        public string RecurringWeekDays { get; set; }
        public byte RecurringMonthType { get; set; }
        public byte RecurringMonthDay { get; set; }
        public byte RecurringMonthDayOfWeek { get; set; }
        public int RecurringMonth { get; set; }
        public byte RecurringYearType { get; set; }
        public byte RecurringYearMonth { get; set; }
        public byte RecurringYearMonthDay { get; set; }
        public byte RecurringYearDayOfWeek { get; set; }
        public int RecurringYear { get; set; }
        public byte RecurringEndType { get; set; }
        public int EndsAfterOccurrences { get; set; }
        public DateTime? RecurringEndByDate { get; set; }
        public int UpcomingOccurrences { get; set; }
        /// <summary>
        /// When true on an event already stored as recurring with this flag set, saving keeps the
        /// stored occurrences instead of regenerating them.
        /// </summary>
        public bool ReccuringInEditMode { get; set; }

        /// <summary>
        /// The members from here on are filled on read only when the event has a registration row
        /// with MaxNumberOfTickets set; otherwise they keep their defaults.
        /// </summary>
        public byte? EventType { get; set; }
        public int MaxNumberOfTickets { get; set; }
        public int? EnableDaysBeforeStartDate { get; set; }
        public int? DisableDaysBeforeStartDate { get; set; }
        public int? EventRegisterMinTickets { get; set; }
        public int? EventRegisterMaxTickets { get; set; }
        public byte RegistrationType { get; set; }
        public int? EventRegistrationRole { get; set; }
        public bool RegistrationApproval { get; set; }
        public bool DisableFurtherRegistration { get; set; }
        public bool EnableCancelRegistrations { get; set; }
        public byte? ShowRegistredUsersTo { get; set; }
        public int? ShowRegistredUsersRole { get; set; }
        public int? RegistrationCFtemplateID { get; set; }

        public bool PaymentEnabled { get; set; }
        public PaymentByType PaymentByType { get; set; }
        /// <summary>
        /// Stored as invariant-culture text and read back with the invariant culture.
        /// </summary>
        public decimal FixedPrice { get; set; }
        /// <summary>
        /// Stored as unformatted XML text and parsed back into an element on read.
        /// </summary>
        public XElement AttendeesDiscount { get; set; }
        /// <summary>
        /// The date cost matrix text, stored and returned as is.
        /// </summary>
        public string DateRestrictionPayment { get; set; }
    }
}
