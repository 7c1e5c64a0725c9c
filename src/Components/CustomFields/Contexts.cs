using System;
using System.Data;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    // the state that the custom fields table shares with the tests it makes while it builds the controls of a template group
    public class TemplateContext
    {
        /// <summary>
        /// the template group of the controls being built; it begins every control id and trigger
        /// record of its fields.
        /// </summary>
        public int templateGroupId;
    }

    // one field (a row of the template's fields) being built
    public class FieldRowContext
    {
        public TemplateContext template;
        public DataRow field;

        /// <summary>
        /// read from the row on every call, so a DBNull or non-numeric CustomFieldID throws here.
        /// </summary>
        int FieldId
        {
            get { return Convert.ToInt32(this.field["CustomFieldID"]); }
        }

        // the value stored in a revision for this field
        public bool IsValueOfField(CustomFieldRevisionValue value)
        {
            return value.CustomFieldId == FieldId;
        }

        // the value stored for the article for this field
        public bool IsValueOfField(Field value)
        {
            return value.CustomFieldId == FieldId;
        }

        // a record "group_field__parent|value" of hfCFLastTriggerdByList about this field
        public bool IsTriggerRecordOfField(string record)
        {
            // the trailing "__" keeps field 1 from taking records of field 12: group 3 and field 1
            // give the prefix "3_1__", which "3_12__5|7" does not start with.
            return record.StartsWith(template.templateGroupId + "_" + FieldId + "__");
        }
    }

    // a dropdown that depends on one parent field
    public class ChildSelectionContext
    {
        public FieldRowContext fieldRow;
        public TemplateContext template;
        /// <summary>
        /// custom field id of the one parent, compared with the CustomFieldId of stored values.
        /// </summary>
        public int childeSingleParentId;

        public bool IsValueOfParent(Field value) { return value.CustomFieldId == childeSingleParentId; }
        public bool IsValueOfParent(CustomFieldRevisionValue value) { return value.CustomFieldId == childeSingleParentId; }
    }

    // one of the parents of a dropdown that depends on several fields
    public class ParentFieldContext
    {
        public ChildSelectionContext childSelection;
        public FieldRowContext fieldRow;
        public TemplateContext template;
        /// <summary>
        /// the parent's field id as text, converted on every comparison; a non-numeric value
        /// throws, and null counts as 0.
        /// </summary>
        public string parent;

        public bool IsValueOfParent(CustomFieldRevisionValue value) { return value.CustomFieldId == Convert.ToInt32(parent); }
        public bool IsValueOfParent(Field value) { return value.CustomFieldId == Convert.ToInt32(parent); }
    }

    // the revision value of the dependent dropdown while one of its parents is read
    public class FieldValueContext
    {
        public ParentFieldContext parentField;
        public ChildSelectionContext childSelection;
        public FieldRowContext fieldRow;
        public TemplateContext template;
        public CustomFieldRevisionValue revisionValue;

        // the choice that the revision selected
        public bool IsSelected(CFMultiElementInfo element) { return element.FieldElementID.ToString() == revisionValue.Value; }
    }

    // the choice selected in the dependent dropdown's revision
    public class ElementSelectionContext
    {
        public FieldValueContext fieldValue;
        public ParentFieldContext parentField;
        public ChildSelectionContext childSelection;
        public FieldRowContext fieldRow;
        public TemplateContext template;
        public CFMultiElementInfo selCfElement;

        // the parent's choice that the selected choice belongs to
        public bool IsParentOfSelected(CFMultiElementInfo element) { return element.FieldElementID == selCfElement.FEParentID; }
    }

    // a checkbox list being built
    public class CheckBoxListContext
    {
        public FieldRowContext fieldRow;
        public TemplateContext template;
        public int childeSingleParentId;

        public bool IsValueOfParent(Field value) { return value.CustomFieldId == childeSingleParentId; }
        public bool IsValueOfParent(CustomFieldRevisionValue value) { return value.CustomFieldId == childeSingleParentId; }
    }

    // one of the parents of a checkbox list that depends on several fields
    public class CheckBoxParentContext
    {
        public CheckBoxListContext checkBoxList;
        public FieldRowContext fieldRow;
        public TemplateContext template;
        public string parent;

        public bool IsValueOfParent(Field value) { return value.CustomFieldId == Convert.ToInt32(parent); }
        public bool IsValueOfParent(CustomFieldRevisionValue value) { return value.CustomFieldId == Convert.ToInt32(parent); }
    }

    // the revision value of a checkbox list while one of its parents is read
    public class CheckBoxValueContext
    {
        public CheckBoxParentContext checkBoxParent;
        public CheckBoxListContext checkBoxList;
        public FieldRowContext fieldRow;
        public TemplateContext template;
        public CustomFieldRevisionValue revisionValue;

        // a choice that the revision checked
        public bool IsChecked(CFMultiElementInfo element) { return revisionValue.MultiSelectValues.Contains(element.FieldElementID.ToString()); }
    }

    // one selected parent choice of a dependent checkbox list
    public class CheckBoxElementContext
    {
        public CheckBoxListContext checkBoxList;
        public FieldRowContext fieldRow;
        public TemplateContext template;
        public string parent;

        /// <summary>
        /// here parent holds the id of a parent choice, not of a parent field, as text; null counts
        /// as 0.
        /// </summary>
        public bool IsParent(int parentId) { return parentId == Convert.ToInt32(parent); }
        public bool BelongsToParent(CFMultiElementInfo element) { return element.FEParentID == Convert.ToInt32(parent); }
    }

    // a parent choice that is no longer selected
    public class CheckBoxParentIdContext
    {
        public CheckBoxListContext checkBoxList;
        public FieldRowContext fieldRow;
        public TemplateContext template;
        /// <summary>
        /// par is the id of the parent choice, matched against each choice's FEParentID.
        /// </summary>
        public int par;

        public bool BelongsToParent(CFMultiElementInfo element) { return element.FEParentID == par; }
    }

    // the revision value of a checkbox list with a single parent
    public class MultiCheckBoxContext
    {
        public CheckBoxListContext checkBoxList;
        public FieldRowContext fieldRow;
        public TemplateContext template;
        public CustomFieldRevisionValue revisionValue;

        /// <summary>
        /// checked when the choice id, as text, is among the revision's MultiSelectValues.
        /// </summary>
        public bool IsChecked(CFMultiElementInfo element) { return revisionValue.MultiSelectValues.Contains(element.FieldElementID.ToString()); }
    }
}
