using System.Collections.Generic;
using System.Linq;

namespace EvriRen.Modules.LanraVexNews.Categories
{
    public static class CategoryController
    {
        // sets each category's level within the list: a category whose parent is not in the list is a root (level 0);
        // orders the list so that every category follows its parent
        public static void FixCategoryLevels(List<Category> categories)
        {
            List<Category> ordered = new List<Category>();
            HashSet<int> ids = new HashSet<int>(categories.Select(c => c.CategoryID));
            foreach (Category root in categories.Where(c => !c.ParentCategory.HasValue || !ids.Contains(c.ParentCategory.Value) || c.ParentCategory.Value == c.CategoryID))
            {
                AddWithChildren(root, 0, categories, ordered);
            }
            categories.Clear();
            categories.AddRange(ordered);
        }

        static void AddWithChildren(Category category, int level, List<Category> all, List<Category> ordered)
        {
            if (ordered.Contains(category))
            {
                return;
            }
            category.Level = level;
            ordered.Add(category);
            foreach (Category child in all.Where(c => c.ParentCategory == category.CategoryID && c.CategoryID != category.CategoryID))
            {
                AddWithChildren(child, level + 1, all, ordered);
            }
        }
    }
}
