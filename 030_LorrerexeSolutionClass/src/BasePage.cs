/*
 * Base page for the solution's ASPX pages, hooked into the ASP.NET page lifecycle. PreInit assigns
 * a theme. Init checks the session for login state, redirects timed-out users, records online
 * activity and registers the idle-logout and page-setting scripts. Load applies the rows from the
 * overridable GetPageSetupTable to a grid's columns and to named controls. PreRender shows a
 * pending ErrMsg and applies language text, and Unload closes the main connection. Other helpers
 * open connections from the session token or from configuration for another company, find menu XML
 * files and emit alert or Fancybox scripts.
 */
using Infragistics.WebUI.UltraWebNavigator;
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Language;
using Lorrerex.WebUtil;
using WebControl = System.Web.UI.WebControls.WebControl;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Derived pages turn on page setup by overriding GetPageSetupTable. The base version returns
    /// null, which leaves OnLoad's setup step with nothing to apply.
    /// </summary>
    public class BasePage : Page
    {
        public BasePage()
        {
        }

        /// <summary>
        /// IsContainUrl compares each entry as a case-insensitive prefix of the last URL segment. A
        /// match makes OnInit skip the online-user update, the idle-logout script and the
        /// page-setting link. Because the test is a prefix match, "MAIN.ASPX?x=1" is skipped as
        /// well.
        /// </summary>
        private readonly string[] sIgnoreURL = new string[]
        {
            "INDEX.ASPX",
            "INDEXER.ASPX",
            "LEFTNEW.ASPX",
            "TOP.ASPX",
            "MAIN.ASPX"
        };

        private string sErrMsg = string.Empty;

        /// <summary>
        /// A message queued during the request and shown once by OnPreRender, which clears it
        /// afterwards. An empty string means no prompt.
        /// </summary>
        protected string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// The main connection, used by OpenDB and CloseDB. OnUnload calls CloseDB, so this
        /// connection is closed at the end of each request that reaches unload.
        /// </summary>
        protected DbConnect DbConn = new DbConnect();
        protected DbConnect ADSDbConn = new DbConnect();
        /// <summary>
        /// The connection to another company's database, opened by OpenCrossDB. CloseCrossDB closes
        /// it and sets it to null. OnUnload does not touch it, so code that opens it must close it.
        /// </summary>
        protected DbConnect CrossDbConn = new DbConnect();

        /// <summary>
        /// The pending message is read and cleared before base.OnPreRender raises this page's
        /// PreRender handlers. A message that one of those handlers puts into ErrMsg is therefore
        /// not prompted in this request.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (!string.IsNullOrEmpty(ErrMsg))
                MsgBox.MsgPrompt(this, ErrMsg);
            ErrMsg = string.Empty;
            base.OnPreRender(e);

            // Page text is swapped for the selected language only when SelectLanguage is "1".
            // Because this runs after base.OnPreRender, it also covers controls changed by
            // PreRender handlers.
            if (LoginSession.SelectLanguage == "1")
            {
                //Language PageRender
                PageRender.SetPageLanguage(this);
            }
        }
        
        /// <summary>
        /// ASP.NET only lets a page theme be set in PreInit, which is why ThemeHelper runs here,
        /// before base.OnPreInit. The null checks skip it when there is no request context.
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            if (Context != null && Context.Request != null)
            {
                ThemeHelper.AssignTheme(this);
            }
            base.OnPreInit(e);
        }

        protected override void OnInit(EventArgs e)
        {
            // In the designer there is no request or session, so the method returns at once,
            // without calling base.OnInit.
            if (DesignMode)
                return;

            // lastUrl is the final segment of the raw URL, query string included. For example,
            // "/app/hr/List.aspx?id=5" gives "List.aspx?id=5". It feeds the ignore-list check and
            // the page-setting exclusion below.
            string[] s = Request.RawUrl.Split(new char[] { '/' });
            string lastUrl = s[s.Length - 1];
            // This is true for the password-change page when its query starts with "?COMPANY=",
            // with case ignored. That page skips the login checks below and the whole ignore-list
            // block after them.
            bool isChangePwdPage = System.IO.Path.GetFileName(Request.FilePath).Equals("CHANGEPWD.ASPX", StringComparison.OrdinalIgnoreCase)
                && Request.Url.Query.StartsWith("?COMPANY=", StringComparison.OrdinalIgnoreCase);

            if (Context != null && Context.Session != null)
            {
                // The checks run in order and stop at the first hit: missing LoginToken, then
                // missing DbToken, then an empty EmpNo. An empty EmpNo counts as a timeout only
                // when Enterprise is not "1".
                bool loginTimeout = false;
                if (isChangePwdPage)
                {
                }
                else if (Session["LoginToken"] == null)
                    loginTimeout = true;
                else if (Session["DbToken"] == null)
                    loginTimeout = true;
                else if (string.IsNullOrEmpty(LoginSession.EmpNo))
                {
                    if (LoginSession.Enterprise == "1")
                    {
                        //企業版時, session空白不用強制login timeout
                    }
                    else
                        loginTimeout = true;
                }

                if (loginTimeout)
                {
                    // Response.Redirect with only a URL ends the response, so for a timed-out user
                    // no later step of Init or of the page runs.
                    Response.Redirect(@"/" + PathUtil.GetSolutionName() + "/Close.aspx?timeout=1");
                }

                // exist is false only for the password-change page. That page therefore also gets
                // no online tracking, no idle script and no page-setting link.
                bool exist = !isChangePwdPage;
                if (exist)
                {
                    ArrayList arrIgnoreURL = new ArrayList(sIgnoreURL);
                    if (!IsContainUrl(arrIgnoreURL, lastUrl.ToUpper()))
                    {
                        string sTimeoutLogout = LoginSession.TimeoutLogout;
                        string sStopLogout = LoginSession.StopLogout;

                        // If either flag is "1", this branch runs and tracks the user online
                        // before injecting the polling idle script, even when TimeoutLogout is
                        // "2". TimeoutLogout "2" on its own injects the client-only countdown. Any
                        // other combination injects nothing.
                        if (sTimeoutLogout == "1" || sStopLogout == "1")
                        {
                            // The online bookkeeping runs in this order. CheckOnline runs first.
                            // RemoveInActiveUser then uses the UserAliveTime app setting, or "10"
                            // when that setting is missing or empty. Finally UpdateUser records
                            // this employee against the current session ID.
                            OnlineUtil online = new OnlineUtil();
                            online.CheckOnline();
                            string tempTime = "10";
                            if (ConfigurationManager.AppSettings["UserAliveTime"] != null && ConfigurationManager.AppSettings["UserAliveTime"] != "")
                                tempTime = ConfigurationManager.AppSettings["UserAliveTime"];
                            online.RemoveInActiveUser(tempTime);
                            online.UpdateUser(LoginSession.EmpNo, HttpContext.Current.Session.SessionID);
                            InjectSessionExpireScript(sTimeoutLogout, sStopLogout);
                        }
                        else if (sTimeoutLogout == "2")
                        {
                            InjectSessionExpireScript(sTimeoutLogout, sStopLogout);
                        }

                        // The link needs both PageSetup and PageSetupLink to be "1". It is left
                        // off the PageSettingSetup page, which is the page the link opens.
                        if (LoginSession.PageSetup == "1" && !lastUrl.ToUpper().Contains("PAGESETTINGSETUP.ASPX") && LoginSession.PageSetupLink == "1")
                        {
                            // jQuery is added through a script element only when $ is undefined,
                            // so a page that already loads jQuery keeps its own copy. The element
                            // loads asynchronously, so $ may not exist until it has finished.
                            string jQueryScript = "function LoadJQuery() {\r\n" +
                                                  "if(typeof ($) == \"undefined\"){var jscript = document.createElement(\"script\");" +
                                                                                    "jscript.setAttribute(\"language\", \"javascript\");" +
                                                                                    "jscript.setAttribute(\"type\", \"text/javascript\");" +
                                                                                    "jscript.setAttribute(\"src\", \"/" + PathUtil.GetSolutionName() + "/js/jquery.min.js\");" +
                                                                                    "document.getElementsByTagName(\"head\")[0].appendChild(jscript);}}\r\n" +
                                                  "LoadJQuery();";
                            ClientScript.RegisterClientScriptBlock(GetType(), "JQueryScript", "<script>" + jQueryScript + "</script>");
                            // Fancybox and its stylesheet are added from window.onload, so the
                            // jQuery element added above can load first. The previous onload
                            // handler is saved and called first. InjectSessionExpireScript
                            // registers its block earlier in Init, so the timer setup it assigns
                            // to window.onload is the handler preserved here.
                            string fancyboxScript = "function LoadFancybox() {\r\n" +
                                                    "if (typeof ($.fancybox) == \"undefined\") {var jscript = document.createElement(\"script\");" +
                                                                                               "jscript.setAttribute(\"language\", \"javascript\");" +
                                                                                               "jscript.setAttribute(\"type\", \"text/javascript\");" +
                                                                                               "jscript.setAttribute(\"src\", \"/" + PathUtil.GetSolutionName() + "/js/fancybox/jquery.fancybox.js\");" +
                                                                                               "document.getElementsByTagName(\"head\")[0].appendChild(jscript);" +
                                                                                               "var fileref = document.createElement(\"link\");" +
                                                                                               "fileref.setAttribute(\"rel\", \"stylesheet\");" +
                                                                                               "fileref.setAttribute(\"type\", \"text/css\");" +
                                                                                               "fileref.setAttribute(\"href\", \"/" + PathUtil.GetSolutionName() + "/js/fancybox/jquery.fancybox.css\");" +
                                                                                               "document.getElementsByTagName(\"head\")[0].appendChild(fileref);}\r\n" +
                                                    "}\r\n" +
                                                    "var prevFancyboxOnload = window.onload;\r\n" +
                                                    "window.onload = function(){if(prevFancyboxOnload) prevFancyboxOnload(); LoadFancybox();}\r\n";
                            ClientScript.RegisterClientScriptBlock(GetType(), "FancyboxScript", "<script>" + fancyboxScript + "</script>");

                            // At runtime an ASPX page's type is the class generated from its
                            // markup, and its BaseType is the code-behind class. That class's
                            // lower-cased full name becomes the page parameter of the setup
                            // dialog.
                            string pageType = Page.GetType().BaseType.ToString().ToLower();
                            string fancyboxPageScript = "function ShowPageSetting(){" +
                                                        "  $.fancybox({" +
                                                        "'href': '/" + PathUtil.GetSolutionName() + "/Setup/PageSettingSetup.aspx?page=" + pageType + "'," +
                                                        "'type': 'iframe'," +
                                                        "'width': 700," +
                                                        "'height': 380," +
                                                        "'speedIn': 10," +
                                                        "'speedOut': 10" +
                                                        "});" +
                                                        "}";
                            ClientScript.RegisterClientScriptBlock(GetType(), "ScriptPageSetting", "<script>" + fancyboxPageScript + "</script>");
                            // The anchor is emitted through RegisterClientScriptBlock. It is
                            // therefore written with the script blocks near the top of the form,
                            // not at a chosen place in the markup. Its id embeds the page type
                            // name.
                            ClientScript.RegisterClientScriptBlock(GetType(), "LinkPageSetting", "<a id='link" + GetType() + "' onclick='javascript:ShowPageSetting();' href='javascript:void(0);'>Page Setting</a>");
                        }
                    }
                }
                if (Form != null)
                {
                    // Turns off browser autocomplete for the inputs of the server form. This runs
                    // for every request with a session that gets this far, the password-change
                    // page included.
                    Form.Attributes.Add("autocomplete", "off");
                }
            }

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            // In the designer the method returns before any setup work and without calling
            // base.OnLoad.
            if (DesignMode)
                return;

            if (LoginSession.PageSetup == "1")
            {
                // The setup key is the second-to-last underscore-separated part of the runtime
                // class name. For example, "setup_employee_aspx" gives "employee". A name with no
                // underscore makes the index -1, and the lookup throws.
                string className = GetType().Name;
                string[] sTemp = className.Split('_');
                // Setup touches only the first GridView or DataGrid found depth-first under the
                // form. GetGVColumnTable emits that grid's columns before any setup row changes
                // them, so the settings dialog sees the columns as they stand before setup.
                string sContainGridView = IsContainGridView(Page.Form);
                
                if (!string.IsNullOrEmpty(sContainGridView))
                {
                    GetGVColumnTable(sContainGridView);
                }

                DataTable dtPageSetup = GetPageSetupTable(sTemp[sTemp.Length - 2]);
                // A null table, which is what the base GetPageSetupTable returns, skips both the
                // grid step and the control step.
                if (dtPageSetup != null)
                {
                    if (!string.IsNullOrEmpty(sContainGridView))
                    {
                        Control con = Page.FindControl(sContainGridView);
                        if (con is GridView)
                        {
                            GridView gv = con as GridView;
                            if (gv != null)
                            {
                                // dtTemp collects the (Index, Key) pairs of the rows handled so
                                // far. The code uses them to turn each row's COLUMN_INDEX into the
                                // grid column the row applies to.
                                DataTable dtTemp = new DataTable();
                                dtTemp.Columns.Add("Index", typeof(int));
                                dtTemp.Columns.Add("Key", typeof(int));

                                // Only rows with CATEGORY 'GV' are applied to grid columns, in
                                // ascending COLUMN_INDEX order. The order matters because each
                                // row's position is adjusted by the rows handled before it.
                                DataView dv = new DataView(dtPageSetup);
                                dv.Sort = "COLUMN_INDEX asc";
                                dv.RowFilter = "CATEGORY='GV'";

                                for (int i = 0; i < dv.Count; i++)
                                {
                                    // Values come from ToTable() of the filtered, sorted view, so
                                    // row i is the i-th row in that order, not in dtPageSetup. A
                                    // COLUMN_INDEX or COLUMN_KEY that is not an integer makes
                                    // int.Parse throw.
                                    int index = int.Parse(dv.ToTable().Rows[i]["COLUMN_INDEX"].ToString());
                                    int key = int.Parse(dv.ToTable().Rows[i]["COLUMN_KEY"].ToString());
                                    string visible = dv.ToTable().Rows[i]["VISIBLE"].ToString().Trim();
                                    string text = dv.ToTable().Rows[i]["COLUMN_TEXT"].ToString().Trim();
                                    // Header text is HTML-encoded for &, < and > before it becomes
                                    // HeaderText. The ampersand is replaced first so the entities
                                    // added afterwards are not encoded twice.
                                    text = text.Replace("&", "&amp;");
                                    text = text.Replace("<", "&lt;");
                                    text = text.Replace(">", "&gt;");
                                    
                                    // The current row is added before the selects so that it can
                                    // count in them itself.
                                    DataRow dr = dtTemp.NewRow();
                                    dr["Index"] = index;
                                    dr["Key"] = key;
                                    dtTemp.Rows.Add(dr);

                                    // First count, a: rows seen so far, this one included, with
                                    // Index <= index and Index > Key, and with either Index <= key
                                    // or Key >= index. The index then moves by a - 1.
                                    DataRow[] dataRows = dtTemp.Select("(Index<=" + index + " and Index <=" + key + " and Index > Key) or (Index<=" + index + " and Key >=" + index + " and Index > Key)");
                                    index = index + dataRows.Length - 1;
                                    // Second count, b: rows with Index <= the moved index, Key >=
                                    // it and Index < Key. Subtracting b - 1 leaves a net of
                                    // COLUMN_INDEX + a - b. Trace rows (Index 0, Key 2) and then
                                    // (2, 0). The first gets a = 0 and b = 0, so it applies to
                                    // column 0. The second gets a = 0, which moves the index to 1;
                                    // the first row then gives b = 1, so it applies to column 1.
                                    dataRows = dtTemp.Select("(Index<=" + index + " and Key >=" + index + " and Index < Key) or (Index<=" + index + " and Key >=" + index + " and Index < Key)");
                                    index = index - (dataRows.Length - 1);

                                    // A mapped index at or beyond the column count leaves the row
                                    // unapplied.
                                    DataControlField dcField = gv.Columns.Count > index ? gv.Columns[index] : null;
                                    if (dcField != null)
                                    {
                                        // "DY" and "DN" keep the column rendered and clear or set
                                        // the "hidecolumn" CSS class on its header and cells. "Y"
                                        // and "N" set the server-side Visible flag, and a field
                                        // with Visible false is not rendered at all. Both
                                        // comparisons ignore case.
                                        if (visible.Equals("DY", StringComparison.CurrentCultureIgnoreCase) || visible.Equals("DN", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            dcField.HeaderStyle.CssClass = visible.Equals("DN", StringComparison.CurrentCultureIgnoreCase) ? "hidecolumn" : "";
                                            dcField.ItemStyle.CssClass = visible.Equals("DN", StringComparison.CurrentCultureIgnoreCase) ? "hidecolumn" : "";
                                        }

                                        if (visible.Equals("Y", StringComparison.CurrentCultureIgnoreCase) || visible.Equals("N", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            dcField.Visible = visible.Equals("N", StringComparison.CurrentCultureIgnoreCase) ? false : true;
                                        }

                                        // An empty COLUMN_TEXT keeps the grid's own header text.
                                        if (!string.IsNullOrEmpty(text))
                                        {
                                            dcField.HeaderText = text;
                                        }
                                    }
                                }
                                
                            }
                        }
                        else if (con is DataGrid)
                        {
                            // The DataGrid branch repeats the GridView steps on DataGridColumn:
                            // the same 'GV' rows, the same index mapping, and the same visibility
                            // and text rules.
                            DataGrid dg = con as DataGrid;
                            if (dg != null)
                            {
                                DataTable dtTemp = new DataTable();
                                dtTemp.Columns.Add("Index", typeof(int));
                                dtTemp.Columns.Add("Key", typeof(int));

                                DataView dv = new DataView(dtPageSetup);
                                dv.Sort = "COLUMN_INDEX asc";
                                dv.RowFilter = "CATEGORY='GV'";

                                for (int i = 0; i < dv.Count; i++)
                                {
                                    int index = int.Parse(dv.ToTable().Rows[i]["COLUMN_INDEX"].ToString());
                                    int key = int.Parse(dv.ToTable().Rows[i]["COLUMN_KEY"].ToString());
                                    string visible = dv.ToTable().Rows[i]["VISIBLE"].ToString().Trim();
                                    string text = dv.ToTable().Rows[i]["COLUMN_TEXT"].ToString().Trim();
                                    text = text.Replace("&", "&amp;");
                                    text = text.Replace("<", "&lt;");
                                    text = text.Replace(">", "&gt;");

                                    DataRow dr = dtTemp.NewRow();
                                    dr["Index"] = index;
                                    dr["Key"] = key;
                                    dtTemp.Rows.Add(dr);

                                    DataRow[] dataRows = dtTemp.Select("(Index<=" + index + " and Index <=" + key + " and Index > Key) or (Index<=" + index + " and Key >=" + index + " and Index > Key)");
                                    index = index + dataRows.Length - 1;
                                    dataRows = dtTemp.Select("(Index<=" + index + " and Key >=" + index + " and Index < Key) or (Index<=" + index + " and Key >=" + index + " and Index < Key)");
                                    index = index - (dataRows.Length - 1);

                                    DataGridColumn dgColumn = dg.Columns.Count > index ? dg.Columns[index] : null;
                                    if (dgColumn != null)
                                    {
                                        if (visible.Equals("DY", StringComparison.CurrentCultureIgnoreCase) || visible.Equals("DN", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            dgColumn.HeaderStyle.CssClass = visible.Equals("DN", StringComparison.CurrentCultureIgnoreCase) ? "hidecolumn" : "";
                                            dgColumn.ItemStyle.CssClass = visible.Equals("DN", StringComparison.CurrentCultureIgnoreCase) ? "hidecolumn" : "";
                                        }

                                        if (visible.Equals("Y", StringComparison.CurrentCultureIgnoreCase) || visible.Equals("N", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            dgColumn.Visible = visible.Equals("N", StringComparison.CurrentCultureIgnoreCase) ? false : true;
                                        }

                                        if (!string.IsNullOrEmpty(text))
                                        {
                                            dgColumn.HeaderText = text;
                                        }
                                    }
                                }

                            }
                        }
                    }

                    // Every setup row, GV rows included, is then matched by COLUMN_KEY against the
                    // page's fields and controls.
                    foreach (DataRow dr in dtPageSetup.Rows)
                    {
                        string key = dr["COLUMN_KEY"].ToString().Trim();
                        string text = dr["COLUMN_TEXT"].ToString().Trim();
                        string visible = dr["VISIBLE"].ToString().Trim();
                        string type = dr["CONTROL_TYPE"].ToString().Trim();

                        // For CONTROL_TYPE "INT32", with case ignored, a field whose name equals
                        // COLUMN_KEY is set to int.Parse(COLUMN_TEXT). The fields are looked up on
                        // System.Web.UI.Page itself, public or not, not on the derived page type.
                        // Text that is not an integer makes int.Parse throw.
                        if (type.Equals("INT32", StringComparison.CurrentCultureIgnoreCase))
                        {
                            Type typePage = typeof(Page);
                            MemberInfo[] members = typePage.GetMembers(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                            foreach (MemberInfo m in members)
                            {
                                if (m.Name == key)
                                {
                                    FieldInfo field = m as FieldInfo;
                                    if (field != null)
                                        field.SetValue(Page, int.Parse(text));
                                }
                            }
                        }

                        // COLUMN_KEY is used as a control ID here. A key that matches no control
                        // found by Page.FindControl skips the visibility and text steps.
                        Control conChecked = Page.FindControl(key);
                        if (conChecked != null)
                        {
                            // Codes here match case-sensitively, unlike the grid step. "N" and "Y"
                            // set Visible. "DN" and "DY" set or clear the inline display style on
                            // HtmlTableRow or HtmlTableCell, which keeps them in the markup, and
                            // set Visible on any other control. Other values change nothing.
                            switch (visible)
                            {
                                case "N":
                                    conChecked.Visible = false;
                                    break;
                                // The type test is an exact comparison, so a subclass of
                                // HtmlTableRow or HtmlTableCell falls through to the Visible
                                // branch.
                                case "DN":
                                    if (conChecked.GetType() == typeof(HtmlTableRow))
                                    {
                                        HtmlTableRow control = conChecked as HtmlTableRow;
                                        control.Style["display"] = "none";
                                    }
                                    else
                                    {
                                        if (conChecked.GetType() == typeof(HtmlTableCell))
                                        {
                                            HtmlTableCell control = conChecked as HtmlTableCell;
                                            control.Style["display"] = "none";
                                        }

                                        else
                                            conChecked.Visible = false;
                                    }
                                    break;
                                case "Y":
                                    conChecked.Visible = true;
                                    break;
                                case "DY":
                                    if (conChecked.GetType() == typeof(HtmlTableRow))
                                    {
                                        HtmlTableRow control = conChecked as HtmlTableRow;
                                        control.Style["display"] = "";
                                    }
                                    else
                                    {
                                        if (conChecked.GetType() == typeof(HtmlTableCell))
                                        {
                                            HtmlTableCell control = conChecked as HtmlTableCell;
                                            control.Style["display"] = "";
                                        }
                                        else
                                            conChecked.Visible = true;
                                    }
                                    break;
                                default:
                                    break;
                            }

                            // A non-empty COLUMN_TEXT replaces the text of a Label, Literal or
                            // Button as it is, without the encoding used for grid headers. Other
                            // control types keep their text.
                            if (!string.IsNullOrEmpty(text))
                            {
                                if (conChecked is Label)
                                {
                                    (conChecked as Label).Text = text;
                                }
                                else if (conChecked is Literal)
                                {
                                    (conChecked as Literal).Text = text;
                                }
                                else if (conChecked is Button)
                                {
                                    (conChecked as Button).Text = text;
                                }
                            }
                        }
                    }
                }
            }
            
            // base.OnLoad runs after the setup, so the page's own Load handlers see the controls
            // already changed.
            base.OnLoad(e);
        }

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
        }
        
        protected override void OnUnload(EventArgs e)
        {
            // Closes the main connection before the base unload. CrossDbConn is left to
            // CloseCrossDB.
            CloseDB();
            base.OnUnload(e);
        }

        /// <summary>
        /// Under event auto-wiring this handler gets the page's unhandled errors. It transfers to
        /// the error page with the raw URL appended as the url parameter. Server.Transfer leaves
        /// the browser's address unchanged.
        /// </summary>
        protected void Page_Error(object sender, EventArgs e)
        {
            string url = Request.RawUrl;
            Server.Transfer(@"/" + PathUtil.GetSolutionName() + "/ErrorPage.aspx?url=" + url);
        }

        /// <summary>
        /// Opens DbConn with the DbToken stored in session. OnInit redirects requests that have no
        /// such token, except the password-change page, where the token may be absent.
        /// </summary>
        protected void OpenDB()
        {
            if (DbConn == null) DbConn = new DbConnect();
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }

        /// <summary>
        /// Opens DbConn with a token supplied by the caller, and creates the DbConnect first if the
        /// field is null.
        /// </summary>
        protected void OpenDB(DbToken dbToken)
        {
            if (DbConn == null) DbConn = new DbConnect();
            DbConn.OpenConnection(dbToken);
        }

        protected void CloseDB()
        {
            if (DbConn != null) DbConn.CloseConnection();
        }

        /// <summary>
        /// Builds a DbToken for company sOCompany from appSettings and opens CrossDbConn with it.
        /// Debug settings are copied when present. The credentials default to the two literal names
        /// and are replaced by AccessUtil's result when both DBUserFilePath and DBUser are set.
        /// </summary>
        public bool OpenCrossDB(string sOCompany)
        {
            DbToken dbToken = new DbToken();
            if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                dbToken.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
            if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                dbToken.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();
            string[] sAccess = { "DB_USER", "DB_PASSWORD" };
            if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null)
            {
                AccessUtil access = new AccessUtil();
                sAccess = access.GetAccessInfo((ConfigurationManager.AppSettings["DBUser"].ToString()));
            }

            // AdvDBRoot must exist in appSettings, because calling ToString on a missing value,
            // which is null, throws. A "<company>-AdvDBRoot" key, such as "C01-AdvDBRoot",
            // overrides it for that company and is used without trimming.
            string sDBRoot = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
            if (ConfigurationManager.AppSettings[sOCompany + "-AdvDBRoot"] != null)
                sDBRoot = ConfigurationManager.AppSettings[sOCompany + "-AdvDBRoot"].ToString();

            // ConnectionType is required in the same way. Both ADS variants point at
            // "<root>\Company\<company>\<company>.add"; for example, root R and company C01 give
            // "R\Company\C01\C01.add". Both use ":" parameters, and they differ only in DbSource.
            switch (ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim())
            {
                case "ADS":
                    dbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    dbToken.Database = sDBRoot + "\\Company\\" + sOCompany + "\\" + sOCompany + ".add";
                    dbToken.User = "DB_USER";
                    dbToken.Id = "DB_PASSWORD";
                    dbToken.DbSource = 3;
                    dbToken.ParamSyntax = ":";
                    break;
                case "ADSOLEDB":
                    dbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    dbToken.Database = sDBRoot + "\\Company\\" + sOCompany + "\\" + sOCompany + ".add";
                    dbToken.User = "DB_USER";
                    dbToken.Id = "DB_PASSWORD";
                    dbToken.DbSource = 2;
                    dbToken.ParamSyntax = ":";
                    break;
                // SQL uses the company name as the database and "@" parameters. User and password
                // come from SqlUser and SqlPassword when SqlUser is set, and from sAccess
                // otherwise. The password choice also depends on SqlUser, not on SqlPassword.
                case "SQL":
                    dbToken.Server = ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                    dbToken.Database = sOCompany;
                    dbToken.User = ConfigurationManager.AppSettings["SqlUser"] == null ? sAccess[0] : ConfigurationManager.AppSettings["SqlUser"].ToTrim();
                    dbToken.Id = ConfigurationManager.AppSettings["SqlUser"] == null ? sAccess[1] : ConfigurationManager.AppSettings["SqlPassword"].ToTrim();
                    dbToken.DbSource = 1;
                    dbToken.ParamSyntax = "@";
                    break;
                // An unknown ConnectionType leaves server, database and credentials unset, and the
                // connection is still opened with that token.
                default:
                    break;
            }

            if (CrossDbConn == null) CrossDbConn = new DbConnect();
            CrossDbConn.OpenConnection(dbToken);
            // Returns true on every path that completes; failures surface as exceptions from the
            // calls above.
            return true;
        }

        public void CloseCrossDB()
        {
            if (CrossDbConn != null) CrossDbConn.CloseConnection();
            // Setting the field to null makes the next OpenCrossDB create a new DbConnect.
            CrossDbConn = null;
        }

        /// <summary>
        /// Searches depth-first for the first GridView or DataGrid and returns its ID. It returns
        /// string.Empty when con has children but none of them is a grid, and null when con is null
        /// or has no children. A grid whose ID is null does not stop the search.
        /// </summary>
        protected string IsContainGridView(Control con)
        {
            if (con != null && con.Controls.Count > 0)
            {
                string conId = string.Empty;
                foreach (Control conChild in con.Controls)
                {
                    if (conChild is GridView)
                        conId = conChild.ID;
                    else if (conChild is DataGrid)
                        conId = conChild.ID;
                    else if (conChild.Controls.Count > 0) 
                        conId = IsContainGridView(conChild);
                    if (!string.IsNullOrEmpty(conId))
                    {
                        break;
                    }
                }
                return conId;
            }
            else
                return null;
        }

        /// <summary>
        /// True when sUrl starts with any ignore entry, with case ignored.
        /// </summary>
        private bool IsContainUrl(ArrayList arrIgnoreURL, string sUrl)
        {
            return arrIgnoreURL.Cast<object>().Any(t => sUrl.StartsWith(t.ToString(), StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Writes the found grid's columns into a div with id "divColumns", as &lt;columns&gt;
        /// markup with index, text and display for each column, registered as a client script
        /// block. display is "DN" for the hidecolumn class and "N" when the column is not Visible;
        /// "N" wins when both hold, and the value is empty otherwise.
        /// </summary>
        public void GetGVColumnTable(string sConId)
        {
            Control con = Page.FindControl(sConId);
            if (con is GridView)
            {
                GridView gv = con as GridView;
                if (gv != null)
                {
                    StringBuilder appendText = new StringBuilder(1024);
                    appendText.Append("<columns>");
                    for (int i = 0; i < gv.Columns.Count; i++)
                    {
                        string show = string.Empty;
                        if (gv.Columns[i].HeaderStyle.CssClass == "hidecolumn")
                        {
                            show = "DN";
                        }
                        if (!gv.Columns[i].Visible)
                        {
                            show = "N";
                        }
                        // For a GridView, header text that contains '<' is written as an empty
                        // string. Other text is written as it is.
                        string text = gv.Columns[i].HeaderText;
                        if (text.IndexOf('<') > -1)
                        {
                            text = string.Empty;
                            text = text.Replace("<", "&lt;");
                            text = text.Replace(">", "&gt;");
                        }
                        appendText.Append("<column index=\""+ i + "\" text=\"" + text + "\" display=\"" + show + "\"></column>");
                    }
                    appendText.Append("</columns>");
                    // Under the key "gvColumnSetting", only the first registration in a request is
                    // emitted.
                    ClientScript.RegisterClientScriptBlock(GetType(), "gvColumnSetting", "<div id=\"divColumns\">" + appendText.ToString() + "</div>");
                }
            }
            else if (con is DataGrid)
            {
                DataGrid dg = con as DataGrid;
                if (dg != null)
                {
                    StringBuilder appendText = new StringBuilder(1024);
                    appendText.Append("<columns>");
                    for (int i = 0; i < dg.Columns.Count; i++)
                    {
                        string show = string.Empty;
                        if (dg.Columns[i].HeaderStyle.CssClass == "hidecolumn")
                        {
                            show = "DN";
                        }
                        if (!dg.Columns[i].Visible)
                        {
                            show = "N";
                        }
                        // For a DataGrid, the header text is kept, with < and > escaped.
                        string text = dg.Columns[i].HeaderText;
                        text = text.Replace("<", "&lt;");
                        text = text.Replace(">", "&gt;");
                        appendText.Append("<column index=\"" + i + "\" text=\"" + text + "\" display=\"" + show + "\"></column>");
                    }
                    appendText.Append("</columns>");
                    ClientScript.RegisterClientScriptBlock(GetType(), "gvColumnSetting", "<div id=\"divColumns\">" + appendText.ToString() + "</div>");
                }
            }
        }

        /// <summary>
        /// Override point. Derived pages return their setup rows for the key passed from OnLoad,
        /// with the columns CATEGORY, COLUMN_INDEX, COLUMN_KEY, COLUMN_TEXT, VISIBLE and
        /// CONTROL_TYPE read there. The base returns null, which turns setup off.
        /// </summary>
        protected virtual DataTable GetPageSetupTable(string sPage)
        {
            return null;
        }

        /// <summary>
        /// Builds one of two client scripts and registers it under the key "expirescript". Its
        /// values come from the LoginToken in session, which must be present.
        /// </summary>
        protected void InjectSessionExpireScript(string sTimeoutLogout, string sStopLogout)
        {
            // The default message embeds " + nSeconds + ", which closes and reopens the
            // surrounding JavaScript string so the live counter is shown. A non-empty TimeoutText
            // from LoginToken replaces it.
            string timeoutMsg = "System has detected that you have idle for some time, please click 'Stay' button to stay else you will be logout in \" + nSeconds + \" seconds.<br/><br/>";
            if (!string.IsNullOrEmpty(((LoginToken)Session["LoginToken"]).TimeoutText))
                timeoutMsg = ((LoginToken)Session["LoginToken"]).TimeoutText;

            // The defaults are 29 logout seconds and a 30-second poll. With StopLogout "1" and a
            // StopLogoutSec value, that value is used and the poll is one second longer; for
            // example, "59" gives 60. A value that is not numeric makes int.Parse throw.
            string logoutSec = "29";
            int refreshSec = 30;
            if (sStopLogout == "1" && !string.IsNullOrEmpty(((LoginToken)Session["LoginToken"]).StopLogoutSec))
            {
                logoutSec = ((LoginToken)Session["LoginToken"]).StopLogoutSec;
                refreshSec = (int.Parse(logoutSec) + 1);
            }

            var sbJS = new StringBuilder(1024);
            // The service URL is rebuilt from the current absolute URI split on '/'. Element 0 is
            // the scheme with its colon, element 1 is the empty string between the two slashes,
            // and element 2 is the host and port. The solution name and WS/OnlineService.asmx
            // follow.
            string path = Request.Url.AbsoluteUri;
            string[] path_ary = path.Split(new char[] { '/' });
            string wsLogoutOnline = path_ary[0] + "//" + path_ary[2] + "/" + PathUtil.GetSolutionName() + "/WS/OnlineService.asmx";

            // The polling script asks the server every refSeconds seconds whether the employee is
            // idle, then warns or logs out.
            if (sTimeoutLogout == "1" || sStopLogout == "1")
            {
                sbJS.Append("<script type=\"text/javascript\" language=\"javascript\">\r\n");

                sbJS.Append("var showTimer;\r\n");
                sbJS.Append("var hideTimer;\r\n");
                sbJS.Append("var textTimer;\r\n");
                sbJS.Append("var nSeconds = " + logoutSec + ";\r\n");
                sbJS.Append("var refSeconds = " + refreshSec + ";\r\n\r\n");

                // MoniStatus creates the hidden warning div once and fills its text. It then posts
                // a synchronous SOAP request with the employee number and cuts the result out from
                // between the result tags.
                sbJS.Append("function MoniStatus(){\r\n");
                sbJS.Append("try{\r\n");
                sbJS.Append("     if(!document.getElementById(\"dvEmpStatus\"))\r\n");
                sbJS.Append("     {\r\n");
                sbJS.Append("         var dvStatus = document.createElement(\"div\");\r\n");
                sbJS.Append("         dvStatus.id = \"dvEmpStatus\";\r\n");
                sbJS.Append("         dvStatus.style.cssText = \"position:absolute;left:150px;top:200px;font-size:14px;width:500px;height:100px;z-index:1000;display:none;border: 1px solid #feae23;background-color: #fff4db;text-align:center;\";\r\n");
                sbJS.Append("         document.body.appendChild(dvStatus);\r\n");
                sbJS.Append("     }\r\n");
                // With TimeoutKick "1" the text has no buttons. Otherwise it offers Stay and
                // Leave, and TextChange redraws the div every second with buttons bound to
                // RefreshLastTime and EmpLogout.
                if(((LoginToken)Session["LoginToken"]).TimeoutKick == "1")
                {
                    if(!string.IsNullOrEmpty(timeoutMsg))
                        sbJS.Append("     document.getElementById(\"dvEmpStatus\").innerHTML = \"<br/>" + timeoutMsg + " You will be logout in \" + (nSeconds+1) + \" seconds.\";\r\n");
                    else
                        sbJS.Append("     document.getElementById(\"dvEmpStatus\").innerHTML = \"<br/>System has detected that you have idle for some time, you will be logout in \" + (nSeconds+1) + \" seconds.\";\r\n");
                }
                else
                    sbJS.Append("     document.getElementById(\"dvEmpStatus\").innerHTML = \"<br/>System has detected that you have idle for some time, please click 'Stay' button to stay else you will be logout in \" + (nSeconds+1) + \" seconds.<br/><br/><input type='button' value='login' />&nbsp<input type='button' value='Leave' />\";\r\n");
                sbJS.Append("     var tsWebService=\"" + wsLogoutOnline + "\";\r\n");
                sbJS.Append("     var tsMethod=\"http://tempuri.org/ReturnEmpActiveStatus\";\r\n\r\n");
                // ActiveXObject exists only in Internet Explorer. In other browsers the
                // constructor throws, and the empty catch ends that poll silently.
                sbJS.Append("     var requestHttp=new ActiveXObject(\"Microsoft.XMLHTTP\");\r\n\r\n");
                sbJS.Append("     var s = '<?xml version =\"1.0\" encoding=\"gb2312\"?>'\r\n");
                sbJS.Append("     s = s + '<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>'\r\n");
                sbJS.Append("     s = s + '<ReturnEmpActiveStatus xmlns=\"http://tempuri.org/\">'\r\n");
                sbJS.Append("     s = s + '<emp_no>" + ((LoginToken)Session["LoginToken"]).EmpNo + "</emp_no></ReturnEmpActiveStatus>'\r\n");
                sbJS.Append("     s = s + '</soap:Body>'\r\n");
                sbJS.Append("     s = s + '</soap:Envelope>'\r\n\r\n");
                sbJS.Append("     requestHttp.Open(\"POST\",tsWebService,false);\r\n");
                sbJS.Append("     requestHttp.SetRequestheader(\"Content-Type\",\"text/xml;Charset=utf-8\");\r\n");
                sbJS.Append("     requestHttp.SetRequestheader(\"SOAPAction\", tsMethod);\r\n");
                sbJS.Append("     requestHttp.Send(s);\r\n\r\n");
                sbJS.Append("     var res = requestHttp.ResponseXML;\r\n");
                sbJS.Append("     var pos1 = res.xml.indexOf(\"<ReturnEmpActiveStatusResult>\");\r\n");
                sbJS.Append("     var pos2 = res.xml.indexOf(\"</ReturnEmpActiveStatusResult>\");\r\n");
                sbJS.Append("     var len = pos2 - pos1 - (\"<ReturnEmpActiveStatusResult>\").length;\r\n");
                sbJS.Append("     var result = res.xml.substr(pos1 + (\"<ReturnEmpActiveStatusResult>\").length , len);\r\n\r\n");
                // Result "0" shows the warning, schedules logout through hideTimer after nSeconds
                // + 1 seconds, and starts a one-second countdown. Result "1" sends the parent
                // window to logout at once. Any other result does nothing until the next poll.
                sbJS.Append("     if (result == \"0\"){\r\n");
                sbJS.Append("         document.getElementById(\"dvEmpStatus\").style.display = \"\";\r\n");
                sbJS.Append("         hideTimer = window.setInterval(\"hideStatus()\", (nSeconds+1)*1000);\r\n");
                sbJS.Append("         textTimer = window.setInterval(\"TextChange()\", 1000);\r\n");
                sbJS.Append("     }\r\n");
                sbJS.Append("     else if(result == \"1\"){\r\n");
                sbJS.Append("         parent.window.location = \"/" + PathUtil.GetSolutionName() + "/logout.aspx\";\r\n");
                sbJS.Append("     }\r\n");
                sbJS.Append("}\r\n");
                sbJS.Append("catch(e){\r\n");
                sbJS.Append("");
                sbJS.Append("}\r\n");
                sbJS.Append("}\r\n");

                // hideStatus runs when the countdown expires. It hides the div, stops both timers,
                // resets the counter and sends the parent window to the logout page.
                sbJS.Append("function hideStatus()\r\n");
                sbJS.Append("{\r\n");
                sbJS.Append("     document.getElementById(\"dvEmpStatus\").style.display = \"none\";\r\n");
                sbJS.Append("     clearInterval(hideTimer);\r\n");
                sbJS.Append("     clearInterval(textTimer);\r\n");
                sbJS.Append("     nSeconds = " + logoutSec + ";\r\n");
                sbJS.Append("     parent.window.location = \"/" + PathUtil.GetSolutionName() + "/logout.aspx\";\r\n");
                sbJS.Append("}\r\n");

                // TextChange redraws the text with the current counter and then decrements it.
                // With the default 29, MoniStatus first shows 30, this function then shows 29,
                // then 28, and so on.
                sbJS.Append("function TextChange()\r\n");
                sbJS.Append("{\r\n");
                sbJS.Append("try{\r\n");
                if (((LoginToken)Session["LoginToken"]).TimeoutKick == "1")
                {
                    if (!string.IsNullOrEmpty(timeoutMsg))
                        sbJS.Append("     document.getElementById(\"dvEmpStatus\").innerHTML = \"<br/>" + timeoutMsg + " You will be logout in \" + nSeconds + \" seconds.\";\r\n");
                    else
                        sbJS.Append("     document.getElementById(\"dvEmpStatus\").innerHTML = \"<br/>System has detected that you have idle for some time, you will be logout in \" + nSeconds + \" seconds.\";\r\n");
                }
                else
                    sbJS.Append("     document.getElementById(\"dvEmpStatus\").innerHTML = \"<br/>System has detected that you have idle for some time, please click 'Stay' button to stay else you will be logout in \" + nSeconds + \" seconds.<br/><br/><input type='button' value='Stay' onclick='javascript:RefreshLastTime(\\\"" + ((LoginToken)Session["LoginToken"]).EmpNo + "\\\")' />&nbsp<input type='button' value='Leave' onclick='javascript:EmpLogout();' />\";\r\n");
                sbJS.Append("     nSeconds--;\r\n");
                sbJS.Append("}\r\n");
                sbJS.Append("catch(e){\r\n");
                sbJS.Append("");
                sbJS.Append("}\r\n");
                sbJS.Append("}\r\n\r\n");

                // Polling starts only from window.onload, which this assignment replaces. The
                // page-setting block registered later in OnInit chains to it.
                sbJS.Append("window.onload = function(){\r\n");
                sbJS.Append("     showTimer = window.setInterval(\"MoniStatus()\", (refSeconds*1000));\r\n");
                sbJS.Append("}\r\n\r\n");

                // Stay posts RefreshEmpLastActiveTime for the employee, then stops the warning
                // timers, resets the counter and hides the div. The polling timer keeps running.
                sbJS.Append("function RefreshLastTime(emp){\r\n");
                sbJS.Append("     var tsWebService=\"" + wsLogoutOnline + "\";\r\n");
                sbJS.Append("     var tsMethod=\"http://tempuri.org/RefreshEmpLastActiveTime\";\r\n\r\n");
                sbJS.Append("     var requestHttp=new ActiveXObject(\"Microsoft.XMLHTTP\");\r\n\r\n");
                sbJS.Append("     var s = '<?xml version =\"1.0\" encoding=\"gb2312\"?>'\r\n");
                sbJS.Append("     s = s + '<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>'\r\n");
                sbJS.Append("     s = s + '<RefreshEmpLastActiveTime xmlns=\"http://tempuri.org/\">'\r\n");
                sbJS.Append("     s = s + '<emp_no>' + emp + '</emp_no></RefreshEmpLastActiveTime>'\r\n");
                sbJS.Append("     s = s + '</soap:Body>'\r\n");
                sbJS.Append("     s = s + '</soap:Envelope>'\r\n\r\n");
                sbJS.Append("     requestHttp.Open(\"POST\",tsWebService,false);\r\n");
                sbJS.Append("     requestHttp.SetRequestheader(\"Content-Type\",\"text/xml;Charset=utf-8\");\r\n");
                sbJS.Append("     requestHttp.SetRequestheader(\"SOAPAction\", tsMethod);\r\n");
                sbJS.Append("     requestHttp.Send(s);\r\n\r\n");
                sbJS.Append("     var res = requestHttp.ResponseXML;\r\n");
                sbJS.Append("     var pos1 = res.xml.indexOf(\"<RefreshEmpLastActiveTimeResult>\");\r\n");
                sbJS.Append("     var pos2 = res.xml.indexOf(\"</RefreshEmpLastActiveTimeResult>\");\r\n");
                sbJS.Append("     var len = pos2 - pos1 - (\"<RefreshEmpLastActiveTimeResult>\").length;\r\n");
                sbJS.Append("     var result = res.xml.substr(pos1 + (\"<RefreshEmpLastActiveTimeResult>\").length , len);\r\n\r\n");
                sbJS.Append("     clearInterval(hideTimer);\r\n");
                sbJS.Append("     clearInterval(textTimer);\r\n");
                sbJS.Append("     nSeconds = " + logoutSec + ";\r\n");
                sbJS.Append("     document.getElementById(\"dvEmpStatus\").style.display = \"none\";\r\n");
                sbJS.Append("}\r\n\r\n");

                // Leave sends the parent window to Logout.aspx.
                sbJS.Append("function EmpLogout(){\r\n");
                sbJS.Append("     parent.window.location='/" + PathUtil.GetSolutionName() + "/Logout.aspx';\r\n");
                sbJS.Append("}\r\n");
                sbJS.Append("</script>\r\n");
            }
            else if (sTimeoutLogout == "2")
            {
                sbJS.Append("<script type=\"text/javascript\" language=\"javascript\">\r\n");

                // A client-only countdown from TimeoutMin minutes; for example, "20" gives 1200
                // seconds, and a value that is not numeric makes Convert.ToDecimal throw.
                // refreshSec is 30 here, because this branch runs only when sStopLogout is not
                // "1".
                decimal timeoutsec = System.Convert.ToDecimal(((LoginToken)Session["LoginToken"]).TimeoutMin) * 60;

                sbJS.Append("var nSeconds = " + timeoutsec + ";\r\n");
                sbJS.Append("var countTimer = null;\r\n");
                // LoadTimer runs once a second by rescheduling itself through setTimeout. Nothing
                // in this script calls LoadTimer or resetTimer on load, so counting starts at the
                // first key press or mouse-over.
                sbJS.Append("function LoadTimer()\r\n{\r\n");
                sbJS.Append("     if(nSeconds <= " + refreshSec + "){\r\n");
                // Within the last refreshSec seconds the mouse-over reset is removed, so only a
                // key press or Stay resets the counter. When the counter reads 0, the parent
                // window goes to logout.
                sbJS.Append("         document.onmouseover = null;\r\n");
                sbJS.Append("         if(nSeconds == 0)\r\n{\r\n");
                sbJS.Append("             parent.window.location = \"/" + PathUtil.GetSolutionName() + "/logout.aspx\";\r\n");
                sbJS.Append("             return;\r\n");
                sbJS.Append("         }\r\n\r\n");
                // The popup is built once, with a text div and Stay and Leave buttons bound to the
                // employee number.
                sbJS.Append("         if(!document.getElementById(\"dvEmpStatus\"))\r\n");
                sbJS.Append("         {\r\n");
                sbJS.Append("             var dvStatus = document.createElement(\"div\");\r\n");
                sbJS.Append("             dvStatus.id = \"dvEmpStatus\";\r\n");
                sbJS.Append("             dvStatus.style.cssText = \"position:absolute;left:150px;top:200px;padding-top:15px;font-size:14px;width:500px;height:100px;z-index:1000;display:none;border: 1px solid #feae23;background-color: #fff4db;text-align:center;\";\r\n");
                sbJS.Append("             var br = document.createElement(\"br\");\r\n");
                sbJS.Append("             var dvText = document.createElement(\"div\");\r\n");
                sbJS.Append("             dvText.style.cssText = \"font-size:14px;\";\r\n");
                sbJS.Append("             dvText.id = \"dvPopupText\";\r\n");
                sbJS.Append("             dvStatus.appendChild(dvText);\r\n");
                sbJS.Append("             dvStatus.appendChild(br);\r\n");
                sbJS.Append("             dvStatus.appendChild(br);\r\n");
                sbJS.Append("             var dvButton = document.createElement(\"div\");\r\n");
                sbJS.Append("             dvButton.id = \"dvPopupButton\";\r\n");
                sbJS.Append("             dvButton.innerHTML = \"<input type='button' value='Stay' onclick='javascript:RefreshLastTime(\\\"" + ((LoginToken)Session["LoginToken"]).EmpNo + "\\\")' />&nbsp<input type='button' value='Leave' onclick='javascript:EmpLogout();' />\";");
                sbJS.Append("             dvStatus.appendChild(dvButton);\r\n");
                sbJS.Append("             document.body.appendChild(dvStatus);\r\n");
                sbJS.Append("         }\r\n");
                // The message is rewritten on each tick, so the nSeconds embedded in the default
                // text counts down.
                sbJS.Append("         document.getElementById(\"dvPopupText\").innerHTML = \"" + timeoutMsg + "\";\r\n");
                sbJS.Append("         document.getElementById(\"dvEmpStatus\").style.display = \"\";\r\n");
                sbJS.Append("     }\r\n\r\n");
                // Starting from 1200, the warning first appears when the counter reads 30, 1171
                // seconds after the last reset. Logout comes at the tick that reads 0, 1201
                // seconds after it.
                sbJS.Append("     nSeconds = nSeconds - 1;\r\n");
                sbJS.Append("     countTimer = window.setTimeout(\"LoadTimer()\", 1000);\r\n");
                sbJS.Append("}\r\n\r\n");

                sbJS.Append("function EmpLogout(){\r\n");
                sbJS.Append("     parent.window.location='/" + PathUtil.GetSolutionName() + "/Logout.aspx';\r\n");
                sbJS.Append("}\r\n");

                // resetTimer restores the full count and cancels the pending tick before
                // scheduling a new one, so only one chain runs.
                sbJS.Append("function resetTimer()\r\n{\r\n");
                sbJS.Append("     nSeconds = " + timeoutsec + ";\r\n");
                sbJS.Append("     window.clearTimeout(countTimer);\r\n");
                sbJS.Append("     countTimer = window.setTimeout(\"LoadTimer()\", 1000);\r\n");
                sbJS.Append("}\r\n\r\n");

                // Key presses and mouse movement over the page reset the countdown. These
                // assignments replace any document-level onkeydown or onmouseover handlers set
                // earlier.
                sbJS.Append("document.onkeydown = function()\r\n");
                sbJS.Append("{\r\n");
                sbJS.Append("     resetTimer();\r\n");
                sbJS.Append("}\r\n\r\n");

                sbJS.Append("document.onmouseover = function()\r\n");
                sbJS.Append("{\r\n");
                sbJS.Append("     resetTimer();\r\n");
                sbJS.Append("}\r\n");

                // Stay posts RefreshEmpSession for the employee, restarts the countdown, hides the
                // popup and restores the mouse-over reset that was removed inside the warning
                // window.
                sbJS.Append("function RefreshLastTime(emp){\r\n");
                sbJS.Append("     var tsWebService=\"" + wsLogoutOnline + "\";\r\n");
                sbJS.Append("     var tsMethod=\"http://tempuri.org/RefreshEmpSession\";\r\n\r\n");
                sbJS.Append("     var requestHttp=new ActiveXObject(\"Microsoft.XMLHTTP\");\r\n\r\n");
                sbJS.Append("     var s = '<?xml version =\"1.0\" encoding=\"gb2312\"?>'\r\n");
                sbJS.Append("     s = s + '<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>'\r\n");
                sbJS.Append("     s = s + '<RefreshEmpSession xmlns=\"http://tempuri.org/\">'\r\n");
                sbJS.Append("     s = s + '<emp_no>' + emp + '</emp_no></RefreshEmpSession>'\r\n");
                sbJS.Append("     s = s + '</soap:Body>'\r\n");
                sbJS.Append("     s = s + '</soap:Envelope>'\r\n\r\n");
                sbJS.Append("     requestHttp.Open(\"POST\",tsWebService,false);\r\n");
                sbJS.Append("     requestHttp.SetRequestheader(\"Content-Type\",\"text/xml;Charset=utf-8\");\r\n");
                sbJS.Append("     requestHttp.SetRequestheader(\"SOAPAction\", tsMethod);\r\n");
                sbJS.Append("     requestHttp.Send(s);\r\n\r\n");
                sbJS.Append("     var res = requestHttp.ResponseXML;\r\n");
                sbJS.Append("     var pos1 = res.xml.indexOf(\"<RefreshEmpSessionResult>\");\r\n");
                sbJS.Append("     var pos2 = res.xml.indexOf(\"</RefreshEmpSessionResult>\");\r\n");
                sbJS.Append("     var len = pos2 - pos1 - (\"<RefreshEmpSessionResult>\").length;\r\n");
                sbJS.Append("     var result = res.xml.substr(pos1 + (\"<RefreshEmpSessionResult>\").length , len);\r\n\r\n");
                sbJS.Append("     resetTimer();\r\n");
                sbJS.Append("     if(document.getElementById(\"dvEmpStatus\"))\r\n");
                sbJS.Append("         document.getElementById(\"dvEmpStatus\").style.display = \"none\";\r\n");
                sbJS.Append("     document.onmouseover = function(){\r\n");
                sbJS.Append("         resetTimer();\r\n");
                sbJS.Append("     }\r\n");
                sbJS.Append("}\r\n");

                sbJS.Append("</script>\r\n");
            }
            // Because the key is fixed, a second call in the same request adds nothing. When
            // neither branch applies, an empty block is registered under this key.
            ClientScript.RegisterClientScriptBlock(Page.GetType(), "expirescript", sbJS.ToString());
        }
        
        /// <summary>
        /// Resolves the menu file under the "Menu" folder by default and loads it through XmlMenu
        /// into a DataSet.
        /// </summary>
        protected DataSet GetMenuDataSet(string sModule, string customKey = "")
        {
            return GetMenuDataSet(sModule, "Menu", customKey);
        }

        protected DataSet GetMenuDataSet(string sModule, string sPath, string customKey = "")
        {
            return GetMenuDataSet(sModule, sPath, "", customKey);
        }

        /// <summary>
        /// A non-empty full path is used as it is. Otherwise GetMenuFilePath resolves the file
        /// under sPath, with customKey.
        /// </summary>
        protected DataSet GetMenuDataSet(string sModule, string sPath, string sFullPath, string customKey = "")
        {
            string sMenuFilePath = string.Empty;
            if (!string.IsNullOrEmpty(sFullPath))
                sMenuFilePath = sFullPath;
            else
                sMenuFilePath = GetMenuFilePath(sModule, sPath, customKey);
            XmlMenu xm = new XmlMenu(sMenuFilePath);
            return xm.LoadMenu();
        }

        protected string GetMenuFilePath(string sModule, string customKey = "")
        {
            return GetMenuFilePath(sModule, "Menu", customKey);
        }

        /// <summary>
        /// Resolves "menu_&lt;module&gt;.xml" in the mapped folder. With a custom key,
        /// "menu_&lt;module&gt;.&lt;key&gt;.xml" is used if that file exists; for example, module
        /// HR and key A give "menu_HR.A.xml". Without a key, the same file name in a subfolder
        /// named after the session's company is used if it exists. Otherwise the default path is
        /// returned whether or not that file exists.
        /// </summary>
        protected string GetMenuFilePath(string sModule, string sPath, string customKey)
        {
            string sMenuFile = "menu_" + sModule + ".xml";
            string sMenuFilePath = System.IO.Path.Combine(MapPath(sPath), sMenuFile);
            if (!string.IsNullOrEmpty(customKey))
            {
                string sCustomFile = "menu_" + sModule + "." + customKey + ".xml";
                string sCMenuFilePath = System.IO.Path.Combine(MapPath(sPath), sCustomFile);
                if (System.IO.File.Exists(sCMenuFilePath))
                    sMenuFilePath = sCMenuFilePath;
            }
            else
            {
                string sCoMenuFilePath = System.IO.Path.Combine(MapPath(sPath), LoginSession.Company, sMenuFile);
                if (System.IO.File.Exists(sCoMenuFilePath))
                    sMenuFilePath = sCoMenuFilePath;
            }
            return sMenuFilePath;
        }

        /// <summary>
        /// Walks the control tree depth-first, children before their parent. It attaches
        /// Control_Event to the main change or click event of each supported control, or
        /// ImageButtonHandler for an ImageButton, so the first of them to raise an event is
        /// recorded. RadioButton derives from CheckBox, so the CheckBox test catches it with the
        /// same handler.
        /// </summary>
        private void LoadControlEvents(ControlCollection controls)
        {
            foreach (Control ctrl in controls)
            {
                if (ctrl.Controls != null) LoadControlEvents(ctrl.Controls);

                if (ctrl is TextBox)
                {
                    ((TextBox)ctrl).TextChanged += new EventHandler(Control_Event);
                }
                else if (ctrl is Button)
                {
                    ((Button)ctrl).Click += new EventHandler(Control_Event);
                }
                else if (ctrl is LinkButton)
                {
                    ((LinkButton)ctrl).Click += new EventHandler(Control_Event);
                }
                else if (ctrl is ImageButton)
                {
                    ((ImageButton)ctrl).Click += new ImageClickEventHandler(ImageButtonHandler);
                }
                else if (ctrl is DropDownList)
                {
                    ((DropDownList)ctrl).SelectedIndexChanged += new EventHandler(Control_Event);
                }
                else if (ctrl is ListBox)
                {
                    ((ListBox)ctrl).SelectedIndexChanged += new EventHandler(Control_Event);
                }
                else if (ctrl is CheckBox)
                {
                    ((CheckBox)ctrl).CheckedChanged += new EventHandler(Control_Event);
                }
                else if (ctrl is CheckBoxList)
                {
                    ((CheckBoxList)ctrl).SelectedIndexChanged += new EventHandler(Control_Event);
                }
                else if (ctrl is RadioButton)
                {
                    ((RadioButton)ctrl).CheckedChanged += new EventHandler(Control_Event);
                }
                else if (ctrl is RadioButtonList)
                {
                    ((RadioButtonList)ctrl).SelectedIndexChanged += new EventHandler(Control_Event);
                }
                else if (ctrl is System.Web.UI.WebControls.Calendar)
                {
                    ((System.Web.UI.WebControls.Calendar)ctrl).SelectionChanged += new EventHandler(Control_Event);
                }
            }
        }

        /// <summary>
        /// The control meant to receive focus. It is filled by the first control event through
        /// SetFocusControl, or directly by SetFocus.
        /// </summary>
        internal WebControl setFocusControl = null;

        void Control_Event(object sender, EventArgs e)
        {
            SetFocusControl(sender);
        }

        void ImageButtonHandler(object sender, ImageClickEventArgs e)
        {
            SetFocusControl(sender);
        }

        /// <summary>
        /// Keeps the first WebControl sender of the request. Later events do not replace it, and
        /// senders that are not WebControls are ignored.
        /// </summary>
        void SetFocusControl(object sender)
        {
            if (setFocusControl == null && sender is WebControl)
                setFocusControl = (WebControl)sender;
        }

        /// <summary>
        /// Overwrites whatever was recorded, unlike the event path, and only stores the control.
        /// With a WebControl argument, calls bind to this overload instead of
        /// Page.SetFocus(Control).
        /// </summary>
        public void SetFocus(WebControl control)
        {
            setFocusControl = control;
        }

        protected void MsgPrompt(string sMsg)
        {
            MsgPrompt(sMsg, ErrorLevel.Info);
        }

        /// <summary>
        /// Shows sMsg in a browser alert, registered as a startup script under the key "MsgBox" for
        /// type MsgBox, so only the first such alert in a request is kept. Before that, single
        /// quotes, literal "\n" sequences and line breaks are removed, and ":." becomes ":",
        /// because the message sits inside a single-quoted alert argument.
        /// </summary>
        protected void MsgPrompt(string sMsg, ErrorLevel eErrLevel)
        {
            var strBuild = new StringBuilder();
            if (!string.IsNullOrEmpty(sMsg))
                sMsg = sMsg.Replace("'", "").Replace("\\n", "").Replace("\n", "").Replace("\r", "").Replace(":.", ":");

            strBuild.Append("<script language='javascript'>");
            strBuild.Append("window.alert('" + sMsg + "');");
            strBuild.Append("</script>");

            const string alertKey = "MsgBox";

            Page.ClientScript.RegisterStartupScript(typeof(MsgBox), alertKey, strBuild.ToString());

            // For Error and Fatal the alert is still registered first. The main connection is then
            // closed, and a SolutionException is thrown with level Error for either input level
            // and the page type as Source, so the caller's code after the call does not run.
            if (eErrLevel == ErrorLevel.Error || eErrLevel == ErrorLevel.Fatal)
            {
                CloseDB();
                SolutionException se = new SolutionException(sMsg);
                se.ErrLevel = ErrorLevel.Error;
                se.Source = Page.GetType().ToString();
                throw (se);
            }
        }

        protected class FriendlyOption
        {
            public FriendlyOption()
            { }
        }

        /// <summary>
        /// Button sets for FriendlyBox. The switch there adds buttons only for Ok and OkCancel; the
        /// other values add none.
        /// </summary>
        protected enum FriendlyButton
        {
            None,
            Ok,
            OkCancel,
            YesNo,
            YesNoCancel
        }

        /// <summary>
        /// Shows sMsg in a Fancybox popup without buttons.
        /// </summary>
        protected void FriendlyBox(string sMsg)
        {
            FriendlyBox(sMsg, FriendlyButton.None);
        }

        /// <summary>
        /// Registers jQuery and Fancybox from fixed "/eSolution/js" paths, unlike the
        /// PathUtil-based paths in OnInit. The include keys stop duplicates within a request.
        /// </summary>
        protected void FriendlyBox(string sMsg, FriendlyButton fbButton)
        {
            //加入jQuery及Fancybox library            
            Page.ClientScript.RegisterClientScriptInclude("jQuery", "/eSolution/js/jquery.min.js");
            Page.ClientScript.RegisterClientScriptInclude("Fancybox", "/eSolution/js/fancybox/jquery.fancybox.js");
            Page.ClientScript.RegisterClientScriptBlock(typeof(Page), "FancyboxCss", "<link rel='stylesheet' text='text/css' href='/eSolution/js/fancybox/jquery.fancybox.css' />");

            var strBuild = new StringBuilder(1024);
            var strOption = new StringBuilder(1024);

            if (!string.IsNullOrEmpty(sMsg))
            {
                // The message is followed by a paragraph break and then the buttons. Every button
                // only closes the box, so OK and Cancel behave the same.
                string friendlyContent = sMsg + "<p/>";

                if (fbButton != FriendlyButton.None)
                {
                    switch (fbButton)
                    {
                        case FriendlyButton.Ok:
                            friendlyContent += "<input type='button' value='OK' onclick='javascript:$.fancybox.close();' />";
                            break;
                        case FriendlyButton.OkCancel:
                            friendlyContent += "<input type='button' value='OK' onclick='javascript:$.fancybox.close();' />";
                            friendlyContent += "<input type='button' value='Cancel' onclick='javascript:$.fancybox.close();' />";
                            break;
                    }
                }


                // The content sits in a double-quoted JavaScript string, and the buttons'
                // attributes use single quotes. With an empty sMsg no option is added, and
                // $.fancybox gets an empty object.
                strOption.Append("content:\"" + friendlyContent + "\"");
            }


            strBuild.Append("<script language='javascript'>");

            // The popup opens on document ready. It comes from a startup script under the key
            // "FancyboxShow", so only the first FriendlyBox in a request is shown.
            strBuild.Append(" $(document).ready(function(){ $.fancybox({" + strOption.ToString() + "});});");

            strBuild.Append("</script>");

            const string alertKey = "FancyboxShow";

            Page.ClientScript.RegisterStartupScript(typeof(Page), alertKey, strBuild.ToString());
        }
    }
}
