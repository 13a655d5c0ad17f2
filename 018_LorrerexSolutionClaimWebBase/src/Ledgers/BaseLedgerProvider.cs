/*
 * Produces downloadable ledger and report files and streams them straight into the current ASP.NET
 * response. The virtual Get for ledgers asks a LedgerManager, built from Credential and Token, for
 * text, CSV or an Excel workbook from the mapped template folder. It writes the bytes with
 * attachment headers, optionally locks the general ledger period, then ends the response. The
 * second Get takes any manager exposing GetXls through dynamic dispatch and sends its workbook
 * either as Excel or rendered to PDF. Both depend on HttpContext.Current, so they need a live web
 * request.
 */
using System;
using System.Text;
using System.IO;
using System.Web;
using System.Globalization;

using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Business.Reports;
using Lorrerex.Solution.Claim.Business.Ledgers;
using Lorrerex.Solution.Claim.Business.Managers;
using static Lorrerex.Solution.Shared.Resource;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Web.Misc;
using static Lorrerex.Shared.Resource;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Pdf;
using FlexCel.Render;

namespace Lorrerex.Solution.Claim.Web.Base.Ledgers
{
    /// <summary>
    /// Base class for ledger downloads; Credential and Token must be set before Get is called,
    /// because the managers are constructed from them.
    /// </summary>
    public class BaseLedgerProvider
    {
        /// <summary>
        /// Relative template folder, resolved to a physical path with Server.MapPath on every call.
        /// </summary>
        private const string Path = "../Template/Ledger/";

        public CredentialToken Credential { get; set; }
        public BaseToken Token { get; set; }
        public LedgerParam Param { get; set; }
        public string FileName { get; set; }
        public string ErrMsg { get; set; }

        public virtual bool Get(LedgerParam param)
        {
            LedgerManager mgr = new LedgerManager(this.Credential, this.Token);
            string templatePath = System.Web.HttpContext.Current.Server.MapPath(BaseLedgerProvider.Path);
            string contentType;
            bool result = true;

            // Only the Xls format gets an Excel content type; Txt, Csv and any unknown format are
            // sent as generic binary.
            contentType = (param.LedgerFormat == LedgerFormat.Xls ? "application/excel" : "application/octet-stream");

            // Any FileName already on param is replaced; the date part uses the current culture's
            // abbreviated month name.
            param.FileName = "GLReport_" + DateTime.Now.ToString("ddMMMyyyy");

            // Starts empty: Txt and Csv replace it and Xls writes into it. An unsupported format
            // or a null workbook leaves it empty, so a zero-length attachment is still sent.
            MemoryStream outStream = new MemoryStream();
            switch (param.LedgerFormat)
            {
                case LedgerFormat.Txt:
                    param.FileExtension = "txt";
                    StringBuilder txt = mgr.GetTxt(templatePath, param);
                    // 使用系统默认编码  Encoding.Default 
                    outStream = new MemoryStream(Encoding.Default.GetBytes(txt.ToString()));
                    break;
                case LedgerFormat.Csv:
                    param.FileExtension = "csv";
                    StringBuilder csv = mgr.GetCsv(templatePath, param);
                    // 使用系统默认编码  Encoding.Default 
                    outStream = new MemoryStream(Encoding.Default.GetBytes(csv.ToString()));
                    break;
                case LedgerFormat.Xls:
                    param.FileExtension = "xls";
                    XlsFile xls = mgr.GetXls(templatePath, param);
                    if (xls != null)
                    {
                        outStream.Position = 0;
                        // Autofits columns 1 through 7 before saving, with a width adjustment of
                        // 1.3.
                        xls.AutofitCol(1, 7, false, float.Parse("1.3"));
                        switch (param.FileExtension)
                        {
                            case "xlsx":
                                xls.Save(outStream, TFileFormats.Xlsx);
                                break;
                            default:
                                xls.Save(outStream);
                                break;
                        }
                    }
                    break;
                default:
                    result = false;
                    break;
            }
            System.Web.HttpContext.Current.Response.Clear();
            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + param.FileName + "." + param.FileExtension);
            // Invariant culture keeps the length a plain digit string whatever the server culture.
            System.Web.HttpContext.Current.Response.AddHeader("Content-Length", outStream.Length.ToString(CultureInfo.InvariantCulture));
            System.Web.HttpContext.Current.Response.ContentType = contentType;
            System.Web.HttpContext.Current.Response.BinaryWrite(outStream.ToArray());

            // Locking runs after the file is written but before Response.End, which stops the
            // request. When IsLock is true, StartDate and EndDate must both have values or .Value
            // throws InvalidOperationException.
            if (param.IsLock)
            {
                new GlManager(this.Credential).LockPeriod(param.StartDate.Value, param.EndDate.Value, param.LockPeriod, param.LockCycle);
            }
            outStream.Close();
            outStream.Dispose();
            System.Web.HttpContext.Current.Response.End();
            return result;
        }


        /// <summary>
        /// Overload for generic reports: mgr is dynamic, so GetXls is bound at run time and must
        /// accept the template path and param. Returns false, writing no response, when GetXls
        /// yields null or ReportFormat is neither Pdf nor Excel.
        /// </summary>
        public bool Get(BaseReportParam param,dynamic mgr)
        {
            string templatePath = System.Web.HttpContext.Current.Server.MapPath(BaseLedgerProvider.Path);
            dynamic rst = mgr.GetXls(templatePath,param);
            bool result = true;
            if (rst != null)
            {
                using (MemoryStream outStream = new MemoryStream())
                {
                    switch (param.ReportFormat)
                    {
                        case ReportFormat.Pdf:
                            using (FlexCel.Render.FlexCelPdfExport pdf = new FlexCel.Render.FlexCelPdfExport())
                            {
                                // Maps the common standard fonts to the PDF built-in ones.
                                pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                                pdf.Workbook = rst;

                                // BeginExport, ExportAllVisibleSheets and EndExport must run in
                                // this order; the PDF in outStream is complete only after
                                // EndExport.
                                pdf.BeginExport(outStream);
                                pdf.ExportAllVisibleSheets(false, "Report");
                                pdf.EndExport();

                                string contentType = "application/pdf";
                                outStream.Position = 0;
                                System.Web.HttpContext.Current.Response.Clear();
                                System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + param.ReportName + ".pdf");
                                System.Web.HttpContext.Current.Response.AddHeader("Content-Length", outStream.Length.ToString(CultureInfo.InvariantCulture));
                                System.Web.HttpContext.Current.Response.ContentType = contentType;
                                System.Web.HttpContext.Current.Response.BinaryWrite(outStream.ToArray());
                                System.Web.HttpContext.Current.Response.End();
                            }
                            break;
                        case ReportFormat.Excel:
                            // Saves in the workbook's default format, matching the .xls name and
                            // application/excel type sent below.
                            rst.Save(outStream);
                            outStream.Position = 0;
                            System.Web.HttpContext.Current.Response.Clear();
                            System.Web.HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + param.ReportName + ".xls");
                            System.Web.HttpContext.Current.Response.AddHeader("Content-Length", outStream.Length.ToString(CultureInfo.InvariantCulture));
                            System.Web.HttpContext.Current.Response.ContentType = "application/excel";
                            System.Web.HttpContext.Current.Response.BinaryWrite(outStream.ToArray());
                            System.Web.HttpContext.Current.Response.End();
                            break;
                        default:
                            result = false;
                            break;
                    }
                }
            }
            else
                result = false;

            return result;
        }

    }
}
