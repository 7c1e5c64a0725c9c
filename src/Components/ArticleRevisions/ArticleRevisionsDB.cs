/*
 * Reads and writes single text columns of one row of the revisions table, keyed by the revision
 * history entry id. The public methods each pass a set column name (gallery media, documents,
 * links or localization data) and hand the JSON text through unchanged.
 */
namespace EvriRen.Modules.LanraVexNews.ArticleRevisions
{
    // the serialized parts of a revision, one column each
    public static class ArticleRevisionsDB
    {
        internal static string SelectData(int revisionHistoryEntryID, string column)
        {
            return (string)DataAccess.ExecuteScalar("SELECT " + column + " FROM LanraVexNews_ArticleRevisions WHERE RevisionHistoryEntryID = @p0", revisionHistoryEntryID);
        }

        internal static void UpdateData(int revisionHistoryEntryID, string column, string value)
        {
            // Arguments bind in the order given: the id as @p0, the new value as @p1.
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_ArticleRevisions SET " + column + " = @p1 WHERE RevisionHistoryEntryID = @p0", revisionHistoryEntryID, value);
        }

        public static string SelectGalleryImageRevisions(int revisionHistoryEntryID)
        {
            return SelectData(revisionHistoryEntryID, "GalleryMediaData");
        }

        public static void UpdateArticleRevisionGalleryImages(int revisionHistoryEntryID, string json)
        {
            UpdateData(revisionHistoryEntryID, "GalleryMediaData", json);
        }

        public static void UpdateArticleRevisionDocumetsRevisions(int revisionHistoryEntryID, string json)
        {
            UpdateData(revisionHistoryEntryID, "DocumentsData", json);
        }

        public static void UpdateArticleRevisionLinksRevisions(int revisionHistoryEntryID, string json)
        {
            UpdateData(revisionHistoryEntryID, "LinksData", json);
        }

        public static void UpdateArticleRevisionLocalizations(int revisionHistoryEntryID, string json)
        {
            UpdateData(revisionHistoryEntryID, "LocalizationData", json);
        }
    }
}
