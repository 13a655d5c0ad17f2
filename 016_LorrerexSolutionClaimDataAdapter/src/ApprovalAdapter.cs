/*
 * Filters and reassigns the approval rows of claim transactions. GetQuery and GetOrderBy feed the
 * shared adapter's query building from an ApprovalParam. GetApproval and ChangeTransApprovalFlow
 * send their own SQL through the base's Open and ExecuteNonQuery, passing named values as
 * conditions. The update works from the approval table through a subselect on the transaction
 * table.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    /// <summary>
    /// The approvers of each claim transaction (CLM_APPROVAL, LINK_ID = the transaction's id).
    /// </summary>
    public sealed class ApprovalAdapter : BaseAdapter
    {
        public ApprovalAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; } = "CLM_APPROVAL";

        /// <summary>
        /// Each Query field that is set adds one named condition and one "COLUMN={0}NAME" line. The
        /// {0} mark is left for the shared query building to fill with the parameter prefix. Unset
        /// fields add nothing, so an empty Query adds no filter.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var p = (ApprovalParam)iparam;
            if (p.Query.Id.HasValue) { conditions.Add("ID", p.Query.Id); queries.Add("ID={0}ID \n"); }
            if (!string.IsNullOrEmpty(p.Query.EmpNo)) { conditions.Add("EMP_NO", p.Query.EmpNo); queries.Add("EMP_NO={0}EMP_NO \n"); }
            if (!string.IsNullOrEmpty(p.Query.Flow)) { conditions.Add("FLOW", p.Query.Flow); queries.Add("FLOW={0}FLOW \n"); }
            if (!string.IsNullOrEmpty(p.Query.Role)) { conditions.Add("ROLE", p.Query.Role); queries.Add("ROLE={0}ROLE \n"); }
            // The date and LINK_ID bounds are inclusive and independent. For example,
            // GreaterEqualDate alone keeps every row from that date on.
            if (p.Query.GreaterEqualDate.HasValue) { conditions.Add("GE_DATE", p.Query.GreaterEqualDate); queries.Add("[DATE]>={0}GE_DATE \n"); }
            if (p.Query.LessEqualDate.HasValue) { conditions.Add("LE_DATE", p.Query.LessEqualDate); queries.Add("[DATE]<={0}LE_DATE \n"); }
            if (p.Query.GreaterEqualLinkId.HasValue) { conditions.Add("GE_LINK_ID", p.Query.GreaterEqualLinkId); queries.Add("LINK_ID>={0}GE_LINK_ID \n"); }
            if (p.Query.LessEqualLinkId.HasValue) { conditions.Add("LE_LINK_ID", p.Query.LessEqualLinkId); queries.Add("LINK_ID<={0}LE_LINK_ID \n"); }
        }

        /// <summary>
        /// Only the Id choice orders the rows; any other choice gives an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            return ((ApprovalParam)iparam).OrderBy == ApprovalParam.OrderBys.Id ? "ID \n" : string.Empty;
        }

        /// <summary>
        /// The approval rows of the given transaction ids; tableName names the returned table.
        /// </summary>
        public DataTable GetApproval(List<int> ids, string tableName)
        {
            // The ids are joined as literals; for example, [3, 7] gives "LINK_ID in (3,7)".
            return Open("select * from " + TableName + " where LINK_ID in (" + string.Join(",", ids) + ")", tableName, null);
        }

        /// <summary>
        /// Hands fromSupNo's approvals of the flow over to toSupNo on the transactions of
        /// mainTableName (its id column mainTableNameId) not yet fully approved: only approvals not
        /// given yet unless allRecords, narrowed by approver role, claim code (category), the
        /// employees of query (a condition on EMPLOYEE E), filterColumn = filterValue and the
        /// comma list specificEmpNo. Gives the number of rows changed.
        /// </summary>
        public int ChangeTransApprovalFlow(string fromSupNo, string toSupNo, string flow, string category, string tableName,
            string mainTableName, string mainTableNameId, string query, bool allRecords, List<string> roles = null,
            bool isRawChangeFlow = false, string filterColumn = null, string filterValue = null, string specificEmpNo = "")
        {
            var ps = DbConnToken.ParamSyntax;
            // toSupNo, fromSupNo and flow are sent as parameters under these names, and the SQL
            // below refers to them through ps.
            var conditions = new Dictionary<string, object> { { "TO_SUP_NO", toSupNo }, { "FROM_SUP_NO", fromSupNo }, { "FLOW", flow } };
            var sql = new StringBuilder("update " + tableName + " set EMP_NO=" + ps + "TO_SUP_NO where EMP_NO=" + ps + "FROM_SUP_NO and FLOW=" + ps + "FLOW \n");
            // A null or blank STATUS marks an approval not given yet; allRecords drops this check.
            if (!allRecords) sql.Append(" and (STATUS is null or STATUS='') \n");
            if (roles != null && roles.Count > 0)
                sql.Append(" and ROLE in ('" + string.Join("','", roles.Select(r => r.Trim().Replace("'", "''"))) + "') \n");
            // This subselect picks the transactions whose CLAIM_APPROVED is null. The category,
            // query, filter and employee conditions below narrow it, and the bracket added at the
            // end closes it.
            sql.Append(" and LINK_ID in (select " + mainTableNameId + " from " + mainTableName + " where CLAIM_APPROVED is null \n");
            if (!string.IsNullOrEmpty(category))
            {
                conditions.Add("MEDICAL_CODE", category);
                sql.Append(" and MEDICAL_CODE=" + ps + "MEDICAL_CODE \n");
            }
            if (!string.IsNullOrEmpty(query)) sql.Append(" and EMPCODE in (select E.EMP_NO from EMPLOYEE E where " + query + ") \n");
            if (!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterValue))
            {
                conditions.Add("FILTER_VALUE", filterValue);
                sql.Append(" and EMPCODE in (select E.EMP_NO from EMPLOYEE E where " + filterColumn + "=" + ps + "FILTER_VALUE) \n");
            }
            if (!string.IsNullOrEmpty(specificEmpNo))
                sql.Append(" and EMPCODE in ('" + specificEmpNo.Replace("'", "''").Replace(",", "','") + "') \n");
            sql.Append(")");
            return ExecuteNonQuery(sql.ToString(), conditions);
        }
    }
}
