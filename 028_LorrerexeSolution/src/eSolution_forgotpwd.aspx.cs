/*
 * Serves a forgot-password page that finds an employee, or a job applicant when the query string
 * carries EmpType=APPLICANT, and sends the matching password by email or queues it as an SMS.
 * Page_Load points tokenDb at the company database through OpenDB. On first load it fills the
 * labels from E_SETUP0 and the company list through LoadDDLCompany. On submit, each listed company
 * is tried in turn: its settings are read into the page fields, Validate finds the employee and
 * the password text, and NotifyWithMsg builds and delivers the message. The fields sFrom and sTo
 * carry the sender and recipient between these steps, and OpenDB must run before every
 * DbConnect.OpenConnection(tokenDb) call so that the connection targets the intended company.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution
{
    public partial class ForgotPwd : System.Web.UI.Page
    {
        #region "--Page Event--"
        /// <summary>
        /// Sender address. btnSubmit_Click sets it from the System settings, and NotifyWithMsg sets
        /// it again from mail_sender for employees or EmailList for applicants before passing it to
        /// the mailer as From.
        /// </summary>
        private string sFrom = string.Empty;
        /// <summary>
        /// Recipient address, filled by Validate from EMAIL_AC_NO or by the applicant branch from
        /// Email1, and handed to the mailer as To. When it is empty, the employee path moves on to
        /// the SMS check.
        /// </summary>
        private string sTo = string.Empty;
        /// <summary>
        /// The forgot_pwd_sms setting, where "1" turns on SMS delivery. NotifyWithMsg reloads it,
        /// so the value read there decides the SMS step rather than the one read in
        /// btnSubmit_Click.
        /// </summary>
        private string sForgotPwdSMS = string.Empty;
        /// <summary>
        /// The pwd_encrypt setting. "1" selects Rijndael and "2" selects AES decryption for INTPASS
        /// passwords longer than 15 characters; it is cleared for each company tried.
        /// </summary>
        private string sIsRijndaelP = string.Empty;
        /// <summary>
        /// The login_grace_day setting, a whole number of days added to today when Validate
        /// excludes terminated employees. It must parse with Convert.ToInt16, otherwise Validate
        /// throws.
        /// </summary>
        private string sLoginGraceDay = string.Empty;
        /// <summary>
        /// The default_pwd setting. It names the EMPLOYEE column used as the fallback password, and
        /// the values "dob" or "dob2" also decide how the identity box is read as a date.
        /// </summary>
        private string sDefaultPwd = string.Empty;
        
        /// <summary>
        /// Connection settings for the current company. Every OpenDB call rebuilds it, and the next
        /// DbConnect.OpenConnection uses it.
        /// </summary>
        private DbToken tokenDb;
        /// <summary>
        /// Connection to the root database, used only while LoadDDLCompany lists the companies.
        /// </summary>
        private DbConnect Tp8DbConn;

        /// <summary>
        /// Runs on every request, so OpenDB executes on postbacks as well; the work done only on
        /// first load sits inside the IsPostBack check.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
           
            string sCompanyCode = Request["company"];
            if (!string.IsNullOrEmpty(sCompanyCode))
            {
                // The company code arrives with "-HASH-" standing for "#", and a bare CASUAL code
                // gets a "#" prefix, so "casual" becomes "#casual". LoadDDLCompany repeats the
                // same normalization.
                sCompanyCode = sCompanyCode.Replace("-HASH-", "#");
                if (sCompanyCode.Equals("CASUAL", StringComparison.CurrentCultureIgnoreCase))
                {
                    sCompanyCode = "#" + sCompanyCode;
                }
            }

            OpenDB(sCompanyCode);

            // Applicant mode. EmpType is kept in hidEmpType so it survives postback, and the
            // login-id row is hidden because applicants are found by identity number alone.
            // Company must also be in the query string, since ToString is called on it. On first
            // load, a forgot_pwd_msg2 setting replaces this lblMsg2 text, because the settings
            // loop runs afterwards.
            if (Request.QueryString["EmpType"] != null && Request.QueryString["EmpType"].ToString() != string.Empty)
            {
                hidEmpType.Value = Request.QueryString["EmpType"].ToString();
                hidCompany.Value = Request.QueryString["Company"].ToString();
                ID.Style.Add("display", "none");
                lblMsg2.Text = "Please enter your NRIC/FIN number, followed by the Submit button.";
            }

            if (!IsPostBack)
            {
                OpenDB(sCompanyCode);
                DbConnect DbConn = new DbConnect();
                DbConn.OpenConnection(tokenDb);

                // Every E_SETUP0 row is read and matched by PARAM. When a PARAM repeats, the last
                // row returned wins.
                string sSql = "select PARAM,VALUE,CATEGORY,MEMO from E_SETUP0";

                bool blnCursor = DbConn.OpenTable(sSql, false, "dtESETUP0");

                if (!blnCursor)
                {
                    lblResult.Text = DbConn.ErrMsg;
                    // An error text containing "Error 5004" is shown as an invalid company code.
                    // Returning here also skips LoadDDLCompany.
                    if (lblResult.Text.Contains("Error 5004"))
                        lblResult.Text = "Please input the valid company code.";

                    DbConn.CloseConnection();
                    DbConn = null;
                    return;
                }

                for (int i = 0; i < DbConn.dbDataSet.Tables["dtESETUP0"].Rows.Count; i++)
                {
                    DataRow dbESetupRow = DbConn.dbDataSet.Tables["dtESETUP0"].Rows[i];

                    if (dbESetupRow["PARAM"].ToString().Trim() == "forgot_pwd_msg")
                        lblMsg.Text = dbESetupRow["MEMO"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "forgot_pwd_msg2")
                        lblMsg2.Text = dbESetupRow["MEMO"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "forgot_pwd_msg3")
                        lblMsg3.Text = dbESetupRow["MEMO"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "forgot_pwd_ttl")
                        lblTitle.Text = dbESetupRow["MEMO"].ToString().Trim();

                    // hidNRIC keeps the uppercased VALUE, so "hide" in any case counts as HIDE
                    // both below and in Validate.
                    if (dbESetupRow["PARAM"].ToString().Trim() == "forgot_pwd_nric")
                        hidNRIC.Value = dbESetupRow["VALUE"].ToString().ToUpper().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "lblicno_text")
                        lblIcNo.Text = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "login_emp_no")
                        lblEmpNo.Text = dbESetupRow["MEMO"].ToString().Trim();
                }

                DbConn.dbDataSet.Tables["dtESETUP0"].Dispose();
                DbConn.CloseConnection();
                DbConn = null;
                
                    // The identity-number row is hidden either by the app setting or by
                    // forgot_pwd_nric. Validate tests the same two conditions to decide whether to
                    // filter on identity at all.
                    if (ConfigurationManager.AppSettings["ForgotPwdHideIcNo"] == "1" || hidNRIC.Value == "HIDE") trIcNo.Visible = false; // Hide ICNO for staff

                    // The password-type chooser appears only when LoginSession.ChangeEPwd is "1"
                    // or "2". Otherwise ddlPwdType keeps its default selection, which Validate
                    // still reads.
                    if (LoginSession.ChangeEPwd == "1" || LoginSession.ChangeEPwd == "2") trPwdType.Visible = true;

                // Runs on first load only; btnSubmit_Click later walks the items it added.
                LoadDDLCompany();
            }
        }

        /// <summary>
        /// An empty hidEmpType means an employee request, and every company in ddlCompany is tried
        /// in list order. APPLICANT searches only the company in hidCompany. Any other value does
        /// nothing.
        /// </summary>
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            if (hidEmpType.Value == "")
            {
                // Each iteration opens its own connection to that company. A failed settings read
                // leaves the loop at once. A failed Validate shows an invalid-input message and
                // moves on, so the message left on screen comes from the last company tried unless
                // a later one succeeds.
                for (int i = 0; i < ddlCompany.Items.Count; i++)
                {
                    OpenDB(ddlCompany.Items[i].Value.ToUpper());
                    DbConnect DbConn = new DbConnect();
                    DbConn.OpenConnection(tokenDb);

                    string sId = string.Empty;
                    string sPwd = string.Empty;
                    // Only sIsRijndaelP is cleared per company. sFrom, sForgotPwdSMS,
                    // sLoginGraceDay and sDefaultPwd keep the previous company's value when this
                    // company has no such row.
                    sIsRijndaelP = string.Empty;

                    bool blnCursor = false;

                    // Sorted by VALUE descending, so for a repeated PARAM the row with the lowest
                    // VALUE is read last and wins.
                    string sSql = "select PARAM,VALUE,CATEGORY,MEMO from E_SETUP0 where category='System' order by VALUE desc";

                    blnCursor = DbConn.OpenTable(sSql, false, "dtESETUP0");

                    if (!blnCursor)
                    {
                        lblResult.Text = DbConn.ErrMsg;
                        DbConn.CloseConnection();
                        DbConn = null;
                        break;
                    }

                    for (int j = 0; j < DbConn.dbDataSet.Tables["dtESETUP0"].Rows.Count; j++)
                    {
                        DataRow dbESetupRow = DbConn.dbDataSet.Tables["dtESETUP0"].Rows[j];

                        if (dbESetupRow["PARAM"].ToString().Trim() == "mail_sender")
                            sFrom = dbESetupRow["VALUE"].ToString().Trim();

                        if (dbESetupRow["PARAM"].ToString().Trim() == "pwd_encrypt")
                            sIsRijndaelP = dbESetupRow["VALUE"].ToString().Trim();

                        if (dbESetupRow["PARAM"].ToString().Trim() == "forgot_pwd_sms")
                            sForgotPwdSMS = dbESetupRow["VALUE"].ToString().Trim();

                        if (dbESetupRow["PARAM"].ToString().Trim() == "login_grace_day")
                            sLoginGraceDay = dbESetupRow["VALUE"].ToString().Trim();

                        if (dbESetupRow["PARAM"].ToString().Trim() == "default_pwd")
                            sDefaultPwd = dbESetupRow["VALUE"].ToString().Trim();
                    }

                    DbConn.dbDataSet.Tables["dtESETUP0"].Dispose();

                    bool isIntpass = false;

                    // Validate reports whether an active employee matched. Through the refs it
                    // returns the password text and whether that text came from INTPASS, and it
                    // also sets sTo and txtEmpNo.
                    if (Validate(DbConn, ref sId, ref sPwd, ref isIntpass,ddlCompany.Items[i].Value.ToUpper()))
                    {
                        // Only INTPASS passwords longer than 15 characters are decrypted, so a
                        // 12-character INTPASS value or a date-of-birth fallback is sent as
                        // stored. The single & evaluates both sides but gives the same result as
                        // && for these booleans.
                        if ((sIsRijndaelP == "1" && sPwd.Length > 15) & isIntpass)
                        {
                            RijndaelEncrypt RijndaelP = new RijndaelEncrypt();
                            sPwd = RijndaelP.Decrypting(sPwd);
                        }
                        if ((sIsRijndaelP == "2" && sPwd.Length > 15) & isIntpass)
                        {
                            sPwd = Lorrerex.Misc.Utils.EncryptUtil.AesDecrypt(sPwd);
                        }

                        // With no mail_sender configured, a fixed fallback sender is used, so the
                        // sFrom half of the test below is always satisfied.
                        if (sFrom == "") sFrom = "postmaster@mail.example";

                        // With a recipient address, the password goes by email. NotifyWithMsg may
                        // still queue an SMS when forgot_pwd_sms is "1". A true result ends the
                        // loop, and the email message overwrites any SMS text NotifyWithMsg set.
                        if (sFrom != "" && sTo != "")
                        {
                            if (!NotifyWithMsg(DbConn, txtEmpNo.Value.Trim(), sPwd, true))
                            {
                                DbConn.CloseConnection();
                                DbConn = null;
                                return;
                            }
                            else
                            {
                                lblResult.Text = "The password has been sent to your email.";
                                break;
                            }
                        }

                        // No email address. With SMS on, NotifyWithMsg is called with bEmail
                        // false, so only the SMS row is written and its label text stays unless a
                        // later company overwrites it. A successful SMS does not leave the loop,
                        // so the remaining companies are still tried.
                        if (sTo == "")
                        {
                            if (sForgotPwdSMS == "1")
                            {
                                if (!NotifyWithMsg(DbConn, txtEmpNo.Value.Trim(), sPwd, false))
                                {
                                    DbConn.CloseConnection();
                                    DbConn = null;
                                    return;
                                }
                            }
                            else
                            {
                                DbConn.CloseConnection();
                                DbConn = null;
                                lblResult.Text = "You have no email address.";
                                break;
                            }
                        }
                    }
                    else
                    {
                        DbConn.CloseConnection();
                        DbConn = null;
                        // Both "dob" and "dob2" mean the second field was a date of birth. The
                        // label has its colon removed, so "Emp No:" gives "Invalid Emp No or
                        // dob!".
                        if (sDefaultPwd == "dob")
                            lblResult.Text = "Invalid " + lblEmpNo.Text.Replace(":", "") + " or dob!";
                        else if (sDefaultPwd == "dob2")
                            lblResult.Text = "Invalid " + lblEmpNo.Text.Replace(":", "") + " or dob!";
                        else
                            lblResult.Text = "Invalid " + lblEmpNo.Text.Replace(":", "") + " or ic no!";
                    }
                    
                }
            }
            else if (hidEmpType.Value.ToUpper() == "APPLICANT")
            { 
                // Applicant path. The identity number alone selects the first E_RESUME row; its
                // EMP_NO becomes the login ID, and the identity number itself is sent as the
                // password to Email1.
                OpenDB(hidCompany.Value.ToUpper());
                DbConnect DbConn = new DbConnect();
                DbConn.OpenConnection(tokenDb);

                string sSql = string.Empty;
                Dictionary<string, object> sqlParams = new Dictionary<string, object>();
                sSql += "select EMP_NO, NRICNO_OR_PRID_OTHER, Email1 from E_RESUME ";
                sSql += "where NRICNO_OR_PRID_OTHER = " + DbConn.ParamSyntax + "NRICNO_OR_PRID_OTHER ";
                sqlParams.Add("NRICNO_OR_PRID_OTHER", txtIcNo.Text.Trim());

                IDataReader idrUsers = null;
                bool blnUsers = DbConn.FillReader(sSql, false, ref idrUsers, sqlParams);

                if (!blnUsers)
                {
                    lblResult.Text = DbConn.ErrMsg;
                    DbConn.CloseConnection();
                    DbConn = null;
                }
                else
                {
                    bool haveRow = false;
                    string sIc = string.Empty;
                    string sid = string.Empty;
                    string sValue = string.Empty;

                    if (idrUsers.Read())
                    {
                        haveRow = true;
                        sid = idrUsers.GetValue(0).ToString().Trim();
                        sIc = idrUsers.GetValue(1).ToString().Trim();
                        sTo = idrUsers.GetValue(2).ToString().Trim();
                    }
                    else { lblResult.Text = "No Record found. Please check your FIN/NRIC No"; return; }
                    idrUsers.Close();

                    if (haveRow)
                    {
                        // NotifyWithMsg looks the applicant up again by txtIcNo and takes the
                        // sender from EmailList. When it returns false, it has already reported
                        // the error.
                        if (!NotifyWithMsg(DbConn, sid, sIc, true))
                        {
                            DbConn.CloseConnection();
                            DbConn = null;
                            return;
                        }
                        else
                        {
                            lblResult.Text = "The password has been sent to your email.";
                        }
                    }

                    DbConn.CloseConnection();
                    DbConn = null;
                }
            }
        }

        #endregion

        #region "--User Define Function--"

        /// <summary>
        /// Builds one EMPLOYEE query from the login id, an optional identity or date-of-birth
        /// filter and a termination cutoff, then reads the first matching row. On success, sPwd
        /// holds the text to send: E_PASS for the Secondary type, otherwise the INTPASS password
        /// when a row exists for that EMP_NO, otherwise the column named by default_pwd. isIntpass
        /// tells the caller whether decryption may apply. It returns false on no match or on a
        /// query error, and in the error case the error text is shown.
        /// </summary>
        private bool Validate(DbConnect DbConn, ref string sID, ref string sPwd, ref bool isIntpass, string company)
        {
            bool blnLogin = false;
            string sSql = "";
            Dictionary<string, object> sqlParams = new Dictionary<string, object>();

            // Column read for the fallback password: NEW_IC unless default_pwd is set, in which
            // case the uppercased setting is used. DOB2 maps to DOB because both date formats
            // compare against the same column.
            string sDefaultPwd = "NEW_IC";

            if (this.sDefaultPwd != "")
                sDefaultPwd = this.sDefaultPwd.ToUpper();

            if (sDefaultPwd == "DOB2")
                sDefaultPwd = "DOB";

            // Same hide conditions as Page_Load. When the identity row is hidden, no identity
            // filter is added and sSql stays empty.
            if (ConfigurationManager.AppSettings["ForgotPwdHideIcNo"] != "1" && hidNRIC.Value != "HIDE")
            {
                
                // The raw setting is compared case-sensitively, so only lowercase "dob" or "dob2"
                // take the date branches; "DOB" falls through to the NEW_IC filter.
                if (this.sDefaultPwd == "dob")
                {

                    // Input that is not eight digits keeps the "DOB is null" filter, so only
                    // employees without a date of birth can match. Eight digits are read as
                    // yyyyMMdd: "19850312" gives year 1985, month 3, day 12. An impossible value
                    // such as "19851340" makes the DateTime constructor throw.
                    sSql = " and (DOB is null) ";
                    if (txtIcNo.Text.IsInt() && txtIcNo.Text.Length == 8)
                    {
                        string sYear = txtIcNo.Text.Substring(0, 4);
                        string sMonth = txtIcNo.Text.Substring(4, 2);
                        string sDate = txtIcNo.Text.Substring(6, 2);
                        DateTime dtDOB = new DateTime(sYear.ToInt(), sMonth.ToInt(), sDate.ToInt());
                        sSql = " and DOB = " + DbConn.ParamSyntax + "DOB ";
                        sqlParams.Add("DOB", dtDOB);
                    }

                }
                else if (this.sDefaultPwd == "dob2")
                {
                    // Same as the branch above, but read as ddMMyyyy: "12031985" gives day 12,
                    // month 3, year 1985.
                    sSql = " and (DOB is null) ";
                    if (txtIcNo.Text.IsInt() && txtIcNo.Text.Length == 8)
                    {
                        string sYear = txtIcNo.Text.Substring(4, 4);
                        string sMonth = txtIcNo.Text.Substring(2, 2);
                        string sDate = txtIcNo.Text.Substring(0, 2);
                        DateTime dtDOB = new DateTime(sYear.ToInt(), sMonth.ToInt(), sDate.ToInt());
                        sSql = " and DOB = " + DbConn.ParamSyntax + "DOB ";
                        sqlParams.Add("DOB", dtDOB);
                    }
                }
                else
                {
                    // A blank identity box matches only employees whose NEW_IC is empty or null.
                    if (txtIcNo.Text.Trim() == "")
                    {
                        sSql = " and (NEW_IC = '' or NEW_IC is null) ";
                    }
                    else
                    {
                        sSql = " and NEW_IC = " + DbConn.ParamSyntax + "NEW_IC ";
                        sqlParams.Add("NEW_IC", txtIcNo.Text.Trim());
                    }
                }
            }

            string sWhereLoginId = string.Empty;

            // The login column is EMP_NO, overridden by LoginIdField and then by
            // "<company>-LoginIdField", where company is the uppercased code. The name is placed
            // into the SQL text as is, so it must be a valid column.
            string sLoginIdField = "EMP_NO";
            if (ConfigurationManager.AppSettings["LoginIdField"] != null && ConfigurationManager.AppSettings["LoginIdField"].ToString() != "")
                sLoginIdField = ConfigurationManager.AppSettings["LoginIdField"].ToString();

            if (ConfigurationManager.AppSettings[company + "-LoginIdField"] != null && ConfigurationManager.AppSettings[company + "-LoginIdField"].ToString() != "")
            {
                sLoginIdField = ConfigurationManager.AppSettings[company + "-LoginIdField"].ToString();
            }


            // With NonCaseSensitiveLogin "1", both sides are uppercased (the column through
            // ucase()), so "ab12" matches "AB12".
            if (ConfigurationManager.AppSettings["NonCaseSensitiveLogin"] != null && ConfigurationManager.AppSettings["NonCaseSensitiveLogin"].ToString() == "1")
            {
                sWhereLoginId = "ucase(" + sLoginIdField + ") = " + DbConn.ParamSyntax + "UNFIELD ";
                sqlParams.Add("UNFIELD", txtLoginId.Text.Trim().ToUpper());
            }
            else
            {
                sWhereLoginId = sLoginIdField +" = " + DbConn.ParamSyntax + "UNFIELD ";
                sqlParams.Add("UNFIELD", txtLoginId.Text.Trim());
            }
            
           // Any non-empty ForgotPasswordByLastFourNric replaces the login test with the last four
           // characters of the trimmed NEW_IC. Remove must come before Add because Dictionary.Add
           // throws on the existing UNFIELD key. The input is not uppercased on this path.
           if (ConfigurationManager.AppSettings["ForgotPasswordByLastFourNric"] != null && ConfigurationManager.AppSettings["ForgotPasswordByLastFourNric"].ToString() != "")
            {
                sLoginIdField = "right(trim(NEW_IC), 4)";
                sWhereLoginId = sLoginIdField + " = " + DbConn.ParamSyntax + "UNFIELD ";
                sqlParams.Remove("UNFIELD");
                sqlParams.Add("UNFIELD", txtLoginId.Text.Trim());
            }

            // The cutoff is today plus login_grace_day days, formatted yyyy-MM-dd. With a grace of
            // 7, an employee whose TERMINATION_DATE is 3 days away is excluded and one 10 days
            // away is kept; a grace of -30 keeps those terminated within the last 30 days.
            DateTime dtTerminationCheck = DateTime.Now;
            string sDateTerminationCheck = dtTerminationCheck.ToString("yyyy-MM-dd");

            if (!string.IsNullOrEmpty(sLoginGraceDay))
            {
                dtTerminationCheck = DateTime.Now;
                dtTerminationCheck = dtTerminationCheck.AddDays(Convert.ToInt16(sLoginGraceDay));
                sDateTerminationCheck = dtTerminationCheck.ToString("yyyy-MM-dd");
            }

            // The fragments join in order: login test, then the identity filter (which starts with
            // " and"), then the termination test, with the cutoff inlined as a quoted date
            // literal.
            sSql = "select EMP_NO, E_PASS, NEW_IC,DOB,EMAIL_AC_NO from EMPLOYEE where " + sWhereLoginId
                + sSql
                 + " and (TERMINATION_DATE is null OR TERMINATION_DATE >= '" + sDateTerminationCheck + "') ";

            IDataReader idrUsers = null;
            bool blnUsers = DbConn.FillReader(sSql, false, ref idrUsers, sqlParams);

            if (!blnUsers)
            {
                lblResult.Text = DbConn.ErrMsg;
                DbConn.CloseConnection();
                DbConn = null;
                return blnLogin;
            }
            else
            {
                if (idrUsers.Read())
                {
                    blnLogin = true;
                    // Only the first row is used. sDefaultPwd must name one of the selected
                    // columns: EMP_NO, E_PASS, NEW_IC, DOB or EMAIL_AC_NO.
                    sPwd = idrUsers[sDefaultPwd].ToString().Trim();
                    sTo = idrUsers["EMAIL_AC_NO"].ToString().Trim();
                    txtEmpNo.Value = idrUsers["EMP_NO"].ToString().Trim();
                    // A DOB value is rewritten as yyyyMMdd, the same shape typed in "dob" mode.
                    // For example, year 1985, month 3, day 12 becomes "19850312".
                    if (sDefaultPwd == "DOB")
                        if (sPwd.IsDateTime())
                            sPwd = sPwd.ToDateTime().ToString("yyyyMMdd");

                    if (ddlPwdType.Items[ddlPwdType.SelectedIndex].Value == "Secondary")
                        sPwd = idrUsers["E_PASS"].ToString().Trim();

                }
                idrUsers.Close();

                if (!blnLogin)
                {
                    return false;
                }

                // The Secondary type skips INTPASS and keeps the E_PASS value read above.
                if (ddlPwdType.Items[ddlPwdType.SelectedIndex].Value == "Secondary")
                {
                    return true;
                }
                else
                {
                    // Otherwise INTPASS is looked up by EMP_NO. A found row replaces sPwd and sets
                    // isIntpass. No row leaves the fallback password with isIntpass false, and the
                    // method still returns true.
                    sSql = "select PASSWORD from INTPASS where ID = " + DbConn.ParamSyntax + "ID ";

                    sqlParams = new Dictionary<string, object>();
                   

                    sqlParams.Add("ID", txtEmpNo.Value.Trim());
                    IDataReader reader = null;
                    blnUsers = DbConn.FillReader(sSql, false, ref reader, sqlParams);

                    if (!blnUsers)
                    {
                        lblResult.Text = DbConn.ErrMsg;
                        DbConn.CloseConnection();
                        DbConn = null;
                        return blnLogin;
                    }

                    if (reader.Read())
                    {
                        sPwd = reader.GetValue(0).ToString().Trim();
                        isIntpass = true;
                    }

                    reader.Close();

                    return blnLogin;

                }
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds tokenDb for one company code from the app settings. Credentials default to the
        /// built-in pair and come from AccessUtil.GetAccessInfo(DBUser) when both DBUserFilePath
        /// and DBUser are set; element 0 becomes User and element 1 becomes Id. ConnectionType must
        /// be present because ToString is called on it. A value other than ADS, ADSOLEDB or SQL
        /// leaves the server, database and ParamSyntax unset.
        /// </summary>
        private void OpenDB(string sCompany)
        {
            tokenDb = new DbToken();
            string[] sUserNameNPassword = new string[2] { "DB_USER_PLACEHOLDER", "DB_PASSWORD_PLACEHOLDER" };

            if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
            {
                AccessUtil accUtl = new AccessUtil();
                sUserNameNPassword = accUtl.GetAccessInfo(ConfigurationManager.AppSettings["DBUser"].ToString());
            }
            string strConnectionType = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();

            // ADS and ADSOLEDB differ only in DbSource. The database file path is
            // root\Company\code\code.add, so root D:\data and code ABC give
            // D:\data\Company\ABC\ABC.add. A "<code>-AdvDBRoot" setting replaces AdvDBRoot for
            // that code. ":" is the prefix queries put before parameter names.
            if (strConnectionType == "ADS")
            {
                tokenDb.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                if (ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"] != null)
                    tokenDb.Database = ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"].ToString().Trim() + @"\Company\" + sCompany + @"\" + sCompany + ".add";
                else
                    tokenDb.Database = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim() + @"\Company\" + sCompany + @"\" + sCompany + ".add";
                tokenDb.User = sUserNameNPassword[0];
                tokenDb.Id = sUserNameNPassword[1];
                tokenDb.DbSource = 3;
                tokenDb.ParamSyntax = ":";
            }
            else if (strConnectionType == "ADSOLEDB")
            {
                tokenDb.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                if (ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"] != null)
                    tokenDb.Database = ConfigurationManager.AppSettings[sCompany + "-AdvDBRoot"].ToString().Trim() + @"\Company\" + sCompany + @"\" + sCompany + ".add";
                else
                    tokenDb.Database = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim() + @"\Company\" + sCompany + @"\" + sCompany + ".add";
                tokenDb.User = sUserNameNPassword[0];
                tokenDb.Id = sUserNameNPassword[1];
                tokenDb.DbSource = 2;
                tokenDb.ParamSyntax = ":";
            }
            else if (strConnectionType == "SQL")
            {
                // SQL uses the company code as the database name and "@" as the parameter prefix.
                // SqlUser and SqlPassword, when present, override the credential pair.
                tokenDb.Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                tokenDb.Database = sCompany;
                tokenDb.User = sUserNameNPassword[0];
                tokenDb.Id = sUserNameNPassword[1];
                tokenDb.DbSource = 1;
                tokenDb.ParamSyntax = "@";

                if (ConfigurationManager.AppSettings["SqlUser"] != null)
                    tokenDb.User = ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();

                if (ConfigurationManager.AppSettings["SqlPassword"] != null)
                    tokenDb.Id = ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
            }

            // The debug settings are copied only when present.
            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                tokenDb.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();

            if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                tokenDb.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();
        }

        /// <summary>
        /// Fills ddlCompany, the list that btnSubmit_Click walks. With LoginWithoutSelectCompany
        /// "1" and an ADS or ADSOLEDB connection, it lists every company code in mcompany in the
        /// root database, minus the ExcludeCompany entries; with that setting under SQL the list
        /// stays empty. Otherwise the list holds the single code from the company request value.
        /// </summary>
        private void LoadDDLCompany()
        {
            ddlCompany.Items.Clear();
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["LoginWithoutSelectCompany"]) && ConfigurationManager.AppSettings["LoginWithoutSelectCompany"].ToString() == "1")
            {
                string sConnectionType = ConfigurationManager.AppSettings["ConnectionType"].ToString();
                if (sConnectionType == "ADS" || sConnectionType == "ADSOLEDB")
                {
                    // The root connection opens AdvDBRoot itself rather than a company file, with
                    // fixed credentials decrypted through AESEncryption.
                    DbToken tokenTp8Db = new DbToken();
                    tokenTp8Db.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString();
                    tokenTp8Db.Database = ConfigurationManager.AppSettings["AdvDBRoot"].ToString();
                    tokenTp8Db.User = new AESEncryption().DecryptString("qVLgEAfx4S2rZmcQgDC/vw==");
                    tokenTp8Db.Id = new AESEncryption().DecryptString("BdvuVQR7eT2r26sh0DNBdg==");
                    if (sConnectionType == "ADS")
                        tokenTp8Db.DbSource = 3;
                    else if (sConnectionType == "ADSOLEDB")
                        tokenTp8Db.DbSource = 2;

                    if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                        tokenTp8Db.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();

                    if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                        tokenTp8Db.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();
                    tokenTp8Db.ParamSyntax = ":";

                    Tp8DbConn = new DbConnect();
                    if (!Tp8DbConn.OpenConnection(tokenTp8Db))
                    {
                        MsgBox.MsgPrompt(this, "TP8DbConn: " + Tp8DbConn.ErrMsg);
                    }
                    else
                    {
                        string sSql = "";
                        bool blnCursor = false;
                        sSql = "select company_code,company_name from mcompany order by company_code";

                        IDataReader idrCompany = null;
                        blnCursor = Tp8DbConn.FillReader(sSql, false, ref idrCompany);

                        if (!blnCursor)
                        {
                            MsgBox.MsgPrompt(this, Tp8DbConn.ErrMsg);
                            Tp8DbConn.CloseConnection();
                            Tp8DbConn = null;
                        }
                        else
                        {
                            string[] sizeValue = null;
                            // ExcludeCompany is split on commas after trimming only the whole
                            // string, so entries must be written without spaces: "A, B" excludes
                            // "A" but not "B".
                            if (ConfigurationManager.AppSettings["ExcludeCompany"] != null)
                            {
                                sizeValue = ConfigurationManager.AppSettings["ExcludeCompany"].ToString().Trim().Split(',');
                            }

                            while (idrCompany.Read())
                            {
                                bool include = true;
                                if (sizeValue != null)
                                {
                                    for (int i = 0; i < sizeValue.Length; i++)
                                    {
                                        // Codes are compared exactly, so the comparison is
                                        // case-sensitive.
                                        if (sizeValue[i] == idrCompany[0].ToString().Trim())
                                            include = false;
                                    }
                                }

                                if (include== true)
                                {
                                    ListItem li = new ListItem();
                                    li.Value = idrCompany[0].ToString().Trim();
                                    li.Text = idrCompany[0].ToString().Trim();
                                    ddlCompany.Items.Add(li);
                                }
                            }
                            Tp8DbConn.CloseConnection();
                            Tp8DbConn = null;
                        }
                    }
                }
            }
            else
            { 
                // Same normalization as Page_Load, so the single item names the same database that
                // OpenDB opened.
                string sCompanyCode = Request["company"];

                if (!string.IsNullOrEmpty(sCompanyCode))
                {
                    sCompanyCode = sCompanyCode.Replace("-HASH-", "#");
                    if (sCompanyCode.Equals("CASUAL", StringComparison.CurrentCultureIgnoreCase)) 
                    {
                        sCompanyCode = "#" + sCompanyCode;
                    }
                }

                ddlCompany.Items.Add(sCompanyCode);
            }
        }

        /// <summary>
        /// Gathers the mail settings, looks up the recipient's contact details and delivers sPass.
        /// When bEmail is true and an address exists, the message is stored in EMAIL or sent
        /// through Email; when forgot_pwd_sms is "1", an SMS is then queued in SMS_SEND. It returns
        /// false on a query or insert error after prompting. When SMS is enabled the result is true
        /// even if the email send failed; otherwise the result is the email outcome. Exceptions
        /// become a prompt and a false result.
        /// </summary>
        private bool NotifyWithMsg(DbConnect DbConn, string sEmpNo, string sPass, bool bEmail)
        {
            bool blnCursor = false;
            bool blnSent = true;
            string sSql = "";

            string sMailServerIP = "";

            string sAlias = "";
            string sEmailFrom = "";
            string sDeptCode = "";
            string sMobile = "";

            string sDomain = "";
            string sDomain2 = "";
            string sSubj = "Forgot Password";

            string sMailFrom = "";
            string sPort = "";

            string sSmtpType = "";

            string sDisEmail = "";
            string sStoreEmail = "";

            string sViewByName = "";
            string sHidEmpNo = "";
            string sMailFontSize = "";

            bool bSmtpAuth = false;
            bool bSmtpSSL = false;

            string sSmtpAuthId = string.Empty;
            string sSmtpAuthName = string.Empty;
            string sSmtpAuthPwd = string.Empty;

            string sHideUnsentMsg = "";

            string sRijndaelPEncrypt = "";

            string sNoRelyMsg = string.Empty;

            try
            {
                // Load SMTP Setup
                sSql = "select SMTP_ADD,DOMAIN,DOMAIN2 from E_SETUP2";

                // The first E_SETUP2 row gives the initial server and domain values, and matching
                // E_SETUP0 rows below override them.
                IDataReader idrSetup = null;
                blnCursor = DbConn.FillReader(sSql, false, ref idrSetup);

                if (!blnCursor)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    return false;
                }

                if (idrSetup.Read())
                {
                    sMailServerIP = idrSetup.GetValue(0).ToString().Trim();
                    sDomain = idrSetup.GetValue(1).ToString().Trim();
                    sDomain2 = idrSetup.GetValue(2).ToString().Trim();
                }

                idrSetup.Close();

                // Only rows with a non-empty VALUE are read, so MEMO-based settings such as
                // pwd_mail_subj and no_reply_msg need a non-empty VALUE too. For a repeated PARAM,
                // the row with the lowest CATEGORY comes last and wins.
                sSql = "select PARAM, VALUE, CATEGORY, MEMO from E_SETUP0 where (value is not null and value <> '') order by param desc, CATEGORY desc";

                blnCursor = DbConn.OpenTable(sSql, false, "dtESETUP0");

                if (!blnCursor)
                {
                    lblResult.Text = DbConn.ErrMsg;
                    return false;
                }
                for (int i = 0; i < DbConn.dbDataSet.Tables["dtESETUP0"].Rows.Count; i++)
                {
                    DataRow dbESetupRow = DbConn.dbDataSet.Tables["dtESETUP0"].Rows[i];

                    if (dbESetupRow["PARAM"].ToString().Trim() == "smtp_add")
                        sMailServerIP = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "domain")
                        sDomain = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "domain2")
                        sDomain2 = dbESetupRow["VALUE"].ToString().Trim();

                    // Both "1" and "2" enable SMTP authentication.
                    if (dbESetupRow["PARAM"].ToString().Trim() == "smtp_auth")
                        if (dbESetupRow["VALUE"].ToString().Trim() == "1" || dbESetupRow["VALUE"].ToString().Trim() == "2")
                            bSmtpAuth = true;

                    if (dbESetupRow["PARAM"].ToString().Trim() == "smtp_auth_id")
                        sSmtpAuthId = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "smtp_auth_name")
                        sSmtpAuthName = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "smtp_auth_pwd")
                        sSmtpAuthPwd = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "smtp_port")
                        sPort = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "smtp_type")
                        sSmtpType = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "disable_email")
                        sDisEmail = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "store_email")
                        sStoreEmail = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "view_lv_by_name")
                        sViewByName = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "hid_emp_no")
                        sHidEmpNo = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "mail_font_size")
                        sMailFontSize = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "smtp_ssl")
                        if (dbESetupRow["VALUE"].ToString().Trim() == "1")
                            bSmtpSSL = true;

                    if (dbESetupRow["PARAM"].ToString().Trim() == "hid_unsend_msg")
                        sHideUnsentMsg = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "pwd_mail_subj")
                        sSubj = dbESetupRow["MEMO"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "pwd_encrypt")
                        sRijndaelPEncrypt = dbESetupRow["VALUE"].ToString().Trim();

                    // Overwrites the field, so this company's SMS setting decides the step below
                    // regardless of what btnSubmit_Click read.
                    if (dbESetupRow["PARAM"].ToString().Trim() == "forgot_pwd_sms")
                        sForgotPwdSMS = dbESetupRow["VALUE"].ToString().Trim();

                    if (dbESetupRow["PARAM"].ToString().Trim() == "no_reply_msg")
                        sNoRelyMsg = dbESetupRow["MEMO"].ToString().Trim();

                    // The sender comes from mail_sender for employees and from EmailList for
                    // applicants.
                    if (string.IsNullOrEmpty(hidEmpType.Value.Trim()))
                    {
                        if (dbESetupRow["PARAM"].ToString().Trim() == "mail_sender")
                        {
                            sFrom = dbESetupRow["VALUE"].ToString().Trim();
                        }
                    }
                    else if (hidEmpType.Value.ToUpper() == "APPLICANT")
                    {
                        if (dbESetupRow["PARAM"].ToString().Trim() == "EmailList")
                        {
                            sFrom = dbESetupRow["VALUE"].ToString().Trim();
                        }
                    }
                }

                DbConn.dbDataSet.Tables["dtESETUP0"].Dispose();

                // disable_email "1" returns true before anything is sent, so callers still show
                // their success text.
                if (sDisEmail.Trim() == "1")
                {
                    return true;
                }
                
                Dictionary<string, object> sqlParams = new Dictionary<string, object>();
                // The recipient row is found by EMP_NO for employees and by identity number for
                // applicants. The applicant query returns an empty mobile column, so applicants
                // never get an SMS.
                if (string.IsNullOrEmpty(hidEmpType.Value.Trim()))
                {
                    sSql = "select EMAIL_AC_NO, EMP_ALIAS, EMP_NAME, DEPARTMENT_CODE, MOBILE_PHONE from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO ";
                    sqlParams.Add("EMP_NO", sEmpNo);
                }   
                else if (hidEmpType.Value.ToUpper() == "APPLICANT")
                {
                    sSql = "select EMAIL1, FAMILY_NAME, FAMILY_NAME, GIVEN_NAME, '' as MOBILE_PHONE from E_RESUME where NRICNO_OR_PRID_OTHER = " + DbConn.ParamSyntax + "NRICNO_OR_PRID_OTHER ";
                    sqlParams.Add("NRICNO_OR_PRID_OTHER", txtIcNo.Text.Trim());
                }

                IDataReader idrUsers = null;
                blnCursor = DbConn.FillReader(sSql, false, ref idrUsers, sqlParams);

                if (!blnCursor)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    return false;
                }

                // Column 0 is the recipient's address and only decides whether the email step
                // runs; the address actually used as To is sTo. Column 4 is the mobile number used
                // for SMS.
                if (idrUsers.Read())
                {
                    sEmailFrom = idrUsers.GetValue(0).ToString().Trim();
                    sMobile = idrUsers.GetValue(4).ToString().Trim();

                    // The display name is EMP_NAME when view_lv_by_name is "1" and the name is
                    // non-empty, otherwise EMP_ALIAS; hid_emp_no "1" drops the employee number
                    // from the department text.
                    if (idrUsers.GetValue(2).ToString().Trim() != ""
                        && sViewByName == "1")
                    {
                        sAlias = idrUsers.GetValue(2).ToString().Trim();
                    }
                    else if (idrUsers.GetValue(1).ToString().Trim() != "")
                    {
                        sAlias = idrUsers.GetValue(1).ToString().Trim();
                    }

                    string sDispEmpNo = "Emp No: " + sEmpNo + ", ";
                    if (sHidEmpNo == "1")
                        sDispEmpNo = "";

                    sDeptCode = sDeptCode + " (" + sDispEmpNo + "Dept: "
                        + idrUsers.GetValue(3).ToString().Trim() + ")";
                }
                idrUsers.Close();

                // sMailFrom, with its fallback, goes into the EMAIL table and the error text; the
                // live send uses sFrom.
                sMailFrom = sFrom;
                if (sMailFrom == "") sMailFrom = "postmaster@mail.example";

                string sHtmlBody = "";

                // The HTML body inserts mail_font_size as is. Applicants get a login ID line and a
                // password line, while employees get a single password line, followed by the
                // optional no-reply text.
                sHtmlBody = "<head><style type=text/css>";
                sHtmlBody += "body { font-family:Verdana; font-size:" + sMailFontSize + "; }";
                sHtmlBody += "</style></head>";
                sHtmlBody += "<body>";
                if (hidEmpType.Value.ToUpper() == "APPLICANT")
                    sHtmlBody = sHtmlBody + "Please find your applicant ID and password to login." + "<br>" + "Login ID: " + sEmpNo + "<br>" + "Password: " + sPass;
                else
                    sHtmlBody = sHtmlBody + "Your password to login is: " + sPass;
                sHtmlBody = sHtmlBody + "<br>";
                sHtmlBody = sHtmlBody + "<br>";
                sHtmlBody = sHtmlBody + ((string.IsNullOrEmpty(sNoRelyMsg)) ? "" : sNoRelyMsg);
                sHtmlBody = sHtmlBody + "<br>";
                sHtmlBody = sHtmlBody + "</body></html>";

                if (sEmailFrom != "" && bEmail)
                {
                    // store_email "1" writes the message to the EMAIL table instead of sending it.
                    // Single quotes are doubled so values stay inside the SQL literals, and
                    // MAIL_ID is a yyMMddhhmmss timestamp followed by the employee number.
                    if (sStoreEmail == "1")
                    {
                        sSql = "insert into EMAIL (MAIL_ID,MAIL_FROM,MAIL_TO,MAIL_CC,MAIL_SUBJECT,MAIL_BODY) values ('"
                            + DateTime.Now.ToString("yyMMddhhmmss") + sEmpNo.ToString().Replace("'", "''") + "','" + sMailFrom.Replace("'", "''") + "','" + sEmailFrom.Replace("'", "''") + "','','"
                            + sSubj.Replace("'", "''") + "','" + sHtmlBody.Replace("'", "''") + "')";

                        blnCursor = DbConn.ExecuteNonQuery(sSql, false);

                        if (!blnCursor)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            return false;
                        }
                    }
                    else
                    {
                        // Otherwise the Email helper sends over SMTP with the loaded settings and
                        // saves a log entry. A failure puts the error in lblResult and clears
                        // blnSent, but execution continues to the SMS step.
                        Lorrerex.WebUtil.Email.Parameter emailParam = new Lorrerex.WebUtil.Email.Parameter();
                        emailParam.DbConn = DbConn;
                        emailParam.IsSaveLog = true;
                        emailParam.Log.Action = "Forgot Password";
                        emailParam.Log.Trans = "Request";
                        emailParam.Log.Category = "System";
                        emailParam.MailServerIP = sMailServerIP;
                        emailParam.MailServerPort = sPort;
                        emailParam.EnableSSL = bSmtpSSL;
                        emailParam.EnableAuthentication = bSmtpAuth;
                        emailParam.LoginId = sSmtpAuthId;
                        emailParam.LoginName = sSmtpAuthName;
                        emailParam.LoginPwd = sSmtpAuthPwd;
                        emailParam.MailTool = sSmtpType;
                        emailParam.From = sFrom;
                        emailParam.To = sTo;
                        emailParam.Body = sHtmlBody;
                        emailParam.Subject = sSubj;
                        Lorrerex.WebUtil.Email email = new Lorrerex.WebUtil.Email(emailParam);
                        blnCursor = email.Send();
                        if (!blnCursor)
                        {
                            blnSent = false;
                            lblResult.Text = email.ErrMsg;
                        }
                    }
                }

                // Queues a Pending row in SMS_SEND with today's date converted by
                // DateUtil.GetAdsDate and the short time. Returning true here ignores blnSent.
                if (sForgotPwdSMS == "1")
                {
                    if (sMobile != "")
                    {
                        string sMsg = "Your password to login is: " + sPass;

                        string sRemark = string.Empty;
                        string sTrans = "Request";
                        string sAction = "Forgot Password";

                        sSql = "insert into SMS_SEND (PHONE_NO, MSG, RECORD_ID, CATEGORY, CREATED_DATE, CREATED_TIME, PROCESS, TRANS, ACTION, STATUS) values ('" +
                            sMobile.Replace("'", "''") + "','" + sMsg.Replace("'", "''") + "','','System','" + DateUtil.GetAdsDate(DateTime.Now.ToShortDateString().ToString()) +
                            "','" + DateTime.Now.ToShortTimeString() + "','" + sRemark + "','" + sTrans + "','" + sAction + "','Pending')";

                        blnCursor = DbConn.ExecuteNonQuery(sSql, false);

                        if (!blnCursor)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            return false;
                        }

                        lblResult.Text = "The password has been sent to your mobile phone.";
                        return true;
                    }
                    else
                    {
                        // A missing mobile number still returns true, so on the employee email
                        // path the caller then replaces this text with its email success message.
                        lblResult.Text = "You have no mobile phone no.";
                        return true;
                    }
                }

                return blnSent;
            }
            catch (Exception ex)
            {
                // The message lists the server, the sender and the recipient address. A
                // transport-connect failure gets fixed advice text in place of the exception
                // message.
                string strErr = "EMail cannot be sent!\n";
                strErr = strErr + "Mail Server: " + sMailServerIP + "   From: " + sMailFrom + "   To: " + sEmailFrom + "\n";

                if (ex.Message.ToLower().Contains("the transport failed to connect to the server."))
                    strErr = strErr + "Reason: Either mail server is down or invalid server setting, please check with IT Administrator.";
                else
                    strErr = strErr + "Reason: " + ex.Message + "\n";

                // Line breaks become literal \n and \r sequences so the text reaches
                // MsgBox.MsgPrompt as a single line.
                strErr = strErr.Replace("\n", "\\n");
                strErr = strErr.Replace("\r", "\\r");

                // hid_unsend_msg "1" suppresses the prompt; the method still returns false.
                if (sHideUnsentMsg != "1")
                    MsgBox.MsgPrompt(this, strErr);

                return false;
            }
        }
    }
}
