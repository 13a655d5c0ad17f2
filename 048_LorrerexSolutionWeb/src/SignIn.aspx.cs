/*
 * Renders and runs a sign-in page. On the first request, Page_Load fills the year and month lists,
 * then applies configuration switches to the controls, then loads the company and country lists.
 * On every request it then rebuilds the company-dependent text, links and images from the
 * company's "System" parameters. The order matters: InitControls reads the month selection made by
 * FillDdlYearMonth, and FillDdlCompany reads the text-box visibility set by InitControls.
 * btnLogin_Click checks the duplicate-login guard, calls SignInHandler.TryLogin, stores the token
 * in session and redirects, passing the module and page query values on.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Solution.Web.Core.Entities;
using Lorrerex.Solution.Web.Core.Handlers;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Web.Misc.Utils;
using OnlineUtil = Lorrerex.WebUtil.OnlineUtil;
using CompanyHandler = Lorrerex.Solution.Shared.Core.Handlers.CompanyHandler;
using CompanyEntity = Lorrerex.Solution.Shared.Core.Entities.CompanyEntity;

namespace Lorrerex.Solution.Web
{
    public partial class SignIn : System.Web.UI.Page
    {
        /// <summary>
        /// The company code sent with every query and with sign-in. When the free-text box is
        /// shown, it is the trimmed, upper-cased text, so " abc " becomes "ABC". Otherwise it is
        /// the dropdown's value, which is empty when no item is selected.
        /// </summary>
        private string Company
        {
            get { return txtCompany.Visible ? txtCompany.Text.Trim().ToUpper() : ddlCompany.SelectedValue; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, including the login postback, so opening this page discards
            // any earlier session values such as a stored SignInToken.
            Session.Clear();
            if (!IsPostBack)
            {
                FillDdlYearMonth();
                InitControls();
                FillDdlCompany();
            }
            // Runs on postbacks too, so the literals, the forgot-password link and the year list
            // follow the company currently entered or selected.
            ReInitControls();
        }

        protected void Page_Error(object sender, EventArgs e)
        {
            var url = Request.RawUrl;
            // The raw URL is encoded so that its own query string survives as the single url
            // parameter of the error page.
            Server.Transfer("/" + PathUtil.GetSolutionName() + "/ErrorPage.aspx?url=" + System.Web.HttpUtility.UrlEncode(url));
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            var empNo = txtEmpNo.Text.Trim();
            var pwd = txtPassword.Text.Trim();
            #region To prevent multiple invalidate users when all are on SBA timeout
            // The duplicate-login check only runs when UserAliveTime is set. Inactive users are
            // removed first so an expired entry does not block a returning user; this employee is
            // registered against the session only once TryLogin succeeds.
            if (ConfigUtil.Key("UserAliveTime")!="")
            {
                string aliveTime = ConfigUtil.Key("UserAliveTime");
                OnlineUtil vOnline = new OnlineUtil();
                vOnline.RemoveInActiveUser(aliveTime);
                bool bIsUserOnline = vOnline.IsOnline(empNo);
                if (bIsUserOnline)
                {
                    Lorrerex.Web.Misc.MsgBoxs.MsgBox.Prompt(this, "The user already log into the system!");
                    return;
                }
            }
            #endregion

            var token = new SignInToken();
            // Year and Month come from the dropdown texts, for example "2" and "03" style values
            // as built in FillDdlYearMonth, and Company comes from the Company property.
            var handler = new SignInHandler(token) { Param = { UserId = empNo, Pwd = pwd, Year = ddlYear.Text.Trim(), Month = ddlMonth.Text.Trim(), Company = Company } };
            SignInEntity.Result result = handler.TryLogin();
            if (result.IsLogin)
            {
                // The user is recorded against this session ID only after a successful login and
                // only when the alive-time guard is configured, matching the check above.
                if (ConfigUtil.Key("UserAliveTime") != "") new OnlineUtil().UpdateUser(empNo, System.Web.HttpContext.Current.Session.SessionID);
                // The token is stored after Page_Load's Session.Clear in this same request, so it
                // survives into Redirect.aspx.
                Session["SignInToken"] = handler.Token;
                string urlParam = string.Empty;
                if (!string.IsNullOrEmpty(Request["module"])) urlParam += "&module=" + System.Web.HttpUtility.UrlEncode(Request["module"]);
                if (!string.IsNullOrEmpty(Request["page"])) urlParam += "&page=" + System.Web.HttpUtility.UrlEncode(Request["page"]);
                // Builds the query from whichever values exist. With module=a and page=b it gives
                // "?module=a&page=b". With only page=b it gives "?page=b". With neither, there is
                // no query.
                if (!string.IsNullOrEmpty(urlParam)) urlParam = string.Format("?{0}", urlParam.TrimStart('&'));
                // Response.Redirect with one argument ends the current response, so nothing after
                // this runs.
                Response.Redirect("~/Redirect.aspx" + urlParam);
            }
            else
            {
                MsgBox.Prompt(this, result.ErrMsg);
            }
        }

        protected void ddlCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A full GET reload, so the !IsPostBack path runs again and FillDdlCompany filters the
            // companies by the new Country value.
            Response.Redirect("~/Signin.aspx?Country=" + ddlCountry.SelectedValue.Trim());
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebuilds the company-dependent content for the newly selected company. Page_Load has
            // already done the same once on this postback.
            ReInitControls();
        }

        private void CheckUserAgent()
        {
        }

        private void InitControls()
        {
            var sHideCompanyDropDownList = ConfigUtil.Key("HideCompanyDropDownList");
            if (!String.IsNullOrEmpty(sHideCompanyDropDownList))
            {
                // "1" hides the whole company row. "2" swaps in an editable text box. "3" swaps in
                // a read-only text box that falls back to DefaultCompany. Any other value leaves
                // the dropdown as it is. In the query value, "-n-" stands for "&".
                switch (sHideCompanyDropDownList)
                {
                    case "1":
                        liCompany.Visible = false;
                        break;
                    case "2":
                        ddlCompany.Visible = false;
                        txtCompany.Visible = true;
                        txtCompany.Text =  string.IsNullOrEmpty(Request["company"]) ? "" : Request["company"].Replace("-n-","&"); ;
                        break;
                    case "3":
                        ddlCompany.Visible = false;
                        txtCompany.Visible = true;
                        txtCompany.ReadOnly = true;
                        txtCompany.Text = string.IsNullOrEmpty(Request["company"]) ? ConfigUtil.Key("DefaultCompany") : Request["company"].Replace("-n-", "&");
                        break;
                }
            }
            //用於設定 Company DropDownList的寬度
            var sCompanyDDLWidth = ConfigUtil.Key("CompanyDropDownListWidth");
            // The setting is converted with ToInt, so it is a plain pixel count such as "200".
            if (!String.IsNullOrEmpty(sCompanyDDLWidth)) ddlCompany.Width = sCompanyDDLWidth.ToInt();


            //用於設定 Year/Month DropDownList 的顯示方式
            var sHideYearMonthDropDownList = ConfigUtil.Key("HideYearMonthDropDownList");
            if (!String.IsNullOrEmpty(sHideYearMonthDropDownList))
            {
                if (sHideYearMonthDropDownList == "1")
                {
                    liPeriod.Visible = false;
                }
                else if (sHideYearMonthDropDownList == "2")
                {
                    // Index 11 is the twelfth month item, "12", because FillDdlYearMonth has
                    // already filled and selected the months. Under mode "2" the period row
                    // therefore stays visible only when the preselected month is December.
                    if (ddlMonth.SelectedIndex != 11)
                    {
                        liPeriod.Visible = false;
                    }
                }
            }


            #region for ADSignOn

            if (ConfigUtil.Key("ADSignOn") == "1")
            {
                // By default the name comes from the request's user. With
                // ADSignOnByWindowsIdentity it comes from the process's Windows identity instead.
                var sAccount = User.Identity.Name;
                var sUserName = User.Identity.Name;
                if (ConfigUtil.Key("ADSignOnByWindowsIdentity") == "1")
                {
                    sAccount = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                    sUserName = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                }
                if (sAccount.Contains("\\"))
                {
                    var sArr = sAccount.Split('\\');
                    sUserName = sArr[1];
                }
                if (ConfigUtil.Key("ADSignOnWithDomain") == "1") sUserName = sAccount;
                // The greeting uses the server's hour: 18–23 evening, 12–17 afternoon, 6–11
                // morning, 0–5 night. For example, hour 14 fails the first test and matches the
                // second, giving "Good Afternoon". When a company is set, ReInitControls later
                // overwrites this label with the lblGreetingMsg parameter memo, or with an empty
                // string if there is none.
                if (DateTime.Now.Hour >= 18)
                    lblGreetingMsg.Text = "Good Evening, " + sUserName;
                else if (DateTime.Now.Hour >= 12)
                    lblGreetingMsg.Text = "Good Afternoon, " + sUserName;
                else if (DateTime.Now.Hour >= 6)
                    lblGreetingMsg.Text = "Good Morning, " + sUserName;
                else if (DateTime.Now.Hour >= 0)
                    lblGreetingMsg.Text = "Good Night, " + sUserName;
            }
            #endregion for ADSignOn

            if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginPageTitle"))) this.Page.Title = ConfigUtil.Key("LoginPageTitle");
            if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginPageMessage"))) lblMessage.Text = ConfigUtil.Key("LoginPageMessage");
            if (ConfigUtil.Key("LoginIdUpperCase") == "1") txtEmpNo.Style.Add("text-transform", "uppercase");   //用於設定 Login Id 的大小寫
            // Prefills the login ID from the EmpId query value when one is given.
            if (Request.QueryString["EmpId"] != null && Request.QueryString["EmpId"] != String.Empty) txtEmpNo.Text = Request.QueryString["EmpId"];

            var sSwitchDropDownList = ConfigUtil.Key("SwitchDropDownList");
            if (!string.IsNullOrEmpty(sSwitchDropDownList))
            {
                var sSwitchDropDownItems = sSwitchDropDownList.Trim().Split(',');
                // The setting is a comma-separated list of "a:b" pairs. "1:2,3:4" becomes "<script
                // language='javascript'>swapRows(1, 2);swapRows(3, 4);". Every item must contain
                // ':' because index [1] is read for each pair.
                var script = sSwitchDropDownItems.Select(t => t.Split(':')).Aggregate("<script language='javascript'>", (current, sSwitchDropDownItem) => current + ("swapRows(" + sSwitchDropDownItem[0] + ", " + sSwitchDropDownItem[1] + ");"));
                script += "</script>";
                // The fixed key and type mean the script is emitted once per page render.
                ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "swapRowsScript", script);
            }
        }


        private void ReInitControls()
        {
            if (string.IsNullOrEmpty(Company))
            {
                // With no company, a configured main image is blanked rather than shown for an
                // unknown company.
                if (!string.IsNullOrEmpty(ConfigUtil.Key("LoginPageMainImage"))) imgMain.Src = "";
            }
            else
            {
                #region "用於載入Year的清單"

                // Replaces the generated year range with the company's leave-set PERIOD values.
                // The earlier selection is reselected if it still exists; otherwise the list falls
                // back to its default first item.
                if (ConfigUtil.Key("FollowLeaveSet") == "1")     //用於載入Year的清單
                {
                    var sSelectedYear = ddlYear.SelectedValue;
                    ddlYear.Items.Clear();
                    var leaveSetHandler = new LeaveSetHandler(new CredentialToken() { Company = Company });
                    var dtLeaveSet = leaveSetHandler.Get(null);
                    ddlYear.Items.AddRange(dtLeaveSet.AsEnumerable().Select(m => new ListItem(m.Field<string>("PERIOD").Trim())).ToArray());
                    var selectedYearItem = ddlYear.Items.FindByValue(sSelectedYear);
                    if (selectedYearItem != null) selectedYearItem.Selected = true;
                }

                #endregion

                #region "用於停用App"

                string sStopApp = string.Empty;
                string sStopAppMessage = string.Empty;
                // One query fetches all "System" parameters for the company, and the three
                // sections below all filter this same table.
                var parameterHandler = new ParameterHandler(new CredentialToken() { Company = Company });
                var parameterParam = new ParameterParam();
                parameterParam.Query.Category = "System";
                var dt = parameterHandler.Get(parameterParam);
                var dtView = new DataView(dt);
                dtView.RowFilter = string.Format("PARAM='{0}'", "stop_app");
                // The loop stops at the first stop_app row whose VALUE is "1". If none matches,
                // sStopApp keeps the last row's VALUE, or stays empty when there are no rows. An
                // empty MEMO on a matching row falls back to the built-in maintenance text.
                foreach (var view in dtView)
                {
                    var row = (DataRowView)view;
                    sStopApp = row["VALUE"].ToTrim();
                    if (sStopApp == "1")
                    {
                        sStopAppMessage = row["MEMO"].ToTrim();
                        if (string.IsNullOrEmpty(sStopAppMessage)) sStopAppMessage = "This web site is currently under maintenance, please try later.";
                        break;
                    }
                }
                // Only the flag and message are written to labels. Nothing on this page branches
                // on them.
                lblStopApplication.Text = sStopApp;
                lblStopApplicationMsg.Text = sStopAppMessage;

                #endregion
                #region  "設定Forgot Password"

                // The config value is the default, and any forgot_pwd row overrides it. Only the
                // value "1" shows the link. When the matching row's MEMO is empty, the link text
                // is empty, not "Forgot Password?".
                string sForgotPassword = ConfigUtil.Key("ForgotPwd");
                string sForgotPasswordMsg = "Forgot Password?";
                dtView = new DataView(dt);
                dtView.RowFilter = string.Format("PARAM='{0}'", "forgot_pwd");
                foreach (var view in dtView)
                {
                    var row = (DataRowView)view;
                    sForgotPassword = row["VALUE"].ToTrim();
                    if (sForgotPassword == "1")
                    {
                        sForgotPasswordMsg = row["MEMO"].ToTrim();
                        break;
                    }
                }
                if (sForgotPassword == "1")
                {
                    // The selected company is used here, from the text box or the dropdown. '#' is sent as
                    // "-HASH-" so it does not end the query string.
                    var company = Company.Trim().Replace("#", "-HASH-");
                    lnkForgotPwd.Text = sForgotPasswordMsg;
                    lnkForgotPwd.NavigateUrl = "ForgotPwd.aspx?company=" + company;
                    lnkForgotPwd.Visible = true;
                }
                else
                {
                    lnkForgotPwd.NavigateUrl = "";
                    lnkForgotPwd.Visible = false;
                }

                #endregion

                #region for loading the login.jpg
                string loginPageMainImage = ConfigUtil.Key("LoginPageMainImage");
                if (!string.IsNullOrEmpty(loginPageMainImage))
                {
                    // "ByCompany" maps to a per-company file. For company "ABC" this gives
                    // "Images/ABC.jpg". The text-box branch uses the raw text, not the trimmed,
                    // upper-cased Company value.
                    if (loginPageMainImage == "ByCompany")
                    {
                        if (txtCompany.Visible) loginPageMainImage = String.Format("Images/{0}.jpg", txtCompany.Text);
                        else loginPageMainImage = String.Format("Images/{0}.jpg", ddlCompany.SelectedValue);
                    }
                    imgMain.Src = loginPageMainImage;
                }
                var loginPageTopMessage = string.IsNullOrEmpty(ConfigUtil.Key("LoginPageTopMessage")) ? "<span style='font-weight:bold;'>Contoso Systems provides the following E-Application to assist HR job:</span>" : ConfigUtil.Key("LoginPageTopMessage");
                var loginPageTopImage = string.IsNullOrEmpty(ConfigUtil.Key("LoginPageTopImage")) ? @"<table><tr>
                            <td><IMG src=Images/Icon/survey.gif border=0><br>E-Leave</td>
                            <td><IMG src=Images/Icon/meeting.gif border=0><br>E-Claim</td>
                            <td><IMG src=Images/Icon/event.gif border=0><br>E-HR</td>
                            <td><IMG src=Images/Icon/discussion.gif border=0><br>E-Training</td>
                            <td><IMG src=Images/Icon/create.gif border=0><br>E-Attendance</td>
                            </table>" : ConfigUtil.Key("LoginPageTopImage");
                var loginPageCenterMessage = string.IsNullOrEmpty(ConfigUtil.Key("LoginPageCenterMessage")) ? "Contoso Systems offers comprehensive integrated suite of Payroll and HR solutions designed specifically for small, medium and large corporations." : ConfigUtil.Key("LoginPageCenterMessage");
                var sNews = string.Empty;
                var sGreetingMesg = string.Empty;
                var sLoginNotice = string.Empty;
                var sLblEmpNo = "Emp No";
                // Any parameter row with a non-empty MEMO and one of these PARAM names overrides
                // the matching default. When a PARAM appears more than once, the last such row
                // wins.
                foreach (DataRow row in dt.Rows)
                {
                    var sParam = row["PARAM"].ToTrim();
                    var sMemo = row["MEMO"].ToTrim();
                    if (!string.IsNullOrEmpty(sMemo))
                    {
                        switch (sParam)
                        {
                            case "litTop1":
                                loginPageTopMessage = sMemo;
                                break;
                            case "litTop2":
                                loginPageTopImage = sMemo;
                                break;
                            case "litMessage":
                                loginPageCenterMessage = sMemo;
                                break;
                            case "litNews":
                                sNews = sMemo;
                                break;
                            case "lblGreetingMsg":
                                sGreetingMesg = sMemo;
                                break;
                            case "ssl_script":
                                sLoginNotice = sMemo;
                                break;
                            case "login_emp_no":
                                sLblEmpNo = sMemo;
                                break;
                        }
                    }
                }
                // "#BLANK" is expanded only in these three literals. News, greeting, notice and
                // label text are written unchanged.
                litTop1.Text = loginPageTopMessage.Replace("#BLANK", "&nbsp");
                litTop2.Text = loginPageTopImage.Replace("#BLANK", "&nbsp");
                litMessage.Text = loginPageCenterMessage.Replace("#BLANK", "&nbsp");
                litNews.Text = sNews;
                lblGreetingMsg.Text = sGreetingMesg;
                litSSLScript.Text = sLoginNotice;
                lblEmpNo.Text = sLblEmpNo;
                #endregion for loading the login.jpg
            }
        }

        private void FillDdlYearMonth()
        {
            var nowYear = DateTime.Now.Year;
            var endYear = DateTime.Now.Year;
            // The number of past years shown, which is 3 when ShowNextYear is unset.
            var iShowNextYear = 3;

            ddlYear.Items.Clear();
            if (!String.IsNullOrEmpty(ConfigUtil.Key("ShowNextYear"))) iShowNextYear = ConfigUtil.Key("ShowNextYear").ToInt();
            // ShowNextYear both sets the look-back count and, when it is "1", adds next year.
            // Unset gives Y-3..Y for current year Y, "1" gives Y-1..Y+1, and "2" gives Y-2..Y.
            if (ConfigUtil.Key("ShowNextYear") == "1") endYear = nowYear + 1;
            for (var i = nowYear - iShowNextYear; i <= endYear; i++)
            {
                ddlYear.Items.Add(i.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (ddlYear.Items.FindByValue(nowYear.ToString(System.Globalization.CultureInfo.InvariantCulture)) != null)
            {
                ddlYear.ClearSelection();
                ddlYear.Items.FindByValue(nowYear.ToString(System.Globalization.CultureInfo.InvariantCulture)).Selected = true;
            }

            ddlMonth.Items.Clear();
            for (var i = 1; i <= 12; i++)
            {
                // Months are zero-padded, "01" to "12", so LoginMonth and the current month are
                // padded the same way before lookup.
                ddlMonth.Items.Add(i.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0'));
            }
            var loginMonth = ConfigUtil.Key("LoginMonth");
            if (!string.IsNullOrEmpty(loginMonth))
            {
                // A LoginMonth value such as "3" becomes "03". A value not in 01–12 leaves the
                // list with its default selection.
                if (ddlMonth.Items.FindByValue(loginMonth.PadLeft(2, '0')) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(loginMonth.PadLeft(2, '0')).Selected = true;
                }
            }
            else
            {
                var nowMonth = DateTime.Now.Month.ToString(System.Globalization.CultureInfo.InvariantCulture).PadLeft(2, '0');
                if (ddlMonth.Items.FindByValue(nowMonth) != null)
                {
                    ddlMonth.ClearSelection();
                    ddlMonth.Items.FindByValue(nowMonth).Selected = true;
                }
            }

        }

        private void FillDdlCompany()
        {
            // Runs under a root credential because no company has been chosen yet.
            var handler = new CompanyHandler(new CredentialToken() { IsRoot = true });
            var param = new CompanyEntity.Param
            {
                ShowName = ConfigUtil.Key("ShowCompanyNameInDropDownList"),
                ShowCompany = !txtCompany.Visible,
                ExcludeCompany = ConfigUtil.Key("ExcludeCompany"),
                Country = Request["Country"],
                ShowCountry = ConfigUtil.Key("ShowCountryDropdownList"),
                ConnectionType = ConfigUtil.Key("ConnectionType"),
                AdvDatabase = ConfigUtil.Key("AdvDatabase"),
                SqlDatabase = ConfigUtil.Key("SqlDatabase")
            };
            var result = handler.Get(param);
            // On failure the error is shown and both lists stay empty, so Company resolves to an
            // empty string and ReInitControls takes its no-company branch.
            if (!result.Success)
            {
                MsgBox.Prompt(Page, result.ErrMsg);
                return;
            }
            //将数据读入ddlCompany
            if (result.ShowCountry)
            {
                liCountry.Visible = true;
                lblCountry.Visible = true;
                ddlCountry.Visible = true;
                if (result.Countries != null && result.Countries.Count > 0)
                {
                    foreach (var str in result.Countries)
                    {
                        ddlCountry.Items.Add(str);
                    }
                }
                var sCountry = Request["Country"];
                if (!String.IsNullOrEmpty(sCountry))
                {
                    if (ddlCountry.Items.FindByValue(sCountry) != null)
                    {
                        ddlCountry.ClearSelection();
                        ddlCountry.Items.FindByValue(sCountry).Selected = true;
                    }
                }

            }

            if (result.Companies.Count > 0)
            {
                // Items are appended without clearing. This method runs only on the first load,
                // and the dropdown keeps its items across postbacks. Each item shows the company
                // Name and posts the company Code.
                ddlCompany.Items.AddRange(result.Companies.Select(m => new ListItem()
                {
                    Text = m.Name
                    ,
                    Value = m.Code
                }).ToArray());
            }
            //用於設定default company
            string sDefaultCompany = ConfigUtil.Key("DefaultCompany");
            // DefaultCompany is matched against codes, and it is ignored if no company has that
            // code.
            if (!string.IsNullOrEmpty(sDefaultCompany))
            {
                if (ddlCompany.Items.FindByValue(sDefaultCompany) != null)
                {
                    ddlCompany.ClearSelection();
                    ddlCompany.Items.FindByValue(sDefaultCompany).Selected = true;
                }
            }

        }
    }
}
