/*
 * Renders expense rows as an HTML grid built from a field template, and writes the edited values
 * back to a database table through a data adapter. Initialize must run first: it restores
 * ExpenseTable from ViewState, configures the adapter, and builds the HtmlTable that becomes
 * Controls[0]. UpdateData, SaveData and ReBindValue then walk that table's rows and cells in the
 * same order the layout produced them. Each grid row i pairs with row i-1 of the sorted
 * ExpenseTable view and row i-1 of the sorted adapter view. Adding and deleting rows both save
 * first, then re-initialize and rebind. Pending additions persist across postbacks in the
 * ViewState key SessionToAdd.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    /// <summary>
    /// A Panel whose only child control is the generated HtmlTable; callers set the tokens, codes
    /// and tables below before calling Initialize.
    /// </summary>
    public class BaseTravelPanel : Panel
    {
        #region Delegate

        /// <summary>
        /// SaveData calls this with TableSource just before DataAdapter.Update. Returning false
        /// cancels the update, clears IsValid and shows Variable.ErrorMessage.
        /// </summary>
        public delegate bool BeforeUpdateHandler(DataTable dt);

        /// <summary>
        /// Stored by Initialize and handed to BaseControlHelper.GetControl for every cell built in
        /// LoadLayoutTemplate.
        /// </summary>
        public delegate DataView GetListDelegate(string category, string claimCode, Dictionary<string, object> parameters);

        /// <summary>
        /// Handed unchanged to BaseControlHelper.GetControl when cells are built.
        /// </summary>
        public delegate bool SetControlStatusDelegate(string claimCode, string subClaim, string columnName);

        #endregion

        #region Variables and Properties

        /// <summary>
        /// Only receives assignments; the ExpenseTable getter reads ViewState instead of this
        /// field.
        /// </summary>
        private DataTable _expenseTable;
        /// <summary>
        /// SwitchDbType receives this by ref in DataAdapter_Initialize, and SetAdapter then gives
        /// it its select command. Its DS.Tables[0] is the detail table that every read and write in
        /// this class targets.
        /// </summary>
        public IAdapter DataAdapter;
        public BeforeUpdateHandler BeforeUpdate;
        public GetListDelegate ToGetList;
        public SetControlStatusDelegate ToSetControlStatus;

        public Actor Actor { get; set; }

        public DbToken DbToken { get; set; }

        public DbConnect DbConnect { get; set; }

        public ClaimToken ClaimToken { get; set; }

        public SignInToken SignInToken { get; set; }

        public CredentialToken Credential { get; set; }

        /// <summary>
        /// Passed through to BaseControlHelper.GetControl when each cell is built.
        /// </summary>
        public Delegate TravelRequestUi { get; set; }

        public Delegate Expression { get; set; }

        public string EmpNo { get; set; }

        public string SupNo { get; set; }

        public string TransNo { get; set; }

        public string ClaimCode { get; set; }

        public string SubClaim { get; set; }

        /// <summary>
        /// Filter text handed to DataUtil.GetSelectCommand, limiting which detail rows the adapter
        /// selects.
        /// </summary>
        public string Condition { get; set; }

        public string TableName { get; set; }

        /// <summary>
        /// Key passed to TemplateUtil.GetTemplateTable on every DataAdapter_Initialize, so
        /// TemplateTable is reloaded each time Initialize runs.
        /// </summary>
        public string TemplateName { get; set; }

        /// <summary>
        /// When non-empty, SaveData copies this into REASON_AMENDMENT on every TableSource row
        /// before updating.
        /// </summary>
        public string ReasonAmendment { get; set; }

        public string TransNoRequest { get; set; }

        /// <summary>
        /// Expense code queued by AddNewRow. CheckSessionData adds it to the pending dictionary,
        /// and AddRow accepts it as the signal to fill the code columns.
        /// </summary>
        public string ToBeAddedExpenseCode { get; set; }

        public string DefaultSingaporeCountryCode { get; set; }

        public string ModuleName
        {
            // Fixed module key passed to BaseControlHelper.GetColumns.
            get { return "Travel"; }
        }

        /// <summary>
        /// Offset that keeps new REC_IDs apart within one request. AddRow adds DummyCount*10 to the
        /// id from CreateRecordId and then increments it. Example: if CreateRecordId returns 500 on
        /// three calls, the rows get 500, 510 and 520.
        /// </summary>
        public int DummyCount { get; set; }

        public List<int> RecordIds { get; set; }

        public bool IsTravelExpense { get; set; }

        public bool IsTravelRequestDetail { get; set; }

        /// <summary>
        /// True only while AddNewRow runs Initialize. It makes LoadLayoutTemplate remove the
        /// previous table and run CheckSessionData.
        /// </summary>
        private bool IsNew { get; set; }

        /// <summary>
        /// Set by the delete handler so the following LoadLayoutTemplate removes the existing
        /// HtmlTable before adding a new one.
        /// </summary>
        private bool Reload { get; set; }

        /// <summary>
        /// Starts true. SetFalseValue or a rejected BeforeUpdate clears it, and AddNewRow and the
        /// delete handler check it after saving to stop early.
        /// </summary>
        public bool IsValid { get; set; } = true;

        /// <summary>
        /// Field layout rows. This class reads their ViewFolder, HeaderText, Required, UseField,
        /// FieldType, Expression and DefaultValue columns.
        /// </summary>
        public DataTable TemplateTable { get; set; }

        /// <summary>
        /// Lookup table for the description shown in Expense cells, read through
        /// DataUtil.GetCodeDesc.
        /// </summary>
        public DataTable SubClaimTable { get; set; }

        /// <summary>
        /// Catalogue of expense codes keyed by SUB_CLAIM. ExpenseTable rows are copied from it, and
        /// IS_PREDEFINED picks the rows seeded into an empty transaction.
        /// </summary>
        public DataTable OriginExpenseTable { get; set; }

        public DataTable TableSource
        {
            // The adapter's first table. DS must already hold a table; GetExpenseTable checks
            // Tables.Count before reading it.
            get { return DataAdapter.DS.Tables[0]; }
        }

        public DataTable ExpenseTable
        {
            // Kept in ViewState so the row list survives postbacks; the value is serialized with
            // the page state.
            get { return (DataTable)ViewState["VsExpense"]; }
            set
            {
                _expenseTable = value;
                // Either branch leaves the table under the key VsExpense.
                if (ViewState["VsExpense"] == null)
                    ViewState.Add("VsExpense", _expenseTable);
                else
                    ViewState["VsExpense"] = _expenseTable;
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Opens a connection if needed and lets BaseHandler configure DataAdapter for the database
        /// type. It then loads the template and points the adapter at MEDICAL when IsTravelExpense
        /// is set, otherwise at TRV_TRANS_DTL. The key is TRANS_NO plus REC_ID, and the columns
        /// come from the template.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            // OpenConn repeats the same null checks, so an existing open connection is reused.
            if (DbConnect == null || DbConnect.dbConn == null) OpenConn();
            if (DbConnect != null)
            {
                var handler = new BaseHandler(Credential);
                // Connection and adapter are passed by ref so the handler can replace either
                // instance.
                handler.SwitchDbType(ref DbConnect.dbConn, ref DataAdapter, DbToken);
            }
            // ReSharper disable DoNotCallOverridableMethodsInConstructor
            TemplateTable = TemplateUtil.GetTemplateTable(TemplateName);
            var tableInfo = new TableInfo
            {
                TableName = IsTravelExpense ? "MEDICAL" : "TRV_TRANS_DTL",
                Columns =
                    BaseControlHelper.GetColumns(TemplateTable, true, ModuleName, false, IsTravelRequestDetail).ToArray(),
                PrimaryColumns = new[] { "TRANS_NO", "REC_ID" }
            };
            // The select orders by SORT_NO, and layout and save both read and write it, so it is
            // appended when the template lacks it. Example: columns [A, B] become [A, B, SORT_NO].
            if (!tableInfo.Columns.Contains("SORT_NO"))
            {
                Array.Resize(ref tableInfo.Columns, tableInfo.Columns.Length + 1);
                tableInfo.Columns[tableInfo.Columns.Length - 1] = "SORT_NO";
            }
            // Rows come back ordered by SORT_NO then REC_ID and filtered by Condition.
            DataAdapter.SetAdapter(
                DataUtil.GetSelectCommand(tableInfo.Columns, tableInfo.TableName, Condition, "SORT_NO,REC_ID", false, ""),
                tableInfo);
            // ReSharper restore DoNotCallOverridableMethodsInConstructor
        }

        /// <summary>
        /// Closes and disposes the connection at the end of every request, so the next postback
        /// reopens it through Initialize.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            Dispose(true);
        }

        /// <summary>
        /// Copies the values currently in the grid controls into TableSource rows without
        /// validating or saving them. It uses the same cell walk as SaveData, plus extra defaulted
        /// arguments to SetGetControlValue.
        /// </summary>
        public void UpdateData(object sender, EventArgs e)
        {
            {
                if (TemplateTable != null && TemplateTable.Rows.Count > 0)
                {
                    // DefaultView keeps the sort that LoadLayoutTemplate applied through
                    // SortDataInAdapter, so index i-1 lines up with rendered row i.
                    var dvTemplate = TableSource.DefaultView;

                    var dvTravelSetting = new DataView(ExpenseTable);
                    // Uses the same ordering as the layout, so dvTravelSetting[i-1] is the expense
                    // rendered in row i.
                    SortTravelSetting(dvTravelSetting);

                    var dvOnlineSetting = TemplateTable.DefaultView;
                    // Only ViewFolder fields became cells. This filter stays on
                    // TemplateTable.DefaultView until SaveData clears it.
                    dvOnlineSetting.RowFilter = "ViewFolder='True'";
                    if (dvOnlineSetting.Count > 0)
                    {
                        // Converts the visible template rows into control descriptors in the same
                        // order the layout used for its cells.
                        var controlItems = dvOnlineSetting.ToTable().ToCollection<ControlPropertiesItem>(false).ToList();
                        // Match the rendered cell order: running number moved first, invisible items skipped.
                        ProcessTemplateWithRunningNo(ref controlItems);
                        controlItems = controlItems.Where(item => item.Visible).ToList();
                        // The table added by LoadLayoutTemplate; the layout must already be built
                        // in this request.
                        var htmlTable = (HtmlTable)Controls[0];

                        if (htmlTable.HasControls())
                            for (int i = 1; i < dvTravelSetting.Count + 1; i++)
                            {
                                HtmlTableRow row = htmlTable.Rows[i];
                                if (row.HasControls())
                                {
                                    int j = 0;
                                    foreach (HtmlTableCell column in row.Cells)
                                    {
                                        // Placeholder that SetGetControlValue overwrites through
                                        // ref.
                                        object controlValue = new object();

                                        // The delete-button cell has no template item, so it is
                                        // skipped without advancing j.
                                        if (column.Controls[0] is ImageButton) continue;

                                        // Expense cells show a label, so the stored value comes
                                        // from the expense row's SUB_CLAIM instead of the control.
                                        if (controlItems[j].FieldType.Equals("Expense"))
                                        {
                                            dvTemplate[i - 1][controlItems[j].FieldName] =
                                                dvTravelSetting[i - 1].Row["SUB_CLAIM"];
                                            j++;
                                            continue;
                                        }

                                        // Spacer cells are skipped without advancing j, keeping j
                                        // aligned with the next real field.
                                        if (column.Controls[0] is LiteralControl)
                                        {
                                            //code for adding spaces between field and caption label
                                            continue;
                                        }

                                        // ReSharper disable AccessToModifiedClosure
                                        BaseControlHelper.SetGetControlValue(i, EmpNo, ClaimCode, SignInToken, ClaimToken, controlItems[j], column, ref controlValue, null, "", 0, default(EventType), false);
                                        // ReSharper restore AccessToModifiedClosure

                                        if (!controlItems[j].FieldType.Equals("ReadOnly"))
                                            dvTemplate[i - 1][controlItems[j].FieldName] =
                                                controlValue == null || string.IsNullOrEmpty(controlValue.ToTrim()) ? DBNull.Value : controlValue;
                                        // Advanced only for cells that correspond to a template
                                        // item.
                                        j++;

                                        //set sort_no according to TRAVEL_CODE_SETTING
                                        if (!string.IsNullOrEmpty(dvTemplate[i - 1]["SORT_NO"].ToTrim())) continue;
                                        // SORT_NO is filled once per row, with the position of its
                                        // SUBCODE in ExpenseTable; no match stores DBNull. Once it
                                        // is set, the check above skips this step for the row's
                                        // remaining cells.
                                        int? recordOrder = DataUtil.GetRecordIdOrder(dvTemplate[i - 1]["SUBCODE"].ToTrim(), ExpenseTable);
                                        dvTemplate[i - 1]["SORT_NO"] = recordOrder.HasValue ? recordOrder.GetValueOrDefault() : DBNull.Value;
                                    }
                                }
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Collects control values like UpdateData, then runs several steps in order. It validates
        /// travel expenses, audits, stamps the amendment reason, runs BeforeUpdate, writes through
        /// the adapter and rebuilds the grid. Required-field checks run only when action is UPDATE
        /// or SUBMIT; ADDROW and DELETE save without them.
        /// </summary>
        public void SaveData(string action)
        {
            {
                if (TemplateTable != null && TemplateTable.Rows.Count > 0)
                {
                    //1. get data and setting
                    var dvTemplate = TableSource.DefaultView; //rows in main table
                    var dvTravelSetting = new DataView(ExpenseTable);
                    // Per-sub-claim field settings for the travel expense code; their IS_REQUIRED
                    // flag can make a field mandatory.
                    var groupData = new GroupFieldManager(Credential).GetGroupField(ClaimToken.TravelExpenseCode);
                    SortTravelSetting(dvTravelSetting);
                    var dvOnlineSetting = TemplateTable.DefaultView;
                    dvOnlineSetting.RowFilter = "ViewFolder='True'";
                    if (dvOnlineSetting.Count > 0)
                    {
                        var controlItems = dvOnlineSetting.ToTable().ToCollection<ControlPropertiesItem>(false).ToList();
                        ProcessTemplateWithRunningNo(ref controlItems);
                        controlItems = controlItems.Where(item => item.Visible).ToList();
                        var htmlTable = (HtmlTable)Controls[0];

                        if (htmlTable.HasControls())
                            for (int i = 1; i < dvTravelSetting.Count + 1; i++)
                            {
                                HtmlTableRow row = htmlTable.Rows[i];
                                if (row.HasControls())
                                {
                                    int j = 0;
                                    foreach (HtmlTableCell column in row.Cells)
                                    {
                                        object controlValue = new object();

                                        if (column.Controls[0] is ImageButton) continue;
                                        if (controlItems[j].FieldType.Equals("Expense"))
                                        {
                                            dvTemplate[i - 1][controlItems[j].FieldName] =
                                                dvTravelSetting[i - 1].Row["SUB_CLAIM"];
                                            j++;
                                            continue;
                                        }
                                        if (column.Controls[0] is LiteralControl)
                                        {
                                            //code for adding spaces between field and caption label
                                            continue;
                                        }

                                        // ReSharper disable AccessToModifiedClosure
                                        BaseControlHelper.SetGetControlValue(i, EmpNo, ClaimCode, SignInToken, ClaimToken, controlItems[j], column, ref controlValue);
                                        // ReSharper restore AccessToModifiedClosure

                                        if (!controlItems[j].FieldType.Equals("ReadOnly"))
                                            dvTemplate[i - 1][controlItems[j].FieldName] =
                                                controlValue == null || string.IsNullOrEmpty(controlValue.ToTrim()) ? DBNull.Value : controlValue;
                                        j++;

                                        //set sort_no according to TRAVEL_CODE_SETTING
                                        if (!string.IsNullOrEmpty(dvTemplate[i - 1]["SORT_NO"].ToTrim())) continue;
                                        int? recordOrder = DataUtil.GetRecordIdOrder(dvTemplate[i - 1]["SUBCODE"].ToTrim(), ExpenseTable);
                                        dvTemplate[i - 1]["SORT_NO"] = recordOrder.HasValue ? recordOrder.GetValueOrDefault() : DBNull.Value;
                                    }
                                }
                            }

                        //2. check mandatory fields
                        if (IsTravelExpense)
                        {
                            // Copy of the visible field settings, iterated twice per data row
                            // below.
                            DataTable expenseSetting = dvOnlineSetting.ToTable();
                            // validation start here
                            for (int i = 0; i < dvTemplate.Count; i++)
                            {
                                // The first pass clears this flag when the row has any
                                // user-entered value. That means a positive Dollar amount, or a
                                // non-empty field that is not read-only, a running number or
                                // MEDICAL_DATE and has no expression or default. Example: amount 0
                                // and everything else blank keeps it true; amount 12.5 clears it.
                                var hasFilledRequiredField = true;
                                foreach (DataRow row in expenseSetting.Rows)
                                {
                                    string columnName = row["UseField"].ToTrim();
                                    string fieldType = row["FieldType"].ToTrim();

                                    string expression = row["Expression"].ToTrim();
                                    string defaultValue = row["DefaultValue"].ToTrim();

                                    if (columnName.Equals("SUBCODE")) continue;

                                    // Empty values never clear the flag.
                                    if (string.IsNullOrEmpty(dvTemplate[i][columnName].ToTrim()))
                                        continue;

                                    // A Dollar field counts as entered only when above zero.
                                    if (IsDollar(fieldType))
                                    {
                                        if (dvTemplate[i][columnName].ToDouble() > 0) hasFilledRequiredField = false;
                                        continue;
                                    }

                                    // These types, and MEDICAL_DATE, are filled by the system
                                    // rather than typed, so they do not mark the row as entered.
                                    if (IsReadOnly(fieldType) || columnName.Equals("MEDICAL_DATE") ||
                                        IsAutoRunningNumber(fieldType)) continue;
                                    if (!string.IsNullOrEmpty(expression))
                                        continue;
                                    if (!string.IsNullOrEmpty(defaultValue))
                                        continue;
                                    hasFilledRequiredField = false;
                                }

                                // Only rows the user touched are checked for required fields, and
                                // only for UPDATE or SUBMIT.
                                if (!hasFilledRequiredField && (action.Equals("UPDATE") || action.Equals("SUBMIT")))
                                {
                                    foreach (DataRow row in expenseSetting.Rows)
                                    {
                                        string columnName = row["UseField"].ToTrim();
                                        string fieldType = row["FieldType"].ToTrim();

                                        string HeaderText = row["HeaderText"].ToTrim();
                                        // Template requirement flag, compared as the string True.
                                        bool IsRequired = row["Required"].ToString().Equals("True");
                                        // Looks up this row's SUBCODE and field in the group
                                        // settings; both values are concatenated into the filter
                                        // text.
                                        var dv =
                                            new DataView(groupData)
                                            {
                                                RowFilter = "SUB_CLAIM='" + dvTemplate[i]["SUBCODE"].ToTrim() +
                                                        "' and FIELD='" + columnName + "'"
                                            };
                                        // A field is mandatory if either the template or the group
                                        // setting requires it.
                                        IsRequired = (dv.Count > 0 && dv[0]["IS_REQUIRED"].ToBoolean()) || IsRequired;

                                        // Enum.Parse is case-insensitive and throws
                                        // ArgumentException when FieldType is not a ControlMode
                                        // name.
                                        switch (
                                            (ControlMode)
                                                Enum.Parse(typeof(ControlMode), fieldType, true))
                                        {
                                            case ControlMode.Dollar:
                                                // A required Dollar field fails when its amount is
                                                // exactly zero.
                                                if (dvTemplate[i][columnName].ToDouble() == 0 & IsRequired)
                                                {
                                                    SetFalseValue(HeaderText);
                                                    // Stops at the first missing field. Nothing is
                                                    // audited or saved and the grid is not rebuilt, but
                                                    // REC_IDs already recorded for earlier rows stay in
                                                    // Variable.RecordIds.
                                                    return;
                                                }
                                                break;
                                            case ControlMode.ReadOnly:
                                                break;

                                            default:
                                                // MEDICAL_DATE is exempt from the blank check.
                                                if (string.IsNullOrEmpty(dvTemplate[i][columnName].ToTrim()) &&
                                                    !columnName.Equals("MEDICAL_DATE"))
                                                    if (IsRequired)
                                                    {
                                                        SetFalseValue(HeaderText);
                                                        return;
                                                    }
                                                break;
                                        }
                                    }
                                    // Rows that went through the required check do not have their
                                    // REC_ID recorded.
                                    continue;
                                }
                                // Every row that skipped the required check has its REC_ID
                                // appended as a string; the list is extended here, never cleared.
                                List<string> recordIds = Variable.RecordIds ?? new List<string>();
                                recordIds.Add(dvTemplate[i]["REC_ID"].ToTrim());
                                Variable.RecordIds = recordIds;
                            }
                        }

                        //3. Save
                        var moduleName = IsTravelRequestDetail ? "TRV_TRANS_DTL" : "MEDICAL";
                        // Audits the pending changes with index 0. The module name follows
                        // IsTravelRequestDetail, while the adapter's table was chosen by
                        // IsTravelExpense.
                        new BaseHandler(Credential).AuditForUpdate(SignInToken, TableSource, TemplateTable, Actor.Role,
                                                             moduleName, 0);

                        // ReSharper disable PossibleNullReferenceException
                        if (!string.IsNullOrEmpty(ReasonAmendment))
                            foreach (DataRow dr in TableSource.Rows)
                                dr["REASON_AMENDMENT"] = ReasonAmendment;
                        // ReSharper restore PossibleNullReferenceException
                        if (BeforeUpdate(TableSource))
                        {
                            // Pushes the inserted, modified and deleted rows of DS through the
                            // commands that SetAdapter configured.
                            DataAdapter.Update(DataAdapter.DS);
                        }
                        else
                        {
                            // The cancelled save leaves the grid as it is and shows the handler's
                            // message.
                            IsValid = false;
                            MsgBox.Prompt(Page, Variable.ErrorMessage ?? "");
                            return;
                        }

                        // Clears the ViewFolder filter left on the shared default view, then
                        // replaces the old HtmlTable with one built from the saved data.
                        dvOnlineSetting.RowFilter = null;
                        Controls.RemoveAt(0);
                        LoadLayoutTemplate();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes one grid row. CommandArgument is "id;i", where id is the ExpenseTable ID and i
        /// the rendered row index. Edits are saved first with DELETE, which skips required checks,
        /// so other rows keep their changes.
        /// </summary>
        private void ImageButton_Command(object sender, CommandEventArgs e) //use common event to delete
        {
            SaveData("DELETE");
            if (!IsValid) return; // validation from SaveData
            if (e.CommandName == "DELETE")
            {
                var idxStr = e.CommandArgument.ToTrim().Split(';');
                int id = Lorrerex.Misc.Extensions.ToInt(idxStr[0]);
                int idx = Lorrerex.Misc.Extensions.ToInt(idxStr[1]);
                var dr = TableSource;
                // Refuses to delete when fewer than two detail rows exist, so a transaction always
                // keeps one record.
                if (dr != null && dr.Rows.Count < 2)
                {
                    MsgBox.Prompt(Page, @"Transaction requires at least one record.");
                    return;
                }
                // Only rows with a positive expense ID are deleted.
                if (id > 0)
                {
                    if (ExpenseTable != null && ExpenseTable.Rows.Count > 0)
                    {
                        // Removes the first match found from the end, then AcceptChanges so the
                        // removal is not kept as a pending deletion in the ViewState copy.
                        for (int i = ExpenseTable.Rows.Count - 1; i > -1; i--)
                            if (ExpenseTable.Rows[i]["ID"].ToInt() == id)
                            {
                                ExpenseTable.Rows.RemoveAt(i);
                                break;
                            }
                        ExpenseTable.AcceptChanges();
                    }

                    if (dr != null && dr.Rows.Count > 0)
                    {
                        var moduleName = IsTravelRequestDetail ? "TRV_TRANS_DTL" : "MEDICAL";
                        // Audits with the row index before the row is removed.
                        new BaseHandler(Credential).AuditForUpdate(SignInToken, TableSource, TemplateTable, Actor.Role,
                                                             moduleName, idx);
                        var dv = dr.DefaultView;
                        // Deletes the idx-th row of the sorted default view. That view uses the
                        // same order as the rendered rows, so it is the row whose button was
                        // clicked; Update then issues the delete.
                        dv.Delete(idx);
                        DataAdapter.Update(DataAdapter.DS);
                        // Drops the ID from the pending additions so CheckSessionData does not
                        // re-add it.
                        RemoveId(id);
                    }

                    MsgBox.Prompt(Page, @"Record has been deleted.");
                    // Forces the rebuild to replace the existing table, then pushes the saved
                    // values back into the new controls.
                    Reload = true;
                    Initialize(ToGetList, BeforeUpdate, ExpenseTable);
                    ReBindValue();
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Creates and opens a connection only when none exists.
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
        /// Closes and disposes the connection; the DbConnect reference itself is left set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && DbConnect != null)
            {
                DbConnect.CloseConnection();
                DbConnect.Dispose();
            }
        }

        /// <summary>
        /// Disposes the connection when it has one; DbConnect must be non-null.
        /// </summary>
        public void SetDispose()
        {
            if (DbConnect.dbConn != null) DbConnect.Dispose();
        }

        /// <summary>
        /// Order matters. ExpenseTable is settled first and the adapter configured, and the
        /// delegates are stored before LoadLayoutTemplate passes ToGetList into every cell.
        /// </summary>
        public void Initialize(GetListDelegate getList, BeforeUpdateHandler onBeforeUpdate, DataTable expenseTemplate)
        {
            // On a postback the ViewState copy wins over the argument.
            ExpenseTable = ViewState["VsExpense"] == null ? expenseTemplate : (DataTable)ViewState["VsExpense"];

            DataAdapter_Initialize();
            BeforeUpdate = onBeforeUpdate;
            ToGetList = getList;
            LoadLayoutTemplate();
        }

        /// <summary>
        /// Case-insensitive parse; unknown type names throw ArgumentException.
        /// </summary>
        private static bool IsReadOnly(string fieldType)
        {
            return (ControlMode)
                Enum.Parse(typeof(ControlMode), fieldType, true) == ControlMode.ReadOnly;
        }

        /// <summary>
        /// Same parse rule as IsReadOnly, matching AutoRunningNumber.
        /// </summary>
        private static bool IsAutoRunningNumber(string fieldType)
        {
            return (ControlMode)
                Enum.Parse(typeof(ControlMode), fieldType, true) == ControlMode.AutoRunningNumber;
        }

        /// <summary>
        /// Same parse rule as IsReadOnly, matching Dollar.
        /// </summary>
        private static bool IsDollar(string fieldType)
        {
            return (ControlMode)
                 Enum.Parse(typeof(ControlMode), fieldType, true) == ControlMode.Dollar;
        }

        //get somehow closed to claim_trans
        private DataTable GetExpenseTable()
        {
            // Clone copies the schema only. With saved rows, each TableSource row pulls its
            // OriginExpenseTable entry by SUBCODE; no match leaves it out, and two matches make
            // SingleOrDefault throw. With no rows, every predefined expense is imported and gets a
            // new detail row.
            DataTable dt = ExpenseTable.Clone();
            if (DataAdapter.DS.Tables.Count > 0 && TableSource.Rows.Count > 0)
            {
                foreach (DataRow dr in TableSource.Rows)
                {
                    var subClaim = dr["SUBCODE"].ToTrim();
                    var dr2 =
                        OriginExpenseTable.Rows.Cast<DataRow>().Where(row => row["SUB_CLAIM"].ToTrim() == subClaim).
                            SingleOrDefault();
                    if (dr2 != null) dt.ImportRow(dr2);
                }
            }
            else
            {
                var dr2 = OriginExpenseTable.Rows.Cast<DataRow>().Where(row => row["IS_PREDEFINED"].ToBoolean());

                foreach (var dr in dr2)
                {
                    dt.ImportRow(dr);
                    // Creates the matching detail row so both tables keep the same count.
                    AddRow(ClaimCode, dr["SUB_CLAIM"].ToTrim());
                }
            }
            return dt;
        }

        #region Methods for LayoutTemplate

        /// <summary>
        /// Appends a detail row with a fresh REC_ID and the current transaction numbers. Code and
        /// sort columns are filled when ToBeAddedExpenseCode is set or both codes are given.
        /// </summary>
        private void AddRow(string claimCode, string expenseCode)
        {
            var claimManager = new ClaimManager(Credential, ClaimToken);
            var dr = TableSource.NewRow();

            // See DummyCount for how the offset keeps ids within a request distinct.
            long newRecordId = claimManager.CreateRecordId().ToInt64() + DummyCount * 10;

            dr["REC_ID"] = newRecordId;
            dr["TRANS_NO"] = TransNo;
            dr["TRAVEL_REQ_TRANS_NO"] = TransNoRequest;

            if (!string.IsNullOrEmpty(ToBeAddedExpenseCode) ||
                (!string.IsNullOrEmpty(expenseCode) && !string.IsNullOrEmpty(claimCode)))
            {
                dr["SUBCODE"] = expenseCode;
                dr["MEDICAL_CODE"] = claimCode;
                // Position of the expense code in ExpenseTable, or DBNull when it is not found.
                int? recordOrder = DataUtil.GetRecordIdOrder(expenseCode, ExpenseTable);
                dr["SORT_NO"] = recordOrder.HasValue ? recordOrder.GetValueOrDefault() : DBNull.Value;
            }
            TableSource.Rows.Add(dr);
            DummyCount++;
        }

        /// <summary>
        /// Builds the grid. It adds a header from the ViewFolder fields, rebuilds ExpenseTable from
        /// the saved rows, and appends pending additions when adding. Then, for each sorted expense
        /// row, it adds a delete button and one cell per visible field, and finally updates the
        /// lblTotal label.
        /// </summary>
        private void LoadLayoutTemplate()
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                // When rebuilding within the same request, the previous table is removed so
                // Controls[0] is the new one.
                if (IsNew || Reload)
                    WebUtil.RemoveHtmlTable(this, "HtmlTable");
                var table = new HtmlTable();
                WebUtil.FormatHtmlTable(table, "HtmlTable",
                                        "border-style:None;height:100%;width:100%;border-collapse:collapse;");
                var dvMain =
                    new DataView(TemplateTable) { RowFilter = "ViewFolder='True'" };

                if (dvMain.Count > 0)
                {
                    var headerRow = new HtmlTableRow { Align = "center" };
                    headerRow.Attributes.Add("class", "grid-view-default-header");

                    // Empty header cell above the delete-button column.
                    headerRow.Cells.Add(new HtmlTableCell { Width = "2%" });
                    for (int i = 0; i < dvMain.Count; i++)
                    {
                        // Required fields get a red asterisk after their caption.
                        var headerCell = new HtmlTableCell
                        {
                            InnerHtml = dvMain[i]["HeaderText"].ToTrim() +
                                        (dvMain[i]["Required"].ToBoolean() ? "<font color='red'>*</font>" : "")
                        };
                        headerRow.Cells.Add(headerCell);
                    }
                    table.Rows.Add(headerRow);
                }
                var dtMain = dvMain.ToTable();
                // ExpenseTable is rebuilt from the saved detail rows on every layout, replacing
                // the ViewState copy.
                ExpenseTable = GetExpenseTable();
                DataView dvData = TableSource.DefaultView;
                var dvTravelSetting = new DataView(ExpenseTable);
                // Pending additions are merged when adding or when earlier additions are still
                // recorded in ViewState.
                if (IsNew || ViewState["SessionToAdd"] != null)
                {
                    CheckSessionData(dvTravelSetting);
                }
                // must to sort DataView by SortNo
                SortDataInAdapter(dvData);
                // Gives the same ordering as the data view, so index i pairs the expense row with
                // its detail row.
                SortTravelSetting(dvTravelSetting);
                if (dvTravelSetting.Count > 0)
                {
                    var controlItems = dtMain.ToCollection<ControlPropertiesItem>(false).ToList();
                    ProcessTemplateWithRunningNo(ref controlItems);

                    for (int i = 0; i < dvTravelSetting.Count; i++)
                    {
                        // This ID is embedded in control IDs and the delete argument.
                        int id = Lorrerex.Misc.Extensions.ToInt(dvTravelSetting[i]["ID"]);
                        var row = new HtmlTableRow();
                        row.Attributes.Add("class",
                                           i % 2 == 1 ? "grid-view-default-alter-row" : "grid-view-default-row");

                        var column = new HtmlTableCell();
                        // Example: panel ID pnl, expense ID 7, row 2 gives button ID pnl_7_2 and
                        // argument "7;2".
                        var ibDelete =
                            new ImageButton
                            {
                                ID = ID + "_" + id + "_" + i,
                                CommandName = "DELETE",
                                CommandArgument = id + ";" + i,
                                ToolTip = "Delete Row",
                                AlternateText = "Delete Row",
                                ImageUrl = "../../Images/trash.gif",
                                OnClientClick = "if (!confirm('Are you sure you want to delete?')) return false; try { ShowWaitBlock(); } catch(e) { }"
                            };

                        ibDelete.Command += ImageButton_Command;
                        ibDelete.Attributes.Add("style",
                                                "width:16px;height:16px;float:left;margin:3px 2px 3px 5px;text-align:Left;vertical-align:middle;");
                        column.Controls.Add(ibDelete);
                        row.Cells.Add(column);
                        // if sub_claim exists in travelSetting, disable the controls in templates which already exists
                        var groupfieldManager = new GroupFieldManager(Credential);
                        // Group field settings for this row's claim code, used below to enable or
                        // disable each control.
                        var requriedValueDt = groupfieldManager.GetGroupField(dvTravelSetting[i]["CLAIM_CODE"].ToTrim());
                        foreach (var item in controlItems)
                        {
                            if (!item.Visible)
                            {
                                continue;
                            }
                            var column2 = new HtmlTableCell
                            {
                                Align = item.Align,
                                Width = item.Width.ToString(CultureInfo.InvariantCulture)
                            };
                            var subClaimTemp = dvTravelSetting[i]["SUB_CLAIM"].ToTrim();
                            string desc = DataUtil.GetCodeDesc(SubClaimTable, subClaimTemp).Trim();

                            // Expense columns show the code's description as a label instead of an
                            // input.
                            if (AppUtil.IsExpense(item.FieldType)) //controlMode.Expense
                            {
                                var lbtn = new Label
                                {
                                    ID = ID + "_" + item.FieldName + "_" + id + "_" + i,
                                    Text = desc
                                };
                                column2.Controls.Add(lbtn);
                                row.Cells.Add(column2);
                                continue;
                            }
                            // dvData[i] is the sorted detail row paired with expense row i.
                            WebControl[] controls = BaseControlHelper.GetControl(ID, EmpNo, dvData[i].Row, item, id, i,
                                                                     ToGetList,
                                                                     TravelRequestUi, Expression, ToSetControlStatus, ClaimToken, SignInToken);

                            foreach (WebControl wc in controls.Where(wc => wc != null))
                            {
                                // Disables a control when the field is configured for another
                                // sub-claim, and re-enables it when it is also configured for this
                                // one. Example: HOTEL listed for A and B stays enabled on row A;
                                // HOTEL listed only for B is disabled on row A; an unlisted field
                                // stays enabled.
                                var dv =
                                    new DataView(requriedValueDt)
                                    {
                                        RowFilter =
                                            "SUB_CLAIM <> '" + dvTravelSetting[i]["SUB_CLAIM"].ToTrim() +
                                            "' AND FIELD='" + item.FieldName.ToTrim() + "'"
                                    };
                                if (dv.Count > 0) wc.Attributes.Add("disabled", "disabled");
                                dv.RowFilter = "SUB_CLAIM = '" + dvTravelSetting[i]["SUB_CLAIM"].ToTrim() +
                                               "' AND FIELD='" + item.FieldName.ToTrim() + "'";
                                if (dv.Count > 0) wc.Attributes.Remove("disabled");
                                column2.Controls.Add(wc);
                            }
                            row.Cells.Add(column2);
                        }
                        table.Rows.Add(row);
                    }
                }
                Controls.Add(table);
                var lblTotal =
                    NamingContainer.FindControl("lblTotal") as Label;
                if (lblTotal != null)
                {
                    double total = TableSource.Rows.Cast<DataRow>().Sum(dr => dr["EMPLOYER_AMOUNT"].ToDouble());
                    lblTotal.Text = FormatUtil.GetDoubleFormat(Math.Round(total, 2).ToString(CultureInfo.InvariantCulture), "", 0);
                }
            }
        }

        /// <summary>
        /// Pushes TableSource values back into the freshly built controls with
        /// EventType.RowDataBound. Expense columns copy SUB_CLAIM into the row instead, and rows
        /// with an empty EMPCODE are skipped.
        /// </summary>
        private void ReBindValue()
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                var dvTemplate = TableSource.DefaultView;
                SortDataInAdapter(dvTemplate);
                var dvTravelSetting = new DataView(ExpenseTable);
                SortTravelSetting(dvTravelSetting);
                var dtTravelSetting = dvTravelSetting.ToTable();

                var dvOnlineSetting = TemplateTable.DefaultView;

                dvOnlineSetting.RowFilter = "ViewFolder='True'";
                if (dvOnlineSetting.Count > 0)
                {
                    var htmlTable = (HtmlTable)Controls[0];
                    if (htmlTable.HasControls())
                    {
                        var subClaimColls = dvOnlineSetting.ToTable().ToCollection<ControlPropertiesItem>(false).ToList();
                        ProcessTemplateWithRunningNo(ref subClaimColls);
                        subClaimColls = subClaimColls.Where(item => item.Visible).ToList();
                        for (int i = 1; i < dtTravelSetting.Rows.Count + 1; i++)
                        {
                            // Rows without an employee code are left unbound.
                            if (string.IsNullOrEmpty(dvTemplate[i - 1]["EMPCODE"].ToTrim())) continue;
                            HtmlTableRow row = htmlTable.Rows[i];
                            if (row.HasControls())
                            {
                                int j = 0;
                                foreach (HtmlTableCell column in row.Cells)
                                {
                                    string columnName = subClaimColls[j].FieldName;
                                    string subClaim = dtTravelSetting.Rows[i - 1]["SUB_CLAIM"].ToTrim();
                                    int id = dtTravelSetting.Rows[i - 1]["ID"].ToInt();

                                    object controlValue = new object();

                                    // The delete cell is skipped before j is used, since it has no
                                    // template item.
                                    if (column.Controls[0] is ImageButton) continue;
                                    if (subClaimColls[j].FieldType.Equals("Expense"))
                                    {
                                        dvTemplate[i - 1][columnName] =
                                            dtTravelSetting.Rows[i - 1]["SUB_CLAIM"];
                                        j++;
                                        continue;
                                    }
                                    if (column.Controls[0] is LiteralControl)
                                    {
                                        //code for adding spaces between fields and caption label
                                        continue;
                                    }
                                    // Passes the stored value, sub-claim and expense ID so the
                                    // control shows the saved data.
                                    BaseControlHelper.SetGetControlValue(i, EmpNo, ClaimCode, SignInToken, ClaimToken, subClaimColls[j], column, ref controlValue, dvTemplate[i - 1][columnName], subClaim, id, EventType.RowDataBound);
                                    j++;
                                }
                            }
                        }
                    }
                }
            }
        }

        // make sure all review rows, no matter edit or not will be no less than 1
        private void AddRecordToSession(Dictionary<int, string> dict)
        {
            // Stored only once; later calls leave the existing dictionary, which CheckSessionData
            // mutates in place.
            if (ViewState["SessionToAdd"] == null)
                ViewState.Add("SessionToAdd", dict);
        }

        // Get data from session, keep ExpenseTable ordered by Claim_trans ID
        private void CheckSessionData(DataView dvTravelSetting)
        {
            // Merges pending additions into ExpenseTable. Keys are temporary IDs between 9000 and
            // 9999 and values are expense codes. Each new entry copies its OriginExpenseTable row,
            // replaces the ID and gets a detail row through AddRow.
            Dictionary<int, string> dict;
            if (ViewState["SessionToAdd"] != null)
                dict = (Dictionary<int, string>)ViewState["SessionToAdd"];
            else
                dict = new Dictionary<int, string>();

            if (ToBeAddedExpenseCode != null && !string.IsNullOrEmpty(ToBeAddedExpenseCode))
                dict.Add(AppUtil.ReturnRandomNum(9000, 9999), ToBeAddedExpenseCode);

            var dt = ExpenseTable;
            DataRow newRow = null;

            foreach (var record in dict)
            {
                // The problem is, when has some modification in object, the travelSetting Will be reordered.
                var dvOriginExpense = new DataView(OriginExpenseTable) { RowFilter = "SUB_CLAIM='" + record.Value + "' " };
                // Codes missing from OriginExpenseTable are ignored.
                if (dvOriginExpense.Count > 0)
                {
                    // Skips IDs already in ExpenseTable, so repeated layouts do not add the same
                    // entry twice.
                    if (!DataUtil.IsRecordExist(ExpenseTable, "ID", record.Key))
                    {
                        newRow = dt.NewRow();
                        // Copies every column from the catalogue row, then overrides ID with the
                        // temporary key.
                        newRow.ItemArray = dvOriginExpense[0].Row.ItemArray;
                        newRow["ID"] = record.Key;
                        dt.Rows.Add(newRow);
                        AddRow(ClaimCode, record.Value);
                    }
                }
            }
            ExpenseTable = dt;
            dvTravelSetting = new DataView(dt);
            SortTravelSetting(dvTravelSetting);
            // The dictionary is stored only when this call added a row.
            if (newRow != null)
            // make sure tha all new row has been updated over the saved data.
            {
                AddRecordToSession(dict);
            }
        }

        private void SortDataInAdapter(DataView dvData)
        {
            // SORT_NO first, then code and REC_ID as tie-breakers, matching the ordering of
            // ExpenseTable.
            dvData.Sort = "SORT_NO,SUBCODE,REC_ID";
        }

        private void SortTravelSetting(DataView dvTravelSetting)
        {
            // Same ordering as the detail view, so index i refers to the same expense in both.
            dvTravelSetting.Sort = "SORT_NO,SUB_CLAIM,ID";
        }

        #endregion

        /// <summary>
        /// Marks the save as failed and shows the required-input message naming the field.
        /// </summary>
        private void SetFalseValue(string headerText)
        {
            IsValid = false;
            var msg = string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, headerText);
            MsgBox.Prompt(Page, msg);
        }

        /// <summary>
        /// Removes the key from the dictionary held in ViewState; there is nothing to do when no
        /// additions are pending.
        /// </summary>
        private void RemoveId(int oldId)
        {
            if (ViewState["SessionToAdd"] != null)
            {
                var temp = (Dictionary<int, string>)ViewState["SessionToAdd"];
                temp.Remove(oldId);
            }
        }

        /// <summary>
        /// Swaps the first AutoRunningNumber item with column number 0 into index 0, so the
        /// descriptors match the cell order. Example: [A, B, R] becomes [R, B, A].
        /// </summary>
        private void ProcessTemplateWithRunningNo(ref List<ControlPropertiesItem> items)
        {
            var haveRunningNoTemplates =
                items.Where(item => item.Type == ControlMode.AutoRunningNumber && item.ColumnNo == 0).ToList();
            if (haveRunningNoTemplates.Any())
            {
                int firstIndex = items.IndexOf(haveRunningNoTemplates.First());
                items.Swap(0, firstIndex);
            }
        }

        /// <summary>
        /// Saves current edits, then rebuilds with IsNew so the new code is appended as a row, and
        /// clears the pending list. It saves again to store the new detail row and rebinds the
        /// controls.
        /// </summary>
        public void AddNewRow(string code)
        {
            SaveData("ADDROW");
            if (!IsValid) return; // validation from SaveData
            ToBeAddedExpenseCode = code;
            IsNew = true;
            Initialize(ToGetList, BeforeUpdate, ExpenseTable);
            IsNew = false;
            // The added row is already in TableSource and ExpenseTable, so the pending list is
            // cleared before the second save.
            ViewState["SessionToAdd"] = null;
            SaveData("ADDROW");
            ReBindValue();
        }

        #endregion
    }
}
