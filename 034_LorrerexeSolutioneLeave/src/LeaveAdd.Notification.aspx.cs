using System;
using System.Data;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using System.Linq;
namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveAdd : ELeaveBasePage
    {
        /// <summary>
        /// Returns true when nothing needs to be sent or every send succeeds. Returns false on any
        /// lookup or insert failure, on a blank receiver, or when the helper transport reports a
        /// failed send. sEmpNo is the applicant. iId is the EMPLEAVE AUTOINC key, which also keys
        /// LEAV_TRX and LEAVETRAVELINFO. iId is a double joined straight into SQL text, so a
        /// whole-number id prints without a decimal part. Exceptions from the other transports
        /// reach the catch block, which marks the leave row unsent and logs the failure.
        /// </summary>
        private bool NotifyWithMsg(string sEmpNo, double iId)
        {
            // The order of these flags matters. The DisableEmail session flag or lblNoAlert set to
            // "1" turns notification off. A non-empty SendSMS then turns it back on, because the
            // SMS queue row is written only at the end of this method. Example: DisableEmail "1"
            // with SendSMS "1" goes on; DisableEmail "1" with SendSMS empty returns true right
            // away.
            bool IsDisableEmail = false;
            if (ELeaveSession.DisableEmail == "1")
                IsDisableEmail = true;
            if (lblNoAlert.Text == "1")
                IsDisableEmail = true;
            if (ELeaveSession.SendSMS != "")
                IsDisableEmail = false;
            if (IsDisableEmail)
                return true;
            // When AdmAppBehalf is "1" and the login is an administrator, nothing is sent unless
            // MailByAdm is "1". An administrator here is ADMIN or ADMINISTRATOR in any letter
            // case, a profile admin, or eLeave access "admin". In that case the method returns
            // true without writing a MailLog row or an SMS row.
            if (ELeaveSession.AdmAppBehalf == "1" && (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin"))
            {
                if (ELeaveSession.MailByAdm == "1")
                {
                }
                else
                    return true;
            }
            // All working strings start empty rather than null. Later tests compare against "" and
            // concatenate freely, so a lookup that returns no rows leaves a field blank instead of
            // throwing.
            string smtp = "";
            string empTitle = "";
            string empname = "";
            string from = "";
            string to = "";
            string tmpMailCC = "";
            string CDOff = "";
            string supno = "";
            string supno2 = "";
            string empSupno = "";
            string supStin1 = "";
            string supStin1_2 = "";
            string supStin2 = "";
            string supStin2_2 = "";
            string leavecode = "";
            string leavedesc = "";
            string startdate = "";
            string enddate = "";
            string day = "";
            string hour = "";
            string ampm = "";
            string reference = "";
            string remarks = "";
            string senddate = "";
            string name = "";
            string name2 = "";
            string emailcc = "";
            string emailcc2 = "";
            string hrEmail = "";
            string modifieddate = "";
            string empModifiedDate = "";
            string supModifiedDate = "";
            string attachment = "";
            string successMsg = "Success";
            string applicantName = "";
            string supHP = "";
            string supIC = "";
            // Folder under the application's physical path that receives the HTML copy of the body
            // when MailAttachment is "1". Both the attachment and the helper transport's
            // Attachment property point at attmt + fnName.
            string attmt = Request.ServerVariables["APPL_PHYSICAL_PATH"] + @"eLeave\report\";
            // The file name is the login employee number followed by the year, month, day, hour,
            // minute, second and millisecond, then ".html". The parts are not zero-padded, so the
            // name length varies from call to call.
            string fnName = LoginSession.EmpNo + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day + DateTime.Now.Hour + DateTime.Now.Minute + DateTime.Now.Second + DateTime.Now.Millisecond + ".html";

            #region Mail Text and Message
            string leaveBal = "";
            bool sendToStin = false;
            bool sendToBackup = false;
            // Labels put before the reference number and the reason line. Session overrides are
            // used when they are set. The exact same strings are later searched for when
            // HidCcReason removes the reason from the cc body.
            string refText = ELeaveSession.LBLRefNoText != "" ? ELeaveSession.LBLRefNoText : "Reference No : ";
            string reasonText = ELeaveSession.LblReasonText != "" ? ELeaveSession.LblReasonText : "Reason : ";
            #endregion

            string sSql = "";
            bool boolResult = false;
            bool blnResult = false;
            // These period values are only starting points. GetAnnYearMonth replaces all four from
            // the leave start date before the balance queries use them.
            string sCurrentYear = LoginSession.Year;
            string sCurrentMonth = LoginSession.Month;
            string sStartDate = LoginSession.Year + "-01-01";
            string sEndDate = LoginSession.Year + "-12-31";
            bool coverDutySupervisor = false;

            string strCompany = string.Empty;
            string empno = string.Empty;
            string hrEmp = string.Empty;
            string authoriser = string.Empty;
            string authoriserName = string.Empty;
            string authoriserEmail = string.Empty;
            // HidLvMailEnt picks the body layout. "1" shows no balance columns anywhere. "2" shows
            // balances only to the main recipient; the cc body gets the plain table. Any other
            // value shows balances in both bodies.
            string mailDropDown = ELeaveSession.HidLvMailEnt;
            string otherEmail = "";
            string approved = "";
            string subCode = "";
            string CurPeriod = LoginSession.Period;

            string orderDetails = string.Empty;
            string strHrDepartment = "";
            string strHrOccupation = "";
            string strHrSection = "";
            string primaryEleaveSup = "";
            string cancelFlag = "";
            string timeIn = "";
            string timeOut = "";
            string errMsg = "";
            string ccLeave = "";
            string hrEmp1 = "";
            string ccLeave2 = "";
            string hrEmp2 = "";
            bool onLeaveToday;
            bool removeEmail = false;
            bool sendEmail = false;

            // The message is created outside the try block so the catch block can still read its
            // From and To when it builds the error text. BodyFormat is set to HTML because every
            // body below is HTML markup.
            System.Web.Mail.MailMessage mailMsg = new System.Web.Mail.MailMessage();
            mailMsg.BodyFormat = System.Web.Mail.MailFormat.Html;
            try
            {
                DataTable dtTmp;
                DataTable dtTmp1;
                DataTable dtTmp2;
                DataTable dtSetup;
                DataTable dtEmpLvtx;
                string body = "";
                string bodySup = "";
                string bodyhr = "";
                string subject = "";

                // The SMTP host and the two link domains are chosen here. With a SettingCompany
                // app setting, the session values are used as they are. Otherwise the session
                // values are used when both SMTP and Domain are present, and the first E_SETUP2
                // row is used when either is missing. name and name2 become the base URLs for
                // every link placed in the mail.
                if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["SettingCompany"]))
                {
                    smtp = LoginSession.SMTPServer;
                    name = LoginSession.Domain;
                    name2 = LoginSession.Domain2;
                }
                else
                {
                    if (string.IsNullOrEmpty(LoginSession.SMTPServer) || string.IsNullOrEmpty(LoginSession.Domain))
                    {
                        sSql = "select SMTP_ADD,DOMAIN,DOMAIN2 from E_SETUP2";
                        bool blnCheck = DbConn.OpenTable(sSql, "dtESetup2");
                        dtTmp = DbConn.dbDataSet.Tables["dtESetup2"];
                        if (blnCheck == false)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }

                        // If E_SETUP2 has no rows, smtp, name and name2 stay empty. The links then
                        // start with "/" only, and the transport receives an empty server name.
                        if (dtTmp.Rows.Count > 0)
                        {
                            DataRow dr = dtTmp.Rows[0];
                            smtp = dr["SMTP_ADD"].ToString().Trim();
                            name = dr["DOMAIN"].ToString().Trim();
                            name2 = dr["DOMAIN2"].ToString().Trim();
                        }
                    }
                    else
                    {
                        smtp = LoginSession.SMTPServer;
                        name = LoginSession.Domain;
                        name2 = LoginSession.Domain2;
                    }
                }

                //email address of current login person
                dtTmp1 = new DataTable();
                // Reads the login user's record. The display name is taken from EMP_NAME when
                // ViewLvByName or MailByName is "1"; otherwise it falls back to EMP_ALIAS. Only
                // the SMTPAuth "2" transport uses it, as the sender display name.
                blnResult = adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, LoginSession.EmpNo, "EMP_NAME,EMP_ALIAS,EMAIL_AC_NO", out dtTmp1);
                if (blnResult == false)
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    CloseDB();
                    return false;
                }

                if (dtTmp1.Rows.Count > 0)
                {
                    DataRow row = dtTmp1.Rows[0];
                    if (row["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.ViewLvByName == "1")
                        empname = row["EMP_NAME"].ToString().Trim();
                    else if (row["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.MailByName == "1")
                        empname = row["EMP_NAME"].ToString().Trim();
                    else if (row["EMP_ALIAS"].ToString().Trim() != "")
                        empname = row["EMP_ALIAS"].ToString().Trim();

                    from = row["EMAIL_AC_NO"].ToString().Trim();
                    // AplyMailFormat is a sender template. The placeholders <#EMP_NAME>,
                    // <#EMP_ALIAS> and <#EMAIL_AC_NO> are replaced from this row. Example: the
                    // template "<#EMP_ALIAS>" with alias AB gives the sender "AB". The
                    // sender-selection rules further down usually replace this value.
                    if (ELeaveSession.AplyMailFormat != "")
                    {
                        from = ELeaveSession.AplyMailFormat;
                        from = from.Replace("<#EMP_NAME>", row["EMP_NAME"].ToString().Trim());
                        from = from.Replace("<#EMP_ALIAS>", row["EMP_ALIAS"].ToString().Trim());
                        from = from.Replace("<#EMAIL_AC_NO>", row["EMAIL_AC_NO"].ToString().Trim());
                    }
                }
                dtTmp1.Dispose();

                //email address, stin and supervisor of the leave applier
                sSql = "select EMAIL_AC_NO,SUPERVISOR_CODE,STIN,EMP_ALIAS,EMP_NAME,DEPARTMENT_CODE, OCCUPATION_CODE,SECTION_CODE from EMPLOYEE where EMP_NO = '" + sEmpNo + "'";
                bool isOpen = DbConn.OpenTable(sSql, "dtEmployee");
                dtTmp1 = DbConn.dbDataSet.Tables["dtEmployee"];
                if (!isOpen)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }

                if (dtTmp1.Rows.Count > 0)
                {
                    DataRow row = dtTmp1.Rows[0];
                    otherEmail = row["EMAIL_AC_NO"].ToString().Trim();
                    empSupno = row["SUPERVISOR_CODE"].ToString().Trim();
                    if (row["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.ViewLvByName == "1")
                    {
                        applicantName = row["EMP_NAME"].ToString().Trim();
                        empTitle = row["EMP_NAME"].ToString().Trim();
                    }
                    else if (row["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.MailByName == "1")
                    {
                        applicantName = row["EMP_NAME"].ToString().Trim();
                        empTitle = row["EMP_NAME"].ToString().Trim();
                    }
                    else if (row["EMP_ALIAS"].ToString().Trim() != "")
                    {
                        applicantName = row["EMP_ALIAS"].ToString().Trim();
                        empTitle = row["EMP_ALIAS"].ToString().Trim();
                    }

                    // Occupation and section descriptions are optional and are looked up by code
                    // with the category prefixes "OCU" and "SEC". Each is prefixed with ", Occu:"
                    // or ", Section:" only when a description was found, so an empty lookup adds
                    // nothing to the title.
                    if (ELeaveSession.ShowOccuMail == "1")
                    {
                        blnResult = adpLeave.GetCodeDescription(ref DbConn, row["OCCUPATION_CODE"].ToString().Trim(), "OCU", "", out strHrOccupation);
                        if (blnResult == false)
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseDB();
                            return false;
                        }
                        if (strHrOccupation != "")
                            strHrOccupation = ", Occu:" + strHrOccupation;
                    }
                    if (ELeaveSession.ShowSecMail == "1")
                    {
                        blnResult = adpLeave.GetCodeDescription(ref DbConn, row["SECTION_CODE"].ToString().Trim(), "SEC", "", out strHrSection);
                        if (blnResult == false)
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseDB();
                            return false;
                        }
                        if (strHrSection != "")
                            strHrSection = ", Section:" + strHrSection;
                    }

                    // The department stays a raw code unless ShowDeptName is "1". In that case
                    // GetCodeDescription writes the "DEP" description into the same variable.
                    strHrDepartment = row["DEPARTMENT_CODE"].ToString().Trim();
                    if (ELeaveSession.ShowDeptName == "1")
                    {
                        blnResult = adpLeave.GetCodeDescription(ref DbConn, strHrDepartment, "DEP", "", out strHrDepartment);
                        if (blnResult == false)
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseDB();
                            return false;
                        }
                    }
                    // Builds the applicant title shown at the top of the mail. Example: alias AB,
                    // employee E1, department HR, with no occupation or section gives "AB (Emp No:
                    // E1, Dept: HR)". With HidEmpNo "1" it gives "AB (Dept: HR)".
                    string hidEmpNo = "Emp No: " + sEmpNo + ", ";
                    if (ELeaveSession.HidEmpNo == "1")
                        hidEmpNo = "";
                    empTitle = empTitle + " (" + hidEmpNo + "Dept: " + strHrDepartment + strHrOccupation + strHrSection + ")";

                }
                dtTmp1.Dispose();

                //leave details of leave to be applied
                dtTmp2 = new DataTable();
                // Loads the leave record by AUTOINC, joined to its CODE row in category LEA. The
                // join brings the leave description and the two per-leave-type cc employee lists,
                // CCEMP and CCEMP2. If the id matches no row, every leave field below stays empty.
                sSql = "select EMPLEAVE.*,CODE.[DESC],CODE.CCEMP,CODE.CCEMP2 from EMPLEAVE,CODE where EMPLEAVE.LEAVE_CODE = CODE.CODE and CODE.CATEGORY = 'LEA' and AUTOINC = " + iId;
                isOpen = DbConn.FillTable(sSql, false, ref dtTmp2);
                if (!isOpen)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }

                if (dtTmp2.Rows.Count > 0)
                {
                    leavecode = dtTmp2.Rows[0]["LEAVE_CODE"].ToString().Trim();
                    leavedesc = dtTmp2.Rows[0]["DESC"].ToString().Trim();
                    startdate = DateUtil.GetDateStr(dtTmp2.Rows[0]["START_DATE"].ToString().Trim());
                    enddate = DateUtil.GetDateStr(dtTmp2.Rows[0]["END_DATE"].ToString().Trim());
                    day = dtTmp2.Rows[0]["DAY"].ToString().Trim();
                    hour = dtTmp2.Rows[0]["HOUR"].ToString().Trim();
                    ampm = dtTmp2.Rows[0]["AMPM"].ToString().Trim();
                    reference = dtTmp2.Rows[0]["REFERENCE"].ToString().Trim();
                    remarks = dtTmp2.Rows[0]["REMARKS"].ToString().Trim();
                    senddate = DateUtil.GetDateStr(dtTmp2.Rows[0]["SEND_DATE"].ToString().Trim());

                    emailcc = dtTmp2.Rows[0]["EMAIL_CC"].ToString().Trim();
                    emailcc2 = dtTmp2.Rows[0]["EMAIL_CC2"].ToString().Trim();

                    modifieddate = dtTmp2.Rows[0]["MODIFIED_DATE"].ToString().Trim();
                    empModifiedDate = dtTmp2.Rows[0]["EMP_MODIFIED_DATE"].ToString().Trim();
                    supModifiedDate = dtTmp2.Rows[0]["SUP_MODIFIED_DATE"].ToString().Trim();
                    CDOff = dtTmp2.Rows[0]["CDOFF"].ToString().Trim();

                    supno = dtTmp2.Rows[0]["SUPERVISOR_CODE"].ToString().Trim();
                    supno2 = dtTmp2.Rows[0]["SUPERVISOR_CODE2"].ToString().Trim();

                    supStin1 = dtTmp2.Rows[0]["STIN"].ToString().Trim();
                    supStin1_2 = dtTmp2.Rows[0]["STIN_2"].ToString().Trim();
                    supStin2 = dtTmp2.Rows[0]["STIN2"].ToString().Trim();
                    supStin2_2 = dtTmp2.Rows[0]["STIN2_2"].ToString().Trim();
                    attachment = dtTmp2.Rows[0]["ATTACHMENT1"].ToString().Trim();
                    hrEmp = dtTmp2.Rows[0]["HR_RECOMMEND"].ToString().Trim();
                    empno = dtTmp2.Rows[0]["APPLIER"].ToString().Trim();
                    authoriser = dtTmp2.Rows[0]["AUTHORISER"].ToString().Trim();
                    approved = dtTmp2.Rows[0]["APRROVED"].ToString().Trim();
                    cancelFlag = dtTmp2.Rows[0]["CANCEL_FLAG"].ToString().Trim();
                    ccLeave = dtTmp2.Rows[0]["CCEMP"].ToString().Trim();
                    ccLeave2 = dtTmp2.Rows[0]["CCEMP2"].ToString().Trim();
                    timeIn = dtTmp2.Rows[0]["TIMEIN"].ToString().Trim();
                    timeOut = dtTmp2.Rows[0]["TIMEOUT"].ToString().Trim();
                    if (DataUtil.Misc.IsDateTime(startdate))
                        CurPeriod = startdate.ToDateTime().ToString("yyyyMM");

                    // For an auto-approved record with no supervisor on the leave row, the
                    // applicant's standing supervisor from EMPLOYEE becomes the recipient. This
                    // keeps the approval notice from having no receiver.
                    if (lblAutoApproved.Text == "1")
                    {
                        if (supno == "" && empSupno != "")
                            supno = empSupno;
                    }
                    if (hrEmp == "1" && supno2 != "" && (empno == supno || empModifiedDate != "" || supModifiedDate != ""))
                    {
                        sSql = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO = '" + supno + "'";
                        dtTmp1.Clear();
                        isOpen = DbConn.OpenTable(sSql, "dtEmployee");
                        dtTmp1 = DbConn.dbDataSet.Tables["dtEmployee"];
                        if (!isOpen)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }

                        if (dtTmp1.Rows.Count > 0)
                        {
                            DataRow row = dtTmp1.Rows[0];
                            from = row["EMAIL_AC_NO"].ToString().Trim();
                        }
                        supno = supno2;
                        supStin1 = supStin2;
                        supStin1_2 = supStin2_2;
                    }

                }
                // A blank AM/PM becomes a non-breaking space so the HTML cell still renders. The
                // SMS text later strips it back out.
                if (ampm.Trim() == "")
                    ampm = "&nbsp;";

                // A range of more than one day gets a per-day table built from LEAV_TRX rows with
                // the same id, one row per date with day value and AM/PM. It is added to the
                // bodies only when MailDtl is "1". Example: three LEAV_TRX rows give a header row
                // plus three data rows.
                if (startdate != enddate)
                {
                    dtTmp = new DataTable();
                    sSql = "select * from LEAV_TRX where ID = " + iId;
                    isOpen = DbConn.FillTable(sSql, false, ref dtTmp);
                    if (!isOpen)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    orderDetails = "Leave Details:<br><table width=30% border=1 style=font-size:" + ELeaveSession.MailTblSize + "><tr bgcolor=#fdd882><td>Date<td>Day<td>AM/PM";
                    for (int j = 0; j < dtTmp.Rows.Count; j++)
                    {
                        orderDetails += "<tr><td>" + DateUtil.GetDateStr(dtTmp.Rows[j]["DATE"].ToString().Trim());
                        orderDetails += "<td>" + dtTmp.Rows[j]["DAY"].ToString().Trim();
                        orderDetails += "<td>" + dtTmp.Rows[j]["AM_PM"].ToString().Trim() + "&nbsp;";
                    }
                    orderDetails += "</table><br>";
                }

                //Stin Code
                sSql = "select SUBCODE from SETUP where EMPID = '" + supno + "'";
                isOpen = DbConn.OpenTable(sSql, "dtSetup");
                dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
                if (!isOpen)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }

                if (dtSetup.Rows.Count > 0)
                {
                    DataRow row = dtSetup.Rows[0];
                    if (supno != row["SUBCODE"].ToString().Trim())
                        subCode = row["SUBCODE"].ToString().Trim();
                }

                // The on-leave check runs against the approver's own company database. GetCompany
                // names it, and the login company is the fallback. Every check opens CrossDbConn
                // and closes it again before the next one.
                strCompany = GetCompany(supno);
                if (strCompany != "")
                    OpenCrossDB(strCompany);
                else
                    OpenCrossDB(LoginSession.Company);
                blnResult = adpLeave.CheckOnLeaveToday(ref CrossDbConn, supno, null, out onLeaveToday);
                if (blnResult == false)
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    CloseCrossDB();
                    CloseDB();
                    return false;
                }
                CloseCrossDB();

                if (onLeaveToday)
                {
                    if (supStin1 != "")
                    {
                        primaryEleaveSup = supno;
                        sendToStin = true;
                        supno = supStin1;

                        strCompany = GetCompany(supno.Trim());
                        if (strCompany != "")
                            OpenCrossDB(strCompany);
                        else
                            OpenCrossDB(LoginSession.Company);
                        blnResult = adpLeave.CheckOnLeaveToday(ref CrossDbConn, supno.Trim(), null, out onLeaveToday);
                        if (blnResult == false)
                        {
                            MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                            CloseCrossDB();
                            CloseDB();
                            return false;
                        }
                        CloseCrossDB();

                        if (onLeaveToday)
                        {
                            if (supStin1_2 != "")
                            {
                                supno = supStin1_2;

                                strCompany = GetCompany(supno);
                                if (strCompany != "")
                                    OpenCrossDB(strCompany);
                                else
                                    OpenCrossDB(LoginSession.Company);
                                blnResult = adpLeave.CheckOnLeaveToday(ref CrossDbConn, supno, null, out onLeaveToday);
                                if (blnResult == false)
                                {
                                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg + "#LVADD010589");
                                    CloseCrossDB();
                                    CloseDB();
                                    return false;
                                }
                                CloseCrossDB();

                                if (onLeaveToday)
                                {
                                    sendToStin = false;
                                    supno = primaryEleaveSup;
                                    primaryEleaveSup = "";
                                }
                            }
                            else
                            {
                                sendToStin = false;
                                supno = primaryEleaveSup;
                                primaryEleaveSup = "";
                            }
                        }
                    }
                }

                if (subCode != "" && subCode != supno)
                {
                    primaryEleaveSup = supno;
                    sendToBackup = true;
                    supno = subCode;
                }

                // GetAnnYearMonth reads these fields from objLeaveClass, so they must be set
                // before the call. It works out the entitlement year, month and date range for the
                // start date.
                objLeaveClass.lblVarBudget = lblVarBudget.Text;
                objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(ddlLeaveCode.SelectedValue, lblOldScheme.Text, lblHiredDate.Text, lblChangeDate.Text).ToShortDateString();
                objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                objLeaveClass.lblChangeDate = lblChangeDate.Text;
                objLeaveClass.Page = "";
                if (!adpLeave.GetAnnYearMonth(ref DbConn, ddlLeaveCode.SelectedValue.Trim(), startdate.Trim(), out sCurrentYear, out sCurrentMonth,
                    out sStartDate, out sEndDate, objLeaveClass))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    CloseDB();
                    return false;
                }
                string sCurrentYearEnd;
                string sCurrentMonthEnd;
                string sStartDateEnd;
                string sEndDateEnd;
                // When the leave crosses into another month or year, the period is worked out
                // again from the end date, and the balance line and lookup use the end-date year
                // and month. Example: a leave starting on the last day of one month and ending in
                // the next month uses the later month.
                if (startdate.ToDateTime().Year != enddate.ToDateTime().Year || startdate.ToDateTime().Month != enddate.ToDateTime().Month)
                {
                    if (!adpLeave.GetAnnYearMonth(ref DbConn, ddlLeaveCode.SelectedValue.Trim(), enddate.Trim(), out sCurrentYearEnd, out sCurrentMonthEnd,
                        out sStartDateEnd, out sEndDateEnd, objLeaveClass))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    sCurrentMonth = sCurrentMonthEnd;
                    sCurrentYear = sCurrentYearEnd;
                }
                // leaveBal is the period text appended to the balance lines, the year and month
                // joined with no separator. With PeriodInText "1" it becomes the short month name
                // and two-digit year of the end date.
                leaveBal = " on period " + sCurrentYear + sCurrentMonth;
                if (ELeaveSession.PeriodInText == "1")
                    leaveBal = " on period " + DateUtil.GetDayMonthYear(enddate, "mmm") + " " + DateUtil.GetDayMonthYear(enddate, "yy");
                // A fresh LeaveClass is built for GetEntMonth. It holds the leave code, the start
                // date shown on screen, confirmation date, scheme, advance-entitlement flag and
                // the year-to-date method. lblEntMethod, when set, takes the place of lblDecYtd as
                // that method.
                objLeaveClass = new LeaveClass();
                objLeaveClass.LeaveCode = leavecode;
                objLeaveClass.wdcStartDate = wdcStartDate.Text;
                objLeaveClass.lblConfirmationDate = lblConfirmationDate.Text;
                objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                objLeaveClass.lblAdvEntLv = lblAdvEntLv.Text;
                objLeaveClass.DecYtd = lblDecYtd.Text;
                if (lblEntMethod.Text != "")
                    objLeaveClass.DecYtd = lblEntMethod.Text;
                // GetEntMonth may change sCurrentMonth by reference. When it returns false,
                // leaveBal is cleared, so the "Above balance is calculated based" sentence and the
                // period suffix drop out of the mail.
                if (!adpLeave.GetEntMonth(ref sCurrentMonth, objLeaveClass))
                    leaveBal = "";
                // DecYtdMail "1" forces the month to December, so the balance shown is the
                // year-end row instead of the entitlement month.
                if (ELeaveSession.DecYtdMail == "1")
                    sCurrentMonth = "12";
                string where = "and MONTH = '" + sCurrentMonth + "'";
                string ytd = "";
                // Reads the balance for the applicant, leave code, year and month. If there is no
                // row, the balance shown on screen (txtBalance) is used, but only when
                // ShowOilMailBal is "1" and the leave code is in the comma-separated OILLvCode
                // list. Otherwise ytd stays empty and every balance line is left out.
                sSql = "select TXBALANCE from EMP_LVTX where EMPCODE = '" + sEmpNo + "' and LEAVE_CODE = '" + leavecode + "' and YEAR = '" + sCurrentYear + @"' " + where;
                isOpen = DbConn.OpenTable(sSql, "dtEmpLvtx");
                dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                if (!isOpen)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }

                if (dtEmpLvtx.Rows.Count > 0)
                {
                    DataRow row = dtEmpLvtx.Rows[0];
                    ytd = row["TXBALANCE"].ToString().Trim();
                }
                else
                {
                    if (ELeaveSession.ShowOilMailBal == "1" && ELeaveSession.OILLvCode != "")
                    {
                        string sLeaveCode = Str.GetItemBySplit(ELeaveSession.OILLvCode, ',', 0);
                        if (Str.Contains(ELeaveSession.OILLvCode, leavecode.Trim(), ','))
                        {
                            ytd = txtBalance.Text;
                        }
                    }
                }
                // Works out balance before (ytd) and after (thisbal). Not auto-approved: after =
                // stored − day − hour. Auto-approved: after = stored, before = stored + day +
                // hour. With a cancel flag: after = ytd + day + hour, using ytd as it stands at
                // that point. Example: stored 10, day 2, hour 0 gives 10/8, or 12/10 when
                // auto-approved. day and hour must parse as decimals; otherwise the conversion
                // throws into the catch block.
                string thisbal = "";
                if (ytd != "")
                {
                    if (lblAutoApproved.Text == "1")
                    {
                        thisbal = ytd;
                        ytd = Convert.ToString(Convert.ToDecimal(ytd) + Convert.ToDecimal(day) + Convert.ToDecimal(hour));
                    }
                    else
                        thisbal = Convert.ToString(Convert.ToDecimal(ytd) - Convert.ToDecimal(day) - Convert.ToDecimal(hour));
                    if (!string.IsNullOrEmpty(cancelFlag))
                        thisbal = Convert.ToString(Convert.ToDecimal(ytd) + Convert.ToDecimal(day) + Convert.ToDecimal(hour));
                }

                string takeText = "";
                string balText = "";
                // Year-end figures for the "Total Taken/Balance @ 31 Dec" line, always read from
                // month 12 of the balance year. If no row exists they stay empty and print as "/".
                sSql = "select TXTAKE,TXBALANCE from EMP_LVTX where EMPCODE = '" + sEmpNo + "' and LEAVE_CODE = '" + leavecode + "' and YEAR = '" + sCurrentYear + "' and MONTH = '12'";
                dtEmpLvtx.Clear();
                isOpen = DbConn.OpenTable(sSql, "dtEmpLvtx");
                dtEmpLvtx = DbConn.dbDataSet.Tables["dtEmpLvtx"];
                if (!isOpen)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }

                if (dtEmpLvtx.Rows.Count > 0)
                {
                    DataRow row = dtEmpLvtx.Rows[0];
                    takeText = row["TXTAKE"].ToString().Trim();
                    balText = row["TXBALANCE"].ToString().Trim();
                }

                // Reads the final recipient's company (EMPCOM) to open the right cross database
                // for the address lookup. If SETUP has no row, strCompany keeps the value from the
                // last GetCompany call.
                sSql = "select EMPID,EMPCOM from SETUP where EMPID = '" + supno + "'";
                dtSetup.Clear();
                isOpen = DbConn.OpenTable(sSql, "dtSetup");
                dtSetup = DbConn.dbDataSet.Tables["dtSetup"];
                if (!isOpen)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }

                if (dtSetup.Rows.Count > 0)
                {
                    DataRow row = dtSetup.Rows[0];
                    strCompany = row["EMPCOM"].ToString().Trim();
                }
                dtSetup.Dispose();

                if (strCompany != "")
                    OpenCrossDB(strCompany);
                else
                    OpenCrossDB(LoginSession.Company);
                // Takes the recipient's address, mobile number and NEW_IC from the recipient's
                // company database. If an INTPASS row exists for that id, its PASSWORD value
                // replaces supIC. The value ends up as the p parameter in the links. If the
                // recipient has no EMPLOYEE row, to stays empty.
                sSql = "select EMAIL_AC_NO,MOBILE_PHONE,NEW_IC from EMPLOYEE where EMP_NO = '" + supno + "'";
                dtTmp1.Clear();
                if (!CrossDbConn.OpenTable(sSql, ref dtTmp1))
                {
                    MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg);
                    CloseCrossDB();
                    CloseDB();
                    return false;
                }
                if (dtTmp1.Rows.Count > 0)
                {
                    DataRow row = dtTmp1.Rows[0];
                    to = row["EMAIL_AC_NO"].ToString().Trim();
                    supHP = row["MOBILE_PHONE"].ToString().Trim();
                    supIC = row["NEW_IC"].ToString().Trim();
                    sSql = "select PASSWORD from INTPASS where ID = '" + supno + "'";
                    DataTable dtIntPas = new DataTable();
                    if (!CrossDbConn.OpenTable(sSql, ref dtIntPas))
                    {
                        MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg);
                        CloseCrossDB();
                        CloseDB();
                        return false;
                    }
                    if (dtIntPas.Rows.Count > 0)
                    {
                        DataRow rowIntPas = dtIntPas.Rows[0];
                        supIC = rowIntPas["PASSWORD"].ToString().Trim();
                    }
                    dtIntPas.Dispose();
                }
                CloseCrossDB();

                // Cover-duty case. CDOFF names the current recipient, and nobody in EMPLOYEE has
                // that person as SUPERVISOR_CODE. Only then does the subject get the " - Cover
                // Duty Officer" suffix.
                if (!string.IsNullOrEmpty(CDOff) && CDOff == supno)
                {
                    sSql = "select EMP_NO from EMPLOYEE where SUPERVISOR_CODE = '" + supno + "'";
                    dtTmp1.Clear();
                    isOpen = DbConn.OpenTable(sSql, "dtEmployee");
                    dtTmp1 = DbConn.dbDataSet.Tables["dtEmployee"];
                    if (!isOpen)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    if (dtTmp1.Rows.Count <= 0)
                        coverDutySupervisor = true;
                }

                // The authoriser's name goes into the main-body note, and the authoriser's address
                // receives a separate copy built from bodyhr.
                if (!string.IsNullOrEmpty(authoriser))
                {
                    sSql = "select EMP_NAME,EMAIL_AC_NO from EMPLOYEE where EMP_NO = '" + authoriser + "'";
                    dtTmp1.Clear();
                    isOpen = DbConn.OpenTable(sSql, "dtEmployee");
                    dtTmp1 = DbConn.dbDataSet.Tables["dtEmployee"];
                    if (!isOpen)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    if (dtTmp1.Rows.Count > 0)
                    {
                        DataRow row = dtTmp1.Rows[0];
                        authoriserName = row["EMP_NAME"].ToString().Trim();
                        authoriserEmail = row["EMAIL_AC_NO"].ToString().Trim();
                    }
                }

                // When an administrator enters the leave, the administrator mail address becomes
                // the sender and the applicant is added to the recipients as a comma-joined second
                // address.
                if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin")
                {
                    from = ELeaveSession.AdmEMail;
                    to = to + "," + otherEmail;
                }
                else if ((LoginSession.IsSA == "1" && LoginSession.ELeaveAccess == "sa" && ELeaveSession.SaAutoAppr == "1") || ((lblAutoApproved.Text == "1") && sEmpNo != LoginSession.EmpNo))
                {
                    to = LoginSession.EmpNo == supno ? otherEmail : to + "," + otherEmail;
                }

                // supIC is passed through unchanged when RijndaelPwdEncrypt is "1" or "2".
                // Otherwise it is hex-encrypted before being placed in the link query strings and
                // the form field.
                if (LoginSession.RijndaelPwdEncrypt == "1" || LoginSession.RijndaelPwdEncrypt == "2")
                {
                }
                else
                    supIC = DataUtil.Misc.HexEncrypt(supIC);

                // Subject precedence runs by assignment order. The ApplySubj template fills
                // <#EMP_NAME>, <#DEPARTMENT_CODE> and today's dd-MM-yyyy. The cover-duty and
                // "(Auto Approved)" suffixes are appended. "Modified And Approved" and
                // "Modification" replace the whole subject, dropping earlier suffixes.
                // Cancellation replaces everything.
                subject = "Online Leave Application";
                if (ELeaveSession.ApplySubj != "")
                {
                    subject = ELeaveSession.ApplySubj;
                    subject = subject.Replace("<#EMP_NAME>", applicantName);
                    subject = subject.Replace("<#DEPARTMENT_CODE>", strHrDepartment);
                    subject = subject.Replace("<#SENT_DATE>", DateTime.Now.ToString("dd-MM-yyyy"));
                }
                if (coverDutySupervisor)
                    subject = subject + " - Cover Duty Officer";
                if (lblAutoApproved.Text == "1" && (modifieddate != "" || supModifiedDate != ""))
                    subject = "Online Leave Has Been Modified And Approved";
                else if (lblAutoApproved.Text == "1")
                    subject = subject + " (Auto Approved)";
                else if (modifieddate != "" || supModifiedDate != "")
                    subject = "Online Leave Modification";
                if (cancelFlag != "")
                    subject = "Online Leave Cancellation";

                string attmsg = "";
                string subattmsg = "";
                string subattmsghr = "";
                string headerPart = "";

                // The shared header holds the style block, the applicant title, the company and
                // period (unless HidLvMailCom is "1"), the applied date and the send time. A
                // banner follows, checked in order: resubmit, cancel, modify-and-approve, approve,
                // modify, apply. Last comes the opening of the summary table with its column
                // titles. Cells are left unclosed and rely on HTML's implied end tags.
                headerPart = "<head><style type=text/css>";
                headerPart = headerPart + "body { font-family:Verdana; font-size:" + ELeaveSession.MailFontSize + "; }";
                headerPart = headerPart + "</style></head>";
                headerPart = headerPart + "<body>";
                headerPart = headerPart + empTitle + "<br>";
                if (ELeaveSession.HidLvMailCom != "1")
                    headerPart = headerPart + LoginSession.Company + " " + LoginSession.Period + "<br>";
                headerPart = headerPart + "Date Applied: " + senddate + "<br>";
                headerPart = headerPart + "Sent Time: " + DateTime.Now.ToShortTimeString() + "<br>";
                if (lblUnchanged.Text == "1")
                    headerPart = headerPart + "<center><b>Re-SUBMIT LEAVE AS FOLLOWS</b></center>";
                else if (cancelFlag != "")
                    headerPart = headerPart + "<center><b>CANCEL LEAVE AS FOLLOWS</b></center>";
                else if (lblAutoApproved.Text == "1" && (!string.IsNullOrEmpty(modifieddate) || !string.IsNullOrEmpty(supModifiedDate)))
                    headerPart = headerPart + "<center><b>MODIFY AND APPROVE LEAVE AS FOLLOWS</b></center>";
                else if (lblAutoApproved.Text == "1")
                    headerPart = headerPart + "<center><b>APPROVE LEAVE AS FOLLOWS</b></center>";
                else if (modifieddate != "" || supModifiedDate != "")
                    headerPart = headerPart + "<center><b>MODIFY LEAVE AS FOLLOWS</b></center>";
                else
                    headerPart = headerPart + "<center><b>APPLY LEAVE AS FOLLOWS</b></center>";
                headerPart = headerPart + "<table width=100% border=1 style=font-size:" + ELeaveSession.MailTblSize + "><tr bgcolor=#fdd882>";
                headerPart = headerPart + "<td>LEAVE";
                headerPart = headerPart + "<td>START DATE";
                headerPart = headerPart + "<td>DAY";
                // The header columns and every data row below use the same conditions. HOUR is
                // dropped when HidHour is "1". TIME RANGE appears when SelectTime is "1" or lists
                // the selected leave code. Any change here must be repeated in each row builder,
                // or the columns shift.
                if (ELeaveSession.HidHour != "1") headerPart = headerPart + "<td>HOUR";
                if (ELeaveSession.SelectTime == "1" || Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
                    headerPart = headerPart + "<td>TIME RANGE";
                headerPart = headerPart + "<td>END DATE";
                headerPart = headerPart + "<td>AM/PM";
                // Both bodies grow from this header. Each layout branch appends a data row
                // matching the header columns, the optional per-day table, and the reference and
                // reason lines.
                body = headerPart;

                // Layout "1": one data row with no balances. SelectTime "2" appends the time-in
                // and time-out to the start and end date cells instead of adding a column. The cc
                // body is an exact copy.
                if (mailDropDown == "1")
                {
                    body = body + "<tr><td>" + leavedesc;
                    body = body + "<td>" + startdate;
                    if (ELeaveSession.SelectTime == "2" && timeIn != "") body = body + " " + timeIn;
                    body = body + "<td>" + day;
                    if (ELeaveSession.HidHour != "1") body = body + "<td>" + hour;
                    if (ELeaveSession.SelectTime == "1" || Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
                        body = body + "<td>" + timeIn + " - " + timeOut;
                    body = body + "<td>" + enddate;
                    if (ELeaveSession.SelectTime == "2" && timeOut != "") body = body + " " + timeOut;
                    body = body + "<td>" + ampm;
                    body = body + "</tr></table><br>";
                    if (ELeaveSession.MailDtl == "1")
                        body = body + orderDetails;
                    body = body + refText + " " + reference + "<br>";
                    body = body + reasonText + " " + remarks + "<p>";

                    bodySup = body;
                }
                else if (mailDropDown == "2")
                {
                    bodySup = body;

                    body = body + "<td>BALANCE BEFORE";
                    body = body + "<td>BALANCE AFTER";
                    body = body + "<tr><td>" + leavedesc;
                    body = body + "<td>" + startdate;
                    if (ELeaveSession.SelectTime == "2" && timeIn != "") body = body + " " + timeIn;
                    body = body + "<td>" + day;
                    if (ELeaveSession.HidHour != "1") body = body + "<td>" + hour;
                    if (ELeaveSession.SelectTime == "1" || Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
                        body = body + "<td>" + timeIn + " - " + timeOut;
                    body = body + "<td>" + enddate;
                    if (ELeaveSession.SelectTime == "2" && timeOut != "") body = body + " " + timeOut;
                    body = body + "<td>" + ampm;
                    body = body + "<td>" + ytd;
                    body = body + "<td>" + thisbal;
                    body = body + "</tr></table><br>";
                    if (ELeaveSession.MailDtl == "1")
                        body = body + orderDetails;
                    if (!string.IsNullOrEmpty(leaveBal))
                        body = body + "Above balance is calculated based " + leaveBal + "<p>";
                    body = body + refText + " " + reference + "<br>";
                    body = body + reasonText + " " + remarks + "<p>";
                    // Balance footer, written only when a balance was found. HidLvMailBal "1"
                    // shows nothing, "0" shows the period line and the year-end line, "2" shows
                    // only the year-end line, and any other value shows only the period line. An
                    // auto-approved record shows the after-balance; others show the
                    // before-balance. Example: ytd 10 gives "Staff balance entitlement on period …
                    // = 10 day/hour(s)".
                    if (ytd != "")
                    {
                        string hrtext = "Staff balance entitlement";
                        if (ELeaveSession.MailBalText1 != "")
                            hrtext = ELeaveSession.MailBalText1;
                        string hrtext1 = "Total Taken/Balance @ 31 Dec";
                        if (ELeaveSession.MailBalText2 != "")
                            hrtext1 = ELeaveSession.MailBalText2;
                        // Leave codes listed in CalYearLv use the MailYBalText labels in place of
                        // the normal ones, when those labels are set.
                        if (Str.Contains(ELeaveSession.CalYearLv, leavecode, ','))
                        {
                            if (ELeaveSession.MailYBalText1 != "")
                                hrtext = ELeaveSession.MailYBalText1;
                            if (ELeaveSession.MailYBalText2 != "")
                                hrtext1 = ELeaveSession.MailYBalText2;
                        }
                        string scrHr = "/hour";
                        if (ELeaveSession.HidHour == "1")
                            scrHr = "";
                        if (ELeaveSession.HidLvMailBal == "1")
                        {
                        }
                        else if (ELeaveSession.HidLvMailBal == "0")
                        {
                            if (lblAutoApproved.Text == "1")
                                body = body + "<b>" + hrtext + leaveBal + " = " + thisbal + " day" + scrHr + "(s)</b><br>";
                            else
                                body = body + "<b>" + hrtext + leaveBal + " = " + ytd + " day" + scrHr + "(s)</b><br>";
                            body = body + "<b>" + hrtext1 + " = " + takeText + "/" + balText + " day" + scrHr + "(s)</b>";
                        }
                        else if (ELeaveSession.HidLvMailBal == "2")
                            body = body + "<b>" + hrtext1 + " = " + takeText + "/" + balText + " day" + scrHr + "(s)</b>";
                        else
                        {
                            if (lblAutoApproved.Text == "1")
                                body = body + "<b>" + hrtext + leaveBal + " = " + thisbal + " day" + scrHr + "(s)</b>";
                            else
                                body = body + "<b>" + hrtext + leaveBal + " = " + ytd + " day" + scrHr + "(s)</b>";
                        }
                    }
                    // Finishes the cc copy for layout "2" with the same data row as layout "1", so
                    // its columns match the balance-free header it was copied from.
                    bodySup = bodySup + "<tr><td>" + leavedesc;
                    bodySup = bodySup + "<td>" + startdate;
                    if (ELeaveSession.SelectTime == "2" && timeIn != "") bodySup = bodySup + " " + timeIn;
                    bodySup = bodySup + "<td>" + day;
                    if (ELeaveSession.HidHour != "1") bodySup = bodySup + "<td>" + hour;
                    if (ELeaveSession.SelectTime == "1" || Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
                        bodySup = bodySup + "<td>" + timeIn + " - " + timeOut;
                    bodySup = bodySup + "<td>" + enddate;
                    if (ELeaveSession.SelectTime == "2" && timeOut != "") bodySup = bodySup + " " + timeOut;
                    bodySup = bodySup + "<td>" + ampm;
                    bodySup = bodySup + "</tr></table><br>";
                    if (ELeaveSession.MailDtl == "1")
                        bodySup = bodySup + orderDetails;
                    bodySup = bodySup + refText + " " + reference + "<br>";
                    bodySup = bodySup + reasonText + " " + remarks + "<p>";
                }
                else
                {
                    // Default layout: balances in both bodies. Unlike layout "2", the CalYearLv
                    // label overrides are not applied here. bodySup is copied from the finished
                    // body at the end of this branch.
                    body = body + "<td>BALANCE BEFORE";
                    body = body + "<td>BALANCE AFTER";
                    body = body + "<tr><td>" + leavedesc;
                    body = body + "<td>" + startdate;
                    if (ELeaveSession.SelectTime == "2" && timeIn != "") body = body + " " + timeIn;
                    body = body + "<td>" + day;
                    if (ELeaveSession.HidHour != "1") body = body + "<td>" + hour;
                    if (ELeaveSession.SelectTime == "1" || Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
                        body = body + "<td>" + timeIn + " - " + timeOut;
                    body = body + "<td>" + enddate;
                    if (ELeaveSession.SelectTime == "2" && timeOut != "") body = body + " " + timeOut;
                    body = body + "<td>" + ampm;
                    body = body + "<td>" + ytd;
                    body = body + "<td>" + thisbal;
                    body = body + "</tr></table><br>";
                    if (ELeaveSession.MailDtl == "1")
                        body = body + orderDetails;
                    if (!string.IsNullOrEmpty(leaveBal))
                        body = body + "Above balance is calculated based " + leaveBal + "<p>";
                    body = body + refText + " " + reference + "<br>";
                    body = body + reasonText + " " + remarks + "<p>";
                    if (ytd != "")
                    {
                        string hrtext = "Staff balance entitlement";
                        if (ELeaveSession.MailBalText1 != "")
                            hrtext = ELeaveSession.MailBalText1;
                        string hrtext1 = "Total Taken/Balance @ 31 Dec";
                        if (ELeaveSession.MailBalText2 != "")
                            hrtext1 = ELeaveSession.MailBalText2;
                        string scrHr = "/hour";
                        if (ELeaveSession.HidHour == "1")
                            scrHr = "";
                        if (ELeaveSession.HidLvMailBal == "1")
                        {
                        }
                        else if (ELeaveSession.HidLvMailBal == "0")
                        {
                            if (lblAutoApproved.Text == "1")
                                body = body + "<b>" + hrtext + leaveBal + " = " + thisbal + " day" + scrHr + "(s)</b><br>";
                            else
                                body = body + "<b>" + hrtext + leaveBal + " = " + ytd + " day" + scrHr + "(s)</b><br>";
                            body = body + "<b>" + hrtext1 + " = " + takeText + "/" + balText + " day" + scrHr + "(s)</b>";
                        }
                        else if (ELeaveSession.HidLvMailBal == "2")
                            body = body + "<b>" + hrtext1 + " = " + takeText + "/" + balText + " day" + scrHr + "(s)</b>";
                        else
                        {
                            if (lblAutoApproved.Text == "1")
                                body = body + "<b>" + hrtext + leaveBal + " = " + thisbal + " day" + scrHr + "(s)</b>";
                            else
                                body = body + "<b>" + hrtext + leaveBal + " = " + ytd + " day" + scrHr + "(s)</b>";
                        }
                    }
                    bodySup = body;
                }
                // Travel details are read only when TravelLvCode is set and TravelForm is not "1".
                // They are appended to body after bodySup was copied, so cc recipients never see
                // them. The authoriser copy does include them, because bodyhr is copied from body
                // later.
                if (ELeaveSession.TravelLvCode != "")
                {
                    if (ELeaveSession.TravelForm == "1")
                    {
                    }
                    else
                    {
                        sSql = "select TRAVELDATE,TRAVELPLACE,TRAVELINFO,TRAVELADDR,TRAVELPHONE from LEAVETRAVELINFO where ID = " + iId + " order by TRAVELID";
                        isOpen = DbConn.OpenTable(sSql, "dtLeaveTravelInfo");
                        DataTable dtTravel = DbConn.dbDataSet.Tables["dtLeaveTravelInfo"];
                        if (!isOpen)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }
                        // The table header is written on the first row only. chkTravel closes the
                        // table only if at least one row was written, so a leave with no travel
                        // rows adds nothing.
                        int ixTravel = 0; bool chkTravel = false;
                        foreach (DataRow RowTravel in dtTravel.Rows)
                        {
                            if (ixTravel == 0)
                            {
                                chkTravel = true;
                                body = body + "<p><u><h3>Travel Info</h3></u><table width=100% border=1><tr bgcolor=#fdd882>";
                                body = body + "<td>Date";
                                body = body + "<td>Place";
                                body = body + "<td>Flight Info";
                                body = body + "<td>Address";
                                body = body + "<td>Contact No.";
                            }
                            body = body + "<tr><td>" + RowTravel["TRAVELDATE"].ToString().Trim();
                            body = body + "<td>" + RowTravel["TRAVELPLACE"].ToString().Trim();
                            body = body + "<td>" + RowTravel["TRAVELINFO"].ToString().Trim();
                            body = body + "<td>" + RowTravel["TRAVELADDR"].ToString().Trim();
                            body = body + "<td>" + RowTravel["TRAVELPHONE"].ToString().Trim();
                            ixTravel++;
                        }
                        if (chkTravel) body = body + "</tr></table>";
                    }
                }
                // An attachment always adds the supporting-document note. With AttachURL "1" it
                // also adds a link: ZIP files go through GenerateDownloadUrl, and other files link
                // straight into eLeave/Upload under the first domain.
                if (attachment != "")
                {
                    attmsg = attmsg + "<p>- There is a supporting document attached with the application.";
                    if (ELeaveSession.AttachURL == "1")
                    {
                        if (attachment.ToUpper().Contains(".ZIP"))
                        {
                            attmsg = attmsg + " <a href=\"" + name + "/" + PathUtil.GetSolutionName() + "/" + GenerateDownloadUrl(attachment) + "\">" + ELeaveSession.AttachURLDesc + "</a>";
                        }
                        else
                        {
                            attmsg = attmsg + " <a href=\"" + name + "/" + PathUtil.GetSolutionName() + @"/eLeave/Upload/" + attachment + "\">" + ELeaveSession.AttachURLDesc + "</a>";
                        }
                    }
                }

                // EMAIL_CC2 is a semicolon-separated address list. Single quotes are doubled and
                // each ";" becomes "','", which builds the IN list. Example: "a@x;b@x" becomes in
                // ('a@x','b@x'). Matching employees are named in the "copied to" note of both the
                // main and authoriser bodies.
                if (emailcc2 != "")
                {
                    sSql = "select DISTINCT EMP_NO,EMP_NAME,EMP_ALIAS,EMAIL_AC_NO from EMPLOYEE where EMAIL_AC_NO in ('" + emailcc2.Replace("'", "''").Replace(";", "','") + "')";
                    dtTmp1.Clear();
                    isOpen = DbConn.OpenTable(sSql, "dtEmployee");
                    dtTmp1 = DbConn.dbDataSet.Tables["dtEmployee"];
                    if (!isOpen)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }

                    string empCopy = string.Empty;
                    foreach (DataRow dr in dtTmp1.Rows)
                    {
                        string tmpEmpName = string.Empty;
                        // Name choice for the copied-to list: the alias unless ViewLvByName is
                        // "1", then the full name, then the employee number. Str.Contains on the
                        // comma list skips repeated names, and the trailing comma is cut off when
                        // the note is built.
                        if (dr["EMP_ALIAS"].ToString().Trim() != "" && ELeaveSession.ViewLvByName != "1")
                            tmpEmpName = dr["EMP_ALIAS"].ToString().Trim();
                        else if (dr["EMP_NAME"].ToString().Trim() != "")
                            tmpEmpName = dr["EMP_NAME"].ToString().Trim();
                        else if (dr["EMP_NO"].ToString().Trim() != "")
                            tmpEmpName = dr["EMP_NO"].ToString().Trim();

                        if (!Str.Contains(empCopy, tmpEmpName, ','))
                            empCopy = empCopy + tmpEmpName + ",";
                    }
                    if (empCopy != "")
                    {
                        attmsg = attmsg + "<p>- This leave application has been copied to " + empCopy.Substring(0, empCopy.Length - 1);
                        subattmsghr = subattmsghr + "<p>- This leave application has been copied to " + empCopy.Substring(0, empCopy.Length - 1);
                    }
                }

                if (sendToStin && ELeaveSession.HidStinMsg != "1")
                    attmsg = attmsg + "<p>- You are receiving this email because you are the stand-in supervisor of this employee. This record only appears in your inbox during the leave period of the original supervisor.";
                if (sendToBackup)
                    attmsg = attmsg + "<p>- You are receiving this email because you are assigned as the backup supervisor.";

                // subattmsg is never empty, because it is either CcNote or the default "This is a
                // Cc email." line. The cc body therefore always ends with a Note section.
                if (ELeaveSession.CcNote != "")
                    subattmsg = subattmsg + ELeaveSession.CcNote;
                else
                    subattmsg = subattmsg + "<p>- This is a Cc email.";

                // bodyhr is copied from body here, after the travel info and before the main-body
                // notes and approval links. The authoriser gets the request-to-authorise note
                // while the main recipient is told who will authorise. If there is no authoriser,
                // bodyhr stays empty and is never sent.
                if (!string.IsNullOrEmpty(authoriser))
                {
                    bodyhr = body;
                    subattmsghr = subattmsghr + "<p>- You are requested to authorise this leave application";
                    attmsg = attmsg + "<p>- This leave application to be authorised by " + authoriserName;
                }

                if (!string.IsNullOrEmpty(attmsg))
                    body = body + "<p>Note:" + attmsg;
                if (!string.IsNullOrEmpty(subattmsg))
                    bodySup = bodySup + "<p>Note:" + subattmsg;
                if (!string.IsNullOrEmpty(subattmsghr))
                    bodyhr = bodyhr + "<p>Note:" + subattmsghr;
                // With HidCcReason set, the reason line is taken out of the cc body by exact text
                // match against reasonText, remarks and the trailing paragraph tag, the same form
                // used when the bodies were built.
                if (ELeaveSession.HidCcReason != "")
                    bodySup = bodySup.Replace(reasonText + " " + remarks + "<p>", "<p>");

                // Action links are added only for records waiting on approval; auto-approved mail
                // has none. The company name is prepared for URLs: "&" becomes "-n-", the
                // parentheses are percent-encoded, and "#" is removed, with its position passed as
                // hash. Example: "A&B (M)#1" gives "A-n-B %28M%291" and hashPos 13, counted in the
                // escaped string.
                if (lblAutoApproved.Text != "1")
                {
                    string tmpCompany = LoginSession.Company;
                    if (tmpCompany.Contains("&")) tmpCompany = tmpCompany.Replace("&", "-n-");
                    tmpCompany = tmpCompany.Contains("(") ? tmpCompany.Replace("(", "%28") : tmpCompany;
                    tmpCompany = tmpCompany.Contains(")") ? tmpCompany.Replace(")", "%29") : tmpCompany;

                    int hashPos = tmpCompany.IndexOf('#');
                    if (tmpCompany.Contains("#")) tmpCompany = tmpCompany.Replace("#", "");
                    // MailQLink style: links to redirect.aspx carrying the recipient id, access
                    // level, company, period, cycle and p. The inbox link uses supinbox=1. Approve
                    // and reject add goto=Lv-CheckLeave, the leave id and an optional autoClose
                    // value. A second set under name2 uses Lv-ViewLeave. Only body receives these
                    // links.
                    if (ELeaveSession.MailQLink != "")
                    {
                        string strTail = "&emp=" + supno + "&access=Supervisor&company=" + tmpCompany + "&logcompany=" + tmpCompany;
                        strTail = strTail + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + supIC;
                        string strRedirect = "";
                        // strRedirect adds link=1 for old-style logins and the hash position when
                        // the company name had a "#". It is attached to every MailQLink URL but
                        // not to the MailALinkText URLs.
                        if (LoginSession.OldLogin == "1") strRedirect = "&link=1";
                        if (hashPos >= 0) strRedirect = strRedirect + "&hash=" + hashPos.ToString();

                        body = body + "<p><a href=\"" + name + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&supinbox=1" + strRedirect + strTail + "\">" + ELeaveSession.MailQLink + "</a>";
                        if (ELeaveSession.MailAppr != "")
                        {
                            strTail = "&emp=" + supno + "&access=sup&company=" + tmpCompany + "&logcompany=" + tmpCompany;
                            strTail = strTail + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + supIC + "&goto=Lv-CheckLeave&lvid=" + iId;
                            if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth)) strTail = strTail + "&autoClose=" + ELeaveSession.MailApprMth;

                            body = body + "<p><p><a href=\"" + name + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + strRedirect + strTail + "\">" + ELeaveSession.MailAppr + "</a>";
                        }
                        if (ELeaveSession.MailRjct != "")
                        {
                            strTail = "&emp=" + supno + "&access=sup&company=" + tmpCompany + "&logcompany=" + tmpCompany;
                            strTail = strTail + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + supIC + "&goto=Lv-CheckLeave&lvid=" + iId;
                            if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth)) strTail = strTail + "&autoClose=" + ELeaveSession.MailRjctMth;

                            body = body + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + name + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + strRedirect + strTail + "\">" + ELeaveSession.MailRjct + "</a>";
                        }
                        if (ELeaveSession.MailQLink2 != "")
                        {
                            strTail = "&emp=" + supno + "&access=Supervisor&company=" + tmpCompany + "&logcompany=" + tmpCompany;
                            strTail = strTail + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + supIC;

                            body = body + "<p><p><a href=\"" + name2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&supinbox=1" + strRedirect + strTail + "\">" + ELeaveSession.MailQLink2 + "</a>";
                            if (ELeaveSession.MailAppr != "")
                            {
                                strTail = "&emp=" + supno + "&access=sup&company=" + tmpCompany + "&logcompany=" + tmpCompany;
                                strTail = strTail + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + supIC + "&goto=Lv-ViewLeave&lvid=" + iId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth)) strTail = strTail + "&autoClose=" + ELeaveSession.MailApprMth;

                                body = body + "<p><p><a href=\"" + name2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + strRedirect + strTail + "\">" + ELeaveSession.MailAppr + "</a>";
                            }
                            if (ELeaveSession.MailRjct != "")
                            {
                                strTail = "&emp=" + supno + "&access=sup&company=" + tmpCompany + "&logcompany=" + tmpCompany;
                                strTail = strTail + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + supIC + "&goto=Lv-ViewLeave&lvid=" + iId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth)) strTail = strTail + "&autoClose=" + ELeaveSession.MailRjctMth;

                                body = body + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + name2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + strRedirect + strTail + "\">" + ELeaveSession.MailRjct + "</a>";
                            }
                        }
                        // The do-not-forward line is added only in the MailQLink style, because
                        // those links carry the p value.
                        body = body + "<p>- For security concern, please do not forward this email.";
                    }
                    else if (ELeaveSession.MailALinkText != "")
                    {
                        // MailALinkText style: a login link, taken from MailALink or MailALink2
                        // with <#SUP_NO> replaced by the recipient, or Login.aspx for the company
                        // when unset. These links and their approve/reject links are written into
                        // both body and bodyhr.
                        string strLink = "/" + PathUtil.GetSolutionName();
                        string strLink2 = "/" + PathUtil.GetSolutionName();
                        if (!string.IsNullOrEmpty(ELeaveSession.MailALink))
                        {
                            strLink = strLink + ELeaveSession.MailALink;
                            strLink = strLink.Replace("<#SUP_NO>", supno);
                        }
                        else
                            strLink = strLink + "/Login.aspx?company=" + tmpCompany;
                        if (!string.IsNullOrEmpty(ELeaveSession.MailALink2))
                        {
                            strLink2 = strLink2 + ELeaveSession.MailALink2;
                            strLink2 = strLink2.Replace("<#SUP_NO>", supno);
                        }
                        else
                            strLink2 = strLink2 + "/Login.aspx?company=" + tmpCompany;
                        // When the ADSignOn app setting is "1", the first link is replaced by
                        // ADLogin.aspx going to the supervisor inbox. It adds the cross company
                        // and recipient when strCompany is set, and the hash position. The
                        // second-domain link keeps its earlier value.
                        if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1")
                        {
                            strLink = "/" + PathUtil.GetSolutionName() + "/ADLogin.aspx?company=" + tmpCompany + "&eapplication=eLeave&goto=SupInbox";
                            if (!string.IsNullOrEmpty(strCompany))
                                strLink = strLink + "&crosscompany=" + strCompany + "&empid=" + supno;
                            if (hashPos >= 0)
                                strLink = strLink + "&hash=" + hashPos.ToString();
                        }
                        // Old-style sessions always get the static /ehr/index.html path, even over
                        // the ADSignOn link.
                        if (LoginSession.Style == "old" || LoginSession.OldLogin == "1")
                            strLink = "/ehr/index.html";

                        body = body + "<p><a href=\"" + name + strLink + "\">" + ELeaveSession.MailALinkText + "</a>";
                        bodyhr = bodyhr + "<p><a href=\"" + name + strLink + "\">" + ELeaveSession.MailALinkText + "</a>";
                        if (ELeaveSession.MailAppr != "")
                        {
                            string strTail = "&emp=" + supno + "&access=sup&company=" + tmpCompany + "&logcompany=" + tmpCompany;
                            strTail = strTail + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + supIC + "&goto=Lv-CheckLeave&lvid=" + iId;
                            if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth)) strTail = strTail + "&autoClose=" + ELeaveSession.MailApprMth;

                            body = body + "<p><p><a href=\"" + name + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + strTail + "\">" + ELeaveSession.MailAppr + "</a>";
                            bodyhr = bodyhr + "<p><p><a href=\"" + name + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + strTail + "\">" + ELeaveSession.MailAppr + "</a>";
                        }
                        if (ELeaveSession.MailRjct != "")
                        {
                            string strTail = "&emp=" + supno + "&access=sup&company=" + tmpCompany + "&logcompany=" + tmpCompany;
                            strTail = strTail + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + supIC + "&goto=Lv-CheckLeave&lvid=" + iId;
                            if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth)) strTail = strTail + "&autoClose=" + ELeaveSession.MailRjctMth;

                            body = body + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + name + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + strTail + "\">" + ELeaveSession.MailRjct + "</a>";
                            bodyhr = bodyhr + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + name + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + strTail + "\">" + ELeaveSession.MailRjct + "</a>";
                        }
                        if (ELeaveSession.MailALinkText2 != "")
                        {
                            body = body + "<p><p><a href=\"" + name2 + strLink2 + "\">" + ELeaveSession.MailALinkText2 + "</a>";
                            bodyhr = bodyhr + "<p><p><a href=\"" + name2 + strLink2 + "\">" + ELeaveSession.MailALinkText2 + "</a>";
                            if (ELeaveSession.MailAppr != "")
                            {
                                string strTail = "&emp=" + supno + "&access=sup&company=" + tmpCompany + "&logcompany=" + tmpCompany;
                                strTail = strTail + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + supIC + "&goto=Lv-CheckLeave&lvid=" + iId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailApprMth)) strTail = strTail + "&autoClose=" + ELeaveSession.MailApprMth;

                                body = body + "<p><p><a href=\"" + name2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + strTail + "\">" + ELeaveSession.MailAppr + "</a>";
                                bodyhr = bodyhr + "<p><p><a href=\"" + name2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + strTail + "\">" + ELeaveSession.MailAppr + "</a>";
                            }
                            if (ELeaveSession.MailRjct != "")
                            {
                                string strTail = "&emp=" + supno + "&access=sup&company=" + tmpCompany + "&logcompany=" + tmpCompany;
                                strTail = strTail + "&logperiod=" + LoginSession.Period + "&logcycle=" + LoginSession.Cycle + "&p=" + supIC + "&goto=Lv-CheckLeave&lvid=" + iId;
                                if (!string.IsNullOrEmpty(ELeaveSession.MailRjctMth)) strTail = strTail + "&autoClose=" + ELeaveSession.MailRjctMth;

                                body = body + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + name2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + strTail + "\">" + ELeaveSession.MailRjct + "</a>";
                                bodyhr = bodyhr + "&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;<a href=\"" + name2 + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + strTail + "\">" + ELeaveSession.MailRjct + "</a>";
                            }
                        }
                    }
                    else
                    {
                        // Fallback style when no link text is configured: an HTML form posting to
                        // the cgi redirect, with the recipient, company, logcompany (LogCompany
                        // when not null), period and cycle as hidden fields. With MailBLink the p
                        // value is embedded as a hidden field; otherwise the reader must type it
                        // into a password box.
                        body = body + "<form action=\"" + name + "/" + PathUtil.GetSolutionName() + "/eLeave/cgi/eleave.exe/redirect\" target=_blank method=post>";
                        body = body + "<input type=hidden name=emp value=" + supno + ">";
                        body = body + "<input type=hidden name=company value=" + tmpCompany + ">";
                        string tmpCompany1 = LoginSession.Company;
                        if (LoginSession.LogCompany != null)
                            tmpCompany1 = LoginSession.LogCompany;
                        body = body + "<input type=hidden name=logcompany value=" + tmpCompany1 + ">";
                        body = body + "<input type=hidden name=logperiod value=" + LoginSession.Period + ">";
                        body = body + "<input type=hidden name=logcycle value=" + LoginSession.Cycle + ">";
                        if (ELeaveSession.MailBLink != "")
                            body = body + ELeaveSession.MailBLink + " <input type=hidden name=p value=" + supIC + "><input type=submit value=\"-->\">";
                        else
                            body = body + "Password <input type=password name=p><input type=submit value=\"-->\">";
                        body = body + "</form>";
                    }
                }

                // The optional MailMessage footer and the closing tags go only into body. bodySup
                // and bodyhr are sent without them.
                if (ELeaveSession.MailMessage != "")
                    body = body + "<p>" + ELeaveSession.MailMessage;
                body += "</body></html>";

                // emailcc2 collects extra cc addresses, each added only when Str.Contains finds it
                // absent from the semicolon list: the fixed CcApyEmail, the original approver when
                // routing moved away (CcSupIsOnLv "1"), and the applier when the current recipient
                // modified the record and is the login.
                if (ELeaveSession.CcApyEmail != "")
                {
                    if (!Str.Contains(emailcc2, ELeaveSession.CcApyEmail, ';'))
                    {
                        if (emailcc2 != "")
                            emailcc2 = emailcc2 + ";" + ELeaveSession.CcApyEmail;
                        else
                            emailcc2 = ELeaveSession.CcApyEmail;
                    }
                }
                if (ELeaveSession.CcSupIsOnLv == "1" && primaryEleaveSup != "")
                {
                    string strOtherEmail = "";
                    if (!adpLeave.GetEmpEmail(ref DbConn, ref CrossDbConn, primaryEleaveSup, out strOtherEmail))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    if (strOtherEmail != "")
                    {
                        if (!Str.Contains(emailcc2, strOtherEmail, ';'))
                        {
                            if (emailcc2 != "")
                                emailcc2 = emailcc2 + ";" + strOtherEmail;
                            else
                                emailcc2 = strOtherEmail;
                        }
                    }
                }
                if (supModifiedDate != "" && LoginSession.EmpNo == supno)
                {
                    string strOtherEmail = "";
                    if (!adpLeave.GetEmpEmail(ref DbConn, ref CrossDbConn, empno, out strOtherEmail))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    if (!string.IsNullOrEmpty(strOtherEmail))
                    {
                        if (!Str.Contains(emailcc2, strOtherEmail, ';'))
                        {
                            if (emailcc2 != "")
                                emailcc2 = emailcc2 + ";" + strOtherEmail;
                            else
                                emailcc2 = strOtherEmail;
                        }
                    }
                }
                // With SupModAppr "1", a modified-and-auto-approved record sends no separate cc
                // copy. All emailcc2 addresses collected above are dropped.
                if (ELeaveSession.SupModAppr == "1" && lblAutoApproved.Text == "1" && (modifieddate != "" || supModifiedDate != ""))
                {
                    emailcc2 = "";
                }

                // Extra cc addresses apply only to an auto-approved record whose APRROVED is "Y".
                // They are HREmail when lblHRAlert is "1", supervisors 1 to 5, the entry person,
                // and the CCEMP and CCEMP2 employees of the leave type. They all end up in
                // hrEmail, which becomes the main message's Cc.
                if (lblAutoApproved.Text == "1" && approved == "Y")
                {
                    if (lblHRAlert.Text == "1" && ELeaveSession.HREmail != "")
                        hrEmail = ELeaveSession.HREmail;
                    // Looks up all five supervisor addresses in one query. CcSupOnAppr "1" leaves
                    // out the login's own address; "2" includes every supervisor. removeEmail true
                    // means the address is added. Each address is appended to emailcc only if not
                    // already present.
                    if (ELeaveSession.CcSupOnAppr == "1" || ELeaveSession.CcSupOnAppr == "2")
                    {
                        sSql = "select (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE) as SUP1_EMAIL, (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE2) as SUP2_EMAIL, (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE3) as SUP3_EMAIL, (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE4) as SUP4_EMAIL, (select EMAIL_AC_NO from EMPLOYEE where EMP_NO = E.SUPERVISOR_CODE5) as SUP5_EMAIL from EMPLOYEE E where EMP_NO = '" + sEmpNo + "'";
                        dtTmp1.Clear();
                        isOpen = DbConn.OpenTable(sSql, "dtEmployee");
                        dtTmp1 = DbConn.dbDataSet.Tables["dtEmployee"];
                        if (!isOpen)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            CloseDB();
                            return false;
                        }
                        string supEmail1 = "";
                        string supEmail2 = "";
                        string supEmail3 = "";
                        string supEmail4 = "";
                        string supEmail5 = "";
                        if (dtTmp1.Rows.Count > 0)
                        {
                            DataRow row = dtTmp1.Rows[0];
                            supEmail1 = row["SUP1_EMAIL"].ToString().Trim();
                            supEmail2 = row["SUP2_EMAIL"].ToString().Trim();
                            supEmail3 = row["SUP3_EMAIL"].ToString().Trim();
                            supEmail4 = row["SUP4_EMAIL"].ToString().Trim();
                            supEmail5 = row["SUP5_EMAIL"].ToString().Trim();
                        }
                        if (!string.IsNullOrEmpty(supEmail1))
                        {
                            removeEmail = true;
                            if (ELeaveSession.CcSupOnAppr == "1")
                            {
                                if (LoginSession.EmpEmail == supEmail1)
                                    removeEmail = false;
                            }
                            if (removeEmail && !Str.Contains(emailcc, supEmail1, ';'))
                            {
                                if (emailcc != "")
                                    emailcc = emailcc + ";" + supEmail1;
                                else
                                    emailcc = supEmail1;
                            }
                        }
                        if (!string.IsNullOrEmpty(supEmail2))
                        {
                            removeEmail = true;
                            if (ELeaveSession.CcSupOnAppr == "1")
                            {
                                if (LoginSession.EmpEmail == supEmail2)
                                    removeEmail = false;
                            }
                            if (removeEmail && !Str.Contains(emailcc, supEmail2, ';'))
                            {
                                if (emailcc != "")
                                    emailcc = emailcc + ";" + supEmail2;
                                else
                                    emailcc = supEmail2;
                            }
                        }
                        if (!string.IsNullOrEmpty(supEmail3))
                        {
                            removeEmail = true;
                            if (ELeaveSession.CcSupOnAppr == "1")
                            {
                                if (LoginSession.EmpEmail == supEmail3)
                                    removeEmail = false;
                            }
                            if (removeEmail && !Str.Contains(emailcc, supEmail3, ';'))
                            {
                                if (emailcc != "")
                                    emailcc = emailcc + ";" + supEmail3;
                                else
                                    emailcc = supEmail3;
                            }
                        }
                        if (!string.IsNullOrEmpty(supEmail4))
                        {
                            removeEmail = true;
                            if (ELeaveSession.CcSupOnAppr == "1")
                            {
                                if (LoginSession.EmpEmail == supEmail4)
                                    removeEmail = false;
                            }
                            if (removeEmail && !Str.Contains(emailcc, supEmail4, ';'))
                            {
                                if (emailcc != "")
                                    emailcc = emailcc + ";" + supEmail4;
                                else
                                    emailcc = supEmail4;
                            }
                        }
                        if (!string.IsNullOrEmpty(supEmail5))
                        {
                            removeEmail = true;
                            if (ELeaveSession.CcSupOnAppr == "1")
                            {
                                if (LoginSession.EmpEmail == supEmail5)
                                    removeEmail = false;
                            }
                            if (removeEmail && !Str.Contains(emailcc, supEmail5, ';'))
                            {
                                if (emailcc != "")
                                    emailcc = emailcc + ";" + supEmail5;
                                else
                                    emailcc = supEmail5;
                            }
                        }
                    }
                    // With ReplyToEntry "1" or "2", the person who entered the record (APPLIER) is
                    // copied when it differs from the applicant and is not empty.
                    if (ELeaveSession.ReplyToEntry == "1" || ELeaveSession.ReplyToEntry == "2")
                    {
                        if (empno != sEmpNo && empno != "")
                        {
                            string strEntryEmail = "";
                            if (!adpLeave.GetEmpEmail(ref DbConn, ref CrossDbConn, empno, out strEntryEmail))
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LvAdd10430");
                                CloseDB();
                                return false;
                            }
                            if (strEntryEmail != "")
                            {
                                if (!Str.Contains(emailcc, strEntryEmail, ';'))
                                {
                                    if (emailcc != "")
                                        emailcc = emailcc + ";" + strEntryEmail;
                                    else
                                        emailcc = strEntryEmail;
                                }
                            }
                        }
                    }
                    // emailcc is merged into hrEmail here, so everything collected so far reaches
                    // the main message as Cc.
                    if (emailcc != "")
                    {
                        if (hrEmail != "")
                            hrEmail = hrEmail + ";" + emailcc;
                        else
                            hrEmail = emailcc;
                    }
                    if (ccLeave != "")
                    {
                        ccLeave = ccLeave.Replace(";", ",");
                        // CCEMP holds employee numbers separated by ";" or ",". Both are turned
                        // into an IN list, and every matching address is appended to hrEmail.
                        sSql = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO in ('" + ccLeave.Replace(",", "','") + "')";
                        dtTmp1.Clear();
                        isOpen = DbConn.OpenTable(sSql, "dtEmployee");
                        dtTmp1 = DbConn.dbDataSet.Tables["dtEmployee"];
                        if (!isOpen)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVADD11291");
                            CloseDB();
                            return false;
                        }
                        foreach (DataRow Rows in dtTmp1.Rows)
                        {
                            if (hrEmp1 != "")
                                hrEmp1 = hrEmp1 + ";" + Rows["EMAIL_AC_NO"].ToString().Trim();
                            else
                                hrEmp1 = Rows["EMAIL_AC_NO"].ToString().Trim();
                        }
                    }
                    if (hrEmp1 != "")
                    {
                        if (hrEmail != "")
                            hrEmail = hrEmail + ";" + hrEmp1;
                        else
                            hrEmail = hrEmp1;
                    }
                    if (ccLeave2 != "")
                    {
                        ccLeave2 = ccLeave2.Replace(";", ",");
                        sSql = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO in ('" + ccLeave2.Replace(",", "','") + "')";
                        dtTmp1.Clear();
                        isOpen = DbConn.OpenTable(sSql, "dtEmployee");
                        dtTmp1 = DbConn.dbDataSet.Tables["dtEmployee"];
                        if (!isOpen)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#LVVIEW0062");
                            CloseDB();
                            return false;
                        }
                        foreach (DataRow Rows in dtTmp1.Rows)
                        {
                            if (hrEmp2 != "")
                                hrEmp2 = hrEmp2 + ";" + Rows["EMAIL_AC_NO"].ToString().Trim();
                            else
                                hrEmp2 = Rows["EMAIL_AC_NO"].ToString().Trim();
                        }
                    }
                    if (hrEmp2 != "")
                    {
                        // CCEMP2 employees are copied only when the after-balance reads exactly
                        // "0" and differs from the before-balance. Example: ytd "2", thisbal "0"
                        // copies them. The test compares strings, so a result printed as "0.0"
                        // does not match.
                        if (thisbal == "0" && ytd != thisbal)
                        {
                            if (hrEmail != "")
                                hrEmail = hrEmail + ";" + hrEmp2;
                            else
                                hrEmail = hrEmp2;
                        }
                    }
                }

                // Address-specific extra cc: when the recipient matches CcAppFrom, ignoring case,
                // CcAppTo is added to hrEmail. A comma-joined recipient list never matches.
                if (ELeaveSession.CcAppFrom != "" && ELeaveSession.CcAppTo != "")
                {
                    if (to.ToLower() == ELeaveSession.CcAppFrom.ToLower())
                    {
                        if (hrEmail != "")
                            hrEmail = hrEmail + ";" + ELeaveSession.CcAppTo;
                        else
                            hrEmail = ELeaveSession.CcAppTo;
                    }
                }

                // The login's own address becomes the sender, except when SentByEntry is "1",
                // IsEntry is set and IsEntryQuery is empty. Only in that case does an earlier
                // sender (template, first supervisor or administrator address) survive.
                // ApplySender overrides everything, and NoneSender fills an empty sender.
                if (!(ELeaveSession.SentByEntry == "1" && LoginSession.IsEntry != "") || LoginSession.IsEntryQuery != "")
                    from = LoginSession.EmpEmail;
                if (ELeaveSession.ApplySender != "")
                    from = ELeaveSession.ApplySender;
                if (from == "" && ELeaveSession.NoneSender != "")
                    from = ELeaveSession.NoneSender;

                mailMsg.From = from;
                mailMsg.Subject = subject;
                mailMsg.Body = body;
                mailMsg.Cc = hrEmail;
                // With no recipient, the cc list is promoted to the To line and the Cc is cleared,
                // so those addresses are not listed twice. If both were empty, to stays empty and
                // the blank-receiver branch runs.
                if (to == "")
                {
                    to = hrEmail;
                    mailMsg.Cc = "";
                }

                // Removes from the cc copy list any address already in the main message's Cc, by
                // exact case-sensitive match. The list is rebuilt with a trailing ";". Example:
                // hrEmail "a;b" and emailcc2 "b;c" give "c;".
                if (emailcc2 != "")
                {
                    List<string> ccHr = hrEmail.Split(';').ToList<string>();
                    List<string> ccOther = emailcc2.Split(';').ToList<string>();
                    emailcc2 = "";
                    foreach (string ccEmail in ccOther)
                    {
                        if (!ccHr.Contains(ccEmail))
                            emailcc2 = emailcc2 + ccEmail + ";";
                    }
                }

                // Attachment mode writes the finished HTML body to the report folder, attaches
                // that file, and replaces the visible body with a one-line pointer. The cc and
                // authoriser bodies stay inline.
                if (ELeaveSession.MailAttachment == "1")
                {
                    System.IO.StreamWriter writer = new System.IO.StreamWriter(attmt + fnName);
                    writer.Write(mailMsg.Body);
                    writer.Close();
                    System.Web.Mail.MailAttachment attach = new System.Web.Mail.MailAttachment(attmt + fnName);
                    mailMsg.Attachments.Add(attach);
                    mailMsg.Body = "Please find the attachment for leave details.";
                }

                // Sending requires DisableEmail not "1" and a non-empty recipient. Otherwise the
                // else branch records a blank-receiver failure.
                if (ELeaveSession.DisableEmail != "1" && !string.IsNullOrEmpty(to))
                {
                    // ExcludeEmail is a comma list of recipients that must never be mailed. An
                    // exact match on the whole To value returns true at once, before any MailLog
                    // row or SMS row is written.
                    if (!string.IsNullOrEmpty(ELeaveSession.ExcludeEmail))
                    {
                        string[] strExcludeEmail = ELeaveSession.ExcludeEmail.Split(',');
                        for (int idx = 0; idx < strExcludeEmail.Length; idx++)
                        {
                            if (to == strExcludeEmail[idx])
                            {
                                return true;
                            }
                        }
                    }

                    mailMsg.To = to;
                    // StoreEmail "1" records the main message in the EMAIL table instead of
                    // sending it. MAIL_ID is a 12-hour yyMMddhhmmss stamp followed by the leave
                    // id. Quotes are doubled in each field. Cc copies and the authoriser copy are
                    // not stored, and the log records "Stored".
                    if (ELeaveSession.StoreEmail == "1")
                    {
                        sSql = "insert into EMAIL (MAIL_ID,MAIL_FROM,MAIL_TO,MAIL_CC,MAIL_SUBJECT,MAIL_BODY) values ('" + DateTime.Now.ToString("yyMMddhhmmss") + iId + "','" + (mailMsg.From ?? "").Replace("'", "''") + "','" + (mailMsg.To ?? "").Replace("'", "''") + "','" + (mailMsg.Cc ?? "").Replace("'", "''") + "','" + (mailMsg.Subject ?? "").Replace("'", "''") + "','" + (mailMsg.Body ?? "").Replace("'", "''") + "')";
                        boolResult = DbConn.ExecuteNonQuery(sSql,false);
                        if (boolResult == false)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sSql);
                            CloseDB();
                            return false;
                        }
                        successMsg = "Stored";
                    }
                    else
                    {
                        // StoreEmail "2" also saves the full HTML body under the page folder's
                        // EMAIL directory, then sends normally. Quotes and slashes are stripped
                        // from the name. The loop spins until a name for the current second is
                        // free, so it waits for the clock to move on when a file with the same
                        // name already exists.
                        if (ELeaveSession.StoreEmail == "2")
                        {
                            while (true)
                            {
                                string strTime = sEmpNo + "_" + leavecode + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_Apply.html";
                                strTime = strTime.Replace("'", "");
                                strTime = strTime.Replace("/", "");
                                strTime = strTime.Replace("\\", "");
                                strTime = Server.MapPath(".") + @"\EMAIL\" + strTime;
                                if (!System.IO.File.Exists(strTime))
                                {
                                    using (System.IO.StreamWriter writer = new System.IO.StreamWriter(strTime))
                                    {
                                        writer.Write(body);
                                        writer.Close();
                                    }
                                    break;
                                }
                            }
                        }
                        // The Email helper transport carries server, port, SSL, authentication (on
                        // for SMTPAuth "1" or "2"), login id, display name and password. The same
                        // Parameter object is reused for the cc copy and the authoriser copy. A
                        // failed send does not stop the others: it sets successMsg to "Failed" and
                        // keeps the last error for the log.
                        if (ELeaveSession.SMTPType == "mailbee")
                        {
                            Email.Parameter p = new Email.Parameter();
                            p.DbConn = DbConn;
                            p.MailServerIP = smtp;
                            if (ELeaveSession.SMTPPort != "")
                                p.MailServerPort = ELeaveSession.SMTPPort;
                            if (ELeaveSession.SMTPSSL == "1")
                                p.EnableSSL = true;
                            if (ELeaveSession.SMTPAuth == "1" || ELeaveSession.SMTPAuth == "2")
                                p.EnableAuthentication = true;
                            p.LoginId = ELeaveSession.SMTPAuthID;
                            p.LoginName = ELeaveSession.SMTPAuthID;
                            if (ELeaveSession.SMTPAuthName != "")
                                p.LoginName = ELeaveSession.SMTPAuthName;
                            p.LoginPwd = ELeaveSession.SMTPAuthPwd;
                            p.MailTool = ELeaveSession.SMTPType;
                            p.From = mailMsg.From;
                            p.To = mailMsg.To;
                            p.CC = mailMsg.Cc;
                            if (ELeaveSession.MailAttachment == "1")
                                p.Attachment = attmt + fnName;
                            p.Body = mailMsg.Body;
                            p.Subject = mailMsg.Subject;
                            Email mail = new Email(p);
                            boolResult = mail.Send();
                            if (boolResult == false)
                            {
                                MsgBox.MsgPrompt(this, mail.ErrMsg);
                                successMsg = "Failed";
                                errMsg = mail.ErrMsg;
                            }
                            // The cc copy goes to emailcc2 with the cc body, no Cc, and no
                            // attachment in attachment mode.
                            if (emailcc2 != "")
                            {
                                p.Body = bodySup;
                                p.To = emailcc2;
                                p.CC = "";
                                if (ELeaveSession.MailAttachment == "1")
                                    p.Attachment = "";
                                mail = new Email(p);
                                boolResult = mail.Send();
                                if (boolResult == false)
                                {
                                    MsgBox.MsgPrompt(this, mail.ErrMsg);
                                    successMsg = "Failed";
                                    errMsg = mail.ErrMsg;
                                }
                            }
                            // The authoriser copy reuses p and keeps whatever Attachment value the
                            // earlier steps left on it.
                            if (authoriserEmail != "")
                            {
                                p.Body = bodyhr;
                                p.To = authoriserEmail;
                                p.CC = "";
                                mail = new Email(p);
                                boolResult = mail.Send();
                                if (boolResult == false)
                                {
                                    MsgBox.MsgPrompt(this, mail.ErrMsg);
                                    successMsg = "Failed";
                                    errMsg = mail.ErrMsg;
                                }
                            }
                        }
                        else
                        {
                            // Authenticated sends use System.Net.Mail. The host is first stored in
                            // the static System.Web.Mail SmtpServer and then read back for
                            // SmtpClient. An exception from any Send here goes to the catch block
                            // instead of setting successMsg.
                            if (ELeaveSession.SMTPAuth == "1" || ELeaveSession.SMTPAuth == "2")
                            {
                                System.Web.Mail.SmtpMail.SmtpServer = smtp;
                                System.Net.Mail.MailMessage mailMsg1 = null;
                                // SMTPAuth "1" builds the message from the From and To strings,
                                // and To may be a comma-joined list. SMTPAuth "2" uses a sender
                                // with display name empname, or SMTPAuthName when that is set, and
                                // requires To to be a single address for MailAddress.
                                if (ELeaveSession.SMTPAuth == "1")
                                    mailMsg1 = new System.Net.Mail.MailMessage(mailMsg.From, mailMsg.To, mailMsg.Subject, mailMsg.Body);
                                else if (ELeaveSession.SMTPAuth == "2")
                                {
                                    if (ELeaveSession.SMTPAuthName != "")
                                        empname = ELeaveSession.SMTPAuthName;
                                    mailMsg1 = new System.Net.Mail.MailMessage(new System.Net.Mail.MailAddress(from, empname), new System.Net.Mail.MailAddress(mailMsg.To));
                                    mailMsg1.Body = mailMsg.Body;
                                    mailMsg1.Subject = mailMsg.Subject;
                                }
                                // The semicolon Cc list is split and each non-empty entry is
                                // added. An empty entry from a trailing ";" is skipped.
                                if (!string.IsNullOrEmpty(mailMsg.Cc))
                                {
                                    string[] ccEmail = mailMsg.Cc.Split(';');
                                    for (int idx = 0; idx < ccEmail.Length; idx++)
                                    {
                                        if (!string.IsNullOrEmpty(ccEmail[idx]))
                                            mailMsg1.CC.Add(ccEmail[idx]);
                                    }
                                }
                                mailMsg1.IsBodyHtml = true;
                                if (ELeaveSession.MailAttachment == "1")
                                {
                                    System.Net.Mail.Attachment attach = new System.Net.Mail.Attachment(attmt + fnName);
                                    mailMsg1.Attachments.Add(attach);
                                }

                                // Port and SSL come from session settings, and an empty SMTPPort
                                // keeps the client default. Default credentials are turned off so
                                // the configured SMTPAuthID and SMTPAuthPwd are used.
                                System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(System.Web.Mail.SmtpMail.SmtpServer);
                                if (ELeaveSession.SMTPPort != "")
                                    smtpClient.Port = Convert.ToInt32(ELeaveSession.SMTPPort);
                                if (ELeaveSession.SMTPSSL == "1")
                                    smtpClient.EnableSsl = true;
                                System.Net.NetworkCredential smtpCred = new System.Net.NetworkCredential(ELeaveSession.SMTPAuthID, ELeaveSession.SMTPAuthPwd);
                                smtpClient.UseDefaultCredentials = false;
                                smtpClient.Credentials = smtpCred;
                                smtpClient.Send(mailMsg1);
                                // The same message object is reused for the cc copy. Recipients,
                                // Cc and any attachment are cleared, each address is added once,
                                // and sender and subject stay the same.
                                if (emailcc2 != "")
                                {
                                    mailMsg1.Body = bodySup;
                                    mailMsg1.To.Clear();
                                    mailMsg1.CC.Clear();
                                    if (ELeaveSession.MailAttachment == "1")
                                        mailMsg1.Attachments.Clear();
                                    string[] ccEmail = emailcc2.Split(';');
                                    for (int idx = 0; idx < ccEmail.Length; idx++)
                                    {
                                        if (!string.IsNullOrEmpty(ccEmail[idx]))
                                        {
                                            sendEmail = true;
                                            for (int j = 0; j < mailMsg1.To.Count; j++)
                                                if (mailMsg1.To[j].ToString() == ccEmail[idx])
                                                    sendEmail = false;
                                            if (sendEmail)
                                                mailMsg1.To.Add(ccEmail[idx]);
                                        }
                                    }
                                    smtpClient.Send(mailMsg1);
                                }
                                // The authoriser copy is sent last on the same message object,
                                // with a single recipient and the authoriser body.
                                if (authoriserEmail != "")
                                {
                                    mailMsg1.Body = bodyhr;
                                    mailMsg1.CC.Clear();
                                    mailMsg1.To.Clear();
                                    if (ELeaveSession.MailAttachment == "1")
                                        mailMsg1.Attachments.Clear();
                                    mailMsg1.To.Add(authoriserEmail);
                                    smtpClient.Send(mailMsg1);
                                }
                            }
                            else
                            {
                                // Without SMTP authentication the static System.Web.Mail sender is
                                // used. mailMsg is changed in place for the cc and authoriser
                                // copies, and its semicolon address lists are passed through
                                // unchanged.
                                System.Web.Mail.SmtpMail.SmtpServer = smtp;
                                System.Web.Mail.SmtpMail.Send(mailMsg);
                                if (emailcc2 != "")
                                {
                                    if (ELeaveSession.MailAttachment == "1")
                                        mailMsg.Attachments.Clear();
                                    mailMsg.To = emailcc2;
                                    mailMsg.Cc = "";
                                    mailMsg.Body = bodySup;
                                    System.Web.Mail.SmtpMail.Send(mailMsg);
                                }
                                if (authoriserEmail != "")
                                {
                                    mailMsg.To = authoriserEmail;
                                    mailMsg.Cc = "";
                                    mailMsg.Body = bodyhr;
                                    System.Web.Mail.SmtpMail.Send(mailMsg);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached when email is disabled or no recipient was resolved. The message is
                    // marked failed, and that failure is what the method returns after the log and
                    // SMS steps.
                    MsgBox.MsgPrompt(this, "Mail message cannot be sent! The email receiver is blank.");
                    successMsg = "Failed";
                    errMsg = "Mail message cannot be sent! The email receiver is blank.";
                }

                // MailLog row written for every attempt while email is enabled, whatever the
                // result. CTYPE records Success, Stored or Failed. CC_ADDR merges the main
                // message's Cc with the cc-copy list. PERIOD is blank, START_DATE comes from
                // GetAdsDate, and IP is the client address.
                if (ELeaveSession.DisableEmail != "1")
                {
                    tmpMailCC = mailMsg.Cc;
                    if (emailcc2 != "")
                    {
                        if (!string.IsNullOrEmpty(tmpMailCC))
                            tmpMailCC = tmpMailCC + ";" + emailcc2;
                        else
                            tmpMailCC = emailcc2;
                    }

                    // Quotes are doubled after the sends, so the doubled forms appear only in the
                    // log SQL text and not in the addresses that were sent.
                    if (!string.IsNullOrEmpty(from))
                        from = from.Replace("'", "''");
                    if (!string.IsNullOrEmpty(to))
                        to = to.Replace("'", "''");
                    if (!string.IsNullOrEmpty(tmpMailCC))
                        tmpMailCC = tmpMailCC.Replace("'", "''");
                    sSql = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)";
                    sSql = sSql + " values ('";
                    sSql = sSql + "eLeave','";
                    sSql = sSql + successMsg + "','";
                    sSql = sSql + System.DateTime.Now.ToString("yyyy-MM-dd") + "','";
                    sSql = sSql + System.DateTime.Now.ToShortTimeString() + "','";
                    sSql = sSql + sEmpNo + "','";
                    sSql = sSql + leavecode + "','";
                    sSql = sSql + "','";
                    sSql = sSql + DateUtil.GetAdsDate(startdate) + "',";
                    sSql = sSql + iId + ",'";
                    sSql = sSql + from + "','";
                    sSql = sSql + to + "','";
                    sSql = sSql + tmpMailCC + "','";
                    sSql = sSql + "Apply Leave','";
                    sSql = sSql + "Apply','";
                    sSql = sSql + "','";
                    sSql = sSql + (errMsg ?? "").Replace("'", "''") + "','";
                    sSql = sSql + Request.ServerVariables["REMOTE_ADDR"] + "')";
                    boolResult = DbConn.ExecuteNonQuery(sSql,false);
                    if (boolResult == false)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sSql);
                        CloseDB();
                        return false;
                    }
                }

                // An SMS is queued only when SendSMS starts with "1" and the recipient has a
                // mobile number. The text follows the pattern "<name> has applied <leave> at
                // <date> <AM/PM>", or "from X to Y" for a range. Reference and remarks are added
                // in brackets. Auto-approved records get "(Auto Approved)". Otherwise, with
                // SMSReply "1", it gets the reply instruction with the leave id.
                if (ELeaveSession.SendSMS.Length >= 1 && ELeaveSession.SendSMS.Substring(0, 1) == "1" && supHP != "")
                {
                    string smshr = applicantName.Replace("'", "''") + " has applied " + leavedesc;
                    if (startdate == enddate)
                    {
                        smshr = smshr + " at " + startdate;
                        if (!string.IsNullOrEmpty(ampm))
                            smshr = smshr + " " + ampm.Replace("&nbsp;", "");
                    }
                    else
                        smshr = smshr + " from " + startdate + " to " + enddate;

                    if (reference != "") smshr = smshr + " (" + reference + ")";
                    if (remarks != "") smshr = smshr + " (" + remarks + ")";
                    if (lblAutoApproved.Text == "1")
                        smshr = smshr + " (Auto Approved)";
                    else
                    {
                        if (ELeaveSession.SMSReply == "1")
                            smshr = smshr + " (To approve/reject, reply Y/N LV " + iId + ")";
                    }

                    string process = string.Empty;
                    string trans = "Apply";
                    string action = "Apply Leave";
                    // The SMS is only queued as a Pending SMS_SEND row keyed by the leave id, with
                    // an empty PROCESS. Nothing is sent from this method.
                    sSql = "insert into SMS_SEND (PHONE_NO, MSG, RECORD_ID, CATEGORY, CREATED_DATE, CREATED_TIME, PROCESS, TRANS, ACTION, STATUS) values ('" + supHP + "','" + smshr.Replace("'", "''") + "','" + iId + "','eLeave','" + System.DateTime.Now.ToString("yyyy-MM-dd") + "','" + System.DateTime.Now.ToShortTimeString() + "','" + process + "','" + trans + "','" + action + "','Pending')";
                    boolResult = DbConn.ExecuteNonQuery(sSql,false);
                    if (boolResult == false)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sSql);
                        CloseDB();
                        return false;
                    }
                }
                // Only "Failed" makes the result false. "Success" and "Stored" both count as
                // success, even when an extra copy failed in a way that did not set the flag.
                if (successMsg == "Failed")
                    return false;
                else
                    return true;
            }
            catch (Exception ex)
            {
                // Builds the error prompt from the server, sender, recipient and exception text. A
                // connect failure gets a friendlier reason. An EmailErrMsg template, when set,
                // replaces the whole text, filling <#FROM>, <#TO>, <#SERVER> and <#REALMESSAGE>.
                string eMessage = "EMail cannot be sent!\n";
                eMessage = eMessage + "Mail Server: " + smtp + "   From: " + mailMsg.From + "   To: " + mailMsg.To + "\n";
                if (ex.Message.ToLower().Contains("the transport failed to connect to the server."))
                    eMessage = eMessage + "Reason: Either mail server is down or invalid server setting, please check with IT Administrator.";
                else
                    eMessage = eMessage + "Reason: " + ex.Message + "\n";
                if (ELeaveSession.EmailErrMsg != "")
                {
                    eMessage = ELeaveSession.EmailErrMsg;
                    eMessage = eMessage.Replace("<#FROM>", mailMsg.From);
                    eMessage = eMessage.Replace("<#TO>", mailMsg.To);
                    eMessage = eMessage.Replace("<#SERVER>", smtp);
                    eMessage = eMessage.Replace("<#REALMESSAGE>", ex.Message);
                }
                // Line breaks are escaped as backslash sequences before the text is passed to
                // MsgBox.
                eMessage = eMessage.Replace("\n", "\\n");
                eMessage = eMessage.Replace("\r", "\\r");
                // HidUnsendMsg "1" shows no prompt at all. EmailErrType "1" prompts and then
                // redirects to LeaveView: supervisors go to the approval list for the selected
                // leave code, everyone else to the view for Selected_Emp. Other values show a
                // plain prompt.
                if (ELeaveSession.HidUnsendMsg == "1")
                {
                }
                else
                {
                    if (ELeaveSession.EmailErrType == "1")
                    {
                        if (LoginSession.ELeaveAccess == "sup")
                        {
                            LoginSession.Page = "Check/Approve Leave";
                            MsgBox.PromptAndRedirect(this, eMessage, "/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?trans=Approve&leave_code=" + ddlLeaveCode.SelectedValue.Trim());
                        }
                        else
                        {
                            LoginSession.Page = "View Leave";
                            MsgBox.PromptAndRedirect(this, eMessage, "/" + PathUtil.GetSolutionName() + "/eLeave/LeaveView.aspx?emp_no=" + Selected_Emp + "&leave_code=" + ddlLeaveCode.SelectedValue.Trim());
                        }
                    }
                    else
                        MsgBox.MsgPrompt(this, eMessage);
                }
                // Failure bookkeeping. The leave row is flagged unsent with today's modified date,
                // and a Failed MailLog row records the inner exception's message when there is
                // one. Any error here is swallowed by the empty catch, so the method still returns
                // false.
                try
                {
                    tmpMailCC = mailMsg.Cc;
                    if (emailcc2 != "")
                    {
                        if (!string.IsNullOrEmpty(tmpMailCC))
                            tmpMailCC = tmpMailCC + ";" + emailcc2;
                        else
                            tmpMailCC = emailcc2;
                    }

                    if (!string.IsNullOrEmpty(from))
                        from = from.Replace("'", "''");
                    if (!string.IsNullOrEmpty(to))
                        to = to.Replace("'", "''");
                    if (!string.IsNullOrEmpty(tmpMailCC))
                        tmpMailCC = tmpMailCC.Replace("'", "''");
                    // The unsent flag is written as 0 when the ConnectionType app setting is "SQL"
                    // and as false otherwise. If that setting is missing, the lookup throws into
                    // the empty catch.
                    string sent = "SENT = false";
                    if (ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim() == "SQL")
                        sent = "SENT = 0";
                    sSql = "update EMPLEAVE set " + sent + ",MODIFIED_DATE = '" + System.DateTime.Now.ToString("yyyy-MM-dd") + "'  where AUTOINC = " + iId;
                    boolResult = DbConn.ExecuteNonQuery(sSql,false);
                    if (boolResult == false)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sSql);
                        CloseDB();
                        return false;
                    }
                    string sendMsg = ex.Message;
                    if (ex.InnerException != null)
                        sendMsg = ex.InnerException.Message;

                    sSql = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)";
                    sSql = sSql + " values ('";
                    sSql = sSql + "eLeave','";
                    sSql = sSql + "Failed','";
                    sSql = sSql + System.DateTime.Now.ToString("yyyy-MM-dd") + "','";
                    sSql = sSql + System.DateTime.Now.ToShortTimeString() + "','";
                    sSql = sSql + sEmpNo + "','";
                    sSql = sSql + leavecode + "','";
                    sSql = sSql + "','";
                    sSql = sSql + DateUtil.GetAdsDate(startdate) + "',";
                    sSql = sSql + iId + ",'";
                    sSql = sSql + from + "','";
                    sSql = sSql + to + "','";
                    sSql = sSql + tmpMailCC + "','";
                    sSql = sSql + "Apply Leave','";
                    sSql = sSql + "Apply','";
                    sSql = sSql + "','";
                    sSql = sSql + sendMsg.Trim().Replace("'", "''") + "','";
                    sSql = sSql + Request.ServerVariables["REMOTE_ADDR"] + "')";
                    boolResult = DbConn.ExecuteNonQuery(sSql,false);
                    if (boolResult == false)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sSql);
                        CloseDB();
                        return false;
                    }
                    // The send failure is reported as success only when HidUnsendMsg is "1" and
                    // the failure bookkeeping above finished without error.
                    if (ELeaveSession.HidUnsendMsg == "1") return true;
                }
                catch
                {
                }
                // Every other path through the catch block, including a failure inside the
                // bookkeeping, returns false.
                return false;
            }
        }
    }
}
