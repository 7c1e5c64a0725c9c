/*
 * A category as read for a portal; Level is not read from storage but set from its depth under
 * ParentCategory.
 */
using System;

namespace EvriRen.Modules.LanraVexNews.Categories
{
    [Serializable]
    public class Category
    {
        public int CategoryID { get; set; }
        public string CategoryName { get; set; }
        public int? ParentCategory { get; set; }
        public int Position { get; set; }
        public int Level { get; set; }
    }
}
