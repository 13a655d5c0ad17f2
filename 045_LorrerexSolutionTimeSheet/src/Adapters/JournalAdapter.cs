using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// The clock punches (BRIRENEX_JOURNAL), one row per punch at DATE_TIME.
    /// </summary>
    public class JournalAdapter : BaseAdapter
    {
        public JournalAdapter(DbPointer dbPointer) : base(dbPointer)
        {
            TableName = "BRIRENEX_JOURNAL";
        }

        public override string GetField(IParam iparam)
        {
            return ((JournalParam)iparam).Field == JournalParam.Fields.LastId ? "ID" : "*";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var q = ((JournalParam)iparam).Query;
            AddQuery(queries, conditions, "EMP_NO", q.EmpNo);
            AddInQuery(queries, conditions, "EMP_NO", q.InEmpNo);
            AddQuery(queries, conditions, "CARD_NO", q.CardNo);
            AddInQuery(queries, conditions, "CARD_NO", q.InCardNo);
            AddRangeQuery(queries, conditions, "DATE_TIME", q.GreaterEqualDateTime, q.LesserEqualDateTime);
            if (q.GreaterId.HasValue) { conditions.Add("ID", q.GreaterId); queries.Add("ID > {0}ID \n"); }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var prm = (JournalParam)iparam;
            if (prm.Field == JournalParam.Fields.LastId) return "ID desc";
            switch (prm.OrderBy)
            {
                case JournalParam.OrderBys.EmpNo_DateTime: return "EMP_NO, DATE_TIME";
                case JournalParam.OrderBys.EmpNo: return "EMP_NO";
                case JournalParam.OrderBys.TransDateTimeDesc: return "DATE_TIME desc";
                case JournalParam.OrderBys.Date: return "DATE_TIME";
            }
            return string.Empty;
        }

        /// <summary>
        /// Deletes the punches from minDate to the end of maxDate, of one employee when empNo is
        /// given; audit records the deletion on ent.
        /// </summary>
        public int Clear(string empNo, DateTime minDate, DateTime maxDate, bool audit = false, JournalEntity ent = null)
        {
            var conditions = new Dictionary<string, object> { { "FROM_DATE", minDate.Date }, { "TO_DATE", maxDate.Date.AddDays(1) } };
            var sql = string.Format("delete from {0} where DATE_TIME >= {1}FROM_DATE and DATE_TIME < {1}TO_DATE", TableName, DbConnToken.ParamSyntax);
            if (!string.IsNullOrEmpty(empNo))
            {
                conditions.Add("EMP_NO", empNo);
                sql += " and EMP_NO = " + DbConnToken.ParamSyntax + "EMP_NO";
            }
            if (ent != null) WriteAudit(ent, audit, "Delete", conditions);
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, conditions);
        }

        /// <summary>
        /// Deletes the repeated punches (same employee, card and time) from minDate to the end of
        /// maxDate, keeping the first stored.
        /// </summary>
        public int ClearDuplicate(DateTime minDate, DateTime maxDate)
        {
            var range = string.Format("DATE_TIME >= {0}FROM_DATE and DATE_TIME < {0}TO_DATE", DbConnToken.ParamSyntax);
            var sql = string.Format("delete from {0} where {1} and ID not in (select MIN(ID) from {0} where {1} group by EMP_NO, CARD_NO, DATE_TIME)", TableName, range);
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, new Dictionary<string, object> { { "FROM_DATE", minDate.Date }, { "TO_DATE", maxDate.Date.AddDays(1) } });
        }

        /// <summary>
        /// Fills the punches of the range that miss the employee from EMPLOYEE, matching their card
        /// number to mapField; with readCardNo the card number is filled from the employee instead.
        /// </summary>
        public int UpdateEmptyEmployee(DateTime dateFrom, DateTime dateTo, string mapField, bool readCardNo)
        {
            var set = readCardNo
                ? "CARD_NO = (select MAX(E." + mapField + ") from EMPLOYEE E where E.EMP_NO = " + TableName + ".EMP_NO) where (CARD_NO is null or CARD_NO = '')"
                : "EMP_NO = (select MAX(E.EMP_NO) from EMPLOYEE E where E." + mapField + " = " + TableName + ".CARD_NO) where (EMP_NO is null or EMP_NO = '')";
            var sql = string.Format("update {0} set {1} and DATE_TIME >= {2}FROM_DATE and DATE_TIME < {2}TO_DATE", TableName, set, DbConnToken.ParamSyntax);
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, new Dictionary<string, object> { { "FROM_DATE", dateFrom.Date }, { "TO_DATE", dateTo.Date.AddDays(1) } });
        }

        /// <summary>
        /// Who punched where on date: the employees still serving on terminationDate, in the
        /// departments, sections and employees given as SQL lists ("('A','B')", blank for all),
        /// with their punches of the day; includeNoClockings keeps those without any.
        /// </summary>
        public DataTable GetStaffMovementTracking(DateTime date, string departments, string sections, string empNos, DateTime terminationDate, bool includeNoClockings)
        {
            var ps = DbConnToken.ParamSyntax;
            var sql = "select E.EMP_NO, E.EMP_NAME, E.DEPARTMENT_CODE, E.SECTION_CODE, J.DATE_TIME, J.IN_OUT, J.LOCATION, J.DEVICE_ID " +
                "from EMPLOYEE E " + (includeNoClockings ? "left" : "inner") + " join " + TableName + " J on J.EMP_NO = E.EMP_NO " +
                "and J.DATE_TIME >= " + ps + "FROM_DATE and J.DATE_TIME < " + ps + "TO_DATE " +
                "where (E.TERMINATION_DATE is null or E.TERMINATION_DATE >= " + ps + "TERMINATION_DATE) " +
                (string.IsNullOrEmpty(departments) ? "" : "and E.DEPARTMENT_CODE in " + departments + " ") +
                (string.IsNullOrEmpty(sections) ? "" : "and E.SECTION_CODE in " + sections + " ") +
                (string.IsNullOrEmpty(empNos) ? "" : "and E.EMP_NO in " + empNos + " ") +
                "order by E.EMP_NO, J.DATE_TIME";
            var conditions = new Dictionary<string, object> { { "FROM_DATE", date.Date }, { "TO_DATE", date.Date.AddDays(1) }, { "TERMINATION_DATE", terminationDate.Date } };
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, conditions);
        }
    }
}
