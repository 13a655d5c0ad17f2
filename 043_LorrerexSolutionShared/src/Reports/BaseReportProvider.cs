/*
 * Renders a report workbook to PDF or Excel through BaseReportManager and FlexCel, then either
 * stores the zipped result in a report log row or returns it as zipped bytes. Process runs a fixed
 * sequence: generate, write the file under Path, zip it with AttachUtil, and read the zip back. It
 * then updates the log row with status, bytes and duration, deletes the zip, and mails it to the
 * employee named on the log row. A failure at any file step skips the later ones, writes an error
 * status with the message to the log, and deletes the temporary files.
 */
using System;
using System.IO;
using FlexCel.Core;
using FlexCel.Pdf;
using FlexCel.Render;
using FlexCel.XlsAdapter;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Reports
{
    public class BaseReportProvider
    {
        private string _path;

        public CredentialToken Credential { get; set; }
        public BaseToken Token { get; set; }

        public string FileName { get; set; }
        public string ErrMsg { get; set; }
        /// <summary>
        /// An explicitly set value wins. While it is null or empty, each read calls GetPath again.
        /// </summary>
        public string Path
        {
            get
            {
                if (!string.IsNullOrEmpty(_path))
                    return _path;
                else
                {
                    string rootPath = GetPath();
                    return rootPath;
                }
            }
            set
            {
                _path = value;
            }
        }

        /// <summary>
        /// Builds &lt;SolutionPath&gt;\&lt;Module&gt;\Template\Report\, adding the backslash only
        /// when the configured root lacks one; for example, root D:\Sol and module HR give
        /// D:\Sol\HR\Template\Report\.
        /// </summary>
        public virtual string GetPath()
        {
            string path;
            path = ConfigUtil.Key("SolutionPath").ToTrim();

            if (!path.EndsWith(@"\"))
                path = path + @"\";
            return path + Credential.Module + @"\Template\Report\";
        }

        /// <summary>
        /// Failures are recorded in the log row identified by reportLogId rather than reported to
        /// the caller. The method returns true once it reaches the end.
        /// </summary>
        public virtual bool Process(BaseReportParam param, int reportLogId)
        {
            bool status = true;
            string message = "";

            var result = Generate(param, Path);
            if (result == null)
            {
                status = false;
                message = "Empty report stream";
            }

            // Excel output defaults to .xls, but a non-blank ExcelExtension replaces it verbatim
            // after trimming, so it must carry its own dot. For example, .xlsx yields name.xlsx,
            // while xlsx would yield namexlsx.
            string ext = param.ReportFormat == ReportFormat.Pdf ? ".pdf" : ".xls";
            if (param.ReportFormat == ReportFormat.Excel
                && param.ExcelExtension != null
                && !string.IsNullOrEmpty(param.ExcelExtension.Trim())) ext = param.ExcelExtension.Trim();
            


            // One timestamp, down to ten-millionths of a second, names both the report file and
            // its zip so the two match. Both files are placed in Path.
            string rand = DateTime.Now.ToString("yyyyMMddHHmmssfffffff");
            string fileName = Path + rand + ext;
            string zipFilename = rand + ".zip";
            string zipFileName = Path + zipFilename;

            string empNo = "";

            if (status)
            {
                try
                {
                    // ToArray copies the whole buffer regardless of stream position. The stream is
                    // closed only after a successful write.
                    File.WriteAllBytes(fileName, result.ToArray());
                    result.Close();
                    result.Dispose();
                }
                catch (Exception ex)
                {
                    status = false;
                    message = ex.ToString();
                }
            }

            if (status)
            {
                try
                {
                    // The next step reads the archive from zipFileName, so Upload is relied on to
                    // leave the zip there.
                    AttachUtil.Upload(fileName, zipFileName);
                }
                catch (Exception ex)
                {
                    status = false;
                    message = ex.ToString();
                }
            }

            byte[] data = null;
            if (status)
            {
                try
                {
                    data = File.ReadAllBytes(zipFileName);
                }
                catch (Exception ex)
                {
                    status = false;
                    message = ex.ToString();
                }
            }

            var handler = new ReportLogHandler(Credential); 
            DateTime? startTime = null;
            int second = 0;
            if (status)
            {
                ReportLogParam reportLogParam = new ReportLogParam
                {
                    Query =
                    {
                        Id = reportLogId
                    }
                };

                // The log row supplies the run start time for the duration and the employee to
                // notify. A missing row leaves both unset, so the duration is 0 and no mail is
                // sent.
                var dt2 = handler.Get(reportLogParam);
                if (dt2.Rows.Count > 0)
                {
                    var ss = dt2.Rows[0]["RUN_DATETIME"].ToString().Trim();
                    empNo = dt2.Rows[0]["EMP_NO"].ToString().Trim();
                    if (!string.IsNullOrEmpty(ss))
                    {
                       
                        // An unparsable RUN_DATETIME is ignored, which also leaves the duration at
                        // 0.
                        try
                        {
                            startTime = DateTime.Parse(ss);
                           
                        }
                        catch
                        {
                        }
                    }


                }
            }
            var endTime = DateTime.Now;
            if (startTime.HasValue)
            {
                // The duration is stored in milliseconds; for example, a run that started 2.5
                // seconds before endTime stores 2500.
                second = (int)(endTime - startTime.Value).TotalMilliseconds;
            }

            if (status)
            {
                ReportLogEntity logEntity = new ReportLogEntity
                {
                    Id = reportLogId,
                    CompleteDateTime = endTime,
                    Status = "A",
                    Report = data,
                    Duration = second


                };

                // If saving the success row fails, a second update marks the row E with the
                // exception text. An exception from that second update is not caught here.
                try
                {
                    handler.Update(logEntity);
                }
                catch (Exception ex)
                {
                    ReportLogEntity logEntity2 = new ReportLogEntity
                    {
                        Id = reportLogId,
                        Status = "E",
                        Messsage = ex.ToString()
                    };

                    handler.Update(logEntity2);
                }

            }
            else
            {
                ReportLogEntity logEntity = new ReportLogEntity
                {
                    Id = reportLogId,
                    Status = "E",
                    Messsage = message
                };

                handler.Update(logEntity);
            }

            // Only the zip is removed on success, because its bytes are already stored in the log
            // row.
            if (status)
            {
                try
                {
                    File.Delete(zipFileName);
                }
                catch
                {
                }
            }

            if (status)
            {
                // The employee from the log row is looked up and notified with the zip attached
                // under its file name. The sender falls back to a fixed address when the token has
                // no MailByAdm.
                if (!string.IsNullOrEmpty(empNo))
                {
                    EmpParam param1 = new EmpParam();
                    param1.Query.EmpNo = empNo;
                    EmpHandler s1 = new EmpHandler(Credential);
                    var emp = s1.GetEntity(param1);
                    LogReport logReport = new LogReport(Credential);
                    var item = new Items.LogReportItem
                    {
                        TemplateId = "LogReport",
                        EmpNo = empNo,
                        NonHttp = true,
                        Id = reportLogId,
                        Employee = emp,
                        Attachment = new Tuple<string, byte[]>(zipFilename, data),
                        Sender = string.IsNullOrEmpty(Token.MailByAdm) ? "logreport@mail.example" : Token.MailByAdm
                    };
                    var s2 = logReport.Notify(item);
                }



            }
           
            // Cleanup after a failure ignores delete errors, since either file may never have been
            // created.
            if (!status)
            {
                try
                {
                    File.Delete(fileName);
                }
                catch
                {
                }

                try
                {
                    File.Delete(zipFileName);
                }
                catch
                {
                }
            }

            return true;
        }

        /// <summary>
        /// Produces a zip like Process does, but names it from the report name plus a timestamp to
        /// the second; for example, Monthly Sales becomes Monthly_Sales_&lt;timestamp&gt;.zip.
        /// Returns the zip bytes with that bare name. Any failure leaves the bytes null. This
        /// includes a null stream from Generate, which makes ToArray throw inside the try.
        /// </summary>
        public Tuple<byte[], string> GenerateAsZip(BaseReportParam param, string path)
        {
            MemoryStream result = Generate(param, path);

            string ext = param.ReportFormat == ReportFormat.Pdf ? ".pdf" : ".xls";
            if(param.ReportFormat == ReportFormat.Excel && param.ExcelExtension != null && !string.IsNullOrEmpty(param.ExcelExtension.Trim())) ext = param.ExcelExtension.Trim();
            string fileName = param.ReportName.Replace(' ', '_') + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
            string fileName2 = path + fileName + ext;

            //Zip file
            string zipFileName = fileName + ".zip";
            string zipFileName2 = path + zipFileName;

            bool status = true;
            if (status)
            {
                try
                {
                    File.WriteAllBytes(fileName2, result.ToArray());
                }
                catch (Exception ex)
                {
                    status = false;
                }
            }
            if (status)
            {
                try
                {
                    AttachUtil.Upload(fileName2, zipFileName2);
                }
                catch (Exception ex)
                {
                    status = false;
                }
            }
            byte[] data = null;
            if (status)
            {
                try
                {
                    data = File.ReadAllBytes(zipFileName2);
                }
                catch (Exception ex)
                {
                    status = false;
                }
            }

            return new Tuple<byte[], string>(data, zipFileName);
        }

        /// <summary>
        /// Validation is delegated to a BaseReportManager built from the same credential and token.
        /// </summary>
        public virtual string Validate(BaseReportParam param)
        {
            BaseReportManager t = new BaseReportManager(Credential, Token);
            return t.Validate(param);
        }

        /// <summary>
        /// Returns a stream at position 0 holding the rendered report. It returns null when
        /// BaseReportManager yields no workbook or the format is neither Pdf nor Excel.
        /// </summary>
        public virtual MemoryStream Generate(BaseReportParam param, string path)
        {
            //path to template
            BaseReportManager t = new BaseReportManager(Credential,Token);
            XlsFile xlsFile = t.GetXls(path, param);

            if (xlsFile != null)
            {
                MemoryStream result = new MemoryStream();
                switch (param.ReportFormat)
                {
                    case ReportFormat.Pdf:
                        using (FlexCelPdfExport x = new FlexCelPdfExport())
                        {
                            var paperSize = t.TPaperSize;
                            // A defined paper size from the manager replaces the exporter's
                            // default page size.
                            if (paperSize != FlexCel.Core.TPaperSize.Undefined)
                            {
                                x.PageSize = new FlexCel.Core.TPaperDimensions(paperSize);
                            }

                            // Row heights are recalculated across the whole workbook, scaled by
                            // 1.1, before rendering. All fonts are then mapped for the PDF.
                            xlsFile.AutofitRowsOnWorkbook(true, true, 1.1f);
                            x.FontMapping = TFontMapping.ReplaceAllFonts;
                            x.Workbook = xlsFile;
                            x.BeginExport(result);
                            x.ExportAllVisibleSheets(false, "Report");
                            x.EndExport();
                            result.Position = 0;
                            return result ?? new MemoryStream();
                        }
                    case ReportFormat.Excel:
                        // Excel output is the workbook saved natively, with no rendering step.
                        xlsFile.Save(result);
                        result.Position = 0;
                        return result ?? new MemoryStream();
                }
            }

            return null;
        }
    }
}
