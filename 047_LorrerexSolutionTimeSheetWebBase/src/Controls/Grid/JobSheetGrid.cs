/*
 * Turns server-side layout and data into the JavaScript that builds a jqGrid job-sheet editor in
 * the browser. Layout rows become the column headers (LayoutJson) and the column models
 * (JsonColumns), and the first table of DataSource becomes the inline row data (JsonDataSource).
 * RenderingGrid joins these into one jQuery ready handler. That handler creates the grid, wires a
 * delete navigator and, when AllowEdit is true, an inline add navigator. RenderingGrid then
 * registers the mapping JSON, GridControl_GlobalObject and the grid script in that order.
 * RenderingGrid reads Layout.Rows and DataSource.Tables[0] directly, so both must be set before it
 * runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using Lorrerex.Misc;
using System.Linq;
using System.Web;
using System.Web.UI;



namespace Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid
{
    /// <summary>
    /// The designer attributes let the control be placed from the toolbox as a JobSheetGrid tag;
    /// what reaches the page is the script built in RenderingGrid.
    /// </summary>
    [DefaultProperty("Text"), ToolboxItem(true), ToolboxData("<{0}:JobSheetGrid runat=server></{0}:JobSheetGrid>")]
    public class JobSheetGrid : BaseGrid
    {
        /// <summary>
        /// Written into GridControl_GlobalObject only when non-empty, after JavaScript string
        /// encoding.
        /// </summary>
        public string CurrentEmpNo { get; set; }
        /// <summary>
        /// Written into the global object as dd/MM/yyyy text; null leaves the key out.
        /// </summary>
        public DateTime? CurrentDate { get; set; }
        /// <summary>
        /// Written into the global object as a quoted string, so the page reads it as text rather
        /// than as a number.
        /// </summary>
        public int? CurrentLinkId { get; set; }
        /// <summary>
        /// Decides both whether column models receive the editable flag and whether the inlineNav
        /// add button block is emitted at all.
        /// </summary>
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Becomes the del flag of the navGrid call, so it shows or hides the delete button only.
        /// </summary>
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Joins each layout row's trimmed DISPLAY_NAME, in single quotes, into the body of the
        /// colNames array. For example, rows "Date" and "Job No" give 'Date','Job No'. A null
        /// Layout gives an empty string.
        /// </summary>
        string LayoutJson
        {
            get
            {
                string jsonString = string.Empty;
                if (Layout != null)
                    jsonString = Layout.Rows.Cast<DataRow>().Aggregate(jsonString, (current, dr) => current + ((!string.IsNullOrEmpty(current) ? "," : "") + @"'" + dr["DISPLAY_NAME"].ToTrim() + "'"));

                return jsonString;
            }
        }

        // Columns that Empros users see under their plain field name
        readonly string[] _empProsColumns = {
            "DEPARTMENT_CODE", "COST_CENTRE_CODE", 
            "SECTION_CODE", "OCCUPATION_CODE", 
            "COMPANY_CODE"
        };

        /// <summary>
        /// Emits one colModel object per layout row, in layout order, so the columns line up with
        /// the colNames from LayoutJson. The output is JavaScript rather than strict JSON: keys are
        /// unquoted and some options hold functions.
        /// </summary>
        protected override string JsonColumns
        {
            get
            {
                string jsonString = string.Empty;

                foreach (DataRow dr in Layout.Rows)
                {
                    // The field name decides name, jsonmap and the editor branch below, so the
                    // rename has to happen before any of them is written.
                    string fieldName = dr["FIELD_NAME"].ToTrim();
                    // Every $ is stripped before the lookup. For example, $DEPARTMENT_CODE matches
                    // and becomes DEPARTMENT_CODE when Career is "1", while any other Career value
                    // keeps $DEPARTMENT_CODE.
                    if (TimeSheetToken.Career == "1" && // is Empros
                        _empProsColumns.Contains(dr["FIELD_NAME"].ToTrim().Replace("$", "")))
                    {
                        fieldName = dr["FIELD_NAME"].ToTrim().Replace("$", "");
                    }

                    string jsonItem = @"{";
                    jsonItem = jsonItem + @"name:'" + fieldName + @"',";
                    jsonItem = jsonItem + @"width:'" + dr["WIDTH"].ToTrim() + @"',";
                    // jsonmap cell.<field> tells jqGrid to read the matching key inside each row's
                    // cell object, which JsonDataSource writes under the table's column names.
                    jsonItem = jsonItem + @"jsonmap:'cell." + fieldName + @"'";
                    // Any VISIBLE value other than "1" hides the column, but it stays in the
                    // model, so its cell value is still loaded.
                    if (dr["VISIBLE"].ToTrim() != "1")
                        jsonItem += @",hidden:true";

                    string category = dr["CATEGORY"].ToTrim();
                    string editableType = dr["EDITABLE"].ToTrim();
                    // Built once per row and empty when AllowEdit is false, so no column below
                    // becomes editable in that case, even when an edit type or editor events are
                    // still attached.
                    string editable = AllowEdit ? ",editable: true " : string.Empty;

                    // The match is case-insensitive through ToUpper. Fields with no case keep only
                    // name, width, jsonmap and the hidden flag, and are never editable.
                    switch (fieldName.ToUpper())
                    {
                        case "TIMEIN":
                        case "TIMEOUT":
                            // Time cells call the page functions EnteringTimingEdit on focus and
                            // ExitingTimingEdit on blur.
                            jsonItem = jsonItem + editable + @", editoptions: { dataEvents: [{ type: 'focus', fn: function (e) { EnteringTimingEdit(e); } }, { type: 'blur', fn: function (e) { ExitingTimingEdit(e); } }]}";
                            break;
                        case "SHIFT":
                            // The select editor takes its options from the relative dataUrl when a
                            // row enters edit mode.
                            jsonItem = jsonItem + @",edittype:'select'" + editable + @", editoptions: { dataUrl:'WebService/TimeSheetService/SearchShift'}";
                            break;
                        case "NM_HRS":
                        case "WK_HRS":
                        case "_OT1":
                        case "_OT2":
                        case "_OT3":
                        case "_OT4":
                        case "_DR1":
                        case "_DR2":
                        case "_DR3":
                        case "_PR1":
                        case "_PR2":
                        case "_PR3":
                        case "_ALW1":
                        case "_ALW2":
                        case "_ALW3":
                        case "_ALW4":
                            // An EDITABLE value of "lbl" keeps the numeric column read-only, but
                            // the float keypress and blur handlers are still attached.
                            if (editableType != "lbl")
                                jsonItem += editable;
                            jsonItem += @",editoptions: { dataEvents: [{ type: 'keypress', fn: function (e) { FloatInputControl(this,e); } },{ type: 'blur', fn: function (e) { FloatInputVerification(e); } }]}";
                            break;
                        case "REF_NO":
                        case "SERIAL_NO":
                        case "CLIENT_NO":
                        case "REMARK":
                            jsonItem += editable;
                            break;
                        // A "txt" EDITABLE value leaves a plain text editor. Any other value gets
                        // a custom editor: jobNoListInit builds it and GetDropDownValue reads the
                        // chosen value back.
                        case "JOB_NO":
                            if(editableType=="txt") 
                            {
                                jsonItem += editable;
                                break;
                            }
                            jsonItem += editable;
                            // The line breaks inside this verbatim string land inside the
                            // JavaScript object literal.
                            jsonItem = jsonItem + @",edittype:'custom',
                                        editoptions: { 
                                            custom_element: function(val,option){return jobNoListInit(" + GridClientId + @",val,option);},
                                            custom_value: function(obj,type){return GetDropDownValue(" + GridClientId + @",obj,type);}
                                        }";
                            break;
                        case "ACTIVITY_NO":
                            // The ActivityNoListInit dropdown is used only when the row has a
                            // CATEGORY; with an empty one the column falls back to the default
                            // text editor.
                            if (!string.IsNullOrEmpty(category)) {
                                jsonItem += editable;
                                jsonItem = jsonItem + @",edittype:'custom',
                                                                editoptions: { 
                                                                    custom_element: function(val,option){return ActivityNoListInit(" + GridClientId + @",val,option);},
                                                                    custom_value: function(obj,type){return GetDropDownValue(" + GridClientId + @",obj,type);}
                                                                }";
                            }
                            else
                                jsonItem += editable;
                            break;
                        case "TASK_NO":
                            // TASK_NO follows the same CATEGORY rule, using TaskNoListInit for the
                            // dropdown.
                            if (!string.IsNullOrEmpty(category)) {
                                jsonItem += editable;
                                jsonItem = jsonItem + @",edittype:'custom',
                                            editoptions: { 
                                                custom_element: function(val,option){return TaskNoListInit(" + GridClientId + @",val,option);},
                                                custom_value: function(obj,type){return GetDropDownValue(" + GridClientId + @",obj,type);}
                                            }";
                            }
                            else
                                jsonItem += editable;
                            break;
                    }

                    jsonItem += @"}";

                    // Commas go only between items, so a single layout row yields one bare object
                    // and an empty Layout yields an empty string.
                    jsonString = jsonString + (!string.IsNullOrEmpty(jsonString) ? "," : "") + jsonItem;
                }//foreach (DataRow dr in Layout.Rows)

                return jsonString;
            }  
        }

        /// <summary>
        /// Serialises DataSource.Tables[0] into jqGrid's jsonstring shape. Each row becomes an
        /// object with an id taken from its ID column and a cell object holding every table column
        /// as a string. A null DataSource gives an empty string.
        /// </summary>
        protected override string JsonDataSource
        {
            get
            {
                string jsonString = string.Empty;
                if (DataSource != null)
                {
                    DataTable dt = DataSource.Tables[0];
                    // total and page are fixed at 1 because the whole table is sent as one page;
                    // records carries the row count, which RenderingGrid also uses as rowNum.
                    jsonString = @"{""total"": ""1"",""page"": ""1"",""records"": """ + dt.Rows.Count.ToTrim() + @""",""rows"":[";
                    // c counts down so that only rows before the last are followed by ",\n". For
                    // example, with 3 rows c becomes 2, 1 and 0, and the third row gets no
                    // separator.
                    int c = dt.Rows.Count;
                    foreach (DataRow dr in dt.Rows)
                    {
                        c--;
                        jsonString += @"{";
                        jsonString = jsonString + @"""id"": """ + HttpUtility.JavaScriptStringEncode(dr["ID"].ToTrim()) + @""",";
                        jsonString += @"""cell"":{";
                        // cc counts down the same way, so a comma follows every cell value except
                        // the last.
                        int cc = dt.Columns.Count;
                        foreach (DataColumn col in dt.Columns)
                        {
                            cc--;
                            jsonString = jsonString + @"""" + HttpUtility.JavaScriptStringEncode(col.ColumnName) + @""":""";
                            
                            // DATE is written as dd/MM/yyyy, with DBNull as an empty string. Other
                            // values are trimmed text passed through JavaScriptStringEncode, so
                            // quotes or backslashes in data stay inside the quoted value.
                            if (col.ColumnName == "DATE")
                                jsonString += (dr[col.ColumnName] == DBNull.Value ? "" : Convert.ToDateTime(dr[col.ColumnName]).ToString("dd/MM/yyyy")) + @"""";
                            else
                                jsonString = jsonString + HttpUtility.JavaScriptStringEncode(dr[col.ColumnName].ToTrim()) + @"""";

                            if (cc > 0)
                                jsonString += ",";
                        }
                        jsonString += "}}";
                        if (c > 0)
                            jsonString += ",\n";
                    }
                    jsonString += "]}\n";
                }
                return jsonString;
            }
        }

        /// <summary>
        /// Writes GridControl_GlobalObject for page scripts. Each later entry starts with a comma
        /// unless it is the first entry written into the object.
        /// </summary>
        protected override void GenerateGloablControlObject()
        {
            // The EndsWith("{") checks below test for this opening brace to decide on a comma. For
            // example, with no date but a trigger id x and employee number y, the result is
            // {\n"PostbackTrigger":"x",\n"CurrentEmpNo":"y"};
            string globalJsonString = "var GridControl_GlobalObject={";
            if (CurrentDate != null)
                globalJsonString = globalJsonString + "\n\"CurrentDate\":\"" + CurrentDate.Value.ToString("dd/MM/yyyy") + @"""";
            if (!string.IsNullOrEmpty(PostbackTriggerId))
                globalJsonString = globalJsonString + (globalJsonString.EndsWith("{") ? "" : ",") + "\n\"PostbackTrigger\":\"" + (!string.IsNullOrEmpty(PostbackTriggerId) ? PostbackTriggerId : "null") + @"""";
            if (!string.IsNullOrEmpty(CurrentEmpNo))
                globalJsonString = globalJsonString + (globalJsonString.EndsWith("{") ? "" : ",") + "\n\"CurrentEmpNo\":\"" + (!string.IsNullOrEmpty(CurrentEmpNo) ? HttpUtility.JavaScriptStringEncode(CurrentEmpNo) : "null") + @"""";
            if (CurrentLinkId != null)
                globalJsonString = globalJsonString + (globalJsonString.EndsWith("{") ? "" : ",") + "\n\"CurrentLinkId\":\"" + CurrentLinkId.Value.ToString() + @"""";
            globalJsonString += @"};" + "\n";
            // The key joins ClientID with a fixed suffix, so each control instance registers its
            // own block; ClientScriptManager ignores a second registration with the same type and
            // key.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + "GlobalControlJsonObject", globalJsonString, true);
        }

        /// <summary>
        /// Builds the complete jQuery ready handler as one string, registers the helper scripts,
        /// and then registers the handler itself.
        /// </summary>
        public override void RenderingGrid()
        {
            // datastr embeds JsonDataSource directly, and datatype 'jsonstring' makes jqGrid read
            // rows from it without a request. rowNum equals the row count, with the row list and
            // pager buttons turned off, so every row shows on one page. After a delete,
            // afterComplete posts back through PostbackTriggerId. The serializeDelData and
            // errorTextFormat hooks appear only when ClientEvents names a page function. Inline
            // add and edit send LINK_ID, read from the page's id query value, to SaveJobSheet and
            // call aftersaveHandler once a save succeeds.
            string scriptGrid = @" $(function () { var cntActivityNo = 1; var cntJobNo = 1;" +
                                "$('#" + GridClientId + @"').jqGrid({" +
                                @"editurl: 'WebService/TimeSheetService.asmx/SaveJobSheet'," +
                                @"datastr: " + JsonDataSource + @"," +
                                @"mtype: 'POST'," +
                                @"    datatype: 'jsonstring'," +
                                @"height: '100%'," +
                                @"    autowidth: true," +
                                @"    shrinkToFit: false," +
                                @"    width: '100%'," +
                                @"    colNames: [" + LayoutJson + @"]," +
                                @"colModel: [" + JsonColumns + @"]," +
                                "rowNum: " + DataSource.Tables[0].Rows.Count.ToString(CultureInfo.InvariantCulture) + "," +
                                "rowList: []," +
                                @"    pgbuttons: false," +
                                @"    pgtext: null," +
                                "pager: '#" + PagerClientId + @"'," + @"gridview: true," +
                                @"    sortname: 'ID'," +
                                @"    prmNames: { nd: null }," +
                                @"    jsonReader: {" +
                                @"        repeatitems: false," +
                                @"        id: 'ID'" + @"    }," +
                                @"    footerrow : false, " +
                                @"    userDataOnFooter : true," +
                                @"    multiselect: true," +
                                @"    viewrecords: false," +
                                @"    sortorder: 'asc'," +
                                @"    caption: ''," +
                                @" gridComplete: function(){ " + 
                                @"gridCompleteLoadedHandler(" + GridClientId + @");
                                },
                                    loadError: function (xhr, status, error) {
                                            alert(error);
                                        }" + (generalEventsHandlers) +
                                @"});
                                $('#" + GridClientId + @"').jqGrid('navGrid', '#" + PagerClientId + @"', { 
                                                                    edit: false,
                                                                    add: false,
                                                                    search: false, 
                                                                    refresh:false,
                                                                    del: " + (AllowDelete ? "true" : "false") + @", 
                                                                    view: false},
                                                                    {},
                                                                    {},
                                                                    {afterComplete: function () {
                                                                            __doPostBack('" + PostbackTriggerId + @"', '');
                                                                        }," +
                                                                        (!string.IsNullOrEmpty(ClientEvents.BeforeSubmitDelete) ? @"serializeDelData: function(postdata) {
                                                                           return " + ClientEvents.BeforeSubmitDelete + @" (" + GridClientId + @",postdata);
                                                                        }," : "") +
                                                                        (!string.IsNullOrEmpty(ClientEvents.FormDeleteSubmittedError) ? @"errorTextFormat: function(response) {
                                                                           return " + ClientEvents.FormDeleteSubmittedError + @" (response);
                                                                        }" : "") +
                                                                        @"});" + (!AllowEdit ? "" : (@"$('#" + GridClientId + @"').jqGrid('inlineNav','#" + PagerClientId + @"',
                                                                           {
                                                                            edit: false,
                                                                            save: false,
                                                                            addParams : { 
                                                                                            recreateForm: true,
                                                                                            addRowParams: { keys: true ,
                                                                                            extraparam: { LINK_ID: GetUrlQueryString()['id'] },
                                                                                            aftersavefunc:function(p,d){aftersaveHandler(p,d);},
                                                                                            url:'WebService/TimeSheetService.asmx/SaveJobSheet'               
                                                                                            }
                                                                                        },
                                                                            editParams : {recreateForm: true, 
                                                                                            extraparam: { LINK_ID: GetUrlQueryString()['id'] },
                                                                                            aftersavefunc:function(p,d){aftersaveHandler(p,d);},
                                                                                            url:'WebService/TimeSheetService.asmx/SaveJobSheet'                 
                                                                                          }
                                                                            }
                                                                   );")) + @"});";

            // These blocks are registered before the grid script, so the page emits them ahead of
            // it.
            GenerateMappingJson(null);
            GenerateGloablControlObject();
            // Registered under Page.GetType(), while the global object uses GetType(); the
            // ClientID-based key still keeps each instance's grid script apart.
            Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), ClientID + "_GridScript", scriptGrid, true);
        }       
    }
}
