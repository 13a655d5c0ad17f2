using System;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebSchedule;
using Lorrerex.Solution.Shared;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eLeave
{
	/// <summary>
	/// Page for the leave calendar; DbConn, OpenDB, CloseDB and ErrMsg are used here but declared
	/// in ELeaveBasePage, and since ASP.NET builds a fresh page instance for every request, the
	/// private fields below hold state for one request only.
	/// </summary>
	public class Calendar : ELeaveBasePage
	{
		#region -- Attribute --
	
		/// <summary>
		/// Controls bound from the page markup by ID; the code below only changes their visibility,
		/// styles, items, selections and text.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblQuery;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdPendingColor;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdPendingText;
        protected System.Web.UI.HtmlControls.HtmlForm go;
		protected System.Web.UI.HtmlControls.HtmlTable Table1;
		protected System.Web.UI.WebControls.Label lblPeriod;
		protected System.Web.UI.WebControls.DropDownList ddlMonth;
		protected System.Web.UI.WebControls.DropDownList ddlYear;
        protected System.Web.UI.WebControls.DropDownList ddlIndirect;
        protected System.Web.UI.WebControls.DropDownList ddlViewBy;
		protected System.Web.UI.WebControls.DropDownList ddlEmployee;
		protected System.Web.UI.WebControls.Label lblDept;
		protected System.Web.UI.WebControls.DropDownList ddlDepartment;
		protected System.Web.UI.WebControls.Label lblSection;
		protected System.Web.UI.WebControls.DropDownList ddlSection;
		protected System.Web.UI.WebControls.Label lblPending;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdRecommendedColor;
		protected System.Web.UI.HtmlControls.HtmlTableCell tdRecommendedText;
		protected System.Web.UI.WebControls.Label lblRecommended;
		protected System.Web.UI.WebControls.Label lblToday;
		/// <summary>
		/// Month calendar control: CreateCustomDays sets its SelectedDate to the first day of the
		/// shown month and colours its selected-day and weekend styles.
		/// </summary>
		protected Lorrerex.eSolution.Controls.WebCalendar Calendar2;
		/// <summary>
		/// Text such as "(By Section)" or "(By All Staff)" that GetCalSqlQuery sets to describe
		/// which staff the calendar covers; each branch there overwrites it, so the last assignment
		/// reached wins.
		/// </summary>
		private string sQueryText = string.Empty;
		/// <summary>
		/// Style text for the calendar's container; empty unless Page_Load copies a non-empty
		/// ELeaveSession.CalDivStyle into it on first load.
		/// </summary>
		public string CalDivStyle
		{
			get
			{
				return sCalDivStyle;
			}
			set
			{
				sCalDivStyle = value;
			}
		}
		private string sCalDivStyle = "";
        /// <summary>
        /// Set true by Page_Load when the CalendarWithoutLogin setting is non-empty; the ADS
        /// connection branch then overwrites every DbToken field, and GetCalSqlQuery falls back to
        /// the company-wide branch when no earlier branch applied.
        /// </summary>
        private bool bWithOutLogin = false;
        #endregion

        #region -- Web Form Designer generated code --
        /// <summary>
        /// Empty override: neither base.OnInit nor InitializeComponent is called from here.
        /// </summary>
        protected override void OnInit(EventArgs e)
		{
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ID = "go";
		}
		#endregion

        #region -- Common Code --

        /// <summary>
        /// Adapters created once per page instance; adpQuery turns saved query codes into WHERE
        /// fragments in GetCalSqlQuery, and adpLeave loads the year list and fills and sorts the
        /// drop-downs.
        /// </summary>
        private QueryAdapter adpQuery = new QueryAdapter();
        private LeaveAdapter adpLeave = new LeaveAdapter();
        private CodeAdapter adpCode = new CodeAdapter();

        public Calendar()
        {
        }

        //--- Page Load
        bool bLoadDDLEmployee = false;
        /// <summary>
        /// All three flags start false on every request; Page_Load sets them only on a first load,
        /// CreateCustomDays reads them to decide which drop-downs to fill from the staff query, and
        /// OnPreRender clears them when it is done.
        /// </summary>
        bool bLoadDDLDepartment = false;
        bool bLoadDDLSection = false;
        /// <summary>
        /// Runs before OnPreRender: it first makes sure the session holds the login and database
        /// tokens, then on first load sets up the legend, drop-down visibility and the year list,
        /// and finally empties the employee list when it is to be refilled.
        /// </summary>
        protected void Page_Load(Object sender, EventArgs e)
        {
            // A non-empty CalendarWithoutLogin setting lets the calendar open without a login,
            // building the session tokens from configuration and the chosen company instead of
            // from a login.
            if (System.Configuration.ConfigurationManager.AppSettings["CalendarWithoutLogin"] != null && System.Configuration.ConfigurationManager.AppSettings["CalendarWithoutLogin"].ToString() != "")
            {
                bWithOutLogin = true;

                // Tokens are set up only on the first GET; postbacks reuse what the session
                // already holds.
                if (!IsPostBack)
                {

                    // The company comes from the "company" query string first, then from the
                    // DefaultCompany setting; with neither, Response.Redirect(url) ends the
                    // response, so nothing below runs for that request.
                    string cpySelected = "";
                    if (!string.IsNullOrEmpty(Request.QueryString["company"]))
                        cpySelected = Request.QueryString["company"].Trim();
                    else if (System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"] != null && System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"].ToString() != "")
                        cpySelected = System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"].Trim();
                    else
                        Response.Redirect("/" + PathUtil.GetSolutionName() + "/Close.aspx");
                    // The company names its folder under Company (and its database): a name that would lead out of the folder is refused as a missing one is.
                    if (cpySelected.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0 || cpySelected.Contains("\\") || cpySelected.Trim('.') == "")
                        Response.Redirect("/" + PathUtil.GetSolutionName() + "/Close.aspx");

                    bool bAuth = true;

                    string syspath = "";

                    string indexPage = LoginSession.IndexPage;

                    // Reuses the session's LoginToken when there is one and stores a new one
                    // otherwise, so the assignments below change the object the session holds.
                    var loginToken = Session["LoginToken"] as LoginToken;
                    if (loginToken == null)
                    {
                        loginToken = new LoginToken();
                        Session["LoginToken"] = loginToken;
                    }

                    // Same pattern for DbToken; every later access reads it back through
                    // Session["DbToken"] with a cast.
                    if (Session["DbToken"] == null)
                    {
                        DbToken dbToken = new DbToken();
                        Session["DbToken"] = dbToken;
                    }

                    //coy
                    loginToken.LogCompany = cpySelected;


                    loginToken.Company = cpySelected;
                    //period
                    loginToken.Period = DateTime.Now.Date.ToString("yyyyMM");
                    // Year and month come from today's date, e.g. 15 March 2024 gives Period
                    // "202403", Year "2024" and Month "03".
                    loginToken.Year = DateTime.Now.Date.ToString("yyyy");
                    loginToken.Month = DateTime.Now.Date.ToString("MM");



                    // Debug options are copied to the database token only when their settings
                    // exist; otherwise the token keeps its own values.
                    if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                        ((DbToken)Session["DbToken"]).PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
                    if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                        ((DbToken)Session["DbToken"]).DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();



                    // ConnectionType must be configured: a missing key makes ToString throw here;
                    // its value selects a case of the switch below.
                    string connType = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();
                    string[] accInfo = new string[2];
                    // Starting user and id values for the database token; both are replaced by
                    // AccessUtil.GetAccessInfo when the DBUserFilePath and DBUser settings are
                    // both present.
                    accInfo[0] = new AESEncryption().DecryptString("");
                    accInfo[1] = new AESEncryption().DecryptString("");



                    if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
                    {
                        AccessUtil accUtil = new AccessUtil();
                        // GetAccessInfo receives the database root, the user file path, the
                        // company and the DBUser key, and its result is read as [0] user and [1]
                        // id by the switch below.
                        accInfo = accUtil.GetAccessInfo(ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim(),
                            ConfigurationManager.AppSettings["DBUserFilePath"].ToString(), cpySelected, ConfigurationManager.AppSettings["DBUser"].ToString());
                    }


                    // Starting database root; the AD branch or a company-specific key can replace
                    // it before the database path is built.
                    string strDBPath = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();

                    // if has AD Sign On
                    if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1" && bAuth)
                    {
                        if (ConfigurationManager.AppSettings["ADAdvDBRoot"] != null)
                            strDBPath = ConfigurationManager.AppSettings["ADAdvDBRoot"].ToString();
                        //check if AD Root based on company.
                        if (ConfigurationManager.AppSettings[cpySelected + "-ADAdvDBRoot"] != null && string.IsNullOrEmpty(syspath))
                            strDBPath = ConfigurationManager.AppSettings[cpySelected + "-ADAdvDBRoot"].ToString();
                        //check if system path is existed.
                        if (!string.IsNullOrEmpty(syspath))
                        {
                            strDBPath = strDBPath + "\\" + syspath;
                        }

                        if (ConfigurationManager.AppSettings["ADInterface"] != null && ConfigurationManager.AppSettings["ADInterface"].ToString() == "1" && loginToken.EmpNo == "")
                            indexPage = "ADIndex.aspx";
                    }
                    else
                    {
                        //check if system path is existed.
                        if (!string.IsNullOrEmpty(syspath))
                        {
                            strDBPath = strDBPath + "\\" + syspath;
                        }

                        //check if AD Root based on company.
                        if (ConfigurationManager.AppSettings[cpySelected + "-AdvDBRoot"] != null)
                        {
                            strDBPath = ConfigurationManager.AppSettings[cpySelected + "-AdvDBRoot"].ToString();
                        }
                    }


                    // Fills the session's DbToken for the configured connection type; an unknown
                    // type matches no case and leaves the token as it was.
                    switch (connType)
                    {
                        // Inside this block bWithOutLogin is true, so every test here passes and
                        // each field is overwritten on every first load; the database is the
                        // company's file under the root, e.g. root R and company C1 give
                        // R\Company\C1\C1.add, and parameters use the ":" prefix.
                        case "ADS":
                            if (((DbToken)Session["DbToken"]).Server == String.Empty || bWithOutLogin)
                            {
                                ((DbToken)Session["DbToken"]).Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                            }
                            if (((DbToken)Session["DbToken"]).Database == String.Empty || bWithOutLogin)
                            {
                                ((DbToken)Session["DbToken"]).Database = strDBPath + "\\Company\\" + cpySelected + "\\" + cpySelected + ".add";
                            }
                            if (((DbToken)Session["DbToken"]).User == String.Empty || bWithOutLogin)
                            {
                                ((DbToken)Session["DbToken"]).User = accInfo[0];
                            }
                            if (((DbToken)Session["DbToken"]).Id == String.Empty || bWithOutLogin)
                            {
                                ((DbToken)Session["DbToken"]).Id = accInfo[1];
                            }
                            if (((DbToken)Session["DbToken"]).DbSource == 0 || bWithOutLogin)
                            {
                                ((DbToken)Session["DbToken"]).DbSource = (int)DbSource.Local;
                            }
                            ((DbToken)Session["DbToken"]).ParamSyntax = ":";
                            break;
                        // Fields are replaced only when still empty or when the request carries
                        // link=1; the source is marked Remote and ParamSyntax is left as it was.
                        case "ADSOLEDB":
                            if (((DbToken)Session["DbToken"]).Server == String.Empty || Request["link"] == "1")
                            {
                                ((DbToken)Session["DbToken"]).Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                            }
                            if (((DbToken)Session["DbToken"]).Database == String.Empty || Request["link"] == "1")
                            {
                                ((DbToken)Session["DbToken"]).Database = strDBPath + "\\Company\\" + cpySelected + "\\" + cpySelected + ".add";
                            }
                            if (((DbToken)Session["DbToken"]).User == String.Empty || Request["link"] == "1")
                            {
                                ((DbToken)Session["DbToken"]).User = accInfo[0];
                            }
                            if (((DbToken)Session["DbToken"]).Id == String.Empty || Request["link"] == "1")
                            {
                                ((DbToken)Session["DbToken"]).Id = accInfo[1];
                            }
                            if (((DbToken)Session["DbToken"]).DbSource == 0 || Request["link"] == "1")
                            {
                                ((DbToken)Session["DbToken"]).DbSource = (int)DbSource.Remote;
                            }
                            break;
                        // For SQL the database name is the company itself, the server and
                        // credentials come from the SqlServer, SqlUser and SqlPassword settings,
                        // and parameters use the "@" prefix.
                        case "SQL":
                            if (((DbToken)Session["DbToken"]).Server == String.Empty || Request["link"] == "1")
                            {
                                ((DbToken)Session["DbToken"]).Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                            }
                            if (((DbToken)Session["DbToken"]).Database == String.Empty || Request["link"] == "1")
                            {
                                ((DbToken)Session["DbToken"]).Database = cpySelected;
                            }
                            if (((DbToken)Session["DbToken"]).User == String.Empty || Request["link"] == "1")
                            {
                                ((DbToken)Session["DbToken"]).User = ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                            }
                            if (((DbToken)Session["DbToken"]).Id == String.Empty || Request["link"] == "1")
                            {
                                ((DbToken)Session["DbToken"]).Id = ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
                            }
                            if (((DbToken)Session["DbToken"]).DbSource == 0 || Request["link"] == "1")
                            {
                                ((DbToken)Session["DbToken"]).DbSource = (int)DbSource.SQL;
                            }
                            ((DbToken)Session["DbToken"]).ParamSyntax = "@";

                            break;
                    }


                }
            }
            else if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                // In normal login mode a request whose session lacks either token goes to the
                // timeout page; Redirect(url) ends the response there.
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            // One-time setup of the legend and filters; on postbacks the controls keep their state
            // from view state.
            if (!IsPostBack)
            {
                // Legend captions for the two cell colours used in CreateCustomDays.
                lblPending.Text = "Leave Pending";
                lblRecommended.Text = "Leave Recommended";

                // The pending legend shows the same colour CreateCustomDays gives pending cells:
                // CalPendColor when set, else pink.
                if (ELeaveSession.CalPendColor != "")
                    tdPendingColor.Style.Add("background-color", ELeaveSession.CalPendColor);
                else
                    tdPendingColor.Style.Add("background-color", "pink");

                // EmpSupCal "1" forces employee access for this calendar, sending GetCalSqlQuery
                // into its "emp" branch.
                if (ELeaveSession.EmpSupCal == "1") LoginSession.ELeaveAccess = "emp";
                // The recommended legend cells are shown only when CalShowLegend is "1".
                if (ELeaveSession.CalShowLegend == "1")
                {
                    tdRecommendedColor.Visible = true;
                    tdRecommendedText.Visible = true;
                }
                // CalShowDDLEmp decides visibility here, but the MyCal test below sets
                // bLoadDDLEmployee again, so that later test decides whether the list is refilled.
                if (ELeaveSession.CalShowDDLEmp == "1")
                {
                    ddlEmployee.Visible = true;
                    bLoadDDLEmployee = true;
                }
                else
                    bLoadDDLEmployee = false;

                // Department filter: "1" and "2" both show the list; CreateCustomDays later puts
                // "All Department" on top for "2" and a blank item for "1".
                if (ELeaveSession.CalShowDDLDep == "1" || ELeaveSession.CalShowDDLDep == "2")
                {
                    bLoadDDLDepartment = true;
                    ddlDepartment.Visible = true;
                    lblDept.Visible = true;
                }

                // Section filter follows the same "1"/"2" rule, with "All Section" as the top item
                // for "2".
                if (ELeaveSession.CalShowDDLSec == "1" || ELeaveSession.CalShowDDLSec == "2")
                {
                    bLoadDDLSection = true;
                    ddlSection.Visible = true;
                    lblSection.Visible = true;
                }

                // A non-empty session style replaces the empty default of CalDivStyle.
                if (!string.IsNullOrEmpty(ELeaveSession.CalDivStyle)) CalDivStyle = ELeaveSession.CalDivStyle;

                // My-calendar mode: the list holds only the user's own number, which becomes the
                // selected value, so GetCalSqlQuery takes its single-employee branch; the false
                // flag keeps the list from being cleared and refilled.
                if (ELeaveSession.MyCal == "1")
                {
                    ddlEmployee.Items.Clear();
                    ddlEmployee.Items.Add(LoginSession.EmpNo);
                    bLoadDDLEmployee = false;
                }
                else
                    bLoadDDLEmployee = true;

                // Shows the view-by filter and selects its default: DIVISION maps to "0",
                // DEPARTMENT to "1" and TEAM to "2", the values GetCalSqlQuery tests; any other
                // default leaves the list's own selection.
                if (ELeaveSession.EcalFilter == "1")
                {
                    ddlViewBy.Visible = true;
                    if (ELeaveSession.EcalDefFilter.ToUpper().Trim() == "DIVISION") ddlViewBy.SelectedValue = "0";
                    else if (ELeaveSession.EcalDefFilter.ToUpper().Trim() == "DEPARTMENT") ddlViewBy.SelectedValue = "1";
                    else if (ELeaveSession.EcalDefFilter.ToUpper().Trim() == "TEAM") ddlViewBy.SelectedValue = "2";
                }


                // Open DB
                OpenDB();




                // The year list is rebuilt from OpenTableLeaveSet in mode 4, each PERIOD value
                // serving as both value and text; CreateCustomDays converts these values to
                // integers, so they must be numeric.
                ddlYear.Items.Clear();
                DataTable dtYear = new DataTable();
                // On failure the adapter's message goes to ErrMsg, the database is closed and
                // Page_Load returns early, which also skips the employee-list reset below.
                if (!adpLeave.OpenTableLeaveSet(ref DbConn, "", ref dtYear, 4))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                foreach (DataRow dr in dtYear.Rows)
                {
                    ListItem lst = new ListItem();
                    lst.Value = dr["PERIOD"].ToString().Trim();
                    lst.Text = dr["PERIOD"].ToString().Trim();
                    ddlYear.Items.Add(lst);
                }

                // The year table is no longer needed once its values are copied into the list.
                dtYear.Dispose();

                // Closed here because CreateCustomDays opens its own connection during
                // OnPreRender.
                CloseDB();
            }

            // When the list is to be refilled (first load only), it is reduced to one blank item;
            // that blank is selected, so GetCalSqlQuery does not take the single-employee branch,
            // and CreateCustomDays appends the staff after it.
            if (bLoadDDLEmployee)
            {
                ddlEmployee.Items.Clear();
                ddlEmployee.Items.Add("");
            }
        }


        /// <summary>
        /// Returns true when the employee has approved leave ('Y') dated today, given as
        /// yyyy-MM-dd; a null number is treated as empty and quotes are doubled; false means either
        /// no such row or a failed query, in which case the error is shown and the database closed.
        /// </summary>
        private bool chkTodayLeave(string emp_no)
        {
            string sql;
            sql = "select EMPCODE from LEAV_TRX where EMPCODE = '" + (emp_no ?? "").Replace("'", "''") + "' and DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' and APPROVED = 'Y'";

            // OpenTable stores the result in DbConn.dbDataSet under the name "hasLeave", from
            // where the next line reads it.
            bool bRet = DbConn.OpenTable(sql, "hasLeave");
            DataTable dtCal = DbConn.dbDataSet.Tables["hasLeave"];

            if (bRet == false)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            else
            {
                if (dtCal.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
        }
        

        /// <summary>
        /// Runs after Page_Load and any postback event handlers, so the year, month, department and
        /// view selections the user just changed are in place when the month is rebuilt; any
        /// exception is shown with MsgPrompt instead of failing the page.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            try
            {
                base.OnPreRender(e);

                // The indirect-view list appears only for supervisors with CalIndirect "1"; its
                // selection comes back from LoginSession.IndirectView, which
                // ddlIndirect_SelectedIndexChanged stores.
                if (ELeaveSession.CalIndirect == "1" && LoginSession.ELeaveAccess == "sup")
                {
                    ddlIndirect.Visible = true;
                    // IndirectView is converted to an index; a non-numeric value throws and goes
                    // to the catch below, skipping the script registration.
                    ddlIndirect.SelectedIndex = Convert.ToInt16(LoginSession.IndirectView);
                }

                // build and register custom days
                CustomDays myDays = GetCustomDays();
                // Day data is registered as a script block only when at least one day was added;
                // the customDays.js include that follows reads it in the browser, and each key
                // registers its block once per page.
                if (myDays.Count > 0)
                    Page.RegisterClientScriptBlock("MyDaysData", myDays.ToString());

                // include our script file
                Page.RegisterClientScriptBlock("MyDaysFile", "\n\r" + "<script language=\"javascript\" src=\"customDays.js\"></script>" + "\n\r");

                // Clears the first-load flags so that no later build in this request refills the
                // drop-downs.
                bLoadDDLEmployee = false;
                bLoadDDLDepartment = false;
                bLoadDDLSection = false;
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this, ex.Message);
            }
        }

        /// <summary>
        /// Always builds a fresh set through CreateCustomDays, which also stores it in
        /// Session["customDays"]; the result is null when building failed.
        /// </summary>
        private CustomDays GetCustomDays()
        {
            CustomDays myDays = Session["customDays"] as CustomDays;
            myDays = CreateCustomDays();
            return myDays;
        }
        //
        //  creates a CustomDays class containing an array of
        //  custom days
        //
        private CustomDays CreateCustomDays()
        {
            // The whole build sits in one try: any exception, such as a non-numeric year in
            // Convert.ToInt32, is shown, the database closed and null returned.
            try
            {
                string strYear, strMonth;
                // First load starts from the session's year and month, with "now" settings
                // switching to today; a postback takes whatever the year and month lists hold,
                // e.g. 2023 and 7.
                if (!IsPostBack)
                {
                    strYear = LoginSession.Year;
                    strMonth = LoginSession.Month;
                    if (ELeaveSession.ViewCalYear == "now")
                    {
                        strYear = DateTime.Now.Year.ToString();
                    }
                    if (ELeaveSession.ViewCalMonth == "now")
                    {
                        strMonth = DateTime.Now.Month.ToString();
                    }
                    
                }
                else
                {
                    strYear = ddlYear.SelectedValue;
                    strMonth = ddlMonth.SelectedValue;
                }

                // Selects the year item whose value equals the chosen year as an integer, so
                // "2024" and " 2024" match alike; when none matches, the list keeps its current
                // selection, which for a freshly filled list is its first item.
                for (int i = 0; i < ddlYear.Items.Count; i++)
                    if (Convert.ToInt32(ddlYear.Items[i].Value.Trim()) == Convert.ToInt32(strYear))
                    {
                        ddlYear.SelectedValue = ddlYear.Items[i].Value;
                        break;
                    }

                // Same integer match for the month, so "7" and "07" select the same item.
                for (int i = 0; i < ddlMonth.Items.Count; i++)
                    if (Convert.ToInt32(ddlMonth.Items[i].Value.Trim()) == Convert.ToInt32(strMonth))
                    {
                        ddlMonth.SelectedValue = ddlMonth.Items[i].Value;
                        break;
                    }

                // The control shows the first day of the chosen month as its selected date, which
                // the colouring at the end of this method relies on.
                Calendar2.SelectedDate = new DateTime(Convert.ToInt32(ddlYear.SelectedValue.Trim()), Convert.ToInt32(ddlMonth.SelectedValue.Trim()), 1);

                CustomDays myDays = new CustomDays();

                // connect to the DB
                OpenDB();

                // Month bounds, e.g. 2024 and 2 give 1 Feb to 29 Feb 2024; adding a month and
                // stepping back a day handles 28, 29, 30 and 31-day months alike.
                int iYear = Convert.ToInt32(ddlYear.SelectedValue.Trim());
                int iMonth = Convert.ToInt32(ddlMonth.SelectedValue.Trim());

                DateTime dtStart = new DateTime(iYear, iMonth, 1);
                DateTime dtEnd = dtStart.AddMonths(1).AddDays(-1);

                string sqlQuery = string.Empty;
                string queryDDl = string.Empty;
                // Working values for the row and day loops; each is reset at the top of its loop
                // so nothing carries over from the previous row or day.
                string sql, sqlTmp, strDay, strDayColor, strPath, strBgColor, strReason, strRef, strAlias, strTROP,
                    strApprove, strTimeFrom, strTimeTo, strHRRecommend, strEmpNo, strDept, strAmPm, strCancelFlag;
                bool bRet;
                bool bUrgent;
                string strID;
                int iTotalLeave;
                DateTime dtFrom;
                bool bOneLineLimit;
                int iTotalEmp;
                DataTable dtLeavTrx;
                LeaveItemList itemsLeave;
                string strState;
                DataTable dtPublicHoliday;
                DataTable dtOffDay;
                string strEmpName, strLvCode;
                string strColorToogle, strListLeave, newSec;
                DataTable dtTransaction;
                double dDay, dHour;

                iTotalEmp = 0;
                strReason = string.Empty;
                strRef = string.Empty;
                strAlias = string.Empty;
                strLvCode = string.Empty;
                strTimeFrom = string.Empty;
                strTimeTo = string.Empty;
                strHRRecommend = string.Empty;
                strEmpNo = string.Empty;
                strDept = string.Empty;
                strAmPm = string.Empty;
                strCancelFlag = string.Empty;
                strID = string.Empty;
                bUrgent = false;
                bOneLineLimit = false;
                strApprove = string.Empty;
                bRet = false;
                iTotalLeave = 0;
                strEmpName = string.Empty;
                dDay = 0;
                dHour = 0;

                dtTransaction = new DataTable();

                // GetCalSqlQuery fills the leave query, the staff query and iTotalEmp for the
                // user's access; on false its message is in ErrMsg.
                if (!GetCalSqlQuery(ref iTotalEmp, ref sqlQuery, ref queryDDl))
                {
                    MsgBox.MsgPrompt(this, ErrMsg);
                    CloseDB();
                    return null;
                }

                // The staff query is empty in the single-employee branches, which leaves iTotalEmp
                // at the 1 that GetCalSqlQuery set.
                if (queryDDl != "")
                {
                    dtTransaction = new DataTable();
                    // This overload fills the local table directly instead of a named table in
                    // dbDataSet.
                    if (!DbConn.OpenTable(queryDDl, ref dtTransaction))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return null;
                    }
                    // Each staff row can add an employee, a department and a section to the
                    // drop-downs, and every row adds one to the staff count.
                    foreach (DataRow dr in dtTransaction.Rows)
                    {
                        // Employees are added only on first load; FillDDLEmployee receives number,
                        // alias and name.
                        if (bLoadDDLEmployee)
                        {
                            adpLeave.FillDDLEmployee(dr["EMP_NO"].ToString().Trim(),
                                dr["EMP_ALIAS"].ToString().Trim(), dr["EMP_NAME"].ToString().Trim(), ref ddlEmployee);
                        }
                        if (bLoadDDLDepartment)
                        {
                            // bOneLineLimit is reused here to mean "code not yet listed": a linear
                            // scan clears it on a match, so rows with departments D1, D2, D1 add
                            // D1 and D2 once each.
                            bOneLineLimit = true;
                            for (int i = 0; i < ddlDepartment.Items.Count; i++)
                                if (ddlDepartment.Items[i].Value == dr["DEPARTMENT_CODE"].ToString().Trim())
                                    bOneLineLimit = false;

                            if (bOneLineLimit) adpLeave.FillDDLFromCodeTbl(dr["DEPARTMENT_CODE"].ToString().Trim(),
                                dr["DEPARTMENT_NAME"].ToString().Trim(), ref ddlDepartment);
                        }
                        if (bLoadDDLSection)
                        {
                            // Same de-duplication for section codes.
                            bOneLineLimit = true;
                            for (int i = 0; i < ddlSection.Items.Count; i++)
                                if (ddlSection.Items[i].Value == dr["SECTION_CODE"].ToString().Trim())
                                    bOneLineLimit = false;

                            if (bOneLineLimit) adpLeave.FillDDLFromCodeTbl(dr["SECTION_CODE"].ToString().Trim(),
                                dr["SECTION_NAME"].ToString().Trim(), ref ddlSection);
                        }
                        // The count of staff rows becomes the denominator of each day's count,
                        // e.g. 25 staff rows give "x/25".
                        iTotalEmp++;
                    }
                }
                // Sorting happens before the top item is inserted, so the blank or "All
                // Department" entry stays first; its empty value means no department filter both
                // in GetCalSqlQuery and in the day loop below.
                if (bLoadDDLDepartment)
                {
                    adpLeave.SortDDL(ref ddlDepartment);
                    if (ELeaveSession.CalShowDDLDep == "2")
                    {
                        ListItem lstE = new ListItem("All Department", "");
                        ddlDepartment.Items.Insert(0, lstE);
                    }
                    else
                    {
                        ddlDepartment.Items.Insert(0, "");
                    }
                    // Setting SelectedValue to a value no item holds throws
                    // ArgumentOutOfRangeException; the empty catch keeps the top item selected. On
                    // first load the list was still empty when GetCalSqlQuery ran, so the leave
                    // query has no department filter and the day loop filters by the value chosen
                    // here.
                    try { ddlDepartment.SelectedValue = LoginSession.EmpDepartment; }
                    catch { }
                }
                // Section list handled like the department list, selecting the user's own section
                // when it is present.
                if (bLoadDDLSection)
                {
                    adpLeave.SortDDL(ref ddlSection);
                    if (ELeaveSession.CalShowDDLSec == "2")
                    {
                        ListItem lstE = new ListItem("All Section", "");
                        ddlSection.Items.Insert(0, lstE);
                    }
                    else
                    {
                        ddlSection.Items.Insert(0, "");
                    }
                    try { ddlSection.SelectedValue = LoginSession.EmpSection; }
                    catch { }
                }

                // Get leave transactions
                itemsLeave = new LeaveItemList();
                // Leave rows for the month come back ordered by date, alias and name, which the
                // per-day employee count below relies on.
                bRet = DbConn.OpenTable(sqlQuery, "dtLeavTrx_Employee");
                dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx_Employee"];
                if (!bRet)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }

                // Every value is reset per row so that a null column never inherits the previous
                // row's value.
                foreach (DataRow dr in dtLeavTrx.Rows)
                {
                    strID = string.Empty;
                    strEmpNo = string.Empty;
                    strAlias = string.Empty;
                    strDept = string.Empty;
                    dtFrom = new DateTime(2000, 1, 1);
                    strLvCode = string.Empty;
                    dDay = 0;
                    dHour = 0;
                    strAmPm = string.Empty;
                    strApprove = string.Empty;
                    strReason = string.Empty;
                    strRef = string.Empty;
                    strTimeFrom = string.Empty;
                    strTimeTo = string.Empty;
                    strHRRecommend = string.Empty;
                    strCancelFlag = string.Empty;
                    bUrgent = false;

                    // The alias starts as the employee number and is replaced by a non-empty
                    // EMP_ALIAS; with AliasSurname "1" the surname is appended, e.g. "AL" and
                    // "SMITH" give "AL SMITH".
                    if (!dr.IsNull("EMPCODE"))
                    {
                        strEmpNo = dr["EMPCODE"].ToString().Trim();
                        strAlias = dr["EMPCODE"].ToString().Trim();
                        if (!dr.IsNull("EMP_ALIAS"))
                        {
                            if (!string.IsNullOrEmpty(dr["EMP_ALIAS"].ToString().Trim()))
                            {
                                strAlias = dr["EMP_ALIAS"].ToString().Trim();
                                if (ELeaveSession.AliasSurname == "1") strAlias = strAlias + " " + dr["SURNAME"].ToString().Trim();
                            }
                        }
                        strEmpName = dr["EMP_NAME"].ToString().Trim();
                    }
                    // A row with no DATE gets 1 Jan 2000, so it matches no day unless that month
                    // is displayed.
                    if (!dr.IsNull("DATE")) dtFrom = Convert.ToDateTime(dr["DATE"]).Date;
                    if (!dr.IsNull("LEAVE_CODE")) strLvCode = dr["LEAVE_CODE"].ToString().Trim();
                    // Null DAY or HOUR stay 0, which keeps the row off the calendar through the
                    // test below.
                    if (!dr.IsNull("DAY")) dDay = Convert.ToDouble(dr["DAY"]);
                    if (!dr.IsNull("HOUR")) dHour = Convert.ToDouble(dr["HOUR"]);
                    if (!dr.IsNull("AM_PM")) strAmPm = dr["AM_PM"].ToString().Trim();
                    if (!dr.IsNull("APPROVED")) strApprove = dr["APPROVED"].ToString().Trim();
                    if (!dr.IsNull("ID")) strID = dr["ID"].ToString().Trim();
                    if (!dr.IsNull("DEPARTMENT_CODE")) strDept = dr["DEPARTMENT_CODE"].ToString().Trim();

                    // Only rows with a positive day or hour count become items, and each one costs
                    // a further EMPLEAVE lookup by its ID for the remarks, reference, flags and
                    // times.
                    if (dDay > 0 || dHour > 0)
                    {
                        sql = "select REMARKS,REFERENCE,HR_RECOMMEND,CANCEL_FLAG,TIMEIN,TIMEOUT,ISURGENT from EMPLEAVE where ID = " + strID;
                        DataTable dtLeave = new DataTable();
                        if (!DbConn.OpenTable(sql, ref dtLeave))
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return null;
                        }
                        if (dtLeave.Rows.Count > 0)
                        {
                            DataRow drLeave = dtLeave.Rows[0];
                            if (!drLeave.IsNull("HR_RECOMMEND")) strHRRecommend = drLeave["HR_RECOMMEND"].ToString().Trim();
                            // Remarks and reference feed only the pop-up table, so they are read
                            // only when pop-ups are enabled.
                            if (ELeaveSession.HidCalPopUp != "1")
                            {
                                // Double quotes become apostrophes and the text is HTML-encoded
                                // before line breaks turn into <br/>, so the break tags survive
                                // encoding while everything else in the remark is escaped.
                                if (!drLeave.IsNull("REMARKS")) strReason = HttpUtility.HtmlEncode(drLeave["REMARKS"].ToString().Trim().Replace("\"", "'")).Replace(Environment.NewLine, "<br/>");
                                if (!drLeave.IsNull("REFERENCE")) strRef = HttpUtility.HtmlEncode(drLeave["REFERENCE"].ToString().Trim().Replace("\"", "'")).Replace(Environment.NewLine, "<br/>");
                            }
                            if (!drLeave.IsNull("CANCEL_FLAG")) strCancelFlag = drLeave["CANCEL_FLAG"].ToString().Trim();
                            if (!drLeave.IsNull("TIMEIN")) strTimeFrom = drLeave["TIMEIN"].ToString().Trim();
                            if (!drLeave.IsNull("TIMEOUT")) strTimeTo = drLeave["TIMEOUT"].ToString().Trim();
                            // The urgent flag is compared as lower-case text, so a value printed
                            // as "True" counts as urgent.
                            if (!drLeave.IsNull("ISURGENT")) bUrgent = drLeave["ISURGENT"].ToString().Trim().ToLower() == "true";
                        }
                        // Items are kept in reading order, which is the order of the leave query.
                        itemsLeave.AddItem(strID, strEmpNo, strAlias, strEmpName, strDept, dtFrom, strLvCode, dDay, dHour, strAmPm,
                            strApprove, strReason, strRef, strTimeFrom, strTimeTo, strHRRecommend, strCancelFlag, bUrgent);
                    }
                }

                // Holidays follow the state of the logged-in employee, not of each employee
                // listed; the state is upper-cased for the comparisons below.
                strState = "";
                sql = "select STATE from EMPLOYMT where EMP_NO = '" + LoginSession.EmpNo + "'";
                bRet = DbConn.OpenTable(sql, "dtEmploymt");

                DataTable dtEmployment = DbConn.dbDataSet.Tables["dtEmploymt"];
                if (!bRet)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }
                if (dtEmployment.Rows.Count > 0)
                    strState = dtEmployment.Rows[0]["STATE"].ToString().ToUpper().Trim();

                // Holidays cover the whole selected year: with no state or "NONE" only state-less
                // rows are read, otherwise that state's rows; ordering by date and description
                // lets the day loop stop early.
                PublicHolidayList publicHoliday = new PublicHolidayList();

                // Get PublicHoliday
                if (strState == "" || strState == "NONE")
                    sql = "select [DATE],[DESC] from [PUBLIC] where [DATE] >= '" + ddlYear.SelectedValue.Trim() + "-01-01' and [DATE] <= '"
                       + ddlYear.SelectedValue.Trim() + "-12-31'  and (STATE = '' or state is null or STATE = 'NONE') and DATE IS NOT NULL order by DATE,[DESC]";
                else
                    sql = "select [DATE],[DESC] from [PUBLIC] where [DATE] >= '" + ddlYear.SelectedValue.Trim() + "-01-01' and [DATE] <= '"
                       + ddlYear.SelectedValue.Trim() + "-12-31' and STATE = '" + strState.Replace("'", "''") + "' and DATE IS NOT NULL order by DATE,[DESC]";

                // As with every query in this method, a failure shows the error, closes the
                // database and returns null.
                bRet = DbConn.OpenTable(sql, "dtPublic");
                dtPublicHoliday = DbConn.dbDataSet.Tables["dtPublic"];
                if (!bRet)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }

                // DATE IS NOT NULL in the query keeps the conversion here from meeting a null.
                foreach (DataRow dr in dtPublicHoliday.Rows)
                    publicHoliday.AddItem(Convert.ToDateTime(dr["DATE"]).Date, dr["DESC"].ToString().Trim());

                // Get DayOff
                OffDayList dayOffList = new OffDayList();

                // Off days are the logged-in employee's calendar entries for the shown month only,
                // ordered by date for the early exit in the day loop.
                sql = "select DATE,WORKCODE from EMP_CLD where EMP_NO = '" + LoginSession.EmpNo
                    + "' and [DATE] >= '" + dtStart.Year.ToString() + "-" + Str.PendZero(dtStart.Month.ToString()) + "-01' and [DATE] <= '"
                    + dtEnd.Year.ToString() + "-" + Str.PendZero(dtEnd.Month.ToString()) + "-" + Str.PendZero(dtEnd.Day.ToString()) + "' order by DATE";

                bRet = DbConn.OpenTable(sql, "dtOffDay");
                dtOffDay = DbConn.dbDataSet.Tables["dtOffDay"];
                if (!bRet)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return null;
                }

                foreach (DataRow dr in dtOffDay.Rows)
                    dayOffList.AddItem(Convert.ToDateTime(dr["DATE"]).Date, dr["WORKCODE"].ToString().Trim());


                // With CalShowOff "1" the off-day codes colour the days; otherwise weekends are
                // coloured yellow through the control's styles and the selected day (the 1st) is
                // yellow only when it falls on a weekend.
                if (ELeaveSession.CalShowOff == "1")
                {
                }
                else
                {
                    Calendar2.Layout.SelectedDayStyle.BackColor = Color.Transparent;

                    if (Calendar2.SelectedDate.DayOfWeek == DayOfWeek.Saturday || Calendar2.SelectedDate.DayOfWeek == DayOfWeek.Sunday)
                        Calendar2.Layout.SelectedDayStyle.BackColor = Color.Yellow;
                    Calendar2.Layout.WeekendDayStyle.BackColor = Color.Yellow;
                }
               

                // now create 31 +/- total days - start at the 1st and add them to the CustomDays class
                sqlTmp = string.Empty;
                strDay = string.Empty;
                strDayColor = string.Empty;
                strPath = string.Empty;
                strBgColor = string.Empty;
                strTROP = string.Empty;
                strColorToogle = string.Empty;
                strListLeave = string.Empty;
                newSec = string.Empty;
                iTotalLeave = 0;
                if (dtStart <= dtEnd)
                {
                    // The loop advances dtStart itself, so after it dtStart lies past the month's
                    // end; the selected-day colouring below rebuilds it from
                    // Calendar2.SelectedDate.
                    for (; dtStart <= dtEnd; dtStart = dtStart.AddDays(1))
                    {
                        // Per-day values are reset, and strState is reused from here on to hold
                        // the day's holiday text.
                        strDay = string.Empty;
                        strPath = string.Empty;
                        strDayColor = string.Empty;
                        strBgColor = string.Empty;
                        strState = string.Empty;
                        newSec = string.Empty;

                        iTotalLeave = 0;

                        // Scans the date-ordered off days and stops at the first later date; a
                        // work code "O" turns the day yellow and any other code leaves it
                        // uncoloured.
                        if (ELeaveSession.CalShowOff == "1")
                        {
                            foreach (OffDay od in dayOffList)
                            {
                                if (od.Date == dtStart)
                                {
                                    if (od.Day == "O") strDayColor = "Yellow";
                                    else strDayColor = "";
                                }
                                else if (od.Date > dtStart)
                                {
                                    break;
                                }
                            }
                        }
                        // When two holidays share a date, the last one in description order
                        // supplies the text, since each match overwrites strState.
                        foreach (PublicHoliday ph in publicHoliday)
                        {
                            if (ph.Date == dtStart)
                                strState = ph.Day;
                            else if (ph.Date > dtStart)
                                break;
                        }

                        // Builds the pop-up table header: Name, Leave, Day/Hour and Reason, plus
                        // Reference unless CalShowRef is "-1" and Time Range when CalShowTime is
                        // "1"; the row cells below test the same settings so the columns line up.
                        if (ELeaveSession.HidCalPopUp != "1"){
                            // The row colour starts at E9E6F2 so that the first row flips to
                            // FFFFFF and the rows alternate from there.
                            strColorToogle = "E9E6F2";
                            strListLeave= "<table width='600' cellSpacing='1' cellPadding='3' border='1'>";
                            strListLeave += "<tr><td class='SmallFontBold' style='width:110;text-align:center;background-color:LIGHTGREY;'>Name</td>";
                            strListLeave += "    <td class='SmallFontBold' style='width:75;text-align:center;background-color:LIGHTGREY;'>Leave</td>";
                            strListLeave += "    <td class='SmallFontBold' style='width:75;text-align:center;background-color:LIGHTGREY;'>Day/Hour</td>";
                            strListLeave += "    <td class='SmallFontBold' style='width:170;text-align:center;background-color:LIGHTGREY;'>Reason</td>";
                            if(ELeaveSession.CalShowRef!="-1") strListLeave += "    <td class='SmallFontBold' style='width:170;text-align:center;background-color:LIGHTGREY;'>Reference</td>";
                            if(ELeaveSession.CalShowTime=="1")  strListLeave += "    <td class='SmallFontBold' style='width:170;text-align:center;background-color:LIGHTGREY;'>Time Range</td>";
                            strListLeave += "</tr>";
                        }

                        // Every item is checked against every day, so the work grows with items
                        // times days in the month.
                        foreach (LeaveItem li in itemsLeave)
                        {
                            if (li.Date == dtStart)
                            {
                                strLvCode = li.LeaveCode;
                                // With ShowUrgent "1" an urgent leave shows its code with " (UL)"
                                // appended, e.g. "X (UL)".
                                if (ELeaveSession.ShowUrgent == "1" && li.IsUrgent) strLvCode += " (UL)";

                                // Employees see no leave code at all when HidECalLv is "1".
                                if (LoginSession.ELeaveAccess == "emp" && ELeaveSession.HidECalLv == "1")
                                    strLvCode = "";

                                // An alias equal to the employee number means no alias was stored,
                                // so the name is shown instead; CalShowName "1" always shows the
                                // name; the result is HTML-encoded.
                                strAlias = li.EmpAlias;
                                if (strAlias == li.EmpNo) strAlias = li.EmpName;
                                if (ELeaveSession.CalShowName == "1") strAlias = li.EmpName;
                                strAlias = HttpUtility.HtmlEncode(strAlias);

                                strTROP = "";
                                // A half-day marker becomes a suffix, e.g. "AM" gives " (AM)".
                                if (li.AMPM != "")
                                    strTROP = " (" + li.AMPM + ")";

                                // Reason and reference were encoded when read, so they are only
                                // wrapped in brackets here.
                                strReason = "";
                                if (li.Reason != "")
                                    strReason = " [" + li.Reason + "]";

                                strRef = "";
                                if (li.Reference != "")
                                    strRef = " [" + li.Reference + "]";

                                // Cell colour: with CalPendColor set, approval "c" with HR
                                // recommendation "0" uses that colour, while any other "c" or an
                                // empty approval uses pink; without CalPendColor, "c" or empty
                                // gives pink; any other approval value gives no colour.
                                strBgColor = "";
                                if (ELeaveSession.CalPendColor != "")
                                {
                                    if (li.Approved == "c" && li.HRRecommend == "0") strBgColor = " bgcolor='" + ELeaveSession.CalPendColor + "'";
                                    else if (li.Approved == "c" || String.IsNullOrEmpty(li.Approved)) strBgColor = " bgcolor='pink'";
                                }
                                else if (li.Approved == "c" || String.IsNullOrEmpty(li.Approved)) strBgColor = " bgcolor='pink'";


                                // bOneLineLimit now means "show this item": with the department
                                // list visible and a department selected, only items of that
                                // department pass; otherwise every item passes.
                                bOneLineLimit = false;
                                if (ddlDepartment.Visible)
                                {
                                    if (ddlDepartment.SelectedValue != "")
                                    {
                                        if (li.Dept == ddlDepartment.SelectedValue)
                                            bOneLineLimit = true;
                                    }
                                    else
                                        bOneLineLimit = true;
                                }
                                else
                                    bOneLineLimit = true;

                                if (bOneLineLimit)
                                {
                                    if (ELeaveSession.HidCalPopUp != "1"){
                                        // Alternates the pop-up row colour between the two values.
                                        if (strColorToogle == "FFFFFF") strColorToogle = "E9E6F2";
                                        else strColorToogle = "FFFFFF";
                                        strListLeave = strListLeave + "<tr><td class='SmallFont' style='text-align:left;background-color=" + strColorToogle + ";'>&nbsp;" + strAlias + "</td>";
                                        strListLeave = strListLeave + "<td class='SmallFont' style='text-align:left;background-color=" + strColorToogle + ";'>&nbsp;" + strLvCode + "</td>";
                                    }
                                    // A day count takes precedence over an hour count, e.g. alias
                                    // "AL", 0.5 days, code "X" and AM give "AL - 0.5 Day X (AM)"
                                    // in the cell.
                                    if (li.Day > 0)
                                    {
                                        strDay = strDay + "<tr><td" + strBgColor + " class='SmallFont' style='color:#524A4A;'>" + strAlias + " - "
                                        + li.Day.ToString() + " Day " + strLvCode + strTROP + "<br><br>";
                                        if (ELeaveSession.HidCalPopUp != "1")
                                            strListLeave = strListLeave + "<td class='SmallFont' style='text-align:left;background-color=" + strColorToogle + ";'>&nbsp;" +
                                            li.Day.ToString() + " Day " + strTROP + "</td>";
                                    }
                                    else if (li.Hour > 0)
                                    {
                                        strDay = strDay + "<tr><td" + strBgColor + " class='SmallFont' style='color:#524A4A;'>" + strAlias + " - "
                                         + li.Hour.ToString() + " Hour " + li.LeaveCode + strTROP + "<br><br>";
                                        if (ELeaveSession.HidCalPopUp != "1")
                                            strListLeave = strListLeave + "<td class='SmallFont' style='text-align:left;background-color=" + strColorToogle + ";'>&nbsp;" +
                                            li.Hour.ToString() + " Hour " + strTROP + "</td>";
                                    }
                                    if (ELeaveSession.HidCalPopUp != "1"){
                                        strListLeave = strListLeave + "<td class='SmallFont' style='text-align:left;background-color=" + strColorToogle + ";'>&nbsp;" + strReason + "</td>";
                                        if(ELeaveSession.CalShowRef!="-1") strListLeave = strListLeave + "<td class='SmallFont' style='text-align:left;background-color=" + strColorToogle + ";'>&nbsp;" + strRef + "</td>";
                                        if(ELeaveSession.CalShowTime=="1") strListLeave = strListLeave + "<td class='SmallFont' style='text-align:left;background-color=" + strColorToogle + ";'>&nbsp;" + strTimeFrom + " - " + strTimeTo + "</td>";
                                        strListLeave += "</tr>";
                                    }
                                    // Counts employees on leave that day by comparing with the
                                    // previous item's number, so items A, A, B give 2; this relies
                                    // on the query's order keeping one employee's rows together,
                                    // and newSec restarts each day.
                                    if (newSec != li.EmpNo)
                                    {
                                        iTotalLeave++;
                                        newSec = li.EmpNo;
                                    }
                                } // bOneLineLimit
                            }
                        }
                        
                        // Closes the pop-up table opened in the header step.
                        if (ELeaveSession.HidCalPopUp != "1")  strListLeave += "</table>";

                        // The cell starts with the short date, then the holiday text in black when
                        // there is one, then an inner table holding the day's leave lines, if any.
                        if (strState != "") sqlTmp = dtStart.ToShortDateString() + "<br>" + "<font color='black'>" + strState + "</font>" + "<br>" + "<table width='100%' style='font-size:10; border=0; cellspacing=0; cellpadding=0;'>" + strDay;
                        else if (strDay != "") sqlTmp = dtStart.ToShortDateString() + "<br>" + "<table width='100%' style='font-size:10; border=0; cellspacing=0; cellpadding=0;'>" + strDay;
                        else sqlTmp = dtStart.ToShortDateString() + "<br>" + "<table width='100%' style='font-size:10; border=0; cellspacing=0; cellpadding=0;'>";

                        // HidCalCount "1" suppresses the count line entirely.
                        if (ELeaveSession.HidCalCount == "1")
                        {
                        }
                        else
                        {
                            // With leave present and pop-ups enabled, the count links to a hidden
                            // block holding the table, named after the day number, e.g. day 5
                            // gives hiddenModalContent5, which is unique within one month; the
                            // count reads leave over staff, e.g. 3 of 25 gives "3/25".
                            if (iTotalLeave > 0 && ELeaveSession.HidCalPopUp != "1")
                            {
                                string id = dtStart.Day.ToString();
                                sqlTmp += "<tr><td><br>";
                                sqlTmp += "<a href='#TB_inline?height=300&width=650&inlineId=hiddenModalContent" + id + "' title='Leave Records [" + dtStart.ToString("dd MMM yyyy") + "]' class='thickbox' >" +
                                            "<span class='SmallFont' style='padding-bottom:10px;color:#7440EC;'>" + iTotalLeave.ToString() + "/" + iTotalEmp + "</span></a>";

                                sqlTmp += "<div id='hiddenModalContent" + id + "'  style='display:none;height:300px;overflow:auto;'><p>";
                                sqlTmp +=  strListLeave;
                                sqlTmp += "</p></div>";

                                sqlTmp += "</td></tr>";
                            }
                            else
                                sqlTmp += "<tr><td><br>" + "<span class='SmallFont' style='padding-bottom:10px;color:#7440EC;'>" + iTotalLeave.ToString() + "/" + iTotalEmp + "</span></td></tr>";
                        }

                        // Only today's cell gets the default.gif image path; every other day
                        // passes an empty path.
                        if (dtStart == DateTime.Now.Date)
                            strPath = "/" + PathUtil.GetSolutionName() + "/Image/default.gif";

                        // Each day of the month is added once, with its colour, image path and
                        // cell HTML.
                        myDays.AddDay(dtStart, strDayColor, strPath, sqlTmp);
                    
                    }
                }
                // The finished set is kept in session as well as returned.
                Session["customDays"] = myDays;

                // No further queries follow, so the connection is closed before the final styling.
                CloseDB();



                // Rebuilt from the selected date, i.e. the 1st of the month, because the day loop
                // moved dtStart past the end.
                dtStart = new DateTime(Calendar2.SelectedDate.Date.Year, Calendar2.SelectedDate.Date.Month, Calendar2.SelectedDate.Date.Day);
                // With off-days shown, the selected day is yellow when it is an "O" off day and
                // transparent otherwise; the loop stops at the first matching date.
                if (ELeaveSession.CalShowOff == "1")
                {
                    foreach (OffDay od in dayOffList)
                    {
                        if (od.Date == dtStart)
                        {
                            if (od.Day == "O")
                                Calendar2.Layout.SelectedDayStyle.BackColor = Color.Yellow;
                            else Calendar2.Layout.SelectedDayStyle.BackColor = Color.Transparent;
                            break;
                        }
                    }
                }
                return myDays;
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this, ex.Message);
                CloseDB();
                return null;
            }
        }

        private void AddDay_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Sends users without a user_id in session to the login page and others to the main page;
        /// Redirect(url, false) does not end the response, so the page lifecycle continues.
        /// </summary>
        private void btnAddEdit_Click(object sender, System.EventArgs e)
        {
            if (Session["user_id"] == null)
                Response.Redirect("Login.aspx?goto=main", false);
            else
                Response.Redirect("Main.aspx", false);
        }

        /// <summary>
        /// Left empty: a change posts back, and OnPreRender rebuilds the month from the list's
        /// selected values.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Left empty for the same reason: CreateCustomDays reads the month selection on each
        /// postback.
        /// </summary>
        protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stores the chosen level, "0" to "4", for GetCalSqlQuery's indirect view and
        /// OnPreRender's reselection.
        /// </summary>
        protected void ddlIndirect_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoginSession.IndirectView = ddlIndirect.SelectedIndex.ToString();
            // Redirects to the same script path without its query string; the next request is a
            // first load, so the year and month return to the session's values.
            Response.Redirect(Page.Request.ServerVariables["script_name"].ToString(), false);
        }

        protected void chkMyCalendar_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Left empty: GetCalSqlQuery reads the view-by selection directly on the next build.
        /// </summary>
        protected void ddlViewBy_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Builds SQL, the leave rows whose column list CreateCustomDays reads, and SQLDdl, the
        /// staff rows that fill the drop-downs, testing in order: a selected employee, then access
        /// "emp", "sup", "entry", and finally "sa" or without-login; it returns false with ErrMsg
        /// set when one of its own lookups fails.
        /// </summary>
        private bool GetCalSqlQuery(ref int iTotalEmp, ref string SQL, ref string SQLDdl)
        {

            // Same month bounds as in CreateCustomDays, taken from the two lists' selected values.
            int iYear = Convert.ToInt32(ddlYear.SelectedValue.Trim());
            int iMonth = Convert.ToInt32(ddlMonth.SelectedValue.Trim());

            DateTime dtFrom = new DateTime(iYear, iMonth, 1);
            DateTime dtTo = dtFrom.AddMonths(1).AddDays(-1);

            string sDepQuery = "";
            bool bRet;
            string sSql = string.Empty;
            string sCheckAccessing = string.Empty;

            DataTable dtSt_sec = new DataTable();


            // Filter fragments start with AND and double any quotes, e.g. department D1 and
            // section S2 give " AND DEPARTMENT_CODE = 'D1'  AND SECTION_CODE = 'S2' "; an empty
            // selection adds nothing.
            if (ddlDepartment.Visible)
            {
                if (ddlDepartment.SelectedValue.Trim() != "")
                {
                    sDepQuery = " AND DEPARTMENT_CODE = '" + ddlDepartment.SelectedValue.Trim().Replace("'", "''") + "' ";
                }
            }

            if (ddlSection.Visible)
            {
                if (ddlSection.SelectedValue != "")
                {
                    sDepQuery += " AND SECTION_CODE = '" + ddlSection.SelectedValue.Replace("'", "''") + "' ";
                }
            }

            // The grouping column and its label, e.g. ECalDeptField "SECTION_CODE" gives column
            // SECTION_CODE and label "SECTION".
            string sCalDeptField = "DEPARTMENT_CODE";
            string sCalDeptStr = "Department";

            if (ELeaveSession.ECalDeptField != "")
            {
                sCalDeptField = ELeaveSession.ECalDeptField;
                sCalDeptStr = ELeaveSession.ECalDeptField.ToUpper().Replace("_CODE", "");
            }

            // Column used to limit company grouping further down; DeptMapField replaces the
            // default when set.
            string sDeptLimit = "DEPARTMENT_CODE";

            if (LoginSession.DeptMapField != "")
                sDeptLimit = LoginSession.DeptMapField;

            // drop down list
            if (ddlEmployee.SelectedValue != "")
            {
                // Staff count as active unless terminated before the first day of the login
                // period, e.g. Period "202403" gives '2024-03-01', whatever month is on screen.
                SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                     "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                    + "and LEAV_TRX.EMPCODE = '" + ddlEmployee.SelectedValue.Replace("'", "''") + "' order by [DATE],EMP_ALIAS,EMP_NAME";
                // With no staff query the count stays 1, so cells read "1/1" or "0/1".
                iTotalEmp = 1;
            }
            else if (LoginSession.ELeaveAccess == "emp")
            {
                // Employee access: CHKLVREP chooses the grouping column, and later tests pick the
                // all-staff, self, admin, saved-query or group queries.
                sQueryText = "(By " + sCalDeptStr + ")";

                // Check Leave accessing layer
                SQL = "select CHKLVREP from EMPLOYEE where EMP_NO = '" + Lorrerex.WebUtil.LoginSession.EmpNo + "'";
                // With no EMPLOYEE row CHKLVREP stays empty and the default column is kept.
                bRet = DbConn.OpenTable(SQL, ref dtSt_sec);
                if (!bRet)
                {
                    ErrMsg = DbConn.ErrMsg;
                    return false;
                }

                if (dtSt_sec.Rows.Count > 0)
                    sCheckAccessing = dtSt_sec.Rows[0]["CHKLVREP"].ToString().Trim();

                // "S", "V" and "C" switch grouping to section, division and cost centre; other
                // values keep sCalDeptField.
                if (sCheckAccessing == "S")
                {
                    sCalDeptField = "SECTION_CODE";
                    sQueryText = "(By Section)";
                }
                else if (sCheckAccessing == "V")
                {
                    sCalDeptField = "DIVISION_CODE";
                    sQueryText = "(By Division)";
                }
                else if (sCheckAccessing == "C")
                {
                    sCalDeptField = "COST_CENTRE_CODE";
                    sQueryText = "(By Cost Center)";
                }

                // ECalShowAll "1" or CHKLVREP "A" shows every active employee, narrowed only by
                // the department and section filters.
                if (ELeaveSession.ECalShowAll == "1" || sCheckAccessing == "A")
                {
                    sQueryText = "(By All Staff)";

                    // Staff rows take department and section names from the CODE table through two
                    // LEFT JOINs (categories DEP and SEC), so staff with no code row still appear,
                    // with null names.
                    SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                     " where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') "
                    + sDepQuery + " order by EMP_NAME";

                    SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                         "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and " +
                         "[DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                         "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                        + sDepQuery + " order by [DATE],EMP_ALIAS,EMP_NAME";

                }
                else if (sCheckAccessing == "F")
                {
                    // "F" limits the calendar to the user's own leave and builds no staff query.
                    sQueryText = "(By Self)";

                    SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                         "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and " +
                         "[DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                         "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' " +
                         "and LEAV_TRX.EMPCODE = '" + LoginSession.EmpNo + "' order by [DATE],EMP_ALIAS,EMP_NAME";

                    iTotalEmp = 1;
                }
                else if ((LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1") && ELeaveSession.AdmAppBehalf == "1")
                {
                    // Admin accounts or profile admins see all staff, but only when AdmAppBehalf
                    // is "1".
                    sQueryText = "(By All Staff)";

                    SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') "
                        + sDepQuery + " order by EMP_NAME";

                    SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                         "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and " +
                         "[DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                         "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                         + sDepQuery + " order by [DATE],EMP_ALIAS,EMP_NAME";
                }
                else
                {
                    // Remaining employees use their saved query code (QUERYRP) when one is set,
                    // else their own group value.
                    string sSec = "";
                    string sDeptVal = "";
                    string query = "";
                    string strAppQuery = "";

                    // The employee's saved query code; empty means the group-based query below.
                    sSql = "select QUERYRP from EMPLOYEE where EMP_NO = '" + LoginSession.EmpNo + "'";
                    dtSt_sec = new DataTable();
                    if (!DbConn.OpenTable(sSql, ref dtSt_sec))
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    if (dtSt_sec.Rows.Count > 0)
                        strAppQuery = dtSt_sec.Rows[0]["QUERYRP"].ToString().Trim();

                    if (strAppQuery != "")
                    {
                        // Enterprise mode builds the condition through EpayrollAdapter; the label
                        // is the same in both modes.
                        if (Lorrerex.WebUtil.LoginSession.Enterprise == "1")
                        {
                            sQueryText = "(By Query: " + strAppQuery + ")";

                            try
                            {
                                // Writes an entry to the eSolution event log, creating the eLeave
                                // source first if needed; any failure, such as lacking rights to
                                // create a source, is swallowed so the calendar carries on.
                                if (!System.Diagnostics.EventLog.SourceExists("eLeave"))
                                {
                                    System.Diagnostics.EventLog.CreateEventSource("eLeave", "eSolution");
                                }
                                System.Diagnostics.EventLog eventlog = new System.Diagnostics.EventLog("eSolution");
                                eventlog.Source = "eLeave";
                                eventlog.WriteEntry("LoginSession.Enterprise=" + LoginSession.Enterprise);
                            }
                            catch
                            {

                            }

                            // GetSubQueryForELeave fills query with the condition for the code;
                            // its result is not checked here.
                            EpayrollAdapter adpEpayroll = new EpayrollAdapter();
                            adpEpayroll.GetSubQueryForELeave(ref DbConn, strAppQuery, false, ref query);

                        }
                        else
                        {
                            // Otherwise the condition is assembled from the QUERY rows for the
                            // code, in ID order.
                            sQueryText = "(By Query: " + strAppQuery + ")";
                            query = "";
                            SQL = "select FIELD,OP,VALUE,RELATION,[TYPE],STATUS,STATUS2 from QUERY where CODE = '" + strAppQuery + "' order by ID";
                            bRet = DbConn.OpenTable(SQL, "dtQuery");

                            DataTable dt3 = DbConn.dbDataSet.Tables["dtQuery"];
                            if (!bRet)
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return false;
                            }
                            else
                            {
                                foreach (DataRow dr in dt3.Rows)
                                {
                                    // Type "A" rows compare text; an empty value matches both
                                    // empty and null, e.g. FIELD X, OP "=" give "(EMPLOYEE.X='' OR
                                    // EMPLOYEE.X IS NULL)".
                                    if (dr["TYPE"].ToString().Trim() == "A")
                                    {
                                        if (dr["VALUE"].ToString().Trim() == "")
                                            query = query + dr["STATUS"].ToString().Trim() + "(EMPLOYEE." +
                                                               dr["FIELD"].ToString().Trim() + dr["OP"].ToString().Trim() + "'' OR EMPLOYEE."
                                                               + dr["FIELD"].ToString().Trim() + " IS NULL) " +
                                                               dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
                                        else
                                        {
                                            // Field names DEPARTMENT, COST_CENTRE, SECTION,
                                            // CATEGORY and OCCUPATION are mapped to their _CODE
                                            // columns.
                                            string strField = dr["FIELD"].ToString().Trim();
                                            if (strField.ToUpper() == "DEPARTMENT")
                                                strField = strField.Replace("DEPARTMENT", "DEPARTMENT_CODE");
                                            if (strField.ToUpper() == "COST_CENTRE")
                                                strField = strField.Replace("COST_CENTRE", "COST_CENTRE_CODE");
                                            if (strField.ToUpper() == "SECTION")
                                                strField = strField.Replace("SECTION", "SECTION_CODE");
                                            if (strField.ToUpper() == "CATEGORY")
                                                strField = strField.Replace("CATEGORY", "CATEGORY_CODE");
                                            if (strField.ToUpper() == "OCCUPATION")
                                                strField = strField.Replace("OCCUPATION", "OCCUPATION_CODE");

                                            // Each term is STATUS, field, operator, quoted value,
                                            // STATUS2 and RELATION, e.g. STATUS "(", DEPARTMENT,
                                            // "=", HR, STATUS2 ")", RELATION "AND" give
                                            // "(EMPLOYEE.DEPARTMENT_CODE='HR' ) AND ".
                                            query = query + dr["STATUS"].ToString().Trim() + "EMPLOYEE." +
                                                        strField + dr["OP"].ToString().Trim()
                                                        + "'" + dr["VALUE"].ToString().Trim().Replace("'", "''") + "' " + dr["STATUS2"].ToString().Trim() + " " +
                                                        dr["RELATION"].ToString().Trim() + " ";
                                        }
                                    }
                                    else if (dr["TYPE"].ToString().Trim() == "D" && dr["VALUE"].ToString().Trim() != "")
                                    {
                                        // Type "D" rows with a value are written as yyyy-MM-dd
                                        // date literals; Convert.ToDateTime throws on a value that
                                        // is not a date.
                                        query = query + dr["STATUS"].ToString().Trim() + "EMPLOYEE." +
                                                      dr["FIELD"].ToString().Trim() + dr["OP"].ToString().Trim() + "'" + Convert.ToDateTime(dr["VALUE"]).ToString("yyyy-MM-dd") + "' " +
                                                      dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
                                    }
                                    else
                                    {
                                        // Every other row puts its value in unquoted, as for
                                        // numbers.
                                        query = query + dr["STATUS"].ToString().Trim() + "EMPLOYEE." +
                                                       dr["FIELD"].ToString().Trim() + dr["OP"].ToString().Trim() + dr["VALUE"].ToString().Trim() + " " +
                                                       dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
                                    }
                                }
                            }
                        }
                        
                        // The code "ALL" replaces whatever was built with 1=1; an empty result
                        // becomes 1=0, which matches no one; any other result is wrapped in
                        // parentheses.
                        if (strAppQuery == "ALL")
                            query = "1=1";
                        else
                            if (query != "") query = "(" + query + ")"; else query = "1=0";
                        

                        // The staff list applies the saved condition on top of the active-staff
                        // test and the drop-down filters.
                        SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                            " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                            " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                            "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and "
                           + query + sDepQuery + " order by EMP_NAME";

                        // The leave query applies the saved condition with the month range, but
                        // without the termination test used in the staff list.
                        SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                             "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and " + query + " and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                             "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                             + sDepQuery + " order by [DATE],EMP_ALIAS,EMP_NAME";
                    }
                    else
                    {
                        // Group-based view: reads the user's own grouping and limiting column
                        // values.
                        SQL = "select " + sCalDeptField + "," + sDeptLimit + " from EMPLOYEE where EMP_NO = '" + LoginSession.EmpNo + "' order by EMP_ALIAS,EMP_NAME";
                        dtSt_sec = new DataTable();
                        if (!DbConn.OpenTable(SQL, ref dtSt_sec))
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return false;
                        }

                        if (dtSt_sec.Rows.Count > 0)
                        {
                            sSec = dtSt_sec.Rows[0][sCalDeptField].ToString().Trim();
                            sDeptVal = dtSt_sec.Rows[0][sDeptLimit].ToString().Trim();
                        }

                        // With COGrouping "1" and a DeptMapField, the group is also limited to the
                        // user's sDeptLimit value; a non-empty COCalDept list applies that limit
                        // only when it contains the user's group value, e.g. "D1,D2" with group
                        // D2.
                        if (ELeaveSession.COGrouping == "1")
                            if (LoginSession.DeptMapField != "")
                            {
                                bool bChkExt = true;
                                if (ELeaveSession.COCalDept != "")
                                {
                                    bChkExt = false;
                                    string[] dept = ELeaveSession.COCalDept.Split(',');
                                    for (int i = 0; i < dept.Length; i++)
                                    {
                                        if (dept[i].Trim() != "")
                                        {
                                            if (dept[i] == sSec) bChkExt = true;
                                        }
                                    }
                                }
                                if (bChkExt) query = query + " and EMPLOYEE." + sDeptLimit + " = '" + sDeptVal + "'";
                            }

                        // Staff in the user's group; query is empty here or a fragment starting
                        // with " and ".
                        SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                            " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                            " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                            "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and "
                               + sCalDeptField + " = '" + sSec + "'" + query + sDepQuery + " order by EMP_NAME";

                        // Leave of the user or of anyone in the same group.
                        SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                                 "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and (EMP_NO = '" + LoginSession.EmpNo + "' or " +
                                 sCalDeptField + " = '" + sSec + "')" + query + sDepQuery + " and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                                 "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                                 + "order by [DATE],EMP_ALIAS,EMP_NAME";

                    }
                }
                // EcalFilter "1" replaces only the leave query, keeping the staff list built
                // above: value "1" (or any other) limits to the user's department, "0" to the
                // division and "2" to the team.
                if (ELeaveSession.EcalFilter.Trim() == "1")
                {
                    SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                         "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                         "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' and DEPARTMENT_CODE='" + LoginSession.EmpDepartment + "'  " +
                         sDepQuery + "  order by [DATE],EMP_ALIAS,EMP_NAME";

                    sQueryText = "(By Deparment)";

                    if (ddlViewBy.SelectedValue.Trim() == "0")
                    {
                        SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                             "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                             "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' and DIVISION_CODE='" + LoginSession.EmpDivision + "'  " +
                             sDepQuery + " order by [DATE],EMP_ALIAS,EMP_NAME";

                        sQueryText = "(By Division)";
                    }
                    else if (ddlViewBy.SelectedValue.Trim() == "2")
                    {
                        // The team is the user plus those whose SUPERVISOR_CODE is the user.
                        SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                             "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                             "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' and (SUPERVISOR_CODE='" + LoginSession.EmpNo + "' or EMP_No in ( select EMP_NO from employee emp2 where EMP_NO= EMPLOYEE.SUPERVISOR_CODE  ) or EMP_No='" + LoginSession.EmpNo + "' )  " +
                             sDepQuery + " order by [DATE],EMP_ALIAS,EMP_NAME";

                        sQueryText = "(By Team)";
                    }
                }
            }
            // Supervisor
            else if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
            {
                // UnionSupCal, when set, is prepended to the table names in several supervisor
                // queries.
                string uExt = string.Empty;
                if (ELeaveSession.UnionSupCal != "")
                    uExt = ELeaveSession.UnionSupCal;


                // Cross Database Approval
                if (Lorrerex.WebUtil.LoginSession.CrossDatabase == "Yes")
                {
                    // Cross-database supervisors use the SETUP row keyed by EMPID instead of
                    // EMPLOYEE.
                    string strQueryCross = "";
                    string strAppQuery = "";
                    sSql = "select QUERYRP from SETUP where EMPID = '" + LoginSession.EmpNo + "'";
                    bRet = DbConn.OpenTable(sSql, "dtQuery");
                    DataTable dtQCross = DbConn.dbDataSet.Tables["dtQuery"];
                    if (!bRet)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    if (dtQCross.Rows.Count > 0)
                        strAppQuery = dtQCross.Rows[0]["QUERYRP"].ToString().Trim();

                    if (strAppQuery != "")
                    {
                        sQueryText = "(By Query: " + strAppQuery + ")";
                        strQueryCross = "";
                        // GetSqlQuery turns the saved code into a condition on EMPLOYEE; on
                        // failure DbConn's message becomes ErrMsg.
                        if (!adpQuery.GetSqlQuery(ref DbConn, strAppQuery, ref strQueryCross, "EMPLOYEE"))
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return false;
                        }

                        SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                            " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                            " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                            "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and "
                           + strQueryCross + sDepQuery + " order by EMP_NAME";

                        SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                             "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and " +
                             strQueryCross + sDepQuery + " and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                             "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                             + "order by [DATE],EMP_ALIAS,EMP_NAME";

                    }
                    else
                    {

                        // Without a saved query, CHKLVREP from SETUP decides the scope, with "(By
                        // Subordinate)" as the default label.
                        sQueryText = "(By Subordinate)";
                        SQL = "select CHKLVREP from SETUP where EMPID = '" + LoginSession.EmpNo + "'";
                        bRet = DbConn.OpenTable(SQL, ref dtSt_sec);
                        if (!bRet)
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return false;
                        }

                        if (dtSt_sec.Rows.Count > 0)
                            sCheckAccessing = dtSt_sec.Rows[0]["CHKLVREP"].ToString().Trim();

                        // "S", "V", "D" and "C" limit the leave query to the user's own section,
                        // division, department or cost centre; each fragment starts with " and ".
                        if (sCheckAccessing == "S")
                        {
                            strQueryCross = " and SECTION_CODE = '" + LoginSession.EmpSection + "'";
                            sQueryText = "(By Section)";
                        }
                        else if (sCheckAccessing == "V")
                        {
                            strQueryCross = " and DIVISION_CODE = '" + LoginSession.EmpDivision + "'";
                            sQueryText = "(By Division)";
                        }
                        else if (sCheckAccessing == "D")
                        {
                            strQueryCross = " and DEPARTMENT_CODE = '" + LoginSession.EmpDepartment + "'";
                            sQueryText = "(By Department)";
                        }
                        else if (sCheckAccessing == "C")
                        {
                            strQueryCross = " and COST_CENTRE_CODE = '" + LoginSession.EmpCostCentre + "'";
                            sQueryText = "(By Cost Center)";
                        }

                        // "A" shows all active staff.
                        if (sCheckAccessing == "A")
                        {
                            sQueryText = "(By All Staff)";

                            SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                            " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                            " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +

                             "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                            sDepQuery + " order by EMP_NAME";

                            SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                             "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and " +
                             "[DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                             "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                             + sDepQuery + " order by [DATE],EMP_ALIAS,EMP_NAME";
                        }
                        else
                        {
                            // The staff list is always the user plus subordinates here; its
                            // parenthesis opened with EMP_NO is closed by the final ") order by"
                            // append.
                            SQLDdl = "select distinct(EMP_NO),EMP_NAME,EMP_ALIAS,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from " + uExt + "EMPLOYEE EMPLOYEE " +
                                " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                                " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                                "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                                sDepQuery + " and (EMP_NO = '" + LoginSession.EmpNo + "' or EMPLOYEE.SUPERVISOR_CODE = '" + LoginSession.EmpNo + "' ";

                            // A supervisor group list is turned into an IN list, e.g. "S1,S2"
                            // gives "IN ( 'S1','S2' )".
                            if (ELeaveSession.LvGrpSup == "1")
                                if (LoginSession.EmpSupGrp != "" )
                                    SQLDdl += " OR SUPERVISOR_CODE IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";

                            if (ELeaveSession.CalStandIn == "1")
                                SQLDdl += "or STIN = '" + LoginSession.EmpNo + "' ";

                            // OneLvlCal "1" keeps to direct reports; otherwise SUPERVISOR_CODE2 to
                            // 5 also count.
                            if (ELeaveSession.OneLvlCal == "1") { }
                            else
                            {

                                SQLDdl += "or EMPLOYEE.SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or EMPLOYEE.SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "' ";
                                SQLDdl += "or EMPLOYEE.SUPERVISOR_CODE4 = '" + LoginSession.EmpNo + "' or EMPLOYEE.SUPERVISOR_CODE5 = '" + LoginSession.EmpNo + "' ";

                                if (ELeaveSession.LvGrpSup == "1")
                                {
                                    if (LoginSession.EmpSupGrp != "")
                                    {
                                        SQLDdl += " OR SUPERVISOR_CODE2 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                        SQLDdl += " OR SUPERVISOR_CODE3 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                        SQLDdl += " OR SUPERVISOR_CODE4 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                        SQLDdl += " OR SUPERVISOR_CODE5 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                    }
                                }
                            }

                            SQLDdl += ") order by EMP_NAME";

                            SQL = "select EMPCODE," + uExt + "EMPLOYEE.EMP_ALIAS," + uExt + "EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED," + uExt + "LEAV_TRX.ID,DEPARTMENT_CODE from " + uExt + "LEAV_TRX," + uExt + "EMPLOYEE where " + uExt + "LEAV_TRX.EMPCODE = " + uExt + "EMPLOYEE.EMP_NO and (" + uExt + "EMPLOYEE.TERMINATION_DATE is null or " + uExt + "EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and " +
                                "[DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                                "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' " +
                                " " + sDepQuery + " ";

                            // A scope fragment from CHKLVREP replaces the subordinate condition in
                            // the leave query, while the staff list stays subordinate-based.
                            if (strQueryCross != "")
                                SQL += strQueryCross;
                            else
                            {
                                SQL += " and (EMP_NO = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + LoginSession.EmpNo + "' ";
                                if (ELeaveSession.LvGrpSup == "1")
                                    if (LoginSession.EmpSupGrp != "")
                                        SQL += " OR SUPERVISOR_CODE IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";

                                if (ELeaveSession.CalStandIn == "1")
                                    SQL += "or STIN = '" + LoginSession.EmpNo + "' ";

                                if (ELeaveSession.OneLvlCal == "1") { }
                                else
                                {
                                    SQL += "or SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "' ";
                                    SQL += "or SUPERVISOR_CODE4 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE5 = '" + LoginSession.EmpNo + "' ";
                                    if (ELeaveSession.LvGrpSup == "1")
                                    {
                                        if (LoginSession.EmpSupGrp != "")
                                        {
                                            SQL += " OR SUPERVISOR_CODE2 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                            SQL += " OR SUPERVISOR_CODE3 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                            SQL += " OR SUPERVISOR_CODE4 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                            SQL += " OR SUPERVISOR_CODE5 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                        }
                                    }
                                }

                                SQL += ")";
                            }

                            SQL += " order by [DATE],EMP_ALIAS,EMP_NAME";
                        }
                    }
                }
                else
                {


                    // Standard supervisor view: the user and subordinates, widened by the optional
                    // settings that follow.
                    sQueryText = "(By Subordinate)";
                    if (ELeaveSession.ViewApprLv == "1")
                        sQueryText = "(By Subordinate & Leave History)";

                    // Both queries open an "(EMP_NO = ... or SUPERVISOR_CODE = ..." group; every
                    // OR clause appended up to the closing ") order by" lands inside it.
                    SQLDdl = "select distinct(EMP_NO),EMP_NAME,EMP_ALIAS,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from " + uExt + "EMPLOYEE EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC'  " +
                        "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                        sDepQuery + " and (EMP_NO = '" + LoginSession.EmpNo + "' or EMPLOYEE.SUPERVISOR_CODE = '" + LoginSession.EmpNo + "' ";

                    SQL = "select EMPCODE," + uExt + "EMPLOYEE.EMP_ALIAS," + uExt + "EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED," + uExt + "LEAV_TRX.ID,DEPARTMENT_CODE from " + uExt + "LEAV_TRX," + uExt + "EMPLOYEE where " + uExt + "LEAV_TRX.EMPCODE = " + uExt + "EMPLOYEE.EMP_NO and (" + uExt + "EMPLOYEE.TERMINATION_DATE is null or " + uExt + "EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and " +
                        "[DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                        "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' " +
                        " " + sDepQuery + " and (EMP_NO = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + LoginSession.EmpNo + "' ";

                    if (ELeaveSession.LvGrpSup == "1")
                    {
                        if (LoginSession.EmpSupGrp != "")
                        {
                            SQLDdl += " OR EMPLOYEE.SUPERVISOR_CODE IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                            SQL += " OR SUPERVISOR_CODE IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                        }
                    }

                    if (ELeaveSession.CalStandIn == "1")
                    {
                        SQLDdl += "or EMPLOYEE.STIN = '" + LoginSession.EmpNo + "' ";
                        SQL += "or STIN = '" + LoginSession.EmpNo + "' ";
                    }

                    if (ELeaveSession.OneLvlCal == "1") { }
                    else
                    {
                        SQLDdl += "or EMPLOYEE.SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or EMPLOYEE.SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "' ";
                        SQLDdl += "or EMPLOYEE.SUPERVISOR_CODE4 = '" + LoginSession.EmpNo + "' or EMPLOYEE.SUPERVISOR_CODE5 = '" + LoginSession.EmpNo + "' ";

                        SQL += "or SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "' ";
                        SQL += "or SUPERVISOR_CODE4 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE5 = '" + LoginSession.EmpNo + "' ";

                        if (ELeaveSession.LvGrpSup == "1")
                        {
                            if (LoginSession.EmpSupGrp != "")
                            {
                                SQLDdl += " OR EMPLOYEE.SUPERVISOR_CODE2 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                SQLDdl += " OR EMPLOYEE.SUPERVISOR_CODE3 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                SQLDdl += " OR EMPLOYEE.SUPERVISOR_CODE4 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                SQLDdl += " OR EMPLOYEE.SUPERVISOR_CODE5 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";

                                SQL += " OR SUPERVISOR_CODE2 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                SQL += " OR SUPERVISOR_CODE3 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                SQL += " OR SUPERVISOR_CODE4 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                                SQL += " OR SUPERVISOR_CODE5 IN ( '" + LoginSession.EmpSupGrp.Replace(",", "','") + "' ) ";
                            }
                        }


                        // StinLvlCal "1" also includes employees whose any STIN column names the
                        // user.
                        if (ELeaveSession.StinLvlCal == "1")
                        {
                            SQLDdl += " or EMPLOYEE.STIN = '" + LoginSession.EmpNo + "' or EMPLOYEE.STIN2 = '" + LoginSession.EmpNo + "' or EMPLOYEE.STIN3 = '" + LoginSession.EmpNo + "' or EMPLOYEE.STIN4 = '" + LoginSession.EmpNo + "'";
                            SQLDdl += " or EMPLOYEE.STIN_2 = '" + LoginSession.EmpNo + "' or EMPLOYEE.STIN2_2 = '" + LoginSession.EmpNo + "' or EMPLOYEE.STIN3_2 = '" + LoginSession.EmpNo + "' or EMPLOYEE.STIN4_2 = '" + LoginSession.EmpNo + "'";
                            SQLDdl += " or EMPLOYEE.STIN_3 = '" + LoginSession.EmpNo + "' or EMPLOYEE.STIN2_3 = '" + LoginSession.EmpNo + "' or EMPLOYEE.STIN3_3 = '" + LoginSession.EmpNo + "' or EMPLOYEE.STIN4_3 = '" + LoginSession.EmpNo + "'";

                            SQL += " or STIN = '" + LoginSession.EmpNo + "' or STIN2 = '" + LoginSession.EmpNo + "' or STIN3 = '" + LoginSession.EmpNo + "' or STIN4 = '" + LoginSession.EmpNo + "'";
                            SQL += " or STIN_2 = '" + LoginSession.EmpNo + "' or STIN2_2 = '" + LoginSession.EmpNo + "' or STIN3_2 = '" + LoginSession.EmpNo + "' or STIN4_2 = '" + LoginSession.EmpNo + "'";
                            SQL += " or STIN_3 = '" + LoginSession.EmpNo + "' or STIN2_3 = '" + LoginSession.EmpNo + "' or STIN3_3 = '" + LoginSession.EmpNo + "' or STIN4_3 = '" + LoginSession.EmpNo + "'";
                        }

                        // LvGrpAppQuery is appended unchanged to both queries, inside the open
                        // parenthesis.
                        if (ELeaveSession.LvGrpAppQuery != "")
                        {
                            SQLDdl += ELeaveSession.LvGrpAppQuery;
                            SQL += ELeaveSession.LvGrpAppQuery;
                        }

                    }

                    // ViewApprLv "1" adds the comma-separated employee list from ViewApprLvQuery
                    // as an IN list.
                    if (ELeaveSession.ViewApprLv == "1")
                    {
                        SQLDdl += " or EMP_NO in ('" + ELeaveSession.ViewApprLvQuery.Replace(",", "','") + "')";
                        SQL += " or EMP_NO in ('" + ELeaveSession.ViewApprLvQuery.Replace(",", "','") + "')";
                    }

                    string strApprQry = "";
                    string strAppQuery = "";
                    // SUPREL in SETUP lists related supervisors whose staff the user also sees.
                    strAppQuery = "select SUPREL from SETUP where EMPID = '" + LoginSession.EmpNo + "'";
                    bRet = DbConn.OpenTable(strAppQuery, "dtSetup");
                    DataTable dtApp = DbConn.dbDataSet.Tables["dtSetup"];
                    if (!bRet)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    if (dtApp.Rows.Count > 0)
                        strApprQry = dtApp.Rows[0]["SUPREL"].ToString().Trim();

                    if (strApprQry != "")
                    {
                        // Separators of the form "a" + company + "az" become commas before
                        // quoting, e.g. company CO and "E1aCOazE2" give "('E1','E2')".
                        strApprQry = strApprQry.Replace("a" + LoginSession.Company + "az", ",");
                        strApprQry = strApprQry.Replace(",", "','");
                        strApprQry = "('" + strApprQry + "')";


                        // The label drops the parentheses and any empty ",''" entries from the
                        // list.
                        sQueryText = "(By Relationship: " + strApprQry.Replace("(", "").Replace(")", "").Replace(",''", "") + ")";

                        SQLDdl += " or EMPLOYEE.SUPERVISOR_CODE in " + strApprQry + " ";
                        SQLDdl += " or EMPLOYEE.SUPERVISOR_CODE2 in " + strApprQry + " ";
                        SQLDdl += " or EMPLOYEE.SUPERVISOR_CODE3 in " + strApprQry + " ";
                        SQLDdl += " or EMPLOYEE.SUPERVISOR_CODE4 in " + strApprQry + " ";
                        SQLDdl += " or EMPLOYEE.SUPERVISOR_CODE5 in " + strApprQry + " ";

                        SQL += " or SUPERVISOR_CODE in " + strApprQry + " ";
                        SQL += " or SUPERVISOR_CODE2 in " + strApprQry + " ";
                        SQL += " or SUPERVISOR_CODE3 in " + strApprQry + " ";
                        SQL += " or SUPERVISOR_CODE4 in " + strApprQry + " ";
                        SQL += " or SUPERVISOR_CODE5 in " + strApprQry + " ";

                    }

                    // Indirect views 1 to 4 replace the leave query; the staff list keeps the
                    // subordinate scope built above.
                    if (LoginSession.IndirectView == "1" ||
                        LoginSession.IndirectView == "2" ||
                        LoginSession.IndirectView == "3" ||
                        LoginSession.IndirectView == "4")
                    {
                        sQueryText = "(By " + ddlIndirect.SelectedItem.Text + ")";

                        // First level: the user and anyone naming the user in SUPERVISOR_CODE to
                        // 5.
                        SQL = "select EMP_NO,EMP_NAME,SUPERVISOR_CODE,SUPERVISOR_CODE2,SUPERVISOR_CODE3 from " + uExt + "EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and " +
                            "(EMP_NO = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE = '" + LoginSession.EmpNo + "' ";
                        SQL += "or SUPERVISOR_CODE2 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE3 = '" + LoginSession.EmpNo + "' ";
                        SQL += "or SUPERVISOR_CODE4 = '" + LoginSession.EmpNo + "' or SUPERVISOR_CODE5 = '" + LoginSession.EmpNo + "' ";
                        SQL += ") order by EMP_NAME";

                        dtSt_sec = new DataTable();
                        if (!DbConn.OpenTable(SQL, ref dtSt_sec))
                        {
                            ErrMsg = DbConn.ErrMsg;
                            return false;
                        }

                        string innerval = string.Empty;
                        string strIndirectSuper = string.Empty;

                        // The user is left out, and each number is added quoted with a trailing
                        // comma, e.g. "'E1','E2',".
                        foreach (DataRow dr in dtSt_sec.Rows)
                            if (LoginSession.EmpNo != dr["EMP_NO"].ToString().Trim())
                                innerval = innerval + "'" + dr["EMP_NO"].ToString().Trim() + "',";

                        strIndirectSuper += innerval;

                        if (LoginSession.IndirectView == "2" ||
                        LoginSession.IndirectView == "3" ||
                        LoginSession.IndirectView == "4")
                        {
                            // Each deeper level reads staff supervised by the previous level; the
                            // trailing comma is closed with '' to keep the IN list valid.
                            SQL = "select EMP_NO,EMP_NAME from " + uExt + "EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and SUPERVISOR_CODE in (" + innerval + "'') order by " + uExt + "EMPLOYEE.EMP_NAME";

                            dtSt_sec = new DataTable();
                            if (!DbConn.OpenTable(SQL, ref dtSt_sec))
                            {
                                ErrMsg = DbConn.ErrMsg;
                                return false;
                            }

                            innerval = "";
                            foreach (DataRow dr in dtSt_sec.Rows)
                                innerval = innerval + "'" + dr["EMP_NO"].ToString().Trim() + "',";

                            strIndirectSuper += innerval;

                            if (LoginSession.IndirectView == "3" ||
                            LoginSession.IndirectView == "4")
                            {
                                SQL = "select EMP_NO,EMP_NAME from " + uExt + "EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and SUPERVISOR_CODE in (" + innerval + "'') order by " + uExt + "EMPLOYEE.EMP_NAME";

                                dtSt_sec = new DataTable();
                                if (!DbConn.OpenTable(SQL, ref dtSt_sec))
                                {
                                    ErrMsg = DbConn.ErrMsg;
                                    return false;
                                }
                                innerval = "";
                                foreach (DataRow dr in dtSt_sec.Rows)
                                    innerval = innerval + "'" + dr["EMP_NO"].ToString().Trim() + "',";

                                strIndirectSuper += innerval;
                                // View 4 puts the user in front of all the levels gathered.
                                if (LoginSession.IndirectView == "4")
                                    innerval = "'" + LoginSession.EmpNo + "'," + strIndirectSuper;
                            }
                        }

                        // Leave of staff whose SUPERVISOR_CODE is in the last list built, e.g.
                        // view 1 shows staff supervised by the user's subordinates; view 4 adds
                        // the user's own leave.
                        SQL = "select EMPCODE," + uExt + "EMPLOYEE.EMP_ALIAS," + uExt + "EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED," + uExt + "LEAV_TRX.ID,DEPARTMENT_CODE from " + uExt + "LEAV_TRX," + uExt + "EMPLOYEE where " + uExt + "LEAV_TRX.EMPCODE = " + uExt + "EMPLOYEE.EMP_NO and (" + uExt + "EMPLOYEE.TERMINATION_DATE is null or " + uExt + "EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                            "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' " +
                            " " + sDepQuery + " and (SUPERVISOR_CODE in (" + innerval + "'') ";
                        if (LoginSession.IndirectView == "4")
                            SQL += "or EMP_NO = '" + LoginSession.EmpNo + "' ";

                    }

                    // Closes the group opened in both queries, then sets the sort order.
                    SQLDdl += ") order by EMP_NAME";
                    SQL += ") order by [DATE],EMP_ALIAS,EMP_NAME";
                }
            }
            else if (LoginSession.ELeaveAccess == "entry")
            {
                // Entry access chooses, in order, all staff, a group fragment, a saved entry
                // query, or staff whose APPLYSTP is in the user's entry list.
                sQueryText = "(By Staff)";

                // AllIsEntry "1" lists all staff but reads leave only where sCalDeptField equals
                // the user's department value.
                if (ELeaveSession.AllIsEntry == "1")
                {
                    SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +
                        "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                        sDepQuery + " order by EMP_NAME";

                    SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                        "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and EMPLOYEE."
                        + sCalDeptField + " = '" + LoginSession.EmpDepartment + "'  " + sDepQuery + " and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                        "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' order by [DATE],EMP_ALIAS,EMP_NAME";

                }
                else if (ELeaveSession.LvGrpAppQuery2 != "")
                {
                    // LvGrpAppQuery2 is inserted unchanged after the termination test in both
                    // queries.
                    SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +

                         "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                        ELeaveSession.LvGrpAppQuery2 + "  " + sDepQuery + " order by EMP_NAME";

                    SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                         "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') " +
                         ELeaveSession.LvGrpAppQuery2 + " and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                         "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                        + sDepQuery + " order by [DATE],EMP_ALIAS,EMP_NAME";
                }
                else if (LoginSession.IsEntryQuery != "")
                {
                    string strIsEntryQuery = "";
                    // The saved entry query becomes a condition on EMPLOYEE through GetSqlQuery.
                    if (!adpQuery.GetSqlQuery(ref DbConn, LoginSession.IsEntryQuery, ref strIsEntryQuery, "EMPLOYEE"))
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }

                    SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +

                         "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and "
                        + strIsEntryQuery + " " + sDepQuery + " order by EMP_NAME";

                    SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                         "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and "
                         + strIsEntryQuery + " and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                         "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                        + sDepQuery + " order by [DATE],EMP_ALIAS,EMP_NAME";
                }
                else
                {
                    // IsEntry is a comma list, e.g. "A,B" gives APPLYSTP in ('A','B').
                    SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +

                         "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and APPLYSTP in ('" + LoginSession.IsEntry.Replace(",", "','") + "') "
                        + sDepQuery + " order by EMP_NAME";

                    SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                         "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') and APPLYSTP in ('" + LoginSession.IsEntry.Replace(",", "','") + "') " +
                         "and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                         "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                        + sDepQuery + " order by [DATE],EMP_ALIAS,EMP_NAME";
                }
            }
            else if (Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sa" || bWithOutLogin)
            {
                // Administrators and the without-login calendar see all active staff of the
                // company, narrowed only by the department and section filters.
                sQueryText = "(By Company)";

                SQLDdl = "select distinct(EMP_NO),EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE,CODE1.[DESC] AS DEPARTMENT_NAME,SECTION_CODE,CODE2.[DESC] AS SECTION_NAME from EMPLOYEE " +
                        " LEFT JOIN [CODE] CODE1 ON EMPLOYEE.DEPARTMENT_CODE=CODE1.[CODE] AND CODE1.CATEGORY='DEP' " +
                        " LEFT JOIN [CODE] CODE2 ON EMPLOYEE.SECTION_CODE=CODE2.[CODE] AND CODE2.CATEGORY='SEC' " +

                         "where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') "
                        + sDepQuery + " order by EMP_NAME";

                SQL = "select EMPCODE,EMPLOYEE.EMP_ALIAS,EMPLOYEE.EMP_NAME,SURNAME,[DATE],LEAVE_CODE,DAY,HOUR,AM_PM,APPROVED,LEAV_TRX.ID,DEPARTMENT_CODE from " +
                     "LEAV_TRX,EMPLOYEE where LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO and (EMPLOYEE.TERMINATION_DATE is null or EMPLOYEE.TERMINATION_DATE >= '" + Lorrerex.WebUtil.LoginSession.Period.Substring(0, 4) + "-" + Lorrerex.WebUtil.LoginSession.Period.Substring(4, 2) + "-01') "
                     + "and [DATE] >= '" + dtFrom.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtFrom.Month.ToString()) +
                     "-01' and [DATE] <= '" + dtTo.Year.ToString() + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Month.ToString()) + "-" + Lorrerex.DataUtil.Str.PendZero(dtTo.Day.ToString()) + "' "
                    + sDepQuery + " order by [DATE],EMP_ALIAS,EMP_NAME";
            }
            // An access value matching no branch, with no employee selected and without-login off,
            // leaves both queries as the caller passed them.
            return true;
        }

        #endregion
    }
}
