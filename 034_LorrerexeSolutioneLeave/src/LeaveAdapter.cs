/*
 * Builds SQL text by joining caller values into insert and update statements for the leave,
 * mail-log, email, calendar, allocation, code and service tables, then runs each one through
 * DbConnect.ExecuteNonQuery. Every method takes the shared DbConnect by reference and picks one
 * statement by iQueryNo. It returns the execution result and, on failure, copies DbConn.ErrMsg
 * into the page's ErrMsg so the caller can read the reason after a false return. Parameters are
 * often reused for other columns depending on iQueryNo, so the meaning of an argument is fixed by
 * the branch, not by its name. FixLinkage is the only multi-statement routine: it rebuilds
 * LEAV_TRX.ID links to EMPLEAVE.AUTOINC.
 */
using System;
using System.Data;
using System.Collections .Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

using Lorrerex .eSolution .Controls ;
using Lorrerex .DbUtil ;
using Lorrerex .WebUtil ;
using Lorrerex .eSolution .eLeave .Class ;

namespace Lorrerex.eSolution .eLeave .Adapter 
{
    public partial class LeaveAdapter : ELeaveBasePage 
    { 
        /// <summary>
        /// Records a leave-scheme assignment for an employee. Query 1 stores the effective date as
        /// quoted text. Query 2 leaves EFFECTIVE_DATE out of the column list, so that column gets
        /// whatever the table gives an omitted column.
        /// </summary>
        public bool InsertTableLvEmpPromote(ref DbConnect DbConn, string sEmpNo, string sLeaveScheme, string sEffectiveDate, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
            {
                SackSQL  = "insert into LV_EMP_PROMOTE (EMPCODE,LEAVE_SCHEME, EFFECTIVE_DATE) ";
                SackSQL += " values ( ";
                SackSQL += " '" + sEmpNo + "' ";
                SackSQL += ",'" + sLeaveScheme + "' ";
                SackSQL += ",'" + sEffectiveDate + "' ";
                SackSQL += " )";
            }
            else if (iQueryNo == 2)
            {
                SackSQL  = "insert into LV_EMP_PROMOTE (EMPCODE,LEAVE_SCHEME) ";
                SackSQL += " values ( ";
                SackSQL += " '" + sEmpNo + "' ";
                SackSQL += ",'" + sLeaveScheme + "' ";
                SackSQL += " )";
            }
            // An iQueryNo other than 1 or 2 leaves SackSQL empty, and that empty text is still
            // handed to ExecuteNonQuery; the same holds in every method below for unhandled query
            // numbers.
            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            // ErrMsg is only written on failure, so after a success it still holds any earlier
            // message.
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret; 
        }

        /// <summary>
        /// Inserts one swap request. The values come from LeaveClass members named after page
        /// controls: the two dates go to DATE1 and DATE2, ddlEmployee goes to SWAP_EMP_NO,
        /// lblReasonFlag goes to REMARK, and the four supervisor codes go to SUPERVISOR_CODE
        /// through SUPERVISOR_CODE4. Only query 1 builds a statement.
        /// </summary>
        public bool InsertTableLvSwapCld(ref DbConnect DbConn, string sEmpNo, LeaveClass objLeaveClass, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
            {
                SackSQL = "insert into LV_SWAP_CLD (EMP_NO,DATE1, DATE2,SWAP_EMP_NO,REMARK,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3,SUPERVISOR_CODE4,STATUS) ";
                SackSQL += " values ( ";
                SackSQL += " '" + sEmpNo + "' ";
                SackSQL += ",'" + objLeaveClass.wdcStartDate + "' ";
                SackSQL += ",'" + objLeaveClass.wdcEndDate + "' ";
                SackSQL += ",'" + objLeaveClass.ddlEmployee + "' ";
                SackSQL += ",'" + objLeaveClass.lblReasonFlag + "' ";
                SackSQL += ",'" + objLeaveClass.ddlSup1 + "' ";
                SackSQL += ",'" + objLeaveClass.ddlSup2 + "' ";
                SackSQL += ",'" + objLeaveClass.ddlSup3 + "' ";
                SackSQL += ",'" + objLeaveClass.ddlSup4 + "' ";
                SackSQL += ",'" + objLeaveClass .Status + "' ";
                SackSQL += " )";
            }
            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }


