/*
 * Lets an administrator keep a list of employees, each with the set of companies it may switch to,
 * stored through SwitchCompanyManager in a file under the mapped RelativeFilePath. On every
 * request Page_Load rebuilds the grid's columns from the company list: two label columns for
 * employee number and name, then one checkbox column per company code. It then binds the grid from
 * ViewState or the file, so the add, delete and save handlers can read gvData.DataSource. Each
 * handler edits that table and passes it to Save, which turns each row's checked company columns
 * into a comma-separated string. A successful save rebinds from the file, which also refreshes the
 * ViewState copy.
 */
#region 1.0 Import Library

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Shared.Handlers;
using static Lorrerex.Shared.Resource;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Web.Base.Approval;

using CompanyOption = Lorrerex.Solution.Shared.Core.Entities.CompanyEntity;


#endregion

namespace Lorrerex.Solution.Web.Base.Setup
{
    [RoleAttribute("ADMIN")]
    public class BaseSwitchCompanySetup : BasePage
    {
        #region 1.0 Control

        protected Label lblTitle;

        protected DropDownList ddlCompany;
        protected DropDownList ddlEmployee;

        protected Button btnAdd;
        protected Button btnDelete;
        protected Button btnSave;

        protected BaseCustomGridView gvData;
        protected BaseCustomGridView tempGV;
        #endregion

        #region 2.0 Global

        #region 2.0.1 Variable
        /// <summary>
        /// ViewState key under which GetData stores the table read from the file; the Data property
        /// reads it back.
        /// </summary>
        private const string DataSourceName = "SDataTable";

        /// <summary>
        /// Column descriptors from GetCompanies, one row per grid template column: header, column
        /// name, editability, field type, alignment, visibility and width.
        /// </summary>
        public System.Data.DataTable Templates { get; set; }

        /// <summary>
        /// The same descriptors as typed items, in grid order after the column copied from tempGV,
        /// so template k sits at grid column k+1. Stays null when no companies are returned, and
        /// the three button handlers then do nothing.
        /// </summary>
        private TemplateControlItem[] _templateProperties;

        #endregion

        #region 2.0.2 Properties

        private System.Data.DataTable Data
        {
            get
            {
                // Returns a copy, so edits to the bound table do not touch the stored ViewState
                // table; when ViewState is empty, GetData reads the file and also fills ViewState.
                return this.ViewState[DataSourceName] != null ? (this.ViewState[DataSourceName] as DataTable).Copy() : GetData();
            }
        }

        #endregion

        #endregion

        #region 3.0 Event

        #region 3.1 Main Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, not only the first, because template columns added in code
            // are not kept across postbacks; the columns and the bound table must exist before the
            // click handlers read gvData.Rows and DataSource.
            InitGridViewTemplate();

            if (!this.Page.IsPostBack)
            {
                // Company comes before employee because FillDdlEmployee reads the selected
                // company; on postbacks ViewState keeps both lists.
                FillDdlCompany();
                FillDdlEmployee();
            }
        }

        #endregion

        #region 3.2 Editing Events



        #endregion

        #region 3.3 Custom Events

        #endregion

        #endregion

        #region 4.0 Helper

        #region 4.1 Override Methods


        #endregion

        #region 4.2 Init Methods

        #endregion

        #region 4.3 Fill Data to DDL, Text, Grid

        #endregion

        #region 4.4 Clear/Get/Set Data

        #region 4.4.1 Get

        #endregion

        #region 4.4.2 Set

        #endregion

        #region 4.4.3 Clear

        #endregion
        #endregion

        #region 4.5 Is Valid Data

        #endregion

        #region 4.6 Focus Control

        #endregion

        #region 4.7 Show/Hide Panel


        #endregion

        #region 4.8 Other Methods

        #endregion

        #region 4.9 Event Handler

        #endregion

        #endregion


