/*
 * Builds the filter conditions for parameterised reads of a custom transfer table. The table name
 * defaults to BRIRENEX_TRANSFER_CUSTOM and can be changed per instance through the TableName
 * setter. GetQuery adds one equality condition per populated query field.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class TransferCustomAdapter : BaseAdapter
    {
        private string _tableName = "BRIRENEX_TRANSFER_CUSTOM";

        public TransferCustomAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override String TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            TransferCustomParam param = (TransferCustomParam)iparam;
            // Id is checked only for null, while the text fields are also skipped when empty. Each
            // fragment puts DbConnToken.ParamSyntax before the same name used as the conditions
            // key, and Add throws if that key already exists.
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("[ID]=" + DbConnToken.ParamSyntax + "ID ");
            }

            if (!String.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("[CODE]=" + DbConnToken.ParamSyntax + "CODE ");
            }

            if (!String.IsNullOrEmpty(param.Query.Category))
            {
                conditions.Add("CATEGORY", param.Query.Category);
                queries.Add("[CATEGORY]=" + DbConnToken.ParamSyntax + "CATEGORY ");
            }

            if (!String.IsNullOrEmpty(param.Query.Type))
            {
                conditions.Add("TYPE", param.Query.Type);
                queries.Add("[TYPE]=" + DbConnToken.ParamSyntax + "TYPE ");
            }

            if (!String.IsNullOrEmpty(param.Query.Active))
            {
                conditions.Add("ACTIVE", param.Query.Active);
                queries.Add("[ACTIVE]=" + DbConnToken.ParamSyntax + "ACTIVE ");
            }
        }
    }
}
