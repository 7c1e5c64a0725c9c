/*
 * Handles postbacks from custom-field drop-down lists and checkbox lists on the article edit form,
 * and refills, clears or disables the child fields that depend on them. Each handler reads the
 * template group and field id from the sender's control ID, which is shaped "group_field_suffix".
 * It finds child fields as rows of TemplateCustomFields whose ParentCustomFieldID is the changed
 * field, and gets the options each child may offer from
 * CustomFieldsDB.GetMultiControlsElementsByParent. LastTriggeredByList is shared state that
 * records which parent selection last filled each child; both handlers replace the record for each
 * parent/child pair they touch. The two private helpers clear and disable child checkbox lists and
 * hide their required markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvriRen.Modules.LanraVexnews.Library;
using EvriRen.Modules.LanraVexNews.CustomFields;
using System.Data;

namespace EvriRen.Modules.LanraVexNews.Administration
{
    public partial class AddEditArticle : AdminModuleBase
    {
        /// <summary>
        /// Drop-down handler. It does nothing unless the sender's ID parses and
        /// hfLastSelectedIndexChanged names the same field, so postbacks raised for other
        /// drop-downs leave the children alone.
        /// </summary>
        protected void ddlSelectedIndexChangedCF(object sender, EventArgs e)
        {
            if (sender is DropDownList)
            {
                DropDownList ddl = ((DropDownList)sender);
                if (ddl != null)
                {
                    int templateGroupId = 0;
                    int changedFieldId = 0;
                    // An ID such as "5_12_ddl" splits into ["5","12","ddl"], giving template group
                    // 5 and changed field 12. Any ID whose first two parts are not integers skips
                    // all work.
                    String[] s = ddl.ID.Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (s.Length > 1 && Int32.TryParse(s[0], out templateGroupId) && Int32.TryParse(s[1], out changedFieldId))
                    {
                        // An empty hidden value skips the handler. A non-empty value that is not
                        // numeric makes Convert.ToInt32 throw.
                        if (hfLastSelectedIndexChanged.Value != "" && Convert.ToInt32(hfLastSelectedIndexChanged.Value) == changedFieldId)
                        {
                            // An empty selection or the placeholder value "0" means nothing is
                            // chosen, so every drop-down child is emptied and disabled instead of
                            // being refilled.
                            if (String.IsNullOrEmpty(ddl.SelectedValue) || ddl.SelectedValue == "0")
                            {
                                // For field 12 the filter reads "ParentCustomFieldID=12 AND
                                // CustomFieldID<>12 AND CustomFieldTypeID=20". It takes direct
                                // children only and leaves out a row that names itself as its own
                                // parent.
                                DataRow[] drs = TemplateCustomFields.Tables[0].Select("ParentCustomFieldID=" + changedFieldId.ToString() + " AND CustomFieldID<>" + changedFieldId.ToString() + " AND CustomFieldTypeID=20");
                                if (drs.Length > 0)
                                {
                                    foreach (DataRow dr in drs)
                                    {
                                        DropDownList ddlRecursive = (DropDownList)phCustomFields.FindControl(templateGroupId + "_" + dr["CustomFieldID"].ToString() + "_ddl");
                                        if (ddlRecursive != null)
                                        {
                                            // The child's id goes to DisableTriggeredFields before
                                            // the child's own items are cleared.
                                            DisableTriggeredFields(Convert.ToInt32(dr["CustomFieldID"]), templateGroupId, (int)CFType.DropDownList);
                                            // Only the existing "0" item is kept, so the disabled
                                            // list still shows its prompt. A list with no such
                                            // item ends up with no items at all.
                                            if (ddlRecursive.Items.FindByValue("0") != null)
                                            {
                                                ListItem li = ddlRecursive.Items.FindByValue("0");
                                                ddlRecursive.Items.Clear();
                                                ddlRecursive.Items.Add(li);
                                            }
                                            else
                                            {
                                                ddlRecursive.Items.Clear();
                                            }
                                            ddlRecursive.Enabled = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A real value is selected, so the option rows for the children
                                // are fetched, filtered by that value. The loop below assumes that
                                // all rows for one child come next to each other in the list.
                                List<CFMultiElementInfo> ddlMultiElementInfos = CustomFieldsDB.GetMultiControlsElementsByParent(changedFieldId, Convert.ToInt32(ddl.SelectedValue), (int)CFType.DropDownList, templateGroupId, String.Empty, LanguageCode);
                                if (ddlMultiElementInfos.Any())
                                {
                                    // selval keeps the child's previous selection so it can be
                                    // restored if the rebuilt list still offers that value.
                                    String selval = String.Empty;
                                    for (int i = 0; i < ddlMultiElementInfos.Count; i++)
                                    {
                                        CFMultiElementInfo multiElementInfo = ddlMultiElementInfos[i];
                                        DropDownList ddlRecursive = (DropDownList)phCustomFields.FindControl(templateGroupId + "_" + multiElementInfo.CustomFieldID + "_ddl");
                                        if (ddlRecursive != null)
                                        {
                                            selval = ddlRecursive.SelectedValue;
                                            if (ddlRecursive.Items.FindByValue("0") != null)
                                            {
                                                ListItem li = ddlRecursive.Items.FindByValue("0");
                                                ddlRecursive.Items.Clear();
                                                ddlRecursive.Items.Add(li);
                                            }
                                            else
                                            {
                                                ddlRecursive.Items.Clear();
                                                // Unlike the clearing branches, this branch always
                                                // leaves a localized "- SelectOne -" placeholder
                                                // with value "0" at the top of the rebuilt list.
                                                ddlRecursive.Items.Add(new ListItem("- " + EDNNLocalization.GetString("SelectOne") + " -", "0"));
                                            }
                                            // A row with FieldElementID 0 means the child has no
                                            // options for this parent value. The child stays
                                            // disabled and holds only the placeholder.
                                            if (multiElementInfo.FieldElementID == 0)
                                            {
                                                ddlRecursive.Enabled = false;
                                            }
                                            else
                                            {
                                                ddlRecursive.Enabled = true;
                                                // The inner loop takes every consecutive row for the
                                                // same child and moves i forward with it. When it
                                                // meets a different child it steps i back once, so
                                                // the outer i++ lands on that child's first row. For
                                                // rows [A1, A2, B1] starting at i=0: A1 and A2 are
                                                // added, i becomes 2, B1 differs, i drops to 1, and
                                                // the outer loop resumes at i=2 with B1.
                                                for (int j = i; j < ddlMultiElementInfos.Count; j++)
                                                {
                                                    if (multiElementInfo.CustomFieldID != ddlMultiElementInfos[j].CustomFieldID)
                                                    {
                                                        i--;
                                                        break;
                                                    }
                                                    i++;
                                                    ddlRecursive.Items.Add(new ListItem(ddlMultiElementInfos[j].Text, ddlMultiElementInfos[j].FieldElementID.ToString()));
                                                }
                                                // If the previous value is gone from the rebuilt
                                                // list, the placeholder stays selected.
                                                if (ddlRecursive.Items.FindByValue(selval) != null)
                                                {
                                                    ddlRecursive.SelectedValue = selval;
                                                }
                                            }
                                            // Removes at most one existing drop-down record for
                                            // this parent and child, so that the record added next
                                            // replaces it.
                                            for (int k = 0; k < LastTriggeredByList.Count; k++)
                                            {
                                                if (LastTriggeredByList[k].CustomFieldTypeID == (int)CFType.DropDownList && LastTriggeredByList[k].TriggerdByCustomFieldID == changedFieldId && LastTriggeredByList[k].TriggeredCustomFieldID == multiElementInfo.CustomFieldID)
                                                {
                                                    LastTriggeredByList.RemoveAt(k);
                                                    break;
                                                }
                                            }
                                            // The new record stores the parent field, its selected
                                            // value and the child that this selection filled.
                                            CFLastTriggerdByList newCFLastTriggerdBy = new CFLastTriggerdByList();
                                            newCFLastTriggerdBy.TriggerdByCustomFieldID = changedFieldId;
                                            newCFLastTriggerdBy.TriggerdBySelectedValue = Convert.ToInt32(ddl.SelectedValue);
                                            newCFLastTriggerdBy.TriggeredCustomFieldID = multiElementInfo.CustomFieldID;
                                            newCFLastTriggerdBy.CustomFieldTypeID = (int)CFType.DropDownList;
                                            // Contains uses the equality that CFLastTriggerdByList
                                            // defines. It keeps an equal record from being added
                                            // twice.
                                            if (!LastTriggeredByList.Contains(newCFLastTriggerdBy))
                                            {
                                                LastTriggeredByList.Add(newCFLastTriggerdBy);
                                            }

                                            // If the child ended without a real selection, its own
                                            // drop-down children (grandchildren of the changed
                                            // field) are cleared and disabled. Their trigger
                                            // records from this child are also dropped. Only this
                                            // one level is handled here; deeper levels are left to
                                            // DisableTriggeredFields.
                                            if (String.IsNullOrEmpty(ddlRecursive.SelectedValue) || ddlRecursive.SelectedValue == "0")
                                            {
                                                DataRow[] grandchildRows = TemplateCustomFields.Tables[0].Select("ParentCustomFieldID=" + multiElementInfo.CustomFieldID + " AND CustomFieldID<>" + multiElementInfo.CustomFieldID + " AND CustomFieldTypeID=20");
                                                if (grandchildRows.Length > 0)
                                                {
                                                    foreach (DataRow dr in grandchildRows)
                                                    {
                                                        DropDownList ddlCRecursive = (DropDownList)phCustomFields.FindControl(templateGroupId + "_" + dr["CustomFieldID"].ToString() + "_ddl");
                                                        if (ddlCRecursive != null)
                                                        {
                                                            DisableTriggeredFields(Convert.ToInt32(dr["CustomFieldID"]), templateGroupId, (int)CFType.DropDownList);
                                                            if (ddlCRecursive.Items.FindByValue("0") != null)
                                                            {
                                                                ListItem li = ddlCRecursive.Items.FindByValue("0");
                                                                ddlCRecursive.Items.Clear();
                                                                ddlCRecursive.Items.Add(li);
                                                            }
                                                            else
                                                            {
                                                                ddlCRecursive.Items.Clear();
                                                                ddlCRecursive.Items.Add(new ListItem("- " + EDNNLocalization.GetString("SelectOne") + " -", "0"));
                                                            }
                                                            ddlCRecursive.Enabled = false;
                                                            // The grandchild is no longer filled from this
                                                            // child, so the first record linking the two is
                                                            // removed.
                                                            for (int j = 0; j < LastTriggeredByList.Count; j++)
                                                            {
                                                                if (LastTriggeredByList[j].CustomFieldTypeID == (int)CFType.DropDownList && LastTriggeredByList[j].TriggerdByCustomFieldID == multiElementInfo.CustomFieldID && LastTriggeredByList[j].TriggeredCustomFieldID == Convert.ToInt32(dr["CustomFieldID"]))
                                                                {
                                                                    LastTriggeredByList.RemoveAt(j);
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The selected value has no option rows at all, so the
                                    // drop-down children are emptied and disabled, just as when
                                    // nothing is selected.
                                    DataRow[] childRows = TemplateCustomFields.Tables[0].Select("ParentCustomFieldID=" + changedFieldId.ToString() + " AND CustomFieldID<>" + changedFieldId.ToString() + " AND CustomFieldTypeID=20");
                                    if (childRows.Length > 0)
                                    {
                                        foreach (DataRow dr in childRows)
                                        {
                                            DropDownList ddlRecursive = (DropDownList)phCustomFields.FindControl(templateGroupId + "_" + dr["CustomFieldID"].ToString() + "_ddl");
                                            if (ddlRecursive != null)
                                            {
                                                DisableTriggeredFields(Convert.ToInt32(dr["CustomFieldID"]), templateGroupId, (int)CFType.DropDownList);
                                                if (ddlRecursive.Items.FindByValue("0") != null)
                                                {
                                                    ListItem li = ddlRecursive.Items.FindByValue("0");
                                                    ddlRecursive.Items.Clear();
                                                    ddlRecursive.Items.Add(li);
                                                }
                                                else
                                                {
                                                    ddlRecursive.Items.Clear();
                                                }
                                                ddlRecursive.Enabled = false;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checkbox-list handler. Unlike the drop-down handler it does not check
        /// hfLastSelectedIndexChanged; it acts on any sender whose ID parses.
        /// </summary>
        protected void cblSelectedIndexChangedCF(object sender, EventArgs e)
        {
            if (sender is CheckBoxList)
            {
                CheckBoxList cbl = ((CheckBoxList)sender);
                if (cbl != null)
                {
                    int templateGroupId = 0;
                    int changedFieldId = 0;
                    String[] s = cbl.ID.Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (s.Length > 1 && Int32.TryParse(s[0], out templateGroupId) && Int32.TryParse(s[1], out changedFieldId))
                    {
                        // Collects the distinct checked values that parse as integers. Items with
                        // non-numeric values are ignored.
                        List<int> selectedValuesList = new List<int>();
                        for (int i = 0; i < cbl.Items.Count; i++)
                        {
                            int selectedValue = 0;
                            if (cbl.Items[i].Selected && Int32.TryParse(cbl.Items[i].Value, out selectedValue) && !selectedValuesList.Contains(selectedValue))
                            {
                                selectedValuesList.Add(selectedValue);
                            }
                        }
                        // With no valid checked values, the else branch at the end resets every
                        // checkbox-list child.
                        if (selectedValuesList.Count > 0)
                        {
                            // The selected values and a comma separator are passed to
                            // StringHelpers.ToString to build the filter string sent to the
                            // lookup.
                            String selectedCBLItems = StringHelpers.ToString(selectedValuesList, ',');
                            // Passes 0 as the single parent value. The set of checked items
                            // travels in the selection string instead.
                            List<CFMultiElementInfo> cblMultiElementInfos = CustomFieldsDB.GetMultiControlsElementsByParent(changedFieldId, 0, (int)CFType.CheckBoxList, templateGroupId, selectedCBLItems, LanguageCode);
                            if (cblMultiElementInfos.Any())
                            {
                                // The list starts with every checkbox-list child
                                // (CustomFieldTypeID 23) of the changed field. Each child that
                                // receives rows and whose control is found is struck off, and
                                // whatever remains is reset after the loop.
                                List<int> deleteChildCheckBoxes = new List<int>();
                                DataRow[] drChilds = TemplateCustomFields.Tables[0].Select("ParentCustomFieldID=" + changedFieldId.ToString() + " AND CustomFieldID<>" + changedFieldId.ToString() + " AND CustomFieldTypeID=23");
                                for (int i = 0; i < drChilds.Length; i++)
                                {
                                    DataRow dr = drChilds[i];
                                    deleteChildCheckBoxes.Add((int)dr["CustomFieldID"]);
                                }
                                for (int i = 0; i < cblMultiElementInfos.Count; i++)
                                {
                                    CFMultiElementInfo multiElementInfo = cblMultiElementInfos[i];
                                    CheckBoxList cblNested = (CheckBoxList)phCustomFields.FindControl(templateGroupId + "_" + multiElementInfo.CustomFieldID + "_cbl");
                                    if (cblNested != null)
                                    {
                                        deleteChildCheckBoxes.Remove(multiElementInfo.CustomFieldID);
                                        // Checked items in the child are saved before it is
                                        // rebuilt, so that they can be re-checked afterwards.
                                        List<int> selectedNestedCBLItems = new List<int>();
                                        for (int j = 0; j < cblNested.Items.Count; j++)
                                        {
                                            int selectedValue = 0;
                                            if (cblNested.Items[j].Selected && Int32.TryParse(cblNested.Items[j].Value, out selectedValue) && !selectedNestedCBLItems.Contains(selectedValue))
                                            {
                                                selectedNestedCBLItems.Add(selectedValue);
                                            }
                                        }
                                        cblNested.Items.Clear();
                                        // No options for the current selection. The child is
                                        // disabled, its required marker is hidden, and its id goes
                                        // to DisableTriggeredFields.
                                        if (multiElementInfo.FieldElementID == 0)
                                        {
                                            cblNested.Items.Clear();
                                            cblNested.Enabled = false;
                                            // The marker's ID is formed as group_field_cblrfv1_
                                            // followed by ModuleId, for example "5_12_cblrfv1_" +
                                            // ModuleId.
                                            HtmlGenericControl rfNested = (HtmlGenericControl)phCustomFields.FindControl(templateGroupId + "_" + multiElementInfo.CustomFieldID + "_cblrfv1_" + ModuleId);
                                            if (rfNested != null)
                                            {
                                                rfNested.Style["display"] = "none";
                                            }

                                            DisableTriggeredFields(multiElementInfo.CustomFieldID, templateGroupId, (int)CFType.CheckBoxList);
                                        }
                                        else
                                        {
                                            cblNested.Enabled = true;
                                            // Uses the same grouping trick as the drop-down loop:
                                            // it takes the consecutive rows for this child, then
                                            // steps i back once at the next child.
                                            for (int j = i; j < cblMultiElementInfos.Count; j++)
                                            {
                                                if (multiElementInfo.CustomFieldID != cblMultiElementInfos[j].CustomFieldID)
                                                {
                                                    i--;
                                                    break;
                                                }
                                                i++;
                                                ListItem nestedItem = new ListItem();
                                                // The text carries HTML, a leading non-breaking
                                                // space and a trailing line break, so each option
                                                // shows on its own line.
                                                nestedItem.Text = "&nbsp;" + cblMultiElementInfos[j].Text + "<br />";
                                                nestedItem.Value = cblMultiElementInfos[j].FieldElementID.ToString();
                                                // Each option gets a client-side click handler. It
                                                // receives the module id, the checkbox-list type,
                                                // the group, the parent and child field ids, the
                                                // checked state and the element itself.
                                                nestedItem.Attributes.Add("onclick", "javascript:ResetCountCheckboxes(" + ModuleId + "," + (int)CFType.CheckBoxList + "," + templateGroupId + "," + changedFieldId + "," + multiElementInfo.CustomFieldID + ",this.checked,this);");
                                                cblNested.Items.Add(nestedItem);
                                            }
                                            // Re-checks the saved values that are still offered. A
                                            // saved value that is no longer in the list is
                                            // dropped.
                                            if (selectedNestedCBLItems.Count > 0)
                                            {
                                                foreach (int val in selectedNestedCBLItems)
                                                {
                                                    foreach (ListItem li in cblNested.Items)
                                                    {
                                                        if (li.Value == val.ToString())
                                                        {
                                                            li.Selected = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            HtmlGenericControl rfNested = (HtmlGenericControl)phCustomFields.FindControl(templateGroupId + "_" + multiElementInfo.CustomFieldID + "_cblrfv1_" + ModuleId);
                                            if (rfNested != null)
                                            {
                                                // The required marker is shown again because the
                                                // child now has options.
                                                rfNested.Style["display"] = "inline";
                                            }
                                        }
                                        // Replaces the checkbox-list record for this parent/child
                                        // pair. The new record stores the comma-joined selection
                                        // instead of a single value.
                                        for (int k = 0; k < LastTriggeredByList.Count; k++)
                                        {
                                            if (LastTriggeredByList[k].CustomFieldTypeID == (int)CFType.CheckBoxList && LastTriggeredByList[k].TriggerdByCustomFieldID == changedFieldId && LastTriggeredByList[k].TriggeredCustomFieldID == multiElementInfo.CustomFieldID)
                                            {
                                                LastTriggeredByList.RemoveAt(k);
                                                break;
                                            }
                                        }
                                        CFLastTriggerdByList newCFLastTriggerdBy = new CFLastTriggerdByList();
                                        newCFLastTriggerdBy.TriggerdByCustomFieldID = changedFieldId;
                                        newCFLastTriggerdBy.TriggerdBySelectedValues = selectedCBLItems;
                                        newCFLastTriggerdBy.TriggeredCustomFieldID = multiElementInfo.CustomFieldID;
                                        newCFLastTriggerdBy.CustomFieldTypeID = (int)CFType.CheckBoxList;
                                        if (!LastTriggeredByList.Contains(newCFLastTriggerdBy))
                                        {
                                            LastTriggeredByList.Add(newCFLastTriggerdBy);
                                        }
                                    }
                                }
                                // These children got no rows from the current selection, so each
                                // is cleared and disabled.
                                foreach (int customfieldid in deleteChildCheckBoxes)
                                {
                                    ResetCheckBoxList(templateGroupId, customfieldid);
                                }
                            }
                            else
                            {
                                // The lookup returned nothing for the checked items, so every
                                // checkbox-list child is reset. The return skips nothing further,
                                // because this is already the end of the method.
                                ResetChildControls(templateGroupId, changedFieldId);
                                return;
                            }
                        }
                        else
                        {
                            ResetChildControls(templateGroupId, changedFieldId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets every direct child with CustomFieldTypeID 23 of the given field. Drop-down
        /// children are not touched here, and trigger records are left in place.
        /// </summary>
        private void ResetChildControls(int templateGroupId, int triggeredCustomFieldID)
        {
            DataRow[] drs = TemplateCustomFields.Tables[0].Select("ParentCustomFieldID=" + triggeredCustomFieldID.ToString() + " AND CustomFieldID<>" + triggeredCustomFieldID.ToString() + " AND CustomFieldTypeID=23");
            if (drs.Length > 0)
            {
                foreach (DataRow dr in drs)
                {
                    ResetCheckBoxList(templateGroupId, Convert.ToInt32(dr["CustomFieldID"]));
                }
            }
        }

        /// <summary>
        /// Finds the child checkbox list by its group_field_cbl ID and does nothing if it is
        /// absent. Otherwise it calls DisableTriggeredFields for the child, hides its required
        /// marker, removes all items (with no placeholder) and disables it.
        /// </summary>
        private void ResetCheckBoxList(int templateGroupId, int triggeredCustomFieldID)
        {
            CheckBoxList cblNested = (CheckBoxList)phCustomFields.FindControl(templateGroupId + "_" + triggeredCustomFieldID + "_cbl");
            if (cblNested != null)
            {
                DisableTriggeredFields(triggeredCustomFieldID, templateGroupId, (int)CFType.CheckBoxList);
                HtmlGenericControl rfNested = (HtmlGenericControl)phCustomFields.FindControl(templateGroupId + "_" + triggeredCustomFieldID + "_cblrfv1_" + ModuleId);
                if (rfNested != null)
                {
                    rfNested.Style["display"] = "none";
                }
                cblNested.Items.Clear();
                cblNested.Enabled = false;
            }
        }
    }
}
