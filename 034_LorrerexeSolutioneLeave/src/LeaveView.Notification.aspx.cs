/*
 * Builds and sends the notification mail for one leave record after an action such as Approved,
 * Rejected, Recommended, Verified, Endorsed, Finalized, Cancelled or Withdraw. It can also queue
 * SMS rows, and it logs the outcome to MAILLOG. NotifyWithEMail first looks in MAILLOG for a
 * matching successful send made today. If none exists, it resolves the mail server and web
 * domains, the sender, the employee and leave row, the main recipient (the employee, the person
 * who applied, or the next approver), and a CC list drawn from several setting-controlled sources.
 * It then works out balance figures and writes a subject, an HTML body and a CC variant of the
 * body. The mail goes out through one of three send paths. Every query shares DbConn and its
 * dbDataSet, and every database failure shows a prompt, closes the connection and returns false.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using AjaxControlToolkit;
using System.Collections.Generic;
using Lorrerex.DataUtil;
using System.IO;
using System.Web.Mail;
using System.Net.Mail;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave {
    public partial class LeaveView : ELeaveBasePage {
        /// <summary>
        /// sEmpNo is the leave owner and sAction is the transition name that drives most branches.
        /// sId is the EMPLEAVE AUTOINC, which is pasted unquoted into several queries, so it must
        /// be numeric text. bCancel marks a cancellation request. The method returns true when mail
        /// is disabled, already logged, sent, stored, or skipped through the exclude list. It
        /// returns false on a database failure, or on a send exception unless HidUnsendMsg is "1".
        /// </summary>
        private bool NotifyWithEMail(string sEmpNo, string sAction, string sId, bool bCancel)
        {
            // The kill switch returns true before any database access, so callers carry on as if
            // the mail had been handled, and no MAILLOG row is written.
            if (ELeaveSession.DisableEmail == "1") return true;

            // sendername starts as the login employee number. It is later replaced by that user's
            // name or alias, and it appears after the "Processed By" label, in the SMS text, and
            // as the display name of the sender in SMTPAuth mode "2".
            string sendername = LoginSession.EmpNo;
            string FROM = "";
            string TO = "";
            string sMsg = "";
            string sendid = "";
            string approverCode = "";
            string standin = "";
            string standin2 = "";
            string leave_code = "";
            string desc = "";
            string from_date = "";
            string to_date = "";
            string day = "";
            string hour = "";
            string ampm = "";
            string reference = "";
            string remarks = "";
            string remarks2 = "";
            string date_applied = "";
            string approved = "";
            string SMTPServer = "";
            string webServer = "";
            string webServer2 = "";
            string CC = "";
            string CC2 = "";
            string sMailCC = "";
            string modified_date = "";
            string emp_modified_date = "";
            string sup_modified_date = "";
            string attachment = "";
            // ACTION becomes the CTYPE column of the MAILLOG row. It stays "Success" unless a send
            // reports failure ("Failed"), the receiver is blank ("Failed") or the mail is stored
            // in the EMAIL table ("Stored"). The duplicate check below matches only "Success"
            // rows, so stored or failed attempts do not block a later run.
            string ACTION = "Success";
            bool IsMailExists = false;
            string HR_ALERT = "";
            string phone = "";
            // attachLocation and attachFileName are used only when MailAttachment is "1". The file
            // name joins the login employee number with the unpadded year, month, day, hour,
            // minute, second and millisecond parts, followed by ".html".
            string attachLocation = Request.ServerVariables["APPL_PHYSICAL_PATH"] + @"eLeave\report\";
            string attachFileName = LoginSession.EmpNo + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day + DateTime.Now.Hour + DateTime.Now.Minute + DateTime.Now.Second + DateTime.Now.Millisecond + ".html";
            string cancel_flag = "";
            string sPeriodText = "";
            string oldPass = "";
            bool bSup2 = false;
            bool bDelegate = false;
            // Both labels fall back to built-in text when the session value is empty. They are
            // later matched literally when HidCcReason strips reason lines from the CC body.
            string refNoText = ELeaveSession.LBLRefNoText != "" ? ELeaveSession.LBLRefNoText : "Reference No : ";
            string reasonText = ELeaveSession.LblReasonText != "" ? ELeaveSession.LblReasonText : "Reason : ";
            string sCondition = "";
            bool b = false;
            string empEmail = "";
            string emp_name = "";
            string receiverName = "Processed By:";
            string sup1Email = "";
            string sup2Email = "";
            string sup3Email = "";
            string sup4Email = "";
            string sup5Email = "";
            // These four defaults come from the login period, but GetAnnYearMonth overwrites all
            // of them through out parameters before they are used in balance queries.
            string logYear = LoginSession.Year;
            string logMonth = LoginSession.Month;
            string empYear = LoginSession.Year + "-01-01";
            string empMonth = LoginSession.Year + "-12-31";
            string EMPND = "";
            string CCEMP = "";
            string sCcEmpEmail = "";
            string CCEMP2 = "";
            string sCcEmp2Email = "";
            string cdoon = "";
            string applier = "";
            string localCompany = string.Empty;
            string supervisor_code = "";
            string supervisor_code2 = "";
            string supervisor_code3 = "";
            string supervisor_code4 = "";
            string supervisor_code5 = "";
            string empDisplayName = "";
            string dtTb = string.Empty;
            string hiredDate = "";
            string changeDate = "";
            string leaveScheme = "";
            string oldLveScheme = string.Empty;
            string sCodeOccu = "";
            string sCodeSec = "";
            string sDelegate = "";
            string timein = "";
            string timeout = "";
            string errmsg = "";
            string autoappr = "";
            string sCheckSup2 = "";
            string entMethod = "";
            string decyear = "";
            string fromPhone = "";
            bool bEmailTrue = false;
            // dtEmployee is reused for every EMPLOYEE lookup under the same dataset table name.
            // Each use clears it, runs OpenTable and then reloads the reference from dbDataSet, so
            // stale rows from an earlier query are not read.
            DataTable dtEmployee = new DataTable();

            // The duplicate check runs only when an action name is given; with an empty sAction
            // the mail is always built and sent.
            if (!string.IsNullOrEmpty(sAction))
            {
                // The lookup matches employee, action, leave id, today's date and the cancel flag,
                // which is stored as the text "True" or "False" from bool.ToString. Any matching
                // row means this exact notification already succeeded today.
                sCondition = "select EMP_NO from MAILLOG where THEACTION = 'View Leave' and CTYPE= 'Success' and EMP_NO = '" + sEmpNo + "' and TRANS = '" + sAction + "' and ID =" + sId + " and THEDATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' and _CANCEL = '" + bCancel.ToString() + "'";
                // OpenTable loads its result into DbConn.dbDataSet under the given table name,
                // which is why the table is fetched by that name right after the call.
                b = DbConn.OpenTable(sCondition, "dtMailLog");
                DataTable dtMailLog = DbConn.dbDataSet.Tables["dtMailLog"];
                if (!b)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0028");
                    base.CloseDB();
                    return false;
                }
                // When a match exists, IsMailExists skips the whole build-and-send block and the
                // method returns true from the final else, so the action still counts as notified.
                if (dtMailLog.Rows.Count > 0)
                {
                    IsMailExists = true;
                }
            }

            if (!IsMailExists)
            {
                // MAIL is the System.Web.Mail message. It is sent directly only on the default
                // path, but its From, To, Cc, Subject and Body also serve as the source values for
                // the other two send paths and for the catch handler's message.
                System.Web.Mail.MailMessage MAIL = new System.Web.Mail.MailMessage();
                try
                {
                    MAIL.BodyFormat = MailFormat.Html;

                    // When the SettingCompany app setting is present, the session values are taken
                    // as they are, even if empty. Otherwise E_SETUP2 is read only when the session
                    // SMTP server or domain is missing.
                    if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["SettingCompany"]))
                    {
                        SMTPServer = LoginSession.SMTPServer;
                        webServer = LoginSession.Domain;
                        webServer2 = LoginSession.Domain2;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(LoginSession.SMTPServer) || string.IsNullOrEmpty(LoginSession.Domain)) // read from E_SETUP2
                        {
                            sCondition = "select SMTP_ADD,DOMAIN,DOMAIN2 from E_SETUP2";
                            b = DbConn.OpenTable(sCondition, "dtESetup2");
                            DataTable dtESetup2 = DbConn.dbDataSet.Tables["dtESetup2"];
                            if (!b)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0029");
                                base.CloseDB();
                                return false;
                            }
                            // Only the first E_SETUP2 row is used. With no rows the server and
                            // both domains stay empty, which later yields empty link prefixes and
                            // an empty SMTP host.
                            if (dtESetup2.Rows.Count > 0)
                            {
                                DataRow dr = dtESetup2.Rows[0];
                                SMTPServer = dr["SMTP_ADD"].ToString().Trim();
                                webServer = dr["DOMAIN"].ToString().Trim();
                                webServer2 = dr["DOMAIN2"].ToString().Trim();
                            }
                        }
                        else
                        {
                            SMTPServer = LoginSession.SMTPServer;
                            webServer = LoginSession.Domain;
                            webServer2 = LoginSession.Domain2;
                        }
                    }

                    // sender
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.ELeaveAccess == "admin" || LoginSession.IsProfileAdmin == "1")
                    {
                        // Admin-type logins send from AdmEMail. This branch also skips the
                        // ApplySender, ApproveSender and NoneSender overrides below, which apply
                        // only to ordinary users.
                        FROM = ELeaveSession.AdmEMail;
                    }
                    else
                    {
                        // The sender's own EMPLOYEE row supplies the From address and the display
                        // name.
                        sCondition = "select EMAIL_AC_NO,EMP_ALIAS,EMP_NAME from EMPLOYEE where EMP_NO = '" + LoginSession.EmpNo + "'";
                        dtEmployee.Clear();
                        b = DbConn.OpenTable(sCondition, "dtEmployee");
                        dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                        if (!b)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0030");
                            base.CloseDB();
                            return false;
                        }
                        if (dtEmployee.Rows.Count > 0)
                        {
                            DataRow drTable = dtEmployee.Rows[0];

                            // Display name precedence: EMP_NAME when ViewLvByName is "1", else
                            // EMP_NAME when MailByName is "1", else EMP_ALIAS, else the login
                            // employee number. Blank values are skipped at each step.
                            if (drTable["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.ViewLvByName == "1") sendername = drTable["EMP_NAME"].ToString().Trim();
                            else if (drTable["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.MailByName == "1") sendername = drTable["EMP_NAME"].ToString().Trim();
                            else if (drTable["EMP_ALIAS"].ToString().Trim() != "") sendername = drTable["EMP_ALIAS"].ToString().Trim();
                            else sendername = LoginSession.EmpNo;

                            FROM = drTable["EMAIL_AC_NO"].ToString().Trim();

                            // AplyMailFormat replaces the plain address with a template whose
                            // placeholders are filled from the same row. For example, the template
                            // "<#EMP_NAME> <<#EMAIL_AC_NO>>" becomes the name followed by the
                            // address in angle brackets.
                            if (ELeaveSession.AplyMailFormat != "")
                            {
                                FROM = ELeaveSession.AplyMailFormat;
                                FROM = FROM.Replace("<#EMP_NAME>", drTable["EMP_NAME"].ToString().Trim());
                                FROM = FROM.Replace("<#EMP_ALIAS>", drTable["EMP_ALIAS"].ToString().Trim());
                                FROM = FROM.Replace("<#EMAIL_AC_NO>", drTable["EMAIL_AC_NO"].ToString().Trim());
                            }
                        }
                        else
                        {
                            // When the login user has no local EMPLOYEE row, SETUP maps the user
                            // to another company. The sender is then read from that company's
                            // database through CrossDbConn.
                            sCondition = "select EMPID,EMPCOM from SETUP where EMPID = '" + LoginSession.EmpNo + "'";
                            b = DbConn.OpenTable(sCondition, "dtSetup");
                            DataTable dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
                            if (!b)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0031");
                                base.CloseDB();
                                return false;
                            }

                            if (dtSetup.Rows.Count > 0)
                            {
                                DataRow drSetup = dtSetup.Rows[0];
                                localCompany = drSetup["EMPCOM"].ToString().Trim();
                            }

                            if (localCompany != "")
                            {
                                // OpenCrossDB prepares CrossDbConn for the named company. It is
                                // closed at the end of this block and on the failure path, so the
                                // cross connection does not outlive the lookup.
                                OpenCrossDB(localCompany);

                                sCondition = "select EMAIL_AC_NO,EMP_ALIAS,EMP_NAME from EMPLOYEE where EMP_NO = '" + LoginSession.EmpNo + "'";
                                dtEmployee.Clear();
                                b = CrossDbConn.OpenTable(sCondition, "dtEmployee");
                                dtEmployee = CrossDbConn.dbDataSet.Tables["dtEmployee"];
                                if (!b)
                                {
                                    MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg + "#LVVIEW0032");
                                    base.CloseCrossDB();
                                    return false;
                                }
                                if (dtEmployee.Rows.Count > 0)
                                {
                                    DataRow drTable = dtEmployee.Rows[0];
                                    // Columns are read by position in the order selected: 0 is the
                                    // address, 1 is the alias and 2 is the name. Here the alias is
                                    // preferred over the name, unlike the local path above.
                                    FROM = drTable[0].ToString().Trim();
                                    if (drTable[1].ToString().Trim() != "") sendername = drTable[1].ToString().Trim();
                                    else if (drTable[2].ToString().Trim() != "") sendername = drTable[2].ToString().Trim();
                                    else sendername = LoginSession.EmpNo;
                                }

                                base.CloseCrossDB();
                            }
                        }

                        // The sender override depends on the action. Cancelled and Withdraw use
                        // ApplySender, and every other action uses ApproveSender, each only when
                        // set.
                        if (sAction == "Cancelled" || sAction == "Withdraw")
                        {
                            if (ELeaveSession.ApplySender != "") FROM = ELeaveSession.ApplySender;
                        }
                        else
                        {
                            if (ELeaveSession.ApproveSender != "") FROM = ELeaveSession.ApproveSender;
                        }

                        // NoneSender is a last resort and applies only when every earlier step
                        // left the sender empty.
                        if (FROM == "" && ELeaveSession.NoneSender != "") FROM = ELeaveSession.NoneSender;
                    }

                    // employee
                    sCondition = "select EMAIL_AC_NO,SUPERVISOR_CODE,STIN,EMP_NAME,DEPARTMENT_CODE,MOBILE_PHONE, EMP_ALIAS, HIRED_DATE, OCCUPATION_CODE , SECTION_CODE, ENT_METHOD,LEAVE_SCHEME,CHANGE_DATE,OLD_LVSCHEME  from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";
                    // This loads the leave owner's row. It provides the heading line, the phone
                    // for the employee SMS, the address, the department, the hire and scheme data
                    // for the entitlement lookups, and the current supervisor code.
                    dtEmployee.Clear();
                    b = DbConn.OpenTable(sCondition, "dtEmployee");
                    dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                    if (!b)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0033");
                        base.CloseDB();
                        return false;
                    }

                    if (dtEmployee.Rows.Count > 0)
                    {
                        DataRow drTable = dtEmployee.Rows[0];

                        // pre is the "Emp No" fragment of the heading; HidEmpNo "1" removes it
                        // completely.
                        string pre = "Emp No: " + sEmpNo + ", ";
                        if (ELeaveSession.HidEmpNo == "1") pre = "";

                        // This uses the same precedence as the sender name but without the
                        // employee-number fallback, so empDisplayName stays empty when both name
                        // and alias are blank.
                        if (drTable["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.ViewLvByName == "1") empDisplayName = drTable["EMP_NAME"].ToString().Trim();
                        else if (drTable["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.MailByName == "1") empDisplayName = drTable["EMP_NAME"].ToString().Trim();
                        else if (drTable["EMP_ALIAS"].ToString().Trim() != "") empDisplayName = drTable["EMP_ALIAS"].ToString().Trim();

                        // These optional descriptions are looked up from code category OCU (and
                        // SEC below) and prefixed so they can be appended straight into the
                        // heading. An empty description adds nothing.
                        if (ELeaveSession.ShowOccuMail == "1")
                        {
                            if (!adpLeave.GetCodeDescription(ref DbConn, drTable["OCCUPATION_CODE"].ToString().Trim(), "OCU", "", out sCodeOccu))
                            {
                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0034");
                                base.CloseDB();
                                return false;
                            }
                            if (sCodeOccu != "") sCodeOccu = ", Occu:" + sCodeOccu;
                        }

                        if (ELeaveSession.ShowSecMail == "1")
                        {
                            if (!adpLeave.GetCodeDescription(ref DbConn, drTable["SECTION_CODE"].ToString().Trim(), "SEC", "", out sCodeSec))
                            {
                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                base.CloseDB();
                                return false;
                            }
                            if (sCodeSec != "") sCodeSec = ", Section:" + sCodeSec;
                        }

                        string sCodeDept = drTable["DEPARTMENT_CODE"].ToString().Trim();
                        // With ShowDeptName "1", sCodeDept is replaced by its DEP description.
                        // Otherwise the raw department code is shown.
                        if (ELeaveSession.ShowDeptName == "1")
                        {
                            if (!adpLeave.GetCodeDescription(ref DbConn, sCodeDept, "DEP", "", out sCodeDept))
                            {
                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                base.CloseDB();
                                return false;
                            }
                        }

                        // For display name N, employee E01, department HR and no occupation or
                        // section text, this gives "N (Emp No: E01, Dept: HR)".
                        sMsg = empDisplayName + " (" + pre + "Dept: " + sCodeDept + sCodeOccu + sCodeSec + ")";

                        if (drTable["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.ViewLvByName == "1") emp_name = drTable["EMP_NAME"].ToString().Trim();
                        else if (drTable["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.MailByName == "1") emp_name = drTable["EMP_NAME"].ToString().Trim();
                        else if (drTable["EMP_ALIAS"].ToString().Trim() != "") emp_name = drTable["EMP_ALIAS"].ToString().Trim();

                        phone = drTable["MOBILE_PHONE"].ToString().Trim();
                        empEmail = drTable["EMAIL_AC_NO"].ToString().Trim();
                        // Only Approved and Rejected address the employee. For the other actions
                        // TO is filled later with the approver's address, and it stays empty if no
                        // approver is found.
                        if (sAction == "Approved" || sAction == "Rejected") TO = drTable["EMAIL_AC_NO"].ToString().Trim();

                        EMPND = drTable["DEPARTMENT_CODE"].ToString().Trim();
                        hiredDate = drTable["HIRED_DATE"].ToString().Trim();
                        changeDate = drTable["CHANGE_DATE"].ToString().Trim();
                        leaveScheme = drTable["LEAVE_SCHEME"].ToString().Trim();
                        oldLveScheme = Lorrerex.eSolution.Class.Extensions.ToTrim(drTable["OLD_LVSCHEME"]);
                        // sCheckSup2 is the supervisor on the employee's current record. It is
                        // used only as the fallback approver when the leave row's supervisor code
                        // is blank for auto-approved leave.
                        sCheckSup2 = drTable["SUPERVISOR_CODE"].ToString().Trim();
                        entMethod = drTable["ENT_METHOD"].ToString().Trim();
                    }

                    DataTable dtEmpLeave = new DataTable();
                    // This joins the leave with its CODE row in category LEA to get the
                    // description, the CDOON flag, the auto-approve flag and the DECYTD setting.
                    // When the id matches nothing, every leave field below stays empty and the
                    // rest still runs with blanks.
                    sCondition = "select EMPLEAVE.*,CODE.[DESC],CODE.CDOON,CODE.AUTOAPPR,CODE.DECYTD from EMPLEAVE,CODE where EMPLEAVE.LEAVE_CODE = CODE.CODE and CODE.CATEGORY = 'LEA' and AUTOINC = " + sId.ToString();
                    b = DbConn.FillTable(sCondition, false, ref dtEmpLeave);
                    if (!b)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0035");
                        base.CloseDB();
                        return false;
                    }

                    if (dtEmpLeave.Rows.Count > 0)
                    {
                        leave_code = dtEmpLeave.Rows[0]["LEAVE_CODE"].ToString().Trim();
                        desc = dtEmpLeave.Rows[0]["DESC"].ToString().Trim();
                        from_date = DateUtil.GetDateStr(dtEmpLeave.Rows[0]["START_DATE"].ToString().Trim());
                        to_date = DateUtil.GetDateStr(dtEmpLeave.Rows[0]["END_DATE"].ToString().Trim());
                        day = dtEmpLeave.Rows[0]["DAY"].ToString().Trim();
                        hour = dtEmpLeave.Rows[0]["HOUR"].ToString().Trim();
                        ampm = dtEmpLeave.Rows[0]["AMPM"].ToString().Trim();
                        reference = dtEmpLeave.Rows[0]["REFERENCE"].ToString().Trim();
                        remarks = dtEmpLeave.Rows[0]["REMARKS"].ToString().Trim();
                        remarks2 = dtEmpLeave.Rows[0]["REMARKS2"].ToString().Trim();
                        date_applied = DateUtil.GetDateStr(dtEmpLeave.Rows[0]["SEND_DATE"].ToString().Trim());
                        CC = dtEmpLeave.Rows[0]["EMAIL_CC"].ToString().Trim();
                        CC2 = dtEmpLeave.Rows[0]["EMAIL_CC2"].ToString().Trim();
                        approved = dtEmpLeave.Rows[0]["APRROVED"].ToString().Trim();
                        modified_date = dtEmpLeave.Rows[0]["MODIFIED_DATE"].ToString().Trim();
                        emp_modified_date = dtEmpLeave.Rows[0]["EMP_MODIFIED_DATE"].ToString().Trim();
                        sup_modified_date = dtEmpLeave.Rows[0]["SUP_MODIFIED_DATE"].ToString().Trim();
                        cancel_flag = dtEmpLeave.Rows[0]["CANCEL_FLAG"].ToString().Trim();
                        attachment = dtEmpLeave.Rows[0]["ATTACHMENT1"].ToString().Trim();
                        cdoon = dtEmpLeave.Rows[0]["CDOON"].ToString().Trim();
                        applier = dtEmpLeave.Rows[0]["APPLIER"].ToString().Trim();
                        supervisor_code = dtEmpLeave.Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
                        supervisor_code2 = dtEmpLeave.Rows[0]["SUPERVISOR_CODE2"].ToString().Trim();
                        supervisor_code3 = dtEmpLeave.Rows[0]["SUPERVISOR_CODE3"].ToString().Trim();
                        supervisor_code4 = dtEmpLeave.Rows[0]["SUPERVISOR_CODE4"].ToString().Trim();
                        supervisor_code5 = dtEmpLeave.Rows[0]["SUPERVISOR_CODE5"].ToString().Trim();
                        timein = dtEmpLeave.Rows[0]["TIMEIN"].ToString().Trim();
                        timeout = dtEmpLeave.Rows[0]["TIMEOUT"].ToString().Trim();
                        autoappr = dtEmpLeave.Rows[0]["AUTOAPPR"].ToString().Trim();
                        decyear = dtEmpLeave.Rows[0]["DECYTD"].ToString().Trim();
                        // sendid comes from the CDOFF column and decides only the "Cover Duty By:"
                        // label below.
                        sendid = dtEmpLeave.Rows[0]["CDOFF"].ToString().Trim();

                        // The label reads "Cover Duty By:" only when a Recommended action comes
                        // from the level-one supervisor recorded in CDOFF. A non-empty
                        // ProcessByText setting overrides either label.
                        if (sAction == "Recommended" && sendid == supervisor_code) receiverName = "Cover Duty By:";
                        if (ELeaveSession.ProcessByText != "") receiverName = ELeaveSession.ProcessByText;

                        // Because && binds tighter than ||, this reads Withdraw OR (CcCnclLv "1"
                        // AND Cancelled). In every other case the second CC list from EMAIL_CC2 is
                        // dropped.
                        if (sAction == "Withdraw" || ELeaveSession.CcCnclLv == "1" && sAction == "Cancelled") { }
                        else CC2 = "";

                        // An empty HOUR becomes "0" so the Convert.ToDecimal balance arithmetic
                        // below does not fail on an empty string.
                        if (hour == "") hour = "0";

                        // The Approved and Rejected branch keeps the employee as TO and only adds
                        // CC addresses. The other approval actions go to the next branch, where TO
                        // becomes the approver.
                        if (sAction == "Approved" || sAction == "Rejected")
                        {
                            standin = dtEmpLeave.Rows[0]["STIN"].ToString().Trim();
                            standin2 = dtEmpLeave.Rows[0]["STIN_2"].ToString().Trim();
                            b = GetOnLeaveSupervisor(standin, standin2, ref supervisor_code, ref sDelegate, ref bDelegate, ref bSup2);
                            if (!b)
                            {
                                base.CloseDB();
                                return false;
                            }
                            bSup2 = false;
                            bDelegate = false;

                            // For auto-approved leave codes, the approver's address goes into CC.
                            // The approver is the possibly replaced supervisor_code, or the
                            // employee's current supervisor when that code is blank.
                            if (autoappr == "1")
                            {
                                approverCode = supervisor_code;
                                if (approverCode == "" && sCheckSup2 != "") approverCode = sCheckSup2;

                                sCondition = "select EMAIL_AC_NO,NEW_IC from EMPLOYEE where EMP_NO = '" + approverCode + "'";
                                dtEmployee.Clear();
                                b = DbConn.OpenTable(sCondition, "dtEmployee");
                                dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                                if (!b)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0037");
                                    base.CloseDB();
                                    return false;
                                }

                                string sCcEmail = string.Empty;
                                if (dtEmployee.Rows.Count > 0)
                                {
                                    DataRow drTable = dtEmployee.Rows[0];
                                    sCcEmail = drTable["EMAIL_AC_NO"].ToString().Trim();
                                    if (!string.IsNullOrEmpty(sCcEmail))
                                    {
                                        // Each address is appended with a ';' separator only when
                                        // Str.Contains does not report it already in the list.
                                        if (!Lorrerex.DataUtil.Str.Contains(CC, sCcEmail, ';'))
                                        {
                                            if (CC == "") CC = sCcEmail; else CC = CC + ";" + sCcEmail;
                                        }
                                    }
                                }
                            }

                            // CcLastAppr copies the approver one level below the login user. If
                            // the login user is SUPERVISOR_CODE3, the mail copies
                            // SUPERVISOR_CODE2; level 2 copies level 1, level 4 copies level 3 and
                            // level 5 copies level 4. The checks run in the order 3, 2, 4, 5, and
                            // the first match wins.
                            if (ELeaveSession.CcLastAppr == "1")
                            {
                                if (LoginSession.EmpNo == supervisor_code3 || LoginSession.EmpNo == supervisor_code2 || LoginSession.EmpNo == supervisor_code4 || LoginSession.EmpNo == supervisor_code5)
                                {
                                    if (LoginSession.EmpNo == supervisor_code3) sCondition = "select EMAIL_AC_NO,NEW_IC from EMPLOYEE where EMP_NO = '" + supervisor_code2 + "'";
                                    else if (LoginSession.EmpNo == supervisor_code2) sCondition = "select EMAIL_AC_NO,NEW_IC from EMPLOYEE where EMP_NO = '" + supervisor_code + "'";
                                    else if (LoginSession.EmpNo == supervisor_code4) sCondition = "select EMAIL_AC_NO,NEW_IC from EMPLOYEE where EMP_NO = '" + supervisor_code3 + "'";
                                    else if (LoginSession.EmpNo == supervisor_code5) sCondition = "select EMAIL_AC_NO,NEW_IC from EMPLOYEE where EMP_NO = '" + supervisor_code4 + "'";

                                    dtEmployee.Clear();
                                    b = DbConn.OpenTable(sCondition, "dtEmployee");
                                    dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                                    if (!b)
                                    {
                                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0036");
                                        base.CloseDB();
                                        return false;
                                    }

                                    string sCcEmail = string.Empty;
                                    foreach (DataRow dr in dtEmployee.Rows)
                                    {
                                        sCcEmail = dr["EMAIL_AC_NO"].ToString().Trim();
                                        if (!string.IsNullOrEmpty(sCcEmail))
                                        {
                                            if (!Lorrerex.DataUtil.Str.Contains(CC, sCcEmail, ';'))
                                            {
                                                if (CC == "") CC = sCcEmail; else CC = CC + ";" + sCcEmail;
                                            }
                                        }
                                    }
                                }
                            }

                            // CcSupOnAppr "1" or "2" copies all five supervisors from the
                            // employee's current record rather than from the leave row. Mode "1"
                            // leaves out any of them whose address equals the login user's own
                            // address.
                            if (ELeaveSession.CcSupOnAppr == "1" || ELeaveSession.CcSupOnAppr == "2")
                            {
                                sCondition = "select (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE) as SUP1_EMAIL, (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE2) as SUP2_EMAIL, (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE3) as SUP3_EMAIL, (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE4) as SUP4_EMAIL, (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE5) as SUP5_EMAIL from EMPLOYEE E where EMP_NO = '" + sEmpNo + "'";
                                dtEmployee.Clear();
                                b = DbConn.OpenTable(sCondition, "dtEmployee");
                                dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                                if (!b)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                    base.CloseDB();
                                    return false;
                                }

                                // These are reset before reading so that an employee with no row
                                // adds no supervisor addresses.
                                sup1Email = "";
                                sup2Email = "";
                                sup3Email = "";
                                sup4Email = "";
                                sup5Email = "";
                                if (dtEmployee.Rows.Count > 0)
                                {
                                    DataRow drEmployee = dtEmployee.Rows[0];
                                    sup1Email = drEmployee["SUP1_EMAIL"].ToString().Trim();
                                    sup2Email = drEmployee["SUP2_EMAIL"].ToString().Trim();
                                    sup3Email = drEmployee["SUP3_EMAIL"].ToString().Trim();
                                    sup4Email = drEmployee["SUP4_EMAIL"].ToString().Trim();
                                    sup5Email = drEmployee["SUP5_EMAIL"].ToString().Trim();
                                }

                                if (!string.IsNullOrEmpty(sup1Email))
                                {
                                    bEmailTrue = true;
                                    if (ELeaveSession.CcSupOnAppr == "1")
                                    {
                                        if (LoginSession.EmpEmail == sup1Email) bEmailTrue = false;
                                    }

                                    if (bEmailTrue && !Lorrerex.DataUtil.Str.Contains(CC, sup1Email, ';'))
                                    {
                                        if (CC != "") CC = CC + ";" + sup1Email; else CC = sup1Email;
                                    }
                                }

                                if (!string.IsNullOrEmpty(sup2Email))
                                {
                                    bEmailTrue = true;
                                    if (ELeaveSession.CcSupOnAppr == "1")
                                    {
                                        if (LoginSession.EmpEmail == sup2Email) bEmailTrue = false;
                                    }

                                    if (bEmailTrue && !Lorrerex.DataUtil.Str.Contains(CC, sup2Email, ';'))
                                    {
                                        if (CC != "") CC = CC + ";" + sup2Email; else CC = sup2Email;
                                    }
                                }

                                if (!string.IsNullOrEmpty(sup3Email))
                                {
                                    bEmailTrue = true;
                                    if (ELeaveSession.CcSupOnAppr == "1")
                                    {
                                        if (LoginSession.EmpEmail == sup3Email) bEmailTrue = false;
                                    }

                                    if (bEmailTrue && !Lorrerex.DataUtil.Str.Contains(CC, sup3Email, ';'))
                                    {
                                        if (CC != "") CC = CC + ";" + sup3Email; else CC = sup3Email;
                                    }
                                }

                                if (!string.IsNullOrEmpty(sup4Email))
                                {
                                    bEmailTrue = true;
                                    if (ELeaveSession.CcSupOnAppr == "1")
                                    {
                                        if (LoginSession.EmpEmail == sup4Email) bEmailTrue = false;
                                    }

                                    if (bEmailTrue && !Lorrerex.DataUtil.Str.Contains(CC, sup4Email, ';'))
                                    {
                                        if (CC != "") CC = CC + ";" + sup4Email; else CC = sup4Email;
                                    }
                                }

                                if (!string.IsNullOrEmpty(sup5Email))
                                {
                                    bEmailTrue = true;
                                    if (ELeaveSession.CcSupOnAppr == "1")
                                    {
                                        if (LoginSession.EmpEmail == sup5Email) bEmailTrue = false;
                                    }

                                    if (bEmailTrue && !Lorrerex.DataUtil.Str.Contains(CC, sup5Email, ';'))
                                    {
                                        if (CC != "") CC = CC + ";" + sup5Email; else CC = sup5Email;
                                    }
                                }
                            }

                            // When someone else applied for the employee, ReplyToEntry sends the
                            // mail to that applier instead. In mode "2" the employee's address,
                            // which was the previous TO, moves into CC. In mode "1" the employee
                            // is dropped.
                            if (ELeaveSession.ReplyToEntry == "1" || ELeaveSession.ReplyToEntry == "2")
                            {
                                if (sAction == "Approved" || sAction == "Rejected")
                                {
                                    if (sEmpNo != applier && applier != "")
                                    {
                                        sCondition = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO = '" + applier + "'";
                                        dtEmployee.Clear();
                                        b = DbConn.OpenTable(sCondition, "dtEmployee");
                                        dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                                        if (!b)
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0038");
                                            base.CloseDB();
                                            return false;
                                        }

                                        if (dtEmployee.Rows.Count > 0)
                                        {
                                            DataRow drTable = dtEmployee.Rows[0];
                                            if (ELeaveSession.ReplyToEntry == "2")
                                            {
                                                if (CC != "") CC = CC + ";" + TO; else CC = TO;
                                            }
                                            TO = drTable["EMAIL_AC_NO"].ToString().Trim();
                                        }
                                        else
                                        {
                                            // If the applier has no local row, their company is
                                            // looked up in SETUP and their address is read through
                                            // CrossDbConn. When no company is found, TO stays as
                                            // the employee.
                                            sCondition = "select EMPID,EMPCOM from SETUP where EMPID = '" + applier + "'";
                                            b = DbConn.OpenTable(sCondition, "dtSetup");
                                            DataTable dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
                                            if (!b)
                                            {
                                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0039");
                                                base.CloseDB();
                                                return false;
                                            }

                                            if (dtSetup.Rows.Count > 0)
                                            {
                                                DataRow drSetup = dtSetup.Rows[0];
                                                localCompany = drSetup["EMPCOM"].ToString().Trim();
                                            }

                                            if (localCompany != "")
                                            {
                                                OpenCrossDB(localCompany);

                                                sCondition = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO = '" + applier + "'";
                                                dtEmployee.Clear();
                                                b = CrossDbConn.OpenTable(sCondition, "dtEmployee");
                                                dtEmployee = CrossDbConn.dbDataSet.Tables["dtEmployee"];
                                                if (!b)
                                                {
                                                    MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg + "#LVVIEW0040");
                                                    base.CloseCrossDB();
                                                    return false;
                                                }

                                                if (dtEmployee.Rows.Count > 0)
                                                {
                                                    DataRow drTable = dtEmployee.Rows[0];

                                                    if (ELeaveSession.ReplyToEntry == "2")
                                                    {
                                                        if (CC != "") CC = CC + ";" + TO; else CC = TO;
                                                    }
                                                    TO = drTable["EMAIL_AC_NO"].ToString().Trim();
                                                }
                                                base.CloseCrossDB();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (sAction == "Recommended" || sAction == "Verified" || sAction == "Endorsed" || sAction == "Finalized" || sAction == "Cancelled" || sAction == "Withdraw")
                        {
                            if (sAction == "Withdraw" && ELeaveSession.WithdrawAppr != "1")
                            {
                                approverCode = dtEmpLeave.Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
                                standin = dtEmpLeave.Rows[0]["STIN"].ToString().Trim();
                                standin2 = dtEmpLeave.Rows[0]["STIN_2"].ToString().Trim();

                                b = GetOnLeaveSupervisor(standin, standin2, ref approverCode, ref sDelegate, ref bDelegate, ref bSup2);
                                if (!b)
                                {
                                    base.CloseDB();
                                    return false;
                                }
                            }
                            else
                            {
                                // The action selects the approver level through a column suffix.
                                // Recommended maps to 2, Verified to 3, Endorsed to 4 and
                                // Finalized to 5. Cancelled and an approvable Withdraw leave the
                                // suffix empty, so they read SUPERVISOR_CODE, STIN and STIN_2. For
                                // example, Verified reads SUPERVISOR_CODE3, STIN3 and STIN3_2.
                                string sLevel = "";
                                if (sAction == "Recommended") sLevel = "2";
                                else if (sAction == "Verified") sLevel = "3";
                                else if (sAction == "Endorsed") sLevel = "4";
                                else if (sAction == "Finalized") sLevel = "5";

                                approverCode = dtEmpLeave.Rows[0]["SUPERVISOR_CODE" + sLevel].ToString().Trim();
                                standin = dtEmpLeave.Rows[0]["STIN" + sLevel].ToString().Trim();
                                standin2 = dtEmpLeave.Rows[0]["STIN" + sLevel + "_2"].ToString().Trim();

                                b = GetOnLeaveSupervisor(standin, standin2, ref approverCode, ref sDelegate, ref bDelegate, ref bSup2);
                                if (!b)
                                {
                                    base.CloseDB();
                                    return false;
                                }
                            }

                            // Period is read as YYYYMM, so this keeps approvers whose termination
                            // date is empty or on or after the first day of the login period
                            // ('YYYY-MM-01'). A terminated approver gives no row and takes the
                            // SETUP cross-company path.
                            sCondition = "select EMAIL_AC_NO,NEW_IC,MOBILE_PHONE from EMPLOYEE where EMP_NO = '" + approverCode + "' and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01')  ";
                            dtEmployee.Clear();
                            b = DbConn.OpenTable(sCondition, "dtEmployee");
                            dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                            if (!b)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0044");
                                base.CloseDB();
                                return false;
                            }
                            if (dtEmployee.Rows.Count > 0)
                            {
                                DataRow drTable = dtEmployee.Rows[0];
                                // The approver's address becomes TO, and MOBILE_PHONE feeds the
                                // approver SMS. NEW_IC is the default value for oldPass, and it is
                                // replaced by the INTPASS PASSWORD when such a row exists. oldPass
                                // is later placed in the mail links and forms.
                                TO = drTable["EMAIL_AC_NO"].ToString().Trim();
                                oldPass = drTable["NEW_IC"].ToString().Trim();
                                fromPhone = drTable["MOBILE_PHONE"].ToString().Trim();

                                sCondition = "select PASSWORD from INTPASS where ID = '" + approverCode + "'";
                                b = DbConn.OpenTable(sCondition, "dtIntPass");
                                DataTable dtIntPass = DbConn.dbDataSet.Tables["dtIntPass"];
                                if (!b)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0045");
                                    base.CloseDB();
                                    return false;
                                }
                                if (dtIntPass.Rows.Count > 0)
                                {
                                    DataRow drIntPass = dtIntPass.Rows[0];
                                    oldPass = drIntPass["PASSWORD"].ToString().Trim();
                                }
                            }
                            else
                            {
                                // If the approver is not found locally, the address and the
                                // oldPass value are read from the approver's company through
                                // CrossDbConn. This path sets no fromPhone, so no approver SMS is
                                // queued for such approvers.
                                sCondition = "select EMPID,EMPCOM from SETUP where EMPID = '" + approverCode + "'";
                                b = DbConn.OpenTable(sCondition, "dtSetup");
                                DataTable dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
                                if (!b)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0046");
                                    base.CloseDB();
                                    return false;
                                }

                                if (dtSetup.Rows.Count > 0)
                                {
                                    DataRow drSetup = dtSetup.Rows[0];
                                    localCompany = drSetup["EMPCOM"].ToString().Trim();
                                }

                                if (localCompany != "")
                                {
                                    OpenCrossDB(localCompany);

                                    sCondition = "select EMAIL_AC_NO,NEW_IC from EMPLOYEE where EMP_NO = '" + approverCode + "'";
                                    dtEmployee.Clear();
                                    b = CrossDbConn.OpenTable(sCondition, "dtEmployee");
                                    dtEmployee = CrossDbConn.dbDataSet.Tables["dtEmployee"];
                                    if (!b)
                                    {
                                        MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg + "#LVVIEW0047");
                                        base.CloseCrossDB();
                                        return false;
                                    }
                                    if (dtEmployee.Rows.Count > 0)
                                    {
                                        DataRow drTable = dtEmployee.Rows[0];
                                        TO = drTable["EMAIL_AC_NO"].ToString().Trim();
                                        oldPass = drTable["NEW_IC"].ToString().Trim();
                                    }

                                    sCondition = "select PASSWORD from INTPASS where ID = '" + approverCode + "'";
                                    b = CrossDbConn.OpenTable(sCondition, "dtIntPass");
                                    DataTable dtIntPass = CrossDbConn.dbDataSet.Tables["dtIntPass"];
                                    if (!b)
                                    {
                                        MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg + "#LVVIEW0048");
                                        base.CloseDB();
                                        return false;
                                    }
                                    if (dtIntPass.Rows.Count > 0)
                                    {
                                        DataRow drIntPass = dtIntPass.Rows[0];
                                        oldPass = drIntPass["PASSWORD"].ToString().Trim();
                                    }

                                    base.CloseCrossDB();
                                }
                            }
                        }

                        #region CcLvApply1
                        if (ELeaveSession.ApBhlfCcSup1 == "1")
                        {
                            if (applier != sEmpNo)
                            {
                                if (supervisor_code != "" && supervisor_code != LoginSession.EmpNo)
                                {
                                    string sEmpData = string.Empty;
                                    dtEmployee.Clear();
                                    b = adpLeave.OpenTableEmployee(ref DbConn, supervisor_code, "", ref dtEmployee, SupEmpFields.EmailAcNo);
                                    if (!b)
                                    {
                                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0049");
                                        base.CloseDB();
                                        return false;
                                    }
                                    if (dtEmployee.Rows.Count > 0)
                                    {
                                        DataRow drTable = dtEmployee.Rows[0];
                                        sEmpData = drTable["EMAIL_AC_NO"].ToString().Trim();
                                    }

                                    // IndexOf is a plain substring test against both the CC list
                                    // and TO. An empty address gives index 0 and is therefore
                                    // skipped, and the Str.Contains check below guards the append
                                    // again.
                                    int iTemp = sMailCC.IndexOf(sEmpData);
                                    if (iTemp == -1) iTemp = TO.IndexOf(sEmpData);

                                    if (iTemp == -1)
                                    {
                                        if (!string.IsNullOrEmpty(sEmpData))
                                        {
                                            if (!Lorrerex.DataUtil.Str.Contains(sMailCC, sEmpData, ';'))
                                            {
                                                if (sMailCC == "") sMailCC = sEmpData; else sMailCC = sMailCC + ";" + sEmpData;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }

                    // An empty AM/PM value becomes a non-breaking space so the HTML table cell
                    // still renders. The approver SMS strips it again.
                    if (ampm.Trim() == "") ampm = "&nbsp;";

                    // Leave spanning several days gets a per-day table from LEAV_TRX (date, day
                    // and AM/PM). It is added to the mails only when MailDtl is "1".
                    if (from_date != to_date)
                    {
                        DataTable dtTrx = new DataTable();
                        sCondition = "select * from LEAV_TRX where ID = " + sId.ToString();
                        b = DbConn.FillTable(sCondition, false, ref dtTrx);
                        if (!b)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0050");
                            base.CloseDB();
                            return false;
                        }
                        dtTb = "Leave Details:<br><table width=30% border=1 style=font-size:" + ELeaveSession.MailTblSize + "><tr bgcolor=#fdd882><td>Date<td>Day<td>AM/PM";
                        for (int i = 0; i < dtTrx.Rows.Count; i++)
                        {
                            dtTb += "<tr><td>" + DateUtil.GetDateStr(dtTrx.Rows[i]["DATE"].ToString().Trim());
                            dtTb += "<td>" + dtTrx.Rows[i]["DAY"].ToString().Trim();
                            dtTb += "<td>" + dtTrx.Rows[i]["AM_PM"].ToString().Trim() + "&nbsp;";
                        }
                        dtTb += "</table><br>";
                    }

                    // objLeaveClass is loaded with the budget, effective hire date, scheme and
                    // change date before GetAnnYearMonth. That call returns the leave year and
                    // month used for the balance lookup, based on the start date.
                    string varBudget = GetVarBudget(leave_code);
                    objLeaveClass.lblVarBudget = varBudget;
                    objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(leave_code.Trim(), oldLveScheme, hiredDate, changeDate).ToShortDateString();
                    objLeaveClass.lblLeaveScheme = leaveScheme;
                    objLeaveClass.lblChangeDate = changeDate;
                    objLeaveClass.Page = "LeaveView";
                    if (!adpLeave.GetAnnYearMonth(ref DbConn, leave_code.Trim(), from_date.Trim(), out logYear, out logMonth, out empYear, out empMonth, objLeaveClass))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0051");
                        base.CloseDB();
                        return false;
                    }

                    // When the leave crosses into another month or year, the year and month are
                    // taken from the end date instead. For a leave starting in one month and
                    // ending in the next, the balance row read is the later month's row.
                    if (Lorrerex.eSolution.Class.Extensions.ToDateTime(from_date).Year != Lorrerex.eSolution.Class.Extensions.ToDateTime(to_date).Year || Lorrerex.eSolution.Class.Extensions.ToDateTime(from_date).Month != Lorrerex.eSolution.Class.Extensions.ToDateTime(to_date).Month)
                    {
                        string paraYear, paraMonth, paraEmpYear, paraEmpMonth;
                        if (!adpLeave.GetAnnYearMonth(ref DbConn, leave_code.Trim(), to_date.Trim(), out paraYear, out paraMonth, out paraEmpYear, out paraEmpMonth, objLeaveClass))
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            base.CloseDB();
                            return false;
                        }
                        logMonth = paraMonth;
                        logYear = paraYear;
                    }

                    // DecYtdMail "1" always reads the December row, the year-end balance.
                    if (ELeaveSession.DecYtdMail == "1") logMonth = "12";
                    string sMobileBalCondition = "and MONTH = '" + logMonth + "'";

                    // For Approved, Rejected and Withdraw, the same year and month lookup is
                    // repeated and a period caption is built. The default caption is " on period "
                    // plus the year and month digits; with PeriodInText it uses the end date's
                    // month name and two-digit year. DecYtdMail removes the caption.
                    if (sAction == "Approved" || sAction == "Rejected" || sAction == "Withdraw")
                    {
                        sPeriodText = " on period " + logYear + logMonth;
                        if (ELeaveSession.PeriodInText == "1") sPeriodText = " on period " + DateUtil.GetDayMonthYear(to_date, "mmm") + " " + DateUtil.GetDayMonthYear(to_date, "yy");
                        if (ELeaveSession.DecYtdMail == "1") sPeriodText = "";

                        varBudget = GetVarBudget(leave_code);
                        objLeaveClass.lblVarBudget = varBudget;
                        objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(leave_code.Trim(), oldLveScheme, hiredDate, changeDate).ToShortDateString();
                        objLeaveClass.lblLeaveScheme = leaveScheme;
                        objLeaveClass.lblChangeDate = changeDate;
                        objLeaveClass.Page = "LeaveView";
                        if (!adpLeave.GetAnnYearMonth(ref DbConn, leave_code.Trim(), from_date.Trim(), out logYear, out logMonth, out empYear, out empMonth, objLeaveClass))
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0052");
                            base.CloseDB();
                            return false;
                        }

                        if (Lorrerex.eSolution.Class.Extensions.ToDateTime(from_date).Year != Lorrerex.eSolution.Class.Extensions.ToDateTime(to_date).Year || Lorrerex.eSolution.Class.Extensions.ToDateTime(from_date).Month != Lorrerex.eSolution.Class.Extensions.ToDateTime(to_date).Month)
                        {
                            string paraYear, paraMonth, paraEmpYear, paraEmpMonth;
                            if (!adpLeave.GetAnnYearMonth(ref DbConn, leave_code.Trim(), to_date.Trim(), out paraYear, out paraMonth, out paraEmpYear, out paraEmpMonth, objLeaveClass))
                            {
                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                base.CloseDB();
                                return false;
                            }
                            logMonth = paraMonth;
                            logYear = paraYear;
                        }

                        if (ELeaveSession.DecYtdMail == "1") logMonth = "12";
                        sMobileBalCondition = "and MONTH = '" + logMonth + "'";
                    }

                    // A new LeaveClass replaces objLeaveClass. Its DecYtd comes from the leave
                    // code, unless the employee has an ENT_METHOD, which takes priority.
                    // GetEntMonth may adjust logMonth through ref, and when it returns false the
                    // period caption is removed.
                    LeaveClass leaveClass = new LeaveClass();
                    leaveClass.LeaveCode = leave_code;
                    leaveClass.wdcStartDate = DateTime.Now.ToString("dd-MM-yyyy");
                    leaveClass.lblConfirmationDate = "";
                    leaveClass.lblLeaveScheme = "";
                    leaveClass.lblAdvEntLv = "";
                    leaveClass.DecYtd = decyear;
                    objLeaveClass = leaveClass;
                    if (entMethod != "") objLeaveClass.DecYtd = entMethod;
                    if (!adpLeave.GetEntMonth(ref logMonth, objLeaveClass)) sPeriodText = "";

                    // DecYtdMail is applied once more after GetEntMonth, so its month 12 wins over
                    // any adjustment made there.
                    if (ELeaveSession.DecYtdMail == "1")
                    {
                        sPeriodText = "";
                        logMonth = "12";
                    }

                    sMobileBalCondition = "and MONTH = '" + logMonth + "'";

                    #region Balance
                    string balBefore = "";
                    // The balance before the action is read from the EMP_LVTX row for this
                    // employee, leave code, year and month.
                    sCondition = "select TXBALANCE from EMP_LVTX where EMPCODE = '" + sEmpNo + "' and LEAVE_CODE = '" + leave_code + "' and YEAR = '" + logYear + "' " + sMobileBalCondition;
                    b = DbConn.OpenTable(sCondition, "dtEmpLvtx");
                    DataTable dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                    if (!b)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0053");
                        base.CloseDB();
                        return false;
                    }
                    if (dtEmpLvtx.Rows.Count > 0)
                    {
                        DataRow drTable = dtEmpLvtx.Rows[0];
                        // Numeric balances are rounded to 2 places, so "7.456" becomes "7.46".
                        // Non-numeric text is kept as it is, but the decimal arithmetic below
                        // would then throw into the catch handler.
                        if (Lorrerex.DataUtil.Misc.IsDouble(drTable["TXBALANCE"].ToString().Trim())) balBefore = Convert.ToString(Math.Round(Convert.ToDouble(drTable["TXBALANCE"].ToString().Trim()), 2));
                        else balBefore = drTable["TXBALANCE"].ToString().Trim();
                    }
                    else
                    {
                        // With no EMP_LVTX row, leave codes listed in OILLvCode can take their
                        // balance from CalculateOIL and GetOILBalance instead. In that case
                        // balBefore is the net figure, and it is "0" when no code qualifies.
                        if (ELeaveSession.ShowOilMailBal == "1")
                        {
                            if (ELeaveSession.OILLvCode != "")
                            {
                                // sOILLeaveCode defaults to the first code in the list. The loop
                                // swaps in the current leave code when it appears in the list and
                                // runs CalculateOIL for it before the balance is read.
                                string sOILLeaveCode = Lorrerex.DataUtil.Str.GetItemBySplit(ELeaveSession.OILLvCode, ',', 0);
                                if (Lorrerex.DataUtil.Str.Contains(ELeaveSession.OILLvCode, leave_code.Trim(), ','))
                                {
                                    string[] lvCode = ELeaveSession.OILLvCode.Split(',');
                                    for (int i = 0; i < lvCode.Length; i++)
                                    {
                                        if (lvCode[i].Trim() != "")
                                        {
                                            if (lvCode[i] == leave_code.Trim())
                                            {
                                                sOILLeaveCode = leave_code.Trim();

                                                objLeaveClass.ddlLeaveCode = sOILLeaveCode;
                                                objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
                                                objLeaveClass.lblMethod = lblMethod.Text;
                                                objLeaveClass.lblTerminationDate = lblTerminationDate.Text;
                                                if (!adpLeave.CalculateOIL(ref DbConn, sEmpNo.Trim(), LoginSession.Year, objLeaveClass))
                                                {
                                                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVVIEW0054");
                                                    base.CloseDB();
                                                    return false;
                                                }
                                            }
                                        }
                                    }

                                    double dNetTx = 0;
                                    if (sOILLeaveCode != "")
                                    {
                                        if (!GetOILBalance(sEmpNo, from_date, sOILLeaveCode, out dNetTx))
                                        {
                                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0055");
                                            base.CloseDB();
                                            return false;
                                        }
                                    }
                                    balBefore = dNetTx.ToString();
                                }
                            }
                        }
                    }

                    string balAfter = "";
                    // balAfter is derived from balBefore, DAY and HOUR, and it stays empty when no
                    // balance was found. On Cancelled the leave is added back: a balance of 5 with
                    // day 2 and hour 0 gives 7.
                    if (balBefore != "")
                    {
                        if (sAction == "Cancelled")
                        {
                            balAfter = Convert.ToString(Convert.ToDecimal(balBefore) + Convert.ToDecimal(hour) + Convert.ToDecimal(day));
                        }
                        else if (sAction == "Approved" || sAction == "Rejected")
                        {
                            // For Approved and Rejected the stored balance already reflects the
                            // action, so it becomes balAfter, and for Approved balBefore is
                            // rebuilt. A normal approval adds the leave back (3 plus 2 days gives
                            // a before value of 5). An approved cancellation subtracts it.
                            balAfter = balBefore;
                            if (bCancel)
                            {
                                if (sAction == "Approved") balBefore = Convert.ToString(Convert.ToDecimal(balBefore) - Convert.ToDecimal(hour) - Convert.ToDecimal(day));
                            }
                            else
                            {
                                if (sAction == "Approved") balBefore = Convert.ToString(Convert.ToDecimal(balBefore) + Convert.ToDecimal(hour) + Convert.ToDecimal(day));
                            }
                        }
                        else
                        {
                            // For intermediate actions, cancel_flag "0" marks a pending
                            // cancellation, so the leave is added back. Otherwise it is deducted:
                            // 5 minus 2 days gives 3.
                            if (cancel_flag == "0") balAfter = Convert.ToString(Convert.ToDecimal(balBefore) + Convert.ToDecimal(hour) + Convert.ToDecimal(day));
                            else balAfter = Convert.ToString(Convert.ToDecimal(balBefore) - Convert.ToDecimal(hour) - Convert.ToDecimal(day));
                        }
                    }

                    string totalTaken = "";
                    string totalBalance = "";
                    // Year-end totals always come from the December row of the same year and feed
                    // the "Total Taken/Balance" line.
                    sCondition = "select TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '" + sEmpNo + "' and LEAVE_CODE = '" + leave_code + "' and YEAR = '" + logYear + "' and MONTH = '12'";
                    dtEmpLvtx.Clear();
                    b = DbConn.OpenTable(sCondition, "dtEmpLvtx");
                    dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                    if (!b)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0056");
                        base.CloseDB();
                        return false;
                    }
                    if (dtEmpLvtx.Rows.Count > 0)
                    {
                        DataRow drTable = dtEmpLvtx.Rows[0];
                        totalTaken = drTable["TXTAKE"].ToString().Trim();
                        totalBalance = drTable["TXBALANCE"].ToString().Trim();
                    }
                    #endregion

                    // Rijndael modes "1" and "2" keep oldPass exactly as read. Any other mode
                    // passes it through HexEncrypt before it is placed in the links.
                    if (LoginSession.RijndaelPwdEncrypt == "1" || LoginSession.RijndaelPwdEncrypt == "2")
                    {
                    }
                    else oldPass = Lorrerex.DataUtil.Misc.HexEncrypt(oldPass);

                    #region Subject
                    string SUBJECT = "";
                    // Approved and Rejected use the approval subject, or the cancellation-approval
                    // subject when bCancel is set. A configured template overrides the built-in
                    // text, with <#ACTION>, <#EMP_NAME>, <#DEPARTMENT_CODE> and <#SENT_DATE>
                    // replaced.
                    if (sAction == "Approved" || sAction == "Rejected")
                    {
                        if (bCancel)
                        {
                            SUBJECT = "Leave Cancellation has been " + sAction;
                            if (ELeaveSession.CancelApprSubj != "")
                            {
                                SUBJECT = ELeaveSession.CancelApprSubj;
                                SUBJECT = SUBJECT.Replace("<#ACTION>", sAction);
                                SUBJECT = SUBJECT.Replace("<#EMP_NAME>", emp_name);
                                SUBJECT = SUBJECT.Replace("<#DEPARTMENT_CODE>", EMPND);
                                SUBJECT = SUBJECT.Replace("<#SENT_DATE>", DateTime.Now.ToString("dd-MM-yyyy"));
                            }
                        }
                        else
                        {
                            SUBJECT = "Leave Application of " + emp_name + " has been " + sAction;
                            if (ELeaveSession.ApprSubj != "")
                            {
                                SUBJECT = ELeaveSession.ApprSubj;
                                SUBJECT = SUBJECT.Replace("<#ACTION>", sAction);
                                SUBJECT = SUBJECT.Replace("<#EMP_NAME>", emp_name);
                                SUBJECT = SUBJECT.Replace("<#DEPARTMENT_CODE>", EMPND);
                                SUBJECT = SUBJECT.Replace("<#SENT_DATE>", DateTime.Now.ToString("dd-MM-yyyy"));
                            }
                        }

                        // The suffix marks approvals of auto-approve leave codes. It is added
                        // after any template, so templates cannot remove it.
                        if (autoappr == "1" && sAction == "Approved") SUBJECT += " (Auto Approved)";
                    }
                    else if (sAction == "Cancelled")
                    {
                        SUBJECT = "Online Leave Cancellation";
                        if (ELeaveSession.CancelSubj != "")
                        {
                            SUBJECT = ELeaveSession.CancelSubj;
                            SUBJECT = SUBJECT.Replace("<#EMP_NAME>", emp_name);
                            SUBJECT = SUBJECT.Replace("<#DEPARTMENT_CODE>", EMPND);
                            SUBJECT = SUBJECT.Replace("<#SENT_DATE>", DateTime.Now.ToString("dd-MM-yyyy"));
                        }
                    }
                    else if (sAction == "Withdraw")
                    {
                        SUBJECT = "Online Leave Withdrawal";
                        if (ELeaveSession.WithdrawSubj != "")
                        {
                            SUBJECT = ELeaveSession.WithdrawSubj;
                            SUBJECT = SUBJECT.Replace("<#EMP_NAME>", emp_name);
                            SUBJECT = SUBJECT.Replace("<#DEPARTMENT_CODE>", EMPND);
                            SUBJECT = SUBJECT.Replace("<#SENT_DATE>", DateTime.Now.ToString("dd-MM-yyyy"));
                        }
                    }
                    else
                    {
                        // Intermediate actions such as Recommended or Verified use the
                        // cancellation subject when cancel_flag is "0" and the application subject
                        // otherwise.
                        if (cancel_flag == "0")
                        {
                            SUBJECT = "Online Leave Cancellation";
                            if (ELeaveSession.CancelSubj != "")
                            {
                                SUBJECT = ELeaveSession.CancelSubj;
                                SUBJECT = SUBJECT.Replace("<#EMP_NAME>", emp_name);
                                SUBJECT = SUBJECT.Replace("<#DEPARTMENT_CODE>", EMPND);
                                SUBJECT = SUBJECT.Replace("<#SENT_DATE>", DateTime.Now.ToString("dd-MM-yyyy"));
                            }
                        }
                        else
                        {
                            SUBJECT = "Online Leave Application";
                            if (ELeaveSession.ApplySubj != "")
                            {
                                SUBJECT = ELeaveSession.ApplySubj;
                                SUBJECT = SUBJECT.Replace("<#EMP_NAME>", emp_name);
                                SUBJECT = SUBJECT.Replace("<#DEPARTMENT_CODE>", EMPND);
                                SUBJECT = SUBJECT.Replace("<#SENT_DATE>", DateTime.Now.ToString("dd-MM-yyyy"));
                            }
                        }
                    }
                    #endregion

                    #region Body
                    // sMailCCFont is the second body, used for CC2 recipients and for the employee
                    // copy of intermediate actions. Depending on HidLvMailEnt it is either a
                    // snapshot of BODY or a separately built copy without balance columns.
                    string sMailCCFont = "";
                    string BODY = "<head><style type=text/css>";
                    BODY += "body { font-family:Verdana; font-size:" + ELeaveSession.MailFontSize + "; }";
                    BODY += "</style></head>";
                    BODY += "<body>";
                    BODY += sMsg + "<br>";
                    // The processing line appears only for approval-type actions. Cancelled and
                    // Withdraw omit it.
                    if (sAction == "Approved" || sAction == "Rejected" || sAction == "Recommended" || sAction == "Verified" || sAction == "Endorsed" || sAction == "Finalized") BODY += receiverName + " " + sendername + "<br>";
                    if (ELeaveSession.HidLvMailCom != "1") BODY += LoginSession.Company + " " + LoginSession.Period + "<br>";
                    BODY += "Date Applied: " + date_applied + "<br>";
                    BODY += "Sent Time: " + DateTime.Now.ToShortTimeString() + "<br>";
                    // The heading reflects the request type. A bCancel request says "<ACTION>
                    // CANCELLATION LEAVE". cancel_flag "0" with Cancelled says "CANCELLED LEAVE",
                    // and other actions say "<ACTION> OF CANCELLATION LEAVE".
                    if (bCancel) BODY += "<center><b>" + sAction.ToUpper() + " CANCELLATION LEAVE AS FOLLOWS</b></center>";
                    else
                    {
                        if (cancel_flag == "0")
                        {
                            if (sAction == "Cancelled") BODY += "<center><b>" + sAction.ToUpper() + " LEAVE AS FOLLOWS</b></center>";
                            else BODY += "<center><b>" + sAction.ToUpper() + " OF CANCELLATION LEAVE AS FOLLOWS</b></center>";
                        }
                        else
                        {
                            BODY += "<center><b>" + sAction.ToUpper() + " LEAVE AS FOLLOWS</b></center>";
                        }
                    }

                    BODY += "<table width=100% border=1 style=font-size:" + ELeaveSession.MailTblSize + "><tr bgcolor=#fdd882>";
                    BODY += "<td>LEAVE";
                    BODY += "<td>START DATE";
                    BODY += "<td>DAY";
                    if (ELeaveSession.HidHour != "1") BODY += "<td>HOUR";
                    // The time range column appears when SelectTime is "1", or when SelectTime is
                    // a comma list containing the page's selected leave code. The value comes from
                    // ddlLeaveCode on the page, not from this record's leave_code.
                    if (ELeaveSession.SelectTime == "1" || Lorrerex.DataUtil.Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
                        BODY += "<td>TIME RANGE";
                    BODY += "<td>END DATE";
                    BODY += "<td>AM/PM";

                    // HidLvMailEnt "1" hides the balance columns from everyone. Mode "2" takes the
                    // header for the CC body before the balance headers are added, so only the
                    // main mail shows balances. Any other value shows them to all.
                    if (ELeaveSession.HidLvMailEnt == "1")
                    { // hide entitlement from email
                    }
                    else if (ELeaveSession.HidLvMailEnt == "2")
                    { // copy mail without entitlement
                        sMailCCFont = BODY;

                        BODY += "<td>BALANCE BEFORE";
                        BODY += "<td>BALANCE AFTER";
                    }
                    else
                    {
                        BODY += "<td>BALANCE BEFORE";
                        BODY += "<td>BALANCE AFTER";
                    }

                    BODY += "<tr><td>" + desc;
                    BODY += "<td>" + from_date;
                    if (ELeaveSession.SelectTime == "2" && timein != "")
                        BODY += " " + timein;
                    BODY += "<td>" + day;
                    if (ELeaveSession.HidHour != "1") BODY += "<td>" + hour;
                    if (ELeaveSession.SelectTime == "1" || Lorrerex.DataUtil.Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
                        BODY += "<td>" + timein + " - " + timeout;
                    BODY += "<td>" + to_date;
                    if (ELeaveSession.SelectTime == "2" && timeout != "")
                        BODY += " " + timeout;
                    BODY += "<td>" + ampm;

                    // The data row is also appended to sMailCCFont. In modes other than "2",
                    // sMailCCFont is overwritten with BODY a few lines later, so this copy matters
                    // only in mode "2".
                    sMailCCFont += "<tr><td>" + desc;
                    sMailCCFont += "<td>" + from_date;
                    if (ELeaveSession.SelectTime == "2" && timein != "")
                        sMailCCFont += " " + timein;
                    sMailCCFont += "<td>" + day;
                    if (ELeaveSession.HidHour != "1") sMailCCFont += "<td>" + hour;
                    if (ELeaveSession.SelectTime == "1" || Lorrerex.DataUtil.Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
                        sMailCCFont += "<td>" + timein + " - " + timeout;
                    sMailCCFont += "<td>" + to_date;
                    if (ELeaveSession.SelectTime == "2" && timeout != "")
                        sMailCCFont += " " + timeout;
                    sMailCCFont += "<td>" + ampm;

                    if (ELeaveSession.HidLvMailEnt == "1")
                    {
                        BODY += "</tr></table><br>";
                        sMailCCFont = BODY;
                    }
                    else if (ELeaveSession.HidLvMailEnt == "2")
                    {
                        BODY += "<td>" + balBefore;
                        // The after-balance column shows balAfter only for the listed actions.
                        // Rejected and Withdraw show balBefore in both columns.
                        if (sAction == "Approved" || sAction == "Recommended" || sAction == "Verified" || sAction == "Endorsed" || sAction == "Finalized" || sAction == "Cancelled")
                            BODY += "<td>" + balAfter;
                        else BODY += "<td>" + balBefore;
                        BODY += "</tr></table><br>";

                        sMailCCFont += "</tr></table><br>";

                        if (!string.IsNullOrEmpty(sPeriodText))
                        {
                            BODY += "Above balance is calculated based " + sPeriodText + "<p>";
                        }
                    }
                    else
                    {
                        BODY += "<td>" + balBefore;
                        if (sAction == "Approved" || sAction == "Recommended" || sAction == "Verified" || sAction == "Endorsed" || sAction == "Finalized" || sAction == "Cancelled")
                            BODY += "<td>" + balAfter;
                        else BODY += "<td>" + balBefore;
                        BODY += "</tr></table><br>";

                        if (!string.IsNullOrEmpty(sPeriodText)) BODY += "Above balance is calculated based " + sPeriodText + "<p>";
                        sMailCCFont = BODY;
                    }

                    #region Detail
                    if (ELeaveSession.MailDtl == "1")
                    {
                        BODY += dtTb;
                        sMailCCFont += dtTb;
                    }
                    #endregion

                    // The reference and reason lines go to both bodies. Approval-type actions also
                    // carry the supervisor's REMARKS2 reason.
                    BODY += refNoText + " " + reference + "<br>";
                    sMailCCFont += refNoText + " " + reference + "<br>";
                    if (sAction == "Approved" || sAction == "Recommended" || sAction == "Verified" || sAction == "Endorsed" || sAction == "Finalized" || sAction == "Rejected")
                    {
                        BODY += reasonText + " " + remarks + "<br>";
                        BODY += "Reason From Sup: " + remarks2 + "<p>";
                        sMailCCFont += reasonText + " " + remarks + "<br>";
                        sMailCCFont += "Reason From Sup: " + remarks2 + "<p>";
                    }
                    else
                    {
                        BODY += reasonText + " " + remarks + "<p>";
                        sMailCCFont += reasonText + " " + remarks + "<p>";
                    }

                    // The balance summary uses the after value only for Approved. Every other
                    // action reports the before value.
                    string balShown = balBefore;
                    if (sAction == "Approved") balShown = balAfter;
                    if (ELeaveSession.HidLvMailEnt != "1")
                    {
                        if (balBefore != "")
                        {
                            string balText1 = "Staff balance entitlement";
                            if (ELeaveSession.MailBalText1 != "") balText1 = ELeaveSession.MailBalText1;
                            string balText2 = "Total Taken/Balance @ 31 Dec";
                            if (ELeaveSession.MailBalText2 != "") balText2 = ELeaveSession.MailBalText2;
                            // Leave codes in the CalYearLv list can use their own balance
                            // captions. These apply only when those settings are non-empty.
                            if (Lorrerex.DataUtil.Str.Contains(ELeaveSession.CalYearLv, leave_code, ','))
                            {
                                if (ELeaveSession.MailYBalText1 != "") balText1 = ELeaveSession.MailYBalText1;
                                if (ELeaveSession.MailYBalText2 != "") balText2 = ELeaveSession.MailYBalText2;
                            }
                            string hourText = "/hour";
                            if (ELeaveSession.HidHour == "1") hourText = "";

                            // HidLvMailBal "1" shows no summary, "0" shows both lines, "2" shows
                            // only the year-end totals, and any other value shows only the current
                            // balance line. These lines go into BODY alone, never into the CC
                            // body.
                            if (ELeaveSession.HidLvMailBal == "1")
                            {
                            }
                            else if (ELeaveSession.HidLvMailBal == "0")
                            {
                                BODY += "<b>" + balText1 + sPeriodText + " = " + balShown + " day" + hourText + "(s)</b><br>";
                                BODY += "<b>" + balText2 + " = " + totalTaken + "/" + totalBalance + " day" + hourText + "(s)</b>";
                            }
                            else if (ELeaveSession.HidLvMailBal == "2") BODY += "<b>" + balText2 + " = " + totalTaken + "/" + totalBalance + " day" + hourText + "(s)</b>";
                            else BODY += "<b>" + balText1 + sPeriodText + " = " + balShown + " day" + hourText + "(s)</b>";
                        }
                    }

                    #region Travel Info
                    // Travel rows are read only when a travel leave code is configured and
                    // TravelForm is not "1". The query filters by leave id, so leaves with no
                    // travel rows add nothing.
                    if (ELeaveSession.TravelLvCode != "")
                    {
                        if (ELeaveSession.TravelForm == "1")
                        {
                        }
                        else
                        {
                            sCondition = "select TRAVELDATE,TRAVELPLACE,TRAVELINFO,TRAVELADDR,TRAVELPHONE from LEAVETRAVELINFO where ID = " + sId.ToString() + " order by TRAVELID";
                            b = DbConn.OpenTable(sCondition, "dtLeaveTravelInfo");
                            DataTable dtLeaveTravelInfo = DbConn.dbDataSet.Tables["dtLeaveTravelInfo"];
                            if (!b)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0057");
                                base.CloseDB();
                                return false;
                            }

                            int iTravel = 0;
                            bool bTravel = false;
                            foreach (DataRow drTravel in dtLeaveTravelInfo.Rows)
                            {
                                // The table header is written once, on the first row. bTravel then
                                // makes sure the table is closed only when at least one row was
                                // written.
                                if (iTravel == 0)
                                {
                                    bTravel = true;
                                    BODY += "<p><u><h3>Travel Info</h3></u><table width=100% border=1><tr bgcolor=#fdd882>";
                                    BODY += "<td>Date";
                                    BODY += "<td>Place";
                                    BODY += "<td>Flight Info";
                                    BODY += "<td>Address";
                                    BODY += "<td>Contact No.";
                                    sMailCCFont += "<p><u><h3>Travel Info</h3></u><table width=100% border=1><tr bgcolor=#fdd882>";
                                    sMailCCFont += "<td>Date";
                                    sMailCCFont += "<td>Place";
                                    sMailCCFont += "<td>Flight Info";
                                    sMailCCFont += "<td>Address";
                                    sMailCCFont += "<td>Contact No.";
                                }
                                BODY += "<tr><td>" + drTravel["TRAVELDATE"].ToString().Trim();
                                BODY += "<td>" + drTravel["TRAVELPLACE"].ToString().Trim();
                                BODY += "<td>" + drTravel["TRAVELINFO"].ToString().Trim();
                                BODY += "<td>" + drTravel["TRAVELADDR"].ToString().Trim();
                                BODY += "<td>" + drTravel["TRAVELPHONE"].ToString().Trim();
                                sMailCCFont += "<tr><td>" + drTravel["TRAVELDATE"].ToString().Trim();
                                sMailCCFont += "<td>" + drTravel["TRAVELPLACE"].ToString().Trim();
                                sMailCCFont += "<td>" + drTravel["TRAVELINFO"].ToString().Trim();
                                sMailCCFont += "<td>" + drTravel["TRAVELADDR"].ToString().Trim();
                                sMailCCFont += "<td>" + drTravel["TRAVELPHONE"].ToString().Trim();
                                iTravel++;
                            }
                            if (bTravel)
                            {
                                BODY += "</tr></table>";
                                sMailCCFont += "</tr></table>";
                            }
                        }
                    }
                    #endregion

                    if (attachment != "")
                    {
                        BODY += "<p>There is a supporting document attached with the application.";
                        if (ELeaveSession.AttachURL == "1")
                        {
                            // ZIP attachments are linked through GenerateDownloadUrl. Other files
                            // link straight to the eLeave/Upload folder under webServer. Without
                            // AttachURL only the sentence is added.
                            if (attachment.ToUpper().Contains(".ZIP"))
                            {
                                BODY += " <a href=\"" + webServer + @"/" + PathUtil.GetSolutionName() + @"/" + GenerateDownloadUrl(attachment) + "\">" + ELeaveSession.AttachURLDesc + "</a>";
                            }
                            else
                            {
                                BODY += " <a href=\"" + webServer + @"/" + PathUtil.GetSolutionName() + @"/eLeave/Upload/" + attachment + "\">" + ELeaveSession.AttachURLDesc + "</a>";
                            }
                        }
                    }

                    // These notes can appear only for the intermediate actions, Cancelled and
                    // Withdraw, because the Approved and Rejected branch resets both flags.
                    if (bSup2 && ELeaveSession.HidStinMsg != "1")
                        BODY += "<p>Note: You are receiving this email because you are the stand-in supervisor of this employee. This record only appears in your inbox during the leave period of the original supervisor.";
                    if (bDelegate)
                        BODY += "<p>Note: You are receiving this email because you are assigned as the backup supervisor.";
                    // The CC body always ends with a note, either CcNote or the default "This is a
                    // Cc email." text.
                    if (ELeaveSession.CcNote != "")
                        sMailCCFont += ELeaveSession.CcNote;
                    else
                        sMailCCFont += "<p>Note: This is a Cc email.";

                    // Any non-empty HidCcReason removes the reason lines from the CC body by exact
                    // text replacement, so this relies on the same label text and line endings
                    // used when they were appended.
                    if (ELeaveSession.HidCcReason != "")
                    {
                        sMailCCFont = sMailCCFont.Replace(reasonText + " " + remarks + "<br>", "<br>");
                        sMailCCFont = sMailCCFont.Replace("Reason From Sup: " + remarks2 + "<p>", "<p>");
                    }

                    // Action links are added only for mails that go to an approver: intermediate
                    // approvals, Cancelled, and Withdraw when WithdrawAppr is "1".
                    if (sAction == "Recommended" || sAction == "Verified" || sAction == "Endorsed" || sAction == "Finalized" || sAction == "Cancelled" || (sAction == "Withdraw" && ELeaveSession.WithdrawAppr == "1"))
                    {
                        // The company name is adapted for query strings: '&' becomes "-n-", and
                        // the parentheses become %28 and %29. For a name like "A#B", hashChar is 1
                        // and firstPwd is "AB". The index is taken after the other replacements
                        // and only for the first '#', but every '#' is removed.
                        string firstPwd = LoginSession.Company;
                        if (firstPwd.Contains("&")) firstPwd = firstPwd.Replace("&", "-n-");
                        firstPwd = firstPwd.Contains("(") ? firstPwd.Replace("(", "%28") : firstPwd;
                        firstPwd = firstPwd.Contains(")") ? firstPwd.Replace(")", "%29") : firstPwd;

                        int hashChar = firstPwd.IndexOf('#');
                        if (firstPwd.Contains("#")) firstPwd = firstPwd.Replace("#", "");

                        // There are three link styles, tried in order. MailQLink builds
                        // redirect.aspx links carrying emp, p, company, period and cycle.
                        // MailALinkText builds login or template URLs. Otherwise the body gets a
                        // POST form.
                        if (ELeaveSession.MailQLink != "")
                        {
                            string submitValue = "&emp=" + approverCode + "&p=" + oldPass + "&access=SupervisorCode&company=" + firstPwd + "&logcompany=" + firstPwd;
                            submitValue = submitValue + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle;
                            string submitValueHash = string.Empty;
                            if (LoginSession.OldLogin == "1") submitValueHash = "&link=1";

                            if (hashChar >= 0)
                                submitValueHash += "&hash=" + hashChar.ToString();

                            // The inbox link adds link=1 for OldLogin and the hash index when the
                            // company name had a '#'.
                            BODY += "<p><a href=\"" + webServer + @"/" + PathUtil.GetSolutionName() + @"/redirect.aspx?eapplication=eLeave&supinbox=1" + submitValueHash + submitValue + "\">" + ELeaveSession.MailQLink + "</a>";

                            // Approve and Reject links open Lv-CheckLeave for this leave id.
                            // autoClose is added from MailApprMth or MailRjctMth only when those
                            // are set.
                            if (ELeaveSession.MailAppr != "")
                            {
                                submitValue = "&emp=" + approverCode + "&access=sup&company=" + firstPwd + "&logcompany=" + firstPwd;
                                submitValue = submitValue + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + oldPass + "&goto=Lv-CheckLeave&lvid=" + sId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth))
                                    submitValue = submitValue + "&autoClose=" + ELeaveSession.MailApprMth;

                                BODY += "<p><p><a href=\"" + webServer + @"/" + PathUtil.GetSolutionName() + @"/redirect.aspx?eapplication=eLeave&trans=Approve" + submitValueHash + submitValue + "\">" + ELeaveSession.MailAppr + "</a>";
                            }

                            if (ELeaveSession.MailRjct != "")
                            {
                                submitValue = "&emp=" + approverCode + "&access=sup&company=" + firstPwd + "&logcompany=" + firstPwd;
                                submitValue = submitValue + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + oldPass + "&goto=Lv-CheckLeave&lvid=" + sId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth))
                                    submitValue = submitValue + "&autoClose=" + ELeaveSession.MailRjctMth;

                                BODY += "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + webServer + @"/" + PathUtil.GetSolutionName() + @"/redirect.aspx?eapplication=eLeave&trans=Reject" + submitValueHash + submitValue + "\">" + ELeaveSession.MailRjct + "</a>";
                            }

                            // The second-domain set repeats the links on webServer2. Its approve
                            // and reject links open Lv-ViewLeave instead of Lv-CheckLeave.
                            if (ELeaveSession.MailQLink2 != "")
                            {
                                submitValue = "&emp=" + approverCode + "&p=" + oldPass + "&access=SupervisorCode&company=" + firstPwd + "&logcompany=" + firstPwd;
                                submitValue = submitValue + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle;

                                BODY += "<p><p><a href=\"" + webServer2 + @"/" + PathUtil.GetSolutionName() + @"/redirect.aspx?eapplication=eLeave&supinbox=1" + submitValueHash + submitValue + "\">" + ELeaveSession.MailQLink2 + "</a>";

                                if (ELeaveSession.MailAppr != "")
                                {
                                    submitValue = "&emp=" + approverCode + "&access=sup&company=" + firstPwd + "&logcompany=" + firstPwd;
                                    submitValue = submitValue + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + oldPass + "&goto=Lv-ViewLeave&lvid=" + sId;
                                    if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth))
                                        submitValue = submitValue + "&autoClose=" + ELeaveSession.MailApprMth;

                                    BODY += "<p><p><a href=\"" + webServer2 + @"/" + PathUtil.GetSolutionName() + @"/redirect.aspx?eapplication=eLeave&trans=Approve" + submitValueHash + submitValue + "\">" + ELeaveSession.MailAppr + "</a>";
                                }

                                if (ELeaveSession.MailRjct != "")
                                {
                                    submitValue = "&emp=" + approverCode + "&access=sup&company=" + firstPwd + "&logcompany=" + firstPwd;
                                    submitValue = submitValue + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + oldPass + "&goto=Lv-ViewLeave&lvid=" + sId;
                                    if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth))
                                        submitValue = submitValue + "&autoClose=" + ELeaveSession.MailRjctMth;

                                    BODY += "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + webServer2 + @"/" + PathUtil.GetSolutionName() + @"/redirect.aspx?eapplication=eLeave&trans=Reject" + submitValueHash + submitValue + "\">" + ELeaveSession.MailRjct + "</a>";
                                }
                            }

                            BODY += "<p>- For security concern, please do not forward this email.";
                        }
                        else if (ELeaveSession.MailALinkText != "")
                        {
                            // MailALink and MailALink2 are path templates appended to the solution
                            // root, with <#SUP_NO> replaced by the approver code. When unset they
                            // point to Login.aspx.
                            string url = "/" + PathUtil.GetSolutionName();
                            string url2 = "/" + PathUtil.GetSolutionName();
                            if (!string.IsNullOrEmpty(ELeaveSession.MailALink))
                            {
                                url += ELeaveSession.MailALink;
                                url = url.Replace("<#SUP_NO>", approverCode);
                            }
                            else url += "/Login.aspx";

                            if (!string.IsNullOrEmpty(ELeaveSession.MailALink2))
                            {
                                url2 += ELeaveSession.MailALink2;
                                url2 = url2.Replace("<#SUP_NO>", approverCode);
                            }
                            else url2 += "/Login.aspx";

                            // AD sign-on
                            if (ConfigurationManager.AppSettings["ADSignOn"] != null &&
                                ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1")
                            {
                                url = "/" + PathUtil.GetSolutionName() + "/ADLogin.aspx?company=" + firstPwd +
                                      "&eapplication=eLeave&goto=SupInbox&ocompany=" + localCompany;

                                if (!string.IsNullOrEmpty(localCompany))
                                    url = url + "&crosscompany=" + localCompany + "&empid=" + approverCode;

                                if (hashChar >= 0)
                                    url = url + "&hash=" + hashChar.ToString();
                            }

                            // Old-style sessions override the first URL with the fixed
                            // /ehr/index.html path.
                            if (LoginSession.Style == "old" || LoginSession.OldLogin == "1")
                                url = "/ehr/index.html";

                            BODY += "<p><a href=\"" + webServer + url + "\">" + ELeaveSession.MailALinkText + "</a>";
                            if (ELeaveSession.MailAppr != "")
                            {
                                string submitValue = "&emp=" + approverCode + "&access=sup&company=" + firstPwd + "&logcompany=" + firstPwd;
                                submitValue = submitValue + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + oldPass + "&goto=Lv-CheckLeave&lvid=" + sId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth))
                                    submitValue = submitValue + "&autoClose=" + ELeaveSession.MailApprMth;

                                // In this style the approve and reject links do not carry the
                                // link=1 or hash parameters that the MailQLink style adds.
                                BODY += "<p><p><a href=\"" + webServer + @"/" + PathUtil.GetSolutionName() + @"/redirect.aspx?eapplication=eLeave&trans=Approve" + submitValue + "\">" + ELeaveSession.MailAppr + "</a>";
                            }

                            if (ELeaveSession.MailRjct != "")
                            {
                                string submitValue = "&emp=" + approverCode + "&access=sup&company=" + firstPwd + "&logcompany=" + firstPwd;
                                submitValue = submitValue + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + oldPass + "&goto=Lv-CheckLeave&lvid=" + sId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth))
                                    submitValue = submitValue + "&autoClose=" + ELeaveSession.MailRjctMth;

                                BODY += "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + webServer + @"/" + PathUtil.GetSolutionName() + @"/redirect.aspx?eapplication=eLeave&trans=Reject" + submitValue + "\">" + ELeaveSession.MailRjct + "</a>";
                            }

                            if (ELeaveSession.MailALinkText2 != "")
                            {
                                BODY += "<p><p><a href=\"" + webServer2 + url2 + "\">" + ELeaveSession.MailALinkText2 + "</a>";

                                if (ELeaveSession.MailAppr != "")
                                {
                                    string submitValue = "&emp=" + approverCode + "&access=sup&company=" + firstPwd + "&logcompany=" + firstPwd;
                                    submitValue = submitValue + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + oldPass + "&goto=Lv-CheckLeave&lvid=" + sId;
                                    if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth))
                                        submitValue = submitValue + "&autoClose=" + ELeaveSession.MailApprMth;

                                    BODY += "<p><p><a href=\"" + webServer2 + @"/" + PathUtil.GetSolutionName() + @"/redirect.aspx?eapplication=eLeave&trans=Approve" + submitValue + "\">" + ELeaveSession.MailAppr + "</a>";
                                }

                                if (ELeaveSession.MailRjct != "")
                                {
                                    string submitValue = "&emp=" + approverCode + "&access=sup&company=" + firstPwd + "&logcompany=" + firstPwd;
                                    submitValue = submitValue + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + oldPass + "&goto=Lv-CheckLeave&lvid=" + sId;
                                    if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth))
                                        submitValue = submitValue + "&autoClose=" + ELeaveSession.MailRjctMth;

                                    BODY += "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + webServer2 + @"/" + PathUtil.GetSolutionName() + @"/redirect.aspx?eapplication=eLeave&trans=Reject" + submitValue + "\">" + ELeaveSession.MailRjct + "</a>";
                                }
                            }
                        }
                        else
                        {
                            // The fallback form posts to the CGI redirect with the raw company
                            // name. logcompany is taken from the session when set. With MailBLink,
                            // oldPass goes in as a hidden field; otherwise the reader must type a
                            // password.
                            BODY += "<form action=\"" + webServer + @"/" + PathUtil.GetSolutionName() + @"/eLeave/cgi/eleave.exe/redirect"" target=_blank method=post>";
                            BODY += "<input type=hidden name=emp value=" + approverCode + ">";
                            BODY += "<input type=hidden name=company value=" + LoginSession.Company + ">";
                            string logCompany = LoginSession.Company;
                            if (Session["logcompany"] != null) logCompany = LoginSession.LogCompany;
                            BODY += "<input type=hidden name=logcompany value=" + logCompany + ">";
                            BODY += "<input type=hidden name=logperiod value=" + LoginSession.Period + ">";
                            BODY += "<input type=hidden name=logcycle value=" + LoginSession.Cycle + ">";
                            if (ELeaveSession.MailBLink != "")
                                BODY += ELeaveSession.MailBLink + " <input type=hidden name=p value=" + oldPass + "><input type=submit value=\"-->\">";
                            else
                                BODY += "Password <input type=password name=p><input type=submit value=\"-->\">";
                            BODY += "</form>";
                        }
                    }

                    if (ELeaveSession.MailMessage != "") BODY += "<p>" + ELeaveSession.MailMessage;

                    BODY += "</body></html>";
                    #endregion

                    // GetDRCode reads HR_ALERT, CCEMP and CCEMP2 for the company and scheme shown
                    // in the page labels and this leave code. Without a row, none of the three
                    // extra CC sources apply.
                    DataTable dtCode = new DataTable();
                    int dtCodeNoOfRow = 0;

                    objLeaveClass.Company = lblEntpCategory1.Text;
                    objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
                    objLeaveClass.LeaveCode = leave_code;
                    objLeaveClass.Field = " HR_ALERT,CCEMP,CCEMP2 ";
                    if (!adpLeave.GetDRCode(ref DbConn, ref dtCode, objLeaveClass, ref dtCodeNoOfRow))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0058");
                        base.CloseDB();
                        return false;
                    }
                    if (dtCode.Rows.Count > 0)
                    {
                        DataRow dtCodeRow = dtCode.Rows[0];
                        HR_ALERT = dtCodeRow["HR_ALERT"].ToString();
                        CCEMP = dtCodeRow["CCEMP"].ToString().Trim();
                        CCEMP2 = dtCodeRow["CCEMP2"].ToString().Trim();
                    }

                    #region MAIL
                    MAIL.From = FROM;
                    MAIL.To = TO;
                    // The CC list built earlier, which includes EMAIL_CC, joins the outgoing CC
                    // only when APRROVED is set and the action is not Cancelled or an intermediate
                    // approval.
                    if (!string.IsNullOrEmpty(CC))
                    {
                        if (approved != "" && sAction != "Cancelled" && sAction != "Recommended" && sAction != "Verified" && sAction != "Endorsed" && sAction != "Finalized")
                        {
                            if (!Lorrerex.DataUtil.Str.Contains(sMailCC, CC, ';'))
                            {
                                if (sMailCC != "") sMailCC = sMailCC + ";" + CC; else sMailCC = CC;
                            }
                        }
                    }

                    if (HR_ALERT == "1")
                    {
                        // The HR copy needs HR_ALERT "1", a set APRROVED, an action other than
                        // Cancelled, and cancel_flag not "0". A department-specific E_SETUP0 value
                        // named "<DEPT>_hr_email" overrides the session HREmail.
                        if (approved != "" && sAction != "Cancelled" && cancel_flag != "0")
                        {
                            string HR_USERLOGIN = ELeaveSession.HREmail;

                            sCondition = "select VALUE from E_SETUP0 where CATEGORY = 'eLeave' and PARAM = '" + EMPND + "_hr_email'";
                            b = DbConn.OpenTable(sCondition, "dtESetup0");
                            DataTable dtESetup0 = DbConn.dbDataSet.Tables["dtESetup0"];
                            if (!b)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0059");
                                base.CloseDB();
                                return false;
                            }
                            if (dtESetup0.Rows.Count > 0)
                            {
                                DataRow drESetup0 = dtESetup0.Rows[0];
                                HR_USERLOGIN = drESetup0["VALUE"].ToString().Trim();
                            }

                            if (!string.IsNullOrEmpty(HR_USERLOGIN))
                            {
                                if (!Lorrerex.DataUtil.Str.Contains(sMailCC, HR_USERLOGIN, ';'))
                                {
                                    if (sMailCC == "") sMailCC = HR_USERLOGIN; else sMailCC = sMailCC + ";" + HR_USERLOGIN;
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(CCEMP))
                    {
                        if (approved != "" && sAction != "Cancelled" && sAction != "Recommended" && sAction != "Verified" && sAction != "Endorsed" && sAction != "Finalized")
                        {
                            // CCEMP holds employee numbers separated by ';' or ','. "A;B" becomes
                            // "A,B" and then the list ('A','B'), and each address found is
                            // appended once.
                            CCEMP = CCEMP.Replace(";", ",");
                            sCondition = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO in ('" + CCEMP.Replace(",", "','") + "')";
                            dtEmployee.Clear();
                            b = DbConn.OpenTable(sCondition, "dtEmployee");
                            dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                            if (!b)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0061");
                                base.CloseDB();
                                return false;
                            }
                            foreach (DataRow dr in dtEmployee.Rows)
                            {
                                sCcEmpEmail = dr["EMAIL_AC_NO"].ToString().Trim();
                                if (!string.IsNullOrEmpty(sCcEmpEmail))
                                {
                                    if (!Lorrerex.DataUtil.Str.Contains(sMailCC, sCcEmpEmail, ';'))
                                    {
                                        if (sMailCC == "") sMailCC = sCcEmpEmail; else sMailCC = sMailCC + ";" + sCcEmpEmail;
                                    }
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(CCEMP2))
                    {
                        // CCEMP2 recipients are copied only on an approval that brings the balance
                        // to exactly "0". The comparison is on text, so balAfter must read "0" and
                        // differ from balBefore.
                        if (sAction == "Approved")
                        {
                            if (balAfter == "0" && balBefore != balAfter)
                            {
                                CCEMP2 = CCEMP2.Replace(";", ",");
                                sCondition = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO in ('" + CCEMP2.Replace(",", "','") + "')";
                                dtEmployee.Clear();
                                b = DbConn.OpenTable(sCondition, "dtEmployee");
                                dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                                if (!b)
                                {
                                    MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0062");
                                    base.CloseDB();
                                    return false;
                                }
                                foreach (DataRow dr in dtEmployee.Rows)
                                {
                                    sCcEmp2Email = dr["EMAIL_AC_NO"].ToString().Trim();
                                    if (!string.IsNullOrEmpty(sCcEmp2Email))
                                    {
                                        if (!Lorrerex.DataUtil.Str.Contains(sMailCC, sCcEmp2Email, ';'))
                                        {
                                            if (sMailCC == "") sMailCC = sCcEmp2Email; else sMailCC = sMailCC + ";" + sCcEmp2Email;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (sAction == "Approved")
                    {
                        // On approval, the login user's approved supervisor CC group is added,
                        // excluding members the termination query filters out. A LINKNO that
                        // matches no employee but contains '@' is used directly as an address.
                        sCondition = "select EMPCCGRP.LINKNO,EMPLOYEE.EMAIL_AC_NO from EMPCCGRP left join EMPLOYEE on EMPLOYEE.EMP_NO = EMPCCGRP.LINKNO where ROLE = 'SUP' and EMPNO = '" + LoginSession.EmpNo + "' and " + adpLeave.GetTerminationQuery(DateTime.Now.ToString("yyyy-MM-dd")) + " and APPROVE = 'T' order by LINKNO";
                        b = DbConn.OpenTable(sCondition, "dtEmpCcGrp_Employee");
                        DataTable dtEmpCcGrp = DbConn.dbDataSet.Tables["dtEmpCcGrp_Employee"];
                        if (!b)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0063");
                            base.CloseDB();
                            return false;
                        }

                        foreach (DataRow emp in dtEmpCcGrp.Rows)
                        {
                            string supervisor_emp2 = emp["EMAIL_AC_NO"].ToString().Trim();
                            if (supervisor_emp2 == "" && emp["LINKNO"].ToString().Trim().Contains("@")) supervisor_emp2 = emp["LINKNO"].ToString().Trim();

                            if (supervisor_emp2 != "")
                            {
                                if (!Lorrerex.DataUtil.Str.Contains(sMailCC, supervisor_emp2, ';'))
                                {
                                    if (sMailCC == "") sMailCC = supervisor_emp2; else sMailCC = sMailCC + ";" + supervisor_emp2;
                                }
                            }
                        }
                    }

                    // With CcSupIsOnLv "1", the delegate found by GetOnLeaveSupervisor is copied.
                    // GetEmpEmail is given both connections so the delegate's address can be found
                    // locally or cross-company.
                    if (ELeaveSession.CcSupIsOnLv == "1")
                    {
                        if (sDelegate != "")
                        {
                            string strEmailDel = string.Empty;
                            if (!adpLeave.GetEmpEmail(ref DbConn, ref CrossDbConn, sDelegate, out strEmailDel))
                            {
                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                base.CloseDB();
                                return false;
                            }

                            if (!string.IsNullOrEmpty(strEmailDel))
                            {
                                if (!Lorrerex.DataUtil.Str.Contains(sMailCC, strEmailDel, ';'))
                                {
                                    if (sMailCC == "") sMailCC = strEmailDel; else sMailCC = sMailCC + ";" + strEmailDel;
                                }
                            }
                        }
                    }

                    // In these modes every CC address moves into CC2, so the main mail has no Cc.
                    // Those readers get the separate CC-body mail instead.
                    if (ELeaveSession.HidLvMailEnt == "2" || ELeaveSession.SepMailCc == "1")
                    {
                        if (CC2 != "") CC2 = CC2 + ";" + sMailCC; else CC2 = sMailCC;
                        sMailCC = "";
                    }

                    MAIL.Subject = SUBJECT;
                    MAIL.Body = BODY;
                    MAIL.Cc = sMailCC;

                    // CC2 is rebuilt from addresses that are not already in the outgoing CC, and
                    // each one gets a trailing ';'. For example, "a;;b" with an empty CC list
                    // becomes "a;b;", because the empty entry matches the single empty item from
                    // splitting an empty string.
                    if (CC2 != "")
                    {
                        List<string> CCtbl = sMailCC.Split(';').ToList();
                        List<string> CC2tbl = CC2.Split(';').ToList();
                        CC2 = "";
                        foreach (string sMail in CC2tbl)
                        {
                            if (!CCtbl.Contains(sMail))
                                CC2 = CC2 + sMail + ";";
                        }
                    }

                    // With MailAttachment "1", the HTML body is written to the report folder and
                    // attached, and the main body becomes a one-line pointer. The CC body keeps
                    // the full HTML and is sent without the attachment.
                    if (ELeaveSession.MailAttachment == "1")
                    {
                        StreamWriter oWriter = new StreamWriter(attachLocation + attachFileName);
                        oWriter.Write(MAIL.Body);
                        oWriter.Close();
                        MailAttachment attach = new MailAttachment(attachLocation + attachFileName);
                        MAIL.Attachments.Add(attach);
                        MAIL.Body = "Please find the attachment for leave details.";
                    }

                    // Nothing is sent without a main recipient. The SMS queueing and the MAILLOG
                    // insert below still run in that case.
                    if (TO != null && TO != "")
                    {
                        // The exclude list is compared with the whole TO string. A match returns
                        // true at once, with no send, no SMS and no MAILLOG row.
                        if (!string.IsNullOrEmpty(ELeaveSession.ExcludeEmail))
                        {
                            string[] str = ELeaveSession.ExcludeEmail.Split(',');
                            for (int i = 0; i < str.Length; i++)
                            {
                                if (TO == str[i])
                                {
                                    return true;
                                }
                            }
                        }

                        if (ELeaveSession.StoreEmail == "1")
                        {
                            // StoreEmail "1" saves the mail in the EMAIL table instead of sending
                            // it. MAIL_ID is the yyMMddhhmmss timestamp (12-hour clock) followed
                            // by the leave id. No employee copy or CC2 mail is produced on this
                            // path.
                            sCondition = "insert into EMAIL (MAIL_ID,MAIL_FROM,MAIL_TO,MAIL_CC,MAIL_SUBJECT,MAIL_BODY) values ('" + DateTime.Now.ToString("yyMMddhhmmss") + sId + "','" + (MAIL.From ?? "").Replace("'", "''") + "','" + (MAIL.To ?? "").Replace("'", "''") + "','" + (MAIL.Cc ?? "").Replace("'", "''") + "','" + (MAIL.Subject ?? "").Replace("'", "''") + "','" + (MAIL.Body ?? "").Replace("'", "''") + "')";
                            b = DbConn.ExecuteNonQuery(sCondition, false);
                            if (!b)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0064");
                                base.CloseDB();
                                return false;
                            }
                            ACTION = "Stored";
                        }
                        else
                        {
                            if (ELeaveSession.StoreEmail == "2")
                            {
                                // StoreEmail "2" keeps an HTML copy in the EMAIL folder and then
                                // still sends. The name has one-second resolution, so a name
                                // already taken makes the loop retry until the next second gives a
                                // free one.
                                while (true)
                                {
                                    string sFileName = sEmpNo + "_" + leave_code + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + sAction + ".html";
                                    sFileName = sFileName.Replace("'", "");
                                    sFileName = sFileName.Replace("/", "");
                                    sFileName = sFileName.Replace(@"\", "");
                                    sFileName = Server.MapPath(".") + @"\EMAIL\" + sFileName;

                                    if (!File.Exists(sFileName))
                                    {
                                        using (StreamWriter oWriter = new StreamWriter(sFileName))
                                        {
                                            oWriter.Write(BODY);
                                            oWriter.Close();
                                        }
                                        break;
                                    }
                                }
                            }

                            if (ELeaveSession.SMTPType == "mailbee")
                            {
                                // For the Email wrapper path, the SMTP settings and message fields
                                // are copied into the parameter object. Failures from Send do not
                                // stop the method; they only set ACTION and errmsg for the log
                                // row.
                                Email.Parameter p = new Email.Parameter();
                                p.DbConn = DbConn;
                                p.MailServerIP = SMTPServer;
                                if (ELeaveSession.SMTPPort != "") p.MailServerPort = ELeaveSession.SMTPPort;
                                if (ELeaveSession.SMTPSSL == "1") p.EnableSSL = true;
                                if (ELeaveSession.SMTPAuth == "1" || ELeaveSession.SMTPAuth == "2") p.EnableAuthentication = true;
                                p.LoginId = ELeaveSession.SMTPAuthID;
                                p.LoginName = ELeaveSession.SMTPAuthID;
                                if (ELeaveSession.SMTPAuthName != "") p.LoginName = ELeaveSession.SMTPAuthName;
                                p.LoginPwd = ELeaveSession.SMTPAuthPwd;
                                p.MailTool = ELeaveSession.SMTPType;
                                p.From = MAIL.From;
                                p.To = MAIL.To;
                                p.CC = MAIL.Cc;
                                if (ELeaveSession.MailAttachment == "1") p.Attachment = attachLocation + attachFileName;
                                p.Body = MAIL.Body;
                                p.Subject = MAIL.Subject;
                                Email email = new Email(p);
                                b = email.Send();
                                if (!b)
                                {
                                    MsgBox.MsgPrompt(this, email.ErrMsg);
                                    ACTION = "Failed";
                                    errmsg = email.ErrMsg;
                                }

                                // The employee copy of intermediate actions reuses the parameter
                                // object, so the approver stays in To alongside empEmail and the
                                // CC list is kept. Only the body switches to the CC body.
                                if (ELeaveSession.ActionMailEmp == "1" && (sAction == "Recommended" || sAction == "Verified" || sAction == "Endorsed" || sAction == "Finalized"))
                                {
                                    p.Body = sMailCCFont;
                                    p.To = p.To + ";" + empEmail;
                                    email = new Email(p);
                                    b = email.Send();
                                    if (!b)
                                    {
                                        MsgBox.MsgPrompt(this, email.ErrMsg);
                                        ACTION = "Failed";
                                        errmsg = email.ErrMsg;
                                    }
                                }

                                // The CC2 mail goes to the CC2 list alone, with no Cc and no
                                // attachment, carrying the CC body.
                                if (CC2 != "")
                                {
                                    p.Body = sMailCCFont;
                                    p.To = CC2;
                                    p.CC = "";
                                    if (ELeaveSession.MailAttachment == "1") p.Attachment = "";
                                    email = new Email(p);
                                    b = email.Send();
                                    if (!b)
                                    {
                                        MsgBox.MsgPrompt(this, email.ErrMsg);
                                        ACTION = "Failed";
                                        errmsg = email.ErrMsg;
                                    }
                                }
                            }
                            else if (ELeaveSession.SMTPAuth == "1" || ELeaveSession.SMTPAuth == "2")
                            {
                                // SMTPAuth mode "1" builds the message from the plain strings.
                                // Mode "2" builds it from MailAddress objects, with SMTPAuthName
                                // (when set) as the sender's display name, so TO must hold one
                                // address there. Exceptions from Send fall through to the catch
                                // handler.
                                SmtpMail.SmtpServer = SMTPServer;
                                System.Net.Mail.MailMessage mm = null;
                                if (ELeaveSession.SMTPAuth == "1")
                                    mm = new System.Net.Mail.MailMessage(MAIL.From, MAIL.To, MAIL.Subject, MAIL.Body);
                                else if (ELeaveSession.SMTPAuth == "2")
                                {
                                    if (ELeaveSession.SMTPAuthName != "") sendername = ELeaveSession.SMTPAuthName;
                                    mm = new System.Net.Mail.MailMessage(new System.Net.Mail.MailAddress(FROM, sendername), new System.Net.Mail.MailAddress(MAIL.To));
                                    mm.Body = MAIL.Body;
                                    mm.Subject = MAIL.Subject;
                                }

                                // Add CC
                                if (!string.IsNullOrEmpty(MAIL.Cc))
                                {
                                    // System.Net.Mail needs CC addresses one at a time, so the ';'
                                    // list is split and empty entries are skipped.
                                    string[] arrayCC = MAIL.Cc.Split(';');
                                    for (int i = 0; i < arrayCC.Length; i++)
                                    {
                                        if (!string.IsNullOrEmpty(arrayCC[i])) mm.CC.Add(arrayCC[i]);
                                    }
                                }

                                mm.IsBodyHtml = true;
                                if (ELeaveSession.MailAttachment == "1")
                                {
                                    System.Net.Mail.Attachment mailAttachment = new System.Net.Mail.Attachment(attachLocation + attachFileName);
                                    mm.Attachments.Add(mailAttachment);
                                }
                                System.Net.Mail.SmtpClient smtp = new System.Net.Mail.SmtpClient(SmtpMail.SmtpServer);
                                if (ELeaveSession.SMTPPort != "") smtp.Port = Convert.ToInt32(ELeaveSession.SMTPPort);
                                if (ELeaveSession.SMTPSSL == "1") smtp.EnableSsl = true;
                                System.Net.NetworkCredential loginInfo = new System.Net.NetworkCredential(ELeaveSession.SMTPAuthID, ELeaveSession.SMTPAuthPwd);
                                smtp.UseDefaultCredentials = false;
                                smtp.Credentials = loginInfo;
                                smtp.Send(mm);

                                // The employee copy replaces only the To list. The CC list and any
                                // attachment of the main mail stay on it.
                                if (ELeaveSession.ActionMailEmp == "1" && (sAction == "Recommended" || sAction == "Verified" || sAction == "Endorsed" || sAction == "Finalized"))
                                {
                                    mm.Body = sMailCCFont;
                                    mm.To.Clear();
                                    mm.To.Add(empEmail);
                                    smtp.Send(mm);
                                }

                                if (CC2 != "")
                                {
                                    mm.Body = sMailCCFont;
                                    // Clear out
                                    mm.To.Clear();
                                    mm.CC.Clear();
                                    if (ELeaveSession.MailAttachment == "1") mm.Attachments.Clear();

                                    // Add To
                                    string[] toBody = CC2.Split(';');
                                    // The CC2 list is added one address at a time, skipping blanks
                                    // and any address already in To.
                                    for (int i = 0; i < toBody.Length; i++)
                                    {
                                        if (!string.IsNullOrEmpty(toBody[i]))
                                        {
                                            bEmailTrue = true;
                                            for (int j = 0; j < mm.To.Count; j++)
                                            {
                                                if (mm.To[j].ToString() == toBody[i])
                                                    bEmailTrue = false;
                                            }

                                            if (bEmailTrue)
                                                mm.To.Add(toBody[i]);
                                        }
                                    }

                                    smtp.Send(mm);
                                }
                            }
                            else
                            {
                                // The default path sends through the static SmtpMail server. The
                                // employee copy and the CC2 mail reuse and overwrite MAIL, so the
                                // catch handler shows the last recipient set.
                                SmtpMail.SmtpServer = SMTPServer;
                                SmtpMail.Send(MAIL);

                                if (ELeaveSession.ActionMailEmp == "1" && (sAction == "Recommended" || sAction == "Verified" || sAction == "Endorsed" || sAction == "Finalized"))
                                {
                                    MAIL.To = empEmail;
                                    MAIL.Body = sMailCCFont;
                                    SmtpMail.Send(MAIL);
                                }

                                if (CC2 != "")
                                {
                                    // Clear out
                                    if (ELeaveSession.MailAttachment == "1") MAIL.Attachments.Clear();
                                    MAIL.To = CC2;
                                    MAIL.Cc = "";
                                    MAIL.Body = sMailCCFont;
                                    SmtpMail.Send(MAIL);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A blank receiver is logged as Failed. The prompt is suppressed when
                        // HidEmailErr is "1".
                        if (ELeaveSession.HidEmailErr == "1")
                        {
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this, "Mail message cannot be sent! The email receiver is blank.");
                            ACTION = "Failed";
                        }
                    }
                    #endregion

                    #region SMS
                    // SendSMS works as per-character flags. The second character enables the
                    // employee SMS on Approved or Rejected, and the first enables the approver SMS
                    // on Recommended or Verified. "01" enables only the employee SMS. Rows are
                    // queued in SMS_SEND as Pending, not sent here.
                    if (ELeaveSession.SendSMS.Length >= 2 && ELeaveSession.SendSMS.Substring(1, 1) == "1" && phone != "")
                    {
                        if (sAction == "Approved" || sAction == "Rejected")
                        {
                            string date = string.Empty;
                            if (from_date == to_date) date = " at " + from_date;
                            else date = " from " + from_date + " to " + to_date;

                            string type = string.Empty;
                            if (bCancel) type = "cancellation"; else type = "application";

                            // This yields text like "Your application for <desc> at <date> has
                            // been approved by <sender>", with the supervisor's reason in brackets
                            // when present.
                            string BODY3 = "Your " + type + " for " + desc + date + " has been " + sAction.ToLower() + " by " + sendername;
                            if (remarks2 != "") BODY3 = BODY3 + " (" + remarks2 + ")";

                            string process = string.Empty;
                            string trans = "Approve";
                            string smsAction = "Approve Leave";
                            sCondition = "insert into SMS_SEND (PHONE_NO, MSG, RECORD_ID, CATEGORY, CREATED_DATE, CREATED_TIME, PROCESS, TRANS, ACTION, STATUS) values ('" + phone + "','" + BODY3.Replace("'", "''") + "','" + sId + "','eLeave','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString().ToString() + "','" + process + "','" + trans + "','" + smsAction + "','Pending')";
                            b = DbConn.ExecuteNonQuery(sCondition, false);
                            if (!b)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0065");
                                base.CloseDB();
                                return false;
                            }
                        }
                    }

                    if (ELeaveSession.SendSMS.Length >= 1 && ELeaveSession.SendSMS.Substring(0, 1) == "1" && fromPhone != "")
                    {
                        if (sAction == "Recommended" || sAction == "Verified")
                        {
                            // The approver SMS describes the request for a single date (with
                            // AM/PM) or a range. It adds the reference, the reason and, with
                            // SMSReply "1", a reply instruction that includes the leave id.
                            string txtFrom = emp_name.Replace("'", "''") + " has applied " + desc;
                            if (from_date == to_date)
                            {
                                txtFrom = txtFrom + " at " + from_date;
                                if (!string.IsNullOrEmpty(ampm)) txtFrom = txtFrom + " " + ampm.Replace("&nbsp;", "");
                            }
                            else
                            {
                                txtFrom = txtFrom + " from " + from_date + " to " + to_date;
                            }

                            if (reference != "") txtFrom = txtFrom + " (" + reference + ")";
                            if (remarks != "") txtFrom = txtFrom + " (" + remarks + ")";
                            if (ELeaveSession.SMSReply == "1") txtFrom = txtFrom + " (To approve/reject, reply Y/N LV " + sId + ")";

                            string process = string.Empty;
                            string trans = "Apply";
                            string smsAction = "Apply Leave";
                            sCondition = "insert into SMS_SEND (PHONE_NO, MSG, RECORD_ID, CATEGORY, CREATED_DATE, CREATED_TIME, PROCESS, TRANS, ACTION, STATUS) values ('" + fromPhone + "','" + txtFrom.Replace("'", "''") + "','" + sId + "','eLeave','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + process + "','" + trans + "','" + smsAction + "','Pending')";
                            b = DbConn.ExecuteNonQuery(sCondition, false);
                            if (!b)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sCondition);
                                base.CloseDB();
                                return false;
                            }
                        }
                    }
                    #endregion

                    // Quotes in the addresses are doubled before being embedded in the MAILLOG
                    // literal. MAIL itself already holds the unescaped values.
                    if (!string.IsNullOrEmpty(FROM)) FROM = FROM.Replace("'", "''");
                    if (!string.IsNullOrEmpty(TO)) TO = TO.Replace("'", "''");
                    if (!string.IsNullOrEmpty(sMailCC)) sMailCC = sMailCC.Replace("'", "''");

                    // This row is what the duplicate check at the top reads: THEACTION 'View
                    // Leave', TRANS holding sAction, _CANCEL holding the bool text, and CTYPE
                    // holding ACTION. It is written for Success, Stored and Failed outcomes.
                    sCondition = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) values ('eLeave','" + ACTION + "','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + sEmpNo + "','" + leave_code + "','','" + DateUtil.GetAdsDate(from_date) + "'," + sId + ",'" + FROM + "','" + TO + "','" + sMailCC + "','View Leave','" + sAction + "','" + bCancel.ToString() + "','" + (errmsg ?? "").Replace("'", "''") + "','" + this.Request.ServerVariables["REMOTE_ADDR"] + "')";
                    b = DbConn.ExecuteNonQuery(sCondition, false);
                    if (!b)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0066");
                        base.CloseDB();
                        return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception in the build or send steps lands here, including SMTP errors
                    // and failed decimal conversions. Newlines are escaped for the prompt script,
                    // and the known transport-connect message is replaced with a server-setting
                    // hint.
                    string sErr = "Mail message cannot be sent!\n";
                    sErr += "Mail Server: " + SMTPServer + "   From: " + MAIL.From + "   To: " + MAIL.To + "\n";
                    if (ex.Message.ToLower().Contains("the transport failed to connect to the server."))
                        sErr += "Reason: Either mail server is down or invalid server setting, please check with IT Administrator.";
                    else
                        sErr += "Reason: " + ex.Message + "\n";
                    sErr = sErr.Replace("\n", "\\n");
                    sErr = sErr.Replace("\r", "\\r");
                    if (ELeaveSession.HidUnsendMsg == "1")
                    { }
                    else MsgBox.MsgPrompt(this, sErr + "#LVVIEW0067");

                    try
                    {
                        if (!string.IsNullOrEmpty(FROM)) FROM = FROM.Replace("'", "''");
                        if (!string.IsNullOrEmpty(TO)) TO = TO.Replace("'", "''");
                        if (!string.IsNullOrEmpty(sMailCC)) sMailCC = sMailCC.Replace("'", "''");

                        // The leave is marked SENT = 0 with today's MODIFIED_DATE, and a Failed
                        // MAILLOG row is written. The inner exception's message is preferred when
                        // one exists.
                        sCondition = "update EMPLEAVE set SENT = 0,MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = " + sId;
                        b = DbConn.ExecuteNonQuery(sCondition, false);
                        if (!b)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0068");
                            base.CloseDB();
                            return false;
                        }

                        string strExcepMsg = ex.Message;
                        if (ex.InnerException != null) strExcepMsg = ex.InnerException.Message;

                        sCondition = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP) values ('eLeave','Failed','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + sEmpNo + "','" + leave_code + "','','" + DateUtil.GetAdsDate(from_date) + "'," + sId + ",'" + FROM + "','" + TO + "','" + sMailCC + "','View Leave','" + sAction + "','" + bCancel.ToString() + "','" + strExcepMsg.Trim().Replace("'", "''") + "','" + this.Request.ServerVariables["REMOTE_ADDR"] + "')";
                        b = DbConn.ExecuteNonQuery(sCondition, false);
                        if (!b)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0069");
                            base.CloseDB();
                            return false;
                        }
                        // With HidUnsendMsg "1" the failure is reported to the caller as success.
                        // Errors while logging the failure are swallowed by the empty catch, and
                        // the method then returns false.
                        if (ELeaveSession.HidUnsendMsg == "1") return true;
                    }
                    catch { }

                    return false;
                }
            }
            else return true;
        }
    }
}
