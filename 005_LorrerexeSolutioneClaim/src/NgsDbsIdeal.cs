/*
 * Builds a fixed-width bank payment text file and a PDF claim report from template, bank account
 * and claim tables. LoadData gathers the three tables into a DataSet. ExportBankFile turns them
 * into text lines through GenerateTextFileFormat and streams the result as a download.
 * ExportReport fills a FlexCel spreadsheet template through CreateReport and streams it as PDF.
 * The text file has a header line, one detail line per claim, and a footer carrying the claim
 * count, amount total and hash total. In each line, a template row's formula code picks a field's
 * content and its column range sets the width.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
using System.Web;
using System.Data.OleDb;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using FlexCel.Core;
using FlexCel.Render;
using System.Globalization;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    [BfAttr("NGS_DBS")]
    public class NgsDbsIdeal : BankFileBasePage
    {

        /// <summary>
        /// Replaced by each LoadData call with the freshly built DataSet.
        /// </summary>
        private DataSet _ds;

        public override DataSet LoadData(ref DbConnect dbConn)
        {
            _ds = new DataSet();
            var bankAdapter = new BankFileAdapter();

            // Each table is added as a copy. A null result leaves that table out, and a later
            // lookup by the names TEMPLATE, BANK or CLAIM then returns null.
            DataTable dtBankFileTemplate = bankAdapter.GetBankFileTemplate(ref dbConn, EClaimSession.BankFileTemplate);
            if (dtBankFileTemplate != null)
            {
                _ds.Tables.Add(dtBankFileTemplate.Copy());
            }

            DataTable dtBankAccount = bankAdapter.GetBankAccount(ref dbConn, Year);
            if (dtBankAccount != null)
            {
                _ds.Tables.Add(dtBankAccount.Copy());
            }

            DataTable dtClaim = bankAdapter.GetNgsClaim(ref dbConn, StartDate, EndDate, EmpNo, Type);

            if (dtClaim != null)
            {
                DataView dv = new DataView(dtClaim);
                // Only EMPCODE and EMP_NAME are applied as sort columns; any other SortBy keeps
                // the order returned by the query.
                switch (SortBy)
                {
                    case "EMPCODE":
                    case "EMP_NAME":
                        dv.Sort = SortBy;
                        break;
                }
                _ds.Tables.Add(dv.ToTable().Copy());
            }

            return _ds;
        }

        public override bool ExportBankFile(ref DbConnect dbConn)
        {
            DataSet ds = LoadData(ref dbConn);

            StringBuilder sb = GenerateTextFileFormat(ds);
            // The text is encoded with Encoding.Default, and a fileDownloadToken cookie holding
            // TokenValue goes out on the same response. The method reports true whether or not
            // anything was written.
            if (sb != null)
            {
                MemoryStream memoryStream = new MemoryStream(Encoding.Default.GetBytes(sb.ToString()));
                HttpContext.Current.Response.Clear();
                HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
                HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + FileName + "." + FileExtension);
                HttpContext.Current.Response.AddHeader("Content-Length", memoryStream.Length.ToString(CultureInfo.InvariantCulture));
                HttpContext.Current.Response.ContentType = "application/octet-stream";
                HttpContext.Current.Response.BinaryWrite(memoryStream.ToArray());
                memoryStream.Close();

            }

            return true;
        }

        public override bool ExportReport(ref DbConnect dbConn)
        {
            DataSet ds = LoadData(ref dbConn);

            ExcelFile xls = CreateReport(ds);

            if (xls != null)
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    // The workbook is scaled to fit and exported as landscape A4 with standard
                    // fonts replaced.
                    xls.PrintToFit = true;
                    using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                    {

                        pdf.PageSize = new TPaperDimensions(TPaperSize.A4Rotated);
                        pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                        pdf.Workbook = xls;
                        pdf.BeginExport(memoryStream);
                        pdf.ExportAllVisibleSheets(false, "CLAIM");
                        pdf.EndExport();
                        // The stream is rewound after the export and before its length and bytes
                        // are sent.
                        memoryStream.Position = 0;
                        HttpContext.Current.Response.Clear();
                        HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
                        HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + FileName + "." + FileExtension);
                        HttpContext.Current.Response.AddHeader("Content-Length", memoryStream.Length.ToString(CultureInfo.InvariantCulture));
                        HttpContext.Current.Response.ContentType = "application/pdf";
                        HttpContext.Current.Response.BinaryWrite(memoryStream.ToArray());
                    }
                    memoryStream.Close();
                }
            }

            return true;
        }


        private StringBuilder GenerateTextFileFormat(DataSet ds)
        {
            StringBuilder sb = new StringBuilder();

            if (ds != null && ds.Tables.Count > 0)
            {
                double dblTotalMemAmt = 0;
                double dblHashTotal = 0;
                DataTable dtBank = ds.Tables["BANK"];
                DataTable dtClaim = ds.Tables["CLAIM"];
                DataTable dtTemplate = ds.Tables["TEMPLATE"];

                // Template rows whose FIELDTYPE starts with H form the header, D the detail and F
                // the footer. Each group is sorted by FIELDTYPE as text, and that order is the
                // field order in the line.
                DataView dvHeader = new DataView(dtTemplate) { RowFilter = "FIELDTYPE LIKE 'H%'", Sort = "FIELDTYPE" };

                sb.Append(FormulaHandler(dvHeader, dtBank));

                DataView dvDetail = new DataView(dtTemplate) { RowFilter = "FIELDTYPE LIKE 'D%'", Sort = "FIELDTYPE" };

                foreach (DataRow drClaim in dtClaim.Rows)
                {
                    // The running amount total becomes the footer's CRD field.
                    dblTotalMemAmt += drClaim["TOTAL_AMOUNT"].ToDouble();

                    string sBenAccNo = drClaim["BANK_AC_NO"].ToString().Trim();
                    string sBenAccNoFormatted = FormatString(11, sBenAccNo).Replace(" ", "0");
                    sBenAccNo = sBenAccNoFormatted.Substring(0, 6);
                    double dblBenAccNo1 = Convert.ToDouble(sBenAccNo);
                    sBenAccNo = sBenAccNoFormatted.Substring(6, 5);
                    double dblBenAccNo2 = Convert.ToDouble(sBenAccNo);
                    double dblHash = dblBenAccNo1 - dblBenAccNo2;

                    // Only the first BANK row is used, here and in every line built below.
                    string sCusAccNo = FormatString(11, dtBank.Rows[0]["CBANK_ACCOUNT_NO"].ToString().Trim()).Replace(" ", "0");
                    sBenAccNo = sCusAccNo.Substring(0, 6);
                    double dblCusAccNo1 = Convert.ToDouble(sBenAccNo);
                    sBenAccNo = sCusAccNo.Substring(6, 5);
                    double dblCusAccNo2 = Convert.ToDouble(sBenAccNo);
                    // The line hash is the absolute gap between the two differences. A beneficiary
                    // difference of 45456 and a customer difference of 1000 add 44456 to the hash
                    // total.
                    dblHash = Math.Abs(dblHash - (dblCusAccNo1 - dblCusAccNo2));
                    dblHashTotal += Math.Abs(dblHash);


                    sb.Append(FormulaHandler(dvDetail, dtBank, drClaim));
                }

                DataView dvFooter = new DataView(dtTemplate) { RowFilter = "FIELDTYPE LIKE 'F%'", Sort = "FIELDTYPE" };

                // Only the footer call passes the count, amount total and hash total. In the
                // header and detail calls they are null, so the CTR and CRD fields come out as
                // spaces.
                sb.Append(FormulaHandler(dvFooter, dtBank, null, dtClaim.Rows.Count, dblTotalMemAmt, dblHashTotal));
            }

            return sb;
        }

        /// <summary>
        /// Opens the report template from the eClaim template folder and gives the whole DataSet to
        /// FlexCelReport so the template can use its tables. It sets BANK_CODE and BANK_NAME from
        /// the first BANK row and registers TrimEnd for template use before running the report into
        /// the workbook. The workbook is returned, and the report object is disposed on leaving the
        /// using block.
        /// </summary>
        private ExcelFile CreateReport(DataSet ds)
        {
            string relPath = PathHelper.eClaimReportTemplatePath + "Ngs_BankReport.xls";
            XlsFile Result = new XlsFile(true);
            Result.Open(HttpContext.Current.Server.MapPath(relPath));
            using (FlexCelReport fr = new FlexCelReport())
            {
                if (ds != null)
                {
                    fr.AddTable(ds);

                    DataTable dtBank = ds.Tables["BANK"];
                    fr.SetValue("BANK_CODE", dtBank.Rows[0]["CBANK_CODE"].ToString().Trim());
                    fr.SetValue("BANK_NAME", dtBank.Rows[0]["BANK_NAME"].ToString().Trim());
                }

                fr.SetUserFunction("TrimEnd", new TrimEndImp());
                fr.Run(Result);
                return Result;
            }
        }

        /// <summary>
        /// Builds one line from a group of template rows. Each field's width is COL_TO - COL_FROM +
        /// 1, so columns 5 to 10 give 6 characters. The formula code decides the content: a claim
        /// field when drClaim is given (otherwise spaces), a first-BANK-row field, a page property,
        /// or zeros or spaces. A code not listed adds nothing and shifts every later field. The
        /// line ends with a bare \n.
        /// </summary>
        private string FormulaHandler(DataView dv, DataTable dtBank, DataRow drClaim = null, int? iCount = null, double? dTotal = null, double? dTotalHash = null)
        {
            string sValue = string.Empty;
            foreach (DataRowView row in dv)
            {
                string sFormula = row["FORMULA_CODE"].ToString().Trim();
                int iLength = row["COL_TO"].ToInt() - row["COL_FROM"].ToInt() + 1;

                switch (sFormula)
                {
                    case "AC#":
                        sValue += (drClaim == null ? FillSpace(iLength) : FormatString(iLength, drClaim["BANK_AC_NO"]));
                        break;
                    case "ACL":
                        // The hash total is turned into an integer and zero-padded to the width.
                        sValue += FormatNumber(iLength, dTotalHash.ToInt32());
                        break;
                    case "BHC":
                        sValue += (drClaim == null ? FillSpace(iLength) : FormatString(iLength, drClaim["BANK_BRANCH"]));
                        break;
                    case "BKC":
                        sValue += (drClaim == null ? FillSpace(iLength) : FormatString(iLength, drClaim["BANK_ID"]));
                        break;
                    case "CBH":
                        sValue += FormatString(iLength, dtBank.Rows[0]["CBANK_BRANCH"]);
                        break;
                    case "CBK":
                        sValue += FormatString(iLength, dtBank.Rows[0]["CBANK_CODE"]);
                        break;
                    case "CO2":
                        sValue += FormatString(iLength, SequenceNo);
                        break;
                    case "CO3":
                        sValue += FormatString(iLength, dtBank.Rows[0]["COMPANY"]);
                        break;

                    case "COA":

                        sValue += FormatString(iLength, dtBank.Rows[0]["CBANK_ACCOUNT_NO"]);
                        break;
                    case "CTR":
                        sValue += (iCount == null ? FillSpace(iLength) : FormatNumber(iLength, iCount.ToInt()));
                        break;
                    case "CRD":
                        sValue += (dTotal == null ? FillSpace(iLength) : FormatCurrency(iLength, dTotal.ToDouble()));
                        break;
                    case "DBT":
                        sValue += FillZero(iLength);
                        break;
                    case "DTR":
                        sValue += FillZero(iLength);
                        break;
                    case "ED2":
                        sValue += FormatString(iLength, PaymentDesc);
                        break;
                    case "FIX":
                        // The FIX field of detail type D14 is always written as 20, whatever the
                        // template VALUE holds; every other FIX field takes VALUE.
                        if (row["FIELDTYPE"].ToString().Trim() == "D14")
                        {
                            sValue += FormatString(iLength, "20");
                        }
                        else
                        {
                            sValue += FormatString(iLength, row["VALUE"]);
                        }
                        break;
                    case "NAM":
                        sValue += (drClaim == null ? FillSpace(iLength) : FormatString(iLength, drClaim["EMP_NAME"]));
                        break;
                    case "PAR":
                        sValue += FormatString(iLength, Reference);
                        break;
                    case "PAY":

                        sValue += (drClaim == null ? FillSpace(iLength) : FormatCurrency(iLength, drClaim["TOTAL_AMOUNT"].ToDouble()));
                        break;
                    case "PROID":
                        sValue += FormatString(iLength, row["VALUE"]);
                        break;
                    case "SID":
                        sValue += FormatString(iLength, ConvoyId);
                        break;
                    case "SPC":
                        sValue += FillSpace(iLength);
                        break;
                    case "SY2":
                        // The transaction date is written as yyMMdd, six characters.
                        sValue += FormatString(iLength, TransDate.ToString("yyMMdd"));
                        break;
                }
            }
            return sValue + "\n";
        }

        /// <summary>
        /// Returns iNo zeros as a string; a zero or negative count gives an empty string.
        /// </summary>
        private string FillZero(int iNo)
        {
            string sVal = string.Empty;
            int iNoOfSpace = ConvertUtil.ConvertObjToInt(iNo);
            for (int i = 0; i < iNoOfSpace; i++)
            {
                sVal += "0";
            }
            return sVal;
        }

        /// <summary>
        /// Returns iNo spaces; this blanks fields that do not apply to the line being built.
        /// </summary>
        private string FillSpace(int iNo)
        {
            string sVal = string.Empty;
            int iNoOfSpace = ConvertUtil.ConvertObjToInt(iNo);
            for (int i = 0; i < iNoOfSpace; i++)
            {
                sVal += " ";
            }
            return sVal;
        }

        /// <summary>
        /// Appends spaces after sText up to iNo characters; text already at or past iNo comes back
        /// unchanged.
        /// </summary>
        private string FillSpace(int iNo, string sText)
        {
            string sVal = string.Empty;
            int iLength = sText.Length;
            int iNoOfSpace = iNo - iLength;
            for (int i = 0; i < iNoOfSpace; i++)
            {
                sVal += " ";
            }
            return sText + sVal;
        }

        /// <summary>
        /// Writes the value with two decimal places and removes the decimal point, then left-pads
        /// with zeros to the width. For example, 12.5 becomes "1250", and at width 8 gives
        /// "00001250". The output is not truncated if it exceeds the width.
        /// </summary>
        private string FormatCurrency(int iNo, double iValue)
        {
            string sVal = string.Empty;
            string sModValue = iValue.ToString("0.00", CultureInfo.InvariantCulture).Replace(".", "");
            int iLength = sModValue.Length;
            int iNoOfSpace = iNo - iLength;
            for (int i = 0; i < iNoOfSpace; i++)
            {
                sVal += "0";
            }

            return sVal + sModValue;
        }

        /// <summary>
        /// Left-pads the integer with zeros, so 42 at width 5 becomes 00042. Longer numbers are not
        /// cut, and a negative value such as -5 at width 4 gives 00-5.
        /// </summary>
        private string FormatNumber(int iNo, int iValue)
        {
            string sVal = string.Empty;
            string sModValue = iValue.ToString(CultureInfo.InvariantCulture);
            int iLength = sModValue.Length;
            int iNoOfSpace = iNo - iLength;
            for (int i = 0; i < iNoOfSpace; i++)
            {
                sVal += "0";
            }

            return sVal + sModValue;
        }

        /// <summary>
        /// Trims, cuts to iNo characters, then right-pads with spaces, so the result is exactly iNo
        /// long: ABC at width 5 gains two spaces, and ABCDEFG becomes ABCDE. obj must not be null.
        /// </summary>
        private string FormatString(int iNo, object obj)
        {
            string sModValue = obj.ToString().Trim();

            if (sModValue.Length > iNo)
            {
                sModValue = sModValue.Substring(0, iNo);
            }

            return FillSpace(iNo, sModValue);
        }

        /// <summary>
        /// Template function TrimEnd: returns the first argument's text with trailing whitespace
        /// removed, or null when the argument is null or its text is empty.
        /// </summary>
        protected class TrimEndImp : TFlexCelUserFunction
        {
            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()))
                {
                    return (parameters[0].ToString().TrimEnd());
                }
                return null;
            }
        }
    }
}
