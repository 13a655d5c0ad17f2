/*
 * Manages approval profiles: a dropdown of profile codes, and a grid of the supervisors assigned
 * to the selected code, each with an approver level and optional flat settings. Page_Init puts the
 * module token in session and configures the employee filter before Page_Load reads Token.
 * Page_Load then fills the code list and binds the grid, which the add, edit, update and delete
 * handlers all re-run afterwards. IsValid queries the handler for a matching code, supervisor and
 * level, so that adds and updates do not create duplicates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Web.Misc.Utils;

using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

// Language
using static Lorrerex.Solution.Shared.Resource.Messages;
using static Lorrerex.Shared.Resource.Messages;


namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseApprovalProfile : BasePage
    {
        #region Constructor(s)

        /// <summary>
        /// Column positions in gvApprovalGroup; InitControls uses FlatType and FlatLevel to reveal
        /// those two columns, so they must match the grid markup order.
        /// </summary>
        public struct GridViewColumnIndex
        {
            public static int Control = 0;
            public static int EmpNo = 1;
            public static int EmpName = 2;
            public static int ApprovalLevel = 3;
            public static int FlatType = 4;
            public static int FlatLevel = 5;
        }

        #endregion //constructor(s)
        
        #region Properties

        /// <summary>
        /// Derived from the sign-in token's module through ModuleEntity.WebName; InvokeMethod uses
        /// it both as the assembly name and as the prefix of the type name.
        /// </summary>
        internal string AssemblyName
        {
            get
            {
                ModuleEntity module = new ModuleEntity { Value = SignInToken.Module };
                string name = module.WebName;

                return name;
            }

        }

        /// <summary>
        /// Reads the session entry named after the current module plus "Token", or "SignInToken"
        /// when Module is empty; returns null when that entry is absent.
        /// </summary>
        public Shared.Tokens.BaseToken Token
        {
            get
            {
                // Initialize module token
                string sessionName = (!string.IsNullOrEmpty(Module)) ? Module + "Token" : "SignInToken";

                if (HttpContext.Current.Session[sessionName] != null) return (BaseToken)HttpContext.Current.Session[sessionName];

                return null;
            }
        }

        /// <summary>
        /// The "module" request key wins when it is non-empty after trimming; otherwise the
        /// credential's module is used.
        /// </summary>
        public string Module
        {
            get { return (string.IsNullOrEmpty(RequestKeys["module"].Trim())) ? Credential.Module : RequestKeys["module"].Trim(); }
        }

        /// <summary>
        /// Falls back to the lowercased Module, so a module "Leave" with no "flow" key gives the
        /// flow "leave".
        /// </summary>
        public string Flow
        {
            get { return (string.IsNullOrEmpty(RequestKeys["flow"].Trim())) ? Module.ToLower() : RequestKeys["flow"].Trim(); }
        }

        #endregion // Properties

        #region Public Event(s)

        /// <summary>
        /// Only acts when a module is resolved: it builds that module's token for the credential
        /// and stores it in session under the token's own Name, ahead of Page_Load.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Module))
            {
                // Initialize the module token ( before page_load, for sub-token initialization )
                CredentialToken credential = Credential;
                ModuleHandler moduleHandler = new ModuleHandler(credential, false);
                credential.Module = Module;
                object token = moduleHandler.InitializeToken(credential);
                WebReflectionUtilSingleton.Instance.SetSessionInstance(((BaseToken)token).Name, token);

                // Calls GetGrouping on the type AssemblyName + ".Approval.ApprovalView" through
                // reflection; a result that is not a List<MapFieldItem> leaves the setting null
                // because of the "as" cast.
                object grouping = this.InvokeMethod(new object[] { Credential }, ".Approval.ApprovalView", "GetGrouping");
                this.ddlGrouping.MapFieldGroupingSetting = grouping as List<MapFieldItem>;
                // When the token's HidEmpNo is "1", the lookup text uses the plain "{0}" format
                // and sorting is turned off.
                if (((BaseToken)token).HidEmpNo == "1")
                {
                    this.ddlGrouping.EmpLookUpTextFormat = "{0}";
                    this.ddlGrouping.EmpLookUpEnableSorting = false;
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // On the first request the controls are set up before the code list is filled, and the
            // list is filled before the grid is bound, because GetApproval reads ddlGroup's
            // selection.
            if (!IsPostBack)
            {
                InitControls();
                FillDdlGroup();
                BindData();
            }
            else
            {
                // Handle partial rendering update event for ddlGroup
                if (Request[postEventSourceID] != null && Request[postEventSourceID].Contains("ddlGroup") &&
                    Request[postEventArgumentID].Contains("UpdateDll"))
                {
                    FillDdlGroup();
                    string ddlGroupValue = Request[postEventArgumentID].Replace("UpdateDll", "");

                    // The value is selected only if it is in the reloaded list; otherwise the
                    // dropdown's default selection stays.
                    if (ddlGroup.Items.FindByValue(ddlGroupValue) != null)
                        ddlGroup.SelectedValue = ddlGroupValue;

                    BindData();
                }

                if (ddlGrouping.IsPostBackGrouping()) ddlGrouping.BindEmpLookUp();
            }
        }

        #endregion // Public Event(s)

        #region Private Event(s)

        private void InitControls()
        {
            // The flat rows and grid columns are shown only when the token's profile level is "1";
            // at other levels they keep the visibility set in the markup.
            if (Token.ApprovalProfileLevel == "1")
            {
                trFlatLevel1.Visible = true;
                trFlatLevel2.Visible = true;
                gvApprovalGroup.Columns[(int)GridViewColumnIndex.FlatType].Visible = true;
                gvApprovalGroup.Columns[(int)GridViewColumnIndex.FlatLevel].Visible = true;
            }
        }

        /// <summary>
        /// Rebuilds ddlGroup from the "_AG" codes. An item's text is "CODE (DESC)", or just CODE
        /// when DESC is blank: CODE "A1" with DESC "Finance" gives "A1 (Finance)". Its value is
        /// always the trimmed code.
        /// </summary>
        private void FillDdlGroup()
        {
            this.ddlGroup.Items.Clear();

            DataTable dt = new CodeManager(Credential).Get("_AG", null);
            dt.DefaultView.Sort = "CODE";
            foreach (DataRow drow in dt.Rows)
            {
                string desc = (drow["DESC"].ToTrim() == "") ? drow["CODE"].ToTrim() : (drow["CODE"].ToTrim() + " (" + drow["DESC"].ToTrim() + ")");
                this.ddlGroup.Items.Add(new ListItem(desc, drow["CODE"].ToTrim()));
            }
        }

        private void BindData()
        {
            // The edit link's client script is rebuilt on each bind so the dialog opens for the
            // currently selected code.
            lbtnEdit.OnClientClick = "javascript: return OpenCodeDialog('" + ddlGroup.SelectedValue + "');";

            this.gvApprovalGroup.DataSource = this.GetApproval();
            this.gvApprovalGroup.DataBind();
        }

        private DataTable GetApproval()
        {
            ApprovalGroupParam param = new ApprovalGroupParam() { Query = { Module = Credential.Module} };
            // With no code selected, the placeholder "_Blank" is sent as the code instead of an
            // empty string.
            param.Query.Code = string.IsNullOrEmpty(this.ddlGroup.SelectedValue) ? "_Blank" : this.ddlGroup.SelectedValue;
            param.OrderBy = ApprovalGroupParam.OrderBys.EmployeeNumber_LevelAsc;
            param.Column.CustomOrderBy = "LEVEL, SUP_NO";
            ApprovalGroupHandler handler = new ApprovalGroupHandler(Credential);
            return handler.Get(param);
        }

        /// <summary>
        /// To check whether the data is valid.
        /// </summary>
        /// <param name="id">ID of the approval.</param>
        /// <param name="group">Profile code.</param>
        /// <param name="emp">Supervisor number.</param>
        /// <param name="lvl">Level of supervisor for the employee.</param>
        private bool IsValid(string id, string group, string emp, string lvl)
        {
            ApprovalGroupHandler hdlr = new ApprovalGroupHandler(this.Credential);
            ApprovalGroupParam param = new ApprovalGroupParam()
            {
                Query = { Code = group, 
                          Module = this.Module, 
                          Flow = this.Flow,
                          SupNo = emp, 
                          Level = lvl.ToInt() }
            };
            if (id.IsInt() && id.ToInt() > 0) param.Query.NotId = id.ToInt();

            DataTable dt = hdlr.Get(param);

            if (dt.Rows.Count > 0)
            {
                MsgBox.Prompt(this.Page, "Same record exists.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up the type by its full name inside the AssemblyName assembly and invokes the
        /// named method with objParam.
        /// </summary>
        object InvokeMethod(object[] objParam, string callFullName, string methodName)
        {
            return ReflectionUtilSingleton.Instance.InvokeMethod(AssemblyName, AssemblyName + callFullName, methodName, objParam);
        }

        /// <summary>
        /// Does nothing unless the selected code has rows under "_AG". It deletes every approval
        /// row bound in the grid, then each matching code row; one code delete returning 0 marks
        /// the whole operation as failed.
        /// </summary>
        protected void btnDeleteCode_Click(object sender, EventArgs e)
        {
            DataTable dt = (new CodeHandler(Credential).Get(ddlGroup.SelectedValue, "_AG")); // Get record by code
            if (dt.Rows.Count > 0)
            {
                // delete from approval group
                ApprovalGroupHandler hdlr = new ApprovalGroupHandler(Credential);
                foreach (GridViewRow gvr in gvApprovalGroup.Rows)
                {
                    string id = ((HiddenField)gvr.FindControl("hidId")).Value;
                    if (id.IsInt() && id.ToInt() > 0)
                    {
                        ApprovalGroupEntity param = new ApprovalGroupEntity { Id = id.ToInt() };
                        hdlr.Delete(param);
                    }
                }

                // delete from code
                bool result = false;
                CodeHandler chdlr = new CodeHandler(Credential);
                foreach (DataRow drow in dt.Rows)
                {
                    CodeEntity param = new CodeEntity { Id = drow["ID"].ToInt() };
                    if (chdlr.Delete(param) == 0)
                        result = true;
                }
                // The list and grid are rebuilt only on success, so the deleted code leaves the
                // dropdown.
                if (result)
                    MsgBox.Prompt(Page, "Fail to delete record.");
                else
                {
                    MsgBox.Prompt(Page, "Record has been deleted.");
                    FillDdlGroup();
                    BindData();
                }
            }
        }

        /// <summary>
        /// The checks run in order: profile code, at least one employee, then a numeric level. Each
        /// stops the handler with a prompt.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(this.ddlGroup.SelectedValue))
            {
                MsgBox.Prompt(this.Page, string.Format(Alert.RequireSelect, "profile code"));
                return;
            }

            if (this.ddlGrouping.BaseEmployeeMultiSelect.Values == "")
            {
                MsgBox.Prompt(this.Page, string.Format(Alert.RequireSelect, "employee"));
                return;
            }

            if (!this.txtLevel.Text.IsInt())
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "approver level in numeric"));
                return;
            }

            // The selected employee numbers arrive as one comma-separated string; they are split
            // and sorted before insertion.
            List<string> empDataSource = this.ddlGrouping.BaseEmployeeMultiSelect.Values.Split(',')
                .ToList<string>()
                .OrderBy(s => s)
                .ToList<string>();
            ApprovalGroupHandler hdlr = new ApprovalGroupHandler(Credential);
            string status = string.Empty;
            foreach (string empNo in empDataSource)
            {
                // The first duplicate ends the loop: rows already inserted in this loop stay
                // inserted, and the grid is not rebound.
                if (!IsValid(null, this.ddlGroup.SelectedValue, empNo, this.txtLevel.Text))
                    return;

                ApprovalGroupEntity param = new ApprovalGroupEntity
                {
                    Module = Credential.Module,
                    Flow = Flow,
                    Code = this.ddlGroup.SelectedValue,
                    SupNo = empNo,
                    Level = this.txtLevel.Text.ToInt(),
                    Flat = chkFlatType.Checked
                };

                // A flat level is stored only when the flat-level row is visible (profile level
                // "1") and the box is not empty.
                if (trFlatLevel2.Visible && !string.IsNullOrEmpty(txtFlatLevel.Text))
                    param.FlatLevel = txtFlatLevel.Text.ToInt();

                int result = hdlr.Insert(param);
                if (result == 0)
                {
                    // Failed employee numbers are collected into one message: the first failure
                    // adds the "Failed to add" prefix, and later ones are appended with ", ",
                    // giving e.g. "Failed to add: E1, E2".
                    status += (status == string.Empty) ? "/n Failed to add: " + empNo : ", " + empNo;
                }
            }

            BindData();
            MsgBox.Prompt(this.Page, "Record has been inserted." + status);
        }

        protected void ddlGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }


        /// <summary>
        /// Rows whose hidden id is not a positive integer are skipped without any message.
        /// </summary>
        protected void gv_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            string id = ((HiddenField)gvApprovalGroup.Rows[e.RowIndex].FindControl("hidId")).Value;

            if (id.IsInt() && id.ToInt() > 0)
            {
                int deleted = new ApprovalGroupHandler(Credential).Delete(new ApprovalGroupEntity { Id = id.ToInt() });
                if (deleted == 0) MsgBox.Prompt(this.Page, "Fail to delete data.");
                else
                {
                    BindData();
                    MsgBox.Prompt(this.Page, "Record has been deleted.");
                }
            }
        }

        /// <summary>
        /// Resetting EditIndex to -1 and rebinding puts every row back into its item template.
        /// </summary>
        protected void gv_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            this.gvApprovalGroup.EditIndex = -1;
            BindData();
        }

        protected void gv_RowEditing(object sender, GridViewEditEventArgs e)
        {
            this.gvApprovalGroup.EditIndex = e.NewEditIndex;
            BindData();
        }

        /// <summary>
        /// Reads the edit-template controls of the row being updated. A missing level box, id field
        /// or employee label ends the handler silently, before validation.
        /// </summary>
        protected void gv_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            TextBox txtLvl = gvApprovalGroup.Rows[e.RowIndex].FindControl("txtLevel") as TextBox;
            HiddenField hidId = gvApprovalGroup.Rows[e.RowIndex].FindControl("hidId") as HiddenField;
            Label lblEmpNo = gvApprovalGroup.Rows[e.RowIndex].FindControl("lblEmpNo") as Label;
            CheckBox chkFlatType = gvApprovalGroup.Rows[e.RowIndex].FindControl("chkFlatType") as CheckBox;
            TextBox txtFlatLevel = gvApprovalGroup.Rows[e.RowIndex].FindControl("txtFlatLevel") as TextBox;

            if (txtLvl == null || lblEmpNo == null || hidId == null) return;
            if (!txtLvl.Text.IsInt())
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "approver level in numeric"));
                return;
            }
            if (!hidId.Value.IsInt())
            {
                MsgBox.Prompt(this, string.Format(Alert.Invalid, "id"));
                return;
            }
            if (!IsValid(hidId.Value, this.ddlGroup.SelectedValue, lblEmpNo.Text, txtLvl.Text))
                return;

            // Only id, level and the flat fields are sent; the code and supervisor stay as stored.
            ApprovalGroupEntity param = new ApprovalGroupEntity() { 
                Id = hidId.Value.ToInt(), 
                Level = txtLvl.Text.ToInt(), 
                Flat = chkFlatType.Checked, 
                FlatLevel = (txtFlatLevel.Text.ToIntNull()) };
            int result = new ApprovalGroupHandler(Credential).Update(param);
            if (result <= 0)
                MsgBox.Prompt(this.Page, "Fail to save data.");
            else
            {
                MsgBox.Prompt(this.Page, "Record has been saved.");
                this.gvApprovalGroup.EditIndex = -1;
                BindData();
            }
        }

        /// <summary>
        /// Each data row gets the employee name looked up from its employee number. The stored flat
        /// value becomes "Yes"/"No" in the label and checks the edit checkbox; controls absent from
        /// the current template are skipped.
        /// </summary>
        protected void gvApprovalGroup_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string empCode = ((Label)e.Row.FindControl("lblEmpNo")).Text.ToTrim();
                ((Label)e.Row.FindControl("lblEmpName")).Text = Emp[empCode].EmpName;



                Control ctrLbl = e.Row.FindControl("lblFlatType");
                Control ctrFlatType = e.Row.FindControl("chkFlatType");
                Control ctrhidFlatType = e.Row.FindControl("hidFlatType");

                if (ctrLbl != null)
                {
                    Label lblFlatType = (Label)ctrLbl;
                    lblFlatType.Text = IsTrueOrFalse(lblFlatType.Text.Trim()) ? "Yes" : "No";
                }

                if (ctrFlatType != null && ctrhidFlatType != null)
                {
                    HiddenField hidFlatType = (HiddenField)ctrhidFlatType;
                    CheckBox chkFlatType = (CheckBox)ctrFlatType;
                    chkFlatType.Checked = IsTrueOrFalse(hidFlatType.Value.Trim());
                }

            }
        }

        /// <summary>
        /// Case-insensitive after trimming: "yes", "True" and "1" give true, while "0", "Y" or an
        /// empty string give false.
        /// </summary>
        private bool IsTrueOrFalse(string val)
        {
            val = val.Trim().ToUpper();
            return (val.Equals("1") || val.Equals("TRUE") || val.Equals("YES")) ? true : false;
        }

        #endregion // Private Event(s)
    }
}
