/*
 * Every cache key starts with the module name, an area (news, rotator or URL provider) and the
 * portal id. One portal's entries for an area can therefore be dropped by scanning the ASP.NET
 * cache for that prefix. On a cache miss the SEO replacement characters are read from the database
 * and cached for an hour under the URL provider prefix. ClearUrlProviderCacheByPortal therefore
 * drops them as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Caching;

namespace EvriRen.Modules.LanraVexNews
{
    // the module's entries in the ASP.NET cache, by portal: news lists and rotators, and the URL provider's data
    public static class edsCacheManager
    {
        /// <summary>
        /// The trailing underscore keeps portal 1 from matching portal 12: LanraVexNews_News_1_ is
        /// not a prefix of LanraVexNews_News_12_.
        /// </summary>
        static string NewsPrefix(int portalId) { return "LanraVexNews_News_" + portalId + "_"; }
        static string RotatorPrefix(int portalId) { return "LanraVexNews_Rotator_" + portalId + "_"; }
        static string UrlProviderPrefix(int portalId) { return "LanraVexNews_Url_" + portalId + "_"; }

        public static void ClearNewsAndRotatorCacheByPortal(int portalId)
        {
            RemoveByPrefix(NewsPrefix(portalId));
            RemoveByPrefix(RotatorPrefix(portalId));
        }

        public static void ClearUrlProviderCacheByPortal(int portalId)
        {
            RemoveByPrefix(UrlProviderPrefix(portalId));
        }

        // the characters an article's URL name replaces (LanraVexNews_SEOReplaceCharacters), cached until the URL provider's cache is cleared
        public static Dictionary<string, string> GetSEOReplaceCharacters(int portalId)
        {
            string key = UrlProviderPrefix(portalId) + "SEOReplaceCharacters";
            // A miss gives null. The cast of a non-null entry relies on only this method storing
            // under this key.
            var replacements = (Dictionary<string, string>)HttpRuntime.Cache[key];
            if (replacements == null)
            {
                replacements = new Dictionary<string, string>();
                // Rows come in Position order, and a repeated Character keeps the Replacement of
                // its last row.
                DataSet data = DataAccess.ExecuteDataSet("SELECT Character, Replacement FROM LanraVexNews_SEOReplaceCharacters WHERE PortalID = @p0 ORDER BY Position", portalId);
                foreach (DataRow row in data.Tables[0].Rows)
                    replacements[row["Character"].ToString()] = row["Replacement"].ToString();
                // Entries expire one hour after they are inserted. Two requests that miss at once
                // may both query the database, and the later Insert wins.
                HttpRuntime.Cache.Insert(key, replacements, null, DateTime.UtcNow.AddHours(1), Cache.NoSlidingExpiration);
            }
            return replacements;
        }

        static void RemoveByPrefix(string prefix)
        {
            // Matching keys are copied to a list first, so the removals do not run inside the
            // enumeration of the cache.
            List<string> keys = HttpRuntime.Cache.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).Where(key => key.StartsWith(prefix, StringComparison.Ordinal)).ToList();
            foreach (string key in keys)
                HttpRuntime.Cache.Remove(key);
        }
    }
}
