/*
 * Builds the article INSERT and UPDATE statements from one column list. A new column is added once
 * in ArticleColumns and once, at the same position, in the values array of InsertUpdateArticle,
 * and NewsDataController.GetArticle reads through the same list. Parameters are named from @p0
 * upward in column order.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    public static partial class NewsDataDB
    {
        /// <summary>
        /// Split(',') leaves the leading spaces after each comma; the UPDATE path trims them, and
        /// the INSERT path keeps the whole string, where SQL ignores them.
        /// </summary>
        internal const string ArticleColumns = "PortalID, UserID, Title, SubTitle, Summary, Article, TitleLink, TitleTag, MetaDecription, MetaKeywords, OpenGraphMetaTags, TwitterCardMetaTags, StructuredDataJSON, CleanArticleData,"
            + " DetailType, DetailTypeData, DetailTarget, DetailMediaType, DetailMediaData, ArticleImage, ArticleImageFolder, ArticleImageSet, DetailsArticleImage, MainImageTitle, MainImageDescription,"
            + " ShowMainImage, ShowMainImageFront, ArticleGalleryID, ShowGallery, GalleryPosition, GalleryDisplayType, DetailsTemplate, DetailsTheme, CommentsTheme, DisplayStyle,"
            + " DetailsDocumentsTemplate, DetailsLinksTemplate, DetailsRelatedArticlesTemplate, DateAdded, LastModified, PublishDate, ExpireDate, Active, Approved, Published, Featured,"
            + " AllowComments, ArticleFromRSS, HasPermissions, EventArticle, HideDefaultLocale, NumberOfViews, NumberOfComments, RatingValue, RatingCount, CFGroupeID, WorkflowId,"
            + " RevisionHistoryEntryID, SimpleForumTopicId, AuthorAliasName, ContactEmail";

        // stores the article: a new one (ArticleID 0) is added, an existing one is overwritten; answers the article's id
        public static int InsertUpdateArticle(Article article)
        {
            // With the current list there are 61 columns, so @p0 to @p60 carry the values.
            string[] columns = ArticleColumns.Split(',');
            // Must hold exactly one value per column in the same order. Only Title is turned from
            // null into an empty string; every other value goes in as it is.
            object[] values = new object[]
            {
                article.PortalID, article.UserID, article.Title ?? string.Empty, article.SubTitle, article.Summary, article.ArticleText, article.TitleLink, article.TitleTag,
                article.MetaDecription, article.MetaKeywords, article.OpenGraphMetaTags, article.TwitterCardMetaTags, article.StructuredDataJSON, article.CleanArticleData,
                article.DetailType, article.DetailTypeData, article.DetailTarget, article.DetailMediaType, article.DetailMediaData, article.ArticleImage, article.ArticleImageFolder,
                article.ArticleImageSet, article.DetailsArticleImage, article.MainImageTitle, article.MainImageDescription, article.ShowMainImage, article.ShowMainImageFront,
                article.ArticleGalleryID, article.ShowGallery, article.GalleryPosition, article.GalleryDisplayType, article.DetailsTemplate, article.DetailsTheme, article.CommentsTheme,
                article.DisplayStyle, article.DetailsDocumentsTemplate, article.DetailsLinksTemplate, article.DetailsRelatedArticlesTemplate, article.DateAdded, article.LastModified,
                article.PublishDate, article.ExpireDate, article.Active, article.Approved, article.Published, article.Featured, article.AllowComments, article.ArticleFromRSS,
                article.HasPermissions, article.EventArticle, article.HideDefaultLocale, article.NumberOfViews, article.NumberOfComments, article.RatingValue, article.RatingCount,
                article.CFGroupeID, article.WorkflowId, article.RevisionHistoryEntryID, article.SimpleForumTopicId, article.AuthorAliasName, article.ContactEmail
            };

            string[] parameters = new string[columns.Length];
            for (int i = 0; i < columns.Length; i++)
            {
                parameters[i] = "@p" + i;
            }

            // A positive ArticleID is updated in place and never inserted, so an id with no row
            // answers 0 rather than creating the article; an ArticleID of 0 or below takes the
            // INSERT path.
            if (article.ArticleID > 0)
            {
                string[] sets = new string[columns.Length];
                for (int i = 0; i < columns.Length; i++)
                {
                    sets[i] = columns[i].Trim() + " = " + parameters[i];
                }
                // The id is appended after the column values, so its parameter is
                // @p{values.Length}: @p61 with the current 61 columns.
                object[] args = new object[values.Length + 1];
                values.CopyTo(args, 0);
                args[values.Length] = article.ArticleID;
                int updated = DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_Articles SET " + string.Join(", ", sets) + " WHERE ArticleID = @p" + values.Length, args);
                return updated > 0 ? article.ArticleID : 0;
            }

            // The INSERT gives no result set, so the scalar is the value of last_insert_rowid(),
            // the id SQLite gave the new row. DateAdded and every other column come from the
            // article object; nothing is defaulted here.
            return Convert.ToInt32(DataAccess.ExecuteScalar("INSERT INTO LanraVexNews_Articles (" + ArticleColumns + ") VALUES (" + string.Join(", ", parameters) + "); SELECT last_insert_rowid();", values));
        }

        // stores the edited article (the editor has set only what the user's permissions allow); answers the article's id
        public static int ArticleInsertUpdate(Article article, PermissionsController.Permissions permissions)
        {
            // Delegates to InsertUpdateArticle, so the same ArticleID rule picks between insert
            // and update.
            return InsertUpdateArticle(article);
        }
    }
}
