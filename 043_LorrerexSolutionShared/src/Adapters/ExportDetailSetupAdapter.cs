/*
 * Describes reads of the CFG_EXPORT_DTL table for an ExportDetailSetupParam. GetField always
 * returns * because its switch has no cases. GetQuery filters by ID and LINK_ID, adding a fragment
 * and a value for each one that has a value, and GetOrderBy offers one sort by link and sequence.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class ExportDetailSetupAdapter : BaseAdapter
    {

        public ExportDetailSetupAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        public override string TableName => "CFG_EXPORT_DTL";

        public override string GetField(IParam iparam)
        {
            ExportDetailSetupParam param = (ExportDetailSetupParam)iparam;
            string result = " * ";

            switch (param.Field)
            {

            }

            return result;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            ExportDetailSetupParam param = (ExportDetailSetupParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            // Restricts the rows to those sharing one LINK_ID; combined with LinkIdAndSortNo
            // ordering they come back in SORT_NO order.
            if (param.Query.LinkId.HasValue)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            ExportDetailSetupParam param = (ExportDetailSetupParam)iparam;
            string result = string.Empty;

            // Any OrderBy other than LinkIdAndSortNo returns an empty string.
            switch (param.OrderBy)
            {
                case ExportDetailSetupParam.OrderBys.LinkIdAndSortNo:
                    result = "LINK_ID, SORT_NO";
                    break;
            }

            return result;
        }
    }
}
