/*
 * Builds a client-side jqGrid of overtime request rows from a list of OtReq2Item objects and a
 * layout DataTable. At load it registers the jQuery plugin scripts and the jqGrid stylesheet. At
 * pre-render, RenderingGrid joins the column names (ColumnHeaders), the column model
 * (JsonColumns), the row data (JsonDataSource) and any client event hooks into one startup script,
 * alongside a per-row editability array and a global object naming the popup window. The layout
 * rows, sorted by SORT_NO, drive both column lists, and an EMP_NAME column is placed right after
 * EMP_NO only when the data holds more than one distinct employee name. RenderContents writes just
 * the empty table and pager div that the script fills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid {
    /// <summary>
    /// Designer attributes only; all visible output comes from the script registered in
    /// RenderingGrid plus the two empty elements written by RenderContents.
    /// </summary>
    [DefaultProperty("Text"),
    ToolboxData("<{0}:OtReq2Grid runat=server></{0}:OtReq2Grid>")]
    public class OtReq2Grid : BaseGrid {
        #region Properties

        /// <summary>
        /// Marker removed from a layout FIELD_NAME before it is used as the jqGrid column name and
        /// jsonmap, so a FIELD_NAME of "$X" maps to the column "X".
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        private const string VirtualColumnSign = "$";

        public string CurrentEmpNo { get; set; }
        /// <summary>
        /// Compared with LockDateAccess when deciding row locks, and with "emp" and "sup" when
        /// deciding whether rows are editable at all.
        /// </summary>
        public string Role { get; set; }
        /// <summary>
        /// When Role is "sup" and this is empty, every row is sent to the client as not editable.
        /// </summary>
        public string Trans { get; set; }
        /// <summary>
        /// Null turns locking off; rows dated before this day are locked, and rows on this day are
        /// locked once the server time of day reaches LockTime.
        /// </summary>
        public DateTime? LockDate { get; set; }
        public TimeSpan LockTime { get; set; }
        /// <summary>
        /// Empty means the lock applies to every role; otherwise it applies only when this equals
        /// Role exactly.
        /// </summary>
        public string LockDateAccess { get; set; }
        /// <summary>
        /// Written as a quoted string into GridControl_GlobalObject.PopupWindowObj; when empty, the
        /// quoted text "null" is written instead of a JavaScript null.
        /// </summary>
        public string PopupWindowControlId { get; set; }

        /// <summary>
        /// Column headers that are generated using this.Layout property and (DISPLAY_NAME column)
        /// </summary>
        protected virtual string ColumnHeaders {
            get {
                string columns = string.Empty;
                // number of columns remaining, used to decide on the separator.
                int columnRemaining;
                // With no layout the result is an empty string, and jqGrid receives an empty
                // colNames array.
                if (this.Layout != null) {
                    // The counter starts at the full row count and drops once for each header
                    // written; a comma follows a header while it is still above zero. Example:
                    // layout EMP_NO, DATE gives 2, then 1 (comma), then 0, producing 'Emp
                    // No','Date'.
                    columnRemaining = this.Layout.Rows.Count;
                    foreach (DataRow dr in this.Layout.Rows) {

                        // EMP_NAME is rendered next to EMP_NO
                        if (dr["FIELD_NAME"].ToTrim().Contains("EMP_NAME"))
                            continue;

                        columnRemaining--;

                        // add EMP_NAME column in layout next to EMP_NO 
                        if (dr["FIELD_NAME"].ToTrim().ToUpper() == "EMP_NO") {
                            // The name header is added only when more than one distinct EmpName
                            // appears in the data, using the DISPLAY_NAME of the first layout row
                            // whose FIELD_NAME contains EMP_NAME. JsonColumns applies the same
                            // test, so colNames and colModel stay the same length.
                            if (this.DataSource != null && this.DataSource.Select(o => o.OtReq.EmpName).Distinct().Count() > 1) {
                                EnumerableRowCollection<DataRow> exists = this.Layout.AsEnumerable().Where(x => x.Field<string>("FIELD_NAME").Trim().Contains("EMP_NAME"));
                                columns += "'" + dr["DISPLAY_NAME"].ToTrim() + "'" + (exists.Any() ? ",'" + exists.First().Field<string>("DISPLAY_NAME").Trim() + "'" : "");
                            } else {
                                columns += "'" + dr["DISPLAY_NAME"].ToTrim() + "'";
                            }
                        } else {
                            columns += "'" + dr["DISPLAY_NAME"].ToTrim() + "'";
                        }

                        if (columnRemaining > 0) {
                            columns += ",";
                        }
                    }
                }
                return columns;
            }
        }
        /// <summary>
        /// Each kept layout row becomes one jqGrid colModel object. Rows whose FIELD_NAME contains
        /// EMP_NAME are filtered out first and inserted again after EMP_NO under the same condition
        /// that ColumnHeaders uses.
        /// </summary>
        protected string JsonColumns {
            get {
                string columns = string.Empty;
                // number of columns remaining, used to decide on the separator.
                if (this.Layout != null) {
                    if (this.Layout.Rows.Count > 0) {
                        int columnRemaining = this.Layout.Rows.Count;
                        foreach (DataRow dr in this.Layout.Rows.Cast<DataRow>().Where(dr => !dr["FIELD_NAME"].ToTrim().Contains("EMP_NAME"))) {
                            columnRemaining--;

                            string filed = "{";
                            // jqgrid's name == layout's FIELD_NAME
                            filed += "name:'" + dr["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "") + "',";
                            // jqgrid's width == layout's WIDTH
                            // jqgrid's fixed == true for all, by default.
                            filed += "width:'" + dr["WIDTH"].ToTrim() + "',fixed:true,";
                            // jqgrid's jsonmap == 'cell.'+layout's FIELD_NAME, cell is a standard jqgrid's JSON element
                            filed += "jsonmap:'cell." + dr["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "") + "'";

                            // Any VISIBLE value other than "1" hides the column and also leaves it
                            // out of jqGrid's column chooser dialog.
                            if (dr["VISIBLE"].ToTrim() != "1") {
                                filed += ",hidden:true,hidedlg:true";
                            }

                            if (dr["FIELD_NAME"].ToTrim().ToUpper() == "EMP_NO" && this.DataSource != null) {
                                if (this.DataSource.Select(o => o.OtReq.EmpName).Distinct().Count() > 1) {
                                    EnumerableRowCollection<DataRow> exists = this.Layout.AsEnumerable().Where(x => x.Field<string>("FIELD_NAME").Trim().Contains("EMP_NAME"));
                                    if (exists.Any()) {
                                        // Closes the EMP_NO object and opens the EMP_NAME object
                                        // inside the same fragment; the closing brace appended
                                        // after this finishes it. This column gets no hidden flag,
                                        // whatever its VISIBLE value.
                                        filed += "},{name:'" + exists.First().Field<string>("FIELD_NAME").Trim().Replace(VirtualColumnSign, "") + "',width:'" + exists.First().Field<int>("WIDTH").ToTrim() + "',fixed:true,jsonmap:'cell." + exists.First().Field<string>("FIELD_NAME").Trim().Replace(VirtualColumnSign, "") + "'";
                                    }
                                }
                            }

                            columns += filed + "}";

                            if (columnRemaining > 0) {
                                columns += ",";
                            }
                        }
                    }
                }
                return columns;
            }
        }
        public List<OtReq2Item> DataSource { get; set; }

        /// <summary>
        /// Produces the jqGrid jsonstring payload. total and page are both "1" because every row is
        /// shown on one page, and records is the row count. A null or empty DataSource yields an
        /// empty string, but RenderingGrid only reads this when rows exist.
        /// </summary>
        protected virtual string JsonDataSource {
            get {
                string buffer = string.Empty;
                // Maps status codes to display text; a code missing from the dictionary is shown
                // exactly as stored.
                var approvalCodes = Resource.ApprovalStatusText;
                if (this.DataSource != null) {
                    if (this.DataSource.Count > 0) {
                        // Pager for the grid should be hided when there is no total or page value i.e "1,1".
                        buffer = "{\"total\": \"1\",\"page\": \"1\",\"records\": \"" + this.DataSource.Count.ToTrim() + "\",\"rows\":[";
                        int rowsRemaining = this.DataSource.Count;
                        foreach (OtReq2Item row in DataSource) {
                            // Rows flagged IsSum are written with only ID and the hour totals, so
                            // the grid cells for the other columns stay blank on those rows.
                            bool isheader = row.OtReq.IsSum;
                            #region Json string binding
                            rowsRemaining--;
                            buffer += "{";
                            // id for jqgrid
                            buffer += "\"id\": \"" + row.OtReq.Id.ToTrim() + "\",";
                            buffer += "\"cell\":{";
                            if (!isheader) {
                                buffer += "\"ID\":\"";
                                buffer += row.OtReq.Id.ToTrim() + "\",";
                                buffer += "\"EMP_NO\":\"";
                                buffer += row.OtReq.EmpNo.ToTrim() + "\",";
                                buffer += "\"STATUS\":\"";
                                var status = approvalCodes.ContainsKey(row.OtReq.Status.ToTrim()) ? approvalCodes[row.OtReq.Status.ToTrim()] : row.OtReq.Status.ToTrim();
                                // While a request is submitted but not yet approved, the next
                                // stage number is appended: Stage 0 gives " (1)", Stage 1 gives "
                                // (2)".
                                buffer += status + (!row.OtReq.IsApproved && row.OtReq.IsSubmitted ? " (" + (row.OtReq.Stage.ToInt() + 1).ToString() + ")" : "") + "\",";
                                buffer += "\"APPROVERS\":\"";
                                #region do some logic here
                                // Builds the approval chain text in list order; when Approvers is
                                // null or the request has no Id, the field is left empty.
                                if (row.Approvers != null) {
                                    if (row.OtReq.Id != null) {
                                        int count = 0;
                                        string text = string.Empty;
                                        foreach (Approver approver in row.Approvers) {
                                            Approver per = approver;
                                            string val = string.Empty;
                                            // For a group approver, the first member with status
                                            // "A" is shown in place of the approver itself;
                                            // otherwise the approver entry is shown.
                                            if (approver.Group != null) {
                                                if (approver.Group.Where(g => g.Status == "A").Any()) {
                                                    per = approver.Group.Where(g => g.Status == "A").FirstOrDefault();
                                                }
                                            }
                                            if (per != null) {
                                                // Falls back to EmpNo when no name is stored, and
                                                // the value is HTML- and JavaScript-encoded before
                                                // it enters the JSON string.
                                                val = EncodeCellText(string.IsNullOrEmpty(per.EmpName) ? per.EmpNo : per.EmpName);
                                                if (per.Status == "A") {
                                                    val += "*";
                                                }
                                            }
                                            // Entries after the first are joined with " >> ", and
                                            // "A" entries carry a star, so two approvers with the
                                            // first at status "A" read "first* >> second".
                                            if (count > 0) {
                                                val = " >> " + val;
                                            }
                                            text += val;
                                            count++;
                                        }
                                        buffer += text + @"</ul></div>";
                                    }
                                }
                                #endregion
                                buffer += "\",";
                                buffer += "\"DAY\":\"";
                                // Detail rows need Date set, because reading Value on an empty
                                // DateTime? throws. The three-letter day comes from the enum name,
                                // for example "Mon".
                                buffer += row.OtReq.Date.Value.DayOfWeek.ToString().Substring(0, 3) + "\",";
                                buffer += "\"DATE\":\"";
                                buffer += row.OtReq.Date.Value.ToString("dd/MM/yyyy") + "\",";
                                buffer += "\"EMP_NAME\":\"";
                                buffer += EncodeCellText(row.OtReq.EmpName) + "\",";
                                buffer += "\"WORKGROUP\":\"";
                                buffer += row.Shift.WorkGroup + "\",";
                                buffer += "\"SHIFT\":\"";
                                // A shift code starting with "!" is wrapped in a div with the
                                // discrepancy class so the page can style it.
                                buffer += row.Shift.Shift.StartsWith(@"!") ? "<div class='discrepancy'>" : "";
                                buffer += row.Shift.Shift;
                                buffer += row.Shift.Shift.StartsWith(@"!") ? "</div>" : "";
                                buffer += "\",";
                                buffer += "\"SHIFT_IN\":\"";
                                // Missing times become empty cells rather than a placeholder
                                // value.
                                buffer += (row.Shift.TimeIn == null ? "" : row.Shift.TimeIn.Value.ToString("hh\\:mm")) + "\",";
                                buffer += "\"SHIFT_OUT\":\"";
                                buffer += (row.Shift.TimeOut == null ? "" : row.Shift.TimeOut.Value.ToString("hh\\:mm")) + "\",";
                                buffer += "\"TIMEIN\":\"";
                                buffer += (row.OtReq.TimeIn == null ? "" : row.OtReq.TimeIn.Value.ToString("hh\\:mm")) + "\",";
                                buffer += "\"TIMEOUT\":\"";
                                buffer += (row.OtReq.TimeOut == null ? "" : row.OtReq.TimeOut.Value.ToString("hh\\:mm")) + "\",";
                                buffer += "\"REQ_HRS\":\"";
                                // A missing hour value is shown as "0"; a present value always has
                                // two decimals, so 1.5 becomes "1.50".
                                buffer += (row.OtReq.ReqHrs == null ? "0" : row.OtReq.ReqHrs.Value.ToString("0.00")) + "\",";
                                buffer += "\"REQ_TI_HRS\":\"";
                                buffer += (row.OtReq.ReqTiHrs == null ? "0" : row.OtReq.ReqTiHrs.Value.ToString("0.00")) + "\",";
                                buffer += "\"DED_HRS\":\"";
                                buffer += (row.OtReq.DeductedHrs == null ? "0" : row.OtReq.DeductedHrs.Value.ToString("0.00")) + "\",";
                                buffer += "\"BK_HRS\":\"";
                                buffer += (row.OtReq.BreakHrs == null ? "0" : row.OtReq.BreakHrs.Value.ToString("0.00")) + "\",";
                                buffer += "\"BK_TI_HRS\":\"";
                                buffer += (row.OtReq.BreakTiHrs == null ? "0" : row.OtReq.BreakTiHrs.Value.ToString("0.00")) + "\",";
                                buffer += "\"TOTAL\":\"";
                                buffer += row.OtReq.Total.ToString("0.00") + "\",";
                                buffer += "\"REMARK\":\"";
                                // Newlines become spaces, backslashes are dropped and double
                                // quotes become two single quotes before encoding, so a remark
                                // typed on two lines shows as one line in the cell.
                                buffer += EncodeCellText(row.OtReq.Remark.ToTrim().Replace(Environment.NewLine, " ").Replace(@"\", "").Replace("\"", "''")) + "\",";
                                buffer += "\"SUP_REMARK\":\"";
                                buffer += EncodeCellText(row.OtReq.SupRemark.ToTrim().Replace(Environment.NewLine, " ").Replace(@"\", "").Replace("\"", "''")) + "\",";
                                buffer += "\"SUBMITTED_BY\":\"";
                                buffer += row.OtReq.SubmittedBy.ToTrim() + "\",";
                                buffer += "\"APPROVED_BY\":\"";
                                buffer += row.OtReq.ApprovedBy.ToTrim() + "\",";
                                buffer += "\"APPROVED_BY_NAME\":\"";
                                buffer += EncodeCellText(row.OtReq.ApprovedByName.ToTrim()) + "\",";
                                buffer += "\"SUBMITTED_DATE\":\"";
                                buffer += (row.OtReq.SubmittedDate == null ? "" : row.OtReq.SubmittedDate.Value.ToString("dd/MM/yyyy")) + "\",";
                                buffer += "\"APPROVED_DATE\":\"";
                                buffer += (row.OtReq.ApprovedDate == null ? "" : row.OtReq.ApprovedDate.Value.ToString("dd/MM/yyyy")) + "\"";
                                buffer += "}}";
                                // The counter is decremented for every row, including summary
                                // rows, so a separator is written after every row except the last.
                                if (rowsRemaining > 0) {
                                    buffer += ",\n";
                                }
                            } else {
                                buffer += "\"ID\":\"";
                                buffer += row.OtReq.Id.ToTrim() + "\",";
                                buffer += "\"REQ_HRS\":\"";
                                buffer += (row.OtReq.ReqHrs == null ? "0" : row.OtReq.ReqHrs.Value.ToString("0.00")) + "\",";
                                buffer += "\"REQ_TI_HRS\":\"";
                                buffer += (row.OtReq.ReqTiHrs == null ? "0" : row.OtReq.ReqTiHrs.Value.ToString("0.00")) + "\",";
                                buffer += "\"DED_HRS\":\"";
                                buffer += (row.OtReq.DeductedHrs == null ? "0" : row.OtReq.DeductedHrs.Value.ToString("0.00")) + "\",";
                                buffer += "\"BK_HRS\":\"";
                                buffer += (row.OtReq.BreakHrs == null ? "0" : row.OtReq.BreakHrs.Value.ToString("0.00")) + "\",";
                                buffer += "\"BK_TI_HRS\":\"";
                                buffer += (row.OtReq.BreakTiHrs == null ? "0" : row.OtReq.BreakTiHrs.Value.ToString("0.00")) + "\",";
                                buffer += "\"TOTAL\":\"";
                                buffer += row.OtReq.Total.ToString("0.00") + "\",";
                                buffer += "}}";
                                if (rowsRemaining > 0) {
                                    buffer += ",\n";
                                }
                            }
                            #endregion
                        }
                        // Closes the rows array and the payload object opened before the loop.
                        buffer += "]}\n";
                    }
                }
                return buffer;
            }
        }
        /// <summary>
        /// Gets/sets the value of the clients event.
        /// </summary>
        public Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid.ClientEvents ClientEvents {
            // Kept in ViewState so hooks set on the control survive postbacks; the first read
            // creates an empty instance, so callers never see null.
            get {
                // use state bags
                if (ViewState["ClientEvents"] == null) {
                    ViewState["ClientEvents"] = new Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid.ClientEvents();
                }
                return (Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid.ClientEvents)ViewState["ClientEvents"];
            }
            set {
                ViewState["ClientEvents"] = value;
            }
        }
        /// <summary>
        /// Each non-empty hook name is wrapped in the matching jqGrid callback, which calls the
        /// named function with GridClientId as its first argument. Each piece starts with ",\n" so
        /// it can follow the caption option directly. Example: GridComplete "onDone" adds
        /// gridComplete : function(){onDone(&lt;GridClientId&gt;);}.
        /// </summary>
        protected virtual string GeneralEventsHandlers {
            get {
                string buffer = string.Empty;
                if (!string.IsNullOrEmpty(this.ClientEvents.BeforeInlineEditFormSubmit)) {
                    // The named function's return value becomes the data that jqGrid posts for an
                    // inline edit.
                    buffer += ",\nserializeRowData : function(postdata){" +
                                                 "return " + this.ClientEvents.BeforeInlineEditFormSubmit +
                                                 "(" + this.GridClientId + ",postdata);" +
                                              "}";
                }
                if (!string.IsNullOrEmpty(this.ClientEvents.GridComplete)) {
                    buffer += ",\ngridComplete : function(){" +
                                               this.ClientEvents.GridComplete +
                                               "(" + this.GridClientId + ");" +
                                            "}";
                }
                if (!string.IsNullOrEmpty(this.ClientEvents.OnSelectAll)) {
                    buffer += ",\nonSelectAll : function(aRowids,status){" +
                                                 this.ClientEvents.OnSelectAll +
                                                 "(" + this.GridClientId + ",aRowids,status);" +
                                              "}";
                }
                if (!string.IsNullOrEmpty(this.ClientEvents.BeforeSelectRow)) {
                    buffer += ",\nbeforeSelectRow :function(rowid, e){" +
                                                 this.ClientEvents.BeforeSelectRow +
                                                 "(" + this.GridClientId + ",rowid, e);" +
                                              "}";
                }
                if (!string.IsNullOrEmpty(this.ClientEvents.OndblClickRow)) {
                    buffer += ",\nondblClickRow :function(rowID){" +
                                                 this.ClientEvents.OndblClickRow +
                                                 "(" + this.GridClientId + ",rowID);" +
                                              "}";
                }
                if (!string.IsNullOrEmpty(this.ClientEvents.OnSelectRow)) {
                    buffer += ",\nonSelectRow :function(rowID, state){" +
                                                 this.ClientEvents.OnSelectRow +
                                                 "(" + this.GridClientId + ",rowID,state);" +
                                              "}";
                }
                return buffer;
            }
        }

        private DataTable _layout;
        /// <summary>
        /// Gets/Sets the layout of this datagrid.
        /// </summary>
        public DataTable Layout {
            // Every read sorts the table by SORT_NO and replaces the stored table with the sorted
            // copy, so all layout loops see the same column order. A null or empty table is
            // returned unchanged.
            get {
                // sort the layout ascending by SORT_NO
                if (this._layout != null) {
                    if (this._layout.Rows.Count > 0)
                        this._layout = new DataView(this._layout) { Sort = "SORT_NO" }.ToTable();
                }
                return this._layout;
            }
            set {
                this._layout = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// HTML-encodes first so markup characters become entities, then escapes quotes and
        /// backslashes so the result fits inside a JSON string literal. For example, a&lt;b becomes
        /// a&amp;lt;b.
        /// </summary>
        private static string EncodeCellText(string value) {
            return HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(value));
        }

        /// <summary>
        /// The script and stylesheet includes are registered at load so they are in place before
        /// the grid script that needs them.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            this.RegisterJsFiles();
        }
        /// <summary>
        /// The grid script is built at pre-render, so DataSource, Layout and the lock settings
        /// assigned during page events are included.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            this.RenderingGrid();
        }

        /// <summary>
        /// Writes GridControl_MapingData, an array of {id, rowEditable, isLastRow} objects in
        /// DataSource order, which client code can use to decide which rows may be edited.
        /// </summary>
        protected virtual void GenerateMappingJson() {
            if (this.DataSource != null && this.DataSource.Count > 0) {
                string buffer = "var GridControl_MapingData  =[";
                string json = string.Empty;
                foreach (OtReq2Item item in this.DataSource) {
                    json += !string.IsNullOrEmpty(json) ? "," : "";
                    bool rowLock = false;
                    if (LockDate != null) {
                        if (string.IsNullOrEmpty(LockDateAccess) || (!string.IsNullOrEmpty(LockDateAccess) && LockDateAccess==Role)) {
                            if (item.OtReq.Date != null) {
                                // Example with LockDate on the 10th and LockTime 17:00: a row
                                // dated the 9th is locked, a row dated the 10th is locked from
                                // 17:00 server time, and a row dated the 11th stays open.
                                if (item.OtReq.Date.Value < LockDate.Value || (item.OtReq.Date.Value == LockDate.Value && DateTime.Now.TimeOfDay >= LockTime)) {
                                    rowLock = true;
                                }
                            }
                        }
                    }

                    bool editable = true;
                    // set non editable (hide submit button) based on selfedit option            
                    if ((Role == "emp" && TimeSheetToken.OtReqSelfEdit == "2") || (Role == "sup" && string.IsNullOrEmpty(Trans))) {
                        editable = false;
                    }
                    bool isheader = item.OtReq.IsSum;
                    // A non-empty id is written unquoted; a missing id becomes an empty string.
                    json += "{\"id\":" + (!string.IsNullOrEmpty(item.OtReq.Id.ToTrim()) ? item.OtReq.Id.ToTrim() : "\"\"") + ",";
                    // A row is editable only when the role allows it, it is not locked and it is
                    // not a summary row.
                    json += "\"rowEditable\":" + (editable && !rowLock && !isheader ? "true" : "false") + ",";
                    // Summary rows are the ones flagged as last rows on the client.
                    json += "\"isLastRow\":" + (isheader ? "true" : "false") + ",";
                    json += " }";
                }
                buffer += json + "];";
                // render json object variable
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), this.ClientID + "GridJsonMappingObject", buffer, true);
            } else {
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), this.ClientID + "GridJsonMappingObject", "var GridControl_MapingData  = null;", true);
            }
        }
        /// <summary>
        /// Exposes the popup window control id to client scripts through GridControl_GlobalObject.
        /// </summary>
        protected virtual void GenerateGloablControlObject() {
            // generate global object for grid, form and window to access its function/properitis.
            string buffer = "var GridControl_GlobalObject={";
            // PopupWindowObj
            buffer += "\"PopupWindowObj\":\"" + (!string.IsNullOrEmpty(PopupWindowControlId) ? PopupWindowControlId : "null") + "\"";
            buffer += "};\n";
            // render json object
            Page.ClientScript.RegisterClientScriptBlock(this.GetType(), this.ClientID + "GlobalControlJsonObject", buffer, true);
        }
        /// <summary>
        /// Script includes are keyed by ClientID, so each grid instance registers its own copy. The
        /// stylesheet key is fixed, so it is registered once per page. The strings carry their own
        /// tags because no tags are added by the call.
        /// </summary>
        public virtual void RegisterJsFiles() {
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), this.ClientID + "maskedinput", "\n<script src='" + this.ResolveClientUrl("~/js/jquery.maskedinput.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), this.ClientID + "numeric", "\n<script src='" + this.ResolveClientUrl("~/js/jquery.numeric.js") + "'></script>");
            
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), this.ClientID + "jqgridLocale", "\n<script src='" + this.ResolveClientUrl("~/js/jQGrid/i18n/grid.locale-en.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), this.ClientID + "jqgridSrc", "\n<script src='" + this.ResolveClientUrl("~/js/jQGrid/jquery.jqGrid.src.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), "jqgrid-css", "\n<link rel='stylesheet' type='text/css' href='"+this.ResolveClientUrl("~/js/jQGrid/css/ui.jqgrid.css")+"'/>");
        }
        /// <summary>
        /// Renders the grid.
        /// </summary>
        public virtual void RenderingGrid() {
            // Without rows nothing is registered, so neither the grid script nor the mapping and
            // global objects reach the page.
            if (this.DataSource != null && this.DataSource.Count > 0) {
                // All rows are loaded at once from datastr, and rowNum equals the row count with
                // paging buttons off, so the pager shows no paging controls. The jsonReader
                // setting repeatitems false makes jqGrid read cell values by name through each
                // column's jsonmap.
                string buffer = @" $(function () {" +
                                        @"$('#" + this.GridClientId + "').jqGrid({" +
                                            @"datastr:" + JsonDataSource + @",mtype: 'POST',
                                            editurl:'WebService/TimeSheetService.asmx/SaveTimeSheet',
                                            datatype: 'jsonstring'," +
                                            @"height: 'auto'," +
                                            @"autowidth: true," +
                                            @"shrinkToFit: true," +
                                            @"colNames: [" + this.ColumnHeaders + @"]," +
                                            @"colModel: [" + JsonColumns + @"]," +
                                            @"rowNum: " + DataSource.Count.ToString() + @"," +
                                            @"rowList: []," +
                                            @"pgbuttons: false," +
                                            @"pgtext: null," +
                                            @"pager: '#" + this.PagerClientId + @"'," +
                                            @"gridview: true," +
                                            @"sortname: 'ID'," +
                                            @"prmNames: { nd: null }," +
                                            @"jsonReader: {repeatitems: false,id: 'ID'}," +
                                            @"multiselect: true," +
                                            @"viewrecords: false," +
                                            @"sortorder: 'asc'," +
                                            @"caption: ''" + this.GeneralEventsHandlers + @"
                                        });";
                buffer += @"});";
                // The mapping and global objects are registered before the grid script, so they
                // come before it in the page output.
                GenerateMappingJson();
                GenerateGloablControlObject();
                Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), this.ClientID + "_GridScript", buffer, true);
            }
        }
        /// <summary>
        /// The element ids must equal GridClientId and PagerClientId, because the registered script
        /// finds the table and the pager by these ids.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter output) {
            output.AddAttribute(HtmlTextWriterAttribute.Id, this.GridClientId);
            output.RenderBeginTag(HtmlTextWriterTag.Table);
            output.RenderEndTag(); //table
            output.AddAttribute(HtmlTextWriterAttribute.Id, this.PagerClientId);
            output.RenderBeginTag(HtmlTextWriterTag.Div);
            output.RenderEndTag(); // div
        }

        #endregion
    }
}
