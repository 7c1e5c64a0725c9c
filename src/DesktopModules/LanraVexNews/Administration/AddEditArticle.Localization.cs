namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle
    {
        // the localization of the language chosen in the content localization panel
        private bool HasSelectedLocale(ArticleLocalization localization)
        {
            // Codes are compared exactly, so codes that differ only in letter case do not match.
            return localization.LocaleCode == ddlCLLanguageSelect.SelectedValue;
        }

        // the content localization panel's languages: the portal's own, but its default (as the media localization panel lists them)
        private void FillContentLocalizationLanguages()
        {
            foreach (DotNetNuke.Services.Localization.Locale lang in GetLocales().Values)
            {
                // The default language is never offered for selection; its display name only fills
                // the default-language label.
                if (PortalSettings.DefaultLanguage != lang.Code)
                {
                    ddlCLLanguageSelect.Items.Add(new System.Web.UI.WebControls.ListItem(lang.Text, lang.Code));
                }
                else
                {
                    lblDefaultPortalLangugage.Text = lang.Text;
                }
            }
        }
    }
}
