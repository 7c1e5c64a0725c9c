/*
 * Reads which forum each news category's articles go to, either portal-wide or for one module, and
 * turns the rows into NewsCategoryLink objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EvriRen.Modules.LanraVexNews.Common.Settings;

namespace EvriRen.Modules.LanraVexNews.SimpleForumIntegration
{
    public static class SimpleForumIntegratinDataDB
    {
        /// <summary>
        /// Portal-wide links are the rows whose ModuleID is NULL.
        /// </summary>
        public static List<NewsCategoryLink> GetPortalNewsCategorySimpleForumLinks(int portalId)
        {
            return ReadLinks(DataAccess.ExecuteDataSet("SELECT NewsCategoryID, ForumID FROM LanraVexNews_SimpleForumCategoryLinks WHERE PortalID = @p0 AND ModuleID IS NULL", portalId));
        }

        /// <summary>
        /// Only the module's own rows are returned; this query does not fall back to the
        /// portal-wide rows.
        /// </summary>
        public static List<NewsCategoryLink> GetModuleNewsCategorySimpleForumLinks(int moduleId)
        {
            return ReadLinks(DataAccess.ExecuteDataSet("SELECT NewsCategoryID, ForumID FROM LanraVexNews_SimpleForumCategoryLinks WHERE ModuleID = @p0", moduleId));
        }

        // NewsModuleId carries the forum the category's articles go to
        static List<NewsCategoryLink> ReadLinks(DataSet data)
        {
            var links = new List<NewsCategoryLink>();
            // Each row sets NewsCategoryId and ForumId. A NULL in either column makes
            // Convert.ToInt32 throw.
            foreach (DataRow row in data.Tables[0].Rows)
                links.Add(new NewsCategoryLink { NewsCategoryId = Convert.ToInt32(row["NewsCategoryID"]), ForumId = Convert.ToInt32(row["ForumID"]) });
            return links;
        }
    }
}
