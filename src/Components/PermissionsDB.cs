using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DotNetNuke.Entities.Users;
using EvriRen.Modules.LanraVexNews.Categories;

namespace EvriRen.Modules.LanraVexNews
{
    public static class PermissionsDB
    {
        // the permission settings of the user's roles that may add and edit articles: the module's own rows, else the portal's
        public static DataSet GetRolePermissions(int portalId, int moduleId, UserInfo user)
        {
            string[] roles = user == null || user.Roles == null ? new string[0] : user.Roles;
            var args = new List<object> { portalId, moduleId };
            args.AddRange(roles);
            string roleList = roles.Length == 0 ? "NULL" : string.Join(", ", roles.Select((r, i) => "@p" + (i + 2)));
            return DataAccess.ExecuteDataSet("SELECT * FROM LanraVexNews_RolePermissions WHERE PortalID = @p0 AND AddEditArticle = 1 AND RoleName IN (" + roleList + ")"
                + " AND (ModuleID = @p1 OR (ModuleID IS NULL AND NOT EXISTS (SELECT 1 FROM LanraVexNews_RolePermissions m WHERE m.PortalID = @p0 AND m.ModuleID = @p1)))", args.ToArray());
        }

        // the categories the user may add articles to: all for administrators and for roles that may add to all,
        // else those the category permissions give the user's roles
        public static List<Category> GetEditCategoriesForLevelFix(int portalId, int moduleId, int userId, bool isAdministrator, DateTime now, string languageCode)
        {
            List<Category> categories = CategoryDB.GetCategories(portalId, languageCode);
            if (isAdministrator)
                return categories;

            UserInfo user = new UserController().GetUser(portalId, userId);
            DataTable permissions = GetRolePermissions(portalId, moduleId, user).Tables[0];
            if (permissions.Rows.Cast<DataRow>().Any(row => Convert.ToBoolean(row["AddArticleToAll"])))
                return categories;

            var args = new List<object> { portalId };
            args.AddRange(permissions.Rows.Cast<DataRow>().Select(row => row["RoleName"]));
            string roleList = args.Count == 1 ? "NULL" : string.Join(", ", Enumerable.Range(1, args.Count - 1).Select(i => "@p" + i));
            DataSet allowed = DataAccess.ExecuteDataSet("SELECT CategoryID FROM LanraVexNews_CategoryPermissions WHERE PortalID = @p0 AND RoleName IN (" + roleList + ")", args.ToArray());
            var allowedIds = new HashSet<int>(allowed.Tables[0].Rows.Cast<DataRow>().Select(row => Convert.ToInt32(row["CategoryID"])));
            return categories.Where(c => allowedIds.Contains(c.CategoryID)).ToList();
        }

        // the number of the user's articles in the portal; administrators have no article limit
        public static int GetUserArticleCount(int portalId, int moduleId, int userId, bool isAdministrator, DateTime now)
        {
            if (isAdministrator)
                return 0;
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_Articles WHERE PortalID = @p0 AND UserID = @p1 AND DateAdded <= @p2", portalId, userId, now));
        }
    }
}
