/*
 * Describes reads of the CFG_EXPORT table for an ExportSetupParam. GetField always returns * and
 * GetOrderBy always returns an empty string. GetQuery adds an ID filter and a case-insensitive
 * FILE_NAME filter whenever each is set.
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
    public class ExportSetupAdapter : BaseAdapter
    {

        public ExportSetupAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        public override string TableName => "CFG_EXPORT";

        public override string GetField(IParam iparam)
        {
            ExportSetupParam param = (ExportSetupParam)iparam;
            string result = " * ";

            switch (param.Field)
            {

            }

            return result;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            ExportSetupParam param = (ExportSetupParam)iparam;

            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            // Upper-casing both the value and the column means a request for out.csv also matches
            // OUT.CSV.
            if (!string.IsNullOrEmpty(param.Query.FileName))
            {
                conditions.Add("FILE_NAME", param.Query.FileName.ToUpper());
                queries.Add("UPPER(FILE_NAME)={0}FILE_NAME \n");
            }
        }

        /// <summary>
        /// No sort options exist for this table; the cast only checks that the param has the
        /// expected type.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            ExportSetupParam param = (ExportSetupParam)iparam;
            string result = string.Empty;

            return result;
        }
    }
}
