using System;
using System.Globalization;
using DotNetNuke.Entities.Portals;

namespace EvriRen.Modules.LanraVexNews.CommonHelper
{
    // dates are stored in UTC and shown and entered in the portal's time zone,
    // or at a fixed offset in minutes from UTC where the caller gives one
    public static class DateTimeHelper
    {
        public static DateTime ConvertDateTimeFromUTC(DateTime utc, PortalSettings portalSettings, int? offsetMinutes = null)
        {
            utc = DateTime.SpecifyKind(utc, DateTimeKind.Utc);
            DateTime local = offsetMinutes.HasValue
                ? utc.AddMinutes(offsetMinutes.Value)
                : TimeZoneInfo.ConvertTimeFromUtc(utc, GetTimeZone(portalSettings));
            return DateTime.SpecifyKind(local, DateTimeKind.Unspecified);
        }

        public static DateTime ConvertDateTimeToUTC(DateTime local, PortalSettings portalSettings, int? offsetMinutes)
        {
            local = DateTime.SpecifyKind(local, DateTimeKind.Unspecified);
            if (offsetMinutes.HasValue)
                return DateTime.SpecifyKind(local.AddMinutes(-offsetMinutes.Value), DateTimeKind.Utc);
            TimeZoneInfo timeZone = GetTimeZone(portalSettings);
            if (timeZone.IsInvalidTime(local))
                local = local.AddHours(1);
            return TimeZoneInfo.ConvertTimeToUtc(local, timeZone);
        }

        // sets the time of date from the text of a time box (in the current culture or 24-hour); an empty box keeps the date's time
        public static bool CheckAndAddTime(ref DateTime date, string time)
        {
            if (string.IsNullOrWhiteSpace(time))
                return true;
            DateTime parsed;
            if (!DateTime.TryParse(time.Trim(), CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out parsed)
                && !DateTime.TryParse(time.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.NoCurrentDateDefault, out parsed))
                return false;
            if (parsed.Date != DateTime.MinValue.Date)
                return false;
            date = date.Date + parsed.TimeOfDay;
            return true;
        }

        public static string ToLocalTimeString(this DateTime date)
        {
            return date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
        }

        static TimeZoneInfo GetTimeZone(PortalSettings portalSettings)
        {
            return portalSettings == null || portalSettings.TimeZone == null ? TimeZoneInfo.Utc : portalSettings.TimeZone;
        }
    }
}
