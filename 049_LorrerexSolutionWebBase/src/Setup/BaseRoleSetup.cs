/*
 * Lets a user give one employee a query value for each role, per module and approval flow, in an
 * editable grid. On every load, InitControls builds ModuleFlowRole, the list of module/flow/role
 * combinations. It gets these by calling approval controllers found by reflection in each active
 * module's assembly. It then creates label columns for module and flow, plus one text box column
 * per role, and binds the grid. BindData fills the boxes from the employee's stored role records
 * and keeps each record ID in a hidden field. btnSave_Click compares each box with its hidden ID
 * to choose insert, update or delete, relying on the columns that Page_Load has already rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.Misc;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;

using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;

using Lorrerex.Solution.Web.Misc;

using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core;
using Lorrerex.Solution.Web.Base.Approval;

namespace Lorrerex.Solution.Web.Base.Setup {
    public class BaseRoleSetup : BasePage {
        protected System.Web.UI.WebControls.Label lblEmp;
        protected System.Web.UI.WebControls.TextBox txtEmpNo;
        protected System.Web.UI.WebControls.Label valEmpName;
        protected System.Web.UI.WebControls.HiddenField hidEmpNo;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btnSave;
        protected BaseCustomGridView gv;

        /// <summary>
        /// Appended to a module's assembly name to form the type name InvokeMethod calls, e.g.
        /// assembly name X gives type X.Approval.ApprovalController.
        /// </summary>
        private const string ApprovalControllerPartialName = ".Approval.ApprovalController";

        /// <summary>
        /// Rows of MODULE, FLOW and ROLE from GetModuleFlow; it is not kept between requests, so
        /// InitControls rebuilds it on every load before any click handler uses it.
        /// </summary>
        public DataTable ModuleFlowRole { get; set; }
        /// <summary>
        /// Employee number passed in the request under key "e"; when present, InitControls fixes
        /// the page to that employee.
        /// </summary>
        public string CurrentEmpNo { get { return RequestKeys["e"].ToTrim(); } }

        /// <summary>
        /// Runs on postbacks too, so the dynamic grid columns and ModuleFlowRole exist again before
        /// btnSearch_Click or btnSave_Click reads them.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            InitControls();
        }

        /// <summary>
        /// Clears the previous employee first, so an empty search box leaves hidEmpNo blank and
        /// BindData then hides the grid.
        /// </summary>
        protected void btnSearch_Click(object sender, System.EventArgs e) {
            hidEmpNo.Value = "";
            valEmpName.Text = "";
            if (!string.IsNullOrEmpty(txtEmpNo.Text.Trim())) {
                EmpHandler uh = new EmpHandler(Credential);
                EmpParam up = new EmpParam();
                up.Query.EmpNo = txtEmpNo.Text.Trim();
                EmpEntity ue = uh.GetEntity(up);

                valEmpName.Text = ue.EmpName.Trim();
                hidEmpNo.Value = ue.EmpNo.Trim();
            }
            BindData();
        }

        protected void btnSave_Click(object sender, System.EventArgs e) {
            RoleHandler uh = new RoleHandler(Credential);

            // One row per role; in each grid row a role has a text box whose ID is the role and a
            // hidden field "hid" plus the role, holding the stored record ID.
            DataTable dt = ModuleFlowRole.DistinctColumns(new List<string>() {"ROLE"});
            bool anySave = false;

            foreach (GridViewRow dr in gv.Rows) {
                Label lblModule = (Label)dr.FindControl("lblMODULE");
                Label lblFlow = (Label)dr.FindControl("lblFLOW");

                foreach (DataRow drr in dt.Rows) {
                    String role = drr["ROLE"].ToTrim();
                    TextBox txtRole = (TextBox)dr.FindControl(role);
                    HiddenField hidRole = (HiddenField)dr.FindControl("hid" + role);

                    // Boxes for combinations absent from ModuleFlowRole were disabled by BindData
                    // and are skipped here.
                    if (!txtRole.Enabled) continue;

                    RoleEntity ue = new RoleEntity();
                    ue.Query = txtRole.Text.ToTrim();
                    // Set for every enabled box, even when nothing changed or both values are
                    // empty, so the saved message appears whenever the grid has any enabled box.
                    anySave = true;

                    // Stored ID with an emptied box deletes that record; ID plus text updates its
                    // query; text without an ID inserts a new record; both empty does nothing.
                    if (!string.IsNullOrEmpty(hidRole.Value.Trim()) && string.IsNullOrEmpty(txtRole.Text.Trim())) {
                        ue.Id = hidRole.Value.Trim().ToInt();
                        uh.Delete(ue, false);
                    } else if (!string.IsNullOrEmpty(hidRole.Value.Trim()) && !string.IsNullOrEmpty(txtRole.Text.Trim())) {
                        ue.Id = hidRole.Value.Trim().ToInt();
                        uh.Update(ue, false);
                    } else if (string.IsNullOrEmpty(hidRole.Value.Trim()) && !string.IsNullOrEmpty(txtRole.Text.Trim())) {
                        // Only an insert needs the key fields, taken from the row's labels, the
                        // selected employee and the role column.
                        ue.Module = lblModule.Text.Trim();
                        ue.Flow = lblFlow.Text.Trim();
                        ue.EmpNo = hidEmpNo.Value.Trim();
                        ue.Role = role;

                        // For Hris the role is also written to Profile, which BindData's Hris
                        // filter requires in order to find the record again.
                        if (ue.Module == "Hris") ue.Profile = ue.Role;
                        uh.Insert(ue, false);
                    }
                }
            }
            if (anySave) MsgBox.Prompt(this, "Record has been saved.");
            // Rebinding reloads stored IDs, so a newly inserted record's ID lands in its hidden
            // field and a later save updates it instead of inserting again.
            BindData();
        }

        public void InitControls() {
            // Hides the master page's control with ID smb when there is a master and it has one.
            if (this.Master != null) {
                Control cMenu = this.Master.FindControl("smb");
                if (cMenu != null) {
                    cMenu.Visible = false;
                }
            }

            // An employee passed in the request locks the page to that employee and hides the
            // lookup controls.
            if (!string.IsNullOrEmpty(CurrentEmpNo)) {
                txtEmpNo.Text = CurrentEmpNo;
                txtEmpNo.Visible = false;
                hidEmpNo.Value = CurrentEmpNo;
                btnSearch.Visible = false;
                lblEmp.Visible = false;
            }

            ModuleFlowRole = GetModuleFlow();
            List<TemplateControlItem> tciItems = new List<TemplateControlItem>();

            TemplateControlItem tciModule = new TemplateControlItem() {
                ColNum = 1,
                HeaderText = "Module",
                ColName = "MODULE",
                Width = 100,
                FieldType = "Label"
            };

            TemplateControlItem tciFlow = new TemplateControlItem() {
                ColNum = 2,
                HeaderText = "Flow",
                ColName = "FLOW",
                FieldType = "Label"
            };

            tciItems.Add(tciModule);
            tciItems.Add(tciFlow);

            // Role columns start at ColNum 3 after Module and Flow; e.g. roles A and B become
            // columns 3 and 4, each a text box column named by the upper-cased role.
            DataTable dt = ModuleFlowRole.DistinctColumns(new List<string>() { "ROLE" });
            if (dt != null) {
                int index = 3;
                foreach (DataRow dr in dt.Rows) {
                    TemplateControlItem tciRole = new TemplateControlItem() {
                        ColNum = index,
                        HeaderText = dr["ROLE"].ToTrim(),
                        ColName = dr["ROLE"].ToTrim().ToUpper(),
                        FieldType = "TextBox"
                    };

                    tciItems.Add(tciRole);
                    index++;
                }
            }

            if (tciItems != null && tciItems.Count() > 0) {
                // Columns are cleared before being re-added, so repeated loads do not duplicate
                // them.
                gv.Columns.Clear();
                foreach (TemplateControlItem tci in tciItems.ToArray()) {
                    TemplateField tf = new TemplateField() {
                        HeaderText = tci.HeaderText
                    };

                    tf.ItemStyle.VerticalAlign = VerticalAlign.Middle;
                    tf.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
                    // A Width of 0 falls back to 100.
                    tf.ItemStyle.Width = tci.Width != 0 ? Unit.Pixel(tci.Width) : 100;

                    // Module and Flow are label columns; every other column gets an edit template.
                    if (tci.FieldType == "Label")
                        tf.ItemTemplate = new gvLabelTemplate(tci);
                    else
                        tf.ItemTemplate = new GvEditTemplate(tci.ColName, true);

                    gv.Columns.Add(tf);
                }

                BindData();
            }
        }

        private void BindData() {
            // The grid stays hidden unless an employee is set; the not-found prompt shows only on
            // the first request, not on postbacks.
            gv.Visible = false;

            if (string.IsNullOrEmpty(hidEmpNo.Value.Trim())) {
                if (!IsPostBack) MsgBox.Prompt(this, "Employee could not be found.");
                return;
            }

            // One grid row per module and flow, widened with an empty column per upper-cased role,
            // skipped if that column already exists.
            DataTable dt = ModuleFlowRole.DistinctColumns(new List<string>() { "MODULE", "FLOW" });
            DataTable dtRoles = ModuleFlowRole.DistinctColumns(new List<string>() { "ROLE" });

            foreach (DataRow dr in dtRoles.Rows) {
                String role = dr["ROLE"].ToTrim().ToUpper();
                if (!dt.Columns.Contains(role)) dt.Columns.Add(role);
            }

            RoleHandler uh = new RoleHandler(Credential);
            RoleParam up = new RoleParam();
            up.Query.EmpNo = hidEmpNo.Value.Trim();
            // All stored role records of the employee, searched per cell below.
            DataTable RolesDT = uh.Get(up);

            gv.Visible = true;
            gv.DataSource = dt;
            gv.DataBind();

            foreach (GridViewRow dr in gv.Rows) {
                Label lblModule = (Label)dr.FindControl("lblMODULE");
                Label lblFlow = (Label)dr.FindControl("lblFLOW");

                foreach (DataRow drr in dtRoles.Rows) {
                    String role = drr["ROLE"].ToTrim();
                    TextBox txtRole = (TextBox)dr.FindControl(role);
                    HiddenField hidRole = (HiddenField)dr.FindControl("hid" + role);

                    // Filters the employee's records to this cell's module, flow and role; the
                    // first match fills the box with its QUERY and the hidden field with its ID.
                    String strRole = "MODULE = '" + lblModule.Text.Trim() + "' AND FLOW = '" + lblFlow.Text.Trim() + "' AND ROLE = '" + role + "'";
                    // DB FIELD PROFILE WAS USED TO STORE ROLE FOR HRIS.
                    if (lblModule.Text.Trim().Equals("Hris")) strRole += " AND PROFILE IS NOT NULL AND PROFILE <> '' ";
                    DataRow[] rs = RolesDT.Select(strRole);

                    if (rs.Any()) {
                        txtRole.Text = rs[0]["QUERY"].ToTrim();
                        hidRole.Value = rs[0]["ID"].ToTrim();
                    }

                    // A box is shown and editable only when this module and flow define the role,
                    // since different modules can list different roles in the same column.
                    DataRow[] rr = ModuleFlowRole.Select("MODULE = '" + lblModule.Text.Trim() + "' AND FLOW = '" + lblFlow.Text.Trim() + "' AND ROLE = '" + role + "'");
                    if (rr.Any() && rr.Count() > 0) {
                        txtRole.Enabled = true;
                        txtRole.Visible = true;
                    } else {
                        txtRole.Enabled = false;
                        txtRole.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a module code to the assembly name used for reflection, through
        /// ModuleEntity.WebName.
        /// </summary>
        private String AssemblyName(String module) {
            ModuleEntity md = new ModuleEntity();
            md.Value = module;
            string name = md.WebName;
            return name;
        }

        /// <summary>
        /// For each active module, pairs every flow with every role, e.g. a module with 2 flows and
        /// 3 roles adds 6 rows.
        /// </summary>
        private DataTable GetModuleFlow() {
            DataTable dt = new DataTable();
            dt.Columns.Add("MODULE");
            dt.Columns.Add("FLOW");
            dt.Columns.Add("ROLE");

            List<string> modules = GetActiveModules();
            if (modules != null) {
                foreach (string module in modules) {
                    // These modules are left out of the grid; the PAYROLL test matches any module
                    // whose upper-cased code holds that text.
                    if (module == "Recruit" || module.ToUpper().Contain("PAYROLL") || module == "Iras" || module == "PaySlip") continue;

                    DropDownList ddl = new DropDownList();
                    FillDdlFlow(module, ref ddl);

                    List<String> roles = GetRoles(module);
                    // A module for which neither controller returns roles is skipped.
                    if (roles == null) continue;

                    foreach (ListItem li in ddl.Items) {
                        foreach (string role in roles) {
                            DataRow dtModule = dt.NewRow();
                            dtModule["MODULE"] = module;
                            dtModule["FLOW"] = li.Value.Trim();
                            dtModule["ROLE"] = role.ToTrim();
                            dt.Rows.Add(dtModule);
                        }
                    }
                }
            }

            // The result is sorted by MODULE then FLOW.
            DataView dv = dt.DefaultView;
            dv.Sort = "MODULE, FLOW";
            DataTable sortedDT = dv.ToTable();

            return sortedDT;
        }
        
        private List<string> GetActiveModules() {
            ModuleHandler mh = new ModuleHandler(Credential);
            DataTable moduleDT = mh.GetModules(false, Credential.Company);

            List<string> modules = new List<string>();
            if (moduleDT != null) {
                foreach (DataRow dr in moduleDT.Rows) {
                    string code = dr["CODE"].ToTrim();
                    string active = dr["VALUE1"].ToTrim();
                    // Only modules whose VALUE1 is exactly "T" count as active.
                    if (!active.Equals("T")) continue;

                    modules.Add(code);
                }
            }
            return modules;
        }

        private void FillDdlFlow(string module, ref DropDownList ddl) {
            // Asks the module's approval controller to fill ddl with its flow types; when the call
            // returns null, the lower-cased module code is added as a flow, e.g. "Leave" gives
            // "leave".
            object obj = InvokeMethod(new object[] { Credential, ddl }, ApprovalControllerPartialName, "FillDdlFlowType", module);
            if (obj == null) ddl.Items.Add(module.ToLower());
        }

        private List<string> GetRoles(string module) {
            // Tries the module's own controller first, then GetRoles on ApprovalControllerBasePage
            // in this package; if both return null, the method returns null.
            object obj = InvokeMethod(new object[] { Credential }, ApprovalControllerPartialName, "GetRoles", module);
            if (obj == null) {
                String packageName = "Lorrerex.Solution.Web.Base";
                String approvalControllerBaseName = ".Approval.ApprovalControllerBasePage";
                obj = ReflectionUtilSingleton.Instance.InvokeMethodNull(packageName, packageName + approvalControllerBaseName, "GetRoles", new object[] { Credential });
            }
            return (List<string>)obj;
        }

        private object InvokeMethod(object[] objParam, string callFullName, string methodName, string module) {
            // Assembly and type are both derived from the module code, so a module's assembly must
            // contain a type named after that assembly plus callFullName.
            return ReflectionUtilSingleton.Instance.InvokeMethodNull(AssemblyName(module), AssemblyName(module) + callFullName, methodName, objParam);
        }
    }
}
