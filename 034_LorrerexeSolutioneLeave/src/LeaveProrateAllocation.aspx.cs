/*
 * Shows and edits the prorated leave allocation rows (number of months and entitlement) for one
 * combination of year, company, leave scheme, leave code, nationality and child nationality. On
 * the first request, Page_Load fills the filter lists in dependency order: company, then year,
 * then leave scheme, then leave code, then the two nationality lists. BindData then loads matching
 * rows through ProrateAllocateAdapter into the typed dataset that DataGrid1 binds to. Each filter
 * change, add, delete, save and copy handler opens the shared DbConn, calls the adapter, rebinds
 * the grid and closes the connection. The prmProrateAlloc field is rebuilt before every adapter
 * call.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebGrid;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    public class LeaveProrateAllocation : ELeaveBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.UserControl ucSiteMapBar;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.DropDownList ddlYear;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup;
        protected System.Web.UI.WebControls.Label lblCompany;
        protected System.Web.UI.WebControls.DropDownList ddlCompany;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup2;
        protected System.Web.UI.WebControls.Label lblLvSchm1;
        protected System.Web.UI.WebControls.DropDownList ddlLvSchm;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.DropDownList ddlLvCode;
        protected System.Web.UI.WebControls.Label lblNat;
        protected System.Web.UI.WebControls.DropDownList ddlNat;
        protected System.Web.UI.WebControls.Label lblChildNat;
        protected System.Web.UI.WebControls.DropDownList ddlChildNat;
        protected Lorrerex.eSolution.Controls.CustomDataGrid DataGrid1;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnDel;
        protected System.Web.UI.WebControls.Button btnCopy;

        /// <summary>
        /// Per-request helpers. prmProrateAlloc is scratch state: each caller replaces it with a
        /// fresh Parameter before filling it and sets it to null afterwards.
        /// </summary>
        LeaveAdapter adpLeave = new LeaveAdapter();
        LeaveClass objLeaveClass = new LeaveClass();
        ProrateAllocateAdapter adpProrateAlloc = new ProrateAllocateAdapter();
        ProrateAllocateAdapter.Parameter prmProrateAlloc = new ProrateAllocateAdapter.Parameter();

        /// <summary>
        /// BindData fills this typed dataset's code table in place before DataGrid1.DataBind runs.
        /// </summary>
        protected DataSet1 dataSet11;
        /// <summary>
        /// InitializeComponent runs before base.OnInit so the dataset exists and the ItemDataBound
        /// handler is attached before any load or bind happens.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataSet11 = new Lorrerex.eSolution.eLeave.DataSet1();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
            this.dataSet11.DataSetName = "DataSet1";
            this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();
            this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);

        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Sets the visibility and enabled state of the company and scheme rows and lists.
                // The Visible and Enabled checks below and in BindLeaveScheme read those flags, so
                // this call must come first.
                adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblCompany, ref lblLvSchm1, ref ddlCompany, ref ddlLvSchm);

                OpenDB();

                // The company list is rebuilt only when it is visible. Its "<default>" entry has
                // an empty value, which BindData sends as the literal "NULL".
                if (ddlCompany.Visible == true)
                {
                    ddlCompany.Items.Clear();
                    ListItem item = new ListItem();
                    item.Value = "";
                    item.Text = "<default>";
                    ddlCompany.Items.Add(item);
                    if (ddlCompany.Enabled == true)
                    {
                        // If loading the companies fails, the error is shown and none of the later
                        // lists or the grid are filled.
                        if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))
                        {
                            ErrMsg = adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }
                        // After binding, the selection goes back to the "<default>" entry, so the
                        // scheme and leave code lists start from no company.
                        ddlCompany.SelectedValue = "";
                    }
                }

                DataTable dt = new DataTable();
                // Loads the leave periods for the year list. If this fails, the else branch is
                // skipped and the page renders with empty lists and grid.
                bool res = adpLeave.OpenTableLeaveSet(ref DbConn, "", ref dt, (int)LeaveAdapter.LeaveSetCol.LeaveYear);
                if (!res)
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                }
                else
                {
                    ddlYear.Items.Clear();
                    foreach (DataRow dr in dt.Rows)
                    {
                        ListItem item = new ListItem();
                        item.Value = dr["PERIOD"].ToString().Trim();
                        item.Text = dr["PERIOD"].ToString().Trim();
                        ddlYear.Items.Add(item);
                        // Preselects the session's year when it is in the list. Otherwise the
                        // list's first item stays selected.
                        if (dr["PERIOD"].ToString().Trim() == LoginSession.Year) ddlYear.SelectedValue = dr["PERIOD"].ToString().Trim();
                    }

                    // The label names the year before the selected one. For example, with "2024"
                    // selected, the button reads "Copy all settings from 2023 year", which is the
                    // year btnCopy_Click reads from.
                    btnCopy.Text = "Copy all settings from " + Convert.ToString(ddlYear.SelectedValue.ToInt() - 1) + " year";

                    // Needs ddlCompany's final selection, so it runs after the company list is
                    // set.
                    BindLeaveScheme();

                    // Leave codes are filtered by the current company and scheme, so this step
                    // follows BindLeaveScheme.
                    objLeaveClass.Company = ddlCompany.SelectedValue;
                    objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
                    ddlLvCode.Items.Clear();
                    if (!adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }

                    ddlNat.Items.Clear();
                    // The empty-valued "Please select" entry means no nationality filter, which
                    // BindData sends as "NULL". The same holds for the child nationality list
                    // below.
                    ddlNat.Items.Add(new ListItem("Please select", ""));
                    if (!adpLeave.BindDataDDLCode(ref DbConn, "NAT", ref ddlNat))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }

                    ddlChildNat.Items.Clear();
                    ddlChildNat.Items.Add(new ListItem("Please select", ""));
                    if (!adpLeave.BindDataDDLCode(ref DbConn, "NAT", ref ddlChildNat))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }

                    // BindData reads every filter list, so it runs only after all of them are
                    // filled.
                    BindData();
                    DataGrid1.Width = 400;
                    // Columns 0 and 1 hold the month and entitlement text boxes that ItemDataBound
                    // and UpdateGridItem look up.
                    DataGrid1.Columns[0].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                    DataGrid1.Columns[1].ItemStyle.HorizontalAlign = HorizontalAlign.Center;

                    CloseDB();
                }
            }
        }

        /// <summary>
        /// Closes the connection at the end of each request, which also covers handler paths that
        /// return before calling CloseDB.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        /// <summary>
        /// Builds the query from the current filters and reloads the grid; callers must have opened
        /// DbConn first. An empty company, scheme, nationality or child nationality selection
        /// becomes the string "NULL" (for example, ddlNat "" gives Nationality "NULL"). Year and
        /// leave code are passed exactly as selected.
        /// </summary>
        private void BindData()
        {
            // dt is the dataset's own table, so Open fills the table the grid binds to rather than
            // a copy.
            DataTable dt = dataSet11.code;

            prmProrateAlloc = new ProrateAllocateAdapter.Parameter();

            if (ddlCompany.SelectedValue == "") prmProrateAlloc.Query.CompanyCode = "NULL";
            else prmProrateAlloc.Query.CompanyCode = ddlCompany.SelectedValue;

            if (ddlLvSchm.SelectedValue == "") prmProrateAlloc.Query.LeaveScheme = "NULL";
            else prmProrateAlloc.Query.LeaveScheme = ddlLvSchm.SelectedValue;

            if (ddlNat.SelectedValue == "") prmProrateAlloc.Query.Nationality = "NULL";
            else prmProrateAlloc.Query.Nationality = ddlNat.SelectedValue;

            if (ddlChildNat.SelectedValue == "") prmProrateAlloc.Query.ChildNat = "NULL";
            else prmProrateAlloc.Query.ChildNat = ddlChildNat.SelectedValue;

            prmProrateAlloc.Query.Year = ddlYear.SelectedValue;
            prmProrateAlloc.Query.LeaveCode = ddlLvCode.SelectedValue;
            // Sorting by ID fixes which row is last in the grid, and that last row is the one
            // btnDel_Click removes.
            prmProrateAlloc.OrderBy = "[ID]";

            // On failure the grid is not rebound, so the previous rows stay on screen.
            if (!adpProrateAlloc.Open(ref DbConn, prmProrateAlloc, ref dt))
            {
                CloseDB();
                return;
            }

            prmProrateAlloc = null;

            DataGrid1.DataBind();
        }

        /// <summary>
        /// Trims the bound month and entitlement text for data rows only; header and footer items
        /// have no such text boxes.
        /// </summary>
        private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ((TextBox)e.Item.Cells[0].FindControl("txtMonth")).Text = ((TextBox)e.Item.Cells[0].FindControl("txtMonth")).Text.Trim();
                ((TextBox)e.Item.Cells[1].FindControl("txtEnt")).Text = ((TextBox)e.Item.Cells[1].FindControl("txtEnt")).Text.Trim();
            }
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }
        /// <summary>
        /// Refreshes the copy button label so it always names the year before the newly selected
        /// one, then reloads the grid.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnCopy.Text = "Copy all settings from " + Convert.ToString(ddlYear.SelectedValue.ToInt() - 1) + " year";
            OpenDB();
            BindData();
            CloseDB();
        }
        protected void ddlLvCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }
        protected void ddlNat_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void ddlChildNat_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// A new scheme can offer different leave codes, so the leave code list is rebuilt before
        /// the grid is reloaded.
        /// </summary>
        protected void ddlLvSchm_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
            objLeaveClass.LeaveCode = ddlLvCode.SelectedValue;
            ddlLvCode.Items.Clear();
            if (!adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }
            BindData();
            CloseDB();
        }
        /// <summary>
        /// Changing the company cascades in order: BindLeaveScheme resets the scheme to
        /// "&lt;default&gt;", the leave codes are rebuilt for that company and scheme, and then the
        /// grid is reloaded.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            BindLeaveScheme();

            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.lblLeaveScheme = ddlLvSchm.SelectedValue;
            objLeaveClass.LeaveCode = ddlLvCode.SelectedValue;
            ddlLvCode.Items.Clear();
            if (!adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, objLeaveClass, ref ddlLvCode))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }
            BindData();
            CloseDB();
        }
        /// <summary>
        /// The grid is reloaded only when every row saved. After a validation error the user's
        /// typed values stay in the text boxes.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();
            if (!UpdateGridItem())
            {
                CloseDB();
                return;
            }
            BindData();
            CloseDB();
        }
        /// <summary>
        /// Inserts one row for the current filter selection with 0 months and 0 entitlement, which
        /// the user then edits and saves. The selections are passed exactly as selected.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            OpenDB();

            prmProrateAlloc = new ProrateAllocateAdapter.Parameter();
            prmProrateAlloc.Query.CompanyCode = ddlCompany.SelectedValue;
            prmProrateAlloc.Query.LeaveScheme = ddlLvSchm.SelectedValue;
            prmProrateAlloc.Query.Year = ddlYear.SelectedValue;
            prmProrateAlloc.Query.LeaveCode = ddlLvCode.SelectedValue;
            prmProrateAlloc.Query.Nationality = ddlNat.SelectedValue;
            prmProrateAlloc.Query.ChildNat = ddlChildNat.SelectedValue;
            // Zero starting values give the new row numeric content that UpdateGridItem's checks
            // accept.
            prmProrateAlloc.Query.NoOfMonths = "0";
            prmProrateAlloc.Query.Entitlement = "0";

            if (!adpProrateAlloc.Insert(ref DbConn, prmProrateAlloc))
            {
                return;
            }
            prmProrateAlloc = null;

            BindData();
            CloseDB();
        }

        /// <summary>
        /// Deletes only the last grid row, identified by its hidden txtId value; nothing happens
        /// when the grid is empty.
        /// </summary>
        protected void btnDel_Click(object sender, EventArgs e)
        {
            if (DataGrid1.Items.Count > 0)
            {
                OpenDB();

                prmProrateAlloc = new ProrateAllocateAdapter.Parameter();
                prmProrateAlloc.Query.Id = ((HiddenField)DataGrid1.Items[DataGrid1.Items.Count - 1].Cells[0].FindControl("txtId")).Value.Trim();
                if (!adpProrateAlloc.Delete(ref DbConn, prmProrateAlloc))
                {
                    return;
                }
                prmProrateAlloc = null;

                BindData();
                CloseDB();
            }
        }

        /// <summary>
        /// Reads every row of the previous year (only Year is set, so no other filter applies). If
        /// any exist, it calls Delete with the selected year, then inserts a copy of each row under
        /// the selected year. With "2024" selected, rows from 2023 are read and written as 2024.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            OpenDB();

            DataTable dt = new DataTable();
            prmProrateAlloc = new ProrateAllocateAdapter.Parameter();
            prmProrateAlloc.Query.Year = Convert.ToString(ddlYear.SelectedValue.ToInt() - 1);

            if (!adpProrateAlloc.Open(ref DbConn, prmProrateAlloc, ref dt))
            {
                CloseDB();
                return;
            }

            // When the previous year has no rows, nothing is deleted or inserted, and the message
            // names the year that was empty.
            if (dt.Rows.Count > 0)
            {
                prmProrateAlloc.Query.Year = ddlYear.SelectedValue;
                if (!adpProrateAlloc.Delete(ref DbConn, prmProrateAlloc))
                {
                    CloseDB();
                    return;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // A new Parameter for each row stops values from an earlier row carrying over
                    // into fields this row leaves unset.
                    prmProrateAlloc = null;
                    prmProrateAlloc = new ProrateAllocateAdapter.Parameter();
                    prmProrateAlloc.Query.Year = ddlYear.SelectedValue;
                    // Empty leave code, months or entitlement are left unset. Empty nationality,
                    // child nationality, company or scheme become "NULL", matching BindData's
                    // convention.
                    if (!String.IsNullOrEmpty(dr["LEAVE_CODE"].ToString())) prmProrateAlloc.Query.LeaveCode = dr["LEAVE_CODE"].ToString().Trim();
                    if (!String.IsNullOrEmpty(dr["NO_OF_MONTHS"].ToString())) prmProrateAlloc.Query.NoOfMonths = dr["NO_OF_MONTHS"].ToString().Trim();
                    if (!String.IsNullOrEmpty(dr["ENTITLEMENT"].ToString())) prmProrateAlloc.Query.Entitlement = dr["ENTITLEMENT"].ToString().Trim();
                    if (!String.IsNullOrEmpty(dr["NATIONALITY"].ToString())) prmProrateAlloc.Query.Nationality = dr["NATIONALITY"].ToString().Trim(); else prmProrateAlloc.Query.Nationality = "NULL";
                    if (!String.IsNullOrEmpty(dr["CHILDNAT"].ToString())) prmProrateAlloc.Query.ChildNat = dr["CHILDNAT"].ToString().Trim(); else prmProrateAlloc.Query.ChildNat = "NULL";
                    if (!String.IsNullOrEmpty(dr["COMPANY_CODE"].ToString())) prmProrateAlloc.Query.CompanyCode = dr["COMPANY_CODE"].ToString().Trim(); else prmProrateAlloc.Query.CompanyCode = "NULL";
                    if (!String.IsNullOrEmpty(dr["LEAVE_SCHEME"].ToString())) prmProrateAlloc.Query.LeaveScheme = dr["LEAVE_SCHEME"].ToString().Trim(); else prmProrateAlloc.Query.LeaveScheme = "NULL";

                    if (!adpProrateAlloc.Insert(ref DbConn, prmProrateAlloc))
                    {
                        CloseDB();
                        return;
                    }
                }

                BindData();
                CloseDB();
                // The success message is set only after all inserts and the rebind succeed; any
                // failed insert returns early without it.
                ErrMsg = "Data is successfully saved.";
            }
            else ErrMsg = "Failed. No settings in " + Convert.ToString(ddlYear.SelectedValue.ToInt() - 1) + " year.";

            // Runs on both the copied and the empty-year paths, but not after an early failure
            // return.
            prmProrateAlloc = null;
            dt.Clear();
            dt.Dispose();
        }

        /// <summary>
        /// Saves every grid row in order. For each row it checks that a non-empty month is an
        /// integer and a non-empty entitlement is a number, then updates that row by ID. The first
        /// invalid or failed row stops the loop, and rows before it stay saved. Blank fields are
        /// sent as empty strings. With no rows, it returns true and leaves ErrMsg unchanged.
        /// </summary>
        private bool UpdateGridItem()
        {
            for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
            {
                string strMonth = "";
                string strEnt = "";

                // For example, a month of "3" passes, while "3.5" or "abc" stops the save with
                // this message.
                if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtMonth")).Text.Trim() != "" && !Misc.IsInteger(((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtMonth")).Text.Trim()))
                {
                    ErrMsg = "No of months field (must numeric and no decimal).";
                    return false;
                }
                if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtEnt")).Text.Trim() != "" && !Misc.IsDouble(((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtEnt")).Text.Trim()))
                {
                    ErrMsg = "Leave entitlement (days) field (must numeric).";
                    return false;
                }

                if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtMonth")).Text.Trim() != "")
                {
                    strMonth = ((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtMonth")).Text.Trim();
                }
                if (((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtEnt")).Text.Trim() != "")
                {
                    strEnt = ((TextBox)DataGrid1.Items[i].Cells[0].FindControl("txtEnt")).Text.Trim();
                }

                prmProrateAlloc = new ProrateAllocateAdapter.Parameter();
                prmProrateAlloc.Query.Id = ((HiddenField)DataGrid1.Items[i].Cells[0].FindControl("txtId")).Value.Trim();
                prmProrateAlloc.Query.NoOfMonths = strMonth;
                prmProrateAlloc.Query.Entitlement = strEnt;

                if (!adpProrateAlloc.Update(ref DbConn, prmProrateAlloc))
                {
                    return false;
                }
                prmProrateAlloc = null;

                // Rewritten after each successful row update, so it is shown only when the loop
                // ends without a failure.
                ErrMsg = "Leave Policy Setting - Saved";
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the scheme list for the selected company when the list is visible, and resets
        /// it to the empty-valued "&lt;default&gt;" entry. When the list is disabled, only
        /// "&lt;default&gt;" is offered.
        /// </summary>
        private void BindLeaveScheme()
        {
            if (ddlLvSchm.Visible == true)
            {
                ddlLvSchm.Items.Clear();
                ListItem item = new ListItem();
                item.Value = "";
                item.Text = "<default>";
                ddlLvSchm.Items.Add(item);
                if (ddlLvSchm.Enabled == true)
                {
                    // On failure the connection is closed here, but the caller carries on with its
                    // next steps.
                    if (!adpLeave.BindDataDDLEntpGrp2(ref DbConn, ddlCompany.SelectedValue.Trim(), ref ddlLvSchm))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }
                    ddlLvSchm.SelectedValue = "";
                }
            }
        }
    }
}
