/*
 * Fills an Excel template with FlexCel and returns the resulting workbook. A ReportId of -1 takes
 * caller-supplied data and a template name, sets header values such as dates, company name and
 * timestamp, and picks a template variant by custom key and language. Any other id loads a stored
 * report definition and builds a report object from it. That object loads the data, may add the
 * CODES lookup, and adds its own objects before the run. It returns null when no data comes back
 * or no template is configured. IsWithinFolder keeps the ad-hoc template path inside the given
 * folder.
 */
using FlexCel.Core;
using FlexCel.Report;
using FlexCel.XlsAdapter;
using System;
using System.Data;
using System.IO;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using FlexCel.Render;
using System.Dynamic;

namespace Lorrerex.Solution.Shared.Reports
{
    public partial class BaseReportManager : BaseHandler
    {
        /// <summary>
        /// param is dynamic. The stored-report branch writes Sql, ReportName, ReportValue,
        /// CustomKey and ExcelExtension back onto it, so it must accept those assignments.
        /// </summary>
        public XlsFile GetXls(string path, dynamic param)
        {
            if (param.ReportId == -1)
            {
                DataSet ds = new DataSet();
                if (param.Data != null)
                {
                    // The type check is exact, so a class derived from DataTable or DataSet
                    // matches neither branch and ds stays empty.
                    if (param.Data.GetType() == typeof(DataTable))
                        ds.Tables.Add((DataTable)param.Data);
                    else if (param.Data.GetType() == typeof(DataSet))
                        ds = (DataSet)param.Data;
                }

                FlexCelReport fr = new FlexCelReport();
                // Every table in ds is registered with the report under its own table name.
                fr.AddTable(ds);

                // Each grouping field becomes a report value with its values joined by ", ". For
                // example, {"A","B"} gives "A, B", and null Values gives an empty string.
                if (param.MapFieldGrouping != null && param.MapFieldGrouping.Count > 0)
                    foreach (MapFieldItem mfi in param.MapFieldGrouping)
                        fr.SetValue(mfi.Field, mfi.Values != null ? string.Join(", ", mfi.Values) : "");

                if (param.StartDate != null)
                    fr.SetValue("START_DATE", param.StartDate.ToString("dd/MM/yyyy"));

                if (param.EndDate != null)
                    fr.SetValue("END_DATE", param.EndDate.ToString("dd/MM/yyyy"));

                // "hh" is the 12-hour clock with no AM/PM marker, so 15:05 prints as 03:05.
                fr.SetValue("TIMESTAMP", DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss"));

                DataTable dtC = null;
                dtC = new PayPara1Handler(CredentialToken).Get("");
                // The first row's COMPANY column is used when present. Otherwise the credential's
                // company is used.
                if (dtC != null && dtC.Columns.Contains("COMPANY") && dtC.Rows.Count > 0)
                    fr.SetValue("COMPANY_NAME", dtC.Rows[0]["COMPANY"].ToTrim());
                else
                    fr.SetValue("COMPANY_NAME", CredentialToken.Company);

                XlsFile xls = new XlsFile(true);
                string mainForm = string.Format("{0}\\{1}", path, param.Template);
                // This runs before any file is opened. A Template such as "..\\x.xls" resolves
                // outside path and throws.
                if (!IsWithinFolder(path, mainForm))
                    throw new ArgumentException("Invalid template name.");
                if (CredentialToken.Language != "En")
                {
                    // The language code is inserted after every dot. "Pay.xls" with "Fr" becomes
                    // "Pay.Fr.xls", and "a.b.xls" becomes "a.Fr.b.Fr.xls".
                    string langForm = string.Format("{0}\\{1}", path, param.Template.Replace(".", "." + CredentialToken.Language + "."));
                    if (File.Exists(langForm))
                        mainForm = langForm;
                }

                // A custom key containing invalid file-name characters is ignored without error.
                if (!string.IsNullOrEmpty(param.CustomKey) && ((string)param.CustomKey).IndexOfAny(Path.GetInvalidFileNameChars()) < 0)
                {
                    // ".key" is appended to each occurrence of the module name in path. Path
                    // "C:\\Rep\\Pay", module "Pay" and key "X" give "C:\\Rep\\Pay.X".
                    string customPath = path.Replace(CredentialToken.Module, string.Format("{0}.{1}", CredentialToken.Module, (object)param.CustomKey));
                    string customForm = string.Format("{0}\\{1}", customPath, param.Template);
                    // Later matches overwrite earlier ones, so precedence is custom-language, then
                    // custom, then language, then base.
                    if (File.Exists(customForm))
                        mainForm = customForm;

                    if (CredentialToken.Language != "En")
                    {
                        string langTemplate = param.Template.Replace(".", "." + CredentialToken.Language + ".");
                        string customLangForm = string.Format("{0}\\{1}", customPath, langTemplate);
                        if (File.Exists(customLangForm))
                            mainForm = customLangForm;
                    }
                }

                xls.Open(mainForm);
                // Run fills the opened template in place. Only the report is disposed, and the
                // in-memory workbook is returned.
                fr.Run(xls);
                fr.Dispose();
                return xls;
            }
            else
            {
                // Only the first row of the definition is read.
                dynamic dtReport = new ReportHandler(CredentialToken).Get(param.ReportId);
                param.Sql = dtReport.Rows[0]["SQL"].ToString().Trim();
                param.ReportName = dtReport.Rows[0]["NAME"].ToString().Trim();
                param.ReportValue = dtReport.Rows[0]["VALUE"].ToString().Trim();
                param.CustomKey = dtReport.Rows[0]["CUSTOM_KEY"].ToString().Trim();
                // NAMESPACE is optional. Without it, the current NameSpace value is passed to
                // GetReport.
                if (dtReport.Columns.Contains("NAMESPACE"))
                    NameSpace = dtReport.Rows[0]["NAMESPACE"].ToString().Trim();

                string template = dtReport.Rows[0]["TEMPLATE"].ToString().Trim();

                dynamic report = GetReport(NameSpace, param.ReportValue, param.CustomKey);
                report.CredentialToken = CredentialToken;
                report.Token = Token;
                report.DbPointer = base.DbPointer;
                // Credential, token and database pointer are assigned before GetEmps is called.
                report.GetEmps();

                // An empty template returns null without loading data or setting ErrMsg.
                if (!string.IsNullOrEmpty(template))
                {
                    XlsFile xls = new XlsFile(true);
                    // A trailing backslash is dropped so the joins below don't produce a doubled
                    // separator.
                    if (path.Substring(path.Length - 1, 1) == "\\")
                        path = path.Substring(0, path.Length - 1);

                    string defaultForm = path + "\\" + template;
                    string companyForm = path + "\\" + CredentialToken.Company + "\\" + template;
                    string customForm = "";
                    string customCompanyForm = "";
                    if (!string.IsNullOrEmpty(param.CustomKey))
                    {
                        string customPath = path.Replace(CredentialToken.Module, string.Format("{0}.{1}", CredentialToken.Module, (object)param.CustomKey));
                        customForm = customPath + "\\" + template;
                        customCompanyForm = string.Format("{0}\\{1}\\{2}", customPath, CredentialToken.Company, template);
                    }

                    string extension = "";
                    // The first existing file wins: custom-company, custom, company, then default.
                    // With no custom key the custom paths are "", which File.Exists rejects.
                    // Language variants apply only to company and default forms.
                    if (File.Exists(customCompanyForm))
                    {
                        extension = Path.GetExtension(customCompanyForm);
                        xls.Open(customCompanyForm);
                    }
                    else if (File.Exists(customForm))
                    {
                        extension = Path.GetExtension(customForm);
                        xls.Open(customForm);
                    }
                    else if (File.Exists(companyForm))
                    {
                        if (CredentialToken.Language != "En")
                        {
                            // Replacing ".xls" also matches inside ".xlsx", so "Pay.xlsx" becomes
                            // "Pay.Fr.xlsx".
                            string langForm = companyForm.Replace(".xls", "." + CredentialToken.Language + ".xls");
                            if (File.Exists(langForm))
                                companyForm = langForm;
                        }
                        extension = Path.GetExtension(companyForm);
                        xls.Open(companyForm);
                    }
                    else if (File.Exists(defaultForm))
                    {
                        if (CredentialToken.Language != "En")
                        {
                            string langForm = defaultForm.Replace(".xls", "." + CredentialToken.Language + ".xls");
                            if (File.Exists(langForm))
                                defaultForm = langForm;
                        }
                        extension = Path.GetExtension(defaultForm);
                        xls.Open(defaultForm);
                    }

                    // The extension stays empty if none of the candidate files exists.
                    param.ExcelExtension = extension;

                    FlexCelReport fr = new FlexCelReport();
                    fr.SetValue("REPORT_NAME", param.ReportName);

                    dynamic data = report.LoadData(param);
                    // Any exception from IsHtml is swallowed, leaving HtmlMode unchanged.
                    try
                    {
                        fr.HtmlMode = report.IsHtml();
                    }
                    catch
                    {
                    }

                    if (data != null)
                    {
                        fr.AddTable(data);
                        // A CODES table exposes GetCodeDescr to template formulas as a lookup over
                        // that table.
                        if (data != null && data.Tables["CODES"] != null)
                            fr.SetUserFunction("GetCodeDescr", new BaseReportItem.CodeDescr(data.Tables["CODES"]));

                        TPaperSize = report.GetPaperSize();
                        // fr is passed by ref, so the report may add values or tables to it or
                        // replace it before the run.
                        report.AddObjectToFlexcell(param, ref fr, data);

                        fr.Run(xls);
                        fr.Dispose();

                        // The data tables are disposed after the run; the filled workbook keeps
                        // its values.
                        foreach (DataTable table in data.Tables)
                            table.Dispose();

                        return xls;
                    }

                    // Null data leaves ErrMsg set for the caller, and null is returned.
                    ErrMsg = "No records.";
                }
                return null;
            }
        }

        private static bool IsWithinFolder(string folder, string file)
        {
            // The trailing separator stops sibling prefixes from matching. Folder "C:\\T" would
            // otherwise accept "C:\\Temp\\x.xls". The comparison ignores case.
            string root = Path.GetFullPath(folder + "\\");
            return Path.GetFullPath(file).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
