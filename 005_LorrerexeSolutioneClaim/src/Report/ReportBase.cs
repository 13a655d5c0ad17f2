/*
 * Defines the common report object, which carries the IClaimRpt filter and login settings as
 * properties and runs the export. ExportReport calls the virtual CreateReport, which calls the
 * virtual LoadData; subclasses override both to choose their templates and data. GetReportTitle,
 * GetCompany and TrimEndImp supply values and a function to their templates. The finished workbook
 * is written to the current HTTP response as PDF or XLS, so these methods need a live HttpContext.
 */
namespace Lorrerex.eSolution.eClaim.Report
{
    using System;
    using System.IO;
    using System.Web;
    using System.Data;
    using FlexCel.XlsAdapter;
    using FlexCel.Core;
    using FlexCel.Report;
    using FlexCel.Render;
    using Lorrerex.eSolution.Adapter;
    using DbUtil;
    using Lorrerex.eSolution.eClaim.Core;

    public class ReportBase : IClaimRpt
    {
        public string TokenValue { get; set; }
        public string NewApprovalFlowCategory { get; set; }
        /// <summary>
        /// _DbConn backs the DbConn property. Both are public, so either can read or replace the
        /// connection.
        /// </summary>
        public DbConnect _DbConn;
        public string ErrorMsg { get; set; }
        public string ReportName { get; set; }
        public ReportFormat ReportFormat { get; set; }
        public ReportType ReportType { get; set; }
        public string TemplateFileName { get; set; }
        public string ClientName { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public bool IsSupervisor { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsFinance { get; set; }
        public bool IsEntryOfficer { get; set; }
        public string Status { get; set; }
        public string PeriodToTransfer { get; set; }
        public string EmpNo { get; set; }
        public string Cycle { get; set; }
        public string LoginYear { get; set; }
        public string ClaimCode { get; set; }
        public string SubCode { get; set; }
        public string LoginUser { get; set; }
        public string DepartmentCode { get; set; }
        public string CostCentre { get; set; }
        public string CompanyCode { get; set; }
        public string LoginCompanyCode { get; set; }
        public string FinanceUserCompanyList { get; set; }
        public string SectionCode { get; set; }
        public string DateType { get; set; }
        public string GenerateFileName { get; set; }
        public string NewApprovalCategory { get; set; }
        public string CategoryField { get; set; }
        public DateTime DateGiro { get; set; }
        public DateTime dtLogin { get; set; }
        public bool IsLimitApprovalFlowApproach { get; set; }
        public bool IsQueryTravelRequestReport { get; set; }
        public int iEntitlementYear { get; set; }
        public string LoginEmpCostCentre { get; set; }
        public bool IsEnabledTravelRequest { get; set; }
        public string DataDumpReportDesc { get; set; }
        public string TravelType { get; set; }
        public string Destination { get; set; }
        public string FlowGroup { get; set; }
        public string FlowQuery { get; set; }
        public string SortBy { get; set; }
        public bool IsPendingReinbursment { get; set; }
        public bool TransferToPayrollOnly { get; set; }
        public bool FilterSupervisorReportByFlow { get; set; }
        public string CutOffDateField { get; set; }




        public DbConnect DbConn
        {
            get
            {
                return _DbConn;
            }
            set
            {
                _DbConn = value;
            }
        }

        /// <summary>
        /// Returns false only when CreateReport yields null. Otherwise the file is sent and
        /// Response.End ends the request, so on success the return below, and code after the
        /// caller's call, may not run.
        /// </summary>
        public virtual bool ExportReport(ref DbConnect DbConn, IClaimRpt Rpt)
        {
            bool blSuccess = true;

            ExcelFile xls = CreateReport(ref DbConn, Rpt);
            if (xls != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    #region Cookie ½â¾ö16ÃëµÄÎÊÌâ

                    string sFileName = GenerateFileName;
                    xls.PrintToFit = true;
                    // PDF output uses the page size from GetTPaperSize, replaces every font, then
                    // exports all visible sheets into the memory stream.
                    if (ReportFormat == ReportFormat.PDF)
                    {
                        using (FlexCelPdfExport p = new FlexCelPdfExport())
                        {
                            FlexCel.Core.TPaperSize ps = GetTPaperSize();

                            p.PageSize = new TPaperDimensions(ps);

                            p.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;
                            p.Workbook = xls;
                            p.BeginExport(ms);
                            p.ExportAllVisibleSheets(false, "REPORTCLAIM");
                            p.EndExport();

                            ms.Position = 0;
                            HttpContext.Current.Response.Clear();

                            // A fileDownloadToken cookie carrying TokenValue goes out with the
                            // file. The response also names the attachment GenerateFileName plus
                            // .pdf and gives the exact stream length.
                            HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
                            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + ".pdf");
                            HttpContext.Current.Response.AddHeader("Content-Length", ms.Length.ToString());
                            HttpContext.Current.Response.ContentType = "application/pdf";
                            HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                            HttpContext.Current.Response.End();
                        }
                    }
                    else
                    {

                        #region Excel Autofix Column ÊÊÓ¦ÐÔ
                        // Columns 1 to 7 are autofitted with a 1.3 adjustment factor before the
                        // workbook is saved as XLS.
                        xls.AutofitCol(1, 7, false, float.Parse("1.3"));
                        #endregion

                        xls.Save(ms);
                        ms.Position = 0;
                        HttpContext.Current.Response.Clear();
                        HttpContext.Current.Response.AppendCookie(new HttpCookie("fileDownloadToken", TokenValue));
                        HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + ".xls");
                        HttpContext.Current.Response.AddHeader("Content-Length", ms.Length.ToString());
                        HttpContext.Current.Response.ContentType = "application/excel";
                        HttpContext.Current.Response.BinaryWrite(ms.ToArray());
                        HttpContext.Current.Response.End();
                    }
                    #endregion
                }
            }
            else
            {
                blSuccess = false;
            }
            return blSuccess;
        }

