/*
 * Manages mail CC groups: a group-name list, and for the chosen group a grid of rows that each
 * pair an employee number with a CC address. The group dropdown drives BindData, which loads the
 * detail rows whose LinkId equals the selected group id. The grid's edit, update and delete events
 * write MailCcDetailEntity records through Handler. The add, edit and delete group buttons work on
 * MailCcEntity, with btnSave choosing insert or update from the CommandName set by the button
 * pressed before it. Most handlers set gvMail.EditIndex first and then call BindData, so the grid
 * re-renders with the intended row in edit mode.
 */
#region NameSpaces

using System;
using System.Web.UI;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Entities;
using Lorrerex.Web.Misc.MsgBoxs;

#endregion

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [RoleAttribute("admin")]
    public class BaseMailCcGroupSetup : BasePage
    {
        #region Controls
        /// <summary>
        /// These fields are bound by name to server controls in the markup. mainHeader and
        /// mainContent form the list view, and subHeader holds the group-name form; BackToMain and
        /// SetVisibleControl switch between the two.
        /// </summary>
        protected ScriptManager ScriptManager1;
        protected HtmlGenericControl mainHeader;
        protected Label lblGroupName;
        protected DropDownList ddlGroupName;
        protected Button btnAddNew;
        protected Button btnEdit;
        protected Button btnDelete;
        protected Lorrerex.Web.Controls.CustomTextBox txtFilter;
        protected HtmlGenericControl subHeader;
        protected Label lblNewGroupName;
        protected TextBox txtNewGroupName;
        protected Button btnSave;
        protected Button btnBack;
        protected HtmlGenericControl mainContent;
        protected GridView gvMail;
        #endregion
        #region Properties

        /// <summary>
        /// Each read runs the employee query and the cross-supervisor query again and returns a new
        /// table. Rows from GetCrossSup are appended after the regular employees, with EMPID and
        /// EMPNAME copied into the EMP_NO and EMP_NAME columns so both sources share one shape.
        /// </summary>
        private DataTable EmployeeTable
        {
            get
            {
                // The role code returned for the current role and "claim" limits which employees
                // GetEmployee returns.
                string empRoleCode = ((BaseToken)ClaimToken).Role.GetRoleQueryCode(Credential.Role, "claim");

                DropDownListManager ddlManager = new DropDownListManager(Credential, ClaimToken);
                DataTable resultDataTalbe = ddlManager.GetEmployee(empRoleCode, SignInToken.ActiveDate, null, null, null, null, null, null, "TERMINATION_DATE", false, null);

                SetupHandler handler = new SetupHandler(Credential);
                DataTable crossSup = handler.GetCrossSup(SignInToken.Company);

                if (crossSup != null && crossSup.Rows.Count > 0)
                {
                    foreach (DataRow dr in crossSup.Rows)
                    {
                        DataRow newEmpNoRow = resultDataTalbe.NewRow();
                        newEmpNoRow["EMP_NO"] = dr["EMPID"].ToTrim();
                        newEmpNoRow["EMP_NAME"] = dr["EMPNAME"].ToTrim();

                        resultDataTalbe.Rows.Add(newEmpNoRow);
                    }
                }

                return resultDataTalbe;
            }
        }

        #endregion
        #region Event Handlers

        /// <summary>
        /// InitControls runs on every request, before the role check. Only "hr" and "admin" get
        /// data; any other role has its output hidden. The group list and grid are filled only on
        /// the first request, so postbacks keep the user's current selection.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    if (!Page.IsPostBack)
                    {
                        FillDdlGroupName();
                        BindData();
                    }
                    break;
                default:
                    Page.Visible = false;
                    return;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvMail_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        /// <summary>
        /// For each data row, this fills both the read-only labels and the edit controls, since the
        /// row may be in either mode.
        /// </summary>
        protected void gvMail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = (DataRowView)e.Row.DataItem;

                Label lblEmpNo = (Label)e.Row.FindControl("lblEmpNo");
                if (lblEmpNo != null && !string.IsNullOrEmpty(drv["EMP_NO"].ToTrim()))
                {
                    // A single quote in the employee number is doubled so the number stays a
                    // literal inside the DataTable.Select filter. For example, EMP_NO "A1" with
                    // name "Lee" displays as "Lee [A1]". When the number has no match in
                    // EmployeeTable, the raw number is shown instead.
                    DataRow[] foundRow = EmployeeTable.Select("EMP_NO = '" + drv["EMP_NO"].ToTrim().Replace("'", "''") + "'");
                    lblEmpNo.Text = foundRow.Length > 0 ? foundRow[0]["EMP_NAME"].ToTrim() + " [" + foundRow[0]["EMP_NO"].ToTrim() + "]" : drv["EMP_NO"].ToTrim();
                }

                DropDownList ddlEmpNo = (DropDownList)e.Row.FindControl("ddlEmpNo");
                if (ddlEmpNo != null)
                {
                    FillDdlEmployee(ddlEmpNo);
                    // The selection is reset to the blank first entry before the stored employee
                    // number is matched.
                    ddlEmpNo.SelectedIndex = 0;

                    WebUtil.SelectByValue(ddlEmpNo, drv["EMP_NO"].ToTrim());
                }

                Label lblMail = (Label)e.Row.FindControl("lblMail");
                if (lblMail != null && !string.IsNullOrEmpty(drv["CC"].ToTrim()))
                {
                    lblMail.Text = drv["CC"].ToTrim();
                }

                TextBox txtMail = (TextBox)e.Row.FindControl("txtMail");
                if (txtMail != null && !string.IsNullOrEmpty(drv["CC"].ToTrim()))
                {
                    txtMail.Text = drv["CC"].ToTrim();
                }
            }
        }

        protected void gvMail_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvMail.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvMail_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvMail.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// The first DataKeys value is taken as the detail id. A positive id updates the existing
        /// row; otherwise a new row is inserted under the currently selected group.
        /// </summary>
        protected void gvMail_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            int id = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            GridViewRow row = gvMail.Rows[e.RowIndex];
            MailCcDetailEntity mailCcDetail = new MailCcDetailEntity
            {
                Id = id,
                LinkId = ddlGroupName.SelectedValue.ToInt(),
                EmpNo = ((DropDownList)row.FindControl("ddlEmpNo")).SelectedValue,
                Cc = ((TextBox)row.FindControl("txtMail")).Text,
            };

            if (mailCcDetail.Id > 0)
                Handler.Update<MailCcDetailEntity>(mailCcDetail);
            else
                Handler.Insert<MailCcDetailEntity>(mailCcDetail);

            // Edit mode is cleared before rebinding so the saved row shows as read-only.
            gvMail.EditIndex = -1;
            BindData();

            MsgBox.Prompt(Page, mailCcDetail.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        /// <summary>
        /// The delete runs only when the row has a positive id, so a row that was never saved is
        /// left alone and the grid is not rebound.
        /// </summary>
        protected void gvMail_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int id = gvMail.DataKeys[e.RowIndex].Values.Count > 0 ? gvMail.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            MailCcDetailEntity mailCcDetail = new MailCcDetailEntity
            {
                Id = id,
            };

            if (mailCcDetail.Id > 0)
            {
                Handler.Delete<MailCcDetailEntity>(mailCcDetail);

                gvMail.EditIndex = -1;
                BindData();

                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }
        /// <summary>
        /// This adds a blank editable row at the top of the grid; it needs a group to be chosen
        /// because new rows take their LinkId from ddlGroupName.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            if (ddlGroupName.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Cc Group Name"));
                return;
            }

            BindData(true);
        }

        /// <summary>
        /// Switches to the group-name form. CommandName "ADD" tells btnSave_Click to insert.
        /// </summary>
        protected void btnAddNew_Click(object sender, EventArgs e)
        {
            SetVisibleControl();

            btnSave.CommandName = "ADD";
            btnSave.Text = "Insert";
        }

        /// <summary>
        /// Opens the same form in "EDIT" mode and fills it with the selected group's current name.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            if (ddlGroupName.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Cc Group Name"));
                return;
            }

            SetVisibleControl();

            btnSave.CommandName = "EDIT";
            btnSave.Text = "Update";

            MailCcParam mailCcParam = new MailCcParam { Query = { Id = ddlGroupName.SelectedValue.ToInt() } };
            MailCcEntity mailCcEntity = Handler.GetEntity<MailCcEntity>(mailCcParam);

            if (mailCcEntity != null)
            {
                txtNewGroupName.Text = mailCcEntity.Name.ToTrim();
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (ddlGroupName.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Cc Group Name"));
                return;
            }

            // DeleteCc receives the group id as a string. After the delete, the group list is
            // rebuilt so the removed group disappears, and the grid is rebound.
            MailManager manager = new MailManager(Credential);
            manager.DeleteCc(ddlGroupName.SelectedValue);

            gvMail.EditIndex = -1;
            FillDdlGroupName();
            BindData();

            MsgBox.Prompt(Page, "Record has been deleted.");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Both modes require a non-blank name before going further.
            if (btnSave.CommandName.Equals("ADD") || btnSave.CommandName.Equals("EDIT"))
            {
                if (string.IsNullOrEmpty(txtNewGroupName.Text.Trim()))
                {
                    MsgBox.Prompt(Page, string.Format(Alert.RequireInput, "Cc Group Name"));
                    return;
                }
            }

            if (btnSave.CommandName.Equals("ADD"))
            {
                MailManager manager = new MailManager(Credential);
                // For an insert, the uniqueness check is given no group id.
                bool isExist = manager.IsGroupNameExist(txtNewGroupName.Text.Trim(), null);
                if (isExist)
                {
                    MsgBox.Prompt(Page, string.Format("{0} is in use.", txtNewGroupName.Text.Trim()));
                    return;
                }

                MailCcEntity entity = new MailCcEntity
                {
                    Name = txtNewGroupName.Text.Trim()
                };

                Handler.Insert<MailCcEntity>(entity);

                MsgBox.Prompt(Page, "Record has been inserted.");
            }

            if (btnSave.CommandName.Equals("EDIT"))
            {
                MailManager manager = new MailManager(Credential);
                // For an edit, the check is given the upper-cased name and the selected group's
                // id.
                bool isExist = manager.IsGroupNameExist(txtNewGroupName.Text.Trim().ToUpper(), ddlGroupName.SelectedValue.ToInt());
                if (isExist)
                {
                    MsgBox.Prompt(Page, "Same record exists.");
                    return;
                }

                MailCcEntity dr = new MailCcEntity
                {
                    Id = ddlGroupName.SelectedValue.ToInt(),
                    Name = txtNewGroupName.Text.Trim()
                };

                Handler.Update<MailCcEntity>(dr);

                MsgBox.Prompt(Page, "Record has been updated.");
            }

            // After saving, the page returns to the list view and reloads both the dropdown and
            // the grid so the new or renamed group appears.
            BackToMain();

            FillDdlGroupName();
            BindData();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            BackToMain();
        }

        /// <summary>
        /// Changing the group drops any pending row edit and shows the new group's rows.
        /// </summary>
        protected void ddlGroupName_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvMail.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// Fills the CC box of the row being edited when its employee changes. The address is
        /// looked up in this order: the CC already stored for this detail id, group and employee;
        /// then the employee's EMAIL_AC_NO field; and finally, when the item text has a non-empty
        /// third bracket segment, an address from SetupHandler.GetEmpMail, which replaces the
        /// earlier result.
        /// </summary>
        protected void ddlEmpNo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (gvMail.EditIndex > -1)
            {
                string mail = string.Empty;
                GridViewRow row = gvMail.Rows[gvMail.EditIndex];
                int id = gvMail.DataKeys[gvMail.EditIndex].Values[0].ToInt();

                DropDownList ddlEmpNo = (DropDownList)row.FindControl("ddlEmpNo");
                TextBox txtMail = (TextBox)row.FindControl("txtMail");

                MailCcDetailParam mailCcDetailParam = new MailCcDetailParam { Query = { Id = id, LinkId = ddlGroupName.SelectedValue.ToInt(), EmpNo = ddlEmpNo.SelectedValue } };
                DataTable dt = Handler.Get<MailCcDetailEntity>(mailCcDetailParam);

                if (dt != null && dt.Rows.Count > 0)
                {
                    mail = dt.Rows[0]["CC"].ToTrim();
                }

                if (string.IsNullOrEmpty(mail))
                {
                    EmployeeHandler employeeHandler = new EmployeeHandler(Credential);
                    mail = employeeHandler.GetField(ddlEmpNo.SelectedValue, "EMAIL_AC_NO");
                }

                // The item text is split on '['. For example, "Lee [E01] [CS]" splits into "Lee ",
                // "E01] " and "CS]". The third part, with the ']' removed, is "CS", which is
                // non-empty, so the cross-supervisor mail lookup runs.
                string[] names = ddlEmpNo.SelectedItem.Text.Split('[');
                if (names.Length > 2)
                {
                    string crossSup = names[2].Replace("]","");
                    if (!string.IsNullOrEmpty(crossSup))
                    {
                        SetupHandler setupHandler = new SetupHandler(Credential);
                        mail = setupHandler.GetEmpMail(ddlEmpNo.SelectedValue);
                    }
                }
                txtMail.Text = mail;
            }
        }

        #endregion
        #region Utils
        /// <summary>
        /// Hides the page when the credential has no role. Otherwise it records the page location
        /// and adds a browser confirm prompt to the group delete button.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
            }
            else
            {
                SignInToken.Location = "Mail Cc Group Setup";
                btnDelete.OnClientClick = "return confirm('Are you sure you want to delete?');";
            }
        }


        /// <summary>
        /// Index 0 of ddlGroupName is the blank entry added by FillDdlGroupName, so only a real
        /// selection loads rows; with no selection, an empty table is bound. When isInserting is
        /// true, a new blank row is placed at position 0 and put in edit mode. That row has no
        /// stored id, so RowUpdating inserts it when it is saved.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            if (ddlGroupName.SelectedIndex > 0)
            {
                MailCcDetailParam mailCcDetailParam = new MailCcDetailParam { Query = { LinkId = ddlGroupName.SelectedValue.ToInt() } };
                DataTable dt = Handler.Get<MailCcDetailEntity>(mailCcDetailParam);

                if (isInserting)
                {
                    dt.Rows.InsertAt(dt.NewRow(), 0);
                    gvMail.EditIndex = 0;
                }

                gvMail.DataSource = dt;
            }
            else
            {
                gvMail.DataSource = new DataTable();
            }

            gvMail.DataBind();
            // Setting TableSection moves the header row into a thead element in the rendered
            // table.
            gvMail.HeaderRow.TableSection = TableRowSection.TableHeader;
        }

        /// <summary>
        /// Binds the groups' CODE and DESC columns as values and texts, then adds a blank first
        /// item that means "no group selected".
        /// </summary>
        private void FillDdlGroupName()
        {
            MailCcParam mailCcParam = new MailCcParam { Field = MailCcParam.Fields.Id_Cd_Desc };
            DataTable dt = Handler.Get<MailCcEntity>(mailCcParam);

            BindDdl(ddlGroupName, dt, false, "CODE", "DESC");
            ddlGroupName.Items.Insert(0, new ListItem(string.Empty, string.Empty));
        }

        /// <summary>
        /// The employee list starts with a blank entry and then the fixed "Anonymous" option,
        /// followed by the EmployeeTable rows. RowDataBound depends on the blank entry being at
        /// index 0.
        /// </summary>
        private void FillDdlEmployee(DropDownList ddlEmployee)
        {
            BindDdl(ddlEmployee, EmployeeTable, true, "EMP_NO", "EMP_NAME");
            ddlEmployee.Items.Insert(0, new ListItem(string.Empty, string.Empty));
            ddlEmployee.Items.Insert(1, new ListItem("Anonymous", "Anonymous"));
        }

        /// <summary>
        /// Clears the name box so the next add does not start with the old text.
        /// </summary>
        private void BackToMain()
        {
            txtNewGroupName.Text = string.Empty;

            mainHeader.Visible = true;
            mainContent.Visible = true;
            subHeader.Visible = false;
        }

        private void SetVisibleControl()
        {
            mainHeader.Visible = false;
            mainContent.Visible = false;
            subHeader.Visible = true;
        }

        #endregion
    }
}
