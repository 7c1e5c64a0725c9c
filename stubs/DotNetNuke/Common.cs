// Stand-in for DNN Platform's DotNetNuke.Common.Globals (URLs of the host page) and
// DotNetNuke.Common.Utilities.Null (DNN's "no value" constants).
using System;
using System.Web.Hosting;
using DotNetNuke.Entities.Host;

namespace DotNetNuke.Common
{
    public static class Globals
    {
        public const string glbDefaultPane = "ContentPane";

        public static string NavigateURL(int tabId)
        {
            return NavigateURL(tabId, "");
        }

        // the host page of the tab: /Default.aspx?tabid=N[&ctl=key][&key=value...]
        public static string NavigateURL(int tabId, string controlKey, params string[] additionalParameters)
        {
            // This stub always builds the plain Default.aspx query-string URL and ignores
            // dnn:UseFriendlyUrls, whereas DNN's NavigateURL goes through its friendly-URL
            // provider when friendly URLs are on.
            string url = HostingEnvironment.ApplicationVirtualPath.TrimEnd('/') + "/Default.aspx?tabid=" + tabId;
            if (!string.IsNullOrEmpty(controlKey))
                url += "&ctl=" + controlKey;
            foreach (string parameter in additionalParameters)
                if (!string.IsNullOrEmpty(parameter))
                    url += "&" + parameter;
            return url;
        }

        public static string UserProfileURL(int userId)
        {
            return NavigateURL(HostSettings.TabId, "", "userId=" + userId);
        }
    }
}

namespace DotNetNuke.Common.Utilities
{
    public static class Null
    {
        public const int NullInteger = -1;
        public const string NullString = "";
        public static readonly DateTime NullDate = DateTime.MinValue;

        public static bool IsNull(object value)
        {
            if (value == null || value == DBNull.Value)
                return true;
            if (value is int)
                return (int)value == NullInteger;
            if (value is DateTime)
                return (DateTime)value == NullDate;
            if (value is string)
                return (string)value == NullString;
            return false;
        }
    }
}
