/*
 * Each revision is a row keyed by RevisionHistoryEntryID with one JSON column per part:
 * ArticleData for the snapshot, and MapsData, TagsData, DocumentsData, LinksData, LocalizationData
 * and others for lists. Most methods read a column, deserialize it with a null result turned into
 * an empty list, change it in memory and serialize the whole list back, so each call rewrites its
 * column. InsertUpdateArticleRevision must create the snapshot first, because the setters for
 * single snapshot fields do nothing while it is missing. Removed documents, links, pictures and
 * localizations stay in their lists flagged deleted, and the position helpers order and swap only
 * the unflagged entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DotNetNuke.Entities.Portals;
using EvriRen.Modules.LanraVexNews.Documents;
using EvriRen.Modules.LanraVexnews;

namespace EvriRen.Modules.LanraVexNews.ArticleRevisions
{
    // the revision of a published article edited under a workflow with review: the edited article is kept as a
    // snapshot, and its parts (map, tags, categories, galleries, event, documents, links, localizations, custom fields)
    // as serialized lists, until the workflow publishes them over the article
    public static class ArticleRevisionsController
    {
        #region Article

        /// <summary>
        /// The id it was fetched by is set on the result, overriding whatever the JSON holds; dates
        /// come back as stored, so they are in UTC when the snapshot was saved with portal
        /// settings.
        /// </summary>
        public static Article GetArticleRevision(int articleId, int revisionHistoryEntryID, PortalSettings portalSettings)
        {
            string data = (string)DataAccess.ExecuteScalar("SELECT ArticleData FROM LanraVexNews_ArticleRevisions WHERE RevisionHistoryEntryID = @p0 AND ArticleID = @p1",
                revisionHistoryEntryID, articleId);
            Article article = JsonHelper.Deserialize<Article>(data);
            if (article != null)
                article.RevisionHistoryEntryID = revisionHistoryEntryID;
            return article;
        }

        // stores the article as its revision's snapshot (a new revision when it has none yet) and returns the revision's id;
        // with the portal settings, the article's dates are in the portal's time and are stored in UTC
        public static int InsertUpdateArticleRevision(Article article, PortalSettings portalSettings)
        {
            // Working on a clone leaves the caller's article in portal time and keeps the new
            // revision id from being written into it; the id reaches the caller only as the return
            // value.
            Article snapshot = (Article)article.Clone();
            if (portalSettings != null)
            {
                snapshot.LastModified = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(snapshot.LastModified, portalSettings, null);
                snapshot.PublishDate = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(snapshot.PublishDate, portalSettings, null);
                snapshot.ExpireDate = CommonHelper.DateTimeHelper.ConvertDateTimeToUTC(snapshot.ExpireDate, portalSettings, null);
            }

            // The update path needs an existing id and a row matching both that id and the
            // article; if no row changes, for instance when the id belongs to another article, a
            // new revision is inserted instead.
            if (snapshot.RevisionHistoryEntryID > 0 && DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_ArticleRevisions SET ArticleData = @p2 WHERE RevisionHistoryEntryID = @p0 AND ArticleID = @p1",
                snapshot.RevisionHistoryEntryID, snapshot.ArticleID, JsonHelper.Serialize(snapshot)) > 0)
            {
                return snapshot.RevisionHistoryEntryID;
            }

            // The row is inserted with empty data first to obtain its id from SQLite's
            // last_insert_rowid; the JSON written next then includes that id, e.g. 17, so the
            // stored snapshot knows its own revision.
            int revisionHistoryEntryID = Convert.ToInt32(DataAccess.ExecuteScalar("INSERT INTO LanraVexNews_ArticleRevisions (ArticleID, DateCreated, ArticleData) VALUES (@p0, @p1, ''); SELECT last_insert_rowid();",
                snapshot.ArticleID, DateTime.UtcNow));
            snapshot.RevisionHistoryEntryID = revisionHistoryEntryID;
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_ArticleRevisions SET ArticleData = @p1 WHERE RevisionHistoryEntryID = @p0", revisionHistoryEntryID, JsonHelper.Serialize(snapshot));
            return revisionHistoryEntryID;
        }

        // the article's revision being edited
        public static void UpdateArticleRevision(int articleId, int revisionHistoryEntryID)
        {
            // Only the article row's pointer changes; the revision row is left as is.
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_Articles SET RevisionHistoryEntryID = @p1 WHERE ArticleID = @p0", articleId, revisionHistoryEntryID);
        }

        public static void DeleteArticleRevisions(int articleId)
        {
            // Removes every revision row of the article, snapshot and part lists alike.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_ArticleRevisions WHERE ArticleID = @p0", articleId);
        }

        public static void SetArticleGalleryRevision(int galleryId, int revisionHistoryEntryID)
        {
            UpdateSnapshot(revisionHistoryEntryID, article => article.ArticleGalleryID = galleryId);
        }

        public static void UpdateArticleCFGroupeIDRevision(int revisionHistoryEntryID, int groupId)
        {
            UpdateSnapshot(revisionHistoryEntryID, article => article.CFGroupeID = groupId);
        }

        public static void UpdateArticleHideDefaultLocaleOption(int revisionHistoryEntryID, bool hideDefaultLocale)
        {
            UpdateSnapshot(revisionHistoryEntryID, article => article.HideDefaultLocale = hideDefaultLocale);
        }

        /// <summary>
        /// When the snapshot deserializes to null the change is dropped silently and nothing is
        /// written.
        /// </summary>
        static void UpdateSnapshot(int revisionHistoryEntryID, Action<Article> change)
        {
            Article article = JsonHelper.Deserialize<Article>(ArticleRevisionsDB.SelectData(revisionHistoryEntryID, "ArticleData"));
            if (article == null)
                return;
            change(article);
            ArticleRevisionsDB.UpdateData(revisionHistoryEntryID, "ArticleData", JsonHelper.Serialize(article));
        }

        #endregion

        #region Map, tags, categories, galleries, event, custom fields

        /// <summary>
        /// These select and update pairs pass the JSON through untouched; the caller decides its
        /// shape, and nothing here checks it.
        /// </summary>
        public static string SelectArticleMapsRevisions(int revisionHistoryEntryID)
        {
            return ArticleRevisionsDB.SelectData(revisionHistoryEntryID, "MapsData");
        }

        public static void UpdateArticleRevisionMapsRevisions(int revisionHistoryEntryID, string json)
        {
            ArticleRevisionsDB.UpdateData(revisionHistoryEntryID, "MapsData", json);
        }

        public static string SelectArticleTagssRevisions(int revisionHistoryEntryID)
        {
            return ArticleRevisionsDB.SelectData(revisionHistoryEntryID, "TagsData");
        }

        public static void UpdateArticleRevisionTagsRevision(int revisionHistoryEntryID, string json)
        {
            ArticleRevisionsDB.UpdateData(revisionHistoryEntryID, "TagsData", json);
        }

        public static string SelectArticleCategoriesRevisions(int revisionHistoryEntryID)
        {
            return ArticleRevisionsDB.SelectData(revisionHistoryEntryID, "CategoriesData");
        }

        public static void UpdateArticleCategoriesRevision(int revisionHistoryEntryID, string json)
        {
            ArticleRevisionsDB.UpdateData(revisionHistoryEntryID, "CategoriesData", json);
        }

        public static void UpdateArticleRevisionIntegratedGalleries(int revisionHistoryEntryID, string json)
        {
            ArticleRevisionsDB.UpdateData(revisionHistoryEntryID, "IntegratedGalleriesData", json);
        }

        public static void UpdateArticleRevisionEventRevisions(int revisionHistoryEntryID, string json)
        {
            ArticleRevisionsDB.UpdateData(revisionHistoryEntryID, "EventData", json);
        }

        public static string SelectCustomFieldsRevisions(int revisionHistoryEntryID)
        {
            return ArticleRevisionsDB.SelectData(revisionHistoryEntryID, "CustomFieldsData");
        }

        public static void UpdateArticleCustomFieldsRevisions(int revisionHistoryEntryID, string json)
        {
            ArticleRevisionsDB.UpdateData(revisionHistoryEntryID, "CustomFieldsData", json);
        }

        #endregion

        #region Gallery media

        // the picture as the revision has it: deleted, or with its new title, description and position (when given)
        public static void UpdateArticleGalleryMediaRevision(int revisionHistoryEntryID, int pictureId, string title, string description, int? position, bool deleted)
        {
            List<GalleryMediaRevision> media = GetGalleryMedia(revisionHistoryEntryID);
            GalleryMediaRevision item = media.FirstOrDefault(m => m.PictureID == pictureId);
            if (item == null)
            {
                // A picture not yet listed is appended as visible, after the highest position of
                // all entries, deleted ones included: positions 1, 2 and 5 give 6, and an empty
                // list gives 1.
                item = new GalleryMediaRevision { PictureID = pictureId, ShowMedia = true, Position = media.Count == 0 ? 1 : media.Max(m => m.Position) + 1 };
                media.Add(item);
            }
            // Deleting keeps the entry with its old title, description and position; a null
            // position leaves the current one.
            item.Deleted = deleted;
            if (!deleted)
            {
                item.Title = title;
                item.Description = description;
                if (position.HasValue)
                    item.Position = position.Value;
            }
            ArticleRevisionsDB.UpdateArticleRevisionGalleryImages(revisionHistoryEntryID, JsonHelper.Serialize(media));
        }

        static List<GalleryMediaRevision> GetGalleryMedia(int revisionHistoryEntryID)
        {
            // Missing JSON becomes an empty list, so callers can add to it and save without null
            // checks.
            return JsonHelper.Deserialize<List<GalleryMediaRevision>>(ArticleRevisionsDB.SelectGalleryImageRevisions(revisionHistoryEntryID)) ?? new List<GalleryMediaRevision>();
        }

        // the gallery's media as the revision has them: its deleted ones left out, the others with its position and visibility
        public static List<GalleryMedia> GetGalleryMediaRevision(int revisionHistoryEntryID, List<GalleryMedia> media, bool orderByDescription)
        {
            List<GalleryMediaRevision> revision = GetGalleryMedia(revisionHistoryEntryID);
            // The passed objects are changed in place, so the caller's list sees the revised
            // positions and visibility too.
            foreach (GalleryMedia item in media)
            {
                GalleryMediaRevision revised = revision.FirstOrDefault(m => m.PictureID == item.PictureID);
                if (revised != null)
                {
                    item.Position = revised.Position;
                    item.ShowMedia = revised.ShowMedia;
                }
            }
            // A picture drops out when any revision entry for it is flagged deleted; with
            // orderByDescription true the caller's order is kept, otherwise the result is sorted
            // by the revised positions.
            IEnumerable<GalleryMedia> kept = media.Where(item => !revision.Any(m => m.PictureID == item.PictureID && m.Deleted));
            return (orderByDescription ? kept : kept.OrderBy(item => item.Position)).ToList();
        }

        // direction 1 swaps the picture with the one before it in the revision's order, 0 with the one after it
        public static void ExchangeGalleryMediaRevisionPositions(int revisionHistoryEntryID, int pictureId, int direction)
        {
            List<GalleryMediaRevision> media = GetGalleryMedia(revisionHistoryEntryID);
            // ordered holds the same objects as media, so swapping their positions changes the
            // list that is saved.
            List<GalleryMediaRevision> ordered = media.Where(m => !m.Deleted).OrderBy(m => m.Position).ToList();
            int index = ordered.FindIndex(m => m.PictureID == pictureId);
            // Any direction other than 1 moves toward the end; e.g. pictures at 1, 2 and 3 with
            // the second moved with direction 1 leave it at 1 and the first at 2. An unknown
            // picture or a move past either end returns without saving.
            int other = direction == 1 ? index - 1 : index + 1;
            if (index < 0 || other < 0 || other >= ordered.Count)
                return;
            int position = ordered[index].Position;
            ordered[index].Position = ordered[other].Position;
            ordered[other].Position = position;
            ArticleRevisionsDB.UpdateArticleRevisionGalleryImages(revisionHistoryEntryID, JsonHelper.Serialize(media));
        }

        public static void UpdateGalleryMediaRevisionShowMedia(int revisionHistoryEntryID, int pictureId, bool showMedia)
        {
            List<GalleryMediaRevision> media = GetGalleryMedia(revisionHistoryEntryID);
            // Only entries already in the revision change; for an unlisted picture the list is
            // saved unchanged.
            foreach (GalleryMediaRevision item in media.Where(m => m.PictureID == pictureId))
                item.ShowMedia = showMedia;
            ArticleRevisionsDB.UpdateArticleRevisionGalleryImages(revisionHistoryEntryID, JsonHelper.Serialize(media));
        }

        #endregion

        #region Documents

        public static string SelectDocumetsRevisions(int revisionHistoryEntryID)
        {
            return ArticleRevisionsDB.SelectData(revisionHistoryEntryID, "DocumentsData");
        }

        static List<DocumentTempRevision> GetDocuments(int revisionHistoryEntryID)
        {
            return JsonHelper.Deserialize<List<DocumentTempRevision>>(SelectDocumetsRevisions(revisionHistoryEntryID)) ?? new List<DocumentTempRevision>();
        }

        // a document uploaded to the article (or, fromExistingArticle, an existing document to be added to it) joins the revision's documents
        public static void AddDocumentToRevisionList(int revisionHistoryEntryID, int documentId, int articleId, bool fromExistingArticle)
        {
            List<DocumentTempRevision> documents = GetDocuments(revisionHistoryEntryID);
            // The document is looked for among the article's edit documents first, then read
            // directly; if neither finds it, nothing is added.
            DocumentTemp document = DocumentController.GetArticleDocumentsForEdit(articleId).FirstOrDefault(d => d.DocumentId == documentId);
            if (document == null)
            {
                ArticleDocument existing = DocumentDataDB.GetDocument(documentId);
                if (existing == null)
                    return;
                document = DocumentController.ToDocumentTemp(existing);
                document.SelectedLocales = "";
                document.InUseByOther = fromExistingArticle;
            }
            // an uploaded document was added hidden to the published article; it shows once the revision is published
            if (!fromExistingArticle)
                document.Visible = true;
            // The position is taken before the old entry is removed, so re-adding the document at
            // position 3 of 3 counts itself and gets 4.
            document.Position = documents.Where(d => !d.Deleted).Select(d => d.DocumentTemp.Position).DefaultIfEmpty(0).Max() + 1;
            // Removing earlier entries for the same document, deleted ones included, keeps one
            // entry per document and lets a re-added document lose its deleted flag.
            documents.RemoveAll(d => d.DocumentTemp.DocumentId == documentId);
            // an existing document keeps the article it comes from, where the approval reads it
            documents.Add(new DocumentTempRevision { DocumentTemp = document, FromExistingArticle = fromExistingArticle ? DataAccess.ToInt(DataAccess.ExecuteScalar("SELECT ArticleID FROM LanraVexNews_ArticleDocuments WHERE DocumentID = @p0", documentId)) : 0 });
            ArticleRevisionsDB.UpdateArticleRevisionDocumetsRevisions(revisionHistoryEntryID, JsonHelper.Serialize(documents));
        }

        public static void DeleteRevisionDocument(int revisionHistoryEntryID, int documentId)
        {
            List<DocumentTempRevision> documents = GetDocuments(revisionHistoryEntryID);
            // The entry stays in the list with Deleted set, so the list still records the removal.
            foreach (DocumentTempRevision document in documents.Where(d => d.DocumentTemp.DocumentId == documentId))
                document.Deleted = true;
            ArticleRevisionsDB.UpdateArticleRevisionDocumetsRevisions(revisionHistoryEntryID, JsonHelper.Serialize(documents));
        }

        // numbers the revision's documents 1, 2, ... in their order
        public static void ReorganizeDocumentPositions(int revisionHistoryEntryID)
        {
            // Only entries not deleted are renumbered, in position order: 2, 5 and 9 become 1, 2
            // and 3, while deleted entries keep their old numbers.
            List<DocumentTempRevision> documents = GetDocuments(revisionHistoryEntryID);
            int position = 1;
            foreach (DocumentTempRevision document in documents.Where(d => !d.Deleted).OrderBy(d => d.DocumentTemp.Position))
                document.DocumentTemp.Position = position++;
            ArticleRevisionsDB.UpdateArticleRevisionDocumetsRevisions(revisionHistoryEntryID, JsonHelper.Serialize(documents));
        }

        // direction 1 moves the document up (swaps it with the one before it), 0 down
        public static void UpdateDocumentaRevisionPosition(int revisionHistoryEntryID, int documentId, int direction)
        {
            List<DocumentTempRevision> documents = GetDocuments(revisionHistoryEntryID);
            // The DocumentTemp objects in ordered are those inside documents, so the swap below
            // reaches the saved list; any direction other than 1 moves down, and an unknown
            // document or a move past either end returns without saving.
            List<DocumentTemp> ordered = documents.Where(d => !d.Deleted).Select(d => d.DocumentTemp).OrderBy(d => d.Position).ToList();
            int index = ordered.FindIndex(d => d.DocumentId == documentId);
            int other = direction == 1 ? index - 1 : index + 1;
            if (index < 0 || other < 0 || other >= ordered.Count)
                return;
            int position = ordered[index].Position;
            ordered[index].Position = ordered[other].Position;
            ordered[other].Position = position;
            ArticleRevisionsDB.UpdateArticleRevisionDocumetsRevisions(revisionHistoryEntryID, JsonHelper.Serialize(documents));
        }

        #endregion

        #region Links

        public static string SelectLinksRevisions(int revisionHistoryEntryID)
        {
            return ArticleRevisionsDB.SelectData(revisionHistoryEntryID, "LinksData");
        }

        static List<LinkTempRevision> GetLinks(int revisionHistoryEntryID)
        {
            return JsonHelper.Deserialize<List<LinkTempRevision>>(SelectLinksRevisions(revisionHistoryEntryID)) ?? new List<LinkTempRevision>();
        }

        // a link added to the article joins the revision's links
        public static void AddLinktToRevisionList(int revisionHistoryEntryID, int linkId, int articleId, bool deleted)
        {
            // The link must already be among the article's edit links, compared by id as text;
            // otherwise the call does nothing.
            LinkTemp link = NewsLinksDB.GetArticleLinksForEdit(articleId).FirstOrDefault(l => l.LinkID == linkId.ToString());
            if (link == null)
                return;
            List<LinkTempRevision> links = GetLinks(revisionHistoryEntryID);
            // Unlike the documents, the old entry is removed before the next position is taken, so
            // re-adding the link at 3 of positions 1, 2 and 3 finds 2 and keeps 3.
            links.RemoveAll(l => l.LinkTemp.LinkID == link.LinkID);
            // the link was added hidden to the published article; it shows once the revision is published
            link.Visible = true;
            link.Position = links.Where(l => !l.Deleted).Select(l => l.Position).DefaultIfEmpty(0).Max() + 1;
            // The position is kept both on the wrapper and on LinkTemp, and the reorder methods
            // set both; deleted is stored as passed, so a link can join the list already flagged.
            links.Add(new LinkTempRevision { LinkTemp = link, Position = link.Position, Deleted = deleted });
            ArticleRevisionsDB.UpdateArticleRevisionLinksRevisions(revisionHistoryEntryID, JsonHelper.Serialize(links));
        }

        public static void DeleteRevisionLink(int revisionHistoryEntryID, int linkId)
        {
            List<LinkTempRevision> links = GetLinks(revisionHistoryEntryID);
            foreach (LinkTempRevision link in links.Where(l => l.LinkTemp.LinkID == linkId.ToString()))
                link.Deleted = true;
            ArticleRevisionsDB.UpdateArticleRevisionLinksRevisions(revisionHistoryEntryID, JsonHelper.Serialize(links));
        }

        public static void ReorganizeLinkPositions(int revisionHistoryEntryID)
        {
            List<LinkTempRevision> links = GetLinks(revisionHistoryEntryID);
            int position = 1;
            // Renumbers the links not deleted 1, 2, ... by wrapper position and copies each number
            // into LinkTemp.
            foreach (LinkTempRevision link in links.Where(l => !l.Deleted).OrderBy(l => l.Position))
            {
                link.Position = position++;
                link.LinkTemp.Position = link.Position;
            }
            ArticleRevisionsDB.UpdateArticleRevisionLinksRevisions(revisionHistoryEntryID, JsonHelper.Serialize(links));
        }

        // direction 1 moves the link up (swaps it with the one before it), 0 down
        public static void UpdateLinkRevisionPosition(int revisionHistoryEntryID, int linkId, int direction)
        {
            List<LinkTempRevision> links = GetLinks(revisionHistoryEntryID);
            List<LinkTempRevision> ordered = links.Where(l => !l.Deleted).OrderBy(l => l.Position).ToList();
            int index = ordered.FindIndex(l => l.LinkTemp.LinkID == linkId.ToString());
            // Any direction other than 1 moves down; an unknown link or a move past either end
            // returns without saving.
            int other = direction == 1 ? index - 1 : index + 1;
            if (index < 0 || other < 0 || other >= ordered.Count)
                return;
            // The wrappers' positions are swapped first and then copied into their LinkTemp
            // objects, keeping the two in step.
            int position = ordered[index].Position;
            ordered[index].Position = ordered[other].Position;
            ordered[other].Position = position;
            ordered[index].LinkTemp.Position = ordered[index].Position;
            ordered[other].LinkTemp.Position = ordered[other].Position;
            ArticleRevisionsDB.UpdateArticleRevisionLinksRevisions(revisionHistoryEntryID, JsonHelper.Serialize(links));
        }

        #endregion

        #region Localization

        public static string SelectLocalizationRevisions(int revisionHistoryEntryID)
        {
            return ArticleRevisionsDB.SelectData(revisionHistoryEntryID, "LocalizationData");
        }

        public static void AddUpdateLocalizationToRevisionList(int revisionHistoryEntryID, ArticleLocalization localization)
        {
            List<ArticleLocalization> localizations = JsonHelper.Deserialize<List<ArticleLocalization>>(SelectLocalizationRevisions(revisionHistoryEntryID)) ?? new List<ArticleLocalization>();
            // One entry per locale code: the new localization replaces any earlier one, a
            // deleted-flagged one included, and is stored with whatever IsDeleted the caller set.
            localizations.RemoveAll(l => l.LocaleCode == localization.LocaleCode);
            localizations.Add(localization);
            ArticleRevisionsDB.UpdateArticleRevisionLocalizations(revisionHistoryEntryID, JsonHelper.Serialize(localizations));
        }

        // the localization is kept, marked deleted, so that publishing the revision deletes it from the article
        public static void DeleteRevisionLocalization(int revisionHistoryEntryID, string localeCode)
        {
            List<ArticleLocalization> localizations = JsonHelper.Deserialize<List<ArticleLocalization>>(SelectLocalizationRevisions(revisionHistoryEntryID)) ?? new List<ArticleLocalization>();
            ArticleLocalization localization = localizations.FirstOrDefault(l => l.LocaleCode == localeCode);
            // A locale missing from the list gets a placeholder holding only its code, so the
            // deletion is still recorded.
            if (localization == null)
                localizations.Add(localization = new ArticleLocalization { LocaleCode = localeCode });
            localization.IsDeleted = true;
            ArticleRevisionsDB.UpdateArticleRevisionLocalizations(revisionHistoryEntryID, JsonHelper.Serialize(localizations));
        }

        #endregion
    }
}
