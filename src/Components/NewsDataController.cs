/*
 * Reads and deletes articles in the module's own tables through DataAccess and decides which
 * articles a user may see. The instance GetArticle wraps the static one with the portal settings,
 * user and daylight-saving flag given to the constructor. It returns null both when the article
 * does not exist and when the user may not see it. The static GetArticle maps one row of
 * LanraVexNews_Articles into an Article and adds its tags. DeleteArticle removes the row, then the
 * tags left unused, refreshes the author's article count and removes the images folder, in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;

namespace EvriRen.Modules.LanraVexNews
{
    public class NewsDataController
    {
        private readonly PortalSettings portalSettings;
        private readonly UserInfo userInfo;
        private readonly bool daylightSavingTime;

        /// <summary>
        /// The three values are captured once and used by every instance GetArticle call: the user
        /// decides visibility, and the portal settings give the administrator role name and the
        /// time conversion.
        /// </summary>
        public NewsDataController(PortalSettings portalSettings, UserInfo userInfo, bool daylightSavingTime)
        {
            this.portalSettings = portalSettings;
            this.userInfo = userInfo;
            this.daylightSavingTime = daylightSavingTime;
        }

        // the article of the portal as the current user may see it: published, or the user's own, or the user edits others' articles
        public Article GetArticle(int portalId, SettingsController.NewsModuleSettings moduleSettings, PermissionsController.Permissions permissions, int articleId)
        {
            // The lookup is scoped to portalId, so an id from another portal yields null just like
            // a missing one.
            Article article = GetArticle(articleId, portalId, portalSettings, daylightSavingTime);
            if (article == null)
            {
                return null;
            }
            // An article is visible when it is approved and active together, or owned by the user,
            // or the user is a super user, in the portal's administrator role or has
            // ApproveArticles. Example: an unapproved draft of user 7 is returned to user 7 and to
            // an administrator, and any other user without approve rights gets null.
            if ((article.Approved && article.Active) || article.UserID == userInfo.UserID || userInfo.IsSuperUser || userInfo.IsInRole(portalSettings.AdministratorRoleName) || permissions.ApproveArticles)
            {
                return article;
            }
            return null;
        }

        // the stored article with its tags, its publish, expire and modified dates in the portal's time (its time zone, daylight saving
        // time included, as DateTimeHelper.ConvertDateTimeToUTC turns them back when the article is saved)
        public static Article GetArticle(int articleId, int portalId, PortalSettings portalSettings, bool daylightSavingTime)
        {
            // ArticleColumns is shared with NewsDataDB.InsertUpdateArticle, whose values array
            // must match it by position; a column added there is read here only once the mapping
            // below reads it too.
            DataSet data = DataAccess.ExecuteDataSet("SELECT ArticleID, " + NewsDataDB.ArticleColumns + " FROM LanraVexNews_Articles WHERE ArticleID = @p0 AND PortalID = @p1", articleId, portalId);
            if (data.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            // Only the first matching row is used.
            DataRow row = data.Tables[0].Rows[0];
            // Text columns pass through Text, so NULL becomes an empty string, and nullable ids
            // pass through DataAccess.NullableInt. Booleans, counts, the rating and the dates go
            // through Convert, so those columns must not be NULL. DateAdded is kept as stored and
            // is not converted like the other three dates.
            Article article = new Article
            {
                ArticleID = Convert.ToInt32(row["ArticleID"]),
                PortalID = Convert.ToInt32(row["PortalID"]),
                UserID = DataAccess.NullableInt(row["UserID"]),
                Title = Text(row["Title"]),
                SubTitle = Text(row["SubTitle"]),
                Summary = Text(row["Summary"]),
                ArticleText = Text(row["Article"]),
                TitleLink = Text(row["TitleLink"]),
                TitleTag = Text(row["TitleTag"]),
                MetaDecription = Text(row["MetaDecription"]),
                MetaKeywords = Text(row["MetaKeywords"]),
                OpenGraphMetaTags = Text(row["OpenGraphMetaTags"]),
                TwitterCardMetaTags = Text(row["TwitterCardMetaTags"]),
                StructuredDataJSON = Text(row["StructuredDataJSON"]),
                CleanArticleData = Text(row["CleanArticleData"]),
                DetailType = Text(row["DetailType"]),
                DetailTypeData = Text(row["DetailTypeData"]),
                DetailTarget = Text(row["DetailTarget"]),
                DetailMediaType = Text(row["DetailMediaType"]),
                DetailMediaData = Text(row["DetailMediaData"]),
                ArticleImage = Text(row["ArticleImage"]),
                ArticleImageFolder = Text(row["ArticleImageFolder"]),
                ArticleImageSet = Convert.ToBoolean(row["ArticleImageSet"]),
                DetailsArticleImage = Text(row["DetailsArticleImage"]),
                MainImageTitle = Text(row["MainImageTitle"]),
                MainImageDescription = Text(row["MainImageDescription"]),
                ShowMainImage = Convert.ToBoolean(row["ShowMainImage"]),
                ShowMainImageFront = Convert.ToBoolean(row["ShowMainImageFront"]),
                ArticleGalleryID = DataAccess.NullableInt(row["ArticleGalleryID"]),
                ShowGallery = Convert.ToBoolean(row["ShowGallery"]),
                GalleryPosition = Text(row["GalleryPosition"]),
                GalleryDisplayType = Text(row["GalleryDisplayType"]),
                DetailsTemplate = Text(row["DetailsTemplate"]),
                DetailsTheme = Text(row["DetailsTheme"]),
                CommentsTheme = Text(row["CommentsTheme"]),
                DisplayStyle = Text(row["DisplayStyle"]),
                DetailsDocumentsTemplate = Text(row["DetailsDocumentsTemplate"]),
                DetailsLinksTemplate = Text(row["DetailsLinksTemplate"]),
                DetailsRelatedArticlesTemplate = Text(row["DetailsRelatedArticlesTemplate"]),
                DateAdded = Convert.ToDateTime(row["DateAdded"]),
                LastModified = CommonHelper.DateTimeHelper.ConvertDateTimeFromUTC(Convert.ToDateTime(row["LastModified"]), portalSettings, null),
                PublishDate = CommonHelper.DateTimeHelper.ConvertDateTimeFromUTC(Convert.ToDateTime(row["PublishDate"]), portalSettings, null),
                ExpireDate = CommonHelper.DateTimeHelper.ConvertDateTimeFromUTC(Convert.ToDateTime(row["ExpireDate"]), portalSettings, null),
                Active = Convert.ToBoolean(row["Active"]),
                Approved = Convert.ToBoolean(row["Approved"]),
                Published = Convert.ToBoolean(row["Published"]),
                Featured = Convert.ToBoolean(row["Featured"]),
                AllowComments = Convert.ToBoolean(row["AllowComments"]),
                ArticleFromRSS = Convert.ToBoolean(row["ArticleFromRSS"]),
                HasPermissions = Convert.ToBoolean(row["HasPermissions"]),
                EventArticle = Convert.ToBoolean(row["EventArticle"]),
                HideDefaultLocale = Convert.ToBoolean(row["HideDefaultLocale"]),
                NumberOfViews = Convert.ToInt32(row["NumberOfViews"]),
                NumberOfComments = Convert.ToInt32(row["NumberOfComments"]),
                RatingValue = Convert.ToDecimal(row["RatingValue"]),
                RatingCount = Convert.ToInt32(row["RatingCount"]),
                CFGroupeID = DataAccess.NullableInt(row["CFGroupeID"]),
                WorkflowId = DataAccess.NullableInt(row["WorkflowId"]),
                RevisionHistoryEntryID = Convert.ToInt32(row["RevisionHistoryEntryID"]),
                SimpleForumTopicId = DataAccess.NullableInt(row["SimpleForumTopicId"]),
                AuthorAliasName = Text(row["AuthorAliasName"]),
                ContactEmail = Text(row["ContactEmail"])
            };

            // Tags come back in the order they were attached, with TagID breaking ties. They are
            // appended to article.TagList, which is used without a null check.
            foreach (DataRow tag in DataAccess.ExecuteDataSet("SELECT t.TagID, t.Name FROM LanraVexNews_TagsItems ti JOIN LanraVexNews_Tags t ON t.TagID = ti.TagID WHERE ti.ArticleID = @p0 ORDER BY ti.DateAdded, t.TagID", articleId).Tables[0].Rows)
            {
                article.TagList.Add(new Tag { TagId = Convert.ToInt32(tag["TagID"]), Name = tag["Name"].ToString() });
            }
            return article;
        }

        // deletes the article with all that hangs off it, its tags that no other article uses and its images folder
        public static void DeleteArticle(Article article, PortalSettings portalSettings)
        {
            // The tag ids are collected before the article row is deleted, so the check below
            // still knows which tags this article used.
            List<int> tagIds = new List<int>();
            foreach (DataRow row in DataAccess.ExecuteDataSet("SELECT TagID FROM LanraVexNews_TagsItems WHERE ArticleID = @p0", article.ArticleID).Tables[0].Rows)
            {
                tagIds.Add(Convert.ToInt32(row["TagID"]));
            }

            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_Articles WHERE ArticleID = @p0", article.ArticleID);

            // A tag is removed only when no TagsItems row refers to it any more, so tags shared
            // with other articles stay.
            foreach (int tagId in tagIds)
            {
                if (!DataAccess.ExistsTagInItemsTable(tagId))
                {
                    DataAccess.DeleteNewTag(tagId);
                }
            }

            // An article with no UserID skips the author count refresh.
            if (article.UserID.HasValue)
            {
                DataAccess.UpdateAuthorArticleCount(article.UserID.Value, portalSettings.PortalId);
            }

            // Images/{ArticleID} under the portal home is the parent of the per-module folders
            // that SmartResizeAndCropArticleWithSizeName writes into, so the recursive delete
            // takes every generated size with it.
            string imagesFolder = Path.Combine(portalSettings.HomeDirectoryMapPath, "Images", article.ArticleID.ToString());
            if (Directory.Exists(imagesFolder))
            {
                Directory.Delete(imagesFolder, true);
            }
        }

        // deletes one occurrence of the article's recurring event, with its own content
        public static void DeleteRecurringEvent(int articleId, int recurringId)
        {
            // Both ids must match, so a RecurringID that belongs to another article is left alone.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_EventsRecurring WHERE ArticleID = @p0 AND RecurringID = @p1", articleId, recurringId);
        }

        /// <summary>
        /// Turns a database NULL into an empty string, so string properties read through it are
        /// never null; any other value becomes its ToString().
        /// </summary>
        static string Text(object value)
        {
            return value == DBNull.Value ? string.Empty : value.ToString();
        }
    }
}
