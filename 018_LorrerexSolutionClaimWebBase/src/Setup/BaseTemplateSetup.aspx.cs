/*
 * Lets hr and admin users maintain claim form templates kept as XML files, where each Template
 * element under a Templates root describes one form column (order, header, bound field, control
 * type, flags, sizes, alignment, category, format, default and example). The first load fills the
 * template dropdowns and builds lookup tables, which go into Cache so that later postbacks can
 * restore them through GetDataTable before the grid is bound again. BindData loads the chosen file
 * into gvTemplate, and RowDataBound fills both the display labels and the edit controls of each
 * row. Row updates and deletes rewrite the XML, renumber the Ids through TemplateUtil.ReIndexId
 * and save the file. Other buttons add a blank row, delete a whole file, or create a file from
 * DefaultTemplate.xml or from an existing template; the visible panel (mainHeader or subHeader)
 * decides which dropdown BindData reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Claim.Core;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public partial class BaseTemplateSetup : BasePage
    {
        /// <summary>
        /// Lookup tables for the grid's dropdowns. Instance fields are lost between requests, so
        /// they are built in BindDataTable on first load and read back from Cache by GetDataTable
        /// before each later bind.
        /// </summary>
        private DataTable _fieldNameTable;
        private DataTable _fieldTypeTable;
        private DataTable _alignmentTable;
        /// <summary>
        /// Filled only when ClaimToken.EnableTravelRequest is set; it supplies the field-name list
        /// for templates whose unique key contains "TRAVEL_REQ".
        /// </summary>
        private DataTable _travelRequestTable;
        /// <summary>
        /// Rows of the template file last loaded by BindData, after FilterInvisibleColumn.
        /// </summary>
        private DataTable _menuTable;
        /// <summary>
        /// Worked out once per request, on the first data row, and then reused for every later row
        /// of the same bind.
        /// </summary>
        private string _uniqueKey = string.Empty;

        #region - - - - - - - - - - Events - - - - - - - - - -

        /// <summary>
        /// InitControls runs on every request, before the role check, so an empty role hides the
        /// page even on a postback.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            // Only the hr and admin roles get data; any other role gets a hidden page.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    // Binding happens only on the first load. Postbacks rely on view state, and on
                    // the event handlers calling BindData themselves.
                    if (!Page.IsPostBack)
                    {
                        FillDdlTemplate();
                        BindDataTable();
                        BindData();
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        #region gvTemplate Events

        /// <summary>
        /// Standard commands (Edit, Update, Cancel, Delete) reach the specific RowEditing,
        /// RowUpdating, RowCancelingEdit and RowDeleting handlers, so nothing is done here.
        /// </summary>
        protected void gvTemplate_RowCommand(object sender, GridViewCommandEventArgs e)
        { }
        
        /// <summary>
        /// A row shows either its item template or its edit template, so FindControl returns null
        /// for the controls that are absent and each label/editor pair is null-checked on its own.
        /// Labels and text boxes are set only when the stored value is non-empty, which leaves
        /// blanks untouched.
        /// </summary>
        protected void gvTemplate_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var row = (DataRowView)e.Row.DataItem;
                if (string.IsNullOrEmpty(_uniqueKey))
                {
                    // The selected file name without its extension is passed in, e.g.
                    // "std_travel_req.xml" becomes "std_travel_req".
                    _uniqueKey = TemplateUtil.GetUniqueKey(Path.GetFileNameWithoutExtension(ddlTemplateFile.SelectedValue));
                }

                #region 1. Order

                var lblOrder = e.Row.FindControl("lblOrder") as Label;
                if (lblOrder != null && !string.IsNullOrEmpty(row["ColNum"].ToTrim()))
                {
                    lblOrder.Text = row["ColNum"].ToTrim();
                }
                var txtOrder = e.Row.FindControl("txtOrder") as CustomTextBox;
                if (txtOrder != null && !string.IsNullOrEmpty(row["ColNum"].ToTrim()))
                {
                    txtOrder.Text = row["ColNum"].ToTrim();
                }

                #endregion

                #region 2. Header Text

                var lblHeaderText = e.Row.FindControl("lblHeaderText") as Label;
                if (lblHeaderText != null && !string.IsNullOrEmpty(row["HeaderText"].ToTrim()))
                {
                    lblHeaderText.Text = row["HeaderText"].ToTrim();
                }
                var txtHeaderText = e.Row.FindControl("txtHeaderText") as TextBox;
                if (txtHeaderText != null && !string.IsNullOrEmpty(row["HeaderText"].ToTrim()))
                {
                    txtHeaderText.Text = row["HeaderText"].ToTrim();
                }

                #endregion

                #region 3. Field Name 

                var lblFieldName = e.Row.FindControl("lblFieldName") as Label;
                if (lblFieldName != null && !string.IsNullOrEmpty(row["UseField"].ToTrim()))
                {
                    lblFieldName.Text = row["UseField"].ToTrim();
                }
                var ddlFieldName = e.Row.FindControl("ddlFieldName") as DropDownList;
                if (ddlFieldName != null)
                {
                    // string.Contains is case-sensitive, so only keys holding "TRAVEL_REQ" in
                    // upper case switch to the travel request column list.
                    var fieldNameTable = _uniqueKey.Contains("TRAVEL_REQ") ? _travelRequestTable : _fieldNameTable;
                    BindDdl(ddlFieldName, fieldNameTable, false, "CODE", "DESC");
                    // The first item is selected before SelectByValue looks for the stored value,
                    // so a value it cannot find does not carry over a selection.
                    ddlFieldName.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlFieldName, row["UseField"].ToTrim());
                }

                #endregion

                #region 4. Field Type 

                var lblFieldType = e.Row.FindControl("lblFieldType") as Label;
                if (lblFieldType != null && !string.IsNullOrEmpty(row["FieldType"].ToTrim()))
                {
                    // The stored code is turned into a ControlMode and displayed through its enum
                    // description rather than its raw name.
                    lblFieldType.Text = row["FieldType"].ToTrim().ToEnum<ControlMode>().GetEnumDesc();
                }
                var ddlFieldType = e.Row.FindControl("ddlFieldType") as DropDownList;
                if (ddlFieldType != null)
                {
                    BindDdl(ddlFieldType, _fieldTypeTable, false, "CODE", "DESC");
                    ddlFieldType.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlFieldType, row["FieldType"].ToTrim());
                }

                #endregion

                #region 5. Visible

                var lblVisible = e.Row.FindControl("lblVisible") as Label;
                if (lblVisible != null && !string.IsNullOrEmpty(row["ViewFolder"].ToTrim()))
                {
                    // Flag columns show a yes/no text in the label, while the edit checkbox gets
                    // the boolean value.
                    lblVisible.Text = AppUtil.ReturnYesNo(row["ViewFolder"].ToTrim());
                }
                var chkVisible = e.Row.FindControl("chkVisible") as CheckBox;
                if (chkVisible != null && !string.IsNullOrEmpty(row["ViewFolder"].ToTrim()))
                {
                    chkVisible.Checked = row["ViewFolder"].ToBoolean();
                }

                #endregion

                #region 6. Editable

                var lblEditable = e.Row.FindControl("lblEditable") as Label;
                if (lblEditable != null && !string.IsNullOrEmpty(row["EditForm"].ToTrim()))
                {
                    lblEditable.Text = AppUtil.ReturnYesNo(row["EditForm"].ToTrim());
                }
                var chkEditable = e.Row.FindControl("chkEditable") as CheckBox;
                if (chkEditable != null && !string.IsNullOrEmpty(row["EditForm"].ToTrim()))
                {
                    chkEditable.Checked = row["EditForm"].ToBoolean();
                }

                #endregion

                #region 7. Required

                var lblRequired = e.Row.FindControl("lblRequired") as Label;
                if (lblRequired != null && !string.IsNullOrEmpty(row["Required"].ToTrim()))
                {
                    lblRequired.Text = AppUtil.ReturnYesNo(row["Required"].ToTrim());
                }
                var chkRequired = e.Row.FindControl("chkRequired") as CheckBox;
                if (chkRequired != null && !string.IsNullOrEmpty(row["Required"].ToTrim()))
                {
                    chkRequired.Checked = row["Required"].ToBoolean();
                }

                #endregion
                    
                #region 8. Sum Total(s)
                var lblSumTotal = e.Row.FindControl("lblSumTotal") as Label;
                if (lblSumTotal != null && !string.IsNullOrEmpty(row["SumTotal"].ToTrim()))
                {
                    lblSumTotal.Text = AppUtil.ReturnYesNo(row["SumTotal"].ToTrim());
                }
                var chkSumTotal = e.Row.FindControl("chkSumTotal") as CheckBox;
                if (chkSumTotal != null && !string.IsNullOrEmpty(row["SumTotal"].ToTrim()))
                {
                    chkSumTotal.Checked = row["SumTotal"].ToBoolean();
                }
                #endregion

                #region 9. Width

                var lblWidth = e.Row.FindControl("lblWidth") as Label;
                if (lblWidth != null && !string.IsNullOrEmpty(row["Width"].ToTrim()))
                {
                    lblWidth.Text = row["Width"].ToTrim();
                }
                var txtWidth = e.Row.FindControl("txtWidth") as CustomTextBox;
                if (txtWidth != null && !string.IsNullOrEmpty(row["Width"].ToTrim()))
                {
                    txtWidth.Text = row["Width"].ToTrim();
                }

                #endregion

                #region 10. Length

                var lblLength = e.Row.FindControl("lblLength") as Label;
                if (lblLength != null && !string.IsNullOrEmpty(row["Length"].ToTrim()))
                {
                    lblLength.Text = row["Length"].ToTrim();
                }
                var txtLength = e.Row.FindControl("txtLength") as CustomTextBox;
                if (txtLength != null && !string.IsNullOrEmpty(row["Length"].ToTrim()))
                {
                    txtLength.Text = row["Length"].ToTrim();
                }

                #endregion

                #region 11. Alignment

                var lblAlignment = e.Row.FindControl("lblAlignment") as Label;
                if (lblAlignment != null && !string.IsNullOrEmpty(row["Align"].ToTrim()))
                {
                    // Unlike the field type, the alignment label shows the stored value as it is.
                    lblAlignment.Text = row["Align"].ToTrim();
                }
                var ddlAlignment = e.Row.FindControl("ddlAlignment") as DropDownList;
                if (ddlAlignment != null)
                {
                    BindDdl(ddlAlignment, _alignmentTable, false, "CODE", "DESC");
                    ddlAlignment.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlAlignment, row["Align"].ToTrim());
                }
            
                #endregion

                #region 12. Category List
                
                var lblCategory = e.Row.FindControl("lblCategory") as Label;
                if (lblCategory != null && !string.IsNullOrEmpty(row["SelectCat"].ToTrim()))
                {
                    lblCategory.Text = row["SelectCat"].ToTrim();
                }
                var txtCategory = e.Row.FindControl("txtCategory") as TextBox;
                if (txtCategory != null && !string.IsNullOrEmpty(row["SelectCat"].ToTrim()))
                {
                    txtCategory.Text = row["SelectCat"].ToTrim();
                }
                #endregion

                #region 13. Format

                var lblFormat = e.Row.FindControl("lblFormat") as Label;
                if (lblFormat != null && !string.IsNullOrEmpty(row["Expression"].ToTrim()))
                {
                    lblFormat.Text = row["Expression"].ToTrim();
                }
                var txtFormat = e.Row.FindControl("txtFormat") as TextBox;
                if (txtFormat != null && !string.IsNullOrEmpty(row["Expression"].ToTrim()))
                {
                    txtFormat.Text = row["Expression"].ToTrim();
                }

                #endregion

                #region 14. Default Value

                var lblDefaultValue = e.Row.FindControl("lblDefaultValue") as Label;
                if (lblDefaultValue != null && !string.IsNullOrEmpty(row["DefaultValue"].ToTrim()))
                {
                    lblDefaultValue.Text = row["DefaultValue"].ToTrim();
                }
                var txtDefaultValue = e.Row.FindControl("txtDefaultValue") as TextBox;
                if (txtDefaultValue != null && !string.IsNullOrEmpty(row["DefaultValue"].ToTrim()))
                {
                    txtDefaultValue.Text = row["DefaultValue"].ToTrim();
                }

                #endregion

                #region 15. Example

                var lblExample = e.Row.FindControl("lblExample") as Label;
                if (lblExample != null && !string.IsNullOrEmpty(row["Example"].ToTrim()))
                {
                    lblExample.Text = row["Example"].ToTrim();
                }
                var txtExample = e.Row.FindControl("txtExample") as TextBox;
                if (txtExample != null && !string.IsNullOrEmpty(row["Example"].ToTrim()))
                {
                    txtExample.Text = row["Example"].ToTrim();
                }

                #endregion
            }
        }
        
        /// <summary>
        /// Rebinding makes the chosen row render its edit template, and RowDataBound then fills the
        /// edit controls.
        /// </summary>
        protected void gvTemplate_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvTemplate.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvTemplate_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Setting -1 leaves edit mode without writing anything to the file.
            gvTemplate.EditIndex = -1;
            BindData();
        }
    
        /// <summary>
        /// Reads the edited values, rejects a field that another row already uses, then either
        /// updates the node with the row's Id or appends a new node, renumbers the Ids and saves
        /// the file.
        /// </summary>
        protected void gvTemplate_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // An empty key marks a row with no Id yet, such as the blank row appended by
            // btnAddRow_Click, and that row is inserted as a new node.
            var rowKeyId = gvTemplate.DataKeys[e.RowIndex].Values.Count > 0 ? gvTemplate.DataKeys[e.RowIndex].Values[0].ToTrim() : "";
            var gvr = gvTemplate.Rows[e.RowIndex];
            // EditForm is stored true only when both Visible and Editable are checked, so a hidden
            // column is never saved as editable. ColNum, Width and Length are converted with
            // ToInt.
            var fieldData = new Dictionary<string, object>
	                   	       			{
											{"ColNum", ((CustomTextBox)gvr.FindControl("txtOrder")).Text.ToInt()},
											{"HeaderText", ((TextBox)gvr.FindControl("txtHeaderText")).Text},
											{"UseField", ((DropDownList)gvr.FindControl("ddlFieldName")).Text},
											{"FieldType", ((DropDownList)gvr.FindControl("ddlFieldType")).Text},
											{"ViewFolder", ((CheckBox)gvr.FindControl("chkVisible")).Checked},
											{"EditForm", ((CheckBox)gvr.FindControl("chkVisible")).Checked && ((CheckBox)gvr.FindControl("chkEditable")).Checked},
											{"Required", ((CheckBox)gvr.FindControl("chkRequired")).Checked},
											{"SumTotal",((CheckBox)gvr.FindControl("chkSumTotal")).Checked},
											{"Width", ((CustomTextBox)gvr.FindControl("txtWidth")).Text.ToInt()},
											{"Length", ((CustomTextBox)gvr.FindControl("txtLength")).Text.ToInt()},
                                            {"Align", ((DropDownList)gvr.FindControl("ddlAlignment")).Text},
                                            {"SelectCat", ((TextBox)gvr.FindControl("txtCategory")).Text},
                                            {"Expression", ((TextBox)gvr.FindControl("txtFormat")).Text},
                                            {"DefaultValue", ((TextBox)gvr.FindControl("txtDefaultValue")).Text},
                                            {"Example", ((TextBox)gvr.FindControl("txtExample")).Text},
                	                   	    };
            var xmlPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlTemplateFile.SelectedValue);
            var xmlDoc = XmlUtil.GetXmlDoc(xmlPath);
            // Prevent having duplicate fields in the template
            var nodeSiblings = xmlDoc.SelectSingleNode("Templates").ChildNodes;
            // For an existing row, its own node is left out of the search by Id. For a new row,
            // any node with the same UseField counts as a conflict. Example: editing Id 3 with
            // UseField X passes when node 3 is the only node holding X.
            var dupCheck = !string.IsNullOrEmpty(rowKeyId)
                                    ? string.Format("Templates/Template[@Id!='" + rowKeyId + "']/UseField[text()='{0}']", fieldData["UseField"])
                                    : string.Format("Templates/Template/UseField[text()='{0}']", fieldData["UseField"]);
            var dupNodeList = xmlDoc.SelectNodes(dupCheck);
            // On a conflict nothing is saved and the row stays in edit mode.
            if (dupNodeList.Count > 0)
            {
                MsgBox.Prompt(Page, string.Format("{0} is in use.", fieldData["UseField"]));
            }
            else
            {
                if (!string.IsNullOrEmpty(rowKeyId))
                {
                    if (nodeSiblings.Count > 0)
                    {
                        // Each dictionary entry goes into the child element of the same name as a
                        // string, so booleans are written as "True" or "False".
                        var xNode = xmlDoc.SelectSingleNode("Templates/Template[@Id='" + rowKeyId + "']");
                        if (xNode != null)
                            foreach (var kvp in fieldData)
                                XmlUtil.SetXmlNodeValue(xmlDoc, xNode, kvp.Key.Trim(), kvp.Value.ToString());
                    }
                }
                else
                {
                    var xParentNode = xmlDoc.SelectSingleNode("Templates");
                    var xNode = xmlDoc.CreateElement("Template");
                    // The new Id is the child count before the append, e.g. 5 existing children
                    // give Id "5". ReIndexId renumbers the nodes afterwards in any case.
                    var nodeCount = nodeSiblings.Count;
                    xNode.SetAttribute("Id", nodeCount.ToString(CultureInfo.InvariantCulture));
                    foreach (var kvp in fieldData)
                            XmlUtil.SetXmlNodeValue(xmlDoc, xNode, kvp.Key.Trim(), kvp.Value.ToString());
                    xParentNode.AppendChild(xNode);
                }
                // ChildNodes is a live list, so after an append or removal it already reflects the
                // change when the Ids are renumbered.
                TemplateUtil.ReIndexId(nodeSiblings);
                xmlDoc.Save(xmlPath);
                // Leaves edit mode and rebinds from the file just saved, so the grid shows the
                // renumbered rows.
                gvTemplate.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been updated.");
            }
        }
        
        /// <summary>
        /// Removes the node whose Id matches the row key, renumbers the rest and saves. A row with
        /// an empty key, such as an unsaved added row, leaves the file and the grid as they are.
        /// </summary>
        protected void gvTemplate_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var rowKeyId = gvTemplate.DataKeys[e.RowIndex].Values.Count > 0 ? gvTemplate.DataKeys[e.RowIndex].Values[0].ToTrim() : "";
            if (!string.IsNullOrEmpty(rowKeyId))
            {
                var xmlPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath) + ddlTemplateFile.SelectedValue;
                var xmlDoc = XmlUtil.GetXmlDoc(xmlPath);
                var nodeSiblings = xmlDoc.SelectSingleNode("Templates").ChildNodes;
                if (nodeSiblings.Count > 0)
                {
                    var xNode = xmlDoc.SelectSingleNode("Templates/Template[@Id='" + rowKeyId + "']");
                    if (xNode != null) xNode.ParentNode.RemoveChild(xNode);
                }
                TemplateUtil.ReIndexId(nodeSiblings);
                xmlDoc.Save(xmlPath);
                gvTemplate.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }
        #endregion

        /// <summary>
        /// The new row exists only in the bound view until Update saves it through RowUpdating. A
        /// later rebind from the file drops it.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            if (ddlTemplateFile.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Template File"));
                return;
            }
            // Restores the lookup tables so RowDataBound can fill the new row's dropdowns.
            GetDataTable();
            var newDt = XmlUtil.GetXmlMenuTable(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlTemplateFile.SelectedValue))
                               .FilterInvisibleColumn(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath));
            DataView dv;
            if (newDt != null)
            {
                dv = newDt.DefaultView;
                // Sorting by ColNum puts the row with the highest order last, which the
                // next-number step below reads.
                dv.Sort = "ColNum";
            }
            else
            {
                // Clone copies only the schema, giving an empty table that has the template's
                // columns.
                dv = XmlUtil.GetXmlMenuTable(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlTemplateFile.SelectedValue)).Clone().DefaultView;
            }
            var dr = dv.Table.NewRow();
            // The next order number is the last sorted ColNum plus one, e.g. 7 gives 8, and 1 when
            // there are no rows.
            dr["ColNum"] = dv.Count > 0 ? dv[dv.Count - 1].Row["ColNum"].ToInt() + 1 : 1;
            dv.Table.Rows.Add(dr);

            // The new row has the highest ColNum, so it sorts last in the view, and the index of
            // the last table row matches its grid position.
            gvTemplate.EditIndex = dv.Table.Rows.Count - 1;
            gvTemplate.DataSource = dv;
            gvTemplate.DataBind();
        }

        /// <summary>
        /// Switches to the create/copy panel. BindData then previews the template selected in
        /// ddlFileNameCopy.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            SetVisibleControl();
            BindData();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Index 0 is the blank item inserted by FillDdlTemplate, so it means no file is
            // chosen.
            if (ddlTemplateFile.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Template File"));
                return;
            }
            var xmlPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlTemplateFile.SelectedValue);
            // Removes the whole template file, not a single row. The dropdown is then refilled so
            // the deleted file no longer appears.
            File.Delete(xmlPath);
            gvTemplate.EditIndex = -1;
            FillDdlTemplate();
            BindData();
            MsgBox.Prompt(Page, "Record has been deleted.");
        }

        /// <summary>
        /// A new template is a copy of DefaultTemplate.xml whose TemplateInfo/UniqueKey is set to
        /// the entered name. Any extension typed is replaced, e.g. "abc.txt" becomes "abc.xml".
        /// </summary>
        protected void btnCreate_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtFileName.Text.Trim()))
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireInput, "Template Name"));
                return;
            }
            var xmlPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + Path.GetFileNameWithoutExtension(txtFileName.Text.Trim()) + ".xml");
            // An existing file is never overwritten; the user gets a message instead.
            if (File.Exists(xmlPath))
            {
                MsgBox.Prompt(Page, "Same record exists.");
                return;
            }
            try
            {
                var defaultXmlPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + "DefaultTemplate.xml");
                File.Copy(defaultXmlPath, xmlPath);                           

                var xmlDoc = XmlUtil.GetXmlDoc(xmlPath);
                var nodeSiblings = xmlDoc.SelectSingleNode("Templates").ChildNodes;
                if (nodeSiblings.Count > 0)
                {
                    var xNode = xmlDoc.SelectSingleNode("Templates/TemplateInfo");
                    if (xNode != null)
                        XmlUtil.SetXmlNodeValue(xmlDoc, xNode, "UniqueKey", Path.GetFileNameWithoutExtension(txtFileName.Text.Trim()));
                }
                xmlDoc.Save(xmlPath);
            }
            catch (Exception ex)
            {
                // Any failure in the copy or the XML edit is shown as a message, and the page
                // stays on the create/copy panel.
                MsgBox.Prompt(Page, ex.Message);
                return;
            }
            // The main panel is restored first, so BindData takes its main branch and reads
            // ddlTemplateFile.
            BackToMain();
            FillDdlTemplate();
            BindData();
            MsgBox.Prompt(Page, string.Format("{0} has been created.", "New Template"));

        }

        /// <summary>
        /// Copies the selected file as it is, including its TemplateInfo, under the new name with a
        /// ".xml" extension.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ddlFileNameCopy.SelectedValue))
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Template File"));
                return;
            }
            if (string.IsNullOrEmpty(txtFileNameCopy.Text.Trim()))
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireInput, "Template Name"));
                return;
            }
            if (File.Exists(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + Path.GetFileNameWithoutExtension(txtFileNameCopy.Text.Trim()) + ".xml")))
            {
                MsgBox.Prompt(Page, "Same record exists.");
                return;
            }
            var sourceXmlPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + Path.GetFileNameWithoutExtension(ddlFileNameCopy.SelectedValue) + ".xml");
            var targetXmlPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + Path.GetFileNameWithoutExtension(txtFileNameCopy.Text.Trim()) + ".xml");
            File.Copy(sourceXmlPath, targetXmlPath);

            BackToMain();
            FillDdlTemplate();
            BindData();
            MsgBox.Prompt(Page, string.Format("{0} has been created.", "New Template"));
        }

        /// <summary>
        /// Returns to the main panel and rebinds from the template selected there.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            BackToMain();
            BindData();
        }

        protected void ddlTemplateFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Edit mode is cleared, so an edit index from the previous file does not carry over to
            // another file's rows.
            gvTemplate.EditIndex = -1;
            BindData();
        }
        #endregion

        #region - - - - - - - - - - Methods - - - - - - - - - -

        /// <summary>
        /// Picks the file by the visible panel: the main panel needs a non-blank ddlTemplateFile
        /// selection, and the sub panel previews ddlFileNameCopy. With neither, an empty table is
        /// bound. Lookup tables are restored first so RowDataBound can fill the dropdowns.
        /// </summary>
        private void BindData()
        {
            if (mainHeader.Visible && ddlTemplateFile.SelectedIndex > 0)
            {
                GetDataTable();
                InitTemplateIdAttribute(ddlTemplateFile.SelectedValue);
                AddDefaultColumns(ddlTemplateFile.SelectedValue);
                var xmlPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlTemplateFile.SelectedValue);
                // A missing file is created with just an XML declaration and an empty Templates
                // root, so the load below always has a file to read.
                if (!File.Exists(xmlPath))
                {
                    var wXml = new XmlDocument();
                    var dec = wXml.CreateXmlDeclaration("1.0", "UTF-8", null);
                    wXml.AppendChild(dec);
                    XmlElement xElement = wXml.CreateElement("Templates");
                    wXml.AppendChild(xElement);
                    wXml.Save(xmlPath);
                }
                _menuTable = XmlUtil.GetXmlMenuTable(xmlPath)
                                    .FilterInvisibleColumn(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath));
                // A null result from the filter is replaced by an empty table so DataBind still
                // runs.
                gvTemplate.DataSource = _menuTable ?? new DataTable();
            }
            else if (subHeader.Visible)
            {
                GetDataTable();
                InitTemplateIdAttribute(ddlFileNameCopy.SelectedValue);
                AddDefaultColumns(ddlFileNameCopy.SelectedValue);
                var xmlPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlFileNameCopy.SelectedValue);
                if (!File.Exists(xmlPath))
                {
                    var wXml = new XmlDocument();
                    var dec = wXml.CreateXmlDeclaration("1.0", "UTF-8", null);
                    wXml.AppendChild(dec);
                    XmlElement xElement = wXml.CreateElement("Templates");
                    wXml.AppendChild(xElement);
                    wXml.Save(xmlPath);
                }
                _menuTable = XmlUtil.GetXmlMenuTable(xmlPath)
                                    .FilterInvisibleColumn(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath));
                gvTemplate.DataSource = _menuTable ?? new DataTable();
            }
            else
            {
                gvTemplate.DataSource = new DataTable();
            }
            gvTemplate.DataBind();
            // Renders the header row inside a thead element.
            gvTemplate.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        /// <summary>
        /// Field names come from the columns of the MEDICAL table, field types from the ControlMode
        /// enum and alignments from HorizontalAlign. Page Cache is application-wide, so these
        /// tables are shared by all sessions and replaced on any user's first load.
        /// </summary>
        private void BindDataTable()
        {
            _fieldNameTable = Handler.GetTableColumn("MEDICAL").FilterMedicalTableField().Trim();
            _fieldTypeTable = typeof(ControlMode).ToTable(true, true);
            _alignmentTable = typeof(HorizontalAlign).ToTable();

            Cache.Insert("FieldNameTable", _fieldNameTable);
            Cache.Insert("FieldTypeTable", _fieldTypeTable);
            Cache.Insert("AlignmentTable", _alignmentTable);
            // The travel request columns come from TRV_TRANS and are loaded only when that feature
            // is on.
            if (ClaimToken.EnableTravelRequest)
            {
                _travelRequestTable = Handler.GetTableColumn("TRV_TRANS").FilterMedicalTableField();
                Cache.Insert("TravelRequestTable", _travelRequestTable);
            }
        }

        /// <summary>
        /// The main dropdown lists the files that start with the company prefix, after a blank
        /// first item. The copy dropdown lists those files plus the std*.xml files, leaving out the
        /// per diem and travel standard templates when those features are off.
        /// </summary>
        private void FillDdlTemplate()
        {
            var dInfo = new DirectoryInfo(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXml));
            var files = dInfo.GetFiles(SignInToken.Company + "*.xml").ToList();
            ddlTemplateFile.DataTextField = "NAME";
            ddlTemplateFile.DataValueField = "NAME";
            ddlTemplateFile.DataSource = files;
            ddlTemplateFile.DataBind();
            ddlTemplateFile.Items.Insert(0, new ListItem("", ""));

            // DataBind has already copied the items into ddlTemplateFile, so adding to the same
            // list here changes only what ddlFileNameCopy receives.
            var stdTemplate = dInfo.GetFiles("std*.xml").ToList();
            files.AddRange(stdTemplate);

            // Files are collected first and removed after the loop, because removing from a List
            // during foreach throws InvalidOperationException.
            var stdTemplateExcluded = new List<FileInfo>();
            
            foreach(var t in files)
            {
                if (!ClaimToken.EnablePerDiem && t.Name.Contains("std_perdiem"))
                    stdTemplateExcluded.Add(t);
                else if (!ClaimToken.EnableTravelRequest && (t.Name.Contains("std_travel_req") || t.Name.Contains("std_travel_exp")))
                    stdTemplateExcluded.Add(t);
            }      

            foreach (var t in stdTemplateExcluded)
            {
                files.Remove(t);
            }           

            ddlFileNameCopy.DataTextField = "NAME";
            ddlFileNameCopy.DataValueField = "NAME";
            ddlFileNameCopy.DataSource = files;
            ddlFileNameCopy.DataBind();
        }

        /// <summary>
        /// Turns off client caching of the page. The confirm dialog returns false when the user
        /// declines, which cancels the delete postback. In the Travel module, users cannot start a
        /// new template or delete a file.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role)) Page.Visible = false;
            else
            {
                SignInToken.Location = "Template Setup";
                btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
                if (Credential.Module.Equals("Travel")) 
                {
                    btnAddNew.Visible = false;
                    btnDelete.Visible = false;
                }
            }
        }

        /// <summary>
        /// Each field is replaced only when the cache still holds its entry. An evicted entry
        /// leaves the field as it was in this request.
        /// </summary>
        private void GetDataTable()
        {
            if (Cache["FieldNameTable"] != null) _fieldNameTable = (DataTable)Cache["FieldNameTable"];
            if (Cache["FieldTypeTable"] != null) _fieldTypeTable = (DataTable)Cache["FieldTypeTable"];
            if (Cache["AlignmentTable"] != null) _alignmentTable = (DataTable)Cache["AlignmentTable"];
            if (Cache["TravelRequestTable"] != null) _travelRequestTable = (DataTable)Cache["TravelRequestTable"];
        }

        /// <summary>
        /// Clears both name boxes and shows the main panel and the first grid column.
        /// </summary>
        private void BackToMain()
        {
            txtFileName.Text = string.Empty;
            txtFileNameCopy.Text = string.Empty;
            mainHeader.Visible = true;
            mainFooter.Visible = true;
            subHeader.Visible = false;
            subFooter.Visible = false;
            gvTemplate.Columns[0].Visible = true;
        }

        /// <summary>
        /// Shows the create/copy panel and hides the first grid column while a template is
        /// previewed there.
        /// </summary>
        private void SetVisibleControl()
        {
            mainHeader.Visible = false;
            mainFooter.Visible = false;
            subHeader.Visible = true;
            subFooter.Visible = true;
            gvTemplate.Columns[0].Visible = false;
        }
        #endregion
    }
}
