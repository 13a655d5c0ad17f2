/*
 * Handles the postback events of the leave view page. The Authorise and Unauthorise buttons and
 * the two single-record buttons pass a status letter to shared update helpers. Each filter
 * drop-down sends the grid back to its first page and rebinds it between OpenDB and CloseDB.
 * Changing the view-by choice also rebuilds the employee list for the login user's division,
 * department or supervisor chain, and changing the employee refreshes the leave code list.
 * CalculateEntitlement rewrites twelve monthly year-to-date taken figures, and balances when
 * allowed, in EMP_LVTX for one employee, code and year, then carries them to the claimed code and
 * that code's own claimed code.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// Summary description for Leave_View.
    /// This form facility provide the relationship between Employee detail and their corresponding annual leave record. 
    /// </summary>
    public partial class LeaveView : ELeaveBasePage
    {
        #region "Control events"

        protected void btnAuthorise_Click(object sender, System.EventArgs e)
        {
            // Authorise passes status A with the button's id to the multi-record helper;
            // Unauthorise below passes U the same way.
            UpdateStatusOnRecords("A", "btnAuthorise");
        }

        protected void btnUnAuthorise_Click(object sender, System.EventArgs e)
        {
            UpdateStatusOnRecords("U", "btnUnAuthorise");
        }

        protected void btnApprove2_Click(object sender, System.EventArgs e)
        {
            // Approve (Y) and Reject (N) act on the single record. The startup script then calls
            // ReloadOpener in the browser so the window that opened this page shows the new
            // status; both buttons register under the same key "MyScript".
            UpdateStatusOnSingleRecord("Y");
            this.Page.RegisterStartupScript("MyScript", "<script language=javascript>ReloadOpener()</script>");
        }

        protected void btnReject2_Click(object sender, System.EventArgs e)
        {
            UpdateStatusOnSingleRecord("N");
            this.Page.RegisterStartupScript("MyScript", "<script language=javascript>ReloadOpener()</script>");
        }

        //
        //ddlLeaveCode_SelectedIndexChanged -- To select the particular leave code from the drop down list
        //
        protected void ddlLeaveCode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Each filter change sends a paged grid back to page 1 before rebinding, so the grid
            // does not stay on a page index taken from the earlier, differently filtered result.
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;
            // BindData runs between OpenDB and CloseDB, the same order every filter handler here
            // uses.
            OpenDB();
            BindData();
            CloseDB();
        }

        //
        //ddlSortBy_SelectedIndexChanged -- To select the particular sorting order from the drop down list
        //
        protected void ddlSortBy_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;
            OpenDB();
            BindData();
            CloseDB();
        }

        //
        //ddlStatus_SelectedIndexChanged -- To select the particular leave status from the drop down list
        //
        protected void ddlStatus_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;
            OpenDB();
            BindData();
            CloseDB();

        }

        //
        //ddlSort_SelectedIndexChanged -- To select the particular leave type from the drop down list
        //
        protected void ddlSort_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;
            OpenDB();
            BindData();
            CloseDB();
        }

        //
        //ddlViewBy_SelectedIndexChanged -- To select the particular way of viewing employee from the drop down list
        //
        protected void ddlViewBy_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;
            OpenDB();
            string sQuery = "";
            // Value 0 lists employees in the login user's division and 1 those in the login user's
            // department. Value 2 lists employees whose first SUPERVISOR_CODE is the login user,
            // the login user's own first supervisor, and the login user. All three apply the
            // adapter's default termination filter and sort by ELeaveSession.LvSortEmpNo; any
            // other value leaves sQuery empty.
            if (ddlViewBy.SelectedValue.Trim() == "0")
                sQuery = "select EMP_NO,EMP_NAME,EMP_ALIAS,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5,STIN,STIN2,STIN3,STIN4,STIN5 from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " and DIVISION_CODE='" + SqlText(LoginSession.EmpDivision) + "' order by " + ELeaveSession.LvSortEmpNo;
            else if (ddlViewBy.SelectedValue.Trim() == "1")
                sQuery = "select EMP_NO,EMP_NAME,EMP_ALIAS,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5,STIN,STIN2,STIN3,STIN4,STIN5 from EMPLOYEE where " + adpLeave.GetTerminationQuery("default") + " and DEPARTMENT_CODE='" + SqlText(LoginSession.EmpDepartment) + "' order by " + ELeaveSession.LvSortEmpNo;
            else if (ddlViewBy.SelectedValue.Trim() == "2")
                sQuery = "select EMP_NO,EMP_NAME,EMP_ALIAS,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,SUPERVISOR_CODE5,STIN,STIN2,STIN3,STIN4,STIN5 from EMPLOYEE emp1 where " + adpLeave.GetTerminationQuery("default") + " and (SUPERVISOR_CODE='" + SqlText(LoginSession.EmpNo) + "' or EMP_No in ( select SUPERVISOR_CODE from employee emp2 where emp2.EMP_NO='" + SqlText(LoginSession.EmpNo) + "' ) or EMP_No='" + SqlText(LoginSession.EmpNo) + "' )  order by " + ELeaveSession.LvSortEmpNo;

            // The list is cleared before the query runs, so if the query fails the employee list
            // stays empty rather than keeping the old entries.
            ddlEmployee.Items.Clear();
            // OpenTable reports success as a bool and puts its rows in DbConn.dbDataSet under the
            // given name, which is why the table is read back by "dtEmployee".
            bool blnFill = DbConn.OpenTable(sQuery, "dtEmployee");
            DataTable tblLeave = DbConn.dbDataSet.Tables["dtEmployee"];
            if (! blnFill)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // Each row is added through adpLeave.FillDDLEmployee using the trimmed number, alias
            // and name. The first failed add stops the loop, closes the connection and skips
            // BindData, so the list keeps only the rows already added.
            foreach (DataRow rLeave in tblLeave.Rows)
            {
                if (!adpLeave.FillDDLEmployee(rLeave["EMP_NO"].ToString().Trim(), rLeave["EMP_ALIAS"].ToString().Trim(), rLeave["EMP_NAME"].ToString().Trim(), ref ddlEmployee))
                {
                    MsgBox.MsgPrompt(this, "Error : LeaveAdapter >> FillDDLEmployee");
                    CloseDB();
                    return;
                }
            }

            // In the supervisor view the login user is preselected, since that query's last clause
            // asks for the login user's own row.
            if (ddlViewBy.SelectedValue.Trim() == "2")
                ddlEmployee.SelectedValue = LoginSession.EmpNo;

            BindData();
            CloseDB();
        }

        //
        //ddlEmployee_SelectedIndexChanged -- To select the particular employee from the drop down list
        //
        protected void ddlEmployee_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;
            OpenDB();

            // The current code is saved before FillDDLLeaveCode rebuilds the list for the newly
            // selected employee, so the same code can be restored when it is still offered.
            string currLeaveCode = ddlLeaveCode.SelectedValue;

            FillDDLLeaveCode(Selected_Emp);

            try
            {
                // Setting SelectedValue to a value not in the rebuilt list throws. The catch then
                // selects the first entry, for example when the saved code "ANNU" is not offered
                // for the new employee.
                ddlLeaveCode.SelectedValue = currLeaveCode;
            }
            catch
            {
                ddlLeaveCode.SelectedIndex = 0;
            }

            BindData();
            CloseDB();
        }

        protected void ddlIndirect_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The selected index is stored as text in the session, and the page redirects to its
            // own script path so it reloads using the new IndirectView. Passing false lets the
            // current request finish instead of ending it at the redirect.
            LoginSession.IndirectView = ddlIndirect.SelectedIndex.ToString();
            Response.Redirect(Request.ServerVariables["script_name"].ToString(), false);
        }

        protected void ddlDept_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;
            OpenDB();
            BindData();
            CloseDB();
        }

        private void CalculateEntitlement(string sLeaveCode, string sEmpNo, string sYear)
        {
            // Stays the current time if the employee row is missing or has no valid hire or change
            // date. The later LEAV_TRX filters then count only transactions dated today or later.
            DateTime dtHiredDate = DateTime.Now;
            // Get employee hire date
            DataTable dtEmployee = new DataTable();
            if (! adpLeave.OpenTableEmployee(ref DbConn, sEmpNo, "", ref dtEmployee, EmployeeColumnSelection.ALL)) 
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                if (dtEmployee.Rows.Count > 0)
                {
                    if (Lorrerex.DataUtil.Misc.IsDateTime(dtEmployee.Rows[0]["HIRED_DATE"]))
                        dtHiredDate = dtEmployee.Rows[0]["HIRED_DATE"].ToDateTime();
                    // The change date replaces the hire date only when CHANGE_DATE is a valid date
                    // and one of these holds: the code is ANNU and UseEffAnnu is not "2";
                    // UseEffAnnu is "1" or "3"; or UseEffAnnu is "2" and OLD_LVSCHEME is empty.
                    // For example, with UseEffAnnu "2" and OLD_LVSCHEME set, the hire date is
                    // kept.
                    if (((sLeaveCode == "ANNU" && ELeaveSession.UseEffAnnu != "2") ||
                        ELeaveSession.UseEffAnnu == "1" ||
                        (ELeaveSession.UseEffAnnu == "2" && string.IsNullOrEmpty(dtEmployee.Rows[0]["OLD_LVSCHEME"].ToStringTrim())) ||
                        ELeaveSession.UseEffAnnu == "3") &&
                        Lorrerex.DataUtil.Misc.IsDateTime(dtEmployee.Rows[0]["CHANGE_DATE"]))
                        dtHiredDate = Convert.ToDateTime(dtEmployee.Rows[0]["CHANGE_DATE"].ToStringTrim());
                }
            }
            dtEmployee.Clear();
            dtEmployee.Dispose();

            // Check if this leave code has entitlement calculate at code
            bool bExists = false;
            DataTable dtTemp = new DataTable();
            // If any code in the employee's company and scheme has N1CLAIM equal to the requested
            // code, the first such row's CODE becomes sLeaveCode for the rest of the method. For
            // example, a request for A proceeds with B when B has N1CLAIM A.
            if (!adpLeave.GetDTCode2(ref DbConn, ref dtTemp, lblEntpCategory2.Text, lblEntpCategory1.Text, "", " AND N1CLAIM = '" + SqlText(sLeaveCode) + "' ", ref bExists))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                if (dtTemp.Rows.Count > 0)
                {
                    DataRow dr = dtTemp.Rows[0];
                    sLeaveCode = dr["CODE"].ToString().Trim();
                }
            }

            // sCalLeave will hold the N1CLAIM of sLeaveCode, the code it claims against, and
            // sReplaceLeave the code that sCalLeave in turn claims against. sCalUnit is the SUM
            // expression used in every LEAV_TRX query: HOUR+DAY by default, DAY for METHOD W or C,
            // and HOUR for METHOD H.
            string sCalLeave = "";
            string sReplaceLeave = "";
            string sCalUnit = "sum(HOUR+DAY)";

            bExists = false;
            dtTemp = new DataTable();
            int iCount = 0;

            objLeaveClass.Company = lblEntpCategory1.Text;
            objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
            objLeaveClass.LeaveCode = sLeaveCode;
            objLeaveClass.Field = " METHOD,N1CLAIM ";

            if (!adpLeave.GetDRCode(ref DbConn, ref dtTemp, objLeaveClass, ref iCount))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                if (dtTemp.Rows.Count > 0)
                {
                    DataRow dr = dtTemp.Rows[0];
                    sCalLeave = dr["N1CLAIM"].ToString().Trim();
                    if (dr["METHOD"].ToString().Trim() == "W" || dr["METHOD"].ToString().Trim() == "C")
                        sCalUnit = "sum(DAY)";
                    else if (dr["METHOD"].ToString().Trim() == "H")
                        sCalUnit = "sum(HOUR)";
                }
            }

            // bBFReturn decides whether sLeaveCode's TXBALANCE is rewritten. It turns false only
            // when an EMPENT row exists with FULL and AVAIL both zero and BF also zero; with no
            // row it stays true.
            bool bBFReturn = true;

            string sSQL = "select [FULL],AVAIL,BF from EMPENT where FIN_PERIOD = '" + SqlText(sYear) + "' and LEAVE_CODE = '" + SqlText(sLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
            bool blnFill = DbConn.OpenTable(sSQL, "dtEmpEnt");
            DataTable tblEmpEnt = DbConn.dbDataSet.Tables["dtEmpEnt"];
            if (! blnFill)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                if (tblEmpEnt.Rows.Count > 0)
                {
                    DataRow rEmpEnt = tblEmpEnt.Rows[0];
                    // A value counts as zero only when its trimmed text is empty or exactly "0".
                    if ((rEmpEnt["FULL"].ToString().Trim() == "" || rEmpEnt["FULL"].ToString().Trim() == "0") &&
                        (rEmpEnt["AVAIL"].ToString().Trim() == "" || rEmpEnt["AVAIL"].ToString().Trim() == "0"))
                        bBFReturn = false;

                    // A nonzero brought-forward amount keeps the balance update even when FULL and
                    // AVAIL are both zero.
                    if (!(rEmpEnt["BF"].ToString().Trim() == "" || rEmpEnt["BF"].ToString().Trim() == "0"))
                        bBFReturn = true;
                }
            }

            // bEntitle applies the FULL/AVAIL zero test to the claimed code's own EMPENT row and
            // decides whether that code's balance is rewritten in the monthly loop.
            bool bEntitle = true;

            if (sCalLeave != "")
            {
                sSQL = "select [FULL],AVAIL from EMPENT where FIN_PERIOD = '" + SqlText(sYear) + "' and LEAVE_CODE = '" + SqlText(sCalLeave) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
                // The shared dtEmpEnt table is emptied before it is refilled with the claimed
                // code's entitlement row.
                tblEmpEnt.Clear();
                blnFill = DbConn.OpenTable(sSQL, "dtEmpEnt");
                tblEmpEnt = DbConn.dbDataSet.Tables["dtEmpEnt"];
                if (! blnFill)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    if (tblEmpEnt.Rows.Count > 0)
                    {
                        DataRow rEmpEnt = tblEmpEnt.Rows[0];
                        if ((rEmpEnt["FULL"].ToString().Trim() == "" || rEmpEnt["FULL"].ToString().Trim() == "0") &&
                            (rEmpEnt["AVAIL"].ToString().Trim() == "" || rEmpEnt["AVAIL"].ToString().Trim() == "0"))
                            bEntitle = false;
                    }
                }
            }

            // bReEntitle applies the same test to sReplaceLeave. sReplaceLeave is blanked when it
            // points back to sLeaveCode, so for a pair A claims B and B claims A, A is not updated
            // a second time as the third level.
            bool bReEntitle = true;

            if (sCalLeave != "")
            {
                bExists = false;
                dtTemp = new DataTable();
                iCount = 0;
                sReplaceLeave = "";

                objLeaveClass.Company = lblEntpCategory1.Text;
                objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
                objLeaveClass.LeaveCode = sCalLeave;
                objLeaveClass.Field = " METHOD,N1CLAIM ";

                if (!adpLeave.GetDRCode(ref DbConn, ref dtTemp, objLeaveClass, ref iCount))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    if (dtTemp.Rows.Count > 0)
                    {
                        DataRow dr = dtTemp.Rows[0];
                        sReplaceLeave = dr["N1CLAIM"].ToString().Trim();
                        if (sReplaceLeave == sLeaveCode)
                            sReplaceLeave = "";
                    }
                }

                if (sReplaceLeave != "")
                {
                    sSQL = "select [FULL],AVAIL from EMPENT where FIN_PERIOD = '" + SqlText(sYear) + "' and LEAVE_CODE = '" + SqlText(sReplaceLeave) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
                    tblEmpEnt.Clear();
                    blnFill = DbConn.OpenTable(sSQL, "dtEmpEnt");
                    tblEmpEnt = DbConn.dbDataSet.Tables["dtEmpEnt"];
                    if (! blnFill)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (tblEmpEnt.Rows.Count > 0)
                        {
                            DataRow rEmpEnt = tblEmpEnt.Rows[0];
                            if ((rEmpEnt["FULL"].ToString().Trim() == "" || rEmpEnt["FULL"].ToString().Trim() == "0") &&
                                (rEmpEnt["AVAIL"].ToString().Trim() == "" || rEmpEnt["AVAIL"].ToString().Trim() == "0"))
                                bReEntitle = false;
                        }
                    }
                }
            }

            bExists = false;
            dtTemp = new DataTable();

            string sLeaveCodeCalc = "";
            // Builds a quoted, comma-separated IN list of every code claiming against sLeaveCode,
            // for example 'B','C'. Their units are added to sLeaveCode's taken figure each month.
            if (!adpLeave.GetDTCode2(ref DbConn, ref dtTemp, lblEntpCategory2.Text, lblEntpCategory1.Text, "", " AND N1CLAIM = '" + SqlText(sLeaveCode) + "' ", ref bExists))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                foreach (DataRow dr in dtTemp.Rows)
                {
                    if (sLeaveCodeCalc == "")
                        sLeaveCodeCalc = "'" + SqlText(dr["CODE"].ToString().Trim()) + "'";
                    else
                        sLeaveCodeCalc = sLeaveCodeCalc + ",'" + SqlText(dr["CODE"].ToString().Trim()) + "'";
                }
            }
            dtTemp.Clear();
            dtTemp.Dispose();

            // Update leave entitlement & leave balance
            for (int i = 1; i <= 12; i++)
            {
                // For month i every sum covers months 1 to i, so each EMP_LVTX month row holds a
                // year-to-date figure. For example, 2 days taken in January and 1 in March give 2
                // for months 1 and 2, and 3 for months 3 to 12.
                double dblMonthUnit = 0;
                double dblResume = 0;
                sSQL = "select " + sCalUnit + " as UNITS from LEAV_TRX where APPROVED = 'Y' and YEAR = '" + SqlText(sYear) + "' and MONTH >= 1 and MONTH <=" + i + " and LEAVE_CODE = '" + SqlText(sLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "' and [DATE] >='" + dtHiredDate.ToString("yyyy-MM-dd") + "' ";
                // The table exists only after the first fill, so it is cleared only when present.
                if (DbConn.dbDataSet.Tables["dtLeavTrx"] != null)
                    DbConn.dbDataSet.Tables["dtLeavTrx"].Clear();
                blnFill = DbConn.OpenTable(sSQL, "dtLeavTrx");
                DataTable tblTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];

                if (!blnFill)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                else
                {
                    if (tblTrx.Rows.Count > 0)
                    {
                        DataRow rData = tblTrx.Rows[0];
                        // SUM over no matching rows returns NULL, which leaves the units at 0.
                        if (rData["UNITS"] != System.DBNull.Value)
                            dblMonthUnit = Convert.ToDouble(rData["UNITS"]);
                        // dblMonthUnit keeps sLeaveCode's own units for the claimed-code total.
                        // dblResume starts from the same value and gains the claiming codes' units
                        // below.
                        dblResume = dblMonthUnit;
                    }
                }

                if (sLeaveCodeCalc != "")
                {
                    double dblMonthUnit2 = 0;
                    sSQL = "select " + sCalUnit + " as UNITS from LEAV_TRX where APPROVED = 'Y' and YEAR = '" + SqlText(sYear) + "' and MONTH >= 1 and MONTH <=" + i + " and LEAVE_CODE in (" + sLeaveCodeCalc + ") and EMPCODE = '" + SqlText(sEmpNo) + "' and [DATE] >='" + dtHiredDate.ToString("yyyy-MM-dd") + "' ";
                    tblTrx.Clear();
                    blnFill = DbConn.OpenTable(sSQL, "dtLeavTrx");
                    tblTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                    if (!blnFill)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (tblTrx.Rows.Count > 0)
                        {
                            DataRow rData = tblTrx.Rows[0];
                            if (rData["UNITS"] != System.DBNull.Value)
                                dblMonthUnit2 = Convert.ToDouble(rData["UNITS"]);
                        }
                        dblResume += dblMonthUnit2;
                    }
                }

                string sCurMonth = i.ToString();
                // The EMP_LVTX month is matched as two-digit text, for example '03', while
                // LEAV_TRX months are compared as numbers.
                if (i < 10) sCurMonth = "0" + sCurMonth;

                // The balance is worked out in SQL as (TXENTITLE×1000 − taken×1000)/1000. For
                // example, an entitlement of 14 and 3.5 taken gives (14000 − 3500)/1000 = 10.5.
                // Without bBFReturn only TXTAKE is written.
                if (bBFReturn)
                    sSQL = "update EMP_LVTX set TXBALANCE = ((TXENTITLE*1000) - " + dblResume * 1000 + ")/1000,TXTAKE = " + dblResume + " where YEAR = '" + SqlText(sYear) + "' and MONTH = '" + sCurMonth + "' and LEAVE_CODE = '" + SqlText(sLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
                else
                    sSQL = "update EMP_LVTX set TXTAKE = " + dblResume + " where YEAR = '" + SqlText(sYear) + "' and MONTH = '" + sCurMonth + "' and LEAVE_CODE = '" + SqlText(sLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";

                blnFill = DbConn.ExecuteNonQuery(sSQL, false);

                if (!blnFill)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // When sLeaveCode claims against another code, that code's month row is recomputed
                // in the same iteration from its own units, sLeaveCode's units and those of its
                // other claiming codes.
                if (sCalLeave != "")
                {
                    double dblCalculated = 0;
                    sSQL = "select " + sCalUnit + " as UNITS from LEAV_TRX where APPROVED = 'Y' and YEAR = '" + SqlText(sYear) + "' and MONTH >= 1 and MONTH <=" + i + " and LEAVE_CODE = '" + SqlText(sCalLeave) + "' and EMPCODE = '" + SqlText(sEmpNo) + "' and [DATE] >='" + dtHiredDate.ToString("yyyy-MM-dd") + "' ";
                    tblTrx.Clear();
                    blnFill = DbConn.OpenTable(sSQL, "dtLeavTrx");
                    tblTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                    if (!blnFill)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    else
                    {
                        if (tblTrx.Rows.Count > 0)
                        {
                            DataRow rData = tblTrx.Rows[0];
                            if (rData["UNITS"] != System.DBNull.Value)
                                dblCalculated = Convert.ToDouble(rData["UNITS"]);
                        }
                        // The claimed code's taken figure starts with its own transactions plus
                        // sLeaveCode's own units. It then adds those of the other codes claiming
                        // against it; the query below excludes sLeaveCode so its units are not counted
                        // twice.
                        dblCalculated += dblMonthUnit;

                        string sCalcCode = "";
                        bExists = false;
                        dtTemp = new DataTable();
                        // Lists the other codes with N1CLAIM equal to sCalLeave as a quoted IN
                        // list, so their approved units can be summed in one query.
                        if (!adpLeave.GetDTCode2(ref DbConn, ref dtTemp, lblEntpCategory2.Text, lblEntpCategory1.Text, "", " AND N1CLAIM = '" + SqlText(sCalLeave) + "' and CODE <> '" + SqlText(sLeaveCode) + "' ", ref bExists))
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        else
                        {
                            foreach (DataRow dr in dtTemp.Rows)
                            {
                                if (sCalcCode == "")
                                    sCalcCode = "'" + SqlText(dr["CODE"].ToString().Trim()) + "'";
                                else
                                    sCalcCode = sCalcCode + ",'" + SqlText(dr["CODE"].ToString().Trim()) + "'";
                            }
                        }

                        if (sCalcCode != "")
                        {
                            double dblCalculate = 0;
                            sSQL = "select " + sCalUnit + " as UNITS from LEAV_TRX where APPROVED = 'Y' and YEAR = '" + SqlText(sYear) + "' and MONTH >= 1 and MONTH <=" + i + " and LEAVE_CODE in (" + sCalcCode + ") and EMPCODE = '" + SqlText(sEmpNo) + "' and [DATE] >='" + dtHiredDate.ToString("yyyy-MM-dd") + "' ";
                            tblTrx.Clear();
                            blnFill = DbConn.OpenTable(sSQL, "dtLeavTrx");
                            tblTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                            if (!blnFill)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }
                            else
                            {
                                if (tblTrx.Rows.Count > 0)
                                {
                                    DataRow rData = tblTrx.Rows[0];
                                    if (rData["UNITS"] != System.DBNull.Value)
                                        dblCalculate = Convert.ToDouble(rData["UNITS"]);
                                }
                                dblCalculated += dblCalculate;
                            }
                        }

                        // bEntitle chooses between rewriting balance and taken, or taken only, for
                        // the claimed code, using the same ×1000 balance formula.
                        if (bEntitle)
                            sSQL = "update EMP_LVTX set TXBALANCE = ((TXENTITLE*1000) - " + dblCalculated * 1000 + ")/1000 ,TXTAKE = " + dblCalculated + " where YEAR = '" + SqlText(sYear) + "' and MONTH = '" + sCurMonth + "' and LEAVE_CODE = '" + SqlText(sCalLeave) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
                        else
                            sSQL = "update EMP_LVTX set TXTAKE = " + dblCalculated + " where YEAR = '" + SqlText(sYear) + "' and MONTH = '" + sCurMonth + "' and LEAVE_CODE = '" + SqlText(sCalLeave) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";

                        blnFill = DbConn.ExecuteNonQuery(sSQL, false);

                        if (!blnFill)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        // Third level: the code that sCalLeave claims against gets its own units
                        // plus the claimed code's full total. For example, a claimed-code total of
                        // 5 and 2 of its own units give 7.
                        if (sReplaceLeave != "")
                        {
                            double dblReCalculated = 0;
                            sSQL = "select " + sCalUnit + " as UNITS from LEAV_TRX where APPROVED = 'Y' and YEAR = '" + SqlText(sYear) + "' and MONTH >= 1 and MONTH <=" + i + " and LEAVE_CODE = '" + SqlText(sReplaceLeave) + "' and EMPCODE = '" + SqlText(sEmpNo) + "' and [DATE] >='" + dtHiredDate.ToString("yyyy-MM-dd") + "' ";
                            tblTrx.Clear();
                            blnFill = DbConn.OpenTable(sSQL, "dtLeavTrx");
                            tblTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                            if (!blnFill)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }
                            else
                            {
                                if (tblTrx.Rows.Count > 0)
                                {
                                    DataRow rData = tblTrx.Rows[0];
                                    if (rData["UNITS"] != System.DBNull.Value)
                                        dblReCalculated = Convert.ToDouble(rData["UNITS"]);
                                }
                                dblReCalculated += dblCalculated;

                                // bReEntitle decides whether the third-level balance is rewritten
                                // along with TXTAKE.
                                if (bReEntitle)
                                    sSQL = "update EMP_LVTX set TXBALANCE = ((TXENTITLE*1000) - " + dblReCalculated * 1000 + ")/1000,TXTAKE = " + dblReCalculated + " where YEAR = '" + SqlText(sYear) + "' and MONTH = '" + sCurMonth + "' and LEAVE_CODE = '" + SqlText(sReplaceLeave) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
                                else
                                    sSQL = "update EMP_LVTX set TXTAKE = " + dblReCalculated + " where YEAR = '" + SqlText(sYear) + "' and MONTH = '" + sCurMonth + "' and LEAVE_CODE = '" + SqlText(sReplaceLeave) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";

                                blnFill = DbConn.ExecuteNonQuery(sSQL, false);

                                if (!blnFill)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    CloseDB();
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        //
        //SqlText -- Escapes a value for use inside a quoted SQL string literal
        //
    }
}
