/*
 * Lets an administrator maintain XML template files that describe a grid's columns: listing them,
 * editing their column entries, and creating, copying or deleting whole files on disk. Page_Load
 * fills the two file drop-downs and, on the first request only, builds the lookup tables and
 * stores them in Cache. Later postbacks reload those tables through GetDataTable. Every grid event
 * rebinds through BindData, which reads the chosen file into a table that feeds gvTemplate. Row
 * updates and deletes work on the XML document directly and save it back. The visibility of
 * mainHeader or subHeader decides which file BindData shows.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Misc.Attributes;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Setup
{
    [Role("admin")]
    public class TemplateSetup : BasePage
    {
        /// <summary>
        /// Lookup tables for the edit-mode drop-downs. Page fields do not survive a postback, so
        /// they are rebuilt from Cache by GetDataTable before each bind.
        /// </summary>
        private DataTable _fieldNameTable;
        private DataTable _fieldTypeTable;
        private DataTable _alignmentTable;
        /// <summary>
        /// Holds the travel-request column list. It is only filled when
        /// ClaimToken.EnableTravelRequest was set at first load, and otherwise stays null.
        /// </summary>
        private DataTable _travelRequestTable;
        /// <summary>
        /// Last table bound to the grid by BindData. It is set on each bind and is not reused
        /// between requests.
        /// </summary>
        private DataTable _menuTable;

        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl mainHeader;
        protected Label lblTemplateFile;
        protected DropDownList ddlTemplateFile;
        protected Button btnAddNew;
        protected Button btnDelete;
        protected CustomTextBox txtFilter;
        protected System.Web.UI.HtmlControls.HtmlGenericControl subHeader;
        protected Label lblFileName1;
        protected TextBox txtFileName;
        protected Button btnCreate;
        protected Label lblFileName2;
        protected DropDownList ddlFileNameCopy;
        protected Label lblTo;
        protected TextBox txtFileNameCopy;
        protected Button btnCopy;
        protected System.Web.UI.HtmlControls.HtmlGenericControl mainContent;
        protected GridView gvTemplate;
        protected System.Web.UI.HtmlControls.HtmlGenericControl mainFooter;
        protected System.Web.UI.HtmlControls.HtmlGenericControl subFooter;
        protected Button btnBack;

        protected void Page_Load(object sender, EventArgs e)
        {
            // InitControls runs on every request, including postbacks. It sets up the client-side
            // delete confirmation and may hide the page when there is no role.
            InitControls();

            // An empty role also lands in the default case, so the page stays hidden whatever
            // InitControls did.
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    // The drop-downs and grid keep their state across postbacks, so they are
                    // filled only on the first request. BindDataTable must run here, because it is
                    // what puts the lookup tables into Cache for GetDataTable.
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

        #region gridview event
        protected void gvTemplate_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            
        }

        // Handles the RowDataBound event of the GridView control. 
        protected void gvTemplate_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no DataItem, so only data rows are filled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Get the currently bound row.
                DataRowView drv = (DataRowView)e.Row.DataItem;
                // The key is worked out from the selected file name once per request and then
                // reused for every later row.
                if (string.IsNullOrEmpty(_uniqueKey))
                {
                    _uniqueKey = TemplateUtil.GetUniqueKey(System.IO.Path.GetFileNameWithoutExtension(ddlTemplateFile.SelectedValue));
                }

                // in label mode
                Label lblColNumber = (Label)e.Row.FindControl("lblOrder");
                // The row template holds either the read-only label or the editor for each column.
                // FindControl returns null for the one not present, so each pair of null checks
                // picks the current mode. An empty stored value leaves the control as the markup
                // defines it.
                if (lblColNumber != null && !string.IsNullOrEmpty(drv["ColNum"].ToTrim()))
                {
                    lblColNumber.Text = drv["ColNum"].ToTrim();
                }
                // in textbox mode
                CustomTextBox txtColNumber = (CustomTextBox)e.Row.FindControl("txtOrder");
                if (txtColNumber != null && !string.IsNullOrEmpty(drv["ColNum"].ToTrim()))
                {
                    txtColNumber.Text = drv["ColNum"].ToTrim();
                }
                // in label mode
                Label lblHeaderText = (Label)e.Row.FindControl("lblHeaderText");
                if (lblHeaderText != null && !string.IsNullOrEmpty(drv["HeaderText"].ToTrim()))
                {
                    lblHeaderText.Text = drv["HeaderText"].ToTrim();
                }
                // in textbox mode
                TextBox txtHeaderText = (TextBox)e.Row.FindControl("txtHeaderText");
                if (txtHeaderText != null && !string.IsNullOrEmpty(drv["HeaderText"].ToTrim()))
                {
                    txtHeaderText.Text = drv["HeaderText"].ToTrim();
                }
                // in label mode
                Label lblFieldName = (Label)e.Row.FindControl("lblFieldName");
                if (lblFieldName != null && !string.IsNullOrEmpty(drv["UseField"].ToTrim()))
                {
                    lblFieldName.Text = drv["UseField"].ToTrim();
                }
                // in drop down list mode
                DropDownList ddlFieldName = (DropDownList)e.Row.FindControl("ddlFieldName");
                if (ddlFieldName != null)
                {
                    // Templates whose key contains TRAVEL_REQ offer the travel-request columns.
                    // Every other template offers the columns of the MEDICAL table.
                    DataTable dataTable = _uniqueKey.Contains("TRAVEL_REQ") ? _travelRequestTable : _fieldNameTable;
                    BindDdl(ddlFieldName, dataTable, false, "CODE", "DESC");
                    // Index 0 is selected before the lookup, so the first entry is the starting
                    // selection that SelectByValue may then replace with the stored UseField.
                    ddlFieldName.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlFieldName, drv["UseField"].ToTrim());
                }

                // in label mode
                Label lblFieldType = (Label)e.Row.FindControl("lblFieldType");
                if (lblFieldType != null && !string.IsNullOrEmpty(drv["FieldType"].ToTrim()))
                {
                    // The stored text is parsed into a Resource.ControlMode value, and its
                    // description is shown instead of the raw code.
                    lblFieldType.Text = EnumUtil.GetEnumDesc(drv["FieldType"].ToTrim().ToEnum<Resource.ControlMode>());
                }
                // in ddlFieldType mode
                DropDownList ddlFieldType = (DropDownList)e.Row.FindControl("ddlFieldType");
                if (ddlFieldType != null)
                {
                    BindDdl(ddlFieldType, _fieldTypeTable, false, "CODE", "DESC");
                    ddlFieldType.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlFieldType, drv["FieldType"].ToTrim());
                }

                // in label mode
                Label lblVisible = (Label)e.Row.FindControl("lblVisible");
                if (lblVisible != null && !string.IsNullOrEmpty(drv["ViewFolder"].ToTrim()))
                {
                    // Flags are stored as text and shown as Yes/No in read mode, while edit mode
                    // feeds the same value to the check box through ToBoolean.
                    lblVisible.Text = AppUtil.ReturnYesNo(drv["ViewFolder"].ToTrim());
                }
                // in check box mode
                CheckBox cbVisible = (CheckBox)e.Row.FindControl("chkVisible");
                if (cbVisible != null && !string.IsNullOrEmpty(drv["ViewFolder"].ToTrim()))
                {
                    cbVisible.Checked = drv["ViewFolder"].ToBoolean();
                }

                // in label mode
                Label lblEditable = (Label)e.Row.FindControl("lblEditable");
                if (lblEditable != null && !string.IsNullOrEmpty(drv["EditForm"].ToTrim()))
                {
                    lblEditable.Text = AppUtil.ReturnYesNo(drv["EditForm"].ToTrim());
                }
                // in check box mode
                CheckBox cbEditable = (CheckBox)e.Row.FindControl("chkEditable");
                if (cbEditable != null && !string.IsNullOrEmpty(drv["EditForm"].ToTrim()))
                {
                    cbEditable.Checked = drv["EditForm"].ToBoolean();
                }

                // in label mode
                Label lblRequired = (Label)e.Row.FindControl("lblRequired");
                if (lblRequired != null && !string.IsNullOrEmpty(drv["Required"].ToTrim()))
                {
                    lblRequired.Text = AppUtil.ReturnYesNo(drv["Required"].ToTrim());
                }
                // in check box mode
                CheckBox cbRequired = (CheckBox)e.Row.FindControl("chkRequired");
                if (cbRequired != null && !string.IsNullOrEmpty(drv["Required"].ToTrim()))
                {
                    cbRequired.Checked = drv["Required"].ToBoolean();
                }

                // in label mode
                Label lblSumTotal = (Label)e.Row.FindControl("lblSumTotal");
                if (lblSumTotal != null && !string.IsNullOrEmpty(drv["SumTotal"].ToTrim()))
                {
                    lblSumTotal.Text = AppUtil.ReturnYesNo(drv["SumTotal"].ToTrim());
                }
                // in check box mode
                CheckBox cbSumTotal = (CheckBox)e.Row.FindControl("chkSumTotal");
                if (cbSumTotal != null && !string.IsNullOrEmpty(drv["SumTotal"].ToTrim()))
                {
                    cbSumTotal.Checked = drv["SumTotal"].ToBoolean();
                }

                // in label mode
                Label lblWidth = (Label)e.Row.FindControl("lblWidth");
                if (lblWidth != null && !string.IsNullOrEmpty(drv["Width"].ToTrim()))
                {
                    lblWidth.Text = drv["Width"].ToTrim();
                }
                // in text box mode
                CustomTextBox txtWidth = (CustomTextBox)e.Row.FindControl("txtWidth");
                if (txtWidth != null && !string.IsNullOrEmpty(drv["Width"].ToTrim()))
                {
                    txtWidth.Text = drv["Width"].ToTrim();
                }
                // in label mode
                Label lblLength = (Label)e.Row.FindControl("lblLength");
                if (lblLength != null && !string.IsNullOrEmpty(drv["Length"].ToTrim()))
                {
                    lblLength.Text = drv["Length"].ToTrim();
                }
                // in text box mode
                CustomTextBox txtLength = (CustomTextBox)e.Row.FindControl("txtLength");
                if (txtLength != null && !string.IsNullOrEmpty(drv["Length"].ToTrim()))
                {
                    txtLength.Text = drv["Length"].ToTrim();
                }

                // in label mode
                Label lblAlignment = (Label)e.Row.FindControl("lblAlignment");
                if (lblAlignment != null && !string.IsNullOrEmpty(drv["Align"].ToTrim()))
                {
                    lblAlignment.Text = drv["Align"].ToTrim();
                }
                // in drop down list mode
                DropDownList ddlAlignment = e.Row.FindControl("ddlAlignment") as DropDownList;
                if (ddlAlignment != null)
                {
                    // The alignment list comes from the HorizontalAlign enum through
                    // BindDataTable. The stored Align text is matched against its CODE values.
                    BindDdl(ddlAlignment, _alignmentTable, false, "CODE", "DESC");
                    ddlAlignment.SelectedIndex = 0;
                    WebUtil.SelectByValue(ddlAlignment, drv["Align"].ToTrim());
                }

                // in label mode
                Label lblCategory = (Label)e.Row.FindControl("lblCategory");
                if (lblCategory != null && !string.IsNullOrEmpty(drv["SelectCat"].ToTrim()))
                {
                    lblCategory.Text = drv["SelectCat"].ToTrim();
                }
                // in text box mode
                TextBox txtCategory = (TextBox)e.Row.FindControl("txtCategory");
                if (txtCategory != null && !string.IsNullOrEmpty(drv["SelectCat"].ToTrim()))
                {
                    txtCategory.Text = drv["SelectCat"].ToTrim();
                }

                // in label mode
                Label lblFormat = (Label)e.Row.FindControl("lblFormat");
                if (lblFormat != null && !string.IsNullOrEmpty(drv["Expression"].ToTrim()))
                {
                    lblFormat.Text = drv["Expression"].ToTrim();
                }
                // in text box mode
                TextBox txtFormat = (TextBox)e.Row.FindControl("txtFormat");
                if (txtFormat != null && !string.IsNullOrEmpty(drv["Expression"].ToTrim()))
                {
                    txtFormat.Text = drv["Expression"].ToTrim();
                }

                // in label mode
                Label lblDefaultValue = (Label)e.Row.FindControl("lblDefaultValue");
                if (lblDefaultValue != null && !string.IsNullOrEmpty(drv["DefaultValue"].ToTrim()))
                {
                    lblDefaultValue.Text = drv["DefaultValue"].ToTrim();
                }
                // in text box mode
                TextBox txtDefaultValue = (TextBox)e.Row.FindControl("txtDefaultValue");
                if (txtDefaultValue != null && !string.IsNullOrEmpty(drv["DefaultValue"].ToTrim()))
                {
                    txtDefaultValue.Text = drv["DefaultValue"].ToTrim();
                }

                // in label mode
                Label lblExample = (Label)e.Row.FindControl("lblExample");
                if (lblExample != null && !string.IsNullOrEmpty(drv["Example"].ToTrim()))
                {
                    lblExample.Text = drv["Example"].ToTrim();
                }
                // in text box mode
                TextBox txtExample = (TextBox)e.Row.FindControl("txtExample");
                if (txtExample != null && !string.IsNullOrEmpty(drv["Example"].ToTrim()))
                {
                    txtExample.Text = drv["Example"].ToTrim();
                }
            }
        }

        protected void gvTemplate_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The grid has no data source control, so changing the edit index only takes effect
            // after a manual rebind.
            gvTemplate.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvTemplate_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Setting the index to -1 leaves edit mode. Values typed into the row are dropped
            // because nothing is written.
            gvTemplate.EditIndex = -1;
            BindData();
        }

        protected void gvTemplate_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The first data key is the template's Id. A row added by btnAddRow_Click has no Id
            // yet, so id is empty and the code below inserts rather than updates.
            string id = gvTemplate.DataKeys[e.RowIndex].Values.Count > 0 ? gvTemplate.DataKeys[e.RowIndex].Values[0].ToTrim() : "";
            GridViewRow row = gvTemplate.Rows[e.RowIndex];

            // Builds the Template child elements from the edit row. The keys must match the
            // element names in the XML file, and ColNum, Width and Length are converted with
            // ToInt.
            var dictNodeElement = new System.Collections.Generic.Dictionary<string, object>
                                      {
                                          {"ColNum", ((CustomTextBox) row.FindControl("txtOrder")).Text.ToInt()},
                                          {"HeaderText", ((TextBox) row.FindControl("txtHeaderText")).Text},
                                          {"UseField", ((DropDownList) row.FindControl("ddlFieldName")).Text},
                                          {"FieldType", ((DropDownList) row.FindControl("ddlFieldType")).Text},
                                          {"ViewFolder", ((CheckBox) row.FindControl("chkVisible")).Checked},
                                          {
                                              "EditForm",
                                              (((CheckBox) row.FindControl("chkVisible")).Checked &&
                                               ((CheckBox) row.FindControl("chkEditable")).Checked)
                                              },
                                          {"Required", ((CheckBox) row.FindControl("chkRequired")).Checked},
                                          {"SumTotal", ((CheckBox) row.FindControl("chkSumTotal")).Checked},
                                          {"Width", ((CustomTextBox) row.FindControl("txtWidth")).Text.ToInt()},
                                          {"Length", ((CustomTextBox) row.FindControl("txtLength")).Text.ToInt()},
                                          {"Align", ((DropDownList) row.FindControl("ddlAlignment")).Text},
                                          {"SelectCat", ((TextBox) row.FindControl("txtCategory")).Text},
                                          {"Expression", ((TextBox) row.FindControl("txtFormat")).Text},
                                          {"DefaultValue", ((TextBox) row.FindControl("txtDefaultValue")).Text},
                                          {"Example", ((TextBox) row.FindControl("txtExample")).Text}
                                          };

            // The path is resolved again from the selected file on each update, so the save goes
            // to whichever file is selected at postback time.
            string fileName = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlTemplateFile.SelectedValue);
            System.Xml.XmlDocument xmlDoc = XmlUtil.GetXmlDoc(fileName);
            // ChildNodes is a live list. It reflects the append or removal made below by the time
            // it reaches ReIndexId.
            System.Xml.XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("Templates").ChildNodes;

            // Looks for another Template that already uses the chosen field. On update the row's
            // own Id is excluded, so re-saving a row with its current field passes. On insert
            // every Template is checked.
            string xpath = !string.IsNullOrEmpty(id) ? string.Format(@"Templates/Template[@Id!='" + id + @"']/UseField[text()='{0}']", dictNodeElement["UseField"]) : string.Format(@"Templates/Template/UseField[text()='{0}']", dictNodeElement["UseField"]);
            System.Xml.XmlNodeList xmlNodeListByUseField = xmlDoc.SelectNodes(xpath);
            if (xmlNodeListByUseField.Count > 0)
            {
                // When the field is already used, nothing is written and the row stays in edit
                // mode.
                MsgBox.Prompt(Page, string.Format("{0} is in use.", dictNodeElement["UseField"]));
            }
            else
            {
                // update
                if (!string.IsNullOrEmpty(id))
                {
                    if (xmlNodeList.Count > 0)
                    {
                        System.Xml.XmlNode xmlNode = xmlDoc.SelectSingleNode("Templates/Template[@Id='" + id + "']");
                        if (xmlNode != null)
                        {
                            // Each dictionary entry is written as a child element value of the
                            // matched Template node, using its string form, so booleans become
                            // True or False.
                            foreach (var i in dictNodeElement)
                                XmlUtil.SetXmlNodeValue(xmlDoc, xmlNode, i.Key.Trim(), i.Value.ToString());
                        }
                    }
                }
                else // insert
                {
                    System.Xml.XmlNode xmlMenuParentNode = xmlDoc.SelectSingleNode("Templates");
                    System.Xml.XmlElement xmlMenuElement = xmlDoc.CreateElement("Template");
                    // Count is read before the append, so the new Id equals the number of existing
                    // children of Templates. For example, a TemplateInfo plus three Template nodes
                    // gives Id 4.
                    int numberOfID = xmlNodeList.Count;
                    xmlMenuElement.SetAttribute("Id", numberOfID.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    foreach (var i in dictNodeElement)
                        XmlUtil.SetXmlNodeValue(xmlDoc, xmlMenuElement, i.Key.Trim(), i.Value.ToString());
                    xmlMenuParentNode.AppendChild(xmlMenuElement);
                }


                // Both the update and the insert path pass the child list through
                // TemplateUtil.ReIndexId before the whole document is written back to the same
                // file.
                TemplateUtil.ReIndexId(xmlNodeList);
                xmlDoc.Save(fileName);

                // Edit mode is left and the grid is rebound so it shows the saved file content.
                gvTemplate.EditIndex = -1;
                BindData();

                MsgBox.Prompt(Page, "Record has been updated.");
            }
        }

        protected void gvTemplate_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // An unsaved new row has no Id. Deleting it writes nothing and skips the rebind below,
            // so the row only disappears on the next bind.
            string id = gvTemplate.DataKeys[e.RowIndex].Values.Count > 0 ? gvTemplate.DataKeys[e.RowIndex].Values[0].ToTrim() : "";
            if (!string.IsNullOrEmpty(id))
            {
                string fileName = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath) + ddlTemplateFile.SelectedValue;
                System.Xml.XmlDocument xmlDoc = XmlUtil.GetXmlDoc(fileName);
                System.Xml.XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("Templates").ChildNodes;
                if (xmlNodeList.Count > 0)
                {
                    System.Xml.XmlNode xmlNode = xmlDoc.SelectSingleNode("Templates/Template[@Id='" + id + "']");
                    // The Template whose Id attribute matches is removed. If no node matches, the
                    // file is still re-indexed and saved.
                    if (xmlNode != null) xmlNode.ParentNode.RemoveChild(xmlNode);
                }

                TemplateUtil.ReIndexId(xmlNodeList);
                xmlDoc.Save(fileName);

                gvTemplate.EditIndex = -1;
                BindData();

                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }
        #endregion

        #region button event
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // Index 0 is the blank entry inserted by FillDdlTemplate, so an index of 0 or less
            // means no file is chosen.
            if (ddlTemplateFile.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Template File"));
                return;
            }
            // Reloads the cached lookup tables, because the new row is bound in edit mode and its
            // drop-downs need them in RowDataBound.
            GetDataTable();
            DataTable dt = DataUtil.FilterInvisibleColumn(XmlUtil.GetXmlMenuTable(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlTemplateFile.SelectedValue)), WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath));
            DataView drv;
            // When filtering yields no table, an empty clone of the unfiltered file table supplies
            // the column schema, so NewRow still has ColNum and the other columns.
            if (dt != null)
            {
                drv = dt.DefaultView;
                drv.Sort = "ColNum";
            }
            else
            {
                drv = XmlUtil.GetXmlMenuTable(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlTemplateFile.SelectedValue)).Clone().DefaultView;
            }
            // Create a new row and add it to the DataTable 
            DataRow dr = drv.Table.NewRow();
            // The view is sorted by ColNum, so its last row holds the highest number. For example,
            // ColNums 1, 2 and 5 give 6 for the new row, and an empty view gives 1.
            dr["ColNum"] = drv.Count > 0 ? drv[drv.Count - 1].Row["ColNum"].ToInt() + 1 : 1;
            drv.Table.Rows.Add(dr);

            // Refresh the GridView 
            gvTemplate.EditIndex = drv.Table.Rows.Count - 1;
            gvTemplate.DataSource = drv;
            gvTemplate.DataBind();
        }

        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            // Switches to the create/copy view. BindData then follows its subHeader branch and
            // shows the file picked in ddlFileNameCopy.
            SetVisibleControl();
            BindData();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (ddlTemplateFile.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Template File"));
                return;
            }
            // Removes the whole template file, not a single row. The browser confirmation set in
            // InitControls runs before this postback.
            string fileName = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlTemplateFile.SelectedValue);
            System.IO.File.Delete(fileName);

            gvTemplate.EditIndex = -1;
            // The file list is rebuilt so the deleted file leaves both drop-downs. The blank entry
            // then becomes the selection, and the grid binds empty.
            FillDdlTemplate();
            BindData();

            MsgBox.Prompt(Page, "Record has been deleted.");
        }

        protected void btnCreate_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtFileName.Text.Trim()))
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Template Name"));
                return;
            }

            // Any extension the user types is replaced with .xml. For example, "claims.txt" and
            // "claims" both give claims.xml.
            string fileName = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + System.IO.Path.GetFileNameWithoutExtension(txtFileName.Text.Trim()) + ".xml");
            if (System.IO.File.Exists(fileName))
            {
                MsgBox.Prompt(Page, string.Format("Same record exists."));
                return;
            }

            try
            {
                // New templates start as a copy of DefaultTemplate.xml. The TemplateInfo/UniqueKey
                // element is then set to the bare name that was typed.
                string sourceFile = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + "DefaultTemplate.xml");
                System.IO.File.Copy(sourceFile, fileName);
                
                System.Xml.XmlDocument xmlDoc = XmlUtil.GetXmlDoc(fileName);
                System.Xml.XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("Templates").ChildNodes;
                if (xmlNodeList.Count > 0)
                {
                    System.Xml.XmlNode xmlNode = xmlDoc.SelectSingleNode("Templates/TemplateInfo");
                    if (xmlNode != null) XmlUtil.SetXmlNodeValue(xmlDoc, xmlNode, "UniqueKey", System.IO.Path.GetFileNameWithoutExtension(txtFileName.Text.Trim()));
                }

                xmlDoc.Save(fileName);
            }
            catch (Exception ex)
            {
                // An error from the copy or save is shown as a message, and the page stays in the
                // create view.
                MsgBox.Prompt(Page, ex.Message);
                return;
            }

            // Returns to the main view before refreshing, so BindData takes the mainHeader branch.
            BackToMain();

            FillDdlTemplate();
            BindData();

            MsgBox.Prompt(Page, string.Format("{0} has been created.", "New Template"));
        }

        protected void btnCopy_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ddlFileNameCopy.SelectedValue))
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Template File"));
                return;
            }
            if (string.IsNullOrEmpty(txtFileNameCopy.Text.Trim()))
            {
                MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Template Name"));
                return;
            }

            // The selected name and the typed name both get their extension replaced with .xml
            // before the paths are built.
            string sourceFile = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + System.IO.Path.GetFileNameWithoutExtension(ddlFileNameCopy.SelectedValue) + ".xml");
            string path = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + System.IO.Path.GetFileNameWithoutExtension(txtFileNameCopy.Text.Trim()) + ".xml");
            if (System.IO.File.Exists(path))
            {
                MsgBox.Prompt(Page, string.Format("Same record exists."));
                return;
            }
            // The file is copied as is. Unlike btnCreate_Click, its TemplateInfo content,
            // including UniqueKey, keeps the source's values.
            System.IO.File.Copy(sourceFile, path);

            BackToMain();

            FillDdlTemplate();
            BindData();

            MsgBox.Prompt(Page, string.Format("{0} has been created.", "New Template"));
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Restores the main view and rebinds the grid with the file selected in
            // ddlTemplateFile.
            BackToMain();
            BindData();
        }
        #endregion

        #region changed event
        protected void ddlTemplateFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The edit index belongs to the previously shown file, so edit mode is cleared before
            // the new file is bound.
            gvTemplate.EditIndex = -1;
            BindData();
        }
        #endregion

        /// <summary>
        /// Set lazily by gvTemplate_RowDataBound from the selected file name. It starts empty on
        /// each request.
        /// </summary>
        private string _uniqueKey = string.Empty;

        #region method
        private void BindData()
        {
            // Three cases: the main view with a file chosen, the create/copy view, or neither,
            // which binds an empty table.
            if (mainHeader.Visible && (ddlTemplateFile.SelectedIndex > 0))
            {
                // Lookup tables are restored from Cache before binding, because RowDataBound uses
                // them for any row in edit mode.
                GetDataTable();
                // InitTemplateIdAttribute and AddDefaultColumns are called with the file name
                // before the existence check below.
                InitTemplateIdAttribute(ddlTemplateFile.SelectedValue);
                AddDefaultColumns(ddlTemplateFile.SelectedValue);

                // create xml file
                string fileName = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlTemplateFile.SelectedValue);
                // A missing file is created with only an XML declaration and an empty Templates
                // root, so the read below has a document to load.
                if (!System.IO.File.Exists(fileName))
                {
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    System.Xml.XmlDeclaration xmldecl; //XML文件声明 
                    xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    xmlDoc.AppendChild(xmldecl);
                    System.Xml.XmlElement xmlElem = xmlDoc.CreateElement("Templates"); //创建根结点 
                    xmlDoc.AppendChild(xmlElem);
                    xmlDoc.Save(fileName);
                }

                // The file's rows go through DataUtil.FilterInvisibleColumn together with the
                // template folder. A null result binds an empty table instead.
                _menuTable = DataUtil.FilterInvisibleColumn(XmlUtil.GetXmlMenuTable(fileName), WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath));
                gvTemplate.DataSource = _menuTable ?? new DataTable();
            }
            else if (subHeader.Visible)
            {
                GetDataTable();
                // In the create/copy view the grid shows the file picked in ddlFileNameCopy, not
                // ddlTemplateFile.
                InitTemplateIdAttribute(ddlFileNameCopy.SelectedValue);
                AddDefaultColumns(ddlFileNameCopy.SelectedValue);

                // create xml file
                string fileName = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + ddlFileNameCopy.SelectedValue);
                if (!System.IO.File.Exists(fileName))
                {
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    System.Xml.XmlDeclaration xmldecl; //XML文件声明 
                    xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    xmlDoc.AppendChild(xmldecl);
                    System.Xml.XmlElement xmlElem = xmlDoc.CreateElement("Templates"); //创建根结点 
                    xmlDoc.AppendChild(xmlElem);
                    xmlDoc.Save(fileName);
                }
                
                _menuTable = DataUtil.FilterInvisibleColumn(XmlUtil.GetXmlMenuTable(fileName), WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath));
                gvTemplate.DataSource = _menuTable ?? new DataTable();
            }
            else
            {
                gvTemplate.DataSource = new DataTable();
            }                        
            
            gvTemplate.DataBind();
            // Renders the header row inside a thead section of the generated table.
            gvTemplate.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        private void BindDataTable()
        {
            // The field list is the column list of the MEDICAL table, passed through
            // FilterMedicalTableField and trimmed.
            _fieldNameTable = DataUtil.FilterMedicalTableField(Handler.GetTableColumn("MEDICAL")).Trim();
            // The two enums become CODE/DESC tables, matching the columns named in the BindDdl
            // calls in RowDataBound.
            _fieldTypeTable = typeof(Resource.ControlMode).ToTable(true, true);
            _alignmentTable = typeof(HorizontalAlign).ToTable(false, false);

            // Cache is application-wide, so these tables are shared by every later request until
            // they are evicted or replaced by the next first load.
            Cache.Insert("FieldNameTable", _fieldNameTable);
            Cache.Insert("FieldTypeTable", _fieldTypeTable);
            Cache.Insert("AlignmentTable", _alignmentTable);

            // When travel requests are disabled, the travel table is neither built nor cached.
            if (ClaimToken.EnableTravelRequest)
            {
                _travelRequestTable = DataUtil.FilterMedicalTableField(Handler.GetTableColumn("TRV_TRANS"));
                Cache.Insert("TravelRequestTable", _travelRequestTable);
            }
        }

        private void FillDdlTemplate()
        {
            DirectoryInfo dir = new DirectoryInfo(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXml));
            // The main list shows only files whose names start with the signed-in company's
            // prefix.
            var list = dir.GetFiles(SignInToken.Company + "*.xml").ToList();
            ddlTemplateFile.DataTextField = "NAME";
            ddlTemplateFile.DataValueField = "NAME";
            ddlTemplateFile.DataSource = list;
            ddlTemplateFile.DataBind();
            // The blank first entry is what SelectedIndex <= 0 tests for elsewhere on this page.
            ddlTemplateFile.Items.Insert(0, new ListItem("", ""));

            // The copy source list also offers the std*.xml files, minus any that belong to
            // features switched off in ClaimToken.
            var listStd = dir.GetFiles("std*.xml").ToList();
            list.AddRange(listStd);
            var removeList = new System.Collections.Generic.List<System.IO.FileInfo>();
            foreach (var i in list)
            {
                if (!ClaimToken.EnablePerDiem && i.Name.Contains("std_perdiem"))
                    removeList.Add(i);
                else if (!ClaimToken.EnableTravelRequest && (i.Name.Contains("std_travel_req") || i.Name.Contains("std_travel_exp")))
                    removeList.Add(i);
            }
            // Removal happens in a second loop because removing from a List during its own foreach
            // throws.
            foreach (var i in removeList)
            {
                list.Remove(i);
            }

            ddlFileNameCopy.DataTextField = "NAME";
            ddlFileNameCopy.DataValueField = "NAME";
            // The copy list has no blank entry, so its first file is selected by default.
            ddlFileNameCopy.DataSource = list;
            ddlFileNameCopy.DataBind();
        }

        private void InitControls()
        {
            // Runs on every request, so these settings are applied again on each postback.
            WebUtil.SetNoCache(this);

            // A missing role hides the page. The return skips the remaining setup.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "Template Setup";
            // The confirmation runs in the browser. When the user cancels, no postback reaches
            // btnDelete_Click.
            btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";

            // In the Travel module, creating and deleting whole template files are not offered.
            if (Credential.Module.Equals("Travel"))
            {
                btnAddNew.Visible = false;
                btnDelete.Visible = false;
            }
        }

        private void GetDataTable()
        {
            // Each table is only overwritten when Cache still holds it. Otherwise the field keeps
            // its current value, which is null on a postback.
            if (Cache["FieldNameTable"] != null) _fieldNameTable = (DataTable)Cache["FieldNameTable"];
            if (Cache["FieldTypeTable"] != null) _fieldTypeTable = (DataTable)Cache["FieldTypeTable"];
            if (Cache["AlignmentTable"] != null) _alignmentTable = (DataTable)Cache["AlignmentTable"];
            if (Cache["TravelRequestTable"] != null) _travelRequestTable = (DataTable)Cache["TravelRequestTable"];
        }

        /// <summary>
        /// Clears both name boxes and shows the main header and footer. BindData relies on
        /// mainHeader.Visible to pick its branch.
        /// </summary>
        private void BackToMain()
        {
            txtFileName.Text = string.Empty;
            txtFileNameCopy.Text = string.Empty;
            mainHeader.Visible = true;
            mainFooter.Visible = true;

            subHeader.Visible = false;
            subFooter.Visible = false;

            // Column 0 is hidden in the create/copy view and shown again here.
            gvTemplate.Columns[0].Visible = true;
        }

        private void SetVisibleControl()
        {
            // Hiding mainHeader makes BindData fall through to its subHeader branch, which shows
            // the copy source file.
            mainHeader.Visible = false;
            mainFooter.Visible = false;

            subHeader.Visible = true;
            subFooter.Visible = true;

            gvTemplate.Columns[0].Visible = false;
        }
        #endregion
    }
}
