/*
 * Describes reads of the CFG_EXPORT_MAP table for an ExportMappingParam. GetField always returns
 * *, and GetOrderBy always returns an empty string whatever the param holds. GetQuery adds a
 * fragment and value for each of ID, NAME and CODE that is set. NAME is compared
 * case-insensitively, while CODE must match exactly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Data;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class ExportMappingAdapter : BaseAdapter
    {

        public ExportMappingAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        public override string TableName => "CFG_EXPORT_MAP";

        public override string GetField(IParam iparam)
        {
            ExportMappingParam param = (ExportMappingParam)iparam;
            string result = " * ";

            switch (param.Field)
            {

            }

            return result;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            ExportMappingParam param = (ExportMappingParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            // The value is upper-cased here and the column in SQL, so map, Map and MAP all select
            // the same rows.
            if (!string.IsNullOrEmpty(param.Query.Name))
            {
                conditions.Add("NAME", param.Query.Name.ToUpper());
                queries.Add("UPPER(NAME)={0}NAME \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
        }

        /// <summary>
        /// The param is cast but not otherwise used, so every request gets the same empty order
        /// clause.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            ExportMappingParam param = (ExportMappingParam)iparam;
            string result = string.Empty;

            return result;
        }
    }
}
