/*
 * Runs the payslip login screen. On each load it copies the login's employee number into the
 * EPaySlipToken held in session. It then works through the token's settings for two-factor return,
 * forced password change, payslip-month eligibility and the wrong-password lock, and on first load
 * fills the cycle and company dropdowns. The Preview and PaySlip buttons call ProcessPaySlip,
 * which checks the typed password through PaySlipTemplateAdapter, updates the lock counter and
 * audit, and sets Authenticated to "OK" on success. The button handler then opens the payslip by
 * client script, by redirect to the viewer, or through the two-factor page. All database work goes
 * through the shared DbConn field, which OpenDB must open with the session DbToken before any
 * adapter call. Company switching stores employee numbers under odd "sesPS" session keys and
 * company codes under even ones, and SearchCompany reads them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Security.Cryptography;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.ePaySlip.Adapter;
using System.Configuration;
using PathUtil = Lorrerex.DataUtil.PathUtil;

namespace Lorrerex.eSolution.ePaySlip
{
    public partial class PaySlipLogin : BasePage
    {
        /// <summary>
        /// Shared connection for every adapter call on this page, passed by ref. OpenDB and CloseDB
        /// bracket its use, and most loaders here expect the caller to have opened it already.
        /// </summary>
        DbConnect DbConn = new DbConnect();
        AuditAdapter adpAudit = new AuditAdapter();
        PaySlipTemplateAdapter adpPSTemplate = new PaySlipTemplateAdapter();
        /// <summary>
        /// Column name read for the company code. Page_Load changes it to "COMPANYCODE" for an
        /// MSSQL source before LoadDdlCompany runs, and the initializer restores the default on
        /// each request because ASP.NET builds a new page object per request.
        /// </summary>
        String sCompanyFieldGlobal = "COMPANY_CODE";
        double dPass;

        public string ID
        {
            get
            {
                return txtID.Text.Trim();
            }
        }

        public string YearMonthCycle
        {
            get
            {
                return ddlYearMonthCycle.SelectedValue.Trim();
            }
        }

        /// <summary>
        /// Needs DbConn already open, because it never opens the connection itself. Each item's
        /// value joins the first two columns of a row after trimming, and only Value is set, so the
        /// list shows the value as its text.
        /// </summary>
        private void LoadDdlYearMonthCycle(String EmpCode)
        {
            string ss = string.Empty;
            string dt = string.Empty;
            ddlYearMonthCycle.Items.Clear();

            // The reader may come back null, which the loop and the Close call below both guard
            // against; in that case the list stays empty.
            IDataReader reader = adpPSTemplate.LoadDdlYearMonthCycleAdapter(ref DbConn, EmpCode);
            while (reader != null && reader.Read())
            {
                ListItem li = new ListItem();
                li.Value = reader[0].ToString().Trim() + reader[1].ToString().Trim();
                ddlYearMonthCycle.Items.Add(li);
            }

            if (DateTime.Now.Month.ToString().Length == 1)
                dt = "0" + DateTime.Now.Month.ToString();

            if (reader != null)
                reader.Close();

            ss = adpPSTemplate.LoadCycleAdapter(ref DbConn, EmpCode, DateTime.Now.Year.ToString() + dt);

            // Preselects the first cycle, which CustomizePage and the button handlers then copy
            // into the token's YearMonthCycle.
            if (ddlYearMonthCycle.Items.Count > 0)
                ddlYearMonthCycle.SelectedIndex = 0;
        }

        /// <summary>
        /// Unlike LoadDdlYearMonthCycle, this opens and closes DbConn itself and takes only the
        /// first column of each row as the value.
        /// </summary>
        private void LoadDdlYearMonthCyclePayHistory(String EmpCode)
        {
            ddlYearMonthCycle.Items.Clear();
            OpenDB();
            IDataReader reader = adpPSTemplate.LoadDdlYearMonthCyclePayHistory(ref DbConn, EmpCode);
            while (reader.Read())
            {
                ListItem li = new ListItem();
                li.Value = reader[0].ToString().Trim();
                ddlYearMonthCycle.Items.Add(li);
            }
            CloseDB();
        }

        /// <summary>
        /// Builds the company list in three passes and, alongside it, the "sesPS" session map that
        /// SearchCompany uses. The first query (flag "1") finds the logged-in employee's own
        /// company and stores sesPS-1 = employee number and sesPS0 = company code. If several rows
        /// come back, each row overwrites sesPS0, so the last one stays.
        /// </summary>
        private void LoadDdlCompany(string EmpCode)
        {
            OpenDB();

            string ssql = string.Empty;

            IDataReader reader = adpPSTemplate.FindCompanyMulti(ref DbConn, false,((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo,"1", string.Empty);

            while(reader.Read())
            {
                ListItem li = new ListItem();
                li.Value = reader[sCompanyFieldGlobal].ToString().Trim();
                ddlCompany.Items.Add(li);
                this.Session.Add("sesPS-1", (object)((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo);
                this.Session.Add("sesPS0", reader[sCompanyFieldGlobal]);
            }

            //Second loop for each _SelectCompany company
            IDataReader r2 = adpPSTemplate.FindCompanyMulti(ref DbConn, false, ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo, "2", ((EPaySlipToken)this.Session["EPaySlipToken"]).SelectCompany);

            // The second query (flag "2") returns columns CHAR1..CHARn, where n is SelectCompany.
            // Each value is stored under odd key k = 2j-1, so CHAR1 goes to sesPS1 and CHAR2 to
            // sesPS3.
            while (r2.Read())
            {
                for (int j = 1; j <= Convert.ToInt16(((EPaySlipToken)this.Session["EPaySlipToken"]).SelectCompany); j++)
                {
                    if (r2["CHAR" + j.ToString().Trim()] != null)
                    {
                        int k = j * 2 - 1;
                        this.Session.Add("sesPS" + k.ToString().Trim(), r2["CHAR" + j.ToString().Trim()].ToString().Trim());
                    }

                }
            }


            // Walks the odd keys only, because an even i is bumped to the next odd one. With
            // SelectCompany "2", i takes 1 and then 3. Each stored value is looked up as an
            // employee number with flag "1", and the company found goes into the dropdown and into
            // key i+1, so sesPS1 pairs with sesPS2 and sesPS3 pairs with sesPS4.
            int n = Convert.ToInt16(((EPaySlipToken)this.Session["EPaySlipToken"]).SelectCompany);
            for (int i = 1; i < n * 2; i++)
            {
                if (i % 2 == 0)
                    i = i + 1;

                IDataReader r3 = adpPSTemplate.FindCompanyMulti(ref DbConn, false, this.Session["sesPS" + i].ToString().Trim(), "1", string.Empty);
                while (r3.Read())
                {
                    ListItem li = new ListItem();
                    li.Value = r3[sCompanyFieldGlobal].ToString().Trim();
                    ddlCompany.Items.Add(li);

                    int m = i + 1;

                    this.Session.Add("sesPS" + m.ToString().Trim(), r3[sCompanyFieldGlobal].ToString().Trim());
                }
            }
            CloseDB();
        }

        /// <summary>
        /// Reloads the cycles, so DbConn must be open. The SearchMtd value "1" shows Preview and
        /// hides PaySlip, and any other value does the reverse. The Page value set on LoginToken is
        /// what Page_Load and SearchCompany later test to choose between payslip and pay-history
        /// mode.
        /// </summary>
        private void ViewPaySlipMode()
        {
            LoadDdlYearMonthCycle(((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo);

            if (((EPaySlipToken)this.Session["EPaySlipToken"]).SearchMtd == "1")
            {
                btnPreview.Style.Add("display", string.Empty);
                btnPaySlip.Style.Add("display", "none");
            }
            else
            {
                btnPreview.Style.Add("display", "none");
                btnPaySlip.Style.Add("display", string.Empty);
            }

            ddlReportType.SelectedValue = "1";
            lblTitle.Text = "Online Payslip Viewer";
            ((LoginToken)this.Session["LoginToken"]).Page = "View PaySlip";
        }

        /// <summary>
        /// Pay history always uses the Preview button, whatever SearchMtd says.
        /// </summary>
        private void ViewPayHistorySelectMode()
        {
            LoadDdlYearMonthCyclePayHistory(((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo);

            btnPaySlip.Style.Add("display", "none");
            btnPreview.Style.Add("display", string.Empty);
            

            ddlReportType.SelectedValue = "2";
            lblTitle.Text = "Online Pay History Viewer";
            ((LoginToken)this.Session["LoginToken"]).Page = "View Pay History";
        }

        /// <summary>
        /// Hides every input row with CSS display:none rather than Visible, so the controls still
        /// render, and then pops up the lock message.
        /// </summary>
        private void LoadPageLock()
        {
            trCycle.Style.Add("display", "none");
            trPassword.Style.Add("display", "none");
            trReportType.Style.Add("display", "none");
            trBtn.Style.Add("display", "none");

            txtID.Style.Add("display", "none");

            lblVal.Style.Add("display", "none");
            lblTitle.Style.Add("display", "none");
            lblDisclaimer.Style.Add("display", "none");
            hyDownload.Style.Add("display", "none");

            Lorrerex.WebUtil.MsgBox.MsgPrompt(this, "Your access has been locked,please contact administrator to clear the lock");
            trComp.Style.Add("display", "none");
        }

        /// <summary>
        /// Copies the token's texts and options onto the page and records the token's current
        /// cycle. It also hides the ID box, because the employee number comes from the session
        /// rather than from typing.
        /// </summary>
        private void CustomizePage()
        {
            lblDisclaimer.Text = ((EPaySlipToken)this.Session["EPaySlipToken"]).Disclaimer;
            hyDownload.Text = ((EPaySlipToken)this.Session["EPaySlipToken"]).AdobeReaderUrlText;

            ((EPaySlipToken)this.Session["EPaySlipToken"]).YearMonthCycle = ddlYearMonthCycle.SelectedValue.Trim();

            if (((EPaySlipToken)this.Session["EPaySlipToken"]).HaveUrlLink == "1")
            {
                hyDownload.Style.Add("display","");

                // The download link runs the page's OpenDownload script with the configured URL
                // instead of navigating directly.
                hyDownload.NavigateUrl = "javascript:OpenDownload('" +
                             ((EPaySlipToken)this.Session["EPaySlipToken"]).AdobeReaderUrlLink +
                             "');";
            }
            else
                hyDownload.Style.Add("display", "none");

            this.lblVal.Style.Add("display", "none");


            string windowsAccount = System.Security.Principal.WindowsIdentity.GetCurrent().Name;

            string[] temp = windowsAccount.Split('\\');
            string compname = temp[0].ToString(); //the first index of the array is the domain name
            string UID = temp[temp.Length - 1].ToString().Trim();
            ((EPaySlipToken)this.Session["EPaySlipToken"]).WinId = UID;

            txtID.Enabled = false;
            this.txtID.Style.Add("display", "none");

            if (((EPaySlipToken)this.Session["EPaySlipToken"]).HidDdlReport == "1")
            {
                trReportType.Style.Add("display", "none");
            }
            else
            {
                trReportType.Style.Add("display", "");
            }

            this.txtID.Text = ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo;


            // The link carries the login's company code in the query string for the ForgotPwd
            // page.
            if (((EPaySlipToken)this.Session["EPaySlipToken"]).ForgotPwd == "1")
            {
                this.lnkForgotPwd.NavigateUrl = "/" + PathUtil.GetSolutionName() + "/ForgotPwd.aspx?company=" + ((LoginToken)this.Session["LoginToken"]).Company;
                this.lnkForgotPwd.Visible = true;
            }
        }

        private string LockingProcess()
        {
            string t = string.Empty;
            string attempt = string.Empty;
            double dNo = 0;

            IDataReader reader = adpPSTemplate.OpenMainTable(ref DbConn, false,((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo,"PwdLock");

            while (reader.Read())
            {
                attempt = reader[0].ToString().Trim();
            }
            reader.Close();

            if (!string.IsNullOrEmpty(attempt))
            {
                dNo = Convert.ToDouble(attempt);
            }

            if (dNo >= Convert.ToDouble(((EPaySlipToken)this.Session["EPaySlipToken"]).WrongPassMax))
            {
                this.LoadPageLock();
                t = "1";
            }
            else
            {
                t = "0";
            }

            return t;
        }


        /// <summary>
        /// Pads or cuts text to a fixed width. The length test uses the trimmed text. A pad
        /// character of "0" is added on the left and any other character on the right, so ("7", 2,
        /// "0", false) gives "07". Text that is too long is cut to intLength only when bRemove is
        /// true and is otherwise returned unchanged.
        /// </summary>
        public string AlignData(string sData, Int32 intLength, string sCharToAdd, Boolean bRemove)
        {
            if (sData.Trim().Length < intLength)
            {
                Int32 intAddLeft = intLength - sData.Trim().Length;
                if (intAddLeft > 0)
                {
                    for (Int32 i = 0; i < intAddLeft; i++)
                    {
                        if (sCharToAdd != "0")
                            sData = sData + sCharToAdd;
                        else
                            sData = sCharToAdd + sData;
                    }
                }
            }
            else if (sData.Trim().Length > intLength)
            {
                if (bRemove)
                    sData = sData.Remove(intLength);
            }
            return sData;
        }

        /// <summary>
        /// Passes two year-month keys in yyyyMM form: the current month and the month sMonthDeduct
        /// months earlier. With 2 in January, the second key falls in November of the year before.
        /// The answer comes from the row count of the "TableCheckMonth" table filled into
        /// DbConn.dbDataSet, not from the adapter's return value.
        /// </summary>
        protected Boolean CheckMonth(string sMonthDeduct)
        {
            Boolean bReturn = true;
            try
            {
                Int32 intMonthDeduct = Convert.ToInt32(sMonthDeduct);
                DateTime thisMonth = DateTime.Now;
                DateTime deductMonth = thisMonth.AddMonths(-intMonthDeduct);

                bool pSlip = adpPSTemplate.CheckMonth(ref DbConn, false, "TableCheckMonth", ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo,
                    thisMonth.Year.ToString() + AlignData(thisMonth.Month.ToString(), 2, "0", false),
                    deductMonth.Year.ToString() + AlignData(deductMonth.Month.ToString(), 2, "0", false));

                if (DbConn.dbDataSet.Tables["TableCheckMonth"].Rows.Count > 0)
                {
                    bReturn = true;
                }
                else
                {
                    bReturn = false;
                    this.lblTitle.Text = "You are not authorized to login because you do not have payslip";
                }
            }
            catch (Exception)
            {
                bReturn = true;
            }
            return bReturn;
        }

        /// <summary>
        /// Sets Visible on the server side, so hidden rows are not rendered at all, unlike the
        /// display:none styles used elsewhere.
        /// </summary>
        protected void HidePaySlip(Boolean bView)
        {
            this.trBtn.Visible = bView;
            this.trComp.Visible = bView;
            this.trCycle.Visible = bView;
            this.trDownload.Visible = bView;
            this.trPassword.Visible = bView; 
            this.trReportType.Visible = bView;
            trDisclaimer.Visible = bView;
        }

        /// <summary>
        /// Turns off browser autocomplete on the whole form before the base initialisation runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (this.Form != null)
            {
                this.Form.Attributes.Add("autocomplete", "off");
            }
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // ept refers to the same session object as the casts that follow, so the EmpNo copied
            // on the next line is also seen through ept. EmpNo is reset to the login's number on
            // every request, postbacks included, and a company switch survives only through
            // sesChangeEmpNo.
            EPaySlipToken ept = (EPaySlipToken)this.Session["EPaySlipToken"];

            ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo = ((LoginToken)this.Session["LoginToken"]).EmpNo;

            if (((EPaySlipToken)this.Session["EPaySlipToken"]).HidPaySlip == "1")
            {
                HidePaySlip(false);
                lblTitle.Text = "You are not authorised to view this page ";
            }
            else
            {
                Boolean bView = true;

                OpenDB();

                Boolean bReturn = false;
                // When two-factor is on ("1"-"3") and the session flag holds "0"-"3", the flag is
                // cleared so that this step fires once, and ShowPdf runs straight away.
                if ((ept.TwoFA == "1") || (ept.TwoFA == "2") || (ept.TwoFA == "3"))
                {
                    if ((LoginSession.TwoFactorAuthenticated == "0") || (LoginSession.TwoFactorAuthenticated == "1") || (LoginSession.TwoFactorAuthenticated == "2") || (LoginSession.TwoFactorAuthenticated == "3"))
                    {
                        LoginSession.TwoFactorAuthenticated = "";
                        this.ShowPdf();
                        bReturn = true;
                    }
                }

                // Redirect(url) ends the response, so the connection is closed first and nothing
                // below runs.
                if (((EPaySlipToken)this.Session["EPaySlipToken"]).ForceChangePwd == "1")
                {
                    if (adpPSTemplate.IsSameICAndEPass(ref DbConn, false, ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo))
                    {
                        CloseDB();
                        Response.Redirect("~/ChangePwd.aspx");
                    }
                }

                // This must come before LoadDdlCompany, which reads the column name.
                if (DbConn != null && DbConn.DbSource == DBSource.MSSQL)
                    sCompanyFieldGlobal = "COMPANYCODE";

                if (!String.IsNullOrEmpty(((EPaySlipToken)this.Session["EPaySlipToken"]).CheckMonth))
                    bView = CheckMonth(((EPaySlipToken)this.Session["EPaySlipToken"]).CheckMonth);

                HidePaySlip(bView);

                if (!bView)
                {
                    CloseDB();
                }
                else
                {
                    #region Locking Account

                    string getLock = string.Empty;

                    // A WrongPassMax of "0" turns account locking off entirely.
                    if (((EPaySlipToken)this.Session["EPaySlipToken"]).WrongPassMax == "0")
                        getLock = "0";
                    else
                        getLock = LockingProcess();

                    #endregion

                    if (((EPaySlipToken)this.Session["EPaySlipToken"]).ChangPwdAfterReset == "1")
                    {
                        bool isChanged = adpPSTemplate.isPwdHasBeenReset(ref DbConn, ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo);

                        if (isChanged)
                        {
                            CloseDB();
                            Response.Redirect("~/ChangePwd.aspx");
                        }
                    }

                    // Page setup runs only when the account is not locked; LoadPageLock has
                    // already hidden the form otherwise.
                    if (getLock == "0")
                    {
                        CustomizePage();

                        if (!this.Page.IsPostBack)
                        {
                            // Clears any company switch left from an earlier visit, so
                            // ProcessPaySlip will not apply a stale employee number.
                            this.Session.Add("sesChangeEmpNo", null);

                            if (((EPaySlipToken)this.Session["EPaySlipToken"]).SearchMtd == "1")
                            {
                                btnPreview.Style.Add("display", string.Empty);
                                btnPaySlip.Style.Add("display", "none");
                            }
                            else
                            {
                                btnPreview.Style.Add("display", "none");
                                btnPaySlip.Style.Add("display", string.Empty);
                            }

                            LoadDdlYearMonthCycle(((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo.Trim());

                            // The mode last stored on LoginToken.Page decides which loader and
                            // buttons apply.
                            if (((LoginToken)this.Session["LoginToken"]).Page == "View Pay History")
                                ViewPayHistorySelectMode();
                            else
                                ViewPaySlipMode();

                            // A SelectCompany of "0" means no company choice, so the company row
                            // is hidden.
                            if (((EPaySlipToken)this.Session["EPaySlipToken"]).SelectCompany != "0")
                                LoadDdlCompany(((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo);
                            else
                            {
                                trComp.Style.Add("display", "none");
                            }
                        }
                    }

                    CloseDB();
                }
            }
        }

        private void CloseDB()
        {
            DbConn.CloseConnection();
        }

        private void OpenDB()
        {
            DbConn.OpenConnection((DbToken)this.Session["DbToken"]);
        }


        private void EncryptedPass()
        {
        }

        /// <summary>
        /// Checks the password for the token's employee, records the result, and leaves
        /// Authenticated as "OK" or empty for the button handlers to test. Both click handlers
        /// double single quotes in the text box before calling this.
        /// </summary>
        private void ProcessPaySlip()
        {
            OpenDB();

            //Init temp variables
            bool bCheck = false;

            string chkEmpNo = string.Empty;
            ((LoginToken)this.Session["LoginToken"]).Style = "new";

            string sPassword = txtPassword.Text.Trim();

            // When the setting is "true", the password comes from the hidden field, is decrypted,
            // and has its quotes doubled to match the text-box path.
            if (ConfigurationManager.AppSettings["LoginPasswordAsSilverLight"] == "true")
                sPassword = EncryptionSilverlight.Decrypt(hidPassword.Value.Trim(), "<SILVERLIGHT_KEY>").Replace("'", "''");

            List<string> listPassword = new List<string>();
            listPassword.Add(sPassword);

            // sPassword comes with its quotes doubled for the SQL; the stored ciphers are of the password itself
            string encryptStringPass = EncryptUtil.AesEncrypt(sPassword.Replace("''", "'"));
            listPassword.Add(encryptStringPass);

            RijndaelEncrypt rEncrypt = new RijndaelEncrypt();
            encryptStringPass = rEncrypt.Encrypting(sPassword.Replace("''", "'"));
            listPassword.Add(encryptStringPass);

            // Joins the three candidates into one quoted, parenthesised list, such as
            // ('p','c1','c2'), so a match on any stored form succeeds.
            string INStripString = "('" + string.Join("','",listPassword) + "')";

            // For PwdMtd "0", an employee with no row from OpenCheckEmpNo is checked with
            // OpenCheckIC, and one with a row uses OpenTablePaySlip mode "1". PwdMtd "1" uses mode
            // "2". Any other value leaves bCheck false, which is handled as a failed login.
            if (((EPaySlipToken) this.Session["EPaySlipToken"]).PwdMtd == "0")
            {
                IDataReader readert = adpPSTemplate.OpenCheckEmpNo(ref DbConn, false,((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo);
                while (readert.Read())
                {
                    chkEmpNo = readert[0].ToString().Trim();
                }
                readert.Close();

                if (chkEmpNo.Trim() == string.Empty)
                {
                    bCheck= adpPSTemplate.OpenCheckIC(ref DbConn, false, ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo,INStripString);
                }
                else
                {
                    bCheck= adpPSTemplate.OpenTablePaySlip(ref DbConn, false, ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo, INStripString ,"1");
                }
            }
            else if (((EPaySlipToken) this.Session["EPaySlipToken"]).PwdMtd == "1")
            {
                bCheck=adpPSTemplate.OpenTablePaySlip(ref DbConn, false, ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo, INStripString, "2");
            }
            else
            {
            }

            if (bCheck)
            {
                ((EPaySlipToken)this.Session["EPaySlipToken"]).Authenticated = "OK";

                this.trCycle.Visible = true;

                Session.Add("sesPayID", txtID.Text.Trim());
                this.txtID.Text = ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo;
                this.txtID.Enabled = false;

                // A successful login deletes the employee's lock row, which resets the failure
                // count that LockingProcess reads.
                adpPSTemplate.InsertEditDelMainTable(ref DbConn, false, ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo,
                    "delete");

                // The check ran against the login's own number; only now is the company switch
                // made in SearchCompany applied to the token.
                if (Session["sesChangeEmpNo"] != null && Session["sesChangeEmpNo"].ToString().Trim() != string.Empty)
                    ChangeEmpNo(Session["sesChangeEmpNo"].ToString().Trim());

                // Audit rows are written only for an Advantage source. If the insert fails, the
                // method closes the connection and returns early, which also skips the HR
                // notification further down.
                if (DbConn != null && DbConn.DbSource == DBSource.Advantage)
                {
                    //Audit
                    AuditItem newAudit = new AuditItem()
                    {
                        EmpNo = ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo,
                        Status = "Success",
                        Category = "ePaySlip",
                        TheAction = ((LoginToken)Session["LoginToken"]).Page,
                        Trans = ((LoginToken)Session["LoginToken"]).Page,
                        IP = Request.ServerVariables["REMOTE_ADDR"]
                    };
                    if (!adpAudit.Insert(ref DbConn, false, newAudit))
                    {
                        DbConn.CloseConnection();
                        return;
                    }
                }
                
            }
            else
            {
                if (Session["sesChangeEmpNo"] != null && Session["sesChangeEmpNo"].ToString().Trim() != string.Empty)
                    ChangeEmpNo(Session["sesChangeEmpNo"].ToString().Trim()); 



                if (DbConn != null && DbConn.DbSource == DBSource.Advantage)
                {
                    //Audit
                    AuditItem newAudit = new AuditItem()
                    {
                        EmpNo = ((EPaySlipToken) this.Session["EPaySlipToken"]).EmpNo,
                        Status = "Fail",
                        Category = "ePaySlip",
                        TheAction = ((LoginToken)Session["LoginToken"]).Page,
                        Trans = ((LoginToken)Session["LoginToken"]).Page,
                        IP = Request.ServerVariables["REMOTE_ADDR"]
                    };
                    if (!adpAudit.Insert(ref DbConn, false, newAudit))
                    {
                        DbConn.CloseConnection();
                        return;
                    }
                }
                ((EPaySlipToken)this.Session["EPaySlipToken"]).Authenticated = string.Empty;
                string pwdLock = string.Empty;

                // Counts failures only when locking is on. The first failure inserts a row, and
                // each later one stores the old count plus one. With WrongPassMax "3" and a stored
                // "2", dAttempt becomes 3, which triggers the message, REJECT and the optional HR
                // mail, and the next page load locks the account.
                if (((EPaySlipToken)this.Session["EPaySlipToken"]).WrongPassMax != "0")
                {
                    IDataReader reader = adpPSTemplate.OpenMainTable(ref DbConn, false,((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo,"PwdLock");

                    while (reader.Read())
                    {
                        pwdLock = reader[0].ToString().Trim();
                    }
                    reader.Close();

                    if (pwdLock == string.Empty)
                    {
                        adpPSTemplate.InsertEditDelMainTable(ref DbConn, false,((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo,"insert");
                    }
                    else
                    {
                        double dAttempt = Convert.ToDouble(pwdLock) + 1;

                        adpPSTemplate.InsertEditDelMainTable(ref DbConn, false,
                            ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo,
                            dAttempt.ToString());

                        if (dAttempt >= Convert.ToDouble(((EPaySlipToken) this.Session["EPaySlipToken"]).WrongPassMax))
                        {
                            MsgBox.MsgPrompt(this,"Exceeded maximum number of tries.Please login again");

                            lblVal.Text = "REJECT";

                            if (((EPaySlipToken)this.Session["EPaySlipToken"]).SendEmailNotificationIfLocked)
                            {
                                if (((EPaySlipToken)this.Session["EPaySlipToken"]).HREmail != "")
                                    adpPSTemplate.SendMailAfterLocked(ref DbConn, ((EPaySlipToken)this.Session["EPaySlipToken"]).HREmail);
                            }
                        }
                    }
                    //End Of Locking Code

                }
            
                // Shown on every failed check, after any lock message.
                MsgBox.MsgPrompt(this, "Invalid Password");
            }

            // Sent after every call that gets past the audit step, whether the password matched or
            // not.
            if (((EPaySlipToken)this.Session["EPaySlipToken"]).SendEmailNotificationBeforeOpenPaySlip)
            {
                if (((EPaySlipToken)this.Session["EPaySlipToken"]).HREmail != "")
                    adpPSTemplate.SendMailBeforeOpenPaySlip(ref DbConn, ((EPaySlipToken)this.Session["EPaySlipToken"]).HREmail);
            }

            CloseDB();
        }

        protected void btnPreview_Click(object sender, EventArgs e)
        {
            EPaySlipToken ept = (EPaySlipToken)this.Session["EPaySlipToken"];

            // Doubles single quotes before ProcessPaySlip reads the text box; ProcessPaySlip
            // undoes this before encrypting.
            txtPassword.Text = txtPassword.Text.Replace("'", "''");

            ((EPaySlipToken)this.Session["EPaySlipToken"]).YearMonthCycle = ddlYearMonthCycle.SelectedValue.Trim();

            // Report type "2" means pay history, and any other choice leaves RptType empty.
            if (ddlReportType.SelectedValue == "2")
                ((EPaySlipToken)this.Session["EPaySlipToken"]).RptType = "2";
            else
                ((EPaySlipToken)this.Session["EPaySlipToken"]).RptType = string.Empty;

            ProcessPaySlip();

            // The client script is chosen by NewPage right after the password check. A NewPage
            // value other than "1" or "0" registers no script.
            if (((EPaySlipToken)this.Session["EPaySlipToken"]).NewPage == "1")
            {
            ((EPaySlipToken)this.Session["EPaySlipToken"]).YearMonthCycle = ddlYearMonthCycle.SelectedValue.Trim();
                this.Page.RegisterStartupScript(string.Empty,
                    "<script language=JavaScript>OpenAttachmentNewWindow()</script> ");
            }
            else
            {
            ((EPaySlipToken)this.Session["EPaySlipToken"]).YearMonthCycle = ddlYearMonthCycle.SelectedValue.Trim();
                if (((EPaySlipToken)this.Session["EPaySlipToken"]).NewPage == "0")
                this.Page.RegisterStartupScript(string.Empty, "<script language=JavaScript>OpenHTML (0)</script> ");
            }

            // After a good password with two-factor on, the turnback string packs the return URL
            // twice, an expiry 10 seconds ahead, the button captions, the TwoFA mode and two empty
            // fields, all separated by "|". It is AES-encrypted twice, and the redirect ends the
            // response, so ShowPdf runs here only when two-factor is off.
            if (ept.Authenticated == "OK")
            {
                {
                    if ((ept.TwoFA == "1") || (ept.TwoFA == "2") || (ept.TwoFA == "3"))
                    {
                        string refreshUrl = "epayslip/paysliplogin.aspx";
                        string buttonNames = "btnLogin:Proceed;btnCancel:Back";

                        DateTime expirationTime = DateTime.Now.AddSeconds(10);
                        string turnbackUrl = string.Format("{0}|{1}|{2:yyyy-MM-dd HH:mm:ss}|{3}|{4}||", refreshUrl, refreshUrl, expirationTime, buttonNames, ept.TwoFA);

                        string sRnd = "e=" + LoginSession.EmpNo + "&c=" + LoginSession.Company + "&f=" + turnbackUrl;

                        sRnd = EncryptUtil.AesEncrypt(sRnd);
                        sRnd = EncryptUtil.AesEncrypt2(sRnd);

                        Response.Redirect("~/TwoFactor.aspx?" + sRnd);
                    }

                    ShowPdf();
                }
            }
            
        }

        /// <summary>
        /// For NewPage "1" or "0" it does nothing. Any other value closes the connection and
        /// redirects to the viewer, ending the response.
        /// </summary>
        private void ShowPdf()
        {
            if (((EPaySlipToken)this.Session["EPaySlipToken"]).NewPage == "1")
            {

            }
            else if (((EPaySlipToken)this.Session["EPaySlipToken"]).NewPage == "0")
            {
            }
            else
            {
                CloseDB();
                Response.Redirect("PaySlipViewer.aspx", true);
            }
        }

        /// <summary>
        /// Opens the payslip only after a successful check: by the OpenHTML(1) script when NewPage
        /// is "1", and otherwise by redirect.
        /// </summary>
        protected void btnPaySlip_Click(object sender, EventArgs e)
        {
            txtPassword.Text = txtPassword.Text.Replace("'", "''");

            ((EPaySlipToken)this.Session["EPaySlipToken"]).YearMonthCycle = ddlYearMonthCycle.SelectedValue.Trim();
            ProcessPaySlip();

            if (((EPaySlipToken)this.Session["EPaySlipToken"]).Authenticated == "OK")
            {
                string attURL = string.Empty;

                if (((EPaySlipToken)this.Session["EPaySlipToken"]).NewPage == "1")
                    this.Page.RegisterStartupScript(string.Empty,
                        "<script language=JavaScript>OpenHTML (1)</script> ");
                else
                    Response.Redirect("PaySlipViewer.aspx", true);
            }
        }

        /// <summary>
        /// Payslip mode needs DbConn opened around it, because its loader does not open it. The
        /// pay-history loader opens its own.
        /// </summary>
        protected void ddlReportType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlReportType.SelectedValue.Trim() == "1")
            {
                OpenDB();
                ViewPaySlipMode();
                CloseDB();
            }
            else
                ViewPayHistorySelectMode();
        }

        /// <summary>
        /// Changes only the token's EmpNo; Page_Load resets it on the next request.
        /// </summary>
        private void ChangeEmpNo(string sEmpNo)
        {
            ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo = sEmpNo.Trim();
        }

        /// <summary>
        /// Walks the even "sesPS" keys 0, 2, ... 2n that LoadDdlCompany filled. A key whose company
        /// code equals the selected company gives its employee number from the key one below, so i
        /// = 0 maps back to sesPS-1, the login's own number. With SelectCompany "2", keys 0, 2 and
        /// 4 are tested.
        /// </summary>
        private void SearchCompany()
        {
            if (((EPaySlipToken)this.Session["EPaySlipToken"]).SelectCompany.ToString() != "0")
            {
                ddlYearMonthCycle.Items.Clear();

                int n = Convert.ToInt16(((EPaySlipToken)this.Session["EPaySlipToken"]).SelectCompany);

                n = n * 2;

                for (int i = 0; i <= n; i += 2)
                {
                    if (i % 2 != 0)
                        i = i + 1;

                    if (Session["sesPS" + i.ToString().Trim()] != null)
                    {
                        if (ddlCompany.SelectedValue == Session["sesPS" + i.ToString().Trim()].ToString().Trim())
                        {
                            int iD = i - 1;
                            {
                                if (((LoginToken) this.Session["LoginToken"]).Page == "View Pay History")
                                {
                                    ChangeEmpNo(Session["sesPS" + iD.ToString().Trim()].ToString().Trim());
                                    LoadDdlYearMonthCyclePayHistory(((EPaySlipToken) this.Session["EPaySlipToken"]).EmpNo);

                                    // Stores the chosen number so that ProcessPaySlip can reapply
                                    // it on the next postback, after Page_Load has reset EmpNo.
                                    this.Session.Add("sesChangeEmpNo", ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo);
                                }
                                else
                                {
                                    ChangeEmpNo(Session["sesPS" + iD.ToString().Trim()].ToString().Trim());
                                    // The payslip-cycle loader needs the connection opened here,
                                    // while the pay-history loader above opens its own.
                                    OpenDB();
                                    LoadDdlYearMonthCycle(((EPaySlipToken) this.Session["EPaySlipToken"]).EmpNo);
                                    CloseDB();

                                    this.Session.Add("sesChangeEmpNo", ((EPaySlipToken)this.Session["EPaySlipToken"]).EmpNo);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Needs the "sesPS" keys from LoadDdlCompany, which runs only on the first load when
        /// SelectCompany is not "0".
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            SearchCompany();
        }
    }
}
