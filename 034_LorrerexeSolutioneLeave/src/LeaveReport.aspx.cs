/*
 * Drives the leave-report selection page: on first load it fills the report, category, section,
 * department, employee and leave-code lists by the login's access level and session settings, and
 * sets default dates from the login year or the matching LEAVESET period. ShowTR decides which
 * criteria rows and buttons show for the chosen report, and SetHiddenValue copies session values
 * and selections into hidden inputs that the print script reads. Dropdown handlers refill
 * dependent lists between OpenDB and CloseDB, then call ShowTR and SetHiddenValue. Preview stores
 * the selections in ELeaveSession.QueryParameter and redirects; Print registers a script that
 * posts the form to a report executable.
 */
namespace Lorrerex.eSolution.eLeave
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Lorrerex.DataUtil;
	using Lorrerex.WebUtil;
	using Lorrerex.Shared;
	using Infragistics.WebUI.UltraWebGrid;

	using Lorrerex.eSolution.eLeave.Adapter;
	using Lorrerex.eSolution.eLeave.Class;
	using Lorrerex.eSolution.Adapter;

	/// <summary>
	/// The page takes its DbConn connection, OpenDB, CloseDB and ErrMsg from ELeaveBasePage. Every
	/// handler that queries the database opens the connection at its start and closes it before it
	/// returns. Each fill helper that runs a query also closes the connection itself when that
	/// query fails.
	/// </summary>
	public class LeaveReport : ELeaveBasePage
	{
		protected System.Web.UI.HtmlControls.HtmlTable Table1;

		protected System.Web.UI.HtmlControls.HtmlInputHidden hidDate1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidDate2;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidCode1;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidCode2;

		#region HtmlInputText Declaration
		/// <summary>
		/// Report parameters posted by the print script: their ids are the names it reads as
		/// document.reportgr.&lt;id&gt;, so renaming a field drops it from the posted request.
		/// SetHiddenValue refills them on every request.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText access;
		protected System.Web.UI.HtmlControls.HtmlInputText cat;
		protected System.Web.UI.HtmlControls.HtmlInputText emp;
		protected System.Web.UI.HtmlControls.HtmlInputText sname;
		/// <summary>
		/// Both password and p receive LoginSession.P in SetHiddenValue, and both sname and emp
		/// receive LoginSession.EmpNo.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText password;
		protected System.Web.UI.HtmlControls.HtmlInputText p;
		protected System.Web.UI.HtmlControls.HtmlInputText company;
		protected System.Web.UI.HtmlControls.HtmlInputText logperiod;
		protected System.Web.UI.HtmlControls.HtmlInputText type;
		protected System.Web.UI.HtmlControls.HtmlInputText sortby;
		protected System.Web.UI.HtmlControls.HtmlInputText firstemp;
		protected System.Web.UI.HtmlControls.HtmlInputText lastemp;
		protected System.Web.UI.HtmlControls.HtmlInputText ltype;
		protected System.Web.UI.HtmlControls.HtmlInputText ltype1;
		protected System.Web.UI.HtmlControls.HtmlInputText ltype2;
		/// <summary>
		/// y1/m1/d1 and y2/m2/d2 carry the start and end date parts that the emp branch of the
		/// print script checks; date1y through date2d hold the same values for the sup, entry and
		/// sa branches.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText y1;
		protected System.Web.UI.HtmlControls.HtmlInputText m1;
		protected System.Web.UI.HtmlControls.HtmlInputText d1;
		protected System.Web.UI.HtmlControls.HtmlInputText y2;
		protected System.Web.UI.HtmlControls.HtmlInputText m2;
		protected System.Web.UI.HtmlControls.HtmlInputText d2;
		/// <summary>
		/// f1 receives the chosen output format only when CrystalRpt is not '1' and RptFormat is
		/// '1'.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText f1;
		/// <summary>
		/// by carries the ddlBy choice while check-leave is ticked and is cleared when it is not.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText by;
		protected System.Web.UI.HtmlControls.HtmlInputText date1y;
		protected System.Web.UI.HtmlControls.HtmlInputText date1m;
		protected System.Web.UI.HtmlControls.HtmlInputText date1d;
		protected System.Web.UI.HtmlControls.HtmlInputText date2y;
		protected System.Web.UI.HtmlControls.HtmlInputText date2m;
		protected System.Web.UI.HtmlControls.HtmlInputText date2d;
		/// <summary>
		/// deptcode receives the quoted department range or the quoted category; deptkey and
		/// deptfield receive the code key and employee column taken from the check-leave or report
		/// department settings.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText deptcode;
		protected System.Web.UI.HtmlControls.HtmlInputText deptkey;
		protected System.Web.UI.HtmlControls.HtmlInputText deptfield;
        /// <summary>
        /// empno receives the whole quoted employee list built by Emp_Filter, not a single number.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputText empno;
		/// <summary>
		/// query receives RptChkLvQry with the login's cost centre and department put in place of
		/// its placeholders, and only while check-leave is ticked.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText query;
        /// <summary>
        /// cgiempno copies ELeaveSession.CgiEmpNo, one of the flags that makes the employee list
        /// values EMP_NO instead of EMP_NAME.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputText cgiempno;
        protected System.Web.UI.HtmlControls.HtmlInputText jsprint;
		#endregion

		protected System.Web.UI.HtmlControls.HtmlInputHidden hidErrMsg;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected System.Web.UI.UserControl ucSiteMapBar;
		protected System.Web.UI.WebControls.Label lblReport;
		/// <summary>
		/// ddlReport values are short report keys added by AddStdReport and AddReport; ShowTR, the
		/// preview handler and the print script all branch on these exact strings.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList ddlReport;
		protected System.Web.UI.HtmlControls.HtmlTableRow trFormat;
		protected System.Web.UI.WebControls.Label lblFormat;
		protected System.Web.UI.WebControls.DropDownList ddlFormat;
        /// <summary>
        /// Company and leave-scheme rows: ShowTR hides both by default and the enterprise adapter
        /// call decides whether they reappear. ddlCompany and ddlLvSchm only filter employees while
        /// they are visible.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup;
        protected System.Web.UI.WebControls.Label lblCompany;
        protected System.Web.UI.WebControls.DropDownList ddlCompany;
        protected System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup2;
        protected System.Web.UI.WebControls.Label lblLvSchm;
        protected System.Web.UI.WebControls.DropDownList ddlLvSchm;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDepartment;
		protected System.Web.UI.WebControls.Label lblDepartment;
		/// <summary>
		/// The two department lists hold identical items and mark an inclusive index range;
		/// DepartmentCode reads every code between the two selections.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList ddlDepartment1;
		protected System.Web.UI.WebControls.Label lblTo4;
		protected System.Web.UI.WebControls.DropDownList ddlDepartment2;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCategory;
		protected System.Web.UI.WebControls.Label lblCat;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.HtmlControls.HtmlTableRow trSection;
		protected System.Web.UI.WebControls.Label lblSec;
		protected System.Web.UI.WebControls.DropDownList ddlSection;
		protected System.Web.UI.HtmlControls.HtmlTableRow trEmployee;
		protected System.Web.UI.WebControls.Label lblEmployee;
		/// <summary>
		/// Both employee lists receive the same rows in query order, so an index means the same
		/// employee in each. The first argument passed for each item is EMP_NO when CrystalRpt,
		/// ExcelRpt or CgiEmpNo is '1', and always for the admin-access and admin-on-behalf
		/// queries; otherwise it is EMP_NAME. Emp_Filter, FillDDLLeaveCode and the preview handler
		/// read the selected value in that same form.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList ddlEmployee1;
		protected System.Web.UI.WebControls.Label lblTo0;
		protected System.Web.UI.WebControls.DropDownList ddlEmployee2;
		protected System.Web.UI.HtmlControls.HtmlTableRow trLeaveCode;
		protected System.Web.UI.WebControls.Label lblLeaveCode;
		/// <summary>
		/// The leave-code lists hold the same codes ordered by description; LeaveCode turns the
		/// selected index range into a quoted list in Crystal or Excel mode.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList ddlLeaveCode1;
		protected System.Web.UI.WebControls.Label lblTo1;
		protected System.Web.UI.WebControls.DropDownList ddlLeaveCode2;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDateRangeBy;
		protected System.Web.UI.WebControls.Label lblBy1;
		protected System.Web.UI.WebControls.DropDownList ddlBy;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDateRange;
		protected System.Web.UI.WebControls.Label lblDateRange;
		/// <summary>
		/// Plain text date boxes are used instead of the date choosers when AjaxRefresh is '2'.
		/// SetHiddenValue copies their text back into the choosers, so the rest of the page can
		/// keep reading wdcStartDate and wdcEndDate.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputText txtStartDate;
		protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
		protected System.Web.UI.WebControls.Label lblTo2;
		protected System.Web.UI.HtmlControls.HtmlInputText txtEndDate;
		protected Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDate2;
		protected System.Web.UI.WebControls.Label lblDate2;
		/// <summary>
		/// wdcStartDate2 holds a single as-at date. Page_Load sets it to today and the handlers
		/// pass it on as Date_.
		/// </summary>
		protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate2;
		protected System.Web.UI.HtmlControls.HtmlTableRow trYear1;
		protected System.Web.UI.WebControls.Label lblYear1;
		protected System.Web.UI.WebControls.DropDownList ddlYear1;
		protected System.Web.UI.HtmlControls.HtmlTableRow trMonthYear;
		protected System.Web.UI.WebControls.Label lblMonthYear2;
		protected System.Web.UI.WebControls.DropDownList ddlMonth2;
		protected System.Web.UI.WebControls.DropDownList ddlYear2;
		protected System.Web.UI.WebControls.Label lblTo3;
		protected System.Web.UI.WebControls.DropDownList ddlMonth3;
		protected System.Web.UI.WebControls.DropDownList ddlYear3;
		protected System.Web.UI.HtmlControls.HtmlTableRow trMonthYear4;
		protected System.Web.UI.WebControls.Label lblMonthYear4;
		protected System.Web.UI.WebControls.DropDownList ddlMonth4;
		protected System.Web.UI.WebControls.DropDownList ddlYear4;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCustom;
        protected System.Web.UI.WebControls.Label lblCustom;
        /// <summary>
        /// ddlCustom is filled only by FillDDLCustom, which gives it as-at month choices for
        /// block2, block3 and bal3.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlCustom;
		protected System.Web.UI.HtmlControls.HtmlTableRow trSortBy;
		protected System.Web.UI.WebControls.Label lblSortBy;
		protected System.Web.UI.WebControls.DropDownList ddlSortBy;
		protected System.Web.UI.HtmlControls.HtmlTableRow trChkLeave;
		protected System.Web.UI.WebControls.Label lblChkLeave;
		/// <summary>
		/// chkChkLeave turns on check-leave mode. The page then uses a different report bit string
		/// and different department and category keys, and passes an extra query to the report.
		/// </summary>
		protected System.Web.UI.WebControls.CheckBox chkChkLeave;
        protected System.Web.UI.HtmlControls.HtmlTableRow trToClear;
        protected System.Web.UI.WebControls.Label lblToClear;
        protected System.Web.UI.WebControls.CheckBox chkToClear;
		protected System.Web.UI.WebControls.Button btnPrint;
		protected System.Web.UI.WebControls.Button btnPreview;
		/// <summary>
		/// These labels hold page state. lblSex, lblCategory and lblLeaveScheme keep the first
		/// employee's details for leave-code filtering, and lblCutOffDate keeps the LEAVESET
		/// cut-off used in the service calculation. lblDeptField and lblSecField record the code
		/// keys that filled the department/category and section lists.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblSex;
		protected System.Web.UI.WebControls.Label lblCategory;
        protected System.Web.UI.WebControls.Label lblLeaveScheme;
        protected System.Web.UI.WebControls.Label lblCutOffDate;
        protected System.Web.UI.WebControls.Label lblDeptField;
        protected System.Web.UI.WebControls.Label lblSecField;

		#region Web Form Designer generated code

		/// <summary>
		/// The adapters and the parameter object are created anew for each request. objLeaveClass
		/// only carries the company and field values passed to BindLeaveScheme.
		/// </summary>
		private LeaveAdapter adpLeave = new LeaveAdapter();
        private LeaveClass objLeaveClass = new LeaveClass();
        private QueryAdapter adpQuery = new QueryAdapter();

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion

		#region Local variables
        /// <summary>
        /// Read-only views of the current selections. The preview and print handlers copy them into
        /// ELeaveSession.QueryParameter when a button is clicked, so they hold the values selected
        /// at that moment.
        /// </summary>
        public string LoginPeriod
        {
            get { return LoginSession.Period; }
        }
        public string Emp_Start
        {
            get
            {
                // When the first employee list has nothing selected, SelectedValue is empty and
                // the logged-in employee's name is returned; otherwise the selected item's display
                // text is returned rather than its value.
                if ( ddlEmployee1.SelectedValue.Trim() == null || ddlEmployee1.SelectedValue.Trim() == "" ) return LoginSession.EmpName;
                else return ddlEmployee1.SelectedItem.Text.Trim();
            }
        }
        public string Emp_End 
        {
            get
            {
                // Same rule as Emp_Start, applied to the second employee list.
                if ( ddlEmployee2.SelectedValue.Trim() == null || ddlEmployee2.SelectedValue.Trim() =="" ) return LoginSession.EmpName;
                else return ddlEmployee2.SelectedItem.Text.Trim();
            } 
        }
        /// <summary>
        /// The chooser text is passed through as displayed, in the same text form that
        /// SetHiddenValue slices by position.
        /// </summary>
        public string Date_Start { get { return wdcStartDate.Text; } }
        public string Date_End { get { return wdcEndDate.Text; } }
        public string LeaveCode_Start { get { return ddlLeaveCode1.SelectedValue.Trim(); } }
        public string LeaveCode_End { get { return ddlLeaveCode2.SelectedValue.Trim(); } }
        public string ReportType { get { return ddlReport.SelectedValue.Trim(); } }
        /// <summary>
        /// The sort order is always sent empty; the Sort By list's choice goes out as ReportGroupBy
        /// instead.
        /// </summary>
        public string ReportSortBy { get { return ""; } }
        public string ReportGroupBy { get { return ddlSortBy.SelectedValue.Trim(); } }
        public string CategoryCode { get { return ddlCategory.SelectedValue.Trim(); } }
        public string SectionCode { get { return ddlSection.SelectedValue.Trim(); } }
        public string Year1 { get { return ddlYear1.SelectedValue.Trim(); } }
        public string Month2 { get { return ddlMonth2.SelectedValue.Trim(); } }
        public string Year2 { get { return ddlYear2.SelectedValue.Trim(); } }
        public string Month3 { get { return ddlMonth3.SelectedValue.Trim(); } }
        public string Year3 { get { return ddlYear3.SelectedValue.Trim(); } }
        public string Month4 { get { return ddlMonth4.SelectedValue.Trim(); } }
        public string Year4 { get { return ddlYear4.SelectedValue.Trim(); } }
        public string Date_ { get { return wdcStartDate2.Text; } }
        /// <summary>
        /// Custom is the as-at month chosen in ddlCustom, for example '03'. It is empty when the
        /// list has no items.
        /// </summary>
        public string Custom { get { return ddlCustom.SelectedValue; } }
        public bool ShowToClear { get { return chkToClear.Checked; } }

        /// <summary>
        /// Returns where criteria of Employee Filter
        /// </summary>
        public string Emp_Filter 
		{
			get 
			{
				// Returns a comma-separated list of single-quoted values for an SQL IN list, or an
				// empty string when the first employee list has no items.
				string sEmpFilter = "";

                if (ddlEmployee1.Items.Count != 0)
                {
                    // In EMP_NO mode only the selected range is used. If the first selection comes
                    // after the second, the two indices are swapped on the controls themselves, so
                    // reading this property also reorders the visible selection. Example: items A,
                    // B, C, D with selections 3 and 1 become 1 and 3 and yield 'B','C','D'.
                    if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1" || ELeaveSession.CgiEmpNo == "1")
                    {
                        if (ddlEmployee1.SelectedIndex > ddlEmployee2.SelectedIndex)
                        {
                            int iTemp = ddlEmployee1.SelectedIndex;
                            ddlEmployee1.SelectedIndex = ddlEmployee2.SelectedIndex;
                            ddlEmployee2.SelectedIndex = iTemp;
                        }
                        for (int i = ddlEmployee1.SelectedIndex; i <= ddlEmployee2.SelectedIndex; i++)
                        {
                            // The first value starts the list and each later one is prefixed with
                            // a comma. Embedded single quotes are doubled, so X'Y becomes 'X''Y'.
                            if (sEmpFilter == null || sEmpFilter == "")
                                sEmpFilter = "'" + ddlEmployee1.Items[i].Value.Trim().Replace("'","''") + "'";
                            else
                                sEmpFilter += ",'" + ddlEmployee1.Items[i].Value.Trim().Replace("'", "''") + "'";
                        }
                        // Falls back to the login's EMP_NO when the range produced nothing.
                        if (sEmpFilter == "")
                            sEmpFilter = "'" + LoginSession.EmpNo + "'";
                    }
                    else
                    {
                        // In name mode every employee in the list is included, whatever is
                        // selected, so the report covers the whole list.
                        for (int i = 0; i<ddlEmployee1.Items.Count; i++)
                        {
                            if (i==0)
                                sEmpFilter = "'" + ddlEmployee1.Items[i].Value.Trim().Replace("'", "''") + "'";
                            else
                                sEmpFilter += ",'" + ddlEmployee1.Items[i].Value.Trim().Replace("'", "''") + "'";
                        }
                        // Falls back to the login's name, with quotes doubled as above.
                        if (sEmpFilter == "")
                            sEmpFilter = "'" + LoginSession.EmpName.Replace("'","''") + "'";
                    }
                }

				return sEmpFilter;
			}
		}
        public string LeaveCode
        {
            get
            {
                // Builds the quoted leave-code list the same way as Emp_Filter, but without
                // doubling quotes. It starts as null, so the result stays null when no item is
                // added.
                string sLeaveCode = null;

                if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1")
                {
                    // Crystal or Excel mode: a reversed index range is swapped on the controls,
                    // then every code from the first selection to the second is listed. Example:
                    // codes X, Y, Z selected 2 and 0 become 0 and 2 and give 'X','Y','Z'.
                    if (ddlLeaveCode1.SelectedIndex > ddlLeaveCode2.SelectedIndex)
                    {
                        int iTemp = ddlLeaveCode1.SelectedIndex;
                        ddlLeaveCode1.SelectedIndex = ddlLeaveCode2.SelectedIndex;
                        ddlLeaveCode2.SelectedIndex = iTemp;
                    }
                    for (int i = ddlLeaveCode1.SelectedIndex; i <= ddlLeaveCode2.SelectedIndex; i++)
                    {
                        if (sLeaveCode == null || sLeaveCode == "")
                            sLeaveCode = "'" + ddlLeaveCode1.Items[i].Value.Trim() + "'";
                        else
                            sLeaveCode += ",'" + ddlLeaveCode1.Items[i].Value.Trim() + "'";
                    }
                }
                else
                {
                    // Other modes list every code in the list, untrimmed, whatever is selected.
                    for (int i=0; i<ddlLeaveCode1.Items.Count; i++)
                    {
                        if (i==0)
                            sLeaveCode = "'" + ddlLeaveCode1.Items[i].Value + "'";
                        else
                            sLeaveCode += ",'" + ddlLeaveCode1.Items[i].Value + "'";
                    }
                }
                return sLeaveCode;
            }
        }
		public string DepartmentCode
		{
			get
			{
				// Builds the quoted list of department codes between the two selections, swapping
				// the selected indices on the controls first when they are reversed. An empty list
				// leaves SelectedIndex at -1 and gives an empty string, which FillDDLEmployee
				// treats as no filter. Example: codes D1, D2, D3 with selections 2 and 0 give
				// 'D1','D2','D3'.
				string sDeptCode = "";
				if (ddlDepartment1.SelectedIndex > ddlDepartment2.SelectedIndex)
				{
					int iTemp = ddlDepartment1.SelectedIndex;
					ddlDepartment1.SelectedIndex = ddlDepartment2.SelectedIndex;
					ddlDepartment2.SelectedIndex = iTemp;
				}
				if (ddlDepartment1.SelectedIndex != -1)
				{
					for (int i=ddlDepartment1.SelectedIndex; i <= ddlDepartment2.SelectedIndex; i++)
					{
						if (sDeptCode == "")
							sDeptCode = "'" + ddlDepartment1.Items[i].Value.Trim() + "'";
						else
							sDeptCode += ",'" + ddlDepartment1.Items[i].Value.Trim() + "'";
					}
				}
				return sDeptCode;
			}
		}

        #endregion

        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
		{
            // Runs on every request. First-load setup sits inside the IsPostBack test with its own
            // OpenDB/CloseDB pair. The ShowTR and SetHiddenValue calls at the end run on every
            // request, so visible rows and hidden report fields follow the current selections.
            bool bReturn = false;
            string sql = "";

            // AjaxRefresh '2' replaces the date choosers with masked text boxes and a popup
            // calendar. The script is registered outside the first-load test, so every render gets
            // it. The 99/99/9999 masks match the dd/mm/yyyy text that SetHiddenValue slices by
            // position.
            if (ELeaveSession.AjaxRefresh == "2")
            {
                wdcStartDate.Visible = false;
                wdcEndDate.Visible = false;
                txtStartDate.Visible = true;
                txtEndDate.Visible = true;
                string sScript = "\r\n";
                sScript += "<script language=javascript type=text/javascript src='../js/jquery.min.js'></script>\r\n";
                sScript += "<script language=javascript type=text/javascript src='../js/jquery.maskedinput.js'></script>\r\n";
                sScript += "<script language=javascript type=text/javascript src='../js/PopCalendar.js'></script>\r\n";
                sScript += "<script language=JavaScript type=text/javascript>\r\n";
                sScript += "PopCalendar = getCalendarInstance();\r\n";
                sScript += "PopCalendar.showTime = 0;\r\n";
                sScript += "PopCalendar.fade = .2;\r\n";
                sScript += "PopCalendar.move = 1;\r\n";
                sScript += "PopCalendar.saveMovePos = 1;\r\n";
                sScript += "PopCalendar.centuryLimit = 40;\r\n";
                sScript += "PopCalendar.language = 1;\r\n";
                sScript += "PopCalendar.initCalendar();\r\n";
                sScript += "function CalendarSet(elm, isRange)\r\n";
                sScript += "{\r\n";
                sScript += "PopCalendar.show(elm, 'dd/mm/yyyy', null, null, null, '11')\r\n";
                sScript += "}\r\n";
                sScript += "\r\n";
                sScript += "jQuery(document).ready(function() {";
                sScript += "jQuery(function($) {";
                sScript += "jQuery('#txtStartDate').mask('99/99/9999');";
                sScript += "jQuery('#txtEndDate').mask('99/99/9999');";
                sScript += "});";
                sScript += "});";

                sScript += "</script>\r\n";
                // The script is registered under a fixed type and key, so a second registration
                // with the same key in one request is ignored.
                this.ClientScript.RegisterClientScriptBlock(this.GetType(), "PopupCalendarScript", sScript);
            }

			if (!this.IsPostBack)
			{
                // Lets the leave adapter show or hide the company and scheme rows; the
                // ddlCompany.Visible test below depends on what it decides.
                adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblCompany, ref lblLvSchm, ref ddlCompany, ref ddlLvSchm);

                // Every early return in this block closes the connection first, either here or
                // inside the fill method that failed.
                OpenDB(); // open database
                // Filer ddlCompany -----------------------------
                if (ddlCompany.Visible)
                {
                    // The company list is rebuilt only while visible and stays empty while
                    // disabled. A binding failure stops the setup and leaves the adapter's message
                    // in ErrMsg.
                    ddlCompany.Items.Clear();
                    if (ddlCompany.Enabled)
                    {
                        if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))
                        {
                            ErrMsg = adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }
                    }
                }
                // Filer ddlLvSchm -----------------------------
                objLeaveClass.Company = ddlCompany.SelectedValue;
                // Leave schemes are bound for whichever company is selected; the company value is
                // empty when that list has no items.
                objLeaveClass.Field = "ShowAllDefault";
                if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlLvSchm))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }
				// Fill report list
                if (ELeaveSession.RptClearEnt == "1") ClearDirtyEnt(); 
				// When RptClearEnt is '1', ClearDirtyEnt first deletes unfitting entitlement rows.
				// The order of the fills matters: FillDDLEmployee filters by the department,
				// category and section selections, and FillDDLLeaveCode reads the first employee.
				// ShowTR has not run yet on this pass, so FillDDLEmployee sees the rows' initial
				// visibility.
				if (!FillDDLReport()) return;
                if (!FillDDLCategory("")) return;
                if (!FillDDLSection()) return;
				if (!FillDDLDepartment()) return;
				if (!FillDDLEmployee()) return;

                // Fill leave code list
                if (!FillDDLLeaveCode(ddlEmployee1.SelectedValue.Trim(),LoginSession.ELeaveAccess)) return;
                // Leave codes are first filtered for the first employee's sex, category and
                // scheme. Selecting the last code then makes the default range span every code;
                // with an empty list the index set is -1, which clears the selection.
                ddlLeaveCode2.SelectedIndex = ddlLeaveCode2.Items.Count -1;
				// Fill date range, Default from beginning of the year to the end of year.
				DateTime dtStartDate2 = new DateTime(Convert.ToInt16(LoginSession.Year),1,1);
				// The default range is the whole login year: for year Y, from 1 January Y to the
				// day before 1 January Y+1, that is 31 December Y. The single date defaults to
				// today.
				DateTime dtEndDate2 = dtStartDate2.AddYears(1).AddDays(-1);
				DateTime dtStartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

				wdcStartDate.Value = dtStartDate2;
				wdcEndDate.Value = dtEndDate2;
				wdcStartDate2.Value = dtStartDate;

                // Looks up the LEAVESET period that contains the first day of the login month. If
                // a row exists, its start and end replace the calendar-year defaults and its
                // cut-off is kept in lblCutOffDate for the service calculation. The start bound is
                // formatted as yyyy-MM-dd, while the end bound goes through DateUtil.GetAdsDate.
                DateTime dtStartDate3 = new DateTime(Convert.ToInt16(LoginSession.Year), Convert.ToInt16(LoginSession.Month), 1);
                sql = "select START_DATE,END_DATE, CUT_OFF_DATE from LEAVESET where START_DATE <= '" + dtStartDate3.ToString("yyyy-MM-dd") + "' and END_DATE >= '" + DateUtil.GetAdsDate(dtStartDate3.ToShortDateString()) + "'";
                IDataReader dr3 = null;
                bReturn = DbConn.FillReader(sql, false, ref dr3);
                if (!bReturn)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }               
                if (dr3.Read())
                {
                    wdcStartDate.Value = dr3.GetValue(0); ;
                    wdcEndDate.Value = dr3.GetValue(1);
                    lblCutOffDate.Text = dr3["CUT_OFF_DATE"].ToString().Trim();
                }                
                dr3.Close();
                // The text boxes start from the choosers' text, so both date inputs show the same
                // default.
                txtStartDate.Value = wdcStartDate.Text;
                txtEndDate.Value = wdcEndDate.Text;

				// Rows and hidden values are prepared here and again at the end of Page_Load.
				ShowTR();
				SetHiddenValue();

				// Fill year in year dropdownlist
				for (int i=Convert.ToInt16(LoginSession.Year)-2; i<=Convert.ToInt16(LoginSession.Year)+2; i++)
				{
					// Year lists offer five years centred on the login year, Y-2 through Y+2, so
					// the login year is always there for the assignments below. The same ListItem
					// object is added to all four lists.
					ListItem item = new ListItem();
					item.Value = i.ToString();
					item.Text = i.ToString();
					ddlYear1.Items.Add(item);
					ddlYear2.Items.Add(item);
					ddlYear3.Items.Add(item);
					ddlYear4.Items.Add(item);
				}
				ddlYear1.SelectedValue = LoginSession.Year;
				ddlYear2.SelectedValue = LoginSession.Year;
				ddlYear3.SelectedValue = LoginSession.Year;
				ddlYear4.SelectedValue = LoginSession.Year;

				// Fill month in month dropdownlist
				for (int i=1; i<=12; i++)
				{
					ListItem item = new ListItem();
					// Months are zero-padded to two digits, '01' through '12'.
					if (i>9)
					{
						item.Value = i.ToString();
						item.Text = i.ToString();
					}
					else
					{
						item.Value = "0" + i.ToString();
						item.Text = "0" + i.ToString();
					}				
					ddlMonth2.Items.Add(item);
					ddlMonth3.Items.Add(item);
					ddlMonth4.Items.Add(item);
				}
				// These assignments only match when LoginSession.Month uses the same two-digit
				// form.
				ddlMonth2.SelectedValue = LoginSession.Month;
				ddlMonth3.SelectedValue = LoginSession.Month;
				ddlMonth4.SelectedValue = LoginSession.Month;

                CloseDB(); // close database
				
			}

            // Runs on postbacks too. Control events are raised after Page_Load, so each handler
            // that changes lists calls ShowTR and SetHiddenValue again afterwards.
            ShowTR();
            SetHiddenValue();
		}

		#region ShowTR()
		/// <summary>
		/// Decides which criteria rows and buttons are visible. It resets to a base state, then
		/// applies the output engine, then one branch per report key, then the department and
		/// section rows tied to the employee row, and last the check-leave overrides. Later steps
		/// win over earlier ones.
		/// </summary>
		private void ShowTR()
		{
			// Initialize

			btnPrint.Visible = true;
			// Base state: Print, the employee row and the leave-code row are shown; Preview and
			// every other row are hidden.
			trEmployee.Visible = true;
			trLeaveCode.Visible = true;
            
			btnPreview.Visible = false;

			trFormat.Visible = false;
            trEntpSetup.Visible = false;
            trEntpSetup2.Visible = false;
			trDepartment.Visible = false;
			trCategory.Visible = false;
			trSection.Visible = false;
			trDateRange.Visible = false;
			trDateRangeBy.Visible = false;
			trDate2.Visible = false;
			trYear1.Visible = false;
			trMonthYear.Visible = false;
			trMonthYear4.Visible = false;
			trSortBy.Visible = false;
			trChkLeave.Visible = false;
            trCustom.Visible = false;

			// Report Format
			if (ELeaveSession.RptFormat == "1")
				trFormat.Visible = true;
			else if (ELeaveSession.RptFormat == "excel")
				ddlFormat.SelectedValue="ExcelFile";
			else if (ELeaveSession.RptFormat == "pdf")
				ddlFormat.SelectedValue="PDF";

			// Above, RptFormat '1' shows the format row, while 'excel' or 'pdf' preselects
			// ddlFormat with the row hidden. Here, Excel output (ExcelRpt '1' or '2') and Crystal
			// output use Preview instead of Print, and Crystal also hides the format row.
			if (ELeaveSession.ExcelRpt == "1" || ELeaveSession.ExcelRpt == "2")
			{
				btnPrint.Visible = false;
				btnPreview.Visible = true;
			}
			else if (ELeaveSession.CrystalRpt == "1")
			{
				btnPrint.Visible = false;
				btnPreview.Visible = true;
				trFormat.Visible = false;
			}

			// header page
			if (ddlReport.SelectedValue.Trim() == "taken" || ddlReport.SelectedValue.Trim() == "taken_" || ddlReport.SelectedValue.Trim() == "takenD")
			{
				// Leave-taken reports need a date range. The to-clear option appears only when
				// RptToClear is '1'.
				trDateRange.Visible = true;

                if (ELeaveSession.RptToClear == "1") trToClear.Visible = true;
			}
			else if (ddlReport.SelectedValue.Trim() == "adjust" || ddlReport.SelectedValue.Trim() == "adjust2")
			{
				// Adjustment reports take no leave codes. Their date range appears only when
				// RptAdjuDate is '1'.
				trLeaveCode.Visible = false;
                if (ELeaveSession.RptAdjuDate == "1") trDateRange.Visible = true;
			}
            else if (ddlReport.SelectedValue.Trim() == "lvdet")
            {
                trDateRange.Visible = true;
            }
			else if (ddlReport.SelectedValue.Trim() == "suplist")
			{
				trLeaveCode.Visible = false;
			}
			else if (ddlReport.SelectedValue.Trim() == "taken2")
			{
				// taken2 filters by category and date range instead of leave code and always uses
				// Preview.
				trLeaveCode.Visible = false;
				trDateRange.Visible = true;
				trCategory.Visible = true;
				btnPrint.Visible = false;
				btnPreview.Visible = true;
			}
			else if (ddlReport.SelectedValue.Trim() == "impo")
			{
				// impo and checking force Print on and Preview off, overriding the Excel and
				// Crystal choice above.
				btnPrint.Visible = true;
				btnPreview.Visible = false;
			}
			else if (ddlReport.SelectedValue.Trim() == "checking")
			{
				btnPrint.Visible = true;
				btnPreview.Visible = false;
			}
			else if (ddlReport.SelectedValue.Trim() == "attn")
			{
				trDateRange.Visible = true;
				trSortBy.Visible = true;
			}
			else if (ddlReport.SelectedValue.Trim() == "attn2")
			{
				// attn2 selects by department range instead of employees.
				trDateRange.Visible = true;
				trDepartment.Visible = true;
				trEmployee.Visible = false;			
			}
			else if (ddlReport.SelectedValue.Trim() == "attn3")
			{
				// attn3 selects by category and section instead of employees or departments; the
				// check-leave overrides below may still bring the department row back.
				trDateRange.Visible = true;
				trCategory.Visible = true;
				trSection.Visible = true;
				trDepartment.Visible = false;
				trEmployee.Visible = false;
			}
            else if (ddlReport.SelectedValue == "enttl" || ddlReport.SelectedValue == "enttl_")
			{
				// Entitlement reports show a date range only when EntRptDateRg is '1'.
				if (ELeaveSession.EntRptDateRg == "1")
				{
					trDateRange.Visible = true;
				}
			}
			else if (ddlReport.SelectedValue == "bal2")
			{
				trMonthYear4.Visible = true;
				trLeaveCode.Visible = false;
			}
			else if (ddlReport.SelectedValue == "block")
			{
				// block reports on one year and always uses Preview.
				trYear1.Visible = true;
				trLeaveCode.Visible = false;
				btnPrint.Visible = false;
				btnPreview.Visible = true;
			}
			else if (ddlReport.SelectedValue == "balance")
			{
                trMonthYear4.Visible = true;
				trLeaveCode.Visible = true;
			}
			else if (ddlReport.SelectedValue == "summary")
			{
				trLeaveCode.Visible = false;
			}
            else if (ddlReport.SelectedValue == "block2")
            {
                trYear1.Visible = true;
                trCustom.Visible = true;
            }
            else if (ddlReport.SelectedValue == "block3")
            {
                trYear1.Visible = true;
                trCustom.Visible = true;
            }
            else if (ddlReport.SelectedValue == "bal3")
            {
                // bal3 shows the employee range with the year, as-at month and section rows, but
                // no leave codes.
                trLeaveCode.Visible = false;
                trEmployee.Visible = true;
                trYear1.Visible = true;
                trCustom.Visible = true;
                trSection.Visible = true;
            }
            else if (ddlReport.SelectedValue == "accr")
            {
                trLeaveCode.Visible = false;
                trYear1.Visible = true;
                trDepartment.Visible = true;
            }
            else if (ddlReport.SelectedValue == "attsum")
            {
                trYear1.Visible = true;
            }
            else if (ddlReport.SelectedValue == "empsum")
            {
                trDepartment.Visible = true;
                trEmployee.Visible = false;
                trMonthYear4.Visible = true;
            }
            else if (ddlReport.SelectedValue == "entsum")
            {
                trDepartment.Visible = true;
                trSection.Visible = true;
                trLeaveCode.Visible = false;
                trMonthYear4.Visible = true;
            }
            else if (ddlReport.SelectedValue == "lvrecord")
            {
                trDateRange.Visible = true;
            }
            else if (Str.Contains("appr,appl,pend,recommend,verified,endorsed,cancel,reject,urg", ddlReport.SelectedValue, ','))
			{
				// Status reports such as approved, applied or pending, whose keys appear in the
				// listed string, only add a date range.
				trDateRange.Visible = true;
			}
            else if (ddlReport.SelectedValue == "blnc" || ddlReport.SelectedValue == "msmry" || ddlReport.SelectedValue == "ysmry" || ddlReport.SelectedValue == "ylsr" || ddlReport.SelectedValue == "mlsr" || ddlReport.SelectedValue == "mcrc" || ddlReport.SelectedValue == "wise" || ddlReport.SelectedValue == "outs")
			{
				// Crystal-only keys: every criteria row is hidden first, then one selector is
				// shown. blnc, ylsr and ysmry get the year, msmry and mlsr the month and year,
				// wise the single date, mcrc the date range, and outs the employee and leave-code
				// rows.
				trEmployee.Visible = false;
				trLeaveCode.Visible = false;
				trDateRange.Visible = false;
				trYear1.Visible = false;
				trMonthYear.Visible = false;
				trMonthYear4.Visible = false;
				trSortBy.Visible = false;
				trCategory.Visible = false;
				trDate2.Visible = false;
				if (ddlReport.SelectedValue == "blnc" || ddlReport.SelectedValue == "ylsr" || ddlReport.SelectedValue == "ysmry")
					trYear1.Visible = true;
				else if (ddlReport.SelectedValue == "msmry" || ddlReport.SelectedValue == "mlsr")
					trMonthYear4.Visible = true;
				else if (ddlReport.SelectedValue == "wise")
					trDate2.Visible = true;
				else if (ddlReport.SelectedValue == "mcrc")
					trDateRange.Visible = true;
				else if (ddlReport.SelectedValue == "outs")
				{
					trEmployee.Visible = true;
					trLeaveCode.Visible = true;
				}
			}

            // Department and Employee
            if (trEmployee.Visible)
            {
                // Department and section rows come with the employee row only when RptDept is set
                // or RptSec is '1'. The reset hid the enterprise rows, so the adapter is asked
                // again whether to show them.
                if (ELeaveSession.RptDept != "") trDepartment.Visible = true;
                if (ELeaveSession.RptSec == "1") trSection.Visible = true;

                // Filer ddlCompany and ddlLvSchm  -----------------------------
                adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblCompany, ref lblLvSchm, ref ddlCompany, ref ddlLvSchm);
            }

			// Check leave / leave taken by (based on access level)
			if (LoginSession.ELeaveAccess=="emp")
			{
				// Check-leave applies to emp logins with role 'entrysup' and to sup logins with
				// role 'sup', and only when RptChkLv contains a '1'. When ticked, it adds the date
				// range and the department row. If a check-leave category is set, the category row
				// is shown instead of the department row. The setting's descriptions relabel these
				// rows.
				if (ELeaveSession.RptChkLvRole=="entrysup" && ELeaveSession.RptChkLv.Contains("1"))
				{
					trChkLeave.Visible = true;
					if ( chkChkLeave.Checked )
					{
						trDateRange.Visible = true;
						if (ELeaveSession.RptChkLvDept != "")
						{
							trDepartment.Visible = true;
							if (ELeaveSession.RptChkLvDeptDesc != "")
								lblDepartment.Text = ELeaveSession.RptChkLvDeptDesc;

						}
						if (ELeaveSession.RptChkLvCat != "")
						{
							trDepartment.Visible = false;
							trCategory.Visible = true;
							if (ELeaveSession.RptChkLvCatDesc != "")
								lblCat.Text = ELeaveSession.RptChkLvCatDesc;
						}
					}
				}
			}
			else if (LoginSession.ELeaveAccess=="sup")
			{
                // Same rules as the emp branch, keyed on role 'sup'.
                if (ELeaveSession.RptChkLvRole == "sup" && ELeaveSession.RptChkLv.Contains("1"))
				{
					trChkLeave.Visible = true;
					if ( chkChkLeave.Checked )
					{
						trDateRange.Visible = true;
						if (ELeaveSession.RptChkLvDept != "")
						{
							trDepartment.Visible = true;
							if (ELeaveSession.RptChkLvDeptDesc != "")
								lblDepartment.Text = ELeaveSession.RptChkLvDeptDesc;

						}
						if (ELeaveSession.RptChkLvCat != "")
						{
							trDepartment.Visible = false;
							trCategory.Visible = true;
							if (ELeaveSession.RptChkLvCatDesc != "")
								lblCat.Text = ELeaveSession.RptChkLvCatDesc;
						}
					}							
				}
			}
		}
		#endregion

		#region FillDDLReport()
		/// <summary>
		/// Rebuilds the report list from two bit strings chosen by access level. The standard
		/// string goes to AddStdReport; it has a built-in default unless a StdRpt setting overrides
		/// it. The session string goes to AddReport. A '1' at position i adds report i.
		/// </summary>
		private bool FillDDLReport()
		{
			ddlReport.Items.Clear();
			string strRptView="11";

            if (LoginSession.ELeaveAccess == "emp")
            {
				
                // An emp login named ADMIN or ADMINISTRATOR, or a profile admin, gets the HR
                // report set when AdmAppBehalf is '1'. The default '1100000' turns on positions 0
                // and 1, the taken and enttl reports.
                if ((LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1") && ELeaveSession.AdmAppBehalf == "1")
                {  
                    strRptView = "1100000";
					if (ELeaveSession.StdRptHr != "")
						strRptView = ELeaveSession.StdRptHr;

                    AddStdReport(strRptView);
                    AddReport(ELeaveSession.RptHrView);
                }
                else
                {
                    trSortBy.Visible = false;
                    strRptView = "11000000";
					if (ELeaveSession.StdRptEmp != "")
						strRptView = ELeaveSession.StdRptEmp;

                    // With check-leave ticked, the RptChkLv string replaces the standard pattern,
                    // and the employee extras are still added.
                    if ( chkChkLeave.Checked ) // show for supervisor control
						strRptView = ELeaveSession.RptChkLv;
                    AddStdReport(strRptView);
                    AddReport(ELeaveSession.RptEmpView);
                }
            }
            else if (LoginSession.ELeaveAccess == "admin")
            {
                strRptView = "1100000";
				if (ELeaveSession.StdRptHr != "")
					strRptView = ELeaveSession.StdRptHr;

                AddStdReport(strRptView);
                AddReport(ELeaveSession.RptHrView);
            }
			else if (LoginSession.ELeaveAccess == "sup")
			{
                // Sup logins in check-leave mode get only the RptChkLv standard reports, with no
                // extra list.
                if (chkChkLeave.Checked) // show for check leave
                {
                    strRptView = ELeaveSession.RptChkLv;
                    AddStdReport(strRptView);
                }
                else
                {
                    //To generate reports suitable to SUP login
                    strRptView = "111111000";
                    // The default '111111000' turns on positions 0 to 5: taken, enttl, attn, appr,
                    // appl and pend.
                    if (ELeaveSession.StdRptSup != "")
                        strRptView = ELeaveSession.StdRptSup;
                    AddStdReport(strRptView);
                    AddReport(ELeaveSession.RptView);
                }
			}
            else if (LoginSession.ELeaveAccess == "entry")
            {
                //To generate reports suitable to ENTRY login
                strRptView = "11011100";
				// The default '11011100' turns on taken, enttl, appr, appl and pend, leaving out
				// attn at position 2.
				if (ELeaveSession.StdRptEntry != "")
					strRptView = ELeaveSession.StdRptEntry;

                AddStdReport(strRptView);
                AddReport(ELeaveSession.RptEntryView);
            }
			else if (LoginSession.ELeaveAccess == "sa")
			{
                //To generate reports suitable to SA login
                strRptView = "11000000";
				// For sa logins the default '11000000' turns on only taken and enttl unless
				// StdRptSa overrides it.
				if (ELeaveSession.StdRptSa != "")
					strRptView = ELeaveSession.StdRptSa;

                AddStdReport(strRptView);
                AddReport(ELeaveSession.RptSaView);
			}
			// An access level that matches no branch leaves the list empty; the method never
			// reports failure.
			return true;
		}
		#endregion
		
		#region FillDDLEmployee()
		/// <summary>
		/// Refills both employee lists for the current access level. It first builds an extra WHERE
		/// fragment from the visible department or category row and from the section, company and
		/// scheme lists. Then it runs one EMPLOYEE query, chosen by access level, limited to staff
		/// not terminated before the first day of the login period. On a failed query it prompts,
		/// closes the connection and returns false.
		/// </summary>
		private bool FillDDLEmployee()
		{
            string sOrderBy = " order by EMP_NAME";
            bool bReturn = false;
            string sSQL = string.Empty;
            string sWhere = "";


            ddlEmployee1.Items.Clear();
            ddlEmployee2.Items.Clear();

            // A visible department row takes precedence over the category row. lblDeptField names
            // the code key that filled the list: 'CAT' filters CATEGORY_CODE, 'DEP' filters
            // DEPARTMENT_CODE, and a non-empty RptDeptField overrides either. An empty
            // DepartmentCode adds no filter.
            if (trDepartment.Visible)
            {
                if (DepartmentCode != "")
                {
                    if (lblDeptField.Text == "CAT")
                        sWhere = " AND CATEGORY_CODE IN (" + DepartmentCode + ")";
                    else if (lblDeptField.Text == "DEP")
                        sWhere = " AND DEPARTMENT_CODE IN (" + DepartmentCode + ")";

                    if (ELeaveSession.RptDeptField != "")
                        sWhere = " AND " + ELeaveSession.RptDeptField + " IN (" + DepartmentCode + ")";
                }
            }
            else if (trCategory.Visible)
            {
                // The category filter is a single code, and the empty-value 'All' entry adds no
                // filter. For keys other than CAT or DEP, the column comes from the check-leave or
                // report department field, whichever mode is active.
                if (CategoryCode != "")
                {
                    if (lblDeptField.Text == "CAT")
                        sWhere = " AND CATEGORY_CODE ='" + CategoryCode + "'";
                    else if (lblDeptField.Text == "DEP")
                        sWhere = " AND DEPARTMENT_CODE ='" + CategoryCode + "'";
                    else
                    {
                        if (chkChkLeave.Checked)
                        {
                            if (ELeaveSession.RptChkLvCatField != "")
                                sWhere = " AND " + ELeaveSession.RptChkLvCatField + " ='" + CategoryCode + "'";
                        }
                        else
                        {
                            if (ELeaveSession.RptDeptField != "")
                                sWhere = " AND " + ELeaveSession.RptDeptField + " ='" + CategoryCode + "'";
                        }
                    }
                }
            }

            // Section, company and scheme filters are added only when their list is visible and
            // has a non-empty choice; '-All-' in the scheme list means no filter.
            if ( ddlSection.Visible && ddlSection.SelectedValue != "" )
            {
                sWhere += " AND " + ELeaveSession.RptSecField + "='" + SectionCode + "' ";
            }
            if (ddlCompany.Visible && ddlCompany.SelectedValue != "" )
            {
                sWhere += " AND " + ELeaveSession.EntpGrp1Field + "='" + ddlCompany.SelectedValue + "' ";
            }
            if (ddlLvSchm.Visible && ddlLvSchm.SelectedValue != "" && ddlLvSchm.SelectedValue != "-All-")
            {
                sWhere += " AND " + ELeaveSession.EntpGrp2Field + "='" + ddlLvSchm.SelectedValue + "' ";
            }


            // Employee-level logins. The termination cut-off takes Period's first four characters
            // as the year and the next two as the month; for year Y and month 04 it is 'Y-04-01'.
            // A Period shorter than six characters throws.
            if (LoginSession.ELeaveAccess == "emp")
            {
                trSortBy.Visible = false;
                // Admin-like logins acting on behalf of others see every active employee matching
                // the filters, always with EMP_NO values.
                if ((LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1") && ELeaveSession.AdmAppBehalf=="1")
                {
                    //Open employee table for populating end-user datalist
                    sSQL = "select EMP_NO," +
                                    "EMP_NAME," +
                                    "SUPERVISOR_CODE," +
                                    "SUPERVISOR_CODE2," +
                                    "SUPERVISOR_CODE3," +
                                    "SUPERVISOR_CODE4," +
                                    "STIN," +
                                    "STIN2," +
                                    "STIN3," +
                                    "STIN4, "+
                                    "EMP_ALIAS " +
                                    "from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0,4) + "-" + LoginSession.Period.Substring(4,2) + "-01') " +
                                    sWhere + " order by EMP_NAME";

                    IDataReader dread = null;
                    bReturn = DbConn.FillReader(sSQL, false, ref dread);
                    if (!bReturn)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    
                    // Each row goes into both lists, so their indices stay aligned for the
                    // index-range properties.
                    while (dread.Read())
                    {
                        adpLeave.FillDDLEmployee(((IDataRecord)dread)[0].ToString().Trim(), ((IDataRecord)dread)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                        adpLeave.FillDDLEmployee(((IDataRecord)dread)[0].ToString().Trim(), ((IDataRecord)dread)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                    }
                    dread.Close();
                    // Preselects the last employee so the default range covers the whole list.
                    ddlEmployee2.SelectedIndex = ddlEmployee2.Items.Count-1;
                }
                else
                {
                    // Other emp logins: QUERYRP2 on their own employee row names a stored query
                    // that sets whom they may report on. It is turned into an SQL condition by the
                    // enterprise payroll adapter when Enterprise is '1', and by QueryAdapter
                    // otherwise.
                    string sQueryRep2 = string.Empty;
                    sSQL = "SELECT QUERYRP2 FROM EMPLOYEE WHERE EMP_NO='"+LoginSession.EmpNo+"'";
                    IDataReader dread = null;
                    bReturn = DbConn.FillReader(sSQL, false, ref dread);
                    if (!bReturn)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    if (dread.Read())
                        sQueryRep2 = dread["QUERYRP2"].ToString().Trim();
                    dread.Close();

                    if (!string.IsNullOrEmpty(sQueryRep2))
                    {
                        string sQuery2 = "";
                        if (LoginSession.Enterprise == "1")
                        {
                            try
                            {
                                // Writes the Enterprise flag to the event log; any exception while
                                // creating the source or writing the entry is ignored, so logging
                                // never stops the page.
                                if (!System.Diagnostics.EventLog.SourceExists("eLeave"))
                                    System.Diagnostics.EventLog.CreateEventSource("eLeave", "eSolution");
                                System.Diagnostics.EventLog evtLog = new System.Diagnostics.EventLog("eSolution");
                                evtLog.Source = "eLeave";
                                evtLog.WriteEntry("LoginSession.Enterprise=" + LoginSession.Enterprise);
                            }
                            catch
                            {
                            }
                            EpayrollAdapter epyAdpt = new EpayrollAdapter();
                            epyAdpt.GetSubQueryForELeave(ref DbConn, sQueryRep2, false, ref sQuery2);
                        }
                        else
                        {                          
                            if (!adpQuery.GetSqlQuery(ref DbConn, sQueryRep2, out sQuery2))
                            {
                                MsgBox.MsgPrompt(this, adpQuery.ErrMsg);
                                CloseDB();
                                return false;
                            }
                        }
                        // An empty condition falls back to the login's own EMP_NO.
                        if (sQuery2 == "") sQuery2 = "EMP_NO = '" + LoginSession.EmpNo + "'";

                        // The condition is inserted after AND as it stands, ahead of the filter
                        // fragment and the name ordering.
                        sSQL = "SELECT EMP_NO , EMP_NAME, EMP_ALIAS FROM EMPLOYEE WHERE (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') AND " + sQuery2 + " " + sWhere + sOrderBy;

                        
                        dread = null;
                        bReturn = DbConn.FillReader(sSQL, false, ref dread);
                        // If this query fails, no message is shown: the lists fall back to the
                        // login alone and the enterprise rows are hidden.
                        if (!bReturn)
                        {
                            trEntpSetup.Visible = false;
                            trEntpSetup2.Visible = false;
                            if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1" || ELeaveSession.CgiEmpNo == "1")
                            {
                                adpLeave.FillDDLEmployee(LoginSession.EmpNo, LoginSession.EmpAlias, LoginSession.EmpName, ref ddlEmployee1);
                                adpLeave.FillDDLEmployee(LoginSession.EmpNo, LoginSession.EmpAlias, LoginSession.EmpName, ref ddlEmployee2);
                            }
                            else
                            {
                                adpLeave.FillDDLEmployee(LoginSession.EmpName, LoginSession.EmpAlias, LoginSession.EmpName, ref ddlEmployee1);
                                adpLeave.FillDDLEmployee(LoginSession.EmpName, LoginSession.EmpAlias, LoginSession.EmpName, ref ddlEmployee2);
                            }
                        }
                        else
                        {
                            while (dread.Read())
                            {
                                if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1" || ELeaveSession.CgiEmpNo == "1")
                                {
                                    adpLeave.FillDDLEmployee(((IDataRecord)dread)[0].ToString().Trim(), ((IDataRecord)dread)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                                    adpLeave.FillDDLEmployee(((IDataRecord)dread)[0].ToString().Trim(), ((IDataRecord)dread)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                                }
                                else
                                {
                                    adpLeave.FillDDLEmployee(((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ((IDataRecord)dread)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                                    adpLeave.FillDDLEmployee(((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ((IDataRecord)dread)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                                }
                            }
                            // The last item is preselected only when there is more than one; a
                            // single entry stays at index 0.
                            if (ddlEmployee2.Items.Count > 1) ddlEmployee2.SelectedIndex =ddlEmployee2.Items.Count - 1;
                            dread.Close();
                        }
                    }
                    else
                    {
                        // Without a stored query the user can report only on themselves, in the
                        // value form that the list mode requires.
                        trEntpSetup.Visible = false;
                        trEntpSetup2.Visible = false;

                        // Default as employee
                        if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1" || ELeaveSession.CgiEmpNo == "1")
                        {
                            adpLeave.FillDDLEmployee(LoginSession.EmpNo, LoginSession.EmpAlias, LoginSession.EmpName, ref ddlEmployee1);
                            adpLeave.FillDDLEmployee(LoginSession.EmpNo, LoginSession.EmpAlias, LoginSession.EmpName, ref ddlEmployee2);
                        }
                        else
                        {
                            adpLeave.FillDDLEmployee(LoginSession.EmpName, LoginSession.EmpAlias, LoginSession.EmpName, ref ddlEmployee1);
                            adpLeave.FillDDLEmployee(LoginSession.EmpName, LoginSession.EmpAlias, LoginSession.EmpName, ref ddlEmployee2);
                        }
                    }
					// Open employee table for populating supervisor datalist
                    if ( ELeaveSession.EmpCatAttdRpt != "" && ddlReport.SelectedValue == "attn2"  && (LoginSession.EmpNo.ToUpper() != "ADMIN" && LoginSession.EmpNo.ToUpper() != "ADMINISTRATOR" && LoginSession.IsProfileAdmin != "1"))
					{
						// For attn2, non-admin emp logins with EmpCatAttdRpt set get lists of
						// every active employee in those categories. The comma list 'A,B' becomes
						// the IN list 'A','B'.
						sSQL = "select EMP_NO," +
							"EMP_NAME," +
							"SUPERVISOR_CODE," +
							"SUPERVISOR_CODE2," +
							"SUPERVISOR_CODE3," +
							"SUPERVISOR_CODE4," +
							"STIN," +
                            "STIN2," +
                            "STIN3," +
                            "STIN4,"+
                            "EMP_ALIAS " +
							"from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0,4) + "-" + LoginSession.Period.Substring(4,2) + "-01') and CATEGORY_CODE IN ('" + ELeaveSession.EmpCatAttdRpt.Replace(",","','") + "') " +
							sWhere + sOrderBy ;
                        dread = null;
                        bReturn = DbConn.FillReader(sSQL, false, ref dread);
                        if (!bReturn)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }
                        // The earlier result is discarded: both lists are cleared before this
                        // query's rows are added.
                        ddlEmployee1.Items.Clear();
                        ddlEmployee2.Items.Clear();
                        while (dread.Read())
                        {
                            if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1" || ELeaveSession.CgiEmpNo == "1")
                            {
                                adpLeave.FillDDLEmployee(((IDataRecord)dread)[0].ToString().Trim(), ((IDataRecord)dread)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                                adpLeave.FillDDLEmployee(((IDataRecord)dread)[0].ToString().Trim(), ((IDataRecord)dread)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                            }
                            else
                            {
                                adpLeave.FillDDLEmployee(((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ((IDataRecord)dread)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                                adpLeave.FillDDLEmployee(((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ((IDataRecord)dread)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dread)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                            }
                        }
                        dread.Close();
                        ddlEmployee2.SelectedIndex = ddlEmployee2.Items.Count-1;
                    }
				}
			}
			else if (LoginSession.ELeaveAccess == "admin")
			{
                // Admin access: all active employees, narrowed further by the defined query, by
                // the user access query resolved under the 'PQUERY' key, and by AccessCompany.
                // Values are always EMP_NO.
                trSortBy.Visible = false;
				// Open employee table for populating HR datalist
				sSQL = "select EMP_NO," +
					"EMP_NAME," +
					"SUPERVISOR_CODE," +
					"SUPERVISOR_CODE2," +
					"SUPERVISOR_CODE3," +
					"SUPERVISOR_CODE4," +
					"STIN," +
					"STIN2," +
					"STIN3," +
                    "STIN4, "+
                    "EMP_ALIAS " +
                    "from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0,4) + "-" + LoginSession.Period.Substring(4,2) + "-01') " +
                    sWhere;
				// Each resolved sub-query is joined with AND, so every condition must hold.
				if (!string.IsNullOrEmpty(ELeaveSession.DefineQuery))
                    sSQL = sSQL + " AND " + (new QueryAdapter()).GetSubQuery(ref DbConn, ELeaveSession.DefineQuery);
                if (!string.IsNullOrEmpty(ELeaveSession.UserACQuery))
                    sSQL = sSQL + " AND " + (new QueryAdapter()).GetSubQuery(ref DbConn, "PQUERY", ELeaveSession.UserACQuery);
                // AccessCompany is a comma list of company codes that becomes a quoted IN list.
                if (!string.IsNullOrEmpty(ELeaveSession.AccessCompany))
                    sSQL = sSQL + " AND COMPANY_CODE in ('" + ELeaveSession.AccessCompany.Replace(",", "','") + "')";

                sSQL = sSQL + " order by EMP_NAME";

                DataTable dtEmp = new DataTable();
                // Loaded into a DataTable rather than read row by row like the other branches.
                bReturn = DbConn.FillTable(sSQL, false, ref dtEmp);
                if (!bReturn)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                foreach (DataRow row in dtEmp.Rows)
                {
                    adpLeave.FillDDLEmployee(row[0].ToString().Trim(), row["EMP_ALIAS"].ToString().Trim(), row["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                    adpLeave.FillDDLEmployee(row[0].ToString().Trim(), row["EMP_ALIAS"].ToString().Trim(), row["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                }
                ddlEmployee2.SelectedIndex = ddlEmployee2.Items.Count-1;
			}
			else if (LoginSession.ELeaveAccess == "sup")
			{
				// Open employee table for populating supervisor datalist
				sSQL = "select EMP_NO," +
					"EMP_NAME," +
					"SUPERVISOR_CODE," +
					"SUPERVISOR_CODE2," +
					"SUPERVISOR_CODE3," +
					"SUPERVISOR_CODE4," +
					"STIN," +
					"STIN2," +
					"STIN3," +
                    "STIN4, "+
                    "EMP_ALIAS " +
					"from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0,4) + "-" + LoginSession.Period.Substring(4,2) + "-01') ";
				
				sSQL += sWhere;

				// Include subordinates of this supervisor
				sSQL = sSQL + " AND (SUPERVISOR_CODE = '" + LoginSession.EmpNo + "'";
                // With LvGrpSup '1', supervisor codes in the login's EmpSupGrp comma list count as
                // the login.
                if (ELeaveSession.LvGrpSup=="1")
                    if (LoginSession.EmpSupGrp != "") sSQL = sSQL + " OR SUPERVISOR_CODE IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";

                if (ELeaveSession.OneLvlCal == "1")
                {
                }
                else
                {
                    sSQL = sSQL + " or SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "'" +
                        " or SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "'" +
                        " or SUPERVISOR_CODE4 = '" + LoginSession.EmpNo + "'" +
                        " or SUPERVISOR_CODE5 = '" + LoginSession.EmpNo + "' ";
                    if (ELeaveSession.LvGrpSup == "1")
                    {
                        if (LoginSession.EmpSupGrp != "")
                        {
                            sSQL = sSQL + " OR SUPERVISOR_CODE2 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                            sSQL = sSQL + " OR SUPERVISOR_CODE3 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                            sSQL = sSQL + " OR SUPERVISOR_CODE4 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                            sSQL = sSQL + " OR SUPERVISOR_CODE5 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                        }
                    }

                    // With RptStinSubOrd '1', employees whose STIN, STIN2 or STIN3 is the login
                    // are included too.
                    if (ELeaveSession.RptStinSubOrd == "1")
                    {
                        sSQL = sSQL + " or STIN = '" + LoginSession.EmpNo + "' or STIN2 = '" + LoginSession.EmpNo + "' ";
                        sSQL = sSQL + " or STIN3 = '" + LoginSession.EmpNo + "'";
                    }

                    // LvGrpAppQuery is appended word for word inside the OR group, so it has to
                    // supply its own leading connector.
                    if (ELeaveSession.LvGrpAppQuery != "")
                    {
                        sSQL += ELeaveSession.LvGrpAppQuery;
                    }
                }

				// ViewApprLv '1' adds the explicit employee numbers in ViewApprLvQuery, even in
				// one-level mode.
				if (ELeaveSession.ViewApprLv == "1") 
                    sSQL = sSQL + " or EMP_NO in ('" + ELeaveSession.ViewApprLvQuery.Replace(",","','") + "')";



                // Closes the OR group opened after sWhere.
                sSQL = sSQL + ") " + sOrderBy;

                IDataReader dr2 = null;
                bReturn = DbConn.FillReader(sSQL, false, ref dr2);
                if (!bReturn)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                
                // Values follow the list mode: EMP_NO in Crystal, Excel or CGI mode, EMP_NAME
                // otherwise.
                while (dr2.Read())
                {
                    if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1" || ELeaveSession.CgiEmpNo == "1")
                    {
                        adpLeave.FillDDLEmployee(((IDataRecord)dr2)["EMP_NO"].ToString().Trim(), ((IDataRecord)dr2)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr2)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                        adpLeave.FillDDLEmployee(((IDataRecord)dr2)["EMP_NO"].ToString().Trim(), ((IDataRecord)dr2)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr2)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                    }
                    else
                    {
                        adpLeave.FillDDLEmployee(((IDataRecord)dr2)["EMP_NAME"].ToString().Trim(), ((IDataRecord)dr2)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr2)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                        adpLeave.FillDDLEmployee(((IDataRecord)dr2)["EMP_NAME"].ToString().Trim(), ((IDataRecord)dr2)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr2)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                    }
                }
                dr2.Close();
                ddlEmployee2.SelectedIndex = ddlEmployee2.Items.Count-1;
			}
			else if (LoginSession.ELeaveAccess == "entry")
			{
                // Entry access uses the first rule that is set. AllIsEntry '1' takes the login's
                // own department; LvGrpAppQuery2 is a raw fragment placed straight after the
                // termination condition. Next comes a stored entry query resolved like QUERYRP2,
                // and otherwise the APPLYSTP values listed in IsEntry.
                IDataReader dr = null;
                

				// Open employee table for populating entry datalist
                if (ELeaveSession.AllIsEntry == "1")    //Entry supposed to see sub-dept staffs leave
                    sSQL = "select EMP_NO," +
                        "EMP_NAME, " +
                        "EMP_ALIAS " +
                        "from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0,4) + "-" + LoginSession.Period.Substring(4,2) + "-01') and DEPARTMENT_CODE = '" + LoginSession.EmpDepartment + "' " +
                        sWhere + sOrderBy;
                else if (ELeaveSession.LvGrpAppQuery2 != "")
                    sSQL = "select EMP_NO," +
                        "EMP_NAME, " +
                        "EMP_ALIAS " +
                        "from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') " +
                        ELeaveSession.LvGrpAppQuery2 + " " +
                        sWhere + sOrderBy;
                else if (LoginSession.IsEntryQuery != "")
                {
                    string sQuery2 = "";
                    if (LoginSession.Enterprise == "1")
                    {
                        try
                        {
                            if (!System.Diagnostics.EventLog.SourceExists("eLeave"))
                                System.Diagnostics.EventLog.CreateEventSource("eLeave", "eSolution");
                            System.Diagnostics.EventLog evtLog = new System.Diagnostics.EventLog("eSolution");
                            evtLog.Source = "eLeave";
                            evtLog.WriteEntry("LoginSession.Enterprise=" + LoginSession.Enterprise);
                        }
                        catch
                        {
                        }
                        EpayrollAdapter epyAdpt = new EpayrollAdapter();
                        epyAdpt.GetSubQueryForELeave(ref DbConn, LoginSession.IsEntryQuery, false, ref sQuery2);
                    }
                    else
                    {
                        if (!adpQuery.GetSqlQuery(ref DbConn, LoginSession.IsEntryQuery, out sQuery2))
                        {
                            MsgBox.MsgPrompt(this, adpQuery.ErrMsg);
                            CloseDB();
                            return false;
                        }
                    }

                    // Unlike the other branches, this query sorts by the column named in
                    // LvSortEmpNo, not by EMP_NAME.
                    sSQL = "select EMP_NO," +
                        "EMP_NAME, " +
                        "EMP_ALIAS " +
                        "from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') and " + 
                        sQuery2 + " " +
                        sWhere + " order by " + ELeaveSession.LvSortEmpNo;
                }
                else
                    sSQL = "select EMP_NO," +
                        "EMP_NAME, " +
                        "EMP_ALIAS " +
                        "from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0,4) + "-" + LoginSession.Period.Substring(4,2) + "-01') and APPLYSTP in ('" + LoginSession.IsEntry.Replace(",","','") + "') " +
                        sWhere + sOrderBy;

                // A failed query prompts, closes the connection and returns false, the same as the
                // other branches.
                bReturn = DbConn.FillReader(sSQL, false, ref dr);
                if (!bReturn)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                while (dr.Read())
                {
                    if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1" || ELeaveSession.CgiEmpNo == "1")
                    {
                        adpLeave.FillDDLEmployee(((IDataRecord)dr)["EMP_NO"].ToString().Trim(), ((IDataRecord)dr)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                        adpLeave.FillDDLEmployee(((IDataRecord)dr)["EMP_NO"].ToString().Trim(), ((IDataRecord)dr)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                    }
                    else
                    {
                        adpLeave.FillDDLEmployee(((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ((IDataRecord)dr)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                        adpLeave.FillDDLEmployee(((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ((IDataRecord)dr)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                    }
                }
                dr.Close();
                ddlEmployee2.SelectedIndex = ddlEmployee2.Items.Count-1;
			}
			else if (LoginSession.ELeaveAccess == "sa")
			{
				//Open employee table for populating super-admin datalist
				sSQL = "select EMP_NO," +
					"EMP_NAME," +
					"SUPERVISOR_CODE," +
					"SUPERVISOR_CODE2," +
					"SUPERVISOR_CODE3," +
					"SUPERVISOR_CODE4," +
					"STIN," +
                    "STIN2," +
                    "STIN3," +
                    "STIN4,"+
                    "EMP_ALIAS " +
					"from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0,4) + "-" + LoginSession.Period.Substring(4,2) + "-01') " +
					sWhere + sOrderBy ;

                // Super-admin access lists every active employee matching the filters.
                IDataReader dr = null;
                bReturn = DbConn.FillReader(sSQL, false, ref dr);
                if (!bReturn)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                while (dr.Read())
                {
                    if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1" || ELeaveSession.CgiEmpNo == "1")
                    {
                        adpLeave.FillDDLEmployee(((IDataRecord)dr)["EMP_NO"].ToString().Trim(), ((IDataRecord)dr)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                        adpLeave.FillDDLEmployee(((IDataRecord)dr)["EMP_NO"].ToString().Trim(), ((IDataRecord)dr)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                    }
                    else
                    {
                        adpLeave.FillDDLEmployee(((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ((IDataRecord)dr)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ref ddlEmployee1);
                        adpLeave.FillDDLEmployee(((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ((IDataRecord)dr)["EMP_ALIAS"].ToString().Trim(), ((IDataRecord)dr)["EMP_NAME"].ToString().Trim(), ref ddlEmployee2);
                    }
                }
                dr.Close();
                ddlEmployee2.SelectedIndex = ddlEmployee2.Items.Count-1;
			}
            // An access level that matches no branch leaves both lists empty and still returns
            // true.
            return true;
		}
		#endregion

        #region FillDDLCustom()
        /// <summary>
        /// Only the report-change handler calls this.
        /// </summary>
        private void FillDDLCustom()
        {
            ddlCustom.Items.Clear();
            // For block2, block3 and bal3 it offers two as-at choices, each valued with the
            // two-digit month of the date in its text. For any other report the list stays empty
            // and Custom reads as empty.
            if (ddlReport.SelectedValue == "block2" || ddlReport.SelectedValue == "block3" || ddlReport.SelectedValue == "bal3")
            {
                ListItem itemA = new ListItem();
                itemA.Value = "03";
                itemA.Text = "as at 31-Mar";
                ddlCustom.Items.Add(itemA);
                ListItem itemB = new ListItem();
                itemB.Value = "09";
                itemB.Text = "as at 30-Sep";
                ddlCustom.Items.Add(itemB);
            }            
        }
        #endregion

		#region SetHiddenValue()
		/// <summary>
		/// Copies the login session and the current selections into the hidden inputs the print
		/// script posts. Every handler ends with it, after its list changes. The Emp_Filter and
		/// DepartmentCode properties it reads may swap reversed selections on their lists.
		/// </summary>
		private void SetHiddenValue()
		{
            // In text-box mode the typed dates go into the choosers first, so the date slicing
            // below uses what the user typed.
            if (ELeaveSession.AjaxRefresh == "2")
            {
                wdcStartDate.Value = txtStartDate.Value;
                wdcEndDate.Value = txtEndDate.Value; 
            }
			access.Value = LoginSession.ELeaveAccess;
			emp.Value = LoginSession.EmpNo;
			sname.Value = LoginSession.EmpNo;
			company.Value = LoginSession.Company;
			p.Value = LoginSession.P;
			password.Value = LoginSession.P;
			logperiod.Value = LoginSession.Period;
			cat.Value="";
			// cat carries IsSA only for sa logins and is empty otherwise.
			if (access.Value == "sa") cat.Value = LoginSession.IsSA;

			type.Value=ddlReport.SelectedValue.Trim();
			sortby.Value=ddlSortBy.SelectedValue.Trim();
			firstemp.Value = ddlEmployee1.SelectedValue.Trim();
			lastemp.Value = ddlEmployee2.SelectedValue.Trim();
			empno.Value = Emp_Filter.ToString().Trim() ;
			// When both rows are visible the category line runs second and wins; when neither is
			// visible deptcode keeps its previous value.
			if (trDepartment.Visible) deptcode.Value = DepartmentCode;
			if (trCategory.Visible) deptcode.Value = "'" + CategoryCode + "'";
			ltype.Value = ddlLeaveCode1.SelectedValue.Trim();
			ltype1.Value = ddlLeaveCode1.SelectedValue.Trim();
			ltype2.Value = ddlLeaveCode2.SelectedValue.Trim();
			deptkey.Value="";
			deptfield.Value="";
            cgiempno.Value = ELeaveSession.CgiEmpNo;

			// deptkey and deptfield are cleared, then set from the check-leave settings, where the
			// category key wins when both keys exist, or else from the report department settings.
			if (chkChkLeave.Checked)
			{
				if (ELeaveSession.RptChkLvDeptKey != "")
				{
					deptkey.Value = ELeaveSession.RptChkLvDeptKey;
					deptfield.Value = ELeaveSession.RptChkLvDeptField;										
				}
				if (ELeaveSession.RptChkLvCatKey != "")
				{
					deptkey.Value = ELeaveSession.RptChkLvCatKey;
					deptfield.Value = ELeaveSession.RptChkLvCatField;										
				}
			}
			else
			{
				if (ELeaveSession.RptDeptKey != "")
				{
					deptkey.Value = ELeaveSession.RptDeptKey;
					deptfield.Value = ELeaveSession.RptDeptField;					
				}
            }

            // The format is passed only for non-Crystal output with a selectable format row.
            if (ELeaveSession.CrystalRpt != "1")
            {
                if (ELeaveSession.RptFormat == "1")
                {
                    f1.Value = ddlFormat.SelectedValue.Trim();
                }
            }

			// The check-leave query is sent only when RptChkLv contains a '1' and the box is
			// ticked. Its <#COST_CENTRE_CODE> and <#DEPARTMENT_CODE> placeholders become the
			// login's cost centre and department. When unticked, query and by are cleared.
			if (ELeaveSession.RptChkLv != "")
			{
                if (ELeaveSession.RptChkLv.Contains("1"))
				{
					if (chkChkLeave.Checked)
					{
                        query.Value = ELeaveSession.RptChkLvQry;
                        query.Value = query.Value.Replace("<#COST_CENTRE_CODE>", LoginSession.EmpCostCentre);
                        query.Value = query.Value.Replace("<#DEPARTMENT_CODE>", LoginSession.EmpDepartment);
						by.Value = ddlBy.SelectedValue.Trim();
					}
					else
					{
						query.Value = "";
						by.Value = "";
					}
				}
			}
			// Dates are sliced by position from dd/mm/yyyy text: characters 0-1 are the day, 3-4
			// the month and 6-9 the year. Chooser text 'Null' is skipped and leaves the previous
			// parts untouched. Any other text shorter than ten characters throws.
			if (wdcStartDate.Text != "Null")
			{
				y1.Value = wdcStartDate.Text.Substring(6,4);
				m1.Value = wdcStartDate.Text.Substring(3,2);
				d1.Value = wdcStartDate.Text.Substring(0,2);
				date1y.Value = wdcStartDate.Text.Substring(6,4);
				date1m.Value = wdcStartDate.Text.Substring(3,2);
				date1d.Value = wdcStartDate.Text.Substring(0,2);
			}
            if (wdcEndDate.Text != "Null")
			{
				y2.Value = wdcEndDate.Text.Substring(6,4);
				m2.Value = wdcEndDate.Text.Substring(3,2);
				d2.Value = wdcEndDate.Text.Substring(0,2);
				date2y.Value = wdcEndDate.Text.Substring(6,4);
				date2m.Value = wdcEndDate.Text.Substring(3,2);
				date2d.Value = wdcEndDate.Text.Substring(0,2);
			}
		}
		#endregion

		#region Drowndown Event
		/// <summary>
		/// Selection changes that need no data refresh only recompute rows and hidden values.
		/// </summary>
		protected void ddlEmployee1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowTR();
			SetHiddenValue();
		}

		protected void ddlEmployee2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowTR();
			SetHiddenValue();
		}

		/// <summary>
		/// Department, category and section changes refill the employee lists, because
		/// FillDDLEmployee filters by those selections. If it fails, it has already prompted and
		/// closed the connection.
		/// </summary>
		protected void ddlDepartment1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OpenDB();
			if(!FillDDLEmployee())
			{
				CloseDB();
				return;
			}

			CloseDB();
			ShowTR();
			SetHiddenValue();
		}

		protected void ddlDepartment2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OpenDB();
			if(!FillDDLEmployee())
			{
				CloseDB();
				return;
			}

			CloseDB();
			ShowTR();
			SetHiddenValue();
		}

		protected void ddlCategory_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OpenDB();
			if(!FillDDLEmployee())
			{
				CloseDB();
				return;
			}

			CloseDB();
			ShowTR();
			SetHiddenValue();
		}

        protected void ddlSection_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpenDB();
            if (!FillDDLEmployee())
            {
                CloseDB();
                return;
            }

            CloseDB();
            ShowTR();
            SetHiddenValue();
        }

        /// <summary>
        /// A company change rebinds the scheme list for the new company, then the employees, then
        /// the first employee's leave codes, in that order because each depends on the one before.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpenDB();

            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.Field = "ShowAllDefault";
            if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlLvSchm))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            // On failure FillDDLEmployee has already prompted and closed the connection.
            if (!FillDDLEmployee())
            {
                return;
            }

            if (!FillDDLLeaveCode(ddlEmployee1.SelectedValue.Trim(), LoginSession.ELeaveAccess)) return;
            ddlLeaveCode2.SelectedIndex = ddlLeaveCode2.Items.Count - 1;

            CloseDB();
            ShowTR();
            SetHiddenValue();
        }

        /// <summary>
        /// A scheme change refills the employees and the leave codes; FillDDLLeaveCode also reads
        /// the scheme to choose its query.
        /// </summary>
        protected void ddlLvSchm_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpenDB();
            if (!FillDDLEmployee()) return;
            if (!FillDDLLeaveCode(ddlEmployee1.SelectedValue.Trim(), LoginSession.ELeaveAccess)) return;
            ddlLeaveCode2.SelectedIndex = ddlLeaveCode2.Items.Count - 1;

            CloseDB();
            ShowTR();
            SetHiddenValue();
        
        }

		/// <summary>
		/// Date changes only refresh rows and hidden values.
		/// </summary>
		private void wdcStartDate_ValueChanged(object sender, Infragistics.WebUI.WebSchedule.WebDateChooser.WebDateChooserEventArgs e)
		{

			ShowTR();
			SetHiddenValue();
		}

		private void wdcEndDate_ValueChanged(object sender, Infragistics.WebUI.WebSchedule.WebDateChooser.WebDateChooserEventArgs e)
		{

			ShowTR();
			SetHiddenValue();
		}

		protected void ddlLeaveCode1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowTR();
			SetHiddenValue();
		}
		
		protected void ddlLeaveCode2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowTR();
			SetHiddenValue();
		}

		protected void ddlFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowTR();
			SetHiddenValue();		
		}
		/// <summary>
		/// A report change rebuilds the as-at list first, then the employee lists. FillDDLEmployee
		/// reads row visibility, which ShowTR updates only at the end of this handler.
		/// </summary>
		protected void ddlReport_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            FillDDLCustom();

			OpenDB();
			if(!FillDDLEmployee())
			{
				CloseDB();
				return;
			}
			// Fill category
			if(ddlReport.SelectedValue.Trim() == "taken2")
			{
				// taken2 switches the category list to every CAT code, with an 'ALL' entry of
				// empty value.
				if (!FillDDLCategory("ALL"))
				{
					CloseDB();
					return;
				}				
			}
				
			CloseDB();
			ShowTR();
			SetHiddenValue();		}

		protected void ddlSortBy_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowTR();
			SetHiddenValue();		
		}
		
		protected void ddlBy_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ShowTR();
			SetHiddenValue();		
		}

		/// <summary>
		/// Toggling check-leave swaps the department and category keys, so both lists are refilled.
		/// The report list is rebuilt after CloseDB, since FillDDLReport needs no connection. The
		/// employee lists are not refilled here.
		/// </summary>
		protected void chkChkLeave_Click(object sender, System.EventArgs e)
		{
            //re-generate dropdown list based on dept/Cat feild
			OpenDB();
			if (!FillDDLDepartment())
				return;

			if (!FillDDLCategory(""))
				return;

			CloseDB();
			if (!FillDDLReport())
				return;
				
			ShowTR();
			SetHiddenValue();
		}
		#endregion

		#region FillDDLLeaveCode()
		/// <summary>
		/// Fills both leave-code lists with the codes the given employee may see. sEmpNo is matched
		/// against EMP_NO in Crystal, Excel or CGI mode and against EMP_NAME otherwise, the same
		/// form as the employee list values. On a failed query it prompts, closes the connection
		/// and returns false.
		/// </summary>
		private bool FillDDLLeaveCode(string sEmpNo, string sLeaveAccess)
		{
            // CatMapField chooses which employee column counts as the category for the per-code
            // category rule.
            string sCatCode = "CATEGORY_CODE";
            if (ELeaveSession.CatMapField != "") sCatCode = ELeaveSession.CatMapField;

			string sSQL="select SEX," + sCatCode + ",LEAVE_SCHEME from EMPLOYEE where ";
            if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1" || ELeaveSession.CgiEmpNo == "1")
                sSQL += " EMP_NO = '" + sEmpNo.Replace("'","''") + "'";
            else
                sSQL += " EMP_NAME = '" + sEmpNo.Replace("'", "''") + "'";

            IDataReader dr = null;
            bool bReturn = DbConn.FillReader(sSQL, false, ref dr);
            if (!bReturn)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // The employee's sex, category and scheme go into labels; if no row matches, the
            // labels keep whatever they held before.
            if (dr.Read())
            {
                lblSex.Text = ((IDataRecord)dr)[0].ToString().Trim();
                lblCategory.Text = ((IDataRecord)dr)[1].ToString().Trim();                
                lblLeaveScheme.Text = ((IDataRecord)dr)[2].ToString().Trim();   
            }
            dr.Close();

            string sWhere = "";
            // With SetEntpLvl set, the adapter builds the company and scheme condition; otherwise
            // only codes with neither a company nor a scheme are taken.
            if (ELeaveSession.SetEntpLvl != "")
            {
                if (!adpLeave.GetEntpQuery(ref DbConn, ddlCompany.SelectedValue, ddlLvSchm.SelectedValue, ref sWhere, ""))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    CloseDB();
                    return false;
                }
            }
            else
                sWhere = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";

            // Columns are read by position below: 0 CODE, 1 DESC, 2 ELVFLAG, 3 FIL, 4
            // CATEGORY_CODE and 6 N2CLAIM, so both queries must keep this order.
            sSQL = "select CODE,[DESC],ELVFLAG,FIL,CATEGORY_CODE,PAGE,N2CLAIM from CODE where CATEGORY = 'LEA' " + sWhere +" order by [DESC]";
            // '-All-' schemes use a DISTINCT query with constant flag columns, so the flag, sex,
            // scheme and category rules below never hide a code; only the OILLvCode rule still
            // applies.
            if (ddlLvSchm.SelectedValue == "-All-") sSQL = "select distinct CODE,[DESC],'0' as ELVFLAG,'' as FIL,'' as CATEGORY_CODE,'' as PAGE,'' as N2CLAIM from CODE where CATEGORY = 'LEA' " + sWhere + " order by [DESC]";


            IDataReader drCode = null;
            bReturn = DbConn.FillReader(sSQL, false, ref drCode);
            if (!bReturn)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // The lists are cleared only after the query succeeds, so a failure leaves the
            // previous codes in place.
            ddlLeaveCode1.Items.Clear();
            ddlLeaveCode2.Items.Clear();
            
            while (drCode.Read())
            {
                bool bShow = true;
                // ELVFLAG '1' hides a code from everyone.
                if (((IDataRecord)drCode)[2].ToString().Trim() == "1")
                    bShow = false;

                // The per-employee rules are skipped when the login is ADMIN or has admin access.
                // ChckLvCdAppc '1' applies them to every other access level, and '2' turns them
                // off even for emp. Any other value applies them to emp only.
                if (LoginSession.EmpNo.ToUpper() != "ADMIN" && sLeaveAccess != "admin" && ((sLeaveAccess == "emp" && ELeaveSession.ChckLvCdAppc != "2") || ELeaveSession.ChckLvCdAppc == "1"))
                {
                    // FIL 'M' hides a code from employees whose sex is F, and FIL 'F' hides it
                    // from those whose sex is M. Any other combination is not affected.
                    if (((IDataRecord)drCode)[3].ToString().Trim() == "M" && lblSex.Text.Trim() == "F")
                        bShow = false;
                    if (((IDataRecord)drCode)[3].ToString().Trim() == "F" && lblSex.Text.Trim() == "M")
                        bShow = false;
                    
                    // A non-empty N2CLAIM must equal the employee's scheme unless the seventh
                    // character of RptSkipVal is '1'. When RptSkipVal is set, it must have at
                    // least seven characters.
                    if (((IDataRecord)drCode)[6].ToString().Trim() != "" && (ELeaveSession.RptSkipVal == "" || (ELeaveSession.RptSkipVal != "" && ELeaveSession.RptSkipVal.Substring(6, 1) != "1")))
                    {
                        if (((IDataRecord)drCode)[6].ToString().Trim() != lblLeaveScheme.Text)
                            bShow = false;
                    }

                    // A CATEGORY_CODE list limits the code to those categories: with 'A,B', an
                    // employee in category B sees it and one in category C does not.
                    if (bShow && ((IDataRecord)drCode)[4].ToString().Trim() != "")
                    {
                        bShow = false;                        
                        string[] sCat = ((IDataRecord)drCode)[4].ToString().Trim().Split(new char[] {','});
                        for (int i=0; i<sCat.Length ; i++)
                        {
                            if (sCat[i].Trim() != "")
                            {
                                if (sCat[i] == lblCategory.Text)
                                {
                                    bShow = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                // HidOilInRpt '1' hides every code listed in OILLvCode from all users.
                if (ELeaveSession.HidOilInRpt == "1")
                {
                    if (Str.Contains(ELeaveSession.OILLvCode, ((IDataRecord)drCode)[0].ToString().Trim(), ',')) bShow = false;
                }

                if (bShow)
                {
                    // Separate ListItem objects are created for the two lists, with the code as
                    // value and the description as text.
                    ListItem itemStart = new ListItem();
                    itemStart.Value = ((IDataRecord)drCode)[0].ToString().Trim();
                    itemStart.Text = ((IDataRecord)drCode)[1].ToString().Trim();
                    ddlLeaveCode1.Items.Add(itemStart);

                    ListItem itemEnd = new ListItem();
                    itemEnd.Value = ((IDataRecord)drCode)[0].ToString().Trim();
                    itemEnd.Text = ((IDataRecord)drCode)[1].ToString().Trim();
                    ddlLeaveCode2.Items.Add(itemEnd);
                }
            }
            drCode.Close();

            return true;
		}
		#endregion

		#region FillDDLCategory()
		/// <summary>
		/// Refills ddlCategory in one of two modes. 'ALL', used for taken2, lists every CAT code
		/// under an 'ALL' entry of empty value. Any other argument lists only the codes found on
		/// the current employees, under a key from the check-leave or report department settings.
		/// Both modes record the key in lblDeptField, which FillDDLEmployee uses to choose the
		/// filter column.
		/// </summary>
		private bool FillDDLCategory(string sType)
		{		
			ddlCategory.Items.Clear();
			if (sType == "ALL")
			{
				ddlCategory.Items.Add(new ListItem("ALL","") );
				
				string sSQL;
				sSQL = "select code,[desc] from code where category = 'CAT' and code is not null";
                IDataReader dr = null;
                bool bReturn = DbConn.FillReader(sSQL, false, ref dr);
                if (!bReturn)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                while (dr.Read())
                {
                    // A NULL description arrives as DBNull, whose text is empty, so the code is
                    // displayed instead.
                    string sDescCat = dr.GetValue(1) != null ? dr.GetValue(1).ToString() : "";
                    string sCodeCat = dr.GetValue(0) != null ? dr.GetValue(0).ToString() : "";
                    if (sDescCat == "") sDescCat = sCodeCat;
                    ddlCategory.Items.Add(new ListItem(sDescCat, sCodeCat));
                }
                lblDeptField.Text = "CAT";
			}
			else
			{
				string sOrderFld = "CAT";
				string sFilField = "CATEGORY_CODE";
				string sEmpNoFilter = "EMP_NAME";
				// deptkey and deptfield are cleared here; SetHiddenValue sets them again later.
				deptkey.Value = "";
				deptfield.Value = "";

                // The employee column matched against Emp_Filter follows the list mode: EMP_NO in
                // Crystal, Excel or CGI mode, EMP_NAME otherwise.
                if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1" || ELeaveSession.CgiEmpNo == "1")
                    sEmpNoFilter = "EMP_NO";
                if (chkChkLeave.Checked)
                {
                    if (ELeaveSession.RptChkLvCatKey != "")
                        sOrderFld = ELeaveSession.RptChkLvCatKey;
                    if (ELeaveSession.RptChkLvCatField != "")
                        sFilField = ELeaveSession.RptChkLvCatField;
                    if (ELeaveSession.RptChkLvCatDesc != "")
                        lblCat.Text = ELeaveSession.RptChkLvCatDesc;
                }
                else
                {
                    if (ELeaveSession.RptDeptKey != "")
                        sOrderFld = ELeaveSession.RptDeptKey;					
                    if (ELeaveSession.RptDeptField != "")
                        sFilField = ELeaveSession.RptDeptField;
                    if (ELeaveSession.RptDeptDesc != "")
                        lblCat.Text = ELeaveSession.RptDeptDesc;
                }
                lblDeptField.Text = sOrderFld;
				DataTable dtCat = new DataTable();								
				// Emp_Filter is read here, so the codes offered depend on the employee lists as
				// they stand; Page_Load calls this before FillDDLEmployee.
				bool bReturn = adpLeave.OpenTableEmployeeCode(ref DbConn, Emp_Filter, sEmpNoFilter, sFilField, sOrderFld, ref dtCat, 1);
				if (!bReturn)
				{
					MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
					CloseDB();
					return false;
				}
				// The leading empty-value entry means no filter; its text depends on the key.
				if (sOrderFld == "CAT")
					ddlCategory.Items.Add(new ListItem("All Category",""));
				else if (sOrderFld == "DEP") 
					ddlCategory.Items.Add(new ListItem("All Department",""));
                else
                    ddlCategory.Items.Add(new ListItem("All", ""));

				foreach(DataRow row in dtCat.Rows)
				{
					ddlCategory.Items.Add(new ListItem(row["DESC"].ToString(),row["CODE"].ToString()));
				}
			}
			return true;
		}
		#endregion

        #region FillDDLSection()
        /// <summary>
        /// Fills ddlSection with an 'All' entry of empty value, which FillDDLEmployee treats as no
        /// section filter, followed by the codes stored under RptSecKey ('SEC' by default).
        /// RptSecDesc, when set, relabels the row.
        /// </summary>
        private bool FillDDLSection()
        {
            ddlSection.Items.Clear();

            ddlSection.Items.Add(new ListItem("All", ""));

            string sOrderFld = "SEC";
            if (ELeaveSession.RptSecKey != "")
                sOrderFld = ELeaveSession.RptSecKey;
            if (ELeaveSession.RptSecDesc != "")
                lblSec.Text = ELeaveSession.RptSecDesc;

            lblSecField.Text = sOrderFld;

            DataTable dtSec = new DataTable();
            bool bReturn = adpLeave.OpenTableCode(ref DbConn, sOrderFld, "", "", "", "", ref dtSec, 26);
            if (!bReturn)
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                CloseDB();
                return false;
            }

            foreach (DataRow row in dtSec.Rows)
            {
                ddlSection.Items.Add(new ListItem(row["DESC"].ToString(), row["CODE"].ToString()));
            }
            return true;
        }
        #endregion

        #region FillDDLDepartment()
        /// <summary>
        /// Fills both department lists with the codes stored under the check-leave or report
        /// department key, 'DEP' by default. There is no 'All' entry; the default range runs from
        /// the first code to the last.
        /// </summary>
        private bool FillDDLDepartment()
		{		
			ddlDepartment1.Items.Clear();
			ddlDepartment2.Items.Clear();

			string sOrderFld = "DEP";
			deptkey.Value = "";
			deptfield.Value = "";
			if (chkChkLeave.Checked)
			{
				if (ELeaveSession.RptChkLvDeptKey != "")
					sOrderFld = ELeaveSession.RptChkLvDeptKey;
				if (ELeaveSession.RptChkLvDeptDesc != "")
					lblDepartment.Text = ELeaveSession.RptChkLvDeptDesc;
			}
			else
			{
				if (ELeaveSession.RptDeptKey != "")
					sOrderFld = ELeaveSession.RptDeptKey;					
				if (ELeaveSession.RptDeptDesc != "")
					lblDepartment.Text = ELeaveSession.RptDeptDesc;
			}
            lblDeptField.Text = sOrderFld;
            DataTable dtDept = new DataTable();
			bool bReturn = adpLeave.OpenTableCode(ref DbConn, sOrderFld,"","","","",ref dtDept,26);
			if (!bReturn)
			{
				MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
				CloseDB();
				return false;
			}

			foreach(DataRow row in dtDept.Rows)
			{
				ddlDepartment1.Items.Add(new ListItem(row["DESC"].ToString(),row["CODE"].ToString()));
				ddlDepartment2.Items.Add(new ListItem(row["DESC"].ToString(),row["CODE"].ToString()));
				// The second list's selection moves to each row as it is added, so it ends on the
				// last code. With codes D1, D2 and D3 it ends on D3, and DepartmentCode gives all
				// three.
				ddlDepartment2.SelectedValue = row["CODE"].ToString();
			}
			return true;
		}
		#endregion

		#region AddStdReport()
		/// <summary>
		/// Maps each '1' in the bit string to a standard report by position: 0 taken, 1 enttl, 2
		/// attn, 3 appr, 4 appl, 5 pend, 6 recommend (Crystal or Excel only), 7 verified, 8
		/// endorsed, 9 taken2, 10 cancel, 11 attn2, 12 suplist, 13 attn3, 14 checking, 15 taken_,
		/// 16 enttl_ and 17 annuCfForfiet. Other characters and positions are ignored, and items
		/// appear in string order; '1001' adds taken and appr.
		/// </summary>
		private void AddStdReport(string sRptView) 
		{
			for (int i=0; i<sRptView.Length; i++)
			{
				if (sRptView[i].ToString()=="1")
				{
					if (i==0)
					{
						ListItem item = new ListItem();
						item.Value = "taken";
						item.Text = "Leave Taken Report";
                        // LblLvTakeRpt, when set, renames the leave-taken entry.
                        if (ELeaveSession.LblLvTakeRpt != "") item.Text = ELeaveSession.LblLvTakeRpt;
						ddlReport.Items.Add(item);
					}
					else if (i==1) 
					{
						ListItem item = new ListItem();
						item.Value = "enttl";
						item.Text = "Leave Entitlement Report";
						ddlReport.Items.Add(item);		
					}
                    else if (i == 15)
                    {
                        ListItem item = new ListItem();
                        item.Value = "taken_";
                        item.Text = "Leave Taken Report";
                        if (ELeaveSession.LblLvTakeRpt != "") item.Text = ELeaveSession.LblLvTakeRpt;
                        ddlReport.Items.Add(item);
                    }
                    else if (i == 16)
                    {
                        ListItem item = new ListItem();
                        item.Value = "enttl_";
                        item.Text = "Leave Entitlement Report";
                        ddlReport.Items.Add(item);
                    }
					else if (i == 2) 
					{
						ListItem item = new ListItem();
						item.Value = "attn";
						item.Text = "Leave Attendance Report";
						ddlReport.Items.Add(item);
					}
                    else if (i == 3) 
					{
						ListItem item = new ListItem();
						item.Value = "appr";
						item.Text = "Leave Approved Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 4) 
					{
						ListItem item = new ListItem();
						item.Value = "appl";
						item.Text = "Leave Applied Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 5) 
					{
						ListItem item = new ListItem();
						item.Value = "pend";
						item.Text = "Leave Pending Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 6)
					{
						if (ELeaveSession.CrystalRpt == "1" || ELeaveSession.ExcelRpt == "1")
						{
							ListItem item = new ListItem();
							item.Value = "recommend";
							item.Text = "Leave Recommended Report";
							ddlReport.Items.Add(item);
						}
					}
					else if (i == 7)
					{
						ListItem item = new ListItem();
						item.Value = "verified";
						item.Text = "Leave Verified Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 8) 
					{
						ListItem item = new ListItem();
						item.Value = "endorsed";
						item.Text = "Leave Endorsed Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 9) 
					{
						ListItem item = new ListItem();
						item.Value = "taken2";
						item.Text = "Leave Taken Report In Excel";
						ddlReport.Items.Add(item);
					}
					else if (i == 10) 
					{
						ListItem item = new ListItem();
						item.Value = "cancel";
						item.Text = "Leave Pending for Cancellation";
						ddlReport.Items.Add(item);
					}
					else if (i == 11) 
					{
						ListItem item = new ListItem();
						item.Value = "attn2";
                        // RptAttn2Txt, when set, renames the attn2 entry.
                        if (ELeaveSession.RptAttn2Txt != "") item.Text = ELeaveSession.RptAttn2Txt;
                        else item.Text = "Leave Attendance Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 12) 
					{
						ListItem item = new ListItem();
						item.Value = "suplist";
						item.Text = "Leave Supervisor/Stand-in List";
						ddlReport.Items.Add(item);
					}
					else if (i == 13) 
					{
						ListItem item = new ListItem();
						item.Value = "attn3";
						item.Text = "Leave Attendance Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 14) 
					{
						ListItem item = new ListItem();
						item.Value = "checking";
						item.Text = "Leave Checking Report";
						ddlReport.Items.Add(item);
					}
                    else if (i == 17)
                    {
                        ListItem item = new ListItem();
                        item.Value = "annuCfForfiet";
                        item.Text = "Carried Forward/Forfeit Report";
                        ddlReport.Items.Add(item);
                    }

				}
			}	
		}
		#endregion

		#region AddReport()
		/// <summary>
		/// Adds extra reports by bit position. Positions 0-4 (urg, summary, balance, impo, adjust),
		/// 16 (block), 23-25 (lvdet, entsum, lvrecord), 27 (adjust2) and 28 (takenD) are always
		/// available. Positions 5-15 and 17-22 need CrystalRpt '1', and position 26 adds nothing.
		/// For example, '101' adds urg and balance.
		/// </summary>
		private void AddReport(string sRptView) 
		{
            bool bShow;
            int i = 0;
			for (i=0; i<sRptView.Length; i++)
			{
				if (sRptView[i].ToString()=="1")
				{
					if (i==0)
					{
						ListItem item = new ListItem();
						item.Value = "urg";
						item.Text = "Urgent Leave Report";
						ddlReport.Items.Add(item);
					}
					else if (i==1)
					{
						ListItem item = new ListItem();
						item.Value = "summary";
						item.Text = "Leave Summary Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 2)
					{
						ListItem item = new ListItem();
						item.Value = "balance";
						item.Text = "Leave Balance Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 3)
					{
						ListItem item = new ListItem();
						item.Value = "impo";
						item.Text = "Leave Imported Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 4)
					{
						ListItem item = new ListItem();
						item.Value = "adjust";
						item.Text = "Leave Adjustment Report";
						ddlReport.Items.Add(item);
					}
					else if (i == 16) // Block Leave Report
                    {
                        bShow = true;
                        ListItem item = new ListItem();
                        item.Value = "block";
                        item.Text = "Block Leave Report";
                        // For sa logins with RptWebOutputAccess set, block appears only when the
                        // login's EMP_NO is in that list.
                        if (LoginSession.ELeaveAccess == "sa")
                            if (!string.IsNullOrEmpty(ELeaveSession.RptWebOutputAccess)) bShow = GetRptWebOutputAccess();
                        if (bShow)
						    ddlReport.Items.Add(item);
					}
					else if (i == 23)
					{
						ListItem item = new ListItem();
						item.Value = "lvdet";
						item.Text = "Leave Taken Details Report (Excel)";
						ddlReport.Items.Add(item);
					}
                    else if (i == 24)
                    {
                        ListItem item = new ListItem();
                        item.Value = "entsum";
                        item.Text = "Leave Entitlement Status";
                        ddlReport.Items.Add(item);
                    }
                    else if (i == 25)
                    {
                        ListItem item = new ListItem();
                        item.Value = "lvrecord";
                        item.Text = "Leave Records";
                        ddlReport.Items.Add(item);
                    }
                    else if (i == 27)
                    {
                        ListItem item = new ListItem();
                        item.Value = "adjust2";
                        item.Text = "Leave Adjustment Report";
                        ddlReport.Items.Add(item);
                    }
                    else if (i == 28)
                    {
                        ListItem item = new ListItem();
                        item.Value = "takenD";
                        item.Text = "Leave Taken Report – Brief";
                        ddlReport.Items.Add(item);
                    }

					// This second test runs for every '1', but only positions 5-15 and 17-22 match
					// a branch.
					if (ELeaveSession.CrystalRpt == "1")
					{
						if (i == 5)
						{
							ListItem item = new ListItem();
							item.Value = "wise";
							item.Text = "Day wise Summary for Leaves Report";
							ddlReport.Items.Add(item);
						}
						else if (i == 6)
						{
							ListItem item = new ListItem();
							item.Value = "mcrc";
							item.Text = "Medical Certificate Receipt Confirmation Report";
							ddlReport.Items.Add(item);
						}
						else if (i == 7)
						{
							ListItem item = new ListItem();
							item.Value = "outs";
							item.Text = "Outstanding Leave Report";
							ddlReport.Items.Add(item);
						}
						else if (i == 8)
						{
							ListItem item = new ListItem();
							item.Value = "blnc";
							item.Text = "Leave Balance Report";
							ddlReport.Items.Add(item);
						}
						else if (i == 9)
						{
							ListItem item = new ListItem();
							item.Value = "msmry";
							item.Text = "Leave Summary Report ( Monthly )";
							ddlReport.Items.Add(item);
						}
						else if (i == 10)
						{
							ListItem item = new ListItem();
							item.Value = "ysmry";
							item.Text = "Leave Summary Report ( Yearly )";
							ddlReport.Items.Add(item);
						}
						else if (i == 11)
						{
							ListItem item = new ListItem();
							item.Value = "mlsr";
							item.Text = "Monthly Leave Status Report";
							ddlReport.Items.Add(item);
						}
						else if (i == 12)
						{
							ListItem item = new ListItem();
							item.Value = "ylsr";
							item.Text = "YTD Leave Status Report";
							ddlReport.Items.Add(item);
						}
						else if (i ==13)
						{
							ListItem item = new ListItem();
							item.Value = "mdet";
							item.Text = "Month Details";
							ddlReport.Items.Add(item);
						}
						else if (i ==14)
						{
							ListItem item = new ListItem();
							item.Value = "indlv";
							item.Text = "Individual Leave Status";
							ddlReport.Items.Add(item);
						}
						else if (i==15)
						{
							ListItem item = new ListItem();
							item.Value = "bal2";
							item.Text = "Leave Balance Report (Leave Code : ANNU)";
							ddlReport.Items.Add(item);
						}
						else if (i==17)
						{
							ListItem item = new ListItem();
							item.Value = "block2";
							item.Text = "Block Leave Detail";
							ddlReport.Items.Add(item);
						}
                        else if (i == 18)
                        {
                            ListItem item = new ListItem();
                            item.Value = "block3";
                            item.Text = "Block Leave Breakdown";
                            ddlReport.Items.Add(item);
                        }
                        else if (i == 19)
                        {
                            ListItem item = new ListItem();
                            item.Value = "bal3";
                            item.Text = "Annual Leave Balance";
                            ddlReport.Items.Add(item);
                        }
                        else if (i == 20)
                        {
                            ListItem item = new ListItem();
                            item.Value = "accr";
                            item.Text = "Leave Accrual";
                            ddlReport.Items.Add(item);
                        }
                        else if (i == 21)
                        {
                            ListItem item = new ListItem();
                            item.Value = "attsum";
                            item.Text = "Leave Attendance by Summary";
                            ddlReport.Items.Add(item);
                        }
                        else if (i == 22)
                        {
                            ListItem item = new ListItem();
                            item.Value = "empsum";
                            item.Text = "Leave Summary Report by Employee";
                            ddlReport.Items.Add(item);
                        }
					}					
				}
			}
		}
        #endregion

        #region btnPreview_Click
        /// <summary>
        /// Checks the input, then passes the selections to a report page through
        /// ELeaveSession.QueryParameter and redirects. Entitlement reports first recalculate and
        /// store each selected employee's length of service through UpdateTableEmpServ.
        /// </summary>
        protected void btnPreview_Click(object sender, System.EventArgs e)
		{

			btnPreview.Enabled = true;
			btnPreview.Text = "Preview";

			// The employee list must not be empty while the employee row is shown; reports that
			// hide the row go ahead regardless.
			if (ddlEmployee1.Items.Count == 0 && trEmployee.Visible)
			{
				MsgBox.MsgPrompt(this, "The employee list is blank.");
				return;
			}
			else
			{				
				if (ReportType== "enttl" || ReportType == "enttl_")
				{
					OpenDB();
                    // The connection is opened only for entitlement reports and closed after the
                    // loop.
                    DateTime dtLast = new DateTime(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(LoginSession.Month),
                        Convert.ToInt32(DateUtil.GetLastDatePeriod(Convert.ToInt32(LoginSession.Year), Convert.ToInt32(LoginSession.Month))));

					// Walks the first list's selected index range without swapping; if the first
					// selection comes after the second, the loop does nothing.
					for (int i=ddlEmployee1.SelectedIndex; i <= ddlEmployee2.SelectedIndex; i++)
					{
						DataTable dtEmp = new DataTable();
						bool bReturn = adpLeave.OpenTableEmployee(ref DbConn, ddlEmployee1.Items[i].Value.Trim().Replace("'","''"),"",ref dtEmp,26);
						if (!bReturn)
						{
							MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
							CloseDB();
							return;
						}
						if (dtEmp.Rows.Count > 0)
						{
							DataRow rowEmp = dtEmp.Rows[0];
							// Employees without a parsable hire date are skipped and keep their
							// stored value.
							if (Misc.IsDateTime(rowEmp["HIRED_DATE"].ToString().Trim()))
							{
                                // Service in years counts the months from the hire month to the
                                // login month inclusive. It subtracts one month when a positive
                                // integer cut-off exists and the hire day is after the 15th, then
                                // divides by 12 and rounds to two places. Example: login month 6
                                // of year Y, hired on day 20 of month 1 of Y-2: (12Y+6) -
                                // (12(Y-2)+1) + 1 = 30; less 1 gives 29; 29/12 = 2.4167, rounded
                                // to 2.42.
                                double iMonth = Convert.ToInt32(LoginSession.Year) * 12;
                                iMonth += Convert.ToInt32(LoginSession.Month);
                                iMonth -= Convert.ToDateTime(rowEmp["HIRED_DATE"].ToString().Trim()).Month;
                                iMonth -= Convert.ToDateTime(rowEmp["HIRED_DATE"].ToString().Trim()).Year * 12;
                                iMonth += 1;
                                if (Misc.IsInteger(lblCutOffDate.Text))
                                {
                                    if (Convert.ToInt32(lblCutOffDate.Text) > 0)
                                        if (Convert.ToDateTime(rowEmp["HIRED_DATE"].ToString().Trim()).Day > 15) iMonth -= 1;
                                }
								iMonth /= 12;
								iMonth = Math.Round(iMonth, 2);
								// The rounded value is written as text for that employee; a
								// failure stops the preview with the adapter's message.
								bReturn = adpLeave.UpdateTableEmpServ(ref DbConn, ddlEmployee1.Items[i].Value.Trim().Replace("'","''"),iMonth.ToString(),1);
								if (!bReturn)
								{
									MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
									CloseDB();
									return;
								}
							}
						}
					}
					CloseDB();
				}

				// attn2 stops with a prompt when Emp_Filter yields no employees.
				if (ReportType == "attn2")
				{
					if (Emp_Filter == "")
					{
						MsgBox.MsgPrompt(this, "No Lawyers?Leave Schedule was found.");
						CloseDB();
						return;
					}
				}

                // taken2 goes to the Excel summary page. Section is passed only when its row is
                // shown, and category only for sa and entry logins.
                if (ddlReport.SelectedValue == "taken2")
                {
                    ELeaveSession.QueryParameter.LoginPeriod = this.LoginPeriod;
                    ELeaveSession.QueryParameter.Date_Start = this.Date_Start;
                    ELeaveSession.QueryParameter.Date_End = this.Date_End;
                    ELeaveSession.QueryParameter.Emp_Start = this.Emp_Start;
                    ELeaveSession.QueryParameter.Emp_End = this.Emp_End;
                    ELeaveSession.QueryParameter.LeaveCode_Start = this.LeaveCode_Start;
                    ELeaveSession.QueryParameter.LeaveCode_End = this.LeaveCode_End;
                    ELeaveSession.QueryParameter.LeaveCode = this.LeaveCode;
                    ELeaveSession.QueryParameter.Department = this.DepartmentCode;
                    ELeaveSession.QueryParameter.ReportType = this.ReportType;
                    ELeaveSession.QueryParameter.ReportSortBy = this.ReportSortBy;
                    ELeaveSession.QueryParameter.ReportGroupBy = this.ReportGroupBy;
                    ELeaveSession.QueryParameter.Emp_Filter = this.Emp_Filter;
                    ELeaveSession.QueryParameter.Year_ = this.Year1;
                    ELeaveSession.QueryParameter.PeriodRange_Month_Start = this.Month2;
                    ELeaveSession.QueryParameter.PeriodRange_Year_Start = this.Year2;
                    ELeaveSession.QueryParameter.PeriodRange_Month_End = this.Month3;
                    ELeaveSession.QueryParameter.PeriodRange_Year_End = this.Year3;
                    // The single-period month and year come from their row when it is shown,
                    // otherwise from the login period.
                    ELeaveSession.QueryParameter.Period_Month = trMonthYear4.Visible ? this.Month4 : LoginSession.Month;
                    ELeaveSession.QueryParameter.Period_Year = trMonthYear4.Visible ? this.Year4 : LoginSession.Year;
                    ELeaveSession.QueryParameter.Date_ = this.Date_;
                    ELeaveSession.QueryParameter.Custom = this.Custom;

                    if (trSection.Visible) ELeaveSession.QueryParameter.SectionCode = this.SectionCode;
                    if (LoginSession.ELeaveAccess == "sa" || LoginSession.ELeaveAccess == "entry") ELeaveSession.QueryParameter.CategoryCode = this.CategoryCode;

                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/Report/LeaveSummaryReportInExcel.aspx");
                }
                else
                {
                    ELeaveSession.QueryParameter.LoginPeriod = this.LoginPeriod;
                    ELeaveSession.QueryParameter.Date_Start = this.Date_Start;
                    ELeaveSession.QueryParameter.Date_End = this.Date_End;
                    ELeaveSession.QueryParameter.Emp_Start = this.Emp_Start;
                    ELeaveSession.QueryParameter.Emp_End = this.Emp_End;
                    ELeaveSession.QueryParameter.LeaveCode_Start = this.LeaveCode_Start;
                    ELeaveSession.QueryParameter.LeaveCode_End = this.LeaveCode_End;
                    ELeaveSession.QueryParameter.LeaveCode = this.LeaveCode;
                    ELeaveSession.QueryParameter.Department = this.DepartmentCode;
                    ELeaveSession.QueryParameter.ReportType = this.ReportType;
                    ELeaveSession.QueryParameter.ReportSortBy = this.ReportSortBy;
                    ELeaveSession.QueryParameter.ReportGroupBy = this.ReportGroupBy;
                    ELeaveSession.QueryParameter.Emp_Filter = this.Emp_Filter;
                    ELeaveSession.QueryParameter.Year_ = this.Year1;
                    ELeaveSession.QueryParameter.PeriodRange_Month_Start = this.Month2;
                    ELeaveSession.QueryParameter.PeriodRange_Year_Start = this.Year2;
                    ELeaveSession.QueryParameter.PeriodRange_Month_End = this.Month3;
                    ELeaveSession.QueryParameter.PeriodRange_Year_End = this.Year3;
                    ELeaveSession.QueryParameter.Period_Month = trMonthYear4.Visible ? this.Month4 : LoginSession.Month;
                    ELeaveSession.QueryParameter.Period_Year = trMonthYear4.Visible ? this.Year4 : LoginSession.Year;
                    ELeaveSession.QueryParameter.Date_ = this.Date_;
                    ELeaveSession.QueryParameter.SectionCode = this.SectionCode;
                    ELeaveSession.QueryParameter.RptFormat = ddlFormat.SelectedValue;
                    ELeaveSession.QueryParameter.Custom = this.Custom;
                    ELeaveSession.QueryParameter.ShowToClear = this.ShowToClear;
                    // Other reports also carry the section, format and to-clear values. They open
                    // the web-output page when String.Contains finds the report key in
                    // RptWebOutput, and the generic report viewer otherwise.
                    if (ELeaveSession.RptWebOutput.Contains(ddlReport.SelectedValue))
                        Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/Report/LeaveWebOutput.aspx?report=" + ddlReport.SelectedValue);
                    else
                        Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/Report/RPView.aspx"); 
                }
            }
		}
		#endregion

        #region btnPrint_Click
        /// <summary>
        /// For taken2 it behaves like Preview, without the leave-code list, custom or format
        /// values. For any other report it refreshes the hidden fields and registers a script that
        /// submits form reportgr to a report executable path, chosen by access level and report
        /// type.
        /// </summary>
        protected void btnPrint_Click(object sender, System.EventArgs e)
		{
			if (ddlReport.SelectedValue == "taken2")
			{
                ELeaveSession.QueryParameter.LoginPeriod = this.LoginPeriod;
                ELeaveSession.QueryParameter.Date_Start = this.Date_Start;
                ELeaveSession.QueryParameter.Date_End = this.Date_End;
                ELeaveSession.QueryParameter.Emp_Start = this.Emp_Start;
                ELeaveSession.QueryParameter.Emp_End = this.Emp_End;
                ELeaveSession.QueryParameter.LeaveCode_Start = this.LeaveCode_Start;
                ELeaveSession.QueryParameter.LeaveCode_End = this.LeaveCode_End;
                ELeaveSession.QueryParameter.Department = this.DepartmentCode;
                ELeaveSession.QueryParameter.ReportType = this.ReportType;
                ELeaveSession.QueryParameter.ReportSortBy = this.ReportSortBy;
                ELeaveSession.QueryParameter.ReportGroupBy = this.ReportGroupBy;
                ELeaveSession.QueryParameter.Emp_Filter = this.Emp_Filter;
                ELeaveSession.QueryParameter.Year_ = this.Year1;
                ELeaveSession.QueryParameter.PeriodRange_Month_Start = this.Month2;
                ELeaveSession.QueryParameter.PeriodRange_Year_Start = this.Year2;
                ELeaveSession.QueryParameter.PeriodRange_Month_End = this.Month3;
                ELeaveSession.QueryParameter.PeriodRange_Year_End = this.Year3;
                ELeaveSession.QueryParameter.Period_Month = trMonthYear4.Visible ? this.Month4 : LoginSession.Month;
                ELeaveSession.QueryParameter.Period_Year = trMonthYear4.Visible ? this.Year4 : LoginSession.Year;
                ELeaveSession.QueryParameter.Date_ = this.Date_;

                if (trSection.Visible) ELeaveSession.QueryParameter.SectionCode = this.SectionCode;
                if (LoginSession.ELeaveAccess == "sa" || LoginSession.ELeaveAccess == "entry") ELeaveSession.QueryParameter.CategoryCode = this.CategoryCode;

                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/Report/LeaveSummaryReportInExcel.aspx");
            }
			else
			{
				// Hidden values are refreshed first, because the script only posts what the form
				// already holds.
				SetHiddenValue();
				string sScript = "<script language=JavaScript>\r\n"; 
				// PrintIt2 is called before its definition; JavaScript hoists function
				// declarations, so the call works.
				sScript += "PrintIt2();\r\n";
				sScript += "\r\n";
				sScript += "function PrintIt2()\r\n";
				sScript += "{\r\n";
				sScript += "if (document.reportgr.access.value == 'emp')\r\n";
				sScript += "{\r\n";
				sScript += "if ((document.reportgr.y1.value != '') &&\r\n";
				sScript += "(document.reportgr.m1.value != '') &&\r\n";
				sScript += "(document.reportgr.d1.value != '') &&\r\n";
				sScript += "(document.reportgr.y2.value != '') &&\r\n";
				sScript += "(document.reportgr.m2.value != '') &&\r\n";
				sScript += "(document.reportgr.d2.value != ''))\r\n";
				sScript += "{\r\n";
				// emp logins post to sreport for appl, appr, attn, pend and checking and to
				// ireport for anything else. sup and sa use sreport and entry uses entryrep.
				// Nothing is submitted when any date part is empty, and admin logins have no
				// branch.
				sScript += "if (document.reportgr.type.value == 'appl' || document.reportgr.type.value == 'appr' || document.reportgr.type.value == 'attn' || document.reportgr.type.value == 'pend' || document.reportgr.type.value == 'checking')\r\n";
				sScript += "{\r\n";
				sScript += "document.reportgr.action = '/" + PathUtil.GetSolutionName() + "/eleave/cgi/lvrep.exe/sreport'\r\n";
				sScript += "}\r\n";
				sScript += "else\r\n";
				sScript += "{\r\n";
				sScript += "document.reportgr.action = '/" + PathUtil.GetSolutionName() + "/eLeave/cgi/lvrep.exe/ireport'\r\n";
				sScript += "}\r\n";
				sScript += "document.reportgr.submit();\r\n";
				sScript += "}\r\n";
				sScript += "}\r\n";
				sScript += "else if (document.reportgr.access.value == 'sup')\r\n";
				sScript += "{\r\n";
				sScript += "if ((document.reportgr.date1y.value != '') &&\r\n";
				sScript += "(document.reportgr.date1m.value != '') &&\r\n";
				sScript += "(document.reportgr.date1d.value != '') &&\r\n";
				sScript += "(document.reportgr.date2y.value != '') &&\r\n";
				sScript += "(document.reportgr.date2m.value != '') &&\r\n";
				sScript += "(document.reportgr.date2d.value != ''))\r\n";
				sScript += "{\r\n";
				sScript += "document.reportgr.action = '/" + PathUtil.GetSolutionName() + "/eLeave/cgi/lvrep.exe/sreport'\r\n";
				sScript += "document.reportgr.submit();\r\n";
				sScript += "}\r\n";
				sScript += "}\r\n";
				sScript += "else if (document.reportgr.access.value == 'entry')\r\n";
				sScript += "{\r\n";
				sScript += "if ((document.reportgr.date1y.value != '') &&\r\n";
				sScript += "(document.reportgr.date1m.value != '') &&\r\n";
				sScript += "(document.reportgr.date1d.value != '') &&\r\n";
				sScript += "(document.reportgr.date2y.value != '') &&\r\n";
				sScript += "(document.reportgr.date2m.value != '') &&\r\n";
				sScript += "(document.reportgr.date2d.value != ''))\r\n";
				sScript += "{\r\n";
				sScript += "document.reportgr.action = '/" + PathUtil.GetSolutionName() + "/eLeave/cgi/lvrep.exe/entryrep'\r\n";
				sScript += "document.reportgr.submit();\r\n";
				sScript += "}\r\n";
				sScript += "}\r\n";
				sScript += "else if (document.reportgr.access.value == 'sa')\r\n";
				sScript += "{\r\n";
				sScript += "if ((document.reportgr.date1y.value != '') &&\r\n";
				sScript += "(document.reportgr.date1m.value != '') &&\r\n";
				sScript += "(document.reportgr.date1d.value != '') &&\r\n";
				sScript += "(document.reportgr.date2y.value != '') &&\r\n";
				sScript += "(document.reportgr.date2m.value != '') &&\r\n";
				sScript += "(document.reportgr.date2d.value != ''))\r\n";
				sScript += "{\r\n";
				sScript += "document.reportgr.action = '/" + PathUtil.GetSolutionName() + "/eLeave/cgi/lvrep.exe/sreport'\r\n";
				sScript += "document.reportgr.submit();\r\n";
				sScript += "}\r\n";
				sScript += "}\r\n";
				sScript += "}\r\n";
				sScript += "</script>\r\n";

				this.ClientScript.RegisterClientScriptBlock(this.GetType(), "PrintItScript", sScript);
			}
		}
		#endregion

        #region ClearDirtyEnt()

        /// <summary>
        /// Deletes EMP_LVTX rows for the login year that do not fit the employee: PATE rows of
        /// female employees, and MATE and EMATE rows of male employees. It also removes CHILDLVE,
        /// CHILDLV and ECHILD rows of employees with no SON or DAUGHTER in FAMILY. Last, it deletes
        /// rows of category-restricted leave codes held by employees outside those categories. Each
        /// delete runs on its own, and the first failure prompts, closes the connection and stops.
        /// </summary>
        protected void ClearDirtyEnt()
        {

            // The year comes from the LoginToken stored in session, not from LoginSession.
            string sSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO FROM EMP_LVTX,EMPLOYEE WHERE " +
                          " EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO AND EMP_LVTX.LEAVE_CODE = 'PATE' AND EMPLOYEE.SEX = 'F' AND " +
                          " EMP_LVTX.[YEAR]='" + ((LoginToken)Session["LoginToken"]).Year + "' ";

            DataTable dt = new DataTable();
            if (!DbConn.OpenTable(sSQL, ref dt))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return ;
            }
            // One delete is issued for each employee found by the query above.
            foreach (DataRow row in dt.Rows)
            {
                sSQL = "delete from EMP_LVTX where EMPCODE = '" + (row[0]).ToStringTrim() +
                    "'AND YEAR = '" + ((LoginToken)Session["LoginToken"]).Year + "' AND LEAVE_CODE='PATE' ";

                if (!DbConn.ExecuteNonQuery(sSQL, false))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            sSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO FROM EMP_LVTX,EMPLOYEE WHERE " +
                " EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO AND EMP_LVTX.LEAVE_CODE = 'MATE' AND EMPLOYEE.SEX = 'M' AND " +
                " EMP_LVTX.[YEAR]='" + ((LoginToken)Session["LoginToken"]).Year + "' ";

            dt = new DataTable();
            if (!DbConn.OpenTable(sSQL, ref dt))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            foreach (DataRow row in dt.Rows)
            {
                sSQL = "delete from EMP_LVTX where EMPCODE = '" + (row[0]).ToStringTrim() +
                    "'AND YEAR = '" + ((LoginToken)Session["LoginToken"]).Year + "' AND LEAVE_CODE='MATE' ";

                if (!DbConn.ExecuteNonQuery(sSQL, false))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            sSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO FROM EMP_LVTX,EMPLOYEE WHERE " +
                " EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO AND EMP_LVTX.LEAVE_CODE = 'EMATE' AND EMPLOYEE.SEX = 'M' AND " +
                " EMP_LVTX.[YEAR]='" + ((LoginToken)Session["LoginToken"]).Year + "' ";

            dt = new DataTable();
            if (!DbConn.OpenTable(sSQL, ref dt))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            foreach (DataRow row in dt.Rows)
            {
                sSQL = "delete from EMP_LVTX where EMPCODE = '" + (row[0]).ToStringTrim() +
                    "'AND YEAR = '" + ((LoginToken)Session["LoginToken"]).Year + "' AND LEAVE_CODE='EMATE' ";

                if (!DbConn.ExecuteNonQuery(sSQL, false))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            // Employees with at least one SON or DAUGHTER row in FAMILY keep these rows.
            sSQL = "SELECT DISTINCT EMPLOYEE.EMP_NO FROM EMP_LVTX,EMPLOYEE WHERE " +
                " EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO AND (EMP_LVTX.LEAVE_CODE = 'CHILDLVE' or EMP_LVTX.LEAVE_CODE = 'CHILDLV' or EMP_LVTX.LEAVE_CODE = 'ECHILD') AND " +
                "  EMPLOYEE.EMP_NO NOT IN ( SELECT DISTINCT EMP_CODE FROM FAMILY WHERE RELATIONSHIP='SON' OR RELATIONSHIP='DAUGHTER'  ) AND " +
                " EMP_LVTX.[YEAR]='" + ((LoginToken)Session["LoginToken"]).Year + "' ";

            dt = new DataTable();
            if (!DbConn.OpenTable(sSQL, ref dt))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            foreach (DataRow row in dt.Rows)
            {
                sSQL = "delete from EMP_LVTX where EMPCODE = '" + (row[0]).ToStringTrim() +
                    "'AND YEAR = '" + ((LoginToken)Session["LoginToken"]).Year + "' AND (LEAVE_CODE='CHILDLVE' or LEAVE_CODE='CHILDLV' or LEAVE_CODE='ECHILD')";

                if (!DbConn.ExecuteNonQuery(sSQL, false))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            // Category rule: for each leave code whose CODE row lists categories, rows are kept
            // only for employees whose CatMapField column (CATEGORY_CODE by default) is in that
            // list. With 'A,B', the code's rows are deleted for employees in any other category.
            string sCatMapField = "CATEGORY_CODE";
            if (ELeaveSession.CatMapField != "") sCatMapField = ELeaveSession.CatMapField;
            sSQL = "select CODE,CATEGORY_CODE from CODE where CATEGORY = 'LEA' order by [DESC]";

            dt = new DataTable();
            if (!DbConn.OpenTable(sSQL, ref dt))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return ;
            }
            foreach (DataRow row in dt.Rows)
            {
                string sLvCode = (row[0]).ToStringTrim();
                string sCatCode = (row[1]).ToStringTrim();

                // Codes with no category list are left alone.
                if (!string.IsNullOrEmpty(sCatCode))
                {
                    sSQL = "delete from EMP_LVTX where LEAVE_CODE = '" + sLvCode +
                                "' and YEAR = '" + ((LoginToken)Session["LoginToken"]).Year +
                                "' and EMPCODE not in (select EMP_NO from EMPLOYEE where " + sCatMapField + " in ('" + sCatCode.Replace(",", "','") + "'))";

                    if (!DbConn.ExecuteNonQuery(sSQL, false))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when the login's EMP_NO equals one of the comma-separated entries of
        /// RptWebOutputAccess exactly. Entries are not trimmed, so with 'E1, E2' only E1 matches.
        /// </summary>
        protected bool GetRptWebOutputAccess()
        {
            bool b = false;
            string[] sTemp = ELeaveSession.RptWebOutputAccess.Split(',');
            for (int i = 0; i < sTemp.Length; i++)
            {
                if (sTemp[i] == LoginSession.EmpNo)
                {
                    b = true;
                    break;
                }
            }
            return b;
        }
	}
}
