/*
 * Posts leave applications, counts approved leave by weekday, decides new-staff leave windows,
 * maintains leave adjustment rows and fills list controls with employees and leave codes. Each SQL
 * statement is built by string concatenation, and literal values pass through EscapeSqlLiteral.
 * Database failures are reported by copying DbConn.ErrMsg into ErrMsg and returning false or an
 * empty value, so callers must check the result before using outputs. AddLeave is the main path:
 * it validates, checks balance with CheckWorkDay, inserts an EMPLEAVE header, reads its AUTOINC
 * back as the form ID, writes one LEAV_TRX row per working day, then approves and recalculates
 * entitlement. GetEntMonth picks the entitlement month from session settings and returns true when
 * no rule applied.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.Shared;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    using Misc = Lorrerex.DataUtil.Misc;
    public partial class LeaveAdapter : ELeaveBasePage
    {
        /// <summary>
        /// Counts approved LEAV_TRX rows for one employee and leave code whose date falls on
        /// weekday sDay, compared against DayOfWeek.ToString() (for example "Monday"). It counts
        /// rows, not summed days: two half-day Monday rows give 2. Rows with DAY above 0 are
        /// counted, or rows with HOUR above 0 when sUnitType is "H".
        /// </summary>
        double GetNoOfDayHourInApprovedByCounter(ref DbConnect DbConn, string sYear, string sEmpNo, string sLeaveCode, string sId, string sDay,string sUnitType, LeaveClass objLeaveClass)
        { 
            string sSql;
            double iMC=0;
            double iMC2 = 0;

            // The default scope is the stored YEAR column. When the leave code appears in the
            // comma-separated CalYearLv list, the scope becomes the calendar year of
            // LoginSession.Year; for example 2024 gives 2024-01-01 to 2024-12-31.
            string sSearch = " and YEAR = '" + EscapeSqlLiteral(sYear) + "'";
            if (Str.Contains(ELeaveSession.CalYearLv, objLeaveClass.ddlLeaveCode, ','))
                sSearch = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";
           
            sSql="select [DATE],DAY,HOUR from LEAV_TRX where APPROVED = 'Y' and EMPCODE = '" + EscapeSqlLiteral(sEmpNo) +
                "' and LEAVE_CODE = '" + EscapeSqlLiteral(sLeaveCode) + "'" + sSearch;
            // A non-empty sId leaves out that transaction ID, so the application being edited is
            // not counted against itself.
            if (sId != "") sSql = sSql + " and ID <> '" + EscapeSqlLiteral(sId) + "'";
            
            IDataReader iDr=null;
            if (!DbConn.FillReader(sSql, false, ref iDr))
            {
                ErrMsg = DbConn.ErrMsg;
            }
            iMC = 0;
            iMC2 = 0;
            while (iDr.Read())
            {
                // A row is considered only when DAY is non-blank. A blank-DAY row is skipped
                // entirely, so its HOUR is not counted either.
                if (Convert.ToDateTime(iDr[0].ToString().Trim()).DayOfWeek.ToString()==sDay  
                    && iDr[1].ToString().Trim() != "")
                {
                    if (Convert.ToDouble(iDr[1].ToString().Trim())>0) iMC++;
                    // HOUR is checked independently of DAY, so a row with both values positive
                    // adds to both counters.
                    if (!String.IsNullOrEmpty(iDr[2].ToString().Trim())) if (Convert.ToDouble(iDr[2].ToString().Trim()) > 0) iMC2++;
                }
            }

            iDr.Close();

            // Any unit type other than "H" returns the day-row count.
            if (sUnitType == "H") return iMC2; else return iMC;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, and turns
        /// null into an empty string. Example: O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeSqlLiteral(string sValue)
        {
            return (sValue ?? "").Replace("'", "''");
        }


        /// <summary>
        /// Reads the CONFIRM_APPLY, CONFIRM_DATE_APPLY and PERIOD_APPLY settings of the leave code
        /// held in lblConsumeEnt; sEntpSubSql is appended to narrow the CODE row. It then sets
        /// bIsApplicable when dDate1 falls inside any of three windows. The return value only tells
        /// whether the query ran; the answer is in bIsApplicable.
        /// </summary>
        public bool CheckLeaveApplicableForNewStaff(ref DbConnect DbConn,
            string sEntpSubSql, DateTime dDate1, LeaveClass objLeaveClass, ref bool bIsApplicable)
        {
            string sConfirmOn = string.Empty;
            string sConfirmDate = string.Empty;
            double iPeriodApply = 0;

            // The flag is cleared first. If no CODE row is found, every setting stays empty or
            // zero and the flag stays false.
            bIsApplicable = false;

            string sSql = "select CONFIRM_APPLY, CONFIRM_DATE_APPLY, PERIOD_APPLY from CODE where CODE.CATEGORY = " +
                "'LEA' and CODE = '" + EscapeSqlLiteral(objLeaveClass.lblConsumeEnt) + "'" + sEntpSubSql;
            IDataReader iDr = null;
            if (!DbConn.FillReader(sSql, false, ref iDr))
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            if (iDr.Read())
            {
                sConfirmOn = iDr[0].ToString().Trim();
                sConfirmDate = iDr[1].ToString().Trim();
                iPeriodApply = iDr[2].ToDouble();
            }
            iDr.Close();

            // CONFIRM_APPLY is a month count added to the hire date. For example, hired 2023-03-15
            // with "3" gives 2023-06-15, and any dDate1 before that sets the flag. Convert.ToInt16
            // throws on a non-numeric value.
            if (!string.IsNullOrEmpty(sConfirmOn))
            {
                DateTime dftmpConfDate = Convert.ToDateTime(objLeaveClass.lblHiredDate);
                dftmpConfDate = dftmpConfDate.AddMonths(Convert.ToInt16(sConfirmOn));
                if (dDate1 < dftmpConfDate)
                    bIsApplicable = true;
            }

            // PERIOD_APPLY is a day count from the hire date. For example, hired 2023-03-15 with
            // 30 gives 2023-04-14.
            if (iPeriodApply != 0)
            {
                DateTime dftmpConfDate = objLeaveClass.lblHiredDate.ToDateTime();
                dftmpConfDate = dftmpConfDate.AddDays(iPeriodApply);
                if (dDate1 < dftmpConfDate)
                    bIsApplicable = true;
            }

            // CONFIRM_DATE_APPLY of "1" uses the staff member's own confirmation date, and only
            // when one is recorded.
            if (sConfirmDate == "1" && objLeaveClass.lblConfirmationDate != "")
            {
                DateTime dftmpConfDate = objLeaveClass.lblConfirmationDate.GetDate();
                if (dDate1 < dftmpConfDate)
                    bIsApplicable = true;
            }

            // The three checks are combined as OR: any one can set the flag and none clears it.
            return true;
        }

        //-----------------------------------------------
        #region Leave Adapter Query Statement
        #region Post methods
        public bool AddLeave(DbConnect DbConn, string sEmpNo, string sLeaveCode, DateTime dStartDate, DateTime dEndDate, string sRemark, string sApplier)
        {
            // Posts a leave for every date from dStartDate to dEndDate inclusive and approves it
            // at once. sPeriod, sYear and sMonth start from the start date and are later replaced
            // by GetAnnYearMonth and GetPeriod.
            string sStartDate = dStartDate.ToString("yyyy-MM-dd");
            string sEndDate = dEndDate.ToString("yyyy-MM-dd");
            string sPeriod = dStartDate.ToString("yyyy");
            string sYear = dStartDate.ToString("yyyy");
            string sMonth = dStartDate.ToString("MM");
            string sPage = "";
            string sRefFlag = "";
            string sVarBudget = "";
            string sHiredDate = "";
            string sMethod = "";
            string sSelected = "";
            string sChangeDate = "";
            string sLeaveScheme = "";
            string sBalance = "";
            string sSql = "";
            int iAutoSeq = 0;
            bool flag;
            DateTime dDate;
            double iNoOfDay;
            // ADP1 is a second adapter that runs CheckWorkDay, GetAnnYearMonth, GetPeriod and
            // CalculateEntitlementLeaveAdd. Leave is a scratch LeaveClass whose fields are set
            // before each of those calls.
            LeaveAdapter ADP1 = new LeaveAdapter();
            LeaveClass Leave = new LeaveClass();;

            // start validate
            if (dStartDate > dEndDate)
            {
                ErrMsg = "Start date must not be later than end date.";
                return false;
            }


            // Check duplicate Leave
            sSql = "select [DATE] from LEAV_TRX where EMPCODE = '" + EscapeSqlLiteral(sEmpNo) + "' and LEAVE_CODE = '" + EscapeSqlLiteral(sLeaveCode) + "' and [DATE] >= '" + sStartDate + "' and [DATE] <= '" + sEndDate + "'";
            // Any existing LEAV_TRX row for this code inside the range rejects the whole
            // application, whatever its approval state. The message shows the first returned date
            // as dd/MM/yyyy.
            flag = DbConn.OpenTable(sSql, "dtLeave");
            if (!flag)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            DataTable dt = DbConn.dbDataSet.Tables["dtLeave"];
            if (dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                string _Date = row["DATE"].ToDateTime().ToString("dd/MM/yyyy");
                ErrMsg = "You have already applied for " + sLeaveCode + " leave on " + _Date + ".";
                return false;
            }
            
            // Get Emp_LVTX data filtered by Leave Code
            sSql = "select TXTOTAL,TXBF,TXENTITLE,TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '" + EscapeSqlLiteral(sEmpNo) + "' and LEAVE_CODE = '" + EscapeSqlLiteral(sLeaveCode) + "' and YEAR = '" + sYear + "' and MONTH = '" + sMonth + "'";
            // The balance comes from the EMP_LVTX row for the start date's year and month. With no
            // row, sBalance stays empty and the balance check below is skipped.
            flag = DbConn.OpenTable(sSql, "dtEmpLvtx");
            if (!flag)
            {
                ErrMsg = DbConn.ErrMsg; return false;
            }
            DataTable dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
            if (dtEmpLvtx.Rows.Count > 0)
            {
                DataRow row = dtEmpLvtx.Rows[0];
                sBalance = row["TXBALANCE"].ToString().Trim();
            }

            // check balance days
            if (!string.IsNullOrEmpty(sBalance))
            {
                double dBalance = Convert.ToDouble(sBalance);
                iNoOfDay = 0;

                // Check whole days
                for (dDate = dStartDate; dDate <= dEndDate; dDate = dDate.AddDays(1))
                {
                    double dDayValue = 0;
                    // At this point iAutoSeq is still 0 and sMethod and sSelected are still empty,
                    // because the CODE row is read later. CheckWorkDay receives those values
                    // during this pre-count.
                    Leave.lblID = iAutoSeq.ToString();
                    Leave.ddlLeaveCode = sLeaveCode;
                    Leave.lblMethod = sMethod;
                    Leave.lblSelected = sSelected;
                    if (!ADP1.CheckWorkDay(ref DbConn, dDate.ToString("dd/MM/yyyy"), sEmpNo, Leave, out dDayValue))
                    {
                        ErrMsg = DbConn.ErrMsg; return false;
                    }
                    // A day value of exactly 0.5 counts as a half day, any other positive value as
                    // a whole day, and 0 adds nothing. Example: Monday full, Tuesday half and
                    // Saturday 0 give 1.5, which fails against a balance of 1.
                    if (dDayValue == 0.5)
                        iNoOfDay = iNoOfDay + 0.5;
                    else if (dDayValue > 0)
                        iNoOfDay += 1;
                }
                if (iNoOfDay > dBalance)
                {
                    ErrMsg = "Leave applied has exceeded entitlement"; return false;
                }
            }
            
            // Get Employee data filtered by EmpNo
            sSql = "select SEX,MARITAL_STATUS,CONFIRM_ON_DATE,HIRED_DATE,SUPERVISOR_CODE,NATIONAL_CODE,CHILD_MAX_DAY,TERMINATION_DATE,SUPERVISOR_LIST,SUPERVISOR_LIST2,SUPERVISOR_LIST3,SUPERVISOR_LIST4,SUPERVISOR_LIST5,PAY_GROUP,LEAVE_SCHEME,CHANGE_DATE,ENT_METHOD from EMPLOYEE where EMP_NO = '" + EscapeSqlLiteral(sEmpNo) + "'";
            // The hire date, leave scheme and change date read here are passed to GetAnnYearMonth
            // through Leave, together with VAR_BUDGET from the CODE row.
            flag = DbConn.OpenTable(sSql, "dtEmployee");
            if (!flag)
            {
                ErrMsg = DbConn.ErrMsg; return false;
            }
            DataTable dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
            if (dtEmployee.Rows.Count > 0)
            {
                DataRow rowEmp = dtEmployee.Rows[0];
                sHiredDate = rowEmp["HIRED_DATE"].ToString().Trim();
                sChangeDate = rowEmp["CHANGE_DATE"].ToString().Trim();
                sLeaveScheme = rowEmp["LEAVE_SCHEME"].ToString().Trim();
            }

            
            // Get Code Data filtered by Leav Code
            sSql = "select [DESC],METHOD,REFFLAG,APY_MSG,FIL,CONFIRM_APPLY,FULL_HALF,CH,BLOCKLVL,BLOCKLVL_FIXED,AUTOAPPR,CC_REQUIRED,HR_ALERT,ADV_ON,HIDE_AMPM,PERIOD_APPLY,NATIONALITY,CUSTOM_FLOW_TYPE,CDOON,URGENTDY,MAP_REL,SUPPDOC,PAGE,PH,NO_ALERT,REASON_FLAG,DAY,CHILD_LEAVE,CHILD_SELECT,CHILD_YEAR,CHILD_MAX_NO,CHILD_MAX,CHILD_NATIONALITY,CHILD_AGE_METH,CONSUME_ENT,HR_APPR,N3CLAIM,CONFIRM_DATE_APPLY,SELECTED,SUPPDOC2,VAR_BUDGET,HR_EMP_NO,MONTH_APPLICABLE,LINK1,BLOCK_DATE_LEAVE,DECYTD,PERCENTS from CODE where CODE.CATEGORY = 'LEA' and CODE = '" + EscapeSqlLiteral(sLeaveCode) + "' ";
            // Of the many CODE columns selected, only METHOD, SELECTED and VAR_BUDGET are used in
            // this method.
            flag = DbConn.OpenTable(sSql, "dtCode");
            if (!flag)
            {
                ErrMsg = DbConn.ErrMsg; return false;
            }
            DataTable dtCode = DbConn.dbDataSet.Tables["dtCode"];
            if (dtCode.Rows.Count > 0)
            {
                DataRow rowCode = dtCode.Rows[0];
                sMethod = rowCode["METHOD"].ToString().Trim();
                sSelected = rowCode["SELECTED"].ToString().Trim();
                sVarBudget = rowCode["VAR_BUDGET"].ToString().Trim();
            }

            Leave.lblVarBudget = sVarBudget;
            Leave.lblHiredDate = sHiredDate;
            Leave.lblLeaveScheme = sLeaveScheme;
            Leave.lblChangeDate = sChangeDate;
            Leave.Page = "";
            
            // Get AnnYear and Month
            if (!ADP1.GetAnnYearMonth(ref DbConn, sLeaveCode, dStartDate.ToString("dd/MM/yyyy"), out sYear, out sMonth, out sPage, out sRefFlag, Leave))
            {
                // This first call replaces sYear and sMonth with the year and month resolved for
                // the start date, and those values go into the EMPLEAVE header.
                ErrMsg = ADP1.ErrMsg; return false;
            }
            
            // Insert into EmpLeave
            sSql = "insert into EMPLEAVE (EMPCODE,LEAVE_CODE,PERIOD,YEAR,MONTH,START_DATE,END_DATE,DAY,HOUR,AMPM,SEND_DATE,APPLIER,HR_RECOMMEND,REMARKS,REFERENCE) ";
            // The header starts with DAY and HOUR at 0 and HR_RECOMMEND at '0'. The day total is
            // written later during approval, and SEND_DATE is today's date.
            sSql = sSql + "values ('" + EscapeSqlLiteral(sEmpNo) + "','" + EscapeSqlLiteral(sLeaveCode) + "','" + sPeriod + "','" + sYear + "','" + sMonth + "','" + sStartDate + "','" + sEndDate + "',0,0,'','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + EscapeSqlLiteral(sApplier) + "','0','" + (sRemark ?? "").Replace("'", "''") + "','')";
            flag = DbConn.ExecuteNonQuery(sSql, false);
            if (!flag)
            {
                ErrMsg = DbConn.ErrMsg; return false;
            }

            // Get form ID
            sSql = "select top 1 AUTOINC from EMPLEAVE where EMPCODE = '" + EscapeSqlLiteral(sEmpNo) + "' order by AUTOINC desc";
            // The highest AUTOINC for this employee is taken as the new form's key. ID is then set
            // to that value so the LEAV_TRX rows and the approval updates can match on ID. This
            // relies on no other EMPLEAVE row for the same employee being inserted in between.
            flag = DbConn.ExecuteScalar(sSql, false, ref iAutoSeq);
            if (!flag)
            {
                ErrMsg = DbConn.ErrMsg; return false;
            }
            sSql = "update EMPLEAVE set ID = autoinc where AUTOINC = " + iAutoSeq;
            flag = DbConn.ExecuteNonQuery(sSql, false);
            if (!flag)
            {
                ErrMsg = DbConn.ErrMsg; return false;
            }
            

            // Insert into LeavTrx with loop for every day - AM if half day, else full day
            iNoOfDay = 0;
            // This second pass covers the same dates, now with the real form ID, METHOD and
            // SELECTED in Leave. Each day with a positive CheckWorkDay value gets its own LEAV_TRX
            // row. Year, month and period are resolved per day, so a range crossing a period
            // boundary is booked to each day's own period.
            for (dDate = dStartDate; dDate <= dEndDate; dDate = dDate.AddDays(1))
            {
                double dDayValue = 0;
                double dDays = 0;
                string sDate = dDate.ToString("yyyy-MM-dd");
                string sAmPm = "";

                // Check if is work day
                Leave.lblID = iAutoSeq.ToString();
                Leave.ddlLeaveCode = sLeaveCode;
                Leave.lblMethod = sMethod;
                Leave.lblSelected = sSelected;
                if (!ADP1.CheckWorkDay(ref DbConn, dDate.ToString("dd/MM/yyyy"), sEmpNo, Leave, out dDayValue))
                {
                    ErrMsg = DbConn.ErrMsg; return false;
                }
                if (dDayValue > 0)
                {
                    Leave.lblVarBudget = sVarBudget;
                    Leave.lblHiredDate = sHiredDate;
                    Leave.lblLeaveScheme = sLeaveScheme;
                    Leave.lblChangeDate = sChangeDate;
                    Leave.Page = "";
                    if (!ADP1.GetAnnYearMonth(ref DbConn, sLeaveCode, dDate.ToString("dd/MM/yyyy"), out sYear, out sMonth, out sPage, out sRefFlag, Leave))
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    if (!ADP1.GetPeriod(ref DbConn, sLeaveCode, dDate.ToString("dd/MM/yyyy"), sYear, sMonth, out sPeriod))
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    // Half days are stored as DAY 0.5 with AM_PM "AM", and full days as DAY 1 with
                    // a blank AM_PM. iNoOfDay sums these for the header.
                    if (dDayValue == 0.5)
                    {
                        dDays = 0.5;
                        sAmPm = "AM";
                    }
                    else
                    {
                        dDays = 1;
                        sAmPm = "";
                    }
                    iNoOfDay = iNoOfDay + dDays;
                    

                    sSql = "insert into LEAV_TRX (EMPCODE,LEAVE_CODE,DATE,YEAR,MONTH,PERIOD,CYCLE,C_L_TYPE,APPROVED,DAY,HOUR,AM_PM,SHIFT,HR_RECOMMEND,ID,LOG_MSG) ";
                    // YEAR and MONTH are inserted without quotes, so they must be numeric strings.
                    // CYCLE 'E', C_L_TYPE 'C' and APPROVED 'Y' are fixed values.
                    sSql += " values ('" + EscapeSqlLiteral(sEmpNo) + "','" + EscapeSqlLiteral(sLeaveCode) + "','" + sDate + "'," + sYear + "," + sMonth + ",'" + sPeriod + "','E','C','Y'," + dDays.ToString() + ",0,'" + sAmPm + "','',";
                    // LOG_MSG stamps the current time as yyyyMMddhhmmss; hh is the 12-hour clock.
                    sSql += "'0'," + iAutoSeq + ",'UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "')";
                    flag = DbConn.ExecuteNonQuery(sSql, false);
                    if (!flag)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }

                }

            }

            // Approved
            string sApproved = "Approved";
            // sApproved is set to "Approved" just above, so this block always runs. It stamps the
            // header's approval dates and day total, marks the form's transactions approved, then
            // recalculates entitlement.
            if (sApproved == "Approved")
            {
                string sAppr_Year = dStartDate.ToString("yyyy");
                string sAppr_Month = dStartDate.ToString("MM");
                string sAppr_Page=""; 
                string sChk_AppRef="";

                // The header's DAY receives the summed iNoOfDay, for example 1.5 for the three-day
                // example above.
                sSql = "update EMPLEAVE set APRROVED = 'Y' ,MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + 
                    "',APPROVED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "',DAY =  " + iNoOfDay + "where ID = " + iAutoSeq;
                flag = DbConn.ExecuteNonQuery(sSql, false);
                if (!flag)
                {
                    ErrMsg = DbConn.ErrMsg; return false;
                }
                sSql = "update LEAV_TRX set APPROVED = 'Y',LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where ID = " + iAutoSeq;
                flag = DbConn.ExecuteNonQuery(sSql, false);
                if (!flag)
                {
                    ErrMsg = DbConn.ErrMsg; return false;
                }
                
                Leave.lblVarBudget = sVarBudget;
                Leave.lblHiredDate = sHiredDate;
                Leave.lblLeaveScheme = sLeaveScheme;
                Leave.lblChangeDate = sChangeDate;
                Leave.Page = "";
                // The year is resolved again for the start date because the loop left sYear at the
                // last day's value. CalculateEntitlementLeaveAdd then runs for that year.
                if (!ADP1.GetAnnYearMonth(ref DbConn, sLeaveCode, dStartDate.ToString("dd/MM/yyyy"), out sYear, out sMonth, out sPage, out sRefFlag, Leave))
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }
                if (!ADP1.CalculateEntitlementLeaveAdd(ref DbConn, sYear, sEmpNo, sLeaveCode, ""))
                {
                    ErrMsg = DbConn.ErrMsg; return false;
                }
            }
            
            return true;
        }
        #endregion

        

        #region Adjustment Query Statement
        /// <summary>
        /// Loads every EMPLIEU row of the employee into DbConn.dbDataSet under sTableName.
        /// </summary>
        public bool GetAdjustmentData(ref DbConnect DbConn, string sTableName, string sEmpNo)
        {
            string sSql = string.Empty;
            sSql = "select * from EMPLIEU where emp_no = '"+EscapeSqlLiteral(sEmpNo)+"'";
            bool bResult = DbConn.OpenTable(sSql,sTableName);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        /// <summary>
        /// Runs the insert through FillReader, honouring bWithTrans, and closes any reader it
        /// returns. Every value, including day and balance, is written as a quoted string.
        /// </summary>
        public bool InsertEmployeeAdjustment(ref DbConnect DbConn, bool bWithTrans,
        string sEmpNo, string sLeaveCode, string sLeaveDate, string sLeaveDay, string sExpireDate,
        string sRemarks, string sApproval, string sBalance)
        {
            IDataReader iDr = null;
            string sSql = " insert into EMPLIEU (EMP_NO,LEAVE_CODE,LEAVE_DATE,LVDAY,EXPIRED_DATE,REMARKS,APPROVAL,BALANCE) VALUES " +
                "('" + EscapeSqlLiteral(sEmpNo) + "','" + EscapeSqlLiteral(sLeaveCode) + "','" + EscapeSqlLiteral(sLeaveDate) + "','" + EscapeSqlLiteral(sLeaveDay) + "','" + EscapeSqlLiteral(sExpireDate) + "'," +
                "'" + (sRemarks ?? "").Replace("'", "''") + "','" + EscapeSqlLiteral(sApproval) + "','" + EscapeSqlLiteral(sBalance) + "')";          

            bool bResult = DbConn.FillReader(sSql, bWithTrans, ref iDr);
            if (iDr != null) iDr.Close();
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        public bool DeleteEmployeeAdjustment(ref DbConnect DbConn, bool bWithTrans,
            string sId)
        {
            // Deletes the EMPLIEU row with this ID, inside the caller's transaction when
            // bWithTrans is true.
            string sSql = "delete from EMPLIEU WHERE ID='" + EscapeSqlLiteral(sId) + "' ";
            bool bResult = DbConn.ExecuteNonQuery(sSql, bWithTrans);
            if (!bResult) ErrMsg = DbConn.ErrMsg;
            return bResult;
        }

        #endregion

        /// <summary>
        /// Returns the EMP_NO for an employee ID. The result is empty when nothing matches or no
        /// reader came back, and when several rows match the last one read wins.
        /// </summary>
        public string GetEmployeeCodeById(ref DbConnect DbConn, bool bWithTrans,
           string sId)
        {
            string sEmpNo = string.Empty;
            string sSql = string.Empty;
            sSql = "select emp_no from employee where id ='" + EscapeSqlLiteral(sId) + "'";
            IDataReader iDr = null;
            bool bresult= DbConn.FillReader(sSql, bWithTrans, ref iDr);
            if (!bresult) ErrMsg = DbConn.ErrMsg;
            if (iDr == null) return sEmpNo;
            while (iDr.Read())
            {
                sEmpNo = iDr[0].ToString().Trim();
            }
            iDr.Close();
            return sEmpNo;
        }
        #endregion

        #region User Define Function
        public void HideUnhideForEnterprise(ref HtmlTableRow trEntpSetup, ref HtmlTableRow trEntpSetup2, 
            ref Label lblCompany, ref Label lblLvSchm, ref DropDownList ddlCompany, ref DropDownList ddlLvSchm) 
        {
            
            // Level "1" shows only the second-level row with its caption. Level "2" shows both
            // rows and sets both captions from the session descriptions followed by " : ". Any
            // other value hides both rows.
            if (ELeaveSession.SetEntpLvl == "1")
            {
                trEntpSetup.Visible = false;
                trEntpSetup2.Visible = true;
                lblLvSchm.Text = ELeaveSession.EntpGrp2Desc + " : ";
            }
            else if (ELeaveSession.SetEntpLvl == "2")
            {
                trEntpSetup.Visible = true;
                trEntpSetup2.Visible = true;
                lblCompany.Text = ELeaveSession.EntpGrp1Desc + " : ";
                lblLvSchm.Text = ELeaveSession.EntpGrp2Desc + " : ";
            }
            else
            {
                trEntpSetup.Visible = false;
                trEntpSetup2.Visible = false;
            }
        }


        /// <summary>
        /// Chooses the entitlement month into sMonth. It returns false when a rule set sMonth and
        /// true when no rule applied and sMonth is unchanged. Rules are tried in order and the
        /// first match wins.
        /// </summary>
        public bool GetEntMonth(ref string sMonth, LeaveClass objLeaveClass)
        {
            // && binds tighter than ||, so this reads as (session "1" and leave-level blank) or
            // leave-level "D". A leave-level "D" therefore forces December whatever the session
            // value.
            if (ELeaveSession.DecYtd == "1" && objLeaveClass.DecYtd == "" || objLeaveClass.DecYtd == "D")
            {
                sMonth = "12";
                return false;
            }
            else if (ELeaveSession.DecYtd == "2" && objLeaveClass.DecYtd == "")
            {
                // Half-year split: a start date in July to December gives "12", January to June
                // gives "06".
                if ((objLeaveClass.wdcStartDate.GetDate().Month) > 6)
                    sMonth = "12";
                else
                    sMonth = "06";
                return false;
            }
            else if (GetLastPeriodEntitlement(objLeaveClass.LeaveCode))
            {
                // A leave code whose own _decytd parameter is "1" also uses December.
                sMonth = "12";
                return false;
            }
            else
            {
                // Advance entitlement applies for levels 1 to 3. For level "3", a start date
                // before the recorded confirmation date turns it off.
                if (ELeaveSession.AdvEntLv == "1" || ELeaveSession.AdvEntLv == "2" || ELeaveSession.AdvEntLv == "3")
                {
                    bool bIsExceedConf = true;
                    if( ELeaveSession.AdvEntLv == "3" )
                    {
                        if (objLeaveClass.lblConfirmationDate != "")
                        {
                            DateTime dStart = objLeaveClass.wdcStartDate.GetDate();
                            DateTime dConfirm = objLeaveClass.lblConfirmationDate.GetDate();
                            if (dStart < dConfirm)
                            {
                                bIsExceedConf = false;
                            }
                        }
                    }

                    if (bIsExceedConf)
                    {
                        if (Misc.IsDouble(objLeaveClass.lblAdvEntLv))
                        { //Prevent Error if Not set any
                            // The month is advance months plus LoginSession.Month, capped at 12
                            // and zero-padded. Advance 2 in month 3 gives "05"; advance 11 in
                            // month 5 gives 16, which becomes "12". A value of 0 keeps the
                            // incoming sMonth but still caps, pads and returns false. A
                            // non-numeric lblAdvEntLv falls through to return true.
                            if (Convert.ToDouble(objLeaveClass.lblAdvEntLv) > 0)
                                sMonth = Convert.ToString(Convert.ToDouble(objLeaveClass.lblAdvEntLv) +
                                    Convert.ToDouble(LoginSession.Month));
                            if (Convert.ToDouble(sMonth) > 12) sMonth = "12";
                            if (Convert.ToDouble(sMonth) < 10 && sMonth.Length < 2) sMonth = "0" + sMonth;
                            return false;
                        }
                    }
                }
                else if (ELeaveSession.PeriodEnt != "" &&
                        (ELeaveSession.PeriodEntScheme == "" || Str.Contains(ELeaveSession.PeriodEntScheme, 
                        objLeaveClass.lblLeaveScheme, ',')))
                {
                    // This applies only when PeriodEnt is set and PeriodEntScheme is empty or
                    // lists the staff's leave scheme. Entries are ";"-separated as ddMM:ddMM:month
                    // in LoginSession.Year; for example "0101:3006:06;0107:3112:12" with a start
                    // of 15 March yields "06". The end date is inclusive through AddDays(1). A
                    // malformed entry throws, the loop ends, and the method returns true.
                    try
                    {
                        string[] sLines = ELeaveSession.PeriodEnt.Split(';');
                        for (int i = 0; i < sLines.Length; i++)
                        {
                            string[] sCols = sLines[i].Split(':');
                            DateTime Date1 = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(sCols[0].ToString().Substring(2, 2)), Convert.ToInt32(sCols[0].ToString().Substring(0, 2)));
                            DateTime Date2 = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(sCols[1].ToString().Substring(2, 2)), Convert.ToInt32(sCols[1].ToString().Substring(0, 2)));
                            if (objLeaveClass.wdcStartDate.GetDate() >= Date1 && objLeaveClass.wdcStartDate.GetDate() < Date2.AddDays(1))
                            {
                                sMonth = sCols[2];
                                return false;
                            }
                        }
                    }
                    catch { }
                }
                return true;
            }
        }

        /// <summary>
        /// Reads the eLeave parameter named leave code plus "_decytd" into the E_SETUP0 table of
        /// the shared DbConn dataset. It returns true only when the value is "1"; a failed query or
        /// missing row gives false.
        /// </summary>
        protected bool GetLastPeriodEntitlement(string sLeaveCode)
        {
            bool bYes = false;
            string sDecYtd=string.Empty;
            if( adpParameter.OpenTableParameterByParam( ref DbConn,false,"E_SETUP0","eLeave",sLeaveCode +"_decytd") &&
                DbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0 ) 
                sDecYtd = DbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["VALUE"].ToString().Trim();
            if( sDecYtd == "1" ) bYes = true;
            
            return bYes;
        }

        /// <summary>
        /// Maps a two-digit month "01" to "12" to text such as "Jan/2024". Any other input,
        /// including "1", gives an empty string.
        /// </summary>
        public static string GetMonthYearEmpLvtx(string Month, string Year)
        {
            if( Month == "01" ) return "Jan/"+Year;
            else if (Month == "02") return "Feb/" + Year;
            else if (Month == "03") return "Mar/" + Year;
            else if (Month == "04") return "Apr/" + Year;
            else if (Month == "05") return "May/" + Year;
            else if (Month == "06") return "Jun/" + Year;
            else if (Month == "07") return "Jul/" + Year;
            else if (Month == "08") return "Aug/" + Year;
            else if (Month == "09") return "Sep/" + Year;
            else if (Month == "10") return "Oct/" + Year;
            else if (Month == "11") return "Nov/" + Year;
            else if (Month == "12") return "Dec/" + Year;
            else return "";
        }

        #region BindElement
        /// <summary>
        /// Lists the filtered employees in a ListBox with EMP_NO as the value and EMP_NAME as the
        /// text. A non-empty Company adds an equality test on the session's EntpGrp1Field, and a
        /// non-empty LeaveScheme does the same on EntpGrp2Field.
        /// </summary>
        public bool BindDDLEmployee(ref DbConnect DbConn, LeaveClass objLeaveClass, ref ListBox lbEmp)
        {
            string sCompanyF = "";
            string sLeaveSchF = "";
            if (objLeaveClass.Company != "")
                sCompanyF = " AND " + ELeaveSession.EntpGrp1Field + "='" + objLeaveClass.Company + "' ";
            if (objLeaveClass.LeaveScheme != "")
                sLeaveSchF = " AND " + ELeaveSession.EntpGrp2Field + "='" + objLeaveClass.LeaveScheme + "' ";

            DataTable dtEmp = new DataTable();
            // These assignments replace the filters built just above with versions whose values
            // have their quotes doubled.
            sCompanyF = objLeaveClass.Company != "" ? " AND " + ELeaveSession.EntpGrp1Field + "='" + EscapeSqlLiteral(objLeaveClass.Company) + "' " : sCompanyF;
            sLeaveSchF = objLeaveClass.LeaveScheme != "" ? " AND " + ELeaveSession.EntpGrp2Field + "='" + EscapeSqlLiteral(objLeaveClass.LeaveScheme) + "' " : sLeaveSchF;
            if (!OpenTableEmployee(ref DbConn, sCompanyF, sLeaveSchF, ref dtEmp, 47)) return false;

            lbEmp.Items.Clear();
            foreach (DataRow row in dtEmp.Rows)
            {
                ListItem li = new ListItem();
                li.Value = row["EMP_NO"].ToString().Trim();
                li.Text = row["EMP_NAME"].ToString().Trim();
                lbEmp.Items.Add(li);                
            }
            dtEmp.Dispose();
            return true;
        }

        /// <summary>
        /// Drop-down version: each row is passed to FillDDLEmployee with number, alias and name.
        /// The method returns false at the first row that FillDDLEmployee rejects.
        /// </summary>
        public bool BindDDLEmployee(ref DbConnect DbConn, LeaveClass objLeaveClass, ref DropDownList ddlEmp)
        {
            string sCompanyF = "";
            string sLeaveSchF = "";
            if (objLeaveClass.Company != "")
                sCompanyF = " AND " + ELeaveSession.EntpGrp1Field + "='" + objLeaveClass.Company + "' ";
            if (objLeaveClass.LeaveScheme != "")
                sLeaveSchF = " AND " + ELeaveSession.EntpGrp2Field + "='" + objLeaveClass.LeaveScheme + "' ";

            DataTable dtEmp = new DataTable();
            sCompanyF = objLeaveClass.Company != "" ? " AND " + ELeaveSession.EntpGrp1Field + "='" + EscapeSqlLiteral(objLeaveClass.Company) + "' " : sCompanyF;
            sLeaveSchF = objLeaveClass.LeaveScheme != "" ? " AND " + ELeaveSession.EntpGrp2Field + "='" + EscapeSqlLiteral(objLeaveClass.LeaveScheme) + "' " : sLeaveSchF;
            if (!OpenTableEmployee(ref DbConn, sCompanyF, sLeaveSchF, ref dtEmp, 48)) return false;

            ddlEmp.Items.Clear();
            foreach (DataRow row in dtEmp.Rows)
            {
                if (!FillDDLEmployee(row["EMP_NO"].ToString().Trim(), row["EMP_ALIAS"].ToString().Trim(), row["EMP_NAME"].ToString().Trim(), ref ddlEmp))
                {
                    return false;
                }
            }
            dtEmp.Dispose();
            return true;
        }

        /// <summary>
        /// DataTable version: it builds the same company and scheme filters and returns the rows in
        /// a new dtEmployee without binding any control.
        /// </summary>
        public bool BindDDLEmployee(ref DbConnect DbConn, LeaveClass objLeaveClass, ref DataTable dtEmployee)
        {
            string sCompanyF = "";
            string sLeaveSchF = "";
            if (objLeaveClass.Company != "")
                sCompanyF = " AND " + ELeaveSession.EntpGrp1Field + "='" + objLeaveClass.Company + "' ";
            if (objLeaveClass.LeaveScheme != "")
                sLeaveSchF = " AND " + ELeaveSession.EntpGrp2Field + "='" + objLeaveClass.LeaveScheme + "' ";

            sCompanyF = objLeaveClass.Company != "" ? " AND " + ELeaveSession.EntpGrp1Field + "='" + EscapeSqlLiteral(objLeaveClass.Company) + "' " : sCompanyF;
            sLeaveSchF = objLeaveClass.LeaveScheme != "" ? " AND " + ELeaveSession.EntpGrp2Field + "='" + EscapeSqlLiteral(objLeaveClass.LeaveScheme) + "' " : sLeaveSchF;

            // For admin access, each extra clause is added only when its token is present. The
            // clause text comes from ELeaveSession. An AccessCompany of "A,B" becomes COMPANY_CODE
            // in ('A','B').
            if (LoginSession.ELeaveAccess == "admin")
            {
                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("DefineQuery")))
                    sLeaveSchF += " AND " + new QueryAdapter().GetSubQuery(ref DbConn, ELeaveSession.DefineQuery);

                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("UserACQuery")))
                    sLeaveSchF += " AND " + new QueryAdapter().GetSubQuery(ref DbConn, "PQUERY", ELeaveSession.UserACQuery);

                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("AccessCompany")))
                    sLeaveSchF += " AND COMPANY_CODE in ('" + EscapeSqlLiteral(ELeaveSession.AccessCompany).Replace(",", "','") + "')";
            }

            dtEmployee = new DataTable();
            return OpenTableEmployee(ref DbConn, sCompanyF, sLeaveSchF, ref dtEmployee, 47);
        }
        
        /// <summary>
        /// Clears LeaveCode and sets Field so GetDRCode returns code and description for all codes;
        /// these changes remain on the caller's objLeaveClass. An optional "&lt;default&gt;" first
        /// item has an empty value, and the other items show "CODE - DESC".
        /// </summary>
        public bool BindDDLLeaveCode(ref DbConnect DbConn, LeaveClass objLeaveClass,
            bool bShowDefault, ref ListBox lbLvCd) 
        {
            DataTable dtLeaveCode = new DataTable();
            int iNoOfRecord=0;

            objLeaveClass.LeaveCode = "";
            objLeaveClass.Field = " [CODE],[DESC] ";
            if (!GetDRCode(ref DbConn, ref dtLeaveCode, objLeaveClass, ref iNoOfRecord)) return false;
            
            lbLvCd.Items.Clear();
            if (bShowDefault)
            {
                ListItem defaultLi = new ListItem();
                defaultLi.Value = "";
                defaultLi.Text = "<default>";
                lbLvCd.Items.Add(defaultLi);
            }
            foreach (DataRow row in dtLeaveCode.Rows)
            {
                ListItem li = new ListItem();
                li.Value = row["CODE"].ToString().Trim();
                li.Text = row["CODE"].ToString().Trim() + " - " + row["DESC"].ToString().Trim();
                lbLvCd.Items.Add(li);                                                            
            }
            dtLeaveCode.Dispose();
            return true;         
        }

        public bool BindDDLLeaveCode(ref DbConnect DbConn, LeaveClass objLeaveClass,
            bool bShowDefault, ref DropDownList ddlLvCd)
        {
            DataTable dtLeaveCode = new DataTable();
            int iNoOfRecord = 0;

            objLeaveClass.LeaveCode = "";
            objLeaveClass.Field = " [CODE],[DESC] ";
            if (!GetDRCode(ref DbConn, ref dtLeaveCode, objLeaveClass, ref iNoOfRecord)) return false;

            ddlLvCd.Items.Clear();
            if (bShowDefault)
            {
                ListItem defaultLi = new ListItem();
                defaultLi.Value = "";
                defaultLi.Text = "<default>";
                ddlLvCd.Items.Add(defaultLi);
            }
            foreach (DataRow row in dtLeaveCode.Rows)
            {
                // A non-empty ddlLeaveCode works as a comma-separated list of allowed codes; when
                // it is empty, every code is added.
                if (string.IsNullOrEmpty(objLeaveClass.ddlLeaveCode) || Str.Contains(objLeaveClass.ddlLeaveCode, row["CODE"].ToTrim(), ','))
                    FillDDLFromCodeTbl(row["CODE"].ToString().Trim(), row["DESC"].ToString().Trim(), ref ddlLvCd);
            }
            dtLeaveCode.Dispose();
            return true;
        }

        /// <summary>
        /// Uses the same GetDRCode setup and leaves the rows in dtCode for the caller.
        /// </summary>
        public bool BindDDLLeaveCode(ref DbConnect DbConn, LeaveClass objLeaveClass,
            bool bShowDefault, ref DataTable dtCode)
        {
            int iNoOfRecord = 0;

            objLeaveClass.LeaveCode = "";
            objLeaveClass.Field = " [CODE],[DESC] ";
            if (!GetDRCode(ref DbConn, ref dtCode, objLeaveClass, ref iNoOfRecord)) return false;

            return true;
        }
        #endregion
        #endregion
    }
}
