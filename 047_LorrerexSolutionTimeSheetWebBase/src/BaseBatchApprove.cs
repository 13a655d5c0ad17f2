/*
 * Shows a grid of employee timesheet rows for a date range and lets the user tick employees and
 * approve, reject or reset their statuses in bulk. Page_Init sets up the grouping control, and
 * Page_Load fills the default dates and status options on the first request. BindData then runs on
 * every request: it rebuilds the grid columns from Layout and rebinds the data. Each button checks
 * the ticked rows (read through SelectedEmployees) and the locked dates, updates the timesheet,
 * sum sheet and weekly sheet stores, shows one message and rebinds. The two date pickers and the
 * ticked grid rows are the state that every step shares.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Web.Misc.MsgBoxs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    public class BaseBatchApprove : Lorrerex.Solution.TimeSheet.Web.Base.Core.BasePage
    {
        /// <summary>
        /// Rebuilt by InitGrid on every bind. Every data row must hold a CHKSELECT checkbox and an
        /// EMP_NO label, because SelectedEmployees and BindData cast both without a null check.
        /// </summary>
        protected BaseCustomGridView gv;
        protected BaseUiDatePicker dpStartDate;
        protected BaseUiDatePicker dpEndDate;
        protected BaseUiMultiSelect uimsStatus;
        protected Button btnReset;
        protected DropDownList ddlQuery;
        protected HtmlGenericControl liStatus;
        protected HtmlGenericControl liQuery;
        protected HtmlGenericControl liOptions;
        protected CheckBox chkOdd;
        protected CheckBox chkLeave;
        protected CheckBox chkOff;
        /// <summary>
        /// Read only by Layout. While it is null or has no rows, Layout fetches a new table on each
        /// access instead of returning it.
        /// </summary>
        private DataTable _layout;
        /// <summary>
        /// Recomputed on every read from the grid's current rows, so it reflects what is ticked
        /// when it is read. It returns the trimmed EMP_NO text of the ticked rows in grid order, or
        /// an empty list when nothing is ticked. A row missing either control throws.
        /// </summary>
        protected List<string> SelectedEmployees
        {
            get
            {
                return gv.Rows.Cast<GridViewRow>()
                    .Select(gvr => new
                    {
                        gvr,
                        chkSelect = (CheckBox)gvr.FindControl("CHKSELECT")
                    })
                    .Select(b => new
                    {
                        b,
                        empNo = ((Label)b.gvr.FindControl("EMP_NO")).Text
                    })
                    .Where(b => b.b.chkSelect.Checked)
                    .Select(b => b.empNo.ToTrim())
                    .ToList();
            }
        }

        /// <summary>
        /// Column definitions for the grid, fetched for the "timesheetInBatchApprove" layout and
        /// the current role. InitGrid and GetColumnIndex read the VISIBLE, DISPLAY_NAME,
        /// FIELD_NAME, WIDTH, RESPONSIVE and SORT_NO columns of each row.
        /// </summary>
        protected DataTable Layout
        {
            get
            {
                if (_layout == null || _layout.Rows.Count <= 0)
                {
                    return new LayoutHandler(Credential).Get("", "", "", "timesheetInBatchApprove", Credential.Role);
                }
                else
                {
                    return _layout;
                }
            }
        }

        /// <summary>
        /// Returns the first ddlGrouping row client ID that contains "tblMapGroup_0", or null when
        /// there is none. The match is by substring, so the first ID that contains the text wins.
        /// </summary>
        protected string ddlGrouping1
        {
            get
            {
                foreach (var row in ddlGrouping.AllRowsClientID.ToArray())
                {
                    if (row.Contains("tblMapGroup_0"))
                    {
                        return row;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as ddlGrouping1, for the first ID that contains "tblMapGroup_1".
        /// </summary>
        protected string ddlGrouping2
        {
            get
            {
                foreach (var row in ddlGrouping.AllRowsClientID.ToArray())
                {
                    if (row.Contains("tblMapGroup_1"))
                    {
                        return row;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Same lookup as ddlGrouping1, for the first ID that contains "tblMapGroup_2".
        /// </summary>
        protected string ddlGrouping3
        {
            get
            {
                foreach (var row in ddlGrouping.AllRowsClientID.ToArray())
                {
                    if (row.Contains("tblMapGroup_2"))
                    {
                        return row;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Configures the grouping control during Init, before Page_Load calls IsPostBackGrouping
        /// and BindEmpLookUp on it. Its module token, flow type, grouping setting for
        /// "batchApprove" and the "WGP" category are all set before GetEmpSearch runs.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("batchApprove", "");
            ddlGrouping.EmpCodeCategory = "WGP";
            GetEmpSearch(ddlGrouping, "batchApprove", false);
        }

        /// <summary>
        /// On the first request, sets the default date range and the status options once. On a
        /// postback raised by the grouping control, it refreshes the employee lookup instead.
        /// BindData runs on every request, before any button click handler in the page lifecycle,
        /// and the handlers rebind again after they update.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                InitControls();
                FillDdlStatus();
            }
            else if (ddlGrouping.IsPostBackGrouping())
            {
                ddlGrouping.BindEmpLookUp();
            }

            BindData();
        }

        /// <summary>
        /// Runs only for data rows. The empty last column added by InitGrid gets a "View Details"
        /// link button, whose target BindData sets afterwards. Any IMAGEBTN link becomes an icon
        /// whose client click returns false, so it never posts back.
        /// </summary>
        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (e.Row.FindControl("btnDetails") == null)
                {
                    LinkButton customButton = new LinkButton() { Text = "View Details", ID = "btnDetails" };
                    // The cell is cleared first so the new button is the only control in it. The
                    // column index must match the empty column that InitGrid adds last.
                    e.Row.Cells[gv.Columns.Count - 1].Controls.Clear();
                    e.Row.Cells[gv.Columns.Count - 1].Controls.Add(customButton);
                }

                LinkButton c = (LinkButton)e.Row.FindControl("IMAGEBTN");
                if (c != null)
                {
                    c.CssClass = "btn-icon";
                    c.Text = "<i class='fa fa-info-circle'></i>";
                    c.OnClientClick = "return false;";
                }
            }
        }

        /// <summary>
        /// Rebinds with the current dates and filters. Page_Load has already bound once in this
        /// request, so the grid is bound twice.
        /// </summary>
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Stops before any update if the selection or the locked dates fail. UpdateStatus returns
        /// the timesheet, sum sheet and weekly sheet results, and a negative value means that store
        /// failed. The results are checked in that order, and the first failure shows its message
        /// and skips the rebind. All three updates have already been attempted by then.
        /// </summary>
        protected void btnApprove_Click(object sender, EventArgs e)
        {
            if (!ValidateData("approve"))
            {
                return;
            }

            var result = UpdateStatus("Approved");
            if (result.Item1 < 0)
            {
                MsgBox.Prompt(this, "Fail to update record.");
                return;
            }
            if (result.Item2 < 0)
            {
                MsgBox.Prompt(this, string.Format("{0} ({1})", "Fail to update record.", "Split Shift"));
                return;
            }
            if (result.Item3 < 0)
            {
                MsgBox.Prompt(this, string.Format("{0} ({1})", "Fail to update record.", "Weekly Shift"));
                return;
            }

            MsgBox.Prompt(this, "Record has been updated.");

            BindData();
        }

        /// <summary>
        /// Same flow as approve with the "Rejected" status. Only the first two results are checked
        /// before the success message.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            if (!ValidateData("reject"))
            {
                return;
            }

            var result = UpdateStatus("Rejected");
            if (result.Item1 < 0)
            {
                MsgBox.Prompt(this, "Fail to update record.");
                return;
            }
            if (result.Item2 < 0)
            {
                MsgBox.Prompt(this, string.Format("{0} ({1})", "Fail to update record.", "Split Shift"));
                return;
            }

            MsgBox.Prompt(this, "Record has been updated.");

            BindData();
        }

        /// <summary>
        /// Clears the status on all three stores for the ticked employees and the picked range.
        /// Unlike UpdateStatus, it takes the same path for every role and writes no action entries.
        /// All three handlers run before any result is checked, so a failure message does not mean
        /// the other stores were left untouched.
        /// </summary>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            if (!ValidateData("reset"))
            {
                return;
            }

            // The empty Status is the value passed with the timesheet parameters to
            // UpdateStatusToBlank.
            TimeSheetEntity entity = new TimeSheetEntity()
            {
                Status = "",
            };

            // The leave, odd and off checkboxes and the query code apply only to the timesheet
            // parameters. The sum sheet and weekly sheet parameters carry only the employees and
            // the date range.
            TimeSheetParam tsPrm = new TimeSheetParam()
            {
                Query =
                {
                    IsLeave = chkLeave.Checked,
                    IsOdd = chkOdd.Checked,
                    IsOff = chkOff.Checked,
                    InEmpNo = SelectedEmployees,
                    GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                    LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                    QueryCode = ddlQuery.Text,
                },
            };

            SumSheetParam ssPrm = new SumSheetParam()
            {
                Query =
                {
                    InEmpNo = SelectedEmployees,
                    GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                    LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                },
            };

            WeeklySheetParam wsPrm = new WeeklySheetParam()
            {
                Query =
                {
                    InEmpNo = SelectedEmployees,
                    GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                    LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                },
            };

            int resultTs = new TimeSheetHandler(Credential).UpdateStatusToBlank(entity, tsPrm);
            int resultSs = new SumSheetHandler(Credential).UpdateStatusToBlank(ssPrm);
            int resultWs = new WeeklySheetHandler(Credential).UpdateStatusToBlank(wsPrm);
            if (resultTs < 0)
            {
                MsgBox.Prompt(this, "Fail to update record.");
                return;
            }
            if (resultSs < 0)
            {
                MsgBox.Prompt(this, string.Format("{0} ({1})", "Fail to update record.", "Split Shift"));
                return;
            }
            if (resultWs < 0)
            {
                MsgBox.Prompt(this, string.Format("{0} ({1})", "Fail to update record.", "Weekly Shift"));
                return;
            }

            MsgBox.Prompt(this, "Record has been updated.");

            BindData();
        }

        /// <summary>
        /// The default range is the whole calendar month given by the sign-in token's year and
        /// month. For month 2, that is day 1 through the last day returned by GetMonthLastDate (28
        /// or 29). DateFrom and DateTo override the defaults when they are not null, and both are
        /// written as dd/MM/yyyy.
        /// </summary>
        private void InitControls()
        {
            int year = SignInToken.Year.ToInt();
            int month = SignInToken.Month.ToInt();
            DateTime dateFromDefault = new DateTime(year, month, 1);
            DateTime dateToDefault = Lorrerex.Misc.Utils.DateUtil.GetMonthLastDate(dateFromDefault);

            dpStartDate.Text = (DateFrom ?? dateFromDefault).ToString("dd/MM/yyyy");
            dpEndDate.Text = (DateTo ?? dateToDefault).ToString("dd/MM/yyyy");

            // Only the "hr" role sees the query and options sections. The reset button also needs
            // ShowBtnReset set to "1".
            if (Credential.Role == "hr")
            {
                liQuery.Visible = true;
                liOptions.Visible = true;
                btnReset.Visible = TimeSheetToken.ShowBtnReset == "1";

                var transferManager = new TransferManager(Credential);
                List<TransferItem> queryItems = transferManager.GetTransferQuerys();
                ddlQuery.DataSource = queryItems;
                ddlQuery.DataBind();
                // The blank entry at index 0 keeps ddlQuery.Text empty until the user picks a
                // query, and BindData and UpdateStatus pass that text on as the query code.
                ddlQuery.Items.Insert(0, "");

                // Preselects the first employee option in the grouping control when there is at
                // least one.
                if (ddlGrouping.BaseEmployeeMultiSelect.Items.Count > 0)
                {
                    ddlGrouping.BaseEmployeeMultiSelect.Items[0].Selected = true;
                }
            }
        }

        /// <summary>
        /// Clears and rebuilds every column from Layout on each bind. When Layout has no rows, the
        /// grid has no columns at all. Columns are ordered by SORT_NO through the SortedDictionary,
        /// and the checkbox column takes key 0. A visible layout row with SORT_NO 0, or two rows
        /// with the same SORT_NO, makes Add throw ArgumentException.
        /// </summary>
        private void InitGrid()
        {
            gv.Columns.Clear();

            if (Layout.Rows.Count > 0)
            {
                SortedDictionary<int, DataControlField> dcfGroup = new SortedDictionary<int, DataControlField>();

                // Setup select check box column
                TemplateField dcfSelect = new TemplateField();
                dcfSelect.ItemTemplate = new GvCheckBoxTemplate("CHKSELECT");
                dcfSelect.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                dcfSelect.HeaderTemplate = new GvCheckBoxHeader();
                dcfSelect.HeaderStyle.HorizontalAlign = HorizontalAlign.Center;
                dcfGroup.Add(0, dcfSelect);

                for (int i = 0; i < Layout.Rows.Count; i++)
                {
                    // Only rows whose VISIBLE trims to exactly "1" become columns.
                    if (Layout.Rows[i]["VISIBLE"].ToTrim() != "1")
                    {
                        continue;
                    }

                    string columnName = Layout.Rows[i]["DISPLAY_NAME"].ToTrim();
                    string dataField = Layout.Rows[i]["FIELD_NAME"].ToTrim().ToUpper();
                    string value = Layout.Rows[i]["FIELD_NAME"].ToTrim();
                    int? width = Layout.Rows[i]["WIDTH"].ToIntNull();

                    // Aggregate fields take the text after the last "AS" as the bound name. For
                    // example, "SUM(HOURS) AS TOTAL" splits into "SUM(HOURS) " and " TOTAL",
                    // giving "TOTAL". The split runs on the upper-cased text and is
                    // case-sensitive.
                    if (dataField.Contains("SUM") || dataField.Contains("COUNT"))
                    {
                        var title = dataField.Split(new string[] { "AS" }, StringSplitOptions.None);
                        value = title[title.Length - 1].ToTrim();
                    }
                    else if (dataField.Contains("E."))
                    {
                        value = dataField.Split('.')[1].ToTrim();
                    }

                    // The variable is reused for each new column. The checkbox column is already
                    // stored in dcfGroup, so it is not lost.
                    dcfSelect = new TemplateField();

                    if (width.HasValue)
                    {
                        dcfSelect.ControlStyle.Width = width.ToInt();
                    }

                    // "$IMAGEBTN" becomes a link-button column whose control ID is the field name
                    // without "$" ("IMAGEBTN"), which is the ID that gv_RowDataBound looks for.
                    // This column gets no header template.
                    if (value.ToUpper() == "$IMAGEBTN")
                    {
                        dcfSelect.ItemTemplate = new GvLinkButtonTemplate(dataField.Replace("$", ""), "", false);
                        dcfSelect.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                    }
                    else
                    {
                        dcfSelect.HeaderTemplate = new GvHeaderTemplate(value, columnName, Layout.Rows[i]["RESPONSIVE"].ToTrim());
                        dcfSelect.ItemTemplate = new GvItemTemplate(value);
                    }

                    // SORT_NO decides the column position, and the key must be unique and
                    // different from 0.
                    dcfGroup.Add(Layout.Rows[i]["SORT_NO"].ToInt(), dcfSelect);
                }

                foreach (DataControlField dcf in dcfGroup.Values)
                {
                    gv.Columns.Add(dcf);
                }

                // Add button detail.
                dcfSelect = new TemplateField();
                dcfSelect.HeaderStyle.CssClass = "cursor";
                dcfSelect.ItemStyle.Width = 110;
                dcfSelect.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gv.Columns.Add(dcfSelect);
            }
        }

        /// <summary>
        /// Runs only when BatchApprStatus is "1". If a StatusFilter is set and StatusFilterPage
        /// names "batchApprove", the options come from the comma-separated filter, minus "ALL".
        /// Otherwise they are the B, P, A and R approval texts. The "ALL" test runs on the
        /// untrimmed piece, so " All" after a comma and space is kept, as "All".
        /// </summary>
        private void FillDdlStatus()
        {
            if (TimeSheetToken.BatchApprStatus == "1")
            {
                if (!string.IsNullOrEmpty(TimeSheetToken.StatusFilter) && TimeSheetToken.StatusFilterPage.Contains("batchApprove"))
                {
                    string[] statusFilter = TimeSheetToken.StatusFilter.Split(',');
                    foreach (string status in statusFilter)
                    {
                        if (status.ToUpper() != "ALL")
                        {
                            uimsStatus.Items.Add(status.ToTrim());
                        }
                    }
                }
                else
                {
                    uimsStatus.Items.Add(Lorrerex.Solution.Shared.Resource.ApprovalStatusText["B"]);
                    uimsStatus.Items.Add(Lorrerex.Solution.Shared.Resource.ApprovalStatusText["P"]);
                    uimsStatus.Items.Add(Lorrerex.Solution.Shared.Resource.ApprovalStatusText["A"]);
                    uimsStatus.Items.Add(Lorrerex.Solution.Shared.Resource.ApprovalStatusText["R"]);
                }

                liStatus.Visible = true;
            }
        }

        /// <summary>
        /// The query covers the picker dates, parsed with ToDateTime rather than the nullable form.
        /// Route "1" limits rows to route status "P". Any other route filters by Employees,
        /// MapFieldGrouping and the chosen query code. InitGrid runs before binding so the columns
        /// match Layout. The data is sorted by EMP_NO, so the table must contain that column or the
        /// DataView throws.
        /// </summary>
        private void BindData()
        {
            QueryItem queryItem = new QueryItem()
            {
                Emp = new EmpItem()
                {
                    CustomField = ",0 AS EXPR"
                },
                StartDate = dpStartDate.Text.ToDateTime(),
                EndDate = dpEndDate.Text.ToDateTime(),
                DataType = "timesheetInBatchApprove",
            };

            if (TimeSheetToken.Route == "1") // Supervisor Inbox
            {
                queryItem.Route = new RouteItem()
                {
                    Status = "P"
                };
            }
            else
            {
                queryItem.Employees = string.Join(",", Employees);
                queryItem.MapFieldGrouping = MapFieldGrouping;
                queryItem.QueryCode = ddlQuery.Text;
            }

            var tsManager = new TimeSheetManager(Credential, TimeSheetToken);

            DataTable dt = tsManager.Get(queryItem);
            // When weekly shifts are on, weekly rows are merged into dt by wsManager.Merge, and
            // the grid shows that combined table.
            if (TimeSheetToken.WeeklyShift == "1")
            {
                var wsManager = new WeeklySheetManager(Credential);
                DataTable dtWeekly = wsManager.Get(queryItem);
                wsManager.Merge(dt, dtWeekly);
            }

            InitGrid();

            DataView dv = new DataView(dt)
            {
                Sort = "EMP_NO"
            };
            gv.DataSource = dv;
            gv.DataBind();

            // Each row's details link carries "EmpNo=…&StartDate=…&EndDate=…" with the picker text
            // as typed. The string is encrypted with EncryptUtil.AesEncrypt and appended to
            // /{solution}/TimeSheet/BatchDetails.aspx. The link opens through OpenDetailDialog on
            // the client, so the button itself does not post back.
            if (gv.Rows.Count > 0)
            {
                foreach (GridViewRow gvr in gv.Rows)
                {
                    LinkButton button = gvr.FindControl("btnDetails") as LinkButton;
                    string empNo = ((Label)gvr.FindControl("EMP_NO")).Text.ToTrim();
                    string queryString = "EmpNo=" + empNo;

                    queryString = queryString + "&StartDate=" + dpStartDate.Text + "&EndDate=" + dpEndDate.Text;
                    queryString = EncryptUtil.AesEncrypt(queryString);
                    if (button != null)
                    {
                        button.CommandArgument = string.Format("/{0}/{1}/BatchDetails.aspx?{2}", PathUtil.GetSolutionName(), "TimeSheet", queryString);

                        button.OnClientClick = "javascript:return OpenDetailDialog('" + button.CommandArgument + "')";
                    }
                }

                // Marks the header and footer rows as thead and tfoot sections. This is done only
                // when the grid has rows.
                gv.UseAccessibleHeader = true;
                gv.HeaderRow.TableSection = TableRowSection.TableHeader;
                gv.FooterRow.TableSection = TableRowSection.TableFooter;
            }

            // Runs on every bind, including when the grid is empty.
            this.ResponsiveGridView(gv);
        }

        /// <summary>
        /// Finds the Layout row whose FIELD_NAME equals columnName and returns its SORT_NO, or 0
        /// when there is none. A null name is treated as empty. Single quotes are doubled for the
        /// DataTable.Select expression, so "O'NEIL" becomes FIELD_NAME = 'O''NEIL'.
        /// </summary>
        private int GetColumnIndex(string columnName)
        {
            int columnIndex = 0;
            DataRow[] rows = Layout.Select("FIELD_NAME = '" + (columnName ?? string.Empty).Replace("'", "''") + "'");
            if (rows.Any())
            {
                columnIndex = rows[0]["SORT_NO"].ToTrim().ToInt();
            }

            return columnIndex;
        }

        /// <summary>
        /// Returns the timesheet, sum sheet and weekly sheet results, where a negative value means
        /// failure. An empty selection returns (0,0,0) without touching any store. The sum sheet
        /// and weekly sheet results start at -1. The code takes one of three paths: the "hr" bulk
        /// path, a per-employee path when BatchApprStatus is "1", or another per-employee path.
        /// </summary>
        private Tuple<int, int, int> UpdateStatus(string status)
        {
            if (SelectedEmployees.Count == 0)
            {
                return Tuple.Create(0, 0, 0);
            }
            int result = 0;
            int resultSS = -1;
            int resultWS = -1;
            var tsHandler = new TimeSheetHandler(Credential);
            var ssHandler = new SumSheetHandler(Credential);
            var wsHandler = new WeeklySheetHandler(Credential);

            var actHandler = new ActionManager(Credential);
            var tsManager = new TimeSheetManager(Credential);

            // Uses the statuses chosen in the multi-select. When BatchApprStatus is "1" and none
            // are chosen, it uses every listed option joined by commas, so options X and Y give
            // "X,Y". Only UpdateStatus on the "hr" path and UpdateStatusInSum2 receive this value.
            var signIdStatus = uimsStatus.Values;
            if (TimeSheetToken.BatchApprStatus == "1" && string.IsNullOrEmpty(signIdStatus))
            {
                IEnumerable<string> statusText = from ListItem i in uimsStatus.Items
                                             select i.Value;
                signIdStatus = string.Join(",", statusText);
            }

            // "hr" updates all ticked employees in one call per store. On Route "1" the status is
            // stored as given; on other routes it becomes, for example, "Approved (A)".
            if (Credential.Role == "hr")
            {
                TimeSheetEntity entity = new TimeSheetEntity()
                {
                    Status = TimeSheetToken.Route == "1" ? status : string.Format("{0} (A)", status),
                    ApprovedBy = SignInToken.UserId,
                };

                TimeSheetParam tsPrm = new TimeSheetParam()
                {
                    Query =
                    {
                        IsLeave = chkLeave.Checked,
                        IsOdd = chkOdd.Checked,
                        IsOff = chkOff.Checked,
                        InEmpNo = SelectedEmployees,
                        GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                        LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                        QueryCode = ddlQuery.Text,
                    },
                };

                SumSheetParam ssPrm = new SumSheetParam()
                {
                    Query =
                    {
                        InEmpNo = SelectedEmployees,
                        GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                        LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                    },
                };

                WeeklySheetParam wsPrm = new WeeklySheetParam()
                {
                    Query =
                    {
                        InEmpNo = SelectedEmployees,
                        GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                        LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                    },
                };

                result = tsHandler.UpdateStatus(entity, tsPrm, signIdStatus);
                resultSS = ssHandler.UpdateStatus(ssPrm);
                resultWS = wsHandler.UpdateStatus(wsPrm);
                // An action entry is written for each store whose result is zero or more. A
                // failure in one store neither stops the other updates nor removes their entries.
                if (result > -1)
                {
                    Dictionary<string, object> eventItem = new Dictionary<string, object>()
                    {
                        { "Status", entity.Status },
                        { "Approved By", SignInToken.UserId },
                        { "Employees", string.Join(",", tsPrm.Query.InEmpNo) },
                        { "From Date", tsPrm.Query.GreaterEqualDate },
                        { "To Date", tsPrm.Query.LesserEqualDate },
                    };
                    actHandler.Insert("Update Timesheet Status", eventItem);
                }

                if (resultSS > -1)
                {
                    Dictionary<string, object> eventItem = new Dictionary<string, object>()
                    {
                        { "Status", "Approved" },
                        { "Approved By", SignInToken.UserId },
                        { "Employees", string.Join(",", ssPrm.Query.InEmpNo) },
                        { "From Date", ssPrm.Query.GreaterEqualDate },
                        { "To Date", ssPrm.Query.LesserEqualDate },
                    };
                    actHandler.Insert("Update Sum Sheet Status", eventItem);
                }

                if (resultWS > -1)
                {
                    Dictionary<string, object> eventItem = new Dictionary<string, object> 
                                                            {
                                                                { "Status", "Approved" },
                                                                { "Approved By", SignInToken.UserId },
                                                                { "Employees", string.Join(",", wsPrm.Query.InEmpNo) },
                                                                { "From Date", wsPrm.Query.GreaterEqualDate },
                                                                { "To Date", wsPrm.Query.LesserEqualDate },
                                                            };
                    actHandler.Insert("Update Weekly Sheet Status", eventItem);
                }
            }
            else
            {
                // Updates the timesheet one employee at a time. The status text carries that
                // employee's level, so level "2" gives "Approved (2)", and the level is also
                // passed as an integer. The variable result keeps only the last employee's value,
                // and that is the value the caller checks.
                if (TimeSheetToken.BatchApprStatus == "1")
                {
                    foreach (string empNo in SelectedEmployees)
                    {
                        TimeSheetEntity entity = new TimeSheetEntity()
                        {
                            Status = string.Format("{0} ({1})", status, tsManager.GetLevel(empNo)),
                            ApprovedBy = SignInToken.UserId,
                        };

                        TimeSheetParam tsPrm = new TimeSheetParam()
                        {
                            Query =
                            {
                                EmpNo = empNo,
                                GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                                LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                                QueryCode = ddlQuery.Text,
                                IsSupInbox = TimeSheetToken.Route == "1"
                            },
                        };

                        result = tsHandler.UpdateStatusInSum2(entity, tsPrm, tsManager.GetLevel(empNo).ToInt(), signIdStatus);
                        if (result > -1)
                        {
                            Dictionary<string, object> eventItem = new Dictionary<string, object>()
                            {
                                { "Status", entity.Status },
                                { "Approved By", entity.ApprovedBy },
                                { "Employees", string.Join(",", tsPrm.Query.EmpNo) },
                                { "From Date", tsPrm.Query.GreaterEqualDate },
                                { "To Date", tsPrm.Query.LesserEqualDate },
                            };
                            actHandler.Insert("Update Timesheet Status", eventItem);
                        }
                    }

                    // The sum sheet and the weekly sheet are each updated once for the whole
                    // selection, after the loop.
                    SumSheetParam ssPrm = new SumSheetParam()
                    {
                        Query =
                        {
                            InEmpNo = SelectedEmployees,
                            GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                            LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                        },
                    };

                    resultSS = ssHandler.UpdateStatus(ssPrm);
                    if (resultSS > -1)
                    {
                        Dictionary<string, object> eventItem = new Dictionary<string, object>()
                        {
                            { "Status", "Approved" },
                            { "Approved By", SignInToken.UserId },
                            { "Employees", string.Join(",", ssPrm.Query.InEmpNo) },
                            { "From Date", ssPrm.Query.GreaterEqualDate },
                            { "To Date", ssPrm.Query.LesserEqualDate },
                        };
                        actHandler.Insert("Update Sum Sheet Status", eventItem);
                    }

                    WeeklySheetParam wsPrm = new WeeklySheetParam()
                    {
                        Query =
                        {
                            InEmpNo = SelectedEmployees,
                            GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                            LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                        },
                    };

                    resultWS = wsHandler.UpdateStatus(wsPrm);
                    if (resultWS > -1)
                    {
                        Dictionary<string, object> eventItem = new Dictionary<string, object>()
                        {
                            { "Status", "Approved" },
                            { "Approved By", SignInToken.UserId },
                            { "Employees", string.Join(",", wsPrm.Query.InEmpNo) },
                            { "From Date", wsPrm.Query.GreaterEqualDate },
                            { "To Date", wsPrm.Query.LesserEqualDate },
                        };
                        actHandler.Insert("Update Weekly Sheet Status", eventItem);
                    }
                }
                else
                {
                    // Same per-employee loop, but it calls UpdateStatusInSum with no level number
                    // and no status list.
                    foreach (string empNo in SelectedEmployees)
                    {
                        TimeSheetEntity entity = new TimeSheetEntity()
                        {
                            Status = string.Format("{0} ({1})", status, tsManager.GetLevel(empNo)),
                            ApprovedBy = SignInToken.UserId,
                        };

                        TimeSheetParam tsPrm = new TimeSheetParam()
                        {
                            Query =
                            {
                                EmpNo = empNo,
                                GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                                LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                                QueryCode = ddlQuery.Text,
                                IsSupInbox = TimeSheetToken.Route == "1"
                            },
                        };

                        result = tsHandler.UpdateStatusInSum(entity, tsPrm);
                        if (result > -1)
                        {
                            Dictionary<string, object> eventItem = new Dictionary<string, object>()
                            {
                                { "Status", entity.Status },
                                { "Approved By", entity.ApprovedBy },
                                { "Employees", string.Join(",", tsPrm.Query.EmpNo) },
                                { "From Date", tsPrm.Query.GreaterEqualDate },
                                { "To Date", tsPrm.Query.LesserEqualDate },
                            };
                            actHandler.Insert("Update Timesheet Status", eventItem);
                        }
                    }

                    {
                        SumSheetParam ssPrm = new SumSheetParam()
                        {
                            Query =
                            {
                                InEmpNo = SelectedEmployees,
                                GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                                LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                            },
                        };

                        WeeklySheetParam wsPrm = new WeeklySheetParam()
                        {
                            Query =
                            {
                                InEmpNo = SelectedEmployees,
                                GreaterEqualDate = dpStartDate.Text.ToDateTimeNull(),
                                LesserEqualDate = dpEndDate.Text.ToDateTimeNull(),
                            },
                        };

                        resultSS = ssHandler.UpdateStatus(ssPrm);
                        resultWS = wsHandler.UpdateStatus(wsPrm);
                        if (resultSS > -1)
                        {
                            Dictionary<string, object> eventItem = new Dictionary<string, object>()
                            {
                                { "Status", "Approved" },
                                { "Approved By", SignInToken.UserId },
                                { "Employees", string.Join(",", ssPrm.Query.InEmpNo) },
                                { "From Date", ssPrm.Query.GreaterEqualDate },
                                { "To Date", ssPrm.Query.LesserEqualDate },
                            };
                            actHandler.Insert("Update Sum Sheet Status", eventItem);
                        }

                        if (resultWS > -1)
                        {
                            Dictionary<string, object> eventItem = new Dictionary<string, object>()
                            {
                                { "Status", "Approved" },
                                { "Approved By", SignInToken.UserId },
                                { "Employees", string.Join(",", wsPrm.Query.InEmpNo) },
                                { "From Date", wsPrm.Query.GreaterEqualDate },
                                { "To Date", wsPrm.Query.LesserEqualDate },
                            };
                            actHandler.Insert("Update Weekly Sheet Status", eventItem);
                        }
                    }
                }
            }

            // The three values map to Item1, Item2 and Item3 in the click handlers.
            return Tuple.Create(result, resultSS, resultWS);
        }

        /// <summary>
        /// Requires at least one ticked employee. When a lock date or lock day is set, it checks
        /// every day from the start to the end date inclusive, so a range from day 1 to day 3
        /// checks three days. The first locked day fails, and the message names the action word
        /// passed in.
        /// </summary>
        private bool ValidateData(string action)
        {
            // Validate at least 1 employee is selected
            if (SelectedEmployees.Count == 0)
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireSelect, "Employee"));
                return false;
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.LockDate) || !string.IsNullOrEmpty(TimeSheetToken.LockDay))
            {
                // The loop relies on the lifted nullable comparison. If either date fails to
                // parse, the comparison is false, the loop body never runs and validation passes.
                for (DateTime? d = dpStartDate.Text.ToDateTimeNull(); d <= dpEndDate.Text.ToDateTimeNull(); d = d.Value.AddDays(1))
                {
                    if (!Handler.CheckLockDate(d.ToTrim(), true))
                    {
                        MsgBox.Prompt(this, "Not allowed to " + action + " current record. Record has been locked.");
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
