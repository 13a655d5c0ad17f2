/*
 * Loads the same adjustment data as LeaveAdjustment, but as two tables: "ADJU" for adjustments and
 * "EMPLOYEE" for the filtered employees. It links them by EMP_NO through the relation "EMPLIEU",
 * then uses DataSetHelper.SelectJoinInto to add a flattened table that carries each adjustment
 * with its employee name.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave.Report
{
    [CReport("LeaveAdjustment2")]
    public class LeaveAdjustment2 : IReport
    {
        #region IReport Members

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            // Uses the same year fallback and default date rule as LeaveAdjustment.
            string year = eLeaveToken.OILStartYear.IsInt() ? eLeaveToken.OILStartYear : LoginSession.Year;
            string ConditionByDate = " AND  LEVCODE.LEAVE_DATE >= '" + year + "-01-01' ";
            if (ELeaveSession.RptAdjuDate == "1") ConditionByDate = eLeaveToken.QueryParameter.ConditionByDate.Replace("START_DATE", "LEAVE_DATE").Replace("END_DATE", "LEAVE_DATE");

            string SQL = "SELECT LEVCODE.* ,CODE.[DESC], CODE.METHOD " +
                        " FROM EMPLIEU as LEVCODE, CODE  " +
                        " WHERE LEVCODE.LEAVE_CODE = CODE.CODE AND CODE.CATEGORY = 'LEA' " +
                        " AND (CODE.COMPANY_CODE='' OR CODE.COMPANY_CODE IS NULL) AND (CODE.LEAVE_SCHEME='' OR CODE.LEAVE_SCHEME IS NULL) " +
                        eLeaveToken.QueryParameter.ConditionByLeaveCode + ConditionByDate +
                        eLeaveToken.QueryParameter.ConditionEmpFilter.Replace("EMPCODE", "EMP_NO") +
                        " ORDER BY CODE.[DESC],LEVCODE.LEAVE_DATE ";

            dbConnect.OpenTable(SQL, "ADJU", ref dataSet);

            // WHERE 1=1 lets the employee filter, which starts with AND, be appended even when no
            // other condition exists.
            SQL = "SELECT EMP_NO,EMP_NAME " +
                        " FROM EMPLOYEE LEVCODE " +
                        " WHERE 1=1" +
                        eLeaveToken.QueryParameter.ConditionEmpFilter.Replace("EMPCODE", "EMP_NO") +
                        " ORDER BY EMP_NAME ";

            dbConnect.OpenTable(SQL, "EMPLOYEE", ref dataSet);

            // With default constraints, adding the relation requires EMP_NO to be unique in
            // EMPLOYEE and every ADJU EMP_NO to have a matching employee row; otherwise Add
            // throws. Both queries use the same employee filter.
            dataSet.Relations.Add("EMPLIEU", dataSet.Tables["EMPLOYEE"].Columns["EMP_NO"], dataSet.Tables["ADJU"].Columns["EMP_NO"]);
            DataSetHelper dsh = new DataSetHelper(ref dataSet);
            // The column list reads EMP_NAME through the "EMPLIEU." relation prefix, so the
            // relation must exist before this call.
            dsh.SelectJoinInto("EMPLIEU", dataSet.Tables["ADJU"], "EMP_NO,DESC,LEAVE_DATE,EXPIRED_DATE,METHOD,LVDAY,LVHOUR,BALANCE,TAKEN,REMARKS,EMPLIEU.EMP_NAME", "", "");
        }
        #endregion
    }
}
