/*
 * A single-day variant of the employee calendar page that saves only the rows the user has ticked.
 * Page_Init sets up ddlGrouping in the same way as the range page. The first load sets the picker
 * to today, preselects the first grouping option, binds the employee lookup, and then queries.
 * BindData builds a QueryItem from the grouping, Employees and the one date and fetches the rows
 * through CalendarManager. Later postbacks rebind only when the grouping or the employee lookup
 * changed.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls.Expressions;

using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base.Core;
using Lorrerex.Solution.Web.Base.Core;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Shared.Entities;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Reports;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseEmpCalendar2 : Lorrerex.Solution.TimeSheet.Web.Base.Core.BasePage
    {
        /// <summary>
        /// dpDate supplies both the start and the end of the query, so the grid always covers one
        /// day.
        /// </summary>
        protected BaseUiDatePicker dpDate;
        protected GridView gvEmployeeCalendar;

        #region "Event"
        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("empCalendar");
            ddlGrouping.EmpCodeCategory = "WGP";

            GetEmpSearch(ddlGrouping, "empCalendar", true);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
                // This runs before BindData so that the grouping selection and employee lookup are
                // already populated when the query reads them.
                FillDdlGrouping();
                BindData();
            }
            else
            {
                if (ddlGrouping.IsPostBackGrouping())
                {
                    ddlGrouping.BindEmpLookUp();
                }

                if (ddlGrouping.IsPostBackGrouping() || ddlGrouping.IsPostBackEmpLookUp())
                {
                    BindData();
                }
            }
        }
        #endregion

        #region "Method"
        protected void btnSave_Click(object sender, EventArgs e)
        {
            CalendarManager milsManager = new CalendarManager(Credential);

            foreach (GridViewRow dr in gvEmployeeCalendar.Rows)
            {
                // Only rows whose chkSelect is ticked are saved. The box is read before the
                // row-type check, so every row in Rows must contain it.
                CheckBox chkSelect = (CheckBox)dr.FindControl("chkSelect");
                if (chkSelect.Checked)
                {
                    if (dr.RowType == DataControlRowType.DataRow)
                    {
                        HiddenField hidId = (HiddenField)dr.FindControl("hidId");
                        TextBox txtWorkGroup = (TextBox)dr.FindControl("txtWorkGroup");
                        TextBox txtShift = (TextBox)dr.FindControl("txtShift");

                        Lorrerex.Solution.TimeSheet.Entities.CalendarEntity entity = new Lorrerex.Solution.TimeSheet.Entities.CalendarEntity();
                        entity.Id = hidId.Value.ToInt();
                        // Trimming happens here because this page's RowDataBound handler does
                        // nothing.
                        entity.WorkGroup = txtWorkGroup.Text.ToTrim();
                        entity.Shift = txtShift.Text.ToTrim();

                        milsManager.Update(entity);
                    }
                }
            }

            MsgBox.Prompt(this, "Record has been updated.");
        }

        protected void gvEmployeeCalendar_RowDataBound(object sender, GridViewRowEventArgs e)
        {
        }
       
        private void FillDdlGrouping()
        {
            // The first option of the first multi-select is chosen only if that list has items,
            // and BindEmpLookUp runs either way.
            if (ddlGrouping.GetMapFieldMultiSelect(0).Items.Count > 0)
            {
                ddlGrouping.GetMapFieldMultiSelect(0).SelectedIndex = 0;
            }

            ddlGrouping.BindEmpLookUp();
        }

        private void InitControls()
        {
            DateTime now = DateTime.Now;
            // The dd/MM/yyyy text matches what ToDateTimeNull parses in BindData.
            dpDate.Text = now.ToString("dd/MM/yyyy");
        }

        private void BindData()
        {
            QueryItem item = new QueryItem();
            item.Emp = new EmpItem { MapFieldGrouping = ddlGrouping.MapFieldGrouping };
            // The Employees values are joined with commas into one string, for example "A,B" from
            // two entries.
            item.Employees = string.Join(",", Employees);
            // Both bounds come from the same picker text. If it cannot be parsed, both fall back
            // to today, so the query still spans exactly one date.
            item.StartDate = dpDate.Text.ToDateTimeNull() ?? DateTime.Now.Date;
            item.EndDate = dpDate.Text.ToDateTimeNull() ?? DateTime.Now.Date;

            DataTable dataTable = new CalendarManager(Credential).Get(item);
            gvEmployeeCalendar.DataSource = dataTable;
            gvEmployeeCalendar.DataBind();
        }
        #endregion


    }
}
