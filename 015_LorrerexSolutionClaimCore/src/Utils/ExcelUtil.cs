using System;
using System.Data;
using System.Data.OleDb;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    /// <summary>
    /// Reads every sheet of an Excel workbook.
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

            try
            {
                // Mono has no OLE DB Excel provider (GetConnectionString): the workbook is read through NPOI, each sheet
                // a table named as OLE DB names it (Sheet1$ or 'My Sheet$'); the DataTable name drops the $ and the
                // quotes.
                ds = ExcelReader.GetDataSet(dataSource);
                foreach (DataTable dt1 in ds.Tables)
                    dt1.TableName = dt1.TableName.Replace("$", "").Replace("'", "");
            }
            catch(Exception ex)
            {
                // Any failure gives null with the message in errorMsg, and tables read so far are
                // dropped.
                errorMsg = ex.Message;
                return null;
            }

            return ds;
        }
    }
}
