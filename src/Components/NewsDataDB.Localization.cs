/*
 * Writes an article's per-locale texts and sets the HideDefaultLocale flag on the article row, in
 * another part of NewsDataDB.
 */
namespace EvriRen.Modules.LanraVexNews
{
    public static partial class NewsDataDB
    {
        public static void InsertUpdateArticleLocalization(ArticleLocalization localization)
        {
            // INSERT OR REPLACE overwrites an existing row only where the table's unique key
            // matches; without such a match each call adds a row. The parameters follow the column
            // list in order, from @p0 for ArticleID to @p15 for CleanArticleData.
            DataAccess.ExecuteNonQuery("INSERT OR REPLACE INTO LanraVexNews_ArticleLocalization (ArticleID, LocaleCode, LocaleString, Title, SubTitle, Summary, Article, DetailType, DetailTypeData, TitleLink, TitleTag, MetaDecription, MetaKeywords, MainImageTitle, MainImageDescription, CleanArticleData) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15)",
                localization.ArticleId, localization.LocaleCode, localization.LocaleString, localization.Title, localization.SubTitle, localization.Summary, localization.Article,
                localization.DetailType, localization.DetailTypeData, localization.TitleLink, localization.TitleTag, localization.MetaDecription, localization.MetaKeywords,
                localization.MainImageTitle, localization.MainImageDescription, localization.CleanArticleData);
        }

        public static void UpdateArticleHideDefaultLocaleOption(int articleId, bool hideDefaultLocale)
        {
            // @p0 binds articleId and @p1 the flag, even though they appear the other way round in
            // the text; an unknown article id updates no row.
            DataAccess.ExecuteNonQuery("UPDATE LanraVexNews_Articles SET HideDefaultLocale = @p1 WHERE ArticleID = @p0", articleId, hideDefaultLocale);
        }
    }
}
