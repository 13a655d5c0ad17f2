/*
 * Builds the left navigation frame: a dropdown of the applications this user may open, and the
 * menu of the picked one as collapsible panels, each holding a tree of links that open in
 * "mainframe". On first load the page checks for a forced password change, fills and sorts the
 * dropdown from System/T settings rows, and builds panels from the module's menu file data set
 * with BuildMenu. ShowHideMenu then applies per-module visibility and rename actions through
 * SetupMenu, which finds panels in dvMenu by "module_role" IDs and nodes by tag. Newer modules
 * also get database role profiles. Row-level rights for an application come from query conditions
 * read from the QUERY or REPORTMAIN tables.
 */
namespace Lorrerex.eSolution
{
  using System;
  using System.IO;
  using System.Configuration;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using System.Data;
  using System.Data.SqlClient;
  using System.Web;
  using System.Web.SessionState;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  using System.Xml.Xsl;
  using Infragistics.WebUI.UltraWebNavigator;
  using Infragistics.WebUI.UltraWebGrid;
  using Infragistics.WebUI.Misc;
  using Lorrerex.eSolution.Class;
  using Lorrerex.eSolution.Adapter;
  using Lorrerex.DbUtil;
  using Lorrerex.DataUtil;
  using Lorrerex.WebUtil;
  using AjaxPro;
  public partial class LeftNew : BasePage
  {
    /// <summary>
    /// Default left frame width, kept as text. Page_Load replaces it only when the LeftFrameWidth
    /// app setting is present and non-empty.
    /// </summary>
    protected string sLeftFrameWidth = "240";
    /// <summary>
    /// One parameter adapter serves both settings reads: the System/T application rows in
    /// GetApplicationTable and the Menu rows in GetCustomMenuTable.
    /// </summary>
    private ParameterAdapter adpMiscSetting = new ParameterAdapter();
    /// <summary>
    /// Holds "TRUE" or "FALSE" in upper case. Page_Load overwrites it from VersionUtil.IsNewEClaim
    /// only when the session's claim run name is ECLAIM; otherwise the default stays.
    /// </summary>
    protected string sIsNewClaim = "FALSE";
    protected string sHighlightMenu = "1";
    #region Public Properties
    public string LeftFrameWidth
    {
      get { return sLeftFrameWidth; }
      set { sLeftFrameWidth = value; }
    }
    public string IsNewClaim
    {
      get { return sIsNewClaim; }
      set { sIsNewClaim = value; }
    }
    public string HighlightMenu
    {
      get { return sHighlightMenu; }
      set { sHighlightMenu = value; }
    }
    public string BgColor
    {
      get {
        string bgColor = string.Empty;
        // The SolutionTheme app setting wins over the page theme. The match is case-insensitive
        // because of ToUpper, so "BlueSea" gives #ADD8E6, and any unlisted theme falls to the grey
        // #E5E5E5.
        string theme = ConfigurationManager.AppSettings["SolutionTheme"] ?? Page.Theme;
        switch (theme.ToUpper())
        {
          case "ORANGETREE":
            bgColor = "#FFCC66";
            break;

          case "BLUESEA":
            bgColor = "#ADD8E6";
            break;

          case "GREENLEAF":
            bgColor = "#90EE90";
            break;

          case "REDAPPLE":
            bgColor = "#FC9A9A";
            break;

          default:
            bgColor = "#E5E5E5";
            break;
        }

        return bgColor;
      }
    }
    /// <summary>
    /// Reports "0" whatever the session holds, while the delay below is read from the session.
    /// </summary>
    public string LeftAutoHide
    {
      get { return "0"; }
    }
    public string LeftAutoHideSec
    {
      get { return LoginSession.LeftAutoHideSec; }
    }
    #endregion Public Properties

    #region Event
    protected void Page_Load(object sender, EventArgs e)
    {
      // Both checks are needed. A missing key yields null, and an empty value would blank the
      // width, so in either case the default "240" is kept.
      if (ConfigurationManager.AppSettings["LeftFrameWidth"] != null)
        if (ConfigurationManager.AppSettings["LeftFrameWidth"].ToString() != "")
          sLeftFrameWidth = ConfigurationManager.AppSettings["LeftFrameWidth"].ToString();

      if (LoginSession.RuneClaim.Equals("ECLAIM", StringComparison.CurrentCultureIgnoreCase))
        IsNewClaim = VersionUtil.IsNewEClaim.ToString().ToUpper();

      // Copied from the session on every request, postbacks included, so the highlight setting
      // follows the session rather than view state.
      HighlightMenu = LoginSession.HighlightMenu;

      // Postbacks skip this block. The dropdown's SelectedIndexChanged handler is what rebuilds
      // the menu for a newly picked application.
      if (!Page.IsPostBack)
      {
        // When a password change is due, returning here leaves dvMenu empty and the dropdown
        // hidden, so only the change-password route set up by IsNeedChangePassword is offered.
        if (IsNeedChangePassword())
        {
          return;
        }

        InitControl();

        // Binding must run before the module is read below. It selects the session's application
        // in the dropdown and returns that row's SETTING1 value, which BuildMenu uses as its
        // custom key.
        string apiName = BindApplicationDropdownList();

        // eEmployee shares the eHR menu. A selected "eEmployee", in any case, builds the "eHR"
        // menu; every other value passes through with its case unchanged.
        string module = ddlApplication.SelectedValue.ToUpper() == "EEMPLOYEE" ? "eHR" : ddlApplication.SelectedValue;
       
            BuildMenu(module, dvMenu, apiName);


        // ShowHideMenu edits the panels BuildMenu has just added to dvMenu, so it must come
        // second.
        ShowHideMenu();
      }
    }

    private void InitControl()
    {
      // Hides the left arrow cell only when the session's index page is exactly "Indexer.aspx".
      // The comparison is case-sensitive.
      if (LoginSession.IndexPage == "Indexer.aspx")
      {
        tdArrowLeft.Visible = false;
      }
    }
    #endregion
    #region Function
    /// <summary>
    /// Fills ddlApplication in stages, and each stage can add or remove items. The stages are:
    /// settings rows filtered by config and per-module rules, the applicant override, the start
    /// application, the payroll-login removals, and the admin System Setup entry. It then sorts the
    /// list, selects the session application (or the query-string one), and returns the SETTING1
    /// value of the selected settings row.
    /// </summary>
    private string BindApplicationDropdownList()
    {
      DataTable dtApp = GetApplicationTable();

      if (dtApp != null && dtApp.Rows.Count > 0)
      {
        // Declared outside the loop but reset to true for each row that survives the disable
        // check. The module branches below can only turn it off again, apart from eHR, eMeal,
        // eUniform and ePayroll, which decide it themselves.
        bool isShowMenu = false;
        foreach (DataRow drApp in dtApp.Rows)
        {
          // disable application
          if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["DisableEApplication"]))
          {
            // A row is skipped when its PARAM appears anywhere inside the setting text, ignoring
            // case. For example, a setting of "eClaim" also skips a row whose PARAM is "Claim",
            // because "ECLAIM" contains "CLAIM".
            if (ConfigurationManager.AppSettings["DisableEApplication"].ToTrim().ToUpper().Contains(drApp["PARAM"].ToTrim().ToUpper()))
              continue;
          }

          isShowMenu = true;
          string apiName = drApp["PARAM"].ToString().Trim();
          string showApiName = drApp["PARAM"].ToString().Trim();
          // PARAM stays the item value. The display text becomes MEMO when MEMO is non-blank, for
          // example value "eLeave" shown as its MEMO caption.
          if (!string.IsNullOrEmpty(drApp["MEMO"].ToString().Trim())) showApiName = drApp["MEMO"].ToString().Trim();

          // Premission for model row level
          string queryCode = drApp["SUB_CATEGORY"].ToString().Trim();
          bool isView = true;
          // A blank SUB_CATEGORY means no row-level check. Otherwise ADMIN and ADMINISTRATOR skip
          // the check (case-insensitive) and every other employee goes through IsView with that
          // query code.
          if (!string.IsNullOrEmpty(queryCode))
          {
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
            { }
            else
            {
              isView = IsView(queryCode, LoginSession.EmpNo);
            }
          }

          // eHR and eEmployee rows both become a single "eHR" item. It is shown only when the
          // session has an HR or employee run name, and the FindByValue check below stops the
          // second of the two rows from adding a duplicate.
          if (apiName == "eHR" || apiName == "eEmployee")
          {
            isShowMenu = false;
            if (!string.IsNullOrEmpty(LoginSession.RuneHR) || !string.IsNullOrEmpty(LoginSession.RuneEmployee))
            {
              apiName = "eHR";
              if (!string.IsNullOrEmpty(eHRUtil.GetTokenValue("ShowHRMenu")))
              {
                // Only read when ShowHRMenu is non-empty. True shows the HR run name; false falls
                // to ShowEmpProfMenu, and if that is also false the settings caption stays.
                // Convert.ToBoolean needs "True" or "False" text here.
                if (Convert.ToBoolean(eHRUtil.GetTokenValue("ShowHRMenu")))
                  showApiName = LoginSession.RuneHR;
                else if (Convert.ToBoolean(eHRUtil.GetTokenValue("ShowEmpProfMenu")))
                {
                  showApiName = LoginSession.RuneEmployee;
                }
              }

              if (ddlApplication.Items.FindByValue(apiName) == null)
                isShowMenu = true;
            }
          }
          else if (apiName == "eTimeClock" || apiName == "eAttendance")
          {
            // Without an ETimeClockToken in session the item stays shown. With one, it is hidden
            // only when both token values say the employee is denied and the access level is
            // Employee.
            if (Session["ETimeClockToken"] != null)
            {
              if (eTimeClockUtil.GetTokenValue("EmpAccessDenied") == "1" && eTimeClockUtil.GetTokenValue("Access") == "Employee") isShowMenu = false;
            }
          }
          else if (apiName == "RPeAppraisal" || apiName == "CGIeAddress" || apiName == "CGIePayslip" || apiName == "CGIeIRAS")
          {
            // These four applications are hidden from the ADMIN and ADMINISTRATOR accounts and
            // shown to everyone else.
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR") isShowMenu = false;
          }
          else if (apiName == "eMeal" || apiName == "eUniform")
          {
            isShowMenu = false;
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
            {
              isShowMenu = true;
            }
            else
            {
              // The token holds a comma-separated list of employee numbers allowed to see the
              // module. Entries are compared exactly as split, with no trimming and no case
              // folding, so "E1,E2" matches E2 but "E1, E2" does not.
              string[] arrViewableEmpNo;
              if (apiName == "eMeal")
                arrViewableEmpNo = eMealTrackingUtil.GetTokenValue("EmployeeViewReport").Split(',');
              else
                arrViewableEmpNo = eUniformUtil.GetTokenValue("EmployeeViewReport").Split(',');
              foreach (string strEmpNo in arrViewableEmpNo)
              {
                if (!isShowMenu && LoginSession.EmpNo == strEmpNo)
                  isShowMenu = true;
              }
            }
          }
          else if (apiName == "ePayroll")
          {

            isShowMenu = false;
            // Shown only when the payroll token carries a non-empty security group id.
            if (ePayrollUtil.GetTokenValue("SGroupId") != "")
              isShowMenu = true;
          }

          // Both must hold. The per-module rule sets isShowMenu, and the row-level query check
          // sets isView.
          if (isShowMenu & isView)
            ddlApplication.Items.Add(new ListItem(showApiName, apiName));
        }
      }

