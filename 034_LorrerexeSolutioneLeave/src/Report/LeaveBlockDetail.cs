/*
 * Returns the raw detail rows behind the leave block reports: each EMPLEAVE entry in the query's
 * date range joined to its employee. An optional list of leave record IDs narrows the rows. The
 * query is run once into table BLOCKDETAIL of the caller's DataSet.
 */
namespace Lorrerex.eSolution.eLeave.Report
{
    using System;
    using System.Data;
    using Lorrerex.DataUtil;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Class;

    [CReport("LeaveBlockDetail")]
    public class LeaveBlockDetail : IReport
    {
        public LeaveBlockDetail()
        {
        }

        /// <summary>
        /// Parses a comma-separated ID list. Each part is trimmed, must be plain digits with no
        /// sign, and is rewritten in invariant form, so " 12, 007" becomes "12,7". An empty part,
        /// as in "1,,2" or a trailing comma, throws ArgumentException.
        /// </summary>
        private static string ToIdList(string ids)
        {
            string[] parts = ids.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                long value;
                if (!long.TryParse(parts[i].Trim(), System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out value))
                    throw new ArgumentException("Invalid ID list.");
                parts[i] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Join(",", parts);
        }

        public void Report(ref DataSet dataSet, ref DbConnect dbConnect, ELeaveToken eLeaveToken)
        {
            string strSQL = "";
            string strID = "";

            // The same ID filter also goes into the STATUS subquery under alias X1. STATUS
            // therefore counts the employee's EMPLEAVE rows that carry one of the listed IDs, or
            // all of them when no list is given.
            if (ELeaveSession.QueryParameter.inID != "")
                strID = " AND LEVCODE.ID IN (" + ToIdList(ELeaveSession.QueryParameter.inID) + ") ";

            strSQL = " SELECT EMPLOYEE.DEPARTMENT_CODE ,EMPLOYEE.EMP_NO ,EMPLOYEE.EMP_NAME ,EMPLOYEE.HIRED_DATE ,EMPLOYEE.TERMINATION_DATE ,EMPLOYEE.OCCUPATION_CODE AS POSITION ,EMPLOYEE.LEAVE_SCHEME " +
                     " ,EMPLOYEE.CONFIRM_ON_DATE " +
                     " , CASE WHEN EMPLOYEE.CONFIRM_ON_DATE >= '" + Convert.ToString(Convert.ToInt32(ELeaveSession.QueryParameter.Year_) - 1) + "-10-01' THEN " +
                     "   TRUE ELSE " +
                     "   FALSE END as CONFIRM_EXEMPTED," +
                     "LEVCODE.LEAVE_CODE ,LEVCODE.START_DATE ,LEVCODE.END_DATE ,LEVCODE.DAY, LEVCODE.REMARKS, " +
                     "   ( SELECT COUNT(*) FROM EMPLEAVE X1 WHERE X1.EMPCODE=LEVCODE.EMPCODE " + strID.Replace("LEVCODE", "X1") + " ) AS STATUS " +
                     " FROM EMPLEAVE LEVCODE, EMPLOYEE WHERE EMPLOYEE.EMP_NO=LEVCODE.EMPCODE " + strID +
                     " AND LEVCODE.START_DATE >= '" + Convert.ToString(ELeaveSession.QueryParameter.FirsDayOfYear).Replace("'", "''") + "' " +
                     " AND LEVCODE.END_DATE <= '" + Convert.ToString(ELeaveSession.QueryParameter.LastDayOfYear).Replace("'", "''") + "' " +
                     eLeaveToken.QueryParameter.ConditionApprovedState +
                     eLeaveToken.QueryParameter.ConditionEmpFilter.Replace("LEVCODE.EMPCODE", "EMPLOYEE.EMP_NO") + eLeaveToken.QueryParameter.ConditionByLeaveCode +
                     " order by EMPLOYEE.DEPARTMENT_CODE,EMPLOYEE.EMP_No,LEVCODE.START_DATE,LEVCODE.AMPM ";

            dbConnect.OpenTable(strSQL, "BLOCKDETAIL", ref dataSet);

        }
    }
}
