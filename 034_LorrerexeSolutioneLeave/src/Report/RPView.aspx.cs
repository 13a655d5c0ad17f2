/*
 * Builds and delivers leave reports. On first load it resolves the reporting year and month, then
 * writes them and a set of SQL condition fragments into the session query parameters. It then asks
 * a report factory to fill a DataSet for the chosen report type. Depending on the report type and
 * the session flags, the filled DataSet is merged into a FlexCel Excel template and streamed as a
 * PDF or XLS download or shown in the FlexCel HTML viewer; it may instead be bound to a Crystal
 * Reports file, or the request is redirected to a separate output page. GetReportName,
 * GetTemplateFileName, GetGenerateFileName and GetFilePageSize supply the per-type factory name,
 * .rpt file, Excel template, title and PDF paper size. The database connection is opened in
 * Page_Init and closed on each final output branch, and the Crystal document is released in
 * Page_Unload.
 */
namespace Lorrerex.eSolution.eLeave.Report
{
	using System;
	using System.Configuration;
	using System.IO;
	using System.Data;
	using System.Linq;
	using CrystalDecisions.CrystalReports.Engine;
	using CrystalDecisions.Web;
    using System.Web.UI;
    using Lorrerex.eSolution.eLeave.Adapter;
    using Lorrerex.eSolution.eLeave.Class;

	using Lorrerex.eSolution.Adapter;
	using Lorrerex.eSolution.Class;
	using Lorrerex.WebUtil;
	using Lorrerex.DataUtil;

    using FlexCel.Core;
    using FlexCel.XlsAdapter;
    using FlexCel.Render;
    using FlexCel.Report;
    using FlexCel.Pdf;
    using FlexCel.AspNet;

    public partial class RPView : ELeaveBasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		/// <summary>
		/// Crystal viewer that OpenReport renders into on the fallback branch; ProcessExcelReport
		/// hides it whenever the FlexCel path is taken.
		/// </summary>
		protected CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;
        /// <summary>
        /// FlexCel HTML viewer, shown only when ProcessExcelReport builds a workbook and the format
        /// is neither PDF nor EXCELFILE; Page_Init sets its image export options on every request.
        /// </summary>
        protected FlexCelAspViewer FlexCelAspViewer1;
        /// <summary>
        /// Back button made visible by ProcessExcelReport, so it appears on every FlexCel path,
        /// including when the workbook could not be built.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputButton btnBack;

        /// <summary>
        /// Working period as strings. Page_Init fills them on first load, GetAnnYearMonth
        /// overwrites them with the resolved annual period, and GetQueryInfo copies them into the
        /// session query parameters; on postback they keep these empty defaults because the
        /// first-load block is skipped.
        /// </summary>
        string sYear = string.Empty;
        string sMonth = string.Empty;
        /// <summary>
        /// Start of the chosen month as text, day-first unless the login date type is mdy; it is
        /// only the input date handed to GetAnnYearMonth.
        /// </summary>
        string sDate = string.Empty;
        /// <summary>
        /// Year bounds in yyyy-MM-dd form; Page_Init first sets calendar-year defaults and
        /// GetAnnYearMonth replaces them, after which GetQueryInfo stores them and the block2
        /// branch reads them back.
        /// </summary>
        string sFirstDateOfYear = string.Empty;
        string sLastDateOfYear = string.Empty;
        /// <summary>
        /// Set when the only employee in the filter has ENT_METHOD D; it makes GetQueryInfo pin the
        /// FIN condition to month 12, just as the DecYtd session flag does.
        /// </summary>
        bool bIsDecYtd = false;
        /// <summary>
        /// Crystal report document held for the page's lifetime and released in Page_Unload.
        /// </summary>
        ReportDocument Rep = new ReportDocument();
		/// <summary>
		/// Shared adapter for the period lookup, the employee ENT_METHOD check, the CheckWorkDay
		/// calls in the block2 walk and the config read in CreateReport.
		/// </summary>
		LeaveAdapter		adpLeave	= new LeaveAdapter();
        /// <summary>
        /// Carries extra inputs into adapter calls: Page_Init sets Page and lblHiredDate before
        /// GetAnnYearMonth, and the block2 walk overwrites its ID, day, leave code, method and
        /// selected fields before each CheckWorkDay call.
        /// </summary>
        LeaveClass objLeaveClass = new LeaveClass();

        /// <summary>
        /// Does all the work during Init. The first-load block resolves the period and writes the
        /// query conditions. The rest runs on every request: it fetches the data through the report
        /// factory and sends it to one of four outputs. On a postback GetQueryInfo is skipped, so
        /// the factory works with whatever ELeaveSession.QueryParameter already holds.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            // Images in the HTML export are written as temporary files under the solution's
            // images/Flexcel folder; the path is rooted at the site root plus the name
            // PathUtil.GetSolutionName returns, so a solution name S maps /S/images/Flexcel to a
            // physical folder.
            this.FlexCelAspViewer1.ImageExportMode = FlexCel.AspNet.TImageExportMode.TemporaryFiles;
            this.FlexCelAspViewer1.RelativeImagePath = Server.MapPath(@"/" + PathUtil.GetSolutionName() + @"/images/Flexcel");

            // The report factory receives this DataSet by reference, and the chosen renderer reads
            // the same instance afterwards, so it has to stay this one object through to
            // ProcessExcelReport or OpenReport.
            DataSet dataSet = new DataSet();
            // The connection must be open before the first-load block, because GetAnnYearMonth,
            // OpenTableEmployee and the block2 branch of GetQueryInfo all run their queries on
            // DbConn.
            base.OpenDB();
            if (!Page.IsPostBack)
            {
                // An entry with page=access skips the usual criteria screen: it forces the
                // supervisor list report as an Excel download for the login period and takes the
                // employee and department filters from the query string.
                if (Request["page"] == "access")
                {
                    // These defaults replace whatever period, report type and format the session
                    // held before.
                    ELeaveSession.QueryParameter.Period_Year = LoginSession.Year;
                    ELeaveSession.QueryParameter.Period_Month = LoginSession.Month;
                    ELeaveSession.QueryParameter.ReportType = "suplist";
                    ELeaveSession.QueryParameter.RptFormat = "EXCELFILE";

                    // Turns a comma list into a quoted SQL list: after ToTrim, a filter of
                    // A01,B'02 has its quote doubled and each comma turned into ',' giving
                    // 'A01','B''02'.
                    if (!String.IsNullOrEmpty(Request["empFilter"]))
                        ELeaveSession.QueryParameter.Emp_Filter = "'" + Request["empFilter"].ToTrim().Replace("'", "''").Replace(",", @"','") + "'";

                    // The department value is quoted as a single item; commas are not split, so
                    // D1,D2 becomes 'D1,D2'.
                    if (!String.IsNullOrEmpty(Request["dept"]))
                        ELeaveSession.QueryParameter.Department = "'" + Request["dept"].ToTrim().Replace("'", "''") + "'";
                }

                // Defaults to the login period, replaced below by the session's Period_Year and
                // Period_Month only when both are non-empty.
                this.sYear = LoginSession.Year;
                this.sMonth = LoginSession.Month;

                if (ELeaveSession.QueryParameter.Period_Month != "" && ELeaveSession.QueryParameter.Period_Year != "")
                {
                    this.sYear = ELeaveSession.QueryParameter.Period_Year;
                    this.sMonth = ELeaveSession.QueryParameter.Period_Month;
                }

                // These three report types carry their period in Year_ and Custom instead, and
                // this override wins over both earlier choices.
                if ((ELeaveSession.QueryParameter.ReportType == "block2") ||
                    (ELeaveSession.QueryParameter.ReportType == "block3") ||
                    (ELeaveSession.QueryParameter.ReportType == "bal3")
                    )
                {
                    this.sYear = ELeaveSession.QueryParameter.Year_;
                    this.sMonth = ELeaveSession.QueryParameter.Custom;
                }

                // Builds the first day of the chosen month: month 03 of year Y gives 01/03/Y, or
                // 03/01/Y when the login date type is mdy.
                this.sDate = "01/" + this.sMonth + "/" + this.sYear;
                if (LoginSession.DateType == "mdy")
                    this.sDate = this.sMonth + "/01/" + this.sYear;

                // Calendar-year bounds as a starting value only; GetAnnYearMonth overwrites them
                // through its out parameters.
                this.sFirstDateOfYear = this.sYear + "-01-01";
                this.sLastDateOfYear = this.sYear + "-12-31";

                // Set before GetAnnYearMonth, which receives objLeaveClass as its last argument.
                this.objLeaveClass.Page = "LeaveView";

                // When the class holds no hired date yet, it is seeded with the first of the login
                // month in day-first form, not with the mdy-aware sDate.
                if (string.IsNullOrEmpty(this.objLeaveClass.lblHiredDate))
                    this.objLeaveClass.lblHiredDate = "01/" + LoginSession.Month + "/" + LoginSession.Year;

                // Resolves the annual period for ANNU around sDate and overwrites all four period
                // fields; on failure the method returns at once, so no report name, data fetch or
                // output happens for this request.
                if (!this.adpLeave.GetAnnYearMonth(
                        ref this.DbConn, "ANNU", this.sDate, out this.sYear, out this.sMonth,
                        out this.sFirstDateOfYear, out this.sLastDateOfYear, this.objLeaveClass))
                {
                    return;
                }

                // With any of the three report flags set, Emp_Filter holds quoted employee codes.
                // A filter without a comma names at most one employee, whose ENT_METHOD is looked
                // up after the quotes are stripped, so 'E01' becomes E01.
                if (((ELeaveSession.CrystalRpt == "1") ||
                    (ELeaveSession.ExcelRpt == "1")
                    ) || (ELeaveSession.NewReport == "1"))
                {
                    if (!(ELeaveSession.QueryParameter.Emp_Filter.Contains(",")))
                    {
                        DataTable tbl = new DataTable();
                        if (!this.adpLeave.OpenTableEmployee(ref this.DbConn, ELeaveSession.QueryParameter.Emp_Filter.Replace("'", ""),
                            "ENT_METHOD", ref tbl, 45))
                            return;

                        // Only an exact single match counts; zero rows, as for an empty filter,
                        // leave the period as resolved. ENT_METHOD D moves the month to 12 and
                        // raises bIsDecYtd.
                        if (tbl.Rows.Count == 1)
                        {
                            if (tbl.Rows[0]["ENT_METHOD"].ToString() == "D")
                            {
                                this.sMonth = "12";
                                this.bIsDecYtd = true;
                            }
                        }
                    }
                }

                // Must come after the period is final, since it copies sYear, sMonth and the year
                // bounds into the session conditions.
                this.GetQueryInfo();
            }

