/*
 * GetPermissions turns a user into one Permissions object. Superusers and administrators get every
 * boolean option with no limits; anyone else gets a combination of all the rows PermissionsDB
 * returns for their roles. Options combine by OR and limits by taking the highest, and a limit
 * that any row leaves empty stays empty, which means no limit. PermissionsPerArticle then widens
 * such an object for one article by turning on the content options.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace EvriRen.Modules.LanraVexNews
{
    public class PermissionsController
    {
        // what the user may do in the editor of the module: superusers and administrators everything, others what the
        // permission settings of their roles give (LanraVexNews_RolePermissions, the module's own rows or else the portal's);
        // none without the module's settings
        public Permissions GetPermissions(PortalSettings portalSettings, UserInfo user, SettingsController.NewsModuleSettings moduleSettings)
        {
            // Callers get null, not an empty object, when there are no module settings.
            if (moduleSettings == null)
                return null;

            var permissions = new Permissions();
            if (user.IsSuperUser || user.IsInRole(portalSettings.AdministratorRoleName))
            {
                // Only booleans are granted; the limits keep their default null, so these users
                // have no limits.
                permissions.Grant(Permissions.BooleanProperties);
                return permissions;
            }

            DataTable rows = PermissionsDB.GetRolePermissions(portalSettings.PortalId, moduleSettings.ModuleID, user).Tables[0];
            // Each property reads the column of its own name, so every property here needs a
            // matching column in the rows.
            foreach (PropertyInfo property in typeof(Permissions).GetProperties())
            {
                // An option is on if any of the user's roles turns it on, and all options are off
                // when there are no rows. A limit takes the highest value only when every row has
                // one: ArticleLimit 5 and 10 give 10, 5 and NULL give null (no limit), and no rows
                // also leave null.
                if (property.PropertyType == typeof(bool))
                    property.SetValue(permissions, rows.Rows.Cast<DataRow>().Any(row => Convert.ToBoolean(row[property.Name])));
                else if (rows.Rows.Count > 0 && rows.Rows.Cast<DataRow>().All(row => row[property.Name] != DBNull.Value))
                    property.SetValue(permissions, rows.Rows.Cast<DataRow>().Max(row => Convert.ToInt32(row[property.Name])));
            }
            return permissions;
        }

        // the options of the editor; a limit of null is no limit (ExpireDateLimit: the longest time, in minutes, an article stays published)
        [Serializable]
        public class Permissions
        {
            /// <summary>
            /// Computed once through reflection and used by GetPermissions, Grant and
            /// PermissionsPerArticle.
            /// </summary>
            internal static readonly PropertyInfo[] BooleanProperties = typeof(Permissions).GetProperties().Where(p => p.PropertyType == typeof(bool)).ToArray();

            /// <summary>
            /// Property names double as column names in the role permission rows, so renaming one
            /// needs the column renamed as well.
            /// </summary>
            public bool AddArticleToAll { get; set; }
            public bool AddEditCategories { get; set; }
            public bool ApproveArticles { get; set; }
            public bool ApproveComments { get; set; }
            public bool AddPerArticle { get; set; }
            public bool Text { get; set; }
            public bool Page { get; set; }
            public bool File { get; set; }
            public bool Link { get; set; }
            public bool None { get; set; }
            public bool SubTitle { get; set; }
            public bool Summary { get; set; }
            public bool SEO { get; set; }
            public bool Tags { get; set; }
            public bool Featured { get; set; }
            public bool PublishExpire { get; set; }
            public bool AllowComments { get; set; }
            public bool ChangeTemplate { get; set; }
            public bool ContactEmail { get; set; }
            public bool AuthorAlias { get; set; }
            public bool ArticleGallery { get; set; }
            public bool ShowSharedGallery { get; set; }
            public bool ShowCustomGallery { get; set; }
            public bool DocumentUpload { get; set; }
            public bool Links { get; set; }
            public bool GoogleMap { get; set; }
            public bool Events { get; set; }
            public bool EventRegistration { get; set; }
            public bool EnabledEventRegistration { get; set; }
            public bool CustomFields { get; set; }
            public bool PostToSocialNetwork { get; set; }
            public int? ArticleLimit { get; set; }
            public int? CategoryLimit { get; set; }
            public int? TagLimit { get; set; }
            public int? DocumentLimit { get; set; }
            public int? LinkLimit { get; set; }
            public int? ImageLimit { get; set; }
            public int? VideoLimit { get; set; }
            public int? ExpireDateLimit { get; set; }

            // a user who may edit the article through its own (per-article) permissions: the options of userPermissions
            // and the editing of the article's content
            public void PermissionsPerArticle(Permissions userPermissions)
            {
                // Copies only the options from userPermissions; this object's limits stay as they
                // were.
                foreach (PropertyInfo property in BooleanProperties)
                    property.SetValue(this, property.GetValue(userPermissions));
                // The content options are then turned on whatever userPermissions said; for
                // example, Summary off for the user becomes on here.
                Grant(BooleanProperties.Where(p => ContentPermissions.Contains(p.Name)));
            }

            /// <summary>
            /// Names must equal property names; a name that matches no property is ignored by the
            /// filter above.
            /// </summary>
            static readonly string[] ContentPermissions = { "Text", "Page", "File", "Link", "None", "SubTitle", "Summary", "SEO", "Tags", "ArticleGallery", "DocumentUpload", "Links" };

            internal void Grant(IEnumerable<PropertyInfo> properties)
            {
                foreach (PropertyInfo property in properties)
                    property.SetValue(this, true);
            }
        }
    }
}
