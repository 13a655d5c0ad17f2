/*
 * Builds the top-level application menu from enabled rows of the E_SETUP0 table and records the
 * user's choice in the login session. On the first request Page_Load calls LoadMenuItem, which
 * turns each recognised PARAM key into a MenuItem: its Value is the key and its caption is the
 * MEMO column or a built-in default name. A System Setup item is then appended for the ADMIN or
 * ADMINISTRATOR employee number. A click stores the item's value in LoginSession.EApplication,
 * sets module, page and target values for some applications, and reloads the parent window. On
 * every request SetSelectedMenu highlights the item whose value matches LoginSession.EApplication.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.DataUtil;


namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// Derives from UserControl, so the Session, IsPostBack and Page members used below come from
    /// the hosting page.
    /// </summary>
    public class ApplicationMenu : System.Web.UI.UserControl
    {
        #region .Member Field.

        /// <summary>
        /// Filled by LoadMenuItem; SetSelectedMenu and the startup-application check read only its
        /// top-level Items.
        /// </summary>
        protected Menu mnuApplication;

        /// <summary>
        /// "1" (the default) makes LoadMenuItem clear the menu and rebuild it from the database;
        /// any other value keeps the items already declared on the menu and only appends the admin
        /// item.
        /// </summary>
        private string sLoadDynamicItem = "1";

        #endregion

        #region .Properties.

        /// <summary>
        /// As a public property it can be set as an attribute on the control tag; it must be set
        /// before Page_Load, where the menu is built.
        /// </summary>
        public string LoadDynamicItem
        {
            get { return sLoadDynamicItem; }
            set { sLoadDynamicItem = value; }
        }

        #endregion

        #region .Event.
        /// <summary>
        /// The menu is loaded on the first request only. On postbacks it is not rebuilt, but the
        /// selection is reapplied on every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Items are built only when the menu reports Visible; Visible is also false when a
                // parent control is hidden, and then the menu keeps its declared items.
                if (mnuApplication.Visible )
                {
                    LoadMenuItem();
                    mnuApplication.Visible = true;
                }
            }
            // Runs after LoadMenuItem, so a freshly built menu also gets its selection on the
            // first request.
            SetSelectedMenu();
        }

        protected void mnuApplication_MenuItemClick(object sender, MenuEventArgs e)
        {
            // GoTo is cleared first so that values with no case below, and the cases that don't
            // set it (eLeave, eProject, eFAQ), leave it empty rather than keeping the previous
            // target.
            LoginSession.GoTo = string .Empty;
            // Stored before the switch; after the reload, SetSelectedMenu matches this value
            // against the item values to highlight the clicked item.
            LoginSession.EApplication = e.Item.Value;
            // Matching here is case-sensitive, unlike in SetSelectedMenu, so an item whose Value
            // is stored as "EHR" matches none of these cases.
            switch (e.Item.Value)
            {
                case "eOrgChart":
                    LoginSession.Module = "eOrgChart";
                    LoginSession.Page = "Organisation Chart"; 
                    LoginSession.GoTo = "Sys-OrgChart";
                    break;
                case "eLeave":
                    break;
                case "eAppraisal":
                    // Uses the same upper-cased ADMIN/ADMINISTRATOR test that LoadMenuItem uses to
                    // add System Setup; those users get the grade group setup page, all others the
                    // process form.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
                    {
                        LoginSession.EAppraisalAccess = "admin";
                        LoginSession.Module = "Administrator";
                        LoginSession.Page = "Grade Group Setup";
                        LoginSession.GoTo = "Appr-GradeGroup";
                    }
                    else
                    {
                        LoginSession.EAppraisalAccess = "emp";
                        LoginSession.Module = "Employee";
                        LoginSession.Page = "Process Form";
                        LoginSession.GoTo = "Appr-Form";
                        // When the LableSupProcessForm token has a non-empty value, it replaces
                        // the default "Process Form" page title.
                        if (!string.IsNullOrEmpty ( eAppraisalUtil.GetTokenValue("LableSupProcessForm")))
                            LoginSession.Page = eAppraisalUtil.GetTokenValue("LableSupProcessForm");
                    }
                    break;
                case "eHR":
                    // For eHR the session setup is passed to ModuleUtil with the name
                    // Lorrerex.eSolution.eHR; nothing else is set here.
                    ModuleUtil.Process_UserControl_ApplicationMenu_MenuItemClick("Lorrerex.eSolution.eHR");
                    break;
                case "eProject":
                    // eProject stores "0" under the sesCoordinate session key and sets no module,
                    // page or target.
                    Session.Add("sesCoordinate", "0");
                    break;
                case "eFAQ":
                    break;
                case "eCRM":
                    LoginSession.Module = "Employee";
                    LoginSession.Page = "Technical Support";
                    // The target carries the query string entry=0 along with the page key.
                    LoginSession.GoTo = "Inv-ViewInvoice?entry=0";
                    break;
            }
            // Reloading the parent window starts a new request, so the updated session values and
            // the selection take effect; the key "refresh" registers the script once per response.
            this.Page.RegisterClientScriptBlock("refresh", "<script>window.parent.location.reload();</script>");
        }

        #endregion

        #region .Method.

        /// <summary>
        /// Compares ignoring case and selects the first top-level item whose Value equals
        /// LoginSession.EApplication, then stops. Child items are not searched, and nothing is
        /// selected when no item matches. EApplication must be non-null for ToUpper.
        /// </summary>
        protected void SetSelectedMenu()
        {
            foreach(MenuItem i in mnuApplication.Items)
            {
                if(LoginSession.EApplication.ToUpper()==i.Value.ToUpper())
                {
                    i.Selected=true;
                    break;
                }
            }
        }

        public void LoadMenuItem()
        {
            string sEmpNo;
            bool found;
            if (sLoadDynamicItem == "1")
            {
                // The menu is cleared before the query runs, so a failed query leaves it empty.
                mnuApplication.Items.Clear();
                // This array is filled but never read. Rows beyond its 20 slots are not stored in
                // it.
                string[] item = new string[20];
                DbConnect dbconn = new DbConnect();
                // Session["DbToken"] must hold a DbToken; the cast fails for a value of another
                // type.
                dbconn.OpenConnection((DbToken)Session["DbToken"]);
                // Only System rows flagged VALUE = 'T' are read, and SORT_ORDER becomes the menu
                // order; column 0 (PARAM) is the item key and column 1 (MEMO) its caption.
                string sSql = "select PARAM,MEMO,VALUE from E_SETUP0 where CATEGORY = 'System' and VALUE = 'T' order by SORT_ORDER";
                IDataReader rs = null;
                bool b = dbconn.FillReader(sSql, false, ref rs);

                // On failure the error is shown, the connection closed and the method returns
                // early, so the admin item and the startup check below are skipped too.
                if (b == false)
                {
                    MsgBox.ErrPrompt(this.Page, dbconn.ErrMsg);
                    dbconn.CloseConnection();
                    return;
                }
                int intNum = 0;
                string strTemp = string.Empty;
                while (rs.Read())
                {
                    // The upper-cased key selects the case, while the item's Value keeps the
                    // trimmed key in its stored casing.
                    string s = rs.GetValue(0).ToString().Trim().ToUpper();
                    // Rows with a blank PARAM are skipped and do not advance intNum.
                    if (!String.IsNullOrEmpty(rs.GetValue(0).ToString().Trim()))
                    {
                        if (intNum < item.Length)
                            item[intNum] = rs.GetValue(1).ToString().Trim();
                        // An item is created for each non-blank row, but only keys listed in the
                        // switch add it to the menu; rows with other keys are dropped.
                        MenuItem newMenu = new MenuItem(rs.GetValue(1).ToString().Trim());
                        newMenu.Value = rs.GetValue(0).ToString().Trim();

                        // Each case uses MEMO as the caption and falls back to a fixed name when
                        // MEMO is blank; for example, an EPAYSLIP row with an empty MEMO shows
                        // "ePayslip".
                        switch (s)
                        {
                            case "EHR":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eHR" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                // strTemp records that an EHR row has been seen, which the
                                // EEMPLOYEE case checks.
                                strTemp = "eHR";
                                break;
                            case "EEMPLOYEE":
                                // EEMPLOYEE is added only when no EHR row came before it in
                                // SORT_ORDER. With EHR sorted first, only eHR shows; with
                                // EEMPLOYEE sorted first, both show.
                                if (String.IsNullOrEmpty(strTemp))
                                {
                                    newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eEmployee" : rs.GetValue(1).ToString().Trim();
                                    mnuApplication.Items.Add(newMenu);
                                }
                                break;
                            case "EAPPRAISAL":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eAppraisal" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "ELEAVE":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eLeave" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EPROJECT":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eProject" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            // ASPEBOOKING and EWHITEBOX share the fallback caption eWhiteBox but
                            // keep their own keys as Values.
                            case "ASPEBOOKING":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eWhiteBox" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EWHITEBOX":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eWhiteBox" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EINVOICE":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eInvoice" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "ETICKET":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eTicket" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "ECUSTOMER":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eCustomer" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EJOB":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eJob" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "ECASUALLABOR":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eCasualLabor" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;

                            // ECLAIM and ETRAVEL share the eClaim fallback caption; each keeps its
                            // own key as Value, and that key is what the click handler and
                            // SetSelectedMenu see.
                            case "ECLAIM":
                            case "ETRAVEL":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eClaim" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EDUTYROSTER":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eDutyRoster" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "ERECRUIT":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eRecruit" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "ETIMECLOCK":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eTimeClock" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "ESHARING":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eSharing" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EPAYSLIP":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "ePayslip" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EIRAS":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eIras" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "ETRAINING":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eTraining" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EFAQ":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eFAQ" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EORGCHART":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eOrgChart" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "ECASUALLABOUR":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eCasualLabour" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EMEALTRACKING":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eMealTracking" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                                case "EPAYROLL":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "ePayroll" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "EFLOW":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eFlow" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                            case "ECRM":
                                newMenu.Text = String.IsNullOrEmpty(rs.GetValue(1).ToString().Trim()) ? "eCRM" : rs.GetValue(1).ToString().Trim();
                                mnuApplication.Items.Add(newMenu);
                                break;
                        }
                        // Counts every non-blank row, whether or not it produced a menu item.
                        intNum++;
                    }
                }
                dbconn.CloseConnection();
            }

            // EmpNo must be non-null here; it is upper-cased once for the admin test below.
            sEmpNo = LoginSession.EmpNo.ToUpper();

            #region system setup
            // Runs in both modes. When LoadDynamicItem is not "1" the menu was not cleared, so
            // this item is appended after the items already on it.
            if (sEmpNo == "ADMIN" || sEmpNo == "ADMINISTRATOR")
            {
                MenuItem newMenu10 = new MenuItem("System Setup");
                // With no NavigateUrl the item posts back and raises MenuItemClick. Its value
                // SystemSetup has no case there, so a click only sets EApplication and reloads.
                newMenu10.NavigateUrl = "";
                newMenu10.Value = "SystemSetup";
                newMenu10.Text = "System Setup";
                newMenu10.Target = "";
                mnuApplication.Items.Add(newMenu10);
            }
            #endregion
            found = true;
            // Looks for an item whose Value equals the trimmed StartEApplication app setting,
            // ignoring case; a blank or missing setting matches nothing.
            foreach (MenuItem i in mnuApplication.Items)
            {
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["StartEApplication"]))
                {
                    if (ConfigurationManager.AppSettings["StartEApplication"].Trim().ToUpper() == i.Value.ToUpper())
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (found == false)
            {
                MenuItem newMenu11 = new MenuItem(ConfigurationManager.AppSettings["StartEApplication"].Trim());
                newMenu11.Value = ConfigurationManager.AppSettings["StartEApplication"].Trim();
                newMenu11.Text = ConfigurationManager.AppSettings["StartEApplication"].Trim();
                mnuApplication.Items.Add(newMenu11);
            }
        }

        #endregion

    }
}
