/*
 * Provides shared helpers for the approval-flow pages. It builds empty DataTable schemas for claim
 * limits, approval paths, final approvals, approvers and master flows. It loads named tables into
 * the shared DbConn data set through the claim adapters. It also checks limit ranges, approver
 * levels and uploaded worksheet data. Each loader that fails to open shows a message box, closes
 * the connection and returns null or false, so callers must handle a missing result. Approver and
 * path tables can be cached in ViewState under their table name, and RowDataBound reads its item
 * list from a ViewState entry, so that entry must already be stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;
using System.Web;
using Lorrerex.WebUtil;
using System.Globalization;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    /// <summary>
    /// Base page for the approval-flow screens. It uses the inherited DbConn, CloseDB and login
    /// session, and keeps cached tables in the page's ViewState.
    /// </summary>
    public class ApprovalFlowBasePage : FrontEndBasePage
    {
        /// <summary>
        /// Returns a schema with no rows: a short NO column plus double LIMIT_FROM and LIMIT_TO,
        /// the same limit columns that ValidateApproval and GetLimitFrom filter on.
        /// </summary>
        protected DataTable PopulateClaimLimitTable()
        {
            DataTable dt = new DataTable();
            DataColumn dc = new DataColumn("NO", typeof(short));
            dt.Columns.Add(dc);

            DataColumn dc1 = new DataColumn("LIMIT_FROM", typeof(double));
            dt.Columns.Add(dc1);

            DataColumn dc2 = new DataColumn("LIMIT_TO", typeof(double));
            dt.Columns.Add(dc2);

            return dt;
        }

        /// <summary>
        /// Returns a schema with no rows. It has APP_PATH_CODE plus four string columns for each of
        /// levels 1 to 10, which gives 41 columns in total.
        /// </summary>
        protected DataTable PopulateAppPathTable()
        {
            DataTable dt = new DataTable();

            DataColumn dc = new DataColumn("APP_PATH_CODE", typeof(string));
            dt.Columns.Add(dc);

            // The bound i < 11 gives exactly ten levels, matching the ten approver dropdowns and
            // the ten APPROVER_ columns checked elsewhere.
            for (int i = 1; i < 11; i++)
            {
                DataColumn dc1 = new DataColumn("LEVEL_CODE" + i, typeof(string));
                dt.Columns.Add(dc1);

                DataColumn dc2 = new DataColumn("LEVEL_DESC" + i, typeof(string));
                dt.Columns.Add(dc2);

                DataColumn dc3 = new DataColumn("STANDIN_LEVEL_CODE" + i, typeof(string));
                dt.Columns.Add(dc3);

                DataColumn dc4 = new DataColumn("STANDIN_LEVEL_DESC" + i, typeof(string));
                dt.Columns.Add(dc4);
            }
            return dt;
        }

        /// <summary>
        /// Returns a schema with no rows for final-approval rows. AssignClaimId matches its
        /// LIMIT_FROM and LIMIT_TO columns and writes CLAIM_LIMIT_ID. GetCriteriaList reads its
        /// CATEGORY column.
        /// </summary>
        protected DataTable PopulateFinalApproval()
        {
            DataTable dt = new DataTable();

            DataColumn dc = new DataColumn("ID", typeof(string));
            dt.Columns.Add(dc);

            DataColumn dc1 = new DataColumn("CLAIM_TYPE", typeof(string));
            dt.Columns.Add(dc1);

            DataColumn dc2 = new DataColumn("CATEGORY", typeof(string));
            dt.Columns.Add(dc2);

            DataColumn dc3 = new DataColumn("CLAIM_LIMIT_ID", typeof(int));
            dt.Columns.Add(dc3);

            DataColumn dc4 = new DataColumn("LIMIT_FROM", typeof(double));
            dt.Columns.Add(dc4);

            DataColumn dc5 = new DataColumn("LIMIT_TO", typeof(double));
            dt.Columns.Add(dc5);

            DataColumn dc6 = new DataColumn("APP_PATH_CODE", typeof(string));
            dt.Columns.Add(dc6);

            //This field is to search approver
            DataColumn dc7 = new DataColumn("QUERY", typeof(string));
            dt.Columns.Add(dc7);

            return dt;
        }

        protected DataTable PopulateAppApproverTable()
        {
            DataTable dt = new DataTable();

            DataColumn dc = new DataColumn("APPROVER_CODE", typeof(string));
            dt.Columns.Add(dc);

            DataColumn dc1 = new DataColumn("EMP_NO", typeof(string));
            dt.Columns.Add(dc1);

            DataColumn dc2 = new DataColumn("EMP_NAME", typeof(string));
            dt.Columns.Add(dc2);

            DataColumn dc3 = new DataColumn("EMAIL_ALERT", typeof(bool));
            dt.Columns.Add(dc3);

            DataColumn dc4 = new DataColumn("IS_STANDIN", typeof(bool));
            dt.Columns.Add(dc4);

            return dt;
        }

        /// <summary>
        /// Returns a schema with no rows linking an employee number to a claim type and an approval
        /// category code.
        /// </summary>
        protected DataTable PopulateMasterFlowTable()
        {
            DataTable dt = new DataTable();

            DataColumn dc = new DataColumn("EMP_NO", typeof(string));
            dt.Columns.Add(dc);

            DataColumn dc1 = new DataColumn("CLAIM_TYPE", typeof(string));
            dt.Columns.Add(dc1);

            DataColumn dc2 = new DataColumn("APP_CATEGORY_CODE", typeof(string));
            dt.Columns.Add(dc2);

            return dt;
        }

        /// <summary>
        /// Builds the setup query from the login date, the EnableLvAppr session flag and the login
        /// company. IEnumToDt turns the adapter's enumerable result into a DataTable.
        /// </summary>
        public DataTable GetSetupTable()
        {
            SetupTableAdapter adapter = new SetupTableAdapter();
            SetupTableAdapter.Parameter criteria = new SetupTableAdapter.Parameter();
            criteria.Query.dtLogin = WebUtil.LoginSession.LoginDate.ToDateTime();
            criteria.Query.IsEnabledLvAppr = EClaimSession.EnableLvAppr;
            criteria.Query.Company = WebUtil.LoginSession.Company;
            // DbConn is passed by ref, so the adapter works on the page's shared connection rather
            // than opening its own.
            return adapter.GetSetupTable(ref DbConn, criteria).IEnumToDt();
        }

        /// <summary>
        /// Loads approvers joined with employee data into DbConn.dbDataSet under sTableName, with
        /// EmailAlert set to 0 in the query. It always returns the freshly loaded table, even when
        /// ViewState already holds one under that name.
        /// </summary>
        public DataTable GetApproverData(string sTableName, bool bAddToViewState)
        {
            ClmAppApproverAdapter adapter = new ClmAppApproverAdapter();
            ClmAppApproverAdapter.Parameter crit = new ClmAppApproverAdapter.Parameter();
            crit.Query.JoinEmployeeTbl = true;
            crit.Query.EmailAlert = 0;

            // On a failed open, the error is shown to the user and the connection is closed before
            // returning null. A null result therefore means the data set cannot be used for the
            // rest of the request.
            if (!adapter.Open(ref DbConn, sTableName, crit)) { MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg); CloseDB(); return null; }

            DataTable dtApprover = DbConn.dbDataSet.Tables[sTableName];

            Helper.TrimDt(dtApprover);

            // The table is cached only when it has rows. An empty result is returned but never
            // stored, so a later call queries the database again.
            if (dtApprover != null && dtApprover.Rows.Count > 0)
            {
                if (bAddToViewState)
                {
                    // An existing ViewState entry is never replaced, so the first non-empty load
                    // stays cached even if later loads differ.
                    if (this.ViewState[sTableName] == null)
                    {
                        this.ViewState.Add(sTableName, dtApprover);
                    }
                }
            }
            return dtApprover;
        }

        /// <summary>
        /// Reads from ViewState first. Once a path table is cached, every later call returns it
        /// without touching the database, even if the data has since changed.
        /// </summary>
        public DataTable GetAppPathData(string sTableName, bool bAddToViewState)
        {
            if (this.ViewState[sTableName] != null)
                return (DataTable)this.ViewState[sTableName];

            ClmAppFlowAdapter adapter = new ClmAppFlowAdapter();
            ClmAppFlowAdapter.Parameter crit = new ClmAppFlowAdapter.Parameter();

            if (!adapter.Open(ref DbConn, sTableName, crit)) { MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg); CloseDB(); return null; }

            DataTable dtAppFlow = DbConn.dbDataSet.Tables[sTableName];

            if (dtAppFlow != null && dtAppFlow.Rows.Count > 0)
            {
                Helper.TrimDt(dtAppFlow);
            }

            // Unlike GetApproverData, this caches the loaded table even when it has no rows, so an
            // empty result also stops later queries.
            if (bAddToViewState)
            {
                if (this.ViewState[sTableName] == null)
                {
                    this.ViewState.Add(sTableName, dtAppFlow);
                }
            }

            return dtAppFlow;
        }

        /// <summary>
        /// Returns null without querying when an editable view lacks a claim type or category. In
        /// view-only mode both arguments are ignored and the adapter runs with its default
        /// criteria. The result always lands in the fixed table name dtApprovalFlow.
        /// </summary>
        public DataTable GetOverviewApprovalFlow(string sClaimType, string sCategory, bool bViewOnly)
        {
            ClmAppPathOverviewAdapter adapter = new ClmAppPathOverviewAdapter();
            ClmAppPathOverviewAdapter.Parameter crit = new ClmAppPathOverviewAdapter.Parameter();

            if ((string.IsNullOrEmpty(sClaimType) || string.IsNullOrEmpty(sCategory)) && !bViewOnly)
            {
                return null;
            }
            else
            {
                if (!bViewOnly)
                {
                    crit.Query.ClaimType = sClaimType;
                    crit.Query.Category = sCategory;
                }
                // A later call overwrites the dtApprovalFlow table in the shared data set, so
                // callers that keep the returned table share it with the next load.
                if (!adapter.Open(ref DbConn, "dtApprovalFlow", crit)) { MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg); CloseDB(); return null; }
                return DbConn.dbDataSet.Tables["dtApprovalFlow"];
            }
        }

        /// <summary>
        /// Loads all claim limits into the fixed table dtLimit using default criteria. On failure
        /// it reports the error, closes the connection and returns null.
        /// </summary>
        public DataTable GetClaimLimit()
        {
            ClmAppLimitAdapter adapter = new ClmAppLimitAdapter();
            ClmAppLimitAdapter.Parameter crit = new ClmAppLimitAdapter.Parameter();

            if (!adapter.Open(ref DbConn, "dtLimit", crit)) {
                MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg); CloseDB(); return null;
            }

            return DbConn.dbDataSet.Tables["dtLimit"];
        }

        /// <summary>
        /// Reads the ROUTE_TO_SELF_CATEGORY flag from the first row of the misc settings. Both a
        /// failed load and an empty table yield false, so callers cannot tell them apart from a
        /// stored false.
        /// </summary>
        public bool GetRouteSetting()
        {
            ClmAppFlowMiscAdapter adapter = new ClmAppFlowMiscAdapter();
            if (!adapter.GetAll(ref DbConn, "dtMisc")) { MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg); CloseDB(); return false; }

            DataTable dtMisc = DbConn.dbDataSet.Tables["dtMisc"];

            if (dtMisc != null && dtMisc.Rows.Count > 0)
            {
                return dtMisc.Rows[0]["ROUTE_TO_SELF_CATEGORY"].ToBoolean();
            }
            return false;
        }

        /// <summary>
        /// Get employee`s category
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="sCatFieldName"></param>
        /// <param name="sEmpNo"></param>
        /// <returns></returns>
        public string GetEmployeeCategory(DataTable dt, string sCatFieldName, string sEmpNo)
        {
            // The lookup runs only when the table has rows and both the employee number and the
            // field name are given. The first row whose EMP_NO matches supplies the trimmed
            // category value.
            if (dt != null && dt.Rows.Count > 0 && !string.IsNullOrEmpty(sEmpNo) && !string.IsNullOrEmpty(sCatFieldName))
            {
                DataView dv = new DataView(dt);
                dv.RowFilter = "EMP_NO = '" + sEmpNo + "'";

                if (dv.Count > 0)
                {
                    return dv[0].Row[sCatFieldName].ToString().Trim();
                }
            }
            // An empty field name always yields "NONE", while an unmatched employee yields an
            // empty string. For example, GetCategoryField("XYZ") returns an empty name, so this
            // method returns "NONE" for any employee.
            if (string.IsNullOrEmpty(sCatFieldName))
            {
                return "NONE";
            }
            return string.Empty;
        }


        /// <summary>
        /// Maps a category code, trimmed and compared upper-case, to its employee column: "cst "
        /// gives COST_CENTRE_CODE. Unknown codes give an empty string, and a null code throws on
        /// Trim.
        /// </summary>
        public string GetCategoryField(string sCat)
        {
            switch (sCat.Trim().ToUpper())
            {
                case "CST":
                    return "COST_CENTRE_CODE";
                case "DEP":
                    return "DEPARTMENT_CODE";
                case "SEC":
                    return "SECTION_CODE";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Validate approval is done for all claim category and amount range
        /// </summary>
        /// <param name="sClaimType"></param>
        /// <param name="sCat"></param>
        /// <returns></returns>
        public bool ValidateApproval(DataTable dtFlow, string sClaimType, string sCat)
        {
            // Validates only rows matching the claim type and category, sorted by LIMIT_FROM. A
            // null table, an empty table or no matching rows all pass.
            if (dtFlow != null && dtFlow.Rows.Count > 0)
            {
               
                    DataView dv = new DataView(dtFlow);
                    dv.RowFilter = "CLAIM_TYPE = '" + sClaimType + "' AND CATEGORY = '" + sCat + "'";                 
                    dv.Sort = "LIMIT_FROM";
                    for (int i = 0; i < dv.Count; i++)
                    {
                        // DBNull converts to an empty string through ToString, so a missing limit
                        // is caught here before any numeric comparison.
                        if (string.IsNullOrEmpty(dv[i]["LIMIT_FROM"].ToString()))
                        {
                            // Errors are passed back through eClaimContext.Current["ErrorMsg"];
                            // the method itself returns only a bool.
                            eClaimContext.Current["ErrorMsg"] = "Limit From cannot be empty.";
                            return false;
                        }
                        else if (string.IsNullOrEmpty(dv[i]["LIMIT_TO"].ToString()))
                        {
                            eClaimContext.Current["ErrorMsg"] = "Limit To cannot be empty.";
                            return false;
                        }

                        if (dv[i]["LIMIT_TO"].ToDouble() < dv[i]["LIMIT_FROM"].ToDouble())
                        {
                            eClaimContext.Current["ErrorMsg"] = "Please check range of claim's limit.";
                            return false;
                        }

                        // Each range must start at or after the previous range's end. 0–100 then
                        // 100–500 passes because equal bounds may touch, while 0–100 then 50–200
                        // fails. A gap such as 0–100 then 200–300 is accepted.
                        if (i > 0)
                        {
                            if (dv[i]["LIMIT_FROM"].ToDouble() < dv[i - 1]["LIMIT_TO"].ToDouble())
                            {
                                eClaimContext.Current["ErrorMsg"] = "Please check range of claim's limit.";
                                return false;
                            }
                        }
                    }               
            }
            return true;
        }

        /// <summary>
        /// Returns false when a space remains after trimming. "AB C" fails, while " ABC " passes
        /// because its outer spaces are trimmed. Only the space character is checked, and a null
        /// input throws.
        /// </summary>
        public bool ValidateStringInput(string sInput)
        {
            return sInput.Trim().ToCharArray().All(c => !c.Equals(' '));
        }

        /// <summary>
        /// Compares sFieldName case-insensitively with sInput. With iCount of 0 or 1, the first
        /// match returns true. With a larger iCount, it returns true only at the iCount-th match.
        /// For example, iCount = 2 skips the first match (i becomes 2) and returns true on the
        /// second.
        /// </summary>
        public bool IsDuplicateCodeFound(DataTable dt, string sFieldName, string sInput, int iCount)
        {
            int i = 1;
            foreach (DataRow item in dt.Rows)
            {
                if (item[sFieldName].ToString().EqualsIgnoreCase(sInput))
                {
                    if (iCount > 0)
                    {
                        if (i < iCount)
                        {
                            i++;
                            continue;
                        }
                        return true;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Splits "code|desc" pairs joined by '^' and keeps each trimmed code. "A|Alpha^ B|Beta"
        /// gives ["A", "B"]. Split always returns at least one element, so an empty segment adds an
        /// empty string. A null or empty input returns null rather than an empty list.
        /// </summary>
        public List<string> GetCategoryValue(string sInput)
        {
            if (!string.IsNullOrEmpty(sInput))
            {
                List<string> lstCategory = new List<string>();
                string[] values = sInput.Trim().Split('^');
                foreach (var value in values)
                {
                    string[] splitValue = value.Split('|');
                    if (splitValue.Length > 0)
                    {
                        lstCategory.Add(splitValue[0].Trim());
                    }
                }
                return lstCategory;
            }
            return null;
        }

        /// <summary>
        /// Looks up the first row whose sCodeField equals sCode and returns its trimmed sDescField.
        /// It returns an empty string for no table, no rows, an empty code or no match.
        /// </summary>
        public string ReturnCodeDesc(DataTable dt, string sCode, string sCodeField, string sDescField)
        {
            if (dt != null && dt.Rows.Count > 0 && !string.IsNullOrEmpty(sCode))
            {
                DataView dv = new DataView(dt);
                dv.RowFilter = sCodeField + "='" + sCode + "'";

                if (dv.Count > 0)
                {
                    return dv[0][sDescField].ToString().Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Gives the same code-to-column mapping as GetCategoryField, with an empty string for
        /// unknown codes.
        /// </summary>
        public string GetFilterCriteria(string sCat)
        {
            string sRefDbField = string.Empty;
            switch (sCat.Trim().ToUpper())
            {
                case "CST":
                    sRefDbField = "COST_CENTRE_CODE";
                    break;
                case "DEP":
                    sRefDbField = "DEPARTMENT_CODE";
                    break;
                case "SEC":
                    sRefDbField = "SECTION_CODE";
                    break;
                default:
                    break;
            }
            return sRefDbField;
        }

        /// <summary>
        /// True only for "ALL" in any letter case. Null and empty inputs return false.
        /// </summary>
        public bool IsAllSelected(string sSelected)
        {
            if (!string.IsNullOrEmpty(sSelected))
            {
                if (sSelected.EqualsIgnoreCase("ALL"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks the dropdowns sControlName1 to sControlName10 found on the page and skips any that
        /// are absent. Index 0 is the blank item, so SelectedIndex &lt; 1 means nothing was chosen.
        /// The first problem found sets sErrMsg and returns false.
        /// </summary>
        public bool ValidateApproverDropDown(string sControlName, Page page, ref string sErrMsg)
        {
            for (int i = 1; i < 11; i++)
            {
                DropDownList ddl = page.FindControl(sControlName + i) as DropDownList;
                if (ddl != null)
                {
                    if (i > 1)
                    {
                        // The inner loop starts at j = i, where _ddl is ddl itself and can never
                        // fail. In effect it checks levels 2 to i-1. For example, with levels 1
                        // and 3 chosen and level 2 blank, i = 3 reaches j = 2 and reports Level 2.
                        for (int j = i; j > 1; j--)
                        {
                            DropDownList _ddl = page.FindControl(sControlName + j) as DropDownList;
                            if (_ddl != null)
                            {
                                if (_ddl.SelectedIndex < 1 && ddl.SelectedIndex > 0)
                                {
                                    sErrMsg = "Please select {0} for Level " + j + ".";
                                    sErrMsg = string.Format(sErrMsg, (ddl.ID.IndexOf("StandIn") > -1 ? "stand-in approver" : "approver"));
                                    return false;
                                }
                            }
                        }
                    }
                    //if first level still not yet selected ==> please select atleast one approver
                    else if (ddl.SelectedIndex < 1)
                    {
                        sErrMsg = "Please select {0} for Level " + i + ".";
                        sErrMsg = string.Format(sErrMsg, (ddl.ID.IndexOf("StandIn") > -1 ? "stand-in approver" : "approver"));                        
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns LIMIT_FROM from the first row matching both bounds exactly, which is the passed
        /// dLimitFrom itself. It returns 0.00 when the table is empty or no row matches, so a
        /// result of 0 cannot tell a real zero start from a missing pair.
        /// </summary>
        public double GetLimitFrom(DataTable dtLimit, double dLimitFrom, double dLimitTo)
        {
            if (dtLimit != null && dtLimit.Rows.Count > 0)
            {
                DataView dv = new DataView(dtLimit);
                dv.RowFilter = "LIMIT_TO = " + dLimitTo + " and LIMIT_FROM=" + dLimitFrom;
                if (dv.Count > 0)
                {
                    return dv[0].Row["LIMIT_FROM"].ToDouble();
                }
            }
            return 0.00;
        }

        /// <summary>
        /// Stamps id into CLAIM_LIMIT_ID on every final-approval row whose limits equal dFrom and
        /// dTo. The written column is not part of the filter, so rows stay in the view and
        /// index-based iteration stays stable while they change.
        /// </summary>
        public void AssignClaimId(DataTable dtFinalApproval, int id, double dFrom, double dTo)
        {
            if (dtFinalApproval != null && dtFinalApproval.Rows.Count > 0)
            {
                DataView dv1 = new DataView(dtFinalApproval);
                dv1.RowFilter = "LIMIT_FROM = " + dFrom + " AND LIMIT_TO = " + dTo;

                if (dv1.Count > 0)
                {
                    for (int i = 0; i < dv1.Count; i++)
                    {
                        dv1[i]["CLAIM_LIMIT_ID"] = id;
                    }
                }
            }
        }

        /// <summary>
        /// Fills one grid row's dropdown in cell iRowindex from the ViewState table named
        /// sViewStateDataName, which must hold ID and NAME columns. A blank first item is added,
        /// then the row's sBindFieldName value is selected when present. A label in the same cell
        /// instead receives the NAME matching that value.
        /// </summary>
        public void RowDataBound(
            GridViewRowEventArgs e, 
            DataRowView drv, 
            int iRowindex, 
            string sViewStateDataName, 
            string ddlId, 
            string lblId, 
            string sBindFieldName)
        {
            DropDownList ddl = (DropDownList)e.Row.Cells[iRowindex].FindControl(ddlId);

            if (ddl != null)
            {
                // Items are appended without clearing, so the dropdown is expected to start empty
                // for each row.
                foreach (DataRow row in (ViewState[sViewStateDataName] as DataTable).Rows)
                {
                    ddl.Items.Add(new ListItem(
                        row["NAME"].ToString().Trim(),
                        row["ID"].ToString().Trim()
                        ));
                }
                ddl.Items.Insert(0, new ListItem("", ""));
                if (!string.IsNullOrEmpty(drv[sBindFieldName].ToString()))
                {
                    ddl.SelectByValue(drv[sBindFieldName].ToString().Trim());
                }
            }

            Label lbl = (Label)e.Row.Cells[iRowindex].FindControl(lblId);
            if (lbl != null)
            {
                // Reuses ReturnCodeDesc, so an unmatched or empty bound value leaves the label
                // text empty.
                lbl.Text = ReturnCodeDesc(ViewState[sViewStateDataName] as DataTable, drv[sBindFieldName].ToString().Trim(), "ID", "NAME");
            }

        }

        //Bind the approver(s) among DDL's
        public void BindApproverDdl(int iCount, string sDdlName, DataView dv)
        {
            // Binds levels 1 to iCount-1, so iCount = 11 covers all ten levels. Each list is
            // cleared, then filled with "CODE - NAME" text and the code as value, and then given a
            // blank first item.
            for (int i = 1; i < iCount; i++)
            {
                DropDownList ddlApprover = FindControl(sDdlName + i) as DropDownList;
                if (ddlApprover != null)
                {
                    ddlApprover.Items.Clear();
                    for (int j = 0; j < dv.Count; j++)
                    {
                        string sText = dv[j]["APPROVER_CODE"].ToString().Trim() + " - " + dv[j]["EMP_NAME"].ToString().Trim();
                        string sValue = dv[j]["APPROVER_CODE"].ToString().Trim();
                        ddlApprover.Items.Add(new ListItem(sText, sValue));
                    }
                    ddlApprover.Items.Insert(0, new ListItem("", ""));
                }
            }
        }

        /// <summary>
        /// Data-binds the list and then optionally inserts a blank entry. Inserting after DataBind
        /// keeps the blank entry, because binding replaces the list's items unless
        /// AppendDataBoundItems is set.
        /// </summary>
        public void BindDdl(DropDownList ddl, string sTextField, string sDataField, DataTable dtSource, bool bAddBlankRecord)
        {
            ddl.DataTextField = sTextField;
            ddl.DataValueField = sDataField;
            ddl.DataSource = dtSource;
            ddl.DataBind();
            if (bAddBlankRecord)
            {
                ddl.Items.Insert(0, new ListItem("", ""));
            }
        }

        /// <summary>
        /// Gives the ddlLevel and ddlStandInLevel series the same approver list. An empty or null
        /// table leaves both series with whatever items they already had.
        /// </summary>
        public void BindDdlApprover(DataTable dt, int iCount)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                DataView dv = new DataView(dt);
                if (dv.Count > 0)
                {
                    BindApproverDdl(iCount, "ddlLevel", dv);
                    BindApproverDdl(iCount, "ddlStandInLevel", dv);
                }
            }
        }

        /// <summary>
        /// Puts the category list into the criteria property matching the code. The match here is
        /// case-sensitive and untrimmed, unlike GetCategoryField, and any other code leaves the
        /// item unchanged.
        /// </summary>
        public void GetItemCriteria(string vSelectedCat, ref ClmAppCriteriaItem itmCriteria, List<string> lstCriteria1)
        {
            switch (vSelectedCat)
            {
                case "CST":
                    itmCriteria.CostCenterCode = lstCriteria1;
                    break;
                case "DEP":
                    itmCriteria.DepartmentCode = lstCriteria1;
                    break;
                case "SEC":
                    itmCriteria.SectionCode = lstCriteria1;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks uploaded limits for each PROFILE and CLAIM_TYPE pair and returns the first error
        /// with both named in the text. The distinct views collapse identical rows, so a repeated
        /// range is counted once.
        /// </summary>
        public static Tuple<bool, string> ValidateUploadLimit(DataTable dtProfile)
        {
            DataTable dtList = new DataView(dtProfile).ToTable(true, new string[] { "PROFILE", "CLAIM_TYPE" });
            DataTable dtLimit = new DataView(dtProfile).ToTable(true, new string[] { "PROFILE", "CLAIM_TYPE", "LIMIT_FROM", "LIMIT_TO" });

            if (dtList.Rows.Count > 0)
            {
                for (int p = 0; p < dtList.Rows.Count; p++)
                {
                    var sProfile = dtList.Rows[p]["PROFILE"].ToString().Trim();
                    var sClaimType = dtList.Rows[p]["CLAIM_TYPE"].ToString().Trim();
                    // Rows with a blank profile are not checked at all.
                    if (!string.IsNullOrEmpty(sProfile))
                    {
                        var result = dtLimit.AsEnumerable().Where(dtlimit => (dtlimit.Field<string>("PROFILE") == sProfile) && (dtlimit.Field<string>("CLAIM_TYPE") == sClaimType));
                        if (result.Any())
                        {
                            // Ranges are compared in the order they appear in the distinct table,
                            // not sorted. An upload listing 100–200 before 0–100 fails, because 0
                            // is below the previous end of 200.
                            for (int j = result.Count(), k = 0; k < j; k++)
                            {
                                if (!result.ElementAt(k).Field<double?>("LIMIT_FROM").HasValue)
                                {
                                    return Tuple.Create(false, "Limit From cannot be empty. [Profile = " + sProfile + " , Claim Type = " + sClaimType + " ]");
                                }
                                else if (!result.ElementAt(k).Field<double?>("LIMIT_TO").HasValue)
                                {
                                    return Tuple.Create(false, "Limit To cannot be empty. [Profile = " + sProfile + " , Claim Type = " + sClaimType + " ]");
                                }

                                // Field<double> needs LIMIT columns typed as double, which
                                // GetExcelDataSet gives any header starting with "LIMIT". The
                                // nulls were already rejected by the two checks above.
                                if (result.ElementAt(k).Field<double>("LIMIT_TO").ToDouble() < result.ElementAt(k).Field<double>("LIMIT_FROM").ToDouble())
                                {
                                    return Tuple.Create(false, "Please check range of claim's limit. [Profile = " + sProfile + " , Claim Type = " + sClaimType + " ]");
                                }

                                if (k > 0)
                                {
                                    if (result.ElementAt(k).Field<double>("LIMIT_FROM").ToDouble() < result.ElementAt(k-1).Field<double>("LIMIT_TO").ToDouble())
                                    {
                                        return Tuple.Create(false, "Please check range of claim's limit. [Profile = " + sProfile + " , Claim Type = " + sClaimType + " ]");
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return Tuple.Create(true, "");
        }

        /// <summary>
        /// Requires APPROVER_1 to APPROVER_10 columns on every row. Each filled level needs every
        /// level from 2 up to it filled too. For example, APPROVER_1 "A", blank APPROVER_2 and
        /// APPROVER_3 "C" returns "Please input approver Level 2 for :P - T".
        /// </summary>
        public static Tuple<bool, string> ValidateUploadAppPath(DataTable dtAppPath)
        {
            if (dtAppPath != null && dtAppPath.Rows.Count > 0)
            {
                for (int i = 0; i < dtAppPath.Rows.Count; i++)
                {
                    var sProfile = dtAppPath.Rows[i]["PROFILE"].ToString().Trim();
                    var sClaimType = dtAppPath.Rows[i]["CLAIM_TYPE"].ToString().Trim();

                    for (int j = 1; j < 11; j++)
                    {
                        var sApprover = dtAppPath.Rows[i]["APPROVER_" + j].ToString().Trim();

                        if (j > 1)
                        {
                            for (int k = j; k > 1; k--)
                            {
                                if (string.IsNullOrEmpty(dtAppPath.Rows[i]["APPROVER_" + k].ToString().Trim()) && !string.IsNullOrEmpty(sApprover))
                                {
                                    return Tuple.Create(false, "Please input approver Level " + k + " for :" + sProfile + " - " + sClaimType);
                                }
                            }
                        }
                        else
                        {
                            // Level 1 is demanded only when both profile and claim type are
                            // present, so a row missing either needs no first approver.
                            if (!string.IsNullOrEmpty(sProfile) && !string.IsNullOrEmpty(sClaimType) && string.IsNullOrEmpty(sApprover))
                            {
                                return Tuple.Create (false ,"Please input approver Level " + j + " for :" + sProfile + " - " + sClaimType);
                            }
                        }
                    }
                }
            }
            return Tuple.Create(true,"");
        }

        /// <summary>
        /// If any final-approval row has CATEGORY "ALL" in any case, lstDefault is returned
        /// unchanged. Otherwise every trimmed CATEGORY, duplicates included, goes into a new
        /// criteria item under the property chosen by vSelectedCat. An unrecognised code gives an
        /// item with nothing set, and an empty or null table gives lstDefault.
        /// </summary>
        public ClmAppCriteriaItem GetCriteriaList(string vSelectedCat, DataTable dtFinalAf, ClmAppCriteriaItem lstDefault)
        {
            if (dtFinalAf != null && dtFinalAf.Rows.Count > 0)
            {
                foreach (DataRow r in dtFinalAf.Rows)
                {
                    if (r["CATEGORY"].ToString().EqualsIgnoreCase("ALL"))
                    {
                        return lstDefault;
                    }
                }

                ClmAppCriteriaItem lstCriteria = new ClmAppCriteriaItem();
                List<string> lstCriteria1 = new List<string>();
                foreach (DataRow r1 in dtFinalAf.Rows)
                {
                    lstCriteria1.Add(r1["CATEGORY"].ToString().Trim());
                }
                GetItemCriteria(vSelectedCat, ref lstCriteria, lstCriteria1);
                return lstCriteria;
            }
            return lstDefault;
        }

        /// <summary>
        /// Writes an audit entry with the given type text, the upper-cased login employee number,
        /// the local time and the client IP. With no client address nothing is written and true is
        /// returned. A failed insert reports the error, closes the connection and returns false.
        /// </summary>
        public bool AuditRecord(string sAuditText)
        {
            ClmAppFlowAudit adapter = new ClmAppFlowAudit();
            if (HttpContext.Current.Request.UserHostAddress != null)
	        {
		        ClmAppFlowAuditItem itm = new ClmAppFlowAuditItem() 
                { 
                    Type = sAuditText,
                    User = WebUtil.LoginSession.EmpNo.ToUpper(), 
                    Log_Date = System.DateTime.Now,
                    Ip = HttpContext.Current.Request.UserHostAddress.ToString(CultureInfo.InvariantCulture) 
                };
                if (!adapter.Insert(ref DbConn, false, itm)) { MsgBox.MsgPrompt(this.Page, DbConn.ErrMsg); CloseDB(); return false; }
	        }
            return true;
        }

        /// <summary>
        /// Reads the named sheet of a workbook into a single-table DataSet using FlexCel's 1-based
        /// rows and columns. Row 1 supplies the column names. Headers starting with "LIMIT" become
        /// double columns and the rest become strings, and blank header cells add no column.
        /// </summary>
        public static DataSet GetExcelDataSet(string sPath, string sSheetName, string sExtension)
        {
            DataSet ds = new DataSet();
            XlsFile xls = new XlsFile(true);
            xls.Open(sPath);
            xls.ActiveSheetByName = sSheetName.Trim();
            
            int iRow = xls.RowCount;
            DataTable dtXls = new DataTable();

            for (int i = 1; i <= iRow; i++)
            {
                DataRow row = dtXls.NewRow();
                int iCol = xls.ColCountInRow(i);
                for (int j = 1; j <= iCol; j++)
                {
                    if (i == 1)
                    {
                        string sHeader = (string)xls.GetCellValue(i, j);
                        // Clearing row on the header row stops it from being added as data. The
                        // header row therefore never appears in the table.
                        row = null;
                        if (!string.IsNullOrEmpty(sHeader))
                        {
                            DataColumn dc = new DataColumn(sHeader, (sHeader.StartsWith("LIMIT") ? typeof(double) : typeof(string)));
                            dtXls.Columns.Add(dc);
                        }
                    }
                    else
                    {
                        // Cell j goes to column j-1 by position, and cells beyond the header count
                        // are dropped. A row with fewer cells leaves its later columns null, and a
                        // row with no cells becomes an all-null row.
                        if (j - 1 < dtXls.Columns.Count)
                        {
                            if (row.Table.Columns[j - 1].DataType == typeof(double))
                            {
                                if (xls.GetCellValue(i, j) != null)
                                {
                                    // An empty LIMIT cell becomes DBNull, which
                                    // ValidateUploadLimit then reports as a missing limit. Any
                                    // non-numeric value fails the unboxing cast to double and
                                    // throws.
                                    row[j - 1] = (double)xls.GetCellValue(i, j);
                                }
                                else
                                {
                                    row[j - 1] = DBNull.Value;
                                }
                            }
                            else
                            {
                                row[j - 1] = xls.GetCellValue(i, j);
                            }
                        }
                    }
                }
                if (row != null)
                {
                    dtXls.Rows.Add(row);
                }
            }

            ds.Tables.Add(dtXls);
            return ds;
        }

        /// <summary>
        /// Renames the first table of the set in place and returns that same table. It returns null
        /// only when the set is null.
        /// </summary>
        public static DataTable SetTableName(DataSet ds, string sTableName)
        {
            if (ds != null && ds.Tables[0] != null)
            {
                DataTable dt = ds.Tables[0];
                dt.TableName = sTableName;
                return dt;
            }
            return null;
        }

    }
}
