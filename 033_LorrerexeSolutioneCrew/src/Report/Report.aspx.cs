/*
 * Builds crew reports (sick leave, training, overtime, loss of workday and person on board) from
 * the page's filter controls. It fills FlexCel Excel templates with the data, then either previews
 * the workbook on the page or sends it to the browser as an Excel or PDF download. Page_Load opens
 * the database and fills the filter lists on the first request. On every request it copies the
 * current filter values into public string fields, which ValidateFilter and PersonOnBoardRpt read
 * later. Each button handler validates, opens DbConn and calls CreateReport. CreateReport gets the
 * template path, calls LoadData to fill named tables in the shared DbConn.dbDataSet, registers
 * lookup functions over those tables and runs the report. Users with "emp" access are limited to
 * their own employee number.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebSchedule;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using FlexCel.Render;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eCrew.Core;
using Lorrerex.eSolution.eCrew.Adapter;
using System.IO;
using FlexCel.AspNet;
using BasePage = Lorrerex.eSolution.eCrew.Core.BasePage;

namespace Lorrerex.eSolution.eCrew.Report
{
    /// <summary>
    /// Code-behind for the report page; the sEmpList/sStartDate-style fields are refreshed from the
    /// controls on every load, so click handlers running after Page_Load see the current
    /// selections.
    /// </summary>
    public class Report : BasePage
    {
        #region Controls
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.UserControl SiteMapBar1;
        protected System.Web.UI.WebControls.Panel pnlBlockUI;
        protected System.Web.UI.WebControls.Image imgLoading;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.HiddenField hidPostBack;
        protected System.Web.UI.HtmlControls.HtmlTable tblReport;
        protected System.Web.UI.WebControls.Label lblPageTitle;
        protected System.Web.UI.HtmlControls.HtmlTable tblFilter;
        protected System.Web.UI.HtmlControls.HtmlTableRow trReportType;
        protected System.Web.UI.WebControls.Label lblReportType;
        protected System.Web.UI.WebControls.DropDownList ddlReportType;
        protected System.Web.UI.HtmlControls.HtmlTableRow trRig;
        protected System.Web.UI.WebControls.Label lblRig;
        protected System.Web.UI.WebControls.DropDownList ddlRig;
        protected System.Web.UI.HtmlControls.HtmlTableRow trShift;
        protected System.Web.UI.WebControls.Label lblShift;
        protected Lorrerex.eSolution.Controls.MultiSelectDropDownList mddlShift;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCrewGroup;
        protected System.Web.UI.WebControls.Label lblCrewGroup;
        protected Lorrerex.eSolution.Controls.MultiSelectDropDownList mddlCrewGroup;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEmployee;
        protected System.Web.UI.WebControls.Label lblEmployee;
        protected Lorrerex.eSolution.Controls.MultiSelectDropDownList mddlEmployee;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDates;
        protected System.Web.UI.WebControls.Label lblDateRange;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCrewChangedStatus;
        protected System.Web.UI.WebControls.Label lblCrewChangedStatus;
        protected System.Web.UI.WebControls.RadioButtonList rblCrewChangedStatus;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCustomizedRptTitle;
        protected System.Web.UI.WebControls.Label lblReportTitle;
        protected System.Web.UI.WebControls.TextBox txtRptTitle;
        protected System.Web.UI.WebControls.Button btnPreview;
        protected System.Web.UI.WebControls.Button btnExportExcel;
        protected System.Web.UI.WebControls.Button btnExportPDF;
        protected System.Web.UI.WebControls.Button btnBlankPostBack;
        protected System.Web.UI.HtmlControls.HtmlTableRow trFelCelPreview;
        protected FlexCel.AspNet.FlexCelAspViewer FlexCelAspViewer1;
        #endregion

        #region Variable Declaration
        /// <summary>
        /// Adapters are given the page's DbConn by reference; after an Open call the code reads the
        /// result from DbConn.dbDataSet under the table name it passed in.
        /// </summary>
        private EmpAdapter adpEmp = new EmpAdapter();
        private CodeAdapter adpCode = new CodeAdapter();
        private CrewEmpCalendarAdapter adpEmpCalendar = new CrewEmpCalendarAdapter();
        private CrewTrainingInfoAdapter adpTrainingInfo = new CrewTrainingInfoAdapter();
        /// <summary>
        /// Filled at the end of Page_Load: ValidateFilter checks sStartDate and sEndDate, and
        /// PersonOnBoardRpt passes sEmpList, sCrewGroup and sShiftCode to its query.
        /// </summary>
        public string sEmpList = "";
        public string sRigCode = "";
        public string sShiftCode = "";
        public string sCrewGroup = "";
        public string sStartDate = "";
        public string sEndDate = "";
        #endregion


        #region Class RigDesc
        /// <summary>
        /// FlexCel template function RigDesc(code): returns the DESC of the first row whose CODE
        /// equals the trimmed argument, or an empty string when no row matches; the view's
        /// RowFilter is replaced on every call, so one instance serves every cell of the report.
        /// </summary>
        class RigDesc : TFlexCelUserFunction
        {
            private DataView dvRig;
            public RigDesc(DataTable dtRig)
            {
                dvRig = new DataView(dtRig);
            }
            public override object Evaluate(object[] parameters)
            {
                // Exactly one argument is accepted; any other count aborts the report run, and
                // CreateReport's catch shows the message.
                if (parameters == null || parameters.Length != 1) throw new ArgumentException("Bad parameter count in call to Grade() user-defined function");
                string sSearchCode = parameters[0].ToString().Trim();
                string sDesc = "";

                // The trimmed code goes into the filter, e.g. argument " R01 " gives CODE = 'R01';
                // with several matches the first row in view order supplies the description.
                dvRig.RowFilter = "CODE = '" + sSearchCode.Trim() + "'";
                if (dvRig.Count > 0)
                {
                    sDesc = dvRig[0]["DESC"].ToString().Trim();
                }
                return sDesc;
            }
        }
        #endregion Class RigDesc

        #region Class ShiftDesc
        /// <summary>
        /// Same single-argument code-to-DESC lookup as RigDesc, over the shift code table that
        /// CreateReport registers under the template name ShiftDesc.
        /// </summary>
        class ShiftDesc : TFlexCelUserFunction
        {
            private DataView dvShift;
            public ShiftDesc(DataTable dtShift)
            {
                dvShift = new DataView(dtShift);
            }
            public override object Evaluate(object[] parameters)
            {
                if (parameters == null || parameters.Length != 1) throw new ArgumentException("Bad parameter count in call to Grade() user-defined function");
                string sSearchCode = parameters[0].ToString().Trim();
                string sDesc = "";

                dvShift.RowFilter = "CODE = '" + sSearchCode.Trim() + "'";
                if (dvShift.Count > 0)
                {
                    sDesc = dvShift[0]["DESC"].ToString().Trim();
                }
                return sDesc;
            }
        }
        #endregion Class ShiftDesc

        #region Class CrewGroupDesc
        /// <summary>
        /// Same lookup as RigDesc over the crew group code table, registered as CrewGroupDesc;
        /// unmatched codes yield an empty string.
        /// </summary>
        class CrewGroupDesc : TFlexCelUserFunction
        {
            private DataView dvCrewGroup;
            public CrewGroupDesc(DataTable dtCrewGroup)
            {
                dvCrewGroup = new DataView(dtCrewGroup);
            }
            public override object Evaluate(object[] parameters)
            {
                if (parameters == null || parameters.Length != 1) throw new ArgumentException("Bad parameter count in call to Grade() user-defined function");
                string sSearchCode = parameters[0].ToString().Trim();
                string sDesc = "";

                dvCrewGroup.RowFilter = "CODE = '" + sSearchCode.Trim() + "'";
                if (dvCrewGroup.Count > 0)
                {
                    sDesc = dvCrewGroup[0]["DESC"].ToString().Trim();
                }
                return sDesc;
            }
        }
        #endregion Class CrewGroupDesc

        #region Class OccupationDesc
        /// <summary>
        /// Same lookup as RigDesc over the occupation code table, registered as OccupationDesc.
        /// </summary>
        class OccupationDesc : TFlexCelUserFunction
        {
            private DataView dvOccupation;
            public OccupationDesc(DataTable dtOccupation)
            {
                dvOccupation = new DataView(dtOccupation);
            }
            public override object Evaluate(object[] parameters)
            {
                if (parameters == null || parameters.Length != 1) throw new ArgumentException("Bad parameter count in call to Grade() user-defined function");
                string sSearchCode = parameters[0].ToString().Trim();
                string sDesc = "";

                dvOccupation.RowFilter = "CODE = '" + sSearchCode.Trim() + "'";
                if (dvOccupation.Count > 0)
                {
                    sDesc = dvOccupation[0]["DESC"].ToString().Trim();
                }
                return sDesc;
            }
        }
        #endregion Class OccupationDesc

        #region Class CompanyDesc
        /// <summary>
        /// Same lookup as RigDesc over the company code table, registered as CompanyDesc.
        /// </summary>
        class CompanyDesc : TFlexCelUserFunction
        {
            private DataView dvCompany;
            public CompanyDesc(DataTable dtCompany)
            {
                dvCompany = new DataView(dtCompany);
            }
            public override object Evaluate(object[] parameters)
            {
                if (parameters == null || parameters.Length != 1) throw new ArgumentException("Bad parameter count in call to Grade() user-defined function");
                string sSearchCode = parameters[0].ToString().Trim();
                string sDesc = "";

                dvCompany.RowFilter = "CODE = '" + sSearchCode.Trim() + "'";
                if (dvCompany.Count > 0)
                {
                    sDesc = dvCompany[0]["DESC"].ToString().Trim();
                }
                return sDesc;
            }
        }
        #endregion Class CompanyDesc

        #region Class CodeDescr
        /// <summary>
        /// Template function GetCodeDescr(code, category): looks up a row by the two-part key and
        /// returns its trimmed DESC, falling back to the trimmed code itself when nothing matches.
        /// </summary>
        class CodeDescr : TFlexCelUserFunction
        {
            private DataView EmpProsDv;

            public CodeDescr(DataTable EmpProsTbl)
            {
                // Sorting on CODE,CATEGORY defines the key FindRows matches against, so the
                // template must pass the code first and the category second.
                EmpProsDv = new DataView(EmpProsTbl, string.Empty, "CODE,CATEGORY", DataViewRowState.CurrentRows);
            }

            public override object Evaluate(object[] parameters)
            {
                // The fallback result is set before the lookup, e.g. GetCodeDescr("X9","RIG") with
                // no matching row returns "X9".
                string dataResult = parameters[0].ToString().Trim();

                if (parameters == null || parameters.Length != 2) throw new ArgumentException("Bad parameter count in call to GetCodeDescr() user-defined function");


                // FindRows returns an empty array when no row matches, so [0] throws; the empty
                // catch turns that, and any other lookup failure, into the code fallback.
                try
                {
                    dataResult = EmpProsDv.FindRows(parameters)[0].Row["DESC"].ToString().Trim();
                }
                catch
                {
                }
                return dataResult;
            }
        }
        #endregion Class CodeDescr

        /// <summary>
        /// Chooses the branch in ExportReport: saved workbook or rendered PDF.
        /// </summary>
        public enum ReportFormat
        {
            Excel = 1,
            PDF = 2
        }
        /// <summary>
        /// Numeric values equal the ddlReportType item values "0" to "4", which lets the handlers
        /// cast int.Parse(SelectedValue) straight to this enum; ShortageReport is listed to users
        /// as "Loss of Workday Report".
        /// </summary>
        public enum ReportType
        {
            SickLeaveReport = 0,
            TrainingReport = 1,
            OvertimeReport = 2,
            ShortageReport = 3,
            PersonOnBoardReport = 4,
        }

        /// <summary>
        /// Order matters on the first request: InitializeControl sets the default dates before
        /// FillDDLRig, which reads both date values to choose the rigs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            OpenDB();
            if (!IsPostBack)
            {
                InitializeControl();
                FillDDLReportType();
                FillDDLRig();
                FillDDLCrewGroup();
                FillDDLShift();
                FillMSDDLEmp();
                ShowHideFilterBasedOnReportType();
            }
            // Re-applied on every request, postbacks included, so an "emp" user's employee filter
            // always holds only their own number whatever was posted.
            if (LoginSession.ECrewAccess.Trim() == "emp")
            {
                mddlEmployee.Value = LoginSession.EmpNo.Trim();
            }
            sEmpList = ""; sEmpList = mddlEmployee.Value.Trim();
            sRigCode = ddlRig.SelectedValue;
            sShiftCode = mddlShift.Value.Trim();
            sCrewGroup = mddlCrewGroup.Value.Trim();
            // A missing date becomes an empty string, which ValidateFilter then rejects.
            sStartDate = (wdcStartDate.Value == null) ? "" : (wdcStartDate.Value).ToString();
            sEndDate = (wdcEndDate.Value == null) ? "" : (wdcEndDate.Value).ToString();
            // The connection is closed at the end of loading; each click handler opens its own
            // with OpenDB and closes it again.
            CloseDB();

        }

        /// <summary>
        /// Renders the report in the on-page FlexCel viewer instead of downloading it; nothing is
        /// shown if validation fails or CreateReport returns null.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            if (ValidateFilter())
            {
                OpenDB();

                ReportType rpttype = (ReportType)int.Parse(ddlReportType.SelectedValue);
                ExcelFile excelFile = CreateReport(rpttype);
                if (excelFile != null)
                {
                    // FlexCel sheet indices start at 1, so this makes the first sheet the active
                    // one.
                    int ActiveSheet = 1;
                    if (ActiveSheet <= 3) excelFile.ActiveSheet = ActiveSheet;

                    FlexCelAspViewer1.HtmlExport.AllowOverwritingFiles = true;
                    FlexCelAspViewer1.HtmlExport.Workbook = excelFile;
                    // SingleSheet makes the viewer render only the active sheet set above.
                    FlexCelAspViewer1.SheetExport = THtmlSheetExport.SingleSheet;                
                }
                CloseDB();
            }
        }

        /// <summary>
        /// Same validation and setup as preview, but ExportReport writes the workbook to the
        /// response as an .xls attachment.
        /// </summary>
        protected void btnExportExcel_Click(object sender, EventArgs e)
        {
            if (ValidateFilter())
            {
                OpenDB();
                ReportType rpttype = (ReportType)int.Parse(ddlReportType.SelectedValue);
                ReportFormat rptformat = ReportFormat.Excel;
                ExportReport(rptformat, rpttype);
                CloseDB();
            }
        }
        /// <summary>
        /// PDF variant of the export; ExportReport picks the paper size from the report type.
        /// </summary>
        protected void btnExportPDF_Click(object sender, EventArgs e)
        {
            if (ValidateFilter())
            {
                OpenDB();
                ReportType rpttype = (ReportType)int.Parse(ddlReportType.SelectedValue);
                ReportFormat rptformat = ReportFormat.PDF;
                ExportReport(rptformat, rpttype);
                CloseDB();
            }
        }

        private void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }
        
        /// <summary>
        /// Re-applies the filter layout whenever the user picks another report type.
        /// </summary>
        protected void ddlReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowHideFilterBasedOnReportType();
        }
        

        /// <summary>
        /// Maps the selected value to a ReportType, falling back to SickLeaveReport for any value
        /// other than "1" to "4". Adding a report type needs an item in FillDDLReportType, a case
        /// here, a template name in GetTemplateFilename and a loader branch in LoadData.
        /// </summary>
        private void ShowHideFilterBasedOnReportType()
        {
            ReportType rpttype = ReportType.SickLeaveReport;
            if (ddlReportType.SelectedValue.Trim().Equals("0"))
            {
                rpttype = ReportType.SickLeaveReport;
            }
            else if (ddlReportType.SelectedValue.Trim().Equals("1"))
            {
                rpttype = ReportType.TrainingReport;
            }
            else if (ddlReportType.SelectedValue.Trim().Equals("2"))
            {
                rpttype = ReportType.OvertimeReport;
            }
            else if (ddlReportType.SelectedValue.Trim().Equals("3"))
            {
                rpttype = ReportType.ShortageReport;
            }
            else if (ddlReportType.SelectedValue.Trim().Equals("4"))
            {
                rpttype = ReportType.PersonOnBoardReport;
            }


            // Every case currently shows the crew-changed-status row and resets its radio
            // selection to an empty value; because each type has its own case, a type needing
            // different filters only changes its own block.
            switch (rpttype)
            {
                #region OvertimeReport
                case ReportType.OvertimeReport:
                    {
                        trCrewChangedStatus.Visible = true;
                        rblCrewChangedStatus.SelectedValue = "";
                    }
                    break;
                #endregion OvertimeReport

                #region PersonOnBoardReport
                case ReportType.PersonOnBoardReport:
                    {
                        trCrewChangedStatus.Visible = true;
                        rblCrewChangedStatus.SelectedValue = "";
                    }
                    break;
                #endregion PersonOnBoardReport

                #region ShortageReport
                case ReportType.ShortageReport:
                    {
                        trCrewChangedStatus.Visible = true;
                        rblCrewChangedStatus.SelectedValue = "";
                    }
                    break;
                #endregion ShortageReport

                #region SickLeaveReport
                case ReportType.SickLeaveReport:
                    {
                        trCrewChangedStatus.Visible = true;
                        rblCrewChangedStatus.SelectedValue = "";
                    }
                    break;
                #endregion SickLeaveReport

                #region TrainingReport
                case ReportType.TrainingReport:
                    {
                        trCrewChangedStatus.Visible = true;
                        rblCrewChangedStatus.SelectedValue = "";
                    }
                    break;
                #endregion TrainingReport
            }
        }

        #region InitializeControl
        /// <summary>
        /// Sets the default start and end dates through the base page helper; an exception is
        /// swallowed and leaves the date choosers as they were, though FillDDLRig reads them right
        /// afterwards.
        /// </summary>
        private void InitializeControl()
        {
            try
            {
                SetDefaultStartEndDateByMonth(wdcStartDate, wdcEndDate);
            }
            catch
            {
            }
            
        }
        #endregion

        #region FillMasterData
        /// <summary>
        /// Item values are the ReportType numbers, and the item text later becomes the download
        /// file name in GetGenerateFilename.
        /// </summary>
        private void FillDDLReportType()
        {
            ddlReportType.Items.Clear();
            ddlReportType.Items.Add(new ListItem("Sick Leave Report", "0"));
            ddlReportType.Items.Add(new ListItem("Training Report", "1"));
            ddlReportType.Items.Add(new ListItem("Overtime Report", "2"));
            ddlReportType.Items.Add(new ListItem("Loss of Workday Report", "3"));
            ddlReportType.Items.Add(new ListItem("Person On Board Report", "4"));
        }

        /// <summary>
        /// Loads employees for the system date's year and month, ordered by employee number, into
        /// the multi-select list (name shown, number as value); for "emp" access it then rebinds
        /// the list to just the logged-in employee, selects that entry and disables the control.
        /// </summary>
        private void FillMSDDLEmp()
        {
            String DtName = "dtFromToEmployees";

            EmpAdapter.Parameter param = new EmpAdapter.Parameter();

            // Year is formatted as four digits and month as two, both taken from the session's
            // system date rather than the server clock.
            param.Query.Year = DateTime.Parse(ECrewSession.SystemDate).ToString("yyyy");
            param.Query.Month = DateTime.Parse(ECrewSession.SystemDate).ToString("MM");
            param.OrderBy = EmpAdapter.OrderBy.EmpNo;

            // On failure the adapter's error is prompted, but the "emp" branch below still runs
            // and binds its single-row list.
            bool code = adpEmp.Open(ref DbConn, DtName, param);
            if (!code)
            {
                MsgBox.ErrPrompt(this, adpEmp.ErrMsg);
            }
            else
            {
                this.mddlEmployee.TextFieldName = "EMP_NAME"; this.mddlEmployee.ValueFieldName = "EMP_NO";
                this.mddlEmployee.DataBind(DbConn.dbDataSet.Tables[DtName]);
            }

            if (LoginSession.ECrewAccess.Trim() == "emp")
            {
                // The one-row table uses the same EMP_NO and EMP_NAME column names as the adapter
                // table, so the same text and value field names work for both bindings.
                DataTable dt = new DataTable();
                ECrewUtil.AddStringColumn(ref dt, "EMP_NO", false);
                ECrewUtil.AddStringColumn(ref dt, "EMP_NAME", false);

                DataRow dr = dt.NewRow();
                dr["EMP_NO"] = LoginSession.EmpNo.Trim();
                dr["EMP_NAME"] = LoginSession.EmpName.Trim();

                dt.Rows.Add(dr);

                this.mddlEmployee.TextFieldName = "EMP_NAME"; this.mddlEmployee.ValueFieldName = "EMP_NO";
                this.mddlEmployee.DataBind(dt);

                this.mddlEmployee.Value = LoginSession.EmpNo.Trim();
                this.mddlEmployee.Enabled = false;
            }
        }

        /// <summary>
        /// "emp" users get the full RIG code list from the code table; everyone else gets rigs from
        /// WebUIUtil.FillRigDDL for the current date range, and only that branch can set bIsSuccess
        /// to false and trigger the error prompt.
        /// </summary>
        private void FillDDLRig()
        {
            string sErrMsg = "";
            bool bIsSuccess = true;

            if (LoginSession.ECrewAccess.Trim() == "emp")
            {
                Lorrerex.WebUtil.WebControl.FillDropDownList(DbConn, ddlRig, "CODE", "CODE", "DESC", "CATEGORY", "RIG", false);
            }
            else
            {
                // Both date values are turned into strings here, which relies on InitializeControl
                // having filled the date choosers first.
                bIsSuccess = WebUIUtil.FillRigDDL(ref DbConn, ref ddlRig, ref sErrMsg, wdcStartDate.Value.ToString(), wdcEndDate.Value.ToString());
            }
            if (!bIsSuccess)
            {
                MsgBox.ErrPrompt(this, sErrMsg);
            }
        }

        /// <summary>
        /// Binds crew group codes (category CRW) with DESC as text and CODE as value; the adapter's
        /// success flag is not checked before binding.
        /// </summary>
        private void FillDDLCrewGroup()
        {
            bool Code = adpCode.OpenTableCode(ref DbConn, false, "dtCrewGroup", "CRW");
            mddlCrewGroup.TextFieldName = "DESC"; mddlCrewGroup.ValueFieldName = "CODE";
            mddlCrewGroup.DataBind(DbConn.dbDataSet.Tables["dtCrewGroup"]);
        }

        /// <summary>
        /// Binds shift codes (category SHF) the same way as the crew groups, using DESC as text and
        /// CODE as value.
        /// </summary>
        private void FillDDLShift()
        {
            bool Code = adpCode.OpenTableCode(ref DbConn, false, "dtShift", "SHF");
            mddlShift.TextFieldName = "DESC"; mddlShift.ValueFieldName = "CODE";
            mddlShift.DataBind(DbConn.dbDataSet.Tables["dtShift"]);
        }
        #endregion

        #region ValidateFilter
        /// <summary>
        /// Checks the report type, then the start date, then the end date, using the strings
        /// captured in Page_Load; the first missing value prompts and returns false, and date order
        /// is checked only in PersonOnBoardRpt.
        /// </summary>
        private bool ValidateFilter()
        {
            if (String.IsNullOrEmpty(ddlReportType.SelectedValue.Trim()))
            {
                MsgBox.MsgPrompt(this.Page, "Please choose report type.");
                return false;
            }
            else if (String.IsNullOrEmpty(sStartDate.Trim()))
            {
                MsgBox.MsgPrompt(this.Page, "Please select start date.");
                return false;
            }
            else if (String.IsNullOrEmpty(sEndDate.Trim()))
            {
                MsgBox.MsgPrompt(this.Page, "Please select end date.");
                return false;
            }
            return true;
        }
        #endregion ValidateFilter

        #region Report

        #region LoadData
        /// <summary>
        /// Loads the code table used by GetCodeDescr, runs the loader for the chosen report type,
        /// then adds a one-row dtGeneralInfo table with the company name and the time of
        /// generation. It returns a copy of the whole shared dataset, so a template can refer to
        /// any loaded table by name; it returns null when a load fails.
        /// </summary>
        private DataSet LoadData(ReportType reportType)
        {
            DataSet data = null;

            bool bIsSuccess = true;

            CodeAdapter.Parameter paramCode = new CodeAdapter.Parameter();

            // One comma-separated category list pulls rig, shift, crew, occupation and company
            // codes into the single dtCode table, which GetCodeDescr tells apart by its CATEGORY
            // key.
            paramCode.Query.inCategory = "RIG,SHF,CRW,OCU,COM";
            bIsSuccess = adpCode.Open(ref DbConn, "dtCode", paramCode);
            if (!bIsSuccess)
            {
                ErrMsg = adpCode.ErrMsg;
                return data;
            }

            // Separate ifs, of which at most one matches; if none does, bIsSuccess keeps the
            // result of the code-table load and the report gets only the shared tables.
            if(reportType == ReportType.SickLeaveReport)
            {
                bIsSuccess = SickLeaveRpt();
            }
            if (reportType == ReportType.OvertimeReport)
            {
                bIsSuccess = OvertimeRpt();
            }
            if (reportType == ReportType.ShortageReport)
            {
                bIsSuccess = ShortageRpt();
            }
            if (reportType == ReportType.TrainingReport)
            {
                bIsSuccess = TrainingRpt();
            }
            if (reportType == ReportType.PersonOnBoardReport)
            {
                bIsSuccess = PersonOnBoardRpt();
            }

            if (bIsSuccess)
            {
                string sTblPara1 = "dtCompanyName";
                string sCompanyName = "";

                DataTable dtGeneralInfo = new DataTable();
                dtGeneralInfo.Columns.Add(new DataColumn("COMPANY_NAME"));
                dtGeneralInfo.Columns.Add(new DataColumn("GENERATED_DATE", typeof(DateTime)));
                dtGeneralInfo.TableName = "dtGeneralInfo";

                Paypara1Adapter adpPara1 = new Paypara1Adapter();
                Paypara1Adapter.Parameter param = new Paypara1Adapter.Parameter();

                bIsSuccess = adpPara1.Open(ref DbConn, sTblPara1, param);
                if (!bIsSuccess)
                {
                    ErrMsg = adpPara1.ErrMsg;
                    return data;
                }

                try
                {
                    // Rows are ordered by YEAR descending, so the latest year's COMPANY gives the
                    // name; an empty result makes [0] throw and the catch leaves the name empty.
                    DataRow[] rowCompany = DbConn.dbDataSet.Tables[sTblPara1].Select(" COMPANY <> '' OR COMPANY IS NOT NULL ", " YEAR DESC ");
                    sCompanyName = rowCompany[0]["COMPANY"].ToString().Trim();
                }
                catch
                {
                }

                DataRow drNew = dtGeneralInfo.NewRow();
                drNew["COMPANY_NAME"] = sCompanyName;
                drNew["GENERATED_DATE"] = DateTime.Now;

                dtGeneralInfo.Rows.Add(drNew);

                // Added to the shared dataset so the Copy below carries it into the report as the
                // table dtGeneralInfo.
                DbConn.dbDataSet.Tables.Add(dtGeneralInfo);
            }
            // The copy goes to FlexCel and is disposed by CreateReport after the run, while
            // DbConn.dbDataSet keeps its own tables for the lookup functions.
            if (bIsSuccess) data = DbConn.dbDataSet.Copy();

            return data;
        }

        /// <summary>
        /// Loads calendar rows with employee details into dtReport for the Sick status, filtered by
        /// employees, date range, rig, shifts and crew groups; radio value "1" passes "APPROVE" as
        /// the extra filter, and anything else passes an empty string.
        /// </summary>
        private bool SickLeaveRpt()
        {
            bool bIsSuccess = true;

            bIsSuccess = adpEmpCalendar.OpenEmpCldNEmpInfo(ref DbConn, "dtReport",
                mddlEmployee.Value, wdcStartDate.Value, wdcEndDate.Value,
                ddlRig.SelectedValue, mddlShift.Value, mddlCrewGroup.Value, 
                BasePage.DetailStatusCode.Sick, (rblCrewChangedStatus.SelectedValue == "1") ? "APPROVE" : "");
            if (!bIsSuccess)
            {
                ErrMsg = adpEmpCalendar.ErrMsg;
                return false;
            }

            return bIsSuccess;
        }

        /// <summary>
        /// Loads Training calendar rows the same way, then rewrites the rows of dtSubReport so
        /// course code and provider show as display names.
        /// </summary>
        private bool TrainingRpt()
        {
            bool bIsSuccess = true;
            DataTable dtTraining = new DataTable();

            bIsSuccess = adpEmpCalendar.OpenEmpCldNEmpInfo(ref DbConn, "dtReport",
                mddlEmployee.Value, wdcStartDate.Value, wdcEndDate.Value,
                ddlRig.SelectedValue, mddlShift.Value, mddlCrewGroup.Value,
                BasePage.DetailStatusCode.Training, (rblCrewChangedStatus.SelectedValue == "1") ? "APPROVE" : "");
            if (!bIsSuccess)
            {
                ErrMsg = adpEmpCalendar.ErrMsg;
                return false;
            }

            string sErrMsg = "";
            // These lists are never rendered; WebUIUtil fills them and they serve only as
            // value-to-text maps for the loop below.
            DropDownList ddlCourseTitle = new DropDownList();
            DropDownList ddlCourseProvider = new DropDownList();

            // A failure here prompts the error directly instead of setting ErrMsg, then aborts the
            // report.
            if (!WebUIUtil.FillDDLCourseTitle(ref DbConn, ref sErrMsg, ddlCourseTitle))
            {
                MsgBox.ErrPrompt(this, sErrMsg);
                return false;
            }

            if (!WebUIUtil.FillDDLCourseProvider(ref DbConn, ref sErrMsg, ddlCourseProvider))
            {
                MsgBox.ErrPrompt(this, sErrMsg);
                return false;
            }

            dtTraining = DbConn.dbDataSet.Tables["dtSubReport"];
            foreach (DataRow drTraining in dtTraining.Rows)
            {
                ListItem courseTitle = ddlCourseTitle.Items.FindByValue(drTraining["COURSE_CODE"].ToString().Trim());
                ListItem courseProvider = ddlCourseProvider.Items.FindByValue(drTraining["COURSE_PROVIDER"].ToString().Trim());

                // For example, COURSE_CODE "C1" with a list item text "First Aid" gives
                // COURSE_TITLE "First Aid"; an unknown code such as "C9" is copied as "C9".
                drTraining["COURSE_TITLE"] = (courseTitle != null) ? courseTitle.Text.Trim() : drTraining["COURSE_CODE"].ToString().Trim();
                // COURSE_PROVIDER is overwritten in place, so after the loop the column holds the
                // provider's display text instead of its code whenever a match exists.
                drTraining["COURSE_PROVIDER"] = (courseProvider != null) ? courseProvider.Text.Trim() : drTraining["COURSE_PROVIDER"].ToString().Trim();
            }

            return bIsSuccess;
        }

        /// <summary>
        /// Same calendar load as SickLeaveRpt, selecting the OverTime status.
        /// </summary>
        private bool OvertimeRpt()
        {
            bool bIsSuccess = true;

            bIsSuccess = adpEmpCalendar.OpenEmpCldNEmpInfo(ref DbConn, "dtReport",
                mddlEmployee.Value, wdcStartDate.Value, wdcEndDate.Value,
                ddlRig.SelectedValue, mddlShift.Value, mddlCrewGroup.Value,
                BasePage.DetailStatusCode.OverTime, (rblCrewChangedStatus.SelectedValue == "1") ? "APPROVE" : "");
            if (!bIsSuccess)
            {
                ErrMsg = adpEmpCalendar.ErrMsg;
                return false;
            }
            return bIsSuccess;
        }

        /// <summary>
        /// Same calendar load, selecting the UnderTime status; this is the report listed as "Loss
        /// of Workday Report".
        /// </summary>
        private bool ShortageRpt()
        {
            bool bIsSuccess = true;

            bIsSuccess = adpEmpCalendar.OpenEmpCldNEmpInfo(ref DbConn, "dtReport",
                mddlEmployee.Value, wdcStartDate.Value, wdcEndDate.Value,
                ddlRig.SelectedValue, mddlShift.Value, mddlCrewGroup.Value,
                BasePage.DetailStatusCode.UnderTime, (rblCrewChangedStatus.SelectedValue == "1") ? "APPROVE" : "");
            if (!bIsSuccess)
            {
                ErrMsg = adpEmpCalendar.ErrMsg;
                return false;
            }
            return bIsSuccess;
        }

        /// <summary>
        /// Runs a chain of steps, each guarded by bIsSuccess, so the first failure prompts the user
        /// and skips everything after it. It checks and parses both dates, loads five code tables
        /// for the lookup functions and then queries on-board calendar rows into
        /// dtPersonOnBoardRpt. Failures are shown through MsgBox rather than returned in ErrMsg.
        /// </summary>
        private bool PersonOnBoardRpt()
        {
            bool bIsSuccess = true;

            string TblName = "dtPersonOnBoardRpt";

            // Placeholders only; the values are replaced by the parsed chooser dates before they
            // are compared.
            DateTime dtStart = DateTime.Now;
            DateTime dtEnd = DateTime.Now;

            #region Validation
            if (bIsSuccess)
            {
                if (wdcStartDate.Value == null)
                {
                    bIsSuccess = false;
                    MsgBox.MsgPrompt(this, "Please select start date.");
                }
            }
            if (bIsSuccess)
            {
                if (wdcEndDate.Value == null)
                {
                    bIsSuccess = false;
                    MsgBox.MsgPrompt(this, "Please select end date.");
                }
            }
            if (bIsSuccess)
            {
                try
                {
                    dtStart = wdcStartDate.Value.ToDateTime();
                }
                catch
                {
                    bIsSuccess = false;
                    MsgBox.ErrPrompt(this, "Invalid start date.");
                }
            }
            if (bIsSuccess)
            {
                try
                {
                    dtEnd = wdcEndDate.Value.ToDateTime();
                }
                catch
                {
                    bIsSuccess = false;
                    MsgBox.ErrPrompt(this, "Invalid end date.");
                }
            }
            if (bIsSuccess)
            {
                // Equal start and end dates pass; only an end date before the start date is
                // rejected.
                if (dtEnd < dtStart)
                {
                    bIsSuccess = false;
                    MsgBox.MsgPrompt(this, "Start date should be smaller than end date.");
                }
            }

            if (bIsSuccess)
            {
                // CreateReport registers RigDesc, ShiftDesc, CrewGroupDesc, OccupationDesc and
                // CompanyDesc only when dtRigs, dtShifts, dtCrewGroups, dtOccupations and
                // dtCompanys exist, and these five loads create those tables.
                CodeAdapter.Parameter paramCodeRig = new CodeAdapter.Parameter();
                paramCodeRig.Query.Category = "RIG";
                bIsSuccess = adpCode.Open(ref DbConn, "dtRigs", paramCodeRig);
                if (!bIsSuccess)
                {
                    MsgBox.ErrPrompt(this, adpCode.ErrMsg);
                }
            }
            if (bIsSuccess)
            {
                CodeAdapter.Parameter paramCodeShf = new CodeAdapter.Parameter();
                paramCodeShf.Query.Category = "SHF";
                bIsSuccess = adpCode.Open(ref DbConn, "dtShifts", paramCodeShf);
                if (!bIsSuccess)
                {
                    MsgBox.ErrPrompt(this, adpCode.ErrMsg);
                }
            }
            if (bIsSuccess)
            {
                CodeAdapter.Parameter paramCodeCrw = new CodeAdapter.Parameter();
                paramCodeCrw.Query.Category = "CRW";
                bIsSuccess = adpCode.Open(ref DbConn, "dtCrewGroups", paramCodeCrw);
                if (!bIsSuccess)
                {
                    MsgBox.ErrPrompt(this, adpCode.ErrMsg);
                }
            }
            if (bIsSuccess)
            {
                CodeAdapter.Parameter paramCodeOcu = new CodeAdapter.Parameter();
                paramCodeOcu.Query.Category = "OCU";
                bIsSuccess = adpCode.Open(ref DbConn, "dtOccupations", paramCodeOcu);
                if (!bIsSuccess)
                {
                    MsgBox.ErrPrompt(this, adpCode.ErrMsg);
                }
            }
            if (bIsSuccess)
            {
                CodeAdapter.Parameter paramCodeCom = new CodeAdapter.Parameter();
                paramCodeCom.Query.Category = "COM";
                bIsSuccess = adpCode.Open(ref DbConn, "dtCompanys", paramCodeCom);
                if (!bIsSuccess)
                {
                    MsgBox.ErrPrompt(this, adpCode.ErrMsg);
                }
            }

            #region Main query

            if (bIsSuccess)
            {
                CrewEmpCalendarAdapter.Parameter param = new CrewEmpCalendarAdapter.Parameter();
                param.Query.RigCode = ddlRig.SelectedValue.Trim();
                // Crew group and shift filters take the multi-select values as captured in
                // Page_Load, while the rig and dates are read from the controls directly.
                param.Query.CrewIn = sCrewGroup;
                param.Query.ShiftIn = sShiftCode;
                param.Query.FromDate = (wdcStartDate.Value).ToString();
                param.Query.ToDate = (wdcEndDate.Value).ToString();
                param.Query.EmpList = sEmpList;
                // Only rows whose actual status is on board are returned.
                param.Query.ActualStatus = WorkCode.OnBoard;

                param.Field = CrewEmpCalendarAdapter.Field.DefaultWithEmpName;
                param.OrderBy = CrewEmpCalendarAdapter.OrderBy.EmpNo;

                // Radio value "1" adds the OnlyNotPending filter; the other report types express
                // the same choice by passing "APPROVE".
                if (rblCrewChangedStatus.SelectedValue.Trim().Equals("1"))
                {
                    param.Query.OnlyNotPending = true;
                }

                bIsSuccess = adpEmpCalendar.Open(ref DbConn, TblName, param);
                if (!bIsSuccess)
                {
                    MsgBox.ErrPrompt(this, adpEmpCalendar.ErrMsg);
                }
            }
            #endregion Main Query

            #endregion Validation

            return bIsSuccess;
        }

        /// <summary>
        /// Builds the template path under ReportTemplateRootPath; a non-empty ReportSpecificName
        /// adds both a subfolder and a file suffix. For example, name "X" gives root +
        /// "X/OvertimeReport_X.xls", and an empty name gives root + "OvertimeReport.xls".
        /// </summary>
        private string GetTemplateFilename(ReportType reportType)
        {
            string sReportPath = (String.IsNullOrEmpty(ECrewSession.ReportSpecificName.Trim())) ? 
                "" : ECrewSession.ReportSpecificName.Trim() + "/";
            sReportPath = PageLocation.ReportTemplateRootPath + sReportPath;
            string sReportSpecificName = (String.IsNullOrEmpty(ECrewSession.ReportSpecificName.Trim())) ? 
                "" : "_" + ECrewSession.ReportSpecificName.Trim();
            switch (reportType)
            {
                case ReportType.OvertimeReport:
                    {
                        return sReportPath + "OvertimeReport" + sReportSpecificName + ".xls";
                    }
                case ReportType.ShortageReport:
                    {
                        return sReportPath + "ShortageReport" + sReportSpecificName + ".xls";
                    }
                case ReportType.SickLeaveReport:
                    {
                        return sReportPath + "SickLeaveReport" + sReportSpecificName + ".xls";
                    }
                case ReportType.TrainingReport:
                    {
                        return sReportPath + "TrainingReport" + sReportSpecificName + ".xls";
                    }
                case ReportType.PersonOnBoardReport:
                    {
                        return sReportPath + "PersonOnBoardReport" + sReportSpecificName + ".xls";
                    }
                // An unlisted type returns null, which CreateReport reports as an invalid template
                // path.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Opens the template through MapPath, loads the data, registers the lookup functions, sets
        /// the title and runs FlexCel into the workbook, which it returns. Any failure is prompted
        /// to the user and returns null, so callers only check for null.
        /// </summary>
        private ExcelFile CreateReport(ReportType reportType)
        {
            try
            {
                // The constructor argument allows FlexCel to overwrite existing files when saving
                // to disk.
                XlsFile WorkExcel = new XlsFile(true);

                string reportTemplate = GetTemplateFilename(reportType);

                if (!String.IsNullOrEmpty(reportTemplate))
                {
                    WorkExcel.Open(MapPath(reportTemplate));

                    using (FlexCelReport fr = new FlexCelReport())
                    {
                        DataSet dataSet = new DataSet();

                        // LoadData may return null after a failed load, in which case no table is
                        // added and the template runs without data.
                        dataSet = LoadData(reportType);

                        // Each function is registered only when its lookup table was loaded; a
                        // template that calls an unregistered function fails inside Run and lands
                        // in the catch below.
                        if (DbConn.dbDataSet.Tables["dtCode"] != null)
                            fr.SetUserFunction("GetCodeDescr", new CodeDescr(DbConn.dbDataSet.Tables["dtCode"]));
                        if (DbConn.dbDataSet.Tables["dtRigs"] != null)
                            fr.SetUserFunction("RigDesc", new RigDesc(DbConn.dbDataSet.Tables["dtRigs"]));
                        if (DbConn.dbDataSet.Tables["dtShifts"] != null)
                            fr.SetUserFunction("ShiftDesc", new ShiftDesc(DbConn.dbDataSet.Tables["dtShifts"]));
                        if (DbConn.dbDataSet.Tables["dtCrewGroups"] != null)
                            fr.SetUserFunction("CrewGroupDesc", new CrewGroupDesc(DbConn.dbDataSet.Tables["dtCrewGroups"]));
                        if (DbConn.dbDataSet.Tables["dtOccupations"] != null)
                            fr.SetUserFunction("OccupationDesc", new OccupationDesc(DbConn.dbDataSet.Tables["dtOccupations"]));
                        if (DbConn.dbDataSet.Tables["dtCompanys"] != null)
                            fr.SetUserFunction("CompanyDesc", new CompanyDesc(DbConn.dbDataSet.Tables["dtCompanys"]));

                        if (dataSet != null)
                        {
                            fr.AddTable(dataSet);
                        }

                        // Free text from the title box is passed to the template as ReportTitle;
                        // it may be empty.
                        fr.SetValue("ReportTitle", txtRptTitle.Text);

                        // Run fills the opened template in place, so WorkExcel holds the finished
                        // report.
                        fr.Run(WorkExcel);

                        dataSet.Dispose();
                        dataSet = null;

                        return WorkExcel;
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this.Page, "Invalid file path for template!");
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Out-of-memory is detected by searching the message text; in that case a garbage
                // collection is forced and the user is asked to narrow the date range, while any
                // other error shows its message.
                if (ex.Message.IndexOf("OutOfMemoryException") >= 0)
                {
                    GC.Collect();
                    MsgBox.ErrPrompt(this.Page, "The Data Size is too large, please shorten the date range!");
                    return null;
                }
                else
                {
                    MsgBox.ErrPrompt(this.Page, ex.Message);
                    return null;
                }
            }
        }

        /// <summary>
        /// Person on board prints on A4 portrait, and every other type on A4 landscape.
        /// </summary>
        private TPaperSize GetTPaperSize(ReportType reportType)
        {
            switch (reportType)
            {                
                case ReportType.PersonOnBoardReport:
                    return TPaperSize.A4;
            }
            return TPaperSize.A4_Rotated;
        }

        private string GetGenerateFilename(ReportType reportType)
        {
            // The name comes from the selected item's text with spaces turned into underscores,
            // e.g. "Overtime Report" becomes "Overtime_Report".
            return ddlReportType.Items[ddlReportType.SelectedIndex].Text.Replace(' ', '_');
        }

        /// <summary>
        /// Builds the workbook, serializes it into memory in the requested format and sends it as
        /// an attachment; nothing is written when CreateReport returns null, since it has already
        /// prompted the error.
        /// </summary>
        private void ExportReport(ReportFormat reportFormat, ReportType reportType)
        {
            ExcelFile xls = CreateReport(reportType);

            if (xls != null)
            {
                using (MemoryStream oStream = new MemoryStream())
                {
                    string sFileName = GetGenerateFilename(reportType);

                    switch (reportFormat)
                    {
                        case ReportFormat.Excel:
                            {
                                // Row heights are autofitted across the whole workbook with
                                // adjustment factor 1 before saving, so wrapped text in the filled
                                // cells is not cut off.
                                xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));
                                xls.Save(oStream);
                                oStream.Position = 0;

                                Response.Clear();
                                Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + ".xls");
                                // Content-Length is the full size of the serialized stream, so the
                                // browser knows the complete file size.
                                Response.AddHeader("Content-Length", oStream.Length.ToString());
                                Response.ContentType = "application/excel";

                                Response.BinaryWrite(oStream.ToArray());
                                // Ending the response keeps the page's own HTML from being
                                // appended after the file bytes.
                                Response.End();
                            }
                            break;
                        case ReportFormat.PDF:
                            {
                                using (FlexCelPdfExport pdf = new FlexCelPdfExport())
                                {
                                    TPaperSize paperSize = GetTPaperSize(reportType);

                                    pdf.PageSize = new TPaperDimensions(paperSize);
                                    // ReplaceAllFonts makes the PDF use standard PDF fonts in
                                    // place of the workbook's fonts.
                                    pdf.FontMapping = FlexCel.Pdf.TFontMapping.ReplaceAllFonts;

                                    // Rows are autofitted before export, as in the Excel branch,
                                    // so page breaks follow the final row heights.
                                    xls.AutofitRowsOnWorkbook(true, true, float.Parse("1"));

                                    pdf.Workbook = xls;
                                    // BeginExport and EndExport must bracket the sheet export; the
                                    // finished PDF is in oStream only after EndExport.
                                    pdf.BeginExport(oStream);
                                    // Every visible sheet of the workbook is rendered into one
                                    // PDF, with "Report" as the bookmark name.
                                    pdf.ExportAllVisibleSheets(false, "Report");
                                    pdf.EndExport();

                                    oStream.Position = 0;

                                    Response.Clear();
                                    Response.AddHeader("Content-Disposition", "attachment; filename=" + sFileName + ".pdf");
                                    Response.AddHeader("Content-Length", oStream.Length.ToString());
                                    Response.ContentType = "application/pdf";

                                    Response.BinaryWrite(oStream.ToArray());
                                    Response.End();
                                }
                            }
                            break;
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
