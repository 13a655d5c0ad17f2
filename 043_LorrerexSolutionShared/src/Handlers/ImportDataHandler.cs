/*
 * Runs generic import operations against whichever table TableName names, using column-to-value
 * dictionaries instead of typed entities. Each method builds a new ImportDataAdapter carrying the
 * current TableName, so that property must be set before any call. Failures are caught instead of
 * thrown: the method puts into ErrMsg a block listing the function, the SQL text where the adapter
 * returned it, the values and the first line of the exception, then returns false or -1.
 * DicToString and ReadFirstLine format those blocks.
 */
using Lorrerex.Solution.Shared.Tokens;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// EF-ImportData 資料匯入 ImportDataHandler
    /// </summary>
    public class ImportDataHandler : BaseHandler
    {
        /// <summary>
        /// 指定操作資料表
        /// </summary>
        public string TableName { get; set; }

        public ImportDataHandler(CredentialToken credentialToken) : base(credentialToken) { }
        /// <summary>
        /// 以條件參數判斷此筆資料是否存在 EF-ImportData-IsExist
        /// </summary>
        /// <param name="exist">0 ~ N</param>
        /// <param name="param">條件參數</param>
        /// <returns>bool : 執行結果無誤 or 有誤</returns>
        public bool IsExist(ref bool exist, Dictionary<string, object> param)
        {
            // TableName is copied into the adapter here, so changing the property later does not
            // affect this call.
            ImportDataAdapter adapter = new ImportDataAdapter(DbPointer) { TableName = TableName };
            bool flag = true;
            // sql starts empty and is filled by the adapter through ref; if the adapter throws
            // before filling it, the error block shows an empty Sql line.
            string sql = "";
            try
            {
                //在Adapter中組成Sql字串
                DataTable result = adapter.Open(param, ref sql);
                //如果參數指定了此data exists，回傳資料(Table.Row.Count > 0)
                exist = result != null && result.Rows.Count > 0;
                // More than one row means the conditions do not pick out a single record, so exist
                // stays true but the method reports failure. Example: two matching rows give exist
                // true and a return of false.
                if (result != null && result.Rows.Count > 1)
                {
                    ErrMsg = "Sql :        [" + sql.Trim() + "] is returning more than one record. \r\n" + 
                                "Values :     " + DicToString(param) + " \r\n" +
                                "------------------------------------------ \r\n";
                    flag = false;
                }                
            }
            catch (Exception ex)
            {
                // The return value only tells whether the check ran cleanly; if the adapter
                // throws, exist keeps whatever value it held before the call.
                string strErr = "Function :   IsExist() \r\n";
                strErr += "Sql :        " + sql.Trim() + " \r\n";
                strErr += "Values :     " + DicToString(param) + " \r\n";
                strErr += "Asp Error :  " + ReadFirstLine(ex.ToString().Trim()) + " \r\n";
                strErr += "------------------------------------------ \r\n";
                ErrMsg = strErr;
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// EF-ImportData-Get
        /// </summary>
        /// <param name="dt">回傳依條件參數查詢取得的資料</param>
        /// <param name="param">條件參數</param>
        /// <returns>bool:執行結果無誤 or 有誤</returns>
        public bool Get(ref DataTable dt, Dictionary<string, object> param)
        {
            ImportDataAdapter adapter = new ImportDataAdapter(DbPointer) { TableName = TableName };
            string sql = "";
            bool flag = true;
            try
            {
                // dt is replaced only on success; after an exception it keeps the caller's value
                // and the method returns false.
                dt = adapter.Open(param, ref sql);
            }
            catch (Exception ex)
            {
                string strErr = "Function :   Get() \r\n";
                strErr += "Sql :        " + sql.Trim() + " \r\n";
                strErr += "Values :     " + DicToString(param) + " \r\n";
                strErr += "Asp Error :  " + ReadFirstLine(ex.ToString().Trim()) + " \r\n";
                strErr += "------------------------------------------ \r\n";
                ErrMsg = strErr;
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// EF-ImportData-Insert
        /// </summary>
        /// <param name="values">要Insert的欄位與值</param>
        /// <returns></returns>
        public int Insert(Dictionary<string, object> values)
        {
            ImportDataAdapter adapter = new ImportDataAdapter(DbPointer) { TableName = TableName };
            // A null or empty values dictionary is rejected before any database call, with -1 as
            // the error code.
            if (values == null || values.Count <= 0)
            {
                ErrMsg = "No data to insert.";
                return -1;
            }
            int affrRow;
            try
            {
                // Every failure here returns -1, so a caller must test for it before treating the
                // result as a row count.
                affrRow = adapter.Insert(values);
            }
            catch (Exception ex)
            {
                // This block has no Sql line because the adapter's Insert returns no SQL text; the
                // table name is logged instead.
                string strErr = "Function :    Insert() \r\n";
                strErr += "Values :      " + DicToString(values) + " \r\n";
                strErr += "Table :       " + TableName + "\r\n";
                strErr += "Asp Error :   " + ReadFirstLine(ex.ToString().Trim()) + " \r\n";
                strErr += "------------------------------------------ \r\n";
                ErrMsg = strErr;
                return -1;
            }
            return affrRow;
        }
        /// <summary>
        /// EF-ImportData-Update
        /// </summary>
        /// <param name="values">要Update的欄位與值</param>
        /// <param name="conditions">where條件的欄位與值</param>
        /// <returns></returns>
        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            ImportDataAdapter adapter = new ImportDataAdapter(DbPointer) { TableName = TableName };
            int affrRow;
            string sql = "";
            // Both dictionaries must exist, though an empty values dictionary still gets through
            // this check.
            if (values == null || conditions == null)
            {
                ErrMsg = "Update could not be proceeded.";
                return -1;
            }
            // Empty conditions are refused, so this method never sends an update without
            // conditions.
            if (conditions.Count <= 0)
            {
                ErrMsg = "Composite-keys info is missing.";
                return -1;
            }
            try
            {
                // The adapter fills sql through ref so the error block below can show the
                // statement that failed.
                affrRow = adapter.Update(values, conditions, ref sql);
            }
            catch (Exception ex)
            {
                string strErr = "Function :       Update() \r\n";
                strErr += "Sql :            " + sql.Trim() + " \r\n";
                strErr += "Values :         " + DicToString(values) + " \r\n";
                strErr += "Conditions :     " + DicToString(conditions) + " \r\n";
                strErr += "Asp Error :      " + ReadFirstLine(ex.ToString().Trim()) + " \r\n";
                strErr += "------------------------------------------ \r\n";
                ErrMsg = strErr;
                return -1;
            }
            return affrRow;
        }
        /// <summary>
        /// EF-ImportData-Delete
        /// </summary>
        /// <param name="conditions">Where子句中的欄位與值</param>
        /// <returns></returns>
        public int Delete(Dictionary<string, object> conditions)
        {
            ImportDataAdapter adapter = new ImportDataAdapter(DbPointer) { TableName = TableName };
            // Same guard as for updates: null or empty conditions stop the call before the adapter
            // runs, so this method never deletes without conditions.
            if (conditions == null || conditions.Count <= 0)
            {
                ErrMsg = "No condition to delete.";
                return -1;
            }
            int affrRow;
            try
            {
                // The table name is logged on failure, as in Insert, because no SQL text comes
                // back from this adapter call.
                affrRow = adapter.Delete(conditions);
            }
            catch (Exception ex)
            {
                string strErr = "Function :    Delete() \r\n";
                strErr += "Values :      " + DicToString(conditions) + " \r\n";
                strErr += "Table :       " + TableName + "\r\n";
                strErr += "Asp Error :   " + ReadFirstLine(ex.ToString().Trim()) + " \r\n";
                strErr += "------------------------------------------ \r\n";
                ErrMsg = strErr;
                return -1;
            }
            return affrRow;
        }
        /// <summary>
        /// Pass in a Dictionary<string, object> to EF and returns these values with
        /// format that "{col1 -> val1}{col2 -> val2}{...}"
        /// </summary>
        /// <param name="values"> The Dictionary you what to EF ToString to error log </param>
        /// <returns></returns>
        public static string DicToString(Dictionary<string, object> values)
        {
            // Folds the pairs in enumeration order, putting a comma before every pair but the
            // first. Example: {A:1, B:" x "} gives "{A -> 1},{B -> x}". A null value prints as
            // nothing after the arrow, and a null dictionary makes Aggregate throw.
            return values.Aggregate("", (current, pair) => current
                + (string.IsNullOrEmpty(current) ? "" : ",")
                + "{" + pair.Key + " -> " + pair.Value?.ToString().Trim() + "}");
        }
        /// <summary>
        /// Read a string first line
        /// </summary>
        /// <param name="fullText">the full text you want "EF" to read a first line from it</param>
        /// <returns></returns>
        public static string ReadFirstLine(string fullText)
        {
            // Null or empty text returns "".
            string firstLine = "";
            if (!string.IsNullOrEmpty(fullText))
            {
                using (StringReader reader = new StringReader(fullText))
                {
                    // The loop reads one line and breaks at once, so firstLine holds the text up
                    // to the first line break. Example: "Boom\r\n at X" gives "Boom".
                    while ((firstLine = reader.ReadLine()) != null)
                    {
                        break;
                    }
                }
            }
            return firstLine;
        }
    }
}                                
