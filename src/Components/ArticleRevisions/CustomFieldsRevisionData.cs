using System.Collections.Generic;

namespace EvriRen.Modules.LanraVexNews.ArticleRevisions
{
    // the custom field values of a revision, with the template group they belong to
    public class CustomFieldsRevisionData
    {
        public int GroupId { get; set; }
        public List<CustomFieldRevisionValue> CustomFieldRevisionValueList { get; set; }
    }
}
