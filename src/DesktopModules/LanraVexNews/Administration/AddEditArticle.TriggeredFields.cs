/*
 * Builds the article editor's custom-field section on each request: it decides which template
 * group applies, whether the show checkbox and the group dropdown appear, and which groups' field
 * tables are built. LoadCustomFieldSelection finds the group id through one fallback order used in
 * several places: the edited article's group, then the module's selected group, then the first
 * group template by position. It stores that id with SetTemplateGroupId, and the later steps read
 * it back through GetTemplateGroupId. On the first request it records the group in
 * hfPreviousCFTemplateID and LoadedTemplateGroupIds, and on postbacks it reads that hidden field
 * back to build each listed group again beside the current one. DisableTriggeredFields follows the
 * parent links in TemplateCustomFields depth-first, emptying and disabling dependent dropdowns and
 * checkbox lists and removing their LastTriggeredByList entries.
 */
#pragma warning disable 1591

namespace EvriRen.Modules.LanraVexNews.Administration {
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using DotNetNuke;
    using EvriRen.Modules.LanraVexNews.CustomFields;
    
    
    public partial class AddEditArticle : EvriRen.Modules.LanraVexnews.Library.AdminModuleBase {
        
        /// <summary>
        /// Without the CustomFields permission the method only hides pnlCustomFieldsSelect.
        /// Otherwise a postback works from the raw posted form values, while the first request
        /// works from the article, the module settings and the query string.
        /// </summary>
        void LoadCustomFieldSelection() {
            if (GetPermissions().CustomFields) {
                pnlCustomFieldsSelect.Visible = true;
                if (Page.IsPostBack) {
                    // The handler is called with null sender and arguments, so it runs
                    // unconditionally on every postback at this point, before the group is
                    // resolved.
                    cbShowCustomFields_CheckedChanged(null, null);
                    if (GetModuleSettings().CFEnableGroupSelection) {
                        bool isCFTypeUserDropDownList = false;
                        // Reads the raw posted value stored under the checkbox's UniqueID, not the
                        // control's state. "CFTypeDDL" sets the dropdown flag and "CFTypeCL" sets
                        // IsImageChanged. When nothing was posted under that key, both flags
                        // follow the module setting: selection type 2 sets both to true, and any
                        // other type leaves both false.
                        if ((Request.Form[cbShowCustomFields.UniqueID] != null)) {
                            isCFTypeUserDropDownList = Request.Form[cbShowCustomFields.UniqueID].ToString() == "CFTypeDDL";
                            IsImageChanged = Request.Form[cbShowCustomFields.UniqueID].ToString() == "CFTypeCL";
                        }
                        else {
                            isCFTypeUserDropDownList = (GetModuleSettings().CFUserSelectionType == 2);
                            IsImageChanged = isCFTypeUserDropDownList;
                        }
                        if (isCFTypeUserDropDownList || IsImageChanged) {
                            int templateGroupId;
                            // A posted group id that parses is used directly. A posted value that
                            // does not parse falls back to the usual order: the article's group in
                            // edit mode, then the module's selected group, then the first group by
                            // position.
                            if ((Request.Form[ddlCFgroup.UniqueID] != null)) {
                                if (Int32.TryParse(Request.Form[ddlCFgroup.UniqueID].ToString(), out templateGroupId)) {
                                    SetTemplateGroupId(templateGroupId);
                                } 
                                else {
                                    if (this.IsArticleEditMode) {
                                        if (this.Article_EDITING.CFGroupeID != null) {
                                            SetTemplateGroupId(this.Article_EDITING.CFGroupeID.Value);
                                        }
                                        else {
                                            if ((GetModuleSettings().CFSelectedGroup != null)) {
                                                SetTemplateGroupId(GetModuleSettings().CFSelectedGroup.Value);
                                            }
                                            else {
                                                SetTemplateGroupId(CustomFieldsDB.GetFirstCFTemplateIDByPosition(PortalId, CFTemplateType.Group));
                                            }
                                        }
                                    }
                                    else {
                                        if ((GetModuleSettings().CFSelectedGroup != null)) {
                                            SetTemplateGroupId(GetModuleSettings().CFSelectedGroup.Value);
                                        }
                                        else {
                                            SetTemplateGroupId(CustomFieldsDB.GetFirstCFTemplateIDByPosition(PortalId, CFTemplateType.Group));
                                        }
                                    }
                                }
                                // The list is cleared and refilled from the portal's group
                                // templates, and the current id is selected only if it appears
                                // among them. With no templates, a single disabled item with value
                                // 0 is added.
                                ddlCFgroup.Items.Clear();
                                var cftemplates = CustomFieldsDB.GetCustomFieldTemplates(PortalId, CFTemplateType.Group);
                                if (cftemplates.Count > 0) {
                                    foreach (CfTemplateItem cft in cftemplates) {
                                        ddlCFgroup.Items.Add(new ListItem(cft.Name, cft.Id.ToString()));
                                    }
                                    if ((ddlCFgroup.Items.FindByValue(GetTemplateGroupId().ToString()) != null)) {
                                        ddlCFgroup.SelectedValue = GetTemplateGroupId().ToString();
                                    }
                                }
                                else {
                                    ddlCFgroup.Items.Add(new ListItem(_("No Group Found"), "0"));
                                    ddlCFgroup.Enabled = false;
                                }
                            }
                            else {
                                // No group id was posted here, so the list is refilled before the
                                // fallback order below sets the id. The selection made at this
                                // point therefore uses the id held beforehand. The shared block
                                // after both branches selects the resolved id again when it is
                                // listed.
                                ddlCFgroup.Items.Clear();
                                var cftemplates = CustomFieldsDB.GetCustomFieldTemplates(PortalId, CFTemplateType.Group);
                                if (cftemplates.Count > 0) {
                                    foreach (CfTemplateItem cft in cftemplates) {
                                        ddlCFgroup.Items.Add(new ListItem(cft.Name, cft.Id.ToString()));
                                    }
                                    if ((ddlCFgroup.Items.FindByValue(GetTemplateGroupId().ToString()) != null)) {
                                        ddlCFgroup.SelectedValue = GetTemplateGroupId().ToString();
                                    }
                                }
                                else {
                                    ddlCFgroup.Items.Add(new ListItem(_("No Group Found"), "0"));
                                    ddlCFgroup.Enabled = false;
                                }
                                if (this.IsArticleEditMode) {
                                    if (Article_EDITING.CFGroupeID != null) {
                                        SetTemplateGroupId(Article_EDITING.CFGroupeID.Value);
                                    }
                                    else {
                                        if ((GetModuleSettings().CFSelectedGroup != null)) {
                                            SetTemplateGroupId(GetModuleSettings().CFSelectedGroup.Value);
                                        }
                                        else {
                                            SetTemplateGroupId(CustomFieldsDB.GetFirstCFTemplateIDByPosition(PortalId, CFTemplateType.Group));
                                        }
                                    }
                                }
                                else {
                                    if ((GetModuleSettings().CFSelectedGroup != null)) {
                                        SetTemplateGroupId(GetModuleSettings().CFSelectedGroup.Value);
                                    }
                                    else {
                                        SetTemplateGroupId(CustomFieldsDB.GetFirstCFTemplateIDByPosition(PortalId, CFTemplateType.Group));
                                    }
                                }
                            }
                        }
                    }
                    else {
                        // With group selection switched off, the dropdown is not filled. The flags
                        // are worked out the same way only to decide whether to run the checkbox
                        // handler a second time.
                        bool isCFTypeUserDropDownList = false;
                        if ((Request.Form[cbShowCustomFields.UniqueID] != null)) {
                            isCFTypeUserDropDownList = Request.Form[cbShowCustomFields.UniqueID].ToString() == "CFTypeDDL";
                            IsImageChanged = Request.Form[cbShowCustomFields.UniqueID].ToString() == "CFTypeCL";
                        }
                        else {
                            isCFTypeUserDropDownList = (GetModuleSettings().CFUserSelectionType == 2);
                            IsImageChanged = isCFTypeUserDropDownList;
                        }
                        if ((!isCFTypeUserDropDownList 
                                    && (!IsImageChanged == true))) {
                            cbShowCustomFields_CheckedChanged(null, null);
                        }
                        // In this branch the group always comes from the fallback order and never
                        // from a posted value.
                        if (this.IsArticleEditMode) {
                            if (Article_EDITING.CFGroupeID != null) {
                                SetTemplateGroupId(Article_EDITING.CFGroupeID.Value);
                            }
                            else {
                                if ((GetModuleSettings().CFSelectedGroup != null)) {
                                    SetTemplateGroupId(GetModuleSettings().CFSelectedGroup.Value);
                                }
                                else {
                                    SetTemplateGroupId(CustomFieldsDB.GetFirstCFTemplateIDByPosition(PortalId, CFTemplateType.Group));
                                }
                            }
                        }
                        else {
                            if ((GetModuleSettings().CFSelectedGroup != null)) {
                                SetTemplateGroupId(GetModuleSettings().CFSelectedGroup.Value);
                            }
                            else {
                                SetTemplateGroupId(CustomFieldsDB.GetFirstCFTemplateIDByPosition(PortalId, CFTemplateType.Group));
                            }
                        }
                    }
                    // A group id of 0 hides the whole selection panel and builds no field table.
                    if ((GetTemplateGroupId() != 0)) {
                        if ((ddlCFgroup.Items.FindByValue(GetTemplateGroupId().ToString()) != null)) {
                            ddlCFgroup.SelectedValue = GetTemplateGroupId().ToString();
                            // SelectedTemplateGroupId is updated only when the id is among the
                            // dropdown's items; otherwise it keeps its earlier value.
                            SelectedTemplateGroupId = GetTemplateGroupId();
                        }
                        if ((Request.Form[hfPreviousCFTemplateID.UniqueID] != null)) {
                            int previousTemplateId = 0;
                            // The hidden field holds comma-separated group ids; empty entries are
                            // dropped and entries that do not parse are skipped. Example: "3,5"
                            // with current group 5 builds group 3 with the flag true and group 5
                            // with false, records both, and the check after the loop finds 5
                            // already loaded. With "3" alone and current group 5, group 3 is built
                            // with true and group 5 is built by that later check.
                            string[] previousTemplateIds = Request.Form[hfPreviousCFTemplateID.UniqueID].ToString().Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            if (previousTemplateIds.Length > 0) {
                                foreach (string id in previousTemplateIds) {
                                    if (Int32.TryParse(id, out previousTemplateId)) {
                                        // An earlier group other than the current one is built
                                        // with the second argument true, and the current group
                                        // with false. An id listed twice is built twice, though
                                        // LoadedTemplateGroupIds keeps a single entry for it.
                                        if ((previousTemplateId != GetTemplateGroupId())) {
                                            BuildCustomFieldsTable(previousTemplateId, true);
                                            BuildLocalizedCustomFields(previousTemplateId);
                                        }
                                        else {
                                            BuildCustomFieldsTable(GetTemplateGroupId(), false);
                                            BuildLocalizedCustomFields(GetTemplateGroupId());
                                        }
                                        // Each parsed id is recorded once, so the check after the
                                        // loop can tell whether the current group was already
                                        // built.
                                        if (!LoadedTemplateGroupIds.Contains(previousTemplateId)) {
                                            LoadedTemplateGroupIds.Add(previousTemplateId);
                                        }
                                    }
                                }
                                // This step builds the current group even when the hidden field
                                // did not list it.
                                if (!LoadedTemplateGroupIds.Contains(GetTemplateGroupId())) {
                                    BuildCustomFieldsTable(GetTemplateGroupId(), false);
                                    BuildLocalizedCustomFields(GetTemplateGroupId());
                                    LoadedTemplateGroupIds.Add(GetTemplateGroupId());
                                }
                            }
                            else {
                                // Reached when the field was posted but held no entries after
                                // splitting, for example only commas, so only the current group is
                                // built.
                                BuildCustomFieldsTable(GetTemplateGroupId(), false);
                                BuildLocalizedCustomFields(GetTemplateGroupId());
                                if (!LoadedTemplateGroupIds.Contains(GetTemplateGroupId())) {
                                    LoadedTemplateGroupIds.Add(GetTemplateGroupId());
                                }
                            }
                        }
                        else {
                            // No hidden field was posted, so only the current group is built.
                            BuildCustomFieldsTable(GetTemplateGroupId(), false);
                            BuildLocalizedCustomFields(GetTemplateGroupId());
                            if (!LoadedTemplateGroupIds.Contains(GetTemplateGroupId())) {
                                LoadedTemplateGroupIds.Add(GetTemplateGroupId());
                            }
                        }
                    }
                    else {
                        pnlCustomFieldsSelect.Visible = false;
                    }
                }
                else {
                    // On the first request, outside edit mode, a selectedarticle query value loads
                    // that article into Article_EDITING for the rest of this method. It is set
                    // back to null at the end only when Article_EDITING was null before. An
                    // existing value is replaced and not restored.
                    bool selectedArticleLoaded = false;
                    if (!this.IsArticleEditMode 
                                && (Request.QueryString["selectedarticle"] != null)) {
                        int selectedArticleId;
                        // A query value that does not parse is ignored, and Article_EDITING is
                        // left as it was.
                        if (Int32.TryParse(Request.QueryString["selectedarticle"].ToString(), out selectedArticleId)) {
                            if ((Article_EDITING == null)) {
                                selectedArticleLoaded = true;
                            }
                            Article_EDITING = NewsDataController.GetArticle(selectedArticleId, PortalId, PortalSettings, GetNewsPortalConfig().DaylightSavingTime);
                        }
                    }
                    // Selection types 0 and 1 show the show/hide checkbox row. Type 0 starts it
                    // unchecked and type 1 checked, and an edited article that already has a group
                    // always starts checked. Type 2 checks the box without changing that row's
                    // visibility, and any other value leaves the checkbox alone.
                    if ((GetModuleSettings().CFUserSelectionType == 0) 
                                || (GetModuleSettings().CFUserSelectionType == 1)) {
                        tblShowHideCustomFields.Visible = true;
                        if (this.IsArticleEditMode) {
                            if (Article_EDITING.CFGroupeID != null) {
                                cbShowCustomFields.Checked = true;
                            }
                            else {
                                cbShowCustomFields.Checked = (GetModuleSettings().CFUserSelectionType == 0 ? false : true);
                            }
                        }
                        else {
                            cbShowCustomFields.Checked = (GetModuleSettings().CFUserSelectionType == 0 ? false : true);
                        }
                    }
                    else if ((GetModuleSettings().CFUserSelectionType == 2)) {
                        cbShowCustomFields.Checked = true;
                    }
                    // Uses the same fallback order as the postback branch: the edited article's
                    // group, then the module's selected group, then the first group by position.
                    if (this.IsArticleEditMode) {
                        if ((Article_EDITING.CFGroupeID != null)) {
                            SetTemplateGroupId(Article_EDITING.CFGroupeID.Value);
                        }
                        else if ((GetModuleSettings().CFSelectedGroup != null)) {
                            SetTemplateGroupId(GetModuleSettings().CFSelectedGroup.Value);
                        }
                        else {
                            SetTemplateGroupId(CustomFieldsDB.GetFirstCFTemplateIDByPosition(PortalId, CFTemplateType.Group));
                        }
                    }
                    else if ((GetModuleSettings().CFSelectedGroup != null)) {
                        SetTemplateGroupId(GetModuleSettings().CFSelectedGroup.Value);
                    }
                    else {
                        SetTemplateGroupId(CustomFieldsDB.GetFirstCFTemplateIDByPosition(PortalId, CFTemplateType.Group));
                    }
                    if (GetTemplateGroupId() != 0) {
                        // Unlike the postback path, the list is not cleared before filling, so
                        // these items are added after any items it already holds.
                        if (GetModuleSettings().CFEnableGroupSelection) {
                            tblCFGroupSelection.Visible = true;
                            var cftemplates = CustomFieldsDB.GetCustomFieldTemplates(PortalId, CFTemplateType.Group);
                            if (cftemplates.Count > 0) {
                                foreach (CfTemplateItem cft in cftemplates) {
                                    ddlCFgroup.Items.Add(new ListItem(cft.Name, cft.Id.ToString()));
                                }
                                if ((ddlCFgroup.Items.FindByValue(GetTemplateGroupId().ToString()) != null)) {
                                    ddlCFgroup.SelectedValue = GetTemplateGroupId().ToString();
                                    // For an article revision whose article already has a group,
                                    // the dropdown is disabled, so the group is shown but cannot
                                    // be selected.
                                    if (IS_ARTICLE_REVISION) {
                                        if ((Article_EDITING.CFGroupeID != null)) {
                                            ddlCFgroup.Enabled = false;
                                        }
                                    }
                                }
                                // The hidden field and LoadedTemplateGroupIds hold the values the
                                // postback branch reads back to rebuild this group. They are set
                                // even when the id was not found in the list.
                                hfPreviousCFTemplateID.Value = GetTemplateGroupId().ToString();
                                LoadedTemplateGroupIds.Add(GetTemplateGroupId());
                            }
                            else {
                                // With no group templates the panel is hidden, but the field table
                                // below can still be built for the resolved id.
                                pnlCustomFieldsSelect.Visible = false;
                            }
                        }
                        else {
                            hfPreviousCFTemplateID.Value = GetTemplateGroupId().ToString();
                            LoadedTemplateGroupIds.Add(GetTemplateGroupId());
                            tblCFGroupSelection.Visible = false;
                        }
                        // On the first request, fields are built only when the checkbox is checked
                        // or the selection type is 2; otherwise only the group id is recorded.
                        if (cbShowCustomFields.Checked || (GetModuleSettings().CFUserSelectionType == 2)) {
                            BuildCustomFieldsTable(GetTemplateGroupId(), false);
                            BuildLocalizedCustomFields(GetTemplateGroupId());
                        }
                    }
                    else {
                        pnlCustomFieldsSelect.Visible = false;
                    }
                    // Undoes the temporary load from the query string, so code running after this
                    // method sees the editor's own article state.
                    if (selectedArticleLoaded) {
                        Article_EDITING = null;
                    }
                }
            }
            else {
                pnlCustomFieldsSelect.Visible = false;
            }
        }
        
