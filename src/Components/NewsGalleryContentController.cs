/*
 * Keeps the ordered list of galleries attached to an article in LanraVexNews_ArticleGalleries: a
 * gallery is appended at the next position, all of an article's galleries are removed at once, and
 * they are read back in position order with their names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvriRen.Modules.LanraVexNews
{
    public class NewsGalleryContentController
    {
        public static void AddGalleryToArticle(int articleId, int galleryId)
        {
            // Position is one more than the article's current gallery count; example: an article
            // with 2 galleries gets the next one at Position 3. INSERT OR IGNORE skips the row
            // when it would break a unique constraint of the table.
            DataAccess.ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_ArticleGalleries (ArticleID, GalleryID, Position) VALUES (@p0, @p1, (SELECT COUNT(*) + 1 FROM LanraVexNews_ArticleGalleries WHERE ArticleID = @p0))", articleId, galleryId);
        }

        public static void DeleteArticleGalleries(int articleId)
        {
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_ArticleGalleries WHERE ArticleID = @p0", articleId);
        }

        public static List<ArticleIntegratedGallery> GetArticleGaleriesForEditArticle(int articleId)
        {
            // The inner join drops attachments whose gallery row no longer exists.
            return DataAccess.ExecuteDataSet("SELECT ag.ArticleID, ag.GalleryID, g.GalleryName FROM LanraVexNews_ArticleGalleries ag JOIN LanraVexNews_Gallery g ON g.GalleryID = ag.GalleryID WHERE ag.ArticleID = @p0 ORDER BY ag.Position", articleId)
                .Tables[0].Rows.Cast<DataRow>()
                .Select(row => new ArticleIntegratedGallery { ArticleID = Convert.ToInt32(row["ArticleID"]), GalleryID = Convert.ToInt32(row["GalleryID"]), GalleryName = row["GalleryName"].ToString() })
                .ToList();
        }
    }
}
