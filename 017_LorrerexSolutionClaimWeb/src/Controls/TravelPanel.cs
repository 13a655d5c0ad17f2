/*
 * Renders the detail lines of a claim as an HTML grid inside a panel and writes the edited values
 * back to the MEDICAL or TRV_TRANS_DTL table. Initialize loads the field template, binds a data
 * adapter to the detail table and builds the grid. The expense list kept in ViewState
 * (ExpenseTable) and the adapter's first table (TableSource) are both sorted and paired by
 * position, so the nth expense row drives the nth grid row and the nth detail row. UpdateData and
 * SaveData read the controls back through that pairing; SaveData also checks required fields,
 * audits, lets BeforeUpdate veto the write and rebuilds the grid. The delete buttons and AddNewRow
 * save first, change both tables, then rebuild through Initialize and ReBindValue, so Initialize
 * must run before any of them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using RC = Lorrerex.Solution.Claim.Core.Resource.Variable;

namespace Lorrerex.Solution.Claim.Web.Controls
{
    #region Travel

    /// <summary>
    /// Keeps state across postbacks only through ViewState: the expense list under VsExpense and
    /// queued additions under SessionToAdd. Every other property is a plain auto-property, so the
    /// page must set it again on each request before calling Initialize.
    /// </summary>
    public sealed class TravelPanel : Panel
    {
        #region Property

        /// <summary>
        /// SaveData calls this with the whole detail table and the action name; returning false
        /// stops the database write, marks the panel invalid and shows RC.ErrorMessage.
        /// </summary>
        public delegate bool BeforeUpdateHandler(DataTable dt, string action = null);

        /// <summary>
        /// Never called by the panel itself; it is handed to ControlHelper.GetControl for every
        /// field control built in LoadLayoutTemplate.
        /// </summary>
        public delegate DataView GetListDelegate(string category, string claimCode,
            Dictionary<string, object> parameters);

        /// <summary>
        /// Stored as ToSetControlStatus and passed to ControlHelper.GetControl together with the
        /// other delegates.
        /// </summary>
        public delegate bool SetControlStatusDelegate(string claimCode, string subClaim,
            string columnName);
        
        public BeforeUpdateHandler BeforeUpdate;
        public GetListDelegate ToGetList;
        public SetControlStatusDelegate ToSetControlStatus;
        /// <summary>
        /// Set up by DataAdapter_Initialize; its DS.Tables[0] is TableSource, the detail rows that
        /// every grid row writes into.
        /// </summary>
        public IAdapter DataAdapter;

        public Actor Actor { get; set; }
        public DbToken DbToken { get; set; }
        public DbConnect DbConnect { get; set; }
        public ClaimToken ClaimToken { get; set; }
        public SignInToken SignInToken { get; set; }
        public CredentialToken Credential { get; set; }
        public Delegate TravelRequestUi { get; set; }
        public Delegate Expression { get; set; }
        public string EmpNo { get; set; }
        public string SupNo { get; set; }
        public string TransNo { get; set; }
        public string ClaimCode { get; set; }
        public string SubClaim { get; set; }
        public string Condition { get; set; }
        public string TableName { get; set; }
        public string TemplateName { get; set; }
        public string ReasonAmendment { get; set; }
        public string TransNoRequest { get; set; }
        public string ToBeAddedExpenseCode { get; set; }
        public string DefaultSingaporeCountryCode { get; set; }
        /// <summary>
        /// Fixed module key handed to ControlHelper.GetColumns when the select column list is
        /// built.
        /// </summary>
        public string ModuleName
        {
            get { return "Travel"; }
        }

        /// <summary>
        /// Multiplier for the offset AddRow adds to each new REC_ID. It grows by one per added row,
        /// so rows added by one panel instance get different IDs even when CreateRecordId returns
        /// the same value twice.
        /// </summary>
        public int DummyCount { get; set; }
        public List<int> RecordIds { get; set; }

        public bool IsTravelExpense { get; set; }
        public bool IsTravelRequestDetail { get; set; }
        /// <summary>
        /// Starts true; SetFalseValue and a vetoed BeforeUpdate set it to false, and nothing here
        /// sets it back. AddNewRow and the delete handler stop once it is false.
        /// </summary>
        public bool IsValid { get; set; } = true;
        /// <summary>
        /// True only around the Initialize call in AddNewRow, so LoadLayoutTemplate removes the old
        /// grid and CheckSessionData adds the requested expense row.
        /// </summary>
        private bool IsNew { get; set; }
        /// <summary>
        /// Set by the delete handler so the following LoadLayoutTemplate removes the current grid
        /// before it adds the new one.
        /// </summary>
        private bool Reload { get; set; }
        public DataTable TemplateTable { get; set; }
        public DataTable SubClaimTable { get; set; }
        public DataTable OriginExpenseTable { get; set; }
		/// <summary>
		/// Usable only after DataAdapter_Initialize has set the adapter. Its DefaultView is
		/// resorted by SortDataInAdapter and indexed by grid row position.
		/// </summary>
		public DataTable TableSource
        {
            get { return DataAdapter.DS.Tables[0]; }
        }

        private DataTable _expenseTable;
        /// <summary>
        /// Stored in ViewState under VsExpense so the expense list survives postbacks. The getter
        /// reads ViewState only, so it returns whatever table was last assigned, or null before the
        /// first assignment.
        /// </summary>
        public DataTable ExpenseTable
		{
		    get { return (DataTable) ViewState["VsExpense"]; }
		    set
		    {
		        _expenseTable =value;
                if (ViewState["VsExpense"] == null) ViewState.Add("VsExpense", _expenseTable);
                else ViewState["VsExpense"] = _expenseTable;
		    }
		}

        #endregion

        #region Function

        /// <summary>
        /// Prepares the adapter that loads and saves the detail rows. It opens a connection when
        /// none exists, lets BaseHandler adjust the connection and adapter for the database type,
        /// loads the template named by TemplateName, and builds a select over the template's
        /// columns.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            if (DbConnect == null || DbConnect.dbConn == null)
            {
                OpenConn();
            }

            // SwitchDbType receives the connection and adapter by ref, so DataAdapter is used only
            // after this call.
            if (DbConnect != null)
                new BaseHandler(Credential).SwitchDbType(ref DbConnect.dbConn, ref DataAdapter, DbToken);
             
            TemplateTable = TemplateUtil.GetTemplateTable(TemplateName);
            TableInfo tableInfo = new TableInfo
            {
                TableName = IsTravelExpense ? "MEDICAL" : "TRV_TRANS_DTL",
                Columns = ControlHelper.GetColumns(TemplateTable, true, ModuleName, false, IsTravelRequestDetail).ToArray(),
                PrimaryColumns = new[] { "TRANS_NO", "REC_ID" }
            };

            // SORT_NO is appended when the template lacks it, because the select orders by it, the
            // grid sorts on it, and UpdateData and SaveData fill it. For example, columns
            // {SUBCODE, AMOUNT} become {SUBCODE, AMOUNT, SORT_NO}.
            if (!tableInfo.Columns.Contains("SORT_NO"))
            {
                Array.Resize(ref tableInfo.Columns, tableInfo.Columns.Length + 1);
                tableInfo.Columns[tableInfo.Columns.Length - 1] = "SORT_NO";
            }

            // Condition is passed as the select's filter, and rows come back ordered by SORT_NO,
            // then REC_ID.
            DataAdapter.SetAdapter(DataUtil.GetSelectCommand(tableInfo.Columns, tableInfo.TableName, Condition, "SORT_NO,REC_ID", false), tableInfo);
        }

        /// <summary>
        /// Releases the database connection through Dispose(true) when the panel unloads at the end
        /// of the request.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            Dispose(true);
        }

        /// <summary>
        /// Copies the values currently in the grid's controls into TableSource without validating
        /// or saving. It has an event handler signature so it can be wired to a control event. Grid
        /// row j maps to expense row j-1 and detail row j-1 of the sorted views, because row 0 is
        /// the header.
        /// </summary>
        public void UpdateData(object sender, EventArgs e)
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                DataView dvData = TableSource.DefaultView;
                // A fresh view sorted the same way as in LoadLayoutTemplate, so index j-1 picks
                // the expense row that built grid row j.
                DataView dvTravelSetting = new DataView(ExpenseTable);
                SortTravelSetting(dvTravelSetting);

                DataView dv = TemplateTable.DefaultView;
                // Only template rows with ViewFolder true have cells in the grid. The filter is
                // set on the template's shared DefaultView.
                dv.RowFilter = "ViewFolder='True'";

                if (dv.Count > 0)
                {
                    List<ControlPropertiesItem> items = dv.ToTable().ToCollection<ControlPropertiesItem>(false, true).ToList();
                    // Reorders the items exactly as LoadLayoutTemplate did, so items[i] is the
                    // template entry for the i-th field cell of a row.
                    ProcessTemplateWithRunningNo(ref items);
                    HtmlTable htmlTable = (HtmlTable)Controls[0];

                    if (htmlTable.HasControls())
                    {
                        // The loop runs over expense rows, not detail rows, so TableSource must
                        // hold at least as many rows as ExpenseTable, in the same sorted order.
                        for (int j = 1; j < dvTravelSetting.Count + 1; j++)
                        {
                            HtmlTableRow row = htmlTable.Rows[j];
                            if (row.HasControls())
                            {
                                int i = 0;
                                foreach (HtmlTableCell cellData in row.Cells)
                                {
                                    Object objData = new Object();
                                    // The delete button cell has no template entry, so i is not
                                    // advanced for it.
                                    if (cellData.Controls[0] is ImageButton)
                                    {
                                    }
                                    else if (items[i].FieldType.Equals("Expense"))
                                    {
                                        // Expense columns show a label rather than an input, so
                                        // the value comes from the paired expense row's SUB_CLAIM
                                        // instead of the control.
                                        dvData[j - 1][items[i].FieldName] = dvTravelSetting[j - 1].Row["SUB_CLAIM"];
                                        i++;
                                    }
                                    else
                                    {
                                        // A cell whose first control is a LiteralControl is
                                        // skipped, and i is left unchanged.
                                        if (cellData.Controls[0] is LiteralControl)
                                        {
                                            continue;
                                        }
                                        // Reads the control's value into objData. The final false
                                        // is the only argument that differs from the matching call
                                        // in SaveData.
                                        ControlHelper.SetGetControlValue(j, EmpNo, ClaimCode, SignInToken, ClaimToken, items[i], cellData, ref objData, null, "", 0, 0, false);
                                        // ReadOnly fields are read but not written back. Empty or
                                        // whitespace values are stored as DBNull, so a control
                                        // holding " " clears the column.
                                        if (!items[i].FieldType.Equals("ReadOnly"))
                                            dvData[j - 1][items[i].FieldName] = objData != null && !string.IsNullOrEmpty(objData.ToTrim()) ? objData : DBNull.Value;
                                        i++;

                                        // A row without a sort position gets one from
                                        // GetRecordIdOrder using its SUBCODE and the expense list,
                                        // or DBNull when that returns null.
                                        if (string.IsNullOrEmpty(dvData[j - 1]["SORT_NO"].ToTrim()))
                                            dvData[j - 1]["SORT_NO"] = DataUtil.GetRecordIdOrder(dvData[j - 1]["SUBCODE"].ToTrim(), ExpenseTable) ?? (object)DBNull.Value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the grid back like UpdateData, then for travel expenses checks required fields,
        /// audits, lets BeforeUpdate veto, writes through the adapter and rebuilds the grid. This
        /// class passes ADDROW and DELETE; only UPDATE or SUBMIT turn on the required-field checks.
        /// </summary>
        public void SaveData(string action)
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                DataView dvData = TableSource.DefaultView;
                DataView dvTravelSetting = new DataView(ExpenseTable);
                // Group field setup for the travel expense code. Its IS_REQUIRED flags per
                // SUB_CLAIM and FIELD can make a field required even when the template does not.
                DataTable dtExpense = new GroupFieldManager(Credential).GetGroupField(ClaimToken.TravelExpenseCode);

                SortTravelSetting(dvTravelSetting);

                DataView dv = TemplateTable.DefaultView;
                dv.RowFilter = "ViewFolder='True'";

                if (dv.Count > 0)
                {
                    List<ControlPropertiesItem> items = dv.ToTable().ToCollection<ControlPropertiesItem>(false, true).ToList();
                    ProcessTemplateWithRunningNo(ref items);
                    HtmlTable htmlTable = (HtmlTable)Controls[0];
                    if (htmlTable.HasControls())
                    {
                        // Same row and cell pairing as UpdateData; only the last argument to
                        // SetGetControlValue differs.
                        for (int j = 1; j < dvTravelSetting.Count + 1; j++)
                        {
                            HtmlTableRow row = htmlTable.Rows[j];
                            if (row.HasControls())
                            {
                                int i = 0;
                                foreach (HtmlTableCell cellData in row.Cells)
                                {
                                    Object objData = new Object();
                                    if (cellData.Controls[0] is ImageButton)
                                    {
                                    }
                                    else if (items[i].FieldType.Equals("Expense"))
                                    {
                                        dvData[j - 1][items[i].FieldName] = dvTravelSetting[j - 1].Row["SUB_CLAIM"];
                                        i++;
                                    }
                                    else
                                    {
                                        if (cellData.Controls[0] is LiteralControl)
                                        {
                                            continue;
                                        }
                                        ControlHelper.SetGetControlValue(j, EmpNo, ClaimCode, SignInToken, ClaimToken, items[i], cellData, ref objData, null, "", 0, 0, true);
                                        if (!items[i].FieldType.Equals("ReadOnly"))
                                            dvData[j - 1][items[i].FieldName] = objData != null && !string.IsNullOrEmpty(objData.ToTrim()) ? objData : DBNull.Value;
                                        i++;

                                        if (string.IsNullOrEmpty(dvData[j - 1]["SORT_NO"].ToTrim()))
                                            dvData[j - 1]["SORT_NO"] = DataUtil.GetRecordIdOrder(dvData[j - 1]["SUBCODE"].ToTrim(), ExpenseTable) ?? (object)DBNull.Value;
                                    }
                                }
                            }
                        }
                    }

                    // For travel expenses, each detail row is first classed as blank or filled, so
                    // rows the user left untouched do not block a save.
                    if (IsTravelExpense)
                    {
                        // dt lists the visible template rows in template order; UseField names the
                        // detail column each check reads.
                        DataTable dt = dv.ToTable();
                        for (int j = 0; j < dvData.Count; j++)
                        {
                            bool isAllEmpty = true;
                            
                            foreach (DataRow dr in dt.Rows)
                            {
                                string fieldName = dr["UseField"].ToTrim();
                                string fieldType = dr["FieldType"].ToTrim();
                                string expression = dr["Expression"].ToTrim();
                                string defaultValue = dr["DefaultValue"].ToTrim();

                                // SUBCODE is set from the expense list rather than typed, so it
                                // never marks a row as filled.
                                if (fieldName.Equals("SUBCODE"))
                                {
                                    continue;
                                }
                                
                                if (!string.IsNullOrEmpty(dvData[j][fieldName].ToTrim()))
                                {
                                    // A dollar field counts as input only when it is above zero,
                                    // so 0.00 leaves the row blank.
                                    if (IsDollar(fieldType))
                                    {
                                        if (dvData[j][fieldName].ToDouble() > 0)
                                            isAllEmpty = false;
                                        continue;
                                    }

                                    // Read-only values, MEDICAL_DATE, running numbers, and fields
                                    // with a template Expression or DefaultValue do not count as
                                    // user input.
                                    if (IsReadOnly(fieldType) || fieldName.Equals("MEDICAL_DATE") || IsAutoRunningNumber(fieldType))
                                    {
                                        continue;
                                    }

                                    if (!string.IsNullOrEmpty(expression))
                                    {
                                        continue;
                                    }

                                    if (!string.IsNullOrEmpty(defaultValue))
                                    {
                                        continue;
                                    }

                                    isAllEmpty = false;
                                }
                            }

                            // Required checks run only for filled rows on UPDATE or SUBMIT. For
                            // example, a row holding only a MEDICAL_DATE on UPDATE stays blank and
                            // goes to the else branch.
                            if (!isAllEmpty && (action.Equals("UPDATE") || action.Equals("SUBMIT")))
                            {
                                foreach (DataRow dr in dt.Rows)
                                {
                                    string fieldName = dr["UseField"].ToTrim();
                                    string fieldType = dr["FieldType"].ToTrim();
                                    string headerText = dr["HeaderText"].ToTrim();
                                    bool isRequired = dr["Required"].ToString().Equals("True");
                                   
                                    // Looks up this row's sub-claim and field in the group setup.
                                    // A match with IS_REQUIRED true makes the field required even
                                    // when the template's Required is False.
                                    DataView dvExpense = new DataView(dtExpense){RowFilter = "SUB_CLAIM='"+dvData[j]["SUBCODE"].ToTrim()+"' and FIELD='"+ fieldName +"'"};
                                    isRequired = (dvExpense.Count > 0 && dvExpense[0]["IS_REQUIRED"].ToBoolean()) || isRequired;

                                    switch ((ControlMode)Enum.Parse(typeof(ControlMode), fieldType, true))
                                    {
                                        case ControlMode.Dollar:
                                            // A required dollar field must be nonzero. The first
                                            // failure prompts with the field's header and returns,
                                            // which skips the audit, the update and the rebuild.
                                            if (dvData[j][fieldName].ToDouble() == 0 & isRequired)
                                            {
                                                SetFalseValue(headerText);
                                                return;
                                            }

                                            break;
                                        default:
                                            switch ((ControlMode)Enum.Parse(typeof (ControlMode), fieldType, true))
                                            {
                                                // ReadOnly fields are exempt from the required
                                                // check.
                                                case ControlMode.ReadOnly:
                                                    continue;
                                                default:
                                                    // An empty required field fails the save, except
                                                    // MEDICAL_DATE, which is exempt here.
                                                    if (string.IsNullOrEmpty(dvData[j][fieldName].ToTrim()) && !fieldName.Equals("MEDICAL_DATE"))
                                                    {
                                                        if (isRequired)
                                                        {
                                                            SetFalseValue(headerText);
                                                            return;
                                                        }
                                                    }
                                                    break;
                                            }
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // Blank rows, and every row when the action is not UPDATE or
                                // SUBMIT, have their REC_ID appended to RC.RecordIds, which is
                                // created when it is null. For example, two blank rows with REC_ID
                                // 101 and 102 append "101" and "102".
                                List<string> recordIds = RC.RecordIds ?? new List<string>();
                                recordIds.Add(dvData[j]["REC_ID"].ToTrim());

                                RC.RecordIds = recordIds;
                            }
                        }
                    }

                    // Audits the whole detail table against the template before the write, passing
                    // row index 0.
                    string sTable = IsTravelRequestDetail? "TRV_TRANS_DTL" : "MEDICAL";
                    new BaseHandler(Credential).AuditForUpdate(SignInToken, TableSource, TemplateTable, Actor.Role, sTable, 0);
                    // A non-empty amendment reason is stamped onto every detail row.
                    if (!string.IsNullOrEmpty(ReasonAmendment))
                    {
                        DataTable dtAmendment = TableSource;
                        foreach (DataRow drAmendment in dtAmendment.Rows)
                        {
                            drAmendment["REASON_AMENDMENT"] = ReasonAmendment;
                        } 
                    } 
                    string sRecId = "";
                    // For ADDROW, this remembers the REC_ID of the last row with an empty EMPCODE.
                    // AddRow never sets EMPCODE, so that picks out the row it created.
                    if (action== "ADDROW")
                    {
                        foreach (DataRow drAmendment in TableSource.Rows)
                        {
                            if (string.IsNullOrEmpty(drAmendment["EMPCODE"].ToTrim()))
                            {
                                sRecId = drAmendment["REC_ID"].ToTrim();
                            }
                        }
                    }
                    // BeforeUpdate must already be set, which Initialize does. Returning false
                    // leaves the database unchanged, marks the panel invalid and shows
                    // RC.ErrorMessage, or an empty message when that is null.
                    if (BeforeUpdate(TableSource, action))
                    {
                        if (action == "ADDROW")
                        {
                            // After BeforeUpdate has accepted the table, the remembered new row
                            // has FILE1 to FILE3 cleared, for each of those columns that exists.
                            foreach (DataRow drAmendment in TableSource.Rows)
                            {
                                if (!string.IsNullOrEmpty(sRecId) && sRecId.Equals(drAmendment["REC_ID"].ToTrim()))
                                {
                                    if(TableSource.Columns.Contains("FILE1")) drAmendment["FILE1"] = "";
                                    if (TableSource.Columns.Contains("FILE2")) drAmendment["FILE2"] = "";
                                    if (TableSource.Columns.Contains("FILE3")) drAmendment["FILE3"] = "";
                                }
                            }
                                
                        }
                        // Sends every pending insert, change and delete in the adapter's data set
                        // to the database.
                        DataAdapter.Update(DataAdapter.DS);
                    }
                    else
                    {
                        IsValid = false;
                        MsgBox.Prompt(Page, RC.ErrorMessage ?? "");
                        return;
                    }
                    // Clears the ViewFolder filter left on the template's shared DefaultView.
                    dv.RowFilter = null;

                    // Replaces the grid with one rebuilt from the saved data; Controls[0] must be
                    // the grid that LoadLayoutTemplate added.
                    Controls.RemoveAt(0);
                    LoadLayoutTemplate();
                }
            }
        }

        /// <summary>
        /// Handles a grid delete button. It saves the current input with DELETE first so edits on
        /// other rows are kept, then removes the row from both the expense list and the database
        /// and rebuilds the grid.
        /// </summary>
        private void ImageButton_Command(object sender, CommandEventArgs e)
        {
            SaveData("DELETE");
            if (!IsValid)
                return;
            if (e.CommandName == "DELETE")
            {
                // CommandArgument is "id;rowIndex" as built in LoadLayoutTemplate. For example,
                // "9123;2" gives expense id 9123 and grid position 2.
                string[] sparams = e.CommandArgument.ToTrim().Split(Convert.ToChar(";"));
                int id = sparams[0].ToInt();
                int rowIndex = sparams[1].ToInt();
                DataTable dtSource = TableSource;
                // At least one detail row must remain; with a single row the user is told and
                // nothing is deleted.
                if (dtSource != null && dtSource.Rows.Count < 2)
                {
                    MsgBox.Prompt(Page, "Transaction requires at least one record.");
                }
                else
                {
                    if (id > 0)
                    {
                        if (ExpenseTable != null && ExpenseTable.Rows.Count > 0)
                        {
                            // Searches from the end and removes only the first row whose ID
                            // matches.
                            for (int i = ExpenseTable.Rows.Count - 1; i > -1; i--)
                            {
                                if (ExpenseTable.Rows[i]["ID"].ToInt() == id)
                                {
                                    ExpenseTable.Rows.RemoveAt(i);
                                    break;
                                }
                            }
                            ExpenseTable.AcceptChanges();
                        }
                        if (dtSource != null && dtSource.Rows.Count > 0)
                        {
                            string sTable = IsTravelRequestDetail ? "TRV_TRANS_DTL" : "MEDICAL";
                            new BaseHandler(Credential).AuditForUpdate(SignInToken, TableSource, TemplateTable, Actor.Role, sTable, rowIndex);
                            DataView dv = dtSource.DefaultView;
                            // rowIndex is a position in DefaultView, which SortDataInAdapter
                            // sorted the same way as the grid, so it deletes the row shown on that
                            // grid line.
                            dv.Delete(rowIndex);
                            DataAdapter.Update(DataAdapter.DS);
                            // Drops the id from the queued additions in ViewState so
                            // CheckSessionData does not add that row again.
                            RemoveId(id);  
                        }
                        MsgBox.Prompt(Page, "Record has been deleted.");
                        // Reload makes LoadLayoutTemplate remove the current grid. Initialize then
                        // rebuilds it with the same delegates, and ReBindValue refills the
                        // controls from the detail rows.
                        Reload = true;
                        Initialize(ToGetList, BeforeUpdate, ExpenseTable);
                        ReBindValue();
                    }
                }
            }
        }

        /// <summary>
        /// Creates and opens a connection from DbToken only when none is set or it has no
        /// underlying connection.
        /// </summary>
        private void OpenConn()
        {
            if (DbConnect == null || DbConnect.dbConn == null)
            {
                DbConnect = new DbConnect();
                DbConnect.OpenConnection(DbToken);
            }
        }

        /// <summary>
        /// Closes and disposes DbConnect when disposing is true; OnUnload is the only caller.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && (DbConnect != null))
            {
                DbConnect.CloseConnection();
                DbConnect.Dispose();
            }
        }

        /// <summary>
        /// Lets the page release the connection before unload; it expects DbConnect to be set.
        /// </summary>
        public void SetDispose()
        {
            if (DbConnect.dbConn != null)
                DbConnect.Dispose();
        }

        /// <summary>
        /// The page calls this to build the grid, and add and delete reuse it. The ViewState copy
        /// of the expense list takes precedence over expenseTemplate, so expenseTemplate matters
        /// only on the first load. The adapter and template must exist before LoadLayoutTemplate
        /// reads TemplateTable and TableSource.
        /// </summary>
        public void Initialize(GetListDelegate getList, BeforeUpdateHandler onBeforeUpdate,
            DataTable expenseTemplate)
        {
            ExpenseTable = ViewState["VsExpense"] == null ? expenseTemplate : (DataTable)ViewState["VsExpense"];
            DataAdapter_Initialize();
            BeforeUpdate = onBeforeUpdate;
            ToGetList = getList;
            LoadLayoutTemplate();
        }
 
        /// <summary>
        /// Rebuilds the expense list from OriginExpenseTable to match the detail rows: one imported
        /// row per detail row whose SUBCODE matches a SUB_CLAIM, in detail row order. With no
        /// detail rows, every row with IS_PREDEFINED true is imported and gets a new detail row
        /// through AddRow.
        /// </summary>
        private DataTable GetExpenseTable()
        {
            DataTable dtTemp = ExpenseTable.Clone();
             
            if (DataAdapter.DS.Tables.Count > 0 && TableSource.Rows.Count > 0)
            {
                foreach (DataRow dataRow in TableSource.Rows)
                {
                    string subClaim = dataRow["SUBCODE"].ToTrim();
                    DataRow[] drTemps = OriginExpenseTable.Rows.Cast<DataRow>().Where(row => row["SUB_CLAIM"].ToTrim() == subClaim).ToArray();
                    // SingleOrDefault throws when OriginExpenseTable holds two rows for the same
                    // SUB_CLAIM. With no match, the detail row gets no expense row.
                    DataRow drTemp = drTemps.SingleOrDefault();
                    
                    if(drTemp!=null) dtTemp.ImportRow(drTemp);
                }
            }
            else
            {
                DataRow[] drTemps = OriginExpenseTable.Rows.Cast<DataRow>().Where(row => row["IS_PREDEFINED"].ToBoolean()).ToArray();
                foreach(DataRow dr in drTemps) {
                    dtTemp.ImportRow(dr);

                    AddRow(ClaimCode, dr["SUB_CLAIM"].ToTrim());
                }
            }

            return dtTemp;
        }

        #region Util Function

        /// <summary>
        /// IsReadOnly, IsAutoRunningNumber and IsDollar parse FieldType as a ControlMode name,
        /// ignoring case, so "dollar" matches Dollar. A name that is not in ControlMode makes
        /// Enum.Parse throw.
        /// </summary>
        private static bool IsReadOnly(string fieldType)
        {
            return (int)Enum.Parse(typeof(ControlMode), fieldType, true) == (int)ControlMode.ReadOnly;
        }

        private static bool IsAutoRunningNumber(string fieldType)
        {
            return (int)Enum.Parse(typeof(ControlMode), fieldType, true) == (int)ControlMode.AutoRunningNumber;
        }

        private static bool IsDollar(string fieldType)
        {
            return (int)Enum.Parse(typeof(ControlMode), fieldType, true) == (int)ControlMode.Dollar;
        }

        /// <summary>
        /// Appends a detail row for a new expense line. REC_ID is a fresh ID plus DummyCount times
        /// ten, so 5000 with DummyCount 2 gives 5020. Codes and SORT_NO are set only when
        /// ToBeAddedExpenseCode is set or both codes are given. EMPCODE stays empty, which SaveData
        /// and ReBindValue use to recognise the row.
        /// </summary>
        private void AddRow(string claimCode, string expenseCode)
        {
            var manager = new ClaimManager(Credential, ClaimToken);
            DataRow dr = TableSource.NewRow();
            long recId = manager.CreateRecordId().ToInt64() + (DummyCount * 10);
            dr["REC_ID"] = recId;
            dr["TRANS_NO"] = TransNo;
            dr["TRAVEL_REQ_TRANS_NO"] = TransNoRequest;
            if (!string.IsNullOrEmpty(ToBeAddedExpenseCode) || (!string.IsNullOrEmpty(expenseCode) && !string.IsNullOrEmpty(claimCode)))
            {
                dr["SUBCODE"] = expenseCode;
                dr["MEDICAL_CODE"] = claimCode;
                dr["SORT_NO"] = DataUtil.GetRecordIdOrder(expenseCode, ExpenseTable) ?? (object) DBNull.Value;
            }
            TableSource.Rows.Add(dr);
            DummyCount += 1;
        }

        /// <summary>
        /// Builds the grid: a header row, then one row per sorted expense row with a delete button
        /// and a cell per visible field, and finally refreshes the page's lblTotal. Before
        /// rendering, it rebuilds ExpenseTable from the detail rows and applies any queued
        /// additions.
        /// </summary>
        private void LoadLayoutTemplate()
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                // The old grid is removed here only on add or delete rebuilds; SaveData removes
                // its own before calling this method.
                if (IsNew || Reload)
                    WebUtil.RemoveHtmlTable(this, "HtmlTable");
                HtmlTable tblPanel = new HtmlTable();
                WebUtil.FormatHtmlTable(tblPanel, "HtmlTable", "border-style:None;height:100%;width:100%;border-collapse:collapse;");

                DataView dv = new DataView(TemplateTable) {RowFilter = "ViewFolder='True'"};
                if (dv.Count > 0)
                {
                    HtmlTableRow htmlTableRow = new HtmlTableRow { Align = "center" };
                    htmlTableRow.Attributes.Add("class", "grid-view-default-header");

                    // An empty header cell sits above the delete-button column.
                    htmlTableRow.Cells.Add(new HtmlTableCell { Width = "2%" });

                    for (int j = 0; j < dv.Count; j++)
                    {
                        // Each header shows the template's text, followed by a red star when
                        // Required is true.
                        HtmlTableCell cell = new HtmlTableCell {InnerHtml = dv[j]["HeaderText"].ToTrim() + (dv[j]["Required"].ToBoolean() ? "<font color='red'>*</font>" : "")};
                        htmlTableRow.Cells.Add(cell);
                    }
                    tblPanel.Rows.Add(htmlTableRow);
                }

                DataTable headerTable = dv.ToTable();

                // ExpenseTable is replaced on every build by GetExpenseTable, so it follows the
                // current detail rows rather than the previous ViewState copy.
                ExpenseTable = GetExpenseTable();
                //page bounded data
                DataView dvData = TableSource.DefaultView;
                DataView dvTravelSetting = new DataView(ExpenseTable);

                // Queued additions are applied when adding a row, or while SessionToAdd still
                // holds entries.
                if (IsNew || (ViewState["SessionToAdd"] != null))
                {
                    CheckSessionData(dvTravelSetting);
                }

                // Both views are sorted so that position i in one matches position i in the other.
                // UpdateData, SaveData, ReBindValue and the delete handler rely on this pairing.
                SortDataInAdapter(dvData);
                SortTravelSetting(dvTravelSetting);
                if (dvTravelSetting.Count > 0)
                {
                    //Process the template with ViewFolder=True
                    //Check for Type RunningNumber and place it as the first Item in the collection
                    List<ControlPropertiesItem> items = headerTable.ToCollection<ControlPropertiesItem>(false, true).ToList();
                    ProcessTemplateWithRunningNo(ref items);

                    for (int i = 0; i < dvTravelSetting.Count; i++)
                    {
                        // The expense row ID goes into the control IDs and into the delete
                        // button's argument.
                        int id = dvTravelSetting[i]["ID"].ToInt();
                        HtmlTableRow htmlTableRow = new HtmlTableRow();
                        htmlTableRow.Attributes.Add("class", i % 2 == 1 ? "grid-view-default-alter-row" : "grid-view-default-row");

                        //Add Delete Button
                        HtmlTableCell htmlTableCell = new HtmlTableCell();
                        // For panel ID pnl, expense id 12 at position 0, the button is pnl_12_0
                        // with argument "12;0". The browser asks for confirmation before it posts
                        // back.
                        ImageButton imgbtnDelete = new ImageButton
                        {
                            ID = this.ID + "_" + id + "_" + i,
                            CommandName = "DELETE",
                            CommandArgument = id + ";" + i,
                            ToolTip = "Delete Row",
                            AlternateText = "Delete Row",
                            ImageUrl = "../../Images/trash.gif",
                            OnClientClick = "if (!confirm('Are you sure you want to delete?')) return false; try { ShowWaitBlock(); } catch(e) { }"
                        };

                        // The Command event fires only if this button is recreated with the same
                        // ID on the postback, so the page must rebuild the grid through
                        // Initialize.
                        imgbtnDelete.Command += ImageButton_Command;
                        imgbtnDelete.Attributes.Add("style","width:16px;height:16px;float:left;margin:3px 2px 3px 5px;text-align:Left;vertical-align:middle;");
                        htmlTableCell.Controls.Add(imgbtnDelete);
                        htmlTableRow.Cells.Add(htmlTableCell);

                        // The group field rows for this row's claim code decide which field
                        // controls are enabled for each sub-claim.
                        DataTable dt = GetGroupFieldSetup(dvTravelSetting[i]["CLAIM_CODE"].ToTrim());

                        foreach (ControlPropertiesItem item in items)
                        {
                            if (item.Visible)
                            {
                                HtmlTableCell htmlTableCell2 = new HtmlTableCell
                                {
                                    Align = item.Align,
                                    Width = item.Width.ToString(CultureInfo.InvariantCulture)
                                };

                                string subClaim = dvTravelSetting[i]["SUB_CLAIM"].ToTrim();
                                string subClaimDesc = DataUtil.GetCodeDesc(SubClaimTable, subClaim).Trim();

                                // Expense columns show the sub-claim's description as plain text
                                // instead of an input control.
                                if (AppUtil.IsExpense(item.FieldType))
                                {
                                    Label lbl = new Label
                                    {
                                        ID = this.ID + "_" + item.FieldName + "_" + id + "_" + i,
                                        Text = subClaimDesc
                                    };
                                    htmlTableCell2.Controls.Add(lbl);
                                    htmlTableRow.Cells.Add(htmlTableCell2);
                                    continue;
                                }

                                DataTable expression = new DataTable();
                                if (!string.IsNullOrEmpty(item.Expression))
                                {
                                    // The Expression text is split on dots, and its first two
                                    // parts are passed with EmpNo to GetExpressionTable.
                                    string[] vars = item.Expression.Split('.');
                                    expression = new BaseHandler(Credential).GetExpressionTable(vars[0].Trim(), vars[1].Trim(), EmpNo);
                                }

                                // dvData[i] pairs each control with the detail row at the same
                                // sorted position.
                                WebControl[] webControls = ControlHelper.GetControl(ID, EmpNo, dvData[i].Row, item, id, i, ToGetList, TravelRequestUi, Expression, ToSetControlStatus, ClaimToken, SignInToken, expression);

                                foreach (WebControl wc in webControls.Where(wc => wc != null))
                                {
                                    // dv2 and dv3 are the same DefaultView, and each filter is
                                    // read right after it is set. A field listed for another
                                    // sub-claim is disabled, but a listing for this row's own
                                    // sub-claim re-enables it. A field listed for neither is left
                                    // as built.
                                    DataView dv2 = dt.DefaultView;
                                    dv2.RowFilter = "SUB_CLAIM <> '" + dvTravelSetting[i]["SUB_CLAIM"].ToTrim() + "' AND FIELD='" + item.FieldName.ToTrim() + "'";

                                    if (dv2.Count > 0)
                                        wc.Attributes.Add("disabled", "disabled");

                                    DataView dv3 = dt.DefaultView;
                                    dv3.RowFilter = "SUB_CLAIM = '" + dvTravelSetting[i]["SUB_CLAIM"].ToTrim() + "' AND FIELD='" + item.FieldName.ToTrim() + "'";
                                    if (dv3.Count > 0)
                                        wc.Attributes.Remove("disabled");

                                    htmlTableCell2.Controls.Add(wc);
                                }
                                htmlTableRow.Cells.Add(htmlTableCell2);
                            }
                        }
                        tblPanel.Rows.Add(htmlTableRow);
                    }
                }

                Controls.Add(tblPanel);
                // The total label is looked up in the naming container; when there is none, no
                // total is shown.
                Label lblTotal = NamingContainer.FindControl("lblTotal") as Label;

                if (lblTotal != null)
                {
                    // Sums EMPLOYER_AMOUNT over all detail rows and rounds to two places before
                    // formatting, so 10.25 and 2.5 give 12.75.
                    var emTotal = TableSource.Rows.Cast<DataRow>().Sum(dr => dr["EMPLOYER_AMOUNT"].ToDouble());
                    lblTotal.Text = FormatUtil.GetDoubleFormat(Math.Round(emTotal, 2).ToString(CultureInfo.InvariantCulture));
                }
            }
        }
         
        /// <summary>
        /// Pushes the stored detail values back into the freshly built controls after an add or
        /// delete, using the same row and cell pairing as UpdateData.
        /// </summary>
        private void ReBindValue()
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                DataView dvData = TableSource.DefaultView;
                SortDataInAdapter(dvData);

                DataView dvTravelSetting = new DataView(ExpenseTable);
                SortTravelSetting(dvTravelSetting);
                DataTable dtSetting = dvTravelSetting.ToTable();

                DataView dv = TemplateTable.DefaultView;
                dv.RowFilter = "ViewFolder='True'";

                if (dv.Count > 0)
                {
                    HtmlTable htmlTable = (HtmlTable) Controls[0];
                    if (htmlTable.HasControls())
                    {
                        List<ControlPropertiesItem> items = dv.ToTable().ToCollection<ControlPropertiesItem>(false, true).ToList();
                        ProcessTemplateWithRunningNo(ref items);

                        for (int j = 1; j < dtSetting.Rows.Count + 1; j++)
                        {
                            // Rows with an empty EMPCODE, such as those just made by AddRow, are
                            // skipped so their controls keep the values they were built with.
                            if(string.IsNullOrEmpty(dvData[j - 1]["EMPCODE"].ToTrim()))
                                continue;

                            HtmlTableRow row = htmlTable.Rows[j];
                            if (row.HasControls())
                            {
                                int i = 0;
                                foreach (HtmlTableCell cellData in row.Cells)
                                {
                                    string fieldName = items[i].FieldName;
                                    string subClaim = dtSetting.Rows[j - 1]["SUB_CLAIM"].ToTrim();

                                    int id = dtSetting.Rows[j - 1]["ID"].ToInt();

                                    Object objData = new Object();
                                    // The delete button cell is skipped without using a template
                                    // entry.
                                    if (cellData.Controls[0] is ImageButton)
                                    {
                                        continue;
                                    }

                                    if (items[i].FieldType.Equals("Expense"))
                                    {
                                        dvData[j - 1][fieldName] = dtSetting.Rows[j - 1]["SUB_CLAIM"];
                                        i++;
                                    }
                                    else
                                    {
                                        if (cellData.Controls[0] is LiteralControl)
                                        {
                                            continue;
                                        }
                                        // Passes the stored column value, the sub-claim and the
                                        // expense ID with EventType.ReBind, rather than reading
                                        // the control.
                                        ControlHelper.SetGetControlValue(j, EmpNo, ClaimCode, SignInToken, ClaimToken,
                                            items[i], cellData, ref objData, dvData[j - 1][fieldName], subClaim,
                                            id, EventType.ReBind, true);
                                        i++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the dictionary only when no entry exists yet. An existing entry is the same
        /// instance that CheckSessionData has already changed in place.
        /// </summary>
        private void AddRecordToSession(Dictionary<int, string> dict)
        {
            if (ViewState["SessionToAdd"] == null)
                ViewState.Add("SessionToAdd", dict);
        }
        /// <summary>
        /// Turns queued additions into rows. A set ToBeAddedExpenseCode is queued under a key from
        /// AppUtil.ReturnRandomNum(9000, 9999). Each queued code with a matching OriginExpenseTable
        /// row, whose key is not yet an ID in ExpenseTable, gets a copied expense row with that key
        /// as ID, plus a new detail row from AddRow.
        /// </summary>
        private void CheckSessionData(DataView dvTravelSetting)
        {
            Dictionary<int, string> dict = (ViewState["SessionToAdd"] != null) ? (Dictionary<int, string>)ViewState["SessionToAdd"] : new Dictionary<int, string>();
            if (ToBeAddedExpenseCode != null && !string.IsNullOrEmpty(ToBeAddedExpenseCode))
            dict.Add(AppUtil.ReturnRandomNum(9000, 9999), ToBeAddedExpenseCode);

            // dtTemp is the same table object as ExpenseTable, so new rows go straight into it,
            // and the caller's view over that table sees them.
            DataTable dtTemp = ExpenseTable;
            DataRow dr = null;
            foreach (KeyValuePair<int, string> keyValuePair in dict)
            {
                DataView dvTemp = new DataView(OriginExpenseTable) {RowFilter = "SUB_CLAIM='" + keyValuePair.Value + "' "};
                if (dvTemp.Count > 0)
                {
                    if (!ExpenseTable.IsRecordExist("ID", keyValuePair.Key))
                    {
                        dr = dtTemp.NewRow();
                        dr.ItemArray = dvTemp[0].Row.ItemArray;
                        dr["ID"] = keyValuePair.Key;
                        dtTemp.Rows.Add(dr);
                        AddRow(ClaimCode, keyValuePair.Value);
                    }
                }
            }
            // Reassigning writes the updated table back to ViewState. The view built below is
            // local and does not replace the caller's view.
            ExpenseTable = dtTemp;
            dvTravelSetting = new DataView(dtTemp);
            SortTravelSetting(dvTravelSetting);
            // The queue is stored only when at least one row was added on this pass.
            if (dr != null)
                AddRecordToSession(dict);
        }

        /// <summary>
        /// Sorting by sort position, then code, then ID keeps the detail view in the same order as
        /// the expense view sorted below, as long as SORT_NO and the codes agree.
        /// </summary>
        private void SortDataInAdapter(DataView dvData)
        {
            dvData.Sort = "SORT_NO,SUBCODE,REC_ID";
        }

        private void SortTravelSetting(DataView dvTravelSetting)
        {
            dvTravelSetting.Sort = "SORT_NO,SUB_CLAIM,ID";
        }

        /// <summary>
        /// Marks the panel invalid and shows the shared required-input message, formatted with the
        /// field's header text.
        /// </summary>
        private void SetFalseValue(string headerText)
        {
            IsValid = false;
            MsgBox.Prompt(Page, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, headerText));
        }

        /// <summary>
        /// Removes the id from the queued additions, if a queue exists.
        /// </summary>
        private void RemoveId(int oldId)
        {
            if (ViewState["SessionToAdd"] != null)
            {
                Dictionary<int, string> temp= (Dictionary<int, string>) ViewState["SessionToAdd"];
                temp.Remove(oldId);
            }
        }

        /// <summary>
        /// Brings the first AutoRunningNumber item with ColumnNo 0 to the front through Swap. For
        /// example, [Date, Amount, RunNo] with RunNo at index 2 calls Swap(0, 2); a list without
        /// such an item is left unchanged. Every method that builds or reads the grid calls this,
        /// so items[i] lines up with the cells.
        /// </summary>
        private void ProcessTemplateWithRunningNo(ref List<ControlPropertiesItem> items)
        {
            List<ControlPropertiesItem> itemsWithRunningNo = items.Where(item => item.Type == ControlMode.AutoRunningNumber && item.ColumnNo == 0).ToList();
            
            if (itemsWithRunningNo.Any())
            {
                int idx = items.IndexOf(itemsWithRunningNo.First());
                items.Swap(0, idx);
            }
        }

        #endregion

        /// <summary>
        /// Adds a grid row for the given expense code. It saves the current input, rebuilds with
        /// IsNew so CheckSessionData adds the expense and detail rows, and clears the queue so the
        /// row is not added again. It then saves again so the new row is written with FILE1 to
        /// FILE3 cleared, and rebinds the controls.
        /// </summary>
        public void AddNewRow(string code)
        {
            SaveData("ADDROW");
            if (!IsValid)
                return;
            ToBeAddedExpenseCode = code;
            IsNew = true;
            Initialize(ToGetList, BeforeUpdate, ExpenseTable);
            IsNew = false;
            ViewState["SessionToAdd"] = null;
            SaveData("ADDROW");
            ReBindValue();
        }

        /// <summary>
        /// Returns the group field rows for a claim code. When ClaimToken.CustomKey equals the
        /// literal checked below, the code is replaced by the CODE of the first claim type with
        /// IS_REQUEST_EXP_FORM = 1, or kept when there is none.
        /// </summary>
        private DataTable GetGroupFieldSetup(string claimCode)
        {
            var manager = new GroupFieldManager(Credential);
            DataTable dt = new DataTable();

            if (ClaimToken.CustomKey == "UNIX")
            {
                var param = new CodeParam{ Field=CodeParam.Fields.ClaimType};
                var handler = new CodeHandler(Credential);
                DataTable dtSource = handler.Get(param);

                DataView dv = new DataView(dtSource) {RowFilter = "IS_REQUEST_EXP_FORM =1"};

                if(dv.Count>0)
                    claimCode = dv[0]["CODE"].ToTrim();
            }

            dt = manager.GetGroupField(claimCode);
             
            return dt;
		}

        #endregion
    }

    #endregion
}
