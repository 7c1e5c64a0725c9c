/*
 * Reads template groups, their fields and their choices, with titles and texts in the requested
 * language falling back to the base text through LEFT JOIN and COALESCE. It also reads and writes
 * an article's values in three places. Single values go in one row per field and article with a
 * column per kind, written by an upsert that touches only one column. Translations of text and
 * HTML values have one row per field, article and language. Selected choices have one row per
 * chosen element. Choice lists pass through MarkArticleSelection so the article's own selection
 * replaces the defined defaults, and dependent fields are filtered by parent choice ids parsed
 * from comma lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    // the template groups, their fields and choices, and the values that articles store for them
    public static class CustomFieldsDB
    {
        // the localizable kinds of field (the content localization panel's text and HTML fields)
        public enum FieldTypes
        {
            /// <summary>
            /// Matches ControlTypeID 1, which the queries below treat as the plain text kind.
            /// </summary>
            TEXT_BOX = 1,
            /// <summary>
            /// Matches ControlTypeID 2, the kind whose value lives in the rich text (RText) columns
            /// in the queries below.
            /// </summary>
            TEXT_HTML = 2
        }

        /// <summary>
        /// Several columns appear under more than one alias (CFID, CustomFieldTypeID and FieldType,
        /// Validation_IsRequired), so one row carries each name a reader may look up. Every column
        /// is prefixed with f., so a query using this list must alias the fields table as f. Title
        /// is not included, because each query adds its own, possibly translated, title.
        /// </summary>
        const string FieldColumns = @"f.CustomFieldID, f.CustomFieldID AS CFID, f.ControlTypeID, f.ControlTypeID AS CustomFieldTypeID, f.ControlTypeID AS FieldType,
            f.TemplateFieldItemSettings, f.RequiredField, f.RequiredField AS Validation_IsRequired, f.Validation_ErrorMessage,
            f.Validation_IsSetFocusOnError, f.FrontLabel, f.DefaultValue, f.DefaultRText, f.DefaultInt, f.DefaultDecimal, f.DefaultDateTime,
            f.DefaultBit, f.CurrencySymbol, f.TitleAsEmptyItem, f.IsParent, f.IsChild, f.ParentIDs, f.ParentCustomFieldID, f.Position";

        // the fields of a template group, their titles in the given language
        public static DataSet GetTemplateCustomFieldsLoc(int templateGroupId, string localeCode)
        {
            // The LEFT JOIN keeps fields that have no translation, and COALESCE falls back to the
            // base title. A null locale is bound as empty text, and CustomFieldID breaks ties in
            // Position so the order is stable.
            return DataAccess.ExecuteDataSet("SELECT " + FieldColumns + @", COALESCE(l.Title, f.Title) AS Title
                FROM LanraVexNews_CustomFields f
                LEFT JOIN LanraVexNews_CustomFieldLocales l ON l.CustomFieldID = f.CustomFieldID AND l.LocaleCode = @p1
                WHERE f.TemplateID = @p0 ORDER BY f.Position, f.CustomFieldID", templateGroupId, localeCode ?? string.Empty);
        }

        // the fields of a template group that are translated with the article (text and HTML)
        public static DataSet GetTemplateCustomFieldsLocalize(int templateGroupId)
        {
            // Only kinds 1 and 2 are returned, with the base title under the name Value.
            // DefaultValue holds the rich text default for HTML fields (type 2) and the plain
            // default for text fields.
            return DataAccess.ExecuteDataSet(@"SELECT CustomFieldID AS CFID, FrontLabel, Title AS Value, ControlTypeID,
                CASE WHEN ControlTypeID = 2 THEN DefaultRText ELSE DefaultValue END AS DefaultValue,
                RequiredField AS Validation_IsRequired, Validation_ErrorMessage, Validation_IsSetFocusOnError
                FROM LanraVexNews_CustomFields WHERE TemplateID = @p0 AND ControlTypeID IN (1, 2) ORDER BY Position, CustomFieldID", templateGroupId);
        }

        public static List<CfTemplateItem> GetCustomFieldTemplates(int portalId, CFTemplateType templateType)
        {
            List<CfTemplateItem> templates = new List<CfTemplateItem>();
            // The enum is bound as its number (Group 1, Articles 2); templates are listed by
            // Position, then by name.
            DataSet data = DataAccess.ExecuteDataSet("SELECT TemplateID, Name FROM LanraVexNews_CFTemplates WHERE PortalID = @p0 AND TemplateType = @p1 ORDER BY Position, Name",
                portalId, (int)templateType);
            foreach (DataRow row in data.Tables[0].Rows)
            {
                templates.Add(new CfTemplateItem { Id = Convert.ToInt32(row["TemplateID"]), Name = row["Name"].ToString() });
            }
            return templates;
        }

        // the first template group of the portal, 0 when it has none
        public static int GetFirstCFTemplateIDByPosition(int portalId, CFTemplateType templateType)
        {
            // LIMIT 1 takes the lowest Position, and TemplateID breaks ties between equal
            // positions.
            object id = DataAccess.ExecuteScalar("SELECT TemplateID FROM LanraVexNews_CFTemplates WHERE PortalID = @p0 AND TemplateType = @p1 ORDER BY Position, TemplateID LIMIT 1",
                portalId, (int)templateType);
            // A null result, meaning the portal has no template of that type, becomes 0.
            return id == null ? 0 : Convert.ToInt32(id);
        }

        // the article's values of a group's fields: one Field per single value, one per selected choice
        public static List<Field> GetMultiAndSingleValuesByPosition(int articleId, int templateGroupId, bool singleValues, bool multiValues, string localeCode)
        {
            List<Field> fields = new List<Field>();
            // Single values come first in the list and choice rows after them, each part in field
            // position order.
            if (singleValues)
            {
                // Text and HTML values take the translation when one exists in the requested
                // language. Int, decimal, date and bit values are never translated and come from
                // the base row.
                DataSet data = DataAccess.ExecuteDataSet(@"SELECT v.CustomFieldID, COALESCE(l.ValueText, v.ValueText) AS ValueText, COALESCE(l.ValueRText, v.ValueRText) AS ValueRText,
                    v.ValueInt, v.ValueDecimal, v.ValueDateTime, v.ValueBit
                    FROM LanraVexNews_CFArticleValues v
                    JOIN LanraVexNews_CustomFields f ON f.CustomFieldID = v.CustomFieldID
                    LEFT JOIN LanraVexNews_CFArticleValuesLoc l ON l.CustomFieldID = v.CustomFieldID AND l.ArticleID = v.ArticleID AND l.LocaleCode = @p2
                    WHERE v.ArticleID = @p0 AND f.TemplateID = @p1 ORDER BY f.Position, f.CustomFieldID", articleId, templateGroupId, localeCode ?? string.Empty);
                foreach (DataRow row in data.Tables[0].Rows)
                {
                    Field field = new Field();
                    field.CustomFieldId = Convert.ToInt32(row["CustomFieldID"]);
                    // A database NULL becomes null on the Field rather than empty text, here and
                    // for each typed value below.
                    field.Text = row["ValueText"] == DBNull.Value ? null : row["ValueText"].ToString();
                    field.RText = row["ValueRText"] == DBNull.Value ? null : row["ValueRText"].ToString();
                    field.Int = DataAccess.NullableInt(row["ValueInt"]);
                    field.Decimal = row["ValueDecimal"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(row["ValueDecimal"]);
                    field.DateTime = row["ValueDateTime"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["ValueDateTime"]);
                    field.Bit = row["ValueBit"] == DBNull.Value ? (bool?)null : Convert.ToBoolean(row["ValueBit"]);
                    fields.Add(field);
                }
            }
            // Each selected choice gives its own Field with its FieldElementId, so a field with
            // three checked choices yields three entries.
            if (multiValues)
            {
                DataSet data = DataAccess.ExecuteDataSet(@"SELECT s.CustomFieldID, s.FieldElementID FROM LanraVexNews_CFArticleSelectedValues s
                    JOIN LanraVexNews_CustomFields f ON f.CustomFieldID = s.CustomFieldID
                    WHERE s.ArticleID = @p0 AND f.TemplateID = @p1 ORDER BY f.Position, f.CustomFieldID, s.FieldElementID", articleId, templateGroupId);
                // Collects the ids of the chosen elements per field as text, in FieldElementID
                // order.
                Dictionary<int, List<string>> selected = new Dictionary<int, List<string>>();
                foreach (DataRow row in data.Tables[0].Rows)
                {
                    int fieldId = Convert.ToInt32(row["CustomFieldID"]);
                    if (!selected.ContainsKey(fieldId))
                    {
                        selected[fieldId] = new List<string>();
                    }
                    selected[fieldId].Add(row["FieldElementID"].ToString());
                    // Every row of one field is given the same list object, which keeps growing as
                    // later rows of that field are read. For field 7 with choices 31 and 32, both
                    // Fields are passed the list that ends as ["31","32"].
                    fields.Add(new Field { CustomFieldId = fieldId, FieldElementId = Convert.ToInt32(row["FieldElementID"]), MultiSelectedValues = selected[fieldId] });
                }
            }
            return fields;
        }

        // the choices of a field, their texts in the given language, DefSelected as defined
        public static List<CFMultiElementInfo> GetMultiControlsElementsLoc(int customFieldId, string localeCode)
        {
            List<CFMultiElementInfo> elements = new List<CFMultiElementInfo>();
            // Choices keep their defined order (Position, then FieldElementID). Text falls back to
            // the base text when the language has none, and FEParentID is null for a choice with
            // no parent choice.
            DataSet data = DataAccess.ExecuteDataSet(@"SELECT e.FieldElementID, e.CustomFieldID, e.FEParentID, COALESCE(l.Text, e.Text) AS Text, e.DefSelected
                FROM LanraVexNews_CFElements e
                LEFT JOIN LanraVexNews_CFElementLocales l ON l.FieldElementID = e.FieldElementID AND l.LocaleCode = @p1
                WHERE e.CustomFieldID = @p0 ORDER BY e.Position, e.FieldElementID", customFieldId, localeCode ?? string.Empty);
            foreach (DataRow row in data.Tables[0].Rows)
            {
                CFMultiElementInfo element = new CFMultiElementInfo();
                element.FieldElementID = Convert.ToInt32(row["FieldElementID"]);
                element.CustomFieldID = Convert.ToInt32(row["CustomFieldID"]);
                element.FEParentID = DataAccess.NullableInt(row["FEParentID"]);
                element.Text = row["Text"].ToString();
                element.DefSelected = Convert.ToBoolean(row["DefSelected"]);
                elements.Add(element);
            }
            return elements;
        }

        // the choices of a field; when the article has chosen any, DefSelected tells the article's choice instead of the default
        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValue(int articleId, int customFieldId, string localeCode)
        {
            // Every choice of the field, with the article's selection marked when it has one.
            return MarkArticleSelection(GetMultiControlsElementsLoc(customFieldId, localeCode), articleId, customFieldId);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValues(int articleId, int customFieldId, string localeCode)
        {
            // Same steps as the method above: every choice of the field, with the article's
            // selection marked when there is one.
            return MarkArticleSelection(GetMultiControlsElementsLoc(customFieldId, localeCode), articleId, customFieldId);
        }

        // the choices of a dependent field that belong to the given parent choice(s)
        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValuesByParentElementID(int articleId, int customFieldId, string localeCode, int parentElementId)
        {
            // A single parent id becomes text so that it takes the list path: 15 becomes "15",
            // which parses to [15].
            return GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDs(articleId, customFieldId, localeCode, parentElementId.ToString());
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDList(int articleId, int customFieldId, string localeCode, string parentElementIds)
        {
            return GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDs(articleId, customFieldId, localeCode, parentElementIds);
        }

        public static List<CFMultiElementInfo> GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDs(int articleId, int customFieldId, string localeCode, string parentElementIds)
        {
            // Entries that are not whole numbers are dropped, and a null or empty list gives no
            // parents and so no choices.
            List<int> parents = ParseIds(parentElementIds);
            // Choices without a parent choice never match, so they are left out of a dependent
            // list.
            List<CFMultiElementInfo> elements = GetMultiControlsElementsLoc(customFieldId, localeCode).Where(e => e.FEParentID.HasValue && parents.Contains(e.FEParentID.Value)).ToList();
            // Marking runs only over the filtered choices while the selection is read for the
            // whole field. If the article's choices all lie outside the filter, every returned
            // choice ends up not selected.
            return MarkArticleSelection(elements, articleId, customFieldId);
        }

        // the choices of the fields of type childTypeId that depend on parentFieldId, for its selected choice (or choices);
        // a dependent field with no choice for them comes back as one element with FieldElementID 0
        public static List<CFMultiElementInfo> GetMultiControlsElementsByParent(int parentFieldId, int selectedValue, int childTypeId, int templateGroupId, string selectedValues, string localeCode)
        {
            // A non-zero single value wins, and 0 means the comma list is used: (0, "4,9") gives
            // [4, 9].
            List<int> parents = selectedValue != 0 ? new List<int> { selectedValue } : ParseIds(selectedValues);
            // ParentIDs is matched with commas on both sides, so a stored ",3,5," matches parent 5
            // while ",15," does not. The parent field itself is excluded even if it lists its own
            // id.
            DataSet children = DataAccess.ExecuteDataSet(@"SELECT CustomFieldID FROM LanraVexNews_CustomFields
                WHERE TemplateID = @p0 AND ControlTypeID = @p1 AND ParentIDs LIKE '%,' || @p2 || ',%' AND CustomFieldID <> @p2 ORDER BY CustomFieldID",
                templateGroupId, childTypeId, parentFieldId);
            List<CFMultiElementInfo> elements = new List<CFMultiElementInfo>();
            foreach (DataRow row in children.Tables[0].Rows)
            {
                int childId = Convert.ToInt32(row["CustomFieldID"]);
                // Only the choices whose parent choice is among the selected ones are kept.
                List<CFMultiElementInfo> childElements = GetMultiControlsElementsLoc(childId, localeCode).Where(e => e.FEParentID.HasValue && parents.Contains(e.FEParentID.Value)).ToList();
                if (childElements.Count == 0)
                {
                    // A placeholder with id 0 and empty text, so each dependent field still
                    // appears once and the caller can clear or hide it.
                    childElements.Add(new CFMultiElementInfo { CustomFieldID = childId, FieldElementID = 0, Text = string.Empty });
                }
                // The result is grouped by dependent field, in CustomFieldID order.
                elements.AddRange(childElements);
            }
            return elements;
        }

        // how many choices the article has selected in the field
        public static int CheckCustomFieldDdlSelectedValue(int customFieldId, int articleId)
        {
            // COUNT(*) always returns a row, so no selection gives 0.
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT COUNT(*) FROM LanraVexNews_CFArticleSelectedValues WHERE CustomFieldID = @p0 AND ArticleID = @p1", customFieldId, articleId));
        }

        public static string GetCustomFieldTextValue(int customFieldId, int articleId)
        {
            object value = DataAccess.ExecuteScalar("SELECT ValueText FROM LanraVexNews_CFArticleValues WHERE CustomFieldID = @p0 AND ArticleID = @p1", customFieldId, articleId);
            // With no stored row for the field and article, the result is empty text.
            return value == null ? string.Empty : value.ToString();
        }

        public static void InsertUpdateCustomFieldText(int customFieldId, int articleId, string value)
        {
            // Each setter writes one column of the field's row. The first write inserts the row,
            // and later writes change only that column and keep the others.
            SetValue("ValueText", customFieldId, articleId, value);
        }

        public static void InsertUpdateCustomFieldRText(int customFieldId, int articleId, string value)
        {
            SetValue("ValueRText", customFieldId, articleId, value);
        }

        public static void InsertUpdateCustomFieldInt(int customFieldId, int articleId, int value)
        {
            SetValue("ValueInt", customFieldId, articleId, value);
        }

        public static void InsertUpdateCustomFieldDecimal(int customFieldId, int articleId, decimal value)
        {
            SetValue("ValueDecimal", customFieldId, articleId, value);
        }

        public static void InsertUpdateCustomFieldBit(int customFieldId, int articleId, bool value)
        {
            // A bool is stored as 1 or 0.
            SetValue("ValueBit", customFieldId, articleId, value ? 1 : 0);
        }

        // stores the date, or removes the field's value when there is none
        public static void InsertUpdateDeleteCustomFieldDateTime(int customFieldId, int articleId, DateTime? value)
        {
            // A date is written in place, while no date removes the field's whole row for the
            // article.
            if (value.HasValue)
            {
                SetValue("ValueDateTime", customFieldId, articleId, value.Value);
            }
            else
            {
                DeleteCustomFieldArticleValue(customFieldId, articleId);
            }
        }

        public static void DeleteCustomFieldArticleValue(int customFieldId, int articleId)
        {
            // Removes one field's row for the article.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_CFArticleValues WHERE CustomFieldID = @p0 AND ArticleID = @p1", customFieldId, articleId);
        }

        public static void DeleteCustomFieldArticleValue(int articleId)
        {
            // Removes the rows of every field of the article; translations and selected choices
            // are kept in their own tables.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_CFArticleValues WHERE ArticleID = @p0", articleId);
        }

        public static void DeleteCustomFieldArticleValueLoc(int articleId)
        {
            // Removes translations in every language.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_CFArticleValuesLoc WHERE ArticleID = @p0", articleId);
        }

        public static void DeleteCustomFieldArticleValueLoc(int articleId, string localeCode)
        {
            // Removes translations in one language only.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_CFArticleValuesLoc WHERE ArticleID = @p0 AND LocaleCode = @p1", articleId, localeCode);
        }

        // the translation of a text or HTML field's value
        public static void InsertUpdateCustomFieldTextLoc(int customFieldId, int articleId, string localeCode, string text, string richText)
        {
            // The key is field, article and language. Both text columns are replaced together, so
            // passing null for one clears it.
            DataAccess.ExecuteNonQuery(@"INSERT INTO LanraVexNews_CFArticleValuesLoc (CustomFieldID, ArticleID, LocaleCode, ValueText, ValueRText) VALUES (@p0, @p1, @p2, @p3, @p4)
                ON CONFLICT (CustomFieldID, ArticleID, LocaleCode) DO UPDATE SET ValueText = excluded.ValueText, ValueRText = excluded.ValueRText",
                customFieldId, articleId, localeCode, text, richText);
        }

        // removes the choices the article had selected in the field
        public static void CleanCustomFieldMultivaluesByArticle(int customFieldId, int articleId)
        {
            // Only this field's choices for the article are removed; other fields keep theirs.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_CFArticleSelectedValues WHERE CustomFieldID = @p0 AND ArticleID = @p1", customFieldId, articleId);
        }

        // the single choice of a dropdown or radio field
        public static void UpdateCustomFieldDdlSelectedVal(int fieldElementId, int customFieldId, int articleId)
        {
            // Clearing runs first so that afterwards only the new choice remains; in the other
            // order the insert would be removed again.
            CleanCustomFieldMultivaluesByArticle(customFieldId, articleId);
            InsertCustomFieldDdlSelectedVal(fieldElementId, customFieldId, articleId);
        }

        // one more checked choice of a checkbox list
        public static void InsertCustomFieldDdlSelectedVal(int fieldElementId, int customFieldId, int articleId)
        {
            // OR IGNORE skips the row instead of failing when it breaks a table constraint, such
            // as a choice already stored.
            DataAccess.ExecuteNonQuery("INSERT OR IGNORE INTO LanraVexNews_CFArticleSelectedValues (FieldElementID, CustomFieldID, ArticleID) VALUES (@p0, @p1, @p2)",
                fieldElementId, customFieldId, articleId);
        }

        public static void DeleteCustomFieldDdlSelectedVal(int articleId)
        {
            // Removes the article's selected choices in every field.
            DataAccess.ExecuteNonQuery("DELETE FROM LanraVexNews_CFArticleSelectedValues WHERE ArticleID = @p0", articleId);
        }

        // the names of the files uploaded into the article's file upload fields
        public static List<string> GetCFFileUploadFileNamesByArticleID(int articleId)
        {
            List<string> names = new List<string>();
            // Only file upload fields with non-empty stored text are read, one name per field row.
            DataSet data = DataAccess.ExecuteDataSet(@"SELECT v.ValueText FROM LanraVexNews_CFArticleValues v JOIN LanraVexNews_CustomFields f ON f.CustomFieldID = v.CustomFieldID
                WHERE v.ArticleID = @p0 AND f.ControlTypeID = @p1 AND v.ValueText IS NOT NULL AND v.ValueText <> ''", articleId, (int)CFControlType.FileUpload);
            foreach (DataRow row in data.Tables[0].Rows)
            {
                names.Add(row["ValueText"].ToString());
            }
            return names;
        }

        // the translated values of the group's text (textBoxes) and HTML (htmls) fields in the given language
        public static DataSet GetArticleCustomFieldsTextBoxLoc(int articleId, int templateGroupId, bool textBoxes, bool htmls, string localeCode)
        {
            // Starts from the fields, so every text or HTML field of the group appears even
            // without a translation, its value columns then null. The two flags are bound as 1 or
            // 0, and both off gives no rows. customFieldValue holds the rich text for HTML fields
            // and the plain text otherwise.
            return DataAccess.ExecuteDataSet(@"SELECT f.CustomFieldID, f.CustomFieldID AS CFID, f.CustomFieldID AS fieldLabel, f.ControlTypeID, f.ControlTypeID AS FieldType,
                l.ValueText AS Text, l.ValueRText AS RText, CASE WHEN f.ControlTypeID = 2 THEN l.ValueRText ELSE l.ValueText END AS customFieldValue
                FROM LanraVexNews_CustomFields f
                LEFT JOIN LanraVexNews_CFArticleValuesLoc l ON l.CustomFieldID = f.CustomFieldID AND l.ArticleID = @p0 AND l.LocaleCode = @p2
                WHERE f.TemplateID = @p1 AND ((f.ControlTypeID = 1 AND @p3 = 1) OR (f.ControlTypeID = 2 AND @p4 = 1)) ORDER BY f.Position, f.CustomFieldID",
                articleId, templateGroupId, localeCode ?? string.Empty, textBoxes ? 1 : 0, htmls ? 1 : 0);
        }

        // the article's own (default language) values of the group's text and HTML fields, to copy into a translation
        public static DataSet GetArticleCustomFieldsTextBoxDefaultValuesOnlyForLocalization(int articleId, int templateGroupId, bool textBoxes, bool htmls)
        {
            // Same selection as above but joined to the base values. A field the article has no
            // value for still appears with a null CFCDefaultValue.
            return DataAccess.ExecuteDataSet(@"SELECT f.CustomFieldID AS CustomFieldsID, f.ControlTypeID AS FieldTypeID,
                CASE WHEN f.ControlTypeID = 2 THEN v.ValueRText ELSE v.ValueText END AS CFCDefaultValue
                FROM LanraVexNews_CustomFields f
                LEFT JOIN LanraVexNews_CFArticleValues v ON v.CustomFieldID = f.CustomFieldID AND v.ArticleID = @p0
                WHERE f.TemplateID = @p1 AND ((f.ControlTypeID = 1 AND @p2 = 1) OR (f.ControlTypeID = 2 AND @p3 = 1)) ORDER BY f.Position, f.CustomFieldID",
                articleId, templateGroupId, textBoxes ? 1 : 0, htmls ? 1 : 0);
        }

        static void SetValue(string column, int customFieldId, int articleId, object value)
        {
            // Upsert on (CustomFieldID, ArticleID): a new row gets only this column, and an
            // existing row has only this column replaced. The column name is joined into the text;
            // in this class it comes from the setters above, each passing a set name.
            DataAccess.ExecuteNonQuery("INSERT INTO LanraVexNews_CFArticleValues (CustomFieldID, ArticleID, " + column + ") VALUES (@p0, @p1, @p2) "
                + "ON CONFLICT (CustomFieldID, ArticleID) DO UPDATE SET " + column + " = excluded." + column, customFieldId, articleId, value);
        }

        static List<CFMultiElementInfo> MarkArticleSelection(List<CFMultiElementInfo> elements, int articleId, int customFieldId)
        {
            // An article id of zero or below skips the lookup and keeps the defined defaults.
            if (articleId <= 0)
            {
                return elements;
            }
            DataSet data = DataAccess.ExecuteDataSet("SELECT FieldElementID FROM LanraVexNews_CFArticleSelectedValues WHERE CustomFieldID = @p0 AND ArticleID = @p1", customFieldId, articleId);
            // An article with no chosen element in the field keeps the defined defaults.
            if (data.Tables[0].Rows.Count == 0)
            {
                return elements;
            }
            List<int> selected = data.Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["FieldElementID"])).ToList();
            foreach (CFMultiElementInfo element in elements)
            {
                // Every DefSelected is overwritten, so a default choice the article did not pick
                // becomes false.
                element.DefSelected = selected.Contains(element.FieldElementID);
            }
            return elements;
        }

        static List<int> ParseIds(string ids)
        {
            List<int> list = new List<int>();
            // A null list is treated as empty. Parsing allows spaces around numbers and drops
            // other entries: "3, x,,7" gives [3, 7].
            foreach (string id in (ids ?? string.Empty).Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                int value;
                if (int.TryParse(id, out value))
                {
                    list.Add(value);
                }
            }
            return list;
        }
    }
}
