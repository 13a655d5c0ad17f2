/*
 * Supplies SQL fragments for the CFG_QUERY table from a QueriesParam: an optional distinct list of
 * codes, COM_ID and CODE filters, and a sort column.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Adapters
{
    public class QueriesAdapter : Adapters.BaseAdapter
    {
        public override string TableName { get; set; } = "CFG_QUERY";

        public QueriesAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }

        /// <summary>
        /// Only DistinctCode changes the select list, returning each CODE once; every other Field
        /// value keeps "*".
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (Lorrerex.Solution.Shared2.Params.QueriesParam)iparam;

            var result = "*";
            switch (param.Field)
            {
                case QueriesParam.Fields.DistinctCode:
                    result = "distinct CODE \n";
                    break;
            }

            return result;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (QueriesParam)iparam;

            if (!string.IsNullOrEmpty(param.Query.ComId))
            {
                conditions.Add("COM_ID", param.Query.ComId);
                queries.Add("COM_ID={0}COM_ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
        }

        /// <summary>
        /// Unlike the other adapters here, ordering never comes back empty: it is ID unless OrderBy
        /// is Code. The result carries no trailing newline.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (QueriesParam)iparam;
            var result = "ID";
            switch (param.OrderBy)
            {
                case QueriesParam.OrderBys.Code:
                    result = "CODE";
                    break;
            }

            return result;
        }
    }
}
