using System;
using System.Globalization;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexnews.FrameworkHelpers;

namespace EvriRen.Modules.LanraVexNews.Events
{
    // the date cost matrix of an event or of one occurrence, converted between the editor's culture, the stored (invariant) form and the form shown to readers
    public class DateRestrictionPayment
    {
        const string InvariantDateFormat = "yyyy-MM-dd HH:mm";

        readonly string paymentCurrency;

        public MatrixMembers MatrixMembers { get; private set; }

        public DateRestrictionPayment(PortalSettings portalSettings, UserInfo userInfo, SettingsController.NewsPortalSettings newsPortalSettings, string matrixData, string localResourceFile)
        {
            paymentCurrency = newsPortalSettings.PaymentCurrency;
            MatrixMembers = DataContractHelper.Deserialize<MatrixMembers>(matrixData);
        }

        // as entered (current culture) -> as stored
        public void ConvertToInvariant()
        {
            foreach (MatrixDate date in MatrixMembers.Structure.x)
            {
                date.Value = DateTime.Parse(date.Value, CultureInfo.CurrentCulture).ToString(InvariantDateFormat, CultureInfo.InvariantCulture);
            }
            ConvertCosts(CultureInfo.CurrentCulture, cost => cost.ToString(CultureInfo.InvariantCulture));
        }

        // as stored -> as the editor enters it (current culture)
        public void ConvertToCurrentCulture()
        {
            foreach (MatrixDate date in MatrixMembers.Structure.x)
            {
                DateTime value = DateTime.ParseExact(date.Value, InvariantDateFormat, CultureInfo.InvariantCulture);
                date.Value = value.ToString(value.TimeOfDay == TimeSpan.Zero ? "d" : "g", CultureInfo.CurrentCulture);
            }
            ConvertCosts(CultureInfo.InvariantCulture, cost => cost.ToString(CultureInfo.CurrentCulture));
        }

        // current culture -> as shown to a reader: long dates, costs with two decimals and the portal's currency
        public void ConvertToViewSpecificData()
        {
            foreach (MatrixDate date in MatrixMembers.Structure.x)
            {
                DateTime value = DateTime.Parse(date.Value, CultureInfo.CurrentCulture);
                date.Value = value.ToString("D", CultureInfo.CurrentCulture) + (value.TimeOfDay == TimeSpan.Zero ? "" : " " + value.ToString("t", CultureInfo.CurrentCulture));
            }
            ConvertCosts(CultureInfo.CurrentCulture, cost => cost.ToString("N2", CultureInfo.CurrentCulture) + " " + paymentCurrency);
        }

        void ConvertCosts(CultureInfo from, Func<decimal, string> format)
        {
            foreach (string[] column in MatrixMembers.Matrix)
            {
                for (int y = 0; y < column.Length; y++)
                {
                    column[y] = format(decimal.Parse(column[y], NumberStyles.Any, from));
                }
            }
        }
    }
}
