/*
 * Exports approved claims as a GIRO CSV download and hands every other report type to the standard
 * report export. For GIRO, ExportReport builds a SQL query from the transfer period and cycle,
 * with values escaped by EscapeSql. It loads the rows into a DataTable, turns them into CSV text
 * with ExportTableToCsvString, and writes that text straight into the current HTTP response.
 * CreateCSVFile writes a DataTable to a file on disk instead of to the response.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Report
{
    [ClaimReportAttr("sty")]
    public class ClaimReport_Welmerex : ClaimReport_Standard
    {
        public ClaimReport_Welmerex(string sReportType, string sReportCat) : base(sReportType, sReportCat)
        {
        }

        /// <summary>
        /// Only the GIRO report type is handled here. Any other type returns whatever the base
        /// class's ExportReport returns.
        /// </summary>
        public override bool ExportReport(ref DbConnect DbConn, IClaimRpt Rpt)
        {
            if (ReportType != Lorrerex.eSolution.eClaim.Core.ReportType.GIRO)
                return base.ExportReport(ref DbConn, Rpt);

            // The first column is the GIRO date as yyyy/MM/dd. ac_code is split into its first
            // seven characters, its eighth character and its ninth character. currency2 is forced
            // to 0 when that ninth character is '0'. The period filter is LoginYear followed
            // directly by PeriodToTransfer.
            string sSql = @"
                select '" + this.DateGiro.ToString("yyyy/MM/dd") + @"',trans_no, left(ac_code,7) as ac_code1,substring(ac_code,8,1) as ac_code2,
                substring(ac_code,9,1) as ac_code3,case substring(ac_code,9,1) when '0' then 0 else isnull(currency2,0) end  currency2,gst_amount,	 remark,'' as remark2,COST_CENTRE_CODE,
                employer_amount,emp_name 
                from medical m,employee e 
                where m.empcode = e.emp_no and period_to_transfer = '" + EscapeSql(LoginYear) + EscapeSql(PeriodToTransfer) + "' and cycle = '" + EscapeSql(Cycle) + "' AND claim_approved = true;";

            DataTable dt = new DataTable();
            DbConn.OpenTable(sSql, ref dt);
            // No header row is written, so the CSV holds only data lines.
            var csv = ExportTableToCsvString(dt, false);

            // The connection is disposed once the rows are in memory, before the response is
            // written.
            DbConn.Dispose();
            try
            {
                // Response.End aborts the request thread to stop further page processing, which
                // raises the ThreadAbortException caught below.
                HttpResponse response = HttpContext.Current.Response;
                response.AppendCookie(new HttpCookie("fileDownloadToken", this.TokenValue));
                response.ContentType = "application/x-msdownload";
                response.AppendHeader("content-disposition", "attachment; filename=" + "20120101" + ".csv");
                response.Write(csv);
                response.Flush();
                response.End();
            }
            catch (System.Threading.ThreadAbortException) { } // this is expected

            // The GIRO path ends with false after the file has been streamed.
            return false;
        }

        /// <summary>
        /// Doubling each single quote keeps the value inside the SQL string literal, so O'Neil
        /// becomes O''Neil. A null value converts to an empty string.
        /// </summary>
        private static string EscapeSql(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Values are joined with commas and are not quoted, so a comma inside a value will split
        /// it. Rows are separated by line breaks, with none after the last row. For example, two
        /// rows of three columns give "a,b,c", a newline, then "d,e,f".
        /// </summary>
        private string ExportTableToCsvString(DataTable table, bool printHeaders)
        {
            StringBuilder sb = new StringBuilder();
            if (printHeaders)
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    sb.Append(table.Columns[i].ColumnName);
                    if (i != table.Columns.Count - 1)
                        sb.Append(",");
                    else
                        sb.AppendLine();
                }
            }

            for (int j = 0; j < table.Rows.Count; j++)
            {
                for (int k = 0; k < table.Columns.Count; k++)
                {
                    // A DBNull cell appends as an empty string.
                    sb.Append(table.Rows[j][k]);
                    if (k != table.Columns.Count - 1)
                        sb.Append(",");
                }
                if (j != table.Rows.Count - 1)
                    sb.AppendLine();
            }
            return sb.ToString();
        }


        /// <summary>
        /// Unlike the string version, this method always writes a header line, ends every row with
        /// a newline and overwrites any existing file at strFilePath.
        /// </summary>
        public void CreateCSVFile(DataTable dt, string strFilePath)
        {
            #region Export Grid to CSV
            // Create the CSV file to which grid data will be exported.
            StreamWriter sw = new StreamWriter(strFilePath, false);
            // First we will write the headers.
            int iColCount = dt.Columns.Count;
            for (int i = 0; i < iColCount; i++)
            {
                sw.Write(dt.Columns[i]);
                if (i < iColCount - 1)
                {
                    sw.Write(",");
                }
            }
            sw.Write(sw.NewLine);

            // Now write all the rows.
            foreach (DataRow dr in dt.Rows)
            {
                for (int i = 0; i < iColCount; i++)
                {
                    if (!System.Convert.IsDBNull(dr[i]))
                    {
                        sw.Write(dr[i].ToString());
                    }
                    if (i < iColCount - 1)
                    {
                        sw.Write(",");
                    }
                }
                sw.Write(sw.NewLine);
            }
            sw.Close();
            #endregion

        }
    }
}
