/*
 * Ends a signed-in user's session and sends the browser to a page chosen from stored login values
 * and app settings. When a mobile solution is configured and the request is mobile, it goes to the
 * mobile login first. With a login token, Page_Load copies the needed session values into locals
 * and writes a logout audit row over a connection opened from the session's DbToken. It then
 * closes that connection, removes the user from the online list, clears and abandons the session,
 * and redirects. Without a token it only clears the session and redirects by the OldLogin app
 * setting.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.UI;

namespace Lorrerex.eSolution {
    public class Logout : System.Web.UI.Page {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        #region Get Data From Sql Server
        /// <summary>
        /// Created on first OpenDB and reset to null by CloseDB, so each request opens and closes
        /// its own connection.
        /// </summary>
        private Lorrerex.DbUtil.DbConnect DbConn;
        private Adapter.AuditAdapter adpAudit = new Adapter.AuditAdapter();
        #endregion

        #region Private Method
        private void OpenDB() {
            if (DbConn == null)
                DbConn = new Lorrerex.DbUtil.DbConnect();
            // Reads DbToken from the session, so this must run before Session.Clear and
            // Session.Abandon below.
            DbConn.OpenConnection((Lorrerex.DbUtil.DbToken)Session["DbToken"]);
        }

        private void CloseDB() {
            if (DbConn != null)
                DbConn.CloseConnection();
            DbConn = null;
        }
        #endregion

        #region Page
        protected void Page_Load(object sender, EventArgs e) {
            if (ConfigurationManager.AppSettings["MobileSolution"] != null && ConfigurationManager.AppSettings["MobileSolution"].ToString().Trim() == "1") {
                WebUtil.MobileUtil MU = new WebUtil.MobileUtil();
                if (MU.IsMobile()) {
                    // Passing true ends the response here, so a mobile request never reaches the
                    // logout steps.
                    Response.Redirect("m/Login.aspx", true);
                }
            }

            if (Session["LoginToken"] != null) {
                // These values are copied into locals because the session is cleared before the
                // redirect URLs and online removal use them.
                string Company = WebUtil.LoginSession.Company;
                string Period = WebUtil.LoginSession.Period;
                string EmpNo = WebUtil.LoginSession.EmpNo;
                // A non-empty LogEmpNo replaces EmpNo for the audit row, online removal and the
                // Exit URL.
                if (WebUtil.LoginSession.LogEmpNo != "")
                    EmpNo = WebUtil.LoginSession.LogEmpNo;
                string UID = WebUtil.LoginSession.P;
                string OldLogin = WebUtil.LoginSession.OldLogin;
                string PayrollLogin = WebUtil.LoginSession.PayrollLogin;
                string Style = WebUtil.LoginSession.Style;
                string LogoutURL = WebUtil.LoginSession.LogoutURL;
                string eApplication = WebUtil.LoginSession.EApplication;
                string ERecruitAccess = WebUtil.LoginSession.ERecruitAccess;
                string SessionID = System.Web.HttpContext.Current.Session.SessionID.ToString();
                string CompanyURL = string.Empty;
                // Only for the settings "2" or "3" and a non-master user; a Company of "A01" gives
                // "&company=A01", otherwise the string stays empty.
                if ((ConfigurationManager.AppSettings["HideCompanyDropDownList"] == "2" || ConfigurationManager.AppSettings["HideCompanyDropDownList"] == "3") && !WebUtil.LoginSession.IsMasterUser)
                    CompanyURL = "&company=" + Company;
                OpenDB();
                Class.AuditItem aItem = new Class.AuditItem();
                aItem.EmpNo = EmpNo;
                aItem.Status = "Success";
                aItem.Category = "System";
                aItem.TheAction = "Logout Page";
                aItem.Trans = "Logout";
                aItem.IP = Request.ServerVariables["REMOTE_ADDR"];
                // The online entry is removed, the session ended and the user redirected whether
                // or not the audit insert succeeds.
                adpAudit.Insert(ref DbConn, false, aItem);
                {
                    CloseDB();
                    // Remove user already online
                    WebUtil.OnlineUtil Online = new WebUtil.OnlineUtil();
                    // The user is removed by both EmpNo and the SessionID captured before the
                    // session is abandoned.
                    Online.RemoveUser(EmpNo, SessionID);
                    Session.Clear();
                    Session.Abandon();
                    // Checks run in this order: old login or old style, payroll login, a stored
                    // logout URL, eRecruit, then the OldLogin app setting.
                    if (OldLogin == "1" || Style == "old")
                        Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Exit.aspx?emp_no=" + EmpNo + "&p=" + UID + "&period=" + Period + "&cycle=E" + CompanyURL);
                    else if (PayrollLogin == "1")
                        Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Close.aspx?eApplication=ePayroll" + CompanyURL, true);
                    else if (LogoutURL != "")
                        Response.Redirect(LogoutURL);
                    else if (eApplication.ToUpper() == "ERECRUIT") {
                        if (ERecruitAccess.ToUpper() == "APPLICANT") {
                            Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/eRecruit.html");
                        }
                        else {
                            Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Login.aspx");
                        }
                    }
                    else {
                        // The setting is trimmed and upper-cased, so " true" also matches; a
                        // missing setting is passed through ConvertObjToStr before Trim.
                        string Chk = DataUtil.ConvertUtil.ConvertObjToStr(ConfigurationManager.AppSettings["OldLogin"]).Trim().ToUpper();
                        if (Chk == "TRUE")
                            Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Exit.aspx?emp_no=" + EmpNo + "&p=" + UID + "&period=" + Period + "&cycle=E" + CompanyURL);
                        else {
                            // CompanyURL begins with "&", giving for example
                            // "Close.aspx?&company=A01", or just "Close.aspx?" when it is empty.
                            Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Close.aspx?" + CompanyURL, true);
                        }
                    }
                }
            }
            else {
                // No login token, so there is nothing to audit or remove from the online list.
                Session.Clear();
                string Chk = DataUtil.ConvertUtil.ConvertObjToStr(ConfigurationManager.AppSettings["OldLogin"]).Trim().ToUpper();
                if (Chk == "TRUE")
                    Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/ehr.html");
                else
                    Response.Redirect("/" + Lorrerex.DataUtil.PathUtil.GetSolutionName() + "/Close.aspx");
            }
        }
        #endregion
    }
}
