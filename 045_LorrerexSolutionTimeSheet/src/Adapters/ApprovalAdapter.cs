/*
 * Adapts the shared approval adapter for the time sheet module. It widens the employee join with
 * batch number columns and a batch filter, and rewrites approver assignments for one employee. The
 * join methods extend the base results, while UpdateApproval builds and runs its own batch.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class ApprovalAdapter : Shared.Adapters.ApprovalAdapter
    {
        public ApprovalAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            base.GetQuery(iparam, ref queries, ref conditions);
        }

        /// <summary>
        /// Returns a select-list fragment that starts with a comma so it can follow the caller's
        /// columns. OlapData uses Column.CustomField, and an empty result falls back to the default
        /// employee columns.
        /// </summary>
        public override string JoinFieldWithEmp(IParam iparam)
        {
            var param = (ApprovalParam) iparam;
            var addColumn = string.Empty;
            if (param.Field == ApprovalParam.Fields.OlapData)
            {
                addColumn = param.Column.CustomField;
            }
            if (string.IsNullOrEmpty(addColumn))
            {
                addColumn = ", E.BATCH_NO, E.EMP_NAME, E.WORKGROUP, E.PATTERN_CODE, E.DEPARTMENT_CODE, E.SECTION_CODE, E.COST_CENTRE_CODE, E.DIVISION_CODE, E.COMPANY_CODE, E.CATEGORY_CODE, E.JOB_GRADE_CODE, E.OCCUPATION_CODE, E.HIRED_DATE, E.TERMINATION_DATE, E.PAY_TYPE, E.PAY_GROUP, E.BRANCH_CODE, E.LOCATION_CODE, E.CLASSIFICATION_CODE ";
            }
            return addColumn;
        }

        public override void JoinQueryWithEmp(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (ApprovalParam) iparam;
            // The base join filters are added first, so BATCH_NO must not already be in
            // conditions; Dictionary.Add throws on a duplicate.
            base.JoinQueryWithEmp(iparam, ref queries, ref conditions);
            if (!string.IsNullOrEmpty(param.Query.BatchNo))
            {
                conditions.Add("BATCH_NO", param.Query.BatchNo);
                queries.Add("E.BATCH_NO={0}BATCH_NO \n");
            }
        }

        /// <summary>
        /// Writes one update per approver, setting SUP_NO on the employee's TimeSheet row at that
        /// approver's level. Values are embedded as literals with their quotes doubled. An empty
        /// list returns 0 without touching the database.
        /// </summary>
        public int UpdateApproval(string empNo, List<Approver> approvers)
        {
            var sql = string.Empty;
            foreach (var val in approvers)
            {
                sql += string.Format("update {0} set [SUP_NO] = '{1}' where MODULE = '{2}' and [EMP_NO] = '{3}' and [LEVEL] = {4}; ", TableName, EscapeQuote(val.EmpNo), "TimeSheet", EscapeQuote(empNo), val.Level);
            }
            if (string.IsNullOrEmpty(sql))
            {
                return 0;
            }
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(System.Data.CommandType.Text, sql, null);
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted literal. Null passes through, and
        /// string.Format writes it as empty.
        /// </summary>
        private static string EscapeQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
