using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Collections.Generic;
using EvriRen.Modules.LanraVexnews.Library;
using System.Globalization;
using DotNetNuke.Services.Exceptions;
using EvriRen.Modules.LanraVexnews;
using DotNetNuke.Entities.Modules;
using System.Web.Script.Serialization;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using System.Web.Security.AntiXss;
using System.Linq.Expressions;

using EvriRen.Modules.LanraVexNews.ArticleRevisions;
using DotNetNuke.Entities.Controllers;
using DotNetNuke.Entities.Tabs;

using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Social.Notifications;
using EvriRen.Modules.LanraVexNews.CustomFields;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        /// <summary>
        /// Each call adds one more panel to phCustomFields and appends to the class-level lists; it
        /// removes no earlier entries itself. The controls are created dynamically, so they only
        /// get their posted values back and raise SelectedIndexChanged when they are rebuilt with
        /// the same IDs on the postback. All IDs below are therefore derived from the group id and
        /// field id, and never from counters or request data.
        /// </summary>
        private void BuildCustomFieldsTable(int templateGroupId, bool hidden)
        {
            // The context object carries the group id that is actually built. It is shared with
            // every per-row context object created below, so their predicates compare against the
            // group chosen after any revision override, not against the raw argument.
            TemplateContext templateContext = new TemplateContext();
            templateContext.templateGroupId = templateGroupId;
            // Both containers are switched on before the empty-group check. They therefore stay
            // visible even when the group turns out to have no fields and the method returns
            // without adding a table.
            pnlCustomFieldsDisplay.Visible = true;
            phCustomFields.Visible = true;

            // A null or empty string means there is no custom-field snapshot for
            // RevisionHistoryEntryID. In that case revisionData stays null, and every
            // revision-based branch below is skipped.
            string revisionJson = ArticleRevisionsController.SelectCustomFieldsRevisions(RevisionHistoryEntryID);
            CustomFieldsRevisionData revisionData = null;
            if (!string.IsNullOrEmpty(revisionJson))
            {
                // If deserialization yields null, the argument's group id is kept and the snapshot
                // is ignored, just as if no JSON had been found.
                revisionData = JsonHelper.Deserialize<CustomFieldsRevisionData>(revisionJson);
                if (revisionData != null)
                {
                    // The snapshot's group replaces the argument. For example, if the method is
                    // called with group 3 while the revision recorded group 5, the table, the IDs
                    // and every query below use group 5.
                    templateContext.templateGroupId = revisionData.GroupId;
                }
            }

            // The group actually built is stored for later use. It can differ from the
            // templateGroupId argument whenever a revision snapshot supplied its own GroupId.
            BuiltTemplateGroupId = templateContext.templateGroupId;
            // The definitions are fetched in LanguageCode. Each row of Tables[0] becomes one table
            // row in field order. The same DataTable is later filtered with Select for the parent
            // and child checks, and its rows may be rewritten there, so later readers of
            // TemplateCustomFields see the adjusted flags.
            TemplateCustomFields = CustomFieldsDB.GetTemplateCustomFieldsLoc(templateContext.templateGroupId, LanguageCode);
            if (TemplateCustomFields.Tables[0].Rows.Count == 0)
            {
                // With no fields, no table panel is added and none of the class-level lists are
                // touched.
                return;
            }

            // loadSavedValues tells every control case below whether the article's stored values
            // apply to this build. When it is false, controls fall back to the definition
            // defaults.
            bool loadSavedValues = false;
            List<Field> savedValues;
            // Saved values are used only on the first request, only when editing an existing
            // article, and only when the article's stored group equals the group being built. For
            // example, if the article stored group 2 and group 3 is being built, the list stays
            // empty and defaults are shown.
            if (!IsPostBack && IsArticleEditMode && Article_EDITING.CFGroupeID.HasValue && Article_EDITING.CFGroupeID == templateContext.templateGroupId)
            {
                // All saved values for the article are fetched in one call. Each field later picks
                // its own entry with row.IsValueOfField, so the per-field work needs no further
                // database round trip for text, number, date and check box fields.
                savedValues = CustomFieldsDB.GetMultiAndSingleValuesByPosition(Article_EDITING.ArticleID, GetTemplateGroupId(), true, true, string.Empty);
                loadSavedValues = true;
            }
            else
            {
                // An empty list instead of null lets the later Where, Any and FirstOrDefault calls
                // run without null checks. They simply find nothing.
                savedValues = new List<Field>();
            }

            // Revision values are used only while a revision is being shown and the snapshot holds
            // at least one value. In the text, number, date and check box cases they are only
            // consulted inside the loadSavedValues branch, so those controls use the snapshot only
            // when the saved-value conditions hold too.
            bool useRevisionValues = IS_ARTICLE_REVISION && revisionData != null && revisionData.CustomFieldRevisionValueList != null && revisionData.CustomFieldRevisionValueList.Count > 0;
            List<CustomFieldRevisionValue> revisionValues = useRevisionValues ? revisionData.CustomFieldRevisionValueList : null;

            // Every column name, ID suffix, CSS class, script fragment and separator is looked up
            // by number in the string table through this delegate. The lookups that all field
            // types share are done once before the loop. Changing one of these numbers changes
            // which column is read or which ID is produced.
            Func<int, string> resource = StringResources.StringTable.GetString;
            string idSeparator = resource(1342);
            string fieldIdColumn = resource(1348);
            string controlTypeColumn = resource(1604);
            string settingsColumn = resource(2108);
            string requiredColumn = resource(2024);
            string errorMessageColumn = resource(2740);
            string focusOnErrorColumn = resource(2780);
            string validationGroup = resource(2828);
            string validatorCssClass = resource(2710);
            string titleColumn = resource(2590);
            string defaultTextColumn = resource(2670);
            string defaultDateColumn = resource(3946);
            string defaultDecimalColumn = resource(3052);
            string textBoxSuffix = resource(1634);
            string requiredSuffix = resource(2688);
            string listSeparator = resource(1154);
            string recordSeparator = resource(2276);
            string emptyItemValue = resource(1400);
            string emptyItemText = resource(4318);
            string titleAsEmptyItemColumn = resource(4296);
            string isParentColumn = resource(4346);
            string isChildColumn = resource(4380);
            string parentIdsColumn = resource(4400);
            string falseValue = resource(4366);
            string changeAttribute = resource(4472);
            string dropDownScriptStart = resource(4492);
            string checkBoxListScriptStart = resource(4678);
            string scriptEnd = resource(4564);
            string triggerSuffix = resource(4572);
            string itemTextStart = resource(1510);
            string itemTextEnd = resource(4658);
            string itemAttribute = resource(1544);
            string itemAttributeValue = resource(1558);
            string displayStyle = resource(1470);
            string hiddenStyle = resource(1488);

            // One table holds every field of the group, one row per definition row, with a label
            // cell and a value cell.
            Table table = new Table();
            table.CssClass = resource(2488);

            foreach (DataRow dataRow in TemplateCustomFields.Tables[0].Rows)
            {
                // FieldRowContext pairs the current data row with the template context. Its
                // predicates, IsValueOfField and IsTriggerRecordOfField, are passed to LINQ and
                // Array.FindAll below to pick the entries that belong to this field.
                FieldRowContext row = new FieldRowContext();
                row.template = templateContext;
                row.field = dataRow;

                string fieldId = row.field[fieldIdColumn].ToString();
                // The prefix makes every control ID unique per group and field. For group 4 and
                // field 17 it is "4" + idSeparator + "17", and each control appends its own
                // suffix. The same definitions therefore give the same IDs on every request.
                string idPrefix = string.Concat(templateContext.templateGroupId, idSeparator, fieldId);

                TableRow tableRow = new TableRow();
                TableCell labelCell = new TableCell();
                labelCell.CssClass = resource(2528);
                // The literal gets an ID but no text here; its ID is recorded in item.LID.
                Literal label = new Literal();
                label.ID = idPrefix + resource(2546);
                // The item gathers what is known about this field's controls: the label ID, the
                // HTML-encoded name and title, the control type and, in most cases, the ID of the
                // value control in BID. It is added to CustomFieldItems after the switch, for
                // every field.
                ArticleGalleryItem item = new ArticleGalleryItem();
                item.LID = label.ID;
                // The name and title are stored HTML-encoded, so markup typed into a field
                // definition is kept as text in the item.
                item.CFD_Name = HttpUtility.HtmlEncode(row.field[resource(2568)].ToString());
                item.Text = HttpUtility.HtmlEncode(row.field[titleColumn].ToString());
                item.CFControlType = (CFControlType)Convert.ToInt32(row.field[controlTypeColumn]);
                labelCell.Controls.Add(label);
                tableRow.Cells.Add(labelCell);

                TableCell valueCell = new TableCell();
                valueCell.CssClass = resource(2614);

                // The switch has no default case. A control type not listed here still gets its
                // label cell and an empty value cell, and its item is still recorded.
                switch ((CFControlType)Convert.ToInt32(row.field[controlTypeColumn]))
                {
                    case CFControlType.TextBox:
                        {
                            TextBox textBox = new TextBox();
                            // The settings column may be empty, in which case a single-line box is
                            // used. A non-empty value must be well-formed XML, because
                            // XDocument.Parse throws otherwise. The multi-line element's text must
                            // be a boolean, because Convert.ToBoolean throws a FormatException on
                            // other text.
                            if (!string.IsNullOrEmpty(row.field[settingsColumn].ToString()))
                            {
                                XDocument settings = XDocument.Parse(row.field[settingsColumn].ToString());
                                XElement multiLine = settings.Root.Element(resource(2634));
                                if (multiLine != null && Convert.ToBoolean(multiLine.Value))
                                {
                                    textBox.TextMode = TextBoxMode.MultiLine;
                                }
                            }
                            // MaxLength is rendered as a browser attribute and is not enforced on
                            // the server. ASP.NET also does not apply it to a TextBox in MultiLine
                            // mode.
                            textBox.MaxLength = 4000;
                            textBox.ID = idPrefix + textBoxSuffix;
                            item.BID = idPrefix + textBoxSuffix;
                            // Text is assigned only on the first request. On a postback the value
                            // the user typed comes back through the posted form, because the box
                            // is recreated with the same ID.
                            if (!IsPostBack)
                            {
                                if (loadSavedValues)
                                {
                                    // The precedence is revision snapshot, then saved value, then
                                    // definition default. On the revision path, a snapshot without
                                    // an entry for this field leaves the box empty; the default is
                                    // never used there.
                                    if (useRevisionValues)
                                    {
                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (revisionValue != null)
                                        {
                                            textBox.Text = revisionValue.Value ?? string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        // A saved entry whose Text is null shows an empty box
                                        // rather than the default, so a value that was
                                        // deliberately cleared stays cleared.
                                        Field saved = savedValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (saved != null)
                                        {
                                            textBox.Text = saved.Text ?? string.Empty;
                                        }
                                        else
                                        {
                                            textBox.Text = row.field[defaultTextColumn] != DBNull.Value ? row.field[defaultTextColumn].ToString() : string.Empty;
                                        }
                                    }
                                }
                                else
                                {
                                    // This covers new articles, postback-free builds of a group
                                    // other than the article's stored one, and non-edit mode. A
                                    // DBNull default becomes an empty string.
                                    textBox.Text = row.field[defaultTextColumn] != DBNull.Value ? row.field[defaultTextColumn].ToString() : string.Empty;
                                }
                            }
                            valueCell.Controls.Add(textBox);
                            // The required flag must hold a boolean value, because
                            // Convert.ToBoolean cannot convert DBNull. The same holds for the
                            // focus-on-error column read below.
                            if (Convert.ToBoolean(row.field[requiredColumn]))
                            {
                                // The validator finds its target through ControlToValidate. Both
                                // controls sit in the same value cell, so they share a naming
                                // container. The shared validationGroup makes one submit button
                                // validate every custom field together.
                                RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                requiredValidator.ID = idPrefix + requiredSuffix;
                                requiredValidator.ControlToValidate = textBox.ID;
                                // Dynamic display reserves no space for the message until
                                // validation fails, so rows without errors keep their height.
                                requiredValidator.Display = ValidatorDisplay.Dynamic;
                                requiredValidator.CssClass = validatorCssClass;
                                requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                requiredValidator.ValidationGroup = validationGroup;
                                valueCell.Controls.Add(requiredValidator);
                            }
                            break;
                        }
                    case CFControlType.RichText:
                        {
                            // Rich text goes through the DNN editor control, which exposes its
                            // content through Value. This case adds no validator, whatever the
                            // required column says.
                            DotNetNuke.UI.WebControls.DNNRichTextEditControl richText = new DotNetNuke.UI.WebControls.DNNRichTextEditControl();
                            richText.ID = idPrefix + resource(1656);
                            item.BID = idPrefix + resource(1656);
                            richText.CssClass = resource(2858);
                            // The rich-text default lives in its own column, looked up only for
                            // this control type.
                            string defaultRichTextColumn = resource(2882);
                            if (!IsPostBack)
                            {
                                if (loadSavedValues)
                                {
                                    if (useRevisionValues)
                                    {
                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (revisionValue != null)
                                        {
                                            richText.Value = revisionValue.Value ?? string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        Field saved = savedValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (saved != null)
                                        {
                                            // Saved rich text comes from the RText property, not
                                            // from Text as in the plain text cases.
                                            richText.Value = saved.RText ?? string.Empty;
                                        }
                                        else
                                        {
                                            richText.Value = row.field[defaultRichTextColumn] != DBNull.Value ? row.field[defaultRichTextColumn].ToString() : string.Empty;
                                        }
                                    }
                                }
                                else
                                {
                                    richText.Value = row.field[defaultRichTextColumn] != DBNull.Value ? row.field[defaultRichTextColumn].ToString() : string.Empty;
                                }
                            }
                            valueCell.Controls.Add(richText);
                            break;
                        }
                    case CFControlType.Integer:
                        {
                            // Integers are edited as plain text; the type check below enforces the
                            // format. The box shares textBoxSuffix with the other text-style
                            // cases, which is safe because each field has its own prefix.
                            TextBox numberBox = new TextBox();
                            numberBox.ID = idPrefix + textBoxSuffix;
                            item.BID = idPrefix + textBoxSuffix;
                            string defaultIntegerColumn = resource(2908);
                            if (!IsPostBack)
                            {
                                if (loadSavedValues)
                                {
                                    if (useRevisionValues)
                                    {
                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (revisionValue != null)
                                        {
                                            numberBox.Text = revisionValue.Value ?? string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        Field saved = savedValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (saved != null)
                                        {
                                            // A saved entry with a null Int shows an empty box
                                            // rather than the default.
                                            numberBox.Text = saved.Int.HasValue ? saved.Int.Value.ToString() : string.Empty;
                                        }
                                        else
                                        {
                                            numberBox.Text = row.field[defaultIntegerColumn] != DBNull.Value ? row.field[defaultIntegerColumn].ToString() : string.Empty;
                                        }
                                    }
                                }
                                else
                                {
                                    numberBox.Text = row.field[defaultIntegerColumn] != DBNull.Value ? row.field[defaultIntegerColumn].ToString() : string.Empty;
                                }
                            }
                            valueCell.Controls.Add(numberBox);
                            if (Convert.ToBoolean(row.field[requiredColumn]))
                            {
                                RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                // This required validator uses a different suffix from the text
                                // case. Within one field only one control type is ever built, so
                                // the IDs cannot collide.
                                requiredValidator.ID = idPrefix + resource(2932);
                                requiredValidator.ControlToValidate = numberBox.ID;
                                requiredValidator.Display = ValidatorDisplay.Dynamic;
                                requiredValidator.CssClass = validatorCssClass;
                                requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                requiredValidator.ValidationGroup = validationGroup;
                                valueCell.Controls.Add(requiredValidator);
                            }
                            // A CompareValidator with DataTypeCheck only tests whether the text
                            // parses as the given type. Like every ASP.NET validator other than
                            // RequiredFieldValidator, it passes when the box is empty, so an
                            // optional integer field can be left blank.
                            CompareValidator typeValidator = new CompareValidator();
                            typeValidator.ID = idPrefix + resource(2962);
                            typeValidator.ControlToValidate = numberBox.ID;
                            typeValidator.Display = ValidatorDisplay.Dynamic;
                            typeValidator.Type = ValidationDataType.Integer;
                            typeValidator.Operator = ValidationCompareOperator.DataTypeCheck;
                            typeValidator.CssClass = validatorCssClass;
                            typeValidator.ErrorMessage = _(resource(2990));
                            typeValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                            typeValidator.ValidationGroup = validationGroup;
                            valueCell.Controls.Add(typeValidator);
                            break;
                        }
                    case CFControlType.Decimal:
                        {
                            TextBox decimalBox = new TextBox();
                            decimalBox.ID = idPrefix + textBoxSuffix;
                            item.BID = idPrefix + textBoxSuffix;
                            if (!IsPostBack)
                            {
                                // value is only the TryParse target in the saved and default
                                // branches; revision values are formatted directly.
                                decimal value = 0m;
                                if (loadSavedValues)
                                {
                                    if (useRevisionValues)
                                    {
                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (revisionValue != null)
                                        {
                                            // The revision's DecimalValue is shown in the current
                                            // culture's number format. For example, 1234.5 shows
                                            // as "1234,5" in a culture that uses a comma
                                            // separator.
                                            decimalBox.Text = revisionValue.DecimalValue.ToString(CultureInfo.CurrentCulture);
                                        }
                                    }
                                    else
                                    {
                                        Field saved = savedValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (saved != null)
                                        {
                                            // The saved decimal is turned into text and parsed
                                            // back, both in the current culture, before being
                                            // formatted again. If the round trip fails, the box
                                            // stays empty; a saved entry that exists never falls
                                            // back to the default.
                                            if (saved.Decimal.HasValue && decimal.TryParse(saved.Decimal.Value.ToString(), out value))
                                            {
                                                decimalBox.Text = value.ToString(CultureInfo.CurrentCulture);
                                            }
                                        }
                                        else if (row.field[defaultDecimalColumn] != DBNull.Value && decimal.TryParse(row.field[defaultDecimalColumn].ToString(), out value))
                                        {
                                            decimalBox.Text = value.ToString(CultureInfo.CurrentCulture);
                                        }
                                    }
                                }
                                else if (row.field[defaultDecimalColumn] != DBNull.Value && decimal.TryParse(row.field[defaultDecimalColumn].ToString(), out value))
                                {
                                    decimalBox.Text = value.ToString(CultureInfo.CurrentCulture);
                                }
                            }
                            valueCell.Controls.Add(decimalBox);
                            if (Convert.ToBoolean(row.field[requiredColumn]))
                            {
                                RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                requiredValidator.ID = idPrefix + resource(2932);
                                requiredValidator.ControlToValidate = decimalBox.ID;
                                requiredValidator.Display = ValidatorDisplay.Dynamic;
                                requiredValidator.CssClass = validatorCssClass;
                                requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                requiredValidator.ValidationGroup = validationGroup;
                                valueCell.Controls.Add(requiredValidator);
                            }
                            CompareValidator typeValidator = new CompareValidator();
                            typeValidator.ID = idPrefix + resource(2962);
                            typeValidator.ControlToValidate = decimalBox.ID;
                            typeValidator.Display = ValidatorDisplay.Dynamic;
                            // Decimals are checked against the Double data type, so the text must
                            // be a number in the current culture's format.
                            typeValidator.Type = ValidationDataType.Double;
                            typeValidator.Operator = ValidationCompareOperator.DataTypeCheck;
                            typeValidator.CssClass = validatorCssClass;
                            typeValidator.ErrorMessage = _(resource(3076));
                            typeValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                            typeValidator.ValidationGroup = validationGroup;
                            valueCell.Controls.Add(typeValidator);
                            break;
                        }
                    case CFControlType.Currency:
                        {
                            TextBox currencyBox = new TextBox();
                            currencyBox.ID = idPrefix + textBoxSuffix;
                            item.BID = idPrefix + textBoxSuffix;
                            // The currency format string is applied to revision, saved and default
                            // values alike, so all three sources display the same way.
                            string currencyFormat = resource(3138);
                            if (!IsPostBack)
                            {
                                decimal value = 0m;
                                if (loadSavedValues)
                                {
                                    if (useRevisionValues)
                                    {
                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (revisionValue != null)
                                        {
                                            // Unlike the decimal case, the revision value here
                                            // goes through the currency format rather than the
                                            // plain culture format.
                                            currencyBox.Text = revisionValue.DecimalValue.ToString(currencyFormat);
                                        }
                                    }
                                    else
                                    {
                                        Field saved = savedValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (saved != null)
                                        {
                                            if (saved.Decimal.HasValue && decimal.TryParse(saved.Decimal.Value.ToString(), out value))
                                            {
                                                currencyBox.Text = value.ToString(currencyFormat);
                                            }
                                        }
                                        else if (row.field[defaultDecimalColumn] != DBNull.Value && decimal.TryParse(row.field[defaultDecimalColumn].ToString(), out value))
                                        {
                                            currencyBox.Text = value.ToString(currencyFormat);
                                        }
                                    }
                                }
                                else if (row.field[defaultDecimalColumn] != DBNull.Value && decimal.TryParse(row.field[defaultDecimalColumn].ToString(), out value))
                                {
                                    currencyBox.Text = value.ToString(currencyFormat);
                                }
                            }
                            valueCell.Controls.Add(currencyBox);
                            // A literal after the box joins a string-table prefix with another
                            // column of the definition row. It is rebuilt on every request,
                            // postbacks included.
                            valueCell.Controls.Add(new LiteralControl(resource(3150) + row.field[resource(3156)].ToString()));
                            if (Convert.ToBoolean(row.field[requiredColumn]))
                            {
                                RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                requiredValidator.ID = idPrefix + requiredSuffix;
                                requiredValidator.ControlToValidate = currencyBox.ID;
                                requiredValidator.Display = ValidatorDisplay.Dynamic;
                                requiredValidator.CssClass = validatorCssClass;
                                requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                requiredValidator.ValidationGroup = validationGroup;
                                valueCell.Controls.Add(requiredValidator);
                            }
                            CompareValidator typeValidator = new CompareValidator();
                            typeValidator.ID = idPrefix + resource(2962);
                            typeValidator.ControlToValidate = currencyBox.ID;
                            typeValidator.Display = ValidatorDisplay.Dynamic;
                            // The currency case types its check as Currency, while the decimal
                            // case uses Double. Whether a value passes therefore depends on this
                            // data type and the current culture.
                            typeValidator.Type = ValidationDataType.Currency;
                            typeValidator.Operator = ValidationCompareOperator.DataTypeCheck;
                            typeValidator.CultureInvariantValues = false;
                            typeValidator.CssClass = validatorCssClass;
                            typeValidator.ErrorMessage = _(resource(3170));
                            typeValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                            typeValidator.ValidationGroup = validationGroup;
                            valueCell.Controls.Add(typeValidator);
                            break;
                        }
                    case CFControlType.Email:
                        {
                            // Email values follow the text-box precedence: revision, then saved
                            // Text, then the definition default.
                            TextBox emailBox = new TextBox();
                            emailBox.ID = idPrefix + textBoxSuffix;
                            item.BID = idPrefix + textBoxSuffix;
                            if (!IsPostBack)
                            {
                                if (loadSavedValues)
                                {
                                    if (useRevisionValues)
                                    {
                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (revisionValue != null)
                                        {
                                            emailBox.Text = revisionValue.Value ?? string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        Field saved = savedValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (saved != null)
                                        {
                                            emailBox.Text = saved.Text ?? string.Empty;
                                        }
                                        else
                                        {
                                            emailBox.Text = row.field[defaultTextColumn] != DBNull.Value ? row.field[defaultTextColumn].ToString() : "";
                                        }
                                    }
                                }
                                else
                                {
                                    emailBox.Text = row.field[defaultTextColumn] != DBNull.Value ? row.field[defaultTextColumn].ToString() : "";
                                }
                            }
                            valueCell.Controls.Add(emailBox);
                            if (Convert.ToBoolean(row.field[requiredColumn]))
                            {
                                RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                requiredValidator.ID = idPrefix + requiredSuffix;
                                requiredValidator.ControlToValidate = emailBox.ID;
                                requiredValidator.Display = ValidatorDisplay.Dynamic;
                                requiredValidator.CssClass = validatorCssClass;
                                requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                requiredValidator.ValidationGroup = validationGroup;
                                valueCell.Controls.Add(requiredValidator);
                            }
                            // The format check uses a pattern from the string table. A
                            // RegularExpressionValidator passes on empty input, so only the
                            // required validator makes the field mandatory.
                            RegularExpressionValidator formatValidator = new RegularExpressionValidator();
                            formatValidator.ID = idPrefix + resource(3234);
                            formatValidator.ControlToValidate = emailBox.ID;
                            formatValidator.Display = ValidatorDisplay.Dynamic;
                            formatValidator.ValidationExpression = resource(3266);
                            formatValidator.CssClass = validatorCssClass;
                            formatValidator.ErrorMessage = _(resource(3358));
                            // Focus always moves to an invalid address, whatever the field's
                            // focus-on-error column says; only the required validator follows that
                            // column.
                            formatValidator.SetFocusOnError = true;
                            formatValidator.ValidationGroup = validationGroup;
                            valueCell.Controls.Add(formatValidator);
                            break;
                        }
                    case CFControlType.Url:
                        {
                            // URL fields are built exactly like email fields except for the
                            // validator's ID suffix, pattern and message.
                            TextBox urlBox = new TextBox();
                            urlBox.ID = idPrefix + textBoxSuffix;
                            item.BID = idPrefix + textBoxSuffix;
                            if (!IsPostBack)
                            {
                                if (loadSavedValues)
                                {
                                    if (useRevisionValues)
                                    {
                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (revisionValue != null)
                                        {
                                            urlBox.Text = revisionValue.Value ?? string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        Field saved = savedValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (saved != null)
                                        {
                                            urlBox.Text = saved.Text ?? string.Empty;
                                        }
                                        else
                                        {
                                            urlBox.Text = row.field[defaultTextColumn] != DBNull.Value ? row.field[defaultTextColumn].ToString() : "";
                                        }
                                    }
                                }
                                else
                                {
                                    urlBox.Text = row.field[defaultTextColumn] != DBNull.Value ? row.field[defaultTextColumn].ToString() : "";
                                }
                            }
                            valueCell.Controls.Add(urlBox);
                            if (Convert.ToBoolean(row.field[requiredColumn]))
                            {
                                RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                requiredValidator.ID = idPrefix + requiredSuffix;
                                requiredValidator.ControlToValidate = urlBox.ID;
                                requiredValidator.Display = ValidatorDisplay.Dynamic;
                                requiredValidator.CssClass = validatorCssClass;
                                requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                requiredValidator.ValidationGroup = validationGroup;
                                valueCell.Controls.Add(requiredValidator);
                            }
                            RegularExpressionValidator formatValidator = new RegularExpressionValidator();
                            formatValidator.ID = idPrefix + resource(3402);
                            formatValidator.ControlToValidate = urlBox.ID;
                            formatValidator.Display = ValidatorDisplay.Dynamic;
                            formatValidator.ValidationExpression = resource(3430);
                            formatValidator.CssClass = validatorCssClass;
                            formatValidator.ErrorMessage = _(resource(3906));
                            formatValidator.SetFocusOnError = true;
                            formatValidator.ValidationGroup = validationGroup;
                            valueCell.Controls.Add(formatValidator);
                            break;
                        }
                    case CFControlType.Time:
                        {
                            // Time fields are filled from the date default column on every
                            // request, postbacks included. This case sets no item.BID and no CSS
                            // class on its validator.
                            TextBox textBox = new TextBox();
                            textBox.ID = idPrefix + textBoxSuffix;
                            textBox.Text = row.field[defaultDateColumn] != DBNull.Value ? row.field[defaultDateColumn].ToString() : "";
                            valueCell.Controls.Add(textBox);
                            if (Convert.ToBoolean(row.field[requiredColumn]))
                            {
                                RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                requiredValidator.ID = idPrefix + requiredSuffix;
                                requiredValidator.ControlToValidate = textBox.ID;
                                requiredValidator.Display = ValidatorDisplay.Dynamic;
                                requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                requiredValidator.ValidationGroup = validationGroup;
                                valueCell.Controls.Add(requiredValidator);
                            }
                            break;
                        }
                    case CFControlType.Password:
                        {
                            // The password box follows the same pattern as the time box: default
                            // text on every request, no item.BID, and an optional required
                            // validator.
                            TextBox passwordBox = new TextBox();
                            passwordBox.ID = idPrefix + textBoxSuffix;
                            passwordBox.TextMode = TextBoxMode.Password;
                            passwordBox.Text = row.field[defaultTextColumn] != DBNull.Value ? row.field[defaultTextColumn].ToString() : "";
                            valueCell.Controls.Add(passwordBox);
                            if (Convert.ToBoolean(row.field[requiredColumn]))
                            {
                                RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                requiredValidator.ID = idPrefix + requiredSuffix;
                                requiredValidator.ControlToValidate = passwordBox.ID;
                                requiredValidator.Display = ValidatorDisplay.Dynamic;
                                requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                requiredValidator.ValidationGroup = validationGroup;
                                valueCell.Controls.Add(requiredValidator);
                            }
                            break;
                        }
                    case CFControlType.Date:
                        {
                            TextBox dateBox = new TextBox();
                            // The date box uses its own suffix, which the optional time box and
                            // validators below build on.
                            dateBox.ID = idPrefix + resource(2076);
                            item.BID = idPrefix + resource(2076);
                            // localDate holds the converted date for the time box below. It stays
                            // null on postbacks and when the text is empty or does not parse, and
                            // the time box is then left empty.
                            DateTime? localDate = null;
                            if (!IsPostBack)
                            {
                                if (loadSavedValues)
                                {
                                    if (useRevisionValues)
                                    {
                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (revisionValue != null)
                                        {
                                            // The revision's DateTimeValue is turned into text in
                                            // the current culture. It then goes through the same
                                            // parse and convert step as saved and default values.
                                            dateBox.Text = revisionValue.DateTimeValue.ToString();
                                        }
                                    }
                                    else
                                    {
                                        Field saved = savedValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (saved != null)
                                        {
                                            dateBox.Text = saved.DateTime.HasValue ? saved.DateTime.Value.ToString() : string.Empty;
                                        }
                                        else
                                        {
                                            dateBox.Text = row.field[defaultDateColumn] != DBNull.Value ? row.field[defaultDateColumn].ToString() : string.Empty;
                                        }
                                    }
                                }
                                else
                                {
                                    dateBox.Text = row.field[defaultDateColumn] != DBNull.Value ? row.field[defaultDateColumn].ToString() : string.Empty;
                                }
                                // Every source ends here as text, which is parsed in the current
                                // culture. The result is passed through
                                // DateTimeHelper.ConvertDateTimeFromUTC with PortalSettings and
                                // TimeZoneOffsetMinutes, and only the short date part is shown.
                                // The time part reaches the separate time box through localDate.
                                if (!string.IsNullOrEmpty(dateBox.Text))
                                {
                                    DateTime parsedDate;
                                    if (DateTime.TryParse(dateBox.Text, out parsedDate))
                                    {
                                        localDate = DateTimeHelper.ConvertDateTimeFromUTC(parsedDate, PortalSettings, TimeZoneOffsetMinutes);
                                        dateBox.Text = localDate.Value.ToShortDateString();
                                    }
                                    else
                                    {
                                        // Text that does not parse as a date is cleared, so the
                                        // box never carries a value the date type cannot read.
                                        dateBox.Text = string.Empty;
                                    }
                                }
                            }
                            // The CSS class and both inline styles come from the string table and
                            // are set on every request, so postbacks keep the same look.
                            dateBox.CssClass = resource(3966);
                            dateBox.Style.Add(resource(4008), resource(4030));
                            dateBox.Style.Add(resource(4042), resource(4056));
                            valueCell.Controls.Add(dateBox);
                            // The date box is also recorded in the class-level DynamicControls
                            // list on every request.
                            DynamicControls.Add(dateBox);
                            if (Convert.ToBoolean(row.field[requiredColumn]))
                            {
                                RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                requiredValidator.ID = idPrefix + resource(4068);
                                requiredValidator.ControlToValidate = dateBox.ID;
                                requiredValidator.Display = ValidatorDisplay.Dynamic;
                                requiredValidator.CssClass = validatorCssClass;
                                requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                requiredValidator.ValidationGroup = validationGroup;
                                valueCell.Controls.Add(requiredValidator);
                            }
                            // The date settings XML is read again here for the show-time element.
                            // As with text boxes, malformed XML or non-boolean element text
                            // throws.
                            if (!string.IsNullOrEmpty(row.field[settingsColumn].ToString()))
                            {
                                XDocument settings = XDocument.Parse(row.field[settingsColumn].ToString());
                                XElement showTime = settings.Root.Element(resource(2126));
                                if (showTime != null && Convert.ToBoolean(showTime.Value))
                                {
                                    // The time box shares the date box's CSS class and the first
                                    // inline style, and adds two styles of its own.
                                    TextBox timeBox = new TextBox();
                                    timeBox.ID = idPrefix + resource(2146);
                                    timeBox.CssClass = resource(3966);
                                    timeBox.Style.Add(resource(4008), resource(4030));
                                    timeBox.Style.Add(resource(4042), resource(4100));
                                    timeBox.Style.Add(resource(4112), resource(4138));
                                    if (localDate.HasValue)
                                    {
                                        // The minute decides which of two string-table joiners
                                        // goes between hour and minute. At 9:05 the minute 5 has
                                        // one digit and takes the first branch; at 9:30 the minute
                                        // 30 takes the second. The hour is written as is, so 9
                                        // stays one digit.
                                        if (localDate.Value.Minute.ToString().Length == 1)
                                        {
                                            timeBox.Text = localDate.Value.Hour + resource(4148) + localDate.Value.Minute;
                                        }
                                        else
                                        {
                                            timeBox.Text = localDate.Value.Hour + resource(2178) + localDate.Value.Minute;
                                        }
                                    }
                                    valueCell.Controls.Add(timeBox);
                                    // The time text is checked against a pattern from the string
                                    // table. Because it is a RegularExpressionValidator, an empty
                                    // time passes, and there is no required validator for the time
                                    // part.
                                    RegularExpressionValidator timeValidator = new RegularExpressionValidator();
                                    timeValidator.ID = idPrefix + resource(4156);
                                    timeValidator.ControlToValidate = timeBox.ID;
                                    timeValidator.Display = ValidatorDisplay.Dynamic;
                                    timeValidator.ValidationExpression = resource(4194);
                                    timeValidator.CssClass = validatorCssClass;
                                    // This message is used as the string-table text itself,
                                    // without the wrapper call the other format messages go
                                    // through.
                                    timeValidator.ErrorMessage = resource(4264);
                                    timeValidator.SetFocusOnError = true;
                                    timeValidator.ValidationGroup = validationGroup;
                                    valueCell.Controls.Add(timeValidator);
                                }
                            }
                            break;
                        }
                    case CFControlType.CheckBox:
                        {
                            // Check boxes have no validator. Their state comes from the revision,
                            // the saved Bit or the default-checked column, and only on the first
                            // request.
                            CheckBox checkBox = new CheckBox();
                            checkBox.ID = idPrefix + resource(2184);
                            item.BID = idPrefix + resource(2184);
                            string defaultCheckedColumn = resource(4278);
                            if (!IsPostBack)
                            {
                                if (loadSavedValues)
                                {
                                    if (useRevisionValues)
                                    {
                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (revisionValue != null)
                                        {
                                            // Convert.ToBoolean turns a null revision value into
                                            // false, but throws a FormatException for text other
                                            // than a boolean literal.
                                            checkBox.Checked = Convert.ToBoolean(revisionValue.Value);
                                        }
                                    }
                                    else
                                    {
                                        Field saved = savedValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (saved != null)
                                        {
                                            // A saved entry with a null Bit leaves the box
                                            // unchecked rather than taking the default.
                                            checkBox.Checked = saved.Bit.GetValueOrDefault();
                                        }
                                        else
                                        {
                                            // A DBNull default-checked value means unchecked.
                                            checkBox.Checked = row.field[defaultCheckedColumn] != DBNull.Value ? Convert.ToBoolean(row.field[defaultCheckedColumn]) : false;
                                        }
                                    }
                                }
                                else
                                {
                                    checkBox.Checked = row.field[defaultCheckedColumn] != DBNull.Value ? Convert.ToBoolean(row.field[defaultCheckedColumn]) : false;
                                }
                            }
                            valueCell.Controls.Add(checkBox);
                            break;
                        }
                    case CFControlType.DropDownList:
                        {
                            // childContext carries the single parent id once it is known. Its
                            // IsValueOfParent predicate is used below to pick the parent's saved
                            // or revision value.
                            ChildSelectionContext childContext = new ChildSelectionContext();
                            childContext.fieldRow = row;
                            childContext.template = templateContext;
                            DropDownList dropDown = new DropDownList();
                            dropDown.ID = idPrefix + resource(1378);
                            item.BID = idPrefix + resource(1378);
                            // Every drop-down starts with a placeholder item whose value is
                            // emptyItemValue. Its text is the field title when the
                            // title-as-empty-item column is true, and emptyItemText otherwise. The
                            // required validator treats this value as "nothing chosen".
                            dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                            if (Convert.ToBoolean(row.field[isParentColumn]))
                            {
                                // A field flagged as parent keeps the flag only if the group has
                                // at least one row matching a filter built around this field's id.
                                // Otherwise the flag in the shared DataTable row is rewritten, so
                                // the field gets no postback wiring.
                                string childFilter = resource(1202) + fieldId + resource(1240) + fieldId + resource(1332);
                                if (TemplateCustomFields.Tables[0].Select(childFilter).Length == 0)
                                {
                                    row.field[isParentColumn] = falseValue;
                                }
                            }
                            // hasSeveralParents and childeSingleParentId split children into those
                            // with several parents and those with exactly one; the two kinds are
                            // loaded in different ways below.
                            bool hasSeveralParents = false;
                            childContext.childeSingleParentId = 0;
                            if (Convert.ToBoolean(row.field[isChildColumn]))
                            {
                                // The parent ids are split on each character of listSeparator, and
                                // empty entries are dropped. For example, "8" + listSeparator +
                                // "11" + listSeparator yields ["8", "11"], which marks the field
                                // as having several parents.
                                string[] parentIds = row.field[parentIdsColumn].ToString().Split(listSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                if (parentIds.Length > 0)
                                {
                                    string parentFilter = string.Empty;
                                    foreach (string parentId in parentIds)
                                    {
                                        // One filter clause is appended per parent id, with
                                        // string-table text before and after each id.
                                        parentFilter = parentFilter + resource(4424) + parentId + resource(4460);
                                    }
                                    // The last four characters of the built filter are removed
                                    // before it is handed to DataTable.Select.
                                    parentFilter = parentFilter.Remove(parentFilter.Length - 4, 4);
                                    // If none of the listed parents exist in this group, the child
                                    // flag is rewritten in the row and the field is treated as
                                    // standalone.
                                    if (TemplateCustomFields.Tables[0].Select(parentFilter).Length == 0)
                                    {
                                        row.field[isChildColumn] = falseValue;
                                    }
                                    else if (parentIds.Length == 1)
                                    {
                                        // A single parent id must be numeric, because
                                        // Convert.ToInt32 throws otherwise. An empty parent list
                                        // clears the child flag in the else branch below.
                                        childContext.childeSingleParentId = Convert.ToInt32(parentIds[0]);
                                    }
                                    else
                                    {
                                        hasSeveralParents = true;
                                    }
                                }
                                else
                                {
                                    row.field[isChildColumn] = falseValue;
                                }
                            }
                            // The flags are read again after the possible rewrites above, so the
                            // branches below see the adjusted values and not the stored
                            // definition.
                            bool isParent = Convert.ToBoolean(row.field[isParentColumn]);
                            bool isChild = Convert.ToBoolean(row.field[isChildColumn]);

                            // Three situations follow: a first request with saved values, a first
                            // request without them, and a postback. Only a postback rebuilds a
                            // child from the posted trigger record.
                            if (!IsPostBack)
                            {
                                // loadSavedValues already requires IsArticleEditMode; the second
                                // test changes nothing while that holds.
                                if (loadSavedValues && IsArticleEditMode)
                                {
                                    if (isChild)
                                    {
                                        if (hasSeveralParents)
                                        {
                                            // selectedParentValues collects the chosen element id
                                            // of every parent that has one, each followed by
                                            // listSeparator. It is used as the filter for this
                                            // child's elements.
                                            string selectedParentValues = string.Empty;
                                            foreach (string parentId in row.field[parentIdsColumn].ToString().Split(listSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                                            {
                                                ParentFieldContext parentContext = new ParentFieldContext();
                                                parentContext.childSelection = childContext;
                                                parentContext.fieldRow = row;
                                                parentContext.template = templateContext;
                                                parentContext.parent = parentId;
                                                List<Field> parentValues = null;
                                                // On the revision path a parent only counts if this
                                                // child's selected element in the snapshot descends
                                                // from the element chosen in that parent's snapshot.
                                                // IsSelected and IsParentOfSelected make these
                                                // checks.
                                                if (useRevisionValues)
                                                {
                                                    if (revisionValues.Any(parentContext.IsValueOfParent))
                                                    {
                                                        FieldValueContext valueContext = new FieldValueContext();
                                                        valueContext.parentField = parentContext;
                                                        valueContext.childSelection = childContext;
                                                        valueContext.fieldRow = row;
                                                        valueContext.template = templateContext;
                                                        parentValues = new List<Field>();
                                                        // FirstOrDefault cannot return null here, because
                                                        // Any has just found a matching entry with the same
                                                        // predicate.
                                                        CustomFieldRevisionValue parentRevision = revisionValues.FirstOrDefault(parentContext.IsValueOfParent);
                                                        valueContext.revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                                        if (valueContext.revisionValue != null && valueContext.revisionValue.CFMultiElementInfoList.Any(valueContext.IsSelected))
                                                        {
                                                            ElementSelectionContext elementContext = new ElementSelectionContext();
                                                            elementContext.fieldValue = valueContext;
                                                            elementContext.parentField = parentContext;
                                                            elementContext.childSelection = childContext;
                                                            elementContext.fieldRow = row;
                                                            elementContext.template = templateContext;
                                                            elementContext.selCfElement = valueContext.revisionValue.CFMultiElementInfoList.FirstOrDefault(valueContext.IsSelected);
                                                            if (parentRevision.CFMultiElementInfoList.Any(elementContext.IsParentOfSelected))
                                                            {
                                                                // The parent's revision Value is treated as its
                                                                // chosen element id. Convert.ToInt32 returns 0 for
                                                                // null and throws for non-numeric text.
                                                                parentValues.Add(new Field { CustomFieldId = parentRevision.CustomFieldId, FieldElementId = Convert.ToInt32(parentRevision.Value) });
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Without revision values, every saved entry of this
                                                    // parent is taken; only the first one is used below.
                                                    parentValues = savedValues.Where(parentContext.IsValueOfParent).ToList();
                                                }
                                                // Only the first parent value with an element id
                                                // counts. A parent that has values but no element id
                                                // adds nothing to the selection.
                                                if (parentValues != null && parentValues.Count != 0 && parentValues[0].FieldElementId.HasValue)
                                                {
                                                    int selectedValue = parentValues[0].FieldElementId.Value;
                                                    // The parent's chosen value is registered once in
                                                    // CustomFieldParentFields. The Contains check
                                                    // prevents a second entry when an equal one is
                                                    // already listed, for example from an earlier child
                                                    // of the same parent.
                                                    CustomFieldsParentHiddenField parentField = new CustomFieldsParentHiddenField();
                                                    parentField.CustomFieldID = Convert.ToInt32(parentContext.parent);
                                                    parentField.SelectedValue = selectedValue;
                                                    parentField.CustomFieldTypeID = (int)CFType.DropDownList;
                                                    if (!CustomFieldParentFields.Contains(parentField))
                                                    {
                                                        CustomFieldParentFields.Add(parentField);
                                                    }
                                                    // The trigger record ties this child to the parent
                                                    // field and value that produced its items. The same
                                                    // shape is what the postback branch below reads back
                                                    // from hfCFLastTriggerdByList.
                                                    CFLastTriggerdByList trigger = new CFLastTriggerdByList();
                                                    trigger.TriggerdByCustomFieldID = Convert.ToInt32(parentContext.parent);
                                                    trigger.TriggerdBySelectedValue = selectedValue;
                                                    trigger.TriggeredCustomFieldID = Convert.ToInt32(row.field[fieldIdColumn]);
                                                    trigger.CustomFieldTypeID = (int)CFType.DropDownList;
                                                    if (!LastTriggeredByList.Contains(trigger))
                                                    {
                                                        LastTriggeredByList.Add(trigger);
                                                    }
                                                    // For example, parents 8 and 11 with chosen elements
                                                    // 40 and 52 give "40" + listSeparator + "52" +
                                                    // listSeparator.
                                                    selectedParentValues = selectedParentValues + selectedValue.ToString() + listSeparator;
                                                }
                                            }
                                            if (selectedParentValues.Length > 0)
                                            {
                                                // Elements are fetched for this child under all
                                                // collected parent elements, with the article id so
                                                // that the article's own choices are marked
                                                // DefSelected.
                                                List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDList(Article_EDITING.ArticleID, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode, selectedParentValues);
                                                if (elements.Any())
                                                {
                                                    foreach (CFMultiElementInfo element in elements)
                                                    {
                                                        dropDown.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                                                        // Each DefSelected element becomes the selection. If
                                                        // several are marked, the last one wins, because
                                                        // SelectedValue is overwritten each time.
                                                        if (element.DefSelected)
                                                        {
                                                            dropDown.SelectedValue = element.FieldElementID.ToString();
                                                        }
                                                    }
                                                    if (useRevisionValues)
                                                    {
                                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                                        // FindByValue guards the assignment, because setting
                                                        // SelectedValue to a value that is not among the
                                                        // items throws ArgumentOutOfRangeException.
                                                        if (revisionValue != null && dropDown.Items.FindByValue(revisionValue.Value) != null)
                                                        {
                                                            dropDown.SelectedValue = revisionValue.Value;
                                                        }
                                                    }
                                                    if (isParent)
                                                    {
                                                        // A parent list posts back on change so its children
                                                        // can be reloaded. It gets the server handler, a
                                                        // change attribute that joins script fragments
                                                        // around the field id, and sets
                                                        // HasParentDropDownList for the class.
                                                        dropDown.AutoPostBack = true;
                                                        dropDown.SelectedIndexChanged += ddlSelectedIndexChangedCF;
                                                        dropDown.Attributes.Add(changeAttribute, dropDownScriptStart + fieldId + scriptEnd);
                                                        HasParentDropDownList = true;
                                                    }
                                                }
                                                else
                                                {
                                                    // With no matching elements, the list is disabled
                                                    // and a placeholder item is appended, so the user
                                                    // cannot pick anything for this child.
                                                    dropDown.Enabled = false;
                                                    dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                                }
                                            }
                                            else
                                            {
                                                dropDown.Enabled = false;
                                                dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                            }
                                        }
                                        else
                                        {
                                            // Single-parent children look up the parent's saved
                                            // value with childContext.IsValueOfParent. A matching
                                            // revision entry then replaces that list with one
                                            // Field built from the snapshot.
                                            List<Field> parentValues = savedValues.Where(childContext.IsValueOfParent).ToList();
                                            if (useRevisionValues && revisionValues.Any(childContext.IsValueOfParent))
                                            {
                                                parentValues = new List<Field>();
                                                CustomFieldRevisionValue parentRevision = revisionValues.FirstOrDefault(childContext.IsValueOfParent);
                                                parentValues.Add(new Field { CustomFieldId = parentRevision.CustomFieldId, FieldElementId = Convert.ToInt32(parentRevision.Value) });
                                            }
                                            // Without a parent value the child stays disabled,
                                            // since its items depend on the parent's choice.
                                            if (parentValues == null || parentValues.Count == 0)
                                            {
                                                dropDown.Enabled = false;
                                                dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                            }
                                            else
                                            {
                                                // A parent value without an element id adds no items
                                                // and leaves the list enabled with only its
                                                // placeholder. The parent wiring below still
                                                // applies.
                                                if (parentValues[0].FieldElementId.HasValue)
                                                {
                                                    // The single parent's id comes from
                                                    // childeSingleParentId, set when the child flag was
                                                    // checked.
                                                    int selectedValue = parentValues[0].FieldElementId.Value;
                                                    CustomFieldsParentHiddenField parentField = new CustomFieldsParentHiddenField();
                                                    parentField.CustomFieldID = childContext.childeSingleParentId;
                                                    parentField.SelectedValue = selectedValue;
                                                    parentField.CustomFieldTypeID = (int)CFType.DropDownList;
                                                    CustomFieldParentFields.Add(parentField);
                                                    CFLastTriggerdByList trigger = new CFLastTriggerdByList();
                                                    trigger.TriggerdByCustomFieldID = childContext.childeSingleParentId;
                                                    trigger.TriggerdBySelectedValue = selectedValue;
                                                    trigger.TriggeredCustomFieldID = Convert.ToInt32(row.field[fieldIdColumn]);
                                                    trigger.CustomFieldTypeID = (int)CFType.DropDownList;
                                                    if (!LastTriggeredByList.Contains(trigger))
                                                    {
                                                        LastTriggeredByList.Add(trigger);
                                                    }
                                                    // Elements are fetched under the one chosen parent
                                                    // element, with the article id so its saved choice
                                                    // is marked DefSelected.
                                                    List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValuesByParentElementID(Article_EDITING.ArticleID, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode, selectedValue);
                                                    if (elements.Count > 0)
                                                    {
                                                        foreach (CFMultiElementInfo element in elements)
                                                        {
                                                            dropDown.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                                                            if (element.DefSelected)
                                                            {
                                                                dropDown.SelectedValue = element.FieldElementID.ToString();
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        dropDown.Enabled = false;
                                                        dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                                    }
                                                    if (useRevisionValues)
                                                    {
                                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                                        if (revisionValue != null && dropDown.Items.FindByValue(revisionValue.Value) != null)
                                                        {
                                                            dropDown.SelectedValue = revisionValue.Value;
                                                        }
                                                    }
                                                }
                                                // A child that is also a parent is wired for
                                                // postback whenever its parent had a value, even
                                                // when no elements were found for it.
                                                if (isParent)
                                                {
                                                    dropDown.AutoPostBack = true;
                                                    dropDown.SelectedIndexChanged += ddlSelectedIndexChangedCF;
                                                    dropDown.Attributes.Add(changeAttribute, dropDownScriptStart + fieldId + scriptEnd);
                                                    HasParentDropDownList = true;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Fields that are not children load all their elements
                                        // with the article's saved choices marked.
                                        List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValue(Article_EDITING.ArticleID, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode);
                                        if (elements.Any())
                                        {
                                            bool noSavedSelection = false;
                                            // Only standalone lists, neither parent nor child, ask
                                            // the database whether a selection was stored. When
                                            // CheckCustomFieldDdlSelectedValue returns 0,
                                            // DefSelected marks are ignored and the placeholder
                                            // stays selected.
                                            if (!isParent && !isChild)
                                            {
                                                noSavedSelection = CustomFieldsDB.CheckCustomFieldDdlSelectedValue(Convert.ToInt32(row.field[fieldIdColumn]), Article_EDITING.ArticleID) == 0;
                                            }
                                            foreach (CFMultiElementInfo element in elements)
                                            {
                                                dropDown.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                                                if (!noSavedSelection && element.DefSelected)
                                                {
                                                    dropDown.SelectedValue = element.FieldElementID.ToString();
                                                }
                                            }
                                            if (useRevisionValues)
                                            {
                                                CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                                if (revisionValue != null && dropDown.Items.FindByValue(revisionValue.Value) != null)
                                                {
                                                    dropDown.SelectedValue = revisionValue.Value;
                                                }
                                            }
                                            if (isParent)
                                            {
                                                dropDown.AutoPostBack = true;
                                                dropDown.SelectedIndexChanged += ddlSelectedIndexChangedCF;
                                                dropDown.Attributes.Add(changeAttribute, dropDownScriptStart + fieldId + scriptEnd);
                                                HasParentDropDownList = true;
                                            }
                                        }
                                        else
                                        {
                                            dropDown.Enabled = false;
                                            dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                        }
                                    }
                                }
                                else if (isChild)
                                {
                                    // On a first request without saved values, a child has no
                                    // parent choice yet. It is shown disabled with a placeholder
                                    // and is filled only on a later postback through the trigger
                                    // record.
                                    dropDown.Enabled = false;
                                    dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                }
                                else
                                {
                                    // A new article passes 0 as the article id, so only the
                                    // definition's own DefSelected marks take effect.
                                    List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValue(IsArticleEditMode ? Article_EDITING.ArticleID : 0, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode);
                                    if (elements.Any())
                                    {
                                        foreach (CFMultiElementInfo element in elements)
                                        {
                                            dropDown.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                                            if (element.DefSelected)
                                            {
                                                dropDown.SelectedValue = element.FieldElementID.ToString();
                                            }
                                        }
                                        if (isParent)
                                        {
                                            dropDown.AutoPostBack = true;
                                            dropDown.SelectedIndexChanged += ddlSelectedIndexChangedCF;
                                            dropDown.Attributes.Add(changeAttribute, dropDownScriptStart + fieldId + scriptEnd);
                                            HasParentDropDownList = true;
                                        }
                                    }
                                    else
                                    {
                                        dropDown.Enabled = false;
                                        dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                    }
                                }
                            }
                            else if (isChild)
                            {
                                // On a postback the trigger data is read straight from the posted
                                // form using the hidden field's UniqueID.
                                if (Request.Form[hfCFLastTriggerdByList.UniqueID] != null)
                                {
                                    string triggers = Request.Form[hfCFLastTriggerdByList.UniqueID].ToString();
                                    // A quick substring test on idPrefix plus triggerSuffix skips
                                    // the parsing for children that no parent change has reached.
                                    if (triggers.Contains(idPrefix + triggerSuffix))
                                    {
                                        int parentValue = 0;
                                        // The posted value is split into records on each character
                                        // of recordSeparator, and IsTriggerRecordOfField keeps the
                                        // records for this field. If a parent changed twice, for
                                        // example first to 40 and later to 45, the last record
                                        // wins and 45 is used.
                                        string[] matches = Array.FindAll(triggers.Split(recordSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries), row.IsTriggerRecordOfField);
                                        if (matches.Length > 0)
                                        {
                                            // The chosen record must split into exactly two parts
                                            // on the characters of its string-table separator. Any
                                            // other shape leaves parentValue at 0.
                                            string[] pair = matches[matches.Length - 1].Split(resource(4582).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                            if (pair.Length == 2)
                                            {
                                                int.TryParse(pair[1], out parentValue);
                                            }
                                        }
                                        // 0 means no usable parent value: the parse failed, no
                                        // record matched, or the record was malformed. The child
                                        // is then disabled.
                                        if (parentValue != 0)
                                        {
                                            // Article id 0 means no saved choice is marked, and
                                            // the items are added without a selection. The posted
                                            // value is what selects an item.
                                            List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValuesByParentElementID(0, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode, parentValue);
                                            if (elements.Count > 0)
                                            {
                                                foreach (CFMultiElementInfo element in elements)
                                                {
                                                    dropDown.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                                                }
                                                if (isParent)
                                                {
                                                    dropDown.AutoPostBack = true;
                                                    dropDown.SelectedIndexChanged += ddlSelectedIndexChangedCF;
                                                    dropDown.Attributes.Add(changeAttribute, dropDownScriptStart + fieldId + scriptEnd);
                                                    HasParentDropDownList = true;
                                                }
                                            }
                                            else
                                            {
                                                dropDown.Enabled = false;
                                                dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                            }
                                        }
                                        else
                                        {
                                            dropDown.Enabled = false;
                                            dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                        }
                                    }
                                    else
                                    {
                                        // A posted trigger list that does not mention this field
                                        // leaves the child disabled. A missing hidden field value
                                        // adds nothing and leaves only the first placeholder.
                                        dropDown.Enabled = false;
                                        dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                    }
                                }
                                // A child that is also a parent must keep its postback wiring on
                                // every postback, whether its items came from the trigger record
                                // or it ended up disabled.
                                if (isParent)
                                {
                                    dropDown.AutoPostBack = true;
                                    // the child branch above may have attached it already: attach it once
                                    dropDown.SelectedIndexChanged -= ddlSelectedIndexChangedCF;
                                    dropDown.SelectedIndexChanged += ddlSelectedIndexChangedCF;
                                    dropDown.Attributes.Add(changeAttribute, dropDownScriptStart + fieldId + scriptEnd);
                                    HasParentDropDownList = true;
                                }
                            }
                            else
                            {
                                // On postbacks, non-child lists are reloaded with article id 0, so
                                // saved choices are not marked again.
                                List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValue(0, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode);
                                if (elements.Any())
                                {
                                    foreach (CFMultiElementInfo element in elements)
                                    {
                                        dropDown.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                                        // Parent lists get no default selection on postbacks,
                                        // while other lists take the DefSelected element.
                                        if (!isParent && element.DefSelected)
                                        {
                                            dropDown.SelectedValue = element.FieldElementID.ToString();
                                        }
                                    }
                                    if (isParent)
                                    {
                                        dropDown.AutoPostBack = true;
                                        dropDown.SelectedIndexChanged += ddlSelectedIndexChangedCF;
                                        dropDown.Attributes.Add(changeAttribute, dropDownScriptStart + fieldId + scriptEnd);
                                        HasParentDropDownList = true;
                                    }
                                }
                                else
                                {
                                    dropDown.Enabled = false;
                                    dropDown.Items.Add(new ListItem(Convert.ToBoolean(row.field[titleAsEmptyItemColumn]) ? row.field[titleColumn].ToString() : emptyItemText, emptyItemValue));
                                }
                            }
                            // The list is placed before its validator, and both go into the same
                            // cell so ControlToValidate can find it.
                            valueCell.Controls.Add(dropDown);
                            if (Convert.ToBoolean(row.field[requiredColumn]))
                            {
                                RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                requiredValidator.ID = idPrefix + requiredSuffix;
                                requiredValidator.ControlToValidate = dropDown.ID;
                                // InitialValue makes the placeholder count as empty. Leaving the
                                // list on its placeholder therefore fails the required check.
                                requiredValidator.InitialValue = emptyItemValue;
                                requiredValidator.CssClass = validatorCssClass;
                                requiredValidator.Display = ValidatorDisplay.Dynamic;
                                requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                requiredValidator.ValidationGroup = validationGroup;
                                valueCell.Controls.Add(requiredValidator);
                            }
                            break;
                        }
                    case CFControlType.RadioButtonList:
                        {
                            RadioButtonList radioList = new RadioButtonList();
                            radioList.ID = idPrefix + resource(2204);
                            item.BID = idPrefix + resource(2204);
                            // Horizontal repeat with two columns fills rows left to right. Five
                            // options give three rows, and the last row holds one option.
                            radioList.RepeatDirection = RepeatDirection.Horizontal;
                            radioList.RepeatLayout = RepeatLayout.Table;
                            radioList.RepeatColumns = 2;
                            List<CFMultiElementInfo> elements;
                            // In edit mode the elements carry the article's saved choices as
                            // DefSelected. New articles get the plain localized list.
                            if (IsArticleEditMode)
                            {
                                elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValue(Article_EDITING.ArticleID, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode);
                            }
                            else
                            {
                                elements = CustomFieldsDB.GetMultiControlsElementsLoc(Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode);
                            }
                            // A field with no elements adds nothing to its cell, not even the
                            // required validator.
                            if (elements.Any())
                            {
                                if (!IsPostBack)
                                {
                                    int index = 0;
                                    foreach (CFMultiElementInfo element in elements)
                                    {
                                        radioList.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                                        // Items are indexed in the order they were added, so
                                        // Items[index] is the item just added. Its Selected flag
                                        // mirrors DefSelected.
                                        radioList.Items[index].Selected = element.DefSelected;
                                        index++;
                                    }
                                    // Unlike the text-style fields, the revision choice here
                                    // applies whenever revision values are in use, without
                                    // requiring loadSavedValues.
                                    if (useRevisionValues)
                                    {
                                        CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                        if (revisionValue != null && radioList.Items.FindByValue(revisionValue.Value) != null)
                                        {
                                            radioList.SelectedValue = revisionValue.Value;
                                        }
                                    }
                                }
                                else
                                {
                                    // Postbacks recreate the items without any selection, so the
                                    // choice is taken from the posted data.
                                    foreach (CFMultiElementInfo element in elements)
                                    {
                                        radioList.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                                    }
                                }
                                valueCell.Controls.Add(radioList);
                                if (Convert.ToBoolean(row.field[requiredColumn]))
                                {
                                    RequiredFieldValidator requiredValidator = new RequiredFieldValidator();
                                    requiredValidator.ID = idPrefix + requiredSuffix;
                                    requiredValidator.ControlToValidate = radioList.ID;
                                    requiredValidator.Display = ValidatorDisplay.Dynamic;
                                    requiredValidator.CssClass = validatorCssClass;
                                    requiredValidator.ErrorMessage = row.field[errorMessageColumn].ToString();
                                    requiredValidator.SetFocusOnError = Convert.ToBoolean(row.field[focusOnErrorColumn]);
                                    requiredValidator.ValidationGroup = validationGroup;
                                    valueCell.Controls.Add(requiredValidator);
                                }
                            }
                            break;
                        }
                    case CFControlType.ListBox:
                        {
                            // List boxes always use the plain localized elements. Saved and
                            // revision values are not consulted, and the same items and
                            // DefSelected marks are rebuilt on every request.
                            List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLoc(Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode);
                            if (elements.Count > 0)
                            {
                                ListBox listBox = new ListBox();
                                listBox.ID = idPrefix + resource(4588);
                                item.BID = idPrefix + resource(4588);
                                // Single selection means that, when several elements are
                                // DefSelected, the last SelectedValue assignment decides.
                                listBox.SelectionMode = ListSelectionMode.Single;
                                foreach (CFMultiElementInfo element in elements)
                                {
                                    listBox.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                                    if (element.DefSelected)
                                    {
                                        listBox.SelectedValue = element.FieldElementID.ToString();
                                    }
                                }
                                valueCell.Controls.Add(listBox);
                            }
                            else
                            {
                                // Without elements, the cell shows a string-table literal instead
                                // of a list.
                                valueCell.Controls.Add(new LiteralControl(resource(4610)));
                            }
                            break;
                        }
                    case CFControlType.CheckBoxList:
                        {
                            // listContext plays the role childContext plays for drop-downs. It
                            // carries the single parent id for IsValueOfParent.
                            CheckBoxListContext listContext = new CheckBoxListContext();
                            listContext.fieldRow = row;
                            listContext.template = templateContext;
                            // hasItems decides at the end whether the list's container is shown
                            // and the list enabled.
                            bool hasItems = false;
                            CheckBoxList checkBoxList = new CheckBoxList();
                            checkBoxList.ID = idPrefix + resource(1408);
                            item.BID = idPrefix + resource(1408);
                            checkBoxList.RepeatDirection = RepeatDirection.Horizontal;
                            checkBoxList.RepeatLayout = RepeatLayout.Table;
                            checkBoxList.RepeatColumns = 2;
                            // The parent and child flags are checked and rewritten exactly as in
                            // the drop-down case, against the same shared DataTable.
                            if (Convert.ToBoolean(row.field[isParentColumn]))
                            {
                                string childFilter = resource(1202) + fieldId + resource(1240) + fieldId + resource(1332);
                                if (TemplateCustomFields.Tables[0].Select(childFilter).Length == 0)
                                {
                                    row.field[isParentColumn] = falseValue;
                                }
                            }
                            bool hasSeveralParents = false;
                            listContext.childeSingleParentId = 0;
                            if (Convert.ToBoolean(row.field[isChildColumn]))
                            {
                                string[] parentIds = row.field[parentIdsColumn].ToString().Split(listSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                if (parentIds.Length > 0)
                                {
                                    string parentFilter = string.Empty;
                                    foreach (string parentId in parentIds)
                                    {
                                        parentFilter = parentFilter + resource(4424) + parentId + resource(4460);
                                    }
                                    parentFilter = parentFilter.Remove(parentFilter.Length - 4, 4);
                                    if (TemplateCustomFields.Tables[0].Select(parentFilter).Length == 0)
                                    {
                                        row.field[isChildColumn] = falseValue;
                                    }
                                    else if (parentIds.Length == 1)
                                    {
                                        listContext.childeSingleParentId = Convert.ToInt32(parentIds[0]);
                                    }
                                    else
                                    {
                                        hasSeveralParents = true;
                                    }
                                }
                                else
                                {
                                    row.field[isChildColumn] = falseValue;
                                }
                            }
                            bool isParent = Convert.ToBoolean(row.field[isParentColumn]);
                            bool isChild = Convert.ToBoolean(row.field[isChildColumn]);

                            if (!IsPostBack)
                            {
                                if (loadSavedValues && IsArticleEditMode)
                                {
                                    if (isChild)
                                    {
                                        if (hasSeveralParents)
                                        {
                                            // parentValues collects the chosen element ids of all
                                            // parents, without duplicates, as the filter for this
                                            // child's elements. selectedValues is rebuilt for each
                                            // parent and registered for that parent alone.
                                            string parentValues = string.Empty;
                                            string selectedValues = string.Empty;
                                            foreach (string parentId in row.field[parentIdsColumn].ToString().Split(listSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                                            {
                                                CheckBoxParentContext parentContext = new CheckBoxParentContext();
                                                parentContext.checkBoxList = listContext;
                                                parentContext.fieldRow = row;
                                                parentContext.template = templateContext;
                                                parentContext.parent = parentId;
                                                // The saved entries of this parent are the default
                                                // source. A matching revision entry replaces them
                                                // with the parents of this child's checked elements.
                                                List<Field> parentFields = savedValues.Where(parentContext.IsValueOfParent).ToList();
                                                if (useRevisionValues && revisionValues.Any(parentContext.IsValueOfParent))
                                                {
                                                    CheckBoxValueContext valueContext = new CheckBoxValueContext();
                                                    valueContext.checkBoxParent = parentContext;
                                                    valueContext.checkBoxList = listContext;
                                                    valueContext.fieldRow = row;
                                                    valueContext.template = templateContext;
                                                    valueContext.revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                                    if (valueContext.revisionValue != null && valueContext.revisionValue.MultiSelectValues != null && valueContext.revisionValue.MultiSelectValues.Count > 0)
                                                    {
                                                        parentFields = new List<Field>();
                                                        // Each element that IsChecked keeps contributes its
                                                        // FEParentID as a parent value. Every Field carries
                                                        // the full MultiSelectValues, which is read again
                                                        // further down.
                                                        foreach (CFMultiElementInfo element in valueContext.revisionValue.CFMultiElementInfoList.Where(valueContext.IsChecked).ToList())
                                                        {
                                                            parentFields.Add(new Field { CustomFieldId = valueContext.revisionValue.CustomFieldId, FieldElementId = element.FEParentID, MultiSelectedValues = valueContext.revisionValue.MultiSelectValues });
                                                        }
                                                    }
                                                }
                                                if (parentFields != null && parentFields.Count > 0)
                                                {
                                                    selectedValues = string.Empty;
                                                    foreach (Field parentField in parentFields)
                                                    {
                                                        if (parentField.FieldElementId.HasValue)
                                                        {
                                                            string value = parentField.FieldElementId.Value.ToString() + listSeparator;
                                                            // Duplicates are filtered with a substring test on
                                                            // the id followed by listSeparator.
                                                            if (!parentValues.Contains(value))
                                                            {
                                                                parentValues = parentValues + value;
                                                            }
                                                            if (!selectedValues.Contains(value))
                                                            {
                                                                selectedValues = selectedValues + value;
                                                            }
                                                        }
                                                    }
                                                    if (selectedValues.Length > 0)
                                                    {
                                                        // The final character of the per-parent string is
                                                        // removed before it is stored in the hidden-field
                                                        // entry and the trigger record.
                                                        selectedValues = selectedValues.Remove(selectedValues.Length - 1, 1);
                                                        CustomFieldsParentHiddenField hiddenField = new CustomFieldsParentHiddenField();
                                                        hiddenField.CustomFieldID = Convert.ToInt32(parentContext.parent);
                                                        hiddenField.SelectedValues = selectedValues;
                                                        hiddenField.CustomFieldTypeID = (int)CFType.CheckBoxList;
                                                        if (!CustomFieldParentFields.Contains(hiddenField))
                                                        {
                                                            CustomFieldParentFields.Add(hiddenField);
                                                        }
                                                        CFLastTriggerdByList trigger = new CFLastTriggerdByList();
                                                        trigger.TriggerdByCustomFieldID = Convert.ToInt32(parentContext.parent);
                                                        trigger.TriggerdBySelectedValues = selectedValues;
                                                        trigger.TriggeredCustomFieldID = Convert.ToInt32(row.field[fieldIdColumn]);
                                                        trigger.CustomFieldTypeID = (int)CFType.CheckBoxList;
                                                        if (!LastTriggeredByList.Contains(trigger))
                                                        {
                                                            LastTriggeredByList.Add(trigger);
                                                        }
                                                    }
                                                }
                                            }
                                            if (parentValues.Length > 0)
                                            {
                                                List<int> revisionParentIds = new List<int>();
                                                // Elements are fetched under all collected parent
                                                // element ids, with the article id so saved choices
                                                // are marked.
                                                List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDs(Article_EDITING.ArticleID, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode, parentValues);
                                                if (useRevisionValues)
                                                {
                                                    CustomFieldRevisionValue revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                                    if (revisionValue != null)
                                                    {
                                                        // On the revision path parentValues is rebuilt from
                                                        // the snapshot. Only parents of elements listed in
                                                        // MultiSelectValues are kept, and each element's
                                                        // DefSelected is set to whether it was checked. The
                                                        // element list is then replaced by the snapshot's
                                                        // list, so these element objects are changed in
                                                        // place.
                                                        parentValues = "";
                                                        for (int i = 0; i < revisionValue.CFMultiElementInfoList.Count; i++)
                                                        {
                                                            CFMultiElementInfo element = revisionValue.CFMultiElementInfoList[i];
                                                            // Every element in the revision's list must have an
                                                            // FEParentID, because reading Value on a null
                                                            // nullable throws.
                                                            revisionParentIds.Add(element.FEParentID.Value);
                                                            if (revisionValue.MultiSelectValues.Contains(element.FieldElementID.ToString()))
                                                            {
                                                                element.DefSelected = true;
                                                                if (!parentValues.Contains(element.FEParentID.ToString() + listSeparator))
                                                                {
                                                                    parentValues = parentValues + element.FEParentID.ToString() + listSeparator;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                element.DefSelected = false;
                                                            }
                                                        }
                                                        elements = revisionValue.CFMultiElementInfoList;
                                                    }
                                                }
                                                if (elements.Any())
                                                {
                                                    // Each parent id that still has a checked element is
                                                    // processed here. On the revision path, the ids
                                                    // IsParent matches are removed from
                                                    // revisionParentIds, leaving only parents with no
                                                    // checked child element.
                                                    foreach (string parentId in parentValues.Split(listSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                                                    {
                                                        CheckBoxElementContext elementContext = new CheckBoxElementContext();
                                                        elementContext.checkBoxList = listContext;
                                                        elementContext.fieldRow = row;
                                                        elementContext.template = templateContext;
                                                        elementContext.parent = parentId;
                                                        if (useRevisionValues)
                                                        {
                                                            revisionParentIds.RemoveAll(elementContext.IsParent);
                                                        }
                                                        else if (!elements.Any(elementContext.BelongsToParent))
                                                        {
                                                            elements.RemoveAll(elementContext.BelongsToParent);
                                                        }
                                                    }
                                                    // Elements under the leftover parents are dropped.
                                                    // For example, if the snapshot lists elements under
                                                    // parents 3 and 7 but only children of 3 were
                                                    // checked, the entries for 7 remain in
                                                    // revisionParentIds, and the elements
                                                    // BelongsToParent matches for 7 are removed.
                                                    if (revisionParentIds.Count > 0 && useRevisionValues)
                                                    {
                                                        foreach (int parentId in revisionParentIds)
                                                        {
                                                            CheckBoxParentIdContext parentIdContext = new CheckBoxParentIdContext();
                                                            parentIdContext.checkBoxList = listContext;
                                                            parentIdContext.fieldRow = row;
                                                            parentIdContext.template = templateContext;
                                                            parentIdContext.par = parentId;
                                                            elements.RemoveAll(parentIdContext.BelongsToParent);
                                                        }
                                                    }
                                                    // Items are added only if at least one element
                                                    // passes HasParentElement. Otherwise hasItems stays
                                                    // false and the list is hidden.
                                                    if (elements.Any(HasParentElement))
                                                    {
                                                        int index = 0;
                                                        foreach (CFMultiElementInfo element in elements)
                                                        {
                                                            ListItem listItem = new ListItem();
                                                            // The item text is wrapped in string-table markup,
                                                            // and each item gets the same attribute pair.
                                                            listItem.Text = itemTextStart + element.Text + itemTextEnd;
                                                            listItem.Value = element.FieldElementID.ToString();
                                                            listItem.Attributes.Add(itemAttribute, itemAttributeValue);
                                                            checkBoxList.Items.Add(listItem);
                                                            // Selected is set through the Items index after
                                                            // adding. The list starts empty, so index always
                                                            // equals the position of the element just added.
                                                            checkBoxList.Items[index].Selected = element.DefSelected;
                                                            index++;
                                                        }
                                                        if (isParent)
                                                        {
                                                            checkBoxList.AutoPostBack = true;
                                                            checkBoxList.SelectedIndexChanged += cblSelectedIndexChangedCF;
                                                            checkBoxList.Attributes.Add(changeAttribute, checkBoxListScriptStart + fieldId + scriptEnd);
                                                            HasParentCheckBoxList = true;
                                                        }
                                                        hasItems = true;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A single-parent child builds one comma-free set of
                                            // the parent's chosen element ids, registers it under
                                            // childeSingleParentId, and loads its own elements
                                            // under that set.
                                            string selectedValues = "";
                                            List<Field> parentFields = savedValues.Where(listContext.IsValueOfParent).ToList();
                                            if (useRevisionValues && revisionValues.Any(listContext.IsValueOfParent))
                                            {
                                                MultiCheckBoxContext valueContext = new MultiCheckBoxContext();
                                                valueContext.checkBoxList = listContext;
                                                valueContext.fieldRow = row;
                                                valueContext.template = templateContext;
                                                valueContext.revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                                if (valueContext.revisionValue != null && valueContext.revisionValue.MultiSelectValues != null && valueContext.revisionValue.MultiSelectValues.Count > 0)
                                                {
                                                    parentFields = new List<Field>();
                                                    foreach (CFMultiElementInfo element in valueContext.revisionValue.CFMultiElementInfoList.Where(valueContext.IsChecked).ToList())
                                                    {
                                                        parentFields.Add(new Field { CustomFieldId = valueContext.revisionValue.CustomFieldId, FieldElementId = element.FEParentID, MultiSelectedValues = valueContext.revisionValue.MultiSelectValues });
                                                    }
                                                }
                                            }
                                            if (parentFields != null && parentFields.Count > 0)
                                            {
                                                foreach (Field parentField in parentFields)
                                                {
                                                    if (parentField.FieldElementId.HasValue)
                                                    {
                                                        string value = parentField.FieldElementId.Value.ToString() + listSeparator;
                                                        if (!selectedValues.Contains(value))
                                                        {
                                                            selectedValues = selectedValues + value;
                                                        }
                                                    }
                                                }
                                                if (selectedValues.Length > 0)
                                                {
                                                    selectedValues = selectedValues.Remove(selectedValues.Length - 1, 1);
                                                    CustomFieldsParentHiddenField hiddenField = new CustomFieldsParentHiddenField();
                                                    hiddenField.CustomFieldID = listContext.childeSingleParentId;
                                                    hiddenField.SelectedValues = selectedValues;
                                                    hiddenField.CustomFieldTypeID = (int)CFType.CheckBoxList;
                                                    if (!CustomFieldParentFields.Contains(hiddenField))
                                                    {
                                                        CustomFieldParentFields.Add(hiddenField);
                                                    }
                                                    CFLastTriggerdByList trigger = new CFLastTriggerdByList();
                                                    trigger.TriggerdByCustomFieldID = listContext.childeSingleParentId;
                                                    trigger.TriggerdBySelectedValues = selectedValues;
                                                    trigger.TriggeredCustomFieldID = Convert.ToInt32(row.field[fieldIdColumn]);
                                                    trigger.CustomFieldTypeID = (int)CFType.CheckBoxList;
                                                    if (!LastTriggeredByList.Contains(trigger))
                                                    {
                                                        LastTriggeredByList.Add(trigger);
                                                    }
                                                    // Here the trimmed selectedValues, without a
                                                    // trailing separator, is passed as the parent
                                                    // filter.
                                                    List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDs(Article_EDITING.ArticleID, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode, selectedValues);
                                                    if (elements.Any())
                                                    {
                                                        int index = 0;
                                                        foreach (CFMultiElementInfo element in elements)
                                                        {
                                                            ListItem listItem = new ListItem();
                                                            listItem.Text = itemTextStart + element.Text + resource(1526);
                                                            listItem.Value = element.FieldElementID.ToString();
                                                            listItem.Attributes.Add(itemAttribute, itemAttributeValue);
                                                            // When a revision is shown and the parent Field
                                                            // carries MultiSelectedValues, those values decide
                                                            // which items are checked. Otherwise each item
                                                            // follows DefSelected.
                                                            bool useRevisionSelection = IS_ARTICLE_REVISION && revisionData != null && parentFields[0].MultiSelectedValues != null;
                                                            if (useRevisionSelection && parentFields[0].MultiSelectedValues.Contains(listItem.Value))
                                                            {
                                                                listItem.Selected = true;
                                                            }
                                                            checkBoxList.Items.Add(listItem);
                                                            if (!useRevisionSelection)
                                                            {
                                                                checkBoxList.Items[index].Selected = element.DefSelected;
                                                            }
                                                            index++;
                                                        }
                                                        if (isParent)
                                                        {
                                                            checkBoxList.AutoPostBack = true;
                                                            checkBoxList.SelectedIndexChanged += cblSelectedIndexChangedCF;
                                                            checkBoxList.Attributes.Add(changeAttribute, checkBoxListScriptStart + fieldId + scriptEnd);
                                                            HasParentCheckBoxList = true;
                                                        }
                                                        hasItems = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Non-child lists load every element with the article's
                                        // saved choices marked.
                                        List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValues(Article_EDITING.ArticleID, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode);
                                        if (elements.Any())
                                        {
                                            int index = 0;
                                            CustomFieldRevisionValue revisionValue = null;
                                            if (useRevisionValues)
                                            {
                                                revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                            }
                                            foreach (CFMultiElementInfo element in elements)
                                            {
                                                ListItem listItem = new ListItem();
                                                listItem.Text = itemTextStart + element.Text + itemTextEnd;
                                                listItem.Value = element.FieldElementID.ToString();
                                                listItem.Attributes.Add(itemAttribute, itemAttributeValue);
                                                // With a revision entry, only items whose value is
                                                // listed in MultiSelectValues are checked, and
                                                // DefSelected is ignored for every item.
                                                if (revisionValue != null && revisionValue.MultiSelectValues.Contains(listItem.Value))
                                                {
                                                    listItem.Selected = true;
                                                }
                                                checkBoxList.Items.Add(listItem);
                                                if (revisionValue == null)
                                                {
                                                    checkBoxList.Items[index].Selected = element.DefSelected;
                                                }
                                                index++;
                                            }
                                            if (isParent)
                                            {
                                                checkBoxList.AutoPostBack = true;
                                                checkBoxList.SelectedIndexChanged += cblSelectedIndexChangedCF;
                                                checkBoxList.Attributes.Add(changeAttribute, checkBoxListScriptStart + fieldId + scriptEnd);
                                                HasParentCheckBoxList = true;
                                            }
                                            hasItems = true;
                                        }
                                    }
                                }
                                else if (!isChild)
                                {
                                    // On a first request without saved values, non-child lists
                                    // load their elements with DefSelected marks. Children get no
                                    // items here and end up hidden.
                                    List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValues(IsArticleEditMode ? Article_EDITING.ArticleID : 0, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode);
                                    if (elements.Any())
                                    {
                                        int index = 0;
                                        foreach (CFMultiElementInfo element in elements)
                                        {
                                            ListItem listItem = new ListItem();
                                            listItem.Text = itemTextStart + element.Text + itemTextEnd;
                                            listItem.Value = element.FieldElementID.ToString();
                                            listItem.Attributes.Add(itemAttribute, itemAttributeValue);
                                            checkBoxList.Items.Add(listItem);
                                            checkBoxList.Items[index].Selected = element.DefSelected;
                                            index++;
                                        }
                                        if (isParent)
                                        {
                                            checkBoxList.AutoPostBack = true;
                                            checkBoxList.SelectedIndexChanged += cblSelectedIndexChangedCF;
                                            checkBoxList.Attributes.Add(changeAttribute, checkBoxListScriptStart + fieldId + scriptEnd);
                                            HasParentCheckBoxList = true;
                                        }
                                        hasItems = true;
                                    }
                                }
                            }
                            else if (isChild)
                            {
                                // The posted trigger data is filtered as in the drop-down case,
                                // but here the second part holds a list of parent element ids.
                                if (Request.Form[hfCFLastTriggerdByList.UniqueID] != null)
                                {
                                    string triggers = Request.Form[hfCFLastTriggerdByList.UniqueID].ToString();
                                    if (triggers.Contains(idPrefix + triggerSuffix))
                                    {
                                        string parentValues = "";
                                        string[] matches = Array.FindAll(triggers.Split(recordSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries), row.IsTriggerRecordOfField);
                                        if (matches.Length > 0)
                                        {
                                            string[] pair = matches[matches.Length - 1].Split(resource(4582).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                            if (pair.Length == 2)
                                            {
                                                // Only parts that parse as integers are kept. For
                                                // example, "40", "x" and "52" become "40" +
                                                // listSeparator + "52" + listSeparator, and "x" is
                                                // dropped.
                                                foreach (string value in pair[1].Split(listSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                                                {
                                                    int parsedValue;
                                                    if (int.TryParse(value, out parsedValue))
                                                    {
                                                        parentValues = parentValues + parsedValue.ToString() + listSeparator;
                                                    }
                                                }
                                            }
                                        }
                                        if (parentValues.Length > 0)
                                        {
                                            // Article id 0 means the items carry no saved marks,
                                            // so the posted selection is what checks them.
                                            List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValuesByParentElementIDs(0, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode, parentValues);
                                            if (elements.Any())
                                            {
                                                foreach (CFMultiElementInfo element in elements)
                                                {
                                                    ListItem listItem = new ListItem();
                                                    listItem.Text = itemTextStart + element.Text + itemTextEnd;
                                                    listItem.Value = element.FieldElementID.ToString();
                                                    listItem.Attributes.Add(itemAttribute, itemAttributeValue);
                                                    checkBoxList.Items.Add(listItem);
                                                }
                                                if (isParent)
                                                {
                                                    checkBoxList.AutoPostBack = true;
                                                    checkBoxList.SelectedIndexChanged += cblSelectedIndexChangedCF;
                                                    checkBoxList.Attributes.Add(changeAttribute, checkBoxListScriptStart + fieldId + scriptEnd);
                                                    HasParentCheckBoxList = true;
                                                }
                                                hasItems = true;
                                            }
                                        }
                                    }
                                }
                                // A child that is also a parent is wired for postback on every
                                // postback, whether or not it received items.
                                if (isParent)
                                {
                                    checkBoxList.AutoPostBack = true;
                                    checkBoxList.SelectedIndexChanged += cblSelectedIndexChangedCF;
                                    checkBoxList.Attributes.Add(changeAttribute, checkBoxListScriptStart + fieldId + scriptEnd);
                                    HasParentCheckBoxList = true;
                                }
                            }
                            else
                            {
                                // On postbacks, non-child lists are recreated with bare item text,
                                // without the wrapping markup or attribute, and with no
                                // preselection.
                                List<CFMultiElementInfo> elements = CustomFieldsDB.GetMultiControlsElementsLocEditArticlesWithValues(IsArticleEditMode ? Article_EDITING.ArticleID : 0, Convert.ToInt32(row.field[fieldIdColumn]), LanguageCode);
                                if (elements.Any())
                                {
                                    foreach (CFMultiElementInfo element in elements)
                                    {
                                        checkBoxList.Items.Add(new ListItem(element.Text, element.FieldElementID.ToString()));
                                    }
                                    if (isParent)
                                    {
                                        checkBoxList.AutoPostBack = true;
                                        checkBoxList.SelectedIndexChanged += cblSelectedIndexChangedCF;
                                        checkBoxList.Attributes.Add(changeAttribute, checkBoxListScriptStart + fieldId + scriptEnd);
                                        HasParentCheckBoxList = true;
                                    }
                                    hasItems = true;
                                }
                            }
                            // The list sits inside a generic element whose tag comes from the
                            // string table. Its ID joins the group id, the field id and ModuleId.
                            HtmlGenericControl listContainer = new HtmlGenericControl(resource(4750));
                            listContainer.ID = templateContext.templateGroupId + resource(1430) + fieldId + resource(1442) + ModuleId;
                            // A list without items is hidden through an inline display style and
                            // disabled, so an empty child list is neither shown nor posted.
                            if (!hasItems)
                            {
                                listContainer.Style[displayStyle] = hiddenStyle;
                                checkBoxList.Enabled = false;
                            }
                            listContainer.Controls.Add(checkBoxList);
                            valueCell.Controls.Add(listContainer);
                            break;
                        }
                    case CFControlType.FileUpload:
                        {
                            // The upload area and the file area get fixed suffixes on the field
                            // prefix, keeping their IDs stable across postbacks.
                            string uploadPanelId = idPrefix + resource(4760);
                            FileUpload fileUpload = new FileUpload();
                            fileUpload.ID = idPrefix + resource(2282);
                            item.BID = idPrefix + resource(2282);
                            string filePanelId = idPrefix + resource(4776);
                            Panel uploadPanel = new Panel();
                            uploadPanel.ID = uploadPanelId;
                            uploadPanel.Controls.Add(fileUpload);
                            HtmlInputButton uploadButton = new HtmlInputButton();
                            uploadButton.ID = idPrefix + resource(4800);
                            uploadButton.Value = resource(4816);
                            uploadPanel.Controls.Add(uploadButton);
                            // Each file field's prefix is appended to FileUploadIdPrefixes on
                            // every call.
                            FileUploadIdPrefixes.Add(idPrefix);
                            HtmlInputButton cancelButton = new HtmlInputButton();
                            cancelButton.ID = idPrefix + resource(2318);
                            cancelButton.Value = resource(4830);
                            uploadPanel.Controls.Add(cancelButton);
                            valueCell.Controls.Add(uploadPanel);
                            Panel filePanel = new Panel();
                            filePanel.ID = filePanelId;
                            // The upload panel starts hidden through an inline display style; only
                            // the file panel with its change button is visible at first.
                            uploadPanel.Style.Add(displayStyle, hiddenStyle);
                            bool hasFile = false;
                            CustomFieldRevisionValue revisionValue = null;
                            if (useRevisionValues)
                            {
                                revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                            }
                            // savedFile is looked up even when the saved list is empty; it is then
                            // null and used only inside the branch below that requires a match.
                            Field savedFile = savedValues.Where(row.IsValueOfField).FirstOrDefault();
                            // The stored file name is shown on a first request when a saved value
                            // matches, or when a revision snapshot has an entry for this field.
                            if (!IsPostBack && ((loadSavedValues && savedValues.Any(row.IsValueOfField)) || (IS_ARTICLE_REVISION && revisionValue != null)))
                            {
                                if (IS_ARTICLE_REVISION && revisionValue != null)
                                {
                                    // The revision entry's Value takes the place of the saved file
                                    // name.
                                    savedFile = new Field { Text = revisionValue.Value };
                                }
                                // hfUploadFieldState gains one entry per shown file. The first
                                // entry is preceded by recordSeparator. For fields 5 and then 9
                                // the value becomes recordSeparator + "5" + suffix + "9" + suffix,
                                // where suffix is a fixed string-table text.
                                if (string.IsNullOrEmpty(hfUploadFieldState.Value))
                                {
                                    hfUploadFieldState.Value = recordSeparator + fieldId + resource(2406);
                                }
                                else
                                {
                                    hfUploadFieldState.Value = hfUploadFieldState.Value + fieldId + resource(2406);
                                }
                                Panel savedFilePanel = new Panel();
                                savedFilePanel.ID = idPrefix + resource(2336);
                                savedFilePanel.Controls.Add(new LiteralControl(resource(2366) + savedFile.Text));
                                filePanel.Controls.Add(savedFilePanel);
                                hasFile = true;
                            }
                            else if (IsArticleEditMode)
                            {
                                string fileValue = string.Empty;
                                if (useRevisionValues)
                                {
                                    revisionValue = revisionValues.Where(row.IsValueOfField).FirstOrDefault();
                                    if (revisionValue != null)
                                    {
                                        fileValue = revisionValue.Value ?? string.Empty;
                                    }
                                }
                                else
                                {
                                    fileValue = CustomFieldsDB.GetCustomFieldTextValue(Convert.ToInt32(row.field[fieldIdColumn]), Article_EDITING.ArticleID);
                                }
                                if (!string.IsNullOrEmpty(fileValue))
                                {
                                    Panel savedFilePanel = new Panel();
                                    savedFilePanel.ID = idPrefix + resource(2336);
                                    savedFilePanel.Controls.Add(new LiteralControl(resource(2366) + fileValue));
                                    filePanel.Controls.Add(savedFilePanel);
                                    hasFile = true;
                                }
                            }
                            // Without a file, an empty panel with the same ID is still added, so
                            // that ID exists in the page either way.
                            if (!hasFile)
                            {
                                Panel emptyFilePanel = new Panel();
                                emptyFilePanel.ID = idPrefix + resource(2336);
                                filePanel.Controls.Add(emptyFilePanel);
                            }
                            HtmlInputButton changeButton = new HtmlInputButton();
                            changeButton.ID = idPrefix + resource(4846);
                            changeButton.Value = resource(4864);
                            filePanel.Controls.Add(changeButton);
                            // The field id and its ID prefix are recorded in FileUploadFields for
                            // every file field on every call.
                            ArticleLinkItem linkItem = new ArticleLinkItem();
                            linkItem.CustomFieldId = fieldId;
                            linkItem.IdWithoutIndex = idPrefix;
                            FileUploadFields.Add(linkItem);
                            valueCell.Controls.Add(filePanel);
                            break;
                        }
                }

                // The item is added for every field, including control types that set no BID.
                CustomFieldItems.Add(item);
                tableRow.Cells.Add(valueCell);
                table.Rows.Add(tableRow);
            }

            Panel tablePanel = new Panel();
            // The outer panel's ID joins the group id and ModuleId, so each group's table gets its
            // own container within the module.
            tablePanel.ID = templateContext.templateGroupId + idSeparator + ModuleId;
            // A hidden table is not rendered but stays in the control tree. Its controls therefore
            // still keep their state across postbacks.
            tablePanel.Visible = !hidden;
            tablePanel.Controls.Add(table);
            phCustomFields.Controls.Add(tablePanel);
        }
    }
}
