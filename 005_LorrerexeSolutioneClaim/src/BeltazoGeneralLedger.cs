/*
 * Builds a general-ledger Excel workbook from claim data and streams it to the browser as a
 * download. ExportGl calls CreateGl, which opens the report template workbook and calls LoadData
 * to fetch employee rows and the GL rows for three medical codes. It then calls ManageData, which
 * turns those rows into a ledger table named dtGl, and FlexCelReport fills the workbook from the
 * whole data set. ManageData writes one debit line per distinct cost centre, STRING5 and SUBCODE
 * group, then a GST debit line and a credit line for the totals. LoadData must run before
 * ManageData, because it fills _dsTemplate, whose GLTemplate table gives the layout of every
 * ledger column.
 */
#region Using Directives
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Business;
#endregion

namespace Lorrerex.eSolution.eClaim
{
    [GlAttr("BELTAZO")]
    public class BeltazoGeneralLedger : GlBasePage
    {
        /// <summary>
        /// _ds holds the tables that LoadData returns. _dsTemplate holds the layout template and is
        /// set only in LoadData, so ManageData and GlHandler need LoadData to have run first.
        /// </summary>
        private DataSet _ds;
        private DataSet _dsTemplate;
        /// <summary>
        /// RetrieveGlData stores GL rows under this name in dbConn.dbDataSet. The filtered copy
        /// placed in _ds keeps the same name, because DataView.ToTable copies the source table
        /// name, and ManageData looks the table up by that name.
        /// </summary>
        const string GlTableName = "dtFinalData";
        const string EmployeeTableName = "dtEmployee";
        /// <summary>
        /// Builds a new data set on each call. When GL retrieval fails, it shows the connection's
        /// error, closes the connection and returns null, so CreateGl produces no workbook.
        /// </summary>
        protected override DataSet LoadData(ref DbConnect dbConn)
        {
            _ds = new DataSet();

            TemplateHelper templateHelper = new TemplateHelper();
            // The GLTemplate table of this template gives, in its first row, a comma-separated
            // start index, a length and, for some columns, a fixed value for every ledger column.
            _dsTemplate = templateHelper.GetReportTemplate("Beltazo_GL");

            ClmEmployeeAdapter emplAdapter = new ClmEmployeeAdapter();
            DataTable dtEmployee = emplAdapter.GetEmployeeData(ref dbConn, "", "");
            dtEmployee.TableName = EmployeeTableName;
            // The employee rows are copied in unchanged so the report template can bind them as
            // dtEmployee.
            _ds.Tables.Add(dtEmployee.Copy());

            ClmStdGlAdapter glAdapter = new ClmStdGlAdapter();
            // Only the login user and the transfer period are set on the query. Every other query
            // field keeps its default.
            ClmStdGlAdapter.Parameter parameter = new ClmStdGlAdapter.Parameter
            {
                Query =
                {
                    LoginUser = LoginUser,
                    PeriodToTransfer = Period
                }
            };

            if (!glAdapter.RetrieveGlData(ref dbConn, GlTableName, parameter))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }

            // The adapter places its result in the connection's data set rather than returning it.
            DataTable dtGLData = dbConn.dbDataSet.Tables[GlTableName];
            DataView dv = new DataView(dtGLData);
            // Only these three medical codes reach the ledger. All other rows are dropped before
            // ManageData sees them.
            dv.RowFilter = "MEDICAL_CODE in ('STAFFEXP','HREXP','TRNSPORT')";
            dtGLData = dv.ToTable();

            _ds.Tables.Add(dtGLData.Copy());

            return _ds;
        }

