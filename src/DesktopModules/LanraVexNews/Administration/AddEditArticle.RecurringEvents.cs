/*
 * Handles the recurring-event part of the article editor: it adds occurrences and changes their
 * date ranges, stores a summary and body per locale for one occurrence, saves a cost matrix for
 * it, and switches panels and validators on and off. Date edits read the date and time text boxes,
 * build local DateTime values, reject an end that is not after the start, convert both to UTC with
 * the portal settings and TimeZoneOffsetMinutes, write through EventsDataDB and then rebind
 * gvRecurringEvents from the database. Content edits need EditEventRecurringID to hold an
 * occurrence ID and a real locale to be picked in ddlRecurringEventsLocales. Closing the content
 * panel resets that ID, so saving and deleting content do nothing until another occurrence is
 * chosen. The module's TextEditorType decides which pair of controls holds the text: the te*
 * controls keep it as typed, while the tbx* text boxes are HTML-encoded and have new lines turned
 * into paragraphs on save, which is reversed on load.
 */
#region Using
#region System
using System;
using System.Data.SqlTypes;
#endregion
#region DotNetNuke
using DotNetNuke.Entities.Modules;
using static EvriRen.Modules.LanraVexNews.SettingsController;
using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using System.Web.UI;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexnews.FrameworkHelpers;
using EvriRen.Modules.LanraVexNews.Events;
using System.Web.UI.WebControls;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Localization;
using System.Web;
using DotNetNuke.Entities.Host;
using DotNetNuke.Services.Exceptions;
using Facebook;
using Newtonsoft.Json;
using DotNetNuke.Common;
using TweetSharp;
using System.Linq;
#endregion
#endregion
namespace EvriRen.Modules.LanraVexNews.Administration
{
    /// <summary>
    /// A admin class that is used to control the LanraVexNews Module
    /// </summary>
    public partial class AddEditArticle : AdminModuleBase
    {
        /// <summary>
        /// Stores the summary and body typed for the selected occurrence and locale, and returns
        /// true only when something was written. btnSaveAndCloseRecurringEventContent_Click relies
        /// on that result to decide whether to close the panel.
        /// </summary>
        private bool SaveRecurringEventContent()
        {
            // All three conditions must hold: the article is being edited, an occurrence has been
            // chosen (the ID is not Null.NullInteger), and the locale list is not on its
            // placeholder item. Otherwise nothing is saved and false is returned.
            if (IsArticleEditMode &&
                EditEventRecurringID != Null.NullInteger &&
                ddlRecurringEventsLocales.SelectedValue != PortalInitialCore.cDefaultValues.pListItemDefaultValue)
            {
                // The article ID, occurrence ID and locale code together identify the content row,
                // so InsertUpdateRecurringEventContent either creates it or replaces the existing
                // text for that locale.
                RecurringEventContent nRecurringEventContent = new RecurringEventContent();

                nRecurringEventContent.ArticleID = Article_EDITING.ArticleID;
                nRecurringEventContent.RecurringID = EditEventRecurringID;
                nRecurringEventContent.LocaleCode = ddlRecurringEventsLocales.SelectedValue;

                // With the Basic editor setting, the te* controls' text is stored unchanged.
                if (GetModuleSettings().TextEditorType == TextEditorType.Basic)
                {
                    nRecurringEventContent.Summary = teRecurringEventSummary.Text;
                    nRecurringEventContent.Article = teRecurringEventArticle.Text;
                }
                else
                {
                    // Plain text boxes are HTML-encoded first and only then have new lines
                    // replaced with paragraphs. Any markup added by ReplaceNewLineWithParagraph
                    // therefore survives, while anything the user typed is escaped. Loading undoes
                    // these steps in reverse order.
                    nRecurringEventContent.Summary = StringHelpers.ReplaceNewLineWithParagraph(HttpUtility.HtmlEncode(tbxRecurringEventSummary.Text));
                    nRecurringEventContent.Article = StringHelpers.ReplaceNewLineWithParagraph(HttpUtility.HtmlEncode(tbxRecurringEventArticle.Text));
                }

                // The row is written before the fields are cleared, so a failing call leaves the
                // user's text in place.
                EventsDataDB.InsertUpdateRecurringEventContent(nRecurringEventContent);
                if (GetModuleSettings().TextEditorType == TextEditorType.Basic)
                {
                    teRecurringEventSummary.Text = string.Empty;
                    teRecurringEventArticle.Text = string.Empty;
                }
                else
                {
                    tbxRecurringEventSummary.Text = string.Empty;
                    tbxRecurringEventArticle.Text = string.Empty;
                    // Recalculates the remaining-characters labels from the now empty boxes, so
                    // the counters match the cleared fields.
                    UpdateCountLabel(lblRecurringEventSummaryCountMaxChar, tbxRecurringEventSummary.Text, GetModuleSettings().TextEditorMaxChar);
                    UpdateCountLabel(lblRecurringEventArticleCountMaxChar, tbxRecurringEventArticle.Text, GetModuleSettings().TextEditorMaxChar);
                }
                lblAddEventContentInfo.Text = _("RecurringContentSaved.Text");
                // Calling the locale handler directly reloads the just-saved row for the current
                // locale. The fields therefore show what was stored (decoded again for text
                // boxes), together with the refreshed list of localized languages.
                ddlRecurringEventsLocales_SelectedIndexChanged(null, null);
                return true;
            }
            return false;
        }

