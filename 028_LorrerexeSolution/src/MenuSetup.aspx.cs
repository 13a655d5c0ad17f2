/*
 * Maintains the menu definition for one module at a time. The menu is kept as an XML file whose
 * MenuRoot element holds Role elements (attributes Type, Text and optionally Visible and SortNo),
 * and each Role holds MenuItem elements with an Id attribute and child elements ItemName, ItemUrl,
 * ImgUrl, Visible, OrderNo and Tag. BindData reads that file through GetMenuTable into a flat
 * table, one row per item joined to its role, and binds it to the grid. Every handler that changes
 * data loads the file, edits nodes found by role Type and item Id, saves, then calls BindData so
 * the grid shows what is on disk.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;
using System.Xml;

using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution
{
    public partial class MenuSetup : BasePage
    {
        /// <summary>
        /// Adapter used only by GetApplicationTable to read the System category of the
        /// MiscSettingTable command through the shared DbConn.
        /// </summary>
        ParameterAdapter adpMiscSetting = new ParameterAdapter();
        /// <summary>
        /// Cell positions of the template controls in a grid row. Every FindControl call below
        /// searches inside Cells[index], so these must match the column order in the page markup;
        /// otherwise the lookup returns null and that value is skipped.
        /// </summary>
        int iTextIndex = 1;
        int iRoleIndex = 2;
        int iImgIndex = 3;
        int iUrlIndex = 4;
        int iOrderNoIndex = 5;
        int iDisplayIndex = 6;
        int iRoleDisplayIndex = 7;
        int iRoleOrderNoIndex = 8;
        int iTagIndex = 9;
        int iIdIndex = 10;

        /// <summary>
        /// Binds only on the first request. On postback the handlers below call BindData themselves
        /// after they change the file or EditIndex, so binding here as well would rebind before the
        /// events run and replace the edit row's posted input.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                BindData();
            }
        }

        #region Methods
        /// <summary>
        /// Fills the module dropdown with fixed entries. The value, not the text, is what reaches
        /// GetMenuFilePath, so "System Setup" selects the file for "SystemSetup". It then reads the
        /// application table with an empty filter value.
        /// </summary>
        private void BindModuleList()
        {
            ddlModule.Items.Add(new ListItem("eLeave", "eLeave"));
            ddlModule.Items.Add(new ListItem("eJob", "eJob"));
            ddlModule.Items.Add(new ListItem("eHR", "eHR"));
            ddlModule.Items.Add(new ListItem("eTraining", "eTraining"));
            ddlModule.Items.Add(new ListItem("eCasualLabor", "eCasualLabor"));
            ddlModule.Items.Add(new ListItem("eAttendance", "eAttendance"));
            ddlModule.Items.Add(new ListItem("ePaySlip", "ePaySlip"));
            ddlModule.Items.Add(new ListItem("eClaim", "eClaim"));
            ddlModule.Items.Add(new ListItem("eRecruit", "eRecruit"));
            ddlModule.Items.Add(new ListItem("eDutyRoster", "eDutyRoster"));
            ddlModule.Items.Add(new ListItem("eAppraisal", "eAppraisal"));
            ddlModule.Items.Add(new ListItem("System Setup", "SystemSetup"));

            DataTable dtAppModule = GetApplicationTable("");

            if (dtAppModule != null)
            {
                foreach (DataRow dr in dtAppModule.Rows)
                {
                }
            }
        }

        /// <summary>
        /// Opens the database, lets the adapter run the MiscSettingTable command for category
        /// System and the given value, and closes the connection before returning. The result is
        /// the table in DbConn.dbDataSet named after the command text. The DataSet's name indexer
        /// returns null when no such table exists, which is why callers test for null.
        /// </summary>
        private DataTable GetApplicationTable(string sValue)
        {
            ParameterAdapter.Parameter prmt = new ParameterAdapter.Parameter();
            prmt.Query.Category = "System";
            prmt.Query.Value = sValue;

            string sCommandText = "MiscSettingTable";

            this.OpenDB();
            bool success = adpMiscSetting.Open(ref DbConn, sCommandText, prmt);
            DataSet ds = DbConn.dbDataSet;
            this.CloseDB();

            return ds.Tables[sCommandText];
        }

        /// <summary>
        /// Rebinds the grid from the selected module's menu file, creating the file first if it
        /// does not exist, and then mirrors the grid's edit state into hidEditing.
        /// </summary>
        private void BindData()
        {
            string sModule = ddlModule.SelectedValue;

            string sFile = GetMenuFilePath(sModule, "");

            // A missing file is created holding only the XML declaration and an empty MenuRoot
            // element. This lets GetMenuXmlDoc and the later SelectSingleNode("MenuRoot") calls
            // find a root element instead of failing on an absent file.
            if (!File.Exists(sFile))
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode docNode = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmlDoc.AppendChild(docNode);

                //Menu File Create
                XmlElement xmlRootEle = (XmlElement)xmlDoc.CreateElement("MenuRoot");
                xmlDoc.AppendChild(xmlRootEle);

                xmlDoc.Save(sFile);
            }

            DataTable dtMenu = GetMenuTable(sModule);
            clGridView.DataSource = dtMenu;
            clGridView.DataBind();

            // Cleared first and set back to "1" only when some row is in edit mode; an EditIndex
            // of -1 means no row is being edited.
            hidEditing.Value = "";
            if (clGridView.EditIndex != -1)
                hidEditing.Value = "1";
        }

        /// <summary>
        /// Flattens the module's menu into one row per MenuItem, each carrying its role's Type,
        /// Text, Visible and SortNo. GetMenuDataSet supplies the MenuItem and Role tables, and each
        /// item is joined to its role through the Role_Id column. The returned table always has the
        /// thirteen columns below, even when there are no items, so the grid can bind an empty
        /// result.
        /// </summary>
        private DataTable GetMenuTable(string sModule)
        {
            DataSet dsMenu = GetMenuDataSet(sModule, "");

            DataTable dtMenu = new DataTable();
            dtMenu.Columns.Add("Id");
            dtMenu.Columns.Add("ItemName");
            dtMenu.Columns.Add("ImgUrl");
            dtMenu.Columns.Add("ItemUrl");
            dtMenu.Columns.Add("OrderNo");
            dtMenu.Columns.Add("Visible");
            dtMenu.Columns.Add("Tag");
            dtMenu.Columns.Add("Role");
            dtMenu.Columns.Add("RoleText");
            dtMenu.Columns.Add("RoleId");
            dtMenu.Columns.Add("Module");
            dtMenu.Columns.Add("RoleVisible");
            dtMenu.Columns.Add("RoleSortNo");

            if (dsMenu.Tables.Count > 0)
            {
                // A table name that is not in the set leaves the variable null. A null or empty
                // MenuItem table leaves the result with no rows.
                DataTable dtMenuItem = dsMenu.Tables.Contains("MenuItem") ? dsMenu.Tables["MenuItem"] : null;
                DataTable dtRoleItem = dsMenu.Tables.Contains("Role") ? dsMenu.Tables["Role"] : null;

                if (dtMenuItem != null && dtMenuItem.Rows.Count > 0)
                {
                    foreach (DataRow drMenuItem in dtMenuItem.Rows)
                    {
                        DataRow drNewItem = dtMenu.NewRow();
                        drNewItem["Id"] = drMenuItem["Id"];
                        drNewItem["ItemName"] = drMenuItem["ItemName"];
                        drNewItem["ImgUrl"] = drMenuItem["ImgUrl"];
                        drNewItem["ItemUrl"] = drMenuItem["ItemUrl"];
                        drNewItem["Module"] = ddlModule.SelectedValue;

                        // OrderNo, Visible and Tag are copied only when that column exists in the
                        // item table. Otherwise the cell stays DBNull and binds as empty text.
                        if (dtMenuItem.Columns.Contains("OrderNo"))
                        {
                            drNewItem["OrderNo"] = drMenuItem["OrderNo"];
                        }
                        if(dtMenuItem.Columns.Contains("Visible"))
                        {
                            drNewItem["Visible"] = drMenuItem["Visible"];
                        }
                        if(dtMenuItem.Columns.Contains("Tag"))
                        {
                            drNewItem["Tag"] = drMenuItem["Tag"];
                        }

                        // The item's Role_Id is matched against the Role table to pull the role's
                        // Type, Text and optional Visible and SortNo; with no match those columns
                        // stay empty. Type goes into the Role column, and the handlers below use
                        // the lblRole text as the Type in their XPath lookups.
                        DataRow[] drSelROle = dtRoleItem.Select("Role_Id=" + drMenuItem["Role_Id"]);
                        if (drSelROle.Length > 0)
                        {
                            drNewItem["Role"] = drSelROle[0]["Type"];
                            drNewItem["RoleText"] = drSelROle[0]["Text"];
                            if (dtRoleItem.Columns.Contains("Visible"))
                            {
                                drNewItem["RoleVisible"] = drSelROle[0]["Visible"];
                            }
                            if (dtRoleItem.Columns.Contains("SortNo"))
                            {
                                drNewItem["RoleSortNo"] = drSelROle[0]["SortNo"];
                            }
                        }

                        dtMenu.Rows.Add(drNewItem);
                    }
                }
            }

            return dtMenu;
        }

        /// <summary>
        /// Returns the next free Id: one more than the largest numeric Id attribute, or 0 for an
        /// empty list or items without Id. For Ids 0, 3 and 1 the value goes 1, then 4, and stays
        /// 4. Callers pass one Role's children, so Ids are unique only within a role, which is why
        /// every lookup pairs role Type with item Id. A non-numeric Id makes int.Parse throw.
        /// </summary>
        private int GetMenuItemMaxId(XmlNodeList xnlMenuItem)
        {
            int maxId = 0;

            if (xnlMenuItem.Count > 0)
            {
                for (int i = 0; i < xnlMenuItem.Count; i++)
                {
                    string sId = xnlMenuItem[i].Attributes["Id"] != null ? xnlMenuItem[i].Attributes["Id"].Value : string.Empty;
                    if (!string.IsNullOrEmpty(sId))
                    {
                        if (int.Parse(sId) >= maxId) maxId = int.Parse(sId) + 1;
                    }
                }
            }

            return maxId;
        }

        /// <summary>
        /// Loads the whole file into memory. Load throws if the file is missing or is not
        /// well-formed XML; BindData creates the file the first time a module is shown.
        /// </summary>
        private XmlDocument GetMenuXmlDoc(string sFilePath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(sFilePath);

            return xmlDoc;
        }

        /// <summary>
        /// Always adds a new child element with the given name and text, even when one already
        /// exists, so calling it twice yields duplicate elements. SetXmlNodeValue is the
        /// replace-or-add form.
        /// </summary>
        private void AppendXmlNode(XmlDocument doc, XmlNode xnMenuItem, string sName, string sValue)
        {
            XmlElement xnImgUrl = doc.CreateElement(sName);
            xnImgUrl.InnerText = sValue;
            xnMenuItem.AppendChild(xnImgUrl);
        }

        /// <summary>
        /// Sets the text of the first child element named sName, or appends a new one when there is
        /// none, so an item gains any element it lacked. sName is evaluated as a relative XPath and
        /// must be a plain element name. The document argument is needed only to create the new
        /// element.
        /// </summary>
        private void SetXmlNodeValue(XmlDocument doc, XmlNode xnMenuItem, string sName, string sValue)
        {
            XmlNode xnsn = xnMenuItem.SelectSingleNode(sName);

            if (xnsn != null)
            {
                xnsn.InnerText = sValue;
            }
            else
            {
                XmlElement xne = doc.CreateElement(sName);
                xne.InnerText = sValue;

                xnMenuItem.AppendChild(xne);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Adds an unsaved blank row at the end of a freshly read table and opens it for editing.
        /// Nothing is written to the file here; the row reaches the file only through RowUpdating,
        /// where its empty Id selects the insert branch. Any later BindData, including a cancel,
        /// drops the row because it exists only in this bound table.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            DataTable dtMenu = GetMenuTable(ddlModule.SelectedValue);

            if (dtMenu != null)
            {
                DataRow drNew = dtMenu.NewRow();
                dtMenu.Rows.Add(drNew);
                clGridView.EditIndex = dtMenu.Rows.Count - 1;
                hidEditing.Value = "1";
            }

            clGridView.DataSource = dtMenu;
            clGridView.DataBind();
        }

        /// <summary>
        /// Leaves edit mode before rebinding, since an EditIndex from the previous module's grid
        /// would point at an unrelated row of the new one.
        /// </summary>
        protected void ddlModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            clGridView.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// For each data row, selects in each edit dropdown the entry whose value matches the text
        /// of the companion label. It also sets the text and tooltip of the two visibility toggles.
        /// A dropdown whose list lacks that value keeps its default selection.
        /// </summary>
        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DropDownList ddlRole = e.Row.Cells[iRoleIndex].FindControl("ddlRole") as DropDownList;
                if (ddlRole != null)
                {
                    Label lblRole = e.Row.Cells[iRoleIndex].FindControl("lblRole") as Label;
                    if (lblRole != null)
                    {
                        if (ddlRole.Items.FindByValue(lblRole.Text.Trim()) != null)
                        {
                            ddlRole.Items.FindByValue(lblRole.Text.Trim()).Selected = true;
                        }
                    }
                }

                HtmlSelect ddlImage = e.Row.Cells[iImgIndex].FindControl("ddlImage") as HtmlSelect;
                if (ddlImage != null)
                {
                    Label lblImage = e.Row.Cells[iImgIndex].FindControl("lblImage") as Label;
                    if (lblImage != null)
                    {
                        if (ddlImage.Items.FindByValue(lblImage.Text) != null)
                        {
                            ddlImage.Items.FindByValue(lblImage.Text).Selected = true;
                        }
                    }
                }

                DropDownList ddlDisplay = e.Row.Cells[iDisplayIndex].FindControl("ddlDisplay") as DropDownList;
                if (ddlDisplay != null)
                {
                    Label lblDisplay = e.Row.Cells[iDisplayIndex].FindControl("lblDisplay") as Label;
                    if (lblDisplay != null)
                    {
                        if (ddlDisplay.Items.FindByValue(lblDisplay.Text.Trim()) != null)
                        {
                            ddlDisplay.Items.FindByValue(lblDisplay.Text.Trim()).Selected = true;
                        }
                    }
                }

                LinkButton lbtnDisplay = e.Row.Cells[iDisplayIndex].FindControl("lbtnDisplay") as LinkButton;
                if (lbtnDisplay != null)
                {
                    string sDisplay = lbtnDisplay.Text.Trim();
                    // Empty text counts as visible, so an item without a Visible element shows "Y"
                    // and the first click in RowCommand turns it to "N". Any other non-"Y" text
                    // keeps its text and gets the SHOW tooltip.
                    if (string.IsNullOrEmpty(sDisplay) || sDisplay.Equals("Y", StringComparison.CurrentCultureIgnoreCase))
                    {
                        lbtnDisplay.Text = "Y";
                        lbtnDisplay.ToolTip = "Click to <span style='font-weight:bold;'>HIDE</span> the <span style='color:red;'>Menu Item</span>.";
                    }
                    else
                    {
                        lbtnDisplay.ToolTip = "Click to <span style='font-weight:bold;'>SHOW</span> the <span style='color:red;'>Menu Item</span>.";
                    }
                }

                LinkButton lbtnRoleDisplay = e.Row.Cells[iRoleDisplayIndex].FindControl("lbtnRoleDisplay") as LinkButton;
                if (lbtnRoleDisplay != null)
                {
                    string sDisplay = lbtnRoleDisplay.Text.Trim();
                    // The same rule applies to the role's Visible attribute: missing or empty
                    // shows as "Y".
                    if (string.IsNullOrEmpty(sDisplay) || sDisplay.Equals("Y", StringComparison.CurrentCultureIgnoreCase))
                    {
                        lbtnRoleDisplay.Text = "Y";
                        lbtnRoleDisplay.ToolTip = "Click to <span style='font-weight:bold;'>HIDE</span> the <span style='color:red;'>Role Menu</span>.";
                    }
                    else
                    {
                        lbtnRoleDisplay.ToolTip = "Click to <span style='font-weight:bold;'>SHOW</span> the <span style='color:red;'>Role Menu</span>.";
                    }
                }
            }
        }

        /// <summary>
        /// Removes one MenuItem from the file, located by role Type from lblRole and Id from lblId,
        /// then rebinds. Both values are needed because Ids repeat across roles. A row with an
        /// empty Id, such as the blank row from btnAdd, is ignored without rebinding. If lblRole is
        /// missing, the file is not touched but the grid is still rebound.
        /// </summary>
        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            Label lblId = clGridView.Rows[e.RowIndex].Cells[iIdIndex].FindControl("lblId") as Label;
            if (lblId != null)
            {
                string sId = lblId.Text.Trim();

                if (!string.IsNullOrEmpty(sId))
                {
                    string sRole = string.Empty;

                    Label lblRole = clGridView.Rows[e.RowIndex].Cells[iRoleIndex].FindControl("lblRole") as Label;
                    if (lblRole != null)
                    {
                        sRole = lblRole.Text.Trim();

                        string sFilePath = GetMenuFilePath(ddlModule.SelectedValue, "");

                        XmlDocument xmlDoc = GetMenuXmlDoc(sFilePath);

                        XmlNodeList xnl = xmlDoc.SelectSingleNode("MenuRoot").ChildNodes;

                        // An empty MenuRoot, or a role or item that is not found, leaves the
                        // document unchanged, but it is still saved.
                        if (xnl.Count > 0)
                        {
                            XmlNode xnlRole = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + sRole + "']");
                            if (xnlRole != null)
                            {
                                XmlNode xnMenuItem = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + sRole + "']/MenuItem[@Id='" + sId + "']");
                                if (xnMenuItem != null)
                                {
                                    xnlRole.RemoveChild(xnMenuItem);
                                }
                            }
                        }

                        xmlDoc.Save(sFilePath);
                    }

                    BindData();
                }
            }
        }

        /// <summary>
        /// Reads the edit row's controls into a MenuBarItem. It then either inserts a new MenuItem
        /// (empty Id, the row added by btnAdd) or updates the existing one, and finally leaves edit
        /// mode and rebinds from the saved file. lblRole holds the role the item had before editing
        /// and ddlRole the role chosen now; when they differ the item is moved.
        /// </summary>
        protected void clGridView_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            MenuBarItem mItem = new MenuBarItem();

            TextBox txtText = clGridView.Rows[e.RowIndex].Cells[iTextIndex].FindControl("txtText") as TextBox;
            if (txtText != null)
            {
                mItem.item = txtText.Text.Trim();
            }

            string sRoleText = string.Empty;

            DropDownList ddlRole = clGridView.Rows[e.RowIndex].Cells[iRoleIndex].FindControl("ddlRole") as DropDownList;
            if (ddlRole != null)
            {
                mItem.Role = ddlRole.SelectedValue;

                // The role text is the dropdown text up to the first "[", so "Manager [MGR]" gives
                // "Manager " with its trailing space. It is written only when a Role element has
                // to be created; an existing role keeps its Text.
                if (!string.IsNullOrEmpty(ddlRole.Items[ddlRole.SelectedIndex].Text))
                    sRoleText = ddlRole.Items[ddlRole.SelectedIndex].Text.Split('[')[0];
            }

            string sRole = string.Empty;
            Label lblRole = clGridView.Rows[e.RowIndex].Cells[iRoleIndex].FindControl("lblRole") as Label;
            if (lblRole != null)
            {
                sRole = lblRole.Text.Trim();
            }

            HtmlSelect ddlImage = clGridView.Rows[e.RowIndex].Cells[iImgIndex].FindControl("ddlImage") as HtmlSelect;
            if (ddlImage != null)
            {
                mItem.imgPath = ddlImage.Value;
            }

            TextBox txtUrl = clGridView.Rows[e.RowIndex].Cells[iUrlIndex].FindControl("txtUrl") as TextBox;
            if (txtUrl != null)
            {
                mItem.ItemUrl = txtUrl.Text.Trim();
            }

            TextBox txtOrderNo = clGridView.Rows[e.RowIndex].Cells[iOrderNoIndex].FindControl("txtOrderNo") as TextBox;
            // Blank order text leaves orderNo at the value MenuBarItem starts with. Text that is
            // not an integer makes int.Parse throw before any file change.
            if (txtOrderNo != null && txtOrderNo.Text.Trim().Length > 0)
            {
                mItem.orderNo = int.Parse(txtOrderNo.Text.Trim());
            }

            DropDownList ddlDisplay = clGridView.Rows[e.RowIndex].Cells[iDisplayIndex].FindControl("ddlDisplay") as DropDownList;
            if (ddlDisplay != null)
            {
                mItem.Display = ddlDisplay.SelectedValue;
            }

            TextBox txtTag = clGridView.Rows[e.RowIndex].Cells[iTagIndex].FindControl("txtTag") as TextBox;
            // Blank tag text leaves mItem.Tag at its initial value, which is still written as the
            // Tag element below.
            if (txtTag != null && txtTag.Text.Trim().Length > 0)
            {
                mItem.Tag = txtTag.Text.Trim();
            }

            mItem.Module = ddlModule.SelectedValue;

            Label lblId = clGridView.Rows[e.RowIndex].Cells[iIdIndex].FindControl("lblID") as Label;
            string sId = string.Empty;

            if (lblId != null) sId = lblId.Text.Trim();

            //新増
            if (string.IsNullOrEmpty(sId))
            {
                // Insert: the role element is found or created, the new item gets the next Id
                // within that role from GetMenuItemMaxId, and all six child elements are written.
                // For a role whose items have Ids 0 and 2, the new item gets Id 3.
                string sFilePath = GetMenuFilePath(ddlModule.SelectedValue, "");
                XmlDocument xmlDoc = GetMenuXmlDoc(sFilePath);
                XmlNode docNode = xmlDoc.SelectSingleNode("MenuRoot");
                XmlNode xnRole = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + mItem.Role + "']");

                //Role節点を追加
                if (xnRole == null)
                {
                    XmlElement xnlRole = xmlDoc.CreateElement("Role");
                    xnlRole.SetAttribute("Type", mItem.Role);
                    xnlRole.SetAttribute("Text", sRoleText);

                    docNode.AppendChild(xnlRole);

                    xnRole = xnlRole;
                }

                XmlElement xmlNewItem = xmlDoc.CreateElement("MenuItem");

                int iMaxId = GetMenuItemMaxId(xnRole.ChildNodes);

                xmlNewItem.SetAttribute("Id", iMaxId.ToString());
                SetXmlNodeValue(xmlDoc, xmlNewItem, "ItemName", mItem.item);
                SetXmlNodeValue(xmlDoc, xmlNewItem, "ItemUrl", mItem.ItemUrl);
                SetXmlNodeValue(xmlDoc, xmlNewItem, "ImgUrl", mItem.imgPath);
                SetXmlNodeValue(xmlDoc, xmlNewItem, "Visible", mItem.Display);
                SetXmlNodeValue(xmlDoc, xmlNewItem, "OrderNo", mItem.orderNo.ToString());
                SetXmlNodeValue(xmlDoc, xmlNewItem, "Tag", mItem.Tag);

                xnRole.AppendChild(xmlNewItem);

                xmlDoc.Save(sFilePath);
            }
            //修正
            else
            {
                string sFilePath = GetMenuFilePath(ddlModule.SelectedValue, "");

                XmlDocument xmlDoc = GetMenuXmlDoc(sFilePath);

                XmlNodeList xnl = xmlDoc.SelectSingleNode("MenuRoot").ChildNodes;

                if (xnl.Count > 0)
                {
                    // sRole is the role before editing, and a case-insensitive match means the
                    // item stays in its role. Its child elements are then overwritten in place and
                    // its Id is kept. If the item is no longer in the file, nothing changes but
                    // the file is still saved.
                    string sUpdateGrandAccount = mItem.Role;
                    //GrandAccountが変更しなかった
                    if (sUpdateGrandAccount.Equals(sRole, StringComparison.CurrentCultureIgnoreCase))
                    {
                        XmlNode xnMenuItem = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + sRole + "']/MenuItem[@Id='" + sId + "']");
                        if (xnMenuItem != null)
                        {
                            SetXmlNodeValue(xmlDoc, xnMenuItem, "ItemName", mItem.item);
                            SetXmlNodeValue(xmlDoc, xnMenuItem, "ItemUrl", mItem.ItemUrl);
                            SetXmlNodeValue(xmlDoc, xnMenuItem, "ImgUrl", mItem.imgPath);
                            SetXmlNodeValue(xmlDoc, xnMenuItem, "Visible", mItem.Display);
                            SetXmlNodeValue(xmlDoc, xnMenuItem, "OrderNo", mItem.orderNo.ToString());
                            SetXmlNodeValue(xmlDoc, xnMenuItem, "Tag", mItem.Tag);
                        }
                    }
                    //GrandAccountが異なる
                    else
                    {
                        //新しいGrandAccount
                        XmlNode xnlNewGrandAccount = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + sUpdateGrandAccount + "']");
                        // Move: the target role is created if absent, the item is removed from its
                        // old role, and a fresh MenuItem is built from the edited values with the
                        // next Id of the target role. The item therefore gets a new Id on every
                        // role change. The old Role element stays in the file even if it is left
                        // empty.
                        if (xnlNewGrandAccount == null)
                        {
                            XmlElement xnlRoot = xmlDoc.CreateElement("Role");
                            xnlRoot.SetAttribute("Type", sUpdateGrandAccount);
                            xnlRoot.SetAttribute("Text", sRoleText);

                            xmlDoc.SelectSingleNode("MenuRoot").AppendChild(xnlRoot);

                            xnlNewGrandAccount = xnlRoot;
                        }

                        //Actievの【RoleType】削除
                        XmlNode xnlRole = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + sRole + "']");
                        // Removal happens only when the old item is found; if it is not, the new
                        // item is still added to the target role.
                        XmlNode xnMenuItem = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + sRole + "']/MenuItem[@Id='" + sId + "']");
                        if (xnMenuItem != null)
                        {
                            xnlRole.RemoveChild(xnMenuItem);
                        }

                        //新しいのインレート
                        XmlElement xmlNewItem = xmlDoc.CreateElement("MenuItem");

                        int iMaxId = GetMenuItemMaxId(xnlNewGrandAccount.ChildNodes);

                        xmlNewItem.SetAttribute("Id", iMaxId.ToString());
                        SetXmlNodeValue(xmlDoc, xmlNewItem, "ItemName", mItem.item);
                        SetXmlNodeValue(xmlDoc, xmlNewItem, "ItemUrl", mItem.ItemUrl);
                        SetXmlNodeValue(xmlDoc, xmlNewItem, "ImgUrl", mItem.imgPath);
                        SetXmlNodeValue(xmlDoc, xmlNewItem, "Visible", mItem.Display);
                        SetXmlNodeValue(xmlDoc, xmlNewItem, "OrderNo", mItem.orderNo.ToString());
                        SetXmlNodeValue(xmlDoc, xmlNewItem, "Tag", mItem.Tag);

                        xnlNewGrandAccount.AppendChild(xmlNewItem);
                    }
                }

                xmlDoc.Save(sFilePath);
            }

            // Leaves edit mode before the rebind so the grid shows the saved row as read back from
            // the file.
            clGridView.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Handles the toggle and sort commands. Each reads its parameters from the clicked
        /// control's row and CommandArgument, rewrites one value in the module's file, saves and
        /// rebinds. Command names are compared ignoring case.
        /// </summary>
        protected void clGridView_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName.Equals("Display", StringComparison.CurrentCultureIgnoreCase))
            {
                LinkButton lbtnDisplay = e.CommandSource as LinkButton;

                // The new value is the opposite of what the link shows: "Y" becomes "N", and any
                // other text, "N" included, becomes "Y".
                string sDisabled = lbtnDisplay.Text.Trim().Equals("Y", StringComparison.CurrentCultureIgnoreCase) ? "N" : "Y";

                // CommandArgument carries the item Id. The role comes from the same row's lblRole,
                // since Ids repeat across roles.
                string sId = e.CommandArgument.ToString();
                if (!string.IsNullOrEmpty(sId))
                {
                    GridViewRow gvRow = lbtnDisplay.NamingContainer as GridViewRow;
                    string sRole = string.Empty;
                    Label lblRole = gvRow.Cells[iRoleIndex].FindControl("lblRole") as Label;
                    if (lblRole != null)
                    {
                        sRole = lblRole.Text.Trim();
                    }

                    string sFilePath = GetMenuFilePath(ddlModule.SelectedValue, "");

                    XmlDocument xmlDoc = GetMenuXmlDoc(sFilePath);

                    XmlNodeList xnl = xmlDoc.SelectSingleNode("MenuRoot").ChildNodes;

                    if (xnl.Count > 0)
                    {
                        XmlNode xnMenuItem = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + sRole + "']/MenuItem[@Id='" + sId + "']");
                        if (xnMenuItem != null)
                        {
                            SetXmlNodeValue(xmlDoc, xnMenuItem, "Visible", sDisabled);
                        }
                    }

                    xmlDoc.Save(sFilePath);
                }

                BindData();
            }
            else if (e.CommandName.Equals("RoleDisplay", StringComparison.CurrentCultureIgnoreCase))
            {
                LinkButton lbtnRoleDisplay = e.CommandSource as LinkButton;

                string sDisabled = lbtnRoleDisplay.Text.Trim().Equals("Y", StringComparison.CurrentCultureIgnoreCase) ? "N" : "Y";

                // CommandArgument only has to be non-empty here; the role actually changed is the
                // one named by lblRole in the same row.
                string sRole = e.CommandArgument.ToString();
                if (!string.IsNullOrEmpty(sRole))
                {
                    GridViewRow gvRow = lbtnRoleDisplay.NamingContainer as GridViewRow;
                    string sRoleType = string.Empty;
                    Label lblRole = gvRow.Cells[iRoleIndex].FindControl("lblRole") as Label;
                    if (lblRole != null)
                    {
                        sRoleType = lblRole.Text.Trim();
                    }

                    string sFilePath = GetMenuFilePath(ddlModule.SelectedValue, "");

                    XmlDocument xmlDoc = GetMenuXmlDoc(sFilePath);

                    XmlNodeList xnl = xmlDoc.SelectSingleNode("MenuRoot").ChildNodes;

                    if (xnl.Count > 0)
                    {
                        XmlNode xnRole = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + sRoleType + "']");
                        if (xnRole != null)
                        {
                            // A role's visibility is kept as a Visible attribute on the Role
                            // element, not as a child element as for items. The attribute is
                            // overwritten when present and added otherwise.
                            if(xnRole.Attributes["Visible"] != null)
                            {
                                xnRole.Attributes["Visible"].InnerText = sDisabled;
                            }
                            else
                            {
                                XmlAttribute xmlAttribute = xmlDoc.CreateAttribute("Visible");
                                xmlAttribute.InnerText = sDisabled;
                                xnRole.Attributes.Append(xmlAttribute);
                            }
                        }
                    }

                    xmlDoc.Save(sFilePath);
                }

                BindData();
            }
            else if (e.CommandName.Equals("RoleUp", StringComparison.CurrentCultureIgnoreCase))
            {
                // Lowers the role's SortNo by one, starting from the value shown in the row's
                // lblRoleOrderNo rather than the value in the file. A role without a SortNo
                // attribute gets an empty one. If the role is not found, the file is saved
                // unchanged.
                ImageButton ibtnRoleUp = e.CommandSource as ImageButton;

                GridViewRow gvRow = ibtnRoleUp.NamingContainer as GridViewRow;
                string sSortNo = string.Empty;
                Label lblRoleOrderNo = gvRow.Cells[iRoleOrderNoIndex].FindControl("lblRoleOrderNo") as Label;
                if (lblRoleOrderNo != null)
                {
                    sSortNo = lblRoleOrderNo.Text.Trim();
                }

                string sRoleType = e.CommandArgument.ToString();

                string sFilePath = GetMenuFilePath(ddlModule.SelectedValue, "");

                XmlDocument xmlDoc = GetMenuXmlDoc(sFilePath);

                XmlNodeList xnl = xmlDoc.SelectSingleNode("MenuRoot").ChildNodes;

                if (xnl.Count > 0)
                {
                    XmlNode xnRole = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + sRoleType + "']");
                    if (xnRole != null)
                    {
                        if (xnRole.Attributes["SortNo"] != null)
                        {
                            if (!string.IsNullOrEmpty(sSortNo))
                            {
                                // Worked values: "3" becomes "2", and "0" becomes an empty string
                                // because -1 is below zero. An empty label leaves an existing
                                // attribute unchanged, and a non-numeric label makes int.Parse
                                // throw.
                                string sTmpSortNo = int.Parse(sSortNo) - 1 >= 0 ? Convert.ToString(int.Parse(sSortNo) - 1) : "";
                                xnRole.Attributes["SortNo"].InnerText = sTmpSortNo;
                            }
                        }
                        else
                        {
                            XmlAttribute xmlAttribute = xmlDoc.CreateAttribute("SortNo");
                            xmlAttribute.InnerText = "";
                            xnRole.Attributes.Append(xmlAttribute);
                        }
                    }
                }

                xmlDoc.Save(sFilePath);

                BindData();
            }
            else if (e.CommandName.Equals("RoleDown", StringComparison.CurrentCultureIgnoreCase))
            {
                // Raises SortNo by one from the shown value, so "3" becomes "4". An empty label
                // sets it to "0", and a role without the attribute gets "0" whatever value is
                // shown.
                ImageButton ibtnRoleDown = e.CommandSource as ImageButton;

                GridViewRow gvRow = ibtnRoleDown.NamingContainer as GridViewRow;
                string sSortNo = string.Empty;
                Label lblRoleOrderNo = gvRow.Cells[iRoleOrderNoIndex].FindControl("lblRoleOrderNo") as Label;
                if (lblRoleOrderNo != null)
                {
                    sSortNo = lblRoleOrderNo.Text.Trim();
                }

                string sRoleType = e.CommandArgument.ToString();

                string sFilePath = GetMenuFilePath(ddlModule.SelectedValue, "");

                XmlDocument xmlDoc = GetMenuXmlDoc(sFilePath);

                XmlNodeList xnl = xmlDoc.SelectSingleNode("MenuRoot").ChildNodes;

                if (xnl.Count > 0)
                {
                    XmlNode xnRole = xmlDoc.SelectSingleNode("MenuRoot/Role[@Type='" + sRoleType + "']");
                    if (xnRole != null)
                    {
                        if (xnRole.Attributes["SortNo"] != null)
                        {
                            if (!string.IsNullOrEmpty(sSortNo))
                            {
                                string sTmpSortNo = Convert.ToString(int.Parse(sSortNo) + 1);
                                xnRole.Attributes["SortNo"].InnerText = sTmpSortNo;
                            }
                            else
                            {
                                xnRole.Attributes["SortNo"].InnerText = "0";
                            }
                        }
                        else
                        {
                            XmlAttribute xmlAttribute = xmlDoc.CreateAttribute("SortNo");
                            xmlAttribute.InnerText = "0";
                            xnRole.Attributes.Append(xmlAttribute);
                        }
                    }
                }

                xmlDoc.Save(sFilePath);

                BindData();
            }
        }
		
		/// <summary>
		/// Leaves edit mode and rebinds from the file. This also discards a blank row added by
		/// btnAdd, since that row was never saved.
		/// </summary>
		protected void clGridView_RowCancelingEdit(object sender, GridViewCancelEditEventArgs  e)
        {
            clGridView.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Puts the clicked row into edit mode and rebinds, so the row renders its edit controls
        /// and RowDataBound preselects its dropdowns from the labels.
        /// </summary>
        protected void clGridView_RowEditing(object sender, GridViewEditEventArgs e)
        {
            clGridView.EditIndex = e.NewEditIndex;
            BindData();
        }
        #endregion
    }
}
