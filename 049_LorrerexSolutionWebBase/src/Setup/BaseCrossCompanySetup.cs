/*
 * Builds a page, marked with an ADMIN role attribute, that registers employees of another company
 * as cross-company setup records and stores per-role query text for them under a chosen module and
 * flow. On first load it fills the company, employee, module and flow lists in that order, because
 * each later list depends on an earlier selection. On every request InitGrid rebuilds the grid
 * columns from the module's role list and rebinds the data. GetRolesByModule supplies the role
 * codes to InitGrid, BindData and btnSave_Click alike, so one role code drives the grid column,
 * the bound value and the saved record. Saving compares each grid text box with the existing role
 * records, then deletes, updates or inserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Core;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Web.Base.Approval;
using Lorrerex.Misc.Attributes;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Web.Base.Setup {
    [RoleAttribute("ADMIN")]
    public class BaseCrossCompanySetup : BasePage {

        /// <summary>
        /// InitControls makes only one of txtCompany and ddlCompany visible, and Company reads from
        /// whichever one is visible.
        /// </summary>
        protected TextBox txtCompany;
        protected DropDownList ddlCompany;
        protected DropDownList ddlEmployee;
        protected DropDownList ddlModule;
        protected DropDownList ddlFlow;
        protected Button btnAdd;
        protected Button btnDelete;
        protected Button btnSave;
        protected BaseCustomGridView gvCrossDb;
        /// <summary>
        /// Holds the five fixed column definitions that InitGrid copies into gvCrossDb before it
        /// adds the role columns.
        /// </summary>
        protected BaseCustomGridView tempGV;

        /// <summary>
        /// Appended to the module's web base name to form the full type name that FillDdlFlow
        /// invokes through reflection.
        /// </summary>
        private const string ApprovalControllerPartialName = ".Approval.ApprovalController";

        /// <summary>
        /// A typed company is trimmed and upper-cased, so " abc " becomes "ABC"; a selected
        /// dropdown value is used as it is.
        /// </summary>
        protected string Company {
            get { return txtCompany.Visible ? txtCompany.Text.Trim().ToUpper() : ddlCompany.SelectedValue; }
        }

        /// <summary>
        /// Creates a new token that carries only the chosen company, so employee lookups run
        /// against that company rather than the signed-in one.
        /// </summary>
        protected CredentialToken CredentialToken {
            get {
                return new CredentialToken {
                    Company = Company,
                };
            }
        }

        /// <summary>
        /// Returns an empty string when no module is selected; otherwise returns the ModuleEntity
        /// WebBaseName for the selected value.
        /// </summary>
        internal string AssemblyName {
            get {
                if (!string.IsNullOrEmpty(ddlModule.SelectedValue)) {
                    var module = new ModuleEntity { Value = ddlModule.SelectedValue };
                    var assemblyName = module.WebBaseName;
                    return assemblyName;
                }
                return "";
            }
        }

        /// <summary>
        /// True when the posted event source is the company text box, meaning the postback was
        /// raised by typing a company.
        /// </summary>
        protected bool OnChangeTxtCompany {
            get { return Request.Params[postEventSourceID] == txtCompany.UniqueID; }
        }

        /// <summary>
        /// On the first request InitControls must run before FillDdlCompany, which checks
        /// txtCompany.Visible, and ReInitControls runs last because it reads the module selection.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            if (!IsPostBack) {
                InitControls();
                FillDdlCompany();
                FillDdlEmployee();
                FillDdlModule();
                FillDdlFlow();
                ReInitControls();
            } else {
                if (OnChangeTxtCompany) FillDdlEmployee();
            }
            // Runs on postbacks too, so the role columns and their text boxes exist before any
            // click handler reads them.
            InitGrid();
        }

        /// <summary>
        /// Rejects the request when either the employee or the company is missing, with a prompt
        /// that matches the company input mode; otherwise copies the employee's details into a new
        /// setup record.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(ddlEmployee.SelectedValue)) {
                MsgBox.Prompt(this, "Please select employee.");
            }else if (string.IsNullOrEmpty(Company)) {
                if (txtCompany.Visible) MsgBox.Prompt(this, "Please type the cross company.");
                else MsgBox.Prompt(this, "Please select company.");
            } else {
                var handler = new SetupHandler(Credential);
                var entity  = new SetupEntity();
                // Uses CredentialToken, so the employee is read from the chosen company; the code
                // after this reads only the first returned row.
                var employee = GetEmployee(CredentialToken, ddlEmployee.SelectedValue);
                var empNo = employee.Rows[0]["EMP_NO"].ToString().Trim();
                var empName = employee.Rows[0]["EMP_NAME"].ToString().Trim();
                var alias = employee.Rows[0]["EMP_ALIAS"].ToString().Trim();
                var repEmail = employee.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                // The sign-in token's login id field takes priority over the config key; when both
                // are empty, LoginId is stored as an empty string.
                var loginIdField = !string.IsNullOrEmpty(SignInToken.LoginIdField) ? SignInToken.LoginIdField : ConfigUtil.Key("LoginIdField");
                var loginId = !string.IsNullOrEmpty(loginIdField) ? employee.Rows[0][loginIdField].ToString().Trim() : "";
                entity.EmpNo = empNo;
                entity.EmpCompany = Company;
                entity.EmpName = empName;
                // SubCom and SubCode repeat the company and employee number.
                entity.SubCom = Company;
                entity.SubCode = empNo;
                entity.Alias = alias;
                entity.RepEmail = repEmail;
                entity.LoginId = loginId;
                var para = new SetupParam {
                    Query = {
                        EmpNo = empNo,
                        EmpCompany = Company
                    }
                };
                // An existing record with the same EmpNo and EmpCompany blocks the insert.
                var result = handler.Get(para);
                if (result.Rows.Count > 0) {
                    MsgBox.Prompt(this,"Same record exists.");
                }else {
                    handler.Insert(entity, true);
                    BindData();
                }
            }
        }

        /// <summary>
        /// Deletes every checked grid row by the Id in its hidden field; the counter only decides
        /// whether the confirmation prompt appears, and the grid is always rebound.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e) {
            var i = 0;
            var handler = new SetupHandler(Credential);
            for (var j = 0; j < gvCrossDb.Rows.Count; j++) {
                var hidId = (HiddenField)gvCrossDb.Rows[j].FindControl("hidId");
                var chkSelect = (CheckBox)gvCrossDb.Rows[j].FindControl("chkSelect");
                if (chkSelect.Checked) {
                    var entity = new SetupEntity { Id = int.Parse(hidId.Value.Trim()) };
                    handler.Delete(entity, true);
                    i++;
                }
            }
            if (i > 0) MsgBox.Prompt(this, "Record has been deleted.");
            BindData();
        }

        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e) {
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e) {
            FillDdlEmployee();
        }

        protected void ddlModule_SelectedIndexChanged(object sender, EventArgs e) {
            // "%%" is the Others entry that FillDdlModule adds; Redirect with endResponse true
            // stops the request, so the flow refill below does not run.
            if(ddlModule.SelectedValue.Trim().Equals("%%")) Response.Redirect("~/CrossDbSupSetup.aspx", true);
            FillDdlFlow();
            ReInitControls();
            BindData();
        }


        protected void ddlFlow_SelectedIndexChanged(object sender, EventArgs e) {
            ReInitControls();
            BindData();
        }

        /// <summary>
        /// When no module is selected, result stays null and the method returns without a prompt or
        /// rebind.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e) {
            var roleHandler = new RoleHandler(Credential);
            System.Data.DataTable result = null;
            if (!string.IsNullOrEmpty(ddlModule.SelectedValue)) {
                var prm = new RoleParam {
                    Query = {
                        Module = ddlModule.SelectedValue,
                        Flow = ddlFlow.SelectedValue
                    }
                };
                result = roleHandler.Get(prm);
            }

            if (result == null) return;

            // For each grid row and each role code, the employee number comes from the lblEmpNo
            // label, and the text box ID is "txt" followed by the upper-cased role code.
            var backupRoles = GetRolesByModule();
            for (var r = 0; r < gvCrossDb.Rows.Count; r++) {
                var lblEmpNo = (Label)gvCrossDb.Rows[r].FindControl("lblEmpNo");
                var empNo = lblEmpNo.Text.Trim();
                foreach (DataRow row in backupRoles.Rows) {
                    var roleCode = row["CODE"].ToTrim();
                    var txtBox = (TextBox)gvCrossDb.Rows[r].FindControl("txt" + roleCode.ToUpper());
                    // Finds any existing role record for this employee and role within the
                    // module/flow records fetched above.
                    var rows = result.Select("EMP_NO = '" + empNo + "' AND ROLE = '" + roleCode + "' ");
                    var roleExists = rows.Any();
                    // An empty box with an existing record deletes that record; a filled box
                    // updates the existing record or inserts a new one.
                    if (string.IsNullOrEmpty(txtBox.Text.Trim())) {
                        if (roleExists) {
                            var roleEntity = new RoleEntity {Id = int.Parse(rows[0]["ID"].ToTrim())};
                            roleHandler.Delete(roleEntity, true);
                        }
                    } else {
                        // An update sends only Id and Query; module, flow, role and employee are
                        // set only when a new record is inserted.
                        var entity = new RoleEntity {Query = txtBox.Text.Trim()};
                        //update
                        if (roleExists) {
                            entity.Id = int.Parse(rows[0]["ID"].ToTrim());
                            roleHandler.Update(entity, true);
                        } else {
                            entity.Module = ddlModule.SelectedValue;
                            entity.Flow = ddlFlow.SelectedValue;
                            entity.Role = roleCode;
                            entity.EmpNo = empNo;
                            roleHandler.Insert(entity, true);
                        }
                    }
                }
            }
            MsgBox.Prompt(this, "Record has been saved.");
            BindData();
        }

        /// <summary>
        /// Virtual so derived pages can change setup; any non-empty HideCompanyDropDownList value
        /// switches the page to typed-company mode.
        /// </summary>
        protected virtual void InitControls() {
            var hideCompanies = ConfigUtil.Key("HideCompanyDropDownList");
            if(!string.IsNullOrEmpty(hideCompanies)) {
                ddlCompany.Visible = false;
                txtCompany.Visible = true;
            }
        }
        /// <summary>
        /// Saving needs a module, so the Save button is shown only when a module is selected.
        /// </summary>
        private void ReInitControls() {
            btnSave.Visible = !string.IsNullOrEmpty(ddlModule.SelectedValue);
        }
        /// <summary>
        /// Returns a single CODE column; it is empty when no module is selected. Otherwise it holds
        /// admin, hr and entry, followed by each VALUE1 of the module's "role" parameters that is
        /// not already listed, so parameters "entry" and "manager" give admin, hr, entry, manager.
        /// </summary>
        private DataTable GetRolesByModule() {
            var dt = new DataTable();
            dt.Columns.Add("CODE");
            if (!string.IsNullOrEmpty(ddlModule.SelectedValue)) {
                var handler = new ParamHandler(Credential);
                var param = new ParamParam {
                    Query = {
                        Module = ddlModule.SelectedValue,
                        Code = "role"
                    }
                };
                var dr = dt.NewRow();
                dr["CODE"] = "admin";
                dt.Rows.Add(dr);
                var dr1 = dt.NewRow();
                dr1["CODE"] = "hr";
                dt.Rows.Add(dr1);
                var dr2 = dt.NewRow();
                dr2["CODE"] = "entry";
                dt.Rows.Add(dr2);
                var result = handler.Get(param);
                foreach (DataRow row in result.Rows) {
                    var role = row["VALUE1"].ToTrim();
                    // DataTable.Select follows the table's CaseSensitive setting, which is false
                    // for a new table, so "Entry" counts as a duplicate of "entry".
                    var rows = dt.Select("CODE = '" + role + "'");
                    //if exists in table then skip
                    if (rows.Any()) continue;
                    var datarow = dt.NewRow();
                    datarow["CODE"] = role;
                    dt.Rows.Add(datarow);
                }
            }
            return dt;
        }
        /// <summary>
        /// Requests only the named personal columns, plus the login id field when one is
        /// configured; the credential argument decides which company is queried.
        /// </summary>
        private DataTable GetEmployee(CredentialToken credentail, string empNo) {
            var employeePara = new EmpParam { Query = { EmpNo = empNo } };
            employeePara.Column.CustomField = "EMP_NO,EMP_NAME,EMP_ALIAS,EMAIL_AC_NO";
            var loginIdField = !string.IsNullOrEmpty(SignInToken.LoginIdField) ? SignInToken.LoginIdField : ConfigUtil.Key("LoginIdField");
            if (!string.IsNullOrEmpty(loginIdField)) {
                employeePara.Column.CustomField += "," + loginIdField;
            }
            employeePara.Field = EmpParam.Fields.Personal;
            var result = new EmpHandler(credentail).Get(employeePara);
            return result;
        }

        /// <summary>
        /// Wraps a company code in a new token that sets no other fields.
        /// </summary>
        private CredentialToken GetTokenByCompany(string company) {
            var credential = new CredentialToken {
                Company = company
            };
            return credential;
        }

        /// <summary>
        /// Loads the setup records whose employee company is not the signed-in credential's
        /// company, then adds one upper-cased column per role code.
        /// </summary>
        private void BindData() {
            var handler = new SetupHandler(Credential);
            var param = new SetupParam { Query = {
                NotEmpCompany = Credential.Company
           }};



            var backup = handler.Get(param);
            var backupRoles = GetRolesByModule();
            foreach (DataRow row in backupRoles.Rows) {
                backup.Columns.Add(row["CODE"].ToTrim().ToUpper());
            }
            var roleHandler = new RoleHandler(Credential);
            // Role values are filled in only when both module and flow are selected; otherwise the
            // role columns stay empty.
            if (!string.IsNullOrEmpty(ddlModule.SelectedValue) && !string.IsNullOrEmpty(ddlFlow.SelectedValue)) {
                var roleParam = new RoleParam();
                roleParam.Query.Module = ddlModule.SelectedValue;
                roleParam.Query.Flow = ddlFlow.SelectedValue;
                var roleData = roleHandler.Get(roleParam);
                foreach (DataRow row in backup.Rows) {
                    // Setup rows are keyed by EMPID, while role records are matched on EMP_NO.
                    var key = row["EMPID"].ToTrim();
                    foreach (DataRow dr in backupRoles.Rows) {
                        var role = dr["CODE"].ToTrim();
                        var rows = roleData.Select("EMP_NO = '" + key + "' AND ROLE = '" + role + "'");
                        // Writes the QUERY text into the upper-cased role column, which InitGrid
                        // uses as the template's ColName.
                        if (rows.Any()) row[role.ToUpper()] = rows[0]["QUERY"].ToTrim();
                    }
                }
            }
            gvCrossDb.DataSource = backup;
            gvCrossDb.DataBind();
        }
        /// <summary>
        /// Clears the columns, copies the five fixed columns from tempGV, adds one text box
        /// template column per role, and then binds the data.
        /// </summary>
        protected void InitGrid() {
            var roleTable = GetRolesByModule();
            gvCrossDb.Columns.Clear();

            gvCrossDb.Columns.Add(tempGV.Columns[0]);
            gvCrossDb.Columns.Add(tempGV.Columns[1]);
            gvCrossDb.Columns.Add(tempGV.Columns[2]);
            gvCrossDb.Columns.Add(tempGV.Columns[3]);
            gvCrossDb.Columns.Add(tempGV.Columns[4]);
            
            if (roleTable.Rows.Count > 0) {
                foreach (DataRow row in roleTable.Rows) {
                    var role = row["CODE"].ToTrim().ToUpper();
                    // role is already upper case here, so HR keeps that form and every other code
                    // is reformatted, turning "ENTRY" into "Entry".
                    if (!role.Equals("hr".ToUpper())) role = FirstCharToUpper(role);
                    var tci = new TemplateControlItem {
                        FieldType = "TextBox",
                        ColName = row["CODE"].ToTrim().ToUpper(),
                        Visible = true,
                        HeaderText = role,
                        Alignment = "Left",
                        Width = 50
                    };
                    var templateField = new TemplateField();
                    TemplateHelper.InitialTemplate(SignInToken, Credential, templateField, tci);
                    gvCrossDb.Columns.Add(templateField);
                }
            }

            BindData();
        }
        /// <summary>
        /// Returns an empty string for empty input and upper-cases any two-character input, so "qa"
        /// becomes "QA"; otherwise it capitalises only the first letter, so "MANAGER" becomes
        /// "Manager".
        /// </summary>
        private static string FirstCharToUpper(string input) {
            return string.IsNullOrEmpty(input) ? "" : input.Length == 2 ? input.ToUpper() : input.First().ToString().ToUpper() + input.Substring(1).ToLower();
        }
        /// <summary>
        /// Leaves the list empty in typed-company mode. Otherwise it queries companies with a root
        /// token and the configured include/exclude and connection settings.
        /// </summary>
        private void FillDdlCompany() {
            ddlCompany.Items.Clear();
            if (txtCompany.Visible) return;
            var handler = new CompanyHandler(new CredentialToken { IsRoot = true });
            var param = new CompanyEntity.Param {
                ShowName = "1",
                IncludeCompany = ConfigUtil.Key("IncludeCompany"),
                ExcludeCompany = ConfigUtil.Key("ExcludeCompany"),
                ConnectionType = ConfigUtil.Key("ConnectionType"),
                AdvDatabase = ConfigUtil.Key("AdvDatabase"),
                SqlDatabase = ConfigUtil.Key("SqlDatabase")
            };
            var result = handler.Get(param);

            foreach (var company in result.Companies)
            {
                // The signed-in company is left out, compared without regard to case, so only
                // other companies can be chosen.
                if (SignInToken.Company.ToUpper()==company.Code.Trim().ToUpper())
                {
                    continue;
                }
                var item = new ListItem(company.Code.Trim(), company.Code.Trim());
                ddlCompany.Items.Add(item);
            }
            // Selects the first company so that Company has a value before FillDdlEmployee runs.
            if (ddlCompany.Items.Count > 0) ddlCompany.SelectedIndex = 0;
        }

        /// <summary>
        /// The list stays empty when no company is chosen or when the chosen company equals the
        /// credential's company. Employees are filtered by termination date against the sign-in
        /// active date and ordered by code.
        /// </summary>
        private void FillDdlEmployee() {
            ddlEmployee.Items.Clear();
            if (Company == "" || Company == Credential.Company) return;

            var handler = new EmpHandler(CredentialToken);
            var param = new EmpParam {Query = {TerminationDate = SignInToken.ActiveDate},OrderBy = EmpParam.OrderBys.Code};
            param.Field = EmpParam.Fields.Minimum;

            try {
                var dt = handler.Get(param);

                foreach (DataRow row in dt.Rows) {
                    var item = new ListItem {
                        Value = row["EMP_NO"].ToTrim(),
                        Text = row["EMP_NAME"].ToTrim()
                    };
                    ddlEmployee.Items.Add(item);
                }
            } catch {
            }
        }
        /// <summary>
        /// Calls FillDdlFlowType on "&lt;web base name&gt;.Approval.ApprovalController" with the
        /// credential and ddlFlow, leaving that method to fill the list; a null or false result
        /// clears it. With no module selected, the list holds one blank item.
        /// </summary>
        private void FillDdlFlow() {
            try {
                if (!string.IsNullOrEmpty(ddlModule.SelectedValue)) {
                    var result = ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName, AssemblyName + ApprovalControllerPartialName, "FillDdlFlowType", Credential, ddlFlow);
                    if (result == null || !(bool) result) ddlFlow.Items.Clear();
                } else {
                    ddlFlow.Items.Clear();
                    ddlFlow.Items.Add("");
                }
            } catch (Exception) {
                MsgBox.Prompt(this, "Failed to bind flow type", PromptTypes.Error);
            }
        }
        /// <summary>
        /// Starts with a blank item, then adds the CODE of each Module parameter whose Value1 is
        /// "T".
        /// </summary>
        private void FillDdlModule() {
            ddlModule.Items.Clear();
            ddlModule.Items.Add("");
            var param = new ParamParam{Query = { Module = "Module", Value1 ="T" }};
            var handler = new ParamHandler(Credential);
            var result = handler.Get(param);
            if (result.Rows.Count>0) {
                foreach (DataRow row in result.Rows) {
                    var value = row["CODE"].ToTrim();
                    ddlModule.Items.Add(new ListItem(value, value));
                }
            }
            // The config key sets the default; a System/solution_merge row in E_SETUP0 overrides
            // it, and any error reading that table keeps the config value.
            var mergeConfig = ConfigUtil.Key("MergeLorrerexSolution") == "1";
            var uHandler = new XmlTableHandler(Credential) {TableName = "E_SETUP0"};

            try {
                System.Data.DataTable dt1 = null;
                var criteria = new Dictionary<string, object> {{"CATEGORY", "System"}, {"PARAM", "solution_merge"}};
                uHandler.Get(ref dt1, new List<string>(), criteria, null);
                if (dt1.Rows.Count > 0) {
                    mergeConfig = false;
                    if (dt1.Rows[0]["VALUE"].ToTrim().Equals("1"))
                        mergeConfig = true;
                }
            } catch {
            }
            // Merge mode adds the Others entry "%%", which ddlModule_SelectedIndexChanged handles
            // by redirecting.
            if(mergeConfig)
                ddlModule.Items.Add(new ListItem("Others", "%%"));
        }

    }
}
