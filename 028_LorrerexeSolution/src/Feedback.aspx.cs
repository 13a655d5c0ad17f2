/*
 * Emails the text the user typed to a feedback address over SMTP. btnSend_Click reads the mail
 * server from E_SETUP2 and the named settings from E_SETUP0 into the private fields. It then
 * closes the database, and only after that builds and sends the Email, reporting the outcome in a
 * prompt.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution
{
    public class Feedback : Lorrerex.eSolution.Class.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected System.Web.UI.HtmlControls.HtmlTable tblLayout;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.Button btnSend;
        protected System.Web.UI.WebControls.TextBox txtMessage;
        /// <summary>
        /// Mail settings filled by btnSend_Click from the setup tables. Until then they keep these
        /// defaults, including the subject.
        /// </summary>
        private string sMailServerIP = string.Empty;
        private string sPort = string.Empty;
        private string sDomain = string.Empty;
        private string sAuthetication = string.Empty;
        private string sLoginId = string.Empty;
        private string sLoginName = string.Empty;
        private string sPassword = string.Empty;
        private string sSubject = "e-Services Feedback";
        private string sBody = string.Empty;
        private string sFrom = string.Empty;
        private string sTo = string.Empty;
        private bool bSSL = false;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void btnSend_Click(object sender, EventArgs e)
        {
            // The user's own email is the sender unless E_SETUP0 supplies feedback_sender.
            sFrom = LoginSession.EmpEmail;
            sBody = txtMessage.Text.Trim();
            base.OpenDB();
            bool bSuccess = false;
            bool blnSSL = false;
            string sSql = string.Empty;
            string sAccPara = string.Empty;

            string sPwd = string.Empty;

            sSql = "select SMTP_ADD from E_SETUP2";
            bSuccess = DbConn.OpenTable(sSql, false, "dtESETUP2");
            // Every early return closes the connection opened above.
            if (!bSuccess)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }

            // Only the first row of E_SETUP2 is used. With no rows, the server address stays empty
            // unless E_SETUP0 sets it.
            if (DbConn.dbDataSet.Tables["dtESETUP2"].Rows.Count > 0)
            {
                DataRow dr = DbConn.dbDataSet.Tables["dtESETUP2"].Rows[0];
                sMailServerIP = dr["SMTP_ADD"].ToString().Trim();
            }

            DbConn.dbDataSet.Tables["dtESETUP2"].Dispose();

            sSql = "select PARAM,VALUE,CATEGORY,MEMO from E_SETUP0 order by VALUE desc";
            bSuccess = DbConn.OpenTable(sSql, false, "dtESETUP0");
            if (!bSuccess)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                base.CloseDB();
                return;
            }
            // Rows are matched by PARAM, and a later matching row overwrites an earlier one. An
            // smtp_add entry here also overrides the E_SETUP2 address.
            for (int i = 0; i < DbConn.dbDataSet.Tables["dtESETUP0"].Rows.Count; i++)
            {
                DataRow dr = DbConn.dbDataSet.Tables["dtESETUP0"].Rows[i];
                if (dr["PARAM"].ToString().Trim() == "smtp_add") sMailServerIP = dr["VALUE"].ToString().Trim();
                // Authentication is taken only when VALUE is "1" or "2"; any other value leaves it
                // empty.
                if (dr["PARAM"].ToString().Trim() == "smtp_auth" && (dr["VALUE"].ToString().Trim() == "1" || dr["VALUE"].ToString().Trim() == "2")) sAuthetication = dr["VALUE"].ToString().Trim();
                if (dr["PARAM"].ToString().Trim() == "smtp_auth_id") sLoginId = dr["VALUE"].ToString().Trim();
                if (dr["PARAM"].ToString().Trim() == "smtp_auth_name") sLoginName = dr["VALUE"].ToString().Trim();
                if (dr["PARAM"].ToString().Trim() == "smtp_auth_pwd") sPassword = dr["VALUE"].ToString().Trim();
                if (dr["PARAM"].ToString().Trim() == "smtp_port") sPort = dr["VALUE"].ToString().Trim();
                if (dr["PARAM"].ToString().Trim() == "feedback_sender") sFrom = dr["VALUE"].ToString().Trim();
                if (dr["PARAM"].ToString().Trim() == "feedback_email") sTo = dr["VALUE"].ToString().Trim();
                // The subject comes from the MEMO column rather than VALUE.
                if (dr["PARAM"].ToString().Trim() == "pwd_mail_subj") sSubject = dr["MEMO"].ToString().Trim();
                if (dr["PARAM"].ToString().Trim() == "pwd_encrypt") sPwd = dr["VALUE"].ToString().Trim();
                // SSL turns on only for VALUE "1"; any other value keeps the default false.
                if (dr["PARAM"].ToString().Trim() == "smtp_ssl" && dr["VALUE"].ToString().Trim() == "1") bSSL = true;

            }

            DbConn.dbDataSet.Tables["dtESETUP0"].Dispose();

            base.CloseDB();

            // With no sender or no recipient, nothing is sent and no message is shown.
            if (sFrom != "" && sTo != "")
            {
                Lorrerex.WebUtil.Email email = new Lorrerex.WebUtil.Email(sMailServerIP, sPort, bSSL, sFrom, sTo, "", sSubject, sBody, sAuthetication, sLoginId, sLoginName, sPassword);
                bSuccess = email.Send();

                if (!bSuccess)
                {
                    string sMsg = email.ErrMsg;
                    // Line breaks in the error text are replaced by backslash escapes, so the text
                    // passed to MsgPrompt holds no raw line break.
                    sMsg = sMsg.Replace("\n", "\\n");
                    sMsg = sMsg.Replace("\r", "\\r");

                    MsgBox.MsgPrompt(this, sMsg);
                }
                else
                    MsgBox.MsgPrompt(this, "Your feedback has been sent successfully.");
            }
        }
    }
}
