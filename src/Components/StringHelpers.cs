/*
 * Static text helpers used around articles. They parse ids with the invariant culture, convert
 * between plain text lines and paragraph HTML, strip or escape markup, and build URL names and
 * file names. They also convert UTC times into a time zone. The methods keep no state and do not
 * call each other. Most of them turn a null or empty input into an empty string instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace EvriRen.Modules.LanraVexNews
{
    public static class StringHelpers
    {
        public const string getPortalCurrencyText = "Portal currency: ";

        // ids are positive 32-bit integers
        public static bool TryParseIntPrimaryKeySql(string value, out int result)
        {
            // Parsing uses the invariant culture, so group separators and localized signs are
            // rejected. "0", negative numbers, overflowing values and null all give false. After a
            // failed parse result is 0; after a parse of a non-positive number it holds that
            // number.
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) && result > 0;
        }

        public static bool TryParseIntSql(string value, out int result)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        // the text of a plain text box stored as HTML: each line a paragraph
        public static string ReplaceNewLineWithParagraph(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            // CRLF is first turned into LF, so a Windows line break does not leave a stray
            // carriage return inside a paragraph. A lone carriage return is not split. For
            // example, "a\r\nb" gives <p>a</p><p>b</p>, and an empty line gives <p></p>.
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            return string.Concat(lines.Select(line => "<p>" + line + "</p>"));
        }

        // the reverse of ReplaceNewLineWithParagraph, for a plain text box
        public static string ReplaceParagraphWithNewLine(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            // Each closing and opening paragraph pair, with any whitespace between, becomes one
            // CRLF. Then the remaining bare <p> and </p> tags are dropped, so <p>a</p><p>b</p>
            // gives a, CRLF, b. A tag with attributes, such as <p class=x>, is not matched and
            // stays.
            string text = Regex.Replace(html, @"</p>\s*<p>", "\r\n", RegexOptions.IgnoreCase);
            return Regex.Replace(text, @"</?p>", string.Empty, RegexOptions.IgnoreCase);
        }

        // the text of HTML, without its tags and entities
        public static string DecodeAndCleanHtml(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            // Decoding comes first, so encoded tags such as &lt;b&gt; are stripped too. Each tag
            // is replaced with a space so neighbouring words stay apart. A second decode follows,
            // and runs of whitespace are collapsed to one space.
            string text = Regex.Replace(HttpUtility.HtmlDecode(html), "<[^>]*>", " ");
            return Regex.Replace(HttpUtility.HtmlDecode(text), @"\s+", " ").Trim();
        }

        public static string HTMLReplaceLessGreater(string text)
        {
            return (text ?? string.Empty).Replace("<", "&lt;").Replace(">", "&gt;");
        }

        public static string EscapeJavaScriptString(string text)
        {
            return HttpUtility.JavaScriptStringEncode(text ?? string.Empty);
        }

        // control characters that XML and the search index do not take
        public static string CleanInvalidHexadecimalChars(string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;
            // Removes C0 control characters but keeps tab (09), line feed (0A) and carriage return
            // (0D).
            return Regex.Replace(text, @"[\x00-\x08\x0B\x0C\x0E-\x1F]", string.Empty);
        }

        // the article's URL name: letters, digits and dashes
        public static string ReplaceChars(string text)
        {
            // The text is lowercased, and each run of characters that are not letters or decimal
            // digits becomes one dash. Dashes at the ends are trimmed, so " Hello, World! " gives
            // hello-world. Text of punctuation only gives an empty string.
            string url = Regex.Replace((text ?? string.Empty).Trim().ToLowerInvariant(), @"[^\p{L}\p{Nd}]+", "-");
            return url.Trim('-');
        }

        public static string ReplaceCharacters(string text, Dictionary<string, string> replacements)
        {
            string result = text ?? string.Empty;
            // Pairs are applied in the dictionary's enumeration order, each to the result of the
            // one before. A later key can therefore match text that an earlier value produced.
            foreach (KeyValuePair<string, string> replace in replacements)
                result = result.Replace(replace.Key, replace.Value);
            return result;
        }

        public static bool IsValidEmail(string email)
        {
            // Only the shape is checked: text without @ or whitespace, one @, then a domain with a
            // dot that has text on both sides.
            return Regex.IsMatch(email ?? string.Empty, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        public static string RemoveInvalidFileNameCharacters(string fileName)
        {
            // fileName must not be null here.
            foreach (char c in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c.ToString(), string.Empty);
            return fileName;
        }

        // a file name in folder that no file has yet: name.ext, name_1.ext, name_2.ext, ...
        public static string GetAvailableFileName(string folder, string fileName, string extension)
        {
            string candidate = fileName + extension;
            // The disk is checked on each pass, so the name is free only at the moment of the
            // check. With report.pdf and report_1.pdf present, report and .pdf give report_2.pdf.
            // The extension is appended as given, so it carries its own dot.
            for (int i = 1; File.Exists(Path.Combine(folder, candidate)); i++)
                candidate = fileName + "_" + i + extension;
            return candidate;
        }

        // lets the browser break long names (file names, links) in narrow columns
        public static string InsertZeroWidthSpaces(string text)
        {
            // Adds a zero-width space after each slash, underscore, dot or dash; a_b.pdf gets
            // invisible break points after _ and after the dot.
            return Regex.Replace(text ?? string.Empty, @"([/_.\-])", "$1\u200B");
        }

        public static CultureInfo GetCultureInfo(string cultureName)
        {
            try
            {
                return CultureInfo.GetCultureInfo(cultureName);
            }
            catch (CultureNotFoundException)
            {
                // An unknown culture name falls back to the invariant culture instead of throwing.
                return CultureInfo.InvariantCulture;
            }
        }

        // a UTC time in the time zone, as a plain (unspecified) local time
        public static DateTime ConvertFromUTCAndRemoveDST(DateTime utc, TimeZoneInfo timeZone)
        {
            // Kind is forced to Utc so that ConvertTimeFromUtc accepts a value of any Kind. A null
            // zone leaves the time in UTC. The result is marked Unspecified, so later conversions
            // do not treat it as server local time.
            DateTime local = TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), timeZone ?? TimeZoneInfo.Utc);
            return DateTime.SpecifyKind(local, DateTimeKind.Unspecified);
        }

        public static string ToString(List<int> values, char separator)
        {
            // Values are joined in list order: [1, 2, 3] with ',' gives 1,2,3, and an empty list
            // gives an empty string.
            return string.Join(separator.ToString(), values);
        }
    }
}
