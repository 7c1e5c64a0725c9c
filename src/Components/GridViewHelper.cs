using System.Web.UI.WebControls;
using DotNetNuke.Services.Localization;

namespace EvriRen.Modules.LanraVexNews
{
    public static class GridViewHelper
    {
        // each column's header text from the resource file (key "{HeaderText}.Header"), where it has one
        public static void LocalizeHeaderColumns(GridView grid, string resourceFile)
        {
            foreach (DataControlField column in grid.Columns)
            {
                if (string.IsNullOrEmpty(column.HeaderText))
                    continue;
                string text = Localization.GetString(column.HeaderText + ".Header", resourceFile);
                if (!string.IsNullOrEmpty(text))
                    column.HeaderText = text;
            }
        }
    }
}
