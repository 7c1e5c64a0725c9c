/*
 * Both settings readers make sure a row exists, read it back and map it onto a settings object
 * with Fill. Fill matches properties to columns by name and converts the database values to the
 * property types. The role lookup reads DNN's roles rather than the module's tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DotNetNuke.Security.Roles;

namespace EvriRen.Modules.LanraVexNews
{
    public static class SettingsDB
    {
        // a portal or module without a row gets one with the columns' defaults, as the module's install gives
        public static SettingsController.NewsPortalSettings GetPortalSettings(int portalId)
        {
            // INSERT OR IGNORE skips the insert where the portal already has a row, so existing
            // values are kept and the SELECT below has a row to read.
            DataAccess.ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_PortalSettings (PortalID) VALUES (@p0)", portalId);
            DataSet data = DataAccess.ExecuteDataSet("SELECT * FROM LanraVexNews_PortalSettings WHERE PortalID = @p0", portalId);
            return Fill(new SettingsController.NewsPortalSettings(), data.Tables[0].Rows[0]);
        }

        public static SettingsController.NewsModuleSettings GetModuleSettings(int moduleId)
        {
            DataAccess.ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_ModuleSettings (ModuleID) VALUES (@p0)", moduleId);
            DataSet data = DataAccess.ExecuteDataSet("SELECT * FROM LanraVexNews_ModuleSettings WHERE ModuleID = @p0", moduleId);
            return Fill(new SettingsController.NewsModuleSettings(), data.Tables[0].Rows[0]);
        }

        // the portal's roles but its administrators, by id
        public static Dictionary<int, string> GetAllCustomPortalRoles(int portalId, int administratorRoleId)
        {
            return new RoleController().GetPortalRoles(portalId).Where(r => r.RoleID != administratorRoleId).ToDictionary(r => r.RoleID, r => r.RoleName);
        }

        // each property from the row's column of its name
        internal static T Fill<T>(T settings, DataRow row)
        {
            // GetProperties on NewsModuleSettings includes the properties inherited from
            // NewsSettings.
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                // A property without a column keeps the value the new object already had.
                if (!row.Table.Columns.Contains(property.Name))
                    continue;
                object value = row[property.Name];
                // An int? is converted as an int, then stored into the nullable property.
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // NULL gives an empty string for strings and null otherwise. Enums are read from
                // integers. Dates are parsed with the invariant culture and only labelled UTC, not
                // shifted. Anything else goes through ChangeType, so an integer 1 becomes true for
                // a bool.
                if (value == DBNull.Value)
                    property.SetValue(settings, type == typeof(string) ? string.Empty : null);
                else if (type.IsEnum)
                    property.SetValue(settings, Enum.ToObject(type, Convert.ToInt32(value)));
                else if (type == typeof(DateTime))
                    property.SetValue(settings, DateTime.SpecifyKind(Convert.ToDateTime(value, CultureInfo.InvariantCulture), DateTimeKind.Utc));
                else
                    property.SetValue(settings, Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
            }
            return settings;
        }
    }
}
