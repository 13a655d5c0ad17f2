/*
 * Builds the header shown in the application's top frame. On the first request, Page_Load fills it
 * from LoginSession values and appSettings: logo, user and period captions, the language list, the
 * company switcher, an optional link image and the theme panel. Later requests are postbacks that
 * run only the event handlers. The language handler stores the choice and reloads the parent
 * window. The company handler builds a Redirect.aspx URL and puts it in hidSwitch instead of
 * redirecting. The theme button rewrites Web.config. LoadHeaderTheme wraps HeaderTheme between
 * BasePage's OpenDB and CloseDB calls.
 */
using System;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Diagnostics;

using System.Xml;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using System.Drawing;
using Lorrerex.eSolution.Language;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution
{
	public partial class Top :BasePage
	{

        /// <summary>
        /// A new page instance is built on every request, and this field is only changed on the
        /// first load. On postbacks it therefore stays "eSolution".
        /// </summary>
        protected string sSolutionName = "eSolution";
        protected void Page_Load(object sender, EventArgs e)
        {
            // All header setup runs only on the first request. Postbacks keep control values
            // through view state and run only the handlers below.
            if (!IsPostBack)
            {
                if (Request.QueryString["hide_arrow"] == "yes")
                    imgArrowTop.Visible = false;
                else
                    imgArrowTop.Visible = true;

                // This runs before the logo rules below and is given Image1. Whenever one of those
                // rules matches, the URL it sets replaces any URL chosen here.
                LoadHeaderTheme();

                // Each session text replaces the markup default only when it is non-empty.
                if (LoginSession.ExitText != "") lnkLogout.InnerText = LoginSession.ExitText;
                if (LoginSession.LogoutMsg != "") hidPrompt.Value = LoginSession.LogoutMsg;
                if (LoginSession.TopMsg != "") MsgBox.MsgPrompt(this, LoginSession.TopMsg);

                if (ConfigurationManager.AppSettings["SolutionName"] != null && ConfigurationManager.AppSettings["SolutionName"].ToString() != "")
                    sSolutionName = ConfigurationManager.AppSettings["SolutionName"].ToString();

                // The per-company key is tried before the global one. For example, with Company
                // "HQ" the code checks "HQ-LogoByCompany" and then "LogoByCompany"; either one set
                // to "1" gives Image/HQ-logo.gif. The company is encoded with GetHTMLSubmitEncoded
                // before it goes into the URL.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings[LoginSession.Company + "-LogoByCompany"]) && ConfigurationManager.AppSettings[LoginSession.Company + "-LogoByCompany"].ToString() == "1")
                    Image1.ImageUrl = "Image/" + Lorrerex.DataUtil.Str.GetHTMLSubmitEncoded(LoginSession.Company, false) + "-logo.gif";
                else if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["LogoByCompany"]) && ConfigurationManager.AppSettings["LogoByCompany"].ToString() == "1")
                    Image1.ImageUrl = "Image/" + Lorrerex.DataUtil.Str.GetHTMLSubmitEncoded(LoginSession.Company, false) + "-logo.gif";
                // This is a separate chain, not an else branch. When it matches, it overwrites the
                // company logo above with one named after CompanyCode.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings[LoginSession.Company + "-LogoByEmpCompany"]) && ConfigurationManager.AppSettings[LoginSession.Company + "-LogoByEmpCompany"].ToString() == "1")
                    Image1.ImageUrl = "Image/" + Lorrerex.DataUtil.Str.GetHTMLSubmitEncoded(LoginSession.CompanyCode, false) + "-logo.gif";
                else if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["LogoByEmpCompany"]) && ConfigurationManager.AppSettings["LogoByEmpCompany"].ToString() == "1")
                    Image1.ImageUrl = "Image/" + Lorrerex.DataUtil.Str.GetHTMLSubmitEncoded(LoginSession.CompanyCode, false) + "-logo.gif";

                lblLoginUserInfo.Text = "<b>User Info:</b> ";
                lblLoginUserInfoVal.Text = LoginSession.EmpNo;
                if (LoginSession.Enterprise == "1")
                {
                    // An Enterprise session that has no EmpNo takes the user id and group
                    // description from ePayrollUtil tokens. They are written back into the
                    // session, so later requests see them.
                    if (LoginSession.EmpNo == "")
                    {
                        lblLoginUserInfoVal.Text = ePayrollUtil.GetTokenValue("SUserId");
                        LoginSession.EmpNo = ePayrollUtil.GetTokenValue("SUserId");
                        LoginSession.EmpName = ePayrollUtil.GetTokenValue("SGroupDesc");
                    }
                }
                // The alias is shown only when ShowEmpAlias is "1" and EmpName is non-empty.
                // Otherwise EmpName is appended, so an empty name leaves a trailing " - ".
                if (LoginSession.ShowEmpAlias == "1" && !String.IsNullOrEmpty(LoginSession.EmpName))
                {
                    lblLoginUserInfoVal.Text += " - " + LoginSession.EmpAlias;
                }
                else
                {
                    lblLoginUserInfoVal.Text += " - " + LoginSession.EmpName;
                }

                // Department and occupation are appended in that order. For example, "E01 - Name"
                // with ShowEmpDept on becomes "E01 - Name / IT".
                if (LoginSession.ShowEmpDept == "1")
                    lblLoginUserInfoVal.Text += " / " + LoginSession.EmpDepartment;
                if (LoginSession.ShowEmpOccup == "1")
                    lblLoginUserInfoVal.Text += " / " + LoginSession.EmpOccupation;

                string sLogComp = "";
                if (LoginSession.ShowLoginCom == "1")
                    sLogComp = " [" + LoginSession.Company + "]";

                // A greeting replaces the caption, turns it red and discards the composed value
                // above, showing only "name [empno]".
                if (LoginSession.GreetingMsg != "")
                {
                    lblLoginUserInfo.Text = LoginSession.GreetingMsg; 
                    lblLoginUserInfo.ForeColor= Color.Red; 
                    lblLoginUserInfoVal.Text = LoginSession.EmpName + " [" + LoginSession.EmpNo + "]";
                }

                lblLoginDateTime.Text = "<b>Date Time:</b> ";
                // sLogComp is empty unless ShowLoginCom is "1". In that case it adds " [HQ]"-style
                // text after the login time.
                lblLoginDateTimeVal.Text = LoginSession.LogDateTime.Trim() + sLogComp;

                if (LoginSession.ShowLastLogin == "1")
                {
                    lblLastLoginDateTime.Visible = true;

                    lblLastLoginDateTime.Text = "<b>Last Access:</b> " + LoginSession.LastLoginDateTime.Trim();
                }
                if (LoginSession.ShowResolution == "1")
                {
                    lblResolution.Visible = true;
                }

                lblLoginPeriod.Text = "<b>Period:</b> ";
                // Year and Month are joined with no separator. Enterprise sessions also append
                // Cycle directly after them.
                lblLoginPeriodVal.Text = LoginSession.Year + LoginSession.Month;
                if (LoginSession.Enterprise == "1")
                {
                    btnIconMenu.Visible = true;
                    lblLoginPeriodVal.Text += LoginSession.Cycle;
                }

                if (LoginSession.SelectLanguage == "1")
                {
                    tdLanguage.Visible = true;

                    // The list is filled only when language data exists. Each item shows the
                    // entry's value and submits its key, and setting Text selects the current
                    // language.
                    if (LanguageDictionary.IsLanguageExist())
                    {
                        foreach (DictionaryEntry deLanguage in LanguageDictionary.SupportedLanguages())
                            ddlLanguage.Items.Add(new ListItem(deLanguage.Value.ToString(), deLanguage.Key.ToString()));

                        ddlLanguage.Text = LanguageDictionary.CurrentLanguage;
                    }
                }

                if (!string.IsNullOrEmpty(LoginSession.TopLinkImg))
                {
                    aLink.Visible = true;
                    imgLink.Visible = true;
                    imgLink.ImageUrl = LoginSession.TopLinkImg;
                }

                if (LoginSession.IndexPage == "Indexer.aspx")
                {
                    tdArrowTop.Visible = false;
                }

                // The AD layout needs both the appSetting and the session flag to be "1". It hides
                // the logo, login info and arrow, and moves the company cell to the top right.
                if (ConfigurationManager.AppSettings["ADInterface"] != null && ConfigurationManager.AppSettings["ADInterface"].ToString() == "1"
                            && LoginSession.ADInterface == "1")
                {
                    tdLogo.Visible = false;
                    tdLogInfo.Visible = false;
                    tdArrowTop.Visible = false;
                    tdCompany.VAlign = "top";
                    tdCompany.Align = "right";
                }

                if (!string.IsNullOrEmpty(LoginSession.SwitchCompany))
                {
                    bool bAllow = true;

                    // Under the AD interface the switcher is allowed only in two cases: the eLeave
                    // check-leave or supervisor-inbox pages, or a supervisor when the SupSwitchOn
                    // token is "1". Everything else clears bAllow.
                    if (ConfigurationManager.AppSettings["ADInterface"] != null && ConfigurationManager.AppSettings["ADInterface"].ToString() == "1"
                        && LoginSession.ADInterface == "1")
                    {
                        if (LoginSession.EApplication == "eLeave" && (LoginSession.GoTo == "Lv-CheckLeave" || LoginSession.GoTo == "SupInbox"))
                        {
                            //no act
                        }
                        else if (eLeaveUtil.GetTokenValue("SupSwitchOn") == "1" && LoginSession.ELeaveAccess == "sup")
                        {
                            //no act
                        }
                        else
                            bAllow = false;
                    }

                    if (bAllow)
                    {
                        tdCompany.Visible = true;

                        ddlCompany.Items.Clear();

                        // SwitchCompany is a comma-separated list and each entry is trimmed. For
                        // example, "HQ, BR1" gives "HQ" and "BR1". Consecutive commas produce
                        // empty items.
                        string[] sCompany = LoginSession.SwitchCompany.Split(',');
                        for (int i = 0; i < sCompany.Length; i++)
                            ddlCompany.Items.Add(sCompany[i].Trim());

                        // The match is case-insensitive. It preselects the current company and
                        // calls the change handler directly, so hidSwitch already holds that
                        // company's URL. With no match the first item stays selected and hidSwitch
                        // is not filled here.
                        for (int i = 0; i < ddlCompany.Items.Count; i++)
                        {
                            if (LoginSession.Company.ToUpper() == ddlCompany.Items[i].Value.ToUpper())
                            {
                                ddlCompany.SelectedIndex = i;
                                ddlCompany_SelectedIndexChanged(ddlCompany, e);
                                break;
                            }
                        }
                    }
                }

                if (LoginSession.ThemeEnable == "1")
                {
                    dvPageTheme.Style["display"] = "";
                }
            }
        }



        protected void ddlbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The new language is stored first. The written script then reloads the parent window
            // so it renders with that language.
            LanguageDictionary.CurrentLanguage = ddlLanguage.SelectedValue;
            Response.Write("<script language='javascript'>window.parent.location.reload();</script>");
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Three URL shapes are built. With AD, the session's own company (OCompany) gets only
            // company, application and goto. Any other AD company adds crosscompany and empid.
            // Without AD the URL carries emp, p, period and cycle, with adswitch=0.
            if (ConfigurationManager.AppSettings["ADInterface"] != null && ConfigurationManager.AppSettings["ADInterface"].ToString() == "1"
                            && LoginSession.ADInterface == "1")
            {
                if (LoginSession.OCompany.ToUpper() == ddlCompany.SelectedValue.Trim().ToUpper())
                    hidSwitch.Value = "/" + PathUtil.GetSolutionName() + "/Redirect.aspx?switch=1&company=" + ddlCompany.SelectedValue.Trim()
                        + "&eapplication=" + LoginSession.EApplication + "&goto=" + LoginSession.GoTo + "&adswitch=1";
                else
                    hidSwitch.Value = "/" + PathUtil.GetSolutionName() + "/Redirect.aspx?switch=1&company=" + ddlCompany.SelectedValue.Trim()
                        + "&eapplication=" + LoginSession.EApplication + "&crosscompany=" + ddlCompany.SelectedValue.Trim()
                        + "&empid=" + LoginSession.EmpNo + "&goto=" + LoginSession.GoTo + "&adswitch=1";
            }
            else
                hidSwitch.Value = "/" + PathUtil.GetSolutionName() + "/Redirect.aspx?switch=1"
                    + "&company=" + ddlCompany.SelectedValue.Trim() + "&logcompany=" + ddlCompany.SelectedValue.Trim()
                    + "&emp=" + LoginSession.EmpNo
                    + "&p=" + LoginSession.P + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle
                        + "&eapplication=" + LoginSession.EApplication + "&goto=" + LoginSession.GoTo + "&adswitch=0";
        }

        protected void imgLink_Click(object sender, ImageClickEventArgs e)
        {
            // TopLinkUrl takes precedence over TopLinkExe. The Time parameter is joined with "&",
            // so the URL needs an existing query string. Its value is EmpNo, date (yyyyMMdd), time
            // (HHmmss) and client address, separated by commas.
            if (!string.IsNullOrEmpty(LoginSession.TopLinkUrl))
            {
                Page.RegisterStartupScript("", "<script language=JavaScript>  window.open ('" + LoginSession.TopLinkUrl
                    + "&Time=" + LoginSession.EmpNo + "," + System.DateTime.Now.ToString("yyyyMMdd") + "," + System.DateTime.Now.ToString("HHmmss") + "," + Request.ServerVariables["REMOTE_ADDR"]
                        + "','form1','menubar=1,resizable=1,toolbar=1')</script> ");
            }
            else if (!string.IsNullOrEmpty(LoginSession.TopLinkExe))
            {
                // Backslashes are escaped before quotes so the path survives inside the
                // single-quoted JavaScript string. Reversing the order would double the backslash
                // added in front of each quote.
                Page.RegisterStartupScript("", "<script language=JavaScript>  window.open ('" + LoginSession.TopLinkExe.Replace("\\", "\\\\").Replace("'", "\\'")
                        + "','form1','menubar=1,resizable=1,toolbar=1')</script> ");
            }
        }

        /// <summary>
        /// Loads Web.config from the application folder. It finds the pages element under
        /// system.web and sets its theme attribute to hidThemeName, or to "DefaultTheme" when that
        /// is empty, then saves the file. If pages has no theme attribute, the indexer returns null
        /// and the assignment throws.
        /// </summary>
        public void UpdatePageTheme()
        {
            string sConfigFilePath = Server.MapPath("Web.config");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(sConfigFilePath);
            XmlNodeList xmlNode = xmlDoc.DocumentElement.ChildNodes;
            foreach (XmlNode childNode in xmlNode)
            {
                if (childNode.Name == "system.web")
                {
                    XmlNodeList nodelist = childNode.ChildNodes;
                    if (nodelist.Count > 0)
                    {
                        for (int j = 0; j < nodelist.Count; j++)
                        {
                            XmlElement element = nodelist[j] as XmlElement;
                            if (element != null && element.Name == "pages")
                            {
                                string sSkin = !String.IsNullOrEmpty(hidThemeName.Value) ? hidThemeName.Value : "DefaultTheme";
                                element.Attributes["theme"].Value = sSkin;
                            }
                        }
                    }
                }
            }

            // Saving Web.config makes ASP.NET restart the application.
            xmlDoc.Save(sConfigFilePath);
        }

        protected void btnSwithSkin_ServerClick(object sender, EventArgs e)
        {
            try
            {
                // Does nothing unless themes are enabled for the session. The empty catch swallows
                // every failure, including the file write, so nothing is shown to the user then.
                if (LoginSession.ThemeEnable != "1") return;
                UpdatePageTheme();

                // After saving, the user is prompted and the parent window is sent to Login.aspx.
                MsgBox.PromptAndRedirectToParent(Page, "The Setting has been saved.", "Login.aspx");
            }
            catch { }
        }

        protected void LoadHeaderTheme()
        {

            // The connection is opened before HeaderTheme is built and closed after it runs.
            // HeaderTheme receives DbConn by reference.
            OpenDB();
            HeaderTheme ht = new HeaderTheme(this, Image1, ref DbConn);
            ht.RunHeaderTheme();
            CloseDB();
        }

        protected void btnIconMenu_Click(object sender, EventArgs e)
        {
            // Reassigning the parent window's own href reloads it. The "iconReload" key keeps the
            // script from being registered twice on one page.
            string js = @"window.parent.location = window.parent.location.href;";
            ClientScript.RegisterStartupScript(GetType(), "iconReload", js, true);
        }

	}
}
