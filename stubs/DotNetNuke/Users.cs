// Stand-in for DNN Platform's users and roles: a superuser, an administrator, an editor and a
// registered user; the roles Administrators, Registered Users, Subscribers and Editors; the current
// user is named by web.config's appSetting dnn:CurrentUser.
using System;
using System.Collections.Generic;
using System.Linq;
using DotNetNuke.Entities.Users;

namespace DotNetNuke.Entities.Users
{
    public class UserInfo
    {
        public int UserID { get; set; }
        public int PortalID { get; set; }
        public string Username { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public bool IsSuperUser { get; set; }
        public string[] Roles { get; set; }

        public bool IsInRole(string role)
        {
            return IsSuperUser || Roles.Contains(role, StringComparer.OrdinalIgnoreCase);
        }
    }

    public class UserController
    {
        public static readonly UserController Instance = new UserController();

        internal static readonly List<UserInfo> Users = new List<UserInfo>
        {
            new UserInfo { UserID = 1, Username = "host", FirstName = "Host", LastName = "Account", DisplayName = "Host Account", Email = "host@localhost", IsSuperUser = true, Roles = new[] { "Registered Users", "Subscribers" } },
            new UserInfo { UserID = 2, Username = "admin", FirstName = "Site", LastName = "Administrator", DisplayName = "Site Administrator", Email = "admin@localhost", Roles = new[] { "Administrators", "Registered Users", "Subscribers" } },
            new UserInfo { UserID = 3, Username = "editor", FirstName = "News", LastName = "Editor", DisplayName = "News Editor", Email = "editor@localhost", Roles = new[] { "Editors", "Registered Users", "Subscribers" } },
            new UserInfo { UserID = 4, Username = "user", FirstName = "Registered", LastName = "User", DisplayName = "Registered User", Email = "user@localhost", Roles = new[] { "Registered Users", "Subscribers" } },
        };

        /// <summary>
        /// Every request sees the same user, the one named in config, rather than the signed-in
        /// user DNN returns. A name that matches nobody gives an anonymous user with UserID -1.
        /// </summary>
        public UserInfo GetCurrentUserInfo()
        {
            return GetUserByName(0, Host.HostSettings.CurrentUser) ?? new UserInfo { UserID = -1, Username = "", DisplayName = "", Roles = new string[0] };
        }

        /// <summary>
        /// portalId is ignored here and in GetUserByName, so the four users belong to every portal,
        /// where DNN looks a user up within the given portal.
        /// </summary>
        public UserInfo GetUser(int portalId, int userId)
        {
            return Users.FirstOrDefault(u => u.UserID == userId);
        }

        public static UserInfo GetUserByName(int portalId, string username)
        {
            return Users.FirstOrDefault(u => u.Username.Equals(username, StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace DotNetNuke.Security.Roles
{
    public class RoleInfo
    {
        public int RoleID { get; set; }
        public string RoleName { get; set; }
    }

    public class RoleController
    {
        static readonly List<RoleInfo> Roles = new List<RoleInfo>
        {
            new RoleInfo { RoleID = 0, RoleName = "Administrators" },
            new RoleInfo { RoleID = 1, RoleName = "Registered Users" },
            new RoleInfo { RoleID = 2, RoleName = "Subscribers" },
            new RoleInfo { RoleID = 3, RoleName = "Editors" },
        };

        public IList<RoleInfo> GetPortalRoles(int portalId)
        {
            return Roles.ToList();
        }

        // the users whose roles include it
        public IList<UserInfo> GetUsersByRoleName(int portalId, string roleName)
        {
            return UserController.Users.Where(u => u.Roles.Contains(roleName, StringComparer.OrdinalIgnoreCase)).ToList();
        }
    }
}
