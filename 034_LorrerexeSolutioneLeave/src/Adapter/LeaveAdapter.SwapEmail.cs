/*
 * Builds and sends the notification email for a working-day swap between two employees, then
 * writes the outcome to the mail log. SwapEmail loads the swap record, looks up both employees'
 * display names and their calendar work codes on the two swap dates, and picks recipients and
 * subject from sAction and the record's STATUS. It then renders an HTML table body, adds optional
 * links when the request is still pending, sends the message through Email and logs it with
 * InsertTableMailLog. Every lookup returns false on failure and stops the method, so a false
 * result can come from any database step, the mail configuration or the send itself.
 */
using System;
using System.Configuration;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data;
using System.Data.Sql;
using System.Data.SqlTypes;
using System.Data.SqlClient;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public partial class LeaveAdapter : ELeaveBasePage
    {
		#region method Swap-Email
		/// <summary>
		/// For sAction "0"–"3" the mail goes to the approver at level STATUS+1, with links. For
		/// "Y"/"N" it goes to both employees with an Approved/Rejected subject and no links.
		/// Returns true only when mail is disabled, or when the mail was sent and logged.
		/// </summary>
		public bool SwapEmail(ref DbConnect DbConn,ref DbConnect CrossDbConn, string sId, string sAction, LeaveClass objLeaveClass)
		{
			bool blnDisable = false;
			// When the session's DisableEmail flag is "1", the method returns success before any
			// database read, so callers treat disabled mail the same as sent mail.
			if (ELeaveSession.DisableEmail == "1") blnDisable = true;
			if (blnDisable) return true;

            string sEmpNo = "";
            string sSEmpNo = "";
            string sEmpName = "";
            string sEmpInfo = "";
            string sSEmpName = "";
            string sSEmpInfo = "";
			string strWorkDescEmp1 = "";
			string strWorkDescEmp2 = "";
			string strWorkDescSEmp1 = "";
			string strWorkDescSEmp2 = "";

			string strDate1 = "";
			string strDate2 = "";
			string strReason = "";
			// Only slots 1–4 are filled, one per SUPERVISOR_CODE column. This lets STATUS+1 map
			// status "0" to the first supervisor, and status "2" to SUPERVISOR_CODE3.
			string[] aryApprover = new string[5];
			string strStatus = "";

			string strLogSN = "";
            string strToEmpList = "";
            string strToEmpName = "";
            string strFromEmpList = "";
			string strCCList = "";
			string strMsgSubject = "";
			string strToEmpPwd = "";
			string strMailServer = "";
			string strEmail = "";
			string strEmailLogo = "";
			string strCompanyID = LoginSession.Company;
			string strMailStatus = "";

            string s = "";
            string strSubject = "";
            string strMsgBody = "";

            DataTable dtbl = new DataTable();
            // If no swap row comes back, every field below stays an empty string and the method
            // carries on with those empty values.
            if (!this.OpenTableLvSwapCld(ref DbConn, sId, objLeaveClass, ref dtbl, 2)) return false;
			if (dtbl.Rows.Count > 0)
            { 
                DataRow row = dtbl.Rows[0];
                sEmpNo       = row["EMP_NO"].ToString().Trim();
                sSEmpNo      = row["SWAP_EMP_NO"].ToString().Trim();

				strDate1     = row["DATE1"].ToString().Trim();
				strDate2     = row["DATE2"].ToString().Trim();
				strReason    = row["REMARK"].ToString().Trim();
				aryApprover[1] = row["SUPERVISOR_CODE"].ToString().Trim();
				aryApprover[2] = row["SUPERVISOR_CODE2"].ToString().Trim();
				aryApprover[3] = row["SUPERVISOR_CODE3"].ToString().Trim();
				aryApprover[4] = row["SUPERVISOR_CODE4"].ToString().Trim();
                strStatus = row["STATUS"].ToString().Trim();
				
				// For pending actions the single recipient is the supervisor one level above the
				// current STATUS.
				if (sAction == "0" || 
					sAction == "1" ||
					sAction == "2" ||
					sAction == "3")
					strToEmpList = aryApprover[Convert.ToInt32(strStatus)+1].Trim();
            }

			DataTable empTbl = new DataTable();
			if (!this.OpenTableEmployee(ref DbConn, sEmpNo, "", ref empTbl, 41)) return false; 
			if (empTbl.Rows.Count > 0)
			{
				DataRow rowEmp = empTbl.Rows[0];
				// The full EMP_NAME is used only when it is non-empty and ViewLvByName is "1".
				// Otherwise EMP_ALIAS is used, and the name stays empty when both are blank.
				if (rowEmp["EMP_NAME"].ToString().Trim()!="" && ELeaveSession.ViewLvByName == "1")
					sEmpName = rowEmp["EMP_NAME"].ToString().Trim();
				else if (rowEmp["EMP_ALIAS"].ToString().Trim()!="")
					sEmpName = rowEmp["EMP_ALIAS"].ToString().Trim();
                // Gives text such as "Name ( Emp No: E01, Dept: HR )". The employee number is left
                // out whenever HidEmpNo holds any value.
                sEmpInfo = sEmpName + " ( ";
                if (ELeaveSession.HidEmpNo == "") sEmpInfo = sEmpInfo + "Emp No: " + sEmpNo + ", ";
                sEmpInfo = sEmpInfo + "Dept: " + rowEmp["DEPARTMENT_CODE"].ToString().Trim() + " )";
			}

				// Clear drops the requester's rows so that Rows[0] below refers to the swap
				// partner rather than the requester.
				empTbl.Clear();
				if (!this.OpenTableEmployee(ref DbConn, sSEmpNo, "", ref empTbl, 41)) return false; 
				if (empTbl.Rows.Count > 0)
				{
					DataRow rowEmp = empTbl.Rows[0];
					if (rowEmp["EMP_NAME"].ToString().Trim() != "" && ELeaveSession.ViewLvByName == "1")
						sSEmpName = rowEmp["EMP_NAME"].ToString().Trim();
					else if (rowEmp["EMP_ALIAS"].ToString().Trim() != "")
						sSEmpName = rowEmp["EMP_ALIAS"].ToString().Trim();
                    sSEmpInfo = sSEmpName + " ( ";
                    if (ELeaveSession.HidEmpNo == "") sSEmpInfo = sSEmpInfo + "Emp No: " + sSEmpNo + ", ";
                    sSEmpInfo = sSEmpInfo + "Dept: " + rowEmp["DEPARTMENT_CODE"].ToString().Trim() + " )";
				}

				// dt starts as null and is expected to be filled through the ref parameter. The
				// three lookups that follow reuse it after Clear.
				DataTable dt = null;
				// These four lookups fill a two-by-two grid: each employee's work-code description
				// on each swap date. The grid becomes the two date rows of the mail table.
				if (!this.OpenTableEmpCld(ref DbConn, sEmpNo, DateUtil.GetAdsDate(strDate1), ref dt, 1)) return false; 
				if (dt.Rows.Count > 0)
				{
					DataRow rowMs = dt.Rows[0];
					strWorkDescEmp1 = this.GetWorkCodeCldDesc(rowMs["WORKCODE"].ToString().Trim());
				}

				dt.Clear();
				if (!this.OpenTableEmpCld(ref DbConn, sEmpNo, DateUtil.GetAdsDate(strDate2), ref dt, 1)) return false; 
				if (dt.Rows.Count > 0)
				{
					DataRow rowMs = dt.Rows[0];
					strWorkDescEmp2 = this.GetWorkCodeCldDesc(rowMs["WORKCODE"].ToString().Trim());
				}

				dt.Clear();
				if (!this.OpenTableEmpCld(ref DbConn, sSEmpNo, DateUtil.GetAdsDate(strDate1), ref dt, 1)) return false; 
				if (dt.Rows.Count > 0)
				{
					DataRow rowMs = dt.Rows[0];
					strWorkDescSEmp1 = this.GetWorkCodeCldDesc(rowMs["WORKCODE"].ToString().Trim());
				}

				dt.Clear();
				if (!this.OpenTableEmpCld(ref DbConn, sSEmpNo, DateUtil.GetAdsDate(strDate2), ref dt, 1)) return false; 
				if (dt.Rows.Count > 0)
				{
					DataRow rowMs = dt.Rows[0];
					strWorkDescSEmp2 = this.GetWorkCodeCldDesc(rowMs["WORKCODE"].ToString().Trim());
				}

			// Employee No of Login user (For Supervisor without inbox rights)
			strLogSN = LoginSession.EmpNo;
			// Admin logins send as the configured HR employee number when one is set. strLogSN is
			// both the sender and the number left out of the recipients.
			if (strLogSN.ToUpper() == "ADMIN" || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin")
			{
				if (ELeaveSession.HREmpNo != "")
					strLogSN = ELeaveSession.HREmpNo;
			}

			// Despite its name, strFromEmpList holds the recipients: the next approver for pending
			// actions, or "requester,partner" for decisions.
			if (sAction == "0" || 
				sAction == "1" ||
				sAction == "2" ||
				sAction == "3")
			{
				strFromEmpList = strToEmpList;
			}
			else if (sAction == "Y" ||
				sAction == "N")
			{
				strFromEmpList = (sEmpNo + "," + sSEmpNo);
			}

			strCCList = "";

			if (sAction == "0" ||
				sAction == "1" ||
				sAction == "2" ||
				sAction == "3")
			{
				// For a pending action the subject is set only while STATUS is "0" to "3". Any
				// other status leaves the subject empty.
				if (strStatus == "0" || strStatus == "1" || strStatus == "2" || strStatus == "3")
					strMsgSubject = "[Need your approval] - Swap working day requested by <#SWAP_EMP_NO1>";
			}
			else if (sAction == "Y" ||
				sAction == "N")
			{
				strMsgSubject = "[<#ACTION>] - Swap working day requested by <#SWAP_EMP_NO1> ";
			}
			// The placeholder is replaced with the requester's display name. For decisions,
			// <#ACTION> then becomes Approved or Rejected.
			strMsgSubject = strMsgSubject.Replace("<#SWAP_EMP_NO1>", sEmpName);
			strMsgSubject = strMsgSubject.Replace("<#SWAP_EMP_NO2>", sSEmpName);
			if (sAction == "Y")
				strMsgSubject = strMsgSubject.Replace("<#ACTION>", "Approved");
			else if (sAction == "N")
				strMsgSubject = strMsgSubject.Replace("<#ACTION>", "Rejected");

			// To get approver NAME
			for (int i = 1; i <= 4; i++)
			{
				// Builds the whole approver chain, such as "A >> B >> C", skipping empty codes,
				// whatever the current STATUS is.
				if (aryApprover[i] != "")
				{
					string strApproverName = "";
					if (!GetEmpName(ref DbConn, ref CrossDbConn, aryApprover[i], out strApproverName)) return false;
					if (strToEmpName == "") strToEmpName = strApproverName; else strToEmpName = strToEmpName + " >> " + strApproverName;
				}
			}

			// The recipient's password goes into the query strings of the links built below.
			if (!GetEmpPwd(ref DbConn, ref CrossDbConn, strToEmpList, out strToEmpPwd)) return false; // Recipient pwd
			// strEmail is the base URL for the first set of links, and strEmailLogo is the base
			// URL for the second set.
			if (!GetMailServerDomain(ref DbConn, ref strMailServer, ref strEmail, ref strEmailLogo)) return false;

			// The HTML head sets the body font and its size from the session.
			s = "<head><style type=text/css>";
			s = s + "body { font-family:Verdana; font-size:" + ELeaveSession.MailFontSize + "; }";
			s = s + "</style></head>";

			s = s + "<body>";
            s = s + sEmpInfo + "<br>";
			s = s + "asked to swap with <br>";
            s = s + sSEmpInfo + "<br><br>";
            s = s + "<center><b>Swap working day</b></center>";
			s = s + "<table width='450' border='1' cellspacing='1' cellpadding='5' style='font-size:" + ELeaveSession.MailTblSize + ";'>";
			s = s + "<tr bgcolor='#fdd882'>";
            s = s + "<td width='150'>&nbsp;</td>";
            s = s + "<td width='150'>" + sEmpName + "</td>";
			s = s + "<td width='150'>" + sSEmpName + "</td>";
			s = s + "</tr>";

			s = s + "<tr>";
			// The date text is parsed and shown as abbreviated weekday, two-digit day, abbreviated
			// month name and four-digit year.
			s = s + "<td bgcolor='#fdd882'>" + Convert.ToDateTime(strDate1).ToString("ddd,dd/MMM/yyyy") + "</td>";
            s = s + "<td>" + strWorkDescEmp1 + "</td>";
			s = s + "<td>" + strWorkDescSEmp1 + "</td>";
			s = s + "</tr>";

			s = s + "<tr>";
			s = s + "<td bgcolor='#fdd882'>" + Convert.ToDateTime(strDate2).ToString("ddd,dd/MMM/yyyy") + "</td>";
            s = s + "<td>" + strWorkDescEmp2 + "</td>";
			s = s + "<td>" + strWorkDescSEmp2 + "</td>";
			s = s + "</tr>";

			s = s + "<tr>";
			s = s + "<td colspan='3'>Approver list : <b>" + strToEmpName + "</b></td>";
			s = s + "</tr>";

			s = s + "<tr>";
			s = s + "<td colspan='3'>Reason : <b>" + strReason + "</b></td>";
			s = s + "</tr>";

			s = s + "</table>";

			// Only pending requests get links. Decision mails end after the table.
			if (sAction == "0" ||
				sAction == "1" ||
				sAction == "2" ||
				sAction == "3")
			{
				// When MailQLink is set, the mail gets redirect links into the swap check page.
				// Otherwise, when MailALinkText is set, it gets a single login link.
				if (ELeaveSession.MailQLink != "")
				{
					string sQueryStr;
					// The view link passes access=Supervisor. The approve and reject links pass
					// access=sup and add trans=Approve or trans=Reject.
					sQueryStr = "&emp=" + strToEmpList + "&access=Supervisor&company=" + strCompanyID + "&logcompany=" + strCompanyID;
					sQueryStr = sQueryStr + "&p=" + strToEmpPwd + "&goto=Lv-CheckSwap&swapid=" + sId;
					string queryString = "";
					// Old-login sessions add link=1 to every redirect URL.
					if (LoginSession.OldLogin == "1")
						queryString = "&link=1";
					s = s + "<p><a href=\"" + strEmail + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave" + queryString + sQueryStr + "\">" + ELeaveSession.MailQLink + "</a>";
					if (ELeaveSession.MailAppr != "")
					{
						sQueryStr = "&emp=" + strToEmpList + "&access=sup&company=" + strCompanyID + "&logcompany=" + strCompanyID;
						sQueryStr = sQueryStr + "&p=" + strToEmpPwd + "&goto=Lv-CheckSwap&swapid=" + sId;
						s = s + "<p><p><a href=\"" + strEmail + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + queryString + sQueryStr + "\">" + ELeaveSession.MailAppr + "</a>";
					}
					if (ELeaveSession.MailRjct != "")
					{
						sQueryStr = "&emp=" + strToEmpList + "&access=sup&company=" + strCompanyID + "&logcompany=" + strCompanyID;
						sQueryStr = sQueryStr + "&p=" + strToEmpPwd + "&goto=Lv-CheckSwap&swapid=" + sId;
						s = s + "&nbsp;";
                        s = s + "      <a href=\"" + strEmail + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + queryString + sQueryStr + "\">" + ELeaveSession.MailRjct + "</a>";
					}

					// The second link set repeats the first, but against the strEmailLogo base
					// URL.
					if (ELeaveSession.MailQLink2 != "")
					{
						sQueryStr = "&emp=" + strToEmpList + "&access=Supervisor&company=" + strCompanyID + "&logcompany=" + strCompanyID;
						sQueryStr = sQueryStr + "&p=" + strToEmpPwd + "&goto=Lv-CheckSwap&swapid=" + sId;
						s = s + "<p><p><a href=\"" + strEmailLogo + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave" + queryString + sQueryStr + "\">" + ELeaveSession.MailQLink2 + "</a>";
						if (ELeaveSession.MailAppr != "")
						{
							sQueryStr = "&emp=" + strToEmpList + "&access=sup&company=" + strCompanyID + "&logcompany=" + strCompanyID;
							sQueryStr = sQueryStr + "&p=" + strToEmpPwd + "&goto=Lv-CheckSwap&lvid=" + sId;
							s = s + "<p><p><a href=\"" + strEmailLogo + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Approve" + queryString + sQueryStr + "\">" + ELeaveSession.MailAppr + "</a>";
						}
						if (ELeaveSession.MailRjct != "")
						{
							sQueryStr = "&emp=" + strToEmpList + "&access=sup&company=" + strCompanyID + "&logcompany=" + strCompanyID;
							sQueryStr = sQueryStr + "&p=" + strToEmpPwd + "&goto=Lv-CheckSwap&lvid=" + sId;
							s = s + "&nbsp;";
							s = s + "      <a href=\"" + strEmailLogo + "/" + PathUtil.GetSolutionName() + "/redirect.aspx?eapplication=eLeave&trans=Reject" + queryString + sQueryStr + "\">" + ELeaveSession.MailRjct + "</a>";
						}
					}
					s = s + "<p><p>- For security concern, please do not forward this email.";
				}
				else if (ELeaveSession.MailALinkText != "")
				{
					string u = "/" + PathUtil.GetSolutionName() + "/Login.aspx";
					// The ADSignOn setting "1" switches the link to the AD login page, aimed at
					// the supervisor inbox. An old style or old login overrides both choices with
					// the fixed index page.
					if (ConfigurationManager.AppSettings["ADSignOn"] != null && ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1")
					{
						u = "/" + PathUtil.GetSolutionName() + "/ADLogin.aspx?company=" + strCompanyID + "&eapplication=eLeave&goto=SupInbox";
					}
					if (LoginSession.Style == "old" || LoginSession.OldLogin == "1")
						u = "/ehr/index.html";
					s = s + "<p><a href=\"" + strEmail + u + "\">" + ELeaveSession.MailALinkText + "</a>";
					if (ELeaveSession.MailALinkText2 != "")
					{
						s = s + "<p><p><a href=\"" + strEmailLogo + u + "\">" + ELeaveSession.MailALinkText2 + "</a>";
					}
				}
			}
			s = s + "</body></html>";

			string strToEmpEmail = "";   // Receiver email (list)
			string strEmpEmail = "";     // Sender email
			string strCCEmail = "";      // CC email (list)
			string strTmpEmail = "";

			// The sender address belongs to strLogSN, the logged-in employee or the configured HR
			// employee.
			if (!GetEmpEmail(ref DbConn, ref CrossDbConn, strLogSN, out strEmpEmail)) return false; // Sender email

			// A recipient number equal to strLogSN is skipped, so the person who triggered the
			// mail is never sent a copy through this list.
			string[] aryEmp = strFromEmpList.Split(',');
			for (int i = 0; i < aryEmp.Length; i++)
			{
				if (strLogSN != aryEmp[i])
				{
					strTmpEmail = "";
					if (!GetEmpEmail(ref DbConn, ref CrossDbConn, aryEmp[i], out strTmpEmail)) return false; // Recipient email
					if (strToEmpEmail == "") strToEmpEmail = strTmpEmail; else strToEmpEmail = strToEmpEmail + "," + strTmpEmail;
				}
			}

			if (strCCList != "")
			{
				string[] aryCC = strCCList.Split(',');
				for (int i = 0; i < aryCC.Length; i++)
				{
					if (strLogSN != aryCC[i])
					{
						strTmpEmail = "";
						if (!GetEmpEmail(ref DbConn, ref CrossDbConn, aryCC[i], out strTmpEmail)) return false; // CC email
						if (strCCEmail == "") strCCEmail = strTmpEmail; else strCCEmail = strCCEmail + "," + strTmpEmail;
					}
				}
			}

			// Sender email cannot be at receiver list
			aryEmp = strToEmpEmail.Split(',');
			// Rebuilds the recipient list. It drops the sender's own address and keeps only the
			// entries that CheckNoDuplicateString accepts for their position.
			strToEmpEmail = "";
			for (int i = 0; i < aryEmp.Length; i++)
			{
				if (strEmpEmail != aryEmp[i])
				{
					if (CheckNoDuplicateString(aryEmp, aryEmp[i], i))
					{
						if (strToEmpEmail == "") strToEmpEmail = aryEmp[i]; else strToEmpEmail = strToEmpEmail + "," + aryEmp[i];
					}
				}
			}

			// CC email list cannot be at sender or receiver list
			if (strCCEmail != "")
			{
				string[] aryCCEmail = strCCEmail.Split(',');
				strCCEmail = "";
				for (int i = 0; i < aryCCEmail.Length; i++)
				{
					if (strEmpEmail != aryCCEmail[i])
					{
						// aryEmp still holds the split recipient addresses here, so the second
						// check compares each CC entry against the whole receiver list.
						if (CheckNoDuplicateString(aryCCEmail, aryCCEmail[i], i) &&
							CheckNoDuplicateString(aryEmp, aryCCEmail[i], aryEmp.Length))
						{
							if (strCCEmail == "") strCCEmail = aryCCEmail[i]; else strCCEmail = strCCEmail + "," + aryCCEmail[i];
						}
					}
				}
			}

			strSubject = strMsgSubject;
			strMsgBody = s;

			// GetMailConfig runs before the Email object is built. If it returns false, nothing is
			// sent or logged.
			bool blnSendMail = GetMailConfig(ref DbConn, false);
			if (!blnSendMail) return false;

			bool blnSSL = false;
			if (ELeaveSession.SMTPSSL == "1") blnSSL = true;
			blnSendMail = false;

			// SMTP port, authentication and credentials come from the session. SSL is used only
			// when SMTPSSL is "1".
			Email objEmail = new Email(sMailServerIP, ELeaveSession.SMTPPort, blnSSL, strEmpEmail, strToEmpEmail, strCCEmail, strSubject, strMsgBody, ELeaveSession.SMTPAuth, ELeaveSession.SMTPAuthID, ELeaveSession.SMTPAuthName, ELeaveSession.SMTPAuthPwd);

			blnSendMail = objEmail.Send();

			// ErrMsg is overwritten on both paths, so callers read it whatever the result.
			if (!blnSendMail)
			{
				this.ErrMsg = objEmail.ErrMsg;
				strMailStatus = "Failed";
			}
			else
			{
				this.ErrMsg = "The test email has been sent successfully.";
				strMailStatus = "Success";
			}
			// The log row is written before a failed send is reported, so failures are recorded
			// too. The row is keyed by requester, first swap date and swap ID, and carries sAction
			// and STATUS.
			if (!InsertTableMailLog(ref DbConn, "Swap", strMailStatus, sEmpNo, "", DateUtil.GetAdsDate(strDate1),
				sId, strEmpEmail, strToEmpEmail, strCCEmail, "", sAction, strStatus, 5)) return false;

			// A failed send still returns false after logging, so callers see it even though the
			// log insert succeeded.
			if (strMailStatus == "Failed") return false;

			return true;
		}
		#endregion method Swap-Email

	}
}
