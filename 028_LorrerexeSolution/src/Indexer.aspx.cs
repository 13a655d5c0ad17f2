/*
 * Builds the main frameset page for a signed-in user and picks one of two layouts from the
 * session's top-menu flag. InitControl always runs first on the initial request and loads the
 * frame sizes and header labels that the chosen layout then uses. In the top-menu layout,
 * GenerateMenuList reads the enabled applications from the database. For each one it loads the
 * menu definition, applies per-user visibility overrides (built by GetMenuActionItemList and
 * applied through ProcessRoleMenu and ProcessMenuItem), and writes the menu markup, an optional
 * mobile menu and a script that binds each menu anchor to its panel. In the other layout the page
 * only points its top and left frames at separate pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.XPath;
using System.Text;
using System.Web.UI;
using System.Configuration;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using AjaxPro;

namespace Lorrerex.eSolution
{
    public partial class Indexer : BasePage
    {
        /// <summary>
        /// Layout and branding values with built-in defaults. InitControl replaces them from
        /// application settings when a non-empty value is configured. They are protected so the
        /// page's markup, which derives from this class, can read them. The sizes are bare numbers
        /// and get a px suffix when applied.
        /// </summary>
        protected string sTopFrameHeight = "100";
        protected string sLeftFrameWidth = "240";
        protected string sSolutionName = "eSolution";
        /// <summary>
        /// Copy of the session's top-menu flag, filled by InitControl; it stays empty until then.
        /// </summary>
        protected string sTopMenu = string.Empty;

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);
        }

        /// <summary>
        /// Everything here runs only on the first request; postbacks rebuild nothing and rely on
        /// the controls keeping their state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Must run before either branch, because the frame height and width used below
                // come from the settings it loads.
                InitControl();

                if (Lorrerex.WebUtil.LoginSession.TopMenu == "1")
                {
                    //for notebook
                    tblHeader.Visible = true;
                    leftframe.Visible = false;

                    // GenerateMenuList queries through DbConn, so it is called between OpenDB and
                    // CloseDB.
                    OpenDB();
                   
                    GenerateMenuList(false);
   
                    CloseDB();
                }
                else
                {
                    //for desktop
                    divTopFrame.Visible = true;
                    // With no TopFrameHeight setting the top frame div gets a height of 100px; a
                    // setting of 80 gives 80px.
                    divTopFrame.Style.Add(HtmlTextWriterStyle.Height, sTopFrameHeight + "px");
                    // In this layout the header and the menu come from Top.aspx and LeftNew.aspx
                    // instead of being generated here.
                    topframe.Attributes.Add("src", "Top.aspx");

                    leftframe.Style.Add(HtmlTextWriterStyle.Width, sLeftFrameWidth + "px");
                    leftframe.Attributes.Add("src", "LeftNew.aspx");
                }
            }
        }
        /// <summary>
        /// Returns "1" when MobileUtil reports a mobile client and an empty string otherwise. A new
        /// MobileUtil is created on every read, so the value is not cached.
        /// </summary>
        public string IsMobile
        {
            get
            {
                MobileUtil mu = new MobileUtil();
                return mu.IsMobile() ? "1" : "";
            }
        }
        /// <summary>
        /// Passes the session's tab-window flag through unchanged, as a string.
        /// </summary>
        public string TabWindow
        {
            get
            {
                return LoginSession.TabWindow;
            }
        }
        #region "Private Method"
        /// <summary>
        /// Each setting overrides its default only when it is present and non-empty, so a blank
        /// entry keeps the default rather than producing an empty size.
        /// </summary>
        private void InitControl()
        {
            if (ConfigurationManager.AppSettings["LeftFrameWidth"] != null && ConfigurationManager.AppSettings["LeftFrameWidth"].ToString() != "")
                sLeftFrameWidth = ConfigurationManager.AppSettings["LeftFrameWidth"].ToString();

            if (ConfigurationManager.AppSettings["TopFrameHeight"] != null && ConfigurationManager.AppSettings["TopFrameHeight"].ToString() != "")
                sTopFrameHeight = ConfigurationManager.AppSettings["TopFrameHeight"].ToString();

            if (ConfigurationManager.AppSettings["SolutionName"] != null && ConfigurationManager.AppSettings["SolutionName"].ToString() != "")
                sSolutionName = ConfigurationManager.AppSettings["SolutionName"].ToString();

            sTopMenu = LoginSession.TopMenu;

            // Shows the employee as name followed by number in brackets, for example A[001] for
            // name A and number 001.
            lblEmpInfo.Text = string.Format("{0}[{1}]", LoginSession.EmpName, LoginSession.EmpNo);

            string sCompany = "";
            // The company is appended in brackets after the login time only when the session's
            // ShowLoginCom flag is "1".
            if (LoginSession.ShowLoginCom == "1")
                sCompany = " [" + LoginSession.Company + "]";

            lblLoginDateTime.Text = LoginSession.LogDateTime.Trim() + sCompany;
            // Year and month are joined with no separator between them.
            lblLoginPeriod.Text = LoginSession.Year + LoginSession.Month;

            MobileUtil mu = new MobileUtil();
            // The tab-window navigation list stays hidden on mobile clients even when the session
            // enables tab windows.
            if (!mu.IsMobile() && LoginSession.TabWindow == "1")
            {
                ulTabWindowNav.Visible = true;
            }
        }
        /// <summary>
        /// Builds three outputs. litMenu gets the top-level list items followed by one drop-down
        /// panel per application, litMobileMenu gets a nested list when the client is mobile, and
        /// ltMenuScript gets a script block with one jkmegamenu.definemenu call per anchor and
        /// panel pair. Anchor and panel ids are numbered by iAppRow in two separate traversals, so
        /// both traversals must apply the same renaming and skipping rules or the ids stop
        /// matching.
        /// </summary>
        protected void GenerateMenuList(bool bIsClickMenu)
        {
            // The script block is opened here and closed only at the very end; an early return
            // below leaves ltMenuScript unset.
            StringBuilder sbJS = new StringBuilder("<script type=\"text/javascript\">");
            StringBuilder sbMenu = new StringBuilder("");
            StringBuilder sbMobileMenu = new StringBuilder(1024);
            MobileUtil mu = new MobileUtil();
            bool isMobile = mu.IsMobile();

            // Optional configured start application; when it is blank, the first active module
            // fills it in below.
            string sStartEApplication = string.Empty;
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["StartEApplication"]))
            {
                sStartEApplication = ConfigurationManager.AppSettings["StartEApplication"].ToString();
            }

            // May be null when the query produced no table. All menu building sits inside the null
            // check, so a null table yields an empty menu and an empty script block.
            DataTable dtApp = GetApplicationTable();
            int iAppRow = 1;

            if (dtApp != null)
            {
                //check admin example administrator/admin
                if (LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) ||
                    LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase))
                {
                    // ADMIN and ADMINISTRATOR, in any case, get an extra System Setup entry with
                    // order 99. It is added to the fetched table itself, and its menu actions come
                    // from the SystemSetup case of GetMenuActionItemList.
                    DataRow drApp = dtApp.NewRow();
                    drApp["PARAM"] = "SystemSetup";
                    drApp["MEMO"] = "System Setup";
                    drApp["SORT_ORDER"] = "99";
                    dtApp.Rows.Add(drApp);
                }

                //Change sort order, display custom order with 0 +ve.
                foreach (DataRow dr in dtApp.Rows)
                {
                    // Null or blank orders become "0" so every row has a sortable value; such rows
                    // sort ahead of rows with higher orders.
                    if (dr["SORT_ORDER"] == DBNull.Value ||
                        dr["SORT_ORDER"].ToString().Trim().Length == 0)
                        dr["SORT_ORDER"] = "0";
                }
                // Commits the edits so the rows are plain unchanged rows before the view copies
                // them.
                dtApp.AcceptChanges();
                //sort
                DataView dv = new DataView(dtApp);
                // eEmployee never appears in the menu. ToTable produces a new filtered and sorted
                // table, so both traversals below work on a copy detached from the database
                // dataset.
                dv.RowFilter = "PARAM<>'eEmployee'";
                dv.Sort = "SORT_ORDER asc";
                dtApp = dv.ToTable();
                dv = null;

                //traverse first
                string sEApplication = LoginSession.EApplication;
                // Shared by both traversals; the lambda below captures and reassigns these values
                // as well as iAppRow and sStartEApplication.
                string sModule = string.Empty;
                string sModuleId = string.Empty;
                bool bActive = false;

                // ToList materialises the sorted rows, and the lambda runs once per row in that
                // order.
                dtApp.AsEnumerable().ToList().ForEach(drApp =>
                {
                    sModule = drApp["PARAM"].ToString().Trim();
                    bActive = true;
                    //menu list en & cn different, just hard code here
                    if (sModule == "eTimeClock")
                    {
                        // eTimeClock is shown and looked up as eAttendance, and ASPeBooking as
                        // eBooking. eCustomer and eInvoice are skipped entirely and do not consume
                        // a number.
                        sModule = "eAttendance";
                    }
                    else if (sModule == "ASPeBooking")
                    {
                        sModule = "eBooking";
                    }
                    else if (sModule == "eCustomer" || sModule == "eInvoice")
                    {
                        bActive = false;
                    }

                    if (bActive)
                    {
                        // Trace: with no StartEApplication setting and session application eJob,
                        // the first active module eLeave is assigned here and then replaced by
                        // eJob below. From then on the value equals the session application, so
                        // only the matching module gets the current marker.
                        if (iAppRow == 1 && string.IsNullOrEmpty(sStartEApplication))
                            sStartEApplication = sModule;

                        if (!sStartEApplication.Equals(sEApplication, StringComparison.CurrentCultureIgnoreCase))
                            sStartEApplication = sEApplication;

                        string sMenuText = sModule;
                        // Menu text is the MEMO when it is non-blank, otherwise the module name
                        // after renaming, so an eTimeClock row without a MEMO shows eAttendance.
                        if (drApp["MEMO"] != DBNull.Value && drApp["MEMO"].ToString().Trim().Length > 0)
                            sMenuText = drApp["MEMO"].ToString().Trim();

                        // Produces an anchor item with id megaanchor_N, where N counts active
                        // modules from 1, and a CSS class from GetModuleIconClass such as "eleave
                        // current".
                        sbMenu.Append(string.Format("<li id=\"megaanchor_{0}\" class=\"main_menu {1}\"><a href=\"javascript:void(0);\">{2}</a></li>",
                            iAppRow,
                            GetModuleIconClass(sModule, sStartEApplication),
                            sMenuText));
                        // Incremented only for active rows, so the numbers stay consecutive; the
                        // second traversal relies on reproducing this exact sequence.
                        iAppRow++;

                    }

                });
                sbMenu.Append("\r");
                // The end of the method replaces this assignment with the full text. It only
                // survives when the second traversal returns early, which leaves the list items
                // without their panels.
                litMenu.Text = sbMenu.ToString();

                //traverse two

                iAppRow = 1;
                // Second traversal: the counter is reset and each active module's panel is built.
                // The rename and skip rules repeat the first traversal's so that megamenu_N pairs
                // with megaanchor_N.
                for (int i = 0; i < dtApp.Rows.Count; i++)
                {
                    sModule = dtApp.Rows[i]["PARAM"].ToString().Trim();

                    bActive = true;
                    //menu list en & cn different, just hard code here
                    if (sModule == "eTimeClock")
                    {
                        sModule = "eAttendance";
                    }
                    else if (sModule == "ASPeBooking")
                    {
                        sModule = "eBooking";
                    }
                    else if (sModule == "eCustomer" || sModule == "eInvoice")
                    {
                        bActive = false;
                    }

                    if (bActive)
                    {
                        sModuleId = "megaanchor_" + iAppRow.ToString();
                        string sModuleMenuId = "megamenu_" + iAppRow.ToString();

                        // Loads the module's menu definition, which must hold a Role table and a
                        // MenuItem table. A missing dataset or an empty Role table stops the whole
                        // build with ErrMsg set, so later modules get no panels and no script
                        // calls.
                        DataSet dsMenu = GetMenuDataSet(sModule, "");
                        if (dsMenu == null)
                        {
                            ErrMsg = sModule + " xml menu file can't be found. Please create " +
                                                  sModule + " xml menu under eSolution.";
                            return;
                        }

                        if (dsMenu.Tables["Role"] == null ||
                            dsMenu.Tables["Role"].Rows.Count < 1)
                        {
                            ErrMsg = sModule + " menu role table can't be null.";
                            return;
                        }

                        if (dsMenu.Tables["MenuItem"] == null ||
                            dsMenu.Tables["Role"].Rows.Count < 1)
                        {
                            ErrMsg = sModule + " menu item table can't be null.";
                            return;
                        }

                        DataTable dtRoleMenu = dsMenu.Tables["Role"];
                        // ProcessRoleMenu edits the Role table in place. MenuItem is copied first,
                        // so ProcessMenuItem edits the copy and the loaded dataset's table stays
                        // as it was.
                        DataTable dtMenuItem = dsMenu.Tables["MenuItem"].Copy();
                        // Overrides are looked up by the renamed module name; for example, a PARAM
                        // of ASPeBooking uses the eBooking case.
                        List<MenuActionItem> lstMenuAction = GetMenuActionItemList(sModule);
                        dtRoleMenu = ProcessRoleMenu(dtRoleMenu, lstMenuAction);
                        dtMenuItem = ProcessMenuItem(dtMenuItem, lstMenuAction);

                        if (isMobile)
                        {
                            // Mobile menu nesting is module item, then a list of role items, each
                            // with a list of links. Every opened ul and li is closed after its
                            // links and again after its roles.
                            sbMobileMenu.AppendLine(string.Format("<li><a href='#'>{0}</a>", sModule));
                            sbMobileMenu.AppendLine("<ul>");
                        }

                        // Binds anchor megaanchor_N to panel megamenu_N, opened on click.
                        sbJS.Append("jkmegamenu.definemenu(\"" + sModuleId + "\", \"" + sModuleMenuId + "\", \"click\");\n");
                        sbMenu.Append("<div id=\"" + sModuleMenuId + "\" class=\"megamenu megamenu-border\"><div class=\"megamenu-content\">");
                        sbMenu.Append("\r\t\t");
                        sbMenu.Append("<div class='column-left'>");
                        string sRoleType = string.Empty;
                        string sRoleText = string.Empty;
                        string sRoleVisible = string.Empty;

                        //row is role
                        foreach (DataRow drRoleMenu in dtRoleMenu.Rows)
                        {
                            sRoleType = drRoleMenu["TYPE"].ToString().Trim();
                            sRoleText = drRoleMenu["TEXT"].ToString().Trim();
                            sRoleVisible = drRoleMenu["VISIBLE"].ToString().Trim();

                            // Roles whose Visible is N after ProcessRoleMenu's overrides get no
                            // column; any other value, including blank, shows the role.
                            if (sRoleVisible.Equals("N", StringComparison.CurrentCultureIgnoreCase))
                            {
                                continue;
                            }
                            else
                            {
                                // Picks the role's items marked Y or having no Visible value. A
                                // role left with no such items gets no column and no heading, so
                                // empty headings never appear.
                                DataRow[] drMenuArr = dtMenuItem.Select("Role_Id='" + drRoleMenu["Role_Id"].ToString().Trim() + "' and (VISIBLE='Y' or VISIBLE is null)");
                                if (drMenuArr.Length == 0)
                                {
                                    continue;
                                }

                                // Each shown role becomes a column headed by its TEXT, with its
                                // links inside a list.
                                sbMenu.Append("<div class=\"column\">");
                                sbMenu.Append("\r\t\t");
                                sbMenu.Append("<h3>" + sRoleText + "</h3>");
                                sbMenu.Append("\r\t\t");
                                sbMenu.Append("<ul>");
                                sbMenu.Append("\r\t\t\t");

                                if (isMobile)
                                {
                                    sbMobileMenu.AppendLine(string.Format("<li><a href='#'>{0}</a>", sRoleText));
                                    sbMobileMenu.AppendLine("<ul>");
                                }

                                DataView dvMenuItem = new DataView(dtMenuItem);
                                dvMenuItem.RowFilter = "Role_Id='" + drRoleMenu["Role_Id"].ToString().Trim() + "'";
                                dvMenuItem.Sort = "OrderNo asc";

                                foreach (DataRow drMenu in drMenuArr)
                                {
                                    //skip menu which property visible is N
                                    if (drMenu["VISIBLE"].ToString().Trim() == "N")
                                    {
                                        continue;
                                    }

                                    string sName = drMenu["ItemName"].ToString().Trim();
                                    string sHyperLink = drMenu["ItemUrl"].ToString().Trim();
                                    // Appends the module as a system query value, choosing the
                                    // separator by whether the URL already has a query: page.aspx
                                    // becomes page.aspx?system=eLeave, and page.aspx?a=1 becomes
                                    // page.aspx?a=1&system=eLeave.
                                    if (sHyperLink.Contains("?"))
                                        sHyperLink += "&";
                                    else
                                        sHyperLink += "?";
                                    sHyperLink = sHyperLink + "system=" + sModule;

                                    string sMenuImage = drMenu["ImgUrl"].ToString().Trim();
                                    // The target URL goes into rel while href does nothing, so
                                    // following the link needs script that reads rel. A new Guid
                                    // gives every item a unique id, and ImgUrl becomes the item's
                                    // background image.
                                    sbMenu.Append(@"<li style=""background: url(" + sMenuImage + @") no-repeat;""><a id=""nav-menu-item_" + Guid.NewGuid() + "\"" + @" href=""javascript:void(0);"" rel=""" + sHyperLink + @""">" + sName + @"</a></li>");
                                    sbMenu.Append("\r\t\t\t");
                                    if (isMobile)
                                    {
                                        sbMobileMenu.AppendLine(string.Format("<li><a href='#' rel='{1}'>{0}</a></li>",
                                            sName, sHyperLink));
                                    }
                                }
                                // Closing tags mirror the column's opening tags; the escape
                                // sequences only lay out the generated source.
                                sbMenu.Append("\r\t\t");
                                sbMenu.Append("</ul>");
                                sbMenu.Append("\n\r\t");
                                sbMenu.Append("</div>");
                                sbMenu.Append("\n");
                                if (isMobile)
                                {
                                    sbMobileMenu.AppendLine("</ul>");
                                    sbMobileMenu.AppendLine("</li>");
                                }
                            }
                        }
                        // Closes the left column, then adds a right column with the module's image
                        // from GetModuleImage and a clearing div that ends the panel.
                        sbMenu.Append("</div>\n\r");
                        sbMenu.Append("<div class=\"column-right\">");
                        sbMenu.Append(string.Format("<img src='Image/TopMenuIcon/{0}'/>", GetModuleImage(sModule)));
                        sbMenu.Append("</div>");
                        sbMenu.Append("<div style=\"clear: left;\"></div></div></div>");
                        sbMenu.Append("\n");
                        if (isMobile)
                        {
                            sbMobileMenu.AppendLine("</ul>");
                            sbMobileMenu.AppendLine("</li>");
                        }
                        iAppRow++;
                    }
                }
            }
            dtApp = null;

            // Trim drops trailing whitespace, such as the newline after the last panel.
            litMenu.Text = sbMenu.ToString().Trim();
            if (isMobile)
            {
                // On non-mobile clients litMobileMenu is left untouched.
                litMobileMenu.Text = sbMobileMenu.ToString();
            }

            // When the build completes, the block holds one definemenu call per active module, in
            // menu order.
            sbJS.Append("</script>");
            ltMenuScript.Text = sbJS.ToString();
        }
        /// <summary>
        /// Applies VisibleRoleMenu actions to role rows. For each row, the first action whose Role
        /// equals the row's Type, compared case-insensitively, decides Visible: Y when ActionValue1
        /// is "true" in any case, N otherwise. Rows with no matching action keep the Visible value
        /// from the menu definition. The table is changed in place and returned.
        /// </summary>
        private DataTable ProcessRoleMenu(DataTable dtRoleMenu, List<MenuActionItem> lstMenuAction)
        {
            //process role visible data from action in ModuleUtil
            foreach (DataRow drRole in dtRoleMenu.Rows)
            {
                // These column names differ in case from TYPE and VISIBLE read in
                // GenerateMenuList; DataRow lookup by name falls back to a case-insensitive match,
                // so both refer to the same columns.
                string sRoleType = drRole["Type"].ToString().Trim();
                string sVisible = drRole["Visible"].ToString().Trim();

                var vMenuAction = from itm in lstMenuAction
                                  where itm.Role.Equals(sRoleType, StringComparison.CurrentCultureIgnoreCase) &&
                                        itm.Action.Equals("VisibleRoleMenu", StringComparison.CurrentCultureIgnoreCase)
                                  select itm;

                // Example: an action with Role sys and ActionValue1 true sets a row of Type sys to
                // Y; ActionValue1 false would set it to N.
                if (vMenuAction.Count() > 0)
                {
                    drRole["Visible"] = vMenuAction.First().ActionValue1.Equals("true", StringComparison.CurrentCultureIgnoreCase) ? "Y" : "N";
                }
            }
            // Commits the edits so the row states read as unchanged.
            dtRoleMenu.AcceptChanges();
            return dtRoleMenu;
        }
        /// <summary>
        /// Applies VisibleMenuItem actions to item rows by matching ActionValue1 to the row's Tag,
        /// case-insensitively. The action's Role is not compared, so a tag matches under whatever
        /// role its item sits. When several actions match, each overwrites Visible in turn and the
        /// last one wins: ActionValue2 "true" gives Y, anything else N.
        /// </summary>
        private DataTable ProcessMenuItem(DataTable dtMenuItem, List<MenuActionItem> lstMenuAction)
        {
            //process menu item visible data from action in ModuleUtil
            foreach (DataRow drMenu in dtMenuItem.Rows)
            {
                string sTag = drMenu["Tag"].ToString().Trim();
                string sVisible = drMenu["Visible"].ToString().Trim();

                //check action list for visible attrib
                var vMenuAction = from itm in lstMenuAction
                                  where itm.Action.Equals("VisibleMenuItem", StringComparison.CurrentCultureIgnoreCase) &&
                                        itm.ActionValue1.Equals(sTag, StringComparison.CurrentCultureIgnoreCase)
                                  select itm;

                if (vMenuAction.Count() > 0)
                {
                    foreach (var ma in vMenuAction)
                    {
                        // Example: Tag SysResetPwd with an action whose ActionValue2 is false
                        // becomes N, and GenerateMenuList then leaves that item out.
                        drMenu["Visible"] = ma.ActionValue2.Equals("true", StringComparison.CurrentCultureIgnoreCase) ? "Y" : "N";
                    }
                }
            }
            dtMenuItem.AcceptChanges();
            return dtMenuItem;
        }
        /// <summary>
        /// Gets the application table.
        /// </summary>
        /// <returns></returns>
        private DataTable GetApplicationTable()
        {
            // Requests parameter rows of category System with value T, in descending order, loaded
            // into DbConn's dataset under the name MiscSettingTable.
            ParameterAdapter.Parameter oTable = new ParameterAdapter.Parameter();
            ParameterAdapter oAdapter = new ParameterAdapter();
            oTable.Query.Category = "System";
            oTable.Query.Value = "T";
            oTable.OrderBy = ParameterAdapter.OrderBy.Descending;
            string sTableName = "MiscSettingTable";

            // The result is read from DbConn's dataset rather than from the returned flag. The
            // collection indexer gives null when no table of that name exists, which
            // GenerateMenuList tests for, and rows the caller adds land in this shared table.
            bool bResult = oAdapter.Open(ref DbConn, sTableName, oTable);

            return DbConn.dbDataSet.Tables[sTableName];
        }
        /// <summary>
        /// Maps a module to its CSS class, defaulting to home for any name not listed; eTimeClock
        /// and eAttendance share etimeclock. When the module equals sStartEApplication,
        /// case-insensitively, " current" is appended: eLeave with start eLeave gives "eleave
        /// current", and eHR with another start gives "home".
        /// </summary>
        private string GetModuleIconClass(string sModule, string sStartEApplication)
        {
            string sClass = "home";
            string sModuleClass = string.Empty;
            switch (sModule)
            {
                case "eLeave":
                    sClass = "eleave";
                    break;
                case "eCasualLabor":
                    sClass = "ecasuallabor";
                    break;
                case "eJob":
                    sClass = "ejob";
                    break;
                case "eBooking":
                    sClass = "ebooking";
                    break;
                case "eTraining":
                    sClass = "etraining";
                    break;
                case "eFAQ":
                    sClass = "efaq";
                    break;
                case "eCRM":
                    sClass = "ecrm";
                    break;
                case "eCustomer":
                    sClass = "ecustomer";
                    break;
                case "Support":
                    sClass = "support";
                    break;
                case "Document":
                    sClass = "document";
                    break;
                case "eInvoice":
                    sClass = "einvoice";
                    break;
                case "eOrgChart":
                    sClass = "eorgchart";
                    break;
                case "eTimeClock":
                case "eAttendance":
                    sClass = "etimeclock";
                    break;
                case "SystemSetup":
                    sClass = "settings";
                    break;
                default:
                    break;
            }

            if (sStartEApplication.Equals(sModule, StringComparison.CurrentCultureIgnoreCase))
                sClass += " current";

            return sClass;
        }
        /// <summary>
        /// Maps a module to its icon file under Image/TopMenuIcon. An unlisted module returns an
        /// empty string, so its panel image src is the folder path alone.
        /// </summary>
        private string GetModuleImage(string sModule)
        {
            string sStartHeaderImg = "";
            switch (sModule)
            {
                case "eLeave":
                    sStartHeaderImg = "eleave.png";
                    break;
                case "eCasualLabor":
                    sStartHeaderImg = "ecasuallabor.png";
                    break;
                case "eJob":
                    sStartHeaderImg = "ejob.png";
                    break;
                case "eBooking":
                    sStartHeaderImg = "ebooking.png";
                    break;
                case "eTraining":
                    sStartHeaderImg = "etraining.png";
                    break;
                case "eFAQ":
                    sStartHeaderImg = "efaq.png";
                    break;
                case "eCRM":
                    sStartHeaderImg = "ecrm.png";
                    break;
                case "Support":
                    sStartHeaderImg = "support.png";
                    break;
                case "Document":
                    sStartHeaderImg = "document.png";
                    break;
                case "eCustomer":
                    sStartHeaderImg = "ecustomer.png";
                    break;
                case "eInvoice":
                    sStartHeaderImg = "einvoice.png";
                    break;
                case "eOrgChart":
                    sStartHeaderImg = "eorgchart.png";
                    break;
                case "eTimeClock":
                case "eAttendance":
                    sStartHeaderImg = "etimeclock.png";
                    break;
                case "SystemSetup":
                    sStartHeaderImg = "SystemSetup.png";
                    break;
                default:
                    break;
            }

            return sStartHeaderImg;
        }
        #endregion

        #region "Menu List"
        /// <summary>
        /// Builds the visibility overrides for one module. ProcessRoleMenu consumes the
        /// VisibleRoleMenu entries, matched by Role, and ProcessMenuItem the VisibleMenuItem
        /// entries, matched by tag in ActionValue1. Most modules get their list from
        /// ModuleUtil.ProcessLeftNew with a namespace-qualified name; the rest are built here from
        /// session flags. An empty list leaves every role and item as the menu definition marks it.
        /// </summary>
        private List<MenuActionItem> GetMenuActionItemList(string sModule)
        {
            List<MenuActionItem> lstActions = new List<MenuActionItem>();
            MenuActionItemList xoMenuItemsList = null;
            // Read with as, so it is null when the session entry is absent or of another type;
            // only the SystemSetup case reads it.
            LoginToken token = Session["LoginToken"] as LoginToken;

            switch (sModule)
            {
                case "SystemSetup":
                    // Besides building actions, this case also sets the session's page name.
                    LoginSession.Page = "Misc Setup";

                    // Makes the sys role visible; the VisibleMenuItem entries below then show or
                    // hide single items under it by tag.
                    lstActions.Add(new MenuActionItem
                    {
                        Action = "VisibleRoleMenu", Module = sModule,
                        Role = "sys", ActionValue1 = "true"
                    });

                    // ViewPwd values 1 and 2 both expose the view-password item; any other value
                    // leaves it as defined.
                    if (LoginSession.ViewPwd == "1" || LoginSession.ViewPwd == "2")
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "sys", ActionValue1 = "SysViewPwd", ActionValue2 = "true"
                        });
                    }

                    // Flags named Hid... hide their item with ActionValue2 false, while the other
                    // flags below show theirs.
                    if (LoginSession.HidResetPwd == "1")
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "sys", ActionValue1 = "SysResetPwd", ActionValue2 = "false"
                        });

                    if (LoginSession.HidCrossCom == "1")
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "sys", ActionValue1 = "SysCrossDbSupSetup", ActionValue2 = "false"
                        });
                    // Any PwdLock other than an empty string shows the clear-lock item.
                    if (LoginSession.PwdLock != "")
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "sys", ActionValue1 = "SysClearPwdLock", ActionValue2 = "true"
                        });

                    // The UI setup item is shown only when a SettingCompany is configured and
                    // differs from the login company; with no setting, the item keeps its defined
                    // visibility.
                    if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
                    {
                        if (ConfigurationManager.AppSettings["SettingCompany"] != LoginSession.Company)
                            lstActions.Add(new MenuActionItem
                            {
                                Action = "VisibleMenuItem", Module = sModule,
                                Role = "sys", ActionValue1 = "SysUISetup", ActionValue2 = "true"
                            });
                    }

                    // Each token flag equal to "1" shows one more system item; other values leave
                    // that item as the menu definition sets it.
                    if (token.EmpGroup == "1")
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "sys", ActionValue1 = "SysEmpGroupSetup", ActionValue2 = "true"
                        });

                    if (token.SelectLanguage == "1")
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "sys", ActionValue1 = "SysLanguageSetup", ActionValue2 = "true"
                        });

                    if (token.SQLUtility == "1")
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "sys", ActionValue1 = "SysMiscUtility", ActionValue2 = "true"
                        });

                    if (token.CmdPrompt == "1")
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "sys", ActionValue1 = "SysMiscCmd", ActionValue2 = "true"
                        });

                    if (token.RoleSetup == "1")
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "sys", ActionValue1 = "SysRoleSetup", ActionValue2 = "true"
                        });

                    if (token.QuerySetup == "1")
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "sys", ActionValue1 = "SysQuerySetup", ActionValue2 = "true"
                        });
                    break;
                case "eLeave":
                    // The Items of the returned list are added only when both the list and its
                    // Items are non-null; otherwise this module gets no overrides.
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eLeave", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eTraining":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTraining", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eTimeClock":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTimeClock", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eAppraisal":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eAppraisal", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eCrew":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eCrew", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eSampleProject":
                    // Modules without a ProcessLeftNew source get fixed actions. Here only the
                    // admin role is forced visible, and other roles keep their defined visibility.
                    lstActions.Add(new MenuActionItem
                    {
                        Action = "VisibleRoleMenu",
                        Module = sModule,
                        Role = "admin",
                        ActionValue1 = "true"
                    });
                    break;
                case "eHR":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eHR", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eEmployee":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eEmployee", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "CGIeTraining":
                    lstActions.Add(new MenuActionItem
                    {
                        Action = "VisibleRoleMenu",
                        Module = sModule,
                        Role = "emp",
                        ActionValue1 = "true"
                    });
                    // Administrators see the setup and mapping items and everyone else sees the
                    // training and feedback items; the emp role is shown in both cases.
                    if (LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) ||
                        LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase))
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "emp", ActionValue1 = "CGIeTrnEmpSetup", ActionValue2 = "true"
                        });
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "emp", ActionValue1 = "CGIeTrnEmpMapping", ActionValue2 = "true"
                        });
                    }
                    else
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "emp", ActionValue1 = "CGIeTrnEmpTraining", ActionValue2 = "true"
                        });
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleMenuItem", Module = sModule,
                            Role = "emp", ActionValue1 = "CGIeTrnEmpFeedback", ActionValue2 = "true"
                        });
                    }
                    break;
                case "CGIePayslip":
                    lstActions.Add(new MenuActionItem
                    {
                        Action = "VisibleRoleMenu",
                        Module = sModule,
                        Role = "emp",
                        ActionValue1 = "true"
                    });
                    break;
                case "CGIeIRAS":
                    lstActions.Add(new MenuActionItem
                    {
                        Action = "VisibleRoleMenu",
                        Module = sModule,
                        Role = "emp",
                        ActionValue1 = "true"
                    });
                    break;
                case "eCasualLabor":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eCasualLabor", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eDutyRoster":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eDutyRoster", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eJob":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eJob", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eRecruit":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eRecruit", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eMeal":
                    // eMeal is looked up under a namespace name that differs from its module name.
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eMealTracking", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eUniform":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eUniform", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "ePaySlip":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.ePaySlip", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eIRAS":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eIRAS", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eSharing":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eSharing", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eTicket":
                    lstActions.Add(new MenuActionItem
                    {
                        Action = "VisibleRoleMenu",
                        Module = sModule,
                        Role = "emp",
                        ActionValue1 = "true"
                    });
                    break;
                case "eInvoice":
                    lstActions.Add(new MenuActionItem
                    {
                        Action = "VisibleRoleMenu",
                        Module = sModule,
                        Role = "emp",
                        ActionValue1 = "true"
                    });
                    break;
                case "eCustomer":
                    // For these modules the admin role is forced visible for ADMIN and
                    // ADMINISTRATOR and the emp role for everyone else. Forcing one role visible
                    // does not hide the other, which keeps its definition's Visible value.
                    if (LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) ||
                        LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase))
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleRoleMenu",
                            Module = sModule,
                            Role = "admin",
                            ActionValue1 = "true"
                        });
                    }
                    else
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleRoleMenu",
                            Module = sModule,
                            Role = "emp",
                            ActionValue1 = "true"
                        });
                    }
                    break;
                case "eFAQ":
                    if (LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) ||
                        LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase))
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleRoleMenu",
                            Module = sModule,
                            Role = "admin",
                            ActionValue1 = "true"
                        });
                    }
                    else
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleRoleMenu",
                            Module = sModule,
                            Role = "emp",
                            ActionValue1 = "true"
                        });
                    }
                    break;
                case "Document":
                    lstActions.Add(new MenuActionItem
                    {
                        Action = "VisibleRoleMenu",
                        Module = sModule,
                        Role = "emp",
                        ActionValue1 = "true"
                    });
                    break;
                case "eOrgChart":
                    lstActions.Add(new MenuActionItem
                    {
                        Action = "VisibleRoleMenu",
                        Module = sModule,
                        Role = "emp",
                        ActionValue1 = "true"
                    });
                    break;
                case "eProject":
                    if (LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) ||
                        LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase))
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleRoleMenu",
                            Module = sModule,
                            Role = "admin",
                            ActionValue1 = "true"
                        });
                    }
                    else
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleRoleMenu",
                            Module = sModule,
                            Role = "emp",
                            ActionValue1 = "true"
                        });
                    }
                    break;
                // ePayroll adds no actions, so its menu appears exactly as its definition marks
                // it.
                case "ePayroll":
                    break;
                case "eAttendance":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eAttendance", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eTransfer":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eTransfer", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                case "eFlow":
                    if (LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) ||
                        LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase))
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleRoleMenu",
                            Module = sModule,
                            Role = "admin",
                            ActionValue1 = "true"
                        });
                    }
                    else
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleRoleMenu",
                            Module = sModule,
                            Role = "emp",
                            ActionValue1 = "true"
                        });
                    }
                    break;

                // eAddress first adds an admin entry with ActionValue1 false. The group id in the
                // EPayrollToken session entry then selects the admin role for ADM and the emp role
                // otherwise.
                case "eAddress":
                    lstActions.Add(new MenuActionItem
                    {
                        Action = "VisibleRoleMenu",
                        Module = sModule,
                        Role = "admin",
                        ActionValue1 = "false"
                    });
                    if (((EPayrollToken)Session["EPayrollToken"]).SGroupId == "ADM")
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleRoleMenu",
                            Module = sModule,
                            Role = "admin",
                            ActionValue1 = "true"
                        });
                    }
                    else
                    {
                        lstActions.Add(new MenuActionItem
                        {
                            Action = "VisibleRoleMenu",
                            Module = sModule,
                            Role = "emp",
                            ActionValue1 = "true"
                        });
                    }

                    break;
                case "eBooking":
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution.eBooking", sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
                default:
                    // Any module not listed falls back to ProcessLeftNew with the module name
                    // appended to the namespace prefix, so a module with such a source needs no
                    // case of its own.
                    xoMenuItemsList = ModuleUtil.ProcessLeftNew("Lorrerex.eSolution." + sModule, sModule);
                    if (xoMenuItemsList != null && xoMenuItemsList.Items != null)
                    {
                        lstActions.AddRange(xoMenuItemsList.Items);
                    }
                    break;
            }
            // Entries keep their insertion order, which matters downstream: ProcessRoleMenu uses
            // the first match per role and ProcessMenuItem the last match per tag.
            return lstActions;
        }
        #endregion

    }
}
