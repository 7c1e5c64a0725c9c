/*
 * Stores settings objects by reflection, with each readable and writable public instance property
 * mapped to a column of the same name in the given table. A row belongs to a portal, and
 * optionally to a module or an article. Save replaces the row for its scope by deleting it and
 * then inserting. Load tries the article, then the module, then the portal. Enums are written as
 * integers and booleans as 1 or 0, and Load turns both back.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace EvriRen.Modules.LanraVexNews
{
    // keeps the gallery settings classes in their tables: one column per public property, one row per portal, module or article
    internal static class GallerySettingsStore
    {
        internal static void Save(string table, object settings, int portalId, int? moduleId, int? articleId)
        {
            // The properties are read once, so the column list, the parameter names and the values
            // all follow one order, with @p0 holding the first property's value.
            PropertyInfo[] properties = Columns(settings.GetType());
            // Deleting the scope's row first leaves a single row for the scope once the insert
            // runs.
            ExecuteDelete(table, portalId, moduleId, articleId);
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", properties.Select(p => p.Name)) + ") VALUES ("
                + string.Join(", ", properties.Select((p, i) => "@p" + i)) + ")";
            object[] values = properties.Select(p => ToDbValue(p.GetValue(settings, null))).ToArray();
            DataAccess.ExecuteNonQuery(sql, values);
        }

        // the article's own settings when there are any, else those of the module, else those of the portal
        internal static T Load<T>(string table, int portalId, int? moduleId, int? articleId) where T : new()
        {
            DataRow row = null;
            if (articleId.HasValue)
                row = FirstRow("SELECT * FROM " + table + " WHERE PortalID = @p0 AND ArticleID = @p1", portalId, articleId.Value);
            if (row == null && moduleId.HasValue)
                row = FirstRow("SELECT * FROM " + table + " WHERE PortalID = @p0 AND ModuleID = @p1 AND ArticleID IS NULL", portalId, moduleId.Value);
            if (row == null)
                row = FirstRow("SELECT * FROM " + table + " WHERE PortalID = @p0 AND ModuleID IS NULL AND ArticleID IS NULL", portalId);
            // When no scope has a row, the result is default(T), which is null for class settings
            // rather than an object holding the constructor's defaults.
            if (row == null)
                return default(T);

            T settings = new T();
            foreach (PropertyInfo property in Columns(typeof(T)))
            {
                // Each property needs a column of its name in the row, and DataRow throws
                // otherwise. A DBNull keeps the value the constructor set.
                object value = row[property.Name];
                if (value == DBNull.Value)
                    continue;
                // Nullable properties are converted to their underlying type, so a stored 5 for
                // ModuleID becomes the int 5 before it is assigned.
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (type.IsEnum)
                    property.SetValue(settings, Enum.ToObject(type, Convert.ToInt32(value)), null);
                else if (type == typeof(bool))
                    property.SetValue(settings, Convert.ToInt64(value) != 0, null);
                else
                    property.SetValue(settings, Convert.ChangeType(value, type), null);
            }
            return settings;
        }

        static void ExecuteDelete(string table, int portalId, int? moduleId, int? articleId)
        {
            if (articleId.HasValue)
                DataAccess.ExecuteNonQuery("DELETE FROM " + table + " WHERE PortalID = @p0 AND ArticleID = @p1", portalId, articleId.Value);
            else
                DataAccess.ExecuteNonQuery("DELETE FROM " + table + " WHERE PortalID = @p0 AND ModuleID IS @p1 AND ArticleID IS NULL", portalId, moduleId);
        }

        static DataRow FirstRow(string sql, params object[] args)
        {
            DataTable table = DataAccess.ExecuteDataSet(sql, args).Tables[0];
            return table.Rows.Count > 0 ? table.Rows[0] : null;
        }

        static PropertyInfo[] Columns(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite).ToArray();
        }

        static object ToDbValue(object value)
        {
            if (value is Enum)
                return Convert.ToInt32(value);
            if (value is bool)
                return (bool)value ? 1 : 0;
            return value;
        }
    }
}
