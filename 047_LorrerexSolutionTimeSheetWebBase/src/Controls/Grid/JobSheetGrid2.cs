/*
 * Turns server-side layout and data into the JavaScript for a jqGrid job-sheet editor whose
 * service calls use relative paths under ../TimeSheet/. LayoutJson turns layout rows into column
 * headers and JsonColumns turns them into column models. JsonDataSource turns the first table of
 * DataSource into inline rows. RenderingGrid combines them in one jQuery ready handler with a
 * delete navigator and, when AllowEdit is true, inline add, then registers the mapping JSON,
 * GridControl_GlobalObject and the grid script in that order. Layout must be set. A null
 * DataSource leaves the data string empty and makes rowNum 0.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using Lorrerex.Misc;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Data.SqlClient;
using Lorrerex.Solution.Shared;



namespace Lorrerex.Solution.TimeSheet.Web.Base.Controls.Grid
{
    /// <summary>
    /// The designer attributes register the control for the toolbox under the JobSheetGrid2 tag;
    /// its page output is produced by RenderingGrid.
    /// </summary>
    [DefaultProperty("Text"), ToolboxItem(true), ToolboxData("<{0}:JobSheetGrid2 runat=server></{0}:JobSheetGrid2>")]
    public class JobSheetGrid2 : BaseGrid
    {
        /// <summary>
        /// Emitted in the global object only when non-empty, and JavaScript-encoded first.
        /// </summary>
        public string CurrentEmpNo { get; set; }
        /// <summary>
        /// Emitted as dd/MM/yyyy text when set; null omits the key entirely.
        /// </summary>
        public DateTime? CurrentDate { get; set; }
        /// <summary>
        /// Emitted as a quoted string value, not a number.
        /// </summary>
        public int? CurrentLinkId { get; set; }
        /// <summary>
        /// Controls the editable fragment on column models and whether the inlineNav block for
        /// inline add is emitted.
        /// </summary>
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Feeds only the del flag passed to navGrid.
        /// </summary>
        public bool AllowDelete { get; set; }
        
        /// <summary>
        /// Produces the colNames body from each row's trimmed DISPLAY_NAME in single quotes, in
        /// layout order. For example, "Job No" and "Remark" give 'Job No','Remark'. A null Layout
        /// yields an empty string.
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

        /// <summary>
        /// Writes one colModel literal per layout row, in the same order as LayoutJson, and joins
        /// them with commas. Keys are unquoted and some values are functions, so the result is
        /// meant to be evaluated as JavaScript.
        /// </summary>
        protected override string JsonColumns
        {
            get
            {
                string jsonString = string.Empty;

                foreach (DataRow dr in Layout.Rows)
                {
                    string jsonItem = @"{";
                    // name and jsonmap both take the trimmed FIELD_NAME as is, so it must equal a
                    // DataSource column name for cells to fill through cell.<field>.
                    jsonItem = jsonItem + @"name:'" + dr["FIELD_NAME"].ToTrim() + @"',";
                    jsonItem = jsonItem + @"width:'" + dr["WIDTH"].ToTrim() + @"',";
                    jsonItem = jsonItem + @"jsonmap:'cell." + dr["FIELD_NAME"].ToTrim() + @"'";
                    // Only a VISIBLE value of exactly "1" shows the column; hidden columns remain
                    // in the model and still carry data.
                    if (dr["VISIBLE"].ToTrim() != "1")
                        jsonItem += @",hidden:true";

                    string fieldName = dr["FIELD_NAME"].ToTrim();
                    // DISPLAY_NAME is reused here only to word the copy prompt for the OLD_
                    // columns.
                    string lookupTable = dr["DISPLAY_NAME"].ToTrim();
                    string category = dr["CATEGORY"].ToTrim();
                    string editableType = dr["EDITABLE"].ToTrim();
                    // Empty when AllowEdit is false, so the branches below can still attach
                    // editors or events, but no column becomes editable.
                    string editable = AllowEdit ? ",editable: true " : string.Empty;

                    // Upper-casing makes the match case-insensitive; unmatched fields get no
                    // editor settings and stay read-only.
                    switch (fieldName.ToUpper())
                    {
                        case "TIMEIN":
                        case "TIMEOUT":
                            jsonItem = jsonItem + editable + @", editoptions: { dataEvents: [{ type: 'focus', fn: function (e) { EnteringTimingEdit(e); } }, { type: 'blur', fn: function (e) { ExitingTimingEdit(e); } }]}";
                            break;
                        case "SHIFT":
                            // Shift options are loaded from this relative dataUrl when a row
                            // enters edit mode.
                            jsonItem = jsonItem + @",edittype:'select'" + editable + @", editoptions: { dataUrl:'../TimeSheet/WebService/TimeSheetService/SearchShift'}";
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
                        case "_ALW1":
                        case "_ALW2":
                        case "_ALW3":
                        case "_ALW4":
                            // With EDITABLE set to "lbl" the column stays read-only, yet the float
                            // keypress and blur handlers are still added.
                            if(editableType!="lbl") 
                                jsonItem += editable;
                            jsonItem += @",editoptions: { dataEvents: [{ type: 'keypress', fn: function (e) { FloatInputControl(this,e); } },{ type: 'blur', fn: function (e) { FloatInputVerification(e); } }]}";
                            break;
                        case "REF_NO":
                        case "SERIAL_NO":
                        case "CLIENT_NO":
                        case "REMARK":
                            jsonItem += editable;
                            break;
                        case "OLD_ACTIVITY_NO":
                        case "OLD_JOB_NO":
                            jsonItem += editable;
                            // The prompt lower-cases the display name and removes every "old". For
                            // example, "Old Job No" becomes " job no", giving "Do you want to copy
                            // value from  job no ?(OK to copy, Cancel to manual key)".
                            var askConfirmation = "Do you want to copy value from " + lookupTable.ToLower().Replace("old","") + " ?(OK to copy, Cancel to manual key)";
                            // The JavaScript test always passes for these two fields, because
                            // ToLower turns either of them into one of the compared names.
                            // Clicking the editor then asks for confirmation, and OK calls the
                            // page function AssignValues with the field name in its layout casing.
                            jsonItem = jsonItem + ",editoptions: { dataEvents: [{ type: 'click', fn: function (e) { if( '"+fieldName.ToLower()+"' == 'old_activity_no' || '"+fieldName.ToLower()+"' == 'old_job_no' ){"+ 
                                "   if(confirm('"+askConfirmation+"'))"+
                                "    {"+
                                "               AssignValues('"+fieldName+"');"+
                                "            } "+
                                " } } }]}";
                            break;
                        case "JOB_NO":
                            // A "txt" EDITABLE value keeps a plain text editor. Anything else
                            // builds a custom editor with jobNoListInit and reads its value back
                            // through GetDropDownValue.
                            if(editableType=="txt") 
                            {
                                jsonItem += editable;
                                break;
                            }
                            jsonItem += editable;
                            jsonItem = jsonItem + @",edittype:'custom',
                                        editoptions: { 
                                            custom_element: function(val,option){return jobNoListInit(" + GridClientId + @",val,option);},
                                            custom_value: function(obj,type){return GetDropDownValue(" + GridClientId + @",obj,type);}
                                        }";
                            break;
                        case "ACTIVITY_NO":
                            // The custom ActivityNoListInit editor needs a non-empty CATEGORY;
                            // otherwise only the editable flag is added.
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
                            // TASK_NO uses the same CATEGORY rule with TaskNoListInit.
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
                    // A comma is prefixed only once something has been written, so the list has no
                    // leading or trailing comma.
                    jsonString = jsonString + (!string.IsNullOrEmpty(jsonString) ? "," : "") + jsonItem;


                }//foreach (DataRow dr in Layout.Rows)

                return jsonString;
            }  
        }

        /// <summary>
        /// Builds the jqGrid jsonstring object from DataSource.Tables[0]. The id comes from each
        /// row's ID column, and the cell object holds every table column as a string. A null
        /// DataSource returns an empty string.
        /// </summary>
        protected override string JsonDataSource
        {
            get
            {
                string jsonString = string.Empty;
                if (DataSource != null)
                {
                    DataTable dt = DataSource.Tables[0];
                    // A single page holds all rows, so total and page stay 1 while records is the
                    // row count.
                    jsonString = @"{""total"": ""1"",""page"": ""1"",""records"": """ + dt.Rows.Count.ToTrim() + @""",""rows"":[";
                    // c reaches 0 on the last row, which therefore gets no trailing ",\n". For
                    // example, two rows give c values of 1 and 0.
                    int c = dt.Rows.Count;
                    foreach (DataRow dr in dt.Rows)
                    {
                        c--;
                        jsonString += @"{";
                        jsonString = jsonString + @"""id"": """ + HttpUtility.JavaScriptStringEncode(dr["ID"].ToTrim()) + @""",";
                        jsonString += @"""cell"":{";
                        // cc works like c for the commas between values inside one cell object.
                        int cc = dt.Columns.Count;
                        foreach (DataColumn col in dt.Columns)
                        {
                            cc--;
                            jsonString = jsonString + @"""" + HttpUtility.JavaScriptStringEncode(col.ColumnName) + @""":""";
                            
                            // DATE becomes dd/MM/yyyy text, or an empty string for DBNull. Every
                            // other value is trimmed and passed through JavaScriptStringEncode
                            // before being quoted.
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
        /// Writes GridControl_GlobalObject; each value after the first is preceded by a comma.
        /// </summary>
        protected override void GenerateGloablControlObject()
        {
            // The opening brace is what the EndsWith("{") tests detect. For example, with only
            // CurrentLinkId set to 7, the result is {\n"CurrentLinkId":"7"};, and with a trigger
            // id x and link id 7 it is {\n"PostbackTrigger":"x",\n"CurrentLinkId":"7"};.
            string globalJsonString = "var GridControl_GlobalObject={";
            if (CurrentDate != null)
                globalJsonString = globalJsonString + "\n\"CurrentDate\":\"" + CurrentDate.Value.ToString("dd/MM/yyyy") + @"""";
            if (!string.IsNullOrEmpty(PostbackTriggerId))
                globalJsonString = globalJsonString + (globalJsonString.EndsWith("{") ? "\n" : ",\n") + "\"PostbackTrigger\":\"" + (!string.IsNullOrEmpty(PostbackTriggerId) ? PostbackTriggerId : "null") + @"""";
            if (!string.IsNullOrEmpty(CurrentEmpNo))
                globalJsonString = globalJsonString + (globalJsonString.EndsWith("{") ? "\n" : ",\n") + "\"CurrentEmpNo\":\"" + (!string.IsNullOrEmpty(CurrentEmpNo) ? HttpUtility.JavaScriptStringEncode(CurrentEmpNo) : "null") + @"""";
            if (CurrentLinkId != null)
                globalJsonString = globalJsonString + (globalJsonString.EndsWith("{") ? "\n" : ",\n") + "\"CurrentLinkId\":\"" + CurrentLinkId.Value.ToString() + @"""";
            globalJsonString += @"};" + "\n";
            // The ClientID-based key gives each instance its own registration; a repeat with the
            // same type and key is ignored.
            Page.ClientScript.RegisterClientScriptBlock(GetType(), ClientID + "GlobalControlJsonObject", globalJsonString, true);
        }

        /// <summary>
        /// Assembles the jQuery ready handler that creates and configures the grid, then registers
        /// it together with the mapping JSON and the global object.
        /// </summary>
        public override void RenderingGrid()
        {
            // The handler declares askActivityNo, askJobNo and askAgain as its own local flags.
            // datastr takes JsonDataSource inline with datatype 'jsonstring'. rowNum falls back to
            // 0 when DataSource is null, and with the row list and pager buttons off the whole
            // table shows on one page. After a delete, afterComplete posts back to
            // PostbackTriggerId. In this add setup, keys sits directly in addParams. Inline saves
            // send LINK_ID, read from the page's id query value, to SaveJobSheet.
            string scriptGrid = @" $(function () { var askActivityNo = true; var askJobNo = true; var askAgain = true;" + 
                                "$('#" + GridClientId + @"').jqGrid({" +
                                @"editurl: '../TimeSheet/WebService/TimeSheetService.asmx/SaveJobSheet'," + 
                                @"datastr: " + JsonDataSource + @"," +
                                @"mtype: 'POST'," +
                                @"    datatype: 'jsonstring'," +
                                @"height: '100%'," +
                                @"    autowidth: true," +
                                @"    shrinkToFit: false," +
                                @"    width: '100%'," +
                                @"    colNames: [" + LayoutJson + @"]," +
                                @"colModel: [" + JsonColumns + @"]," +
                                "rowNum: " + (DataSource != null ? DataSource.Tables[0].Rows.Count : 0).ToString(CultureInfo.InvariantCulture) + "," + 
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
                                                                                            keys: true ,
                                                                                            recreateForm: true,
                                                                                            extraparam: { LINK_ID: GetUrlQueryString()['id'] },
                                                                                            aftersavefunc:function(p,d){aftersaveHandler(p,d);},
                                                                                            url:'../TimeSheet/WebService/TimeSheetService.asmx/SaveJobSheet'               
                                                                                        },
                                                                            editParams : {recreateForm: true, 
                                                                                            extraparam: { LINK_ID: GetUrlQueryString()['id'] },
                                                                                            aftersavefunc:function(p,d){aftersaveHandler(p,d);},
                                                                                            url:'../TimeSheet/WebService/TimeSheetService.asmx/SaveJobSheet'                 
                                                                                          }
                                                                            }
                                                                   );")) + @"});";

            // Registering these blocks first places them ahead of the grid script in the page
            // output.
            GenerateMappingJson(null);
            GenerateGloablControlObject();
            // Keyed by Page.GetType() and ClientID plus "_GridScript", so each instance's grid
            // script is registered once.
            Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), ClientID + "_GridScript", scriptGrid, true);
        }    
    }
}
