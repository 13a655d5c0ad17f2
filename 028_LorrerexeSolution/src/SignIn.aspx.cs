/*
 * Runs the sign-in page for employees and job applicants over a set of per-company databases.
 * Page_Load clears the session and copies query-string flags into hidden fields. On first load it
 * also fills the year, month and company lists and reads E_SETUP0 settings, which drive the links,
 * banners and maintenance state; ReInitControl rereads those settings on every request.
 * btnLogin_Click checks employee credentials through LogMeIn against the chosen company and, on
 * failure, searches other company databases found through SETUP. It then applies the lockout,
 * writes an audit row, stores a LoginToken in Session and redirects to Redirect.aspx or the
 * two-factor page, while applicants are matched against e_Resume. DbConn and CrossDbConn are
 * shared fields: each Open call must be paired with its Close before another company is opened,
 * and Page_Unload closes DbConn in case a path returned early.
 */
using System;
using System.Web.UI;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Security.Principal;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Core;
using Lorrerex.eSolution.Adapter;
using LoginSession = Lorrerex.WebUtil.LoginSession;
using ConfigUtil = Lorrerex.eSolution.Core.ConfigUtil;
using PathUtil = Lorrerex.DataUtil.PathUtil;

namespace Lorrerex.eSolution
{
    public partial class SignIn : System.Web.UI.Page
    {
        /// <summary>
        /// Company whose database holds the user's own record. It starts equal to the login company
        /// and is overwritten by the cross-database lookups from SETUP.EMPCOM, so tokens can record
        /// Company and OCompany separately and set CrossDatabase to Yes when they differ.
        /// </summary>
        string sOCompany = string.Empty;
        private string OCompany
        {
            get
            {
                return sOCompany;
            }
        }

        /// <summary>
        /// DbConn serves the login company and CrossDbConn serves another company's database. Each
        /// is created lazily by its Open method and set back to null by its Close method, so any
        /// use after a Close needs a fresh Open first or it dereferences null.
        /// </summary>
        DbConnect DbConn = null;
        DbConnect CrossDbConn = null;
        /// <summary>
        /// Filled in Page_Load from paypara1.MASTEREL of the SettingCompany database, taking the
        /// newest row among the selected year and the year before it.
        /// </summary>
        string sSettingAdminPwd;
        /// <summary>
        /// Returns the upper-cased text-box entry when the company text box is shown
        /// (HideCompanyDropDownList 2 or 3). Otherwise it returns the dropdown value unchanged in
        /// case.
        /// </summary>
        string SelectedCompany
        {
            get
            {
                string sSelectedCompany = string.Empty;
                if (txtCompany.Visible) //means not hide company dropdownlist
                {
                    return txtCompany.Text.Trim().ToUpper();
                }
                else
                {
                    return ddlCompany.SelectedValue;
                }
            }
        }
        /// <summary>
        /// Opens the current company's database through OpenDB() and loads the misc-setting table,
        /// then closes it before reading. This works because a DataTable stays usable in memory
        /// after its connection closes. Callers treat "1" as Rijndael, "2" as AES and anything
        /// else, including empty, as plain text. Because it closes DbConn, calling it while DbConn
        /// is open for other work ends that connection.
        /// </summary>
        private string PwdEncrypt
        {
            get
            {
                OpenDB();
                var dt = GetMiscSettingTable();
                CloseDB();
                if (dt != null)
                {
                    // Rows whose PARAM is null are filtered out before Trim is called. The PARAM
                    // match ignores case and surrounding spaces, and only the first matching row's
                    // trimmed VALUE is returned.
                    var rows = (from r in dt.AsEnumerable()
                                where r.Field<string>("PARAM") != null && r.Field<string>("PARAM").Trim().Equals("pwd_encrypt", StringComparison.CurrentCultureIgnoreCase)
                                select r.Field<string>("VALUE").Trim());

                    if (rows.Count() > 0)
                    {
                        return rows.First();
                    }
                }
                // Reached when the settings table failed to load or has no pwd_encrypt row, so the
                // password is then handled as plain text.
                return string.Empty;
            }
        }

        /// <summary>
        /// Issues an encrypted forms-authentication ticket named LOGINCOOKIE. It is valid for 90
        /// seconds, non-persistent and carries empty user data, and is sent as the __LOGINCOOKIE__
        /// response cookie; FormsAuthentication.Encrypt uses the application's machine key.
        /// </summary>
        private void AddRedirCookie()
        {
            //Get the authentication cookie
            //Also set its timeout for resending cookie again(90 seconds)
            FormsAuthenticationTicket tk = new FormsAuthenticationTicket(1, "LOGINCOOKIE",
                                                    DateTime.Now, DateTime.Now.AddSeconds(90), false, "");
            String hash = FormsAuthentication.Encrypt(tk);
            Response.Cookies.Add(new HttpCookie("__LOGINCOOKIE__", hash));
        }

        /// <summary>
        /// Overwrites the same cookie name with an empty value and sets no expiry, so the browser
        /// keeps an empty session cookie in place of the ticket.
        /// </summary>
        private void RemoveRedirCookie()
        {
            Response.Cookies.Add(new HttpCookie("__LOGINCOOKIE__", ""));
        }

