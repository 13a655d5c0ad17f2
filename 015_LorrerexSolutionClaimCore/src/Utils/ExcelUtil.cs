using System;
using System.Data;
using System.Data.OleDb;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    /// <summary>
    /// Reads every sheet of an Excel workbook through OLE DB.
    /// </summary>
    public class ExcelUtil
    {
        /// <summary>
        /// Return the connection string
        /// </summary>
        /// <param name="extension"></param>
        /// <param name="dataSource"></param>
        /// <returns></returns>
        private static string GetConnectionString(string extension, string dataSource)
        {
            string extended = "Excel 8.0";
            string jetKey = "Microsoft.Jet.OLEDB.4.0";

            //Support both xls and xlsx extension
            if (extension.Equals(".xlsx", StringComparison.CurrentCultureIgnoreCase))
            {
                extended = "Excel 12.0";
                jetKey = "Microsoft.ACE.OLEDB.12.0";
            }

            string connectionString = "Provider={0};Data Source={1};Extended Properties={2};Persist Security Info=False;";
            connectionString = string.Format(connectionString, jetKey, dataSource, extended);
            
            return connectionString;
        }


        /// <summary>
        /// Return The dataset data based on the source
        /// </summary>
        /// <param name="extension"></param>
        /// <param name="dataSource"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static DataSet GetDataSet(string extension, string dataSource, ref string errorMsg)
        {
            var ds = new DataSet();
            
            string sqlConnectionString = GetConnectionString(extension, dataSource);
            OleDbConnection sqlConn = null;

            try
            {
                sqlConn = new OleDbConnection(sqlConnectionString);
                sqlConn.Open();
                DataTable dataBookTemplate = sqlConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);
                // If the schema query returns null the result is null while errorMsg stays
                // unchanged.
                if (dataBookTemplate == null) return null;

                if (dataBookTemplate.Rows.Count > 0)
                {
                    for (int loopCt2 = 0; loopCt2 < dataBookTemplate.Rows.Count; loopCt2++)
                    {
                        string tblName = dataBookTemplate.Rows[loopCt2]["TABLE_NAME"].ToTrim();
                        // Sheet names come back as Sheet1$ or 'My Sheet$'; the DataTable name
                        // drops the $ and the quotes, but the query uses the raw name.
                        var dt1 = new DataTable(tblName.Replace("$", "").Replace("'", ""));
                        string strsql = "SELECT * FROM [{0}]";
                        strsql = string.Format(strsql, tblName);
                        var da = new OleDbDataAdapter(strsql, sqlConn);
                        da.Fill(dt1);
                        ds.Tables.Add(dt1);
                    }
                }
            }
            catch(Exception ex)
            {
                // Any failure gives null with the message in errorMsg, and tables read so far are
                // dropped.
                errorMsg = ex.Message;
                return null;
            }
            finally
            {
                // The connection is closed on every path, including the early null return.
                if (sqlConn != null && sqlConn.State == ConnectionState.Open)
                    sqlConn.Close();
            }

            return ds;
        }
    }
}
