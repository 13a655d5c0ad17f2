/*
 * Shows bonus entitlement records in an editable grid and lets the user add, edit, save and delete
 * them. The first request loads the rows. Each later grid event opens the connection, changes data
 * through BonusEntitlementAdapter, clears the edit row, rebinds through BindData, shows a message
 * and closes the connection. Page_Unload closes the connection once more at the end of every
 * request, including the paths that return early. Adding inserts a row with zero service length
 * and zero bonus, which the user then fills in by editing it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Data.Adapter;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Core.DataObject;
using Lorrerex.eSolution.Controls;
using Lorrerex.WebUtil;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Modules.EVRATO
{
    public class BonusEntitlementSetup : FrontEndBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl DivTop;
        protected GridView gvEntitlement;
        protected TSButton btnAddRow;

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();

            if (!IsPostBack)
            {
                OpenDB();
                BindData();
                CloseDB();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
            CloseDB();
        }

        /// <summary>
        /// Fills the grid from the adapter, asking for rows by Id in ascending order; it reads
        /// through DbConn, so every caller opens the connection first.
        /// </summary>
        private void BindData()
        {
            var adapter = new BonusEntitlementAdapter();
            var param = new BonusEntitlementAdapter.Parameter
            {
                Field = BonusEntitlementAdapter.Field.Id,
                OrderBy = BonusEntitlementAdapter.OrderBy.Asc
            };

            DataTable dt = adapter.Get(ref DbConn, param);

            // A null or empty result binds null, so the grid renders its empty state instead of
            // zero data rows.
            gvEntitlement.DataSource = dt != null && dt.Rows.Count > 0 ? Helper.TrimDt(dt) : null;
            gvEntitlement.DataBind();
        }

        protected void gvEntitlement_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The casts expect the edit and delete link buttons as the first controls of the
                // first two cells; another column order throws here.
                var lbEdit = (LinkButton)e.Row.Cells[0].Controls[0];
                var lbDelete = (LinkButton)e.Row.Cells[1].Controls[0];

                // While a row is in edit mode, only that row keeps its buttons: with EditIndex 2,
                // rows 0, 1 and 3 show neither edit nor delete.
                if (gvEntitlement.EditIndex > -1)
                {
                    lbEdit.Visible = gvEntitlement.EditIndex == e.Row.RowIndex;
                    lbDelete.Visible = gvEntitlement.EditIndex == e.Row.RowIndex;
                }
                else
                {
                    // The confirm is attached only when no row is being edited; refusing it
                    // returns false and cancels the delete postback.
                    lbDelete.Attributes.Add("OnClick", "return confirm('Are you sure you want to delete?');");
                }

                var drv = (DataRowView)e.Row.DataItem;
                if (drv != null)
                {
                    var lblDepartment = (Label)e.Row.FindControl("lblServiceLength");
                    if (lblDepartment != null)
                    {
                        lblDepartment.Text = drv["SERVICE_LENGTH"].ToString().Trim();
                    }

                    var lblBonus = (Label)e.Row.FindControl("lblBonus");
                    if (lblBonus != null)
                    {
                        // Rounds to two places before formatting with thousand separators, so
                        // 1234.567 becomes 1234.57 and shows as "1,234.57".
                        lblBonus.Text = string.Format("{0:#,0.00}", Math.Round(drv["BONUS"].ToDouble(), 2));
                    }
                }
            }
        }

        protected void gvEntitlement_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The grid's first data key holds the record id.
            int id = gvEntitlement.DataKeys[e.RowIndex].Values[0].ToInt();
            GridViewRow row = gvEntitlement.Rows[e.RowIndex];

            double bonus = ((WebNumericEdit)row.FindControl("wneBonus")).Text.ToDouble();
            // Any bonus below 1, such as 0 or 0.5, is refused; the method returns before OpenDB,
            // nothing is saved and the row stays in edit mode.
            if (bonus < 1)
            {
                MsgBox.MsgPrompt(this.Page, "Bonus must be greater than zero");
                return;
            }

            int serviceLength = ((WebNumericEdit)row.FindControl("wneServiceLength")).Text.ToInt();

            OpenDB();
            var adapter = new BonusEntitlementAdapter();
            var item = new BonusEntitlementItem
            {
                Id = id,
                ServiceLength = serviceLength,
                Bonus = bonus
            };


            // Only rows with a positive id are sent to the adapter.
            if (id > 0)
            {
                // On failure the adapter's ErrMsg is shown and the connection closed before
                // returning, which leaves the row in edit mode with the typed values.
                if (!adapter.Update(ref DbConn, item))
                {
                    MsgBox.MsgPrompt(this.Page, adapter.ErrMsg);
                    CloseDB();
                    return;
                }
            }

            // Clearing EditIndex before rebinding returns every row to read-only display with its
            // edit and delete buttons restored.
            gvEntitlement.EditIndex = -1;
            BindData();

            MsgBox.MsgPrompt(this.Page, "Record Updated Successfully.");
            CloseDB();
        }

        protected void gvEntitlement_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            int id = gvEntitlement.DataKeys[e.RowIndex].Values[0].ToInt();

            var adapter = new BonusEntitlementAdapter();

            OpenDB();
            if (!adapter.Delete(ref DbConn, id))
            {
                MsgBox.MsgPrompt(this.Page, adapter.ErrMsg);
                CloseDB();
                return;
            }

            gvEntitlement.EditIndex = -1;
            BindData();

            MsgBox.MsgPrompt(this.Page, "Record Deleted Successfully.");
            CloseDB();
        }

        protected void gvEntitlement_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting EditIndex before BindData makes the rebind render that row with its edit
            // template, and RowDataBound then hides the other rows' buttons.
            gvEntitlement.EditIndex = e.NewEditIndex;

            OpenDB();

            BindData();

            CloseDB();
        }

        protected void gvEntitlement_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Nothing is read from the row here, so rebinding with no edit index discards whatever
            // the user typed.
            gvEntitlement.EditIndex = -1;

            OpenDB();

            BindData();

            CloseDB();
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {

            OpenDB();

            var adapter = new BonusEntitlementAdapter();
            // Both values start at zero; since RowUpdating refuses a bonus below 1, the new row
            // must be given a real bonus before an edit of it can be saved.
            var item = new BonusEntitlementItem
            {
                ServiceLength = 0,
                Bonus = 0
            };


            if (!adapter.Insert(ref DbConn, item))
            {
                MsgBox.MsgPrompt(this.Page, adapter.ErrMsg);
                CloseDB();
                return;
            }

            gvEntitlement.EditIndex = -1;
            BindData();

            MsgBox.MsgPrompt(this.Page, "Record Added Successfully.");
            CloseDB();
        }
    }
}
