/*
 * Drives the leave-report selection page: on first load it builds the report list from per-role
 * flag strings, fills the company, scheme, filter, employee and leave-code lists, and sets default
 * dates, periods and months from the login year and the LEAVESET table. ReportChangeValidation
 * then shows or hides the parameter rows that fit the chosen report. Every list refresh opens the
 * shared DbConn first and closes it after, and the Fill methods use that open connection. On
 * preview, the page can first recalculate entitlements for the chosen employees and leave codes.
 * It then copies every choice into ELeaveSession.QueryParameter and redirects to the report
 * viewer.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// Page code-behind for the leave report form. Control fields are bound by name from the page
    /// markup, and database work goes through DbConn from the base page.
    /// </summary>
    public class LeaveReport2 : ELeaveBasePage
    {

        #region Class Property Declaration

        /// <summary>The signed-in user's token.</summary>
        private LoginToken LoginToken { get { return LoginSession.LoginToken; } }

        /// <summary>
        /// Optional filter lists, shown only when ELeaveSession supplies a column, code category
        /// and label. Their selections narrow the employee list through IN clauses in
        /// FillDDLEmployee.
        /// </summary>
        protected Lorrerex.eSolution.Controls.MultiSelectDropDownList msFilter1;
        protected Lorrerex.eSolution.Controls.MultiSelectDropDownList msFilter2;
        protected Lorrerex.eSolution.Controls.MultiSelectDropDownList msEmployee;
		protected Lorrerex.eSolution.Controls.MultiSelectDropDownList msLeaveCode;
		
		protected System.Web.UI.HtmlControls.HtmlHead HEAD1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.UserControl ucSiteMapBar;

		protected System.Web.UI.WebControls.Label lblReport;
		protected System.Web.UI.WebControls.DropDownList ddlReport;

		protected System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup;
		protected System.Web.UI.WebControls.Label lblCompany;
		protected DropDownList ddlCompany;
		
		protected System.Web.UI.HtmlControls.HtmlTableRow trEntpSetup2;
		protected System.Web.UI.WebControls.Label lblLvSchm;
		protected DropDownList ddlLvSchm;
		
		protected System.Web.UI.HtmlControls.HtmlTableRow trFilter1;
		protected System.Web.UI.WebControls.Label lblFilter1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trFilter2;
        protected System.Web.UI.WebControls.Label lblFilter2;

        protected System.Web.UI.HtmlControls.HtmlTableRow trEmployee;
        protected System.Web.UI.WebControls.Label lblEmployee;
		/// <summary>
		/// Comma-separated EMP_NO of every employee the current user may report on, rebuilt by each
		/// FillDDLEmployee call. It stands for "all employees" when nothing is picked in
		/// msEmployee.
		/// </summary>
		protected System.Web.UI.WebControls.HiddenField hidEmployee;

        protected System.Web.UI.HtmlControls.HtmlTableRow trLeaveCode;
        protected System.Web.UI.WebControls.Label lblLeaveCode;
		/// <summary>
		/// Comma-separated CODE of every leave code that applies to the chosen company and scheme.
		/// It stands for "all codes" when msLeaveCode has no selection.
		/// </summary>
		protected System.Web.UI.WebControls.HiddenField hidLeaveCode;

        protected System.Web.UI.HtmlControls.HtmlTableRow trDateRange;
        protected System.Web.UI.WebControls.Label lblDateRange;
		protected Lorrerex.eSolution.Controls.WebDateChooser wdcStartDate;
        protected System.Web.UI.WebControls.Label lblTo2;
		protected Lorrerex.eSolution.Controls.WebDateChooser wdcEndDate;

		protected System.Web.UI.HtmlControls.HtmlTableRow trDate;
		protected System.Web.UI.WebControls.Label lblDate2;
		protected Lorrerex.eSolution.Controls.WebDateChooser wdcDate;

        protected System.Web.UI.HtmlControls.HtmlTableRow trYear;
        protected System.Web.UI.WebControls.Label lblYear;
        protected System.Web.UI.WebControls.DropDownList ddlYear;

        protected System.Web.UI.HtmlControls.HtmlTableRow trMonthYearRange;
        protected System.Web.UI.WebControls.Label lblMonthYearRange;
        protected System.Web.UI.WebControls.DropDownList ddlMonthRange1;
        protected System.Web.UI.WebControls.DropDownList ddlYearRange1;
        protected System.Web.UI.WebControls.Label lblTo3;
        protected System.Web.UI.WebControls.DropDownList ddlMonthRange2;
        protected System.Web.UI.WebControls.DropDownList ddlYearRange2;

        protected System.Web.UI.HtmlControls.HtmlTableRow trMonthYear;
        protected System.Web.UI.WebControls.Label lblMonthYear;
        protected System.Web.UI.WebControls.DropDownList ddlMonth2;
        protected System.Web.UI.WebControls.DropDownList ddlYear2;

		protected System.Web.UI.HtmlControls.HtmlTableRow trSortBy;
		protected System.Web.UI.WebControls.Label lblSortBy;
		protected System.Web.UI.WebControls.DropDownList ddlSortBy;
		
		protected System.Web.UI.HtmlControls.HtmlTableRow trGroupBy;
		protected System.Web.UI.WebControls.Label lblGroupBy;
		protected System.Web.UI.WebControls.DropDownList ddlGroupBy;
		
		protected System.Web.UI.HtmlControls.HtmlTableRow trFormat;
		protected System.Web.UI.WebControls.Label lblFormat;
		protected System.Web.UI.WebControls.DropDownList ddlFormat;

        protected System.Web.UI.HtmlControls.HtmlTableRow trRecalculation;
        protected System.Web.UI.WebControls.Label lblRecalculation;
        protected System.Web.UI.WebControls.CheckBox chkRecalculation;

		protected System.Web.UI.WebControls.Button btnPreview;

		protected System.Web.UI.WebControls.Label lblSex;
		protected System.Web.UI.WebControls.Label lblCategory;
		protected System.Web.UI.WebControls.Label lblLeaveScheme;
		/// <summary>
		/// Filled with CUT_OFF_DATE from the LEAVESET row that covers the login month, when one
		/// exists.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblCutOffDate;

		protected System.Web.UI.WebControls.Label lblDeptField;
		protected System.Web.UI.WebControls.Label lblSecField;
		#endregion

		#region Class Private Variables

		/// <summary>
		/// Shared adapter for leave-specific queries. After a call returns false, its ErrMsg holds
		/// the message shown to the user.
		/// </summary>
		private Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter adpLeave = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter();
		/// <summary>
		/// Reused parameter holder. Company, Field, ddlEmployee and LeaveCode are set on it just
		/// before each adapter call that reads them.
		/// </summary>
		private Lorrerex.eSolution.eLeave.Class.LeaveClass objLeaveClass = new Lorrerex.eSolution.eLeave.Class.LeaveClass();
        /// <summary>
        /// Turns a stored query name into a WHERE fragment for the employee list when the
        /// non-enterprise branch is taken.
        /// </summary>
        private QueryAdapter adpQuery = new QueryAdapter();

		#endregion
		
		#region Class Function
		/// <summary>
		/// Wiring runs on every request, postbacks included, because event delegates are not kept
		/// between requests. Without it, the ClickDone events of the filter lists would not reach
		/// msFilter_Changed.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		/// <summary>
		/// Both filter lists share one handler, because either change only needs the employee list
		/// rebuilt.
		/// </summary>
		private void InitializeComponent()
		{
            this.msFilter1.ClickDone += new Lorrerex.eSolution.Controls.MultiSelectDropDownList.SelectEventHandle(this.msFilter_Changed);
            this.msFilter2.ClickDone += new Lorrerex.eSolution.Controls.MultiSelectDropDownList.SelectEventHandle(this.msFilter_Changed);
		}
		/// <summary>
		/// All setup runs only on the first GET. On postbacks the controls keep their items and
		/// selections through view state, and the event handlers refresh only what they change.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			#region Begin Page Load

            bool iFC = false;
			string sql="";

			// Each failure branch below stops setup at once, after setting ErrMsg or prompting and
			// closing the connection. The rest of the form is then left unfilled.
			if (!IsPostBack)
			{
				// Decides whether the company and leave-scheme rows and lists are visible and
				// enabled. The checks that follow rely on that result.
				adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblCompany, ref lblLvSchm, ref ddlCompany, ref ddlLvSchm);
				
				base.OpenDB();
				if (ddlCompany.Visible)
				{
			        ddlCompany.Items.Clear();
                    // A disabled company list is left with no items. ddlCompany.SelectedValue is
                    // then empty, and no company condition is added in FillDDLEmployee.
                    if (ddlCompany.Enabled) { // for filter by user privilege.
                        if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))
                        {
                            base.ErrMsg = adpLeave.ErrMsg;
                            base.CloseDB();
                            return;
                        }
                    }
				}

				// The scheme list is bound for the company currently selected. It has to come
				// after the company binding, or it would be filtered by an empty company.
				if (ddlLvSchm.Visible)
				{
					objLeaveClass.Company = ddlCompany.SelectedValue;
					objLeaveClass.Field = "ShowAll";
					if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlLvSchm))
					{
						base.ErrMsg = adpLeave.ErrMsg;
						base.CloseDB();
						return;
					}
				}

                if (ELeaveSession.RptClearEnt == "1") // for independent compulsory ent
                    ClearDirtyEnt();
				
				// Must run after ClearDirtyEnt and before ReportChangeValidation.
				// ReportChangeValidation reads ddlReport.SelectedValue, which defaults to the
				// first report added here.
				FillDDLReport();

                // The second filter is only considered when the first one is fully configured.
                // Column, key and label must all be non-empty for each filter.
                if (ELeaveSession.RptFilter1 != "" && ELeaveSession.RptFilter1Key != "" && ELeaveSession.RptFilter1Des != "")
                {
                    trFilter1.Visible = true;
                    if (!FillDDLFilter(ELeaveSession.RptFilter1Key, ref msFilter1))
                    {
                        base.CloseDB(); return;
                    }
                    lblFilter1.Text = ELeaveSession.RptFilter1Des;
                    if (ELeaveSession.RptFilter2 != "" && ELeaveSession.RptFilter2Key != "" && ELeaveSession.RptFilter2Des != "")
                    {
                        trFilter2.Visible = true;
                        if (!FillDDLFilter(ELeaveSession.RptFilter2Key, ref msFilter2))
                        {
                            base.CloseDB(); return;
                        }
                        lblFilter2.Text = ELeaveSession.RptFilter2Des;
                    }
                }

				// The employee and leave-code lists must be filled before the report rules are
				// applied. They also populate hidEmployee and hidLeaveCode, the "all" sets used at
				// preview time.
				if (!FillDDLEmployee())
				{ base.CloseDB(); return; } 
				if (!FillDDLLeaveCode())
				{ base.CloseDB(); return; } 

				// Resets row visibility for the default report. This also hides the filter rows
				// again when the default report does not show the employee row.
				ReportChangeValidation();
				// Defaults cover the full login year: the first day of that year up to one year
				// later minus one day, which is the last day of the same year. LoginToken.Year
				// must parse as a whole number within Int16 range.
				DateTime dtStart = new DateTime(Convert.ToInt16(LoginToken.Year) , 1, 1);
				DateTime dtEnd = dtStart.AddYears(1).AddDays(-1);
                DateTime dtServer = DateTime.Now;
                DateTime dtToday = new DateTime(dtServer.Year, dtServer.Month, dtServer.Day);
                // First day of the login month, used to find the LEAVESET period that contains it.
                // LoginToken.Month must be a numeric month from 1 to 12.
                DateTime dtMonth = new DateTime(Convert.ToInt16(LoginToken.Year), Convert.ToInt16(LoginToken.Month), 1);

                ((Infragistics.WebUI.WebSchedule.WebDateChooser)wdcStartDate).Value = dtStart; 
                ((Infragistics.WebUI.WebSchedule.WebDateChooser)wdcEndDate).Value = dtEnd;
                ((Infragistics.WebUI.WebSchedule.WebDateChooser)wdcDate).Value = dtToday;
				               
                // New code to Fetch period from Leaveset table. 
                sql = "select START_DATE,END_DATE, CUT_OFF_DATE from LEAVESET where START_DATE <= '" + dtMonth.ToString("yyyy-MM-dd") 
                    + "' and END_DATE >= '" + Lorrerex.DataUtil.DateUtil.GetAdsDate(dtMonth.ToShortDateString()) + "'" ;
                // LEAVESET rows whose START_DATE is on or before the login month's first day and
                // whose END_DATE is on or after it, with the second bound formatted by GetAdsDate.
                // Only the first matching row is used.
                DataTable dtCode = new DataTable();
                iFC= DbConn.OpenTable(sql, ref dtCode);
                if (! iFC)
                {
                    base.ErrMsg = DbConn.ErrMsg;
                    base.CloseDB(); return;
                }
                else
                {
                    // When no period matches, the calendar-year defaults set above stay in the
                    // date choosers and the cut-off label is left unchanged.
                    if (dtCode.Rows.Count > 0)
                    {
                        ((Infragistics.WebUI.WebSchedule.WebDateChooser)wdcStartDate).Value = dtCode.Rows[0]["START_DATE"].ToString().Trim(); // start date
                        ((Infragistics.WebUI.WebSchedule.WebDateChooser)wdcEndDate).Value = dtCode.Rows[0]["END_DATE"].ToString().Trim(); // end date
                        lblCutOffDate.Text = dtCode.Rows[0]["CUT_OFF_DATE"].ToString().Trim(); // cutoff date
                    }
                }
                dtCode.Dispose();

                // Distinct periods, newest first, feed all four year lists, so the lists show the
                // same values in the same order.
                sql = "select distinct([PERIOD]) from LEAVESET ORDER BY PERIOD DESC";
                DataTable dtPeriod = new DataTable();
                iFC = DbConn.OpenTable(sql, ref dtPeriod);
                if (!iFC)
                {
                    base.ErrMsg = DbConn.ErrMsg;
                    base.CloseDB(); return;
                }
                else
                {
                    // The same ListItem instance is added to all four lists. Selecting by value
                    // below therefore marks the login year in every one of them.
                    foreach (DataRow dr in dtPeriod.Rows)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = dr["PERIOD"].ToString().Trim();
                        myItem.Text = dr["PERIOD"].ToString().Trim();
                        ddlYear.Items.Add(myItem);
                        ddlYear2.Items.Add(myItem);
                        ddlYearRange1.Items.Add(myItem);
                        ddlYearRange2.Items.Add(myItem);
                        // A period equal to LoginToken.Year becomes the selection in all year
                        // lists. If there is no such period, each list keeps its first (newest)
                        // entry.
                        if (dr["PERIOD"].ToString().Trim() == LoginToken.Year)
                        {
                            ddlYear.SelectedValue = LoginToken.Year;
                            ddlYear2.SelectedValue = LoginToken.Year;
                            ddlYearRange1.SelectedValue = LoginToken.Year;
                            ddlYearRange2.SelectedValue = LoginToken.Year;
                        }
                    }
                }
                dtPeriod.Dispose();

                
                // Month values are always two digits. For example, idx 3 gives "03" and idx 11
                // gives "11", so month choices compare as text with the stored period format.
                for (int idx = 1; idx <= 12; idx++)
                {
                    ListItem myItem = new ListItem();

                    // Pads single-digit months with a leading zero.
                    if (idx <= 9)
                    {
                        myItem.Value = "0" + idx.ToString();
                        myItem.Text = "0" + idx.ToString();
                    }
                    else
                    {
                        myItem.Value = idx.ToString();
                        myItem.Text = idx.ToString();
                    }
                                       
                    ddlMonth2.Items.Add(myItem);
                    ddlMonthRange1.Items.Add(myItem);
                    ddlMonthRange2.Items.Add(myItem);                    
                }
                // LoginToken.Month must already be in the same two-digit form. The DropDownList
                // SelectedValue setter rejects a value that matches no item.
                ddlMonth2.SelectedValue = LoginToken.Month;
                ddlMonthRange1.SelectedValue = LoginToken.Month;
                ddlMonthRange2.SelectedValue = LoginToken.Month;
				// Closes the connection opened at the top of the first-load block on the success
				// path.
				base.CloseDB();
			}
			#endregion
		}
		#endregion

		#region Button and Event

		/// <summary>
		/// Runs the optional recalculation, then saves every parameter into
		/// ELeaveSession.QueryParameter and redirects to the viewer. Recalculation only runs when
		/// its row is shown and ticked and the report also shows both the employee and leave-code
		/// rows.
		/// </summary>
		protected void btnPreview_Click(object sender, System.EventArgs e)
		{
			// ReportChangeValidation hides this row when SetEntpLvl is empty, except for the
			// "adjust" report. Without enterprise level setup, recalculation therefore only ever
			// happens for "adjust".
			if (trRecalculation.Visible && chkRecalculation.Checked)
			{
				if (trEmployee.Visible && trLeaveCode.Visible)
				{
                    // An empty selection means every allowed employee or code. The hidden comma
                    // lists from the last Fill call are used then. For example, with nothing
                    // picked and hidEmployee "E1,E2", both employees are processed.
                    string[] Employee = msEmployee.Value == "" ? hidEmployee.Value.Split(',') : msEmployee.Value.Split(',');
                    string[] LeaveCode = msLeaveCode.Value == "" ? 
						hidLeaveCode.Value.Split(',') : msLeaveCode.Value.Split(',');

					// One connection covers the whole employee × leave-code loop. Each inner step
					// reuses DbConn, and each error branch closes it.
					base.OpenDB();
					foreach(string sEmp in Employee)
					{
						string sCompany = "";
						string sScheme = "";
						string sTerm = "";
						DataTable dtTemp = new DataTable();
						// Employees whose data cannot be read are skipped silently. The loop moves
						// on without prompting.
						if (!adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, sEmp, "COMPANY_CODE,LEAVE_SCHEME,TERMINATION_DATE"
							, out dtTemp))
							continue;
						
						// With no row, company, scheme and termination date stay empty, and the
						// later validity check and recalculation receive empty strings.
						if (dtTemp.Rows.Count > 0)
						{
							sCompany = dtTemp.Rows[0]["COMPANY_CODE"].ToTrim();
							sScheme = dtTemp.Rows[0]["LEAVE_SCHEME"].ToTrim();
							sTerm = dtTemp.Rows[0]["TERMINATION_DATE"].ToTrim();
						}
				
						foreach (string myLeaveCode in LeaveCode)
						{
							string sQuery = "";
							// With enterprise level setup, the adapter builds the company/scheme
							// restriction for this employee and code. Without it, only codes with
							// blank COMPANY_CODE and LEAVE_SCHEME qualify.
							if (ELeaveSession.SetEntpLvl != "")
							{
								objLeaveClass.ddlEmployee = sEmp;
								objLeaveClass.LeaveCode = myLeaveCode;

								if (objLeaveClass.ddlEmployee != "")
									if (!adpLeave.GetEntpQuery(ref DbConn, objLeaveClass, ref sQuery))
									{
										MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
										base.CloseDB();
										return;
									}
							}
							else
								sQuery = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) " +
                                        " AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";

							// METHOD of the leave code under the restriction above. It stays empty
							// when no CODE row matches, and it is only used by the "adjust"
							// branch.
							string sMethod = "";

							DataTable dtCode = new DataTable();
							// Single quotes in the leave code are doubled before being placed in
							// the literal. sQuery is appended after the code condition, so it must
							// begin with " AND".
							string Sql = "select [DESC],METHOD,REFFLAG,APY_MSG,FIL,CONFIRM_APPLY,FULL_HALF,CH,BLOCKLVL,BLOCKLVL_FIXED,AUTOAPPR" +
								",CC_REQUIRED,HR_ALERT,ADV_ON,HIDE_AMPM,PERIOD_APPLY,NATIONALITY,CUSTOM_FLOW_TYPE,CDOON,URGENTDY,MAP_REL" +
								",SUPPDOC,PAGE,PH,NO_ALERT,REASON_FLAG,DAY,CHILD_LEAVE,CHILD_SELECT,CHILD_YEAR,CHILD_MAX_NO,CHILD_MAX" +
								",CHILD_NATIONALITY,CHILD_AGE_METH,CONSUME_ENT,HR_APPR,N3CLAIM,CONFIRM_DATE_APPLY,SELECTED,SUPPDOC2,VAR_BUDGET,HR_EMP_NO" +
								",MONTH_APPLICABLE,LINK1,BLOCK_DATE_LEAVE,DECYTD,PERCENTS,GROUP_CODE,N1CLAIM,LEAVE_TYPE,ATTACH_MAND from CODE where CODE.CATEGORY = 'LEA' and CODE = '" + myLeaveCode.Replace("'", "''") 
								+ "' " + sQuery;
						
							if (! DbConn.OpenTable(Sql, ref dtCode))
							{
								MsgBox.MsgPrompt(this, DbConn.ErrMsg);
								base.CloseDB();
								return;
							}
						
							// Only the first matching row's METHOD is taken.
							if (dtCode.Rows.Count>0)
							{
								DataRow dtRow = dtCode.Rows[0];
								sMethod = dtRow["METHOD"].ToString().Trim();
							}
						
							// Codes that do not apply to the employee's company and scheme are
							// skipped for this employee only. The next code is still processed.
							if (!adpLeave.IsValidLvCode(ref DbConn, myLeaveCode, sCompany, sScheme))
								continue;



							// Cleared so that ErrMsg carries no message from an earlier code into
							// this one.
							adpLeave.ErrMsg = "";
							// Without enterprise level setup and with the "adjust" report,
							// CalculateOIL runs on a fresh LeaveClass. Every other case goes
							// through LeaveRecalculation, whose result is not checked.
							if (ELeaveSession.SetEntpLvl == "" && ddlReport.SelectedValue == "adjust")
							{
								// A new instance is used per code, so values set for one code
								// never carry into the next call.
								Lorrerex.eSolution.eLeave.Class.LeaveClass objClass = new Lorrerex.eSolution.eLeave.Class.LeaveClass();
								objClass.ddlLeaveCode = myLeaveCode;
								objClass.ROLvCode = ELeaveSession.ROLvCode;
								objClass.lblMethod = sMethod;
								objClass.lblTerminationDate = sTerm;
							
								Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter objTours = new Lorrerex.eSolution.eLeave.Adapter.LeaveAdapter();
								if (!objTours.CalculateOIL(ref DbConn, sEmp, LoginSession.Year, objClass))
								{	
									ErrMsg = "#error : Leave Report - recalculate oil.";
									return; 
								}
							}
							else
								adpLeave.LeaveRecalculation(ref DbConn, sEmp, myLeaveCode, LoginSession.Year, null);
						}
					}
					base.CloseDB();
				}
			}

			// No selected codes means the full list from hidLeaveCode, labelled "(ALL)". Any
			// selection is passed on as is and labelled "(filter : on)".
			if (msLeaveCode.Value == "")
			{
				ELeaveSession.QueryParameter.LeaveCode = hidLeaveCode.Value;
				ELeaveSession.QueryParameter.LeaveCodeText = "(ALL)";
			}
			else
			{
				ELeaveSession.QueryParameter.LeaveCode = msLeaveCode.Value;
				ELeaveSession.QueryParameter.LeaveCodeText = "(filter : on)";
			}
			// The selection is kept before FillDDLEmployee rebinds msEmployee. The rebuild
			// refreshes hidEmployee under the current access rules for the check that follows.
			string sSelEmp = msEmployee.Value;
			base.OpenDB();
			if (!FillDDLEmployee()) { base.CloseDB(); return; }
			base.CloseDB();
			// A non-empty selection is reduced to the employees still allowed. For example,
			// selection "E1,E9" with allowed "E1,E2" gives "E1".
			ELeaveSession.QueryParameter.Emp_Filter = sSelEmp == "" ? hidEmployee.Value : FilterAllowedEmp(sSelEmp, hidEmployee.Value);
			// Turns a comma list into quoted SQL literals. Quotes inside values are doubled first,
			// so "A1,B2" becomes "'A1','B2'". Both lists must be quoted only once, which is why
			// this happens here, after the raw values are final.
			ELeaveSession.QueryParameter.LeaveCode = "'" + ELeaveSession.QueryParameter.LeaveCode.Replace("'", "''").Replace(",","','") + "'";
			ELeaveSession.QueryParameter.Emp_Filter = "'" + ELeaveSession.QueryParameter.Emp_Filter.Replace("'", "''").Replace(",","','") + "'";

			// The viewer receives every value through the session object instead of the query
			// string.
			ELeaveSession.QueryParameter.LoginPeriod = LoginSession.Period;
			ELeaveSession.QueryParameter.ReportType = ddlReport.SelectedValue;
            ELeaveSession.QueryParameter.Date_Start = ((Infragistics.WebUI.WebSchedule.WebDateChooser)wdcStartDate).Text;
            ELeaveSession.QueryParameter.Date_End = ((Infragistics.WebUI.WebSchedule.WebDateChooser)wdcEndDate).Text;
            ELeaveSession.QueryParameter.Date_ = ((Infragistics.WebUI.WebSchedule.WebDateChooser)wdcDate).Text;
            ELeaveSession.QueryParameter.PeriodRange_Month_Start = ddlMonthRange1.SelectedValue;
            ELeaveSession.QueryParameter.PeriodRange_Year_Start = ddlYearRange1.SelectedValue;
            ELeaveSession.QueryParameter.PeriodRange_Month_End = ddlMonthRange2.SelectedValue;
            ELeaveSession.QueryParameter.PeriodRange_Year_End = ddlYearRange2.SelectedValue;
            ELeaveSession.QueryParameter.Year_ = ddlYear.SelectedValue;
            // When the month/year row is hidden, the login session's month and year are used in
            // place of the hidden list values.
            ELeaveSession.QueryParameter.Period_Month = trMonthYear.Visible ? ddlMonth2.SelectedValue : LoginSession.Month;
            ELeaveSession.QueryParameter.Period_Year = trMonthYear.Visible ? ddlYear2.SelectedValue : LoginSession.Year;
			// Falls back to "Crystal" when the format list is empty or has nothing selected.
			ELeaveSession.QueryParameter.RptFormat = ddlFormat.SelectedValue != "" ? ddlFormat.SelectedValue : "Crystal";
			ELeaveSession.QueryParameter.ReportSortBy = ddlSortBy.SelectedValue != "" ? ddlSortBy.SelectedValue : "";
			ELeaveSession.QueryParameter.ReportGroupBy = ddlGroupBy.SelectedValue != "" ? ddlGroupBy.SelectedValue : "";

			// Response.Redirect ends this request by default, so nothing after it would run.
			Response.Redirect("Report/RPView.aspx");
		}

		/// <summary>
		/// Rebinds the scheme list for the new company, then rebuilds the employee and leave-code
		/// lists under the new scope, and reapplies the report's row rules. A scheme binding
		/// failure only sets ErrMsg.
		/// </summary>
		protected void ddlCompany_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			base.OpenDB();
			objLeaveClass.Company = ddlCompany.SelectedValue;
			objLeaveClass.Field = "ShowAll";
			if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlLvSchm))
			{
				base.ErrMsg = adpLeave.ErrMsg;
				base.CloseDB();
			}
			else
			{
				if (!FillDDLEmployee()) return;
				if (!FillDDLLeaveCode()) return; 
				base.CloseDB();
				ReportChangeValidation();
			}
		}

		/// <summary>
		/// A new scheme changes which employees and leave codes apply, so both lists are rebuilt
		/// before the rows are re-evaluated.
		/// </summary>
		protected void ddlLvSchm_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			base.OpenDB();
			if (!FillDDLEmployee()) return;
			if (!FillDDLLeaveCode()) return; 
			base.CloseDB();
			ReportChangeValidation();
		}

        /// <summary>
        /// Handles ClickDone from both filter lists. It returns false when the employee list cannot
        /// be rebuilt, so the boolean result reports whether the refresh succeeded.
        /// </summary>
        protected bool msFilter_Changed()
        {
            base.OpenDB();
            if (!FillDDLEmployee()) return false;
            else
            {
                base.CloseDB();
                return true;
            }
        }

		/// <summary>
		/// Row rules go first, because FillDDLEmployee checks trFilter1.Visible and the "attn2"
		/// selection when it builds its conditions.
		/// </summary>
		protected void ddlReport_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ReportChangeValidation();
			base.OpenDB();
			if (!FillDDLEmployee()) return;
			base.CloseDB();
		}
		#endregion

		#region Generic Function
		
		/// <summary>
		/// Chooses two flag strings from the user's eLeave access role. One controls the standard
		/// reports and one the additional reports. A session value, when non-empty, replaces the
		/// built-in default of the standard string.
		/// </summary>
		private void FillDDLReport()
		{
            // leave access
            ddlReport.Items.Clear();
            // Used when the access role matches none of the branches. Only positions 0 and 1 are
            // set, so only "taken" and "enttl" are listed and no additional reports are added.
            string sRptView = "11";
            string sRptView2 = "";
            // Employees who are ADMIN or ADMINISTRATOR (compared in upper case), or profile
            // admins, get the HR report set when AdmAppBehalf is "1". All other employees get the
            // employee set.
            if (LoginToken.ELeaveAccess == "emp")
            {
                if ((LoginToken.EmpNo.ToUpper() == "ADMIN" || LoginToken.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginToken.IsProfileAdmin == "1")
                    && ELeaveSession.AdmAppBehalf == "1")
                { 
                    sRptView = "1100000"; 
                    if (ELeaveSession.StdRptHr != "") 
                        sRptView = ELeaveSession.StdRptHr;

                    sRptView2 = ELeaveSession.RptHrView;
                }
                else 
                { 
                    sRptView = "11000000"; 
                    if (ELeaveSession.StdRptEmp != "") 
                        sRptView = ELeaveSession.StdRptEmp;

                    sRptView2 = ELeaveSession.RptEmpView;
                }
            }
            else if  (LoginToken.ELeaveAccess == "admin")   { 
                sRptView = "1100000";   
            if (ELeaveSession.StdRptHr != "") sRptView = ELeaveSession.StdRptHr;
                sRptView2 = ELeaveSession.RptHrView; }
            else if (LoginToken.ELeaveAccess == "sup") { 
                sRptView = "111111000"; 
                if (ELeaveSession.StdRptSup != "") sRptView = ELeaveSession.StdRptSup;
                sRptView2 = ELeaveSession.RptView; }
            else if (LoginToken.ELeaveAccess == "entry")    { 
                sRptView = "11011100";  
                if (ELeaveSession.StdRptEntry != "") sRptView = ELeaveSession.StdRptEntry;
                sRptView2 = ELeaveSession.RptEntryView; }
            else if (LoginToken.ELeaveAccess == "sa")       { 
                sRptView = "11000000";  
                if (ELeaveSession.StdRptSa != "") sRptView = ELeaveSession.StdRptSa;
                sRptView2 = ELeaveSession.RptSaView; }
            // Standard reports are always added before additional ones, so the first standard
            // report becomes the initial selection.
            AddStdReport (sRptView);
            AddReport (sRptView2);   // leave access
		}

		/// <summary>
		/// Builds the employee list and hidEmployee for the current filters, company, scheme and
		/// access role. The caller must have opened DbConn. Some error paths close it here, and
		/// others just return false.
		/// </summary>
		protected bool FillDDLEmployee()
		{
			string sSql = string.Empty;
			string sWhere = "";

            // Cleared first, so a failed query leaves the "all employees" set empty rather than
            // stale.
            hidEmployee.Value = "";
			// if there is filter.
			if (trFilter1.Visible)
			{
				// Picked filter codes become an IN list on the configured column. For example,
				// "D1,D2" gives "IN ('D1','D2')".
				if (msFilter1.Value != "")
					sWhere = " AND " + ELeaveSession.RptFilter1 + " IN ('" + msFilter1.Value.Replace("'", "''").Replace(",", "','") + "') ";

				if (trFilter2.Visible)
				{
					if (msFilter2.Value != "")
						sWhere = sWhere + " AND " + ELeaveSession.RptFilter2 + " IN ('" + msFilter2.Value.Replace("'", "''").Replace(",", "','") + "') ";
				}
			}

			// Company and scheme are matched on the column names configured in ELeaveSession, not
			// on fixed column names.
			if (ddlCompany.Visible && ddlCompany.SelectedValue != "")
			{
				sWhere = sWhere + " AND " + ELeaveSession.EntpGrp1Field + "='" + ddlCompany.SelectedValue.Replace("'", "''") + "' ";
			}
			if (ddlLvSchm.Visible && ddlLvSchm.SelectedValue != "")
			{
				sWhere = sWhere + " AND " + ELeaveSession.EntpGrp2Field + "='" + ddlLvSchm.SelectedValue.Replace("'", "''") + "' ";
			}

            // Employee role: admins acting on behalf get no added limit. Others see a
            // category-limited list for "attn2" when EmpCatAttdRpt is set, else the scope from
            // their stored QUERYRP2 query, else only themselves.
            if (LoginToken.ELeaveAccess == "emp")	   // from employee
            {
                if ((LoginToken.EmpNo.ToUpper() == "ADMIN" || LoginToken.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginToken.IsProfileAdmin == "1")
                && ELeaveSession.AdmAppBehalf == "1")
                {
                }
                else
                {
                    // The category list is only used for the "attn2" report. Any other report
                    // falls through to the stored-query scope.
                    if (ELeaveSession.EmpCatAttdRpt != "" && ddlReport.SelectedValue == "attn2")
                    {
                        sWhere = sWhere + " AND CATEGORY_CODE IN ('" + ELeaveSession.EmpCatAttdRpt.Replace(",", "','") + "') ";
                    }
                    else
                    {
                        // Reads the user's own QUERYRP2 value, which holds the name of the query
                        // that defines whom they may see.
                        string sQuery = string.Empty;
                        sSql = "SELECT QUERYRP2 FROM EMPLOYEE WHERE EMP_NO='" + LoginToken.EmpNo + "'";

                        IDataReader dr = null;
                        if (!DbConn.FillReader(sSql, false, ref dr))
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            base.CloseDB();
                            return false;
                        }
                        if (dr.Read()) sQuery = dr["QUERYRP2"].ToString().Trim();
                        dr.Close();

                        // The stored query is turned into a WHERE fragment. In enterprise mode
                        // this goes through the payroll adapter, after an event-log entry whose
                        // errors are ignored. Otherwise QueryAdapter builds it, and a failure ends
                        // the fill.
                        if (!string.IsNullOrEmpty(sQuery))
                        {
                            string subQuery = "";
                            if (LoginSession.Enterprise == "1")
                            {
                                try
                                { 
                                    if (!System.Diagnostics.EventLog.SourceExists("eLeave"))
                                        System.Diagnostics.EventLog.CreateEventSource("eLeave", "eSolution");

                                    System.Diagnostics.EventLog log = new System.Diagnostics.EventLog("eSolution");
                                    log.Source = "eLeave";
                                    log.WriteEntry("LoginSession.Enterprise=" + LoginSession.Enterprise);
                                }
                                catch { }
                                EpayrollAdapter epyAdp = new EpayrollAdapter();
                                epyAdp.GetSubQueryForELeave(ref DbConn, sQuery, false, ref subQuery);
                            }
                            else { if (!adpQuery.GetSqlQuery(ref DbConn, sQuery, out subQuery)) { MsgBox.MsgPrompt(this, adpQuery.ErrMsg); base.CloseDB(); return false; } }
                            // An empty fragment falls back to the user's own record, so the scope
                            // never widens to all employees.
                            if (subQuery == "") subQuery = "EMP_NO = '" + LoginToken.EmpNo + "'";
                            sWhere = sWhere + " AND " + subQuery + " ";
                        }
                        else
                        {
                            // With no stored query, the employee sees only their own record.
                            sWhere = sWhere + " AND EMP_NO = '" + LoginToken.EmpNo + "' ";
                        }
                    }
                }
			}
			else if (LoginToken.ELeaveAccess == "sup")
			{
                // Supervisor role: every condition below is joined with OR inside one
                // parenthesised group that starts here. The group as a whole is ANDed with the
                // filters already built.
                sWhere = sWhere + " AND (SUPERVISOR_CODE = '" + LoginToken.EmpNo + "' ";

                if (ELeaveSession.LvGrpSup == "1")
                    if (LoginSession.EmpSupGrp != "")
                        sWhere = sWhere + " OR SUPERVISOR_CODE IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";

                // OneLvlCal "1" keeps the scope to direct SUPERVISOR_CODE matches, plus the group
                // supervisors and any ViewApprLv list. Otherwise levels 2 to 5 are added.
                if (ELeaveSession.OneLvlCal == "1")
                {
                    // do nothing
                }
                else
                {
                    // The login user as supervisor at levels 2 to 5.
                    sWhere = sWhere + " or SUPERVISOR_CODE2 = '" + LoginToken.EmpNo + "' or SUPERVISOR_CODE3 = '" + LoginToken.EmpNo + "' ";
                    sWhere = sWhere + " or SUPERVISOR_CODE4 = '" + LoginToken.EmpNo + "' or SUPERVISOR_CODE5 = '" + LoginToken.EmpNo + "' ";

                    if (ELeaveSession.LvGrpSup == "1")
                    {
                        if (LoginSession.EmpSupGrp != "")
                        {
                            sWhere = sWhere + " OR SUPERVISOR_CODE2 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                            sWhere = sWhere + " OR SUPERVISOR_CODE3 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                            sWhere = sWhere + " OR SUPERVISOR_CODE4 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                            sWhere = sWhere + " OR SUPERVISOR_CODE5 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                        }
                    }

                    if (ELeaveSession.RptStinSubOrd == "1")
                    {
                        sWhere = sWhere + " or STIN = '" + LoginToken.EmpNo + "' or STIN2 = '" + LoginToken.EmpNo + "' ";
                        sWhere = sWhere + " or STIN3 = '" + LoginToken.EmpNo + "' or STIN4 = '" + LoginToken.EmpNo + "' ";
                        sWhere = sWhere + " or STIN5 = '" + LoginToken.EmpNo + "' ";
                    }

                    // Appended raw, so the value must start with its own OR or AND connector.
                    if (ELeaveSession.LvGrpAppQuery != "") {
                        sWhere += ELeaveSession.LvGrpAppQuery;
                    }
                }
                // Adds an explicit employee list from ViewApprLvQuery, a comma list turned into
                // quoted literals.
                if (ELeaveSession.ViewApprLv == "1")        // form view approval level custom group
                    sWhere = sWhere + " or EMP_NO in ('" + ELeaveSession.ViewApprLvQuery.Replace(",", "','") + "')";
                // Closes the group opened at the start of the supervisor branch.
                sWhere += ") ";
			}
			else if (LoginToken.ELeaveAccess == "entry")
			{
                // Entry role, by precedence: own department when AllIsEntry is "1", else the raw
                // LvGrpAppQuery2 fragment, else the IsEntryQuery sub-query, else APPLYSTP in the
                // user's IsEntry list.
                if (ELeaveSession.AllIsEntry == "1")        // from department
                    sWhere = sWhere + " and DEPARTMENT_CODE = '" + LoginToken.EmpDepartment + "' ";
                else if (ELeaveSession.LvGrpAppQuery2 != "") // from dept then dept group
                    sWhere = sWhere + " " + ELeaveSession.LvGrpAppQuery2 + " ";
                else if (LoginSession.IsEntryQuery != "") // from camp then dept camp group
                {
                    string subQuery = "";
                    // In enterprise mode an empty sub-query falls back to the user's own record.
                    // In the other mode an empty result adds no condition.
                    if (LoginSession.Enterprise == "1")
                    {
                        try
                        { 
                            if (!System.Diagnostics.EventLog.SourceExists("eLeave"))
                                System.Diagnostics.EventLog.CreateEventSource("eLeave", "eSolution");

                            System.Diagnostics.EventLog log = new System.Diagnostics.EventLog("eSolution");
                            log.Source = "eLeave";
                            log.WriteEntry("LoginSession.Enterprise=" + LoginSession.Enterprise);
                        }
                        catch { }
                        EpayrollAdapter epyAdp = new EpayrollAdapter();
                        epyAdp.GetSubQueryForELeave(ref DbConn, LoginSession.IsEntryQuery, false, ref subQuery);
                        if (subQuery == "") subQuery = "EMP_NO = '" + LoginToken.EmpNo + "'";
                    }
                    else { if (!adpQuery.GetSqlQuery(ref DbConn, LoginSession.IsEntryQuery, out subQuery)) { MsgBox.MsgPrompt(this, adpQuery.ErrMsg); base.CloseDB(); return false; } }
                    if (subQuery != "") sWhere = sWhere + " AND " + subQuery + " ";
                }
                else  // from camp
                    sWhere = sWhere + " and APPLYSTP in ('" + LoginToken.IsEntry.Replace(",", "','") + "') ";
			}
			else if (LoginToken.ELeaveAccess == "admin")
			{
				// Admin role adds up to three limits, each only when its session value is
				// non-empty: DefineQuery, UserACQuery (resolved under "PQUERY"), and an
				// AccessCompany list.
				if (!string.IsNullOrEmpty(ELeaveSession.DefineQuery))
                    sWhere = sWhere + " AND " + new QueryAdapter().GetSubQuery(ref DbConn, ELeaveSession.DefineQuery);
				if (!string.IsNullOrEmpty(ELeaveSession.UserACQuery))
                    sWhere = sWhere + " AND " + new QueryAdapter().GetSubQuery(ref DbConn, "PQUERY", ELeaveSession.UserACQuery);
				if (!string.IsNullOrEmpty(ELeaveSession.AccessCompany))
					sWhere = sWhere + " AND COMPANY_CODE in ('" + ELeaveSession.AccessCompany.Replace(",", "','") + "')";
			}

			// Display text format. "1" gives the number only, "2" gives "name [number]", "3" gives
			// "number [name]", and any other non-empty value is treated as a template.
			string sNameField = "EMP_NAME";
			if (ELeaveSession.LvShowEmpNo == "1")
				sNameField = "RTRIM(LTRIM(EMP_NO))";
			else if (ELeaveSession.LvShowEmpNo == "2")
				sNameField = "RTRIM(LTRIM(EMP_NAME)) + ' [' + RTRIM(LTRIM(EMP_NO)) + ']'";
			else if (ELeaveSession.LvShowEmpNo == "3")
				sNameField = "RTRIM(LTRIM(EMP_NO)) + ' [' + RTRIM(LTRIM(EMP_NAME)) + ']'";
			else if (ELeaveSession.LvShowEmpNo != "")
			{  // New format
				// Template brackets become SQL string concatenation. They are replaced before the
				// tokens, so the parentheses in RTRIM(LTRIM(...)) are not rewritten. For example,
				// "#EMPNAME(#EMPNO)" becomes RTRIM(LTRIM(EMP_NAME)) + ' (' + RTRIM(LTRIM(EMP_NO))
				// + ' )'.
				sNameField = ELeaveSession.LvShowEmpNo.Replace("(", " + ' (' + ").Replace(")", " + ' )' ");
				sNameField = sNameField.Replace("<", " + ' <' + ").Replace(">", " + ' >' ");
				sNameField = sNameField.Replace("[", " + ' [' + ").Replace("]", " + ' ]' ");
		      
		        // Each placeholder is swapped for its trimmed column.
		        sNameField = sNameField.Replace("#EMPNO", "RTRIM(LTRIM(EMP_NO))");
                sNameField = sNameField.Replace("#EMPNAME", "RTRIM(LTRIM(EMP_NAME))");
                sNameField = sNameField.Replace("#EMPALIAS", "RTRIM(LTRIM(EMP_ALIAS))");
		    }
		      
		    // Keeps employees not terminated or terminated on or after the first day of the login
		    // period. LoginToken.Period must be in yyyyMM form, at least six characters: a period
		    // "YYYYMM" gives the bound "YYYY-MM-01".
		    sSql = "select EMP_NO,EMP_NAME, " + sNameField + " AS NAME1 from EMPLOYEE "
                    + "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginToken.Period.Substring(0, 4)
                    + "-" + LoginToken.Period.Substring(4, 2) + "-01') " + sWhere + " order by EMP_NAME"; 

			DataTable dtCode = new DataTable();
			if (! DbConn.OpenTable(sSql, ref dtCode)) return false;

			// Every returned employee goes into hidEmployee, in EMP_NAME order, as a comma list
			// without spaces.
			foreach (DataRow dr in dtCode.Rows)
			{
				if (hidEmployee.Value == "") hidEmployee.Value = dr["EMP_NO"].ToString().Trim();
				else hidEmployee.Value += "," + dr["EMP_NO"].ToString().Trim();
			}
			// The list shows the NAME1 display text and returns EMP_NO as the value.
			msEmployee.TextFieldName = "NAME1";
			msEmployee.ValueFieldName = "EMP_NO";
			msEmployee.RepeatColumns = 1;
			// On success the DataTable is disposed. On a bind failure it is left undisposed.
			if (!msEmployee.DataBind(dtCode)) return false;
			dtCode.Dispose();
			return true;
		}
		
		/// <summary>
		/// Builds the leave-code list and hidLeaveCode for the selected company and scheme. The
		/// caller must have opened DbConn.
		/// </summary>
		private bool FillDDLLeaveCode()
		{
			string sSQLApply = "";
			string sSql = "";
            // With enterprise level setup, the adapter turns the selected company and scheme into
            // an extra condition.
            if (ELeaveSession.SetEntpLvl != "")
            {
                if (!adpLeave.GetEntpQuery(ref DbConn, ddlCompany.SelectedValue, ddlLvSchm.SelectedValue, ref sSQLApply, ""))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    base.CloseDB();
                    return false;
                }
            }

			// An empty condition, whether there is no enterprise setup or the adapter returned
			// nothing, limits the list to codes with blank company and scheme.
			if (sSQLApply == "")
			{
				sSQLApply += " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) ";
				sSQLApply += " AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
			}

			// Only codes in category 'LEA' are listed, ordered by CODE.
			sSql = "select CODE,[DESC] from CODE where CODE.CATEGORY = 'LEA' " + sSQLApply + " order by CODE";
			
			DataTable dtCode = new DataTable();
			if (! DbConn.OpenTable(sSql, ref dtCode)) return false;
			
			// hidLeaveCode is cleared after the query succeeds, so a failed query leaves the
			// previous list in place.
			hidLeaveCode.Value = "";
			foreach (DataRow dr in dtCode.Rows)
			{
				if (hidLeaveCode.Value == "") hidLeaveCode.Value = dr["CODE"].ToString().Trim();
				else hidLeaveCode.Value += "," + dr["CODE"].ToString().Trim();
			}

			msLeaveCode.TextFieldName = "DESC";
			msLeaveCode.ValueFieldName = "CODE";
			if (!msLeaveCode.DataBind(dtCode)) return false;
			dtCode.Dispose();
			return true;
		}

        /// <summary>
        /// Binds a filter list to the CODE/DESC pairs of one code category, in ascending code
        /// order. Returns false when the read or the bind fails.
        /// </summary>
        private bool FillDDLFilter(string sKey, ref Lorrerex.eSolution.Controls.MultiSelectDropDownList msTemp)
        {
            msTemp.TextFieldName = "DESC";
            msTemp.ValueFieldName = "CODE";

            DataTable dtCode = new DataTable();
            Lorrerex.eSolution.Adapter.CodeAdapter adpCode = new eSolution.Adapter.CodeAdapter();
            Lorrerex.eSolution.Adapter.CodeAdapter.Parameter objPara = new eSolution.Adapter.CodeAdapter.Parameter();
            objPara.Field = Lorrerex.eSolution.Adapter.CodeAdapter.Field.CodeDesc;
            objPara.Query.Category = sKey;
            objPara.OrderBy = Lorrerex.eSolution.Adapter.CodeAdapter.OrderBy.Code_ASC; // Pass in blank string if not wanted order by.

            // The adapter fills a table named "dtCode" inside DbConn's data set. That name must
            // match the one read back on the next line.
            if (!adpCode.Open(ref DbConn, "dtCode", objPara)) return false;

            // The table created above is replaced by the one in the shared data set.
            dtCode = DbConn.dbDataSet.Tables["dtCode"];

            if (!msTemp.DataBind(dtCode)) return false;
            return true;
        }

		/// <summary>
		/// Sets row visibility and the sort, group and format lists for the selected report.
		/// Everything is first reset to defaults, so each branch only states what differs.
		/// </summary>
		private void ReportChangeValidation()
		{
			// Defaults: employee, leave-code, sort, group and format rows shown, and every date,
			// period and recalculation row hidden.
			trEmployee.Visible = true;
            trLeaveCode.Visible = true;
			trFilter1.Visible = false; trFilter2.Visible = false;
			trDateRange.Visible = false; trDate.Visible = false; trYear.Visible = false; 
            trMonthYearRange.Visible = false; trMonthYear.Visible = false;
			trSortBy.Visible = true; trGroupBy.Visible = true; trFormat.Visible = true;
            trRecalculation.Visible = false;
			
			// Reapplied because company and scheme visibility is decided by the adapter, not by
			// report type.
			adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblCompany, ref lblLvSchm, ref ddlCompany, ref ddlLvSchm);
			
			// Cleared so each report starts with only the choices its branch adds.
			ddlGroupBy.Items.Clear(); ddlSortBy.Items.Clear(); ddlFormat.Items.Clear();

			// Example: "taken" shows the date range and recalculation rows, sort category 2 and
			// format category 1, so Excel is preselected.
			if (ddlReport.SelectedValue == "taken")
			{
				trDateRange.Visible = true;
                trRecalculation.Visible = true;
				FillDdlSortBy("2"); FillDdlFormat("1");
			}
			else if (ddlReport.SelectedValue == "takenD")
			{
				trDateRange.Visible = true;	
				FillDdlSortBy("3"); FillDdlFormat("1");
			}
			else if (ddlReport.SelectedValue == "adjust")
			{
				trRecalculation.Visible = true; FillDdlFormat("1");
			}
			else if (ddlReport.SelectedValue == "enttl")
			{
				trMonthYear.Visible = true; 
                trRecalculation.Visible = true;
				FillDdlSortBy("2"); FillDdlFormat("1");
			}
			else if (ddlReport.SelectedValue == "balance")
			{
				trMonthYear.Visible = true;	trLeaveCode.Visible = true;
                trRecalculation.Visible = true;
				FillDdlSortBy("4"); FillDdlFormat("1");
			}
			else if (Lorrerex.DataUtil.Str.Contains("appr,appl,pend,recommend,verified,endorsed,cancel,reject,urg",ddlReport.SelectedValue,','))
            {
				// The status reports handled as one group through Str.Contains all use a date
				// range and sort category 3.
				trDateRange.Visible = true;
				FillDdlSortBy("3"); FillDdlFormat("1");
			}
			else if (ddlReport.SelectedValue == "taken2")
			{	
				// "taken2" has no sort or format lists, so both rows end up hidden by the
				// empty-list checks below.
				trLeaveCode.Visible = false;
				trDateRange.Visible = true;
			}
			else if (ddlReport.SelectedValue == "attn")
			{
				trDateRange.Visible = true;
				FillDdlSortBy("2"); FillDdlGroupBy("1"); FillDdlFormat("1");
			}
			else if (ddlReport.SelectedValue == "attn2")
			{
				trDateRange.Visible = true;
				FillDdlSortBy("2"); FillDdlFormat("2");
			}
			else if (ddlReport.SelectedValue == "attn3")
			{
				trDateRange.Visible = true;
				FillDdlFormat("2");
			}
			else if (ddlReport.SelectedValue == "suplist")
			{	trLeaveCode.Visible = false;
				FillDdlFormat("1");
			}
			else if (ddlReport.SelectedValue == "bal2")
			{

				trMonthYear.Visible = true;
				trLeaveCode.Visible = false;
				FillDdlSortBy("2"); FillDdlFormat("1");
			}
			else if (ddlReport.SelectedValue == "block")
			{	
				trLeaveCode.Visible = false;
				FillDdlFormat("1");
			}
			else if (ddlReport.SelectedValue == "summary")
			{	
				trLeaveCode.Visible = false;
				FillDdlFormat("1");
			}
			else if (ddlReport.SelectedValue == "block2")
			{
				trMonthYear.Visible = true; FillDdlFormat("2");
			}
			else if (ddlReport.SelectedValue == "block3")
			{
				trMonthYear.Visible = true; FillDdlFormat("2");
			}
			else if (ddlReport.SelectedValue == "bal3")
			{	
                trLeaveCode.Visible = false;
				trEmployee.Visible = false;
				trMonthYear.Visible = true; FillDdlFormat("2");
			}
			else if (ddlReport.SelectedValue == "accr")
			{	
                trLeaveCode.Visible=false;
				trYear.Visible = true; FillDdlFormat("2");
			}
			else if (ddlReport.SelectedValue == "attsum")
			{
				trYear.Visible = true; FillDdlFormat("2");
			}
			else if (ddlReport.SelectedValue == "empsum")
			{
				trMonthYear.Visible = true; FillDdlFormat("2");
			}
			else if (ddlReport.SelectedValue == "entsum")
			{
				trMonthYear.Visible = true;	trLeaveCode.Visible = false;
				FillDdlFormat("1");	FillDdlGroupBy("2");
			}
			else if (ddlReport.SelectedValue == "lvrecord")
			{	
				trDateRange.Visible = true; FillDdlSortBy("2");	FillDdlFormat("1");
			}
            else if (ddlReport.SelectedValue == "annuCfForfiet")
            {
                trLeaveCode.Visible = false;
                FillDdlSortBy("2");
                FillDdlFormat("3");
            }
			else if (ddlReport.SelectedValue == "blnc" || ddlReport.SelectedValue == "msmry" 
				|| ddlReport.SelectedValue == "ysmry" || ddlReport.SelectedValue == "ylsr"
				|| ddlReport.SelectedValue == "mlsr" || ddlReport.SelectedValue == "mcrc" 
				|| ddlReport.SelectedValue == "wise" || ddlReport.SelectedValue == "outs")
			{
				// These reports hide the employee and leave-code rows, then show one period
				// control each. "outs" shows both rows again, and all of them offer only format
				// category 2.
				trEmployee.Visible = false;	trLeaveCode.Visible = false;
				if (ddlReport.SelectedValue == "blnc" || ddlReport.SelectedValue == "ylsr" || ddlReport.SelectedValue == "ysmry") 
					trYear.Visible = true;
				else if (ddlReport.SelectedValue == "msmry" || ddlReport.SelectedValue == "mlsr") 
					trMonthYear.Visible = true;
				else if (ddlReport.SelectedValue == "wise") 
					trDate.Visible = true;
				else if (ddlReport.SelectedValue == "mcrc") 
					trDateRange.Visible = true;
				else if (ddlReport.SelectedValue == "outs") 
				{ 	trEmployee.Visible = true; trLeaveCode.Visible = true; }
				FillDdlFormat("2");
			}

			// Filter rows follow the employee row and the same three-part configuration rule used
			// on first load.
			if (trEmployee.Visible)
				if (ELeaveSession.RptFilter1 != "" && ELeaveSession.RptFilter1Key != "" 
						&& ELeaveSession.RptFilter1Des != "")
				{
					trFilter1.Visible = true;
					if (ELeaveSession.RptFilter2 != "" && ELeaveSession.RptFilter2Key != "" 
						&& ELeaveSession.RptFilter2Des != "")
						trFilter2.Visible = true;
				}

			// A list left empty by the branch above hides its row. Reports without a branch (for
			// example "impo" or "mdet") end with only the employee and leave-code rows.
			if (ddlGroupBy.Items.Count <= 0)
				trGroupBy.Visible = false;
			if (ddlSortBy.Items.Count <= 0)
				trSortBy.Visible = false;
			if (ddlFormat.Items.Count <= 0)
				trFormat.Visible = false;

			// Without enterprise level setup, recalculation is offered only for "adjust".
			// btnPreview_Click relies on this rule.
			if (ELeaveSession.SetEntpLvl == "")
			{
				if (trRecalculation.Visible && ddlReport.SelectedValue != "adjust")
				{ trRecalculation.Visible = false; }
			}
		}

		/// <summary>
		/// Adds sort choices by category, and each category sets its own default. An unknown
		/// category adds nothing, which later hides the sort row.
		/// </summary>
		private void FillDdlSortBy(string sCategory)
		{
			if (sCategory == "1")
			{
				ddlSortBy.Items.Add(new ListItem("Department Code", "DEPARTMENT_CODE"));
				ddlSortBy.Items.Add(new ListItem("Employee Name", "EMP_NAME"));
				ddlSortBy.Items.Add(new ListItem("Employee No", "EMP_NO"));
                ddlSortBy.Items.Add(new ListItem("Section Code", "SECTION_CODE"));
				ddlSortBy.SelectedValue = "EMP_NAME";
			}
			else if (sCategory == "2")
			{
				ddlSortBy.Items.Add(new ListItem("Employee Name", "EMP_NAME"));
				ddlSortBy.Items.Add(new ListItem("Employee No", "EMP_NO"));
				ddlSortBy.SelectedValue = "EMP_NAME";
			}
			else if (sCategory == "3")
			{
				// Category 3 uses the EMPCODE column for employee number, and employee number is
				// its default.
				ddlSortBy.Items.Add(new ListItem("Employee Name", "EMP_NAME"));
				ddlSortBy.Items.Add(new ListItem("Employee No", "EMPCODE"));
				ddlSortBy.Items.Add(new ListItem("Leave Code", "LEAVE_CODE"));
				ddlSortBy.Items.Add(new ListItem("Start Date", "START_DATE"));
				ddlSortBy.SelectedValue = "EMPCODE";
			}
			else if (sCategory == "4")
			{
				ddlSortBy.Items.Add(new ListItem("Department Code", "DEPARTMENT_CODE"));
				ddlSortBy.Items.Add(new ListItem("Employee Name", "EMP_NAME"));
				ddlSortBy.Items.Add(new ListItem("Employee No", "EMP_NO"));
				ddlSortBy.SelectedValue = "EMP_NAME";
			}
		}
		
		/// <summary>
		/// Group-by choices. Category 1 uses table-qualified EMPLOYEE columns and category 2 uses
		/// bare column names.
		/// </summary>
		private void FillDdlGroupBy(string sCategory)
		{
			if (sCategory == "1")
			{
                // Category code is the default grouping for category 1.
                ddlGroupBy.Items.Add(new ListItem("Category Code", "EMPLOYEE.CATEGORY_CODE"));
				ddlGroupBy.Items.Add(new ListItem("Department Code", "EMPLOYEE.DEPARTMENT_CODE"));
				ddlGroupBy.Items.Add(new ListItem("Occupation Code", "EMPLOYEE.OCCUPATION_CODE"));
				ddlGroupBy.Items.Add(new ListItem("Section Code", "EMPLOYEE.SECTION_CODE"));
                ddlGroupBy.SelectedValue = "EMPLOYEE.CATEGORY_CODE";
			}
			else if (sCategory == "2")
			{
				ddlGroupBy.Items.Add(new ListItem("Department Code", "DEPARTMENT_CODE"));
				ddlGroupBy.Items.Add(new ListItem("Section Code", "SECTION_CODE"));
				ddlGroupBy.SelectedValue = "DEPARTMENT_CODE";
			}
		}
		
		/// <summary>
		/// Output formats by category: 1 offers three formats, 2 only "Crystal", 3 PDF and Excel.
		/// Categories 1 and 3 preselect Excel.
		/// </summary>
		private void FillDdlFormat(string sCategory)
		{
			if (sCategory == "1")
			{
				ddlFormat.Items.Add(new ListItem("Crystal Report", "Crystal"));
				ddlFormat.Items.Add(new ListItem("PDF", "PDF"));
				ddlFormat.Items.Add(new ListItem("Excel", "ExcelFile"));
				ddlFormat.SelectedValue = "ExcelFile";
			}
			else if (sCategory == "2")
			{
				// With a single item, the first entry is the selection.
				ddlFormat.Items.Add(new ListItem("Crystal Report", "Crystal"));
			}
			else if (sCategory == "3")
			{
				ddlFormat.Items.Add(new ListItem("PDF", "PDF"));
				ddlFormat.Items.Add(new ListItem("Excel", "ExcelFile"));
				ddlFormat.SelectedValue = "ExcelFile";
			}
		}

        /// <summary>
        /// Each character of the flag string maps by position to one standard report, and only the
        /// character '1' adds it. Positions 10, 11 and 13 need CrystalRpt "1", and unmapped
        /// positions add nothing. For example, "11011100" adds taken, enttl, appr, appl and pend.
        /// </summary>
        private void AddStdReport(string sRptView)
        {
            for (int i = 0; i < sRptView.Length; i++)
            {
                // Any character other than '1' leaves its report out.
                if (sRptView[i].ToString() == "1")
                {
                    if (i == 0)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "taken";
                        myItem.Text = "Leave Taken Report";
                        if (ELeaveSession.LblLvTakeRpt != "") myItem.Text = ELeaveSession.LblLvTakeRpt;
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 1)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "enttl";
                        myItem.Text = "Leave Entitlement Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 2)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "attn";
                        myItem.Text = "Leave Attendance Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 3)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "appr";
                        myItem.Text = "Leave Approved Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 4)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "appl";
                        myItem.Text = "Leave Applied Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 5)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "pend";
                        myItem.Text = "Leave Pending Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 6) //recommend
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "recommend";
                        myItem.Text = "Leave Recommended Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 7)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "verified";
                        myItem.Text = "Leave Verified Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 8)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "endorsed";
                        myItem.Text = "Leave Endorsed Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 9)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "taken2";
                        myItem.Text = "Leave Taken Report In Excel";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 12)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "suplist";
                        myItem.Text = "Leave Supervisor/Stand-in List";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 14)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "checking";
                        myItem.Text = "Leave Checking Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 17)
                    {
                        ListItem item = new ListItem();
                        item.Value = "annuCfForfiet";
                        item.Text = "Carried Forward/Forfeit Report";
                        ddlReport.Items.Add(item);
                    }

                    // These positions are checked after the ones above, so they only add a report
                    // when CrystalRpt is "1".
                    if (ELeaveSession.CrystalRpt == "1")
                    {
                        if (i == 10)
                        {
                            ListItem myItem = new ListItem();
                            myItem.Value = "cancel";
                            myItem.Text = "Leave Pending for Cancellation";
                            ddlReport.Items.Add(myItem);
                        }
                        else if (i == 11)
                        {
                            ListItem myItem = new ListItem();
                            myItem.Value = "attn2";
                            if (ELeaveSession.RptAttn2Txt != "") myItem.Text = ELeaveSession.RptAttn2Txt;
                            else myItem.Text = "Leave Attendance Report";
                            ddlReport.Items.Add(myItem);
                        }
                        else if (i == 13)
                        {
                            ListItem myItem = new ListItem();
                            myItem.Value = "attn3";
                            myItem.Text = "Leave Attendance Report";
                            ddlReport.Items.Add(myItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps each '1' in the additional-report flag string, by position, to a report value.
        /// Positions 26 and 27 and anything past 28 add nothing. For example, "00101" adds
        /// "balance" and "adjust".
        /// </summary>
        private void AddReport(string sRptView)
        {
            // Only used by the "block" report at position 16.
            bool allowBlock;
            for (int i = 0; i < sRptView.Length; i++)
            {
                if (sRptView[i].ToString() == "1")
                {
                    // Position 0 adds "urg", which ReportChangeValidation handles with the other
                    // status reports.
                    if (i == 0)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "urg";
                        myItem.Text = "Urgent Leave Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 1)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "summary";
                        myItem.Text = "Leave Summary Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 2)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "balance";
                        myItem.Text = "Leave Balance Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 3)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "impo";
                        myItem.Text = "Leave Imported Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 4)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "adjust";
                        myItem.Text = "Leave Adjustment Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 5)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "wise";
                        myItem.Text = "Day wise Summary for Leaves Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 6)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "mcrc";
                        myItem.Text = "Medical Certificate Receipt Confirmation Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 7)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "outs";
                        myItem.Text = "Outstanding Leave Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 8)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "blnc";
                        myItem.Text = "Leave Balance Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 9)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "msmry";
                        myItem.Text = "Leave Summary Report ( Monthly )";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 10)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "ysmry";
                        myItem.Text = "Leave Summary Report ( Yearly )";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 11)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "mlsr";
                        myItem.Text = "Monthly Leave Status Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 12)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "ylsr";
                        myItem.Text = "YTD Leave Status Report";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 13)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "mdet";
                        myItem.Text = "Month Details";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 14)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "indlv";
                        myItem.Text = "Individual Leave Status";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 15)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "bal2";
                        myItem.Text = "Leave Balance Report (Leave Code : ANNU)";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 16)
                    {
                        // "block" is shown by default. Only users with the "sa" role, when a
                        // RptWebOutputAccess list is configured, need to be in that list.
                        allowBlock = true;
                        ListItem myItem = new ListItem();
                        myItem.Value = "block";
                        myItem.Text = "Block Leave Report";
                        if (LoginToken.ELeaveAccess == "sa")
                            if (!String.IsNullOrEmpty(ELeaveSession.RptWebOutputAccess))
                                allowBlock = GetRptWebOutputAccess();

                        if (allowBlock)
                            ddlReport.Items.Add(myItem);
                    }
                    else if (i == 17)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "block2";
                        myItem.Text = "Block Leave Detail";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 18)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "block3";
                        myItem.Text = "Block Leave Breakdown";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 19)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "bal3";
                        myItem.Text = "Annual Leave Balance";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 20)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "accr";
                        myItem.Text = "Leave Accrual";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 21)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "attsum";
                        myItem.Text = "Leave Attendance by Summary";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 22)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "empsum";
                        myItem.Text = "Leave Summary Report by Employee";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 23)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "lvdet";
                        myItem.Text = "Leave Taken Details Report (Excel)";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 24)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "entsum";
                        myItem.Text = "Leave Entitlement Status";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 25)
                    {
                        ListItem myItem = new ListItem();
                        myItem.Value = "lvrecord";
                        myItem.Text = "Leave Records";
                        ddlReport.Items.Add(myItem);
                    }
                    else if (i == 28)
                    {
                        // Position 28 adds "takenD". Its rows are set in ReportChangeValidation
                        // with sort category 3.
                        ListItem myItem = new ListItem();
                        myItem.Value = "takenD";
                        myItem.Text = "Leave Taken Report – Brief";
                        ddlReport.Items.Add(myItem);
                    }
                }
            }
        }

        /// <summary>
        /// For the login year, deletes EMP_LVTX rows that do not match certain employee attributes.
        /// It stops at the first failed statement after prompting and closing DbConn. The caller
        /// must have opened the connection.
        /// </summary>
        protected void ClearDirtyEnt()
        {
            // Employees with SEX 'F' who have PATE rows in the login year. Each is then removed
            // with its own delete statement.
            string sql = "SELECT DISTINCT EMPLOYEE.EMP_NO FROM EMP_LVTX,EMPLOYEE WHERE  EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO" +
            " AND EMP_LVTX.LEAVE_CODE = 'PATE' AND EMPLOYEE.SEX = 'F' AND  EMP_LVTX.[YEAR]='" + LoginToken.Year + "' ";
            DataTable dt1 = new DataTable();
            if(!DbConn.OpenTable(sql,ref dt1))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
			    base.CloseDB();
                return;
            }

            // One delete per employee, limited to the login year and the one leave code.
            foreach (DataRow drRow in dt1.Rows)
            {
                sql = "delete from EMP_LVTX where EMPCODE = '" + Lorrerex.DataUtil.Extensions.ToStringTrim(drRow[0]) + "'" +
                    "AND YEAR = '" + LoginToken.Year + "' AND LEAVE_CODE='PATE' ";
                if (!DbConn.ExecuteNonQuery(sql, false))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }
            }

            // Same pass for MATE rows of employees with SEX 'M'.
            sql = "SELECT DISTINCT EMPLOYEE.EMP_NO FROM EMP_LVTX,EMPLOYEE WHERE  EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO" +
                " AND EMP_LVTX.LEAVE_CODE = 'MATE' AND EMPLOYEE.SEX = 'M' AND  EMP_LVTX.[YEAR]='" + LoginToken.Year + "' ";
            dt1 = new DataTable();
            if(!DbConn.OpenTable(sql,ref dt1))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }
            foreach (DataRow drRow in dt1.Rows)
            {
                sql = "delete from EMP_LVTX where EMPCODE = '" + Lorrerex.DataUtil.Extensions.ToStringTrim(drRow[0]) + "'" +
                    "AND YEAR = '" + LoginToken.Year + "' AND LEAVE_CODE='MATE' ";
                if (!DbConn.ExecuteNonQuery(sql, false))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }
            }

            // Same pass for EMATE rows of employees with SEX 'M'.
            sql = "SELECT DISTINCT EMPLOYEE.EMP_NO FROM EMP_LVTX,EMPLOYEE WHERE  EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO" +
				" AND EMP_LVTX.LEAVE_CODE = 'EMATE' AND EMPLOYEE.SEX = 'M' AND  EMP_LVTX.[YEAR]='" + LoginToken.Year + "' ";
			dt1 = new DataTable();
			if(!DbConn.OpenTable(sql,ref dt1))
			{
				MsgBox.MsgPrompt(this, DbConn.ErrMsg);
				base.CloseDB();
				return;
			}
			foreach (DataRow drRow in dt1.Rows)
			{
				sql = "delete from EMP_LVTX where EMPCODE = '" + Lorrerex.DataUtil.Extensions.ToStringTrim(drRow[0]) + "'" +
					"AND YEAR = '" + LoginToken.Year + "' AND LEAVE_CODE='EMATE' ";
				if (!DbConn.ExecuteNonQuery(sql, false))
				{
					MsgBox.MsgPrompt(this, DbConn.ErrMsg);
					base.CloseDB();
					return;
				}
			}

            // Employees with CHILDLVE, CHILDLV or ECHILD rows in the login year who are not
            // returned by the FAMILY subquery on SON or DAUGHTER relationships. All three codes
            // are then deleted for them.
            sql = "SELECT DISTINCT EMPLOYEE.EMP_NO FROM EMP_LVTX,EMPLOYEE WHERE  EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO" +
                " AND (EMP_LVTX.LEAVE_CODE = 'CHILDLVE' or EMP_LVTX.LEAVE_CODE = 'CHILDLV' or EMP_LVTX.LEAVE_CODE = 'ECHILD') AND " +
                "   EMPLOYEE.EMP_NO NOT IN ( SELECT DISTINCT EMP_CODE FROM FAMILY WHERE RELATIONSHIP=" +
                "'SON' OR RELATIONSHIP='DAUGHTER'  )" +
                " AND  EMP_LVTX.[YEAR]='" + LoginToken.Year + "' ";
            dt1 = new DataTable();
            if (!DbConn.OpenTable(sql, ref dt1))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }
            foreach (DataRow drRow in dt1.Rows)
            {
                sql = "delete from EMP_LVTX where EMPCODE = '" + Lorrerex.DataUtil.Extensions.ToStringTrim(drRow[0]) + "'" +
                    "AND YEAR = '" + LoginToken.Year + "' AND (LEAVE_CODE='CHILDLVE' or LEAVE_CODE='CHILDLV' or LEAVE_CODE='ECHILD')";
                if (!DbConn.ExecuteNonQuery(sql, false))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    base.CloseDB();
                    return;
                }
            }

            // The employee column compared against each leave code's categories is CatMapField
            // when it is set, else CATEGORY_CODE.
            string sCatField = "CATEGORY_CODE";
            if (ELeaveSession.CatMapField != "") sCatField = ELeaveSession.CatMapField;
            // Reads every 'LEA' code together with its comma list of allowed categories.
            sql = "select CODE,CATEGORY_CODE from CODE where CATEGORY = 'LEA' order by [DESC]";
            dt1 = new DataTable();
            if(!DbConn.OpenTable(sql,ref dt1))
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }
            foreach (DataRow drRow in dt1.Rows)
            {
                string sCode = Lorrerex.DataUtil.Extensions.ToStringTrim(drRow[0]);
                string sCateg = Lorrerex.DataUtil.Extensions.ToStringTrim(drRow[1]);
                // Codes with no category list are left alone. For example, a code with "A,B" keeps
                // only the rows of employees whose category field is A or B.
                if (!string.IsNullOrEmpty(sCateg))
                {
                    sql = "delete from EMP_LVTX where LEAVE_CODE = '" + sCode + "' and YEAR = '" + LoginToken.Year +
                        "' and EMPCODE not in (select EMP_NO from EMPLOYEE where " + sCatField + " in ('"
                        + sCateg.Replace(",", "','") + "'))";
                    if (!DbConn.ExecuteNonQuery(sql, false))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        base.CloseDB();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the login employee number equals one entry of RptWebOutputAccess.
        /// Entries are compared exactly as split, without trimming.
        /// </summary>
        protected bool GetRptWebOutputAccess()
        {
            bool rt = false;
            // Splitting on commas makes each configured employee number one entry, so partial
            // matches never count.
            string[] aSA = ELeaveSession.RptWebOutputAccess.Split(',');
            for (int i = 0; i < aSA.Length; i++)
            {
                if (aSA[i] == LoginSession.EmpNo)
                {
                    rt = true;
                    break;
                }
            }
            return rt;
        }

        /// <summary>
        /// Keeps, in the order selected, the trimmed selected entries that also appear in the
        /// allowed list. An empty result means none of the selection is allowed.
        /// </summary>
        private string FilterAllowedEmp(string sSelected, string sAllowed)
        {
            string sResult = "";
            string[] aAllowed = sAllowed.Split(',');
            foreach (string sEmp in sSelected.Split(','))
            {
                // Allowed entries are compared as split, while selected entries are trimmed first.
                if (Array.IndexOf(aAllowed, sEmp.Trim()) >= 0)
                    sResult = sResult == "" ? sEmp.Trim() : sResult + "," + sEmp.Trim();
            }
            return sResult;
        }
		#endregion
    }
}
