/*
 * Shows one employee's time sheet for a date range in a grid whose columns are driven by a layout
 * table. On the first request, InitControls fills the two date pickers from the query string or
 * the current month, and then BindData runs the query; later requests rebind only when the query
 * button is clicked. BindData keeps only the layout's visible fields, in layout order. The
 * header-binding and pre-render handlers then replace field names with the layout's display names,
 * and data rows get their date cells reformatted as dd/MM/yyyy.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using System.Data;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Handlers;

namespace Lorrerex.Solution.TimeSheet.Web
{
    public partial class TimeSheetView : System.Web.UI.Page
    {
        /// <summary>
        /// A new token is built on every read. It uses the configured company and module and a
        /// fixed admin role with empty login and employee fields. Period is the year followed by a
        /// two-digit month, so month 3 becomes "03" after the year.
        /// </summary>
        protected virtual CredentialToken Credential
        {
            get
            {
                return new CredentialToken()
                    {
                        Company = ConfigUtil.Key("DefaultCompany"),
                        Module = ConfigUtil.Key("TimeSheet"),
                        Period = string.Format("{0}{1:00}", DateTime.Now.Year, DateTime.Now.Month),
                        LoginId = "",
                        EmpNo = "",
                        EmpName = "",
                        Role = "admin"
                    };
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip initialisation so the user's edited dates survive; only
            // btnQuery_Click rebinds then.
            if (!IsPostBack)
            {
                InitControls();
                BindData();
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // Re-reads the layout on every render. A column whose trimmed HeaderText equals a
            // FIELD_NAME gets that row's DISPLAY_NAME, and with no break a later matching layout
            // row overrides an earlier one.
            var layoutHandler = new LayoutHandler(Credential);
            var layoutData = layoutHandler.Get("", "", "", "timesheet", "admin");

            for (int findex = 0; findex < gvTimeSheet.Columns.Count; findex++)
            {
                var dateHeader = gvTimeSheet.Columns[findex].HeaderText.Trim();

                foreach (DataRow drlayout in layoutData.Rows)
                {
                    var fieldName = drlayout["FIELD_NAME"].ToTrim();
                    var displayName = drlayout["DISPLAY_NAME"].ToTrim();

                    if (dateHeader == fieldName)
                    {
                        gvTimeSheet.Columns[findex].HeaderText = displayName;


                    }


                }
            }
        }

        /// <summary>
        /// These are static, so they are shared by every request in the process. They default to 0,
        /// the first cell, until a header row with DATE or MODIFIED_DATE columns has been bound.
        /// </summary>
        static int _date = 0;
        static int _modifiedDate = 0;

        protected void gvTimeSheet_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                var layoutHandler = new LayoutHandler(Credential);
                var layoutData = layoutHandler.Get("", "", "", "timesheet", "admin");

                for (int findex = 0; findex < e.Row.Cells.Count; findex++)
                {
                    // The raw cell text is compared without trimming. Only layout rows visited
                    // before a match can record the DATE or MODIFIED_DATE index, because a match
                    // renames the cell and breaks out.
                    var dateHeader = e.Row.Cells[findex].Text;

                    foreach (DataRow drlayout in layoutData.Rows)
                    {
                        var fieldName = drlayout["FIELD_NAME"].ToTrim();
                        var displayName = drlayout["DISPLAY_NAME"].ToTrim();

                        if (dateHeader == fieldName)
                        {
                            e.Row.Cells[findex].Text = displayName;
                            break;
                           
                        }

                        if (dateHeader == "DATE")
                        {
                            _date = findex;
                        }

                        if (dateHeader == "MODIFIED_DATE")
                        {
                            _modifiedDate = findex;
                        }

                    }
                }
            }
            else if (e.Row.RowType == DataControlRowType.DataRow)
            {
                {
                    // Relies on the header row having been bound first so that _date points at the
                    // date cell. The text is parsed with ToDate and reprinted as day/month/year.
                    e.Row.Cells[_date].Text = string.Format("{0:dd/MM/yyyy}", e.Row.Cells[_date].Text.ToDate());

                    // Grid cells with no value render as "&nbsp;", so both that and blank text are
                    // left untouched rather than parsed.
                    if (!string.IsNullOrEmpty(e.Row.Cells[_modifiedDate].Text.Trim()) && e.Row.Cells[_modifiedDate].Text.Trim() != "&nbsp;")
                    {
                        e.Row.Cells[_modifiedDate].Text = string.Format("{0:dd/MM/yyyy}", e.Row.Cells[_modifiedDate].Text.ToDate());
                    }
                }
            }
        }

        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        #region Private Method

        private void InitControls()
        {
            // The default range is the first to the last day of the current month. StartDate and
            // EndDate query values override each end, and Period overrides both.
            var year = DateTime.Now.Year.ToInt();
            var month = DateTime.Now.Month.ToInt();

            var startDate = new DateTime(year, month, 1);

            var caculateStartdate = startDate;
            var caculateEndDate = DateUtil.GetMonthLastDate(startDate);

            if (!string.IsNullOrEmpty(Request.QueryString["StartDate"]))
            {
                caculateStartdate = Request.QueryString["StartDate"].ToDateTime();
            }

            if (!string.IsNullOrEmpty(Request.QueryString["EndDate"]))
            {
                caculateEndDate = Request.QueryString["EndDate"].ToDateTime();
            }

            if (!string.IsNullOrEmpty(Request.QueryString["Period"]))
            {
                var period = Request.QueryString["Period"].ToTrim();

                // Period is read as four year digits followed by two month digits. For example,
                // characters "07" at positions 5–6 give month 7, and the range becomes that whole
                // month.
                year = period.Substring(0, 4).ToInt();
                month = period.Substring(4, 2).ToInt();

                caculateStartdate = new DateTime(year, month, 1);
                caculateEndDate = DateUtil.GetMonthLastDate(caculateStartdate);
            }

            dpStartDate.Text = caculateStartdate.ToString("dd/MM/yyyy");
            dpEndDate.Text = caculateEndDate.ToString("dd/MM/yyyy");
        }

        private void BindData()
        {
            // If a picker's text does not parse, today's date is used instead.
            var startDate = dpStartDate.Text.ToDateTimeNull() ?? DateTime.Now.Date;
            var endDate = dpEndDate.Text.ToDateTimeNull() ?? DateTime.Now.Date;
            // When no employee number is entered, "#" is passed to both the employee lookup and
            // the time sheet query.
            var emp_no = !string.IsNullOrEmpty(txtEmpNo.Text) ? txtEmpNo.Text.Trim() : "#";

            var queryItem = new QueryItem()
            {
                Employees = emp_no,
                FlowType = "timesheet"
            };
            var dtEmp = new EmpManager(Credential).GetByRole(queryItem);
            if (dtEmp.Rows.Count > 0)
            {
                // Only the first returned employee row feeds the details label, with the parts
                // separated by runs of non-breaking spaces.
                lblDetails.Text = "Name: " + dtEmp.Rows[0]["EMP_NAME"].ToTrim() + "&nbsp&nbsp&nbsp&nbsp&nbsp";
                lblDetails.Text += "Work Group: " + dtEmp.Rows[0]["WORKGROUP"].ToTrim() + "&nbsp&nbsp&nbsp&nbsp&nbsp";
                lblDetails.Text += "Department: " + dtEmp.Rows[0]["DEPARTMENT_CODE"].ToTrim() + "&nbsp&nbsp&nbsp&nbsp&nbsp";
            }

            var manager = new TimeSheetManager(Credential);

            var dtTimeSheet = manager.Get(startDate, endDate, emp_no, "", "", false);
            // When the time sheet token's ImportJob is "1", job sheet data is merged into the
            // queried table. Merge receives the trimmed textbox text, which is empty rather than
            // "#" when nothing was typed, and the table's changes are then accepted.
            if (manager.TimeSheetToken.ImportJob == "1")
            {
                var job_handler = new JobSheetHandler(Credential);
                job_handler.Merge(dtTimeSheet, txtEmpNo.Text.Trim(), startDate, endDate);
                dtTimeSheet.AcceptChanges();
            }

            var layoutAdmin = new LayoutHandler(Credential).Get("", "", "", "timesheet", "admin");
            var layoutView = layoutAdmin.DefaultView;
            // Only layout rows with VISIBLE '1' are used, ordered by SORT_NO, which fixes the
            // grid's column order.
            layoutView.RowFilter = "VISIBLE = '1'";
            layoutView.Sort = "SORT_NO";

            var finalData = new DataTable();

            foreach(var item in layoutView)
            {
                var fieldName = ((DataRowView)item)["FIELD_NAME"].ToTrim();
                // Layout fields missing from the query result are skipped. Fields that are kept
                // retain the source column's data type.
                if (dtTimeSheet.Columns.Contains(fieldName))
                {

                    var type = dtTimeSheet.Columns[fieldName].DataType;
                    var column = new DataColumn(fieldName, type);
                    finalData.Columns.Add(column);
                }
            }

            // Every source row is copied, but only into the selected columns; all other source
            // columns are dropped.
            foreach (DataRow row in dtTimeSheet.Rows)
            {
                var newRow = finalData.NewRow();
                foreach (DataColumn column in finalData.Columns)
                {
                    newRow[column.ColumnName] = row[column.ColumnName];
                }

                finalData.Rows.Add(newRow);
            }

            gvTimeSheet.DataSource = finalData;
            gvTimeSheet.DataBind();
        }

        #endregion
    }
}
