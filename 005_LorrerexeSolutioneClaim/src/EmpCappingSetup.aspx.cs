/*
 * Shows every employee's capping amount in an editable grid and saves changes one row at a time.
 * BindData loads all rows, newest amendment first, into gvCapping. Each grid event sets the edit
 * index, then opens the shared DbConn, rebinds and closes it again. btnUpdate asks the adapter to
 * insert employee records for the session's login date, then rebinds.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Infragistics.WebUI.WebDataInput;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Core.DataObject;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Data.Adapter;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public partial class EmpCappingSetup : BasePage
    {
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        protected void Page_Load(object sender, EventArgs e)
        { 
            InitializeControl();

            // Binding happens only on the first request. Later postbacks rebuild the grid from
            // view state, and each edit handler rebinds for itself.
            if (!IsPostBack)
            {
                OpenDB();
                BindData();
                CloseDB();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            // Runs at the end of every request, so the connection is released whichever path a
            // handler took; the handlers already close it on their own paths.
            CloseDB();
        }

        public void BindData()
        {
            // DbConn must already be open, so every caller wraps this in OpenDB/CloseDB.
            var adapter = new ClmEmpCapAdapter();
            var param = new ClmEmpCapAdapter.Parameter
            {
                Field = ClmEmpCapAdapter.Field.All,
                Query = {EmpNoFilter = false},
                OrderBy = ClmEmpCapAdapter.OrderBy.ByAmendedDateTime
            };
            // The rows come back with the employee-number filter switched off, sorted by amended
            // date and time.
            gvCapping.DataSource = adapter.Get(ref DbConn, param); 
            gvCapping.DataBind();
        }

        protected void gvCapping_RowDataBound(object sender, GridViewRowEventArgs e)
        { 
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The first cell's first control is taken to be the edit LinkButton. While a row
                // is being edited only that row keeps its button, so with EditIndex 2 the buttons
                // on rows 0, 1 and 3 are hidden.
                var btnEdit = (LinkButton)e.Row.Cells[0].Controls[0];
                if (gvCapping.EditIndex > -1)
                {
                    btnEdit.Visible = (gvCapping.EditIndex == e.Row.RowIndex);
                }

                var oItem = (DataRowView)e.Row.DataItem;
                if (oItem != null)
                {
                    var lblLimit = (Label)e.Row.FindControl("lblLimit");
                    // AMOUNT is rounded to two places and given thousands separators, so 1234.5
                    // shows as "1,234.50".
                    if (lblLimit != null) lblLimit.Text = string.Format("{0:#,0.00}", Math.Round(oItem["AMOUNT"].ToDouble(), 2));
                }
                
            } 
        }

        protected void gvCapping_RowEditing(object sender, GridViewEditEventArgs e)
        { 
            gvCapping.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvCapping_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {   
            // The first data key gives the record id. EmpNo is read from a label, so it cannot be
            // changed, and only the amount is taken from the numeric editor.
            var iID = gvCapping.DataKeys[e.RowIndex].Values[0].ToInt();
            var row = gvCapping.Rows[e.RowIndex];
            var item = new ClmEmpCapItem { Id = iID,
                                            EmpNo = ((Label)row.FindControl("lblEmpNo")).Text.Trim(),
                                            Amount = ((Lorrerex.eSolution.Controls.WebNumericEdit)row.FindControl("wneLimit")).Text.ToDouble()
                                            };
            var empCapAdapter = new ClmEmpCapAdapter(); 
            OpenDB(); 
            // On failure the edit index is left as it is, so the row stays in edit mode while the
            // adapter's message is shown.
            if (!empCapAdapter.Update(ref DbConn, item))
            {
                MsgBox.MsgPrompt(Page, empCapAdapter.ErrMsg);
                CloseDB();
                return;
            }
            // The edit index is reset before rebinding so that the grid comes back read-only.
            gvCapping.EditIndex = -1;
            BindData();
            MsgBox.MsgPrompt(Page, "Record Updated Successfully."); 
            CloseDB();
        }

        protected void gvCapping_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        { 
            gvCapping.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void btnUpdate_Click(object sender, EventArgs e)
        { 
            OpenDB();
            var adapter = new ClmEmpCapAdapter(); 
            if (!adapter.InsertEmployee(ref DbConn, LoginSession.LoginDate.ToDateTime()))
            {
                MsgBox.MsgPrompt(Page, adapter.ErrMsg);
                CloseDB();
                return;
            }
            BindData();
            MsgBox.MsgPrompt(Page, "Record Updated Successfully."); 
            CloseDB();
        }
         
    }
}
