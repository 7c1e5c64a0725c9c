/*
 * Loads the stored event of the edited article and copies it into the event form's controls. After
 * each group of values it calls that group's change handler with null arguments, so the dependent
 * panels show or hide as if the user had chosen. Each handler therefore comes after the values it
 * reads. Dates come back from UTC into the portal's time zone, minute counts become days, and
 * payment costs and discounts are rewritten in the current culture into hidden fields.
 * SelectListValue picks a list item by value and leaves the list as it was when no item has that
 * value.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexnews.FrameworkHelpers;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using EvriRen.Modules.LanraVexNews.Events;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        // fills the event part of the form (dates, recurrence, registration, payment) from the stored event of the article being edited,
        // in the values the save reads back
        private void BindArticleEvent()
        {
            // Null when the article has no event.
            CurrentArticleEvent = EventsDataDB.GetArticleEventDataSettings(Article_EDITING.ArticleID);
            cbIsArticleEvent.Checked = CurrentArticleEvent != null;
            // The handler runs before the early return, so the event panel follows the checkbox
            // even when there is no event.
            cbIsArticleEvent_CheckedChanged(null, null);
            if (CurrentArticleEvent == null)
            {
                return;
            }

            ArticleEvent articleEvent = CurrentArticleEvent;
            DateTime start = DateTimeHelper.ConvertDateTimeFromUTC(articleEvent.StartDate, PortalSettings, TimeZoneOffsetMinutes);
            DateTime end = DateTimeHelper.ConvertDateTimeFromUTC(articleEvent.EndDate, PortalSettings, TimeZoneOffsetMinutes);
            tbEventStartDate.Text = start.ToShortDateString();
            // Times are shown as 24-hour "HH:mm", for example 14:05, while dates use the current
            // culture's short format.
            tbEventStartTime.Text = start.ToString("HH:mm", CultureInfo.InvariantCulture);
            tbEventEndDate.Text = end.ToShortDateString();
            tbEventEndTime.Text = end.ToString("HH:mm", CultureInfo.InvariantCulture);
            cbAllDayEvent.Checked = articleEvent.WhloeDay;
            // Runs after Checked is set, so the time fields follow the all-day flag.
            cbAllDayEvent_CheckedChanged(null, null);
            cbShowEndDate.Checked = articleEvent.ShowEndDate;

            cbRecurringEvent.Checked = articleEvent.Recurring;
            if (articleEvent.Recurring)
            {
                // The recurrence type is written as its numeric code, so the list's item values
                // must be those codes.
                SelectListValue(rblRecurringEventType, ((byte)articleEvent.RecurringType).ToString());
                tbxDailyRecurringEventDays.Text = articleEvent.RecurringDay.ToString();
                tbxWeeklyRecurringEventWeeks.Text = articleEvent.RecurringWeek.ToString();
                foreach (ListItem item in cblWeeklyRecurringEvent.Items)
                {
                    // A weekday is ticked when its value occurs anywhere in the stored
                    // RecurringWeekDays text, and a null text ticks none.
                    item.Selected = (articleEvent.RecurringWeekDays ?? "").IndexOf(item.Value) >= 0;
                }

                SelectListValue(rblMonthlyRecurringEventType, articleEvent.RecurringMonthType.ToString());
                // MonthlyType1 splits RecurringMonthDay and the weekday over the two dropdowns,
                // while any other monthly type puts RecurringMonthDay into the day text box.
                if (articleEvent.RecurringMonthType == (byte)MonthRecurringType.MonthlyType1)
                {
                    SelectListValue(ddlRepeatedOnEvery, articleEvent.RecurringMonthDay.ToString());
                    SelectListValue(ddlRepeatedOnDay, articleEvent.RecurringMonthDayOfWeek.ToString());
                }
                else
                {
                    tbxRepeatedOnDay.Text = articleEvent.RecurringMonthDay.ToString();
                }
                tbxOfEveryMonth.Text = articleEvent.RecurringMonth.ToString();
                // Called only once both monthly variants are filled, so the panel it shows already
                // holds its values.
                rblMonthlyRecurringEventType_SelectedIndexChanged(null, null);

                SelectListValue(rblYearlyRecurringEventType, articleEvent.RecurringYearType.ToString());
                // YearlyType1 uses the month dropdown and a day number, and the other type uses
                // month, weekday and "every" dropdowns, with RecurringYearMonthDay going into the
                // "every" dropdown.
                if (articleEvent.RecurringYearType == (byte)YearRecurringType.YearlyType1)
                {
                    SelectListValue(ddlSimpleMonthOfYear, articleEvent.RecurringYearMonth.ToString());
                    tbxYearlyDayOfMonth.Text = articleEvent.RecurringYearMonthDay.ToString();
                }
                else
                {
                    SelectListValue(ddlComplexMonthOfYear, articleEvent.RecurringYearMonth.ToString());
                    SelectListValue(ddlYearlyRepeatedOnDay, articleEvent.RecurringYearDayOfWeek.ToString());
                    SelectListValue(ddlYearlyRepeatedOnEvery, articleEvent.RecurringYearMonthDay.ToString());
                }
                rblYearlyRecurringEventType_SelectedIndexChanged(null, null);

                tbxUpcomingOccurrences.Text = articleEvent.UpcomingOccurrences.ToString();
                SelectListValue(rblRecurringEndType, articleEvent.RecurringEndType.ToString());
                if (articleEvent.RecurringEndType == (byte)EventRecurringEndType.OccurreneceCount)
                {
                    tbxEndsAfterOcurrences.Text = articleEvent.EndsAfterOccurrences.ToString();
                }
                else if (articleEvent.RecurringEndType == (byte)EventRecurringEndType.TillDate && articleEvent.RecurringEndByDate.HasValue)
                {
                    tbxRecurringEndByDate.Text = DateTimeHelper.ConvertDateTimeFromUTC(articleEvent.RecurringEndByDate.Value, PortalSettings, TimeZoneOffsetMinutes).ToShortDateString();
                }
                rblRecurringEndType_SelectedIndexChanged(null, null);
                cbReccuringInEditMode.Checked = articleEvent.ReccuringInEditMode;
                cbReccuringInEditMode_CheckedChanged(null, null);
            }
            // Runs whether or not the event recurs, so the recurrence panel is hidden for a
            // one-off event.
            cbRecurringEvent_CheckedChanged(null, null);

            // the registration settings are stored with whom the registered users are shown to
            cbRegistrationOnEvent.Checked = articleEvent.ShowRegistredUsersTo.HasValue;
            if (cbRegistrationOnEvent.Checked)
            {
                // EventType 1 selects "CreateTickets", and any other value selects "0".
                SelectListValue(rblEventRegistrationType, articleEvent.EventType == 1 ? "CreateTickets" : "0");
                cbRegistrationOnEvent_CheckedChanged(null, null);
                tbxMaxNumberOfTickets.Text = articleEvent.MaxNumberOfTickets.ToString();

                SelectListValue(rblEnableRegistrationType, articleEvent.EnableDaysBeforeStartDate.HasValue ? "1" : "0");
                // The stored value is in minutes, so dividing by 1440 gives days, for example 4320
                // gives 3, and no value leaves the box empty.
                tbxEnableDaysBeforeStartDate.Text = articleEvent.EnableDaysBeforeStartDate.HasValue ? (articleEvent.EnableDaysBeforeStartDate.Value / (24 * 60)).ToString() : string.Empty;
                rblEnableRegistrationType_SelectedIndexChanged(null, null);
                SelectListValue(rblDisableRegistrationType, articleEvent.DisableDaysBeforeStartDate.HasValue ? "1" : "0");
                tbxDisableDaysBeforeStartDate.Text = articleEvent.DisableDaysBeforeStartDate.HasValue ? (articleEvent.DisableDaysBeforeStartDate.Value / (24 * 60)).ToString() : string.Empty;
                rblDisableRegistrationType_SelectedIndexChanged(null, null);

                SelectListValue(rblTicketsUserCanRegister, articleEvent.EventRegisterMinTickets.HasValue ? "1" : "0");
                // A nullable with no value gives an empty string from ToString, so the boxes stay
                // empty when no limit is stored.
                tbxEventRegisterMinTickets.Text = articleEvent.EventRegisterMinTickets.ToString();
                tbxEventRegisterMaxTickets.Text = articleEvent.EventRegisterMaxTickets.ToString();
                rblTicketsUserCanRegister_SelectedIndexChanged(null, null);

                SelectListValue(rblRegistrationType, articleEvent.RegistrationType.ToString());
                // "Roles" is chosen when a role is stored, and the handler then runs before the
                // role dropdown is set.
                SelectListValue(rblEventRegistrationRole, articleEvent.EventRegistrationRole.HasValue ? "Roles" : "0");
                rblEventRegistrationRole_SelectedIndexChanged(null, null);
                SelectListValue(ddlEventRegistrationRoles, articleEvent.EventRegistrationRole.ToString());

                cbRegistrationApproval.Checked = articleEvent.RegistrationApproval;
                cbDisableFurtherRegistration.Checked = articleEvent.DisableFurtherRegistration;
                cbEnableCancelRegistrations.Checked = articleEvent.EnableCancelRegistrations;

                SelectListValue(rblShowRegistredUsersTo, articleEvent.ShowRegistredUsersTo.ToString());
                rblShowRegistredUsersTo_SelectedIndexChanged(null, null);
                SelectListValue(ddlShowRegistredUsersRole, articleEvent.ShowRegistredUsersRole.ToString());
                SelectListValue(ddlRegistrationCFtemplateID, articleEvent.RegistrationCFtemplateID.ToString());

                SelectListValue(rblEventPayment, articleEvent.PaymentEnabled ? "1" : "0");
                SelectListValue(rblEventPaymentType, ((byte)articleEvent.PaymentByType).ToString());
                tbxEventCost.Text = articleEvent.FixedPrice.ToString(CultureInfo.CurrentCulture);
                hfCostPerAttendee.Value = new XElement("rows", EventsDataDB.GetEventPaymentCosts(articleEvent.ArticleID).Select(cost =>
                    new XElement("row", new XAttribute("OptionId", cost.Id), new XElement("option", cost.Name), new XElement("cost", cost.Value.ToString(CultureInfo.CurrentCulture))))).ToString();
                if (articleEvent.AttendeesDiscount != null)
                {
                    // Each discount row keeps its value, its cost is parsed in the invariant
                    // culture and rewritten in the current one (12.5 becomes 12,5 under a
                    // comma-decimal culture), and a type of "cost" becomes "1" while anything else
                    // becomes "0".
                    hfAttendeesDiscount.Value = new XElement("rows", articleEvent.AttendeesDiscount.Elements("row").Select(row =>
                        new XElement("row",
                            new XAttribute("value", row.Attribute("value").Value),
                            new XAttribute("cost", decimal.Parse(row.Attribute("cost").Value, CultureInfo.InvariantCulture).ToString(CultureInfo.CurrentCulture)),
                            new XAttribute("type", row.Attribute("type").Value == "cost" ? "1" : "0")))).ToString();
                }
                if (!string.IsNullOrEmpty(articleEvent.DateRestrictionPayment))
                {
                    var dateRestrictionPayment = new DateRestrictionPayment(PortalSettings, UserInfo, GetNewsPortalConfig(), articleEvent.DateRestrictionPayment, GetPaymentResourceFile());
                    dateRestrictionPayment.ConvertToCurrentCulture();
                    // The matrix is serialized after the current-culture conversion and before
                    // ConvertToViewSpecificData changes MatrixMembers again, so the two hidden
                    // fields get the two forms in this order.
                    hfDateCostMatrix.Value = DataContractHelper.Serialize(dateRestrictionPayment.MatrixMembers);
                    dateRestrictionPayment.ConvertToViewSpecificData();
                    hfDateCostMatrixViewSpecific.Value = DataContractHelper.Serialize(dateRestrictionPayment.MatrixMembers);
                }
                // Called last, after every payment value is in place.
                rblEventPayment_SelectedIndexChanged(null, null);
            }

            // invitations and reminders, once given to the event, stay as they are
            pnlPostSettings.Enabled = !EventsDataDB.PostSettingsExist(articleEvent.ArticleID, articleEvent.Recurring);
        }

        static void SelectListValue(ListControl list, string value)
        {
            // A null value searches for an empty-valued item.
            ListItem item = list.Items.FindByValue(value ?? string.Empty);
            if (item != null)
            {
                // The selection is cleared only when a match exists, so a value that is not in the
                // list keeps the earlier selection.
                list.ClearSelection();
                item.Selected = true;
            }
        }
    }
}