        /// <summary>
        /// Records the employee number against the current session id through OnlineUtil, but only
        /// when UserAliveTime is set. btnLogin_Click reads that record through IsOnline to refuse a
        /// second concurrent login.
        /// </summary>
        private void MarkOnline(string sEmpNo)
        {
            if (ConfigurationManager.AppSettings["UserAliveTime"] != null && ConfigurationManager.AppSettings["UserAliveTime"] != "")
                new OnlineUtil().UpdateUser(sEmpNo, HttpContext.Current.Session.SessionID);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so any LoginToken or other session item
            // left from an earlier login is gone before this page decides anything.
            Session.Clear();

            // When MobileSolution is "1" and MobileUtil detects a mobile browser, the Redirect
            // with endResponse true ends the request, so nothing below runs for that browser.
            if (ConfigurationManager.AppSettings["MobileSolution"] != null)
                if (ConfigurationManager.AppSettings["MobileSolution"].Trim() == "1")
                {
                    MobileUtil m = new MobileUtil();
                    if (m.IsMobile())
                    {
                        Response.Redirect("m/Login.aspx", true);
                    }
                }

            // Blanks the five text areas so that only values set later on this request, from
            // settings or defaults, are rendered.
            litTop1.Text = "";
            litTop2.Text = "";
            litMessage.Text = "";
            litNews.Text = "";
            lblGreetingMsg.Text = "";

            if (!IsPostBack)
            {
                // Sending the session cookie with an empty value and an expiry a month in the past
                // makes the browser drop its session id. The next request then starts a new
                // session.
                HttpCookie reqCookies = Response.Cookies["ASP.NET_SessionId"];
                if (reqCookies != null)
                {
                    reqCookies.Value = string.Empty;
                    reqCookies.Expires = DateTime.Now.AddMonths(-1);
                }


                // Query-string values are copied into hidden fields so they survive postbacks.
                // EmpType=Applicant switches to applicant mode, Company takes priority in
                // OpenDB(), and JobID is passed on to Redirect.aspx as Appliedpost.
                if (Request.QueryString["EmpType"] != null && Request.QueryString["EmpType"].ToString() != string.Empty) hidEmpType.Value = Request.QueryString["EmpType"].ToString();
                if (Request.QueryString["Company"] != null && Request.QueryString["Company"].ToString() != string.Empty) hidCompany.Value = Request.QueryString["Company"].ToString();
                if (Request.QueryString["JobID"] != null && Request.QueryString["JobID"].ToString() != string.Empty) hidAppliedPost.Value = Request.QueryString["JobID"].ToString();
                // Any non-empty Home value shows the home-script and job-listing buttons handled
                // by btnHome2_Click and btnJobListing_Click.
                if (Request.QueryString["Home"] != null && Request.QueryString["Home"].ToString() != string.Empty)
                {
                    btnHome2.Visible = true;
                    btnJobListing.Visible = true;
                }
                if (Request.QueryString["EmpId"] != null && Request.QueryString["EmpId"].ToString() != string.Empty)
                {
                    txtEmpNo.Text = Request.QueryString["EmpId"].ToString();
                }

                // ePayroll mode shows the profile row and fills the cycle list. ReInitControl then
                // loads the profile list, and btnLogin_Click treats the login as a payroll run
                // because liProfile is visible.
                if (!string.IsNullOrEmpty(Request["eApplication"]) && Request["eApplication"].Equals("ePayroll"))
                {
                    liProfile.Visible = true;
                    FillDDLCycle();
                }

                string sCompany = string.Empty;

                // The applicant test upper-cases the hidden value, so EmpType=applicant in any
                // case qualifies. The company and period rows are hidden through CSS rather than
                // Visible, so they are still rendered and their values still post back.
                if (hidEmpType.Value != "" && hidEmpType.Value.ToUpper() == "APPLICANT")
                {
                    liCompany.Style.Add("display", "none");
                    liPeriod.Style.Add("display", "none");
                    lblEmpNo.Text = "Applicant ID:";

                    lnkRegister.Target = "_self";
                    lnkForgotPwd.Target = "_self";
                    // The registration link uses the Company query value when given, otherwise the
                    // DefaultCompany app setting, trimmed.
                    if (hidCompany.Value == "") sCompany = ConfigUtil.GetAppSettingValue("DefaultCompany"); else sCompany = hidCompany.Value;
                    lnkRegister.NavigateUrl = "~/ERecruit/Newregister.aspx?company=" + sCompany.Trim() + "&system=ERECRUIT&type=NEW&JobID=" + hidAppliedPost.Value;
                    lnkRegister.Visible = true;
                    liRegisterLink.Visible = true;

                    //Applicant Auto Login from the website
                    if (hidEmpType.Value != "" && LoginSession.EmpNo != "" && LoginSession.P != "")
                    {
                        txtEmpNo.Text = LoginSession.EmpNo;
                        txtPassword.Text = LoginSession.P;
                        bool login = IsLoginApplicant();
                        // InitControl, which sets txtCompany visibility from
                        // HideCompanyDropDownList, runs only after this branch. At this point the
                        // text box visibility is still the control's initial value.
                        if (txtCompany.Visible) sCompany = txtCompany.Text.Trim().ToUpper(); //User login keyin the company manually
                        if (login)
                        {
                            // The password kept in LoginSession.P is converted to the same form
                            // the database uses: Rijndael for pwd_encrypt 1, AES for 2, and
                            // unchanged otherwise.
                            string strEncPwd = txtPassword.Text.Trim();
                            string strPwdEncrypt = PwdEncrypt;
                            if (strPwdEncrypt == "1")
                            {
                                RijndaelEncrypt rijndaelEncryptLogin = new RijndaelEncrypt();
                                strEncPwd = rijndaelEncryptLogin.Encrypting(strEncPwd);
                            }
                            else if (strPwdEncrypt == "2")
                            {
                                //AES encryption                                     
                                strEncPwd = EncryptUtil.AesEncrypt(strEncPwd);
                            }

                            // An empty LoginToken is stored in Session to mark the login, while
                            // the applicant's details go into LoginSession fields instead.
                            LoginToken tk = new LoginToken();
                            Session["LoginToken"] = tk;

                            LoginSession.EmpNo = txtEmpNo.Text.Trim();
                            // Period is the year value followed directly by the two-digit month
                            // with no separator, so month 07 appends "07" to the selected year.
                            LoginSession.Period = ddlYear.SelectedValue.Trim() + ddlMonth.SelectedValue.Trim();
                            LoginSession.Year = ddlYear.SelectedValue.Trim();
                            LoginSession.Month = ddlMonth.SelectedValue.Trim();
                            LoginSession.Cycle = ddlCycle.SelectedValue.Trim();
                            LoginSession.P = strEncPwd;
                            LoginSession.Company = sCompany;
                            sOCompany = sCompany;
                            LoginSession.OCompany = OCompany;
                            LoginSession.ERecruitAccess = "Applicant";
                            LoginSession.CrossDatabase = "No";
                            // OCompany returns sOCompany, which was just set to sCompany, so on
                            // this path the two are equal and CrossDatabase stays "No".
                            if (LoginSession.Company != LoginSession.OCompany) LoginSession.CrossDatabase = "Yes";

                            // Built from the server culture's short date and short time patterns,
                            // so the stored text depends on the culture the application runs
                            // under.
                            LoginSession.LogDateTime = DateTime.Now.ToShortDateString().ToString() + " " + DateTime.Now.ToShortTimeString();
                            LoginSession.Style = "indexer";

                            // Response.Redirect with one argument ends the response, so the
                            // dropdown filling and settings reads below do not run after a
                            // successful auto-login.
                            Response.Redirect("/" + PathUtil.GetSolutionName()
                                + "/Redirect.aspx?Appliedpost=" + hidAppliedPost.Value);

                        }
                        else
                        {
                            // Returning here exits Page_Load entirely, so the year, month and
                            // company lists are not filled and ReInitControl does not run for this
                            // request.
                            MsgBox.MsgPrompt(this, "Invalid ID or password! 4");
                            return;
                        }
                    }
                }
                else
                {
                    lblEmpNo.Text = "Emp No";
                }

                // The order matters: years and months must exist before InitControl, whose
                // ShowNextYear and HideYearMonthDropDownList options read them. InitControl must
                // also run before FillDDLCompany, which checks the txtCompany visibility that
                // InitControl sets.
                FillDDLYearMonth();
                InitControl();
                FillDDLCompany();



                // SettingCompany names the database whose paypara1 and E_SETUP0 rows supply the
                // admin value, maintenance state, forgot-password link and page texts on first
                // load.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
                {
                    string sSettingCompany = ConfigurationManager.AppSettings["SettingCompany"].ToString();

                    bool bRet = OpenDB(sSettingCompany);

                    // Matches the selected year or the year before it, newest first, so the
                    // selected year's row wins when both exist. For example, year N selected also
                    // matches N-1. Convert.ToInt32 requires the year value to be numeric.
                    string sql = "select MASTEREL from paypara1 where (YEAR = '" + ddlYear.SelectedValue.Trim() + "' or YEAR = '" + Convert.ToString(Convert.ToInt32(ddlYear.SelectedValue.Trim()) - 1) + "') order by YEAR desc";
                    IDataReader reader = null;
                    bRet = DbConn.FillReader(sql, false, ref reader);
                    if (!bRet)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    if (reader.Read()) sSettingAdminPwd = reader.GetValue(0).ToString().Trim();
                    reader.Close();

                    //if can't get from last year, use current year
                    if (sSettingAdminPwd == "" && ddlYear.SelectedValue.Trim() != DateTime.Now.Year.ToString())
                    {
                        sql = "select MASTEREL from paypara1 where year = '" + DateTime.Now.Year.ToString() + "'";
                        reader = null;
                        bRet = DbConn.FillReader(sql, false, ref reader);
                        if (!bRet)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                        if (reader.Read()) sSettingAdminPwd = reader.GetValue(0).ToString().Trim();
                        reader.Close();
                    }

                    // Only two parameters are needed here: stop_app for maintenance mode and
                    // forgot_pwd for the password-recovery link.
                    sql = "select PARAM,VALUE,MEMO from E_SETUP0 where PARAM = 'stop_app' or PARAM = 'forgot_pwd'";
                    IDataReader r = null;
                    bRet = DbConn.FillReader(sql, false, ref r);
                    if (!bRet)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);

                        // When the provider's error text matches the missing-table message for
                        // E_SETUP0, a plainer explanation is shown after the raw error.
                        if (DbConn.ErrMsg.Contains("Error 7041:  File not found.  Verify the specified path and file name is correct. Table name: E_SETUP0  AdsCommand query execution failed."))
                            MsgBox.MsgPrompt(this, "The table \"E_SETUP0\" is missing in this database. The database is not setup properly.");

                        CloseDB();
                        return;
                    }

                    bool bForgotPwd = false;
                    string sForgotPwd = "Forgot Password?";
                    while (r.Read())
                    {
                        // A stop_app VALUE of "1" puts "1" into lblStopApplication and the MEMO
                        // into its message label. ReInitControl, IsLoginApplicant and
                        // btnLogin_Click read that label text to block or flag logins.
                        if (r[0].ToString().Trim() == "stop_app" && r[1].ToString().Trim() == "1")
                        {
                            lblStopApplication.Text = r[1].ToString().Trim();
                            lblStopApplicationMsg.Text = r[2].ToString().Trim();
                        }
                        else if (r[0].ToString().Trim() == "forgot_pwd" && r[1].ToString().Trim() == "1")
                        {
                            // A forgot_pwd VALUE of "1" enables the link, and a non-empty MEMO
                            // replaces the default caption.
                            bForgotPwd = true;
                            if (!string.IsNullOrEmpty(r[2].ToString().Trim()))
                                sForgotPwd = r[2].ToString().Trim();
                        }
                    }
                    r.Close();

                    // The dropdown branch applies when a company is selected and
                    // HideCompanyDropDownList is unset, empty or "1". Mode "1" hides the row, but
                    // the dropdown still holds a value. Modes 2 and 3 fall to the text-box branch.
                    if (bForgotPwd && ddlCompany.SelectedValue.Trim() != "" &&
                        (!(ConfigurationManager.AppSettings["HideCompanyDropDownList"] != null && ConfigurationManager.AppSettings["HideCompanyDropDownList"] != "")
                            || ConfigurationManager.AppSettings["HideCompanyDropDownList"] == "1"))
                    {
                        // "#" in a company code is replaced with -HASH- because a raw # would
                        // start a URL fragment and cut off the query string.
                        string sForgotCompany = ddlCompany.SelectedValue.Trim().Replace("#", "-HASH-");
                        if (hidEmpType.Value != "" && hidEmpType.Value.ToUpper() == "APPLICANT")
                        {
                            lnkForgotPwd.Target = "_self";
                            lnkForgotPwd.Text = sForgotPwd;
                            lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + sForgotCompany + "&EmpType=Applicant";
                            lnkForgotPwd.Visible = true;
                        }
                        else
                        {
                            lnkForgotPwd.Text = sForgotPwd;
                            lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + sForgotCompany;
                            lnkForgotPwd.Visible = true;
                        }
                    }
                    else if (bForgotPwd && txtCompany.Text.Trim() != "")
                    {
                        string sForgotCompany = txtCompany.Text.Trim().ToUpper().Replace("#", "-HASH-");
                        if (hidEmpType.Value != "" && hidEmpType.Value.ToUpper() == "APPLICANT")
                        {
                            lnkForgotPwd.Text = sForgotPwd;
                            // Applicant links carry the hidden Company value, or DefaultCompany
                            // when it is empty, rather than the typed company.
                            if (hidCompany.Value != "")
                                lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + hidCompany.Value + "&EmpType=Applicant";
                            else
                                lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + ConfigurationManager.AppSettings["DefaultCompany"].ToString() + "&EmpType=Applicant";

                            lnkForgotPwd.Visible = true;
                        }
                        else
                        {
                            lnkForgotPwd.Text = sForgotPwd;
                            lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + sForgotCompany;
                            lnkForgotPwd.Visible = true;
                        }
                    }
                    else
                    {
                        // Clearing NavigateUrl as well as hiding the link leaves no stale target
                        // from an earlier setting.
                        lnkForgotPwd.NavigateUrl = "";
                        lnkForgotPwd.Visible = false;
                    }

                    // For applicants this rebuilds the registration link with DefaultCompany and
                    // no JobID, replacing the link set earlier in this request.
                    if (hidEmpType.Value != "" && hidEmpType.Value.ToUpper() == "APPLICANT")
                    {
                        lblEmpNo.Text = "Applicant ID:";
                        lnkRegister.Target = "_self";
                        lnkRegister.NavigateUrl = "~/ERecruit/Newregister.aspx?company=" + ConfigurationManager.AppSettings["DefaultCompany"].ToString() + "&system=ERECRUIT&type=NEW"; lnkRegister.Visible = true;
                        liRegisterLink.Visible = true;
                    }

                    //create labels dynamically
                    sql = "select PARAM,VALUE,MEMO from E_SETUP0 where category = 'System' and (Param = 'litTop1' or Param = 'litTop2' or Param = 'litMessage' or Param = 'litNews' or Param = 'lblGreetingMsg')";
                    r = null;
                    bRet = DbConn.FillReader(sql, false, ref r);
                    if (!bRet)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    while (r.Read())
                    {
                        if (r[0].ToString().Trim() == "litTop1" && r[2].ToString().Trim() != "")
                            litTop1.Text = "<td>" + r[2].ToString().Trim().Replace("#BLANK", "&nbsp") + "</td>";
                        else if (r[0].ToString().Trim() == "litTop2" && r[2].ToString().Trim() != "")
                            litTop2.Text = "<td>" + r[2].ToString().Trim().Replace("#BLANK", "&nbsp") + "</td>";
                        else if (r[0].ToString().Trim() == "litMessage" && r[2].ToString().Trim() != "")
                            litMessage.Text = r[2].ToString().Trim();
                        else if (r[0].ToString().Trim() == "litNews" && r[2].ToString().Trim() != "")
                            litNews.Text = "<pre>" + r[2].ToString().Trim() + "</pre>";
                        else if (r[0].ToString().Trim() == "lblGreetingMsg" && r[2].ToString().Trim() != "")
                            lblGreetingMsg.Text = r[2].ToString().Trim();
                    }
                    r.Close();
                    CloseDB();
                }

                litTop1.Text = "";
                litTop2.Text = "";
                litMessage.Text = "";
                litNews.Text = "";
                lblGreetingMsg.Text = "";

                // For one specific client code with a DefaultCompany set, the period, cycle and
                // company dropdowns are locked. Year and month are re-enabled during January, or
                // in any other month when UnlockPeriod is configured.
                string sClientCode = PathUtil.GetClientName();
                string sDefaultCompany = ConfigUtil.GetAppSettingValue("DefaultCompany");
                if (sClientCode.Equals("ALRORO", StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(sDefaultCompany))
                {
                    ddlYear.Enabled = false;
                    ddlMonth.Enabled = false;
                    ddlCycle.Enabled = false;
                    ddlCompany.Enabled = false;
                    if (DateTime.Today >= new DateTime(2009, 1, 1) && DateTime.Today.Month == 1)
                    {
                        ddlYear.Enabled = true;
                        ddlMonth.Enabled = true;
                    }
                    else
                    {
                        if (PathUtil.IsConfigured("UnlockPeriod"))
                        {
                            ddlYear.Enabled = true;
                            ddlMonth.Enabled = true;
                        }
                    }
                }
                if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1")
                {
                    //For AD Sign-in
                    string ADUser = User.Identity.Name;
                    string ADDomain = string.Empty;
                    string ADEmployeeName = User.Identity.Name;
                    if (ConfigurationManager.AppSettings["ADSignOnByWindowsIdentity"] != null && ConfigurationManager.AppSettings["ADSignOnByWindowsIdentity"].ToString() == "1")
                    {
                        // WindowsIdentity.GetCurrent is the identity the worker thread runs under,
                        // which can differ from the user the request authenticated as.
                        ADUser = WindowsIdentity.GetCurrent().Name;
                        ADEmployeeName = WindowsIdentity.GetCurrent().Name;
                    }
                    if (ADUser.Contains("\\"))
                    {
                        string[] sPara = ADUser.Split('\\');
                        ADDomain = sPara[0].ToString();
                        ADEmployeeName = sPara[1].ToString(); //Employee Name
                    }

                    if (ConfigurationManager.AppSettings["ADSignOnWithDomain"] != null && ConfigurationManager.AppSettings["ADSignOnWithDomain"].ToString() == "1")
                        ADEmployeeName = ADUser;

                    // Only used when no greeting was configured. Hours 18 to 23 give evening, 12
                    // to 17 afternoon, 6 to 11 morning, and 0 to 5 night.
                    if (lblGreetingMsg.Text == "")
                    {
                        if (DateTime.Now.Hour >= 18) lblGreetingMsg.Text = "Good Evening, " + ADEmployeeName;
                        else if (DateTime.Now.Hour >= 12) lblGreetingMsg.Text = "Good Afternoon, " + ADEmployeeName;
                        else if (DateTime.Now.Hour >= 6) lblGreetingMsg.Text = "Good Morning, " + ADEmployeeName;
                        else lblGreetingMsg.Text = "Good Night, " + ADEmployeeName;
                    }
                }
            }
            // Runs on every request, postbacks included, after the first-load setup above, so the
            // E_SETUP0 settings and year list are rebuilt each time.
            ReInitControl();
            if (string.IsNullOrEmpty(lblGreetingMsg.Text))
            {
                lblGreetingMsg.Text = "Login to eSolution!";
            }
        }

