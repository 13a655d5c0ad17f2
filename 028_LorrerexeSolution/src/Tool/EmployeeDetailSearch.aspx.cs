/*
 * Runs an employee lookup page: the user types a keyword, narrows the list by company, database or
 * a code column, and pages through the matches, and clicking a row passes that employee's number
 * and name to the calling control through client script. Page_Load reads the query string into
 * fields and loads per-application token settings. On first load it fills the dropdowns and shows
 * page one. Each search or paging event opens the connection, calls FillDDLPageIndex to count the
 * matches and rebuild the page list when the criteria change, then calls BindData to fetch only
 * the current page's rows. Both methods build the same EmpSearchItem from the fields set by
 * BuildSearchString, so the count and the rows stay consistent only while the two builders match.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using System.Web.Util;

namespace Lorrerex.eSolution.Tool
{
    /// <summary>
    /// Inherits OpenDB, CloseDB, DbConn, LoginSession and ErrMsg from BasePage, since none of them
    /// is declared here. Every handler that queries brackets its work between OpenDB and CloseDB on
    /// the shared DbConn.
    /// </summary>
    public class EmployeeDetailSearch : Lorrerex.eSolution.Class.BasePage
    {
        #region Controls

        /// <summary>
        /// These fields are wired to the markup controls with the same IDs, so renaming one without
        /// its markup ID leaves it null at run time.
        /// </summary>
        protected HtmlForm form1;
        protected ScriptManager ScriptManagerDtlSearch;
        protected HtmlTableRow trDetailsSearch;
        protected HiddenField hidCallCodeControl;
        protected Panel pnlSmartSearch;
        protected DropDownList ddlSearchBy;
        protected TextBox txtKeyWord;
        protected Button btnSearch;
        protected Panel pnlAdvacedSearch;
        protected HtmlTableRow trDatabase;
        protected Label lblDatabase;
        protected DropDownList ddlDatabase;
        protected HtmlTableRow trCodeFilter;
        protected Label lbl;
        protected DropDownList ddlCompany;
        protected Label lblFilterBy;
        protected DropDownList ddlFilterBy;
        protected DropDownList ddlFilter;
        protected UpdatePanel upnlGrid;
        protected Label lblHeadEmpNo;
        protected Label lblHeadEmpName;
        protected HtmlTableCell tdEmpAlias;
        protected Label lblHeadEmpAlias;
        protected HtmlTableCell tdEmpIc;
        protected Label lblHeadEmpIC;
        protected HtmlTableCell tdOcu;
        protected Label lblHeadOcu;
        protected HtmlTableCell tdJobGrade;
        protected Label lblHeadJobGrade;
        protected HtmlTableCell tdHirdDate;
        protected Label lblHeadHiredDate;
        protected DataGrid grdEmployees;
        protected Label lblTotal;
        protected Label valRecordMsg;
        protected Label lblPageSize;
        protected DropDownList ddlPageSize;
        protected Button btnFirst;
        protected Button btnPrevious;
        protected Label lblPage;
        protected DropDownList ddlPageIndex;
        protected Label lblOf;
        protected Label valPageCount;
        protected Button btnNext;
        protected Button btnLast;

        #endregion

        #region Global Declaration

        /// <summary>
        /// Runs the count and row queries on every path except the reflected appraisal adapter
        /// path.
        /// </summary>
        private EmpAdapter adpEmployee = new EmpAdapter();

        /// <summary>
        /// Shared by BindData and FillDDLPageIndex. It starts false on each request, so a null
        /// reflection result in FillDDLPageIndex leaves the match count at zero unless an earlier
        /// call in the same request set it.
        /// </summary>
        private bool bResult;

        /// <summary>
        /// True only when use_own_sql is "TRUE" after trimming and upper-casing. Combined with
        /// eApplication "eAppraisal", it sends both queries to the reflected
        /// AppraisalApprovalAdapter instead of adpEmployee.
        /// </summary>
        private bool bUserOwnSQL = false;

        /// <summary>
        /// Comes from call_control_name. It is JavaScript-encoded into every row's click script so
        /// the client knows which control receives the chosen employee.
        /// </summary>
        private string sCallControlName = string.Empty;
        private string sShowMode = string.Empty;
        private string sMapCode = string.Empty;
        private string sAccess = string.Empty;
        /// <summary>
        /// Taken from the query string unchanged. Some checks below ignore case and others do not,
        /// so its casing changes which settings load.
        /// </summary>
        private string eApplication = string.Empty;
        private string sSubQuery = string.Empty;
        /// <summary>
        /// Defaults to "EMPLOYEE". Page_Load replaces it with the ApprovalTableName token only for
        /// eAppraisal.
        /// </summary>
        private string sApprovalTbl = "EMPLOYEE";

        /// <summary>
        /// BuildSearchString sets these search terms from the keyword box and filter dropdowns.
        /// BindData and FillDDLPageIndex both read them.
        /// </summary>
        string strEmpNo = "";
        string strEmpName = "";
        string strIC = "";
        string strFilterBy = "";
        /// <summary>
        /// Watermark shown in the empty keyword box. A keyword equal to this text counts as no
        /// keyword in BuildSearchString.
        /// </summary>
        string strDefaultSearch = "Type to search";
        
        /// <summary>
        /// Token settings loaded in Page_Load for the current application. Both query builders copy
        /// them unchanged into EmpSearchItem.
        /// </summary>
        string sGroupID = string.Empty;
        string sEntryQuery = string.Empty;
        string sAllIsEntry = string.Empty;
        string sLvGrpAppQuery2 = string.Empty;
        string sOneLvlCal = string.Empty;
        string sAdmAppBehalf = string.Empty;
        string sLvGrpAppQuery = string.Empty;
        string sSupAppBehalf = string.Empty;
        string sAdminQuery = string.Empty;

        /// <summary>
        /// Grid column indexes used for visibility and code translation. ShowHideColumns also uses
        /// the literals 3 to 6 for the same columns, so reordering the grid's columns in markup
        /// means updating both.
        /// </summary>
        int iEmp_NameCol = 1;
        int iEmp_AliasCol = 2;
        int iEmpIcCol = 3;
        int iOcuCol = 4;
        int iJobGrade = 5;
        #endregion

        #region Event Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
            // The HttpRequest indexer searches the query string, form, cookies and server
            // variables, so these values may come from any of them.
            if (Request["eApplication"] != null)
                eApplication = Request["eApplication"];

            if (Request["mode"] != null)
                sShowMode = Request["mode"].ToString();

            if (Request["mapcode"] != null)
                sMapCode = Request["mapcode"].ToString();

            if (Request["call_control_name"] != null)
            {
                sCallControlName = Request["call_control_name"].ToString();
                // Kept in a hidden field so client script can read the caller's control name as
                // well as the row scripts.
                hidCallCodeControl.Value = sCallControlName;
            }

            if (Request["use_own_sql"] != null)
            {
                // Values such as "1" or "yes" leave this false; only "true" in any casing turns it
                // on.
                bUserOwnSQL = Request["use_own_sql"].ToString().ToUpper().Trim().Equals("TRUE");
            }

            // This chain compares in upper case, but the eLeave branch and the access chain below
            // need exact casing. For example, "EHR" loads the HR admin query yet falls through to
            // "emp" access.
            if (eApplication.ToUpper() == "EHR" || eApplication.ToUpper() == "EEMPLOYEE")
            {
                sSubQuery = eHRUtil.GetTokenValue("HRAdminQuery");
            }
            else if (eApplication.ToUpper() == "EAPPRAISAL")
            {
                sSubQuery = eAppraisalUtil.GetTokenValue("AppAdminQuery");
                sApprovalTbl = eAppraisalUtil.GetTokenValue("ApprovalTableName");
            }
            else if (eApplication == "eLeave")
            {
                sEntryQuery = eLeaveUtil.GetTokenValue("EntryQuery");
                sAllIsEntry = eLeaveUtil.GetTokenValue("AllIsEntry");
                sLvGrpAppQuery2 = eLeaveUtil.GetTokenValue("LvGrpAppQuery2");
                sOneLvlCal = eLeaveUtil.GetTokenValue("OneLvlCal");
                sAdmAppBehalf = eLeaveUtil.GetTokenValue("AdmAppBehalf");
                sLvGrpAppQuery = eLeaveUtil.GetTokenValue("LvGrpAppQuery");
                sSupAppBehalf = eLeaveUtil.GetTokenValue("SupAppBehalf");
            }                      

            // Any application other than the three exact names, including none, gets "emp" access,
            // which the first-load block uses to lock the search controls.
            if (eApplication == "eHR")
            {
                sAccess = LoginSession.EHRAccess;

                sGroupID = eHRUtil.GetTokenValue("GroupID");
            }
            else if (eApplication == "eAppraisal")
                sAccess = LoginSession.EAppraisalAccess;
            else if (eApplication == "eLeave")
                sAccess = LoginSession.ELeaveAccess;
            else
                sAccess = "emp";          

            // Runs on every request: the first load gets the watermark style and postbacks get the
            // normal style.
            txtKeyWord.Attributes.Add("class", IsPostBack ? "normal" : "watermark");           

            if (!IsPostBack)
            {
                // Passes the box's client ID and the watermark text to the OnFocus and OnBlur
                // script functions so the placeholder is cleared on focus and restored on blur.
                txtKeyWord.Attributes.Add("onfocus", string.Format("OnFocus('{0}', '{1}')", txtKeyWord.ClientID, strDefaultSearch));
                txtKeyWord.Attributes.Add("onblur", string.Format("OnBlur('{0}', '{1}')", txtKeyWord.ClientID, strDefaultSearch));
                txtKeyWord.Text = strDefaultSearch;

#region PagingControls

                // Makes sure the user's preferred page size is an option before its value is read.
                // Inserted at position 0, it becomes the default unless the markup selects another
                // item.
                if (ddlPageSize.Items.FindByValue(LoginSession.PagingPageSize) == null)
                    ddlPageSize.Items.Insert(0, new ListItem(LoginSession.PagingPageSize, LoginSession.PagingPageSize));

                // BindData converts the selected page index to an integer, so the list must hold
                // at least "1" before the first bind.
                if (ddlPageIndex.Items.Count == 0)
                   ddlPageIndex.Items.Insert(0, new ListItem("1", "1"));

                // Seeds ViewState only when it is empty. The paging handlers keep these values
                // current, and FillDDLPageIndex and BindData read them.
                if (ViewState["PageSize"] == null)
                    ViewState["PageSize"] = ddlPageSize.SelectedValue;

                if (ViewState["PageIndex"] == null)
                    ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
#endregion

                // For "emp" access outside eLeave, any mode other than ALL disables every search
                // and filter control, so the user sees only what the adapter returns for that
                // mode.
                if (sAccess == "emp")
                {
                    if (eApplication != "eLeave")
                    {
                        if (sShowMode != "ALL")
                        {
                            ddlCompany.Enabled = false;
                            ddlFilterBy.Enabled = false;
                            ddlFilter.Enabled = false;

                            ddlSearchBy.Enabled = false;
                            txtKeyWord.Enabled = false;
                        }
                    }
                }

                bool isCrossCompany = false;
                
                // cross_company=1 shows the database row. The query builders send ddlDatabase's
                // value only while that row is visible.
                if (Request["cross_company"] != null)
                {
                    if (Request["cross_company"].Trim().Equals("1"))
                    {
                        isCrossCompany = true;
                        trDatabase.Visible = true;                        
                    }
                }

                // Order matters here. The dropdowns must be filled before FillDDLPageIndex because
                // BuildSearchString reads their selections. FillDDLPageIndex must run before
                // BindData because it sets valPageCount and the page list that BindData reads.
                OpenDB();
                FillDdlDatabase(ref DbConn);
                FillDDLCompany(ref DbConn);            
                FillDDLFilter(ref DbConn);
                FillDDLPageIndex(ref DbConn);
                BindData(ref DbConn);
                CloseDB();

                // Assumes the session holds a LoginToken; if it is missing, the member reads below
                // throw.
                LoginToken objLogin = (LoginToken)Session["LoginToken"];                

                ShowHideColumns();

                // The alias column appears only when the EmpAliasUsed token is "1" and the login
                // application is eAppraisal, the same test EmpNameOrAlias applies to each row.
                if(eAppraisalUtil.GetTokenValue("EmpAliasUsed") == "1")
                {
                    if (objLogin.EApplication.ToLower().Equals("eappraisal"))
                    {
                        tdEmpAlias.Visible = true;
                        grdEmployees.Columns[iEmp_AliasCol].Visible = true;
                    }                    
                }                

                // Instant search posts back as btnSearch on every key release. If __doPostBack
                // fails, it falls back to clicking the element with that ID.
                if (objLogin.InstantEmpDetailSearch.Trim().Equals("1"))
                {
                    txtKeyWord.Attributes.Add("onkeyup", "javascript:try{__doPostBack('btnSearch', null);}catch(err){ document.getElementById('btnSearch').click();}");
                }
            }
        }

        /// <summary>
        /// Refills the value list for the newly chosen column before searching, because
        /// BuildSearchString reads ddlFilter's selection.
        /// </summary>
        protected void ddlFilterBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            FillDDLFilter(ref DbConn);
            CloseDB();

            btnSearch_Click(null,null);
        }

        /// <summary>
        /// btnSearch_Click ignores its arguments, so the filter handlers pass nulls to reuse the
        /// full recount-and-bind path.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(null, null);
        }
        /*refer to cross company needs
          */
        protected void ddlDatabase_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty value is the login company's own entry, which FillDdlDatabase inserts at
            // the top. Any other database hides the code filters and forces the search to use
            // employee number. ShowHideColumns then hides the columns that are not offered for
            // other databases.
            if (string.IsNullOrEmpty(ddlDatabase.SelectedValue.Trim()))
            {
                trCodeFilter.Visible = true;
                ddlSearchBy.Enabled = true;                
            }
            else
            {                
                trCodeFilter.Visible = false;                
                ddlSearchBy.SelectedValue = "EMP_NO";
                ddlSearchBy.Enabled = false;
            }
            ShowHideColumns();
            btnSearch_Click(null,null);
        }

        protected void ddlFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(null, null);
        }

        protected void grdEmployees_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only data rows get scripts; header, footer and pager items are skipped.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                Label lblEmpNo = (Label)e.Item.FindControl("lblEmpNo");
                Label lblEmpName = (Label)e.Item.FindControl("lblEmpName");

                // Builds the row's click call to setEmpInfo with the employee number, the name
                // with single quotes backslash-escaped so the quoted literal holds, and the
                // JavaScript-encoded caller control name.
                string strScript = "javascript:setEmpInfo('" + lblEmpNo.Text + "','" + lblEmpName.Text.Replace("'", "\\'") + "','" + HttpUtility.JavaScriptStringEncode(sCallControlName) + "');";

                e.Item.Attributes.Add("onclick", strScript);
                e.Item.Attributes.Add("onmouseover", "this.style.cursor='pointer'; this.className='Grid-SelectedRow'");

                // ItemIndex starts at 0 and the DataGrid alternates from the first row, so even
                // indexes restore Grid-Row and odd indexes restore Grid-AlternatingRow after the
                // hover highlight.
                if (e.Item.ItemIndex % 2 == 0)
                    e.Item.Attributes.Add("onmouseout", "this.style.textDecoration='none'; this.className='Grid-Row'");
                else
                    e.Item.Attributes.Add("onmouseout", "this.style.textDecoration='none'; this.className='Grid-AlternatingRow'");
            }
        }

        /// <summary>
        /// Recounts before binding because new criteria change the page count. Rebuilding the page
        /// list clears the old selection, so BindData then fetches page 1.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            OpenDB();
            FillDDLPageIndex(ref DbConn);
            BindData(ref DbConn);
            CloseDB();
        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stored in ViewState before recounting because FillDDLPageIndex reads the page size
            // from ViewState, while BindData reads it from the dropdown.
            ViewState["PageSize"] = ddlPageSize.SelectedValue;
            ViewState["PageIndex"] = 1;
            OpenDB();
            FillDDLPageIndex(ref DbConn);
            BindData(ref DbConn);
            CloseDB();
        }

        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing only the page leaves the match count unchanged, so no recount is done.
            ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
            OpenDB();
            BindData(ref DbConn);
            CloseDB();
        }

        protected void btnFirst_Click(object sender, EventArgs e)
        {
            // Each navigation handler moves the dropdown selection, which BindData uses to pick
            // the rows, and then mirrors it into ViewState, which BindData uses to enable the
            // buttons.
            ddlPageIndex.SelectedIndex = 0;
            ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
            OpenDB();
            BindData(ref DbConn);
            CloseDB();
        }

        protected void btnPrevious_Click(object sender, EventArgs e)
        {
            // On the first page nothing happens and no query runs.
            if (ddlPageIndex.SelectedIndex > 0)
            {
                ddlPageIndex.SelectedIndex = ddlPageIndex.SelectedIndex - 1;
                ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
                OpenDB();
                BindData(ref DbConn);
                CloseDB();
            }
        }

        protected void btnNext_Click(object sender, EventArgs e)
        {
            // On the last page nothing happens and no query runs.
            if (ddlPageIndex.SelectedIndex < (ddlPageIndex.Items.Count - 1))
            {
                ddlPageIndex.SelectedIndex = ddlPageIndex.SelectedIndex + 1;
                ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
                OpenDB();
                BindData(ref DbConn);
                CloseDB();
            }
        }

        protected void btnLast_Click(object sender, EventArgs e)
        {
            // The page list is never empty, because FillDDLPageIndex always leaves at least "1",
            // so this index is always valid.
            ddlPageIndex.SelectedIndex = ddlPageIndex.Items.Count - 1;
            ViewState["PageIndex"] = ddlPageIndex.SelectedValue;
            OpenDB();
            BindData(ref DbConn);
            CloseDB();
        }
        #endregion

        #region Methods

        private void BuildSearchString()
        {
            // Clears the number and name terms so that only the term for the selected search
            // column is set.
            strEmpNo = "";
            strEmpName = "";

            // The watermark text means the box is empty. Otherwise the keyword goes to exactly one
            // term chosen by ddlSearchBy, and an unrecognised choice sets none.
            if (txtKeyWord.Text != strDefaultSearch)
            {
                if (ddlSearchBy.SelectedValue.ToUpper() == "EMP_NO")
                    strEmpNo = txtKeyWord.Text;
                else if (ddlSearchBy.SelectedValue.ToUpper() == "EMP_NAME")
                    strEmpName = txtKeyWord.Text;
                else if (ddlSearchBy.SelectedValue.ToUpper() == "NEW_IC")
                    strIC = txtKeyWord.Text;
            }

            // Assigning here replaces any earlier value; an empty value from the "- ALL -" entry
            // adds no company condition.
            if (!string.IsNullOrEmpty(ddlCompany.SelectedValue))
                strFilterBy = "COMPANY_CODE = '" + ddlCompany.SelectedValue.Replace("'", "''") + "'";

            // The column name is joined into the SQL text directly, so it is accepted only if
            // IsFilterColumn lists it. The value has its single quotes doubled. For example,
            // company C1 with department D'X gives COMPANY_CODE = 'C1' and DEPARTMENT_CODE =
            // 'D''X'.
            if (!string.IsNullOrEmpty(ddlFilterBy.SelectedValue) && IsFilterColumn(ddlFilterBy.SelectedValue.ToUpper()))
            {
                if (!string.IsNullOrEmpty(strFilterBy))
                    strFilterBy += " and ";

                strFilterBy += ddlFilterBy.SelectedValue.ToUpper() + " = '" + ddlFilter.SelectedValue.Replace("'", "''") + "'";
            }
        }

        /// <summary>
        /// Expects upper-case names. The list must stay in step with FillDDLFilter's
        /// column-to-category map, and any other column silently drops the filter.
        /// </summary>
        private static bool IsFilterColumn(string sColumn)
        {
            switch (sColumn)
            {
                case "DEPARTMENT_CODE":
                case "OCCUPATION_CODE":
                case "CATEGORY_CODE":
                case "COST_CENTRE_CODE":
                case "DIVISION_CODE":
                case "JOB_GRADE_CODE":
                case "SECTION_CODE":
                case "LEAVE_SCHEME":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Joins the executing assembly's name and eApplication, so an assembly named Asm with
        /// eAppraisal gives "Asm.eAppraisal". The reflected call uses this as both the assembly
        /// name and the type's namespace prefix.
        /// </summary>
        internal string AssemblyName 
        { 
            get 
            { 
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + "." + eApplication; 
            } 
        }

        /// <summary>
        /// Fetches one page of employees into the grid, translates code columns when asked, and
        /// sets the paging buttons. It returns false only when the search call reports failure.
        /// </summary>
        private bool BindData(ref DbConnect prmDbConn)
        {
            int intStartCount = 0;
            int intEndCount = 0;
            // The row range comes from the dropdowns; ViewState's page index is used only for the
            // button states at the end.
            int intPageIndex = Convert.ToInt32(ddlPageIndex.SelectedValue);
            int intPageSize = Convert.ToInt32(ddlPageSize.SelectedValue);

            if (intPageIndex <= 0)
                intPageIndex = 1;

            // Gives a 1-based inclusive range: page 3 with size 20 yields rows 41 to 60. A page
            // index of 0 or less is treated as 1.
            intEndCount = intPageIndex * intPageSize;
            intStartCount = intEndCount - intPageSize + 1;

            if (intStartCount <= 0)
                intStartCount = 1;

            BuildSearchString();

            DataTable dt = new DataTable();

            // Fills the same fields as FillDDLPageIndex except StartCount and EndCount, so the
            // rows match the count that built the page list.
            EmpSearchItem eSearch = new EmpSearchItem();
            eSearch.WithTrans = false;
            eSearch.TableName = "dtEmployee";
            eSearch.LoginEmpNo = LoginSession.EmpNo;
            eSearch.EmpNo = strEmpNo;
            eSearch.ICNo = strIC;
            eSearch.EmpName = strEmpName;
            eSearch.Mode = sShowMode;            
            eSearch.GroupID = sGroupID;
            eSearch.LoginDate = LoginSession.LoginDate;
            eSearch.LoginUserQuery = sSubQuery;
            eSearch.SearchQuery = strFilterBy;
            eSearch.StartCount = intStartCount;
            eSearch.EndCount = intEndCount;
            eSearch.GetCount = false;
            eSearch.ApprovalTbl = sApprovalTbl;
            eSearch.EApplication = eApplication;
            eSearch.MapCode = sMapCode;
            eSearch.Access = sAccess;
            eSearch.IsEntry = LoginSession.IsEntry;
            eSearch.IsProfileAdmin = LoginSession.IsProfileAdmin;
            eSearch.EmpDepartment = LoginSession.EmpDepartment;
            eSearch.IsEntryQuery = LoginSession.IsEntryQuery;
            eSearch.IsSA = LoginSession.IsSA;

            eSearch.EntryQuery = sEntryQuery;
            eSearch.AllIsEntry = sAllIsEntry;
            eSearch.LvGrpAppQuery2 = sLvGrpAppQuery2;
            eSearch.OneLvlCal = sOneLvlCal;
            eSearch.AdmAppBehalf = sAdmAppBehalf;
            eSearch.LvGrpAppQuery = sLvGrpAppQuery;
            eSearch.SupAppBehalf = sSupAppBehalf;
            eSearch.AdminQuery = sAdminQuery;

            // Sent only while the cross-company row is visible; an empty value means the login
            // company's own database.
            if (trDatabase.Visible)
            {
                eSearch.Database = ddlDatabase.SelectedValue.Trim();
            }
            
            #region eL3
            // Applies only to eLeave admins, as judged by the login session rather than the query
            // string. Later tokens replace earlier ones: AccessCompany overrides UserACQuery,
            // which overrides DefineQuery. AccessCompany "A,B" gives COMPANY_CODE in ('A','B'),
            // which is then joined to any existing filter with "and".
            if (LoginSession.EApplication == "eLeave" && LoginSession.ELeaveAccess == "admin")
            {
                string sCriteriaTempQuery = string.Empty;
                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("DefineQuery")))
                    sCriteriaTempQuery = new QueryAdapter().GetSubQuery(ref prmDbConn, eLeaveUtil.GetTokenValue("DefineQuery"));

                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("UserACQuery")))
                    sCriteriaTempQuery = new QueryAdapter().GetSubQuery(ref prmDbConn, "PQUERY", eLeaveUtil.GetTokenValue("UserACQuery"));

                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("AccessCompany")))
                    sCriteriaTempQuery = " COMPANY_CODE in ('" + eLeaveUtil.GetTokenValue("AccessCompany").Replace(",", "','") + "') ";

                eSearch.SearchQuery = string.IsNullOrEmpty(eSearch.SearchQuery) ? sCriteriaTempQuery 
                                    : (string.IsNullOrEmpty(sCriteriaTempQuery) ? eSearch.SearchQuery : eSearch.SearchQuery + " and " + sCriteriaTempQuery); 
            }
            #endregion

            // The appraisal path calls GetTableEmpListbyAccess by reflection with eleven arguments
            // in a fixed order that must match that method. A null return skips the failure check,
            // and the table is read anyway.
            if(bUserOwnSQL && eApplication.Trim() == "eAppraisal")
            {
                string sSupNo = Request.QueryString["sup_no"] != null ? Request.QueryString["sup_no"].ToString().Trim() : "";
                string sSections = Request.QueryString["sections"] != null ? Request.QueryString["sections"].ToString().Trim() : "";
                string sFormType = Request.QueryString["form_type"] != null ? Request.QueryString["form_type"].ToString().Trim() : "";
                string sUserAccess = string.Empty;

                if (LoginSession.EAppraisalAccess == "hr")
                {
                    sUserAccess = eAppraisalUtil.GetTokenValue("AppAdminQuery");
                }
                else if (LoginSession.EAppraisalAccess == "viewer")
                {
                    sUserAccess = eAppraisalUtil.GetTokenValue("AppViewerQuery");
                }   

                object RefundResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                            AssemblyName + ".Adapter.AppraisalApprovalAdapter",
                                                                            "GetTableEmpListbyAccess",
                                                                            new object[11] {   DbConn, 
                                                                                        false, 
                                                                                        eSearch.TableName,
                                                                                        sSupNo,
                                                                                        sSections,       
                                                                                        eAppraisalUtil.GetTokenValue("AppSystemDate"),                                                                                                                                                                                                       
                                                                                        eAppraisalUtil.GetTokenValue("ApprovalTableName"), 
                                                                                        "eAppraisal",
                                                                                        sUserAccess,
                                                                                        sFormType,
                                                                                        eSearch
                                                                                        });
                if (RefundResult != null)
                {
                    bResult = (bool)RefundResult;
                    if (!bResult)
                    {
                        return bResult;
                    }
                }
            }
            else
            {
                // On failure, copies the adapter's message into the page's ErrMsg and returns
                // before binding, so the grid and buttons are not changed in this call.
                bResult = adpEmployee.OpenTableEmpBySearch(ref prmDbConn, eSearch);

                if (!bResult)
                {
                    base.ErrMsg = adpEmployee.ErrMsg;
                    return bResult;
                }
            }
            
            // Both paths are expected to leave the page's rows in the dtEmployee table of DbConn's
            // data set.
            dt = DbConn.dbDataSet.Tables["dtEmployee"];

            // The query already limits the rows to one page; this only keeps the grid's page size
            // in step with the chosen size.
            grdEmployees.PageSize = Convert.ToInt32(ViewState["PageSize"]);
            grdEmployees.DataSource = dt;
            grdEmployees.DataBind();   
    
            // codeLstToShow is a comma list of categories. After binding, each OCU or JOB code
            // label in the rendered rows is replaced by its DESC from the code table where CODE
            // and CATEGORY match. Unmatched codes stay as codes, other categories are ignored, and
            // showcode=TRUE keeps every code.
            if (Request["codeLstToShow"] != null && !string.IsNullOrEmpty(Request["codeLstToShow"].Trim()))
            {
              CodeAdapter adpCode = new CodeAdapter();
              
              CodeAdapter.Parameter objParamCode = new CodeAdapter.Parameter();
              objParamCode.Query.inCategory = Request["codeLstToShow"].Trim();
                           
              bResult = adpCode.Open(ref DbConn, "dtCodeDesc", objParamCode);
              if (bResult)
              {
                System.Data.DataTable dtCode = DbConn.dbDataSet.Tables["dtCodeDesc"];

                string[] arrCodeLstToShow = Request["codeLstToShow"].Trim().Split(new char[] {','});

                foreach(string sColCode in arrCodeLstToShow)
                {   
                    for (int iRow = 0; iRow < grdEmployees.Items.Count; iRow++)                    
                    {                        
                        #region Translate Code
                        if (sColCode.Equals("OCU"))
                        {
                            if (Request["showcode"] != null && Request["showcode"].Trim().ToUpper().Equals("TRUE"))
                            { }
                            else
                            {
                                Label lblOcc = (Label)grdEmployees.Items[iRow].Cells[iOcuCol].FindControl("lblOccupation");

                                if (lblOcc != null)
                                {                                            
                                    DataRow[] rowSelected = dtCode.Select(" CODE = '" + lblOcc.Text.Trim().Replace("'", "''") + "' AND CATEGORY = 'OCU'");
                                    if(rowSelected.Length > 0)
                                    {
                                        if (rowSelected[0] != null)
                                        {                                    
                                            lblOcc.Text = rowSelected[0]["DESC"].ToTrim();
                                        }
                                    }
                                }
                            }
                        }

                        if (sColCode.Equals("JOB"))
                        {
                            if (Request["showcode"] != null && Request["showcode"].Trim().ToUpper().Equals("TRUE"))
                            { }
                            else
                            {
                                Label lblJobGrade = (Label)grdEmployees.Items[iRow].Cells[iJobGrade].FindControl("lblJobGrade");

                                if (lblJobGrade != null)
                                {
                                    DataRow[] rowSelected = dtCode.Select(" CODE = '" + lblJobGrade.Text.Trim().Replace("'", "''") + "' AND CATEGORY = 'JOB'");

                                    if(rowSelected.Length > 0)
                                    {
                                        if (rowSelected[0] != null)
                                        {                                    
                                            lblJobGrade.Text = rowSelected[0]["DESC"].ToTrim();
                                        }
                                    }
                                    
                                }
                            }
                        }
                        #endregion
                    }
                }            
              }            
            }
            
            // All four buttons start enabled, then the edge checks disable them. With page 1 of 1,
            // all four end up disabled.
            btnFirst.Enabled = true;
            btnPrevious.Enabled = true;
            btnNext.Enabled = true;
            btnLast.Enabled = true;

            int intCurPageIndex = Convert.ToInt32(ViewState["PageIndex"].ToString());
            // valPageCount is set only when there are matches, so an empty label is treated as one
            // page.
            int intCurPageCount = string.IsNullOrEmpty(valPageCount.Text) ? 1 : Convert.ToInt32(valPageCount.Text);

            if (intCurPageIndex <= 1)
            {
                // First Page
                btnFirst.Enabled = false;
                btnPrevious.Enabled = false;
            }

            if (intCurPageIndex >= intCurPageCount)
            {
                // Last Page
                btnNext.Enabled = false;
                btnLast.Enabled = false;
            }

            // Disabled buttons get the "_bw" variant of their style class and enabled buttons get
            // the plain one.
            btnFirst.CssClass = "";
            btnPrevious.CssClass = "";
            btnNext.CssClass = "";
            btnLast.CssClass = "";
            
            if (!btnFirst.Enabled) 
            {
                btnFirst.CssClass = "btn_move_first_bw";
            } 
            else 
            {
                btnFirst.CssClass = "btn_move_first";
            }

            if (!btnPrevious.Enabled) 
            {
                btnPrevious.CssClass = "btn_move_prev_bw";
            } 
            else 
            {
                btnPrevious.CssClass = "btn_move_prev";
            }

            if (!btnNext.Enabled) 
            {
                btnNext.CssClass = "btn_move_next_bw";
            } 
            else
            {
                btnNext.CssClass = "btn_move_next";
            }

            if (!btnLast.Enabled) 
            {
                btnLast.CssClass = "btn_move_last_bw";
            } 
            else 
            {
                btnLast.CssClass = "btn_move_last";
            }

            // Still returns true when the code table could not be opened; the codes are simply
            // left untranslated.
            return true;

            
        }

        /// <summary>
        /// Header cells are separate table cells outside the grid, so each change sets both the
        /// cell and the matching grid column.
        /// </summary>
        private void ShowHideColumns()
        {
            // For the login company's database, the IC and hired-date columns are shown. A
            // non-empty codeLstToShow then hides IC and shows only the OCU and JOB columns it
            // lists.
            if (string.IsNullOrEmpty(ddlDatabase.SelectedValue.Trim()))
            {
                grdEmployees.Columns[3].Visible = true;
                grdEmployees.Columns[6].Visible = true;

                tdEmpIc.Visible = true;
                tdHirdDate.Visible = true;

                if (Request["codeLstToShow"] != null && !string.IsNullOrEmpty(Request["codeLstToShow"].Trim()))
                {
                    tdEmpIc.Visible = false;
                    grdEmployees.Columns[iEmpIcCol].Visible = false;

                    string[] arrCodeLstToShow = Request["codeLstToShow"].Trim().Split(new char[] { ',' });

                    foreach (string sColCode in arrCodeLstToShow)
                    {
                        if(sColCode.Equals("OCU")){
                            tdOcu.Visible = true;
                            grdEmployees.Columns[iOcuCol].Visible = true;
                        }else if (sColCode.Equals("JOB")){
                            tdJobGrade.Visible = true;
                            grdEmployees.Columns[iJobGrade].Visible = true;
                        }
                    }
                }
            }
            else
            {
                // For another database, every column after the alias column and its header cell is
                // hidden.
                tdEmpIc.Visible = false;
                tdOcu.Visible = false;
                tdJobGrade.Visible = false;

                tdHirdDate.Visible = false;

                grdEmployees.Columns[3].Visible = false;
                grdEmployees.Columns[4].Visible = false;
                grdEmployees.Columns[5].Visible = false;
                grdEmployees.Columns[6].Visible = false;
            }
        }

        /// <summary>
        /// Fills company codes from category COM and puts a blank "- ALL -" entry first, which
        /// BuildSearchString treats as no company filter.
        /// </summary>
        private void FillDDLCompany(ref DbConnect prmDbConn)
        {
            ddlCompany.Items.Clear();

            Lorrerex.WebUtil.WebControl.FillDropDownList(prmDbConn, ddlCompany, "CODE", "CODE", "DESC", "CATEGORY", "COM", false);
            ddlCompany.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        /// <summary>
        /// Removes the login company from the database list and re-adds it at the top with an empty
        /// value. The empty value means the current connection, so its own database is never sent
        /// as a cross-company choice.
        /// </summary>
        private void FillDdlDatabase(ref DbConnect prmDbConn)
        {
            ddlDatabase.Items.Clear();
            Lorrerex.WebUtil.WebControl.FillDatabase(prmDbConn,ddlDatabase);

            /*rmv current connection*/
            if (ddlDatabase.Items.FindByValue(LoginSession.Company) != null)
            {
                ddlDatabase.Items.Remove(LoginSession.Company);
            }
            ddlDatabase.Items.Insert(0, new ListItem(LoginSession.Company.Trim(), ""));
        }
        /// <summary>
        /// Maps the chosen column to its code category and loads those codes. A value outside the
        /// map leaves the category empty.
        /// </summary>
        private void FillDDLFilter(ref DbConnect prmDbConn)
        {
            ddlFilter.Items.Clear();

            if (!string.IsNullOrEmpty(ddlFilterBy.SelectedValue))
            {
                string sCat = "";

                if (ddlFilterBy.SelectedValue == "DEPARTMENT_CODE") sCat="DEP";
                if (ddlFilterBy.SelectedValue == "OCCUPATION_CODE") sCat = "OCU";
                if (ddlFilterBy.SelectedValue == "CATEGORY_CODE") sCat = "CAT";
                if (ddlFilterBy.SelectedValue == "COST_CENTRE_CODE") sCat = "CST";
                if (ddlFilterBy.SelectedValue == "DIVISION_CODE") sCat = "DIV";
                if (ddlFilterBy.SelectedValue == "JOB_GRADE_CODE") sCat = "JOB";
                if (ddlFilterBy.SelectedValue == "SECTION_CODE") sCat = "SEC";
                if (ddlFilterBy.SelectedValue == "LEAVE_SCHEME") sCat = "LSC";

                Lorrerex.WebUtil.WebControl.FillDropDownList(prmDbConn, ddlFilter, "CODE", "CODE", "DESC", "CATEGORY", sCat, false);
            }

            // Recomputed on every call, so the list is enabled whenever it has values. On first
            // load this replaces the earlier emp-access disabling of ddlFilter.
            ddlFilter.Enabled = (ddlFilter.Items.Count > 0);
        }

        /// <summary>
        /// Counts the matches for the current criteria, writes the record message and rebuilds the
        /// page list. It sends the same search fields as BindData, with StartCount and EndCount
        /// left at 0.
        /// </summary>
        private void FillDDLPageIndex(ref DbConnect prmDbConn)
        {
            BuildSearchString();

            EmpSearchItem eSearch = new EmpSearchItem();
            eSearch.WithTrans = false;
            eSearch.TableName = "dtEmployee";
            eSearch.LoginEmpNo = LoginSession.EmpNo;
            eSearch.EmpNo = strEmpNo;
            eSearch.ICNo = strIC;
            eSearch.EmpName = strEmpName;
            eSearch.Mode = sShowMode;
            eSearch.GroupID = sGroupID;
            eSearch.LoginDate = LoginSession.LoginDate;
            eSearch.LoginUserQuery = sSubQuery;
            eSearch.SearchQuery = strFilterBy;
            eSearch.StartCount = 0;
            eSearch.EndCount = 0;
            eSearch.GetCount = false;
            eSearch.ApprovalTbl = sApprovalTbl;
            eSearch.EApplication = eApplication;
            eSearch.MapCode = sMapCode;
            eSearch.Access = sAccess;
            eSearch.IsEntry = LoginSession.IsEntry;
            eSearch.IsProfileAdmin = LoginSession.IsProfileAdmin;
            eSearch.EmpDepartment = LoginSession.EmpDepartment;
            eSearch.IsEntryQuery = LoginSession.IsEntryQuery;
            eSearch.IsSA = LoginSession.IsSA;

            eSearch.EntryQuery = sEntryQuery;
            eSearch.AllIsEntry = sAllIsEntry;
            eSearch.LvGrpAppQuery2 = sLvGrpAppQuery2;
            eSearch.OneLvlCal = sOneLvlCal;
            eSearch.AdmAppBehalf = sAdmAppBehalf;
            eSearch.LvGrpAppQuery = sLvGrpAppQuery;
            eSearch.SupAppBehalf = sSupAppBehalf;
            eSearch.AdminQuery = sAdminQuery;

            if (trDatabase.Visible)
            {
                eSearch.Database = ddlDatabase.SelectedValue.Trim();
            }

            int intResultCount = 0;

            #region eL3
            if (LoginSession.EApplication == "eLeave" && LoginSession.ELeaveAccess == "admin")
            {
                string sCriteriaTempQuery = string.Empty;
                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("DefineQuery")))
                    sCriteriaTempQuery = new QueryAdapter().GetSubQuery(ref prmDbConn, eLeaveUtil.GetTokenValue("DefineQuery"));

                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("UserACQuery")))
                    sCriteriaTempQuery = new QueryAdapter().GetSubQuery(ref prmDbConn, "PQUERY", eLeaveUtil.GetTokenValue("UserACQuery"));

                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("AccessCompany")))
                    sCriteriaTempQuery = " COMPANY_CODE in ('" + eLeaveUtil.GetTokenValue("AccessCompany").Replace(",", "','") + "') ";

                eSearch.SearchQuery = string.IsNullOrEmpty(eSearch.SearchQuery) ? sCriteriaTempQuery
                                    : (string.IsNullOrEmpty(sCriteriaTempQuery) ? eSearch.SearchQuery : eSearch.SearchQuery + " and " + sCriteriaTempQuery);
            }
            #endregion

            // The appraisal path has no count method, so it runs the full list query and counts
            // the rows it leaves in the table.
            if (bUserOwnSQL && eApplication.Trim() == "eAppraisal")
            {
                string sSupNo = Request.QueryString["sup_no"] != null ? Request.QueryString["sup_no"].ToString().Trim() : "";
                string sSections = Request.QueryString["sections"] != null ? Request.QueryString["sections"].ToString().Trim() : "";
                string sFormType = Request.QueryString["form_type"] != null ? Request.QueryString["form_type"].ToString().Trim() : "";
                string sUserAccess = string.Empty;

                if (LoginSession.EAppraisalAccess == "hr")
                {
                    sUserAccess = eAppraisalUtil.GetTokenValue("AppAdminQuery");
                }
                else if (LoginSession.EAppraisalAccess == "viewer")
                {
                    sUserAccess = eAppraisalUtil.GetTokenValue("AppViewerQuery");
                }

                object RefundResult = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName,
                                                                            AssemblyName + ".Adapter.AppraisalApprovalAdapter",
                                                                            "GetTableEmpListbyAccess",
                                                                            new object[11] {   DbConn, 
                                                                                        false, 
                                                                                        eSearch.TableName,
                                                                                        sSupNo,
                                                                                        sSections,       
                                                                                        eAppraisalUtil.GetTokenValue("AppSystemDate"),                                                                                                                                                                                                       
                                                                                        eAppraisalUtil.GetTokenValue("ApprovalTableName"), 
                                                                                        "eAppraisal",
                                                                                        sUserAccess,
                                                                                        sFormType,
                                                                                        eSearch
                                                                                        });
                if (RefundResult != null)
                {
                    bResult = (bool)RefundResult;
                }
                if (bResult)
                {
                    intResultCount = DbConn.dbDataSet.Tables[eSearch.TableName].Rows.Count;
                }
            }
            else
            {
                // The count query receives the same filter, access and eLeave criteria as the row
                // query.
                intResultCount = adpEmployee.GetEmpCountBySearch(ref prmDbConn, eSearch);
            }

            valRecordMsg.Text = intResultCount.ToString() + " records found.";

            // With no matches the list is reset to a single "1" and valPageCount is left as it
            // was.
            if (intResultCount <= 0)
            {
                ddlPageIndex.Items.Clear();
                ddlPageIndex.Items.Insert(0, new ListItem("1", "1"));
            }
            else
            {
                // Reads the page size from ViewState, so callers must store a new size there
                // first. A page size of 0 would throw on division.
                int intCurPageSize = Convert.ToInt32(ViewState["PageSize"]);
                int intPageCount = 1; 
                
                // Rounds up: 45 matches at 20 per page gives 45 / 20 = 2 with remainder 5, so 3
                // pages. Fewer matches than one page gives 0, so the count stays at 1.
                if ((intResultCount / intCurPageSize) > 0)
                {
                    intPageCount = (intResultCount / intCurPageSize);
                    if ((intResultCount % intCurPageSize) > 0)
                        intPageCount++;
                }

                valPageCount.Text = intPageCount.ToString();

                // Rebuilding the list clears the selection, so the first page becomes selected.
                ddlPageIndex.Items.Clear();
                for (int i = 0; i < intPageCount; i++)
                {
                    ddlPageIndex.Items.Add(new ListItem((i + 1).ToString(), (i + 1).ToString()));
                }
            }
        }
        
        /// <summary>
        /// Takes the bound row as a DataRowView and returns the text to show in the name column,
        /// which is emp_name unless an alias applies.
        /// </summary>
        public string EmpNameOrAlias(object obj)
        {
            DataRowView rowView = (DataRowView)obj;

            string sEmpName = rowView.Row.ItemArray.GetValue(rowView.Row.Table.Columns.IndexOf("emp_name")).ToString();

            LoginToken objLogin = (LoginToken)Session["LoginToken"];

            // The alias replaces the name only for eAppraisal logins, when the EmpAliasUsed token
            // is "1", the row has an EMP_ALIAS column and its value is non-empty. Every other case
            // returns emp_name.
            switch (objLogin.EApplication.ToLower())
            {
                case "eappraisal":
                    {
                        if (obj != null)
                        {
                            if (eAppraisalUtil.GetTokenValue("EmpAliasUsed") == "1")                            
                            {
                                if (rowView.Row.Table.Columns.Contains("EMP_ALIAS"))
                                {
                                    int index = rowView.Row.Table.Columns.IndexOf("EMP_ALIAS");
                                    string sEmpAlias = rowView.Row.ItemArray.GetValue(index).ToString();

                                    if (!string.IsNullOrEmpty(sEmpAlias))
                                    {
                                        sEmpName = sEmpAlias;                                        
                                    }
                                }
                            }
                        }
                    }
                    break;
            }

            return sEmpName;
        }
        #endregion
    }
}
