using System;
using System.Data;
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
                // Mono has no OLE DB Excel provider: the workbook is read through NPOI, each sheet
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
