/*
 * Supplies the event handlers, lookups and helper routines for an access setup page whose
 * DataGrid1 holds one editable row per employee, with supervisor (Sup) and Stin text boxes in each
 * row. Most dropdown and search events open the database, refill any dependent dropdowns, rebind
 * the grid through BindData, and close the database again. Employee and leave lookups are loaded
 * into the shared objEmployee and objLeave lists and then searched by code. For eTraining and
 * eLeave, employee lists are merged from other company databases through the cross connection.
 * Grid markup calls the public formatting helpers, and RegisterFreezeCols emits the client script
 * that freezes the leading grid columns after a postback.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.Misc;
using Lorrerex.eSolution.Language;

namespace Lorrerex.eSolution
{
    public partial class AccessSetup : Lorrerex.eSolution.Core.BasePage
    {
        protected void btnReport_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Copies the supervisor and Stin values from the first grid row to every other row, either
        /// all fifteen fields or only the one chosen in ddlCopySupField. It changes only the text
        /// boxes on the page, so nothing is stored until the page is saved.
        /// </summary>
        protected void btnCopySup_Click(object sender, System.EventArgs e)
        {
            // The source values always come from row 0. Each is trimmed and has its single quotes
            // doubled before it is copied into the other rows.
            string s1 = ((TextBox)DataGrid1.Items[0].Cells[_iSup].FindControl("txtSup")).Text.Trim().Replace("'", "''");
            string s2 = ((TextBox)DataGrid1.Items[0].Cells[_iSup2].FindControl("txtSup2")).Text.Trim().Replace("'", "''");
            string s3 = ((TextBox)DataGrid1.Items[0].Cells[_iSup3].FindControl("txtSup3")).Text.Trim().Replace("'", "''");
            string s4 = ((TextBox)DataGrid1.Items[0].Cells[_iSup4].FindControl("txtSup4")).Text.Trim().Replace("'", "''");
            string s5 = ((TextBox)DataGrid1.Items[0].Cells[_iSup5].FindControl("txtSup5")).Text.Trim().Replace("'", "''");

            string s6 = ((TextBox)DataGrid1.Items[0].Cells[_iStin].FindControl("txtStin")).Text.Trim().Replace("'", "''");
            string s7 = ((TextBox)DataGrid1.Items[0].Cells[_iStin2].FindControl("txtStin2")).Text.Trim().Replace("'", "''");
            string s8 = ((TextBox)DataGrid1.Items[0].Cells[_iStin3].FindControl("txtStin3")).Text.Trim().Replace("'", "''");
            string s9 = ((TextBox)DataGrid1.Items[0].Cells[_iStin4].FindControl("txtStin4")).Text.Trim().Replace("'", "''");
            string s10 = ((TextBox)DataGrid1.Items[0].Cells[_iStin5].FindControl("txtStin5")).Text.Trim().Replace("'", "''");

            string s12 = ((TextBox)DataGrid1.Items[0].Cells[_iStin_2].FindControl("txtStin_2")).Text.Trim().Replace("'", "''");
            string s13 = ((TextBox)DataGrid1.Items[0].Cells[_iStin2_2].FindControl("txtStin2_2")).Text.Trim().Replace("'", "''");
            string s14 = ((TextBox)DataGrid1.Items[0].Cells[_iStin3_2].FindControl("txtStin3_2")).Text.Trim().Replace("'", "''");
            string s15 = ((TextBox)DataGrid1.Items[0].Cells[_iStin4_2].FindControl("txtStin4_2")).Text.Trim().Replace("'", "''");
            string s16 = ((TextBox)DataGrid1.Items[0].Cells[_iStin5_2].FindControl("txtStin5_2")).Text.Trim().Replace("'", "''");

            string s17 = ((TextBox)DataGrid1.Items[0].Cells[_iStin_3].FindControl("txtStin_3")).Text.Trim().Replace("'", "''");
            string s18 = ((TextBox)DataGrid1.Items[0].Cells[_iStin2_3].FindControl("txtStin2_3")).Text.Trim().Replace("'", "''");
            string s19 = ((TextBox)DataGrid1.Items[0].Cells[_iStin3_3].FindControl("txtStin3_3")).Text.Trim().Replace("'", "''");
            string s20 = ((TextBox)DataGrid1.Items[0].Cells[_iStin4_3].FindControl("txtStin4_3")).Text.Trim().Replace("'", "''");
            string s21 = ((TextBox)DataGrid1.Items[0].Cells[_iStin5_3].FindControl("txtStin5_3")).Text.Trim().Replace("'", "''");

            // Starts at index 1 so the source row is not overwritten. With only one row in the
            // grid the loop body never runs.
            for (int i = 1; i <= (DataGrid1.Items.Count - 1); i++)
            {
                // An empty selection copies every field, while a specific value copies only its
                // own column. For example, "STIN3_2" updates only txtStin3_2 and leaves the other
                // fourteen boxes untouched.
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "SUP1")
                    ((TextBox)DataGrid1.Items[i].Cells[_iSup].FindControl("txtSup")).Text = s1;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "SUP2")
                    ((TextBox)DataGrid1.Items[i].Cells[_iSup2].FindControl("txtSup2")).Text = s2;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "SUP3")
                    ((TextBox)DataGrid1.Items[i].Cells[_iSup3].FindControl("txtSup3")).Text = s3;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "SUP4")
                    ((TextBox)DataGrid1.Items[i].Cells[_iSup4].FindControl("txtSup4")).Text = s4;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "SUP5")
                    ((TextBox)DataGrid1.Items[i].Cells[_iSup5].FindControl("txtSup5")).Text = s5;

                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN1")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin].FindControl("txtStin")).Text = s6;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN2")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin2].FindControl("txtStin2")).Text = s7;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN3")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin3].FindControl("txtStin3")).Text = s8;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN4")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin4].FindControl("txtStin4")).Text = s9;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN5")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin5].FindControl("txtStin5")).Text = s10;

                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN1_2")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin_2].FindControl("txtStin_2")).Text = s12;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN2_2")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin2_2].FindControl("txtStin2_2")).Text = s13;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN3_2")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin3_2].FindControl("txtStin3_2")).Text = s14;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN4_2")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin4_2].FindControl("txtStin4_2")).Text = s15;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN5_2")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin5_2].FindControl("txtStin5_2")).Text = s16;

                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN1_3")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin_3].FindControl("txtStin_3")).Text = s17;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN2_3")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin2_3].FindControl("txtStin2_3")).Text = s18;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN3_3")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin3_3].FindControl("txtStin3_3")).Text = s19;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN4_3")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin4_3].FindControl("txtStin4_3")).Text = s20;
                if (ddlCopySupField.SelectedValue == "" || ddlCopySupField.SelectedValue == "STIN5_3")
                    ((TextBox)DataGrid1.Items[i].Cells[_iStin5_3].FindControl("txtStin5_3")).Text = s21;
            }
            // The copied values exist only in the posted-back controls, so the user is prompted to
            // save them.
            MsgBox.MsgPrompt(this, "Please click on Save button to save all the changes.");
            // The startup script is not kept across postbacks, so the frozen-column layout has to
            // be registered again after this handler changes the grid.
            RegisterFreezeCols();
        }

        #region Logic Methods

        /// <summary>
        /// Method to return Employee Name based on Employee No.
        /// </summary>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>
        private string GetEmpName(string sEmpNo)
        {
            // Does a linear search of objEmployee, which GetEmpList must have filled first. The
            // first matching EmpNo wins, and an unknown number returns an empty string.
            string sEmpName = "";

            foreach (EmpItem item in objEmployee)
                if (item.EmpNo == sEmpNo)
                {
                    sEmpName = item.EmpName;
                    break;
                }
            return sEmpName;
        }

        /// <summary>
        /// To get list of employees from EMPLOYEE table based on include and exclude terminated employees and return in an EmpItemList data type
        /// </summary>
        /// <returns></returns>
        private void GetEmpList()
        {
            // Clears the list first so that repeated calls do not stack duplicate entries.
            objEmployee.Clear();
            
            string sAdminQuery = string.Empty;
            // An extra WHERE fragment is added only under eAppraisal, only when the AppAdminQuery
            // token is set, and only for admin or hr access. It is appended as an " and ..."
            // clause to every employee query below.
            switch (LoginSession.EApplication)
            {
                case "eAppraisal":
                    if (!string.IsNullOrEmpty(eAppraisalUtil.GetTokenValue("AppAdminQuery")) && (LoginSession.EAppraisalAccess == "admin" || LoginSession.EAppraisalAccess == "hr"))
                    {
                        sAdminQuery = " and " + eAppraisalUtil.GetTokenValue("AppAdminQuery");
                    }
                    break;
            }

            // Builds the first day of the login period from its first six characters. A period of
            // the form YYYYMM becomes 'YYYY-MM-01', so employees terminated on or after that day
            // are still listed. A period shorter than six characters makes Substring throw.
            string sqlStmt = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where (TERMINATION_DATE IS NULL or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') " + sAdminQuery + " order by EMP_NO";

            DataTable dtEmp = new DataTable();
            bool retValue = DbConn.OpenTable(sqlStmt, ref dtEmp);
            // If the local query fails, the error is shown, the connection is closed and the list
            // stays empty.
            if (retValue == false)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                foreach (DataRow row in dtEmp.Rows)
                {
                    objEmployee.AddItem(row["EMP_NO"].ToString().Trim(), row["EMP_NAME"].ToString().Trim(), row["EMP_ALIAS"].ToString().Trim());
                }
                dtEmp.Dispose();

                // After the local employees are loaded, the eTraining and eLeave cases append
                // entries from other companies. Other applications stop here.
                switch (LoginSession.EApplication)
                {
                    case "eTraining":
                        #region eTraining
                        DataTable dtSetup = new DataTable();
                        // Lists each company named in SETUP other than the login company, with
                        // every company taken once.
                        sqlStmt = "select distinct( EMPCOM ) from SETUP where EMPCOM <> '" + LoginSession.Company.Replace("'", "''") + "' order by EMPCOM";
                        retValue = DbConn.OpenTable(sqlStmt, ref dtSetup);
                        if (retValue == false)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        else
                        {
                            foreach (DataRow dr in dtSetup.Rows)
                            {
                                String sOtherCompany = dr["EMPCOM"].ToString().Trim();
                                // Blank company codes are skipped, so no cross connection is
                                // opened for them.
                                if (sOtherCompany != "")
                                {
                                    // A cross connection is opened and closed for each company,
                                    // and the same employee query, with the same admin filter, is
                                    // run against it.
                                    OpenCrossDB(sOtherCompany);

                                    sqlStmt = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where (TERMINATION_DATE IS NULL or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') " + sAdminQuery + " order by EMP_NO";

                                    dtEmp = new DataTable();
                                    retValue = CrossDbConn.OpenTable(sqlStmt, ref dtEmp);
                                    // A failed cross-company query is skipped without a message,
                                    // and the remaining companies are still processed.
                                    if (retValue)
                                    {
                                        foreach (DataRow row in dtEmp.Rows)
                                        {
                                            if (row["EMP_NO"].ToString().Trim() != "")
                                                objEmployee.AddItem(row["EMP_NO"].ToString().Trim(), row["EMP_NAME"].ToString().Trim(), row["EMP_ALIAS"].ToString().Trim());
                                        }
                                    }
                                    dtEmp.Dispose();
                                    CloseCrossDB();
                                }
                            }
                            dtSetup.Dispose();

                            // When the LvGrpSup token is set, each GSH code is added as a pseudo
                            // employee whose name and alias are both "(Group)". This lets group
                            // codes resolve through GetEmpName.
                            if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("LvGrpSup")))
                            {
                                DataTable dtCode = new DataTable();
                                sqlStmt = "select [CODE] from CODE where CATEGORY='GSH' order by [CODE]";
                                retValue = DbConn.OpenTable(sqlStmt, ref dtCode);
                                if (retValue == false)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                                else
                                {
                                    foreach (DataRow dr in dtCode.Rows)
                                    {
                                        objEmployee.AddItem(dr["CODE"].ToString().Trim(), "(Group)", "(Group)");
                                    }
                                }
                                dtCode.Dispose();
                            }
                        }
                        #endregion eTraining
                        break;
                    case "eLeave":
                        #region eLeave 
                        // The eLeave case differs from eTraining: it adds only the specific EMPID
                        // listed in each SETUP row from another company, instead of every employee
                        // in that company.
                        DataTable dtSetup02 = new DataTable();
                        sqlStmt = "select EMPID, EMPCOM from SETUP where EMPCOM <> '" + LoginSession.Company.Replace("'", "''") + "' and EMPCOM <>''   order by EMPCOM";
                        retValue = DbConn.OpenTable(sqlStmt, ref dtSetup02);
                        if (retValue == false)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        else
                        {
                            String sOtherCompany = "";
                            foreach (DataRow dr in dtSetup02.Rows)
                            {
                                // The rows are ordered by EMPCOM, so the cross connection is
                                // switched only when the company changes. For rows for companies
                                // A, A and B, A is opened once and reused, then closed before B is
                                // opened. The query excludes empty EMPCOM, so the first row always
                                // opens a connection.
                                if (sOtherCompany != dr["EMPCOM"].ToString().Trim())
                                {
                                    sOtherCompany = dr["EMPCOM"].ToString().Trim();
                                    CloseCrossDB();
                                    OpenCrossDB(sOtherCompany);
                                }

                                // Applies the same period-based termination test as the local
                                // query, but limits the query to the single EMPID from the SETUP
                                // row.
                                sqlStmt = "select EMP_NO,EMP_NAME,EMP_ALIAS from EMPLOYEE where (TERMINATION_DATE IS NULL or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') AND EMP_NO='" + dr["EMPID"].ToString().Trim().Replace("'", "''") + "' ";

                                dtEmp = new DataTable();
                                retValue = CrossDbConn.OpenTable(sqlStmt, ref dtEmp);
                                if (retValue)
                                {
                                    foreach (DataRow row in dtEmp.Rows)
                                    {
                                        if (row["EMP_NO"].ToString().Trim() != "")
                                            objEmployee.AddItem(row["EMP_NO"].ToString().Trim(), row["EMP_NAME"].ToString().Trim(), row["EMP_ALIAS"].ToString().Trim());
                                    }
                                }
                                dtEmp.Dispose();
                            }
                            // Closes the connection left open for the last company after the loop
                            // ends.
                            CloseCrossDB();
                            dtSetup02.Dispose();

                           if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("LvGrpSup")))
                            {
                                DataTable dt = new DataTable();
                                sqlStmt = "select [CODE] from CODE where CATEGORY='GSH' order by [CODE]";
                                retValue = DbConn.OpenTable(sqlStmt, ref dt);
                                if (retValue == false)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                                else
                                {
                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        objEmployee.AddItem(dr["CODE"].ToString().Trim(), "(Group)", "(Group)");
                                    }
                                }
                                dt.Dispose();
                            }
                        } 
                        #endregion eLeave
                        break;
                }

            }
        }

        /// <summary>
        /// To get list of query codes from the trn E_SETUP table
        /// </summary>
        /// <returns></returns>
        private DataTable GetTrnQueryCodeTable()
        {
            // By default the overload opens and closes the database itself.
            return GetTrnQueryCodeTable(true);
        }

        /// <summary>
        /// Pass false when the caller already holds DbConn open, so that this method neither opens
        /// nor closes it.
        /// </summary>
        private DataTable GetTrnQueryCodeTable(bool bIsNeedOpenDB)
        {
            if (bIsNeedOpenDB)
            {
                OpenDB();
            }
            string sUserGroup = eTrainingUtil.GetTokenValue("TrnRptUser");
            string sOfficerGroup = eTrainingUtil.GetTokenValue("TrnEntryOfficer");
            string sUsed = string.Empty;

            // TrnRptUser takes precedence over TrnEntryOfficer. If neither token is "1", sUsed
            // stays empty and the LIKE pattern '%' matches every PARAM row.
            if (sUserGroup == "1") sUsed = "@rpt";
            else if (sOfficerGroup == "1") sUsed = "@fficer";

            string sTableName = "TrnQueryCodeTable";
            string sqlStmt = "select PARAM,VALUE,MEMO from E_SETUP0 where PARAM like '%" + sUsed + "'";

            // The result is loaded into DbConn.dbDataSet under sTableName and returned from there.
            // A failed query shows the error and returns null.
            bool retValue = DbConn.OpenTable(sqlStmt, sTableName);
            if (retValue == false)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                if (bIsNeedOpenDB)
                {
                    CloseDB();
                }
                return null;
            }
            if (bIsNeedOpenDB)
            {
                CloseDB();
            }
            return DbConn.dbDataSet.Tables[sTableName];
        }

        private void ReloadTrnQueryCodeTableVS(bool bIsNeedOpenDB)
        {
            // Caches the query code table in ViewState for later postbacks. A failed load stores
            // null.
            ViewState[sViewStateTrnQueryCodeTable] = GetTrnQueryCodeTable(bIsNeedOpenDB);
        }

        /// <summary>
        /// Method to return Leave method based on leave code
        /// </summary>
        /// <param name="sLeaveCode"></param>
        /// <returns></returns>
        private string GetLeaveMethod(string sLeaveCode)
        {
            // Uses the same first-match linear search as GetEmpName, over objLeave, which
            // GetLeaveList fills. An unknown code returns an empty string.
            string sLeaveMethod = string.Empty;
            foreach (LeaveItem item in objLeave)
                if (item.Code == sLeaveCode)
                {
                    sLeaveMethod = item.Method;
                    break;
                }
            return sLeaveMethod;
        }

        /// <summary>
        /// To get list of leave code from Code table and output as LeaveItemList data type
        /// </summary>
        /// <returns></returns>
        private void GetLeaveList(DataTable dtLeaveCode)
        {
            objLeave.Clear();
            // A null table leaves objLeave empty. Otherwise columns 0, 1, 3 and 4 of each row are
            // used and column 2 is skipped, so the table must have at least five columns.
            if (dtLeaveCode != null)
            {
                foreach (DataRow row in dtLeaveCode.Rows)
                    objLeave.AddItem(row[0].ToString().Trim(), row[1].ToString().Trim(), row[3].ToString().Trim(), row[4].ToString().Trim());
            }
        }


        /// <summary>
        /// Only iQueryNo 1 builds a statement. Any other value passes an empty SQL string to
        /// OpenTable, and that call's result is returned as is.
        /// </summary>
        public bool OpenTableSetup(ref DbConnect DbConn, string sSupList, ref DataTable dtSetup, int iQueryNo)
        {
            string strSQL = "";

            if (iQueryNo == 1)
                strSQL = "select EMPID,EMPCOM from SETUP where EMPID = '" + sSupList + "'";

            return DbConn.OpenTable(strSQL, ref dtSetup);
        }

        public bool OpenTableEmployee(ref DbConnect DbConn, string sEmpNo, string sDept, ref DataTable dtEmployee, int iQueryNo)
        {
            string strSQL = "";

            // sDept is appended directly after the EMP_NO condition, so it must be empty or a
            // fragment that continues the WHERE clause.
            if (iQueryNo == 1)
                strSQL = "select * from EMPLOYEE where EMP_NO = '" + sEmpNo + "' " + sDept;

            return DbConn.OpenTable(strSQL, ref dtEmployee);
        }

        private DataTable GetEmpTable(string sOCompany, bool bIsCrossDB)
        {
            // Once the table is cached in ViewState, later calls return it whatever sOCompany or
            // bIsCrossDB is passed, so the first call decides which database it came from.
            if (ViewState[sViewStateEmpTable] != null)
            {
                return ViewState[sViewStateEmpTable] as DataTable;
            }
            string sqlStmt = "select * from EMPLOYEE order by EMP_NO asc";
            string sTableName = "dtEmp";

            // Loads every EMPLOYEE row from either the named company's cross database or the local
            // one. The connection is closed right after the load, and the table is taken from that
            // connection's dataset.
            if (bIsCrossDB)
            {
                OpenCrossDB(sOCompany);
                bool retValue = CrossDbConn.OpenTable(sqlStmt, sTableName);
                CloseCrossDB();
                ViewState[sViewStateEmpTable] = CrossDbConn.dbDataSet.Tables[sTableName];
            }
            else
            {
                OpenDB();
                bool retValue = DbConn.OpenTable(sqlStmt, sTableName);
                CloseDB();
                ViewState[sViewStateEmpTable] = DbConn.dbDataSet.Tables[sTableName];
            }
            return ViewState[sViewStateEmpTable] as DataTable;
        }
        #endregion Logic Methods

        #region Presentation Logic Methods
        /// <summary>
        /// Sections are refilled before BindData, so the grid filters on the new department's
        /// section list. This happens only when the section row is shown.
        /// </summary>
        protected void ddlDept_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            if (trSection.Visible) FillDDLSect();
            BindData();
            CloseDB();
        }

        protected void ddlSect_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }
        protected void ddlLeaveCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }
        /// <summary>
        /// The steps are ordered because each list depends on the previous one: the leave scheme
        /// follows the company, the leave codes follow the scheme, then departments are refilled
        /// and the grid is rebound. If the scheme query fails, the error is shown and the handler
        /// returns before any of the later steps.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            if (!FillDDLLeaveScheme())
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                return;
            }
            DataTable dt = GetLeaveCodeDataTable();
            FillDDLLeaveCode(dt);
            FillDDLDept((LoginToken)Session["LoginToken"]);
            BindData();
            CloseDB();
        }
        /// <summary>
        /// A new scheme changes the available leave codes, so those are refilled before rebinding.
        /// </summary>
        protected void ddlLvSchm_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            DataTable dt = GetLeaveCodeDataTable();
            FillDDLLeaveCode(dt);
            BindData();
            CloseDB();
        }
        protected void ddlApplyToType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }
        protected void ddlOrderBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData(); 
            CloseDB();
        }

        private void FillDDLLeaveCode(DataTable dtLeaveCode)
        {
            // Saves the current choice so it can be reselected after the list is rebuilt.
            string sSelValue = ddlLeaveCode.SelectedValue;
            ddlLeaveCode.Items.Clear();
            // The blank first item allows "no leave code" to be selected.
            ddlLeaveCode.Items.Add("");
            foreach (DataRow dr in dtLeaveCode.Rows)
            {
                // Rows whose column 2 is "1" are left out. Column 0 becomes the item value and
                // column 1 its text.
                if (dr[2].ToString().Trim() != "1")
                {
                    ListItem li = new ListItem();
                    li.Value = dr[0].ToString().Trim();
                    li.Text = dr[1].ToString().Trim();
                    ddlLeaveCode.Items.Add(li);
                }
            }
            // If the previous code is no longer listed, the selection falls back to the blank
            // item.
            if (ddlLeaveCode.Items.FindByValue(sSelValue) != null)
                ddlLeaveCode.SelectedValue = sSelValue;
            else
                ddlLeaveCode.SelectedValue = "";
        }

        private bool FillDDLLeaveScheme()
        {
            // A hidden dropdown is left untouched. A visible but disabled one is cleared and left
            // empty, so its previous value cannot be reselected.
            if (ddlLvSchm.Visible)
            {
                string sSelValue = ddlLvSchm.SelectedValue;
                ddlLvSchm.Items.Clear();
                if (ddlLvSchm.Enabled)
                {
                    ddlLvSchm.Items.Add(new ListItem("- ALL -", ""));
                    DataTable dt = new DataTable();
                    // With no company selected, only schemes that have no company code are listed.
                    // Otherwise only the selected company's schemes are listed.
                    string sCondition = "(COMPANY_CODE IS NULL OR COMPANY_CODE='')";
                    if (ddlCompany.SelectedValue != "")
                    {
                        sCondition = "COMPANY_CODE = '" + ddlCompany.SelectedValue.Replace("'", "''") + "'";
                    }

                    string sqlStmt = "select [CODE], [DESC] from CODE where CATEGORY = '" + eLeaveUtil.GetTokenValue("EntpGrp2Key") + "' AND " + sCondition + " order by [DESC]";

                    bool retValue = DbConn.FillTable(sqlStmt, false, ref dt);
                    // Returns false without closing the connection, so the caller can show
                    // DbConn.ErrMsg.
                    if (!retValue) return false;

                    foreach (DataRow dr in dt.Rows)
                    {
                        ListItem li = new ListItem();
                        li.Value = dr["CODE"].ToString().Trim();
                        li.Text = dr["DESC"].ToString().Trim();
                        ddlLvSchm.Items.Add(li);
                    }
                    dt.Dispose();
                }
                // Restores the earlier scheme only if it is still in the rebuilt list. Otherwise
                // the dropdown keeps its default first item.
                if (ddlLvSchm.Items.FindByValue(sSelValue) != null)
                    ddlLvSchm.SelectedValue = sSelValue;
            }
            return true;
        }

        #endregion

        #region Saving After Edit

        /// <summary>
        /// To save an audit trail entry for an updated employee
        /// </summary>
        /// <returns></returns>
        public bool SaveAudit(ref DbConnect dbConn, Lorrerex.eSolution.Class.EmpItem itmEmp, DataRow drOldTimeSheet) // Save Audit Trail in Database
        {
            // Passes the work to EmpAdapter as an Update audit entry that records the old row and
            // the new employee item. On failure the connection's message is copied into the page's
            // ErrMsg.
            bool retValue = true;

            EmpAdapter adpEmp = new EmpAdapter();
            retValue = adpEmp.SaveAudit(ref dbConn, AuditAction.Update, "Update Employee", drOldTimeSheet, itmEmp);
            if (!retValue) ErrMsg = dbConn.ErrMsg;
            return retValue;
        }

        #endregion

        private void RegisterFreezeCols()
        {
            // Counts the visible columns from index 0 through _iEmp_Name inclusive, so everything
            // up to the employee name stays frozen. For example, if column 0 is hidden and columns
            // 1 and 2 are visible with _iEmp_Name at 2, two columns are frozen. Any exception,
            // such as an index beyond Columns, falls back to 2.
            int iFreezeFromCols = 0;
            try
            {
                for (int i = 0; i <= _iEmp_Name; i++)
                {
                    if (DataGrid1.Columns[i].Visible)
                    {
                        iFreezeFromCols++;
                    }
                }
            }
            catch { iFreezeFromCols = 2; }

            StringBuilder str = new StringBuilder();
            str.Append(" <script type='text/javascript'> \n ");
            str.Append(" $(document).ready(function () { \n ");
            str.Append("     try { \n ");
            // Checked checkboxes are marked with a tempvalue attribute before the tinytbl call and
            // rechecked after it. This keeps their checked state across that call.
            str.Append("         $('input:checkbox[checked=\"checked\"]').attr('tempvalue', 'checked'); \n ");
            str.Append("         $('#" + DataGrid1.ClientID + "').tinytbl({ \n ");
            str.Append("             direction: 'ltr', \n ");
            str.Append("             thead: true, \n ");
            str.Append("             tfoot: false, \n ");
            str.Append("             cols: " + iFreezeFromCols + ", \n ");
            // The grid is sized to the browser window width minus 15 pixels and a fixed height of
            // 370 pixels.
            str.Append("             width: $(window).width() - 15 , \n ");
            str.Append("             height: 370, \n ");
            str.Append("             renderer: true \n ");
            str.Append("         }); \n ");
            str.Append("         $('input:checkbox[tempvalue=\"checked\"]').attr('checked', 'checked'); \n ");
            str.Append("     } catch (ii) { \n ");
            str.Append("         alert(ii); \n ");
            str.Append("     } \n ");
            str.Append(" }); \n ");
            str.Append(" </script> \n ");

            // Uses the fixed key "FreezeCols", so the script is registered at most once per page
            // request.
            this.ClientScript.RegisterStartupScript(this.GetType(), "FreezeCols", str.ToString());
        }

        public string EmpNameOrAlias(object obj)
        {
            // Gets the name by looking up the emp_name column index in the bound row. The name is
            // replaced by EMP_ALIAS only under the eappraisal category, only when the EmpAliasUsed
            // token is "1", and only when the alias column exists and is not empty. Every other
            // category returns the name.
            DataRowView drv = (DataRowView)obj;
            string sEmpName = drv.Row.ItemArray.GetValue(drv.Row.Table.Columns.IndexOf("emp_name")).ToString();
            switch (sCategory.ToLower())
            {
                case "eappraisal":
                    #region access e admin
                    if (obj != null)
                    {
                        if (eAppraisalUtil.GetTokenValue("EmpAliasUsed") == "1")
                        {
                            if (drv.Row.Table.Columns.Contains("EMP_ALIAS"))
                            {
                                int iColIndex2 = drv.Row.Table.Columns.IndexOf("EMP_ALIAS");
                                string sTmpAlias = drv.Row.ItemArray.GetValue(iColIndex2).ToString();
                                if (!string.IsNullOrEmpty(sTmpAlias))
                                {
                                    sEmpName = sTmpAlias;
                                }
                            }
                        }
                    }
                    #endregion
                    break;
            }
            return sEmpName;
        }
        /// <summary>
        /// Returns true only when the bound row has an E_APPR column whose trimmed, lower-cased
        /// value is "admin". For example, " Admin " returns true, while "hr" or a missing column
        /// returns false.
        /// </summary>
        public bool IsAdmin(object obj)
        {
            bool bTmp = false;
            if (obj != null)
            {
                DataRowView drv = (System.Data.DataRowView)obj;
                if (drv.Row.Table.Columns.Contains("E_APPR"))
                {
                    int iColIndex = drv.Row.Table.Columns.IndexOf("E_APPR");
                    String sTmpEApprVal = drv.Row.ItemArray.GetValue(iColIndex).ToString();

                    bTmp = sTmpEApprVal.Trim().ToLower().Equals("admin") ? true : false;
                }
            }
            return bTmp;
        }

        /// <summary>
        /// Depends only on whether the E_APPR column exists, not on its value, so any row from a
        /// table that has that column returns true.
        /// </summary>
        public bool IsAdminVisible(object obj)
        {
            bool bTmp = false;
            if (obj != null)
            {
                DataRowView drv = (System.Data.DataRowView)obj;
                if (drv.Row.Table.Columns.Contains("E_APPR"))
                {
                    bTmp = true;
                }
            }
            return bTmp;
        }
    }
}
