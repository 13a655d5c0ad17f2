using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.TimeSheet.Core;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// Writes the shift setups read from a Brirenex workbook, table by table; a failed write
    /// leaves its message in ErrMsg.
    /// </summary>
    public class BrirenexImportAdapter : BaseAdapter
    {
        public BrirenexImportAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        /// <summary>
        /// The rows of TableName whose columns hold the key values.
        /// </summary>
        public DataTable Get(Dictionary<string, object> keys)
        {
            var sql = "select * from " + TableName + (keys.Any() ? " where " + GetSqlString(Operation.Where, keys) : "");
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, keys);
        }

        /// <summary>
        /// Replaces the rows of tableName that hold the key values by rows.
        /// </summary>
        public bool DeleteAndInsert(Dictionary<string, object> keys, List<Dictionary<string, object>> rows, string tableName)
        {
            try
            {
                Delete(tableName, keys);
                foreach (var row in rows) Insert(tableName, row);
                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Adds the work group to the code table (category WGP) unless it is there.
        /// </summary>
        public bool InsertWorkGroupIfNotExist(string workGroup)
        {
            try
            {
                var code = new Dictionary<string, object> { { "CATEGORY", Resource.CodeCategory.WorkGroup }, { "CODE", workGroup } };
                var sql = "select count(*) from CODE where " + GetSqlString(Operation.Where, code);
                if (DbHelperFactory.Instance(DbConnToken).ExecuteScalar(sql, code).ToString() == "0")
                {
                    code.Add("DESC", workGroup);
                    Insert("CODE", code);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }
        }
    }
}
