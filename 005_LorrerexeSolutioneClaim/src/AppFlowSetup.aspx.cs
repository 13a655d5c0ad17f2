#region Reference

using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;
using System.Data.OleDb;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.Class;
using Extensions = Lorrerex.eSolution.Class.Extensions;
using Lorrerex.eSolution.Adapter;

#endregion

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public class AppFlowSetup : ApprovalFlowBasePage
    {
        #region Member Variables

        /// <summary>
        /// ViewState key for the claim limit table (NO, LIMIT_FROM, LIMIT_TO); ddlLimit and
        /// btnFinish_Click both read it.
        /// </summary>
        private const string vsClaimLimit = "vsClaimLimit";
        /// <summary>
        /// ViewState key for the approval path table, which one row per path and LEVEL_CODEn,
        /// LEVEL_DESCn, STANDIN_LEVEL_CODEn and STANDIN_LEVEL_DESCn columns for n from 1 to 10.
        /// </summary>
        private const string vsAppPath = "vsAppPath";
        /// <summary>
        /// ViewState key for the code table of the chosen criterion (CODE and DESC). The
        /// final-approval grid uses it for labels, and btnFinish_Click uses it to expand the ALL
        /// category.
        /// </summary>
        private const string vsCriteria1 = "vsCriteria1";
        /// <summary>
        /// ViewState key for the final-approval rules: ID, CLAIM_TYPE, CATEGORY, LIMIT_FROM,
        /// LIMIT_TO and APP_PATH_CODE, plus the CLAIM_LIMIT_ID and QUERY values that
        /// btnFinish_Click reads.
        /// </summary>
        private const string vsFinalApproval = "vsFinalApproval";
        /// <summary>
        /// ViewState key for the approver table that btnAddApprover_Click rebuilds and
        /// btnFinish_Click inserts.
        /// </summary>
        private const string vsApprover = "vsApprover";
        /// <summary>
        /// ViewState key for the claim type table, which carries an "ALL" row at position 0 and is
        /// used to turn IDs into names in the final-approval grid.
        /// </summary>
        private const string vsClaimType = "vsClaimType";
        /// <summary>
        /// ViewState key for the repopulate flag. While it is set, btnFinish_Click clears every
        /// existing approval flow before writing the new one.
        /// </summary>
        private const string vsRepopulate = "vsRepopulate";
        /// <summary>
        /// ViewState key for the employee table (sEmpID, sEmpName). btnAddApprover_Click filters
        /// this table by the IDs the user picks.
        /// </summary>
        private const string vsEmployee = "vsEmployee";

        #endregion Member Variables

        #region Controls

        protected HtmlForm Form1;
        protected ScriptManager ScriptManager1;
        protected ucPageNavigation ucPageNavigation1;
        /// <summary>
        /// Carries the chosen categories as "CODE|DESC" pairs joined by '^', for example
        /// "A|Alpha^B|Beta". GetSelectedCriteria1 and btnFinish_Click both split it the same way.
        /// </summary>
        protected HtmlInputHidden hidValue;
        /// <summary>
        /// Carries the picked approver employee IDs separated by commas. btnAddApprover_Click turns
        /// them into an IN filter.
        /// </summary>
        protected HtmlInputHidden approverList;
        protected HtmlGenericControl accordionCategory;
        protected UpdatePanel UpdatePanel1;
        protected Label Label1;
        protected DropDownList ddlCriteria1;
        protected Panel pnlStep1;
        protected GridView gvCriteria1;
        protected HtmlGenericControl accordion;
        protected UpdatePanel UpdatePanel2;
        protected Label Label2;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit wneClaimLimitFrom;
        protected global::Lorrerex.eSolution.Controls.WebNumericEdit wneClaimLimitTo;
        protected Button btnAddClaimLimit;
        protected Label Label3;
        protected Panel pnlStep2;
        protected GridView gvClaimLimit;
        protected HtmlGenericControl accordionApprover;
        protected UpdatePanel UpdatePanel5;
        protected HtmlGenericControl ulLeft;
        protected Label lblEmp;
        protected Label Label19;
        protected DropDownList ddlEmployee;
        protected Button btnAddAppr;
        protected HtmlGenericControl ulRight;
        protected Label lblAppr;
        protected Label Label4;
        protected TextBox txtApproverCode;
        protected DropDownList ddlApprover;
        protected CheckBox chkEmail;
        protected CheckBox chkStandIn;
        protected Button btnAddApprover;
        protected Panel pnlApprover;
        protected GridView gvApprover;
        protected HtmlGenericControl accordionAppPath;
        protected UpdatePanel UpdatePanel3;
        protected Label Label8;
        protected TextBox txtAppPathName;
        protected HtmlTable tblAppPathSetup;
        protected Label Label9;
        /// <summary>
        /// The ten ddlLevelN and ten ddlStandInLevelN dropdowns are looked up by built names such
        /// as "ddlLevel" + 3. Renaming any of them stops the approver, path and reset loops from
        /// finding it.
        /// </summary>
        protected DropDownList ddlLevel1;
        protected Label Label14;
        protected DropDownList ddlStandInLevel1;
        protected Label Label5;
        protected DropDownList ddlLevel2;
        protected Label Label11;
        protected DropDownList ddlStandInLevel2;
        protected Label Label6;
        protected DropDownList ddlLevel3;
        protected Label Label12;
        protected DropDownList ddlStandInLevel3;
        protected Label Label7;
        protected DropDownList ddlLevel4;
        protected Label Label13;
        protected DropDownList ddlStandInLevel4;
        protected Label Label10;
        protected DropDownList ddlLevel5;
        protected Label Label15;
        protected DropDownList ddlStandInLevel5;
        protected Label Label20;
        protected DropDownList ddlLevel6;
        protected Label Label21;
        protected DropDownList ddlStandInLevel6;
        protected Label Label22;
        protected DropDownList ddlLevel7;
        protected Label Label23;
        protected DropDownList ddlStandInLevel7;
        protected Label Label24;
        protected DropDownList ddlLevel8;
        protected Label Label25;
        protected DropDownList ddlStandInLevel8;
        protected Label Label26;
        protected DropDownList ddlLevel9;
        protected Label Label27;
        protected DropDownList ddlStandInLevel9;
        protected Label Label28;
        protected DropDownList ddlLevel10;
        protected Label Label29;
        protected DropDownList ddlStandInLevel10;
        protected Button btnAddAppPath;
        protected HtmlGenericControl divAppPath;
        protected Label Label30;
        protected GridView gvAppPath;
        protected Label lblStandInText;
        protected GridView gvStandIn;
        protected HtmlGenericControl accordionAppFlow;
        protected UpdatePanel UpdatePanel4;
        protected HtmlTable Table1;
        protected Label Label16;
        protected DropDownList ddlClaimType;
        protected Label lblCategory;
        protected DropDownList ddlCategory;
        protected Label Label17;
        protected DropDownList ddlLimit;
        protected Label Label18;
        /// <summary>
        /// Lists the approval path codes with a blank first item. It is rebuilt whenever a path is
        /// added or deleted, and FinalApproval_Click reads its selected value.
        /// </summary>
        protected DropDownList ddlAppPath;
        protected Button btnAddFinalApproval;
        protected CheckBox chkSelf;
        protected HtmlGenericControl divFinalApproval;
        protected GridView gvFinalApproval;
        protected Button btnFinish;

        #endregion Controls

        #region PageLifeCycleEvents

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the no-cache headers are always set.
            InitializeControl();
            if (!IsPostBack)
            {
                // Only a first request without the repopulate query value checks for existing
                // flows. When flows exist, the page registers a script that opens the prompt and
                // returns before FillDdl and ReBindDdlCategory run, so the dropdowns stay empty on
                // that response.
                if (Request.Params["repopulate"] == null)
                {
                    OpenDB();
                    //To Popup Fancybox if exist any flow,
                    //Purpose: avoid user to overwrite 
                    ClmAppFlowMasterAdapter adaptFlow = new ClmAppFlowMasterAdapter();
                    // The connection is opened just for this check and closed on both branches,
                    // before the early return and after it.
                    if (adaptFlow.IsAppFlowsExists(ref DbConn))
                    {
                        StringBuilder sbScript = new StringBuilder();
                        sbScript.Append("<script language='javascript'>");
                        sbScript.Append("$(document).ready(function () { ShowFancyBox(); });");
                        sbScript.Append("</script>");
                        ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "PromptFancyBox", sbScript.ToString(), false);
                        CloseDB();
                        return;
                    }
                    CloseDB();
                }

                // A repopulate value of 1 sets the ViewState flag that makes btnFinish_Click clear
                // existing flows first. Any other value still skips the existing-flow check but
                // leaves the flag unset.
                if (Request.Params["repopulate"] != null && Extensionz.ToInt32(Request.Params["repopulate"]) == 1)
                {
                    ViewState.Add(vsRepopulate, 1);
                }

                // Dropdowns are filled only on the first load. On later postbacks their items come
                // back from view state.
                FillDdl();
            }

            //To Keep the new appended category into its category dropdown.
            ReBindDdlCategory();
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        #endregion

        #region Initialize Dropdown <<FillDdl>>

        /// <summary>
        /// Loads the employee setup table and the claim type list, binds the claim type, approver
        /// and employee dropdowns, and caches both tables in ViewState. Callers must not hold an
        /// open connection, because this method opens and closes its own.
        /// </summary>
        protected void FillDdl()
        {
            DropDownListDataManager dataManager = new DropDownListDataManager();
            SetupTableAdapter adapter = new SetupTableAdapter();

            #region Setup Query
            // The setup query is scoped by login date, the leave-approval flag from the session
            // and the login company.
            SetupTableAdapter.Parameter setup = new SetupTableAdapter.Parameter();
            setup.Query.dtLogin = LoginSession.LoginDate.ToDateTime();
            setup.Query.IsEnabledLvAppr = EClaimSession.EnableLvAppr;
            setup.Query.Company = LoginSession.Company;
            #endregion Setup Query

            OpenDB();
            DataTable dt = null;
            IEnumerable<SetupTableItem> getSetup = adapter.GetSetupTable(ref DbConn, setup);
            // When the adapter returns null, dt stays null and the approver and employee dropdowns
            // are bound with no data.
            if (getSetup != null)
            {
                dt = getSetup.IEnumToDt<SetupTableItem>();
            }
            // Claim types come from the "MED" code category. A row with ID "ALL" is inserted at
            // index 0, and the later duplicate checks and expansions treat that value as a
            // wildcard.
            DataTable _dtClaimType = dataManager.GetDropDownListCat(ref DbConn, "MED",string.Empty).ToTable();
            DataRow dr = _dtClaimType.NewRow();
            dr["ID"] = "ALL";
            dr["NAME"] = "All";

            _dtClaimType.Rows.InsertAt(dr, 0);

            this.BindDdl(this.ddlClaimType, "NAME", "ID", _dtClaimType.TrimDt(), true);
            this.BindDdl(this.ddlApprover, "sEmpName", "sEmpID", dt, true);
            this.BindDdl(this.ddlEmployee, "sEmpName", "sEmpID", dt, true);

            // The tables are cached only when absent, so a later call never replaces a table
            // already stored for this page.
            if (this.ViewState[vsClaimType] == null)
            {
                this.ViewState.Add(vsClaimType, _dtClaimType);
            }

            if (this.ViewState[vsEmployee] == null)
            {
                this.ViewState.Add(vsEmployee, dt);
            }

            CloseDB();
        }

        #endregion Initialize Dropdown <<FillDdl>>

        #region 1. Claim Limit <<ClaimLimit>>

        /// <summary>
        /// Adds one claim limit range. It checks that both bounds are present and that To is larger
        /// than From, appends the row and rebuilds ddlLimit from the whole table.
        /// </summary>
        protected void btnAddClaimLimit_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(wneClaimLimitFrom.Value.ToString()))
            {
                MsgBox.MsgPrompt(this.Page, "Please input claim's limit from.");
                return;
            }

            if (string.IsNullOrEmpty(wneClaimLimitTo.Value.ToString()))
            {
                MsgBox.MsgPrompt(this.Page, "Please input claim's limit to.");
                return;
            }

            // Both bounds are compared through ToInt32, but they are stored as doubles. To equal
            // to From and To below From are rejected with the same message, so for example 1000 to
            // 1000 fails.
            if (wneClaimLimitTo.Value.ToInt32() < wneClaimLimitFrom.Value.ToInt32())
            {
                MsgBox.MsgPrompt(this.Page, "Claim's limit to must be greater than claim's limit from.");
                return;
            }

            if (wneClaimLimitTo.Value.ToInt32() == wneClaimLimitFrom.Value.ToInt32())
            {
                MsgBox.MsgPrompt(this.Page, "Claim's limit to must be greater than claim's limit from.");
                return;
            }

            // Uses the cached table when one exists. Otherwise PopulateClaimLimitTable supplies a
            // new one for the first range.
            DataTable dtClaimLimit = this.ViewState[vsClaimLimit] != null ? ((DataTable)this.ViewState[vsClaimLimit]) : this.PopulateClaimLimitTable();
            if (dtClaimLimit != null)
            {
                DataRow drClaimLimit = dtClaimLimit.NewRow();

                // NO is one more than the highest existing number, so it stays unique after
                // deletions.
                drClaimLimit["NO"] = NextId(dtClaimLimit, "NO");
                drClaimLimit["LIMIT_FROM"] = (wneClaimLimitFrom.Value.ToDouble());
                drClaimLimit["LIMIT_TO"] = (wneClaimLimitTo.Value.ToDouble());
                dtClaimLimit.Rows.Add(drClaimLimit);

            }

            // The dropdown is rebuilt from every range on each add. Its blank first item is what
            // lets FinalApproval_Click treat SelectedIndex < 1 as no selection.
            ddlLimit.Items.Clear();
            ddlLimit.Items.Insert(0, new ListItem("", ""));

            foreach (DataRow dr in dtClaimLimit.DefaultView.ToTable().Rows)
            {   
                // The item text looks like "1,000.00 To 5,000.00" and the value like
                // "1,000.00-5,000.00". FinalApproval_Click splits the value at '-' to recover the
                // two bounds. The outer String.Format only passes the already formatted string
                // through.
                string _limitfromto = String.Format("{0:0.00}", dr["LIMIT_FROM"].ToDouble().ToString("#,##0.00"))
                    + " To " + String.Format("{0:0.00}", dr["LIMIT_TO"].ToDouble().ToString("#,##0.00"));

                ddlLimit.Items.Add(new ListItem(_limitfromto, dr["LIMIT_FROM"].ToDouble().ToString("#,##0.00") + "-" + dr["LIMIT_TO"].ToDouble().ToString("#,##0.00")));
          
            }

            // Stores the table back in ViewState so the next postback sees the new row.
            this.ViewState[vsClaimLimit] = dtClaimLimit;
            gvClaimLimit.DataSource = dtClaimLimit;
            gvClaimLimit.DataBind();

            // Clears both inputs so the next range starts empty.
            wneClaimLimitFrom.Value = null;
            wneClaimLimitTo.Value = null;
        }

        /// <summary>
        /// Removes the claim limit whose NO matches the clicked row's data key. The ranges already
        /// in ddlLimit are left as they are here.
        /// </summary>
        protected void gvClaimLimit_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            DataKey key = gvClaimLimit.DataKeys[e.RowIndex];
            if (key != null)
            {
                string claimLimitCode = key.Values[0].ToString().Trim();
                if (!string.IsNullOrEmpty(claimLimitCode))
                {
                    DataTable dtClaimLimit = this.ViewState[vsClaimLimit] != null ? ((DataTable)this.ViewState[vsClaimLimit]) : this.PopulateClaimLimitTable();
                    // Walks backwards so that RemoveAt does not shift rows that have not been
                    // checked yet. Every row with a matching NO is removed.
                    for (int i = dtClaimLimit.Rows.Count - 1; i > -1; i--)
                    {
                        if (dtClaimLimit.Rows[i]["NO"].ToString().EqualsIgnoreCase(claimLimitCode))
                        {
                            dtClaimLimit.Rows.RemoveAt(i);
                        }
                    }
                    // AcceptChanges commits the removals before the table is cached and rebound
                    // through the DataBind helper.
                    dtClaimLimit.AcceptChanges();
                    this.DataBind(vsClaimLimit, dtClaimLimit, gvClaimLimit);
                }
            }
        }

        protected void gvClaimLimit_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row.DataItem;

            // Header and footer rows have no DataItem, so the null check limits formatting to data
            // rows. Each bound is shown with thousands separators and two decimals.
            if (e.Row.RowType == DataControlRowType.DataRow && row != null)
            {
                ((Label)e.Row.Cells[2].FindControl("lblClaimLimitFrom")).Text = row["LIMIT_FROM"].ToDouble().ToString("#,##0.00");
                ((Label)e.Row.Cells[3].FindControl("lblClaimLimitTo")).Text = row["LIMIT_TO"].ToDouble().ToString("#,##0.00");
            }
        }

        #endregion

        #region 2. Approver <<AddApproverThroughEmpID>>

        protected void btnAddApprover_Click(object sender, EventArgs e)
        {
            DataView dv = new DataView((DataTable)this.ViewState[vsEmployee]);
            // For approverList "E01,E02" the filter becomes sEmpID IN ('E01','E02'). IDs that are
            // not in the cached employee table simply do not match.
            dv.RowFilter = "sEmpID IN ('" + string.Join("','", approverList.Value.ToReplace().Split(',')) + "')";
            if (dv.Count > 0)
            {
                for (int i = 1; i < 11; i++)
                {
                    DropDownList _ddlLevel = Page.FindControl("ddlLevel" + i) as DropDownList;
                    DropDownList _ddlStandInLevel = Page.FindControl("ddlStandInLevel" + i) as DropDownList;
                    if (_ddlLevel != null)
                    {
                        _ddlLevel.Items.Clear();
                        _ddlStandInLevel.Items.Clear();

                        _ddlLevel.Items.Add(new ListItem("", ""));
                        _ddlStandInLevel.Items.Add(new ListItem("", ""));

                        DataTable dtApprover = PopulateAppApproverTable();

                        for (int j = 0; j < dv.Count; j++)
                        {
                            _ddlLevel.Items.Add(new ListItem(dv[j]["sEmpName"].ToString().Trim(), dv[j]["sEmpID"].ToString().Trim()));
                            _ddlStandInLevel.Items.Add(new ListItem(dv[j]["sEmpName"].ToString().Trim(), dv[j]["sEmpID"].ToString().Trim()));

                            if (dtApprover != null)
                            {
                                DataRow drApprover = dtApprover.NewRow();
                                drApprover["APPROVER_CODE"] = dv[j]["sEmpID"].ToString().Trim();
                                drApprover["EMP_NO"] = dv[j]["sEmpID"].ToString().Trim();
                                drApprover["EMP_NAME"] = dv[j]["sEmpName"].ToString().Trim();
                                drApprover["EMAIL_ALERT"] = true;
                                drApprover["IS_STANDIN"] = false;
                                dtApprover.Rows.Add(drApprover);
                            }
                        }

                        if (this.ViewState[vsApprover] == null)
                        {
                            this.ViewState.Add(vsApprover, dtApprover);
                        }
                        else
                        {
                            this.ViewState[vsApprover] = dtApprover;
                        }
                    }
                }

                // Each picked employee becomes an li element with ItemID and ItemDesc attributes.
                // These elements are created on the server only for this response.
                for (int i = 0; i < dv.Count; i++)
                {
                    HtmlGenericControl liAdd = new HtmlGenericControl("li");
                    liAdd.InnerHtml = dv[i]["sEmpName"].ToString().Trim();
                    liAdd.Attributes.Add("class", "ui-state-default");
                    liAdd.Attributes.Add("ItemID", dv[i]["sEmpID"].ToString().Trim());
                    liAdd.Attributes.Add("ItemDesc", dv[i]["sEmpName"].ToString().Trim());
                    ulRight.Controls.Add(liAdd);
                }

            }
        }

        /// <summary>
        /// Deletes an approver by the grid's data key, upper-cased and then compared without regard
        /// to case. BindDdlApprover then refreshes the approver dropdowns from the reduced table
        /// before the grid is rebound.
        /// </summary>
        protected void gvApprover_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //1. Getting the approver code
            string approverCode = gvApprover.DataKeys[e.RowIndex].Values[0].ToString().Trim().ToUpper();
            if (!string.IsNullOrEmpty(approverCode))
            {
                //2. Getting approver table
                DataTable dtApprover = this.ViewState[vsApprover] != null ? ((DataTable)this.ViewState[vsApprover]) : PopulateAppApproverTable();
                for (int i = dtApprover.Rows.Count - 1; i > -1; i--)
                {
                    if (dtApprover.Rows[i]["APPROVER_CODE"].ToString().EqualsIgnoreCase(approverCode))
                    {
                        dtApprover.Rows.RemoveAt(i);
                    }
                }
                //3. Accept the changes and rebind your drop-down list
                dtApprover.AcceptChanges();
                this.BindDdlApprover(dtApprover, 6);
                this.DataBind(vsApprover, dtApprover, gvApprover);
            }
        }

        protected void gvApprover_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        protected void gvCriteria1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        #endregion

        #region 3. App Path Setup <<AppPathSetup>>

        /// <summary>
        /// Adds one approval path. The path name must be present, the level selection must pass
        /// ValidateApproverDropDown, the name must pass ValidateStringInput, and the upper-cased
        /// name must not already be in APP_PATH_CODE. Every failure shows a message and adds
        /// nothing.
        /// </summary>
        protected void btnAddAppPath_Click(object sender, EventArgs e)
        {
            //1. Checking the textbox which is required, would not accept any empty record
            if (!string.IsNullOrEmpty(this.txtAppPathName.Text.Trim()))
            {
                //Checking approval paths must less than 10 levels
                string sErrMsg = String.Empty;
                // ValidateApproverDropDown checks the ddlLevel dropdowns and puts its message into
                // sErrMsg, which is shown as is.
                if (!ValidateApproverDropDown("ddlLevel", this.Page, ref sErrMsg))
                {
                    MsgBox.MsgPrompt(this.Page, sErrMsg);
                    return;
                }

                //Checking make sure the approval path which pass from user not contain space
                if (!ValidateStringInput(this.txtAppPathName.Text.ToUpper()))
                {
                    MsgBox.MsgPrompt(this.Page, "Space in approval path is not allowed.");
                    return;
                }

                DataTable dtAppPaths = this.ViewState[vsAppPath] != null ? ((DataTable)this.ViewState[vsAppPath]) : PopulateAppPathTable();
                // The name is trimmed and upper-cased before the duplicate check, so "path1" and
                // "PATH1 " count as the same path.
                if (IsDuplicateCodeFound(dtAppPaths, "APP_PATH_CODE", txtAppPathName.Text.Trim().ToUpper(), 0))
                {
                    MsgBox.MsgPrompt(this.Page, "Duplicate Approval Path Name found. Please try another one.");
                    return;
                }

                if (dtAppPaths != null)
                {
                    DataRow drAppPath = dtAppPaths.NewRow();
                    drAppPath["APP_PATH_CODE"] = this.txtAppPathName.Text.Trim().ToUpper();
                    //循环遍历approver level drop down list employee id 和 stand in level drop down list employee id
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    dict.Add("LEVEL_CODE", "LEVEL_DESC");
                    dict.Add("STANDIN_LEVEL_CODE", "STANDIN_LEVEL_DESC");
                    int i = 0;
                    foreach (KeyValuePair<string, string> keypair in dict)
                    {
                        for (int j = 1; j < 11; j++)
                        {
                            DropDownList ddlLevel = this.FindControl((i > 0) ? ("ddlStandInLevel" + j) : ("ddlLevel" + j)) as DropDownList;
                            if (ddlLevel != null)
                            {
                                // For example, on the first pass with j = 3 this writes
                                // LEVEL_CODE3 from ddlLevel3's value and LEVEL_DESC3 from its
                                // text. A blank selection stores empty strings.
                                drAppPath[keypair.Key + j] = ddlLevel.SelectedValue.Trim();
                                string sLevelDesc = ddlLevel.SelectedItem.Text.Trim();
                                drAppPath[keypair.Value + j] = sLevelDesc;
                            }
                        }

                        i += 1;
                    }

                    //罗列需要绑定的gvAppPath上的数据
                    dtAppPaths.Rows.Add(drAppPath);

                    #region 绑定[App Path Setup]层下的Route to the Category的下拉菜单

                    //Bind App Path Code in APP_PATH_CODE TABLE in dropdown list.
                    this.ddlAppPath.Items.Clear();
                    this.ddlAppPath.Items.Insert(0, new ListItem("", ""));
                    foreach (DataRow dr in dtAppPaths.Rows)
                    {
                        this.ddlAppPath.Items.Add(new ListItem(dr["APP_PATH_CODE"].ToString(), dr["APP_PATH_CODE"].ToString()));
                    }

                    #endregion 绑定下拉菜单

                    // Both grids show the same table under the same key, so gvStandIn always shows
                    // the same path rows as gvAppPath.
                    this.DataBind(vsAppPath, dtAppPaths, gvAppPath);
                    this.DataBind(vsAppPath, dtAppPaths, gvStandIn);

                    for (int j = 1; j < 11; j++)
                    {
                        string sApproverDropDownName = "ddlLevel" + j;
                        string sStandInDropDownName = "ddlStandInLevel" + j;
                        this.ClearSelectionDdl(sApproverDropDownName);
                        this.ClearSelectionDdl(sStandInDropDownName);
                        this.txtAppPathName.Text = string.Empty;
                    }
                }
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Please input App Path Name.");
            }

        }

        protected void gvAppPath_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }

        protected void gvAppPath_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
        }

        /// <summary>
        /// Deletion is handled here. CommandArgument carries the row index, which selects the data
        /// key holding the path code.
        /// </summary>
        protected void gvAppPath_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            //触发Delete事件,之前是用 RowDeleting事件，上行代码显示不可用
            if (e.CommandName == "Delete")
            {
                int index = Convert.ToInt32(e.CommandArgument);

                // The ddlAppPath items are rebuilt after the delete, so a deleted path can no
                // longer be chosen.
                string sAppPathCode = gvAppPath.DataKeys[index].Values[0].ToString().Trim().ToUpper();
                if (!string.IsNullOrEmpty(sAppPathCode))
                {
                    // Every row whose APP_PATH_CODE matches without regard to case is removed,
                    // walking backwards so indexes stay valid.
                    DataTable dtAppPaths = this.ViewState[vsAppPath] != null ? ((DataTable)this.ViewState[vsAppPath]) : PopulateAppPathTable();
                    // loop through every item in your list
                    for (int i = dtAppPaths.Rows.Count - 1; i > -1; i--)
                    {
                        // check this item to determine if we need to remove it
                        if (dtAppPaths.Rows[i]["APP_PATH_CODE"].ToString().EqualsIgnoreCase(sAppPathCode))
                        {
                            // remove the item from the list
                            dtAppPaths.Rows.RemoveAt(i);
                        }
                    }
                    // accept the changes
                    dtAppPaths.AcceptChanges();

                    // and rebind the grids
                    DataBind(vsAppPath, dtAppPaths, gvAppPath);
                    DataBind(vsAppPath, dtAppPaths, gvStandIn);

                    // The path dropdown is rebuilt after the delete, with a blank first item.
                    this.ddlAppPath.Items.Clear();
                    this.ddlAppPath.Items.Insert(0, new ListItem("", ""));
                    foreach (DataRow dr in dtAppPaths.Rows)
                    {
                        this.ddlAppPath.Items.Add(new ListItem(dr["APP_PATH_CODE"].ToString(), dr["APP_PATH_CODE"].ToString()));
                    }
                }
            }
        }

        #endregion

        #region 3. Final Approval <<ApprovalFlowFinalStep>>

        /// <summary>
        /// Adds one final-approval rule tying a claim type, a category and a claim limit range to
        /// an approval path. Each dropdown must be past its blank first item, and the range must
        /// not repeat or overlap an earlier rule for the same type and category.
        /// </summary>
        protected void FinalApproval_Click(object sender, EventArgs e)
        {
            //1. Checking the ddl-based data must less ZERO to avoid no more input from user
            if (this.ddlClaimType.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select claim type.");
                return;
            }

            if (this.ddlCategory.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select " + lblCategory.Text.Trim() + ".");
                return;
            }

            if (this.ddlAppPath.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please Select Approval Paths.");
                return;
            }

            if (this.ddlLimit.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select claim's limit.");
                return;
            }

            //Checking the limits from and to must be unique
            DataTable dtFinalApproval = this.ViewState[vsFinalApproval] != null ? ((DataTable)this.ViewState[vsFinalApproval]) : PopulateFinalApproval();

            if (dtFinalApproval != null)
            {

                // Only existing rules whose claim type equals the chosen one or is ALL, and whose
                // category equals the chosen one or is ALL, take part in the range checks.
                foreach (DataRow dr in dtFinalApproval.Rows)
                {
                    string type = dr["CLAIM_TYPE"].ToString().Trim();
                    string cat = dr["CATEGORY"].ToString().Trim();
                    double from = dr["LIMIT_FROM"].ToDouble();
                    double to = dr["LIMIT_TO"].ToDouble();
                    if( type.EqualsIgnoreCase(this.ddlClaimType.SelectedValue )|| type.EqualsIgnoreCase("ALL"))
                    {
                        if(cat.EqualsIgnoreCase(this.ddlCategory.SelectedValue) || cat.EqualsIgnoreCase("ALL"))
                        {
                            // The same From and To as a matching rule counts as a duplicate.
                            if (from.Equals(this.ddlLimit.SelectedValue.Trim().Split('-')[0].ToDouble()) && to.Equals(this.ddlLimit.SelectedValue.Trim().Split('-')[1].ToDouble()))
                            {
                                MsgBox.MsgPrompt(this.Page, "Duplicate record found.");
                                return;
                            }
                            // A new From below any matching rule's To is rejected. With an
                            // existing rule for 0–1000, a new 500–2000 fails because 500 < 1000,
                            // and 1000–2000 passes. A new 0–500 added after an existing 1000–2000
                            // also fails, because 0 < 2000, so ranges for one type and category
                            // must be entered in rising order.
                            if (this.ddlLimit.SelectedValue.Trim().Split('-')[0].ToDouble() < to)
                            {
                                //Employee claiming eligible to claim for 900--899, 899 lower than 900 thus won't allow
                                MsgBox.MsgPrompt(this.Page, "Please check your range of claim's limit.");
                                return;
                            }
                        }
                    }
                    
                }                                
                

                DataRow drFinalApproval = dtFinalApproval.NewRow();
                // The ID is one more than the highest existing ID, so it stays unique after
                // deletions.
                drFinalApproval["ID"] = NextId(dtFinalApproval, "ID");
                drFinalApproval["CLAIM_TYPE"] = this.ddlClaimType.SelectedValue.Trim();
                drFinalApproval["CATEGORY"] = this.ddlCategory.SelectedValue.Trim();
                // The bounds are stored as the two parts of the dropdown value, for example
                // "1,000.00" and "5,000.00", and not as parsed numbers.
                drFinalApproval["LIMIT_FROM"] = this.ddlLimit.SelectedValue.Trim().Split('-')[0];
                drFinalApproval["LIMIT_TO"] = this.ddlLimit.SelectedValue.Trim().Split('-')[1];
                // The earlier check already guarantees SelectedIndex >= 1, so this always takes
                // the selected path code.
                drFinalApproval["APP_PATH_CODE"] = ((this.ddlAppPath.SelectedIndex < 1) ? "" : this.ddlAppPath.SelectedValue.Trim());
                dtFinalApproval.Rows.Add(drFinalApproval);

                // Caches the rule table and rebinds gvFinalApproval so the new rule shows at once.
                this.ViewState[vsFinalApproval] = dtFinalApproval;
                gvFinalApproval.DataSource = dtFinalApproval;
                gvFinalApproval.DataBind();
            }
        }

        /// <summary>
        /// Formats both bounds and replaces stored codes with descriptions. The category uses the
        /// criterion cache (CODE to DESC) and the claim type uses the claim type cache (ID to
        /// NAME). Values that IsAllSelected accepts keep the label's existing text.
        /// </summary>
        protected void gvFinalApproval_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView row = (DataRowView)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow && row != null)
            {
                Label lblLimitFrom = (Label)e.Row.Cells[2].FindControl("lblLimitFrom");
                Label lblLimitTo = (Label)e.Row.Cells[2].FindControl("lblLimitTo");
                lblLimitFrom.Text = row["LIMIT_FROM"].ToDouble().ToString("#,##0.00");
                lblLimitTo.Text = row["LIMIT_TO"].ToDouble().ToString("#,##0.00");

                DataTable dtCriteria1 = (DataTable)this.ViewState[vsCriteria1];
                if (dtCriteria1 != null && dtCriteria1.Rows.Count > 0)
                {
                    Label lblGvCategory = (Label)e.Row.Cells[2].FindControl("lblGvCategory");
                    if (lblGvCategory != null )
                    {
                        if (!this.IsAllSelected(row["CATEGORY"].ToString()))
                        {
                            lblGvCategory.Text = this.ReturnCodeDesc(dtCriteria1, row["CATEGORY"].ToString(), "CODE", "DESC");
                        }                        
                    }
                }

                DataTable dtClaimType = (DataTable)this.ViewState[vsClaimType];
                if (dtClaimType != null && dtClaimType.Rows.Count > 0)
                {
                    Label lblClaimType = (Label)e.Row.Cells[1].FindControl("lblClaimType");
                    if (lblClaimType != null)
                    {
                        if (!this.IsAllSelected(row["CLAIM_TYPE"].ToString()))
                        {
                            lblClaimType.Text = this.ReturnCodeDesc(dtClaimType, row["CLAIM_TYPE"].ToString(), "ID", "NAME");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The data key here is the rule's ID, and it is compared with the ID column as text. Every
        /// matching row is removed before the grid is cached and rebound.
        /// </summary>
        protected void gvFinalApproval_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //1. Getting the row id in final approval grid view
            string appPathcode = this.gvFinalApproval.DataKeys[e.RowIndex].Values[0].ToString().Trim().ToUpper();
            if (!string.IsNullOrEmpty(appPathcode))
            {
                //2. Getting final approval table
                DataTable dtFinalApproval = this.ViewState[vsFinalApproval] != null ? ((DataTable)this.ViewState[vsFinalApproval]) : PopulateFinalApproval();
                // loop through every item in your list
                for (int i = dtFinalApproval.Rows.Count - 1; i > -1; i--)
                {
                    // check this item to determine if we need to remove it
                    if (dtFinalApproval.Rows[i]["ID"].ToString().EqualsIgnoreCase(appPathcode))
                    {
                        // remove the item from the list
                        dtFinalApproval.Rows.RemoveAt(i);
                    }
                }
                // accept the changes
                dtFinalApproval.AcceptChanges();

                // and rebind the grid
                this.DataBind(vsFinalApproval, dtFinalApproval, gvFinalApproval);
            }
        }

        #endregion

        #region SelectIndexChanged <<ddlCriteria1_SelectedIndexChanged>>

        /// <summary>
        /// Loads the code list for the chosen criterion, filters it, caches it as vsCriteria1 and
        /// binds it to gvCriteria1. It then renames the category label, the self-route checkbox and
        /// the grid column header after the criterion.
        /// </summary>
        protected void ddlCriteria1_SelectedIndexChanged(object sender, EventArgs e)
        {
            string sCategory = ddlCriteria1.SelectedValue.Trim();
            // A blank selection only empties gvCriteria1. The cached list and the labels keep
            // their earlier values.
            if (string.IsNullOrEmpty(sCategory))
            {
                this.gvCriteria1.DataSource = null;
                this.gvCriteria1.DataBind();
                return;
            }

            DataTable dtCriteria1 = null;
            CodeAdapter.Parameter _p = new CodeAdapter.Parameter();
            _p.Query.Category = sCategory.Trim();
            _p.OrderBy = CodeAdapter.OrderBy.CodeAsc;
            CodeAdapter adapter = new CodeAdapter();
            OpenDB();
            // Open fills the table "dtCode" in DbConn.dbDataSet. That table stays readable after
            // CloseDB, because it lives in the data set.
            bool isLoaded = adapter.Open(ref DbConn, "dtCode", _p);
            CloseDB();

            if (isLoaded)
            {
                dtCriteria1 = DbConn.dbDataSet.Tables["dtCode"];
                string sRowFilter = "";
                //忽略 #Empty
                if (!string.IsNullOrEmpty(EClaimSession.IgnorePrefixCode))
                {
                    // With an ignore code X set and inactive filtering on, the filter becomes
                    // [DESC] NOT LIKE '%X%' AND (ISACTIVE = 1 OR ISACTIVE IS NULL). With neither
                    // set, the filter is empty and every row is kept.
                    sRowFilter = "[DESC] NOT LIKE '%" + EClaimSession.IgnorePrefixCode + "%'";
                }
                //忽略 InActive
                //1 -> Active, 0 -> Inactive, isActive = True / isactive = 'true'
                if (EClaimSession.EnabledInActiveCode)
                {
                    if (!string.IsNullOrEmpty(sRowFilter))
                    {
                        sRowFilter += " AND (ISACTIVE = 1 OR ISACTIVE IS NULL) ";
                    }   
                    else
                    {
                        sRowFilter += " (ISACTIVE = 1 OR ISACTIVE IS NULL) ";
                    }
                    
                }
                // dv.ToTable copies only the filtered rows, so the cache holds the reduced list.
                DataView dv = new DataView(dtCriteria1);
                dv.RowFilter = sRowFilter;
                dtCriteria1 = dv.ToTable();

                // The loaded category table replaces the cached one, so Finish and the grid
                // labels use the list for the current criterion.
                this.ViewState[vsCriteria1] = dtCriteria1;
            }

            if (dtCriteria1 != null && dtCriteria1.Rows.Count > 0)
            {
                this.gvCriteria1.DataSource = dtCriteria1;
                this.gvCriteria1.DataBind();
            }
            else
            {
                this.gvCriteria1.DataSource = null;
                this.gvCriteria1.DataBind();
            }

            // No selection or "NONE" gives the label "Category". Otherwise the label takes the
            // criterion's display text.
            lblCategory.Text = ddlCriteria1.SelectedIndex < 1 || ddlCriteria1.SelectedValue.EqualsIgnoreCase("NONE") ? "Category" : ddlCriteria1.SelectedItem.Text.Trim();
            // The checkbox text is used as a format string, and its {0} placeholder receives the
            // category label.
            this.chkSelf.Text = string.Format(chkSelf.Text, this.lblCategory.Text);
            gvFinalApproval.Columns[2].HeaderText = this.lblCategory.Text;

        }

        #endregion SelectIndexChanged <<ddlCriteria1_SelectedIndexChanged>>

        #region Various Methods

        /// <summary>
        /// Used by every add and delete handler so that the ViewState cache and its grid never fall
        /// out of step.
        /// </summary>
        protected void DataBind(string sViewStateName, DataTable dt, GridView gv)
        {
            this.ViewState[sViewStateName] = dt;
            gv.DataSource = dt;
            gv.DataBind();
        }

        /// <summary>
        /// Returns the largest value in the column plus one. For NO values 1, 2 and 5 it returns 6,
        /// and for an empty table it returns 1, so numbers freed by deletions are never reused.
        /// </summary>
        private static int NextId(DataTable dt, string column)
        {
            int max = 0;
            foreach (DataRow dr in dt.Rows)
            {
                int val = dr[column].ToInt32();
                if (val > max)
                {
                    max = val;
                }
            }
            return max + 1;
        }

        /// <summary>
        /// Resets a dropdown found by name to index 0, the blank item in this page's dropdowns. An
        /// empty name or a name that is not found is ignored.
        /// </summary>
        public void ClearSelectionDdl(string sControlName)
        {
            if (!string.IsNullOrEmpty(sControlName))
            {
                DropDownList _ddl = this.Page.FindControl(sControlName) as DropDownList;
                if (_ddl != null)
                {
                    _ddl.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Parses the hidValue format into CODE/DESC rows: a blank row first, then ALL, then one
        /// row per pair. "A|Alpha^B|Beta" yields "", ALL, A and B. Split always returns at least
        /// one element, so any non-blank input gets the ALL row.
        /// </summary>
        public List<CodeCategoryItem> GetSelectedCriteria1(string sCriteria1)
        {
            DataTable dtReturn = null;
            if (!string.IsNullOrEmpty(sCriteria1.Trim()))
            {
                dtReturn = new DataTable();
                DataColumn colCode = new DataColumn("CODE");
                DataColumn colDesc = new DataColumn("DESC");
                dtReturn.Columns.Add(colCode);
                dtReturn.Columns.Add(colDesc);
                DataRow drEmpty = dtReturn.NewRow();
                drEmpty["CODE"] = "";
                drEmpty["DESC"] = "";
                dtReturn.Rows.Add(drEmpty);
                string[] values = sCriteria1.Split('^');
                if (values.Length > 0)
                {
                    DataRow drAll = dtReturn.NewRow();
                    drAll["CODE"] = "ALL";
                    drAll["DESC"] = "All";
                    dtReturn.Rows.Add(drAll);

                    for (int i = 0; i < values.Length; i++)
                    {
                        string[] subValues = values[i].Split('|');
                        if (subValues.Length > 0)
                        {
                            DataRow dr = dtReturn.NewRow();
                            dr["CODE"] = subValues[0];
                            dr["DESC"] = subValues[1];
                            dtReturn.Rows.Add(dr);
                        }
                    }
                }
            }

            // A blank or whitespace-only argument leaves dtReturn null before the conversion.
            return Extensions.ToList<CodeCategoryItem>(dtReturn);
        }

        #endregion Various Methods

        #region void Finish_Click()

        /// <summary>
        /// Writes the whole setup over one connection. Each database failure shows a message and
        /// stops at that point, and rows written before the failure are not undone here.
        /// </summary>
        protected void btnFinish_Click(object sender, EventArgs e)
        {
            OpenDB();

            ClmAppFlowMasterAdapter flowMasterAdapter = new ClmAppFlowMasterAdapter();

            // In repopulate mode, existing approval flows are cleared first and the action is
            // audited. Both must succeed before anything new is written.
            if (this.ViewState[vsRepopulate] != null)
            {

                if (!flowMasterAdapter.ClearApprovalFlow(ref DbConn, false))
                {
                    MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                
                if (!AuditRecord("CLEAR AND RE-POPULATE ALL APPROVAL FLOWS"))
                {
                    return;
                }
            }

            #region 取得已赋予的 AppCategory List

            List<string> appCatList = new List<string>();
            if (this.ViewState[vsCriteria1] != null)
            {
                DataTable dtCriteria1 = (DataTable)this.ViewState[vsCriteria1];

                // With the NONE criterion, a NONE row is added to the cached criterion table
                // itself, so the expansion of ALL categories later includes "NONE".
                if (ddlCriteria1.SelectedValue.EqualsIgnoreCase("NONE"))
                {
                    DataRow drCriteria1 = dtCriteria1.NewRow();
                    drCriteria1["CODE"] = "NONE";
                    drCriteria1["DESC"] = "None";
                    dtCriteria1.Rows.Add(drCriteria1);
                }

                if (dtCriteria1 != null && dtCriteria1.Rows.Count > 0)
                {
                    // Only the code part of each hidValue pair is kept, so "A|Alpha^B|Beta" gives
                    // [A, B]. An empty hidValue gives a list holding a single empty code.
                    string[] categoryValues = this.hidValue.Value.Trim().Split('^');
                    if (categoryValues.Length > 0)
                    {
                        foreach (string strVal in categoryValues)
                        {
                            string[] subValues = strVal.Split('|');

                            appCatList.Add(subValues[0].Trim());
                        }
                    }
                }
            }

            #endregion 取得已赋予的 AppCategory List

            #region 新增 Claim Limit Table

            if (this.ViewState[vsClaimLimit] != null)
            {
                DataTable dtLimit = (DataTable)this.ViewState[vsClaimLimit];
                if (dtLimit != null && dtLimit.Rows.Count > 0)
                {
                    ClmAppLimitAdapter limitAdapter = new ClmAppLimitAdapter();
                    foreach (DataRow dr in dtLimit.Rows)
                    {
                        ClmAppLimitItem itemLimit = new ClmAppLimitItem();
                        itemLimit.Limit_From = dr["LIMIT_FROM"].ToDouble();
                        itemLimit.Limit_To = dr["LIMIT_TO"].ToDouble();
                        itemLimit.Order = dr["NO"].ToInt32();
                        // Each range is inserted with its NO as the order. The returned ID and the
                        // range's bounds go to AssignClaimId with the final-approval table before
                        // the ID is checked. Each final-approval row's CLAIM_LIMIT_ID is read
                        // later.
                        int claimLimitID = limitAdapter.Insert(ref DbConn, false, itemLimit);

                        AssignClaimId(
                            (DataTable)this.ViewState[vsFinalApproval],
                            claimLimitID,
                            itemLimit.Limit_From,
                            itemLimit.Limit_To);

                        //如果新增不成功
                        if (claimLimitID < 1)
                        {
                            MsgBox.MsgPrompt(this.Page, "");
                            CloseDB();
                            return;
                        }

                    }

                }
            }

            #endregion 新增 Claim Limit Table

            #region 新增 New Claim Approver Table <<取得在ApprovalFlow Page（Step 2）上每个层面下的 Approval N,逐个新增至数据库里 -

            if (this.ViewState[vsApprover] != null)
            {
                DataTable dtApprover = (DataTable)this.ViewState[vsApprover];
                if (dtApprover != null && dtApprover.Rows.Count > 0)
                {
                    ClmAppApproverAdapter approverAdapter = new ClmAppApproverAdapter();
                    foreach (DataRow dr in dtApprover.Rows)
                    {
                        ClmAppApproverItem approverItem = new ClmAppApproverItem();
                        approverItem.Approver_Code = dr["APPROVER_CODE"].ToString().Trim();
                        approverItem.Emp_No = dr["EMP_NO"].ToString().Trim();
                        // The approver table always sets EMAIL_ALERT and IS_STANDIN, so the .Value
                        // reads have a value to return.
                        approverItem.Email_Alert = dr["EMAIL_ALERT"].ToDbBoolean().Value;
                        approverItem.Is_StandIn = dr["IS_STANDIN"].ToDbBoolean().Value;
                        if (!approverAdapter.Insert(ref DbConn, false, approverItem))
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }
                }
            }

            #endregion 新增 New Claim Approver Table

            //This case for approval path(level) <- Maximum support 10 levels
            #region 新增 New Claim Approval Path Table <<Approval Path Name, Append Level 1 - 10>>

            if (this.ViewState[vsAppPath] != null)
            {
                DataTable dtAppPaths = (DataTable)this.ViewState[vsAppPath];
                if (dtAppPaths != null && dtAppPaths.Rows.Count > 0)
                {
                    ClmAppFlowAdapter clmAppFlowAdapter = new ClmAppFlowAdapter();
                    foreach(DataRow dr in dtAppPaths.Rows)
                    {
                        ClmAppFlowPathItem clmAppFlowItem = new ClmAppFlowPathItem();
                        clmAppFlowItem.App_Path_Code = dr["APP_PATH_CODE"].ToString().Trim();
                        clmAppFlowItem.Level1 = dr["LEVEL_CODE1"].ToString().Trim();
                        clmAppFlowItem.Level2 = dr["LEVEL_CODE2"].ToString().Trim();
                        clmAppFlowItem.Level3 = dr["LEVEL_CODE3"].ToString().Trim();
                        clmAppFlowItem.Level4 = dr["LEVEL_CODE4"].ToString().Trim();
                        clmAppFlowItem.Level5 = dr["LEVEL_CODE5"].ToString().Trim();
                        clmAppFlowItem.StandIn_Level1 = dr["STANDIN_LEVEL_CODE1"].ToString().Trim();
                        clmAppFlowItem.StandIn_Level2 = dr["STANDIN_LEVEL_CODE2"].ToString().Trim();
                        clmAppFlowItem.StandIn_Level3 = dr["STANDIN_LEVEL_CODE3"].ToString().Trim();
                        clmAppFlowItem.StandIn_Level4 = dr["STANDIN_LEVEL_CODE4"].ToString().Trim();
                        clmAppFlowItem.StandIn_Level5 = dr["STANDIN_LEVEL_CODE5"].ToString().Trim();
                        if (!clmAppFlowAdapter.Insert(ref DbConn, false, clmAppFlowItem))
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }                        
                    }
                }
            }

            #endregion 新增 New Claim Approval Path Table <<Approval Path Name, Append Level 1 - 10>>

            #region 取得 Claim Type List

            List<string> claimTypeList = new List<string>();
            // When the claim type dropdown currently shows ALL, every real claim type in it is
            // used. Otherwise the claim types come from the final-approval rules and skip ALL.
            // Repeated types are possible in that case and are filtered out later.
            if (IsAllSelected(this.ddlClaimType.SelectedValue))
            {
                foreach (ListItem item in this.ddlClaimType.Items)
                {
                    if (!string.IsNullOrEmpty(item.Value) && !item.Value.EqualsIgnoreCase("ALL"))
                    {
                        claimTypeList.Add(item.Value.Trim());
                    }
                }
            }
            else
            {
                DataTable dtClaimTypes = (DataTable)this.ViewState[vsFinalApproval];
                if (dtClaimTypes != null && dtClaimTypes.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtClaimTypes.Rows)
                    {
                        if (!string.IsNullOrEmpty(dr["CLAIM_TYPE"].ToString().Trim()) && !dr["CLAIM_TYPE"].ToString().EqualsIgnoreCase("ALL"))
                        {
                            claimTypeList.Add(dr["CLAIM_TYPE"].ToString().Trim());
                        }
                    }
                }
            }

            #endregion 取得 Claim Type List

            #region 取得 Employees By Category

            ClmAppCriteriaItem criteriaItem = new ClmAppCriteriaItem();
            // The criteria item is filled from the chosen categories only when a real criterion is
            // chosen. GetCriteriaList then adds the final-approval rules before employees are
            // loaded into "dtCategory" for the login date.
            if (!ddlCriteria1.SelectedValue.EqualsIgnoreCase("NONE"))
            {
                GetItemCriteria(this.ddlCriteria1.SelectedValue.Trim().ToUpper(), ref criteriaItem, appCatList);
            }

            flowMasterAdapter = new ClmAppFlowMasterAdapter();
            DataTable dtFinalApproval = (DataTable)this.ViewState[vsFinalApproval];
            criteriaItem = GetCriteriaList(this.ddlCriteria1.SelectedValue.Trim().ToUpper(), dtFinalApproval, criteriaItem);
            if (!flowMasterAdapter.GetEmployeeBasedOnCategory(ref DbConn, "dtCategory", LoginSession.LogDateTime.ToDateTime(), criteriaItem))
            {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            #endregion 取得 Employees By Category

            #region 新增 Claim Approval Master Flow Table <<注：需管理员选择 <批次> 让每个Employee 皆有一笔flow set>> - MASTER->ClmAppFlowMaster,CHILD->ClmAppFlowChild

            // Everything from here to the status parameter needs at least one employee. With none,
            // the only result is the "No employee found." message.
            DataTable dtCategory = DbConn.dbDataSet.Tables["dtCategory"];
            if (dtCategory != null && dtCategory.Rows.Count > 0)
            {
                if (dtFinalApproval != null && dtFinalApproval.Rows.Count > 0)
                {
                    ClmAppPathOverviewAdapter approvalPathOverviewAdapter = new ClmAppPathOverviewAdapter();
                    ClmAppPathOverviewItem approvalPathOverviewItem = new ClmAppPathOverviewItem();
                    // The adapter's Delete runs with a blank item before one overview row is
                    // inserted per final-approval rule. The overview is always rebuilt as a whole.
                    if (!approvalPathOverviewAdapter.Delete(ref DbConn, false, approvalPathOverviewItem))
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    foreach (DataRow dr in dtFinalApproval.Rows)
                    {
                        approvalPathOverviewItem = new ClmAppPathOverviewItem();
                        approvalPathOverviewItem.ClaimType = dr["CLAIM_TYPE"].ToString().Trim();
                        approvalPathOverviewItem.Category = dr["CATEGORY"].ToString().Trim();
                        approvalPathOverviewItem.AppPathCode = dr["APP_PATH_CODE"].ToString().Trim();

                        approvalPathOverviewItem.Claim_Limit_Id = Extensionz.ToInt32(dr["CLAIM_LIMIT_ID"].ToString());
                        approvalPathOverviewItem.Limit_From = dr["LIMIT_FROM"].ToDouble();
                        approvalPathOverviewItem.Limit_To = dr["LIMIT_TO"].ToDouble();
                        approvalPathOverviewItem.Query = dr["QUERY"].ToString().Trim();

                        if (approvalPathOverviewAdapter.Insert(ref DbConn, false, approvalPathOverviewItem) < 1)
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }

                    }

                    //Categorize足ClaimType & Category
                    DataTable dtMasterFlow = PopulateMasterFlowTable();
                    foreach (DataRow drApprPath in dtFinalApproval.Rows)
                    {
                        List<string> empNoList = new List<string>();
                        string category = drApprPath["CATEGORY"].ToString().Trim();

                        if (!IsAllSelected(category))
                        {
                            DataView dvAllEmp = new DataView(dtCategory);
                            // "NONE" gives an empty filter, which keeps every employee. Otherwise
                            // the filter compares the criterion's field with the rule's category,
                            // for example <field> = 'A'.
                            string sFilter = category == "NONE" ? "" : GetFilterCriteria(this.ddlCriteria1.SelectedValue.Trim()) + " = '" + category + "'";
                            dvAllEmp.RowFilter = sFilter;
                            if (dvAllEmp.Count > 0)
                            {
                                for (int iEmp = 0; iEmp < dvAllEmp.Count; iEmp++)
                                {
                                    empNoList.Add(dvAllEmp[iEmp]["EMP_NO"].ToString().Trim());
                                }
                            }
                        }
                        else
                        {
                            for (int iEmp = 0; iEmp < dtCategory.Rows.Count; iEmp++)
                            {
                                empNoList.Add(dtCategory.Rows[iEmp]["EMP_NO"].ToString().Trim());
                            }
                        }

                        List<string> appCatList2 = new List<string>();
                        DataTable dtCriteriaList = (DataTable)this.ViewState[vsCriteria1];
                        // An ALL category expands to every code in the criterion cache. A specific
                        // category is used on its own.
                        if (IsAllSelected(drApprPath["CATEGORY"].ToString()))
                        {
                            foreach (DataRow drAppCtxt in dtCriteriaList.Rows)
                            {
                                appCatList2.Add(drAppCtxt["CODE"].ToString().Trim());
                            }
                        }
                        else
                        {
                            appCatList2.Add(drApprPath["CATEGORY"].ToString().Trim());
                        }

                        string sCategoryField = GetCategoryField(this.ddlCriteria1.SelectedValue.Trim());
                        foreach (string empNoVal in empNoList)
                        {
                            foreach (string claimVal in claimTypeList)
                            {

                                foreach (string appCateVal in appCatList2)
                                {
                                    bool isValidEmp = true;
                                    DataView dvMasterFlow = new DataView(dtMasterFlow);
                                    string sFilterOne = "EMP_NO = '" + empNoVal + "' \r\n                                                         AND CLAIM_TYPE = '" + claimVal + "' \r\n                                                         AND APP_CATEGORY_CODE = '" + appCateVal + "'";
                                    // With self-routing on, an employee is paired only with their
                                    // own category. For example, two employees, three claim types
                                    // and ALL over codes A and B give up to 12 combinations, and
                                    // only 6 when each employee belongs to one of the two codes.
                                    if (this.chkSelf.Checked && !GetEmployeeCategory(dtCategory, sCategoryField, empNoVal).EqualsIgnoreCase(appCateVal))
                                    {
                                        isValidEmp = false;
                                    }
                                    // The filter text spans several lines, and DataView
                                    // expressions accept that whitespace.
                                    dvMasterFlow.RowFilter = sFilterOne;
                                    if (isValidEmp && dvMasterFlow.Count < 1)
                                    {
                                        #region Insert into Claim Approval Master Flow,MasterTable

                                        ClmAppFlowMasterItem FlowMasterItem = new ClmAppFlowMasterItem();
                                        ClmAppFlowMasterAdapter FlowMasterAdapter = new ClmAppFlowMasterAdapter();
                                        FlowMasterItem.Emp_No = empNoVal;
                                        FlowMasterItem.Claim_Type = claimVal;
                                        FlowMasterItem.App_Category_Code = appCateVal;

                                        if (!FlowMasterAdapter.Insert(ref DbConn, false, FlowMasterItem))
                                        {
                                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                                            CloseDB();
                                            return;
                                        }
                                        else
                                        {
                                            DataRow dr = dtMasterFlow.NewRow();
                                            dr["EMP_NO"] = empNoVal;
                                            dr["CLAIM_TYPE"] = claimVal;
                                            dr["APP_CATEGORY_CODE"] = appCateVal;
                                            dtMasterFlow.Rows.Add(dr);
                                        }

                                        #endregion Insert into Claim Approval Master Flow
                                    }
                                }
                            }
                        }
                    }

                    // Expands wildcard rules into concrete rows on a copy of the rule table's
                    // structure. An ALL/ALL rule with claim types [T1, T2] and categories [A, B]
                    // becomes four rows, one per pair, each keeping the rule's limits and path.
                    DataTable dtFlow = dtFinalApproval.Clone();
                    if (dtFlow != null)
                    {
                        //Set "ALL" in charge to your both remark column respectively...
                        foreach (DataRow drRow in dtFinalApproval.Rows)
                        {
                            if (drRow["CLAIM_TYPE"].ToString().EqualsIgnoreCase("ALL"))
                            {
                                foreach (string sVal in claimTypeList)
                                {
                                    DataRow drChild = dtFlow.NewRow();
                                    // ItemArray copies every column of the rule into the new row
                                    // before its claim type and category are overwritten.
                                    drChild.ItemArray = drRow.ItemArray;
                                    drChild["CLAIM_TYPE"] = sVal;
                                    if (drRow["CATEGORY"].ToString().EqualsIgnoreCase("ALL"))
                                    {
                                        foreach (string valCriteria in appCatList)
                                        {
                                            drChild = dtFlow.NewRow();
                                            drChild.ItemArray = drRow.ItemArray;
                                            drChild["CLAIM_TYPE"] = sVal;
                                            drChild["CATEGORY"] = valCriteria;
                                            dtFlow.Rows.Add(drChild);
                                        }
                                    }
                                    else
                                    {
                                        drChild["CATEGORY"] = drRow["CATEGORY"];
                                        dtFlow.Rows.Add(drChild);
                                    }
                                }
                            }
                            else
                            {
                                DataRow drChild = dtFlow.NewRow();
                                drChild.ItemArray = drRow.ItemArray;
                                if (drRow["CATEGORY"].ToString().EqualsIgnoreCase("ALL"))
                                {
                                    foreach (string valCriteria in appCatList)
                                    {
                                        drChild = dtFlow.NewRow();
                                        drChild.ItemArray = drRow.ItemArray;
                                        drChild["CLAIM_TYPE"] = drRow["CLAIM_TYPE"];
                                        drChild["CATEGORY"] = valCriteria;
                                        dtFlow.Rows.Add(drChild);
                                    }
                                }
                                else
                                {
                                    drChild["CATEGORY"] = drRow["CATEGORY"];
                                    dtFlow.Rows.Add(drChild);
                                }
                            }

                        }
                    }

                    //categorize足ClaimType & Category,每个组别只插入一笔，不重复
                    List<MethodTableItem> dataLists = new List<MethodTableItem>();
                    // ToTable(true, ...) keeps distinct claim type and category pairs. The list
                    // only decides whether child rows are written at all.
                    foreach (DataRow dr in dtFlow.DefaultView.ToTable(true, "CLAIM_TYPE", "CATEGORY").Rows)
                    {
                        dataLists.Add(new MethodTableItem(dr["CLAIM_TYPE"].ToString().Trim(), dr["CATEGORY"].ToString().Trim()));
                    }

                    if (dataLists.Count > 0)
                    {
                        ClmAppFlowMasterAdapter masterFlowAdapter = new ClmAppFlowMasterAdapter();
                        ClmAppFlowMasterAdapter.Parameter masterFlowPara = new ClmAppFlowMasterAdapter.Parameter();
                        // Loads every master flow row with its ID. For each one, the expanded
                        // rules with the same claim type and category each become a child row.
                        // Master 7 for (T1, A), with rules for 0–1000 on P1 and 1000–5000 on P2,
                        // gets two children with MasterId 7.
                        if (masterFlowAdapter.Open(ref DbConn, "dtMasterFlow", masterFlowPara))
                        {
                            DataTable dtMasterTable = DbConn.dbDataSet.Tables["dtMasterFlow"];
                            if (dtMasterTable != null && dtMasterTable.Rows.Count > 0)
                            {
                                for (int i = 0; i < dtMasterTable.Rows.Count; i++)
                                {
                                    string claimType = dtMasterTable.Rows[i]["CLAIM_TYPE"].ToString().Trim();
                                    string category = dtMasterTable.Rows[i]["APP_CATEGORY_CODE"].ToString().Trim();
                                    DataView dv = new DataView(dtFlow);
                                    dv.RowFilter = "CLAIM_TYPE = '" + claimType + "' AND CATEGORY = '" + category + "'";
                                    if (dv.Count > 0)
                                    {
                                        for (int j = 0; j < dv.Count; j++)
                                        {
                                            ClmAppFlowChildItem childFlowItem = new ClmAppFlowChildItem();
                                            childFlowItem.MasterId = dtMasterTable.Rows[i]["ID"].ToInt32();
                                            childFlowItem.Limit_From = dv[j]["LIMIT_FROM"].ToDouble();
                                            childFlowItem.Limit_To = dv[j]["LIMIT_TO"].ToDouble();
                                            childFlowItem.App_Path_Code = dv[j]["APP_PATH_CODE"].ToString().Trim();

                                            ClmAppFlowChildAdapter childFlowAdapter = new ClmAppFlowChildAdapter();
                                            if (!childFlowAdapter.Insert(ref DbConn, false, childFlowItem))
                                            {
                                                MsgBox.MsgPrompt(this.Page, "Inserting of Child approval flow failed.");
                                                CloseDB();
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }

                    #region ClmAppFlowMisc

                    // The misc setting is deleted and inserted again holding the self-routing flag
                    // and the criterion code. The session keeps the same code as the new approval
                    // category.
                    ClmAppFlowMiscAdapter flowMiscAdapter = new ClmAppFlowMiscAdapter();
                    ClmAppFlowMiscItem flowMiscItem = new ClmAppFlowMiscItem();
                    if (!flowMiscAdapter.Delete(ref DbConn, false, flowMiscItem))
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }
                    
                    flowMiscItem.Route_To_Self_Category = chkSelf.Checked;
                    flowMiscItem.Category_Code = this.ddlCriteria1.SelectedValue.Trim();

                    if (!flowMiscAdapter.Insert(ref DbConn, false, flowMiscItem))
                    {
                        MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg);
                        return;
                    }

                    EClaimSession.NewApprovalCategory = this.ddlCriteria1.SelectedValue.Trim();

                    #endregion ClmAppFlowMisc

                    // The script is only registered here: the alert and the redirect to
                    // MaintainApprovalFlow.aspx run in the browser after this request ends, and
                    // the status parameter update below still runs first.
                    StringBuilder sbMsg = new StringBuilder();
                    sbMsg.Append("<script language='javascript'>");
                    sbMsg.Append("window.alert('Approval flow setup successfully.');window.location='MaintainApprovalFlow.aspx'");
                    sbMsg.Append("</script>");

                    ScriptManager.RegisterStartupScript(this.Page, typeof(Page), "MsgBox", sbMsg.ToString(), false);
                }

                #region Update Or Insert Status

                // The "stin" parameter in the "eClaim" category is set to "1", updated when a row
                // already exists and inserted otherwise. This happens whenever employees were
                // found, even with no final-approval rules.
                ParameterAdapter paraAdapter = new ParameterAdapter();
                ParameterAdapter.Parameter paraItem = new ParameterAdapter.Parameter();
                paraItem.Query.Category = "eClaim";
                paraItem.Query.Param = "stin";
                if (!paraAdapter.Open(ref DbConn, "dtParam", paraItem))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                MiscSettingItem paraSettingItem = new MiscSettingItem();
                paraSettingItem.Category = "eClaim";
                paraSettingItem.Param = "stin";
                paraSettingItem.Value = "1";

                DataTable dtParam = DbConn.dbDataSet.Tables["dtParam"];
                if (dtParam != null && dtParam.Rows.Count > 0)
                {
                    if (!paraAdapter.Update(ref DbConn, false, paraSettingItem))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
                else
                {
                    if (!paraAdapter.Insert(ref DbConn, false, paraSettingItem))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }

                #endregion Update or Insert
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "No employee found.");
                CloseDB();
                return;
            }

            #endregion

            // The normal path closes the connection only after the status parameter has been
            // written.
            CloseDB();
        }               

        #endregion

        #region void ReBindDdlCategory()

        /// <summary>
        /// Refills ddlCategory from hidValue only when it is empty, so items are never added twice.
        /// The blank item and ALL come first, which keeps FinalApproval_Click's SelectedIndex &lt;
        /// 1 check meaning "nothing chosen".
        /// </summary>
        public void ReBindDdlCategory()
        {
            if (!string.IsNullOrEmpty(this.hidValue.Value.Trim()) && this.ddlCategory.Items.Count < 1)
            {
                List<CodeCategoryItem> list = GetSelectedCriteria1(hidValue.Value);
                if (list != null && list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        string sCode = list[i].sCode.Trim();
                        string sDesc = list[i].sDesc.Trim();

                        this.ddlCategory.Items.Add(new ListItem(sDesc, sCode));
                    }
                }
            }
        }

        #endregion void ReBindDdlCategory()

        //Fix If Js Found Any Error
        protected void ScriptManager1_AsyncPostBackError(object sender, AsyncPostBackErrorEventArgs e)
        {
            // The message of the exception raised during an asynchronous postback becomes the
            // error text sent back to the browser.
            ScriptManager1.AsyncPostBackErrorMessage = e.Exception.Message;
        }
    }
}
