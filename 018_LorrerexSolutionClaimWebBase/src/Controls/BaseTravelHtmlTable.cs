/*
 * Renders a travel transaction's fields as a server-side HTML table and writes the edited values
 * back to the TRV_TRANS table. Initialize loads the field template named by TemplateName and opens
 * the connection. It then sets up DataAdapter with a select over the template's columns, filtered
 * by Condition. LoadAndCreateControl builds rows of label, colon and input cells, GroupColumnCount
 * fields to a row. UpdateData and SaveData walk the same row and cell layout to read each input
 * back into the first data row; SaveData then audits, stamps the amendment reason, asks
 * BeforeUpdate and updates the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Page = System.Web.UI.Page;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Misc;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Claim.Core;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Utils;
using static Lorrerex.Solution.Shared.Resource;
using Lorrerex.Solution.Claim.Core.Items;
using static Lorrerex.Shared.Resource;
using Actor = Lorrerex.Solution.Claim.Core.Actor;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    /// <summary>
    /// Callers set TemplateName, DbToken, Credential, Condition, EmpNo, ClaimToken and SignInToken
    /// before Initialize, and Actor and BeforeUpdate before SaveData, because those methods
    /// dereference or invoke them directly.
    /// </summary>
    public class BaseTravelHtmlTable : HtmlTable
    {
        /// <summary>
        /// SaveData calls this with the data table after the audit and amendment stamp; returning
        /// true lets the update run, while false marks the control invalid and shows the text left
        /// in info as ErrorMessage.
        /// </summary>
        public delegate bool BeforeUpdateHandler(ref string info, DataTable dt);

        /// <summary>
        /// Handed unchanged to BaseControlHelper.GetControl for each field when the controls are
        /// built; Initialize assigns it from its argument.
        /// </summary>
        public delegate DataView GetListDelegate(string category, string claimCode, Dictionary<string, object> parameters);

        /// <summary>
        /// Also handed to GetControl for each field while the controls are built.
        /// </summary>
        public delegate bool SetControlStatusDelegate(string claimCode, string subClaim, string columnName);

        /// <summary>
        /// Passed by ref to SwitchDbType and then configured in DataAdapter_Initialize; its
        /// DS.Tables[0] holds the rows the inputs are bound to and written back into.
        /// </summary>
        public IAdapter DataAdapter;
        public BeforeUpdateHandler BeforeUpdate;
        public GetListDelegate ToGetList;
        public SetControlStatusDelegate ToSetControlStatus;
        #region "Properties"

        public Actor Actor { get; set; }

        public DbToken DbToken { get; set; }
        public DbConnect DbConnect { get; set; }
        //        pass the TravelRequestCode;
        public ClaimToken ClaimToken { get; set; }

        public SignInToken SignInToken { get; set; }


        public Shared.Tokens.CredentialToken Credential { get; set; }
        public Delegate TravelRequestUi { get; set; }
        public Delegate Expression { get; set; }

        //        pass the current staff code;
        public string EmpNo { get; set; }
        public string SupNo { get; set; }

        /// <summary>
        /// Constant module name passed to BaseControlHelper.GetColumns when the column list for the
        /// select is built.
        /// </summary>
        public string ModuleName
        {
            get { return "Travel"; }
        }

        public string TransNo { get; set; }
        public string ReasonAmendment { get; set; }
        /// <summary>
        /// Starts true; UpdateData and SaveData set it false on a missing required value or a
        /// BeforeUpdate rejection, and both return at the first row while it is false.
        /// </summary>
        public bool IsValid { get; set; } = true;

        public string DefaultSingaporeCountryCode { get; set; }
        public List<int> BlankColumnNums { get; set; }
        /// <summary>
        /// Filter text passed to DataUtil.GetSelectCommand together with the column list and table
        /// name; empty by default.
        /// </summary>
        public string Condition { get; set; }
        /// <summary>
        /// Number of fields placed side by side in each table row; each field takes a label, a
        /// colon and an input cell, with a spacer cell between fields.
        /// </summary>
        public int GroupColumnCount { get; set; } = 2;
        public string TemplateName { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Template rows converted to ControlPropertiesItem; the visible ones, in order, decide
        /// which fields are shown and which cell each one sits in.
        /// </summary>
        public DataTable TemplateTable { get; set; }

        #endregion

        public BaseTravelHtmlTable()
        {
            TransNo = string.Empty;
            Condition = string.Empty;
            TemplateName = string.Empty;
        }

        /// <summary>
        /// Needs TemplateTable loaded first, since the column list comes from it. Opens a
        /// connection only when none is held, lets SwitchDbType choose the adapter for it, then
        /// configures the adapter for TRV_TRANS with TRANS_NO and REC_ID as primary columns.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            if (DbConnect == null || DbConnect.dbConn == null)
                OpenConn();
            if (DbConnect != null)
                new BaseHandler(Credential)
                    .SwitchDbType(ref DbConnect.dbConn, ref DataAdapter, DbToken);
            var tableInfo = new TableInfo
            {
                TableName = "TRV_TRANS",
                Columns = BaseControlHelper.GetColumns(TemplateTable, false, ModuleName, false, false).ToArray(),
                PrimaryColumns = new[] { "TRANS_NO", "REC_ID" }
            };
            // The select covers only the template's columns, filtered by Condition; the rows it
            // loads are then read from DataAdapter.DS.
            DataAdapter.SetAdapter(DataUtil.GetSelectCommand(tableInfo.Columns, tableInfo.TableName, Condition), tableInfo);
        }

        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            // Closes and disposes the connection right after the base unload, so it does not
            // outlive the page's unload step.
            Dispose(true);
        }

        /// <summary>
        /// Copies each visible field's input value into the first row of DataAdapter.DS.Tables[0]
        /// without saving it. Relies on Controls holding the rows LoadAndCreateControl built, in
        /// the same order. Stops at the first empty required field with IsValid false and
        /// ErrorMessage set; fields before it have already been written.
        /// </summary>
        public void UpdateData(object sender, EventArgs e)
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                var dv = DataAdapter.DS.Tables[0].DefaultView;

                var tList = TemplateTable.ToCollection<ControlPropertiesItem>().ToList();
                var ctrlPropertiesList = tList.Where(item => item.Visible).ToList();
                if (ctrlPropertiesList.Any())
                {
                    if (HasControls())
                    {
                        // Rows needed for the visible fields. When the quotient is above its
                        // rounded value it is rounded up by truncating and adding one; otherwise
                        // ToInt16 converts it. For 12 fields at 2 per row, 6.0 gives 6 rows; for 5
                        // fields, Math.Round's default to-even rule turns 2.5 into 2, so 3 rows.
                        var dbl = ctrlPropertiesList.Count / GroupColumnCount.ToDouble();
                        var validWCColCount = (dbl - Math.Round(dbl) > 0 ? (int)Math.Truncate(dbl) + 1 : dbl.ToInt16()); //eg. 12/2

                        //eg. the add method allotted the 2 controls in same row ;
                        for (int i = 0, indexOffset = 0; i < validWCColCount; i++)
                        {
                            // The field for a row is i + indexOffset. Each field read bumps
                            // indexOffset and each new row takes one back, so with two per row,
                            // row 0 reads fields 0 and 1, row 1 starts at 1 + 1 = 2, and row 2
                            // starts at 2 + 2 = 4.
                            indexOffset = indexOffset > 0
                                ? indexOffset - 1
                                : indexOffset;

                            var row = Controls[i] as HtmlTableRow;
                            if (!IsValid)
                                return;
                            if (row != null && row.HasControls())
                            {
                                var widthTypeOffset = 0;
                                // With the default of 2 this gives 8 positions: nothing, label,
                                // colon, input, spacer, label, colon, input, matching how
                                // LoadAndCreateControl laid out the cells.
                                var cellCount = GroupColumnCount * 3 + GroupColumnCount; // 2 * 3 + 2
                                for (var j = 0; j < cellCount; j++)
                                {
                                    // Skips the spacer position; j goes from 3 to 5 once the loop
                                    // increments it.
                                    if (j % (2 + 1 + 1) == 3)
                                    {
                                        j++;
                                        continue;
                                    }
                                    if (j % (1 + 1 + 1) == 2) // Cell index: 2, 5
                                    {
                                        // Input cells sit at indices 2 and 6. At j = 2 the offset
                                        // is 0, giving index 2; after the skip, j = 5 with offset
                                        // 1 gives index 6, and j then moves to 7, which the spacer
                                        // test pushes past the end.
                                        var wdTypeindex = widthTypeOffset > 0 ? j + widthTypeOffset : j;

                                        j = wdTypeindex;
                                        var cellIndex = wdTypeindex;
                                        // Ends the pass once the last visible field has been read,
                                        // which happens in a partly filled last row.
                                        if (indexOffset + i > ctrlPropertiesList.Count - 1)
                                            return;

                                        var fieldName = ctrlPropertiesList.ElementAt(indexOffset + i).FieldName;
                                        var fieldType = ctrlPropertiesList.ElementAt(indexOffset + i).FieldType;
                                        var fldType = fieldType;
                                        var description = ctrlPropertiesList.ElementAt(indexOffset + i).HeaderText;
                                        var required = ctrlPropertiesList.ElementAt(indexOffset + i).Required;
                                        object value = new object();
                                        var cell = row.Controls[cellIndex] as HtmlTableCell;
                                        // The third argument is the travel request code from
                                        // ClaimToken. The first data row must exist;
                                        // LoadAndCreateControl adds one when the data is empty.
                                        BaseControlHelper.SetGetControlValue(0, EmpNo, ClaimToken.TravelRequestCode,
                                                                             SignInToken,
                                                                             ClaimToken, ctrlPropertiesList.ElementAt(indexOffset + i),
                                                                             cell, ref value, null, string.Empty, 0, 0, true);
                                        // A required field whose value is null or empty stops the
                                        // whole pass; the message uses the field's header text.
                                        if ((value == null || string.IsNullOrEmpty(value.ToString())) && required)
                                        {
                                            IsValid = false;
                                            ErrorMessage = string.Format(Messages.Alert.RequireInput, description);
                                            return;
                                        }

                                        // Fields whose type is ReadOnly, matched without regard to
                                        // case, are still checked for required input but never
                                        // written back.
                                        if (!fldType.Equals("ReadOnly", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            // Every field goes into row 0 of the default view, the
                                            // same row the controls were built from.
                                            dv[0].Row[fieldName] = value;
                                        }
                                        widthTypeOffset++;
                                        indexOffset++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the inputs into the first data row in the same way as UpdateData, then audits the
        /// table, stamps the amendment reason, runs BeforeUpdate and writes the adapter's data set
        /// to the database. A missing required value returns before anything is audited or saved.
        /// </summary>
        public void SaveData(object sender, EventArgs e)
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                var dv = DataAdapter.DS.Tables[0].DefaultView;

                var tList = TemplateTable.ToCollection<ControlPropertiesItem>().ToList();
                var ctrlPropertiesList = tList.Where(item => item.Visible).ToList();
                if (ctrlPropertiesList.Any())
                {
                    if (HasControls())
                    {
                        var dbl = ctrlPropertiesList.Count / GroupColumnCount.ToDouble();
                        var validWCColCount = (dbl - Math.Round(dbl) > 0 ? (int)Math.Truncate(dbl) + 1 : dbl.ToInt16()); //eg. 12/2

                        //eg. the add method allotted the 2 controls in same row;
                        var reachedEnd = false;
                        // reachedEnd takes the place of UpdateData's early return: running out of
                        // fields in a partly filled last row ends both loops but still falls
                        // through to the save below.
                        for (int i = 0, indexOffset = 0; i < validWCColCount && !reachedEnd; i++)
                        {
                            indexOffset = indexOffset > 0
                                ? indexOffset - 1
                                : indexOffset;

                            var row = Controls[i] as HtmlTableRow;
                            if (!IsValid)
                                return;
                            if (row != null && row.HasControls())
                            {
                                var widthTypeOffset = 0;
                                var cellCount = GroupColumnCount * 3 + GroupColumnCount; // 2 * 3 + 2
                                for (var j = 0; j < cellCount; j++)
                                {
                                    if (j % (2 + 1 + 1) == 3)
                                    {
                                        j++;
                                        continue;
                                    }
                                    if (j % (1 + 1 + 1) == 2) // Cell index: 2, 5
                                    {
                                        var wdTypeindex = widthTypeOffset > 0 ? j + widthTypeOffset : j;

                                        j = wdTypeindex;
                                        var cellIndex = wdTypeindex;
                                        // Set when the field index passes the last visible field;
                                        // the break leaves the cell loop and reachedEnd then ends
                                        // the row loop.
                                        if (indexOffset + i > ctrlPropertiesList.Count - 1)
                                        {
                                            reachedEnd = true;
                                            break;
                                        }

                                        var fieldName = ctrlPropertiesList.ElementAt(indexOffset + i).FieldName;
                                        var fieldType = ctrlPropertiesList.ElementAt(indexOffset + i).FieldType;
                                        var description = ctrlPropertiesList.ElementAt(indexOffset + i).HeaderText;
                                        var required = ctrlPropertiesList.ElementAt(indexOffset + i).Required;
                                        object value = new object();
                                        var cell = row.Controls[cellIndex] as HtmlTableCell;
                                        // As in UpdateData, this passes the travel request code
                                        // from ClaimToken, so ClaimToken must be set before
                                        // saving.
                                        BaseControlHelper.SetGetControlValue(0, EmpNo, ClaimToken.TravelRequestCode, SignInToken,
                                                                           ClaimToken, ctrlPropertiesList.ElementAt(indexOffset + i),
                                                                           cell, ref value, null, string.Empty, 0, 0, true);
                                        if ((value == null || string.IsNullOrEmpty(value.ToString())) && required)
                                        {
                                            IsValid = false;
                                            ErrorMessage = string.Format(Messages.Alert.RequireInput, description);
                                            return;
                                        }

                                        if (!fieldType.Equals("ReadOnly", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            dv[0].Row[fieldName] = value;
                                        }
                                        widthTypeOffset++;
                                        indexOffset++;
                                    }
                                }
                            }
                        }
                        var bhn = new BaseHandler(Credential);
                        // The audit sees the table as read from the inputs, before
                        // REASON_AMENDMENT is stamped, and it runs even if BeforeUpdate rejects
                        // the save afterwards. Actor must be set for its Role.
                        bhn.AuditForUpdate(SignInToken, DataAdapter.DS.Tables[0], TemplateTable, this.Actor.Role, "TRV_TRANS", 0);
                        // A non-empty amendment reason is written into every row of the table, not
                        // only the first.
                        if (!string.IsNullOrEmpty(ReasonAmendment))
                        {
                            var tbl = DataAdapter.DS.Tables[0];
                            foreach (DataRow row in tbl.Rows)
                            {
                                row["REASON_AMENDMENT"] = ReasonAmendment;
                            }
                        }
                        string info = string.Empty;
                        // BeforeUpdate must be assigned; only a true result sends the data set
                        // through DataAdapter.Update, otherwise the text it left in info becomes
                        // ErrorMessage.
                        if (BeforeUpdate(ref info, DataAdapter.DS.Tables[0]))
                        {
                            DataAdapter.Update(DataAdapter.DS);
                        }
                        else
                        {
                            IsValid = false;
                            ErrorMessage = info;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new DbConnect and opens it from DbToken when there is no connection object or
        /// no underlying connection; an existing one that has a connection is kept.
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
        /// Called from OnUnload with true; closes and then disposes the held DbConnect, and does
        /// nothing when none was created.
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
        /// Builds one HtmlTableRow per group of GroupColumnCount visible fields and adds it to
        /// Rows. Each field gets a label cell, a colon cell and an input cell filled by
        /// BaseControlHelper.GetControl from the first data row. Needs DataAdapter configured, so
        /// Initialize calls it after DataAdapter_Initialize.
        /// </summary>
        private void LoadAndCreateControl()
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                FormatHtmlTable();
                var dv = DataAdapter.DS.Tables[0].DefaultView;
                // GetControl reads values from dv[0].Row, so an empty result set gets a blank row
                // to bind to and to write into later.
                if (dv.Count < 1)
                    AddRow();

                var ctls = TemplateTable.ToCollection<ControlPropertiesItem>().ToList();
                ctls = ctls.Where(item => item.Visible).ToList();

                var div = ctls.Count / GroupColumnCount.ToDouble();
                var _rowCount = (div - Math.Round(div) > 0 ? (int)Math.Truncate(div) + 1 : div.ToInt16()); //eg. 12/2
                //eg. the add method allotted the 2 controls in same row;
                var indexOffset = 0;
                for (var i = 0; i < _rowCount; i++)
                {
                    var row = new HtmlTableRow();

                    indexOffset = indexOffset > 0
                                  ? indexOffset - 1
                                  : indexOffset;

                    var cellCount = GroupColumnCount * 3 + GroupColumnCount;
                    for (var j = 0; j < cellCount; j++)
                    {
                        // The last row ends early when fields run out. With 5 fields, row 2 gets
                        // field 4's label, colon and input, then breaks at the spacer position
                        // because the index has reached 5.
                        if (i + indexOffset > ctls.Count - 1)
                            break;
                        var cell = new HtmlTableCell();
                        // Position 0 adds no cell at all, since continue skips Cells.Add, and
                        // every later multiple of 4 becomes a 20px spacer. With two fields,
                        // positions 1 to 7 become label, colon, input, spacer, label, colon,
                        // input.
                        if (j % (2 + 1 + 1) == 0)
                        {
                            if (j > 0)
                                cell.Attributes.Add("width", "20px");
                            else
                                continue;
                        }
                        else
                        {
                            if (ctls[i + indexOffset].Visible)
                            {
                                // The even positions left after the spacer test, 2 and 6, hold the
                                // colon.
                                if (j % (1 + 1) == 0)
                                {
                                    cell.InnerHtml = ":";
                                    cell.Attributes.Add("width", "1%");
                                }
                                else if ((j % (1 + 1 + 1) == 0 && j > 1) || ((j - 1) % (1 + 1 + 1) == 0 && j > 1))
                                {
                                    // Positions 3 and 7 pass the test above and receive the
                                    // field's input controls, with null entries from GetControl
                                    // dropped. Moving indexOffset here makes the next label and
                                    // input belong to the next field.
                                    var ctrl = BaseControlHelper.GetControl(ID, EmpNo, dv[0].Row,
                                                                 ctls[i + indexOffset],
                                                                 ctls[i + indexOffset].ColumnNo.ToInt(), i + indexOffset,
                                                                 ToGetList, TravelRequestUi, Expression, ToSetControlStatus, ClaimToken, SignInToken);

                                    foreach (var wc in ctrl.Where(wc => wc != null))
                                    {
                                        cell.Controls.Add(wc);
                                    }
                                    indexOffset++;

                                }
                                else
                                {
                                    // The remaining positions, 1 and 5, get the label, whose text
                                    // is the header plus a red asterisk for required fields.
                                    var required = ctls[i + indexOffset].Required
                                                   ? "<font color='red'>*</font>"
                                                   : string.Empty;
                                    var iLabe = new Label
                                    {
                                        ID = "lbl" + ctls[i + indexOffset].FieldName,
                                        Text = ctls[i + indexOffset].HeaderText + " " + required
                                    };
                                    cell.Controls.Add(iLabe);
                                    // Uses integer division: with GroupColumnCount 2 the label
                                    // width is 100 / 5 - 5 = 15%.
                                    cell.Attributes.Add("width", (100 / (GroupColumnCount + 3) - 5).ToString(CultureInfo.InvariantCulture) + "%");
                                }
                            }
                            else
                            {
                                indexOffset++;
                                j--;
                            }
                        }
                        row.Cells.Add(cell);
                    }
                    Rows.Add(row);
                }
            }
        }

        /// <summary>
        /// Gives the table full width; called at the start of each build.
        /// </summary>
        private void FormatHtmlTable()
        {
            Attributes.Add("runat", "server");
            Attributes.Add("width", "100%");
        }

        /// <summary>
        /// Appends an empty row to the loaded table so the controls and later writes have a row 0.
        /// </summary>
        private void AddRow()
        {
            var tbl = DataAdapter.DS.Tables[0];
            var row = tbl.NewRow();
            tbl.Rows.Add(row);
        }

        /// <summary>
        /// Disposes the connection only when it holds an underlying connection; DbConnect itself
        /// must already be set.
        /// </summary>
        public void SetDispose()
        {
            if (DbConnect.dbConn != null)
                DbConnect.Dispose();
        }

        /// <summary>
        /// The order matters: the template must be loaded before the adapter, whose columns come
        /// from it, and the adapter before the controls, which read its first row.
        /// </summary>
        public void Initialize(Page page, GetListDelegate getList)
        {
            ToGetList = getList;
            Condition = Condition;
            TemplateTable = TemplateUtil.GetTemplateTable(TemplateName);

            DataAdapter_Initialize();
            LoadAndCreateControl();
        }
    }
}
