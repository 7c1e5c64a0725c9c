/*
 * Carries one locale's translated article fields, serializable so a list of them can be kept as
 * JSON in a revision, where IsDeleted marks a locale for removal.
 */
using System;

namespace EvriRen.Modules.LanraVexNews
{
    [Serializable]
    public class ArticleLocalization
    {
        public int ArticleId { get; set; }
        public string LocaleCode { get; set; }
        public string LocaleString { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Summary { get; set; }
        public string Article { get; set; }
        public string DetailType { get; set; }
        public string DetailTypeData { get; set; }
        public string TitleLink { get; set; }
        public string TitleTag { get; set; }
        public string MetaDecription { get; set; }
        public string MetaKeywords { get; set; }
        public string MainImageTitle { get; set; }
        public string MainImageDescription { get; set; }
        public string CleanArticleData { get; set; }
        public bool IsDeleted { get; set; }

        // the localized content follows the article's detail type, read as the article reads it
        public ArticleDetailType ArticleDetailType
        {
            // A throwaway Article parses the string, so localizations accept the same spellings
            // and fall back to nothing for null or unknown values just as articles do.
            get { return new Article { DetailType = DetailType }.ArticleDetailType; }
        }
    }
}
