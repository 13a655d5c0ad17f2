/*
 * Maintains a calendar of dates and work codes per state code in a GridView, filtered by
 * ddlStateCode: "ALL", "<default>" (value ""), or one code. Page_Load fills the filter from a code
 * table cached in ViewState and binds the calendar. The edit, cancel, update, delete and add
 * handlers either change EditIndex or call the adapter, and then rebind. Unlike the leave pages,
 * each data method opens and closes DbConn itself and reads its result from DbConn.dbDataSet by
 * table key. Row controls are found at fixed cell indexes held in the index fields.
 */
using System;
using Lorrerex.WebUtil;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    public class StateCalendarSetup : ELeaveBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.UserControl ucSiteMapBar;
        protected System.Web.UI.WebControls.Label lblStateCode;
        protected System.Web.UI.WebControls.DropDownList ddlStateCode;
        protected System.Web.UI.WebControls.GridView clGridView;
        protected System.Web.UI.WebControls.Label lblErrorMsg;
        protected System.Web.UI.WebControls.Button btnAdd;

        private StateCalendarAdapter adpStateCalendar = new StateCalendarAdapter();
        private CodeAdapter adpCode = new CodeAdapter();

        /// <summary>
        /// Cell positions of the state code, date, work code and ID templates in clGridView. They
        /// must match the column order in the markup.
        /// </summary>
        private int iStateCodeIndex = 1;
        private int iDateIndex = 2;
        private int iWorkCodeIndex = 3;
        private int iIDIndex = 4;

        #region Private 变量

        /// <summary>
        /// ViewState key under which the state-code table is cached. Postbacks and every
        /// RowDataBound call reuse it instead of querying again.
        /// </summary>
        private string sViewstateStateCodeTable = "ViewstateStateCodeTable";

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            
            if (!Page.IsPostBack)
            {
                BindStateCodeList();

                BindData();
            }
        }


        #region Event Handler

        /// <summary>
        /// Any error goes to lblErrorMsg, but the grid is still bound to whatever table came back,
        /// which is null when the adapter produced no table.
        /// </summary>
        private void BindData()
        {
            string ErrorMsg = string.Empty;
            DataTable tbl = this.GetStateCalendarTable(ref ErrorMsg);
            if (!string.IsNullOrEmpty(ErrorMsg)) lblErrorMsg.Text = ErrorMsg;
            clGridView.DataSource = tbl;
            clGridView.DataBind();
        }

        /// <summary>
        /// The filter list runs "ALL", then "&lt;default&gt;" with value "", then each code shown
        /// as "CODE - DESC" with CODE as its value. If the code table is null, the list is left
        /// unchanged.
        /// </summary>
        private void BindStateCodeList()
        { 
            DataTable tblStateCode = GetStateCodeTable();
            if (tblStateCode != null)
            {
                ddlStateCode.Items.Clear();
                ddlStateCode.Items.Add(new ListItem("ALL", "ALL"));
                ddlStateCode.Items.Add(new ListItem("<default>", ""));
                foreach (DataRow row in tblStateCode.Rows)
                {
                    ddlStateCode.Items.Add(new ListItem(row["CODE"].ToString().Trim() + " - " + row["DESC"].ToString().Trim(),
                        row["CODE"].ToString().Trim()));
                }
            }
        }

        /// <summary>
        /// The filter value sent to the adapter as it stands: "ALL", "" for the default calendar,
        /// or a single code.
        /// </summary>
        public string StateCode
        {
            get
            {
                return ddlStateCode.SelectedValue;
            }
        }

        #endregion
        #region Data

        /// <summary>
        /// The adapter fills DbConn.dbDataSet under strKey, and the table is taken before CloseDB.
        /// If the adapter failed and created no table, the name lookup returns null, so callers
        /// must allow for a null table.
        /// </summary>
        private DataTable GetStateCalendarTable(ref string sErrorMsg)
        {
            string strKey = "StateCalendarTable";

            base.OpenDB();

            bool success = adpStateCalendar.GetStateCalendarTable(ref DbConn, strKey, StateCode);
            DataSet dsData = DbConn.dbDataSet;

            base.CloseDB();

            if (!success)
            {
                sErrorMsg = adpStateCalendar.ErrMsg;
            }

            return dsData.Tables[strKey];
        }

        /// <summary>
        /// Queries the code table only when ViewState has no copy. The result of OpenTableCode is
        /// not checked; if no table came back, null is stored and returned, and the next call
        /// queries again.
        /// </summary>
        private DataTable GetStateCodeTable()
        {
            if (this.ViewState[this.sViewstateStateCodeTable] != null)
            {
                return this.ViewState[this.sViewstateStateCodeTable] as DataTable;
            }

            string strKey = "StateCodeTable";

            base.OpenDB();

            bool success = adpCode.OpenTableCode(ref DbConn, false, strKey, "PRV");
            DataSet dsData = DbConn.dbDataSet;
            base.CloseDB();

            this.ViewState[this.sViewstateStateCodeTable] = dsData.Tables[strKey];
            return dsData.Tables[strKey];
            
        }

        #endregion

        /// <summary>
        /// Leaves edit mode and rebinds from the database, which also drops any unsaved row added
        /// by btnAdd_Click.
        /// </summary>
        protected void clGridView_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            clGridView.EditIndex = -1;
            this.BindData();
        }

        protected void clGridView_RowCommand(object sender, GridViewCommandEventArgs e)
        { 
        }

        /// <summary>
        /// For each data row, fills that row's ddlStateCode1 (without "ALL") from the cached codes
        /// and selects its stored code; it also selects the work code from a hidden label. The
        /// local ddlStateCode hides the page field, so this.ddlStateCode is the filter and the
        /// unqualified name is the row's list.
        /// </summary>
        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            { 
                //eLeave StateCode DropDownList
                DropDownList ddlStateCode = e.Row.Cells[iStateCodeIndex].FindControl("ddlStateCode1") as DropDownList;
                // Only rows whose template contains ddlStateCode1 get a state list.
                if (ddlStateCode != null)
                { 
                    DataTable tblStateCode = GetStateCodeTable();
                    if (tblStateCode != null)
                    {
                        ddlStateCode.Items.Clear();
                        ddlStateCode.Items.Add(new ListItem("<default>", ""));
                        foreach (DataRow row in tblStateCode.Rows)
                        {
                            ddlStateCode.Items.Add(new ListItem(row["CODE"].ToString().Trim() + " - " + row["DESC"].ToString().Trim(),
                                row["CODE"].ToString().Trim()));
                        }
                    }
                    //current stateCode
                    Label lblCurrentStateCode = e.Row.Cells[iStateCodeIndex].FindControl("lblHidStateCode") as Label;
                    // A row that already has a code: select that code, and lock the list unless
                    // the filter is "ALL", so a filtered view cannot move a row to another state.
                    if (lblCurrentStateCode != null && lblCurrentStateCode.Text.Trim() != "")
                    {
                        if (ddlStateCode.Items.FindByValue(lblCurrentStateCode.Text.Trim()) != null)
                            ddlStateCode.Items.FindByValue(lblCurrentStateCode.Text.Trim()).Selected = true;

                        if (this.ddlStateCode.SelectedValue != "ALL")
                            ddlStateCode.Enabled = false;
                    }
                    else if (this.ddlStateCode.SelectedValue != "ALL")
                    {
                        // A new row under a specific filter gets the filter's code preselected and
                        // locked. With the "<default>" filter, FindByValue("") matches the
                        // "<default>" item.
                        if (ddlStateCode.Items.FindByValue(this.ddlStateCode.SelectedValue) != null)
                            ddlStateCode.Items.FindByValue(this.ddlStateCode.SelectedValue).Selected = true;

                        ddlStateCode.Enabled = false;
                    }
                }

                //work code
                DropDownList ddlWorkCode = e.Row.Cells[iWorkCodeIndex].FindControl("ddlWorkCode") as DropDownList;
                // The work code list is not filled here, so its items come from the template; the
                // stored value is selected only if it exists among them.
                if (ddlWorkCode != null)
                {
                    Label lblCurrentWorkCode = e.Row.Cells[iWorkCodeIndex].FindControl("lblHidWorkCode") as Label;
                    if (lblCurrentWorkCode != null)
                    {
                        if (ddlWorkCode.Items.FindByValue(lblCurrentWorkCode.Text.Trim()) != null)
                            ddlWorkCode.Items.FindByValue(lblCurrentWorkCode.Text.Trim()).Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the ID from the row's lblID label. An empty ID, such as an unsaved added row, does
        /// nothing; int.Parse throws on non-numeric text. The grid is rebound only after a
        /// successful delete.
        /// </summary>
        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            Label lblID = clGridView.Rows[e.RowIndex].Cells[iIDIndex].FindControl("lblID") as Label;
            if (lblID != null)
            {
                string sId = lblID.Text.Trim();
                if (!string.IsNullOrEmpty(sId))
                {
                    base.OpenDB();
                    bool success = adpStateCalendar.DeleteStateCalendarItem(ref DbConn, int.Parse(sId));
                    base.CloseDB();

                    if (!success)
                    {
                        MsgBox.MsgPrompt(this.Page, "Failed to delete data." + adpStateCalendar.ErrMsg);
                        return;
                    }

                    this.BindData();
                }
            }
        }

        /// <summary>
        /// Puts the chosen row into edit mode; rebinding is needed so the edit template is
        /// rendered.
        /// </summary>
        protected void clGridView_RowEditing(object sender, GridViewEditEventArgs e)
        { 
            this.clGridView.EditIndex = e.NewEditIndex;
            this.BindData();
        }

        /// <summary>
        /// Gathers state code, date and work code from the edit row into a StateCalendarItem. A
        /// filled ID means update and an empty ID means insert. Only a successful save leaves edit
        /// mode; on failure the row stays in edit with the user's input.
        /// </summary>
        protected void clGridView_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            StateCalendarItem item = new StateCalendarItem();

            //StateCode
            DropDownList ddlStateCode = clGridView.Rows[e.RowIndex].Cells[iStateCodeIndex].FindControl("ddlStateCode1") as DropDownList;
            if (ddlStateCode != null)
            {
                item.StateCode = ddlStateCode.SelectedValue;
            }

            //Date
            WebDateChooser wdcDate = clGridView.Rows[e.RowIndex].Cells[iDateIndex].FindControl("wdcDate") as WebDateChooser;
            // The date is required. Without a valid date the handler returns before touching the
            // database, and the row stays in edit mode.
            if (Misc.IsDateTime(wdcDate.Text.Trim()))
            {
                item.Date = Convert.ToDateTime(wdcDate.Text.Trim());
            }
            else
            {
                MsgBox.MsgPrompt(this.Page, "Failed to save data. Please enter a valid date.");
                return;
            }

            //WorkCode
            DropDownList ddlWorkCode = clGridView.Rows[e.RowIndex].Cells[iWorkCodeIndex].FindControl("ddlWorkCode") as DropDownList;
            if (ddlWorkCode != null)
            {
                item.WorkCode = ddlWorkCode.SelectedValue.Trim();
            }

            //ID
            Label lblID = clGridView.Rows[e.RowIndex].Cells[iIDIndex].FindControl("lblID") as Label;
            string sID = string.Empty;
            if (lblID != null && lblID.Text.Trim().Length > 0)
            {
                sID = lblID.Text.Trim();
            }
            bool success = true;

            // A row added by btnAdd_Click has an empty lblID, so it takes the insert branch.
            if (!string.IsNullOrEmpty(sID))
            {
                //update

                item.ID = int.Parse(sID);

                base.OpenDB();
                success = adpStateCalendar.UpdateStateCalendarItem(ref DbConn, false, item);
                base.CloseDB();
            }
            else
            {
                //insert
                base.OpenDB();
                success = adpStateCalendar.InsertAdjustmentItem(ref DbConn, false, item);
                base.CloseDB();
            }

            if (!success)
            {
                MsgBox.MsgPrompt(this.Page, "Failed to save data." + adpStateCalendar.ErrMsg);
            }
            else
            {
                this.clGridView.EditIndex = -1;
                this.BindData();
            }

        }

        /// <summary>
        /// Leaves edit mode before rebinding, because the old EditIndex would point at an unrelated
        /// row in the newly filtered list.
        /// </summary>
        protected void ddlStateCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.clGridView.EditIndex = -1;
            this.BindData();
        }

        /// <summary>
        /// Reloads the calendar, appends a blank row to the in-memory table and opens it for
        /// editing. The row exists only in this bound table until RowUpdating inserts it. If the
        /// table is null, nothing is added and the grid is bound to null.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            string ErrorMsg = string.Empty;
            DataTable tbl = this.GetStateCalendarTable(ref ErrorMsg);
            if (tbl != null)
            {
                DataRow row = tbl.NewRow();
                tbl.Rows.Add(row);

                // The new row is last, so with 5 existing rows Count becomes 6 and EditIndex is 5.
                this.clGridView.EditIndex = tbl.Rows.Count - 1;
            }
            
            if (!string.IsNullOrEmpty(ErrorMsg)) lblErrorMsg.Text = ErrorMsg;

            this.clGridView.DataSource = tbl;
            this.clGridView.DataBind();
        }
    }
}