        #region Recurring Events

        /// <summary>
        /// Leaves content editing and returns to the occurrence list. The guard means nothing
        /// changes unless the article is in edit mode.
        /// </summary>
        protected void btnCloseRecurringEventContent_Click(object sender, EventArgs e)
        {
            if (IsArticleEditMode)
            {
                btnShowAddRecuringEvent.Visible = true;

                // Resetting the occurrence ID makes the guards in SaveRecurringEventContent and
                // lbRecurringEventsDeleteContent_Click fail until a row is selected again.
                EditEventRecurringID = Null.NullInteger;
                pnlRecurringContentEdit.Visible = false;
                divEventRecurringOptionsPanel.Visible = true;
                
                gvRecurringEvents.Visible = true;
                // EditIndex -1 takes the grid out of row edit mode before it is rebound from the
                // database, so it shows the current stored occurrences.
                gvRecurringEvents.EditIndex = -1;
                gvRecurringEvents.DataSource = EventsDataDB.GetRecurringEventsByArticle(Article_EDITING.ArticleID);
                gvRecurringEvents.DataBind();
            }
        }

        /// <summary>
        /// Closes the content panel only when the save really happened. If a guard failed, the
        /// panel stays open with its fields.
        /// </summary>
        protected void btnSaveAndCloseRecurringEventContent_Click(object sender, EventArgs e)
        {
            if (SaveRecurringEventContent())
            {
                btnCloseRecurringEventContent_Click(null, null);
            }
        }

        /// <summary>
        /// Opens the date form in add mode: only the Save button is shown, so
        /// EditRecuringEventButtonsClick receives the "SaveRecuringEvent" command and inserts
        /// instead of updating. The list and options are hidden while the form is open.
        /// </summary>
        protected void btnShowAddRecuringEvent_Click(object sender, EventArgs e)
        {
            pnlAddRecurringEvent.Visible = true;
            tblRecurringDatesEdit.Visible = true;
            btnShowAddRecuringEvent.Visible = false;
            divEventRecurringOptionsPanel.Visible = false;
            gvRecurringEvents.Visible = false;
            btnSaveRecuringEvent.Visible = true;
            btnUpdateRecuringEvent.Visible = false;
        }

        /// <summary>
        /// Cancels the date form and shows the list and options again. The entered dates are not
        /// cleared.
        /// </summary>
        protected void btnCloseRecuringEvent_Click(object sender, EventArgs e)
        {
            pnlAddRecurringEvent.Visible = false;
            btnShowAddRecuringEvent.Visible = true;
            divEventRecurringOptionsPanel.Visible = true;
            gvRecurringEvents.Visible = true;
        }

