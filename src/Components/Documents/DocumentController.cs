/*
 * Connects the article editor to document storage. It reads an article's documents into
 * DocumentTemp entries, adds and updates document rows with their locale and role permission rows,
 * and links documents to articles. Ordering and linking are passed on to DocumentDataDB, which
 * keeps each article's list numbered by Position, and row access goes through DataAccess. A
 * document row can be shared by several articles, and the editor list reports this through
 * InUseByOther.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DotNetNuke.Entities.Users;

namespace EvriRen.Modules.LanraVexNews.Documents
{
    public static class DocumentController
    {
        // the value that stands for a permission row without a role (registered users only) in SelectedRolePermissions
        internal const string RegisteredUsersOnly = "regusersOnly";

        public static List<DocumentTemp> GetArticleDocumentsForEdit(int articleId)
        {
            // Returns one row per linked document, in list order. Locales and Roles are comma
            // lists built by GROUP_CONCAT, with a NULL role written as RegisteredUsersOnly via
            // COALESCE(RoleID, @p1), for example "4,regusersOnly". OtherArticles counts links to
            // the same document from other articles.
            DataTable table = DataAccess.ExecuteDataSet("SELECT " + DocumentDataDB.DocumentColumns + ", ad.Position, " +
                "(SELECT GROUP_CONCAT(LocaleCode) FROM LanraVexNews_DocumentLocales WHERE DocumentID = d.DocumentID) AS Locales, " +
                "(SELECT GROUP_CONCAT(COALESCE(RoleID, @p1)) FROM LanraVexNews_DocumentRolePermissions WHERE DocumentID = d.DocumentID) AS Roles, " +
                "(SELECT COUNT(*) FROM LanraVexNews_ArticleDocuments o WHERE o.DocumentID = d.DocumentID AND o.ArticleID <> ad.ArticleID) AS OtherArticles " +
                "FROM LanraVexNews_ArticleDocuments ad JOIN LanraVexNews_Documents d ON d.DocumentID = ad.DocumentID " +
                "WHERE ad.ArticleID = @p0 ORDER BY ad.Position", articleId, RegisteredUsersOnly).Tables[0];

            var users = new UserController();
            var documents = new List<DocumentTemp>();
            foreach (DataRow row in table.Rows)
            {
                ArticleDocument document = DocumentDataDB.ToArticleDocument(row);
                // One user lookup is made per document, and an uploader the portal does not know
                // gives an empty DisplayName.
                UserInfo uploader = users.GetUser(document.PortalID, document.UserID);
                DocumentTemp temp = ToDocumentTemp(document);
                temp.DisplayName = uploader == null ? "" : uploader.DisplayName;
                temp.InUseByOther = DataAccess.ToInt(row["OtherArticles"]) > 0;
                // When a document has no locale or role rows, GROUP_CONCAT yields NULL and
                // DBNull.ToString() gives "", so the list is an empty string. All-language
                // documents get "" whatever locale rows they have.
                temp.SelectedLocales = document.AllLanguages ? "" : row["Locales"].ToString();
                temp.HasRolePermissions = document.HasRolePermissions;
                temp.SelectedRolePermissions = document.HasRolePermissions ? row["Roles"].ToString() : "";
                documents.Add(temp);
            }
            return documents;
        }

        // the stored document as the editor's document list holds it
        internal static DocumentTemp ToDocumentTemp(ArticleDocument document)
        {
            // DocEntryID carries the id as text and Target its byte value. DisplayName, locales,
            // permissions and InUseByOther are left for the caller to fill.
            return new DocumentTemp
            {
                DocumentId = document.DocumentID,
                DocEntryID = document.DocumentID.ToString(),
                FilePath = document.FilePath,
                FileName = document.FileName,
                FileExtension = document.FileExtension,
                Title = document.Title,
                Description = document.Description,
                DateUploaded = document.DateUploaded,
                FileSize = document.FileSize,
                NumberOfDownloads = document.NumberOfDownloads,
                Target = (byte)document.Target,
                Position = document.Position,
                Visible = document.Visible
            };
        }

        public static ArticleDocumentShortData GetDocumentShortDataByDocumentID(int documentId, int userId)
        {
            object filePath = DataAccess.ExecuteScalar("SELECT FilePath FROM LanraVexNews_Documents WHERE DocumentID = @p0", documentId);
            // Returns null when no row is found or its FilePath is NULL.
            return filePath == null ? null : new ArticleDocumentShortData { FilePath = filePath.ToString() };
        }

        // upOrDown: 1 up (towards the first), 0 down
        public static void ExchangeArticleDocumentsPositions(int articleId, int documentId, int upOrDown)
        {
            DocumentDataDB.ExchangeArticleDocumentsPositions(articleId, documentId, upOrDown == (int)Enums.UpOrDown.Up);
        }

        // 0 added at the end of the article's documents; 1 no such article; 2 already in the article; 3 no such document
        public static int InsertArticleDocumentItem(int articleId, int documentId)
        {
            // The owner condition binds articleId as @p1 after the document id at @p0. The new
            // link gets the next Position after the article's highest.
            return DocumentDataDB.InsertDocumentItem("LanraVexNews_ArticleDocuments", "ArticleID", "ArticleID = @p1", new object[] { articleId }, articleId, documentId);
        }

        // the new document's id, 0 when it was not stored
        public static int InsertDocument(ArticleDocument document)
        {
            // An unset DateUploaded, which is DateTime.MinValue, becomes the current UTC time.
            DateTime uploaded = document.DateUploaded == default(DateTime) ? DateTime.UtcNow : document.DateUploaded;
            // Both statements run on one connection, so last_insert_rowid() returns the id of this
            // insert.
            return DataAccess.ToInt(DataAccess.ExecuteScalar(
                "INSERT INTO LanraVexNews_Documents (PortalID, UserID, FilePath, FileName, FileExtension, Title, Description, FileSize, DateUploaded, AllLanguages, HasRolePermissions, Visible, Target, NumberOfDownloads) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13); SELECT last_insert_rowid();",
                document.PortalID, document.UserID, document.FilePath, document.FileName, document.FileExtension, document.Title, document.Description, document.FileSize,
                uploaded, document.AllLanguages, document.HasRolePermissions, document.Visible, (int)document.Target, document.NumberOfDownloads));
        }

        // the document's id, 0 when there is no such document
        public static int UpdateArticleDocument(ArticleDocument document)
        {
            // PortalID, UserID and NumberOfDownloads are not in the SET list, so they keep their
            // stored values. The count of changed rows decides the result.
            int changed = DataAccess.ExecuteNonQuery(
                "UPDATE LanraVexNews_Documents SET FilePath = @p1, FileName = @p2, FileExtension = @p3, Title = @p4, Description = @p5, FileSize = @p6, DateUploaded = @p7, " +
                "AllLanguages = @p8, HasRolePermissions = @p9, Visible = @p10, Target = @p11 WHERE DocumentID = @p0",
                document.DocumentID, document.FilePath, document.FileName, document.FileExtension, document.Title, document.Description, document.FileSize, document.DateUploaded,
                document.AllLanguages, document.HasRolePermissions, document.Visible, (int)document.Target);
            return changed > 0 ? document.DocumentID : 0;
        }

        public static void InsertDocumentLocale(DocumentLocale locale)
        {
            DataAccess.ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_DocumentLocales (DocumentID, LocaleCode) VALUES (@p0, @p1)", locale.DocumentID, locale.LocaleCode);
        }

        public static void DeleteDocumentLocales(int documentId)
        {
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_DocumentLocales WHERE DocumentID = @p0", documentId);
        }

        // roleId null: registered users only
        public static void InsertDocumentRolePermission(int documentId, int? roleId)
        {
            // NOT EXISTS with IS keeps one row per document and role even for a null roleId, where
            // an = comparison would never match NULL.
            DataAccess.ExecuteNonQuery("INSERT INTO LanraVexNews_DocumentRolePermissions (DocumentID, RoleID) SELECT @p0, @p1 " +
                "WHERE NOT EXISTS (SELECT 1 FROM LanraVexNews_DocumentRolePermissions WHERE DocumentID = @p0 AND RoleID IS @p1)", documentId, roleId);
        }

        public static void DeleteDocumentRolePermissions(int documentId)
        {
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_DocumentRolePermissions WHERE DocumentID = @p0", documentId);
        }
    }
}
