/*
 * Supplies the SQL fragments for reading SYS_PUSH_DEVICE from a PushDeviceParam and also runs SQL
 * text carried on an item. The overrides give the column list, WHERE clauses with their named
 * values, and a fixed sort on SENT_TIME. GetData and GetVariable cast the item to T and use
 * dynamic member access, reading SqlData, Arguments and SqlVariable at run time. Both open the
 * result through the DbHelperFactory instance for this adapter's connection token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using System.Data.SqlClient;
using Lorrerex.Shared.Items;
using Lorrerex.Data.Helpers;
using System.Data;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PushDeviceAdapter : BaseAdapter
    {
        private string _tableName = "SYS_PUSH_DEVICE";
        public PushDeviceAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }

        public override string GetField(IParam iparam)
        {
            PushDeviceParam param = (PushDeviceParam)iparam;
            // The switch has no cases, so every column is always selected.
            string field = "*";
            switch (param.Field)
            {
            }

            return field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            PushDeviceParam param = (PushDeviceParam)iparam;
            //QueryList
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }

            if (param.Query.IsRead.HasValue)
            {
                conditions.Add("IS_READ", param.Query.IsRead);
                // Rows whose IS_READ is null also pass, whatever IsRead value is given.
                queries.Add("(IS_READ={0}IS_READ or IS_READ is null) \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            PushDeviceParam param = (PushDeviceParam)iparam;
            // The switch has no cases, so OrderBy is ignored and the newest SENT_TIME always comes
            // first.
            string orderBy = "[SENT_TIME] desc";
            switch (param.OrderBy)
            {
            }

            return orderBy;
        }

        public DataTable GetData<T>(IItem iitem, string tableName = null)
        {
            if (string.IsNullOrEmpty(tableName))
                tableName = "TRANS";

            // Runs first, so anything it sets on the item is in place before SqlData and Arguments
            // are read below.
            GetQuery<T>(iitem);

            dynamic item = (T)(object)iitem;
            string queryField = item.SqlData;
            var queryArgument = item.Arguments;
            int queryIndex = 1;
            // Fills #P1, #P2 and so on from Arguments in order and stops at the first missing
            // placeholder or when arguments run out. For example, "A=#P1 and B=#P2" with Arguments
            // ["x","y"] becomes "A=x and B=y". If #P2 is absent, #P3 is never filled.
            while (true)
            {
                if (queryField.Contains($"#P{queryIndex}") && queryArgument.Length >= queryIndex)
                {
                    // Replace changes every occurrence of the placeholder, not just the first.
                    queryField = queryField.Replace($"#P{queryIndex}", queryArgument[queryIndex - 1]);
                    queryIndex += 1;
                }
                else
                    break;
            }
            return DbHelperFactory.Instance(DbConnToken).OpenTable(queryField, tableName);
        }

        public DataTable GetVariable<T>(IItem iitem, string tableName = null)
        {
            if (string.IsNullOrEmpty(tableName))
                tableName = "VARIABLE";
            // SqlVariable is used exactly as stored, with no placeholder filling like GetData
            // does.
            return DbHelperFactory.Instance(DbConnToken).OpenTable(((dynamic)(T)(object)iitem).SqlVariable, tableName);
        }

        public virtual void GetQuery<T>(IItem iitem)
        {
            // The dynamic cast picks the GetQuery overload that matches the item's run-time type
            // at run time.
            GetQuery((dynamic)(T)(object)iitem);
        }
    }
}