        #region 4.9.1 protected

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillDdlEmployee();
        }

        protected void gvData_RowDataBound(object sender, GridViewRowEventArgs e)
        {

        }


        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // With no employee selected, nothing is added and no message is shown.
            if (string.IsNullOrEmpty(ddlEmployee.SelectedValue.Trim())) return;
            if (_templateProperties != null && _templateProperties.Any())
            {

                // The table bound during Page_Load by BindData(false); it is null when the file
                // has no employees yet, and then a two-column table is built, so the new employee
                // is saved with no companies.
                DataTable dt = (DataTable)gvData.DataSource;

                if (dt == null)
                {
                    dt = new DataTable();
                    dt.Columns.Add("EMP_NO");
                    dt.Columns.Add("EMP_NAME");
                }

                // Single quotes are doubled for the filter expression, e.g. O'Neil becomes
                // 'O''Neil'. An employee already in the table is not added again and no message is
                // shown.
                DataRow[] dr = dt.Select("EMP_NO = '" + ddlEmployee.SelectedValue.Trim().Replace("'", "''") + "'");

                if (dr.Any())
                    return;

                DataRow nDr = dt.NewRow();
                nDr["EMP_NO"] = ddlEmployee.SelectedItem.Value.Trim();
                nDr["EMP_NAME"] = ddlEmployee.SelectedItem.Text.Trim();
                dt.Rows.Add(nDr);

                string msg = "";

                // The whole table, not only the new row, goes to Save.
                var isSuccess = Save(dt.DefaultView, ref msg);

                if (isSuccess)
                {
                    BindData(true);
                    MsgBox.Prompt(this, "Record has been inserted.", PromptTypes.Information);
                }
                else
                {

                    MsgBox.Prompt(this, msg, PromptTypes.Error);
                }
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            string msg = "";
            bool isEmpty = false;
            bool isSuccess = false;
            if (_templateProperties != null && _templateProperties.Any())
            {
                DataTable dt = (DataTable)gvData.DataSource;

                if (dt == null || dt.Rows.Count == 0)
                    return;

                foreach (GridViewRow gvRow in gvData.Rows)
                {
                    HiddenField hidEmpNo = (HiddenField)gvRow.FindControl("hidEmpNo");
                    CheckBox chkDel = (CheckBox)gvRow.FindControl("chkDel");

                    if (chkDel.Checked)
                    {
                        // isEmpty is set once any row is checked; with none checked, nothing is
                        // saved and no prompt appears.
                        isEmpty = true;

                        // DeleteRow accepts changes, so the rows are removed outright before Save
                        // copies the view.
                        dt = DeleteRow(dt, "EMP_NO = '" + hidEmpNo.Value.Trim().Replace("'", "''") + "'");
                    }
                }

                if (isEmpty)
                    isSuccess = Save(dt.DefaultView, ref msg);
            }

            if (isSuccess)
            {
                MsgBox.Prompt(this, "Record has been deleted.", PromptTypes.Information);
                BindData(true);
            }
            else
            {
                // Only prompts when Save put a message in msg.
                if (!string.IsNullOrEmpty(msg))
                    MsgBox.Prompt(this, msg, PromptTypes.Error);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (_templateProperties != null && _templateProperties.Any())
            {
                DataTable dt = (DataTable)gvData.DataSource;

                if (dt == null || dt.Rows.Count == 0)
                    return;

                DataView dv = dt.DefaultView;

                // Marks every row Unchanged, so the RowState check below can tell which rows the
                // grid loop wrote to.
                dv.Table.AcceptChanges();

                if (dv.Count > 0)
                {
                    // Each grid row is matched to the table row with the same EMP_NO, not by
                    // position.
                    for (int rowIndex = 0; rowIndex < gvData.Rows.Count; rowIndex++)
                    {
                        string empNo = string.Empty;

                        // Starts at 1 because grid column 0 is the column copied from tempGV;
                        // template i-1 describes grid column i.
                        for (int i = 1; i < gvData.Columns.Count; i++)
                        {
                            if (!_templateProperties[i - 1].Visible)
                                continue;

                            string colName = _templateProperties[i - 1].ColName;

                            // EMP_NO is the first template, so empNo is set before the company
                            // columns of the same grid row are read.
                            if (colName == "EMP_NO")
                                empNo = GetControlValue(_templateProperties[i - 1], gvData.Rows[rowIndex], i);

                            foreach (DataRowView dr in dv)
                            {
                                if (dr["EMP_NO"].ToTrim() == empNo)
                                {
                                    // Checkbox columns give "True" or "False" here, which Save
                                    // later tests.
                                    dr[colName] = GetControlValue(_templateProperties[i - 1], gvData.Rows[rowIndex], i);
                                    break;
                                }
                            }
                        }
                    }

                    // Rows that no grid row wrote to are still Unchanged and get deleted. After
                    // each Delete the view's indexes shift, so dr is set to -1 and the loop
                    // increment restarts the scan at 0.
                    for (int dr = 0; dr < dv.Count; dr++)
                    {
                        if (dv[dr].Row.RowState == DataRowState.Unchanged)
                        {
                            dv.Delete(dr);
                            dr = -1;
                        }
                    }

                    // Commits the deletions, so the removed rows do not reach Save.
                    dv.Table.AcceptChanges();
                }

                string msg = "";

                var isSuccess = Save(dv, ref msg);

                if (isSuccess)
                {
                    BindData(true);
                    MsgBox.Prompt(this, "Record has been saved.", PromptTypes.Information);
                }
                else
                {
                    MsgBox.Prompt(this, msg, PromptTypes.Error);
                }

            }
        }

        #endregion

        #region 4.9.2 private

        /// <summary>
        /// Columns 0 and 1 become the employee number and name. Every later column whose value,
        /// trimmed and upper-cased, is TRUE adds its column name: a row E1, Ann, A=True, B=False,
        /// C=true yields Companies "A,C". Returns false with msg "Directory does not exist." when
        /// the mapped folder is missing; otherwise it returns the manager's Save result.
        /// </summary>
        private bool Save(DataView data, ref string msg)
        {
            // ToTable copies only the rows the view currently shows.
            DataTable dt = data.ToTable();
            SwitchCompanyItem item = new SwitchCompanyItem
            {
                Employees = new List<SwitchCompanyEmp>()
            };

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                SwitchCompanyEmp emp = new SwitchCompanyEmp
                {
                    EmpNo = dt.Rows[i][0].ToString(),
                    EmpName = dt.Rows[i][1].ToString()
                };

                var listCompany = new List<string>();

                for (int j = 2; j < dt.Columns.Count; j++)
                {
                    if (dt.Rows[i][j].ToString().Trim().ToUpper().Equals("TRUE"))
                    {
                        listCompany.Add(dt.Columns[j].ColumnName);
                    }
                }

                emp.Companies = string.Join(",", listCompany);

                item.Employees.Add(emp);
            }

            string relativeFilePath = System.Web.HttpContext.Current.Server.MapPath(SwitchCompanyManager.RelativeFilePath);

            string filePath = relativeFilePath + "\\" + SwitchCompanyManager.FileName;

            bool isSuccess = false;

            if (Directory.Exists(relativeFilePath))
            {
                SwitchCompanyManager man = new SwitchCompanyManager();
                isSuccess = man.Save(item, filePath);
            }
            else
            {
                msg = "Directory does not exist.";
            }

            return isSuccess;
        }



        /// <summary>
        /// Deletes each row matching the filter, then AcceptChanges removes them from the table
        /// instead of keeping them as Deleted rows; the same table instance is returned.
        /// </summary>
        public static DataTable DeleteRow(DataTable dt, string filter)
        {
            var array = dt.Select(filter);

            foreach (DataRow row in array)
                row.Delete();

            dt.AcceptChanges();

            return dt;

        }

        /// <summary>
        /// Lists companies with a token that has only IsRoot set, not the signed-in user's
        /// credential.
        /// </summary>
        private CompanyOption.Result GetAvailableCompanies()
        {
            CredentialToken token = new CredentialToken() { IsRoot = true };
            var result = new CompanyHandler(token).Get("", "");
            return result;
        }

        private void FillDdlCompany()
        {
            ddlCompany.Items.Clear();

            CompanyOption.Result result = this.GetAvailableCompanies();

            if (result.Success)
            {
                ddlCompany.Items.AddRange(result.Companies.Select(m => new ListItem() { Text = m.Name, Value = m.Code }).ToArray());
            }
        }

        /// <summary>
        /// Copies the signed-in credential into a new token but puts the selected company code in
        /// Company, so the employee query runs against that company. It passes the current time as
        /// TerminationDate and orders by name; items show EMP_NAME with EMP_NO as value. The list
        /// stays empty when no company is selected.
        /// </summary>
        private void FillDdlEmployee()
        {
            ddlEmployee.Items.Clear();

            if (!string.IsNullOrEmpty(ddlCompany.SelectedValue.Trim()))
            {
                CredentialToken token = new CredentialToken()
                {
                    Company = ddlCompany.SelectedValue.Trim(),
                    LoginId = this.Credential.LoginId,
                    EmpName = this.Credential.EmpName,
                    Role = this.Credential.Role,
                    DbType = this.Credential.DbType,
                    Period = this.Credential.Period,
                    Ip = this.Credential.Ip,
                    Location = this.Credential.Location,
                    SolutionName = this.Credential.SolutionName,
                    Module = this.Credential.Module
                };

                EmpHandler handler = new EmpHandler(token);

                EmpParam param = new EmpParam
                {
                    Query =
                    {
                        TerminationDate = DateTime.Now
                    },
                    Field = EmpParam.Fields.All,
                    OrderBy = EmpParam.OrderBys.EmpName
                };

                DataTable dt = handler.Get(param);

                if (dt != null && dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        ddlEmployee.Items.Add(new ListItem(dr["EMP_NAME"].ToString().Trim(), dr["EMP_NO"].ToString().Trim()));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the descriptor table: two fixed, non-editable Label columns for EMP_NO and
        /// EMP_NAME, then one editable CheckBox column per company, headed by its name and keyed by
        /// its upper-cased code. Returns null when the company call fails or returns no companies.
        /// Both the grid templates and GetData's table columns come from it, so the two share one
        /// column order.
        /// </summary>
        private DataTable GetCompanies()
        {
            DataTable dataSource = null;

            CompanyOption.Result result = this.GetAvailableCompanies();

            if (result.Success)
            {

                // A local list that hides the ddlCompany field; it only gathers the company items.
                var ddlCompany = new DropDownList();

                ddlCompany.Items.AddRange(result.Companies.Select(m => new ListItem() { Text = m.Name, Value = m.Code }).ToArray());

                if (ddlCompany.Items.Count > 0)
                {
                    // Add data table for template column

                    dataSource = new DataTable();


                    dataSource.Columns.Add("HeaderText");
                    dataSource.Columns.Add("ColName");
                    dataSource.Columns.Add("Editable");
                    dataSource.Columns.Add("FieldType");
                    dataSource.Columns.Add("Alignment");
                    dataSource.Columns.Add("Visible");
                    dataSource.Columns.Add("Width");

                    DataRow nRow1 = dataSource.NewRow();
                    nRow1["HeaderText"] = "Emp No";
                    nRow1["ColName"] = "EMP_NO";
                    nRow1["Editable"] = "False";
                    nRow1["FieldType"] = "Label";
                    nRow1["Alignment"] = "Center";
                    nRow1["Visible"] = "True";
                    // Only the two fixed columns get a width; company columns have none.
                    nRow1["Width"] = 100;
                    dataSource.Rows.Add(nRow1);

                    DataRow nRow2 = dataSource.NewRow();
                    nRow2["HeaderText"] = "Emp Name";
                    nRow2["ColName"] = "EMP_NAME";
                    nRow2["Editable"] = "False";
                    nRow2["FieldType"] = "Label";
                    nRow2["Alignment"] = "Center";
                    nRow2["Visible"] = "True";
                    nRow2["Width"] = 230;
                    dataSource.Rows.Add(nRow2);

                    for (int c = 0; c < ddlCompany.Items.Count; c++)
                    {
                        DataRow nRow3 = dataSource.NewRow();
                        nRow3["HeaderText"] = ddlCompany.Items[c].Text.Trim();
                        nRow3["ColName"] = ddlCompany.Items[c].Value.Trim().ToUpper();
                        nRow3["Editable"] = "True";
                        nRow3["FieldType"] = "CheckBox";
                        nRow3["Alignment"] = "Center";
                        nRow3["Visible"] = "True";
                        dataSource.Rows.Add(nRow3);
                    }
                }
            }

            return dataSource;
        }

        private void InitGridViewTemplate()
        {
            Templates = GetCompanies();

            if (Templates != null && Templates.Rows.Count > 0)
            {
                _templateProperties = Templates.ToCollection<TemplateControlItem>(false, true, false).ToArray();

                gvData.Columns.Clear();

                // Keeps the first tempGV column at index 0, ahead of the template columns.
                DataControlField dcf = tempGV.Columns[0];

                gvData.Columns.Add(dcf);

                foreach (TemplateControlItem prop in _templateProperties.ToArray())
                {
                    TemplateField tf = new TemplateField();

                    TemplateHelper.InitialTemplate(this.SignInToken, this.Credential, tf, prop);

                    tf.Visible = true;

                    gvData.Columns.Add(tf);
                }

                // Binds from the ViewState copy, or from the file on the first load.
                BindData(false);
            }
        }

        /// <summary>
        /// Reads the file and builds a table with GetCompanies' ColNames as columns: EMP_NO,
        /// EMP_NAME, then one column per company code. Each code in an employee's comma list is
        /// trimmed and upper-cased and sets its column to "True"; codes with no column are ignored
        /// and the other columns stay DBNull. Example: "a, B" with columns A, B, C gives A=True,
        /// B=True, C empty. Returns null when the file, the item or its employees are missing.
        /// </summary>
        protected DataTable GetData()
        {
            DataTable dataSource = null;

            string relativeFilePath = System.Web.HttpContext.Current.Server.MapPath(SwitchCompanyManager.RelativeFilePath);

            string filePath = relativeFilePath + "\\" + SwitchCompanyManager.FileName;

            if (Directory.Exists(relativeFilePath) && File.Exists(filePath))
            {

                SwitchCompanyManager man = new SwitchCompanyManager();
                SwitchCompanyItem item = man.GetEmployees(filePath, "");

                if (item != null)
                {
                    var listEmp = item.Employees;
                    if (listEmp != null && listEmp.Any())
                    {
                        dataSource = new DataTable();

                        DataTable dtCompany = GetCompanies();

                        if (dtCompany != null && dtCompany.Rows.Count > 0)
                        {
                            foreach (DataRow dr in dtCompany.Rows)
                            {
                                dataSource.Columns.Add(dr["ColName"].ToString().Trim());
                            }
                        }

                        foreach (var emp in listEmp)
                        {
                            DataRow nRow = dataSource.NewRow();

                            nRow["EMP_NO"] = emp.EmpNo;

                            nRow["EMP_NAME"] = emp.EmpName;

                            if (emp.Companies != null)
                            {
                                var companies = emp.Companies.Split(',');

                                foreach (string comp in companies)
                                {
                                    if (dataSource.Columns.Contains(comp.Trim().ToUpper()))
                                    {
                                        nRow[comp.Trim().ToUpper()] = "True";
                                    }
                                }
                            }

                            dataSource.Rows.Add(nRow);
                        }
                    }
                }
            }

            // Stores null as well, so the Data property falls back to reading the file next time.
            this.ViewState[DataSourceName] = dataSource;

            return dataSource;
        }

        protected void BindData(bool isReBind)
        {
            // true forces a re-read after a save; false uses the ViewState copy.
            DataTable dt = isReBind ? GetData() : this.Data;

            // Hidden when there is nothing to show.
            gvData.Visible = (dt != null && dt.Rows.Count > 0);
            gvData.DataSource = dt;
            gvData.DataBind();
        }

        /// <summary>
        /// Finds the control by a type prefix plus ColName inside cell index, with FieldType parsed
        /// case-insensitively: for CheckBox with ColName A it looks for chkA and returns "True" or
        /// "False". A field type outside the switch leaves val as DBNull, which gives "". Returns
        /// "" when ctrl or gvRow is null.
        /// </summary>
        public string GetControlValue(TemplateControlItem ctrl, GridViewRow gvRow, int index)
        {

            if (ctrl != null && gvRow != null)
            {
                Object val = DBNull.Value;

                var ctrlType = (TemplateControlType)Enum.Parse(typeof(TemplateControlType), ctrl.FieldType, true);
                string controlId;
                switch (ctrlType)
                {
                    case TemplateControlType.TextBox:

                        controlId = "txt" + ctrl.ColName;
                        val = ((TextBox)gvRow.Cells[index].FindControl(controlId)).Text;
                        break;

                    case TemplateControlType.DropDownList:
                        controlId = "ddl" + ctrl.ColName;
                        val = ((DropDownList)gvRow.Cells[index].FindControl(controlId)).SelectedValue.Trim(); 
                        break;

                    case TemplateControlType.CheckBox:
                        controlId = "chk" + ctrl.ColName;
                        val = ((CheckBox)gvRow.Cells[index].FindControl(controlId)).Checked;
                        break;

                    case TemplateControlType.Label:
                        controlId = "lbl" + ctrl.ColName;
                        val = ((Label)gvRow.Cells[index].FindControl(controlId)).Text;
                        break;
                }

                return val.ToString().Trim();
            }
            else
                return string.Empty;
        }
        #endregion
    }
}
