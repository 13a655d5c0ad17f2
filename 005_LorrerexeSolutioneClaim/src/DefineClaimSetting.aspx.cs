/*
 * Code-behind for a page that lists claim settings in an editable grid, turns stored codes into
 * display text while rows bind, saves or deletes single rows, deletes all settings, and exports
 * the claim configuration as a downloadable SQL script. Three lookup tables are loaded on first
 * use and kept in ViewState, so later postbacks reuse them without reading the database. Every
 * handler that touches the database opens the shared DbConn first and closes it at the end, and
 * BindData expects that connection to be open already. The export picks a database type from
 * rblType, then calls thirty section builders in a fixed order. Most builders read rows through an
 * adapter, hand them as typed arrays to ClmMiscHelperAdapter, and return an empty string when
 * there are no rows; the results are joined and sent to the browser as a text file.
 */
#region Namespace

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;
#endregion

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class DefineClaimSetting : FrontEndBasePage
    {
        #region Global Variables
        /// <summary>
        /// Cell indexes within a gvClaimSetting row. RowDataBound and RowUpdating call FindControl
        /// on the cell at these indexes to reach each column's label or dropdown, so they have to
        /// follow the column order in the grid markup.
        /// </summary>
        private const Int32 FlowGroupCol = 3;
        private const Int32 MethodCol = 4;
        private const Int32 ProcessMethodCol = 5;

        /// <summary>
        /// ViewState keys for the three cached lookup tables. Because ViewState travels with the
        /// page, a table loaded on the first request is read back on each postback without a
        /// database call.
        /// </summary>
        private const String VsFlowGroup = "VsFlowGroup";
        private const String VsMethod = "VsMethod";
        private const String VsProcessMethod = "VsProcessMethod";

        /// <summary>
        /// Flow group lookup used to show approval flow names. On the first read it loads the
        /// "APPFLOW" category through DropDownListDataManager, opening and closing the connection
        /// itself. ViewState keeps the TrimDt copy, and that copy is what every later read returns;
        /// the read that does the load returns the table as it was read.
        /// </summary>
        public DataTable DtFlowGroup
        {
            get
            {
                if (ViewState[VsFlowGroup] == null)
                {
                    OpenDB();

                    DropDownListDataManager mgr = new DropDownListDataManager();
                    DataView orderTypeRows = mgr.GetDropDownListCat(ref DbConn, "APPFLOW", String.Empty);
                    DataTable dt = orderTypeRows.ToTable();
                    // Once the table is stored, later reads of this property during the same
                    // request and on later postbacks take the else branch, so rows bound after the
                    // first one cause no further database access.
                    ViewState.Add(VsFlowGroup, dt.TrimDt());

                    CloseDB();

                    return dt;
                }
                else
                {
                    return (DataTable)ViewState[VsFlowGroup];
                }


            }

        }


        /// <summary>
        /// Same lazy-load pattern as DtFlowGroup, using ClaimSettingsAdapter.GetMethodTable and the
        /// VsMethod key, with its own open and close of the connection.
        /// </summary>
        public DataTable DtMethod
        {
            get
            {
                if (ViewState[VsMethod] == null)
                {
                    OpenDB();
                    DataTable dtMethod = new ClaimSettingsAdapter().GetMethodTable();
                    ViewState.Add(VsMethod, dtMethod.TrimDt());

                    CloseDB();
                    return dtMethod;
                }
                else
                {
                    return (DataTable)ViewState[VsMethod];
                }
            }
        }

        /// <summary>
        /// Process method lookup that RowDataBound passes to Helper.GetCodeDesc to turn a stored
        /// code into its label text. It loads on first read and is cached under VsProcessMethod.
        /// </summary>
        public DataTable DtProcessMethod
        {
            get
            {
                if (ViewState[VsProcessMethod] == null)
                {
                    OpenDB();
                    DataTable dtMethod = new ClaimSettingsAdapter().GetProcessMethodTable();
                    ViewState.Add(VsProcessMethod, dtMethod.TrimDt());

                    CloseDB();
                    return dtMethod;
                }
                else
                {
                    return (DataTable)ViewState[VsProcessMethod];
                }
            }
        }
        #endregion

        #region Control Event

        /// <summary>
        /// InitializeControl runs on every request, postbacks included, so the no-cache setting and
        /// the delete confirmation are always applied. The grid is bound only on the first load. On
        /// postbacks the grid rebuilds itself from its own ViewState, and the edit, cancel, update
        /// and delete handlers rebind when they need to.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            if (IsPostBack == false)
            {
                OpenDB();
                BindData();
                CloseDB();
            }
        }
        #endregion

        #region Custom Method
        protected void InitializeControl()
        {
            // Applied before any output so the browser does not show a cached copy of the grid
            // after settings have changed.
            WebHelper.SetNoCache(this);

            // If the user cancels the browser confirm dialog, the client handler returns false and
            // the postback is dropped, so btnDeleteSetting_Click only runs after the user
            // confirms.
            btnDeleteSetting.OnClientClick = "return confirm('Are you sure you want to delete?');";
        }
        /// <summary>
        /// Reloads the grid from the database through the DbConn field. It does not open or close
        /// the connection itself, so every caller in this class wraps it in OpenDB and CloseDB.
        /// </summary>
        public void BindData()
        {
            DataTable dt = new ClaimSettingsAdapter().GetMedTable(ref DbConn);
            // The grid gets the TrimDt copy of the table, so the values RowDataBound reads from
            // each DataRowView are those of the trimmed copy.
            gvClaimSetting.DataSource = dt.TrimDt();
            gvClaimSetting.DataBind();

        }
        #endregion

        #region gvMedSettings
        /// <summary>
        /// Runs once for each row during DataBind. For data rows it sets the visibility of the
        /// first cell's link button and fills the display labels and the edit dropdowns from the
        /// bound DataRowView. Each control is handled only if FindControl finds it, so the same
        /// code serves both normal rows and the row in edit mode.
        /// </summary>
        protected void gvClaimSetting_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {

                // While a row is being edited, only that row keeps its link button. For example,
                // with EditIndex 2, the button in row 2 stays visible and the buttons in rows 0, 1
                // and 3 are hidden. With EditIndex -1 the visibility is left as the grid set it.
                var button = (LinkButton)e.Row.Cells[0].Controls[0];
                if (gvClaimSetting.EditIndex > -1)
                {
                    button.Visible = gvClaimSetting.EditIndex == e.Row.RowIndex;
                }

                // The grid source is a DataTable, so each DataItem is a DataRowView. The null
                // check skips the labels and dropdowns when no data item is attached.
                var sendToManager = (DataRowView)e.Row.DataItem;
                if (sendToManager != null)
                {
                    // The stored method is trimmed and upper-cased before it is compared. A stored
                    // value of " c " becomes "C" and is shown as "Calendar Year", and "F" is shown
                    // as "Financial Year". Any other value leaves the label with its bound text.
                    var defaultMethod = sendToManager["METHOD"].ToString().Trim().ToUpper();
                    var lblMethod = e.Row.Cells[MethodCol].FindControl("lblMethod") as Label;
                    if (lblMethod != null)
                    {
                        if (defaultMethod.EqualsIgnoreCase("C"))
                        {
                            lblMethod.Text = "Calendar Year";
                        }
                        else if (defaultMethod.EqualsIgnoreCase("F"))
                        {
                            lblMethod.Text = "Financial Year";
                        }
                    }

                    //Methods in Edit Mode
                    var ddlMethod = e.Row.Cells[MethodCol].FindControl("ddlMethod") as DropDownList;
                    if (ddlMethod != null)
                    {
                        // The column is named "Method" here and "METHOD" above. DataTable looks up
                        // column names without regard to case when there is no exact match, so
                        // both names reach the same column. SelectByValue selects the dropdown
                        // item whose value equals the trimmed stored code.
                        ControlUtil.SelectByValue(ddlMethod, sendToManager["Method"].ToString().Trim());
                    }

                    //Approval Flow in Display Mode
                    var lblApprovalFlow = e.Row.Cells[ProcessMethodCol].FindControl("lblApprovalFlow") as Label;
                    // A new DataView is created for each row, so setting RowFilter narrows only
                    // this view and leaves the cached DtFlowGroup table untouched. The lookup
                    // label is found in the ProcessMethodCol cell.
                    DataView dv = new DataView(DtFlowGroup);

                    if (dv.Count > 0 && lblApprovalFlow != null)
                    {
                        // The filter matches the flow group ID exactly as text. For example, a
                        // FLOW_GROUP of " 12 " gives the filter ID='12', and the NAME of the first
                        // matching row is shown. If nothing matches, the label keeps its bound
                        // text.
                        dv.RowFilter = "ID='" + sendToManager["FLOW_GROUP"].ToString().Trim() + "'";
                        if (dv.Count > 0)
                            lblApprovalFlow.Text = dv[0].Row["NAME"].ToString();
                    }

                    //FlowGroup in Edit Mode
                    var ddlFlowGroup = e.Row.Cells[FlowGroupCol].FindControl("ddlFlowGroup") as DropDownList;

                    if (ddlFlowGroup != null)
                    {
                        // In edit mode this preselects the row's current flow group, so saving
                        // without touching the dropdown writes back the same value.
                        ControlUtil.SelectByValue(ddlFlowGroup, sendToManager["FLOW_GROUP"].ToString().Trim());
                    }

                    //Process Method in Display Mode
                    var lblProcessMethod = e.Row.Cells[ProcessMethodCol].FindControl("lblProcessMethod") as Label;
                    if (lblProcessMethod != null)
                    {
                        // The label's own bound text is the code to translate. The label shows
                        // whatever GetCodeDesc returns for that code from the process method
                        // table.
                        lblProcessMethod.Text = Helper.GetCodeDesc(DtProcessMethod, lblProcessMethod.Text);
                    }

                    //Process Method in Edit Mode
                    var ddlProcessMethod = e.Row.Cells[ProcessMethodCol].FindControl("ddlProcessMethod") as DropDownList;
                    if (ddlProcessMethod != null)
                    {
                        // Preselects the stored process method so that RowUpdating reads the
                        // current value unless the user changes it.
                        ControlUtil.SelectByValue(ddlProcessMethod, sendToManager["PROCESS_METHOD"].ToString().Trim());
                    }

                }
            }
        }



        #endregion

        #region DataGridView Event

        /// <summary>
        /// Deletes one setting. The ID is the first DataKeys value of the clicked row, trimmed and
        /// converted with ToInt32.
        /// </summary>
        protected void gvClaimSetting_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            //Get Setting Id
            var skillId = gvClaimSetting.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            //Create DataAdapter and Call Function
            var mgr = new ClaimSettingsAdapter();
            OpenDB();

            // The connection opened just above is shared by Delete and by the BindData that
            // follows, so both run on one open connection.
            if (mgr.Delete(ref DbConn, skillId.ToInt32()))
            {
                // Clearing EditIndex before the rebind means RowDataBound leaves all row buttons
                // as they are, and no row is left in edit mode after a delete.
                gvClaimSetting.EditIndex = -1;
                BindData();

                MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");

            }
            else
            {
                // The failure path closes the connection itself and returns, and the success path
                // closes it after the if block. The connection is closed exactly once on either
                // path.
                MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                CloseDB();
                return;
            }
            CloseDB();
        }



        /// <summary>
        /// Saves the row being edited. The three values come from that row's edit-template
        /// dropdowns, and the ID comes from the row's first DataKeys value.
        /// </summary>
        protected void gvClaimSetting_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            //Get Setting Id
            var skillId = gvClaimSetting.DataKeys[e.RowIndex].Values[0].ToString().Trim();

            //Find Controls
            var row = gvClaimSetting.Rows[e.RowIndex];
            OpenDB();
            // e.RowIndex is the row in edit mode, so its cells hold the edit-template dropdowns
            // rather than the display labels.
            var ddlFlowGroup = ((DropDownList)row.Cells[FlowGroupCol].FindControl("ddlFlowGroup"));
            var ddlMethod = ((DropDownList)row.Cells[MethodCol].FindControl("ddlMethod"));
            var ddlProcessMethod = ((DropDownList)row.Cells[ProcessMethodCol].FindControl("ddlProcessMethod"));

            //Collect Data and Update Into Database
            var mgr = new ClaimSettingsAdapter();
            // Each selected value is trimmed before it is stored, which matches the trimmed
            // comparisons RowDataBound uses when it preselects values on the next edit.
            var item = new ClaimSettingItem()
                           {
                               Flow_Group = ddlFlowGroup.SelectedValue.Trim(),
                               Method = ddlMethod.SelectedValue.Trim(),
                               Process_Method = ddlProcessMethod.SelectedValue.Trim(),
                               Id = skillId.ToInt32()
                           };
            if (mgr.Update(ref DbConn, item))
            {
                // Leaving edit mode and rebinding shows the saved values from the database instead
                // of the posted dropdowns.
                gvClaimSetting.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            }
            else
            {
                // On failure the row stays in edit mode, so the user's selections remain on screen
                // after the message.
                MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                CloseDB();
                return;
            }
            CloseDB();
        }

        /// <summary>
        /// Setting EditIndex to -1 and rebinding is what turns the edit templates back into display
        /// templates, which drops any unsaved dropdown changes.
        /// </summary>
        protected void gvClaimSetting_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvClaimSetting.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// The grid only shows the edit templates for the new row after a rebind. During that
        /// rebind RowDataBound hides the link buttons of every other row.
        /// </summary>
        protected void gvClaimSetting_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvClaimSetting.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }
        #endregion

        /// <summary>
        /// Deletes all claim settings in a single adapter call. It only runs after the client-side
        /// confirmation set in InitializeControl.
        /// </summary>
        protected void btnDeleteSetting_Click(object sender, EventArgs e)
        {
            OpenDB();
            if (new ClmMiscHelperAdapter().DeleteAllClaimSettings(ref DbConn))
            {
                // Redirecting to the same URL reloads the page as a fresh request, so Page_Load
                // binds the now-empty data from the database.
                Lorrerex.WebUtil.MsgBox.PromptAndRedirect(this, "All Setings have deleted succesfully.", Request.RawUrl);
            }
            else
            {
                // On failure the adapter's error text from DbConn.ErrMsg is shown to the user as
                // it stands.
                Lorrerex.WebUtil.MsgBox.MsgPrompt(this, DbConn.ErrMsg);
            }

            CloseDB();
        }

        /// <summary>
        /// Builds the export script. It starts with the variable declarations, then adds each
        /// section's text followed by a newline. The order of the calls below is the order of the
        /// sections in the file.
        /// </summary>
        protected void btnExport_Click(object sender, EventArgs e)
        {
            OpenDB();

            string sScript = GetSqlDeclarationVariable();


            // Database Type: 1-SQLSERVER, 3-MYSQL, 4-AZURE
            int dbType;
            // Maps the radio list value to a DatabaseType. "AZURE" and "MSSQL" have their own
            // cases, and any other value, including no selection, falls to MYSQL.
            switch (rblType.SelectedValue)
            {
                case "AZURE":
                    dbType = (int)DatabaseType.AZURE;
                    break;

                case "MSSQL":
                    dbType = (int)DatabaseType.SQLSERVER;
                    break;

                default:
                    dbType = (int)DatabaseType.MYSQL;
                    break;
            }

            // Every section is followed by a newline even when it is an empty string, so a section
            // with no data leaves a blank line in the file.
            sScript += GetClaimCodeSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetBenefitSchemeSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetAddSettingSqlScript(ref DbConn) + Environment.NewLine;
            // Sections that take dbType pass it to ClmMiscHelperAdapter. The others build the same
            // text whatever database type is chosen.
            sScript += GetEmpApprovalFlowSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetQueryTableSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetApprovalFlowGroupSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetApprovalFlowQuerySqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetDefaultFlowSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetEntitlementSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetSubClaimSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetCodeSetupSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetMiscSetupSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetCurrencySetupSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetGroupingFieldsSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetEmailAlertEventSqlScript(dbType) + Environment.NewLine;
            sScript += GetEmailHeaderSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetEmailStyleSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetEmailTemplateSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetEmailMappingSqlScript(dbType) + Environment.NewLine;
            sScript += GetEmailRouteSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetAllowanceTableSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetGlCstCodeSqlScript(ref DbConn) + Environment.NewLine;
            sScript += GetGlAcctCodeSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetGlTemplateSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetGlEmpVendorSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetEmailCcGroupSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetEmailCcDetailSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetEmailCcRouteSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetTravelExpSettingSqlScript(ref DbConn, dbType) + Environment.NewLine;
            sScript += GetPerDiemSqlScript(ref DbConn) + Environment.NewLine;


            // The connection is closed before the response is written because Response.End below
            // stops the rest of the page from running.
            CloseDB();

            // Sends the script as a file named script.txt. Clear removes any page output already
            // buffered, Content-Length is the encoded byte count, and End stops processing so the
            // page markup is never rendered after the file bytes.
            Byte[] bts = WriteToStream(sScript);
            // Output the script file
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=script.txt");
            HttpContext.Current.Response.AddHeader("Content-Length", bts.Length.ToString());
            HttpContext.Current.Response.ContentType = "text/plain";
            HttpContext.Current.Response.BinaryWrite(bts);
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// Encodes the script into a byte array. A StreamWriter built on a stream without an
        /// explicit encoding writes UTF-8 without a byte-order mark, and WriteLine adds one more
        /// newline at the end. Flush pushes the writer's buffered characters into the MemoryStream;
        /// without it ToArray could return an empty or partial array.
        /// </summary>
        public byte[] WriteToStream(string sScript)
        {
            //Create a stream for the file
            var stream = new System.IO.MemoryStream();

            //Create a StreamWriter from the stream
            System.IO.StreamWriter writer = new System.IO.StreamWriter(stream);
            //Write a line of text
            writer.WriteLine(sScript);
            //Flush the writer
            writer.Flush();
            stream.Seek(0, System.IO.SeekOrigin.Begin);

            return stream.ToArray();
        }


        /// <summary>
        /// Opening text of the export script. It comes straight from ClmMiscHelperAdapter and does
        /// not use the database connection.
        /// </summary>
        public string GetSqlDeclarationVariable()
        {
            return new ClmMiscHelperAdapter().GetSqlDeclarationVariable();
        }

        /// <summary>
        /// Reads the claim templates, maps the rows to ClmTemplateItem and passes them to the
        /// helper. A null or empty table gives an empty section.
        /// </summary>
        public string GetClaimCodeSqlScript(ref DbConnect dbConn)
        {
            ClaimTemplateAdapter templateAdapter = new ClaimTemplateAdapter();
            DataTable dt = templateAdapter.GetClaimTemplate(ref dbConn);
            string sScript = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                var templateItem = dt.ToCollection<ClmTemplateItem>().ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetClaimCodeSqlScript(ref dbConn, templateItem);
            }

            return sScript;
        }

        /// <summary>
        /// Reads benefit schemes with an empty filter argument and maps the rows to CodeItem before
        /// building the script. It returns an empty string when there are no rows.
        /// </summary>
        public string GetBenefitSchemeSqlScript(ref DbConnect dbConn)
        {
            BenefitSchemeAdapter benefitSchemeAdapter = new BenefitSchemeAdapter();
            DataTable dt = benefitSchemeAdapter.GetBenefitScheme(ref dbConn, "");
            string sScript = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                var item = dt.ToCollection<CodeItem>().ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetBenefitSchemeSqlScript(ref dbConn, item);
            }

            return sScript;
        }

        /// <summary>
        /// Approval flow groups come back from Open as an enumerable. The section is built only
        /// when at least one item exists.
        /// </summary>
        public string GetApprovalFlowGroupSqlScript(ref DbConnect dbConn)
        {
            ApprovalFlowGroupAdapter approvalFlowGroupAdapter = new ApprovalFlowGroupAdapter();
            string sScript = string.Empty;

            IEnumerable<ApprovalFlowGroupItem> item = approvalFlowGroupAdapter.Open(ref dbConn, "");
            if (item != null && item.Any())
            {
                var itemArray = item.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetFlowGroupSqlScript(ref dbConn, itemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Flow query items are read with an empty filter argument, and the section is left empty
        /// when none are returned.
        /// </summary>
        public string GetApprovalFlowQuerySqlScript(ref DbConnect dbConn)
        {
            FlowQueryAdapter flowQueryAdapter = new FlowQueryAdapter();
            string sScript = string.Empty;

            IEnumerable<FlowQueryItem> item = flowQueryAdapter.Open(ref dbConn, "");
            if (item != null && item.Any())
            {
                var itemArray = item.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetFlowQuerySqlScript(ref dbConn, itemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Builds the query table section from every item GetClmQueryItem returns. It returns an
        /// empty string when there are none.
        /// </summary>
        public string GetQueryTableSqlScript(ref DbConnect dbConn)
        {
            ClmQueryAdapter clmQueryAdapter = new ClmQueryAdapter();
            string sScript = string.Empty;

            IEnumerable<QueryTableItem> item = clmQueryAdapter.GetClmQueryItem(ref dbConn);
            if (item != null && item.Any())
            {
                var itemArray = item.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetClmQuerySqlScript(ref dbConn, itemArray);
            }

            return sScript;
        }

        /// <summary>
        /// The default flow section depends on dbType as well as on the rows read, so the choice
        /// made in btnExport_Click reaches this text.
        /// </summary>
        public string GetDefaultFlowSqlScript(ref DbConnect dbConn, int dbType)
        {
            DefaultFlowAdapter defaultFlowAdapter = new DefaultFlowAdapter();
            string sScript = string.Empty;

            IEnumerable<DefaultFlowItem> item = defaultFlowAdapter.GetDefaultFlowItem(ref dbConn);
            if (item != null && item.Any())
            {
                var itemArray = item.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetDefaultFlowSqlScript(ref dbConn, itemArray, dbType);
            }

            return sScript;
        }

        /// <summary>
        /// Passes three empty filter arguments to GetAddSetting, maps the rows to AddSettingItem
        /// and builds the script from them.
        /// </summary>
        public string GetAddSettingSqlScript(ref DbConnect dbConn)
        {
            AddSettingAdapter addSettingAdapter = new AddSettingAdapter();
            DataTable dt = addSettingAdapter.GetAddSetting(ref dbConn, "", "", "");
            string sScript = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                var item = dt.ToCollection<AddSettingItem>().ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetAddSettingSqlScript(ref dbConn, item);
            }

            return sScript;
        }

        /// <summary>
        /// Returns the helper's text directly when there are items, and an empty string otherwise.
        /// </summary>
        public string GetEmpApprovalFlowSqlScript(ref DbConnect dbConn, int dbType)
        {
            EmpApprovalFlowAdapter empApprovalFlowAdapter = new EmpApprovalFlowAdapter();
            IEnumerable<EmpApprovalFlowItem> item = empApprovalFlowAdapter.GetEmpApprovalFlow(ref dbConn);
            if (item != null && item.Any())
            {
                return Singleton<ClmMiscHelperAdapter>.Instance.GetEmpApprovalFlowSqlScript(ref dbConn, item.ToArray(), dbType);
            }

            return string.Empty;
        }

        /// <summary>
        /// Needs both medical schemes, read with the argument 0, and medical tables. If either list
        /// is null or empty, the whole section is empty, even when the other list has rows.
        /// </summary>
        public string GetEntitlementSqlScript(ref DbConnect dbConn)
        {
            BenefitSchemeAdapter benefitSchemeAdapter = new BenefitSchemeAdapter();
            string sScript = string.Empty;

            // Medical Entitlement
            IEnumerable<MedSchItem> medSchItem = benefitSchemeAdapter.GetMedSchItem(ref dbConn, 0);
            IEnumerable<MedTblItem> medTblItem = benefitSchemeAdapter.GetMedTblItem(ref dbConn);

            if (medSchItem != null && medSchItem.Any() && medTblItem != null && medTblItem.Any())
            {
                var medSchItemArray = medSchItem.ToArray();
                var medTblItemArray = medTblItem.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetEntitlementSqlScript(ref dbConn, medSchItemArray, medTblItemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Reads sub-claims with two null arguments and maps the rows to SubClaimItem. A null or
        /// empty table gives an empty section.
        /// </summary>
        public string GetSubClaimSqlScript(ref DbConnect dbConn)
        {
            SubClaimAdapter subClaimAdapter = new SubClaimAdapter();
            DataTable dt = subClaimAdapter.GetSubClaim(ref dbConn, null, null);
            string sScript = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                var item = dt.ToCollection<SubClaimItem>().ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetSubClaimSqlScript(ref dbConn, item);
            }

            return sScript;
        }

        /// <summary>
        /// Builds the code setup section from the code categories. It returns an empty string when
        /// there are none.
        /// </summary>
        public string GetCodeSetupSqlScript(ref DbConnect dbConn)
        {
            CodeSetupAdapter codeSetupAdapter = new CodeSetupAdapter();
            IEnumerable<CodeCategoryItem> item = codeSetupAdapter.GetCodeCategoryItem(ref dbConn);
            string sScript = string.Empty;
            if (item != null && item.Any())
            {
                var itemArray = item.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetCodeSetupSqlScript(ref dbConn, itemArray);
            }

            return sScript;
        }

        /// <summary>
        /// A single ClmMiscHelperAdapter instance both reads the misc setup table and builds its
        /// script, and the DataTable is passed as is, without being mapped to items.
        /// </summary>
        public string GetMiscSetupSqlScript(ref DbConnect dbConn)
        {
            ClmMiscHelperAdapter clmHelper = new ClmMiscHelperAdapter();
            DataTable dt = clmHelper.GetMiscSetupItem(ref dbConn);
            string sScript = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                sScript = clmHelper.GetMiscSetupSqlScript(ref dbConn, dt);
            }

            return sScript;
        }

        /// <summary>
        /// Needs both currency codes and currency items. If either is missing or empty, the section
        /// is empty.
        /// </summary>
        public string GetCurrencySetupSqlScript(ref DbConnect dbConn)
        {
            CurrencyAdapter currencyAdapter = new CurrencyAdapter();
            string sScript = string.Empty;

            IEnumerable<CurrencyCodeItem> currencyCodeItem = currencyAdapter.GetAllCurrencyCode(ref dbConn);
            IEnumerable<CurrencyItem> currencyItem = currencyAdapter.GetAllCurrencyItem(ref dbConn);

            if (currencyCodeItem != null && currencyCodeItem.Any() && currencyItem != null && currencyItem.Any())
            {
                var currCodeArray = currencyCodeItem.ToArray();
                var currItemArray = currencyItem.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetCurrencySetupSqlScript(ref dbConn, currCodeArray, currItemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Requires both grouping fields and their columns. The helper gets only dbType and the two
        /// arrays, not the connection.
        /// </summary>
        public string GetGroupingFieldsSqlScript(ref DbConnect dbConn, int dbType)
        {
            GroupFieldAdapter groupFieldAdapter = new GroupFieldAdapter();
            string sScript = string.Empty;

            IEnumerable<GroupFieldItem> gfItem = groupFieldAdapter.GetGroupField(ref dbConn);
            IEnumerable<GroupFieldColItem> gfColItem = groupFieldAdapter.GetGroupFieldColumn(ref dbConn);

            if (gfItem != null && gfItem.Any() && gfColItem != null && gfColItem.Any())
            {
                var gfItemArray = gfItem.ToArray();
                var gfColItemArray = gfColItem.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetGroupFieldSetupSqlScript(dbType, gfItemArray, gfColItemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Built only from dbType, with no rows read from the database.
        /// </summary>
        public string GetEmailAlertEventSqlScript(int dbType)
        {
            return Singleton<ClmMiscHelperAdapter>.Instance.GetEmailAlertEventSqlScript(dbType);
        }

        /// <summary>
        /// Email header section. Column items are fetched for every header's ID, and nothing is
        /// written if no header has columns.
        /// </summary>
        public string GetEmailHeaderSqlScript(ref DbConnect dbConn, int dbType)
        {
            EmailHeaderSetupAdapter emailHeaderSetupAdapter = new EmailHeaderSetupAdapter();
            EmailHeaderColumnAdapter emailHeaderColumnAdapter = new EmailHeaderColumnAdapter();
            string sScript = string.Empty;

            // For every header, the column items are fetched with that header's iHeaderID and
            // gathered into one list. A null result is skipped. For example, three headers
            // returning 2 columns, null and 2 columns give a list of 4 columns, and the script is
            // built from all three headers and those 4 columns.
            IEnumerable<EmailHeaderItem> emailHeaderItem = emailHeaderSetupAdapter.GetEmailHeaderItem(ref dbConn, 0);
            if (emailHeaderItem != null && emailHeaderItem.Any())
            {
                List<EmailHeaderColumnItem> emailHeaderColList = new List<EmailHeaderColumnItem>();
                foreach (EmailHeaderItem header in emailHeaderItem)
                {
                    IEnumerable<EmailHeaderColumnItem> headerCols = emailHeaderColumnAdapter.GetEmailHeaderColItem(ref dbConn, header.iHeaderID);
                    if (headerCols != null)
                    {
                        emailHeaderColList.AddRange(headerCols);
                    }
                }
                IEnumerable<EmailHeaderColumnItem> emailHeaderColItem = emailHeaderColList;

                if (emailHeaderColItem != null && emailHeaderColItem.Any())
                {
                    var emailHeaderItemArray = emailHeaderItem.ToArray();
                    var emailHeaderColItemArray = emailHeaderColItem.ToArray();

                    sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetEmailSetupSqlScript(dbType, emailHeaderItemArray, emailHeaderColItemArray);
                }
            }

            return sScript;
        }

        /// <summary>
        /// Passes the whole email style table, with dbType, to the helper whenever it has at least
        /// one row.
        /// </summary>
        public string GetEmailStyleSqlScript(ref DbConnect dbConn, int dbType)
        {
            EmailStyleAdapter emailStyleAdapter = new EmailStyleAdapter();
            string sScript = string.Empty;

            DataTable dt = emailStyleAdapter.GetAllEmailStyle(ref dbConn);
            if (dt != null && dt.Rows.Count > 0)
            {
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetEmailStyleSqlScript(dbType, dt);
            }


            return sScript;
        }

        /// <summary>
        /// Display columns are read only after email templates are found, with 0 passed to both
        /// reads. Both lists must be non-empty for the section to be built.
        /// </summary>
        public string GetEmailTemplateSqlScript(ref DbConnect dbConn, int dbType)
        {
            EmailTemplateAdapter emailTemplateAdapter = new EmailTemplateAdapter();
            EmailDisplayColumnAdapter emailDisplayColumnAdapter = new EmailDisplayColumnAdapter();
            string sScript = string.Empty;

            IEnumerable<EmailTemplateItem> emailTempItem = emailTemplateAdapter.GetEmailTemplateItem(ref dbConn, 0);
            if (emailTempItem != null && emailTempItem.Any())
            {
                IEnumerable<EmailDisplayColItem> emailDisplayColItem = emailDisplayColumnAdapter.GetEmailDisplayColItem(ref dbConn, 0);

                if (emailDisplayColItem != null && emailDisplayColItem.Any())
                {
                    var emailTempItemArray = emailTempItem.ToArray();
                    var emailDisplayColItemArray = emailDisplayColItem.ToArray();

                    sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetEmailTemplateSqlScript(dbType, emailTempItemArray, emailDisplayColItemArray);
                }
            }

            return sScript;
        }

        /// <summary>
        /// Built only from dbType; no rows are read from the database.
        /// </summary>
        public string GetEmailMappingSqlScript(int dbType)
        {
            return Singleton<ClmMiscHelperAdapter>.Instance.GetEmailMappingSqlScript(dbType);
        }

        /// <summary>
        /// Builds the email route section from every route item. It returns an empty string when
        /// there are none.
        /// </summary>
        public string GetEmailRouteSqlScript(ref DbConnect dbConn)
        {
            EmailRouteAdapter emailRouteAdapter = new EmailRouteAdapter();
            string sScript = string.Empty;

            IEnumerable<EmailRouteItem> emailRouteItem = emailRouteAdapter.GetAllEmailRouteItem(ref dbConn);
            if (emailRouteItem != null && emailRouteItem.Any())
            {
                var emailRouteItemArray = emailRouteItem.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetEmailRouteSqlScript(ref dbConn, emailRouteItemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Reads allowances with a default Parameter, maps the rows to AllowanceItem and builds the
        /// job-level allowance script. An empty table gives an empty string.
        /// </summary>
        public string GetAllowanceTableSqlScript(ref DbConnect dbConn, int dbType)
        {
            AllowJobLevelAdapter allowJobLevelAdapter = new AllowJobLevelAdapter();
            AllowJobLevelAdapter.Parameter parameter = new AllowJobLevelAdapter.Parameter();
            string sScript = string.Empty;

            DataTable dt = allowJobLevelAdapter.GetAllowance(ref dbConn, parameter);
            if (dt != null && dt.Rows.Count > 0)
            {
                IEnumerable<AllowanceItem> allowItem = dt.ToCollection<AllowanceItem>();
                if (allowItem != null && allowItem.Any())
                {
                    var allowItemArray = allowItem.ToArray();

                    sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetJobLevelAllowanceSqlScript(dbType, allowItemArray);
                }
                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Builds the cost code section from every item GetAllGlCst returns. It returns an empty
        /// string when there are none.
        /// </summary>
        public string GetGlCstCodeSqlScript(ref DbConnect dbConn)
        {
            GLCSTCodeSetupAdapter glCstAdapter = new GLCSTCodeSetupAdapter();
            string sScript = string.Empty;

            IEnumerable<GLCSTCodeItem> glcstItem = glCstAdapter.GetAllGlCst(ref dbConn);
            if (glcstItem != null && glcstItem.Any())
            {
                var glcstItemArray = glcstItem.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetGlCstCodeSqlScript(ref dbConn, glcstItemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Reads account code mappings with an empty filter argument and builds the section for the
        /// chosen dbType.
        /// </summary>
        public string GetGlAcctCodeSqlScript(ref DbConnect dbConn, int dbType)
        {
            GLAcctCodeAdapter glAcctCodeAdapter = new GLAcctCodeAdapter();
            string sScript = string.Empty;

            IEnumerable<GLMappingItem> glAcctCodeItem = glAcctCodeAdapter.GetGLAccCode(ref dbConn, "");
            if (glAcctCodeItem != null && glAcctCodeItem.Any())
            {
                var glAcctCodeItemArray = glAcctCodeItem.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetGlAcctCodeSqlScript(dbType, glAcctCodeItemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Open fills a table named "dtTemplate" inside dbConn.dbDataSet and reports success. The
        /// same name is used to read the table back, so the two strings must match. If Open fails,
        /// the section is empty.
        /// </summary>
        public string GetGlTemplateSqlScript(ref DbConnect dbConn, int dbType)
        {
            ClmGLTemplateAdapter glTempAdapter = new ClmGLTemplateAdapter();
            ClmGLTemplateAdapter.Parameter parameter = new ClmGLTemplateAdapter.Parameter();
            string sScript = string.Empty;

            if (!glTempAdapter.Open(ref dbConn, "dtTemplate", parameter))
            {
                return string.Empty;
            }

            // A missing or empty table gives null items, so the check below leaves the section
            // empty.
            DataTable dt = dbConn.dbDataSet.Tables["dtTemplate"];
            var items = (dt != null && dt.Rows.Count > 0)
                     ? dt.ToCollection<ClmGLTemplate>() : null;

            if (items != null && items.Any())
            {
                var itemArray = items.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetGlTemplateSqlScript(dbType, itemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Follows the same Open pattern with the table name "dtEmpVendor". The rows are mapped to
        /// ClmGlEmpMappingItem before the script is built.
        /// </summary>
        public string GetGlEmpVendorSqlScript(ref DbConnect dbConn, int dbType)
        {
            ClmGlEmpVendorAdapter glEmpVendorAdapter = new ClmGlEmpVendorAdapter();
            ClmGlEmpVendorAdapter.Parameter parameter = new ClmGlEmpVendorAdapter.Parameter();
            string sScript = string.Empty;

            if (!glEmpVendorAdapter.Open(ref dbConn, "dtEmpVendor", parameter))
            {
                return string.Empty;
            }

            DataTable dt = dbConn.dbDataSet.Tables["dtEmpVendor"];
            var items = (dt != null && dt.Rows.Count > 0)
                     ? dt.ToCollection<ClmGlEmpMappingItem>() : null;

            if (items != null && items.Any())
            {
                var itemArray = items.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetEmpVendorSqlScript(dbType, itemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Reads email CC groups with two empty filter arguments and builds the section for the
        /// chosen dbType.
        /// </summary>
        public string GetEmailCcGroupSqlScript(ref DbConnect dbConn, int dbType)
        {
            string sScript = string.Empty;

            EmailCCGroupSetupAdapter emailCcGrpAdapter = new EmailCCGroupSetupAdapter();
            var items = emailCcGrpAdapter.GetEmailCcGroup(ref dbConn, "", "");
            if (items != null && items.Any())
            {
                var itemArray = items.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetEmailCcGroupSqlScript(dbType, itemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Builds the CC group detail section from every detail item. It returns an empty string
        /// when there are none.
        /// </summary>
        public string GetEmailCcDetailSqlScript(ref DbConnect dbConn, int dbType)
        {
            string sScript = string.Empty;

            EmailCCGroupDetailAdapter emailCcGrpDetailAdapter = new EmailCCGroupDetailAdapter();
            var items = emailCcGrpDetailAdapter.GetAllEmailCcGroupDetail(ref dbConn);
            if (items != null && items.Any())
            {
                var itemArray = items.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetEmailCcGroupDetailSqlScript(dbType, itemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Reads CC routes with a default Parameter and builds the section from whatever comes
        /// back.
        /// </summary>
        public string GetEmailCcRouteSqlScript(ref DbConnect dbConn, int dbType)
        {
            string sScript = string.Empty;

            EmailCcRouteAdapter emailCcRouteAdapter = new EmailCcRouteAdapter();
            EmailCcRouteAdapter.Parameter parameter = new EmailCcRouteAdapter.Parameter();

            var items = emailCcRouteAdapter.GetEmailCcRoute(ref dbConn, parameter);
            if (items != null && items.Any())
            {
                var itemArray = items.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetEmailCcRouteSqlScript(dbType, itemArray);
            }

            return sScript;
        }

        /// <summary>
        /// Uses the Open pattern with the table name "dtTravelExpSetting". A failed Open or an
        /// empty table gives an empty section.
        /// </summary>
        public string GetTravelExpSettingSqlScript(ref DbConnect dbConn, int dbType)
        {
            string sScript = string.Empty;

            ClmTravelExpSettingAdapter travelAdapter = new ClmTravelExpSettingAdapter();
            ClmTravelExpSettingAdapter.Parameter parameter = new ClmTravelExpSettingAdapter.Parameter();

            if (!travelAdapter.Open(ref dbConn, "dtTravelExpSetting", parameter))
            {
                return string.Empty;
            }

            DataTable dt = dbConn.dbDataSet.Tables["dtTravelExpSetting"];
            if (dt != null && dt.Rows.Count > 0)
            {
                var items = dt.ToCollection<ClmTravelExpSettingItem>();
                if (items != null && items.Any())
                {
                    var itemArray = items.ToArray();
                    sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetTravelExpSettingSqlScript(dbType, itemArray);
                }
                return sScript;
            }

            return string.Empty;
        }

        /// <summary>
        /// Last section of the export. It builds the per diem script from every item GetAllPerDiem
        /// returns, or returns an empty string when there are none.
        /// </summary>
        public string GetPerDiemSqlScript(ref DbConnect dbConn)
        {
            string sScript = string.Empty;

            ClmPerDiemAdapter perDiemAdapter = new ClmPerDiemAdapter();
            var items = perDiemAdapter.GetAllPerDiem(ref dbConn);
            if (items != null && items.Any())
            {
                var itemArray = items.ToArray();
                sScript = Singleton<ClmMiscHelperAdapter>.Instance.GetPerDiemSqlScript(ref dbConn, itemArray);
            }

            return sScript;
        }
    }
}
