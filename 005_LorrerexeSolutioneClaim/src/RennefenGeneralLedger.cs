/*
 * Builds a general-ledger export from claim data for the login user's companies, transfer period
 * and approved-date range. LoadData fills _ds with lookup tables (company and department internal
 * orders, account codes, company mapping, "PSS" mapping) and the raw claim rows, and stops with a
 * message box if any of them comes back empty. ManageData turns the raw rows into a "dtGl" table:
 * one "DR" row per claim row, then one summary "CR" row per company, with each column shaped by
 * the "GLTemplate" settings. ExportGl streams that result as either a FlexCel-filled Excel file or
 * a fixed-layout text file. The lookup helpers read both _ds and _dsTemplate, so LoadData must run
 * before ManageData and before any lookup.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.eSolution;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Data.Adapter;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    /// <summary>
    /// Summary description for RENNEFENGeneralLedger
    /// </summary>
    [GlAttr("RENNEFEN")]
    public class RennefenGeneralLedger : GlBasePage
    {
        /// <summary>
        /// Set by each LoadData call and also returned by it; GetMap, GetMapCode and GetAccountCode
        /// filter its tables by name, and ManageData adds "dtGl" to it.
        /// </summary>
        private DataSet _ds;
        /// <summary>
        /// Template data set loaded as "Rennefen_GL"; its "GLTemplate", "RecordTypeSetting" and
        /// first tables drive column shaping, posting-key values and the text layout.
        /// </summary>
        private DataSet _dsTemplate;

        /// <summary>
        /// Name of the raw claim table, both in dbConn.dbDataSet where RetrieveGlData puts it and
        /// in _ds; the other names label the lookup copies so the helpers can find them.
        /// </summary>
        private const string GlTableName = "dtFinalData";
        private const string AccCodeTableName = "dtAccountCode";
        private const string ComCodeTableName = "dtCompanyCode";
        private const string MapCodeTableName = "dtMappingCode";
        private const string CompanyTableName = "dtCompany";
        private const string DepartmentTableName = "dtDepartment";

        /// <summary>
        /// Each lookup is checked for at least one row before the next is loaded; on the first
        /// empty one the user is prompted, the connection is closed and null is returned, so
        /// callers must treat null as "nothing to export".
        /// </summary>
        protected override DataSet LoadData(ref DbConnect dbConn)
        {
            _ds = new DataSet();
            var templateHelper = new TemplateHelper();
            _dsTemplate = templateHelper.GetReportTemplate("Rennefen_GL");

            var glIoAd = new GLInternalOrderSetupAdapter();
            // The same adapter serves both lookups, split by category: "COM" rows feed company
            // MAPCODE lookups and "DEP" rows feed department MAPCODE lookups in GetMap.
            var glCompParam =new GLInternalOrderSetupAdapter.Parameter() { Query = { Category = "COM" } };
            var glDeptParam = new GLInternalOrderSetupAdapter.Parameter() {Query = {Category = "DEP"}};

            DataTable comDt = glIoAd.GetGlInOrder(ref dbConn, glCompParam);
            comDt.TableName = CompanyTableName;
            if (comDt.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Company code table not found.");
                CloseDb();
                return null;
            }
            // A copy is added so _ds holds its own table objects instead of the adapter's.
            _ds.Tables.Add(comDt.Copy());

            DataTable deptDt = glIoAd.GetGlInOrder(ref dbConn, glDeptParam);
            deptDt.TableName = DepartmentTableName;
            if (deptDt.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Department code table not found.");
                CloseDb();
                return null;
            }
            _ds.Tables.Add(deptDt.Copy());

            var glAccCodeAd = new GLAcctCodeAdapter();
            var glAccCodeParam = new GLAcctCodeAdapter.Parameter();
            DataTable accCodeDt = glAccCodeAd.GetGlAccCode(ref dbConn, glAccCodeParam);
            accCodeDt.TableName = AccCodeTableName;
            if (accCodeDt.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Account code table not found.");
                CloseDb();
                return null;
            }
            _ds.Tables.Add(accCodeDt.Copy());

            var glMapAd = new GlCompanyMappingAdapter();
            // The "COM" mapping gives each company CODE its MAPCLAIM key; the "PSS" mapping gives,
            // per MAPCLAIM and METHOD, account ranges (N1CLAIM to N2CLAIM) with a result CODE,
            // both read by GetMapCode.
            var glMapCompParam = new GlCompanyMappingAdapter.Parameter() { Query = { Category = "COM" } };
            var glMapPssParam = new GlCompanyMappingAdapter.Parameter() { Query = { Category = "PSS" } };
            DataTable glComDt = glMapAd.GetGlCompany(ref dbConn, glMapCompParam);
            glComDt.TableName = ComCodeTableName;
            if (glComDt.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Company code table not found.");
                CloseDb();
                return null;
            }
            _ds.Tables.Add(glComDt.Copy());

            DataTable mapDt = glMapAd.GetGlMapping(ref dbConn, glMapPssParam);
            mapDt.TableName = MapCodeTableName;
            if (mapDt.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Map code table not found.");
                CloseDb();
                return null;
            }
            _ds.Tables.Add(mapDt.Copy());


            var clmStdGlAd = new ClmStdGlAdapter();
            var clmStdGlParam = new ClmStdGlAdapter.Parameter()
            {
                Query =
                {
                    LoginUser = LoginUser,
                    Companies = Companies,
                    PeriodToTransfer = Period,
                    ApprovedDateFrom = StartDate,
                    ApprovedDateTo = EndDate
                }
            };

            // RetrieveGlData reports failure by its return value and leaves the reason in
            // dbConn.ErrMsg, which is shown as is.
            if (!clmStdGlAd.RetrieveGlData(ref dbConn, GlTableName, clmStdGlParam))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }

            DataTable resDt = dbConn.dbDataSet.Tables[GlTableName];

            if (resDt == null || resDt.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "No record found.");
                CloseDb();
                return null;
            }
            // resDt belongs to dbConn.dbDataSet, and a DataTable can sit in only one DataSet, so a
            // copy is added here.
            _ds.Tables.Add(resDt.Copy());
            return _ds;
        }

        /// <summary>
        /// Returns false without touching the response when no Excel file or no text is produced;
        /// otherwise the whole file is built in memory and sent as an attachment.
        /// </summary>
        public override bool ExportGl(ref DbConnect dbConn)
        {
            String contentType = FileFormat == FileFormat.Excel ? "application/excel" : "application/octet-stream";
            // The "ddMMMyyyy" format gives a two-digit day, the culture's abbreviated month name
            // and a four-digit year; the extension comes from FileExtension.
            string fileName = @"GLReport_" + DateTime.Now.ToString("ddMMMyyyy");
            MemoryStream result = new MemoryStream();

            if (FileFormat == FileFormat.Excel)
            {
                ExcelFile excelFile = CreateGl(ref dbConn);
                if (excelFile != null)
                {
                    result = new MemoryStream() { Position = 0 };
                    // Fits the widths of columns 1 through 27 with an adjustment factor of 1.3
                    // before saving to the stream.
                    excelFile.AutofitCol(1, 27, false, float.Parse("1.3"));
                    excelFile.Save(result);
                }
                else
                    return false;
            }
            else
            {
                // generate text file
                StringBuilder textFile = new StringBuilder();
                GenerateTextFileFormat(ref dbConn,ref textFile);
                if (textFile.Length == 0)
                {
                    return false;
                }
                // Text is encoded with Encoding.Default, the system's default code page on .NET
                // Framework, not UTF-8.
                result = new MemoryStream(Encoding.Default.GetBytes(textFile.ToString()));
            }

            HttpContext.Current.Response.Clear();
            // The "fileDownloadToken" cookie carries TokenValue along with the file in the same
            // response.
            HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + "." + FileExtension);
            HttpContext.Current.Response.AddHeader("Content-Length", result.Length.ToString(CultureInfo.InvariantCulture));
            HttpContext.Current.Response.ContentType = contentType;
            HttpContext.Current.Response.BinaryWrite(result.ToArray());
            HttpContext.Current.Response.End();
            result.Close();

            return true;
        }

        
        /// <summary>
        /// Writes each "dtGl" row as one line of the text file. Each template column gives
        /// "start,length,constant"; a non-empty constant fills an empty row value. Lines are joined
        /// by newlines, with none after the last.
        /// </summary>
        public void GenerateTextFileFormat(ref DbConnect dbConn, ref StringBuilder sb)
        {
            // Loads and shapes the data itself; if LoadData returns null, ManageData does nothing,
            // sb stays empty and ExportGl returns false.
            DataSet _ds = LoadData(ref dbConn);
            ManageData(ref dbConn, ref _ds);

            if (_ds != null && _ds.Tables.Count > 0)
            {
                
                DataTable dt = _ds.Tables["dtGl"];
                
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int r = 0; r < dt.Rows.Count; r++)
                    {
                        if (r > 0) { sb.Append(Environment.NewLine); }

                        // Template column names must also be column names of "dtGl", since each is
                        // used to index the data row.
                        foreach (DataRow drTemplate in _dsTemplate.Tables[0].Rows)
                        {
                            foreach (DataColumn dc in _dsTemplate.Tables[0].Columns)
                            {
                                string sColName = dc.ToString().Trim();
                                // Each template cell must split into at least three parts. For
                                // example "1,10,ABC" gives start 1, length 10 and the constant
                                // "ABC", which is written only when the row's own value trims to
                                // empty.
                                string[] sValue = drTemplate[dc].ToString().Trim().Split(',');
                                string sTextToWrite = dt.Rows[r][sColName].ToString().Trim();

                                int iStartIndex = 0;
                                int iLength = 0;

                                if (!string.IsNullOrEmpty(sValue[0]))
                                {
                                    iStartIndex = sValue[0].ToInt();
                                }
                                if (!string.IsNullOrEmpty(sValue[1]))
                                {
                                    iLength = sValue[1].ToInt();
                                }
                                if (string.IsNullOrEmpty(sTextToWrite) && !string.IsNullOrEmpty(sValue[2]))
                                {
                                    sTextToWrite = sValue[2];
                                }

                                GetText(ref sb, sTextToWrite, iStartIndex, iLength);
                            }
                        }
                    }
                }


            }
        }
        
        /// <summary>
        /// Opens the Excel template from the report template path and runs a FlexCel report over
        /// every table in the data set, including "dtGl"; returns null when LoadData finds nothing.
        /// </summary>
        protected override ExcelFile CreateGl(ref  DbConnect dbConn)
        {
            XlsFile result = new XlsFile(true);
            string filePath = FileFormat == FileFormat.Excel ? PathHelper.eClaimReportTemplatePath + "Rennefen_GLReport.xls" : PathHelper.eClaimReportTemplatePath + "Rennefen_GLReport.txt";
            if (!string.IsNullOrEmpty(filePath))
            {
                result.Open(HttpContext.Current.Server.MapPath(filePath));

                using (FlexCelReport fr = new FlexCelReport())
                {
                    DataSet ds = LoadData(ref dbConn);
                    ManageData(ref dbConn, ref ds);
                    if (ds != null)
                    {
                        fr.AddTable(ds);
                        // Makes "TrimEnd" callable from the template, backed by TrimEndImp.
                        fr.SetUserFunction("TrimEnd", new TrimEndImp());
                        fr.Run(result);
                        return result;
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Adds "dtGl" to ds only when the raw GL table has rows. All "DR" rows come first, one per
        /// raw row, grouped by distinct TRANS_NO; then one "CR" row per distinct COMPANY_CODE. For
        /// example, raw rows T1/A, T1/A and T2/B give three DR rows, then a CR row for A and a CR
        /// row for B.
        /// </summary>
        public void ManageData(ref DbConnect dbConn, ref DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dtGL = ds.Tables[GlTableName];
                if (dtGL != null && dtGL.Rows.Count > 0)
                {
                    // The output schema comes from "GLTemplate", with amount columns retyped to
                    // double by FormtData.
                    DataTable dtGlFinal = FormtData(_dsTemplate.Tables["GLTemplate"].Clone());
                    dtGlFinal.TableName = "dtGl";

                    DataTable dtTransNo = new DataView(dtGL).ToTable(true, new[] { "TRANS_NO" });
                    if (dtTransNo.Rows.Count > 0)
                    {
                        foreach (var sTransNo in dtTransNo.Rows.Cast<DataRow>().Select(dr => dr["TRANS_NO"].ToString().Trim()))
                        {
                            PopulateData(ref dtGlFinal, dtGL, _dsTemplate.Tables["GLTemplate"], sTransNo, "");
                        }
                    }

                    DataTable dtCompanyCode = new DataView(dtGL).ToTable(true, new[] { "COMPANY_CODE" });
                    if (dtCompanyCode.Rows.Count > 0)
                    {
                        foreach (var sComCode in dtCompanyCode.Rows.Cast<DataRow>().Select(dr => dr["COMPANY_CODE"].ToString().Trim()))
                        {
                            PopulateData(ref dtGlFinal, dtGL, _dsTemplate.Tables["GLTemplate"], "", sComCode);
                        }
                    }



                    // When ds is the set returned by LoadData, this also puts "dtGl" into _ds,
                    // which GenerateTextFileFormat and the FlexCel report read.
                    ds.Tables.Add(dtGlFinal);
                }
            }
        }

        /// <summary>
        /// Clone copies only the schema, so the data type of a column can still be changed because
        /// there are no rows. Column names are matched after trimming and upper-casing; a null
        /// input returns null.
        /// </summary>
        public DataTable FormtData(DataTable dt)
        {
            if (dt != null)
            {
                DataTable result = dt.Clone();

                foreach (DataColumn dc in result.Columns)
                {
                    string sColName = dc.ColumnName.ToUpper().Trim();
                    switch (sColName)
                    {
                        case "AMTINDOCCURR":
                        case "AMTINLOCALCURR":
                        case "AMTINGRPCURR":
                        case "AMTINHARDCURR":
                        case "TAXAMOUNT":
                           dc.DataType = typeof(double);
                            break;
                    }
                }
                return result;
            }

            return null;
        }

        /// <summary>
        /// A non-empty sTransNo adds one "DR" row per matching raw row; a non-empty sCompanyCode
        /// adds one "CR" row summarising that company. ManageData passes only one of the two per
        /// call.
        /// </summary>
        protected void PopulateData(ref  DataTable dtAllGl, DataTable dtGlData, DataTable dtTemplate, string sTransNo, string sCompanyCode)
        {
            if (!string.IsNullOrEmpty(sTransNo))
            {
                var dv =
                new DataView(dtGlData)
                {
                    RowFilter = "TRANS_NO = '" + sTransNo + "'"
                };

                if (dv.Count > 0)
                {
                    for (int iRowCount = 0; iRowCount < dv.Count; iRowCount++)
                    {
                        GlHandler(ref dtAllGl, dtTemplate, dv[iRowCount], "DR");
                    }
                }
            }

            if (!string.IsNullOrEmpty(sCompanyCode))
            {
                // The summary row uses the raw table's schema so GlHandler can read the same
                // column names. Columns not set here stay DBNull, so their string values trim to
                // empty.
                DataTable dt = dtGlData.Clone();

                var dvTotal =
               new DataView(dtGlData)
               {
                   RowFilter = "COMPANY_CODE = '" + sCompanyCode + "'"
               };

                if (dvTotal.Count > 0)
                {
                    DataRow drSummary = dt.NewRow();
                    drSummary["COMPANY_CODE"] = sCompanyCode;
                    // Totals across the company's rows. For example, employer amounts 100 and 50
                    // with GST 7 and 3.5 give 150 and 10.5.
                    drSummary["EMPLOYER_AMOUNT"] = dvTotal.Cast<DataRowView>().Sum(drv => drv["EMPLOYER_AMOUNT"].ToDouble());
                    drSummary["GST_AMOUNT"] = dvTotal.Cast<DataRowView>().Sum(drv => drv["GST_AMOUNT"].ToDouble());
                    dt.Rows.Add(drSummary);

                    GlHandler(ref dtAllGl, dtTemplate, dt.DefaultView[0], "CR");
                }
            }
        }

        /// <summary>
        /// Builds one output row. Each template column reads "start,length,constant" from the
        /// template's first row; ignored columns and names not listed in the switch stay DBNull.
        /// </summary>
        private void GlHandler(ref DataTable dtAllGl, DataTable dtTemplate, DataRowView drv, string sPostingKey)
        {
            DataRow dr = dtAllGl.NewRow();

            foreach (DataColumn dc in dtTemplate.Columns)
            {
                string[] str = dtTemplate.Rows[0][dc.ColumnName].ToString().Split(',');

                int iStartIndex = str[0].ToInt32();
                int iLength = str[1].ToInt32();

                string sResponse;
                string sMedCode = drv["MEDICAL_CODE"].ToString().Trim();
                string sSubCode = drv["SUBCODE"].ToString().Trim();
                string sComCode = drv["COMPANY_CODE"].ToString().Trim();
                string sDeptCode = drv["DEPARTMENT_CODE"].ToString().Trim();
                string sAccCode = GetAccountCode(sMedCode, sSubCode);
                string sEmpName = drv["EMP_NAME"].ToString().Trim();
                string sNote = drv["NOTE"].ToString().Trim();
                double dGstAmt = drv["GST_AMOUNT"].ToDouble();
                double dEmployerAmt = drv["EMPLOYER_AMOUNT"].ToDouble();

                // A "CR" row always uses account "405163", which then also drives its PROFITCENTER
                // range lookup.
                if (sPostingKey == "CR") { sAccCode = "405163"; } // hard code for CR transaction

                string sComMap = GetMap(sComCode, CompanyTableName);

                string sColName = dc.ColumnName.ToUpper().Trim();

                switch (sColName)
                {
                    // ignore
                    case "SPGLIND":
                    case "IONUMBER":
                    case "WBSELEMENT":
                    case "TRANSACTIONTYPE":
                    case "VALUEDATE":
                    case "BASELINEITEM":
                    case "ASSIGNMENT":
                        break;

                    // start to populate
                    case "DOCUMENTCOUNT":
                    case "DOCTYPE":
                    case "DOCUMENTCURRENCY":
                        // The constant, the third part of the template setting, is written as is,
                        // cut to the template length.
                        dr[dc.ColumnName] = ValidateDataLength(str[2].Trim(), iStartIndex, iLength);
                        break;

                    case "COMPCODE":
                        dr[dc.ColumnName] = ValidateDataLength(sComMap, iStartIndex, iLength);
                        break;

                    case "DOCUMENTDATE":
                        switch (sPostingKey)
                        {
                            case "DR":
                                // For a "DR" row the date comes from MEDICAL_DATE. For a "CR" row
                                // it is the last day of the current month, since DaysInMonth
                                // returns the month's final day number (28 to 31).
                                dr[dc.ColumnName] = ValidateDataLength(drv["MEDICAL_DATE"].ToString().Trim().ToDateTime().ToString("dd.MM.yyyy"), iStartIndex, iLength);
                                break;
                            case "CR":
                                var dtCR = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
                                dr[dc.ColumnName] = ValidateDataLength(dtCR.ToString("dd.MM.yyyy"), iStartIndex, iLength);
                                break;
                        }
                        break;

                    case "POSTINGDATE":
                        // Both posting keys use the last day of the current month as the posting
                        // date.
                        var dtDr = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
                        dr[dc.ColumnName] = ValidateDataLength(dtDr.ToString("dd.MM.yyyy"), iStartIndex, iLength);
                        break;

                    case "REFERENCEDOCUMENT":
                    case "HEADERTEXT":
                        // Company code, then the template constant, then the session period. For
                        // example, "A1" and "GL" give "A1GL" followed by the period, cut to
                        // length.
                        sResponse = sComCode + str[2].Trim() + LoginSession.Period;
                        dr[dc.ColumnName] = ValidateDataLength(sResponse, iStartIndex, iLength);
                        break;

                    case "POSTINGKEY":
                        // The value comes from the "RecordTypeSetting" table and is not cut to the
                        // template length.
                        dr[dc.ColumnName] = GetDocumentValue(sPostingKey);
                        break;

                    case "ACCOUNTCODE":
                        dr[dc.ColumnName] = ValidateDataLength(sAccCode, iStartIndex, iLength);
                        break;

                    case "AMTINDOCCURR":
                        switch (sPostingKey)
                        {
                            case "DR":
                                // "DR" amounts are net of GST, and the matching tax goes to
                                // TAXAMOUNT. For example, 107 employer and 7 GST give 100. "CR"
                                // takes the company's gross employer total, so per company the DR
                                // amounts plus DR taxes equal the CR amount before rounding.
                                dr[dc.ColumnName] = Math.Round((dEmployerAmt - dGstAmt), 2);
                                break;
                            case "CR":
                                dr[dc.ColumnName] = Math.Round(dEmployerAmt, 2);
                                break;
                        }
                        break;

                    case "TAXCODE":
                        if (sPostingKey == "DR")
                        {
                            // Only "DR" rows get a tax code, taken from STRING8; "CR" rows leave
                            // it DBNull.
                            dr[dc.ColumnName] = ValidateDataLength(drv["STRING8"].ToString().Trim(), iStartIndex, iLength);
                        }
                        break;

                    case "TAXAMOUNT":
                        switch (sPostingKey)
                        {
                            case "DR":
                                dr[dc.ColumnName] = drv["GST_AMOUNT"].ToDouble();
                                break;
                            case "CR":
                                dr[dc.ColumnName] = 0;
                                break;
                        }
                        break;

                    case "COSTCENTER":
                        if (sPostingKey == "DR")
                        {
                            // Only for "DR" rows. The result is company MAPCODE + "CC" range code
                            // + department MAPCODE, for example "10" + "200" + "3" gives "102003";
                            // it stays empty if no "CC" range matches the account.
                            sResponse = GetMapCode(sAccCode, sComCode, "CC");
                            if (!string.IsNullOrEmpty(sResponse))
                            {
                                sResponse = sComMap + sResponse + GetMap(sDeptCode, DepartmentTableName);
                            }
                            dr[dc.ColumnName] = ValidateDataLength(sResponse, iStartIndex, iLength);
                        }
                        break;

                    case "PROFITCENTER":
                        // Set for both posting keys from the "PC" range that holds the account
                        // code.
                        sResponse = GetMapCode(sAccCode, sComCode, "PC");
                        dr[dc.ColumnName] = ValidateDataLength(sResponse, iStartIndex, iLength);
                        break;

                    case "LINEITEMTEXT":
                        switch (sPostingKey)
                        {
                            case "DR":
                                // Name, sub code and note are cut to 10, 15 and 23 characters and
                                // joined by dashes, at most 50 characters, then cut again to the
                                // template length.
                                sResponse = ValidateDataLength(sEmpName, 1, 10) + "-" + ValidateDataLength(sSubCode, 1, 15) + "-" + ValidateDataLength(sNote, 1, 23);
                                dr[dc.ColumnName] = ValidateDataLength(sResponse, iStartIndex, iLength);
                                break;
                            case "CR":
                                sResponse = sComCode + str[2].Trim() + LoginSession.Period;
                                dr[dc.ColumnName] = ValidateDataLength(sResponse, iStartIndex, iLength);
                                break;
                        }
                        break;

                    case "TRADINGPARTNER":
                        if (sPostingKey == "DR")
                        {
                            // Only "DR" rows get a trading partner, taken from STRING7.
                            dr[dc.ColumnName] = ValidateDataLength(drv["STRING7"].ToString().Trim(), iStartIndex, iLength);
                        }
                        break;
                }



            }

            dtAllGl.Rows.Add(dr);
        }


        /// <summary>
        /// Keeps the first iLength characters. The start index only gates the cut and is not used
        /// as an offset. For example, "ABCDEFG" with start 1 and length 3 gives "ABC"; a start of
        /// 0, a length of 0 or 999, or shorter data returns the input unchanged.
        /// </summary>
        protected string ValidateDataLength(string sData, int iStartIndex, int iLength)
        {
            // 1.  if iLength = 0 then get actual string | iLength = 0, do nothing
            // 2. if iLength < sData length then substring
            if (iStartIndex > 0 && iLength > 0 && iLength != 999 && sData.Length > iLength)
            {
                return sData.Substring(0, iLength);

            }
            return sData;
        }


        public string GetDocumentType(string sValue)
        {
            return GeneralLedgerHelper.GetDocumentType(_dsTemplate.Tables["RecordTypeSetting"], sValue);
        }

        /// <summary>
        /// Both lookups go through GeneralLedgerHelper against the template's "RecordTypeSetting"
        /// table.
        /// </summary>
        public string GetDocumentValue(string sType)
        {
            return GeneralLedgerHelper.GetDocumentValue(_dsTemplate.Tables["RecordTypeSetting"], sType);
        }

        /// <summary>
        /// Resolves the company CODE to its MAPCLAIM, then scans that MAPCLAIM's mapping rows for
        /// the given METHOD ("CC" or "PC" here) and returns the CODE of the first row whose N1CLAIM
        /// to N2CLAIM range, bounds included, holds the account as an integer. For example, account
        /// 500100 matches the range 500000 to 599999. Returns empty when no company row or no range
        /// matches.
        /// </summary>
        public string GetMapCode(string sAccoutCode, string sCompany, string sField)
        {
            DataView dvCompanyCode =
                new DataView(_ds.Tables[ComCodeTableName])
                {
                    RowFilter = "CODE='" + sCompany + "'"
                };

            if (dvCompanyCode.Count > 0)
            {
                string sCompanyMap = dvCompanyCode[0]["MAPCLAIM"].ToString().Trim();

                DataView dMapCode =
                    new DataView(_ds.Tables[MapCodeTableName])
                    {
                        RowFilter = "MAPCLAIM='" + sCompanyMap + "' and METHOD='" + sField + "'"
                    };

                if (dMapCode.Count > 0)
                {
                    for (int iCount = 0; iCount < dMapCode.Count; iCount++)
                    {
                        long iClaim2 = dMapCode[iCount]["N2CLAIM"].ToInt64();
                        long iClaim1 = dMapCode[iCount]["N1CLAIM"].ToInt64();

                        if (sAccoutCode.ToInt64() >= iClaim1 && sAccoutCode.ToInt64() <= iClaim2)
                        {
                            return dMapCode[iCount]["CODE"].ToString().Trim();
                        }
                    }


                }


            }

            return string.Empty;
        }

        /// <summary>
        /// Filters account codes by MEDICAL_CODE and also by SUBCODE when one is given, so an empty
        /// sub code matches any sub code; the first matching row wins, and an empty claim code or
        /// no match returns empty.
        /// </summary>
        public string GetAccountCode(string sClaimCode, string sSubCode)
        {

            if (!string.IsNullOrEmpty(sClaimCode))
            {
                string filter = "MEDICAL_CODE = '" + sClaimCode + "'";

                if (!string.IsNullOrEmpty(sSubCode))
                {
                    filter = filter + " AND SUBCODE = '" + sSubCode + "'";
                }

                DataView dvAccountCode =
                    new DataView(_ds.Tables[AccCodeTableName])
                    {
                        RowFilter = filter
                    };

                if (dvAccountCode.Count > 0)
                {
                    return dvAccountCode[0].Row["ACCOUNT_CODE"].ToString().Trim();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps a CODE to its MAPCODE in the named lookup table (company or department), using the
        /// first matching row; returns empty when none matches.
        /// </summary>
        public string GetMap(string sCode, string sTableName)
        {
            DataView dv =
                new DataView(_ds.Tables[sTableName])
                {
                    RowFilter = "CODE='" + sCode + "'"
                };

            if (dv.Count > 0)
            {
                return dv[0]["MAPCODE"].ToString().Trim();
            }
            return string.Empty;
        }
    }
}
