namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle
    {
        // the "All languages" item of a link's languages, and the separator of its SelectedLocales
        private const string GLOBAL = "All";
        private const string NEW_LINE = ",";

        private const string IDENTIFY_PROTOCOL = "://";
        private const string PROTOCOL_HTTP = "http://";

        // pieces of the script gathered in includeDocumentLanguageJS (around a languages or roles ListBox's ClientID):
        // turns the ListBox into the multiple-select plugin's dropdown where that plugin is loaded
        private const string STRING_INCLUDE_DOCUMENT_LANGUAGE_LISTBOX = "if (window.jQuery && jQuery.fn.multipleSelect) { jQuery('#";
        private const string STRING_INCLUDE_DOCUMENT_LANGUAGE_SELECT = "').multipleSelect(); }\n";

        // pieces of the script gathered in languageDropdownCheckboxGridViewJS: choosing the first item ("All languages", "Everyone") unselects the others
        private const string STRING_LANGUAGE_DROPDOWN_CHECKBOX_GRIDVIEW_ID = "(function (list) { if (list) { list.onchange = function () { if (list.options[0].selected) { for (var i = 1; i < list.options.length; i++) { list.options[i].selected = false; } } }; } })(document.getElementById('";
        private const string STRING_LANGUAGE_DROPDOWN_CHECKBOX_GRIDVIEW_SELECT = "'));\n";
    }
}
