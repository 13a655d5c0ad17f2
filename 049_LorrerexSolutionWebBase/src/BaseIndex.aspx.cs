/*
 * Code-behind for the signed-in shell page that frames the application. It fills the header
 * labels, logo and company switcher from the session's SignInToken, builds the navigation menu
 * through MenuHandler, and points the main iframe at Main.aspx with an encrypted query. Its public
 * members return settings and script text, such as the idle-logout interval and the weather
 * loader. Static page methods let client script change the token's module and refresh the user's
 * last-active time. The company drop-down redirects through Redirect.aspx with an encrypted switch
 * request.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.Misc;
using static Lorrerex.Misc.Extensions;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.PayrollMerge;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Web.Misc.Utils;
using System.Web.Services;

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseIndex : BasePage
    { 
        #region Properties & Declarations        
        /// <summary>
        /// Recreated on every Page_Load, but used to build the menu only on the first load.
        /// </summary>
        private MenuHandler _menuHandler;

        public string IsMobile
        {
            get { return ""; }
        }
        public bool Logout
        {
            // Idle logout is on whenever the IdleTimeLogout config key has any value; IdleTime
            // converts that same value.
            get { return !string.IsNullOrEmpty(ConfigUtil.Key("IdleTimeLogout")); }
        }
        public double IdleTime
        {
            get
            {
                // The config value is in minutes and the result is in milliseconds: "15" gives 15
                // * 60 * 1000 = 900000.
                return ConfigUtil.Key("IdleTimeLogout").ToDouble() * 60 * 1000;
            }
        }
        public string TabWindow
        {
            get { return SignInToken.Tab; }
        }

        public string ePayrollOnLineChat
        {
            get { return ConfigUtil.Key("ePayrollOnLineChat"); }
        }

        public string CallWeatherMethod()
        {
            string s = "";
            // Uses the same condition as WeatherMethodJavascript, so the call text is emitted only
            // when LoadWeatherInfo is also defined.
            if (SignInToken.Weather == "1" && !string.IsNullOrEmpty(SignInToken.WeatherKey))
            {
                s = "LoadWeatherInfo();";
            }
            return s;
        }
        public string Country
        {
            get
            {
                // Used by GetLock; "SINGAPORE" applies when DefaultCountry is unset or empty.
                string c = string.IsNullOrEmpty(ConfigUtil.Key("DefaultCountry"))
                    ? "SINGAPORE"
                    : ConfigUtil.Key("DefaultCountry");

                return c; 
            }
        }

        public string WeatherMethodJavascript()
        {
            StringBuilder SbMethod = new StringBuilder();

            // The generated LoadWeatherInfo fetches WeatherInfo.aspx as HTML into
            // dvWeatherRawData. After 10 ms it copies the contents of #dvTempTemperature and
            // #dvTempImage into dvTemperature and dvImag. ClientID is used so the selectors match
            // the rendered ids.
            if (SignInToken.Weather == "1" && !string.IsNullOrEmpty(SignInToken.WeatherKey))
            {
                SbMethod.Append("function LoadWeatherInfo() { \n ");
                SbMethod.Append("    try \n ");
                SbMethod.Append("    { \n ");
                SbMethod.Append("        var url = 'WeatherInfo.aspx'; \n ");
                SbMethod.Append("        var data = { }; \n ");
                SbMethod.Append("        $.ajax({ \n ");
                SbMethod.Append("        type: 'GET', \n ");
                SbMethod.Append("            cache: false, \n ");
                SbMethod.Append("            url: url, \n ");
                SbMethod.Append("            data: data, \n ");
                SbMethod.Append("            dataType: 'html', \n ");
                SbMethod.Append("            contentType: 'text/html', \n ");
                SbMethod.Append("            success: function(result) { \n ");
                SbMethod.Append("                setTimeout(function() { \n ");
                SbMethod.Append("                    $('#" + dvWeatherRawData.ClientID + "').html(result); \n ");
                SbMethod.Append("                    var ctrlTemp = $('#" + dvWeatherRawData.ClientID + "').find('#dvTempTemperature'); \n ");
                SbMethod.Append("                    var ctrlImg = $('#" + dvWeatherRawData.ClientID + "').find('#dvTempImage'); \n ");
                SbMethod.Append("                    var tempVal = (ctrlTemp != null) ? ctrlTemp.html() : ''; \n ");
                SbMethod.Append("                    var imgVal = (ctrlImg != null) ? ctrlImg.html() : ''; \n ");
                SbMethod.Append("                    $('#" + dvTemperature.ClientID + "').html(tempVal); \n ");
                SbMethod.Append("                    $('#" + dvImag.ClientID + "').html(imgVal); \n ");
                SbMethod.Append("                }, 10); \n ");
                SbMethod.Append("            }, \n ");
                SbMethod.Append("            error: function(xhr, ajaxOptions, thrownError) { \n ");
                SbMethod.Append("                alert(xhr.responseText); \n ");
                SbMethod.Append("            } \n ");
                SbMethod.Append("        }); \n ");
                SbMethod.Append("    } \n ");
                SbMethod.Append("    catch (hh) { } \n ");
                SbMethod.Append(" } \n ");
            }

            return SbMethod.ToString();
        }


        #endregion

        #region Page Events
        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);

            ibtnSetting.Visible = (SignInToken.Setting == "1");

            // The main frame opens Main.aspx with the module pair AES-encrypted as the whole query
            // string, e.g. "module=Payroll" before encryption.
            string file = string.Format("module={0}", SignInToken.Module);

            file = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt(file);
            mainframe.Attributes["src"] = string.Format("Main.aspx?{0}", file);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string path = IsMobile == "1"
                ? Server.MapPath(@"Menu\m")
                : Server.MapPath(@"Menu");

            // Menu definitions come from the Menu folder, or from Menu\m in mobile mode, together
            // with the credential and session id.
            _menuHandler = new MenuHandler(Credential, path, IsMobile == "1", Session.SessionID);
            
            if (!Page.IsPostBack)
            {
                InitControl();

                // A pending password change (PwdChange 1, 2 or 3) returns out of Page_Load.
                // Neither the menu nor RegisterParamJs runs, and only the labels set by
                // InitControl remain.
                if ((SignInToken.PwdChange == "1") ||
                    (SignInToken.PwdChange == "2") ||
                    (SignInToken.PwdChange == "3"))
                    return;

                bool dashboard = ((SignInToken.Dashboard == "2"));

                // The three payroll login methods build the menu for iframes; Dashboard value "2"
                // selects the dashboard variant.
                bool iframes = ((SignInToken.LoginMethod == "PayrollLogin") ||
                                (SignInToken.LoginMethod == "AdfServicePayrollLogin") ||
                                 SignInToken.LoginMethod == "SingPassPayrollLogin");
                litMenu.Text = _menuHandler.BuildMenu(iframes, 
                                                        SignInToken.Company,
                                                        SignInToken.IsCrossCompany,
                                                        dashboard);
            }
            else
            {
                // On postback only the period label and, for the two payroll logins listed, the
                // cycle label are refreshed.
                lblLoginPeriod.Text = SignInToken.Period;
                if ((SignInToken.LoginMethod == "PayrollLogin") || (SignInToken.LoginMethod == "AdfServicePayrollLogin"))
                    lblLoginCycle.Text = SignInToken.Cycle;
            }

            RegisterParamJs();
        }

        private void InitControl()
        {
            // The alias is shown when it is set and ShowEmpAlias is not "2". Otherwise the name is
            // shown, cut to its first 30 characters when longer, so a 42-character name shows 30.
            string emplAlias = !string.IsNullOrEmpty(SignInToken.EmpAlias) && (SignInToken.ShowEmpAlias != "2")
                ? SignInToken.EmpAlias
                : !string.IsNullOrEmpty(SignInToken.EmpName) && SignInToken.EmpName.Length > 30
                    ? SignInToken.EmpName.Substring(0,30)
                    : SignInToken.EmpName;

            lblUser.Text = string.Format("{0} - {1}", SignInToken.LoginId, emplAlias);

            lblDateTime.Text = SignInToken.LogDateTime;
            lblCompany.Text = SignInToken.Company;
            lblLoginPeriod.Text = SignInToken.Period;

            if ((SignInToken.LoginMethod == "PayrollLogin") || (SignInToken.LoginMethod == "AdfServicePayrollLogin"))
                lblLoginCycle.Text = SignInToken.Cycle;

            if ((IsMobile != "1") && (TabWindow == "1"))
                ulTabWindowNav.Visible = true;

            if (ConfigUtil.Key("LogoByCompany") == "1")
            {
                string imgUrl = "Images/"+SignInToken.Company+"-logo.gif";
                if (System.IO.File.Exists(Server.MapPath(imgUrl)))
                    imgLogo.ImageUrl = imgUrl;
            }

            // Checked after LogoByCompany, so when both keys are "1" and both images exist, the
            // employee's company logo wins. A missing file leaves the current image in place.
            if (ConfigUtil.Key("LogoByEmpCompany") == "1")
            {
                string imgUrl = "Images/"+SignInToken.EmpCompany+"-logo.gif";
                if (System.IO.File.Exists(Server.MapPath(imgUrl)))
                    imgLogo.ImageUrl = imgUrl;
            }

            if (!string.IsNullOrEmpty(SignInToken.SwitchCompany))
            {
                liSwitchCompany.Visible = true;
                // SwitchCompany is a comma-separated list whose entries are trimmed. The current
                // company is preselected by case-insensitive match; if none matches, the list
                // keeps its default selection.
                string[] items = SignInToken.SwitchCompany.Split(new char[] { ',' });

                ddlCompany.Items.Clear();
                foreach (string comp in items)
                    ddlCompany.Items.Add(comp.Trim());

                for (int i = 0; i < ddlCompany.Items.Count; i++)
                {
                    if (SignInToken.Company.ToUpper() == ddlCompany.Items[i].Value.ToUpper())
                    {
                        ddlCompany.SelectedIndex = i;
                        break;
                    }
                }
            }

        }


        public void RegisterParamJs()
        {
            if (!string.IsNullOrEmpty(SignInToken.ExtraJqueryDateRange) && !string.IsNullOrEmpty(SignInToken.ExtraJqueryPath))
            {
                // The setting must split into exactly two parts at '-', and each part is parsed by
                // DateTime.Parse. A part that fails to parse leaves its bound null, and then no
                // script is added. A date format that itself contains '-' splits into more than
                // two parts and also adds nothing.
                var dtRange = SignInToken.ExtraJqueryDateRange.Split('-');

                DateTime? dtFrom = null;
                DateTime? dtTo = null;
                if (dtRange.Length == 2)
                {
                    try
                    {
                        dtFrom = DateTime.Parse(dtRange[0]);
                    }
                    catch { }
                    try
                    {
                        dtTo = DateTime.Parse(dtRange[1]);
                    }
                    catch { }
                }

                string str = "<script type='text/javascript' src='" + SignInToken.ExtraJqueryPath + "' ></script> \n"; 
                if (dtFrom.HasValue && dtTo.HasValue)
                {
                    // The extra script is registered only when from is not after to; the range is
                    // not compared with the current date here.
                    if (dtFrom <= dtTo)
                    {
                        ClientScript.RegisterClientScriptBlock(this.GetType(), "DynamicJquery", str);
                    }
                }
            }

            // The logo link target is chosen in priority order: the icon menu for PayrollLogin,
            // then the token's DefaultPage, then Dashboard.aspx for Dashboard "1", then
            // Dashboard2.aspx for "2" or "3". Any other case adds no onclick.
            if (SignInToken.LoginMethod == "PayrollLogin")
            {
                string path = "ePayroll/IconMenu/TimesSolutionIconMenu.aspx";
                idLogoLink.Attributes.Add("onclick", "try { ProcessLinkGoTo('" + path + "','Main'); } catch(gg) { } return false; ");
            }
            else if (!string.IsNullOrEmpty(((BaseToken)SignInToken).DefaultPage))
            {
                idLogoLink.Attributes.Add("onclick", "try { ProcessLinkGoTo('" + ((BaseToken)SignInToken).DefaultPage + "','Main'); } catch(gg) { } return false; ");
            }
            else if (SignInToken.Dashboard == "1")
            {
                idLogoLink.Attributes.Add("onclick", "try { ProcessLinkGoTo('Dashboard.aspx','Main'); } catch(gg) { } return false; ");
            }
            else if (SignInToken.Dashboard == "2" || SignInToken.Dashboard == "3")
            {
                idLogoLink.Attributes.Add("onclick", "try { ProcessLinkGoTo('Dashboard2.aspx','Main'); } catch(gg) { } return false; ");
            }
        }

        
        public string GetLock()
        {
            // Returns empty unless Enterprise is "1"; otherwise returns "Locked" or "Unlock"
            // according to CheckLock for Country.
            if (ConfigUtil.Key("Enterprise") != "1")
                return string.Empty;


            return new EPayrollHandler(Credential).CheckLock(Country)
                       ? "Locked"
                       : "Unlock";
        }

        #endregion

        #region WebMethod
        [WebMethod(EnableSession = true)]
        public static int SetModule(string module)
        {
            // As a static page method, it reaches the token through HttpContext and writes it back
            // under the same session key. It returns 1 whether or not a token was found.
            SignInToken token = System.Web.HttpContext.Current.Session["SignInToken"] as SignInToken;
            if (token != null)
            {
                token.Module = module;
                System.Web.HttpContext.Current.Session["SignInToken"] = token;
            }

            return 1;
        }

        [WebMethod(EnableSession = true)]
        public static int UpdateEmpActiveTime()
        {
            // Returns -1 when UserAliveTime is empty; otherwise it passes through the result of
            // RefreshLastActiveTime.
            if (ConfigUtil.Key("UserAliveTime") == "")
                return -1;

            String UserLogID = string.Empty;

            SignInToken token = System.Web.HttpContext.Current.Session["SignInToken"] as SignInToken;
            if (token != null)
            {
                UserLogID = token.LoginId;
            }

            // With ConnectionType "SQL" the SqlDatabase config value is passed to OnlineUserUtil;
            // any other type passes the token's company instead.
            String ConnType = ConfigUtil.Key("ConnectionType") == "SQL" ? ConfigUtil.Key("SqlDatabase") : token.Company;

            OnlineUserUtil oUtil = new OnlineUserUtil(ConnType, "");
            return oUtil.RefreshLastActiveTime(UserLogID);
        }
        #endregion

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ddlCompany.SelectedValue.Trim()))
            {
                // Builds the switch request, e.g. "a=Switch&m=Payroll&c=ABC", and AES-encrypts the
                // whole string as the query for Redirect.aspx.
                String srt = "a=Switch&m=" + SignInToken.Module.Trim() + "&c=" + ddlCompany.SelectedValue.Trim();

                srt = Lorrerex.Misc.Utils.EncryptUtil.AesEncrypt(srt);
                string url = string.Format("Redirect.aspx?{0}", srt);

                Response.Redirect(url);
            }
        }

        #region Button Events
        protected void btnLogout_Click(object sender, EventArgs e)
        {
            Response.Redirect("Logout.aspx");
        }

        #endregion       
    }
}
