/*
 * Sends a signed-in user from the main entry page to the right module once the session names an
 * application. Page_Load reads LoginSession fields in a fixed order: an employee mismatch,
 * coordinator roles and pending password changes are tested before the per-application branches,
 * and the first matching branch decides the target. Most modules get their URL from ModuleUtil,
 * some with DbConn held open between OpenDB and CloseDB. The ASP modules instead get an E_SETUP0
 * row, written by StoreSessionId and then an update, keyed to the employee and holding the session
 * id that is sent in the redirect. Application names that no if-branch claims reach a final switch
 * that sets destination, and SqlEscape quotes each session value placed into the SQL text.
 */
using System;
using System.Configuration;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Image_Button = System.Web.UI.WebControls.ImageButton;
using Label = System.Web.UI.WebControls.Label;

using Lorrerex.DbUtil;

namespace Lorrerex.eSolution
{
	public partial class Main : BasePage
	{
        /// <summary>
        /// Target for the eOrgChart branch; only a GoTo of "Sys-OrgChart" sets it, so for any other
        /// GoTo that branch does not redirect.
        /// </summary>
        private string url = string.Empty;

		#region Handler
		/// <summary>
		/// Nothing here checks IsPostBack, so every load works out the route again from the current
		/// LoginSession values.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
            // When the session names no application, the whole routing block is skipped and the
            // page renders its own form.
            if (!string.IsNullOrEmpty(LoginSession.EApplication))
            {
                #region "Fetch Module"

                // Shared by the eClaim branch and the final switch; each of them assigns it before
                // use.
                string destination;

                // 1) If LogEmpNo not blank and not the logged in employee
                if (LoginSession.LogEmpNo != "" && LoginSession.EmpNo != LoginSession.LogEmpNo)
                {
                    // Denies access when a login employee number is set and differs from the
                    // session's employee, e.g. LogEmpNo "E2" with EmpNo "E1"; this test comes
                    // first, so it outranks every role and module below.
                    Response.Redirect("~/AccessDenied.aspx");
                }

                // eTraining access
                else if (LoginSession.ETrainingAccess == "Coordinator")
                {
                    // Coordinator roles are tested before the password checks and the application
                    // name, so a coordinator lands on this summary page whatever EApplication
                    // holds.
                    Response.Redirect("~/eTraining/TrainingSummary.aspx");
                }

                // eAppraisal access
                else if (LoginSession.EAppraisalAccess == "Coordinator")
                {
                    // Same target as the RPeAppraisal branch further down, but chosen by role
                    // rather than by application name.
                    Response.Redirect("~/RPeAppraisal/GoalReview.aspx");
                }

                else if (ConfigurationManager.AppSettings["ADSignOn"] != null &&
                    ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1" &&
                    LoginSession.NeedChangePwd == "1" &&
                    (LoginSession.ADChangePwd == "1" || (LoginSession.ADChangePwd == "2" &&
                        (LoginSession.LoginPage.Contains("/login.aspx") || LoginSession.LoginPage.Contains("/signin.aspx")))))
                {
                    // To redirect to change password page           
                    LoginSession.GoTo = "";
                    // With ADSignOn at "1", a change is forced only when NeedChangePwd is "1" and
                    // ADChangePwd is "1", or ADChangePwd is "2" and the recorded login page
                    // contains /login.aspx or /signin.aspx; e.g. ADChangePwd "2" after any other
                    // sign-in page skips this branch. The null test before ToString keeps a
                    // missing key from throwing, and GoTo is emptied first, so the sub-page
                    // targets read below are not kept.
                    Response.Redirect("~/ChangePwd.aspx");
                }
                else if ((ConfigurationManager.AppSettings["ADSignOn"] == null || ConfigurationManager.AppSettings["ADSignOn"].ToString() != "1") &&
                    ((LoginSession.NeedChangePwd == "1") || (LoginSession.NeedChangePwd == "2") ||
                        (LoginSession.NeedChangePwd == "3") || (LoginSession.NeedChangePwd == "4")))
                {
                    // To redirect to change password page           
                    LoginSession.GoTo = "";
                    // Without AD sign-on (key absent or not "1"), a NeedChangePwd of "1", "2", "3"
                    // or "4" forces the change page; other values, such as "0", fall through to
                    // the module branches.
                    Response.Redirect("~/ChangePwd.aspx");
                }

                // 2) If ADMIN, go directly to System module
                else if (LoginSession.EApplication == "SystemSetup")
                {
                    // SystemSetup is matched before the summary-list test, so it wins even when
                    // SummaryList is "1".
                    LoginSession.Page = "Misc Setup";
                    Response.Redirect("~/MiscSetup.aspx");
                }

                // 3) If not ADMIN
                else if (LoginSession.EmpNo.ToUpper() != "ADMIN" && LoginSession.EmpNo.ToUpper() != "ADMINISTRATOR" && LoginSession.SummaryList == "1")
                {
                    // Non-admin users with SummaryList "1" stop here for every application named
                    // below. The name test uppercases EmpNo, so "admin" and "Administrator" both
                    // count as admin and skip this page.
                    LoginSession.Page = "Summary List";
                    Response.Redirect("~/SummaryList.aspx");
                }

                // 4) eAppraisal
                else if (LoginSession.EApplication == "eAppraisal")
                {
                    // ProcessMain is given the module's namespace string and returns the URL that
                    // this branch redirects to; most e-modules below repeat this pattern with
                    // their own namespace.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eAppraisal");
                    Response.Redirect(redirectUrl);
                }

                // 5) eCrew
                else if (LoginSession.EApplication == "eCrew")
                {
                    // Same single-argument ProcessMain pattern, for the eCrew namespace.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eCrew");
                    Response.Redirect(redirectUrl);
                }

                // 5) eCert
                else if (LoginSession.EApplication == "eCert")
                {
                    // Same pattern, for the eCert namespace.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eCert");
                    Response.Redirect(redirectUrl);
                }

                // 6) eOrgChart
                else if (LoginSession.EApplication == "eOrgChart")
                {
                    // Any other GoTo leaves url empty, so no redirect happens here and control
                    // reaches the switch after the chain.
                    if (LoginSession.GoTo == "Sys-OrgChart")
                    {
                        url = "~/OrganisationChart.aspx?category=System";
                        LoginSession.Page = "Organisation Chart";
                    }


                    if (!string.IsNullOrEmpty(url))
                        Response.Redirect(url);



                }

                // 7) eEmployee
                else if (LoginSession.EApplication == "eHR" || LoginSession.EApplication == "eEmployee")
                {
                    // ProcessMainWithQuery is handed the open DbConn, so the connection is opened
                    // just before that call and closed right after it, before the redirect.
                    OpenDB();
                    string redirectUrl = ModuleUtil.ProcessMainWithQuery("Lorrerex.eSolution.eHR", DbConn);
                    CloseDB();
                    Response.Redirect(redirectUrl);
                }

                // 8) eClaim & eTravel
                else if (LoginSession.EApplication.Trim().ToUpper() == "ECLAIM" || LoginSession.EApplication.Trim().ToUpper() == "ETRAVEL")
                {
                    // The name test trims and uppercases, so " eclaim " and "eTravel" both land
                    // here. MainEntry.aspx is the default target and stays the target when the new
                    // eClaim flag is off.
                    destination = "~/eClaim/MainEntry.aspx";
                    if (VersionUtil.IsNewEClaim)
                    {
                        // The provided page object supplies two bases: the e-mail approval URL
                        // used for the Approve targets, and the normal entry URL.
                        eSolution.Class.IPage eClaimPage = PageProvider.Provide("Lorrerex.eSolution.eClaim.Page", "eClaim");

                        // Only three exact GoTo values append a supervisor page to the e-mail
                        // base; e.g. "ApproveTravelRequest" gives that base plus
                        // Supervisor/Travel/ApproveTravel.aspx. Any other value starting with
                        // "Approve" keeps MainEntry.aspx as the target.
                        if (LoginSession.GoTo.StartsWith("Approve"))
                        {
                            if (LoginSession.GoTo == "ApproveClaim")
                                destination = eClaimPage.GetRedirectUrlViaEmail() + "Supervisor/ApproveGroup.aspx";
                            else if (LoginSession.GoTo == "ApproveTravelRequest")
                                destination = eClaimPage.GetRedirectUrlViaEmail() + "Supervisor/Travel/ApproveTravel.aspx";
                            else if (LoginSession.GoTo == "ApproveTravelExpenses")
                                destination = eClaimPage.GetRedirectUrlViaEmail() + "Supervisor/Travel/ApproveTravelExp.aspx";

                            Response.Redirect(destination);
                        }

                        // Used when GoTo does not start with "Approve".
                        destination = eClaimPage.GetRedirectUrl();
                    }

                    Response.Redirect(destination);
                }

                // 9) eLeave
                else if (LoginSession.EApplication == "eLeave")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eLeave");
                    Response.Redirect(redirectUrl);
                }

