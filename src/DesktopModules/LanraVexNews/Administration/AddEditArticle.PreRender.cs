/*
 * Prepares the article add/edit admin page just before it renders. When the user may edit, it
 * builds client-side script strings: a delete confirmation, the date-time picker settings,
 * autocomplete fields and the document-upload mode toggle. It also sets button and panel
 * visibility from add or edit mode, workflow and permissions. On full (non-async) requests it also
 * registers the stylesheets and scripts and stores custom-field parent and trigger selections in
 * hidden fields. On every request it writes the hidden-field state that client script uses to
 * rebuild dependent custom fields and image upload panels. Users who cannot edit get only two
 * stylesheets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Web;
using System.Text;
using System.Threading;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.Modules;
using DotNetNuke.Security;
using System.Web.UI.WebControls.WebParts;
using Facebook;
using DotNetNuke.Security.Roles;
using DotNetNuke.ExtensionPoints;

using TweetSharp;

using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexNews.CommonHelper;
using static EvriRen.Modules.LanraVexNews.SettingsController;
using EvriRen.Modules.LanraVexNews.CustomFields;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        #region Overrides

        /// <summary>
        /// Runs late in the page cycle, so it reads controls, postback state and the custom-field
        /// collections as they stand after event handling. It only writes visibility, hidden-field
        /// values and script strings.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // Everything below, down to the else branch, is skipped for users without edit rights.
            if (CanEditArticle)
            {
                // Builds a JavaScript function that returns true only if the user accepts the
                // confirm dialog. Each localized text goes through JavaScriptStringEncode, so
                // quotes or line breaks in a resource cannot end the single-quoted literal early.
                // The C# "\\n" reaches the script as \n, which the dialog shows as a line break.
                alertConfirm = "function alertConfirm(){\r\nif (confirm('" + System.Web.HttpUtility.JavaScriptStringEncode(Localization.GetString("DeleteAllPagesConfirm.Text", LocalResourceFile))
                    + "\\n\\n" + System.Web.HttpUtility.JavaScriptStringEncode(Localization.GetString("DeleteAllPagesConfirmInfo.Text", LocalResourceFile))
                    + "\\n" + System.Web.HttpUtility.JavaScriptStringEncode(Localization.GetString("DeleteAllPagesConfirmOk.Text", LocalResourceFile))
                    + "\\n" + System.Web.HttpUtility.JavaScriptStringEncode(Localization.GetString("DeleteAllPagesConfirmCancel.Text", LocalResourceFile))
                    + "') == true) {\r\nreturn true;\r\n}\r\nelse {\r\n return false;\r\n}\r\n}";

                bool recurring = false;
                DateTimeHelper.ConvertDateTimeFromUTC(DateTime.UtcNow, PortalSettings, TimeZoneOffsetMinutes);

                // The short date pattern is upper-cased for the picker, so the en-US pattern
                // "M/d/yyyy" becomes "M/D/YYYY".
                string dateFormatPattern = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern.ToUpper();
                if (recurring)
                {
                    dateFormatPattern = Thread.CurrentThread.CurrentCulture.DateTimeFormat.FullDateTimePattern;
                }

                string timeFormat = "h:mm TT";
                if (recurring)
                {
                    timeFormat = "HH:mm";
                }

                // The pattern is pasted into the settings object as a JavaScript string literal. A
                // pattern that itself contains a double quote is wrapped in single quotes instead,
                // so the literal is not closed early. For example, M/D/YYYY is emitted as
                // "M/D/YYYY".
                if (dateFormatPattern.Contains("\""))
                {
                    dateFormatPattern = string.Concat("'", dateFormatPattern, "'");
                }
                else
                {
                    dateFormatPattern = string.Concat("\"", dateFormatPattern, "\"");
                }


                // The settings object is built by plain concatenation. An empty or null
                // LanguageCode drops the lang line entirely, and SqlDateTime.MinValue and MaxValue
                // are written using their current-culture ToString text.
                try
                {
                    MatrixDateTimePickerSettings = "{\r\n" + (string.IsNullOrEmpty(LanguageCode) ? "" : (" lang: '" + LanguageCode + "',\r\n")) +
                        " dayOfWeekStartDay: 0,\r\n fixedWeeks: false,\r\n formatStyle: " + dateFormatPattern + ",\r\n minDate: '" +
                        SqlDateTime.MinValue + "',\r\n maxDate: '" +
                        SqlDateTime.MaxValue + "',\r\n timeFormat: '" +
                        timeFormat + "',\r\n formatDate: " + dateFormatPattern + "\r\n}\r\n";
                }
                catch
                {
                    // The fallback used if building the first string throws keeps lang and
                    // formatStyle. It has fixed min and max dates and a fixed formatDate, and it
                    // has no timeFormat entry.
                    MatrixDateTimePickerSettings = "{\r\n" + (string.IsNullOrEmpty(LanguageCode) ? "" : (" lang: '" + LanguageCode + "',\r\n")) +
                         " dayOfWeekStartDay: 0,\r\n fixedWeeks: false,\r\n formatStyle: " + dateFormatPattern +
                         ",\r\n minDate: '1900-01-01',\r\n maxDate: '2079-01-01',\r\n formatDate: 'dd-MM-yyyy'\r\n}\r\n";
                }


                // In edit mode the update buttons are shown, but Update and View stays hidden
                // while editing a revision. ApplyWorkflowApprovalPermission runs after these
                // visibility settings, so whatever it changes is not overwritten here.
                if (IsArticleEditMode)
                {
                  if (IS_ARTICLE_REVISION)
                  {
                    btnUpdateAndView.Visible = false;
                  }
                  else
                  {
                    btnUpdateAndView.Visible = true;
                  }
                    btnUpdateClose.Visible = true;
                    btnUpdateArticle.Visible = true;
                    ApplyWorkflowApprovalPermission(Article_EDITING);
                }
                else //add new mode
                {
                    // In add mode there is nothing yet to localize or delete, so those sections
                    // are hidden and the three add buttons are shown.
                    divContentLocalization.Visible = false;
                    divDeleteArticle.Visible = false;
                  btnAddNewArticle.Visible = true;
                  btnAddAndClose.Visible = true;
                  btnAddAndView.Visible = true;

                  //hide add and view button for visitors if any level of workflow
                  if (WorkflowInfo.WorkflowType != Workflows.Workflowtype.NoWorkflow && UserId == -1)
                  {
                    btnAddAndView.Visible = false;
                  }
                }

                // Resources, navigation and most layout work happen only on full requests. On an
                // async partial postback, only the startup scripts for DynamicControls are
                // registered again, in the else branch below.
                if (!ScriptManager.GetCurrent(Page).IsInAsyncPostBack)
                {
                    LanraVexNews.ResourceManager resourceManager = new LanraVexNews.ResourceManager(Page);
                    // The same check is repeated further down, outside this block, so the panel is
                    // also hidden on async postbacks.
                    if (!cbShowCustomFields.Checked)
                    {
                        pnlCustomFieldsDisplay.Visible = false;
                    }

                    resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/library/css/bootstrap.min.css");
                    resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/css/bootstrap-datetimepicker.min.css");
                    resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/css/jquery-ui.min.css");
                    resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/css/multi-picker.css");
                    resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/css/costum.css");
                    resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/css/module.css");
                    resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/css/admin-add-edit-article.css");
                    // The admin skin stylesheet path comes from settings.AdminTheme, so each theme
                    // needs a skins/<theme>/skin.css file.
                    resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/skins/" + settings.AdminTheme + "/skin.css");
                    resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/css/edsplayer.css");
                    resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/css/video-js.css");

                    edsJquery.loadEdsJquery(Page, _ControlPath, "jQuery");
                    // The sharer script is loaded only when the portal config has a Google API
                    // key. An empty or null key skips it.
                    if (!String.IsNullOrEmpty(GetNewsPortalConfig().GoogleAPIKey))
                    {
                        (new EvriRen.Modules.LanraVexNews.ResourceManager(this.Page)).loadEdsJs(new EvriRen.Modules.LanraVexNews.EdsJs.EdsJsSettings("ede_sharer", GetNewsPortalConfig().GoogleAPIKey, new List<string>() { "layout=Plugins.DataServices.EvriRen.Providers.DNN.edsSharer.Layout", "style=Plugins.DataServices.EvriRen.Providers.DNN.edsSharer.Style" }));
                    }

                    // The extra selector script is added only for Firefox or Opera with a major
                    // version of 9 or lower.
                    if (Request.Browser.Browser == "Firefox" || Request.Browser.Browser == "Opera")
                    {

                        if (Request.Browser.MajorVersion <= 9)
                        {
                            resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/SelectorEngineIE.js");
                        }
                    }

                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/autocomplete.js");
                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/Autocomplete/dist/jquery.autocomplete-min.js");
                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/edsMultiPicker.js");
                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/edsTimePicker.js");
                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/admin-add-edit-article.js");
                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/custom-validators.js");
                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/timeout-dialog.js");
                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/lunr.min.js");

                    resourceManager.LoadDatePicker(base.ControlPath, LanguageCode);

                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/edsplayer.js");
                    resourceManager.RegisterScript("admin/eds_news/moment-with-locales.min.js");
                    resourceManager.RegisterScript("admin/eds_news/bootstrap.js");
                    resourceManager.RegisterScript("admin/eds_news/bootstrap-datetimepicker.min.js");
                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/edsMultiPickerBS.js");


                    // The second argument is true whenever the portal default language, compared
                    // in lower case, is not "en-us". So "en-US" gives false and "de-DE" gives
                    // true.
                    resourceManager.LoadBootstrapDateTimePicker(LanguageCode, (PortalSettings.DefaultLanguage.ToLower() != "en-us"));

                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/UpDown.min.js");

                    liAdminNavigation.Text = AdminTopButtons.GenerateHTML(PortalSettings, ModuleId, TabId, UserInfo, GetPermissions().AddEditCategories, GetPermissions().ApproveComments, false, SocialQuery, _ControlPath, GetNewsPortalConfig().UseAdminNoSkinUrl, GetModuleSettings().CustomResxFolder);

                    // The advanced settings section appears for superusers, administrators or
                    // users with DNN edit rights. It also appears when any one of the three
                    // setting-plus-permission pairs holds. Each table inside is then shown only
                    // for its own pair. For example, a non-admin with author aliases enabled and
                    // the AuthorAlias permission sees the section with only tblAuthorAlias.
                    if ((UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || HasDnnEditPermissions) ||
                        ((GetModuleSettings().EnableThemeChange && GetPermissions().ChangeTemplate) ||
                        (GetModuleSettings().ContactEmailByArticle && GetPermissions().ContactEmail) ||
                        (GetModuleSettings().EnableAuthorAliases && GetPermissions().AuthorAlias)))
                    {
                        divAdvancedSettings.Visible = true;
                        // Changing the owner is limited to the first group: superuser,
                        // administrator role or DNN edit permission.
                        tblChangeOwner.Visible = (UserInfo.IsSuperUser || UserInfo.IsInRole(PortalSettings.AdministratorRoleName) || HasDnnEditPermissions);
                        tblContactEmail.Visible = GetModuleSettings().ContactEmailByArticle && GetPermissions().ContactEmail;
                        tblAuthorAlias.Visible = GetModuleSettings().EnableAuthorAliases && GetPermissions().AuthorAlias;
                        pnlChangeTheme.Visible = GetModuleSettings().EnableThemeChange && GetPermissions().ChangeTemplate;
                    }
                    else
                    {
                        divAdvancedSettings.Visible = false;
                    }

                    // Both media controls depend on the grid rows that exist at this point, so an
                    // empty media list hides them.
                    mediaPageManagment.Visible = gvArticleMediaList.Rows.Count > 0;
                    divGalleryOrderBy.Visible = gvArticleMediaList.Rows.Count > 0;

                    resourceManager.RegisterScript("DesktopModules/LanraVexNews/library/js/jquery.ui.js");

                    // The markup keeps the #LANGUAGE_CHECKBOXLIST# token instead of a real list.
                    // Its script calls activateLanguageDropDownCheckbox every 2000 ms from
                    // document ready onward.
                    languageDropdownCheckbox = @"
<div style='display: none; visibility: hidden;'>
    <div id='divLanguageCheckboxlistDropdown' style='padding: 20px;'>
        #LANGUAGE_CHECKBOXLIST#
    </div>
</div>
<script type='text/javascript'>
function activateLanguageDropDownCheckbox() {
    $('.LanguageDropdownCheckboxListContainer').dropdown([
        { text: 'Localization', subMenu: $('#divLanguageCheckboxlistDropdown') }]);
}
$(function () {
var $interval;
$interval = window.setInterval(activateLanguageDropDownCheckbox, 2000);
});
</script>";

                    UpdateSectionVisibility();

                    // Only on first load, each parent custom field's current selection is appended
                    // to hfParenSelectedValue as "clientId|value;". The control ID is built as
                    // group_field_ddl or group_field_cbl, so group 5 and field 12 give "5_12_ddl".
                    if (!Page.IsPostBack)
                    {
                        if (CustomFieldParentFields.Count > 0)
                        {
                            foreach (CustomFieldsParentHiddenField CFParentHidden in CustomFieldParentFields)
                            {
                              if (CFParentHidden.CustomFieldTypeID == (int)CFType.DropDownList)
                              {
                                DropDownList ddlSelect = (DropDownList)phCustomFields.FindControl(BuiltTemplateGroupId + "_" + CFParentHidden.CustomFieldID + "_ddl");
                                if (ddlSelect != null)
                                {
                                    hfParenSelectedValue.Value += ddlSelect.ClientID + "|" + CFParentHidden.SelectedValue + ";";
                                }
                              }
                              else if (CFParentHidden.CustomFieldTypeID == (int)CFType.CheckBoxList)
                              {
                                CheckBoxList cblSelect = (CheckBoxList)phCustomFields.FindControl(BuiltTemplateGroupId + "_" + CFParentHidden.CustomFieldID + "_cbl");
                                if (cblSelect != null)
                                {
                                  // A checkbox list is recorded only when splitting its
                                  // SelectedValues on commas leaves at least one non-empty entry.
                                  // The raw string is appended unchanged, so "1,4" becomes
                                  // "clientId|1,4;", while "," alone is skipped.
                                  string[] SelectedValues = CFParentHidden.SelectedValues.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                  if (SelectedValues.Length > 0)
                                  {
                                    hfParenSelectedValue.Value += cblSelect.ClientID + "|" + CFParentHidden.SelectedValues + ";";
                                  }
                                }
                              }
                            }
                        }
                    }

                  // Trigger entries have the form group_triggered__triggeredBy|value;, with a
                  // double underscore. Group 5, triggered field 12, triggered by field 7 with
                  // value 3 gives "5_12__7|3;". Nothing is written when BuiltTemplateGroupId is 0.
                  if (BuiltTemplateGroupId != 0 && LastTriggeredByList.Count > 0)
                  {
                    foreach (CFLastTriggerdByList lastTrigger in LastTriggeredByList)
                    {
                      if(lastTrigger.CustomFieldTypeID == (int)CFType.DropDownList)
                      {
                        string thisActiveTrigger = BuiltTemplateGroupId + "_" + lastTrigger.TriggeredCustomFieldID + "_"
                            + "_" + lastTrigger.TriggerdByCustomFieldID + "|" + lastTrigger.TriggerdBySelectedValue + ";";

                        if (!hfCFLastTriggerdByList.Value.Contains(thisActiveTrigger))
                        {
                          // A dropdown keeps at most one entry per triggered field. An older entry
                          // is cut out from its prefix through its closing ';' before the new one
                          // is appended. For example, "5_12__7|2;5_20__7|1;" becomes
                          // "5_20__7|1;5_12__7|3;".
                          if (hfCFLastTriggerdByList.Value.Contains(BuiltTemplateGroupId + "_" + lastTrigger.TriggeredCustomFieldID + "__"))
                          {
                            //remove old value from the hidden field and continue with upserting the hidden field for the new active selection
                            int index = hfCFLastTriggerdByList.Value.IndexOf(BuiltTemplateGroupId + "_" + lastTrigger.TriggeredCustomFieldID + "__");
                            string first = hfCFLastTriggerdByList.Value.Substring(0, index);
                            string last = hfCFLastTriggerdByList.Value.Substring(hfCFLastTriggerdByList.Value.IndexOf(";", index) + 1);
                            hfCFLastTriggerdByList.Value = first + last;
                          }

                          hfCFLastTriggerdByList.Value += thisActiveTrigger;
                        }
                      }
                      else if(lastTrigger.CustomFieldTypeID == (int)CFType.CheckBoxList)
                      {
                        // Checkbox-list triggers are only appended. Earlier entries for the same
                        // field are not removed, and only an identical entry is skipped.
                        string thisActiveTrigger = BuiltTemplateGroupId + "_" + lastTrigger.TriggeredCustomFieldID + "_"
                                + "_" + lastTrigger.TriggerdByCustomFieldID + "|" + lastTrigger.TriggerdBySelectedValues + ";";

                        if (!hfCFLastTriggerdByList.Value.Contains(thisActiveTrigger))
                        {
                          hfCFLastTriggerdByList.Value += thisActiveTrigger;
                        }
                      }

                    }
                  }

                    if (DynamicControls.Count > 0)
                    {
                        foreach (Control control in DynamicControls)
                        {
                          // Each dynamic control gets a startup script keyed by its ClientID, so
                          // it is registered once per control. The script calls
                          // ddlParentDependentCFrequest_Fired and then builds the dependent fields
                          // for that control.
                          ScriptManager.RegisterStartupScript(control, control.GetType(), control.ClientID, "ddlParentDependentCFrequest_Fired();build_ddlParentDependentCFrequest('"
                            + control.ClientID + "');", true);
                        }
                    }
                }
                else
                {
                    if (DynamicControls.Count > 0)
                    {
                        foreach (Control control in DynamicControls)
                        {
                          // On async postbacks the rest of the block is skipped, but these scripts
                          // are registered again so the dependent fields are rebuilt on the
                          // client.
                          ScriptManager.RegisterStartupScript(control, control.GetType(), control.ClientID, "ddlParentDependentCFrequest_Fired();build_ddlParentDependentCFrequest('" + control.ClientID + "');", true);

                        }
                    }
                }


                // The listbox functions flag is set only when localization is on, the user has the
                // Links permission, and the selected link type value is not "3".
                if (LocalizationEnabled && GetPermissions().Links && rblCreateLinkType.SelectedValue != "3")
                {
                    includeLanguageListboxFunctions = "script";
                }

                // A single jQuery ready handler is assembled. The link autocompletes are included
                // only with the Links permission, and the document autocompletes only with
                // DocumentUpload. With neither, the handler is empty. Each source URL sends type,
                // module, tab and portal IDs to AutoComplete.ashx. The seed is concatenated once,
                // when the widget is set up, so it holds the box's value at page ready.
                StringBuilder autocompleteScript = new StringBuilder();
                HtmlGenericControl includeSearchFunctionality = new HtmlGenericControl("script");
                includeSearchFunctionality.Attributes.Add("type", "text/javascript");

                // In every field, an empty search is replaced by '*' so a focus with no text still
                // lists results. Selecting an item copies its id into the matching ID textbox. The
                // article and document fields clear their text on close, but the searchable link
                // text field keeps it.
                autocompleteScript.Append(@"
$(function () {
" + (GetPermissions().Links ?
    @"    //setup links autocomplete field
    $('#" + tbxSearchText.ClientID + @"').autocomplete({
      source: '" + base._ControlPath + @"library/handlers/AutoComplete.ashx?type=article&moduleid=" + base.ModuleId + @"&tabid=" + base.TabId + @"&portalid=" + base.PortalId + @"&seed=' + $('#" + tbxSearchText.ClientID + @"').val(),
      minLength: 0,
      search: function (event, ui) {
        if ($(this).val() == '')
            $(this).val('*');
      },
      select: function (event, ui) {
        $('#" + tbxExistingArticleID.ClientID + @"').val(ui.item.id);
        $('#" + tbxLinkTitle.ClientID + @"').val(ui.item.label);
      },
      close: function (event, ui) {
        $(this).val('');
        $(this).removeClass('ui-autocomplete-loading');
      }
    }).bind('focus', function() {
        $(this).autocomplete('search', ($(this).val() ? $(this).val() : '*'));
      });

    //setup links autocomplete field searchable text
    $('#" + tbxSearchLinkText.ClientID + @"').autocomplete({
      source: '" + base._ControlPath + @"library/handlers/AutoComplete.ashx?type=link&moduleid=" + base.ModuleId + @"&tabid=" + base.TabId + @"&portalid=" + base.PortalId + @"&seed=' + $('#" + tbxSearchLinkText.ClientID + @"').val(),
      minLength: 0,
      search: function (event, ui) {
        if ($(this).val() == '')
            $(this).val('*');
      },
      select: function (event, ui) {
        $('#" + tbxExistingLinksID.ClientID + @"').val(ui.item.id);
        $('#" + pnlAddLinkPage.ClientID + @" #" + tbxLinkTitle.ClientID + @"').val(ui.item.label);
      },
      close: function (event, ui) {
        $(this).removeClass('ui-autocomplete-loading');
      }
    }).bind('focus', function(){ $(this).autocomplete('search'); }
    );
" : "") + @"
" + (GetPermissions().DocumentUpload ?
    @"    //setup document autocomplete field
    $('#" + tbxDocumentText.ClientID + @"').autocomplete({
      source: '" + base._ControlPath + @"library/handlers/AutoComplete.ashx?type=document&moduleid=" + base.ModuleId + @"&tabid=" + base.TabId + @"&portalid=" + base.PortalId + @"&seed=' + $('#" + tbxDocumentText.ClientID + @"').val(),
      minLength: 0,
      search: function (event, ui) {
        if ($(this).val() == '')
            $(this).val('*');
      },
      select: function (event, ui) {
        $('#" + tbxExistingDocumentID.ClientID + @"').val(ui.item.id);
      },
      close: function (event, ui) {
        $(this).val('');
        $(this).removeClass('ui-autocomplete-loading');
      }
    }).bind('focus', function(){ $(this).autocomplete('search'); }
    );

    //setup document autocomplete field - recurring event document
    $('#" + tbxRecurringEventDocumentText.ClientID + @"').autocomplete({
      source: '" + base._ControlPath + @"library/handlers/AutoComplete.ashx?type=document&moduleid=" + base.ModuleId + @"&tabid=" + base.TabId + @"&portalid=" + base.PortalId + @"&seed=' + $('#" + tbxRecurringEventDocumentText.ClientID + @"').val(),
      minLength: 0,
      search: function (event, ui) {
        if ($(this).val() == '')
            $(this).val('*');
      },
      select: function (event, ui) {
        $('#" + tbxRecurringEventExistingDocumentID.ClientID + @"').val(ui.item.id);
      },
      close: function (event, ui) {
        $(this).val('');
        $(this).removeClass('ui-autocomplete-loading');
      }
    }).bind('focus', function(){ $(this).autocomplete('search'); }
    );
" : "")
+ @"});");

                // The script element is added on every request, including async postbacks, because
                // it sits outside the non-async block.
                includeSearchFunctionality.InnerHtml = autocompleteScript.ToString();
                phincludeAutoComplete.Controls.Add(includeSearchFunctionality);

                // The hidden field is reset and then filled with comma-terminated IDs, so loaded
                // groups 3 and 8 give "3,8,", and no groups give "".
                hfPreviousCFTemplateID.Value = "";
                foreach (int i in LoadedTemplateGroupIds)
                {
                    hfPreviousCFTemplateID.Value += i + ",";
                }

                // The selected value must parse as a byte from 0 to 255 before the cast to
                // LinkType. An empty or non-numeric value makes Convert.ToByte throw.
                LinkType selectedLinkType = (EvriRen.Modules.LanraVexNews.LinkType)Convert.ToByte(rblCreateLinkType.SelectedValue);

                RegisterLinkTypeScript(selectedLinkType);

                if (GetPermissions().DocumentUpload)
                {
                    // Sets the initial mode of both document-type radio lists and re-applies it on
                    // each change. The panel ClientIDs are inserted without quotes, so the script
                    // receives them as bare identifiers.
                    initDocumentUploadRblSelection = @"$('document').ready(function ()
{
    var rblDocumentType = document.getElementById('" + rblAddDocumentType.ClientID + @"');
    DocumentUpload_Mode(rblDocumentType, " + pnlAddDocument.ClientID + ", " + pnlAddExistingDocument.ClientID + @");
    $(rblDocumentType).change(function () { DocumentUpload_Mode(this, " + pnlAddDocument.ClientID + ", " + pnlAddExistingDocument.ClientID + @"); });
    rblDocumentType = document.getElementById('" + rblRecurringEventAddDocumentType.ClientID + @"');
    DocumentUpload_Mode(rblDocumentType, " + pnlRecurringEventAddDocument.ClientID + ", " + pnlRecurringEventAddExistingDocument.ClientID + @");
    $(rblDocumentType).change(function () { DocumentUpload_Mode(this, " + pnlRecurringEventAddDocument.ClientID + ", " + pnlRecurringEventAddExistingDocument.ClientID + @"); });
});";
                }

                if (!cbShowCustomFields.Checked)
                {
                    pnlCustomFieldsDisplay.Visible = false;
                }


                // Labels are applied separately to the main and the localization placeholders, and
                // only when their item lists have entries.
                if (CustomFieldItems.Count > 0)
                {
                    SetCustomFieldLabels(phCustomFields, CustomFieldItems);
                }


                if (LocalizedCustomFieldItems.Count > 0)
                {
                    SetCustomFieldLabels(phCustomFieldsLocalization, LocalizedCustomFieldItems);
                }


                if (FileUploadIdPrefixes.Count > 0)
                {
                    // The visible button finds its file input by prefix + "ctlUpload", with no
                    // underscore. On click it forwards to the file input's click and returns
                    // false, which stops a postback. The handler is wired only when both controls
                    // are found.
                    foreach (string UploadTriggerid in FileUploadIdPrefixes)
                    {
                        HtmlInputButton uploadButton = (HtmlInputButton)phCustomFields.FindControl(UploadTriggerid + "_BTN");
                        FileUpload fileUpload = (FileUpload)phCustomFields.FindControl(UploadTriggerid + "ctlUpload");
                        if (uploadButton != null && fileUpload != null)
                        {
                            uploadButton.Attributes.Add("onclick", "javascript: var $fu = $('#" + fileUpload.ClientID + "'); $fu.click(); return false;");
                        }
                    }
                }


                if (FileUploadFields.Count > 0)
                {
                    foreach (ArticleLinkItem CFimage in FileUploadFields)
                    {
                        HtmlInputButton uploadButton = (HtmlInputButton)phCustomFields.FindControl(CFimage.IdWithoutIndex + "_BTNUPLOAD");
                        HtmlInputButton libraryButton = (HtmlInputButton)phCustomFields.FindControl(CFimage.IdWithoutIndex + "_BTNLIBRARY");
                        Panel browsePanel = (Panel)phCustomFields.FindControl(CFimage.IdWithoutIndex + "_BROWSEDVIEW");
                        Panel uploadPanel = (Panel)phCustomFields.FindControl(CFimage.IdWithoutIndex + "_UPLOADVIEW");

                        if (uploadButton != null && libraryButton != null && browsePanel != null && uploadPanel != null)
                        {
                            // The upload and library buttons pass the same two panels to
                            // cfUploadImages in opposite order: upload first for the upload
                            // button, browse first for the library button.
                            uploadButton.Attributes.Add("onclick", "javascript: cfUploadImages(this, " + CFimage.CustomFieldId + ", "
                                + uploadPanel.ClientID + ", " + browsePanel.ClientID + "); return false;");
                            libraryButton.Attributes.Add("onclick", "javascript: cfUploadImages(this, " + CFimage.CustomFieldId + ", "
                                + browsePanel.ClientID + ", " + uploadPanel.ClientID + "); return false;");

                            //show or hide either the browsed custom library upload panel or browse panel based on custom library upload 

                            if (hfUploadFieldState.Value.Contains(";" + CFimage.CustomFieldId + "~"))
                            {
                                // hfUploadFieldState holds entries like ";12~U;15~B;". The leading
                                // ';' keeps field 12 from matching 112. Skipping 2 characters plus
                                // the id length from the match start gives "U;15~B;", and cutting
                                // at the first ';' leaves "U". The state "U" shows the upload
                                // panel, and any other state shows the browse panel. If no ';'
                                // follows the state, the panels are left as they are.
                                string fieldState = hfUploadFieldState.Value.Substring(hfUploadFieldState.Value.IndexOf(";" + CFimage.CustomFieldId + "~") + 2 + CFimage.CustomFieldId.ToString().Length);

                                if (fieldState.Contains(";"))
                                {
                                    fieldState = fieldState.Substring(0, fieldState.IndexOf(";"));

                                    if (fieldState == "U")
                                    {
                                        browsePanel.Style[HtmlTextWriterStyle.Display] = "none";
                                        uploadPanel.Style[HtmlTextWriterStyle.Display] = "";
                                    }
                                    else
                                    {
                                        browsePanel.Style[HtmlTextWriterStyle.Display] = "";
                                        uploadPanel.Style[HtmlTextWriterStyle.Display] = "none";
                                    }
                                }
                            }
                            else
                            {
                                // A field with no saved state starts with only the browse panel
                                // visible, and its library button is hidden as well.
                                browsePanel.Style[HtmlTextWriterStyle.Display] = "";
                                libraryButton.Style[HtmlTextWriterStyle.Display] = "none";
                                uploadPanel.Style[HtmlTextWriterStyle.Display] = "none";
                            }

                        }
                    }
                }
            }
            else
            {
                // Users without edit rights get only the bootstrap and date-time picker
                // stylesheets. No scripts, visibility changes or hidden fields are set for them.
                LanraVexNews.ResourceManager resourceManager = new LanraVexNews.ResourceManager(Page);
                resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/library/css/bootstrap.min.css");
                resourceManager.RegisterStyleSheet("~/DesktopModules/LanraVexNews/css/bootstrap-datetimepicker.min.css");
            }
        }

        #endregion
    }
}