        /// <summary>
        /// Closes DbConn if an early return left it open; CloseDB does nothing but reset the field
        /// when it is already null.
        /// </summary>
        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        /// <summary>
        /// Applies web.config switches to the page's controls. It is called only on first load,
        /// from inside the !IsPostBack branch of Page_Load.
        /// </summary>
        private void InitControl()
        {
            #region General
            string strLoginPageTitle = ConfigUtil.GetAppSettingValue("LoginPageTitle");
            if (!string.IsNullOrEmpty(strLoginPageTitle))
                this.Page.Title = strLoginPageTitle;

            //Whether authenticate from 3rd party portal
            if (ConfigUtil.GetAppSettingValue("AuthenticateFromPortal") == "1")
            {
                // When the page must be reached through a portal and LoginSession lacks the portal
                // flag, the stop label is set to "1". Logins are then refused as in maintenance
                // mode, with AuthenticateFailMessage as the text when configured.
                if (LoginSession.IsAuthenticateFromPortal != "1")
                {
                    lblStopApplication.Text = "1";
                    lblStopApplicationMsg.Text = "Invalid Authentication!";

                    if (ConfigUtil.GetAppSettingValue("AuthenticateFailMessage") != "")
                        lblStopApplicationMsg.Text = ConfigUtil.GetAppSettingValue("AuthenticateFailMessage");
                }
            }

            // Mode "1" always hides the period row. Mode "2" hides it unless index 11 is selected,
            // which is month 12 in the 01 to 12 list built by FillDDLYearMonth.
            string strHideYearMonthDropDownList = ConfigUtil.GetAppSettingValue("HideYearMonthDropDownList");
            if (!string.IsNullOrEmpty(strHideYearMonthDropDownList))
            {
                if (strHideYearMonthDropDownList == "1") liPeriod.Visible = false;
                else if (strHideYearMonthDropDownList == "2")
                {
                    if (ddlMonth.SelectedIndex != 11)
                        liPeriod.Visible = false;
                }
            }

            if (ConfigurationManager.AppSettings["HideCycleDropDownList"] != null && ConfigurationManager.AppSettings["HideCycleDropDownList"].ToString() == "1")
                ddlCycle.Visible = false;

            if (ConfigurationManager.AppSettings["LoginPageMessage"] != null && ConfigurationManager.AppSettings["LoginPageMessage"].ToString().Trim() != "")
            {
                lblMessage.Text = ConfigurationManager.AppSettings["LoginPageMessage"].ToString().Trim();
            }

            // Mode "1" hides the whole company row, although the dropdown keeps its value. Mode
            // "2" swaps in an editable text box and mode "3" a read-only one. A company request
            // value has -n- turned back into &, the reverse of the encoding used when building the
            // two-factor options.
            string strHideCompanyDropDownList = ConfigUtil.GetAppSettingValue("HideCompanyDropDownList");
            if (!string.IsNullOrEmpty(strHideCompanyDropDownList))
            {
                switch (strHideCompanyDropDownList)
                {
                    case "1":
                        liCompany.Visible = false;
                        break;
                    case "2":
                        ddlCompany.Visible = false;
                        txtCompany.Visible = true;
                        if (Request["company"] != null && Request["company"] != "")
                            txtCompany.Text = Request["company"].Replace("-n-", "&");
                        break;
                    case "3":
                        ddlCompany.Visible = false;
                        txtCompany.Visible = true;
                        txtCompany.ReadOnly = true;
                        if (Request["company"] != null && Request["company"] != "")
                            txtCompany.Text = Request["company"].Replace("-n-", "&");
                        else
                            txtCompany.Text = ConfigurationManager.AppSettings["DefaultCompany"].ToString();
                        break;
                }
            }

            // The integer is converted to a pixel Unit. Convert.ToInt32 throws on a non-numeric
            // CompanyDropDownListWidth.
            if (
                (ConfigurationManager.AppSettings["CompanyDropDownListWidth"] != null
            && ConfigurationManager.AppSettings["CompanyDropDownListWidth"].ToString() != ""))
                ddlCompany.Width = (Unit)Convert.ToInt32(ConfigurationManager.AppSettings["CompanyDropDownListWidth"].ToString());

            // Appends next year to the year list only if it is absent, for example when the
            // past-year range already ends at the current year.
            if (ConfigurationManager.AppSettings["ShowNextYear"] != null && ConfigurationManager.AppSettings["ShowNextYear"].ToString() == "1")
            {
                string sNextYear;
                DateTime tmpDate = DateTime.Now;
                tmpDate = tmpDate.AddYears(1);
                sNextYear = tmpDate.Year.ToString();
                if (ddlYear.Items.FindByValue(sNextYear) == null) ddlYear.Items.Add(sNextYear);
            }

            // text-transform only changes how the text is displayed. The posted value keeps the
            // case the user typed.
            if (ConfigurationManager.AppSettings["LoginIdUpperCase"] != null && ConfigurationManager.AppSettings["LoginIdUpperCase"].ToString() == "1")
            {
                txtEmpNo.Style.Add("text-transform", "uppercase");
            }

            if (ConfigurationManager.AppSettings["HideNewsScrollList"] != null && ConfigurationManager.AppSettings["HideNewsScrollList"].ToString() == "1") divNews.Visible = false;

            #endregion


        }