        public override bool ExportGl(ref DbConnect dbConn)
        {
            // The file name holds today's day, abbreviated month and four-digit year, with no
            // separators.
            string sContentType = "application/excel", sFileName = "GLReport_" + DateTime.Now.ToString("ddMMMyyyy");

            // If the format is not Excel, this empty stream is sent with a zero Content-Length.
            MemoryStream stream = new MemoryStream();
            if(FileFormat==FileFormat.Excel)
            {
                // When CreateGl returns null, the export ends with false and nothing is written to
                // the response.
                ExcelFile xlsOut = CreateGl(ref dbConn);
                if (xlsOut != null)
                {
                    stream = new MemoryStream { Position = 0 };
                    // Columns 1 to 27 are resized to fit their content before the workbook is
                    // written to the stream.
                    xlsOut.AutofitCol(1, 27, false, float.Parse("1.3"));
                    xlsOut.Save(stream);
                }
                else
                    return false;
            }

            // The response is cleared so that only the file bytes are sent. The fileDownloadToken
            // cookie carries TokenValue back with the file.
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
            // The extension comes from FileExtension, not from the format check above.
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + "." + FileExtension);
            HttpContext.Current.Response.AddHeader("Content-Length", stream.Length.ToString(System.Globalization.CultureInfo.InvariantCulture));
            HttpContext.Current.Response.ContentType = sContentType;
            HttpContext.Current.Response.BinaryWrite(stream.ToArray());
            HttpContext.Current.Response.End();
            stream.Close();

