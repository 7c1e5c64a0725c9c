using System;
using System.Data;

namespace EvriRen.Modules.LanraVexNews
{
    // the portal's tags with the number of articles using them (TagID, Name, ArticleCount, LastUsed);
    // fromRow and toRow are the 1-based rows of the sorted list to return (0 reads as 1)
    public static class TagCloudDB
    {
        const string TagsSelect = "SELECT t.TagID, t.Name, COUNT(ti.ArticleID) AS ArticleCount, COALESCE(MAX(ti.DateAdded), t.DateAdded) AS LastUsed"
            + " FROM LanraVexNews_Tags t LEFT JOIN LanraVexNews_TagsItems ti ON ti.TagID = t.TagID WHERE t.PortalID = @p0 GROUP BY t.TagID, t.Name, t.DateAdded ORDER BY ";

        public static DataSet GetCloudTagsSortByName(int portalId, int fromRow, int toRow)
        {
            return GetCloudTags(portalId, fromRow, toRow, "t.Name COLLATE NOCASE");
        }

        public static DataSet GetCloudTagsSortByModified(int portalId, int fromRow, int toRow)
        {
            return GetCloudTags(portalId, fromRow, toRow, "LastUsed DESC, t.TagID DESC");
        }

        public static DataSet GetCloudTagsSortByPopular(int portalId, int fromRow, int toRow)
        {
            return GetCloudTags(portalId, fromRow, toRow, "ArticleCount DESC, t.Name COLLATE NOCASE");
        }

        static DataSet GetCloudTags(int portalId, int fromRow, int toRow, string orderBy)
        {
            int skip = Math.Max(fromRow - 1, 0);
            return DataAccess.ExecuteDataSet(TagsSelect + orderBy + " LIMIT @p1 OFFSET @p2", portalId, Math.Max(toRow - skip, 0), skip);
        }
    }
}
