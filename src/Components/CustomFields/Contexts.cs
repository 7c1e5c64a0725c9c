using System;
using System.Data;
using EvriRen.Modules.LanraVexNews.ArticleRevisions;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    // the state that the custom fields table shares with the tests it makes while it builds the controls of a template group
    public class TemplateContext
    {
        public int templateGroupId;
    }

    // one field (a row of the template's fields) being built
    public class FieldRowContext
    {
        public TemplateContext ay;
        public DataRow field;

        int FieldId
        {
            get { return Convert.ToInt32(this.field["CustomFieldID"]); }
        }

        // the value stored in a revision for this field
        bool IsThisField(CustomFieldRevisionValue value)
        {
            return value.CustomFieldId == FieldId;
        }

        // the value stored for the article for this field
        bool IsThisField(Field value)
        {
            return value.CustomFieldId == FieldId;
        }

        // a record "group_field__parent|value" of hfCFLastTriggerdByList about this field
        bool IsThisFieldTrigger(string record)
        {
            return record.StartsWith(ay.templateGroupId + "_" + FieldId + "__");
        }

        public bool az(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool ba(Field value) { return IsThisField(value); }
        public bool bb(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bc(Field value) { return IsThisField(value); }
        public bool bd(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool be(Field value) { return IsThisField(value); }
        public bool bf(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bg(Field value) { return IsThisField(value); }
        public bool bh(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bi(Field value) { return IsThisField(value); }
        public bool bj(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bk(Field value) { return IsThisField(value); }
        public bool bl(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bm(Field value) { return IsThisField(value); }
        public bool bn(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bo(Field value) { return IsThisField(value); }
        public bool bp(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bq(Field value) { return IsThisField(value); }
        public bool br(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bs(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bt(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bu(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bv(string record) { return IsThisFieldTrigger(record); }
        public bool bw(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bx(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool bz(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool ca(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool cb(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool cc(string record) { return IsThisFieldTrigger(record); }
        public bool cd(CustomFieldRevisionValue value) { return IsThisField(value); }
        public bool ce(Field value) { return IsThisField(value); }
        public bool cf(Field value) { return IsThisField(value); }
        public bool cg(CustomFieldRevisionValue value) { return IsThisField(value); }
    }

    // a dropdown that depends on one parent field
    public class ChildSelectionContext
    {
        public FieldRowContext ch;
        public TemplateContext ci;
        public int childeSingleParentId;

        public bool cj(Field value) { return value.CustomFieldId == childeSingleParentId; }
        public bool ck(CustomFieldRevisionValue value) { return value.CustomFieldId == childeSingleParentId; }
        public bool cl(CustomFieldRevisionValue value) { return value.CustomFieldId == childeSingleParentId; }
    }

    // one of the parents of a dropdown that depends on several fields
    public class ParentFieldContext
    {
        public ChildSelectionContext cm;
        public FieldRowContext cn;
        public TemplateContext co;
        public string parent;

        public bool cp(CustomFieldRevisionValue value) { return value.CustomFieldId == Convert.ToInt32(parent); }
        public bool cq(CustomFieldRevisionValue value) { return value.CustomFieldId == Convert.ToInt32(parent); }
        public bool cr(Field value) { return value.CustomFieldId == Convert.ToInt32(parent); }
    }

    // the revision value of the dependent dropdown while one of its parents is read
    public class FieldValueContext
    {
        public ParentFieldContext cs;
        public ChildSelectionContext ct;
        public FieldRowContext cu;
        public TemplateContext cv;
        public CustomFieldRevisionValue ofield;

        // the choice that the revision selected
        public bool cw(CFMultiElementInfo element) { return element.FieldElementID.ToString() == ofield.Value; }
        public bool cx(CFMultiElementInfo element) { return element.FieldElementID.ToString() == ofield.Value; }
    }

    // the choice selected in the dependent dropdown's revision
    public class ElementSelectionContext
    {
        public FieldValueContext cy;
        public ParentFieldContext cz;
        public ChildSelectionContext da;
        public FieldRowContext db;
        public TemplateContext dc;
        public CFMultiElementInfo selCfElement;

        // the parent's choice that the selected choice belongs to
        public bool dd(CFMultiElementInfo element) { return element.FieldElementID == selCfElement.FEParentID; }
    }

    // a checkbox list being built
    public class CheckBoxListContext
    {
        public FieldRowContext de;
        public TemplateContext df;
        public int childeSingleParentId;

        public bool dg(Field value) { return value.CustomFieldId == childeSingleParentId; }
        public bool dh(CustomFieldRevisionValue value) { return value.CustomFieldId == childeSingleParentId; }
    }

    // one of the parents of a checkbox list that depends on several fields
    public class CheckBoxParentContext
    {
        public CheckBoxListContext di;
        public FieldRowContext dj;
        public TemplateContext dk;
        public string parent;

        public bool dl(Field value) { return value.CustomFieldId == Convert.ToInt32(parent); }
        public bool dm(CustomFieldRevisionValue value) { return value.CustomFieldId == Convert.ToInt32(parent); }
    }

    // the revision value of a checkbox list while one of its parents is read
    public class CheckBoxValueContext
    {
        public CheckBoxParentContext dn;
        public CheckBoxListContext dp;
        public FieldRowContext dq;
        public TemplateContext dr;
        public CustomFieldRevisionValue ofield;

        // a choice that the revision checked
        public bool ds(CFMultiElementInfo element) { return ofield.MultiSelectValues.Contains(element.FieldElementID.ToString()); }
    }

    // one selected parent choice of a dependent checkbox list
    public class CheckBoxElementContext
    {
        public CheckBoxListContext dt;
        public FieldRowContext du;
        public TemplateContext dv;
        public string parent;

        public bool dw(int parentId) { return parentId == Convert.ToInt32(parent); }
        public bool dx(CFMultiElementInfo element) { return element.FEParentID == Convert.ToInt32(parent); }
        public bool dy(CFMultiElementInfo element) { return element.FEParentID == Convert.ToInt32(parent); }
    }

    // a parent choice that is no longer selected
    public class CheckBoxParentIdContext
    {
        public CheckBoxListContext dz;
        public FieldRowContext ea;
        public TemplateContext eb;
        public int par;

        public bool ec(CFMultiElementInfo element) { return element.FEParentID == par; }
    }

    // the revision value of a checkbox list with a single parent
    public class MultiCheckBoxContext
    {
        public CheckBoxListContext ed;
        public FieldRowContext ee;
        public TemplateContext ef;
        public CustomFieldRevisionValue ofield;

        public bool eg(CFMultiElementInfo element) { return ofield.MultiSelectValues.Contains(element.FieldElementID.ToString()); }
    }
}
