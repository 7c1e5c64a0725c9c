/*
 * Turns every field row of a template group's definition into a verdict of missing, invalid or
 * fine, reading the posted value from the matching control in the customFields placeholder. The
 * constructor does all the work. It may stop early and leave the form valid. Otherwise it finds
 * each control by an id built from the group id, the field id and a suffix for each control type,
 * checks it, and collects at most one message per field. Afterwards IsValid and Info hold the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Portals;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    // checks on the server the values posted in the custom fields of the article's template group
    public class Validate
    {
        /// <summary>
        /// Stays true unless at least one field produced a message; it is set only in the
        /// constructor.
        /// </summary>
        public bool IsValid { get; private set; }
        /// <summary>
        /// Empty when valid; otherwise one message per failing field, in the order of the field
        /// rows.
        /// </summary>
        public string Info { get; private set; }

        public Validate(PortalSettings portalSettings, PermissionsController.Permissions permissions, SettingsController.NewsModuleSettings settings, PlaceHolder customFields,
            DataSet fields, bool showCustomFields, string uploadFieldState, int templateGroupId, int? timeZoneOffsetMinutes, string invalidValueMessage)
        {
            // These defaults mean each early return below leaves the form counted as valid.
            IsValid = true;
            Info = string.Empty;
            if (!permissions.CustomFields || templateGroupId == 0 || fields == null || fields.Tables.Count == 0)
            {
                return;
            }
            // With the fields hidden, only CFUserSelectionType 2 still checks them; any other
            // value lets hidden fields pass.
            if (!showCustomFields && settings.CFUserSelectionType != 2)
            {
                return;
            }

            List<string> messages = new List<string>();
            foreach (DataRow field in fields.Tables[0].Rows)
            {
                // For group 3 and field 17 this gives "3_17", so the text box is "3_17ctlTextBox"
                // and the dropdown "3_17_ddl".
                string id = templateGroupId + "_" + field["CustomFieldID"];
                bool required = Convert.ToBoolean(field["RequiredField"]);
                // A missing required value uses the field's own Validation_ErrorMessage; when that
                // is empty, the shared invalid message is used.
                string requiredMessage = string.IsNullOrEmpty(field["Validation_ErrorMessage"].ToString()) ? invalidValueMessage : field["Validation_ErrorMessage"].ToString();
                bool missing = false;
                bool invalid = false;

                switch ((CFControlType)Convert.ToInt32(field["ControlTypeID"]))
                {
                    case CFControlType.TextBox:
                    case CFControlType.Email:
                    case CFControlType.Url:
                    case CFControlType.Integer:
                    case CFControlType.Decimal:
                    case CFControlType.Currency:
                        {
                            TextBox textBox = customFields.FindControl(id + "ctlTextBox") as TextBox;
                            if (textBox == null)
                            {
                                // A field whose control is not in the placeholder is skipped and
                                // counts as neither missing nor invalid.
                                break;
                            }
                            // Trimming makes a box of spaces empty: missing when required, and
                            // never format-checked.
                            string text = textBox.Text.Trim();
                            missing = required && text.Length == 0;
                            if (text.Length > 0)
                            {
                                int integer;
                                decimal number;
                                // A plain TextBox gets no format check. Integer uses int.TryParse,
                                // so "12.5" or a value past the Int32 range is invalid.
                                switch ((CFControlType)Convert.ToInt32(field["ControlTypeID"]))
                                {
                                    case CFControlType.Email:
                                        invalid = !Regex.IsMatch(text, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
                                        break;
                                    case CFControlType.Url:
                                        invalid = !Regex.IsMatch(text, @"^(https?://)?([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?$");
                                        break;
                                    case CFControlType.Integer:
                                        invalid = !int.TryParse(text, out integer);
                                        break;
                                    case CFControlType.Decimal:
                                    case CFControlType.Currency:
                                        // Any number style in the current culture is accepted,
                                        // e.g. "1,234.50" under en-US.
                                        invalid = !decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out number);
                                        break;
                                }
                            }
                            break;
                        }
                    case CFControlType.RichText:
                        {
                            DotNetNuke.UI.WebControls.DNNRichTextEditControl editor = customFields.FindControl(id + "ctlEditor") as DotNetNuke.UI.WebControls.DNNRichTextEditControl;
                            // The editor counts as empty when its value is null or only
                            // whitespace.
                            missing = editor != null && required && (editor.Value == null || editor.Value.ToString().Trim().Length == 0);
                            break;
                        }
                    case CFControlType.Date:
                        {
                            TextBox dateBox = customFields.FindControl(id + "ctlDateTextBox") as TextBox;
                            if (dateBox == null)
                            {
                                break;
                            }
                            DateTime date;
                            missing = required && dateBox.Text.Trim().Length == 0;
                            // An unparsable date is invalid even when the field is not required.
                            invalid = dateBox.Text.Trim().Length > 0 && !DateTime.TryParse(dateBox.Text.Trim(), out date);
                            break;
                        }
                    case CFControlType.DropDownList:
                        {
                            DropDownList dropDown = customFields.FindControl(id + "_ddl") as DropDownList;
                            // A disabled dropdown is never missing; a selected value of "0" or
                            // none counts as no choice.
                            missing = dropDown != null && required && dropDown.Enabled && (string.IsNullOrEmpty(dropDown.SelectedValue) || dropDown.SelectedValue == "0");
                            break;
                        }
                    case CFControlType.RadioButtonList:
                        {
                            RadioButtonList radioList = customFields.FindControl(id + "ctlRblist") as RadioButtonList;
                            missing = radioList != null && required && radioList.SelectedIndex < 0;
                            break;
                        }
                    case CFControlType.CheckBoxList:
                        {
                            CheckBoxList checkBoxList = customFields.FindControl(id + "_cbl") as CheckBoxList;
                            // A list with no items passes even when required; otherwise at least
                            // one box must be checked.
                            missing = checkBoxList != null && required && checkBoxList.Items.Count > 0 && checkBoxList.SelectedIndex < 0;
                            break;
                        }
                    case CFControlType.FileUpload:
                        {
                            FileUpload upload = customFields.FindControl(id + "ctlUpload") as FileUpload;
                            // Without a new file, a required upload still passes when the state
                            // string holds ";17~" for field 17; a null state counts as empty.
                            missing = upload != null && required && !upload.HasFile && !(uploadFieldState ?? string.Empty).Contains(";" + field["CustomFieldID"] + "~");
                            break;
                        }
                }

                // Missing takes precedence over invalid, so a field adds at most one message.
                if (missing)
                {
                    messages.Add(requiredMessage);
                }
                else if (invalid)
                {
                    // Format errors use the shared message, never the field's own.
                    messages.Add(invalidValueMessage);
                }
            }

            if (messages.Count > 0)
            {
                IsValid = false;
                // The messages are joined with HTML line breaks for display as markup.
                Info = string.Join("<br />", messages);
            }
        }
    }
}
