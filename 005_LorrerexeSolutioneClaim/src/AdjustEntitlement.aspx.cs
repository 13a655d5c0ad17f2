/*
 * Lets a user keep entitlement adjustment records for each employee and claim code by year. The
 * grid can be filtered by year, employee and claim code, and rows can be added, edited and
 * deleted, or last year's records copied into the current year. The DtYear, DtEmployee and
 * DtClaimCode lookup tables are built once and cached in ViewState. Both the filter drop-downs and
 * the grid's row binding reuse them, the grid using them to turn codes into names. Each add,
 * update, delete and copy calls YtdEntitlementAdapter on the shared DbConn that OpenDB opens, then
 * BindData reloads the grid from the current filter selections.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class AdjustEntitlement : BasePage
    {
        /// <summary>
        /// Year lookup built from the first four characters of LoginSession.Period: a period
        /// starting with year Y gives the rows blank, Y-1 and Y, with ID and NAME equal.
        /// </summary>
        public DataTable DtYear
        {
            get
            {
                // Built only on first access and kept in ViewState, so later postbacks reuse the
                // same rows without reading the period again.
                if (ViewState["DtYear"] == null)
                {
                    int yearNow = LoginSession.Period.Substring(0, 4).ToInt32();
                    DataTable dtb = new DataTable();
                    dtb.Columns.Add(new DataColumn("ID", typeof (string)));
                    dtb.Columns.Add(new DataColumn("NAME", typeof (string)));
                    DataRow drow;

                    // This blank row sits at index 0, which is what btnAddRow_Click tests with
                    // SelectedIndex < 1 to demand a year.
                    drow = dtb.NewRow();
                    drow["ID"] = "";
                    drow["NAME"] = "";
                    dtb.Rows.Add(drow);

                    drow = dtb.NewRow();
                    drow["ID"] = (yearNow - 1).ToString(CultureInfo.InvariantCulture);
                    drow["NAME"] = (yearNow - 1).ToString(CultureInfo.InvariantCulture);
                    dtb.Rows.Add(drow);

                    drow = dtb.NewRow();
                    drow["ID"] = yearNow.ToString(CultureInfo.InvariantCulture);
                    drow["NAME"] = yearNow.ToString(CultureInfo.InvariantCulture);
                    dtb.Rows.Add(drow);

                    ViewState.Add("DtYear", dtb);
                    return dtb;
                }
                return (DataTable) ViewState["DtYear"];
            }
        }

        /// <summary>
        /// Employee lookup for the login date, with a blank row put first and the result cached in
        /// ViewState. gvEntitlement_RowDataBound also reads it to turn EMPCODE into a display name.
        /// </summary>
        public DataTable DtEmployee
        {
            get
            {
                if (ViewState["DtEmployee"] == null)
                {
                    // The connection is opened only when the cache is empty and is closed again
                    // before the table is returned.
                    OpenDB();

                    DropDownListDataManager mgr = new DropDownListDataManager();
                    DataTable dt = mgr.GetDdlEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), "Admin", "", "", "", "", "", 0).Table;
                    DataRow drow = dt.NewRow();
                    drow["ID"] = "";
                    drow["NAME"] = "";
                    // InsertAt(0) puts the blank entry ahead of the employees read from the
                    // database, so it is the first list item.
                    dt.Rows.InsertAt(drow, 0);
                    ViewState.Add("DtEmployee", dt);

                    CloseDB();
                    return dt;
                }
                return (DataTable) ViewState["DtEmployee"];
            }
        }

        /// <summary>
        /// Claim code lookup for category "MED", cached in ViewState with a blank row first and
        /// used both by the filter and by row binding to show claim names.
        /// </summary>
        public DataTable DtClaimCode
        {
            get
            {
                if (ViewState["DtClaimCode"] == null)
                {
                    OpenDB();

                    DropDownListDataManager mgr = new DropDownListDataManager();
                    // ToTable copies the view into a table so that the blank row can be inserted
                    // into it.
                    DataTable dt = mgr.GetDropDownListCat(ref DbConn, "MED", string.Empty).ToTable();
                    DataRow drow = dt.NewRow();
                    drow["ID"] = "";
                    drow["NAME"] = "";
                    dt.Rows.InsertAt(drow, 0);
                    ViewState.Add("DtClaimCode", dt);

                    CloseDB();
                    return dt;
                }
                return (DataTable) ViewState["DtClaimCode"];
            }
        }


        #region Initialize Control

        /// <summary>
        /// Runs on every request. The copy button caption names the same two years that
        /// btnCopy_Click uses: a period in year Y reads "Copy from Y-1 to Y".
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            btnCopy.Text = "Copy from " + (LoginSession.Period.Substring(0, 4).ToInt32() - 1).ToString(CultureInfo.InvariantCulture) +
                                " to " + LoginSession.Period.Substring(0, 4);
        }

        #endregion

        #region Page Load, Unload
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                // The lists are filled before the year is selected, because SelectedValue must
                // match an item already in the list. BindData then reads all three selections.
                FillDdlYear();
                FillDdlEmployee();
                FillDdlClaimCode();
                // Defaults the year filter to the period's year, which is the last row of DtYear.
                ddlYear.SelectedValue = LoginSession.Period.Substring(0, 4);

                BindData();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Closes the shared connection at the end of each request.
            CloseDB();
        }

        #endregion

        #region BindData

        /// <summary>
        /// Reloads the grid with the adjustment records that match the selected year, employee and
        /// claim code. The adapter receives the filter values exactly as selected, including
        /// blanks.
        /// </summary>
        public void BindData()
        {
            OpenDB();

            YtdEntitlementAdapter adt = new YtdEntitlementAdapter();
            DataTable dt = adt.GetAdjustedEntitlement(ref DbConn, ddlYear.SelectedValue.ToInt(), ddlEmployee.SelectedValue, ddlClaimCode.SelectedValue);

            gvEntitlement.DataSource = dt;
            gvEntitlement.DataBind();

            CloseDB();
        }

        #endregion

        #region Grid View

        /// <summary>
        /// Cells 0 and 1 each hold a link button as their first control. While a row is being
        /// edited, only that row shows its buttons and every other row hides them. When no row is
        /// being edited, the delete button gets a confirm prompt.
        /// </summary>
        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lbUpdate = (LinkButton) e.Row.Cells[0].Controls[0];
                LinkButton lbDelete = (LinkButton) e.Row.Cells[1].Controls[0];

                if (gvEntitlement.EditIndex > -1)
                {
                    lbDelete.Visible = (gvEntitlement.EditIndex == e.Row.RowIndex);
                    lbUpdate.Visible = (gvEntitlement.EditIndex == e.Row.RowIndex);
                }
                else
                {
                    // The confirm returns false when the user cancels, which stops the delete
                    // postback.
                    lbDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                DataRowView drview = (DataRowView) e.Row.DataItem;
                if (drview != null)
                {
                    // Employee Name
                    Label lblEmpNo = (Label) e.Row.FindControl("lblEmpNo");
                    if (lblEmpNo != null)
                    {
                        DataView dv = new DataView(DtEmployee);
                        // Looks up the trimmed EMPCODE in the cached employee table. If nothing
                        // matches, the label keeps the text it already had.
                        dv.RowFilter = "ID='" + drview["EMPCODE"].ToString().Trim() + "'";
                        if (dv.Count > 0) lblEmpNo.Text = dv[0]["NAME"].ToString().Trim();
                    }

                    // Claim Code
                    Label lblClaimCode = (Label) e.Row.FindControl("lblClaimCode");
                    if (lblClaimCode != null)
                    {
                        DataView dv = new DataView(DtClaimCode);
                        dv.RowFilter = "ID='" + drview["MEDICAL_CODE"].ToString().Trim() + "'";
                        if (dv.Count > 0) lblClaimCode.Text = dv[0]["NAME"].ToString().Trim();
                    }

                    // Show Entitlement
                    Label lblEntitlement = e.Row.FindControl("lblEntitlement") as Label;
                    // The entitlement is rounded to two decimals and shown with group separators,
                    // so 1234.5 shows as "1,234.50".
                    if (lblEntitlement != null) lblEntitlement.Text = string.Format("{0:#,0.00}", Math.Round(drview["ENTITLE"].ToDouble(), 2));

                    // Year
                    DropDownList ddlYear = (DropDownList) e.Row.FindControl("ddlYear");
                    // These drop-downs exist only in the edit template. The row's stored year,
                    // employee and claim code preselect them, so each value has to be among the
                    // list's items.
                    if (ddlYear != null) ddlYear.SelectedValue = drview["YEAR"].ToString().Trim();

                    // Employee Name
                    DropDownList ddlEmpNo = (DropDownList) e.Row.FindControl("ddlEmpNo");
                    if (ddlEmpNo != null) ddlEmpNo.SelectedValue = drview["EMPCODE"].ToString().Trim();

                    // Claim Code
                    DropDownList ddlClaimCode = (DropDownList) e.Row.FindControl("ddlClaimCode");
                    if (ddlClaimCode != null) ddlClaimCode.SelectedValue = drview["MEDICAL_CODE"].ToString().Trim();
                }
            }
        }


        protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting EditIndex and rebinding makes the grid render the chosen row with its edit
            // template.
            gvEntitlement.EditIndex = e.NewEditIndex;
            BindData();
        }


        protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // EditIndex -1 returns every row to display mode.
            gvEntitlement.EditIndex = -1;
            BindData();
        }


        protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The first DataKey value is the record id. If it is blank, the handler does nothing.
            string id = gvEntitlement.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            GridViewRow row = gvEntitlement.Rows[e.RowIndex];

            if (!string.IsNullOrEmpty(id))
            {
                OpenDB();
                YtdEntitlementAdapter adt = new YtdEntitlementAdapter();
                EmpClaimItem item = new EmpClaimItem();

                item.Id = id.ToInt32();

                // The year, employee, claim code and entitlement are read from the edit template
                // controls of the row being saved.
                item.sYear = ((DropDownList) row.FindControl("ddlYear")).SelectedValue;
                item.sEmpNo = ((DropDownList) row.FindControl("ddlEmpNo")).SelectedValue;
                item.sClaimCode = ((DropDownList) row.FindControl("ddlClaimCode")).SelectedValue;

                item.dEntitle = ((WebNumericEdit) row.FindControl("wneEntitle")).Value.ToDouble();
                string entitleValue = ((WebNumericEdit) row.FindControl("wneEntitle")).Value.ToString().Trim();
                // If the numeric control's value text is "NaN", 0 is stored; otherwise that text
                // is converted to a number.
                item.dEntitle = entitleValue.Equals("NaN") ? 0 : entitleValue.ToDouble();

                if (!adt.UpdateAdjustedEntitlement(ref DbConn, item))
                {
                    // A database message containing "has the UNIQUE property" is shown as "Record
                    // exists." Otherwise a general error is shown. The row stays in edit mode so
                    // the user can change the values.
                    string errMsg = DbConn.ErrMsg.Contains("has the UNIQUE property") ? "Record exists." : "Error Caught : Update Record.";

                    MsgBox.MsgPrompt(Page, errMsg);
                    CloseDB();
                    return;
                }

                CloseDB();
                // Leaves edit mode and reloads the grid before the success message is shown.
                gvEntitlement.EditIndex = -1;
                BindData();

                MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            }
        }


        protected void gvEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The record is deleted by the id in the row's first DataKey. If that fails, the grid
            // is left as it was.
            string id = gvEntitlement.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            if (!string.IsNullOrEmpty(id))
            {
                YtdEntitlementAdapter adt = new YtdEntitlementAdapter();

                OpenDB();
                if (!adt.DeleteAdjustedEntitlement(ref DbConn, id.ToInt32()))
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                    CloseDB();
                    return;
                }

                CloseDB();
                gvEntitlement.EditIndex = -1;
                BindData();

                MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
            }
        }

        #endregion

        #region Button

        /// <summary>
        /// Adds a record for the selected year, employee and claim code. Only the year is required.
        /// The employee and claim code may still be blank, and no id or entitlement amount is set
        /// on the new item.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            if (ddlYear.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(Page, "Please select Year.");
                return;
            }

            YtdEntitlementAdapter adt = new YtdEntitlementAdapter();
            EmpClaimItem item = new EmpClaimItem();

            item.sYear = ddlYear.SelectedValue;
            item.sEmpNo = ddlEmployee.SelectedValue;
            item.sClaimCode = ddlClaimCode.SelectedValue;

            OpenDB();
            // Uses the same unique-constraint check as the update. The connection is closed after
            // either branch.
            if (!adt.InsertAdjustedEntitlement(ref DbConn, item))
            {
                string errMsg = DbConn.ErrMsg.Contains("has the UNIQUE property") ? "Record exists." : "Error Caught : Insert Record.";
                MsgBox.MsgPrompt(Page, errMsg);
            }
            else
            {
                gvEntitlement.EditIndex = -1;
                BindData();

                MsgBox.MsgPrompt(Page, "Record Added Successfully.");
            }
            CloseDB();
        }


        /// <summary>
        /// Copies the previous year's records into the period's year, whatever year the filter
        /// shows: a period in year Y copies Y-1 into Y.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            string thisYear = LoginSession.Period.Substring(0, 4);
            string lastYear = (thisYear.ToInt32() - 1).ToString(CultureInfo.InvariantCulture);

            YtdEntitlementAdapter adt = new YtdEntitlementAdapter();

            OpenDB();
            // If the copy fails, the same unique-constraint check decides between "Record exists."
            // and a general insert error.
            if (!adt.CopyAdjustedEntitlement(ref DbConn, lastYear, thisYear))
            {
                string errMsg = DbConn.ErrMsg.Contains("has the UNIQUE property") ? "Record exists." : "Error Caught : Insert Record.";
                MsgBox.MsgPrompt(Page, errMsg);
            }
            else
            {
                gvEntitlement.EditIndex = -1;
                BindData();

                MsgBox.MsgPrompt(Page, "Record Added Successfully.");
            }
            CloseDB();
        }

        #endregion

        #region Button - Upload

        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // Sends the user to the separate upload page for entitlement adjustments.
            Response.Redirect("AdjustEntitlementUpload.aspx");
        }

        #endregion

        #region Selected Index Changed

        /// <summary>
        /// A change to any filter reloads the grid with all three current selections.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlClaimCode_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        #endregion

        #region Fill Data - DropDownList

        /// <summary>
        /// Binds the cached year table to the year filter, so later postbacks reuse the table held
        /// in ViewState.
        /// </summary>
        private void FillDdlYear()
        {
            ddlYear.DataSource = DtYear;
            ddlYear.DataBind();
        }

        /// <summary>
        /// Binds the cached employee table, including its leading blank row, to the employee
        /// filter.
        /// </summary>
        private void FillDdlEmployee()
        {
            ddlEmployee.DataSource = DtEmployee;
            ddlEmployee.DataBind();
        }

        /// <summary>
        /// Binds the cached claim code table, including its leading blank row, to the claim code
        /// filter.
        /// </summary>
        private void FillDdlClaimCode()
        {
            ddlClaimCode.DataSource = DtClaimCode;
            ddlClaimCode.DataBind();
        }

        #endregion
    }
}
