/*
 * Exercises the event part of the article editor: start and end dates, all-day events, recurring
 * rules and their occurrence grid, per-occurrence content and documents, and registration with
 * payment. NewEvent sends the chain of checkbox and radio postbacks that reveal each part of the
 * form, passing each returned page into the next post. Add fills in the title and category and
 * submits, and Dates builds the four date and time fields. WeeklyEvent combines these into one
 * recurring event that two tests reuse, and GridAction names the postback for a row of its
 * occurrence grid. Results are checked in the returned pages and through SQL on the event tables,
 * with Stored reading one event row by article title.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace LanraVexNews.Tests
{
    // An article as an event (dates, all-day), recurring events and their occurrences, registration and payment.
    [Collection("site")]
    public class EventsTests
    {
        /// <summary>
        /// Shared through the "site" collection fixture, so events and settings written by one test
        /// stay in place for the others.
        /// </summary>
        readonly Site site;

        public EventsTests(Site site)
        {
            this.site = site;
        }

        // a new article with "Article is an event" ticked, after the given postbacks (checkbox or radio button, its field and value)
        Page NewEvent(params string[][] postbacks)
        {
            // The event checkbox is always posted first. Each later postback goes to the page the
            // previous one returned, so fields revealed earlier stay in the form. Each entry of
            // postbacks is read as event target, field name, value.
            var page = site.Post(site.Get("/"), "__EVENTTARGET=ctr1$cbIsArticleEvent", new Dictionary<string, string> { { "ctr1$cbIsArticleEvent", "on" } });
            foreach (var postback in postbacks)
                page = site.Post(page, "__EVENTTARGET=" + postback[0], new Dictionary<string, string> { { postback[1], postback[2] } });
            return page;
        }

        Page Add(Page page, string title, Dictionary<string, string> fields)
        {
            // Writes the title and category into the caller's dictionary, replacing any given
            // values, so the dictionary passed in is changed.
            fields["ctr1$tbArticleTitle"] = title;
            fields["ctr1_tvCatAndSubCat_cs_0"] = "on";
            return site.Post(page, "__EVENTTARGET=ctr1$btnAddNewArticle", fields);
        }

        /// <summary>
        /// Builds the four start and end fields; the all-day test posts only the two dates because
        /// the time boxes are gone.
        /// </summary>
        static Dictionary<string, string> Dates(string start, string startTime, string end, string endTime)
        {
            return new Dictionary<string, string> { { "ctr1$tbEventStartDate", start }, { "ctr1$tbEventStartTime", startTime }, { "ctr1$tbEventEndDate", end }, { "ctr1$tbEventEndTime", endTime } };
        }

        string Stored(string title, string columns)
        {
            var rows = site.Query("SELECT " + columns + " FROM LanraVexNews_Events e JOIN LanraVexNews_Articles a ON a.ArticleID = e.ArticleID WHERE a.Title = '" + title + "'");
            // Returns null when no event row matches the title; otherwise returns the first row's
            // columns joined with '|'.
            return rows.Rows.Count == 0 ? null : string.Join("|", rows.Rows[0].ItemArray);
        }

        // a weekly event on Mondays and Wednesdays from Friday 10 May 2030 until 10 June 2030, its occurrences edited by hand; opened for editing
        Page WeeklyEvent(string title)
        {
            // Recurring must be ticked first so the recurrence type and end type lists exist for
            // the two radio postbacks that follow.
            var page = NewEvent(new[] { "ctr1$cbRecurringEvent", "ctr1$cbRecurringEvent", "on" },
                new[] { "ctr1$rblRecurringEventType$1", "ctr1$rblRecurringEventType", "1" },
                new[] { "ctr1$rblRecurringEndType$2", "ctr1$rblRecurringEndType", "2" });
            var fields = Dates("2030-05-10", "10:00", "2030-05-10", "11:00");
            // Every week on the days of checkbox items 1 and 3, until 10 June. From Friday 10 May,
            // the Mondays are 13, 20 and 27 May and 3 and 10 June, and the Wednesdays are 15, 22
            // and 29 May and 5 June, nine occurrences in all.
            fields["ctr1$tbxWeeklyRecurringEventWeeks"] = "1";
            fields["ctr1$cblWeeklyRecurringEvent$1"] = "2";
            fields["ctr1$cblWeeklyRecurringEvent$3"] = "4";
            fields["ctr1$tbxRecurringEndByDate"] = "2030-06-10";
            fields["ctr1$tbxUpcomingOccurrences"] = "3";
            fields["ctr1$cbReccuringInEditMode"] = "on";
            // Follows the add's redirect, so the caller gets the event opened for editing.
            return site.Get(Add(page, title, fields).Location);
        }

        static string GridAction(Page page, int row, string action)
        {
            // Grid rows are numbered from ctl02, so the row index is offset by two and padded to
            // two digits: row 0 gives ctl02 and row 1 gives ctl03. The action completes the link
            // name, such as Docs, Edit or Delete.
            return "__EVENTTARGET=ctr1$gvRecurringEvents$ctl" + (row + 2).ToString("00") + "$lbRecurringEvent" + action;
        }

        [Fact]
        public void AnEventStoresItsStartAndEndAndAnAllDayEventItsWholeDays()
        {
            Add(NewEvent(), "Event timed", Dates("2030-05-10", "09:30", "2030-05-10", "17:00"));
            // strftime fixes the format of the stored dates for comparison; WhloeDay is 0 for a
            // timed event.
            Assert.Equal("2030-05-10 09:30:00|2030-05-10 17:00:00|0", Stored("Event timed", "strftime('%Y-%m-%d %H:%M:%S', StartDate), strftime('%Y-%m-%d %H:%M:%S', EndDate), WhloeDay"));

            var page = NewEvent(new[] { "ctr1$cbAllDayEvent", "ctr1$cbAllDayEvent", "on" });
            // Ticking all-day removes the time boxes from the form.
            Assert.DoesNotContain("ctr1$tbEventStartTime", page.Html);
            Add(page, "Event all day", new Dictionary<string, string> { { "ctr1$tbEventStartDate", "2030-06-01" }, { "ctr1$tbEventEndDate", "2030-06-02" } });
            // An all-day event is stored from 00:00 on its first day to 23:59 on its last, with
            // the flag set to 1.
            Assert.Equal("2030-06-01 00:00:00|2030-06-02 23:59:00|1", Stored("Event all day", "strftime('%Y-%m-%d %H:%M:%S', StartDate), strftime('%Y-%m-%d %H:%M:%S', EndDate), WhloeDay"));
        }

        [Fact]
        public void AnEndBeforeTheStartOrAWeeklyRuleWithoutADayStoresNothing()
        {
            var page = Add(NewEvent(), "Event backwards", Dates("2030-05-10", "10:00", "2030-05-09", "10:00"));
            Assert.Equal("Event End Date must be greater than or equal to Start Date", page.Text("ctr1_lblEventDateError"));

            // Weekly recurrence with no day ticked must be rejected.
            page = NewEvent(new[] { "ctr1$cbRecurringEvent", "ctr1$cbRecurringEvent", "on" }, new[] { "ctr1$rblRecurringEventType$1", "ctr1$rblRecurringEventType", "1" });
            var fields = Dates("2030-05-10", "10:00", "2030-05-10", "11:00");
            fields["ctr1$tbxWeeklyRecurringEventWeeks"] = "1";
            page = Add(page, "Event no day", fields);
            Assert.Equal("You have to choose at least one day for weekly event repetition.", page.Text("ctr1_lblEventDateError"));

            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_Articles WHERE Title IN ('Event backwards', 'Event no day')"));

            // the update checks the dates the same way and keeps the stored ones
            page = site.Get(Add(NewEvent(), "Event kept", Dates("2030-05-10", "10:00", "2030-05-10", "11:00")).Location);
            // On update, an end of 1 May before a 10 May start gets its own message, and the
            // stored end stays at 11:00.
            page = site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$tbEventEndDate", "2030-05-01" } });
            Assert.Equal("Custom validation end date cannot be smaller start date error.", page.Text("ctr1_lblEventDateError"));
            Assert.Equal("2030-05-10 11:00:00", Stored("Event kept", "strftime('%Y-%m-%d %H:%M:%S', EndDate)"));
        }

        [Fact]
        public void AWeeklyEventUntilADateListsItsOccurrencesOneEditedWithContentAndADocumentOneDeleted()
        {
            var page = WeeklyEvent("Event weekly");
            string id = site.Scalar("SELECT ArticleID FROM LanraVexNews_Articles WHERE Title = 'Event weekly'").ToString();
            string grid = page.Text("ctr1_gvRecurringEvents");
            // The nine occurrences worked out in WeeklyEvent appear with MM/dd/yyyy dates. The
            // start date 10 May is a Friday and is not itself listed.
            Assert.Equal(9, Regex.Matches(grid, "Edit dates").Count);
            Assert.Contains("05/13/2030 10:00:00", grid);
            Assert.Contains("06/10/2030 10:00:00", grid);
            Assert.DoesNotContain("05/10/2030", grid);

            // Opens the content editor of the first row, the 13 May occurrence.
            page = site.Post(page, GridAction(page, 0, "Docs"));
            page = site.Post(page, "ctr1$btnSaveRecurringEventContent", new Dictionary<string, string> { { "ctr1$teRecurringEventSummary$Text", "Own summary" }, { "ctr1$teRecurringEventArticle$Text", "Own text" } });
            // The document row is inserted directly so it can be attached to the occurrence by its
            // id.
            site.Query("INSERT INTO LanraVexNews_Documents (PortalID, UserID, FilePath, FileName, FileExtension, Title, DateUploaded) VALUES (0, 1, '/Portals/0/agenda.pdf', 'agenda', '.pdf', 'Event agenda', '2030-01-01')");
            string doc = site.Scalar("SELECT MAX(DocumentID) FROM LanraVexNews_Documents WHERE Title = 'Event agenda'").ToString();
            page = site.Post(page, "__EVENTTARGET=ctr1$btnRecurringEventAddExistingDocument", new Dictionary<string, string> { { "ctr1$tbxRecurringEventExistingDocumentID", doc } });
            Assert.Contains("Event agenda", page.Text("ctr1_gvRecurringEventDocuments"));
            // a document uploaded for the occurrence downloads from the path stored with it
            page = site.PostFiles(page, "ctr1$btnRecurringEventDocUpload", null, "ctr1$fuRecurringEventDocFileUpload", "programme.pdf", Encoding.UTF8.GetBytes("the programme"));
            Assert.Equal("Successfully updated.", page.Text("ctr1_lblRecurringEventDocUploadmessage"));
            // neither a file of a type the portal doesn't take nor one that can't be saved (a folder holds its name) replaces it
            Directory.CreateDirectory(Path.Combine(site.Dir, "Portals", "0", "NewsArticleDocuments", id, "blocked.pdf"));
            foreach (var name in new[] { "setup.exe", "blocked.pdf" })
                site.PostFiles(site.Post(page, "__EVENTTARGET=ctr1$gvRecurringEventDocuments$ctl03$lbEditRecurringDocument"), "__EVENTTARGET=ctr1$gvRecurringEventDocuments$ctl03$lbUpdateRecurringDocument", null, "ctr1$gvRecurringEventDocuments$ctl03$fuDocumentFile", name, Encoding.UTF8.GetBytes("other"));
            // Fetches the path stored for programme; its content must still be the first upload's.
            Assert.Equal("the programme", site.Get((string)site.Scalar("SELECT FilePath FROM LanraVexNews_Documents WHERE FileName = 'programme'")).Html);

            // The lowest RecurringID is the first occurrence, the one whose content and document
            // were set above.
            string first = "(SELECT MIN(RecurringID) FROM LanraVexNews_EventsRecurring WHERE ArticleID = " + id + ")";
            Assert.Equal("Own summary|Own text", string.Join("|", site.Query("SELECT Summary, Article FROM LanraVexNews_EventsRecurringContent WHERE RecurringID = " + first).Rows[0].ItemArray));
            Assert.Equal(doc, site.Scalar("SELECT DocumentID FROM LanraVexNews_RecurringEventDocuments WHERE RecurringEventID = " + first).ToString());

            page = site.Get(page.Url);
            // Row 1 is 15 May; deleting it leaves 8 of the 9 occurrences, and none starting on
            // that day.
            site.Post(page, GridAction(page, 1, "Delete"));
            Assert.Equal(8L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_EventsRecurring WHERE ArticleID = " + id));
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_EventsRecurring WHERE ArticleID = " + id + " AND StartDateTime LIKE '2030-05-15%'"));
        }

        [Fact]
        public void AMonthlyRuleOnTheSecondTuesdayEndingAfterThreeOccurrencesListsTheirDates()
        {
            var page = NewEvent(new[] { "ctr1$cbRecurringEvent", "ctr1$cbRecurringEvent", "on" },
                new[] { "ctr1$rblRecurringEventType$2", "ctr1$rblRecurringEventType", "2" },
                new[] { "ctr1$rblRecurringEndType$1", "ctr1$rblRecurringEndType", "1" });
            var fields = Dates("2030-05-01", "10:00", "2030-05-01", "11:00");
            fields["ctr1$ddlRepeatedOnEvery"] = "2";
            fields["ctr1$ddlRepeatedOnDay"] = "3";
            fields["ctr1$tbxOfEveryMonth"] = "1";
            fields["ctr1$tbxEndsAfterOcurrences"] = "3";
            fields["ctr1$cbReccuringInEditMode"] = "on";
            // The grid is read from the reopened event, added with "ends after 3 occurrences".
            string grid = site.Get(Add(page, "Event monthly", fields).Location).Text("ctr1_gvRecurringEvents");
            // The lookahead keeps only dates followed by the 10:00:00 start time, skipping the
            // 11:00:00 end times. From 1 May 2030, the second Tuesdays are 14 May, 11 June and 9
            // July.
            Assert.Equal(new[] { "05/14/2030", "06/11/2030", "07/09/2030" }, Regex.Matches(grid, @"\d\d/\d\d/\d{4}(?= 10:00:00)").Cast<Match>().Select(m => m.Value));
        }

        [Fact]
        public void AfterEditingAnOccurrencesDatesAddOccurrenceAddsANewOne()
        {
            var page = WeeklyEvent("Event occurrence added");
            string id = site.Scalar("SELECT ArticleID FROM LanraVexNews_Articles WHERE Title = 'Event occurrence added'").ToString();

            // Row 2 is 20 May, moved to 12:00–13:30.
            page = site.Post(page, GridAction(page, 2, "Edit"));
            page = site.Post(page, "ctr1$btnUpdateRecuringEvent", new Dictionary<string, string> { { "ctr1$tbxRecurringEventStartTime", "12:00" }, { "ctr1$tbxRecurringEventEndTime", "13:30" } });
            page = site.Post(page, "ctr1$btnShowAddRecuringEvent");
            // Opening the add panel must no longer show the update button left over from the edit.
            Assert.DoesNotContain("ctr1$btnUpdateRecuringEvent", page.Html);
            site.Post(page, "ctr1$btnSaveRecuringEvent", new Dictionary<string, string>
            {
                { "ctr1$tbxRecurringEventStartDate", "2030-07-01" }, { "ctr1$tbxRecurringEventStartTime", "10:00" },
                { "ctr1$tbxRecurringEventEndDate", "2030-07-01" }, { "ctr1$tbxRecurringEventEndTime", "11:00" }
            });

            var starts = site.Query("SELECT strftime('%Y-%m-%d %H:%M', StartDateTime) FROM LanraVexNews_EventsRecurring WHERE ArticleID = " + id).Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString()).ToList();
            Assert.Contains("2030-05-20 12:00", starts);
            Assert.Contains("2030-07-01 10:00", starts);
            // The edit changed one occurrence rather than adding one, so 9 plus the added 1 gives
            // 10.
            Assert.Equal(10, starts.Count);
        }

        // registration entered while adding the event (both saves store it through the same lines); each role list keeps its own choice
        [Fact]
        public void RegistrationEnteredOnANewEventIsStoredShownOnReopeningAndItsRolesKeptByAnUpdate()
        {
            // Payment is switched on for the portal first. On the shared site this setting stays
            // on for later tests.
            site.Query("UPDATE LanraVexNews_PortalSettings SET PaymentEnabled = 1 WHERE PortalID = 0");
            // The postbacks run in this order because each one reveals the list the next one
            // targets.
            var page = NewEvent(new[] { "ctr1$cbRegistrationOnEvent", "ctr1$cbRegistrationOnEvent", "on" },
                new[] { "ctr1$rblEventRegistrationType$1", "ctr1$rblEventRegistrationType", "CreateTickets" },
                new[] { "ctr1$rblEnableRegistrationType$1", "ctr1$rblEnableRegistrationType", "1" },
                new[] { "ctr1$rblEventRegistrationRole$1", "ctr1$rblEventRegistrationRole", "Roles" },
                new[] { "ctr1$rblShowRegistredUsersTo$2", "ctr1$rblShowRegistredUsersTo", "2" },
                new[] { "ctr1$rblEventPayment$1", "ctr1$rblEventPayment", "1" },
                new[] { "ctr1$rblEventPaymentType$1", "ctr1$rblEventPaymentType", "1" });
            var fields = Dates("2030-05-10", "10:00", "2030-05-10", "11:00");
            fields["ctr1$tbxMaxNumberOfTickets"] = "50";
            fields["ctr1$tbxEnableDaysBeforeStartDate"] = "7";
            fields["ctr1$ddlEventRegistrationRoles"] = "3";
            fields["ctr1$ddlShowRegistredUsersRole"] = "2";
            // One attendee option, Adult at 12.50, given as XML rows with an empty OptionId.
            fields["ctr1$hfCostPerAttendee"] = "<rows><row OptionId=\"\"><option>Adult</option><cost>12.50</cost></row></rows>";
            page = site.Get(Add(page, "Event registration", fields).Location);

            string registration = "SELECT r.EventType, r.MaxNumberOfTickets, r.EnableDaysBeforeStartDate, r.EventRegistrationRole, r.ShowRegistredUsersRole, r.PaymentEnabled, r.PaymentByType, c.Name, c.Value FROM LanraVexNews_EventRegistration r JOIN LanraVexNews_Articles a ON a.ArticleID = r.ArticleID JOIN LanraVexNews_EventPaymentCosts c ON c.ArticleID = r.ArticleID WHERE a.Title = 'Event registration'";
            // The 7 days entered are expected back as 10080, which is 7 × 24 × 60. The cost 12.50
            // comes back as 12.5.
            Assert.Equal("1|50|10080|3|2|1|1|Adult|12.5", string.Join("|", site.Query(registration).Rows[0].ItemArray));
            Assert.Equal("on", page.Value("ctr1$cbRegistrationOnEvent"));
            Assert.Equal("CreateTickets", page.Value("ctr1$rblEventRegistrationType"));
            Assert.Equal("50", page.Value("ctr1$tbxMaxNumberOfTickets"));
            Assert.Equal("7", page.Value("ctr1$tbxEnableDaysBeforeStartDate"));
            Assert.Equal("Roles", page.Value("ctr1$rblEventRegistrationRole"));
            Assert.Equal("3", page.Value("ctr1$ddlEventRegistrationRoles"));
            Assert.Equal("2", page.Value("ctr1$ddlShowRegistredUsersRole"));
            Assert.Equal("1", page.Value("ctr1$rblEventPaymentType"));
            Assert.Contains("<option>Adult</option>", page.Value("ctr1$hfCostPerAttendee"));

            site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle");
            // Single fails if the update duplicated a registration or cost row, because the join
            // returns one row for each pair.
            Assert.Equal("1|50|10080|3|2|1|1|Adult|12.5", string.Join("|", site.Query(registration).Rows.Cast<System.Data.DataRow>().Single().ItemArray));
        }

        [Fact]
        public void AWrongCostMatrixGetsTheControlsMessageAndStoresNothing()
        {
            site.Query("UPDATE LanraVexNews_PortalSettings SET PaymentEnabled = 1 WHERE PortalID = 0");
            // A plain event is added first, and registration is switched on only on the reopened
            // article.
            var page = site.Get(Add(NewEvent(), "Event matrix", Dates("2030-05-10", "10:00", "2030-05-10", "11:00")).Location);
            page = site.Post(page, "__EVENTTARGET=ctr1$cbRegistrationOnEvent", new Dictionary<string, string> { { "ctr1$cbRegistrationOnEvent", "on" } });
            page = site.Post(page, "__EVENTTARGET=ctr1$rblEventRegistrationType$1", new Dictionary<string, string> { { "ctr1$rblEventRegistrationType", "CreateTickets" } });
            page = site.Post(page, "__EVENTTARGET=ctr1$rblEventPayment$1", new Dictionary<string, string> { { "ctr1$rblEventPayment", "1" } });
            page = site.Post(page, "__EVENTTARGET=ctr1$rblEventPaymentType$2", new Dictionary<string, string> { { "ctr1$rblEventPaymentType", "2" } });

            // two dates, costs for one
            string matrix = "<MatrixMembers><Matrix xmlns:a=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\"><a:ArrayOfstring><a:string>10</a:string></a:ArrayOfstring></Matrix>" +
                "<Structure><x><MatrixDate><Value>2030-04-01</Value></MatrixDate><MatrixDate><Value>2030-05-01</Value></MatrixDate></x><y><MatrixName><Name>Adult</Name></MatrixName></y></Structure></MatrixMembers>";
            // The Matrix holds a single cost of 10, while Structure lists two dates for the name
            // Adult.
            page = site.Post(page, "__EVENTTARGET=ctr1$btnUpdateArticle", new Dictionary<string, string> { { "ctr1$tbxMaxNumberOfTickets", "5" }, { "ctr1$hfDateCostMatrix", matrix } });

            Assert.Equal("Every date must have a cost for every name.", page.Text("ctr1_lblMainEditMessage"));
            // The rejected update must not store any registration row.
            Assert.Equal(0L, site.Scalar("SELECT COUNT(*) FROM LanraVexNews_EventRegistration r JOIN LanraVexNews_Articles a ON a.ArticleID = r.ArticleID WHERE a.Title = 'Event matrix'"));
        }
    }
}
