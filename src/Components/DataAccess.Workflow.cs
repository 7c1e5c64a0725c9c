/*
 * Keeps per-article permissions for single users and for roles, each row holding four flags: show,
 * edit, event registration and document download. Writers store the flags as 1 or 0, and readers
 * turn them back into ArticleCustomPermissionByUser and ArticleCustomPermissionByRole lists. The
 * edit check consults the user rows before the role rows. Users and roles are resolved through the
 * DNN UserController and RoleController in the article's portal, falling back to portal 0 when the
 * article is not found.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;

namespace EvriRen.Modules.LanraVexNews
{
    // per-article permissions
    public static partial class DataAccess
    {
        // userId null: the unauthenticated users
        public static void AddUserToArticle(int articleId, int? userId, bool show, bool edit, bool eventRegistration, bool documentDownload)
        {
            // Deleting and then inserting keeps one row per user and article. IS is used instead
            // of = so that a null userId matches the unauthenticated users' NULL row, which =
            // would never do. Because the row is reinserted, an updated user moves to the end of
            // the rowid order that GetArticleUserPermissions reads.
            ExecuteNonQuery("DELETE FROM LanraVexNews_ArticlePermissionsUsers WHERE ArticleID = @p0 AND UserID IS @p1", articleId, userId);
            ExecuteNonQuery("INSERT INTO LanraVexNews_ArticlePermissionsUsers (ArticleID, UserID, Show, Edit, EventRegistration, DocumentDownload) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                articleId, userId, show ? 1 : 0, edit ? 1 : 0, eventRegistration ? 1 : 0, documentDownload ? 1 : 0);
        }

        public static void AddRoleToArticle(int articleId, int roleId, bool show, bool edit, bool eventRegistration, bool documentDownload)
        {
            // INSERT OR REPLACE swaps out a stored row that conflicts with a table constraint, so
            // a repeated call for a role overwrites rather than fails wherever such a constraint
            // holds.
            ExecuteNonQuery("INSERT OR REPLACE INTO LanraVexNews_ArticlePermissionsRoles (ArticleID, RoleID, Show, Edit, EventRegistration, DocumentDownload) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                articleId, roleId, show ? 1 : 0, edit ? 1 : 0, eventRegistration ? 1 : 0, documentDownload ? 1 : 0);
        }

        public static void RemoveAllUserFromArticle(int articleId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_ArticlePermissionsUsers WHERE ArticleID = @p0", articleId);
        }

        public static void RemoveAllRoleFromArticle(int articleId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_ArticlePermissionsRoles WHERE ArticleID = @p0", articleId);
        }

        // the article's user permissions, the unauthenticated users' row with UserId -1
        public static List<ArticleCustomPermissionByUser> GetArticleUserPermissions(int articleId)
        {
            // ExecuteScalar returns null for an unknown article, so ?? 0 makes the lookups use
            // portal 0.
            int portalId = Convert.ToInt32(ExecuteScalar("SELECT PortalID FROM LanraVexNews_Articles WHERE ArticleID = @p0", articleId) ?? 0);
            UserController users = new UserController();
            List<ArticleCustomPermissionByUser> permissions = new List<ArticleCustomPermissionByUser>();
            foreach (DataRow row in ExecuteDataSet("SELECT UserID, Show, Edit, EventRegistration, DocumentDownload FROM LanraVexNews_ArticlePermissionsUsers WHERE ArticleID = @p0 ORDER BY rowid", articleId).Tables[0].Rows)
            {
                // A NULL UserID is the unauthenticated users' row and becomes -1. No user lookup
                // is made for it, so its Name is "-1". A user id the portal no longer knows also
                // shows its number as the name, for example "57".
                int userId = row["UserID"] == DBNull.Value ? -1 : Convert.ToInt32(row["UserID"]);
                UserInfo user = userId == -1 ? null : users.GetUser(portalId, userId);
                permissions.Add(new ArticleCustomPermissionByUser
                {
                    UserId = userId,
                    Name = user == null ? userId.ToString() : user.DisplayName,
                    Show = Convert.ToBoolean(row["Show"]),
                    Edit = Convert.ToBoolean(row["Edit"]),
                    EventRegistration = Convert.ToBoolean(row["EventRegistration"]),
                    DocumentDownload = Convert.ToBoolean(row["DocumentDownload"])
                });
            }
            return permissions;
        }

        public static List<ArticleCustomPermissionByRole> GetArticleRolePermissions(int articleId)
        {
            return ExecuteDataSet("SELECT RoleID, Show, Edit, EventRegistration, DocumentDownload FROM LanraVexNews_ArticlePermissionsRoles WHERE ArticleID = @p0", articleId).Tables[0].Rows.Cast<DataRow>()
                .Select(row => new ArticleCustomPermissionByRole
                {
                    RoleId = Convert.ToInt32(row["RoleID"]),
                    Show = Convert.ToBoolean(row["Show"]),
                    Edit = Convert.ToBoolean(row["Edit"]),
                    EventRegistration = Convert.ToBoolean(row["EventRegistration"]),
                    DocumentDownload = Convert.ToBoolean(row["DocumentDownload"])
                }).ToList();
        }

        // the article's own permissions let the user edit it, given to the user or to one of the user's roles
        public static bool CanUserEditArticleByArticlePermission(int userId, int articleId)
        {
            // Negative ids, such as -1, are refused at once. The NULL row of unauthenticated users
            // can never match UserID = @p1 in the next query.
            if (userId < 0)
                return false;
            if (Convert.ToInt32(ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_ArticlePermissionsUsers WHERE ArticleID = @p0 AND UserID = @p1 AND Edit = 1", articleId, userId)) > 0)
                return true;

            int portalId = Convert.ToInt32(ExecuteScalar("SELECT PortalID FROM LanraVexNews_Articles WHERE ArticleID = @p0", articleId) ?? 0);
            UserInfo user = new UserController().GetUser(portalId, userId);
            if (user == null)
                return false;
            // This costs one COUNT query for each portal role the user is in. For example, user 12
            // in the role with id 5, where that role has an Edit = 1 row for the article, returns
            // true at that role even without a user row.
            foreach (RoleInfo role in new RoleController().GetPortalRoles(portalId))
            {
                if (user.IsInRole(role.RoleName)
                    && Convert.ToInt32(ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_ArticlePermissionsRoles WHERE ArticleID = @p0 AND RoleID = @p1 AND Edit = 1", articleId, role.RoleID)) > 0)
                    return true;
            }
            return false;
        }
    }
}
