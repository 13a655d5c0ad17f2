/*
 * Builds a read-only timesheet grid for the employee and date range given in the request keys. On
 * each load, BindData fetches rows through TimeSheetManager and adds sum rows. It merges
 * split-shift and weekly figures when the module token enables them, then has InitGrid build the
 * columns from a stored layout before binding a view sorted by employee, date and SUM. After
 * binding, every row is restyled: rows whose hidden last column holds "1" are bolded and shaded
 * with employee and date blanked, dates and times are reformatted, and positive numbers turn bold
 * red.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;

namespace Lorrerex.Solution.TimeSheet.Web.Base {
    public class BaseBatchDetails : BasePage {

        protected  HtmlForm form1;
        protected BaseCustomGridView gv;

        /// <summary>
        /// Layout rows loaded by InitGrid; each row describes one column through its Visible,
        /// FIELD_NAME, DISPLAY_NAME, WIDTH, RESPONSIVE and SORT_NO values.
        /// </summary>
        private DataTable _layout;

        protected string EmpNo {
            get { return RequestKeys["EmpNo"]; }
        }

        /// <summary>
        /// Parsed with ToDateTime and used both for the timesheet query and for the split-shift and
        /// weekly lookups.
        /// </summary>
        protected DateTime StartDate {
            get { return RequestKeys["StartDate"].ToDateTime(); }
        }

        protected DateTime EndDate {
            get { return RequestKeys["EndDate"].ToDateTime(); }
        }

        /// <summary>
        /// Binds on every request, postbacks included, so data and columns are set up again each
        /// time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            BindData();
        }

        /// <summary>
        /// The info link is shown as an icon only, and returning false from its client click keeps
        /// it from posting back.
        /// </summary>
        protected void gv_RowDataBound(object sender, GridViewRowEventArgs e) {
            if (e.Row.RowType == DataControlRowType.DataRow) {
                LinkButton info = e.Row.FindControl("IMAGEBTN") as LinkButton;
                if (info != null) {
                    info.CssClass = "btn-icon";
                    info.Text = "<i class='fa fa-info-circle'></i>";
                    info.OnClientClick = "return false;";
                }
            }
        }

        private void InitGrid() {
            // The layout is looked up under the key "timesheetInBatchDetails" for the current
            // user's role.
            _layout = new LayoutHandler(Credential).Get("", "", "", "timesheetInBatchDetails", Credential.Role);

            // Keyed by SORT_NO, so columns are added in ascending sort order whatever the row
            // order; a repeated SORT_NO makes Add throw.
            SortedDictionary<int, DataControlField> tempdic = new SortedDictionary<int, DataControlField>();
            if (_layout.Rows.Count > 0) {
                for (int j = 0; j < _layout.Rows.Count; j++) {
                    // Only rows whose Visible value trims to exactly "1" become columns.
                    if (_layout.Rows[j]["Visible"].ToTrim() != "1") {
                        continue;
                    }
                    string fieldName = _layout.Rows[j]["FIELD_NAME"].ToTrim();
                    string displayName = _layout.Rows[j]["DISPLAY_NAME"].ToTrim();
                    int? width = _layout.Rows[j]["WIDTH"].ToIntNull();
                    string headerName = fieldName;

                    // Field names can be SQL expressions: "SUM(x) AS Total" splits on "AS" into
                    // "SUM(x) " and " Total", giving header "Total", while "E.EMP_NO" splits on
                    // "." to give "EMP_NO".
                    if (fieldName.Contains("SUM")) {
                        headerName = fieldName.Split(new[] { "AS" }, StringSplitOptions.None)[1].ToTrim();
                    } else if (_layout.Rows[j]["FIELD_NAME"].ToTrim().Contains("E.")) {
                        headerName = _layout.Rows[j]["FIELD_NAME"].ToTrim().Split(new[] { "." }, StringSplitOptions.None)[1].ToTrim();
                    }
                    TemplateField tfCol = new TemplateField();
                    if (width != null) {
                        tfCol.ItemStyle.Width = (Unit)width.ToInt();
                    }

                    // The template gets the field name without "$", which is the same text
                    // gv_RowDataBound searches for.
                    if (headerName.ToUpper() == "$IMAGEBTN") {
                        tfCol.ItemTemplate = new GvLinkButtonTemplate(fieldName.Replace("$", ""), "", false);
                        tfCol.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                    } else {
                        tfCol.HeaderStyle.CssClass = "cursor";
                        // BindData later expects each header cell's first control to be a Label
                        // whose ID, after its first three characters, is this column name.
                        tfCol.HeaderTemplate = new GvHeaderTemplate(headerName, displayName, _layout.Rows[j]["RESPONSIVE"].ToTrim());
                        tfCol.ItemTemplate = new GvItemTemplate(headerName, false);

                    }
                    tempdic.Add(_layout.Rows[j]["SORT_NO"].ToTrim().ToInt(), tfCol);
                }
                foreach (DataControlField dcf in tempdic.Values) {
                    gv.Columns.Add(dcf);
                }
            }
            // Added after all layout columns, even when the layout is empty, so it is always last;
            // BindData reads it by position as the sum-row flag and then hides it.
            BoundField bField = new BoundField();
            bField.HeaderText = "Sum";
            bField.DataField = "SUM";
            gv.Columns.Add(bField);
        }

        private void BindData() {

            // Limits the query to the employee number from the request and the requested date
            // range.
            QueryItem oItem = new QueryItem {
                Emp = new EmpItem() {},
                Employees = EmpNo,
                StartDate = StartDate,
                EndDate = EndDate
            };

            // When routing is on, a route item with status "P" is attached to the query.
            if (TimeSheetToken.Route == "1") {
                oItem.Route = new Shared.Managers.Approval.RouteItem() {
                    Status = "P"
                };
            }



            TimeSheetManager oManager = new TimeSheetManager(Credential, TimeSheetToken);
            DataTable oTable = oManager.Get(oItem);
            oManager.CreateSum(oTable);

            // Split-shift and weekly figures are merged into the same table, each only when its
            // token flag is "1".
            if (TimeSheetToken.SplitShift == "1") {
                SumSheetManager sumSheetManager = new SumSheetManager(Credential);
                DataTable sumSheettable = sumSheetManager.Get(StartDate, EndDate, EmpNo, "");
                sumSheetManager.CreateSum(oTable, sumSheettable);
            }

            if (TimeSheetToken.WeeklyShift == "1") {
                WeeklySheetManager weeklySheetManager = new WeeklySheetManager(Credential);
                DataTable weeklySheetTable = weeklySheetManager.Get(StartDate, EndDate, EmpNo, "");
                weeklySheetManager.CreateSum(oTable, weeklySheetTable);
            }


            //set dynamic columns here.

            InitGrid();

            // Rows that tie on employee and date are ordered by their SUM value.
            DataView oView = new DataView(oTable) {
                Sort = "EMP_NO,DATE,SUM"
            };

            gv.DataSource = oView;
            gv.DataBind();

            foreach (GridViewRow dr in gv.Rows) {
                // Reads the SUM flag from the last cell; "1" marks a sum row, which is bolded and
                // shaded.
                string isLevelA = dr.Cells[gv.Columns.Count - 1].Text.ToTrim();

                if (isLevelA == "1") {
                    dr.Font.Bold = true;
                    dr.BackColor = Color.LightGoldenrodYellow;
                }
                // Stops before the flag column and skips any cell, or header cell, that has no
                // child controls.
                for (int i = 0; i < gv.Columns.Count - 1; i++) {
                    if (dr.Cells[i].HasControls() && gv.HeaderRow.Cells[i].HasControls()) {
                        // A header label ID such as "lblDATE" gives "DATE" after dropping three
                        // characters and upper-casing.
                        string columnName = ((Label)gv.HeaderRow.Cells[i].Controls[0]).ID.Substring(3).ToUpper();

                        switch (columnName) {
                            // On sum rows the employee number and name are blanked so only the
                            // figures show.
                            case "EMP_NO":
                            case "EMP_NAME":
                                if (isLevelA == "1") {
                                    ((Label)dr.Cells[i].Controls[0]).Text = "";
                                }
                                break;

                            case "DATE":
                                if (isLevelA == "1") {
                                    ((Label)dr.Cells[i].Controls[0]).Text = "";
                                } else {
                                    // Detail-row dates that parse are shown as dd/MM/yyyy, and
                                    // text that does not parse is left as it is.
                                    DateTime? date = ((Label)dr.Cells[i].Controls[0]).Text.ToDateTimeNull();
                                    if (date != null) {
                                        ((Label)dr.Cells[i].Controls[0]).Text = date.Value.ToString("dd/MM/yyyy");
                                    }
                                }
                                break;

                            case "TIMEIN":
                            case "TIMEOUT":
                                // Times are reformatted on every row, sum rows included; the
                                // backslashes escape the colons in the TimeSpan format.
                                TimeSpan? time = ((Label)dr.Cells[i].Controls[0]).Text.ToTimeNull();
                                if (time != null) {
                                    ((Label)dr.Cells[i].Controls[0]).Text = time.Value.ToString(@"hh\:mm\:ss");
                                }
                                break;

                            default:
                                // Any other cell whose text parses to a number above zero turns
                                // bold red; zero, negative and non-numeric text keep the default
                                // style.
                                double? number = ((Label)dr.Cells[i].Controls[0]).Text.ToDoubleNull();
                                if (number != null) {
                                    if (number > 0) {
                                        ((Label)dr.Cells[i].Controls[0]).ForeColor = Color.Red;
                                        ((Label)dr.Cells[i].Controls[0]).Font.Bold = true;
                                    }
                                }
                                break;
                        }
                    }
                }
            }
            // The flag column only drives the styling above, so it is hidden from the output.
            gv.Columns[gv.Columns.Count - 1].Visible = false;
            ResponsiveGridView(gv);
        }
    }
}
