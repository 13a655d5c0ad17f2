/*
 * Builds a fixed-width ledger text file from claim data and sends it to the browser as a download.
 * LoadData fills a private DataSet with account-code, cost-centre, vendor, employee and ledger
 * tables, and loads a report template whose cells give each field's start, length and default
 * text. GenerateTextFileFormat calls LoadData, then writes a leader record, a header record and,
 * for each batch, a document header, a subledger line and one ledger line per claim row. Each line
 * goes through PopulateData and a per-record handler that overrides template text with looked-up
 * or computed values. Record-count markers are replaced once the whole text is built.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Globalization;
using System.IO;
using System.Linq;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Render;

using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;

namespace Lorrerex.eSolution.eClaim
{
    /// <summary>
    /// This class specifically for SCHAS PAC General Ledger
    /// </summary>
    [GlAttr("CYRARIA")]
    public class CyrariaGeneralLedger : GlBasePage
    {
        /// <summary>
        /// Template tables keyed by record name, set by LoadData; PopulateData and the
        /// RecordTypeSetting readers depend on LoadData having run first.
        /// </summary>
        private DataSet _dsTemplate = null;
        /// <summary>
        /// Working copies of the loaded tables; the lookup helpers filter them by table name, so
        /// those names must match the ones assigned in LoadData.
        /// </summary>
        private DataSet _ds = null;
        private static IFormatProvider FormatProvider
        {
            get
            {
                // A new de-DE culture is built on every read; amounts are formatted with it, so
                // separators follow that culture rather than the server's.
                return new CultureInfo("de-DE");
            }
        }

        /// <summary>
        /// Runs every query on the shared connection and copies each result into _ds, returning _ds
        /// or null. The copies keep the tables independent of dbConn.dbDataSet.
        /// </summary>
        protected override DataSet LoadData(ref DbConnect dbConn)
        {
            _ds = new DataSet();

            TemplateHelper tHelper = new TemplateHelper();
            // The template is loaded before any data check, so _dsTemplate is set even when this
            // method later returns null.
            _dsTemplate = tHelper.GetReportTemplate("CYRARIA_GL");

            //Retrieve GL Account Code table
            GLAcctCodeAdapter glAccAdapter = new GLAcctCodeAdapter();
            GLAcctCodeAdapter.Parameter glAccParam = new GLAcctCodeAdapter.Parameter();
            DataTable dtAcc = glAccAdapter.GetGlAccCode(ref dbConn, glAccParam);
            dtAcc.TableName = "dtAccountCode";
            // Each load failure shows a message, closes the connection and returns null.
            // GenerateTextFileFormat then writes nothing, and ExportGl returns without sending a file.
            if (dtAcc.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Account code table not found.");
                CloseDb();
                return null;
            }
            // Copied in under the name dtAccountCode, which GetAccountCode and GetOrderNumber
            // filter on.
            _ds.Tables.Add(dtAcc.Copy());

            //Retrieve GL CST Cost Centre table
            GLCSTCodeSetupAdapter glCstAdapter = new GLCSTCodeSetupAdapter();
            GLCSTCodeSetupAdapter.Parameter glCstParam = new GLCSTCodeSetupAdapter.Parameter();
            DataTable dtCst = glCstAdapter.GetGlcst(ref dbConn, glCstParam, EClaimSession.IgnorePrefixCode);
            dtCst.TableName = "dtCostCentre";
            if (dtCst.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Cost Centre code table not found.");
                CloseDb();
                return null;
            }
            // Stored as dtCostCentre for GetCostCentreCodeMapping.
            _ds.Tables.Add(dtCst.Copy());

            //Retrieve GL Employee Vendor table
            ClmGlEmpVendorAdapter glVendorAdapter = new ClmGlEmpVendorAdapter();
            ClmGlEmpVendorAdapter.Parameter glVendorParam = new ClmGlEmpVendorAdapter.Parameter();
            if (!glVendorAdapter.Open(ref dbConn, "dtGlVendor", glVendorParam))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }
            DataTable dtGlVendor = dbConn.dbDataSet.Tables["dtGlVendor"];
            // Stored as dtGlVendor for GetVendorCode; an empty vendor table is not treated as an
            // error.
            _ds.Tables.Add(dtGlVendor.Copy());

            //Retrieve employee data
            ClmEmployeeAdapter empAdapter = new ClmEmployeeAdapter();
            // Empty arguments are passed to GetEmployeeData, and no row-count check follows, so an
            // empty employee table still lets the load continue.
            DataTable dtEmp = empAdapter.GetEmployeeData(ref dbConn, "", "");
            dtEmp.TableName = "dtEmployee";
            _ds.Tables.Add(dtEmp.Copy());

            //Retrieve GL data for the approved date range or the period and cycle
            ClmStdGlAdapter glAdapter = new ClmStdGlAdapter();
            // The approved-date range is always set on the query, even when both ends are
            // DateTime.MinValue.
            ClmStdGlAdapter.Parameter glParam = new ClmStdGlAdapter.Parameter()
            {
                Query = { ApprovedDateFrom = StartDate, ApprovedDateTo = EndDate }
            };
            // Only when neither date is set are Period and Cycle added as the selection instead.
            if (StartDate == DateTime.MinValue && EndDate == DateTime.MinValue)
            {
                glParam.Query.PeriodToTransfer = Period;
                glParam.Query.Cycle = Cycle;
            }

            if (!glAdapter.RetrieveGlData(ref dbConn, "dtFinalData", glParam))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }
            DataTable dt = dbConn.dbDataSet.Tables["dtFinalData"];
            // Treated the same as a failed query: nothing is exported when the ledger query
            // returns no rows.
            if (dt == null || dt.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "No record found.");
                CloseDb();
                return null;
            }
            _ds.Tables.Add(dt.Copy());

            return _ds;
        }
        
        /// <summary>
        /// Returns no workbook; this ledger produces its output as text through ExportGl.
        /// </summary>
        protected override ExcelFile CreateGl(ref DbConnect dbConn)
        {
            return null;
        }

        /// <summary>
        /// Returns false when no text was built, for example after LoadData returned null;
        /// otherwise writes the file into the current HTTP response and returns true.
        /// </summary>
        public override bool ExportGl(ref DbConnect dbConn)
        {
            // The name carries today's server date as day, abbreviated month and year, in the
            // current culture.
            string sFileName = "GLReport_" + System.DateTime.Now.ToString("ddMMMyyyy");

            StringBuilder sb = new StringBuilder();
            GenerateTextFileFormat(ref dbConn, ref sb);
            if (sb.Length == 0)
            {
                return false;
            }

            //-- Output file to Sub-Ledger format       
            MemoryStream ms = new MemoryStream(Encoding.Default.GetBytes(sb.ToString()));
            HttpContext.Current.Response.Clear();
            // A fileDownloadToken cookie holding TokenValue is sent along with the file.
            HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + ".txt");
            HttpContext.Current.Response.AddHeader("Content-Length", ms.Length.ToString(CultureInfo.InvariantCulture));
            HttpContext.Current.Response.ContentType = "application/octet-stream";
            HttpContext.Current.Response.BinaryWrite(ms.ToArray());
            // Response.End stops the request here, so anything after it in this method may not
            // run.
            HttpContext.Current.Response.End();
            ms.Close();

            return true;
        }

        /// <summary>
        /// Fills sb with the whole file; sb stays empty when LoadData returns null or there are no
        /// ledger rows.
        /// </summary>
        public void GenerateTextFileFormat(ref DbConnect dbConn, ref StringBuilder sb)
        {
            DataSet ds = LoadData(ref dbConn);
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dtData = ds.Tables["dtFinalData"];
                if (dtData != null && dtData.Rows.Count > 0)
                {
                    // Leader and header records are built from the template only; the row index 0
                    // is passed but their handlers do not read the data table.
                    PopulateData(ref sb, "LeaderRecord", "Leader Record", dtData, 0);
                    sb.Append(Environment.NewLine);
                    PopulateData(ref sb, "HeaderRecord", "Header Record", dtData, 0);

                    DataView dv = new DataView(dtData);
                    // Sorting by BATCH then EMPCODE makes the distinct batch list below come out
                    // in batch order.
                    dv.Sort = "BATCH,EMPCODE";  //For generate text file purpose
                    // One row per distinct BATCH value, e.g. rows with batches B2, B1, B2 give B1
                    // then B2.
                    DataTable dtunique = dv.ToTable(true, "BATCH");

                    if (dtunique.Rows.Count > 0)
                    {
                        for (int i = 0; i < dtunique.Rows.Count; i++)
                        {
                            DataView dvNew = new DataView(dtData);
                            // The unsorted filter keeps each batch's rows in their original table
                            // order for the ledger lines.
                            dvNew.RowFilter = "BATCH = '" + dtunique.Rows[i]["BATCH"].ToString().Trim() + "'";
                            if (dv.Count > 0)
                            {
                                DataTable dtNew = dvNew.ToTable();
                                sb.Append(Environment.NewLine);
                                // Document header and subledger line read row 0 of dtNew, or sum
                                // over all its rows, so each batch yields exactly one of each.
                                PopulateData(ref sb, "DocumentHeader", "Document Header", dtNew, 0);
                                sb.Append(Environment.NewLine);
                                PopulateData(ref sb, "SubledgerLine", "Subledger Line", dtNew, 0);

                                // One General Ledger line per claim row in the batch, each using
                                // its own row index.
                                for (int ix = 0; ix < dtNew.Rows.Count; ix++)
                                {
                                    sb.Append(Environment.NewLine);
                                    PopulateData(ref sb, "GeneralLedger", "General Ledger", dtNew, ix);
                                }
                            }
                        }
                    }

                    //total record count including the leader record
                    int iTrueRecords = sb.ToString().Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Length;
                    // The count is prefixed with GenerateNullOrZeroText output for seven minus its
                    // digit count, so it fills the seven-character marker written by
                    // LeaderRecordHandler.
                    string sTrueRecords = GenerateNullOrZeroText((7 - iTrueRecords.ToString(CultureInfo.InvariantCulture).Length), '0') + iTrueRecords.ToString(CultureInfo.InvariantCulture);
                    sb.Replace("#######", sTrueRecords);

                    //real record count 
                    iTrueRecords = iTrueRecords - 1;
                    sTrueRecords = GenerateNullOrZeroText((7 - iTrueRecords.ToString(CultureInfo.InvariantCulture).Length), '0') + iTrueRecords.ToString(CultureInfo.InvariantCulture);
                    sb.Replace("*******", sTrueRecords);
                }
            }
        }

        /// <summary>
        /// Appends one field in column order; iStartIndex is only checked to be positive and does
        /// not move the write position. Text shorter than iLength is followed by filler for the
        /// shortfall, longer text is cut to iLength, and an empty string gets filler for the whole
        /// length.
        /// </summary>
        protected void GenerateText(ref StringBuilder sb, string sData, int iStartIndex, int iLength)
        {
            if (iStartIndex > 0 && iLength > 0)
            {
                //-- To ensure the text align with the XSD order where the order column number are fixed in the same text line
                if (!string.IsNullOrEmpty(sData))
                {
                    if (sData.Length < iLength)
                    {
                        sb.Append(sData + GenerateNullOrZeroText(iLength - sData.Length));
                    }
                    else
                    {
                        sb.Append(sData.Substring(0, iLength));
                    }
                }
                else
                {
                    // A null value appends nothing at all, so the line would be shorter than the
                    // template expects.
                    if (sData != null)
                    {
                        sb.Append(sData + GenerateNullOrZeroText(iLength - sData.Length));
                    }
                }
            }
        }

        /// <summary>
        /// Walks every cell of the named template table; each cell holds comma-separated start,
        /// length and default text, such as "1,4,ABCD". The matching handler may replace the text,
        /// and GenerateText then appends it. A missing or empty template table writes nothing and
        /// only records an error message.
        /// </summary>
        protected void PopulateData(ref StringBuilder sb, string sTableName, string sDesc, DataTable dtData, int iDataIndex)
        {
            //-- To ensure the text align with the XSD order where the order column number are fixed in the same text line
            DataTable dtTs = _dsTemplate.Tables[sTableName];
            if (dtTs != null && dtTs.Rows.Count > 0)
            {
                for (int i = 0; i < dtTs.Rows.Count; i++)
                {
                    for (int j = 0; j < dtTs.Columns.Count; j++)
                    {
                        string sCol = dtTs.Columns[j].ColumnName;
                        string[] sValue = dtTs.Rows[i][sCol].ToString().Split(',');  //[0] = Start Index, [1] = Length, [2] = Data     

                        int iStart = sValue[0].ToInt32();
                        int iLength = sValue[1].ToInt32();
                        // Handlers run in template column order, so the output field order is the
                        // template's column order.
                        switch (sTableName.ToUpper())
                        {
                            case "LEADERRECORD":
                                LeaderRecordHandler(ref sValue, sCol);
                                break;
                            case "HEADERRECORD":
                                HeaderRecordHandler(ref sValue, sCol);
                                break;
                            case "DOCUMENTHEADER":
                                DocumentHeaderHandler(ref sValue, iLength, sCol, dtData);
                                break;
                            case "SUBLEDGERLINE":
                                SubledgerLineHandler(ref sValue, iLength, sCol, dtData);
                                break;
                            case "GENERALLEDGER":
                                SaHandler(ref sValue, iLength, iDataIndex, sCol, dtData);
                                break;
                        }

                        GenerateText(ref sb, sValue[2], iStart, iLength);
                    }
                }
            }
            else
            {
                eClaimContext.Current["ErrorMsg"] = sDesc + " Not Found.";
            }
        }

        /// <summary>
        /// Puts the creation timestamp in its field, and the seven-character placeholder that
        /// GenerateTextFileFormat later swaps for the total line count.
        /// </summary>
        private void LeaderRecordHandler(ref string[] sValue, string sColName)
        {
            if (sColName.ToUpper() == "LR_CREATIONDATE")
            {
                sValue[2] = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            }
            else if (sColName.ToUpper() == "LR_NUMBEROFRECORDS")
            {
                sValue[2] = "#######";
            }
        }

        /// <summary>
        /// Writes a distinct placeholder so the header can receive the count without the leader
        /// record.
        /// </summary>
        private void HeaderRecordHandler(ref string[] sValue, string sColName)
        {
            if (sColName.ToUpper() == "HR_NUMBEROFRECORDS")
            {
                sValue[2] = "*******";
            }
        }

        /// <summary>
        /// Fills document header fields from the first row of the batch; columns it does not name
        /// keep their template text.
        /// </summary>
        private void DocumentHeaderHandler(ref string[] sValue, int iLength, string sColName, DataTable dtData)
        {
            if (dtData != null && dtData.Rows.Count > 0)
            {
                if (sColName.ToUpper() == "DH_DOCUMENTNUMBER")
                {
                    string sDocNo = dtData.Rows[0]["BATCH"].ToString().Trim();
                    // The batch number is left-padded to the field length, e.g. batch 123 in an
                    // 8-wide field becomes 00000123 if the filler is zeros.
                    string sPad = GenerateNullOrZeroText(iLength - sDocNo.Length, '0');
                    sValue[2] = sPad + sDocNo;
                }
                else if (sColName.ToUpper() == "DH_REFERENCEDOCUMENT")
                {
                    sValue[2] = dtData.Rows[0]["TRANS_NO"].ToString().Trim();
                }
                else if (sColName.ToUpper() == "DH_DOCUMENTDATE")
                {
                    sValue[2] = dtData.Rows[0]["APPLY_DATE"].ToDateTime().ToString("ddMMyyyy");
                }
                else if (sColName.ToUpper() == "DH_PERIOD")
                {
                    // Takes characters five and six of the session period, e.g. "ABCD12" gives
                    // "12"; a shorter period string would throw.
                    sValue[2] = LoginSession.Period.Substring(4, 2);
                }
                else if (sColName.ToUpper() == "DH_HEADERTEXT")
                {
                    sValue[2] = dtData.Rows[0]["EMP_NAME"].ToString().Trim().ToUpper();
                }
                else if (sColName.ToUpper() == "DH_POSTINGDATE")
                {
                    // The posting date is the server's current date, not a value from the data.
                    sValue[2] = System.DateTime.Now.ToString("ddMMyyyy");
                }
            }
        }


        /// <summary>
        /// Fills the single subledger line for a batch: vendor code of the first row's employee,
        /// the summed employer amount, and joined notes.
        /// </summary>
        private void SubledgerLineHandler(ref string[] sValue, int iLength, string sColName, DataTable dtData)
        {
            if (dtData != null && dtData.Rows.Count > 0)
            {
                if (sColName.ToUpper() == "SL_ACCOUNT")
                {
                    sValue[2] = GetVendorCode(dtData.Rows[0]["EMPCODE"].ToString().Trim());
                }
                else if (sColName.ToUpper() == "SL_GROSSAMOUNTLC")
                {
                    // Gross amount is the sum of EMPLOYER_AMOUNT over every row in the batch, e.g.
                    // 50 and 70 give 120, before formatting and padding.
                    double dGrossAmt = dtData.Rows.Cast<DataRow>().Sum(drData => drData["EMPLOYER_AMOUNT"].ToDouble());
                    string sAmt = DataFormat.GetDoubleFormat(dGrossAmt.ToString(CultureInfo.InvariantCulture), "", 0, FormatProvider);
                    string sPad = GenerateNullOrZeroText(iLength - sAmt.Length, '0');
                    sAmt = sPad + sAmt;
                    sValue[2] = sAmt;
                }
                else if (sColName.ToUpper() == "SL_GROSSAMOUNTFC")
                {
                }
                else if (sColName.ToUpper() == "SL_TEXT")
                {
                    // Each note is trimmed and followed by a comma, e.g. notes "A1" and "B2" give
                    // "A1,B2,".
                    string sConcatenateCaseNumber = dtData.Rows.Cast<DataRow>().Aggregate(string.Empty, (current, dr) => current + (dr["NOTE"].ToString().Trim() + ","));
                    // Up to 50 characters only the trailing comma is dropped ("A1,B2"); longer
                    // text is cut to its first 50 characters, which can leave a comma at the end.
                    if (sConcatenateCaseNumber.Length > 0 && sConcatenateCaseNumber.Length <= 50)
                    {
                        sConcatenateCaseNumber = sConcatenateCaseNumber.Substring(0, sConcatenateCaseNumber.Length - 1);
                    }
                    else
                    {
                        sConcatenateCaseNumber = sConcatenateCaseNumber.Substring(0, 50);
                    }
                    sValue[2] = sConcatenateCaseNumber;
                }
            }
        }

        /// <summary>
        /// Fills one ledger line from the row at index, using the claim code and subcode to find
        /// the account.
        /// </summary>
        private void SaHandler(ref string[] sValue, int iLength, int index, string sColName, DataTable dtData)
        {
            if (dtData != null && dtData.Rows.Count > 0)
            {
                string sClaimCode = dtData.Rows[index]["MEDICAL_CODE"].ToString().Trim();
                string sSubCode = dtData.Rows[index]["SUBCODE"].ToString().Trim();
                if (sColName.ToUpper() == "SA_ACCOUNTNUMBER")
                {
                    string sAccountCode = GetAccountCode(sClaimCode, sSubCode);
                    // An unmatched claim code yields an empty account code, which is then padded
                    // to the full field width.
                    string sPad = GenerateNullOrZeroText(iLength - sAccountCode.Length, '0');
                    sAccountCode = sPad + sAccountCode;
                    sValue[2] = sAccountCode;

                }
                else if (sColName.ToUpper() == "SA_NETAMOUNTLC")
                {
                    // Net amount is employer amount less GST, e.g. 107 minus 7 gives 100,
                    // formatted with the de-DE provider and left-padded.
                    double dNetAmt = dtData.Rows[index]["EMPLOYER_AMOUNT"].ToDouble() - dtData.Rows[index]["GST_AMOUNT"].ToDouble();
                    string sAmt = DataFormat.GetDoubleFormat(dNetAmt.ToString(CultureInfo.InvariantCulture), "", 0, FormatProvider);
                    string sPad = GenerateNullOrZeroText(iLength - sAmt.Length, '0');
                    sAmt = sPad + sAmt;
                    sValue[2] = sAmt;
                }
                else if (sColName.ToUpper() == "SA_NETAMOUNTFC")
                {
                }
                else if (sColName.ToUpper() == "SA_COSTCENTRE")
                {
                    string sEmpCstCode = dtData.Rows[index]["COST_CENTRE"].ToString().Trim();
                    // When the row has no cost centre, the employee's COST_CENTRE_CODE is used
                    // instead, matched on EMP_NO against EMPCODE.
                    if (string.IsNullOrEmpty(sEmpCstCode))
                    {
                        DataView dvEmp = new DataView(_ds.Tables["dtEmployee"]);
                        dvEmp.RowFilter = "EMP_NO='" + dtData.Rows[index]["EMPCODE"].ToString().Trim() + "'";
                        if (dvEmp.Count > 0)
                        {
                            sEmpCstCode = dvEmp[0]["COST_CENTRE_CODE"].ToString().Trim();
                        }
                    }
                    // The full mapped code is requested, then left-padded with spaces to the field
                    // width.
                    string sCstCode = GetCostCentreCodeMapping(sEmpCstCode, true);
                    string sPad = GenerateNullOrZeroText(iLength - sCstCode.Length, ' ');
                    sValue[2] = sPad + sCstCode;
                }
                else if (sColName.ToUpper() == "SA_TEXT")
                {
                    sValue[2] = dtData.Rows[index]["NOTE"].ToString().Trim();
                }
                else if (sColName.ToUpper() == "SA_ORDERNUMBER")
                {
                    // The order number field is taken directly from the row's AC_CODE, not from
                    // GetOrderNumber.
                    sValue[2] = dtData.Rows[index]["AC_CODE"].ToString().Trim();
                }
            }
        }

        public string GetDocumentType(string sValue)
        {
            // Reads the RecordTypeSetting template table, so it needs LoadData to have set
            // _dsTemplate.
            return GeneralLedgerHelper.GetDocumentType(_dsTemplate.Tables["RecordTypeSetting"], sValue);
        }

        /// <summary>
        /// Returns GSTRATE from the first RecordTypeSetting row, or an empty string when that table
        /// has no rows.
        /// </summary>
        public string GetGstRate()
        {
            DataView dv = new DataView(_dsTemplate.Tables["RecordTypeSetting"]);
            if (dv.Count > 0)
            {
                return dv[0].Row["GSTRATE"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps an employee cost-centre code through dtCostCentre's MAPCODE; empty input, no match,
        /// or a trimmed MAPCODE of one character or less all give an empty string.
        /// </summary>
        public string GetCostCentreCodeMapping(string sEmpCstCode, bool bTakeFullMapCode = false)
        {
            if (!string.IsNullOrEmpty(sEmpCstCode))
            {
                string sFilter = string.Empty;
                if (!string.IsNullOrEmpty(sEmpCstCode))
                {
                    sFilter += " CODE = '" + sEmpCstCode + "'";
                }
                DataView dv = new DataView(_ds.Tables["dtCostCentre"]);
                dv.RowFilter = sFilter;
                if (dv.Count > 0)
                {
                    if (dv[0].Row["MAPCODE"].ToString().Trim().Length > 1)
                    {
                        // The short form is "00" plus the first two characters of the untrimmed
                        // MAPCODE, e.g. "4510" gives "0045"; the full form is the trimmed MAPCODE.
                        if (!bTakeFullMapCode)
                        {
                            return "00" + dv[0].Row["MAPCODE"].ToString().Substring(0, 2);
                        }
                        return dv[0].Row["MAPCODE"].ToString().Trim();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Looks up ACCOUNT_CODE by claim code, narrowing by subcode only when one is given; with
        /// several matches the first row in view order wins.
        /// </summary>
        public string GetAccountCode(string sClaimCode, string sSubCode)
        {
            if (!string.IsNullOrEmpty(sClaimCode))
            {
                string sFilter = "MEDICAL_CODE = '" + sClaimCode + "'";
                if (!string.IsNullOrEmpty(sSubCode))
                {
                    sFilter += " AND SUBCODE = '" + sSubCode + "'";
                }
                DataView dv = new DataView(_ds.Tables["dtAccountCode"]);
                dv.RowFilter = sFilter;
                if (dv.Count > 0)
                {
                    return dv[0].Row["ACCOUNT_CODE"].ToString().Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same lookup as GetAccountCode but returns ORDER_NUMBER.
        /// </summary>
        public string GetOrderNumber(string sClaimCode, string sSubCode)
        {
            if (!string.IsNullOrEmpty(sClaimCode))
            {
                string sFilter = "MEDICAL_CODE = '" + sClaimCode + "'";
                if (!string.IsNullOrEmpty(sSubCode))
                {
                    sFilter += " AND SUBCODE = '" + sSubCode + "'";
                }
                DataView dv = new DataView(_ds.Tables["dtAccountCode"]);
                dv.RowFilter = sFilter;
                if (dv.Count > 0)
                {
                    return dv[0].Row["ORDER_NUMBER"].ToString().Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the vendor code of the first dtGlVendor row whose EMP_NO matches the trimmed
        /// employee number, or an empty string.
        /// </summary>
        public string GetVendorCode(string sEmpNo)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                DataView dv = new DataView(_ds.Tables["dtGlVendor"]);
                dv.RowFilter = "EMP_NO = '" + sEmpNo.Trim() + "'";
                if (dv.Count > 0)
                {
                    return dv[0].Row["VENDOR_CODE"].ToString().Trim();
                }
            }
            return string.Empty;
        }
    }
}
