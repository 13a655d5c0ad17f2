/*
 * Lets a user search logged outgoing emails by date range, sender, recipient and transaction
 * number, open one to read it, and send a stored email again. Page_Load fills the employee lists.
 * When an id is in the query string, it also shows that email at once. The page moves through
 * three views by toggling divTop (criteria), divData with divTable (results grid) and divDisplay
 * (one email), and btnBack walks them backwards. Every handler that reads data opens the shared
 * DbConn first and closes it afterwards, and GetMailInfo expects its caller to have opened it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    public partial class EmailTracker : Lorrerex.eSolution.Class.BasePage
    {
        #region Page Load

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs only on the first request; after that the lists and dates keep their values
            // through view state.
            if (!IsPostBack)
            {
                InitializeControl();    // initialize general control

                FillDdl();
            }
        }

        #endregion

        #region Initialize Control

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);    // set no cache

            // The default range is the whole current month: DaysInMonth gives the last day, so a
            // 30-day month yields day 1 to day 30.
            wdcStartDate.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            wdcEndDate.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
        }

        protected void FillDdl()
        {
            OpenDB();

            // One employee table feeds both the sender and the recipient lists.
            DataTable dtEmp = new ClmEmployeeAdapter().GetAllEmployee(ref DbConn, string.Empty, LoginSession.LoginDate.ToDateTime(), null);
            ddlEmailFrom.DataSource = dtEmp;
            ddlEmailFrom.DataBind();
            // The "- ALL -" entry has an empty value, which btnSearch passes to GetEmail as it is.
            ddlEmailFrom.Items.Insert(0, new ListItem("- ALL -",string.Empty));
            ddlEmailTo.DataSource = dtEmp;
            ddlEmailTo.DataBind();
            ddlEmailTo.Items.Insert(0, new ListItem("- ALL -", string.Empty));
            
            //  ID Is Not Null, Display Respective Mail
            string gsID = Request.Params["id"];

            // With an id in the query string, the page opens that email directly instead of
            // waiting for a search.
            if (!string.IsNullOrEmpty(gsID))
            {
                EmailTrackerAdapter adpEmailTracker = new EmailTrackerAdapter();

                GetMailInfo(adpEmailTracker, gsID);

                // These run after GetMailInfo, so they set the final view. The back button is
                // hidden because there is no result list to return to. They apply even when no
                // email matched the id.
                divTop.Visible = false;
                divData.Visible = true;
                divTable.Visible = true;
                btnBack.Visible = false;
            }

            CloseDB();
        }

        #endregion

        #region Search Button

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Switches from the criteria view to the results view before the grid is bound.
            divTop.Visible = false;
            divData.Visible = true;
            divTable.Visible = true;

            OpenDB();

            EmailTrackerAdapter adpEmailTracker = new EmailTrackerAdapter();

            //  Get All Email
            dgEmailTracker.DataSource = adpEmailTracker.GetEmail(ref DbConn, wdcStartDate.Value.ToDateTime(), wdcEndDate.Value.ToDateTime(), ddlEmailFrom.SelectedValue.Trim(), ddlEmailTo.SelectedValue.Trim(), txtTransNo.Text.Trim());
            dgEmailTracker.DataBind();

            CloseDB();
        }

        #endregion

        #region Back Button

        protected void btnBack_Click(object sender, EventArgs e)
        {
            // divDisplay is tested first because divData stays visible while an email is shown;
            // testing divData first would jump straight back to the criteria.
            if (divDisplay.Visible)
            {
                divTop.Visible = false;
                divData.Visible = true;
                divTable.Visible = true;
                divDisplay.Visible = false;
            }
            else if (divData.Visible)
            {
                divTop.Visible = true;
                divData.Visible = false;
                divTable.Visible = false;
                divDisplay.Visible = false;
            }
        }

        #endregion

        #region dgEmailTracker_ItemCommand

        protected void dgEmailTracker_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            DataView dvMail;
            
            EmailTrackerAdapter adpEmailTracker = new EmailTrackerAdapter();

            OpenDB();

            //  View Email
            if (e.CommandName.Equals("ViewMail"))
            {
                // lblMailId keeps the last viewed id, so if the command did not come from a
                // LinkButton, the earlier id is used again.
                LinkButton lblTransNo = e.CommandSource as LinkButton;

                if (lblTransNo != null)
                {
                    lblMailId.Text =lblTransNo.Text.Trim();
                }

                string gsTransNo = lblMailId.Text.Trim();

                GetMailInfo(adpEmailTracker, gsTransNo);
            }
            else if (e.CommandName.Equals("Resend"))
            {
                // The transaction number is the text of the LinkButton held at control index 1 of
                // the row's first cell.
                string gsTransNo = ((LinkButton)e.Item.Cells[0].Controls[1]).Text.Trim();

                dvMail = new DataView(adpEmailTracker.GetEmail(ref DbConn, gsTransNo));

                if (dvMail.Count > 0)
                {
                    try
                    {
                        // The mail is rebuilt from the stored row. The SMTP server, port, SSL and
                        // authentication settings come from the current EClaimSession, not from
                        // the stored record.
                        Email mail = new Email
                        {
                            From = dvMail[0].Row["Mail_From"].ToString().Trim(),
                            To = dvMail[0].Row["Mail_To"].ToString().Trim(),
                            Subject = dvMail[0].Row["Mail_Subject"].ToString().Trim(),
                            Body = dvMail[0].Row["Mail_Body"].ToString().Trim(),
                            MailServerIP = EClaimSession.SMTPAddr,
                            Authentication = EClaimSession.SMTPAuth,
                            SSL = EClaimSession.EnableSSL,
                            MailServerPort=EClaimSession.SMTP_Port
                        };

                        // Cc is set only when the stored value is non-empty.
                        if (!string.IsNullOrEmpty(dvMail[0].Row["Mail_Cc"].ToString().Trim()))
                        {
                            mail.Cc = dvMail[0].Row["Mail_Cc"].ToString().Trim();
                        }

                        // Credentials are attached only when the server requires authentication.
                        if (EClaimSession.SMTPAuth)
                        {
                            mail.LoginId = EClaimSession.SMTP_AuthId;
                            mail.Password = EClaimSession.SMTP_AuthPwd;
                        }

                        if (!mail.Send())
                        {
                            MsgBox.MsgPrompt(Page, string.Format("Error found in process: {0}", mail.ErrMsg));
                            // CloseDB is called before each early return because the CloseDB at
                            // the end of the method would be skipped.
                            CloseDB();
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.MsgPrompt(Page, string.Format("Exception caught in process: {0}", ex.Message));
                        CloseDB();
                        return;
                    }

                    // Reached only when Send returned true and nothing threw.
                    MsgBox.MsgPrompt(Page, "Email Resend Successfully.");
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "No Record Found.");
                }
            }

            CloseDB();

        }

        #endregion

        #region Get Mail Information

        /// <summary>
        /// Reads only the first row for the id and fills the display view; when nothing matches, no
        /// control changes. It uses DbConn, so the caller must open the connection first.
        /// </summary>
        public void GetMailInfo(EmailTrackerAdapter adpEmailTracker, string mailid)
        {
            DataView dvMail = new DataView(adpEmailTracker.GetEmail(ref DbConn, mailid));

            if (dvMail.Count > 0)
            {
                litFrom.Text = dvMail[0].Row["Mail_From"].ToString().Trim();
                txtTo.Text = dvMail[0].Row["Mail_To"].ToString().Trim();
                litSubject.Text = dvMail[0].Row["Mail_Subject"].ToString().Trim();

                //  Email In Queue
                litQueueOn.Text = dvMail[0].Row["Queue_On"].ToString().Trim().ToDateTime().ToString("dd-MMM-yyyy");
                //  Email Sent On
                litSendOn.Text = dvMail[0].Row["Send_On"].ToString().Trim().ToDateTime().ToString("dd-MMM-yyyy");

                //  Email CC
                if (!string.IsNullOrEmpty(dvMail[0].Row["Mail_Cc"].ToString().Trim()))
                {
                    // Hiding the row and clearing the text box stops a Cc from an earlier email
                    // showing through view state.
                    trEmailCc.Visible = true;
                    txtCc.Text = dvMail[0].Row["Mail_Cc"].ToString().Trim();
                }
                else
                {
                    trEmailCc.Visible = false;
                    txtCc.Text = string.Empty;
                }

                //  Email Content (a whole page with its own form: shown in a frame, so its </form> does not end the page's form)
                string body = dvMail[0].Row["Mail_Body"].ToString().Trim();
                // HtmlAttributeEncode escapes quotes and ampersands so the body stays inside the
                // srcdoc attribute. The iframe is a dynamic control, so it exists only on the
                // request where GetMailInfo runs and is gone after the next postback.
                pnlContent.Controls.Add(new LiteralControl("<iframe width=\"100%\" height=\"500\" srcdoc=\"" + HttpUtility.HtmlAttributeEncode(body) + "\"></iframe>"));

                // divData is left as it was, which is why btnBack checks divDisplay first.
                divTop.Visible = false;
                divTable.Visible =false;
                divDisplay.Visible = true;
            }
        }

        #endregion

    }
}
