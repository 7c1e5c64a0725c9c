/*
 * Collects the recipients when SendMail runs: the author when asked for, plus every member of each
 * named role. It keeps one recipient per e-mail address and writes a header-and-body block for
 * each into a single text, which is appended to the log file in one go. The constructor only
 * stores the values SendMail reads, so an instance serves one article and one message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Hosting;
using DotNetNuke.Common;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Security.Roles;

namespace EvriRen.Modules.LanraVexNews.Notifications
{
    // the e-mail about an article, to its author and/or the users of the given roles; there is no mail server here,
    // so each mail is recorded in App_Data/mail.log as it would be sent
    public class SmtpSystemNotifications
    {
        readonly PortalSettings portalSettings;
        readonly Article article;
        readonly NotificationType notificationType;
        readonly int moduleId;
        readonly int tabId;
        readonly string subject;
        readonly string body;
        readonly bool toAuthor;
        readonly IList<string> roleNames;

        public SmtpSystemNotifications(PortalSettings portalSettings, SettingsController.NewsPortalSettings portalConfig, SettingsController.NewsSettings moduleSettings,
            Article article, NotificationType notificationType, int moduleId, int tabId, string subject, string body, bool toAuthor, IList<string> roleNames)
        {
            this.portalSettings = portalSettings;
            this.article = article;
            this.notificationType = notificationType;
            this.moduleId = moduleId;
            this.tabId = tabId;
            this.subject = subject;
            this.body = body;
            this.toAuthor = toAuthor;
            this.roleNames = roleNames;
        }

        public void SendMail()
        {
            List<UserInfo> recipients = new List<UserInfo>();
            // toAuthor alone is not enough: without a UserID there is no author to look up.
            if (toAuthor && article.UserID.HasValue)
            {
                UserInfo author = new UserController().GetUser(portalSettings.PortalId, article.UserID.Value);
                if (author != null)
                    recipients.Add(author);
            }
            if (roleNames != null)
            {
                RoleController roles = new RoleController();
                // A user in two roles, or an author who is also in a role, is added more than once
                // here and merged below.
                foreach (string roleName in roleNames)
                    recipients.AddRange(roles.GetUsersByRoleName(portalSettings.PortalId, roleName));
            }

            string link = Globals.NavigateURL(tabId, "", "mid=" + moduleId, "articleid=" + article.ArticleID);
            StringBuilder mail = new StringBuilder();
            // Users without an e-mail are skipped and the first user per address is kept; the
            // comparison is exact, so addresses that differ only in case count as two.
            foreach (UserInfo recipient in recipients.Where(u => !string.IsNullOrEmpty(u.Email)).GroupBy(u => u.Email).Select(g => g.First()))
            {
                // The "r" format writes the UTC time in RFC 1123 form.
                mail.AppendLine("Date: " + DateTime.UtcNow.ToString("r"));
                mail.AppendLine("From: " + portalSettings.PortalName);
                mail.AppendLine("To: " + recipient.DisplayName + " <" + recipient.Email + ">");
                mail.AppendLine("Subject: " + subject);
                // Writes the enum's name, such as Approval or Reject.
                mail.AppendLine("X-Notification: " + notificationType);
                mail.AppendLine("Content-Type: text/html; charset=utf-8");
                mail.AppendLine();
                mail.AppendLine(body + "<br/><a href=\"" + link + "\">" + link + "</a>");
                // A line holding a single dot closes each recipient's block in the log.
                mail.AppendLine(".");
            }
            // When no recipient has an address, the log file is not touched.
            if (mail.Length == 0)
                return;

            string file = HostingEnvironment.MapPath("~/App_Data/mail.log");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Locking on the type object keeps appends from concurrent saves in this application
            // domain from interleaving.
            lock (typeof(SmtpSystemNotifications))
                File.AppendAllText(file, mail.ToString());
        }
    }
}