        /// <summary>
        /// Defaults to landscape A4; subclasses override this to change the PDF page.
        /// </summary>
        protected virtual FlexCel.Core.TPaperSize GetTPaperSize()
        {
            return FlexCel.Core.TPaperSize.A4Rotated;
        }


        /// <summary>
        /// Default pipeline: open the template, add whatever LoadData returns, register TrimEnd and
        /// run FlexCel. With no template name it returns null without setting ErrorMsg.
        /// </summary>
        protected virtual ExcelFile CreateReport(ref DbConnect DbConn, IClaimRpt rpt)
        {
            XlsFile xls = new XlsFile(true);
            string templateFile = TemplateFileName;
            if (!string.IsNullOrEmpty(templateFile))
            {
                xls.Open(HttpContext.Current.Server.MapPath(templateFile));
                #region FlexCell×î¼Ñ×öf·¨
                using (FlexCelReport fr = new FlexCelReport())
                {
                    DataSet dataSet = new DataSet();
                    dataSet = LoadData(ref DbConn, rpt);

                    if (dataSet != null)
                    {
                        fr.AddTable(dataSet);
                    }

                    fr.SetUserFunction("TrimEnd", new TrimEndImp());

                    fr.Run(xls);
                }
                #endregion

                return xls;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null here, so the base CreateReport adds no tables unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual DataSet LoadData(ref DbConnect DbConn, IClaimRpt rpt)
        {
            return null;
        }

        /// <summary>
        /// Returns the heading for the grouping column. The category decides it only when the
        /// session flag IsLimitApprovalFlowApproach is on: CST gives Cost Centre Code, SEC gives
        /// Section Code, and DEP or any other value keeps Department Code. The session flag is read
        /// here, not the property of the same name.
        /// </summary>
        public string GetReportTitle()
        {
            string retVal = "Department Code";
            if (EClaimSession.IsLimitApprovalFlowApproach)
            {
                if (NewApprovalFlowCategory == "CST")
                {
                    retVal = "Cost Centre Code";
                }
                else if (NewApprovalFlowCategory == "SEC")
                {
                    retVal = "Section Code";
                }
                else if (NewApprovalFlowCategory == "DEP")
                {
                    retVal = "Department Code";
                }
            }
            return retVal;
        }

        /// <summary>
        /// Opens DTCOMPANY through Paypara1Adapter, reads it back from DbConn.dbDataSet and sorts
        /// it by YEAR descending, so the company of the latest year wins. Returns an empty string
        /// when the open fails or there are no rows.
        /// </summary>
        public string GetCompany(ref DbConnect DbConn)
        {
            Paypara1Adapter dtCompany = new Paypara1Adapter();
            if (dtCompany.Open(ref DbConn, "DTCOMPANY", new Paypara1Adapter.Parameter()))
            {
                DataTable myDs = DbConn.dbDataSet.Tables["DTCOMPANY"];
                if (myDs != null && myDs.Rows.Count > 0)
                {
                    DataView dv = new DataView(myDs) { Sort = "YEAR DESC" };
                    return dv[0]["COMPANY"].ToString().Trim();
                }
            }

            return string.Empty;

        }

        /// <summary>
        /// trim ¿Õ¸ñ×Ô¶¨º¯Êý
        /// </summary>
        protected class TrimEndImp : FlexCel.Report.TFlexCelUserFunction
        {
            public TrimEndImp()
            {
            }

            /// <summary>
            /// TrimEnd template function: returns the first argument without trailing whitespace,
            /// or null for a null or empty value.
            /// </summary>
            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null)
                {
                    if (!string.IsNullOrEmpty(parameters[0].ToString()))
                    {
                        return parameters[0].ToString().TrimEnd();
                    }
                }
                return null;
            }
        }

    }
}
