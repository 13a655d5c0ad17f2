/*
 * Queries CFG_WORD from a WordParam. It selects all columns, can filter on a single id and can
 * sort by the WORD column.
 */
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class WordAdapter:BaseAdapter
    {
        #region Constructor

        public WordAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region Common

        public override string TableName { get { return "CFG_WORD"; } }

        #endregion

        #region Partial

        /// <summary>
        /// The cast is the only use of the param, so any WordParam yields "*".
        /// </summary>
        public override string GetField(IParam iparam)
        {
            WordParam param = (WordParam)iparam;
            var ret = "*";
            return ret;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            WordParam param = (WordParam)iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
        }

        /// <summary>
        /// Word sorts by WORD. Every other value falls through to an empty string.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (WordParam)iparam;
            switch (param.OrderBy)
            {
                case WordParam.OrderBys.Word:
                    return "WORD";
            }
            return "";
        }
        #endregion
    }
}
