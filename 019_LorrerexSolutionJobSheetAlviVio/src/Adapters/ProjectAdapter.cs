/*
 * Builds query pieces for the project lookup table from a ProjectParam. GetQuery appends a
 * fragment to queries and a value to conditions for each of ID, company, project, WBS, network,
 * activity and Active that is set, using the column name as the key. GetField selects all columns
 * and GetOrderBy maps the OrderBys value to one column. Each method casts the IParam to
 * ProjectParam, so another param type throws InvalidCastException.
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
    /// Filters BRIRENEX_PROJECT_DDW rows; every given part is ANDed, so project, WBS, network and
    /// activity narrow the result together.
    /// </summary>
    public class ProjectAdapter : BaseAdapter
    {
        public ProjectAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }

        public override string TableName
        {
            get { return "BRIRENEX_PROJECT_DDW"; }
        }

        /// <summary>
        /// The param is cast but not read; the result is "*" for any Field value.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (ProjectParam)iparam;
            var result = "*";

            return result;
        }

        /// <summary>
        /// String filters are skipped when null or empty, while Id and Active are skipped only when
        /// null. conditions must not already hold any of these keys, since Dictionary.Add throws on
        /// a duplicate.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (ProjectParam)iparam;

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

            // The project, WBS, network and activity numbers are independent filters; giving only
            // WbsNo matches that WBS under any project.
            if (!string.IsNullOrEmpty(param.Query.ProjectNo))
            {
                conditions.Add("PROJECT_NO", param.Query.ProjectNo);
                queries.Add("PROJECT_NO={0}PROJECT_NO \n");
            }
            if (!string.IsNullOrEmpty(param.Query.WbsNo))
            {
                conditions.Add("WBS_NO", param.Query.WbsNo);
                queries.Add("WBS_NO={0}WBS_NO \n");
            }
            if (!string.IsNullOrEmpty(param.Query.NetworkNo))
            {
                conditions.Add("NETWORK_NO", param.Query.NetworkNo);
                queries.Add("NETWORK_NO={0}NETWORK_NO \n");
            }
            if (!string.IsNullOrEmpty(param.Query.ActivityNo))
            {
                conditions.Add("ACTIVITY_NO", param.Query.ActivityNo);
                queries.Add("ACTIVITY_NO={0}ACTIVITY_NO \n");
            }
            
            // Active is tested against null rather than against a value, so passing 0 still adds
            // an ACTIVE=0 filter.
            if (param.Query.Active != null)
            {
                conditions.Add("ACTIVE", param.Query.Active);
                queries.Add("ACTIVE={0}ACTIVE \n");
            }
        }

        /// <summary>
        /// Each OrderBys value names a single column; any value not listed here gives an empty
        /// string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (ProjectParam)iparam;

            var result = string.Empty;
            switch (param.OrderBy)
            {
                case ProjectParam.OrderBys.CompanyCode:
                    result = "COMPANY_CODE";
                    break;
                case ProjectParam.OrderBys.ProjectNo:
                    result = "PROJECT_NO";
                    break;
                case ProjectParam.OrderBys.ProjectDesc:
                    result = "PROJECT_DESC";
                    break;
                case ProjectParam.OrderBys.WBSNo:
                    result = "WBS_NO";
                    break;
                case ProjectParam.OrderBys.WBSDesc:
                    result = "WBS_DESC";
                    break;
                case ProjectParam.OrderBys.NetworkNo:
                    result = "NETWORK_NO";
                    break;
                case ProjectParam.OrderBys.ActivityNo:
                    result = "ACTIVITY_NO";
                    break;
                case ProjectParam.OrderBys.ActivityDesc:
                    result = "ACTIVITY_DESC";
                    break;
            }
            return result;
        }
    }
}
