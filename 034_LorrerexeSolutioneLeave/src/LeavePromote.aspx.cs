/*
 * Shows and edits one employee's dated list of values for the column named by
 * ELeaveSession.EntpGrp2Field, which the page text calls a leave scheme. Page_Load and
 * btnEmpList_Click run the same load: they read the employee's company, hire date, current value
 * and name into hidden fields, fill ddlEmpLvSchm with the choices and bind clGridView through
 * BindData. The hidden fields and ddlEmpLvSchm carry state across postbacks, and Save relies on
 * both. Each handler opens the database, does its work and closes it, and every early return
 * closes it too.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using Lorrerex.eSolution.eLeave.Adapter;

using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;

using Lorrerex.Engine.Leave.Adapter;

using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeavePromote : ELeaveBasePage
    {
        /// <summary>
        /// Cell indexes into each clGridView row, used with FindControl: the id hidden field is in
        /// cell 0, the value drop-down in cell 1 and the date chooser in cell 2. They must match
        /// the grid's column layout.
        /// </summary>
        private const int _iId = 0;
        private const int _iScheme = 1;
        private const int _iDate = 2;

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                clGridView.Width = Unit.Pixel(300);
                // When DisablePromote is "1", the page becomes view-only: it hides the first grid
                // column and both the Save and Add buttons.
                if (ELeaveSession.DisablePromote == "1")
                {
                    clGridView.Columns[0].Visible = false;
                    btnSave.Visible = false;
                    btnAdd.Visible = false;
                    Label1.Text = "For viewing purposes only. To change his/her Leave Scheme, logon to ePayroll.";
                }

                base.OpenDB();

                if (EmployeeList1.Visible)
                {
                    EmployeeList1.BindEmpInfo(ref DbConn);
                }

                LeaveAdapter obj = new LeaveAdapter();

                // search
                ResetHidEmployeeValue();

                string sFields = ELeaveSession.EntpGrp2Field + ",COMPANY_CODE,HIRED_DATE,EMP_NAME";
                DataTable dt;
                if (obj.GetEmpData(ref DbConn, ref CrossDbConn, EmployeeList1.empNo, sFields, out dt) == false)
                {
                    ErrMsg = obj.ErrMsg;
                    CloseDB();
                    return;
                }

                if (dt.Rows.Count > 0)
                {
                    hidCompany.Value = dt.Rows[0]["COMPANY_CODE"].ToString().Trim();
                    // The hire date is kept as yyyy-MM-dd text so that Save can compare it as a
                    // string with each row's formatted effective date.
                    hidHireDate.Value = dt.Rows[0]["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd");
                    hidCurLeaveSchm.Value = dt.Rows[0][ELeaveSession.EntpGrp2Field].ToString().Trim();
                    hidEmpName.Value = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                }
                dt.Dispose();

                ddlEmpLvSchm.Items.Clear();
                // The blank "<default>" entry is copied into every grid row's drop-down, and Save
                // deletes any row left on it.
                ListItem oItem = new ListItem { Value = "", Text = "<default>" };
                ddlEmpLvSchm.Items.Add(oItem);

                if (!obj.BindDataDDLEntpGrp2(ref DbConn, "showall", ref ddlEmpLvSchm))
                {
                    ErrMsg = obj.ErrMsg;
                    CloseDB();
                    return;
                }

                // BindData must run after ddlEmpLvSchm is filled, because RowDataBound copies that
                // list into each row.
                if (!BindData())
                {
                    ErrMsg = obj.ErrMsg;
                    CloseDB();
                    return;
                }

                CloseDB();
            }
        }

        private bool BindData()
        {
            try
            {
                // Setting SelectedValue to a value that is not in the list throws, so the catch
                // falls back to the blank "<default>" item.
                ddlEmpLvSchm.SelectedValue = hidCurLeaveSchm.Value;
            }
            catch
            {
                ddlEmpLvSchm.SelectedValue = "";
            }

            lblEmpName.Text = EmployeeList1.empNo + " - " + hidEmpName.Value.ToUpper();

            if (EmployeeList1.empNo != "")
            {
                DataTable dt = new DataTable();
                LeaveAdapter obj = new LeaveAdapter();

                // Loads the employee's rows into the grid; on failure it returns false without
                // rebinding.
                if (!obj.OpenTableLvEmpPromote(ref DbConn, EmployeeList1.empNo, ref dt, 1)) return false;
                clGridView.DataSource = dt;
                clGridView.DataBind();
                dt.Dispose();
            }
            else
            {
                // With no employee selected, binding null renders an empty grid.
                clGridView.DataSource = null;
                clGridView.DataBind();
            }
            return true;
        }

        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // cast the 1st cell in the row for delete to a HiddenField
            HiddenField hfId = clGridView.Rows[e.RowIndex].Cells[_iId].FindControl("hfId") as HiddenField;
            // The delete goes through LvEmpPromoteAdapter without DbConn, so the connection is
            // opened only afterwards, for the rebind.
            if (hfId != null)
            {
                LvEmpPromoteAdapter.Parameter param = new LvEmpPromoteAdapter.Parameter();
                param.Query.Id = hfId.Value.ToInt();

                new LvEmpPromoteAdapter().Delete(param);

                base.OpenDB();
                BindData();
                base.CloseDB();
            }
        }

        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DropDownList ddlLvSchm = e.Row.Cells[_iScheme].FindControl("ddlLvSchm") as DropDownList;
                if (ddlLvSchm != null)
                {
                    HiddenField hfLvSchm = e.Row.Cells[_iScheme].FindControl("hfLvSchm") as HiddenField;
                    if (hfLvSchm != null)
                    {
                        ddlLvSchm.Items.Clear();
                        // Each row gets new ListItem copies because selection is stored on the
                        // item itself; shared items would make every row show the same selection.
                        foreach (ListItem i in ddlEmpLvSchm.Items)
                            ddlLvSchm.Items.Add(new ListItem(i.Text, i.Value));

                        // The stored value is selected only if the list contains it; otherwise the
                        // row shows the first item, "<default>".
                        if (ddlLvSchm.Items.FindByValue(hfLvSchm.Value.ToTrim()) != null)
                            ddlLvSchm.SelectedValue = hfLvSchm.Value.ToTrim();
                    }
                }

                WebDateChooser wdcEffDate = e.Row.Cells[_iDate].FindControl("wdcEffDate") as WebDateChooser;
                if (wdcEffDate != null)
                {
                    HiddenField hfEffDate = e.Row.Cells[_iDate].FindControl("hfEffDate") as HiddenField;
                    if (hfEffDate != null)
                    {
                        wdcEffDate.Value = hfEffDate.Value.ToTrim();
                    }
                }
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            base.OpenDB();

            if (!Save())
            {
                CloseDB();
                return;
            }

            if (!BindData())
            {
                CloseDB();
                return;
            }

            CloseDB();

            // The success message is set only after both steps succeed; on failure ErrMsg keeps
            // the message from Save.
            base.ErrMsg = "Data saved";
        }

        private bool Save()
        {
            LeaveAdapter obj = new LeaveAdapter();

            string sLvSchm = "";
            bool blHireDate = false;
            // Starting at 1900-01-01 lets any real date replace it, so sLvSchm ends up holding the
            // value of the row with the latest date. The comparison is strict, so on a tie the
            // earlier grid row wins.
            DateTime dtLastEffectiveDate = new DateTime(1900, 1, 1);

            for (int i = 0; i <= (clGridView.Rows.Count - 1); i++)
            {
                HiddenField hfId = clGridView.Rows[i].Cells[_iId].FindControl("hfId") as HiddenField;
                DropDownList ddlLvSchm = clGridView.Rows[i].Cells[_iScheme].FindControl("ddlLvSchm") as DropDownList;
                WebDateChooser wdcEffDate = clGridView.Rows[i].Cells[_iDate].FindControl("wdcEffDate") as WebDateChooser;
                
                if((ddlLvSchm != null) && (wdcEffDate != null) && (hfId != null))
                {
                    // A row counts only when it has both a value and a valid date. Otherwise, if
                    // it already has an id, it is deleted.
                    if ((ddlLvSchm.SelectedValue != "") && (wdcEffDate.Value.IsDateTime()))
                    {
                        if (wdcEffDate.Value.ToDateTime().ToString("yyyy-MM-dd") == hidHireDate.Value) blHireDate = true;

                        if (wdcEffDate.Value.ToDateTime() > dtLastEffectiveDate)
                        {
                            dtLastEffectiveDate = wdcEffDate.Value.ToDateTime();
                            sLvSchm = ddlLvSchm.SelectedValue;
                        }

                        // Each row is written as it is reached, so a failure partway through
                        // leaves the earlier rows already written.
                        if (!obj.UpdateTableLvEmpPromote(ref DbConn, hfId.Value.Trim(), EmployeeList1.empNo, ddlLvSchm.SelectedValue, wdcEffDate.Value.ToDateTime().ToString("yyyy-MM-dd"), 1))
                        {
                            base.ErrMsg = obj.ErrMsg;
                            CloseDB();
                            return false;
                        }
                    }
                    else
                    {
                        if (hfId.Value.Trim() != "")
                        {
                            if (!obj.DeleteTableLvEmpPromote(ref DbConn, hfId.Value.Trim(), 1))
                            {
                                ErrMsg = obj.ErrMsg;
                                CloseDB();
                                return false;
                            }
                        }
                    }
                }
            }

            // If no row's date equals the hire date, a row is added at the hire date, using the
            // value the employee record held before this save.
            if (!blHireDate)
            {
                if (!obj.InsertTableLvEmpPromote(ref DbConn, EmployeeList1.empNo, hidCurLeaveSchm.Value, hidHireDate.Value, 1))
                {
                    ErrMsg = obj.ErrMsg;
                    CloseDB();
                    return false;
                }
            }

            // EMPLOYEE is updated only when the latest row's value is non-empty and differs from
            // the stored one. Single quotes in both values are doubled for the SQL literal.
            if (sLvSchm != hidCurLeaveSchm.Value && sLvSchm != "")
            {
                string sql = "UPDATE EMPLOYEE SET " + ELeaveSession.EntpGrp2Field + "='" + sLvSchm.Replace("'", "''") + "' WHERE EMP_NO='" + EmployeeList1.empNo.Replace("'", "''") + "'";

                bool blRes = DbConn.ExecuteNonQuery(sql, false);
                if (blRes == false)
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return false;
                }

                // The hidden field is updated so that the next Save compares against the value
                // just written.
                hidCurLeaveSchm.Value = sLvSchm;
            }
            return true;
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            LeaveAdapter obj = new LeaveAdapter();

            base.OpenDB();

            // Pending grid edits are saved first, because the rebind below would otherwise discard
            // them.
            if (!Save()) { CloseDB(); return; }

            string sDate = DateTime.Now.ToString("yyyy-MM-dd");
            DataTable dt = new DataTable();
            // Reads the EFFECTIVE_DATE of the first row returned with option 4.
            if (!obj.OpenTableLvEmpPromote(ref DbConn, EmployeeList1.empNo, "", ref dt, 4)) return;
            if (dt.Rows.Count > 0)
            {
                // The new row's date defaults to today. If that first row's date is today or
                // later, the new row gets the day after it; for example, a row dated three days
                // ahead gives a new date four days ahead.
                if (dt.Rows[0]["EFFECTIVE_DATE"].ToDateTime().Date >= DateTime.Today.Date)
                {
                    DateTime dtLastEffectiveDate = Convert.ToDateTime(dt.Rows[0]["EFFECTIVE_DATE"].ToString().Trim());
                    sDate = dtLastEffectiveDate.AddDays(1).ToString("yyyy-MM-dd");
                }
            }
            dt.Clear();
            dt.Dispose();

            // The new row has an empty value, so the next Save deletes it unless the user picks a
            // value.
            if (!obj.InsertTableLvEmpPromote(ref DbConn, EmployeeList1.empNo, "", sDate, 1)) return;
            BindData();

            CloseDB();
        }
        /// <summary>
        /// Runs the same load as the first Page_Load for the employee now selected in
        /// EmployeeList1.
        /// </summary>
        protected void btnEmpList_Click(object sender, EventArgs e)
        {
            LeaveAdapter obj = new LeaveAdapter();

            base.OpenDB();

            ResetHidEmployeeValue();

            string sFields = ELeaveSession.EntpGrp2Field + ",COMPANY_CODE,HIRED_DATE,EMP_NAME";
            DataTable dt;
            if (obj.GetEmpData(ref DbConn, ref CrossDbConn, EmployeeList1.empNo, sFields, out dt) == false)
            {
                ErrMsg = obj.ErrMsg;
                CloseDB();
                return;
            }

            if (dt.Rows.Count > 0)
            {
                hidCompany.Value = dt.Rows[0]["COMPANY_CODE"].ToString().Trim();
                hidHireDate.Value = dt.Rows[0]["HIRED_DATE"].ToDateTime().ToString("yyyy-MM-dd");
                hidCurLeaveSchm.Value = dt.Rows[0][ELeaveSession.EntpGrp2Field].ToString().Trim();
                hidEmpName.Value = dt.Rows[0]["EMP_NAME"].ToString().Trim();
            }
            dt.Dispose();

            ddlEmpLvSchm.Items.Clear();
            ListItem oItem = new ListItem { Value = "", Text = "<default>" };
            ddlEmpLvSchm.Items.Add(oItem);

            if (!obj.BindDataDDLEntpGrp2(ref DbConn, "showall", ref ddlEmpLvSchm))
            {
                ErrMsg = obj.ErrMsg;
                CloseDB();
                return;
            }

            if (!BindData())
            {
                ErrMsg = obj.ErrMsg;
                CloseDB();
                return;
            }

            CloseDB();
        }

        /// <summary>
        /// Empties the four hidden fields that hold the loaded employee's data.
        /// </summary>
        private void ResetHidEmployeeValue()
        {
            hidCompany.Value = "";
            hidHireDate.Value = "";
            hidCurLeaveSchm.Value = "";
            hidEmpName.Value = "";
        }
    }
}
