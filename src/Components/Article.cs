/*
 * Holds one news article and its settings as a serializable object whose defaults make a fresh
 * instance a text article, dated now in UTC, that expires a thousand years later.
 * ArticleDetailType turns the stored DetailType string into the enum, Clone gives a copy that
 * shares no tag objects with the original, and GetCleanArticleData builds plain text from
 * whichever of the summary and text the given permissions allow.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

namespace EvriRen.Modules.LanraVexNews
{
    [Serializable]
    public class Article : ICloneable
    {
        /// <summary>
        /// Most strings start empty rather than null, but TitleTag, the meta fields, the templates
        /// and the other strings not set here stay null.
        /// </summary>
        public Article()
        {
            Title = string.Empty;
            SubTitle = string.Empty;
            Summary = string.Empty;
            ArticleText = string.Empty;
            TitleLink = string.Empty;
            // "text" is an alias of ArticleDetailType.Text, so a new article parses as a text
            // article.
            DetailType = "text";
            DetailTypeData = string.Empty;
            DetailTarget = "_self";
            ArticleImage = string.Empty;
            ArticleImageFolder = string.Empty;
            DetailsArticleImage = string.Empty;
            DetailMediaType = string.Empty;
            DetailMediaData = string.Empty;
            // DateAdded is read once and copied, so LastModified and PublishDate equal it exactly
            // rather than differing by the time between calls.
            DateAdded = DateTime.UtcNow;
            LastModified = DateAdded;
            PublishDate = DateAdded;
            ExpireDate = DateAdded.AddYears(1000);
            TagList = new List<Tag>();
        }

        public int ArticleID { get; set; }
        public int PortalID { get; set; }
        public int? UserID { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Summary { get; set; }
        public string ArticleText { get; set; }
        public string TitleLink { get; set; }
        public string TitleTag { get; set; }
        public string MetaDecription { get; set; }
        public string MetaKeywords { get; set; }
        public string OpenGraphMetaTags { get; set; }
        public string TwitterCardMetaTags { get; set; }
        public string StructuredDataJSON { get; set; }
        public string CleanArticleData { get; set; }
        public string DetailType { get; set; }
        public string DetailTypeData { get; set; }
        public string DetailTarget { get; set; }
        public string DetailMediaType { get; set; }
        public string DetailMediaData { get; set; }
        public string ArticleImage { get; set; }
        public string ArticleImageFolder { get; set; }
        public bool ArticleImageSet { get; set; }
        public string DetailsArticleImage { get; set; }
        public string MainImageTitle { get; set; }
        public string MainImageDescription { get; set; }
        public bool ShowMainImage { get; set; }
        public bool ShowMainImageFront { get; set; }
        public int? ArticleGalleryID { get; set; }
        public bool ShowGallery { get; set; }
        public string GalleryPosition { get; set; }
        public string GalleryDisplayType { get; set; }
        public string DetailsTemplate { get; set; }
        public string DetailsTheme { get; set; }
        public string CommentsTheme { get; set; }
        public string DisplayStyle { get; set; }
        public string DetailsDocumentsTemplate { get; set; }
        public string DetailsLinksTemplate { get; set; }
        public string DetailsRelatedArticlesTemplate { get; set; }
        public DateTime DateAdded { get; set; }
        public DateTime LastModified { get; set; }
        public DateTime PublishDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public bool Active { get; set; }
        public bool Approved { get; set; }
        public bool Published { get; set; }
        public bool Featured { get; set; }
        public bool AllowComments { get; set; }
        public bool ArticleFromRSS { get; set; }
        public bool HasPermissions { get; set; }
        public bool EventArticle { get; set; }
        public bool HideDefaultLocale { get; set; }
        public int NumberOfViews { get; set; }
        public int NumberOfComments { get; set; }
        public decimal RatingValue { get; set; }
        public int RatingCount { get; set; }
        public int? CFGroupeID { get; set; }
        public int? WorkflowId { get; set; }
        public int RevisionHistoryEntryID { get; set; }
        public int? SimpleForumTopicId { get; set; }
        public string AuthorAliasName { get; set; }
        public string ContactEmail { get; set; }
        public List<Tag> TagList { get; set; }

        // the detail type as its enum; the stored detail type is the value of the detail type radio list
        public ArticleDetailType ArticleDetailType
        {
            get
            {
                ArticleDetailType type;
                // This Enum.TryParse overload is case-sensitive, so only the listed spellings
                // match, such as "text" or "PAGE"; a null or unknown string gives nothing (None),
                // and a numeric string such as "2" gives File.
                return Enum.TryParse(DetailType, out type) ? type : ArticleDetailType.nothing;
            }
        }

        public object Clone()
        {
            // MemberwiseClone would share the tag list, so it is replaced by a new list of new Tag
            // objects carrying only TagId and Name; a null list becomes an empty one.
            Article copy = (Article)MemberwiseClone();
            copy.TagList = TagList == null ? new List<Tag>() : TagList.ConvertAll(t => new Tag { TagId = t.TagId, Name = t.Name });
            return copy;
        }

        // the article's plain text for the search index: the summary and text the user may write, without markup
        public string GetCleanArticleData(PermissionsController.Permissions permissions, string summary, string articleText)
        {
            // Each part is empty without its permission; with it, the argument wins when non-empty
            // and the stored property is used otherwise, e.g. Summary allowed with summary ""
            // takes this.Summary.
            string data = (permissions.Summary ? (string.IsNullOrEmpty(summary) ? Summary : summary) : string.Empty) + " "
                + (permissions.Text ? (string.IsNullOrEmpty(articleText) ? ArticleText : articleText) : string.Empty);
            // Tags become spaces before entities are decoded, so "<p>A&amp;B</p><p>C</p>" becomes
            // " A&amp;B  C " and then " A&B  C "; an encoded "&lt;b&gt;" survives as a literal
            // "<b>".
            data = HttpUtility.HtmlDecode(Regex.Replace(data ?? string.Empty, "<[^>]*>", " "));
            // Runs of whitespace collapse to one space and the ends are trimmed, giving "A&B C";
            // with neither permission the result is "".
            return Regex.Replace(data, @"\s+", " ").Trim();
        }
    }
}
