/*
 * Builds an entry form for one CLM_TRAVEL_TRX record as rows of an HTML table, then reads the
 * entered values back into that record and saves it. Initialize loads a template DataTable that
 * describes the fields. It sets up a data adapter whose select uses the template columns and
 * QueryCondition, and then lays out a label, a colon and an input control for each visible field,
 * GroupColumnCount fields per row. UpdateData and SaveData walk the same rows and cells by
 * position, check required fields and copy values into the first data row. SaveData then asks
 * EventBeforeUpdate for approval and updates through the adapter. The builder's cell arithmetic
 * and the cell positions read back must stay in step, and the connection given to Initialize is
 * closed when the control unloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// Each instance edits one data row: every bind and write-back uses dv[0] of
    /// DataAdapter.DS.Tables[0], so if QueryCondition matches several rows, only the first is shown
    /// and changed.
    /// </summary>
    public class ClmHtmlTableControls : HtmlTable
    {
        /// <summary>
        /// Key columns handed to the adapter's TableInfo; a new value takes effect only if it is
        /// set before Initialize.
        /// </summary>
        private string[] sPrimaryKey = {"TRANS_NO", "REC_ID"};

        public DbConnect Conn
        {
            get { return DbConn; }
            set { DbConn = value; }
        }

        #region 警告!!!NO 1 Definition Begin
        public Delegate DelegateTravelReqUi { get; set; }

        public Delegate DelegateGetExpression { get; set; }

        #endregion 警告!!!NO 1 Definition End

        #region 警告!!!NO 2 Definition Begin
        public string TransNo { get; set; }

        public string[] PrimaryKey
        {
            get { return sPrimaryKey; }
            set { sPrimaryKey = value; }
        }

        public string QueryCondition { get; set; }

        public string TemplateFilePath { get; set; }

        #region should never define in instance level
        /// <summary>
        /// Fields per table row. The cell arithmetic below lines up with the default of 2: a spacer
        /// at col % 4 == 0, and labels, colons and controls chosen by col % 2 and col % 3. See the
        /// traces in LoadAndCreateControl and UpdateData before changing it.
        /// </summary>
        private int _iGroupColumnCount = 2;

        public int GroupColumnCount
        {
            get { return _iGroupColumnCount; }
            set { _iGroupColumnCount = value; }
        }

        /// <summary>
        /// should never define in instance level
        /// </summary>
        public List<int> LstBlankColumnNum { get; set; }

        /// <summary>
        /// should never define in instance level
        /// </summary>
        public DataTable DtTemplateTable { get; set; }
        #endregion

        #endregion 警告!!!NO 2 Definition End


        public event SaveEvent SaveEventHandler;

        /// <summary>
        /// Starts true, and UpdateData and SaveData only ever set it to false, so a caller retrying
        /// after a failed check must reset it, or both methods stop before reading any field.
        /// </summary>
        private bool bIsValid = true;

        public bool IsValid
        {
            get { return bIsValid; }
            set { bIsValid = value; }
        }

        /// <summary>
        /// Empty strings rather than nulls, so the template lookup, the select command and
        /// SetGetControlValue get a string even when the page sets nothing.
        /// </summary>
        public ClmHtmlTableControls()
        {
            TemplateFilePath = string.Empty;
            QueryCondition = string.Empty;
            TransNo = string.Empty;
        }
        /// <summary>
        /// 當重緄htmltable setting時
        /// </summary>
        /// <param name="e"></param>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
            // This closes and disposes the very DbConnect object the caller passed to Initialize,
            // so the page must not use that connection after this control unloads.
            Dispose(true);
        }

        protected void Dispose(bool disposing)
        {
            if (disposing && DbConn != null)
            {
                DbConn.CloseConnection();
                DbConn.Dispose();
            }
        }

        /// <summary>
        /// TemplateFilePath, QueryCondition, PrimaryKey and dbToken must be set before this call.
        /// The steps run in order (template, adapter, controls) because each one reads what the one
        /// before it stored.
        /// </summary>
        public void Initialize(System.Web.UI.Page page,
                               ref DbConnect DbConn,
                               GetListDelegate GetList)
        {
            GetListData = GetList;
            QueryCondition = QueryCondition;

            DtTemplateTable = UserControlsHelper.GetTemplateFile(TemplateFilePath);

            DataAdapter_Initialize(ref DbConn);

            LoadAndCreateControl(ref DbConn);
        }

        public DbToken dbToken { get; set; }

        public string DefaultSingaporeCountryCode { get; set; }

        public string sModuleName
        {
            // Fixed module name passed to GetColumns when choosing the adapter's columns.
            get { return "eTravel"; }
        }

        public string EmpNo { get; set; }
        public string Approver { get; set; }
        public string ReasonAmendment { get; set; }

        public IAdapter DataAdapter;

        public GetListDelegate GetListData;

        public SetControlStatusDelegate ToSetControlStatusDelegate;

        /// <summary>
        /// Must be assigned before SaveData calls it, because it is invoked with no null check; a
        /// false result blocks the database update and supplies ErrorMessage.
        /// </summary>
        public BeforeUpdateDelegate EventBeforeUpdate;

        private void DataAdapter_Initialize(ref DbConnect DbConn)
        {
            this.DbConn = DbConn;
            // DataAdapter is passed by ref so SwitchDbType can assign it; SetAdapter is called on
            // it right after, so it must not be null here.
            Helper.SwitchDbType(ref this.DbConn.dbConn, ref DataAdapter, dbToken);
            TableInfo tblInfo = new TableInfo()
            {
                TableName = "CLM_TRAVEL_TRX",
                PrimaryColumns = PrimaryKey,
                Columns = UserControlsHelper.GetColumns(DtTemplateTable, false, sModuleName, true, false).ToArray()
            };
            // The select lists only the template's columns, filtered by QueryCondition.
            // LoadAndCreateControl reads DS.Tables[0] straight after, so that table must exist
            // once this returns.
            DataAdapter.SetAdapter(Helper.AssembleSelectCommand(tblInfo.Columns, tblInfo.TableName, QueryCondition, ""), tblInfo);
        }

        private void LoadAndCreateControl(ref DbConnect dbConn)
        {
            if (DtTemplateTable != null && DtTemplateTable.Rows.Count > 0)
            {
                DbConn = dbConn;

                FormatHtmlTable();

                var dv = DataAdapter.DS.Tables[0].DefaultView;
                // When the query returns no row, a blank one is added so that dv[0] exists both
                // for binding the controls and for the values written back later.
                if (dv.Count < 1)
                {
                    //判斷是否 代入
                    AddRow();
                }

                var hshListofControl = DtTemplateTable.ToCollection<ControlProperties>().ToArray();

                var lstTemplateFields =
                    from vSelected in hshListofControl
                    where vSelected.Visible
                    select vSelected;
                // From here on the array holds visible fields only, so the index a + rCount2
                // counts visible fields, the same numbering UpdateData and SaveData use through
                // lstTemplateFields.
                hshListofControl = lstTemplateFields.ToArray();

                double dEachRow = Convert.ToDouble(lstTemplateFields.Count()) / GroupColumnCount;
                // Rows needed, with the default GroupColumnCount of 2: five visible fields give
                // 2.5, Math.Round gives 2 (banker's rounding), the difference 0.5 is positive, so
                // rCount is 2 + 1 = 3. Four fields give 2.0 and a zero difference, so two rows.
                int rCount = dEachRow - Math.Round(dEachRow) > 0 ? Extensionz.ToInt(Math.Truncate(dEachRow)) + 1 : Extensionz.ToInt(dEachRow);

                int rCount2 = 0;
                for (int a = 0; a < rCount; a++)
                {
                    var mRow = new HtmlTableRow();

                    // rCount2 counts controls placed so far, less one per started row, so a +
                    // rCount2 is the first field of row a. With two per row, row 0 starts at field
                    // 0, row 1 at 1 + 1 = 2, and row 2 at 2 + 2 = 4.
                    rCount2 = rCount2 > 0 ? rCount2 - 1 : rCount2;
                    // For GroupColumnCount 2 (colCount 8): col 0 adds nothing, col 1 is a label,
                    // col 2 a colon, col 3 a control, col 4 a 20px spacer, col 5 a label, col 6 a
                    // colon and col 7 a control. The row then holds seven cells at indexes 0 to 6,
                    // with controls at 2 and 6.
                    for (int col = 0, colCount = GroupColumnCount * 3 + GroupColumnCount; col < colCount; col++)
                    {
                        // Ends the row once the index passes the last visible field. With five
                        // fields, row 2 gets only label, colon and control for field 4.
                        if (a + rCount2 > lstTemplateFields.Count() - 1)
                            break;

                        var tbcell = new HtmlTableCell();
                        if (col % 4 == 0)
                        {
                            if (col > 0)
                                tbcell.Attributes.Add("width", "20px");
                            else
                                continue;
                        }
                        else if (hshListofControl[(a + rCount2)].Visible)
                        {
                            if (col % 2 == 0)
                            {
                                tbcell.InnerHtml = ":";
                                tbcell.Attributes.Add("width", "1%");
                            }
                            else if ((col % 3 == 0 || (col - 1) % 3 == 0) && col > 1)
                            {
                                // GetControl builds the inputs for this field, bound to the first
                                // data row. rCount2 moves on only after the control is placed, so
                                // the label and colon before it describe the same field.
                                System.Web.UI.WebControls.WebControl[] obj = UserControlsHelper.GetControl(ref dbConn, EmpNo, dv[0].Row, hshListofControl[(a + rCount2)],
                                                                                                      Extensionz.ToInt32(hshListofControl[(a + rCount2)].ColNum), a + rCount2, GetListData, DelegateTravelReqUi, DelegateGetExpression, ToSetControlStatusDelegate, false);
                                foreach (var item in obj)
                                {
                                    // Null entries in the returned array are skipped rather than
                                    // added to the cell.
                                    if (item != null)
                                        tbcell.Controls.Add(item);
                                }
                                rCount2++;
                            }
                            else
                            {
                                string required = hshListofControl[(a + rCount2)].Required ? "<font color='red'>*</font>": "";
                                // Label ID is "lbl" plus the field name; required fields get a red
                                // asterisk after the header text.
                                var lblName = new Label() {ID = "lbl" + hshListofControl[(a + rCount2)].FieldName, Text = hshListofControl[(a + rCount2)].HeaderText + " " + required};
                                tbcell.Controls.Add(lblName);
                                // Integer arithmetic: with two fields per row, 100 / 5 - 5 = 15%.
                                tbcell.Attributes.Add("width", (100 / (GroupColumnCount + 3) - 5) + "%");
                            }

                        }
                        else
                        {
                            rCount2++;
                            col--;
                        }

                        mRow.Cells.Add(tbcell);
                    }
                    this.Rows.Add(mRow);
                }
            }
        }

        private void FormatHtmlTable()
        {
            // Appending the ticks gives the table a different ID each time it is built.
            this.ID = "tblrequest" + DateTime.Now.Ticks;
            this.Attributes.Add("runat", "server");
            this.Attributes.Add("width", "100%");
        }
        /// <summary>
        /// Copies the entered values into the first data row without saving. It finds cells by the
        /// builder's layout, so this.Controls[i] must be the rows LoadAndCreateControl added, in
        /// order. At the first empty required field it sets IsValid false and ErrorMessage and
        /// stops, and the fields before it stay written.
        /// </summary>
        public void UpdateData(object sender, EventArgs e)
        {
            if (DtTemplateTable != null && DtTemplateTable.Rows.Count > 0)
            {
                var dv = DataAdapter.DS.Tables[0].DefaultView;

                var hshListofControl = DtTemplateTable.ToCollection<ControlProperties>().ToArray();

                var lstTemplateFields =
                   from vSelected in hshListofControl
                   where vSelected.Visible
                   select vSelected;


                if (lstTemplateFields.Any() && this.HasControls())
                {
                    double dEachRow = Convert.ToDouble(lstTemplateFields.Count()) / GroupColumnCount;
                    int rCount = dEachRow - Math.Round(dEachRow) > 0 ? Extensionz.ToInt(Math.Truncate(dEachRow)) + 1 : Extensionz.ToInt(dEachRow);
                    int rCount2 = 0;
                    for (int i = 0; i < rCount; i++)
                    {
                        rCount2 = rCount2 > 0 ? rCount2 - 1 : rCount2;

                        // A control at this position that is not a row is skipped.
                        var table = this.Controls[i] as HtmlTableRow;

                        if (!IsValid) break;
                        if (table != null && table.HasControls())
                        {
                            int icol = 0;
                            // For GroupColumnCount 2: col 2 meets col % 3 == 2 with icol 0 and
                            // reads cell 2. At col 3 the value jumps to 4, and the loop's
                            // increment makes it 5. Col 5 meets the test again and, with icol 1,
                            // reads cell 5 + 1 = 6. Col 7 jumps past the end. Cells 2 and 6 are
                            // the builder's control cells.
                            for (int col = 0, colCount = GroupColumnCount * 3 + GroupColumnCount; col < colCount; col++)
                            {
                                if (col % 4 == 3)
                                {
                                    col += 1;
                                    continue;
                                }
                                if ((col % 3) == 2)
                                {
                                    int currentcol = icol > 0 ? col + icol : col;
                                    col = currentcol;
                                    int currentcol2 = currentcol;

                                    // Past the last visible field the whole method returns, which
                                    // ends the short final row.
                                    if (rCount2 + i > lstTemplateFields.Count() - 1) return;

                                    string colname = lstTemplateFields.ElementAt(rCount2 + i).FieldName;
                                    string colheadtext = lstTemplateFields.ElementAt(rCount2 + i).HeaderText;
                                    string sfieldtype = lstTemplateFields.ElementAt(rCount2 + i).sFieldType;
                                    var Required = lstTemplateFields.ElementAt(rCount2 + i).Required;

                                    object colvalue = new object();

                                    var htmltablecell = table.Controls[currentcol2] as HtmlTableCell;

                                    // colvalue is passed by ref for SetGetControlValue to fill
                                    // from this cell, with VStyleEventType.Save.
                                    UserControlsHelper.SetGetControlValue(0, TransNo, lstTemplateFields.ElementAt(rCount2 + i), htmltablecell,
                                                                          ref colvalue, null, string.Empty,0, VStyleEventType.Save);
                                    

                                    // A null or empty value in a required field fails at once, and
                                    // the fields after it are not read.
                                    if ((colvalue == null || string.IsNullOrEmpty(colvalue.ToString())) && Required)
                                    {
                                        IsValid = false;
                                        ErrorMessage = colheadtext + " is required field.";
                                        return;
                                    }
                                    // ReadOnly fields (matched case-insensitively) are still
                                    // checked as required but never written to the row.
                                    if (!sfieldtype.Equals("ReadOnly", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        dv[0].Row[colname] = colvalue;
                                    }

                                    icol++;
                                    rCount2++;
                                }
                            }
                        }
                    }

                }

            }
        }
        /// <summary>
        /// Runs the same reading pass as UpdateData, but running out of fields only ends the loops,
        /// so the save after them still runs. It then stamps the amendment reason and updates
        /// through the adapter.
        /// </summary>
        public void SaveData(object sender, EventArgs e)
        {
            if (DtTemplateTable != null && DtTemplateTable.Rows.Count > 0)
            {
                var dv = DataAdapter.DS.Tables[0].DefaultView;

                var hshListofControl = DtTemplateTable.ToCollection<ControlProperties>().ToArray();

                var lstTemplateFields =
                   from vSelected in hshListofControl
                   where vSelected.Visible
                   select vSelected;


                if (lstTemplateFields.Any() && this.HasControls())
                {
                    double dEachRow = Convert.ToDouble(lstTemplateFields.Count()) / GroupColumnCount;
                    int rCount = dEachRow - Math.Round(dEachRow) > 0 ? Extensionz.ToInt(Math.Truncate(dEachRow)) + 1 : Extensionz.ToInt(dEachRow);
                    int rCount2 = 0;
                    bool bEndReached = false;
                    for (int i = 0; i < rCount && !bEndReached; i++)
                    {
                        rCount2 = rCount2 > 0 ? rCount2 - 1 : rCount2;

                        var table = this.Controls[i] as HtmlTableRow;

                        // An IsValid already false, for example from an earlier UpdateData, stops
                        // the save before anything is read.
                        if (!IsValid) return;
                        if (table != null && table.HasControls())
                        {
                            int icol = 0;
                            for (int col = 0, colCount = GroupColumnCount * 3 + GroupColumnCount; col < colCount; col++)
                            {
                                if (col % 4 == 3)
                                {
                                    col += 1;
                                    continue;
                                }
                                if ((col % 3) == 2)
                                {
                                    int currentcol = icol > 0 ? col + icol : col;
                                    col = currentcol;
                                    int currentcol2 = currentcol;

                                    if (rCount2 + i > lstTemplateFields.Count() - 1)
                                    {
                                        // Unlike UpdateData, leaving through this flag lets the
                                        // code after the loops run.
                                        bEndReached = true;
                                        break;
                                    }

                                    string colname = lstTemplateFields.ElementAt(rCount2 + i).FieldName;
                                    string colheadtext = lstTemplateFields.ElementAt(rCount2 + i).HeaderText;
                                    string sfieldtype = lstTemplateFields.ElementAt(rCount2 + i).sFieldType;
                                    var Required = lstTemplateFields.ElementAt(rCount2 + i).Required;

                                    object colvalue = new object();

                                    var htmltablecell = table.Controls[currentcol2] as HtmlTableCell;

                                    UserControlsHelper.SetGetControlValue(0, TransNo, lstTemplateFields.ElementAt(rCount2 + i), htmltablecell,
                                                                          ref colvalue, null, string.Empty, 0, VStyleEventType.Save);
                                    

                                    if ((colvalue == null || string.IsNullOrEmpty(colvalue.ToString())) && Required)
                                    {
                                        IsValid = false;
                                        ErrorMessage = colheadtext + " is required field.";
                                        return;
                                    }
                                    if (!sfieldtype.Equals("ReadOnly", StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        dv[0].Row[colname] = colvalue;
                                    }

                                    icol++;
                                    rCount2++;
                                }
                            }
                        }
                    }


                    if (!string.IsNullOrEmpty(ReasonAmendment))
                    {
                        // A non-empty ReasonAmendment goes into REASON_AMENDMENT of every row in
                        // the table, not only the edited first row.
                        foreach (DataRow dr in DataAdapter.DS.Tables[0].Rows)
                        {
                            dr["REASON_AMENDMENT"] = ReasonAmendment;
                        }
                    }


                    string msg = string.Empty;
                    // True lets the adapter write the dataset to the database. False leaves the
                    // changes unsaved, sets IsValid false and reports msg as ErrorMessage.
                    if (EventBeforeUpdate.Invoke(ref DbConn, ref msg, DataAdapter.DS.Tables[0]))
                    {
                        DataAdapter.Update(DataAdapter.DS);
                    }
                    else
                    {
                        IsValid = false;
                        ErrorMessage = msg;
                    }
                }
            }



        }

        public string ErrorMessage { get; set; }

        public void AddRow()
        {
            // The new row gets the column defaults and is in Added state, so dv[0] refers to it
            // when the query returned nothing.
            DataTable dtable = DataAdapter.DS.Tables[0];
            DataRow dr = dtable.NewRow();
            dtable.Rows.Add(dr);

        }

        private DbConnect DbConn;
        public delegate bool SaveEvent(object sender, EventArgs e);
        /// <summary>
        /// Handed on unchanged to UserControlsHelper.GetControl as GetListData.
        /// </summary>
        public delegate DataView GetListDelegate(ref DbConnect dbConn, string sCategory, string sMapCode);
        public delegate bool SetControlStatusDelegate(ref DbConnect dbConn, string sClaimCode, string sSubCode, string sColumnName);
        /// <summary>
        /// Returns true to allow the update; on false, sErrormsg becomes ErrorMessage.
        /// </summary>
        public delegate bool BeforeUpdateDelegate(ref DbConnect dbConn, ref string sErrormsg, DataTable dt);

    }
}
