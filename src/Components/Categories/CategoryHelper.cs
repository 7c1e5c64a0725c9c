using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace EvriRen.Modules.LanraVexNews.Categories
{
    public static class CategoryHelper
    {
        // fills the tree with the categories (ordered parents first, each with its level): a node per category,
        // its value the category id, under the node of its parent
        public static void CreateCategoryTreeView(TreeView tree, List<Category> categories)
        {
            tree.Nodes.Clear();
            Dictionary<int, TreeNode> nodes = new Dictionary<int, TreeNode>();
            foreach (Category category in categories)
            {
                TreeNode node = new TreeNode(category.CategoryName, category.CategoryID.ToString());
                node.ShowCheckBox = true;
                node.SelectAction = TreeNodeSelectAction.None;
                TreeNode parent;
                if (category.ParentCategory.HasValue && nodes.TryGetValue(category.ParentCategory.Value, out parent))
                {
                    parent.ChildNodes.Add(node);
                }
                else
                {
                    tree.Nodes.Add(node);
                }
                nodes[category.CategoryID] = node;
            }
            tree.ExpandAll();
        }
    }
}
