/*
 * Turns a JobSheetApprovalParam into query pieces for the approval table, following the same
 * pattern as the job sheet adapter. GetQuery appends one fragment per set filter and puts its
 * value in conditions, and GetField and GetOrderBy pick columns. The two join methods add employee
 * columns from EMPLOYEE. Every method casts the IParam to Params.JobSheetApprovalParam first.
 */
using System.Collections.Generic;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Adapters;

namespace Lorrerex.Solution.JobSheet.AlviVio.Adapters
{
    /// <summary>
    /// Builds filters for BRIRENEX_APPROVAL rows linked to job sheets by LINK_ID.
    /// </summary>
    public class JobSheetApprovalAdapter : BaseAdapter
    {
        public JobSheetApprovalAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName
        {
            get { return "BRIRENEX_APPROVAL"; }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (Params.JobSheetApprovalParam)iparam;

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("[EMP_NO]={0}EMP_NO \n");
            }

            if (param.Query.LinkId != null)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }

            // The link IDs are joined with commas straight into the text and add no condition
            // entry; [3, 7] gives "LINK_ID in (3,7)".
            if (param.Query.InLinkId != null && param.Query.InLinkId.Count > 0)
                queries.Add("LINK_ID in (" + string.Join(",", param.Query.InLinkId) + ")  \n");

            if (!string.IsNullOrEmpty(param.Query.Type))
            {
                conditions.Add("TYPE", param.Query.Type);
                queries.Add("[TYPE]={0}TYPE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Status))
            {
                conditions.Add("STATUS", param.Query.Status);
                queries.Add("[STATUS]={0}STATUS \n");
            }

            // A Level of 0 adds no filter, so level 0 itself cannot be searched for.
            if (param.Query.Level != 0)
            {
                conditions.Add("LEVEL", param.Query.Level);
                queries.Add("LEVEL={0}LEVEL \n");
            }
        }

        /// <summary>
        /// Only EmpNo yields a sort column; any other OrderBy gives an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (Params.JobSheetApprovalParam)iparam;

            var result = string.Empty;
            switch (param.OrderBy)
            {
                case Params.JobSheetApprovalParam.OrderBys.EmpNo:
                    result = "EMP_NO";
                    break;
            }
            return result;
        }

        /// <summary>
        /// Returns "*" unless Field is Custom, in which case Column.CustomField is used as written.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (Params.JobSheetApprovalParam)iparam;
            var result = "*";

            switch (param.Field)
            {
                case Params.JobSheetApprovalParam.Fields.Custom:
                    result = param.Column.CustomField;
                    break;
            }

            return result;
        }

        /// <summary>
        /// The leading comma lets this be appended after the main field list, and the E alias
        /// matches the one JoinTableWithEmp gives EMPLOYEE.
        /// </summary>
        public override string JoinFieldWithEmp(IParam iparam)
        {
            return ", E.EMP_NAME, E.EMP_ALIAS, E.DEPARTMENT_CODE, E.SECTION_CODE, E.CATEGORY_CODE";
        }

        public override void JoinTableWithEmp(IParam iparam)
        {
            // Aliases the approval table as T and joins on T.EMP_NO; calling this twice appends
            // the join text twice.
            this.TableName = this.TableName +
            string.Format(" T left join EMPLOYEE E ON T.EMP_NO = E.EMP_NO");
        }
    }
}
