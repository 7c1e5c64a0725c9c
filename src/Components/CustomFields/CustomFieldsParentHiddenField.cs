using System;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    // the stored choice of a parent field, handed to the page so that it shows the dependent fields
    [Serializable]
    public class CustomFieldsParentHiddenField
    {
        public int CustomFieldID { get; set; }
        public int CustomFieldTypeID { get; set; }
        public int SelectedValue { get; set; }
        public string SelectedValues { get; set; }

        public override bool Equals(object obj)
        {
            CustomFieldsParentHiddenField other = obj as CustomFieldsParentHiddenField;
            return other != null && other.CustomFieldID == CustomFieldID && other.CustomFieldTypeID == CustomFieldTypeID
                && other.SelectedValue == SelectedValue && other.SelectedValues == SelectedValues;
        }

        public override int GetHashCode()
        {
            return CustomFieldID ^ (CustomFieldTypeID << 16);
        }
    }
}
