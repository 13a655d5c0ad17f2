/*
 * Renders a list of overtime requests as a client-side jqGrid. The server writes only an empty
 * table and pager div; at pre-render it registers a script that passes the grid its column names,
 * column models and row data as text. Row data comes from DataSource, one JSON row per entity, and
 * summary entities carry only their hour cells. Column names and models come from the Layout table
 * when it has rows, and from fixed defaults otherwise. Alongside the grid script, it registers a
 * per-row mapping array of edit and select flags and a global object holding the popup control id.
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
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid
{
	/// <summary>
	/// The toolbox markup writes the tag as OTReqGrid, while the class is spelled OtReqGrid.
	/// </summary>
	[DefaultProperty("Text"), ToolboxData("<{0}:OTReqGrid runat=server></{0}:OTReqGrid>")]
    public class OtReqGrid : BaseGrid
	{
		/// <summary>
		/// Passed with Role to each entity's IsEditable check in GenerateMappingJson to decide
		/// per-row edit rights.
		/// </summary>
		public string CurrentEmpNo { get; set; }

		/// <summary>
		/// Rows dated on or before this value are locked; the default DateTime.MinValue turns the
		/// lock check off.
		/// </summary>
		public DateTime LockDate { get; set; }

		/// <summary>
		/// Emitted as GridControl_GlobalObject.PopupWindowObj; when empty, the quoted text "null"
		/// is written, not a script null.
		/// </summary>
		public string PopupWindowControlId { get; set; }

		public string GridWidth { get; set; }

		public string GridHeight { get; set; }

		/// <summary>
		/// Stripped from FIELD_NAME when building column names and jsonmap paths, so a layout field
		/// "$TOTAL" maps to cell.TOTAL.
		/// </summary>
		private const string VirtualColumnSign = "$";

		public string Role { get; set; }

        /// <summary>
        /// Backing store for Layout, which replaces it with a copy sorted by SORT_NO on every read.
        /// </summary>
        DataTable _layout;

        /// <summary>
        /// Drives the rows, rowNum and the mapping array; when null or empty, RenderingGrid
        /// registers no grid script at all.
        /// </summary>
        public List<OtReqEntity> DataSource { get; set; }

        /// <summary>
        /// Builds the jqGrid "jsonstring" payload by concatenation; total and page are fixed at 1
        /// because rowNum equals the row count, so every row sits on one page. Returns an empty
        /// string when there is no data.
        /// </summary>
        protected override string JsonDataSource
		{
			get
			{
				var result = string.Empty;

				if (DataSource != null && DataSource.Count > 0)
				{


					result = "{\"total\": \"1\",";
					result += "\"page\": \"1\",";

					result += "\"records\": \"" + DataSource.Count.ToTrim() + "\",";

					result += "\"rows\":[";

					// Counts down the entities still to write so the ",\n" separator follows every
					// row but the last; with 3 entities it becomes 2, 1, 0, so only the first two
					// rows get a comma.
					var grdIndex = DataSource.Count;
					foreach (var entity in DataSource)
					{
					    bool isSum = entity.IsSum;
						grdIndex--;

						result += "{";
						result += "\"id\": \"" + entity.Id.ToTrim() + "\",";
						result += "\"cell\":{";
                        
						// Summary rows (IsSum) carry only ID and the hour columns, leaving every
						// other cell blank in the grid.
						if (!isSum)
						{

							result += "\"ID\":\"";
							result += entity.Id.ToTrim() + "\",";

							result += "\"EMP_NO\":\"";
							result += entity.EmpNo.ToTrim() + "\",";

							result += "\"STATUS\":\"";
							// A submitted but unapproved request shows its next approval level as
							// Level + 1; a null Level gives "Pending (1)", Level 2 gives " (3)".
							result += entity.Status.ToTrim()
							          +
							          (!entity.IsApproved && true == entity.IsSubmitted
							           	? string.Format(" ({0})", (entity.Level.GetValueOrDefault() + 1))
							           	: "") + "\",";

                            result += "\"APPROVERS\":\"";
						    // Builds an HTML list of approvers numbered from 1 in Flow.Approvers
						    // order, only for submitted requests with at least one approver;
						    // otherwise the cell is empty.
						    if (entity.IsSubmitted && entity.Flow.Approvers.Count > 0)
						    {
						        var level = 1;
						        // Declared as object, yet each += still performs string
						        // concatenation, and the final value is appended to result as
						        // text.
						        object approver = "<div class='approverContainer'><ul>";
                                 foreach (var flow in entity.Flow.Approvers)
                                {
                                    approver += "<li ";
                                     
                                    // Highlights the approver whose turn it is, but only while the
                                    // request is not yet approved.
                                    if (entity.Flow.IsNextApprover(flow.EmpNo) && !entity.IsApproved)
                                    {
                                        approver += "class='approver'";                                        
                                    }
                                     approver += ">" + level + " = " + EncodeCellText(flow.EmpName) + " [" + EncodeCellText(flow.EmpNo) + "]</li>";

                                     level ++;
                                }
                                result += approver + "</ul></div>";
						    }
                            result += "\",";

							result += "\"DAY\":\"";
							// Requires Date to have a value, since .Value on an empty nullable
							// throws. The day is cut to its first three letters, e.g. Monday
							// becomes "Mon".
							result += entity.Date.Value.DayOfWeek.ToString().Substring(0, 3) + "\",";

							result += "\"DATE\":\"";
							result += entity.Date.Value.ToString("dd/MM/yyyy") + "\",";

							result += "\"EMP_NAME\":\"";
							result += EncodeCellText(entity.EmpName) + "\",";

							result += "\"WORKGROUP\":\"";
							result += EncodeCellText(entity.Shift.WorkGroup) + "\",";

							result += "\"SHIFT\":\"";
							// A shift code starting with "!" is wrapped in a discrepancy div for
							// styling; the "!" itself stays in the encoded text.
							result += (entity.Shift.Shift.StartsWith("!") ? "<div class='discrepancy'>" : "");
							result += EncodeCellText(entity.Shift.Shift);
							result += (entity.Shift.Shift.StartsWith("!") ? "</div>" : "");
							result += "\",";

							result += "\"SHIFT_IN\":\"";
							// The escaped colon is a literal separator, giving e.g. "08:30"; a
							// missing time gives an empty cell.
							result += (entity.Shift.TimeIn.HasValue ? entity.Shift.TimeIn.Value.ToString(@"hh\:mm") : "") + "\",";

							result += "\"SHIFT_OUT\":\"";
							result += (entity.Shift.TimeOut.HasValue ? entity.Shift.TimeOut.Value.ToString(@"hh\:mm") : "") + "\",";

							result += "\"TIMEIN\":\"";
							result += (entity.TimeIn.HasValue ? entity.TimeIn.Value.ToString(@"hh\:mm") : "") + "\",";

							result += "\"TIMEOUT\":\"";
							result += (entity.TimeOut.HasValue ? entity.TimeOut.Value.ToString(@"hh\:mm") : "") + "\",";
						    
                            result += "\"REQ_HRS\":\"";
                            // Hours are written with two decimals, e.g. 1.5 becomes "1.50"; a
                            // missing value is written as plain "0".
                            result += (entity.ReqHrs.HasValue ? entity.ReqHrs.Value.ToString("0.00") : "0") + "\",";

                            result += "\"REQ_TI_HRS\":\"";
                            result += (entity.ReqTiHrs.HasValue ? entity.ReqTiHrs.Value.ToString("0.00") : "0") + "\",";

                            result += "\"DED_HRS\":\"";
                            result += (entity.DeductedHrs.HasValue ? entity.DeductedHrs.Value.ToString("0.00") : "0") + "\",";

                            result += "\"BK_HRS\":\"";
                            result += (entity.BreakHrs.HasValue ? entity.BreakHrs.Value.ToString("0.00") : "0") + "\",";

                            result += "\"BK_TI_HRS\":\"";
                            result += (entity.BreakTiHrs.HasValue ? entity.BreakTiHrs.Value.ToString("0.00") : "0") + "\",";

                            result += "\"TOTAL\":\"";
                            result += entity.Total.ToString("0.00") + "\",";

							result += "\"REMARK\":\"";
							// Remarks are trimmed, newlines become spaces, backslashes are dropped
							// and each double quote becomes two single quotes, all before
							// encoding; e.g. say "ok" becomes say ''ok''.
							result += EncodeCellText(entity.Remark.ToTrim().Replace(Environment.NewLine, " ").Replace("\\", "").Replace("\"", "''")) + "\",";

                            result += "\"SUP_REMARK\":\"";
							result += EncodeCellText(entity.SupRemark.ToTrim().Replace(Environment.NewLine, " ").Replace("\\", "").Replace("\"", "''")) + "\",";

                            result += "\"SUBMITTED_BY\":\"";
                            result += EncodeCellText(entity.SubmittedBy.ToTrim()) + "\",";

                            result += "\"APPROVED_BY\":\"";
                            result += EncodeCellText(entity.ApprovedBy.ToTrim()) + "\",";

                            result += "\"SUBMITTED_DATE\":\"";
                            result += (entity.SubmittedDate.HasValue ? entity.SubmittedDate.Value.ToString("dd/MM/yyyy") : "") + "\",";

                            result += "\"APPROVED_DATE\":\"";
                            // The last cell has no trailing comma, so the cell object closes
                            // cleanly.
                            result += (entity.ApprovedDate.HasValue ? entity.ApprovedDate.Value.ToString("dd/MM/yyyy") : "") + "\"";

							result += "}}";

							if (grdIndex > 0)
							{
								result += ",\n";
							}
						}
						else
						{
							result += "\"ID\":\"";
							result += entity.Id.ToTrim() + "\",";

						    result += "\"REQ_HRS\":\"";
						    result += (entity.ReqHrs.HasValue ? entity.ReqHrs.Value.ToString("0.00") : "0") + "\",";

						    result += "\"REQ_TI_HRS\":\"";
						    result += (entity.ReqTiHrs.HasValue ? entity.ReqTiHrs.Value.ToString("0.00") : "0") + "\",";

						    result += "\"DED_HRS\":\"";
						    result += (entity.DeductedHrs.HasValue ? entity.DeductedHrs.Value.ToString("0.00") : "0") + "\",";

						    result += "\"BK_HRS\":\"";
						    result += (entity.BreakHrs.HasValue ? entity.BreakHrs.Value.ToString("0.00") : "0") + "\",";

						    result += "\"BK_TI_HRS\":\"";
						    result += (entity.BreakTiHrs.HasValue ? entity.BreakTiHrs.Value.ToString("0.00") : "0") + "\",";

							result += "\"TOTAL\":\"";
							result += entity.Total.ToString("0.00") + "\",";

							result += "}}";

							if (grdIndex > 0)
							{
								result += ",\n";
							}
						}
					}

					// Closes the rows array and the outer object.
					result += "]}\n";
				}

				return result;
			}
		}

		/// <summary>
		/// HTML-encodes first so markup in data shows as text in the cell, then
		/// JavaScript-string-encodes so quotes and backslashes cannot end the surrounding string
		/// literal; e.g. a&lt;b becomes a&amp;lt;b.
		/// </summary>
		private static string EncodeCellText(string value)
		{
			return HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(value));
		}

		/// <summary>
		/// Column models used when Layout has no rows. The 13 entries pair by position with the 13
		/// default headers in ColumnHeaders, so both must change together. Some names differ from
		/// their data keys, e.g. SHIFT_TIMEIN reads cell.SHIFT_IN.
		/// </summary>
		protected virtual string DefaultJsonColumns
		{
			get
			{
				return "{"
				       + "name:'ID'," + "jsonmap:'cell.ID',hidden:true,hidedlg:true},"

				       + "{" + "name:'EMP_NO'," + "jsonmap:'cell.EMP_NO',hidden:true,hidedlg:true},"

				       + "{" + "name:'STATUS'," + "jsonmap:'cell.STATUS',width:80},"

                       + "{"+ "name:'APPROVERS'," + "jsonmap:'cell.APPROVERS',hidden:true,hidedlg:true},"

				       + "{" + "name:'DAY'," + "jsonmap:'cell.DAY',width:30},"

				       + "{" + "name:'DATE'," + "jsonmap:'cell.DATE',width:80},"

				       + "{" + "name:'WORKGROUP'," + "jsonmap:'cell.WORKGROUP',width:80},"

				       + "{" + "name:'SHIFT'," + "jsonmap:'cell.SHIFT',width:80},"

				       + "{" + "name:'SHIFT_TIMEIN'," + "jsonmap:'cell.SHIFT_IN',width:80},"

				       + "{" + "name:'SHIFT_TIMEOUT'," + "jsonmap:'cell.SHIFT_OUT',width:80},"

				       + "{" + "name:'TIMEIN'," + "jsonmap:'cell.TIMEIN',width:80},"

				       + "{" + "name:'TIMEOUT'," + "jsonmap:'cell.TIMEOUT',width:80},"

				       + "{" + "name:'OTHRS'," + "jsonmap:'cell.REQ_HRS',width:80}";
			}
		}
		/// <summary>
		/// Builds colNames from the Layout DISPLAY_NAME values in SORT_NO order, skipping EMP_NAME
		/// rows. The EMP_NAME header is placed directly after EMP_NO under the same condition
		/// JsonColumns uses, so names and models stay aligned by position.
		/// </summary>
		protected virtual string ColumnHeaders
		{
			get
			{
				var result = string.Empty;

				if (Layout != null && Layout.Rows.Count > 0)
				{
					var colIndex = Layout.Rows.Count;
					foreach (DataRow layoutItem in Layout.Rows)
					{
						if (!layoutItem["FIELD_NAME"].ToTrim().Contains("EMP_NAME"))
						{
							colIndex--;


							if (layoutItem["FIELD_NAME"].ToTrim().ToUpper() == "EMP_NO")
							{
								// The name column is added only when the rows hold more than one
								// distinct EmpName; rows for two employees give both headers,
								// while rows for one employee or a null DataSource give only
								// EMP_NO's header.
								if (DataSource != null && DataSource.Select(o => o.EmpName).Distinct().Count() > 1)
								{
									var empNameTemp =
										Layout.AsEnumerable().Where(x => x.Field<string>("FIELD_NAME").Trim().Contains("EMP_NAME"));
									result += "'" + layoutItem["DISPLAY_NAME"].ToTrim() + "'" + (empNameTemp.Any()
									                                                             	? ",'" + empNameTemp.First().Field<string>("DISPLAY_NAME").Trim() + "'"
									                                                             	: "");
								}
								else
								{
									result += "'" + layoutItem["DISPLAY_NAME"].ToTrim() + "'";
								}
							}
							else
							{
								result += "'" + layoutItem["DISPLAY_NAME"].ToTrim() + "'";
							}

							if (colIndex > 0)
							{
								result += ",";
							}
						}
					}
				}
				else
				{
					// Verbatim string: the newlines and spaces fall between quoted names, so they
					// are just whitespace inside the script array.
					result = @"'ID',
                        'Emp No',
                        'Status',
                        'Approvers',
                        'Day',
                        'Date',
                        'Work Group',
                        'Shift',
                        'S.TimeIn',
                        'S.TimeOut',
                        'R.TimeIn',
                        'R.TimeOut',
                        'R.Hours'";
				}

				return result;
			}
		}

		public string PostbackTriggerId { get; set; }
		
        /// <summary>
        /// Turns each configured ClientEvents function name into a jqGrid option that calls it with
        /// GridClientId first, followed by jqGrid's own arguments. Each option starts with ",\n"
        /// because the text is appended after caption:'' in RenderingGrid; the result is empty when
        /// no events are configured. GridClientId is inserted as bare script text, not as a quoted
        /// string.
        /// </summary>
        protected virtual string GeneralEventsHandlers
		{
			get
			{
				var result = string.Empty;

				if (!string.IsNullOrEmpty(ClientEvents.BeforeInlineEditFormSubmit))
				{
					result += ",\n";
					result +=
						"serializeRowData : function(postdata){return " + ClientEvents.BeforeInlineEditFormSubmit + "(" +
						GridClientId + ",postdata);}";
				}

				if (!string.IsNullOrEmpty(ClientEvents.GridComplete))
				{
					result += ",\n";
					result += "gridComplete : function(){" + ClientEvents.GridComplete + "(" + GridClientId + ");}";
				}

                if (!string.IsNullOrEmpty(ClientEvents.OnSelectAll))
                {
                    result += ",\n";
                    result += "onSelectAll : function(aRowids,status){" + ClientEvents.OnSelectAll + "(" + GridClientId + ",aRowids,status);}";
                }

                if (!string.IsNullOrEmpty(ClientEvents.BeforeSelectRow))
                {
                    result += ",\n";
                    result += "beforeSelectRow :function(rowid, e){" + ClientEvents.BeforeSelectRow + "(" + GridClientId + ",rowid, e);}";
                }

                if (!string.IsNullOrEmpty(ClientEvents.OndblClickRow))
                {
                    result += ",\n";
                    result += "ondblClickRow :function(rowID){" + ClientEvents.OndblClickRow + "(" + GridClientId + ",rowID);}";
                }

                if (!string.IsNullOrEmpty(ClientEvents.OnSelectRow))
                {
                    result += ",\n";
                    result += "onSelectRow :function(rowID, state){" + ClientEvents.OnSelectRow + "(" + GridClientId + ",rowID,state);}";
                }

				return result;
			}
		}

        /// <summary>
        /// Every read sorts by SORT_NO and stores the sorted copy, so a layout with rows must have
        /// a SORT_NO column. After the first read, callers get that copy rather than the table they
        /// assigned.
        /// </summary>
        public DataTable Layout
        {
            get
            {
                if (this._layout != null && this._layout.Rows.Count > 0)
                {
                    var dView = new DataView(_layout) { Sort = "SORT_NO" };
                    this._layout = dView.ToTable();
                }

                return _layout;
            }
            set { this._layout = value; }
        }

        /// <summary>
        /// Builds colModel from Layout, skipping EMP_NAME rows. Each row gives its name and jsonmap
        /// cell.&lt;FIELD_NAME without $&gt; and a width from WIDTH, and is hidden and left out of
        /// the column chooser unless VISIBLE is "1". Falls back to DefaultJsonColumns when Layout
        /// has no rows.
        /// </summary>
        protected string JsonColumns
        {
            get
            {
                if (Layout != null && Layout.Rows.Count > 0)
                {
                    var result = string.Empty;

                    var colIndex = Layout.Rows.Count;
                    foreach (var layoutItem in Layout.Rows.Cast<DataRow>().Where(dr => !dr["FIELD_NAME"].ToTrim().Contains("EMP_NAME")))
                    {
                        colIndex--;

                        var item = "{";
                        item += "name:'" + layoutItem["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "") + "',";
                        item += "width:'" + layoutItem["WIDTH"].ToTrim() + "',";
                        item += "jsonmap:'cell." + layoutItem["FIELD_NAME"].ToTrim().Replace(VirtualColumnSign, "") + "'";

                        if (layoutItem["VISIBLE"].ToTrim() != "1")
                        {
                            item += ",hidden:true,hidedlg:true";
                        }
                        if (layoutItem["FIELD_NAME"].ToTrim().ToUpper() == "EMP_NO")
                        {
                            if (DataSource != null)
                            {
                                if (DataSource.Select(o => o.EmpName).Distinct().Count() > 1)
                                {
                                    var empNameTemp = Layout.AsEnumerable().Where(x => x.Field<string>("FIELD_NAME").Trim().Contains("EMP_NAME"));
                                    if (empNameTemp.Any())
                                    {
                                        // Closes the EMP_NO object early with "}," and opens the
                                        // EMP_NAME model, which the "}" added below then closes.
                                        // WIDTH is read here as int; e.g. "$EMP_NAME" with width
                                        // 120 gives
                                        // {name:'EMP_NAME',width:'120',fixed:true,jsonmap:'cell.EMP_NAME'}.
                                        item += "},{name:'" + empNameTemp.First().Field<string>("FIELD_NAME").Trim().Replace(VirtualColumnSign, "") + "',width:'" + empNameTemp.First().Field<int>("WIDTH").ToTrim() + "',fixed:true,jsonmap:'cell." + empNameTemp.First().Field<string>("FIELD_NAME").Trim().Replace(VirtualColumnSign, "") + "'";
                                    }
                                }
                            }
                        }

                        result += item + "}";

                        if (colIndex > 0)
                        {
                            result += ",";
                        }

                    }

                    return result;
                }

                return DefaultJsonColumns;
            }
        }

        /// <summary>
        /// Registers GridControl_MapingData with one object per entity, in DataSource order.
        /// rowEditable and rowSelectable are always equal: true only for a non-summary row that
        /// IsEditable allows and that is not locked. isLastRow marks summary rows. Without data it
        /// registers null instead.
        /// </summary>
        protected virtual void GenerateMappingJson()
        {
            if (DataSource != null && DataSource.Count > 0)
            {
                string scriptMapping = "var GridControl_MapingData  =[";

                string item = string.Empty;
                foreach (var entity in DataSource)
                {
                    // Puts a comma before every item but the first, by testing whether anything
                    // has been accumulated yet.
                    item += !string.IsNullOrEmpty(item) ? "," : "";

                    var isLockDate = false;
                    if (LockDate > DateTime.MinValue)
                    {
                        // With LockDate 31/01, a row dated 31/01 is locked and one dated 01/02 is
                        // not; a null entity date compares false, so the row is not locked.
                        isLockDate = LockDate >= entity.Date;
                    }
                    var isAllowEdit = entity.IsEditable(Role, CurrentEmpNo);

                    bool isSum = entity.IsSum;

                    // A present id is written without quotes; an empty id becomes "".
                    item += "{\"id\":" + (!string.IsNullOrEmpty(entity.Id.ToTrim()) ? entity.Id.ToTrim() : "\"\"") + ",";
                    item += "\"rowEditable\":" + ((!isSum && isAllowEdit && !isLockDate) ? "true" : "false") + ",";
                    item += "\"rowSelectable\":" + ((!isSum && isAllowEdit && !isLockDate) ? "true" : "false") + ",";
                    item += "\"isLastRow\":" + (isSum ? "true" : "false") + ",";
                    item += " }";
                }
                scriptMapping += item + "];";
                Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + "GridJsonMappingObject", scriptMapping, true);
            }
            else
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + "GridJsonMappingObject", "var GridControl_MapingData  = null;", true);
            }
        }
        /// <summary>
        /// Exposes the popup control id to client code under a key unique to this control.
        /// </summary>
        protected override void GenerateGloablControlObject()
        {
            var scriptObject = "var GridControl_GlobalObject={";
            scriptObject += "\"PopupWindowObj\":\"" + (!string.IsNullOrEmpty(PopupWindowControlId) ? PopupWindowControlId : "null") + "\"";
            scriptObject += "};\n";
            Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + "GlobalControlJsonObject", scriptObject, true);
        }
        /// <summary>
        /// Each script tag is keyed by ClientID and already contains its own script element; the
        /// stylesheet uses a fixed key, so it is registered once per page.
        /// </summary>
        public override void RegisterJsFiles()
        {
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), ClientID + "maskedinput",
            "\n<script src='" + ResolveClientUrl("~/js/jquery.maskedinput.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), ClientID + "numeric",
            "\n<script src='" + ResolveClientUrl("~/js/jquery.numeric.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), ClientID + "jqgridLocale",
            "\n<script src='" + ResolveClientUrl("~/js/jQGrid/i18n/grid.locale-en.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), ClientID + "jqgridSrc",
                        "\n<script src='" + ResolveClientUrl("~/js/jQGrid/jquery.jqGrid.src.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(BaseGrid), "jqgrid-css",
            "\n<link rel='stylesheet' type='text/css' href='" + ResolveClientUrl("~/js/jQGrid/css/ui.jqgrid.css") + "'/>");
        }

        /// <summary>
        /// Wraps the jqGrid setup in $(function…) so it runs when the DOM is ready. The grid uses
        /// the jsonstring payload, shows all rows on one page with pager buttons off, and has
        /// multiselect on. Nothing is registered when there is no data, which leaves the table
        /// empty.
        /// </summary>
        public override void RenderingGrid()
        {
            if (DataSource != null && DataSource.Count > 0)
            {
                string script =

                    " $(function () {$('#" + GridClientId + "').jqGrid({datastr:" + JsonDataSource + ",mtype: 'POST',\r\n                                    editurl:'WebService/TimeSheetService.asmx/SaveTimeSheet',\r\n                                    datatype: 'jsonstring',height: 'auto',\r\n                                    autowidth: true,\r\n                                    shrinkToFit: true,\r\n                                    colNames: [" + ColumnHeaders + "],colModel: [" + JsonColumns + "],rowNum: " + (DataSource != null ? DataSource.Count.ToString() : "0") + ",rowList: [],\r\n                                    pgbuttons: false,\r\n                                    pgtext: null,\r\n                                    pager: '#" + PagerClientId + "',gridview: true,\r\n                                    sortname: 'ID',\r\n                                    prmNames: { nd: null },\r\n                                    jsonReader: {\r\n                                        repeatitems: false,\r\n                                        id: 'ID'\r\n                                    },multiselect: true,\r\n                                    viewrecords: false,\r\n                                    sortorder: 'asc',\r\n                                    caption: ''" + GeneralEventsHandlers + "\r\n                                });";
                // Closes the $(function…) wrapper opened at the start of the script.
                script += "});";

                // The mapping and global objects are built in the same pass from the same
                // DataSource, so mapping entries line up with the rows in datastr.
                GenerateMappingJson();
                GenerateGloablControlObject();

                Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), ClientID + "_GridScript", script, true);
            }
        }

        private readonly string[] _footerColumnPrefix = new string[] { };
       
        /// <summary>
        /// Writes only the table and pager div whose ids the script targets; all rows are produced
        /// in the browser.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter output)
        {
            output.AddAttribute(HtmlTextWriterAttribute.Id, GridClientId);
            output.RenderBeginTag(HtmlTextWriterTag.Table);
            output.RenderEndTag();

            output.AddAttribute(HtmlTextWriterAttribute.Id, PagerClientId);
            output.RenderBeginTag(HtmlTextWriterTag.Div);
            output.RenderEndTag();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Script and style files are registered at load, before RenderingGrid registers the
            // grid script at pre-render.
            RegisterJsFiles();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs after the page's load and event handlers have had the chance to set DataSource
            // and Layout.
            RenderingGrid();
        }
    }
}
