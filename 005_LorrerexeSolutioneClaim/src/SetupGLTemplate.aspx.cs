/*
 * Maintains general-ledger template rows in a grid, where each row pairs a header text with a
 * table (MEDICAL, EMPLOYEE or OTHER) and a field, plus ordering, format and a character range. On
 * the first request it builds three lookup tables of selectable fields, the first two optionally
 * extended from a template file on disk. It caches them in ViewState so postbacks reuse them
 * without rebuilding. The grid, pager and add-button handlers open the connection, act through
 * ClmGLTemplateAdapter, and rebind through BindData before closing. During row binding, the cached
 * tables fill the field dropdown of the row being edited and turn stored field codes into readable
 * labels.
 */
using System;
using System.Data;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class SetupGLTemplate : FrontEndBasePage
    {
        #region Constant

        /// <summary>
        /// ViewState keys for the three field lookup tables. Initialization fills each key only
        /// when it is missing; BindFieldTable and gvTemplate_RowDataBound read the tables back by
        /// the same keys.
        /// </summary>
        private const string VsMedicalTable = "vsMedicalTable";
        private const string VsEmployeeTable = "vsEmployeeTable";
        private const string VsOtherTable = "vsOtherTable";

        #endregion

        #region Events

        /// <summary>
        /// Setup and first binding happen only on the initial GET. On postback the grid and the
        /// cached lookup tables are restored from view state, so the database is not touched here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OpenDB();
                Initialization();
                BindData();
                CloseDB();
            }

            // Runs on every request, postback or not; the method body is currently empty.
            InitialControl();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Builds the three lookup tables that the field dropdowns and labels use. If GetRTable
        /// fails, it shows the error and returns before any of the three ViewState tables is
        /// created.
        /// </summary>
        protected void Initialization()
        {
            // A per-installation template file for "GL". isCustXslt is true only when that file
            // exists, and only then are extra columns appended to the MEDICAL and EMPLOYEE lists.
            var xsltPath = PathHelper.AssembleTemplatePath("GL");
            var isCustXslt = File.Exists(xsltPath);

            var dsXslt = new DataSet();
            //load xslt into dsXslt
            if (isCustXslt)
            {
                // ReadXml loads the file into dsXslt; only its first table is used below.
                dsXslt.ReadXml(xsltPath);
            }

            var dtTemp = new ClmGLTemplateAdapter();

            // Loads into DbConn.dbDataSet under "dtTable". Only that table's column layout is used
            // later, when it is cloned to build the OTHER list.
            if (!dtTemp.GetRTable(ref DbConn, false, "dtTable"))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            var dtTableNull = DbConn.dbDataSet.Tables["dtTable"];

            #region EmployeeTable

            if (ViewState[VsEmployeeTable] == null)
            {
                // Fixed employee fields. The cast on the next line turns them into a table with
                // CODE/DESC columns. Those are renamed to ID/NAME because the dropdown and label
                // code bind MEDICAL and EMPLOYEE by NAME and ID.
                var dtEmployeeTable = new TsList<MethodTableItem>
                                          {
                                              new MethodTableItem("EMP_NO", "Employee No."),
                                              new MethodTableItem("EMP_NAME", "Employee Name"),
                                              new MethodTableItem("EMP_ALIAS", "Employee Alias")
                                          };

                var dtGlFieldMapping = (DataTable)dtEmployeeTable;
                dtGlFieldMapping.Columns["CODE"].ColumnName = "ID";
                dtGlFieldMapping.Columns["DESC"].ColumnName = "NAME";

                // Adds the configured GL field mappings after the fixed employee entries. Each Key
                // becomes the display NAME and each Value the stored ID.
                foreach (var glField in eClaimResources.GetGlFieldMapping)
                {
                    var dr = dtGlFieldMapping.NewRow();
                    dr["NAME"] = glField.Key;
                    dr["ID"] = glField.Value;
                    dtGlFieldMapping.Rows.Add(dr);
                }
                // The view wraps the table object held before AppendColName is called. ToTable on
                // it copies the rows into a new table ordered by NAME. For example, the fixed rows
                // come out as Employee Alias, Employee Name, Employee No.
                var dv = new DataView(dtGlFieldMapping) { Sort = "NAME" };

                if (isCustXslt)
                {
                    GeneralLedgerHelper.AppendColName(ref dtGlFieldMapping, dsXslt.Tables[0], "EMPLOYEE");
                }

                // The sorted copy is what gets cached. Later lookups and dropdowns therefore list
                // employee fields alphabetically by display name, not in the order declared above.
                ViewState.Add(VsEmployeeTable, dv.ToTable());
            }

            #endregion

            #region MedicalTable

            if (ViewState[VsMedicalTable] == null)
            {
                // Fixed medical claim fields, stored as ID/NAME after the rename below. Unlike the
                // employee list, no GL field mapping entries are added here.
                var method = new TsList<MethodTableItem>
                                 {
                                     new MethodTableItem("ALLW_DED_CODE", "Allowance Code"),
                                     new MethodTableItem("APPLY_DATE", "Creation Date"),
                                     new MethodTableItem("MEDICAL_DATE", "Receipt Date"),
                                     new MethodTableItem("APPROVED_DATE", "Approved Date"),
                                     new MethodTableItem("EMPLOYER_AMOUNT", "Amount"),
                                     new MethodTableItem("MILEAGE_AMOUNT", "Mileage Amount"),
                                     new MethodTableItem("MEDICAL_CODE", "Claim Code"),
                                     new MethodTableItem("SUBCODE", "Sub Claim Code"),
                                     new MethodTableItem("REASON", "Reason"),
                                     new MethodTableItem("REMARK", "Remark"),
                                     new MethodTableItem("COST_CENTRE", "Cost Centre"),
                                     new MethodTableItem("NOTE", "Purpose / Description"),
                                     new MethodTableItem("TRANS_NO", "Transaction No."),
                                     new MethodTableItem("STRING1", "Free Field - String 1"),
                                     new MethodTableItem("STRING2", "Free Field - String 2"),
                                     new MethodTableItem("STRING3", "Free Field - String 3"),
                                     new MethodTableItem("STRING4", "Free Field - String 4"),
                                     new MethodTableItem("STRING5", "Free Field - String 5"),
                                     new MethodTableItem("STRING6", "Free Field - String 6"),
                                     new MethodTableItem("STRING7", "Free Field - String 7"),
                                     new MethodTableItem("STRING8", "Free Field - String 8"),
                                     new MethodTableItem("STRING9", "Free Field - String 9"),
                                     new MethodTableItem("STRING10", "Free Field - String 10"),
                                     new MethodTableItem("DATE1", "Free Field - Date 1"),
                                     new MethodTableItem("DATE2", "Free Field - Date 2"),
                                     new MethodTableItem("DATE3", "Free Field - Date 3"),
                                     new MethodTableItem("DATE4", "Free Field - Date 4"),
                                     new MethodTableItem("DATE5", "Free Field - Date 5"),
                                     new MethodTableItem("DATE6", "Free Field - Date 6"),
                                     new MethodTableItem("DATE7", "Free Field - Date 7"),
                                     new MethodTableItem("DATE8", "Free Field - Date 8"),
                                     new MethodTableItem("DATE9", "Free Field - Date 9"),
                                     new MethodTableItem("DATE10", "Free Field - Date 10"),
                                     new MethodTableItem("CURRENCY1", "Free Field - Currency 1"),
                                     new MethodTableItem("CURRENCY2", "Free Field - Currency 2"),
                                     new MethodTableItem("CURRENCY3", "Free Field - Currency 3"),
                                     new MethodTableItem("CURRENCY4", "Free Field - Currency 4"),
                                     new MethodTableItem("CURRENCY5", "Free Field - Currency 5"),
                                     new MethodTableItem("CURRENCY6", "Free Field - Currency 6"),
                                     new MethodTableItem("CURRENCY7", "Free Field - Currency 7"),
                                     new MethodTableItem("CURRENCY8", "Free Field - Currency 8"),
                                     new MethodTableItem("CURRENCY9", "Free Field - Currency 9"),
                                     new MethodTableItem("CURRENCY10", "Free Field - Currency 10")
                                 };

                var dtGlFieldMapping = (DataTable)method;
                dtGlFieldMapping.Columns["CODE"].ColumnName = "ID";
                dtGlFieldMapping.Columns["DESC"].ColumnName = "NAME";

                var dv = new DataView(dtGlFieldMapping) { Sort = "NAME" };

                if (isCustXslt)
                {
                    // Same extension step as for EMPLOYEE, selecting the template entries keyed
                    // "MEDICAL".
                    GeneralLedgerHelper.AppendColName(ref dtGlFieldMapping, dsXslt.Tables[0], "MEDICAL");
                }

                ViewState.Add(VsMedicalTable, dv.ToTable());
            }

            #endregion

            #region OtherTable

            if (ViewState[VsOtherTable] == null)
            {
                // Clone copies the columns of the loaded table but none of its rows. dtOther
                // therefore starts empty with the FIELD and DATABASE1 columns the OTHER list binds
                // to.
                var dtOther = dtTableNull.Clone();

                // Each entry's Key is the display text (FIELD) and its Value is the code stored in
                // a template row (DATABASE1).
                foreach (var otherField in eClaimResources.GetGLOtherField)
                {
                    var dr = dtOther.NewRow();
                    dr["DATABASE1"] = otherField.Value;
                    dr["FIELD"] = otherField.Key;
                    dtOther.Rows.Add(dr);
                }

                var dv = new DataView(dtOther) { Sort = "FIELD" };

                // Sorted by display text and trimmed before caching, so lookups against the stored
                // code compare against trimmed values.
                ViewState.Add(VsOtherTable, Helper.TrimDt(dv.ToTable()));
            }

            #endregion
        }

        protected void InitialControl()
        {
        }

        /// <summary>
        /// Rebinds the field dropdown of the row in edit mode to whichever table was just chosen.
        /// It reads the table choice from cell 3 and fills the dropdown in cell 4.
        /// </summary>
        private void BindFieldTable()
        {
            // EditIndex of -1 means no row is being edited, so there is no dropdown to refill.
            if (gvTemplate.EditIndex > -1)
            {
                var row = gvTemplate.Rows[gvTemplate.EditIndex];
                var tableName = ((DropDownList)row.Cells[3].Controls[1]).SelectedValue;
                var dropDownList = (DropDownList)row.Cells[4].Controls[1];

                if (dropDownList != null)
                {
                    // FIELD and DATABASE1 are the default text and value for the OTHER table. MEDICAL and
                    // EMPLOYEE switch to NAME/ID below.
                    dropDownList.DataTextField = "FIELD";
                    dropDownList.DataValueField = "DATABASE1";

                    DataTable dt = null;
                    switch (tableName)
                    {
                        case "MEDICAL":
                            dt = (DataTable)ViewState[VsMedicalTable];
                            dropDownList.DataTextField = "NAME";
                            dropDownList.DataValueField = "ID";
                            break;
                        case "EMPLOYEE":
                            dt = (DataTable)ViewState[VsEmployeeTable];
                            dropDownList.DataTextField = "NAME";
                            dropDownList.DataValueField = "ID";
                            break;
                        case "OTHER":
                            dt = (DataTable)ViewState[VsOtherTable];
                            break;
                    }

                    // A table value other than the three known names leaves dt null. The field
                    // list is then emptied rather than left showing another table's fields.
                    if (dt != null)
                    {
                        dropDownList.DataSource = dt;
                        dropDownList.DataBind();
                    }
                    else
                    {
                        dropDownList.Items.Clear();
                    }
                }
            }
        }

        #endregion

        #region Grid View

        /// <summary>
        /// Switching to edit mode needs a rebind, so the edit template renders and RowDataBound can
        /// fill that row's dropdowns.
        /// </summary>
        protected void gvTemplate_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvTemplate.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Per-row setup: adds a delete confirmation, fills and preselects the dropdowns on the
        /// edit row, and converts stored codes and flags into display text on read-only rows.
        /// </summary>
        protected void gvTemplate_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var drv = (DataRowView)e.Row.DataItem;

            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Expects the delete link as the first control of the second cell. Its client
                // confirm cancels the postback when the user declines.
                var deleteBtn = (LinkButton)e.Row.Cells[1].Controls[0];
                deleteBtn.OnClientClick = "return confirm('Are you sure you want to delete?');";

                // DataKeys value 1 holds the row's table name; value 0, used by update and delete,
                // holds its id.
                var tableName = (gvTemplate.DataKeys[e.Row.RowIndex].Values[1]).ToString().Trim();

                // True for every row while any row is in edit mode. Rows not in edit mode have no
                // ddlField, so FindControl returns null and the check below skips them.
                if (gvTemplate.EditIndex > -1 && !(string.IsNullOrEmpty(tableName))) //Getting the DropDownList
                {
                    var ddlField = (DropDownList)e.Row.Cells[3].FindControl("ddlField");
                    var ddlTable = (DropDownList)e.Row.Cells[2].FindControl("ddlTable");

                    if (ddlField != null)
                    {
                        DataTable dataTable = null;

                        switch (tableName)
                        {
                            case "MEDICAL":
                                ddlField.DataTextField = "NAME";
                                ddlField.DataValueField = "ID";
                                dataTable = (DataTable)ViewState[VsMedicalTable];
                                break;
                            case "EMPLOYEE":
                                ddlField.DataTextField = "NAME";
                                ddlField.DataValueField = "ID";
                                dataTable = (DataTable)ViewState[VsEmployeeTable];
                                break;
                            case "OTHER":
                                ddlField.DataTextField = "FIELD";
                                ddlField.DataValueField = "DATABASE1";
                                dataTable = (DataTable)ViewState[VsOtherTable];
                                break;
                        }

                        // Items are appended by hand using the text and value column names set
                        // just above.
                        BindDropDownItems(ddlField, dataTable);

                        // Preselects the row's stored field and table so the editor opens on the
                        // current values instead of the first item.
                        ControlUtil.SelectByValue(ddlField, drv["FIELD"].ToString().Trim());
                        ControlUtil.SelectByValue(ddlTable, drv["TABLENAME"].ToString().Trim());
                    }
                }

                #region 4)Field Name

                // Read-only rows store a field code. This block replaces the label text with the
                // matching display text from the cached list for that row's table.
                var lblTable = (Label)e.Row.Cells[2].FindControl("lblTable");
                var lblField = (Label)e.Row.Cells[3].FindControl("lblField");

                if (lblField != null && lblTable != null)
                {
                    if (lblTable.Text.EqualsIgnoreCase("MEDICAL"))
                    {
                        lblField.Text = Helper.GetCodeDesc((DataTable)ViewState[VsMedicalTable], drv["FIELD"].ToString().Trim());
                    }
                    else if (lblTable.Text.EqualsIgnoreCase("EMPLOYEE"))
                    {
                        lblField.Text = Helper.GetCodeDesc((DataTable)ViewState[VsEmployeeTable], drv["FIELD"].ToString().Trim());
                    }
                    else if (lblTable.Text.EqualsIgnoreCase("OTHER"))
                    {
                        // OTHER rows are matched on DATABASE1 instead. Single quotes are doubled
                        // so a code like O'B becomes 'O''B' in the filter expression. If nothing
                        // matches, the label keeps its bound text.
                        var dv = new DataView((DataTable)ViewState[VsOtherTable]) { RowFilter = "DATABASE1 = '" + drv["FIELD"].ToString().Trim().Replace("'", "''") + "'" };
                        if (dv.Count > 0)
                        {
                            lblField.Text = dv[0].Row["FIELD"].ToString().Trim();
                        }
                    }
                }

                #endregion

                #region 6) Show Desc

                var lblShowDesc = (Label)e.Row.Cells[5].FindControl("lblShowDesc");

                if (lblShowDesc != null)
                {
                    // Only an affirmative value stays visible; a value that ReturnYesNo turns into
                    // "NO" is shown as an empty cell.
                    lblShowDesc.Text = Helper.ReturnYesNo(lblShowDesc.Text.Trim());
                    if (lblShowDesc.Text.EqualsIgnoreCase("NO"))
                    {
                        lblShowDesc.Text = string.Empty;
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Saves the edited row. A blank id from DataKeys skips the whole update, and the row stays
        /// in edit mode.
        /// </summary>
        protected void gvTemplate_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var row = gvTemplate.Rows[e.RowIndex];
            var id = (gvTemplate.DataKeys[e.RowIndex].Values[0]).ToString().Trim();

            if (!(string.IsNullOrEmpty(id)))
            {
                OpenDB();

                var parameter = new ClmGLTemplateAdapter();

                // Reads the edit controls purely by cell position 2 to 8, so these indexes must
                // follow the grid's column order. Numeric editors are converted with ToInt.
                var param = new ClmGLTemplate
                                {
                                    Id = id.ToInt(),
                                    HeaderText = ((TextBox)row.Cells[2].Controls[1]).Text.Trim(),
                                    TableName = ((DropDownList)row.Cells[3].Controls[1]).SelectedValue.Trim(),
                                    Field = ((DropDownList)row.Cells[4].Controls[1]).SelectedValue.Trim(),
                                    Ordering = ((WebNumericEdit)(row.Cells[5].Controls[1])).Value.ToInt(),
                                    Format = ((TextBox)row.Cells[6].Controls[1]).Text.Trim(),
                                    Char_From_Index = ((WebNumericEdit)(row.Cells[7].Controls[1])).Value.ToInt(),
                                    Char_To_Index = ((WebNumericEdit)(row.Cells[8].Controls[1])).Value.ToInt()
                                };

                // On failure the row stays in edit mode, so the user keeps their input and can
                // correct it.
                if (!(parameter.Update(ref DbConn, false, param)))
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // Edit mode is cleared before rebinding so the saved row renders read-only.
                gvTemplate.EditIndex = -1;
                BindData();
                CloseDB();
            }
        }

        /// <summary>
        /// Drops any unsaved edits by leaving edit mode and rebinding from the database.
        /// </summary>
        protected void gvTemplate_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvTemplate.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Deletes by id only; a blank DataKeys id does nothing.
        /// </summary>
        protected void gvTemplate_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var row = gvTemplate.Rows[e.RowIndex];
            var id = (gvTemplate.DataKeys[e.RowIndex].Values[0]).ToString().Trim();

            if (!(string.IsNullOrEmpty(id)))
            {
                OpenDB();

                var parameter = new ClmGLTemplateAdapter();

                var param = new ClmGLTemplate
                                {
                                    Id = id.ToInt()
                                };

                if (!(parameter.Delete(ref DbConn, false, param)))
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // Rebinds first so the removed row is gone when the confirmation appears.
                // EditIndex is not reset here.
                BindData();
                MsgBox.MsgPrompt(Page, "Record deleted successfully.");
                CloseDB();
            }
        }

        #endregion

        #region Binding Function

        /// <summary>
        /// Loads every template row with a default parameter into "dtTemplate" and feeds both the
        /// pager and the grid. On failure it shows the error and returns without binding.
        /// </summary>
        protected void BindData()
        {
            var dt = new ClmGLTemplateAdapter();
            var param = new ClmGLTemplateAdapter.Parameter();
            if (!(dt.Open(ref DbConn, "dtTemplate", param)))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            var output = DbConn.dbDataSet.Tables["dtTemplate"];

            // The pager receives the untrimmed table and the grid before the grid is bound.
            custPager.SetPager(output, null, gvTemplate);
            gvTemplate.DataSource = Helper.TrimDt(output);
            gvTemplate.DataBind();
        }

        #endregion

        #region Button

        /// <summary>
        /// Inserts a template record with all properties left at their defaults, and rebinds so the
        /// new row appears for the user to edit.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            OpenDB();

            var parameter = new ClmGLTemplateAdapter();

            var param = new ClmGLTemplate();

            if (!(parameter.Insert(ref DbConn, false, param)))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            BindData();
            CloseDB();
        }

        #endregion

        #region DropDownList

        /// <summary>
        /// The table dropdown in the edit row posts back here, so the field list follows the chosen
        /// table.
        /// </summary>
        protected void ddlTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindFieldTable();
        }

        #endregion

        #region Pagination

        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvTemplate.PageSize = e.CurrentPageSize;
            // Pager pages are numbered from 1 and the grid's PageIndex from 0. For example, page 3
            // maps to index 2, and 0 or negative numbers map to the first page.
            gvTemplate.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;
            gvTemplate.PageSize = e.CurrentPageSize; //saving page size

            OpenDB();
            BindData();
            CloseDB();
        }

        #endregion

        #region public Method

        /// <summary>
        /// Adds one trimmed item per row, taking the column names from the dropdown's DataTextField
        /// and DataValueField. Existing items are not cleared, so calling it twice lists each entry
        /// twice. dt must not be null.
        /// </summary>
        public void BindDropDownItems(DropDownList ddl, DataTable dt)
        {
            if (ddl != null)
            {
                foreach (DataRow alw in dt.Rows)
                {
                    ddl.Items.Add(new ListItem(alw[ddl.DataTextField].ToString().Trim(),
                                                alw[ddl.DataValueField].ToString().Trim()));
                }
            }
        }

        #endregion
    }
}
