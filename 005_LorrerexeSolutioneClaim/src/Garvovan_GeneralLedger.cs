/*
 * Builds a fixed-width general-ledger text file from approved claim data and sends it to the
 * browser as a download. ExportGl calls GenerateTextFileFormat, which calls LoadData to fill the
 * shared ds field with account-code, cost-centre, vendor and claim tables and the dsTemplate field
 * with the layout template. It then writes a transaction header, a header, and per BATCH value a
 * credit line, a debit line and one line per claim row. PopulateData turns each template cell into
 * one field and lets a per-section handler override the value. Record-count placeholders are
 * replaced only after the whole text exists, because the final line count is needed.
 */
using FlexCel.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using System.Linq;
using System.Globalization;
using System.IO;

namespace Lorrerex.eSolution.eClaim
{
    /// <summary>
    /// Page class for the ledger export keyed "GARVOVAN". Its lookup helpers read the ds and
    /// dsTemplate fields, so they return correct results only after LoadData has run in the same
    /// request.
    /// </summary>
    [GlAttr("GARVOVAN")]
    public class Garvovan_GeneralLedger : GlBasePage
    {
        #region Variable

        /// <summary>
        /// Layout template loaded in LoadData. Each table is one record section, and each cell
        /// holds "start,length,default" text that PopulateData splits on commas.
        /// </summary>
        private DataSet dsTemplate;
        /// <summary>
        /// Lookup and claim tables filled by LoadData: dtAccountCode, dtCostCentre, dtGlVendor and
        /// dtFinalData. The Get* lookup methods filter these by table name.
        /// </summary>
        private DataSet ds;
        
        #endregion
        /// <summary>
        /// German culture, used when amounts are formatted: the decimal separator is a comma and
        /// the group separator a period. A new CultureInfo is built on each read.
        /// </summary>
        private IFormatProvider iFormatProvider
        {
            get { return new System.Globalization.CultureInfo("de-DE"); }
        }
        
        #region Constructor

        public Garvovan_GeneralLedger()
        { }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Load all the necessary data
        /// </summary>
        /// <param name="dbConn">db connection</param>
        /// <returns></returns>
        protected override DataSet LoadData(ref DbConnect dbConn)
        {
            // The field is reset on every call, so lookups never see tables from an earlier load.
            // Each check below that fails shows a message, closes the connection and returns null,
            // which GenerateTextFileFormat takes as "write nothing".
            ds = new DataSet();
            TemplateHelper th = new TemplateHelper();
            // The template is loaded before any data check, so dsTemplate is set even when a later
            // step returns null.
            dsTemplate = th.GetReportTemplate("DbGarvovan_GL");

            #region Get AccountCode Table
            GLAcctCodeAdapter acctCode = new GLAcctCodeAdapter();
            GLAcctCodeAdapter.Parameter acctCodePara = new GLAcctCodeAdapter.Parameter();
            DataTable dtAccountCode = acctCode.GetGlAccCode(ref dbConn, acctCodePara);
            dtAccountCode.TableName = "dtAccountCode";
            if (dtAccountCode.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Account code table not found.");
                CloseDb();
                return null;
            }
            // Copies are added because a DataTable can belong to only one DataSet, and the source
            // tables stay in the adapter's or connection's set.
            ds.Tables.Add(dtAccountCode.Copy());
            #endregion

            #region Get Cost Centre Code
            GLCSTCodeSetupAdapter glCstSetup = new GLCSTCodeSetupAdapter();
            GLCSTCodeSetupAdapter.Parameter glCstPara = new GLCSTCodeSetupAdapter.Parameter();
            DataTable dtCstCode = glCstSetup.GetGlcst(ref dbConn, glCstPara, EClaimSession.IgnorePrefixCode);
            dtCstCode.TableName = "dtCostCentre";
            if (dtCstCode.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "Cost Centre code table not found.");
                CloseDb();
                return null;
            }
            ds.Tables.Add(dtCstCode.Copy());
            #endregion

