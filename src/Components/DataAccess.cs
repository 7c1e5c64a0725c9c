/*
 * Runs every data call of the module against one SQLite file under App_Data. Each Execute method
 * opens its own connection, builds a command whose @p0, @p1, ... parameters come in order from the
 * argument array, runs it, and disposes both, so no connection is held between calls. The first
 * connection that finds no file also creates the folders and runs the embedded schema script.
 */
using System;
using System.Data;
using System.IO;
using System.Web.Hosting;
using DotNetNuke.Entities.Portals;
using Mono.Data.Sqlite;

namespace EvriRen.Modules.LanraVexNews
{
    public static partial class DataAccess
    {
        /// <summary>
        /// Serialises OpenConnection so that only one caller at a time can find the file missing
        /// and run the schema.
        /// </summary>
        static readonly object schemaLock = new object();

        // App_Data/LanraVexNews.db, made from the module's schema when it is missing, as DNN runs a module's install script
        public static string DatabaseFile
        {
            get { return Path.Combine(HostingEnvironment.MapPath("~/App_Data"), "LanraVexNews.db"); }
        }

        static SqliteConnection OpenConnection()
        {
            string file = DatabaseFile;
            lock (schemaLock)
            {
                // Checked before Open, since opening the connection makes an empty file and every
                // later call would then skip the schema.
                bool create = !File.Exists(file);
                if (create)
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                var connection = new SqliteConnection("Data Source=" + file + ";Version=3");
                connection.Open();
                // SQLite enables foreign key enforcement per connection, so it is switched on for
                // every new one.
                using (var pragma = new SqliteCommand("PRAGMA foreign_keys = ON", connection))
                    pragma.ExecuteNonQuery();
                if (create)
                {
                    // the portal's folder of article images, which the module's install makes with the database
                    Directory.CreateDirectory(HostingEnvironment.MapPath("~/Portals/0/" + Resources.PictureLibarayMapFolder));
                    // The schema is read from the LanraVexNews.Schema.sql manifest resource and
                    // sent as a single command text.
                    using (var schema = new StreamReader(typeof(DataAccess).Assembly.GetManifestResourceStream("LanraVexNews.Schema.sql")))
                    using (var command = new SqliteCommand(schema.ReadToEnd(), connection))
                        command.ExecuteNonQuery();
                }
                return connection;
            }
        }

        static SqliteCommand Command(SqliteConnection connection, string sql, object[] args)
        {
            var command = new SqliteCommand(sql, connection);
            for (int i = 0; i < args.Length; i++)
                command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return command;
        }

        // runs sql with its @p0, @p1, ... parameters
        internal static int ExecuteNonQuery(string sql, params object[] args)
        {
            using (var connection = OpenConnection())
            using (var command = Command(connection, sql, args))
                return command.ExecuteNonQuery();
        }

        internal static object ExecuteScalar(string sql, params object[] args)
        {
            using (var connection = OpenConnection())
            using (var command = Command(connection, sql, args))
            {
                object value = command.ExecuteScalar();
                // DBNull is mapped to null, and ExecuteScalar also gives null when no row comes
                // back, so callers need test only for null.
                return value == DBNull.Value ? null : value;
            }
        }

        internal static DataSet ExecuteDataSet(string sql, params object[] args)
        {
            using (var connection = OpenConnection())
            using (var command = Command(connection, sql, args))
            using (var adapter = new SqliteDataAdapter(command))
            {
                var data = new DataSet();
                // Each result set of the statement becomes one table, so callers with a single
                // SELECT read Tables[0].
                adapter.Fill(data);
                return data;
            }
        }

        internal static int? NullableInt(object value)
        {
            // DBNull gives null, and any other value goes through Convert.ToInt32.
            return value == DBNull.Value ? (int?)null : Convert.ToInt32(value);
        }

        public static void LogException(Exception exception, string message, int userId, PortalSettings portalSettings)
        {
            // The exception is stored as its full ToString text, stack trace included.
            // portalSettings is dereferenced, so a null one throws.
            ExecuteNonQuery("INSERT INTO LanraVexNews_ErrorLog (PortalID, UserID, Message, Exception, DateAdded) VALUES (@p0, @p1, @p2, @p3, @p4)",
                portalSettings.PortalId, userId, message, exception.ToString(), DateTime.UtcNow);
        }

        public static void AddArticleToCategory(int articleId, int categoryId)
        {
            ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_ArticleCategories (ArticleID, CategoryID) VALUES (@p0, @p1)", articleId, categoryId);
        }

        public static string SelectCategoryNameByGalleryID(int galleryId)
        {
            // Returns null when the gallery is missing or its CategoryID has no category row,
            // since the inner join then yields nothing.
            return (string)ExecuteScalar("SELECT c.CategoryName FROM LanraVexNews_Gallery g JOIN LanraVexNews_GalleryCategories c ON c.CategoryID = g.CategoryID WHERE g.GalleryID = @p0", galleryId);
        }
    }
}
