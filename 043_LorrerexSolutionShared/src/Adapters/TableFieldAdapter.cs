/*
 * Maps to the RTABLE table and can filter it by a single database name taken from a
 * TableFieldParam.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;


namespace Lorrerex.Solution.Shared.Adapters
{
    public class TableFieldAdapter:BaseAdapter
    {
        #region constructor

        public TableFieldAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion        

        #region common

        public override string TableName
        {
            get { return "RTABLE"; }
            // The setter discards what it is given, so TableName always reads "RTABLE".
            set { }
        }

        #endregion

        #region implement methods

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            TableFieldParam param = (TableFieldParam)iparam;

            if (!string.IsNullOrEmpty(param.Query.Database))
            {
                conditions.Add("DATABASE1", param.Query.Database);
                queries.Add("DATABASE1 = {0}DATABASE1 \n");
            }
        }

        #endregion

    }
}
