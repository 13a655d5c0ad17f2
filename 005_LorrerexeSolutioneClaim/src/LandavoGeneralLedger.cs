/*
 * Builds a general ledger export from approved claim records for a chosen date range, as an Excel
 * workbook or a fixed-layout text file. LoadData puts account code, cost centre and internal order
 * lookup tables and the claim rows into _ds, and reads the layout template into _dsTemplate.
 * ManageData then turns each claim row, grouped by transaction number, into one ledger row in a
 * new dtGl table, using the lookups for account, cost centre and internal order. ExportGl picks
 * the output: CreateGl fills an Excel template from the whole DataSet, while
 * GenerateTextFileFormat writes dtGl line by line from the template's length and fixed-value
 * settings. Both outputs reload the data on every call, and the lookup methods read _ds, so they
 * work only after LoadData has filled it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using Lorrerex.DbUtil;
using System.Transactions;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Data.Adapter;
using System.Web;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    /// <summary>
    /// Ledger page whose loading, row mapping and export are driven by the Landavo_GL template
    /// tables; it overrides the base page's LoadData, CreateGl and ExportGl.
    /// </summary>
    [GlAttr("LANDAVO")]
    public class LandavoGeneralLedger : GlBasePage
    {
        /// <summary>
        /// Holds the lookup tables and raw claim rows from the latest LoadData call; it is replaced
        /// on each call and read by the code lookup methods.
        /// </summary>
        private DataSet _ds;
        /// <summary>
        /// Layout template: table 0 drives the text output, GLTemplate defines the ledger columns
        /// and their settings, and RecordTypeSetting is used for document types.
        /// </summary>
        private DataSet _dsTemplate;

        /// <summary>
        /// Names under which the loaded tables are stored in _ds; ManageData and the lookups find
        /// the tables by these names.
        /// </summary>
        private const string GlTableName = "dtFinalData";
        private const string CstCtrTableName = "dtCostCentre";
        private const string AcctCodeTableName = "dtAccountCode";
        private const string InterOrderTableName = "dtInternalOrder";

        public LandavoGeneralLedger()
        {
        }

        /// <summary>
        /// Fills a new _ds with four tables in a fixed order and stops at the first one that comes
        /// back empty: it prompts the user, closes the connection and returns null, so callers must
        /// handle a null result. The template is read first, so _dsTemplate is set even when
        /// loading fails.
        /// </summary>
        protected override DataSet LoadData(ref DbConnect dbConn)
        {
            _ds = new DataSet();
            var templateHelper = new TemplateHelper();
            _dsTemplate = templateHelper.GetReportTemplate("Landavo_GL");

            var acctCodeAdapter = new GLAcctCodeAdapter();
            var acctCodeParam = new GLAcctCodeAdapter.Parameter();

            var dtAcctCode = acctCodeAdapter.GetGlAccCode(ref dbConn, acctCodeParam);
            dtAcctCode.TableName = AcctCodeTableName;
            if (dtAcctCode.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Account code table not found.");
                CloseDb();
                return null;
            }

            _ds.Tables.Add(dtAcctCode.Copy());

            var cstCodeAdapter = new GLCSTCodeSetupAdapter();
            var cstCodeParam = new GLCSTCodeSetupAdapter.Parameter();

            var dtCostCentre = cstCodeAdapter.GetGlcst(ref dbConn, cstCodeParam, EClaimSession.IgnorePrefixCode);
            dtCostCentre.TableName = CstCtrTableName;
            if (dtCostCentre.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Cost Centre code table not found.");
                CloseDb();
                return null;
            }

            _ds.Tables.Add(dtCostCentre.Copy());

            var interOrderAdapter = new GLInternalOrderSetupAdapter();
            var interOrderParam = new GLInternalOrderSetupAdapter.Parameter();
            // Internal orders are limited to the session's company code, so GetInternalOrder only
            // finds orders for that company.
            interOrderParam.Query.Category = EClaimSession.GlCompanyCode;

            var dtInterOrder = interOrderAdapter.GetGlInOrder(ref dbConn, interOrderParam);
            dtInterOrder.TableName = InterOrderTableName;

            if (dtInterOrder.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Internal Order table not found.");
                CloseDb();
                return null;
            }

            _ds.Tables.Add(dtInterOrder.Copy());
            
            var glAdapter = new ClmStdGlAdapter();
            // Claim rows are selected by approval date between StartDate and EndDate.
            var glParam = new ClmStdGlAdapter.Parameter { Query = { ApprovedDateFrom = StartDate, ApprovedDateTo = EndDate } };

            // RetrieveGlData leaves its result in dbConn.dbDataSet under GlTableName rather than
            // returning a table, which is why the table is read back by name below.
            if (!glAdapter.RetrieveGlData(ref dbConn, GlTableName, glParam))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }

            DataTable dtGl = dbConn.dbDataSet.Tables[GlTableName];
            // A missing table is treated the same as an empty one.
            if (dtGl == null || dtGl.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "No record found.");
                CloseDb();
                return null;
            }

            // A copy is added because dtGl is still owned by dbConn.dbDataSet, and a DataTable can
            // belong to only one DataSet.
            _ds.Tables.Add(dtGl.Copy());            

            return _ds;
        }

        #region Export GL
        /// <summary>
        /// Builds the file in memory, then streams it as an attachment. Returns false without
        /// touching the response when the Excel workbook could not be built, for example when
        /// LoadData found no records.
        /// </summary>
        public override bool ExportGl(ref DbConnect dbConn)
        {
            var sContentType = FileFormat == FileFormat.Excel ? "application/excel" : "application/octet-stream";
            // The file name carries the current date as day, abbreviated month name and four-digit
            // year in the current culture; the extension comes from FileExtension.
            var sFilename = "GLReport_" + DateTime.Now.ToString("ddMMMyyyy");

            MemoryStream ms = null; 
            if (FileFormat == FileFormat.Excel)
            {
                var xlsFile = CreateGl(ref dbConn);
                if (xlsFile != null)
                {
                    ms = new MemoryStream {Position = 0};
                    // Widens columns 1 to 27 to fit their content, scaled by 1.3, before the
                    // workbook is saved into the stream.
                    xlsFile.AutofitCol(1, 27, false, float.Parse("1.3"));
                    xlsFile.Save(ms);
                }
            }
            else
            {
                var sb = new StringBuilder();
                GenerateTextFileFormat(ref dbConn, ref sb);
                // Text is encoded with Encoding.Default, the system's default code page; this path
                // always yields a stream, which is empty when no rows were produced.
                ms = new MemoryStream(Encoding.Default.GetBytes(sb.ToString()));
            }

            if (ms == null)
                return false;

            HttpContext.Current.Response.Clear();
            // The fileDownloadToken cookie carries TokenValue back with the download response.
            HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + sFilename + "." + FileExtension);
            HttpContext.Current.Response.AddHeader("Content-Length", ms.Length.ToString(CultureInfo.InvariantCulture));
            HttpContext.Current.Response.ContentType = sContentType;

            HttpContext.Current.Response.BinaryWrite(ms.ToArray());
            HttpContext.Current.Response.End();
            ms.Close();
            return true;
        }

        /// <summary>
        /// Writes one line per dtGl row, joined by Environment.NewLine with no trailing newline.
        /// For each line it walks every row and column of template table 0. Each cell holds a
        /// length, a start index and an optional fixed value, separated by commas, and a fixed
        /// value replaces the ledger value. GetText then places the value into sb using the length
        /// and start index. Each template cell must split into at least three parts, and each
        /// template column name must exist in dtGl.
        /// </summary>
        public void GenerateTextFileFormat(ref DbConnect dbConn, ref StringBuilder sb)
        {
            var ds = LoadData(ref dbConn);
            // ManageData accepts a null ds, so a failed load leaves sb empty.
            ManageData(ref dbConn, ref ds);
            
            if (ds != null && ds.Tables.Count > 0)
            {
                // Reads the dtGl table that ManageData added; the raw claim table is not used
                // here.
                var dtGl = ds.Tables["dtGl"];
                if (dtGl != null && dtGl.Rows.Count > 0)
                {
                    for (int iRow = 0; iRow < dtGl.Rows.Count; iRow++)
                    {
                        if (iRow > 0)
                            sb.Append(Environment.NewLine);
                        foreach (DataRow dr in _dsTemplate.Tables[0].Rows)
                        {
                            foreach (DataColumn dc in _dsTemplate.Tables[0].Columns)
                            {
                                var colName = dc.ToString().Trim();
                                var colValue = dr[dc].ToString().Trim().Split(',');
                                var value = dtGl.Rows[iRow][colName].ToString().Trim();
                                var iLength = 0;
                                var iStartIndex = 0;

                                // For a cell "10,1," the dtGl value is kept with length 10 and
                                // start 1; for "4,11,ABCD" the text ABCD is written instead of the
                                // dtGl value.
                                if (!string.IsNullOrEmpty(colValue[0]))
                                    iLength = colValue[0].ToInt();
                                if (!string.IsNullOrEmpty(colValue[1]))
                                    iStartIndex = colValue[1].ToInt();
                                if (!string.IsNullOrEmpty(colValue[2]))
                                    value = colValue[2];


                                GetText(ref sb, value, iLength, iStartIndex);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the template that matches FileFormat, loads and maps the data, and lets FlexCel
        /// fill the template from every table in the DataSet, so the template can refer by name to
        /// dtGl and to the lookup and raw claim tables. Returns null when loading produced no data.
        /// </summary>
        protected override ExcelFile CreateGl(ref DbConnect dbConn)
        {
            var xls = new XlsFile(true);
            var sTemplate = (FileFormat == FileFormat.Excel) ? PathHelper.eClaimReportTemplatePath + "Landavo_GLReport.xls" : PathHelper.eClaimReportTemplatePath + "Landavo_GLReport.txt";
            if (!string.IsNullOrEmpty(sTemplate))
            {
                xls.Open(HttpContext.Current.Server.MapPath(sTemplate));
                using (var report = new FlexCelReport())
                {
                    var ds = LoadData(ref dbConn);
                    ManageData(ref dbConn, ref ds);
                    if (ds != null)
                    {
                        report.AddTable(ds);
                        // Registers TrimEnd so that template expressions can call it; TrimEndImp
                        // implements it.
                        report.SetUserFunction("TrimEnd", new TrimEndImp());
                        report.Run(xls);
                        return xls;
                    }
                }
            }
            return null;
        }
        #endregion


        /// <summary>
        /// Adds a table named dtGl to ds with one ledger row per claim row, grouped by distinct
        /// transaction number, with each transaction's claim rows kept in their table order. Needs
        /// _dsTemplate from LoadData. Does nothing when ds is null or holds no claim rows.
        /// </summary>
        public void ManageData(ref DbConnect dbConn, ref DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                var dtGlData = ds.Tables[GlTableName];
                if (dtGlData != null && dtGlData.Rows.Count > 0)
                {
                    var dvGlData = new DataView(dtGlData);
                    // ToTable with distinct set to true keeps one row per TRANS_NO value, so each
                    // transaction is processed once.
                    var dtGlTransID = dvGlData.ToTable(true, "TRANS_NO");

                    // The ledger table takes its columns from GLTemplate, and FormtData switches
                    // the amount columns to numbers.
                    var dtGl = FormtData(_dsTemplate.Tables["GLTemplate"].Clone());
                    dtGl.TableName = "dtGl";

                    if (dtGlTransID.Rows.Count > 0)
                    {
                        var arrGlID = dtGlTransID.Rows.Cast<DataRow>().Select(dr => dr["TRANS_NO"].ToString().Trim()).ToList();
                        foreach (var sID in arrGlID)
                        {
                            PopulateData(sID, ref dtGl, dtGlData, _dsTemplate.Tables["GLTemplate"]);
                        }
                    }
                    ds.Tables.Add(dtGl);
                }
            }
        }

        /// <summary>
        /// Returns an empty clone of dt in which the four amount columns, matched
        /// case-insensitively after trimming, are typed as Double so they are written as numbers.
        /// The type is changed on the clone because DataColumn.DataType can't be changed once a
        /// table holds rows. Null in gives null out.
        /// </summary>
        public DataTable FormtData(DataTable dt)
        {
            if (dt != null)
            {
                var ndt = dt.Clone();
                foreach (DataColumn dc in ndt.Columns)
                {
                    switch (dc.ColumnName.ToUpper().Trim())
                    {
                        case "AMTINDOCCURR":
                        case "AMTINLOCALCURR":
                        case "AMTINGRPCURR":
                        case "AMTINHARDCURR":
                            dc.DataType = Type.GetType("System.Double");
                            break;
                    }
                }
                return ndt;
            }
            return null;
        }

        /// <summary>
        /// Appends one ledger row to dtAllGl for each claim row whose TRANS_NO matches, keeping
        /// their order in dtGlData. The running amount starts at zero for every transaction, and
        /// every row is passed as not the last one, so each row gets its own amount.
        /// </summary>
        protected void PopulateData(string sTransNo, ref DataTable dtAllGl, DataTable dtGlData, DataTable dtTemplate)
        {
            if (!String.IsNullOrEmpty(sTransNo))
            {
                var dv = new DataView(dtGlData) { RowFilter = "TRANS_NO = '" + sTransNo + "'" };
                if (dv.Count > 0)
                {
                    double dLastRowTotalAmount = 0;
                    for (int i = 0; i < dv.Count; i++)
                    {
                        GlHandler(ref dtAllGl, dv[i], dtTemplate, ref dLastRowTotalAmount, false);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one ledger row from a claim row, going through the columns in GLTemplate order.
        /// Row 0 of the template gives each column's settings as length, start index and fixed
        /// value, separated by commas. Columns that use the fixed value need all three parts.
        /// Columns in the first case group, and any column that no case matches, stay DBNull.
        /// </summary>
        private void GlHandler(ref DataTable dtAllGl, DataRowView drv, DataTable dtTemplate, ref double dTotalCredit, bool bLastRow)
        {
            var ndr = dtAllGl.NewRow();
            foreach (DataColumn dc in dtTemplate.Columns)
            {
                var colValues = dtTemplate.Rows[0][dc.ColumnName].ToString().Split(',');
                var iLength = colValues[0].ToInt32();
                var iStartIndex = colValues[1].ToInt32();

                switch (dc.ColumnName.ToUpper().Trim())
                {
                    case "AMTINLOCALCURR":
                    case "AMTINGRPCURR":
                    case "AMTINHARDCURR":
                    case "PROFITCENTER":
                    case "REF1":
                    case "REF2":
                    case "REF3":
                    case "SPLGLINDR":
                    case "MOVEMENTTYP":
                    case "PAYMENTTERMS":
                        break;

                    case "IDENTIFIER":
                        ndr[dc.ColumnName] = drv["TRANS_NO"].ToString().Trim();
                        break;

                    case "DOCUMENTDATE":
                        // MEDICAL_DATE is reformatted as two-digit day, two-digit month and
                        // four-digit year, separated by dots.
                        ndr[dc.ColumnName] = ValidateDataLength(drv["MEDICAL_DATE"].ToString().Trim().ToDateTime().ToString("dd.MM.yyyy"), iLength, iStartIndex);
                        break;

                    case "POSTINGDATE":
                        ndr[dc.ColumnName] = ValidateDataLength(DateTime.Now.ToString("dd.MM.yyyy"), iLength, iStartIndex);
                        break;

                    case "DOCTYPE":
                        ndr[dc.ColumnName] = GetDocumentType(drv["MEDICAL_CODE"].ToString()).Trim();
                        break;

                    case "FISCALPERIOD":
                        // The fiscal period is the current month as two digits; it is not taken
                        // from the claim.
                        ndr[dc.ColumnName] = DateTime.Now.ToString("MM");
                        break;

                    case "COMPCODE":
                        // Company code, currency and posting key come from the template's fixed
                        // value, not from the claim row.
                        ndr[dc.ColumnName] = ValidateDataLength(colValues[2].Trim(), iLength, iStartIndex);
                        break;

                    case "CURRENCY":
                        ndr[dc.ColumnName] = ValidateDataLength(colValues[2].Trim(), iLength, iStartIndex);
                        break;

                    case "REFDOCNO":
                        ndr[dc.ColumnName] = drv["TRANS_NO"].ToString().Trim();
                        break;

                    case "POSTINGKEY":
                        ndr[dc.ColumnName] = ValidateDataLength(colValues[2].Trim(), iLength, iStartIndex);
                        break;

                    case "GLACCOUNT":
                        var sClaimCode = drv["MEDICAL_CODE"].ToString().Trim();
                        var sSubCode = drv["SUBCODE"].ToString().Trim();
                        var sAccCode = GetAccountCode(sClaimCode, sSubCode);
                        // A claim code with no match in the account table gives an empty account.
                        ndr[dc.ColumnName] = ValidateDataLength(sAccCode, iLength, iStartIndex);
                        break;

                    case "AMTINDOCCURR":
                        // The amount is rounded to two decimals; when bLastRow is true, the
                        // accumulated total is written instead of the row's own amount. The total
                        // is updated after the write, so a last row gets the sum of the rows
                        // before it: with amounts 10.5 then 4.25, the second row would show 10.5.
                        ndr[dc.ColumnName] = Math.Round((bLastRow) ? dTotalCredit : drv["EMPLOYER_AMOUNT"].ToDouble(), 2);
                        dTotalCredit += drv["EMPLOYER_AMOUNT"].ToDouble();
                        break;

                    case "COSTCENTRE":
                        var sEmployeeCostCentreCode = drv["COST_CENTRE_CODE"].ToString().Trim();
                        // The full trimmed map code is used, not the shortened "00" form.
                        var sAccCdCostCentre = GetCostCentreCodeMapping(sEmployeeCostCentreCode, true);
                        ndr[dc.ColumnName] = ValidateDataLength(sAccCdCostCentre, iLength, iStartIndex);
                        break;

                    case "ASSIGNMENTNO":
                        ndr[dc.ColumnName] = ValidateDataLength(drv["EMP_NO"].ToString().Trim(), iLength, iStartIndex);
                        break;

                    case "ITEMTEXT":
                        ndr[dc.ColumnName] = ValidateDataLength(drv["REMARK"].ToString().Trim(), iLength, iStartIndex);
                        break;

                    case "INTERNALORDER":
                        // The order is looked up by the account code and mapped cost centre,
                        // computed the same way as for GLACCOUNT and COSTCENTRE; if either is
                        // empty, the order is empty.
                        ndr[dc.ColumnName] = "";
                        var claimCode = drv["MEDICAL_CODE"].ToString().Trim();
                        var subcode = drv["SUBCODE"].ToString().Trim();
                        var acctCode = GetAccountCode(claimCode, subcode);
                        var sEmpCostCode = drv["COST_CENTRE_CODE"].ToString().Trim();
                        var sCostCentreCode = GetCostCentreCodeMapping(sEmpCostCode, true);
                        ndr[dc.ColumnName] = ValidateDataLength(GetInternalOrder(acctCode, sCostCentreCode), iLength, iStartIndex);
                        break;

                    case "TAXCODE":
                        // TAXCODE receives the GST amount text unchanged.
                        ndr[dc.ColumnName] = drv["GST_AMOUNT"].ToString().Trim();
                        break;

                    case "HEADERTEXT":
                        ndr[dc.ColumnName] = drv["STRING3"].ToString().Trim();
                        break;
                }
            }
            dtAllGl.Rows.Add(ndr);
        }

        /// <summary>
        /// Returns sData cut to its first iLength characters only when both numbers are positive,
        /// iLength is not 999 and the text is longer; otherwise the text comes back unchanged. For
        /// example "ABCDEFG" with 10 and 4 gives "ABCD", and with 10 and 999 it stays whole.
        /// </summary>
        protected string ValidateDataLength(string sData, int iStartIndex, int iLength)
        {
            if (iStartIndex > 0 && iLength > 0 && iLength != 999 && sData.Length > iLength)
            {
                return sData.Substring(0, iLength);
            }
            return sData;
        }

        /// <summary>
        /// Both methods pass the RecordTypeSetting table to GeneralLedgerHelper; GetDocumentType
        /// fills DOCTYPE from the claim's MEDICAL_CODE.
        /// </summary>
        public string GetDocumentType(string sValue)
        {
            return GeneralLedgerHelper.GetDocumentType(_dsTemplate.Tables["RecordTypeSetting"], sValue);
        }
        public string GetDocumentValue(string sType)
        {
            return GeneralLedgerHelper.GetDocumentValue(_dsTemplate.Tables["RecordTypeSetting"], sType);
        }
      
        /// <summary>
        /// Finds the first cost centre row whose CODE matches and returns its MAPCODE. The trimmed
        /// map code must be longer than one character, otherwise the result is empty, as it is for
        /// an empty or unmatched code. With bTakeFullMapCode false the result is "00" plus the
        /// first two characters, so map code 4510 becomes 0045; with true it is the trimmed 4510.
        /// </summary>
        public string GetCostCentreCodeMapping(string sEmpCstCode, bool bTakeFullMapCode = false)
        {
            if (!string.IsNullOrEmpty(sEmpCstCode))
            {
                var fullFilter = String.Empty;
                if (!string.IsNullOrEmpty(sEmpCstCode))
                    fullFilter += " CODE = '" + sEmpCstCode + "'";

                var dv = new DataView(_ds.Tables[CstCtrTableName]) { RowFilter = fullFilter };
                if (dv.Count > 0)
                {
                    if (dv[0].Row["MAPCODE"].ToString().Trim().Length > 1)
                    {
                        if (!bTakeFullMapCode)
                            return "00" + dv[0].Row["MAPCODE"].ToString().Substring(0, 2);
                        return dv[0].Row["MAPCODE"].ToString().Trim();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns ACCOUNT_CODE from the first row whose MEDICAL_CODE matches and, when sSubCode is
        /// given, whose SUBCODE matches too. An empty sub code matches any sub code, so the first
        /// row for the claim code wins; an empty claim code or no match gives an empty string.
        /// </summary>
        public string GetAccountCode(string sClaimCode, string sSubCode)
        {
            if (!string.IsNullOrEmpty(sClaimCode))
            {
                var fullFilter = "MEDICAL_CODE = '" + sClaimCode + "'";
                if (!string.IsNullOrEmpty(sSubCode))
                    fullFilter += " AND SUBCODE = '" + sSubCode + "'";

                var dv = new DataView(_ds.Tables[AcctCodeTableName]) { RowFilter = fullFilter };

                if (dv.Count > 0)
                    return dv[0].Row["ACCOUNT_CODE"].ToString().Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns CODE from the first internal order whose MAPCODE equals the account code and
        /// whose DEPARTMENT equals the cost centre. Both inputs must be non-empty; otherwise, or
        /// when nothing matches, the result is empty.
        /// </summary>
        public string GetInternalOrder(string sGlAcc, string sCostCentre)
        {
            if (!string.IsNullOrEmpty(sGlAcc))
            {
                if (!string.IsNullOrEmpty(sCostCentre))
                {
                    var fullFilter = "MAPCODE = '" + sGlAcc + "'";
                    fullFilter += " AND DEPARTMENT = '" + sCostCentre + "'";

                    var dv = new DataView(_ds.Tables[InterOrderTableName]) { RowFilter = fullFilter };

                    if (dv.Count > 0)
                        return dv[0].Row["CODE"].ToString().Trim();
                }
            }
            return string.Empty;
        }
    }
}
