/*
 * Builds the header frame for a signed-in session from `LoginSession` values and app settings. On
 * first load it runs the header theme against an open database connection, then fills the user,
 * date-time and period labels and shows optional parts: the last-access time, the language
 * selector, a top link and the company selector. Switching company never redirects on the server;
 * it only writes a `Redirect.aspx` URL into the hidden field `hidSwitch`. Changing language stores
 * the choice and reloads the parent window.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;

using Lorrerex.Misc.Utils;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Language;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using PathUtil = Lorrerex.DataUtil.PathUtil;

namespace Lorrerex.eSolution
{
    public partial class TopNew : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Controls are filled only on the first load. The dropdown postbacks keep their items
            // through view state, and running this again would add the language items a second
            // time.
            if (!IsPostBack)
                InitControl();
        }

        private void InitControl()
        {
            LoadHeaderTheme();

            // An empty session text leaves the markup default in place.
            if (LoginSession.ExitText != "") lnkLogout.InnerText = LoginSession.ExitText;

            if (LoginSession.LogoutMsg != "") hidPrompt.Value = LoginSession.LogoutMsg;

            if (LoginSession.TopMsg != "") MsgBox.MsgPrompt(this, LoginSession.TopMsg);

            // Both logo settings can be "1". The per-employee company setting is applied second,
            // so it wins: with `Company` "A" and `CompanyCode` "B" the URL ends as
            // "Image/B-logo.gif". `LoadHeaderTheme` has already been given `Image1`, so whatever
            // is set here comes after the theme code.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["LogoByCompany"]) && ConfigurationManager.AppSettings["LogoByCompany"].ToString() == "1")
                Image1.ImageUrl = "Image/" + LoginSession.Company + "-logo.gif";

            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["LogoByEmpCompany"]) && ConfigurationManager.AppSettings["LogoByEmpCompany"].ToString() == "1")
                Image1.ImageUrl = "Image/" + LoginSession.CompanyCode + "-logo.gif";

            lblLoginUserInfo.Text = "<b>User Info:</b> ";
            lblLoginUserInfoVal.Text = LoginSession.EmpNo;


            // In enterprise mode with no employee number, the number and name come from token
            // values and are written back to the session, so the lines below and later requests
            // see them.
            if (LoginSession.Enterprise == "1")
            {
                if (LoginSession.EmpNo == "")
                {
                    lblLoginUserInfoVal.Text = ePayrollUtil.GetTokenValue("SUserId");
                    LoginSession.EmpNo = ePayrollUtil.GetTokenValue("SUserId");
                    LoginSession.EmpName = ePayrollUtil.GetTokenValue("SGroupDesc");
                }
            }

            // The text after the number is either the alias or the name, followed by optional " /
            // department" and " / occupation" parts.
            if (LoginSession.ShowEmpAlias == "1" && !string.IsNullOrEmpty(LoginSession.EmpName))
                lblLoginUserInfoVal.Text += " - " + LoginSession.EmpAlias;
            else
                lblLoginUserInfoVal.Text += " - " + LoginSession.EmpName;

            if (LoginSession.ShowEmpDept == "1")
                lblLoginUserInfoVal.Text += " / " + LoginSession.EmpDepartment;

            if (LoginSession.ShowEmpOccup == "1")
                lblLoginUserInfoVal.Text += " / " + LoginSession.EmpOccupation;

            string sLogComp = "";
            if (LoginSession.ShowLoginCom == "1")
                sLogComp = " [" + LoginSession.Company + "]";

            // A greeting replaces the caption, turns it red and rewrites the value as "name
            // [number]". This discards the alias, department and occupation parts built above, so
            // with name "Tan" and number "E01" the value is "Tan [E01]".
            if (LoginSession.GreetingMsg != "")
            {
                lblLoginUserInfo.Text = LoginSession.GreetingMsg;
                lblLoginUserInfo.ForeColor = System.Drawing.Color.Red;
                lblLoginUserInfoVal.Text = LoginSession.EmpName + " [" + LoginSession.EmpNo + "]";
            }

            lblLoginDateTime.Text = "<b>Date Time:</b> ";
            // The login company is shown in brackets after the date-time only when `ShowLoginCom`
            // is "1".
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
            // The period is `Year` and `Month` joined with no separator. Enterprise mode also
            // appends `Cycle` and shows the icon menu button.
            lblLoginPeriodVal.Text = LoginSession.Year + LoginSession.Month;
            if (LoginSession.Enterprise == "1")
            {
                btnIconMenu.Visible = true;
                lblLoginPeriodVal.Text += LoginSession.Cycle;
            }

            //Language
            if (LoginSession.SelectLanguage == "1")
            {
                tdHeader4.Visible = true;

                // Options are added only when a language set exists. Setting `Text` selects the
                // item whose value equals the current language.
                if (LanguageDictionary.IsLanguageExist())
                {
                    foreach (DictionaryEntry item in LanguageDictionary.SupportedLanguages())
                        ddlLanguage.Items.Add(new ListItem(item.Value.ToString(), item.Key.ToString()));

                    ddlLanguage.Text = LanguageDictionary.CurrentLanguage;
                }
            }

            //Top Link
            if (!string.IsNullOrEmpty(LoginSession.TopLinkImg))
            {
                aLink.Visible = true;
                imgLink.Visible = true;
                imgLink.ImageUrl = LoginSession.TopLinkImg;
            }

            // AD mode needs both the app setting and the session flag set to "1". It hides the
            // logo, info and arrow cells and aligns the company cell to the top right.
            if (ConfigurationManager.AppSettings["ADInterface"] != null && ConfigurationManager.AppSettings["ADInterface"].ToString() == "1" && LoginSession.ADInterface == "1")
            {
                tdHeader1.Visible = false;
                tdHeader3.Visible = false;
                tdArrowTop.Visible = false;
                tdHeader5.VAlign = "top";
                tdHeader5.Align = "right";
            }

            //Switch Company
            if (!string.IsNullOrEmpty(LoginSession.SwitchCompany))
            {
                // Outside AD mode, any non-empty switch list shows the selector. In AD mode it
                // shows only for eLeave on "Lv-CheckLeave" or "SupInbox", or for a "sup" user
                // whose `SupSwitchOn` token is "1".
                bool bOn = true;

                if (ConfigurationManager.AppSettings["ADInterface"] != null && ConfigurationManager.AppSettings["ADInterface"].ToString() == "1" && LoginSession.ADInterface == "1")
                {
                    if (LoginSession.EApplication == "eLeave" && (LoginSession.GoTo == "Lv-CheckLeave" || LoginSession.GoTo == "SupInbox"))
                    {
                        //switch active
                    }
                    else if (eLeaveUtil.GetTokenValue("SupSwitchOn") == "1" && LoginSession.ELeaveAccess == "sup")
                    {
                        //switch active
                    }
                    else
                    {
                        bOn = false;
                    }

                }

                if (bOn)
                {
                    tdHeader5.Visible = true;
                    ddlCompany.Items.Clear();

                    // The list is comma separated and each entry is trimmed, so "A, B" gives the
                    // items "A" and "B".
                    string[] sa = LoginSession.SwitchCompany.Split(',');

                    for (int i = 0; i < sa.Length; i++)
                        ddlCompany.Items.Add(sa[i].Trim());

                    // The current company is matched case-insensitively, and the first match is
                    // selected and used to fill `hidSwitch` in advance. With no match, `hidSwitch`
                    // stays unset until the user changes the dropdown.
                    for (int i = 0; i < ddlCompany.Items.Count; i++)
                    {
                        if (LoginSession.Company.ToUpper() == ddlCompany.Items[i].Value.ToUpper())
                        {
                            ddlCompany.SelectedIndex = i;
                            SwitchCompany(ddlCompany.Items[i].Value.ToUpper());
                            break;
                        }
                    }
                }
            }

            if (LoginSession.ThemeEnable == "1")
            {
                // Clearing the inline display value lets the theme block render with its default
                // display.
                dvPageTheme.Style["display"] = "";
            }
        }

        protected void LoadHeaderTheme()
        {
            // The connection is opened only for the duration of the theme run. `HeaderTheme`
            // receives the shared `DbConn` by reference and the connection is closed right after.
            OpenDB();

            HeaderTheme th = new HeaderTheme(this, Image1, ref DbConn);

            th.RunHeaderTheme();

            CloseDB();
        }

        protected void btnIconMenu_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The URL is built from `ddlCompany.SelectedValue`, not from `sCompany`, so the selection
        /// must already be set; `InitControl` sets `SelectedIndex` before the call. AD mode gives
        /// two shapes: back to the original company, or cross-company with the company and employee
        /// id added. Non-AD mode carries the employee, `P`, period and cycle, with `adswitch=0`.
        /// </summary>
        private void SwitchCompany(string sCompany)
        {
            if (ConfigurationManager.AppSettings["ADInterface"] != null && ConfigurationManager.AppSettings["ADInterface"].ToString() == "1" && LoginSession.ADInterface == "1")
            {
                if (LoginSession.OCompany.ToUpper() == ddlCompany.SelectedValue.Trim().ToUpper())
                    hidSwitch.Value = "/" + PathUtil.GetSolutionName() + "/Redirect.aspx?switch=1&company=" + ddlCompany.SelectedValue.Trim() + "&eapplication=" + LoginSession.EApplication + "&goto=" + LoginSession.GoTo + "&adswitch=1";
                else
                    hidSwitch.Value = "/" + PathUtil.GetSolutionName() + "/Redirect.aspx?switch=1&company=" + ddlCompany.SelectedValue.Trim() + "&eapplication=" + LoginSession.EApplication + "&crosscompany=" + ddlCompany.SelectedValue.Trim() + "&empid=" + LoginSession.EmpNo + "&goto=" + LoginSession.GoTo + "&adswitch=1";
            }
            else
                hidSwitch.Value = "/" + PathUtil.GetSolutionName() + "/Redirect.aspx?switch=1&company=" + ddlCompany.SelectedValue.Trim() + "&logcompany=" + ddlCompany.SelectedValue.Trim() + "&emp=" + LoginSession.EmpNo + "&p=" + LoginSession.P + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&eapplication=" + LoginSession.EApplication + "&goto=" + LoginSession.GoTo + "&adswitch=0";
        }

        protected void ddlbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The new language is stored first, then a script reloads the parent window so every
            // frame renders in that language.
            LanguageDictionary.CurrentLanguage = ddlLanguage.SelectedValue;
            Response.Write("<script language='javascript'>window.parent.location.reload();</script>");
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A company change only refreshes `hidSwitch`; the page itself does not navigate.
            SwitchCompany(ddlCompany.SelectedValue);
        }

        protected void imgLink_Click(object sender, ImageClickEventArgs e)
        {
            // A URL takes priority over an executable. The URL gets "&Time=" followed by the
            // employee number, the date as yyyyMMdd, the time as HHmmss and the client address,
            // joined by commas.
            if (!string.IsNullOrEmpty(LoginSession.TopLinkUrl))
            {
                Page.RegisterStartupScript("", "<script language=JavaScript>  window.open ('" + LoginSession.TopLinkUrl + "&Time=" + LoginSession.EmpNo + "," + DateTime.Now.ToString("yyyyMMdd") + "," + DateTime.Now.ToString("HHmmss") + "," + Request.ServerVariables["REMOTE_ADDR"] + "','form1','menubar=1,resizable=1,toolbar=1')</script> ");
            }
            else if (!string.IsNullOrEmpty(LoginSession.TopLinkExe))
            {
                // Backslashes are doubled and single quotes escaped so the path survives inside
                // the single-quoted JavaScript string.
                Page.RegisterStartupScript("", "<script language=JavaScript>  window.open ('" + LoginSession.TopLinkExe.Replace("\\", "\\\\").Replace("'", "\\'") + "','form1','menubar=1,resizable=1,toolbar=1')</script> ");
            }
        }
    }
}