                // 10) eTraining
                else if (LoginSession.EApplication.Equals("eTraining", StringComparison.CurrentCultureIgnoreCase))
                {
                    // This branch builds a URL and redirects to it.
                    OpenDB();
                    // Unlike the other branches, this name match ignores case, so "ETRAINING" also
                    // lands here.
                    string redirectUrl = ModuleUtil.ProcessMainWithQuery("Lorrerex.eSolution.eTraining", DbConn);
                    CloseDB();
                    Response.Redirect(redirectUrl);
                }

                // 11) eTimeClock
                else if (LoginSession.EApplication == "eTimeClock")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eTimeClock");
                    Response.Redirect(redirectUrl);
                }

                // 12) eAttendance
                else if (LoginSession.EApplication == "eAttendance")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eAttendance");
                    Response.Redirect(redirectUrl);
                }

                // 12) eTimeSheet
                else if (LoginSession.EApplication == "eTimeSheet")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eTimeSheet");
                    Response.Redirect(redirectUrl);
                }
                // 13) ASPpeHR
                else if (LoginSession.EApplication == "ASPeHR")
                {
                    OpenDB();
                    // StoreSessionId clears old SessionId rows and inserts a fresh one. If it
                    // fails, it has already shown the error, so this branch only stops, without a
                    // redirect.
                    if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID))
                    {
                        CloseDB();
                        return;
                    }

                    string setGoto = string.Empty;
                    // Admin accounts get the setup target and all others the hr target; e.g. EmpNo
                    // "E100" with Period "P3" gives "EHR&orange&hr&E100&P3".
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        setGoto = "EHR&orange&setup&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                    else
                        setGoto = "EHR&orange&hr&" + LoginSession.EmpNo + "&" + LoginSession.Period;

                    // Fills the row that StoreSessionId just inserted: VALUE takes the session id
                    // and MEMO the target string, matched on employee number and the SessionId
                    // category.
                    string SQL = "update E_SETUP0 set VALUE = '" + SqlEscape(Session.SessionID) +
                            "',MEMO = '" + SqlEscape(setGoto) +
                            "' where PARAM = '" + SqlEscape(LoginSession.EmpNo) +
                            "' and CATEGORY = 'SessionId'";

                    bool bRet = DbConn.ExecuteNonQuery(SQL, false);

                    // A failed update shows DbConn.ErrMsg and ends the branch with no redirect, so
                    // the page renders instead.
                    if (!bRet)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // The sid parameter carries the same session id that was stored in VALUE,
                    // which ties this redirect to the E_SETUP0 row; the path root comes from the
                    // ASPeHRVirtualPath session setting.
                    Response.Redirect("/" + LoginSession.ASPeHRVirtualPath + "/page/redirect.asp?company=" + LoginSession.Company + "&sid=" + Session.SessionID);
                    CloseDB();
                }

                // 14) ASPpeAppraisal
                else if (LoginSession.EApplication == "ASPeAppraisal")
                {
                    string goa = "appraise";
                    // This ASP login takes employee, period and company in the query string, with
                    // goto fixed to "appraise"; no E_SETUP0 row is written for it.
                    Response.Redirect("/eappraisal/page/login2.asp?link=1&res=orange" +
                                                "&emp_no=" + LoginSession.EmpNo + "&period=" + LoginSession.Period + "&company=" + LoginSession.Company +
                                                "&system=EAPPRAISAL" + "&goto=" + goa);
                }

                // 16) ASPpeBooking
                else if (LoginSession.EApplication == "ASPeBooking")
                {
                    // Same sequence as the ASPeHR branch: store the session row, update it with an
                    // EBOOKING target, then redirect to the same redirect.asp page.
                    OpenDB();
                    if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID))
                    {
                        CloseDB();
                        return;
                    }

                    string setGoto = string.Empty;
                    // Non-admins get the calendar target, e.g. "EBOOKING&orange&calendar&E100&P3".
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        setGoto = "EBOOKING&orange&setup&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                    else
                        setGoto = "EBOOKING&orange&calendar&" + LoginSession.EmpNo + "&" + LoginSession.Period;

                    string SQL = "update E_SETUP0 set VALUE = '" + SqlEscape(Session.SessionID) +
                            "',MEMO = '" + SqlEscape(setGoto) +
                            "' where PARAM = '" + SqlEscape(LoginSession.EmpNo) +
                            "' and CATEGORY = 'SessionId'";

                    bool bRet = DbConn.ExecuteNonQuery(SQL, false);

                    if (!bRet)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    Response.Redirect("/" + LoginSession.ASPeHRVirtualPath + "/page/redirect.asp?company=" + LoginSession.Company + "&sid=" + Session.SessionID);
                    CloseDB();
                }

                // 16) ASPpeTransfer
                else if (LoginSession.EApplication == "ASPeTransfer")
                {
                    // Same sequence again, this time with an ETRANSFER target in MEMO.
                    OpenDB();
                    if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID))
                    {
                        CloseDB();
                        return;
                    }

                    string setGoto = string.Empty;
                    // Non-admins get the entry target, e.g. "ETRANSFER&orange&entry&E100&P3".
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        setGoto = "ETRANSFER&orange&setup&" + LoginSession.EmpNo + "&" + LoginSession.Period;
                    else
                        setGoto = "ETRANSFER&orange&entry&" + LoginSession.EmpNo + "&" + LoginSession.Period;

                    string SQL = "update E_SETUP0 set VALUE = '" + SqlEscape(Session.SessionID) +
                            "',MEMO = '" + SqlEscape(setGoto) +
                            "' where PARAM = '" + SqlEscape(LoginSession.EmpNo) +
                            "' and CATEGORY = 'SessionId'";

                    bool bRet = DbConn.ExecuteNonQuery(SQL, false);

                    if (!bRet)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    Response.Redirect("/" + LoginSession.ASPeHRVirtualPath + "/page/redirect.asp?company=" + LoginSession.Company + "&sid=" + Session.SessionID);
                    CloseDB();
                }

                // 16) ASPpeBellutin
                else if (LoginSession.EApplication == "ASPeBellutin")
                {
                    // Only opens the bulletin page under the ASPeHR virtual path; no session row
                    // is written.
                    Response.Redirect("/" + LoginSession.ASPeHRVirtualPath + "/page/bulletin.asp");
                }

                // 17) CGIpeTraining
                else if (LoginSession.EApplication == "CGIeTraining")
                {
                    string got = "training";
                    // This link names the period parameter logperiod and uses a frame flag, where
                    // the ASP eAppraisal link uses period and link.
                    Response.Redirect("/etraining/cgi-bin/etrainingCGI.exe/link?frame=1&res=orange" +
                                                "&emp_no=" + LoginSession.EmpNo + "&logperiod=" + LoginSession.Period + "&company=" + LoginSession.Company +
                                                "&system=ETRAINING" + "&goto=" + got);
                }

                // 18) RPeAppraisal
                else if (LoginSession.EApplication == "RPeAppraisal")
                {
                    // Same page that eAppraisal coordinators are sent to near the top of the
                    // chain.
                    Response.Redirect("~/RPeAppraisal/GoalReview.aspx");
                    return;
                }


                // 19) CGIeAddress
                else if (LoginSession.EApplication == "CGIeAddress")
                {
                    // All three CGI application names, this one and the two below, go to
                    // CgiDefault.aspx under the solution name returned by PathUtil.
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/CgiDefault.aspx");
                }

                // 20) CGIePayslip
                else if (LoginSession.EApplication == "CGIePayslip")
                {
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/CgiDefault.aspx");
                }

                // 21) CGIeIRAS
                else if (LoginSession.EApplication == "CGIeIRAS")
                {
                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/CgiDefault.aspx");
                }

                // 21) eRecruit
                else if (LoginSession.EApplication == "eRecruit")
                {
                    // Back to the single-argument ProcessMain pattern, for eRecruit.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eRecruit");
                    Response.Redirect(redirectUrl);
                }

                // 22) ePaySlip
                else if (LoginSession.EApplication == "ePaySlip")
                {
                    // ProcessMain pattern, for ePaySlip.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.ePaySlip");
                    Response.Redirect(redirectUrl);
                }
                // 23) eIRAS
                else if (LoginSession.EApplication == "eIRAS")
                {
                    // ProcessMain pattern, for eIRAS.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eIRAS");
                    Response.Redirect(redirectUrl);
                }

                // 23) eSharing
                else if (LoginSession.EApplication == "eSharing")
                {
                    // ProcessMain pattern, for eSharing.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eSharing");
                    Response.Redirect(redirectUrl);
                }

                // 23) eDutyRoster
                else if (LoginSession.EApplication == "eDutyRoster")
                {
                    // ProcessMain pattern, for eDutyRoster.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eDutyRoster");
                    Response.Redirect(redirectUrl);
                }

                // 23) eTicket
                else if (LoginSession.EApplication == "eTicket")
                {
                    // Admin accounts go to the eTicket category of MiscSetup; every other user
                    // ends on FollowUp.aspx.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        Response.Redirect("~/MiscSetup.aspx?category=eTicket");
                    else if (LoginSession.GoTo == "Tic-ViewTicket")
                        Response.Redirect("~/eTicket/FollowUp.aspx");
                    else
                        Response.Redirect("~/eTicket/FollowUp.aspx");
                }

                // 23) eInvoice
                else if (LoginSession.EApplication == "eInvoice")
                {
                    // ProcessMain pattern, for eInvoice.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eInvoice");
                    Response.Redirect(redirectUrl);
                }

                // 23) eCustomer
                else if (LoginSession.EApplication == "eCustomer")
                {
                    // Admin accounts go to the eCustomer category of MiscSetup; every other user
                    // ends on Customer.aspx under eInvoice.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        Response.Redirect("~/MiscSetup.aspx?category=eCustomer");
                    else if (LoginSession.GoTo == "Cus-ViewCustomer")
                        Response.Redirect("~/eInvoice/Customer.aspx");
                    else
                        Response.Redirect("~/eInvoice/Customer.aspx");
                }
                // 23) eProject
                else if (LoginSession.EApplication == "eProject")
                {
                    // A non-admin whose GoTo is "Pro-ChangePassword" is sent to ChangePwd.aspx;
                    // other non-admins go to Index_eProject.aspx.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        Response.Redirect("~/MiscSetup.aspx?category=eProject");
                    else if (LoginSession.GoTo == "Pro-ViewProject")
                        Response.Redirect("~/eProject/Index_eProject.aspx");
                    else if (LoginSession.GoTo == "Pro-ChangePassword")
                        Response.Redirect("~/ChangePwd.aspx");
                    else
                        Response.Redirect("~/eProject/Index_eProject.aspx");
                }

                // 24) eFAQ
                else if (LoginSession.EApplication == "eFAQ")
                {
                    // Admin accounts go to the eFAQ category of MiscSetup; every other user ends
                    // on Main_eFAQ.aspx.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                        Response.Redirect("~/MiscSetup.aspx?category=eFAQ");
                    else if (LoginSession.GoTo == "FAQ-ViewFAQ")
                        Response.Redirect("~/eFAQ/Main_eFAQ.aspx");
                    else
                        Response.Redirect("~/eFAQ/Main_eFAQ.aspx");
                }

                else if (LoginSession.EApplication == "eMeal")
                {
                    // The session value "eMeal" maps to the eMealTracking namespace, so the two
                    // names differ.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eMealTracking");
                    Response.Redirect(redirectUrl);
                }

                else if (LoginSession.EApplication == "eUniform")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eUniform");
                    Response.Redirect(redirectUrl);
                }

                else if (LoginSession.EApplication == "ePayroll")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.ePayroll");
                    Response.Redirect(redirectUrl);
                }

                else if (LoginSession.EApplication == "eSampleProject")
                {
                    Response.Redirect("~/eSampleProject/TestPage1.aspx");
                }

                else if (LoginSession.EApplication == "SystemSetup")
                    Response.Redirect("~/MiscSetup.aspx?category=System");
                else if (LoginSession.EApplication == "eFlow")
                {
                    // No destination is set here; where the user goes depends on
                    // eFlowUtil.ProcessMain.
                    eFlowUtil.ProcessMain();
                }

                else if (LoginSession.EApplication == "eCRM")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eCRM");
                    Response.Redirect(redirectUrl);
                }

                else if (LoginSession.EApplication == "eTransfer")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.eSolution.eTransfer");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "Leave")
                {
                    // These modules use the two-argument ProcessMain, passing the module's base
                    // namespace and its SolutionProcess type name; the branches below down to
                    // Document follow the same pattern.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.Leave.Web.Base",
                        "Lorrerex.Solution.Leave.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "TimeSheet")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.TimeSheet.Web.Base",
                        "Lorrerex.Solution.TimeSheet.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }

                else if (LoginSession.EApplication == "CasualLabour")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.CasualLabour.Web.Base",
                        "Lorrerex.Solution.CasualLabour.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }

                else if (LoginSession.EApplication == "JobSheet")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.JobSheet.Web.Base",
                        "Lorrerex.Solution.JobSheet.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "Hris")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.Hris.Web.Base",
                        "Lorrerex.Solution.Hris.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "Appraisal")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.Appraisal.Web.Base",
                        "Lorrerex.Solution.Appraisal.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "Allocation")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.Allocation.Web.Base",
                        "Lorrerex.Solution.Allocation.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "Recruit")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.Recruit.Web.Base",
                        "Lorrerex.Solution.Recruit.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "Support")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.Support.Web.Base",
                        "Lorrerex.Solution.Support.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "Claim")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.Claim.Web.Base",
                        "Lorrerex.Solution.Claim.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "CasualLabor")
                {
                    // "CasualLabor" and "CasualLabour" are distinct session values, each with its
                    // own namespace.
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.CasualLabor.Web.Base",
                        "Lorrerex.Solution.CasualLabor.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "Training")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.Training.Web.Base",
                        "Lorrerex.Solution.Training.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "Booking")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.Booking.Web.Base",
                        "Lorrerex.Solution.Booking.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "EEA")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.EEA.Web.Base",
                        "Lorrerex.Solution.EEA.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }
                else if (LoginSession.EApplication == "Document")
                {
                    string redirectUrl = ModuleUtil.ProcessMain("Lorrerex.Solution.Document.Web.Base",
                        "Lorrerex.Solution.Document.Web.Base.Core.SolutionProcess");
                    Response.Redirect(redirectUrl);
                }

                // Reached when no branch above ended the request. Names absent from the chain
                // (eBooking, eJob, eCasualLabor, eSample) get their target here, and any other
                // value leaves destination empty.
                destination = "";
                switch (LoginSession.EApplication)
                {
                    case "eBooking":
                        // eBooking and eCasualLabor both need DbConn for ProcessMainWithQuery, so
                        // each opens the connection and closes it around that call.
                        OpenDB();
                        destination = ModuleUtil.ProcessMainWithQuery("Lorrerex.eSolution.eBooking", DbConn);
                        CloseDB();
                        break;
                    case "eJob":
                        // eJob needs no connection and uses the plain ProcessMain call.
                        destination = ModuleUtil.ProcessMain("Lorrerex.eSolution.eJob");
                        break;
                    // redirectUrl is copied into destination, so this case redirects to the module.
                    case "eCasualLabor":
                        OpenDB();
                        // A variable declared in a case is scoped to the whole switch block, so
                        // this name can be declared in only one case.
                        string redirectUrl = ModuleUtil.ProcessMainWithQuery("Lorrerex.eSolution.eCasualLabor", DbConn);
                        CloseDB();
                        destination = redirectUrl;
                        break;
                    case "eSample":
                        destination = "~/eSample/NonReflectionDemo.aspx";
                        break;
                }
                // For a name that matched neither the chain nor the switch, destination is still
                // empty here.
                Response.Redirect(destination);
                #endregion
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null turns into an empty string, so the concatenation never throws.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Deletes the matching SessionId rows, then inserts one row with only PARAM and CATEGORY,
        /// so callers must update VALUE and MEMO afterwards. If either statement fails, it shows
        /// DbConn.ErrMsg, closes the connection and returns false; true means both statements ran.
        /// </summary>
        private bool StoreSessionId(string sEmpNo, string sSessionId)
        {
            // The OR removes this employee's old row and also any row left by another employee
            // under the same ASP.NET session id, so afterwards this session id belongs to one
            // employee only.
            string SQL = "delete from E_SETUP0 where (PARAM = '" + SqlEscape(sEmpNo) +
                "' or VALUE = '" + SqlEscape(sSessionId) + "') and CATEGORY = 'SessionId'";

            bool bRet = DbConn.ExecuteNonQuery(SQL, false);

            if (!bRet)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            // Inserted without VALUE or MEMO; the caller's update fills both using this employee
            // number.
            SQL = "insert into E_SETUP0 (PARAM,CATEGORY) values ('" + SqlEscape(sEmpNo) + "','SessionId')";

            bRet = DbConn.ExecuteNonQuery(SQL, false);

            if (!bRet)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            return true;
        }

        private bool StoreRPeAppraisalSessionId()
        {
            OpenDB();
            if (!StoreSessionId(LoginSession.EmpNo, Session.SessionID))
            {
                CloseDB();
                return false;
            }

            string tempGoto = "GoalSetup";
            string tempPeriod = "200801";
            string setGoto = tempGoto + "&" + LoginSession.EmpNo + "&" + tempPeriod + "&" + LoginSession.Cycle;

            string SQL = "update E_SETUP0 set VALUE = '" + SqlEscape(Session.SessionID) +
                "',MEMO = '" + SqlEscape(setGoto) +
                "' where PARAM = '" + SqlEscape(LoginSession.EmpNo) +
                "' and CATEGORY = 'SessionId'";

            bool bRet = DbConn.ExecuteNonQuery(SQL, false);

            if (!bRet)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return false;
            }

            CloseDB();
            return true;
        }
        #endregion
    }
}
