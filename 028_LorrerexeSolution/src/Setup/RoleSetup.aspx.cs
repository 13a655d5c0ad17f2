/*
 * Maintains role assignments per module. Each assignment is a parameter row whose PARAM is an
 * employee number followed by an '@dm' or '@ntry' suffix, and whose MEMO holds a query code. Each
 * bind rereads the rows for the selected module and type filter, takes EMP_NO from PARAM, looks up
 * the employee name and, on Oracle, replaces the query code with its report name. The grid's edit,
 * update, delete and cancel handlers change EditIndex or the database and then rebind, so the grid
 * always shows a fresh read. Query codes are cached in ViewState and feed both the name lookup and
 * each row's dropdown.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Setup
{
    /// <summary>
    /// RoleSetup 的摘要描述。
    /// </summary>
    public partial class RoleSetup : BasePage
    {
        /// <summary>
        /// Used for reads, updates, inserts and deletes alike; its ErrMsg is shown when an update
        /// or insert fails.
        /// </summary>
        ParameterAdapter adpParameter = new ParameterAdapter();
        private EmpAdapter adpEmp = new EmpAdapter();
        private string sViewStateQueryCodeTable = "ViewStateQueryCodeTable";
        private string sViewStateEmpTable = "ViewStateEmpTable";

        /// <summary>
        /// Cell positions in clGridView where the templated controls are looked up with
        /// FindControl, so they must match the column order of the grid.
        /// </summary>
        private int iColEmpNo = 2;
        private int iColEmpName = 3;
        private int iColQueryCode = 4;
        private int iColParam = 5;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string sSys = string.Empty;
                // A system value in the request replaces the module list with that single entry,
                // so every read and write uses that module.
                if (!string.IsNullOrEmpty(this.Request["system"]))
                {
                    sSys = this.Request["system"];
                    ddlModule.Items.Clear();
                    ddlModule.Items.Add(new ListItem(sSys, sSys));
                    if (ddlModule.Items.FindByValue(sSys) != null) ddlModule.Items.FindByValue(sSys).Selected = true;
                }
                FillDDL();
                BindData();
            }
        }


        private void FillDDL()
        {
        }



        private void BindData()
        {
            BindData(ddlModule.SelectedValue);
        }

        private void BindData(string sModule)
        {
            DataTable dtRole = GetRoleTable(sModule);
            clGridView.DataSource = dtRole;
            clGridView.DataBind();
        }

        private DataTable GetRoleTable(string sModule)
        {
            string sSql = string.Empty;
            string sSubSql = string.Empty;

            // Loaded first so the Oracle branch below can map MEMO codes to names; on the first
            // bind this call also fills the ViewState cache.
            DataTable dtQuery = GetQueryCodeTable(); // Query Code 的 Name

            // With no type chosen both suffixes are read; 'dm' or 'entry' narrows the filter to
            // one suffix.
            sSubSql = " (PARAM like '%@dm' or PARAM like '%@ntry')";
            if (!string.IsNullOrEmpty(ddlType.SelectedValue))
            {
                if (ddlType.SelectedValue.Equals("dm", StringComparison.CurrentCultureIgnoreCase))
                    sSubSql = "PARAM like '%@dm'";
                else if (ddlType.SelectedValue.Equals("entry", StringComparison.CurrentCultureIgnoreCase))
                    sSubSql = "PARAM like '%@ntry'";
            }

            ParameterAdapter.Parameter adparaminfo = new ParameterAdapter.Parameter();
            adparaminfo.Query.SubQueryString = sSubSql;
            adparaminfo.Query.Category = sModule;

            string tableName = "ParamTable";
            base.OpenDB();
            bool isSuccess = adpParameter.Open(ref DbConn, tableName, adparaminfo);
            base.CloseDB();
            if (!isSuccess)
            { }

            if (DbConn.dbDataSet.Tables[tableName] != null)
            {
                // Copied so that the added EMP_NO and EMP_NAME columns and the rewritten MEMO
                // values leave the connection's own table untouched.
                DataTable dt = DbConn.dbDataSet.Tables[tableName].Copy();
                dt.Columns.Add("EMP_NO");
                dt.Columns.Add("EMP_NAME");
                DataTable dtEmp = GetEmpTable();

                foreach (DataRow row in dt.Rows)
                {
                    // EMP_NO is the text before the first '@', so PARAM 'A123@dm' gives 'A123'; a
                    // PARAM without '@' is used whole.
                    row["EMP_NO"] = row["PARAM"].ToString().Trim().Split(new char[] { '@' })[0];
                    row["MEMO"] = row["MEMO"].ToString().Trim();
                    if (dtEmp != null)
                    {
                        // The name comes from the first matching employee row; a number with no
                        // match leaves EMP_NAME empty.
                        DataRow[] rFinds = dtEmp.Select("EMP_NO='" + row["EMP_NO"] + "'");
                        if (rFinds.Length > 0)
                        {
                            row["EMP_NAME"] = rFinds[0]["EMP_NAME"].ToString().Trim();
                        }
                    }
                    // Only on Oracle is MEMO replaced with the report name. Elsewhere the query
                    // table's NAME equals CODE, so MEMO keeps the code. A code with no match
                    // becomes, for example, 'R9 ID is not found.'.
                    if (DbConn.DbSource.Equals(Lorrerex.DbUtil.DbConnection.DbKind.Oracle))
                    {
                        DataRow[] rFind = dtQuery.Select("CODE = '" + row["MEMO"] + "'");
                        row["MEMO"] = rFind.Length > 0 ? rFind[0]["NAME"] : (row["MEMO"] + " ID is not found.");
                    }

                }
                if (dtEmp != null) dtEmp.Dispose();
                return dt;
            }
            return null;
        }

        /// <summary>
        /// Edit mode is left before rebinding so an old EditIndex does not land on a different row
        /// once the filter changes.
        /// </summary>
        protected void ddlModule_SelectedIndexChanged(object sender, EventArgs e)
        {
            clGridView.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Builds the employee lookup from EmpAdapter's rows and appends SETUP entries whose EMPCOM
        /// is set and differs from the login company, mapping EMPID and EMPNAME to EMP_NO and
        /// EMP_NAME. Returns null only when the first read fails; if the SETUP read fails, the
        /// adapter rows are still returned.
        /// </summary>
        private DataTable GetEmpTable()
        {
            EmpAdapter.Parameter adpEmpInfo = new EmpAdapter.Parameter();

            string tableName = "dtEmp";
            base.OpenDB();
            bool isSuccess = adpEmp.Open(ref DbConn, tableName, adpEmpInfo);
            base.CloseDB();
            if (!isSuccess) return null;
            DataTable dt = DbConn.dbDataSet.Tables[tableName];
            Dictionary<string, object> paramsDictionary = new Dictionary<string, object>();
            paramsDictionary.Add("EMPCOM", LoginSession.Company);
            // The company is passed as a bound parameter that uses the connection's own parameter
            // prefix.
            string strSql = @"SELECT EMPID, EMPNAME 
                            FROM SETUP WHERE EMPCOM <> " + DbConn.ParamSyntax + @"EMPCOM 
                            AND (EMPCOM IS NOT NULL AND EMPCOM<>'') ";
            base.OpenDB();
            if (DbConn.OpenTable(strSql, false, "dtSetupTableItem", paramsDictionary))
            {
                DataTable dtEmp = DbConn.dbDataSet.Tables["dtSetupTableItem"];
                if (dtEmp != null && dtEmp.Rows.Count > 0)
                {
                    foreach (DataRow row in dtEmp.Rows)
                    {
                        DataRow newRow = dt.NewRow();
                        newRow["EMP_NO"] = row["EMPID"].ToString().Trim();
                        newRow["EMP_NAME"] = row["EMPNAME"].ToString().Trim();
                        dt.Rows.Add(newRow);
                    }
                }
            }
            base.CloseDB();
            return dt;
        }

        protected void ddlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            clGridView.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Every data row gets a dropdown of all query codes, with the row's current code (read
        /// from lblQuery) preselected; if that code is not in the list, the dropdown falls back to
        /// its first item.
        /// </summary>
        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DropDownList ddlQuery = e.Row.Cells[iColQueryCode].FindControl("ddlQuery") as DropDownList;
                if (ddlQuery != null)
                {
                    ddlQuery.Items.Clear();
                    DataTable dtQuery = GetQueryCodeTable();
                    if (dtQuery != null)
                    {
                        foreach (DataRow row in dtQuery.Rows)
                        {
                            ddlQuery.Items.Add(new ListItem(row["NAME"].ToString().Trim(), row["CODE"].ToString().Trim()));
                        }

                        Label lblQuery = e.Row.Cells[iColQueryCode].FindControl("lblQuery") as Label;
                        if (lblQuery != null)
                        {
                            if (ddlQuery.Items.FindByValue(lblQuery.Text.Trim()) != null) ddlQuery.Items.FindByValue(lblQuery.Text.Trim()).Selected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the CODE/NAME table from ViewState when present, so the per-row calls in
        /// clGridView_RowDataBound reach the database once per page state. A failed read returns
        /// null and caches nothing, so the next call tries again.
        /// </summary>
        private DataTable GetQueryCodeTable()
        {
            if (ViewState[sViewStateQueryCodeTable] != null)
            {
                return ViewState[sViewStateQueryCodeTable] as DataTable;
            }
            else
            {
                string sSql;

                string tableName = "QueryCodeTable";
                base.OpenDB();
                // Oracle lists shared reports of type 'Q' that have detail rows, with the report
                // name as NAME; other databases list distinct QUERY codes with NAME equal to CODE.
                if (DbConn.DbSource.Equals(DbConnection.DbKind.Oracle))
                {
                    sSql = "select ReportId as CODE, ReportName as NAME from ReportMain where ReportId in (select distinct ReportId from ReportDetail) and ReportType='Q' and IsShared=1";
                }
                else
                {
                    sSql = "select distinct CODE, CODE as NAME from QUERY";
                }
                bool isSuccess = DbConn.OpenTable(sSql, false, tableName);
                DataSet ds = DbConn.dbDataSet;
                base.CloseDB();
                if (!isSuccess)
                {
                    base.CloseDB();
                    return null;
                }

                this.ViewState[sViewStateQueryCodeTable] = ds.Tables[tableName];
                return ds.Tables[tableName];
            }
        }

        /// <summary>
        /// Deletes by the row's stored PARAM together with the selected module, then rebinds.
        /// </summary>
        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            Label lblParam = clGridView.Rows[e.RowIndex].Cells[iColParam].FindControl("lblParam") as Label;
            if (lblParam != null)
            {
                string sParam = lblParam.Text.Trim();
                MiscSettingItem settingInfo = new MiscSettingItem();
                settingInfo.Param = sParam;
                settingInfo.Category = ddlModule.SelectedValue;

                base.OpenDB();
                bool i = adpParameter.Delete(ref DbConn, false, settingInfo);
                base.CloseDB();

                BindData(ddlModule.SelectedValue);
            }
        }

        /// <summary>
        /// Rebuilds PARAM from the edited employee number, then updates the row keyed by its old
        /// PARAM, or inserts a new row when there was no old PARAM.
        /// </summary>
        protected void clGridView_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            string sEmpNo = string.Empty;
            TextBox txtEmpNo = clGridView.Rows[e.RowIndex].Cells[iColEmpNo].FindControl("txtEmpNo") as TextBox;
            if (txtEmpNo != null)
            {
                sEmpNo = txtEmpNo.Text.Trim();
            }

            string sParam = string.Empty;
            Label lblParam = clGridView.Rows[e.RowIndex].Cells[iColParam].FindControl("lblParam") as Label;
            if (lblParam != null)
            {
                sParam = lblParam.Text.Trim();
            }

            string sQueryCode = string.Empty;
            DropDownList ddlQuery = clGridView.Rows[e.RowIndex].Cells[iColQueryCode].FindControl("ddlQuery") as DropDownList;
            if (ddlQuery != null)
            {
                sQueryCode = ddlQuery.SelectedValue;
            }

            MiscSettingItem settingInfo = new MiscSettingItem();

            // The type filter decides the suffix. With no filter the old suffix is kept, so an old
            // 'A123@ntry' edited to 'B456' becomes 'B456@ntry'. A new row with no filter has no
            // suffix to copy, so the user is asked to pick a type.
            if (ddlType.SelectedValue.Equals("dm", StringComparison.CurrentCultureIgnoreCase))
                settingInfo.Param = sEmpNo + "@dm";
            else if (ddlType.SelectedValue.Equals("entry", StringComparison.CurrentCultureIgnoreCase))
                settingInfo.Param = sEmpNo + "@ntry";
            else if (sParam.IndexOf('@') >= 0)
                settingInfo.Param = sEmpNo + sParam.Substring(sParam.IndexOf('@'));
            else
            {
                MsgBox.MsgPrompt(this.Page, "Please select a type.");
                return;
            }

            settingInfo.Category = ddlModule.SelectedValue;
            settingInfo.Memo = sQueryCode;

            bool retBln = false;
            // An empty old PARAM marks the blank row added by btnAdd_Click, so that row is
            // inserted.
            if (!string.IsNullOrEmpty(sParam))
            {
                base.OpenDB();
                retBln = adpParameter.Update(ref DbConn, false, settingInfo, sParam);
                base.CloseDB();
            }
            else
            {
                base.OpenDB();
                retBln = adpParameter.Insert(ref DbConn, false, settingInfo);
                base.CloseDB();
            }

            // On failure EditIndex is left as it is and no rebind happens, so the edited values
            // stay on screen with the message.
            if (!retBln)
            {
                MsgBox.MsgPrompt(this.Page, adpParameter.ErrMsg);
            }
            else
            {
                clGridView.EditIndex = -1;

                BindData();
            }
        }

        protected void clGridView_RowCommand(object sender, GridViewCommandEventArgs e)
        {

        }

        protected void clGridView_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            clGridView.EditIndex = -1;

            BindData();
        }

        /// <summary>
        /// A rebind is needed for the chosen row to render its edit templates.
        /// </summary>
        protected void clGridView_RowEditing(object sender, GridViewEditEventArgs e)
        {
            clGridView.EditIndex = e.NewEditIndex;

            BindData();
        }

        /// <summary>
        /// Appends an empty row to a fresh read and opens it for editing at the last index. The row
        /// exists only for this bind; saving it goes through the insert branch of
        /// clGridView_RowUpdating because its lblParam is empty. If the read returns null, the grid
        /// is bound to nothing.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            DataTable dtRole = GetRoleTable(ddlModule.SelectedValue);
            if (dtRole != null)
            {
                DataRow newRow = dtRole.NewRow();
                dtRole.Rows.Add(newRow);
                clGridView.EditIndex = dtRole.Rows.Count - 1;
            }
            clGridView.DataSource = dtRole;
            clGridView.DataBind();
        }
    }
}
