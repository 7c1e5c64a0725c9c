// Stand-in for DNN Platform's journal (DotNetNuke.Services.Journal) and notifications
// (DotNetNuke.Services.Social.Notifications): what they are sent is kept in memory and a line is
// appended to App_Data/journal.log and App_Data/notifications.log.
using System;
using System.Collections.Generic;
using System.Linq;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;

namespace DotNetNuke.Services.Journal
{
    public class JournalTypeInfo
    {
        public int JournalTypeId { get; set; }
        public string JournalType { get; set; }
    }

    public class ItemData
    {
        public string Url { get; set; }
        public string Title { get; set; }
    }

    public class JournalItem
    {
        public int JournalId { get; set; }
        public int PortalId { get; set; }
        public int ProfileId { get; set; }
        public int UserId { get; set; }
        public int SocialGroupId { get; set; }
        public int JournalTypeId { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public DateTime DateCreated { get; set; }
        public ItemData ItemData { get; set; }
        public string ObjectKey { get; set; }
    }

    public class JournalController
    {
        public static readonly JournalController Instance = new JournalController();

        // DNN's standard journal types
        static readonly List<JournalTypeInfo> types = new List<JournalTypeInfo>
        {
            new JournalTypeInfo { JournalTypeId = 1, JournalType = "status" },
            new JournalTypeInfo { JournalTypeId = 2, JournalType = "link" },
            new JournalTypeInfo { JournalTypeId = 3, JournalType = "photo" },
            new JournalTypeInfo { JournalTypeId = 4, JournalType = "file" },
        };

        readonly List<JournalItem> items = new List<JournalItem>();

        public JournalTypeInfo GetJournalType(string journalType)
        {
            return types.FirstOrDefault(t => t.JournalType == journalType);
        }

        public JournalTypeInfo GetJournalTypeById(int journalTypeId)
        {
            return types.FirstOrDefault(t => t.JournalTypeId == journalTypeId);
        }

        public void SaveJournalItem(JournalItem journalItem, int tabId)
        {
            lock (items)
            {
                items.Add(journalItem);
                // The id is the log's line count plus one, so ids keep counting across restarts
                // while the in-memory list starts empty. DNN takes the id from its database.
                journalItem.JournalId = AppData.LineCount("journal.log") + 1;
                AppData.AppendLine("journal.log", journalItem.JournalId, journalItem.DateCreated.ToString("s"), "tab=" + tabId, "type=" + journalItem.JournalTypeId,
                    "user=" + journalItem.UserId, "group=" + journalItem.SocialGroupId, journalItem.ObjectKey, journalItem.Title,
                    journalItem.ItemData == null ? "" : journalItem.ItemData.Url);
            }
        }
    }
}

namespace DotNetNuke.Services.Social.Notifications
{
    public class Notification
    {
        public int NotificationID { get; set; }
        public int NotificationTypeID { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string From { get; set; }
        public int SenderUserID { get; set; }
        public string Context { get; set; }
        public bool IncludeDismissAction { get; set; }
    }

    public class NotificationsController
    {
        public static readonly NotificationsController Instance = new NotificationsController();

        readonly List<Notification> sent = new List<Notification>();

        /// <summary>
        /// Unlike DNN, no user or role member receives the notification. The recipients are only
        /// written into the log line by name, and the id is the log's line count plus one.
        /// </summary>
        public void SendNotification(Notification notification, int portalId, IList<RoleInfo> roles, IList<UserInfo> users)
        {
            lock (sent)
            {
                sent.Add(notification);
                notification.NotificationID = AppData.LineCount("notifications.log") + 1;
                AppData.AppendLine("notifications.log", notification.NotificationID, DateTime.UtcNow.ToString("s"), "type=" + notification.NotificationTypeID,
                    "from=" + notification.SenderUserID, "roles=" + (roles == null ? "" : string.Join(",", roles.Select(r => r.RoleName))),
                    "users=" + (users == null ? "" : string.Join(",", users.Select(u => u.Username))), notification.Context, notification.Subject, notification.Body);
            }
        }
    }
}
