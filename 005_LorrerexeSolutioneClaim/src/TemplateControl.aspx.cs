/*
 * Lets a user maintain XML column-template files kept in an "XML" folder beside the page's folder.
 * Users can list, create, copy and delete the company's files, and edit each file's Template rows
 * in a GridView. On the first request Page_Load opens the database, fills the file lists and
 * builds the lookup tables for field names, control types and alignments, which it stores in the
 * application Cache. Later postbacks read those tables back from the Cache. Every row update or
 * delete loads the selected file, changes its Template elements, renumbers their Id attributes
 * with ReIndexId, saves the file and rebinds the grid from disk.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using System.Data;


namespace Lorrerex.eSolution.eClaim
{
    public partial class TemplateControl : BasePage
    {
        /// <summary>
        /// Lookup tables used by gvTemplate_RowDataBound; they are set per request by BindDataTable
        /// or restored from the Cache before any grid binding.
        /// </summary>
        public System.Data.DataTable DtFieldName;
        public System.Data.DataTable DtFieldType;
        public System.Data.DataTable DtAlignment;
        /// <summary>
        /// Last table bound to the grid by BindData, already filtered and sorted by ColNum.
        /// </summary>
        public System.Data.DataTable DtbMenu;
        public System.Data.DataTable DtTravelReqTable;
        /// <summary>
        /// Template key of the selected file, fetched once per request by the first data row bound
        /// and reused for the rest.
        /// </summary>
        private string _sUniqueKey;

        #region "Constant"
        /// <summary>
        /// Cell positions in a gvTemplate row; cells 0 and 1 hold the update and delete links, and
        /// in edit mode each input control sits at Controls[1] of its cell.
        /// </summary>
        const int IdxColNum = 2;
        const int IdxColHeaderText = 3;
        const int IdxColFieldName = 4;
        const int IdxColVisible = 5;
        const int IdxColEditable = 6;
        const int IdxColDefaultValue = 7;
        const int IdxColFieldType = 8;
        const int IdxColRequired = 9;
        const int IdxColCategory = 10;
        const int IdxColWidth = 11;
        const int IdxColLength = 12;
        const int IdxColAlignment = 13;
        const int IdxColExpression = 14;
        const int IdxColSumTotal = 15;
        const int IdxColExample = 16;
        #endregion
        #region "Page Event"

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request so the client-side confirm and the eTravel button hiding are
            // set after each postback too.
            InitializeControl();

            if (!IsPostBack)
            {
                // DbConn must be open before BindDataTable reads the column names, and it is
                // closed only after the grid has been bound.
                OpenDB();
                FillDdl();
                BindDataTable();
                BindData();
                CloseDB();
            }
        }

        protected void InitializeControl()
        {
            // A false return from the confirm dialog cancels the postback, so the file stays in
            // place.
            btnDelTemplateFile.OnClientClick = "return confirm('Are you sure you want to delete?');";
            WebHelper.SetNoCache(this);
            if (LoginSession.EApplication.EqualsIgnoreCase("eTravel"))
            {
                btnAddTemplateFile.Visible = false;
                btnDelTemplateFile.Visible = false;
            }
        }

        /// <summary>
        /// Adds an unsaved blank row in edit mode; nothing is written to the file until the row is
        /// updated.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // Index 0 is the blank entry FillDdl inserts, so only a real file passes.
            if (ddlTemplateFile.SelectedIndex>0)
            {
                DataTable dtSource = GetMenuTable(GetMenuFilePath(ddlTemplateFile.SelectedValue.Trim()));
                dtSource = FilterColumn(GetMenuTable(GetMenuFilePath(ddlTemplateFile.SelectedValue.Trim())));

                // Instance fields are empty on a postback, so the lookup tables that RowDataBound
                // binds must be restored from the Cache first.
                if (Cache["dtMedical"] != null)
                {
                    DtFieldName = (DataTable)Cache["dtMedical"];
                }

                if (Cache["dtControlType"] != null)
                {
                    DtFieldType = (DataTable)Cache["dtControlType"];
                }

                if (Cache["dtAlignment"] != null)
                {
                    DtAlignment = (DataTable)Cache["dtAlignment"];
                }
                if (Cache["dtTravelReq"] != null)
                {
                    DtTravelReqTable = (DataTable)Cache["dtTravelReq"];
                }

                DataView dv;

                // FilterColumn returns null when the file has no rows or every row matches the
                // default template, so an empty copy of the file's columns is used instead.
                if (dtSource != null)
                {
                    dv = dtSource.DefaultView;
                    dv.Sort = "ColNum";
                }
                else
                {
                    dv = GetMenuTable(GetMenuFilePath(ddlTemplateFile.SelectedValue.Trim())).Clone().DefaultView;
                }
                DataRow myRow = dv.Table.NewRow();
                // The view is sorted by ColNum, so the last entry holds the highest number: with
                // ColNum values 1, 2 and 5 the new row gets 6.
                if (dv.Count > 0)
                    myRow["ColNum"] = dv[dv.Count - 1].Row["ColNum"].ToInt() + 1;
                else
                    myRow["ColNum"] = 1;

                dv.Table.Rows.Add(myRow);


                // The new row has the largest ColNum, so it sorts last and its index equals
                // Rows.Count - 1, which opens exactly that row for editing.
                gvTemplate.EditIndex = dv.Table.Rows.Count - 1;
                gvTemplate.DataSource = dv;
                gvTemplate.DataBind();
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Please select template file");
            }

        }

        /// <summary>
        /// Creates a new template file when btnCommand is in ADD mode, which
        /// btnAddTemplateFile_Click sets.
        /// </summary>
        protected void btn_Click(object sender, EventArgs e)
        {
            if (btnCommand.CommandName.Equals("ADD"))
            {
                if (string.IsNullOrEmpty(txtTemplateName.Text.Trim()))
                {
                    MsgBox.MsgPrompt(Page, "Please input Template Name");
                    return;
                }

                // The extension is dropped before checking the company prefix: with company
                // "ACME", "acme_Travel.xml" passes and "Travel_ACME" is refused.
                if (!Path.GetFileNameWithoutExtension(txtTemplateName.Text.Trim()).StartsWith(LoginSession.Company, StringComparison.OrdinalIgnoreCase))
                {
                    MsgBox.MsgPrompt(Page, "Template Name must start with " + LoginSession.Company);
                    return;
                }

                // The check builds the same path as sTemplateFilePath below, so an existing file
                // is reported before File.Copy could throw on it.
                if (File.Exists(GetMenuFilePath(Path.GetFileNameWithoutExtension(txtTemplateName.Text.Trim()) + ".xml")))
                {
                    MsgBox.MsgPrompt(Page, "Duplicate File Name found.");
                    return;
                }

                string sTemplateFilePath = HttpContext.Current.Server.MapPath("") + "/../XML/" + Path.GetFileNameWithoutExtension(txtTemplateName.Text.Trim()) + ".xml";
                try
                {
                    // Every new file starts as a copy of DefaultTemplate.xml from the same folder.
                    File.Copy(HttpContext.Current.Server.MapPath("") + "/../XML/DefaultTemplate.xml", sTemplateFilePath);

                    XmlDocument xmlDoc = GetMenuXmlDoc(sTemplateFilePath);
                    XmlNodeList xnl = xmlDoc.SelectSingleNode("Templates").ChildNodes;

                    if (xnl.Count > 0)
                    {
                        XmlNode xn = xmlDoc.SelectSingleNode("Templates/TemplateInfo");

                        if (xn != null)
                        {
                            // SetXmlNodeValue writes the base name into TemplateInfo/UniqueKey,
                            // adding that element if the default file lacks it.
                            SetXmlNodeValue(xmlDoc, xn, "UniqueKey", Path.GetFileNameWithoutExtension(txtTemplateName.Text.Trim()));
                        }
                    }

                    xmlDoc.Save(sTemplateFilePath);

                }
                catch (Exception ex)
                {
                    // Any failure in copying, loading or saving is shown to the user, and the
                    // success redirect is skipped.
                    MsgBox.MsgPrompt(Page, ex.Message);
                    return;
                }

                // The redirect reloads the page as a first request, so the file lists are filled
                // again and include the new file.
                MsgBox.PromptAndRedirect(Page, "New Template Created Successfully.", Request.RawUrl);
            }
        }

        /// <summary>
        /// Shows the setup panel instead of the file list and sets the command that btn_Click
        /// checks.
        /// </summary>
        protected void btnAddTemplateFile_Click(object sender, EventArgs e)
        {
            divSetup.Visible = true;
            divTop.Visible = false;

            btnCommand.Text = "Add";
            btnCommand.CommandName = "ADD";
        }

        protected void btnDelTemplateFile_Click(object sender, EventArgs e)
        {
            // A result below 1 covers both the blank entry at index 0 and no selection at all
            // (-1).
            if (ddlTemplateFile.SelectedIndex<1)
            {
                MsgBox.MsgPrompt(Page, "Please select the file to delete.");
                return;
            }
            File.Delete(GetMenuFilePath(ddlTemplateFile.SelectedValue.Trim()));
            MsgBox.PromptAndRedirect(Page, "File Deleted Successfully.", Request.RawUrl);
        }

        /// <summary>
        /// A plain GET of the same URL discards the postback state, so Page_Load runs its
        /// first-request path again.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            Response.Redirect(Request.RawUrl);
        }

        /// <summary>
        /// Copies the file chosen in ddlCopyTemplate under a new name; the file is copied as is,
        /// and unlike btn_Click no TemplateInfo value is rewritten.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(txtCopyFileName.Text.Trim()))
            {
                MsgBox.MsgPrompt(Page, "Please input new template file name in order to copy");
                return;
            }
            string sOriFile = GetMenuFilePath(ddlCopyTemplate.SelectedValue.Trim());
            // Any extension typed by the user is replaced with ".xml", so "ACME_New.txt" becomes
            // "ACME_New.xml".
            string sFileName = Path.GetFileNameWithoutExtension(txtCopyFileName.Text.Trim());
            string sDestFileName = GetMenuFilePath(sFileName + ".xml");

            if (!sFileName.StartsWith(LoginSession.Company, StringComparison.OrdinalIgnoreCase))
            {
                MsgBox.MsgPrompt(Page, "Template file name must start with " + LoginSession.Company);
                return;
            }

            if (File.Exists(sDestFileName))
            {
                MsgBox.MsgPrompt(Page, "Duplicate file name found.");
                return;
            }

            File.Copy(sOriFile, sDestFileName);
            MsgBox.PromptAndRedirect(Page, "New Template Created Successfully.", Request.RawUrl);
        }

        #endregion


        #region "Gridview"

        /// <summary>
        /// Prepares each data row: which links are shown, the selected entries of the lists, and
        /// Yes/No text for the flag labels.
        /// </summary>
        protected void gvTemplate_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lbtnUpdate = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lbtnDelete = (LinkButton)e.Row.Cells[1].Controls[0];

                // While a row is being edited, the update and delete links are shown only on that
                // row and hidden on all the others.
                if (gvTemplate.EditIndex > -1)
                {
                    lbtnDelete.Visible = (gvTemplate.EditIndex == e.Row.RowIndex);
                    lbtnUpdate.Visible = (gvTemplate.EditIndex == e.Row.RowIndex);
                }
                else
                {
                    lbtnDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                DataRowView drvUseField = (DataRowView)e.Row.DataItem;

                //DropdownList Field Name
                if (string.IsNullOrEmpty(_sUniqueKey))
                {
                    // TemplateHelper resolves the key from the file's base name; the result
                    // decides which field list the rows offer.
                    TemplateHelper tpHelper = new TemplateHelper();
                    _sUniqueKey = tpHelper.GetUniqueKey(Path.GetFileNameWithoutExtension(ddlTemplateFile.SelectedValue.Trim()));
                }


                var ddlFieldName = e.Row.Cells[IdxColFieldName].FindControl("ddlFieldName") as DropDownList;
                if (ddlFieldName != null)
                {
                    // The check is case-sensitive; when travel requests are disabled
                    // DtTravelReqTable may be null, and the list then binds empty.
                    ddlFieldName.DataSource = _sUniqueKey.Contains("TRAVEL_REQ") ? DtTravelReqTable : DtFieldName;

                    ddlFieldName.DataBind();
                    // Values match case-insensitively against the row's UseField; if nothing
                    // matches, the list keeps its default selection.
                    foreach (ListItem li in ddlFieldName.Items)
                    {
                        if (li.Value.EqualsIgnoreCase(drvUseField["UseField"].ToString()))
                        {
                            li.Selected = true;
                        }
                    }
                }

                //DropdownList Field Type
                var ddlFieldType = e.Row.Cells[IdxColFieldType].FindControl("ddlFieldType") as DropDownList;
                if (ddlFieldType != null)
                {
                    foreach (ListItem li in ddlFieldType.Items)
                    {
                        if (li.Value.EqualsIgnoreCase(drvUseField["FieldType"].ToString()))
                        {
                            li.Selected = true;
                        }
                    }
                }

                //Gridview Row: Field Type Label
                Label lblFieldType = (Label)e.Row.Cells[IdxColFieldType].FindControl("lblFieldType");
                if (lblFieldType != null)
                {
                    //Display desc
                    if (!string.IsNullOrEmpty(drvUseField["FieldType"].ToString().Trim()))
                    {
                        // The stored type name is parsed case-insensitively, and the label shows
                        // the enum's description instead of the raw name.
                        ControlTypeEnum controlTypeEnum = (ControlTypeEnum)Enum.Parse(typeof(ControlTypeEnum), drvUseField["FieldType"].ToString().Trim(), true);
                        lblFieldType.Text = controlTypeEnum.GetDescription();
                    }
                }

                //Gridview Row: Editable Label
                Label lblEditable = (Label)e.Row.Cells[IdxColEditable].FindControl("lblEditable");
                if (lblEditable != null)
                {
                    // Stored flags such as "true" are turned into Yes/No text only when the column
                    // has a value; an empty value leaves the label as bound.
                    if (!string.IsNullOrEmpty(drvUseField["EditForm"].ToString().Trim()))
                    {
                        lblEditable.Text = lblEditable.Text.Trim().ReturnYesNo();
                    }
                }

                //Gridview Row: Required Label
                Label lblRequired = (Label)e.Row.Cells[IdxColRequired].FindControl("lblRequired");
                if (lblRequired != null)
                {
                    if (!string.IsNullOrEmpty(drvUseField["Required"].ToString().Trim()))
                    {
                        lblRequired.Text = lblRequired.Text.Trim().ReturnYesNo();
                    }
                }

                //Gridview Row: Visible Label
                Label lblVisible = (Label)e.Row.Cells[IdxColVisible].FindControl("lblVisible");
                if (lblVisible != null)
                {
                    if (!string.IsNullOrEmpty(drvUseField["ViewFolder"].ToString().Trim()))
                    {
                        lblVisible.Text = lblVisible.Text.Trim().ReturnYesNo();
                    }
                }

                Label lblSumTotal = (Label)e.Row.Cells[IdxColSumTotal].FindControl("lblSumTotal");
                if (lblSumTotal != null)
                {
                    if (!string.IsNullOrEmpty(drvUseField["SumTotal"].ToString().Trim()))
                    {
                        lblSumTotal.Text = lblSumTotal.Text.Trim().ReturnYesNo();
                    }
                }

                //DropdownList Alignment
                var ddlAlignment = e.Row.Cells[IdxColFieldType].FindControl("ddlAlignment") as DropDownList;
                // FindControl on a cell, which is not a naming container, searches the whole row,
                // so the alignment list is found through the field type cell; nothing is selected
                // when the stored Align value is not in the list.
                if (ddlAlignment != null && ddlAlignment.Items.FindByValue(drvUseField["Align"].ToString().Trim()) != null)
                {
                    ddlAlignment.Items.FindByValue(drvUseField["Align"].ToString().Trim()).Selected = true;
                }
            }
        }

        protected void gvTemplate_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The first data key identifies the Template element; an empty key means there is
            // nothing in the file to remove.
            string iId = gvTemplate.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            if (!string.IsNullOrEmpty(iId))
            {
                string sFilePath = GetMenuFilePath(ddlTemplateFile.SelectedValue.Trim());
                XmlDocument xDoc = GetMenuXmlDoc(sFilePath);
                // ChildNodes is a live list, so after the removal below it no longer holds the
                // deleted node when ReIndexId renumbers.
                XmlNodeList jmXNL = xDoc.SelectSingleNode("Templates").ChildNodes;

                if (jmXNL.Count > 0)
                {
                    XmlNode jmXn = xDoc.SelectSingleNode("Templates/Template[@Id='" + iId + "']");

                    if (jmXn != null)
                    {
                        jmXn.ParentNode.RemoveChild(jmXn);
                    }
                }

                // Renumbering keeps the Ids consecutive: deleting Id 2 of 1, 2, 3 leaves the
                // remaining rows as 1 and 2.
                ReIndexId(jmXNL);
                xDoc.Save(sFilePath);
                BindData();
            }
        }

        protected void gvTemplate_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // Reads the edited row's controls and either updates the Template element with the
            // same Id or appends a new one.
            string iId = gvTemplate.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            GridViewRow row = gvTemplate.Rows[e.RowIndex];

            // The flags are written as "true"/"false", as the shipped forms hold them and the claim grid (031 TSDataGrid) compares them.
            Dictionary<string, object> tpDict = new Dictionary<string, object>
                {
                    { "ColNum",((Infragistics.WebUI.WebDataInput.WebTextEdit)((Infragistics.WebUI.WebDataInput.WebNumericEdit)row.Cells[IdxColNum].Controls[1])).Value.ToInt() },
                    { "HeaderText", ((TextBox)row.Cells[IdxColHeaderText].Controls[1]).Text.Trim() },
                    { "UseField", ((DropDownList)row.Cells[IdxColFieldName].Controls[1]).Text.Trim() },
                    { "ViewFolder", ((CheckBox)row.Cells[IdxColVisible].Controls[1]).Checked.ToString().ToLower()},
                    { "EditForm", ((CheckBox)row.Cells[IdxColEditable].Controls[1]).Checked.ToString().ToLower()},
                    { "DefaultValue", ((TextBox)row.Cells[IdxColDefaultValue].Controls[1]).Text.Trim() },
                    { "FieldType", ((DropDownList)row.Cells[IdxColFieldType].Controls[1]).Text.Trim() },
                    { "Required", ((CheckBox)row.Cells[IdxColRequired].Controls[1]).Checked.ToString().ToLower() },
                    { "SelectCat", ((TextBox)row.Cells[IdxColCategory].Controls[1]).Text.Trim() },
                    { "Width", ((Infragistics.WebUI.WebDataInput.WebTextEdit)((Infragistics.WebUI.WebDataInput.WebNumericEdit)row.Cells[IdxColWidth].Controls[1])).Value.ToInt() },
                    { "Length", ((Infragistics.WebUI.WebDataInput.WebTextEdit)((Infragistics.WebUI.WebDataInput.WebNumericEdit)row.Cells[IdxColLength].Controls[1])).Value.ToInt() },
                    { "Align", ((DropDownList)row.Cells[IdxColAlignment].Controls[1]).Text.Trim() },
                    { "Expression", ((TextBox)row.Cells[IdxColExpression].Controls[1]).Text.Trim() },
                    { "SumTotal", ((CheckBox)row.Cells[IdxColSumTotal].Controls[1]).Checked.ToString().ToLower() },
                    { "Example",((TextBox)row.Cells[IdxColExample].Controls[1]).Text.Trim() }
                };


            string sFilePath = GetMenuFilePath(ddlTemplateFile.SelectedValue.Trim());
            XmlDocument xDoc = GetMenuXmlDoc(sFilePath);
            // Live list of the root's children; it also covers an element appended in the add
            // branch, so ReIndexId numbers it as well.
            XmlNodeList xmlNl = xDoc.SelectSingleNode("Templates").ChildNodes;

            //Update
            if (!string.IsNullOrEmpty(iId))
            {
                // Each dictionary key names a child element; SetXmlNodeValue overwrites it or
                // creates it when the file lacks that field.
                if (xmlNl.Count > 0)
                {
                    XmlNode jmXn = xDoc.SelectSingleNode("Templates/Template[@Id='" + iId + "']");

                    if (jmXn != null)
                    {
                        foreach (KeyValuePair<string, object> entry in tpDict)
                            SetXmlNodeValue(xDoc, jmXn, entry.Key.Trim(), entry.Value.ToString());
                    }
                }
            }
            //Add
            else
            {
                XmlNode r = xDoc.SelectSingleNode("Templates");
                XmlElement e1 = xDoc.CreateElement("Template");
                // The Id is only provisional: with TemplateInfo and three Templates the count
                // gives "4", and ReIndexId then renumbers the Templates 1 to 4.
                int i = xmlNl.Count;
                e1.SetAttribute("Id", i.ToString());

                foreach (KeyValuePair<string, object> entry in tpDict)
                    SetXmlNodeValue(xDoc, e1, entry.Key.Trim(), entry.Value.ToString());

                r.AppendChild(e1);
            }

            // Runs on both branches; for a plain update the Ids stay as they were.
            ReIndexId(xmlNl);
            xDoc.Save(sFilePath);

            // Leaving edit mode before rebinding shows the saved values from the file in read-only
            // rows.
            gvTemplate.EditIndex = -1;
            BindData();
        }

        protected void gvTemplate_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        protected void gvTemplate_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvTemplate.EditIndex = -1;
            BindData();
        }

        protected void gvTemplate_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvTemplate.EditIndex = e.NewEditIndex;
            BindData();
        }
        #endregion

        #region "Function"
        public void FillDdl()
        {
            // MapPath("") is the folder of the current request, so this lists the XML folder
            // beside it.
            DirectoryInfo dirInfo = new DirectoryInfo(HttpContext.Current.Server.MapPath("") + "/../XML");
            // Only files whose names start with the company code are offered, which matches the
            // prefix rule enforced when creating or copying.
            FileInfo[] fileInfo = dirInfo.GetFiles(LoginSession.Company + "*.xml");
            // Only ddlTemplateFile gets a blank first entry, so its real files start at index 1
            // while ddlCopyTemplate starts at 0.
            ddlTemplateFile.Items.Insert(0, new ListItem("", ""));
            foreach (FileInfo fi in fileInfo)
            {
                ddlTemplateFile.Items.Add(new ListItem(fi.Name, fi.Name));
                ddlCopyTemplate.Items.Add(new ListItem(fi.Name, fi.Name));
            }
        }

        public void BindDataTable()
        {
            // Needs the open DbConn from Page_Load; the field list is the MEDICAL table's column
            // names after Helper's filtering.
            DtFieldName = Helper.FilterMedicalTableField(Helper.GetColumnNameTable(ref DbConn, "MEDICAL"));

            DtFieldType = Helper.GetEnumTable(typeof(ControlTypeEnum));
            DtAlignment = Helper.GetEnumTable("Alignment", typeof(HorizontalAlign));

            // The Cache is shared by all requests of the application, so later postbacks, and
            // other users, read these tables instead of querying again.
            Cache.Insert("dtMedical", Helper.TrimDt(DtFieldName));
            Cache.Insert("dtControlType", DtFieldType);
            Cache.Insert("dtAlignment", DtAlignment);

            // The travel request field list is built and cached only when that feature is enabled.
            if (EClaimSession.EnabledTravelReqClaim)
            {
                DtTravelReqTable = Helper.FilterMedicalTableField(Helper.GetColumnNameTable(ref DbConn, "CLM_TRAVEL_TRX"));
                Cache.Insert("dtTravelReq", Helper.TrimDt(DtTravelReqTable));
            }
        }

        /// <summary>
        /// Binds the grid to the selected file's rows, or binds nothing when the blank entry is
        /// selected.
        /// </summary>
        void BindData()
        {
            if (ddlTemplateFile.SelectedIndex>0)
            {
                if (Cache["dtMedical"] != null)
                {
                    DtFieldName = (DataTable)Cache["dtMedical"];
                }

                if (Cache["dtControlType"] != null)
                {
                    DtFieldType = (DataTable)Cache["dtControlType"];
                }

                if (Cache["dtAlignment"] != null)
                {
                    DtAlignment = (DataTable)Cache["dtAlignment"];
                }
                if (Cache["dtTravelReq"] != null)
                {
                    DtTravelReqTable = (DataTable)Cache["dtTravelReq"];
                }
                // Adds Id attributes to the rows of older files that lack them, so the data keys
                // used for update and delete can find each row.
                IsIdAttributeExist();

                string filePath = GetMenuFilePath(ddlTemplateFile.SelectedValue);

                // A missing file is replaced by an empty Templates root with an XML declaration,
                // so the load below has something to read.
                if (!File.Exists(filePath))
                {
                    //Create Template
                    XmlDocument xmlDoc = new XmlDocument();

                    //Create the XML Declaration, and append it to XML document
                    XmlNode docNode = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                    xmlDoc.AppendChild(docNode);

                    //Create the root element
                    XmlElement rootNode = xmlDoc.CreateElement("Templates");
                    xmlDoc.AppendChild(rootNode);
                    xmlDoc.Save(filePath);
                }

                // Rows equal to the default template are filtered out, and the rest are sorted by
                // ColNum before binding.
                DtbMenu = FilterColumn(GetMenuTable(filePath));

                gvTemplate.DataSource = DtbMenu;
                gvTemplate.DataBind();
            }
            else
            {
                gvTemplate.DataSource = null;
                gvTemplate.DataBind();
            }

        }

        private XmlDocument GetMenuXmlDoc(string sFilePath)
        {
            //Load XML
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources such as DTDs referenced by the file are not
            // fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(sFilePath);

            return xmlDoc;
        }

        /// <summary>
        /// Sets the text of the named child of xnMenuItem, creating that child element at the end
        /// when none exists.
        /// </summary>
        void SetXmlNodeValue(XmlDocument doc, XmlNode xnMenuItem, String sName, String sValue)
        {
            // sName is evaluated as a relative XPath, so only a direct child with that element
            // name is matched.
            XmlNode xn = xnMenuItem.SelectSingleNode(sName);

            if (xn != null)
            {
                xn.InnerText = sValue;
            }
            else
            {
                XmlElement xe = doc.CreateElement(sName);
                xe.InnerText = sValue;
                xnMenuItem.AppendChild(xe);
            }
        }


        /// <summary>
        /// Joins the file name unchanged onto the XML folder beside the current request's folder;
        /// no extension is added here.
        /// </summary>
        public string GetMenuFilePath(string sFileName)
        {
            return HttpContext.Current.Server.MapPath("") + "/../XML/" + sFileName;

        }

        /// <summary>
        /// Hides a base-class member of the same name and returns what XmlMenu loads from the path.
        /// </summary>
        new protected DataSet GetMenuDataSet(string sPath)
        {
            var xmlMenus = new XmlMenu(sPath);
            return xmlMenus.LoadMenu();

        }

        /// <summary>
        /// Copies the first table of the loaded DataSet into a fresh table; a null DataSet yields
        /// an empty table with no columns.
        /// </summary>
        DataTable GetMenuTable(string sFilePath)
        {
            DataSet dsMenu = GetMenuDataSet(sFilePath);
            DataTable dtTemplate = new DataTable();

            if (dsMenu != null)
            {
                dtTemplate = dsMenu.Tables[0].Clone();
                foreach (DataRow dRow in dsMenu.Tables[0].Rows)
                {
                    DataRow dr = dtTemplate.NewRow();
                    dr.ItemArray = dRow.ItemArray;
                    dtTemplate.Rows.Add(dr);
                }
            }

            return dtTemplate;
        }

        /// <summary>
        /// Returns the file's rows minus those the TemplateDataRowComparer matches against
        /// DefaultTemplate.xml, sorted by ColNum, or null when none remain.
        /// </summary>
        private DataTable FilterColumn(DataTable dtTemplate)
        {
            DataView dv = null;
            if (dtTemplate != null && dtTemplate.Rows.Count > 0)
            {
                DataSet ds = new DataSet();
                // ReadXml infers the tables, and the first of them is the one compared against.
                ds.ReadXml(HttpContext.Current.Server.MapPath("") + "/../XML/DefaultTemplate.xml");
                DataTable dtC = ds.Tables[0];

                // Except also drops duplicates, so rows the comparer finds equal within the file
                // appear only once.
                IEnumerable<DataRow> diffTables = dtTemplate.AsEnumerable().Except(dtC.AsEnumerable(), new TemplateDataRowComparer());

                if (diffTables.Any())
                {
                    // The rows go into an empty clone so that ImportRow can switch ColNum to an
                    // integer type before any rows exist.
                    dv = ImportRow(dtTemplate.Clone(), diffTables.CopyToDataTable<DataRow>());
                }
            }

            if (dv != null)
            {
                dv.Sort = "ColNum";
            }

            return dv == null ? null : dv.ToTable();
        }
        /// <summary>
        /// Copies dtImport's rows into dtTemplate after making ColNum an integer column, so sorting
        /// is numeric: 2 before 10, not 10 before 2.
        /// </summary>
        DataView ImportRow(DataTable dtTemplate, DataTable dtImport)
        {
            if (dtTemplate != null && dtImport != null)
            {
                // A column's type can be changed only while the table holds no rows, so this must
                // happen before the copy loop.
                dtTemplate.Columns["ColNum"].DataType = typeof(Int32);
                foreach (DataRow dr in dtImport.Rows)
                {
                    DataRow myRow = dtTemplate.NewRow();
                    myRow.ItemArray = dr.ItemArray;
                    dtTemplate.Rows.Add(myRow);
                }
            }
            return dtTemplate.DefaultView;
        }
        /// <summary>
        /// Numbers the rows 1, 2, 3... only when the first Template element has no Id; files that
        /// already have Ids keep them.
        /// </summary>
        void IsIdAttributeExist()
        {
            string sFilePath = GetMenuFilePath(ddlTemplateFile.SelectedValue.Trim());
            XmlDocument xDoc = GetMenuXmlDoc(sFilePath);
            XmlNodeList jmXNL = xDoc.SelectSingleNode("Templates").ChildNodes;
            XmlNode jmXn = xDoc.SelectSingleNode("Templates/Template");
            if (jmXn != null)
            {
                // Only the first Template is checked, and if it lacks an Id every row is numbered
                // in document order.
                if (jmXn.Attributes["Id"] == null)
                {
                    int i = 1;
                    foreach (XmlNode xn in jmXNL)
                    {
                        // The TemplateInfo element and comment nodes are not rows and get no Id.
                        if ((xn.LocalName.Trim().ToUpper() != "TEMPLATEINFO") && (xn.LocalName != "#comment"))
                        {
                            XmlAttribute xa = xn.OwnerDocument.CreateAttribute("Id");
                            xa.Value = i.ToString();
                            xn.Attributes.Append(xa);
                            i += 1;
                        }
                    }
                }
            }
            // The file is saved whether or not any Id was added.
            xDoc.Save(GetMenuFilePath(ddlTemplateFile.SelectedValue.Trim()));
        }

        /// <summary>
        /// Renumbers every row element from 1 in document order, skipping TemplateInfo and
        /// comments.
        /// </summary>
        void ReIndexId(XmlNodeList xmlNodeList)
        {
            if (xmlNodeList.Count > 0)
            {
                int i = 1;
                foreach (XmlNode xn in xmlNodeList)
                {
                    if ((xn.LocalName.Trim().ToUpper() != "TEMPLATEINFO") && (xn.LocalName != "#comment"))
                    {
                        // Appending an attribute whose name is already present replaces the old
                        // one, so each row keeps a single Id.
                        XmlAttribute xa = xn.OwnerDocument.CreateAttribute("Id");
                        xa.Value = i.ToString();
                        xn.Attributes.Append(xa);
                        i += 1;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Leaves any open edit and binds the newly chosen file, or an empty grid for the blank
        /// entry.
        /// </summary>
        protected void ddlTemplateFile_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvTemplate.EditIndex = -1;
            BindData();
        }
    }
}
