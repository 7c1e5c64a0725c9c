/*
 * Reads strings from the module's shared resource file instead of a control's own local resource
 * file.
 */
using DotNetNuke.Services.Localization;

namespace EvriRen.Modules.LanraVexNews
{
    // the module's shared resource strings
    public static class EDNNLocalization
    {
        /// <summary>
        /// Application-relative path; DNN resolves its resource file from it.
        /// </summary>
        public const string SharedResourceFile = "~/DesktopModules/LanraVexNews/App_LocalResources/SharedResources.ascx";

        public static string GetString(string key)
        {
            return Localization.GetString(key, SharedResourceFile);
        }
    }
}
