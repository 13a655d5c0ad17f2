/*
 * Web page for viewing and editing a per-employee mileage value in a grid. Every request turns off
 * caching. The first load, and each edit, cancel or update, rebinds the grid from
 * ClmEmployeeAdapter.GetMileage, opening the connection for the query and closing it afterwards.
 * Edits follow the GridView cycle: setting EditIndex, reading the edited text box, saving through
 * UpdateMileage, then resetting EditIndex to -1.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using System.Data.OleDb;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.Class;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Controls;

namespace Lorrerex.eSolution.eClaim
{
    public class HomeMileageSetup : BasePage
    {
        #region constant

        /// <summary>
        /// Cell index in a grid row; RowUpdating reads the edited mileage text box from this cell.
        /// </summary>
        const int ClaimCodeCol = 2;
        const int EmailTemplateCol = 3;

        #endregion

        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlGenericControl divTop;
        protected GridView gvEmailMapping;
        protected TSButton btnAddRow;

        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeControl();
            if (!IsPostBack)
            {
                // Binding only on the first request lets postbacks keep the grid state and the
                // values typed into the edit boxes.
                BindData();
            }
        }

        /// <summary>
        /// Initialize control and variable here
        /// </summary>
        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
        }

        protected void gvEmailMapping_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvEmailMapping.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvEmailMapping_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView row = ((DataRowView)e.Row.DataItem);
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // The first control of the first cell is taken as the edit link. While a row is
                // being edited, the link is hidden on every other row. With EditIndex -1, all
                // links stay visible.
                LinkButton btn = (LinkButton)(e.Row.Cells[0].Controls[0]);
                if (gvEmailMapping.EditIndex > -1)
                    btn.Visible = gvEmailMapping.EditIndex == e.Row.RowIndex;
            }
        }

        protected void gvEmailMapping_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvEmailMapping.EditIndex = -1;
            BindData();
        }

        protected void gvEmailMapping_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow updRow = gvEmailMapping.Rows[e.RowIndex];
            OpenDB();
            // Controls[1] is the edit text box inside the cell, and its text is passed on
            // unparsed.
            string mileage = ((TextBox)(updRow.Cells[ClaimCodeCol].Controls[1])).Text;
            string id = gvEmailMapping.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            new ClmEmployeeAdapter().UpdateMileage(ref DbConn, id, mileage);
            MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
            gvEmailMapping.EditIndex = -1;
            CloseDB();
            BindData();
        }

        private void BindData()
        {
            OpenDB();
            DataTable dt = new ClmEmployeeAdapter().GetMileage(ref DbConn);
            gvEmailMapping.DataSource = dt;
            gvEmailMapping.DataBind();
            CloseDB();
        }

        /// <summary>
        /// Returns the index of the first row whose ID equals sSelected, ignoring case, after
        /// Helper.TrimDt runs on the table. With no match it returns 0, the same as a match on the
        /// first row.
        /// </summary>
        private int GetSelectedIndex(DataTable dt, string sSelected)
        {
            Helper.TrimDt(dt);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i]["ID"].ToString().EqualsIgnoreCase(sSelected))
                {
                    return i;
                }
            }
            return 0;
        }


        /// <summary>
        /// Replaces the label's text, an ID, with the NAME of the first row that has that ID, or
        /// with an empty string when no row matches.
        /// </summary>
        private void DataTableSelect(DataTable dt, Label lbl)
        {
            DataView dv = new DataView(dt);
            dv.RowFilter = "ID='" + lbl.Text.Trim() + "'";
            lbl.Text = dv.Count > 0 ? dv[0].Row["NAME"].ToString().Trim() : "";
        }

        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            EmailMappingAdapter emailMappingAdapter = new EmailMappingAdapter();
            OpenDB();
            // On success, EditIndex is cleared so that the rebound grid shows no row in edit mode.
            // On failure the grid is not rebound.
            if (emailMappingAdapter.Insert(ref DbConn))
            {
                gvEmailMapping.EditIndex = -1;
                BindData();
                MsgBox.MsgPrompt(Page, "Record Added Successfully.");
            }
            else
            {
                MsgBox.MsgPrompt(Page, "Error Caught : Insert Record.");
            }
            CloseDB();
        }
    }
}
