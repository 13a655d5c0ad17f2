/*
 * Describes reads of the CFG_IMPORT table for an ImportParam. GetField always returns * and
 * GetOrderBy always returns an empty string. GetQuery adds an exact-match fragment and value for
 * each of ID, MODULE and VALUE that is set.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Data;

namespace Lorrerex.Solution.Shared.Adapters {
    public class ImportAdapter : BaseAdapter {
        public ImportAdapter(DbPointer dbPointer) :
            base(dbPointer) {

        }
        #region Properties

        public override string TableName => "CFG_IMPORT";

        #endregion

        #region SELECT

        public override string GetField(IParam iparam) {
            return " * ";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions) {
            ImportParam param = (ImportParam)iparam;

            if (param.Query.Id.HasValue) {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Module)) {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }

            // VALUE is bracketed in the SQL text, and the comparison is exact, including case.
            if (!string.IsNullOrEmpty(param.Query.Value)) {
                conditions.Add("VALUE", param.Query.Value);
                queries.Add("[VALUE]={0}VALUE \n");
            }
        }

        /// <summary>
        /// Every request gets the same empty order clause.
        /// </summary>
        public override string GetOrderBy(IParam iparam) {
            return "";
        }

        #endregion
    }
}
