/*
 * Sends the notification for one EMPLEAVE record, identified by its AUTOINC id, after its details
 * are edited. It loads mail settings, the applicant and the leave, the balances and the approver
 * to route to, then builds up to three HTML bodies and sends or stores them, and logs the outcome
 * in MAILLOG. NotifyWithMsg assumes DbConn is already open and reads page controls such as
 * lblAutoApproved, txtLeaveCode and the balance labels. On most failures it prompts, calls CloseDB
 * and returns false. There are three groups of recipients: the supervisor as To (with HR and the
 * supervisor chain as Cc), the EMAIL_CC2 list, which gets its own copy, and an authoriser, who
 * gets a third message. Flags on ELeaveSession and LoginSession decide nearly every recipient,
 * text and link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.Mail;
using AjaxControlToolkit;
using FlexCel.Core;
using FlexCel.Render;
using FlexCel.Report;
using FlexCel.Pdf;
using FlexCel.XlsAdapter;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.Engine.Leave;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Shared;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Extensions = Lorrerex.eSolution.Class.Extensions;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveEditDetails : ELeaveBasePage
    {
        /// <summary>
        /// Returns true when mail was not needed or was handled: sent, stored, skipped, or failed
        /// silently with HidUnsendMsg set. Returns false when a database step fails or a send
        /// throws. sEmpNo is the applicant and sId the record's AUTOINC. sId goes into several SQL
        /// statements without quotes, so it must be a plain number. Every lookup reads only the
        /// first row, and a missing row leaves the related strings blank instead of failing.
        /// </summary>
        private bool NotifyWithMsg(string sEmpNo, string sId)
        {
            // A DisableEmail value of 1 switches notification off and reports success, so the
            // caller carries on as if mail went out; no MAILLOG row is written in this case.
            if (ELeaveSession.DisableEmail == "1") return true;

            // Administrators trigger mail only when MailByAdm is 1; otherwise the method returns
            // true at once. An administrator here is the ADMIN or ADMINISTRATOR login, a profile
            // admin, or a user with eLeave admin access. The same test comes back later to swap
            // the sender and receiver.
            if ((LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1") || LoginSession.ELeaveAccess == "admin")
            {
                if (ELeaveSession.MailByAdm != "1") return true;
            }

            // Every working string starts blank, so a lookup that finds no row leaves an empty
            // value rather than null, and later != "" tests read blank as not set. sStatus starts
            // as Success and only the delivery steps change it, to Stored or Failed.
            string sHREmail = "";
            string sEmpEmail = "";
            string sEmpName = "";
            string sCcEmail = "";
            string sLvCode = "";
            string sLvDesc = "";
            string sStartDt = "";
            string sEndDt = "";
            string sDay = "";
            string sHour = "";
            string sAmpm = "";
            string sRef = "";
            string sRem = "";
            string sAppDt = "";
            string sEmailSubj = "";
            string sCc = "";
            string sCc2 = "";
            string sMsg = "";
            string sMsg1 = "";
            string sMsg2 = "";
            string sModifyDt = "";
            string sEmpModifyDt = "";
            string sSupModifyDt = "";
            string sBalAfter = "";
            string sCDOFF = "";
            string sSupCode = "";
            string sStin = "";
            string sAboveSup = "";
            string sSupEmail = "";
            string sSupMobile = "";
            string sSupPwd = "";
            string sStatus = "Success";
            string sErr = "";
            string sComp = "";
            string sAttch = "";
            string sAuth = "";
            string sAuthName = "";
            string sAuthEmail = "";
            string sAuthmsg = "";
            string sApplier = "";
            string sApproved = "";
            string sApplicantEmail = "";
            string sSmtpServer = "";
            string sDomain = "";
            string sDomain2 = "";
            string sDateHour = "";
            string sOriSup = "";
            string sCdoSup = "";

            // This path is used only when MailAttachment is 1, in which case the supervisor body
            // is written to this HTML file under the application's eLeave\report folder. The file
            // name joins the login employee number with year, month, day, hour, minute, second and
            // millisecond. These parts are not zero-padded, so single-digit parts take one
            // character each.
            string sFilePath = Request.ServerVariables["APPL_PHYSICAL_PATH"] + "eLeave\\report\\";
            string sNewFileName = LoginSession.EmpNo + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day + DateTime.Now.Hour + DateTime.Now.Minute +
                DateTime.Now.Second + DateTime.Now.Millisecond + ".html";

            DataTable dtParticular;
            DataTable dtEmp;
            DataTable dtLvTx;
            DataTable dtSetup;
            string sSql, sWhere;

            // The reference and reason captions fall back to built-in labels when the session
            // leaves them blank.
            string sReferenceTxt = ELeaveSession.LBLRefNoText != "" ? ELeaveSession.LBLRefNoText : "Reference No : ";
            string sReasonTxt = ELeaveSession.LblReasonText != "" ? ELeaveSession.LblReasonText : "Reason : ";

            // These login-session defaults are overwritten by GetAnnYearMonth further down, which
            // returns the leave year, the month and the period bounds for the leave start date.
            string sCurYear = LoginSession.Year;
            string sCurMonth = LoginSession.Month;
            string sCurStartDt = LoginSession.Year + "-01-01";
            string sCurEndDt = LoginSession.Year + "-12-31";
            string sPeriodTxt = string.Empty;
            string sCurBalance = string.Empty;
            string sCurTxTake = string.Empty;
            string sCurTxBalance = string.Empty;
            string sDepartment = "";
            string sOccupation = "";
            string sSection = "";
            bool bStin = false;
            bool bCdo = false;
            bool bCVISO = false;
            bool bSendEmail = false;
            bool blnSuccess;
            bool bOnLeave;

            // This System.Web.Mail message is filled in step by step. Its From, To, Cc, Subject
            // and Body are what the other delivery paths copy from, and what the catch block
            // reports.
            MailMessage objMail = new MailMessage();

            try
            {
                objMail.BodyFormat = MailFormat.Html;

                // support a customer which has multiple subdomains
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
                {
                    // When SettingCompany is configured, the SMTP server and both link domains
                    // always come from the login session, even if those are blank; the E_SETUP2
                    // fallback is skipped.
                    sSmtpServer = LoginSession.SMTPServer;
                    sDomain = LoginSession.Domain;
                    sDomain2 = LoginSession.Domain2;
                }
                else
                {
                    // Without SettingCompany, the session values are used only when both the SMTP
                    // server and the primary domain are set. If either is blank, all three values
                    // are reloaded from the first E_SETUP2 row. An empty table leaves them blank,
                    // which later shows up as broken links or a failed send.
                    if (string.IsNullOrEmpty(LoginSession.SMTPServer) || string.IsNullOrEmpty(LoginSession.Domain))
                    {
                        sSql = "select SMTP_ADD,DOMAIN,DOMAIN2 from E_SETUP2";
                        blnSuccess = DbConn.OpenTable(sSql, "dtESetup2");
                        DataTable dtEsetup2 = DbConn.dbDataSet.Tables["dtESetup2"];

                        // The table is taken from the dataset before the success test but is read
                        // only after the test passes.
                        if (!blnSuccess)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }

                        if (dtEsetup2.Rows.Count > 0)
                        {
                            DataRow drEmail = dtEsetup2.Rows[0];

                            sSmtpServer = drEmail["SMTP_ADD"].ToString().Trim();
                            sDomain = drEmail["DOMAIN"].ToString().Trim();
                            sDomain2 = drEmail["DOMAIN2"].ToString().Trim();
                        }
                    }
                    else
                    {
                        sSmtpServer = LoginSession.SMTPServer;
                        sDomain = LoginSession.Domain;
                        sDomain2 = LoginSession.Domain2;
                    }
                }

                dtEmp = new DataTable();

                // The login user's own name, alias and email are loaded first because the
                // logged-in person is the default sender. GetEmpData takes both DbConn and
                // CrossDbConn by reference, so it can reach the employee in whichever database it
                // settles on.
                if (!adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, LoginSession.EmpNo, "EMP_NAME,EMP_ALIAS,EMAIL_AC_NO", out dtEmp))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    CloseDB();
                    return false;
                }
                if (dtEmp.Rows.Count > 0)
                {
                    DataRow drEmp = dtEmp.Rows[0];

                    sEmpEmail = drEmp["EMAIL_AC_NO"].ToString().Trim();

                    // AplyMailFormat is a template for the sender address. Each <#EMP_NAME>,
                    // <#EMP_ALIAS> and <#EMAIL_AC_NO> placeholder is replaced by the login user's
                    // trimmed value, so a template made of <#EMP_ALIAS> and a fixed suffix builds
                    // an address from the alias.
                    if (ELeaveSession.AplyMailFormat != "")
                    {
                        sEmpEmail = ELeaveSession.AplyMailFormat;
                        sEmpEmail = sEmpEmail.Replace("<#EMP_NAME>", drEmp["EMP_NAME"].ToString().Trim());
                        sEmpEmail = sEmpEmail.Replace("<#EMP_ALIAS>", drEmp["EMP_ALIAS"].ToString().Trim());
                        sEmpEmail = sEmpEmail.Replace("<#EMAIL_AC_NO>", drEmp["EMAIL_AC_NO"].ToString().Trim());
                    }
                }
                dtEmp.Dispose();

                // This second lookup is for the applicant, who can differ from the login user when
                // someone edits another employee's leave. The applicant's EMAIL_AC_NO is kept as
                // sApplicantEmail because the admin and auto-approve flows send to the applicant.
                sSql = "select EMAIL_AC_NO,SUPERVISOR_CODE,STIN,EMP_ALIAS,EMP_NAME";
                sSql += ",DEPARTMENT_CODE, OCCUPATION_CODE , SECTION_CODE from EMPLOYEE where EMP_NO = '" + SqlText(sEmpNo) + "'";

                blnSuccess = DbConn.OpenTable(sSql, "dtEmployee");
                dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];
                if (!blnSuccess)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                if (dtEmp.Rows.Count > 0)
                {
                    DataRow drEmp = dtEmp.Rows[0];

                    sApplicantEmail = drEmp["EMAIL_AC_NO"].ToString().Trim();

                    // The display name is the full name when ViewLvByName or MailByName is 1 and
                    // the name is filled; otherwise it is the alias. If both are blank, sEmpName
                    // stays empty. sMsg starts as the header line above the leave table and grows
                    // into the form 'Name ( Emp No: E1,  Dept: D, Occu:O, Section:S)'.
                    if (drEmp["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.ViewLvByName == "1")
                    {
                        sEmpName = drEmp["EMP_NAME"].ToString().Trim();
                        sMsg = drEmp["EMP_NAME"].ToString().Trim();
                    }
                    else if (drEmp["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.MailByName == "1")
                    {
                        sEmpName = drEmp["EMP_NAME"].ToString().Trim();
                        sMsg = drEmp["EMP_NAME"].ToString().Trim();
                    }
                    else if (drEmp["EMP_ALIAS"].ToString().Trim() != "")
                    {
                        sEmpName = drEmp["EMP_ALIAS"].ToString().Trim();
                        sMsg = drEmp["EMP_ALIAS"].ToString().Trim();
                    }

                    if (ELeaveSession.ShowOccuMail == "1")
                    {
                        // Occupation and section descriptions are looked up only when their flags
                        // are on. Their prefixes are added only when a description was found, so
                        // an unknown code adds nothing to the header.
                        if (!adpLeave.GetCodeDescription(ref DbConn, drEmp["OCCUPATION_CODE"].ToString().Trim(), "OCU", "", out sOccupation))
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseDB();
                            return false;
                        }
                        if (sOccupation != "") sOccupation = ", Occu:" + sOccupation;
                    }

                    if (ELeaveSession.ShowSecMail == "1")
                    {
                        if (!adpLeave.GetCodeDescription(ref DbConn, drEmp["SECTION_CODE"].ToString().Trim(), "SEC", "", out sSection))
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseDB();
                            return false;
                        }
                        if (sSection != "") sSection = ", Section:" + sSection;
                    }


                    // The department appears as its raw code unless ShowDeptName is 1, in which
                    // case GetCodeDescription overwrites sDepartment with the DEP description.
                    // Whichever value results also fills <#DEPARTMENT_CODE> in the subject.
                    sDepartment = drEmp["DEPARTMENT_CODE"].ToString().Trim();
                    // Display department description
                    if (ELeaveSession.ShowDeptName == "1")
                    {
                        if (!adpLeave.GetCodeDescription(ref DbConn, sDepartment, "DEP", "", out sDepartment))
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseDB();
                            return false;
                        }
                    }

                    // HidEmpNo 1 drops the employee-number part. The Dept label always appears,
                    // even when the department is blank.
                    string sTmpEmpNo = "Emp No: " + sEmpNo + ", ";
                    if (ELeaveSession.HidEmpNo == "1") sTmpEmpNo = "";
                    sMsg += " ( " + sTmpEmpNo + " Dept: " + sDepartment + sOccupation + sSection + ")";
                }

                dtParticular = new DataTable();

                // Joins the leave record to the CODE rows of category LEA to get the leave
                // description. A leave code with no LEA row returns nothing, so every leave field
                // below stays blank.
                sSql = "select EMPLEAVE.*,CODE.[DESC] from EMPLEAVE,CODE where EMPLEAVE.LEAVE_CODE = CODE.CODE and CODE.CATEGORY = 'LEA" +
                    "' and AUTOINC = " + sId;

                blnSuccess = DbConn.FillTable(sSql, false, ref dtParticular);
                if (!blnSuccess)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }

                if (dtParticular.Rows.Count > 0)
                {
                    // Dates pass through DateUtil.GetDateStr for display. The three modified-date
                    // columns stay raw because they are only tested for being non-blank.
                    // SUPERVISOR_CODE and STIN come from the leave record, not from the EMPLOYEE
                    // row read above.
                    sLvCode = dtParticular.Rows[0]["LEAVE_CODE"].ToString().Trim();
                    sLvDesc = dtParticular.Rows[0]["DESC"].ToString().Trim();
                    sStartDt = DateUtil.GetDateStr(dtParticular.Rows[0]["START_DATE"].ToString().Trim());
                    sEndDt = DateUtil.GetDateStr(dtParticular.Rows[0]["END_DATE"].ToString().Trim());
                    sDay = dtParticular.Rows[0]["DAY"].ToString().Trim();
                    sHour = dtParticular.Rows[0]["HOUR"].ToString().Trim();
                    sAmpm = dtParticular.Rows[0]["AMPM"].ToString().Trim();
                    sRef = dtParticular.Rows[0]["REFERENCE"].ToString().Trim();
                    sRem = dtParticular.Rows[0]["REMARKS"].ToString().Trim();
                    sAppDt = DateUtil.GetDateStr(dtParticular.Rows[0]["SEND_DATE"].ToString().Trim());
                    sCc = dtParticular.Rows[0]["EMAIL_CC"].ToString().Trim();
                    sCc2 = dtParticular.Rows[0]["EMAIL_CC2"].ToString().Trim();
                    sModifyDt = dtParticular.Rows[0]["MODIFIED_DATE"].ToString().Trim();
                    sEmpModifyDt = dtParticular.Rows[0]["EMP_MODIFIED_DATE"].ToString().Trim();
                    sSupModifyDt = dtParticular.Rows[0]["SUP_MODIFIED_DATE"].ToString().Trim();
                    sCDOFF = dtParticular.Rows[0]["CDOFF"].ToString().Trim();
                    sSupCode = dtParticular.Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
                    sStin = dtParticular.Rows[0]["STIN"].ToString().Trim();
                    sAttch = dtParticular.Rows[0]["ATTACHMENT1"].ToString().Trim();
                    sAuth = dtParticular.Rows[0]["AUTHORISER"].ToString().Trim();
                    sApplier = dtParticular.Rows[0]["APPLIER"].ToString().Trim();
                    sApproved = dtParticular.Rows[0]["APRROVED"].ToString().Trim();
                }

                // A blank AM/PM becomes a non-breaking space so the HTML table cell still renders;
                // the SMS step removes it again.
                if (sAmpm.Trim() == "")
                    sAmpm = "&nbsp;";

                // A multi-day leave gets a per-day table built from the LEAV_TRX rows with this
                // id, one row per date showing its day value and AM/PM. The table reaches the
                // bodies only when MailDtl is 1, and for single-day leave sDateHour stays empty.
                // The test compares formatted date strings.
                if (sStartDt != sEndDt)
                {
                    DataTable dtLeaveTrx;

                    dtLeaveTrx = new DataTable();

                    sSql = "select * from LEAV_TRX where ID = " + sId;

                    blnSuccess = DbConn.FillTable(sSql, false, ref dtLeaveTrx);
                    if (!blnSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    // The table's font size comes from the MailTblSize setting, the same as the
                    // main leave table.
                    sDateHour = "Leave Details:<br><table width=30% border=1 style=font-size:" + ELeaveSession.MailTblSize + "><tr bgcolor=#fdd882><td>Date<td>Day<td>AM/PM";

                    for (int i = 0; i < dtLeaveTrx.Rows.Count; i++)
                    {
                        sDateHour += "<tr><td>" + DateUtil.GetDateStr(dtLeaveTrx.Rows[i]["DATE"].ToString().Trim());
                        sDateHour += "<td>" + dtLeaveTrx.Rows[i]["DAY"].ToString().Trim();
                        sDateHour += "<td>" + dtLeaveTrx.Rows[i]["AM_PM"].ToString().Trim() + "&nbsp;";
                    }

                    sDateHour += "</table><br>";
                }

                // SETUP maps the supervisor to a SUBCODE. When that code differs from the
                // supervisor, it becomes the substitute (CDO) supervisor, who receives the mail
                // instead once the on-leave checks have finished.
                sSql = "select SUBCODE from SETUP where EMPID = '" + SqlText(sSupCode) + "'";

                blnSuccess = DbConn.OpenTable(sSql, "dtSetup");
                dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
                if (!blnSuccess)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                if (dtSetup.Rows.Count > 0)
                {
                    DataRow drSetup = dtSetup.Rows[0];

                    if (sSupCode != drSetup["SUBCODE"].ToString().Trim())
                        sCdoSup = drSetup["SUBCODE"].ToString().Trim();
                }

                // The on-leave check runs against the supervisor's own company database:
                // GetCompany names it, and a blank answer falls back to the login company. The
                // cross connection is closed after each check so the next check can reopen it for
                // another company.
                sComp = GetCompany(sSupCode);
                if (sComp != "")
                    OpenCrossDB(sComp);
                else
                    OpenCrossDB(LoginSession.Company);

                // A failed check closes both connections, since the cross connection was opened
                // just above.
                if (!adpLeave.CheckOnLeaveToday(ref CrossDbConn, sSupCode, null, out bOnLeave))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    CloseCrossDB();
                    CloseDB();
                    return false;
                }

                CloseCrossDB();

                if (bOnLeave)
                {
                    if (sStin != "")
                    {
                        sOriSup = sSupCode;
                        bStin = true;
                        sSupCode = sStin;

                        sComp = GetCompany(sSupCode.Trim());
                        if (sComp != "")
                            OpenCrossDB(sComp);
                        else
                            OpenCrossDB(LoginSession.Company);

                        if (!adpLeave.CheckOnLeaveToday(ref CrossDbConn, sSupCode.Trim(), null, out bOnLeave))
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseCrossDB();
                            CloseDB();
                            return false;
                        }

                        CloseCrossDB();

                        if (bOnLeave)
                        {
                            // Handle above supervisor
                            if (sAboveSup != "")
                            {
                                sSupCode = sAboveSup;

                                sComp = GetCompany(sSupCode);
                                if (sComp != "")
                                    OpenCrossDB(sComp);
                                else
                                    OpenCrossDB(LoginSession.Company);

                                if (!adpLeave.CheckOnLeaveToday(ref CrossDbConn, sSupCode, null, out bOnLeave))
                                {
                                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVADD010589");
                                    CloseCrossDB();
                                    CloseDB();
                                    return false;
                                }

                                CloseCrossDB();

                                if (bOnLeave)
                                {
                                    bStin = false;
                                    sSupCode = sOriSup;
                                    sOriSup = "";
                                }
                            }
                            else
                            {
                                bStin = false;
                                sSupCode = sOriSup;
                                sOriSup = "";
                            }
                        }
                    }
                }

                // Cdo supervisor also receives the email
                if (sCdoSup != "" && sCdoSup != sSupCode)
                {
                    // Keep original supervisor code
                    sOriSup = sSupCode;
                    // The substitute overrides whatever the on-leave checks chose, and that choice
                    // is kept in sOriSup so it can be copied when CcSupIsOnLv is 1. The comparison
                    // with sSupCode stops a substitute who is already the recipient from being
                    // flagged as bCdo.
                    bCdo = true;
                    sSupCode = sCdoSup;
                }

                //---start of leave change history---
                objLeaveClass.lblVarBudget = lblVarBudget.Text;
                // These leave-history fields feed GetAnnYearMonth. GetEffectiveHiredDate works
                // from the leave code, old scheme, hired date and change date shown on the page,
                // and its result is passed on as a short date string.
                objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(txtLeaveCode.Text,
                                            lblOldScheme.Text,
                                            lblHiredDate.Text,
                                            lblChangeDate.Text).ToShortDateString();
                objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                objLeaveClass.lblChangeDate = lblChangeDate.Text;
                objLeaveClass.Page = "";
                //---end of leave change history---

                if (!adpLeave.GetAnnYearMonth(ref DbConn, txtLeaveCode.Text.Trim(), sStartDt.Trim(), out sCurYear, out sCurMonth, out sCurStartDt, out sCurEndDt, objLeaveClass))
                {
                    // If the leave year cannot be worked out, the method stops with the adapter's
                    // message, before any mail is built.
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    CloseDB();
                    return false;
                }

                // GetAnnYearMonth has already filled the year, month and period bounds for the
                // start date. When the start and end fall in different months or years, the end
                // date's year and month replace them, so a leave spanning two months is reported
                // against the later month. Only the year and month change; sCurStartDt and
                // sCurEndDt keep their start-date values.
                if (Extensions.ToDateTime(sStartDt).Year != Extensions.ToDateTime(sEndDt).Year || Extensions.ToDateTime(sStartDt).Month != Extensions.ToDateTime(sEndDt).Month)
                {
                    string sYear;
                    string sMonth;
                    string sStart;
                    string sEnd;

                    if (!adpLeave.GetAnnYearMonth(ref DbConn, txtLeaveCode.Text.Trim(), sEndDt.Trim(), out sYear, out sMonth, out sStart, out sEnd, objLeaveClass))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    sCurMonth = sMonth;
                    sCurYear = sYear;
                }

                // By default the period text is the year followed by the month with no separator:
                // a year and month 03 give ' on period ' plus the year digits and 03. PeriodInText
                // 1 uses the end date's abbreviated month name and two-digit year instead.
                sPeriodTxt = " on period " + sCurYear + sCurMonth;

                if (ELeaveSession.PeriodInText == "1")
                    sPeriodTxt = " on period " + DateUtil.GetDayMonthYear(sEndDt, "mmm") + " " + DateUtil.GetDayMonthYear(sEndDt, "yy");

                // A fresh LeaveClass replaces the history object for GetEntMonth. DecYtd takes the
                // entitlement-method label when it is filled, and otherwise the YTD label.
                // GetEntMonth can change sCurMonth through ref, and a false result clears the
                // period text so no balance line mentions a period.
                objLeaveClass = new Lorrerex.eSolution.eLeave.Class.LeaveClass();
                objLeaveClass.LeaveCode = sLvCode;
                objLeaveClass.wdcStartDate = txtStartDate.Text;
                objLeaveClass.lblConfirmationDate = lblConfirmationDate.Text;
                objLeaveClass.lblAdvEntLv = lblAdvEntLv.Text;
                objLeaveClass.DecYtd = lblDecYtd.Text;

                if (lblEntMethod.Text != "")
                    objLeaveClass.DecYtd = lblEntMethod.Text;

                // respect the ent method if the leave is eligible.
                if (!adpLeave.GetEntMonth(ref sCurMonth, objLeaveClass))
                    sPeriodTxt = string.Empty;

                // DecYtdMail 1 forces the balance month to December, whatever GetEntMonth
                // returned.
                if (ELeaveSession.DecYtdMail == "1")
                    sCurMonth = "12";

                // The current balance is the TXBALANCE of the EMP_LVTX row for this applicant,
                // leave code, leave year and month. If there is no row, sCurBalance stays blank,
                // which suppresses every balance line later.
                sWhere = "and MONTH = '" + sCurMonth + "'";

                sCurBalance = "";

                sSql = "select TXBALANCE from EMP_LVTX where EMPCODE = '" + SqlText(sEmpNo) + "' and LEAVE_CODE = '" + SqlText(sLvCode) + "' and YEAR= '" + sCurYear +
                    "' " + sWhere;
                blnSuccess = DbConn.OpenTable(sSql, "dtEmpLvtx");
                dtLvTx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                if (!blnSuccess)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                if (dtLvTx.Rows.Count > 0)
                {
                    DataRow drEmpLvtx = dtLvTx.Rows[0];

                    sCurBalance = drEmpLvtx["TXBALANCE"].ToString().Trim();
                }
                else
                {
                    // A fallback for leave codes in the comma-separated OILLvCode list when
                    // ShowOilMailBal is 1: the balance shown on the page in txtBalance is used
                    // instead.
                    if (ELeaveSession.ShowOilMailBal == "1")
                    {
                        if (ELeaveSession.OILLvCode != "")
                        {
                            string sItem = Str.GetItemBySplit(ELeaveSession.OILLvCode, ',', 0);

                            if (Str.Contains(ELeaveSession.OILLvCode, sLvCode.Trim(), ','))
                            {
                                sCurBalance = txtBalance.Text;
                            }
                        }
                    }
                }

                // Example: with TXBALANCE 10, DAY 2 and HOUR 0.5, a normal edit shows 10 before
                // and 7.5 after. When lblAutoApproved is 1, the stored balance is taken as already
                // reduced, so after is 10 and before is 12.5. A blank or non-numeric DAY or HOUR
                // makes Convert.ToDecimal throw, and control jumps to the catch block.
                sBalAfter = "";
                if (sCurBalance != "")
                {
                    if (lblAutoApproved.Text == "1")
                    {
                        sBalAfter = sCurBalance;
                        sCurBalance = Convert.ToString(Convert.ToDecimal(sCurBalance) + Convert.ToDecimal(sDay) + Convert.ToDecimal(sHour));
                    }
                    else
                    {
                        sBalAfter = Convert.ToString(Convert.ToDecimal(sCurBalance) - Convert.ToDecimal(sDay) - Convert.ToDecimal(sHour));
                    }
                }

                sCurTxTake = "";
                sCurTxBalance = "";

                // The year-end figures come from the month 12 row of the same leave year, giving
                // TXTAKE and TXBALANCE for the Total Taken/Balance line.
                sWhere = "and MONTH = '12'";
                sSql = "select TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '" + SqlText(sEmpNo) + "' and LEAVE_CODE = '" + SqlText(sLvCode) + "' and YEAR = '" + sCurYear +
                    "' " + sWhere;

                // The old rows are cleared first so none from the previous query stay if OpenTable
                // fills the same named table.
                dtLvTx.Clear();

                blnSuccess = DbConn.OpenTable(sSql, "dtEmpLvtx");
                dtLvTx = DbConn.dbDataSet.Tables["dtEmpLvtx"];

                if (!blnSuccess)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                if (dtLvTx.Rows.Count > 0)
                {
                    DataRow drEmpLvtx = dtLvTx.Rows[0];

                    sCurTxTake = drEmpLvtx["TXTAKE"].ToString().Trim();
                    sCurTxBalance = drEmpLvtx["TXBALANCE"].ToString().Trim();
                }

                // The supervisor contact lookup accepts only employees not terminated before the
                // first day of the login period. The first four characters of the period are the
                // year and the next two the month, so the period needs at least six characters or
                // Substring throws.
                sSql = "select EMAIL_AC_NO,MOBILE_PHONE,NEW_IC from EMPLOYEE where EMP_NO = '" + SqlText(sSupCode) + "' and (TERMINATION_DATE is null or TERMINATION_DATE >= '" +
                    LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01')  ";

                dtEmp.Clear();

                blnSuccess = DbConn.OpenTable(sSql, "dtEmployee");
                dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];

                if (!blnSuccess)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }
                // When the supervisor is found locally, NEW_IC is the default value for the link
                // parameter p. An INTPASS PASSWORD row replaces it, and sSupPwd is what the
                // approve, reject and form links later carry.
                if (dtEmp.Rows.Count > 0)
                {
                    DataRow drEmp = dtEmp.Rows[0];

                    sSupEmail = drEmp["EMAIL_AC_NO"].ToString().Trim();
                    sSupMobile = drEmp["MOBILE_PHONE"].ToString().Trim();
                    sSupPwd = drEmp["NEW_IC"].ToString().Trim();

                    sSql = "select PASSWORD from INTPASS where ID = '" + SqlText(sSupCode) + "'";

                    blnSuccess = DbConn.OpenTable(sSql, "dtIntPass");
                    DataTable dtIntpass = DbConn.dbDataSet.Tables["dtIntPass"];

                    if (!blnSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    if (dtIntpass.Rows.Count > 0)
                    {
                        DataRow drIntPass = dtIntpass.Rows[0];

                        sSupPwd = drIntPass[0].ToString().Trim();
                    }
                }
                else
                {
                    // If the supervisor is not found locally or has been terminated, SETUP's
                    // EMPCOM names the company that holds the record. With no SETUP row, sComp
                    // keeps the company GetCompany returned earlier. The same contact and INTPASS
                    // lookups then run on that company's database, without the termination filter.
                    // A blank company leaves sSupEmail blank, and the mail ends in the 'receiver
                    // is blank' branch.
                    sSql = "select EMPID,EMPCOM from SETUP where EMPID = '" + SqlText(sSupCode) + "'";

                    blnSuccess = DbConn.OpenTable(sSql, "dtSetup");
                    dtSetup = DbConn.dbDataSet.Tables["dtSetup"];

                    if (!blnSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    if (dtSetup.Rows.Count > 0)
                    {
                        DataRow drSetup = dtSetup.Rows[0];

                        sComp = drSetup["EMPCOM"].ToString().Trim();
                    }

                    if (sComp != "")
                    {
                        OpenCrossDB(sComp);

                        sSql = "select EMAIL_AC_NO,MOBILE_PHONE,NEW_IC from EMPLOYEE where EMP_NO = '" + SqlText(sSupCode) + "'";

                        dtEmp.Clear();

                        blnSuccess = CrossDbConn.OpenTable(sSql, "dtEmployee");
                        dtEmp = CrossDbConn.dbDataSet.Tables["dtEmployee"];

                        if (!blnSuccess)
                        {
                            MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg);
                            CloseCrossDB();
                            return false;
                        }
                        // In that other company the contact row may be missing too, in which case
                        // the email, mobile and password stay as they were.
                        if (dtEmp.Rows.Count > 0)
                        {
                            DataRow drEmp2 = dtEmp.Rows[0];

                            sSupEmail = drEmp2["EMAIL_AC_NO"].ToString().Trim();
                            sSupMobile = drEmp2["MOBILE_PHONE"].ToString().Trim();
                            sSupPwd = drEmp2["NEW_IC"].ToString().Trim();

                        }

                        sSql = "select PASSWORD from INTPASS where ID = '" + SqlText(sSupCode) + "'";

                        blnSuccess = CrossDbConn.OpenTable(sSql, "dtIntPass");
                        DataTable dtIntpass = CrossDbConn.dbDataSet.Tables["dtIntPass"];

                        if (!blnSuccess)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }

                        if (dtIntpass.Rows.Count > 0)
                        {
                            DataRow drIntPass = dtIntpass.Rows[0];

                            sSupPwd = drIntPass[0].ToString().Trim();
                        }

                        CloseCrossDB();
                    }
                }

                // bCVISO is set when the record's CDOFF code is the final recipient and no
                // employee lists that person as SUPERVISOR_CODE; the subject then gets the Cover
                // Duty Officer suffix.
                if (!string.IsNullOrEmpty(sCDOFF) && sCDOFF == sSupCode)
                {
                    sSql = "select EMP_NO from EMPLOYEE where SUPERVISOR_CODE = '" + SqlText(sSupCode) + "'";

                    dtEmp.Clear();

                    blnSuccess = DbConn.OpenTable(sSql, "dtEmployee");
                    dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];

                    if (!blnSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    if (dtEmp.Rows.Count <= 0)
                        bCVISO = true;
                }

                // An AUTHORISER on the record gets a separate message with notes of its own. The
                // name and email come from EMPLOYEE, and if there is no row, sAuthEmail stays
                // blank and no authoriser mail is sent.
                if (!string.IsNullOrEmpty(sAuth))
                {
                    sSql = "select EMP_NAME,EMAIL_AC_NO from EMPLOYEE where EMP_NO = '" + SqlText(sAuth) + "'";

                    dtEmp.Clear();

                    blnSuccess = DbConn.OpenTable(sSql, "dtEmployee");
                    dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];

                    if (!blnSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    if (dtEmp.Rows.Count > 0)
                    {
                        DataRow drEmp = dtEmp.Rows[0];

                        sAuthName = drEmp["EMP_NAME"].ToString().Trim();
                        sAuthEmail = drEmp["EMAIL_AC_NO"].ToString().Trim();
                    }
                }

                // For administrators, the sender becomes AdmEMail and the applicant replaces the
                // supervisor as receiver. For a self-approving SA (SaAutoAppr with sa access), or
                // a record that is auto-approved, only the receiver changes to the applicant.
                if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.ELeaveAccess == "admin" || LoginSession.IsProfileAdmin == "1")
                {
                    sEmpEmail = ELeaveSession.AdmEMail;
                    sSupEmail = sApplicantEmail;
                }
                else if ((LoginSession.IsSA == "1" && ELeaveSession.SaAutoAppr == "1" && LoginSession.ELeaveAccess == "sa") || lblAutoApproved.Text == "1")
                {
                    sSupEmail = sApplicantEmail;
                }

                // support cc applicant's email
                if (ELeaveSession.CcApyEmail != "")
                {
                    // CcApyEmail is added to the Cc2 list unless Str.Contains already finds it
                    // among the semicolon-separated entries, so it is never listed twice.
                    if (!Str.Contains(sCc2, ELeaveSession.CcApyEmail, ';'))
                    {
                        if (sCc2 != "")
                            sCc2 = sCc2 + ";" + ELeaveSession.CcApyEmail;
                        else
                            sCc2 = ELeaveSession.CcApyEmail;
                    }
                }

                // A modification that is auto-approved drops every Cc2 address collected so far,
                // including EMAIL_CC2 and CcApyEmail. The original-supervisor copy below is added
                // after this reset, so it survives.
                if (lblModify.Text == "1" && lblAutoApproved.Text == "1")
                {
                    sCc2 = "";
                }

                // Cc the original supervisor
                if (ELeaveSession.CcSupIsOnLv == "1")
                {
                    if (sOriSup != "")
                    {
                        string sCcEmailAddr = "";
                        if (!adpLeave.GetEmpEmail(ref DbConn, ref CrossDbConn, sOriSup, out sCcEmailAddr))
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseDB();
                            return false;
                        }

                        if (sCcEmailAddr != "")
                        {
                            if (!Str.Contains(sCc2, sCcEmailAddr, ';'))
                            {
                                if (sCc2 != "")
                                    sCc2 = sCc2 + ";" + sCcEmailAddr;
                                else
                                    sCc2 = sCcEmailAddr;
                            }
                        }
                    }
                }

                // send email to the multiple supervisor levels
                if (lblAutoApproved.Text == "1" || sApproved == "Y")
                {
                    // This branch runs when the record is auto-approved now or APRROVED is Y, and
                    // it builds the Cc header of the main message. HR is included only when
                    // lblHRAlert is 1 and HREmail is set. The record's EMAIL_CC list reaches the
                    // Cc header only through this branch, so for unapproved edits the main message
                    // has an empty Cc.
                    if (lblHRAlert.Text == "1" && ELeaveSession.HREmail != "")
                        sHREmail = ELeaveSession.HREmail;

                    if (ELeaveSession.CcSupOnAppr == "1" || ELeaveSession.CcSupOnAppr == "2")
                    {
                        // One query returns the email for each of up to five supervisor levels,
                        // using correlated subqueries. A level with no code or no matching
                        // employee gives null, which ToString turns into blank, and that level is
                        // skipped.
                        sSql = "select (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE) as SUP1_EMAIL, "
                             + "(select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE2) as SUP2_EMAIL, "
                             + "(select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE3) as SUP3_EMAIL, "
                             + "(select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE4) as SUP4_EMAIL, "
                             + "(select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE5) as SUP5_EMAIL "
                             + "from EMPLOYEE E ";
                        sSql += "where EMP_NO = '" + SqlText(sEmpNo) + "'";
                        dtEmp.Clear();

                        blnSuccess = DbConn.OpenTable(sSql, "dtEmployee");
                        dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];

                        if (!blnSuccess)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }

                        string sSup1 = "";
                        string sSup2 = "";
                        string sSup3 = "";
                        string sSup4 = "";
                        string sSup5 = "";

                        if (dtEmp.Rows.Count > 0)
                        {
                            DataRow drEmp = dtEmp.Rows[0];

                            sSup1 = drEmp["SUP1_EMAIL"].ToString().Trim();
                            sSup2 = drEmp["SUP2_EMAIL"].ToString().Trim();
                            sSup3 = drEmp["SUP3_EMAIL"].ToString().Trim();
                            sSup4 = drEmp["SUP4_EMAIL"].ToString().Trim();
                            sSup5 = drEmp["SUP5_EMAIL"].ToString().Trim();
                        }

                        // Per level: with CcSupOnAppr 1, a supervisor whose email equals the
                        // logged-in user's email is skipped; with 2, every level is added.
                        // bSendEmail is reset to true for each level so a skip does not carry
                        // over, and Str.Contains keeps sCc free of duplicates. Levels two to five
                        // below follow the same pattern.
                        if (!string.IsNullOrEmpty(sSup1))
                        {
                            bSendEmail = true;
                            if (ELeaveSession.CcSupOnAppr == "1")
                            {
                                if (LoginSession.EmpEmail == sSup1)
                                    bSendEmail = false;
                            }

                            if (bSendEmail && !Str.Contains(sCc, sSup1, ';'))
                            {
                                if (sCc != "")
                                    sCc = sCc + ";" + sSup1;
                                else
                                    sCc = sSup1;
                            }
                        }

                        if (!string.IsNullOrEmpty(sSup2))
                        {
                            bSendEmail = true;
                            if (ELeaveSession.CcSupOnAppr == "1")
                            {
                                if (LoginSession.EmpEmail == sSup2)
                                    bSendEmail = false;
                            }

                            if (bSendEmail && !Str.Contains(sCc, sSup2, ';'))
                            {
                                if (sCc != "")
                                    sCc = sCc + ";" + sSup2;
                                else
                                    sCc = sSup2;
                            }
                        }

                        if (!string.IsNullOrEmpty(sSup3))
                        {
                            bSendEmail = true;
                            if (ELeaveSession.CcSupOnAppr == "1")
                            {
                                if (LoginSession.EmpEmail == sSup3)
                                    bSendEmail = false;
                            }

                            if (bSendEmail && !Str.Contains(sCc, sSup3, ';'))
                            {
                                if (sCc != "")
                                    sCc = sCc + ";" + sSup3;
                                else
                                    sCc = sSup3;
                            }
                        }

                        if (!string.IsNullOrEmpty(sSup4))
                        {
                            bSendEmail = true;
                            if (ELeaveSession.CcSupOnAppr == "1")
                            {
                                if (LoginSession.EmpEmail == sSup4)
                                    bSendEmail = false;
                            }

                            if (bSendEmail && !Str.Contains(sCc, sSup4, ';'))
                            {
                                if (sCc != "")
                                    sCc = sCc + ";" + sSup4;
                                else
                                    sCc = sSup4;
                            }
                        }

                        if (!string.IsNullOrEmpty(sSup5))
                        {
                            bSendEmail = true;
                            if (ELeaveSession.CcSupOnAppr == "1")
                            {
                                if (LoginSession.EmpEmail == sSup5)
                                    bSendEmail = false;
                            }

                            if (bSendEmail && !Str.Contains(sCc, sSup5, ';'))
                            {
                                if (sCc != "")
                                    sCc = sCc + ";" + sSup5;
                                else
                                    sCc = sSup5;
                            }
                        }
                    }

                    // support customisation to send email to sender of the employee
                    if (ELeaveSession.ReplyToEntry == "1" || ELeaveSession.ReplyToEntry == "2")
                    {
                        // ReplyToEntry 1 or 2 copies the person who entered the leave (APPLIER)
                        // when that person is not the applicant; a blank APPLIER adds nothing.
                        if (sEmpNo != sApplier && sApplier != "")
                        {
                            string sAplEmailAddr = "";
                            if (!adpLeave.GetEmpEmail(ref DbConn, ref CrossDbConn, sApplier, out sAplEmailAddr))
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVEDITDTL10430");
                                CloseDB();
                                return false;
                            }

                            if (sAplEmailAddr != "")
                            {
                                if (!Str.Contains(sCc, sAplEmailAddr, ';'))
                                {
                                    if (sCc != "")
                                        sCc = sCc + ";" + sAplEmailAddr;
                                    else
                                        sCc = sAplEmailAddr;
                                }
                            }
                        }
                    }

                    // The approval Cc list is appended after HR: with HR address H and sCc
                    // 'S1;S2', the Cc header becomes 'H;S1;S2'. Without HR, the header is just
                    // sCc.
                    if (sCc != "")
                    {
                        if (sHREmail != "")
                            sHREmail = sHREmail + ";" + sCc;
                        else
                            sHREmail = sCc;
                    }
                }

                // Unless the Rijndael setting is 1 or 2, the p value goes through Misc.HexEncrypt
                // before it is placed in any URL or hidden field.
                if (Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt != "1" && Lorrerex.WebUtil.LoginSession.RijndaelPwdEncrypt != "2")
                    sSupPwd = Lorrerex.DataUtil.Misc.HexEncrypt(sSupPwd);

                // ApplySubj is a subject template with <#EMP_NAME>, <#DEPARTMENT_CODE> and
                // <#SENT_DATE> (today, formatted dd-MM-yyyy). Modify-and-auto-approve replaces the
                // subject entirely, auto approval alone appends (Auto Approved), and a plain
                // modification replaces it with Online Leave Modification. In the two cases that
                // replace the subject, the Cover Duty Officer suffix is lost.
                sEmailSubj = "Online Leave Application";
                if (ELeaveSession.ApplySubj != "")
                {
                    sEmailSubj = ELeaveSession.ApplySubj;
                    sEmailSubj = sEmailSubj.Replace("<#EMP_NAME>", sEmpName);
                    sEmailSubj = sEmailSubj.Replace("<#DEPARTMENT_CODE>", sDepartment);
                    sEmailSubj = sEmailSubj.Replace("<#SENT_DATE>", DateTime.Now.ToString("dd-MM-yyyy"));
                }

                if (bCVISO == true)
                    sEmailSubj = sEmailSubj + " - Cover Duty Officer";

                if (lblAutoApproved.Text == "1" && (sEmpModifyDt != "" || sSupModifyDt != ""))
                    sEmailSubj = "Online Leave Has Been Modified And Approved";
                else if (lblAutoApproved.Text == "1")
                    sEmailSubj = sEmailSubj + " (Auto Approved)";
                else if (sEmpModifyDt != "" || sSupModifyDt != "")
                    sEmailSubj = "Online Leave Modification";

                // From here three bodies are built: sMsgTmp for the supervisor, sMsg1Tmp for the
                // Cc2 copy, and later sAuthmsg for the authoriser. sMsg, which held the name
                // header, is emptied and reused to gather the supervisor's notes. sMsg1 gathers
                // the authoriser's notes and sMsg2 the Cc2 notes.
                sMsg1 = "";
                sMsg2 = "";

                string sMsgTmp = "";
                string sMsg1Tmp = "";
                // The style block sets Verdana at the MailFontSize setting for the whole body. The
                // closing body and html tags are added only to the supervisor body, at the end.
                string sHTMLHeaderTag = @"<head><style type=text/css>";
                sHTMLHeaderTag += @"body { font-family:Verdana; font-size:" + ELeaveSession.MailFontSize + "; }";
                sHTMLHeaderTag += @"</style></head>";
                sHTMLHeaderTag += @"<body>";

                sMsgTmp = sHTMLHeaderTag + sMsg + "<br>";
                sMsg = "";

                if (ELeaveSession.HidLvMailCom != "1")
                    sMsgTmp = sMsgTmp + LoginSession.Company + "<br>";

                sMsgTmp = sMsgTmp + "Date Applied: " + sAppDt + "<br>";
                sMsgTmp = sMsgTmp + "Sent Time: " + DateTime.Now.ToShortTimeString() + "<br>";
                // The heading follows the same precedence as the subject: modify-and-approve, then
                // approve, then modify, then a plain application.
                if (lblAutoApproved.Text == "1" && (sEmpModifyDt != "" || sSupModifyDt != ""))
                    sMsgTmp += "<center><b>MODIFY AND APPROVE LEAVE AS FOLLOWS</b></center>";
                else if (lblAutoApproved.Text == "1")
                    sMsgTmp += "<center><b>APPROVE LEAVE AS FOLLOWS</b></center>";
                else if (sEmpModifyDt != "" || sSupModifyDt != "")
                    sMsgTmp += "<center><b>MODIFY LEAVE AS FOLLOWS</b></center>";
                else
                    sMsgTmp += "<center><b>APPLY LEAVE AS FOLLOWS</b></center>";

                // Every layout shares these header columns. HidHour 1 removes the HOUR column from
                // the header and from the supervisor's data row.
                sMsgTmp = sMsgTmp + "<table width=100% border=1 style=font-size:" + ELeaveSession.MailTblSize + "><tr bgcolor=#fdd882>";
                sMsgTmp += "<td>LEAVE";
                sMsgTmp += "<td>START DATE";
                sMsgTmp += "<td>DAY";
                if (ELeaveSession.HidHour != "1")
                    sMsgTmp += "<td>HOUR";
                sMsgTmp += "<td>END DATE";
                sMsgTmp += "<td>AM/PM";

                // HidLvMailEnt 1: no balance columns or balance lines at all. The Cc2 body is an
                // exact copy of the supervisor body up to this point.
                if (ELeaveSession.HidLvMailEnt == "1")
                {
                    sMsgTmp = sMsgTmp + "<tr><td>" + sLvDesc;
                    sMsgTmp = sMsgTmp + "<td>" + sStartDt;
                    sMsgTmp = sMsgTmp + "<td>" + sDay;
                    if (ELeaveSession.HidHour != "1")
                        sMsgTmp = sMsgTmp + "<td>" + sHour;
                    sMsgTmp = sMsgTmp + "<td>" + sEndDt;
                    sMsgTmp = sMsgTmp + "<td>" + sAmpm;

                    sMsgTmp += "</tr></table><br>";
                    if (ELeaveSession.MailDtl == "1") sMsgTmp += sDateHour;
                    sMsgTmp = sMsgTmp + sReferenceTxt + " " + sRef + "<br>";
                    sMsgTmp = sMsgTmp + sReasonTxt + " " + sRem + "<p>";

                    sMsg1Tmp = sMsgTmp;
                }
                else if (ELeaveSession.HidLvMailEnt == "2")
                {
                    // HidLvMailEnt 2: the Cc2 body branches off before the balance columns, so Cc2
                    // recipients see dates, reference and reason but no balances. The supervisor
                    // gets BALANCE BEFORE and AFTER plus the balance lines.
                    sMsg1Tmp = sMsgTmp;
                    sMsgTmp += "<td>BALANCE BEFORE";
                    sMsgTmp += "<td>BALANCE AFTER";

                    sMsgTmp = sMsgTmp + "<tr><td>" + sLvDesc;
                    sMsgTmp = sMsgTmp + "<td>" + sStartDt;
                    sMsgTmp = sMsgTmp + "<td>" + sDay;

                    if (ELeaveSession.HidHour != "1")
                        sMsgTmp = sMsgTmp + "<td>" + sHour;

                    sMsgTmp = sMsgTmp + "<td>" + sEndDt;
                    sMsgTmp = sMsgTmp + "<td>" + sAmpm;
                    sMsgTmp = sMsgTmp + "<td>" + sCurBalance;
                    sMsgTmp = sMsgTmp + "<td>" + sBalAfter;

                    sMsgTmp += "</tr></table><br>";
                    if (ELeaveSession.MailDtl == "1") sMsgTmp += sDateHour;
                    // The period sentence appears only if sPeriodTxt was not cleared by
                    // GetEntMonth.
                    if (!string.IsNullOrEmpty(sPeriodTxt)) sMsgTmp = sMsgTmp + "Above balance is calculated based " + sPeriodTxt + "<p>";
                    sMsgTmp = sMsgTmp + sReferenceTxt + " " + sRef + "<br>";
                    sMsgTmp = sMsgTmp + sReasonTxt + " " + sRem + "<p>";

                    // Balance lines need a current balance. The captions default to built-in texts
                    // and can be overridden by MailBalText1 and MailBalText2, or by MailYBalText1
                    // and MailYBalText2 for leave codes listed in CalYearLv. HidLvMailBal 1 shows
                    // no line, 0 both lines, 2 only the taken/balance line, and any other value
                    // only the entitlement line. s7 gives units such as '10 day/hour(s)' unless
                    // hours are hidden.
                    if (sCurBalance != "")
                    {
                        string staffbaltxt = "Staff balance entitlement";
                        if (ELeaveSession.MailBalText1 != "") staffbaltxt = ELeaveSession.MailBalText1;
                        string earntaketxt = "Total Taken/Balance @ 31 Dec";
                        if (ELeaveSession.MailBalText2 != "") earntaketxt = ELeaveSession.MailBalText2;
                        if (Str.Contains(ELeaveSession.CalYearLv, sLvCode, ','))
                        {
                            if (ELeaveSession.MailYBalText1 != "") staffbaltxt = ELeaveSession.MailYBalText1;
                            if (ELeaveSession.MailYBalText2 != "") earntaketxt = ELeaveSession.MailYBalText2;
                        }

                        string s7 = "/hour";
                        if (ELeaveSession.HidHour == "1") s7 = "";

                        if (ELeaveSession.HidLvMailBal == "1")
                            sMsgTmp = sMsgTmp + "";
                        else if (ELeaveSession.HidLvMailBal == "0")
                        {
                            sMsgTmp = sMsgTmp + "<b>" + staffbaltxt + sPeriodTxt + " = " + sCurBalance + " day" + s7 + "(s)</b><br>";
                            sMsgTmp = sMsgTmp + "<b>" + earntaketxt + " = " + sCurTxTake + "/" + sCurTxBalance + " day" + s7 + "(s)</b>";
                        }
                        else if (ELeaveSession.HidLvMailBal == "2")
                            sMsgTmp = sMsgTmp + "<b>" + earntaketxt + " = " + sCurTxTake + "/" + sCurTxBalance + " day" + s7 + "(s)</b>";
                        else
                            sMsgTmp = sMsgTmp + "<b>" + staffbaltxt + sPeriodTxt + " = " + sCurBalance + " day" + s7 + "(s)</b>";
                    }

                    // The Cc2 data row and its trailing reference and reason are appended to the
                    // header that branched off above.
                    sMsg1Tmp = sMsg1Tmp + "<tr><td>" + sLvDesc;
                    sMsg1Tmp = sMsg1Tmp + "<td>" + sStartDt;
                    sMsg1Tmp = sMsg1Tmp + "<td>" + sDay;

                    sMsg1Tmp = sMsg1Tmp + "<td>" + sHour;
                    sMsg1Tmp = sMsg1Tmp + "<td>" + sEndDt;
                    sMsg1Tmp = sMsg1Tmp + "<td>" + sAmpm;

                    sMsg1Tmp += "</tr></table><br>";
                    if (ELeaveSession.MailDtl == "1") sMsg1Tmp += sDateHour;
                    sMsg1Tmp = sMsg1Tmp + sReferenceTxt + " " + sRef + "<br>";
                    sMsg1Tmp = sMsg1Tmp + sReasonTxt + " " + sRem + "<p>";
                }
                else
                {
                    // For any other HidLvMailEnt value, the supervisor layout matches option 2,
                    // but the Cc2 body is copied only after the balance lines, so Cc2 recipients
                    // also see balances. The CalYearLv caption override is not applied in this
                    // layout.
                    sMsgTmp += "<td>BALANCE BEFORE";
                    sMsgTmp += "<td>BALANCE AFTER";

                    sMsgTmp = sMsgTmp + "<tr><td>" + sLvDesc;
                    sMsgTmp = sMsgTmp + "<td>" + sStartDt;
                    sMsgTmp = sMsgTmp + "<td>" + sDay;

                    if (ELeaveSession.HidHour != "1")
                        sMsgTmp = sMsgTmp + "<td>" + sHour;

                    sMsgTmp = sMsgTmp + "<td>" + sEndDt;
                    sMsgTmp = sMsgTmp + "<td>" + sAmpm;
                    sMsgTmp = sMsgTmp + "<td>" + sCurBalance;
                    sMsgTmp = sMsgTmp + "<td>" + sBalAfter;

                    sMsgTmp += "</tr></table><br>";
                    if (ELeaveSession.MailDtl == "1") sMsgTmp += sDateHour;
                    if (!string.IsNullOrEmpty(sPeriodTxt)) sMsgTmp = sMsgTmp + "Above balance is calculated based " + sPeriodTxt + "<p>";
                    sMsgTmp = sMsgTmp + sReferenceTxt + " " + sRef + "<br>";
                    sMsgTmp = sMsgTmp + sReasonTxt + " " + sRem + "<p>";

                    if (sCurBalance != "")
                    {
                        string staffbaltxt = "Staff balance entitlement";
                        if (ELeaveSession.MailBalText1 != "") staffbaltxt = ELeaveSession.MailBalText1;
                        string earntaketxt = "Total Taken/Balance @ 31 Dec";
                        if (ELeaveSession.MailBalText2 != "") earntaketxt = ELeaveSession.MailBalText2;

                        string s7 = "/hour";
                        if (ELeaveSession.HidHour == "1") s7 = "";

                        if (ELeaveSession.HidLvMailBal == "1")
                            sMsgTmp = sMsgTmp + "";
                        else if (ELeaveSession.HidLvMailBal == "0")
                        {
                            sMsgTmp = sMsgTmp + "<b>" + staffbaltxt + sPeriodTxt + " = " + sCurBalance + " day" + s7 + "(s)</b><br>";
                            sMsgTmp = sMsgTmp + "<b>" + earntaketxt + " = " + sCurTxTake + "/" + sCurTxBalance + " day" + s7 + "(s)</b>";
                        }
                        else if (ELeaveSession.HidLvMailBal == "2")
                            sMsgTmp = sMsgTmp + "<b>" + earntaketxt + " = " + sCurTxTake + "/" + sCurTxBalance + " day" + s7 + "(s)</b>";
                        else
                            sMsgTmp = sMsgTmp + "<b>" + staffbaltxt + sPeriodTxt + " = " + sCurBalance + " day" + s7 + "(s)</b>";
                    }

                    sMsg1Tmp = sMsgTmp;
                }

                // support travel info
                if (ELeaveSession.TravelSubSql != "")
                {
                    // Travel rows are added only when TravelSubSql is set. The query reads
                    // LEAVETRAVELINFO for this id in TRAVELID order. Travel info goes into the
                    // supervisor body and, because sAuthmsg is copied later, into the authoriser
                    // body, but not into the Cc2 body, which was fixed earlier.
                    sSql = "select TRAVELDATE,TRAVELPLACE,TRAVELINFO,TRAVELADDR,TRAVELPHONE ";
                    sSql += " from LEAVETRAVELINFO where ID = " + sId + " order by TRAVELID";

                    blnSuccess = DbConn.OpenTable(sSql, "dtLeaveTravelInfo");
                    DataTable dtLeaveTravelInfo = DbConn.dbDataSet.Tables["dtLeaveTravelInfo"];

                    if (!blnSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    // iTravelSeq only marks the first row, so the header is written once, and the
                    // table is closed only if a row existed.
                    int iTravelSeq = 0;
                    bool bTravelInfoExist = false;
                    foreach (DataRow dr in dtLeaveTravelInfo.Rows)
                    {
                        if (iTravelSeq == 0)
                        {
                            bTravelInfoExist = true;

                            sMsgTmp += "<p><u><h3>Travel Info</h3></u><table width=100% border=1><tr bgcolor=#fdd882>";

                            sMsgTmp += "<td>Date";
                            sMsgTmp += "<td>Place";
                            sMsgTmp += "<td>Flight Info";
                            sMsgTmp += "<td>Address";
                            sMsgTmp += "<td>Contact No.";
                        }

                        sMsgTmp = sMsgTmp + "<tr><td>" + dr["TRAVELDATE"].ToString().Trim();
                        sMsgTmp = sMsgTmp + "<td>" + dr["TRAVELPLACE"].ToString().Trim();
                        sMsgTmp = sMsgTmp + "<td>" + dr["TRAVELINFO"].ToString().Trim();
                        sMsgTmp = sMsgTmp + "<td>" + dr["TRAVELADDR"].ToString().Trim();
                        sMsgTmp = sMsgTmp + "<td>" + dr["TRAVELPHONE"].ToString().Trim();

                        iTravelSeq++;
                    }

                    if (bTravelInfoExist)
                        sMsgTmp += "</tr></table>";
                }


                // These supervisor notes appear only under the 'Note:' heading added further down.
                if (!string.IsNullOrEmpty(sAttch)) sMsg += "<p>- There is a supporting document attached with the application.";
                if (bCdo) sMsg += "<p>- You are receiving this email because you are assigned as the backup supervisor.";

                if (sCc2 != "")
                {
                    // Prevent cc to invalid emails (e.g. resigned employees)
                    sSql = "select DISTINCT EMP_NO,EMP_NAME,EMP_ALIAS,EMAIL_AC_NO from EMPLOYEE where EMAIL_AC_NO in ('" + SqlText(sCc2).Replace(";", "','") + "')";
                    // Semicolons in the Cc2 list become quoted separators, so 'A;B' becomes the IN
                    // list ('A','B'). Only addresses that match an EMPLOYEE email produce names
                    // for the 'copied to' note.
                    dtEmp.Clear();

                    blnSuccess = DbConn.OpenTable(sSql, "dtEmployee");
                    dtEmp = DbConn.dbDataSet.Tables["dtEmployee"];

                    if (!blnSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    string sCC2List = "";
                    foreach (DataRow drEmp in dtEmp.Rows)
                    {
                        string sCC2 = string.Empty;

                        // The name shown for each copied person is the alias unless ViewLvByName
                        // is 1, then the full name, then the employee number. Names are
                        // de-duplicated, joined with commas and the last comma removed, so P and Q
                        // give 'copied to P,Q'. The note goes to the supervisor notes and to the
                        // authoriser notes.
                        if (drEmp["EMP_ALIAS"].ToString().Trim() != "" && ELeaveSession.ViewLvByName != "1")
                            sCC2 = drEmp["EMP_ALIAS"].ToString().Trim();
                        else if (drEmp["EMP_NAME"].ToString().Trim() != "")
                            sCC2 = drEmp["EMP_NAME"].ToString().Trim();
                        else if (drEmp["EMP_NO"].ToString().Trim() != "")
                            sCC2 = drEmp["EMP_NO"].ToString().Trim();

                        if (!Str.Contains(sCC2List, sCC2, ','))
                            sCC2List = sCC2List + sCC2 + ",";
                    }

                    if (sCC2List != "")
                    {
                        sMsg += "<p>- This leave application has been copied to " + sCC2List.Substring(0, sCC2List.Length - 1);
                        sMsg1 += "<p>- This leave application has been copied to " + sCC2List.Substring(0, sCC2List.Length - 1);
                    }
                }

                if (bStin == true && ELeaveSession.HidStinMsg != "1") sMsg += "<p>- You are receiving this email because you are the stand-in supervisor of this employee. " +
                    "This record only appears in your inbox during the leave period of the original supervisor.";

                // Cc2 recipients get CcNote when it is set and a default Cc line otherwise, so
                // sMsg2 is never empty and the Cc2 body always ends with a note.
                if (ELeaveSession.CcNote != "")
                    sMsg2 += ELeaveSession.CcNote;
                else
                    sMsg2 += "<p>- This is a Cc email.";

                if (!string.IsNullOrEmpty(sAuth))
                {
                    // The authoriser body is a snapshot of the supervisor body at this point,
                    // including balances and travel info but none of the supervisor notes or
                    // links. The authoriser's own note asks for authorisation, and the
                    // supervisor's note names the authoriser.
                    sAuthmsg = sMsgTmp;

                    sMsg1 += "<p>- You are requested to authorise this leave application";
                    sMsg += "<p>- This leave application to be authorised by " + sAuthName;
                }

                // Each note list is attached to its own body under a 'Note:' heading: supervisor
                // notes to sMsgTmp, Cc2 notes to sMsg1Tmp, authoriser notes to sAuthmsg.
                if (!string.IsNullOrEmpty(sMsg)) sMsgTmp += "<p>Note:" + sMsg;
                if (!string.IsNullOrEmpty(sMsg2)) sMsg1Tmp += "<p>Note:" + sMsg2;
                if (!string.IsNullOrEmpty(sMsg1)) sAuthmsg += "<p>Note:" + sMsg1;

                // Reassign body message back
                sMsg = sMsgTmp;
                // From here on, sMsg1 holds the Cc2 body and no longer the authoriser notes.
                sMsg1 = sMsg1Tmp;

                // Links and forms for action are added only while the leave is still waiting for
                // approval.
                if (lblAutoApproved.Text != "1")
                {
                    // The company name is adjusted for URLs: & becomes -n-, parentheses become %28
                    // and %29, and # is removed after its position is recorded. The index is taken
                    // after the earlier replacements. For example, X&Y#1 becomes X-n-Y#1 with # at
                    // index 5, so the links carry company=X-n-Y1 and hash=5.
                    string sCompany = LoginSession.Company;
                    if (sCompany.Contains("&")) sCompany = sCompany.Replace("&", "-n-");
                    sCompany = sCompany.Contains("(") ? sCompany.Replace("(", "%28") : sCompany;
                    sCompany = sCompany.Contains(")") ? sCompany.Replace(")", "%29") : sCompany;
                    // handle company names that contain '#'
                    int iHash = sCompany.IndexOf('#');
                    if (sCompany.Contains("#")) sCompany = sCompany.Replace("#", "");

                    if (ELeaveSession.MailQLink != "")
                    {
                        // MailQLink mode: an inbox link on the primary domain, plus optional
                        // approve and reject links that open Lv-CheckLeave for this id. The same
                        // set is repeated on Domain2 when MailQLink2 is set, but those links open
                        // Lv-ViewLeave. sLink adds link=1 for the old login and the hash position,
                        // and MailApprMth and MailRjctMth add autoClose. Only the supervisor body
                        // gets these links.
                        string sLinkto = "&emp=" + sSupCode + "&access=Supervisor&company=" + sCompany + "&logcompany=" + sCompany;
                        sLinkto += "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + sSupPwd;
                        string sLink = string.Empty;
                        // support old login page
                        if (LoginSession.OldLogin == "1")
                            sLink = "&link=1";
                        if (iHash >= 0)
                            sLink = sLink + "&hash=" + iHash.ToString();
                        sMsg = sMsg + "<p><a href=\"" + sDomain + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&supinbox=1" + sLink + sLinkto + "\">" + ELeaveSession.MailQLink + "</a>";

                        if (ELeaveSession.MailAppr != "")
                        {
                            sLinkto = "&emp=" + sSupCode + "&access=sup&company=" + sCompany + "&logcompany=" + sCompany;
                            sLinkto += "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + sSupPwd + "&goto=Lv-CheckLeave&lvid=" + sId;
                            if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth)) sLinkto = sLinkto + "&autoClose=" + ELeaveSession.MailApprMth;
                            sMsg = sMsg + "<p><p><a href=\"" + sDomain + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + sLink + sLinkto + "\">" + ELeaveSession.MailAppr + "</a>";
                        }

                        if (ELeaveSession.MailRjct != "")
                        {
                            sLinkto = "&emp=" + sSupCode + "&access=sup&company=" + sCompany + "&logcompany=" + sCompany;
                            sLinkto += "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + sSupPwd + "&goto=Lv-CheckLeave&lvid=" + sId;
                            if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth)) sLinkto = sLinkto + "&autoClose=" + ELeaveSession.MailRjctMth;
                            sMsg = sMsg + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + sDomain +
                                "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + sLink + sLinkto + "\">" + ELeaveSession.MailRjct + "</a>";
                        }

                        if (ELeaveSession.MailQLink2 != "")
                        {
                            sLinkto = "&emp=" + sSupCode + "&access=Supervisor&company=" + sCompany + "&logcompany=" + sCompany;
                            sLinkto += "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + sSupPwd;
                            sMsg = sMsg + "<p><p><a href=\"" + sDomain2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&supinbox=1" + sLink + sLinkto + "\">" + ELeaveSession.MailQLink2 + "</a>";

                            if (ELeaveSession.MailAppr != "")
                            {
                                sLinkto = "&emp=" + sSupCode + "&access=sup&company=" + sCompany + "&logcompany=" + sCompany;
                                sLinkto += "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + sSupPwd + "&goto=Lv-ViewLeave&lvid=" + sId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth)) sLinkto = sLinkto + "&autoClose=" + ELeaveSession.MailApprMth;
                                sMsg = sMsg + "<p><p><a href=\"" + sDomain2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + sLink + sLinkto + "\">" + ELeaveSession.MailAppr + "</a>";
                            }

                            if (ELeaveSession.MailRjct != "")
                            {
                                sLinkto = "&emp=" + sSupCode + "&access=sup&company=" + sCompany + "&logcompany=" + sCompany;
                                sLinkto += "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + sSupPwd + "&goto=Lv-ViewLeave&lvid=" + sId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth)) sLinkto = sLinkto + "&autoClose=" + ELeaveSession.MailRjctMth;
                                sMsg = sMsg + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + sDomain2 +
                                    "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + sLink + sLinkto + "\">" + ELeaveSession.MailRjct + "</a>";
                            }
                        }

                        sMsg = sMsg + "<p>- For security concern, please do not forward this email.";
                    }
                    else if (ELeaveSession.MailALinkText != "")
                    {
                        // MailALinkText mode adds a login link and optional approve and reject
                        // links to both the supervisor and the authoriser bodies. With ADSignOn 1,
                        // the login URL points to ADLogin.aspx with the company, the cross company
                        // and the supervisor id. An old style or old login replaces the URL with
                        // /ehr/index.html.
                        string sUrl = "/" + PathUtil.GetSolutionName() + "/Login.aspx";

                        if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1")
                        {
                            sUrl = "/" + PathUtil.GetSolutionName() + "/ADLogin.aspx?" + "company=" + sCompany + "&eapplication=eLeave&goto=SupInbox&ocompany=" + sComp;
                            if (!string.IsNullOrEmpty(sComp))
                                sUrl = sUrl + "&crosscompany=" + sComp + "&empid=" + sSupCode;
                            if (iHash >= 0)
                                sUrl = sUrl + "&hash=" + iHash.ToString();
                        }

                        if (LoginSession.Style == "old" || LoginSession.OldLogin == "1")
                            sUrl = "/ehr/index.html";

                        sMsg = sMsg + "<p><a href=\"" + sDomain + sUrl + "\">" + ELeaveSession.MailALinkText + "</a>";
                        sAuthmsg = sAuthmsg + "<p><a href=\"" + sDomain + sUrl + "\">" + ELeaveSession.MailALinkText + "</a>";

                        if (ELeaveSession.MailAppr != "")
                        {
                            string sLinkto = "&emp=" + sSupCode + "&access=sup&company=" + sCompany + "&logcompany=" + sCompany;
                            sLinkto += "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + sSupPwd + "&goto=Lv-CheckLeave&lvid=" + sId;
                            if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth)) sLinkto = sLinkto + "&autoClose=" + ELeaveSession.MailApprMth;
                            sMsg = sMsg + "<p><p><a href=\"" + sDomain + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + sLinkto + "\">" + ELeaveSession.MailAppr + "</a>";
                            sAuthmsg = sAuthmsg + "<p><p><a href=\"" + sDomain + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + sLinkto + "\">" + ELeaveSession.MailAppr + "</a>";
                        }
                        if (ELeaveSession.MailRjct != "")
                        {
                            string sLinkto = "&emp=" + sSupCode + "&access=sup&company=" + sCompany + "&logcompany=" + sCompany;
                            sLinkto += "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + sSupPwd + "&goto=Lv-CheckLeave&lvid=" + sId;
                            if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth)) sLinkto = sLinkto + "&autoClose=" + ELeaveSession.MailRjctMth;
                            sMsg = sMsg + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + sDomain +
                                "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + sLinkto + "\">" + ELeaveSession.MailRjct + "</a>";
                            sAuthmsg = sAuthmsg + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + sDomain +
                                "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + sLinkto + "\">" + ELeaveSession.MailRjct + "</a>";
                        }
                        if (ELeaveSession.MailALinkText2 != "")
                        {
                            sMsg = sMsg + "<p><p><a href=\"" + sDomain2 + sUrl + "\">" + ELeaveSession.MailALinkText2 + "</a>";
                            sAuthmsg = sAuthmsg + "<p><p><a href=\"" + sDomain2 + sUrl + "\">" + ELeaveSession.MailALinkText2 + "</a>";

                            if (ELeaveSession.MailAppr != "")
                            {
                                string sLinkto = "&emp=" + sSupCode + "&access=sup&company=" + sCompany + "&logcompany=" + sCompany;
                                sLinkto += "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + sSupPwd + "&goto=Lv-CheckLeave&lvid=" + sId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth)) sLinkto = sLinkto + "&autoClose=" + ELeaveSession.MailApprMth;
                                sMsg = sMsg + "<p><p><a href=\"" + sDomain2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + sLinkto + "\">" + ELeaveSession.MailAppr + "</a>";
                                sAuthmsg = sAuthmsg + "<p><p><a href=\"" + sDomain2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + sLinkto + "\">" + ELeaveSession.MailAppr + "</a>";

                            }
                            if (ELeaveSession.MailRjct != "")
                            {
                                string sLinkto = "&emp=" + sSupCode + "&access=sup&company=" + sCompany + "&logcompany=" + sCompany;
                                sLinkto += "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + sSupPwd + "&goto=Lv-CheckLeave&lvid=" + sId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth)) sLinkto = sLinkto + "&autoClose=" + ELeaveSession.MailRjctMth;
                                sMsg = sMsg + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + sDomain2 +
                                    "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + sLinkto + "\">" + ELeaveSession.MailRjct + "</a>";
                                sAuthmsg = sAuthmsg + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + sDomain2 +
                                    "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + sLinkto + "\">" + ELeaveSession.MailRjct + "</a>";

                            }
                        }
                    }
                    else
                    {
                        // When neither link text is set, the body gets a POST form to the
                        // eleave.exe redirect carrying supervisor, company, period and cycle. With
                        // MailBLink, the p value is sent hidden behind that caption; otherwise the
                        // reader types a password. logcompany uses the session's LogCompany only
                        // when the logcompany session key exists.
                        sMsg = sMsg + "<form action=\"" + sDomain + "/" + PathUtil.GetSolutionName() + "/eLeave/cgi/eleave.exe/redirect\" target=_blank method=post>";
                        sMsg = sMsg + "<input type=hidden name=emp value=" + sSupCode + ">";
                        sMsg = sMsg + "<input type=hidden name=company value=" + LoginSession.Company + ">";

                        string sLogCompany = LoginSession.Company;
                        if (Session["logcompany"] != null)
                            sLogCompany = LoginSession.LogCompany;

                        sMsg = sMsg + "<input type=hidden name=logcompany value=" + sLogCompany + ">";
                        sMsg = sMsg + "<input type=hidden name=logperiod value=" + LoginSession.Period + ">";
                        sMsg = sMsg + "<input type=hidden name=logcycle value=" + LoginSession.Cycle + ">";

                        if (ELeaveSession.MailBLink != "")
                            sMsg = sMsg + ELeaveSession.MailBLink + " <input type=hidden name=p value=" + sSupPwd + "><input type=submit value=\"-->\">";
                        else
                            sMsg = sMsg + "Password <input type=password name=p><input type=submit value=\"-->\">";

                        sMsg += "</form>";
                    }
                }

                // A custom footer message is appended to the supervisor body before the body is
                // closed.
                if (ELeaveSession.MailMessage != "") sMsg = sMsg + "<p>" + ELeaveSession.MailMessage;

                sMsg += "</body></html>";


                // Support consultant sent by email
                if (ELeaveSession.SentByEntry == "1" && LoginSession.IsEntry != "")
                    sEmpEmail = LoginSession.EmpEmail;

                // Sender precedence, from lowest to highest: the login user's email or the
                // AplyMailFormat result, AdmEMail for admins, the entry user's email when
                // SentByEntry is 1 and IsEntry is set, then ApplySender. NoneSender is used only
                // if all of these left the sender blank.
                if (ELeaveSession.ApplySender != "")
                    sEmpEmail = ELeaveSession.ApplySender;

                if (sEmpEmail == "" && ELeaveSession.NoneSender != "")
                    sEmpEmail = ELeaveSession.NoneSender;

                // The main message's Cc is the HR and approval list, which is blank unless the
                // approval branch ran.
                objMail.From = sEmpEmail;
                objMail.Subject = sEmailSubj;
                objMail.Body = sMsg;
                objMail.Cc = sHREmail;

                if (sCc2 != "")
                {
                    // Cc2 addresses already in the Cc header are dropped so nobody gets two
                    // copies: Cc 'A;B' with Cc2 'B;C' leaves Cc2 as 'C;', with a trailing
                    // semicolon. If every Cc2 address is a duplicate, sCc2 becomes empty and no
                    // Cc2 mail is sent.
                    List<string> lstHrEmail = sHREmail.Split(';').ToList();
                    List<string> lstSup2 = sCc2.Split(';').ToList();
                    sCc2 = "";

                    // Skip cc2 addresses that are already in the cc list
                    foreach (string sEmail in lstSup2)
                    {
                        if (!lstHrEmail.Contains(sEmail))
                            sCc2 += sEmail + ";";
                    }
                }

                if (ELeaveSession.MailAttachment == "1")
                {
                    // With MailAttachment 1, the full supervisor body is written to the report
                    // file and attached, and the body is replaced by a short pointer sentence. The
                    // Cc2 and authoriser bodies are separate strings and stay complete.
                    System.IO.StreamWriter objWriter = new System.IO.StreamWriter(sFilePath + sNewFileName);
                    objWriter.Write(objMail.Body);
                    objWriter.Close();

                    MailAttachment objMailAtcs = new MailAttachment(sFilePath + sNewFileName);
                    objMail.Attachments.Add(objMailAtcs);
                    objMail.Body = "Please find the attachment for leave details.";
                }

                // Without a receiver nothing is delivered: a blank supervisor email prompts and
                // sets the status to Failed, but the SMS and MAILLOG steps still run.
                if (sSupEmail != null && sSupEmail != "")
                {
                    // Do not send mail to excluded addresses
                    if (!string.IsNullOrEmpty(ELeaveSession.ExcludeEmail))
                    {
                        // ExcludeEmail is a comma-separated list compared exactly. A match returns
                        // true at once, so no mail, SMS or MAILLOG row is produced.
                        string[] exc = ELeaveSession.ExcludeEmail.Split(',');
                        for (int i = 0; i < exc.Length; i++)
                        {
                            if (sSupEmail == exc[i])
                            {
                                return true;
                            }
                        }
                    }

                    objMail.To = sSupEmail;

                    // StoreEmail 1 queues only the main message in the EMAIL table instead of
                    // sending it, with MAIL_ID made of the time as yyMMddhhmmss followed by the
                    // record id. The status becomes Stored, and the Cc2 and authoriser messages
                    // are not queued.
                    if (ELeaveSession.StoreEmail == "1")
                    {
                        sSql = "insert into EMAIL (MAIL_ID,MAIL_FROM,MAIL_TO,MAIL_CC,MAIL_SUBJECT,MAIL_BODY) ";
                        sSql += "values ('" + DateTime.Now.ToString("yyMMddhhmmss") + SqlText(sId) + "','" + SqlText(objMail.From) + "','" + SqlText(objMail.To);
                        sSql += "','" + SqlText(objMail.Cc) + "','" + SqlText(objMail.Subject) + "','" + SqlText(objMail.Body) + "')";

                        blnSuccess = DbConn.ExecuteNonQuery(sSql, false);

                        if (!blnSuccess)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sSql);
                            CloseDB();
                            return false;
                        }
                        sStatus = "Stored";
                    }
                    else
                    {
                        if (ELeaveSession.StoreEmail == "2")
                        {
                            // StoreEmail 2 also saves the final supervisor body under the page's
                            // EMAIL folder before sending. The name uses employee, leave code and
                            // a timestamp to the second, with quotes and slashes removed. If that
                            // file already exists, the loop keeps trying until the timestamp
                            // reaches a new second.
                            while (true)
                            {
                                string sPath = sEmpNo + "_" + sLvCode + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_EditDtl.html";
                                sPath = sPath.Replace("'", "");
                                sPath = sPath.Replace("/", "");
                                sPath = sPath.Replace("\\", "");
                                sPath = Server.MapPath(".") + "\\EMAIL\\" + sPath;

                                if (!System.IO.File.Exists(sPath))
                                {
                                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(sPath))
                                    {
                                        sw.Write(sMsg);
                                        sw.Close();
                                    }
                                    break;
                                }
                            }
                        }

                        // When SMTPType equals the value tested here, the Email helper sends each
                        // message. SMTPPort, SMTPSSL and SMTPAuth 1 or 2 map to its parameters,
                        // and the login name falls back to the auth id. A failed send does not
                        // stop the method: it prompts, sets the log status to Failed and keeps the
                        // last error text.
                        if (ELeaveSession.SMTPType == "mailbee")
                        {
                            Email.Parameter objParam = new Email.Parameter();
                            objParam.DbConn = DbConn;

                            objParam.MailServerIP = sSmtpServer;
                            // support custom port
                            if (ELeaveSession.SMTPPort != "")
                                objParam.MailServerPort = ELeaveSession.SMTPPort;
                            if (ELeaveSession.SMTPSSL == "1")
                                objParam.EnableSSL = true;

                            if (ELeaveSession.SMTPAuth == "1" || ELeaveSession.SMTPAuth == "2")
                                objParam.EnableAuthentication = true;
                            objParam.LoginId = ELeaveSession.SMTPAuthID;
                            objParam.LoginName = ELeaveSession.SMTPAuthID;
                            if (ELeaveSession.SMTPAuthName != "")
                                objParam.LoginName = ELeaveSession.SMTPAuthName;
                            objParam.LoginPwd = ELeaveSession.SMTPAuthPwd;
                            objParam.MailTool = ELeaveSession.SMTPType;

                            objParam.From = objMail.From;
                            objParam.To = objMail.To;
                            objParam.CC = objMail.Cc;
                            if (ELeaveSession.MailAttachment == "1")
                                objParam.Attachment = sFilePath + sNewFileName;
                            objParam.Body = objMail.Body;
                            objParam.Subject = objMail.Subject;

                            Email objEmail = new Email(objParam);
                            blnSuccess = objEmail.Send();
                            if (!blnSuccess)
                            {
                                MsgBox.MsgPrompt(this, objEmail.ErrMsg);
                                sStatus = "Failed";
                                sErr = objEmail.ErrMsg;
                            }

                            // The parameter object is reused for the Cc2 copy: the body is
                            // swapped, To becomes the Cc2 list, Cc is emptied and the attachment
                            // path removed.
                            if (sCc2 != "")
                            {
                                objParam.Body = sMsg1;
                                objParam.To = sCc2;
                                objParam.CC = "";
                                if (ELeaveSession.MailAttachment == "1")
                                    objParam.Attachment = "";

                                objEmail = new Email(objParam);

                                blnSuccess = objEmail.Send();
                                if (!blnSuccess)
                                {
                                    MsgBox.MsgPrompt(this, objEmail.ErrMsg);
                                    sStatus = "Failed";
                                    sErr = objEmail.ErrMsg;
                                }
                            }

                            // The authoriser copy reuses the same parameters again, with its own
                            // body and only the authoriser as receiver.
                            if (sAuthEmail != "")
                            {
                                objParam.Body = sAuthmsg;
                                objParam.To = sAuthEmail;
                                objParam.CC = "";

                                objEmail = new Email(objParam);

                                blnSuccess = objEmail.Send();
                                if (!blnSuccess)
                                {
                                    MsgBox.MsgPrompt(this, objEmail.ErrMsg);
                                    sStatus = "Failed";
                                    sErr = objEmail.ErrMsg;
                                }
                            }
                        }
                        else
                        {
                            // With SMTP authentication, System.Net.Mail is used. Mode 1 sends from
                            // the chosen sender, and mode 2 sends from the SMTPAuthID address with
                            // SMTPAuthName (or the id) as display name. The server is stored in
                            // SmtpMail.SmtpServer and read back for the client. Any exception from
                            // a send goes to the catch block.
                            if (ELeaveSession.SMTPAuth == "1" || ELeaveSession.SMTPAuth == "2")
                            {
                                SmtpMail.SmtpServer = sSmtpServer;

                                System.Net.Mail.MailMessage message = null;

                                if (ELeaveSession.SMTPAuth == "1")
                                {
                                    message = new System.Net.Mail.MailMessage(objMail.From, objMail.To, objMail.Subject, objMail.Body);
                                }
                                else if (ELeaveSession.SMTPAuth == "2")
                                {
                                    string sSender = ELeaveSession.SMTPAuthID;
                                    if (ELeaveSession.SMTPAuthName != "")
                                        sSender = ELeaveSession.SMTPAuthName;

                                    // MailAddress accepts one address, so in mode 2 a To value
                                    // holding several addresses would throw into the catch block.
                                    message = new System.Net.Mail.MailMessage(new System.Net.Mail.MailAddress(ELeaveSession.SMTPAuthID, sSender),
                                        new System.Net.Mail.MailAddress(objMail.To));

                                    message.Body = objMail.Body;
                                    message.Subject = objMail.Subject;
                                }

                                if (!string.IsNullOrEmpty(objMail.Cc))
                                {
                                    // Cc entries are split on semicolons and blank pieces skipped,
                                    // so a trailing or doubled separator adds nothing.
                                    string[] sTos = objMail.Cc.Split(';');

                                    for (int i = 0; i < sTos.Length; i++)
                                    {
                                        if (!string.IsNullOrEmpty(sTos[i]))
                                            message.CC.Add(sTos[i]);
                                    }
                                }

                                message.IsBodyHtml = true;
                                if (ELeaveSession.MailAttachment == "1")
                                {
                                    System.Net.Mail.Attachment data = new System.Net.Mail.Attachment(sFilePath + sNewFileName);
                                    message.Attachments.Add(data);
                                }

                                System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(SmtpMail.SmtpServer);

                                // SMTPPort must be numeric, because Convert.ToInt32 throws
                                // otherwise.
                                if (ELeaveSession.SMTPPort != "")
                                    client.Port = (Convert.ToInt32(ELeaveSession.SMTPPort));

                                if (ELeaveSession.SMTPSSL == "1")
                                    client.EnableSsl = true;

                                System.Net.NetworkCredential gmailCustomerCredntials = new System.Net.NetworkCredential(ELeaveSession.SMTPAuthID, ELeaveSession.SMTPAuthPwd);
                                client.UseDefaultCredentials = false;
                                client.Credentials = gmailCustomerCredntials;
                                client.Send(message);

                                // The Cc2 copy reuses the message: To, Cc and attachments are
                                // cleared, then each non-blank Cc2 entry is added once, so the
                                // trailing semicolon from the de-duplication step does no harm
                                // here.
                                if (sCc2 != "")
                                {
                                    message.Body = sMsg1;
                                    message.To.Clear();
                                    message.CC.Clear();
                                    if (ELeaveSession.MailAttachment == "1")
                                        message.Attachments.Clear();

                                    string[] sTos = sCc2.Split(';');
                                    for (int i = 0; i < sTos.Length; i++)
                                    {
                                        if (!string.IsNullOrEmpty(sTos[i]))
                                        {
                                            bSendEmail = true;

                                            // Each candidate is compared with the addresses
                                            // already added, using their string form.
                                            for (int j = 0; j < message.To.Count; j++)
                                                if (message.To[j].ToString() == sTos[i])
                                                    bSendEmail = false;

                                            if (bSendEmail)
                                                message.To.Add(sTos[i]);
                                        }
                                    }

                                    client.Send(message);
                                }

                                // The authoriser copy clears everything again and is addressed
                                // only to the authoriser.
                                if (sAuthEmail != "")
                                {
                                    message.Body = sAuthmsg;
                                    message.CC.Clear();
                                    message.To.Clear();
                                    if (ELeaveSession.MailAttachment == "1")
                                        message.Attachments.Clear();
                                    message.To.Add(sAuthEmail);

                                    client.Send(message);
                                }

                            }
                            else
                            {
                                // Without SMTP authentication, System.Web.Mail sends the original
                                // message and then reuses it for the Cc2 and authoriser copies by
                                // changing To, Cc and Body. Attachments are cleared only for the
                                // Cc2 copy.
                                SmtpMail.SmtpServer = sSmtpServer;
                                SmtpMail.Send(objMail);

                                if (sCc2 != "")
                                {
                                    if (ELeaveSession.MailAttachment == "1")
                                        objMail.Attachments.Clear();

                                    objMail.To = sCc2;
                                    objMail.Cc = "";
                                    objMail.Body = sMsg1;
                                    SmtpMail.Send(objMail);
                                }

                                if (sAuthEmail != "")
                                {
                                    objMail.To = sAuthEmail;
                                    objMail.Cc = "";
                                    objMail.Body = sAuthmsg;
                                    SmtpMail.Send(objMail);
                                }

                            }
                        }
                    }
                }
                else
                {
                    MsgBox.MsgPrompt(this, "Mail message cannot be sent! The email receiver is blank.");
                    sStatus = "Failed";
                    sErr = "Mail message cannot be sent! The email receiver is blank.";
                }

                // The SMS is queued, not sent. When SendSMS starts with 1 and the supervisor has a
                // mobile number, a Pending row goes into SMS_SEND. A single-day leave reads
                // '<name> has applied <leave> at <date> <AM/PM>', a longer one 'from <start> to
                // <end>'. Then come the reference, the reason, and either (Auto Approved) or, with
                // SMSReply 1, the reply instruction with the record id.
                if (ELeaveSession.SendSMS.Length >= 1 && ELeaveSession.SendSMS.Substring(0, 1) == "1" && sSupMobile != "")
                {
                    string sSmsMsg = sEmpName + " has applied " + sLvDesc;

                    if (sStartDt == sEndDt)
                    {
                        sSmsMsg = sSmsMsg + " at " + sStartDt;
                        // sAmpm is never blank here because of the &nbsp; substitution, so a space
                        // is always added, followed by nothing when AM/PM was blank.
                        if (!string.IsNullOrEmpty(sAmpm)) sSmsMsg = sSmsMsg + " " + sAmpm.Replace("&nbsp;", "");
                    }
                    else
                        sSmsMsg = sSmsMsg + " from " + sStartDt + " to " + sEndDt;

                    if (sRef != "")
                        sSmsMsg = sSmsMsg + " (" + sRef + ")";
                    if (sRem != "")
                        sSmsMsg = sSmsMsg + " (" + sRem + ")";

                    if (lblAutoApproved.Text == "1")
                        sSmsMsg = sSmsMsg + " (Auto Approved)";
                    else
                    {
                        // reply Y/N to approve/reject the leave by supervisor
                        if (ELeaveSession.SMSReply == "1")
                            sSmsMsg = sSmsMsg + " (To approve/reject, reply Y/N LV " + sId + ")";
                    }

                    string sProcess = string.Empty;
                    string sTrans = "Apply";
                    string sAction = "Apply Leave";

                    sSql = "insert into SMS_SEND (PHONE_NO, MSG, RECORD_ID, CATEGORY, CREATED_DATE, CREATED_TIME, PROCESS, TRANS, ACTION, STATUS) values ";
                    sSql += "('" + SqlText(sSupMobile) + "','" + sSmsMsg.Replace("'", "''") + "','" + SqlText(sId) + "','eLeave','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + sProcess + "','" + sTrans + "','" + sAction + "','Pending')";

                    blnSuccess = DbConn.ExecuteNonQuery(sSql, false);

                    if (!blnSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sSql);
                        CloseDB();
                        return false;
                    }
                }

                // The logged Cc combines the Cc header with the de-duplicated Cc2 list. Quotes in
                // the addresses are doubled before they go into the SQL text.
                sCcEmail = objMail.Cc;

                if (sCc2 != "")
                {
                    if (!string.IsNullOrEmpty(sCcEmail)) sCcEmail = sCcEmail + ";" + sCc2;
                    else sCcEmail = sCc2;
                }

                if (!string.IsNullOrEmpty(sEmpEmail)) sEmpEmail = sEmpEmail.Replace("'", "''");
                if (!string.IsNullOrEmpty(sSupEmail)) sSupEmail = sSupEmail.Replace("'", "''");
                if (!string.IsNullOrEmpty(sCcEmail)) sCcEmail = sCcEmail.Replace("'", "''");

                // MAILLOG records the final status (Success, Stored or Failed), the applicant, the
                // leave code, the start date via DateUtil.GetAdsDate, the record id, the
                // addresses, the action Edit Details and the client IP. If this insert fails, the
                // method returns false even though mail may already have gone out.
                sSql = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) ";
                sSql = sSql + "values ('eLeave','" + sStatus + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + SqlText(sEmpNo) + "','" + SqlText(sLvCode) + "','','" + DateUtil.GetAdsDate(sStartDt) + "'," + sId + ",'" + sEmpEmail + "','" + sSupEmail + "','" + sCcEmail + "','Edit Details','Apply','','" + SqlText(sErr) + "','" + Request.ServerVariables["REMOTE_ADDR"] + "')";

                blnSuccess = DbConn.ExecuteNonQuery(sSql, false);
                if (!blnSuccess)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception from a send, a file write or a conversion lands here. The prompt
                // names the server, the sender and the receiver.
                string sNotSentMsg;

                sNotSentMsg = "Mail message cannot be sent!\n";
                sNotSentMsg = sNotSentMsg + "Mail Server: " + sSmtpServer + "   From: " + objMail.From + "   To: " + objMail.To + "\n";

                // The transport-connect message is matched after lowering the exception text and
                // is replaced by a friendlier reason; any other exception shows its own message.
                // EmailErrMsg can replace the whole text using the <#FROM>, <#TO>, <#SERVER> and
                // <#REALMESSAGE> placeholders.
                if (ex.Message.ToLower().Contains("the transport failed to connect to the server."))
                    sNotSentMsg += "Reason: Either mail server is down or invalid server setting, please check with IT Administrator.";
                else
                    sNotSentMsg = sNotSentMsg + "Reason: " + ex.Message + "\n";

                if (ELeaveSession.EmailErrMsg != "")
                {
                    sNotSentMsg = ELeaveSession.EmailErrMsg;
                    sNotSentMsg = sNotSentMsg.Replace("<#FROM>", objMail.From);
                    sNotSentMsg = sNotSentMsg.Replace("<#TO>", objMail.To);
                    sNotSentMsg = sNotSentMsg.Replace("<#SERVER>", sSmtpServer);
                    sNotSentMsg = sNotSentMsg.Replace("<#REALMESSAGE>", ex.Message);
                }

                // Line breaks become literal backslash sequences before the text reaches the
                // MsgBox helpers.
                sNotSentMsg = sNotSentMsg.Replace("\n", "\\n");
                sNotSentMsg = sNotSentMsg.Replace("\r", "\\r");

                // Prompt if the email was sent unsuccessfully
                if (ELeaveSession.HidUnsendMsg == "1")
                { }
                else
                {
                    // Unless HidUnsendMsg is 1, EmailErrType 1 prompts and redirects. Supervisors
                    // go to the approve view, applicants coming from page 2 or 3 go back to
                    // LeaveAdd with oid (or new=1), and everyone else goes to the view page. Any
                    // other type only prompts.
                    if (ELeaveSession.EmailErrType == "1")
                    {
                        if (LoginSession.ELeaveAccess == "sup")
                        {
                            LoginSession.Page = "Check/Approve Leave";
                            MsgBox.PromptAndRedirect(this, sNotSentMsg, "/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?trans=Approve&emp_no=" + txtEmpNo.Text.Trim() + "&leave_code=" + sLvCode);
                        }
                        else
                        {
                            if (lblPage.Text == "2" || lblPage.Text == "3")
                            {
                                LoginSession.Page = "Apply Leave";
                                string sTmp = "&new=1";
                                if (!string.IsNullOrEmpty(Request["oid"]))
                                    sTmp = "&oid=" + Request["oid"];
                                MsgBox.PromptAndRedirect(this, sNotSentMsg, "/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?leave_code=" + sLvCode + "&id=" + lblID.Text + "&page=2" + sTmp);
                            }
                            else
                            {
                                LoginSession.Page = "View Leave";
                                MsgBox.PromptAndRedirect(this, sNotSentMsg, "/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?emp_no=" + txtEmpNo.Text.Trim() + "&leave_code=" + sLvCode);
                            }
                        }
                    }
                    else
                        MsgBox.MsgPrompt(this, sNotSentMsg);
                }

                try
                {
                    if (!string.IsNullOrEmpty(sEmpEmail)) sEmpEmail = sEmpEmail.Replace("'", "''");
                    if (!string.IsNullOrEmpty(sSupEmail)) sSupEmail = sSupEmail.Replace("'", "''");
                    if (!string.IsNullOrEmpty(sCcEmail)) sCcEmail = sCcEmail.Replace("'", "''");

                    // The record's SENT flag is set back to 0, with today as MODIFIED_DATE, so the
                    // record reads as not notified.
                    sSql = "update EMPLEAVE set SENT = 0,MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sId;

                    blnSuccess = DbConn.ExecuteNonQuery(sSql, false);

                    if (!blnSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sSql);
                        CloseDB();
                        return false;
                    }

                    // The failed MAILLOG row stores the inner exception's message when there is
                    // one, with quotes doubled.
                    string sErrStr = ex.Message;
                    if (ex.InnerException != null)
                        sErrStr = ex.InnerException.Message;

                    sSql = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) ";
                    sSql = sSql + "values ('eLeave','Failed','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + SqlText(sEmpNo) + "','" + SqlText(sLvCode) + "','','" + DateUtil.GetAdsDate(sStartDt) + "'," + sId + ",'" + sEmpEmail + "','" + sSupEmail + "','" + sCcEmail + "','Edit Details','Apply','','" + sErrStr.Trim().Replace("'", "''") + "','" + Request.ServerVariables["REMOTE_ADDR"] + "')";

                    blnSuccess = DbConn.ExecuteNonQuery(sSql, false);
                    if (!blnSuccess)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    // HidUnsendMsg 1 reports success to the caller despite the failure. Otherwise
                    // the method returns false, which it also does when these recovery statements
                    // throw and the empty catch swallows the error.
                    if (ELeaveSession.HidUnsendMsg == "1")
                        return true;
                }
                catch
                { }

                return false;
            }

        }

    }
}
