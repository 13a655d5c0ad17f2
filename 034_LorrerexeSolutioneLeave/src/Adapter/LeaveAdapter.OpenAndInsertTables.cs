/*
 * Builds SQL statements for leave-related tables from the caller's arguments and runs them through
 * a DbConnect that the caller passes in by reference. Each method picks one statement by iQueryNo
 * and concatenates the values into the text. Most string values in the insert methods pass through
 * SqlStr, which doubles single quotes. Read methods return rows through a ref DataTable in one of
 * two ways: FillTable fills it directly, or OpenTable runs first and the table is then looked up
 * in DbConn.dbDataSet under a fixed name. Every method returns DbConn's success flag and copies
 * DbConn.ErrMsg into ErrMsg only on failure, so ErrMsg is meaningful only when the return value is
 * false.
 */
using System;
using System.Linq;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.Engine.Leave;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public partial class LeaveAdapter : ELeaveBasePage
    {
        #region EMPLOYEE
        #endregion
        #region EMP_PROMOTE

        /// <summary>
        /// Table : EMP_PROMOTE
        /// </summary>
        /// 
        public bool OpenTableLvEmpPromote(ref DbConnect DbConn, string sEmpNo, string sLeaveScheme, ref DataTable dtLvEmpPromote, int iQueryNo)
        {
            // All four queries filter on EMPCODE and sort by EFFECTIVE_DATE. Only query 2 reads
            // sLeaveScheme. Any other iQueryNo leaves the statement empty, and the empty statement
            // is still handed to DbConn.
            string sSqlStatement = "";
            // Query 3 keeps only rows with a non-empty, non-null LEAVE_SCHEME. Query 4 drops rows
            // with no EFFECTIVE_DATE and sorts descending, so row 0 of its result has the latest
            // effective date.
            if (iQueryNo == 1)
                sSqlStatement = "select * from LV_EMP_PROMOTE WHERE EMPCODE = '" + sEmpNo + "' order by [EFFECTIVE_DATE]";
            else if (iQueryNo == 2)
                sSqlStatement = "select * from LV_EMP_PROMOTE WHERE EMPCODE = '" + sEmpNo + "' AND LEAVE_SCHEME = '" + sLeaveScheme + "' order by [EFFECTIVE_DATE]";
            else if (iQueryNo == 3)
                sSqlStatement = "select * from LV_EMP_PROMOTE WHERE EMPCODE = '" + sEmpNo + "' AND (LEAVE_SCHEME <> '' AND LEAVE_SCHEME IS NOT NULL)  order by EFFECTIVE_DATE";
            else if (iQueryNo == 4)
                sSqlStatement = "select * from LV_EMP_PROMOTE WHERE EMPCODE = '" + sEmpNo + "' AND (EFFECTIVE_DATE <> '' AND EFFECTIVE_DATE IS NOT NULL ) order by EFFECTIVE_DATE DESC";
            // OpenTable gets the name dtLvEmpPromote, and the next line reads the result from
            // DbConn.dbDataSet under that same name, so the two strings must stay identical.
            bool bRet = DbConn.OpenTable(sSqlStatement, "dtLvEmpPromote");
            // The assignment runs even when bRet is false, so after a failure dtLvEmpPromote holds
            // whatever dbDataSet has under that name, or null if there is no such table.
            dtLvEmpPromote = DbConn.dbDataSet.Tables["dtLvEmpPromote"]; ;
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion
        #region PAYGRP_SHIFT
        /// <summary>
        /// Table : PAYGRP_SHIFT
        /// </summary>
        /// 
        public bool OpenTableLvPayGrpShift(ref DbConnect DbConn, string sPayGroup, ref DataTable dtLvpayGrpShift, int iQueryNo)
        {
            // Only query 1 exists. It lists the shift codes and descriptions of one pay group,
            // ordered by SHIFT.
            string sSqlStatement = "";
            if (iQueryNo == 1)
                sSqlStatement = "select SHIFT,SHIFT_DESCR from LV_PAYGRP_SHIFT where PAY_GROUP = '" + sPayGroup + "' order by SHIFT";

            // FillTable writes straight into the caller's dtLvpayGrpShift. This differs from the
            // OpenTable methods, which fetch a named table from dbDataSet afterwards.
            bool bRet = DbConn.FillTable(sSqlStatement, false, ref dtLvpayGrpShift);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion
        #region PAYGRP_SHIFT_EMPLOYEE
        /// <summary>
        /// Table : PAYGRP_SHIFT_EMPLOYEE 
        /// </summary>
        /// 
        public bool OpenTableLvPayGrpShiftEmployee(ref DbConnect DbConn, string sEmpNo, ref DataTable dtLvPayGrpShift_Employee, int iQueryNo)
        {
            string sSqlStatement = "";
            // Joins EMPLOYEE to LV_PAYGRP_SHIFT on PAY_GROUP, so the HOUR returned belongs to the
            // shift coded 'AL-FRI' in that employee's pay group. An employee whose pay group has
            // no such shift yields no rows.
            if (iQueryNo == 1)
                sSqlStatement = "select HOUR from LV_PAYGRP_SHIFT,EMPLOYEE where LV_PAYGRP_SHIFT.PAY_GROUP = EMPLOYEE.PAY_GROUP and EMPLOYEE.EMP_NO = '" + sEmpNo + "' and LV_PAYGRP_SHIFT.SHIFT = 'AL-FRI'";
            // The table name given here is read back from DbConn.dbDataSet on the next line and
            // must match it exactly.
            bool bRet = DbConn.OpenTable(sSqlStatement, "dtLvPayGrpShift_Employee");
            dtLvPayGrpShift_Employee = DbConn.dbDataSet.Tables["dtLvPayGrpShift_Employee"]; ;
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion
        #region SWAP_CLD
        /// <summary>
        /// Table : LV_SWAP_CLD 
        /// </summary>
        /// 
        public bool OpenTableLvSwapCld(ref DbConnect DbConn, string sEmpNo, ref DataTable dtLvSwapCld, int iQueryNo)
        {
            string sSqlStatement = "";
            // Query 1 finds the rows an employee raised. Query 2 treats sEmpNo as a supervisor and
            // pairs each supervisor column with one STATUS value: SUPERVISOR_CODE with '0',
            // SUPERVISOR_CODE2 with '1', SUPERVISOR_CODE3 with '2' and SUPERVISOR_CODE4 with '3'.
            // A row therefore appears only for the supervisor whose slot matches its current
            // STATUS.
            if (iQueryNo == 1)
                sSqlStatement = "select * from LV_SWAP_CLD where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 2)
                sSqlStatement = "select * from LV_SWAP_CLD where (SUPERVISOR_CODE = '" + sEmpNo + "' AND STATUS = '0') OR   (SUPERVISOR_CODE2 = '" + sEmpNo + "' AND STATUS = '1') OR (SUPERVISOR_CODE3 = '" + sEmpNo + "' AND STATUS = '2') OR  (SUPERVISOR_CODE4 = '" + sEmpNo + "' AND STATUS = '3') ";
            // This overload fills the caller's table directly through FillTable. The LeaveClass
            // overload below loads through OpenTable instead.
            bool bRet = DbConn.FillTable(sSqlStatement, false, ref dtLvSwapCld);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Overload that takes a LeaveClass whose ddlEmployee, wdcStartDate, wdcEndDate and Status
        /// values feed queries 3 and 4. Its result is read from the dtLvSwapCld entry of
        /// DbConn.dbDataSet.
        /// </summary>
        public bool OpenTableLvSwapCld(ref DbConnect DbConn, string sEmpNo, LeaveClass objLeaveClass, ref DataTable dtLvSwapCld, int iQueryNo)
        {
            string sSqlStatement = "";
            // Query 2 reuses sEmpNo as the row ID and places it unquoted, so it must be numeric
            // text. Query 3 needs an exact match on employee, swap partner, both dates and status.
            // Query 4 matches rows where the employee is on either side and either date matches,
            // skipping STATUS 'Y' and 'N'. For example, a row with DATE1 equal to wdcStartDate but
            // a different DATE2 still matches query 4.
            if (iQueryNo == 1)
                sSqlStatement = "select * from LV_SWAP_CLD where EMP_NO = '" + sEmpNo + "'";
            else if (iQueryNo == 2)
                sSqlStatement = "select * from LV_SWAP_CLD where ID = " + sEmpNo + "";
            else if (iQueryNo == 3)
                sSqlStatement = "select * from LV_SWAP_CLD where EMP_NO = '" + sEmpNo + "' AND SWAP_EMP_NO='" + objLeaveClass.ddlEmployee + "'  AND DATE1='" + objLeaveClass.wdcStartDate + "' AND DATE2='" + objLeaveClass.wdcEndDate + "' AND STATUS = '" + objLeaveClass.Status + "'";
            else if (iQueryNo == 4)
                sSqlStatement = "select * from LV_SWAP_CLD where (EMP_NO = '" + sEmpNo + "' OR SWAP_EMP_NO='" + sEmpNo + "')  AND (DATE1='" + objLeaveClass.wdcStartDate + "' OR DATE2='" + objLeaveClass.wdcEndDate + "') AND STATUS <> 'Y' AND STATUS <> 'N'";

            // The table name passed here must equal the name read from dbDataSet on the next line.
            bool bRet = DbConn.OpenTable(sSqlStatement, "dtLvSwapCld");
            dtLvSwapCld = DbConn.dbDataSet.Tables["dtLvSwapCld"]; ;
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion
        #region PGRP_TRX
        /// <summary>
        /// Table : PGRP_TRX
        /// </summary>
        /// 
        public bool OpenTablePgrpTrx(ref DbConnect DbConn, string sDate, string sPayGrp, ref DataTable dtPgrpTrx, int iQueryNo)
        {
            string sSqlStatement = "";
            // Both queries select the PGRP_TRX row of the pay group whose START_DATE to END_DATE
            // range contains sDate. Query 2 also derives CYCLE: 'M' when MID_DATE is on or after
            // sDate, else 'E'. For a period with MID_DATE on the 15th, an sDate on the 10th or the
            // 15th gives 'M', and one on the 20th gives 'E'.
            if (iQueryNo == 1)
                sSqlStatement = "select PERIOD from PGRP_TRX where PAY_GROUP = '" + sPayGrp + "' and START_DATE <= '" + sDate + "' and END_DATE >= '" + sDate + "'";
            else if (iQueryNo == 2)
                sSqlStatement = "select PERIOD,  CASE  WHEN MID_DATE >= '" + sDate + "' THEN 'M'  ELSE 'E'  END as CYCLE  from PGRP_TRX where PAY_GROUP = '" + sPayGrp + "' and START_DATE <= '" + sDate + "' and END_DATE >= '" + sDate + "'";

            bool bRet = DbConn.OpenTable(sSqlStatement, "dtPgrpTrx");
            // As in the other OpenTable methods, the table is read back whether or not bRet is
            // true.
            dtPgrpTrx = DbConn.dbDataSet.Tables["dtPgrpTrx"];
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion
        #region PUBLIC
        /// <summary>
        /// Table : PUBLIC
        /// </summary>
        /// 
        public bool OpenTablePublic(ref DbConnect DbConn, string sDate, string sState, ref DataTable dtPublic, int iQueryNo)
        {
            // sDate is a date in queries 1, 2, 3 and 6 but a FINPERIOD value in query 5, and query
            // 4 ignores both arguments. Query 3 is the only branch that doubles quotes in sState.
            // sState.Trim() and sState.Replace throw NullReferenceException on null, so queries 3,
            // 5 and 6 need a non-null state.
            string sSqlStatement = "";
            // Query 1 treats empty, null and 'NONE' STATE as state-less holidays. Query 2 takes
            // only the given state. Query 3 returns both sets together, so a state-less holiday
            // and a state holiday on the same date each give a row.
            if (iQueryNo == 1)
                sSqlStatement = "select [DESC] from [PUBLIC] where DATE = '" + sDate + "' and (STATE = '' or STATE is null or STATE = 'NONE')";
            else if (iQueryNo == 2)
                sSqlStatement = "select [DESC] from [PUBLIC] where DATE = '" + sDate + "' and STATE = '" + sState + "'";
            else if (iQueryNo == 3)
                sSqlStatement = "select [DESC] from [PUBLIC] where DATE = '" + sDate + "' and (STATE = '' or STATE is null or STATE = 'NONE' or STATE = '" + sState.Replace("'", "''") + "')";
            else if (iQueryNo == 4)
                sSqlStatement = "SELECT DISTINCT FINPERIOD FROM [PUBLIC] ORDER BY FINPERIOD";
            else if (iQueryNo == 5)
            {
                // A blank or all-space sState selects rows with null or empty STATE. Unlike
                // queries 1 and 3, this branch does not count 'NONE' as state-less. Rows are
                // returned by date within the financial period.
                if (sState.Trim() == "")
                    sSqlStatement = "SELECT [Date] ,[Desc]  FROM [PUBLIC] WHERE FINPERIOD = '" + sDate + "' and (STATE is null or STATE = '' ) ORDER BY [DATE]";
                else
                    sSqlStatement = "SELECT [Date] ,[Desc]  FROM [PUBLIC] WHERE FINPERIOD = '" + sDate + "' and STATE = '" + sState + "' ORDER BY [DATE]";
            }
            else if (iQueryNo == 6)
            {
                // Query 6 returns whole rows for one date, with the same blank-state rule as query
                // 5, ordered by FINPERIOD.
                if (sState.Trim() == "")
                    sSqlStatement = "SELECT * FROM [PUBLIC] WHERE DATE = '" + sDate + "' and ( STATE = '' or STATE is null ) ORDER BY FINPERIOD";
                else
                    sSqlStatement = "SELECT * FROM [PUBLIC] WHERE DATE = '" + sDate + "' and STATE = '" + sState + "' ORDER BY FINPERIOD";
            }
            // Loaded into the dtPublic entry of DbConn.dbDataSet and read back under that name.
            bool bRet = DbConn.OpenTable(sSqlStatement, "dtPublic");
            dtPublic = DbConn.dbDataSet.Tables["dtPublic"];
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        } // OpenTablePublic
        #endregion
        #region LEAV_TRX
        #region ALLOCATE
        #endregion
        #region CODE
        #endregion
        #region EMPLIEU
        #endregion
        #region EMPLEAVE
        #endregion
        #region EMP_LVTX
        #endregion
        #region LEAV_TRX
        #endregion
        #endregion
        #region PRORATEALLOCATE
        /// <summary>
        /// Table : PRORATEALLOCATE
        /// </summary>
        /// 
        public bool OpenTableProrateAllocate(ref DbConnect DbConn, string sCompany, string sLeaveScheme, string sYear, string sLeaveCode, string sNationality, ref DataTable dtLeavPolicy, int iQueryNo)
        {
            // Matches all five keys at once and trims only sLeaveCode and sYear. Rows come back in
            // ID order into the caller's dtLeavPolicy.
            string sSqlStatement = "";
            if (iQueryNo == 1)
                sSqlStatement = "select * from PRORATEALLOCATE where LEAVE_CODE = '" + sLeaveCode.Trim() + "' and YEAR = '" + sYear.Trim() + "' AND COMPANY_CODE = '" + sCompany + "' AND LEAVE_SCHEME='" + sLeaveScheme + "' AND NATIONALITY='" + sNationality + "' order by [ID]";

            // FillTable fills the caller's table directly, so nothing is looked up in dbDataSet
            // afterwards.
            bool bRet = DbConn.FillTable(sSqlStatement, false, ref dtLeavPolicy);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        } // OpenTableProrateAllocate
        #endregion
        #region QUERY
        /// <summary>
        /// Table : QUERY
        /// </summary>
        /// 
        public bool OpenTableQuery(ref DbConnect DbConn, string sQuery, ref DataTable dtQuery, int iQueryNo)
        {
            // Fetches the QUERY rows stored under one CODE, in ID order.
            string sSqlStatement = "";
            if (iQueryNo == 1)
                sSqlStatement = "select * from QUERY where CODE = '" + sQuery + "' order by ID";

            // The entry name dtQuery is also used by the first OpenTableQueryCutOff overload, so
            // both methods read from the same entry of DbConn.dbDataSet.
            bool bRet = DbConn.OpenTable(sSqlStatement, "dtQuery");
            dtQuery = DbConn.dbDataSet.Tables["dtQuery"];
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion
        #region QUERYCUTOFF
        /// <summary>
        /// Table : QUERYCUTOFF
        /// </summary>
        /// 
        /// 
        
        public bool OpenTableQueryCutOff(ref DbConnect DbConn, string sDesc, string sField, ref DataTable dtQuery, int iQueryNo)
        {
            string sSqlStatement = "";
            // Query 1 ignores both arguments and lists each distinct DESC once. Query 2 returns
            // all rows of one DESC, and query 3 narrows them to one FIELD, both in ID order.
            if (iQueryNo == 1)
                sSqlStatement = "select DISTINCT([DESC]) from QUERYCUTOFF";
            else if (iQueryNo == 2)
                sSqlStatement = "select * from QUERYCUTOFF WHERE [DESC] = '" + sDesc + "' order by [ID]  ";
            else if (iQueryNo == 3)
                sSqlStatement = "select * from QUERYCUTOFF WHERE [DESC] = '" + sDesc + "' AND [FIELD] = '" + sField + "' order by [ID]  ";
            bool bRet = DbConn.OpenTable(sSqlStatement, "dtQuery");
            dtQuery = DbConn.dbDataSet.Tables["dtQuery"];
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        } // OpenTableQueryCutOff
        /// <summary>
        /// Overload without sField whose only query matches query 2 above. It fills the caller's
        /// table directly through FillTable rather than through the shared dtQuery entry.
        /// </summary>
        public bool OpenTableQueryCutOff(ref DbConnect DbConn, string sDesc, ref DataTable dtQuery, int iQueryNo)
        {
            string sSqlStatement = "";
            if (iQueryNo == 1)
                sSqlStatement = "select * from QUERYCUTOFF WHERE [DESC] = '" + sDesc + "' order by [ID] ";
            bool bRet = DbConn.FillTable(sSqlStatement, false, ref dtQuery);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        } // OpenTableQueryCutOff
        #endregion
        #region SETUP
        /// <summary>
        /// Table : SETUP
        /// </summary>
        /// 
        public bool OpenTableSetup(ref DbConnect DbConn, string sSupList, ref DataTable dtSetup, int iQueryNo)
        {
            string sSqlStatement = "";
            // sSupList is placed inside IN ('...'), so several IDs must already be joined with
            // ',': for example, E1','E2 gives IN ('E1','E2'). Queries 1 and 3 drop rows with empty
            // or null EMPCOM and rows of LoginSession.Company, leaving other companies' entries
            // sorted by company and then name. Query 2 treats sSupList as one EMPID.
            if (iQueryNo == 1)
                sSqlStatement = "select EMPID,EMPNAME,EMPCOM from SETUP where EMPCOM is not null and EMPCOM <> '' and EMPCOM <> '" + LoginSession.Company + "' and EMPID in ('" + sSupList + "') order by EMPCOM,EMPNAME";
            else if (iQueryNo == 2)
                sSqlStatement = "select EMPID,EMPCOM from SETUP where EMPID = '" + sSupList + "'";
            else if (iQueryNo == 3)
                sSqlStatement = "select EMPID,EMPNAME,EMPCOM from SETUP where EMPCOM is not null and EMPCOM <> '' and EMPCOM <> '" + LoginSession.Company + "' order by EMPCOM,EMPNAME";
            bool bRet = DbConn.OpenTable(sSqlStatement, "dtSetup");
            dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }// OpenTableSetup
        #endregion
        #region STDATE
        /// <summary>
        /// Table : STDATE
        /// </summary>
        /// 
        public bool OpenTableStDate(ref DbConnect DbConn, string sDate, string sState, ref DataTable dtSTDate, int iQueryNo)
        {
            string sSqlStatement = "";
            // Returns WORKCODE for one date. Query 1 reads rows with no state (empty, null or
            // 'NONE') and query 2 reads rows of exactly sState, mirroring queries 1 and 2 of
            // OpenTablePublic.
            if (iQueryNo == 1)
                sSqlStatement = "select WORKCODE from STDATE where DATE = '" + sDate + "' and (STATE_CODE = '' or STATE_CODE is null or STATE_CODE = 'NONE')";
            else if (iQueryNo == 2)
                sSqlStatement = "select WORKCODE from STDATE where DATE = '" + sDate + "' and STATE_CODE = '" + sState + "'";
            bool bRet = DbConn.OpenTable(sSqlStatement, "dtSTDate");
            dtSTDate = DbConn.dbDataSet.Tables["dtSTDate"];
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        } // OpenTableStDate
        #endregion

        
        #region LEAV_TRX

        #region ALLOCATE
        /// <summary>
        /// Table : ALLOCATE
        /// </summary>
        /// 
        public bool InsertTableAllocate(ref DbConnect DbConn, string sLvSchm, string sLvCode, string sFrom,
                                        string sTo, string sEnt, int iQueryNo)
        {
            string sSqlStatement = "";
            if (iQueryNo == 1)
            {
                sSqlStatement = "insert into ALLOCATE ([CODE], [FROM], [TO], ENTILEMENT, LEAVE_CODE) ";
                // Scheme and leave code are quoted through SqlStr. sFrom, sTo and sEnt go in bare,
                // so each must already be a valid SQL numeric literal such as 1, 12 or 14.5.
                sSqlStatement = sSqlStatement + " values ('" + SqlStr(sLvSchm) + "'," + sFrom + "," + sTo + "," + sEnt + ", '" + SqlStr(sLvCode) + "')";
            }

            bool bRet = DbConn.ExecuteNonQuery(sSqlStatement, false);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion

        #region CODE
        /// <summary>
        /// Table : CODE
        /// </summary>
        /// 
        public bool InsertTableCode(ref DbConnect DbConn, string sCat, string sLvSchm, string sSchmDesc, string sSchmSick, int iQueryNo)
        {
            string sSqlStatement = "";
            if (iQueryNo == 1)
            {
                sSqlStatement = "insert into CODE ([CODE], [CATEGORY], [DESC], LEAVE_IND) ";
                // sLvSchm becomes CODE, sCat becomes CATEGORY and sSchmSick becomes LEAVE_IND. All
                // four values are quoted and passed through SqlStr.
                sSqlStatement = sSqlStatement + " values ('" + SqlStr(sLvSchm) + "','" + SqlStr(sCat) + "','" + SqlStr(sSchmDesc) + "','" + SqlStr(sSchmSick) + "')";
            }
            bool bRet = DbConn.ExecuteNonQuery(sSqlStatement, false);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion

        #region EMPLIEU
        public bool InsertTableEmpLieu(ref DbConnect DbConn, string sDay, string sHour, string sAmPm, string sEmpNo, string sLeaveDate, string sExpireddate, LeaveClass objLeaveClass, int iQueryNo)
        {
            string sSqlStatement = "";
            if (iQueryNo == 1)
            {
                // minutes starts as the day count and switches to the hour count when
                // objLeaveClass.lblMethod is "H". It is written as BALANCE, so a new row's balance
                // is counted in the method's own unit: sDay 1 and sHour 8 with method "H" give
                // BALANCE 8, and with any other method give BALANCE 1.
                string minutes = sDay;
                if (objLeaveClass.lblMethod == "H")
                    minutes = sHour;
                // The literal text "null" stays unquoted, so EXPIRED_DATE is stored as SQL NULL.
                // Any other value is escaped and wrapped in quotes.
                if (sExpireddate != "null")
                    sExpireddate = "'" + SqlStr(sExpireddate) + "'";
                sSqlStatement = "insert into EMPLIEU (EMP_NO,LEAVE_CODE,LEAVE_DATE,EXPIRED_DATE,LVDAY,LVHOUR,AMPM,APPROVAL,TAKEN,BALANCE,ETC_LINK,ADJU_TYPE) ";
                // APPROVAL 'Y', TAKEN 0, ETC_LINK 'L' and ADJU_TYPE '1' are fixed. sDay and sHour
                // go in unquoted and must be numeric text.
                sSqlStatement = sSqlStatement + " values ('" + SqlStr(sEmpNo) + "','" + SqlStr(objLeaveClass.ddlLeaveCode) + "','" + SqlStr(sLeaveDate) + "'," + sExpireddate + "," + sDay + "," + sHour + ",'" + SqlStr(sAmPm) + "','Y',0," + minutes + ",'L','1')";
            }



            bool bRet = DbConn.ExecuteNonQuery(sSqlStatement, false);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;

        }
        #endregion

        #region EMPLEAVE
        public bool InsertTableEmpLeave(ref DbConnect DbConn, string sEmpNo, string sCboLeaveCode, string sPeriod, string sYear, string sMonth, string sStartDate, string sEndDate, string dTotalDays, string dTotalHours, string sAMPM, 
                                        string sRemarks, string sReference, string sFamily, string sChild, string sSupervisorCode, string sSupervisorCode2, string sSupervisorCode3,
                                       string sStandIn, string sStandIn2, string sStandIn3, string sEmailCcOnApprove, string sEmailCcOnApply, string sTemp1, string sTemp2, string sTemp3,
                                       string sStandIn_2, string sStandIn2_2, string sStandIn3_2, string sStandIn_3, string sStandIn2_3, string sStandIn3_3, string sShift,
                                       string sTimeIn, string sTimeOut, string sSent, string sEmpLeaveStatus, LoginToken tokenLogin, int iQueryNo)
        {
            string sSqlStatement = "";
            if (iQueryNo == 1)
            {
                // dTotalDays, dTotalHours, sTimeIn, sTimeOut and sSent are placed unquoted in
                // every branch, so each must already be a complete SQL literal. All three branches
                // write the same fixed and derived columns described below.
                sSqlStatement = "insert into EMPLEAVE (EMPCODE,LEAVE_CODE,PERIOD,YEAR,MONTH,START_DATE,END_DATE,DAY,HOUR,AMPM,SEND_DATE,APPLIER,HR_RECOMMEND,REMARKS,REFERENCE,FAMILYACCOMPANIED,MATE,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,EMAIL_CC,EMAIL_CC2,TEMP1,TEMP2,TEMP3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,SENT,APRROVED) ";
                // Convert.ToInt16 turns an sMonth such as "03" into 3. It throws FormatException
                // or OverflowException for non-numeric or out-of-range text before anything
                // reaches the database. SEND_DATE is the current date in yyyy-MM-dd, APPLIER is
                // LoginSession.EmpNo rather than sEmpNo, HR_RECOMMEND starts at '0', and
                // sEmpLeaveStatus goes into the APRROVED column.
                sSqlStatement = sSqlStatement + "values ('" + SqlStr(sEmpNo.Trim()) + "','" + SqlStr(sCboLeaveCode.Trim()) + "','" + SqlStr(sPeriod) + "','" + SqlStr(sYear) + "','" + Convert.ToInt16(sMonth).ToString() + "','" + SqlStr(sStartDate) + "','" + SqlStr(sEndDate) + "'," + dTotalDays.ToString() + "," + dTotalHours.ToString() + ",'" + SqlStr(sAMPM.Trim()) + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + SqlStr(LoginSession.EmpNo) + "','0','" + SqlStr(sRemarks) + "','" + SqlStr(sReference) + "','" + SqlStr(sFamily) + "','" + SqlStr(sChild.Trim()) + "','" + SqlStr(sSupervisorCode) + "','" + SqlStr(sSupervisorCode2) + "','" + SqlStr(sSupervisorCode3) + "','" + SqlStr(sStandIn) + "','" + SqlStr(sStandIn2) + "','" + SqlStr(sStandIn3) + "','" + SqlStr(sEmailCcOnApprove) + "','" + SqlStr(sEmailCcOnApply) + "','" + SqlStr(sTemp1) + "','" + SqlStr(sTemp2) + "','" + SqlStr(sTemp3) + "','" + SqlStr(sStandIn_2) + "','" + SqlStr(sStandIn2_2) + "','" + SqlStr(sStandIn3_2) + "','" + SqlStr(sStandIn_3) + "','" + SqlStr(sStandIn2_3) + "','" + SqlStr(sStandIn3_3) + "','" + SqlStr(sShift.Trim()) + "'," + sTimeIn + "," + sTimeOut + "," + sSent + ",'" + SqlStr(sEmpLeaveStatus) + "')";
            }
            else if (iQueryNo == 2)
            {
                sSqlStatement = "insert into EMPLEAVE (CANNUID,EMPCODE,LEAVE_CODE,PERIOD,YEAR,MONTH,START_DATE,END_DATE,DAY,HOUR,AMPM,SEND_DATE,APPLIER,HR_RECOMMEND,REMARKS,REFERENCE,FAMILYACCOMPANIED,MATE,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,SENT,APRROVED) ";
                // Query 2 puts CANNUID first, taken unquoted from the trimmed sTemp1, and omits
                // EMAIL_CC, EMAIL_CC2 and TEMP1 to TEMP3. In this branch the two e-mail arguments,
                // sTemp2 and sTemp3 are therefore not written.
                sSqlStatement = sSqlStatement + "values (" + sTemp1.Trim() + ",'" + SqlStr(sEmpNo.Trim()) + "','" + SqlStr(sCboLeaveCode.Trim()) + "','" + SqlStr(sPeriod) + "','" + SqlStr(sYear) + "','" + Convert.ToInt16(sMonth).ToString() + "','" + SqlStr(sStartDate) + "','" + SqlStr(sEndDate) + "'," + dTotalDays.ToString() + "," + dTotalHours.ToString() + ",'" + SqlStr(sAMPM.Trim()) + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + SqlStr(LoginSession.EmpNo) + "','0','" + SqlStr(sRemarks) + "','" + SqlStr(sReference) + "','" + SqlStr(sFamily) + "','" + SqlStr(sChild.Trim()) + "','" + SqlStr(sSupervisorCode) + "','" + SqlStr(sSupervisorCode2) + "','" + SqlStr(sSupervisorCode3) + "','" + SqlStr(sStandIn) + "','" + SqlStr(sStandIn2) + "','" + SqlStr(sStandIn3) + "','" + SqlStr(sStandIn_2) + "','" + SqlStr(sStandIn2_2) + "','" + SqlStr(sStandIn3_2) + "','" + SqlStr(sStandIn_3) + "','" + SqlStr(sStandIn2_3) + "','" + SqlStr(sStandIn3_3) + "','" + SqlStr(sShift.Trim()) + "'," + sTimeIn + "," + sTimeOut + "," + sSent + ",'" + SqlStr(sEmpLeaveStatus) + "')";

            }
            else if (iQueryNo == 3)
            {
                sSqlStatement = "insert into EMPLEAVE (CANNUID,EMPCODE,LEAVE_CODE,PERIOD,YEAR,MONTH,START_DATE,END_DATE,DAY,HOUR,AMPM,SEND_DATE,APPLIER,HR_RECOMMEND,REMARKS,REFERENCE,FAMILYACCOMPANIED,MATE,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,STIN,STIN2,STIN3,STIN_2,STIN2_2,STIN3_2,STIN_3,STIN2_3,STIN3_3,SHIFT,TIMEIN,TIMEOUT,SENT,MODIFIED_DATE,APRROVED) ";
                // Query 3 differs from query 2 only by MODIFIED_DATE, which is filled from the
                // trimmed, escaped sTemp2.
                sSqlStatement = sSqlStatement + "values (" + sTemp1.Trim() + ",'" + SqlStr(sEmpNo.Trim()) + "','" + SqlStr(sCboLeaveCode.Trim()) + "','" + SqlStr(sPeriod) + "','" + SqlStr(sYear) + "','" + Convert.ToInt16(sMonth).ToString() + "','" + SqlStr(sStartDate) + "','" + SqlStr(sEndDate) + "'," + dTotalDays.ToString() + "," + dTotalHours.ToString() + ",'" + SqlStr(sAMPM.Trim()) + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + SqlStr(LoginSession.EmpNo) + "','0','" + SqlStr(sRemarks) + "','" + SqlStr(sReference) + "','" + SqlStr(sFamily) + "','" + SqlStr(sChild.Trim()) + "','" + SqlStr(sSupervisorCode) + "','" + SqlStr(sSupervisorCode2) + "','" + SqlStr(sSupervisorCode3) + "','" + SqlStr(sStandIn) + "','" + SqlStr(sStandIn2) + "','" + SqlStr(sStandIn3) + "','" + SqlStr(sStandIn_2) + "','" + SqlStr(sStandIn2_2) + "','" + SqlStr(sStandIn3_2) + "','" + SqlStr(sStandIn_3) + "','" + SqlStr(sStandIn2_3) + "','" + SqlStr(sStandIn3_3) + "','" + SqlStr(sShift.Trim()) + "'," + sTimeIn + "," + sTimeOut + "," + sSent + ",'" + SqlStr(sTemp2.Trim()) + "','" + SqlStr(sEmpLeaveStatus) + "')";

            }

            bool bRet = DbConn.ExecuteNonQuery(sSqlStatement, false);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion

        #region EMP_LVTX
        public bool InsertTableEmpLvtx(ref DbConnect DbConn, string sEmpNo, string sLeaveCode, string sYear, string sMonth, double dEntDay,
                                       double dTotal, double dBF, double dEnt, double dEnt_1, double dTake, double dBalance,
                                       string sDesc, double dAdju, double dBF2, double dForfeit, int iQueryNo)
        {
            string sSqlStatement = "";
            if (iQueryNo == 1)
            {
                sSqlStatement = "insert into EMP_LVTX(FIN_PERIOD, EMPCODE, LEAVE_CODE, YEAR, MONTH, ENTITLE_DAY, TXTOTAL, TXBF, TXENTITLE, TXENTITLE_1, TXTAKE, TXBALANCE, [DESC], TXADJU,TXBF2,TXFORFEIT) ";
                // sYear fills both FIN_PERIOD and YEAR. Each double is written with ToString(),
                // which follows the current culture's number format. The text keys are trimmed and
                // escaped.
                sSqlStatement = sSqlStatement + "values ('" + SqlStr(sYear.Trim()) + "','" + SqlStr(sEmpNo.Trim()) + "','" + SqlStr(sLeaveCode.Trim()) + "','" + SqlStr(sYear.Trim()) + "','" + SqlStr(sMonth.Trim()) + "'," + dEntDay.ToString() + "," +
                                dTotal.ToString() + "," + dBF.ToString() + "," + dEnt.ToString() + "," + dEnt_1.ToString() + "," + dTake.ToString() + "," +
                                dBalance.ToString() + ",'" + SqlStr(sDesc.Trim()) + "'," + dAdju.ToString() + "," + dBF2.ToString() + "," + dForfeit.ToString() + ")";
            }

            bool bRet = DbConn.ExecuteNonQuery(sSqlStatement, false);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion

        #region PRORATEALLOCATE
        /// <summary>
        /// Table : PRORATEALLOCATE
        /// </summary>
        /// 
        public bool InsertTableProrateAllocate(ref DbConnect DbConn, string sCompany, string sLvScheme, string sYear, string sCboLeaveCode, string sNationality, string sMonth, string sEnt, int iQueryNo)
        {
            string sSqlStatement = "";
            if (iQueryNo == 1)
            {
                sSqlStatement = "insert into PRORATEALLOCATE (COMPANY_CODE, LEAVE_SCHEME,[YEAR], LEAVE_CODE, NATIONALITY, NO_OF_MONTHS, ENTITLEMENT ) ";
                // sMonth and sEnt go unquoted into NO_OF_MONTHS and ENTITLEMENT, so they must be
                // numeric text. Year and leave code are trimmed here, the same two fields
                // OpenTableProrateAllocate trims when reading.
                sSqlStatement = sSqlStatement + " values ('" + SqlStr(sCompany) + "','" + SqlStr(sLvScheme) + "','" + SqlStr(sYear.Trim()) + "','" + SqlStr(sCboLeaveCode.Trim()) + "','" + SqlStr(sNationality) + "'," + sMonth + "," + sEnt + ")";
            }

            bool bRet = DbConn.ExecuteNonQuery(sSqlStatement, false);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion

        #region LEAV_TRX
        public bool InsertTableLeavTrx(ref DbConnect DbConn, string sEmpNo, string sCboLeaveCode, string sDate, string sYear, string sMonth, string sPeriod, string sLeavTrxStatus, string dDay, string dShiftHour, string sAmPm, string sShift, string sId, int iQueryNo)
        {
            string sSqlStatement = "";
            if (iQueryNo == 1)
            {
                sSqlStatement = "insert into LEAV_TRX (EMPCODE,LEAVE_CODE,DATE,YEAR,MONTH,PERIOD,CYCLE,C_L_TYPE,APPROVED,DAY,HOUR,AM_PM,SHIFT,HR_RECOMMEND,ID,LOG_MSG) ";
                // CYCLE 'E', C_L_TYPE 'C' and HR_RECOMMEND '0' are fixed. sYear, sMonth, dDay,
                // dShiftHour and sId go in unquoted. LOG_MSG is "UID=ELEAVE DT:" plus a
                // yyyyMMddhhmmss stamp, and hh is the 12-hour clock, so 2 AM and 2 PM both write
                // 02.
                sSqlStatement = sSqlStatement + " values ('" + SqlStr(sEmpNo.Trim()) + "','" + SqlStr(sCboLeaveCode.Trim()) + "','" + SqlStr(sDate) + "'," + sYear +
                                "," + sMonth + ",'" + SqlStr(sPeriod) + "','E','C','" + SqlStr(sLeavTrxStatus) + "'," + dDay.ToString() + "," + dShiftHour.ToString() + ",'" + SqlStr(sAmPm) + "','" + SqlStr(sShift) + "','0'," + sId + ",'UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "')";
            }
            else if (iQueryNo == 2)
            {
                // Query 2 fixes LEAVE_CODE to 'ANNU' and does not use sCboLeaveCode, sAmPm or
                // sShift. Its arguments map to different columns than in query 1: sId to CANNUID,
                // 0 to DAY, dDay to HOUR, an empty SHIFT, and dShiftHour to ID.
                sSqlStatement = "insert into LEAV_TRX (CANNUID,EMPCODE,LEAVE_CODE,DATE,YEAR,MONTH,PERIOD,CYCLE,C_L_TYPE,APPROVED,DAY,HOUR,SHIFT,HR_RECOMMEND,ID,LOG_MSG) ";
                sSqlStatement = sSqlStatement + " values (" + sId.ToString() + ",'" + SqlStr(sEmpNo.Trim()) + "','ANNU','" + SqlStr(sDate) + "'," + sYear +
                    "," + sMonth + ",'" + SqlStr(sPeriod) + "','E','C','" + SqlStr(sLeavTrxStatus) + "',0," + dDay.ToString() + ",'','0'," + dShiftHour + ",'UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "')";
            }

            bool bRet = DbConn.ExecuteNonQuery(sSqlStatement, false);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion

        #region LEAVETRAVELINFO
        public bool InsertTableLeaveTravelInfo(ref DbConnect DbConn, string sId, string sEmpNo, string sCboLeaveCode, string sStartDate, string sTravelDate, string sTravelPlace, string sTravelInfo, string sTravelAddress, string sTravelPhone, int iQueryNo)
        {
            string sSqlStatement = "";
            if (iQueryNo == 1)
            {
                sSqlStatement = "insert into LEAVETRAVELINFO (ID,EMPCODE,LEAVE_CODE,START_DATE,TRAVELDATE,TRAVELPLACE,TRAVELINFO,TRAVELADDR,TRAVELPHONE) ";
                // sId is written unquoted as ID, so it must be numeric text. Only EMPCODE and
                // LEAVE_CODE are trimmed, and every text value goes through SqlStr.
                sSqlStatement = sSqlStatement + " values (" + sId.ToString() + ",'" + SqlStr(sEmpNo.Trim()) + "','" + SqlStr(sCboLeaveCode.Trim()) + "','" + SqlStr(sStartDate) + "','" + SqlStr(sTravelDate) + "','" + SqlStr(sTravelPlace) + "','" + SqlStr(sTravelInfo) + "','" + SqlStr(sTravelAddress) + "','" + SqlStr(sTravelPhone) + "')";
            }

            bool bRet = DbConn.ExecuteNonQuery(sSqlStatement, false);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion

        #region LEAVESET
        public bool InsertTableLeaveSet(ref DbConnect DbConn, string sPeriod, string dtStartDate, string dtEndDate, string sMetCA, string sCutOffDate,
                                            string sLvEnt, string sProMet, string sCurMet, string sCat, string sAlt, int iQueryNo)
        {
            string sSqlStatement = "";
            // This overload always leaves COMPANY_CODE, LEAVE_SCHEME and LEAVE_CODE as empty
            // strings. The overload below fills them from its arguments.
            if (iQueryNo == 1)
            {
                sSqlStatement = "insert into LEAVESET (COMPANY_CODE, LEAVE_SCHEME, LEAVE_CODE,PERIOD,START_DATE,END_DATE, METHOD_C_A, CUT_OFF_DATE, LEAVE_ENTITLEMENT, PRORATE_METHOD, CURRENT_METHOD, CATEGORY, ALTERNATE) ";
                sSqlStatement += " values ( ";
                sSqlStatement += " '' ";
                sSqlStatement += ",'' ";
                sSqlStatement += ",'' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sPeriod) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(dtStartDate) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(dtEndDate) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sMetCA) + "' ";
                // Query 1 puts sCutOffDate unquoted into CUT_OFF_DATE, so the caller must pass a
                // complete SQL literal.
                sSqlStatement = sSqlStatement + ", " + sCutOffDate + " ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sLvEnt) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sProMet) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sCurMet) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sCat) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sAlt) + "' ";
                sSqlStatement += " )";
            }
            else if (iQueryNo == 2)
            {
                // Query 2 writes the same value quoted and escaped into CUT_OFF_QUERY instead of
                // CUT_OFF_DATE.
                sSqlStatement = "insert into LEAVESET (COMPANY_CODE, LEAVE_SCHEME, LEAVE_CODE,PERIOD,START_DATE,END_DATE, METHOD_C_A, CUT_OFF_QUERY, LEAVE_ENTITLEMENT, PRORATE_METHOD, CURRENT_METHOD, CATEGORY, ALTERNATE) ";
                sSqlStatement += " values ( ";
                sSqlStatement += " '' ";
                sSqlStatement += ",'' ";
                sSqlStatement += ",'' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sPeriod) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(dtStartDate) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(dtEndDate) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sMetCA) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sCutOffDate) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sLvEnt) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sProMet) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sCurMet) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sCat) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sAlt) + "' ";
                sSqlStatement += " )";
            }
            bool bRet = DbConn.ExecuteNonQuery(sSqlStatement, false);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Overload that supplies company, scheme and leave code. Its single query otherwise
        /// matches query 2 above, writing sCutOffDate quoted into CUT_OFF_QUERY.
        /// </summary>
        public bool InsertTableLeaveSet(ref DbConnect DbConn, string sCompany, string sLvSchm, string sLvCode, string sPeriod, string dtStartDate, string dtEndDate, string sMetCA, string sCutOffDate, string sLvEnt,
            string sProMet, string sCurMet, string sCat, string sAlt, int iQueryNo)
        {
            string sSqlStatement = "";
            if (iQueryNo == 1)
            {
                sSqlStatement = "insert into LEAVESET (COMPANY_CODE, LEAVE_SCHEME, LEAVE_CODE, PERIOD,START_DATE,END_DATE, METHOD_C_A, CUT_OFF_QUERY, LEAVE_ENTITLEMENT, PRORATE_METHOD, CURRENT_METHOD, CATEGORY, ALTERNATE) ";
                sSqlStatement += " values ( ";
                sSqlStatement = sSqlStatement + " '" + SqlStr(sCompany) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sLvSchm) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sLvCode) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sPeriod) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(dtStartDate) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(dtEndDate) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sMetCA) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sCutOffDate) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sLvEnt) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sProMet) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sCurMet) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sCat) + "' ";
                sSqlStatement = sSqlStatement + ",'" + SqlStr(sAlt) + "' ";
                sSqlStatement += " )";
            }
            bool bRet = DbConn.ExecuteNonQuery(sSqlStatement, false);
            if (!bRet)
                ErrMsg = DbConn.ErrMsg;

            return bRet;
        }
        #endregion

        #endregion

        /// <summary>
        /// Doubles every single quote so a value can sit inside a SQL string literal: it's becomes
        /// it''s. A null input returns null, and because C# concatenation treats null as empty, the
        /// surrounding quotes then produce ''.
        /// </summary>
        private static string SqlStr(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }
    }
}
