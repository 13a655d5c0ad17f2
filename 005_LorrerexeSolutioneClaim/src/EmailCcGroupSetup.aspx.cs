/*
 * Maintains email CC groups and their member rows: a dropdown lists the groups, a grid shows the
 * detail rows of the selected group, and a hidden setup panel adds or renames a group. Group list
 * and grid are bound on first load. Each handler then opens the shared DbConn, calls an adapter,
 * closes the connection, and either rebinds the grid or redirects to the same URL. The grid's edit
 * index decides which row shows the employee dropdown and which rows hide their links. A static
 * page method lets client script look up a CC address for a chosen employee.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using System.Collections.Generic;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public class EmailCcGroupSetup : BasePage
    {
        /// <summary>
        /// Employee ID/NAME table, rebuilt for each request because the page instance is new each
        /// time. It is filled either by ddlGroupName_SelectedIndexChanged or by the first data row
        /// in gvEmailCC_RowDataBound, then reused for every later row of the same bind.
        /// </summary>
        private DataTable dtEmployee;
        /// <summary>
        /// Grid column positions read by gvEmailCC_RowUpdating and the name lookup: column 2 holds
        /// the employee label or dropdown, column 3 the CC email text box.
        /// </summary>
        private const int EmpNoCol = 2;
        private const int EmailAddrCol = 3; 

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ScriptManager ScriptManager1;
        protected ucPageNavigation ucPageNavigation1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divTop;
        protected DropDownList ddlGroupName;
        protected Button btnAddGroup;
        protected Button btnEditGroup;
        protected Button btnDeleteGroup;
        protected GridView gvEmailCC;
        protected TSButton btnAddRow;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divSetup;
        protected TextBox txtGroupName;
        protected TSButton btnCommand;
        protected TSButton btnBack;

        #region Event Handler

        protected void Page_Load(object sender, EventArgs e)
        {
            // Lists are bound only on the first request; on postback their contents come back from
            // view state, so rebinding here would lose the user's group selection.
            if (!IsPostBack)
            {
                FillDdlCcGroup();
                BindData();
            }
            // Runs on every request so the no-cache headers and the delete confirmation apply to
            // each response, postbacks included.
            InitializeControl();
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            btnDeleteGroup.OnClientClick = "return confirm('Are you sure you want to delete?');";
        }

        protected void gvEmailCC_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting EditIndex alone does not switch the row to its edit template; the rebind is
            // what renders it.
            gvEmailCC.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvEmailCC_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Assumes cells 0 and 1 of every data row start with a LinkButton; the casts throw
                // if the column layout changes.
                LinkButton lbUpdate = (LinkButton)e.Row.Cells[0].Controls[0];
                LinkButton lnkDelete = (LinkButton)e.Row.Cells[1].Controls[0];
                
                // While a row is being edited, the update and delete links show only on that row.
                // With EditIndex 2, rows 0, 1 and 3 lose both links, so only one row can change at
                // a time.
                if (gvEmailCC.EditIndex > -1)
                {
                    lnkDelete.Visible = (gvEmailCC.EditIndex == e.Row.RowIndex);
                    lbUpdate.Visible = (gvEmailCC.EditIndex == e.Row.RowIndex);
                }
                else {
                    lnkDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }
                var dRow = (DataRowView)e.Row.DataItem;

                // Built once, on the first data row of the bind. The employee list is then
                // extended with the GetCrossSup entries as extra ID/NAME rows, so those people can
                // be picked and named too.
                if (dtEmployee == null)
                {
                    DropDownListDataManager obj = new DropDownListDataManager();
                    dtEmployee = Helper.TrimDt(obj.GetDdlEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), "", "", "", "", "", "", 0).Table);
                    SetupTableAdapter objEmp = new SetupTableAdapter();
                    SetupTableAdapter.Parameter Parameters = new SetupTableAdapter.Parameter();
                    Parameters.Query.dtLogin = LoginSession.LoginDate.ToDateTime();
                    Parameters.Query.Company = LoginSession.Company;
                    IEnumerable<SetupTableItem> objItem = objEmp.GetCrossSup(ref DbConn,Parameters);
                    
                    if (objItem != null && objItem.Any())
                    {
                        foreach (SetupTableItem o in objItem)
                        {
                            DataRow drEmp = dtEmployee.NewRow();

                            drEmp["ID"] = o.sEmpID;
                            drEmp["NAME"] = o.sEmpName;

                            dtEmployee.Rows.Add(drEmp);
                        }
                    }
                }

                // ddlEmpNo exists only in the edited row's template, so the null check skips every
                // other row even though this block runs for all of them.
                if (gvEmailCC.EditIndex > -1)
                {
                    DropDownList ddlEmpNo = ((DropDownList)e.Row.Cells[1].FindControl("ddlEmpNo"));

                    if (ddlEmpNo != null)
                    {
                        // Passes the dropdown's client ID to the client-side OnChange function,
                        // which gets that ID for the row whose dropdown changed.
                        ddlEmpNo.Attributes.Add("OnChange", "javascript:OnChange('" + ddlEmpNo.ClientID + "');");
                        ddlEmpNo.DataSource = dtEmployee;
                        ddlEmpNo.DataBind();
                        // Items are inserted after DataBind, so the final order is blank, then
                        // "Anonymous", then the employees.
                        ddlEmpNo.Items.Insert(0, new ListItem("", ""));
                        ddlEmpNo.Items.Insert(1, new ListItem("Anonymous", "Anonymous"));

                        if (!string.IsNullOrEmpty(dRow["EMP_NO"].ToString().Trim()))
                        {
                            ControlUtil.SelectByValue(ddlEmpNo, dRow["EMP_NO"].ToString().Trim());
                        }
                    }
                }

                // Only read-only rows have a filled lblEmpNo. Its stored employee number is
                // swapped for the matching name, and an unmatched number is left showing as it is.
                Label lblEmpNo = ((Label)e.Row.Cells[EmpNoCol].FindControl("lblEmpNo"));

                if (lblEmpNo != null && !string.IsNullOrEmpty(lblEmpNo.Text))
                {
                    // Single quotes are doubled for the DataTable filter syntax, e.g. O'Neil
                    // becomes ID = 'O''Neil'.
                    DataRow[] drEmp = dtEmployee.Select("ID = '" +
                                                         lblEmpNo.Text.Replace("'", "''") + "'");

                    if (drEmp.Length > 0)
                    {
                        lblEmpNo.Text = drEmp[0]["NAME"].ToString().Trim();
                    }
                }
            }
        }

        protected void gvEmailCC_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvEmailCC.EditIndex = -1;
            BindData();
        }

        protected void gvEmailCC_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // Edited values are taken from the second control in the employee and email cells, and
            // the record ID from the row's first data key. The group comes from the dropdown, not
            // from the row.
            GridViewRow row = gvEmailCC.Rows[e.RowIndex];
            EmailCCGroupDetailItem objItem = new EmailCCGroupDetailItem
                                                {
                                                    GroupId = ddlGroupName.SelectedValue.Trim(),
                                                    Emp_No = ((DropDownList)row.Cells[EmpNoCol].Controls[1]).SelectedValue.Trim(),
                                                    CcEmailAddr = ((TextBox)row.Cells[EmailAddrCol].Controls[1]).Text.Trim(),
                                                    ID = gvEmailCC.DataKeys[e.RowIndex].Values[0].ToInt32()
                                                };

            EmailCCGroupDetailAdapter objAdapter = new EmailCCGroupDetailAdapter();
            OpenDB();

            // On failure the row stays in edit mode, so the user's entries remain on screen.
            if (!objAdapter.Update(ref DbConn, objItem))
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                CloseDB();
                return;
            }

            CloseDB();
            MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");  
            gvEmailCC.EditIndex = -1;
            BindData();
        }

        protected void gvEmailCC_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The row ID comes from the grid's first data key; an empty key makes the handler do
            // nothing.
            string id = gvEmailCC.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            
            if (!string.IsNullOrEmpty(id))
            {
                EmailCCGroupDetailAdapter objAdapter = new EmailCCGroupDetailAdapter();
                OpenDB();

                if (!objAdapter.Delete(ref DbConn, id))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                    CloseDB();
                    return;
                }

                MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
                CloseDB();
                BindData();
            }
        }

        private void BindData()
        {
            EmailCCGroupDetailAdapter objAdapter = new EmailCCGroupDetailAdapter();
            OpenDB();
            // Empty first and third arguments leave those filters open, so every detail row of the
            // selected group is returned. With the blank group item selected, the group filter is
            // an empty string.
            IEnumerable<EmailCCGroupDetailItem> o = objAdapter.GetEmailCcGroup(ref DbConn, "", ddlGroupName.SelectedValue.Trim(), "");
            DataTable dt = null;

            // A null result binds the grid to null, which renders no data rows.
            if (o != null)
            {
                dt = o.IEnumToDt();
            }

            gvEmailCC.DataSource = dt;
            gvEmailCC.DataBind();
            CloseDB();
        }

        private void FillDdlCcGroup()
        {
            EmailCCGroupSetupAdapter objAdapter = new EmailCCGroupSetupAdapter();
            OpenDB();
            ddlGroupName.DataSource = objAdapter.GetCcGroup(ref DbConn);
            ddlGroupName.DataBind();
            // The blank item at index 0 means "no group". The handlers test SelectedIndex < 1 or >
            // 0 to require a real group.
            ddlGroupName.Items.Insert(0, new ListItem("", ""));
            CloseDB();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            // Index 0 is the blank item, so a new detail row needs a real group.
            if (ddlGroupName.SelectedIndex < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Please select CC Group.");
                return;
            }

            EmailCCGroupDetailAdapter objAdapter = new EmailCCGroupDetailAdapter();
            OpenDB();

            // Insert takes only the group ID, adding an empty detail row that the user then fills
            // in through the grid's edit mode.
            if (objAdapter.Insert(ref DbConn,ddlGroupName.SelectedValue.Trim()))
            {
                gvEmailCC.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
            } else
            {
                MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
            }
            CloseDB();
        }

        protected void btn_Click(object sender, EventArgs e)
        {
            string sPrompt = string.Empty;

            // CommandName is set by btnAddGroup_Click or btnEditGroup_Click, so the same button
            // either creates or renames a group.
            if (btnCommand.CommandName == "ADD" || btnCommand.CommandName == "EDIT")
            {
                if (string.IsNullOrEmpty(txtGroupName.Text))
                {
                    MsgBox.MsgPrompt(this.Page, "Group Name Cannot be empty.");
                    return;
                }
            }

            EmailCCGroupSetupAdapter objAdapter = new EmailCCGroupSetupAdapter();
            OpenDB();

            if (btnCommand.CommandName == "ADD")
            {
                // A new GUID string becomes the group's ID; the name is passed untrimmed here,
                // while EDIT trims it.
                if (!objAdapter.Insert(ref DbConn,txtGroupName.Text, Guid.NewGuid().ToString()))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Insert Record.");
                    CloseDB();
                    return;
                }

                sPrompt = "Record Added Successfully.";
            } else if (btnCommand.CommandName == "EDIT")
            {
                // Renames the group currently selected in ddlGroupName, which btnEditGroup_Click
                // required to be a real group.
                EmailCCGroupItem objItem = new EmailCCGroupItem
                                               {
                                                   GroupName = txtGroupName.Text.Trim(),
                                                   Group_Id = ddlGroupName.SelectedValue.Trim()
                                               };

                if (!objAdapter.Update(ref DbConn, objItem))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Update Record.");
                    CloseDB();
                    return;
                }

                sPrompt = "Record Updated Successfully.";

            }

            // Reloading the same URL starts a fresh first request, so the group dropdown is
            // refilled with the new or renamed group. If CommandName is neither ADD nor EDIT, the
            // prompt text is empty.
            MsgBox.PromptAndRedirect(this.Page, sPrompt, Request.RawUrl);
            txtGroupName.Text = string.Empty;
            divSetup.Visible = false;
            divTop.Visible = true;
            CloseDB();
        }

        protected void btnAddGroup_Click(object sender, EventArgs e)
        {
            // Hides the group picker and grid and shows the name panel in add mode with an empty
            // name.
            divTop.Visible = false;
            divSetup.Visible = true;
            btnCommand.CommandName = "ADD";
            btnCommand.Text = "Add New";
        }

        protected void btnEditGroup_Click(object sender, EventArgs e)
        {
            // Only a real group can be edited. Its current name is fetched and put into
            // txtGroupName; if the query returns nothing, the box keeps its current text.
            if (ddlGroupName.SelectedIndex > 0)
            {
                divTop.Visible = false;
                divSetup.Visible = true;
                btnCommand.CommandName = "EDIT";
                btnCommand.Text = "Update";
                EmailCCGroupSetupAdapter objAdapter = new EmailCCGroupSetupAdapter();
                OpenDB();
                IEnumerable<EmailCCGroupItem> o = objAdapter.GetEmailCcGroup(ref DbConn, "", ddlGroupName.SelectedValue.Trim());

                if (o != null)
                {
                    DataTable dt = o.IEnumToDt();

                    if (dt.Rows.Count > 0)
                    {
                        txtGroupName.Text = dt.Rows[0]["GroupName"].ToString().Trim();
                    }
                }
                
                CloseDB();
            }
        }

        protected void btnDeleteGroup_Click(object sender, EventArgs e)
        {
            // Deletes the selected group, then reloads the page so the dropdown no longer lists
            // it.
            if (ddlGroupName.SelectedIndex > 0)
            {
                EmailCCGroupSetupAdapter objAdapter = new EmailCCGroupSetupAdapter();
                OpenDB();

                if (!objAdapter.Delete(ref DbConn, ddlGroupName.SelectedValue))
                {
                    MsgBox.MsgPrompt(this.Page, "Error Caught : Delete Record.");
                    CloseDB();
                    return;
                }

                MsgBox.PromptAndRedirect(this.Page, "Record Deleted!", Request.RawUrl);
                CloseDB();
            }
        }
        
        protected void btnBack_Click(object sender, EventArgs e)
        {
            // Redirecting to the same URL drops the setup panel, edit mode and group selection.
            Response.Redirect(Request.RawUrl);
        }

        protected void ddlGroupName_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            DropDownListDataManager obj = new DropDownListDataManager();
            
            // Leaves edit mode so the new group's rows all render read-only.
            gvEmailCC.EditIndex = -1;
            // Fills dtEmployee before BindData, so gvEmailCC_RowDataBound reuses this table
            // instead of building its own. This table is not trimmed and has no GetCrossSup rows
            // added.
            dtEmployee = obj.GetDdlEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), "", "", "", "", "", "", 0).Table;
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Page method callable from client script. Being static, it has no page DbConn, so it
        /// opens its own connection with the session's DbToken. The address is chosen in order: the
        /// detail row's stored address, then the employee's email account. When sCompany is not
        /// empty, the SetupTableAdapter lookup replaces both.
        /// </summary>
        [System.Web.Services.WebMethod(EnableSession = true)]
        public static string[] GetEmailAddr(string sClientId, string sEmpNo, string sGroupId, string sId,string sCompany)
        {
            DbConnect cn = new DbConnect();
            cn.OpenConnection(HttpContext.Current.Session["DbToken"] as DbToken);
            // Returns two values: [0] is the trimmed address, or stays null when none is found;
            // [1] is sClientId with "txtCcEmail" appended.
            string[] sValue = new string[2];
            string emailAddr = string.Empty;

            IEnumerable<EmailCCGroupDetailItem> objItem = new EmailCCGroupDetailAdapter().GetEmailCcGroup(ref cn, sId, sGroupId, sEmpNo);

            if (objItem != null && objItem.Any())
            {
                emailAddr = objItem.ElementAt(0).CcEmailAddr;
            }

            if (string.IsNullOrEmpty(emailAddr))
            {
                emailAddr = new EmailCommonAdapter().GetEmailAcc(ref cn, sEmpNo);
            }

            if (!string.IsNullOrEmpty(sCompany))
            {
                emailAddr = new SetupTableAdapter().GetEmailAcc(ref cn, sEmpNo,sCompany);
                
            }


            if (!string.IsNullOrEmpty(emailAddr))
            {
                sValue[0] = emailAddr.Trim();
            } 

            sValue[1] = sClientId + "txtCcEmail";

            cn.CloseConnection();
            return sValue;
        }
        #endregion
    }
}
