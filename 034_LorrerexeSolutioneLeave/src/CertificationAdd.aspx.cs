/*
 * Code-behind for a page where a user files a leave certificate for an employee and leave code,
 * with an attachment and an optional validity period. On first load it reads the attachment hint,
 * fills both drop-downs and then shows the approver name for the selected leave code. Changing the
 * leave code repeats that last lookup. Saving validates the form without the database, then stores
 * the uploaded file under a generated name and inserts the record. It then reads the new row's ID
 * back to send the notification email, all on one DbConn opened by OpenDB and released by CloseDB
 * on every exit path.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave
{
    public partial class CertificationAdd : ELeaveBasePage
    {
        /// <summary>
        /// Shared adapter for the attachment hint, approver lookups, drop-down data and the
        /// certification email; its ErrMsg is copied to the page on each failure.
        /// </summary>
        private LeaveAdapter adpLeave = new LeaveAdapter();
        private EmpCertification adpEmpCert = new EmpCertification();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                string sCode = "";
                string sName = "";
                string attachMsg = "";

                if (!adpLeave.GetAttachInfoMessage(ref attachMsg))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                // An empty hint hides the whole info row rather than showing empty parentheses.
                if (attachMsg == "") trAttachInfo.Visible = false;
                else lblInfo.Text = "( " + attachMsg + " )";

                OpenDB();

                // Both fill helpers already call CloseDB before returning false, so these lines
                // only return.
                if (!FillDdlEmployee()) return;
                if (!FillDdlLeaveCode()) return;

                // Leave Code
                if (!CheckValidity())
                {
                    CloseDB();
                    return;
                }

                // Get Approval Code
                if (!adpLeave.GetCertApproval(ref DbConn, ddlLeaveCode.SelectedValue, ref sCode))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                // Get Approval Name
                if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, sCode, out sName))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                CloseDB();
                litApprovalFlow.Text = sName;
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Validation runs before OpenDB because it needs only the posted controls and session
            // settings.
            if (!ValidatePage()) return;
            OpenDB();
            // SavePage calls CloseDB on each of its failure paths, so returning here leaves no
            // open connection.
            if (!SavePage()) return;
            CloseDB();
            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/CertificationView.aspx");
        }

        private bool SavePage()
        {
            string attach = "";
            EmpCertificationItem iParam;
            DataTable dt;
            string sid;

            if (fuFile.HasFile)
            {
                attach = fuFile.FileName;
                string strEx = string.Empty;
                // An index above 0 requires a dot after the first character, so "report.pdf"
                // yields ".pdf", while ".htaccess" or a name with no dot yields an empty
                // extension.
                if (attach.LastIndexOf('.') > 0)
                    strEx = attach.Substring(attach.LastIndexOf('.'), attach.Length - attach.LastIndexOf('.'));
                if (IsServerExecutable(strEx))
                {
                    ErrMsg = "The file extension " + strEx + " is not allowed.";
                    CloseDB();
                    return false;
                }

                // The stored name joins "CERT_", the session employee number, the trimmed leave
                // code and a second-resolution timestamp, then the original extension. The later
                // lookup depends on this name to find the inserted row.
                attach = "CERT_" + ((LoginToken)Session["LoginToken"]).EmpNo + "_" + ddlLeaveCode.SelectedValue.Trim() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + strEx;
                string path = Server.MapPath(".") + "\\Upload\\" + attach;
                fuFile.SaveAs(path);
            }

            iParam = new EmpCertificationItem();
            iParam.ViewTable = "EMP_NO, LEAVE_CODE, ATTACH1, REMARK, APPLIED_DATE, APPLIER";
            iParam.EmpNo = ddlEmployee.SelectedValue;
            iParam.LeaveCode = ddlLeaveCode.SelectedValue;
            iParam.Attach = attach;
            // Each single quote is doubled before the text reaches the insert, so "don't" is
            // stored through the adapter as "don''t".
            iParam.Remark = txtRemarks.Value.Trim().Replace("'", "''");
            iParam.AppliedDate = DateTime.Now.ToString("yyyy-MM-dd");
            iParam.Applier = LoginSession.EmpNo;
            iParam.Status = "0";
            // Dates are copied only when the validity row is shown, which happens only when
            // CheckValidity read CERTAPPR "2" for this leave code. Otherwise FromDate and ToDate
            // stay unset.
            if (trValidity.Visible)
            {
                iParam.FromDate = DateUtil.GetAdsDate(wdcStartDate.Text);
                iParam.ToDate = DateUtil.GetAdsDate(wdcEndDate.Text);
            }

            if (!adpEmpCert.Insert(ref DbConn, iParam))
            {
                ErrMsg = adpEmpCert.ErrMsg;
                CloseDB();
                return false;
            }
            else
            {
                // Insert gives back no key, so a second query selects [ID] using the same
                // employee, leave code and generated attachment name.
                iParam = null;
                iParam = new EmpCertificationItem();
                iParam.ViewTable = "[ID]";
                iParam.EmpNo = ddlEmployee.SelectedValue;
                iParam.LeaveCode = ddlLeaveCode.SelectedValue;
                iParam.Attach = attach;
                dt = new DataTable();

                if (!adpEmpCert.Open(ref DbConn, iParam, ref dt))
                {
                    ErrMsg = adpEmpCert.ErrMsg;
                    CloseDB();
                    return false;
                }

                sid = "";
                if (dt.Rows.Count > 0)
                {
                    sid = dt.Rows[0]["ID"].ToString().Trim();
                }

                // The email goes out only when the row was found again. If no ID comes back, the
                // save still reports success with no email.
                if (sid != "")
                {
                    // Send email
                    if (!adpLeave.CertEmail(ref DbConn, ref CrossDbConn, sid, "0"))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The extension is normalised before the lookup: text from the first colon onward is
        /// dropped, then trailing spaces and dots are trimmed and the rest is upper-cased. For
        /// example, ".aspx " becomes ".ASPX" and ".php::x" becomes ".PHP", and both are in the
        /// blocked list. An empty extension never matches.
        /// </summary>
        private static bool IsServerExecutable(string ext)
        {
            string[] blocked = { ".ASPX", ".ASP", ".ASHX", ".ASMX", ".ASAX", ".ASCX", ".AXD", ".CONFIG", ".CSHTML", ".VBHTML", ".SVC", ".SOAP", ".REM", ".MASTER", ".CS", ".VB", ".SHTML", ".SHTM", ".STM", ".CER", ".PHP", ".EXE", ".DLL", ".BAT", ".CMD", ".COM" };
            string e = ext.Split(':')[0].TrimEnd(' ', '.').ToUpperInvariant();
            return blocked.Contains(e);
        }

        private bool ValidatePage()
        {
            if (ddlLeaveCode.SelectedValue == "")
            {
                ErrMsg = "Please select leave code.";
                return false;
            }

            if (trValidity.Visible)
            {
                // The date chooser reports "Null" as its text when no date is chosen, so the two
                // dates are parsed only after this check.
                if (wdcStartDate.Text == "Null" || wdcEndDate.Text == "Null")
                {
                    ErrMsg = "Please select the validity date.";
                    return false;
                }

                DateTime dtStartDate = DateUtil.GetDate(wdcStartDate.Text);
                DateTime dtEndDate = DateUtil.GetDate(wdcEndDate.Text);

                // Equal start and end dates pass. Only a start date later than the end date is
                // rejected.
                if (dtStartDate > dtEndDate)
                {
                    ErrMsg = "End date must be after start date!";
                    return false;
                }
            }

            if (!fuFile.HasFile)
            {
                ErrMsg = "Please attach the certificate.";
                return false;
            }

            if (fuFile.HasFile)
            {
                // AttachSize holds a byte limit compared with the upload length. An empty setting
                // skips the check. The message shows the limit in kilobytes, so 2048000 becomes
                // 2000 KB.
                if (ELeaveSession.AttachSize != "")
                {
                    double maxSize = Convert.ToDouble(ELeaveSession.AttachSize);
                    if (fuFile.FileBytes.Length > maxSize)
                    {
                        maxSize = maxSize / 1024;
                        maxSize = Math.Round(maxSize, 2);
                        ErrMsg = "File size should not be greater than " + maxSize.ToString() + " KB.";
                        return false;
                    }
                }

                if (ELeaveSession.AttachInfo != "")
                {
                    string attach = fuFile.FileName;
                    string strEx = string.Empty;
                    if (attach.LastIndexOf('.') > 0)
                        strEx = attach.Substring(attach.LastIndexOf('.'), attach.Length - attach.LastIndexOf('.'));
                    // Both the extension and the comma-separated AttachInfo list are upper-cased,
                    // so ".PDF" and ".pdf" are treated alike.
                    if (!Str.Contains(ELeaveSession.AttachInfo.ToUpper(), strEx.ToUpper(), ','))
                    {
                        ErrMsg = "The file extension " + strEx + " is not allowed.";
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Selecting the default item clears the approver text without opening the database.
        /// </summary>
        protected void ddlLeaveCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlLeaveCode.SelectedValue != "")
            {
                string sCode = "";
                string sName = "";
                OpenDB();

                // Leave Code
                if (!CheckValidity())
                {
                    CloseDB();
                    return;
                }

                // Get Approval Code
                if (!adpLeave.GetCertApproval(ref DbConn, ddlLeaveCode.SelectedValue, ref sCode))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                // Get Approval Name
                if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, sCode, out sName))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                CloseDB();
                litApprovalFlow.Text = sName;
            }
            else
            {
                litApprovalFlow.Text = "";
            }
        }

        private bool FillDdlEmployee()
        {
            DataTable dt = new DataTable();

            // Get employee table
            if (!adpLeave.GetEmployeeTableByRole(ref DbConn, ref dt))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return false;
            }

            ddlEmployee.Items.Clear();

            // Each row goes to the adapter's FillDDLEmployee helper, which builds the list entry
            // from the employee number, alias and name.
            foreach (DataRow dr in dt.Rows)
            {
                adpLeave.FillDDLEmployee(dr["EMP_NO"].ToString().Trim(), dr["EMP_ALIAS"].ToString().Trim(), dr["EMP_NAME"].ToString().Trim(), ref ddlEmployee);
            }

            dt.Dispose();

            // Assigning a value that is not in the list throws, so the catch falls back to the
            // first entry when the logged-in employee is outside the role-based list.
            try
            {
                ddlEmployee.SelectedValue = LoginSession.EmpNo;
            }
            catch
            {
                ddlEmployee.SelectedIndex = 0;
            }

            return true;
        }

        private bool FillDdlLeaveCode()
        {
            DataTable dt = new DataTable();

            if (!adpLeave.GetCertLeaveCodeTable(ref DbConn, ref dt))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return false;
            }

            ddlLeaveCode.Items.Clear();

            // The empty-value first item is what ValidatePage and the change handler treat as "no
            // leave code selected".
            ListItem defaultItem = new ListItem();
            defaultItem.Value = "";
            defaultItem.Text = "- Please select -";
            ddlLeaveCode.Items.Add(defaultItem);

            foreach (DataRow dr in dt.Rows)
            {
                ListItem li = new ListItem();
                li.Value = dr["CODE"].ToString().Trim();
                li.Text = dr["DESC"].ToString().Trim();
                ddlLeaveCode.Items.Add(li);
            }

            dt.Dispose();
            return true;
        }

        /// <summary>
        /// Looks up the CERTAPPR field of the leave code, with category "LEA" and the literal
        /// "NULL" for company and scheme. It shows the validity-date row only when that value is
        /// "2". When no row comes back, the row's visibility is not touched, so it keeps its
        /// earlier state. A failed query sets ErrMsg but leaves closing the connection to the
        /// caller.
        /// </summary>
        private bool CheckValidity()
        {
            DataTable dt = new DataTable();
            LeaveCodeAdapter adpLC = new LeaveCodeAdapter();
            LeaveCodeAdapter.Parameter par = new LeaveCodeAdapter.Parameter();

            // Get code data
            par.Field = "CERTAPPR";
            par.Query.Code = ddlLeaveCode.SelectedValue;
            par.Query.Category = "LEA";
            par.Query.CompanyCode = "NULL";
            par.Query.LeaveScheme = "NULL";

            if (!adpLC.Open(ref DbConn, par, ref dt))
            {
                ErrMsg = "#error CertAdd0354 : Get Code Data To Generate. " + adpLC.ErrMsg;
                return false;
            }

            if (dt.Rows.Count > 0)
            {
                if (dt.Rows[0]["CERTAPPR"].ToString().Trim() == "2") trValidity.Visible = true;
                else trValidity.Visible = false;
            }

            return true;
        }
    }
}
