/*
 * Builds and reads back a travel claim header form as an HTML table whose fields come from a
 * column template. Initialize loads the template named by TemplateName, points DataAdapter at
 * TRV_TRANS for that template's columns and Condition, then LoadAndCreateControl lays out the
 * visible fields in rows of GroupColumnCount groups, each group a label, a colon and an input
 * cell. UpdateData and SaveData walk the same layout, read each input back and write it into the
 * first row of the adapter's table; SaveData then audits, runs BeforeUpdate and saves. IsValid and
 * ErrorMessage hold the first failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Serialization;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using static Lorrerex.Solution.Claim.Core.Resource;
using Page = System.Web.UI.Page;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Data;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Web.Controls
{
    /// <summary>
    /// This is a control that create dynamic claim header form based on specific columns template selected.
    /// </summary>
    public sealed class TravelHtmlTable : HtmlTable
    {
        #region Data Members
        /// <summary>
        /// Set up in DataAdapter_Initialize; DS.Tables[0] holds the record the form shows and
        /// edits.
        /// </summary>
        public IAdapter DataAdapter;
        /// <summary>
        /// Called by SaveData with the table about to be saved; returning false cancels the save.
        /// It must be assigned before SaveData runs, because it is invoked without a null check.
        /// </summary>
        public BeforeUpdateHandler BeforeUpdate;
        /// <summary>
        /// Passed through to ControlHelper.GetControl when the input controls are built; Initialize
        /// assigns it.
        /// </summary>
        public GetListDelegate ToGetList;
        public SetControlStatusDelegate ToSetControlStatus;
        #endregion

        #region Delegates
        public delegate bool BeforeUpdateHandler(ref string info, DataTable dt);
        public delegate DataView GetListDelegate(string category, string claimCode, Dictionary<string, object> parameters);
        public delegate bool SetControlStatusDelegate(string claimCode, string subClaim, string columnName);
        #endregion

        #region Public Properties
        public Actor Actor { get; set; }
        public DbToken DbToken { get; set; }
        public DbConnect DbConnect { get; set; }
        public string ModuleName { get { return "Travel"; } }
        public ClaimToken ClaimToken { get; set; }
        public SignInToken SignInToken { get; set; }
        public CredentialToken Credential { get; set; }
        public Delegate TravelRequestUi { get; set; }
        public Delegate Expression { get; set; }
        public string EmpNo { get; set; }
        public string SupNo { get; set; }
        public string TransNo { get; set; }
        public string ReasonAmendment { get; set; }
        public string DefaultSingaporeCountryCode { get; set; }
        public List<int> BlankColumnNums { get; set; }
        public string Condition { get; set; }
        public string TemplateName { get; set; }
        public DataTable TemplateTable { get; set; }
        /// <summary>
        /// Number of field groups per table row. Each group takes four cell positions (label,
        /// colon, input and spacer), and the default is 2.
        /// </summary>
        public int GroupColumnCount { get; set; }
        /// <summary>
        /// Starts true; the first empty required field or a rejected save sets it false, and
        /// UpdateData and SaveData return as soon as they find it false at the start of a row.
        /// </summary>
        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }
        #endregion

        #region Constructor
        public TravelHtmlTable()
        {
            GroupColumnCount = 2;
            IsValid = true;
            TransNo = string.Empty;
            Condition = string.Empty;
            TemplateName = string.Empty;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Opens a connection when none exists and lets BaseHandler switch the connection and
        /// adapter for DbToken; both are passed by ref, so either may be replaced. The adapter then
        /// selects the template's columns from TRV_TRANS, filtered by Condition, with TRANS_NO and
        /// REC_ID as keys, so TemplateTable must already be loaded.
        /// </summary>
        private void DataAdapter_Initialize()
        {
            if (DbConnect == null || DbConnect.dbConn == null) OpenConn();
            if (DbConnect != null) new BaseHandler(Credential).SwitchDbType(ref DbConnect.dbConn, ref DataAdapter, DbToken);
           
            var tableInfo = new TableInfo
            {
                TableName = "TRV_TRANS",
                Columns = ControlHelper.GetColumns(TemplateTable, false, ModuleName).ToArray(),
                PrimaryColumns = new[] { "TRANS_NO", "REC_ID" }
            };
            DataAdapter.SetAdapter(DataUtil.GetSelectCommand(tableInfo.Columns, tableInfo.TableName, Condition), tableInfo);
        }

 
        /// <summary>
        /// Closes and disposes the connection when the control unloads.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            Dispose(true);
        }

        /// <summary>
        /// Copies the form's input values into the first row of the adapter's table without saving.
        /// It relies on the rows built by LoadAndCreateControl being the control's children in the
        /// same order, and on the adapter's table having at least one row.
        /// </summary>
        public void UpdateData(object sender, EventArgs e)
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                var data = DataAdapter.DS.Tables[0].DefaultView;
                var fields = TemplateTable.ToCollection<ControlPropertiesItem>(false, true).ToList();
                var columns = fields.Where(item => item.Visible).ToList();
                if (columns.Any())
                {
                    if (HasControls())
                    {
                        // Rows needed for the visible fields, rounded up when fields don't divide
                        // evenly: with 5 fields and 2 groups the quotient is 2.5, Math.Round gives
                        // 2 under banker's rounding, the difference is positive, so there are 3
                        // rows.
                        double groupPartionCount = columns.Count / GroupColumnCount.ToDouble();                       
                        int rows = groupPartionCount - Math.Round(groupPartionCount) > 0 ? Convert.ToInt32(Math.Truncate(groupPartionCount)) + 1 : Lorrerex.Solution.Claim.Core.Extensions.ToInt16(groupPartionCount);
                        int dynamicIndex = 0;

                        for (int i = 0; i < rows; i++)
                        {                            
                            // Each row starts one field back from where the last row ended, and
                            // adding the row index i makes up for it, so the field in use is
                            // dynamicIndex + i. With 2 groups, row 0 reads fields 0 and 1, then
                            // dynamicIndex is 2, drops to 1 for row 1, and row 1 reads fields 2
                            // and 3.
                            dynamicIndex = dynamicIndex > 0 ? dynamicIndex - 1 : dynamicIndex;
                            var row = Controls[i] as HtmlTableRow;
                            if (!IsValid) return;
                            if (row != null && row.HasControls())
                            {
                                int dynamicConstant = 0;
                                // Four cell positions per group, so 8 with the default 2 groups.
                                int cells = (GroupColumnCount * 3) + (GroupColumnCount);

                                // Moves j to the input cells only. With 2 groups, j=2 matches j %
                                // 3 == 2 and reads cell 2; j=3 is a spacer position and jumps to
                                // 5; j=5 is shifted by dynamicConstant 1 to cell 6; j=7 jumps past
                                // the end. Cells 2 and 6 are where LoadAndCreateControl put the
                                // inputs.
                                for (int j = 0; j < cells; j++)
                                {
                                    if (j % 4 == 3)
                                        j = j + 1;
                                    else if (j % 3 == 2)
                                    {
                                        var ind = dynamicConstant > 0 ? j + dynamicConstant : j;
                                        j = ind;
                                        var colIndex = ind;
                                        // A last row with fewer fields than groups ends here; in
                                        // UpdateData this returns from the whole method.
                                        if (dynamicIndex + i > columns.Count - 1)
                                            return;
                                        var fieldName = columns.ElementAt(dynamicIndex + i).FieldName;
                                        var fieldTypeName = columns.ElementAt(dynamicIndex + i).FieldType;
                                        var textName = columns.ElementAt(dynamicIndex + i).HeaderText;
                                        var required = columns.ElementAt(dynamicIndex + i).Required;
                                        object valData = new object();
                                        var tc = row.Controls[colIndex] as HtmlTableCell;                                        
                                        // valData is passed by ref and is the value checked and
                                        // stored below, so this call supplies the field's value
                                        // from the cell.
                                        ControlHelper.SetGetControlValue(0,EmpNo, ClaimToken.TravelRequestCode, SignInToken, ClaimToken, columns.ElementAt(dynamicIndex + i), tc, ref valData);

                                        // A required field whose value is null or an empty string
                                        // stops the walk, marks the form invalid and builds the
                                        // message from the field's header text.
                                        if ((valData == null || string.IsNullOrEmpty(valData.ToString())) && required)
                                        {
                                            IsValid = false;
                                            ErrorMessage = string.Format(Messages.Alert.RequireInput, textName);
                                            return;
                                        }

                                        // Fields of type ReadOnly, in any letter case, are never
                                        // written back; every other field overwrites the column
                                        // named by FieldName in the first row.
                                        if (!fieldTypeName.Equals("ReadOnly", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            data[0].Row[fieldName] = valData;
                                        }
                                        dynamicConstant += 1;
                                        dynamicIndex += 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does what UpdateData does, then audits, stamps ReasonAmendment and saves through
        /// DataAdapter if BeforeUpdate accepts the table. An empty required field returns before
        /// any of these steps, so nothing is audited or saved.
        /// </summary>
        public void SaveData(object sender, EventArgs e)
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                var data = DataAdapter.DS.Tables[0].DefaultView;
                var fields = TemplateTable.ToCollection<ControlPropertiesItem>(false, true).ToList();
                var columns = fields.Where(item => item.Visible).ToList();

                if (columns.Any())
                {
                    if (HasControls())
                    {                       
                        double groupPartionCount = columns.Count / GroupColumnCount.ToDouble();
                        int rows = groupPartionCount - Math.Round(groupPartionCount) > 0 ? Convert.ToInt32(Math.Truncate(groupPartionCount)) + 1 : Lorrerex.Solution.Claim.Core.Extensions.ToInt16(groupPartionCount);
                        int dynamicIndex = 0;
                        for (int i = 0; i < rows; i++)
                        {                            
                            dynamicIndex = dynamicIndex > 0 ? dynamicIndex - 1 : dynamicIndex;
                            var row = Controls[i] as HtmlTableRow;
                            if (!IsValid) return;
                            if (row != null && row.HasControls())
                            {
                                int dynamicConstant = 0;
                                int cells = (GroupColumnCount * 3) + (GroupColumnCount);

                                for (int j = 0; j < cells; j++)
                                {
                                    if (j % 4 == 3)
                                        j = j + 1;
                                    else if (j % 3 == 2)
                                    {
                                        var ind = dynamicConstant > 0 ? j + dynamicConstant : j;
                                        j = ind;
                                        var colIndex = ind;
                                        if (dynamicIndex + i > columns.Count - 1)
                                            break;
                                        var fieldName = columns.ElementAt(dynamicIndex + i).FieldName;
                                        var fieldTypeName = columns.ElementAt(dynamicIndex + i).FieldType;
                                        var textName = columns.ElementAt(dynamicIndex + i).HeaderText;
                                        var required = columns.ElementAt(dynamicIndex + i).Required;
                                        object valData = new object();
                                        var tc = row.Controls[colIndex] as HtmlTableCell;
                                        ControlHelper.SetGetControlValue(0, EmpNo, ClaimToken.TravelRequestCode, SignInToken, ClaimToken, columns.ElementAt(dynamicIndex + i), tc, ref valData);

                                        if ((valData == null || string.IsNullOrEmpty(valData.ToString())) && required)
                                        {
                                            IsValid = false;
                                            ErrorMessage = string.Format(Messages.Alert.RequireInput, textName);
                                            return;
                                        }

                                        if (!fieldTypeName.Equals("ReadOnly", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            data[0].Row[fieldName] = valData;                                            
                                        }
                                        dynamicConstant += 1;
                                        dynamicIndex += 1;
                                    }
                                }
                            }
                        }
                        // The audit runs against TRV_TRANS with the template and the actor's role,
                        // before ReasonAmendment is applied and before BeforeUpdate is asked.
                        new BaseHandler(Credential).AuditForUpdate(SignInToken,DataAdapter.DS.Tables[0], TemplateTable, Actor.Role, "TRV_TRANS", 0);               
              
                        // Every row of the table gets the same reason; a null or empty
                        // ReasonAmendment leaves the column untouched.
                        if (!String.IsNullOrEmpty(ReasonAmendment))
                        {
                            var dataTable = DataAdapter.DS.Tables[0];
                            foreach (DataRow dr in dataTable.Rows) {
                                dr["REASON_AMENDMENT"] = ReasonAmendment;
                            }                            
                        }

                        var resultStr = string.Empty;
                        // Only a true result persists the whole DataSet; on false nothing is
                        // saved, IsValid turns false and the text BeforeUpdate put in resultStr
                        // becomes ErrorMessage.
                        if (BeforeUpdate(ref resultStr, DataAdapter.DS.Tables[0]))
                        {                            
                            DataAdapter.Update(DataAdapter.DS);
                        }
                        else
                        {
                            IsValid = false;
                            ErrorMessage = resultStr;
                        }                        
                    }
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Creates a new DbConnect and opens it from DbToken only when there is no usable
        /// connection.
        /// </summary>
        private void OpenConn()
        {
            if (DbConnect == null || DbConnect.dbConn == null)
            {
                DbConnect = new DbConnect();
                DbConnect.OpenConnection(DbToken);
            }
        }
        private void Dispose(bool disposing)
        {
            if (disposing && DbConnect != null)
            {
                DbConnect.CloseConnection();
                DbConnect.Dispose();
            }
        }

        /// <summary>
        /// Adds a blank record when the adapter's table is empty, so data[0] exists for GetControl,
        /// then fills each row with one label, colon and input cell per group and a 20px spacer
        /// between groups. With 2 groups a full row has 7 cells: label 0, colon 1, input 2, spacer
        /// 3, label 4, colon 5, input 6.
        /// </summary>
        private void LoadAndCreateControl()
        {
            if (TemplateTable != null && TemplateTable.Rows.Count > 0)
            {
                
                FormatHtmlTable();
                var data = DataAdapter.DS.Tables[0].DefaultView;
                if (data.Count < 1) AddRow();
                var fields = TemplateTable.ToCollection<ControlPropertiesItem>(false, true).ToList();
                var columns = fields.Where(item => item.Visible).ToList();
                fields = columns;
                double groupPartionCount = columns.Count / GroupColumnCount.ToDouble();
                int rows = groupPartionCount - Math.Round(groupPartionCount) > 0 ? Convert.ToInt32(Math.Truncate(groupPartionCount)) + 1 : Lorrerex.Solution.Claim.Core.Extensions.ToInt16(groupPartionCount);
                int dynamicIndex = 0;

                for (int i = 0; i < rows; i++)
                {
                    var row = new HtmlTableRow();
                    dynamicIndex = dynamicIndex > 0 ? dynamicIndex - 1 : dynamicIndex;
                    var cellCounts = (GroupColumnCount * 3) + (GroupColumnCount);
                    for (int j = 0; j < cellCounts; j++)
                    {
                        // Ends the row once every field is placed, so the last row may hold fewer
                        // groups.
                        if (dynamicIndex + i > columns.Count - 1)
                        {
                            break;
                        }
                        var tc = new HtmlTableCell();
                        // Position 0 adds no cell, because continue skips the Add below; later
                        // multiples of 4 add the spacer between groups.
                        if (j % 4 == 0)
                        {
                            if (j > 0) {
                                tc.Attributes.Add("width", "20px");        
                            }
                            else continue;
                        }                           
                        else
                        {
                            if (fields[dynamicIndex + i].Visible) {
                                // With 2 groups, even positions are the colon cells, positions 3
                                // and 7 (j % 3 == 0 or (j - 1) % 3 == 0, with j above 1) hold the
                                // input, and positions 1 and 5 the label.
                                if (j % 2 == 0)
                                {
                                    tc.InnerHtml = ":";
                                    tc.Attributes.Add("width", "1%");
                                }
                                else if ((j % 3 == 0 || (j - 1) % 3 == 0) && j > 1)
                                {
                                    var table = new DataTable();
                                    // An Expression is split on the dot, and both trimmed parts go
                                    // with EmpNo to GetExpressionTable, so it must contain a dot;
                                    // the resulting table is handed to GetControl.
                                    if (!string.IsNullOrEmpty(fields[dynamicIndex + i].Expression))
                                    {
                                        var expClass = fields[dynamicIndex + i].Expression.Split(new[] { '.' });
                                        table = new BaseHandler(Credential).GetExpressionTable(expClass[0].Trim(), expClass[1].Trim(), EmpNo);
                                    }
                                    var cons = ControlHelper.GetControl(ID, EmpNo, data[0].Row, fields[dynamicIndex + i], fields[dynamicIndex + i].ColumnNo.ToInt(), dynamicIndex + i,
                                        ToGetList, TravelRequestUi, Expression, ToSetControlStatus, ClaimToken, SignInToken, table);
                                    foreach (var webControl in cons.Where(wc => wc != null))
                                    {
                                        tc.Controls.Add(webControl);
                                        // Each control of a field not marked Editable gets
                                        // disabled="disabled".
                                        if (!fields[dynamicIndex + i].Editable) webControl.Attributes.Add("disabled", "disabled");
                                    }
                                    // The field index advances only after the input cell, so a
                                    // group's label, colon and input all use the same field.
                                    dynamicIndex += 1;
                                }
                                else {
                                    var reqLbl = fields[dynamicIndex + i].Required ? "<font color='red'>*</font>" : string.Empty;
                                    var label = new Label { ID = "lbl" + fields[dynamicIndex + i].FieldName, Text = fields[dynamicIndex + i].HeaderText + " " + reqLbl };
                                    tc.Controls.Add(label);
                                    // Label width in integer arithmetic: with 2 groups, 100 / 5 =
                                    // 20, minus 5 gives "15%".
                                    tc.Attributes.Add("width", ((100/(GroupColumnCount + 3)) - 5).ToString(CultureInfo.InvariantCulture) + "%");
                                }                        
                            } else {
                                dynamicIndex = dynamicIndex + 1;
                                j = j - 1;
                            }
                        }                        
                        row.Cells.Add(tc);                        
                    }
                    Rows.Add(row);
                }
            }
        }

        private void FormatHtmlTable()
        {
            Attributes.Add("runat", "server");
            Attributes.Add("width", "100%");
        }

        /// <summary>
        /// Adds one empty row to the adapter's table so the form has a record to show and to write
        /// back into.
        /// </summary>
        private void AddRow()
        {
            var dataTable = DataAdapter.DS.Tables[0];
            var dataRow = dataTable.NewRow();
            dataTable.Rows.Add(dataRow);
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// Disposes the connection when it holds one; DbConnect itself must not be null when this
        /// is called.
        /// </summary>
        public void SetDispose()
        {
            if (DbConnect.dbConn != null)
                DbConnect.Dispose();
        }

        /// <summary>
        /// Runs the setup steps in the order they depend on each other: the template first, then
        /// the adapter that selects its columns, then the controls that read the adapter's first
        /// row. TemplateName and Condition must be set before the call.
        /// </summary>
        public void Initialize(Page page, GetListDelegate getList)
        {
            ToGetList = getList;
            Condition = Condition;
            TemplateTable = TemplateUtil.GetTemplateTable(TemplateName);
            DataAdapter_Initialize();
            LoadAndCreateControl();
        }
        #endregion
    }
}