        /// <summary>
        /// Runs on every request. It registers the client-side row swaps, then, when a company is
        /// known, opens that company's database to rebuild the year and profile lists and read the
        /// E_SETUP0 settings for maintenance, links and texts. The applicant greeting, default
        /// maintenance message and main image are applied last.
        /// </summary>
        private void ReInitControl()
        {
            string sHideCompanyDropDownList;

            #region Swap the rows

            if (ConfigurationManager.AppSettings["SwitchDropDownList"] != null && ConfigurationManager.AppSettings["SwitchDropDownList"].ToString() != "")
            {
                // SwitchDropDownList takes pairs like "1:3,2:4", which become swapRows(1,
                // 3);swapRows(2, 4); in one startup script. A pair without a colon makes
                // aRowsNo[1] throw IndexOutOfRangeException.
                string sRegStart = "<script language='javascript'>";
                string[] aRows = ConfigurationManager.AppSettings["SwitchDropDownList"].ToString().Trim().Split(',');
                for (int i = 0; i < aRows.Length; i++)
                {
                    string[] aRowsNo = aRows[i].ToString().Split(':');
                    sRegStart = sRegStart + "swapRows(" + aRowsNo[0] + ", " + aRowsNo[1] + ");";
                }
                sRegStart = sRegStart + "</script>";
                ClientScript.RegisterStartupScript(typeof(Page), "swapRowsScript", sRegStart);
            }

            #endregion

            #region Initialize with Company

            sHideCompanyDropDownList = ConfigUtil.GetAppSettingValue("HideCompanyDropDownList");
            // Database work runs only when a company is available, either selected in the dropdown
            // or typed in a mode 2 or 3 text box.
            if (ddlCompany.SelectedValue.Trim() != "" ||
                (txtCompany.Text.Trim() != "" && (sHideCompanyDropDownList == "2" || sHideCompanyDropDownList == "3")))
            {
                bool bRet = OpenDB();
                if (!bRet)
                {
                    return;
                }
                string sql = string.Empty;
                //We are loading registered established years from LEAVESET table
                if (ConfigurationManager.AppSettings["FollowLeaveSet"] == "1")
                {
                    string sFirstSetYear = System.DateTime.Now.Year.ToTrim();

                    // On postback the posted year is read before Items.Clear, so the user's choice
                    // is reselected when the rebuilt list still contains it; otherwise the current
                    // year is used.
                    if (IsPostBack)
                        sFirstSetYear = ddlYear.SelectedValue;

                    ddlYear.Items.Clear();
                    sql = @"select distinct PERIOD from LEAVESET where (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)  order by PERIOD";

                    DataTable dt = new DataTable();
                    if (!DbConn.OpenTable(sql, ref dt))
                    {
                        MsgBox.MsgPrompt(this, this.DbConn.ErrMsg);
                        Lorrerex.eSolution.Core.LogMeIn bTrackLog = new Lorrerex.eSolution.Core.LogMeIn();
                        bTrackLog.TrackLog(DbConn.ErrMsg, sql);
                        CloseDB();
                        return;
                    }

                    foreach (DataRow row in dt.Rows)
                        ddlYear.Items.Add(row["PERIOD"].ToString().Trim());

                    if (ddlYear.Items.FindByValue(sFirstSetYear) != null)
                        ddlYear.SelectedValue = sFirstSetYear;

                    dt.Clear();
                    dt.Dispose();
                }
                else
                {
                    // Otherwise, LEAVESET periods later than the list's last item are appended.
                    // Because the query starts after the current last entry, rerunning it on
                    // postback adds nothing already listed, and the string comparison orders
                    // four-digit years correctly.
                    string sFirstTableYear = ddlYear.Items[ddlYear.Items.Count - 1].Value;

                    sql = @"select distinct PERIOD from LEAVESET where PERIOD > '" + sFirstTableYear + "'  AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL)  order by PERIOD";
                    IDataReader aReader = null;
                    bRet = DbConn.FillReader(sql, false, ref aReader);
                    if (!bRet)
                    {
                        MsgBox.MsgPrompt(this, this.DbConn.ErrMsg);
                        Lorrerex.eSolution.Core.LogMeIn bTrackLog = new Lorrerex.eSolution.Core.LogMeIn();
                        bTrackLog.TrackLog(DbConn.ErrMsg, sql);
                        CloseDB();
                        return;
                    }
                    while (aReader.Read())
                    {
                        // Convert.ToInt32 requires each PERIOD to be numeric. With ShowNextYear
                        // "0" only years up to the current one are added, while any other value,
                        // including unset, adds them all.
                        int iYearAfterFirst = Convert.ToInt32(aReader.GetValue(0).ToString().Trim());
                        if (ConfigurationManager.AppSettings["ShowNextYear"] != null && ConfigurationManager.AppSettings["ShowNextYear"].ToString() == "0")
                        {
                            if (iYearAfterFirst <= DateTime.Now.Year) ddlYear.Items.Add(iYearAfterFirst.ToString());
                        }
                        else
                            ddlYear.Items.Add(iYearAfterFirst.ToString());
                    }
                    aReader.Close();
                }

                // In payroll mode the ID caption changes and the profile list is filled from the
                // connection opened above, so this must stay before CloseDB.
                if (liProfile.Visible == true)
                {
                    lblEmpNo.Text = "User ID:";
                    FillDDLProfile();
                }

                // The settings are loaded through ParameterAdapter into DbConn's dataset as
                // dtMiscSetting. Null means the load failed, and DbConn.ErrMsg then holds the
                // reason.
                DataTable dMiscSetting = GetMiscSettingTable();
                if (dMiscSetting == null)
                {
                    MsgBox.MsgPrompt(this, "E_SETUP0" + DbConn.ErrMsg);

                    if (DbConn.ErrMsg.Contains("Error 7041:  File not found.  Verify the specified path and file name is correct. Table name: E_SETUP0  AdsCommand query execution failed."))
                        MsgBox.MsgPrompt(this, "The table \"E_SETUP0\" is missing in this database. The database is not setup properly.");

                    CloseDB();
                    return;
                }
                bool bForgotPwd = false;

                string sForgotPwd = "Forgot Password?";

                // A stop_app VALUE of "1" sets the stop label and, when present, the MEMO message.
                // Other values leave the label as earlier code set it.
                var rowsStopApp = from r in dMiscSetting.AsEnumerable()
                                  where r.Field<string>("PARAM") != null && r.Field<string>("PARAM").Trim() == "stop_app"
                                  select r;
                if (rowsStopApp.Count() > 0 && !string.IsNullOrEmpty(rowsStopApp.First().Field<string>("VALUE")) &&
                    rowsStopApp.First().Field<string>("VALUE").Trim() == "1")
                {
                    lblStopApplication.Text = "1";
                    if (rowsStopApp.First().Field<string>("MEMO") != null && !string.IsNullOrEmpty(rowsStopApp.First().Field<string>("MEMO").Trim()))
                        lblStopApplicationMsg.Text = rowsStopApp.First().Field<string>("MEMO");
                }

                #region E_SETUP0 Misc Setting
                var rows = from r in dMiscSetting.AsEnumerable()
                           where r.Field<string>("PARAM") != null && r.Field<string>("PARAM").Trim() == "forgot_pwd"
                           select r;

                if (rows.Count() > 0 && !string.IsNullOrEmpty(rows.First().Field<string>("VALUE")) &&
                    rows.First().Field<string>("VALUE").Trim() == "1")
                {
                    bForgotPwd = true;
                    if (rows.First().Field<string>("MEMO") != null && !string.IsNullOrEmpty(rows.First().Field<string>("MEMO").Trim()))
                        sForgotPwd = rows.First().Field<string>("MEMO").Trim();
                }

                // login_emp_no with VALUE "1" and a non-empty MEMO replaces the caption of the
                // login-ID label.
                rows = from r in dMiscSetting.AsEnumerable()
                       where r.Field<string>("PARAM") != null && r.Field<string>("PARAM").Trim() == "login_emp_no"
                       select r;

                if (rows.Count() > 0 && !string.IsNullOrEmpty(rows.First().Field<string>("VALUE")) &&
                    rows.First().Field<string>("VALUE").Trim() == "1")
                {
                    if (rows.First().Field<string>("MEMO") != null && !string.IsNullOrEmpty(rows.First().Field<string>("MEMO").Trim()))
                    {
                        lblEmpNo.Text = rows.First().Field<string>("MEMO").Trim();
                    }
                }

                //Append to E_SETUP0, forgot_pwd
                string sForgotPwdSetting = ConfigUtil.GetAppSettingValue("ForgotPwd");
                if (!string.IsNullOrEmpty(sForgotPwdSetting) && sForgotPwdSetting == "1")
                {
                    bForgotPwd = true;
                }

                // Same link rules as the first-load code in Page_Load. Here the applicant link
                // uses the hidden Company value, or DefaultCompany, in both the dropdown and the
                // text-box branch.
                if (bForgotPwd && ddlCompany.SelectedValue.Trim() != "" &&
                (!(ConfigurationManager.AppSettings["HideCompanyDropDownList"] != null && ConfigurationManager.AppSettings["HideCompanyDropDownList"] != "")
                    || ConfigurationManager.AppSettings["HideCompanyDropDownList"] == "1"))
                {
                    string sCompany = ddlCompany.SelectedValue.Trim().Replace("#", "-HASH-");
                    if (hidEmpType.Value != "" && hidEmpType.Value.ToUpper() == "APPLICANT")
                    {
                        lnkForgotPwd.Text = sForgotPwd;
                        if (hidCompany.Value != "")
                            lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + hidCompany.Value + "&EmpType=Applicant";
                        else
                            lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + ConfigurationManager.AppSettings["DefaultCompany"].ToString() + "&EmpType=Applicant";
                        lnkForgotPwd.Visible = true;
                    }
                    else
                    {
                        lnkForgotPwd.Text = sForgotPwd;
                        lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + sCompany;
                        lnkForgotPwd.Visible = true;
                    }
                }
                else if (bForgotPwd && txtCompany.Text.Trim() != "")
                {
                    string sCompany = txtCompany.Text.Trim().ToUpper().Replace("#", "-HASH-");
                    if (hidEmpType.Value != "" && hidEmpType.Value.ToUpper() == "APPLICANT")
                    {
                        lnkForgotPwd.Text = sForgotPwd;
                        if (hidCompany.Value != "")
                            lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + hidCompany.Value + "&EmpType=Applicant";
                        else
                            lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + ConfigurationManager.AppSettings["DefaultCompany"].ToString() + "&EmpType=Applicant";

                        lnkForgotPwd.Visible = true;
                    }
                    else
                    {
                        lnkForgotPwd.Text = sForgotPwd;
                        lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + sCompany;
                        lnkForgotPwd.Visible = true;
                    }
                }
                else
                {
                    lnkForgotPwd.NavigateUrl = "";
                    lnkForgotPwd.Visible = false;
                }

                // Each text area follows the same priority: a non-empty E_SETUP0 MEMO, then the
                // matching web.config setting, then built-in text. #BLANK becomes &nbsp in the
                // first two sources.
                string sRet = string.Empty;
                rows = from r in dMiscSetting.AsEnumerable()
                       where r.Field<string>("PARAM") != null && r.Field<string>("PARAM").Trim() == "litTop1"
                       select r;
                if (rows.Count() > 0 && rows.First().Field<string>("MEMO") != null && rows.First().Field<string>("MEMO").Trim().Length > 0)
                {
                    sRet = rows.First().Field<string>("MEMO").Trim().Replace("#BLANK", "&nbsp");
                }
                else
                {
                    if (ConfigurationManager.AppSettings["LoginPageTopMessage"] != null && ConfigurationManager.AppSettings["LoginPageTopMessage"].ToString() != "")
                        sRet = ConfigurationManager.AppSettings["LoginPageTopMessage"].ToString().Replace("#BLANK", "&nbsp");
                    else
                        sRet = "<span style='font-weight:bold;'>Contoso provides the following E-Application to assist HR job:</span>";
                }
                litTop1.Text = sRet;

                sRet = string.Empty;
                rows = from r in dMiscSetting.AsEnumerable()
                       where r.Field<string>("PARAM") != null && r.Field<string>("PARAM").Trim() == "litTop2"
                       select r;
                if (rows.Count() > 0 && rows.First().Field<string>("MEMO") != null && rows.First().Field<string>("MEMO").Trim().Length > 0)
                {
                    sRet = rows.First().Field<string>("MEMO").Trim().Replace("#BLANK", "&nbsp");
                }
                else
                {
                    if (ConfigurationManager.AppSettings["LoginPageTopImage"] != null && ConfigurationManager.AppSettings["LoginPageTopImage"].ToString() != "")
                        sRet = ConfigurationManager.AppSettings["LoginPageTopImage"].ToString().Replace("#BLANK", "&nbsp");
                    else
                    {
                        // The built-in banner is a row of module icons. When Enterprise is "1",
                        // its last cell becomes a link to the solution's EntLogin.aspx.
                        sRet = "<table><tr>\r\n                            <td><IMG src=Image/survey.gif border=0><br>E-Leave</td>\r\n                            <td><IMG src=Image/meethome.gif border=0><br>E-Claim</td>\r\n                            <td><IMG src=Image/events.gif border=0><br>E-HR</td>\r\n                            <td><IMG src=Image/dwshome.gif border=0><br>E-Training</td>\r\n                            <td><IMG src=Image/create.gif border=0><br>E-Attendance</td>";
                        if (ConfigurationManager.AppSettings["Enterprise"] != null && ConfigurationManager.AppSettings["Enterprise"].ToString() == "1")
                            sRet += "<td><IMG src=Image/contact.gif border=0><br><a href='/" + PathUtil.GetSolutionName() + "/EntLogin.aspx'>E-Payroll</a></td>";
                        else
                            sRet += "<td><IMG src=Image/contact.gif border=0><br>E-Booking</td>";
                        sRet += "</tr></table>";
                    }
                }
                litTop2.Text = sRet;

                sRet = string.Empty;
                rows = from r in dMiscSetting.AsEnumerable()
                       where r.Field<string>("PARAM") != null && r.Field<string>("PARAM").Trim() == "litMessage"
                       select r;
                if (rows.Count() > 0 && rows.First().Field<string>("MEMO") != null && rows.First().Field<string>("MEMO").Trim().Length > 0)
                {
                    sRet = rows.First().Field<string>("MEMO").Trim().Replace("#BLANK", "&nbsp");
                }
                else
                {
                    if (ConfigurationManager.AppSettings["LoginPageCenterMessage"] != null && ConfigurationManager.AppSettings["LoginPageCenterMessage"].ToString() != "")
                        sRet = ConfigurationManager.AppSettings["LoginPageCenterMessage"].ToString().Replace("#BLANK", "&nbsp");
                    else
                        sRet = "Contoso offers comprehensive integrated suite of Payroll and HR solutions designed specifically for small, medium and large corporations.";
                }
                litMessage.Text = sRet;

                // News, greeting and ssl_script only override the current text when their MEMO is
                // non-empty, and the ssl_script MEMO is written into litSSLScript as-is.
                rows = from r in dMiscSetting.AsEnumerable()
                       where r.Field<string>("PARAM") != null && r.Field<string>("PARAM").Trim() == "litNews"
                       select r;
                if (rows.Count() > 0 && rows.First().Field<string>("MEMO") != null && rows.First().Field<string>("MEMO").Trim().Length > 0)
                {
                    litNews.Text = rows.First().Field<string>("MEMO").Trim();
                }

                rows = from r in dMiscSetting.AsEnumerable()
                       where r.Field<string>("PARAM") != null && r.Field<string>("PARAM").Trim() == "lblGreetingMsg"
                       select r;
                if (rows.Count() > 0 && rows.First().Field<string>("MEMO") != null && rows.First().Field<string>("MEMO").Trim().Length > 0)
                {
                    lblGreetingMsg.Text = rows.First().Field<string>("MEMO").Trim();
                }

                rows = from r in dMiscSetting.AsEnumerable()
                       where r.Field<string>("PARAM") != null && r.Field<string>("PARAM").Trim() == "ssl_script"
                       select r;
                if (rows.Count() > 0 && rows.First().Field<string>("MEMO") != null && rows.First().Field<string>("MEMO").Trim().Length > 0)
                {
                    litSSLScript.Text = rows.First().Field<string>("MEMO").Trim();
                }

                #endregion

                // Everything after this point only touches controls, so the connection is released
                // here.
                CloseDB();
            }

            // This check is case-sensitive, so only the exact value Applicant gets the applicant
            // greeting, unlike the upper-casing checks elsewhere.
            if (hidEmpType.Value == "Applicant")
            {
                lblGreetingMsg.Text = "Job Applicant Log-in";
            }

            if (lblStopApplication.Text == "1")
            {
                // Maintenance mode always shows a message, using this default when no MEMO or
                // portal message was set.
                if (lblStopApplicationMsg.Text.Trim() == "") lblStopApplicationMsg.Text = "This web site is currently under maintenance, please try later.";
            }

            if (ConfigurationManager.AppSettings["LoginPageMainImage"] != null &&
                ConfigurationManager.AppSettings["LoginPageMainImage"].ToString().Trim() != "")
            {
                // ByCompany builds Image/<code>.jpg from the text box, or blanks the image when
                // the box is empty, or from the dropdown value. For example, company ABC gives
                // Image/ABC.jpg. Any other value is used as the image URL directly.
                if (ConfigurationManager.AppSettings["LoginPageMainImage"].ToString().Trim() == "ByCompany")
                {
                    if (txtCompany.Visible)
                    {
                        if (txtCompany.Text != "")
                            imgMain.Src = "Image/" + txtCompany.Text + ".jpg";
                        else
                            imgMain.Src = "";
                    }
                    else
                        imgMain.Src = "Image/" + ddlCompany.SelectedValue + ".jpg";
                }
                else
                {
                    imgMain.Src = ConfigurationManager.AppSettings["LoginPageMainImage"].ToString().Trim();
                }
            }

            #endregion
        }

