/*
 * Loads one leave application into the edit page and works out the figures shown beside it. It
 * reads the application header, the employee record and the leave-code settings. From those it
 * derives entitlement, brought-forward, taken and balance values for the period the leave falls
 * in. Last, it binds the day-by-day LEAV_TRX rows to DataGrid1 and selects each row's dropdown
 * values. All queries share the connection opened by OpenDB and land in named tables of
 * DbConn.dbDataSet. Later sections read what earlier ones wrote into labels and text boxes, so
 * their order matters. ELeaveSession and LoginSession flags switch the optional adjustments on.
 */
using System;
using System.Data;
using System.Web;
using System.Net.Mail;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;

    public partial class LeaveEditDetails : ELeaveBasePage
    {
        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling every single quote, so
        /// "a'b" becomes "a''b". A null value becomes an empty string rather than throwing.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Fills every control from the database for the leave whose id is in lblID. Any failed
        /// query either shows DbConn.ErrMsg or adpLeave.ErrMsg in a prompt, or stores the adapter
        /// error in ErrMsg. In every failure case it then calls CloseDB and stops, leaving later
        /// controls with whatever values they already held.
        /// </summary>
        private void BindData()
        {
            // The id doubles as EMPLEAVE.AUTOINC here and as LEAV_TRX.ID for the grid query at the
            // end.
            long lID;
            // A non-numeric id returns before OpenDB, so no connection needs closing and nothing
            // is bound.
            if (!long.TryParse(lblID.Text.Trim(), out lID))
                return;

            // Every return from here on calls CloseDB first, and the method ends with CloseDB, so
            // the connection is released on all paths.
            OpenDB();

            string sql = "select EMPCODE,APRROVED,LEAVE_CODE,START_DATE,END_DATE, " +
                    "SUPERVISOR_CODE, SUPERVISOR_CODE2,MATE,SUP_MODIFIED_DATE,EMP_MODIFIED_DATE " +
                    "from EMPLEAVE " +
                    "where AUTOINC = " + lID.ToString();
            // OpenTable reports success as a bool and exposes its rows under the given table name.
            // The table is fetched before the check but only read after it.
            bool b = DbConn.OpenTable(sql, "dtEmpLeave");
            DataTable dtEmpLeave = DbConn.dbDataSet.Tables["dtEmpLeave"];
            if (!b)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // With no matching row, the employee and leave-code text boxes keep their prior
            // contents, and every later query runs with those values.
            if (dtEmpLeave.Rows.Count > 0)
            {
                DataRow dr = dtEmpLeave.Rows[0];
                txtEmpNo.Text = dr["EMPCODE"].ToString().Trim();
                txtLeaveCode.Text = dr["LEAVE_CODE"].ToString().Trim();
                txtStartDate.Text = DateUtil.GetDateStr(dr["START_DATE"].ToString().Trim());
                txtEndDate.Text = DateUtil.GetDateStr(dr["END_DATE"].ToString().Trim());
                lblSup1.Text = dr["SUPERVISOR_CODE"].ToString().Trim();
                lblSup2.Text = dr["SUPERVISOR_CODE2"].ToString().Trim();
                lblMate.Text = dr["MATE"].ToString().Trim();
                // Marks the leave as modifiable when any of four things holds: the employee or
                // supervisor modification date equals today as a dd/MM/yyyy string, the approval
                // status is anything but "F", or the query string carries modify=1. Because &&
                // binds tighter than ||, the two Request checks form one term. The date test is a
                // text comparison, so only identically formatted strings match.
                if (DateUtil.GetDateStr(dr["EMP_MODIFIED_DATE"].ToString().Trim()) == DateTime.Now.ToString("dd/MM/yyyy") ||
                    DateUtil.GetDateStr(dr["SUP_MODIFIED_DATE"].ToString().Trim()) == DateTime.Now.ToString("dd/MM/yyyy") ||
                    dr["APRROVED"].ToString().Trim() != "F" ||
                    !string.IsNullOrEmpty(Request["modify"]) && Request["modify"] == "1")
                    lblModify.Text = "1";
            }

            // sEntpSubSql is a page field and is built only while empty. It comes from
            // adpLeave.GetEntpQuery when the enterprise level is set and an employee is known.
            // Otherwise it becomes a fixed filter for rows with blank company and scheme.
            if (string.IsNullOrEmpty(sEntpSubSql))
            {
                if (ELeaveSession.SetEntpLvl != "")
                {
                    // GetEntpQuery reads the employee and leave code from the shared
                    // objLeaveClass, so these two properties are set before the call.
                    objLeaveClass.ddlEmployee = txtEmpNo.Text;
                    objLeaveClass.LeaveCode = txtLeaveCode.Text;
                    if (objLeaveClass.ddlEmployee != "")
                        if (!adpLeave.GetEntpQuery(ref DbConn, objLeaveClass, ref sEntpSubSql))
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseDB();
                            return;
                        }
                }
                else
                    sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
            }

            // EntpGrp1Field and EntpGrp2Field are spliced in as column names and read back under
            // the aliases ENTP1 and ENTP2. Those two values later become objLeaveClass.Company and
            // objLeaveClass.LeaveScheme.
            sql = "select SEX,MARITAL_STATUS,CONFIRM_ON_DATE,ENT_METHOD,HIRED_DATE,SUPERVISOR_CODE,NATIONAL_CODE," +
                    "CHILD_MAX_DAY,TERMINATION_DATE,EMP_NAME, " +
                    "LEAVE_SCHEME,CHANGE_DATE,OLD_LVSCHEME, " + ELeaveSession.EntpGrp1Field + " as ENTP1, " + ELeaveSession.EntpGrp2Field + " as ENTP2 " +
                    "from EMPLOYEE " +
                    "where EMP_NO = '" + SqlText(txtEmpNo.Text.Trim()) + "'";
            b = DbConn.OpenTable(sql, "dtEmployee");
            DataTable dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
            if (!b)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            // Each employee column is kept as trimmed text in a label. Later sections parse the
            // hire, termination, change and child-day values from those labels.
            if (dtEmployee.Rows.Count > 0)
            {
                DataRow dr = dtEmployee.Rows[0];
                lblHiredDate.Text = dr["HIRED_DATE"].ToString().Trim();
                lblChildMaxDay.Text = dr["CHILD_MAX_DAY"].ToString().Trim();
                lblTerminationDate.Text = dr["TERMINATION_DATE"].ToString().Trim();
                lblEmpName.Text = dr["EMP_NAME"].ToString().Trim();
                lblLeaveScheme.Text = dr["LEAVE_SCHEME"].ToString().Trim();
                lblEntpCategory1.Text = dr["ENTP1"].ToString().Trim();
                lblEntpCategory2.Text = dr["ENTP2"].ToString().Trim();
                lblConfirmationDate.Text = dr["CONFIRM_ON_DATE"].ToString().Trim();
                lblEntMethod.Text = dr["ENT_METHOD"].ToString().Trim();
                lblChangeDate.Text = dr["CHANGE_DATE"].ToString().Trim();
                lblOldScheme.Text = dr["OLD_LVSCHEME"].ToString().Trim();
            }

            // GetDRCode fills dtLvcode with the columns named in Field for the leave code,
            // filtered by the company and scheme taken from ENTP1 and ENTP2.
            DataTable dtLvcode = new DataTable();
            objLeaveClass.Company = lblEntpCategory1.Text;
            objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
            objLeaveClass.LeaveCode = txtLeaveCode.Text;
            // DESC is bracketed because it is a SQL keyword. Only part of this column list is
            // copied into controls below.
            objLeaveClass.Field = " [DESC],METHOD,REFFLAG,APY_MSG,FIL,CONFIRM_APPLY,FULL_HALF,CH,BLOCKLVL,BLOCKLVL_FIXED,AUTOAPPR," +
                                "CC_REQUIRED,HR_ALERT,ADV_ON,HIDE_AMPM,PERIOD_APPLY,NATIONALITY,CUSTOM_FLOW_TYPE,CDOON,URGENTDY,MAP_REL," +
                                "SUPPDOC,PAGE,PH,NO_ALERT,REASON_FLAG,DAY,CHILD_LEAVE,CHILD_SELECT,CHILD_YEAR,CHILD_MAX_NO,CHILD_MAX,CHILD_NATIONALITY," +
                                "CHILD_AGE_METH,CONSUME_ENT,HR_APPR,N3CLAIM,CONFIRM_DATE_APPLY,SELECTED,SUPPDOC2,MONTH_APPLICABLE,DECYTD,VAR_BUDGET,PERCENTS ";
            int countMax = 0;
            // Unlike the other failures, this one sets ErrMsg instead of showing a prompt, then
            // closes and returns.
            if (!adpLeave.GetDRCode(ref DbConn, ref dtLvcode, objLeaveClass, ref countMax))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            if (dtLvcode.Rows.Count > 0)
            {
                DataRow dr = dtLvcode.Rows[0];
                lblLeaveDesc.Text = dr["DESC"].ToString().Trim();
                lblMethod.Text = dr["METHOD"].ToString().Trim();
                lblAdvOn.Text = dr["ADV_ON"].ToString().Trim();
                lblPage.Text = dr["PAGE"].ToString().Trim();
                lblPH.Text = dr["PH"].ToString().Trim();
                lblVarBudget.Text = dr["VAR_BUDGET"].ToString().Trim();
                lblCDOOn.Text = dr["CDOON"].ToString().Trim();
                lblAutoApproved.Text = dr["AUTOAPPR"].ToString().Trim();
                // For the listed admin identities the auto-approve flag from the leave code is
                // overridden to "1". The same happens for an sa user only when the session also
                // allows sa auto-approval.
                if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin")
                    lblAutoApproved.Text = "1";
                else if (LoginSession.IsSA == "1" && ELeaveSession.SaAutoAppr == "1" && LoginSession.ELeaveAccess == "sa")
                    lblAutoApproved.Text = "1";
                lblChildNationality.Text = dr["CHILD_NATIONALITY"].ToString().Trim();
                lblChildYear.Text = dr["CHILD_YEAR"].ToString().Trim();
                lblChildMaxNo.Text = dr["CHILD_MAX_NO"].ToString().Trim();
                lblChildMax.Text = dr["CHILD_MAX"].ToString().Trim();
                lblChildLeave.Text = dr["CHILD_LEAVE"].ToString().Trim();
                lblHRAlert.Text = dr["HR_ALERT"].ToString().Trim();
                lblAdvEntLv.Text = dr["MONTH_APPLICABLE"].ToString().Trim();
                lblDecYtd.Text = dr["DECYTD"].ToString().Trim();
                lblMaxDayPerApp.Text = dr["PERCENTS"].ToString().Trim();
                // CHILDLVE, or the session's child-max-day leave code, is always treated as child
                // leave unless ChildLvCdSet is "1".
                if ((txtLeaveCode.Text == "CHILDLVE" || txtLeaveCode.Text == ELeaveSession.ChildMaxDayLv) && ELeaveSession.ChildLvCdSet != "1") lblChildLeave.Text = "1";

                // The child-year limit comes from the leave code's CHILD_YEAR. Failing that it
                // comes from the session, and failing that it is 7. Only in the fallback case is
                // the resolved value written back to lblChildYear, which the CHILDLVE birth-date
                // check further down reads.
                int iChiMax = 99;
                if (lblChildYear.Text != "")
                    iChiMax = Convert.ToInt16(lblChildYear.Text);
                else
                {
                    if (ELeaveSession.ChildYear != "")
                       iChiMax = Convert.ToInt16(ELeaveSession.ChildYear);
                    else
                       iChiMax = 7;
                    lblChildYear.Text = iChiMax.ToString();
                }
            }

            // A year-to-date allocation is looked up only for the ANNU code and only when the
            // employee has a leave scheme. For any other code the field is blanked, and an
            // unparseable hire date leaves it as it was.
            if (lblLeaveScheme.Text.Trim() != "" && txtLeaveCode.Text.Trim() == "ANNU")
            {
                if (Misc.IsDateTime(lblHiredDate.Text.Trim()))
                {
                    DateTime dtHiredDate = Convert.ToDateTime(lblHiredDate.Text.Trim());
                    // Service is measured up to the termination date if one parses, otherwise to
                    // 31 December of the login year.
                    DateTime dtTerminationDate = new DateTime(Convert.ToInt32(LoginSession.Year), 12, 31);
                    if (Misc.IsDateTime(lblTerminationDate.Text.Trim()))
                        dtTerminationDate = Convert.ToDateTime(lblTerminationDate.Text.Trim());

                    double dHireDateDiff = DateUtil.GetDateDiff(dtHiredDate, dtTerminationDate);
                    // Picks the ALLOCATE band for the scheme whose FROM is strictly below and
                    // whose TO is at or above the service difference. A difference of 5 falls in a
                    // 3–5 band, not a 5–10 band.
                    sql = "SELECT ENTILEMENT FROM ALLOCATE " +
                          "WHERE CODE = '" + SqlText(lblLeaveScheme.Text.Trim()) + "' AND [FROM] < " + dHireDateDiff + " AND [TO] >= " + dHireDateDiff;

                    b = DbConn.OpenTable(sql, "dtAllocate");
                    DataTable dtAllocate = DbConn.dbDataSet.Tables["dtAllocate"];
                    if (!b)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    if (dtAllocate.Rows.Count > 0)
                    {
                        DataRow dr = dtAllocate.Rows[0];
                        txtYtdAllocation.Text = dr["ENTILEMENT"].ToString().Trim();
                    }
                }
            }
            else
                txtYtdAllocation.Text = "";

            // All computed fields are emptied first, so a query that finds no row leaves a blank
            // rather than a value carried over from an earlier postback.
            txtFullEntitle.Text = "";
            txtBF.Text = "";
            txtAdjust.Text = "";
            txtCurrentEntitle.Text = "";
            txtTaken.Text = "";
            txtBalance.Text = "";
            txtFullYear.Text = "";
            txtTotalTaken.Text = "";
            txtTotalBalance.Text = "";
            txtOIL.Text = "";
            txtTotalEntitle.Text = "";
            txtBfMinusTaken.Text = "";
            txtBfMinusTotalTaken.Text = "";
            txtBfMinusTTakenAdju.Text = "";
            txtTxBfMinusTotalTaken.Text = "";
            txtToClear.Text = "";
            txtFullBfMinusTaken.Text = "";

            bool boolCheckNew = false;
            // These defaults come from the login period but are replaced by the out parameters of
            // GetAnnYearMonth below. For a login month of 3, cDate starts as the first day of
            // March of the login year.
            string cYear = LoginSession.Year,
                   cMonth = LoginSession.Month,
                   cStartYear = LoginSession.Year + "-01-01",
                   cEndYear = LoginSession.Year + "-12-31";
            DateTime dtCurrentDate = new DateTime((int)Convert.ToInt16(cYear), (int)Convert.ToInt16(cMonth), 1);
            string cDate = dtCurrentDate.ToShortDateString().Trim();
            string bEnterprise = string.Empty;
            bool bJan01 = false;

            // Looks for a general LEAVESET period, with blank company and scheme, that contains
            // the leave start date. Finding one sets bEnterprise to "1". bJan01 is set when the
            // start date's text begins with "01/01", which depends on the date being formatted
            // day-first.
            sql = "select PERIOD,START_DATE from LEAVESET where START_DATE <= '" + DateUtil.GetAdsDate(txtStartDate.Text) + "' and END_DATE >= '" + DateUtil.GetAdsDate(txtStartDate.Text) + "' " +
                    " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)";
            b = DbConn.OpenTable(sql, "dtLeaveSet");
            DataTable dtLeaveset = DbConn.dbDataSet.Tables["dtLeaveSet"];
            if (!b)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (dtLeaveset.Rows.Count > 0)
            {
                bEnterprise = "1";
                if (dtLeaveset.Rows[0]["START_DATE"].ToString().StartsWith("01/01")) bJan01 = true;
            }

            // The reference date for entitlement moves from the first of the login month to the
            // leave start date in two cases. One is when ApplyDateEnt is "1" or "2". The other is
            // when the login is in enterprise mode and the matching period starts on 1 January.
            if (ELeaveSession.ApplyDateEnt == "1" || ELeaveSession.ApplyDateEnt == "2") cDate = txtStartDate.Text;
            if ((LoginSession.Enterprise == "1" && bEnterprise == "1") &&
                bJan01) cDate = txtStartDate.Text;

            objLeaveClass.lblVarBudget = lblVarBudget.Text;
            // GetAnnYearMonth reads these objLeaveClass properties. The hire date passed is the
            // effective one from GetEffectiveHiredDate, computed from the leave code, the old
            // scheme, the change date and the hire date.
            objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(txtLeaveCode.Text.Trim(), lblOldScheme.Text, lblHiredDate.Text, lblChangeDate.Text).ToShortDateString();
            objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
            objLeaveClass.lblChangeDate = lblChangeDate.Text;
            objLeaveClass.Page = ""; 
            // Resolves the entitlement year, month and year bounds for the leave code relative to
            // cDate. These overwrite the login-period defaults.
            if (!adpLeave.GetAnnYearMonth(ref DbConn, txtLeaveCode.Text.Trim(), cDate, out cYear, out cMonth, out cStartYear, out cEndYear, objLeaveClass))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                CloseDB();
                return;
            }

            // objLeaveClass is replaced with a fresh instance here. Company, LeaveScheme, Field
            // and the hired-date values set above are absent from the object GetEntMonth receives.
            objLeaveClass = new LeaveClass();
            objLeaveClass.LeaveCode = txtLeaveCode.Text.Trim();
            objLeaveClass.wdcStartDate = txtStartDate.Text;
            objLeaveClass.lblConfirmationDate = lblConfirmationDate.Text;
            objLeaveClass.lblAdvEntLv = lblAdvEntLv.Text;
            objLeaveClass.DecYtd = lblDecYtd.Text;
            // A non-empty entitlement method on the employee overrides the leave code's DECYTD
            // value in DecYtd.
            if (lblEntMethod.Text != "") objLeaveClass.DecYtd = lblEntMethod.Text;
            // GetEntMonth may rewrite cMonth through ref. Every EMP_LVTX query keyed on the
            // entitlement month uses the adjusted value.
            adpLeave.GetEntMonth(ref cMonth, objLeaveClass);

            // sWhereSql is reused by the HOSP and SICK queries further down, then overwritten for
            // the child birth-date filter.
            string sWhereSql = "and MONTH = '" + cMonth + "'";
            // Reads the EMP_LVTX row for the entitlement month and year. In enterprise-level mode,
            // adjust and forfeit come from this row and brought-forward comes from TXBF2 instead
            // of TXBF. No row sets boolCheckNew, which later derives taken days from LEAV_TRX.
            sql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE, TXADJU,TXBF2,TXFORFEIT " +
                    " from EMP_LVTX " +
                    "where EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAVE_CODE = '" + SqlText(txtLeaveCode.Text.Trim()) + "' and YEAR = '" + cYear + "' " + sWhereSql;
            b = DbConn.OpenTable(sql, "dtEmpLvtx");
            DataTable dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
            if (!b)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (dtEmpLvtx.Rows.Count > 0)
            {
                DataRow dr = dtEmpLvtx.Rows[0];
                txtFullEntitle.Text = dr["TXTOTAL"].ToString().Trim();
                txtBF.Text = dr["TXBF"].ToString().Trim();
                txtCurrentEntitle.Text = dr["TXENTITLE"].ToString().Trim();
                txtTaken.Text = dr["TXTAKE"].ToString().Trim();
                txtBalance.Text = dr["TXBALANCE"].ToString().Trim();
                // The raw TXBF is kept separately, even in enterprise mode, as the base for
                // txtTxBfMinusTotalTaken further down.
                txtTxBfMinusTotalTaken.Text = dr["TXBF"].ToString().Trim();
                if (ELeaveSession.SetEntpLvl != "")
                {
                    txtAdjust.Text = dr["TXADJU"].ToString().Trim();
                    txtForfeit.Text = dr["TXFORFEIT"].ToString().Trim();
                    txtBF.Text = dr["TXBF2"].ToString().Trim();
                }
            }
            else
                boolCheckNew = true;

            // The month 12 row of the same year supplies the full-year totals. Its TXTAKE becomes
            // the total taken used by the ActualBal and brought-forward calculations.
            sql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE " +
                    "from EMP_LVTX " +
                    "where EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAVE_CODE = '" + SqlText(txtLeaveCode.Text.Trim()) + "' and YEAR = '" + cYear + "' " +
                    "and MONTH = '12'";
            // Each EMP_LVTX query in this method reuses the table name dtEmpLvtx. It is cleared
            // before refilling so Rows[0] reflects the current query, even if the fill adds to
            // existing rows.
            dtEmpLvtx.Clear();
            b = DbConn.OpenTable(sql, "dtEmpLvtx");
            dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
            if (!b)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (dtEmpLvtx.Rows.Count > 0)
            {
                DataRow dr = dtEmpLvtx.Rows[0];
                txtTotalEntitle.Text = dr["TXTOTAL"].ToString().Trim();
                txtFullYear.Text = dr["TXENTITLE"].ToString().Trim();
                txtTotalTaken.Text = dr["TXTAKE"].ToString().Trim();
                txtTotalBalance.Text = dr["TXBALANCE"].ToString().Trim();
                lblDecBalance.Text = dr["TXBALANCE"].ToString().Trim();
            }

            // The balance for the month in which the leave starts is the threshold the ChkNextEnt
            // scan compares later months against.
            sql = "select TXBALANCE from EMP_LVTX " +
                    "where EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAVE_CODE =  '" + SqlText(txtLeaveCode.Text.Trim()) + "' and YEAR = '" + cYear + "' " +
                    "and MONTH = '" + DateUtil.GetDayMonthYear(txtStartDate.Text.Trim(), "mm") + "'";
            dtEmpLvtx.Clear();
            b = DbConn.OpenTable(sql, "dtEmpLvtx");
            dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
            if (!b)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            if (dtEmpLvtx.Rows.Count > 0)
                txtLoginPeriodBalance.Text = dtEmpLvtx.Rows[0]["TXBALANCE"].ToString().Trim();

            dtEmpLvtx.Clear();
            dtEmpLvtx.Dispose();

            // Without enterprise levels, adjust, forfeit and full entitlement come from EMPENT for
            // the financial period. Brought-forward is then reduced by both adjust and forfeit: BF
            // 10, AVAIL 2 and CURRENT 1 give 7.
            if (ELeaveSession.SetEntpLvl == "")
            {
                sql = "select AVAIL,[CURRENT],[FULL] from EMPENT where EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAVE_CODE = '" + SqlText(txtLeaveCode.Text.Trim()) + "' and FIN_PERIOD = '" + cYear + "'";
                b = DbConn.OpenTable(sql, "dtEmpEnt");
                DataTable dtEmpEnt = DbConn.dbDataSet.Tables["dtEmpEnt"];
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dtEmpEnt.Rows.Count > 0)
                {
                    DataRow dr = dtEmpEnt.Rows[0];
                    txtAdjust.Text = dr["AVAIL"].ToString().Trim();
                    txtForfeit.Text = dtEmpEnt.Rows[0]["CURRENT"].ToString().Trim();
                    txtFullEmpEnt.Text = dtEmpEnt.Rows[0]["FULL"].ToString().Trim();
                }

                if (txtBF.Text != null && txtBF.Text.Trim() != "")
                {
                    if (txtAdjust.Text != null && txtAdjust.Text.Trim() != "")
                    {
                        txtBF.Text = Convert.ToString(Convert.ToDouble(txtBF.Text.Trim()) - Convert.ToDouble(txtAdjust.Text.Trim()));
                    }
                    if (txtForfeit.Text != null && txtForfeit.Text.Trim() != "")
                    {
                        txtBF.Text = Convert.ToString(Convert.ToDouble(txtBF.Text.Trim()) - Convert.ToDouble(txtForfeit.Text.Trim()));
                    }
                }
            }

            // When ActualBal is "1" and an EMP_LVTX row was found, the balance becomes this
            // month's entitlement minus the full-year taken, for example 14 − 5 = 9.
            if (ELeaveSession.ActualBal == "1" && !boolCheckNew)
                txtBalance.Text = Convert.ToString(txtCurrentEntitle.Text.ToDouble() - txtTotalTaken.Text.ToDouble());

            // With no EMP_LVTX row, taken days are the sum of approved LEAV_TRX days for the year.
            // A SQL SUM over no rows yields one NULL row, so DAYS is empty and the later branch
            // sets taken to 0.
            if (boolCheckNew)
            {
                sql = "select sum(DAY) as DAYS from LEAV_TRX " +
                      "where APPROVED = 'Y' and EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAVE_CODE = '" + SqlText(txtLeaveCode.Text.Trim()) + "' and YEAR = " + cYear + "";
                b = DbConn.OpenTable(sql, "dtLeavTrx");
                DataTable dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dtLeavTrx.Rows.Count > 0)
                {
                    DataRow dr = dtLeavTrx.Rows[0];
                    txtTaken.Text = dr["DAYS"].ToString();
                }

                // A non-empty PH value from the leave code becomes the entitlement. For CHILDLVE
                // this applies only if the employee has at least one son or daughter born on or
                // after the cutoff date.
                if (lblPH.Text != "")
                {
                    bool iPHEntLeave = true;
                    if (txtLeaveCode.Text.Trim() == "CHILDLVE")
                    {
                        // The cutoff keeps the start date's month and day and moves the year back
                        // by the child-year count. The session value is used first, then the
                        // label.
                        int iChiYear = Convert.ToInt16(DateUtil.GetDayMonthYear(txtStartDate.Text, "yy")) - Convert.ToInt16(ELeaveSession.ChildYear != "" ? ELeaveSession.ChildYear : lblChildYear.Text);
                        sql = "select " + ELeaveSession.ChildKeyField + ",NAME,BIRTH_DATE from FAMILY " +
                            "where (RELATIONSHIP = 'SON' or RELATIONSHIP = 'DAUGHTER') and EMP_CODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and BIRTH_DATE >= '" + iChiYear.ToString() + "-" + DateUtil.GetDayMonthYear(txtStartDate.Text, "mm") + "-" + DateUtil.GetDayMonthYear(txtStartDate.Text, "dd") + "' " +
                            "order by BIRTH_DATE desc";
                        b = DbConn.OpenTable(sql, "dtFamily");
                        DataTable dtFamily = DbConn.dbDataSet.Tables["dtFamily"];
                        if (!b)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        if (dtFamily.Rows.Count <= 0)
                            iPHEntLeave = false;
                    }

                    if (iPHEntLeave)
                    {
                        // Balance is the PH entitlement minus taken: PH 5 with 2 taken gives 3.
                        // With nothing taken, taken shows 0 and the balance equals the
                        // entitlement.
                        txtCurrentEntitle.Text = lblPH.Text;
                        if (txtTaken.Text != "")
                        {
                            double iTakeBal = Convert.ToDouble(txtTaken.Text),
                                   iEntBal = Convert.ToDouble(txtCurrentEntitle.Text),
                                   iDiffBal = iEntBal - iTakeBal;
                            txtBalance.Text = iDiffBal.ToString();
                        }
                        else
                        {
                            txtTaken.Text = "0";
                            txtBalance.Text = txtCurrentEntitle.Text;
                        }
                    }
                }
            }

            try
            {
                if ((ELeaveSession.BfTakenLvCd.Contains("#" + txtLeaveCode.Text + "#")) || (string.IsNullOrEmpty(ELeaveSession.BfTakenLvCd)))
                {
                    if (Misc.IsDouble(txtBF.Text) && Misc.IsDouble(txtTaken.Text))
                        txtBfMinusTaken.Text = Convert.ToString(Convert.ToDouble(txtBF.Text) - Convert.ToDouble(txtTaken.Text));
                    else
                        txtBfMinusTaken.Text = "0";

                    // When OILMaxBF is numeric and the leave code is in the comma-separated
                    // OILLvCode list, the figure is replaced by the current balance minus
                    // OILMaxBF. The same rule is repeated in each of the four blocks.
                    if (ELeaveSession.OILMaxBF != "" && Misc.IsDouble(ELeaveSession.OILMaxBF))
                    {
                        if (Str.Contains(ELeaveSession.OILLvCode, txtLeaveCode.Text, ','))
                        {
                            txtBfMinusTaken.Text = Convert.ToString(Convert.ToDouble(txtBalance.Text) - Convert.ToDouble(ELeaveSession.OILMaxBF));
                        }
                    }
                    if (Convert.ToDouble(txtBfMinusTaken.Text) < 0) txtBfMinusTaken.Text = "0";
                }
            }
            catch
            {
                txtBfMinusTaken.Text = "";
            }

            // Uses the full-year total taken instead of the period's taken. It also derives
            // txtTxBfMinusTotalTaken from the raw TXBF and copies it into txtToClear with
            // negatives shown as 0. Only txtBfMinusTotalTaken is blanked on an exception.
            try
            {
                if ((ELeaveSession.BfTakenLvCd.Contains("#" + txtLeaveCode.Text + "#")) || (string.IsNullOrEmpty(ELeaveSession.BfTakenLvCd)))
                {
                    if (Misc.IsDouble(txtBF.Text) && Misc.IsDouble(txtTotalTaken.Text))
                        txtBfMinusTotalTaken.Text = Convert.ToString(Convert.ToDouble(txtBF.Text) - Convert.ToDouble(txtTotalTaken.Text));
                    else
                        txtBfMinusTotalTaken.Text = "0";

                    if (ELeaveSession.OILMaxBF != "" && Misc.IsDouble(ELeaveSession.OILMaxBF))
                    {
                        if (Str.Contains(ELeaveSession.OILLvCode, txtLeaveCode.Text, ','))
                        {
                            txtBfMinusTotalTaken.Text = Convert.ToString(Convert.ToDouble(txtBalance.Text) - Convert.ToDouble(ELeaveSession.OILMaxBF));
                        }
                    }
                    if (Convert.ToDouble(txtBfMinusTotalTaken.Text) < 0) txtBfMinusTotalTaken.Text = "0";

                    if (Misc.IsDouble(txtTxBfMinusTotalTaken.Text) && Misc.IsDouble(txtTotalTaken.Text))
                        txtTxBfMinusTotalTaken.Text = Convert.ToString(Convert.ToDouble(txtTxBfMinusTotalTaken.Text) - Convert.ToDouble(txtTotalTaken.Text));
                    else
                        txtTxBfMinusTotalTaken.Text = "0";

                    txtToClear.Text = txtTxBfMinusTotalTaken.Text.ToDouble() < 0 ? "0" : txtTxBfMinusTotalTaken.Text;
                }
            }
            catch
            {
                txtBfMinusTotalTaken.Text = "";
            }

            try
            {
                if ((ELeaveSession.BfTakenLvCd.Contains("#" + txtLeaveCode.Text + "#")) || (string.IsNullOrEmpty(ELeaveSession.BfTakenLvCd)))
                {
                    // Adds half the EMPENT full entitlement to brought-forward before subtracting
                    // the total taken: BF 4, FULL 14 and 10 taken give 4 + 7 − 10 = 1.
                    if (Misc.IsDouble(txtBF.Text) && Misc.IsDouble(txtTotalTaken.Text) && Misc.IsDouble(txtFullEmpEnt.Text))
                        txtFullBfMinusTaken.Text = Convert.ToString(Convert.ToDouble(txtBF.Text) + (Convert.ToDouble(txtFullEmpEnt.Text)/2) - Convert.ToDouble(txtTotalTaken.Text));
                    else
                        txtFullBfMinusTaken.Text = "0";

                    if (ELeaveSession.OILMaxBF != "" && Misc.IsDouble(ELeaveSession.OILMaxBF))
                    {
                        if (Str.Contains(ELeaveSession.OILLvCode, txtLeaveCode.Text, ','))
                        {
                            txtFullBfMinusTaken.Text = Convert.ToString(Convert.ToDouble(txtBalance.Text) - Convert.ToDouble(ELeaveSession.OILMaxBF));
                        }
                    }
                    if (Convert.ToDouble(txtFullBfMinusTaken.Text) < 0) txtFullBfMinusTaken.Text = "0";
                }
            }
            catch
            {
                txtFullBfMinusTaken.Text = "";
            }

            try
            {
                if ((ELeaveSession.BfTakenLvCd.Contains("#" + txtLeaveCode.Text + "#")) || (string.IsNullOrEmpty(ELeaveSession.BfTakenLvCd)))
                {
                    // Brought-forward minus total taken plus adjust: BF 6, 8 taken and 3 adjust
                    // give 1.
                    if (Misc.IsDouble(txtBF.Text) && Misc.IsDouble(txtTotalTaken.Text) && Misc.IsDouble(txtAdjust.Text))
                        txtBfMinusTTakenAdju.Text = Convert.ToString(Convert.ToDouble(txtBF.Text) - Convert.ToDouble(txtTotalTaken.Text) + Convert.ToDouble(txtAdjust.Text));
                    else
                        txtBfMinusTTakenAdju.Text = "0";

                    if (ELeaveSession.OILMaxBF != "" && Misc.IsDouble(ELeaveSession.OILMaxBF))
                    {
                        if (Str.Contains(ELeaveSession.OILLvCode, txtLeaveCode.Text, ','))
                        {
                            txtBfMinusTTakenAdju.Text = Convert.ToString(Convert.ToDouble(txtBalance.Text) - Convert.ToDouble(ELeaveSession.OILMaxBF));
                        }
                    }
                    if (Convert.ToDouble(txtBfMinusTTakenAdju.Text) < 0) txtBfMinusTTakenAdju.Text = "0";
                }
            }
            catch
            {
                txtBfMinusTTakenAdju.Text = "";
            }

            // Scans the months after the entitlement month up to 12. The first month whose balance
            // is at or below the start-month balance becomes the displayed balance, and the label
            // shows the start-month balance. From month 03, months 4 through 12 are tried. Each
            // month number passes through Str.PendZero before matching the MONTH text.
            if (ELeaveSession.ChkNextEnt == "1")
            {
                for (int i = Convert.ToInt16(cMonth) + 1; i <= 12; i++)
                {
                    string sBalance = "";
                    sql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE " +
                            "from EMP_LVTX " +
                            "where EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAVE_CODE = '" + SqlText(txtLeaveCode.Text.Trim()) + "' and YEAR = '" + cYear + "' " +
                            "and MONTH = '" + Str.PendZero(i.ToString()) + "'";
                    b = DbConn.OpenTable(sql, "dtEmpLvtx");
                    dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                    if (!b)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    if (dtEmpLvtx.Rows.Count > 0)
                        sBalance = dtEmpLvtx.Rows[0]["TXBALANCE"].ToString().Trim();

                    dtEmpLvtx.Clear();
                    dtEmpLvtx.Dispose();

                    // If either balance is empty, that month is skipped. When the start-month
                    // balance is empty, no month can match.
                    if (!string.IsNullOrEmpty(sBalance) && !string.IsNullOrEmpty(txtLoginPeriodBalance.Text))
                    {
                        if (Convert.ToDouble(sBalance) <= Convert.ToDouble(txtLoginPeriodBalance.Text))
                        {
                            lblBalance.Text = "YTD Bal(" + txtLoginPeriodBalance.Text + ") :";
                            txtBalance.Text = sBalance;
                            break;
                        }
                    }
                }
            }

            // The code used for lieu balances defaults to the first item of OILLvCode and becomes
            // the current leave code when that code is in the list. Positive EMPLIEU balances are
            // summed from OILStartYear (or the login year) through the end of the login year,
            // excluding entries expired before the leave end date.
            if (ELeaveSession.OILLvCode != "")
            {
                string oilLeaveCode = Str.GetItemBySplit(ELeaveSession.OILLvCode, ',', 0);
                if (Str.Contains(ELeaveSession.OILLvCode, txtLeaveCode.Text.Trim(), ','))
                {
                    string[] arrOIL = ELeaveSession.OILLvCode.Split(',');
                    for (int i = 0; i < arrOIL.Length; i++)
                    {
                        if (arrOIL[i].Trim() != "")
                        {
                            if (arrOIL[i] == txtLeaveCode.Text.Trim())
                            {
                                oilLeaveCode = txtLeaveCode.Text.Trim();
                            }
                        }
                    }
                }

                string sOILStartYear = LoginSession.Year;
                if (ELeaveSession.OILStartYear != "") sOILStartYear = ELeaveSession.OILStartYear;
                sql = "select SUM(BALANCE) as SUM_BAL from EMPLIEU " +
                        "where EMP_NO = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAVE_CODE = '" + SqlText(oilLeaveCode) + "' " +
                        "and LEAVE_DATE >= '" + sOILStartYear + "-01-01' and LEAVE_DATE <= '" + LoginSession.Year + "-12-31' " +
                        "and (EXPIRED_DATE is null or EXPIRED_DATE >= '" + DateUtil.GetAdsDate(txtEndDate.Text) + "') and (BALANCE > 0)";
                b = DbConn.OpenTable(sql, "dtEmpLieu");
                DataTable dtEmpLieu = DbConn.dbDataSet.Tables["dtEmpLieu"];
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                double m_dOIL = 0;
                if (dtEmpLieu.Rows.Count > 0)
                {
                    DataRow dr = dtEmpLieu.Rows[0];
                    if (dr["SUM_BAL"].ToString().Trim() != "")
                        m_dOIL = Convert.ToDouble(dr["SUM_BAL"].ToString().Trim());
                }

                txtOIL.Text = m_dOIL.ToString();
                // Only when the current code is the lieu code does that lieu sum replace the
                // displayed and December balances. Otherwise it appears only in txtOIL.
                if (txtLeaveCode.Text.Trim() == oilLeaveCode)
                {
                    txtBalance.Text = m_dOIL.ToString();
                    lblDecBalance.Text = m_dOIL.ToString();
                }
            }

            // With HospSick on, the HOSP balance is cut by SICK days taken in the same entitlement
            // month of the login year and floored at 0: balance 60 with 10 sick days gives 50.
            if (ELeaveSession.HospSick == "1" && txtLeaveCode.Text.Trim() == "HOSP" && txtBalance.Text != "")
            {
                double dHospTaken = 0,
                       dHospLvBal = 0;

                sql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE from EMP_LVTX " +
                        "where EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAVE_CODE = 'SICK' and YEAR = '" + LoginSession.Year + "' " + sWhereSql;
                dtEmpLvtx.Clear();
                b = DbConn.OpenTable(sql, "dtEmpLvtx");
                dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dtEmpLvtx.Rows.Count > 0)
                {
                    DataRow dr = dtEmpLvtx.Rows[0];
                    if (dr["TXTAKE"].ToString().Trim() != "")
                        dHospTaken = Convert.ToDouble(dr["TXTAKE"].ToString().Trim());
                }

                dHospLvBal = Convert.ToDouble(txtBalance.Text) - dHospTaken;
                if (dHospLvBal < 0) dHospLvBal = 0;
                txtBalance.Text = dHospLvBal.ToString();
            }

            // For SICK, only HOSP days taken beyond HospLimit reduce the balance, floored at 0.
            // With 20 HOSP days, a limit of 14 and a balance of 14, the result is 14 − 6 = 8.
            if (ELeaveSession.HospSick == "1" && txtLeaveCode.Text.Trim() == "SICK" && txtBalance.Text != "")
            {
                double dSickTaken = 0,
                        dSickLvBal = 0;

                sql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE from EMP_LVTX " +
                        "where EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAVE_CODE = 'HOSP' and YEAR = '" + LoginSession.Year + "' " + sWhereSql;
                dtEmpLvtx.Clear();
                b = DbConn.OpenTable(sql, "dtEmpLvtx");
                dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dtEmpLvtx.Rows.Count > 0)
                {
                    DataRow dr = dtEmpLvtx.Rows[0];
                    if (dr["TXTAKE"].ToString().Trim() != "")
                        dSickTaken = Convert.ToDouble(dr["TXTAKE"].ToString().Trim());
                }

                double dDiffSickTaken = 0;
                double dSickLimit = Convert.ToDouble(ELeaveSession.HospLimit);
                if (dSickTaken > dSickLimit) dDiffSickTaken = dSickTaken - dSickLimit;

                dSickLvBal = Convert.ToDouble(txtBalance.Text) - dDiffSickTaken;
                if (dSickLvBal < 0) dSickLvBal = 0;
                txtBalance.Text = dSickLvBal.ToString();
            }

            // Caps the CHILDLVE balance by the number of children born on or after the ChildYear2
            // cutoff. The allowance is CHILD_MAX_DAY × children. Days of the child-max-day leave
            // code taken this year beyond allowance minus full entitlement are subtracted. With 2
            // days × 3 children = 6 and entitlement 4, the margin is 2. Taking 5 then removes 3,
            // and an excess of 4 or more gives 0.
            if (txtLeaveCode.Text.Trim() == "CHILDLVE" && txtFullEntitle.Text != "" &&
                txtBalance.Text != "" && txtBalance.Text != "0" && lblChildMaxDay.Text != "" &&
                ELeaveSession.ChildMaxDayLv != "" && ELeaveSession.ChildYear2 != "")
            {
                int iChiYear = Convert.ToInt16(DateUtil.GetDayMonthYear(txtStartDate.Text, "yy")) - Convert.ToInt16(ELeaveSession.ChildYear2);
                sWhereSql = " and BIRTH_DATE >= '" + iChiYear.ToString() + "-" + DateUtil.GetDayMonthYear(txtStartDate.Text, "mm") + "-" + DateUtil.GetDayMonthYear(txtStartDate.Text, "dd") + "'";
                sql = "select " + ELeaveSession.ChildKeyField + ",NAME,BIRTH_DATE from FAMILY " +
                        "where (RELATIONSHIP = 'SON' or RELATIONSHIP = 'DAUGHTER') and EMP_CODE = '" + SqlText(txtEmpNo.Text.Trim()) + "'"
                        + sWhereSql +
                        " order by BIRTH_DATE desc";
                b = DbConn.OpenTable(sql, "dtFamily");
                DataTable dtFamily = DbConn.dbDataSet.Tables["dtFamily"];
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                int iExChild = 0;
                double dTotDayes = 0,
                        dDiffDay = 0,
                        dChiTaken = 0;

                foreach (DataRow dr in dtFamily.Rows) iExChild += 1;

                dTotDayes = Convert.ToDouble(lblChildMaxDay.Text) * iExChild;
                dDiffDay = dTotDayes - Convert.ToDouble(txtFullEntitle.Text);
                dChiTaken = 0;
                // Counts days on applications that are approved or have a blank or null status,
                // read through the dtEmpLeave table that first held the application header.
                sql = "select sum(DAY) as DAYS from EMPLEAVE " +
                        "where LEAVE_CODE = '" + ELeaveSession.ChildMaxDayLv + "' and (APRROVED = 'Y' or APRROVED = '' or APRROVED is null) and " +
                        "EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and YEAR = '" + LoginSession.Year + "'";
                dtEmpLeave.Clear();
                b = DbConn.OpenTable(sql, "dtEmpLeave");
                dtEmpLeave = DbConn.dbDataSet.Tables["dtEmpLeave"];
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dtEmpLeave.Rows.Count > 0)
                {
                    DataRow dr = dtEmpLeave.Rows[0];
                    if (dr["DAYS"].ToString().Trim() != "") dChiTaken = Convert.ToDouble(dr["DAYS"].ToString());
                }

                if (dChiTaken > dDiffDay)
                {
                    if (dChiTaken - dDiffDay >= Convert.ToDouble(txtFullEntitle.Text))
                        txtBalance.Text = "0";
                    else
                        txtBalance.Text = Convert.ToString(Convert.ToDouble(txtBalance.Text) - (dChiTaken - dDiffDay));
                }
            }

            // For codes in CalYearLv, taken days are the approved LEAV_TRX days dated within the
            // login calendar year. The balance is the current entitlement minus those days, or the
            // full entitlement when there are none.
            if (Str.Contains(ELeaveSession.CalYearLv, txtLeaveCode.Text.Trim(), ','))
            {
                sql = "select sum(DAY) as DAYS from LEAV_TRX " +
                        "where APPROVED = 'Y' and EMPCODE = '" + SqlText(txtEmpNo.Text.Trim()) + "' and LEAVE_CODE = '" + SqlText(txtLeaveCode.Text.Trim()) + "' and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";
                // The table may not exist yet, because dtLeavTrx is filled only when no EMP_LVTX
                // row was found.
                if (DbConn.dbDataSet.Tables["dtLeavTrx"] != null)
                    DbConn.dbDataSet.Tables["dtLeavTrx"].Clear();
                b = DbConn.OpenTable(sql, "dtLeavTrx");
                DataTable dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                string sDays = string.Empty;
                if (dtLeavTrx.Rows.Count > 0)
                {
                    DataRow dr = dtLeavTrx.Rows[0];
                    sDays = dr["DAYS"].ToString();
                }

                if (!string.IsNullOrEmpty(sDays))
                {
                    double dTakeBal = Convert.ToDouble(sDays),
                            dEntBal = Convert.ToDouble(txtCurrentEntitle.Text),
                            dDiffBal = dEntBal - dTakeBal;

                    txtTaken.Text = sDays;
                    txtBalance.Text = dDiffBal.ToString();
                }
                else
                {
                    txtTaken.Text = "0";
                    txtBalance.Text = txtCurrentEntitle.Text;
                }
            }

            // With pay-group shifts linked, arrList is rebuilt from the employee's pay group
            // shifts. Each value packs hour, AM/PM and shift as "HOUR,AM_PM,SHIFT", which the
            // grid's hour selection below matches against. Only column 5 of columns 3–6 stays
            // visible.
            if (ELeaveSession.LinkPGrpSft == "1")
            {
                string sPayGroup = "";
                sql = "select PAY_GROUP from EMPLOYEE where EMP_NO = '" + SqlText(txtEmpNo.Text.Trim()) + "'";
                b = DbConn.ExecuteScalar(sql, false, ref sPayGroup);
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                sql = "select HOUR,AM_PM,SHIFT,SHIFT_DESCR from LV_PAYGRP_SHIFT where PAY_GROUP = '" + SqlText(sPayGroup.Trim()) + "' order by SHIFT";
                b = DbConn.OpenTable(sql, "dtLvpayGrpShift");
                DataTable dtLvpayGrpShift = DbConn.dbDataSet.Tables["dtLvpayGrpShift"];
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                arrList.Clear();
                foreach (DataRow dr in dtLvpayGrpShift.Rows)
                {
                    ListItem li = new ListItem();
                    li.Value = dr["HOUR"].ToString().Trim() + "," + dr["AM_PM"].ToString().Trim() + "," + dr["SHIFT"].ToString().Trim();
                    li.Text = dr["SHIFT_DESCR"].ToString().Trim();
                    arrList.Add(li);
                }

                DataGrid1.Columns[3].Visible = false;
                DataGrid1.Columns[4].Visible = false;
                DataGrid1.Columns[5].Visible = true;
                DataGrid1.Columns[6].Visible = false;
            }
            else if (lblMethod.Text == "H")
            {
                // For hourly leave, arrList holds values from DDLHrMax down to DDLHrMin in steps
                // of DDLHrInc. Min 1, max 4 and step 1 give 4, 3, 2, 1. The loop ends only when
                // the step is positive.
                arrList.Clear();
                double iHrMin = Convert.ToDouble(ELeaveSession.DDLHrMin),
                        iHrMax = Convert.ToDouble(ELeaveSession.DDLHrMax),
                        iHrInc = Convert.ToDouble(ELeaveSession.DDLHrInc);

                while (iHrMax >= iHrMin)
                {
                    ListItem li = new ListItem();
                    li.Value = iHrMax.ToString();
                    li.Text = iHrMax.ToString();
                    arrList.Add(li);
                    iHrMax = iHrMax - iHrInc;
                }

                DataGrid1.Columns[3].Visible = false;
                DataGrid1.Columns[4].Visible = false;
                DataGrid1.Columns[5].Visible = true;
                DataGrid1.Columns[5].HeaderText = "Hour";
                // The AM/PM column is shown alongside hours when ShowHrAmPm is "1" or "2".
                if (ELeaveSession.ShowHrAmPm == "1" || ELeaveSession.ShowHrAmPm == "2")
                    DataGrid1.Columns[4].Visible = true;
            }

            // Columns 7–9 are revealed only when EditDtlPay is on and the user is one of the
            // listed admin identities or an sa user in sa mode.
            if (ELeaveSession.EditDtlPay == "1")
            {
                if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin" ||
                    (LoginSession.IsSA == "1" && LoginSession.ELeaveAccess == "sa"))
                {
                    DataGrid1.Columns[7].Visible = true;
                    DataGrid1.Columns[8].Visible = true;
                    DataGrid1.Columns[9].Visible = true;
                }
            }

            dataSet11.Clear();

            // When RunePayroll is set, the PAY_PERIOD and PAY_CYCLE columns are aliased to PERIOD
            // and CYCLE, so the grid binds the same names either way.
            string sPhpfields = ",PERIOD,CYCLE";
            if (LoginSession.RunePayroll != "") sPhpfields = ",PAY_PERIOD AS PERIOD,PAY_CYCLE AS CYCLE";
            // The detail rows share the application's id and are ordered by date. dataSet11 is
            // cleared first so only this application's rows end up in leav_trx2 before DataGrid1
            // binds.
            sql = "select ID,LEAVE_CODE,DATE,DAY,AM_PM,C_L_TYPE,HOUR,SHIFT" + sPhpfields +
                    " from LEAV_TRX " +
                    "where ID = " + lID.ToString() + " " +
                    "order by DATE";
            DataTable dtLeavTrx2 = dataSet11.leav_trx2;
            b = DbConn.FillTable(sql, false, ref dtLeavTrx2);
            if (!b)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            DataGrid1.DataBind();
            // After binding, each row's day, AM/PM and hour dropdowns are set to the item whose
            // value equals the hidden label beside it. The first match wins, and a row with no
            // match keeps the default selection.
            for (int r = 0; r < DataGrid1.Items.Count; r++)
            {
                for (int i = 0; i <= ((DropDownList)DataGrid1.Items[r].Cells[3].FindControl("ddlDay")).Items.Count - 1; i++)
                    if (((DropDownList)DataGrid1.Items[r].Cells[3].FindControl("ddlDay")).Items[i].Value.Trim() == ((Label)DataGrid1.Items[r].Cells[3].FindControl("valDay")).Text.Trim())
                    {
                        ((DropDownList)DataGrid1.Items[r].Cells[3].FindControl("ddlDay")).SelectedIndex = i;
                        break;
                    }

                for (int n = 0; n <= ((DropDownList)DataGrid1.Items[r].Cells[4].FindControl("ddlAMPM")).Items.Count - 1; n++)
                    if (((DropDownList)DataGrid1.Items[r].Cells[4].FindControl("ddlAMPM")).Items[n].Value.Trim() == ((Label)DataGrid1.Items[r].Cells[4].FindControl("valAMPM")).Text.Trim())
                    {
                        ((DropDownList)DataGrid1.Items[r].Cells[4].FindControl("ddlAMPM")).SelectedIndex = n;
                        break;
                    }

                for (int h = 0; h <= ((DropDownList)DataGrid1.Items[r].Cells[5].FindControl("ddlHour")).Items.Count - 1; h++)
                {
                    // In linked-shift mode the hour dropdown values are composite. The key is
                    // rebuilt from the hour label, the AM/PM label in cell 4 and the shift label,
                    // in the same order arrList used.
                    if (ELeaveSession.LinkPGrpSft == "1")
                    {
                        if (((DropDownList)DataGrid1.Items[r].Cells[5].FindControl("ddlHour")).Items[h].Value.Trim() == ((Label)DataGrid1.Items[r].Cells[5].FindControl("valHour")).Text.Trim() + "," + ((Label)DataGrid1.Items[r].Cells[4].FindControl("valAMPM")).Text.Trim() + "," + ((Label)DataGrid1.Items[r].Cells[5].FindControl("valShift")).Text.Trim())
                        {
                            ((DropDownList)DataGrid1.Items[r].Cells[5].FindControl("ddlHour")).SelectedIndex = h;
                            break;
                        }
                    }
                    else
                    {
                        if (((DropDownList)DataGrid1.Items[r].Cells[5].FindControl("ddlHour")).Items[h].Value.Trim() == ((Label)DataGrid1.Items[r].Cells[5].FindControl("valHour")).Text.Trim())
                        {
                            ((DropDownList)DataGrid1.Items[r].Cells[5].FindControl("ddlHour")).SelectedIndex = h;
                            break;
                        }
                    }
                }
            }

            // Closes the connection opened at the start once every section has run.
            CloseDB();
        }

    }
}
