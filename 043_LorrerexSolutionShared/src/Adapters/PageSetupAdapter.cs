/*
 * Gives the PAGE_SETUP table name and turns a PageSetupParam's Page and RunAt filters into SQL
 * clause fragments. Each fragment names its value by the same key after the {0} marker, and that
 * value is added to conditions under that key.
 */
using System.Collections.Generic;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PageSetupAdapter : BaseAdapter
    {
        public PageSetupAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        #region Table

        public override string TableName
        {
            get { return "PAGE_SETUP"; }
        }

        #endregion Table

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            PageSetupParam param = (PageSetupParam)iparam;

            if (!string.IsNullOrEmpty(param.Query.Page))
            {
                conditions.Add("PAGE", param.Query.Page);
                queries.Add("PAGE={0}PAGE");
            }

            if (!string.IsNullOrEmpty(param.Query.RunAt))
            {
                conditions.Add("RUNAT", param.Query.RunAt);
                // When RunAt is "Load" in any letter case, rows whose RUNAT is null or empty also
                // match. So "load" gives the OR clause, while "Save" gives only the equality.
                queries.Add(param.Query.RunAt.Equals("Load", System.StringComparison.CurrentCultureIgnoreCase)
                    ? "(RUNAT is null or RUNAT ='' or RUNAT={0}RUNAT)"
                    : "RUNAT={0}RUNAT");
            }
        }
    }
}
