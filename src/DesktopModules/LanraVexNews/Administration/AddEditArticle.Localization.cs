namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle
    {
        // the localization of the language chosen in the content localization panel
        private bool HasSelectedLocale(ArticleLocalization localization)
        {
            return localization.LocaleCode == ddlCLLanguageSelect.SelectedValue;
        }
    }
}
