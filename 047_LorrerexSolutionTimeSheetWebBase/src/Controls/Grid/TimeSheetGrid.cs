/*
 * Turns a DataSet and layout DataTables into client script for a jqGrid time sheet. The script
 * holds a jsonstring data source, column captions (colNames), column models (colModel) and a
 * global control object, and it is registered with the page. Without a subgrid, one table feeds
 * the grid and its columns come from Layout. With EnableSubGrid, Tables[0] feeds the outer grid
 * with columns from MainLayout, and the subgrid's captions and models, built from Layout, are
 * embedded for the expand handler. RenderingGrid is the entry point. It builds the column JSON
 * before calling GenerateGloablControlObject, because building the columns fills MandatoryInput
 * and the global object then reads it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid
{
    /// <summary>
    /// Time sheet grid for generating columns for Time Sheet, reading mapping json file for column's mapping,
    /// generating serialized datasource for client script scrip, adding editing ability to grid
    /// </summary>
    [DefaultProperty("Text"), ToolboxItem(true), ToolboxData("<{0}:TimeSheetGrid runat=server></{0}:TimeSheetGrid>")]
    public class TimeSheetGrid : BaseGrid
    {
        #region Public Contance members

        /// <summary>
        /// A Layout FIELD_NAME that starts with this sign marks a virtual column. The sign is
        /// stripped from the jqGrid name, and TimeSheetJsonData appends the values of these rows
        /// after the real data columns.
        /// </summary>
        public const string VirtualColumnSign = "$";

        #endregion

        #region Private Members

        /// <summary>
        /// Checked against a virtual layout FIELD_NAME when the Career token is "1". On a match,
        /// the value is read from the data column whose name is the field name with the sign
        /// removed.
        /// </summary>
        private readonly string[] _empProsColumns =
            new string[] { "DEPARTMENT_CODE", "COST_CENTRE_CODE", "SECTION_CODE", "OCCUPATION_CODE", "COMPANY_CODE" };

        /// <summary>
        /// Prefixes, not exact names. IsEditableByDisable uses StartsWith, so "_OT1" matches "_OT"
        /// and "WK_HRS_X" matches "WK_HRS". GenerateGloablControlObject also sends this list to the
        /// client as a quoted array.
        /// </summary>
        private readonly string[] _editableColumnsWithDisable =
            new[] {
                      "ACCUM_HRS",
                      "WK_HRS",
                      "NM_HRS",
                      "LT_HRS",
                      "UT_HRS",
                      "LT_YN",
                      "UT_YN",
                      "BK_HRS",
                      "BK_LT_HRS",
                      "TEA_BK_HRS",
                      "TEA_BK_LT_HRS",
                      "PH_DAY",
                      "PH_HRS",
                      "_OT",
                      "_DR",
                      "_PR",
                      "_ALW",
                      "_AMT"
                  };

        /// <summary>
        /// Prefixes used by IsSumColumn. In a sum row, only columns whose names start with one of
        /// these keep their value and every other cell is written empty. For example, "LV_ANNUAL"
        /// keeps its value because it starts with "LV", while "TIMEIN" is blanked.
        /// </summary>
        private readonly string[] _footerColumnPrefix = new[] {
                                                                  "EMP_NO",
                                                                  "DATE",
                                                                  "STATUS",
                                                                  "SHIFT",
                                                                  "_OT",
                                                                  "_ALW",
                                                                  "_DR",
                                                                  "_PR",
                                                                  "NM_HRS",
                                                                  "WK_HRS",
                                                                  "PH_DAY",
                                                                  "PH_HRS",
                                                                  "LT_HRS",
                                                                  "UT_HRS",
                                                                  "BK_HRS",
                                                                  "BK_LT_HRS",
                                                                  "BK_UT_HRS",
                                                                  "TEA_BK_HRS",
                                                                  "TEA_BK_LT_HRS",
                                                                  "LV",
                                                                  "ODD",
                                                                  "ACCUM_HRS",
                                                                  "_AMT",
                                                                  "_VAL",
                                                                  "DISABLED",
                                                                  "LIEU_HRS",
                                                                  "LIEU_DAY",
                                                                  "PAID_HRS",
                                                                  "ACTUAL_HRS"
                                                              };

        /// <summary>
        /// Backing field for Caption. An empty value is replaced by the default text when read.
        /// </summary>
        private string _caption = string.Empty;

        #endregion

        #region Public Properties

        /// <summary>
        /// Custom grid caption
        /// </summary>
        public string Caption
        {
            get
            {
                // A null or empty caption falls back to the fixed default, so the getter never
                // returns an empty string.
                if (string.IsNullOrEmpty(_caption))
                {
                    return "Time Sheet";
                }
                return _caption;
            }
            set { _caption = value; }
        }

        /// <summary>
        /// Outer grid DataTable
        /// </summary>
        public DataTable MainLayout { get; set; }

        /// <summary>
        /// Whether controller needs to generate subgrid
        /// </summary>
        public bool EnableSubGrid { get; set; }

        /// <summary>
        /// Dataset table for generating Grid
        /// </summary>
        public DataTable CurrentDataSource
        {
            get
            {
                // Without a subgrid the grid shows the detail table, which is Tables[0] when only
                // one table exists. With a subgrid the outer grid shows Tables[0], and the detail
                // rows are meant for the subgrid.
                if (!EnableSubGrid)
                {
                    return DtDetail;
                }
                return DtMain;
            }
        }

        /// <summary>
        /// Field relating the main grid rows to the subgrid rows
        /// </summary>
        public string RelationField { get; set; }

        #endregion

        #region Private Properties

        /// <summary>
        /// Dataset main Datatable
        /// </summary>
        private DataTable DtMain
        {
            get
            {
                // Non-null only in subgrid mode with at least two tables. The subgrid branch of
                // RenderingGrid reads DtMain.Rows.Count, so that mode needs a second table.
                if (EnableSubGrid && DataSource != null && DataSource.Tables.Count > 1 && DataSource.Tables[0] != null)
                {
                    return DataSource.Tables[0];
                }
                return null;
            }
        }

        /// <summary>
        /// dataset detail table
        /// </summary>
        private DataTable DtDetail
        {
            get
            {
                // With a subgrid and two or more tables the detail is Tables[1]. Otherwise it
                // falls back to Tables[0]. It returns null when DataSource is null or has no
                // tables.
                if (EnableSubGrid && DataSource != null && DataSource.Tables.Count > 1 && DataSource.Tables[1] != null)
                {
                    return DataSource.Tables[1];
                }
                if (DataSource != null && DataSource.Tables.Count > 0 && DataSource.Tables[0] != null)
                {
                    return DataSource.Tables[0];
                }
                return null;
            }
        }

        #endregion

        #region Public members

        /// <summary>
        /// Column control id, typically to hide columns on the grid
        /// </summary>
        public string ColumnControlId { get; set; }

        /// <summary>
        /// Popup window client control id for version history and copy to selected controls 
        /// </summary>
        public string PopupWindowControlId { get; set; }

        /// <summary>
        /// Whether Grid's footer editing buttons should be enabled
        /// </summary>
        public bool FooterEdit { get; set; }

        /// <summary>
        /// Whether Grid's footer inserting buttons should be enabled
        /// </summary>
        public bool FooterInsert { get; set; }

        /// <summary>
        /// Whether Grid should be editable
        /// </summary>
        public bool Editable { get; set; }

        /// <summary>
        /// Client id of the hidden-columns holder. It is written into the global control object
        /// only when set.
        /// </summary>
        public string HiddenColumnsContainer { get; set; }

        /// <summary>
        /// How many Freze columns should be generated
        /// </summary>
        private int _frozenColumns = -1;

        /// <summary>
        /// Defaults to -1, which freezes nothing. A positive value N freezes the first N visible
        /// columns of the time sheet column model, and hidden columns do not count toward N.
        /// </summary>
        public int FrozenColumns
        {
            get { return _frozenColumns; }
            set { _frozenColumns = value; }
        }

        /// <summary>
        /// Timesheet customised events binding
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TimeSheetClientEvents TimeSheetClientEvents
        {
            get
            {
                // The first read creates an empty instance and stores it in ViewState, so the
                // getter never hands back null, even after null was assigned.
                if (ViewState["TimeSheetClientEvents"] == null)
                {
                    ViewState["TimeSheetClientEvents"] = new TimeSheetClientEvents();
                }
                return (TimeSheetClientEvents)ViewState["TimeSheetClientEvents"];
            }
            set { ViewState["TimeSheetClientEvents"] = value; }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Serialized JSON string for TimeSheetGrid
        /// </summary>
        protected override string JsonDataSource
        {
            get
            {
                // Empty when there is no DataSource. Otherwise subgrid mode serializes the outer
                // table generically and the normal mode uses the time sheet serializer.
                if (DataSource != null)
                {
                    return EnableSubGrid ? SummaryDataJson : TimeSheetJsonData;
                }
                return string.Empty;
            }
        }

        private string SummaryDataJson
        {
            get
            {
                // Uses fixed total and page values of "1" so jqGrid treats all rows as one page.
                // The records count is the row count of the outer table.
                var summaryJsonData = "{\"total\": \"1\"," +
                                      "\"page\": \"1\"," +
                                      "\"records\": \"" + CurrentDataSource.Rows.Count.ToTrim() + "\"," +
                                      "\"rows\":[";

                var uniqueCounter = 0;
                // Row ids are a running counter starting at 0, not the table's ID column. Every
                // column is written as a string that has been JavaScript-encoded only.
                foreach (DataRow dr in CurrentDataSource.Rows)
                {
                    summaryJsonData += "{";
                    summaryJsonData += "\"id\": \"" + uniqueCounter + "\",";
                    //Iterate each column
                    summaryJsonData += "\"cell\":{";

                    //If there is more then one column...
                    summaryJsonData = CurrentDataSource.Columns.Cast<DataColumn>().Aggregate(summaryJsonData, (current, dc) => current + ("\"" + dc.ColumnName + "\":\"" + HttpUtility.JavaScriptStringEncode(dr[dc.ColumnName].ToTrim()) + "\","));
                    // Drops the comma that the Aggregate call leaves after the last column pair
                    // before the cell object is closed.
                    summaryJsonData = summaryJsonData.Substring(0, summaryJsonData.Length - 1);
                    summaryJsonData += "}},";
                    uniqueCounter++;
                }

                //Closing the JSON object
                summaryJsonData += "]";
                summaryJsonData += "}";
                return summaryJsonData;
            }
        }

        /// <summary>
        /// Builds the jqGrid jsonstring for the time sheet rows. Normal rows carry every column
        /// plus virtual columns. Sum rows carry only summary columns and may have their id blanked.
        /// </summary>
        public virtual string TimeSheetJsonData
        {
            get
            {
                var timeSheetJsonData = new StringBuilder();
                timeSheetJsonData.Append("{\"total\": \"1\"," +
                                      "\"page\": \"1\"," +
                                      "\"records\": \"" + CurrentDataSource.Rows.Count.ToTrim() + "\"," +
                                      "\"rows\":[");
                // Counts down once per row and writes a comma only while rows remain. With 3 rows,
                // rows one and two get a trailing comma (2 and 1 left) and the last gets none (0
                // left).
                var totalRows = CurrentDataSource.Rows.Count;
                foreach (DataRow dr in CurrentDataSource.Rows)
                {
                    //whether it is sum row
                    var isSum = CurrentDataSource.Columns.Contains("SUM") && dr["SUM"].ToTrim() == "1";
                    //row id
                    var rcId = dr["ID"].ToTrim();

                    // A sum row keeps its ID only when the SplitAdjust or WeeklyAdjust token is
                    // "1" and EMP_NO is filled. For example, a per-employee subtotal keeps its id
                    // under weekly adjust, while a grand total with an empty EMP_NO, or any sum
                    // row when neither token is "1", gets an empty id.
                    if (isSum)
                    {
                        if (TimeSheetToken.SplitAdjust == "1" || TimeSheetToken.WeeklyAdjust == "1")
                        {
                            if (string.IsNullOrEmpty(dr["EMP_NO"].ToTrim()))
                            {
                                rcId = string.Empty;
                            }
                        }
                        else
                        {
                            rcId = string.Empty;
                        }
                    }
                    totalRows--;

                    timeSheetJsonData.Append("{");
                    timeSheetJsonData.Append("\"id\": \"" + HttpUtility.JavaScriptStringEncode(rcId) + "\",");
                    timeSheetJsonData.Append("\"cell\":{");
                    // Same countdown as for rows, applied to columns, so no comma follows the last
                    // real column. Any virtual columns added afterwards bring their own leading
                    // comma.
                    var colCounter = CurrentDataSource.Columns.Count;

                    if (!isSum)
                    {
                        //Iterate each column
                        foreach (DataColumn dc in CurrentDataSource.Columns)
                        {
                            colCounter--;
                            timeSheetJsonData.Append("\"" + dc.ColumnName + "\":\"");
                            // Columns named DATE or ending in _DATE are formatted as dd/MM/yyyy. A
                            // DBNull value is written through ToTrim instead of being converted.
                            if (dc.ColumnName == "DATE" || dc.ColumnName.EndsWith("_DATE"))
                            {
                                if (dr[dc.ColumnName] != DBNull.Value)
                                {
                                    timeSheetJsonData.Append(Convert.ToDateTime(dr[dc.ColumnName]).ToString("dd/MM/yyyy") + "\"");
                                }
                                else
                                {
                                    timeSheetJsonData.Append(dr[dc.ColumnName].ToTrim() + "\"");
                                }
                            }
                            else
                            {
                                // Double columns use the DoubleFormat token only when it is
                                // non-empty. These formatted numbers are written without any
                                // encoding.
                                if (TimeSheetToken.DoubleFormat != "" && dc.DataType == Type.GetType("System.Double"))
                                {
                                    timeSheetJsonData.Append(dr[dc.ColumnName].ToDouble().ToString(TimeSheetToken.DoubleFormat) + "\"");

                                }
                                else
                                {
                                    // Other values are HTML-encoded first, so markup shows as text
                                    // in the cell, then JavaScript-encoded, so quotes and
                                    // backslashes cannot end the string literal.
                                    timeSheetJsonData.Append(HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(dr[dc.ColumnName].ToTrim())) + "\"");
                                }

                            }

                            if (colCounter > 0)
                            {
                                timeSheetJsonData.Append(",");
                            }
                        }

                        // Picks the Layout rows whose FIELD_NAME begins with the virtual sign.
                        // Each one that matches a branch below appends a ",name:value" pair after
                        // the real columns. A virtual row that matches no branch adds nothing.
                        var rows = Layout.Select("FIELD_NAME like '" + VirtualColumnSign + "%'");
                        if (rows.Length > 0)
                        {
                            foreach (DataRow row in rows)
                            {
                                //If it is career component and need visualize related employee's properties, then add corresponding columns with designed value
                                if (TimeSheetToken.Career == "1" && _empProsColumns.Contains(row["FIELD_NAME"].ToTrim()))
                                {
                                    var fieldName = row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "");
                                    timeSheetJsonData.Append(",\"" + fieldName + "\":\"" + HttpUtility.JavaScriptStringEncode(Convert.ToString(dr[fieldName])) + "\"");
                                }
                                else if (row["FIELD_NAME"].ToTrim().Contains("TIMING"))
                                {
                                    // The cell value is an HTML fragment with a clickable image.
                                    // The onclick attribute is written only when a history handler
                                    // is configured, and it calls that handler with the row's ID.
                                    timeSheetJsonData.Append(
                                 ",\"TIMING\":\"" + "<div style='text-align:centre;'>" +
                                 "<img src='../Images/Theme/search_wmark.png' style='cursor: pointer;' " + (!string.IsNullOrEmpty(TimeSheetClientEvents.HistoryColumnClick)
                                                                                                                 ? "onclick='" + TimeSheetClientEvents.HistoryColumnClick + "(" + dr["ID"].ToTrim() +
                                                                                                                    ")'" : string.Empty) + ">" + "</div>\" ");
                                }
                                else if (row["FIELD_NAME"].ToTrim().Contains("EDITLOG"))
                                {
                                    // Same icon pattern as TIMING, wired to the edit-log handler
                                    // with the row ID.
                                    timeSheetJsonData.Append(
                                 ",\"EDITLOG\":\"" + "<div style='text-align:centre;'>" +
                                 "<img src='../Images/Theme/search_wmark.png' style='cursor: pointer;' " + (!string.IsNullOrEmpty(TimeSheetClientEvents.EditLogColumnClick)
                                                                                                                 ? "onclick='" + TimeSheetClientEvents.EditLogColumnClick + "(" + dr["ID"].ToTrim() +
                                                                                                                    ")'" : string.Empty) + ">" + "</div>\" ");
                                }
                                else if (row["FIELD_NAME"].ToTrim().ToUpper().Contains("SHIFTSETUP"))
                                {
                                    // Uses the setup icon and calls the shift-detail handler with
                                    // the row ID when one is configured.
                                    timeSheetJsonData.Append(
                                ",\"SHIFTSETUP\":\"" + "<div style='text-align:centre;'>" +
                                "<img src='../Images/MenuIcon/mnuTempSetup.gif' style='cursor: pointer;' " + (!string.IsNullOrEmpty(TimeSheetClientEvents.ShiftDetailColumnClick)
                                                                                                                ? "onclick='" + TimeSheetClientEvents.ShiftDetailColumnClick + "(" + dr["ID"].ToTrim() +
                                                                                                                   ")'" : string.Empty) + ">" + "</div>\" ");
                                }
                                else if (row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "").Equals("JOB"))
                                {
                                    // JOB, LIEU, EDIT, COPY and FILE pass both the row ID and
                                    // GridClientId to their handlers, so the client function knows
                                    // which grid was clicked.
                                    timeSheetJsonData.Append(
                                ",\"JOB\":\"" + "<div style='text-align:centre;'>" +
                                "<img src='../Images/MenuIcon/mnuFdbck.gif' style='cursor: pointer;'" + (!string.IsNullOrEmpty(TimeSheetClientEvents.JobNoColumnClick)
                                                                                                         ? "onclick=" + TimeSheetClientEvents.JobNoColumnClick + "(" + dr["ID"].ToTrim() + ",'" + GridClientId +
                                                                                                           "')" : string.Empty) + ">" + "</div>\" ");
                                }
                                else if (row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "").Equals("LIEU"))
                                {
                                    timeSheetJsonData.Append(
                                ",\"LIEU\":\"" + "<div style='text-align:centre;'>" +
                                "<img src='../Images/MenuIcon/mnuFdbck.gif' style='cursor: pointer;'" + (!string.IsNullOrEmpty(TimeSheetClientEvents.OffInLieuColumnClick)
                                                                                                            ? "onclick=" + TimeSheetClientEvents.OffInLieuColumnClick + "(" + dr["ID"].ToTrim() + ",'" +
                                                                                                              GridClientId + "')" : string.Empty) + ">" + "</div>\" ");
                                }
                                else if (row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "").Equals("EDIT"))
                                {
                                    // The image id is btnEdit followed by the row ID, which gives
                                    // each row's edit button its own element id.
                                    timeSheetJsonData.Append(
                                ",\"EDIT\":\"" + "<div style='text-align:centre;'>" +
                                "<img src='../Images/MenuIcon/mnuFdbck.gif' style='cursor: pointer;' id='btnEdit" + dr["ID"].ToTrim() + "' " +
                                (!string.IsNullOrEmpty(TimeSheetClientEvents.EditColumnClick)
                                     ? "onclick=" + TimeSheetClientEvents.EditColumnClick + "(" + dr["ID"].ToTrim() + ",'" + GridClientId + "')"
                                     : string.Empty) + ">" + "</div>\" ");
                                }
                                else if (row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "").Equals("COPY"))
                                {
                                    // The image gets id btnCopy plus the row ID and the
                                    // copy-to-css class, and its handler is the CopyToSelectedRows
                                    // event.
                                    timeSheetJsonData.Append(
                                 ",\"COPY\":\"" + "<div style='text-align:centre;'>" +
                                 "<img src='../Images/MenuIcon/mnuFdbck.gif' style='cursor: pointer;' id='btnCopy" + dr["ID"].ToTrim() + "' class='copy-to-css' " +
                                 (!string.IsNullOrEmpty(TimeSheetClientEvents.CopyToSelectedRows)
                                      ? "onclick=" + TimeSheetClientEvents.CopyToSelectedRows + "(" + dr["ID"].ToTrim() + ",'" + GridClientId + "')"
                                      : string.Empty) + ">" + "</div>\" ");
                                }
                                else if (row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "").Equals("FILE"))
                                {
                                    // The image reuses the copy-to-css class but takes id btnFile
                                    // plus the row ID, and it calls the attach-file handler.
                                    timeSheetJsonData.Append(
                                 ",\"FILE\":\"" + "<div style='text-align:centre;'>" +
                                 "<img src='../Images/MenuIcon/mnuFdbck.gif' style='cursor: pointer;' id='btnFile" + dr["ID"].ToTrim() + "' class='copy-to-css' " +
                                 (!string.IsNullOrEmpty(TimeSheetClientEvents.AttachFileClick)
                                      ? "onclick=" + TimeSheetClientEvents.AttachFileClick + "(" + dr["ID"].ToTrim() + ",'" + GridClientId + "')"
                                      : string.Empty) + ">" + "</div>\" ");
                                }
                            }
                        }

                        // Closes the cell object and the row object, then adds a comma only if
                        // more rows follow.
                        timeSheetJsonData.Append("}}");
                        if (totalRows > 0)
                        {
                            timeSheetJsonData.Append(",");
                        }
                    }
                    else
                    {
                        //Iterate each column
                        foreach (DataColumn dc in CurrentDataSource.Columns)
                        {
                            colCounter--;
                            timeSheetJsonData.Append("\"" + dc.ColumnName + "\":\"");
                            // Sum rows format only the exact DATE column. Columns that merely end
                            // in _DATE fall through to the summary check below.
                            if (dc.ColumnName == "DATE")
                            {
                                if (dr[dc.ColumnName] != DBNull.Value)
                                {
                                    timeSheetJsonData.Append(Convert.ToDateTime(dr[dc.ColumnName]).ToString("dd/MM/yyyy") + "\"");
                                }
                                else
                                {
                                    timeSheetJsonData.Append(dr[dc.ColumnName].ToTrim() + "\"");
                                }
                            }
                            else if (IsSumColumn(dc.ColumnName))
                            {
                                if (TimeSheetToken.DoubleFormat != "" && dc.DataType == Type.GetType("System.Double"))
                                {
                                    timeSheetJsonData.Append(dr[dc.ColumnName].ToDouble().ToString(TimeSheetToken.DoubleFormat) + "\"");
                                }
                                else
                                {
                                    timeSheetJsonData.Append(HttpUtility.JavaScriptStringEncode(dr[dc.ColumnName].ToTrim()) + "\"");
                                }
                            }
                            else
                            {
                                // Every other column of a sum row is written as an empty string,
                                // so only totals and the listed key columns show.
                                timeSheetJsonData.Append(string.Empty + "\"");
                            }


                            if (colCounter > 0)
                            {
                                timeSheetJsonData.Append(",");
                            }
                        }
                        timeSheetJsonData.Append("}}");
                        if (totalRows > 0)
                        {
                            timeSheetJsonData.Append(",");
                        }
                    }
                }

                // Closes the rows array and the outer object after the last row, which was written
                // without a trailing comma.
                timeSheetJsonData.Append("]");
                timeSheetJsonData.Append("}");
                return timeSheetJsonData.ToString();
            }
        }

        private string LayoutJson
        {
            // Produces the colNames list: captions from MainLayout for the outer grid in subgrid
            // mode, otherwise the time sheet captions. The captions must line up one-to-one with
            // JsonColumns.
            get
            {
                var dataSourceCaptions = string.Empty;

                if (EnableSubGrid && MainLayout != null)
                {
                    var toCounter = MainLayout.Rows.Count;
                    foreach (DataRow row in MainLayout.Rows)
                    {
                        toCounter--;
                        // Captions are placed inside single quotes and escaped for the script
                        // string.
                        dataSourceCaptions += "'" + HttpUtility.JavaScriptStringEncode(row["DISPLAY_NAME"].ToTrim()) + "'";
                        if (toCounter > 0)
                        {
                            dataSourceCaptions += ",";
                        }
                    }
                }
                else
                {
                    // Falls back to the time sheet captions when subgrid mode is on but MainLayout
                    // is null, which matches JsonColumns choosing the time sheet column model in
                    // that case.
                    dataSourceCaptions = TimeSheetLayoutJson;
                }
                return dataSourceCaptions;
            }
        }

        /// <summary>
        /// Json string for jqgrid header labels
        /// </summary>
        private string TimeSheetLayoutJson
        {
            // jqGrid pairs colNames with colModel by position. Every skip or insertion here
            // therefore mirrors TimeSheetgridColumnJson: EMP_NAME rows are dropped in place and
            // re-added right after EMP_NO, and DISABLED is dropped under the same conditions in
            // both.
            get
            {
                var dataSourceCaptions = string.Empty;

                if (Layout != null)
                {
                    var toCounter = Layout.Rows.Count;

                    foreach (DataRow row in Layout.Rows)
                    {
                        //If it's not name column, then process it. 
                        //When columns created, name knitted columns will be visible after the EMP_NO 
                        if (!row["FIELD_NAME"].ToTrim().Contains("EMP_NAME"))
                        {
                            toCounter--;
                            //If it is a DISABLED column
                            if (row["FIELD_NAME"].ToTrim().ToUpper() == "DISABLED")
                            {
                                //if current validator is in HR, SUPERVISOR or ADJUSTMENT role and allowed to adjust row, then generates DISABLED column
                                if (row["VISIBLE"].ToTrim() != "1" || Access == "hr"
                                    || Access == "sup" && TimeSheetToken.SupAdjust == "1"
                                    || Access == "entry" && TimeSheetToken.EntryAdjust == "1"
                                    || Access == "emp" && TimeSheetToken.SelfAdjust == "1")
                                {
                                    dataSourceCaptions += "'" + HttpUtility.JavaScriptStringEncode(row["DISPLAY_NAME"].ToTrim()) + "'";
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else if (row["FIELD_NAME"].ToTrim().ToUpper() == "EMP_NO")
                            {
                                // When the detail table has an EMP_NAME column and EMP_NO is
                                // visible, the first EMP_NAME layout caption is inserted right
                                // after EMP_NO. This matches the extra column that the EMP_NO case
                                // adds in the column model.
                                if (DataSource != null && DtDetail.Columns.Contains("EMP_NAME") && row["VISIBLE"].ToTrim() == "1")
                                {

                                    // Field<string> needs FIELD_NAME to be a string column in
                                    // Layout, and the match is a substring test, so any name
                                    // containing EMP_NAME counts.
                                    var empNameRows = Layout.AsEnumerable().Where(x => x.Field<string>("FIELD_NAME").Trim().Contains("EMP_NAME"));
                                    dataSourceCaptions += "'" + HttpUtility.JavaScriptStringEncode(row["DISPLAY_NAME"].ToTrim()) + "'"
                                                          + (empNameRows.Any()
                                                                 ? ",'" + HttpUtility.JavaScriptStringEncode(empNameRows.First().Field<string>("DISPLAY_NAME").Trim()) + "'"
                                                                 : "");
                                }
                                else
                                {
                                    dataSourceCaptions += "'" + HttpUtility.JavaScriptStringEncode(row["DISPLAY_NAME"].ToTrim()) + "'";
                                }
                            }
                            else
                            {
                                dataSourceCaptions += "'" + HttpUtility.JavaScriptStringEncode(row["DISPLAY_NAME"].ToTrim()) + "'";
                            }

                            // The comma is decided by a counter that starts at the full Layout row
                            // count but is decremented only for rows that are not EMP_NAME rows.
                            if (toCounter > 0)
                            {
                                dataSourceCaptions += ",";
                            }
                        }
                    }
                }
                return dataSourceCaptions;
            }
        }

        protected override string JsonColumns
        {
            get
            {
                // Uses the outer-grid model only when subgrid mode is on and MainLayout exists.
                // Otherwise it uses the time sheet model, which keeps the choice in step with
                // LayoutJson.
                string columnJson;
                if (EnableSubGrid && MainLayout != null)
                {
                    columnJson = MaingridColumnJson;
                }
                else
                {
                    columnJson = TimeSheetgridColumnJson;
                }

                return columnJson;
            }
        }

        private string MaingridColumnJson
        {
            get
            {
                var dataSourceColumns = string.Empty;
                // Builds one column object per MainLayout row, joined with commas through the same
                // countdown used elsewhere.
                var toCounter = MainLayout.Rows.Count;
                foreach (DataRow row in MainLayout.Rows)
                {
                    toCounter--;
                    var sbc = "{"; //Begin adding json informaiton for each column

                    // The jqGrid name drops the virtual sign, but jsonmap below keeps FIELD_NAME
                    // unchanged, so a sign-prefixed field maps to a cell key that still includes
                    // the sign.
                    sbc += "name:'" + (row["FIELD_NAME"].ToTrim().StartsWith(VirtualColumnSign)
                                        ? row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "")
                                        : row["FIELD_NAME"].ToTrim()) + "',";
                    sbc += "width:'" + row["WIDTH"].ToTrim() + "',";
                    sbc += "jsonmap:'cell." + row["FIELD_NAME"].ToTrim() + "'";

                    // Any VISIBLE value other than "1", including empty, hides the column.
                    if (row["VISIBLE"].ToTrim() != "1")
                    {
                        sbc += ",hidden:true";
                    }

                    // For the "hr" access value, each outer column becomes inline-editable and
                    // calls the client functions FloatInputControl on keypress and
                    // FloatInputVerification on blur.
                    if (Access == "hr")
                    {
                        sbc +=
                            ",editable: true,editoptions: { dataEvents: [{ type: 'keypress', fn: function (e) { FloatInputControl(this,e); } },{ type: 'blur', fn: function (e) { FloatInputVerification(e); } }]}";

                    }
                    // The outer column model is a bare object list with no frozen, fixed-width or
                    // mandatory handling.
                    dataSourceColumns += (sbc + "}");
                    if (toCounter > 0)
                    {
                        dataSourceColumns += ",";
                    }
                }
                return dataSourceColumns;
            }
        }

        /// <summary>
        /// Json string for jqgrid all columns with configuration
        /// </summary>
        private string TimeSheetgridColumnJson
        {
            get
            {
                // Builds the time sheet colModel, both for the single grid and for the subgrid
                // embedded by RenderingGrid. As a side effect it appends every visible column that
                // has a MANDATORY value to MandatoryInput.
                var dataSourceColumns = string.Empty;
                var toCounter = Layout.Rows.Count;
                var frozenCounter = FrozenColumns;

                // EMP_NAME rows are filtered out here and re-emitted only through the EMP_NO case,
                // so the name column always sits right after the employee number.
                var rows = Layout.Rows.Cast<DataRow>().Where(dr => !dr["FIELD_NAME"].ToTrim().Contains("EMP_NAME"));

                foreach (DataRow row in rows)
                {
                    toCounter--;
                    var sbc = "{"; //Begin adding json informaiton for each column

                    sbc += "name:'" + (row["FIELD_NAME"].ToTrim().StartsWith(VirtualColumnSign)
                                        ? row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "")
                                        : row["FIELD_NAME"].ToTrim()) + "',";
                    // fixed:true keeps jqGrid from resizing the column, so each column keeps the
                    // layout WIDTH.
                    sbc += "width:'" + row["WIDTH"].ToTrim() + "',fixed:true,";
                    // Unlike the outer grid, jsonmap drops the virtual sign, matching the keys
                    // TimeSheetJsonData writes for virtual columns.
                    sbc += "jsonmap:'cell." + row["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "") + "'";

                    // Hidden columns are written with hidedlg so jqGrid also keeps them out of the
                    // column chooser. Then continue skips freezing, the editing setup and
                    // mandatory registration.
                    if (row["VISIBLE"].ToTrim() != "1")
                    {
                        sbc += ",hidden:true,hidedlg:true";
                        dataSourceColumns += (sbc + "}");
                        if (toCounter > 0)
                        {
                            dataSourceColumns += ",";
                        }
                        continue;
                    }
                    var isFrozable = false;
                    // While the counter is positive, each visible column is frozen and uses up one
                    // slot. With FrozenColumns 2, the first two visible columns freeze. An
                    // EMP_NAME column inserted after a frozen EMP_NO copies the frozen flag
                    // without using a slot.
                    if (frozenCounter > 0)
                    {
                        isFrozable = true;
                        sbc += ",frozen:true";
                        if (row["VISIBLE"].ToTrim() == "1")
                        {
                            frozenCounter--;
                        }
                    }

                    //Prepare for Mandatory fields
                    var field = row["FIELD_NAME"].ToTrim();
                    var name = row["DISPLAY_NAME"].ToTrim();
                    var editable = row["EDITABLE"].ToTrim();
                    var tableName = row["TABLE_NAME"].ToTrim();
                    // MANDATORY is optional in Layout. Without that column no field is registered
                    // as mandatory.
                    var mandatory = Layout.Columns.Contains("MANDATORY") ? row["MANDATORY"].ToTrim() : string.Empty;


                    // Folds families of field names into one switch case. The prefix tests come
                    // first, so "_VAL_BK_HRS" becomes _VAL. "TEA_BK_HRS" ends with BK_HRS and so
                    // becomes BK_HRS. "TEA_BK_LT_HRS" becomes BK_LT_HRS, which has no case and
                    // goes to default.
                    var token = field.ToUpper();
                    if (token.StartsWith("_ADJ"))
                    {
                        token = "_ADJ";
                    }
                    else if (token.StartsWith("_VAL"))
                    {
                        token = "_VAL";
                    }
                    else if (token.StartsWith("_TXT"))
                    {
                        token = "_TXT";
                    }
                    else if (token.StartsWith("_ROUTE"))
                    {
                        token = "_ROUTE";
                    }
                    else if (token.EndsWith("BK_HRS"))
                    {
                        token = "BK_HRS";
                    }
                    else if (token.EndsWith("BK_LT_HRS"))
                    {
                        token = "BK_LT_HRS";
                    }

                    switch (token)
                    {
                        // Both the detail table and Layout must hold an EMP_NAME entry for the
                        // extra column. Without one, EMP_NO stays a plain column.
                        case "EMP_NO":
                            if (DataSource != null && DtDetail.Columns.Contains("EMP_NAME"))
                            {
                                var empNameRows = Layout.AsEnumerable().Where(x => x.Field<string>("FIELD_NAME").Trim().Contains("EMP_NAME"));
                                if (!empNameRows.Any())
                                {
                                    break;
                                }
                                var empNameRow = empNameRows.First();
                                // Closes the EMP_NO object and opens a second column object inside
                                // the same string, so the closing brace added after the switch
                                // closes the EMP_NAME column. WIDTH is read as an int here, so
                                // this path needs an integer WIDTH column.
                                sbc +=
                                    "},{name:'" + empNameRow.Field<string>("FIELD_NAME").Trim().Replace(VirtualColumnSign, "") +
                                    "',width:'" + empNameRow.Field<int>("WIDTH").ToTrim() + "',fixed:true,jsonmap:'cell." +
                                    empNameRow.Field<string>("FIELD_NAME").Trim().Replace(VirtualColumnSign, "") + "'"
                                    + (isFrozable ? ",frozen:true" : "");

                            }
                            break;
                        case "TIMEIN":
                        case "TIMEOUT":
                        case "BK_IN":
                        case "BK_OUT":
                        case "TEA_BK1_IN":
                        case "TEA_BK1_OUT":
                        case "TEA_BK2_IN":
                        case "TEA_BK2_OUT":
                            // Timing fields marked "lbl" stay read-only, with no editable flag and
                            // no events.
                            if (editable == "lbl")
                            {
                                break;
                            }
                            //If Grid needs TimeIn, TimeOut, Break In and Break Out be editable, load event json data
                            var events = string.Empty;
                            // The focus and blur hooks are optional and independent. The comma
                            // between them is added only when both exist.
                            if (!string.IsNullOrEmpty(TimeSheetClientEvents.EnterTimingEditing))
                            {
                                events += "{ type: 'focus', fn: function (e) { " + TimeSheetClientEvents.EnterTimingEditing +
                                          "(e); } }";
                            }
                            if (!string.IsNullOrEmpty(TimeSheetClientEvents.ExitTimingEditing))
                            {
                                events += (events.Length > 0 ? "," : "") +
                                          "{ type: 'blur', fn: function (e) { " + TimeSheetClientEvents.ExitTimingEditing +
                                          "(e); } }";
                            }

                            // Inline editing of timing fields also requires the grid-level
                            // Editable flag. Without any hooks, no editoptions object is written
                            // at all.
                            sbc += Editable ? ",editable: true " : string.Empty;

                            if (string.IsNullOrEmpty(events))
                            {
                                break;
                            }

                            sbc += ",editoptions: { " + (!string.IsNullOrEmpty(events)
                                                             ? "dataEvents: [" + events + "]"
                                                             : string.Empty);
                            sbc += "}";
                            break;
                        case "BK_HRS":
                            // Covers every field ending in BK_HRS, such as BK_HRS and TEA_BK_HRS.
                            // It becomes editable with Editable, plus the keypress constraint when
                            // that handler is configured.
                            sbc += Editable ? ",editable: true " : string.Empty;

                            if (string.IsNullOrEmpty(TimeSheetClientEvents.DigiInputConstraint))
                            {
                                break;
                            }

                            sbc += ",editoptions: { dataEvents: [{ type: 'keypress', fn: function (e) { " +
                                   TimeSheetClientEvents.DigiInputConstraint + "(this,e); } }]}";
                            break;
                        case "ACTUAL_SHIFT":
                            // A select editor whose options jqGrid loads from the given service
                            // URL when the cell is edited.
                            sbc += ",edittype:'select',editoptions: { dataUrl:'WebService/TimeSheetService/SearchShift' }";
                            sbc += Editable ? ",editable: true " : string.Empty;
                            break;
                        case "JOB_NO":
                            // JOB_NO gets a dropdown editor only when the column comes from
                            // BRIRENEX_TRANS; otherwise it stays read-only.
                            if (tableName == "BRIRENEX_TRANS")
                            {
                                // Uses the job-number list service for the dropdown, and editing
                                // still depends on Editable.
                                sbc +=
                                ",edittype:'select',editoptions: { dataUrl:'WebService/TimeSheetService/GetJobNoList'}";
                                sbc += Editable ? ",editable: true " : string.Empty;
                            }
                            break;
                        case "_ADJ":
                            // Every _ADJ-prefixed field gets the adjustment list dropdown.
                            sbc +=
                                ",edittype:'select',editoptions: { dataUrl:'WebService/TimeSheetService/GetAdjList'}";
                            sbc += Editable ? ",editable: true " : string.Empty;
                            break;
                        case "_VAL":
                            // "ddl" gives a dropdown from the value list service. Any other
                            // setting gives a text box with the numeric keypress constraint when
                            // one is configured. Either way editing follows Editable.
                            if (editable == "ddl")
                            {
                                sbc +=
                                    ",edittype:'select',editoptions: { dataUrl:'WebService/TimeSheetService/GetValList'}";
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(TimeSheetClientEvents.DigiInputConstraint))
                                {
                                    sbc += ",editoptions: { dataEvents: [{ type: 'keypress', fn: function (e) { " +
                                           TimeSheetClientEvents.DigiInputConstraint + "(this,e); } }]}";
                                }
                            }

                            sbc += Editable ? ",editable: true " : string.Empty;
                            break;
                        case "_TXT":
                            // "ddl" gives a dropdown, "lbl" leaves the field read-only, and any
                            // other value leaves a plain editable text box.
                            if (editable == "ddl")
                            {
                                sbc +=
                                    ",edittype:'select',editoptions: { dataUrl:'WebService/TimeSheetService/GetTxtList'}";
                            }
                            else if (editable == "lbl")
                            {
                                break;
                            }

                            sbc += Editable ? ",editable: true " : string.Empty;
                            break;
                        case "_ROUTE":
                            // _ROUTE fields always use a dropdown and load their options from the
                            // same service URL as _TXT dropdowns.
                            sbc += ",edittype:'select',editoptions: { dataUrl:'WebService/TimeSheetService/GetTxtList'}";
                            sbc += Editable ? ",editable: true " : string.Empty;
                            break;
                        case "EMP_REMARK":
                            // Remarks and the file name are plain text editors controlled only by
                            // Editable.
                            sbc += Editable ? ",editable: true " : string.Empty;
                            break;
                        case "SUP_REMARK":
                            sbc += Editable ? ",editable: true " : string.Empty;
                            break;
                        case "FILE_NAME":
                            sbc += Editable ? ",editable: true " : string.Empty;
                            break;
                        case "DISABLED":
                            // Only "hr", or "sup", "entry" and "emp" with their adjust token set
                            // to "1", get the DISABLED checkbox. For anyone else, continue drops
                            // the column from colModel entirely, along with its comma and any
                            // mandatory entry, matching the caption skip.
                            if (Access == "hr"
                                || Access == "sup" && TimeSheetToken.SupAdjust == "1"
                                || Access == "entry" && TimeSheetToken.EntryAdjust == "1"
                                || Access == "emp" && TimeSheetToken.SelfAdjust == "1")
                            {
                                sbc +=
                                    ",editable: true,edittype:'checkbox',editrules:{edithidden:true}";
                                // edithidden keeps the checkbox in the edit form even if the
                                // column is hidden in the grid. The click hook is added only when
                                // configured.
                                sbc += string.IsNullOrEmpty(TimeSheetClientEvents.DisableCheckBoxClick)
                                           ? string.Empty
                                           : ",editoptions:{dataEvents: [{ type: 'click', fn: function (e) { " +
                                             TimeSheetClientEvents.DisableCheckBoxClick + "(e); } }]}";
                            }
                            else
                            {
                                continue;
                            }
                            break;
                        default:
                            // Fields matching the disable-linked prefixes become editable only for
                            // permitted roles, only when Layout defines a DISABLED field, and only
                            // when the column is visible. This path does not consult Editable.
                            if (IsEditableByDisable(field))
                            {
                                if (Access == "hr" || (Access == "sup" && TimeSheetToken.SupAdjust == "1") ||
                                    (Access == "entry" && TimeSheetToken.EntryAdjust == "1") ||
                                    (Access == "emp" && TimeSheetToken.SelfAdjust == "1"))
                                {
                                    if (Layout.Select("FIELD_NAME='DISABLED'").Length > 0)
                                    {
                                        if (row["VISIBLE"].ToTrim() == "1")
                                        {
                                            sbc += ",editable: true";

                                            if (!string.IsNullOrEmpty(TimeSheetClientEvents.DigiInputConstraint))
                                            {
                                                sbc +=
                                                    ",editoptions: { dataEvents: [{ type: 'keypress', fn: function (e) { " +
                                                    TimeSheetClientEvents.DigiInputConstraint + "(this,e); } }]}";
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }

                    // Closes the column object, or the inserted EMP_NAME object, and adds a comma
                    // while the countdown is above zero.
                    dataSourceColumns += sbc + "}";//Add the end of this column json
                    if (toCounter > 0)
                    {
                        dataSourceColumns += ",";
                    }
                    //Only add mandatory fields into container to review when user click save action
                    if (!string.IsNullOrEmpty(mandatory))
                    {
                        MandatoryInput.Add(new Mandatory { Field = field, Name = name, Role = mandatory });
                    }
                }
                return dataSourceColumns;
            }
        }

        /// <summary>
        /// Filled only as a side effect of evaluating TimeSheetgridColumnJson and never cleared
        /// here, so every evaluation appends its entries again.
        /// </summary>
        public List<Mandatory> MandatoryInput = new List<Mandatory>();

        #endregion

        #region Protected methods

        /// <summary>
        /// Grid mapping json file will be divided into different part, in order to be used by different client script event. 
        /// Some time, one grid for different server controls, the mapping should be different. so each grid can generate their own mapping json file
        /// </summary>
        /// <param name="dt"></param>
        protected override void GenerateMappingJson(DataTable dt = null)
        {
            // In subgrid mode the mapping is generated from the detail table, because the editable
            // rows live in the subgrid. Otherwise the base default is used.
            if (EnableSubGrid && DtDetail != null)
            {
                base.GenerateMappingJson(DtDetail);
            }
            else
            {
                base.GenerateMappingJson();
            }

        }

        protected override void GenerateGloablControlObject()
        {
            // Produces a comma-separated list of single-quoted names, for example
            // 'ACCUM_HRS','WK_HRS',...,'_AMT', which is written inside a JavaScript array.
            var disableCheckBoxColumns = _editableColumnsWithDisable.Aggregate(string.Empty, (current, str) => current + (string.IsNullOrEmpty(current) ? ("'" + str + "'") : (",'" + str + "'")));
            // Builds a script that declares the global GridControl_GlobalObject. Client handlers
            // read grid settings from it.
            var jsonControlObject = "var GridControl_GlobalObject={";
            // The value is always quoted, so when no popup id is set the client receives the text
            // null rather than a JavaScript null.
            jsonControlObject += "\"PopupWindowObj\":\"" + (!string.IsNullOrEmpty(PopupWindowControlId) ? PopupWindowControlId : "null") + "\"";
            jsonControlObject += ",\n\"SubgridEditing\":false";
            if (Editable)
            {
                jsonControlObject += ",\n\"EditableColumnsWithDisable\":[" +
                                    disableCheckBoxColumns + "]";
                // True for "emp" when the NeedEmpRemark token is "1", or for "entry" when
                // NeedEntryRemark is "1". NeedSupRemark below covers both "sup" and "hr".
                jsonControlObject += ",\n\"NeedEmpRemark\":" + ((TimeSheetToken.NeedEmpRemark == "1" && Access == "emp") || (TimeSheetToken.NeedEntryRemark == "1" && Access == "entry") ? "true" : "false");
                jsonControlObject += ",\n\"NeedSupRemark\":" + ((TimeSheetToken.NeedSupRemark == "1" && (Access == "sup" || Access == "hr")) ? "true" : "false");
                var mandatoryInput = string.Empty;
                // Keeps the entries whose Role text contains Access and joins them as Field|Name
                // pairs. For example, two entries become "TIMEIN|Time In,EMP_REMARK|Remark". The
                // list is empty unless the column model was built first.
                foreach (var input in MandatoryInput.Where(input => input.Role.Contains(Access)))
                {
                    mandatoryInput += string.IsNullOrEmpty(mandatoryInput)
                                          ? input.Field + "|" + input.Name
                                          : "," + input.Field + "|" + input.Name;
                }
                jsonControlObject += ",\n\"MandatoryInput\":\"" + mandatoryInput + "\"";
            }


            // The column chooser id, the hidden-columns holder and the postback trigger are each
            // included only when set.
            if (!string.IsNullOrEmpty(ColumnControlId))
            {
                jsonControlObject += ",\n\"ColumnShowHideControl\":\"" +
                                 (!string.IsNullOrEmpty(ColumnControlId)
                                     ? ColumnControlId
                                     : "null") + "\"";
            }

            if (!string.IsNullOrEmpty(HiddenColumnsContainer))
            {
                jsonControlObject += ",\n\"HiddenColumnsContainer\":" +
                                 "\"" + (!string.IsNullOrEmpty(HiddenColumnsContainer)
                                     ? HiddenColumnsContainer
                                     : "null") + "\"";
            }

            if (!string.IsNullOrEmpty(PostbackTriggerId))
            {
                jsonControlObject += ",\n\"PostbackTrigger\":" +
                                 "\"" + (!string.IsNullOrEmpty(PostbackTriggerId) ? PostbackTriggerId : "null") + "\"";
            }
            // The registration key combines ClientID with a fixed suffix, so a second registration
            // for the same control is ignored. The true argument makes the page add the script
            // tags.
            jsonControlObject += "};\n";
            //Registering scripts
            //To meet the admin control requirement, for is Popup is called via Ajax, current script must be registered sooner
            Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + "GlobalControlJsonObject", jsonControlObject, true);

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// load datasource, layout and inital jqgrid
        /// </summary>
        public override void RenderingGrid()
        {
            // Builds and registers the full grid initialization script. Building the string
            // evaluates JsonDataSource, LayoutJson and JsonColumns, and with a subgrid also the
            // time sheet captions and models, before the mapping and the global object are
            // generated.
            string scrip;

            if (EnableSubGrid)
            {
                // rowNum equals the outer row count, so every row fits on one page and the pager
                // buttons are turned off. The subgrid captions and column models are embedded as
                // literal arrays, and the client handler subGridRowExpandedHandler receives them
                // together with RelationField. The double-click handler is added only for "hr".
                scrip = " $(function () {$('#" + GridClientId + "').jqGrid({datastr:" + JsonDataSource + @",mtype: 'POST',
                                    editurl:'WebService/TimeSheetService.asmx/SaveWeeklyTimeSheet',
                                    datatype: 'jsonstring',height: '100%',
                                    autowidth: false,
                                    shrinkToFit: false,
                                    width: '100%',
                                    colNames: [" + LayoutJson + "],colModel: [" + JsonColumns + "],rowNum: " + DtMain.Rows.Count +
                                    @",rowList: [],
                                    pgbuttons: false,
                                    pgtext: null,
                                    pager: '#" + PagerClientId +
                                    @"',gridview: true,
                                    sortname: 'ID',
                                    prmNames: { nd: null },
                                    jsonReader: {
                                        repeatitems: false,
                                        id: 'ID'
                                    },
                                    footerrow : true, 
                                    userDataOnFooter : true,
                                    multiselect: false,
                                    viewrecords: false,
                                    sortorder: 'asc',
                                    subGrid : true,
                                    subGridRowExpanded: function(subgrid_id, row_id) {
                                      var subGridColumnNames=[" + TimeSheetLayoutJson +
                                    "];\nvar subGridColumnModel=[" + TimeSheetgridColumnJson +
                                    "];\nsubGridRowExpandedHandler('" + RelationField + @"',subgrid_id, row_id,subGridColumnNames,subGridColumnModel);},
                                    caption: '',loadError: function (xhr, status, error) {
                                        alert(error);
                                    }" +
                                    (Access == "hr"
                                         ?
                                         ",ondblClickRow: function(rowID){ ondblClickMainRownHandler(rowID);}"
                                         : "") +
                                    @"});
                                $.extend($.jgrid.edit, {
		                            editCaption: 'Edit Record',
                                    viewPagerButtons:false,
                                    savekey: [true, 13],
                                    closeOnEscape: true,
                                    closeAfterEdit: true,
                                    closeAfterAdd: true,
                                    reloadAfterSubmit: false,
                                    recreateForm: true,
                                    afterComplete: function(response, postdata, formid) {return afterFormEdtiCompleteHandle(response, postdata, formid);}
                                });  
                            });";//end of jqgrid statement

                // Runs after the script string is built, so the time sheet column model evaluated
                // inside it has already filled MandatoryInput.
                GenerateMappingJson();
                GenerateGloablControlObject();
                // The subgrid script goes out as a client script block near the top of the form,
                // while the single-grid script below is a startup script. Both wait for DOM ready
                // inside $(function...).
                Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), ClientID + "_GridScript", scrip, true);
            }
            else
            {
                // The single-grid setup allows multiselect and auto width and posts edits to
                // SaveTimeSheet. The optional general event handlers are inserted right after
                // caption, and the jqGrid call itself is closed inside this string.
                scrip = " $(function () {$('#" + GridClientId + "').jqGrid({datastr:" + JsonDataSource + @",mtype: 'POST',
                                    editurl:'WebService/TimeSheetService.asmx/SaveTimeSheet',
                                    datatype: 'jsonstring',height: 'auto',
                                    autowidth: true,
                                    shrinkToFit: true,
                                    colNames: [" + LayoutJson + "],colModel: [" + JsonColumns + "],rowNum: " + DtDetail.Rows.Count +
                                    @",rowList: [],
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
                                    sortorder: 'asc',
                                    caption: ''" + generalEventsHandlers +
                        @"
                                });";
                // The editing defaults and the pager buttons are added only for editable grids,
                // and the column chooser only when its control id is set. The final "});" closes
                // the outer $(function.
                if (Editable)
                {
                    scrip += EditingConfiguration;
                    scrip += PagerEdtingEventsHandlers;
                }
                scrip += !string.IsNullOrEmpty(ColumnControlId) ? ColumnShowHideHandlers : "";
                scrip += "});";

                GenerateMappingJson();
                GenerateGloablControlObject();
                // The script is registered only after the mapping and the global object, so the
                // global object script is emitted before the grid runs.
                Page.ClientScript.RegisterStartupScript(Page.GetType(), ClientID + "_GridScript", scrip, true);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            // The column chooser handlers call setColumns, which comes from this jqGrid plugin, so
            // the plugin is included only when ColumnControlId is set. The script tag is written
            // literally because no addScriptTags flag is passed.
            if (!string.IsNullOrEmpty(ColumnControlId))
            {
                Page.ClientScript.RegisterClientScriptBlock(typeof (BaseGrid),
                                                            ClientID + "TimeSheetClientEventsScript",
                                                            "\n<script src='" + ResolveClientUrl("~/js/jQGrid/plugins/grid.setcolumns.js") + "'></script>");
            }

            base.OnPreRender(e);
        }
        #endregion

        /// <summary>
        /// Prefix test against the summary list. For example, "_OT1" and "DATE_FROM" return true
        /// and "TIMEIN" returns false.
        /// </summary>
        public bool IsSumColumn(string column)
        {
            return _footerColumnPrefix.Any(column.StartsWith);
        }

        /// <summary>
        /// One mandatory field: its FIELD_NAME, its DISPLAY_NAME and the raw MANDATORY text, which
        /// is matched against Access by substring.
        /// </summary>
        public class Mandatory
        {
            public string Field;
            public string Name;
            public string Role;
        }

        #region Private Members

        /// <summary>
        /// True when the column name starts with any entry of the disable-linked list, for example
        /// "PH_HRS" or "_ALW2".
        /// </summary>
        private bool IsEditableByDisable(string column)
        {
            return _editableColumnsWithDisable.Any(str => column.StartsWith(str));
        }

        /// <summary>
        /// Handling client event json object
        /// </summary>
        protected override string generalEventsHandlers
        {
            get
            {
                // Each hook begins with ",\n" so it can be appended straight after the caption
                // option. GridClientId is written unquoted as each handler's first argument.
                var events = string.Empty;
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.GridComplete))
                {
                    events += ",\ngridComplete : function(){" + TimeSheetClientEvents.GridComplete + "(" + GridClientId +
                              ");}";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.OnSelectAll))
                {
                    events += ",\nonSelectAll : function(aRowids,status){" + TimeSheetClientEvents.OnSelectAll + "(" + GridClientId +
                              ",aRowids,status);}";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.BeforeSelectRow))
                {
                    events += ",\nbeforeSelectRow :function(rowid, e){" + TimeSheetClientEvents.BeforeSelectRow + "(" + GridClientId +
                              ",rowid, e);}";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.OndblClickRow))
                {
                    events += ",\nondblClickRow :function(rowID){" + TimeSheetClientEvents.OndblClickRow + "(" + GridClientId +
                              ",rowID);}";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.OnSelectRow))
                {
                    events += ",\nonSelectRow :function(rowID, state){" + TimeSheetClientEvents.OnSelectRow + "(" + GridClientId +
                              ",rowID,state);}";
                }

                return events;
            }
        }

        private string EditingConfiguration
        {
            get
            {
                // Extending $.jgrid.edit changes the form-edit defaults for every jqGrid form on
                // the page, not only this grid. reloadAfterSubmit false keeps the local data after
                // saving.
                var script = @" $.extend($.jgrid.edit, {
                                    addCaption: 'Add Record',
		                            editCaption: 'Edit Record',
                                    viewPagerButtons:false,
                                    savekey: [true, 13],
                                    closeOnEscape: true,
                                    closeAfterEdit: true,
                                    closeAfterAdd: true,
                                    reloadAfterSubmit: false,
                                    width: 'auto',
                                    recreateForm: true";
                // Each form hook is optional and receives GridClientId first, followed by jqGrid's
                // own arguments.
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.BeforeFormSubmit))
                {
                    script += ",beforeSubmit: function(postdata, formid){return " + TimeSheetClientEvents.BeforeFormSubmit + "(" +
                              GridClientId + ",postdata, formid);}";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.AfterShowForm))
                {
                    script += ",afterShowForm: function(formid){return " + TimeSheetClientEvents.AfterShowForm + "(" + GridClientId +
                              ", formid);}";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.AfterFormEdtiComplete))
                {
                    script += ",afterComplete: function(response, postdata, formid){return " +
                              TimeSheetClientEvents.AfterFormEdtiComplete + "(" + GridClientId +
                              ", response, postdata, formid);}";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.FormSubmittedError))
                {
                    script += ",errorTextFormat: function(response){return " + TimeSheetClientEvents.FormSubmittedError + "(" +
                              GridClientId + ", response);}";
                }
                // Closes the extend call. The text is appended to the script after the jqGrid call
                // and before the final "});".
                script += "}); ";
                return script;
            }
        }

        private string PagerEdtingEventsHandlers
        {
            get
            {
                // navGrid takes a button-flags object followed by parameter objects for edit, add
                // and delete, in that order. Edit and add follow FooterEdit and FooterInsert,
                // delete appears only for "hr", and search and view are always off.
                return " $('#" + GridClientId + "').jqGrid('navGrid', '#" + PagerClientId + @"', 
                                    { 
                                      edit:" + (FooterEdit ? "true" : "false") + @", 
                                      add: " + (FooterInsert ? "true" : "false") + @",
                                      search: false, del: " + (Access == "hr" ? "true" : "false") + @", 
                                      view: false 
                                    },{" +
                       (!string.IsNullOrEmpty(TimeSheetClientEvents.BeforeShowEditForm)
                            ? @"beforeShowForm:function(formid){
                                            var rowId=jQuery('#" + GridClientId + @"').getGridParam('selrow');" +
                              TimeSheetClientEvents.BeforeShowEditForm +
                              " (" + GridClientId + @",formid,rowId);
                                        }"
                            : "") +
                       @"},
                                    {
                                       " +
                       (!string.IsNullOrEmpty(TimeSheetClientEvents.BeforeShowInsertForm)
                            ? @"beforeShowForm:function(formid){
                                           var rowId=jQuery('#" + GridClientId + @"').getGridParam('selrow');" +
                              TimeSheetClientEvents.BeforeShowInsertForm +
                              " (" + GridClientId + @",formid,rowId);
                                        }"
                            : "") + @"},
                                    {" +
                       (!string.IsNullOrEmpty(TimeSheetClientEvents.BeforeSubmitDelete)
                            ? @"serializeDelData :function(postdata) {
                                           return " +
                              TimeSheetClientEvents.BeforeSubmitDelete +
                              " (" + GridClientId + @",postdata);
                                        },"
                            : "") +
                       (!string.IsNullOrEmpty(TimeSheetClientEvents.FormDeleteSubmittedError)
                            ? @"errorTextFormat :function(response) {
                                           return " +
                              TimeSheetClientEvents.FormDeleteSubmittedError +
                              @" (response);
                                        },"
                            : "") +
                       (!string.IsNullOrEmpty(TimeSheetClientEvents.AfterSubmitDelete)
                            ? @" afterComplete: function(response, postdata, formid) { 
                                        try { " + TimeSheetClientEvents.AfterSubmitDelete +
                              @"();} catch(e) {alert(e);}    }"
                            : "") +
                       @"}
                                );";
            }
        }

        private string ColumnShowHideHandlers
        {
            get
            {
                // Options for the setColumns column chooser dialog: fixed position, not draggable,
                // and the grid updates as each box is ticked.
                var script = @"  var options = {
                                top: 0,
                                left: 0,
                                drag: false,
                                updateAfterCheck: true,
                                width: 300,
                                dataheight: 200,
                                colnameview:false";
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.BeforeShowColumnsForm))
                {
                    script += ",\n beforeShowForm: function (formId) { " + TimeSheetClientEvents.BeforeShowColumnsForm +
                              "(" + GridClientId + ",formId); }";
                }
                if (!string.IsNullOrEmpty(TimeSheetClientEvents.AfterShowColumnsForm))
                {
                    script += ",\n afterShowForm: function (formId) { " + TimeSheetClientEvents.AfterShowColumnsForm +
                              "(" + GridClientId + ",formId); }";
                }
                // Clicking the element with id ColumnControlId opens the chooser for this grid.
                // This needs the plugin script that OnPreRender includes.
                script += @"};
                        $('#" + ColumnControlId + @"').click(function () {
                            jQuery('#" + GridClientId + @"').setColumns(options);
                        });";
                return script;
            }
        }

        #endregion

    }
}
