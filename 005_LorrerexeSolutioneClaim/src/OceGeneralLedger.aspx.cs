/*
 * Turns approved claims into general-ledger journal lines and sends them as a CSV download.
 * LoadData reads the claim report, sorts it, and appends one template row per claim, plus a
 * balancing row after each run of VISA claims that share a transaction number. CreateGl pads that
 * table through CreateReport and runs it through FlexCelReport into an Excel template. ExportGl
 * reads the filled sheet cell by cell and writes the response. The _ds field is rebuilt on each
 * LoadData call, and CreateGl reads the table named "DataTable" from it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Data;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.DataUtil;

using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim
{
    [GlAttr("OCE")]
    public partial class OceGeneralLedger : GlBasePage
    {
        #region Variable
        /// <summary>
        /// Holds the dataset that LoadData builds and returns; each call replaces it.
        /// </summary>
        private DataSet _ds = null;
        #endregion

        /// <summary>
        /// Each sorted claim becomes one row in the GL template table, and the NO column numbers
        /// output rows in order. A VISA run adds one extra row after its last claim, so every
        /// output line gets a distinct number.
        /// </summary>
        protected override DataSet LoadData(ref DbConnect dbConn)
        {
            _ds = new DataSet();

            BankFileAdapter clsClaimRptData = new BankFileAdapter();
            GlAccountCodeAdapter oClaimCode = new GlAccountCodeAdapter();
            GlAccountCodeAdapter.Parameter objClaimCodeParameter = new GlAccountCodeAdapter.Parameter();
            // The filters come from the page properties EmpNo, StartDate, EndDate, ClaimCode,
            // SubClaim, Department, CurrencyCode and Company; the literal arguments are passed as
            // they stand.
            DataTable _dt = clsClaimRptData.GetClaimReport(ref dbConn, "Y", EmpNo, "All", "E", "", StartDate, EndDate, ClaimCode, SubClaim
                                          , false, true, "", Department, "", new DateTime(1, 1, 1), "", "APPROVED_DATE", CurrencyCode, Company);
            // Loads the GL account-code table once with a default parameter object;
            // GetGlAccountCode then filters it per claim instead of querying again.
            DataTable oClaimCodeSubCode = oClaimCode.Get(ref dbConn, objClaimCodeParameter);

            // Only the schema is added here, not the rows; the block at the end removes this table
            // again if it is named "DataTable".
            _ds.Tables.Add(_dt.Clone());
            DataView dvTemp = new DataView(_dt);
            // This sort keeps claims with the same code next to each other. The VISA check looks
            // only at the following row, so a run is closed as soon as the next row differs.
            dvTemp.Sort = "EMPCODE,MEDICAL_CODE,MEDICAL_DATE";
            DataTable dtSortedClaims = dvTemp.ToTable();
            _dt.TableName = "DataTable";

            // The rows are added to this template table and it becomes the output. If it is null,
            // the dataset holds only the empty schema copy.
            DataTable dtSource = clsClaimRptData.GetGlTemplate(ref dbConn, CurrencyCode, StartDate, EndDate);
            DataView dvCurrCode = clsClaimRptData.GetCurrencyCode(ref dbConn).DefaultView;

            if (dtSource == null)
            {
                return _ds;
            }

            // IsVisa marks that the current row ends a VISA run, TotalVISA sums the employer
            // amounts of that run, and lineNo is the next output row number.
            bool IsVisa = false;
            double TotalVISA = 0;
            int lineNo = 1;
            // Only the first entry of this comma-separated setting is used, as the GL code of the
            // VISA balancing row.
            string[] oDbsCode = EClaimSession.DbsRecordCode.Split(',');
            for (int i = 0; i < dtSortedClaims.Rows.Count; i++)
            {
                DataRow rowData;
                rowData = dtSource.NewRow();
                DateTime dtMedDate = Convert.ToDateTime(dtSortedClaims.Rows[i]["MEDICAL_DATE"].ToString().Trim());
                // Every VISA row adds its employer amount to the total. The run closes when the
                // next row is not VISA, has another TRANS_NO, or does not exist. For example, VISA
                // rows T1 100, T1 50 and T2 30 close with 150 after the second row and with 30
                // after the third.
                if (dtSortedClaims.Rows[i]["MEDICAL_CODE"].ToString().Trim() == "VISA")
                {
                    if (i + 1 < dtSortedClaims.Rows.Count)
                    {
                        if (dtSortedClaims.Rows[i + 1]["MEDICAL_CODE"].ToString().Trim() == "VISA" && dtSortedClaims.Rows[i]["TRANS_NO"].ToString().Trim() == dtSortedClaims.Rows[i + 1]["TRANS_NO"].ToString().Trim())
                        {
                            TotalVISA = TotalVISA + ConvertUtil.ConvertStrToDouble(dtSortedClaims.Rows[i]["EMPLOYER_AMOUNT"].ToString().Trim());
                        }
                        else
                        {
                            TotalVISA = TotalVISA + ConvertUtil.ConvertStrToDouble(dtSortedClaims.Rows[i]["EMPLOYER_AMOUNT"].ToString().Trim());
                            IsVisa = true;
                        }
                    }
                    else
                    {
                        TotalVISA = TotalVISA + ConvertUtil.ConvertStrToDouble(dtSortedClaims.Rows[i]["EMPLOYER_AMOUNT"].ToString().Trim());
                        IsVisa = true;
                    }
                }

                #region File Header

                rowData["NO"] = lineNo;

                rowData["TRANS_NO"] = dtSortedClaims.Rows[i]["TRANS_NO"].ToString().Trim();
                rowData["REC_ID"] = dtSortedClaims.Rows[i]["REC_ID"].ToString().Trim();
                rowData["EMP_NO"] = dtSortedClaims.Rows[i]["EMP_NO"].ToString().Trim();
                rowData["JOURNAL_TYPE"] = "B";
                string strjournalNo = string.Empty;

                // The journal number is the CURRENCY_DESC of the currency row whose COUNTRY_CODE
                // equals the claim's STRING4, and it stays empty when no row matches. The filter
                // is set again for every claim.
                if (dvCurrCode.Table.Rows.Count > 0)
                {
                    dvCurrCode.RowFilter = " COUNTRY_CODE = '" + dtSortedClaims.Rows[i]["STRING4"].ToString().Trim() + "' ";
                    DataTable oCurrInfo = dvCurrCode.ToTable();
                    if (oCurrInfo.Rows.Count > 0)
                        strjournalNo = oCurrInfo.Rows[0]["CURRENCY_DESC"].ToString().Trim();
                }

                rowData["JOURNAL_NO"] = strjournalNo;

                rowData["PERIOD"] = "-";
                rowData["FINANCIAL_YEAR"] = "-";
                #endregion

                #region File Calim Data

                // REMARK is the default description. The switch replaces it for known claim codes,
                // and the travel block below can overwrite it again.
                string strDesc = dtSortedClaims.Rows[i]["REMARK"].ToString().Trim();

                switch (dtSortedClaims.Rows[i]["MEDICAL_CODE"].ToString().Trim())
                {
                    case "ITCSTD":
                    case "STD":
                        strDesc = dtSortedClaims.Rows[i]["SUBCODE"].ToString().Trim() + "-" + dtSortedClaims.Rows[i]["EMP_ALIAS"].ToString().Trim();
                        break;
                    case "WINCLO":
                        strDesc = "WIN-" + dtSortedClaims.Rows[i]["EMP_ALIAS"].ToString().Trim();
                        break;
                    case "VISA":
                        if (dtSortedClaims.Rows[i]["SUBCODE"].ToString().Trim() == "VPEX")
                        {
                            strDesc = "PER-" + dtSortedClaims.Rows[i]["EMP_ALIAS"].ToString().Trim();
                        }
                        else
                            strDesc = "VISA-" + dtSortedClaims.Rows[i]["COUNTRY_CODE"].ToString().Trim() + "-" + dtSortedClaims.Rows[i]["SUBCODE"].ToString().Trim() + "-" + dtSortedClaims.Rows[i]["EMP_ALIAS"].ToString().Trim();
                        break;
                    case "MEDICAL":
                        strDesc = "MED-" + dtSortedClaims.Rows[i]["EMP_ALIAS"].ToString().Trim();
                        break;
                }

                // Both travel codes end at TO_DATE. TRAVEL starts at DATE1, while TRAVALLW starts
                // at MEDICAL_DATE. For example, subcode ALLOWN from 3 to 7 March with alias "abc"
                // gives "ALL-0303-0703-ABC"; any other subcode starts with the upper-cased
                // COUNTRY_CODE instead of "ALL".
                if (dtSortedClaims.Rows[i]["MEDICAL_CODE"].ToString().TrimEnd() == "TRAVEL" || dtSortedClaims.Rows[i]["MEDICAL_CODE"].ToString().TrimEnd() == "TRAVALLW")
                {
                    DateTime dtDate = ConvertUtil.ConvertObjToDateTime(dtSortedClaims.Rows[i]["DATE1"].ToString().Trim());
                    DateTime dtTo = ConvertUtil.ConvertObjToDateTime(dtSortedClaims.Rows[i]["TO_DATE"].ToString().Trim());

                    if (dtSortedClaims.Rows[i]["MEDICAL_CODE"].ToString().TrimEnd() == "TRAVALLW")
                    {
                        dtDate = ConvertUtil.ConvertObjToDateTime(dtSortedClaims.Rows[i]["MEDICAL_DATE"].ToString().Trim());
                    }
                    if (dtSortedClaims.Rows[i]["SUBCODE"].ToString().Trim() == "ALLOWN")
                    {
                        strDesc = "ALL-" + dtDate.ToString("ddMM") + "-" + dtTo.ToString("ddMM") + "-" + dtSortedClaims.Rows[i]["EMP_ALIAS"].ToString().Trim().ToUpper();
                    }
                    else
                    {
                        strDesc = dtSortedClaims.Rows[i]["COUNTRY_CODE"].ToString().ToUpper().Trim() + "-" + dtDate.ToString("ddMM") + "-" + dtTo.ToString("ddMM") + "-" + dtSortedClaims.Rows[i]["EMP_ALIAS"].ToString().Trim().ToUpper();
                    }

                }

                // Descriptions are cut to their first 24 characters, so
                // "VISA-SG-EMPV-SOMEALIASNAME" becomes "VISA-SG-EMPV-SOMEALIASNA".
                if (strDesc.Length > 24)
                    rowData["DESCRIPTION"] = strDesc.Substring(0, 24);
                else
                    rowData["DESCRIPTION"] = strDesc;

                // The journal date is the day of the export, formatted as ddMMyy, not a date taken
                // from the claim.
                string strDate = ConvertUtil.ConvertObjToDateTime(DateTime.Now).ToString("ddMMyy");
                rowData["DATE"] = strDate;

                //New logic read claim code from gl account code table
                string strGlCode = GetGlAccountCode(oClaimCodeSubCode, dtSortedClaims.Rows[i]["MEDICAL_CODE"].ToString().Trim(), dtSortedClaims.Rows[i]["SUBCODE"].ToString().Trim());
                // A "-" marks a claim with no mapped GL code; ExportGl writes a "-" cell as an
                // empty field.
                if (string.IsNullOrEmpty(strGlCode))
                    strGlCode = "-";

                // The sign of the source text is flipped. "120.50" is written as "-120.50", and
                // "-30" becomes "30"; the text itself is not reformatted.
                if (ConvertUtil.ConvertStrToDouble(dtSortedClaims.Rows[i]["EMPLOYER_AMOUNT"].ToString().Trim()) > 0)
                {
                    rowData["AMOUNT"] = "-" + dtSortedClaims.Rows[i]["EMPLOYER_AMOUNT"].ToString().Trim();
                }
                else
                {
                    rowData["AMOUNT"] = dtSortedClaims.Rows[i]["EMPLOYER_AMOUNT"].ToString().Trim().Replace("-", "");
                }

                rowData["GL"] = strGlCode;

                // STRING6 overrides the VAT code. Without it, a GST amount above zero gives "22",
                // and anything else, including an empty GST value, gives "16".
                string strVat = dtSortedClaims.Rows[i]["STRING6"].ToString().Trim();

                if (string.IsNullOrEmpty(strVat))
                {
                    if (!string.IsNullOrEmpty(dtSortedClaims.Rows[i]["GST_AMOUNT"].ToString()))
                    {
                        strVat = ConvertUtil.ConvertStrToDouble(dtSortedClaims.Rows[i]["GST_AMOUNT"].ToString()) > 0 ? "22" : "16";
                    }
                    else
                        strVat = "16";
                }

                rowData["VAT_CODE"] = strVat;

                // The minus sign is removed first. The amount is made negative again only under
                // VAT code 22, unless its text is "0". An empty amount becomes "0".
                string _vatAmount = dtSortedClaims.Rows[i]["GST_AMOUNT"].ToString().Trim().Replace("-", "");
                if (strVat == "22" && !string.IsNullOrEmpty(_vatAmount) && _vatAmount.Trim() != "0")
                {
                    _vatAmount = "-" + _vatAmount;
                }

                if (string.IsNullOrEmpty(_vatAmount.Trim()))
                {
                    _vatAmount = "0";
                }

                rowData["VAT_AMOUNT"] = _vatAmount;
                rowData["COST_CENTER"] = dtSortedClaims.Rows[i]["COST_CENTRE_CODE"].ToString().Trim();
                rowData["COST_UNIT"] = dtSortedClaims.Rows[i]["STRING2"].ToString().Trim();

                dtSource.Rows.Add(rowData);

                #endregion
                if (IsVisa)
                {
                    lineNo = lineNo + 1;
                    DataRow rowData2;
                    rowData2 = dtSource.NewRow();
                    rowData2["NO"] = lineNo;
                    rowData2["REC_ID"] = "VISA-" + lineNo;
                    rowData2["TRANS_NO"] = dtSortedClaims.Rows[i]["TRANS_NO"].ToString().Trim();
                    rowData2["EMP_NO"] = dtSortedClaims.Rows[i]["EMP_NO"].ToString().Trim();
                    rowData2["JOURNAL_TYPE"] = "B";
                    rowData2["JOURNAL_NO"] = strjournalNo;
                    rowData2["PERIOD"] = "-";
                    rowData2["FINANCIAL_YEAR"] = "-";
                    rowData2["DATE"] = ConvertUtil.ConvertObjToDateTime(DateTime.Now).ToString("ddMMyy");
                    if (oDbsCode.Length > 0)
                        rowData2["GL"] = oDbsCode[0];
                    else
                        rowData2["GL"] = strGlCode;

                    rowData2["VAT_CODE"] = "16";
                    rowData2["VAT_AMOUNT"] = "0";

                    rowData2["COST_CENTER"] = "-";
                    rowData2["DESCRIPTION"] = "BNPRECOV";
                    rowData2["COST_UNIT"] = "-";
                    // InvariantCulture keeps "." as the decimal mark, and the minus is dropped so
                    // the row holds the run total as a positive amount, for example 150 as "150".
                    rowData2["AMOUNT"] = TotalVISA.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace("-", "");
                    dtSource.Rows.Add(rowData2);
                    IsVisa = false;
                    TotalVISA = 0;
                    lineNo = lineNo + 1;
                }
                else
                {
                    lineNo = lineNo + 1;
                }
            }

            // The empty schema copy is removed, and a copy of the filled template takes its place
            // in the returned dataset.
            if (_ds.Tables[0].TableName == "DataTable") _ds.Tables.Remove("DataTable");
            _ds.Tables.Add(dtSource.Copy());
            return _ds;
        }

        /// <summary>
        /// Opens Oce_GLReport.xls from the report template folder, fills it with the padded GL
        /// rows, and returns the workbook.
        /// </summary>
        protected override ExcelFile CreateGl(ref DbConnect dbConn)
        {
            XlsFile xls = new XlsFile(true);
            xls.Open(HttpContext.Current.Request.MapPath(PathHelper.eClaimReportTemplatePath + "Oce_GLReport.xls"));
            using (FlexCelReport flexCelReport = new FlexCelReport())
            {
                DataTable _dt = LoadData(ref dbConn).Tables["DataTable"];
                DataSet _ds = CreateReport(_dt);

                if (_ds != null)
                {
                    flexCelReport.AddTable(_ds);
                    // Registers "TrimEnd" so that cell expressions in the template can call it
                    // during the report run.
                    flexCelReport.SetUserFunction("TrimEnd", new TrimEndImp());
                    // Selects the first cell on every sheet before the report is filled.
                    SetSelectedCellAllSheet(ref xls, 1, 1);
                    flexCelReport.Run(xls);
                    return xls;
                }
            }
            return null;
        }
        /// <summary>
        /// Starts at sheet row 2. Each line is written from columns 1 to 28, followed by 11 empty
        /// fields. Null cells and cells holding "-" or "," become empty fields. Every field,
        /// including the last, ends with a comma. An empty CSV is still sent when no workbook is
        /// returned.
        /// </summary>
        public override bool ExportGl(ref DbConnect dbConn)
        {
            var s = new StringBuilder();
            var xls = CreateGl(ref dbConn);
            MemoryStream oStream = new MemoryStream() { Position = 0 };
            if (xls != null)
            {
                xls.Save(oStream);
                for (int i = 2; i <= xls.RowCount; i++)
                {
                    string lineStr = "";
                    for (int j = 1; j <= 29; j++)
                    {
                        // Column 29 is never read; its position gets eleven commas, so each line
                        // ends with trailing empty fields.
                        if (j == 29)
                        {
                            for (int blank = 0; blank < 11; blank++)
                            {
                                lineStr += ",";
                            }
                        }
                        else
                            if (xls.GetCellValue(i, j) == null)
                                lineStr += ",";
                            else
                                if (j == 28)
                                {
                                    // In column 28 only "-" counts as empty, and any other value
                                    // is quoted with quotes inside doubled, so He said "x" becomes
                                    // "He said ""x""".
                                    if (xls.GetCellValue(i, j).ToString().Trim() == "-")
                                    {
                                        lineStr += ",";
                                    }
                                    else
                                        lineStr += "\"" + xls.GetCellValue(i, j).ToString().Replace("\"", "\"\"") + "\"" + ",";
                                }
                                else if (j < 28)
                                {
                                    // Columns 1, 13 and 22 are written without quotes. Every other
                                    // value is quoted, with quotes inside the value doubled.
                                    if (j == 13 || j == 22 || j == 1)
                                    {
                                        // The "," filler that CreateReport puts into empty cells
                                        // is turned back into an empty field here.
                                        if (xls.GetCellValue(i, j).ToString().Trim() == "-")
                                            lineStr += ",";
                                        else if (xls.GetCellValue(i, j).ToString().Trim() == ",")
                                            lineStr += ",";
                                        else
                                            lineStr += xls.GetCellValue(i, j) + ",";
                                    }
                                    else
                                    {
                                        if (xls.GetCellValue(i, j).ToString().Trim() == "-")
                                            lineStr += ",";
                                        else if (xls.GetCellValue(i, j).ToString().Trim() == ",")
                                            lineStr += ",";
                                        else
                                            lineStr += "\"" + xls.GetCellValue(i, j).ToString().Replace("\"", "\"\"") + "\"" + ",";
                                    }
                                }
                    }

                    s.Append(lineStr);
                    s.Append("\r\n");
                }
            }
            Response.Clear();
            // The fileDownloadToken cookie carries TokenValue back with the file, so the client
            // can match the download to its request.
            Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
            Response.Buffer = true;
            Response.AddHeader("content-disposition", "attachment;filename=" + "Report.csv");
            Response.Charset = "";
            Response.ContentType = "application/text";
            Response.Output.Write(s.ToString());
            Response.End();
            oStream.Close();
            return true;
        }
        /// <summary>
        /// Sets SPACE1 through SPACE15 to "," and replaces empty GL and DESCRIPTION values with
        /// ",". The input table is changed in place, so it must have those fifteen columns. A copy
        /// is returned in a new dataset.
        /// </summary>
        private DataSet CreateReport(DataTable dt)
        {
            DataSet ds = new DataSet();
            for (int iRecord = 0; iRecord < dt.Rows.Count; iRecord++)
            {
                for (int i = 1; i < 16; i++)
                {
                    dt.Rows[iRecord]["SPACE" + i.ToString(System.Globalization.CultureInfo.InvariantCulture)] = ",";
                }

                if (string.IsNullOrEmpty(dt.Rows[iRecord]["GL"].ToString().Trim())) dt.Rows[iRecord]["GL"] = ",";
                if (string.IsNullOrEmpty(dt.Rows[iRecord]["DESCRIPTION"].ToString().Trim())) dt.Rows[iRecord]["DESCRIPTION"] = ",";
            }

            ds.Tables.Add(dt.Copy());

            return ds;
        }

        /// <summary>
        /// Walks the sheets from last to first, so sheet 1 is left active after the loop.
        /// </summary>
        private void SetSelectedCellAllSheet(ref XlsFile xls, int row, int col)
        {
            for (int i = xls.SheetCount; i > 0; i--)
            {
                xls.ActiveSheet = i;
                xls.SelectCell(row, col, true);
            }
        }

        /// <summary>
        /// Filters on MAPCLAIM, and also on N1CLAIM when a subcode is given, then returns the
        /// trimmed CODE of the first matching row. With no match it returns an empty string; for
        /// example, a claim code with no mapping row gives "", which LoadData turns into "-".
        /// </summary>
        private string GetGlAccountCode(DataTable dt,string sClaimCode, string sSubClaim)
        {
            string strRow = "MAPCLAIM='" + sClaimCode + "'";
            if (!string.IsNullOrEmpty(sSubClaim)) strRow += " AND N1CLAIM='" + sSubClaim + "'";
            DataView dv = new DataView(dt);
            dv.RowFilter = strRow;
            if (dv.Count > 0)
            {
                return dv[0]["CODE"].ToString().Trim();
            }
            return string.Empty;
        }
    }
}
