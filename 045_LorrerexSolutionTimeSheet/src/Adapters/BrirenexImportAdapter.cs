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
        /// The rows of TableName whose columns hold the key values; a blank key matches '' and null.
        /// </summary>
        public DataTable Get(Dictionary<string, object> keys)
        {
            var sql = "select * from " + TableName + GetWhere(keys, "");
            return DbHelperFactory.Instance(DbConnToken).OpenTable(sql, null, Filled(keys));
        }

        /// <summary>
        /// Sets values on the rows of tableName that hold the key values, matched as Get matches them.
        /// </summary>
        public int Update(string tableName, Dictionary<string, object> values, Dictionary<string, object> keys)
        {
            var parameters = new Dictionary<string, object>(values);
            foreach (var key in Filled(keys)) parameters["W_" + key.Key] = key.Value;
            var sql = "update " + tableName + " set " + GetSqlString(Operation.Update, values) + GetWhere(keys, "W_");
            return DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, parameters);
        }

        private static bool IsBlank(object value)
        {
            return value == null || value == DBNull.Value || value.ToString().Trim() == "";
        }

        private static Dictionary<string, object> Filled(Dictionary<string, object> keys)
        {
            return keys.Where(k => !IsBlank(k.Value)).ToDictionary(k => k.Key, k => k.Value);
        }

        private string GetWhere(Dictionary<string, object> keys, string prefix)
        {
            if (!keys.Any()) return "";
            return " where " + string.Join(" and ", keys.Select(k => IsBlank(k.Value)
                ? "([" + k.Key + "] = '' or [" + k.Key + "] is null)"
                : "[" + k.Key + "] = " + DbConnToken.ParamSyntax + prefix + k.Key));
        }

        /// <summary>
        /// Replaces the rows of tableName that hold the key values (matched as Get matches them) by rows.
        /// </summary>
        public bool DeleteAndInsert(Dictionary<string, object> keys, List<Dictionary<string, object>> rows, string tableName)
        {
            try
            {
                DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery("delete from " + tableName + GetWhere(keys, ""), Filled(keys));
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