        /// <summary>
        /// Writes one MAILLOG row for a leave email. Queries 1 and 3 store sResult as CTYPE with an
        /// empty ERRORMSG. Queries 2 and 4 store 'Failed' as CTYPE and put sResult into ERRORMSG.
        /// Queries 1 and 2 log THEACTION 'Apply Leave'; 3 and 4 log 'Edit Details'. Query 5 is the
        /// only one that uses sCat, sTheAction and sTrans, and it writes sResult to both CTYPE and
        /// ERRORMSG.
        /// </summary>
        public bool InsertTableMailLog(ref DbConnect DbConn, string sCat, string sResult, string sEmpNo, string sLeaveCode, string sStartDate, string sId, string sSenderEmail, string sReceiverEmail, string sCarbonCopyEmail, string sRequest, string sTheAction, string sTrans, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
            {
                SackSQL  = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)";
                // CATEGORY and TRANS are fixed to 'eLeave' and 'Apply'. PERIOD and _CANCEL are
                // always empty. sRequest lands in the IP column. sId is the only value joined
                // without quotes, so it must be numeric text. THEDATE uses a fixed yyyy-MM-dd
                // format, but THETIME comes from ToShortTimeString and follows the current
                // culture.
                SackSQL += "values ('eLeave','" + sResult + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + sEmpNo + "','" + sLeaveCode + "','','" + sStartDate + "'," + sId + ",'" + sSenderEmail + "','" + sReceiverEmail + "','" + sCarbonCopyEmail + "','Apply Leave','Apply','','','" + sRequest + "')";
            }
            else if (iQueryNo == 2)
            {
                SackSQL  = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)";
                SackSQL += "values ('eLeave','Failed','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + sEmpNo + "','" + sLeaveCode + "','','" + sStartDate + "'," + sId + ",'" + sSenderEmail + "','" + sReceiverEmail + "','" + sCarbonCopyEmail + "','Apply Leave','Apply','','" + sResult + "','" + sRequest + "')";
            }
            else if (iQueryNo == 3)
            {
                SackSQL  = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)";
                SackSQL += "values ('eLeave','" + sResult + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + sEmpNo + "','" + sLeaveCode + "','','" + sStartDate + "'," + sId + ",'" + sSenderEmail + "','" + sReceiverEmail + "','" + sCarbonCopyEmail + "','Edit Details','Apply','','','" + sRequest + "')";
            }
            else if (iQueryNo == 4)
            {
                SackSQL  = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)";
                SackSQL += "values ('eLeave','Failed','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + sEmpNo + "','" + sLeaveCode + "','','" + sStartDate + "'," + sId + ",'" + sSenderEmail + "','" + sReceiverEmail + "','" + sCarbonCopyEmail + "','Edit Details','Apply','','" + sResult + "','" + sRequest + "')";
            }
            else if (iQueryNo == 5)
            {
                SackSQL  = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)";
                SackSQL += "values ('" + sCat + "','" + sResult + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + sEmpNo + "','" + sLeaveCode + "','','" + sStartDate + "'," + sId + ",'" + sSenderEmail + "','" + sReceiverEmail + "','" + sCarbonCopyEmail + "','" + sTheAction + "','" + sTrans + "','','" + sResult + "','" + sRequest + "')";
            }
            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Logs mail sent from the view-leave flow with THEACTION 'View Leave'. sAction goes to
        /// TRANS, and bCancel is written through bool.ToString as 'True' or 'False' into _CANCEL.
        /// Query 1 records sResult as CTYPE. Query 2 records 'Failed' as CTYPE and sResult as
        /// ERRORMSG.
        /// </summary>
        public bool InsertTableMailLog(ref DbConnect DbConn, string sResult, string sEmpNo, string sLeaveCode, string sStartDate, string sId, string sSenderEmail, string sReceiverEmail, string sMsgCc, string sAction, bool bCancel, string sRequest, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
            {
                SackSQL  = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)";
                SackSQL += "values ('eLeave','" + sResult + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + sEmpNo + "','" + sLeaveCode + "','','" + sStartDate + "'," + sId.ToString() + ",'" + sSenderEmail + "','" + sReceiverEmail + "','" + sMsgCc + "','View Leave','" + sAction + "','" + bCancel.ToString() + "','','" + sRequest + "')";
            }
            else if (iQueryNo == 2)
            {
                SackSQL  = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)";
                SackSQL += "values ('eLeave','Failed','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + sEmpNo + "','" + sLeaveCode + "','','" + sStartDate + "'," + sId + ",'" + sSenderEmail + "','" + sReceiverEmail + "','" + sMsgCc + "','View Leave','" + sAction + "','" + bCancel.ToString() + "','" + sResult + "','" + sRequest + "')";
            }
            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Queues one EMAIL row. MAIL_ID is a 12-digit yyMMddhhmmss timestamp followed directly by
        /// iId.ToString(). For example, iId 7 appends "7", and iId 7.5 appends "7.5". hh is the
        /// 12-hour clock hour, so 03 and 15 o'clock both print as 03.
        /// </summary>
        public bool InsertTableEmail(ref DbConnect DbConn, double iId, string sFrom, string sTo, string sCc, string sSubject, string sBody, int iQueryNo)
        {
            string SackSQL = "";
            // Only the subject and body pass through SqlText; the addresses are joined as given.
            if (iQueryNo == 1)
                SackSQL = "insert into EMAIL (MAIL_ID,MAIL_FROM,MAIL_TO,MAIL_CC,MAIL_SUBJECT,MAIL_BODY) values ('" + DateTime.Now.ToString("yyMMddhhmmss") + iId.ToString() + "','" + sFrom + "','" + sTo + "','" + sCc + "','" + SqlText(sSubject) + "','" + SqlText(sBody) + "')";
	
            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Adds one public-holiday row. sYear is stored as FINPERIOD. PUBLIC, DATE, DESC and STATE
        /// are bracketed because they clash with SQL Server keywords.
        /// </summary>
        public bool InsertTablePublic(ref DbConnect DbConn, string sDate, string sYear, string sState, string sDesc, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "insert into [PUBLIC] ( FINPERIOD, [DATE], [DESC], [STATE] ) values ('" + sYear + "','" + sDate + "','" + sDesc + "','" + sState + "')";

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Stores a single QUERYCUTOFF description; only query 1 builds a statement.
        /// </summary>
        public bool InsertTableQueryCutOff(ref DbConnect DbConn, string sDesc, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "insert into QUERYCUTOFF ( [DESC] ) values ('" + sDesc + "')";

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Updates one ALLOCATE band, matched by scheme CODE and row ID. FROM, TO, ENTILEMENT, BF
        /// and CURYR_BF are joined without quotes, so each string must be numeric SQL text. An
        /// empty one would leave the statement incomplete.
        /// </summary>
        public bool UpdateTableAllocate(ref DbConnect DbConn, string sLvSchm, string sID, string sFrom, string sTo, string sEnt, string sBF, string sCurBF, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "update ALLOCATE set [FROM] = " + sFrom + ", [TO] = " + sTo + ", [ENTILEMENT] = " + sEnt + ", [BF] = " + sBF + ", [CURYR_BF] = " + sCurBF + " where [CODE]= '" + sLvSchm + "' AND [ID] = " + sID ?? "";

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Query 1 edits the description and LEAVE_IND of a code within a category. Query 2 reuses
        /// sCat as the numeric row ID and overwrites the CODE value itself.
        /// </summary>
        public bool UpdateTableCode(ref DbConnect DbConn, string sCat, string sLvSchmCode, string sSchmDesc, string sSchmSick, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "update CODE set [DESC] = '" + sSchmDesc + "', LEAVE_IND = '" + sSchmSick + "' where CODE = '" + sLvSchmCode + "' AND CATEGORY = '" + sCat + "'";
            else if (iQueryNo == 2)
                SackSQL = "update CODE set CODE= '" + sLvSchmCode + "', [DESC] = '" + sSchmDesc + "'  where ID = " + sCat ?? "";

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Sets the work code of one employee calendar day, matched on EMP_NO and DATE.
        /// </summary>
        public bool UpdateTableEmpCld(ref DbConnect DbConn, string sEmpNo, string sDate, string sWorkCode, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "update EMP_CLD set WORKCODE = '" + sWorkCode + "' where EMP_NO = '" + sEmpNo + "' AND DATE = '" + sDate + "'";

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Marks one LEAV_TRX row approved. LOG_MSG records the fixed 'UID=ELEAVE DT:' prefix plus
        /// a yyyyMMddhhmmss stamp with the 12-hour clock hour, so the stamp does not tell morning
        /// from afternoon.
        /// </summary>
        public bool UpdateTableLeavTrx(ref DbConnect DbConn, string sId, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "update LEAV_TRX set APPROVED = 'Y',LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where ID = " + sId;

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Queries 1 and 2 touch every transaction whose ID equals sId or whose CANNUID equals
        /// sCannuId. Both are unquoted, so both must be numeric text. Query 3 reuses sId as an
        /// employee code and sHrRecommend as a date, and it changes a row to 'c' only when it is
        /// currently 'F'.
        /// </summary>
        public bool UpdateTableLeavTrx(ref DbConnect DbConn, string sId, string sHrRecommend, string sCannuId, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "update LEAV_TRX set HR_RECOMMEND = '" + sHrRecommend + "' ,LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where ID = " + sId + " or CANNUID = " + sCannuId;
            else if (iQueryNo == 2)
                SackSQL = "update LEAV_TRX set APPROVED = 'Y',LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where ID = " + sId + " or CANNUID = " + sCannuId;
            else if (iQueryNo == 3)
                SackSQL = "update LEAV_TRX set APPROVED = 'c',LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where EMPCODE = '" + sId + "' and DATE = '" + sHrRecommend + "' and APPROVED = 'F'";

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Rewrites the day fraction, AM/PM marker and period of an employee's transaction on one
        /// date. dDay is formatted with double.ToString, so 0.5 is written as DAY = 0.5 in cultures
        /// that use a dot.
        /// </summary>
        public bool UpdateTableLeavTrx(ref DbConnect DbConn, string sDate,string sEmpNo, string sAmPm, string sPeriod, double dDay, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "update LEAV_TRX set DAY = " + dDay.ToString() + ", AM_PM= '" + sAmPm + "', PERIOD = '" + sPeriod + "',LOG_MSG='UID=ELEAVE DT:" + DateTime.Now.ToString("yyyyMMddhhmmss") + "' where EMPCODE = '" + sEmpNo + "' and DATE = '" + sDate + "'";

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Relinks LEAV_TRX.ID to EMPLEAVE.AUTOINC. It runs only when the session's FixLinkage
        /// setting is "1". It returns nothing, so callers can only learn of a failed update through
        /// ErrMsg. A failed read exits silently.
        /// </summary>
        public void FixLinkage(ref DbConnect DbConn)
        {
            bool ret = true;
            if (ELeaveSession .FixLinkage == "1")
            {
                bool boolExecQry = false;
	
                DataTable MyDataTable = new DataTable();
                
                // The repair starts when any EMPLEAVE row has ID differing from AUTOINC. The
                // LEAV_TRX null-ID check below runs only if none is found.
                string SackSQL = "SELECT empcode FROM EMPLEAVE WHERE ID <> AUTOINC;";
                ret = DbConn.OpenTable(SackSQL, ref MyDataTable);
                if (!ret) return;

                if (MyDataTable != null && MyDataTable.Rows.Count > 0 )
                    boolExecQry = true;

                if (!boolExecQry)
                {
                    SackSQL = "SELECT empcode FROM LEAV_TRX WHERE ID IS NULL;";
                    // MyDataTable is reused by reference, so this second read replaces the rows of
                    // the first.
                    ret = DbConn.OpenTable(SackSQL, ref MyDataTable);
                    if (!ret) return;

                    if (MyDataTable != null && MyDataTable.Rows.Count > 0 )
                        boolExecQry = true;
                }

                if (boolExecQry)
                {
                    // All statements go as one batch. Every ID is first reset to 0, so rows that
                    // no pass matches stay 0.
                    SackSQL = "UPDATE LEAV_TRX SET ID = 0;";
                    // Pass one links single-day or shorter leave when the date falls in the range,
                    // the approval states agree and the AM/PM marker matches. Empty or null on
                    // both sides counts as a match. An empty EMPLEAVE approval matches a
                    // transaction marked 'c'.
                    SackSQL = SackSQL + "update leav_trx set ID = empleave.autoinc from empleave \r\n";
                    SackSQL = SackSQL + "                    where empleave.day <= 1 and empleave.empcode=leav_trx.empcode and \r\n";
                    SackSQL = SackSQL + "                    empleave.leave_code = leav_trx.leave_code and \r\n";
                    SackSQL = SackSQL + "                    empleave.start_date<=leav_trx.[date] and\r\n";
                    SackSQL = SackSQL + "                    empleave.end_date>=leav_trx.[date] and \r\n";
                    SackSQL = SackSQL + "                    ((empleave.APRROVED = LEAV_TRX.APPROVED) OR\r\n";
                    SackSQL = SackSQL + "                    ((empleave.APRROVED is null OR empleave.APRROVED ='') AND LEAV_TRX.APPROVED='c')) and\r\n";
                    SackSQL = SackSQL + "                    (empleave.AMPM=LEAV_TRX.AM_PM or ((empleave.AMPM is null or empleave.AMPM='') and\r\n";
                    SackSQL = SackSQL + "                    (LEAV_TRX.AM_PM is null or LEAV_TRX.AM_PM='')));";
	
                    // Pass two links leave longer than one day without the AM/PM test. It is not
                    // limited to ID = 0, so a multi-day leave covering the same date overwrites
                    // the link made in pass one.
                    SackSQL = SackSQL + "update leav_trx set ID = empleave.autoinc from empleave \r\n";
                    SackSQL = SackSQL + "                    where empleave.day > 1 and empleave.empcode=leav_trx.empcode and \r\n";
                    SackSQL = SackSQL + "                    empleave.leave_code = leav_trx.leave_code and \r\n";
                    SackSQL = SackSQL + "                    empleave.start_date<=leav_trx.[date] and\r\n";
                    SackSQL = SackSQL + "                    empleave.end_date>=leav_trx.[date] and \r\n";
                    SackSQL = SackSQL + "                    ((empleave.APRROVED = LEAV_TRX.APPROVED) OR\r\n";
                    SackSQL = SackSQL + "                    ((empleave.APRROVED is null OR empleave.APRROVED ='') AND LEAV_TRX.APPROVED='c'));";
	
	
                    // Pass three repeats pass one without the AM/PM test, but only for rows still
                    // at ID = 0. This order keeps it from replacing links already made by the
                    // stricter passes.
                    SackSQL = SackSQL + "update leav_trx set ID = empleave.autoinc from empleave \r\n";
                    SackSQL = SackSQL + "                    where empleave.day <= 1 and empleave.empcode=leav_trx.empcode and \r\n";
                    SackSQL = SackSQL + "                    empleave.leave_code = leav_trx.leave_code and \r\n";
                    SackSQL = SackSQL + "                    empleave.start_date<=leav_trx.[date] and\r\n";
                    SackSQL = SackSQL + "                    empleave.end_date>=leav_trx.[date] and \r\n";
                    SackSQL = SackSQL + "                    ((empleave.APRROVED = LEAV_TRX.APPROVED) OR\r\n";
                    SackSQL = SackSQL + "                    ((empleave.APRROVED is null OR empleave.APRROVED ='') AND LEAV_TRX.APPROVED='c')) and\r\n";
                    SackSQL = SackSQL + "                    LEAV_TRX.ID = 0;";
				
                    ret = DbConn.ExecuteNonQuery(SackSQL, false);
                    if (!ret) ErrMsg = DbConn.ErrMsg;
                }
            }
        }

        /// <summary>
        /// Records leave taken in one employee's monthly ledger row for a year, month and leave
        /// code. Query 1 also recomputes the balance from the entitlement. Query 2 sets only TXTAKE
        /// and leaves TXBALANCE unchanged.
        /// </summary>
        public bool UpdateTableEmpLvtx(ref DbConnect DbConn,  string sMonth, string sYear, string sEmpNo, string sLeaveCode, double dUnit, int iQueryNo)
        {
            string SackSQL = "";
            // The balance is ((TXENTITLE*1000) - dUnit*1000)/1000. dUnit*1000 is computed in C#
            // before joining. For example, TXENTITLE 14 and dUnit 2.5 give (14000 - 2500)/1000 =
            // 11.5.
            if (iQueryNo == 1)
                SackSQL = "update EMP_LVTX set TXBALANCE = ((TXENTITLE*1000) - " + (dUnit * 1000) + ")/1000 ,TXTAKE = " + dUnit + " where YEAR = '" + sYear + "' and MONTH = '" + sMonth + "' and LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo + "'";
            else if (iQueryNo == 2)
                SackSQL = "update EMP_LVTX set TXTAKE = " + dUnit + " where YEAR = '" + sYear + "' and MONTH = '" + sMonth + "' and LEAVE_CODE = '" + sLeaveCode + "' and EMPCODE = '" + sEmpNo + "'";

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Single-field changes to an EMPLEAVE row. sLblId is the numeric key, matched against
        /// AUTOINC or ID depending on the branch. sCboLeaveCode carries whatever value the branch
        /// needs: a leave code, a flag, a file name, a CANNUID or a count.
        /// </summary>
        public bool UpdateTableEmpLeave(ref DbConnect DbConn, string sLblId, string sCboLeaveCode, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "update EMPLEAVE set LEAVE_CODE = '" + sCboLeaveCode + "' where AUTOINC = " + sLblId;
            else if (iQueryNo == 2)
                SackSQL = "update EMPLEAVE set ID = autoinc where AUTOINC = " + sLblId;
            else if (iQueryNo == 3)
                SackSQL = "update EMPLEAVE set ISURGENT = " + sCboLeaveCode + " where AUTOINC = " + sLblId;
            else if (iQueryNo == 4)
                SackSQL = "update EMPLEAVE set APRROVED = 'Y' where ID = " + sLblId;
            else if (iQueryNo == 5)
                SackSQL = "update EMPLEAVE set ATTACHMENT1 = '" + sCboLeaveCode + "' where ID = " + sLblId;
            else if (iQueryNo == 6)
                SackSQL = "update EMPLEAVE set SENT = false where AUTOINC = " + sLblId;
            else if (iQueryNo == 7)
                SackSQL = "update EMPLEAVE set SUPERVISOR_CODE2 = '', SUPERVISOR_CODE3 = '', STIN2 = '', STIN3 = '' where AUTOINC = " + sLblId+" or CANNUID = "+sCboLeaveCode;
            else if (iQueryNo == 8)
                SackSQL = "update EMPLEAVE set SUPERVISOR_CODE3 = '', STIN3 = '' where AUTOINC = " + sLblId + " or CANNUID = " + sCboLeaveCode;
            else if (iQueryNo == 9)
                SackSQL = "update EMPLEAVE set APRROVED = '' where AUTOINC = " + sLblId + " and APRROVED = 'F'";
            else if (iQueryNo == 10)
                SackSQL = "update EMPLEAVE set HR_RECOMMEND = '1' where ID = " + sLblId;
            else if (iQueryNo == 11)
                SackSQL = "update EMPLEAVE set SUPPDOC2 = '" + sCboLeaveCode + "' where ID = " + sLblId;
            else if (iQueryNo == 12)
                SackSQL = "update EmpLeave set " + sCboLeaveCode + " where ID =" + sLblId ?? "";
            else if (iQueryNo == 13)
                SackSQL = "update EmpLeave set SUPPDOC2_SENDDATE='" + DateTime.Now.ToString("yyyy-MM-dd") + "', SUPPDOC2_TOTALSEND=" + Convert.ToInt32(sCboLeaveCode) + " where ID =" + sLblId ?? "";

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Detail edits on EMPLEAVE. Query 1 keys on AUTOINC and passes remarks and reference
        /// through SqlText. Query 2 reuses sLblId as EMPCODE, sFamily as the start date and
        /// sReference as the end date, and also sets ID to AUTOINC. Query 3 reuses the time and
        /// shift parameters for overseas and hospital fields. TIMEIN and TIMEOUT are unquoted, so
        /// they must be numeric text.
        /// </summary>
        public bool UpdateTableEmpLeave(ref DbConnect DbConn, string sLblId, string sTimeIn, string sTimeOut, string sShift, string sFamily, string sReference, string sRemarks, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL  = "update EMPLEAVE set REMARKS = '" + SqlText(sRemarks) + "',REFERENCE = '" + SqlText(sReference) + "',FAMILYACCOMPANIED = '" + sFamily + "',SHIFT = '" + sShift + "',TIMEIN = " + sTimeIn + ",TIMEOUT = " + sTimeOut + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sLblId;
            else if (iQueryNo == 2)
                SackSQL = "update EMPLEAVE set ID = AUTOINC,SHIFT='" + sShift + "',TIMEIN=" + sTimeIn + ",TIMEOUT=" + sTimeOut + " where EMPCODE = '" + sLblId + "' and START_DATE = '" + sFamily + "' and END_DATE = '" + sReference + "'";
            else if (iQueryNo == 3) 
                SackSQL  = "update EMPLEAVE set OVERSEAS = '" + sTimeIn + "',HOSPITAL = '" + sTimeOut + "',COUNTRY = '" + sShift + "',CTY_REMARKS = '" + sFamily + "',PATIENTS = '" + sReference + "' where ID = " + sLblId;
            else if (iQueryNo == 4)
                SackSQL  = "update EMPLEAVE set REMARKS = '" + sRemarks + "' where AUTOINC = " + sLblId + " or CANNUID = " + sReference;
            else if (iQueryNo == 5)
                SackSQL  = "update EMPLEAVE set DAY = " + sLblId + sTimeIn + " where AUTOINC = " + sTimeOut;

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Approval-state changes on a leave and its CANNUID partners. sSubSQL is inserted right
        /// after the first assignment, so it must be empty or begin with a comma. SEND_WHO comes
        /// from LoginSession.EmpNo and APPROVED_DATE from today's date. sSent is unquoted. Query 5
        /// sets 'N' without touching SENT. Query 6 sets 'Y' and zeroes CANCEL_FLAG and HR_RECOMMEND
        /// without recording SEND_WHO.
        /// </summary>
        public bool UpdateTableEmpLeave(ref DbConnect DbConn, string sHrRecommend, string sCannuId, string sAutoInc, string sSent, string sSubSQL, LoginToken tokenLogin, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "update EMPLEAVE set HR_RECOMMEND = '" + sHrRecommend + "'" + sSubSQL + ",SEND_WHO = '" + LoginSession.EmpNo + "',APPROVED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "',SENT = "+sSent+" where AUTOINC = " + sAutoInc + " or CANNUID = " + sCannuId;
            else if (iQueryNo == 2)
                SackSQL = "update EMPLEAVE set APRROVED = 'Z'" + sSubSQL + ", CANCEL_FLAG='', SEND_WHO = '" + LoginSession.EmpNo + "', APPROVED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "',SENT = "+sSent+" where AUTOINC = " + sAutoInc + " or CANNUID = " + sCannuId;
            else if (iQueryNo == 3)
                SackSQL = "update EMPLEAVE set APRROVED = 'Y'" + sSubSQL + ", SEND_WHO = '" + LoginSession.EmpNo + "', APPROVED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "',SENT = " + sSent + " where AUTOINC = " + sAutoInc + " or CANNUID = " + sCannuId;
            else if (iQueryNo == 4)
                SackSQL = "update EMPLEAVE set CANCEL_FLAG = ''" + sSubSQL +", SEND_WHO = '" + LoginSession.EmpNo + "', APPROVED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "',SENT = " + sSent + " where AUTOINC = " + sAutoInc + " or CANNUID = " + sCannuId;
            else if (iQueryNo == 5)
                SackSQL = "update EMPLEAVE set APRROVED = 'N'" + sSubSQL + ", SEND_WHO = '" + LoginSession.EmpNo + "', APPROVED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sAutoInc + " or CANNUID = " + sCannuId;
            else if (iQueryNo == 6)
                SackSQL = "update EMPLEAVE set APRROVED = 'Y', CANCEL_FLAG = '0', HR_RECOMMEND = '0'" + sSubSQL + " where AUTOINC = " + sAutoInc + " or CANNUID = " + sCannuId;

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Full edit of an EMPLEAVE row keyed by AUTOINC. dTotalDays, dTotalHours, sTimeIn and
        /// sTimeOut are strings joined unquoted, so each must be numeric SQL text. Remarks and
        /// reference go through SqlText; the other text values do not.
        /// </summary>
        public bool UpdateTableEmpLeave(ref DbConnect DbConn, string sLblId, string sStartDate, string sEndDate, string dTotalDays, string dTotalHours, string sAMPM, string sRemarks, string sReference, string sFamily, string sShift, string sTimeIn, string sTimeOut, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "update EMPLEAVE set START_DATE = '" + sStartDate + "',END_DATE = '" + sEndDate + "',DAY = " + dTotalDays + ",HOUR = " + dTotalHours + ",AMPM = '" + sAMPM + "',REMARKS = '" + SqlText(sRemarks) + "', REFERENCE = '" + SqlText(sReference) + "',FAMILYACCOMPANIED = '" + sFamily + "',SHIFT = '" + sShift + "',TIMEIN = " + sTimeIn + ",TIMEOUT = " + sTimeOut + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sLblId;

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Adjusts EMPLIEU lieu balances. sField is inserted as raw SQL, either a number or a
        /// column expression. In SQL Server every SET expression reads the row's values from before
        /// the update.
        /// </summary>
        public bool UpdateTableEmpLieu(ref DbConnect DbConn, string sId, double dDay, string sLeaveDate, string sReference, string sField, int iQueryNo)
        {
            string SackSQL = "";
            // Example: sField "5", TAKEN 1 and dDay 2 give TAKEN 3 and BALANCE 5 - (1 + 2) = 2.
            // REFERENCE becomes sReference, a comma, then sLeaveDate, so the caller passes the
            // earlier reference to extend it.
            if (iQueryNo == 1)
                SackSQL = "update EMPLIEU set TAKEN = TAKEN + " + dDay.ToString() + ", BALANCE = " + sField + " - (TAKEN + " + dDay.ToString() + "), REFERENCE = '" + sReference + "," + sLeaveDate + "' where ID = " + sId;
            else if (iQueryNo == 2)
                SackSQL = "update EMPLIEU set TAKEN = " + dDay.ToString() + ", BALANCE = 0, REFERENCE = '" + sLeaveDate + "' where ID = " + sId;
            else if (iQueryNo == 3)
                SackSQL = "update EMPLIEU set TAKEN = " + dDay.ToString() + ", BALANCE = " + sField + " - " + dDay.ToString() + ", REFERENCE = '" + sLeaveDate + "' where ID = " + sId;
            else if (iQueryNo == 4)
                SackSQL = "update EMPLIEU set TAKEN = " + sField + ", BALANCE = 0, REFERENCE = '" + sReference + "," + sLeaveDate + "' where ID = " + sId;
            else if (iQueryNo == 5)
                SackSQL = "update EMPLIEU set BALANCE = " + sField + ", TAKEN = 0 where EMP_NO = '" + sId + "' and LEAVE_CODE = '" + sLeaveDate + "' and " + sField + " is not null and (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL)";
            else if (iQueryNo == 6)
                SackSQL = "update EMPLIEU set BALANCE = " + sField + ", TAKEN = 0 where ID = " + sId;
            else if (iQueryNo == 7)
                SackSQL = "update EMPLIEU set BALANCE = " + sField + " - (TAKEN + " + dDay.ToString() + "), TAKEN = TAKEN + " + dDay.ToString() + ", REFERENCE = '" + sReference + "," + sLeaveDate + "' where ID = " + sId;

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        /// <summary>
        /// Sets years of service on an employee's EMPSERV row, only where USERID is 'MASTER'.
        /// sLenSvsYrs is unquoted and must be numeric text.
        /// </summary>
        public bool UpdateTableEmpServ(ref DbConnect DbConn, string sEmpNo, string sLenSvsYrs, int iQueryNo)
        {
            string SackSQL = "";
            if (iQueryNo == 1)
                SackSQL = "update EMPSERV set LEN_OF_SVS_YRS = " + sLenSvsYrs + " where EMP_NO = '" + sEmpNo + "' AND USERID='MASTER'";

            bool ret = DbConn.ExecuteNonQuery(SackSQL, false);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }
    }
}
