using System;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    // one choice of a dropdown, radio or checkbox list field; FEParentID is the parent field's choice it belongs to
    [Serializable]
    public class CFMultiElementInfo
    {
        public int CustomFieldID { get; set; }
        public int FieldElementID { get; set; }
        public int? FEParentID { get; set; }
        public string Text { get; set; }
        public bool DefSelected { get; set; }
    }
}
