/*
 * Builds and sends the notification mails for one leave record after a workflow action. SendEmail
 * first checks a mail log so a mail already sent today is not sent again. It then loads the leave
 * row with the employee and code descriptions, and picks TO and CC recipients from the action, the
 * approval level and several session switches. It reads an HTML template whose tagged lines split
 * into a main body, a CC body, a repeated detail block and a link block, and fills their
 * placeholders, including a computed leave balance. It sends one mail per next approver or one
 * combined mail, then a separate CC mail. Two small helpers prepare values that are pasted into
 * SQL text.
 */
using System.Data;
using System;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.Engine.Leave;
using System.Data.Odbc;
using System.Configuration;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
 public partial class LeaveAdapter:ELeaveBasePage
 {
  #region "Send Email"
  /// <summary>
  /// Returns true when the send is skipped or every send succeeds. Returns false as soon as a query
  /// or helper lookup fails, and returns false after trying all sends if any send failed. DbConn
  /// must already be open; CrossDbConn is opened and closed around each cross-company lookup
  /// inside. objLeaveClass supplies the record id (lblID), Action, Page, the Cancel and Withdraw
  /// flags, the application path for templates and the client IP.
  /// </summary>
  public bool SendEmail(ref DbConnect DbConn, LeaveClass objLeaveClass)
  {
   bool bSkipEmail = false;
   // A session value of "1" turns off all leave mail, and the method returns true before any
   // database work.
   if (ELeaveSession.DisableEmail == "1")
   {
    bSkipEmail = true;
   }
   //prevent sending the same email twice, e.g. on cross DB approval
   if (!string.IsNullOrEmpty(objLeaveClass.Action))
   {
    // The log lookup runs only for a non-empty Action; with an empty Action no duplicate check is
    // made.
    if (!bSkipEmail)
    {
     MailLogAdapter clsMailLog = new MailLogAdapter();
     MailLogAdapter.Parameter prmMailLog = new MailLogAdapter.Parameter();
     prmMailLog.Query.Field = "EMP_NO";
     prmMailLog.Query.TheAction = objLeaveClass.Page;
     prmMailLog.Query.CType = "Success";
     prmMailLog.Query.Id = objLeaveClass.lblID;
     prmMailLog.Query.Trans = objLeaveClass.Action;
     prmMailLog.Query.Cancel = objLeaveClass.Cancel.ToString();
     // Only today's log entries are matched, so the same action on the same record on a later day
     // is mailed again.
     prmMailLog.Query.TheDate = DateTime.Now.ToString("yyyy-MM-dd");
     DataTable dtMailLog = new DataTable();
     if (!clsMailLog.Open(ref DbConn, prmMailLog, ref dtMailLog))
     {
      ErrMsg = clsMailLog.ErrMsg + " #LvAdp9570";
      return false;
     }
     else
     {
      // Any matching "Success" row for this page, record id, action and cancel flag means the mail
      // already went out today, so everything below is skipped and true is returned.
      if (dtMailLog.Rows.Count > 0)
      {
       bSkipEmail = true;
      }
     }
     prmMailLog = null;
    }
   }
   if (bSkipEmail)
   {
    return true;
   }
   string lblEmpno = "";
   string lblEmpName = "";
   string lblAlias = "";
   string ddlEmpDeptCode = "";
   string lblDeptName = "";
   string ddlEmpSectCode = "";
   string lblSectName = "";
   string lblApplier = "";
   string ddlLeaveCode = "";
   string lblLeaveDesc = "";
   string lblMethod = "";
   string wdcStartDate = "";
   string wdcEndDate = "";
   string wdcSendDate = "";
   string txtHour = "";
   string txtDay = "";
   string ddlAmPm = "";
   string txtReference = "";
   string txtRemarksEmp = "";
   string lblJustification = "";
   string lblHRAlert1 = "";
   string lblBalance = "";
   string bodyDetail = "";
   string bodyDetail2 = "";
   string bodyLink = "";
   // These defaults come from the login session; lblPeriod may be replaced from the leave row, and
   // year, month and year bounds are recomputed in the balance step.
   string lblYear = LoginSession.Year;
   string lblMonth = LoginSession.Month;
   string lblYearStart = LoginSession.Year + "-01-01";
   string lblYearEnd = LoginSession.Year + "-12-31";
   string lblPeriod = LoginSession.Period;
   string strLoginEmpNo = "";
   string sendFrom = "";
   string sendTo = "";
   string sendCCTo = "";
   string bodyContent = "";
   string bodyMailForCC = "";
   string emailTO_Sup = "";
   string emailTOCC = "";
   string mailBody = "";
   string mailSubject = "";
   string sendCC = "";
   string sendCC2 = "";
   string sendToForCC = "";
   string sendToForCC2 = "";
   string subject = "";
   string cc = "";
   string cc2 = "";
   string UpdAppl = "";
   // Twenty approver codes in four groups of five: indexes 0-4 hold SUPERVISOR_CODE to
   // SUPERVISOR_CODE5, 5-9 the STIN columns, 10-14 the _2 columns and 15-19 the _3 columns. Index
   // level + 5n therefore names the same level in group n.
   string[] strSuper = new string[20];
   bool hasValue = false;
   bool blnNextApprover = false;
   // -1 means no supervisor level applies; TO then falls back to the applicant for Approved,
   // Rejected and AutoApproved.
   int intLevel = -1;

   DataTable dtEmpLeave = new DataTable();
   string strSup = "";
   // One row joins the leave record to its employee, the department and section descriptions, and
   // the leave code row, which carries HR_ALERT, the CCEMP lists, CDOON and METHOD. The CODE joins
   // only match rows with no company code and no leave scheme.
   strSup = "select EMPLEAVE.*,E1.EMP_NAME,E1.EMP_ALIAS,E1.DEPARTMENT_CODE,E1.SECTION_CODE, C1.[DESC] AS DEPT_DESC, ";
   strSup += " C2.HR_ALERT,C2.CCEMP,C2.CCEMP2, C2.[DESC] AS LEAVE_DESC, C2.CDOON, C2.METHOD, C3.[DESC] AS SECT_DESC from EMPLEAVE ";
   strSup += " LEFT JOIN EMPLOYEE E1 ON EMPLEAVE.EMPCODE=E1.EMP_NO ";
   strSup += " LEFT JOIN CODE C1 ON E1.DEPARTMENT_CODE=C1.[CODE] AND C1.CATEGORY='DEP' AND (C1.COMPANY_CODE IS NULL OR C1.COMPANY_CODE='') AND (C1.LEAVE_SCHEME IS NULL OR C1.LEAVE_SCHEME = '') ";
   strSup += " LEFT JOIN CODE C2 ON C2.CODE=EMPLEAVE.LEAVE_CODE AND C2.CATEGORY='LEA' AND (C2.COMPANY_CODE IS NULL OR C2.COMPANY_CODE='') AND (C2.LEAVE_SCHEME IS NULL OR C2.LEAVE_SCHEME = '') ";
   strSup += " LEFT JOIN CODE C3 ON E1.SECTION_CODE=C3.[CODE] AND C3.CATEGORY='SEC' AND (C3.COMPANY_CODE IS NULL OR C3.COMPANY_CODE='') AND (C3.LEAVE_SCHEME IS NULL OR C3.LEAVE_SCHEME = '') ";
   // MailSqlNumber turns a non-numeric id into NULL, so no row matches and the #LvAdp9582 branch
   // below returns false.
   strSup += " where EMPLEAVE.AUTOINC = " + MailSqlNumber(objLeaveClass.lblID);
   if (!DbConn.OpenTable(strSup, ref dtEmpLeave))
   {
    ErrMsg = DbConn.ErrMsg + "Err : Sending email failed. #LvAdp9634";
    return false;
   }
   else
   {
    if (dtEmpLeave.Rows.Count > 0)
    {
     // Only the first row is read, since AUTOINC selects a single leave record.
     DataRow dr = dtEmpLeave.Rows[0];

     lblEmpno = GetStrFromDb(dr["EMPCODE"]);
     lblAlias = GetStrFromDb(dr["EMP_ALIAS"]);
     lblEmpName = GetStrFromDb(dr["EMP_NAME"]);
     ddlEmpDeptCode = GetStrFromDb(dr["DEPARTMENT_CODE"]);
     lblDeptName = GetStrFromDb(dr["DEPT_DESC"]);
     ddlEmpSectCode = GetStrFromDb(dr["SECTION_CODE"]);
     lblSectName = GetStrFromDb(dr["SECT_DESC"]);
     cc2 = GetStrFromDb(dr["EMAIL_CC2"]);
     cc = GetStrFromDb(dr["EMAIL_CC"]);
     lblApplier = GetStrFromDb(dr["APPLIER"]);
     ddlLeaveCode = GetStrFromDb(dr["LEAVE_CODE"]);
     lblLeaveDesc = GetStrFromDb(dr["LEAVE_DESC"]);
     lblMethod = GetStrFromDb(dr["METHOD"]);
     wdcStartDate = DateUtil.GetDateStr(dr["START_DATE"].ToString());
     wdcEndDate = DateUtil.GetDateStr(dr["END_DATE"].ToString());
     wdcSendDate = DateUtil.GetDateStr(dr["SEND_DATE"].ToString());
     txtHour = GetStrFromDb(dr["HOUR"]);
     txtDay = GetStrFromDb(dr["DAY"]);
     ddlAmPm = GetStrFromDb(dr["AMPM"]);
     txtReference = GetStrFromDb(dr["REFERENCE"]);
     txtRemarksEmp = GetStrFromDb(dr["REMARKS"]);
     lblJustification = GetStrFromDb(dr["REMARKS2"]);
     UpdAppl = GetStrFromDb(dr["CDOON"]);
     lblHRAlert1 = GetStrFromDb(dr["HR_ALERT"]);

     // CCEMP and CCEMP2 come from the leave code and hold employee codes that are resolved to
     // addresses later. EMAIL_CC and EMAIL_CC2 come from the leave row and are used as addresses
     // directly.
     sendToForCC = GetStrFromDb(dr["CCEMP"]);
     sendToForCC2 = GetStrFromDb(dr["CCEMP2"]);
     sendCC = GetStrFromDb(dr["EMAIL_CC"]);
     sendCC2 = GetStrFromDb(dr["EMAIL_CC2"]);

     // The record's own period replaces the session period only when both PERIOD and MONTH are
     // filled; lblPeriod is later used in the approver links.
     if ((dr["PERIOD"].ToString().Trim() != "") && (dr["MONTH"].ToString().Trim() != ""))
     {
      lblPeriod = DateUtil.GetPeriod(dr["PERIOD"].ToString().Trim(), dr["MONTH"].ToString().Trim());
     }
     // Every slot is filled from the row, so later comparisons with "" test for an unset approver.
     strSuper[0] = GetStrFromDb(dr["SUPERVISOR_CODE"]);
     strSuper[1] = GetStrFromDb(dr["SUPERVISOR_CODE2"]);
     strSuper[2] = GetStrFromDb(dr["SUPERVISOR_CODE3"]);
     strSuper[3] = GetStrFromDb(dr["SUPERVISOR_CODE4"]);
     strSuper[4] = GetStrFromDb(dr["SUPERVISOR_CODE5"]);
     strSuper[5] = GetStrFromDb(dr["STIN"]);
     strSuper[6] = GetStrFromDb(dr["STIN2"]);
     strSuper[7] = GetStrFromDb(dr["STIN3"]);
     strSuper[8] = GetStrFromDb(dr["STIN4"]);
     strSuper[9] = GetStrFromDb(dr["STIN5"]);
     strSuper[10] = GetStrFromDb(dr["STIN_2"]);
     strSuper[11] = GetStrFromDb(dr["STIN2_2"]);
     strSuper[12] = GetStrFromDb(dr["STIN3_2"]);
     strSuper[13] = GetStrFromDb(dr["STIN4_2"]);
     strSuper[14] = GetStrFromDb(dr["STIN5_2"]);
     strSuper[15] = GetStrFromDb(dr["STIN_3"]);
     strSuper[16] = GetStrFromDb(dr["STIN2_3"]);
     strSuper[17] = GetStrFromDb(dr["STIN3_3"]);
     strSuper[18] = GetStrFromDb(dr["STIN4_3"]);
     strSuper[19] = GetStrFromDb(dr["STIN5_3"]);
    }
    else
    {
     ErrMsg = "Err : Sending email failed. #LvAdp9582";
     return false;
    }
   }

   strLoginEmpNo = LoginSession.EmpNo;

   //only notify the supervisor of the respective level, not the whole chain
   if (objLeaveClass.Action == "Pending" ||
       (objLeaveClass.Action == "Approved" && objLeaveClass.Withdraw) ||
       objLeaveClass.Action == "Cancelled")
   {
    // Level 0 is the first supervisor: a new application, an approved withdrawal or a cancellation
    // goes to SUPERVISOR_CODE.
    intLevel = 0;
   }
   else if (objLeaveClass.Action == "Recommended")
   {
    // Each later action notifies the next level up. For example, Recommended gives level 1, read
    // from SUPERVISOR_CODE2.
    intLevel = 1;
   }
   else if (objLeaveClass.Action == "Verified")
   {
    intLevel = 2;
   }
   else if (objLeaveClass.Action == "Endorsed")
   {
    intLevel = 3;
   }
   else if (objLeaveClass.Action == "Finalized")
   {
    intLevel = 4;
   }

   // A level is used only when its slot holds a code. Otherwise the else branch runs, and for
   // Pending or the middle actions it leaves sendTo empty, so the method later stops with "Mail TO
   // can't be empty."
   if (intLevel >= 0 && intLevel <= 4 && strSuper[intLevel] != "")
   {
    sendTo = "";
    // In group mode the supervisor code names a GSD group, and every SUP1 value listed under it
    // becomes a recipient.
    if (ELeaveSession.LvGrpSup == "1")
    {
     LeaveCodeAdapter clsLeaveCode = new LeaveCodeAdapter();
     LeaveCodeAdapter.Parameter prmLeaveCode = new LeaveCodeAdapter.Parameter();
     DataTable dtLeaveCode = new DataTable();
     prmLeaveCode.Query.Category = "GSD";
     prmLeaveCode.Query.Code = strSuper[intLevel];
     prmLeaveCode.Field = "SUP1";
     if (!clsLeaveCode.Open(ref DbConn, prmLeaveCode, ref dtLeaveCode))
     {
      ErrMsg = clsLeaveCode.ErrMsg;
      base.CloseDB();
      return false;
     }
     sendTo = "";
     foreach (DataRow drSup in dtLeaveCode.Rows)
     {
      // AddText appends with ";" as the separator, and the list is split on ";" further down.
      AddText(ref sendTo, drSup["SUP1"].ToString().Trim(), ";");
     }
     dtLeaveCode.Dispose();
     prmLeaveCode = null;
    }
    else
    {
     string otherSuper = "";
     AddText(ref sendTo, strSuper[intLevel], ";");
     // The approver's company decides which database the on-leave check runs against; an empty
     // result means the login company. A failed lookup ends the method with false.
     if (!GetEmpCompany(ref DbConn, ref CrossDbConn, strSuper[intLevel], out otherSuper)) return false;
     if (otherSuper != "")
     {
      OpenCrossDB(otherSuper);
     }
     else
     {
      OpenCrossDB(LoginSession.Company);
     }
     bool onLeave = false;
     // CheckOnLeaveToday runs on the cross connection, which is closed right after each check,
     // before the next approver's company is opened.
     if (!CheckOnLeaveToday(ref CrossDbConn, strSuper[intLevel], null, out onLeave)) return false;
     CloseCrossDB();
     // An approver on leave today keeps their place in TO, and the same level in the next group is
     // added. For example, with Recommended, SUPERVISOR_CODE2 (index 1) on leave adds index 6. If
     // that one is also on leave, index 11 is added, then index 16.
     if (onLeave)
     {
      if (strSuper[intLevel + 5] != "")
      {
       AddText(ref sendTo, strSuper[intLevel + 5], ";");
       otherSuper = "";
       if (!GetEmpCompany(ref DbConn, ref CrossDbConn, strSuper[intLevel + 5], out otherSuper)) return false;
       if (otherSuper != "")
        OpenCrossDB(otherSuper);
       else
        OpenCrossDB(LoginSession.Company);
       if (!CheckOnLeaveToday(ref CrossDbConn, strSuper[intLevel + 5], null, out onLeave)) return false;
       CloseCrossDB();
       if (onLeave)
       {
        if (strSuper[intLevel + 10] != "")
        {
         AddText(ref sendTo, strSuper[intLevel + 10], ";");
         otherSuper = "";
         if (!GetEmpCompany(ref DbConn, ref CrossDbConn, strSuper[intLevel + 10], out otherSuper)) return false;
         if (otherSuper != "")
          OpenCrossDB(otherSuper);
         else
          OpenCrossDB(LoginSession.Company);
         if (!CheckOnLeaveToday(ref CrossDbConn, strSuper[intLevel + 10], null, out onLeave)) return false;
         CloseCrossDB();
         if (onLeave)
         {
          if (strSuper[intLevel + 15] != "")
          {
           AddText(ref sendTo, strSuper[intLevel + 15], ";");
          }
         }
        }
       }
      }
     }
    }
   }
   else
   {
    // Final outcomes go back to the applicant's own employee code.
    if (objLeaveClass.Action == "Approved")
    {
     sendTo = lblEmpno;
    }

    if (objLeaveClass.Action == "Rejected")
    {
     sendTo = lblEmpno;
    }

    if (objLeaveClass.Action == "AutoApproved")
    {
     sendTo = lblEmpno;
    }
   }

   //cc the whole supervisor chain on auto approval
   if (objLeaveClass.Action == "AutoApproved")
   {
    // For auto approval the whole chain is CC'd, starting at the first level and stopping at the
    // first empty slot. The login user is never added.
    if (strSuper[0] != "")
    {
     if (LoginSession.EmpNo != strSuper[0]) AddText(ref sendCCTo, strSuper[0], ";");
     if (strSuper[1] != "")
     {
      if (LoginSession.EmpNo != strSuper[1]) AddText(ref sendCCTo, strSuper[1], ";");
      if (strSuper[2] != "")
      {
       if (LoginSession.EmpNo != strSuper[2]) AddText(ref sendCCTo, strSuper[2], ";");
       if (strSuper[3] != "")
       {
        if (LoginSession.EmpNo != strSuper[3]) AddText(ref sendCCTo, strSuper[3], ";");
        if (strSuper[4] != "")
        {
         if (LoginSession.EmpNo != strSuper[4]) AddText(ref sendCCTo, strSuper[4], ";");
        }
       }
      }
     }
    }
   }

   //get the last approval person cc
   if (ELeaveSession.CcLastAppr == "1")
   {
    // The approver one level below the login user is CC'd. When the login user is the first-level
    // supervisor, nothing is added.
    if (LoginSession.EmpNo == strSuper[1])
    {
     AddText(ref sendCCTo, strSuper[0], ";");
    }
    else if (LoginSession.EmpNo == strSuper[2])
    {
     AddText(ref sendCCTo, strSuper[1], ";");
    }
    else if (LoginSession.EmpNo == strSuper[3])
    {
     AddText(ref sendCCTo, strSuper[2], ";");
    }
    else if (LoginSession.EmpNo == strSuper[4])
    {
     AddText(ref sendCCTo, strSuper[3], ";");
    }
   }

   //get the applier on the approver's mail cc where the approver not the applier
   if (ELeaveSession.ReplyToEntry == "1" || ELeaveSession.ReplyToEntry == "2")
   {
    if (objLeaveClass.Action == "Approved" || objLeaveClass.Action == "Rejected")
    {
     // The applier is CC'd only when someone else is acting and an applier is recorded.
     if (LoginSession.EmpNo != lblApplier && lblApplier != "")
     {
      AddText(ref sendCCTo, lblApplier, ";");
     }
    }
   }

   //send email to hr staff if hr alert is on
   if (objLeaveClass.Action == "Approved" || objLeaveClass.Action == "AutoApproved" || objLeaveClass.Action == "Rejected")
   {
    // Withdrawal outcomes skip every CC addition in this block.
    if (!objLeaveClass.Withdraw)
    {
     // EMAIL_CC may be comma separated; commas become semicolons so it splits like the other
     // lists.
     AddText(ref emailTOCC, sendCC.Replace(',', ';'), ";");

     //HRAlert
     if (lblHRAlert1 == "1")
     {
      string strHREmail = ELeaveSession.HREmail;
      // A department-specific setting overrides the session-wide HR address; for department code
      // FIN the parameter looked up is FIN_hr_email. The code is quote-escaped first.
      strSup = "select VALUE from E_SETUP0 where CATEGORY = 'eLeave' and PARAM = '" + EscapeMailSqlText(ddlEmpDeptCode) + "_hr_email'";
      hasValue = DbConn.OpenTable(strSup, "dtESetup0");
      DataTable dt = DbConn.dbDataSet.Tables["dtESetup0"];
      if (!hasValue)
      {
       // This failure is reported through MsgBox and closes the base connection before returning
       // false.
       MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#SendMail10063");
       base.CloseDB();
       return false;
      }

      // When no department row exists, the session-wide HR address stays in place.
      if (dt.Rows.Count > 0)
      {
       DataRow dr = dt.Rows[0];
       strHREmail = dr["VALUE"].ToString().Trim();
      }
      AddText(ref emailTOCC, strHREmail, ";");
     }

     if (!string.IsNullOrEmpty(sendToForCC) || !string.IsNullOrEmpty(sendToForCC2))
     {
      sendToForCC2 = sendToForCC2.Replace(";", ",");
      sendToForCC = sendToForCC.Replace(";", ",");
      // The two code lists are merged with commas. For example, "A;B" and "C" give "A,B,C", and an
      // empty list adds an empty code to the merged text.
      sendToForCC = sendToForCC + "," + sendToForCC2;
      // The comma list becomes a quoted IN list: A,B,C turns into ('A','B','C'), after any single
      // quotes in the codes have been doubled.
      strSup = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO in ('" + EscapeMailSqlText(sendToForCC).Replace(",", "','") + "')";
      hasValue = DbConn.OpenTable(strSup, "dtEmployee");
      DataTable dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
      if (!hasValue)
      {
       MsgBox.MsgPrompt(this, DbConn.ErrMsg + "#SendMail10088");
       base.CloseDB();
       return false;
      }

      foreach (DataRow drEmp in dtEmployee.Rows)
       AddText(ref emailTOCC, drEmp["EMAIL_AC_NO"].ToString().Trim(), ";");
      dtEmployee.Dispose();
     }
    }
   }
   else if (objLeaveClass.Action == "Pending")
   {
    // For a new application, the leave row's second CC field is used instead of the first.
    AddText(ref emailTOCC, sendCC2.Replace(',', ';'), ";");
   }

   string emailFormatPath = "LeaveMail.html";
   string emailFormatCode = "";
   // The code selects the template variant. Cancel and Withdraw override the base code, and
   // Withdraw is tested last, so it wins when both flags are set (Pending with both gives "9").
   if (objLeaveClass.Action == "Pending")
   {
    // blnNextApprover marks actions that still wait for an approver; those mails are sent one per
    // recipient with personal links.
    blnNextApprover = true;
    emailFormatCode = "1";					//Mailing tag: <Action> Pending
    if (objLeaveClass.Cancel)
    {
     emailFormatCode = "12";
    }
    if (objLeaveClass.Withdraw)
    {
     emailFormatCode = "9";
    }
   }
   else if (objLeaveClass.Action == "Recommended")
   {
    blnNextApprover = true;
    emailFormatCode = "2";					//Mailing tag: <Action> Recommended 
    if (objLeaveClass.Cancel)
    {
     emailFormatCode = "13";
    }
   }
   else if (objLeaveClass.Action == "Verified")
   {
    blnNextApprover = true;
    emailFormatCode = "3";					//Mailing tag: <Action> Verified
    if (objLeaveClass.Cancel)
    {
     emailFormatCode = "14";
    }
   }
   else if (objLeaveClass.Action == "Endorsed")
   {
    blnNextApprover = true;
    emailFormatCode = "4";					//Mailing tag: <Action> Endorsed
    if (objLeaveClass.Cancel)
    {
     emailFormatCode = "15";
    }
   }
   else if (objLeaveClass.Action == "Finalized")
   {
    blnNextApprover = true;
    emailFormatCode = "5";					//Mailing tag: <Action> Finalized
    if (objLeaveClass.Cancel)
    {
     emailFormatCode = "16";
    }
   }
   else if (objLeaveClass.Action == "Approved")
   {
    emailFormatCode = "6";					//Mailing tag: <Action> Lulus/Approve
    if (objLeaveClass.Cancel)
    {
     emailFormatCode = "17";
    }
    if (objLeaveClass.Withdraw)
    {
     emailFormatCode = "10";
    }
   }
   else if (objLeaveClass.Action == "Rejected")
   {
    emailFormatCode = "7";					//Mailing tag: <Action> Tolak/Reject
    if (objLeaveClass.Cancel)
    {
     emailFormatCode = "18";
    }
    if (objLeaveClass.Withdraw)
    {
     emailFormatCode = "11";
    }
   }
   else if (objLeaveClass.Action == "AutoApproved")
   {
    emailFormatCode = "8";					//Mailing tag: <Action> Auto-approved by System
    if (objLeaveClass.Cancel)
    {
     emailFormatCode = "19";
    }
   }

   // Templates are read from eLeave\Template\Email under the application path that the caller
   // supplies.
   string strFootnotePath = objLeaveClass.APPL_PHYSICAL_PATH + "eLeave\\Template\\Email\\";
   emailFormatPath = GetFileMailTemplate("LeaveMail", emailFormatCode);
   // If no file exists for the specific code, the name for an empty code is used as the general
   // template.
   if (!System.IO.File.Exists(strFootnotePath + emailFormatPath))
   {
    emailFormatPath = GetFileMailTemplate("LeaveMail", "");
   }
   System.IO.StreamReader srTemplate = System.IO.File.OpenText(strFootnotePath + emailFormatPath);
   string strLine = "";
   int intCount = 0;
   // Each line is trimmed and routed by its leading tag. Tag tests ignore case, and the tag text
   // is removed before the line is stored.
   while ((strLine = srTemplate.ReadLine()) != null)
   {
    // Only the first line can set the subject and only the second can add template CC addresses;
    // elsewhere these prefixes fall through to the tag checks.
    if (intCount == 0 && strLine.Trim().ToUpper().StartsWith("SUBJECT:"))
    {
     subject = strLine.Replace("SUBJECT:", "").Trim();
    }
    else if (intCount == 1 && strLine.Trim().ToUpper().StartsWith("CC:"))
    {
     if (strLine.Replace("CC:", "").Trim() != "")
      AddText(ref emailTOCC, strLine.Replace("CC:", "").Trim(), ";");
    }
    else if (strLine.Trim().ToUpper().StartsWith("<LEAVEDETAIL>"))
    {
     // A shared detail line feeds both detail templates. A single marker is added to each body, so
     // the repeated details land where the first detail line appeared.
     bodyDetail += strLine.Replace("<LEAVEDETAIL>", "").Trim();
     bodyDetail2 += strLine.Replace("<LEAVEDETAIL>", "").Trim();

     if (!bodyContent.Contains("<LEAVEDETAILMAIN>"))
      bodyContent += "<LEAVEDETAILMAIN>";
     if (!bodyMailForCC.Contains("<LEAVEDETAILFORCC>"))
      bodyMailForCC += "<LEAVEDETAILFORCC>";
    }
    else if (strLine.Trim().ToUpper().StartsWith("<LEAVEDETAILMAIN>"))
    {
     bodyDetail += strLine.Replace("<LEAVEDETAILMAIN>", "").Trim();
     if (!bodyContent.Contains("<LEAVEDETAILMAIN>"))
      bodyContent += "<LEAVEDETAILMAIN>";
    }
    else if (strLine.Trim().ToUpper().StartsWith("<LEAVEDETAILFORCC>"))
    {
     bodyDetail2 += strLine.Replace("<LEAVEDETAILFORCC>", "").Trim();
     if (!bodyMailForCC.Contains("<LEAVEDETAILFORCC>"))
      bodyMailForCC += "<LEAVEDETAILFORCC>";
    }
    else if (strLine.Trim().ToUpper().StartsWith("<MAIN>"))
    {
     bodyContent += strLine.Replace("<MAIN>", "").Trim();
    }
    else if (strLine.Trim().ToUpper().StartsWith("<FORCC>"))
    {
     bodyMailForCC += strLine.Replace("<FORCC>", "").Trim();
    }
    else if (strLine.Trim().ToUpper().StartsWith("<SUPLINK>"))
    {
     // Link lines collect separately, and one <SUPLINK> marker in the main body is later replaced
     // per recipient.
     bodyLink += strLine.Replace("<SUPLINK>", "").Trim();
     if (!bodyContent.Contains("<SUPLINK>"))
      bodyContent += "<SUPLINK>";
    }
    else
    {
     // Untagged lines go into both the main body and the CC body.
     bodyMailForCC += strLine.Trim();
     bodyContent += strLine.Trim();
    }
    intCount++;
   }

   srTemplate.Close();
   srTemplate.Dispose();

   string emailto = "";
   if (ELeaveSession.ApplySender != "" && ELeaveSession.ApproveSender != "")
   {
    sendFrom = ELeaveSession.ApplySender;
   }
   else if ((LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo == "ADMINISTRATOR" || LoginSession.ELeaveAccess == "admin") || LoginSession.IsProfileAdmin == "1")
   {
    // Sender priority: a configured apply sender (when an approve sender is also set), then the
    // admin address for admin logins, then the login employee's own address.
    sendFrom = ELeaveSession.AdmEMail;
   }
   else if (!GetEmpEmail(ref DbConn, ref CrossDbConn, strLoginEmpNo, out sendFrom)) return false;

   int j = 0;
   // The TO codes are resolved to addresses one by one; RedirectInfo has one row per code, with
   // the code, address and link suffix.
   string[] strTempSupCode = sendTo.Split(new char[] { ';' });
   string[,] RedirectInfo = new string[strTempSupCode.Length, 3];
   for (int i = 0; i < strTempSupCode.Length; i++)
   {
    // The acting user is left out of TO, except for auto approval, where the applicant may be the
    // login user.
    if (strLoginEmpNo != strTempSupCode[i] || objLeaveClass.Action == "AutoApproved")
    {
     if (strTempSupCode[i] != "")
     {
      // The code is passed with its own index to CheckNoDuplicateString and is resolved only when
      // that check passes.
      if (CheckNoDuplicateString(strTempSupCode, strTempSupCode[i], i))
      {
       emailto = "";
       if (!GetEmpEmail(ref DbConn, ref CrossDbConn, strTempSupCode[i], out emailto)) return false;
       // Only next-approver mails keep per-recipient rows; j counts filled rows, and unfilled rows
       // stay null and are skipped later.
       if (blnNextApprover)
       {
        RedirectInfo[j, 0] = strTempSupCode[i];
        RedirectInfo[j, 1] = emailto;
        j++;
       }
       if (emailTO_Sup == "") emailTO_Sup = emailto; else emailTO_Sup += ";" + emailto;
      }
     }
    }
   }
   // CC codes are resolved to addresses and appended after any addresses already gathered, leaving
   // out the acting user.
   if (sendCCTo != "")
   {
    string[] cctto = sendCCTo.Split(new char[] { ';' });
    for (int k = 0; k < cctto.Length; k++)
    {
     if (strLoginEmpNo != cctto[k])
     {
      if (cctto[k] != "")
      {
       emailto = "";
       if (!GetEmpEmail(ref DbConn, ref CrossDbConn, cctto[k], out emailto)) return false;
       if (emailTOCC == "") emailTOCC = emailto; else emailTOCC += ";" + emailto;
      }
     }
    }
   }

   #region "remove duplicate"
   string[] strItems;
   // The TO list is rebuilt from its split items; strItems is kept, because the CC pass below
   // checks against it.
   strItems = emailTO_Sup.Split(new char[] { ';' });
   emailTO_Sup = "";
   for (int i = 0; i < strItems.Length; i++)
   {
    if (strItems[i] != "")
    {
     if (CheckNoDuplicateString(strItems, strItems[i], i))
     {
      if (emailTO_Sup == "")
       emailTO_Sup = strItems[i];
      else
       emailTO_Sup += ";" + strItems[i];
     }
    }
   }

   if (emailTOCC != "")
   {
    string[] strCCItems = emailTOCC.Split(new char[] { ';' });
    emailTOCC = "";
    for (int i = 0; i < strCCItems.Length; i++)
    {
     // The sender's own address is dropped from CC.
     if (sendFrom != strCCItems[i] && strCCItems[i] != "")
     {
      // Each CC address must pass the duplicate check within the CC list and against the full TO
      // item list before it is kept.
      if (CheckNoDuplicateString(strCCItems, strCCItems[i], i) && CheckNoDuplicateString(strItems, strCCItems[i], strItems.Length))
      {
       if (emailTOCC == "")
        emailTOCC = strCCItems[i];
       else
        emailTOCC += ";" + strCCItems[i];
      }
     }
    }
   }
   #endregion

   // Both a sender and at least one TO address are required; either missing ends with false and
   // nothing is sent.
   if (sendFrom == "")
   {
    ErrMsg = "Mail FROM can't be empty.";
    return false;
   }
   else if (emailTO_Sup == "")
   {
    ErrMsg = "Mail TO can't be empty.";
    return false;
   }
   else
   {
    mailSubject = subject;
    mailBody = bodyContent;
    if (blnNextApprover)
    {
     string _myCompany = LoginSession.Company;
     // "&" in the company name would break the query string, so it is replaced by "-n-" inside the
     // links.
     if (_myCompany.Contains("&")) _myCompany = _myCompany.Replace("&", "-n-");
     string suffix = "";
     string suffix2 = "";
     if (LoginSession.OldLogin == "1") suffix2 = "&link=1";
     for (int i = 0; i < RedirectInfo.GetLength(0); i++)
     {
      if (!string.IsNullOrEmpty(RedirectInfo[i, 0]))
      {
       string _spwd = "";
       // The value returned by GetEmpPwd is put into the link suffix as the p parameter, next to
       // emp, company, period and cycle.
       GetEmpPwd(ref DbConn, ref CrossDbConn, RedirectInfo[i, 0], out _spwd);
       suffix = suffix2 + "&emp=" + RedirectInfo[i, 0] + "&company=" + _myCompany + "&logcompany=" + _myCompany;
       suffix += "&logperiod=" + lblPeriod + "&logcycle=" + LoginSession.Cycle + "&p=" + _spwd;
       RedirectInfo[i, 2] = suffix;
      }
     }
    }

    #region Balance
    // The leave code and start date are copied to objLeaveClass for the helpers below, which read
    // them from there.
    objLeaveClass.LeaveCode = ddlLeaveCode;
    objLeaveClass.wdcStartDate = wdcStartDate;
    // GetAnnYearMonth overwrites the session-based year, month and year bounds with those of the
    // leave year that holds the start date.
    if (!GetAnnYearMonth(ref DbConn, ddlLeaveCode, wdcStartDate.Trim(), out lblYear, out lblMonth, out lblYearStart, out lblYearEnd, objLeaveClass)) return false;
    GetEntMonth(ref lblMonth, objLeaveClass);
    // This setting forces the December row, so the mail shows the year-end balance.
    if (ELeaveSession.DecYtdMail == "1") lblMonth = "12";
    string strMonthFilter = "and MONTH = '" + EscapeMailSqlText(lblMonth) + "'";
    string strBalBefore = "";
    // EMP_LVTX holds one balance per employee, leave code, year and month; the first matching row
    // gives both the before and current values.
    strSup = "select TXBALANCE from EMP_LVTX where EMPCODE = '" + EscapeMailSqlText(lblEmpno) + "' and LEAVE_CODE = '" + EscapeMailSqlText(ddlLeaveCode) + "' and YEAR = '" + EscapeMailSqlText(lblYear) + "' " + strMonthFilter;
    DataTable dtBalance = new DataTable();
    if (!DbConn.OpenTable(strSup, ref dtBalance))
    {
     sErrMsg = DbConn.ErrMsg;
     return false;
    }
    if (dtBalance.Rows.Count > 0)
    {
     DataRow drBal = dtBalance.Rows[0];
     strBalBefore = drBal["TXBALANCE"].ToString().Trim();
     lblBalance = drBal["TXBALANCE"].ToString().Trim();
    }
    else if (ELeaveSession.ShowOilMailBal == "1" && ELeaveSession.OILLvCode != "")
    {
     // The fallback sums lieu balances. strOILCode defaults to the first code in the configured
     // comma list and becomes the record's own code when that code is in the list.
     string strOILCode = Str.GetItemBySplit(ELeaveSession.OILLvCode, ',', 0);
     if (Str.Contains(ELeaveSession.OILLvCode, ddlLeaveCode.Trim(), ','))
     {
      string[] strOILCodes = ELeaveSession.OILLvCode.Split(new char[] { ',' });
      for (int i = 0; i < strOILCodes.Length; i++)
      {
       if (strOILCodes[i].Trim() != "" && strOILCodes[i] == ddlLeaveCode)
       {
        strOILCode = ddlLeaveCode;
        objLeaveClass.ddlLeaveCode = strOILCode;
        objLeaveClass.ROLvCode = ELeaveSession.ROLvCode;
        objLeaveClass.lblMethod = lblMethod;
        // CalculateOIL refreshes the lieu data for the matched code before the sum below reads it;
        // a failure ends the method with false.
        if (!CalculateOIL(ref DbConn, lblEmpno, LoginSession.Year, objLeaveClass)) return false;
       }
      }
      string strOILStartYear = LoginSession.Year;
      // The sum starts from OILStartYear when that is set, otherwise from the login year, and runs
      // to the end of the login year.
      if (ELeaveSession.OILStartYear != "") strOILStartYear = ELeaveSession.OILStartYear;
      // Rows count only with a positive balance, no expiry before the leave year start, and an
      // adjustment type of 1 or blank.
      strSup = "select SUM(BALANCE) as SUM_BAL from EMPLIEU where EMP_NO = '" + EscapeMailSqlText(lblEmpno) + "' and LEAVE_CODE = '" + EscapeMailSqlText(strOILCode) + "' and LEAVE_DATE >= '" + EscapeMailSqlText(strOILStartYear) + "-01-01' and LEAVE_DATE <= '" + EscapeMailSqlText(LoginSession.Year) + "-12-31' and (EXPIRED_DATE is null or EXPIRED_DATE >= '" + DateUtil.GetAdsDate(lblYearStart) + "') and (BALANCE > 0) and (ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL)";
      if (ELeaveSession.OILEffective == "1")
      {
       // With OILEffective on, lieu days dated after today are left out.
       strSup += " and LEAVE_DATE <= '" + DateTime.Now.Date.ToString("yyyy-MM-dd") + "'";
      }
      DataTable dtOIL = new DataTable();
      if (!DbConn.OpenTable(strSup, ref dtOIL))
      {
       sErrMsg = DbConn.ErrMsg;
       return false;
      }
      double dblOILBal = 0d;
      if (dtOIL.Rows.Count > 0)
      {
       DataRow drOIL = dtOIL.Rows[0];
       // SUM over no rows gives an empty value here, which leaves the balance at 0.
       if (drOIL["SUM_BAL"].ToString().Trim() != "") dblOILBal = Convert.ToDouble(drOIL["SUM_BAL"].ToString().Trim());
      }
      strBalBefore = dblOILBal.ToString();
      lblBalance = dblOILBal.ToString();
     }
    }

    string strBalAfter = "";
    // txtDay and txtHour must hold numbers here, since Convert.ToDecimal is applied to them.
    // Worked example with a stored balance of 10, day 2 and hour 0: Pending gives before 10 and
    // after 8. AutoApproved and Approved give after 10 and before 12.
    if (strBalBefore != "")
    {
     if (objLeaveClass.Action == "AutoApproved")
     {
      strBalAfter = strBalBefore;
      strBalBefore = Convert.ToString(Convert.ToDecimal(strBalBefore) + Convert.ToDecimal(txtDay) + Convert.ToDecimal(txtHour));
     }
     else if (objLeaveClass.Action == "Approved" || objLeaveClass.Action == "Rejected")
     {
      strBalAfter = strBalBefore;
      if (objLeaveClass.Cancel)
      {
       // A cancelled approval reads the stored figure as before the cancellation. With 10, day 2:
       // before becomes 8, and the line after the branches then sets after back to 10.
       if (objLeaveClass.Action == "Approved") strBalBefore = Convert.ToString(Convert.ToDecimal(strBalBefore) - Convert.ToDecimal(txtHour) - Convert.ToDecimal(txtDay));
      }
      else
      {
       if (objLeaveClass.Action == "Approved") strBalBefore = Convert.ToString(Convert.ToDecimal(strBalBefore) + Convert.ToDecimal(txtHour) + Convert.ToDecimal(txtDay));
      }
     }
     else
     {
      strBalAfter = Convert.ToString(Convert.ToDecimal(strBalBefore) - Convert.ToDecimal(txtHour) - Convert.ToDecimal(txtDay));
     }
     // Cancel always ends with after = before + day + hour. For a cancelled Rejected with 10 and
     // day 2, that gives before 10 and after 12.
     if (objLeaveClass.Cancel) strBalAfter = Convert.ToString(Convert.ToDecimal(strBalBefore) + Convert.ToDecimal(txtDay) + Convert.ToDecimal(txtHour));
    }
    #endregion

    string strActionText = "";
    // Final outcomes read as "Leave Cancelation has been Approved"; pending steps read as
    // "Recommended for Leave Application".
    if (objLeaveClass.Action == "AutoApproved" || objLeaveClass.Action == "Approved" || objLeaveClass.Action == "Rejected")
    {
     if (objLeaveClass.Cancel) strActionText = "Leave Cancelation has been " + objLeaveClass.Action;
     else if (objLeaveClass.Withdraw) strActionText = "Leave Withdrawal has been " + objLeaveClass.Action;
     else strActionText = "Leave Application has been " + objLeaveClass.Action;
    }
    else
    {
     if (objLeaveClass.Cancel) strActionText = objLeaveClass.Action + " for Leave Cancelation";
     else if (objLeaveClass.Withdraw) strActionText = objLeaveClass.Action + " for Leave Withdrawal";
     else strActionText = objLeaveClass.Action + " for Leave Application";
    }

    #region Leave Detail
    // Detail rows are taken in date order, and each row repeats the detail template once.
    strSup = "SELECT * FROM LEAV_TRX WHERE ID=" + MailSqlNumber(objLeaveClass.lblID) + " ORDER BY [DATE] ";
    DataTable dtLeaveTrx = new DataTable();
    if (!DbConn.OpenTable(strSup, ref dtLeaveTrx))
    {
     ErrMsg = DbConn.ErrMsg + "Err : Sending email failed. #LvAdp10445";
     return false;
    }
    string strDetailTemplate = bodyDetail;
    string strDetailTemplate2 = bodyDetail2;
    bodyDetail = "";
    bodyDetail2 = "";
    // Each pass appends a fresh copy and then replaces placeholders across the whole text. Earlier
    // copies are already filled, so only the new copy changes.
    foreach (DataRow drTrx in dtLeaveTrx.Rows)
    {
     bodyDetail += strDetailTemplate;
     bodyDetail2 += strDetailTemplate2;
     bodyDetail = bodyDetail.Replace("<#DETAIL_LEAVE_CODE>", drTrx["LEAVE_CODE"].ToString().Trim());
     bodyDetail = bodyDetail.Replace("<#DETAIL_DATE>", DateUtil.GetDateStr(drTrx["DATE"].ToString().Trim()));
     bodyDetail = bodyDetail.Replace("<#DETAIL_HOUR>", drTrx["HOUR"].ToString().Trim());
     bodyDetail = bodyDetail.Replace("<#DETAIL_DAY>", drTrx["DAY"].ToString().Trim());
     bodyDetail = bodyDetail.Replace("<#DETAIL_AMPM>", drTrx["AM_PM"].ToString().Trim());
     bodyDetail2 = bodyDetail2.Replace("<#DETAIL_LEAVE_CODE>", drTrx["LEAVE_CODE"].ToString().Trim());
     bodyDetail2 = bodyDetail2.Replace("<#DETAIL_DATE>", DateUtil.GetDateStr(drTrx["DATE"].ToString().Trim()));
     bodyDetail2 = bodyDetail2.Replace("<#DETAIL_HOUR>", drTrx["HOUR"].ToString().Trim());
     bodyDetail2 = bodyDetail2.Replace("<#DETAIL_DAY>", drTrx["DAY"].ToString().Trim());
     bodyDetail2 = bodyDetail2.Replace("<#DETAIL_AMPM>", drTrx["AM_PM"].ToString().Trim());
    }
    dtLeaveTrx.Dispose();
    #endregion

    #region Mail Content
    // The subject gets only the identity, organisation and leave code placeholders; dates and
    // balances are filled only in the bodies.
    mailSubject = mailSubject.Replace("<#ACTION>", strActionText);
    mailSubject = mailSubject.Replace("<#EMP_NO>", lblEmpno);
    mailSubject = mailSubject.Replace("<#EMP_NAME>", lblEmpName);
    mailSubject = mailSubject.Replace("<#EMP_ALIAS>", lblAlias);
    mailSubject = mailSubject.Replace("<#DEPARTMENT_CODE>", ddlEmpDeptCode);
    mailSubject = mailSubject.Replace("<#DEPARTMENT_DESC>", lblDeptName);
    mailSubject = mailSubject.Replace("<#SECTION_CODE>", ddlEmpSectCode);
    mailSubject = mailSubject.Replace("<#SECTION_DESC>", lblSectName);
    mailSubject = mailSubject.Replace("<#LEAVE_CODE>", ddlLeaveCode);
    mailSubject = mailSubject.Replace("<#LEAVE_DESC>", lblLeaveDesc);

    mailBody = mailBody.Replace("<#ACTION>", strActionText);
    // The marker placed during template parsing is swapped for the expanded detail rows.
    mailBody = mailBody.Replace("<LEAVEDETAILMAIN>", bodyDetail);
    mailBody = mailBody.Replace("<#EMP_NO>", lblEmpno);
    mailBody = mailBody.Replace("<#EMP_NAME>", lblEmpName);
    mailBody = mailBody.Replace("<#EMP_ALIAS>", lblAlias);
    mailBody = mailBody.Replace("<#DEPARTMENT_CODE>", ddlEmpDeptCode);
    mailBody = mailBody.Replace("<#DEPARTMENT_DESC>", lblDeptName);
    mailBody = mailBody.Replace("<#SECTION_CODE>", ddlEmpSectCode);
    mailBody = mailBody.Replace("<#SECTION_DESC>", lblSectName);
    mailBody = mailBody.Replace("<#LEAVE_CODE>", ddlLeaveCode);
    mailBody = mailBody.Replace("<#LEAVE_DESC>", lblLeaveDesc);
    mailBody = mailBody.Replace("<#COMPANY_CODE>", LoginSession.Company);
    mailBody = mailBody.Replace("<#PERIOD>", LoginSession.Period);
    mailBody = mailBody.Replace("<#DATEAPPLIED>", wdcSendDate);
    // <#SENTTIME> uses the server's current short time format.
    mailBody = mailBody.Replace("<#SENTTIME>", DateTime.Now.ToShortTimeString().Trim());
    mailBody = mailBody.Replace("<#START_DATE>", wdcStartDate);
    mailBody = mailBody.Replace("<#END_DATE>", wdcEndDate);
    mailBody = mailBody.Replace("<#DAY>", txtDay);
    mailBody = mailBody.Replace("<#HOUR>", txtHour);
    mailBody = mailBody.Replace("<#AMPM>", ddlAmPm);
    mailBody = mailBody.Replace("<#BALANCE_AFTER>", strBalAfter);
    mailBody = mailBody.Replace("<#BALANCE_BEFORE>", strBalBefore);
    // <#CURRENT_BALANCE> shows the stored figure, before the before/after arithmetic.
    mailBody = mailBody.Replace("<#CURRENT_BALANCE>", lblBalance);
    mailBody = mailBody.Replace("<#REMARKS>", txtRemarksEmp);
    mailBody = mailBody.Replace("<#REMARKSFROMSUP>", lblJustification);
    mailBody = mailBody.Replace("<#REFERENCE>", txtReference);

    bodyMailForCC = bodyMailForCC.Replace("<#ACTION>", strActionText);
    bodyMailForCC = bodyMailForCC.Replace("<LEAVEDETAILFORCC>", bodyDetail2);
    bodyMailForCC = bodyMailForCC.Replace("<#EMP_NO>", lblEmpno);
    bodyMailForCC = bodyMailForCC.Replace("<#EMP_NAME>", lblEmpName);
    bodyMailForCC = bodyMailForCC.Replace("<#EMP_ALIAS>", lblAlias);
    bodyMailForCC = bodyMailForCC.Replace("<#DEPARTMENT_CODE>", ddlEmpDeptCode);
    bodyMailForCC = bodyMailForCC.Replace("<#DEPARTMENT_DESC>", lblDeptName);
    bodyMailForCC = bodyMailForCC.Replace("<#SECTION_CODE>", ddlEmpSectCode);
    bodyMailForCC = bodyMailForCC.Replace("<#SECTION_DESC>", lblSectName);
    bodyMailForCC = bodyMailForCC.Replace("<#LEAVE_CODE>", ddlLeaveCode);
    bodyMailForCC = bodyMailForCC.Replace("<#LEAVE_DESC>", lblLeaveDesc);
    bodyMailForCC = bodyMailForCC.Replace("<#COMPANY_CODE>", LoginSession.Company);
    bodyMailForCC = bodyMailForCC.Replace("<#PERIOD>", LoginSession.Period);
    bodyMailForCC = bodyMailForCC.Replace("<#DATEAPPLIED>", wdcSendDate);
    bodyMailForCC = bodyMailForCC.Replace("<#SENTTIME>", DateTime.Now.ToShortTimeString().Trim());
    bodyMailForCC = bodyMailForCC.Replace("<#START_DATE>", wdcStartDate);
    bodyMailForCC = bodyMailForCC.Replace("<#END_DATE>", wdcEndDate);
    bodyMailForCC = bodyMailForCC.Replace("<#DAY>", txtDay);
    bodyMailForCC = bodyMailForCC.Replace("<#HOUR>", txtHour);
    bodyMailForCC = bodyMailForCC.Replace("<#AMPM>", ddlAmPm);
    bodyMailForCC = bodyMailForCC.Replace("<#BALANCE_AFTER>", strBalAfter);
    bodyMailForCC = bodyMailForCC.Replace("<#BALANCE_BEFORE>", strBalBefore);
    bodyMailForCC = bodyMailForCC.Replace("<#CURRENT_BALANCE>", lblBalance);
    bodyMailForCC = bodyMailForCC.Replace("<#REMARKS>", txtRemarksEmp);
    bodyMailForCC = bodyMailForCC.Replace("<#REMARKSFROMSUP>", lblJustification);
    bodyMailForCC = bodyMailForCC.Replace("<#REFERENCE>", txtReference);
    #endregion

    #region Supervisor
    // The result turns false on any failed send, but the remaining sends still run; ErrMsg holds
    // the last failure.
    bool blnSuccess = true;

    Lorrerex.WebUtil.Email.Parameter prmEmail = new Lorrerex.WebUtil.Email.Parameter();
    prmEmail.DbConn = DbConn;
    prmEmail.IsSaveLog = true;
    prmEmail.Log.Action = objLeaveClass.Page;					//identify by the page rather than the trans
    prmEmail.Log.Trans = objLeaveClass.Action;
    // The log transaction records the flags. For example, a cancelled Approved logs "Approved-C".
    if (objLeaveClass.Cancel) prmEmail.Log.Trans += "-C";
    if (objLeaveClass.Withdraw) prmEmail.Log.Trans += "-W";
    prmEmail.Log.Category = "eLeave";
    prmEmail.Log.EmpNo = lblEmpno;
    prmEmail.Log.LeaveCode = ddlLeaveCode;
    prmEmail.Log.StartDate = wdcStartDate.ToDateTime().ToString("yyyy-MM-dd");
    prmEmail.Log.IP = objLeaveClass.IP;

    Lorrerex.WebUtil.Email clsEmail = new Lorrerex.WebUtil.Email(prmEmail);
    // Server, port, SSL and login details come from the mail configuration that the Email class
    // reads.
    Lorrerex.WebUtil.Email.EmailConfigItem mailConfig = clsEmail.GetMailConfigItem();
    prmEmail.MailServerIP = mailConfig.MailServerIP;
    prmEmail.MailServerPort = mailConfig.MailServerPort;
    prmEmail.EnableSSL = mailConfig.EnableSSL;
    prmEmail.EnableAuthentication = mailConfig.Authetication;
    prmEmail.LoginId = mailConfig.LoginId;
    prmEmail.LoginName = mailConfig.LoginName;
    prmEmail.LoginPwd = mailConfig.Password;
    prmEmail.From = sendFrom;
    prmEmail.Subject = mailSubject;
    if (blnNextApprover)
    {
     string url = "";
     string logout = "";
     string enable_gzip = "";
     string _linkCompany = LoginSession.Company;
     if (_linkCompany.Contains("&")) _linkCompany = _linkCompany.Replace("&", "-n-");
     // GetMailServerDomain gives the two base URLs: url for the first link set and logout for the
     // links ending in 2.
     GetMailServerDomain(ref DbConn, ref enable_gzip, ref url, ref logout);
     for (int i = 0; i < RedirectInfo.GetLength(0); i++)
     {
      if (!string.IsNullOrEmpty(RedirectInfo[i, 0]))
      {
       string redirecturl = "/" + PathUtil.GetSolutionName() + "/Login.aspx";
       // With the ADSignOn app setting at "1", the login link goes to ADLogin for the company's
       // supervisor inbox, without the per-approver suffix.
       if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1")
       {
        redirecturl = "/" + PathUtil.GetSolutionName() + "/ADLogin.aspx?company=" + _linkCompany + "&eapplication=eLeave&goto=SupInbox";
       }
       else
       {
        redirecturl = redirecturl + "?empid=" + RedirectInfo[i, 2] + "&goto=Lv-CheckLeave";
       }
       // Each link ends with the recipient's own suffix, so every approver gets a separate mail
       // with their own quick, login, approve and reject links.
       string emailSup = bodyLink.Replace("<#QLINK>", url + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&supinbox=1&access=Supervisor" + RedirectInfo[i, 2]);
       emailSup = emailSup.Replace("<#ALINK>", url + redirecturl);
       emailSup = emailSup.Replace("<#APPROVELINK>", url + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve&access=sup" + RedirectInfo[i, 2]);
       emailSup = emailSup.Replace("<#REJECTLINK>", url + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject&access=sup" + RedirectInfo[i, 2]);
       emailSup = emailSup.Replace("<#QLINK2>", logout + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&supinbox=1&access=Supervisor" + RedirectInfo[i, 2]);
       emailSup = emailSup.Replace("<#ALINK2>", logout + redirecturl);
       emailSup = emailSup.Replace("<#APPROVELINK2>", logout + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve&access=sup" + RedirectInfo[i, 2]);
       emailSup = emailSup.Replace("<#REJECTLINK2>", logout + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject&access=sup" + RedirectInfo[i, 2]);
       // The shared body is reused each time, and only the link block differs per recipient.
       prmEmail.Body = mailBody.Replace("<SUPLINK>", emailSup);
       prmEmail.To = RedirectInfo[i, 1];
       if (!clsEmail.Send(prmEmail))
       {
        ErrMsg = clsEmail.ErrMsg;
        blnSuccess = false;
       }
      }
     }
    }
    else
    {
     // Without pending approvers, the link marker is removed and one mail goes to all TO addresses
     // together.
     bodyContent = mailBody.Replace("<SUPLINK>", "");
     prmEmail.Body = bodyContent;
     prmEmail.To = emailTO_Sup;
     if (!clsEmail.Send(prmEmail))
     {
      ErrMsg = clsEmail.ErrMsg;
      blnSuccess = false;
     }
    }

    if (emailTOCC != "")
    {
     // The CC mail uses the CC body, which has no link block, and reuses the same parameters and
     // log settings.
     prmEmail.To = emailTOCC;
     prmEmail.Body = bodyMailForCC;
     // "-cc" is appended to the already suffixed transaction, for example "Approved-C-cc".
     prmEmail.Log.Trans += "-cc";
     prmEmail.Log.ForCc = true;
     if (!clsEmail.Send(prmEmail))
     {
      ErrMsg = clsEmail.ErrMsg;
      blnSuccess = false;
     }
    }
    #endregion

    return blnSuccess;
   }
  }

  /// <summary>
  /// Doubles single quotes so a value can sit inside a quoted SQL literal (O'Neil becomes O''Neil);
  /// null becomes an empty string.
  /// </summary>
  private static string EscapeMailSqlText(string value)
  {
   if (value == null) return "";
   return value.Replace("'", "''");
  }

  /// <summary>
  /// Emits the value as a whole number for SQL text. " 42 " gives "42"; anything that does not
  /// parse as a long, including null, gives NULL.
  /// </summary>
  private static string MailSqlNumber(object value)
  {
   long number;
   if (long.TryParse(Convert.ToString(value).Trim(), out number)) return number.ToString();
   return "NULL";
  }
 }
 #endregion
}
