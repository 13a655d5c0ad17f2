/*
 * Builds the home-page summary for the logged-in employee: a greeting, a note on the week's new
 * department hires, and counts of pending leave, appraisal, attendance, claim and asset records
 * for the user and for the staff they supervise. Page_Load first fills the default message
 * templates, runs the weekly department query, shows the rows for enabled applications and sets
 * the greeting. Only on the first request does it open the connection, find subordinates and run
 * each enabled module's queries, closing the connection at the end. Counts replace the #PENDING
 * token in templates held in LoginSession, and the View buttons emit script that repoints the
 * parent frames to the matching module.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution
{
    public partial class SummaryList : Lorrerex.eSolution.Class.BasePage
    {
        /// <summary>
        /// Single adapter reused for every query on the page; each OpenTable call runs raw SQL over
        /// the DbConn connection that OpenDB opens and CloseDB closes, so every call must sit
        /// between those two.
        /// </summary>
        private DirectoryTemplateAdapter adpDirectoryTemplate = new DirectoryTemplateAdapter();

        /// <summary>
        /// Escape a value before it is placed inside a quoted SQL literal.
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside its quoted literal, e.g. O'Neil
            // becomes O''Neil; null is returned unchanged and then concatenates as an empty
            // string.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Set greeting message acccording to time of the day.
        /// </summary>
        private void SetMessage()
        {
            // To change the code to read from web.config - setting key 'ADSignOn' if user uses Active Directory sign on.
            if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1")
            {
                //if system uses active directory logon!

                string sUserName = User.Identity.Name; // User name of the current authenticated user in Domain\UserName format.
                // The name must contain a backslash: with no domain part the split yields one
                // element and sArrayLogin[1] throws.
                string[] sArrayLogin = sUserName.Split('\\');
                string sDomain = sArrayLogin[0].ToString();
                string sUser = sArrayLogin[1].ToString();

                // With ADSignOnWithDomain set to 1 the greeting uses the full Domain\User form
                // instead of the bare user name.
                if (ConfigurationManager.AppSettings["ADSignOnWithDomain"] != null && ConfigurationManager.AppSettings["ADSignOnWithDomain"].ToString() == "1")
                    sUser = sUserName; //To consider domain name together

                if (lblGreetingMsg.Text == string.Empty)//if no greeting msg (coming from login page)
                {
                    // Hours are tested from latest to earliest so the first match wins, e.g. 19:00
                    // fails the 22 test and passes 18, giving Good Evening; before 06:00 no branch
                    // applies and the label stays empty.
                    if (DateTime.Now.Hour >= 22)
                        lblGreetingMsg.Text = "Good Night, " + sUser + ".";
                    else if (DateTime.Now.Hour >= 18)
                        lblGreetingMsg.Text = "Good Evening, " + sUser + ".";
                    else if (DateTime.Now.Hour >= 12)
                        lblGreetingMsg.Text = "Good Afternoon, " + sUser + ".";
                    else if (DateTime.Now.Hour >= 6)
                        lblGreetingMsg.Text = "Good Morning, " + sUser + ".";
                }
            }
            else
            {
                // Without AD sign-on the user name is never read, and an empty label gets the
                // fixed login prompt.
                if (lblGreetingMsg.Text == string.Empty)//if no greeting msg (coming from login page)
                    lblGreetingMsg.Text = "Login to eSolution!";
            }

            // The date is appended in both branches, including when an earlier greeting was kept,
            // so the label always ends with today's short date.
            lblGreetingMsg.Text += " Today's date is " + DateTime.Now.ToShortDateString() + " .";

        }

        /// <summary>
        /// Set which applications' field will display in home page.
        /// </summary>
        private void SetDisplay()
        {
            //eLeave
            if (LoginSession.RuneLeave.ToString().Trim().ToUpper() == "ELEAVE")
            {
                // Rows are only switched on here, never hidden. The two labels receive the raw
                // templates still containing #PENDING, which Page_Load later replaces with counts,
                // so this must run after InitializeDefaultValue and before the eLeave block.
                trELeave.Visible = true;
                lblSelfLeave.Text = LoginSession.HgtPendingEmp.Trim();
                lblLeaveGroup.Text = LoginSession.HgtPendingSubEmp.Trim();
            }

            //eClaim
            if (LoginSession.RuneClaim.ToString().Trim().ToUpper() == "ECLAIM")
            {
                // The claim, appraisal and attendance rows are only made visible here; their
                // labels are filled later in Page_Load.
                trEClaim.Visible = true;
            }

            //eAppraisal
            if (LoginSession.RuneAppraisal.ToString().Trim().ToUpper() == "EAPPRAISAL")
            {
                trEAppraisal.Visible = true;
            }

            //eAttendance
            if (LoginSession.RuneTimeClock.ToString().Trim().ToUpper() == "EATTENDANCE")
            {
                trEAttendance.Visible = true;
            }
        }

        /// <summary>
        /// Set start and end date for the week
        /// </summary>
        /// <returns>Start and end date for the week</returns>
        private string setStartEndDateWeek()
        {
            // Each case encodes the days back to Monday and the days forward to Sunday as single
            // digits around an underscore; an unmatched day leaves it empty and both dates stay at
            // today.
            string sToday = string.Empty;
            //get today's day
            switch (DateTime.Now.DayOfWeek.ToString())
            {
                case "Monday": sToday = "0_6";
                    break;
                case "Tuesday": sToday = "1_5";
                    break;
                case "Wednesday": sToday = "2_4";
                    break;
                case "Thursday": sToday = "3_3";
                    break;
                case "Friday": sToday = "4_2";
                    break;
                case "Saturday": sToday = "5_1";
                    break;
                case "Sunday": sToday = "6_0";
                    break;
            }

            //set start date
            DateTime datetimeStart = DateTime.Now;
            DateTime datetimeEnd = DateTime.Now;
            if (!string.IsNullOrEmpty(sToday))
            {
                // Prefixing "-" turns the first digit into a negative offset, and the digit after
                // the underscore is the forward offset. Wednesday gives 2_4, so the range runs
                // from today minus two days to today plus four, Monday to Sunday. Each part is one
                // character, so Substring(0, 1) and Substring(2, 1) read it exactly.
                datetimeStart = DateTime.Now.AddDays(Convert.ToDouble("-" + sToday.Substring(0, 1))); //current day - (today)
                datetimeEnd = DateTime.Now.AddDays(Convert.ToDouble(sToday.Substring(2, 1))); //current day + (7 - today)
            }

            // Returned as the start and end short dates joined by an underscore, in the server
            // culture's date format.
            string sTodayWeek = datetimeStart.ToShortDateString() + "_" + datetimeEnd.ToShortDateString();
            OpenDB();
            string sDept = string.Empty;

            // Looks up the user's department; if several rows come back the last one read wins,
            // and with none sDept stays empty.
            IDataReader myDr = adpDirectoryTemplate.OpenTable(ref DbConn, false,
                        "select DEPARTMENT_CODE from EMPLOYEE where EMP_NO='" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "'");

            while (myDr.Read())
            {
                sDept = myDr[0].ToString().Trim();
            }

            // Bounds are written as month/day/year literals with no time part, and both
            // comparisons are strict, so staff hired strictly between the week's start and end
            // dates are selected; each row rewrites lblDepartment, leaving the name from the last
            // row read.
            myDr = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select EMP_NAME from EMPLOYEE where DEPARTMENT_CODE='" + EscapeSql(sDept) + "' and HIRED_DATE < '" + datetimeEnd.Month.ToString().Trim() + "/" + datetimeEnd.Day.ToString().Trim() + "/" + datetimeEnd.Year.ToString().Trim() + "' and  HIRED_DATE > '" + datetimeStart.Month.ToString().Trim() + "/" + datetimeStart.Day.ToString().Trim() + "/" + datetimeStart.Year.ToString().Trim() + "'");
            while (myDr.Read())
            {
                lblDepartment.Text = "Please be informed that there is new staff will join " + sDept + " department this week : " + myDr[0].ToString().Trim();
            }
            myDr = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select EMPLOYEE.EMP_NAME from EMPLOYEE, EMP_PROS where EMPLOYEE.EMP_NO= EMP_PROS.EMP_CODE and EMP_PROS.DEPARTMENT <> EMP_PROS.OLD_DEPARTMENT and EMP_PROS.PAY_EFFECTIVE_DATE <'" + datetimeEnd.Month.ToString().Trim() + "/" + datetimeEnd.Day.ToString().Trim() + "/" + datetimeEnd.Year.ToString().Trim() + "' and EMP_PROS.PAY_EFFECTIVE_DATE > '" + datetimeStart.Month.ToString().Trim() + "/" + datetimeStart.Day.ToString().Trim() + "/" + datetimeStart.Year.ToString().Trim() + "'");
            while (myDr.Read())
            {
            }

            // Closes the connection opened above; Page_Load opens a separate one for its
            // first-request queries.
            CloseDB();

            return sTodayWeek;
        }

        /// <summary>
        /// Initialize all text are contains in LoginSession
        /// If there is no author set to some text: change text to default.
        /// </summary>
        private void InitializeDefaultValue()
        {
            // Only the self template is tested; when it is already set, the supervisor template is
            // left as it was.
            if (string.IsNullOrEmpty(LoginSession.HgtPendingEmp))
            {
                // #PENDING is the placeholder that the module blocks in Page_Load replace with a
                // record count.
                LoginSession.HgtPendingEmp = "You have #PENDING pending record(s) waiting for approval.";
                LoginSession.HgtPendingSubEmp = "You have #PENDING pending record(s) for your approval.";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Order matters: the templates must exist before SetDisplay copies them into the
            // eLeave labels, and setStartEndDateWeek opens and closes its own connection before
            // the first-request block opens another. These four calls run on every request,
            // postbacks included.
            InitializeDefaultValue();
            string sTodayWeek = setStartEndDateWeek();
            SetDisplay();
            SetMessage();
            string sSupStaff = string.Empty;


            // Everything below runs only on the first load; on postback none of the lists or
            // counts are rebuilt.
            if (!IsPostBack)
            {
                OpenDB();
                //To determine the emptype, whether it is staff || supervisor
                if (Session["LoginToken"] == null)
                {
                    // A LoginToken is created only when none is stored in the session yet, so an
                    // existing token is kept.
                    LoginToken loginToken = new LoginToken();
                    Session["LoginToken"] = loginToken;
                }

                // Finds everyone who names the user in any of the three supervisor columns; their
                // numbers are collected as a comma-terminated string, e.g. rows A and B give
                // "A,B,".
                IDataReader myDr = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select EMP_NO from EMPLOYEE where (SUPERVISOR_CODE= '" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "' or SUPERVISOR_CODE2='" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "'" + " or SUPERVISOR_CODE3='" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "')");
                string emp = string.Empty;
                while (myDr.Read())
                {
                    ListItem li = new ListItem();
                    li.Value = myDr[0].ToString().Trim();
                    emp = emp + li.Value.ToString() + ",";
                }
                // Splitting leaves a trailing empty element ("A,B," gives A, B and an empty
                // entry), and with no rows the result is a single empty string; the later loops
                // over emp2 also run for that empty entry.
                string[] emp2 = emp.Split(',');//To split Employee code

                // An empty first element means no subordinates were found, which marks the user as
                // Staff.
                if (emp2[0] == string.Empty)
                    sSupStaff = "Staff";
                else
                    sSupStaff = "Supervisor";
                // eLeave :: to check the pending leaves for supervisors and its staffs
                if (!string.IsNullOrEmpty(LoginSession.RuneLeave))
                {
                    string NoOfRecord = string.Empty;
                    IDataReader rd;
                    string Text;
                    if (sSupStaff == "Supervisor")
                    {
                        foreach (string emp3 in emp2)
                        {
                            // The query has no DISTINCT, so each pending leave row adds one item;
                            // staff A with two pending rows and B with one give a count of three.
                            rd = adpDirectoryTemplate.OpenTable(ref DbConn, false,
                                "select EMPCODE from EMPLEAVE where EMPCODE ='" + EscapeSql(emp3.ToString().Trim()) +
                                     "' and (APRROVED = '' or APRROVED is null) ");
                            while (rd.Read())
                            {
                                ListItem li = new ListItem();
                                li.Value = rd[0].ToString().Trim();
                                listLeaveStaff.Items.Add(li);

                                NoOfRecord = NoOfRecord + rd[0].ToString().Trim() + "<br/>";
                            }
                        }
                    }

                    // With no pending staff leave the supervisor label and link are hidden;
                    // otherwise the count replaces #PENDING in the text SetDisplay placed there.
                    if (listLeaveStaff.Items.Count == 0)
                    {
                        lblLeaveGroup.Visible = false;
                        lnkLeave.Visible = false;
                    }
                    else
                    {
                        string sString = lblLeaveGroup.Text;
                        lblLeaveGroup.Text = sString.Replace("#PENDING", listLeaveStaff.Items.Count.ToString().Trim());
                        lnkLeave.Text = "View Record";
                        lnkLeave.NavigateUrl = "javascript:LeaveGroup('" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "')";//To router to eLeave when clicking on link (Approve Leave for Supervisor/Staff)
                    }

                    // The user's own pending leaves are counted the same way, one ddlLeave item
                    // per row, and the self label is filled even when the count is zero.
                    rd = adpDirectoryTemplate.OpenTable(ref DbConn, false,
                        "select EMPCODE from EMPLEAVE where EMPCODE='" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) +
                        "' and (APRROVED = '' or APRROVED is null) ");
                    while (rd.Read())
                    {
                        ListItem li = new ListItem();
                        li.Value = rd[0].ToString().Trim();
                        ddlLeave.Items.Add(li);
                    }

                    Text = lblSelfLeave.Text;
                    lblSelfLeave.Text = Text.Replace("#PENDING", ddlLeave.Items.Count.ToString().Trim());
                    lnkSelfLeave.Text = "View Record";
                    lnkSelfLeave.NavigateUrl = "javascript:Leave('" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "')";//To router to eLeave when clicking on link (condition)

                    myDr.Close();
                }
                //eAppraisal : to check the pending Appraisal for supervisors and its staffs
                if (!string.IsNullOrEmpty(LoginSession.RuneAppraisal))
                {
                    // Pending appraisal statuses are taken to be those whose value ends in the
                    // digit 0; statuses 10, 11 and 20 give emp1 = "10,20,".
                    IDataReader rd = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select distinct STATUS from APP_EMPMASTER");

                    int Leng;
                    string emp1 = string.Empty;

                    //first condition:: to filter the record(1) using ending with (0)
                    while (rd.Read())
                    {
                        ListItem li = new ListItem();
                        li.Value = rd[0].ToString().Trim();
                        Leng = li.Value.ToString().Length;

                        if (!string.IsNullOrEmpty(li.Value.ToString()))
                        {
                            // The empty check guards Substring, since an empty value would give
                            // Leng - 1 = -1 and throw.
                            if (li.Value.ToString().Substring((Leng - 1), 1) == "0")//if status value (emp_empmaster) is ending with 0 then list will contain in temp var emp1.
                                emp1 = emp1 + li.Value.ToString() + ",";
                        }
                    }
                    string[] statuses = emp1.Split(',');//To split (STATUS) related to (1)
                    rd.Close();
                    //To identify which staff and the status is pending (0)
                    string emp3 = string.Empty;
                    // For each kept status the distinct employee ids are appended, so an employee
                    // holding two such statuses appears twice in emp3 and adds two items below.
                    foreach (string status in statuses)
                    {
                        // To retrieve all distinct id with pending status bsed on the temp var 'emp1' .
                        rd = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select distinct EMP_ID from APP_EMPMASTER where STATUS = '" + EscapeSql(status) + "' ");

                        while (rd.Read())
                        {
                            ListItem li = new ListItem();

                            li.Value = rd[0].ToString().Trim();
                            emp3 = emp3 + li.Value.ToString() + ","; //list will contain in temp var emp3.
                        }
                    }
                    string[] emp5 = emp3.Split(',');//To split (EMP_ID) related to (1)

                    rd.Close();
                    string result = string.Empty;
                    foreach (string empId in emp5)
                    {
                        //Final condition:: to check in the temp var emp5 (respective id) with supervisor & its staff.
                        rd = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select EMP_NO from EMPLOYEE where (SUPERVISOR_CODE= '" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "' or SUPERVISOR_CODE2='" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "'" + "or SUPERVISOR_CODE3='" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "') and EMP_NO ='" + EscapeSql(empId.ToString().Trim()) + "'");
                        while (rd.Read())
                        {
                            ListItem li = new ListItem();
                            li.Value = rd[0].ToString().Trim();
                            listStaffAppraisal.Items.Add(li);

                            result = result + rd[0].ToString().Trim() + "<br/>";
                        }
                    }
                    rd.Close();

                    if (listStaffAppraisal.Items.Count == 0)
                    {
                        lblAppraisalGroup.Visible = false;
                        lnkAppraisal.Visible = false;
                    }
                    else
                    {
                        // The supervisor template is read again from LoginSession, then #PENDING
                        // is replaced with the staff count.
                        lblAppraisalGroup.Text = LoginSession.HgtPendingSubEmp.ToString();
                        result = lblAppraisalGroup.Text;
                        lblAppraisalGroup.Text = result.Replace("#PENDING", listStaffAppraisal.Items.Count.ToString().Trim());
                        lnkAppraisal.Text = "View Record";
                        lnkAppraisal.NavigateUrl = "javascript:Appraisal('" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "')"; //To router to eAppraisal when clicking on link (Approve Appraisal for Supervisor/Staff)
                    }

                    // The user's own appraisal rows are filtered with the same last-digit-0 rule
                    // and counted in ddlAppraisal.
                    rd = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select STATUS from APP_EMPMASTER where EMP_ID ='" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "'");
                    while (rd.Read())
                    {
                        ListItem li = new ListItem();
                        li.Value = rd[0].ToString().Trim();
                        Leng = li.Value.ToString().Length;
                        if (!string.IsNullOrEmpty(li.Value.ToString()))
                        {
                            if (li.Value.ToString().Substring((Leng - 1), 1) == "0")
                                ddlAppraisal.Items.Add(li);
                        }
                    }

                    lnkSelfAppraisal.Text = ddlAppraisal.Items.Count.ToString().Trim();
                    // The self label is always shown with its count, zero included.
                    lblSelfAppraisal.Text = LoginSession.HgtPendingEmp.ToString();
                    result = lblSelfAppraisal.Text;
                    lblSelfAppraisal.Text = result.Replace("#PENDING", ddlAppraisal.Items.Count.ToString().Trim());
                    lnkSelfAppraisal.Text = "View Record";
                    lnkSelfAppraisal.NavigateUrl = "javascript:Appraisal('" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "')"; //To router to eAppraisal when clicking on link (condition)
                    rd.Close();
                }

                //eAttendance : to check the pending timesheet for supervisors and its staffs
                if (!string.IsNullOrEmpty(LoginSession.RuneTimeClock))
                {

                    // DISTINCT on one employee number filtered by equality returns at most one
                    // row, so ddlAttendance holds 0 or 1 and the self count tells whether any
                    // timesheet with a null status exists, not how many.
                    myDr = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select distinct EMP_NO  from OT_TRANS  where STATUS  is null and EMP_NO ='" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "'");

                    while (myDr.Read())
                    {
                        ListItem li = new ListItem();
                        li.Value = myDr[0].ToString().Trim();
                        ddlAttendance.Items.Add(li);

                        lnkAttendance.Text = ddlAttendance.Items.Count.ToString().Trim();
                    }
                    myDr.Close();

                    lblSelfAttendance.Text = LoginSession.HgtPendingEmp.ToString();
                    string text = lblSelfAttendance.Text;
                    lblSelfAttendance.Text = text.Replace("#PENDING", ddlAttendance.Items.Count.ToString().Trim());
                    lnkSelfAttendance.Text = "View Record";
                    lnkSelfAttendance.NavigateUrl = "javascript:attendance('" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "','" + LoginSession.EmpNo.ToString().Trim() + "')"; //To router to eAttendance when clicking on link (condition)

                    string NoOfRecord = string.Empty;
                    if (sSupStaff == "Supervisor")
                    {
                        foreach (string emp3 in emp2)
                        {
                            // Likewise each subordinate adds at most one item, so the supervisor
                            // count is the number of staff with pending timesheets.
                            myDr = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select distinct EMP_NO from OT_TRANS  where STATUS is null and EMP_NO ='" + EscapeSql(emp3) + "'");
                            while (myDr.Read())
                            {
                                ListItem li = new ListItem();
                                li.Value = myDr[0].ToString().Trim();
                                listStaffAttendance.Items.Add(li);

                                NoOfRecord = NoOfRecord + myDr[0].ToString().Trim() + "<br/>";
                            }

                        }
                        myDr.Close();
                    }
                    if (listStaffAttendance.Items.Count == 0)
                    {
                        lblAttendanceGroup.Visible = false;
                        lnkAttendance.Visible = false;
                    }
                    else
                    {
                        lnkAttendance.Text = listStaffAttendance.Items.Count.ToString().Trim();
                        lblAttendanceGroup.Text = LoginSession.HgtPendingSubEmp.ToString();
                        text = lblAttendanceGroup.Text;
                        lblAttendanceGroup.Text = text.Replace("#PENDING", listStaffAttendance.Items.Count.ToString().Trim());
                        lnkAttendance.Text = "View Record";
                        // The link passes the logged-in user's own employee number in both the
                        // self and the supervisor case.
                        lnkAttendance.NavigateUrl = "javascript:attendance('" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "','" + LoginSession.EmpNo.ToString().Trim() + "')"; //To router to eAttendance when clicking on link (condition+supervisor)
                    }
                }

                //eClaim : to check the pending Claims for supervisors and its staffs
                if (!string.IsNullOrEmpty(LoginSession.RuneClaim))
                {
                    string total = string.Empty;
                    string NoOfRecord = string.Empty;
                    IDataReader dr;
                    // This loop is not limited to supervisors; for a Staff user emp2 holds only
                    // the empty entry. DISTINCT makes each employee count once, so the total is
                    // the number of staff with unapproved claims.
                    foreach (string emp3 in emp2)
                    {
                        dr = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select distinct EMPCODE from MEDICAL where CLAIM_APPROVED is null and EMPCODE='" + EscapeSql(emp3.ToString().Trim()) + "'");
                        while (dr.Read())
                        {
                            ListItem li = new ListItem();
                            li.Value = dr[0].ToString().Trim();
                            listStaffClaim.Items.Add(li);


                            NoOfRecord = NoOfRecord + dr[0].ToString().Trim() + "<br/>";

                        }
                    }
                    if (listStaffClaim.Items.Count == 0)
                    {
                        lblClaimGroup.Visible = false;
                        lnkClaim.Visible = false;
                    }
                    else
                    {
                        lnkClaim.Text = listStaffClaim.Items.Count.ToString().Trim();
                        lblClaimGroup.Text = LoginSession.HgtPendingSubEmp.ToString();
                        total = lblClaimGroup.Text;
                        lblClaimGroup.Text = total.Replace("#PENDING", listStaffClaim.Items.Count.ToString().Trim());
                        lnkClaim.Text = "View Record";
                        lnkClaim.NavigateUrl = "javascript:Claim('" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "')";
                    }

                    // Own claims also use DISTINCT on one code, so ddlClaim holds at most one item
                    // and the self label shows 0 or 1.
                    dr = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select distinct EMPCODE from  MEDICAL where CLAIM_APPROVED is null and EMPCODE='" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "'");
                    while (dr.Read())
                    {
                        ListItem li = new ListItem();
                        li.Value = dr[0].ToString().Trim();
                        ddlClaim.Items.Add(li);
                    }

                    lblSelfClaim.Text = LoginSession.HgtPendingEmp.ToString();
                    total = lblSelfClaim.Text;
                    lblSelfClaim.Text = total.Replace("#PENDING", ddlClaim.Items.Count.ToString().Trim());
                    lnkSelfClaim.Text = "View Record";
                    lnkSelfClaim.NavigateUrl = "javascript:Claim('" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "')";
                }

                //Asset : to check the assets taken by staffs
                if (!string.IsNullOrEmpty(LoginSession.RuneHR))
                {
                    string sGroupIds = string.Empty;
                    string sGroupEmpNos = string.Empty;
                    string empgroup = string.Empty;
                    
                    // Group ids are prepended, so rows G1 then G2 give "G2,G1," and the split
                    // yields G2, G1 and a trailing empty entry.
                    IDataReader myHR = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select distinct (GROUP_ID) from EMP_ACS_PROF where EMP_NO = '" + EscapeSql(LoginSession.EmpNo.ToString().Trim()) + "'");
                    while (myHR.Read())
                    {
                        sGroupIds = myHR[0].ToString().Trim() + "," + sGroupIds; //--> GROUP_ID
                    }

                    string[] myGroup = sGroupIds.Split(',');
                    foreach (string gr in myGroup)
                    {
                        // The employee numbers of every group the user belongs to are gathered
                        // into sGroupEmpNos.
                        myHR = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select distinct (EMP_NO) from AGROUP where GROUPNAME='" + EscapeSql(gr) + "'");                        
                        while (myHR.Read())
                        {
                            sGroupEmpNos = myHR[0].ToString().Trim() + "," + sGroupEmpNos; //--> EMP_NO
                        }
                    }
                    // Each group member with an asset whose E_STATUS is 'P' adds an item to ddlHR
                    // and is prepended to empgroup; a member of two groups is looked up and added
                    // twice.
                    string[] asset = sGroupEmpNos.Split(',');
                    foreach (string assetemp in asset)
                    {
                        myHR = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select distinct (EMP_CODE) from E_ASSETS where E_STATUS = 'P' and EMP_CODE ='" + EscapeSql(assetemp) + "'");//--> EMP_NO
                        while (myHR.Read())
                        {
                            empgroup = myHR[0].ToString().Trim() + "," + empgroup;
                            ListItem li = new ListItem();
                            li.Value = myHR[0].ToString().Trim();
                            ddlHR.Items.Add(li);
                        }
                    }

                    // The group-based count is kept in num and the list is cleared before the
                    // subordinate pass refills it.
                    int num = ddlHR.Items.Count;
                    ddlHR.Items.Clear();
                    string[] str = empgroup.Split(',');
                    foreach (string supEmp in emp2)
                    {
                        foreach (string str2 in str)
                        {
                            // The query depends only on supEmp, so a subordinate with pending
                            // assets is added once for every entry of str that differs from it;
                            // with str = X, Y and an empty entry, supEmp Y is added twice. str is
                            // split before the loop, so names prepended to empgroup inside it are
                            // not revisited.
                            if (str2 != supEmp)
                            {
                                myHR = adpDirectoryTemplate.OpenTable(ref DbConn, false, "select distinct (EMP_CODE) from E_ASSETS where E_STATUS = 'P' and EMP_CODE = '" + EscapeSql(supEmp) + "'");  //--> EMP_NO
                                while (myHR.Read())
                                {
                                    empgroup = myHR[0].ToString().Trim() + "," + empgroup;
                                    ListItem li = new ListItem();
                                    li.Value = myHR[0].ToString().Trim();
                                    ddlHR.Items.Add(li);
                                }                                
                            }
                        }                        
                    }

                    // num ends as the group-based count plus the items added in the subordinate
                    // pass.
                    num += ddlHR.Items.Count;
                }

                // Closes the connection opened at the start of the first-request block; every
                // query above must run before this point.
                CloseDB();
            }
        }

        //eAppraisal
        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        //eLeave view record
        protected void btnViewLeave_Click(object sender, EventArgs e)
        {
            // Emits script that points the parent page's leftframe and mainframe at the eLeave
            // menu and view, so the page must be hosted in a frameset with frames of those names;
            // the solution name from PathUtil forms the first path segment.
            Page.RegisterClientScriptBlock("pageChange", "<script>parent.leftframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/LeftNew.aspx?application=eLeave';parent.mainframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx';</script>");
        }

        //eAppraisal view record
        protected void ddlAppraisal_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The appraisal view button appears only after ddlAppraisal posts back with a changed
            // selection.
            btnViewAppraisal.Visible = true;
        }

        protected void btnViewAppraisal_Click(object sender, EventArgs e)
        {
            // Each handler registers its script under its own key; a second registration under the
            // same key in one request keeps only the first block.
            Page.RegisterClientScriptBlock("onChange2", " <script>parent.leftframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Left.aspx?application=eAppraisal';parent.mainframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eAppraisal/Setup/AppraisalProcessForm.aspx';</script>");
        }

        //eAttendance view record
        protected void btnViewAttendance_Click(object sender, EventArgs e)
        {
            // Opens the eTimeClock timesheet with the Left.aspx menu, while the leave and claim
            // handlers use LeftNew.aspx.
            Page.RegisterClientScriptBlock("onChange3", " <script>parent.leftframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Left.aspx?application=eTimeClock';parent.mainframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eTimeClock/TimeSheet.aspx';</script>");
        }

        //eLeave view record from supervisor
        protected void btnViewStaffLeave_Click(object sender, EventArgs e)
        {
            // Supervisor leave goes through GoTo.aspx with access=sup rather than straight to the
            // leave view.
            Page.RegisterClientScriptBlock("onChange4", " <script>parent.leftframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/LeftNew.aspx?application=eLeave';parent.mainframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/GoTo.aspx?system=eLeave&goto=Lv-ViewLeave&access=sup';</script>");
        }

        //eAttendance view record from supervisor
        protected void btnViewStaffAttendance_Click(object sender, EventArgs e)
        {
            // The emp_no passed is the logged-in user's own number, not a selected subordinate's.
            Page.RegisterClientScriptBlock("onChange5", " <script>parent.leftframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Left.aspx?application=eTimeClock';parent.mainframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eTimeClock/TimeSheet.aspx?emp_no=" + LoginSession.EmpNo.ToString().Trim() + "';</script>");
        }

        //eAppraisal view record from supervisor
        protected void btnViewStaffAppraisal_Click(object sender, EventArgs e)
        {
            // Same targets as btnViewAppraisal_Click; only the script key differs.
            Page.RegisterClientScriptBlock("onChange6", " <script>parent.leftframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Left.aspx?application=eAppraisal';parent.mainframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eAppraisal/Setup/AppraisalProcessForm.aspx';</script>");
        }

        //eClaim view record from supervisor
        protected void btnViewStaffClaim_Click(object sender, EventArgs e)
        {
            Page.RegisterClientScriptBlock("onChange7", " <script>parent.leftframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/LeftNew.aspx?application=eClaim';parent.mainframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eClaim.New/Supervisor/ApproveGroup.aspx';</script>");
        }

        //eClaim view record
        protected void btnViewClaim_Click(object sender, EventArgs e)
        {
            // Self and supervisor claim buttons both open the supervisor ApproveGroup page; only
            // the script key differs.
            Page.RegisterClientScriptBlock("onChange8", " <script>parent.leftframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/LeftNew.aspx?application=eClaim';parent.mainframe.location='/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eClaim.New/Supervisor/ApproveGroup.aspx';</script>");
        }
    }
}
