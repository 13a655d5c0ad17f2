/*
 * Builds the field list, filters and ordering for push-message queries from a PushMessageParam,
 * and runs SQL text carried on item objects as DataTables. GetQuery adds one named value per
 * filter that is set, plus a matching text fragment that uses the same name. GetField always
 * returns "*" and GetOrderBy always returns newest SENT_TIME first, because their switches have no
 * cases. GetData first calls GetQuery<T> on the item and then fills numbered placeholders before
 * opening the query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PushMessageAdapter : BaseAdapter
    {
        private string _tableName = "SYS_PUSH_MESSAGE";

        public PushMessageAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }


        public override string GetField(IParam iparam)
        {
            // A param of any other IParam type makes this cast throw InvalidCastException.
            var param = (PushMessageParam)iparam;
            var str = "*";
            switch (param.Field)
            {
            }
            return str;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (PushMessageParam)iparam;
            #region Query

            if (param.Query.Id.HasValue)
            {
                // Dictionary.Add throws on a key that is already present, so the conditions passed
                // in must not already hold ID, EMP_NO or IS_READ.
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
                // Rows whose IS_READ is null match whichever value IsRead holds.
                queries.Add("(IS_READ={0}IS_READ or IS_READ is null) \n");
            }
            #endregion
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (PushMessageParam)iparam;
            var str = "[SENT_TIME] desc";
            switch (param.OrderBy)
            {
            }
            return str;
        }

        public DataTable GetData<T>(IItem iitem, string tableName = null)
        {
            if (string.IsNullOrEmpty(tableName))
                tableName = "TRANS";

            GetQuery<T>(iitem);
            dynamic item = (T)(object)iitem;
            var sqlData = item.SqlData;
            var parameters = item.Arguments;
            // Replaces #P1, #P2 and so on with Arguments in order, stopping at the first missing
            // placeholder or argument; with "#P1 #P2" and one argument, only #P1 is replaced and
            // #P2 stays in the SQL.
            for (var i = 1; true; i++)
            {
                if (!(sqlData.Contains(string.Format("#P{0}", i)) && parameters.Length >= i))
                    break;
                else
                    sqlData = sqlData.Replace(string.Format("#P{0}", i), parameters[i - 1]);
            }
            return DbHelperFactory.Instance(this.DbConnToken).OpenTable(sqlData, tableName);
        }

        public DataTable GetVariable<T>(IItem iitem, string tableName = null)
        {
            // The table name only labels the returned DataTable.
            if (string.IsNullOrEmpty(tableName))
                tableName = "VARIABLE";

            dynamic item = (T)(object)iitem;
            return DbHelperFactory.Instance(this.DbConnToken).OpenTable(item.SqlVariable, tableName);
        }

        public virtual void GetQuery<T>(IItem iitem)
        {
            dynamic item = (T)(object)iitem;
            GetQuery(item);
        }

    }
}
