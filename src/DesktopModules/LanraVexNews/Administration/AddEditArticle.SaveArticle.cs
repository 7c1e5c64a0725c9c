/*
 * Checks the add-article form and, when every check passes, turns the controls into a new Article,
 * inserts it and then attaches the data that needs its ID. SaveArticle records failures in labels
 * and flags, and returns null if any check fails. The checks cover categories, tags, event dates,
 * publish and expire dates, the map token, custom fields and contact email. After
 * NewsDataDB.InsertUpdateArticle gives an ID above zero, it writes workflow state, categories,
 * images, galleries, the event, the author count, permissions, custom fields, the map, documents,
 * links, tags, social security, social posts, notifications and a forum topic. IsInsideFolder
 * limits the temp-document delete.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Common.Lists;
using DotNetNuke.Services;
using DotNetNuke.Entities;
using DotNetNuke.Framework;
using DotNetNuke.Security;
using DotNetNuke.Security.Roles;
using DotNetNuke.UI.Utilities;
using DotNetNuke.Common.Utilities;
using System.Collections.Generic;
using System.Data.SqlTypes;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexnews.Library;
using static EvriRen.Modules.LanraVexNews.SettingsController;
using EvriRen.Modules.LanraVexNews.Common.Settings;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using EvriRen.Modules.LanraVexNews.Authors;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.Documents;
using EvriRen.Modules.LanraVexNews.ApiIntegration;
using System.IO;
using System.Text;
using DotNetNuke.Services.Tokens;
using EvriRen.Modules.LanraVexNews.Workflows;
using EvriRen.Modules.LanraVexNews.Notifications;
using EvriRen.Modules.LanraVexNews.Events;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : EvriRen.Modules.LanraVexnews.Library.AdminModuleBase
    {
        /// <summary>
        /// Returns null when any check fails or the insert gives no ID, and the page labels then
        /// carry the reason. Once the insert succeeds, it returns an AddContext holding the article
        /// with its new ArticleID, even if some follow-up steps fail, because those only log
        /// through LogError. Order matters: the insert's ID, the categoryIds list filled by the
        /// category step and CurrentWorkflowState set by the workflow step are each read by later
        /// steps.
        /// </summary>
        private AddContext SaveArticle()
        {
            // Stays null on every early return below. It is assigned only right after a successful
            // insert, so a null result means the article row was not reported as saved.
            AddContext result = null;

            // Catches any exception thrown by the checks or while building the article and logs it
            // with the method name. The result is then returned as it stands, which is null unless
            // the failure came after the insert.
            try
            {
                // A save needs at least one checked node in the category tree. With none, the
                // category error label and main message are shown and nothing else is checked.
                if (this.tvCatAndSubCat.CheckedNodes.Count == 0)
                {
                    lblCategorySelectError.Visible = true;
                    lblMainEditMessage.Text = lblCategorySelectError.Text = _("Category not selected!");
                    lblMainEditMessage.CssClass = "EDNNNormalRed";
                    return result;
                }

                // CategoryLimit is a nullable count, and with no value there is no limit. With a
                // limit of 3 and four checked nodes, 4 > 3 holds, so the message names 3 and the
                // method returns null before any date is examined.
                if (this.GetPermissions().CategoryLimit != null && this.tvCatAndSubCat.CheckedNodes.Count > this.GetPermissions().CategoryLimit && this.GetPermissions().CategoryLimit.HasValue)
                {
                    lblCategorySelectError.Visible = true;
                    lblMainEditMessage.Text = lblCategorySelectError.Text = String.Format(_("You can select maximum {0} categories."), this.GetPermissions().CategoryLimit);
                    lblMainEditMessage.CssClass = "EDNNNormalRed";
                    return result;
                }

                // Tag counting runs only when the user may add tags, a TagLimit is set and the tag
                // box is not empty.
                if (this.GetPermissions().Tags && this.GetPermissions().TagLimit != null && !String.IsNullOrEmpty(this.tbTags.Text))
                {
                    // Counts comma-separated pieces with empty entries removed, but before
                    // trimming or removing duplicates. With a limit of 2, "news, sport, news"
                    // gives three pieces and is rejected, although the tag step near the end would
                    // store only two distinct names. "a,,b" gives two pieces and passes. A piece
                    // made only of spaces still counts here.
                    var tagArr = this.tbTags.Text.Trim().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (tagArr.Length > this.GetPermissions().TagLimit && this.GetPermissions().TagLimit != null)
                    {
                        lblMainEditMessage.Text = String.Format(_("Maximum {0} tags are allowed."), this.GetPermissions().TagLimit);
                        lblMainEditMessage.CssClass = "EDNNNormalRed";
                        return result;
                    }
                }

                // Event date problems do not return at once. They clear this flag and show their
                // own labels, so start and end errors can appear together after one post. The flag
                // is tested again before the article is built.
                var EventDatesOk = true;
                // Filled only when the combined start is strictly before the combined end. The
                // event save step reads its start and end from here.
                EventDateRange eventDateRange = new EventDateRange();

                if (this.GetPermissions().Events && this.cbIsArticleEvent.Checked)
                {
                    // Any exception inside lands in the catch below, for example Convert.ToByte on
                    // a non-numeric recurring type. It then shows one general date message instead
                    // of the specific labels.
                    try
                    {
                        DateTime startDateTemp;
                        // A date must parse with the current culture and fall within SqlDateTime's
                        // range, 1 January 1753 to 31 December 9999, the range of a SQL datetime
                        // column. A start in the year 1700 fails here and shows only the start
                        // date label.
                        if (DateTime.TryParse(tbEventStartDate.Text, out startDateTemp) && startDateTemp <= SqlDateTime.MaxValue && startDateTemp >= SqlDateTime.MinValue)
                        {
                            //  we have date - it's fine
                        }
                        else
                        {
                            EventDatesOk = false;
                            lblEvStartDateError.Visible = true;
                        }

                        // The end date is checked the same way even when the start failed, so both
                        // labels can be visible at once.
                        DateTime endDateTemp;
                        if (DateTime.TryParse(tbEventEndDate.Text, out endDateTemp) && endDateTemp <= SqlDateTime.MaxValue && endDateTemp >= SqlDateTime.MinValue)
                        {
                            //  we have date - it's fine
                        }
                        else
                        {
                            EventDatesOk = false;
                            lblEvEndDateError.Visible = true;
                        }

                        // Times are combined and the range compared only when both dates parsed.
                        // Otherwise the labels already set are the whole report.
                        if (EventDatesOk)
                        {
                            // An all-day event runs from 00:00 on the start day to 23:59 on the
                            // end day, ignoring the time boxes. A single-day event with start and
                            // end on 5 May therefore becomes 00:00 to 23:59 and passes the
                            // equality check below.
                            if (cbAllDayEvent.Checked)
                            {
                                startDateTemp = new DateTime(startDateTemp.Year, startDateTemp.Month, startDateTemp.Day, 0, 0, 0);
                                endDateTemp = new DateTime(endDateTemp.Year, endDateTemp.Month, endDateTemp.Day, 23, 59, 0);
                            }
                            else
                            {
                                // CheckAndAddTime works on the date through ref and reports
                                // success. A bad time text ends the save at once with the main
                                // message, unlike a bad date, which only clears EventDatesOk.
                                if (!DateTimeHelper.CheckAndAddTime(ref startDateTemp, tbEventStartTime.Text)) //  try to parse date
                                {
                                    lblMainEditMessage.Text = _("Incorrect Start time.");
                                    lblMainEditMessage.CssClass = "EDNNNormalRed";
                                    return result;
                                }

                                if (!DateTimeHelper.CheckAndAddTime(ref endDateTemp, tbEventEndTime.Text)) //  try to parse date
                                {
                                    lblMainEditMessage.Text = _("Incorrect End time");
                                    lblMainEditMessage.CssClass = "EDNNNormalRed";
                                    return result;
                                }
                            }

                            // Equal instants are rejected separately from a reversed range, each
                            // with its own text in the shared event date label. With start and end
                            // both at 10 May 14:00 and all-day unticked, the equality message is
                            // shown.
                            if (endDateTemp == startDateTemp)
                            {
                                EventDatesOk = false;
                                lblEventDateError.Visible = true;
                                lblEventDateError.Text = _("Event End Date cannot be equal to Start Date");
                            }
                            else if (endDateTemp < startDateTemp)
                            {
                                EventDatesOk = false;
                                lblEventDateError.Visible = true;
                                var endDateError = _("Event End Date must be greater than or equal to Start Date");
                                // If the text lookup returns an empty string, a fixed English
                                // sentence is shown so the label is not blank.
                                if (String.IsNullOrEmpty(endDateError))
                                    lblEventDateError.Text = "Event End Date must be greater than or Start Date";
                                else
                                    lblEventDateError.Text = endDateError;
                            }
                            else
                            {
                                // Only a valid range reaches eventDateRange. On either error above
                                // it keeps its initial values, and EventDatesOk stops the save.
                                eventDateRange.EventStartDate = startDateTemp;
                                eventDateRange.EventEndDate = endDateTemp;
                            }

                            // Recurrence rules are checked after the range and can replace the
                            // label text set there, since both write lblEventDateError.Text.
                            if (cbRecurringEvent.Checked)
                            {
                                // The selected recurrence type is compared as a byte with the
                                // weekly enum value. A weekly repetition with no day ticked, where
                                // SelectedIndex is -1, fails.
                                if (Convert.ToByte(rblRecurringEventType.SelectedValue) == (byte)(EventRecurringType.weekly) && cblWeeklyRecurringEvent.SelectedIndex == -1) //  - from weekly type, choose at least 1 day
                                {
                                    EventDatesOk = false;
                                    lblEventDateError.Visible = true;
                                    lblEventDateError.Text = _("You have to choose at least one day for weekly event repetition.");
                                }
                                // "2" is the end-by-date option, matching the TillDate case when
                                // the event is saved. The end-by date must parse, lie in
                                // SqlDateTime's range and be later than the combined start
                                // instant. With a start of 10 May 09:00, an end-by text for 10 May
                                // parses as midnight, which is earlier, so the save is refused.
                                if (rblRecurringEndType.SelectedValue == "2") //  - recurring event until true
                                {
                                    DateTime recurringEndByDate = new DateTime();
                                    if (!DateTime.TryParse(tbxRecurringEndByDate.Text, out recurringEndByDate) || !(recurringEndByDate <= SqlDateTime.MaxValue && recurringEndByDate >= SqlDateTime.MinValue) || (recurringEndByDate <= startDateTemp))
                                    {
                                        EventDatesOk = false;
                                        lblEventDateError.Visible = true;
                                        lblEventDateError.Text = _("Recurring end date has to be after event start date. Date format should be 'dd.mm.yyyy'.");
                                    }
                                }
                            }
                        }

                    }
                    catch
                    {
                        // An exception anywhere in the event checks counts as a date failure and
                        // overwrites the label with the general format message.
                        EventDatesOk = false;
                        lblEventDateError.Visible = true;
                        lblEventDateError.Text = _("Incorrect event start or end date or time. Date format should be 'dd.mm.yyyy'.");
                    }
                }

                // Works like EventDatesOk for the publish and expire dates: problems clear it and
                // show labels, while bad time texts still return at once.
                var publishExpireDatesOk = true;
                // The starting publish date is the current instant converted into the portal's
                // TimeZoneInfo, with Kind set to Unspecified. The expiry default is 1000 years
                // later. On the settings path, both stay in force when a switch below throws.
                DateTime publishDate = DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, PortalSettings.TimeZone), DateTimeKind.Unspecified);
                DateTime expireDate = publishDate.AddYears(1000);
                // With the PublishExpire permission, the user's publish and expire boxes are read.
                // Without it, module settings decide both dates in the else branch.
                if (this.GetPermissions().PublishExpire)
                {
                    // On failure, TryParse overwrites publishDate with DateTime.MinValue, so the
                    // earlier default is gone from here on in this branch. A date that parses but
                    // lies outside SqlDateTime's range also falls to the else branch.
                    if (DateTime.TryParse(tbPublishDate.Text, out publishDate) && publishDate <= SqlDateTime.MaxValue && publishDate >= SqlDateTime.MinValue)
                    {
                        if (!DateTimeHelper.CheckAndAddTime(ref publishDate, tbPublishTime.Text)) //  try to parse date
                        {
                            lblMainEditMessage.Text = _("Incorrect Publish time.");
                            lblMainEditMessage.CssClass = "EDNNNormalRed";
                            return result;
                        }
                    }
                    else
                    {
                        try
                        {
                            // Second attempt with the dateFormat pattern; a null provider means
                            // the current culture's format info. If this throws, publishDate keeps
                            // the MinValue left by TryParse.
                            publishDate = DateTime.ParseExact(tbPublishDate.Text, dateFormat, null);
                        }
                        catch
                        {
                            publishExpireDatesOk = false;
                            lblPubDateError.Visible = true;
                        }

                        // Re-checks the range after the fallback. When ParseExact threw,
                        // publishDate is still in year 1, below 1753, so the else below runs and
                        // sets the same flag and label again. A date in the year 1500 that parsed
                        // either way also ends there.
                        if (publishDate <= SqlDateTime.MaxValue && publishDate >= SqlDateTime.MinValue)
                        {
                            if (!DateTimeHelper.CheckAndAddTime(ref publishDate, tbPublishTime.Text)) //  try to parse date
                            {
                                lblMainEditMessage.Text = _("Incorrect Publish time.");
                                lblMainEditMessage.CssClass = "EDNNNormalRed";
                                return result;
                            }
                        }
                        else //  date on the right position but cannot be parsed
                        {
                            publishExpireDatesOk = false;
                            lblPubDateError.Visible = true;
                        }
                    }

                    // ExpireDateLimit, in minutes, overrides any expiry the user typed, and the
                    // result is written back into the expire boxes so the form shows it. A limit
                    // of 1440 with a publish date of 10 May 08:00 gives an expiry of 11 May 08:00.
                    if (this.GetPermissions().ExpireDateLimit.HasValue)
                    {
                        expireDate = publishDate.Add(TimeSpan.FromMinutes(this.GetPermissions().ExpireDateLimit.Value));
                        // Only the date part goes into the date box, formatted with dateFormat.
                        // The time goes into the separate time box.
                        tbExpireDate.Text = expireDate.Date.ToString(dateFormat);
                        tbExpireTime.Text = DateTimeHelper.ToLocalTimeString(expireDate);
                    }
                    else
                    {
                        // Without a limit, the expire boxes are read exactly like the publish
                        // boxes: TryParse and a range check, then the time, with a dateFormat
                        // fallback.
                        if (DateTime.TryParse(tbExpireDate.Text, out expireDate) && expireDate <= SqlDateTime.MaxValue && expireDate >= SqlDateTime.MinValue)
                        {
                            if (!DateTimeHelper.CheckAndAddTime(ref expireDate, tbExpireTime.Text)) //  try to parse date
                            {
                                lblMainEditMessage.Text = _("Incorrect Expire time.");
                                lblMainEditMessage.CssClass = "EDNNNormalRed";
                                return result;
                            }
                        }
                        else
                        {
                            try
                            {
                                // A throw here leaves expireDate at MinValue from the failed
                                // TryParse, which the range check below rejects.
                                expireDate = DateTime.ParseExact(tbExpireDate.Text, dateFormat, null);
                            }
                            catch
                            {
                                publishExpireDatesOk = false;
                                lblExpireDateError.Visible = true;
                            }

                            // Same range re-check as for the publish date. Failures show the
                            // expire label and clear publishExpireDatesOk.
                            if (expireDate <= SqlDateTime.MaxValue && expireDate >= SqlDateTime.MinValue)
                            {
                                if (!DateTimeHelper.CheckAndAddTime(ref expireDate, tbExpireTime.Text)) //  try to parse date
                                {
                                    lblMainEditMessage.Text = _("Incorrect Expire time.");
                                    lblMainEditMessage.CssClass = "EDNNNormalRed";
                                    return result;
                                }
                            }
                            else //  date on the right position but cannot be parsed
                            {
                                publishExpireDatesOk = false;
                                lblExpireDateError.Visible = true;
                            }
                        }
                    }
                }
                else
                {
                    // Settings path: any exception in the switch is swallowed, and publishDate
                    // keeps the default set before the branch. Cases 2 to 9 read
                    // PublishDateValue.Value without a HasValue check, so a missing stored value
                    // throws and ends in that default.
                    try
                    {
                        // PublishDateValueType 0 is now and 1 is the stored PublishDateValue.
                        // Types 2 to 8 are the next Monday to Sunday at the stored hour and
                        // minute, and 9 is the stored time on the next day. Any other number is
                        // treated like 0.
                        switch (this.GetModuleSettings().PublishDateValueType)
                        {
                            case 0:
                                publishDate = DateTimeHelper.ConvertDateTimeFromUTC(DateTime.UtcNow, PortalSettings, TimeZoneOffsetMinutes);
                                break;
                            case 1:
                                // With no stored value, the default from before the branch stays.
                                if (this.GetModuleSettings().PublishDateValue.HasValue)
                                    publishDate = DateTimeHelper.ConvertDateTimeFromUTC(this.GetModuleSettings().PublishDateValue.Value, PortalSettings, TimeZoneOffsetMinutes);
                                break;
                            case 2:
                                // Builds today's UTC date with the stored hour and minute,
                                // converts it, then steps forward one day at a time until the
                                // weekday matches. Today counts if it already is Monday, even when
                                // that hour has passed. If the conversion gives Thursday 08:00,
                                // four steps reach Monday 08:00; the loop needs at most six steps.
                                publishDate = DateTimeHelper.ConvertDateTimeFromUTC(new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, this.GetModuleSettings().PublishDateValue.Value.Hour, this.GetModuleSettings().PublishDateValue.Value.Minute, 0), PortalSettings, TimeZoneOffsetMinutes);
                                while (publishDate.DayOfWeek != System.DayOfWeek.Monday)
                                {
                                    publishDate = publishDate.AddDays(1);
                                }
                                break;
                            // Cases 3 to 8 repeat case 2 with Tuesday through Sunday as the target
                            // weekday.
                            case 3:
                                publishDate = DateTimeHelper.ConvertDateTimeFromUTC(new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, this.GetModuleSettings().PublishDateValue.Value.Hour, this.GetModuleSettings().PublishDateValue.Value.Minute, 0), PortalSettings, TimeZoneOffsetMinutes);
                                while (publishDate.DayOfWeek != System.DayOfWeek.Tuesday)
                                {
                                    publishDate = publishDate.AddDays(1);
                                }
                                break;
                            case 4:
                                publishDate = DateTimeHelper.ConvertDateTimeFromUTC(new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, this.GetModuleSettings().PublishDateValue.Value.Hour, this.GetModuleSettings().PublishDateValue.Value.Minute, 0), PortalSettings, TimeZoneOffsetMinutes);
                                while (publishDate.DayOfWeek != System.DayOfWeek.Wednesday)
                                {
                                    publishDate = publishDate.AddDays(1);
                                }
                                break;
                            case 5:
                                publishDate = DateTimeHelper.ConvertDateTimeFromUTC(new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, this.GetModuleSettings().PublishDateValue.Value.Hour, this.GetModuleSettings().PublishDateValue.Value.Minute, 0), PortalSettings, TimeZoneOffsetMinutes);
                                while (publishDate.DayOfWeek != System.DayOfWeek.Thursday)
                                {
                                    publishDate = publishDate.AddDays(1);
                                }
                                break;
                            case 6:
                                publishDate = DateTimeHelper.ConvertDateTimeFromUTC(new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, this.GetModuleSettings().PublishDateValue.Value.Hour, this.GetModuleSettings().PublishDateValue.Value.Minute, 0), PortalSettings, TimeZoneOffsetMinutes);
                                while (publishDate.DayOfWeek != System.DayOfWeek.Friday)
                                {
                                    publishDate = publishDate.AddDays(1);
                                }
                                break;
                            case 7:
                                publishDate = DateTimeHelper.ConvertDateTimeFromUTC(new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, this.GetModuleSettings().PublishDateValue.Value.Hour, this.GetModuleSettings().PublishDateValue.Value.Minute, 0), PortalSettings, TimeZoneOffsetMinutes);
                                while (publishDate.DayOfWeek != System.DayOfWeek.Saturday)
                                {
                                    publishDate = publishDate.AddDays(1);
                                }
                                break;
                            case 8:
                                publishDate = DateTimeHelper.ConvertDateTimeFromUTC(new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, this.GetModuleSettings().PublishDateValue.Value.Hour, this.GetModuleSettings().PublishDateValue.Value.Minute, 0), PortalSettings, TimeZoneOffsetMinutes);
                                while (publishDate.DayOfWeek != System.DayOfWeek.Sunday)
                                {
                                    publishDate = publishDate.AddDays(1);
                                }
                                break;
                            case 9:
                                publishDate = DateTimeHelper.ConvertDateTimeFromUTC(new DateTime(DateTime.UtcNow.Year, DateTime.UtcNow.Month, DateTime.UtcNow.Day, this.GetModuleSettings().PublishDateValue.Value.Hour, this.GetModuleSettings().PublishDateValue.Value.Minute, 0), PortalSettings, TimeZoneOffsetMinutes);
                                // Adds a day when the converted value's day of month equals
                                // today's UTC day of month. If the conversion already moved the
                                // value to another calendar day, no day is added. A stored 09:00
                                // that converts to 11:00 today becomes 11:00 tomorrow.
                                if (publishDate.Day == DateTime.UtcNow.Day)
                                    publishDate = publishDate.AddDays(1);
                                break;
                            default:
                                publishDate = DateTimeHelper.ConvertDateTimeFromUTC(DateTime.UtcNow, PortalSettings, TimeZoneOffsetMinutes);
                                break;
                        }
                    }
                    catch
                    {
                    }

                    // Runs after the publish date is settled, so the minute limit counts from the
                    // settings-derived publish date. The result is written back to the expire
                    // boxes, as on the user path.
                    if (this.GetPermissions().ExpireDateLimit.HasValue)
                    {
                        expireDate = publishDate.Add(TimeSpan.FromMinutes(this.GetPermissions().ExpireDateLimit.Value));
                        tbExpireDate.Text = expireDate.Date.ToString(dateFormat);
                        tbExpireTime.Text = DateTimeHelper.ToLocalTimeString(expireDate);
                    }
                    else
                    {
                        // Exceptions here are swallowed too. expireDate then keeps the value
                        // computed before the branch from the initial publish date, not from the
                        // date the switch above produced.
                        try
                        {
                            // ExpireDateValueType 0 adds days, 1 adds weeks (the value times 7), 2
                            // adds months and 3 adds years. Type 4 uses the stored
                            // ExpireDateValue, and any other number adds years like type 3. Type 1
                            // with a value of 2 and a publish date of 1 March gives 15 March.
                            switch (this.GetModuleSettings().ExpireDateValueType)
                            {
                                case 0:
                                    // AddDays, AddMonths and AddYears throw when the result passes
                                    // the year 9999. The catch below swallows that throw and the
                                    // earlier expiry stays.
                                    expireDate = publishDate.AddDays(this.GetModuleSettings().ExpireDateValueToAdd);
                                    break;
                                case 1:
                                    expireDate = publishDate.AddDays(this.GetModuleSettings().ExpireDateValueToAdd * 7);
                                    break;
                                case 2:
                                    expireDate = publishDate.AddMonths(this.GetModuleSettings().ExpireDateValueToAdd);
                                    break;
                                case 3:
                                    expireDate = publishDate.AddYears(this.GetModuleSettings().ExpireDateValueToAdd);
                                    break;
                                case 4:
                                    // With no stored value, the expiry from before the branch
                                    // stays.
                                    if (this.GetModuleSettings().ExpireDateValue.HasValue)
                                        expireDate = DateTimeHelper.ConvertDateTimeFromUTC(this.GetModuleSettings().ExpireDateValue.Value, PortalSettings, TimeZoneOffsetMinutes);
                                    break;
                                default:
                                    expireDate = publishDate.AddYears(this.GetModuleSettings().ExpireDateValueToAdd);
                                    break;
                            }
                        }
                        catch
                        {
                        }
                    }

                    // If either date falls outside SqlDateTime's range, both fall back to now in
                    // portal time and 1000 years later, which lies inside that range.
                    if ((publishDate <= SqlDateTime.MaxValue && publishDate >= SqlDateTime.MinValue) && (expireDate <= SqlDateTime.MaxValue && expireDate >= SqlDateTime.MinValue))
                    {
                        //  everything ok
                    }
                    else
                    {
                        // This fallback goes through DateTimeHelper with TimeZoneOffsetMinutes
                        // rather than TimeZoneInfo, and sets Kind to Unspecified.
                        publishDate = DateTime.SpecifyKind(DateTimeHelper.ConvertDateTimeFromUTC(DateTime.UtcNow, PortalSettings, TimeZoneOffsetMinutes), DateTimeKind.Unspecified);
                        expireDate = publishDate.AddYears(1000);
                    }
                }

                // Applies to both paths: the expiry must be strictly later than the publish date,
                // so publish and expire both at 10 May 12:00 fail. This check marks both date
                // labels and the main message but does not return; the flag stops the save later.
                if (publishDate >= expireDate) //  - expire date must be greater
                {
                    lblPubDateError.Visible = true;
                    lblExpireDateError.Visible = true;
                    publishExpireDatesOk = false;
                    lblMainEditMessage.Visible = true;
                    lblMainEditMessage.Text = _("Expiration date must be later than Publish date.");
                    lblMainEditMessage.CssClass = "EDNNNormalRed";
                }


                //  GoogleMapTokenChecked
                var googletokenOk = true;

                // The map hidden field must hold at least eight parts separated by '|', and parts
                // 1 to 6 must each split on ':' into two or more pieces. Parts 0 and 7 are not
                // inspected here. An empty field passes, and the map step later skips empty
                // values. Any exception counts as a bad token.
                if (this.GetPermissions().GoogleMap)
                {
                    try
                    {
                        if (!String.IsNullOrEmpty(this.hfGooglemapTokenGenerated.Value))
                        {
                            // The whole trimmed value is split here, while the map save step drops
                            // the last character before splitting.
                            var googleTokensArray = this.hfGooglemapTokenGenerated.Value.Trim().Split('|');

                            // The indexes up to 6 used below exist only with enough parts, so a
                            // shorter token is refused first.
                            if (googleTokensArray.Length >= 8)
                            {
                                //  latitude
                                var coordinateParts = googleTokensArray[1].Split(':');
                                if (coordinateParts.Length >= 2)
                                {
                                    var mapTypeParts = googleTokensArray[2].Split(':');
                                    if (mapTypeParts.Length >= 2)
                                    {
                                        var mapZoomParts = googleTokensArray[3].Split(':');
                                        if (mapZoomParts.Length >= 2)
                                        {
                                            var scrollwheelParts = googleTokensArray[4].Split(':');
                                            if (scrollwheelParts.Length >= 2)
                                            {
                                                var mapWidthParts = googleTokensArray[5].Split(':');
                                                if (mapWidthParts.Length >= 2)
                                                {
                                                    var mapHeightParts = googleTokensArray[6].Split(':');
                                                    if (mapHeightParts.Length < 2)
                                                        googletokenOk = false;
                                                }
                                                else
                                                    googletokenOk = false;
                                            }
                                            else
                                                googletokenOk = false;
                                        }
                                        else
                                            googletokenOk = false;
                                    }
                                    else
                                        googletokenOk = false;
                                }
                                else
                                    googletokenOk = false;

                            }
                            else
                                googletokenOk = false;
                        }
                    }
                    catch
                    {
                        googletokenOk = false;
                    }
                }
                //  GoogleMapTokenChecked - end
                var customFieldsValidator = new Validate(this.PortalSettings, this.GetPermissions(), this.GetModuleSettings(), this.phCustomFields, this.TemplateCustomFields, this.cbShowCustomFields.Checked, this.hfUploadFieldState.Value, this.GetTemplateGroupId(), this.TimeZoneOffsetMinutes, "Invalid Custom Field email");
                // Custom-field checks run through Validate with the placeholder, template and
                // upload state. A failure shows its Info text in the blue style and does not
                // return. The save is stopped later, when IsValid is tested again.
                if (!customFieldsValidator.IsValid)
                {
                    lblMainEditMessage.CssClass = "EDNNNormalBlue";
                    lblMainEditMessage.Text = customFieldsValidator.Info;
                }

                // The contact email is checked only when the module collects one per article and
                // the box is not blank. A bad format returns at once.
                if (this.GetModuleSettings().ContactEmailByArticle && !String.IsNullOrEmpty(tbxContactEmail.Text.Trim()) && !StringHelpers.IsValidEmail(tbxContactEmail.Text.Trim()))
                {
                    lblMainEditMessage.CssClass = "EDNNNormalRed";
                    lblMainEditMessage.Text = _("Incorrect contact email format");
                    return result;
                }



                // Categories are checked again, then each flag in turn. If any is false, the
                // nested blocks are skipped and the method reaches its final return with result
                // still null, so the labels set above are the only report.
                if (this.tvCatAndSubCat.CheckedNodes.Count > 0)
                {
                    if (EventDatesOk)
                    {
                        if (publishExpireDatesOk)
                        {
                            if (googletokenOk)
                            {
                                if (customFieldsValidator.IsValid)
                                {
                                    // The article is built from controls and permissions. Fields
                                    // not assigned below keep the initial values they get from
                                    // Article.
                                    var article = new Article();

                                    // Stay empty unless the gallery main-image branch below finds
                                    // a media item and fills them.
                                    var detailMediaType = "";
                                    var detailMediaData = "";

                                    // articleGalleryID comes from the hidden gallery field.
                                    // newArticleGalleryId stays null unless that ID is positive,
                                    // and showGallery turns true only when one of the integrated
                                    // galleries has the same ID.
                                    int articleGalleryID = 0;
                                    int? newArticleGalleryId = null;
                                    bool showGallery = false;

                                    if (this.GetPermissions().ArticleGallery || this.GetPermissions().ShowSharedGallery || this.GetPermissions().ShowCustomGallery)
                                    {
                                        // The integrated gallery list is restored from ViewState
                                        // under CST_ARTICLEGALLERIES. An empty list replaces null,
                                        // so the Count checks and loops in the gallery step do not
                                        // throw.
                                        this.IntegratedGalleries = this.ViewState[CST_ARTICLEGALLERIES] as List<ArticleIntegratedGallery>;

                                        if (this.IntegratedGalleries == null)
                                            this.IntegratedGalleries = new List<ArticleIntegratedGallery>();

                                        if (int.TryParse(this.hfGalID.Value, out articleGalleryID) && articleGalleryID > 0)
                                        {
                                            newArticleGalleryId = articleGalleryID;
                                            if (this.IntegratedGalleries.Count > 0)
                                            {
                                                foreach (ArticleIntegratedGallery gallery in this.IntegratedGalleries)
                                                {
                                                    if (gallery.GalleryID.ToString() == this.hfGalID.Value)
                                                        showGallery = true;
                                                }
                                            }
                                        }
                                    }

                                    article.PortalID = this.PortalId;

                                    // The author defaults to the current user. Superusers, members
                                    // of the portal's administrator role and users with edit
                                    // permission may pick another author from ddlAuthors. "-1"
                                    // keeps the current user, and a value that does not parse
                                    // (TryParse sets 0) or is below 1 falls back to it. Selecting
                                    // "57" makes user 57 the author.
                                    var userId = this.UserId;
                                    if (this.UserInfo.IsSuperUser || this.UserInfo.IsInRole(this.PortalSettings.AdministratorRoleName) || this.HasDnnEditPermissions)
                                        if (this.ddlAuthors.SelectedValue != "-1")
                                        {
                                            int.TryParse(this.ddlAuthors.SelectedValue, out userId);
                                            if (userId < 1)
                                                userId = this.UserId;
                                        }
                                    // The chosen author is also used later for author statistics,
                                    // per-article permissions and journal posts. Workflow logs,
                                    // documents and links record this.UserId instead.
                                    article.UserID = userId;

                                    // The trimmed text is written back so that the gallery title
                                    // update later uses the same value.
                                    tbArticleTitle.Text = tbArticleTitle.Text.Trim();
                                    article.Title = StringHelpers.HTMLReplaceLessGreater(tbArticleTitle.Text);
                                    if (this.GetPermissions().SubTitle)
                                        article.SubTitle = EvriRen.Modules.LanraVexNews.StringHelpers.HTMLReplaceLessGreater(this.txtSubtitle.Text);

                                    //  create a title link, it will be the article URL as well
                                    tbArticleURL.Text = StringHelpers.CleanInvalidHexadecimalChars(tbArticleURL.Text);
                                    // URL slug: invalid hex characters are cleaned, then spaces
                                    // and the characters ? & / = \ are stripped from both ends. "
                                    // /my-news?/ " becomes "my-news" before the character
                                    // replacements.
                                    tbArticleURL.Text = tbArticleURL.Text.Trim().Trim(new char[] { '?', '&', '/', '=', '\\' });
                                    // A blank URL box falls back to the trimmed title, and
                                    // StringHelpers.ReplaceChars then runs on whichever text was
                                    // chosen.
                                    tbArticleURL.Text = EvriRen.Modules.LanraVexNews.StringHelpers.ReplaceChars(tbArticleURL.Text.Trim() == String.Empty ? tbArticleTitle.Text : tbArticleURL.Text);
                                    // Portal-specific replacement pairs come from the cache
                                    // manager. The final text is written back to the box and
                                    // becomes TitleLink.
                                    tbArticleURL.Text = StringHelpers.ReplaceCharacters(tbArticleURL.Text, edsCacheManager.GetSEOReplaceCharacters(this.PortalId));
                                    article.TitleLink = tbArticleURL.Text;

                                    // If every character was stripped, "&nbsp;" is stored so that
                                    // TitleLink is never an empty string.
                                    if (String.IsNullOrEmpty(article.TitleLink))
                                        article.TitleLink = "&nbsp;";
                                    // SEO fields are copied only with the SEO permission; without
                                    // it they keep their initial values.
                                    if (this.GetPermissions().SEO)
                                    {
                                        article.TitleTag = this.tbTitleTag.Text.Trim();
                                        article.MetaDecription = this.tbMetaDescription.Text;
                                        article.MetaKeywords = this.tbMetaKeywords.Text;
                                    }

                                    // Open Graph, card and structured-data fields are copied for
                                    // every user, whatever the permissions.
                                    article.OpenGraphMetaTags = this.tbOpenGraphMetaTags.Text;
                                    article.TwitterCardMetaTags = this.tbTwitterCardMetaTags.Text;
                                    article.StructuredDataJSON = this.tbStructuredDataJSON.Text;

                                    // If the user holds any detail permission, the radio list
                                    // decides the detail type; with none, the type is forced to
                                    // None.
                                    if (this.GetPermissions().Text || this.GetPermissions().Page || this.GetPermissions().File || this.GetPermissions().Link || this.GetPermissions().None)
                                        article.DetailType = this.rblDetailType.SelectedValue;
                                    else
                                        article.DetailType = DetailType.None.ToString();

                                    // DetailTypeData is filled only for Page, File or Link, and
                                    // only when the matching permission is held. Text and None
                                    // leave it unset.
                                    if (this.GetPermissions().Page && rblDetailType.SelectedValue == DetailType.Page.ToString())
                                        article.DetailTypeData = this.ddlDetailTypePage.SelectedValue;
                                    else if (this.GetPermissions().File && rblDetailType.SelectedValue == DetailType.File.ToString())
                                    {
                                        int fileId;
                                        // The URL control's value for a file has the form
                                        // "FileID=n", and Substring(7) skips those seven
                                        // characters, so "FileID=42" looks up file 42. Any other
                                        // form, or an unknown file, gives null and an empty
                                        // DetailTypeData. Otherwise the path joins the portal home
                                        // directory, the folder and the file name.
                                        DotNetNuke.Services.FileSystem.IFileInfo fileInfo = ctlURL.Url.StartsWith("FileID=") && int.TryParse(ctlURL.Url.Substring(7), out fileId) ? DotNetNuke.Services.FileSystem.FileManager.Instance.GetFile(fileId) : null;
                                        article.DetailTypeData = fileInfo == null ? string.Empty : this.PortalSettings.HomeDirectory + fileInfo.Folder + fileInfo.FileName;
                                    }
                                    else if (this.GetPermissions().Link && rblDetailType.SelectedValue == DetailType.Link.ToString())
                                        article.DetailTypeData = this.ctlURL.Url;

                                    // With the rich editor, the summary is taken as typed and
                                    // trimmed. With the plain box, it is HTML-encoded before
                                    // newlines become paragraphs, so typed markup shows literally:
                                    // "a<b" is stored as "a&lt;b".
                                    if (this.GetPermissions().Summary)
                                    {
                                        if (this.GetModuleSettings().TextEditorType == TextEditorType.DNNTextEditor)
                                            article.Summary = this.txtSummary.Text.Trim();
                                        else
                                            article.Summary = EvriRen.Modules.LanraVexNews.StringHelpers.ReplaceNewLineWithParagraph(HttpUtility.HtmlEncode(this.tbxSummary.Text));
                                    }
                                    // The article text follows the same two paths as the summary.
                                    if (this.GetPermissions().Text)
                                    {
                                        if (this.GetModuleSettings().TextEditorType == TextEditorType.DNNTextEditor)
                                            article.ArticleText = this.txtContent.Text.Trim();
                                        else
                                            article.ArticleText = EvriRen.Modules.LanraVexNews.StringHelpers.ReplaceNewLineWithParagraph(HttpUtility.HtmlEncode(this.tbxContent.Text));
                                    }

                                    // Added and modified times are UTC now. Publish and expire are
                                    // converted to UTC from the local values settled above.
                                    article.DateAdded = DateTime.UtcNow;
                                    article.PublishDate = DateTimeHelper.ConvertDateTimeToUTC(publishDate, PortalSettings, TimeZoneOffsetMinutes);
                                    article.ExpireDate = DateTimeHelper.ConvertDateTimeToUTC(expireDate, PortalSettings, TimeZoneOffsetMinutes);
                                    article.LastModified = DateTime.UtcNow;

                                    //  if workflow is set
                                    var workflow = WorkflowsController.GetWorkflowViewMeta(this.GetModuleSettings().WorkflowId);

                                    // In a Simple workflow, the approval box sets Approved and
                                    // Active together, and Recurring workflows and two-state
                                    // reviewer workflows do the same. Any other workflow leaves
                                    // Approved false and sets Active only when the box is ticked.
                                    // Such an article is therefore not marked Published below.
                                    if (workflow.WorkflowType == Workflowtype.Simple)
                                    {
                                        article.Approved = this.cbApproveArticle.Checked;
                                        article.Active = this.cbApproveArticle.Checked;
                                    }
                                    else if (workflow.WorkflowType == Workflowtype.Recurring || (workflow.WorkflowType == Workflowtype.WithReviewer && workflow.NumberOfStates == 2))
                                    {
                                        if (cbApproveArticle.Checked)
                                        {
                                            article.Approved = true;
                                            article.Active = true;
                                        }
                                        else
                                        {
                                            article.Approved = false;
                                            article.Active = false;
                                        }
                                    }
                                    else // if workflow type advanced
                                    {
                                        // set new article as Approved=false - because the article will be accepted in the next step of the Workflow
                                        article.Approved = false;
                                        if (this.cbApproveArticle.Checked)
                                        {
                                            article.Active = true;
                                        }
                                    }

                                    //  featured article
                                    if (this.GetPermissions().Featured)
                                        article.Featured = this.cbFeaturedArticle.Checked;

                                    // A new article starts with no views, no rating and the
                                    // module's workflow ID.
                                    article.NumberOfViews = 0;
                                    article.RatingValue = Convert.ToDecimal(0);
                                    article.RatingCount = 0;
                                    article.WorkflowId = this.GetModuleSettings().WorkflowId;
                                    // The comments flag is set only with the AllowComments
                                    // permission; otherwise it keeps its initial value.
                                    if (this.GetPermissions().AllowComments)
                                        article.AllowComments = this.cbAllowComments.Checked;
                                    // With the default-template box ticked, four template fields
                                    // get Localization.GlobalResourceFile and the three section
                                    // templates get an empty string. Otherwise all seven come from
                                    // the dropdowns.
                                    if (this.GetPermissions().ChangeTemplate)
                                    {
                                        if (cbUseDefaultTemplate.Checked)
                                        {
                                            article.DetailsTemplate = DotNetNuke.Services.Localization.Localization.GlobalResourceFile;
                                            article.DetailsTheme = DotNetNuke.Services.Localization.Localization.GlobalResourceFile;
                                            article.CommentsTheme = DotNetNuke.Services.Localization.Localization.GlobalResourceFile;
                                            article.DisplayStyle = DotNetNuke.Services.Localization.Localization.GlobalResourceFile;
                                            article.DetailsDocumentsTemplate = string.Empty;
                                            article.DetailsLinksTemplate = string.Empty;
                                            article.DetailsRelatedArticlesTemplate = string.Empty;
                                        }
                                        else
                                        {
                                            //  template, theme for template and style for template
                                            article.DetailsTemplate = this.ddlArticleDetailsTheme.SelectedValue;
                                            article.DetailsTheme = ddlArticleDetailsTemplate.SelectedItem.Text;
                                            article.CommentsTheme = this.ddlCommentsTemplate.SelectedItem.Text;
                                            article.DisplayStyle = this.ddlDisplayStyle.SelectedValue;
                                            article.DetailsDocumentsTemplate = this.ddlDetailsDocumentsTemplate.SelectedValue;
                                            article.DetailsLinksTemplate = this.ddlDetailsLinksTemplate.SelectedValue;
                                            article.DetailsRelatedArticlesTemplate = this.ddlDetailsRelatedArticlesTemplate.SelectedValue;
                                        }
                                    }
                                    // Image and gallery fields are set only when the user has one
                                    // of the three gallery permissions.
                                    if (this.GetPermissions().ArticleGallery || this.GetPermissions().ShowSharedGallery || this.GetPermissions().ShowCustomGallery)
                                    {
                                        if (((this.hfMainArticlePictureID.Value != "-1") || (this.hfMainArticlePictureID.Value == "Empty")))
                                        {
                                            // When the embed-type choice is visible, the detail
                                            // media is derived from the selected gallery item.
                                            // When it is hidden, detailMediaType is simply "Image"
                                            // and detailMediaData stays empty.
                                            if (this.rblSelectMainImageEmbedTypeDiv.Visible)
                                            {
                                                int MainImageID = 0;
                                                // The main picture must be a positive ID. A details
                                                // picture other than "-1" replaces it; if that value
                                                // does not parse, TryParse leaves 0 and media 0 is
                                                // looked up.
                                                if (int.TryParse(this.hfMainArticlePictureID.Value, out MainImageID) && MainImageID > 0)
                                                {
                                                    //  the details picture, when set, decides the details media
                                                    if (this.hfDetailsArticlePictureID.Value != "-1")
                                                        int.TryParse(this.hfDetailsArticlePictureID.Value, out MainImageID);
                                                    GalleryMedia gm = GalleryDataAccess.LoadSingleMediaWithInfo(MainImageID, ""); //  media type, embed id
                                                    // Images and videos are told apart by MediaType, and
                                                    // the embedded kinds by the Info text. The
                                                    // comparisons are case-sensitive, so a MediaType of
                                                    // "Image" matches neither of the first two branches.
                                                    if (gm.MediaType == "image")
                                                    {
                                                        detailMediaType = "Image";
                                                        detailMediaData = gm.FileName;
                                                    }
                                                    else if (gm.MediaType == "Video")
                                                    {
                                                        detailMediaType = "Video";
                                                        detailMediaData = gm.FileName;
                                                    }
                                                    else if (gm.Info == "Facebook")
                                                    {
                                                        string embedSource = gm.FileName;
                                                        detailMediaType = "Facebook";
                                                        // Skips past "src" and the two characters =" that
                                                        // follow it, five in all, then keeps the text up to
                                                        // the next double quote, which is the value of the
                                                        // src attribute. autoplay=1 in that value is turned
                                                        // into autoplay=0.
                                                        embedSource = embedSource.Substring(embedSource.IndexOf("src") + 5);
                                                        detailMediaData = embedSource.Substring(0, embedSource.IndexOf('\"'));
                                                        if (detailMediaData.Contains("autoplay=1"))
                                                            detailMediaData = detailMediaData.Replace("autoplay=1", "autoplay=0");
                                                    }
                                                    else if (gm.Info == "You Tube Link")
                                                    {
                                                        string embedSource = gm.ShortEmbedUrl;
                                                        detailMediaType = "YouTube";
                                                        // Keeps the text after "watch?v=", which is eight
                                                        // characters long. A short embed URL ending in
                                                        // watch?v=abc123 gives abc123.
                                                        detailMediaData = embedSource.Substring(embedSource.IndexOf("watch?v=") + 8);
                                                    }
                                                    else if (gm.Info.Contains("Vimeo"))
                                                    {
                                                        string embedSource = gm.ShortEmbedUrl;
                                                        detailMediaType = "vimeo_video";
                                                        detailMediaData = embedSource.Substring(embedSource.IndexOf("vimeo.com") + 1);
                                                    }
                                                    // Only one link without parameters is kept: the text
                                                    // is cut at the first '?', or failing that at the
                                                    // first "&amp;". "abc123&amp;t=5" becomes "abc123".
                                                    if (detailMediaData.Contains("?"))   // a single link is expected here - no parameters allowed
                                                        detailMediaData = detailMediaData.Substring(0, detailMediaData.IndexOf("?")); // cut it out
                                                    else if (detailMediaData.Contains("&amp;")) // a single link is expected here - no parameters allowed
                                                        detailMediaData = detailMediaData.Substring(0, detailMediaData.IndexOf("&amp;")); // cut it out
                                                    // Choosing the video embed type replaces the media
                                                    // type with one of three video-detail variants
                                                    // picked from MediaType. detailMediaData keeps the
                                                    // value found above.
                                                    if (rblSelectMainImageEmbedType.SelectedValue == "Video")
                                                    {
                                                        if (gm.MediaType == "image")
                                                            detailMediaType = "main_article_image_in_video_detail";
                                                        else if (gm.MediaType == "Facebook")
                                                            detailMediaType = "main_article_image_in_video_detail_iframe";
                                                        else
                                                            detailMediaType = "main_article_image_in_video_detail_html5";
                                                    }
                                                }
                                            }
                                            else //  default
                                                detailMediaType = "Image";

                                            // Image file names are read from ViewState under
                                            // CST_IMAGE and CST_DETAILSIMAGE. A missing entry
                                            // gives null through the as cast, and the image step
                                            // later skips a null or empty name. Title and
                                            // description are decoded and cleaned.
                                            article.ArticleImage = this.ViewState[CST_IMAGE] as string;
                                            article.DetailsArticleImage = this.ViewState[CST_DETAILSIMAGE] as string;
                                            article.MainImageTitle = StringHelpers.DecodeAndCleanHtml(this.tbMainImageTitle.Text);
                                            article.MainImageDescription = StringHelpers.DecodeAndCleanHtml(this.tbMainImageDescription.Text);
                                            article.ArticleImageFolder = "";
                                            // Marks that a main picture was chosen. The folder
                                            // stays empty here, and the image step moves the files
                                            // into a folder named by the article ID.
                                            article.ArticleImageSet = true;
                                        }
                                        else
                                        {
                                            // Without a picture, both show boxes are unticked, so
                                            // the image options below store false for them.
                                            this.cbShowMainArticleImage.Checked = false;
                                            this.cbShowMainArticleImageList.Checked = false;
                                            article.ArticleImageFolder = "";
                                            article.ArticleImageSet = false;
                                        }

                                        //  image options
                                        article.ShowMainImage = this.cbShowMainArticleImage.Checked;
                                        // These options are read after the branch, so the
                                        // unticking above carries into the article.
                                        article.ShowMainImageFront = this.cbShowMainArticleImageList.Checked;
                                        article.GalleryPosition = this.ddlGalleryPosition.SelectedValue;
                                        article.GalleryDisplayType = this.ddlGalleryDisplayType.SelectedValue;
                                    }

                                    //  no comments yet
                                    article.NumberOfComments = 0;

                                    // custom fields
                                    if (this.GetPermissions().CustomFields)
                                    {
                                        // CFUserSelectionType 2 always takes the template's
                                        // custom-field group, storing null for values below 1.
                                        // Types 0 and 1 do the same only when the show box is
                                        // ticked, and store null otherwise. Other types leave
                                        // CFGroupeID unset.
                                        if (this.GetModuleSettings().CFUserSelectionType == 2)
                                            article.CFGroupeID = this.GetTemplateGroupId() >= 1 ? this.GetTemplateGroupId() : (int?)null;
                                        else if (this.GetModuleSettings().CFUserSelectionType == 0 || this.GetModuleSettings().CFUserSelectionType == 1)
                                        {
                                            if (cbShowCustomFields.Checked)
                                            {
                                                article.CFGroupeID = this.GetTemplateGroupId() >= 1 ? this.GetTemplateGroupId() : (int?)null;
                                            }
                                            else
                                            {
                                                article.CFGroupeID = null;
                                            }
                                        }
                                    }

                                    // Text details always open with the "__self" target; other
                                    // detail types use the dropdown.
                                    if (article.DetailType == DetailType.Text.ToString())
                                        article.DetailTarget = "__self";
                                    else
                                        article.DetailTarget = ddlDetailTarget.SelectedValue;

                                    article.ArticleFromRSS = false;

                                    // HtmlEncode is turned off so that the clean-data helper reads
                                    // the editors' raw text, then turned back on for the page.
                                    this.txtSummary.HtmlEncode = false;
                                    this.txtContent.HtmlEncode = false;
                                    article.CleanArticleData = article.GetCleanArticleData(this.GetPermissions(), this.txtSummary.Text, this.txtContent.Text);
                                    this.txtSummary.HtmlEncode = true;
                                    this.txtContent.HtmlEncode = true;

                                    // Uses the same condition as the permission step after the
                                    // insert, so the flag matches whether permission rows are
                                    // written.
                                    article.HasPermissions = this.GetPermissions().AddPerArticle && this.cbAddPerArticlePermissions.Checked;

                                    // Uses the same condition as the event step that writes the
                                    // event row.
                                    article.EventArticle = this.GetPermissions().Events && this.cbIsArticleEvent.Checked;

                                    article.DetailMediaType = detailMediaType;
                                    article.DetailMediaData = detailMediaData;

                                    article.AuthorAliasName = this.tbAuthorAliasName.Text;

                                    // Stored only when the module collects contact emails; its
                                    // format was already checked above.
                                    if (this.GetModuleSettings().ContactEmailByArticle)
                                        article.ContactEmail = this.tbxContactEmail.Text.Trim();

                                    // Gallery values found from the hidden field and the
                                    // integrated list.
                                    article.ShowGallery = showGallery;
                                    article.ArticleGalleryID = newArticleGalleryId;

                                    // When the default language is bg-BG, each text field is
                                    // encoded to UTF-8 and decoded back. With Encoding.UTF8 this
                                    // returns the same text, except that an unpaired surrogate
                                    // character becomes U+FFFD. Title is always set by now, while
                                    // the other three may be null and stay null.
                                    if (this.PortalSettings.DefaultLanguage.ToLowerInvariant() == "bg-bg")
                                    {
                                        article.Title = Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(article.Title));
                                        article.SubTitle = article.SubTitle == null ? null : Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(article.SubTitle));
                                        article.Summary = article.Summary == null ? null : Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(article.Summary));
                                        article.ArticleText = article.ArticleText == null ? null : Encoding.UTF8.GetString(System.Text.Encoding.UTF8.GetBytes(article.ArticleText));
                                    }

                                    // Published is set only when both flags are true. The social
                                    // posting step later requires it.
                                    if (article.Approved && article.Active)
                                        article.Published = true;
                                    //  insert news article
                                    var articleId = NewsDataDB.InsertUpdateArticle(article);

                                    //  success has to return ID greater than 0
                                    if (articleId > 0)
                                    {
                                        // The insert returns the new ID, and only an ID above zero
                                        // counts as success. The ID goes onto the article so that
                                        // every later step and the caller see it.
                                        article.ArticleID = articleId;

                                        // The result is built right after the insert, so the
                                        // caller gets the saved article even if later steps fail.
                                        result = new AddContext();
                                        result.Article = article;

                                        // One try wraps all follow-up work. Most steps have their
                                        // own try and only log. An exception in the workflow part
                                        // skips every later step, for example a workflow with
                                        // fewer states than the index used. The cache is still
                                        // cleared afterwards.
                                        try
                                        {
                                            // The Simple path uses the first state in this list;
                                            // the other paths use the first and the second.
                                            var states = WorkflowsController.GetAllWorkflowStates(this.GetModuleSettings().WorkflowId);

                                            // A Simple workflow logs one Approved entry on the
                                            // first state, whatever the approval box said.
                                            if (workflow.WorkflowType == Workflowtype.Simple)
                                            {
                                                WorkflowArticleStateLog stateLog = new WorkflowArticleStateLog()
                                                {
                                                    ArticleId = articleId,
                                                    EditStatus = ArticleWorkflowStateEditedStatus.Approved,
                                                    UserId = this.UserId,
                                                    DateFinished = DateTime.UtcNow,
                                                    StateId = states[0].StateId
                                                };

                                                //  insert log in workflow for approve
                                                WorkflowsController.InsertArticleWorkflowStateLog(stateLog);
                                            }
                                            else if (workflow.WorkflowType == Workflowtype.Recurring || (workflow.WorkflowType == Workflowtype.WithReviewer && workflow.NumberOfStates == 2))
                                            {
                                                // With approval, both states get an Approved log
                                                // entry. Without it, a state row with status
                                                // Rejected is written for the first state, followed
                                                // by a user edit record.
                                                if (article.Approved)
                                                {
                                                    //  insert log in workflow for both states
                                                    WorkflowArticleStateLog stateLog = new WorkflowArticleStateLog()
                                                    {
                                                        ArticleId = articleId,
                                                        EditStatus = ArticleWorkflowStateEditedStatus.Approved,
                                                        UserId = this.UserId,
                                                        DateFinished = DateTime.UtcNow,
                                                        StateId = states[0].StateId
                                                    };
                                                    WorkflowsController.InsertArticleWorkflowStateLog(stateLog);

                                                    stateLog = new WorkflowArticleStateLog()
                                                    {
                                                        ArticleId = articleId,
                                                        EditStatus = ArticleWorkflowStateEditedStatus.Approved,
                                                        UserId = this.UserId,
                                                        DateFinished = DateTime.UtcNow,
                                                        StateId = states[1].StateId
                                                    };
                                                    WorkflowsController.InsertArticleWorkflowStateLog(stateLog);
                                                }
                                                else
                                                {
                                                    WorkflowArticleState state = new WorkflowArticleState
                                                    {
                                                        ArticleId = articleId,
                                                        Status = ArticleWorkflowStateStatus.Rejected,
                                                        FinishedByUserId = this.UserId,
                                                        StateId = states[0].StateId
                                                    };
                                                    // InsertUpdateArticleWorkflowState returns the state
                                                    // row ID, which the user edit record needs.
                                                    var stateId = WorkflowsController.InsertUpdateArticleWorkflowState(state);
                                                    WorkflowsController.InsertArticleWorkflowStateUserEdit(stateId, this.UserId, ArticleWorkflowStateEditedStatus.Approved);
                                                }
                                            }
                                            else // if workflow type advanced
                                            {
                                                // Other workflows always write the first state row
                                                // and its user edit record. The approval box adds a
                                                // Pending row for the second state.
                                                WorkflowArticleState state = new WorkflowArticleState
                                                {
                                                    ArticleId = articleId,
                                                    Status = ArticleWorkflowStateStatus.Rejected,
                                                    FinishedByUserId = this.UserId,
                                                    StateId = states[0].StateId
                                                };

                                                var stateId = WorkflowsController.InsertUpdateArticleWorkflowState(state);
                                                WorkflowsController.InsertArticleWorkflowStateUserEdit(stateId, this.UserId, ArticleWorkflowStateEditedStatus.Approved);

                                                if (this.cbApproveArticle.Checked)
                                                {
                                                    state = new WorkflowArticleState
                                                    {
                                                        ArticleId = articleId,
                                                        Status = ArticleWorkflowStateStatus.Pending,
                                                        FinishedByUserId = this.UserId,
                                                        StateId = states[1].StateId
                                                    };
                                                    WorkflowsController.InsertUpdateArticleWorkflowState(state);
                                                    // The second state becomes CurrentWorkflowState,
                                                    // which the notification step passes on.
                                                    this.CurrentWorkflowState = states[1];
                                                }
                                            }

                                            //  categories used for simple forum posting
                                            var categoryIds = new List<int>();

                                            //  insert selected categories for article
                                            try
                                            {
                                                // Each root node is passed with the article ID and
                                                // categoryIds by ref. The forum step later reads
                                                // categoryIds to pick a forum. A failure here is
                                                // logged, and the remaining steps still run.
                                                foreach (TreeNode tn in this.tvCatAndSubCat.Nodes)
                                                    this.AddCheckedNodesToCategory(tn, article.ArticleID, ref categoryIds);
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  other article declarations
                                            try
                                            {
                                                // Images and galleries are handled only with one of
                                                // the gallery permissions. An exception in this
                                                // block is logged, and the event step still runs.
                                                if (this.GetPermissions().ArticleGallery || this.GetPermissions().ShowSharedGallery || this.GetPermissions().ShowCustomGallery)
                                                {
                                                    //  move main article image and details image to the folder based on articleId
                                                    if (!String.IsNullOrEmpty(article.ArticleImage))
                                                    {
                                                        // The main image moves from the shared
                                                        // NewsArticleImages folder into a subfolder named by
                                                        // the article ID, which is created first if missing.
                                                        if (!Directory.Exists(this.PortalSettings.HomeDirectoryMapPath + @"NewsArticleImages/" + article.ArticleID + "/"))
                                                            Directory.CreateDirectory(this.PortalSettings.HomeDirectoryMapPath + @"NewsArticleImages/" + article.ArticleID + "/");
                                                        try
                                                        {
                                                            // File.Move throws if the source is missing or the
                                                            // target exists. The empty catch then skips the
                                                            // resize and the tmp clean-up for this image.
                                                            File.Move(Server.MapPath(PortalSettings.HomeDirectory + @"NewsArticleImages/" + article.ArticleImage), Server.MapPath(PortalSettings.HomeDirectory + @"NewsArticleImages/" + article.ArticleID + "/" + article.ArticleImage));
                                                            // After the move, the image is resized with the
                                                            // picture library folder plus the article ID and the
                                                            // thumbnail library folder as targets.
                                                            EvriRen.Modules.LanraVexNews.NewsData.ProportionalyResizeImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, article.ArticleImage, 150, 150, Resources.PictureLibarayFolder + article.ArticleID, 10, 97, Resources.ThumbnailLibraryFolder, false, 95);
                                                            // A file of the same name under tmp is deleted if
                                                            // present.
                                                            if (File.Exists(Server.MapPath(PortalSettings.HomeDirectory + @"NewsArticleImages/tmp/" + article.ArticleImage))) //  very old images have to be deleted as well
                                                                File.Delete(Server.MapPath(PortalSettings.HomeDirectory + @"NewsArticleImages/tmp/" + article.ArticleImage));
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }

                                                    // The details image follows the same steps, resized
                                                    // with the image library folder instead of the
                                                    // thumbnail one.
                                                    if (!String.IsNullOrEmpty(article.DetailsArticleImage))
                                                    {
                                                        if (!Directory.Exists(this.PortalSettings.HomeDirectoryMapPath + @"NewsArticleImages/" + article.ArticleID + "/"))
                                                            Directory.CreateDirectory(this.PortalSettings.HomeDirectoryMapPath + @"NewsArticleImages/" + article.ArticleID + "/");
                                                        try
                                                        {
                                                            File.Move(Server.MapPath(PortalSettings.HomeDirectory + @"NewsArticleImages/" + article.DetailsArticleImage), Server.MapPath(PortalSettings.HomeDirectory + @"NewsArticleImages/" + article.ArticleID + "/" + article.DetailsArticleImage));
                                                            EvriRen.Modules.LanraVexNews.NewsData.ProportionalyResizeImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, article.DetailsArticleImage, 150, 150, Resources.PictureLibarayFolder + article.ArticleID, 10, 97, Resources.ImageLibraryFolder, false, 95);
                                                            if (File.Exists(Server.MapPath(PortalSettings.HomeDirectory + @"NewsArticleImages/tmp/" + article.DetailsArticleImage))) //  very old images have to be deleted as well
                                                                File.Delete(Server.MapPath(PortalSettings.HomeDirectory + @"NewsArticleImages/tmp/" + article.DetailsArticleImage));
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }

                                                    // A gallery gets its title and subtitle updated and
                                                    // security rows written only when its ID is positive
                                                    // and gallery integration is on.
                                                    if (articleGalleryID > 0 && this.IsGalleryIntegrationEnabled)
                                                    {
                                                        GalleryDataAccess.UpdateGalley(articleGalleryID, tbArticleTitle.Text, txtSubtitle.Text);
                                                        // add permission for article gallery
                                                        // only Admin, Article Author, Selected Roles, Selected Users
                                                        if (this.UserId == -1)
                                                            DataAccess.InsertGallerySecurity(articleGalleryID, "All Users with Edit Rights");
                                                        else
                                                        {
                                                            // Otherwise the social security dropdown decides
                                                            // which entries are written, some of them carrying
                                                            // this.UserId. A value matching no branch writes no
                                                            // entry here, and selected social groups are still
                                                            // added.
                                                            if (this.ddlSocialSecuritySelect.SelectedValue == "All Users with Edit Rights")
                                                                DataAccess.InsertGallerySecurity(articleGalleryID, "All Users with Edit Rights");
                                                            else if (this.ddlSocialSecuritySelect.SelectedValue == "Article Author with Edit Rights")
                                                            {
                                                                DataAccess.InsertGallerySecurity(articleGalleryID, "Article Author with Edit Rights");
                                                                DataAccess.InsertGallerySecurity(articleGalleryID, "Article Author with Edit Rights:" + this.UserId);
                                                            }
                                                            else if (this.ddlSocialSecuritySelect.SelectedValue == "Selected User")
                                                            {
                                                                DataAccess.InsertGallerySecurity(articleGalleryID, "Article Author with Edit Rights:" + this.UserId);
                                                                DataAccess.InsertGallerySecurity(articleGalleryID, "Selected User:" + this.UserId);
                                                                DataAccess.InsertGallerySecurity(articleGalleryID, "Selected User" + this.UserId);
                                                            }
                                                            else if (this.ddlSocialSecuritySelect.SelectedValue == "All Roles")
                                                            {
                                                                DataAccess.InsertGallerySecurity(articleGalleryID, "Article Author with Edit Rights:" + this.UserId);
                                                                DataAccess.InsertGallerySecurity(articleGalleryID, "All Roles");
                                                            }

                                                            //  for all groups
                                                            var SocialGroupID = 0;
                                                            // Each selected group whose value parses as an
                                                            // integer gets a group security row.
                                                            foreach (ListItem li in this.lbSocialSecurityGroups.Items)
                                                                if (li.Selected && int.TryParse(li.Value, out SocialGroupID))
                                                                    DataAccess.InsertGallerySocialGroupSecurity(articleGalleryID, SocialGroupID);
                                                        }
                                                    }

                                                    //  ------------------- 3rd party modules
                                                    if (this.IntegratedGalleries.Count > 0)
                                                    {
                                                        // Thumbnail folder for this article and module:
                                                        // existing .jpg files are deleted, or the folder is
                                                        // created if it does not exist. Errors are ignored.
                                                        try
                                                        {
                                                            // remove thumbnails
                                                            string thumbnailFolder = this.PortalSettings.HomeDirectoryMapPath + @"NewsArticleImages/" + article.ArticleID + @"/EasyDNN_News_gallery_thumbs_" + this.ModuleId.ToString();
                                                            DirectoryInfo di = new DirectoryInfo(thumbnailFolder);

                                                            if (di.Exists)
                                                            {
                                                                FileInfo[] files = di.GetFiles("*.jpg");
                                                                foreach (FileInfo file in files)
                                                                {
                                                                    System.IO.File.Delete(file.FullName);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                di.Create();
                                                            }
                                                        }
                                                        catch
                                                        {
                                                        }

                                                        // The display type decides which settings are saved
                                                        // and how gallery images are prepared. An unmatched
                                                        // value saves nothing here, and the token thumbnails
                                                        // below still run.
                                                        switch (this.ddlGalleryDisplayType.SelectedValue)
                                                        {
                                                            case "Gravity Gallery":
                                                                // Settings are keyed to the portal and the article,
                                                                // with ModuleID null.
                                                                GravityGallerySettings gravityGallerySettings = new GravityGallerySettings();
                                                                gravityGallerySettings.PortalID = PortalId;
                                                                gravityGallerySettings.ModuleID = null;
                                                                gravityGallerySettings.ArticleID = article.ArticleID;

                                                                // Each size field is set only when its text parses;
                                                                // otherwise it keeps its initial value.
                                                                int parsedValue = 100;
                                                                if (int.TryParse(tbGravityGalleryThumbnailWidth.Text, out parsedValue))
                                                                    gravityGallerySettings.ThumbnailWidth = parsedValue;
                                                                if (int.TryParse(tbGravityGalleryThumbnailHeight.Text, out parsedValue))
                                                                    gravityGallerySettings.ThumbnailHeight = parsedValue;
                                                                if (int.TryParse(tbGravityGalleryItemsPerPage.Text, out parsedValue))
                                                                    gravityGallerySettings.ItemsPerPage = parsedValue;
                                                                if (int.TryParse(tbGravityGalleryJpegQuality.Text, out parsedValue))
                                                                    gravityGallerySettings.JpegQuality = parsedValue;
                                                                gravityGallerySettings.Template = this.ddlGravityGallerySelectTemplate.SelectedValue;
                                                                // Enum.Parse throws on a value not in the enum. This
                                                                // case has no try of its own, so such a throw skips
                                                                // the rest of the gallery block, including the token
                                                                // thumbnails.
                                                                gravityGallerySettings.GalleryLightbox = (GalleryLightboxType)Enum.Parse(typeof(GalleryLightboxType), this.rblGalleryLightbox.SelectedValue);
                                                                gravityGallerySettings.ThumbnailResizeMethod = (ResizeMethod)Enum.Parse(typeof(ResizeMethod), this.rblGravityGalleryResizeMethod.SelectedValue);
                                                                gravityGallerySettings.EnablePagination = this.cbGravityGalleryEnablePagination.Checked;
                                                                gravityGallerySettings.DisplayTitle = this.cbGravityGalleryDisplayTitle.Checked;
                                                                gravityGallerySettings.DisplayDescription = this.cbGravityGalleryDisplayDescription.Checked;
                                                                gravityGallerySettings.DisplayTitleInLightbox = this.cbGravityGalleryDisplayTitleInLightbox.Checked;
                                                                gravityGallerySettings.DisplayDescriptionInLightbox = this.cbGravityGalleryDisplayDescriptionInLightbox.Checked;
                                                                if (this.cbShowLinkToGravityGallery.Checked)
                                                                {
                                                                    gravityGallerySettings.ShowLinkToGravityGallery = true;
                                                                    if (this.ddlGravityGalleryInstances.SelectedValue != "-1")
                                                                    {
                                                                        var gravityModuleId = 0;
                                                                        // The instance dropdown value has the form
                                                                        // "tab_module", so "56_412" gives tab 56 and module
                                                                        // 412. Both parts must parse, or neither ID is set.
                                                                        var tabModuleIdsArray = this.ddlGravityGalleryInstances.SelectedValue.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                                                                        if (int.TryParse(tabModuleIdsArray[0], out parsedValue) && int.TryParse(tabModuleIdsArray[1], out gravityModuleId))
                                                                        {
                                                                            gravityGallerySettings.GravityModuleTabId = parsedValue;
                                                                            gravityGallerySettings.GravityModuleModuleId = gravityModuleId;
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                    gravityGallerySettings.ShowLinkToGravityGallery = false;

                                                                // The settings are saved before the galleries are
                                                                // linked.
                                                                GravityGalleryController.InsertUpdateSettings(gravityGallerySettings);

                                                                // Each gallery with a positive ID is linked to the
                                                                // article.
                                                                foreach (ArticleIntegratedGallery gallery in this.IntegratedGalleries)
                                                                {
                                                                    if (gallery.GalleryID > 0)
                                                                        NewsGalleryContentController.AddGalleryToArticle(article.ArticleID, gallery.GalleryID);
                                                                }
                                                                break;
                                                            case "Chameleon Slider":

                                                                // This case and the following ones have their own
                                                                // try with an empty catch. Their failures are not
                                                                // logged, and the token thumbnails still run.
                                                                try
                                                                {
                                                                    var chameleonController = new ChameleonController();

                                                                    var chameleonSettings = new ChameleonController.ChameleonSettings();
                                                                    chameleonSettings.PortalID = this.PortalId;
                                                                    chameleonSettings.ModuleID = null;
                                                                    chameleonSettings.ArticleID = article.ArticleID;

                                                                    var settingsIntegerValue = 0;

                                                                    // Sizes and quality are set only from texts that
                                                                    // parse.
                                                                    if (int.TryParse(tbxGalleryWidth.Text, out settingsIntegerValue))
                                                                        chameleonSettings.MainImageWidth = settingsIntegerValue;

                                                                    if (int.TryParse(tbxGalleryHeight.Text, out settingsIntegerValue))
                                                                        chameleonSettings.MainImageHeight = settingsIntegerValue;

                                                                    // Height reference, resize mode and lightbox come
                                                                    // from Enum.Parse on the selected values.
                                                                    chameleonSettings.HeightReference = ((ChameleonController.HeightReference)Enum.Parse(typeof(ChameleonController.HeightReference), this.ddlChameleonGalleryHeightType.SelectedValue));
                                                                    chameleonSettings.Theme = this.ddlChameleonGalleryThemeSelect.SelectedValue;
                                                                    chameleonSettings.ThemeStyle = this.ddlChameleonGalleryThemeSelectStyling.SelectedValue;

                                                                    chameleonSettings.Template = this.ddlChameleonLayout.SelectedValue;

                                                                    if (int.TryParse(tbxChameleonResponsiveMainImageWidth.Text, out settingsIntegerValue))
                                                                        chameleonSettings.ResponsiveMainImageWidth = settingsIntegerValue;

                                                                    if (int.TryParse(tbxChameleonResponsiveMainImageHeight.Text, out settingsIntegerValue))
                                                                        chameleonSettings.ResponsiveMainImageHeight = settingsIntegerValue;
                                                                    if (int.TryParse(this.tbChameleonJpegQuality.Text, out settingsIntegerValue))
                                                                        chameleonSettings.JpegQuality = settingsIntegerValue;

                                                                    chameleonSettings.MainImageResizeMode = ((ChameleonController.MainImageResizeModeMethods)Enum.Parse(typeof(ChameleonController.MainImageResizeModeMethods), this.rblChameleonResizeMethod.SelectedValue));
                                                                    chameleonSettings.GalleryLightbox = (GalleryLightboxType)Enum.Parse(typeof(GalleryLightboxType), this.rblGalleryLightbox.SelectedValue);

                                                                    if (this.cbChameleonOpenDetailsInGravityGallery.Checked)
                                                                    {
                                                                        chameleonSettings.ShowLinkToGravityGallery = true;
                                                                        if (this.ddlChameleonGravityGalleryInstances.SelectedValue != "-1")
                                                                        {
                                                                            var tabModuleIdsArray = this.ddlChameleonGravityGalleryInstances.SelectedValue.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                                                                            var gravityModuleId = 0;
                                                                            if (int.TryParse(tabModuleIdsArray[0], out settingsIntegerValue) && int.TryParse(tabModuleIdsArray[1], out gravityModuleId))
                                                                            {
                                                                                chameleonSettings.GravityModuleTabId = settingsIntegerValue;
                                                                                chameleonSettings.GravityModuleModuleId = gravityModuleId;
                                                                            }
                                                                        }
                                                                    }
                                                                    else
                                                                        chameleonSettings.ShowLinkToGravityGallery = false;

                                                                    // CalculateAndSaveSettings stores the settings. They
                                                                    // are read back afterwards, so the sizes used for
                                                                    // resizing below come from storage.
                                                                    chameleonController.CalculateAndSaveSettings(chameleonSettings);

                                                                    //  reload the calculated settings
                                                                    if (this.IntegratedGalleries.Count > 0)
                                                                    {
                                                                        // The settings are read back with the last flag true
                                                                        // when more than one gallery is integrated, and
                                                                        // false for exactly one.
                                                                        if (this.IntegratedGalleries.Count == 1)
                                                                            chameleonSettings = chameleonController.GetSettings(this.PortalId, null, article.ArticleID, false);
                                                                        else
                                                                            chameleonSettings = chameleonController.GetSettings(this.PortalId, null, article.ArticleID, true);
                                                                    }

                                                                    foreach (ArticleIntegratedGallery gallery in this.IntegratedGalleries)
                                                                    {
                                                                        // Only positive gallery IDs are processed.
                                                                        if (int.TryParse(gallery.GalleryID.ToString(), out settingsIntegerValue) && settingsIntegerValue > 0)
                                                                        {
                                                                            // Images come back as a DataSet whose first table
                                                                            // holds one row per item.
                                                                            var images = DataAccess.GetImagesFromGallery(settingsIntegerValue);

                                                                            NewsGalleryContentController.AddGalleryToArticle(article.ArticleID, settingsIntegerValue);

                                                                            // Each row is resized three times: panel size,
                                                                            // slide-show thumbnail size and 100 by 100. A row
                                                                            // marked "video" takes its source from FileName, and
                                                                            // any other row from ShortEmbedUrl. A failing row is
                                                                            // skipped and the rest continue.
                                                                            foreach (DataRow row in images.Tables[0].Rows)
                                                                            {
                                                                                try
                                                                                {
                                                                                    if (row["MediaType"].ToString() == "video")
                                                                                    {
                                                                                        NewsData.SmartResizeAndCropArticleWithSizeName(this.PortalSettings.HomeDirectoryMapPath, this.PortalSettings.HomeDirectory, Server.MapPath(row["FileName"].ToString()), chameleonSettings.ImapgePanelWidth, chameleonSettings.ImapgePanelHeight, article.ArticleID, this.ModuleId, chameleonSettings.JpegQuality, "", this.GetModuleSettings().CropResizeMode, false, 95);
                                                                                        NewsData.SmartResizeAndCropArticleWithSizeName(this.PortalSettings.HomeDirectoryMapPath, this.PortalSettings.HomeDirectory, Server.MapPath(row["FileName"].ToString()), chameleonSettings.SSThumbImageWidth, chameleonSettings.SSThumbImageHeight, article.ArticleID, this.ModuleId, chameleonSettings.JpegQuality, "", this.GetModuleSettings().CropResizeMode, false, 95);
                                                                                        NewsData.SmartResizeAndCropArticleWithSizeName(this.PortalSettings.HomeDirectoryMapPath, this.PortalSettings.HomeDirectory, Server.MapPath(row["FileName"].ToString()), 100, 100, article.ArticleID, this.ModuleId, chameleonSettings.JpegQuality, "", this.GetModuleSettings().CropResizeMode, false, 95);
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        NewsData.SmartResizeAndCropArticleWithSizeName(this.PortalSettings.HomeDirectoryMapPath, this.PortalSettings.HomeDirectory, Server.MapPath(row["ShortEmbedUrl"].ToString()), chameleonSettings.ImapgePanelWidth, chameleonSettings.ImapgePanelHeight, article.ArticleID, this.ModuleId, chameleonSettings.JpegQuality, "", this.GetModuleSettings().CropResizeMode, false, 95);
                                                                                        NewsData.SmartResizeAndCropArticleWithSizeName(this.PortalSettings.HomeDirectoryMapPath, this.PortalSettings.HomeDirectory, Server.MapPath(row["ShortEmbedUrl"].ToString()), chameleonSettings.SSThumbImageWidth, chameleonSettings.SSThumbImageHeight, article.ArticleID, this.ModuleId, chameleonSettings.JpegQuality, "", this.GetModuleSettings().CropResizeMode, false, 95);
                                                                                        NewsData.SmartResizeAndCropArticleWithSizeName(this.PortalSettings.HomeDirectoryMapPath, this.PortalSettings.HomeDirectory, Server.MapPath(row["ShortEmbedUrl"].ToString()), 100, 100, article.ArticleID, this.ModuleId, chameleonSettings.JpegQuality, "", this.GetModuleSettings().CropResizeMode, false, 95);
                                                                                    }
                                                                                }
                                                                                catch
                                                                                {
                                                                                }
                                                                            }

                                                                            // The DataSet is disposed once its rows are done.
                                                                            images.Dispose();
                                                                        }
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                                break;
                                                            case "Lightbox Gallery":
                                                                try
                                                                {
                                                                    // Same shape as the previous case: settings from the
                                                                    // form are saved, then each gallery is linked and
                                                                    // its images resized to the thumbnail size and to
                                                                    // 100 by 100.
                                                                    var lightboxController = new LightboxController();

                                                                    var lightboxSettings = new LightboxController.LightboxSettings();

                                                                    lightboxSettings.PortalID = this.PortalId;
                                                                    lightboxSettings.ModuleID = null;
                                                                    lightboxSettings.ArticleID = article.ArticleID;
                                                                    int settingsIntegerValue = 100;

                                                                    if (int.TryParse(tbGIThumbnailWidth.Text, out settingsIntegerValue))
                                                                        lightboxSettings.ThumbWidth = settingsIntegerValue;

                                                                    if (int.TryParse(tbGIThumbnailHeight.Text, out settingsIntegerValue))
                                                                        lightboxSettings.ThumbHeight = settingsIntegerValue;

                                                                    if (int.TryParse(tbGIJpegQuality.Text, out settingsIntegerValue))
                                                                        lightboxSettings.JpegQuality = settingsIntegerValue;

                                                                    if (int.TryParse(tbNumberOfColumns.Text, out settingsIntegerValue))
                                                                        lightboxSettings.NumOfColumns = settingsIntegerValue;

                                                                    if (int.TryParse(tbGIItemsPerPage.Text, out settingsIntegerValue))
                                                                        lightboxSettings.ItemsPerPage = settingsIntegerValue;

                                                                    // An empty theme selection stores "Light".
                                                                    if (ddlGalleryTheme.SelectedValue == null || ddlGalleryTheme.SelectedValue == "")
                                                                        lightboxSettings.GalleryTheme = "Light";
                                                                    else
                                                                        lightboxSettings.GalleryTheme = ddlGalleryTheme.SelectedValue;
                                                                    lightboxSettings.ShowTitle = this.cbGIDisplayItemTitle.Checked;
                                                                    lightboxSettings.ShowDescription = this.cbGIDisplayItemDescription.Checked;
                                                                    lightboxSettings.ShowLightBoxTitle = this.cbGIDisplayItemTitleLightBox.Checked;
                                                                    lightboxSettings.ShowLightBoxDescription = this.cbGIDisplayItemDescriptionLightBox.Checked;
                                                                    lightboxSettings.ThumbnailResizeMethod = (LightboxResizeMethods)Enum.Parse(typeof(LightboxResizeMethods), this.rblLightboxGalleryResizeMethod.SelectedValue);
                                                                    // Responsive unless the layout choice is
                                                                    // "FixedWidth".
                                                                    lightboxSettings.Responsive = (rblFixedResponsiveLayoutTypeSelect.SelectedValue == "FixedWidth" ? false : true);
                                                                    lightboxSettings.GalleryLightbox = (GalleryLightboxType)Enum.Parse(typeof(GalleryLightboxType), this.rblGalleryLightbox.SelectedValue);

                                                                    lightboxController.InsertUpdateSettings(lightboxSettings);

                                                                    foreach (ArticleIntegratedGallery gallery in this.IntegratedGalleries)
                                                                    {
                                                                        if (int.TryParse(gallery.GalleryID.ToString(), out settingsIntegerValue) && settingsIntegerValue > 0)
                                                                        {
                                                                            var images = DataAccess.GetImagesFromGallery(settingsIntegerValue);

                                                                            NewsGalleryContentController.AddGalleryToArticle(article.ArticleID, settingsIntegerValue);

                                                                            foreach (DataRow row in images.Tables[0].Rows)
                                                                            {
                                                                                try
                                                                                {
                                                                                    if (row["MediaType"].ToString() == "video")
                                                                                    {
                                                                                        NewsData.SmartResizeAndCropArticleWithSizeName(this.PortalSettings.HomeDirectoryMapPath, this.PortalSettings.HomeDirectory, Server.MapPath(row["FileName"].ToString()), lightboxSettings.ThumbWidth, lightboxSettings.ThumbHeight, article.ArticleID, this.ModuleId, lightboxSettings.JpegQuality, "", this.GetModuleSettings().CropResizeMode, false, 95);
                                                                                        NewsData.SmartResizeAndCropArticleWithSizeName(this.PortalSettings.HomeDirectoryMapPath, this.PortalSettings.HomeDirectory, Server.MapPath(row["FileName"].ToString()), 100, 100, article.ArticleID, this.ModuleId, lightboxSettings.JpegQuality, "", this.GetModuleSettings().CropResizeMode, false, 95);
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        NewsData.SmartResizeAndCropArticleWithSizeName(this.PortalSettings.HomeDirectoryMapPath, this.PortalSettings.HomeDirectory, Server.MapPath(row["ShortEmbedUrl"].ToString()), lightboxSettings.ThumbWidth, lightboxSettings.ThumbHeight, article.ArticleID, this.ModuleId, lightboxSettings.JpegQuality, "", this.GetModuleSettings().CropResizeMode, false, 95);
                                                                                        NewsData.SmartResizeAndCropArticleWithSizeName(this.PortalSettings.HomeDirectoryMapPath, this.PortalSettings.HomeDirectory, Server.MapPath(row["ShortEmbedUrl"].ToString()), 100, 100, article.ArticleID, this.ModuleId, lightboxSettings.JpegQuality, "", this.GetModuleSettings().CropResizeMode, false, 95);
                                                                                    }
                                                                                }
                                                                                catch
                                                                                {
                                                                                }
                                                                            }

                                                                            images.Dispose();
                                                                        }
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                                break;
                                                            case "LanraVex AudioGallery":
                                                                try
                                                                {
                                                                    // Audio gallery: settings and gallery links only,
                                                                    // with no image resizing.
                                                                    var controller = new AudioGalleryController();

                                                                    var settings = new AudioGalleryController.AudioGallerySettings();

                                                                    settings.PortalID = this.PortalId;
                                                                    settings.ModuleID = null;
                                                                    settings.ArticleID = article.ArticleID;
                                                                    int settingsIntegerValue = 100;

                                                                    if (int.TryParse(tbGIThumbnailWidth.Text, out settingsIntegerValue))
                                                                        settings.ThumbWidth = settingsIntegerValue;

                                                                    if (int.TryParse(tbGIThumbnailHeight.Text, out settingsIntegerValue))
                                                                        settings.ThumbHeight = settingsIntegerValue;

                                                                    if (int.TryParse(tbNumberOfColumns.Text, out settingsIntegerValue))
                                                                        settings.NumOfColumns = settingsIntegerValue;

                                                                    if (int.TryParse(tbGIItemsPerPage.Text, out settingsIntegerValue))
                                                                        settings.ItemsPerPage = settingsIntegerValue;

                                                                    if (ddlGalleryTheme.SelectedValue == null || ddlGalleryTheme.SelectedValue == "")
                                                                        settings.GalleryTheme = "Light";
                                                                    else
                                                                        settings.GalleryTheme = ddlGalleryTheme.SelectedValue;
                                                                    settings.ShowTitle = this.cbGIDisplayItemTitle.Checked;
                                                                    settings.ShowDescription = this.cbGIDisplayItemDescription.Checked;

                                                                    controller.InsertUpdateSettings(settings);

                                                                    foreach (ArticleIntegratedGallery gallery in this.IntegratedGalleries)
                                                                    {
                                                                        if (int.TryParse(gallery.GalleryID.ToString(), out settingsIntegerValue) && settingsIntegerValue > 0)
                                                                            NewsGalleryContentController.AddGalleryToArticle(article.ArticleID, settingsIntegerValue);
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                                break;
                                                            case "LanraVex VideoGallery":
                                                                try
                                                                {
                                                                    // Video gallery: same as the audio case, with its
                                                                    // own controller and settings type.
                                                                    var controller = new VideoGalleryController();

                                                                    var settings = new VideoGalleryController.VideoGallerySettings();

                                                                    settings.PortalID = this.PortalId;
                                                                    settings.ModuleID = null;
                                                                    settings.ArticleID = article.ArticleID;
                                                                    int settingsIntegerValue = 100;

                                                                    if (int.TryParse(tbGIThumbnailWidth.Text, out settingsIntegerValue))
                                                                        settings.ThumbWidth = settingsIntegerValue;

                                                                    if (int.TryParse(tbGIThumbnailHeight.Text, out settingsIntegerValue))
                                                                        settings.ThumbHeight = settingsIntegerValue;

                                                                    if (int.TryParse(tbNumberOfColumns.Text, out settingsIntegerValue))
                                                                        settings.NumOfColumns = settingsIntegerValue;

                                                                    if (int.TryParse(tbGIItemsPerPage.Text, out settingsIntegerValue))
                                                                        settings.ItemsPerPage = settingsIntegerValue;

                                                                    if (ddlGalleryTheme.SelectedValue == null || ddlGalleryTheme.SelectedValue == "")
                                                                        settings.GalleryTheme = "Light";
                                                                    else
                                                                        settings.GalleryTheme = ddlGalleryTheme.SelectedValue;
                                                                    settings.ShowTitle = this.cbGIDisplayItemTitle.Checked;
                                                                    settings.ShowDescription = this.cbGIDisplayItemDescription.Checked;

                                                                    controller.InsertUpdateSettings(settings);

                                                                    foreach (ArticleIntegratedGallery gallery in this.IntegratedGalleries)
                                                                    {
                                                                        if (int.TryParse(gallery.GalleryID.ToString(), out settingsIntegerValue) && settingsIntegerValue > 0)
                                                                            NewsGalleryContentController.AddGalleryToArticle(article.ArticleID, settingsIntegerValue);
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                                break;
                                                        }
                                                    }

                                                    //  thumbnails for gallery tokens in text and summary
                                                    NewsGalleryData.CreateImageThumbsForGalleryToken(this.PortalSettings, this.GetModuleSettings(), this.txtContent.Text, article.ArticleID);
                                                    NewsGalleryData.CreateImageThumbsForGalleryToken(this.PortalSettings, this.GetModuleSettings(), article.Summary, article.ArticleID);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  event declaration
                                            try
                                            {
                                                // The event row is written only under the same
                                                // condition that set EventArticle. Its dates come
                                                // from eventDateRange, filled during the checks.
                                                if (this.GetPermissions().Events && this.cbIsArticleEvent.Checked)
                                                {
                                                    //  event object
                                                    var articleEvent = new Events.ArticleEvent();
                                                    articleEvent.ArticleID = article.ArticleID;
                                                    // The whole-day, show-end-date and recurrence flags
                                                    // are copied straight from their boxes.
                                                    articleEvent.WhloeDay = this.cbAllDayEvent.Checked;
                                                    articleEvent.ShowEndDate = this.cbShowEndDate.Checked;
                                                    articleEvent.Recurring = this.cbRecurringEvent.Checked;
                                                    // Defaults for a one-off event: no end type and one
                                                    // upcoming occurrence. The recurrence settings below
                                                    // replace them.
                                                    articleEvent.RecurringEndType = 0;
                                                    articleEvent.UpcomingOccurrences = 1;

                                                    if (articleEvent.Recurring)
                                                    {
                                                        var parsedValue = 0;
                                                        //  day;week;month;year
                                                        switch ((EventRecurringType)Convert.ToByte(this.rblRecurringEventType.SelectedValue))
                                                        {
                                                            // Daily: the event repeats every n days, with n set
                                                            // to 2 when the box is not a number.
                                                            case EventRecurringType.daily:
                                                                articleEvent.RecurringType = EventRecurringType.daily;
                                                                if (int.TryParse(this.tbxDailyRecurringEventDays.Text, out parsedValue))
                                                                    articleEvent.RecurringDay = parsedValue;
                                                                else
                                                                    articleEvent.RecurringDay = 2;
                                                                break;
                                                            case EventRecurringType.weekly:
                                                                articleEvent.RecurringType = EventRecurringType.weekly;
                                                                // Weekly: the event repeats every n weeks, with n
                                                                // set to 1 when the box is not a number.
                                                                if (int.TryParse(this.tbxWeeklyRecurringEventWeeks.Text, out parsedValue))
                                                                    articleEvent.RecurringWeek = parsedValue;
                                                                else
                                                                    articleEvent.RecurringWeek = 1;

                                                                //  working days
                                                                var reccuringDaysList = new List<string>();
                                                                // Selected day values, without duplicates, are
                                                                // joined with commas and the trailing comma is cut,
                                                                // so days 1 and 3 give "1,3". When the join is
                                                                // empty, "1" is stored.
                                                                foreach (ListItem li in this.cblWeeklyRecurringEvent.Items)
                                                                    if (li.Selected && !reccuringDaysList.Contains(li.Value))
                                                                        reccuringDaysList.Add(li.Value);

                                                                foreach (string recDay in reccuringDaysList)
                                                                    articleEvent.RecurringWeekDays += recDay + ",";
                                                                if (articleEvent.RecurringWeekDays.Length > 0)
                                                                    articleEvent.RecurringWeekDays = articleEvent.RecurringWeekDays.Remove(articleEvent.RecurringWeekDays.Length - 1, 1); //  remove last ,
                                                                else
                                                                    articleEvent.RecurringWeekDays = "1";
                                                                break;
                                                            case EventRecurringType.monthly:
                                                                articleEvent.RecurringType = EventRecurringType.monthly;
                                                                // "0" means the n-th weekday of the month, with n
                                                                // from 1 to 5 and the weekday from 1 to 7. The other
                                                                // choice means a day number from 1 to 31.
                                                                // Out-of-range or non-numeric values become 1. The
                                                                // month interval is cast to byte without a range
                                                                // check, so 300 becomes 44.
                                                                if (this.rblMonthlyRecurringEventType.SelectedValue == "0")
                                                                {
                                                                    articleEvent.RecurringMonthType = (byte)MonthRecurringType.MonthlyType1;
                                                                    if (int.TryParse(this.ddlRepeatedOnEvery.SelectedValue, out parsedValue) && parsedValue > 0 && parsedValue < 6)
                                                                        articleEvent.RecurringMonthDay = (byte)parsedValue;
                                                                    else
                                                                        articleEvent.RecurringMonthDay = 1;
                                                                    if (int.TryParse(this.ddlRepeatedOnDay.SelectedValue, out parsedValue) && parsedValue > 0 && parsedValue < 8)
                                                                        articleEvent.RecurringMonthDayOfWeek = (byte)parsedValue;
                                                                    else
                                                                        articleEvent.RecurringMonthDayOfWeek = 1;
                                                                    if (int.TryParse(this.tbxOfEveryMonth.Text, out parsedValue))
                                                                        articleEvent.RecurringMonth = (byte)parsedValue;
                                                                    else
                                                                        articleEvent.RecurringMonth = 1;
                                                                }
                                                                else
                                                                {
                                                                    articleEvent.RecurringMonthType = (byte)MonthRecurringType.MonthyType2;
                                                                    if (int.TryParse(this.tbxRepeatedOnDay.Text, out parsedValue) && parsedValue > 0 && parsedValue < 32)
                                                                        articleEvent.RecurringMonthDay = (byte)parsedValue;
                                                                    else
                                                                        articleEvent.RecurringMonthDay = 1;
                                                                    if (int.TryParse(this.tbxOfEveryMonth.Text, out parsedValue))
                                                                        articleEvent.RecurringMonth = (byte)parsedValue;
                                                                    else
                                                                        articleEvent.RecurringMonth = 1;
                                                                }
                                                                break;
                                                            case EventRecurringType.yearly:
                                                                articleEvent.RecurringType = EventRecurringType.yearly;
                                                                // Yearly uses the same two shapes: a month from 1 to
                                                                // 12 with a day, or a month with the n-th weekday.
                                                                // Bad values become 1, and the yearly interval is
                                                                // fixed at 1.
                                                                if (this.rblYearlyRecurringEventType.SelectedValue == "0")
                                                                {
                                                                    articleEvent.RecurringYearType = (byte)YearRecurringType.YearlyType1;
                                                                    if (int.TryParse(this.ddlSimpleMonthOfYear.SelectedValue, out parsedValue) && parsedValue > 0 && parsedValue < 13)
                                                                        articleEvent.RecurringYearMonth = (byte)parsedValue;
                                                                    else
                                                                        articleEvent.RecurringYearMonth = 1;
                                                                    if (int.TryParse(this.tbxYearlyDayOfMonth.Text, out parsedValue))
                                                                        articleEvent.RecurringYearMonthDay = (byte)parsedValue;
                                                                    else
                                                                        articleEvent.RecurringYearMonthDay = 1;
                                                                }
                                                                else
                                                                {
                                                                    articleEvent.RecurringYearType = (byte)YearRecurringType.YearlyType2;
                                                                    if (int.TryParse(this.ddlComplexMonthOfYear.SelectedValue, out parsedValue) && parsedValue > 0 && parsedValue < 13)
                                                                        articleEvent.RecurringYearMonth = (byte)parsedValue;
                                                                    else
                                                                        articleEvent.RecurringYearMonth = 1;
                                                                    if (int.TryParse(this.ddlYearlyRepeatedOnDay.SelectedValue, out parsedValue) && parsedValue > 0 && parsedValue < 8)
                                                                        articleEvent.RecurringYearDayOfWeek = (byte)parsedValue;
                                                                    else
                                                                        articleEvent.RecurringYearDayOfWeek = 1;
                                                                    if (int.TryParse(this.ddlYearlyRepeatedOnEvery.Text, out parsedValue) && parsedValue > 0 && parsedValue < 6)
                                                                        articleEvent.RecurringYearMonthDay = (byte)parsedValue;
                                                                    else
                                                                        articleEvent.RecurringYearMonthDay = 1;
                                                                }
                                                                articleEvent.RecurringYear = 1;
                                                                break;
                                                            // Any other type value turns recurrence off for this
                                                            // event.
                                                            default:
                                                                articleEvent.Recurring = false;
                                                                break;
                                                        }

                                                        articleEvent.ReccuringInEditMode = this.cbReccuringInEditMode.Checked;

                                                        // Upcoming occurrences default to 1 unless the box
                                                        // holds a number.
                                                        if (int.TryParse(this.tbxUpcomingOccurrences.Text, out parsedValue))
                                                            articleEvent.UpcomingOccurrences = parsedValue;
                                                        else
                                                            articleEvent.UpcomingOccurrences = 1;

                                                        // End type "1" ends after a count, which is 2 when
                                                        // the box is not a positive number. "2" ends on a
                                                        // date converted to UTC. Any other value keeps end
                                                        // type 0.
                                                        if (this.rblRecurringEndType.SelectedValue == "1")
                                                        {
                                                            articleEvent.RecurringEndType = (byte)EventRecurringEndType.OccurreneceCount;
                                                            if (int.TryParse(this.tbxEndsAfterOcurrences.Text, out parsedValue) && parsedValue > 0)
                                                                articleEvent.EndsAfterOccurrences = parsedValue;
                                                            else
                                                                articleEvent.EndsAfterOccurrences = 2;
                                                        }
                                                        else if (this.rblRecurringEndType.SelectedValue == "2")
                                                        {
                                                            articleEvent.RecurringEndType = (byte)EventRecurringEndType.TillDate;
                                                            DateTime parsedDate = new DateTime();

                                                            // If the end-by text no longer parses here, the end
                                                            // falls back to one year after the converted start.
                                                            if (DateTime.TryParse(this.tbxRecurringEndByDate.Text, out parsedDate))
                                                                articleEvent.RecurringEndByDate = DateTimeHelper.ConvertDateTimeToUTC(parsedDate, PortalSettings, TimeZoneOffsetMinutes);
                                                            else
                                                                articleEvent.RecurringEndByDate = DateTimeHelper.ConvertDateTimeToUTC(eventDateRange.EventStartDate, PortalSettings, TimeZoneOffsetMinutes).AddYears(1);
                                                        }
                                                    }

                                                    // Start and end are the local values from the
                                                    // checks. The insert call receives the portal
                                                    // settings and offset along with them.
                                                    articleEvent.StartDate = eventDateRange.EventStartDate;
                                                    articleEvent.EndDate = eventDateRange.EventEndDate;

                                                    //  start and end day offsets for displaying multi day events
                                                    if (articleEvent.StartDate.Day != eventDateRange.EventStartDate.Day)
                                                    {
                                                        if (articleEvent.StartDate.Date < eventDateRange.EventStartDate.Date)
                                                        {
                                                            articleEvent.StartDateOffsetByDay = false;
                                                        }
                                                        else if (articleEvent.StartDate.Date > eventDateRange.EventStartDate.Date)
                                                        {
                                                            articleEvent.StartDateOffsetByDay = true;
                                                        }
                                                    }

                                                    if (articleEvent.EndDate.Day != eventDateRange.EventStartDate.Day)
                                                    {
                                                        if (articleEvent.EndDate.Date < eventDateRange.EventStartDate.Date)
                                                        {
                                                            articleEvent.EndDateOffsetByDay = false;
                                                        }
                                                        else if (articleEvent.EndDate.Date > eventDateRange.EventStartDate.Date)
                                                        {
                                                            articleEvent.EndDateOffsetByDay = true;
                                                        }
                                                    }

                                                    // The event is saved first, then the registration
                                                    // and post settings for the same article ID.
                                                    EvriRen.Modules.LanraVexNews.Events.EventsDataDB.InsertUpdateEventToArticle(articleEvent, this.PortalSettings, TimeZoneOffsetMinutes);
                                                    this.SaveEventRegistration(article.ArticleID);
                                                    this.SaveEventPostSettings(article.ArticleID);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  update profile with articles statistics
                                            try
                                            {
                                                // Author statistics go to the chosen author. An
                                                // existing profile gets its count updated; otherwise
                                                // a profile is created with empty text fields.
                                                if (AuthorProfileController.AuthorProfileExists(userId, this.PortalId))
                                                    DataAccess.UpdateAuthorArticleCount(userId, PortalId);
                                                else
                                                    DataAccess.AddNewAuthorProfile(PortalId, userId, "", "", "", "", "", "", "", 1, 0, "");
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  add permissions
                                            try
                                            {
                                                if (this.GetPermissions().AddPerArticle && this.cbAddPerArticlePermissions.Checked)
                                                {
                                                    // The author gets all four per-article rights.
                                                    DataAccess.AddUserToArticle(article.ArticleID, userId, true, true, true, true);

                                                    // anonymous user permissions are added separately
                                                    if (this.cbShowToUnauthorizedUser.Checked)
                                                        DataAccess.AddUserToArticle(article.ArticleID, null, this.cbShowToUnauthorizedUser.Checked, false, this.cbEventRegistrationToUnauthorizedUser.Checked, this.cbDocumentDownloadToUnauthorizedUser.Checked);

                                                    // Grid rows are written only when show or add is
                                                    // ticked. The show flag is passed as add or show, so
                                                    // granting add also grants viewing. A row whose
                                                    // hidden ID does not parse, or whose controls are
                                                    // missing, is skipped.
                                                    int itemID = 0;
                                                    //for users GridView
                                                    foreach (GridViewRow gvr in this.gvUserPermissions.Rows)
                                                    {
                                                        var hf = (HiddenField)gvr.FindControl("hfUserID");
                                                        if (int.TryParse(hf.Value, out itemID))
                                                        {
                                                            try
                                                            {
                                                                if (((CheckBox)gvr.FindControl("cbShowUser")).Checked || ((CheckBox)gvr.FindControl("cbAddPermission")).Checked)
                                                                    DataAccess.AddUserToArticle(article.ArticleID, itemID, ((CheckBox)gvr.FindControl("cbAddPermission")).Checked || ((CheckBox)gvr.FindControl("cbShowUser")).Checked, ((CheckBox)gvr.FindControl("cbAddPermission")).Checked, ((CheckBox)gvr.FindControl("cbEventRegistration")).Checked, ((CheckBox)gvr.FindControl("cbDocumentDownloadPermission")).Checked);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }

                                                    // Role rows follow the same rules, written with
                                                    // AddRoleToArticle.
                                                    foreach (GridViewRow gvr in this.gvRolePremissions.Rows)
                                                    {
                                                        var hf = (HiddenField)gvr.FindControl("hfRoleID");
                                                        if (int.TryParse(hf.Value, out itemID))
                                                        {
                                                            try
                                                            {
                                                                if (((CheckBox)gvr.FindControl("cbShowUser")).Checked || ((CheckBox)gvr.FindControl("cbAddPermission")).Checked)
                                                                    DataAccess.AddRoleToArticle(article.ArticleID, itemID, ((CheckBox)gvr.FindControl("cbAddPermission")).Checked || ((CheckBox)gvr.FindControl("cbShowUser")).Checked, ((CheckBox)gvr.FindControl("cbAddPermission")).Checked, ((CheckBox)gvr.FindControl("cbEventRegistration")).Checked, ((CheckBox)gvr.FindControl("cbDocumentDownloadPermission")).Checked);
                                                            }
                                                            catch
                                                            {
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  CF declaration
                                            try
                                            {
                                                if (this.GetPermissions().CustomFields)
                                                {
                                                    // Values are saved only when a group was set on the
                                                    // article and the template group ID is not 0.
                                                    if (article.CFGroupeID != null && this.GetTemplateGroupId() != 0) // ok, we have fields
                                                    {
                                                        SaveCustomFieldValues(this.TemplateCustomFields, article.ArticleID, (int)article.CFGroupeID, 0, false);
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  google map declaration
                                            try
                                            {
                                                // The token drops its last character before
                                                // splitting. Part 1 holds two values split on ':',
                                                // stored as longitude then latitude. Parts 2 to 6
                                                // give type, zoom, scroll wheel, width and height
                                                // from their second piece, and part 7 is kept whole.
                                                // Zoom, width and height go through Convert.ToInt32,
                                                // so a non-number throws and the map is only logged,
                                                // not saved.
                                                if (this.GetPermissions().GoogleMap && this.hfGooglemapTokenGenerated.Value != "")
                                                {
                                                    var googlemaptokenArray = this.hfGooglemapTokenGenerated.Value.Substring(0, this.hfGooglemapTokenGenerated.Value.Length - 1).Trim().Split('|'); //  remove last character
                                                    if (googlemaptokenArray.Length >= 8)
                                                    {
                                                        //  save googlemap settings here
                                                        var longitude = googlemaptokenArray[1].Split(':')[0];
                                                        var latitude = googlemaptokenArray[1].Split(':')[1];

                                                        var mapType = googlemaptokenArray[2].Split(':')[1];

                                                        var mapZoom = googlemaptokenArray[3].Split(':')[1];

                                                        var scrollwheel = googlemaptokenArray[4].Split(':')[1];

                                                        var mapWidth = googlemaptokenArray[5].Split(':')[1];

                                                        var mapHeight = googlemaptokenArray[6].Split(':')[1];

                                                        var pointData = googlemaptokenArray[7];

                                                        DataAccess.InsertUpdateGoogleMapData(this.PortalId, this.UserId, article.ArticleID, 0, longitude, latitude, mapType, Convert.ToInt32(mapZoom), scrollwheel, Convert.ToInt32(mapWidth), Convert.ToInt32(mapHeight), pointData, this.hfGooglemapTokenGenerated.Value);
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  Documents
                                            try
                                            {
                                                if (this.GetPermissions().DocumentUpload)
                                                {
                                                    try
                                                    {
                                                        // Temporary documents gathered on the page. The
                                                        // article folder is created only when there is at
                                                        // least one.
                                                        var tempDocuments = this.GetDocumentTemps();
                                                        if (tempDocuments.Count > 0)
                                                        {
                                                            //  create folder
                                                            if (!Directory.Exists(this.PortalSettings.HomeDirectoryMapPath + "NewsArticleDocuments/" + article.ArticleID))
                                                                Directory.CreateDirectory(this.PortalSettings.HomeDirectoryMapPath + "NewsArticleDocuments/" + article.ArticleID);

                                                            //  move files
                                                            foreach (var documentTemp in tempDocuments)
                                                            {
                                                                //  documents used by other articles are only added as a reference
                                                                if (documentTemp.InUseByOther)
                                                                {
                                                                    // A document already used by another article is only
                                                                    // linked by its DocEntryID. int.Parse throws on
                                                                    // non-numeric text, and that throw ends the whole
                                                                    // document loop and skips the temp folder delete.
                                                                    EvriRen.Modules.LanraVexNews.Documents.DocumentController.InsertArticleDocumentItem(article.ArticleID, int.Parse(documentTemp.DocEntryID));
                                                                }
                                                                else
                                                                {
                                                                    // Files are moved from the temp folder named by
                                                                    // hfGUID into the article's folder by swapping that
                                                                    // path segment. A temp path of
                                                                    // .../NewsArticleDocuments/g1/report.pdf, with GUID
                                                                    // g1 and article 57, becomes
                                                                    // .../NewsArticleDocuments/57/report.pdf.
                                                                    var fi = new FileInfo(Server.MapPath(documentTemp.FilePath));
                                                                    // A file missing from the temp folder gets no
                                                                    // record.
                                                                    if (fi.Exists)
                                                                    {
                                                                        var newFilePath = documentTemp.FilePath.Replace("NewsArticleDocuments/" + Path.GetFileName(this.hfGUID.Value), @"NewsArticleDocuments/" + article.ArticleID);

                                                                        try
                                                                        {
                                                                            // A failed move is ignored. The existence check
                                                                            // below then decides whether a record is written.
                                                                            File.Move(Server.MapPath(documentTemp.FilePath), Server.MapPath(newFilePath));
                                                                        }
                                                                        catch
                                                                        {
                                                                        }

                                                                        fi = new FileInfo(Server.MapPath(newFilePath));
                                                                        if (fi.Exists)
                                                                        {
                                                                            var articleDocument = new ArticleDocument();
                                                                            articleDocument.PortalID = this.PortalId;
                                                                            articleDocument.UserID = this.UserId;
                                                                            articleDocument.FilePath = newFilePath;
                                                                            articleDocument.FileName = documentTemp.FileName;
                                                                            articleDocument.FileExtension = documentTemp.FileExtension;
                                                                            // Title and description are HTML-encoded before
                                                                            // storing.
                                                                            articleDocument.Title = HttpUtility.HtmlEncode(documentTemp.Title);
                                                                            articleDocument.Description = HttpUtility.HtmlEncode(documentTemp.Description);
                                                                            articleDocument.FileSize = fi.Length;
                                                                            articleDocument.Visible = documentTemp.Visible;
                                                                            articleDocument.Target = (LinkTarget)((int)documentTemp.Target);
                                                                            // A document is available in all languages when
                                                                            // localization is off, no locales were chosen, or
                                                                            // the choice is "All".
                                                                            if (!LocalizationEnabled || string.IsNullOrEmpty(documentTemp.SelectedLocales) || (LocalizationEnabled && documentTemp.SelectedLocales == "All"))
                                                                                articleDocument.AllLanguages = true;
                                                                            else
                                                                                articleDocument.AllLanguages = false;
                                                                            if (String.IsNullOrEmpty(documentTemp.SelectedRolePermissions))
                                                                                articleDocument.HasRolePermissions = false;
                                                                            else
                                                                                articleDocument.HasRolePermissions = true;

                                                                            // InsertDocument returns the new ID. On a
                                                                            // non-positive ID, the moved file is deleted.
                                                                            var documentId = EvriRen.Modules.LanraVexNews.Documents.DocumentController.InsertDocument(articleDocument);

                                                                            if (documentId > 0)
                                                                            {
                                                                                var documentItemId = EvriRen.Modules.LanraVexNews.Documents.DocumentController.InsertArticleDocumentItem(article.ArticleID, documentId);
                                                                                if (documentItemId == 0)
                                                                                {
                                                                                    //  if all locales, documentLocale is not needed
                                                                                    if (!articleDocument.AllLanguages)
                                                                                    {
                                                                                        // One locale row is written per chosen locale code,
                                                                                        // reusing the same object with only LocaleCode
                                                                                        // changed.
                                                                                        var selectedLocales = documentTemp.SelectedLocales.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                                                                        var documentLocale = new DocumentLocale();
                                                                                        documentLocale.DocumentID = Convert.ToInt32(documentId);
                                                                                        //  add only the chosen locales
                                                                                        foreach (var locale in selectedLocales)
                                                                                        {
                                                                                            documentLocale.LocaleCode = locale;
                                                                                            EvriRen.Modules.LanraVexNews.Documents.DocumentController.InsertDocumentLocale(documentLocale);
                                                                                        }
                                                                                    }

                                                                                    //  insert roles
                                                                                    if (articleDocument.HasRolePermissions)
                                                                                    {
                                                                                        // Numeric entries become role permissions, and
                                                                                        // "regusersOnly" becomes one with a null role. Other
                                                                                        // entries are ignored.
                                                                                        var selectedPermissions = documentTemp.SelectedRolePermissions.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                                                                        var documentLocale = new DocumentLocale();
                                                                                        documentLocale.DocumentID = Convert.ToInt32(documentId);

                                                                                        foreach (var permission in selectedPermissions)
                                                                                        {
                                                                                            int parsedPermissionId;
                                                                                            if (int.TryParse(permission, out parsedPermissionId))
                                                                                                EvriRen.Modules.LanraVexNews.Documents.DocumentController.InsertDocumentRolePermission(documentId, parsedPermissionId);
                                                                                            else if (permission == "regusersOnly")
                                                                                                EvriRen.Modules.LanraVexNews.Documents.DocumentController.InsertDocumentRolePermission(documentId, null);
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                            else //  delete document
                                                                            {
                                                                                try
                                                                                {
                                                                                    fi.Delete();
                                                                                }
                                                                                catch
                                                                                {
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }

                                                        //  delete temp folder
                                                        var tempDocumentsFolder = Server.MapPath(PortalSettings.HomeDirectory + "NewsArticleDocuments/" + this.hfGUID.Value);
                                                        // hfGUID comes from the page, so the folder is
                                                        // deleted recursively only if it exists and its full
                                                        // path lies strictly inside NewsArticleDocuments. A
                                                        // value of ".." resolves to the home directory, so
                                                        // that folder is left alone.
                                                        if (IsInsideFolder(Server.MapPath(PortalSettings.HomeDirectory + "NewsArticleDocuments/"), tempDocumentsFolder) && Directory.Exists(tempDocumentsFolder))
                                                        {
                                                            Directory.Delete(tempDocumentsFolder, true);
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  links
                                            try
                                            {
                                                if (this.GetPermissions().Links)
                                                {
                                                    try
                                                    {
                                                        // Temporary links gathered on the page. Any failure
                                                        // in this loop goes to the empty catch, which stops
                                                        // the remaining links without logging.
                                                        var tempLinks = this.GetLinkTemps();
                                                        if (tempLinks.Count > 0)
                                                        {
                                                            foreach (var linkTemp in tempLinks)
                                                            {
                                                                if (linkTemp.InUseByOther)
                                                                {
                                                                    // Links already used by other articles are only
                                                                    // attached by ID.
                                                                    EvriRen.Modules.LanraVexNews.NewsLinksDB.InsertArticleLinkItem(article.ArticleID, int.Parse(linkTemp.LinkID));
                                                                }
                                                                else
                                                                {
                                                                    var link = new Link();
                                                                    link.PortalID = this.PortalId;
                                                                    link.UserID = this.UserId;
                                                                    link.Title = HttpUtility.HtmlEncode(linkTemp.Title);
                                                                    link.Description = HttpUtility.HtmlEncode(linkTemp.Description);
                                                                    link.Target = (LinkTarget)((int)linkTemp.Target);
                                                                    link.Type = (LinkType)((int)linkTemp.Type);
                                                                    link.Visible = linkTemp.Visible;
                                                                    var addLink = false;

                                                                    switch (link.Type)
                                                                    {
                                                                        case LinkType.URL:
                                                                            try
                                                                            {
                                                                                if (linkTemp.URL.Contains("://"))
                                                                                    link.URL = linkTemp.URL;
                                                                                else
                                                                                    link.URL = linkTemp.Protocol + "://" + linkTemp.URL;
                                                                                if (Uri.IsWellFormedUriString(link.URL, UriKind.RelativeOrAbsolute))
                                                                                {
                                                                                    UriBuilder uri = new UriBuilder(link.URL);
                                                                                    if (uri.Uri.IsDefaultPort)
                                                                                        link.URL = uri.Uri.Host + uri.Uri.PathAndQuery + uri.Uri.Fragment;
                                                                                    else
                                                                                        link.URL = uri.Uri.Host + ":" + uri.Uri.Port + uri.Uri.PathAndQuery + uri.Uri.Fragment;
                                                                                    link.Protocol = uri.Uri.Scheme;
                                                                                    addLink = true;
                                                                                }
                                                                            }
                                                                            catch { }
                                                                            break;
                                                                        case LinkType.PAGE:
                                                                            // Page links need only the tab ID.
                                                                            link.TabID = linkTemp.TabID;
                                                                            addLink = true;
                                                                            break;
                                                                        case LinkType.ARTICLE:
                                                                            // An article link is kept only if GetArticle finds
                                                                            // that article for this portal with the current
                                                                            // settings and permissions.
                                                                            var newsDataController = new NewsDataController(this.PortalSettings, this.UserInfo, this.GetNewsPortalConfig().DaylightSavingTime);
                                                                            var linkedArticle = newsDataController.GetArticle(this.PortalId, this.GetModuleSettings(), this.GetPermissions(), linkTemp.ArticleID);
                                                                            if (linkedArticle != null)
                                                                            {
                                                                                link.ArticleID = linkedArticle.ArticleID;
                                                                                addLink = true;
                                                                            }
                                                                            break;
                                                                    }

                                                                    if (addLink)
                                                                    {
                                                                        if (!LocalizationEnabled || string.IsNullOrEmpty(linkTemp.SelectedLocales) || (LocalizationEnabled && linkTemp.SelectedLocales == "All"))
                                                                            link.AllLanguages = true;
                                                                        else
                                                                            link.AllLanguages = false;

                                                                        // A returned ID of 0 means neither the article link
                                                                        // item nor any locale rows are written.
                                                                        var linkId = NewsLinksDB.InsertLink(link);
                                                                        if (linkId != 0)
                                                                        {
                                                                            NewsLinksDB.InsertArticleLinkItem(article.ArticleID, linkId);

                                                                            if (!link.AllLanguages)
                                                                            {
                                                                                // Locale rows are written as for documents: one per
                                                                                // chosen code, on a reused object.
                                                                                var selectedLocales = linkTemp.SelectedLocales.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                                                                var documentLocale = new LinkLocale();
                                                                                documentLocale.LinkID = Convert.ToInt32(linkId);
                                                                                //  add only the chosen locales
                                                                                foreach (var locale in selectedLocales)
                                                                                {
                                                                                    documentLocale.LocaleCode = locale;
                                                                                    NewsLinksDB.InsertLinkLocale(documentLocale);
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  tags
                                            try
                                            {
                                                if (this.GetPermissions().Tags)
                                                {
                                                    try
                                                    {
                                                        // Tags are trimmed, cleaned of invalid hex
                                                        // characters and de-duplicated with a case-sensitive
                                                        // Contains. "News, news , News" yields "News" and
                                                        // "news". AddNewTag returns an ID, and 0 links
                                                        // nothing.
                                                        var tagWords = this.tbTags.Text.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                                        var tagsToAdd = new List<string>();
                                                        var tagToAdd = string.Empty;
                                                        foreach (string tagWord in tagWords)
                                                        {
                                                            tagToAdd = StringHelpers.CleanInvalidHexadecimalChars(tagWord.Trim());
                                                            if (tagToAdd.Length > 0 && !tagsToAdd.Contains(tagToAdd))
                                                                tagsToAdd.Add(tagToAdd);
                                                        }
                                                        foreach (string tagName in tagsToAdd)
                                                        {
                                                            int newTagId = DataAccess.AddNewTag(this.PortalId, tagName);
                                                            if (newTagId != 0)
                                                            {
                                                                DataAccess.AddLanraVexNewsTagsItems(article.ArticleID, newTagId);
                                                            }
                                                        }
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  personalization
                                            try
                                            {
                                                // Runs for a signed-in user (UserId not -1) with a
                                                // nonzero author ID. Each selected numeric group
                                                // gets a news group item, then the dropdown decides
                                                // the security entries. Unlike the gallery security
                                                // above, a value matching no branch falls back to
                                                // the edit-rights-for-all entry.
                                                if (this.UserId != -1 && userId != 0)
                                                {
                                                    //  add to all selected groups
                                                    var SocialGroupId = 0;
                                                    foreach (ListItem li in this.lbSocialSecurityGroups.Items)
                                                        if (li.Selected && int.TryParse(li.Value, out SocialGroupId))
                                                            DataAccess.InsertNewsSocialGroupItem(SocialGroupId, article.ArticleID);

                                                    //  friends
                                                    if (this.ddlSocialSecuritySelect.SelectedValue == "All Users with Edit Rights")
                                                    {
                                                        DataAccess.InsertNewsSocialSecurity(article.ArticleID, "All Users with Edit Rights");
                                                    }
                                                    else if (this.ddlSocialSecuritySelect.SelectedValue == "Article Author with Edit Rights")
                                                    {
                                                        DataAccess.InsertNewsSocialSecurity(article.ArticleID, "Article Author with Edit Rights");
                                                        DataAccess.InsertNewsSocialSecurity(article.ArticleID, "Article Author with Edit Rights:" + this.UserId);
                                                    }
                                                    else if (this.ddlSocialSecuritySelect.SelectedValue == "Selected User")
                                                    {
                                                        DataAccess.InsertNewsSocialSecurity(article.ArticleID, "Article Author with Edit Rights:" + this.UserId);
                                                        DataAccess.InsertNewsSocialSecurity(article.ArticleID, "Selected User:" + this.UserId);
                                                        DataAccess.InsertNewsSocialSecurity(article.ArticleID, "Selected User" + this.UserId);
                                                    }
                                                    else if (this.ddlSocialSecuritySelect.SelectedValue == "All Roles")
                                                    {
                                                        DataAccess.InsertNewsSocialSecurity(article.ArticleID, "Article Author with Edit Rights:" + this.UserId);
                                                        DataAccess.InsertNewsSocialSecurity(article.ArticleID, "All Roles");
                                                    }
                                                    else
                                                        DataAccess.InsertNewsSocialSecurity(article.ArticleID, "All Users with Edit Rights");
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  social networks
                                            try
                                            {
                                                // Posting needs the permission, a signed-in user, an
                                                // author ID other than -1 and a Published article,
                                                // which requires it to be both approved and active.
                                                if (this.GetPermissions().PostToSocialNetwork && userId != -1 && this.UserId != -1 && article.Published)
                                                {
                                                    //  post on at least one social network
                                                    if (cbPostToTwitter.Checked || cbPostToFacebook.Checked || cbPostToLinkedIn.Checked || cbPostToJournal.Checked)
                                                    {
                                                        string fwdString = string.Empty;
                                                        int fwdAuthorId = 0;
                                                        int targetProfileId = 0;
                                                        // A userid query value takes precedence over
                                                        // profileid. The value used sets the forward string
                                                        // and either fwdAuthorId or targetProfileId, so
                                                        // ?userid=12 gives "fwd=12" and fwdAuthorId 12.
                                                        if (this.Request.QueryString["userid"] != null || this.Request.QueryString["profileid"] != null)
                                                        {
                                                            var integerValue = 0;
                                                            if (this.Request.QueryString["userid"] != null && int.TryParse(this.Request.QueryString["userid"], out integerValue))
                                                            {
                                                                fwdString = "fwd=" + integerValue.ToString();
                                                                fwdAuthorId = integerValue;
                                                            }
                                                            else if (this.Request.QueryString["profileid"] != null && int.TryParse(this.Request.QueryString["profileid"], out integerValue))
                                                            {
                                                                fwdString = "profileid=" + integerValue.ToString();
                                                                targetProfileId = integerValue;
                                                            }
                                                        }

                                                        // When module approval is on or the publish date
                                                        // lies in the future, posts are queued instead of
                                                        // sent. A future date also makes sure the scheduler
                                                        // task exists, creating and adding it when
                                                        // GetSchedulerId returns 0.
                                                        if (this.GetModuleSettings().ApproveArticles || article.PublishDate > DateTime.UtcNow)
                                                        {
                                                            //  check if scheduler for social network posting exists, if not, create it
                                                            if (article.PublishDate > DateTime.UtcNow && SchedulerHelper.GetSchedulerId("PostSocialNetWorksTask") == 0)
                                                            {
                                                                DotNetNuke.Services.Scheduling.ScheduleItem scheduleItem = SchedulerHelper.CreateScheduleItem("PostSocialNetWorksTask", "EvriRen.Modules.LanraVexNews.Scheduler.SocialNetworkPoster, EvriRen.Modules.LanraVexNews", 60, 20);
                                                                DotNetNuke.Services.Scheduling.SchedulingProvider.Instance().AddSchedule(scheduleItem);
                                                            }

                                                            //  insert to temp and wait for approval or publish date
                                                            if (this.cbPostToLinkedIn.Checked)
                                                                DataAccess.InsertSocialNetworkPostTemp(this.ModuleId, article.ArticleID, (int)SocialNetworkType.LinkedIn, targetProfileId, fwdAuthorId);
                                                            if (this.cbPostToTwitter.Checked)
                                                                DataAccess.InsertSocialNetworkPostTemp(this.ModuleId, article.ArticleID, (int)SocialNetworkType.Twitter, targetProfileId, fwdAuthorId);
                                                            if (this.cbPostToFacebook.Checked)
                                                                DataAccess.InsertSocialNetworkPostTemp(this.ModuleId, article.ArticleID, (int)SocialNetworkType.Facebook, targetProfileId, fwdAuthorId);
                                                            // Journal entries are queued only for users in the
                                                            // journal view role, and the box is unticked
                                                            // afterwards.
                                                            if (this.cbPostToJournal.Checked)
                                                            {
                                                                if (this.CheckUserIsInJournalViewRole())
                                                                {
                                                                    int journalGroupId = 0;
                                                                    foreach (ListItem groupItem in this.lbSocialSecurityGroups.Items)
                                                                    {
                                                                        if (groupItem.Selected)
                                                                        {
                                                                            if (int.TryParse(groupItem.Value, out journalGroupId))
                                                                                DataAccess.InsertSocialNetworkPostTemp(this.ModuleId, article.ArticleID, (int)SocialNetworkType.Journal, journalGroupId, userId);
                                                                            journalGroupId++;
                                                                        }
                                                                    }
                                                                    if (journalGroupId == 0)
                                                                        DataAccess.InsertSocialNetworkPostTemp(this.ModuleId, article.ArticleID, (int)SocialNetworkType.Journal, 0, userId);
                                                                }
                                                                this.cbPostToJournal.Checked = false;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Immediate posting: an absolute image URL is built
                                                            // from the request host, using https when the
                                                            // request is secure and pointing at the moved main
                                                            // image.
                                                            var imageUrl = "";
                                                            if (!String.IsNullOrEmpty(article.ArticleImage))
                                                            {
                                                                if (Request.IsSecureConnection)
                                                                {
                                                                    imageUrl = string.Format("https://{0}{1}", Request.Url.Host, Page.ResolveUrl(PortalSettings.HomeDirectory + @"NewsArticleImages/" + article.ArticleID + @"/" + article.ArticleImage));
                                                                }
                                                                else
                                                                    imageUrl = string.Format("http://{0}{1}", Request.Url.Host, Page.ResolveUrl(PortalSettings.HomeDirectory + @"NewsArticleImages/" + article.ArticleID + @"/" + article.ArticleImage));
                                                            }

                                                            // Each network gets its own link from
                                                            // CreateSocialArticleLink, built with its
                                                            // SocialNetworkType and the forward data.
                                                            if (this.cbPostToTwitter.Checked)
                                                            {
                                                                TwitterApi.PostOnTwitter(
                                                                    PortalSettings, this.GetNewsPortalConfig(), this.GetModuleSettings(), article,
                                                                    LanraVexNewsLinkManager.CreateSocialArticleLink(PortalSettings, article, targetProfileId, SocialNetworkType.Twitter, fwdString, ModuleId, TabId, PortalId, this.GetModuleSettings().ModuleToOpenFacebookDetails, this.GetModuleSettings().ModuleToOpenTwitterDetails, this.GetModuleSettings().ModuleToOpenLinkedInDetails, this.GetModuleSettings().ModuleToOpenGroupActivity, this.GetModuleSettings().ModuleToOpenUserActivity, this.GetModuleSettings().OpenInTab),
                                                                imageUrl);
                                                            }
                                                            if (this.cbPostToFacebook.Checked)
                                                            {
                                                                FacebookApi.PostOnFacebook(
                                                                    this.GetModuleSettings(), article,
                                                                    LanraVexNewsLinkManager.CreateSocialArticleLink(PortalSettings, article, targetProfileId, SocialNetworkType.Facebook, fwdString, ModuleId, TabId, PortalId, this.GetModuleSettings().ModuleToOpenFacebookDetails, this.GetModuleSettings().ModuleToOpenTwitterDetails, this.GetModuleSettings().ModuleToOpenLinkedInDetails, this.GetModuleSettings().ModuleToOpenGroupActivity, this.GetModuleSettings().ModuleToOpenUserActivity, this.GetModuleSettings().OpenInTab),
                                                                imageUrl);
                                                            }
                                                            if (this.cbPostToLinkedIn.Checked)
                                                            {
                                                                LinkedIn.ShareOnLinkeIn(this.GetModuleSettings(), this.GetNewsPortalConfig(), article, LanraVexNewsLinkManager.CreateSocialArticleLink(PortalSettings, article, targetProfileId, SocialNetworkType.LinkedIn, fwdString, ModuleId, TabId, PortalId, this.GetModuleSettings().ModuleToOpenFacebookDetails, this.GetModuleSettings().ModuleToOpenTwitterDetails, this.GetModuleSettings().ModuleToOpenLinkedInDetails, this.GetModuleSettings().ModuleToOpenGroupActivity, this.GetModuleSettings().ModuleToOpenUserActivity, this.GetModuleSettings().OpenInTab),
                                                                imageUrl);
                                                            }
                                                            // Journal posts go to each selected group when the
                                                            // user is in the journal view role, and the box is
                                                            // unticked afterwards.
                                                            if (this.cbPostToJournal.Checked)
                                                            {
                                                                //  post individually for every selected group
                                                                if (this.CheckUserIsInJournalViewRole())
                                                                {
                                                                    int journalGroupId = 0;
                                                                    foreach (ListItem groupItem in this.lbSocialSecurityGroups.Items)
                                                                    {
                                                                        if (groupItem.Selected)
                                                                        {
                                                                            if (int.TryParse(groupItem.Value, out journalGroupId))
                                                                            {
                                                                                EDSJournalController.PostToJournal(PortalSettings, this.GetModuleSettings(), PortalId, TabId, DateTime.UtcNow, LanraVexNewsLinkManager.CreateSocialArticleLink(PortalSettings, article, journalGroupId, SocialNetworkType.JournalGroup, "", ModuleId, TabId, PortalId, this.GetModuleSettings().ModuleToOpenFacebookDetails, this.GetModuleSettings().ModuleToOpenTwitterDetails, this.GetModuleSettings().ModuleToOpenLinkedInDetails, this.GetModuleSettings().ModuleToOpenGroupActivity, this.GetModuleSettings().ModuleToOpenUserActivity, this.GetModuleSettings().OpenInTab), journalGroupId, article, this.UserInfo);
                                                                            }
                                                                            journalGroupId++;
                                                                        }
                                                                    }
                                                                    if (journalGroupId == 0)
                                                                    {
                                                                        EDSJournalController.PostToJournal(PortalSettings, this.GetModuleSettings(), PortalId, TabId, DateTime.UtcNow, LanraVexNewsLinkManager.CreateSocialArticleLink(PortalSettings, article, 0, SocialNetworkType.Journal, "", ModuleId, TabId, PortalId, this.GetModuleSettings().ModuleToOpenFacebookDetails, this.GetModuleSettings().ModuleToOpenTwitterDetails, this.GetModuleSettings().ModuleToOpenLinkedInDetails, this.GetModuleSettings().ModuleToOpenGroupActivity, this.GetModuleSettings().ModuleToOpenUserActivity, this.GetModuleSettings().OpenInTab), 0, article, this.UserInfo);
                                                                    }
                                                                }
                                                                this.cbPostToJournal.Checked = false;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  notification
                                            try
                                            {
                                                // Notifications receive CurrentWorkflowState, which
                                                // the workflow step may have moved to the second
                                                // state, together with the edit-mode flag and link
                                                // settings.
                                                EdsNotifications.PostNotifications(
                                                    this.Page,
                                                    this.PortalSettings,
                                                    this.UserInfo,
                                                    this.GetNewsPortalConfig(),
                                                    this.GetModuleSettings(),
                                                    article,
                                                    this.GetNotificationResourceFile(),
                                                    this.IsArticleEditMode,
                                                    this._UseFriendlyUrls,
                                                    this.OpenInTabId,
                                                    this.OpenInModuleId,
                                                    this.SocialQuery,
                                                    this.CurrentWorkflowState,
                                                    this.GetPermissions(),
                                                    false,
                                                    null,
                                                    null,
                                                    false);
                                            }
                                            catch (Exception e)
                                            {
                                                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                            }

                                            //  comments through simple forum, only with the simple workflow
                                            if (article.AllowComments && this.GetModuleSettings().AllowComments && this.GetModuleSettings().CommentsSource == "SimpleForum" && workflow.WorkflowType == Workflowtype.Simple)
                                            {
                                                //  first step - get categories
                                                var simpleForumId = this.GetModuleSettings().SimpleForumDefaultCategory.Value; //  default way
                                                //  single module
                                                if (this.GetModuleSettings().CommentsPMSource)
                                                {
                                                    // Forum comments run only with the Simple workflow.
                                                    // SimpleForumDefaultCategory.Value is the starting
                                                    // forum, and this step has no try of its own, so a
                                                    // missing value throws into the logging catch below.
                                                    // Unless all categories use the default, the first
                                                    // ID in categoryIds that has a forum link picks the
                                                    // forum. With CommentsPMSource the portal's links
                                                    // are searched, otherwise the module's. With
                                                    // categories 4 then 9, and only 9 linked to forum 3,
                                                    // forum 3 is picked.
                                                    if (!this.GetModuleSettings().SimpleForumAllCategoriesDefault)
                                                    {
                                                        var simpleForumCategories = EvriRen.Modules.LanraVexNews.SimpleForumIntegration.SimpleForumIntegratinDataDB.GetPortalNewsCategorySimpleForumLinks(this.PortalId);

                                                        //  choose first one which was selected
                                                        foreach (int articleCategoryId in categoryIds)
                                                        {
                                                            if (simpleForumCategories.Any(x => x.NewsCategoryId == articleCategoryId))
                                                            {
                                                                var simpleForumCategoryFirst = simpleForumCategories.FirstOrDefault(x => x.NewsCategoryId == articleCategoryId);
                                                                simpleForumId = simpleForumCategoryFirst.ForumId;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                else //  modular - one category for module - central one
                                                {
                                                    if (!this.GetModuleSettings().SimpleForumAllCategoriesDefault)
                                                    {
                                                        // Module-level links are searched the same way,
                                                        // first match wins.
                                                        var simpleForumCategories = EvriRen.Modules.LanraVexNews.SimpleForumIntegration.SimpleForumIntegratinDataDB.GetModuleNewsCategorySimpleForumLinks(this.ModuleId);

                                                        //  choose first one which was selected
                                                        foreach (int articleCategoryId in categoryIds)
                                                        {
                                                            if (simpleForumCategories.Any(x => x.NewsCategoryId == articleCategoryId))
                                                            {
                                                                var simpleForumCategoryFirst = simpleForumCategories.FirstOrDefault(x => x.NewsCategoryId == articleCategoryId);
                                                                simpleForumId = simpleForumCategoryFirst.ForumId;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }

                                                //  second - add new question for single topic
                                                var newTopicId = EvriRen.Modules.LanraVexNews.SimpleForumIntegration.SimpleForumController.AddNewForumTopic(this.PortalSettings, article, simpleForumId, this.GetModuleSettings().SimpleForumDefaultCategory.Value);

                                                // A nonzero topic ID is stored on the article.
                                                if (newTopicId != 0)
                                                    EvriRen.Modules.LanraVexNews.DataAccess.UpdateArticleTopicId(articleId, newTopicId);
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // Logs any exception from the follow-up steps. The
                                            // returned result still holds the saved article.
                                            this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
                                        }

                                        //  clear cache
                                        edsCacheManager.ClearNewsAndRotatorCacheByPortal(this.PortalId);
                                    }
                                    else
                                    {
                                        // A non-positive insert result shows the failure message
                                        // and returns null.
                                        lblMainEditMessage.Text = _("Insert or edit was failed, please try again or contact system administrator.");
                                        lblMainEditMessage.CssClass = "EDNNNormalRed";
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.LogError(e, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            // Null unless the insert succeeded.
            return result;
        }

        /// <summary>
        /// Tells whether path resolves to a location strictly below baseFolder. Both paths are made
        /// absolute, which collapses ".." segments. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // The base gets exactly one trailing separator, so "X\Docs" and "X\Docs\" both become
            // "X\Docs\". A sibling such as "X\Docs2" therefore does not match.
            var basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            // The length test rejects the base folder itself: "X\Docs\" is not inside "X\Docs\".
            // "X\Docs\g1" is inside, while "X\Docs2\g1" is not.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) && fullPath.Length > basePath.Length;
        }
    }
}