        /// <summary>
        /// Clears and disables, depth-first, every field whose ParentIDs lists parentID, then every
        /// field below those. ParentIDs is matched as a comma-wrapped list: for parentID 4 the
        /// filter is ParentIDs LIKE '%,4,%' AND CustomFieldID &lt;&gt; 4, which matches ",4,9," but
        /// not ",14,". The control looked up for each child is chosen by the customFieldTypeID
        /// argument, not by the child's row, and that same type is passed down the recursion. Other
        /// type ids do nothing. Only the field itself is excluded from its own children, so the
        /// parent links must not form a longer loop, or the recursion does not end.
        /// </summary>
        private void DisableTriggeredFields(int parentID, int templateGroupId, int customFieldTypeID) {
            DataRow[] childCustomfields = TemplateCustomFields.Tables[0].Select(("ParentIDs LIKE '%," 
                            + (parentID + (",%' AND CustomFieldID <> " 
                            + parentID)))) ;
            if (childCustomfields.Length > 0) {
                foreach (DataRow cf in childCustomfields) {
                    switch (customFieldTypeID) {
                        case (int)CFType.DropDownList:
                            // Control ids follow the pattern group_field_ddl; group 2 and field 7
                            // give "2_7_ddl". A child with no such control is skipped, together
                            // with everything below it.
                            DropDownList ddl = ((DropDownList)(phCustomFields.FindControl((templateGroupId + ("_" 
                                            + (cf["CustomFieldId"].ToString() + "_ddl"))))));
                            if ((ddl != null)) {
                                // Descendants are emptied before this control, so in a chain A to
                                // B to C, C is cleared first.
                                DisableTriggeredFields(System.Convert.ToInt32(cf["CustomFieldId"]), templateGroupId, (int)CFType.DropDownList);
                                // When present, the item with value "-1" is kept as the only
                                // entry; otherwise the list is left empty.
                                if ((ddl.Items.FindByValue("-1") != null)) {
                                    ListItem emptyItem = ddl.Items.FindByValue("-1");
                                    ddl.Items.Clear();
                                    ddl.Items.Add(emptyItem);
                                    ddl.Enabled = false;
                                }
                                else {
                                    ddl.Items.Clear();
                                    ddl.Enabled = false;
                                }
                                // Removes only the first LastTriggeredByList entry that links this
                                // parent to this child as a dropdown. The break stops the loop
                                // right after RemoveAt, so no later index is read after the list
                                // has shifted.
                                for (int i = 0; (i < LastTriggeredByList.Count); i = (i + 1)) {
                                    if ((LastTriggeredByList[i].CustomFieldTypeID == (int)CFType.DropDownList 
                                                && (LastTriggeredByList[i].TriggerdByCustomFieldID == parentID 
                                                && (LastTriggeredByList[i].TriggeredCustomFieldID == System.Convert.ToInt32(cf["CustomFieldId"]))))) {
                                        LastTriggeredByList.RemoveAt(i);
                                        break;
                                    }
                                }
                            }
                            break;
                        case (int)CFType.CheckBoxList:
                            // Checkbox lists use the id pattern group_field_cbl and are handled
                            // the same way, depth-first.
                            CheckBoxList cbl = ((CheckBoxList)(phCustomFields.FindControl((templateGroupId + ("_" 
                                            + (cf["CustomFieldId"].ToString() + "_cbl"))))));
                            if ((cbl != null)) {
                                DisableTriggeredFields(System.Convert.ToInt32(cf["CustomFieldId"]), templateGroupId, (int)CFType.CheckBoxList);
                                // The element whose id is group_field_cblrfv1_ followed by the
                                // module id is hidden through its display style when it exists.
                                // The list is then emptied and disabled, and its first matching
                                // trigger entry is removed, as for dropdowns.
                                HtmlGenericControl div_ch_ctrl = ((HtmlGenericControl)(phCustomFields.FindControl((templateGroupId + ("_" 
                                                + (cf["CustomFieldId"].ToString() + ("_cblrfv1_" 
                                                + base.ModuleId))))))) ;
                                if ((div_ch_ctrl != null)) {
                                    div_ch_ctrl.Style["display"] = "none";
                                }
                                cbl.Items.Clear();
                                cbl.Enabled = false;
                                for (int i = 0; (i < LastTriggeredByList.Count); i = (i + 1)) {
                                    if ((LastTriggeredByList[i].CustomFieldTypeID == (int)CFType.CheckBoxList 
                                                && (LastTriggeredByList[i].TriggerdByCustomFieldID == parentID 
                                                && (LastTriggeredByList[i].TriggeredCustomFieldID == System.Convert.ToInt32(cf["CustomFieldId"]))))) {
                                        LastTriggeredByList.RemoveAt(i);
                                        break;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
