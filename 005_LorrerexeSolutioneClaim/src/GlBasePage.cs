using System;
using System.Data;
using System.Text;

using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

using System.Web;
using System.Web.UI;

namespace Lorrerex.eSolution.eClaim
{
    /// <summary>
    /// Summary description for GlBasePage.
    /// </summary>
    public class GlBasePage : IGeneralLedger
    {
        /// <summary>The current request's response, as a page has it.</summary>
        protected HttpResponse Response { get { return HttpContext.Current.Response; } }

        /// <summary>
        /// Excel Template Name
        /// </summary>
        public string TemplateFileName { get; set; }

        /// <summary>
        /// General Ledger File Format
        /// </summary>
        public FileFormat FileFormat { get; set; }

        /// <summary>
        /// Adapter Token Value
        /// </summary>
        public string TokenValue { get; set; }

        /// <summary>
        /// File Extension of Export File
        /// </summary>
        public string FileExtension { get; set; }

        /// <summary>
        /// Export File Content Type
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// Cycle
        /// </summary>
        public string Cycle { get; set; }

        /// <summary>
        /// Period
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// Report Type
        /// </summary>
        public string ReportType { get; set; }

        /// <summary>
        /// Start Date
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// End Date
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Document Date
        /// </summary>
        public DateTime DocumentDate { get; set; }

        /// <summary>
        /// Posting Date
        /// </summary>
        public DateTime PostingDate { get; set; }

        /// <summary>
        /// Employee No
        /// </summary>
        public string EmpNo { get; set; }

        /// <summary>
        /// Login User
        /// </summary>
        public string LoginUser { get; set; }

        /// <summary>
        /// Department Code
        /// </summary>
        public string Department { get; set; }

        /// <summary>
        /// Company Code
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Companies Code
        /// </summary>
        public string Companies { get; set; }

        /// <summary>
        /// Claim Type
        /// </summary>
        public string ClaimCode { get; set; }

        /// <summary>
        /// Sub Claim Code
        /// </summary>
        public string SubClaim { get; set; }

        /// <summary>
        /// Currency Code
        /// </summary>
        public string CurrencyCode { get; set; }

        /// <summary>
        /// Group By
        /// </summary>
        public string GroupBy { get; set; }

        /// <summary>
        /// Sort By
        /// </summary>
        public string SortBy { get; set; }

        public Page CurrentPage { get; set; }

        /// <summary>
        /// Opens the template given by TemplateFileName, fills it with the tables from LoadData,
        /// and returns the workbook. Returns null when no template name is set. Needs an active
        /// HttpContext to map the path.
        /// </summary>
        protected virtual ExcelFile CreateGl(ref DbConnect dbConn)
        {
            XlsFile xls = new XlsFile(true);
            string excelFilePath = TemplateFileName;
            if (string.IsNullOrEmpty(excelFilePath))
            {
                return null;
            }
            xls.Open(HttpContext.Current.Server.MapPath(excelFilePath));
            using (FlexCelReport fr = new FlexCelReport())
            {
                DataSet dsFlexData = LoadData(ref dbConn);
                // A null DataSet still runs the report, so tags in the template are processed with
                // no data tables added.
                if (dsFlexData != null)
                {
                    fr.AddTable(dsFlexData);
                }
                fr.Run(xls);
                return xls;
            }
        }

        /// <summary>
        /// Subclasses override this to supply the report tables; each table name must match what
        /// the template refers to.
        /// </summary>
        protected virtual DataSet LoadData(ref DbConnect dbConn)
        {
            return null;
        }

        public virtual bool ExportGl(ref DbConnect dbConn)
        {

            return true;
        }

        public virtual bool ExportReport(ref DbConnect dbConn)
        {

            return true;
        }

        protected virtual void CloseDb()
        {
        }

        /// <summary>
        /// Appends sData padded with spaces or cut to exactly iLength characters, like a
        /// fixed-width field: "AB" with length 5 gives "AB   ", and "ABCDEFG" gives "ABCDE". Empty
        /// data gives iLength spaces. iStartIndex is only checked to be positive.
        /// </summary>
        protected void GetText(ref StringBuilder sb, string sData, int iStartIndex, int iLength)
        {
            if (iStartIndex <= 0 || iLength <= 0)
            {
                return;
            }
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
                sb.Append(GenerateNullOrZeroText(iLength));
            }
        }

        /// <summary>
        /// Returns iLength copies of the first character of obj[0], or of a space when obj is not
        /// given. obj[0] must convert to a single character, or Convert.ToChar throws. Zero or a
        /// negative length gives an empty string.
        /// </summary>
        protected string GenerateNullOrZeroText(int iLength, params object[] obj)
        {
            string s = string.Empty;
            if (iLength > 0)
            {
                char c = (obj != null) && (obj.Length > 0) ? Convert.ToChar(obj[0].ToString()) : ' ';
                for (int i = 1; i <= iLength; i++)
                {
                    s += c.ToString();
                }
            }
            return s;
        }

        /// <summary>
        /// A report function that trims trailing whitespace from its first argument; it returns
        /// null for a null or empty argument, so the cell stays blank.
        /// </summary>
        protected class TrimEndImp : TFlexCelUserFunction
        {
            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()))
                {
                    return parameters[0].ToString().TrimEnd();
                }
                return null;
            }
        }
    }
}
