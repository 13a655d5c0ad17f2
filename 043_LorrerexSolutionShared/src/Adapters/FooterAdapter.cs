/*
 * Supplies the table name, filters and ordering for reads of the footer table, which defaults to
 * CFG_FOOTER and can be renamed through TableName. GetQuery can filter by a given MODULE or select
 * default footers, and GetOrderBy can sort by SEQUENCE. Both methods cast the IParam to
 * FooterParam.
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
    public class FooterAdapter : BaseAdapter
    {

        private string _tableName = "CFG_FOOTER";

        public FooterAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        #region Basic Properties

        public override string TableName
        {
            get { return _tableName; }
            set
            {
                _tableName = value;
            }
        }

        #endregion

        #region GetQuery

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            FooterParam param = (FooterParam)iparam;

            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }

            // Default footers are those with no module, either NULL or an empty string. The
            // fragment has no parameter, so nothing is added to conditions. If Module is also set,
            // both fragments are added.
            if (param.Query.IsDefault)
            {
                queries.Add("(MODULE is null or MODULE='') \n");
            }
        }

        #endregion

        #region GetOrderBy

        public override string GetOrderBy(IParam iparam)
        {
            FooterParam param = (FooterParam)iparam;
            string result = string.Empty;

            // Only the Sequence option sets an order; other values return an empty string.
            switch (param.OrderBy)
            {
                case FooterParam.OrderBys.Sequence:
                    result = "SEQUENCE";
                    break;
            }

            return result;
        }

        #endregion
    }
}
