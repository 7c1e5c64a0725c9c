/*
 * Reads and changes a gallery's media rows, its categories and security rows, and the rotator
 * marker. Media rows are selected with GalleryDataAccess.MediaColumns and turned into GalleryMedia
 * objects by GalleryDataAccess.ToMedia. A revisionHistoryEntryID above 0 sends listing and
 * swapping to ArticleRevisionsController instead of the live rows. Item order is held in the
 * Position column, which the swap reads and writes directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvriRen.Modules.LanraVexNews
{
    public static partial class DataAccess
    {
        // the media list's ObjectDataSource: the gallery's media in their order, or by description; in a revision, as the revision has them
        public static List<GalleryMedia> GetGalleryMedia(int galleryID, bool orderByDescription, int revisionHistoryEntryID)
        {
            // Only fixed text is joined into the SQL, and galleryID goes as a parameter. When
            // sorting by description, Position orders the items that share a description.
            List<GalleryMedia> media = ExecuteDataSet("SELECT " + GalleryDataAccess.MediaColumns + " FROM LanraVexNews_GalleryMedia WHERE GalleryID = @p0 ORDER BY "
                + (orderByDescription ? "Description, Position" : "Position"), galleryID).Tables[0].Rows.Cast<DataRow>().Select(GalleryDataAccess.ToMedia).ToList();
            // For a revision, the live list and the sort choice go to the revision controller,
            // which returns the list to show.
            return revisionHistoryEntryID > 0 ? ArticleRevisions.ArticleRevisionsController.GetGalleryMediaRevision(revisionHistoryEntryID, media, orderByDescription) : media;
        }

        // the shared gallery's media list (odsSharedImages): the media of the module's shared gallery, galleryID
        public static List<GalleryMedia> GetSharedGalleryMedia(int portalID, int moduleID, int galleryID, int userID, bool orderByDescription)
        {
            return GetGalleryMedia(galleryID, orderByDescription, 0);
        }

        public static DataSet GetImagesFromGallery(int galleryId)
        {
            return ExecuteDataSet("SELECT " + GalleryDataAccess.MediaColumns + ", ThumbUrl AS ThumbPath FROM LanraVexNews_GalleryMedia WHERE GalleryID = @p0 ORDER BY Position", galleryId);
        }

        // direction 1 swaps the item with the one before it, 0 with the one after it
        public static void ExchangeGalleryPicturePositions(int pictureId, int direction, int revisionHistoryEntryID)
        {
            // In a revision the swap works on the revision's copy, and the live rows stay as they
            // are.
            if (revisionHistoryEntryID > 0)
            {
                ArticleRevisions.ArticleRevisionsController.ExchangeGalleryMediaRevisionPositions(revisionHistoryEntryID, pictureId, direction);
                return;
            }
            // The self-join picks the nearest item on that side by Position, not the item at
            // Position ± 1, so gaps in the numbering do no harm. Example: with positions 1, 4 and
            // 7, the item at 4 with direction 1 pairs with the item at 1; any other direction
            // pairs it with the item at 7.
            DataTable pair = ExecuteDataSet(direction == 1
                ? "SELECT m.Position, o.PictureID AS OtherID, o.Position AS OtherPosition FROM LanraVexNews_GalleryMedia m JOIN LanraVexNews_GalleryMedia o ON o.GalleryID = m.GalleryID AND o.Position < m.Position WHERE m.PictureID = @p0 ORDER BY o.Position DESC LIMIT 1"
                : "SELECT m.Position, o.PictureID AS OtherID, o.Position AS OtherPosition FROM LanraVexNews_GalleryMedia m JOIN LanraVexNews_GalleryMedia o ON o.GalleryID = m.GalleryID AND o.Position > m.Position WHERE m.PictureID = @p0 ORDER BY o.Position LIMIT 1", pictureId).Tables[0];
            // The first item has nothing before it and the last has nothing after it, so no row
            // comes back and nothing changes.
            if (pair.Rows.Count == 0)
                return;
            // The picture takes the neighbour's position (@p1) and the neighbour takes the
            // picture's (@p3), both read above, so in the example the items at 4 and 1 trade
            // places.
            ExecuteNonQuery("UPDATE LanraVexNews_GalleryMedia SET Position = @p1 WHERE PictureID = @p0; UPDATE LanraVexNews_GalleryMedia SET Position = @p3 WHERE PictureID = @p2;",
                pictureId, pair.Rows[0]["OtherPosition"], pair.Rows[0]["OtherID"], pair.Rows[0]["Position"]);
        }

        public static void UpdateGalleryImage(int pictureId, string title, string description, int position, bool showMedia)
        {
            // The position is written as given; the other items are not moved.
            ExecuteNonQuery("UPDATE LanraVexNews_GalleryMedia SET Title = @p1, Description = @p2, Position = @p3, ShowMedia = @p4 WHERE PictureID = @p0", pictureId, title, description, position, showMedia ? 1 : 0);
        }

        public static void DeleteImage(int pictureID)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_GalleryMediaLocalization WHERE PictureID = @p0; DELETE FROM LanraVexNews_GalleryMedia WHERE PictureID = @p0;", pictureID);
        }

        public static DataSet GetGalleryCategories(int portalId)
        {
            return ExecuteDataSet("SELECT CategoryID, CategoryName FROM LanraVexNews_GalleryCategories WHERE PortalID = @p0 ORDER BY CategoryName", portalId);
        }

        // the category's galleries; only the user's own when onlyUserGalleries is set
        public static DataSet GetCatGalleriesByUserID(int categoryId, bool onlyUserGalleries, int userId)
        {
            // @p1 is 0 when onlyUserGalleries is false, which makes the OR true and drops the user
            // filter.
            return ExecuteDataSet("SELECT GalleryID, GalleryName FROM LanraVexNews_Gallery WHERE CategoryID = @p0 AND (@p1 = 0 OR UserID = @p2) ORDER BY GalleryName", categoryId, onlyUserGalleries ? 1 : 0, userId);
        }

        // the gallery's category, 0 for a gallery outside the categories (an article's own gallery)
        public static int SelectGalleryCategory(int galleryId)
        {
            // When no gallery has that id, ExecuteScalar gives null, which ?? turns into 0.
            return Convert.ToInt32(ExecuteScalar("SELECT CategoryID FROM LanraVexNews_Gallery WHERE GalleryID = @p0", galleryId) ?? 0);
        }

        // removes the gallery with its media, security and article rows; true when it existed
        public static bool DeleteNewsArticleGallery(int galleryId)
        {
            // The localization rows are found through a subquery on GalleryMedia, so they have to
            // be deleted before the media rows; the security rows, social group security rows and
            // article links follow.
            ExecuteNonQuery("DELETE FROM LanraVexNews_GalleryMediaLocalization WHERE PictureID IN (SELECT PictureID FROM LanraVexNews_GalleryMedia WHERE GalleryID = @p0); "
                + "DELETE FROM LanraVexNews_GalleryMedia WHERE GalleryID = @p0; DELETE FROM LanraVexNews_GallerySecurity WHERE GalleryID = @p0; "
                + "DELETE FROM LanraVexNews_GallerySocialGroupSecurity WHERE GalleryID = @p0; DELETE FROM LanraVexNews_ArticleGalleries WHERE GalleryID = @p0;", galleryId);
            // The result comes only from this delete, so an id with no Gallery row gives false
            // even when dependent rows were removed above.
            return ExecuteNonQuery("DELETE FROM LanraVexNews_Gallery WHERE GalleryID = @p0", galleryId) > 0;
        }

        public static void InsertGallerySecurity(int galleryId, string security)
        {
            ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_GallerySecurity (GalleryID, Security) VALUES (@p0, @p1)", galleryId, security);
        }

        public static void DeleteGallerySecurity(int galleryId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_GallerySecurity WHERE GalleryID = @p0", galleryId);
        }

        public static void InsertGallerySocialGroupSecurity(int galleryId, int socialGroupId)
        {
            ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_GallerySocialGroupSecurity (GalleryID, SocialGroupID) VALUES (@p0, @p1)", galleryId, socialGroupId);
        }

        public static void DeleteGallerySocialGroupSecurity(int galleryId)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_GallerySocialGroupSecurity WHERE GalleryID = @p0", galleryId);
        }

        // tells the rotator that shows the article that its image changed
        public static void UpdateRotatorIntegration(int articleId)
        {
            // OR REPLACE swaps out a row that clashes with a uniqueness rule, so a repeated call
            // refreshes ImageChanged to the UTC time of the call.
            ExecuteNonQuery("INSERT OR REPLACE INTO LanraVexNews_RotatorIntegration (ArticleID, ImageChanged) VALUES (@p0, @p1)", articleId, DateTime.UtcNow);
        }
    }
}
