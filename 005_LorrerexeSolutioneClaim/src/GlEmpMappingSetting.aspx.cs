/*
 * Code-behind for a Web Forms page that lists, edits, deletes and adds rows mapping employees to
 * vendor codes in a paged GridView. The first request puts two DataTables in view state: the
 * employee list and the mapping table. RowDataBound uses the employee list to fill the edit
 * dropdown and show names, while the pager re-pages from the cached mapping table without a query.
 * The edit, cancel, update and delete handlers each open DbConn, call the adapter, rebind through
 * BindData and close the connection. The add handlers insert rows and then redirect to the same
 * URL instead of rebinding.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class GlEmpMappingSetting : FrontEndBasePage
    {
        /// <summary>
        /// The employee table is stored under this key only when the query returns rows, so readers
        /// must allow it to be absent.
        /// </summary>
        private const string VsEmp = "vsEmp";
        private const string VsData = "vsData";
        private bool _refresh;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, so the no-cache setting is applied each
            // time.
            InitializeControl();
            if (!IsPostBack) 
            {
                // GetEmpData must run before BindData because RowDataBound reads the employee
                // table while the grid binds, to resolve names.
                OpenDB();    
                GetEmpData();
                BindData();
                CloseDB();

                // BindData normally stores VsData itself; this branch only acts when BindData left
                // it unset.
                if (ViewState[VsData] == null && !_refresh)
                {
                    ViewState.Add(VsData, gvEmpMapping.DataSource);
                }
            }
        }

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        protected void GetEmpData()
        {
            // Needs DbConn to be open already. It loads employees as of the login date, ordered by
            // termination date; an empty result leaves any earlier view state entry unchanged.
            var adpter = new ClmEmployeeAdapter();
            var dt = adpter.GetAllEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime(), order: "TERMINATION_DATE");
            if (dt != null && dt.Rows.Count > 0)
            {
                ViewState.Add(VsEmp, dt);
            }
        }
        
        public void BindData()
        {
            var adapter = new ClmGlEmpVendorAdapter();
            var adapterPar = new ClmGlEmpVendorAdapter.Parameter();
            adapterPar.Query.dtLogin = LoginSession.LoginDate.ToDateTime();
            // On failure the error is shown and the connection is closed here, and the caller then
            // closes it again.
            if (!adapter.Open(ref DbConn, "dtGlMapping", adapterPar))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            DataTable dt = DbConn.dbDataSet.Tables["dtGlMapping"];
            // The whole table is cached so that a page change can rebind without going back to the
            // database.
            ViewState[VsData] = dt;

            // The pager takes the grid's page size before SetPager, so both compute the same page
            // count.
            custPager.PageSize = gvEmpMapping.PageSize;
            custPager.SetPager(dt, null, gvEmpMapping);
            gvEmpMapping.DataSource = Helper.TrimDt(dt);
            gvEmpMapping.DataBind();
        }

        protected void gvEmpMapping_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Rebinding after setting EditIndex lets RowDataBound see the edit row and build its
            // dropdown.
            gvEmpMapping.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvEmpMapping_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Cells 0 and 1 must each begin with a LinkButton, or these casts throw.
                var l_linkbutton1 = (LinkButton)e.Row.Cells[0].Controls[0];
                var l_linkbutton2 = (LinkButton)e.Row.Cells[1].Controls[0];

                // While a row is being edited, both buttons are hidden on every other row; with
                // EditIndex 2, only row 2 keeps them. RowIndex counts from the top of the current
                // page.
                if (gvEmpMapping.EditIndex > -1)
                {
                    l_linkbutton2.Visible = gvEmpMapping.EditIndex == e.Row.RowIndex;
                    l_linkbutton1.Visible = gvEmpMapping.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    // The confirm dialog is attached only outside edit mode; returning false from
                    // it cancels the postback.
                    l_linkbutton2.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                var id = gvEmpMapping.DataKeys[e.Row.RowIndex].Values[0].ToString().Trim();
                // The second data key holds the employee number used both for preselection and for
                // the name lookup.
                var empno = gvEmpMapping.DataKeys[e.Row.RowIndex].Values[1].ToString().Trim();
                if (gvEmpMapping.EditIndex > -1)
                {
                    // The dropdown exists only in the edit template, so other rows get null here.
                    var ddlEmpNo = (DropDownList)e.Row.Cells[2].FindControl("ddlEmpNo");
                    if (ddlEmpNo != null)
                    {
                        ddlEmpNo.DataTextField = "EMP_NAME";
                        ddlEmpNo.DataValueField = "EMP_NO";
                        ddlEmpNo.DataSource = (DataTable)ViewState[VsEmp];
                        ddlEmpNo.DataBind();
                        // The blank item is inserted after binding, so it stays at index 0 and
                        // gives unmapped rows an empty choice.
                        ddlEmpNo.Items.Insert(0,new ListItem("",""));
                        if (!string.IsNullOrEmpty(empno))
                        {
                            ControlUtil.SelectByValue(ddlEmpNo, empno);
                        }
                    }
                }
                
                Label lblEmpNo = (Label) e.Row.Cells[2].FindControl("lblEmpNo");
                if(lblEmpNo != null && ViewState[VsEmp] != null)
                {
                    DataTable dt = (DataTable) ViewState[VsEmp];
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        var dv = new DataView(dt);
                        // Single quotes are doubled for the filter syntax, so O'Neil becomes
                        // 'O''Neil'.
                        dv.RowFilter = "EMP_NO = '" + empno.Replace("'", "''") + "'";
                        // When no employee matches, the label keeps whatever text the template
                        // gave it.
                        if (dv.Count > 0)
                        {
                            lblEmpNo.Text = dv[0].Row["EMP_NAME"].ToString().Trim();
                        }
                    }
                }
            }
        }

        protected void gvEmpMapping_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            var row = gvEmpMapping.Rows[e.RowIndex];
            var id = gvEmpMapping.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            // A blank key skips the update silently.
            if (!string.IsNullOrEmpty(id))
            {
                var item = new ClmGlEmpMappingItem
                {
                    Id = Convert.ToInt32(gvEmpMapping.DataKeys[e.RowIndex].Values[0]),
                    Emp_No = ((DropDownList) row.Cells[2].FindControl("ddlEmpNo")).SelectedValue.Trim(),
                    Vendor_Code = ((TextBox) row.Cells[3].FindControl("txtVendorCode")).Text.Trim(),
                };

                var adpter = new ClmGlEmpVendorAdapter();
                OpenDB();
                // On success the grid leaves edit mode and rebinds while the connection is still
                // open; CloseDB follows on both paths.
                if (adpter.Update(ref DbConn, false, item))
                {
                    gvEmpMapping.EditIndex = -1;
                    BindData();
                    MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                }
                CloseDB();
            }
        }

        protected void gvEmpMapping_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Clearing EditIndex and reloading from the database discards any unsaved edits.
            gvEmpMapping.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvEmpMapping_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var id = gvEmpMapping.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            if (!string.IsNullOrEmpty(id))
            {
                var adpter = new ClmGlEmpVendorAdapter();
                var item = new ClmGlEmpMappingItem
                {
                    Id = Convert.ToInt32(id),
                };

                OpenDB();
                // Unlike the update path, a failed delete shows the connection's own error text.
                if (adpter.Delete(ref DbConn, false, item))
                {
                    gvEmpMapping.EditIndex = -1;
                    BindData();
                    MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
                }
                else
                {
                    MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                }
                CloseDB();
            }            
        }
        
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e)
        {
            gvEmpMapping.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // Pager numbers start at 1 and grid indexes start at 0: page 3 gives index 2, and 0 or
            // a negative number gives 0.
            gvEmpMapping.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;

            if (_refresh)
            {
                OpenDB();   
                BindData();
                CloseDB();
                return;
            }

            // Rebinds from the cached mapping table, with no database call.
            DataTable dt = (DataTable)ViewState[VsData];
            custPager.PageSize = gvEmpMapping.PageSize;
            custPager.SetPager(dt, null, gvEmpMapping);
            gvEmpMapping.DataSource = Helper.TrimDt(dt);
            gvEmpMapping.DataBind();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            OpenDB();
            var adapter = new ClmGlEmpVendorAdapter();
            // An empty item is inserted, and the redirect reloads the page so the new row appears
            // in a full first-request load.
            var item = new ClmGlEmpMappingItem();
            if (!adapter.Insert(ref DbConn, false, item))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            CloseDB();
            MsgBox.PromptAndRedirect(Page, "Record added successfully.", Request.RawUrl);
        }

        protected void btnCreateAll_OnClick(object sender, EventArgs e)
        {
            // Rows.Count counts only the rows bound on the current page, so bulk creation runs
            // only when that page is empty.
            if (gvEmpMapping.Rows.Count < 1)
            {
                OpenDB();
                DataTable dt = null;
                if (ViewState[VsEmp] != null)
                {
                    dt = (DataTable) ViewState[VsEmp];
                }
                else
                {
                    // When view state has no employee table, the query runs again on the
                    // connection opened above.
                    GetEmpData();
                    dt = (DataTable) ViewState[VsEmp];
                }

                if (dt != null && dt.Rows.Count > 0)
                {
                    var adapter = new ClmGlEmpVendorAdapter();
                    for (var i = 0; i < dt.Rows.Count; i++)
                    {
                        var item = new ClmGlEmpMappingItem
                        {
                            Emp_No = dt.Rows[i]["EMP_NO"].ToString(),
                        };

                        // Stops at the first failed insert; rows inserted before it are not undone
                        // here.
                        if (!adapter.Insert(ref DbConn, false, item))
                        {
                            MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                            CloseDB();
                            return;
                        }
                    }
                }

                CloseDB();
                // Reached even when there were no employees to insert, so the success message can
                // appear with nothing added.
                MsgBox.PromptAndRedirect(Page, "Record added successfully.", Request.RawUrl);
            }
        }
    }
}
