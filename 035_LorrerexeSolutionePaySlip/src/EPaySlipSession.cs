/*
 * Holds the ePaySlip settings read from E_SETUP0 rows of category 'ePaySlip' in an EPaySlipToken,
 * and exposes three of them through static properties that act on the token stored in the ASP.NET
 * session under the key "EPaySlipToken". The token's database constructor fills it in one pass
 * over the query results; any setting without a row keeps its field default. The static accessors
 * depend on a token already being in the session: until then, reads return an empty string and
 * writes are dropped. The navigation code in eSolutionProcess reads PayHistory, HidChangePwd and
 * PwdMtd from here to decide which menu items to show.
 */
using System;
using System.Data;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.ePaySlip
{
    /// <summary>
    /// Every property repeats the same guard: the session entry must be non-null and its ToString()
    /// must be non-empty before it is cast to EPaySlipToken.
    /// </summary>
    public class EPaySlipSession
    {

        public static string HidChangePwd
        {
            get
            {
                // With no token in session the getter returns "", so a caller comparing against
                // "1" or "2" simply sees no match.
                if (HttpContext.Current.Session["EPaySlipToken"] != null && HttpContext.Current.Session["EPaySlipToken"].ToString() != "")
                    return ((EPaySlipToken)HttpContext.Current.Session["EPaySlipToken"]).HidChangePwd;
                else return "";
            }
            set
            {
                // With no token in session the assignment is silently discarded; nothing is
                // created or stored.
                if (HttpContext.Current.Session["EPaySlipToken"] != null && HttpContext.Current.Session["EPaySlipToken"].ToString() != "")
                {
                    ((EPaySlipToken)HttpContext.Current.Session["EPaySlipToken"]).HidChangePwd = value;
                }
            }
        }

        public static string PayHistory
        {
            get
            {
                if (HttpContext.Current.Session["EPaySlipToken"] != null && HttpContext.Current.Session["EPaySlipToken"].ToString() != "")
                    return ((EPaySlipToken)HttpContext.Current.Session["EPaySlipToken"]).PayHistory;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["EPaySlipToken"] != null && HttpContext.Current.Session["EPaySlipToken"].ToString() != "")
                {
                    ((EPaySlipToken)HttpContext.Current.Session["EPaySlipToken"]).PayHistory = value;
                }
            }
        }

        /// <summary>
        /// Reads the token's password-method code, whose field default is "0"; the menu builder
        /// checks it for "2".
        /// </summary>
        public static string PwdMtd
        {
            get
            {
                if (HttpContext.Current.Session["EPaySlipToken"] != null && HttpContext.Current.Session["EPaySlipToken"].ToString() != "")
                    return ((EPaySlipToken)HttpContext.Current.Session["EPaySlipToken"]).PwdMtd;
                else return "";
            }
            set
            {
                if (HttpContext.Current.Session["EPaySlipToken"] != null && HttpContext.Current.Session["EPaySlipToken"].ToString() != "")
                {
                    ((EPaySlipToken)HttpContext.Current.Session["EPaySlipToken"]).PwdMtd = value;
                }
            }
        }


    }

    /// <summary>
    /// Bag of ePaySlip settings kept as strings. The parameterless constructor keeps every default
    /// below, while the DbConnect constructor overwrites each setting that has a matching row.
    /// </summary>
    public class EPaySlipToken
    {

        protected string sNewPage = string.Empty;
        /// <summary>
        /// Non-empty defaults such as this "0" apply whenever the database has no row for the
        /// setting or the query fails.
        /// </summary>
        protected string sPwdMtd = "0";
        protected string sLogo = "logo.jpg";
        protected string sSearchMtd = string.Empty;
        /// <summary>
        /// Width and height are kept as text, so "150" and "100" are strings, not numbers.
        /// </summary>
        protected string sLogoWidth = "150";
        protected string sLogoHeight = "100";
        protected string sPayHistory = string.Empty;
        protected string sYearMonthCycle = string.Empty;
        protected string sEnablePrint = string.Empty;
        protected string sHidDdlReport = string.Empty;
        /// <summary>
        /// Also text: "0" unless a wrong_pass_max row supplies another value.
        /// </summary>
        protected string sWrongPassMax = "0";
        protected string sHaveUrlLink = string.Empty;
        protected string sRptType = string.Empty;
        protected string sDisclaimer = string.Empty;
        /// <summary>
        /// WinId, YearMonthCycle, RptType, EmpNo, JavaAlert and Authenticated are never set by the
        /// database constructor, so they stay empty until assigned through their properties.
        /// </summary>
        protected string sWinId = string.Empty;
        /// <summary>
        /// These two defaults change only through an adobe_reader row, which replaces both at once.
        /// </summary>
        protected string sAdobeReaderUrlText = "Click here to DownLoad Adobe Acrobat Reader";
        protected string sAdobeReaderUrlLink = "http://www.adobe.com/products/acrobat/readstep2.html";
        protected string sSelectCompany = "0";
        protected string sEmpNo = string.Empty;
        protected string sPdfPaySlip = string.Empty;
        protected string sPdfPayHistory = string.Empty;
        protected string sJavaAlert = string.Empty;
        protected string sA4Paper = string.Empty;
        protected string sAuthenticated = string.Empty;
        protected string sForgotPwd = string.Empty;
        protected string sHidPaySlip = string.Empty;
        protected string sHidChangePwd = string.Empty;
        protected string sCheckMonth = string.Empty;
        public string NewPage
        {
            get { return sNewPage; }
            set { sNewPage = value; }
        }

        public string PwdMtd
        {
            get { return sPwdMtd; }
            set { sPwdMtd = value; }
        }

        public string Logo
        {
            get { return sLogo; }
            set { sLogo = value; }
        }

        public string SearchMtd
        {
            get { return sSearchMtd; }
            set { sSearchMtd = value; }
        }

        public string LogoWidth
        {
            get { return sLogoWidth; }
            set { sLogoWidth = value; }
        }

        public string LogoHeight
        {
            get { return sLogoHeight; }
            set { sLogoHeight = value; }
        }

        public string PayHistory
        {
            get { return sPayHistory; }
            set { sPayHistory = value; }
        }

        public string YearMonthCycle
        {
            get { return sYearMonthCycle; }
            set { sYearMonthCycle = value; }
        }

        public string EnablePrint
        {
            get { return sEnablePrint; }
            set { sEnablePrint = value; }
        }

        public string HidDdlReport
        {
            get { return sHidDdlReport; }
            set { sHidDdlReport = value; }
        }

        public string WrongPassMax
        {
            get { return sWrongPassMax; }
            set { sWrongPassMax = value; }
        }

        public string HaveUrlLink
        {
            get { return sHaveUrlLink; }
            set { sHaveUrlLink = value; }
        }

        public string RptType
        {
            get { return sRptType; }
            set { sRptType = value; }
        }

        public string Disclaimer
        {
            get { return sDisclaimer; }
            set { sDisclaimer = value; }
        }

        public string WinId
        {
            get { return sWinId; }
            set { sWinId = value; }
        }

        public string AdobeReaderUrlText
        {
            get { return sAdobeReaderUrlText; }
            set { sAdobeReaderUrlText = value; }
        }

        public string AdobeReaderUrlLink
        {
            get { return sAdobeReaderUrlLink; }
            set { sAdobeReaderUrlLink = value; }
        }
        public string SelectCompany
        {
            get { return sSelectCompany; }
            set { sSelectCompany = value; }
        }

        public string EmpNo
        {
            get { return sEmpNo; }
            set { sEmpNo = value; }
        }

        public string PdfPaySlip
        {
            get { return sPdfPaySlip; }
            set { sPdfPaySlip = value; }
        }

        public string PdfPayHistory
        {
            get { return sPdfPayHistory; }
            set { sPdfPayHistory = value; }
        }

        public string JavaAlert
        {
            get { return sJavaAlert; }
            set { sJavaAlert = value; }
        }

        public string A4Paper
        {
            get { return sA4Paper; }
            set { sA4Paper = value; }
        }

        public string Authenticated
        {
            get { return sAuthenticated; }
            set { sAuthenticated = value; }
        }

        public string ForgotPwd
        {
            get { return sForgotPwd; }
            set { sForgotPwd = value; }
        }

        public string HidPaySlip
        {
            get { return sHidPaySlip; }
            set { sHidPaySlip = value; }
        }

        public string HidChangePwd
        {
            get { return sHidChangePwd; }
            set { sHidChangePwd = value; }
        }

        public string CheckMonth
        {
            get { return sCheckMonth; }
            set { sCheckMonth = value; }
        }

        //new add, RF:2012/03/02
        public string ForceChangePwd { get; set; }

        /// <summary>
        /// Unlike the string fields, these auto-properties start as null, not empty, when their row
        /// is missing.
        /// </summary>
        public string ChangPwdAfterReset { get; set; }
        public string TwoFA { get; set; }
        //end

        //ESS header email notification
        public string HREmail { get; set; }
        /// <summary>
        /// Both flags default to false, and each uses its own truth marker when loaded: "T" for
        /// locking and "1" for opening.
        /// </summary>
        public Boolean SendEmailNotificationIfLocked { get; set; }
        public Boolean SendEmailNotificationBeforeOpenPaySlip { get; set; }
        //==============================

        public EPaySlipToken()
        {

        }

        /// <summary>
        /// Runs the settings query through DbConn. If FillReader reports failure, only the
        /// connection is closed and all defaults remain; otherwise each row is matched by its PARAM
        /// name.
        /// </summary>
        public EPaySlipToken(ref DbConnect DbConn)
        {
            //get parameter from table[E_SETUP]'
            string sSQLCmd = "select PARAM,VALUE,MEMO from E_SETUP0 where CATEGORY = 'ePaySlip'";
            System.Data.IDataReader sdr = null;
            bool bResult = DbConn.FillReader(sSQLCmd, false, ref sdr);
            if (!bResult)
            {
                DbConn.CloseConnection();
            }
            else
            {
                // Column 0 is PARAM, 1 is VALUE and 2 is MEMO. Names are trimmed and then compared
                // exactly, case included, so "Logo" matches nothing. Unknown names are ignored,
                // and if a name appears twice the later row wins. Example: a row ("logo_width", "
                // 200 ") sets LogoWidth to "200".
                while (sdr.Read())
                {
                    //New add', RF:2014/10/14'
                    if (sdr.GetValue(0).ToString().Trim() == "notify_when_locked") 
                        this.SendEmailNotificationIfLocked = (sdr.GetValue(1).ToString().Trim() == "T") ? true : false;
                    if (sdr.GetValue(0).ToString().Trim() == "notify_before_open")
                        this.SendEmailNotificationBeforeOpenPaySlip = (sdr.GetValue(1).ToString().Trim() == "1") ? true : false;
                    if (sdr.GetValue(0).ToString().Trim() == "hr_email")
                        this.HREmail = sdr.GetValue(1).ToString().Trim();

                    if (sdr.GetValue(0).ToString().Trim() == "new_page") NewPage = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "pwd_mtd") PwdMtd = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "logo") Logo = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "search_mtd") SearchMtd = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "logo_width") LogoWidth = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "logo_height") LogoHeight = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "pay_history") PayHistory = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "enable_print") EnablePrint = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "hid_ddlreport") HidDdlReport = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "wrong_pass_max") WrongPassMax = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "have_url_link") HaveUrlLink = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "disclaimer") Disclaimer = sdr.GetValue(1).ToString().Trim();
                    // This is the one setting that uses MEMO: VALUE becomes the link text and MEMO
                    // becomes the link target.
                    if (sdr.GetValue(0).ToString().Trim() == "adobe_reader")
                    {
                        AdobeReaderUrlText = sdr.GetValue(1).ToString().Trim();
                        AdobeReaderUrlLink = sdr.GetValue(2).ToString().Trim();
                    }
                    if (sdr.GetValue(0).ToString().Trim() == "select_company") SelectCompany = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "pdf_payslip") PdfPaySlip = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "pdf_payhistory") PdfPayHistory = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "a4_paper") A4Paper = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "forgot_pwd") ForgotPwd = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "hid_payslip") HidPaySlip = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "hid_changepwd") HidChangePwd = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "check_month") CheckMonth = sdr.GetValue(1).ToString().Trim();
                    
                    //new add, RF: 2012/03/02
                    if (sdr.GetValue(0).ToString().Trim() == "changepwd_afterreset") ChangPwdAfterReset = sdr.GetValue(1).ToString().Trim();
                    if (sdr.GetValue(0).ToString().Trim() == "force_changepwd") ForceChangePwd = sdr.GetValue(1).ToString().Trim();

                    //new add, RF: 2014/10/31
                    if (sdr.GetValue(0).ToString().Trim() == "2fa") TwoFA = sdr.GetValue(1).ToString().Trim();
                }
                // The reader is closed only on this success branch.
                sdr.Close();
            }
        }
    }
}
