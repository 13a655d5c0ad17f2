/*
 * Copies one employee's duty roster over a source date range onto other selected employees.
 * Page_Init sets up the grouping dropdown and employee search. The first load fills the date
 * pickers, the source-employee list and the target grid, and later postbacks rebind the grid only
 * when the grouping changes. Changing any of the three dates recomputes the target end date so
 * both ranges span the same number of days. btnCopy_Click checks the start date, keeps only
 * checked employees in the source's work group, records the action and calls CalendarHandler.Copy.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using EmpManager = Lorrerex.Solution.TimeSheet.Managers.EmpManager;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.TimeSheet.Web.Base {
    public class BaseDutyCopy : BasePage {
        protected BaseUiDatePicker dpFromDate;
        protected BaseUiDatePicker dpToDate;
        protected BaseUiDatePicker dpStartDate;
        protected DropDownList ddlEmployee;
        protected GridView gvEmp;
        protected RadioButtonList rblOrderBy;
        protected TextBox txtEndDate;

        /// <summary>
        /// Runs during Init so the grouping control is configured before Page_Load calls
        /// IsPostBackGrouping on it.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e) {
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("dutyCopy", "");
            ddlGrouping.EmpCodeCategory = "WGP";
            GetEmpSearch(ddlGrouping, "dutyCopy", true);
        }

        /// <summary>
        /// On postbacks other than grouping changes the grid is not rebound, so it keeps its
        /// view-state rows and the user's checkbox ticks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            if (!IsPostBack) {
                InitControls();
                FillDdlEmployee(rblOrderBy.SelectedValue);
                BindData();
            } else {
                if (ddlGrouping.IsPostBackGrouping()) {
                    BindData();
                }
            }
        }

        protected override void OnPreRender(EventArgs e) {
            if (!IsPostBack) {
                BindData();
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// All three date pickers share FillTxtEndDate, so editing any of them keeps the target
        /// range the same length as the source range.
        /// </summary>
        protected void dpFromDate_DateChanged(object sender, DateChangedEventArgs e) {
            FillTxtEndDate();
        }

        protected void dpToDate_DateChanged(object sender, DateChangedEventArgs e) {
            FillTxtEndDate();
        }

        protected void dpStartDate_DateChanged(object sender, DateChangedEventArgs e) {
            FillTxtEndDate();
        }

        /// <summary>
        /// Sets every row's chkSelect to the state of the checkbox that raised the event.
        /// </summary>
        protected void chkAll_Changed(object sender, EventArgs e) {
            foreach (GridViewRow dr in gvEmp.Rows) {
                CheckBox chkSelect = dr.FindControl("chkSelect") as CheckBox;
                if (chkSelect != null) {
                    chkSelect.Checked = ((CheckBox)sender).Checked;
                }
            }

            // The thead rendering is set again after each postback handler that does not go
            // through BindData, so the header keeps rendering as th cells.
            gvEmp.HeaderRow.TableSection = TableRowSection.TableHeader;
            gvEmp.UseAccessibleHeader = true;
        }

        protected void rblOrderBy_SelectedIndexChanged(object sender, EventArgs e) {
            FillDdlEmployee(rblOrderBy.SelectedValue);
        }

        protected void btnCopy_Click(object sender, EventArgs e) {

            List<string> empList = new List<string>();
            string copyFrom = ddlEmployee.SelectedValue;
            string workGroup = string.Empty;
            DateTime fromDate = dpFromDate.Text.ToDateTime();
            DateTime toDate = dpToDate.Text.ToDateTime();
            DateTime startDate = dpStartDate.Text.ToDateTime();
            
            // Unless back-dating is enabled, the target start must be later than now; since
            // startDate is midnight and Now includes the time, a start of today is rejected.
            if (TimeSheetToken.CalEditBackDate != "1") {
                if (DateTime.Now >= startDate) {
                    MsgBox.Prompt(this, "Cannot copy duty roster to today's date or earlier at Step 2. Please choose the date range later than today's date.");
                    return;
                }
            }

            // Looks up the source employee only to read its work group; if no row comes back,
            // workGroup stays empty.
            QueryItem employeeQueryItem = new QueryItem {
                Emp = new EmpItem(),
                Employees = copyFrom,
                FlowType = "timesheet"
            };

            EmpManager empManager = new EmpManager(Credential);
            DataTable empByrole = empManager.GetByRole(employeeQueryItem);

            if (empByrole.Rows.Count > 0) {
                workGroup = empByrole.Rows[0]["WorkGroup"].ToTrim();
            }

            // Only checked rows whose work group equals the source's are copied; other checked
            // rows get "Invalid WorkGroup." shown in the row and are left out while the rest still
            // copy.
            foreach (GridViewRow dr in gvEmp.Rows) {
                CheckBox chkSelect = dr.FindControl("chkSelect") as CheckBox;
                Label empNo = dr.FindControl("valEmpNo") as Label;
                Label defWorkGroup = dr.FindControl("valWorkGroup") as Label;
                Label lblMsg = dr.FindControl("lblMsg") as Label;
                if (chkSelect.Checked) {
                    if (defWorkGroup.Text.ToTrim() == workGroup) {
                        empList.Add(empNo.Text.Trim());
                    } else {
                        lblMsg.Text = "Invalid WorkGroup.";
                    }
                }
            }

            gvEmp.HeaderRow.TableSection = TableRowSection.TableHeader;
            gvEmp.UseAccessibleHeader = true;

            // When no row qualifies, nothing is recorded or copied and no message is shown.
            if (empList.Count > 0) {
                Credential.AuditOff = true;
                string copyTo = string.Join(", ", empList.ToArray());

                // The action record stores the source, the targets joined like "E1, E2", and the
                // three dates.
                Dictionary<string, object> keyDictionary = new Dictionary<string, object> {
                    { "Copy From", copyFrom },
                    { "Copy To", copyTo },
                    { "From Date", fromDate },
                    { "To Date", toDate },
                    { "Start Date", startDate }
                };
                new ActionManager(Credential).Insert("Copy Duty Roster", keyDictionary);

                // The final argument is true only when the token's CalSync is "1".
                new CalendarHandler(Credential).Copy(copyFrom, empList, fromDate, toDate, startDate, TimeSheetToken.CalSync == "1");
                MsgBox.Prompt(this, @"Record has been copied.");
            }
        }

        /// <summary>
        /// Dates come from the StartDate and EndDate keys, then DateFrom and DateTo, then the
        /// sign-in month; a Period value overrides all of these. Its first four characters are read
        /// as the year and the next two as the month, and the range becomes that month's first to
        /// last day.
        /// </summary>
        protected void InitControls() {
            int year = SignInToken.Year.ToInt();
            int month = SignInToken.Month.ToInt();
            DateTime todayDate = new DateTime(year, month, 1);
            string fromDate = RequestKeys["StartDate"];
            string toDate = RequestKeys["EndDate"];
            string period = Request["Period"];
            DateTime newFromDate = string.IsNullOrEmpty(fromDate) ? (DateFrom ?? todayDate) : fromDate.ToDateTime();
            DateTime newToDate = string.IsNullOrEmpty(toDate) ? (DateTo ?? DateUtil.GetMonthLastDate(todayDate)) : toDate.ToDateTime();
            if (!string.IsNullOrEmpty(period)) {
                year = Convert.ToInt32(period.Substring(0, 4));
                month = Convert.ToInt32(period.Substring(4, 2));
                todayDate = new DateTime(year, month, 1);
                newFromDate = todayDate;
                newToDate = DateUtil.GetMonthLastDate(todayDate);
            }
            dpFromDate.Text = newFromDate.ToString("dd/MM/yyyy");
            dpToDate.Text = newToDate.ToString("dd/MM/yyyy");
            // The target start defaults to the source start and the end box to the source end, so
            // both ranges start out identical.
            dpStartDate.Text = newFromDate.ToString("dd/MM/yyyy");
            txtEndDate.Text = newToDate.ToString("dd/MM/yyyy");
        }

        /// <summary>
        /// The sort column comes from the order value: "EmpNo" becomes "EMPNO" and then "EMP_NO",
        /// and "EmpName" would give "EMP_NAME". The display text also puts the sort field first.
        /// </summary>
        private void FillDdlEmployee(string orderBy) {
            QueryItem employeeQueryItem = new QueryItem {
                Emp = new EmpItem(),
                FlowType = "timesheet"
            };
            DataView dv = new DataView(new EmpManager(Credential).GetByRole(employeeQueryItem));
            dv.Sort = orderBy.ToUpper().Replace("EMP", "EMP_");

            // Cleared first because the list is refilled each time the order choice changes.
            ddlEmployee.Items.Clear();
            foreach (DataRowView drv in dv) {
                string returnTypeText;
                if (orderBy == "EmpNo") {
                    returnTypeText = drv["EMP_NO"].ToTrim() + " [" + drv["EMP_NAME"].ToTrim() + "] [" + drv["WORKGROUP"].ToTrim() + "]";
                } else {
                    returnTypeText = drv["EMP_NAME"].ToTrim() + " [" + drv["EMP_NO"].ToTrim() + "] [" + drv["WORKGROUP"].ToTrim() + "]";
                }
                ddlEmployee.Items.Add(new ListItem {
                    Value = drv["EMP_NO"].ToTrim(),
                    Text = returnTypeText
                });
            }
        }

        private void BindData() {
            // The target grid lists employees filtered by the current grouping selection and has
            // no employee-number filter.
            QueryItem queryItem = new QueryItem {
                FlowType = "timesheet",
                MapFieldGrouping = ddlGrouping.MapFieldGrouping
            };

            EmpManager oManager = new EmpManager(Credential);
            DataTable ods = oManager.GetByRole(queryItem);

            gvEmp.DataSource = ods;
            gvEmp.DataBind();

            gvEmp.HeaderRow.TableSection = TableRowSection.TableHeader;
            gvEmp.UseAccessibleHeader = true;
        }

        private void FillTxtEndDate() {
            DateTime fromDate = dpFromDate.Text.ToDateTime();
            DateTime toDate = dpToDate.Text.ToDateTime();
            DateTime startDate = dpStartDate.Text.ToDateTime();
            // The target end is the target start plus the source span; a source running from the
            // 1st to the 10th (9 days) with a target start on the 15th gives the 24th.
            txtEndDate.Text = startDate.AddDays((toDate - fromDate).TotalDays).ToString("dd/MM/yyyy");
        }
    }
}
