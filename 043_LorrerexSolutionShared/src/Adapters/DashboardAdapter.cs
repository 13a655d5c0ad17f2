/*
 * Maps a DashboardParam onto filters and sort orders for CFG_DASHBOARD, and runs the stored SQL of
 * a box as a table. Each set filter adds one SQL piece to queries and puts its value into
 * conditions under the key written after {0}. Unset filters add nothing.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// The dashboard boxes set up per module and role (CFG_DASHBOARD).
    /// </summary>
    public class DashboardAdapter : BaseAdapter
    {
        public DashboardAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; } = "CFG_DASHBOARD";

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var query = ((DashboardParam)iparam).Query;
            if (query.Id.HasValue) { conditions.Add("ID", query.Id); queries.Add("ID = {0}ID \n"); }
            if (!string.IsNullOrEmpty(query.Active)) { conditions.Add("ACTIVE", query.Active); queries.Add("ACTIVE = {0}ACTIVE \n"); }
            if (!string.IsNullOrEmpty(query.Module)) { conditions.Add("MODULE", query.Module); queries.Add("MODULE = {0}MODULE \n"); }
            if (!string.IsNullOrEmpty(query.Main)) { conditions.Add("MAIN", query.Main); queries.Add("MAIN = {0}MAIN \n"); }
            if (!string.IsNullOrEmpty(query.Value)) { conditions.Add("VALUE", query.Value); queries.Add("[VALUE] = {0}VALUE \n"); }
            if (!string.IsNullOrEmpty(query.Role)) { conditions.Add("ROLE", query.Role); queries.Add("ROLE = {0}ROLE \n"); }
            // The list filters go through the base's ConCatStringListCondition, each with its own
            // key prefix (MODULE_ or TYPE_), so both lists can be used in one query.
            if (query.InModule != null && query.InModule.Count > 0) ConCatStringListCondition("MODULE in", "MODULE_", query.InModule, ref queries, ref conditions);
            if (query.Types != null && query.Types.Count > 0) ConCatStringListCondition("[TYPE] in", "TYPE_", query.Types, ref queries, ref conditions);
            // This keeps only boxes whose NAME is neither null nor empty.
            if (query.NameNotNull) queries.Add("not (NAME is null or NAME = '') \n");
        }

        public override string GetOrderBy(IParam iparam)
        {
            switch (((DashboardParam)iparam).OrderBy)
            {
                case DashboardParam.OrderBys.SortNo: return "SORT_NO";
                case DashboardParam.OrderBys.Module_SortNo: return "MODULE, SORT_NO";
                case DashboardParam.OrderBys.Module_Role_SortNo: return "MODULE, ROLE, SORT_NO";
            }
            // Any other order choice gives an empty string.
            return string.Empty;
        }

        /// <summary>
        /// Runs a dashboard box's own query.
        /// </summary>
        public DataTable GetData(string sql)
        {
            // The SQL text is passed on as given, with both other arguments null, and takes no
            // conditions from a param.
            return DbHelper.OpenTable(sql, null, null);
        }
    }
}
