/*
 * Builds an editable grid of expense rows inside a Panel and saves it through an IAdapter.
 * Initialize must run first. It sets up the adapter's select command, and LoadLayoutTemplate then
 * renders a header row plus one HtmlTableRow per expense setting. Each row pairs the i-th sorted
 * expense setting with the i-th sorted adapter row, and UpdateData, SaveData and ReBindValue rely
 * on that same pairing by position. SaveData copies control values into the adapter rows,
 * validates them, calls the EventBeforeUpdate hook, writes to the database and re-renders. The
 * expense list and pending additions live in ViewState ("DtTravelExp", "SessionToAdd") so they
 * survive postbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Infragistics.WebUI.WebDataInput;

using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.WebUtil;

using Help = Lorrerex.eSolution.eClaim.Core.Helper;
using WebControl = System.Web.UI.WebControls.WebControl;

using Lorrerex.eSolution.eClaim.Data;
using System.Data.OleDb;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class VStyleHolder : Panel
    {
        /// <summary>
        /// Passed unchanged to UserControlsHelper.GetControl for every non-expense cell, together
        /// with DelegateTravelReqUi and DelegateGetExpression; this class never invokes any of them
        /// itself.
        /// </summary>
        public delegate bool SetControlStatusDelegate(ref DbConnect dbConn, string sClaimCode, string sSubCode, string sColumnName);

        public SetControlStatusDelegate ToSetControlStatusDelegate = null;
        public Delegate DelegateTravelReqUi
        {
            set;
            get;
        }
        public Delegate DelegateGetExpression
        {
            set;
            get;
        }

        private DbConnect DbConn = null;
        /// <summary>
        /// Must hold a loaded DataSet before rendering: Tables[0] is read everywhere as the list of
        /// saved or newly added detail rows.
        /// </summary>
        public IAdapter DataAdapter;
        /// <summary>
        /// Only written by the DtTravelExp setter; the getter reads ViewState instead, so this
        /// field is not the source of truth.
        /// </summary>
        private DataTable _dtTravelExp;

        public DbConnect DbConnection
        {
            set { DbConn = value; }
            get { return DbConn; }
        }
        public string TransNo
        {
            set;
            get;
        }
        public string ClaimCode
        {
            set;
            get;
        }
        public string[] PrimaryKey
        {
            set;
            get;
        }
        public string TemplateFileName
        {
            set;
            get;
        }
        public DataTable DtTemplateFile
        {
            set;
            get;
        }
        /// <summary>
        /// Kept in ViewState so the list of expense rows on screen survives postbacks; reading it
        /// before any set returns null.
        /// </summary>
        public DataTable DtTravelExp
        {
            get
            {
                return (DataTable)ViewState["DtTravelExp"];
            }
            set
            {
                _dtTravelExp = value;

                if (ViewState["DtTravelExp"] == null)
                    ViewState.Add("DtTravelExp", _dtTravelExp);
                else
                    ViewState["DtTravelExp"] = _dtTravelExp;
            }
        }
        /// <summary>
        /// Catalogue of every expense setting; GetDtTravelExp and CheckSessionData copy rows out of
        /// it by EXPENSES_CODE, so it must be set before Initialize.
        /// </summary>
        public DataTable DtOriginTravelExp
        {
            set;
            get;
        }
        public string TableName
        {
            set;
            get;
        }
        public string QueryCondition
        {
            set;
            get;
        }
        public string ReqFormTransNo
        {
            set;
            get;
        }
        public bool IsNew
        {
            set;
            get;
        }
        public bool Reload
        {
            set;
            get;
        }
        public DataTable dtSubCode
        {
            set;
            get;
        }
        public bool IsValid
        {
            set { bIsValid = value; }
            get { return bIsValid; }
        }
        /// <summary>
        /// Starts true and is set false by SetFalseValue or by a rejected EventBeforeUpdate;
        /// ImageButton_Command and AddNewRowData stop when it is false.
        /// </summary>
        private bool bIsValid = true;
        public string ToBeAddedExpCode
        {
            set;
            get;
        }
        public List<int> ListRecordId
        {
            set;
            get;
        }
        /// <summary>
        /// Offsets new REC_ID values by ten per row created, so several rows added in one request
        /// get distinct keys even if Help.CreateNewRecId returns the same base, e.g. base 1000 with
        /// DummyCount 2 gives 1020.
        /// </summary>
        public int DummyCount
        {
            set;
            get;
        }
        public bool DisableReceiptFutureDate
        {
            set;
            get;
        }
        public DbToken dbToken
        {
            get;
            set;
        }
        public bool IsTravelExpenses
        {
            set;
            get;
        }

        public bool IsTravelRequestDetail
        {
            set;
            get;
        }
        public string DefaultSingaporeCountryCode
        {
            set;
            get;
        }
        public string EmpNo
        {
            set;
            get;
        }
        public string sModuleName
        {
            // Fixed module name handed to UserControlsHelper.GetColumns to choose the template
            // columns.
            get { return "eTravel"; }
        }

        public string Approver
        {
            set;
            get;
        }
        public string ReasonAmendment
        {
            set;
            get;
        }
        public string DeletingMsg
        {
            get { return "You are not allowed to delete the record. To delete the record, please add a new expenses before deleting."; }
        }
        #region delegate
        public delegate bool BeforeUpdateDelegate(ref DbConnect dbConn, DataTable dt);
        public BeforeUpdateDelegate EventBeforeUpdate;
        public delegate DataView GetListDelegate(ref DbConnect dbConn, string sCategory, string sMapCode);
        public GetListDelegate GetListData;
        #endregion

        #region public method
        /// <summary>
        /// Order matters here: DtTravelExp is settled first, then the adapter is configured, then
        /// the hooks are stored, and only then does LoadLayoutTemplate render, because rendering
        /// uses GetListData and the adapter data.
        /// </summary>
        public void Initialize(ref DbConnect DbConn, DataTable dtExpTemplate, BeforeUpdateDelegate onBeforeUpdate, GetListDelegate getList)
        {
            // A list already in ViewState wins over dtExpTemplate, so a postback keeps rows added
            // or removed earlier.
            DtTravelExp = ViewState["DtTravelExp"] == null ? dtExpTemplate : (DataTable)ViewState["DtTravelExp"];

            DataAdapter_Initialize(ref DbConn);
            this.EventBeforeUpdate = onBeforeUpdate;
            this.GetListData = getList;
            LoadLayoutTemplate(ref DbConn);
        }


        /// <summary>
        /// Needs TemplateFileName, QueryCondition and dbToken to be set beforehand; chooses table
        /// MEDICAL when IsTravelExpenses, otherwise CLM_TRAVEL_REQ_DETAIL, keyed on TRANS_NO plus
        /// REC_ID.
        /// </summary>
        private void DataAdapter_Initialize(ref DbConnect DbConn)
        {
            DtTemplateFile = UserControlsHelper.GetTemplateFile(TemplateFileName);


            this.DbConn = DbConn;
            Helper.SwitchDbType(ref this.DbConn.dbConn, ref DataAdapter, dbToken);
            TableInfo list = new TableInfo();
            list.TableName = IsTravelExpenses ? "MEDICAL" : "CLM_TRAVEL_REQ_DETAIL";
            list.PrimaryColumns = new string[] { "TRANS_NO", "REC_ID" };
            list.Columns = UserControlsHelper.GetColumns(DtTemplateFile, true, sModuleName, false,IsTravelRequestDetail).ToArray();

            // ORDERING is appended when the template lacks it, because the select command sorts on
            // it and AddRow and SaveData write it; e.g. five template columns become six with
            // ORDERING last.
            if (!list.Columns.Contains("ORDERING"))
            {
                Array.Resize<string>(ref list.Columns, list.Columns.Length + 1);
                list.Columns[list.Columns.Length - 1] = "ORDERING";
            }

            DataAdapter.SetAdapter(
                Help.AssembleSelectCommand(list.Columns, list.TableName, QueryCondition, "ORDERING,REC_ID"),
                list);
        }
        #endregion

        #region Retreive DataTable
        /// <summary>
        /// Rebuilds the on-screen expense list so it matches the loaded adapter rows. Each row's
        /// SUBCODE is looked up against EXPENSES_CODE, and SingleOrDefault throws if a code matches
        /// more than one catalogue row. When nothing is loaded, every PREDEFINED setting is used
        /// instead, and each one gets a fresh adapter row through AddRow so the two lists stay
        /// parallel.
        /// </summary>
        private DataTable GetDtTravelExp()
        {
            // Clone copies only the schema, so the result starts empty.
            DataTable _dt = DtTravelExp.Clone();

            if (DataAdapter.DS.Tables.Count > 0 && DataAdapter.DS.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow drow in DataAdapter.DS.Tables[0].Rows)
                {
                    string sSubCode = drow["SUBCODE"].ToString().Trim();

                    DataRow _drow = DtOriginTravelExp.Rows.Cast<DataRow>().Where(row => row["EXPENSES_CODE"].ToString().Trim() == sSubCode).SingleOrDefault();

                    if (_drow != null)
                        _dt.ImportRow(_drow);

                }
            }
            else
            {
                foreach (DataRow drow in DtOriginTravelExp.Rows.Cast<DataRow>().Where(row => row["PREDEFINED"].ToBoolean()))
                {
                    _dt.ImportRow(drow);
                    AddRow(ClaimCode, drow["EXPENSES_CODE"].ToString());
                }
            }

            return _dt;
        }
        #endregion

        #region Dummy
        /// <summary>
        /// Appends a blank detail row carrying the key and owner columns. SUBCODE, MEDICAL_CODE and
        /// ORDERING are filled only when ToBeAddedExpCode is set or both codes are given.
        /// </summary>
        private void AddRow(string sClaimCode, string sExpensesCode)
        {
            DataRow _drow = DataAdapter.DS.Tables[0].NewRow();

            long recordId = (Extensionz.ToInt64(Help.CreateNewRecId()) + (DummyCount * 10));

            _drow["REC_ID"] = recordId;
            _drow["TRANS_NO"] = TransNo;
            _drow["TRAVEL_REQ_TRANS_NO"] = ReqFormTransNo;
            _drow["EMPCODE"] = EmpNo;

            if (!String.IsNullOrEmpty(ToBeAddedExpCode) || (!String.IsNullOrEmpty(sExpensesCode) && !String.IsNullOrEmpty(sClaimCode)))
            {
                _drow["SUBCODE"] = sExpensesCode;
                _drow["MEDICAL_CODE"] = sClaimCode;
                // ORDERING is looked up from the expense code in DtTravelExp, so the new row sorts
                // next to its setting row.
                _drow["ORDERING"] = UserControlsHelper.GetRecordOrderingId(sExpensesCode, DtTravelExp);
            }

            DataAdapter.DS.Tables[0].Rows.Add(_drow);
            // Incremented after each row so the next row's REC_ID moves up by another ten.
            DummyCount++;
        }
        #endregion

        #region UI
        /// <summary>
        /// Does nothing unless the template has rows; builds the whole grid and adds it to
        /// Controls.
        /// </summary>
        private void LoadLayoutTemplate(ref DbConnect dbConn)
        {
            if (DtTemplateFile != null && DtTemplateFile.Rows.Count > 0)
            {
                // Removes the previous grid when rendering again for a new or reloaded state, so
                // two tables do not stack; SaveData removes Controls[0] itself instead.
                if (IsNew || Reload)
                    UserControlsHelper.RemoveHtmlTable(this, "box-table-b");

                HtmlTable htmTbl = new HtmlTable();
                UserControlsHelper.FormatHtmlTable(htmTbl, "box-table-b");

                DataView DvTemp = new DataView(DtTemplateFile);
                // Only ViewFolder columns are shown. UpdateData, SaveData and ReBindValue apply
                // the same filter, so cell positions line up with the ctlTemplate indexes.
                DvTemp.RowFilter = "ViewFolder = 'True'";

                if (DvTemp.Count > 0)
                {
                    HtmlTableRow htmTblRow = new HtmlTableRow();

                    for (int iHeader = 0; iHeader < DvTemp.Count; iHeader++)
                    {
                        HtmlTableCell htmTblCell = new HtmlTableCell();
                        htmTblCell.Align = "center";
                        htmTblCell.Attributes.Add("class", "label");
                        // Required columns get a red asterisk after the header text.
                        htmTblCell.InnerHtml = DvTemp[iHeader]["HeaderText"].ToString().Trim() + (Extensionz.ToBoolean(DvTemp[iHeader]["Required"]) ? "<font color='red'>*</font>" : "");

                        htmTblRow.Cells.Add(htmTblCell);
                    }

                    htmTbl.Rows.Add(htmTblRow);
                }

                DataTable dtTemp = DvTemp.ToTable();

                DataView dvExp = DataAdapter.DS.Tables[0].DefaultView;

                // Rebuilt from the adapter on every render so the settings match the rows just
                // loaded.
                DtTravelExp = GetDtTravelExp();
                DataView dvTrvExp = new DataView(DtTravelExp);

                // CheckSessionData appends rows to the same DtTravelExp table, so dvTrvExp,
                // created just above, sees them.
                if (IsNew || ViewState["SessionToAdd"] != null)
                    CheckSessionData(dvTrvExp);
                // Both views are sorted by ORDERING, then code, then id. An adapter row's SUBCODE
                // equals its setting's EXPENSES_CODE, so index i of each view refers to the same
                // expense.
                SortTravelSetting(dvTrvExp);

                SortDataInAdapter(dvExp);

                if (dvTrvExp.Count > 0)
                {
                    // Moves an auto running number column to the front before the columns are laid
                    // out.
                    ControlProperties[] ctlTemplate = dtTemp.ToCollection<ControlProperties>().ToArray();
                    ProcessTemplateWithRunningNo(ref ctlTemplate);

                    for (int iRow = 0; iRow < dvTrvExp.Count; iRow++)
                    {
                        // Rows added through CheckSessionData carry a random ID between 9000 and
                        // 9999; the ID is embedded in button IDs and command arguments.
                        int currID = Extensionz.ToInt32(dvTrvExp[iRow]["ID"]);

                        HtmlTableRow htmTblRow = new HtmlTableRow();
                        // Odd rows get GridDefaultRow and even rows get GridDefaultAlternatingRow.
                        htmTblRow.Attributes.Add("class", iRow % 2 == 1 ? "GridDefaultRow" : "GridDefaultAlternatingRow");

                        for (int iColumn = 0; iColumn < dtTemp.Rows.Count; iColumn++)
                        {
                            if (ctlTemplate[iColumn].Visible)
                            {
                                HtmlTableCell htmTblCell = new HtmlTableCell();

                                string sExpCode = dvTrvExp[iRow]["EXPENSES_CODE"].ToString().Trim();
                                string sDesc = Help.GetCodeDesc(dtSubCode, sExpCode);

                                #region Add & Delete
                                if (UserControlsHelper.IsExpenses(ctlTemplate[iColumn].sFieldType))
                                {
                                    ImageButton imgBtn = new ImageButton();
                                    // GetButtonType returns "imgDelBtn" for every row, so each
                                    // expense cell gets a delete button wired to
                                    // ImageButton_Command.
                                    string sBtnType = GetButtonType(iRow, dvTrvExp);
                                    string sAction = sBtnType.Equals("imgBtn") ? "ADD" : "DELETE";

                                    if (sAction.Equals("DELETE"))
                                    {
                                        UserControlsHelper.CreateImageButton(ref imgBtn, sAction, currID, iRow, sExpCode, sDesc, new CommandEventHandler(ImageButton_Command));
                                        // Combining type, field, code, ID and row index keeps
                                        // button IDs distinct across rows.
                                        imgBtn.ID = sBtnType + ctlTemplate[iColumn].FieldName + sExpCode + currID + "_" + iRow;
                                        htmTblCell.Controls.Add(imgBtn);
                                    }

                                    //subcode desc
                                    Label lblExpCode = new Label();
                                    // Adds a random 0 to 999 suffix on top of the field, code,
                                    // container ID and row.
                                    lblExpCode.ID = "lbl" + ctlTemplate[iColumn].FieldName + sExpCode + this.ID + iRow + Help.GetRandomNum(0, 999);
                                    lblExpCode.Text = sDesc.Trim();
                                    lblExpCode.CssClass = "expLabel";
                                    htmTblCell.Controls.Add(lblExpCode);

                                    htmTblRow.Cells.Add(htmTblCell);
                                }
                                #endregion
                                #region control
                                else
                                {
                                    // The adapter row at the same index supplies the control's
                                    // values, so dvExp needs at least as many rows as dvTrvExp.
                                    foreach (WebControl _control in UserControlsHelper.GetControl(ref dbConn, EmpNo, dvExp[iRow].Row, ctlTemplate[iColumn], currID, iRow, this.GetListData, DelegateTravelReqUi, DelegateGetExpression, ToSetControlStatusDelegate))
                                    {
                                        if (_control != null)
                                            htmTblCell.Controls.Add(_control);
                                    }
                                    htmTblRow.Cells.Add(htmTblCell);
                                }
                                #endregion
                            }
                        }
                        htmTbl.Rows.Add(htmTblRow);
                    }
                }


                Controls.Add(htmTbl);

                // The running total label is found on the page, not inside this panel; when it is
                // absent no total is shown.
                Label lblTotal = ((Page)this.NamingContainer).FindControl("lblTotal") as Label;

                if (lblTotal != null)
                {
                    // Sums EMPLOYER_AMOUNT over every adapter row; e.g. 10.004 and 5 give 15.004,
                    // which rounds to 15 before DataFormat formats it.
                    double totEmplyer = DataAdapter.DS.Tables[0].Rows.Cast<DataRow>().Sum(dr => dr["EMPLOYER_AMOUNT"].ToDouble());
                    lblTotal.Text = DataFormat.GetDoubleFormat(Math.Round(totEmplyer, 2).ToString());
                }
            }
        }
        /// <summary>
        /// Copies control values into the adapter rows without writing to the database. Row 0 of
        /// the HtmlTable is the header, so table row iCounter maps to view row iCounter - 1. It
        /// expects Controls[0] to be the grid that LoadLayoutTemplate added.
        /// </summary>
        public void UpdateData(object sender, EventArgs e)
        {
            if (DtTemplateFile != null && DtTemplateFile.Rows.Count > 0)
            {
                DataView DvAdapter = DataAdapter.DS.Tables[0].DefaultView;
                DataView DvTravelSetting = new DataView(DtTravelExp);
                SortTravelSetting(DvTravelSetting);

                DataView DvTemp = DtTemplateFile.DefaultView;
                DvTemp.RowFilter = "ViewFolder = 'True'";

                if (DvTemp.Count > 0)
                {
                    ControlProperties[] ctlTemplate = DvTemp.ToTable().ToCollection<ControlProperties>().ToArray();
                    ProcessTemplateWithRunningNo(ref ctlTemplate);

                    HtmlTable htmTbl = (HtmlTable)this.Controls[0];

                    if (htmTbl.HasControls())
                    {
                        for (int iCounter = 1; iCounter < DvTravelSetting.Count + 1; iCounter++)
                        {
                            HtmlTableRow htmTblRow = htmTbl.Rows[iCounter];
                            if (htmTblRow.HasControls())
                            {
                                int iHtmTblCellIndex = 0;
                                // The template index advances only for EXPENSES cells and for
                                // cells whose first control is not a LiteralControl.
                                foreach (HtmlTableCell htmTblCell in htmTblRow.Cells)
                                {
                                    object objField = new object();
                                    
                                    if (ctlTemplate[iHtmTblCellIndex].sFieldType.EqualsIgnoreCase("EXPENSES"))
                                    {
                                        // The expense column takes its code from the setting row,
                                        // not from a control.
                                        DvAdapter[iCounter - 1][ctlTemplate[iHtmTblCellIndex].FieldName] = DvTravelSetting[iCounter - 1].Row["EXPENSES_CODE"];
                                        iHtmTblCellIndex += 1;
                                    }
                                    else if (!(htmTblCell.Controls[0] is LiteralControl))
                                    {
                                        // In Save mode the helper reads the cell's control into
                                        // objField. ReadOnly fields are not written back, and
                                        // empty values are stored as DBNull.
                                        UserControlsHelper.SetGetControlValue(iCounter, TransNo, ctlTemplate[iHtmTblCellIndex], htmTblCell, ref objField, null, "", 0, VStyleEventType.Save);
                                        if (!ctlTemplate[iHtmTblCellIndex].sFieldType.EqualsIgnoreCase("ReadOnly"))
                                            DvAdapter[iCounter - 1][ctlTemplate[iHtmTblCellIndex].FieldName] = objField != null && !String.IsNullOrEmpty(objField.ToString())
                                                ? objField
                                                : DBNull.Value;
                                        iHtmTblCellIndex += 1;


                                        // A row without ORDERING, for instance one added without
                                        // codes, gets it from its SUBCODE here so later sorting
                                        // keeps it in place.
                                        if (String.IsNullOrEmpty(DvAdapter[iCounter - 1]["ORDERING"].ToString().Trim()))
                                        {
                                            string sExpCode = DvAdapter[iCounter - 1]["SUBCODE"].ToString().Trim();
                                            DvAdapter[iCounter - 1]["ORDERING"] = UserControlsHelper.GetRecordOrderingId(sExpCode, DtTravelExp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Performs the same copy as UpdateData. For travel expenses it then validates required
        /// fields, stamps the amendment reason, asks EventBeforeUpdate for approval, saves and
        /// re-renders. Any validation failure returns early and nothing is written.
        /// </summary>
        public void SaveData(object sender, EventArgs e)
        {
            if (DtTemplateFile != null && DtTemplateFile.Rows.Count > 0)
            {
                DataView DvAdapter = DataAdapter.DS.Tables[0].DefaultView;
                DataView DvTravelSetting = new DataView(DtTravelExp);
                // Per-subcode column rules, used below to make a column required even when the
                // template does not mark it so.
                DataTable DtGrpField = new GroupFieldAdapter().GetGroupField(ref DbConn, EClaimSession.TravelExpCode);
                SortTravelSetting(DvTravelSetting);

                DataView DvTemp = DtTemplateFile.DefaultView;
                DvTemp.RowFilter = "ViewFolder = 'True'";

                if (DvTemp.Count > 0)
                {
                    ControlProperties[] ctlTemplate = DvTemp.ToTable().ToCollection<ControlProperties>().ToArray();
                    ProcessTemplateWithRunningNo(ref ctlTemplate);

                    HtmlTable htmTbl = (HtmlTable)this.Controls[0];
                    if (htmTbl.HasControls())
                    {
                        for (int iCounter = 1; iCounter < DvTravelSetting.Count + 1; iCounter++)
                        {
                            HtmlTableRow htmTblRow = htmTbl.Rows[iCounter];
                            if (htmTblRow.HasControls())
                            {
                                int iHtmTblCellIndex = 0;
                                foreach (HtmlTableCell htmTblCell in htmTblRow.Cells)
                                {
                                    object objField = new object();
                                    if (ctlTemplate[iHtmTblCellIndex].sFieldType.EqualsIgnoreCase("EXPENSES"))
                                    {
                                        DvAdapter[iCounter - 1][ctlTemplate[iHtmTblCellIndex].FieldName] = DvTravelSetting[iCounter - 1].Row["EXPENSES_CODE"];
                                        iHtmTblCellIndex += 1;
                                    }
                                    else if (!(htmTblCell.Controls[0] is LiteralControl))
                                    {
                                        UserControlsHelper.SetGetControlValue(iCounter, TransNo, ctlTemplate[iHtmTblCellIndex], htmTblCell, ref objField, null, "", 0, VStyleEventType.Save);
                                        if (!ctlTemplate[iHtmTblCellIndex].sFieldType.EqualsIgnoreCase("ReadOnly"))
                                            DvAdapter[iCounter - 1][ctlTemplate[iHtmTblCellIndex].FieldName] = objField != null && !String.IsNullOrEmpty(objField.ToString())
                                                ? objField
                                                : DBNull.Value;
                                        iHtmTblCellIndex += 1;


                                        if (String.IsNullOrEmpty(DvAdapter[iCounter - 1]["ORDERING"].ToString().Trim()))
                                        {
                                            string sExpCode = DvAdapter[iCounter - 1]["SUBCODE"].ToString().Trim();
                                            DvAdapter[iCounter - 1]["ORDERING"] = UserControlsHelper.GetRecordOrderingId(sExpCode, DtTravelExp);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Validation covers only rows that have EMPCODE.
                    if(IsTravelExpenses)
                    {
                        DataTable dt = DvTemp.ToTable();

                        for (int iRow = 0; iRow < DvAdapter.Count; iRow++)
                        {
                            // Stays true while the row looks untouched. It turns false once a
                            // Dollar column is above zero, or once an editable column other than
                            // MEDICAL_DATE or a running number, with no expression or default,
                            // holds a value.
                            bool boolCheck = true;
                            //To check wheather employee have inputted or not
                            if (!String.IsNullOrEmpty(DvAdapter[iRow]["EMPCODE"].ToString().Trim()))
                            {

                                foreach(DataRow drow in dt.Rows)
                                {                             
                                    string columnName = drow["UseField"].ToString();
                                    string fieldType = drow["FieldType"].ToString().Trim();
                                    string expression = drow["Expression"].ToString().Trim();
                                    string defaultValue = drow["DefaultValue"].ToString().Trim();
                                    // SUBCODE is ignored because every rendered row already has it
                                    // filled.
                                    if (!columnName.EqualsIgnoreCase("SUBCODE") && !String.IsNullOrEmpty(DvAdapter[iRow][columnName].ToString().Trim()))
                                    {
                                        if (IsDollar(fieldType))
                                        {
                                                if ((Extensionz.ToDouble(DvAdapter[iRow][columnName]) > 0))
                                                    boolCheck = false;
                                        }
                                        else if(!IsReadOnly(fieldType) && !columnName.EqualsIgnoreCase("MEDICAL_DATE") && !IsAutoRunningNumber(fieldType) && string.IsNullOrEmpty(expression) && string.IsNullOrEmpty(defaultValue))
                                                boolCheck = false;
                                    }
                                }

                                //For validation
                                if (!boolCheck)
                                {
                                    // For a row with input, the first required column that is
                                    // empty, or a Dollar column equal to zero, sets bIsValid
                                    // false, shows "<header> is required field." and returns
                                    // before anything is saved.
                                    foreach(DataRow drow in dt.Rows)
                                    {
                                        string columnName = drow["UseField"].ToString().Trim();
                                        string fieldType = drow["FieldType"].ToString().Trim();
                                        string headerText = drow["HeaderText"].ToString().Trim();
                                        bool required = drow["Required"].ToString().EqualsIgnoreCase("TRUE");

                                        DataView view = new DataView(DtGrpField);
                                        view.RowFilter = "SUBCODE='" + DvAdapter[iRow]["SUBCODE"].ToString().Trim() + "' and COLUMN_NAME='" + columnName + "'";

                                        // A group field rule can only add a requirement; e.g.
                                        // Required false in the template plus REQUIRED true for
                                        // this subcode and column makes the column required.
                                        required |= (view.Count > 0 && Extensionz.ToBoolean(view[0]["REQUIRED"]));

                                        // Enum.Parse throws for a FieldType that is not a
                                        // ControlTypeEnum name.
                                        if ((ControlTypeEnum)Enum.Parse(typeof(ControlTypeEnum), fieldType, true) == ControlTypeEnum.Dollar)
                                        {
                                            if (Extensionz.ToDouble(DvAdapter[iRow][columnName])== 0 && required)
                                            {
                                                SetFalseValue(ref bIsValid, headerText);
                                                return;
                                            }
                                        }
                                        else if ((ControlTypeEnum)Enum.Parse(typeof(ControlTypeEnum), fieldType, true) != ControlTypeEnum.ReadOnly
                                                 && String.IsNullOrEmpty(DvAdapter[iRow][columnName].ToString().Trim())
                                                 && !columnName.EqualsIgnoreCase("MEDICAL_DATE"))
                                        {
                                            if (required)
                                            {
                                                SetFalseValue(ref bIsValid, headerText);
                                                return;
                                            }
                                        }                                    
                                    }
                                }
                                else
                                {
                                    // REC_IDs of untouched rows are collected under
                                    // "VsSkipValidation" in eClaimContext so code that reads that
                                    // key can skip them; the list grows across rows and calls.
                                    List<string> lstSkip;
                                    if (eClaimContext.Current["VsSkipValidation"] == null)
                                        lstSkip = new List<string>();
                                    else
                                        lstSkip = (List<string>)eClaimContext.Current["VsSkipValidation"];

                                    //REC_ID
                                    lstSkip.Add(DvAdapter[iRow]["REC_ID"].ToString().Trim());
                                    eClaimContext.Current["VsSkipValidation"] = lstSkip;
                                }
                            }
                        }
                    }

                    // When a reason is given, it is written to every adapter row, not only the
                    // edited ones.
                    if (!String.IsNullOrEmpty(ReasonAmendment))
                    {
                        foreach (DataRow dr in DataAdapter.DS.Tables[0].Rows)
                        {
                            dr["REASON_AMENDMENT"] = ReasonAmendment;
                        }
                    }

                    // EventBeforeUpdate must be set, which Initialize does. A false result blocks
                    // the update, marks the control invalid and shows the ErrorMsg from
                    // eClaimContext, or an empty message.
                    if (EventBeforeUpdate(ref DbConn, DataAdapter.DS.Tables[0]))
                    {
                        DataAdapter.Update(DataAdapter.DS);
                    }
                    else
                    {
                        IsValid = false;
                        MsgBox.MsgPrompt(this.Page, eClaimContext.Current["ErrorMsg"] != null
                                                                    ? eClaimContext.Current["ErrorMsg"].ToString()
                                                                    : "");
                        return;
                    }

                    // DvTemp is the template's shared DefaultView, so its filter is cleared here;
                    // LoadLayoutTemplate builds its own view anyway.
                    DvTemp.RowFilter = null;

                    // Drops the old grid, assumed to be Controls[0], before LoadLayoutTemplate
                    // adds a fresh one.
                    Controls.RemoveAt(0);

                    LoadLayoutTemplate(ref DbConn);
                }
            }
        }
        /// <summary>
        /// Reverse of UpdateData: pushes adapter values into the rebuilt controls using Set mode.
        /// The adapter view is sorted first so positions match the sorted settings.
        /// </summary>
        public void ReBindValue()
        {
            if (DtTemplateFile != null && DtTemplateFile.Rows.Count > 0)
            {
                DataView DvAdapter = DataAdapter.DS.Tables[0].DefaultView;

                SortDataInAdapter(DvAdapter);
                DataView DvTravelSetting = new DataView(DtTravelExp);
                SortTravelSetting(DvTravelSetting);

                DataTable dtTravelSetting = DvTravelSetting.ToTable();

                DataView DvTemp = DtTemplateFile.DefaultView;
                DvTemp.RowFilter = "ViewFolder = 'True'";

                if (DvTemp.Count > 0)
                {
                    HtmlTable htmTbl = (HtmlTable)this.Controls[0];
                    if (htmTbl.HasControls())
                    {
                        ControlProperties[] ctlTemplate = DvTemp.ToTable().ToCollection<ControlProperties>().ToArray();
                        ProcessTemplateWithRunningNo(ref ctlTemplate);

                        for (int iCounter = 1; iCounter < dtTravelSetting.Rows.Count + 1; iCounter++)
                        {
                            // Adapter rows without EMPCODE are skipped, so their controls keep
                            // whatever LoadLayoutTemplate gave them.
                            if (!String.IsNullOrEmpty(DvAdapter[iCounter - 1]["EMPCODE"].ToString().Trim()))
                            {
                                HtmlTableRow htmTblRow = htmTbl.Rows[iCounter];

                                if (htmTblRow.HasControls())
                                {
                                    int iHtmTblCellIndex = 0;

                                    foreach (HtmlTableCell htmTblCell in htmTblRow.Cells)
                                    {

                                        string sActualColumnName = ctlTemplate[iHtmTblCellIndex].FieldName;
                                        string sExpCode = dtTravelSetting.Rows[iCounter - 1]["EXPENSES_CODE"].ToString().Trim();
                                        int existedId = Extensionz.ToInt32(dtTravelSetting.Rows[iCounter - 1]["ID"]);
                                        
                                        object objField = new object();

                                        if (ctlTemplate[iHtmTblCellIndex].sFieldType.Equals("EXPENSES", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            DvAdapter[iCounter - 1][sActualColumnName] = dtTravelSetting.Rows[iCounter - 1]["EXPENSES_CODE"];
                                            iHtmTblCellIndex += 1;
                                        }
                                        else if (!(htmTblCell.Controls[0] is LiteralControl))
                                        {
                                            // Passes the stored value, the expense code and the
                                            // setting ID so the helper can fill the control of
                                            // this row.
                                            UserControlsHelper.SetGetControlValue(iCounter, TransNo, ctlTemplate[iHtmTblCellIndex], htmTblCell, ref objField,
                                                     DvAdapter[iCounter - 1][sActualColumnName], sExpCode, existedId, VStyleEventType.Set);
                                            iHtmTblCellIndex += 1;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses case-insensitively; an unknown name throws ArgumentException.
        /// </summary>
        public bool IsReadOnly(string sFieldType)
        {
            return (ControlTypeEnum)Enum.Parse(typeof(ControlTypeEnum), sFieldType, true) == ControlTypeEnum.ReadOnly;
        }
        public bool IsAutoRunningNumber(string sFieldType)
        {
            return (ControlTypeEnum)Enum.Parse(typeof(ControlTypeEnum), sFieldType, true) == ControlTypeEnum.AutoRunningNumber;
        }
        public bool IsDollar(string sFieldType)
        {
            return (ControlTypeEnum)Enum.Parse(typeof(ControlTypeEnum), sFieldType, true) == ControlTypeEnum.Dollar;
        }
        /// <summary>
        /// Ignores both arguments.
        /// </summary>
        private string GetButtonType(int iCurrentIndex, DataView dv)
        {
            return "imgDelBtn";
        }

        /// <summary>
        /// Stores the dictionary only the first time; later additions change the same instance
        /// already held in ViewState.
        /// </summary>
        private void AddRecordToSession(Dictionary<int, string> dict)
        {
            if (ViewState["SessionToAdd"] == null)
                ViewState.Add("SessionToAdd", dict);
        }

        /// <summary>
        /// Applies pending additions. ToBeAddedExpCode is queued under a random key between 9000
        /// and 9999, and Dictionary.Add throws if that key is already taken. Each queued code found
        /// in the catalogue and not yet present by ID becomes a copied setting row with that ID
        /// plus a new adapter row.
        /// </summary>
        private void CheckSessionData(DataView dvTrvSetting)
        {
            Dictionary<int, string> dict;

            if (ViewState["SessionToAdd"] != null)
                dict = (Dictionary<int, string>)ViewState["SessionToAdd"];
            else
                dict = new Dictionary<int, string>();

            if (ToBeAddedExpCode != null && !String.IsNullOrEmpty(ToBeAddedExpCode))
            {
                dict.Add(Help.GetRandomNum(9000, 9999), ToBeAddedExpCode);
            }

            DataTable dtTrvSetting = DtTravelExp;
            DataRow drow = null;

            foreach (KeyValuePair<int, string> entry in dict)
            {
                DataView dvOrgTrvSetting = new DataView(DtOriginTravelExp);
                // The code is quoted into the filter, so a code containing a quote would change
                // the expression.
                dvOrgTrvSetting.RowFilter = "EXPENSES_CODE ='" + entry.Value + "' ";

                if (dvOrgTrvSetting.Count > 0)
                {
                    if (!UserControlsHelper.RecordIsExists(DtTravelExp, "ID", entry.Key))
                    {
                        drow = dtTrvSetting.NewRow();
                        drow.ItemArray = dvOrgTrvSetting[0].Row.ItemArray;
                        drow["ID"] = entry.Key;

                        dtTrvSetting.Rows.Add(drow);

                        AddRow(ClaimCode, entry.Value);
                    }
                }
            }

            DtTravelExp = dtTrvSetting;
            // Reassigning the parameter does not reach the caller; the caller's view sees the new
            // rows because they went into the same table.
            dvTrvSetting = new DataView(dtTrvSetting);
            SortTravelSetting(dvTrvSetting);

            // drow is non-null only if this call added at least one row, and only then is the
            // queue saved.
            if (drow != null)
                AddRecordToSession(dict);
        }
        #endregion

        #region Sorting
        private void SortDataInAdapter(DataView dvData)
        {
            // Adapter order: ORDERING, then SUBCODE, then REC_ID, mirroring the setting sort so
            // rows pair by index.
            dvData.Sort = "ORDERING,SUBCODE,REC_ID";
        }

        private void SortTravelSetting(DataView dvTravelSetting)
        {
            // Setting order: ORDERING, then EXPENSES_CODE, then ID.
            dvTravelSetting.Sort = "ORDERING,EXPENSES_CODE,ID";
        }

        #endregion

        #region Validation
        /// <summary>
        /// Writes through the ref argument, which SaveData passes as bIsValid, and shows the
        /// required-field message.
        /// </summary>
        private void SetFalseValue(ref bool IsValid, string sHeaderText)
        {
            IsValid = false;
            MsgBox.MsgPrompt(this.Page, sHeaderText + " is required field."); 
        }
        /// <summary>
        /// Removes a deleted row's ID from the pending queue so CheckSessionData does not add it
        /// back.
        /// </summary>
        private void RemoveId(int iOldId)
        {
            if (ViewState["SessionToAdd"] != null)
            {
                Dictionary<int, string> _dict = (Dictionary<int, string>)ViewState["SessionToAdd"];
                _dict.Remove(iOldId);
            }
        }

        /// <summary>
        /// Swaps the first AutoRunningNumber column with ColNum 0 into position 0, in place; e.g.
        /// [Date, Amount, RunNo] becomes [RunNo, Amount, Date]. The array is changed through an
        /// object[] alias of the same array, so the caller sees the swap.
        /// </summary>
        private void ProcessTemplateWithRunningNo(ref ControlProperties[] ctrlpty)
        {
            var template = ctrlpty.Where(m => m.FieldType == ControlTypeEnum.AutoRunningNumber && m.ColNum == 0);
            if (template.Any())
            {
                int index = ctrlpty.ToList().IndexOf(template.First());
                object[] _ctlTemplate = ctrlpty;
                Extensionz.Swap(_ctlTemplate, 0, index);
            }
        }
        #endregion

        #region AddRow
        /// <summary>
        /// Saves first so values typed before the click are kept, then either adds or deletes a
        /// row.
        /// </summary>
        protected void ImageButton_Command(object sender, CommandEventArgs e)
        {
            SaveData(sender, e);

            if (e.CommandName == "ADD")
            {
                if (!IsValid)
                    return;

                ToBeAddedExpCode = e.CommandArgument.ToString();
                IsNew = true;
                Initialize(ref DbConn, DtTravelExp, this.EventBeforeUpdate, this.GetListData);
                ReBindValue();
            }
            else
            {
                // The argument is read as "ID;rowIndex"; e.g. "9123;2" gives ID 9123 and row 2.
                string[] sReturn = e.CommandArgument.ToString().Split(';');

                int iId = Extensionz.ToInt32(sReturn[0]);//"ID"]
                int iRowIndex = Extensionz.ToInt32(sReturn[1]);//rowindex

                DataTable ehform= DataAdapter.DS.Tables[0];
                // Refuses the delete when fewer than two adapter rows remain, so the grid always
                // keeps one row.
                if (ehform != null &&ehform.Rows.Count<2)
                {
                    MsgBox.MsgPrompt(this.NamingContainer as Page, DeletingMsg);
                    return;
                }

                // Nothing is deleted, and no message is shown, unless the ID is above zero.
                if (iId > 0)
                {
                    //dtTravelExp
                    if (DtTravelExp != null && DtTravelExp.Rows.Count > 0)
                    {
                        // Scans backwards and removes only the first row with the matching ID.
                        for (int iRow = DtTravelExp.Rows.Count - 1; iRow > -1; iRow--)
                        {
                            int iExId = Extensionz.ToInt32(DtTravelExp.Rows[iRow]["ID"]);

                            if (iExId == iId)
                            {
                                DtTravelExp.Rows.RemoveAt(iRow);
                                break;
                            }
                        }

                        DtTravelExp.AcceptChanges();
                    }
                    //dtAdapter
                    DataTable dtTemp1 = DataAdapter.DS.Tables[0];
                    if (dtTemp1 != null && dtTemp1.Rows.Count > 0)
                    {
                        // Deletes by position in the adapter's default view, which keeps the sort
                        // set while rendering, so iRowIndex refers to the sorted order; Update
                        // then writes the deletion.
                        dtTemp1.DefaultView.Delete(iRowIndex);
                        DataAdapter.Update(DataAdapter.DS);
                        RemoveId(iId);
                    }

                    MsgBox.MsgPrompt(this.NamingContainer as Page, "Record deleted successfully.");
                    // Reload makes LoadLayoutTemplate remove the old grid before rebuilding.
                    Reload = true;
                    Initialize(ref DbConn, DtTravelExp, this.EventBeforeUpdate, this.GetListData);
                    ReBindValue();
                }
            }
        }

        /// <summary>
        /// Adds a row for the given expense code. It saves and stops if validation fails, then
        /// renders with IsNew so the code is queued and a row created. It then clears the flag and
        /// the queue, saves again to store the new row, and rebinds the control values.
        /// </summary>
        public void AddNewRowData(string sCode)
        {
            SaveData(null, null);

            if (!IsValid)
                return;

            ToBeAddedExpCode = sCode;
            IsNew = true;
            Initialize(ref DbConn, DtTravelExp, this.EventBeforeUpdate, this.GetListData);
            IsNew = false;
            ViewState["SessionToAdd"] = null;
            SaveData(null, null);
            ReBindValue();
        }
        #endregion
    }
}
