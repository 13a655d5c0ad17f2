/*
 * Maintains per-diem rates for each country. The user picks a country, and a GridView lists that
 * country's rows from ClmPerDiemAdapter with inline edit, delete and add. Both the country list
 * and the day-type lookup are built once and cached in ViewState, so postbacks reuse them without
 * rebuilding. Add, delete, successful update, edit, cancel and country change each reload the grid
 * through BindData, which queries by the currently selected country. Each database action is
 * wrapped in its own OpenDB/CloseDB pair.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    using Controls;

    public class PER_DIEM : BasePage
    {
        /// <summary>
        /// ViewState keys for the cached country table and the cached day-type table.
        /// </summary>
        private const string VsData = "VsData";
        private const string VsDay = "VsDay";
        /// <summary>
        /// These cell indexes must match the column order in the grid markup. RowDataBound and
        /// RowUpdating both read the cells through them, so only they need changing if a column
        /// moves.
        /// </summary>
        private const int DateFromCol = 2;
        private const int DateToCol = 3;
        private const int DayCol = 4;
        private const int DepartTimeFromCol = 5;
        private const int DepartTimeToCol = 6;
        private const int ReturnTimeFromCol = 7;
        private const int ReturnTimeToCol = 8;
        private const int PerDiemCol = 9;

        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlGenericControl divTop;
        protected DropDownList ddlCountryCode;
        protected GridView gvPerDiem;
        protected TSButton btnAdd;

        #region Private Properties

        /// <summary>
        /// On first access, loads the "CTY" dropdown list from the database, opening and closing
        /// its own connection, and stores it in ViewState. Later postbacks read the stored copy and
        /// make no query.
        /// </summary>
        private DataTable DtCountryCode
        {
            get
            {
                if (ViewState[VsData] == null)
                {
                    OpenDB();
                    DataTable dtCountryCode = new DropDownListDataManager().GetDropdownList(ref DbConn, "CTY", null, "").ToTable();
                    CloseDB();
                    ViewState.Add(VsData, dtCountryCode);
                    return dtCountryCode;
                }
                else
                {
                    return (DataTable)ViewState[VsData];
                }
            }
        }
        /// <summary>
        /// Builds an ID/NAME table from eClaimResources.GetDayType, using each pair's value as ID
        /// and its key as NAME. A copy sorted by ID is cached in ViewState, and later calls return
        /// that cached copy.
        /// </summary>
        public DataTable DtDayType
        {
            get
            {
                if (ViewState[VsDay] != null) return (DataTable)ViewState[VsDay];

                var dtDay = new DataTable();
                dtDay.Columns.Add("ID");
                dtDay.Columns.Add("NAME");

                foreach (var pair in eClaimResources.GetDayType)
                {
                    var dr = dtDay.NewRow();
                    dr["ID"] = pair.Value;
                    dr["NAME"] = pair.Key;
                    dtDay.Rows.Add(dr);
                }

                // ID is an untyped column, so it holds strings and sorts as text. For example,
                // "10" sorts before "2".
                DataView dv = new DataView(dtDay);
                dv.Sort = "ID";

                ViewState.Add(VsDay, dv.ToTable().TrimDt());

                return dtDay;
            }
        }
        #endregion
        #region Event Handler
        /// <summary>
        /// Page Load --> Check if it is not postback
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Runs only on the first request. The country is still blank at this point, so
                // BindData queries with an empty country code.
                FillDdl();
                BindData();
            }
        }
        #endregion
        #region Private Methods
        private void FillDdl()
        {
            ddlCountryCode.Items.Clear();
            ddlCountryCode.DataSource = DtCountryCode;
            ddlCountryCode.DataBind();
            // Placeholder at index 0. The checks for SelectedIndex > 0 elsewhere depend on it to
            // tell that a real country has been picked.
            ddlCountryCode.Items.Insert(0, new ListItem("", ""));
        }

        #endregion
        #region Event Handler
        protected void gvPerDiem_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //Add the js script on runtime button
                ((LinkButton)e.Row.Cells[1].Controls[0]).OnClientClick = "return confirm('Are you sure you want to delete?');";

                // GetPerDiem must return PerDiemItem objects, or this cast throws.
                PerDiemItem perDiemItem = (PerDiemItem)e.Row.DataItem;

                // Each cell holds either a label in view mode or an editor in edit mode, so
                // FindControl returns null for whichever is absent. DateTime.MinValue means no
                // date, and the control is then left empty.
                Label lblFrom = e.Row.Cells[DateFromCol].FindControl("lblFrom") as Label;
                if (lblFrom != null && perDiemItem.dtStartDate != DateTime.MinValue)
                {
                    lblFrom.Text = perDiemItem.dtStartDate.GetDateTimeFormat("dd-MMM-yyyy");
                }
                WebDateChooser wdcStartDate = e.Row.Cells[DateFromCol].FindControl("wdcStartDate") as WebDateChooser;
                if (wdcStartDate != null && perDiemItem.dtStartDate != DateTime.MinValue)
                {
                    wdcStartDate.Value = perDiemItem.dtStartDate;
                }
                Label lblTo = e.Row.Cells[DateToCol].FindControl("lblTo") as Label;
                if (lblTo != null && perDiemItem.dtEndDate != DateTime.MinValue)
                {
                    lblTo.Text = perDiemItem.dtEndDate.GetDateTimeFormat("dd-MMM-yyyy");
                }
                WebDateChooser wdcEndDate = e.Row.Cells[DateToCol].FindControl("wdcEndDate") as WebDateChooser;
                if (wdcEndDate != null && perDiemItem.dtEndDate != DateTime.MinValue)
                {
                    wdcEndDate.Value = perDiemItem.dtEndDate;
                }

                Label lblDay = e.Row.Cells[DayCol].FindControl("lblDay") as Label;
                if (lblDay != null && perDiemItem.sDay != null)
                {
                    // Turns the stored day code into its display name using the day-type table.
                    lblDay.Text = DtDayType.GetCodeDesc(perDiemItem.sDay);
                }
                DropDownList ddlDay = e.Row.Cells[DayCol].FindControl("ddlDay") as DropDownList;
                if (ddlDay != null)
                {
                    ddlDay.DataTextField = "NAME";
                    ddlDay.DataValueField = "ID";
                    ddlDay.DataSource = DtDayType;
                    ddlDay.DataBind();
                    // Set after DataBind so that the items already exist when the value is
                    // selected.
                    ddlDay.SelectedValue = perDiemItem.sDay;
                }

                Label lblDepartTimeFrom = e.Row.Cells[DepartTimeFromCol].FindControl("lblDepartTimeFrom") as Label;
                if (lblDepartTimeFrom != null)
                {
                    // Labels show the time as HH:mm. The mask editors below are given only
                    // TimeOfDay, so the date part is dropped.
                    if (perDiemItem.dtDepartTimeFrom != null && perDiemItem.dtDepartTimeFrom != DateTime.MinValue)
                    {
                        if (perDiemItem.dtDepartTimeFrom != null)
                            lblDepartTimeFrom.Text = perDiemItem.dtDepartTimeFrom.ToDateTime().GetDateTimeFormat("HH:mm");
                    }
                }

                WebMaskEdit wmeDepartTimeFrom = e.Row.Cells[DepartTimeFromCol].FindControl("wmeDepartTimeFrom") as WebMaskEdit;
                if (wmeDepartTimeFrom != null)
                {
                    if (perDiemItem.dtDepartTimeFrom != null && perDiemItem.dtDepartTimeFrom != DateTime.MinValue)
                    {
                        if (perDiemItem.dtDepartTimeFrom != null)
                            wmeDepartTimeFrom.Value = perDiemItem.dtDepartTimeFrom.ToDateTime().TimeOfDay;
                    }
                }


                Label lblDepartTimeTo = e.Row.Cells[DepartTimeToCol].FindControl("lblDepartTimeTo") as Label;
                if (lblDepartTimeTo != null)
                {
                    if (perDiemItem.dtDepartTimeTo != null && perDiemItem.dtDepartTimeTo != DateTime.MinValue)
                    {
                        if (perDiemItem.dtDepartTimeTo != null)
                            lblDepartTimeTo.Text = perDiemItem.dtDepartTimeTo.ToDateTime().GetDateTimeFormat("HH:mm");
                    }
                }

                WebMaskEdit wmeDepartTimeTo = e.Row.Cells[DepartTimeToCol].FindControl("wmeDepartTimeTo") as WebMaskEdit;
                if (wmeDepartTimeTo != null)
                {
                    if (perDiemItem.dtDepartTimeTo != null && perDiemItem.dtDepartTimeTo != DateTime.MinValue)
                    {
                        if (perDiemItem.dtDepartTimeTo != null)
                            wmeDepartTimeTo.Value = perDiemItem.dtDepartTimeTo.ToDateTime().TimeOfDay;
                    }
                }

                Label lblReturnTimeFrom = e.Row.Cells[ReturnTimeFromCol].FindControl("lblReturnTimeFrom") as Label;
                if (lblReturnTimeFrom != null)
                {
                    if (perDiemItem.dtReturnTimeFrom != null && perDiemItem.dtReturnTimeFrom != DateTime.MinValue)
                    {
                        if (perDiemItem.dtReturnTimeFrom != null)
                            lblReturnTimeFrom.Text = perDiemItem.dtReturnTimeFrom.ToDateTime().GetDateTimeFormat("HH:mm");
                    }
                }

                WebMaskEdit wmeReturnTimeFrom = e.Row.Cells[ReturnTimeFromCol].FindControl("wmeReturnTimeFrom") as WebMaskEdit;
                if (wmeReturnTimeFrom != null)
                {
                    if (perDiemItem.dtReturnTimeFrom != null && perDiemItem.dtReturnTimeFrom != DateTime.MinValue)
                    {
                        if (perDiemItem.dtReturnTimeFrom != null)
                            wmeReturnTimeFrom.Value = perDiemItem.dtReturnTimeFrom.ToDateTime().TimeOfDay;
                    }
                }

                Label lblReturnTimeTo = e.Row.Cells[ReturnTimeToCol].FindControl("lblReturnTimeTo") as Label;
                if (lblReturnTimeTo != null)
                {
                    if (perDiemItem.dtReturnTimeTo != null && perDiemItem.dtReturnTimeTo != DateTime.MinValue)
                    {
                        if (perDiemItem.dtReturnTimeTo != null)
                            lblReturnTimeTo.Text = perDiemItem.dtReturnTimeTo.ToDateTime().GetDateTimeFormat("HH:mm");
                    }
                }

                WebMaskEdit wmeReturnTimeTo = e.Row.Cells[ReturnTimeToCol].FindControl("wmeReturnTimeTo") as WebMaskEdit;
                if (wmeReturnTimeTo != null)
                {
                    if (perDiemItem.dtReturnTimeTo != null && perDiemItem.dtReturnTimeTo != DateTime.MinValue)
                    {
                        if (perDiemItem.dtReturnTimeTo != null)
                            wmeReturnTimeTo.Value = perDiemItem.dtReturnTimeTo.ToDateTime().TimeOfDay;
                    }
                }
            }

        }
        protected void gvPerDiem_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // Reads the row's first data key as an integer. Keys of 0 or less do nothing and show
            // no message.
            int Id = gvPerDiem.DataKeys[e.RowIndex].Values[0].ToInt32();

            if (Id > 0)
            {
                ClmPerDiemAdapter objData = new ClmPerDiemAdapter();

                OpenDB();

                // When the delete fails, the method returns before rebinding, and the grid keeps
                // its current rows.
                if (!objData.Delete(ref DbConn, Id))
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Delete Record.");
                    CloseDB();
                    return;
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Record Deleted Successfully.");
                    CloseDB();
                }
                // Reloads the grid so the deleted row disappears.
                BindData();
            }
        }

        protected void gvPerDiem_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // The row key is read as text. An empty key skips the whole update without any
            // message.
            string id = gvPerDiem.DataKeys[e.RowIndex].Values[0].ToString().Trim();
            GridViewRow row = gvPerDiem.Rows[e.RowIndex];

            if (!String.IsNullOrEmpty(id))
            {
                // Each cell's editor is expected at Controls[1]. The country is taken from the
                // page dropdown, not from the row. A time mask left untouched reads as two spaces,
                // a colon and two spaces, and is stored as null; any other value goes through
                // ToDbDateTime.
                PerDiemItem oPerDiem = new PerDiemItem
                {
                    sCountryCode = ddlCountryCode.SelectedValue.Trim(),
                    dtStartDate = ((WebDateChooser)row.Cells[DateFromCol].Controls[1]).Value.ToDateTime(),
                    dtEndDate = ((WebDateChooser)row.Cells[DateToCol].Controls[1]).Value.ToDateTime(),
                    sDay = ((DropDownList)row.Cells[DayCol].Controls[1]).SelectedValue,
                    dtDepartTimeFrom = (((WebMaskEdit)row.Cells[DepartTimeFromCol].Controls[1]).Value.ToString() == @"  :  ") ? null : ((WebMaskEdit)row.Cells[DepartTimeFromCol].Controls[1]).Value.ToDbDateTime(),
                    dtDepartTimeTo = (((WebMaskEdit)row.Cells[DepartTimeToCol].Controls[1]).Value.ToString() == @"  :  ") ? null : ((WebMaskEdit)row.Cells[DepartTimeToCol].Controls[1]).Value.ToDbDateTime(),
                    dtReturnTimeFrom = (((WebMaskEdit)row.Cells[ReturnTimeFromCol].Controls[1]).Value.ToString() == @"  :  ") ? null : ((WebMaskEdit)row.Cells[ReturnTimeFromCol].Controls[1]).Value.ToDbDateTime(),
                    dtReturnTimeTo = (((WebMaskEdit)row.Cells[ReturnTimeToCol].Controls[1]).Value.ToString() == @"  :  ") ? null : ((WebMaskEdit)row.Cells[ReturnTimeToCol].Controls[1]).Value.ToDbDateTime(),
                    dAmount = ((WebCurrencyEdit)row.Cells[PerDiemCol].Controls[1]).Value.ToDouble(),
                    Id = id.ToInt32()
                };

                // Compares dates only. A start of 5 Mar 10:00 with an end of 5 Mar 09:00 passes
                // this check. On failure the grid stays in edit mode.
                if (oPerDiem.dtStartDate.Date > oPerDiem.dtEndDate.Date)
                {
                    MsgBox.MsgPrompt(Page, "End Date MUST greater than start Date.");
                    return;
                }

                ClmPerDiemAdapter objData = new ClmPerDiemAdapter();

                OpenDB();

                if (!objData.Update(ref DbConn, oPerDiem))
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                    CloseDB();
                    return;
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "Record Updated Successfully.");
                    // Leaves edit mode before rebinding, so the row redraws with labels instead of
                    // editors.
                    gvPerDiem.EditIndex = -1;
                    BindData();
                    CloseDB();
                }
            }
        }

        protected void gvPerDiem_RowCommand(object sender, GridViewCommandEventArgs e)
        {
        }

        protected void gvPerDiem_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // An EditIndex of -1 means no row is being edited. The grid must be rebound for the
            // change to show.
            gvPerDiem.EditIndex = -1;
            BindData();
        }

        protected void gvPerDiem_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // The grid does not switch rows by itself. The new index takes effect only when the
            // grid is rebound here.
            gvPerDiem.EditIndex = e.NewEditIndex;
            BindData();
        }
        #endregion
        #region Misc Function
        /// <summary>
        /// Opens its own connection, loads the per-diem rows for the trimmed selected country, and
        /// binds them to the grid.
        /// </summary>
        public void BindData()
        {
            OpenDB();

            ClmPerDiemAdapter polRow = new ClmPerDiemAdapter();

            ClmPerDiemAdapter.Parameter param = new ClmPerDiemAdapter.Parameter();
            param.Query.CountryCode = ddlCountryCode.SelectedValue.Trim();

            gvPerDiem.DataSource = polRow.GetPerDiem(ref DbConn, param);
            gvPerDiem.DataBind();

            CloseDB();
        }

        protected void ddlCountryCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 is the blank placeholder. In that case the grid is cleared without a query.
            if (ddlCountryCode.SelectedIndex > 0)
            {
                BindData();
            }
            else
            {
                gvPerDiem.DataSource = null;
                gvPerDiem.DataBind();
            }
        }

        /// <summary>
        /// Adding requires a real country. Insert receives only the country code, and the new row
        /// appears after BindData.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            if (ddlCountryCode.SelectedIndex > 0)
            {
                OpenDB();

                ClmPerDiemAdapter objData = new ClmPerDiemAdapter();

                objData.Insert(ref DbConn, ddlCountryCode.SelectedValue.Trim());

                CloseDB();

                BindData();
            }
            else
            {
                // Here "this" is the page itself, the same target as Page in the other prompts.
                MsgBox.MsgPrompt(this, "Please select country.");
            }
        }
        #endregion
    }
}
