/*
 * Stores and reads an article's event and the rows that depend on it: occurrences and their
 * per-language content, registration and payment settings, attendee costs and their translations,
 * and invitation and reminder settings. All SQL goes through DataAccess with positional @p0, @p1…
 * parameters bound from the argument order. Saving an event converts its portal-time dates to UTC
 * and, for a recurring event, regenerates occurrences through EventRecurrence unless the editor
 * manages them by hand. The SQL uses INSERT OR REPLACE, group_concat and last_insert_rowid, which
 * are SQLite forms. Deletes remove child rows before the rows their subqueries depend on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Xml.Linq;
using DotNetNuke.Entities.Portals;
using EvriRen.Modules.LanraVexNews.CommonHelper;

namespace EvriRen.Modules.LanraVexNews.Events
{
    public static class EventsDataDB
    {
        #region Event

        const string EventColumns = "ArticleID, StartDate, EndDate, WhloeDay, ShowEndDate, StartDateOffsetByDay, EndDateOffsetByDay, Recurring, RecurringType, RecurringDay, RecurringWeek, RecurringWeekDays, RecurringMonthType, RecurringMonthDay, RecurringMonthDayOfWeek, RecurringMonth, RecurringYearType, RecurringYearMonth, RecurringYearMonthDay, RecurringYearDayOfWeek, RecurringYear, RecurringEndType, EndsAfterOccurrences, RecurringEndByDate, UpcomingOccurrences, ReccuringInEditMode";

        // stores the event of an article; its dates come in portal time and are stored in UTC.
        // A recurring event gets its occurrences computed from its rule, unless the editor manages them by hand (ReccuringInEditMode, already so stored)
        public static void InsertUpdateEventToArticle(ArticleEvent articleEvent, PortalSettings portalSettings, int? offsetMinutes)
        {
            // Read before anything is written so it holds the previous state. It decides between
            // insert and update and whether hand-managed occurrences survive; read after the write
            // it would only see the new values.
            EventEditInformation stored = GetEventEditInformation(articleEvent.ArticleID);

            // Start and end are converted with the same portalSettings and offsetMinutes used for
            // the occurrences below, so event and occurrences share one conversion.
            DateTime startUtc = DateTimeHelper.ConvertDateTimeToUTC(articleEvent.StartDate, portalSettings, offsetMinutes);
            DateTime endUtc = DateTimeHelper.ConvertDateTimeToUTC(articleEvent.EndDate, portalSettings, offsetMinutes);

            // Index equals the @p number in both SQL statements. ArticleID is @p0, used as the key
            // in the UPDATE's WHERE. RecurringType goes in as int, and RecurringEndByDate is
            // written as received.
            object[] values =
            {
                articleEvent.ArticleID, startUtc, endUtc, articleEvent.WhloeDay, articleEvent.ShowEndDate,
                DayOffset(articleEvent.StartDate, startUtc), DayOffset(articleEvent.EndDate, endUtc),
                articleEvent.Recurring, (int)articleEvent.RecurringType, articleEvent.RecurringDay, articleEvent.RecurringWeek, articleEvent.RecurringWeekDays,
                articleEvent.RecurringMonthType, articleEvent.RecurringMonthDay, articleEvent.RecurringMonthDayOfWeek, articleEvent.RecurringMonth,
                articleEvent.RecurringYearType, articleEvent.RecurringYearMonth, articleEvent.RecurringYearMonthDay, articleEvent.RecurringYearDayOfWeek, articleEvent.RecurringYear,
                articleEvent.RecurringEndType, articleEvent.EndsAfterOccurrences, articleEvent.RecurringEndByDate, articleEvent.UpcomingOccurrences, articleEvent.ReccuringInEditMode
            };

            // A null result means no event row exists yet for the article, so one is inserted.
            // Otherwise the same values update the existing row.
            if (stored == null)
            {
                DataAccess.ExecuteNonQuery("INSERT INTO LanraVexNews_Events (" + EventColumns + ") VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, @p21, @p22, @p23, @p24, @p25)", values);
            }
            else
            {
                // ArticleID is not in the SET list; @p0 only selects the row.
                DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_Events SET StartDate = @p1, EndDate = @p2, WhloeDay = @p3, ShowEndDate = @p4, StartDateOffsetByDay = @p5, EndDateOffsetByDay = @p6, Recurring = @p7, RecurringType = @p8, RecurringDay = @p9, RecurringWeek = @p10, RecurringWeekDays = @p11, RecurringMonthType = @p12, RecurringMonthDay = @p13, RecurringMonthDayOfWeek = @p14, RecurringMonth = @p15, RecurringYearType = @p16, RecurringYearMonth = @p17, RecurringYearMonthDay = @p18, RecurringYearDayOfWeek = @p19, RecurringYear = @p20, RecurringEndType = @p21, EndsAfterOccurrences = @p22, RecurringEndByDate = @p23, UpcomingOccurrences = @p24, ReccuringInEditMode = @p25 WHERE ArticleID = @p0", values);
            }

            // A single event keeps no occurrences, so those of an earlier recurring version are
            // removed together with their content.
            if (!articleEvent.Recurring)
            {
                DeleteOccurrences(articleEvent.ArticleID);
            }
            else if (!(stored != null && stored.IsRecurring && stored.ReccuringInEditMode && articleEvent.ReccuringInEditMode))
            {
                // Clearing first keeps regenerated occurrences from adding to the old ones;
                // per-occurrence content and cost matrices are lost here.
                DeleteOccurrences(articleEvent.ArticleID);

                // Measured in portal time and added to each occurrence's start. Example: 10:00 to
                // 12:30 gives every occurrence an end 2 hours 30 minutes after its start.
                TimeSpan duration = articleEvent.EndDate - articleEvent.StartDate;
                DateTime? endByDate = null;
                if (articleEvent.RecurringEndByDate.HasValue)
                {
                    // The end-by date is taken as UTC and turned into portal time, because
                    // GetOccurrences compares portal-time days.
                    endByDate = DateTimeHelper.ConvertDateTimeFromUTC(articleEvent.RecurringEndByDate.Value, portalSettings, offsetMinutes);
                }

                // "Now" is passed in portal time too; for a series that never ends, GetOccurrences
                // stops a year after the later of the start and now.
                foreach (DateTime occurrence in EventRecurrence.GetOccurrences(articleEvent, endByDate, DateTimeHelper.ConvertDateTimeFromUTC(DateTime.UtcNow, portalSettings, offsetMinutes)))
                {
                    // Each occurrence is converted to UTC on its own, so its own date, not the
                    // series start, governs the conversion. No cost matrix is written, so new
                    // occurrences carry none.
                    InsertToRecurringEvents(articleEvent.ArticleID,
                        DateTimeHelper.ConvertDateTimeToUTC(occurrence, portalSettings, offsetMinutes),
                        DateTimeHelper.ConvertDateTimeToUTC(occurrence + duration, portalSettings, offsetMinutes));
                }
            }
        }

        // the occurrences of an article with their own content
        static void DeleteOccurrences(int articleId)
        {
            // Content rows go first because they hang off occurrence rows; deleting occurrences
            // first would leave their content behind.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventsRecurringContent WHERE ArticleID = @p0", articleId);
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventsRecurring WHERE ArticleID = @p0", articleId);
        }

        // true when the stored (UTC) day is after the entered day, false when before, null on the same day
        static bool? DayOffset(DateTime entered, DateTime utc)
        {
            // Only calendar days count; a time shift within the same day returns null.
            if (utc.Date > entered.Date)
            {
                return true;
            }
            if (utc.Date < entered.Date)
            {
                return false;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the article has no event row. Dates come back exactly as stored, in
        /// UTC; nothing converts them back to portal time.
        /// </summary>
        public static ArticleEvent GetArticleEventDataSettings(int articleId)
        {
            // LEFT JOIN, so an event without a registration row still yields a row whose
            // registration columns are all NULL.
            DataTable table = DataAccess.ExecuteDataSet("SELECT e.*, r.EventType, r.MaxNumberOfTickets, r.EnableDaysBeforeStartDate, r.DisableDaysBeforeStartDate, r.EventRegisterMinTickets, r.EventRegisterMaxTickets, r.RegistrationType, r.EventRegistrationRole, r.RegistrationApproval, r.DisableFurtherRegistration, r.EnableCancelRegistrations, r.ShowRegistredUsersTo, r.ShowRegistredUsersRole, r.RegistrationCFtemplateID, r.PaymentEnabled, r.PaymentByType, r.FixedPrice, r.AttendeesDiscount, r.DateRestrictionPayment FROM LanraVexNews_Events e LEFT JOIN LanraVexNews_EventRegistration r ON r.ArticleID = e.ArticleID WHERE e.ArticleID = @p0", articleId).Tables[0];
            if (table.Rows.Count == 0)
            {
                return null;
            }

            // Only the first row is read.
            DataRow row = table.Rows[0];
            var articleEvent = new ArticleEvent
            {
                ArticleID = Convert.ToInt32(row["ArticleID"]),
                StartDate = Convert.ToDateTime(row["StartDate"]),
                EndDate = Convert.ToDateTime(row["EndDate"]),
                WhloeDay = Convert.ToBoolean(row["WhloeDay"]),
                ShowEndDate = Convert.ToBoolean(row["ShowEndDate"]),
                StartDateOffsetByDay = NullableBool(row["StartDateOffsetByDay"]),
                EndDateOffsetByDay = NullableBool(row["EndDateOffsetByDay"]),
                Recurring = Convert.ToBoolean(row["Recurring"]),
                RecurringType = (EventRecurringType)Convert.ToByte(row["RecurringType"]),
                RecurringDay = Convert.ToInt32(row["RecurringDay"]),
                RecurringWeek = Convert.ToInt32(row["RecurringWeek"]),
                RecurringWeekDays = row["RecurringWeekDays"] == DBNull.Value ? null : row["RecurringWeekDays"].ToString(),
                RecurringMonthType = Convert.ToByte(row["RecurringMonthType"]),
                RecurringMonthDay = Convert.ToByte(row["RecurringMonthDay"]),
                RecurringMonthDayOfWeek = Convert.ToByte(row["RecurringMonthDayOfWeek"]),
                RecurringMonth = Convert.ToInt32(row["RecurringMonth"]),
                RecurringYearType = Convert.ToByte(row["RecurringYearType"]),
                RecurringYearMonth = Convert.ToByte(row["RecurringYearMonth"]),
                RecurringYearMonthDay = Convert.ToByte(row["RecurringYearMonthDay"]),
                RecurringYearDayOfWeek = Convert.ToByte(row["RecurringYearDayOfWeek"]),
                RecurringYear = Convert.ToInt32(row["RecurringYear"]),
                RecurringEndType = Convert.ToByte(row["RecurringEndType"]),
                EndsAfterOccurrences = Convert.ToInt32(row["EndsAfterOccurrences"]),
                RecurringEndByDate = row["RecurringEndByDate"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["RecurringEndByDate"]),
                UpcomingOccurrences = Convert.ToInt32(row["UpcomingOccurrences"]),
                ReccuringInEditMode = Convert.ToBoolean(row["ReccuringInEditMode"])
            };

            // registration and payment, when the event has them
            if (row["MaxNumberOfTickets"] != DBNull.Value)
            {
                // EventType and ShowRegistredUsersTo stay null when their columns are NULL instead
                // of becoming 0. The nullable ints go through DataAccess.NullableInt the same way.
                articleEvent.EventType = row["EventType"] == DBNull.Value ? (byte?)null : Convert.ToByte(row["EventType"]);
                articleEvent.MaxNumberOfTickets = Convert.ToInt32(row["MaxNumberOfTickets"]);
                articleEvent.EnableDaysBeforeStartDate = DataAccess.NullableInt(row["EnableDaysBeforeStartDate"]);
                articleEvent.DisableDaysBeforeStartDate = DataAccess.NullableInt(row["DisableDaysBeforeStartDate"]);
                articleEvent.EventRegisterMinTickets = DataAccess.NullableInt(row["EventRegisterMinTickets"]);
                articleEvent.EventRegisterMaxTickets = DataAccess.NullableInt(row["EventRegisterMaxTickets"]);
                articleEvent.RegistrationType = Convert.ToByte(row["RegistrationType"]);
                articleEvent.EventRegistrationRole = DataAccess.NullableInt(row["EventRegistrationRole"]);
                articleEvent.RegistrationApproval = Convert.ToBoolean(row["RegistrationApproval"]);
                articleEvent.DisableFurtherRegistration = Convert.ToBoolean(row["DisableFurtherRegistration"]);
                articleEvent.EnableCancelRegistrations = Convert.ToBoolean(row["EnableCancelRegistrations"]);
                articleEvent.ShowRegistredUsersTo = row["ShowRegistredUsersTo"] == DBNull.Value ? (byte?)null : Convert.ToByte(row["ShowRegistredUsersTo"]);
                articleEvent.ShowRegistredUsersRole = DataAccess.NullableInt(row["ShowRegistredUsersRole"]);
                articleEvent.RegistrationCFtemplateID = DataAccess.NullableInt(row["RegistrationCFtemplateID"]);
                articleEvent.PaymentEnabled = Convert.ToBoolean(row["PaymentEnabled"]);
                articleEvent.PaymentByType = (PaymentByType)Convert.ToByte(row["PaymentByType"]);
                // Parsed with the invariant culture, matching UpdateEventPaymentData, which writes
                // it with the invariant culture.
                articleEvent.FixedPrice = Convert.ToDecimal(row["FixedPrice"], CultureInfo.InvariantCulture);
                // XElement.Parse throws on text that is not well-formed XML.
                articleEvent.AttendeesDiscount = row["AttendeesDiscount"] == DBNull.Value ? null : XElement.Parse(row["AttendeesDiscount"].ToString());
                articleEvent.DateRestrictionPayment = row["DateRestrictionPayment"] == DBNull.Value ? null : row["DateRestrictionPayment"].ToString();
            }
            return articleEvent;
        }

        /// <summary>
        /// Returns null when there is no event row. HasRegistratedUsers is true as soon as any
        /// registration user row exists for the article; the EXISTS gives 0 or 1, which
        /// Convert.ToBoolean reads.
        /// </summary>
        public static EventEditInformation GetEventEditInformation(int articleId)
        {
            DataTable table = DataAccess.ExecuteDataSet("SELECT Recurring, ReccuringInEditMode, EXISTS (SELECT 1 FROM LanraVexNews_EventRegistrationUsers u WHERE u.ArticleID = e.ArticleID) AS HasRegistratedUsers FROM LanraVexNews_Events e WHERE e.ArticleID = @p0", articleId).Tables[0];
            if (table.Rows.Count == 0)
            {
                return null;
            }
            return new EventEditInformation
            {
                IsRecurring = Convert.ToBoolean(table.Rows[0]["Recurring"]),
                ReccuringInEditMode = Convert.ToBoolean(table.Rows[0]["ReccuringInEditMode"]),
                HasRegistratedUsers = Convert.ToBoolean(table.Rows[0]["HasRegistratedUsers"])
            };
        }

        // the event and all that hangs off it
        public static void DeleteArticleEvent(int articleId)
        {
            // Order matters. Registered users and registration go first; cost translations must go
            // before the costs, since their subquery finds cost Ids through the costs table.
            // Occurrences and their content follow, and the event row goes last.
            DeleteArticleEventRegistrationUserItems(articleId);
            DeleteArticleEventRegistrationData(articleId);
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventPaymentCostsLocalization WHERE CostId IN (SELECT Id FROM LanraVexNews_EventPaymentCosts WHERE ArticleID = @p0)", articleId);
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventPaymentCosts WHERE ArticleID = @p0", articleId);
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventPostSettings WHERE ArticleID = @p0", articleId);
            DeleteOccurrences(articleId);
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_Events WHERE ArticleID = @p0", articleId);
        }

        #endregion

        #region Occurrences

        // the occurrences of an article, for the occurrences grid: RecurringID, ArticleID, StartDateTime, EndDateTime (UTC), DateRestrictionPayment, SelectedLocales (the languages with own content)
        public static DataSet GetRecurringEventsByArticle(int articleId)
        {
            // SelectedLocales is NULL for an occurrence with no content, because group_concat over
            // no rows yields NULL. Occurrences with equal starts are ordered by RecurringID.
            return DataAccess.ExecuteDataSet("SELECT r.RecurringID, r.ArticleID, r.StartDateTime, r.EndDateTime, r.DateRestrictionPayment, (SELECT group_concat(c.LocaleCode, ', ') FROM LanraVexNews_EventsRecurringContent c WHERE c.RecurringID = r.RecurringID) AS SelectedLocales FROM LanraVexNews_EventsRecurring r WHERE r.ArticleID = @p0 ORDER BY r.StartDateTime, r.RecurringID", articleId);
        }

        public static EventRecurringData GetEventsRecurringData(int articleId, int recurringId)
        {
            // Both ids must match, so a RecurringID of another article returns null.
            DataTable table = DataAccess.ExecuteDataSet("SELECT RecurringID, StartDateTime, EndDateTime, DateRestrictionPayment FROM LanraVexNews_EventsRecurring WHERE ArticleID = @p0 AND RecurringID = @p1", articleId, recurringId).Tables[0];
            if (table.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = table.Rows[0];
            return new EventRecurringData
            {
                RecurringID = Convert.ToInt32(row["RecurringID"]),
                StartDateTime = Convert.ToDateTime(row["StartDateTime"]),
                EndDateTime = Convert.ToDateTime(row["EndDateTime"]),
                DateRestrictionPaymentJson = row["DateRestrictionPayment"] == DBNull.Value ? null : row["DateRestrictionPayment"].ToString()
            };
        }

        public static bool IsRecurringArticleAndRecurranceIdExists(int articleId, int recurringId)
        {
            // True only when the occurrence belongs to the article and the article's event row is
            // still marked Recurring.
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_EventsRecurring r JOIN LanraVexNews_Events e ON e.ArticleID = r.ArticleID WHERE r.ArticleID = @p0 AND r.RecurringID = @p1 AND e.Recurring = 1", articleId, recurringId)) > 0;
        }

        public static void InsertToRecurringEvents(int articleId, DateTime startDateTime, DateTime endDateTime)
        {
            // Only the article and times are written; the occurrence gets its RecurringID from the
            // table.
            DataAccess.ExecuteNonQuery("INSERT INTO LanraVexNews_EventsRecurring (ArticleID, StartDateTime, EndDateTime) VALUES (@p0, @p1, @p2)", articleId, startDateTime, endDateTime);
        }

        public static void UpdateRecurringEvent(int articleId, int recurringId, DateTime startDateTime, DateTime endDateTime)
        {
            // Changes only the times, keeping the occurrence's content and cost matrix. The values
            // are written unconverted.
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_EventsRecurring SET StartDateTime = @p2, EndDateTime = @p3 WHERE ArticleID = @p0 AND RecurringID = @p1", articleId, recurringId, startDateTime, endDateTime);
        }

        // the occurrence's own date cost matrix (invariant), or null for the event's
        public static void UpdateRecurringEventDateRestrictionPayment(int articleId, int recurringId, string dateRestrictionPayment)
        {
            // The same ArticleID/RecurringID pair guards the update, so another article's
            // occurrence is never changed.
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_EventsRecurring SET DateRestrictionPayment = @p2 WHERE ArticleID = @p0 AND RecurringID = @p1", articleId, recurringId, dateRestrictionPayment);
        }

        #endregion

        #region Occurrence content

        public static RecurringEventContent GetRecurringEventContent(int articleId, int recurringId, string localeCode)
        {
            // Returns null when the occurrence has no content in that locale. ListOfLocaleCode
            // lists every locale with content for the occurrence, not just the requested one.
            DataTable table = DataAccess.ExecuteDataSet("SELECT ArticleID, RecurringID, LocaleCode, Summary, Article, (SELECT group_concat(o.LocaleCode, ', ') FROM LanraVexNews_EventsRecurringContent o WHERE o.RecurringID = c.RecurringID) AS ListOfLocaleCode FROM LanraVexNews_EventsRecurringContent c WHERE ArticleID = @p0 AND RecurringID = @p1 AND LocaleCode = @p2", articleId, recurringId, localeCode).Tables[0];
            if (table.Rows.Count == 0)
            {
                return null;
            }
            DataRow row = table.Rows[0];
            return new RecurringEventContent
            {
                ArticleID = Convert.ToInt32(row["ArticleID"]),
                RecurringID = Convert.ToInt32(row["RecurringID"]),
                LocaleCode = row["LocaleCode"].ToString(),
                Summary = row["Summary"].ToString(),
                Article = row["Article"].ToString(),
                ListOfLocaleCode = row["ListOfLocaleCode"].ToString()
            };
        }

        public static void InsertUpdateRecurringEventContent(RecurringEventContent content)
        {
            // The SELECT from the occurrences table writes nothing when the occurrence does not
            // exist for that article, so content cannot attach to a missing occurrence. A row that
            // conflicts on the table's key is replaced.
            DataAccess.ExecuteNonQuery("INSERT OR REPLACE INTO LanraVexNews_EventsRecurringContent (RecurringID, ArticleID, LocaleCode, Summary, Article) SELECT RecurringID, ArticleID, @p2, @p3, @p4 FROM LanraVexNews_EventsRecurring WHERE ArticleID = @p0 AND RecurringID = @p1",
                content.ArticleID, content.RecurringID, content.LocaleCode, content.Summary, content.Article);
        }

        /// <summary>
        /// Removes one language's content of one occurrence.
        /// </summary>
        public static void DeleteRecurringEventContent(int articleId, int recurringId, string localeCode)
        {
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventsRecurringContent WHERE ArticleID = @p0 AND RecurringID = @p1 AND LocaleCode = @p2", articleId, recurringId, localeCode);
        }

        #endregion

        #region Registration and payment

        // the registration settings (ArticleEvent's registration members) of an event
        public static void UpdateEventRegistrationData(ArticleEvent articleEvent)
        {
            // Index equals the @p number; the UPDATE and the fallback INSERT share this array.
            object[] values =
            {
                articleEvent.ArticleID, articleEvent.EventType, articleEvent.MaxNumberOfTickets, articleEvent.EnableDaysBeforeStartDate, articleEvent.DisableDaysBeforeStartDate,
                articleEvent.EventRegisterMinTickets, articleEvent.EventRegisterMaxTickets, articleEvent.RegistrationType, articleEvent.EventRegistrationRole,
                articleEvent.RegistrationApproval, articleEvent.DisableFurtherRegistration, articleEvent.EnableCancelRegistrations,
                articleEvent.ShowRegistredUsersTo, articleEvent.ShowRegistredUsersRole, articleEvent.RegistrationCFtemplateID
            };
            // Tries to update first; when no row was affected because none exists yet, the row is
            // inserted. The payment columns are not part of the INSERT.
            if (DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_EventRegistration SET EventType = @p1, MaxNumberOfTickets = @p2, EnableDaysBeforeStartDate = @p3, DisableDaysBeforeStartDate = @p4, EventRegisterMinTickets = @p5, EventRegisterMaxTickets = @p6, RegistrationType = @p7, EventRegistrationRole = @p8, RegistrationApproval = @p9, DisableFurtherRegistration = @p10, EnableCancelRegistrations = @p11, ShowRegistredUsersTo = @p12, ShowRegistredUsersRole = @p13, RegistrationCFtemplateID = @p14 WHERE ArticleID = @p0", values) == 0)
            {
                DataAccess.ExecuteNonQuery("INSERT INTO LanraVexNews_EventRegistration (ArticleID, EventType, MaxNumberOfTickets, EnableDaysBeforeStartDate, DisableDaysBeforeStartDate, EventRegisterMinTickets, EventRegisterMaxTickets, RegistrationType, EventRegistrationRole, RegistrationApproval, DisableFurtherRegistration, EnableCancelRegistrations, ShowRegistredUsersTo, ShowRegistredUsersRole, RegistrationCFtemplateID) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14)", values);
            }
        }

        // the payment settings (ArticleEvent's payment members) of an event whose registration is stored
        public static void UpdateEventPaymentData(ArticleEvent articleEvent)
        {
            // Only updates, so with no registration row nothing is written. FixedPrice is written
            // as invariant text, e.g. 12.5 becomes "12.5" in any culture, and AttendeesDiscount as
            // unformatted XML.
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_EventRegistration SET PaymentEnabled = @p1, PaymentByType = @p2, FixedPrice = @p3, AttendeesDiscount = @p4, DateRestrictionPayment = @p5 WHERE ArticleID = @p0",
                articleEvent.ArticleID, articleEvent.PaymentEnabled, (int)articleEvent.PaymentByType, articleEvent.FixedPrice.ToString(CultureInfo.InvariantCulture),
                articleEvent.AttendeesDiscount == null ? null : articleEvent.AttendeesDiscount.ToString(SaveOptions.DisableFormatting), articleEvent.DateRestrictionPayment);
        }

        public static void DeleteArticleEventRegistrationData(int articleId)
        {
            // Removes the registration row together with its payment columns.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventRegistration WHERE ArticleID = @p0", articleId);
        }

        // the users registered to the event (and its occurrences)
        public static void DeleteArticleEventRegistrationUserItems(int articleId)
        {
            // Runs before the registration row is removed in DeleteArticleEvent.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventRegistrationUsers WHERE ArticleID = @p0", articleId);
        }

        public static List<EventPaymentCost> GetEventPaymentCosts(int articleId)
        {
            var costs = new List<EventPaymentCost>();
            // Costs with equal Position keep Id order; Value is read with the invariant culture,
            // as it is written.
            foreach (DataRow row in DataAccess.ExecuteDataSet("SELECT Id, Name, Value, Position FROM LanraVexNews_EventPaymentCosts WHERE ArticleID = @p0 ORDER BY Position, Id", articleId).Tables[0].Rows)
            {
                costs.Add(new EventPaymentCost
                {
                    Id = Convert.ToInt32(row["Id"]),
                    Name = row["Name"].ToString(),
                    Value = Convert.ToDecimal(row["Value"], CultureInfo.InvariantCulture),
                    Position = Convert.ToByte(row["Position"])
                });
            }
            return costs;
        }

        // updates the article's cost of that Id, or adds it; returns its Id
        public static int InsertUpdateEventPaymentCost(int articleId, EventPaymentCost cost)
        {
            // Invariant text, so the stored value does not depend on the server's culture.
            string value = cost.Value.ToString(CultureInfo.InvariantCulture);
            // An Id of 0 or less skips the update. A positive Id that matches no cost of this
            // article updates nothing and also falls through to an insert. Example: Id 7 belonging
            // to another article leaves that row alone and adds a new one here.
            if (cost.Id > 0 && DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_EventPaymentCosts SET Name = @p2, Value = @p3, Position = @p4 WHERE Id = @p0 AND ArticleID = @p1", cost.Id, articleId, cost.Name, value, cost.Position) > 0)
            {
                return cost.Id;
            }
            // The insert and last_insert_rowid run in one command, so the new row's Id is
            // returned.
            return Convert.ToInt32(DataAccess.ExecuteScalar("INSERT INTO LanraVexNews_EventPaymentCosts (ArticleID, Name, Value, Position) VALUES (@p0, @p1, @p2, @p3); SELECT last_insert_rowid();", articleId, cost.Name, value, cost.Position));
        }

        public static void DeleteEventPaymentCosts(int costId, int articleId)
        {
            // Translations go first through a subquery limited to this article's cost, so a costId
            // of another article deletes nothing in either statement.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventPaymentCostsLocalization WHERE CostId IN (SELECT Id FROM LanraVexNews_EventPaymentCosts WHERE Id = @p0 AND ArticleID = @p1)", costId, articleId);
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventPaymentCosts WHERE Id = @p0 AND ArticleID = @p1", costId, articleId);
        }

        public static List<EventPaymentCostLocalization> GetEventPaymentCostLocalization(int articleId, string localeCode)
        {
            var localizations = new List<EventPaymentCostLocalization>();
            // Returns only translations in the given locale; costs without a name in that locale
            // are absent from the list.
            foreach (DataRow row in DataAccess.ExecuteDataSet("SELECT l.CostId, l.LocaleCode, l.Name FROM LanraVexNews_EventPaymentCostsLocalization l JOIN LanraVexNews_EventPaymentCosts c ON c.Id = l.CostId WHERE c.ArticleID = @p0 AND l.LocaleCode = @p1 ORDER BY c.Position, c.Id", articleId, localeCode).Tables[0].Rows)
            {
                localizations.Add(new EventPaymentCostLocalization
                {
                    CostId = Convert.ToInt32(row["CostId"]),
                    LocaleCode = row["LocaleCode"].ToString(),
                    Name = row["Name"].ToString()
                });
            }
            return localizations;
        }

        public static void InsertUpdateEventPaymentCostLocalization(EventPaymentCostLocalization localization)
        {
            // An existing row that conflicts on the table's key is replaced instead of duplicated.
            DataAccess.ExecuteNonQuery("INSERT OR REPLACE INTO LanraVexNews_EventPaymentCostsLocalization (CostId, LocaleCode, Name) VALUES (@p0, @p1, @p2)", localization.CostId, localization.LocaleCode, localization.Name);
        }

        /// <summary>
        /// Removes one cost's name in one locale; the cost itself stays.
        /// </summary>
        public static void DeleteEventPaymentCostsLocalization(int costId, string localeCode)
        {
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventPaymentCostsLocalization WHERE CostId = @p0 AND LocaleCode = @p1", costId, localeCode);
        }

        #endregion

        #region Post settings (invitations and reminders)

        public static bool PostSettingsExist(int articleId, bool recurring)
        {
            // Counts only the article's rows with the given Recurring value.
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_EventPostSettings WHERE ArticleID = @p0 AND Recurring = @p1", articleId, recurring)) > 0;
        }

        public static bool PortalPostSettingsExist(int portalId)
        {
            // True when the portal has at least one settings row to copy from.
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_PortalPostSettings WHERE PortalID = @p0", portalId)) > 0;
        }

        // gives the event a copy of the portal's invitation and reminder settings; postSetting null sends both, else PostSettings says which
        public static void AddPortalPostSettingsToEvent(int portalId, int articleId, bool recurring, byte? postSetting)
        {
            // Copies the portal's row. With no portal row the SELECT yields nothing and the event
            // gets no settings, which PortalPostSettingsExist lets a caller check first. An
            // existing event row is replaced. The parameters bind as @p0 portalId, @p1 articleId,
            // @p2 recurring, @p3 postSetting.
            DataAccess.ExecuteNonQuery("INSERT OR REPLACE INTO LanraVexNews_EventPostSettings (ArticleID, Recurring, PostSetting, InvitationSubject, InvitationBody, ReminderSubject, ReminderBody, ReminderDaysBefore) SELECT @p1, @p2, @p3, InvitationSubject, InvitationBody, ReminderSubject, ReminderBody, ReminderDaysBefore FROM LanraVexNews_PortalPostSettings WHERE PortalID = @p0",
                portalId, articleId, recurring, postSetting);
        }

        #endregion

        static bool? NullableBool(object value)
        {
            // Maps a database NULL to null and any other value through Convert.ToBoolean.
            return value == DBNull.Value ? (bool?)null : Convert.ToBoolean(value);
        }
    }
}
