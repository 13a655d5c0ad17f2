/*
 * Builds query pieces for the work order lookup table from a WorkOrderParam. GetQuery adds a
 * fragment and a condition value for each of ID, company code, work order number and Active that
 * is set, and GetOrderBy offers one sort column. Each method casts the IParam to WorkOrderParam
 * and throws InvalidCastException on any other param type.
 */
using System.Collections.Generic;
using System.Linq;

using Lorrerex.Misc;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Adapters;

using Lorrerex.Solution.JobSheet.AlviVio.Params;

namespace Lorrerex.Solution.JobSheet.AlviVio.Adapters
{
    /// <summary>
    /// Filters BRIRENEX_WORK_DDW rows; GetField always selects every column.
    /// </summary>
    public class WorkOrderAdapter : BaseAdapter
    {
        public WorkOrderAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }

        public override string TableName
        {
            get { return "BRIRENEX_WORK_DDW"; }
        }

        public override string GetField(IParam iparam)
        {
            var param = (WorkOrderParam)iparam;
            var result = "*";

            return result;
        }

        /// <summary>
        /// Strings count as unset when null or empty, and Id and Active when null. conditions must
        /// not already contain these keys, as Dictionary.Add throws on a duplicate.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (WorkOrderParam)iparam;

            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("[ID]={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.CompanyCode))
            {
                conditions.Add("COMPANY_CODE", param.Query.CompanyCode);
                queries.Add("COMPANY_CODE={0}COMPANY_CODE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.WorkOrderNo))
            {
                conditions.Add("WORK_ORDER_NO", param.Query.WorkOrderNo);
                queries.Add("WORK_ORDER_NO={0}WORK_ORDER_NO \n");
            }
            
            // A value of 0 is not null, so it adds an ACTIVE=0 filter.
            if (param.Query.Active != null)
            {
                conditions.Add("ACTIVE", param.Query.Active);
                queries.Add("ACTIVE={0}ACTIVE \n");
            }
        }

        /// <summary>
        /// Only WorkOrderNo gives a sort column; every other OrderBy returns an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (WorkOrderParam)iparam;

            var result = string.Empty;
            switch (param.OrderBy)
            {
                case WorkOrderParam.OrderBys.WorkOrderNo:
                    result = "WORK_ORDER_NO";
                    break;
            }
            return result;
        }
    }
}