            return true;
        }

        /// <summary>
        /// Opens the template workbook from the report template folder, fills it through
        /// FlexCelReport and returns it. It returns null when LoadData returns null.
        /// </summary>
        protected override ExcelFile CreateGl(ref DbConnect dbConn)
        {
            XlsFile xls = new XlsFile(true);
            string sFileFullPath = PathHelper.eClaimReportTemplatePath + "Beltazo_GLReport.xls";

            if (!string.IsNullOrEmpty(sFileFullPath))
            {
                ((ExcelFile)xls).Open(HttpContext.Current.Server.MapPath(sFileFullPath));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    DataSet ds = LoadData(ref dbConn);
                    if (ds != null)
                    {
                        // ManageData adds dtGl to ds before binding, so the template can use it
                        // next to dtEmployee and dtFinalData.
                        ManageData(ref dbConn, ref ds);

                        // Binding the data
                        fr.AddTable(ds);
                        // Registers TrimEnd as a function the template can call.
                        fr.SetUserFunction("TrimEnd", new TrimEndImp());

                        // Generate the report
                        fr.Run(xls);

                        return xls;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds dtGl from dtFinalData: one debit line per distinct key group, then the footer
        /// lines. When there are no GL rows, dtGl is still added to ds, but it is empty.
        /// </summary>
        public void ManageData(ref DbConnect dbConn, ref DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dtGlData = ds.Tables[GlTableName];
                if(dtGlData!=null)
                {
                    #region construct Data table
                    // Clone copies only the schema, so dtNew starts with none of the template's
                    // layout row.
                    DataTable dtNew = FormtData(_dsTemplate.Tables["GLTemplate"].Clone());
                    dtNew.TableName = "dtGl";
                    #endregion

                    foreach (DataRow dr in dtGlData.Rows)
                    {
                        // TRNSPORT rows get SUBCODE NI in place before grouping, so they group and
                        // post under that tax code.
                        if (dr["MEDICAL_CODE"].ToString().Trim() == "TRNSPORT")
                        {
                            dr["SUBCODE"] = "NI";
                        }
                    }

                    // ToTable(true, ...) keeps one row per distinct combination of the three
                    // columns. For example, rows (C1,A,X), (C1,A,X) and (C1,B,X) give two groups.
                    DataTable dt = new DataView(dtGlData).ToTable(true, new[] { "COST_CENTRE", "STRING5", "SUBCODE" });
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Rows)
                        {
                            PopulateData(ref dtNew, dtGlData, _dsTemplate.Tables["GLTemplate"], dr["COST_CENTRE"].ToString().Trim(), dr["STRING5"].ToString().Trim(), dr["SUBCODE"].ToString().Trim());
                        }

                        //footer
                        PopulateFooter(ref dtNew, dtGlData, _dsTemplate.Tables["GLTemplate"]);
                    }
                    ds.Tables.Add(dtNew);
                }
            }
        }

        /// <summary>
        /// Returns a schema-only copy of dt with AMTINDOCCURRENCY typed as double and five code
        /// columns typed as long. Column names are matched after trimming and upper-casing, and all
        /// other columns keep their types. It returns null for null input.
        /// </summary>
        public DataTable FormtData(DataTable dt)
        {
            if (dt != null)
            {
                DataTable dtNew = dt.Clone();
                foreach (DataColumn col in dtNew.Columns)
                {
                    switch (col.ColumnName.ToUpper().Trim())
                    {
                        case "DOCUMENTDATE":
                            break;
                        case "POSTINGDATE":
                            break;
                        case "AMTINDOCCURRENCY":
                            col.DataType = typeof(double);
                            break;
                        case "SOURCEID":
                        case "COMPANYCODE":
                        case "DEBITCREDIT":
                        case "GLACCOUNT":
                        case "COSTCENTER":
                            col.DataType = typeof(long);
                            break;
                    }
                }
                return dtNew;
            }
            return null;
        }

        /// <summary>
        /// An empty cost centre matches only rows whose cost centre is null or blank. Any other
        /// empty key part is left out of the filter, so that part is not matched at all.
        /// </summary>
        protected void PopulateData(ref DataTable dtAllGl, DataTable dtGlData, DataTable dtTemplate, string sCostCentre, string sCostElement, string sTaxCode)
        {
            // Filter parts are joined with " and ". For example, keys (C1, A, NI) give COST_CENTRE
            // = 'C1' and STRING5 = 'A' and SUBCODE = 'NI'.
            List<string> sRowFilter = new List<string>();
            if (!string.IsNullOrEmpty(sCostCentre))
            {
                sRowFilter.Add("COST_CENTRE = '" + sCostCentre + "'");
            }
            else
            {
                // ISNULL turns null into an empty string, and TRIM lets values made only of spaces
                // match too.
                sRowFilter.Add("TRIM(ISNULL(COST_CENTRE, '')) = ''");
            }

            if (!string.IsNullOrEmpty(sCostElement))
            {
                sRowFilter.Add("STRING5 = '" + sCostElement + "'");
            }

            if (!string.IsNullOrEmpty(sTaxCode))
            {
                sRowFilter.Add("SUBCODE = '" + sTaxCode + "'");
            }

            DataView dv = new DataView(dtGlData)
            {
                RowFilter = string.Join(" and ", sRowFilter)
            };
            if (dv.Count > 0)
            {
                DataTable dt = dv.ToTable();
                // The debit is the group's employer amount net of GST. For example, sums of 110
                // and 10 give a debit of 100.
                var amount = dt.Compute("SUM(EMPLOYER_AMOUNT)", "").ToDouble();
                var gst = dt.Compute("SUM(GST_AMOUNT)", "").ToDouble();
                var netAmount = amount - gst;
                // The first matching row supplies the cost centre, STRING5 and SUBCODE that
                // GlHandler writes.
                GlHandler(ref dtAllGl, dtTemplate, dv[0], "40", netAmount);
            }
        }

        /// <summary>
        /// Adds two lines over all GL rows: a debit for the total GST, then a credit for the total
        /// employer amount. When every row falls in exactly one group, the debits equal the credit.
        /// For example, groups of 110/10 and 55/5 give debits of 100 and 50, a GST debit of 15 and
        /// a credit of 165.
        /// </summary>
        protected void PopulateFooter(ref DataTable dtAllGl, DataTable dtGlData, DataTable dtTemplate)
        {
            DataView dv = new DataView(dtGlData);
            if (dv.Count > 0)
            {
                DataTable dt = dv.ToTable();

                var amount = dt.Compute("SUM(EMPLOYER_AMOUNT)", "").ToDouble();
                var amountGst = dt.Compute("SUM(GST_AMOUNT)", "").ToDouble();

                // dv[0] is passed only because GlHandler takes a row. For the GST debit and for
                // the credit, the account, tax code and cost centre come from fixed values, not
                // from that row.
                GlHandler(ref dtAllGl, dtTemplate, dv[0], "40", amountGst, true);
                GlHandler(ref dtAllGl, dtTemplate, dv[0], "50", amount);
            }
        }

        /// <summary>
        /// Appends one line to dtAllGl. Each template column's first-row cell is split on commas,
        /// so it needs at least two parts, and three for SOURCEID, DOCUMENTTYPE and CURRENCYKEY.
        /// Columns not named in the switch, or named with no action, are left unset. sDebitCredit
        /// "40" (debit) or "50" (credit) chooses the account, tax code and cost centre.
        /// </summary>
        private void GlHandler(ref DataTable dtAllGl, DataTable dtTemplate, DataRowView drv, string sDebitCredit, double dCurrency, bool isGst = false)
        {
            DataRow dataRow = dtAllGl.NewRow();
            foreach (DataColumn column in dtTemplate.Columns)
            {
                string[] arry = dtTemplate.Rows[0][column.ColumnName].ToString().Split(',');
                int column_no = arry[0].ToInt32();
                int length = arry[1].ToInt32();

                switch (column.ColumnName.ToUpper().Trim())
                {
                    case "PROFITCENTER":
                        break;
                    case "CONTROLINGAREA":
                        break;
                    case "TRANSLATIONDATE":
                        break;
                    case "EXCHANGERATE":
                        break;
                    case "AMTINLC":
                        break;
                    case "GROUPCURRAMNT":
                        break;
                    case "SOURCEID":
                    case "DOCUMENTTYPE":
                    case "CURRENCYKEY":
                        dataRow[column.ColumnName] = ValidateDataLength(arry[2].Trim(), column_no, length);
                        break;
                    case "COMPANYCODE":
                        string sValue = "";
                        // The company code depends on the session company. Any other company gives
                        // an empty value.
                        switch (LoginSession.Company)
                        {
                            case "BELTAZO":
                                sValue = "6242";
                                break;
                            case "PLE":
                                sValue = "6243";
                                break;
                        }
                        dataRow[column.ColumnName] = ValidateDataLength(sValue, column_no, length);
                        break;
                    case "DOCUMENTDATE":
                    case "POSTINGDATE":
                        // Both dates are the export day, not the claim dates.
                        dataRow[column.ColumnName] = ValidateDataLength(DateTime.Now.ToString("dd.MM.yyyy"), column_no, length);
                        break;
                    case "REFERENCE":
                    case "DOCHEADERTEXT":
                    case "ITEMTEXT":
                        dataRow[column.ColumnName] = ValidateDataLength("CLAIMS_" + LoginSession.Period, column_no, length);
                        break;
                    case "DEBITCREDIT":
                        dataRow[column.ColumnName] = ValidateDataLength(sDebitCredit, column_no, length);
                        break;
                    case "GLACCOUNT":
                        var gl = "";
                        switch (sDebitCredit)
                        {
                            case "40"://debit
                                // A group debit posts to the row's STRING5. The GST debit and the
                                // credit use fixed accounts.
                                gl = isGst ? ("143031") : drv["STRING5"].ToString().Trim();
                                break;
                            case "50"://credit
                                gl = ("207080");
                                break;
                        }

                        dataRow[column.ColumnName] = ValidateDataLength(gl, column_no, length);
                        break;
                    case "AMTINDOCCURRENCY":
                        // The amount is formatted with two decimals before it is stored in the
                        // double column.
                        dataRow[column.ColumnName] = ValidateDataLength(string.Format("{0:0.00}", dCurrency), column_no, length);
                        break;
                    case "TAXCODE":
                        var tax = "";
                        switch (sDebitCredit)
                        {
                            case "40"://debit
                                tax = isGst ? ("") : drv["SUBCODE"].ToString().Trim();
                                break;
                            case "50"://credit
                                tax = ("NI");
                                break;
                        }

                        dataRow[column.ColumnName] = ValidateDataLength(tax, column_no, length);
                        break;
                    case "COSTCENTER":
                        var cc = "";
                        switch (sDebitCredit)
                        {
                            case "40"://debit
                                cc = isGst ? ("") : drv["COST_CENTRE"].ToString().Trim();
                                break;
                            case "50"://credit
                                cc = ("");
                                break;
                        }
                        var sTemp = ValidateDataLength(cc, column_no, length);
                        // An empty cost centre is stored as DBNull, because FormtData types
                        // COSTCENTER as long.
                        dataRow[column.ColumnName] = !string.IsNullOrEmpty(sTemp) ? (object) sTemp : DBNull.Value;
                        break;
                }
            }

            dtAllGl.Rows.Add(dataRow);
        }

        /// <summary>
        /// Cuts sData to iLength characters when both the start index and the length are positive
        /// and the length is not 999. For example, "ABCDEFGHIJKL" with length 10 gives
        /// "ABCDEFGHIJ". In every other case the value is returned whole.
        /// </summary>
        private string ValidateDataLength(string sData, int iStartIndex, int iLength)
        {
            if (iStartIndex > 0 && iLength > 0 && iLength != 999)
            {
                if (sData.Length > iLength)
                {
                    return sData.Substring(0, iLength);
                }
            }

            return sData;
        }
    }
}
