/*
 * Runs hand-built UPDATE and DELETE statements against the leave-module tables, and returns
 * ready-made SQL fragments for other queries. Each data method picks one statement by iQueryNo and
 * runs it through DbConn.ExecuteNonQuery. On failure it copies DbConn.ErrMsg into ErrMsg, then
 * returns the success flag. An iQueryNo with no matching branch leaves sSql empty, and that empty
 * string is still passed to ExecuteNonQuery. Values are spliced in as text: string columns are
 * wrapped in quotes, while IDs and numeric columns are inserted bare, so callers must pass numeric
 * text for those.
 */
using System;
using System.Web;
using System.Web.UI;

using System.Data.Sql;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;

using Lorrerex.eSolution.Controls;

using Lorrerex.eSolution.eLeave;
using Lorrerex.Engine.Leave;

namespace Lorrerex.eSolution.eLeave.Adapter
{
	public partial class LeaveAdapter : ELeaveBasePage
    {
        //Update
        public bool UpdateTableLeaveSet(ref DbConnect DbConn, string sPeriod, string dtStartDate, string dtEndDate, string sMetCA,
        string sCutOffDate, string sLvEnt, string sProMet, string sCurMet, string sCat, string sAlt, int iQueryNo)
        {
            string sSql = "";

            // Both queries update only the global LeaveSet row for the period, where company,
            // scheme and leave code are all blank or NULL. Query 1 writes sCutOffDate unquoted
            // into CUT_OFF_DATE, so the value must already be a valid SQL literal. Query 2 stores
            // the same argument quoted, in CUT_OFF_QUERY instead.
            if (iQueryNo == 1)
            {
                sSql = "update LeaveSet set ";
                sSql = sSql + " START_DATE ='" + dtStartDate + "' ";
                sSql = sSql + ",END_DATE ='" + dtEndDate + "' ";
                sSql = sSql + ",METHOD_C_A ='" + sMetCA + "' ";
                sSql = sSql + ",CUT_OFF_DATE =" + sCutOffDate + " ";
                sSql = sSql + ",LEAVE_ENTITLEMENT ='" + sLvEnt + "' ";
                sSql = sSql + ",PRORATE_METHOD ='" + sProMet + "' ";
                sSql = sSql + ",CURRENT_METHOD ='" + sCurMet + "' ";
                sSql = sSql + ",CATEGORY ='" + sCat + "' ";
                sSql = sSql + ",ALTERNATE ='" + sAlt + "' ";
                // Blank and NULL are treated alike, so a row stored either way still counts as the
                // global setting.
                sSql = sSql + "where PERIOD='" + sPeriod + "' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND (LEAVE_CODE = '' OR LEAVE_CODE IS NULL)";
            }
            else if (iQueryNo == 2)
            {
                sSql = "update LeaveSet set ";
                sSql = sSql + " START_DATE ='" + dtStartDate + "' ";
                sSql = sSql + ",END_DATE ='" + dtEndDate + "' ";
                sSql = sSql + ",METHOD_C_A ='" + sMetCA + "' ";
                sSql = sSql + ",CUT_OFF_QUERY ='" + sCutOffDate + "' ";
                sSql = sSql + ",LEAVE_ENTITLEMENT ='" + sLvEnt + "' ";
                sSql = sSql + ",PRORATE_METHOD ='" + sProMet + "' ";
                sSql = sSql + ",CURRENT_METHOD ='" + sCurMet + "' ";
                sSql = sSql + ",CATEGORY ='" + sCat + "' ";
                sSql = sSql + ",ALTERNATE ='" + sAlt + "' ";
                sSql = sSql + "where PERIOD='" + sPeriod + "' AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) AND (LEAVE_CODE = '' OR LEAVE_CODE IS NULL)";
            }

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool UpdateTableLeaveSet(ref DbConnect DbConn, string sCompany, string sLvSchm, string sLvCode, string sPeriod, string dtStartDate, string dtEndDate, string sMetCA,
        string sCutOffDate, string sLvEnt, string sProMet, string sCurMet, string sCat, string sAlt, int iQueryNo)
        {
            string sSql = "";
            // Each scope filter becomes an exact match when given, or a blank-or-NULL match when
            // empty. For example, sCompany "" with sLvCode "AL" gives "(COMPANY_CODE='' OR
            // COMPANY_CODE IS NULL) AND … AND LEAVE_CODE='AL'".
            string comstr = (string.IsNullOrEmpty(sCompany)) ? "(COMPANY_CODE='' OR COMPANY_CODE IS NULL)" : "COMPANY_CODE='" + sCompany + "'";
            string lvschmstr = (string.IsNullOrEmpty(sLvSchm)) ? "(LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)" : "LEAVE_SCHEME='" + sLvSchm + "'";
            string lvcodestr = (string.IsNullOrEmpty(sLvCode)) ? "(LEAVE_CODE = '' OR LEAVE_CODE IS NULL)" : "LEAVE_CODE='" + sLvCode + "'";

            // This overload has only query 1, and it writes the cut-off argument quoted into
            // CUT_OFF_QUERY.
            if (iQueryNo == 1)
            {
                sSql = "update LeaveSet set ";
                sSql = sSql + " START_DATE ='" + dtStartDate + "' ";
                sSql = sSql + ",END_DATE ='" + dtEndDate + "' ";
                sSql = sSql + ",METHOD_C_A ='" + sMetCA + "' ";
                sSql = sSql + ",CUT_OFF_QUERY ='" + sCutOffDate + "' ";
                sSql = sSql + ",LEAVE_ENTITLEMENT ='" + sLvEnt + "' ";
                sSql = sSql + ",PRORATE_METHOD ='" + sProMet + "' ";
                sSql = sSql + ",CURRENT_METHOD ='" + sCurMet + "' ";
                sSql = sSql + ",CATEGORY ='" + sCat + "' ";
                sSql = sSql + ",ALTERNATE ='" + sAlt + "' ";
                sSql = sSql + "where PERIOD='" + sPeriod + "' AND " + comstr + " AND " + lvschmstr + " AND " + lvcodestr;
            }

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool UpdateTableLvEmpPromote(ref DbConnect DbConn, string sId, string sEmpNo, string sLvSchm, string sEffDate, int iQueryNo)
        {
            string sSql = "";

            // Updates one LV_EMP_PROMOTE row by its numeric ID, setting employee, scheme and
            // effective date together.
            if (iQueryNo == 1)
                sSql = "update LV_EMP_PROMOTE set EMPCODE = '" + sEmpNo + "', LEAVE_SCHEME='" + sLvSchm + "', EFFECTIVE_DATE='" + sEffDate + "' where ID = " + sId ?? ""; ;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool UpdateTableLvSwapCld(ref DbConnect DbConn, string sId, string sStatus, int iQueryNo)
        {
            string sSql = "";

            // Sets the swap record's STATUS as quoted text. SwapEmail later reads this value as
            // the approval level and picks supervisor STATUS+1.
            if (iQueryNo == 1)
                sSql = "update LV_SWAP_CLD set STATUS = '" + sStatus + "' where ID = " + sId ?? ""; ;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool UpdateTableProrateAllocate(ref DbConnect DbConn, string sId, string sMonth, string sEnt, int iQueryNo)
        {
            string sSql = "";

            // Month count, entitlement and ID are all inserted unquoted, so each must be numeric
            // text.
            if (iQueryNo == 1)
                sSql = "update PRORATEALLOCATE set NO_OF_MONTHS = " + sMonth + " , ENTITLEMENT = " + sEnt + " where ID = " + sId;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool UpdateTableQueryCutOff(ref DbConnect DbConn, string sId, string sDesc, string sMethod, string sField, string sOP, string sValue, string sEnt, int iQueryNo)
        {
            string sSql = "";

            // DESC, METHOD, FIELD, OP, VALUE and ENT are bracketed so that names which clash with
            // SQL keywords, such as DESC, parse as column names.
            if (iQueryNo == 1)
                sSql = "update QUERYCUTOFF set  [DESC] = '" + sDesc + "',[METHOD] = '" + sMethod + "',[FIELD] = '" + sField
                    + "',[OP] = '" + sOP + "',[VALUE] = '" + sValue + "',[ENT] = '" + sEnt + "' where ID = " + sId ?? ""; ;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        // Delete
        public bool DeleteTableAllocate(ref DbConnect DbConn, string sLvSchm, string sId, int iQueryNo)
        {
            string sSql = "";

            // Both the scheme code and the numeric ID must match, so an ID from another scheme
            // deletes nothing.
            if (iQueryNo == 1)
                sSql = "delete from ALLOCATE where [CODE] = '" + sLvSchm + "' AND [ID] = " + sId + " ";

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableCode(ref DbConnect DbConn, string sCat, string sCodeList, int iQueryNo)
        {
            string sSql = "";

            // sCodeList is placed inside IN ( ) exactly as given, so the caller must supply
            // quoted, comma-separated codes such as 'A','B'.
            if (iQueryNo == 1)
                sSql = "delete from CODE where CATEGORY = '" + sCat + "' AND [CODE] IN (" + sCodeList + ") ";

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableEmpLieu(ref DbConnect DbConn, string sYear, string sEmpNo, string sOILCode, string sOILStartYear, int iQueryNo)
        {
            string sSql = "";

            // Query 1 deletes linked ('L') lieu rows that are not marked '@Extended' and have
            // adjustment type 1, blank or NULL. Their dates must run from 1 January of
            // sOILStartYear to 31 December of sYear.
            if (iQueryNo == 1)
                sSql = "delete from EMPLIEU where ETC_LINK = 'L' and (REMARKS is null or REMARKS <> '@Extended') and LEAVE_CODE = '" + sOILCode
                        + "' and EMP_NO = '" + sEmpNo + "' and LEAVE_DATE >= '" + sOILStartYear + "-01-01' and LEAVE_DATE <= '" + sYear + "-12-31' AND (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) ";
            else if (iQueryNo == 2)
                sSql = "delete from EMPLIEU WHERE EMP_NO='" + sEmpNo + "' AND LEAVE_CODE='" + sOILCode + "' AND LEAVE_DATE='" + sYear + "' AND ADJU_TYPE='" + sOILStartYear + "' ";
            else if (iQueryNo == 3)
                sSql = "delete from EMPLIEU WHERE EMP_NO='" + sEmpNo + "' AND LEAVE_CODE='" + sOILCode + "' AND year(LEAVE_DATE)='" + sYear + "' AND REMARKS='System Initialize New Year' AND ADJU_TYPE='" + sOILStartYear + "' ";
            else if (iQueryNo == 4)
                sSql = "delete from EMPLIEU where ETC_LINK = 'L' and (REMARKS is null or REMARKS <> '@Extended') and LEAVE_CODE = '" + sOILCode
                        + "' and EMP_NO = '" + sEmpNo + "' and LEAVE_DATE >= '" + sOILStartYear + "-01-01' AND (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) ";

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableEmpEnt(ref DbConnect DbConn, string sYear, string sCboLeaveCode, string sEmpNo, int iQueryNo)
        {
            string sSql = "";

            // Employee number and leave code are trimmed, while the period is compared as given.
            // EMP_LVTX below uses the same rule.
            if (iQueryNo == 1)
                sSql = "delete from EMPENT where EMPCODE = '" + sEmpNo.Trim() + "' and LEAVE_CODE = '" + sCboLeaveCode.Trim() + "' and FIN_PERIOD = '"
                        + sYear + "'";

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableEmpLvtx(ref DbConnect DbConn, string sYear, string sCboLeaveCode, string sEmpNo, int iQueryNo)
        {
            string sSql = "";

            if (iQueryNo == 1)
                sSql = "delete from EMP_LVTX where EMPCODE = '" + sEmpNo.Trim() + "' and LEAVE_CODE = '" + sCboLeaveCode.Trim() + "' and FIN_PERIOD = '"
                        + sYear + "'";

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableLeavTrx(ref DbConnect DbConn, string sLeaveTrxId, int iQueryNo)
        {
            string sSql = "";

            // Query 1 removes one transaction by ID, query 2 removes the rows whose CANNUID points
            // at that ID, and query 3 removes both at once.
            if (iQueryNo == 1)
                sSql = "delete from LEAV_TRX where ID = " + sLeaveTrxId;
            else if (iQueryNo == 2)
                sSql = "delete from LEAV_TRX where CANNUID = " + sLeaveTrxId;
            else if (iQueryNo == 3)
                sSql = "delete from LEAV_TRX where ID = " + sLeaveTrxId + " or CANNUID = " + sLeaveTrxId;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableLeavTrx(ref DbConnect DbConn, string sYear, string sCboLeaveCode, string sEmpNo, int iQueryNo)
        {
            string sSql = "";

            // Query 1 removes the employee's unapproved ('F') transactions for one leave code,
            // with YEAR compared as a number.
            if (iQueryNo == 1)
                sSql = "delete from LEAV_TRX where LEAVE_CODE = '" + sCboLeaveCode.Trim() + "' and APPROVED = 'F' and EMPCODE = '"
                        + sEmpNo.Trim() + "' and YEAR = " + sYear;
            else if (iQueryNo == 2)
                sSql = "delete from LEAV_TRX where ID = " + sYear + " or CANNUID = " + sEmpNo;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableLeavTrx(ref DbConnect DbConn, string sEmpNo, LoginToken tokenLogin, int iQueryNo)
        {
            string sSql = "";

            // The year comes from LoginSession.Year, and only unapproved ('F') rows are removed.
            if (iQueryNo == 1)
                sSql = "delete from LEAV_TRX where APPROVED = 'F' and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR = " + LoginSession.Year;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableEmpLeave(ref DbConnect DbConn, string sLblId, int iQueryNo)
        {
            string sSql = "";

            // EMPLEAVE rows are keyed by AUTOINC and linked through CANNUID. Query 1 removes only
            // the linked rows, and query 2 removes the row and its links together.
            if (iQueryNo == 1)
                sSql = "delete from EMPLEAVE where CANNUID = " + sLblId;
            else if (iQueryNo == 2)
                sSql = "delete from EMPLEAVE where AUTOINC = " + sLblId + " or CANNUID = " + sLblId;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableEmpLeave(ref DbConnect DbConn, string sYear, string sCboLeaveCode, string sEmpNo, int iQueryNo)
        {
            string sSql = "";

            // The approval column is written APRROVED here, unlike APPROVED in LEAV_TRX, and YEAR
            // is compared as quoted text.
            if (iQueryNo == 1)
                sSql = "delete from EMPLEAVE where LEAVE_CODE = '" + sCboLeaveCode.Trim() + "' and APRROVED = 'F' and EMPCODE = '"
                        + sEmpNo.Trim() + "' and YEAR = '" + sYear + "'";
            else if (iQueryNo == 2)
                sSql = "delete from EMPLEAVE where AUTOINC = " + sYear + " or CANNUID = " + sEmpNo;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableEmpLeave(ref DbConnect DbConn, string sEmpNo, LoginToken tokenLogin, int iQueryNo)
        {
            string sSql = "";

            // Like the LEAV_TRX overload, this takes the year from LoginSession.Year and removes
            // only rows whose APRROVED is 'F'.
            if (iQueryNo == 1)
                sSql = "delete from EMPLEAVE where APRROVED = 'F' and EMPCODE = '" + sEmpNo.Trim() + "' and YEAR = '" + LoginSession.Year + "'";

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableLeaveTravelInfo(ref DbConnect DbConn, string sLblId, int iQueryNo)
        {
            string sSql = "";

            // Removes a single travel-info row by numeric ID.
            if (iQueryNo == 1)
                sSql = "DELETE from LEAVETRAVELINFO where ID = " + sLblId;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableLvEmpPromote(ref DbConnect DbConn, string sId, int iQueryNo)
        {
            string sSql = "";

            if (iQueryNo == 1)
                sSql = "DELETE from LV_EMP_PROMOTE where ID = " + sId;
            else if (iQueryNo == 2)
                sSql = "DELETE from LV_EMP_PROMOTE where ID in ( " + sId + " ) ";

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTablePublic(ref DbConnect DbConn, string sDate, string sYear, string sState, int iQueryNo)
        {
            string sSql = "";

            if (iQueryNo == 1)
            {
                // A blank or whitespace-only state removes the holiday rows whose STATE is NULL or
                // empty. Any other value removes only the rows for that exact state. Table and
                // column names are bracketed so that PUBLIC, DATE and STATE parse as names.
                if (sState.Trim() == "")
                    sSql = "delete from [PUBLIC] where FINPERIOD = '" + sYear +
                           "' and [DATE] = '" + sDate + "' and ( [STATE] is null or [STATE]='' )";
                else
                    sSql = "delete from [PUBLIC] where FINPERIOD = '" + sYear +
                           "' and [DATE] = '" + sDate + "' and [STATE] = '" + sState + "'";
            }

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableProrateAllocate(ref DbConnect DbConn, string sId, int iQueryNo)
        {
            string sSql = "";

            if (iQueryNo == 1)
                sSql = "delete from PRORATEALLOCATE where ID = " + sId;

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        public bool DeleteTableQueryCutOff(ref DbConnect DbConn, string sDesc, int iQueryNo)
        {
            string sSql = "";

            // Query 1 matches the quoted description. Query 2 treats the same argument as a bare
            // numeric ID.
            if (iQueryNo == 1)
                sSql = "delete from QUERYCUTOFF where [DESC] = '" + sDesc + "'";
            else if (iQueryNo == 2)
                sSql = "delete from QUERYCUTOFF where [ID] = " + sDesc ?? "";

            bool bSuccess = DbConn.ExecuteNonQuery(sSql, false);
            if (!bSuccess) ErrMsg = DbConn.ErrMsg;

            return bSuccess;
        }

        /// <summary>
        /// Returns a SQL fragment for callers to splice into their own statements, and an empty
        /// string for an unmatched iQueryNo. sYear carries whatever value the fragment needs, so it
        /// is not always a year. Fragments 2, 5, 6 and 29 start without a leading space, so the
        /// text before them must end in one.
        /// </summary>
        public string RequestSubSql(string sYear, string sDate, int iQueryNo)
        {
            string sSubSql = "";

            // Query 1 builds a BIRTH_DATE lower bound from sYear plus the month and day of sDate,
            // both read through GetDayMonthYear.
            if (iQueryNo == 1)
                sSubSql = " and BIRTH_DATE >= '" + sYear + "-"
                                + DateUtil.GetDayMonthYear(sDate, "mm") + "-"
                                + DateUtil.GetDayMonthYear(sDate, "dd") + "'";
            else if (iQueryNo == 2)
                sSubSql = "and MONTH = '" + sYear + "'";
            else if (iQueryNo == 3)
                sSubSql = " on period " + DateUtil.GetDayMonthYear(sDate, "yy") + DateUtil.GetDayMonthYear(sDate, "mm");
            else if (iQueryNo == 4)
                sSubSql = " on period " + DateUtil.GetDayMonthYear(sDate, "mmm") + " " + DateUtil.GetDayMonthYear(sDate, "yy");
            else if (iQueryNo == 5)
                sSubSql = "and BIRTH_DATE is not null ";
            else if (iQueryNo == 6)
                sSubSql = "and IC_PASSPORT_NUM <> '' ";
            else if (iQueryNo == 7)
                sSubSql = " and (APRROVED is null or APRROVED = '') and HR_RECOMMEND = '" + sYear + "'";
            else if (iQueryNo == 8)
                sSubSql = " and (APPROVED = 'c') and LEAV_TRX.HR_RECOMMEND = '" + sYear + "'";
            else if (iQueryNo == 9)
                sSubSql = " and APRROVED = '" + sYear + "'";
            else if (iQueryNo == 10)
                sSubSql = " and (APRROVED is null or APRROVED = '')";
            else if (iQueryNo == 11)
                sSubSql = " and (APPROVED = 'c')";
            else if (iQueryNo == 12)
                sSubSql = " and EMPLEAVE.START_DATE >= '" + sYear + "' ";
            else if (iQueryNo == 13)
                sSubSql = " and EMPLEAVE.START_DATE >= '" + sYear + "' AND LEAV_TRX.[DATE] >= '" + sYear + "' ";
            else if (iQueryNo == 14)
                sSubSql = "EMPLEAVE where";
            else if (iQueryNo == 15)
                sSubSql = "START_DATE desc,LEAVE_CODE";
            else if (iQueryNo == 16)
                sSubSql = "EMP_ALIAS";
            else if (iQueryNo == 17)
                sSubSql = "EMP_NAME";
            else if (iQueryNo == 18)
                sSubSql = "EMPLEAVE,EMPLOYEE where EMPLEAVE.EMPCODE = EMPLOYEE.EMP_NO and";
            else if (iQueryNo == 19)
                sSubSql = "LEAVE_CODE,EMPLOYEE." + sYear + ",START_DATE desc";
            else if (iQueryNo == 20)
                sSubSql = "EMPLOYEE." + sYear + ",START_DATE desc,LEAVE_CODE";
            else if (iQueryNo == 21)
                sSubSql = ",REMARKS2 = '" + sYear + "'";
            else if (iQueryNo == 22)
                sSubSql = " ,REMARKS = '" + sYear + "'";
            else if (iQueryNo == 23)
                sSubSql = " ,SUPERVISOR_CODE = '" + sYear + "'";
            else if (iQueryNo == 24)
                sSubSql = " ,SUPERVISOR_CODE2 = '" + sYear + "'";
            else if (iQueryNo == 25)
                sSubSql = " ,SUPERVISOR_CODE3 = '" + sYear + "'";
            else if (iQueryNo == 26)
                sSubSql = " ,STIN = '" + sYear + "'";
            else if (iQueryNo == 27)
                sSubSql = " ,STIN2 = '" + sYear + "'";
            else if (iQueryNo == 28)
                sSubSql = " ,STIN3 = '" + sYear + "'";
            else if (iQueryNo == 29)
                sSubSql = "SUPPDOC2='" + sYear + "'";
            else if (iQueryNo == 30)
                sSubSql = ", SUPPDOC2_Date='" + sDate + "'";
            else if (iQueryNo == 31)
                sSubSql = ", Reference='" + sYear + "'";

            return sSubSql;
        }
    }
}