        /// <summary>
        /// Lists years from the current year minus NoOfPastYearLogin (default 3) up to the current
        /// year, so the default gives four entries, and selects the current year. Months are 01 to
        /// 12. LoginMonth is padded, so "3" selects "03". A value outside 1 to 12 matches nothing
        /// and leaves the first month selected.
        /// </summary>
        private void FillDDLYearMonth()
        {
            int iCurrentYear = DateTime.Now.Year;
            ddlYear.Items.Clear();
            int iNoOfPastYear = 3;
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["NoOfPastYearLogin"]))
            {
                // Convert.ToInt32 throws on a non-numeric NoOfPastYearLogin.
                iNoOfPastYear = Convert.ToInt32(ConfigurationManager.AppSettings["NoOfPastYearLogin"].ToString());
            }
            for (int i = DateTime.Now.Year - iNoOfPastYear; i <= DateTime.Now.Year; i++)
            {
                ddlYear.Items.Add(i.ToString());
            }

            if (ddlYear.Items.FindByValue(iCurrentYear.ToString()) != null)
            {
                ddlYear.ClearSelection();
                ddlYear.Items.FindByValue(iCurrentYear.ToString()).Selected = true;
            }

            //Month
            ddlMonth.Items.Clear();
            for (int i = 1; i <= 12; i++)
            {
                ddlMonth.Items.Add(i.ToString().PadLeft(2, '0'));
            }
            string sLoginMonth = Lorrerex.eSolution.Core.ConfigUtil.GetAppSettingValue("LoginMonth");
            if (!string.IsNullOrEmpty(sLoginMonth))
            {
                if (ddlMonth.Items.FindByValue(sLoginMonth.PadLeft(2, '0')) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(sLoginMonth.PadLeft(2, '0')).Selected = true;
                }
            }
            else
            {
                string sCurrentMonth = DateTime.Now.Month.ToString().PadLeft(2, '0');
                if (ddlMonth.Items.FindByValue(sCurrentMonth) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(sCurrentMonth).Selected = true;
                }
            }
        }

        /// <summary>
        /// Builds the company list from LogMeIn.GetCompanyList, optionally shows the country list,
        /// and selects DefaultCompany when it is listed.
        /// </summary>
        private void FillDDLCompany()
        {
            //If manual entered company code in the textbox, skip read from dropdownlist
            if (txtCompany.Visible)
            {
                // In text-box mode the company is typed, so no list is loaded and the later
                // dropdown lookups see no items.
                return;
            }

            var logMeIn = new LogMeIn();
            // The argument is !txtCompany.Visible, which is always true here because the visible
            // case returned above.
            var result = logMeIn.GetCompanyList(!txtCompany.Visible);
            if (!result.IsSuccess)
            {
                // When LogMeIn reports the failure needs it, RestartIIS runs the batch file before
                // the error is shown.
                if (result.IsNeedResetIIS)
                {
                    RestartIIS();
                }
                MsgBox.MsgPrompt(this.Page, "Failed to get company list. " + result.ErrMsg);
                return;
            }

            if (result.IsShowCountry)
            {
                liCountry.Visible = true;
                lblCountry.Visible = true;
                ddlCountry.Visible = true;
                if (result.CountryList != null && result.CountryList.Count > 0)
                {
                    for (int i = 0; i < result.CountryList.Count; i++)
                    {
                        ddlCountry.Items.Add(result.CountryList[i]);
                    }
                }

                // Preselects the country passed back by ddlCountry_SelectedIndexChanged's
                // redirect, if that value is in the list.
                var country = Request["Country"];
                if (!string.IsNullOrEmpty(country))
                {
                    if (ddlCountry.Items.FindByValue(country) != null)
                    {
                        ddlCountry.ClearSelection();
                        ddlCountry.Items.FindByValue(country).Selected = true;
                    }
                }
            }

            if (result.CompanyList.Count > 0)
            {
                foreach (var item in result.CompanyList)
                {
                    ddlCompany.Items.Add(new System.Web.UI.WebControls.ListItem()
                    {
                        Text = item.Name,
                        Value = item.Value
                    });
                }
            }

            string defaultCompany = ConfigUtil.GetAppSettingValue("DefaultCompany");
            if (!string.IsNullOrEmpty(defaultCompany))
            {
                if (ddlCompany.Items.FindByValue(defaultCompany) != null)
                {
                    ddlCompany.ClearSelection();
                    ddlCompany.Items.FindByValue(defaultCompany).Selected = true;
                }
            }
        }

        /// <summary>
        /// Employee logins, signalled by an empty EmpType, go through LogMeIn and the
        /// cross-database fallbacks, then the lockout, token, audit and redirect steps. Applicant
        /// logins go through IsLoginApplicant instead.
        /// </summary>
        protected void btnLogin_Click(object sender, EventArgs e)
        {
            string sEmpNo;
            string sProfileId = string.Empty;
            // The ID and password are trimmed here. IsCrossDbLogin(ref, ref) later reads the
            // untrimmed password text box directly.
            sEmpNo = txtEmpNo.Text.Trim();
            string sPwd = txtPassword.Text.Trim();

            // for silverlight
            if (ConfigurationManager.AppSettings["LoginPasswordAsSilverLight"] == "true") sPwd = EncryptionSilverlight.Decrypt(hidPassword.Value.Trim(), "SILVERLIGHT_KEY_PLACEHOLDER");

            if (liProfile.Visible) sProfileId = ddlProfile.SelectedValue.Trim();

            // Enforces one active session per user. Users idle longer than UserAliveTime seconds
            // are removed first, and a login is refused while the ID is still marked online.
            if (ConfigurationManager.AppSettings["UserAliveTime"] != null && ConfigurationManager.AppSettings["UserAliveTime"] != "")
            {
                string sSecond = ConfigurationManager.AppSettings["UserAliveTime"];
                string sSessionId = HttpContext.Current.Session.SessionID;
                OnlineUtil _Online = new OnlineUtil();
                _Online.RemoveInActiveUser(sSecond);
                bool bOnline = _Online.IsOnline(sEmpNo);
                if (bOnline)
                {
                    MsgBox.MsgPrompt(this, "The user already log into the system!");
                    return;
                }
            }

            // Both the login company and the record's own company start as the chosen company; the
            // fallbacks below may change either.
            string sCompany = txtCompany.Visible ? txtCompany.Text.Trim().ToUpper() : ddlCompany.SelectedValue;
            sOCompany = txtCompany.Visible ? txtCompany.Text.Trim().ToUpper() : ddlCompany.SelectedValue;

            if (string.IsNullOrEmpty(hidEmpType.Value))
            {
                LoginToken tk = new LoginToken();
                LogMeIn xx = new LogMeIn();
                LogMeIn.Parameter para = new LogMeIn.Parameter();
                para.EmpNo = sEmpNo;
                para.Pwd = sPwd;
                para.ProfileId = sProfileId;
                para.Year = ddlYear.Text.Trim();
                para.Company = sCompany;
                // The maintenance flag and message are passed only when the stop label holds "1".
                // Dots are replaced with the escape sequence \n.
                string sApplicationIsStopped = lblStopApplication.Text.Trim();
                if (sApplicationIsStopped == "1")
                {
                    para.ApplicationIsStopped = sApplicationIsStopped;
                    para.ApplicationStopMsg = lblStopApplicationMsg.Text.Replace(".", "\\n");
                }
                para.PayrollRun = liProfile.Visible;

                // Opens the chosen company explicitly, so the hidden Company value that OpenDB()
                // would prefer is not used on this path.
                OpenDB(sCompany);
                para.MiscSettingTable = GetMiscSettingTable();
                para.DbConn = DbConn;
                // IsLogin works on the passed connection and settings table and fills tk by
                // reference, so the token may already hold values before the fields below are set.
                var result = xx.IsLogin(para, ref tk);
                CloseDB();

                // The fallbacks apply only to failed non-payroll logins. The SETUP-based search is
                // skipped when LogMeIn reports the password as locked.
                if (!result.IsLogin && !para.PayrollRun)
                {
                    if (result.IsPwdLock != "1")
                    {
                        result.IsLogin = IsCrossDbLogin(para).IsLogin;
                    }
                    // With LoginWithoutSelectCompany "1", every other listed company is tried in
                    // turn. The loop stops at the first success and makes that company the login
                    // company, and sOCompany follows each company tried.
                    string sLoginWithoutSelectCompany = ConfigUtil.GetAppSettingValue("LoginWithoutSelectCompany");
                    if (sLoginWithoutSelectCompany == "1")
                    {
                        for (int i = 0; i < ddlCompany.Items.Count; i++)
                        {
                            if (ddlCompany.Items[i].Value.Equals(sCompany, StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }
                            sOCompany = ddlCompany.Items[i].Value;
                            if (txtCompany.Visible)
                                sOCompany = txtCompany.Text.Trim().ToUpper();
                            
                            OpenDB(ddlCompany.Items[i].Value);
                            para.MiscSettingTable = GetMiscSettingTable();
                            para.DbConn = DbConn;
                            result = xx.IsLogin(para, ref tk);
                            CloseDB();
                            if (result.IsLogin)
                            {
                                sCompany = ddlCompany.Items[i].Value;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the ref overload checks the password in the company that SETUP
                        // assigns to the user. It may rewrite sEmpNo to the matched EMP_NO and
                        // returns that company through sCompanyTmp.
                        string sCompanyTmp = ddlCompany.SelectedValue;
                        var isLogin = IsCrossDbLogin(ref sEmpNo, ref sCompanyTmp);
                        result.IsLogin = isLogin;
                        sOCompany = sCompanyTmp;
                    }
                }

                if (result.IsLogin)
                {
                    string sql;
                    DataTable dt;

                    dt = new DataTable();

                    // The lock is read from INTPASS in the user's own company. A LOCK_DATETIME
                    // still in the future refuses the login with the remaining minutes rounded, so
                    // 7.6 minutes shows as 8.
                    OpenCrossDB(sOCompany);
                    Dictionary<string, object> lockPara = new Dictionary<string, object>();
                    lockPara.Add("ID", sEmpNo);
                    sql = "select PASSWORD,CHANGE_DATE,LOCK_DATETIME from INTPASS where ID=" + CrossDbConn.ParamSyntax + "ID";
                    IDataReader lockReader = null;
                    bool ret = CrossDbConn.FillReader(sql, false, ref lockReader, lockPara);
                    if (!ret)
                    {
                        MsgBox.MsgPrompt(this, this.CrossDbConn.ErrMsg);
                        CloseCrossDB();
                        return;
                    }
                    dt.Load(lockReader);
                    lockReader.Close();
                    CloseCrossDB();

                    if (dt.Rows.Count > 0)
                    {
                        string sLockDateTime = dt.Rows[0]["LOCK_DATETIME"].ToString().Trim();
                        if (Lorrerex.DataUtil.Misc.IsDateTime(sLockDateTime))
                        {
                            if (Convert.ToDateTime(sLockDateTime) >= DateTime.Now)
                            {
                                MsgBox.MsgPrompt(this, "Your password has been locked, please wait " + Math.Round((Convert.ToDateTime(sLockDateTime) - DateTime.Now).TotalMinutes, 0).ToString() + " minutes to re-login.");
                                CloseDB();
                                return;
                            }
                        }
                    }
                    // A successful login discards the failure counter kept in the application
                    // cache for this ID.
                    HttpRuntime.Cache.Remove("LoginRetry_" + sEmpNo.ToUpper());

                    // A profile-specific employee number from LogMeIn replaces the typed ID for
                    // the token and audit row.
                    if (!string.IsNullOrEmpty(result.ProfileEmpNo)) sEmpNo = result.ProfileEmpNo;

                    tk.EmpNo = !string.IsNullOrEmpty(result.EmpNo) ? result.EmpNo : sEmpNo;
                    tk.Period = ddlYear.SelectedValue.Trim() + ddlMonth.SelectedValue.Trim();
                    tk.Year = ddlYear.SelectedValue.Trim();
                    tk.Month = ddlMonth.SelectedValue.Trim();
                    tk.Cycle = ddlCycle.SelectedValue.Trim();
                    // The token keeps the encrypted password when LogMeIn reports pwd_encrypt 1 or
                    // 2, and the trimmed plain password otherwise.
                    tk.P = result.PwdEncrypt == "1" || result.PwdEncrypt == "2" ? result.EncryptedPwd : sPwd;

                    tk.LogCompany = sCompany;
                    tk.Company = sCompany;
                    tk.OCompany = OCompany;
                    tk.ELeaveAccess = "emp";
                    tk.ERecruitAccess = "ADMIN";
                    tk.CrossDatabase = "No";
                    // For example, a login under company A whose record lives in B gives Company
                    // A, OCompany B and CrossDatabase Yes.
                    if (tk.Company != tk.OCompany) tk.CrossDatabase = "Yes";
                    if (result.IsTrnCood == "1") tk.ETrainingAccess = "Coordinator";
                    if (result.IsAppCood == "1") tk.EAppraisalAccess = "Coordinator";
                    tk.LogDateTime = DateTime.Now.ToShortDateString().ToString() + " " + DateTime.Now.ToShortTimeString();
                    tk.Style = "indexer";
                    // Flag "4" is set only for the ADMIN ID when the password text box is blank.
                    tk.NeedChangePwd = sEmpNo.ToUpper() == "ADMIN" && txtPassword.Text.ToTrim() == "" ? "4" : "";

                    // Payroll logins run LogMeIn's post-processing on a fresh connection. An error
                    // message aborts before the token is stored in Session.
                    if (para.PayrollRun)
                    {
                        OpenDB();

                        para.DbConn = DbConn;

                        string sErr = xx.PayrollAfterProcess(para, ref tk);
                        CloseDB();
                        if (!string.IsNullOrEmpty(sErr))
                        {
                            MsgBox.MsgPrompt(this.Page, sErr);
                            return;
                        }
                    }

                    tk.ProfileID = sProfileId;

                    // Marks the typed ID online rather than any remapped sEmpNo, matching the
                    // IsOnline check, which also uses the typed ID.
                    MarkOnline(txtEmpNo.Text.Trim());

                    //Token
                    Session["LoginToken"] = tk;

                    //Audit    
                    OpenDB();

                    AuditItem AuCls = new AuditItem();
                    AuCls.EmpNo = sEmpNo;
                    AuCls.Status = "Success";
                    AuCls.Category = "System";
                    AuCls.TheAction = "Login Page";
                    AuCls.Trans = "Login";
                    AuCls.IP = Request.ServerVariables["REMOTE_ADDR"];

                    if (!Singleton<AuditAdapter>.Instance.Insert(ref DbConn, false, AuCls))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    CloseDB();

                    // Carries the ePayroll flag and any goto target to Redirect.aspx. The first
                    // parameter starts with ? and the second with &.
                    var redirect = string.Empty;
                    if (Lorrerex.WebUtil.LoginSession.PayrollLogin == "1")
                        redirect = "?eApplication=ePayroll";
                    if (!string.IsNullOrEmpty(Request["goto"]))
                    {
                        if (string.IsNullOrEmpty(redirect))
                            redirect += "?goto=" + Request["goto"];
                        else
                            redirect += "&goto=" + Request["goto"];
                    }
                    // 2FA for normal mode
                    bool is2FaEnabled = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["2FA"]);
                    LoginSession.TwoFactorAuthenticated = is2FaEnabled ? ConfigurationManager.AppSettings["2FA"] : "";
                    LoginSession.OtpRequestTimeout = is2FaEnabled ? ConfigurationManager.AppSettings["OtpRequestTimeout"] : "";
                    if (!is2FaEnabled)
                    {
                        OpenDB();
                        var sqlTwoFa = @"select VALUE,MEMO from E_SETUP0 where CATEGORY='System' and PARAM='2fa'";
                        bool bTwoFaRet = this.DbConn.OpenTable(sqlTwoFa, "dtTwoFa");
                        if (!bTwoFaRet)
                        {
                            MsgBox.MsgPrompt(this, this.DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                        is2FaEnabled = DbConn.dbDataSet.Tables["dtTwoFa"].Rows.Count > 0;
                        if (is2FaEnabled)
                        {
                            LoginSession.TwoFactorAuthenticated = DbConn.dbDataSet.Tables["dtTwoFa"].Rows[0]["VALUE"].ToString().Trim();
                            LoginSession.OtpRequestTimeout = DbConn.dbDataSet.Tables["dtTwoFa"].Rows[0]["MEMO"].ToString().Trim();
                        }
                        CloseDB();
                    }

                    // Options passed to the two-factor page: c is the company with & encoded as
                    // -n- so it cannot split the query, u and e are both the login ID, m comes
                    // from the request, x is the period, y the cycle, and b is fixed at "0".
                    String _LogID = sEmpNo;
                    String _LogCompany = sCompany.Replace("&", "-n-");
                    String sMID = Request["m"];
                    String _LogPeriod = String.Format("{0}{1}", ddlYear.SelectedValue, ddlMonth.SelectedValue);
                    String _LogCycle = ddlCycle.SelectedValue;
                    String _LogBackAPS = "0";
                    String _LogNoteID = string.Empty;
                    String _TimeStamp;
                    // The timestamp t gives the two-factor step three minutes; otherwise it is
                    // only ten seconds after now.
                    if (is2FaEnabled)
                    {
                        _TimeStamp = DateTime.Now.AddMinutes(3).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    else
                    {
                        _TimeStamp = DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    String _Options;
                    // An l request value is appended as a ninth option. For example, company A&B,
                    // ID E01 and l=5 give c=A-n-B&u=E01&e=E01&... ending in &l=5.
                    if (!string.IsNullOrEmpty(Request["l"])) _LogNoteID = String.Format("&l={0}", Request["l"]);

                    _Options = String.Format("c={0}&u={1}&e={2}&m={3}&x={4}&y={5}&b={6}&t={7}{8}",
                        _LogCompany,
                        _LogID,
                        _LogID,
                        sMID,
                        _LogPeriod, //Period
                        _LogCycle, //Cycle
                        _LogBackAPS, //BackAPS
                        _TimeStamp, //Time Stamp
                        _LogNoteID
                        );
                    // ADMIN never goes through two-factor. For other users the f field lists the
                    // next and return pages plus a ten-second stamp, and the string is
                    // AES-encrypted twice to form the whole TwoFactor.aspx query.
                    if (_LogID.ToUpper() != "ADMIN" & is2FaEnabled == true)
                    {
                        string temp_Str = "&f=~/Redirect.aspx|~/SignIn.aspx|";
                        string sNextUrl = temp_Str + DateTime.Now.AddSeconds(10).ToString("yyyy-MM-dd HH:mm:ss") + "|";
                        _Options += (sNextUrl);
                        string encryptedData = EncryptUtil.AesEncrypt(_Options);
                        string clientEncryptedData = EncryptUtil.AesEncrypt2(encryptedData);
                        Response.Redirect("~/TwoFactor.aspx?" + clientEncryptedData);
                    }
                    Response.Redirect("~/Redirect.aspx" + redirect);
                }
                else
                {
                    // Every failed employee login is audited before the retry counter is touched.
                    OpenDB();

                    AuditItem AuCls = new AuditItem();
                    AuCls.EmpNo = sEmpNo;
                    AuCls.Status = "Fail";
                    AuCls.Category = "System";
                    AuCls.TheAction = "Login Page";
                    AuCls.Trans = "Login";
                    AuCls.IP = Request.ServerVariables["REMOTE_ADDR"];

                    if (!Singleton<AuditAdapter>.Instance.Insert(ref DbConn, false, AuCls))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // Failures are counted in the application-wide cache under LoginRetry_ plus
                    // the upper-cased ID. Each failure resets the absolute expiry to
                    // PwdFailRetryInterval minutes (default 20), so the count only lapses after
                    // that long without a new failure.
                    int iRetry = 1;

                    string sRetryKey = "LoginRetry_" + sEmpNo.ToUpper();
                    if (HttpRuntime.Cache[sRetryKey] is int) iRetry = (int)HttpRuntime.Cache[sRetryKey] + 1;
                    hidRetry.Value = iRetry.ToString();
                    string sTotalRetry = "3";
                    if ((ConfigurationManager.AppSettings["PwdFailRetry"] != null && ConfigurationManager.AppSettings["PwdFailRetry"].ToString() != ""))
                        sTotalRetry = ConfigurationManager.AppSettings["PwdFailRetry"].ToString();

                    int iMinuteRetry = 20;
                    if ((ConfigurationManager.AppSettings["PwdFailRetryInterval"] != null && ConfigurationManager.AppSettings["PwdFailRetryInterval"].ToString() != ""))
                        iMinuteRetry = Convert.ToInt16(ConfigurationManager.AppSettings["PwdFailRetryInterval"].ToString());
                    HttpRuntime.Cache.Insert(sRetryKey, iRetry, null, DateTime.Now.AddMinutes(iMinuteRetry), System.Web.Caching.Cache.NoSlidingExpiration);

                    // The string comparison locks only when the count exactly equals PwdFailRetry
                    // (default "3"). The lock sets INTPASS.LOCK_DATETIME to now plus the interval
                    // in the database OpenDB() opened.
                    if (hidRetry.Value == sTotalRetry)
                    {
                        Dictionary<string, object> sqlDict = new Dictionary<string, object>();
                        sqlDict.Add("ID", sEmpNo);
                        string sqlUpdate = @"update INTPASS set LOCK_DATETIME= '" + DateTime.Now.AddMinutes(iMinuteRetry).ToString("yyyy-MM-dd HH:mm:ss") + "' where ID = " + DbConn.ParamSyntax + "ID ";
                        bool bRetX = DbConn.ExecuteNonQuery(sqlUpdate, false, sqlDict);
                        if (!bRetX)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }

                    //payroll only
                    if (para.PayrollRun)
                    {
                        // Payroll users have their own counter. PW_ERR_COUNT is raised and ISLOCK
                        // becomes T when it reaches the setting, and that case returns with the
                        // connection still open for Page_Unload to close.
                        if (result.PwErrorCountSetting > 0)
                        {
                            result.PwErrCount = result.PwErrCount + 1;
                            Dictionary<string, object> uPara = new Dictionary<string, object>();
                            uPara.Add("PW_ERR_COUNT", result.PwErrCount);
                            uPara.Add("ISLOCK", (result.PwErrCount == result.PwErrorCountSetting ? "T" : "F"));
                            uPara.Add("USERID", sEmpNo);
                            bool bRetX1 = Singleton<EpayrollAdapter>.Instance.UpdatePWErrbyUserID(uPara, false, ref DbConn);
                            if (!bRetX1)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                CloseDB();
                                return;
                            }

                            if (result.PwErrCount == result.PwErrorCountSetting)
                            {
                                MsgBox.MsgPrompt(this.Page, "Your account has been lock.\\nPlease contact your Administrator.");
                                return;
                            }
                        }
                    }

                    CloseDB();                    
                    // Message priority: LogMeIn's ErrMsgDetail, then for payroll its ErrMsg, then
                    // the default text.
                    string sErrMsg = "Invalid ID or password! 5";
                    if (para.PayrollRun)
                    {
                        if (!string.IsNullOrEmpty(result.ErrMsg)) sErrMsg = result.ErrMsg;
                    }
                    if (!string.IsNullOrEmpty(result.ErrMsgDetail)) sErrMsg = result.ErrMsgDetail;
                    MsgBox.MsgPrompt(this, sErrMsg);
                }
            }
            else
            {
                // Applicant logins are checked against e_Resume. The session company is the hidden
                // Company value, or DefaultCompany upper-cased.
                bool bRet;
                bRet = IsLoginApplicant();

                if (hidCompany.Value == "")
                    sCompany = System.Configuration.ConfigurationManager.AppSettings["DefaultCompany"].ToString().ToUpper();
                else
                    sCompany = hidCompany.Value;

                if (bRet)
                {
                    // The password is converted to the same form as in the Page_Load auto-login,
                    // so LoginSession.P matches the database's stored format.
                    string strEncPwd = txtPassword.Text.Trim();
                    string strPwdEncrypt = PwdEncrypt;
                    if (strPwdEncrypt == "1")
                    {
                        RijndaelEncrypt rijndaelEncryptLogin = new RijndaelEncrypt();
                        strEncPwd = rijndaelEncryptLogin.Encrypting(strEncPwd);
                    }
                    else if (strPwdEncrypt == "2")
                    {
                        //AES encryption                                     
                        strEncPwd = EncryptUtil.AesEncrypt(strEncPwd);
                    }

                    LoginToken tk = new LoginToken();
                    Session["LoginToken"] = tk;

                    LoginSession.EmpNo = txtEmpNo.Text.Trim();
                    LoginSession.Period = ddlYear.SelectedValue.Trim() + ddlMonth.SelectedValue.Trim();
                    LoginSession.Year = ddlYear.SelectedValue.Trim();
                    LoginSession.Month = ddlMonth.SelectedValue.Trim();
                    LoginSession.Cycle = ddlCycle.SelectedValue.Trim();
                    LoginSession.P = strEncPwd;
                    LoginSession.Company = sCompany;
                    LoginSession.ERecruitAccess = "Applicant";
                    MarkOnline(txtEmpNo.Text.Trim());
                    LoginSession.CrossDatabase = "No";

                    LoginSession.LogDateTime = DateTime.Now.ToShortDateString().ToString() + " " + DateTime.Now.ToShortTimeString();
                    LoginSession.Style = "indexer";

                    Response.Redirect("/" + PathUtil.GetSolutionName()
                        + "/Redirect.aspx?Appliedpost=" + hidAppliedPost.Value);
                }
                else
                {
                    // With a hidden Company, a failure sends the applicant back through login.aspx
                    // with the applicant parameters and JobID. Without one, only the message is
                    // shown.
                    if (string.IsNullOrEmpty(hidCompany.Value))
                    {
                        MsgBox.MsgPrompt(this, "Invalid ID or password! 6");
                        return;
                    }
                    else
                        Response.Redirect("/" + PathUtil.GetSolutionName()
                            + "/login.aspx?EmpType=Applicant&home=y&company=" + hidCompany.Value + "&JobID=" + hidAppliedPost.Value);
                }
            }
        }

        /// <summary>
        /// Searches every listed company for an active employee matching the login ID. A match
        /// rewrites p.EmpNo and p.NewIC, so later companies are searched with the matched EMP_NO.
        /// SETUP in the current company then names the user's home company. Login fails when that
        /// company is missing, empty or the same as p.Company, which ends as the last listed
        /// company; otherwise LogMeIn.IsCrossLogin makes the decision.
        /// </summary>
        private LogMeIn.LoginResult IsCrossDbLogin(LogMeIn.Parameter p)
        {
            bool bRet = false;

            string sqlOrigin = string.Empty;
            string sql = string.Empty;
            string sField = "EMP_NO";
            Dictionary<string, object> dict = new Dictionary<string, object>();

            //Search all company database
            for (int i = 0; i < this.ddlCompany.Items.Count; i++)
            {
                p.Company = this.ddlCompany.Items[i].Value.ToUpper();
                bRet = OpenCrossDB(p.Company);

                // The login-ID column is LoginIdField, overridden per company by
                // <CODE>-LoginIdField and wrapped in ucase when NonCaseSensitiveLogin is "1";
                // EMP_NO is used when neither is set.
                string sLoginIdField = ConfigUtil.GetAppSettingValue("LoginIdField");
                if (System.Configuration.ConfigurationManager.AppSettings[p.Company + "-LoginIdField"] != null && System.Configuration.ConfigurationManager.AppSettings[p.Company + "-LoginIdField"].ToString() != "")
                    sLoginIdField = System.Configuration.ConfigurationManager.AppSettings[p.Company + "-LoginIdField"].ToString();

                if (!string.IsNullOrEmpty(sLoginIdField))
                {
                    sField = sLoginIdField;
                    if (ConfigurationManager.AppSettings["NonCaseSensitiveLogin"] != null
                            && ConfigurationManager.AppSettings["NonCaseSensitiveLogin"].ToString() == "1")
                    {
                        sField = "ucase(" + sField + ")";
                    }
                }

                sqlOrigin = sField + " = " + CrossDbConn.ParamSyntax + "UNFIELD ";

                dict = new Dictionary<string, object>();
                dict.Add("UNFIELD", p.EmpNo);

                // Only employees without a termination date, or terminated today or later, are
                // matched. The date is formatted yyyy-MM-dd.
                sql = @"select NEW_IC,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,EMP_NO from EMPLOYEE where {0} and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "')";
                sql = string.Format(sql, sqlOrigin);

                // A company whose connection fails to open is skipped without running the query.
                if (!bRet)
                {
                    continue;
                }

                IDataReader reader = null;
                bRet = CrossDbConn.FillReader(sql, false, ref reader, dict);
                if (!bRet)
                {
                    CloseCrossDB();
                    continue;
                }
                if (reader.Read())
                {
                    p.NewIC = reader.GetValue(0).ToString().Trim();
                    p.EmpNo = reader.GetValue(4).ToString().Trim();
                }
                reader.Close();
                CloseCrossDB();
            }

            bRet = OpenDB();
            if (!bRet)
            {
                return new LogMeIn.LoginResult { IsLogin = false };
            }

            //search in setup table, assign EMPCOM for cross database
            IDataReader aReader2 = null;
            dict = new Dictionary<string, object>();
            if (ConfigurationManager.AppSettings["NonCaseSensitiveLogin"] != null
                    && ConfigurationManager.AppSettings["NonCaseSensitiveLogin"].ToString() == "1")
            {
                sqlOrigin = @"ucase(EMPID) = " + this.DbConn.ParamSyntax + "EMPID ";
                dict.Add("EMPID", p.EmpNo.ToUpper());
            }
            else
            {
                sqlOrigin = @"EMPID = " + this.DbConn.ParamSyntax + "EMPID ";
                dict.Add("EMPID", p.EmpNo);
            }            
            sql = @"select EMPID,EMPCOM from SETUP where " + sqlOrigin;
            bRet = DbConn.FillReader(sql, false, ref aReader2, (dict.Count > 0 ? dict : null));
            if (!bRet)
            {                
                return new LogMeIn.LoginResult { IsLogin = false, ErrMsg = "Failed to load setup table", ErrMsgDetail = p.DbConn.ErrMsg };
            }
            if (aReader2.Read())
            {
                // EMPCOM names the company whose database holds the user's password; it is kept in
                // sOCompany for the token.
                this.sOCompany = aReader2.GetValue(1).ToString().Trim();
                aReader2.Close();                
            }
            else
            {
                aReader2.Close();
                return new LogMeIn.LoginResult { IsLogin = false, ErrMsg = "Failed to load setup table", ErrMsgDetail = p.DbConn.ErrMsg };
            }

            if (string.IsNullOrEmpty(this.sOCompany) || this.sOCompany == p.Company)
                return new LogMeIn.LoginResult { IsLogin = false, ErrMsg = "Failed" };

            bRet = OpenCrossDB(this.sOCompany);

            if (!bRet)
            {
                return new LogMeIn.LoginResult { IsLogin = false };
            }
            p.CrossDbConn = CrossDbConn;
            LogMeIn srv = new LogMeIn();
            var result1 = srv.IsCrossLogin(p);

            // Both connections are closed before returning, so callers must reopen either one
            // before using it again.
            this.CloseDB();
            this.CloseCrossDB();
            return result1;
        }

        /// <summary>
        /// Checks the password in the user's home company, as named by SETUP, rather than the one
        /// chosen on the page. It returns true on a match, with sEmpNo rewritten to the matched
        /// EMP_NO and company set to the home company. Every failure path returns false, and some
        /// also show the provider's error.
        /// </summary>
        private bool IsCrossDbLogin(ref string sEmpNo, ref string company)
        {
            bool bRet = OpenDB();
            if (!bRet)
                return false;

            string company_code = string.Empty;
            string sqlOrigin = string.Empty;
            string sql = string.Empty;
            string strNewIC = string.Empty;
            string passwd = string.Empty;
            string pwd_encrypt = string.Empty;
            string enc_pwd = string.Empty;

            string strLoginIdField = "EMP_NO";
            if (ConfigurationManager.AppSettings["LoginIdField"] != null && ConfigurationManager.AppSettings["LoginIdField"].ToString() != "")
                strLoginIdField = ConfigurationManager.AppSettings["LoginIdField"].ToTrim();

            if (ConfigurationManager.AppSettings[company + "-LoginIdField"] != null && ConfigurationManager.AppSettings[company + "-LoginIdField"].ToString() != "")
                strLoginIdField = ConfigurationManager.AppSettings[company + "-LoginIdField"].ToTrim();

            // The case-folding function is UPPER when ConnectionType is SQL and UCASE for the
            // other providers.
            string uPrefix = ConfigurationManager.AppSettings["ConnectionType"].ToTrimString() == "SQL" ? "UPPER" : "UCASE";

            // With a custom login-ID column, every other company in SETUP is searched to translate
            // the typed ID into an EMP_NO and capture NEW_IC. A later match overwrites an earlier
            // one.
            if (strLoginIdField != "EMP_NO")
            {
                sql = @"select distinct EMPCOM from SETUP where EMPCOM <> '" + ddlCompany.SelectedValue.Trim() + @"' and EMPCOM is not null and EMPCOM<>''";

                DataTable dt = new DataTable();
                if (!DbConn.OpenTable(sql, ref dt))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                foreach (DataRow row in dt.Rows)
                {
                    company_code = row["EMPCOM"].ToString().Trim();

                    bRet = OpenCrossDB(company_code);
                    if (!bRet)
                    {
                        continue;
                    }

                    Dictionary<string, object> param = new Dictionary<string, object>();
                    if (ConfigurationManager.AppSettings["NonCaseSensitiveLogin"] != null
                            && ConfigurationManager.AppSettings["NonCaseSensitiveLogin"].ToString() == "1")
                    {
                        sqlOrigin = uPrefix + "(" + strLoginIdField + @") = " + CrossDbConn.ParamSyntax + "UNFIELD ";
                        param.Add("UNFIELD", sEmpNo.ToUpper());
                    }
                    else
                    {
                        sqlOrigin = strLoginIdField + @" = " + CrossDbConn.ParamSyntax + "UNFIELD ";
                        param.Add("UNFIELD", sEmpNo);
                    }
                    sql = @"select NEW_IC,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,EMP_NO from EMPLOYEE where " + sqlOrigin + @" and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "')";
                    IDataReader reader = null;
                    bRet = CrossDbConn.FillReader(sql, false, ref reader, param);
                    if (!bRet)
                    {
                        CloseCrossDB();
                        continue;
                    }

                    if (reader.Read())
                    {
                        strNewIC = reader.GetValue(0).ToString().Trim();
                        sEmpNo = reader.GetValue(4).ToString().Trim();
                    }
                    reader.Close();
                    CloseCrossDB();
                }
            }

            //search in setup table, assign EMPCOM for cross database
            IDataReader aReader2 = null;
            // SETUP is searched for the ID with any company other than the one on the page, taken
            // from the text box or the dropdown.
            Dictionary<string, object> param2 = new Dictionary<string, object>();
            if (ConfigurationManager.AppSettings["NonCaseSensitiveLogin"] != null
                    && ConfigurationManager.AppSettings["NonCaseSensitiveLogin"].ToString() == "1")
            {
                sqlOrigin = @" where " + uPrefix + @"(EMPID) = " + this.DbConn.ParamSyntax + "EMPID ";
                param2.Add("EMPID", sEmpNo.ToUpper());
            }
            else
            {
                sqlOrigin = @" where EMPID = " + this.DbConn.ParamSyntax + "EMPID ";
                param2.Add("EMPID", sEmpNo);
            }
            if (txtCompany.Visible)
            {
                sqlOrigin = sqlOrigin + @" and EMPCOM <> " + this.DbConn.ParamSyntax + "EMPCOM ";
                param2.Add("EMPCOM", txtCompany.Text);
            }
            else
            {
                sqlOrigin = sqlOrigin + @" and EMPCOM <> " + this.DbConn.ParamSyntax + "EMPCOM ";
                param2.Add("EMPCOM", ddlCompany.SelectedValue.Trim());
            }
            sql = @"select EMPID,EMPCOM from SETUP " + sqlOrigin;
            bRet = DbConn.FillReader(sql, false, ref aReader2, (param2.Count > 0 ? param2 : null));
            if (!bRet)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            if (aReader2.Read())
            {
                sOCompany = aReader2.GetValue(1).ToString().Trim();
                aReader2.Close();
                CloseDB();
            }
            else
            {
                aReader2.Close();
                CloseDB();
                return false;
            }

            // False when no home company is found or it matches the page's company, so a
            // same-company record never counts as a cross-database login.
            if (sOCompany == "" || sOCompany == ddlCompany.SelectedValue.Trim() || sOCompany == txtCompany.Text.Trim().ToUpper())
                return false;

            company = sOCompany;
            bRet = OpenCrossDB(sOCompany);
            if (!bRet)
                return false;

            //Cross database should use itself pwd encryprt, otherwise login fail
            pwd_encrypt = string.Empty;
            // The home company's own pwd_encrypt value is read because each database can store
            // passwords in a different form.
            sql = "select PARAM,VALUE from E_SETUP0 where PARAM = 'pwd_encrypt' and CATEGORY = 'System'";

            IDataReader aReader4 = null;
            bRet = CrossDbConn.FillReader(sql, false, ref aReader4);

            if (!bRet)
            {
                MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg);
                CloseCrossDB();
                return false;
            }
            if (aReader4.Read())
            {
                pwd_encrypt = aReader4.GetValue(1).ToString().Trim();
            }
            aReader4.Close();

            // With no login-ID column configured, the employee must exist, active, in the home
            // company under EMP_NO; otherwise the login fails.
            if ((ConfigurationManager.AppSettings["LoginIdField"] == null || ConfigurationManager.AppSettings["LoginIdField"].ToString() == "") &&
                (ConfigurationManager.AppSettings[company_code + "-LoginIdField"] == null || ConfigurationManager.AppSettings[company_code + "-LoginIdField"].ToString() == ""))
            {
                strLoginIdField = "EMP_NO";

                Dictionary<string, object> param3 = new Dictionary<string, object>();
                if (ConfigurationManager.AppSettings["NonCaseSensitiveLogin"] != null
                    && ConfigurationManager.AppSettings["NonCaseSensitiveLogin"].ToString() == "1")
                {
                    sqlOrigin = uPrefix + "(" + strLoginIdField + @") = " + CrossDbConn.ParamSyntax + "UNFIELD ";
                    param3.Add("UNFIELD", sEmpNo.ToUpper());
                }
                else
                {
                    sqlOrigin = strLoginIdField + @" = " + CrossDbConn.ParamSyntax + "UNFIELD ";
                    param3.Add("UNFIELD", sEmpNo);
                }
                sql = @"select NEW_IC,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,EMP_NO from EMPLOYEE where " + sqlOrigin + @" and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "')";
                IDataReader aReader3 = null;
                bRet = CrossDbConn.FillReader(sql, false, ref aReader3, param3);
                if (!bRet)
                {
                    MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg);
                    CloseCrossDB();
                    return false;
                }

                if (aReader3.Read())
                {
                    strNewIC = aReader3.GetValue(0).ToString().Trim();
                    sEmpNo = aReader3.GetValue(4).ToString().Trim();
                }
                else
                {
                    CloseCrossDB();
                    return false;
                }
                aReader3.Close();
            }

            Dictionary<string, object> param4 = new Dictionary<string, object>();
            if (ConfigurationManager.AppSettings["NonCaseSensitiveLogin"] != null
                    && ConfigurationManager.AppSettings["NonCaseSensitiveLogin"].ToString() == "1")
            {
                sqlOrigin = uPrefix + "(ID) = " + CrossDbConn.ParamSyntax + "ID ";
                param4.Add("ID", sEmpNo.ToUpper());
            }
            else
            {
                sqlOrigin = @"ID = " + CrossDbConn.ParamSyntax + "ID ";
                param4.Add("ID", sEmpNo);
            }
            // INTPASS holds the password. Its CHANGE_DATE is stored as LoginSession.LastChangePwd
            // whenever a row exists, even if the password then fails.
            sql = @"select PASSWORD,CHANGE_DATE from INTPASS where " + sqlOrigin;
            IDataReader aReader1 = null;
            bRet = CrossDbConn.FillReader(sql, false, ref aReader1, (param4.Count>0?param4:null));
            if (!bRet)
            {
                MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg);
                CloseCrossDB();
                return false;
            }

            if (aReader1.Read())
            {
                passwd = txtPassword.Text;
                LoginSession.LastChangePwd = aReader1.GetValue(1).ToString().Trim();

                // With pwd_encrypt "1", either the Rijndael form or the plain text matches. Any
                // other value, including "2", compares plain text only.
                if (pwd_encrypt == "1")
                {
                    Lorrerex.WebUtil.RijndaelEncrypt rijndaelEncrypt = new Lorrerex.WebUtil.RijndaelEncrypt();
                    enc_pwd = rijndaelEncrypt.Encrypting(passwd);

                    if (aReader1.GetValue(0).ToString().Trim() == enc_pwd)
                    {
                        aReader1.Close();
                        CloseCrossDB();

                        return true;
                    }
                    else if (aReader1.GetValue(0).ToString().Trim() == passwd)
                    {
                        aReader1.Close();
                        CloseCrossDB();

                        return true;
                    }
                }
                else
                {
                    if (aReader1.GetValue(0).ToString().Trim() == passwd)
                    {
                        aReader1.Close();
                        CloseCrossDB();

                        return true;
                    }
                }
            }
            else
            {
                // With no INTPASS row, the password is accepted when it equals the employee's
                // NEW_IC found earlier.
                if (strNewIC != "" && txtPassword.Text == strNewIC)
                {
                    aReader1.Close();
                    CloseCrossDB();

                    return true;
                }
            }
            aReader1.Close();
            CloseCrossDB();
            return false;
        }

        protected void ddlCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads the page with the chosen country so FillDDLCompany preselects it; the
            // session is cleared again as on any load.
            Response.Redirect("~/Signin.aspx?Country=" + ddlCountry.SelectedValue.Trim());
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Needs DbConn already open. ParameterAdapter fills the dtMiscSetting table of DbConn's
        /// dataset, and that table is returned, or null when the load fails.
        /// </summary>
        private DataTable GetMiscSettingTable()
        {
            var p = new ParameterAdapter.Parameter();
            string table = "dtMiscSetting";
            bool ret = Singleton<ParameterAdapter>.Instance.Open(ref DbConn, table, p);
            if (!ret) return null;
            else return DbConn.dbDataSet.Tables[table];
        }

        protected void btnHome2_Click(object sender, EventArgs e)
        {
            // Runs the MEMO of the enabled eRecruit Home_Script row as a startup script. When no
            // row exists the string stays empty and an empty script block is emitted.
            string strScript = "";
            OpenDB();
            string strSql = "select MEMO from E_SETUP0 where CATEGORY = 'eRecruit' and Value='1' and PARAM = 'Home_Script' ";
            bool bRet = DbConn.ExecuteScalar(strSql, false, ref strScript);
            CloseDB();

            string strscript = "<script language=JavaScript>" + strScript + "</script>";
            ClientScript.RegisterStartupScript(typeof(Page), "Home", strscript, false);
        }

        protected void btnJobListing_Click(object sender, EventArgs e)
        {
            // Opens the job listing for the upper-cased hidden Company value in the same window.
            // JavaScriptStringEncode keeps the URL inside the quoted script string.
            var strUrl = "/" + PathUtil.GetSolutionName() + "/eRecruit/joblisting.aspx?Company=" + hidCompany.Value.ToString().ToUpper() + "";
            ClientScript.RegisterStartupScript(typeof(Page), "JobListng", "<script language=JavaScript>window.open('" + HttpUtility.JavaScriptStringEncode(strUrl) + "','_self');</script>");
        }

        private bool IsLoginApplicant()
        {
            // During maintenance only ADMIN may continue; the ID is compared after trimming and
            // upper-casing.
            if (lblStopApplication.Text.Trim() == "1" && txtEmpNo.Text.Trim().ToUpper() != "ADMIN")
            {
                MsgBox.MsgPrompt(this, "This web site is currently under the maintenance, only administrator is allow to login.");
                return false;
            }

            bool bRet = OpenDB();
            if (!bRet) return false;

            Dictionary<string, object> applicantPara = new Dictionary<string, object>();
            // Quotes are stripped from the ID parameter, but the follow-up comparison uses the
            // unstripped text, so an ID containing a quote never matches.
            applicantPara.Add("EMP_NO", txtEmpNo.Text.Trim().Replace("'", ""));
            applicantPara.Add("NRIC", txtPassword.Text.Trim());
            string sql = @"Select emp_no,emp_name,NRICNO_OR_PRID_OTHER from e_Resume where emp_no = " + DbConn.ParamSyntax + "EMP_NO and NRICNO_OR_PRID_OTHER = " + DbConn.ParamSyntax + "NRIC";

            IDataReader aReader = null;
            bRet = DbConn.FillReader(sql, false, ref aReader, applicantPara);
            if (!bRet)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }
            else
            {
                if (aReader.Read())
                {
                    // The returned row is compared again in C# with ordinal string equality, so
                    // the ID and NRIC must match in exact case even if the database comparison
                    // ignores case. On both result paths the connection stays open until
                    // Page_Unload.
                    if (aReader.GetValue(0).ToString().Trim() == txtEmpNo.Text.Trim() && aReader.GetValue(2).ToString().Trim() == txtPassword.Text.Trim())
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        protected void FillDDLProfile()
        {
            // The profile list is limited to one country: DefaultCountry when set, otherwise
            // SINGAPORE.
            string strDefaultCountry = "SINGAPORE";
            if (ConfigurationManager.AppSettings["DefaultCountry"] != null && ConfigurationManager.AppSettings["DefaultCountry"].ToString() != "")
                strDefaultCountry = ConfigurationManager.AppSettings["DefaultCountry"].ToString().Trim();

            string strSql = "SELECT DISTINCT P.PROFILECODE,P.PROFILEDESC FROM  PAYPARA1 AS P INNER JOIN COMPANIES_COUNTRIES AS CC";
            strSql = strSql + " ON P.PROFILECODE = CC.PROFILECODE WHERE CC.COUNTRY = '" + strDefaultCountry + "'";

            DataTable oDt = new DataTable();

            // Uses the connection ReInitControl opened; on failure it closes that connection, and
            // ReInitControl's later steps then run with DbConn null.
            bool bRet = DbConn.FillTable(strSql, false, ref oDt);

            if (!bRet)
            {
                MsgBox.ErrPrompt(this.Page, this.DbConn.ErrMsg);
                CloseDB();
            }
            else
            {
                DataView oDv = new DataView(oDt);
                if (oDv.Count > 0)
                {
                    this.ddlProfile.DataSource = oDv;
                    this.ddlProfile.DataTextField = "PROFILEDESC";
                    this.ddlProfile.DataValueField = "PROFILECODE";
                    this.ddlProfile.DataBind();
                }

                // Selects the DEFAULT profile code after binding.
                this.ddlProfile.SelectedValue = "DEFAULT";

            }
        }

        protected void FillDDLCycle()
        {
            // Fixed cycle codes E, M and 1 to 5, in that order.
            this.ddlCycle.Items.Clear();
            this.ddlCycle.Items.Add("E");
            this.ddlCycle.Items.Add("M");
            this.ddlCycle.Items.Add("1");
            this.ddlCycle.Items.Add("2");
            this.ddlCycle.Items.Add("3");
            this.ddlCycle.Items.Add("4");
            this.ddlCycle.Items.Add("5");
        }

        protected void RestartIIS()
        {
            // Runs only when bat\resetiis.bat exists under the application. Each line of the file
            // is fed to cmd.exe's standard input, then a marker line and EXIT are sent so the
            // shell ends.
            string strBatFile = Server.MapPath("bat") + "\\" + "resetiis.bat";
            if (System.IO.File.Exists(strBatFile))
            {
                ProcessStartInfo ps = new ProcessStartInfo("cmd.exe");
                ps.UseShellExecute = false;
                ps.RedirectStandardOutput = true;
                ps.RedirectStandardInput = true;
                ps.RedirectStandardError = true;
                ps.WorkingDirectory = Server.MapPath("bat") + "\\";

                Process Execute_Dos = Process.Start(ps);

                StreamReader BatchFile = System.IO.File.OpenText(strBatFile);
                StreamReader ExecuteOut = Execute_Dos.StandardOutput;
                StreamWriter ExecuteWrite = Execute_Dos.StandardInput;

                while (BatchFile.Peek() != -1)
                {
                    ExecuteWrite.WriteLine(BatchFile.ReadLine());
                }

                BatchFile.Close();

                string Log = "# {0} run successfully. Exiting";

                ExecuteWrite.WriteLine(string.Format(Log, strBatFile));
                ExecuteWrite.WriteLine("EXIT");
                Execute_Dos.Close();

                string Result = ExecuteOut.ReadToEnd().Trim();

                ExecuteWrite.Close();
                ExecuteOut.Close();
            }
        }

        private bool OpenDB()
        {
            // Company precedence is the hidden Company value, then the text box in text mode, then
            // the dropdown, with the first two upper-cased. For example, a link with Company=abc
            // opens ABC.
            string sCompany = ddlCompany.SelectedValue.Trim();
            if (txtCompany.Visible) sCompany = txtCompany.Text.Trim().ToUpper();
            if (!string.IsNullOrEmpty(hidCompany.Value)) sCompany = hidCompany.Value.ToString().ToUpper();

            return OpenDB(sCompany);
        }

        private bool OpenDB(string sCompany)
        {
            DbToken dbToken = new DbToken();

            // Built-in default credentials are replaced by AccessUtil's pair when both
            // DBUserFilePath and DBUser are configured.
            string[] access = new string[] { "DB_USER_PLACEHOLDER", "DB_PASSWORD_PLACEHOLDER" };
            if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
            {
                AccessUtil accessUtil = new AccessUtil();
                access = accessUtil.GetAccessInfo(ConfigurationManager.AppSettings["DBUser"].ToString());
            }
            // AdvDBRoot can be overridden per company with <CODE>-AdvDBRoot, and that override is
            // used untrimmed.
            string sAdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
            if (ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"] != null)
                sAdvDBRoot = ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"].ToString();
            switch (ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim())
            {
                // The ADS and ADSOLEDB types build root\Company\CODE\CODE.add, for example D:\Data
                // with ABC giving D:\Data\Company\ABC\ABC.add, and use ":" as the parameter
                // prefix. The SQL type uses the company code as the database name with "@" and
                // lets SqlUser and SqlPassword replace the credentials.
                case "ADS":
                    dbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    dbToken.Database = sAdvDBRoot + @"\Company\" + sCompany + @"\" + sCompany + ".add";
                    dbToken.User = access[0];
                    dbToken.Id = access[1];
                    dbToken.DbSource = 3;
                    dbToken.ParamSyntax = ":";
                    break;
                case "ADSOLEDB":
                    dbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    dbToken.Database = sAdvDBRoot + @"\Company\" + sCompany + @"\" + sCompany + ".add";
                    dbToken.User = access[0];
                    dbToken.Id = access[1];
                    dbToken.DbSource = 2;
                    dbToken.ParamSyntax = ":";
                    break;
                case "SQL":
                    dbToken.Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                    dbToken.Database = sCompany;
                    dbToken.User = access[0];
                    dbToken.Id = access[1];
                    dbToken.DbSource = 1;
                    dbToken.ParamSyntax = "@";
                    if (ConfigurationManager.AppSettings["SqlUser"] != null)
                        dbToken.User = ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                    if (ConfigurationManager.AppSettings["SqlPassword"] != null)
                        dbToken.Id = ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
                    break;
            }
            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null) dbToken.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
            if (ConfigurationManager.AppSettings["DebugFilePath"] != null) dbToken.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();

            // An existing DbConnect is reused and reopened with the new token. The method returns
            // true on every path without checking OpenConnection's outcome.
            if (DbConn == null) DbConn = new DbConnect();
            DbConn.OpenConnection(dbToken);
            return true;
        }

        /// <summary>
        /// Setting the field to null forces the next OpenDB to build a new DbConnect, and makes any
        /// use before reopening dereference null.
        /// </summary>
        private void CloseDB()
        {
            if (DbConn != null) DbConn.CloseConnection();
            DbConn = null;
        }

        /// <summary>
        /// Same construction as OpenDB(string), but for CrossDbConn; the parameter hides the field
        /// of the same name inside this method.
        /// </summary>
        private bool OpenCrossDB(string sOCompany)
        {
            DbToken dbToken = new DbToken();
            string[] access = new string[] { "DB_USER_PLACEHOLDER", "DB_PASSWORD_PLACEHOLDER" };
            if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
            {
                AccessUtil accessUtil = new AccessUtil();
                access = accessUtil.GetAccessInfo(ConfigurationManager.AppSettings["DBUser"].ToString());
            }
            string sAdvDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
            if (ConfigurationManager.AppSettings[sOCompany + "-AdvDBRoot"] != null)
            {
                sAdvDBRoot = ConfigurationManager.AppSettings[sOCompany + "-AdvDBRoot"].ToString();
            }
            switch (ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim())
            {
                case "ADS":
                    dbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    dbToken.Database = sAdvDBRoot + @"\Company\" + sOCompany + @"\" + sOCompany + ".add";
                    dbToken.User = access[0];
                    dbToken.Id = access[1];
                    dbToken.DbSource = 3;
                    dbToken.ParamSyntax = ":";
                    break;
                case "ADSOLEDB":
                    dbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    dbToken.Database = sAdvDBRoot + @"\Company\" + sOCompany + @"\" + sOCompany + ".add";
                    dbToken.User = access[0];
                    dbToken.Id = access[1];
                    dbToken.DbSource = 2;
                    dbToken.ParamSyntax = ":";
                    break;
                case "SQL":
                    dbToken.Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                    dbToken.Database = sOCompany;
                    dbToken.User = access[0];
                    dbToken.Id = access[1];
                    dbToken.DbSource = 1;
                    dbToken.ParamSyntax = "@";
                    if (ConfigurationManager.AppSettings["SqlUser"] != null)
                        dbToken.User = ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                    if (ConfigurationManager.AppSettings["SqlPassword"] != null)
                        dbToken.Id = ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
                    break;
            }
            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null) dbToken.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
            if (ConfigurationManager.AppSettings["DebugFilePath"] != null) dbToken.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();

            if (CrossDbConn == null) CrossDbConn = new DbConnect();
            CrossDbConn.OpenConnection(dbToken);

            return true;
        }

        /// <summary>
        /// Setting the field to null means the next OpenCrossDB builds a new DbConnect.
        /// </summary>
        private void CloseCrossDB()
        {
            if (CrossDbConn != null) CrossDbConn.CloseConnection();
            CrossDbConn = null;
        }
    }
}
