/*
 * Lets a user pick a pay period, a date range, organisational filters, employees and pay types,
 * calculate transfer rows, tick rows in a grid, and then transfer the ticked rows, preview them as
 * an Excel report, or clear the transfer table. GetParameter turns the current control state and
 * posted multi-select values into one Parameter, which is used for calculation, transfer and the
 * audit log. The calculated DataTable is kept in ViewState under "DataSource", and Page_Load binds
 * it to the grid again on every postback, so transfer and preview only work after a calculation.
 * The saved transfer queries are fetched once and cached in ViewState. The employee list is
 * rebuilt whenever a filter or date control posts back or the order-by option changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Globalization;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.Web.Base.Reports;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Web.Misc.MsgBoxs;
using Parameter = Lorrerex.Solution.TimeSheet.Managers.Parameter;
using CodeParam = Lorrerex.Solution.Shared.Params.CodeParam;

namespace Lorrerex.Solution.TimeSheet.Web.Base {
    /// <summary>
    /// Credential, TimeSheetToken, SignInToken, DateFrom, DateTo and RequestKeys come from
    /// Core.BasePage and are read here but not set.
    /// </summary>
    public class BaseTransfer : Core.BasePage {

        /// <summary>
        /// The pay period text may be in yyyyMM form or be a date containing a slash; GetParameter
        /// and btnPreview_Click both reduce the slash form to yyyyMM.
        /// </summary>
        protected BaseUiDatePicker wdcPayPeriod;
        protected BaseUiDatePicker wdcDateFrom;
        protected BaseUiDatePicker wdcDateTo;
        /// <summary>
        /// GetParameter reads these filters from the posted form by UniqueID, while FillDdlEmployee
        /// reads their Values property; both forms are comma-separated lists.
        /// </summary>
        protected BaseUiMultiSelect ddlCompany;
        protected BaseUiMultiSelect ddlCategory;
        protected BaseUiMultiSelect ddlDepartment;
        protected BaseUiMultiSelect ddlSection;
        protected BaseUiMultiSelect ddlCostCentre;
        protected BaseUiMultiSelect ddlWorkGroup;
        protected BaseUiMultiSelect ddlEmployee;
        /// <summary>
        /// Item values E, N, D and H become IsPaySe, IsPaySn, IsPayD and IsPayH in GetParameter.
        /// </summary>
        protected BaseUiMultiSelect ddlPayType;
        protected BaseUiDialog UiDialogTransfer;
        protected BaseUiDialog UiDialogClear;
        protected Button btnTransfer;
        protected Button btnClear;
        /// <summary>
        /// InitControls presets these three boxes from the PP, LC and ET codes in
        /// TimeSheetToken.TransferOption.
        /// </summary>
        protected CheckBox cbUpdatePayPeriod;
        protected CheckBox cbRate;
        protected CheckBox cbIsExcludeTermination;
        protected DropDownList ddlPayCycle;
        /// <summary>
        /// The selected text is matched against QueryName in LstTransferQuery; the blank first item
        /// matches nothing.
        /// </summary>
        protected DropDownList ddlQuery;
        protected DropDownList ddlSearch;
        protected GridView gvTransfer;
        protected RadioButtonList rblOrderBy;

        /// <summary>
        /// The query list is loaded lazily: the first read on a page with no cached value asks the
        /// transfer manager, and later reads on postbacks return the copy kept in ViewState without
        /// another call.
        /// </summary>
        protected List<TransferItem> LstTransferQuery {
            get {
                if (ViewState["LstTransferQuery"] == null) {
                    // The manager's LoadDll result is cast to ITransferManager, the same way
                    // btnCalculate_Click gets its handler.
                    var transferHandler = (ITransferManager)new TransferManager(Credential).LoadDll();
                    var result = transferHandler.GetTransferQuerys();
                    ViewState["LstTransferQuery"] = result;
                }
                return (List<TransferItem>)ViewState["LstTransferQuery"];
            }
        }

        /// <summary>
        /// Builds the parameter from the controls as they are now, so calculate and transfer use
        /// whatever the user has on screen at click time. A blank date becomes DateTime.MinValue.
        /// If no employee is selected, the list's UnselectedValues are used instead. Each pay-type
        /// flag is a substring test on the posted value, so a posted "E,D" sets IsPaySe and IsPayD
        /// and leaves the other two false.
        /// </summary>
        private Parameter GetParameter() {
            var dateFrom = wdcDateFrom.Text.ToDateTimeNull();
            var dateTo = wdcDateTo.Text.ToDateTimeNull();
            var payPeriod = wdcPayPeriod.Text;
            // A value with a slash is parsed as a date and cut to year and month; a value already
            // in yyyyMM form passes through unchanged.
            if (payPeriod.Contains("/")) {
                payPeriod = payPeriod.ToDateTime().ToString("yyyyMM");
            }
            var querySql = string.Empty;
            // With no matching query, including the blank choice, QuerySql stays empty.
            var item = LstTransferQuery.FirstOrDefault(o => o.QueryName == ddlQuery.Text);
            if (item != null) {
                querySql = item.QuerySql;
            }

            return new Parameter() {
                ConnectionType = ConfigurationManager.AppSettings["ConnectionType"].Trim(),
                PayPeriod = payPeriod,
                PayCycle = ddlPayCycle.Text,
                DateFrom = !dateFrom.HasValue ? DateTime.MinValue : dateFrom.Value,
                DateTo = !dateTo.HasValue ? DateTime.MinValue : dateTo.Value,
                Company = Request[ddlCompany.UniqueID] ?? "",
                Department = Request[ddlDepartment.UniqueID] ?? "",
                Employee = !string.IsNullOrEmpty(ddlEmployee.Values) ? ddlEmployee.Values : ddlEmployee.UnselectedValues,
                Category = Request[ddlCategory.UniqueID] ?? "",
                Section = Request[ddlSection.UniqueID] ?? "",
                CostCentre = Request[ddlCostCentre.UniqueID] ?? "",
                WorkGroup = Request[ddlWorkGroup.UniqueID] ?? "",
                Query = ddlQuery.Text,
                QuerySql = querySql,
                Search = ddlSearch.Text,
                IsPayD = (Request[ddlPayType.UniqueID] ?? "").Contains("D"),
                IsPayH = (Request[ddlPayType.UniqueID] ?? "").Contains("H"),
                IsPaySe = (Request[ddlPayType.UniqueID] ?? "").Contains("E"),
                IsPaySn = (Request[ddlPayType.UniqueID] ?? "").Contains("N"),
                IsSplit = cbRate.Checked,
                IsUpdatePayPeriod = cbUpdatePayPeriod.Checked,
                IsExcludeTermination = cbIsExcludeTermination.Checked
            };
        }

        /// <summary>
        /// The employee list is rebuilt when the postback came from a company, category,
        /// department, section, cost centre, work group or date control, so its choices follow the
        /// filter that just changed. Binding the stored table again on each postback brings back
        /// the grid's generated columns and row checkboxes before btnTransfer_Click reads
        /// gvTransfer.Rows.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            if (!IsPostBack) {
                // Only the first request fills the lists and defaults; on postbacks their state is
                // left to ViewState.
                InitControls();
            } else if (Request.Params["__EVENTTARGET"] == ddlCompany.UniqueID
                || Request.Params["__EVENTTARGET"] == ddlCategory.UniqueID
                || Request.Params["__EVENTTARGET"] == ddlDepartment.UniqueID
                || Request.Params["__EVENTTARGET"] == ddlSection.UniqueID
                || Request.Params["__EVENTTARGET"] == ddlCostCentre.UniqueID
                || Request.Params["__EVENTTARGET"] == ddlWorkGroup.UniqueID
                || Request.Params["__EVENTTARGET"] == wdcDateFrom.UniqueID
                || Request.Params["__EVENTTARGET"] == wdcDateTo.UniqueID) {
                FillDdlEmployee(rblOrderBy.SelectedValue);
            }
            // The dialogs are bound to the buttons through a "#"-prefixed client id selector, set
            // on every request.
            UiDialogTransfer.TriggerBy = string.Format("#{0}", btnTransfer.ClientID);
            UiDialogClear.TriggerBy = string.Format("#{0}", btnClear.ClientID);

            // No calculation has been stored yet, so there is no grid to rebuild.
            if (ViewState["DataSource"] == null) {
                return;
            }
            var table = ViewState["DataSource"] as DataTable;
            BindData(ref table);
        }

        /// <summary>
        /// With no pay type ticked, the grid is emptied and nothing is calculated or stored.
        /// Otherwise it calculates, shows and stores the table, then counts the timesheet rows for
        /// the chosen employees and dates whose status is not approved, so the transfer dialog can
        /// warn about them.
        /// </summary>
        protected void btnCalculate_Click(object sender, EventArgs e) {
            var param = GetParameter();
            if (!(param.IsPayD || param.IsPayH || param.IsPaySe || param.IsPaySn)) {
                gvTransfer.DataSource = null;
                gvTransfer.DataBind();
                return;
            }
            var manager = new TransferManager(Credential);
            var handler = (ITransferManager)manager.LoadDll();
            var table = handler.Calculate(param);
            BindData(ref table);
            ViewState["DataSource"] = table;
            var timesheetManager = new TimeSheetManager(Credential);

            // This is the same employee fallback as GetParameter: with nothing selected, all
            // unselected employees are used.
            var inEmps = (!string.IsNullOrEmpty(ddlEmployee.Values) ? ddlEmployee.Values : ddlEmployee.UnselectedValues).Split(',').ToList();
            var timesheetDataView = timesheetManager.Get(new TimeSheetParam() {
                Query = {
                    InEmpNo = inEmps,
                    GreaterEqualDate = wdcDateFrom.Text.ToDateTimeNull(),
                    LesserEqualDate = wdcDateTo.Text.ToDateTimeNull()
                }
            }).AsDataView();
            // LIKE with % wildcards excludes any status that contains "Approve" anywhere, so a
            // value such as "Approved" is treated as approved as well.
            timesheetDataView.RowFilter = "STATUS NOT LIKE '%Approve%'";
            var notApprove = timesheetDataView.Count;
            // Groups the unapproved rows by trimmed employee number; an employee with three such
            // rows gives Count 3.
            var notApproveStaffs = timesheetDataView.ToTable().AsEnumerable().GroupBy(b => b.Field<string>("EMP_NO"))
                                                                             .Select(g => new { Count = g.Count(), EmpNo = g.Key.Trim() })
                                                                             .ToList();
            var notApproveMessage = "";

            // Only employees present in the calculated table get a warning line; both sides are
            // trimmed before they are compared.
            var lstEmp = table.AsEnumerable().Select(x => x.Field<string>("Emp No").ToTrim()).ToList();
            foreach (var emp in notApproveStaffs) {
                if (lstEmp.Contains(emp.EmpNo.ToTrim())) {
                    notApproveMessage += string.Format("<br/> {0} records not approved from emp {1}", emp.Count, emp.EmpNo);
                }
            }
            var message = "Transfer the records?" + notApproveMessage;
            // notApprove counts every unapproved row, including those of employees not in the
            // table, so the dialog text can be replaced even when no warning line was added. When
            // all rows are approved, the dialog content is not touched here.
            if (notApprove > 0) {
                UiDialogTransfer.HtmlContent = message;
            }
        }

        /// <summary>
        /// Copies each grid checkbox into column 0 of the stored table, transfers the table, and
        /// then writes an action log entry listing the ticked employees.
        /// </summary>
        protected void btnTransfer_Click(object sender, EventArgs e) {
            var table1 = ViewState["DataSource"] as DataTable;
            if (table1 == null) {
                MsgBox.Prompt(this, "Please calculate before transfer.");
                return;
            }
            var count = 0;
            // RowIndex is used as the table row index, which relies on the grid showing the
            // table's rows in the same order. The checkbox is looked up in Cells[0], so the "?"
            // column has to be the table's first column.
            foreach (GridViewRow row in gvTransfer.Rows) {
                var cbrow = row.Cells[0].FindControl("cbrow") as CheckBox;
                // The mark is stored as the string "1" or "0", which the employee filter below
                // compares against.
                table1.Rows[row.RowIndex][0] = cbrow.Checked ? "1" : "0";
                if (cbrow.Checked) {
                    count++;
                }
            }
            var param = GetParameter();
            var manager = new TransferManager(Credential);
            // The table is passed by ref, so the ticked employees are read from whatever table the
            // manager leaves in table1.
            manager.Transfer(param, ref table1, "EMP NO");
            // Audit is switched off on the shared credential before the action log is written, and
            // this method does not switch it back on.
            Credential.AuditOff = true;
            var lstEmp =
                table1.AsEnumerable()
                    .Where(row => row[0].ToTrim() == "1")
                    .Select(row => row["EMP NO"].ToString().Trim())
                    .ToList();
            if (lstEmp.Any()) {
                // Joined with "','" and no outer quotes: employees A and B give A','B.
                var selectedEmps = string.Join("','", lstEmp);
                var logDetails = new Dictionary<string, object>() {
                    {
                        "Employee", param.Employee
                    },{
                        "Selected Employee", selectedEmps
                    },{
                        "From Date", param.DateFrom
                    },{
                        "To Date", param.DateTo
                    },{
                        "Pay Period", param.PayPeriod
                    },{
                        "Pay Cycle", param.PayCycle
                    }
                };
                // Filters are logged only when they have a value; the keys above are always
                // written.
                if (!string.IsNullOrEmpty(param.Company)) logDetails.Add("Company", param.Company);
                if (!string.IsNullOrEmpty(param.Department)) logDetails.Add("Department", param.Department);
                if (!string.IsNullOrEmpty(param.Category)) logDetails.Add("Category", param.Category);
                if (!string.IsNullOrEmpty(param.Section)) logDetails.Add("Section", param.Section);
                if (!string.IsNullOrEmpty(param.CostCentre)) logDetails.Add("Cost Centre", param.CostCentre);
                if (!string.IsNullOrEmpty(param.WorkGroup)) logDetails.Add("Work Group", param.WorkGroup);
                if (!string.IsNullOrEmpty(param.Query)) logDetails.Add("Query", param.Query);
                if (!string.IsNullOrEmpty(param.Search)) logDetails.Add("Search", param.Search);
                // The raw posted pay-type value is logged, not the four flags.
                if (param.IsPayD || param.IsPayH || param.IsPaySe || param.IsPaySn) logDetails.Add("Pay Type", Request[ddlPayType.UniqueID]);
                // Written in a fixed order, for example "Update Pay Period:True,OT
                // L/C:False,Exclude Terminated Employee:False"; OT L/C is the cbRate box.
                if (param.IsSplit || param.IsUpdatePayPeriod || param.IsExcludeTermination) logDetails.Add("Transfer Options", string.Format("Update Pay Period:{0},OT L/C:{1},Exclude Terminated Employee:{2}", param.IsUpdatePayPeriod, param.IsSplit, param.IsExcludeTermination));
                var action = new Shared.Managers.ActionManager(Credential);
                action.Insert("Payroll Transfer", logDetails);
            }

            // The count is the number of boxes ticked before the transfer, not a figure returned
            // by the manager.
            MsgBox.Prompt(this, string.Format("{0} record(s) has been transferred.", count.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Adds a total row to a copy of the calculated table and sends it with a one-row HEADER
        /// table to the Excel report. The table held in ViewState is left without the total row.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e) {
            // Without a stored calculation the preview does nothing.
            var table = ViewState["DataSource"];
            if (table == null) {
                return;
            }

            // Add Total
            table = ((DataTable)table).Copy();
            ((DataTable)table).TableName = "DataSource";
            var row = ((DataTable)table).NewRow();
            // If Compute throws, the remaining columns stay empty and the partly filled row is
            // still added.
            try {
                foreach (DataColumn column in ((DataTable)table).Columns) {
                    // Non-string columns get their column sum. A string column whose caption
                    // starts with "emp no", in any letter case, gets "Total", and other string
                    // columns stay empty.
                    if (column.DataType.Name != "String") {
                        row[column.Caption] = ((DataTable)table).Compute(string.Format("Sum([{0}])", column.Caption), "");
                    } else if (column.Caption.ToLower().IndexOf("emp no", StringComparison.Ordinal) == 0) {
                        row[column.Caption] = "Total";
                    }
                }
            } catch (Exception) {
            }
            ((DataTable)table).Rows.Add(row);

            // The default template is used unless the selected query has a non-empty
            // ReportTemplate.
            var template = "PayrollTransfer.xls";
            var item = LstTransferQuery.FirstOrDefault(o => o.QueryName == ddlQuery.Text);
            if (item != null && !string.IsNullOrEmpty(item.ReportTemplate)) {
                template = item.ReportTemplate;
            }

            var data = new DataSet();
            data.Tables.Add(((DataTable)table).Copy());

            // A single-row table that repeats the selections for the report header, with typed
            // columns for the dates and the three option flags.
            var headTable = new DataTable("HEADER");
            headTable.Columns.Add("COMPANY_NAME");
            headTable.Columns.Add("PAY_PERIOD");
            headTable.Columns.Add("PAY_CYCLE");
            headTable.Columns.Add(new DataColumn {
                ColumnName = "DATE_FROM",
                DataType = typeof(DateTime)
            });
            headTable.Columns.Add(new DataColumn {
                ColumnName = "DATE_TO",
                DataType = typeof(DateTime)
            });
            headTable.Columns.Add("QUERY");
            headTable.Columns.Add(new DataColumn {
                ColumnName = "UPDATE_PAY_PERIOD",
                DataType = typeof(bool)
            });
            headTable.Columns.Add(new DataColumn {
                ColumnName = "OT_LC",
                DataType = typeof(bool)
            });
            headTable.Columns.Add(new DataColumn {
                ColumnName = "EXCLUDE_TERMINATE_STAFF",
                DataType = typeof(bool)
            });
            headTable.Columns.Add("COMPANY");
            headTable.Columns.Add("CATEGORY");
            headTable.Columns.Add("DEPARTMENT");
            headTable.Columns.Add("SECTION");
            headTable.Columns.Add("COST_CENTRE");
            headTable.Columns.Add("WORKGROUP");
            headTable.Columns.Add("EMPLOYEE");
            headTable.Columns.Add("PAY_TYPE");
            headTable.Columns.Add(new DataColumn {
                ColumnName = "PRINT_DATETIME",
                DataType = typeof(DateTime)
            });

            // Same pay period normalisation as GetParameter.
            var payPeriod = wdcPayPeriod.Text;
            if (payPeriod.Contains("/")) {
                payPeriod = payPeriod.ToDateTime().ToString("yyyyMM");
            }
            var headRow = headTable.NewRow();
            headRow["COMPANY_NAME"] = Credential.Company;
            headRow["PAY_PERIOD"] = payPeriod;
            headRow["PAY_CYCLE"] = ddlPayCycle.Text;
            // A blank date yields null, which DataRow does not accept, so it is written as
            // DBNull.
            headRow["DATE_FROM"] = (object)wdcDateFrom.Text.ToDateTimeNull() ?? DBNull.Value;
            headRow["DATE_TO"] = (object)wdcDateTo.Text.ToDateTimeNull() ?? DBNull.Value;
            headRow["QUERY"] = ddlQuery.Text;
            headRow["UPDATE_PAY_PERIOD"] = cbUpdatePayPeriod.Checked;
            headRow["OT_LC"] = cbRate.Checked;
            headRow["EXCLUDE_TERMINATE_STAFF"] = cbIsExcludeTermination.Checked;
            headRow["COMPANY"] = Request[ddlCompany.UniqueID];
            headRow["CATEGORY"] = Request[ddlCategory.UniqueID];
            headRow["DEPARTMENT"] = Request[ddlDepartment.UniqueID];
            headRow["SECTION"] = Request[ddlSection.UniqueID];
            headRow["COST_CENTRE"] = Request[ddlCostCentre.UniqueID];
            headRow["WORKGROUP"] = Request[ddlWorkGroup.UniqueID];
            // Uses the same employee fallback as GetParameter, so the header shows the list that
            // was actually used.
            headRow["EMPLOYEE"] = (!string.IsNullOrEmpty(ddlEmployee.Values) ? ddlEmployee.Values : ddlEmployee.UnselectedValues);
            headRow["PAY_TYPE"] = Request[ddlPayType.UniqueID];
            // Local server time at the moment of preview.
            headRow["PRINT_DATETIME"] = DateTime.Now;
            headTable.Rows.Add(headRow);

            data.Tables.Add(headTable.Copy());

            var reportParam = new BaseReportParam {
                ReportId = -1,
                ReportName = "PayrollTransfer",
                Template = template,
                ReportFormat = ReportFormat.XLS,
                Data = data
            };
            var provider = new BaseWebReportProvider {
                Credential = Credential,
                Token = TimeSheetToken
            };
            provider.Generate(reportParam);
        }

        /// <summary>
        /// Clears under the current user's LoginId when the transfer method is "PayrollLogin", and
        /// under the fixed name "TIMES" otherwise. The confirmation is shown after the call
        /// returns, and the stored calculation is left as it is.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e) {
            var transferLogin = TimeSheetToken.TransferMethod == "PayrollLogin" ? Credential.LoginId : "TIMES";
            var manager = new TransferManager(Credential);
            manager.ClearTableRef(string.Empty, transferLogin);
            MsgBox.Prompt(this, "Record has been deleted.");
        }

        /// <summary>
        /// Rebuilds the employee list so its text follows the new order (number first or name
        /// first).
        /// </summary>
        protected void rblOrderBy_SelectedIndexChanged(object sender, EventArgs e) {
            FillDdlEmployee(rblOrderBy.SelectedValue);
        }

        #region Method
        /// <summary>
        /// Runs on the first request only. The date range starts from the page's DateFrom/DateTo
        /// or, without them, the first and last day of the sign-in month. StartDate and EndDate
        /// from the request keys then override it, and a Period key (four year digits, then two
        /// month digits) overrides both with that whole month.
        /// </summary>
        public void InitControls() {
            btnClear.Visible = TimeSheetToken.ClearCache.Contains("transfer");
            cbUpdatePayPeriod.Checked = TimeSheetToken.TransferOption.Contains("PP");
            cbRate.Checked = TimeSheetToken.TransferOption.Contains("LC");
            cbIsExcludeTermination.Checked = TimeSheetToken.TransferOption.Contains("ET");

            // SignInToken year and month must form a valid date here, or the DateTime constructor
            // throws.
            var year = Extensions.ToInt(SignInToken.Year);
            var month = Extensions.ToInt(SignInToken.Month);
            var timesheetFrom = new DateTime(year, month, 1);
            var dateFrom = DateFrom ?? timesheetFrom;
            var dateTo = DateTo ?? DateUtil.GetMonthLastDate(timesheetFrom);

            var startDate = RequestKeys["StartDate"];
            var endDate = RequestKeys["EndDate"];
            var period = RequestKeys["Period"];

            if (!string.IsNullOrEmpty(startDate)) {
                dateFrom = startDate.ToDateTime();
            }
            if (!string.IsNullOrEmpty(endDate)) {
                dateTo = endDate.ToDateTime();
            }
            if (!string.IsNullOrEmpty(period)) {
                year = period.Substring(0, 4).ToInt();
                month = period.Substring(4, 2).ToInt();
                dateFrom = new DateTime(year, month, 1);
                dateTo = DateUtil.GetMonthLastDate(dateFrom);
            }

            // The pay period defaults to the current month, whatever date range was chosen.
            wdcPayPeriod.Text = DateTime.Now.ToString("yyyyMM");
            wdcDateFrom.Text = dateFrom.ToString("dd/MM/yyyy");
            wdcDateTo.Text = dateTo.ToString("dd/MM/yyyy");

            // One code query fetches all six categories, ordered by category then code; the rows
            // are then split per category, and each list entry shows "Desc [Code]" with Code as
            // its value.
            var categorys = new List<string>() {
                "COM", "DEP", "CAT", "SEC", "CST", "WGP"
            };

            var codeHandler = new Shared.Handlers.CodeHandler(Credential);

            var codeTable = codeHandler.Get(new CodeParam() {
                Query = { InCategory = categorys },
                OrderBy = CodeParam.OrderBys.Category | CodeParam.OrderBys.Code
            });
            var drcom = codeTable.Select("CATEGORY='COM'");
            var drdep = codeTable.Select("CATEGORY='DEP'");
            var drcat = codeTable.Select("CATEGORY='CAT'");
            var drsec = codeTable.Select("CATEGORY='SEC'");
            var drcst = codeTable.Select("CATEGORY='CST'");
            var drwgp = codeTable.Select("CATEGORY='WGP'");

            foreach (var item in (from DataRow dr in drcom
                                  select new ListItem()
                                  {
                                      Value = dr["Code"].ToTrim(),
                                          Text = dr["Desc"].ToTrim() + " [" + dr["Code"].ToTrim() + "]"
                                  })) {
                ddlCompany.Items.Add(item);
            }
            foreach (var item in (from DataRow dr in drdep
                                  select new ListItem {
                                      Value = dr["Code"].ToTrim(),
                                          Text = dr["Desc"].ToTrim()+" ["+dr["Code"].ToTrim()+"]"
                                  })) {
                ddlDepartment.Items.Add(item);
            }
            foreach (var item in (from DataRow dr in drcat
                                  select new ListItem {
                                      Value = dr["Code"].ToTrim(),
                                          Text = dr["Desc"].ToTrim() + " [" + dr["Code"].ToTrim() + "]"
                                  })) {
                ddlCategory.Items.Add(item);
            }
            foreach (var item in (from DataRow dr in drsec
                                  select new ListItem {
                                      Value = dr["Code"].ToTrim(),
                                          Text = dr["Desc"].ToTrim() + " [" + dr["Code"].ToTrim() + "]"
                                  })) {
                ddlSection.Items.Add(item);
            }
            foreach (var item in (from DataRow dr in drcst
                                  select new ListItem {
                                      Value = dr["Code"].ToTrim(),
                                          Text = dr["Desc"].ToTrim() + " [" + dr["Code"].ToTrim() + "]"
                                  })) {
                ddlCostCentre.Items.Add(item);
            }
            foreach (var item in (from DataRow dr in drwgp
                                  select new ListItem {
                                      Value = dr["Code"].ToTrim(),
                                          Text = dr["Desc"].ToTrim() + " [" + dr["Code"].ToTrim() + "]"
                                  })) {
                ddlWorkGroup.Items.Add(item);
            }

            // The search list uses a separate employee query filtered by the credential's
            // termination date, not by the page filters that FillDdlEmployee applies.
            var empHandler = new EmpHandler(Credential);
            var empTable = empHandler.Get(new Shared.Params.EmpParam() { Query = { TerminationDate = Credential.TerminatedDate } });
            // The order-by list must already have a selected value, because FillDdlEmployee parses
            // it as an enum name.
            FillDdlEmployee(rblOrderBy.SelectedValue);

            // Employee Search
            ddlSearch.DataSource = empTable;
            ddlSearch.DataBind();
            // The blank first entry means no search.
            ddlSearch.Items.Insert(0, "");

            // Pay Type
            ddlPayType.Items.Add(new ListItem() { Value = "E", Text = "SE", Selected = true });
            ddlPayType.Items.Add(new ListItem() { Value = "N", Text = "SN", Selected = true });
            ddlPayType.Items.Add(new ListItem() { Value = "D", Text = "D*", Selected = true });
            ddlPayType.Items.Add(new ListItem() { Value = "H", Text = "H*", Selected = true });

            // Pay Cycle
            ddlPayCycle.DataSource = TimeSheetToken.TransferCycle.Split(',');
            ddlPayCycle.DataBind();

            ddlQuery.DataSource = LstTransferQuery;
            ddlQuery.DataBind();
            // The blank first entry means no query, which leaves QuerySql empty in GetParameter.
            ddlQuery.Items.Insert(0, "");
        }

        /// <summary>
        /// orderBy must be a member name of EmpParam.OrderBys, or Enum.Parse throws. Only filters
        /// with a selection restrict the query, so with none selected every employee the role
        /// allows is listed. Text is "No [Name] [Group]" for EmpNo order and "Name [No] [Group]"
        /// otherwise.
        /// </summary>
        private void FillDdlEmployee(string orderBy) {
            var empParam = new TimeSheet.Params.EmpParam {
                OrderBy = (Shared.Params.EmpParam.OrderBys)Enum.Parse(typeof(Shared.Params.EmpParam.OrderBys), orderBy),
                Field = Shared.Params.EmpParam.Fields.EmpNo
            };
            if (!string.IsNullOrEmpty(ddlCompany.Values)) {
                empParam.Query.InCompany = ddlCompany.Values.Split(',').ToList();
            }
            if (!string.IsNullOrEmpty(ddlCategory.Values)) {
                empParam.Query.InCategory = ddlCategory.Values.Split(',').ToList();
            }
            if (!string.IsNullOrEmpty(ddlDepartment.Values)) {
                empParam.Query.InDepartment = ddlDepartment.Values.Split(',').ToList();
            }
            if (!string.IsNullOrEmpty(ddlSection.Values)) {
                empParam.Query.InSection = ddlSection.Values.Split(',').ToList();
            }
            if (!string.IsNullOrEmpty(ddlCostCentre.Values)) {
                empParam.Query.InCostCentre = ddlCostCentre.Values.Split(',').ToList();
            }
            if (!string.IsNullOrEmpty(ddlWorkGroup.Values)) {
                empParam.Query.InWorkGroups = ddlWorkGroup.Values.Split(',').ToList();
            }
            // When the role has a timesheet query code, its expression is wrapped in parentheses
            // and applied as a sub-query for the current user, limiting which employees appear.
            var subQueryCode = TimeSheetToken.Role.GetRoleQueryCode(Credential.Role, "timesheet");
            if (!string.IsNullOrEmpty(subQueryCode)) {
                empParam.Base.FlowType = "timesheet";
                empParam.Base.EmpNo = Credential.UserId;
                empParam.Base.SubQuery = "(" + new Shared.Managers.QueryManager(Credential).GetExpression(subQueryCode) + ")";
            }

            // The termination cutoff is the From date, or the first day of the sign-in month when
            // From is blank.
            var dateTo = wdcDateFrom.Text.ToDateTimeNull();
            empParam.Query.TerminationDate = dateTo ?? new DateTime(SignInToken.Year.ToInt(), SignInToken.Month.ToInt(), 1);
            var handler = new EmpHandler(Credential);
            var table = handler.Get(empParam);

            // The list is cleared first so that repeated postbacks do not add the same employees
            // twice.
            ddlEmployee.Items.Clear();
            foreach (DataRow row in table.Rows) {
                string desc;
                if (orderBy == "EmpNo") {
                    desc = (row["EMP_NO"].ToTrim() + " [" + row["EMP_NAME"].ToTrim() + "] [" + row["WORKGROUP"].ToTrim() + "]");
                } else {
                    desc = (row["EMP_NAME"].ToTrim() + " [" + row["EMP_NO"].ToTrim() + "] [" + row["WORKGROUP"].ToTrim() + "]");
                }
                ddlEmployee.Items.Add(new ListItem {
                    Value = row["EMP_NO"].ToTrim(),
                    Text = desc
                });
            }
        }

        /// <summary>
        /// Rebuilds the grid columns on every call. A column whose name contains "?" becomes the
        /// "cbrow" checkbox column, with a select-all box in its header that calls the client
        /// CheckAllInDataGrid. Non-string columns are shown right-aligned with two decimals, so
        /// 1234.5 appears as 1,234.50 under the current culture's separators. The first column's
        /// width is set to 1%.
        /// </summary>
        private void BindData(ref DataTable table) {
            gvTransfer.Columns.Clear();
            foreach (DataColumn column in table.Columns) {
                if (column.ColumnName.Contains("?")) {
                    var cbFieldColumn = new TemplateField() {
                        ItemTemplate = new GvEditCheckBoxTemplate("cbrow", column.ColumnName),
                        HeaderText = "<input type='checkbox' id='cbSelectAll' onclick='CheckAllInDataGrid(\"cbrow\",this.checked)' />" + column.ColumnName
                    };
                    gvTransfer.Columns.Add(cbFieldColumn);
                } else {
                    var columnField = new BoundField() {
                        DataField = column.ColumnName,
                        HeaderText = column.ColumnName
                    };
                    if (column.DataType.Name != "String") {
                        columnField.DataFormatString = "{0:N2}";
                        columnField.ItemStyle.HorizontalAlign = HorizontalAlign.Right;
                    } else {
                        columnField.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
                    }
                    gvTransfer.Columns.Add(columnField);
                }
            }
            gvTransfer.DataSource = table;
            gvTransfer.DataBind();
            gvTransfer.Columns[0].ItemStyle.Width = Unit.Percentage(1);
        }
        #endregion
    }
}