            #region Get Vendor Code
            ClmGlEmpVendorAdapter adapter = new ClmGlEmpVendorAdapter();
            ClmGlEmpVendorAdapter.Parameter para = new ClmGlEmpVendorAdapter.Parameter();
            // Unlike the two lookups above, the vendor adapter reports failure by its return value
            // and leaves its table in dbConn.dbDataSet. An empty vendor table is accepted, and
            // GetVendorCode then returns empty strings.
            if (!adapter.Open(ref dbConn, "dtGlVendor", para))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }
            DataTable dtVendor = dbConn.dbDataSet.Tables["dtGlVendor"];
            ds.Tables.Add(dtVendor.Copy());
            #endregion

            #region Get Final Data
            ClmStdGlAdapter cls = new ClmStdGlAdapter();
            ClmStdGlAdapter.Parameter finalDataPara = new ClmStdGlAdapter.Parameter();
            finalDataPara.Query.ApprovedDateFrom = StartDate;
            finalDataPara.Query.ApprovedDateTo = EndDate;
            // The approved-date range is always set. Only when both dates are unset (MinValue) are
            // the transfer period and cycle added as filters too.
            if (StartDate == DateTime.MinValue && EndDate == DateTime.MinValue)
            {
                finalDataPara.Query.PeriodToTransfer = Period;
                finalDataPara.Query.Cycle = Cycle;
            }
            if (!cls.RetrieveGlData(ref dbConn, "dtFinalData", finalDataPara))
            {
                MsgBox.MsgPrompt(CurrentPage, dbConn.ErrMsg);
                CloseDb();
                return null;
            }
            DataTable dtFinalData = dbConn.dbDataSet.Tables["dtFinalData"];
            if (dtFinalData == null || dtFinalData.Rows.Count < 1)
            {
                MsgBox.MsgPrompt(CurrentPage, "No record found.");
                CloseDb();
                return null;
            }
            ds.Tables.Add(dtFinalData.Copy());
            #endregion
            return ds;
        }

        /// <summary>
        /// Create file excel sheets
        /// </summary>
        /// <param name="dbConn">db connection</param>
        /// <returns></returns>
        protected override ExcelFile CreateGl(ref DbConnect dbConn)
        {
            return null;
        }

        /// <summary>
        /// Create Text file
        /// </summary>
        public override bool ExportGl(ref DbConnect dbConn)
        {
            // The name is "GLReport_" plus the day, the abbreviated month name in the current
            // culture and a four-digit year, with ".txt" added in the header below.
            string sFileName = "GLReport_" + DateTime.Now.ToString("ddMMMyyyy");
            MemoryStream sstream = new MemoryStream();

            StringBuilder sb = new StringBuilder();
            GenerateTextFileFormat(ref dbConn, ref sb);
            // An empty builder means LoadData returned null, or no template rows produced any
            // text. Nothing is written to the response, so the caller sees false.
            if (sb.Length == 0)
            {
                return false;
            }

            // Encoding.Default is the system's ANSI code page on .NET Framework, so characters
            // outside it are replaced when the text is converted to bytes.
            sstream = new MemoryStream(Encoding.Default.GetBytes(sb.ToString()));
            HttpContext.Current.Response.Clear();

            //for showing downlaod progress
            HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));

            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + ".txt");
            HttpContext.Current.Response.AddHeader("Content-Length", sstream.Length.ToString());
            HttpContext.Current.Response.ContentType = "application/octet-stream";
            HttpContext.Current.Response.BinaryWrite(sstream.ToArray());
            // In classic ASP.NET, Response.End stops the request by aborting the thread, so the
            // lines after it normally do not run.
            HttpContext.Current.Response.End();
            sstream.Close();
            return true;
        }

        /// <summary>
        /// When LoadData returns null because a table is empty or a query failed, the builder is
        /// left untouched and no file is sent.
        /// </summary>
        public void GenerateTextFileFormat(ref DbConnect dbConn, ref StringBuilder sb)
        {
            // LoadData also assigns the ds field, so this local and the field refer to the same
            // DataSet when the lookups run.
            DataSet ds = new DataSet();
            ds = LoadData(ref dbConn);
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dtFinalData = ds.Tables["dtFinalData"];
                if (dtFinalData != null && dtFinalData.Rows.Count > 0)
                {
                    DataTable dtAccountCode = ds.Tables["dtAccountCode"];
                    DataTable dtCostCentre = ds.Tables["dtCostCentre"];

                    #region Generate Up to Header
                    // Both header sections are filled from row 0 of the full claim table. Their
                    // record-count fields get placeholders that are replaced at the end of this
                    // method.
                    PopulateData(ref sb, "TransactionHeader", "Transaction Header", dtFinalData, 0);
                    sb.Append(Environment.NewLine);
                    PopulateData(ref sb, "Header", "Header", dtFinalData, 0);
                    #endregion

                    DataView dv = new DataView(dtFinalData);
                    // ToTable(true, "BATCH") keeps one row per distinct BATCH value, so the sort
                    // makes the batches come out in ascending order.
                    dv.Sort = "BATCH,EMPCODE";
                    DataTable dt = dv.ToTable(true, new string[] { "BATCH" });
                    if (dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataView dvClaim = new DataView(dtFinalData);
                            // Rows of one batch keep the table's original order. Credit and debit
                            // lines read most fields from the first of these rows, and the debit
                            // total sums all of them.
                            dvClaim.RowFilter = "BATCH = '" + dt.Rows[i]["BATCH"].ToString().Trim() + "'";
                            if (dv.Count > 0)
                            {
                                DataTable dtBatch = dvClaim.ToTable();

                                #region Generate Credit
                                sb.Append(Environment.NewLine);
                                PopulateData(ref sb, "Credit", "Credit", dtBatch, 0);
                                #endregion

                                #region Generate Debit
                                sb.Append(Environment.NewLine);
                                PopulateData(ref sb, "Debit", "Debit", dtBatch, 0);
                                #endregion

                                #region Generate SA (external summary)
                                // One general-ledger line is written per claim row of the batch.
                                // The index k tells SaHandler which row to read.
                                for (int k = 0; k < dtBatch.Rows.Count; k++)
                                {
                                    sb.Append(Environment.NewLine);
                                    PopulateData(ref sb, "GeneralLedger", "General Ledger", dtBatch, k);
                                }
                                #endregion
                            }
                        }
                    }

                    #region Populate Record Total Count
                    // Splitting on both '\r' and '\n' with empty entries removed counts each
                    // non-empty line once. For example, a header, a header line and one batch with
                    // two claims give 6 lines.
                    int iTotalLine = sb.ToString().Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Length;
                    // The count is left-padded with zeros to seven digits to match the
                    // seven-character placeholder. For example, 6 becomes "0000006".
                    string sRecordTotalCnt = GenerateNullOrZeroText(7 - iTotalLine.ToString().Length, '0') + iTotalLine.ToString();
                    // The placeholders are replaced only where they survived whole, so the
                    // template's record-count fields must be at least seven characters wide;
                    // GenerateText cuts values to the field length.
                    sb.Replace("#######", sRecordTotalCnt);

                    // The header count is one less than the total, which excludes the
                    // transaction-header line. For example, 6 lines give "0000005".
                    iTotalLine = iTotalLine - 1;
                    sRecordTotalCnt = GenerateNullOrZeroText(7 - iTotalLine.ToString().Length, '0') + iTotalLine.ToString();
                    sb.Replace("*******", sRecordTotalCnt);
                    #endregion
                }
            }
        }

        /// <summary>
        /// Appends one field. The start index only gates output and is not used for positioning:
        /// fields are simply appended in template column order. A start or length of zero or less,
        /// or a null value, appends nothing.
        /// </summary>
        protected void GenerateText(ref StringBuilder sb, string sData, int iStartIndex, int iLength)
        {
            if (iStartIndex > 0 && iLength > 0)
            {
                if (!string.IsNullOrEmpty(sData))
                {
                    // A shorter value is padded by GenerateNullOrZeroText up to the field length.
                    // A longer or equal value is cut to its first iLength characters. For example,
                    // "ABC" in a field of length 8 gets 5 characters of padding.
                    if (sData.Length < iLength)
                    {
                        sb.Append(sData + GenerateNullOrZeroText(iLength - sData.Length));
                        return;
                    }
                    else
                    {
                        sb.Append(sData.Substring(0, iLength));
                    }
                }
                else if (sData != null)
                {
                    // An empty value still takes its full width as padding, so fields stay
                    // aligned.
                    sb.Append(sData + GenerateNullOrZeroText(iLength - sData.Length));
                }
            }
        }

        /// <summary>
        /// Writes one record section from the template table named sTableName, using dtData row
        /// iDataIndex where a handler needs a single row. A missing or empty template table appends
        /// nothing and sets ErrorMsg in the context instead.
        /// </summary>
        protected void PopulateData(ref StringBuilder sb, string sTableName, string sDesc, DataTable dtData, int iDataIndex)
        {
            DataTable dt = dsTemplate.Tables[sTableName];
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        string sColName = dt.Columns[j].ColumnName;
                        // Every cell must hold at least two commas, because index 2 is read after
                        // the handler runs. For example, "1,8,ABC" gives start 1, length 8 and
                        // default value "ABC".
                        string[] sValue = dt.Rows[i][sColName].ToString().Split(',');
                        int iStartIndex = sValue[0].ToInt32();
                        int iLength = sValue[1].ToInt32();
                        
                        string sTableType = sTableName.ToUpper();
                        // Handlers overwrite sValue[2] only for the column names they recognise.
                        // Any other column keeps the template default.
                        switch (sTableType)
                        {
                            case "TRANSACTIONHEADER":
                                TransactionHeaderHandler(ref sb, ref sValue, sColName);
                                break;
                            case "HEADER":
                                HeaderHandler(ref sb, ref sValue, sColName);
                                break;
                            case "CREDIT":
                                CreditHandler(ref sb, ref sValue, iLength, sColName, dtData);
                                break;
                            case "DEBIT":
                                DebitHandler(ref sb, ref sValue, iLength, sColName, dtData);
                                break;
                            case "GENERALLEDGER":
                                SaHandler(ref sb, ref sValue, iLength, iDataIndex, sColName, dtData);
                                break;
                            default:
                                break;
                        }
                        GenerateText(ref sb, sValue[2], iStartIndex, iLength);
                    }
                }
            }
            else
            {
                eClaimContext.Current["ErrorMsg"] = sDesc + " Not Found.";
            }
        }

        private void TransactionHeaderHandler(ref StringBuilder sb, ref string[] sValue, string sColName)
        {
            if (sColName.ToUpper() == "TR_CREATIONDATE")
            {
                // The creation stamp uses the server's local time, to the second.
                sValue[2] = DateTime.Now.ToString("yyyyMMddHHmmss");
            }
            else if (sColName.ToUpper() == "TR_NUMBEROFRECORDS")
            {
                // The placeholder is replaced with the final line count after all sections are
                // written.
                sValue[2] = "#######";
            }
        }

        private void HeaderHandler(ref StringBuilder sb, ref string[] sValue, string sColName)
        {
            if (sColName.ToUpper() == "HE_NUMBEROFRECORDS")
            {
                sValue[2] = "*******";
            }
        }

        private void CreditHandler(ref StringBuilder sb, ref string[] sValue, int iLength, string sColName, DataTable dtData)
        {
            if (dtData != null && dtData.Rows.Count >= 1)
            {
                if (sColName.ToUpper() == "CR_DOCUMENTTYPE")
                {
                    sValue[2] = GetDocumentType(dtData.Rows[0]["MEDICAL_CODE"].ToString()).Trim();
                }
                else if (sColName.ToUpper() == "CR_DOCUMENTNUMBER")
                {
                    string sBatch = dtData.Rows[0]["BATCH"].ToString().Trim();
                    // The batch is right-aligned with zeros to the field length. For example,
                    // batch "123" in a field of length 10 gives "0000000123".
                    string sValueZero = GenerateNullOrZeroText(iLength - sBatch.Length , '0');
                    sValue[2] = sValueZero + sBatch;
                }
                else if (sColName.ToUpper() == "CR_DOCUMENTDATE")
                {
                    sValue[2] = dtData.Rows[0]["MEDICAL_DATE"].ToDateTime().ToString("ddMMyyyy");
                }
                else if (sColName.ToUpper() == "CR_REFERENCEDOCUMENT")
                {
                    sValue[2] = dtData.Rows[0]["TRANS_NO"].ToString().Trim();
                }
                else if (sColName.ToUpper() == "CR_CURRENCYCODE" || sColName.ToUpper() == "CR_EXCHANGERATE")
                {
                    //Do nothing
                }
                else if (sColName.ToUpper() == "CR_PERIOD")
                {
                    // Only the two-digit month of the approval date is used as the period. For
                    // example, an approval in March gives "03".
                    sValue[2] = dtData.Rows[0]["APPROVED_DATE"].ToDateTime().ToString("MM");
                }
                else if (sColName.ToUpper() == "CR_HEADERTEXT")
                {
                    sValue[2] = dtData.Rows[0]["EMP_NAME"].ToString().Trim().ToUpper();
                }
                else if (sColName.ToUpper() == "CR_POSTINGDATE")
                {
                    sValue[2] = DateTime.Now.ToString("ddMMyyyy");
                }
            }
        }

        private void DebitHandler(ref StringBuilder sb, ref string[] sValue, int iLength, string sColName, DataTable dtData)
        {
            if (dtData != null && dtData.Rows.Count >= 1)
            {
                if (sColName.ToUpper() == "DR_ACCOUNT")
                {
                    // The employee code of the batch's first row is mapped to a vendor code
                    // through dtGlVendor. An employee with no match gets an empty field.
                    sValue[2] = GetVendorCode(dtData.Rows[0]["EMPCODE"].ToString().Trim());
                }
                else if (sColName.ToUpper() == "DR_BUSINESSAREA")
                {
                    string sEmpCstCode = dtData.Rows[0]["COST_CENTRE_CODE"].ToString().Trim();
                    sValue[2] = GetCostCentreCodeMapping(sEmpCstCode);
                }
                else if (sColName.ToUpper() == "DR_INVOICETOTALLC")
                {
                    // The invoice total sums EMPLOYER_AMOUNT over every row of the batch, then
                    // left-pads the formatted number with zeros to the field length.
                    double dTotal = 0;
                    foreach (DataRow dr in dtData.Rows)
                    {
                        dTotal += dr["EMPLOYER_AMOUNT"].ToDouble();
                    }
                    string a = DataFormat.GetDoubleFormat(dTotal.ToString(), "", 0, iFormatProvider);
                    string b = GenerateNullOrZeroText(iLength - a.Length, '0');
                    b = b + a;
                    sValue[2] = b;
                }
                else if (sColName.ToUpper() == "DR_INVOICETOTALFC")
                {//Do nothing
                }
                else if (sColName.ToUpper() == "DR_TEXT")
                {
                    string sNote = string.Empty;
                    foreach (DataRow dr in dtData.Rows)
                    {
                        // Each note is followed by a comma, so "A" and "B" build "A,B,", and the
                        // trailing comma is removed below when the result is 1 to 50 characters
                        // long.
                        sNote = sNote + dr["NOTE"].ToString().Trim() + ",";
                    }
                    if (sNote.Length > 0 && sNote.Length <= 50)
                    {
                        sNote = sNote.Substring(0, sNote.Length - 1);
                    }
                    else
                    {
                        // Longer text keeps its first 50 characters, which may end in a comma.
                        sNote = sNote.Substring(0, 50);
                    }
                    sValue[2] = sNote;
                }
            }
        }

        private void SaHandler(ref StringBuilder sb, ref string[] sValue, int iLength, int index, string sColName, DataTable dtData)
        {
            if (dtData != null && dtData.Rows.Count >= 1)
            {
                // These three values come from row index, so each general-ledger line reflects one
                // claim row, not the batch's first row.
                string sClaimCode = dtData.Rows[index]["MEDICAL_CODE"].ToString().Trim();
                string sSubCode = dtData.Rows[index]["SUBCODE"].ToString().Trim();
                Double dGst = dtData.Rows[index]["GST_AMOUNT"].ToDouble();
                if (sColName.ToUpper() == "SA_ACCOUNTNUMBER")
                {
                    string s = GetAccountCode(sClaimCode, sSubCode);
                    // The account code is right-aligned with zeros. For example, "4000" in a field
                    // of length 10 gives "0000004000".
                    string sValueZero = GenerateNullOrZeroText(iLength - s.Length , '0');
                    sValueZero = sValueZero + s;
                    sValue[2] = sValueZero;
                }
                else if (sColName.ToUpper() == "SA_BUSINESSAREA")
                {
                    string sEmpCstCode = dtData.Rows[index]["COST_CENTRE_CODE"].ToString().Trim();
                    sValue[2] = GetCostCentreCodeMapping(sEmpCstCode);
                }
                else if (sColName.ToUpper() == "SA_AMOUNTINLC")
                {
                    // The local-currency amount excludes GST. For example, an employer amount of
                    // 107 with a GST of 7 gives 100 before formatting.
                    Double dAmtinLc= dtData.Rows[index]["EMPLOYER_AMOUNT"].ToDouble() - dtData.Rows[index]["GST_AMOUNT"].ToDouble();
                    string a = DataFormat.GetDoubleFormat(dAmtinLc.ToString(), "", 0, iFormatProvider);
                    string b = GenerateNullOrZeroText(iLength - a.Length, '0');
                    b = b + a;
                    sValue[2] = b;
                }
                else if (sColName.ToUpper() == "SA_AMOUNTINFC")
                {//Do nothing
                }
                else if (sColName.ToUpper() == "SA_VATCODE")
                {
                    // Rows with a positive GST get the code "V7". Rows with zero or negative GST
                    // get "OO".
                    sValue[2] =  dGst > 0 ? "V7" : "OO";
                }
                else if (sColName.ToUpper() == "SA_VATAMOUNTLC")
                {
                    // With no positive GST, the template default stays in the field.
                    if (dGst > 0)
                    {
                        string a = DataFormat.GetDoubleFormat(dtData.Rows[index]["GST_AMOUNT"].ToString(), "", 0, iFormatProvider);
                        string b = GenerateNullOrZeroText(iLength - a.Length, '0');
                        b = b + a;
                        sValue[2] = b;
                    }
                }
                else if (sColName.ToUpper() == "SA_COSTCENTRE")
                {
                    // This field reads the COST_CENTRE column, not COST_CENTRE_CODE, takes the
                    // full mapped code and right-aligns it with spaces.
                    string sEmpCstCode = dtData.Rows[index]["COST_CENTRE"].ToString().Trim();
                    string s = GetCostCentreCodeMapping(sEmpCstCode, true);
                    string b = GenerateNullOrZeroText(iLength - s.Length, ' ');
                    sValue[2] = b + s;
                }
                else if (sColName.ToUpper() == "SA_SEDRVICEMONTH")
                {//Do nothing
                }
                else if (sColName.ToUpper() == "SA_ORDERNUMBER")
                {
                    string sEmpNo = dtData.Rows[index]["EMPCODE"].ToString().Trim();
                    string sOrderNo = GetOrderNumber(sClaimCode, sSubCode);
                    // An empty order number leaves the template default. Otherwise the employee
                    // code is appended: order "X" for employee "E001" gives "X-E001".
                    if (!string.IsNullOrEmpty(sOrderNo))
                    {
                        sOrderNo = sOrderNo + "-" + sEmpNo;
                        sValue[2] = sOrderNo;
                    }
                }
                else if (sColName.ToUpper() == "SA_TEXT")
                {
                    sValue[2] = dtData.Rows[index]["NOTE"].ToString().Trim();
                }
            }
        }

        /// <summary>
        /// Get the DocType
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public string GetDocumentType(string sValue)
        {
            // The RecordTypeSetting table of the template and the claim's medical code are passed
            // to the shared helper, so this depends on LoadData having set dsTemplate.
            return GeneralLedgerHelper.GetDocumentType(dsTemplate.Tables["RecordTypeSetting"], sValue);
        }

        public string GetGstRate()
        {
            // Reads GSTRATE from the first RecordTypeSetting row, or returns an empty string when
            // that table has no rows.
            DataView dv = new DataView(dsTemplate.Tables["RecordTypeSetting"]);
            if (dv.Count > 0)
            {
                return dv[0].Row["GSTRATE"].ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Get CostCentreMapping
        /// </summary>
        /// <param name="sEmpCstCode">cost centre code</param>
        /// <returns></returns>
        public string GetCostCentreCodeMapping(string sEmpCstCode, bool bTakeFullMapCode = false)
        {
            if (!string.IsNullOrEmpty(sEmpCstCode))
            {
                string sFilter = string.Empty;
                if (!string.IsNullOrEmpty(sEmpCstCode))
                {
                    // The code is quoted into a DataView filter expression, and the first matching
                    // row of dtCostCentre is used.
                    sFilter = sFilter + " CODE = '" + sEmpCstCode + "'";
                }
                DataView dv = new DataView(ds.Tables["dtCostCentre"]);
                dv.RowFilter = sFilter;
                // A mapping counts only when the trimmed MAPCODE has at least two characters. An
                // empty code or no match returns an empty string.
                if (dv.Count > 0 && dv[0].Row["MAPCODE"].ToString().Trim().Length > 1)
                {
                    if (!bTakeFullMapCode)
                    {
                        // By default the result is "00" followed by the first two characters of
                        // MAPCODE, so "AB12" gives "00AB". With bTakeFullMapCode set, the whole
                        // trimmed code "AB12" is returned.
                        return "00" + dv[0].Row["MAPCODE"].ToString().Substring(0, 2);
                    }
                    return dv[0].Row["MAPCODE"].ToString().Trim();
                }
            }
            return string.Empty;
        }

        public string GetAccountCode(string sClaimCode, string sSubCode)
        {
            if (!string.IsNullOrEmpty(sClaimCode))
            {
                // The subcode narrows the filter only when it is given. Without it, the first row
                // for the medical code wins whatever its subcode.
                string sFilter = "MEDICAL_CODE = '" + sClaimCode + "'";
                if (!string.IsNullOrEmpty(sSubCode))
                {
                    sFilter = sFilter + " AND SUBCODE = '" + sSubCode + "'";
                }
                DataView dv = new DataView(ds.Tables["dtAccountCode"]);
                dv.RowFilter = sFilter;
                if (dv.Count > 0)
                {
                    return dv[0].Row["ACCOUNT_CODE"].ToString().Trim();
                }
            }
            return string.Empty;
        }

        public string GetOrderNumber(string sClaimCode, string sSubCode)
        {
            if (!string.IsNullOrEmpty(sClaimCode))
            {
                // Uses the same filter as GetAccountCode on the same table, so both fields of one
                // line come from the same account-code row.
                string sFilter = "MEDICAL_CODE = '" + sClaimCode + "'";
                if (!string.IsNullOrEmpty(sSubCode))
                {
                    sFilter = sFilter + " AND SUBCODE = '" + sSubCode + "'";
                }
                DataView dv = new DataView(ds.Tables["dtAccountCode"]);
                dv.RowFilter = sFilter;
                if (dv.Count > 0)
                {
                    return dv[0].Row["ORDER_NUMBER"].ToString().Trim();
                }
            }
            return string.Empty;
        }

        public string GetVendorCode(string sEmpNo)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                DataView dv = new DataView(ds.Tables["dtGlVendor"]);
                // The employee number is trimmed before matching EMP_NO. The first matching row's
                // VENDOR_CODE is returned.
                dv.RowFilter = "EMP_NO = '" + sEmpNo.Trim() + "'";
                if (dv.Count > 0)
                {
                    return dv[0].Row["VENDOR_CODE"].ToString().Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// GL file is Batch
        /// </summary>
        /// <returns></returns>
        public List<string> GetBatchDistinct()
        {
            // Loads its own copy of the template into a local variable, so it does not depend on
            // LoadData and does not touch the dsTemplate field.
            TemplateHelper th = new TemplateHelper();
            DataSet dsTemplate = th.GetReportTemplate("DbGarvovan_GL");
            DataTable dt = dsTemplate.Tables["RecordTypeSetting"];
            List<string> sBatchList = new List<string>();
            if (dt != null && dt.Rows.Count > 0)
            {
                // The first three characters of EP_CONFIG and then of EE_CONFIG are returned, in
                // that order, from the first RecordTypeSetting row.
                string sBatch = dt.Rows[0]["EP_CONFIG"].ToString().Trim();
                sBatchList.Add(sBatch.Substring(0, 3));
                string sBatch2 = dt.Rows[0]["EE_CONFIG"].ToString().Trim();
                sBatchList.Add(sBatch2.Substring(0, 3));
            }
            return sBatchList;
        }

        #endregion
    }
}