      // An applicant sees only eRecruit. The list is cleared and the session application forced,
      // but the steps below can still append the start application or System Setup.
      if (LoginSession.ERecruitAccess == "Applicant")
      {
        LoginSession.EApplication = "eRecruit";

        ddlApplication.Items.Clear();
        ddlApplication.Items.Add("eRecruit");
      }

      // A company-specific "<Company>-StartEApplication" key replaces the global StartEApplication
      // key. Whichever is used is appended only when its value is not already an item, with text
      // equal to value.
      if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings[LoginSession.Company + "-StartEApplication"]))
      {
        if (ddlApplication.Items.FindByValue(ConfigurationManager.AppSettings[LoginSession.Company + "-StartEApplication"]) == null)
          ddlApplication.Items.Add(ConfigurationManager.AppSettings[LoginSession.Company + "-StartEApplication"]);
      }
      else if (ddlApplication.Items.FindByValue(ConfigurationManager.AppSettings["StartEApplication"]) == null)
        ddlApplication.Items.Add(ConfigurationManager.AppSettings["StartEApplication"]);

      // For payroll-user logins, ePaySlip is removed outright. Each later module is removed unless
      // the matching profile-admin flag is "1".
      if (LoginSession.PayrollEntity.IsUserLogin == "1")
      {
        var itmRemove = ddlApplication.Items.FindByValue("ePaySlip");
        if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);

        if (LoginSession.IsProfileAdmin == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("eLeave");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        if (LoginSession.IsProfileAdminOfeHR == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("eHR");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        if (LoginSession.IsProfileAdminOfHris == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("Hris");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        if (LoginSession.IsProfileAdminOfRecruit == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("Recruit");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        if (LoginSession.IsProfileAdminOfeClaim == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("eClaim");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        if (LoginSession.IsProfileAdminOfClaim == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("Claim");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        if (LoginSession.IsProfileAdminOfeTransfer == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("eTransfer");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        if (LoginSession.IsProfileAdminOfTimeSheet == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("TimeSheet");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        if (LoginSession.IsProfileAdminOfCasualLabour == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("CasualLabour");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        if (LoginSession.IsProfileAdminOfJobSheet == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("JobSheet");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        // Both branches remove Allocation, so for payroll-user logins it leaves the list whatever
        // IsProfileAdminOfAllocation holds.
        if (LoginSession.IsProfileAdminOfAllocation == "1")
        {
          itmRemove = ddlApplication.Items.FindByValue("Allocation");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("Allocation");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }

        if (LoginSession.IsProfileAdminOfeTraining == "1")
        { }
        else
        {
          itmRemove = ddlApplication.Items.FindByValue("eTraining");
          if (itmRemove != null) ddlApplication.Items.Remove(itmRemove);
        }
      }

      // Admin accounts get a "System Setup" item whose value is set to "SystemSetup", and the
      // dropdown is hidden only when UserAdmSetup is "1". For other users the dropdown is hidden
      // once the list has one item or none.
      if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
      {
        ddlApplication.Items.Add("System Setup");
        ddlApplication.Items[ddlApplication.Items.Count - 1].Value = "SystemSetup";

        if (LoginSession.UserAdmSetup == "1")
          ddlApplication.Visible = false;
      }
      else if (ddlApplication.Items.Count <= 1) ddlApplication.Visible = false;
      // Sorting rebuilds every item, so it must run before the selection below or the selection
      // would be lost. It also moves System Setup from the end to its alphabetical place among the
      // plain names.
      SortApplicationDropdownList();
      string sEApplication = LoginSession.EApplication;

      // If the session application is not in the list, it is appended with text equal to value and
      // selected. This keeps SelectedValue equal to the session application, which BuildMenu and
      // ShowHideMenu depend on.
      if (ddlApplication.Items.FindByValue(sEApplication) != null)
      {
        ddlApplication.Items.FindByValue(sEApplication).Selected = true;
      }
      else
      {
        ListItem item = new ListItem(sEApplication, sEApplication);
        ddlApplication.Items.Add(item);
        // A DropDownList may have only one selected item at render, so any earlier selection is
        // cleared first.
        ddlApplication.ClearSelection();
        item.Selected = true;
      }

      // An "application" query value switches the selection only when it differs from the session
      // and exists in the list. Unknown values are ignored and the session value stays.
      if (!string.IsNullOrEmpty(Request.QueryString["application"]))
      {
        string sApplication = Request.QueryString["application"];
        if (LoginSession.EApplication != sApplication && ddlApplication.Items.FindByValue(sApplication) != null)
        {
          LoginSession.EApplication = sApplication;
          // The sign-in token's module is kept in step with the session application when that
          // token exists.
          if (Session["SignInToken"] != null)
            (Session["SignInToken"] as Lorrerex.Solution.Shared.Tokens.SignInToken).Module = sApplication;
          ddlApplication.ClearSelection();
          ddlApplication.Items.FindByValue(sApplication).Selected = true;
        }
      }

      // Returns the SETTING1 of the settings row whose PARAM matches the selection. It stays empty
      // when the column is absent or no row matches, as for SystemSetup.
      string sApiName = "";
      if (dtApp.Columns.Contains("SETTING1"))
      {
        foreach (DataRow drApp in dtApp.Rows)
        {
          if (ddlApplication.SelectedValue == drApp["PARAM"].ToString().Trim())
          {
            sApiName = drApp["SETTING1"].ToString().Trim();
            break;
          }
        }
      }

      return sApiName;
    }

    /// <summary>
    /// Reorders items by display text into three groups, each sorted: plain names first, then texts
    /// containing "ASP", then texts containing "CGI", ignoring case. For example, eLeave, ASPeHR,
    /// CGIePayslip, eClaim becomes eClaim, eLeave, ASPeHR, CGIePayslip.
    /// </summary>
    private void SortApplicationDropdownList()
    {
      ArrayList arrPrefix = new ArrayList();
      ArrayList arrASP = new ArrayList();
      ArrayList arrCGI = new ArrayList();
      ArrayList arrPrefixValue = new ArrayList();
      ArrayList arrASPValue = new ArrayList();
      ArrayList arrCGIValue = new ArrayList();

      foreach (ListItem item in ddlApplication.Items)
      {
        // ASP is tested first, so a text containing both ASP and CGI lands in the ASP group.
        if (item.Text.ToUpper().Contains("ASP"))
        {
          arrASP.Add(item.Text);
        }
        else if (item.Text.ToUpper().Contains("CGI"))
        {
          arrCGI.Add(item.Text);
        }
        else
        {
          arrPrefix.Add(item.Text);
        }
      }

      arrPrefix.Sort();
      arrASP.Sort();
      arrCGI.Sort();

      // Values are recovered by text after sorting. When two items share a text, both take the
      // value of the first item found with that text.
      foreach (object item in arrASP)
      {
        string strValue = ddlApplication.Items.FindByText(item.ToString()).Value;
        arrASPValue.Add(strValue);
      }

      foreach (object item in arrCGI)
      {
        string strValue = ddlApplication.Items.FindByText(item.ToString()).Value;
        arrCGIValue.Add(strValue);
      }

      foreach (object item in arrPrefix)
      {
        string strValue = ddlApplication.Items.FindByText(item.ToString()).Value;
        arrPrefixValue.Add(strValue);
      }

      // Clearing and re-adding creates new ListItem objects, so any earlier selection is dropped.
      ddlApplication.Items.Clear();
      for (int i = 0; i < arrPrefix.Count; i++)
      {
        ListItem item = new ListItem(arrPrefix[i].ToString(), arrPrefixValue[i].ToString());
        ddlApplication.Items.Add(item);
      }

      for (int i = 0; i < arrASP.Count; i++)
      {
        ListItem item = new ListItem(arrASP[i].ToString(), arrASPValue[i].ToString());
        ddlApplication.Items.Add(item);
      }

      for (int i = 0; i < arrCGI.Count; i++)
      {
        ListItem item = new ListItem(arrCGI[i].ToString(), arrCGIValue[i].ToString());
        ddlApplication.Items.Add(item);
      }
    }

    /// <summary>
    /// Reads the settings rows of category System with value T; each row's PARAM, MEMO,
    /// SUB_CATEGORY and SETTING1 drive the application list. The connection is opened and closed
    /// around the read.
    /// </summary>
    private DataTable GetApplicationTable()
    {
      Lorrerex.eSolution.Adapter.ParameterAdapter.Parameter param =
        new Lorrerex.eSolution.Adapter.ParameterAdapter.Parameter();

      param.Query.Category = "System";
      param.Query.Value = "T";
      string sTable = "MiscSettingTable";

      //**************************************
      OpenDB();

      // The open result is not checked. The table is taken by name from the connection's data set,
      // and the collection's name indexer yields null when no such table is present.
      bool bOpen = adpMiscSetting.Open(ref DbConn, sTable, param);
      //**************************************

      DataSet dsTemp = DbConn.dbDataSet;

      CloseDB();

      return dsTemp.Tables[sTable];
    }
    /// <summary>
    /// Looks up the menu file for the module and custom key. When it is missing, ePayroll falls
    /// back to its user control, and any other module empties dvMenu and shows a prompt. Otherwise
    /// it adds one WebPanel per role in the file's Role table. Each panel holds an UltraWebTree of
    /// that role's MenuItem rows, ordered by OrderNo, and is added to the passed control.
    /// </summary>
    public void BuildMenu(string sModule, System.Web.UI.Control control, string sCustomKey = "")
    {
      string sMenuFile = GetMenuFilePath(sModule, sCustomKey);
      if (!File.Exists(sMenuFile))
      {
        if (sModule == "ePayroll")
        {
          BuildEPayrollMenu();
        }
        else
        {
          dvMenu.InnerHtml = "";
          MsgBox.MsgPrompt(this.Page, "The menu item file can not be loaded.");
        }
      }
      else
      {
        DataSet dsMenu = GetMenuDataSet(sModule, sCustomKey);
        if (dsMenu != null)
        {
          if (dsMenu.Tables.Count > 0)
          {
            // The menu file data set is expected to carry a MenuItem table of links and a Role
            // table of panel headers joined by Role_Id.
            DataTable dtMenuItem = dsMenu.Tables.Contains("MenuItem") ? dsMenu.Tables["MenuItem"] : null;
            DataTable dtMenuRole = dsMenu.Tables.Contains("Role") ? dsMenu.Tables["Role"] : null;

            // The clone copies only the schema, so OrderNo can be retyped to int before any row is
            // imported. Rows then sort numerically, with 2, 9, 10 rather than 10, 2, 9.
            DataTable dtTemp = dtMenuItem.Clone();
            dtTemp.Columns["OrderNo"].DataType = typeof(int);

            // Adds the Expended column when the file lacks it, so the per-role read below always
            // finds it; an empty value then means expanded.
            if (!dtMenuRole.Columns.Contains("Expended")) dtMenuRole.Columns.Add("Expended");
            if (dtMenuRole != null)
            {
              // ok, we have data set, build wep panel menu & menu items
              if (dtMenuRole.Rows.Count > 0)
              {
                // Loaded once per build. Its Menu rows let a settings value rename any node whose
                // Tag equals the row's PARAM.
                DataTable dtCustomMenu = GetCustomMenuTable();

                foreach (DataRow dr in dtMenuItem.Rows)
                {
                  dtTemp.ImportRow(dr);
                }

                DataView dvMenuRole = new DataView(dtMenuRole);
                // Roles keep file order unless a SortNo column exists.
                if (dtMenuRole.Columns.Contains("SortNo"))
                  dvMenuRole.Sort = "SortNo asc";

                string sRoleType = string.Empty;
                string sRoleText = string.Empty;
                // The MenuView token from the attendance module can retitle one role panel in
                // whatever module is being built. The entries are comma-separated and take the
                // form "...#Type:Text", and the last entry containing '#' wins.
                if (eAttendanceUtil.GetTokenValue("MenuView") != "")
                {
                  string[] srMenuView = eAttendanceUtil.GetTokenValue("MenuView").Split(',');
                  foreach (string s in srMenuView)
                  {
                    if (s.Contains("#"))
                    {
                      // Worked example: the entry "x#emp:My Menu" gives "#emp:My Menu". The colon
                      // sits at index 4, so the role type is "emp" and the title is "My Menu".
                      string sRoleTypeSub = s.Substring(s.IndexOf("#"));
                      int iIndex = sRoleTypeSub.IndexOf(":");

                      sRoleType = sRoleTypeSub.Substring(1, iIndex - 1);
                      sRoleText = sRoleTypeSub.Substring(iIndex + 1);
                    }
                  }

                }
                foreach (DataRow dr in dvMenuRole.ToTable().Rows)
                {
                  DataView dvMenuItem = new DataView(dtTemp);
                  // Role_Id is trimmed and quoted into the filter, so only items of this role are
                  // listed, in numeric OrderNo order.
                  dvMenuItem.RowFilter = "Role_Id='" + dr["Role_Id"].ToString().Trim() + "'";
                  dvMenuItem.Sort = "OrderNo asc";
                  //**************************

                  if (dvMenuItem.Count > 0)
                  {
                    Lorrerex.eSolution.Controls.WebPanel wpnlRole = new Lorrerex.eSolution.Controls.WebPanel();
                    // The ID is "module_Type", for example "eLeave_emp". SetupMenu and
                    // ProcessRoleMenu find panels by exactly this ID, so role Type values are the
                    // keys used by visibility actions.
                    wpnlRole.ID = sModule + "_" + dr["Type"].ToString().Trim();
                    // The title is the role's Text, unless this role's Type matches the MenuView
                    // type and a non-empty MenuView text was given.
                    if (string.IsNullOrEmpty(sRoleType))
                      wpnlRole.Text = dr["Text"].ToString().Trim();
                    else
                    {
                      if (dr["Type"].ToString().Trim() == sRoleType.Trim())
                      {
                        if (!string.IsNullOrEmpty(sRoleText))
                          wpnlRole.Text = sRoleText.Trim();
                        else
                          wpnlRole.Text = dr["Text"].ToString().Trim();
                      }
                      else
                        wpnlRole.Text = dr["Text"].ToString().Trim();
                    }

                    // general panel format
                    wpnlRole.CssClass = "c-menu_header";

                    wpnlRole.Header.ExpandedAppearance.Style.Width = Unit.Pixel(200);
                    wpnlRole.Header.CollapsedAppearance.Styles.BorderDetails.WidthBottom = Unit.Pixel(1);
                    wpnlRole.Header.CollapsedAppearance.Styles.BorderDetails.StyleBottom = BorderStyle.Solid;

                    wpnlRole.Header.CollapsedAppearance.Styles.CssClass = "c-menu-header2";
                    wpnlRole.Header.ExpandedAppearance.Styles.CssClass = "c-menu-header2";

                    // if the assigned menu items visible is all set to false
                    // then the role menu will be invisible too
                    DataRow[] drrMenuItem = dtTemp.Select("Role_Id='" + dr["Role_Id"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                    // The panel is rendered hidden with display:none, not removed, when none of
                    // its items has VISIBLE 'Y' or null. A later VisibleRoleMenu call can show it
                    // again by clearing the style.
                    if (drrMenuItem.Length == 0)
                      wpnlRole.Style["display"] = "none";
                    if (dtMenuRole.Columns.Contains("Visible"))
                    {
                      // A role row marked Visible 'N', in any case, is hidden the same way, even
                      // when some of its items are visible.
                      if (dr["Visible"] != null && dr["Visible"].ToString().Trim().Equals("N", StringComparison.CurrentCultureIgnoreCase))
                        wpnlRole.Style["display"] = "none";
                    }

                    string strExpanded = dr["Expended"].ToString().Trim();
                    // "Y" or an empty Expended value opens the panel; any other text, such as "N",
                    // starts it collapsed.
                    wpnlRole.Expanded = strExpanded == "Y" || strExpanded.Length == 0 ? true : false;

                    // Enterprise sessions get the bordered, image-backed header from
                    // FormatWebPanelEnt; others get a black expanded border and the shared
                    // formatting.
                    if (LoginSession.Enterprise == "1")
                    {
                      FormatWebPanelEnt(wpnlRole);
                    }
                    else
                    {
                      wpnlRole.Header.ExpandedAppearance.Styles.BorderColor = System.Drawing.Color.Black;
                      ControlUtil.FormatWebPanel(wpnlRole);
                    }

                    Lorrerex.eSolution.Controls.UltraWebTree tnMenuItem = new Lorrerex.eSolution.Controls.UltraWebTree();
                    ControlUtil.FormatWebTree(tnMenuItem);
                    // The tree ID is the panel ID plus "tn", for example "eLeave_emptn".
                    tnMenuItem.ID = wpnlRole.ID + "tn";
                    int ni2 = 0;

                    foreach (DataRow dr2 in dvMenuItem.ToTable().Rows)
                    {
                      Lorrerex.eSolution.Controls.Node node = new Lorrerex.eSolution.Controls.Node();

                      // Every link targets the "mainframe" frame, and the image path is made
                      // application-relative with "~/".
                      node.TargetFrame = "mainframe";
                      node.TargetUrl = dr2["ItemUrl"].ToString().Trim();
                      node.ImageUrl = "~/" + dr2["ImgUrl"].ToString().Trim();
                      node.Text = dr2["ItemName"].ToString().Trim();
                      // The Tag is what SetupMenu passes to the tree's Find and what
                      // ProcessRoleMenu matches against CFG_MENU.TAG, so nodes without one cannot
                      // be targeted by those actions.
                      if (dr2["Tag"] != System.DBNull.Value)
                      {
                        string sTag = dr2["Tag"].ToString().Trim();
                        if (dtCustomMenu != null && dtCustomMenu.Rows.Count > 0)
                        {
                          // A Menu settings row whose PARAM equals the tag replaces the ItemName
                          // text with its VALUE.
                          DataRow[] drr = dtCustomMenu.Select("PARAM='" + sTag + "'");
                          if (drr.Length > 0)
                            node.Text = drr[0]["VALUE"].ToString().Trim();
                        }
                        node.Tag = sTag;
                      }

                      node.Style.Padding.Left = Unit.Pixel(0);

                      // Items marked Visible 'N' are still added, but hidden, so visibility
                      // actions can reveal them later.
                      if (dr2["Visible"] != System.DBNull.Value && dr2["Visible"].ToString().Trim().Equals("N", StringComparison.CurrentCultureIgnoreCase))
                      {
                        node.Hidden = true;
                      }

                      // set custom text
                      if (dtTemp.Columns.Contains("CustomText"))
                      {
                        // CustomText is applied last, so a non-blank value wins over both ItemName
                        // and the Menu settings text.
                        if (dr2["CustomText"] != null && dr2["CustomText"].ToString().Trim().Length > 0)
                        {
                          node.Text = dr2["CustomText"].ToString().Trim();
                        }
                      }

                      tnMenuItem.Nodes.Add(node);

                      ni2 += 1;
                    }

                    wpnlRole.Controls.Add(tnMenuItem);

                    if (wpnlRole != null)
                      control.Controls.Add(wpnlRole);
                  }
                }
              }
            }
          }
        }
      }
    }
    #endregion
    #region Control Event
    /// <summary>
    /// Rebuilds with no custom key for the picked application, which becomes the session's, and
    /// applies its rights as the first load does. GoTo is cleared, as the application menu does, so
    /// Main starts the picked module on its own start page, not on the earlier module's key.
    /// </summary>
    protected void ddlModule_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The same eEmployee-to-eHR mapping as in Page_Load, so both paths build identical menus for
      // one selection.
      string module = ddlApplication.SelectedValue.ToUpper() == "EEMPLOYEE" ? "eHR" : ddlApplication.SelectedValue;
      LoginSession.GoTo = string.Empty;
      // The session keeps the raw dropdown value, such as "eEmployee", while the menu is built for
      // the mapped module.
      LoginSession.EApplication = ddlApplication.SelectedValue;

      BuildMenu(module, dvMenu, "");
      ShowHideMenu();
    }
    #endregion

    /// <summary>
    /// Returns true, and routes the session to the employee Change Password page, when a change is
    /// due. The check runs only when a session application is set. With AD sign-on it depends on
    /// the AD change mode; without AD sign-on, any of the four NeedChangePwd codes triggers it.
    /// </summary>
    private bool IsNeedChangePassword()
    {
      if (!string.IsNullOrEmpty(LoginSession.EApplication))
      {
        // With AD sign-on ("1"), mode 1 forces the change on every login. Mode 2 forces it only
        // when the login page path contains /login.aspx or /signin.aspx.
        if (ConfigurationManager.AppSettings["ADSignOn"] != null &&
           ConfigurationManager.AppSettings["ADSignOn"].ToString() == "1" &&
           LoginSession.NeedChangePwd == "1" && // need to change password
           (LoginSession.ADChangePwd == "1" || (LoginSession.ADChangePwd == "2" && (LoginSession.LoginPage.Contains("/login.aspx") || LoginSession.LoginPage.Contains("/signin.aspx"))))) // AD change password, 1: Always 2: first login
        {
          ddlApplication.Visible = false;
          LoginSession.ELeaveAccess = "emp";
          LoginSession.Module = "Employee";
          LoginSession.Page = "Change Password";
          LoginSession.GoTo = "ChangePwd";
          return true;
        }

        // Without AD sign-on, NeedChangePwd values 1 to 4 all force the change, and any other
        // value lets the menu build.
        if ((ConfigurationManager.AppSettings["ADSignOn"] == null || ConfigurationManager.AppSettings["ADSignOn"].ToString() != "1") &&
            (LoginSession.NeedChangePwd == "1" || // not first  access
             LoginSession.NeedChangePwd == "2" || // first access
             LoginSession.NeedChangePwd == "3" || // force access by administrator
             LoginSession.NeedChangePwd == "4")) // expire
        {
          ddlApplication.Visible = false;
          LoginSession.ELeaveAccess = "emp";
          LoginSession.Module = "Employee";
          LoginSession.Page = "Change Password";
          LoginSession.GoTo = "ChangePwd";
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Applies each module's visibility and naming rules to the panels BuildMenu put in dvMenu, for
    /// the module mapped from the selection. It then optionally collapses the left frame for
    /// top-menu layouts and hides the dropdown for the FINANCE account.
    /// </summary>
    private void ShowHideMenu()
    {
      string sEModule = ddlApplication.SelectedValue.ToUpper() == "EEMPLOYEE" ? "eHR" : ddlApplication.SelectedValue;
      switch (sEModule)
      {
        case "SystemSetup":
          VisibleRoleMenu(sEModule, "sys", true);
          LoginSession.Page = "Misc Setup";

          // The system setup items are driven by flags on the session's LoginToken. Items are only
          // switched on when a flag is set, apart from the reset-password and cross-database
          // items, which these flags can also hide.
          LoginToken oLoginToken = Session["LoginToken"] as LoginToken;
          if (oLoginToken.ViewPwd == "1" || oLoginToken.ViewPwd == "2")
            VisibleMenuItem(sEModule, "sys", "SysViewPwd", true);
          if (oLoginToken.HidResetPwd == "1")
            VisibleMenuItem(sEModule, "sys", "SysResetPwd", false);

          // With MergeLorrerexSolution set to "1", both cross-database items show. Otherwise only
          // the older SysCrossDbSupSetup item shows.
          if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["MergeLorrerexSolution"]) && ConfigurationManager.AppSettings["MergeLorrerexSolution"].ToTrim() == "1")
          {
            VisibleMenuItem(sEModule, "sys", "sysCrossDbSupSetupNew", true);
            VisibleMenuItem(sEModule, "sys", "SysCrossDbSupSetup", true);
          }
          else
          {
            VisibleMenuItem(sEModule, "sys", "sysCrossDbSupSetupNew", false);
            VisibleMenuItem(sEModule, "sys", "SysCrossDbSupSetup", true);
          }
          // HidCrossCom overrides the MergeLorrerexSolution choice above and hides both
          // cross-database items.
          if (oLoginToken.HidCrossCom == "1")
          {
            VisibleMenuItem(sEModule, "sys", "sysCrossDbSupSetupNew", false);
            VisibleMenuItem(sEModule, "sys", "SysCrossDbSupSetup", false);
          }

          // The clear-lock item appears whenever the token's PwdLock text is non-empty.
          if (oLoginToken.PwdLock != "")
            VisibleMenuItem(sEModule, "sys", "SysClearPwdLock", true);
          if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
          {
            // UI setup is hidden for every company except the one named in SettingCompany. When
            // that setting is empty, it is left as built.
            if (ConfigurationManager.AppSettings["SettingCompany"] != oLoginToken.Company)
              VisibleMenuItem(sEModule, "sys", "SysUISetup", false);
          }

          // Each of these flags reveals one item when it is "1"; any other value leaves the item
          // as the menu file set it.
          if (oLoginToken.EmpGroup == "1")
            VisibleMenuItem(sEModule, "sys", "SysEmpGroupSetup", true);
          if (oLoginToken.SelectLanguage == "1")
            VisibleMenuItem(sEModule, "sys", "SysLanguageSetup", true);
          if (oLoginToken.SQLUtility == "1")
            VisibleMenuItem(sEModule, "sys", "SysMiscUtility", true);
          if (oLoginToken.CmdPrompt == "1")
            VisibleMenuItem(sEModule, "sys", "SysMiscCmd", true);
          if (oLoginToken.RoleSetup == "1")
            VisibleMenuItem(sEModule, "sys", "SysRoleSetup", true);
          if (oLoginToken.QuerySetup == "1")
            VisibleMenuItem(sEModule, "sys", "SysQuerySetup", true);
          if (oLoginToken.AuditTrail == "1")
            VisibleMenuItem(sEModule, "sys", "SysAuditTrail", true);
          if (oLoginToken.Publish == "1")
            VisibleMenuItem(sEModule, "sys", "SysPublish", true);
          break;

        case "eLeave":
          // For these modules, the list returned by ModuleUtil.ProcessLeftNew for the given name
          // and module is applied through ProcessMenuAction.
          MenuActionItemList itmListeLeave = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eLeave", sEModule);
          ProcessMenuAction(itmListeLeave);

          break;

        case "eTraining":
          MenuActionItemList itmListeTrain = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTraining", sEModule);
          ProcessMenuAction(itmListeTrain);
          // Training coordinators cannot switch applications, because the dropdown is hidden.
          if (LoginSession.ETrainingAccess == "Coordinator")
            ddlApplication.Visible = false;

          break;

        case "eTimeClock":
          MenuActionItemList itmListeTimeClock = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTimeClock", sEModule);
          ProcessMenuAction(itmListeTimeClock);

          break;

        case "eAppraisal":
          MenuActionItemList itmListeAppr = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eAppraisal", sEModule);
          ProcessMenuAction(itmListeAppr);

          break;

        case "eCrew":
          MenuActionItemList itmListeCrew = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eCrew", sEModule);
          ProcessMenuAction(itmListeCrew);

          break;

        case "eCert":
          MenuActionItemList itmListCert = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eCert", sEModule);
          ProcessMenuAction(itmListCert);

          break;

        case "eSampleProject":
          VisibleRoleMenu(sEModule, "admin", true);

          break;

        case "eHR":
          MenuActionItemList itmListeHR = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eHR", sEModule);
          ProcessMenuAction(itmListeHR);

          break;

        case "eEmployee":
          MenuActionItemList itmListeEmployee = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eEmployee", sEModule);
          ProcessMenuAction(itmListeEmployee);

          break;

        // ASP-prefixed modules show their emp panel, then reveal items by account. ADMIN and
        // ADMINISTRATOR get setup items, while in most of these modules everyone else gets the
        // working items.
        case "ASPeHR":
          VisibleRoleMenu(sEModule, "emp", true);
          if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
          {
            VisibleMenuItem(sEModule, "emp", "ASPeHREmpSetup", true);
          }
          VisibleMenuItem(sEModule, "emp", "ASPeHREmpHR", true);
          VisibleMenuItem(sEModule, "emp", "ASPeHREmpEmployee", true);

          break;

        case "ASPeAppraisal":
          VisibleRoleMenu(sEModule, "emp", true);
          if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
          {
            VisibleMenuItem(sEModule, "emp", "ASPeApprEmpSetup", true);
          }
          else
          {
            VisibleMenuItem(sEModule, "emp", "ASPeApprEmpAppraise", true);
          }

          break;

        case "ASPeBooking":
          VisibleRoleMenu(sEModule, "emp", true);
          if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
          {
            VisibleMenuItem(sEModule, "emp", "ASPeBKEmpSetup", true);
            VisibleMenuItem(sEModule, "emp", "ASPeBKEmpApprove", true);
          }
          else
          {
            VisibleMenuItem(sEModule, "emp", "ASPeBKEmpCalendar", true);
            VisibleMenuItem(sEModule, "emp", "ASPeBKEmpSummary", true);
            VisibleMenuItem(sEModule, "emp", "ASPeBKEmpApply", true);
            VisibleMenuItem(sEModule, "emp", "ASPeBKEmpChart", true);
            VisibleMenuItem(sEModule, "emp", "ASPeBKEmpReport", true);
            if (LoginSession.EBookingAccess == "Admin")
              VisibleMenuItem(sEModule, "emp", "ASPeBKEmpApprove", true);
          }

          break;

        case "ASPeTransfer":
          VisibleRoleMenu(sEModule, "emp", true);
          if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
          {
            VisibleMenuItem(sEModule, "emp", "ASPeTfrEmpSetup", true);
          }
          else
          {
            VisibleMenuItem(sEModule, "emp", "ASPeTfrEmpEntry", true);
          }

          break;

        case "ASPeBulletin":
          VisibleRoleMenu(sEModule, "emp", true);
          if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
          {
            VisibleMenuItem(sEModule, "emp", "ASPeBltEmpSetup", true);
          }
          else
          {
            VisibleMenuItem(sEModule, "emp", "ASPeBltEmpBulletin", true);
          }

          break;

        // Each appraisal form below appears when its token flag is "1" and the employee passes the
        // hire-year check for that form's year. Coordinators also lose the dropdown.
        case "RPeAppraisal":
          if (LoginSession.EAppraisalAccess == "Coordinator")
            ddlApplication.Visible = false;

          VisibleRoleMenu(sEModule, "emp", true);

          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2006 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2006"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpAR2006", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2007 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2007"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpAR2007", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2008 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2008"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpWP2008", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2008 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2008"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpMYR2008", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2008 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2008"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpAR2008", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2009 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2009"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpWP2009", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2009 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2009"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpMYR2009", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2009 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2009"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpAR2009", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2010 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2010"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpWP2010", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2010 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2010"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpMYR2010", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2010 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2010"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpAR2010", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2011 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2011"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpWP2011", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2011 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2011"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpMYR2011", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2011 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2011"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpAR2011", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).WP2012 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2012"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpWP2012", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).MYR2012 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2012"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpMYR2012", true);
          }
          if (((RPEAppraisalToken)Session["RPEAppraisalToken"]).AR2012 == "1")
          {
            if (VisibleMenuItemByHiredDate(LoginSession.EAppraisalAccess, LoginSession.EmpHiredDate, "2012"))
              VisibleMenuItem(sEModule, "emp", "RPAppEmpAR2012", true);
          }
          // Supervisors and admins (case-insensitive) see renewal review, and only admins see the
          // admin misc setup item.
          if (LoginSession.EAppraisalAccess.ToUpper() == "SUPERVISOR" || LoginSession.EAppraisalAccess.ToUpper() == "ADMIN")
            VisibleMenuItem(sEModule, "emp", "RPAppEmpRenewalReview", true);
          if (LoginSession.EAppraisalAccess.ToUpper() == "ADMIN")
            VisibleMenuItem(sEModule, "admin", "RPAppAdminMiscSetup", true);

          break;

        case "CGIeTraining":
          VisibleRoleMenu(sEModule, "emp", true);
          if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
          {
            VisibleMenuItem(sEModule, "emp", "CGIeTrnEmpSetup", true);
            VisibleMenuItem(sEModule, "emp", "CGIeTrnEmpMapping", true);
          }
          else
          {
            VisibleMenuItem(sEModule, "emp", "CGIeTrnEmpTraining", true);
            VisibleMenuItem(sEModule, "emp", "CGIeTrnEmpFeedback", true);
          }

          break;

        case "CGIePayslip":
          VisibleRoleMenu(sEModule, "emp", true);

          break;

        case "CGIeIRAS":
          VisibleRoleMenu(sEModule, "emp", true);

          break;

        case "eCasualLabor":
          MenuActionItemList itmListeCasualLabor = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eCasualLabor", sEModule);
          ProcessMenuAction(itmListeCasualLabor);

          break;

        case "eDutyRoster":
          MenuActionItemList itmListeDutyRoster = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eDutyRoster", sEModule);
          ProcessMenuAction(itmListeDutyRoster);

          break;

        case "eJob":
          MenuActionItemList itmListeJob = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eJob", sEModule);
          ProcessMenuAction(itmListeJob);

          break;

        case "eRecruit":
          MenuActionItemList itmListeRecruit = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eRecruit", sEModule);
          ProcessMenuAction(itmListeRecruit);
          // An applicant's dropdown is reduced to one eRecruit item captioned with the recruit run
          // name, and then hidden.
          if (LoginSession.ERecruitAccess.ToUpper() == "APPLICANT")
          {
            ddlApplication.Items.Clear();
            ListItem item = new ListItem();
            item.Value = "eRecruit";
            item.Text = LoginSession.RuneRecruit;
            ddlApplication.Items.Add(item);
            ddlApplication.Visible = false;
          }
          break;
        case "eMeal":
          MenuActionItemList itmListeMeal = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eMealTracking", sEModule);
          ProcessMenuAction(itmListeMeal);

          break;
        case "eUniform":
          MenuActionItemList itmListeUniform = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eUniform", sEModule);
          ProcessMenuAction(itmListeUniform);

          break;


        case "ePaySlip":
          MenuActionItemList itmListePaySlip = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.ePaySlip", sEModule);
          ProcessMenuAction(itmListePaySlip);
          break;
        case "eIRAS":
          MenuActionItemList itmListeIRAS = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eIRAS", sEModule);
          ProcessMenuAction(itmListeIRAS);
          break;

        case "eClaim":
        case "ECLAIM":
        case "eTravel":
          // The older claim version loads the MenuApplyClaim user control into controlHolder, from
          // the configured claim path or "/eSolution/eClaim". The newer version lets the eClaim
          // menu provider build into controlHolder.
          if (!VersionUtil.IsNewEClaim)
          {
            controlHolder.Controls.Clear();
            string sEclaimPath = PathUtil.GetClaimPath();
            if (string.IsNullOrEmpty(sEclaimPath))
              sEclaimPath = "/eSolution/eClaim";
            UserControl ctrlEclaim = (UserControl)this.LoadControl(sEclaimPath + "/MenuApplyClaim.ascx");
            controlHolder.Controls.Add(ctrlEclaim);

            
            // Shown only when the session application contains ECLAIM, ignoring case. Selecting
            // eTravel therefore loads the control but leaves it hidden, because "ETRAVEL" does not
            // contain it.
            if (LoginSession.EApplication.Trim().ToUpper().Contains("ECLAIM"))
            {
              controlHolder.Visible = true;
            }
            else
            {
              controlHolder.Visible = false;
            }
          }
          else
          {
            controlHolder.Controls.Clear();
            // The provider builds its menu with the session's DbToken, after the holder has been
            // cleared.
            IMenu iMenu = MenuProvider.Provide("Lorrerex.eSolution.eClaim.Menu", "eClaim");
            iMenu.BuildMenu(Session["DbToken"] as DbToken, controlHolder);
          }
          break;

        case "eSharing":
          MenuActionItemList itmListeSharing = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eSharing", sEModule);
          ProcessMenuAction(itmListeSharing);
          break;

        case "eTicket":
          VisibleRoleMenu(sEModule, "emp", true);

          break;
        case "eInvoice":
          VisibleRoleMenu(sEModule, "emp", true);

          break;
        case "eCustomer":
          if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
            VisibleRoleMenu(sEModule, "admin", true);
          else VisibleRoleMenu(sEModule, "emp", true);

          break;
        case "eProject":
          if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
            VisibleRoleMenu(sEModule, "admin", true);
          else VisibleRoleMenu(sEModule, "emp", true);

          break;
        // Nothing to apply here. When the ePayroll menu file is missing, BuildMenu has already
        // loaded the payroll user control.
        case "ePayroll":
          break;
        case "eAttendance":
          MenuActionItemList itmListeAttendance = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eAttendance", sEModule);
          ProcessMenuAction(itmListeAttendance);
          break;
        case "eTimeSheet":
          MenuActionItemList itmListeTimeSheet = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTimeSheet", sEModule);
          ProcessMenuAction(itmListeTimeSheet);
          break;
        case "eTransfer":
          MenuActionItemList itmListeTransfer = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTransfer", sEModule);
          ProcessMenuAction(itmListeTransfer);
          break;
        case "eFlow":
          if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR")
          {
            VisibleRoleMenu(sEModule, "admin", true);
          }
          else
          {
            VisibleRoleMenu(sEModule, "emp", true);
          }
          break;

        case "eAddress":
          // The admin panel is hidden first. Then exactly one of admin or emp is shown, depending
          // on whether the payroll security group is "ADM".
          VisibleRoleMenu(sEModule, "admin", false);
          if (ePayrollUtil.GetTokenValue("SGroupId") == "ADM")
          {
            VisibleRoleMenu(sEModule, "admin", true);
          }
          else
          {
            VisibleRoleMenu(sEModule, "emp", true);
          }
          break;

        case "eBooking":
          MenuActionItemList itmListeBooking = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eBooking", sEModule);
          ProcessMenuAction(itmListeBooking);
          break;

        case "TimeSheet":
          // The newer modules return a list of their own type from the two-name ProcessLeftNew.
          // ConvertMenuFromNewToOld maps it for ProcessMenuAction, and ProcessRoleMenu then
          // overrides node visibility and names from the database profiles.
          object objListTimeSheet = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.TimeSheet.Web.Base", "Lorrerex.Solution.TimeSheet.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListTimeSheet));

          ProcessRoleMenu(sEModule);

          break;

        case "CasualLabour":
          object objListCasualLabour = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.CasualLabour.Web.Base", "Lorrerex.Solution.CasualLabour.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListCasualLabour));

          ProcessRoleMenu(sEModule);

          break;

        case "JobSheet":
          object objListJobSheet = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.JobSheet.Web.Base", "Lorrerex.Solution.JobSheet.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListJobSheet));

          ProcessRoleMenu(sEModule);

          break;

        case "Allocation":
          object objListAllocation = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.Allocation.Web.Base", "Lorrerex.Solution.Allocation.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListAllocation));

          ProcessRoleMenu(sEModule);

          break;

        case "Hris":
          object objListHris = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.Hris.Web.Base", "Lorrerex.Solution.Hris.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListHris));

          ProcessRoleMenu(sEModule);

          break;

        case "Appraisal":
          object objListAppraisal = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.Appraisal.Web.Base", "Lorrerex.Solution.Appraisal.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListAppraisal));

          ProcessRoleMenu(sEModule);

          break;

        case "Recruit":
          object objListRecruit = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.Recruit.Web.Base", "Lorrerex.Solution.Recruit.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListRecruit));

          ProcessRoleMenu(sEModule);

          break;

        case "Leave":
          object objListLeave = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.Leave.Web.Base", "Lorrerex.Solution.Leave.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListLeave));

          ProcessRoleMenu(sEModule);

          break;

        case "EEA":
          // EEA applies its actions but skips ProcessRoleMenu, so no database profile filtering is
          // done for it.
          object objListEEA = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.EEA.Web.Base", "Lorrerex.Solution.EEA.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListEEA));

          break;

        case "Support":
          object objListSupport = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.Support.Web.Base", "Lorrerex.Solution.Support.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListSupport));

          ProcessRoleMenu(sEModule);

          break;

        case "Claim":
          object objListClaim = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.Claim.Web.Base", "Lorrerex.Solution.Claim.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListClaim));

          ProcessRoleMenu(sEModule);

          break;

        case "CasualLabor":
          object objListCasualLabor2 = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.CasualLabor.Web.Base", "Lorrerex.Solution.CasualLabor.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListCasualLabor2));

          ProcessRoleMenu(sEModule);

          break;

        case "Training":
          object objListTraining = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.Training.Web.Base", "Lorrerex.Solution.Training.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListTraining));

          ProcessRoleMenu(sEModule);

          break;

        case "Booking":
          object objListBooking = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.Booking.Web.Base", "Lorrerex.Solution.Booking.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListBooking));

          ProcessRoleMenu(sEModule);

          break;

        case "Document":
          object objListDocument = ModuleUtil.ProcessLeftNew("Lorrerex.Solution.Document.Web.Base", "Lorrerex.Solution.Document.Web.Base.Core.SolutionProcess", sEModule);
          ProcessMenuAction(ConvertMenuFromNewToOld(objListDocument));

          ProcessRoleMenu(sEModule);

          break;

        // Unlisted modules resolve to a "Lorrerex.eSolution.<module>" assembly named after the
        // dropdown value.
        default:
          MenuActionItemList itmListOther = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution." + sEModule, sEModule);
          ProcessMenuAction(itmListOther);

          break;
      }

      // With the top menu layout, these modules register a script that sets the parent frameset's
      // "subframe" columns to '0,*', collapsing the left frame. The key is fixed, so it is
      // registered once per request.
      if (LoginSession.TopMenu == "1")
      {
        string msg = string.Empty;
        msg = " <script> parent.document.getElementById(\"subframe\").cols = '0,*'; </script>";

        switch (sEModule)
        {
          case "eTicket":
            ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", msg);
            break;
          case "eInvoice":
            ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", msg);
            break;
          case "eCustomer":
            ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", msg);
            break;
          case "eFAQ":
            ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", msg);
            break;
          case "eOrgChart":
            ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", msg);
            break;
          case "eProject":
            ClientScript.RegisterClientScriptBlock(this.GetType(), "HideLeftFrameScript", msg);
            break;

        }

      }

      // The FINANCE account (case-insensitive) never gets the application dropdown, whatever
      // module is shown.
      if (LoginSession.EmpNo.ToUpper() == "FINANCE")
        ddlApplication.Visible = false;
    }

    /// <summary>
    /// Copies each action, module, role and the two values from the newer menu list type into the
    /// WebUtil list, keeping their order, so ProcessMenuAction can handle both kinds.
    /// </summary>
    public static MenuActionItemList ConvertMenuFromNewToOld(object oNewMenuList)
    {
      Lorrerex.Web.Misc.MenuActionItemList menuList = oNewMenuList as Lorrerex.Web.Misc.MenuActionItemList;
      Lorrerex.WebUtil.MenuActionItemList itmListMenuAction = new Lorrerex.WebUtil.MenuActionItemList();
      foreach (Lorrerex.Web.Misc.MenuActionItem objMenuAction in menuList)
      {
        itmListMenuAction.AddItem(objMenuAction.Action, objMenuAction.Module, objMenuAction.Role, objMenuAction.ActionValue1, objMenuAction.ActionValue2);
      }

      return itmListMenuAction;
    }

    /// <summary>
    /// Decides whether an appraisal form of year sYear is offered. ADMIN and COORDINATOR access
    /// always see it. Other users see it when they have a hire date and its "yy" value from
    /// DateUtil, as a number, is not greater than sYear; with no hire date they do not.
    /// </summary>
    private bool VisibleMenuItemByHiredDate(string sAccess, string sHiredDate, string sYear)
    {
      bool visible = false;
      if (!string.IsNullOrEmpty(sHiredDate))
      {
        int iYear = Convert.ToInt16(DateUtil.GetDayMonthYear(sHiredDate, "yy"));
        // Both sides go through Convert.ToInt16, so sYear must be numeric text such as "2008".
        if (!(iYear > Convert.ToInt16(sYear)))
          visible = true;
      }

      if (sAccess.ToUpper() == "ADMIN" || sAccess.ToUpper() == "COORDINATOR")
        visible = true;

      return visible;
    }

    /// <summary>
    /// Sets a node's visibility by tag within one role panel, with menu type "2". The flag is
    /// passed as "true" or "false" text, which SetupMenu turns back into a boolean.
    /// </summary>
    private void VisibleMenuItem(string sModule, string sRole, string sTag, bool bVisible)
    {
      string sBool = "false";
      if (bVisible)
        sBool = "true";

      SetupMenu(sModule, sRole, sTag, sBool, "", "2");
    }

    /// <summary>
    /// Shows or hides a whole role panel, with menu type "1". No tag is passed, and the text is
    /// left unchanged.
    /// </summary>
    private void VisibleRoleMenu(string sModule, string sRole, bool bVisible)
    {
      string sBool = "false";
      if (bVisible)
        sBool = "true";

      SetupMenu(sModule, sRole, string.Empty, sBool, "", "1");
    }

    /// <summary>
    /// Renames the node with the given tag. The empty visibility leaves the node's Hidden state
    /// untouched.
    /// </summary>
    private void SetMenuItemName(string sModule, string sRole, string sTag, string sText)
    {
      SetupMenu(sModule, sRole, sTag, string.Empty, sText, "2");
    }

    private void SetRoleMenuName(string sModule, string sRole, string sText)
    {
      SetupMenu(sModule, sRole, string.Empty, string.Empty, sText, "1");
    }
    /// <summary>
    /// Renames a role panel and optionally sets its visibility. Here sVisible is matched as "true"
    /// or "false" text, and any other text changes nothing.
    /// </summary>
    private void SetRoleMenuName(string sModule, string sRole, string sText, string sVisible)
    {
      SetupMenu(sModule, sRole, string.Empty, sVisible, sText, "1");
    }

    /// <summary>
    /// Finds WebPanels in dvMenu whose ID equals "sModule_sRole", ignoring case. For type "2" it
    /// changes the tagged node in each panel's tree; for type "1" it changes the panel's display
    /// style and title. An empty sVisible or sText leaves that property alone. Panels in
    /// controlHolder are never touched.
    /// </summary>
    private void SetupMenu(string sModule, string sRole, string sTag, string sVisible, string sText, string sMenuType)
    {
      if (dvMenu.Controls.Count > 0)
      {
        for (int i = 0; i < dvMenu.Controls.Count; i++)
        {
          Lorrerex.eSolution.Controls.WebPanel wpnlRole = dvMenu.Controls[i] as Lorrerex.eSolution.Controls.WebPanel;
          if (wpnlRole != null)
          {
            bool continueMethod = false;
            // An empty role matches every panel in dvMenu, whatever module built it.
            if (!string.IsNullOrEmpty(sRole))
            {
              // Worked example: sModule "eLeave" with sRole "EMP" matches the panel "eLeave_emp"
              // built from role Type "emp".
              if (wpnlRole.ID.Equals(sModule + "_" + sRole, StringComparison.CurrentCultureIgnoreCase))
                continueMethod = true;
            }
            else
              continueMethod = true;

            if (continueMethod)
            {
              if (sMenuType == "2") //menu item
              {
                for (int t = 0; t < wpnlRole.Controls.Count; t++)
                {
                  if (wpnlRole.Controls[t] is Lorrerex.eSolution.Controls.UltraWebTree)
                  {
                    Lorrerex.eSolution.Controls.UltraWebTree tnMenuItem = wpnlRole.Controls[t] as Lorrerex.eSolution.Controls.UltraWebTree;
                    if (tnMenuItem != null)
                    {
                      // A missing tag is skipped quietly, so actions for items absent from the
                      // menu file do nothing.
                      Lorrerex.eSolution.Controls.Node treeNode = tnMenuItem.Find(sTag) as Lorrerex.eSolution.Controls.Node;
                      if (treeNode != null)
                      {
                        // Here sVisible must parse as a boolean; "false" sets Hidden to true.
                        if (!string.IsNullOrEmpty(sVisible))
                          treeNode.Hidden = !System.Convert.ToBoolean(sVisible);
                        if (!string.IsNullOrEmpty(sText))
                          treeNode.Text = sText;
                      }
                    }
                  }
                }
              }
              else if (sMenuType == "1") // role
              {
                if (!string.IsNullOrEmpty(sVisible))
                {
                  // "true", in any case, clears the display style so the panel shows; "false"
                  // hides it.
                  if (sVisible.ToLower() == "true")
                    wpnlRole.Style["display"] = "";
                  else if (sVisible.ToLower() == "false")
                    wpnlRole.Style["display"] = "none";
                }

                if (!string.IsNullOrEmpty(sText))
                  wpnlRole.Text = sText;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Applies the enterprise header look: 204px width, 25px header height, gray borders, hover and
    /// collapsed background images, and panel padding. The shared panel formatting is applied last.
    /// </summary>
    private void FormatWebPanelEnt(Lorrerex.eSolution.Controls.WebPanel wpnlControl)
    {
      // general panel format
      wpnlControl.CssClass = "c-menu_header c-menu_header_bg";
      wpnlControl.Style.Add("width", "204px");
      wpnlControl.Header.ExpandedAppearance.Style.Width = Unit.Pixel(204);
      wpnlControl.Header.ExpandedAppearance.Styles.Height = Unit.Pixel(25);
      wpnlControl.Header.ExpandedAppearance.Styles.Padding.Left = Unit.Pixel(10);
      wpnlControl.Header.ExpandedAppearance.Styles.BorderColor = System.Drawing.Color.Gray;
      wpnlControl.PanelStyle.BorderColor = System.Drawing.Color.Gray;
      wpnlControl.PanelStyle.BorderDetails.ColorBottom = System.Drawing.Color.Transparent;
      wpnlControl.Header.BorderColor = System.Drawing.Color.Gray;

      // for expanded or collapsed images background color
      wpnlControl.Header.HoverAppearance.Styles.BackgroundImage = "~/Image/hovermenu.png";
      wpnlControl.Header.CollapsedAppearance.Styles.BackgroundImage = "~/Image/menubar.png";

      wpnlControl.PanelStyle.Padding.Top = Unit.Pixel(5);
      wpnlControl.PanelStyle.Padding.Bottom = Unit.Pixel(10);

      ControlUtil.FormatWebPanel(wpnlControl);
    }

    /// <summary>
    /// Loads the payroll menu user control from the configured payroll path or "~/ePayroll" into a
    /// cleared controlHolder.
    /// </summary>
    private void BuildEPayrollMenu()
    {
      controlHolder.Controls.Clear();
      string ePayrollPath = PathUtil.GetPayrollPath();
      if (string.IsNullOrEmpty(ePayrollPath))
        ePayrollPath = "~/ePayroll";
      UserControl ctrlPayroll = (UserControl)this.LoadControl(ePayrollPath + "/UserControls/MenuPayroll.ascx");
      controlHolder.Controls.Add(ctrlPayroll);

      // Shown only when the session application contains EPAYROLL, ignoring case. Otherwise the
      // control is loaded but hidden.
      if (LoginSession.EApplication.Trim().ToUpper().Contains("EPAYROLL"))
      {
        controlHolder.Visible = true;
      }
      else
      {
        controlHolder.Visible = false;
      }
    }

    /// <summary>
    /// Reads the Menu-category settings rows used to rename nodes by tag. Returns null when the
    /// read fails, which BuildMenu treats as having no overrides.
    /// </summary>
    private DataTable GetCustomMenuTable()
    {
      Lorrerex.eSolution.Adapter.ParameterAdapter.Parameter param =
        new Lorrerex.eSolution.Adapter.ParameterAdapter.Parameter();

      param.Query.Category = "Menu";
      string sTable = "dtMenu";

      //**************************************
      OpenDB();

      bool bOpen = adpMiscSetting.Open(ref DbConn, sTable, param);

      CloseDB();
      //**************************************

      if (!bOpen)
      {
        return null;
      }
      // The table is read from the connection's data set after CloseDB, the same way
      // GetApplicationTable does.
      return DbConn.dbDataSet.Tables[sTable];
    }

    /// <summary>
    /// Doubles each single quote for use inside a quoted SQL literal, so O'Neil becomes O''Neil.
    /// Null stays null.
    /// </summary>
    private static string SqlEscape(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Applies database menu profiles to the panels of the newer modules. CFG_ROLE gives this
    /// employee's roles and their MENU_PROFILE for the module. For each matching panel, CFG_MENU
    /// lists which tags stay visible and their optional names. Every node without a matching
    /// CFG_MENU row is hidden, overriding earlier actions.
    /// </summary>
    private void ProcessRoleMenu(string module)
    {
      List<string> lstRoleProfile = new List<string>();
      DataTable dtRole = new DataTable();
      DataTable dtRoleProfile = new DataTable();

      // Roles are matched on module, on a flow equal to the lower-cased module, and on the
      // employee number compared in upper case.
      string sqlRole = "select * from CFG_ROLE where MODULE = '" + SqlEscape(module) + "' and FLOW='" + SqlEscape(module.ToLower()) + "' and upper(EMP_NO)='" + SqlEscape(LoginSession.EmpNo.ToUpper()) + "' ";
      string sqlProfile = "select * from CFG_MENU where MODULE = '" + SqlEscape(module) + "' ";

      OpenDB();
      bool isORole = DbConn.OpenTable(sqlRole, ref dtRole);
      bool isOProfile = DbConn.OpenTable(sqlProfile, ref dtRoleProfile);
      CloseDB();

      // Any failed read or empty result returns before a node is touched, leaving the menu as
      // ProcessMenuAction set it. A read error is stored in ErrMsg.
      if (!isORole)
      {
        ErrMsg = DbConn.ErrMsg;
        return;
      }

      if (dtRole.Rows.Count == 0)
      {
        return;
      }

      if (!isOProfile)
      {
        ErrMsg = DbConn.ErrMsg;
        return;
      }

      if (dtRoleProfile.Rows.Count == 0)
      {
        return;
      }

      foreach (DataRow dr in dtRole.Rows)
      {
        string role = dr["ROLE"].ToTrim();
        string profile = dr["MENU_PROFILE"].ToTrim();

        if (string.IsNullOrEmpty(profile))
        {
          continue;
        }
        else
        {
          // import from single profile menu item
          DataRow[] drs = dtRoleProfile.Select("ROLE='" + role + "' and PROFILE='" + profile + "'");
          // A role is used only when it has a profile and at least one CFG_MENU row for that role
          // and profile. CFG_ROLE.ROLE values must equal the menu file's role Type for the panel
          // IDs to line up.
          if (drs.Length == 0)
          {
            continue;
          }

          // Worked example: module "Leave", role "emp" and profile "P1" give "Leave_emp@P1".
          string id = module + "_" + role+"@" + profile;
          lstRoleProfile.Add(id);
        }
      }

      for (int i = 0; i < dvMenu.Controls.Count; i++)
      {
        Lorrerex.eSolution.Controls.WebPanel panel;
        if ((panel = dvMenu.Controls[i] as Lorrerex.eSolution.Controls.WebPanel) != null)
        {
          // Matching is by substring, so panel "Leave_emp" matches "Leave_emp@P1". When a role has
          // several profiles, the first recorded one is used.
          if (!lstRoleProfile.Any(m=>m.Contains(panel.ID)))
          {
            continue;
          }

          string roleProfile = lstRoleProfile.First(m => m.Contains(panel.ID));

          // Removing "Leave_" from "Leave_emp@P1" and splitting on '@' gives role "emp" and
          // profile "P1".
          string[] arr = roleProfile.Replace(module + "_","").Split('@');

          string role = arr[0];
          string profile = arr[1];

          for (int n = 0; n < panel.Controls.Count; n++)
          {
            Lorrerex.eSolution.Controls.UltraWebTree uw;
            if ((uw = panel.Controls[n] as Lorrerex.eSolution.Controls.UltraWebTree) != null)
            {
              foreach (Lorrerex.eSolution.Controls.Node node in uw.Nodes)
              {
                // A node stays visible only if its tag has a row under this role and profile. A
                // non-blank ITEM_NAME from that row replaces its text.
                DataRow[] drs = dtRoleProfile.Select(string.Format("ROLE='{0}' and PROFILE='{1}' and TAG='{2}'", role, profile, node.Tag));
                node.Hidden = drs.Length != 0 ? false : true;
                node.Text = (drs.Length != 0 && !string.IsNullOrEmpty(drs[0]["ITEM_NAME"].ToTrim())) ? drs[0]["ITEM_NAME"].ToTrim() : node.Text;
                                         
              }
            }
          }
        }
      }

    }

    /// <summary>
    /// Runs each action in list order, dispatching on the action name. VisibleRoleMenu reads
    /// ActionValue1 as the flag. VisibleMenuItem takes ActionValue1 as the tag and ActionValue2 as
    /// the flag. The two rename actions pass ActionValue1 and ActionValue2 on as text and
    /// visibility, or as tag and text. Unknown names are ignored.
    /// </summary>
    private void ProcessMenuAction(MenuActionItemList itmListMenuAction)
    {
      foreach (MenuActionItem objMenuAction in itmListMenuAction)
      {
        if (objMenuAction.Action == "VisibleRoleMenu")
        {
          VisibleRoleMenu(objMenuAction.Module, objMenuAction.Role, Convert.ToBoolean(objMenuAction.ActionValue1));
        }
        else if (objMenuAction.Action == "VisibleMenuItem")
        {
          VisibleMenuItem(objMenuAction.Module, objMenuAction.Role, objMenuAction.ActionValue1, Convert.ToBoolean(objMenuAction.ActionValue2));
        }
        else if (objMenuAction.Action == "SetRoleMenuName")
        {
          SetRoleMenuName(objMenuAction.Module, objMenuAction.Role, objMenuAction.ActionValue1, objMenuAction.ActionValue2);
        }
        else if (objMenuAction.Action == "SetMenuItemName")
        {
          SetMenuItemName(objMenuAction.Module, objMenuAction.Role, objMenuAction.ActionValue1, objMenuAction.ActionValue2);
        }
      }
    }

    /// <summary>
    /// With the connection open, looks up the employee and then the employee under the query's
    /// conditions. The application is viewable when the employee has no EMPLOYEE row, or when the
    /// query-filtered lookup returns no row.
    /// </summary>
    public bool IsView(string queryCode, string empNo)
    {
      OpenDB();
      DataTable dtEmployee = GetEmployee(queryCode, empNo);
      // No EMPLOYEE row for this number means no restriction, so it returns true without running
      // the query lookup.
      if (dtEmployee.Rows.Count == 0)
      {
        CloseDB();
        return true;
      }
      DataTable dtEmployeeQuery = GetEmployeeByQuery(queryCode, empNo);
      CloseDB();
      // True when the conditions exclude the employee, and false when the employee satisfies them.
      return dtEmployeeQuery.Rows.Count == 0;
    }

    /// <summary>
    /// Selects the EMP_NO row for one employee on the already open connection. Returns null and
    /// sets ErrMsg when the read fails.
    /// </summary>
    public DataTable GetEmployee(string sQueryCode, string empNo)
    {
      string sQuery = GetQuery(sQueryCode);
      string sqlEmployee = "select EMP_NO from EMPLOYEE where EMP_NO = '" + SqlEscape(empNo) + "' order by EMP_NO";


      DataTable dt = new DataTable();
      if (!DbConn.OpenTable(sqlEmployee, ref dt))
      {
        ErrMsg = DbConn.ErrMsg;
        return null;
      }

      return dt;
    }



    /// <summary>
    /// Selects the employee only if they satisfy the query text from GetQuery, which is appended
    /// straight after the quoted number. Returns null and sets ErrMsg on a failed read.
    /// </summary>
    public DataTable GetEmployeeByQuery(string sQueryCode, string empNo)
    {
      string sQuery = GetQuery(sQueryCode);
      string sqlEmployee = "select EMP_NO from EMPLOYEE where EMP_NO = '" + SqlEscape(empNo) + "'" + sQuery + " order by EMP_NO";


      DataTable dt = new DataTable();
      if (!DbConn.OpenTable(sqlEmployee, ref dt))
      {
        ErrMsg = DbConn.ErrMsg;
        return null;
      }

      return dt;
    }

    /// <summary>
    /// Chooses the condition source from the ConnectionType app setting: "ADS" reads the QUERY
    /// table, "SQL" reads REPORTMAIN, and any other value gives "1=0".
    /// </summary>
    public string GetQuery(string sQueryCode)
    {
      string connectionType = ConfigurationManager.AppSettings["ConnectionType"].Trim();
      if (connectionType == "ADS") return GetQueryFromAds(sQueryCode);
      else if (connectionType == "SQL") return GetQueryFromSql(sQueryCode);
      else return "1=0";
    }

    /// <summary>
    /// Returns the QUERYSTRING of the first REPORTMAIN row, by ID, whose REPORTNAME equals the
    /// code. It returns empty when there is no such row and "1=0" on a failed read.
    /// </summary>
    public string GetQueryFromSql(string sQueryCode)
    {
      string sQuery = "";

      string sqlQuery = "select QUERYSTRING from REPORTMAIN where REPORTNAME = '" + SqlEscape(sQueryCode) + "' order by ID";

      bool bOpen = DbConn.OpenTable(sqlQuery, "dtQuery");

      DataTable dt = DbConn.dbDataSet.Tables["dtQuery"];

      if (!bOpen)
      {
        ErrMsg = DbConn.ErrMsg;
        return "1=0";
      }
      else
      {
        // Only the first row is used, and its text is returned as stored, without a leading " and
        // ".
        if (dt.Rows.Count > 0) sQuery = dt.Rows[0]["QUERYSTRING"].ToString().Trim();
        return sQuery;
      }
    }

    /// <summary>
    /// Builds a condition from the code's QUERY rows in ID order. Each row contributes STATUS, an
    /// EMPLOYEE field test, STATUS2 and RELATION, so those columns must supply any brackets and
    /// AND/OR joins. The result is wrapped in brackets and prefixed with " and ".
    /// </summary>
    public string GetQueryFromAds(string sQueryCode)
    {

      string sQuery = "";

      string sqlQuery = "select FIELD,OP,VALUE,RELATION,[TYPE],STATUS,STATUS2 from QUERY where CODE = '" + SqlEscape(sQueryCode) + "' order by ID";

      bool bOpen = DbConn.OpenTable(sqlQuery, "dtQuery");
      DataTable dt = DbConn.dbDataSet.Tables["dtQuery"];

      if (!bOpen)
      {
        ErrMsg = DbConn.ErrMsg;
        return "1=0";
      }
      else
      {

        // Type A compares as quoted text, type D as a yyyy-MM-dd date literal, and any other type,
        // or D with no value, is appended with its value unquoted.
        foreach (DataRow dr in dt.Rows)
        {
          if (dr["TYPE"].ToString().Trim() == "A")
          {
            // An empty text value also accepts NULL. For example, FIELD GRADE with OP "=" gives
            // "(EMPLOYEE.GRADE='' OR EMPLOYEE.GRADE IS NULL)".
            if (dr["VALUE"].ToString().Trim() == "")
              sQuery = sQuery + dr["STATUS"].ToString().Trim() + "(EMPLOYEE." + dr["FIELD"].ToString().Trim() + dr["OP"].ToString().Trim() + "'' OR EMPLOYEE." + dr["FIELD"].ToString().Trim() + " IS NULL) " + dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
            else
            {
              string sField = dr["FIELD"].ToString().Trim();
              // These five fields are compared through their code columns. For example, DEPARTMENT
              // "=" D01 gives "EMPLOYEE.DEPARTMENT_CODE='D01'", with quotes in the value doubled.
              if (sField.ToUpper() == "DEPARTMENT") sField = sField.Replace("DEPARTMENT", "DEPARTMENT_CODE");
              if (sField.ToUpper() == "COST_CENTRE") sField = sField.Replace("COST_CENTRE", "COST_CENTRE_CODE");
              if (sField.ToUpper() == "SECTION") sField = sField.Replace("SECTION", "SECTION_CODE");
              if (sField.ToUpper() == "CATEGORY") sField = sField.Replace("CATEGORY", "CATEGORY_CODE");
              if (sField.ToUpper() == "OCCUPATION") sField = sField.Replace("OCCUPATION", "OCCUPATION_CODE");
              sQuery = sQuery + dr["STATUS"].ToString().Trim() + "EMPLOYEE." + sField + dr["OP"].ToString().Trim() + "'" + dr["VALUE"].ToString().Trim().Replace("'", "''") + "' " + dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
            }
          }
          else if (dr["TYPE"].ToString().Trim() == "D" && dr["VALUE"].ToString().Trim() != "")
          {
            // The value is parsed with Convert.ToDateTime and written as yyyy-MM-dd, so 5 March
            // 2020 becomes '2020-03-05'.
            sQuery = sQuery + dr["STATUS"].ToString().Trim() + "EMPLOYEE." + dr["FIELD"].ToString().Trim() + dr["OP"].ToString().Trim() + "'" + Convert.ToDateTime(dr["VALUE"]).ToString("yyyy-MM-dd") + "' " + dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
          }
          else
            sQuery = sQuery + dr["STATUS"].ToString().Trim() + "EMPLOYEE." + dr["FIELD"].ToString().Trim() + dr["OP"].ToString().Trim() + dr["VALUE"].ToString().Trim() + " " + dr["STATUS2"].ToString().Trim() + " " + dr["RELATION"].ToString().Trim() + " ";
        }

        // The code "ALL" replaces whatever was built with "1=1", matching every employee.
        if (sQueryCode == "ALL") sQuery = "1=1";
        else if (sQuery != "") sQuery = "(" + sQuery + ")";

        // Worked example: a single DEPARTMENT row ends as " and (EMPLOYEE.DEPARTMENT_CODE='D01'
        // )", ready to follow the EMP_NO test. A code with no rows returns an empty string.
        if (!string.IsNullOrEmpty(sQuery)) sQuery = " and " + sQuery;
        return sQuery;
      }
    }
  }
}
