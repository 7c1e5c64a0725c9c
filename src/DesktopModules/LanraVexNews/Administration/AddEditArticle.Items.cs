using System;
using EvriRen.Modules.LanraVexNews.CustomFields;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle
    {
        // a custom field's label and input, whose label is written (label for the input) when the page renders
        [Serializable]
        public class ArticleGalleryItem
        {
            public string LID { get; set; }
            public string BID { get; set; }
            public string CFD_Name { get; set; }
            public string Text { get; set; }
            public CFControlType CFControlType { get; set; }

            public string GetLabelControlId()
            {
                return LID;
            }

            public string GetControlId()
            {
                return BID;
            }

            public CFControlType GetControlType()
            {
                return CFControlType;
            }

            // the field's front label names the label's css class
            public string GetCssClass()
            {
                return CFD_Name;
            }
        }

        // a file upload custom field: its id and the prefix of its controls' ids
        [Serializable]
        public class ArticleLinkItem
        {
            public string CustomFieldId { get; set; }
            public string IdWithoutIndex { get; set; }
        }
    }
}
