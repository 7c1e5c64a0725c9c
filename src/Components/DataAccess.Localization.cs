/*
 * Reads and deletes the per-locale copies of an article's texts in
 * LanraVexNews_ArticleLocalization. Both GetArticleLocalization overloads share one column list
 * and one row reader, so a column added to one has to be added to the other. The last method picks
 * out the localized texts that hold a gallery image token.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EvriRen.Modules.LanraVexNews
{
    public static partial class DataAccess
    {
        /// <summary>
        /// These names must match the keys read in ReadArticleLocalization; MetaDecription is
        /// spelled the same way in both.
        /// </summary>
        const string LocalizationColumns = "ArticleID, LocaleCode, LocaleString, Title, SubTitle, Summary, Article, DetailType, DetailTypeData, TitleLink, TitleTag, MetaDecription, MetaKeywords, MainImageTitle, MainImageDescription, CleanArticleData";

        static ArticleLocalization ReadArticleLocalization(DataRow row)
        {
            // ToString turns a NULL column (DBNull) into an empty string, so the text properties
            // are never null; ArticleID is the only column converted to a number.
            return new ArticleLocalization
            {
                ArticleId = Convert.ToInt32(row["ArticleID"]),
                LocaleCode = row["LocaleCode"].ToString(),
                LocaleString = row["LocaleString"].ToString(),
                Title = row["Title"].ToString(),
                SubTitle = row["SubTitle"].ToString(),
                Summary = row["Summary"].ToString(),
                Article = row["Article"].ToString(),
                DetailType = row["DetailType"].ToString(),
                DetailTypeData = row["DetailTypeData"].ToString(),
                TitleLink = row["TitleLink"].ToString(),
                TitleTag = row["TitleTag"].ToString(),
                MetaDecription = row["MetaDecription"].ToString(),
                MetaKeywords = row["MetaKeywords"].ToString(),
                MainImageTitle = row["MainImageTitle"].ToString(),
                MainImageDescription = row["MainImageDescription"].ToString(),
                CleanArticleData = row["CleanArticleData"].ToString()
            };
        }

        public static ArticleLocalization GetArticleLocalization(int articleId, string localeCode)
        {
            DataTable table = ExecuteDataSet("SELECT " + LocalizationColumns + " FROM LanraVexNews_ArticleLocalization WHERE ArticleID = @p0 AND LocaleCode = @p1", articleId, localeCode).Tables[0];
            // Gives null when the article has no copy for that locale.
            return table.Rows.Count == 0 ? null : ReadArticleLocalization(table.Rows[0]);
        }

        public static List<ArticleLocalization> GetArticleLocalization(int articleId)
        {
            var localizations = new List<ArticleLocalization>();
            foreach (DataRow row in ExecuteDataSet("SELECT " + LocalizationColumns + " FROM LanraVexNews_ArticleLocalization WHERE ArticleID = @p0 ORDER BY LocaleCode", articleId).Tables[0].Rows)
                localizations.Add(ReadArticleLocalization(row));
            return localizations;
        }

        // locale code -> its display name, for every language the article is localized to
        public static Dictionary<string, string> GetArticleLocalizedLanguages(int articleId)
        {
            var languages = new Dictionary<string, string>();
            // Each locale code is stored through the indexer, so a repeated code overwrites the
            // earlier entry instead of throwing as Add would.
            foreach (DataRow row in ExecuteDataSet("SELECT LocaleCode, LocaleString FROM LanraVexNews_ArticleLocalization WHERE ArticleID = @p0 ORDER BY LocaleCode", articleId).Tables[0].Rows)
                languages[row["LocaleCode"].ToString()] = row["LocaleString"].ToString();
            return languages;
        }

        public static void DeleteArticleLocalization(int articleId, string localeCode)
        {
            ExecuteNonQuery("DELETE FROM LanraVexNews_ArticleLocalization WHERE ArticleID = @p0 AND LocaleCode = @p1", articleId, localeCode);
        }

        // the localized texts and summaries of the article that hold a gallery image token (#{[[...]]}#)
        public static List<string> GetLocalizedArticleTextWithGalleryToken(int articleId)
        {
            var texts = new List<string>();
            // LIKE only narrows the rows, and the Contains check then keeps just the column or
            // columns holding the token. Example: a row whose Article has the token and whose
            // Summary has not adds one string, while a row with the token in both adds two.
            foreach (DataRow row in ExecuteDataSet("SELECT Article, Summary FROM LanraVexNews_ArticleLocalization WHERE ArticleID = @p0 AND (Article LIKE '%#{[[%' OR Summary LIKE '%#{[[%')", articleId).Tables[0].Rows)
                foreach (string text in new[] { row["Article"].ToString(), row["Summary"].ToString() })
                    if (text.Contains("#{[["))
                        texts.Add(text);
            return texts;
        }
    }
}
