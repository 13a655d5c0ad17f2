/*
 * Renders a time-sheet table as a jqGrid by writing client script. A layout table supplies column
 * captions, widths, visibility and edit modes, and the first table of the bound data set supplies
 * the rows. Both become JSON-like strings that must line up: colNames and colModel are built from
 * the same layout rows, with the same skips and the same EMP_NAME insertion. RenderingGrid joins
 * the data string, captions, column model and event-handler fragments into one startup script,
 * then registers a global settings object whose members depend on Editable, Access and
 * TimeSheetToken switches. Client behaviour is wired by name: the strings held in
 * TimeSheetClientEvents2 are spliced into the script as function calls.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid
{
    /// <summary>
    /// Web server control deriving from BaseGrid. Its public settings are only read while the
    /// script is being built, so they must be assigned before RenderingGrid and OnPreRender read
    /// them.
    /// </summary>
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:TimeSheetGrid2 runat=server></{0}:TimeSheetGrid2>")]
    [ToolboxItem(true)]
    public class TimeSheetGrid2 : BaseGrid
    {
        /// <summary>
        /// Column-name prefixes whose cells become editable only for users allowed to adjust
        /// disabled entries. A column matches when its name starts with any entry, so "_OT" also
        /// covers "_OT1". The same list is sent to the client as EditableColumnsWithDisable.
        /// </summary>
        private readonly string[] _editableColumnsWithDisable = new string[]{"WK_HRS","NM_HRS","LT_HRS","UT_HRS","LT_YN","UT_YN","BK_HRS","BK_LT_HRS","PH_DAY","PH_HRS","_OT","_DR",
                                                                            "_ALW","_AMT","JOB_NO","ACTIVITY_NO"};

        /// <summary>
        /// Prefixes of the columns that keep their values in summary rows, meaning rows whose SUM
        /// column is "1". Every other column is written there as an empty string. Matching uses
        /// StartsWith, so "LV" also matches "LV_DAYS".
        /// </summary>
        private readonly string[] _footerColumnPrefix = new string[]{"EMP_NO","DATE","SHIFT","_OT","_ALW","_DR","NM_HRS","WK_HRS","PH_HRS","LT_HRS",
                                                                   "UT_HRS","BK_HRS","BK_LT_HRS","LV","ODD","ACCUM_HRS","_AMT","LIEU_HRS","LIEU_DAY","_VAL"};
        private string _caption = string.Empty;

        /// <summary>
        /// The value -1 leaves every column unfrozen, because TimeSheetgridColumnJson only freezes
        /// columns while its countdown copy of this value is above zero.
        /// </summary>
        private int _frozenColumns = -1;
        /// <summary>
        /// FIELD_NAME prefix for layout rows that have no matching data column. Their cell content
        /// is generated in TimeSheetJsonData, and the prefix is stripped from the jqGrid name and
        /// jsonmap.
        /// </summary>
        private const string VirtualColumnSign = "$";

        #region User Defined Property

        public string Caption
        {
            // A null or empty stored caption yields the fixed text "Time Sheet", so assigning an
            // empty string restores the default.
            get { return string.IsNullOrEmpty(_caption) ? "Time Sheet" : _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// Column layout read only by MaingridColumnJson. It needs FIELD_NAME, WIDTH and VISIBLE
        /// columns.
        /// </summary>
        public DataTable MainLayout { get; set; }

        /// <summary>
        /// Alias of DtDetail used by the JSON builders. It can be null, so those builders rely on
        /// JsonDataSource having checked DtDetail first.
        /// </summary>
        private DataTable CurrentDataSource
        {
            get
            {
                return DtDetail;
            }
        }

        /// <summary>
        /// Prefix test against _editableColumnsWithDisable. For example, "WK_HRS_TOTAL" returns
        /// true and "REMARK" returns false. The column name must not be null.
        /// </summary>
        private bool IsEditableByDisable(string column)
        {
            return _editableColumnsWithDisable.Any(str => column.StartsWith(str));
        }

        public string RelationField { get; set; }

        /// <summary>
        /// First table of the bound DataSource, or null when no data set or no table is bound. Its
        /// column set decides both the JSON cells and whether EMP_NAME is shown beside EMP_NO.
        /// </summary>
        private DataTable DtDetail
        {
            get
            {
                if (DataSource != null && DataSource.Tables.Count > 0 && DataSource.Tables[0]!=null)
                {
                    return DataSource.Tables[0];
                }
                return null;
            }
        }

        /// <summary>
        /// When set, OnPreRender adds the column-chooser plugin script and the client object gets a
        /// ColumnShowHideControl member.
        /// </summary>
        public string ColumnControlId { get; set; }

        /// <summary>
        /// Written as PopupWindowObj in the client object, or as the text "null" when empty.
        /// </summary>
        public string PopupWindowControlId { get; set; }

        /// <summary>
        /// Turns on the pager's edit button. The pager buttons themselves are only added when
        /// Editable is true.
        /// </summary>
        public bool FooterEdit { get; set; }

        /// <summary>
        /// Turns on the pager's add button, under the same Editable condition as FooterEdit.
        /// </summary>
        public bool FooterInsert { get; set; }

        /// <summary>
        /// Master switch for inline editing. It adds editable:true to most typed columns, the
        /// editable-only members of the client object, and the pager buttons. DISABLED and
        /// default-case columns depend on Access instead.
        /// </summary>
        public bool Editable { get; set; }


        /// <summary>
        /// Id written as HiddenColumnsContainer into the client object when not empty.
        /// </summary>
        public string HiddenColumnsContainer { get; set; }
        /// <summary>
        /// Number of visible leading columns to freeze. Hidden columns met along the way are frozen
        /// too but are not counted.
        /// </summary>
        public int FrozenColumns
        {
            get { return _frozenColumns; }
            set { _frozenColumns = value; }
        }

        /// <summary>
        /// Client function names are kept in ViewState under the key "TimeSheetClientEvents". The
        /// object is created on first read, so callers never get null. Whatever is stored here must
        /// be something ViewState can persist.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TimeSheetClientEvents2 TimeSheetClientEvents2
        {
            get
            {

                if (ViewState["TimeSheetClientEvents"] == null)
                {
                    ViewState["TimeSheetClientEvents"] = new TimeSheetClientEvents2();
                }
                return (TimeSheetClientEvents2)ViewState["TimeSheetClientEvents"];
            }
            set { ViewState["TimeSheetClientEvents"] = value; }
        }
        #endregion

        #region Generate Json
        /// <summary>
        /// RenderingGrid replaces the empty result with a zero-record payload, so the grid still
        /// initialises.
        /// </summary>
        protected override string JsonDataSource
        {
            // Without a DataSource table this returns an empty string.
            get { return (DtDetail != null) ? TimeSheetJsonData : string.Empty; }
        }

        /// <summary>
        /// Builds a plain jqGrid payload from every column of every row, using the row's position
        /// (0, 1, 2 ...) as id rather than an ID column. Each row's cells end with a comma that
        /// Substring drops. For one column A, a row becomes {"id": "0","cell":{"A":"x"}}.
        /// CurrentDataSource must not be null.
        /// </summary>
        private string SummaryDataJson
        {
            get
            {
                string json = @"{""total"": ""1"",""page"": ""1"",""records"": """ + CurrentDataSource.Rows.Count.ToTrim() + @""",""rows"":[";
                int i = 0;
                foreach (DataRow dr in CurrentDataSource.Rows)
                {
                    json += "{";
                    json += @"""id"": """ + i.ToString() + @""",";
                    json += @"""cell"":{";
                    // Folds every column into the running string. Names and values go through
                    // JsonText, so quotes and backslashes are escaped for the JavaScript literal.
                    json = CurrentDataSource.Columns.Cast<DataColumn>().Aggregate(json, (current, dc) => current + ("\"" + JsonText(dc.ColumnName) + "\":\"" + JsonText(dr[dc.ColumnName]) + "\","));
                    json = json.Substring(0, json.Length - 1);
                    json += "}},";
                    i++;
                }
                json += "]";
                json += "}";
                return json;
            }
        }

        /// <summary>
        /// Builds the jqGrid data payload: one entry per row, holding an "id" and a "cell" object
        /// keyed by column name, plus extra cells for the layout's "$" columns. Summary rows get an
        /// empty id and only footer-prefix values. It requires DtDetail, and also requires Layout
        /// when any non-summary row exists.
        /// </summary>
        private string TimeSheetJsonData
        {
            get
            {
                // total and page are fixed at 1 because rowNum in RenderingGrid equals the row
                // count, which puts every row on one page.
                string json = @"{""total"": ""1"",""page"": ""1"",""records"": """ + CurrentDataSource.Rows.Count.ToTrim() + @""",""rows"":[";
                // Counts down per row so that a comma follows every row except the last. With 3
                // rows, commas come after rows 1 and 2.
                var count = CurrentDataSource.Rows.Count;
                foreach (DataRow dr in CurrentDataSource.Rows)
                {
                    // A row is a summary row only if the table has a SUM column and this row's
                    // value equals "1" after ToTrim. Without that column, every row is a normal
                    // row.
                    var isSumReport = (CurrentDataSource.Columns.Contains("SUM") &&
                                       dr["SUM"].ToTrim() == "1");
                    count--;
                    json += "{";
                    // Summary rows get an empty id, while normal rows use the ID column. A table
                    // without ID therefore throws here for any non-summary row.
                    json += @"""id"": """ + ((isSumReport) ? "" : JsonText(dr["ID"])) + @""",";
                    json += @"""cell"":{";
                    // Counts down across columns so the last column gets no trailing comma. The
                    // virtual cells below then supply their own leading comma.
                    int itemCount = CurrentDataSource.Columns.Count;
                    if (!isSumReport)
                    {
                        foreach (DataColumn column in CurrentDataSource.Columns)
                        {
                            itemCount--;
                            json += "\"" + JsonText(column.ColumnName) + "\":\"";
                            // DATE is written as dd/MM/yyyy regardless of culture. A DBNull value
                            // goes through JsonText instead, because Convert.ToDateTime would
                            // throw on it.
                            if (column.ColumnName == "DATE")
                            {
                                if (dr[column.ColumnName] != System.DBNull.Value)
                                {
                                    json += Convert.ToDateTime(dr[column.ColumnName]).ToString("dd/MM/yyyy") + "\"";
                                }
                                else
                                {
                                    json += JsonText(dr[column.ColumnName]) + "\"";
                                }
                            }
                            else if ((TimeSheetToken.DoubleFormat != "" && column.DataType == System.Type.GetType("System.Double")))
                            {
                                // Double columns use the configured DoubleFormat when it is not
                                // empty. Otherwise they fall through to the HTML-encoded branch
                                // below.
                                json += JsonText(dr[column.ColumnName].ToDouble().ToString(TimeSheetToken.DoubleFormat)) + "\"";
                            }
                            else
                            {
                                // Other values are HTML-encoded before JavaScript-string encoding,
                                // so a value such as a<b reaches the grid as a&lt;b and shows as
                                // text, not markup.
                                json += JsonText(HttpUtility.HtmlEncode(dr[column.ColumnName].ToTrim())) + "\"";
                            }
                            if (itemCount > 0) { json += ","; }
                        }

                        // Layout rows whose FIELD_NAME starts with "$" have no data column. Each
                        // one recognised below appends a cell holding icon markup. Layout must not
                        // be null here.
                        var virtualColumns = Layout.Select("FIELD_NAME like '" + VirtualColumnSign + "%'");
                        if (virtualColumns.Length > 0)
                        {
                            // Each icon's onclick passes the row's ID to the function named in
                            // TimeSheetClientEvents2. For JOB, LIEU and EDIT it also passes the
                            // grid's client id. An empty function name leaves the icon without a
                            // handler. COPY never gets a handler, only an id and the copy-to-css
                            // class.
                            foreach (DataRow row in virtualColumns)
                            {

                                // Checks run in order and stop at the first hit. TIMING and
                                // EDITLOG match anywhere in the name, and SHIFTSETUP matches
                                // anywhere ignoring case. JOB, LIEU, EDIT and COPY must equal the
                                // name once "$" is removed, so "$JOB" matches but "$JOBS" adds
                                // nothing.
                                if (row["FIELD_NAME"].ToTrim().Contains("TIMING"))
                                    json += @",""TIMING"":""<div style='text-align:centre;'><img src='../Images/Theme/search_wmark.png' style='cursor: pointer;' " +
                                            (!string.IsNullOrEmpty(TimeSheetClientEvents2.HistoryColumnClick)
                                                 ? @"onclick='" + TimeSheetClientEvents2.HistoryColumnClick + "(" + dr["ID"].ToTrim() + ")'"
                                                 : string.Empty) + "></div>\" ";
                                else if (row["FIELD_NAME"].ToTrim().Contains("EDITLOG"))
                                    json += @",""EDITLOG"":""<div style='text-align:centre;'><img src='../Images/Theme/search_wmark.png' style='cursor: pointer;' " +
                                            (!string.IsNullOrEmpty(TimeSheetClientEvents2.EditLogColumnClick)
                                                 ? @"onclick='" + TimeSheetClientEvents2.EditLogColumnClick + "(" + dr["ID"].ToTrim() + ")'"
                                                 : string.Empty) + "></div>\" ";
                                else if (row["FIELD_NAME"].ToTrim().ToUpper().Contains("SHIFTSETUP"))
                                    json += @",""SHIFTSETUP"":""<div style='text-align:centre;'><img src='../Images/MenuIcon/mnuTempSetup.gif' style='cursor: pointer;' " +
                                            (!string.IsNullOrEmpty(TimeSheetClientEvents2.ShiftDetailColumnClick)
                                                 ? @"onclick='" + TimeSheetClientEvents2.ShiftDetailColumnClick + "(" + dr["ID"].ToTrim() + ")'"
                                                 : string.Empty) + "></div>\" ";
                                else if (row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "").Equals("JOB"))
                                    json += @",""JOB"":""<div style='text-align:centre;'><img src='../Images/MenuIcon/mnuFdbck.gif' style='cursor: pointer;'" +
                                            (!string.IsNullOrEmpty(TimeSheetClientEvents2.JobNoColumnClick)
                                                 ? @"onclick=" + TimeSheetClientEvents2.JobNoColumnClick + "(" + dr["ID"].ToTrim() + ",'" + GridClientId + "')"
                                                 : string.Empty) + "></div>\" ";
                                else if (row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "").Equals("LIEU"))
                                    json += @",""LIEU"":""<div style='text-align:centre;'><img src='../Images/MenuIcon/mnuFdbck.gif' style='cursor: pointer;'" +
                                            (!string.IsNullOrEmpty(TimeSheetClientEvents2.OffInLieuColumnClick)
                                                 ? @"onclick=" + TimeSheetClientEvents2.OffInLieuColumnClick + "(" + dr["ID"].ToTrim() + ",'" + GridClientId + "')"
                                                 : string.Empty) + "></div>\" ";
                                else if (row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "").Equals("EDIT"))
                                    json += @",""EDIT"":""<div style='text-align:centre;'><img src='../Images/MenuIcon/mnuFdbck.gif' style='cursor: pointer;' id='btnEdit" + dr["ID"].ToTrim() + @"' " +
                                            (!string.IsNullOrEmpty(TimeSheetClientEvents2.EditColumnClick)
                                                 ? @"onclick=" + TimeSheetClientEvents2.EditColumnClick + "(" + dr["ID"].ToTrim() + ",'" + GridClientId + "')"
                                                 : string.Empty) + "></div>\" ";
                                else if (row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "").Equals("COPY"))
                                    json += @",""COPY"":""<div style='text-align:centre;'><img src='../Images/MenuIcon/mnuFdbck.gif' style='cursor: pointer;' id='btnCopy" + dr["ID"].ToTrim() + "' class='copy-to-css' ></div>\" ";

                            }
                        }
                        // Closes the cell object and then the row object.
                        json += "}}";//line append
                        if (count > 0) json += ",";

                    }
                    else
                    {
                        // Summary-row walk: only columns matched by IsSumColumn keep a value, and
                        // the rest become empty strings. For example, WK_HRS keeps its total while
                        // REMARK is sent as "". Values here are not HTML-encoded, and no icon
                        // cells are appended.
                        foreach (DataColumn column in CurrentDataSource.Columns)
                        {
                            itemCount--;
                            json += "\"" + JsonText(column.ColumnName) + "\":\"";
                            if (column.ColumnName == "DATE")
                            {
                                if (dr[column.ColumnName] != System.DBNull.Value)
                                {
                                    json += Convert.ToDateTime(dr[column.ColumnName]).ToString("dd/MM/yyyy") + "\"";
                                }
                                else
                                {
                                    json += JsonText(dr[column.ColumnName]) + "\"";
                                }
                            }
                            else if ((IsSumColumn(column.ColumnName)))
                            {
                                // Summary doubles follow the same DoubleFormat rule as normal
                                // rows.
                                if (TimeSheetToken.DoubleFormat != "" &&
                                    column.DataType == System.Type.GetType("System.Double"))
                                {
                                    json += JsonText(dr[column.ColumnName].ToDouble().ToString(TimeSheetToken.DoubleFormat)) + "\"";
                                }
                                else
                                {
                                    json += JsonText(dr[column.ColumnName]) + "\"";
                                }
                            }
                            else
                            {
                                json += string.Empty + "\"";
                            }
                            if (itemCount > 0) { json += ","; }
                        }

                        json += "}}";//line append
                        if (count > 0) json += ",";
                    }
                }
                json += "]";
                json += "}";
                return json;
            }

        }

        private string LayoutJson
        {
            get { return TimeSheetLayoutJson; }
        }

        /// <summary>
        /// Builds the colNames list as single-quoted, JavaScript-escaped DISPLAY_NAME values in
        /// layout order. It must give one caption per colModel entry, so it skips and inserts rows
        /// under the same tests as TimeSheetgridColumnJson. EMP_NAME rows are dropped, and the
        /// first EMP_NAME caption follows EMP_NO when DtDetail has that column. A null Layout
        /// yields an empty string.
        /// </summary>
        private string TimeSheetLayoutJson
        {
            get
            {
                string layoutJson = string.Empty;
                if (Layout != null)
                {
                    int count = Layout.Rows.Count;
                    foreach (DataRow row in Layout.Rows)
                    {
                        if (!row["FIELD_NAME"].ToTrim().Contains("EMP_NAME"))
                        {
                            count--;
                            if (row["FIELD_NAME"].ToTrim().ToUpper() == "DISABLED")
                            {
                                // Adjust permission rules: hr always has it, while sup, entry and
                                // emp have it only when SupAdjust, EntryAdjust or SelfAdjust is
                                // "1". Because && binds tighter than ||, each role is paired only
                                // with its own token.
                                if (!(((Access == "hr") || (Access == "sup" && TimeSheetToken.SupAdjust == "1")) || (Access == "entry" && TimeSheetToken.EntryAdjust == "1") || Access == "emp" && TimeSheetToken.SelfAdjust == "1")) continue;

                                layoutJson = layoutJson + @"'" + JsonText(row["DISPLAY_NAME"]) + @"'";
                            }
                            else if (row["FIELD_NAME"].ToTrim().ToUpper() == "EMP_NO")
                            {
                                if (DtDetail != null && DtDetail.Columns.Contains("EMP_NAME"))
                                {
                                    // FIELD_NAME must not be null in any layout row, since Trim is
                                    // called on it.
                                    var r1 = Layout.AsEnumerable().Where(x => x.Field<string>("FIELD_NAME").Trim().Contains("EMP_NAME"));
                                    // For example, layout rows EMP_NO 'No.' and EMP_NAME 'Name'
                                    // produce 'No.','Name' here.
                                    layoutJson = layoutJson + "'" + JsonText(row["DISPLAY_NAME"]) + "'" + (r1.Any() ? ",'" + JsonText(r1.First().Field<string>("DISPLAY_NAME")) + "'" : "");
                                }
                                else
                                    layoutJson = layoutJson + @"'" + JsonText(row["DISPLAY_NAME"]) + @"'";
                            }
                            else
                            {
                                layoutJson = layoutJson + @"'" + JsonText(row["DISPLAY_NAME"]) + @"'";
                            }

                            if (count > 0) { layoutJson += ","; }
                        }
                    }
                }
                return layoutJson;
            }
        }

        /// <summary>
        /// Column model used by RenderingGrid. It is built from Layout, not MainLayout.
        /// </summary>
        protected override string JsonColumns
        {
            get { return TimeSheetgridColumnJson; }
        }

        /// <summary>
        /// Builds a colModel list from MainLayout. The name drops "$" while jsonmap keeps the raw
        /// FIELD_NAME, hidden follows VISIBLE, and hr users get every column editable with float
        /// keypress and blur checks. MainLayout must be set when this is read.
        /// </summary>
        private string MaingridColumnJson
        {
            get
            {
                string columnJSON = string.Empty;
                var count = MainLayout.Rows.Count;
                foreach (DataRow row in MainLayout.Rows)
                {
                    count--;
                    string jsonstr = "{";
                    jsonstr += "name:'" + (row["FIELD_NAME"].ToTrim().StartsWith("$") ? row["FIELD_NAME"].ToTrim().Replace("$", "") : row["FIELD_NAME"].ToTrim()) + "',";
                    jsonstr += "width:'" + row["WIDTH"].ToTrim() + "',";
                    jsonstr += "jsonmap:'cell." + row["FIELD_NAME"].ToTrim() + "'";
                    if (row["VISIBLE"].ToTrim() != "1")
                    {
                        jsonstr += ",hidden:true";
                    }
                    if (Access == "hr")
                        jsonstr += @",editable: true,editoptions: { dataEvents: [{ type: 'keypress', fn: function (e) { FloatInputControl(this,e); } },{ type: 'blur', fn: function (e) { FloatInputVerification(e); } }]}"; 
                                                   
                    
                    columnJSON = columnJSON + jsonstr + "}";
                    if (count > 0) { columnJSON += ","; }
                }
                return columnJSON;
            }
        }

        /// <summary>
        /// Builds the colModel list from Layout with the same row order and skips as
        /// TimeSheetLayoutJson. Each entry gets a name and jsonmap without "$", a fixed width,
        /// hidden flags, and a frozen flag while the countdown lasts. Edit settings are then chosen
        /// by the field name. Layout must not be null.
        /// </summary>
        private string TimeSheetgridColumnJson
        {
            get
            {
                string columnJSON = string.Empty;
                var count = Layout.Rows.Count;
                // Local copy, so the countdown leaves the FrozenColumns property unchanged for
                // later renders.
                var frozenColumns = FrozenColumns;
                // EMP_NAME rows are skipped here and re-added right after EMP_NO in the switch
                // below.
                foreach (DataRow row in Layout.Rows.Cast<DataRow>().Where(dr => !(dr["FIELD_NAME"].ToTrim().Contains("EMP_NAME"))))
                {
                    count--;
                    string jsonstr = "{";
                    jsonstr += "name:'" + (row["FIELD_NAME"].ToTrim().StartsWith("$") ? row["FIELD_NAME"].ToTrim().Replace("$", "") : row["FIELD_NAME"].ToTrim()) + "',";
                    jsonstr += "width:'" + row["WIDTH"].ToTrim() + "',fixed:true,";
                    jsonstr += "jsonmap:'cell." + row["FIELD_NAME"].ToTrim().Replace("$", "") + "'";
                    // $EDIT is always hidden, and hidedlg also keeps it out of the column chooser,
                    // even though its icon cells are still present in the data.
                    if (row["VISIBLE"].ToTrim() != "1" || row["FIELD_NAME"].ToTrim().Equals("$EDIT"))
                    {
                        jsonstr += ",hidden:true,hidedlg:true";
                    }

                    bool frozen = false;

                    // Worked example with FrozenColumns 2 and layout rows ID (hidden), EMP_NO,
                    // DATE, SHIFT. ID is frozen and the count stays 2; EMP_NO brings it to 1 and
                    // DATE to 0; SHIFT is not frozen. The default -1 freezes nothing.
                    if (frozenColumns > 0)
                    {
                        frozen = true;
                        jsonstr += ",frozen:true";
                        if (row["VISIBLE"].ToTrim() == "1")
                        {
                            frozenColumns--;
                        }
                    }

                    string fieldName = row["FIELD_NAME"].ToTrim();
                    string editable = row["EDITABLE"].ToTrim();
                    // Upper-case key for the switch. Numbered families collapse into one case, so
                    // "_val03" becomes "_VAL", while fieldName keeps its original text for the
                    // dropdown call.
                    string runTimeFieldName = fieldName.ToUpper();
                    if (runTimeFieldName.StartsWith("_ADJ"))
                    {
                        runTimeFieldName = "_ADJ";
                    }
                    else if (runTimeFieldName.StartsWith("_VAL"))
                    {
                        runTimeFieldName = "_VAL";
                    }
                    else if (runTimeFieldName.StartsWith("_TXT"))
                    {
                        runTimeFieldName = "_TXT";
                    }
                    else if (runTimeFieldName.StartsWith("_ROUTE"))
                    {
                        runTimeFieldName = "_ROUTE";
                    }

                    //emp_name pin to emp_no                
                    switch (runTimeFieldName)
                    {
                        case "EMP_NO":
                            // Closes the EMP_NO object early and opens a new one for the first
                            // EMP_NAME layout row, which the closing brace after the switch
                            // completes. The inserted column shares EMP_NO's frozen state. WIDTH
                            // is read with Field<int>, so that layout column must be typed as int.
                            if (DtDetail != null && DtDetail.Columns.Contains("EMP_NAME"))
                            {
                                var result = Layout.AsEnumerable().Where(x => x.Field<string>("FIELD_NAME").Trim().Contains("EMP_NAME"));
                                if (result.Any())
                                    jsonstr = jsonstr + "},{name:'" + result.First().Field<string>("FIELD_NAME").Trim().Replace("$", "") + "',width:'" + result.First().Field<int>("WIDTH").ToTrim() + "',fixed:true,jsonmap:'cell." + result.First().Field<string>("FIELD_NAME").Trim().Replace("$", "") + "'" + (frozen ? ",frozen:true" : "");
                            }
                            break;
                        #region Time
                        case "TIMEIN":
                        case "TIMEOUT":
                        case "BK_IN":
                        case "BK_OUT":
                            // Builds dataEvents from the configured focus and blur function names.
                            // The comma before the blur handler appears only when a focus handler
                            // already exists. With neither name set, no editoptions are written.
                            string dataEvents = string.Empty;

                            if (!string.IsNullOrEmpty(TimeSheetClientEvents2.EnterTimingEditing))
                            {
                                dataEvents += "{ type: 'focus', fn: function (e) { " + TimeSheetClientEvents2.EnterTimingEditing + "(e); } }";
                            }
                            if (!string.IsNullOrEmpty(TimeSheetClientEvents2.ExitTimingEditing))
                            {
                                dataEvents += (dataEvents.Length > 0 ? "," : "") + "{ type: 'blur', fn: function (e) { " + TimeSheetClientEvents2.ExitTimingEditing + "(e); } }";
                            }

                            jsonstr += (Editable ? ",editable: true " : string.Empty);
                            if (!string.IsNullOrEmpty(dataEvents))
                            {
                                jsonstr = jsonstr + ",editoptions: { " + (!string.IsNullOrEmpty(dataEvents) ? "dataEvents: [" + dataEvents + "]" : string.Empty);
                                jsonstr += "}";
                            }
                            break;
                        #endregion
                        #region Other Time Character
                        // BK_HRS gets only the keypress constraint. Having its own case keeps it
                        // out of the default branch, so it follows Editable rather than Access.
                        case "BK_HRS":
                            jsonstr += (Editable ? ",editable: true " : string.Empty);
                            if (!string.IsNullOrEmpty(TimeSheetClientEvents2.DigiInputConstraint))
                            {
                                jsonstr = jsonstr + @",editoptions: { dataEvents: [{ type: 'keypress', fn: function (e) { " + TimeSheetClientEvents2.DigiInputConstraint + @"(this,e); } }]}";
                            }
                            break;
                        #endregion
                        #region Shifts
                        case "ACTUAL_SHIFT":
                            jsonstr += (Editable ? ",editable: true " : string.Empty);
                            // Dropdown editing through the client functions ValColumnDropDownList
                            // and GetDropDownValue, which receive the grid's client id and the
                            // layout field name.
                            jsonstr = jsonstr + @",edittype:'custom',editoptions: { 
    custom_element: function(val,option){return ValColumnDropDownList(" + GridClientId + @",val,option,'" + fieldName + @"');}, 
     custom_value: function(obj,type){return GetDropDownValue(" + GridClientId + @",obj,type);} 
} 
";
                            break;
                        #endregion
                        #region Common Settings

                        case "_ADJ":
                            jsonstr = jsonstr + @",edittype:'custom',editoptions: { 
    custom_element: function(val,option){return ValColumnDropDownList(" + GridClientId + @",val,option,'" + fieldName + @"');}, 
     custom_value: function(obj,type){return GetDropDownValue(" + GridClientId + @",obj,type);} 
} 
";
                            jsonstr += (Editable ? ",editable: true " : string.Empty);
                            break;
                        case "_VAL":
                            // An EDITABLE value of "ddl" gives a dropdown. Any other value gives a
                            // text box with the optional keypress constraint.
                            if (editable == "ddl")
                            {
                                jsonstr = jsonstr + @",edittype:'custom',editoptions: { 
    custom_element: function(val,option){return ValColumnDropDownList(" + GridClientId + @",val,option,'" + fieldName + @"');}, 
     custom_value: function(obj,type){return GetDropDownValue(" + GridClientId + @",obj,type);} 
} 
";
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(TimeSheetClientEvents2.DigiInputConstraint))
                                {
                                    jsonstr = jsonstr + @",editoptions: { dataEvents: [{ type: 'keypress', fn: function (e) { " + TimeSheetClientEvents2.DigiInputConstraint + @"(this,e); } }]}";
                                }
                            }
                            jsonstr += (Editable ? ",editable: true " : string.Empty);
                            break;
                        case "_TXT":
                            if (editable == "ddl")
                            {
                                jsonstr = jsonstr + @",edittype:'custom',editoptions: { 
    custom_element: function(val,option){return ValColumnDropDownList(" + GridClientId + @",val,option,'" + fieldName + @"');}, 
     custom_value: function(obj,type){return GetDropDownValue(" + GridClientId + @",obj,type);} 
} 
";
                            }
                            else if (editable == "lbl")//to make it uneditable
                            {
                                // Breaking before the editable flag leaves a "lbl" text column
                                // read-only, whatever Editable is.
                                break;
                            }
                            jsonstr += (Editable ? ",editable: true " : string.Empty);
                            break;
                        case "_ROUTE":
                            // Select editor whose options jqGrid loads from the given dataUrl.
                            jsonstr = jsonstr + @",edittype:'select',editoptions: { dataUrl:'WebService/TimeSheetService/GetTxtList'}";
                            jsonstr += (Editable ? ",editable: true " : string.Empty);
                            break;
                        #endregion
                        #region Check Boxes
                        case "EMP_REMARK":
                        case "SUP_REMARK":
                        case "JOB_NO":
                        case "ACTIVITY_NO":
                            // Remark, job and activity columns follow Editable only. JOB_NO and
                            // ACTIVITY_NO also match _editableColumnsWithDisable, but this case
                            // takes them before the default branch can.
                            jsonstr += (Editable ? ",editable: true " : string.Empty);
                            break;
                        case "DISABLED":
                            // Without adjust permission, continue ends this loop pass, so the
                            // partly built entry is dropped and no brace or comma is appended.
                            // TimeSheetLayoutJson drops the caption under the same test, keeping
                            // colNames and colModel aligned.
                            if (!(((Access == "hr") || (Access == "sup" && TimeSheetToken.SupAdjust == "1")) || (Access == "entry" && TimeSheetToken.EntryAdjust == "1") || Access == "emp" && TimeSheetToken.SelfAdjust == "1")) continue;
                            // edithidden lets form editing show the checkbox even when the layout
                            // hides the column.
                            jsonstr += @",editable: true,edittype:'checkbox'" + @",editrules:{edithidden:true}";
                            if (!string.IsNullOrEmpty(TimeSheetClientEvents2.DisableCheckBoxClick))
                            {
                                // The checkbox stores Y when ticked and N when not. editoptions is
                                // written only when a click handler is configured, so without one
                                // the 'Y:N' mapping is also absent.
                                jsonstr = jsonstr + @",editoptions:{ value : 'Y:N', dataEvents: [{ type: 'click', fn: function (e) { " + TimeSheetClientEvents2.DisableCheckBoxClick + @"(e); } }]}";
                            }
                            break;

                        #endregion
                        default:
                            // Remaining columns become editable only when three conditions hold:
                            // the name matches an editable-with-disable prefix, the user has
                            // adjust permission, and the layout has a DISABLED row. Editable is
                            // not consulted here. For example, WK_HRS for an hr user with a
                            // DISABLED row becomes editable.
                            if (IsEditableByDisable(fieldName))
                            {
                                if ((Access == "hr") || (Access == "sup" && TimeSheetToken.SupAdjust == "1") || (Access == "entry" && TimeSheetToken.EntryAdjust == "1") || Access == "emp" && TimeSheetToken.SelfAdjust == "1")
                                {
                                    if (Layout.Select("FIELD_NAME='DISABLED'").Length > 0)
                                    {
                                        jsonstr += @",editable: true";
                                        if (!string.IsNullOrEmpty(TimeSheetClientEvents2.DigiInputConstraint))
                                        {
                                            jsonstr = jsonstr + @",editoptions: { dataEvents: [{ type: 'keypress', fn: function (e) { " + TimeSheetClientEvents2.DigiInputConstraint + @"(this,e); } }]}";
                                        }
                                    }
                                }
                            }
                            break;
                    }

                    // Closes the entry. Entries dropped by continue never reach this point.
                    columnJSON = columnJSON + jsonstr + "}";
                    if (count > 0) { columnJSON += ","; }
                }
                return columnJSON;
            }
        }

        #endregion

        #region HTML
        /// <summary>
        /// Calls the base version with its default argument, so a table passed in here is not
        /// forwarded.
        /// </summary>
        protected override void GenerateMappingJson(DataTable dt = null)
        {
            base.GenerateMappingJson();
        }

        /// <summary>
        /// Builds and registers a script that defines GridControl_GlobalObject. Members beyond
        /// PopupWindowObj and SubgridEditing appear only when their setting applies, and the block
        /// is keyed by ClientID so each grid registers its own.
        /// </summary>
        protected override void GenerateGloablControlObject()
        {
            // Joins the prefixes into a quoted list such as 'WK_HRS','NM_HRS' with no leading
            // comma.
            string editableValue = _editableColumnsWithDisable.Aggregate(string.Empty, 
                (current, str) => current + ((string.IsNullOrEmpty(current) ? "'" + str + "'" : ",'" + str + "'")));

            string json = @"var GridControl_GlobalObject={";
            // An empty popup id is sent as the quoted text "null", not the JavaScript null value.
            json += "\"PopupWindowObj\":\"" + (!string.IsNullOrEmpty(PopupWindowControlId)
                                       ? PopupWindowControlId
                                       : "null")
                    + "\"";
            json += @",
""SubgridEditing"":false";
            if (Editable)
            {
                json += @",
""EditableColumnsWithDisable"":[" + editableValue + "]";
                // An employee remark is required for emp users when NeedEmpRemark is "1" and for
                // entry users when NeedEntryRemark is "1". A supervisor remark is required for sup
                // or hr users when NeedSupRemark is "1".
                json += @",
""NeedEmpRemark"":" + ((TimeSheetToken.NeedEmpRemark == "1" && Access == "emp") ||
                                                      (TimeSheetToken.NeedEntryRemark == "1" && Access == "entry")
                           ? "true"
                           : "false");
                json += @",
""NeedSupRemark"":" + ((TimeSheetToken.NeedSupRemark == "1" &&
                      (Access == "sup" || Access == "hr"))
                         ? "true"
                         : "false");
            }
            if (!string.IsNullOrEmpty(ColumnControlId))
            {
                json += @",
""ColumnShowHideControl"":""" + (!string.IsNullOrEmpty(ColumnControlId) ? ColumnControlId : "null") +
                        "\"";
            }
            if (!string.IsNullOrEmpty(HiddenColumnsContainer))
            {
                json += @",
""HiddenColumnsContainer"":""" + (!string.IsNullOrEmpty(HiddenColumnsContainer)
                                       ? HiddenColumnsContainer
                                       : "null") + "\"";
            }
            if (!string.IsNullOrEmpty(PostbackTriggerId))
            {
                json += @",
""PostbackTrigger"":""" + (!string.IsNullOrEmpty(PostbackTriggerId) ? PostbackTriggerId : "null") +
                        "\"";
            }
            json += @"};
";
            // addScriptTags is true, so the framework wraps the text in script tags. A second
            // registration with the same type and key is ignored.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + @"GlobalControlJsonObject", json, true);
        }
        #endregion

        #region Grid Rendering
        /// <summary>
        /// Builds the jqGrid startup script: a document-ready function that creates the grid from
        /// the data string, captions, column model and event options. For editable grids it then
        /// walks the row ids and adds the pager buttons. Captions and column model come from the
        /// same Layout, so their counts must match.
        /// </summary>
        public override void RenderingGrid()
        {
            string initRowStatement = "";
            if (Editable)
            {
                initRowStatement = " $this.jqGrid('editRow', ids[i], true);";
            }
            // Controls both the loadComplete row-editing option and the dropdown binding calls in
            // the editable loop. While it is false, neither is emitted.
            bool addBindDropDownWithColumn = false;
            string onloadOption = @"loadComplete: function () {
                                        var $this = $(this), ids = $this.jqGrid('getDataIDs'), i, l = (ids.length - 1) ;
                                        if ( (l-1) >= 0 ) {
                                        for (var i = (l - 1); i >= 0; i--) { " + initRowStatement + @" }   
                                        }
                                    }, ";
            if (!addBindDropDownWithColumn)
                onloadOption = "";
            string dataStr = JsonDataSource;
            if (string.IsNullOrEmpty(dataStr))
                dataStr = @"{""total"": ""1"",""page"": ""1"",""records"": ""0"",""rows"":[]}";
            // Opens a document-ready function whose closing "});" is appended last, so every later
            // fragment lands inside it. rowNum equals the row count, putting all rows on one page
            // with paging buttons off. Edits post to the SaveTimeSheet web method.
            string onloadScript = @" $(function () {$('#" + GridClientId + @"').jqGrid({datastr:" +
                                 dataStr + @",mtype: 'POST',
                                editurl:'../TimeSheet/WebService/TimeSheetService.asmx/SaveTimeSheet',
                                datatype: 'jsonstring',height: 'auto',
                                autowidth: true,
                                shrinkToFit: true,
                                colNames: [" + LayoutJson + @"],colModel: [" + JsonColumns + @"],rowNum: " +
                                 (DtDetail != null ? DtDetail.Rows.Count : 0) + @",rowList: [],
                                pgbuttons: false,
                                pgtext: null,
                                pager: '#" + PagerClientId + @"',gridview: true,
                                sortname: 'ID',
                                prmNames: { nd: null },
                                jsonReader: {
                                    repeatitems: false,
                                    id: 'ID'
                                },multiselect: true,
                                viewrecords: false,
                                sortorder: 'asc', " + onloadOption + @"caption: ''" + generalEventsHandlers +
                                 @"
                            });";

            // Editable grids run FindCheckBoxAndAppendSelectRow over the row ids, then append
            // EditingConfiguration and the pager buttons.
            if (Editable)
            {
                onloadScript += @"var tGrid = $('#" + ClientID + @"_Grid'), ids = tGrid.jqGrid('getDataIDs'), i, l = (ids.length - 1) ; for (i = 0; i < l; i++) { ";
                if (addBindDropDownWithColumn)
                {
                    onloadScript += @" BindDropDownList(ids[i]);  ShowHideDisableAssociateControls(ids[i]); ";
                }
                onloadScript += @" FindCheckBoxAndAppendSelectRow(ids[i]); ";
                onloadScript += @" }";

                onloadScript += EditingConfiguration;
                onloadScript += PagerEdtingEventsHandlers;
            }
            // Column-chooser handlers are appended only when ColumnControlId is set.
            onloadScript += (!string.IsNullOrEmpty(ColumnControlId) ? ColumnShowHideHandlers : "");
            onloadScript += @"});";
            // The mapping script and global-object script are registered in the same pass as the
            // startup script.
            GenerateMappingJson();
            GenerateGloablControlObject();
            // The startup script is keyed by ClientID, so each grid on a page gets its own script.
            Page.ClientScript.RegisterStartupScript(Page.GetType(), ClientID + "_GridScript", onloadScript, true);
        }

        /// <summary>
        /// When a column chooser is configured, adds a script tag for the jqGrid setcolumns plugin
        /// under the BaseGrid type before the base pre-render runs. addScriptTags is not passed, so
        /// the tag is written exactly as given.
        /// </summary>
        protected override void OnPreRender(System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(ColumnControlId))
            {
                Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), ClientID + "TimeSheetClientEventsScript", "\n" + @"<script src='" + ResolveClientUrl("~/js/jQGrid/" +
                                                                                                                       "plugins/grid.setcolumns.js") + @"'></script>");
            }
            base.OnPreRender(e);
        }

        /// <summary>
        /// Builds extra jqGrid callback options from the configured client function names, leaving
        /// out any option whose name is empty. Each option starts with a comma because
        /// RenderingGrid appends the result right after caption. Every callback passes the grid's
        /// client id first; for example, onSelectRow calls the named function with (gridId, rowID,
        /// state).
        /// </summary>
        protected override string generalEventsHandlers
        {
            get
            {
                string localHandler = string.Empty;
                if (!string.IsNullOrEmpty(TimeSheetClientEvents2.GridComplete))
                {
                    localHandler += @",
gridComplete : function(){" + TimeSheetClientEvents2.GridComplete + "(" + GridClientId + @");}";

                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents2.OnSelectAll))
                {
                    localHandler = localHandler + @",
onSelectAll : function(aRowids,status){" + TimeSheetClientEvents2.OnSelectAll + "(" + GridClientId + @",aRowids,status);}";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents2.BeforeSelectRow))
                {
                    localHandler = localHandler + @",
beforeSelectRow :function(rowid, e){" + TimeSheetClientEvents2.BeforeSelectRow + "(" + GridClientId + @",rowid, e);}";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents2.OndblClickRow))
                {
                    localHandler = localHandler + @",
ondblClickRow :function(rowID){" + TimeSheetClientEvents2.OndblClickRow + "(" + GridClientId + @",rowID);}";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents2.OnSelectRow))
                {
                    localHandler = localHandler + @",
onSelectRow :function(rowID, state){" + TimeSheetClientEvents2.OnSelectRow + "(" + GridClientId + @",rowID,state);}";
                }
                return localHandler;
            }
        }

        #region Edit Configuration

        /// <summary>
        /// Returns an empty string, so RenderingGrid appends nothing at this point.
        /// </summary>
        private string EditingConfiguration
        {
            get
            {
                string editConfiguration = string.Empty;

                return editConfiguration;
            }
        }

        /// <summary>
        /// Adds pager buttons through jqGrid navGrid. Edit and add follow FooterEdit and
        /// FooterInsert, delete appears only for hr, and search and view are off. The next three
        /// objects are the edit, add and delete options in that order. Only the delete options are
        /// filled, with configured functions for serialising the request and formatting an error,
        /// plus an after-complete call that alerts any exception.
        /// </summary>
        private string PagerEdtingEventsHandlers
        {
            get
            {
                return @" $('#" + GridClientId + @"').jqGrid('navGrid', '#" + PagerClientId + @"', 
                                    { 
                                      edit:" + (FooterEdit ? "true" : "false") + @", 
                                      add: " + (FooterInsert ? "true" : "false") + @",
                                      search: false, del: " + (Access == "hr" ? "true" : "false") + @", 
                                      view: false 
                                    },{},
                                  {},
                                    {" + (!string.IsNullOrEmpty(TimeSheetClientEvents2.BeforeSubmitDelete) ? "serializeDelData :function(postdata) {\r\n                                           return " + TimeSheetClientEvents2.BeforeSubmitDelete + " (" + GridClientId + ",postdata);\r\n                                        }," : "")
                                      + (!string.IsNullOrEmpty(TimeSheetClientEvents2.FormDeleteSubmittedError) ? "errorTextFormat :function(response) {\r\n" + 
                                      @"                                           return " + TimeSheetClientEvents2.FormDeleteSubmittedError + " (response);\r\n                                        }," : "")
                                      + (!string.IsNullOrEmpty(TimeSheetClientEvents2.AfterSubmitDelete) ?
                                      " afterComplete: function(response, postdata, formid) { \r\n                                        try { " + TimeSheetClientEvents2.AfterSubmitDelete + @"();} catch(e) {alert(e);}    }" : "") + @"}
                                );";
            }
        }
        #endregion

        /// <summary>
        /// Returns an empty string, so the column chooser gets only the setcolumns plugin added in
        /// OnPreRender.
        /// </summary>
        private string ColumnShowHideHandlers
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion
        /// <summary>
        /// Prefix test against _footerColumnPrefix, used for summary rows. For example, "_OT2" and
        /// "EMP_NO" keep their values, while "REMARK" is blanked.
        /// </summary>
        private bool IsSumColumn(string column)
        {
            return _footerColumnPrefix.Any(footer => column.StartsWith(footer));
        }

        /// <summary>
        /// Encodes ToTrim's result with JavaScriptStringEncode, escaping quotes, backslashes and
        /// control characters for use inside a quoted literal. It adds no surrounding quotes, so
        /// callers write those themselves.
        /// </summary>
        private static string JsonText(object value)
        {
            return HttpUtility.JavaScriptStringEncode(value.ToTrim());
        }
    }
}
