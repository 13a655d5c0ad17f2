/*
 * Specialises the shared calendar adapter for employee calendar days. It narrows the select list,
 * joins employee columns in the connection's language, and writes back group code, shift, status
 * or copied schedules. The batch methods build one statement per item and send them all in a
 * single call, returning 0 without touching the database when there is nothing to send.
 * UpdateStatus alone uses parameters.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class CalendarAdapter : Shared.Adapters.CalendarAdapter
    {
        public CalendarAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string GetField(IParam iparam)
        {
            var param = (CalendarParam) iparam;
            var fields = "*";
            // Any other Field selects every column.
            if (param.Field == CalendarParam.Fields.Id_EmpNo_Date_Workcode_Workgroup_GroupCode_Shift_Status_Location)
            {
                fields = "ID,EMP_NO,[DATE],WORKCODE,WORKGROUP,GROUP_CODE,SHIFT,STATUS,LOCATION \n";
            }
            return fields;
        }

        public override string JoinFieldWithEmp(IParam iparam)
        {
            // For a non-English connection, the localised name column is aliased back to EMP_NAME
            // so the result keeps one column name. With language X, it reads EMP_NAME_X as
            // EMP_NAME.
            var empName = DbConnToken.IsEnglish ? "EMP_NAME" : "EMP_NAME_" + DbConnToken.Language + " as EMP_NAME";
            var fields = ", E." + empName + ", E.EMP_ALIAS, E.DEPARTMENT_CODE, E.SECTION_CODE, E.COST_CENTRE_CODE, E.DIVISION_CODE, E.COMPANY_CODE, E.CATEGORY_CODE, E.JOB_GRADE_CODE, E.OCCUPATION_CODE, E.WORKGROUP, E.LOCATION_CODE, E.BRANCH_CODE, E.HIRED_DATE, E.TERMINATION_DATE, E.TEL_NO, E.EMAIL_AC_NO, E.PAY_GROUP, E.CLASSIFICATION_CODE, E.PATTERN_CODE ";
            return fields;
        }

        /// <summary>
        /// Each tuple holds employee number, date, group code and shift. The date is matched by its
        /// yyyy-MM-dd text only.
        /// </summary>
        public int Update(List<Tuple<string, DateTime, string, string>> list)
        {
            var sql = string.Empty;
            foreach (var item in list)
            {
                sql += "update " + TableName + " set GROUP_CODE = '" + EscapeQuote(item.Item3) + "', SHIFT = '" + EscapeQuote(item.Item4) + "' where EMP_NO = '" + EscapeQuote(item.Item1) + "' and DATE = '" + item.Item2.ToString("yyyy-MM-dd") + "'; ";
            }
            return string.IsNullOrEmpty(sql) ? 0 : DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(System.Data.CommandType.Text, sql, null);
        }

        /// <summary>
        /// Sets the status on every day of the employee from startDate to endDate, both inclusive.
        /// </summary>
        public int UpdateStatus(string empNo, DateTime startDate, DateTime endDate, string status)
        {
            var pars = new Dictionary<string, object>();
            var sql = "update " + TableName;
            sql += " set STATUS=" + DbConnToken.ParamSyntax + "STATUS";
            sql += " where EMP_NO =" + DbConnToken.ParamSyntax + "EMP_NO";
            sql += " and ( " + DbConnToken.ParamSyntax + "START_DATE <= [DATE]";
            sql += " and " + DbConnToken.ParamSyntax + "END_DATE >= [DATE] )";
            pars.Add("STATUS", status);
            pars.Add("EMP_NO", empNo);
            pars.Add("START_DATE", startDate);
            pars.Add("END_DATE", endDate);
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(System.Data.CommandType.Text, sql, pars);
        }

        /// <summary>
        /// Copies group code and shift, plus work code when copyWorkCode is set, from empNo's days
        /// in fromDate to toDate onto each target employee, shifted to start at startDate. The join
        /// adds the offset fromDate minus startDate to each target date. If fromDate is nine days
        /// after startDate, the target's row on startDate joins the source row on fromDate. Target
        /// days with no matching source day are left unchanged.
        /// </summary>
        public int CopySql(string empNo, List<string> empNos, DateTime fromDate, DateTime toDate, DateTime startDate, bool copyWorkCode)
        {
            var sql = string.Empty;
            var workCode = copyWorkCode ? ", WORKCODE = C.WORKCODE" : "";
            foreach (var item in empNos)
            {
                sql += "update " + TableName + " set GROUP_CODE = C.GROUP_CODE, SHIFT = C.SHIFT" + workCode + " from EMP_CLD inner join EMP_CLD as C on DATEADD(DAY," + (fromDate - startDate).TotalDays + ",EMP_CLD.DATE) = C.DATE where EMP_CLD.EMP_NO = '" + EscapeQuote(item) + "' and C.DATE >= '" + fromDate.ToString("yyyy-MM-dd") + "' and C.DATE <= '" + toDate.ToString("yyyy-MM-dd") + "' and C.EMP_NO = '" + EscapeQuote(empNo) + "';";
            }
            return string.IsNullOrEmpty(sql) ? 0 : DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(System.Data.CommandType.Text, sql, null);
        }

        /// <summary>
        /// Performs the same copy as CopySql, but writes the day offset with
        /// TIMESTAMPADD(SQL_TSI_DAY, ...) on both sides of the join instead of DATEADD.
        /// </summary>
        public int CopyAds(string empNo, List<string> empNos, DateTime fromDate, DateTime toDate, DateTime startDate, bool copyWorkCode)
        {
            var sql = string.Empty;
            var workCode = copyWorkCode ? ", WORKCODE = C.WORKCODE" : "";
            foreach (var item in empNos)
            {
                sql += "update " + TableName + " set GROUP_CODE = C.GROUP_CODE, SHIFT = C.SHIFT" + workCode + " from EMP_CLD inner join EMP_CLD as C on TIMESTAMPADD(SQL_TSI_DAY," + (fromDate - startDate).TotalDays + ",EMP_CLD.DATE) = TIMESTAMPADD(SQL_TSI_DAY,0,C.DATE) where EMP_CLD.EMP_NO = '" + EscapeQuote(item) + "' and C.DATE >= '" + fromDate.ToString("yyyy-MM-dd") + "' and C.DATE <= '" + toDate.ToString("yyyy-MM-dd") + "' and C.EMP_NO = '" + EscapeQuote(empNo) + "';";
            }
            return string.IsNullOrEmpty(sql) ? 0 : DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(System.Data.CommandType.Text, sql, null);
        }

        /// <summary>
        /// Doubles single quotes for quoted literals. Null passes through and concatenates as
        /// empty.
        /// </summary>
        private static string EscapeQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