            // Both stay null for a report type GetReportName does not list, because its switch has
            // no default; annuCfForfiet gets an empty file name.
            string reportName = null;
            string reportFile = null;
            this.GetReportName(ref reportName, ref reportFile);

            // Runs on every request, postbacks included; the factory gets the DataSet, the open
            // connection and the ELeaveToken from the session, and the factory name from
            // GetReportName picks the report.
            ReportFactoryProvider rpProvider = new ReportFactoryProvider(ref dataSet, ref this.DbConn, (ELeaveToken)this.Session["ELeaveToken"]);
            rpProvider.GetReport(reportName);

            // Routing order matters. lvdet and entsum always go to FlexCel; next comes the older
            // Excel flag with a listed type, then NewReport with PDF or EXCELFILE for any type.
            // Everything else goes to Crystal, except block, which redirects.
            string rptFormat = ELeaveSession.QueryParameter.RptFormat;
            string sRptType = ELeaveSession.QueryParameter.ReportType;
            // lvdet and entsum go to FlexCel whatever the report flags or format say.
            if (sRptType.Equals("lvdet", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("entsum", StringComparison.CurrentCultureIgnoreCase))
            {
                // The connection is closed before the workbook is built; CreateReport opens and
                // closes its own connection when it needs the company name from the database.
                this.DbConn.CloseConnection();
                this.ProcessExcelReport(dataSet);
            }
            else if (
                (ELeaveSession.ExcelRpt == "1" && ELeaveSession.NewReport != "1")
                && (
                    (sRptType.Equals("taken", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("lvrecord", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("enttl", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("summary", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("taken_", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("takenD", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("enttl_", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("appr", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("appl", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("urg", StringComparison.CurrentCultureIgnoreCase) || 
                    sRptType.Equals("pend", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("recommend", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("verified", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("endorsed", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("cancel", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("reject", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("suplist", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("attn", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("block", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("adjust", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("adjust2", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("bal2", StringComparison.CurrentCultureIgnoreCase) ||
                    sRptType.Equals("balance", StringComparison.CurrentCultureIgnoreCase)
                    ) || sRptType.Equals("annuCfForfiet", StringComparison.CurrentCultureIgnoreCase)
                )
            )
            {
                // Reached only when ExcelRpt is 1 and NewReport is not 1, and the type is in the
                // list above or is annuCfForfiet; with NewReport on, these types fall through to
                // the next test instead.
                this.DbConn.CloseConnection();
                this.ProcessExcelReport(dataSet);
            }
            else if ((rptFormat.Equals("PDF", StringComparison.CurrentCultureIgnoreCase) || rptFormat.Equals("EXCELFILE", StringComparison.CurrentCultureIgnoreCase)) && ELeaveSession.NewReport == "1")
            {
                // With NewReport on, the format rather than the type decides: PDF and EXCELFILE of
                // any type use the FlexCel template path.
                this.DbConn.CloseConnection();
                this.ProcessExcelReport(dataSet);
            }
            else
            {
                // block reaches this point only when its Excel branch above was not taken; the
                // connection is closed first because Response.Redirect ends the response by
                // default and nothing after it runs.
                if (sRptType.Equals("block", StringComparison.CurrentCultureIgnoreCase))
                {
                    this.DbConn.CloseConnection();
                    Response.Redirect("LeaveOutput.aspx?output=1");
                }
                else
                {
                    // Crystal fallback: the .rpt named by GetReportName is bound to the filled
                    // DataSet and shown in CrystalReportViewer1; the connection is closed only
                    // after OpenReport returns.
                    this.OpenReport(reportFile, ref dataSet, CrystalReportViewer1);
                    this.DbConn.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Renders the FlexCel output. It switches the page to FlexCel mode first and builds a
        /// workbook from the template with CreateReport. It then either streams the workbook as a
        /// PDF or XLS download or hands it to the on-page HTML viewer. CreateReport returns null
        /// after a NullReferenceException, and then nothing is sent or shown beyond the back button
        /// and the error prompt.
        /// </summary>
        private void ProcessExcelReport(DataSet dataSet)
        {
            this.btnBack.Visible = true;
            this.CrystalReportViewer1.Visible = false;
            string rptFormat = ELeaveSession.QueryParameter.RptFormat;
            string sRptType = ELeaveSession.QueryParameter.ReportType;

            ExcelFile xls = this.CreateReport(dataSet, sRptType);
            if (xls != null)
            {
                // Same title string the template receives as ReportName; the extension is added
                // per format.
                string fileName = this.GetGenerateFileName(sRptType);
                if (rptFormat.Equals("PDF", StringComparison.CurrentCultureIgnoreCase))
                {
                    #region generaet pdf
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                        {
                            // Paper size comes from GetFilePageSize: rotated A4 for the listed
                            // wide report types, portrait A4 otherwise.
                            TPaperSize paperSize = GetFilePageSize(sRptType);

                            pdf.PageSize = new TPaperDimensions(paperSize);
                            pdf.PrintRangeLeft = 1;
                            pdf.PrintRangeRight = 1;
                            pdf.FontMapping = TFontMapping.ReplaceStandardFonts;
                            // The export calls run in this order: bind the workbook, begin on the
                            // stream, export every visible sheet, end; the stream is complete only
                            // after EndExport.
                            pdf.Workbook = xls;
                            pdf.BeginExport(ms);
                            pdf.ExportAllVisibleSheets(false, "FlexCel");
                            pdf.EndExport();
                            ms.Position = 0;

                            // Clearing drops any page markup already buffered, so the response
                            // body holds only the PDF bytes whose length is announced in
                            // Content-Length.
                            Response.Clear();
                            Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".pdf");
                            Response.AddHeader("Content-Length", ms.Length.ToString());
                            Response.ContentType = "application/pdf";
                            Response.BinaryWrite(ms.ToArray());
                            // Response.End stops the rest of the page, so neither viewer renders
                            // after a download.
                            Response.End();
                        }
                    }
                    #endregion
                }
                else if (rptFormat.Equals("EXCELFILE", StringComparison.CurrentCultureIgnoreCase))
                {
                    #region generate excel
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // Saves the filled workbook into memory in its native format; its length
                        // then drives Content-Length and the bytes are written in one call.
                        xls.Save(stream);
                        stream.Position = 0;

                        Response.Clear();
                        Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName + ".xls");
                        Response.AddHeader("Content-Length", stream.Length.ToString());
                        Response.ContentType = "application/excel";
                        Response.BinaryWrite(stream.ToArray());
                        Response.End();
                    }
                    #endregion
                }
                else
                {
                    // Any other format, an empty one included, shows the workbook on the page
                    // through the FlexCel HTML viewer instead of downloading it.
                    FlexCelAspViewer1.Visible = true;
                    FlexCelAspViewer1.HtmlExport.Workbook = xls;
                }
            }
        }

		protected void Page_Unload(object sender, System.EventArgs e)
		{
			// Closes and then disposes the Crystal document at the end of each request, whichever
			// output path ran.
			this.Rep.Close();
			this.Rep.Dispose();
		}

        private void GetReportName(ref string reportName, ref string reportFile)
        {
            // Maps the report type to the factory report name and the Crystal .rpt file. The
            // switch is case-sensitive, unlike the case-insensitive tests in Page_Init, and an
            // unlisted type leaves both values as the caller passed them.
            switch (ELeaveSession.QueryParameter.ReportType)
            {
                case "taken":
                    reportName = "TakenReport";
                    reportFile = "RP_LeaveTaken.rpt";
                    break;

                case "enttl":
                    reportName = "EntitleReport";
                    reportFile = "RP_LeaveEntitle.rpt";
                    break;

                // taken_ shares the .rpt with taken but asks the factory for a different report,
                // so the data differ while the layout file is the same.
                case "taken_":
                    reportName = "Taken_Report";
                    reportFile = "RP_LeaveTaken.rpt";
                    break;

                case "takenD":
                    reportName = "LeaveTakenBrief";
                    reportFile = "RP_LeaveTakenBrief.rpt";
                    break;

                case "lvrecord":
                    reportName = "LeaveRecord";
                    reportFile = "RP_LeaveRecord.rpt";
                    break;

                // enttl_ pairs with enttl the same way taken_ pairs with taken.
                case "enttl_":
                    reportName = "Entitle_Report";
                    reportFile = "RP_LeaveEntitle.rpt";
                    break;

                case "attn":
                    reportName = "AttendanceReport";
                    reportFile = "RP_LeaveAttendance.rpt";
                    break;

                case "attsum":
                    reportName = "LeaveAttendanceSummary";
                    reportFile = "RP_AttendanceSummary.rpt";
                    break;

                case "empsum":
                    reportName = "LeaveSummaryEmployee";
                    reportFile = "RP_LeaveSummaryEmployee.rpt";
                    break;

                case "attn2":
                    reportName = "AttendanceReport2";
				    reportFile = "RP_LeaveAttendance2.rpt";
                    break;

                case "attn3":
                    reportName = "AttendanceReport3";
                    reportFile = "RP_LeaveAttendance3.rpt";
                    break;

                // appr and the eight approval-state types after it all use ApprovedReport with one
                // .rpt. Which requests appear comes from the ConditionApprovedState that
                // GetQueryInfo sets per type, and CreateReport changes the column labels.
                case "appr":
                    reportName = "ApprovedReport";
                    reportFile = "RP_LeaveApproved.rpt";
                    break;
                
                case "appl":
                    reportName = "ApprovedReport";
                    reportFile = "RP_LeaveApproved.rpt";
                    break;

                case "pend":
                    reportName = "ApprovedReport";
                    reportFile = "RP_LeaveApproved.rpt";
                    break;

                case "recommend":
                    reportName = "ApprovedReport";
                    reportFile = "RP_LeaveApproved.rpt";
                    break;

                case "verified":
                    reportName = "ApprovedReport";
                    reportFile = "RP_LeaveApproved.rpt";
                    break;

                case "endorsed":
                    reportName = "ApprovedReport";
                    reportFile = "RP_LeaveApproved.rpt";
                    break;

                case "cancel":
                    reportName = "ApprovedReport";
                    reportFile = "RP_LeaveApproved.rpt";
                    break;

                case "reject":
                    reportName = "ApprovedReport";
                    reportFile = "RP_LeaveApproved.rpt";
                    break;

                case "urg":
                    reportName = "ApprovedReport";
                    reportFile = "RP_LeaveApproved.rpt";
                    break;

                case "wise":
                    reportName = "DayWiseSummaryForLeaves";
                    reportFile = "RP_DayWiseSummaryForLeaves.rpt";
                    break;

                case "mcrc":
                    reportName = "MedicalCertificateReceiptConfirmationReport";
                    reportFile = "RP_MedicalCertificateReceiptConfirmationReport.rpt";
                    break;

                case "outs":
                    reportName = "OutstandingLeave";
                    reportFile = "RP_OutstandingLeave.rpt";
                    break;

                case "blnc":
                    reportName = "LeaveBalance";
                    reportFile = "RP_LeaveBalance.rpt";
                    break;

                case "msmry":
                    reportName = "LeaveSummary";
                    reportFile = "RP_LeaveSummary.rpt";
                    break;

                case "ysmry":
                    reportName = "LeaveSummaryYearly";
                    reportFile = "RP_LeaveSummaryYearly.rpt";
                    break;

                case "mlsr":
                    reportName = "MonthlyLeaveStatus";
                    reportFile = "RP_MonthlyLeaveStatus.rpt";
                    break;

                case "ylsr":
                    reportName = "YTDLeaveStatus";
                    reportFile = "RP_YTDLeaveStatus.rpt";
                    break;

                case "suplist":
                    reportName = "LeaveSupervisorList";
                    reportFile = "RP_SupervisorList.rpt";
                    break;

                case "adjust":
                    reportName = "LeaveAdjustment";
                    reportFile = "RP_LeaveAdjustment.rpt";
                    break;

                case "adjust2":
                    reportName = "LeaveAdjustment2";
                    reportFile = "RP_LeaveAdjustment2.rpt";
                    break;

                case "bal2":
                    reportName = "LeaveBalance2";
                    reportFile = "RP_LeaveBalance2.rpt";
                    break;

                case "block":
                    reportName = "LeaveBlock";
                    reportFile = "RP_LeaveBlock.rpt";
                    break;

                // summary uses the same factory name and file as msmry.
                case "summary":
                    reportName = "LeaveSummary";
                    reportFile = "RP_LeaveSummary.rpt";
                    break;

                case "block2":
                    reportName = "LeaveBlockDetail";
                    reportFile = "RP_LeaveBlockDetail2.rpt";
                    break;

                case "block3":
                    reportName = "LeaveBlockBreakdown";
                    reportFile = "RP_LeaveBlockBreakdown.rpt";
                    break;

                case "bal3":
                    reportName = "LeaveAnnuBalance";
                    reportFile = "RP_LeaveAnnuBalance.rpt";
                    break;

                case "accr":
                    reportName = "LeaveAccrual";
                    reportFile = "RP_LeaveAccrual.rpt";
                    break;

                // balance reuses everything from bal2; GetQueryInfo, though, limits only bal2 to
                // the ANNU leave code.
                case "balance":
                    reportName = "LeaveBalance2";
                    reportFile = "RP_LeaveBalance2.rpt";
                    break;

                case "lvdet":
                    reportName = "LeaveDetails";
                    reportFile = "RP_LeaveDetails.rpt";
                    break;

                // entsum reuses the lvdet Crystal file with its own factory report; Page_Init
                // always routes both to FlexCel, so this file name is not used for them.
                case "entsum":
                    reportName = "LeaveEntitlementSummary";
                    reportFile = "RP_LeaveDetails.rpt";
                    break;
                    
                // No Crystal file; GetTemplateFileName maps this type to the
                // LeaveCarriedFwdForfeit Excel template for the FlexCel path.
                case "annuCfForfiet":
                    reportName = "CarriedFwdForfeit";
                    reportFile = "";
                    break;
            }
        }
        /// <summary>
        /// Get Query Information to build query
        /// </summary>
        private void GetQueryInfo()
        {
            // The resolved period goes into the session first, because the block2 branch further
            // down reads FirsDayOfYear and LastDayOfYear back from there.
            ELeaveSession.QueryParameter.FirsDayOfYear = this.sFirstDateOfYear;
            ELeaveSession.QueryParameter.LastDayOfYear = this.sLastDateOfYear;
            ELeaveSession.QueryParameter.Month = this.sMonth;
            ELeaveSession.QueryParameter.Year = this.sYear;
            // The ConnectionType key has to exist in appSettings; without it the ToString call
            // throws a NullReferenceException.
            ELeaveSession.QueryParameter.ConnectionType = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();
            // LeaveCode is inserted verbatim, so it must already be a quoted comma list: 'A','B'
            // yields LEVCODE.LEAVE_CODE IN ('A','B').
            ELeaveSession.QueryParameter.ConditionByLeaveCode = " AND LEVCODE.LEAVE_CODE IN (" + ELeaveSession.QueryParameter.LeaveCode + ") ";
            // bal2 ignores the chosen leave codes and always reports ANNU.
            if (ELeaveSession.QueryParameter.ReportType == "bal2")
                ELeaveSession.QueryParameter.ConditionByLeaveCode = " AND LEVCODE.LEAVE_CODE IN ('ANNU') ";
            // The financial-year filter uses the resolved Year, while the EMP_LVTX year filter
            // below uses Year_ from the criteria.
            ELeaveSession.QueryParameter.ConditionByFinYear = " AND LEVCODE.FIN_PERIOD = '" + ELeaveSession.QueryParameter.Year + "'";
            ELeaveSession.QueryParameter.ConditionByYear = " AND EMP_LVTX.Year = '" + ELeaveSession.QueryParameter.Year_ +"'";
			// Covers the whole Period month: year Y and month 02 give START_DATE from 'Y-02-01'
			// through 'Y-02-' plus the last day GetLastDatePeriod returns. Convert.ToInt32 throws
			// on an empty or non-numeric year or month, so both must be set before this runs.
			ELeaveSession.QueryParameter.ConditionByPeriod = " AND LEVCODE.START_DATE >= '" + ELeaveSession.QueryParameter.Period_Year +"-" + ELeaveSession.QueryParameter.Period_Month  +"-01' AND LEVCODE.START_DATE <= '" 
				+ ELeaveSession.QueryParameter.Period_Year +"-" + ELeaveSession.QueryParameter.Period_Month  
				+"-" + DateUtil.GetLastDatePeriod(Convert.ToInt32(ELeaveSession.QueryParameter.Period_Year),Convert.ToInt32(ELeaveSession.QueryParameter.Period_Month)) + "'";
            // Department is also taken verbatim and must be a quoted list, as Page_Init builds it
            // for page=access; a blank value clears the condition.
            if (ELeaveSession.QueryParameter.Department.Trim() != "")
                ELeaveSession.QueryParameter.ConditionByDepartmentCode = " AND LEVCODE.DEPARTMENT_CODE IN (" + ELeaveSession.QueryParameter.Department + ") ";
            else
                ELeaveSession.QueryParameter.ConditionByDepartmentCode = "";
            // A category code gets one pair of quotes around the whole value, so C1 gives IN
            // ('C1'); a blank value clears it.
            if (ELeaveSession.QueryParameter.CategoryCode.Trim() != "")
                ELeaveSession.QueryParameter.ConditionByCategoryCode = " AND LEVCODE.CATEGORY_CODE IN ('" + ELeaveSession.QueryParameter.CategoryCode + "')";
            else
                ELeaveSession.QueryParameter.ConditionByCategoryCode = "";
            // The section column name comes from the RptSecField setting, so the same code filters
            // whichever LEVCODE column that setting names.
            if (ELeaveSession.QueryParameter.SectionCode.Trim() != "")
                ELeaveSession.QueryParameter.ConditionBySectionCode = " AND LEVCODE." + ELeaveSession.RptSecField + " IN ('" + ELeaveSession.QueryParameter.SectionCode + "')";
            else
                ELeaveSession.QueryParameter.ConditionBySectionCode = "";

            // Needs both ends to parse. The test keeps leave that overlaps the range, not just
            // leave inside it. A leave from day 1 to day 10 matches a range from day 5 to day 20,
            // because it ends after the start and starts before the end.
            if (ELeaveSession.QueryParameter.Date_Start.IsDateTime() && ELeaveSession.QueryParameter.Date_End.IsDateTime())
                ELeaveSession.QueryParameter.ConditionByDate = " AND LEVCODE.END_DATE >= '" + Convert.ToDateTime(ELeaveSession.QueryParameter.Date_Start).ToString("yyyy-MM-dd") + "' AND LEVCODE.START_DATE <= '" + Convert.ToDateTime(ELeaveSession.QueryParameter.Date_End).ToString("yyyy-MM-dd") + "'";
            else
                ELeaveSession.QueryParameter.ConditionByDate = "";

            // A single date matches only leave starting exactly on that day.
            if (ELeaveSession.QueryParameter.Date_.IsDateTime())
                ELeaveSession.QueryParameter.ConditionByDate_ = " AND LEVCODE.START_DATE = '" + Convert.ToDateTime(ELeaveSession.QueryParameter.Date_).ToString("yyyy-MM-dd") + "'";
            else
                ELeaveSession.QueryParameter.ConditionByDate_ = "";

            // Under the report flags, Emp_Filter is matched as employee codes. Otherwise it is
            // matched against names, with an extra name range from Emp_Start to Emp_End.
            // ConditionByEmpName is left unchanged on the first path.
            if (((ELeaveSession.CrystalRpt == "1") ||
                (ELeaveSession.ExcelRpt == "1")
                ) || (ELeaveSession.NewReport == "1"))
            {
                ELeaveSession.QueryParameter.ConditionEmpFilter = " AND LEVCODE.EMPCODE IN (" + ELeaveSession.QueryParameter.Emp_Filter + ")";
            }
            else
            {
                ELeaveSession.QueryParameter.ConditionByEmpName = " AND EMPLOYEE.EMP_NAME >= '" + ELeaveSession.QueryParameter.Emp_Start + "' AND EMPLOYEE.EMP_NAME <= '" + ELeaveSession.QueryParameter.Emp_End + "'";
                ELeaveSession.QueryParameter.ConditionEmpFilter = " AND EMPLOYEE.EMP_NAME IN (" + ELeaveSession.QueryParameter.Emp_Filter + ")";
            }
            
            // The FIN condition fixes one month of the resolved year: month 12 when DecYtd is 1 or
            // the single employee uses ENT_METHOD D, otherwise sMonth, so sMonth 07 gives MONTH =
            // '07'.
            if (ELeaveSession.DecYtd == "1" || this.bIsDecYtd)
                ELeaveSession.QueryParameter.ConditionByFin = " AND LEVCODE.FIN_PERIOD = '" + this.sYear + "' AND LEVCODE.MONTH = '12'";
            else
                ELeaveSession.QueryParameter.ConditionByFin = " AND LEVCODE.FIN_PERIOD = '" + this.sYear + "' AND LEVCODE.MONTH = '" + this.sMonth + "'";

            // Picks the approval-state condition per report type; types with no case here leave
            // the value ConditionApprovedState already holds.
            switch (ELeaveSession.QueryParameter.ReportType)
            {
                case "appr":
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (APRROVED = 'Y')";
                    break;

                case "wise":
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (APRROVED = 'Y')";
                    break;

                case "appl":
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (APRROVED <> 'Z')";
                    break;

                case "reject":
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (APRROVED = 'N')";
                    break;

                case "mcrc":
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (LEAVE_CODE = 'SICK')";
                    break;

                case "outs":
                    // Keeps only leave starting after today's date on the server, formatted
                    // yyyy-MM-dd.
                    ELeaveSession.QueryParameter.ConditionApprovedState = " LEVCODE.START_DATE > '" + DateTime.Now.ToString("yyyy-MM-dd") + "'";
                    break;

                case "blnc":
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND EMP_LVTX.Month='12' and EMP_LVTX.LEAVE_CODE='ANNU' ";
                    break;

                case "pend":
                    // pend keeps requests with an empty or null APRROVED whose HR_RECOMMEND is
                    // none of 1 to 4; recommend, verified, endorsed and finalized below each take
                    // one of those four values with APRROVED empty.
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND ((LEVCODE.APRROVED = '' or LEVCODE.APRROVED  is null) and (LEVCODE.HR_RECOMMEND <> '1' and LEVCODE.HR_RECOMMEND <> '2' and LEVCODE.HR_RECOMMEND <> '3' and LEVCODE.HR_RECOMMEND <> '4')) ";
                    break;

                case "recommend":
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (LEVCODE.APRROVED = '' AND LEVCODE.HR_RECOMMEND = '1')";
                    break;

                case "verified":
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (LEVCODE.APRROVED = '' AND LEVCODE.HR_RECOMMEND = '2')";
                    break;

                case "endorsed":
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (LEVCODE.APRROVED = '' AND LEVCODE.HR_RECOMMEND = '3')";
                    break;

                case "finalized":
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (LEVCODE.APRROVED = '' AND LEVCODE.HR_RECOMMEND = '4')";
                    break;

                case "cancel":
                    // cancel keeps approved requests with CANCEL_FLAG 0 and HR_RECOMMEND 0.
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (LEVCODE.APRROVED = 'Y' AND LEVCODE.CANCEL_FLAG = '0' AND LEVCODE.HR_RECOMMEND = '0')";
                    break;

                case "urg":
                    // urg keeps urgent requests whose APRROVED is neither Z nor N.
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND ( LEVCODE.ISURGENT = 1 AND LEVCODE.APRROVED <> 'Z' AND LEVCODE.APRROVED <> 'N' )";
                    break;

                case "block2": //Get ID for block leave that dates not continue --------
                    // block2 collects the IDs of each employee's leave rows that form continuous
                    // runs of at least 5 days and stores them in inID. A date gap is bridged only
                    // when the first later day for which CheckWorkDay returns a nonzero value is
                    // the row's own date. The report then keeps approved rows only.
                    LeaveInfoAdapter adpLeaveInfo = new LeaveInfoAdapter();
                    LeaveInfoItem itmLeaveInfo = new LeaveInfoItem();
                    // Year bounds default to the calendar year of Period_Year and are replaced by
                    // the resolved bounds stored at the top of this method when they parse as
                    // dates.
                    DateTime yearStartDate = new DateTime(Convert.ToInt32(ELeaveSession.QueryParameter.Period_Year), 1, 1);
                    DateTime yearEndDate = new DateTime(Convert.ToInt32(ELeaveSession.QueryParameter.Period_Year), 12, 31);
                    DateTime endDate = new DateTime(Convert.ToInt32(ELeaveSession.QueryParameter.Period_Year),Convert.ToInt32(ELeaveSession.QueryParameter.Period_Month), Convert.ToInt32(DateUtil.GetLastDatePeriod(Convert.ToInt32(ELeaveSession.QueryParameter.Period_Year),Convert.ToInt32(ELeaveSession.QueryParameter.Period_Month))));
                    if (ELeaveSession.QueryParameter.FirsDayOfYear.IsDateTime())
                        yearStartDate = Convert.ToDateTime(ELeaveSession.QueryParameter.FirsDayOfYear);
                    if (ELeaveSession.QueryParameter.LastDayOfYear.IsDateTime())
                        yearEndDate = Convert.ToDateTime(ELeaveSession.QueryParameter.LastDayOfYear);

                    // Loads CODE, METHOD and SELECTED for the LEA category across all companies
                    // and schemes, so each transaction row can be matched to its leave code's
                    // method. On failure an error prompt is shown and the case ends with inID and
                    // the approval condition left as they were.
                    DataTable dtbLeaveCode = new DataTable();
                    LeaveCodeAdapter adpLeaveCode = new LeaveCodeAdapter();
                    LeaveCodeAdapter.Parameter parLeaveCode = new LeaveCodeAdapter.Parameter();
                    parLeaveCode.Field = "CODE,METHOD,SELECTED";
                    parLeaveCode.Query.Category = "LEA";
                    parLeaveCode.Query.CompanyCode = "NULL"; parLeaveCode.Query.LeaveScheme = "NULL";//get all
                    parLeaveCode.OrderBy = "CODE";
                    if (!adpLeaveCode.Open(ref DbConn, parLeaveCode, ref dtbLeaveCode))
                    {
                        MsgBox.MsgPrompt(this, "#error : Get Code Data To Generate. " + adpLeaveCode.ErrMsg);
                        break;
                    }

                    // The sort by EMPCODE, DATE and AM_PM is what the walk below depends on: rows
                    // of one employee arrive together in date order, with both halves of a day
                    // adjacent.
                    itmLeaveInfo.ViewTable = "[DATE],DAY,[ID],EMPCODE,LEAVE_CODE,AM_PM";
                    itmLeaveInfo.OrderBy = "EMPCODE,[DATE],AM_PM";
                    itmLeaveInfo.inEmpCode = ELeaveSession.QueryParameter.Emp_Filter;                    
                    itmLeaveInfo.Approved = "APPROVED";
                    itmLeaveInfo.meDate = yearStartDate.ToString("yyyy-MM-dd");
                    itmLeaveInfo.leDate = yearEndDate.ToString("yyyy-MM-dd");
                    itmLeaveInfo.inLeaveCode = ELeaveSession.QueryParameter.LeaveCode;
                    DataTable tbl = new DataTable();
                    // If the transactions cannot be read, the whole method returns, so inID and
                    // the approval condition are not set.
                    if (!adpLeaveInfo.OpenLeavTrxTable(ref this.DbConn, itmLeaveInfo, ref tbl))
                        return;

                    // Walk state: dTotDay sums DAY over the current block, and pickLeaveID and
                    // lineID hold its full-day and half-day IDs. leaveID is the result, and
                    // tmpLeaveID holds an employee's first ID until one of that employee's blocks
                    // is kept. tmpLeaveLineID is the current employee and footDay the previous
                    // row's date. isStartDay with startFirstDay marks a half day waiting for its
                    // other half.
                    double dTotDay = 0;
                    string leaveID = "";
                    string pickLeaveID = "";
                    string tmpLeaveID = "";
                    string lineID = "";
                    string tmpLeaveLineID = "";
                    string LVLeavCode = "";
                    string LVMethod = "";
                    string LVSelected = "";
                    bool isStartDay = false;
                    DateTime startFirstDay = new DateTime(); DateTime footDay = new DateTime(); 
                    foreach (DataRow dr in tbl.Rows)
                    {
                        // Method and selected values are looked up only when the leave code
                        // changes between rows; a code not found keeps the previous values.
                        if (LVLeavCode != dr["LEAVE_CODE"].ToString().Trim())
                        {
                            foreach (DataRow dr1 in dtbLeaveCode.Rows)
                            {
                                if (dr1["CODE"].ToString().Trim() == dr["LEAVE_CODE"].ToString().Trim())
                                {
                                    LVMethod = dr1["METHOD"].ToString().Trim(); 
                                    LVSelected = dr1["SELECTED"].ToString().Trim();
                                    break;
                                }
                            }
                            LVLeavCode = dr["LEAVE_CODE"].ToString().Trim();
                        }

                        // A new employee first closes the previous one's last block: it is kept
                        // only if it reached 5 days, otherwise that employee's first ID is kept
                        // when none of their blocks made it.
                        if (tmpLeaveLineID != dr["EMPCODE"].ToString().Trim()) //new employee
                        {
                            // A block below 5 days contributes nothing, so its ID lists are
                            // cleared before the flush test.
                            if (dTotDay < 5) { lineID = ""; pickLeaveID = ""; }
                            if (pickLeaveID != "" || lineID != "")
                            {
                                // Full-day and half-day IDs are joined into one list before being
                                // appended to leaveID.
                                if (pickLeaveID != "") { if (lineID != "") pickLeaveID = pickLeaveID + "," + lineID; }
                                else pickLeaveID = lineID;

                                if (leaveID == "") leaveID = pickLeaveID; else leaveID = leaveID + "," + pickLeaveID;
                            }
                            else if (tmpLeaveID != "")
                            {
                                // Example: one employee with three consecutive full days, IDs 1 to
                                // 3, ends at dTotDay 3, so the block is dropped and only ID 1 is
                                // added.
                                if (leaveID == "") leaveID = tmpLeaveID; else leaveID = leaveID + "," + tmpLeaveID;
                            }

                            // Starts a fresh block from this row; the very first row of the table
                            // also passes through here, with nothing to flush.
                            tmpLeaveLineID = dr["EMPCODE"].ToString().Trim();
                            dTotDay = Convert.ToDouble(dr["DAY"].ToString().Trim());
                            pickLeaveID = dr["ID"].ToString().Trim();
                            tmpLeaveID = dr["ID"].ToString().Trim();
                            lineID = "";
                            footDay = Convert.ToDateTime(dr["DATE"].ToString().Trim());
                            isStartDay = false;
                            // A first row with DAY below 1 opens a pending half day, recorded in
                            // lineID and startFirstDay.
                            if (dTotDay < 1) //half day
                            {
                                isStartDay = true;
                                startFirstDay = Convert.ToDateTime(dr["DATE"].ToString().Trim());
                                lineID = dr["ID"].ToString().Trim();
                            }
                        } //end new employee
                        else
                        {
                            // finlable says whether this row continues the current block; it is
                            // decided by date below.
                            bool finlable = false;

                            // The next calendar day continues the block unless a half day is still
                            // waiting for its other half.
                            if (footDay.AddDays(1) == Convert.ToDateTime(dr["DATE"].ToString().Trim()))
                            {
                                if (!isStartDay)
                                    finlable = true;
                            }
                            else if (footDay == Convert.ToDateTime(dr["DATE"].ToString().Trim())) //same date
                            {
                                // The same date continues the block only as the second half of the
                                // pending half day; anything else on the same date drops the
                                // pending half with its lineID and breaks the block.
                                if (isStartDay && startFirstDay == Convert.ToDateTime(dr["DATE"].ToString().Trim()) && Convert.ToDouble(dr["DAY"].ToString().Trim()) < 1) //block half day
                                    finlable = true;
                                else { isStartDay = false; lineID = ""; }
                            }
                            else //date break point, that is consider not continue
                            {
                                // For a gap, days after the previous date are checked one by one
                                // until CheckWorkDay returns a nonzero dSun for this employee. The
                                // gap is bridged only if that day is this row's date: a previous
                                // row on Friday and this row on Monday join when Saturday and
                                // Sunday report zero and Monday does not.
                                for (int i = 1; ; i++) //check next day is saturday or sunday
                                {
                                    double dSun = 0;
                                    
                                    // objLeaveClass carries the row's ID, leave code, method and
                                    // selected values into each CheckWorkDay call; a failed call
                                    // ends the whole method without setting inID.
                                    this.objLeaveClass.lblID = dr["ID"].ToString().Trim();
                                    this.objLeaveClass.lblDay = "Saturday";
                                    this.objLeaveClass.ddlLeaveCode = dr["LEAVE_CODE"].ToString().Trim();
                                    this.objLeaveClass.lblMethod = LVMethod;
                                    this.objLeaveClass.lblSelected = LVSelected;
                                    if (!this.adpLeave.CheckWorkDay(ref this.DbConn, footDay.AddDays(i).ToString("dd-MM-yyyy"), tmpLeaveLineID, this.objLeaveClass, out dSun))
                                        return;

                                    if (dSun != 0)
                                    { 
                                        if (footDay.AddDays(i) == Convert.ToDateTime(dr["DATE"].ToString().Trim()))
                                            if (!isStartDay)
                                                finlable = true;
                                        break;
                                    }
                                }
                            }

                            if (finlable)
                            {
                                // A continuing half day either completes the pending pair or opens
                                // a new one; in both cases its ID joins lineID once, guarded by
                                // Contains.
                                if (Convert.ToDouble(dr["DAY"].ToString().Trim()) < 1) //half day
                                {
                                    if (isStartDay)
                                    {
                                        isStartDay = false;
                                        if (!lineID.Contains(dr["ID"].ToString().Trim()))
                                        {
                                            if (lineID != "") lineID = lineID + "," + dr["ID"].ToString().Trim();
                                            else lineID = dr["ID"].ToString().Trim();
                                        }
                                    }
                                    else
                                    {
                                        isStartDay = true;
                                        startFirstDay = Convert.ToDateTime(dr["DATE"].ToString().Trim());
                                        if (!lineID.Contains(dr["ID"].ToString().Trim()))
                                        {
                                            if (lineID != "") lineID = lineID + "," + dr["ID"].ToString().Trim(); 
                                            else lineID = dr["ID"].ToString().Trim();
                                        }
                                    }
                                }
                                else
                                {
                                    // A continuing full day joins pickLeaveID.
                                    if (!pickLeaveID.Contains(dr["ID"].ToString().Trim()))
                                    {
                                        if (pickLeaveID != "") pickLeaveID = pickLeaveID + "," + dr["ID"].ToString().Trim(); 
                                        else pickLeaveID = dr["ID"].ToString().Trim();
                                    }
                                }

                                // Worked case: five consecutive full days, IDs 1 to 5, bring
                                // dTotDay to 5, which is enough for the block to be kept as
                                // 1,2,3,4,5.
                                dTotDay = dTotDay + Convert.ToDouble(dr["DAY"].ToString().Trim());
                            }
                            else
                            {
                                // On a break, the finished block is kept when its days reach 5:
                                // its full-day and half-day IDs are joined and appended to
                                // leaveID, and tmpLeaveID is cleared so this employee's first ID
                                // is not added later.
                                if (dTotDay >= 5)
                                {
                                    if (pickLeaveID != "" || lineID != "")
                                    {
                                        if (pickLeaveID != "")
                                        {
                                            if (lineID != "") pickLeaveID = pickLeaveID + "," + lineID;
                                        }
                                        else pickLeaveID = lineID;

                                        if (leaveID == "") leaveID = pickLeaveID; else leaveID = leaveID + "," + pickLeaveID;
                                        tmpLeaveID = "";
                                    }
                                }

                                // The breaking row starts the next block, opening a pending half
                                // day if it is one.
                                dTotDay = Convert.ToDouble(dr["DAY"].ToString().Trim());
                                pickLeaveID = dr["ID"].ToString().Trim();
                                lineID = "";
                                isStartDay = false;
                                if (dTotDay < 1) //half day
                                {
                                    isStartDay = true;
                                    startFirstDay = Convert.ToDateTime(dr["DATE"].ToString().Trim());
                                    lineID = dr["ID"].ToString().Trim();
                                }
                            }
                        }

                        // Every row becomes the reference date for the next comparison.
                        footDay = Convert.ToDateTime(dr["DATE"].ToString().Trim());
                    }
                    
                    // After the last row, the final employee's last block is closed with the same
                    // 5-day rule and first-ID fallback used on an employee change.
                    if (dTotDay < 5)
                    {
                        lineID = ""; pickLeaveID = "";
                    }
                    if (pickLeaveID != "" || lineID != "")
                    {
                        if (pickLeaveID != "")
                        {
                            if (lineID != "") pickLeaveID = pickLeaveID + "," + lineID;
                        }
                        else pickLeaveID = lineID;

                        if (leaveID == "") leaveID = pickLeaveID; else leaveID = leaveID + "," + pickLeaveID;
                        tmpLeaveID = "";
                    }
                    else if (tmpLeaveID != "")
                    {
                        if (leaveID == "") leaveID = tmpLeaveID; else leaveID = leaveID + "," + tmpLeaveID;
                    }

                    // The collected IDs, comma separated, go to inID for the report query; an
                    // empty table leaves it empty.
                    ELeaveSession.QueryParameter.inID = leaveID;
                    tbl.Dispose();
                    dtbLeaveCode.Dispose();
                    // block2 then shows only approved rows, replacing any condition set before.
                    ELeaveSession.QueryParameter.ConditionApprovedState = " AND (LEVCODE.APRROVED = 'Y')";
                    break;
            }
        }

        private FlexCel.Core.ExcelFile CreateReport(DataSet dataSet, string sRptType)
        {
            // Opens the report type's Excel template and registers every table of the filled
            // DataSet with FlexCelReport. It then sets header values such as the leave codes, the
            // company and per-type labels, and runs the report into the workbook, which it
            // returns. Only a NullReferenceException is caught, shown as an error prompt and
            // turned into null; other exceptions leave the method.
            try
            {
                XlsFile xls = new XlsFile(true);
                string strTemplate = this.GetTemplateFileName(sRptType);
                // Templates live in the Template/Report folder one level above this page, named by
                // GetTemplateFileName.
                string strPath = Server.MapPath(@"../Template/Report/" + strTemplate);
                xls.Open(strPath);

                using (FlexCelReport fr = new FlexCelReport())
                {
                    // Adding the whole DataSet makes each of its tables available to the template
                    // by table name.
                    fr.AddTable(dataSet);

                    string reportName = GetGenerateFileName(sRptType);
                    
                    // Leave code caption: start A and end B give From A To B; when both are blank
                    // the session's LeaveCodeText is used instead.
                    string reportParam = string.Empty;
                    string leaveFrom = ELeaveSession.QueryParameter.LeaveCode_Start;
                    string leaveTo = ELeaveSession.QueryParameter.LeaveCode_End;
                    reportParam = "From " + leaveFrom + " To " + leaveTo;

                    if (leaveFrom.Trim() == "" && leaveTo.Trim() == "")
                        reportParam = ELeaveSession.QueryParameter.LeaveCodeText;

                    fr.SetValue("LeaveCode", reportParam);
                    // CompanyName starts as the company code and is replaced only if a name is
                    // found below.
                    fr.SetValue("CompanyCode", LoginSession.Company);
                    fr.SetValue("CompanyName", LoginSession.Company);
                    Lorrerex.Engine.Leave.Adapter.MCompanyAdapter adpCompany = new Lorrerex.Engine.Leave.Adapter.MCompanyAdapter();
                    Lorrerex.Engine.Leave.Class.ConfigItem itmConfig = new Lorrerex.Engine.Leave.Class.ConfigItem();
                    adpLeave.GetConfigItem(ref itmConfig);
                    DataTable companyTab = new DataTable();
                    // With ConnectionType ADS the name comes from the database list, taking column
                    // 1 of the first row whose column 0 equals the login company.
                    if (itmConfig.ConnectionType == "ADS")
                    {
                        adpCompany.GetDatabaseList(ref companyTab, itmConfig);
                        foreach (DataRow dr in companyTab.Rows.Cast<DataRow>().Where(dr => LoginSession.Company == dr[0].ToTrim()))
                        {
                            fr.SetValue("CompanyName", dr[1].ToTrim());
                            break;
                        }
                    }
                    else //IEMS
                    {
                        // Otherwise the name is read from PAYPARA1 for the DEFAULT profile. The
                        // caller closed the connection before rendering, so it is reopened and
                        // closed here. Any error is swallowed, which leaves the company code as
                        // the name.
                        try
                        {
                            base.OpenDB();
                            if (this.DbConn.OpenTable("select COMPANY from PAYPARA1 WHERE PROFILECODE = 'DEFAULT'", ref companyTab))
                            {
                                if (companyTab.Rows.Count > 0)
                                    fr.SetValue("CompanyName", companyTab.Rows[0]["COMPANY"].ToTrim());
                            }
                            base.CloseDB();
                        }
                        catch { }
                    }

                    // taken and taken_ get a caption built from the raw Date_Start and Date_End
                    // strings.
                    if (sRptType.Equals("taken", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("taken_", StringComparison.CurrentCultureIgnoreCase))
                    {
                        string dateRange = string.Empty;
                        string dateFrom = ELeaveSession.QueryParameter.Date_Start;
                        string dateTo = ELeaveSession.QueryParameter.Date_End;
                        dateRange = "From " + dateFrom + " To " + dateTo;

                        fr.SetValue("DateRange", dateRange);
                    }
                    else if (sRptType.Equals("takenD", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // takenD always uses the approved wording for its action and date columns.
                        string strAction = "Approved";
                        fr.SetValue("ReportName", reportName);
                        fr.SetValue("RptAct", strAction);

                        string strDateApproved = "Date Approved";
                        string strApprovedBy = "Approved By";
                        fr.SetValue("DateApproved", strDateApproved);
                        fr.SetValue("ApprovedBy", strApprovedBy);
                    }
                    else if (Str.Contains("appr,appl,pend,recommend,verified,endorsed,cancel,reject,urg", sRptType, ','))
                    {
                        // For the approval-state types the action caption is Applied except for
                        // appr; the two column headers then vary by type.
                        string strAction = "Applied";
                        if (sRptType.Equals("appr", StringComparison.CurrentCultureIgnoreCase))
                            strAction = "Approved";

                        fr.SetValue("ReportName", reportName);
                        fr.SetValue("RptAct", strAction);

                        string strDateApproved = "Date Approved";
                        string strApprovedBy = "Approved By";
                        if (sRptType.Equals("recommend", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // recommend and pend show a Next Approver column with no date header
                            // when AprRptNextSup is 1; otherwise recommend shows recommendation
                            // headers and pend shows none.
                            if (ELeaveSession.AprRptNextSup == "1")
                            {
                                strDateApproved = "";
                                strApprovedBy = "Next Approver";
                            }
                            else
                            {
                                strDateApproved = "Recommended";
                                strApprovedBy = "Recommended By";
                            }
                        }
                        else if (sRptType.Equals("verified", StringComparison.CurrentCultureIgnoreCase))
                        {
                            strDateApproved = "Verified Date";
                            strApprovedBy = "Verified By";
                        }
                        else if (sRptType.Equals("endorsed", StringComparison.CurrentCultureIgnoreCase))
                        {
                            strDateApproved = "Endorsed Date";
                            strApprovedBy = "Endorsed By";
                        }
                        else if (sRptType.Equals("pend", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (ELeaveSession.AprRptNextSup == "1")
                            {
                                strDateApproved = "";
                                strApprovedBy = "Next Approver";
                            }
                            else
                            {
                                strDateApproved = "";
                                strApprovedBy = "";
                            }
                        }

                        fr.SetValue("DateApproved", strDateApproved);
                        fr.SetValue("ApprovedBy", strApprovedBy);
                    }
                    else if (sRptType.Equals("lvrecord", StringComparison.CurrentCultureIgnoreCase))
                    {
                        fr.SetValue("ReportName", reportName);
                    }
                    else if (sRptType.Equals("annuCfForfiet", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // annuCfForfiet only needs the resolved Year.
                        fr.SetValue("Year", ELeaveSession.QueryParameter.Year);
                    }
                    else if (sRptType.Equals("summary", StringComparison.CurrentCultureIgnoreCase))
                    {
                        fr.SetValue("ReportName", reportName);
                    }
                    else if (sRptType.Equals("suplist", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("lvdet", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // suplist and lvdet show the title and a start - end date caption.
                        fr.SetValue("ReportName", reportName);
                        string dateRange = ELeaveSession.QueryParameter.Date_Start + " - " + ELeaveSession.QueryParameter.Date_End;
                        fr.SetValue("DateRange", dateRange);
                    }
                    else if (sRptType.Equals("entsum", StringComparison.CurrentCultureIgnoreCase) ||
                        sRptType.Equals("bal2", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("balance", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // entsum, bal2 and balance show the Period month and year.
                        fr.SetValue("Month", ELeaveSession.QueryParameter.Period_Month);
                        fr.SetValue("Year", ELeaveSession.QueryParameter.Period_Year);
                    }

                    // Run fills the opened template in place, so the same XlsFile is returned.
                    fr.Run(xls);
                    return xls;
                }
            }
            catch (NullReferenceException ex)
            {
                MsgBox.ErrPrompt(this.Page, "Error occured:" + ex.Message);
                return null;
            }
        }

        private string GetTemplateFileName(string sRptType)
        {
            // Maps a report type, ignoring case, to its Excel template file; types without one get
            // an empty string. bal2 and balance share a template, as do the nine approval-state
            // types, which are tested through Str.Contains.
            if (sRptType.Equals("taken", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("taken_", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveTakenReport.template.xls";
            else if (sRptType.Equals("takenD", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveTakenBriefReport.template.xls";
            else if (sRptType.Equals("lvrecord", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveRecord.template.xls";
            else if (sRptType.Equals("enttl", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("enttl_", StringComparison.CurrentCultureIgnoreCase))
                return @"EntitlementReport.template.xls";
            else if (Str.Contains("appr,appl,pend,recommend,verified,endorsed,cancel,urg,reject", sRptType, ','))
                return @"LeaveDetailReport.template.xls";
            else if (sRptType.Equals("attn", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveAttendanceReport.template.xls";
            else if (sRptType.Equals("block", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveBlockReport.template.xls";
            else if (sRptType.Equals("balance", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveBalance2.template.xls";
            else if (sRptType.Equals("bal2", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveBalance2.template.xls";
            else if (sRptType.Equals("suplist", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveSupStandInList.template.xls";
            else if (sRptType.Equals("adjust", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveAdjustmentReport.template.xls";
            else if (sRptType.Equals("adjust2", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveAdjustmentReport2.template.xls";
            else if (sRptType.Equals("lvdet", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveDetailsReport.template.xls";
            else if (sRptType.Equals("entsum", StringComparison.CurrentCultureIgnoreCase))
                return @"EntitlementSummary.template.xls";
            else if (sRptType.Equals("summary", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveSummary.template.xls";
            else if (sRptType.Equals("annuCfForfiet", StringComparison.CurrentCultureIgnoreCase))
                return @"LeaveCarriedFwdForfeit.template.xls";
            else
                return string.Empty;
        }

        private string GetGenerateFileName(string sRptType)
        {
            // Gives the report title for a type, ignoring case. ProcessExcelReport uses it as the
            // download file name, and CreateReport places it in the template as ReportName. Some
            // titles embed session values, such as ReportHeader for attn and Year_ for attsum;
            // unknown types get an empty string.
            if (sRptType.Equals("taken", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("taken_", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Taken Report";
            else if (sRptType.Equals("takenD", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Taken Report – Brief";
            else if (sRptType.Equals("lvrecord", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Records Report";
            else if (sRptType.Equals("enttl", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("enttl_", StringComparison.CurrentCultureIgnoreCase))
                return "Entitlement Report";
            else if (sRptType.Equals("appr", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Approved Report";
            else if (sRptType.Equals("appl", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Applied Report";
            else if (sRptType.Equals("pend", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Pending Report";
            else if (sRptType.Equals("attn", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Attendance Report ( Attendance Record from " + ELeaveSession.QueryParameter.ReportHeader + " )";
            else if (sRptType.Equals("block", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Block Report";
            else if (sRptType.Equals("urg", StringComparison.CurrentCultureIgnoreCase))
                return "Urgent Leave Report";
            else if (sRptType.Equals("bal2", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Balance Report";
            else if (sRptType.Equals("attn2", StringComparison.CurrentCultureIgnoreCase))
            {
                // attn2 uses the RptAttn2Txt title when one is set.
                if (ELeaveSession.RptAttn2Txt != "") return ELeaveSession.RptAttn2Txt;
                return "Leave Attendance Report";
            }
            else if (sRptType.Equals("balance", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Balance Report";
            else if (sRptType.Equals("attn3", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Attendance Report";
            else if (sRptType.Equals("reject", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Rejected Report";
            else if (sRptType.Equals("recommend", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Recommended Report";
            else if (sRptType.Equals("verified", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Verified Report";
            else if (sRptType.Equals("endorsed", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Endorsed Report";
            else if (sRptType.Equals("cancel", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Pending For Cancelation Report";
            else if (sRptType.Equals("wise", StringComparison.CurrentCultureIgnoreCase))
                return "Day Wise Summary For Leaves";
            else if (sRptType.Equals("mcrc", StringComparison.CurrentCultureIgnoreCase))
                return "Medical Cert Receipt Confirmation Report";
            else if (sRptType.Equals("outs", StringComparison.CurrentCultureIgnoreCase))
                return "Outstanding Leave";
            else if (sRptType.Equals("blnc", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Balance";
            else if (sRptType.Equals("msmry", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Summary ( Monthly )";
            else if (sRptType.Equals("ysmry", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Summary ( Yearly )";
            else if (sRptType.Equals("mlsr", StringComparison.CurrentCultureIgnoreCase))
                return "Monthly Leave Status Report";
            else if (sRptType.Equals("ylsr", StringComparison.CurrentCultureIgnoreCase))
                return "YTD Leave Status Report";
            else if (sRptType.Equals("adjust", StringComparison.CurrentCultureIgnoreCase) || sRptType.Equals("adjust2", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Adjustment Report";
            else if (sRptType.Equals("bal2", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Balance Report as at " + ELeaveSession.QueryParameter.Period_Month + "/" + ELeaveSession.QueryParameter.Period_Year;
            else if (sRptType.Equals("balance", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Balance Report as at " + ELeaveSession.QueryParameter.Period_Month + "/" + ELeaveSession.QueryParameter.Period_Year;
            else if (sRptType.Equals("block2", StringComparison.CurrentCultureIgnoreCase))
                return "Block Leave Detail Report";
            else if (sRptType.Equals("block3", StringComparison.CurrentCultureIgnoreCase))
                return "Overall Local Staff Block Leave Breakdown Report By Department";
            else if (sRptType.Equals("bal3", StringComparison.CurrentCultureIgnoreCase))
                return "Annual Leave Balance Expiry Report";
            else if (sRptType.Equals("accr", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Accrual Report";
            else if (sRptType.Equals("attsum", StringComparison.CurrentCultureIgnoreCase))
                return "Attendance by Summary for " + ELeaveSession.QueryParameter.Year_;
            else if (sRptType.Equals("empsum", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Summary Report by Employee";
            else if (sRptType.Equals("suplist", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Supervisor / Stand-In Report";
            else if (sRptType.Equals("lvdet", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Taken Details Report (Excel)";
            else if (sRptType.Equals("entsum", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Entitlement Status";
            else if (sRptType.Equals("summary", StringComparison.CurrentCultureIgnoreCase))
                return "Leave Summary Report";
            else if (sRptType.Equals("annuCfForfiet", StringComparison.CurrentCultureIgnoreCase))
                return "Annual Leave Carried Forward/Forfeit Report";
            else
                return string.Empty;
        }

        private TPaperSize GetFilePageSize(string sRptType)
        {
            // Chooses the PDF paper size by exact, case-sensitive type: the listed reports print
            // on rotated A4, all others on portrait A4.
            switch (sRptType)
            {
                case "taken":
                case "taken_":
                case "takenD":
                case "lvrecord":
                case "enttl":
                case "enttl_":
                case "appr":
                case "appl":
                case "pend":
                case "attn":
                case "adjust":
                case "adjust2":
                case "lvdet":
                case "entsum":
                case "bal2":
                case "balance":
                    return TPaperSize.A4_Rotated;
                default:
                    return TPaperSize.A4;
            }
        }
	}
}
