/*
 * Reads the company's employees once, ordered by number, and feeds that one table to every control
 * on the page. The week grid and the report grid are rebuilt on every request. The hire-date
 * picker, the employee list and both date selects are filled only on the first load. Monday of the
 * current week anchors both the grid's seven columns and the five work days.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.DateSelect;

namespace Lorrerex.Solution.Web.Demo
{
    /// <summary>
    /// One page showing each 052 control no screen uses, on the company's employees: the report grid and the
    /// multi-select list list them, the date picker holds the first one's hire date, the Gantt grid marks who is
    /// employed on each day of this week, and both date selects list this week's work days.
    /// </summary>
    public partial class WebControls : BasePage
    {
        protected CustomReportGrid rptEmployee;
        protected DatePicker dpHired;
        protected MultiSelectListBox mslEmployee;
        protected GanttGridView ganttWeek;
        protected DateSelect dsWeek;
        protected BaseDateSelect bdsWeek;

        protected void Page_Load(object sender, EventArgs e)
        {
            var employees = new EmpHandler(Credential).Get(new EmpParam { Field = EmpParam.Fields.EmpNo, OrderBy = EmpParam.OrderBys.EmpNo });
            // Counts days back to Monday: Sunday (0) gives (0+6)%7 = 6, and Wednesday (3) gives 2.
            var monday = DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7));

            var week = new DataTable();
            week.Columns.Add("Employee");
            for (var d = 0; d < 7; d++) week.Columns.Add(monday.AddDays(d).ToString("ddd dd/MM"));
            foreach (DataRow emp in employees.Rows)
            {
                var row = week.NewRow();
                row[0] = emp["EMP_NAME"].ToTrim();
                // An employee with no hire date counts as employed every day; otherwise the mark
                // starts on the hire date.
                for (var d = 0; d < 7; d++) row[d + 1] = emp["HIRED_DATE"] == DBNull.Value || Convert.ToDateTime(emp["HIRED_DATE"]) <= monday.AddDays(d) ? "Employed" : "";
                week.Rows.Add(row);
            }
            ganttWeek.InitGridView(week);
            ganttWeek.BindData(week);

            // The report shows only number, name and hire date, copied into a new table.
            rptEmployee.DataSource = employees.DefaultView.ToTable(false, "EMP_NO", "EMP_NAME", "HIRED_DATE");
            rptEmployee.BindData();

            // Postbacks stop here, so the values below are set only once.
            if (IsPostBack) return;
            if (employees.Rows.Count > 0 && employees.Rows[0]["HIRED_DATE"] != DBNull.Value)
                dpHired.Value = Convert.ToDateTime(employees.Rows[0]["HIRED_DATE"]);

            mslEmployee.DataValueField = "EMP_NO";
            mslEmployee.DataTextField = "EMP_NAME";
            mslEmployee.DataSource = employees;
            // Preselects the first employee, or an empty value when there are none.
            mslEmployee.SelectedList = new ArrayList { employees.Rows.Count > 0 ? employees.Rows[0]["EMP_NO"].ToTrim() : "" };
            mslEmployee.BindData();

            var days = new List<DateSelectItem>();
            // Monday to Friday, 9:00 to 18:00, with Hour set to 8.
            for (var d = 0; d < 5; d++) days.Add(new DateSelectItem { Date = monday.AddDays(d), StartTime = new TimeSpan(9, 0, 0), EndTime = new TimeSpan(18, 0, 0), Hour = 8 });
            dsWeek.DateSelectInitializeItm = days;
            dsWeek.BindData();
            bdsWeek.DateSelectInitializeItm = days;
            bdsWeek.BindData();
        }
    }
}
