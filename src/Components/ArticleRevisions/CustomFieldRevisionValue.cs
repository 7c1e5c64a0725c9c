using System;
using System.Collections.Generic;
using EvriRen.Modules.LanraVexNews.CustomFields;

namespace EvriRen.Modules.LanraVexNews.ArticleRevisions
{
    // the value of one custom field control as the revision has it; Id is the control's id
    public class CustomFieldRevisionValue
    {
        public int CustomFieldId { get; set; }
        public string Id { get; set; }
        public string LocaleCode { get; set; }
        public string Value { get; set; }
        public decimal DecimalValue { get; set; }
        public DateTime DateTimeValue { get; set; }
        public List<string> MultiSelectValues { get; set; }
        public List<CFMultiElementInfo> CFMultiElementInfoList { get; set; }
    }
}
