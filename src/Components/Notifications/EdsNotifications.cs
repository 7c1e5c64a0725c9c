/*
 * Works out from the save's outcome which of three cases applies, checked in order: published,
 * moved into a workflow state that has roles, or rejected with a message. A save that matches none
 * of them, or that leaves no author and no role to reach, sends nothing. For the chosen case it
 * builds the notification type, a localized subject with [Title] filled in, and an HTML body. It
 * then hands these to DNN's notification service, to SmtpSystemNotifications, or to both, as the
 * portal's provider setting says.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.Localization;
using EvriRen.Modules.LanraVexNews.Workflows;

namespace EvriRen.Modules.LanraVexNews.Notifications
{
    // tells users, after a save, where the article went: a published article to its author, an article that reached a
    // state of its workflow (state) to the users of that state's roles, with the message (the reject note) when there is one;
    // through DNN's notifications and/or e-mail as the portal's notification provider says
    public static class EdsNotifications
    {
        /// <summary>
        /// Sent as the NotificationTypeID of every DNN notification built here.
        /// </summary>
        const int NotificationTypeId = 5;

        public static void PostNotifications(Page page, PortalSettings portalSettings, UserInfo userInfo, SettingsController.NewsPortalSettings portalConfig,
            SettingsController.NewsSettings moduleSettings, Article article, string resourceFile, bool isEditMode, bool useFriendlyUrls, int tabId, int moduleId,
            string articleIdValue, WorkflowStateViewMeta state, PermissionsController.Permissions permissions, bool published, string message, Workflow workflow,
            bool articleAlreadyInArchive)
        {
            NotificationType type;
            string subject;
            List<string> roleNames = new List<string>();
            bool toAuthor = false;

            if (published)
            {
                type = NotificationType.Published;
                subject = Text("ArticlePublishedNotificationSubject", resourceFile, "The article \"[Title]\" is published");
                // The author is told only when the article has an owner who is not the user saving
                // it; an author publishing their own article gets nothing, since this case adds no
                // roles and the check below returns.
                toAuthor = article.UserID.HasValue && article.UserID.Value != userInfo.UserID;
            }
            else if (state != null && state.Roles != null && state.Roles.Count > 0)
            {
                // A message sent with the state change makes this a Reject, and no message makes
                // it an Approval; the subject names the state either way.
                type = string.IsNullOrEmpty(message) ? NotificationType.Approval : NotificationType.Reject;
                subject = Text("ArticleStateNotificationSubject", resourceFile, "The article \"[Title]\" is in the state [State]").Replace("[State]", state.Title);
                roleNames.AddRange(state.Roles);
            }
            else if (!string.IsNullOrEmpty(message))
            {
                type = NotificationType.Reject;
                subject = Text("RejectNotificationSubject", resourceFile, "The article \"[Title]\" was rejected");
                // Any article that has an owner sends the reject to that owner.
                toAuthor = article.UserID.HasValue;
            }
            else
            {
                return;
            }
            // For example, a reject of an article with no UserID ends here.
            if (!toAuthor && roleNames.Count == 0)
                return;

            subject = subject.Replace("[Title]", article.Title);
            // The subject is HTML-encoded for the body; the message is appended after a line break
            // as it is given.
            string body = HttpUtility.HtmlEncode(subject) + (string.IsNullOrEmpty(message) ? "" : "<br/>" + message);

            // Dnn, Both and any value outside the enum take this path; only Smtp skips it.
            if (portalConfig.NotificationProvider != NotificationProvider.Smtp)
            {
                // The DNN copy adds a link to the article on tabId for module moduleId, with the
                // title as link text.
                DotNetNuke.Services.Social.Notifications.Notification notification = new DotNetNuke.Services.Social.Notifications.Notification
                {
                    NotificationTypeID = NotificationTypeId,
                    IncludeDismissAction = true,
                    Subject = subject,
                    Body = body + "<br/><a href=\"" + Globals.NavigateURL(tabId, "", "mid=" + moduleId, "articleid=" + article.ArticleID) + "\">" + HttpUtility.HtmlEncode(article.Title) + "</a>",
                    SenderUserID = userInfo.UserID,
                    From = userInfo.DisplayName,
                    Context = "articleid:" + article.ArticleID
                };
                List<UserInfo> users = new List<UserInfo>();
                if (toAuthor)
                {
                    UserInfo author = new UserController().GetUser(portalSettings.PortalId, article.UserID.Value);
                    // An author whose user record is not found is left out rather than failing the
                    // send.
                    if (author != null)
                        users.Add(author);
                }
                // Role names are matched exactly against the portal's roles; names with no such
                // role are dropped, and no names give an empty list.
                List<RoleInfo> roles = new RoleController().GetPortalRoles(portalSettings.PortalId).Where(r => roleNames.Contains(r.RoleName)).ToList();
                DotNetNuke.Services.Social.Notifications.NotificationsController.Instance.SendNotification(notification, portalSettings.PortalId, roles, users);
            }

            if (portalConfig.NotificationProvider == NotificationProvider.Smtp || portalConfig.NotificationProvider == NotificationProvider.Both)
            {
                // The e-mail gets the body without the DNN link; SmtpSystemNotifications appends
                // its own link.
                new SmtpSystemNotifications(portalSettings, portalConfig, moduleSettings, article, type, moduleId, tabId, subject, body, toAuthor, roleNames).SendMail();
            }
        }

        static string Text(string key, string resourceFile, string defaultText)
        {
            string text = Localization.GetString(key, resourceFile);
            // A missing or empty resource string falls back to the English default passed in.
            return string.IsNullOrEmpty(text) ? defaultText : text;
        }
    }
}
