using System.Web;

namespace EvriRen.Modules.LanraVexNews.Common.View
{
    public static class CommonView
    {
        // the social group or profile the page was opened for, as a query string parameter to carry on ("groupid=5"), or empty
        public static string GetSocialQueryString(HttpRequest request)
        {
            int id;
            if (int.TryParse(request.QueryString[Constants.URLParam_SocialGroupId], out id))
                return Constants.URLParam_SocialGroupId + "=" + id;
            if (int.TryParse(request.QueryString[Constants.URLParam_SocialId], out id))
                return Constants.URLParam_SocialId + "=" + id;
            return string.Empty;
        }
    }
}
