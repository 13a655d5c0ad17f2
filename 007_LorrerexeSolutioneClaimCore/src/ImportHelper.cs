using System;
using System.Data;
using System.Data.OleDb;

namespace Lorrerex.eSolution.eClaim.Core
{
    public static class ImportHelper
    {
        /// <summary>
        /// Defaults to the Jet provider for .xls; only ".xlsx" switches to ACE. HDR=YES is set only
        /// on the ACE path.
        /// </summary>
        private static string GetConnectionString(string extension, string dataSource)
        {
            string sVersion = "Excel 8.0";
            string sProvider = "Microsoft.Jet.OLEDB.4.0";
            if (extension.Equals(".xlsx", StringComparison.CurrentCultureIgnoreCase))
            {
                sVersion = "Excel 12.0 Xml;HDR=YES";
                sProvider = "Microsoft.ACE.OLEDB.12.0";
            }

            return string.Format("Provider={0};Data Source={1};Extended Properties=\"{2}\";", sProvider, dataSource,
                sVersion);
        }

        /// <summary>
        /// Loads every sheet into a DataTable named without "$" and quote characters. Returns null
        /// with errorMsg set on any failure, or null when no schema is returned.
        /// </summary>
        public static DataSet GetDataSet(string extension,string dataSource, ref string errorMsg)
        {
            var importDataSet = new DataSet();
            string sConnectionString = GetConnectionString(extension, dataSource);
            OleDbConnection objOleDbConnection = null;
            try
            {
                objOleDbConnection = new OleDbConnection(sConnectionString);
                objOleDbConnection.Open();
                DataTable dtSchema = objOleDbConnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (dtSchema != null)
                {
                    if (dtSchema.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtSchema.Rows.Count; i++)
                        {
                            string sTableName = dtSchema.Rows[i]["TABLE_NAME"].ToString().Trim();
                            var newDataTable = new DataTable(sTableName.Replace("$", "").Replace("'", ""));
                            // Brackets allow sheet names with spaces; the raw schema name is kept
                            // as the query target.
                            var objOleDbDataAdapter = new OleDbDataAdapter("SELECT * FROM [" + sTableName + "]", objOleDbConnection);
                            objOleDbDataAdapter.Fill(newDataTable);
                            importDataSet.Tables.Add(newDataTable);
                        }
                    }
                }
                else
                {
                    return null;
                }
            }
            catch (Exception err)
            {
                errorMsg = err.Message;
                return null;
            }
            finally
            {
                // The connection is closed on every path, including the early null returns.
                if (objOleDbConnection != null)
                    if (objOleDbConnection.State == ConnectionState.Open)
                        objOleDbConnection.Close();
            }
            return importDataSet;
        }
}
}
