/*
 * Page for admin sessions that lists current employees, can show their password columns, and lets
 * the admin load, re-encrypt and e-mail those passwords. Page_Load checks the session's admin
 * rights and feature flags, then on first load opens the inherited DbConn, runs BindData and
 * closes it. The button and pager handlers each do their own open, work, optional rebind and
 * close. BindData and Encrypt build the same employee query, and GridView1_RowDataBound rewrites
 * each bound row's password cells through SetPassword, GetPassword and HighlightPassword. The
 * upload and e-mail paths both write INTPASS rows by employee number, inserting when no stored
 * password comes back and updating otherwise.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Configuration;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
using System.Data;
using Lorrerex.Shared;
using Lorrerex.Misc.Utils;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution
{
    /// <summary>
    /// Uses LoginSession, DbConn, OpenDB and CloseDB from BasePage; every database call here needs
    /// OpenDB to have run first.
    /// </summary>
    public class PView : Class.BasePage
    {
        protected HtmlForm form1;
        protected SiteMapBar ucSiteMapBar;
        protected HtmlTable tblBody;
        protected Button btnEncrypt;
        protected Button btnEncryptPayslip;
        protected TextBox txtFilter;
        protected GridView GridView1;
        protected CustomPager pager;
        protected FileUpload fuFile;
        protected HyperLink valAttachment1;
        protected Button btnUpload;
        protected CheckBox chkAll;
        protected Button btnSendEmailPwd;

        /// <summary>
        /// Both adapters take DbConn by reference on each call, so they always act on the
        /// connection opened for the current request.
        /// </summary>
        EmpAdapter objEmpAdapter = new EmpAdapter();
        ParameterAdapter objParameterAdapter = new ParameterAdapter();

        protected void Page_Load(object sender, EventArgs e)
        {
            // ToUpper makes the name check case-insensitive, so "admin" and "Administrator" both
            // pass, as does any user whose IsUserAdmin flag is "1".
            if (!(LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR") && LoginSession.IsUserAdmin != "1")
            {
                tblBody.Visible = false;
                MsgBox.MsgPrompt(this, "Access Denied!");
                return;
            }
            
            // These visibility flags are set on every request, postbacks included, so a session
            // change takes effect on the next round trip.
            if (LoginSession.UploadPwd == "1")
            {
                fuFile.Visible = true;
                btnUpload.Visible = true;
            }
            else
            {
                fuFile.Visible = false;
                btnUpload.Visible = false;
            }

            if (LoginSession.SendPwd == "1")
            {
                chkAll.Visible = true;
                btnSendEmailPwd.Visible = true;
            }
            else
            {
                chkAll.Visible = false;
                btnSendEmailPwd.Visible = false;
            }

            // Binding happens only on first load; on postbacks the grid comes back from view
            // state, and handlers that change data rebind it themselves. A ViewPwd value other
            // than "1" or "2" leaves the grid empty.
            if (!this.IsPostBack)
            {
                OpenDB();
                if (LoginSession.ViewPwd == "1" || LoginSession.ViewPwd == "2")
                    BindData();
                CloseDB();
            }
        }

        private void BindData()
        {
            string sColumns = string.Empty;
            // The aliases added here become column names that later code relies on: Encrypt reads
            // "New Password" and "E Password", and RowDataBound reads the cells at positions 5 and
            // 6. When ViewPwd is "2", no password columns are added.
            if (LoginSession.ViewPwd == "1")
            {
                sColumns = ", NEW_IC as [Old Password], INTPASS.PASSWORD as [New Password]";
            }
            if (LoginSession.ViewEPwd == "1")
            {
                sColumns += ", E_PASS as [E Password]";
            }
            string sOrderBy = "EMPLOYEE.EMP_NO";
            // An empty ViewPwdSort keeps ordering by employee number; any other value replaces the
            // ORDER BY text as it stands.
            if (LoginSession.ViewPwdSort != "")
                sOrderBy = LoginSession.ViewPwdSort;

            // Period needs at least six characters: the first four and the next two become a
            // "YYYY-MM-01" cutoff, and a shorter value makes Substring throw.
            string sCurPeriod = LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01";

            // A grace-day setting replaces the period cutoff with today plus that many days. For
            // example, "-30" gives the date thirty days back. A non-numeric value, or one outside
            // the Int16 range, makes Convert.ToInt16 throw.
            if (!string.IsNullOrEmpty(LoginSession.LoginGraceDay))
            {
                DateTime dtmCurDate = DateTime.Now;
                dtmCurDate = dtmCurDate.AddDays(Convert.ToInt16(LoginSession.LoginGraceDay));
                sCurPeriod = dtmCurDate.ToString("yyyy-MM-dd");
            }

            // The left join keeps employees with no INTPASS row, whose password columns then come
            // back null. The OR keeps anyone not terminated or terminated on or after the cutoff.
            string sSQL = "select EMP_NO as [Emp_No], EMP_NAME as [Emp Name], COMPANY as [Company]" + sColumns +" from EMPLOYEE left outer join INTPASS on EMPLOYEE.EMP_NO = INTPASS.ID where EMPLOYEE.TERMINATION_DATE IS NULL or EMPLOYEE.TERMINATION_DATE >= '" + sCurPeriod + "' order by " + sOrderBy;

            // On failure the error is shown and the connection closed here; otherwise the rows
            // land in DbConn.dbDataSet under "dtIntPass".
            bool Found = DbConn.OpenTable(sSQL, false, "dtIntPass");
            if (!Found)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataTable dtIntPass = DbConn.dbDataSet.Tables["dtIntPass"];
            // The pager is handed the same table before binding, so its page count matches the
            // rows the grid pages through.
            pager.SetPager(dtIntPass, null, GridView1);
            GridView1.DataSource = dtIntPass;
            GridView1.DataBind();

            //Set visibility
            GridView1.Columns[0].Visible = LoginSession.SendPwd == "1";
            // The re-encrypt buttons appear only when the column each one reads is in the query.
            // btnEncrypt also needs Rijndael mode "2" and PwdEncryptBtn set to "1".
            btnEncrypt.Visible = LoginSession.ViewPwd == "1" && LoginSession.RijndaelPwdEncrypt == "2" && LoginSession.PwdEncryptBtn == "1";
            btnEncryptPayslip.Visible = LoginSession.ViewEPwd == "1";
        }  
      
        /// <summary>
        /// Runs once per row, header and footer included. FindControl returns null where no
        /// chkSelect exists, which is why the null check is needed.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (LoginSession.SendPwd != "1")
            {
                HtmlInputCheckBox chkSelect = e.Row.Cells[0].FindControl("chkSelect") as HtmlInputCheckBox;

                if (chkSelect != null)
                {
                    chkSelect.Visible = false;
                }
            }

            // In mode "1", only values of 20 or more characters are passed to the Rijndael
            // decryptor. If the decryptor returns an empty string, the stored text is shown
            // unchanged. A successful result is HTML-encoded before display.
            if (e.Row.RowType == DataControlRowType.DataRow && LoginSession.RijndaelPwdEncrypt == "1")
            {
                RijndaelEncrypt rij = new RijndaelEncrypt();
                string sEncryptedPwd = e.Row.Cells[5].Text.Trim();
                string sDecryptedPwd = "";
                if (sEncryptedPwd.Length >= 20)
                    sDecryptedPwd = rij.Decrypting(sEncryptedPwd);

                if (sDecryptedPwd == "")
                    e.Row.Cells[5].Text = sEncryptedPwd;
                else
                    e.Row.Cells[5].Text = HttpUtility.HtmlEncode(sDecryptedPwd);

                // A seventh cell exists only when the extra E Password column was selected, so
                // this guard avoids an index error.
                if (e.Row.Cells.Count > 6)
                {
                    sEncryptedPwd = e.Row.Cells[6].Text.Trim();
                    sDecryptedPwd = "";
                    if (sEncryptedPwd.Length >= 20)
                        sDecryptedPwd = rij.Decrypting(sEncryptedPwd);
                    e.Row.Cells[6].Text = (sDecryptedPwd == "") ? sEncryptedPwd : HttpUtility.HtmlEncode(sDecryptedPwd);
                }
            }

            // In mode "2", each cell sits in its own try block so that a failure in cell 5 still
            // lets cell 6 be processed. Index errors on rows with fewer cells are also caught.
            // SetPassword first writes the red raw value, so that value is what remains when a
            // later step throws.
            if (e.Row.RowType == DataControlRowType.DataRow && LoginSession.RijndaelPwdEncrypt == "2")
            {
                try
                {                    
                    SetPassword(e.Row.Cells[5], e.Row.Cells[5].Text.Trim());
                }
                catch (Exception ex)
                {
                    
                }
                try
                {
                    if (e.Row.Cells.Count > 6)
                    {
                        SetPassword(e.Row.Cells[6], e.Row.Cells[6].Text.Trim());
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// An empty employee number is skipped. A null or empty stored password is handled like a
        /// missing row, so InsertTablePass is chosen.
        /// </summary>
        private void InsertUpdateTablePass(string sEmpNo, string sPwd)
        {
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                string sPassword = objEmpAdapter.GetTablePass(ref DbConn, false, "INTPASS", sEmpNo);

                if (string.IsNullOrEmpty(sPassword))
                    objEmpAdapter.InsertTablePass(ref DbConn, false, sEmpNo, sPwd);
                else
                    objEmpAdapter.UpdateTablePass(ref DbConn, false, sEmpNo, sPwd);
            }
        }
        // ===========
        // UPDATE DB =
        // ===========
        protected void btnUpload_Click(object sender, EventArgs e)
        {
            // Without a posted file nothing happens, and the database is not opened.
            if (fuFile.HasFile)
            {
                OpenDB();
                valAttachment1.Text = "p.txt";
                //To Save the file to our application
                string filename = Path.GetTempFileName();
                // GetTempFileName creates an empty temporary file; SaveAs overwrites it with the
                // upload, giving each request its own file.
                fuFile.SaveAs(filename);
               
                string fullpath = Path.GetFullPath(filename);
                // Each line is expected to hold an employee number, a comma, then the password.
                System.IO.StreamReader myFile = new System.IO.StreamReader(fullpath);
                string myString;
                while ((myString = myFile.ReadLine()) != null)
                {
                    #region update DB
                    string[] sData = myString.Split(',');
                    // Lines without a comma give a single field and are skipped.
                    if (sData.Length < 2)
                        continue;

                    // Passwords may contain commas, so every field after the first is joined back
                    // into sData[1]. For example, "E01,a,b,c" splits into four parts, and the loop
                    // turns sData[1] into "a,b,c".
                    if (sData.GetUpperBound(0) > 1)
                    {
                        for (int i = sData.GetUpperBound(0), j = 1; j < i; j++)
                        {
                            sData[1] += "," + sData[j + 1];
                        }
                    }

                    // Single quotes are doubled (O'k becomes O''k), the form used inside an SQL
                    // string literal. Trimming happens afterwards, on both fields.
                    sData[1] = sData[1].Replace("'", "''");

                    //process update or insert to DB
                    InsertUpdateTablePass(sData[0].Trim(), sData[1].Trim());
                    #endregion
                }
                // The temporary file is closed and deleted only after every line has been
                // processed. The grid is then rebound whatever ViewPwd holds, unlike Page_Load.
                myFile.Close();
                File.Delete(fullpath);
                BindData();
                CloseDB();
            }
        }

        /// <summary>
        /// An empty type tells Encrypt to work on the INTPASS "New Password" column.
        /// </summary>
        protected void btnEncrypt_OnClick(object sender, EventArgs e)
        {
            OpenDB();
            Encrypt("");
            BindData();
            MsgBox.MsgPrompt(this, "Record has been updated.");
            CloseDB();
        }
        /// <summary>
        /// "PAYSLIP" makes Encrypt read "E Password" and write EMPLOYEE.E_PASS.
        /// </summary>
        protected void btnEncryptPayslip_OnClick(object sender, EventArgs e)
        {
            OpenDB();
            Encrypt("PAYSLIP");
            BindData();
            MsgBox.MsgPrompt(this, "Record has been updated.");
            CloseDB();
        }
        /// <summary>
        /// Reads LoginPwd.html from the folder named by the EmailTemplate app setting and joins its
        /// non-empty lines without line breaks. A line starting with "SUBJECT" in any case is taken
        /// from index 8 as the subject: "Subject: Hi" gives " Hi". Such a line must be longer than
        /// seven characters.
        /// </summary>
        protected string CreateEmailBody(string sEmpNo, string sPassword, string sEmpAlias)
        {
            string sTmp = ConfigurationManager.AppSettings["EmailTemplate"].Trim() + "\\LoginPwd.html";

            string sBuffer = string.Empty;
            string sSubject = string.Empty;
            StreamReader sr = new StreamReader(sTmp);
            string sLine;
            while ((sLine = sr.ReadLine()) != null)
            {
                if (!string.IsNullOrEmpty(sLine))
                {
                    if ((sLine.Trim().Length > 6) && (sLine.Trim().Substring(0, 7).ToUpper() == "SUBJECT"))
                    {
                        sSubject = sLine.Trim().Substring(8);
                        continue;
                    }

                    sBuffer = sBuffer + sLine;
                    // Placeholders are replaced in the whole growing buffer after each line is
                    // appended.
                    sBuffer = sBuffer.Replace("<#EMP_NO>", sEmpNo);
                    sBuffer = sBuffer.Replace("<#EMP_ALIAS>", sEmpAlias);
                    sBuffer = sBuffer.Replace("<#PWD>", sPassword);
                    // Body commas become "#$#" so that the comma appended on return is the only
                    // separator. The caller splits on commas and turns "#$#" back into commas. The
                    // subject is not escaped, so the caller keeps only its part before any comma.
                    sBuffer = sBuffer.Replace(",", "#$#"); //Temporary process to prevent spliting the data while contains the funny character email subject
                }
            }
            sr.Close();

            return sBuffer + "," + sSubject;
        }
        /// <summary>
        /// Settings are looked up under module "System" first and then "eLeave". Each lookup
        /// reloads the shared "E_SETUP0" table, which is read at once.
        /// </summary>
        protected void btnSendEmailPwd_Click(object sender, EventArgs e)
        {
            OpenDB();

            string sPassword = string.Empty;
            string sEmail = string.Empty;
            string sCheck = string.Empty;
            string sEmpAlias = string.Empty;

            string sMailServer = LoginSession.SMTPServer;
            
            string[] sBuffer; 
            
            string sSMTP_USER_ID = string.Empty;
            string sSMTP_PWD = string.Empty;
            string sSMTP_FROM = string.Empty;
            string sSMTP_AUTH = string.Empty;
            bool bSendEmailSecure = false;
            string sModule = "System";

            bool flg = false;
            
            //Check Mail Sender 
            flg = objParameterAdapter.OpenTableParameterByParam(ref DbConn, false, "E_SETUP0", "System", "email_sender");
            if (flg && DbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
                sSMTP_FROM = DbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["value"].ToString().Trim();
            else 
            {
                flg = objParameterAdapter.OpenTableParameterByParam(ref DbConn, false, "E_SETUP0", "eLeave", "email_sender");
                if (flg && DbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
                    sSMTP_FROM = DbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["value"].ToString().Trim();
             }

             // When neither module gives a sender, a fixed fallback sender is used.
             if (string.IsNullOrEmpty(sSMTP_FROM))
                sSMTP_FROM = "postmaster@mailer.example";

            
            //Check SMTP Service required SMTP Authontication

            flg = false;
            flg = objParameterAdapter.OpenTableParameterByParam(ref DbConn, false, "E_SETUP0", sModule, "smtp_auth");
            if (flg && DbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
                sSMTP_AUTH = DbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["value"].ToString().Trim();
            if (sSMTP_AUTH == "1")
                bSendEmailSecure = true;
            else
            {
                // sModule records which module turned authentication on, so the user id and
                // password below are read from that same module.
                sModule = "eLeave";
                flg = objParameterAdapter.OpenTableParameterByParam(ref DbConn, false, "E_SETUP0", sModule, "smtp_auth");
                if (flg && DbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
                    sSMTP_AUTH = DbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["value"].ToString().Trim();
                if (sSMTP_AUTH == "1")
                    bSendEmailSecure = true;
            }

            if (bSendEmailSecure)
            {
                flg = objParameterAdapter.OpenTableParameterByParam(ref DbConn, false, "E_SETUP0", sModule, "smtp_auth_id");
                if (flg && DbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
                    sSMTP_USER_ID = DbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["value"].ToString().Trim();

                flg = objParameterAdapter.OpenTableParameterByParam(ref DbConn, false, "E_SETUP0", sModule, "smtp_auth_pwd");
                if (flg && DbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
                    sSMTP_PWD = DbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["value"].ToString().Trim();
             }



            string sEmailSubject = string.Empty;
            bool result = false;
            // GridView1.Rows holds only the current page, so only checked rows on that page are
            // mailed. Each checkbox's Value is used as the employee number.
            foreach (GridViewRow rows in GridView1.Rows)
            {
                HtmlInputCheckBox chkSelect = (HtmlInputCheckBox)rows.Cells[0].FindControl("chkSelect");
                if (chkSelect.Checked)
                {
                    sCheck = chkSelect.Value;


                    if (LoginSession.RandSendPwd == "1")
                    {
                        // random set password.
                        byte[] RandBytes = new byte[4];
                        using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                        {
                            rng.GetBytes(RandBytes);
                        }
                        // The four random bytes form a uint, which is reduced modulo 100000000 and
                        // padded to eight digits. For example, 1234 becomes "00001234".
                        uint RandKey = BitConverter.ToUInt32(RandBytes, 0) % 100000000;
                        string RandString = RandKey.ToString("D8");

                        // to check the password exist or not.
                        string sTablePassword = objEmpAdapter.GetTablePass(ref DbConn, false, "INTPASS", sCheck);
                        if (string.IsNullOrEmpty(sTablePassword))
                            objEmpAdapter.InsertTablePass(ref DbConn, false, sCheck, RandString);
                        else
                            objEmpAdapter.UpdateTablePass(ref DbConn, false, sCheck, RandString);
                    }

                    sEmpAlias = objEmpAdapter.GetEmpAlias(ref DbConn, false, sCheck);
                    // The password is read back after any random reset, so the e-mail carries the
                    // value just stored.
                    sPassword = objEmpAdapter.GetPassword(ref DbConn, false, "INTPASS", sCheck);
                    sEmail = objEmpAdapter.GetEmpEmail(ref DbConn, false, sCheck);

                    //For Email
                    sBuffer = CreateEmailBody(sCheck, sPassword, sEmpAlias).Split(',');
                    // sBuffer[0] is the body with its commas restored, and sBuffer[1] is the
                    // subject.
                    sBuffer[0] = sBuffer[0].Trim().Replace("#$#", ",");

                    Email mySendMail = new Email(sMailServer, "", sEmail, sSMTP_FROM, "", sBuffer[1].Trim(), sBuffer[0].Trim(), bSendEmailSecure, sSMTP_USER_ID, sSMTP_PWD);

                    result = mySendMail.Send();

                    // The first failed send stops the loop. Rows before it have already been
                    // mailed, and in random mode the failing row's password has already been
                    // changed.
                    if (result == false)
                    {
                        MsgBox.MsgPrompt(this, mySendMail.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
            }
            // Any failure returns early, so result is true only when at least one row was checked.
            // With none checked, no message appears.
            if (result)
                MsgBox.MsgPrompt(this, "Mail has been sent successfully.");

            if (LoginSession.RandSendPwd == "1")
                BindData();
            CloseDB();
        }
        /// <summary>
        /// Sets every checkbox on the current grid page to match chkAll.
        /// </summary>
        protected void chkAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (GridViewRow rows in GridView1.Rows)
            {
                HtmlInputCheckBox chkSelect = (HtmlInputCheckBox)rows.Cells[0].FindControl("chkSelect");
                chkSelect.Checked = chkAll.Checked;
            }
        }

        protected void pager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            this.GridView1.PageSize = e.CurrentPageSize;
            this.pager.PageSize = e.CurrentPageSize;
            // The pager's page number starts at 1 and the grid's index at 0, so page 3 becomes
            // index 2; anything below 1 becomes 0. The grid is then rebound because the data is
            // not kept between requests.
            this.GridView1.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;

            OpenDB();
            BindData();
            CloseDB();
        }
        /// <summary>
        /// Repeats BindData's query so the same column aliases exist. rw["New Password"] or rw["E
        /// Password"] throws when the session flags left that column out. Today's date is passed
        /// along as the change date.
        /// </summary>
        public void Encrypt(string sType)
        {
            string sColumns = string.Empty;
            if (LoginSession.ViewPwd == "1")
            {
                sColumns = ", NEW_IC as [Old Password], INTPASS.PASSWORD as [New Password]";
            }
            if (LoginSession.ViewEPwd == "1")
            {
                sColumns += ", E_PASS as [E Password]";
            }
            string sOrderBy = "EMPLOYEE.EMP_NO";
            if (LoginSession.ViewPwdSort != "")
                sOrderBy = LoginSession.ViewPwdSort;

            string sCurPeriod = LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01";

            if (!string.IsNullOrEmpty(LoginSession.LoginGraceDay))
            {
                DateTime dtmCurDate = DateTime.Now;
                dtmCurDate = dtmCurDate.AddDays(Convert.ToInt16(LoginSession.LoginGraceDay));
                sCurPeriod = dtmCurDate.ToString("yyyy-MM-dd");
            }

            string sSQL = "select EMP_NO as [Emp_No], EMP_NAME as [Emp Name], COMPANY as [Company]" + sColumns + " from EMPLOYEE left outer join INTPASS on EMPLOYEE.EMP_NO = INTPASS.ID where EMPLOYEE.TERMINATION_DATE IS NULL or EMPLOYEE.TERMINATION_DATE >= '" + sCurPeriod + "' order by " + sOrderBy;
            
            bool Found = DbConn.OpenTable(sSQL, false, "dtIntPass");
            if (!Found)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataTable dtIntPass = DbConn.dbDataSet.Tables["dtIntPass"];
            
            if (dtIntPass != null && dtIntPass.Rows.Count > 0)
            {
                string sCurDate = DateTime.Now.ToString("yyyy-MM-dd");
                foreach (DataRow rw in dtIntPass.Rows)
                {
                    string sEmpNo = rw["EMP_NO"].ToTrim();
                    switch (sType)
                    {
                        case "PAYSLIP":
                            EncryptPassword(sType, rw["E Password"].ToTrim(), sCurDate, sEmpNo);
                            break;
                        default:
                            EncryptPassword(sType, rw["New Password"].ToTrim(), sCurDate, sEmpNo);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// A value longer than 15 characters and ending in "=" is treated as Rijndael output. It is
        /// decrypted and the plain text is re-encrypted with AES. If decryption returns empty, the
        /// raw value is passed on with "/" and "=" percent-escaped. A value of 15 characters or
        /// fewer is AES-encrypted as plain text. Longer values without a trailing "=" are left as
        /// they are.
        /// </summary>
        public void EncryptPassword(string sType, string sPwd, string sDate, string sEmpNo)
        {
            if ((sPwd.Length > 15) && (sPwd.EndsWith("=")))
            {
                RijndaelEncrypt rij = new RijndaelEncrypt();
                string sDecryptedPwd = rij.Decrypting(sPwd);

                if (!string.IsNullOrEmpty(sDecryptedPwd))
                {
                    string sEncryptedPwd = EncryptUtil.AesEncrypt(sDecryptedPwd);
                    UpdatePassword(sType, sDecryptedPwd, sEncryptedPwd, sDate, sEmpNo);
                }
                else
                {
                    string sTempPwd = sPwd.Replace("/", "%2f").Replace("=", "%3d");
                    UpdatePassword(sType, sPwd, sTempPwd, sDate, sEmpNo);
                }
            }
            if ((sPwd.Length <= 15))
            {
                string sTempPwd = EncryptUtil.AesEncrypt(sPwd);
                UpdatePassword(sType, sPwd, sTempPwd, sDate, sEmpNo);
            }
        }
        public void UpdatePassword(string sType, string sPwd, string sEncryptedPwd, string sDate, string sEmpNo)
        {
            // The update runs only when the new value is longer than 15 characters, the plain
            // value does not end with "=", and EncryptUtil.Verify accepts it. A null employee
            // number is treated as empty.
            if ((sEncryptedPwd.Length > 15) && (!sPwd.EndsWith("=")) && (EncryptUtil.Verify(sPwd)))
            {
                string sSafeEncryptedPwd = sEncryptedPwd.Replace("'", "''");
                string sSafeEmpNo = (sEmpNo ?? string.Empty).Replace("'", "''");
                string sSQL;
                switch (sType)
                {
                    case "PAYSLIP":
                        sSQL = "update EMPLOYEE set E_PASS = '" + sSafeEncryptedPwd + "' where EMP_NO = '" + sSafeEmpNo + "'";
                        break;
                    default:
                        // For INTPASS, the change date is stamped and REPASSWORD is cleared along
                        // with the new password.
                        sSQL = "update INTPASS set PASSWORD = '" + sSafeEncryptedPwd + "',CHANGE_DATE= '" + sDate + "',REPASSWORD = '' where ID = '" + sSafeEmpNo + "'";
                        break;
                }
                
                DbConn.ExecuteNonQuery(sSQL, false);
            }
        }
        /// <summary>
        /// Any value of 15 characters or fewer stays red and raw. Rijndael-style values that
        /// decrypt also keep the red raw text. Otherwise AES decryption is tried, and the result is
        /// shown through GetPassword: for values ending in "=" whenever Rijndael gave nothing, and
        /// for other values only when Verify accepts the result.
        /// </summary>
        public void SetPassword(TableCell tc, string sPwd)
        {
            tc.Text = HighlightPassword(sPwd);
            string sDecryptedPwd;
            if ((sPwd.Length > 15) && (sPwd.EndsWith("=")))
            {
                RijndaelEncrypt rij = new RijndaelEncrypt();
                sDecryptedPwd = rij.Decrypting(sPwd);

                if (!string.IsNullOrEmpty(sDecryptedPwd))
                {
                    tc.Text = HighlightPassword(sPwd);
                }
                else
                {
                    sDecryptedPwd = EncryptUtil.AesDecrypt(sPwd);
                    tc.Text = GetPassword(sPwd, sDecryptedPwd);
                }
            }
            if ((sPwd.Length > 15) && (!sPwd.EndsWith("=")))
            {
                sDecryptedPwd = EncryptUtil.AesDecrypt(sPwd);
                if (EncryptUtil.Verify(sDecryptedPwd))
                {
                    tc.Text = GetPassword(sPwd, sDecryptedPwd);
                }
            }
        }
        public string GetPassword(string sPwd, string sDecryptedPwd)
        {
            // An empty decryption shows the red raw value unless the stored value is one of two
            // fixed strings. A value ending in "=" shows its encoded plain text in red. Any other
            // value shows its encoded plain text without highlight.
            if ((sDecryptedPwd == "") && (sPwd != "<DEFAULT_PASSWORD_CIPHER>") && (sPwd != "<DEFAULT_PASSWORD_CIPHER_URL_ENCODED>"))
                return HighlightPassword(sPwd);
            else if (sPwd.EndsWith("="))
                return HighlightPassword(HttpUtility.HtmlEncode(sDecryptedPwd));
            else
                return HttpUtility.HtmlEncode(sDecryptedPwd);
        }
        /// <summary>
        /// The input is not encoded here. GetPassword encodes decrypted text before passing it in,
        /// while SetPassword passes the stored text as it stands.
        /// </summary>
        public string HighlightPassword(string sPwd)
        {
            return "<span style='color:red;'>" + sPwd + "</span>";
        }
    }
}
