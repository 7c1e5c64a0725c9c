/*
 * Reads a portal's categories with names in the requested language where a translation row exists,
 * falling back to the stored name. Rows come sorted by position and name, then
 * CategoryController.FixCategoryLevels reorders them so each parent precedes its children and sets
 * every Level.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace EvriRen.Modules.LanraVexNews.Categories
{
    public static class CategoryDB
    {
        // the portal's categories, parents before their children, named in languageCode where a translation exists
        public static List<Category> GetCategories(int portalId, string languageCode)
        {
            // The LEFT JOIN keeps categories that have no translation, and COALESCE then takes the
            // base name; a null language code is bound as empty text.
            DataSet data = DataAccess.ExecuteDataSet("SELECT c.CategoryID, COALESCE(l.CategoryName, c.CategoryName) AS CategoryName, c.ParentCategory, c.Position"
                + " FROM LanraVexNews_Categories c LEFT JOIN LanraVexNews_CategoryLocalization l ON l.CategoryID = c.CategoryID AND l.LocaleCode = @p1"
                + " WHERE c.PortalID = @p0 ORDER BY c.Position, c.CategoryName", portalId, languageCode ?? string.Empty);

            List<Category> categories = new List<Category>();
            foreach (DataRow row in data.Tables[0].Rows)
            {
                categories.Add(new Category
                {
                    CategoryID = Convert.ToInt32(row["CategoryID"]),
                    CategoryName = row["CategoryName"].ToString(),
                    ParentCategory = DataAccess.NullableInt(row["ParentCategory"]),
                    Position = Convert.ToInt32(row["Position"])
                });
            }
            // Level is only set here, and the order changes from position order to parent-first
            // order.
            CategoryController.FixCategoryLevels(categories);
            return categories;
        }
    }
}
