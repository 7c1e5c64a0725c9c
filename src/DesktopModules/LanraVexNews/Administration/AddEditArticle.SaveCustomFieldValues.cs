/*
 * Saves what an editor entered in an article form's custom-field controls, either directly into
 * the custom-field tables or as one JSON revision snapshot. Each row of the first table in the
 * field data set names a custom field and its control type. The matching control is found in
 * phCustomFields by an id built from the template group id, the field id and a per-type suffix.
 * Its value is then read, normalized, and either written through CustomFieldsDB or added to a
 * CustomFieldsRevisionData list. A non-zero revisionHistoryEntryId puts every field into revision
 * mode, and the list is serialized once after the loop; with zero, each field is written as it is
 * reached. File uploads also write to disk, the hfUploadFieldState hidden value and the upload
 * panel controls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using EvriRen.Modules.LanraVexNews.CustomFields;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;
using EvriRen.Modules.LanraVexnews;
using EvriRen.Modules.LanraVexnews.Library;
using System.IO;
using System.Web.UI.HtmlControls;
using DotNetNuke.Entities.Users;
using DotNetNuke.UI.WebControls;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Tabs;
using Facebook;
using TweetSharp;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        #region [ Custom Fields Related Methods ]

        /// <summary>
        /// Handles field rows in table order and switches on each row's control type. A non-zero
        /// revisionHistoryEntryId means collect, not write. revisionDataRestored is read only by
        /// the upload case, where true skips that field entirely.
        /// </summary>
        private void SaveCustomFieldValues(DataSet cfDataSet, int articleId, int templateGroupId, int revisionHistoryEntryId,
             bool revisionDataRestored)
        {
            CustomFieldsRevisionData customFieldsRevisionData;
            // Every control id below is this group id, an underscore, the field id and a suffix.
            // For example, group 3 and field 17 give "3_17ctlTextBox" for the text-based types.
            int _TemplateGroupID = templateGroupId;

            // With no controls in the placeholder there is nothing to read. Returning here also
            // skips the final revision update, so no snapshot is written.
            if (phCustomFields.Controls.Count < 1)
                return;

            // The table count is checked before the row count because Tables[0] would throw on an
            // empty table collection.
            if (cfDataSet.Tables.Count == 0)
                return;
            // An article id below 1 leaves no row to attach values to, so nothing is saved.
            if (cfDataSet.Tables[0].Rows.Count == 0 || articleId < 1)
                return;

            // The snapshot is created in both modes but is serialized only when
            // revisionHistoryEntryId is non-zero.
            customFieldsRevisionData = new CustomFieldsRevisionData();
            customFieldsRevisionData.CustomFieldRevisionValueList = new List<CustomFieldRevisionValue>();
            customFieldsRevisionData.GroupId = _TemplateGroupID;

            // A case without its own try block that throws ends the method. In live mode, fields
            // handled earlier stay written, later ones are untouched, and no snapshot is stored.
            foreach (DataRow cf in cfDataSet.Tables[0].Rows)
            {
                // The control-type column is converted to int and cast to the enum. A value with
                // no matching case falls through the switch, and the field is ignored.
                CFControlType controlType = (CFControlType)Convert.ToInt32(cf[CFDATA_ControlTypeId]);

                switch (controlType)
                {
                    // Plain text, color and phone fields share one text box and store its text
                    // untrimmed. An empty box is stored as an empty string, not deleted.
                    case CFControlType.TextBox:
                    case CFControlType.ColorPicker:
                    case CFControlType.PhoneNumber:
                        // The cast throws InvalidCastException if a control of another type holds
                        // this id. There is no try block here, so that ends the method. If no
                        // control has the id, nothing is saved for the field.
                        var txtControl = (TextBox)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                        "ctlTextBox");
                        if (txtControl != null)
                        {
                            if (revisionHistoryEntryId != 0)
                            {
                                var _cfrevval = new CustomFieldRevisionValue
                                {
                                    CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                    Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                         "ctlTextBox",
                                    Value = txtControl.Text
                                };

                                customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                            }
                            else
                                CustomFieldsDB.InsertUpdateCustomFieldText(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId,
                                    txtControl.Text);
                        }

                        break;

                    case CFControlType.Editor:
                        var eControl =
                            (DNNRichTextEditControl)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                                               "ctlEditor");

                        if (eControl != null)
                        {
                            // contents starts empty, so a null editor value is stored as an empty
                            // string. Otherwise the object value is converted with ToString and
                            // trimmed.
                            var contents = string.Empty;
                            if (eControl.Value != null)
                            {
                                contents = eControl.Value.ToString().Trim();
                            }

                            // The revision entry repeats the same null check and trim rather than
                            // reusing contents; both give the same string.
                            if (revisionHistoryEntryId != 0)
                            {
                                var _cfrevval = new CustomFieldRevisionValue
                                {
                                    CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                    Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() + "ctlEditor",
                                    Value = eControl.Value == null ? string.Empty : eControl.Value.ToString().Trim()
                                };

                                customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                            }
                            else
                            {
                                CustomFieldsDB.InsertUpdateCustomFieldRText(
                                    Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId, contents);

                                // Gallery thumbnails are generated only on a live save with
                                // non-empty content, and only after the rich text has been stored
                                // for the article.
                                if (!string.IsNullOrEmpty(contents))
                                {
                                    NewsGalleryData.CreateImageThumbsForGalleryToken(PortalSettings, GetModuleSettings(), contents, articleId);
                                }
                            }
                        }
                        break;

                    case CFControlType.IntegerValue:
                        // The integer, decimal and currency cases each run inside a try block. A
                        // failed cast of the found control, or a failing database call, is logged
                        // with a field-type prefix, and the loop moves on to the next field.
                        try
                        {
                            var iControl =
                                (TextBox)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                                    "ctlTextBox");

                            if (iControl != null)
                            {
                                // In live mode a blank box deletes the stored value. In revision
                                // mode a blank box adds no entry at all, so the snapshot lacks
                                // this field.
                                if (iControl.Text.Trim().Length == 0)
                                {
                                    if (revisionHistoryEntryId == 0)
                                        CustomFieldsDB.DeleteCustomFieldArticleValue(
                                            Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                            articleId);
                                }
                                else
                                {
                                    int integerValue;
                                    // Text that does not parse as int, such as "12.5" or "abc",
                                    // writes nothing and adds no entry, so any earlier stored
                                    // value stays. Parsed values are stored normalized: "007"
                                    // becomes 7, with revision string "7".
                                    if (int.TryParse(iControl.Text.Trim(), out integerValue))
                                    {
                                        if (revisionHistoryEntryId != 0)
                                        {
                                            var _cfrevval = new CustomFieldRevisionValue
                                            {
                                                CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                                Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                     "ctlTextBox",
                                                Value = integerValue.ToString()
                                            };

                                            customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                                        }
                                        else
                                            CustomFieldsDB.InsertUpdateCustomFieldInt(
                                                Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                                articleId, integerValue);
                                    }
                                }
                            }
                        }
                        catch (Exception ee)
                        {
                            LogError(ee, "ctlIntField: ");
                        }

                        break;

                    case CFControlType.DecimalValue:
                        try
                        {
                            TextBox DControl =
                                (TextBox)
                                    phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                               "ctlTextBox");

                            if (DControl != null)
                            {
                                if (DControl.Text.Trim().Length == 0)
                                {
                                    if (revisionHistoryEntryId == 0)
                                        CustomFieldsDB.DeleteCustomFieldArticleValue(
                                            Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                            articleId);
                                }
                                else
                                {
                                    decimal decimalValue;
                                    // NumberStyles.Any with the current culture accepts group
                                    // separators, currency symbols, parentheses and exponents.
                                    // Under en-US, "$1,234.50" parses to 1234.50. The same text
                                    // may parse differently, or fail, under a culture that uses a
                                    // comma as the decimal separator.
                                    if (Decimal.TryParse(DControl.Text.Trim(), NumberStyles.Any,
                                        CultureInfo.CurrentCulture,
                                        out decimalValue))
                                    {
                                        if (revisionHistoryEntryId != 0)
                                        {
                                            // Decimal revisions fill DecimalValue and leave Value
                                            // unset, unlike the text and integer cases.
                                            var _cfrevval = new CustomFieldRevisionValue
                                            {
                                                CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                                Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                     "ctlTextBox",
                                                DecimalValue = decimalValue,
                                            };

                                            customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                                        }
                                        else
                                            CustomFieldsDB.InsertUpdateCustomFieldDecimal(
                                                Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                                articleId, decimalValue);
                                    }
                                }
                            }
                        }
                        catch (Exception ee)
                        {
                            LogError(ee, "ctlDecimalField: ");
                        }
                        break;

                    // Currency follows the decimal case step for step: the same parsing, the same
                    // DecimalValue revision field and the same decimal insert. Only the log prefix
                    // differs.
                    case CFControlType.CurrencyValue:
                        try
                        {
                            TextBox cControl =
                                (TextBox)
                                    phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                               "ctlTextBox");

                            if (cControl != null)
                            {
                                if (cControl.Text.Trim().Length == 0)
                                {
                                    if (revisionHistoryEntryId == 0)
                                        CustomFieldsDB.DeleteCustomFieldArticleValue(
                                            Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                            articleId);
                                }
                                else
                                {
                                    decimal currencyValue;
                                    if (Decimal.TryParse(cControl.Text.Trim(), NumberStyles.Any,
                                        CultureInfo.CurrentCulture,
                                        out currencyValue))
                                    {
                                        if (revisionHistoryEntryId != 0)
                                        {
                                            var _cfrevval = new CustomFieldRevisionValue
                                            {
                                                CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                                Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                     "ctlTextBox",
                                                DecimalValue = currencyValue,
                                            };

                                            customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                                        }
                                        else
                                            CustomFieldsDB.InsertUpdateCustomFieldDecimal(
                                                Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                                articleId, currencyValue);
                                    }
                                }
                            }
                        }
                        catch (Exception ee)
                        {
                            LogError(ee, "ctlCurrencyField: ");
                        }
                        break;

                    case CFControlType.Email:
                        var emailControl = (TextBox)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                                               "ctlTextBox");
                        if (emailControl != null)
                        {
                            // The trimmed text is written back into the control, so the form shows
                            // the trimmed value in this response.
                            emailControl.Text = emailControl.Text.Trim();

                            // An optional field left blank stores an empty string in live mode and
                            // is left out of a revision. A required field that is blank falls
                            // through to the later branches and saves or records its empty text.
                            if (!Convert.ToBoolean(cf["RequiredField"]) && string.IsNullOrEmpty(emailControl.Text))
                            {
                                if (revisionHistoryEntryId == 0)
                                    CustomFieldsDB.InsertUpdateCustomFieldText(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId,
                                        string.Empty);
                            }
                            else if (revisionHistoryEntryId != 0)
                            {
                                var _cfrevval = new CustomFieldRevisionValue
                                {
                                    CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                    Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                         "ctlTextBox",
                                    Value = emailControl.Text
                                };

                                customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                            }
                            else
                                CustomFieldsDB.InsertUpdateCustomFieldText(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId,
                                    emailControl.Text);
                        }
                        break;

                    case CFControlType.WebsiteUrl:
                        var urlControl = (TextBox)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                                             "ctlTextBox");
                        if (urlControl != null)
                        {
                            urlControl.Text = urlControl.Text.Trim();

                            // The optional-and-blank rule matches the email case. A required blank
                            // field goes on to the prefixing below.
                            if (!Convert.ToBoolean(cf["RequiredField"]) && string.IsNullOrEmpty(urlControl.Text))
                            {
                                if (revisionHistoryEntryId == 0)
                                    CustomFieldsDB.InsertUpdateCustomFieldText(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId,
                                        string.Empty);
                            }
                            else
                            {
                                string link;
                                if (urlControl.Text.Contains("://"))
                                    link = urlControl.Text;
                                else
                                    link = "http://" + urlControl.Text;

                                if (revisionHistoryEntryId != 0)
                                {
                                    var _cfrevval = new CustomFieldRevisionValue
                                    {
                                        CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                        Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                             "ctlTextBox",
                                        Value = link
                                    };

                                    customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                                }
                                else
                                    CustomFieldsDB.InsertUpdateCustomFieldText(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId,
                                        link);
                            }
                        }
                        break;

                    case CFControlType.DateChoose:
                        var dControl = (TextBox)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                                           "ctlDateTextBox");

                        if (dControl != null)
                        {
                            dControl.Text = dControl.Text.Trim();

                            // An optional blank date passes a null DateTime? to the
                            // insert-update-delete call in live mode. In revision mode it adds no
                            // entry.
                            if (!Convert.ToBoolean(cf["RequiredField"]) && string.IsNullOrEmpty(dControl.Text))
                            {
                                if (revisionHistoryEntryId == 0)
                                    CustomFieldsDB.InsertUpdateDeleteCustomFieldDateTime(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId,
                                        default(DateTime?));
                            }
                            else
                            {
                                // Convert.ToDateTime parses with the current culture. Text that is
                                // not a date throws here, and because this case has no try block,
                                // the exception leaves the method. Only the year, month and day
                                // are kept below.
                                var date = Convert.ToDateTime(dControl.Text);
                                // The time defaults to 00:01 whenever no usable time is supplied.
                                int hours = 00;
                                int minutes = 01;

                                // Item settings are XML. The time box is read only when the root
                                // has a ShowTimeSelectors element whose text converts to true, so
                                // a missing element or "false" keeps the default time.
                                if (!string.IsNullOrEmpty(cf[CFDATA_TemplateFieldItemSettings].ToString()))
                                {
                                    var configs = XDocument.Parse(cf[CFDATA_TemplateFieldItemSettings].ToString());
                                    if (configs.Root.Element("ShowTimeSelectors") != null &&
                                        Convert.ToBoolean(configs.Root.Element("ShowTimeSelectors").Value))
                                    {
                                        // The time box id ends in "_Time" rather than a ctl
                                        // suffix.
                                        TextBox tcontrol = (TextBox)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                                                               "_Time");
                                        if (tcontrol != null)
                                        {
                                            if (tcontrol.Text.Contains(":"))
                                            {
                                                // Only text that splits into exactly two parts is
                                                // used. "14:30" gives 14 and 30, while "1430",
                                                // "14:30:00" or an empty box keep 00:01.
                                                var time = tcontrol.Text.Split(':');
                                                if (time.Length == 2)
                                                {
                                                    // A failed TryParse sets its out variable to 0, so
                                                    // both parts are reset here to restore the default;
                                                    // "14:xx" gives 00:01, not 14:00. Parsed values are
                                                    // not range-checked, so "25:00" reaches the DateTime
                                                    // constructor below and throws.
                                                    if (!int.TryParse(time[0], out hours)
                                                        || !int.TryParse(time[1], out minutes)
                                                       )
                                                    {
                                                        hours = 00;
                                                        minutes = 01;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // On both paths the local date and time are converted to UTC,
                                // using the portal settings and the page's TimeZoneOffsetMinutes,
                                // before being stored. Seconds are always 0.
                                if (revisionHistoryEntryId != 0)
                                {
                                    var _cfrevval = new CustomFieldRevisionValue
                                    {
                                        CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                        Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                             "ctlDateTextBox",
                                        DateTimeValue =
                                            DateTimeHelper.ConvertDateTimeToUTC(
                                                new DateTime(date.Year, date.Month, date.Day, hours, minutes, 0),
                                                PortalSettings, TimeZoneOffsetMinutes)
                                    };

                                    customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                                }
                                else
                                    CustomFieldsDB.InsertUpdateDeleteCustomFieldDateTime(
                                        Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                        articleId,
                                        DateTimeHelper.ConvertDateTimeToUTC(new DateTime(date.Year, date.Month, date.Day, hours, minutes, 0),
                                            PortalSettings, TimeZoneOffsetMinutes));
                            }
                        }
                        break;

                    // A check box stores its Checked state. In a revision this becomes the string
                    // "True" or "False".
                    case CFControlType.CheckBox:
                        var cbControl = (CheckBox)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                                             "ctlCheckBox");
                        if (cbControl != null)
                        {
                            if (revisionHistoryEntryId != 0)
                            {
                                var _cfrevval = new CustomFieldRevisionValue
                                {
                                    CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                    Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                         "ctlCheckBox",
                                    Value = cbControl.Checked.ToString()
                                };

                                customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                            }
                            else
                                CustomFieldsDB.InsertUpdateCustomFieldBit(Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                    articleId,
                                    cbControl.Checked);
                        }
                        break;

                    // In live mode the field's stored selections are cleaned before the control is
                    // even looked up. A missing control, an empty selection or a non-numeric
                    // selection therefore leaves the field with nothing stored, not the old
                    // choice.
                    case CFControlType.DropDownList:
                        if (revisionHistoryEntryId == 0)
                            CustomFieldsDB.CleanCustomFieldMultivaluesByArticle(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId);

                        var ddlControl =
                            (DropDownList)
                                phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                           "_ddl");
                        int dropDownValue;
                        // The selected value must be an integer id, and it is saved as the field's
                        // single selection.
                        if (ddlControl != null && !String.IsNullOrEmpty(ddlControl.SelectedValue) &&
                            int.TryParse(ddlControl.SelectedValue, out dropDownValue))
                        {
                            if (revisionHistoryEntryId != 0)
                            {
                                var _cfrevval = new CustomFieldRevisionValue
                                {
                                    CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                    Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                         "_ddl",
                                    Value = dropDownValue.ToString()
                                };
                                // Revision entries also carry the field's element list from
                                // GetMultiControlsElementsLoc, alongside the selected id.
                                _cfrevval.CFMultiElementInfoList = CustomFieldsDB.GetMultiControlsElementsLoc(_cfrevval.CustomFieldId, "");
                                customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                            }
                            else
                                CustomFieldsDB.UpdateCustomFieldDdlSelectedVal(dropDownValue,
                                    Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId);
                        }

                        break;

                    case CFControlType.RadioButton:
                        var rblControl =
                            (RadioButtonList)
                                phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                           "ctlRblist");
                        // Radio lists follow the drop-down rules: clean first in live mode, then
                        // store one integer selection. Only the control suffix differs.
                        if (revisionHistoryEntryId == 0)
                            CustomFieldsDB.CleanCustomFieldMultivaluesByArticle(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId);

                        int radioValue;
                        if (rblControl != null && !String.IsNullOrEmpty(rblControl.SelectedValue) &&
                            int.TryParse(rblControl.SelectedValue, out radioValue))
                        {
                            if (revisionHistoryEntryId != 0)
                            {
                                var _cfrevval = new CustomFieldRevisionValue
                                {
                                    CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                    Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                         "ctlRblist",
                                    Value = radioValue.ToString()
                                };
                                _cfrevval.CFMultiElementInfoList = CustomFieldsDB.GetMultiControlsElementsLoc(_cfrevval.CustomFieldId, "");
                                customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                            }
                            else
                                CustomFieldsDB.UpdateCustomFieldDdlSelectedVal(radioValue,
                                    Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId);
                        }

                        break;

                    case CFControlType.CheckBoxList:
                        var cblControl =
                            (CheckBoxList)
                                phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                           "_cbl");

                        // In live mode the field's stored selections are cleaned first, and the
                        // loop then inserts one row for each checked item that has an integer
                        // value.
                        if (revisionHistoryEntryId == 0)
                            CustomFieldsDB.CleanCustomFieldMultivaluesByArticle(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId);

                        if (cblControl != null)
                        {
                            // The entry is built and appended in both modes. In live mode it is
                            // never stored, because the snapshot is serialized only for a non-zero
                            // revision id. In revision mode it is added even when nothing is
                            // checked, with an empty MultiSelectValues list.
                            var _cfrevval = new CustomFieldRevisionValue
                            {
                                CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                     "_cbl"
                            };
                            // The element list is fetched in live mode too, where the entry is
                            // then discarded.
                            _cfrevval.CFMultiElementInfoList = CustomFieldsDB.GetMultiControlsElementsLoc(_cfrevval.CustomFieldId, "");

                            _cfrevval.MultiSelectValues = new List<string>();
                            foreach (ListItem cbox in cblControl.Items)
                            {
                                int checkedValue;
                                // Checked items whose value is not an integer are skipped.
                                if (cbox.Selected && int.TryParse(cbox.Value, out checkedValue))
                                {
                                    if (revisionHistoryEntryId != 0)
                                    {
                                        _cfrevval.MultiSelectValues.Add(checkedValue.ToString());
                                    }
                                    else
                                        CustomFieldsDB.InsertCustomFieldDdlSelectedVal(checkedValue,
                                            Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId);

                                }
                            }

                            customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                        }
                        break;


                    case CFControlType.CustomUserControlFileUpload:
                        {
                            // url is the portal-relative folder for this article's files: home
                            // directory, data folder name, article id, files folder name.
                            // Server.MapPath turns it into a disk path below.
                            string url = PortalSettings.HomeDirectory + Utils.DataFolderName + articleId + Utils.FilesFolderName;
                            // When revision data has just been restored, the upload field is
                            // skipped completely, so neither files nor stored names change.
                            if (!revisionDataRestored)
                            {
                                string selectedExistupload = String.Empty;
                                // Entries in hfUploadFieldState start with
                                // NameIndicatorExistingUploadField, the field id and a colon. The
                                // text after this field's prefix is its existing-upload choice.
                                if (hfUploadFieldState.Value.Contains(Utils.NameIndicatorExistingUploadField + cf[CFDATA_CustomFieldID].ToString() + ":"))
                                {
                                    // The slice starts the field id's length plus two characters
                                    // after the match. It is then cut at the next marker, if one
                                    // follows, so only this field's choice remains.
                                    selectedExistupload = hfUploadFieldState.Value.Substring(hfUploadFieldState.Value.IndexOf(Utils.NameIndicatorExistingUploadField + cf[CFDATA_CustomFieldID].ToString() + ":") + 2 + cf[CFDATA_CustomFieldID].ToString().Length);
                                    if (selectedExistupload.Contains(Utils.NameIndicatorExistingUploadField))
                                    {
                                        selectedExistupload = selectedExistupload.Substring(0, selectedExistupload.IndexOf(Utils.NameIndicatorExistingUploadField));
                                    }
                                }
                                var xupload = (FileUpload)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() + "ctlUpload");

                                // There are three outcomes. A missing control, or no new file
                                // without the NoFileChooseOption choice, clears the field. The
                                // NoFileChooseOption choice copies the saved revision entry, even
                                // when a file was posted. Otherwise the control holds a new file,
                                // which is saved; the first test has already taken every other
                                // no-file case.
                                if (xupload == null || (!xupload.HasFile && selectedExistupload != Utils.NoFileChooseOption))
                                {
                                    if (revisionHistoryEntryId == 0)
                                    {
                                        // The stored name is read first because writing the empty
                                        // string below loses it. With that name, the previous file
                                        // is deleted from disk in live mode.
                                        string fileName = CustomFieldsDB.GetCustomFieldTextValue(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId);

                                        if (!string.IsNullOrEmpty(fileName))
                                            FileHelper.DeleteFile(Server.MapPath(url + fileName));

                                        CustomFieldsDB.InsertUpdateCustomFieldText(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId, string.Empty);

                                        var changeButton =
                                            (HtmlInputButton)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() + Utils.AttachIndicatorExisting);

                                        if (changeButton != null)
                                        {
                                            // The change button for the existing file is hidden
                                            // once the stored name has been blanked.
                                            changeButton.Style["display"] = "none";
                                        }
                                    }
                                }
                                else if (selectedExistupload == Utils.NoFileChooseOption)
                                {
                                    // This branch reads the page's RevisionHistoryEntryID
                                    // property, not the revisionHistoryEntryId parameter. It
                                    // copies nothing unless IS_ARTICLE_REVISION is set and the
                                    // saved snapshot has entries.
                                    var customFieldsRevisionJson = ArticleRevisionsController.SelectCustomFieldsRevisions(RevisionHistoryEntryID);
                                    CustomFieldsRevisionData savedRevisionData = null;
                                    if (!string.IsNullOrEmpty(customFieldsRevisionJson))
                                    {
                                        savedRevisionData = JsonHelper.Deserialize<CustomFieldsRevisionData>(customFieldsRevisionJson);
                                        if (IS_ARTICLE_REVISION && savedRevisionData != null && savedRevisionData.CustomFieldRevisionValueList != null && savedRevisionData.CustomFieldRevisionValueList.Count > 0)
                                        {
                                            // The first saved entry for this field id is carried
                                            // over unchanged, so the new snapshot keeps the
                                            // earlier file name. The live stored value is not
                                            // touched on this branch.
                                            CustomFieldRevisionValue _cfrevval = savedRevisionData.CustomFieldRevisionValueList
                                              .Where(x => x.CustomFieldId == Convert.ToInt32(cf[CFDATA_CustomFieldID]))
                                              .FirstOrDefault();
                                            if (_cfrevval != null)
                                                customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                                        }
                                    }
                                }
                                else
                                {
                                    var fileExt = System.IO.Path.GetExtension(xupload.FileName);
                                    // A disallowed extension leaves the switch through break, so
                                    // this field is skipped. No file is saved, the stored name and
                                    // the panel stay as they were, and the loop goes on to the
                                    // next row.
                                    if (!DotNetNuke.Entities.Host.Host.AllowedExtensionWhitelist.IsAllowedExtension(fileExt))
                                        break;
                                    var fileName = System.IO.Path.GetFileNameWithoutExtension(xupload.FileName);
                                    // The base name is URL-decoded before invalid file name
                                    // characters are removed, so "my%20file" becomes "my file"
                                    // first.
                                    fileName = StringHelpers.RemoveInvalidFileNameCharacters(HttpUtility.UrlDecode(fileName));

                                    // The article's folder is created the first time a file is
                                    // saved into it.
                                    if (!Directory.Exists(Server.MapPath(url)))
                                    {
                                        Directory.CreateDirectory(Server.MapPath(url));
                                    }

                                    // The returned value is used as the full file name, extension
                                    // included, both for SaveAs and for the stored text.
                                    fileName = StringHelpers.GetAvailableFileName(Server.MapPath(url), fileName, fileExt);

                                    // The file is written to disk in both modes, before the
                                    // revision-or-live choice.
                                    xupload.SaveAs(Server.MapPath(url + fileName));
                                    if (revisionHistoryEntryId != 0)
                                    {
                                        var _cfrevval = new CustomFieldRevisionValue
                                        {
                                            CustomFieldId = Convert.ToInt32(cf[CFDATA_CustomFieldID]),
                                            Id = _TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() +
                                                 "ctlUpload",
                                            Value = fileName
                                        };

                                        customFieldsRevisionData.CustomFieldRevisionValueList.Add(_cfrevval);
                                    }
                                    else
                                        CustomFieldsDB.InsertUpdateCustomFieldText(Convert.ToInt32(cf[CFDATA_CustomFieldID]), articleId,
                                            fileName);

                                    // The file name panel, if present, is emptied and then shows
                                    // the prefix followed by the new name, so this response
                                    // reflects the saved file.
                                    var fileNamePanel = (Panel)phCustomFields.FindControl(_TemplateGroupID + "_" + cf[CFDATA_CustomFieldID].ToString() + Utils.AttachIndicatorExisting + "c");
                                    if (fileNamePanel != null)
                                    {
                                        fileNamePanel.Controls.Clear();
                                        fileNamePanel.Controls.Add(new LiteralControl(Utils.FileNameTxtPrefix + fileName));
                                    }

                                    // hfUploadFieldState gains an entry for this field only if it
                                    // has none yet. The entry is appended when other entries
                                    // exist; otherwise it replaces the whole value. A later pass
                                    // through the prefix search above then finds this field.
                                    if (xupload != null && xupload.HasFile && !hfUploadFieldState.Value.Contains(Utils.NameIndicatorExistingUploadField + cf[CFDATA_CustomFieldID].ToString() + ":"))
                                    {
                                        if (hfUploadFieldState.Value.Contains(Utils.NameIndicatorExistingUploadField))
                                        {
                                            hfUploadFieldState.Value += cf[CFDATA_CustomFieldID].ToString() + NewFileIndicator;
                                        }
                                        else
                                            hfUploadFieldState.Value = Utils.NameIndicatorExistingUploadField + cf[CFDATA_CustomFieldID].ToString() + NewFileIndicator;
                                    }
                                }
                            }
                        }
                        break;

                    // These types store nothing in this method; their rows pass through without
                    // any control being read.
                    case CFControlType.Service:
                    case CFControlType.Catagory:
                    case CFControlType.CategoryList:
                    case CFControlType.CheckBoxYesNo:
                    case CFControlType.CalculatedColumn:
                    case CFControlType.MergedValues:
                    case CFControlType.URLPicker:
                    case CFControlType.Rating:
                    case CFControlType.CopyPasteData:
                        break;
                }
            }

            //save the data as revision
            if (revisionHistoryEntryId != 0)
            {
                // The snapshot is serialized once per call and handed to
                // UpdateArticleCustomFieldsRevisions. In revision mode this is the only write to
                // the custom-field data made by the method, although uploaded files are still
                // saved to disk.
                ArticleRevisionsController.UpdateArticleCustomFieldsRevisions(revisionHistoryEntryId,
                    JsonHelper.Serialize(customFieldsRevisionData));
            }
        }

        #endregion
    }
}
