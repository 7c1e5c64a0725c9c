using System;
using System.Collections.Generic;

namespace EvriRen.Modules.LanraVexNews.CustomFields
{
    // a stored value of an article's custom field; a selected choice carries its FieldElementId
    [Serializable]
    public class Field
    {
        public int CustomFieldId { get; set; }
        public int? FieldElementId { get; set; }
        public string Text { get; set; }
        public string RText { get; set; }
        public int? Int { get; set; }
        public decimal? Decimal { get; set; }
        public DateTime? DateTime { get; set; }
        public bool? Bit { get; set; }
        public List<string> MultiSelectedValues { get; set; }
    }
}