        /// <summary>
        /// Shared click handler for the date-form buttons, dispatching on the button's CommandName.
        /// The sender must be a Button, because the cast throws otherwise. A command name that
        /// matches no case does nothing.
        /// </summary>
        protected void EditRecuringEventButtonsClick(object sender, EventArgs e)
        {
            if (IsArticleEditMode)
            {
                System.Web.UI.WebControls.Button thisButton = (System.Web.UI.WebControls.Button)sender;

                switch (thisButton.CommandName)
                {
                    case "SaveRecuringEvent":
                        InsertRecurringEvent();
                        break;

                    case "UpdateRecuringEvent":
                        UpdateRecurringEventDates();
                        break;

                    // Both commands save the occurrence's cost matrix from the hidden field for
                    // the occurrence in EditEventRecurringID.
                    case "SAVEANDCLOSE":
                    case "UpdatePaymentRecuringEvent":
                        {
                            // The matrix is checked first, with the label passed along. If the
                            // check fails, nothing is stored and the form stays open.
                            if (DateMatrixCostRestrictionIsCorrect(hfRecurringDateCostMatrix, lblSaveRecuringEventInfo))
                            {
                                // An empty hidden field stores null, which removes any existing
                                // payment restriction for that occurrence.
                                if (string.IsNullOrEmpty(hfRecurringDateCostMatrix.Value))
                                {
                                    EventsDataDB.UpdateRecurringEventDateRestrictionPayment(Article_EDITING.ArticleID, EditEventRecurringID, null);
                                }
                                else
                                {
                                    DateRestrictionPayment nDateRestrictionPayment = new DateRestrictionPayment(this.PortalSettings, this.UserInfo, GetNewsPortalConfig(), hfRecurringDateCostMatrix.Value, GetPaymentResourceFile());
                                    // The matrix is converted to its invariant form before it is
                                    // serialized, so the stored XML does not depend on the editing
                                    // user's culture.
                                    nDateRestrictionPayment.ConvertToInvariant();
                                    EventsDataDB.UpdateRecurringEventDateRestrictionPayment(Article_EDITING.ArticleID, EditEventRecurringID, DataContractHelper.Serialize<MatrixMembers>(nDateRestrictionPayment.MatrixMembers));
                                }

                                // The form is hidden only after a successful store, inside the
                                // validation branch. A rejected matrix keeps the form visible.
                                pnlAddRecurringEvent.Visible = false;
                                btnShowAddRecuringEvent.Visible = true;
                                divEventRecurringOptionsPanel.Visible = true;
                                gvRecurringEvents.Visible = true;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Changes the start and end of the occurrence in EditEventRecurringID, using the same date
        /// and time parsing as InsertRecurringEvent. It does nothing if no occurrence is selected
        /// or the article is not in edit mode.
        /// </summary>
        private void UpdateRecurringEventDates()
        {
            if (IsArticleEditMode && EditEventRecurringID != Null.NullInteger)
            {
                try
                {
                    DateTime nStartDate;

                    // The date must parse in the current culture and lie within SqlDateTime's
                    // range (1753-01-01 to 9999-12-31). Otherwise the database call would fail, so
                    // a message is shown and nothing is saved.
                    if (!(DateTime.TryParse(tbxRecurringEventStartDate.Text, out nStartDate) && nStartDate <= SqlDateTime.MaxValue && nStartDate >= SqlDateTime.MinValue))
                    {
                        lblSaveRecuringEventInfo.Text = _("RecurringEventStartDateWrongFormat.Text");
                        return;
                    }

                    DateTime nEndDate;

                    if (!(DateTime.TryParse(tbxRecurringEventEndDate.Text, out nEndDate) && nEndDate <= SqlDateTime.MaxValue && nEndDate >= SqlDateTime.MinValue))
                    {
                        lblSaveRecuringEventInfo.Text = _("RecurringEventEndDateWrongFormat.Text");
                        return;
                    }

                    // For an all-day event the hidden time boxes are filled with 00:00 and 23:59.
                    // The parser below then yields a range that covers the whole start and end
                    // days, and a single-day event still has end > start.
                    if (cbAllDayEvent.Checked)
                    {
                        tbxRecurringEventStartTime.Text = "00:00";
                        tbxRecurringEventEndTime.Text = "23:59";
                    }

                    DateTime nNewStartTime;
                    DateTime nNewEndTime;

                    #region Start Time

                    Int16 nStartHour = 0;
                    Int16 nStartMinute = 0;

                    // Splits on ':' and drops empty parts. "2:30 pm" gives ["2", "30 pm"]; "14"
                    // gives one part, so the time stays at 00:00.
                    string[] sTime = tbxRecurringEventStartTime.Text.Split(":".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (sTime.Length > 1) // Length 1 would be in case the user has written something that is not a valid time
                    {
                        // Removes am/pm and spaces from the minute part: "30 pm" becomes "30". A
                        // part that still fails Int16.TryParse leaves that value at 0.
                        sTime[1] = sTime[1].ToLower().Replace("am", "").Replace("pm", "").Replace(" ", "");

                        Int16.TryParse(sTime[0], out nStartHour);
                        Int16.TryParse(sTime[1], out nStartMinute);
                    }

                    // A time outside the clock range, such as "25:00", makes this constructor
                    // throw ArgumentOutOfRangeException. That is an ArgumentException, so the
                    // filtered catch shows the invalid date or time message.
                    nNewStartTime = new DateTime(nStartDate.Year, nStartDate.Month, nStartDate.Day, nStartHour, nStartMinute, 0);

                    // 12-hour conversion: "12:15 am" is built as 12:15 and moved back to 00:15 on
                    // the same day, and "2:30 pm" becomes 14:30. "12:30 pm" is left as 12:30
                    // because the pm branch skips hour 12.
                    if (tbxRecurringEventStartTime.Text.ToLower().Contains("am") && nStartHour == 12)
                    {
                        nNewStartTime = nNewStartTime.AddHours(-12);
                    }
                    else if (tbxRecurringEventStartTime.Text.ToLower().Contains("pm") && nStartHour != 12)
                    {
                        nNewStartTime = nNewStartTime.AddHours(12);
                    }

                    #endregion Start Time

                    #region End Time

                    // The same two variables are reused for the end time, so they are reset to 0
                    // first. A value that fails to parse must not carry over the start time's hour
                    // or minute.
                    nStartHour = nStartMinute = 0;

                    sTime = tbxRecurringEventEndTime.Text.Split(":".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (sTime.Length > 1) // Length 1 would be in case the user has written something that is not a valid time
                    {
                        sTime[1] = sTime[1].ToLower().Replace("am", "").Replace("pm", "").Replace(" ", "");

                        Int16.TryParse(sTime[0], out nStartHour);
                        Int16.TryParse(sTime[1], out nStartMinute);
                    }

                    nNewEndTime = new DateTime(nEndDate.Year, nEndDate.Month, nEndDate.Day, nStartHour, nStartMinute, 0);

                    if (tbxRecurringEventEndTime.Text.ToLower().Contains("am") && nStartHour == 12)
                    {
                        nNewEndTime = nNewEndTime.AddHours(-12);
                    }
                    else if (tbxRecurringEventEndTime.Text.ToLower().Contains("pm") && nStartHour != 12)
                    {
                        nNewEndTime = nNewEndTime.AddHours(12);
                    }

                    #endregion End Time

                    // The order is checked on local times, before conversion. Both values go
                    // through the same conversion, so an end equal to or earlier than the start
                    // (for example the same date and time) is rejected here.
                    if (nNewEndTime <= nNewStartTime)
                    {
                        lblSaveRecuringEventInfo.Text = _("RecurringEventEndDateLowerThanStartDate.Text");
                        return;
                    }

                    // Times are stored in UTC, converted from the editor's local time using the
                    // portal settings and TimeZoneOffsetMinutes.
                    nNewStartTime = DateTimeHelper.ConvertDateTimeToUTC(nNewStartTime, this.PortalSettings, TimeZoneOffsetMinutes);
                    nNewEndTime = DateTimeHelper.ConvertDateTimeToUTC(nNewEndTime, this.PortalSettings, TimeZoneOffsetMinutes);

                    EventsDataDB.UpdateRecurringEvent(Article_EDITING.ArticleID, EditEventRecurringID, nNewStartTime, nNewEndTime);

                    // Rebinding from the database shows the changed occurrence in its stored form.
                    gvRecurringEvents.DataSource = EventsDataDB.GetRecurringEventsByArticle(Article_EDITING.ArticleID);
                    gvRecurringEvents.DataBind();

                    // The form fields are cleared only after a successful update. On validation
                    // failure they keep the user's input for correction.
                    tbxRecurringEventStartDate.Text = string.Empty;
                    tbxRecurringEventEndDate.Text = string.Empty;
                    tbxRecurringEventStartTime.Text = string.Empty;
                    tbxRecurringEventEndTime.Text = string.Empty;

                    pnlAddRecurringEvent.Visible = false;
                    btnShowAddRecuringEvent.Visible = true;
                    divEventRecurringOptionsPanel.Visible = true;
                    gvRecurringEvents.Visible = true;
                }
                catch (Exception ex) when (ex is ArgumentException || ex is SqlTypeException)
                {
                    lblSaveRecuringEventInfo.Text = _("ErrorInvalidDateOrTime.Text");
                }
                catch (Exception ex)
                {
                    // Unexpected errors are logged under the method name, and the user sees a
                    // generic message.
                    LogError(ex, "UpdateRecurringEventDates");
                    lblSaveRecuringEventInfo.Text = _("Article_SomeError");
                }
            }
        }

        /// <summary>
        /// Adds a new occurrence for the article. Unlike the update, this requires the Events
        /// permission and the article to be marked as an event. It does not need
        /// EditEventRecurringID.
        /// </summary>
        private void InsertRecurringEvent()
        {
            if (IsArticleEditMode && GetPermissions().Events && cbIsArticleEvent.Checked)
            {
                try
                {
                    DateTime nStartDate;

                    // Same date check as the update: the text must parse and fit SqlDateTime's
                    // range.
                    if (!(DateTime.TryParse(tbxRecurringEventStartDate.Text, out nStartDate) && nStartDate <= SqlDateTime.MaxValue && nStartDate >= SqlDateTime.MinValue))
                    {
                        lblSaveRecuringEventInfo.Text = _("RecurringEventStartDateWrongFormat.Text");
                        return;
                    }

                    DateTime nEndDate;

                    if (!(DateTime.TryParse(tbxRecurringEventEndDate.Text, out nEndDate) && nEndDate <= SqlDateTime.MaxValue && nEndDate >= SqlDateTime.MinValue))
                    {
                        lblSaveRecuringEventInfo.Text = _("RecurringEventEndDateWrongFormat.Text");
                        return;
                    }

                    // The all-day fill happens before parsing, so the time boxes hidden by
                    // cbAllDayEvent_CheckedChanged still yield 00:00 to 23:59.
                    if (cbAllDayEvent.Checked)
                    {
                        tbxRecurringEventStartTime.Text = "00:00";
                        tbxRecurringEventEndTime.Text = "23:59";
                    }

                    DateTime nNewStartTime;
                    DateTime nNewEndTime;

                    #region Start Time

                    Int16 nStartHour = 0;
                    Int16 nStartMinute = 0;

                    // Parses "h:mm" with an optional am/pm suffix. For example, "9:05 am" gives
                    // hour 9 and minute 5, and a value without ':' stays at 00:00.
                    string[] sTime = tbxRecurringEventStartTime.Text.Split(":".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (sTime.Length > 1) // Length 1 would be in case the user has written something that is not a valid time
                    {
                        sTime[1] = sTime[1].ToLower().Replace("am", "").Replace("pm", "").Replace(" ", "");

                        Int16.TryParse(sTime[0], out nStartHour);
                        Int16.TryParse(sTime[1], out nStartMinute);
                    }

                    nNewStartTime = new DateTime(nStartDate.Year, nStartDate.Month, nStartDate.Day, nStartHour, nStartMinute, 0);

                    // 12-hour adjustment: 12 am becomes hour 0, and any pm hour other than 12
                    // gains 12 hours, so "7:45 pm" becomes 19:45.
                    if (tbxRecurringEventStartTime.Text.ToLower().Contains("am") && nStartHour == 12)
                    {
                        nNewStartTime = nNewStartTime.AddHours(-12);
                    }
                    else if (tbxRecurringEventStartTime.Text.ToLower().Contains("pm") && nStartHour != 12)
                    {
                        nNewStartTime = nNewStartTime.AddHours(12);
                    }

                    #endregion Start Time

                    #region End Time

                    // Resets the shared hour and minute variables before the end time is parsed.
                    nStartHour = nStartMinute = 0;

                    sTime = tbxRecurringEventEndTime.Text.Split(":".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (sTime.Length > 1) // Length 1 would be in case the user has written something that is not a valid time
                    {
                        sTime[1] = sTime[1].ToLower().Replace("am", "").Replace("pm", "").Replace(" ", "");

                        Int16.TryParse(sTime[0], out nStartHour);
                        Int16.TryParse(sTime[1], out nStartMinute);
                    }

                    // The end time's date comes from the end date box, so an occurrence can span
                    // several days.
                    nNewEndTime = new DateTime(nEndDate.Year, nEndDate.Month, nEndDate.Day, nStartHour, nStartMinute, 0);

                    if (tbxRecurringEventEndTime.Text.ToLower().Contains("am") && nStartHour == 12)
                    {
                        nNewEndTime = nNewEndTime.AddHours(-12);
                    }
                    else if (tbxRecurringEventEndTime.Text.ToLower().Contains("pm") && nStartHour != 12)
                    {
                        nNewEndTime = nNewEndTime.AddHours(12);
                    }

                    #endregion End Time

                    // Rejects a range whose end is not strictly after its start before anything is
                    // written.
                    if (nNewEndTime <= nNewStartTime)
                    {
                        lblSaveRecuringEventInfo.Text = _("RecurringEventEndDateLowerThanStartDate.Text");
                        return;
                    }

                    // Converts to UTC just before storing, as in the update.
                    nNewStartTime = DateTimeHelper.ConvertDateTimeToUTC(nNewStartTime, this.PortalSettings, TimeZoneOffsetMinutes);
                    nNewEndTime = DateTimeHelper.ConvertDateTimeToUTC(nNewEndTime, this.PortalSettings, TimeZoneOffsetMinutes);

                    // Inserts a new occurrence row for the article. The grid is rebound straight
                    // after so it includes the new row.
                    EventsDataDB.InsertToRecurringEvents(Article_EDITING.ArticleID, nNewStartTime, nNewEndTime);

                    gvRecurringEvents.DataSource = EventsDataDB.GetRecurringEventsByArticle(Article_EDITING.ArticleID);
                    gvRecurringEvents.DataBind();

                    // Unlike the update, the input boxes are not cleared here, so reopening the
                    // form shows the last values entered.
                    lblSaveRecuringEventInfo.Text = _("RecurringEventSavedSuccessfully.Text");

                    pnlAddRecurringEvent.Visible = false;
                    btnShowAddRecuringEvent.Visible = true;
                    divEventRecurringOptionsPanel.Visible = true;
                    gvRecurringEvents.Visible = true;
                }
                catch (Exception ex) when (ex is ArgumentException || ex is SqlTypeException)
                {
                    lblSaveRecuringEventInfo.Text = _("ErrorInvalidDateOrTime.Text");
                }
                catch (Exception ex)
                {
                    // Any other failure is logged under this method's name before the generic
                    // message is shown.
                    LogError(ex, "InsertRecurringEvent");
                    lblSaveRecuringEventInfo.Text = _("Article_SomeError");
                }
            }
        }

        /// <summary>
        /// Copies the main article's summary and content into the recurring-content fields so they
        /// can be edited for this occurrence. Nothing is stored until the content is saved.
        /// </summary>
        protected void lbRecurringEventsCopyContent_Click(object sender, EventArgs e)
        {
            if (GetModuleSettings().TextEditorType == TextEditorType.Basic)
            {
                teRecurringEventSummary.Text = txtSummary.Text;
                teRecurringEventArticle.Text = txtContent.Text;
            }
            else
            {
                tbxRecurringEventSummary.Text = tbxSummary.Text;
                tbxRecurringEventArticle.Text = tbxContent.Text;
                // The two counters use different limits: TextEditorMaxChar for the summary and
                // TextEditorArticleMaxChar for the article body.
                UpdateCountLabel(lblRecurringEventSummaryCountMaxChar, tbxRecurringEventSummary.Text, GetModuleSettings().TextEditorMaxChar);
                UpdateCountLabel(lblRecurringEventArticleCountMaxChar, tbxRecurringEventArticle.Text, GetModuleSettings().TextEditorArticleMaxChar);
            }
        }

        /// <summary>
        /// Deletes the stored content for the selected occurrence and locale, using the same three
        /// guards as SaveRecurringEventContent.
        /// </summary>
        protected void lbRecurringEventsDeleteContent_Click(object sender, EventArgs e)
        {
            if (IsArticleEditMode &&
                EditEventRecurringID != Null.NullInteger &&
                ddlRecurringEventsLocales.SelectedValue != PortalInitialCore.cDefaultValues.pListItemDefaultValue)
            {
                // Only the row for this one locale is removed. Other locales of the same
                // occurrence stay stored.
                EventsDataDB.DeleteRecurringEventContent(Article_EDITING.ArticleID, EditEventRecurringID, ddlRecurringEventsLocales.SelectedValue);

                if (GetModuleSettings().TextEditorType == TextEditorType.Basic)
                {
                    teRecurringEventSummary.Text = string.Empty;
                    teRecurringEventArticle.Text = string.Empty;
                }
                else
                {
                    tbxRecurringEventSummary.Text = string.Empty;
                    tbxRecurringEventArticle.Text = string.Empty;
                    UpdateCountLabel(lblRecurringEventSummaryCountMaxChar, tbxRecurringEventSummary.Text, GetModuleSettings().TextEditorMaxChar);
                    UpdateCountLabel(lblRecurringEventArticleCountMaxChar, tbxRecurringEventArticle.Text, GetModuleSettings().TextEditorArticleMaxChar);
                }
                // Unlike the save, the locale handler is not called again, so the
                // localized-languages label keeps its previous text.
                lblAddEventContentInfo.Text = _("RecurringContentDeleted.Text");
            }
        }

        /// <summary>
        /// Loads the stored text for the chosen locale into the fields. It also runs after each
        /// save to show the stored result.
        /// </summary>
        protected void ddlRecurringEventsLocales_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region "Reset Fields"
            // Fields are cleared first so that a locale with no stored row shows empty fields
            // instead of the previous locale's text.
            if (GetModuleSettings().TextEditorType == TextEditorType.Basic)
            {
                teRecurringEventSummary.Text = string.Empty;
                teRecurringEventArticle.Text = string.Empty;
            }
            else
            {
                tbxRecurringEventSummary.Text = string.Empty;
                tbxRecurringEventArticle.Text = string.Empty;
                UpdateCountLabel(lblRecurringEventSummaryCountMaxChar, tbxRecurringEventSummary.Text, GetModuleSettings().TextEditorMaxChar);
                UpdateCountLabel(lblRecurringEventArticleCountMaxChar, tbxRecurringEventArticle.Text, GetModuleSettings().TextEditorArticleMaxChar);
            }
            #endregion "Reset Fields"

            // This only checks that the value is not empty. With the placeholder item selected,
            // the lookup runs with that value, and when it returns null the fields simply stay
            // empty.
            if (IsArticleEditMode && !string.IsNullOrEmpty(ddlRecurringEventsLocales.SelectedValue))
            {
                RecurringEventContent nRecurringEventContent = EventsDataDB.GetRecurringEventContent(Article_EDITING.ArticleID,
                                                                EditEventRecurringID,
                                                                ddlRecurringEventsLocales.SelectedValue);

                if (nRecurringEventContent != null)
                {
                    if (GetModuleSettings().TextEditorType == TextEditorType.Basic)
                    {
                        teRecurringEventSummary.Text = nRecurringEventContent.Summary;
                        teRecurringEventArticle.Text = nRecurringEventContent.Article;
                    }
                    else
                    {
                        // Reverses the save order: paragraphs are turned back into new lines
                        // first, and then entities are decoded, so the text box shows the plain
                        // text that was typed.
                        tbxRecurringEventSummary.Text = HttpUtility.HtmlDecode(StringHelpers.ReplaceParagraphWithNewLine(nRecurringEventContent.Summary));
                        tbxRecurringEventArticle.Text = HttpUtility.HtmlDecode(StringHelpers.ReplaceParagraphWithNewLine(nRecurringEventContent.Article));
                        UpdateCountLabel(lblRecurringEventSummaryCountMaxChar, tbxRecurringEventSummary.Text, GetModuleSettings().TextEditorMaxChar);
                        UpdateCountLabel(lblRecurringEventArticleCountMaxChar, tbxRecurringEventArticle.Text, GetModuleSettings().TextEditorArticleMaxChar);
                    }

                    // Shows the locale list that the content row reports for this occurrence. It
                    // is only updated when a row exists.
                    lblRecurringContentLocalizationLocalizedLanguagesList.Text = nRecurringEventContent.ListOfLocaleCode;
                }
            }
        }

        protected void gvRecurringEvents_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            
        }

        /// <summary>
        /// Shows the options panel for the chosen recurrence type and hides the other three. The
        /// selected value is converted to a byte and cast to EventRecurringType. A value that
        /// matches none of the four cases leaves every panel hidden, and non-numeric text makes
        /// Convert.ToByte throw.
        /// </summary>
        protected void rblRecurringEventType_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlDailyRecurringEvent.Visible = false;
            pnlWeeklyRecurringEvent.Visible = false;
            pnlMonthlyRecurringEvent.Visible = false;
            pnlYearlyRecurringEvent.Visible = false;

            switch ((EventRecurringType)Convert.ToByte(rblRecurringEventType.SelectedValue))
            {
                case EventRecurringType.Daily:
                    pnlDailyRecurringEvent.Visible = true;
                    break;

                case EventRecurringType.Weekly:
                    pnlWeeklyRecurringEvent.Visible = true;
                    break;

                case EventRecurringType.Monthly:
                    pnlMonthlyRecurringEvent.Visible = true;
                    break;

                case EventRecurringType.Yearly:
                    pnlYearlyRecurringEvent.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// "0" shows the repeated-on panel. Any other value, including an empty selection, shows
        /// the repeated-on-day panel, so exactly one of the two is visible.
        /// </summary>
        protected void rblMonthlyRecurringEventType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblMonthlyRecurringEventType.SelectedValue == "0")
            {
                pnlRepeatedOn.Visible = true;
                pnlRepeatedOnDay.Visible = false;
            }
            else
            {
                pnlRepeatedOnDay.Visible = true;
                pnlRepeatedOn.Visible = false;
            }
        }

        /// <summary>
        /// "0" shows the simple yearly panel, and any other value shows the complex one. The two
        /// panels are never visible together.
        /// </summary>
        protected void rblYearlyRecurringEventType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblYearlyRecurringEventType.SelectedValue == "0")
            {
                pnlYearlyRecurringEventSimple.Visible = true;
                pnlYearlyRecurringEventComplex.Visible = false;
            }
            else
            {
                pnlYearlyRecurringEventComplex.Visible = true;
                pnlYearlyRecurringEventSimple.Visible = false;
            }
        }

        /// <summary>
        /// Both end-condition panels are hidden first. "1" then shows the occurrence count and "2"
        /// shows the end date, while any other value leaves both hidden.
        /// </summary>
        protected void rblRecurringEndType_SelectedIndexChanged(object sender, EventArgs e)
        {
            pnlRecurringEndsAfterOcurrences.Visible = false;
            pnlRecurringEndByDate.Visible = false;

            if (rblRecurringEndType.SelectedValue == "1")
            {
                pnlRecurringEndsAfterOcurrences.Visible = true;
            }
            else if (rblRecurringEndType.SelectedValue == "2")
            {
                pnlRecurringEndByDate.Visible = true;
            }
        }

        /// <summary>
        /// Switches the time inputs of both the single event and the recurring form together. The
        /// validators are disabled along with the hidden boxes so that the empty time fields do not
        /// block page validation. The recurring date methods then supply 00:00 and 23:59
        /// themselves.
        /// </summary>
        protected void cbAllDayEvent_CheckedChanged(object sender, EventArgs e)
        {
            if (cbAllDayEvent.Checked)
            {
                tbEventStartTime.Visible = false;
                tbEventEndTime.Visible = false;
                tbEventStartTimeIcon.Visible = false;
                tbEventEndTimeIcon.Visible = false;
                revEventStartTime.Enabled = false;
                revEventEndTIme.Enabled = false;
                rfvEventStartTime.Enabled = false;
                rfvEventEnd.Enabled = false;
                
                // Only the recurring time boxes are hidden here, not icons, and both their format
                // and required-field validators are disabled.
                tbxRecurringEventStartTime.Visible = false;
                revRecurringEventStartTime.Enabled = false;
                rfvRecurringEventStartTime.Enabled = false;
                tbxRecurringEventEndTime.Visible = false;
                revRecurringEventEndTime.Enabled = false;
                rfvRecurringEventEndTime.Enabled = false;
            }
            else
            {
                // Unchecking restores all the time boxes and turns their validators back on, so
                // times are again required and must match their formats.
                tbEventStartTime.Visible = true;
                tbEventEndTime.Visible = true;
                tbEventStartTimeIcon.Visible = true;
                tbEventEndTimeIcon.Visible = true;
                revEventStartTime.Enabled = true;
                revEventEndTIme.Enabled = true;
                rfvEventStartTime.Enabled = true;
                rfvEventEnd.Enabled = true;
                
                // Any 00:00 and 23:59 values written by an earlier all-day save remain in the
                // recurring boxes once they are shown again.
                tbxRecurringEventStartTime.Visible = true;
                revRecurringEventStartTime.Enabled = true;
                rfvRecurringEventStartTime.Enabled = true;
                tbxRecurringEventEndTime.Visible = true;
                revRecurringEventEndTime.Enabled = true;
                rfvRecurringEventEndTime.Enabled = true;
            }
        }

        #endregion Recurring Events
    }
}
