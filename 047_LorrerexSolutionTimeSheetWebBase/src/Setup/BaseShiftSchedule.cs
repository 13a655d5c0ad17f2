/*
 * Lists employees in a grid where the user sets each one's work group and shift pattern, then
 * either saves those values to the employee record or rebuilds their calendar over a date range.
 * BindData loads employees for the chosen grouping into a paged, optionally filtered grid, and
 * Checked reads the selected rows back out of it. InputValidation checks selected rows against the
 * work group codes and shift patterns before saving or processing. Processing moves one employee
 * per postback: btnProcess_Click stores the selection in ViewState and sets hidIndex to -1, and
 * each btnRun postback advances hidIndex, updates the progress bar, and sets hidRun to "0" after
 * the last employee.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup {
    public class BaseShiftSchedule : BasePage {
        protected BaseCustomGridView gvEmp;
        protected BaseUiDatePicker dpStartDate;
        protected BaseUiDatePicker dpEndDate;
        protected Button btnProcess;
        protected Button btnRun;
        protected CheckBox chkBlankWorkGroup;
        protected CheckBox chkBlankPattern;
        protected HtmlGenericControl divProgressBar;
        protected HtmlGenericControl divBlankSchedule;
        protected HiddenField hidRun;
        protected HiddenField hidIndex;
        protected Label lblStatus;
        protected UserControl custPager;
        /// <summary>
        /// Built fresh from the grid controls on every read, so it covers only rows on the current
        /// page, giving (employee number, work group, pattern code) with each value trimmed.
        /// </summary>
        protected List<Tuple<string, string, string>> Checked {
            get {
                return (
                    from gvr in gvEmp.Rows.Cast<GridViewRow>()
                    let chkSelect = (CheckBox)gvr.FindControl("chkSelect")
                    let lblEmpNo = (Label)gvr.FindControl("lblEmpNo")
                    let txtWorkGroup = (TextBox)gvr.FindControl("txtWorkGroup")
                    let txtPatternCode = (TextBox)gvr.FindControl("txtPatternCode")
                    where chkSelect.Checked
                    select Tuple.Create<string, string, string>(
                        lblEmpNo.Text.Trim(), 
                        txtWorkGroup.Text.Trim(), 
                        txtPatternCode.Text.Trim())
                    ).ToList();
            }
        }
        protected override void OnInit(EventArgs e) {
            // Base initialisation is skipped for postbacks raised by btnProcess or btnRun, but the
            // grouping and employee search setup below runs on every request.
            if (Request.Params["__EVENTTARGET"] != btnProcess.ClientID
                && Request.Params["__EVENTTARGET"] != btnRun.ClientID) {
                base.OnInit(e);
            }
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("shiftSchedule", "");
            ddlGrouping.EmpCodeCategory = "WGP";

            // Bind employee search.
            GetEmpSearch(ddlGrouping, "shiftSchedule", false);

        }
        protected void Page_Load(object sender, EventArgs e) {
            // The first load initialises, fills and binds, then returns before the button dispatch
            // below.
            if (!IsPostBack) {
                // Init controls.
                InitControls();

                // Fill ddl grouping.
                FillDdlGrouping();

                // Bind data.
                BindData();
                return;
            } else {
                // A grouping change rebinds the employee lookup before BindData, so the grid query
                // uses the new grouping's employees.
                if (ddlGrouping.IsPostBackGrouping()) {
                    ddlGrouping.BindEmpLookUp();
                }
                if (ddlGrouping.IsPostBackGrouping()
                    || ddlGrouping.IsPostBackEmpLookUp()) {
                    // Bind data.
                    BindData();
                }
            }

            // Both buttons are dispatched by hand from __EVENTTARGET. btnRun_Click never reads its
            // sender, so passing btnProcess there has no effect.
            if (Request.Params["__EVENTTARGET"] == btnProcess.ClientID) {
                btnProcess_Click(btnProcess, e);
            } else if (Request.Params["__EVENTTARGET"] == btnRun.ClientID) {
                btnRun_Click(btnProcess, e);
            }
        }
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e) {
            // Bind data.
            BindData();
        }
        protected void btnQuery_Click(object sender, EventArgs e) {
            // Bind data.
            BindData();
        }
        protected void gvEmp_RowDataBound(object sender, GridViewRowEventArgs e) {
            switch (e.Row.RowType) {
            }
        }
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e) {
            gvEmp.PageSize = e.CurrentPageSize;
            ((BaseCustomPager)custPager).PageSize = e.CurrentPageSize;
            // The pager counts pages from 1 and the grid from 0, so page 1 maps to index 0 and any
            // value below 1 also becomes 0.
            gvEmp.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;

            BindData();
        }
        /// <summary>
        /// Each selected row must pass validation before any calendar is touched. After that,
        /// processing hands off to btnRun_Click.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e) {
            if (Checked.Count <= 0) {
                MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "Employee"));
                return;
            }

            // Input validation.
            if (!InputValidation()) {
                return;
            }

            // The selection is kept in ViewState so later btnRun postbacks work through the same
            // list even if the grid is rebound or paged.
            ViewState["Employee"] = Checked;

            hidRun.Value = "1";
            // An index of -1 makes the first btnRun_Click call only start the progress display
            // without updating anyone.
            hidIndex.Value = "-1";

            // Process data.
            btnRun_Click(null, null);
        }
        /// <summary>
        /// Each call does at most one step. With 3 employees: index -1 becomes 0 at 0%; then
        /// employee 0 is updated, index 1 at 50%; then employee 1, index 2 at 100%; then employee
        /// 2, index 3 equals count, giving "Process Completed." and hidRun "0".
        /// </summary>
        protected void btnRun_Click(object sender, EventArgs e) {
            var emp = (List<Tuple<string, string, string>>)ViewState["Employee"];
            var currentIndex = Convert.ToInt16(hidIndex.Value);

            // Progress bar.            
            var count = emp.Count;
            var progressWidth = 0;
            if (currentIndex == -1) {
                divProgressBar.Style["background-image"] = "../../Images/pbar.gif";
                currentIndex += 1;
                hidIndex.Value = currentIndex.ToString(CultureInfo.InvariantCulture);
                // Concatenating the tuple shows its default text, all three items in parentheses,
                // not only the employee number.
                lblStatus.Text = "Processing Employee " + emp.ElementAt(currentIndex);
                progressWidth = (int)Math.Round((double)currentIndex / (count - 1) * 100, 2);
            } else if (currentIndex < count) {
                var empNo = emp.ElementAt(currentIndex).Item1;
                var workGroup = emp.ElementAt(currentIndex).Item2;
                var patternCode = emp.ElementAt(currentIndex).Item3;
                // The date range is reread from the pickers on every step, so each employee uses
                // whatever the pickers hold at that postback.
                new CalendarManager(Credential).Update(empNo, workGroup, patternCode, dpStartDate.Text.ToDateTime(), dpEndDate.Text.ToDateTime());
                currentIndex += 1;
                hidIndex.Value = currentIndex.ToString(CultureInfo.InvariantCulture);
                // Reach last employee
                if (currentIndex == count) {
                    divProgressBar.Style["background-image"] = "";
                    lblStatus.Text = "Process Completed.";
                    hidRun.Value = "0";
                    progressWidth = 100;
                } else {
                    lblStatus.Text = "Processing Employee " + emp.ElementAt(currentIndex);
                    progressWidth = (int)Math.Round((double)currentIndex / (count - 1) * 100, 2);
                }
            }
            divProgressBar.Style["width"] = progressWidth.ToString(CultureInfo.InvariantCulture) + "%";
        }
        /// <summary>
        /// Writes work group and pattern straight to the employee record, without the calendar
        /// rebuild. When SkipValidateSchedule is "1", failed validation does not stop the save,
        /// though the row highlight and message are still registered.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e) {
            if (Checked.Count <= 0) {
                MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "Employee"));
                return;
            }

            // Input validation.
            if (!InputValidation()
                && TimeSheetToken.SkipValidateSchedule != "1") {
                return;
            }

            foreach (GridViewRow gvr in gvEmp.Rows) {
                if (gvr.RowType == DataControlRowType.DataRow) {
                    var chkSelect = (CheckBox)gvr.FindControl("chkSelect");
                    var lblEmpNo = (Label)gvr.FindControl("lblEmpNo");
                    var txtWorkGroup = (TextBox)gvr.FindControl("txtWorkGroup");
                    var workGroup = txtWorkGroup.Text.Trim();
                    var txtPatternCode = (TextBox)gvr.FindControl("txtPatternCode");
                    var patternCode = txtPatternCode.Text.Trim();

                    if (chkSelect.Checked) {
                        new EmpHandler(Credential).Update(new EmpEntity {
                            EmpNo = lblEmpNo.Text,
                            WorkGroup = workGroup,
                            PatternCode = patternCode
                        });
                    }
                }
            }

            // Rebinding reloads the saved values, so the blank work group and pattern filters
            // reflect the new state.
            BindData();
            lblStatus.Text = "Record(s) saved.";
        }
        #region Internal Functions
        /// <summary>
        /// The default range runs from the first day of the signed-in month to 31 December of the
        /// signed-in year. For example, month 3 gives 01/03 through 31/12 of that year.
        /// </summary>
        private void InitControls() {
            int year = SignInToken.Year.ToInt();
            int monthNo = SignInToken.Month.ToInt();
            var firstDateOfMonth = new DateTime(year, monthNo, 1);
            var lastDateOfYear = new DateTime(year, 12, 31);
            // First date of month as default.
            dpStartDate.Text = firstDateOfMonth.ToString("dd/MM/yyyy");
            dpEndDate.Text = lastDateOfYear.ToString("dd/MM/yyyy");

            if (TimeSheetToken.ShowBlankShiftSchedule == "1") {
                divBlankSchedule.Visible = true;
            }
        }
        /// <summary>
        /// Selects the first entry of the first multi-select map field when it has entries, then
        /// loads the employees for that selection.
        /// </summary>
        private void FillDdlGrouping() {
            // Select first item.
            if (ddlGrouping.GetMapFieldMultiSelect(0).Items.Count > 0) {
                ddlGrouping.GetMapFieldMultiSelect(0).SelectedIndex = 0;
            }

            // Get employees.
            ddlGrouping.BindEmpLookUp();
        }
        /// <summary>
        /// Queries employees by role for the current grouping and selected employees
        /// (comma-joined), sorts by EMP_NAME, then applies the optional blank filters before paging
        /// and binding.
        /// </summary>
        private void BindData() {
            // Create query item.
            var itemQuery = new QueryItem() {
                FlowType = "timesheet",
                MapFieldGrouping = ddlGrouping.MapFieldGrouping,
                Employees = string.Join(",", Employees)
            };

            // Employee by role.
            var mgrEmp = new EmpManager(Credential);
            var dtEmp = mgrEmp.GetByRole(itemQuery);

            // Set pager.
            var dvEmp = new DataView(dtEmp) { Sort = "EMP_NAME" };
            if (TimeSheetToken.ShowBlankShiftSchedule == "1") {
                if (chkBlankWorkGroup.Checked) {
                    // ISNULL folds null into '', so the filter matches both null and empty work
                    // groups.
                    dvEmp.RowFilter = "ISNULL(WORKGROUP,'') = ''";
                }
                if (chkBlankPattern.Checked) {
                    var filterNull = string.Empty;
                    if (!string.IsNullOrEmpty(dvEmp.RowFilter)) {
                        filterNull = "AND";
                    }
                    // With both boxes ticked the filter becomes "ISNULL(WORKGROUP,'') = '' AND
                    // ISNULL(PATTERN_CODE,'') = ''". With only the pattern box, the leading spaces
                    // are harmless.
                    dvEmp.RowFilter = dvEmp.RowFilter + " " + filterNull + " ISNULL(PATTERN_CODE,'') = ''";
                }
            }
            ((BaseCustomPager)custPager).SetPager(dvEmp.ToTable(), null, gvEmp);

            gvEmp.DataSource = dvEmp;
            gvEmp.DataBind();

            // Change to header and footer.
            if (gvEmp.Rows.Count > 0) {
                gvEmp.UseAccessibleHeader = true;
                gvEmp.HeaderRow.TableSection = TableRowSection.TableHeader;
                gvEmp.FooterRow.TableSection = TableRowSection.TableFooter;
            }
        }
        /// <summary>
        /// Serialised to JSON as objects with RowIndex and Msg, which the client-side HighlightRow
        /// call receives.
        /// </summary>
        public class ValidateError{
            public int RowIndex { get; set; }
            public string Msg { get; set; }
            public ValidateError(int rowIndex, string msg) {
                RowIndex = rowIndex;
                Msg = msg;
            }
        }
        /// <summary>
        /// Returns true only when every checked row passes. Each row records just its first failing
        /// rule, in order: work group present, pattern present, work group exists, pattern exists
        /// for that work group.
        /// </summary>
        private bool InputValidation() {
            // Set variables.
            var errorList = new List<ValidateError>();

            var paramCodeWorkGroup = new CodeParam {
                Query = { Category = "WGP" },
                OrderBy = CodeParam.OrderBys.CodeASC
            };
            // The work group codes and shift patterns are loaded once and then filtered in memory
            // for every row.
            var dtWorkGroup = new CodeHandler(Credential).Get(paramCodeWorkGroup);

            var dtShiftPattern = new ShiftPatternHandler(Credential).Get(new ShiftPatternParam());

            foreach (GridViewRow gvr in gvEmp.Rows) {
                if (gvr.RowType == DataControlRowType.DataRow) {
                    var chkSelect = (CheckBox)gvr.FindControl("chkSelect");
                    var txtWorkGroup = (TextBox)gvr.FindControl("txtWorkGroup");
                    var workGroup = txtWorkGroup.Text.Trim();
                    var txtPatternCode = (TextBox)gvr.FindControl("txtPatternCode");
                    var patternCode = txtPatternCode.Text.Trim();

                    if (chkSelect.Checked) {
                        if (string.IsNullOrEmpty(workGroup)) {
                            errorList.Add(new ValidateError(gvr.RowIndex, "Work group is required."));
                        } else if (string.IsNullOrEmpty(patternCode)) {
                            errorList.Add(new ValidateError(gvr.RowIndex, "Shift pattern is required."));
                        } else if (dtWorkGroup.Select("CODE='" + workGroup.Replace("'", "''") + "'").Count() <= 0) {
                            errorList.Add(new ValidateError(gvr.RowIndex, "Invalid work group."));
                        } else if (dtShiftPattern.Select("WORKGROUP='" + workGroup.Replace("'", "''") + "' AND CODE='" + patternCode.Replace("'", "''") + "'").Count() <= 0) {
                            errorList.Add(new ValidateError(gvr.RowIndex, "Invalid shift pattern."));
                        }
                    }
                }
            }

            // Highlight error
            if (errorList.Count > 0) {
                var serializer = new JavaScriptSerializer();
                var errorIdxArray = serializer.Serialize(errorList);
                // Passes the whole error array to the page's HighlightRow script as startup
                // script, then shows one general message.
                ScriptManager.RegisterStartupScript(this, GetType(), "HighlightRow", "HighlightRow(" + errorIdxArray + ");", true);
                MsgBox.Prompt(this, "Invalid work group or shift pattern.");
                return false;
            }
            return true;
        }
        #endregion      
    }
}
