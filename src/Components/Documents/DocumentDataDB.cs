/*
 * Reads documents and keeps the two ordered link lists that tie documents to articles and to
 * recurring event occurrences. Each change to a list reads its ids in Position order, reorders
 * them through DataAccess helpers, and writes positions back with the ArticlePosition or
 * EventPosition statement. Removing a link then deletes the document row itself once no article or
 * occurrence refers to it. Every reader maps rows through ToArticleDocument, which expects the
 * DocumentColumns plus a Position column.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EvriRen.Modules.LanraVexNews.Documents
{
    public static class DocumentDataDB
    {
        /// <summary>
        /// This column list uses the d alias. Each query appends its own Position column, since
        /// ToArticleDocument reads one.
        /// </summary>
        internal const string DocumentColumns = "d.DocumentID, d.PortalID, d.UserID, d.FilePath, d.FileName, d.FileExtension, d.Title, d.Description, d.FileSize, d.DateUploaded, d.AllLanguages, d.HasRolePermissions, d.Visible, d.Target, d.NumberOfDownloads";

        /// <summary>
        /// Ties on Position fall back to DocumentID, so the order read for renumbering is fixed
        /// even when two links share a position.
        /// </summary>
        const string ArticleOrder = "SELECT DocumentID FROM LanraVexNews_ArticleDocuments WHERE ArticleID = @p0 ORDER BY Position, DocumentID";
        const string ArticlePosition = "UPDATE LanraVexNews_ArticleDocuments SET Position = @p0 WHERE DocumentID = @p1 AND ArticleID = @p2";
        const string EventOrder = "SELECT DocumentID FROM LanraVexNews_RecurringEventDocuments WHERE ArticleID = @p0 AND RecurringEventID = @p1 ORDER BY Position, DocumentID";
        const string EventPosition = "UPDATE LanraVexNews_RecurringEventDocuments SET Position = @p0 WHERE DocumentID = @p1 AND ArticleID = @p2 AND RecurringEventID = @p3";

        internal static ArticleDocument ToArticleDocument(DataRow row)
        {
            // Title and Description go through as string, so NULL becomes null, while the ToString
            // calls give "" for NULL paths and names. Target is read through Convert.ToByte, so a
            // stored value above 255 throws OverflowException.
            return new ArticleDocument
            {
                DocumentID = Convert.ToInt32(row["DocumentID"]),
                PortalID = Convert.ToInt32(row["PortalID"]),
                UserID = Convert.ToInt32(row["UserID"]),
                FilePath = row["FilePath"].ToString(),
                FileName = row["FileName"].ToString(),
                FileExtension = row["FileExtension"].ToString(),
                Title = row["Title"] as string,
                Description = row["Description"] as string,
                FileSize = Convert.ToInt64(row["FileSize"]),
                DateUploaded = Convert.ToDateTime(row["DateUploaded"]),
                AllLanguages = DataAccess.ToBool(row["AllLanguages"]),
                HasRolePermissions = DataAccess.ToBool(row["HasRolePermissions"]),
                Visible = DataAccess.ToBool(row["Visible"]),
                Target = (LinkTarget)Convert.ToByte(row["Target"]),
                NumberOfDownloads = Convert.ToInt32(row["NumberOfDownloads"]),
                Position = DataAccess.ToInt(row["Position"])
            };
        }

        static ArticleDocument SelectDocument(string sql, params object[] args)
        {
            DataTable table = DataAccess.ExecuteDataSet(sql, args).Tables[0];
            // Returns null when no row matches; only the first row is used.
            return table.Rows.Count == 0 ? null : ToArticleDocument(table.Rows[0]);
        }

        public static ArticleDocument GetDocument(int documentId)
        {
            // No article link is involved, so Position is a literal 0 to satisfy
            // ToArticleDocument.
            return SelectDocument("SELECT " + DocumentColumns + ", 0 AS Position FROM LanraVexNews_Documents d WHERE d.DocumentID = @p0", documentId);
        }

        public static ArticleDocument GetDocument(int articleId, int documentId)
        {
            return SelectDocument("SELECT " + DocumentColumns + ", ad.Position FROM LanraVexNews_ArticleDocuments ad JOIN LanraVexNews_Documents d ON d.DocumentID = ad.DocumentID WHERE ad.ArticleID = @p0 AND ad.DocumentID = @p1",
                articleId, documentId);
        }

        public static ArticleDocument GetDocument(int articleId, int recurringEventId, int documentId)
        {
            return SelectDocument("SELECT " + DocumentColumns + ", ed.Position FROM LanraVexNews_RecurringEventDocuments ed JOIN LanraVexNews_Documents d ON d.DocumentID = ed.DocumentID WHERE ed.ArticleID = @p0 AND ed.RecurringEventID = @p1 AND ed.DocumentID = @p2",
                articleId, recurringEventId, documentId);
        }

        public static int GetArticleDocumentsCount(int articleId)
        {
            return DataAccess.ToInt(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_ArticleDocuments WHERE ArticleID = @p0", articleId));
        }

        public static int GetRecurringEventDocumentsCount(int articleId, int recurringEventId)
        {
            return DataAccess.ToInt(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_RecurringEventDocuments WHERE ArticleID = @p0 AND RecurringEventID = @p1", articleId, recurringEventId));
        }

        // true while another article or event occurrence still uses the document; false when the document itself was deleted (its file may go)
        static bool DeleteDocumentWhenUnused(int documentId)
        {
            // Counts links in both the article and the occurrence tables. For example, one article
            // link and two occurrence links give 3, and the document stays.
            int uses = DataAccess.ToInt(DataAccess.ExecuteScalar(
                "SELECT (SELECT COUNT(*) FROM LanraVexNews_ArticleDocuments WHERE DocumentID = @p0) + (SELECT COUNT(*) FROM LanraVexNews_RecurringEventDocuments WHERE DocumentID = @p0)", documentId));
            if (uses > 0)
                return true;
            // Locale and permission rows are deleted before the document row, all in one command
            // on one connection.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_DocumentLocales WHERE DocumentID = @p0; DELETE FROM LanraVexNews_DocumentRolePermissions WHERE DocumentID = @p0; " +
                "DELETE FROM LanraVexNews_Documents WHERE DocumentID = @p0", documentId);
            return false;
        }

        public static bool DeleteArticleDocument(int documentId, int articleId)
        {
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_ArticleDocuments WHERE DocumentID = @p0 AND ArticleID = @p1", documentId, articleId);
            // The remaining ids are read after the delete, so the removed link is not among the
            // positions written back.
            DataAccess.WritePositions(ArticlePosition, DataAccess.SelectOrderedIds(ArticleOrder, articleId), articleId);
            // Runs last, once the link is gone, so this article's own link no longer counts as a
            // use.
            return DeleteDocumentWhenUnused(documentId);
        }

        public static bool DeleteRecurringEventDocument(int documentId, int articleId, int recurringEventId)
        {
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_RecurringEventDocuments WHERE DocumentID = @p0 AND ArticleID = @p1 AND RecurringEventID = @p2", documentId, articleId, recurringEventId);
            DataAccess.WritePositions(EventPosition, DataAccess.SelectOrderedIds(EventOrder, articleId, recurringEventId), articleId, recurringEventId);
            return DeleteDocumentWhenUnused(documentId);
        }

        internal static void ExchangeArticleDocumentsPositions(int articleId, int documentId, bool up)
        {
            List<int> ids = DataAccess.SelectOrderedIds(ArticleOrder, articleId);
            // Positions are written only when ExchangeWithNeighbour reports true. Otherwise the
            // stored order is left as it was.
            if (DataAccess.ExchangeWithNeighbour(ids, documentId, up))
                DataAccess.WritePositions(ArticlePosition, ids, articleId);
        }

        public static void ExchangeRecurringEventDocumentsPositions(int articleId, int recurringEventId, int documentId, byte upOrDown)
        {
            List<int> ids = DataAccess.SelectOrderedIds(EventOrder, articleId, recurringEventId);
            // upOrDown arrives as a byte and is compared with the byte value of Enums.UpOrDown.Up,
            // so any other value passes false.
            if (DataAccess.ExchangeWithNeighbour(ids, documentId, upOrDown == (byte)Enums.UpOrDown.Up))
                DataAccess.WritePositions(EventPosition, ids, articleId, recurringEventId);
        }

        public static void SetCustomPositionAndReOrder(int articleId, int documentId, int position)
        {
            List<int> ids = DataAccess.SelectOrderedIds(ArticleOrder, articleId);
            // As with exchanges, nothing is written unless MoveToPosition reports true.
            if (DataAccess.MoveToPosition(ids, documentId, position))
                DataAccess.WritePositions(ArticlePosition, ids, articleId);
        }

        public static void SetCustomPositionAndReOrder(int articleId, int recurringEventId, int documentId, int position)
        {
            List<int> ids = DataAccess.SelectOrderedIds(EventOrder, articleId, recurringEventId);
            if (DataAccess.MoveToPosition(ids, documentId, position))
                DataAccess.WritePositions(EventPosition, ids, articleId, recurringEventId);
        }

        // 0 added; 1 no such article or occurrence; 2 already in the list; 3 no such document
        internal static int InsertDocumentItem(string table, string ownerColumns, string ownerWhere, object[] ownerKeys, int articleId, int documentId)
        {
            // The checks run in the order article, document, existing link. A call with both a
            // missing article and a missing document therefore returns 1.
            if (articleId <= 0 || DataAccess.ExecuteScalar("SELECT 1 FROM LanraVexNews_Articles WHERE ArticleID = @p0", articleId) == null)
                return 1;
            if (DataAccess.ExecuteScalar("SELECT 1 FROM LanraVexNews_Documents WHERE DocumentID = @p0", documentId) == null)
                return 3;
            // args holds the document at @p0 and the owner keys from @p1 on, matching the
            // ownerWhere text. For example, document 9 of article 4, occurrence 2 gives {9, 4, 2}.
            var args = new List<object> { documentId };
            args.AddRange(ownerKeys);
            if (DataAccess.ExecuteScalar("SELECT 1 FROM " + table + " WHERE DocumentID = @p0 AND " + ownerWhere, args.ToArray()) != null)
                return 2;
            // INSERT ... SELECT over an aggregate yields one row even for an empty list, so the
            // insert still happens. COALESCE turns that case's NULL MAX into 0, giving Position 1,
            // and positions 1, 2, 3 give the new link 4. The owner placeholders written depend on
            // whether one or two keys were passed.
            DataAccess.ExecuteNonQuery("INSERT INTO " + table + " (" + ownerColumns + ", DocumentID, Position) SELECT " + (ownerKeys.Length == 1 ? "@p1" : "@p1, @p2") + ", @p0, COALESCE(MAX(Position), 0) + 1 FROM " + table + " WHERE " + ownerWhere, args.ToArray());
            return 0;
        }

        public static int InsertRecurringEventDocumentItem(int articleId, int recurringEventId, int documentId)
        {
            // A non-positive occurrence id is reported as 1 before any query. A positive one is
            // not looked up; only the article is.
            if (recurringEventId <= 0)
                return 1;
            return InsertDocumentItem("LanraVexNews_RecurringEventDocuments", "ArticleID, RecurringEventID", "ArticleID = @p1 AND RecurringEventID = @p2", new object[] { articleId, recurringEventId }, articleId, documentId);
        }

        public static DataTable GetRecurringEventDocumentsForEdit(int articleId, int recurringEventId)
        {
            // Unlike the article list, rows come back as a raw table. SelectedLocales is '' for
            // all-language documents and NULL for others that have no locale rows.
            return DataAccess.ExecuteDataSet("SELECT " + DocumentColumns + ", ed.ArticleID, ed.RecurringEventID, ed.Position, " +
                "CASE WHEN d.AllLanguages = 1 THEN '' ELSE (SELECT GROUP_CONCAT(LocaleCode) FROM LanraVexNews_DocumentLocales WHERE DocumentID = d.DocumentID) END AS SelectedLocales " +
                "FROM LanraVexNews_RecurringEventDocuments ed JOIN LanraVexNews_Documents d ON d.DocumentID = ed.DocumentID " +
                "WHERE ed.ArticleID = @p0 AND ed.RecurringEventID = @p1 ORDER BY ed.Position", articleId, recurringEventId).Tables[0];
        }
    }
}
