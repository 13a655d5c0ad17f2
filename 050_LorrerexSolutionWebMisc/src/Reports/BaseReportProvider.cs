/*
 * Builds a report workbook through BaseReportManager from templates under the site's
 * Template/Report/ folder and streams it to the current HTTP response as a downloadable PDF or
 * Excel file. Credential and Token must be set before Get is called, because both are handed to
 * the manager. Get returns false when the manager yields no workbook or when the requested format
 * is neither Pdf nor Excel.
 */
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using System;
using System.IO;
using System.Web;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Web.Misc.Reports
{
    public class BaseReportProvider
    {
        /// <summary>
        /// Relative virtual folder. Each Get call maps it to a physical directory, and that
        /// directory is what BaseReportManager.GetXls receives.
        /// </summary>
        private const string Path = "Template/Report/";

        public CredentialToken Credential { get; set; }
        public BaseToken Token { get; set; }

        public string FileName { get; set; }

        public string Message { get; set; }

        public string ErrMsg { get; set; }

        /// <summary>
        /// Virtual, so derived providers can replace the export flow. For both formats Response.End
        /// ends the request right after the bytes are written, so callers should not count on
        /// running further code after a successful export.
        /// </summary>
        public virtual bool Get(BaseReportParam param)
        {
            BaseReportManager reportManager = new BaseReportManager(Credential, Token);

            string fullPath = HttpContext.Current.Server.MapPath(Path);

            XlsFile xls = reportManager.GetXls(fullPath, param);
            bool hasData = true;
            if (xls != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    switch (param.ReportFormat)
                    {
                        case ReportFormat.Pdf:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    pdf.FontMapping = TFontMapping.ReplaceAllFonts;
                                    pdf.Workbook = xls;
                                    pdf.BeginExport(stream);
                                    pdf.ExportAllVisibleSheets(false, "Report");
                                    pdf.EndExport();
                                    // Rewinds the stream after the export has written to it.
                                    // Length is read next for the Content-Length header, and
                                    // ToArray copies the whole buffer.
                                    stream.Position = 0;

                                    // Clear drops anything already buffered, so only the file
                                    // bytes reach the client.
                                    HttpContext.Current.Response.Clear();
                                    // The download name is ReportName plus .pdf. The attachment
                                    // disposition makes browsers save the file rather than show it
                                    // inline.
                                    HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + param.ReportName + ".pdf");
                                    HttpContext.Current.Response.AddHeader("Content-Length", stream.Length.ToString());
                                    HttpContext.Current.Response.ContentType = "application/pdf";
                                    HttpContext.Current.Response.BinaryWrite(stream.ToArray());
                                    HttpContext.Current.Response.End();
                                }
                                break;

                            }
						case ReportFormat.Excel:
							{
								string extension = ".xls";
								// Uses the caller's ExcelExtension, trimmed, when it has non-blank
								// text. For example " .xlsx " gives ".xlsx", while null or "  "
								// keeps ".xls". The extension only changes the download name.
								if (param.ReportFormat == ReportFormat.Excel && param.ExcelExtension != null && !string.IsNullOrEmpty(param.ExcelExtension.Trim()))
									extension = param.ExcelExtension.Trim();
								xls.Save(stream);
								stream.Position = 0;

								HttpContext.Current.Response.Clear();
								HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + param.ReportName + extension);
								HttpContext.Current.Response.AddHeader("Content-Length", stream.Length.ToString());
								HttpContext.Current.Response.ContentType = "application/excel";
								HttpContext.Current.Response.BinaryWrite(stream.ToArray());
								HttpContext.Current.Response.End();
							}
							break;
						// Any other ReportFormat writes nothing to the response and reports no
						// data.
						default:
                            hasData = false;
				            break;
                    }    
                }
            }
            else
                hasData = false;

            return hasData;
        }
    }
}
