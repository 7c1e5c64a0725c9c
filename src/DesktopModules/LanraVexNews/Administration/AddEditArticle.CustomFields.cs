/*
 * Reads the template custom fields DataSet for two jobs on the page: it builds the script array of
 * trigger keys through which dependent fields learn their parent's choice, and it saves the
 * per-language text of Text and HTML fields. Both walk the rows of Tables[0], keyed by the CFID
 * column. Both find or name controls by ids made of the template group id and the CFID, so they
 * must match the ids the fields were built with.
 */
using System.Data;
using System.Web.UI.WebControls;
using EvriRen.Modules.LanraVexNews.CustomFields;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle
    {
        // the columns of the template fields DataSet (CustomFieldsDB.GetTemplateCustomFieldsLoc) that saving reads
        private const string CFDATA_CustomFieldID = "CustomFieldID";
        private const string CFDATA_ControlTypeId = "ControlTypeID";
        private const string CFDATA_TemplateFieldItemSettings = "TemplateFieldItemSettings";

        // hfUploadFieldState: the field has a stored file, its existing-file view is shown
        private const string NewFileIndicator = "~B;";

        // a choice that belongs to a choice of the parent field
        private static bool HasParentElement(CFMultiElementInfo element)
        {
            return element.FEParentID.HasValue;
        }

        // the keys (group_child__parent) under which the page script tells each dependent field of the shown group its parent's choice
        protected string CustomFieldTriggerKeys
        {
            get
            {
                System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
                // A hidden custom field panel, or a DataSet without tables, gives the empty array
                // "[]".
                if (phCustomFields.Visible && TemplateCustomFields.Tables.Count > 0)
                {
                    foreach (DataRow row in TemplateCustomFields.Tables[0].Rows)
                    {
                        if (System.Convert.ToBoolean(row["IsChild"]))
                        {
                            // RemoveEmptyEntries drops the empty pieces of a list such as "3,,7,"
                            // so no key ends in a bare "__".
                            foreach (string parentId in row["ParentIDs"].ToString().Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                            {
                                // For example, group 5 with child field 12 whose ParentIDs are
                                // "3,7" adds '5_12__3' and '5_12__7', and the property returns
                                // ['5_12__3','5_12__7'].
                                keys.Add("'" + BuiltTemplateGroupId + "_" + row["CFID"] + "__" + parentId + "'");
                            }
                        }
                    }
                }
                return "[" + string.Join(",", keys) + "]";
            }
        }

        // stores the translations typed into the localized custom fields (text and HTML) for the language
        private void SaveCustomFieldsLocalization(DataSet customFields, int articleId, int templateGroupId, string localeCode)
        {
            // Nothing is stored without fields, without a saved article (id 1 or more), or without
            // a language.
            if (customFields == null || customFields.Tables.Count == 0 || articleId < 1 || string.IsNullOrEmpty(localeCode))
            {
                return;
            }

            foreach (DataRow row in customFields.Tables[0].Rows)
            {
                // For group 5 and field 12 the prefix is "5_12", so the text box looked up is
                // "5_12_cfTbx".
                string idPrefix = templateGroupId + "_" + row["CFID"].ToString();
                // Control types other than Text and HTML are passed over.
                switch ((CFControlType)System.Convert.ToInt32(row["ControlTypeID"]))
                {
                    case CFControlType.Text:
                        TextBox textBox = (TextBox)phCustomFieldsLocalization.FindControl(idPrefix + "_cfTbx");
                        // A field whose control is not in the localization placeholder is skipped.
                        if (textBox != null)
                        {
                            // The text goes in the text argument, and the HTML argument stays
                            // null.
                            CustomFieldsDB.InsertUpdateCustomFieldTextLoc(System.Convert.ToInt32(row["CFID"]), articleId, localeCode, textBox.Text.Trim(), null);
                        }
                        break;

                    case CFControlType.HTML:
                        DotNetNuke.UI.WebControls.DNNRichTextEditControl editor = (DotNetNuke.UI.WebControls.DNNRichTextEditControl)phCustomFieldsLocalization.FindControl(idPrefix + "_cfTEC");
                        if (editor != null)
                        {
                            // The HTML goes in the last argument with a null text, and an editor
                            // value of null is stored as an empty string.
                            CustomFieldsDB.InsertUpdateCustomFieldTextLoc(System.Convert.ToInt32(row["CFID"]), articleId, localeCode, null, editor.Value == null ? string.Empty : editor.Value.ToString().Trim());
                        }
                        break;
                }
            }
        }
    }
}
