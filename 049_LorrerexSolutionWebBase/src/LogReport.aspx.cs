/*
 * Lists the signed-in user's report log in a paged grid, streams a stored report as a zip
 * download, and turns each row's XML argument string into an HTML summary shown in a client
 * dialog. The first request, the search button and every pager change all go through BindData,
 * which fetches the log, binds the grid and then post-processes the rendered rows in BindGridView.
 * GetExpandoFromXml converts the argument XML into nested ExpandoObjects and lists, which
 * BindGridView flattens into bold name/value lines. The FILE row command loads a single log entry
 * by id and writes its REPORT bytes straight to the response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using System.Xml.XPath;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Web.Misc;
using Lorrerex.Web.Controls;
using System.Globalization;
using System.Data.Entity.Design.PluralizationServices;

namespace Lorrerex.Solution.Web.Base {
    /// <summary>
    /// BindGridView looks up hidArgument, ibtnArgument, ibtnFile, hidStatus and lblDuration in
    /// every grid row and uses them without null checks, so the grid's row template must supply all
    /// five or post-processing throws.
    /// </summary>
    public class BaseLogReport : BasePage {
        protected Label lblReport;
        protected DropDownList ddlReport;
        protected Button btnSearch;
        protected BaseUiDialog uiDialog;
        protected BaseCustomGridView gvReportLog;
        protected BaseCustomPager custPager;

        /// <summary>
        /// Postbacks skip this block, so the grid is rebound only by the search and pager handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e) {
            if (!Page.IsPostBack) {
                InitControls();
                BindData();
            }
        }
        protected void btnSearch_Click(object sender, EventArgs e) {
            BindData();
        }
        /// <summary>
        /// The pager's page numbers start at 1 and the grid's PageIndex starts at 0, so page 3
        /// becomes index 2, and 0 or a negative number clamps to index 0; the page size is set on
        /// both so they stay in step.
        /// </summary>
        protected void custPager_PageChanged(object sender, CustomPageChangeArgs e) {
            gvReportLog.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            gvReportLog.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            BindData();
        }
        /// <summary>
        /// The command argument is the log id. Any failure here, including a non-numeric id, is
        /// swallowed by the outer catch, so the request simply produces no download.
        /// </summary>
        protected void gvReportLog_RowCommand(object sender, GridViewCommandEventArgs e) {
            if (e.CommandName == "FILE" && !string.IsNullOrEmpty(e.CommandArgument.ToString())) {
                try {
                    int id = int.Parse(e.CommandArgument.ToString());
                    var handler = new ReportLogHandler(Credential);
                    var param = new ReportLogParam { Query = { Id = id } };
                    var dt = handler.Get(param);
                    if (dt != null && dt.Rows.Count > 0) {
                        // A DBNull REPORT makes this cast throw, and the outer catch then ends the
                        // download attempt.
                        var bts = (byte[])dt.Rows[0]["REPORT"];
                        string filePath = "";
                        try {
                            // The name is the submit time to seven fractional-second digits, 21
                            // digits in all; if the value cannot be parsed, the empty catch leaves
                            // filePath empty and the current time is used instead.
                            filePath = DateTime.Parse(dt.Rows[0]["SUBMIT_DATETIME"].ToString()).ToString("yyyyMMddHHmmssfffffff").Trim();
                        } catch {
                        }
                        if (string.IsNullOrEmpty(filePath)) {
                            filePath = DateTime.Now.ToString("yyyyMMddHHmmssfffffff");
                        }
                        if (bts != null) {
                            HttpContext.Current.Response.Clear();
                            HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + filePath + ".zip");
                            HttpContext.Current.Response.AddHeader("Content-Length", bts.Length.ToString());
                            HttpContext.Current.Response.ContentType = "application/zip";
                            HttpContext.Current.Response.BinaryWrite(bts.ToArray());
                            // Ending the response here stops the page markup from being appended
                            // to the zip bytes.
                            HttpContext.Current.Response.End();
                        }
                    }
                } catch (Exception) {
                }
            }
        }
        protected void gvReportLog_RowDataBound(object sender, GridViewRowEventArgs e) {
        }
        private void InitControls() {
        }
        /// <summary>
        /// Rows are limited to the current user id and the sign-in module; the Field value is
        /// passed through to the handler unchanged.
        /// </summary>
        private DataTable GetLogReport() {
            var param = new ReportLogParam { Field = ReportLogParam.Fields.Join, Query = { UserId = Credential.UserId, Module = SignInToken.Module }};
            var handler = new ReportLogHandler(Credential);
            var dtLog = handler.Get(param);
            return dtLog;
        }
        /// <summary>
        /// The pager is given the table before binding, and BindGridView has to run after DataBind
        /// because it walks the GridViewRows that binding creates.
        /// </summary>
        private void BindData() {
            DataTable dt = GetLogReport();

            custPager.SetPager(dt, null, gvReportLog);
            gvReportLog.DataSource = dt;
            gvReportLog.DataBind();
            BindGridView();
        }

        /// <summary>
        /// Gets the expando from XML.
        /// </summary>
        protected object GetExpandoFromXml(string xmlString, XElement node = null) {

            // Either xmlString or node must be supplied; with an empty string and a null node, the
            // Elements call below throws.
            node = !string.IsNullOrEmpty(xmlString) ? XDocument.Parse(xmlString).Root : node;
            IDictionary<string, object> eo = new ExpandoObject();
            // A new service is created on every call, recursive calls included.
            var pluralizationService = PluralizationService.CreateService(CultureInfo.CreateSpecificCulture("en-us"));
            node.Elements().ToList().ForEach(gn => {

                // A child element counts as a list when it has more than one child and every
                // child's name equals the first child's name, or when its own name is the English
                // plural of its first child's name. The first test compares both names lowercased.
                bool isList = gn.HasElements && ((gn.Elements().Count() > 1 && gn.Elements().All(e => e.Name.LocalName.ToLower() == gn.Elements().First().Name.LocalName.ToLower())) || gn.Name.LocalName.ToLower() == pluralizationService.Pluralize(gn.Elements().First().Name.LocalName).ToLower());
                // The plural test lets a single child still form a list: <Ids><Id>5</Id></Ids>
                // gives Ids = ["5"], while <Filter><Code>7</Code></Filter> gives a nested expando
                // with Code = "7".
                var elementGrouped = (!isList) ? new List<XElement>() { gn } : gn.Elements().ToList();
                List<object> values = new List<object>();

                elementGrouped.ForEach(i => {

                    values.Add(i.HasElements ? GetExpandoFromXml(null, i) : i.Value.Trim());
                });
                // Lists store every converted child; any other element stores its single converted
                // value.
                eo[gn.Name.LocalName] = isList ? values : values.FirstOrDefault();
            });
            pluralizationService = null;

            return eo;

        }

        protected void BindGridView() {
            if (gvReportLog != null) {
                // Arguments with these keys are left out of the summary entirely.
                var ignoreName = new List<string>(){"ReportId","EmpName","ReportName","ReportFormat","Sql","Service","UserId","ApplicantPhotoPathByCompany","ApplicantPhotoPath"};
                foreach (GridViewRow row in gvReportLog.Rows) {

                    HiddenField argumentHid = (HiddenField)row.FindControl("hidArgument");
                    var ibtnArgument = (LinkButton)row.FindControl("ibtnArgument");
                    var cntMsg = "";
                    var file = (LinkButton)row.FindControl("ibtnFile");
                    var status = (HiddenField)row.FindControl("hidStatus");
                    var durantion = (Label)row.FindControl("lblDuration");

                    // An empty hidden field gives an empty expando, so the loop does nothing and
                    // no argument link is shown; enumerating an expando yields key/value pairs.
                    dynamic values = string.IsNullOrEmpty(argumentHid.Value.Trim()) ? (object)new ExpandoObject() : GetExpandoFromXml(argumentHid.Value.Trim());
                    foreach (dynamic argument in values) {

                        string name = argument.Key.Trim();
                        if (ignoreName.Contains(name))
                            continue;

                        // A nested ExpandoObject or list is flattened to a comma-joined line only
                        // when all of its values are plain. MapFieldGrouping is excluded here and
                        // rendered by its own branch below.
                        if ((argument.Value.GetType().Name == "ExpandoObject" || argument.Value is List<object>) && name != "MapFieldGrouping"){
                            bool isArray = true;
                            string arrayArgument = "";
                            // Only one of the two dynamic conversions below can succeed, a list or
                            // a dictionary, and the empty catches absorb the one that fails.
                            System.Collections.Generic.List<dynamic> arrayDyn = null;
                            IDictionary<string, object> expand = null;
                            try{
                                arrayDyn = argument.Value;
                            }catch{ }
                            try {
                                expand = argument.Value;
                            } catch { }

                            if (expand == null && arrayDyn == null){
                                continue;
                            }

                            // Values are joined with commas. If any value is itself an expando,
                            // isArray is cleared and the whole entry is dropped rather than partly
                            // shown; for example, Ids = ["1","2"] renders as "<b>Ids</b> : 1,2 <br
                            // />".
                            try{
                                if (expand != null){
                                    foreach (KeyValuePair<string, dynamic> data in expand){
                                        if (data.Value.GetType().Name == "ExpandoObject"){
                                            isArray = false;
                                            break;
                                        }
                                        if (string.IsNullOrEmpty(arrayArgument))
                                            arrayArgument = data.Value.ToString().Trim();
                                        else
                                            arrayArgument = arrayArgument + "," + data.Value.ToString().Trim();
                                    }
                                }
                                if (arrayDyn != null){
                                    foreach (var data in arrayDyn){
                                        if (data.GetType().Name == "ExpandoObject"){
                                            isArray = false;
                                            break;
                                        }
                                        if (string.IsNullOrEmpty(arrayArgument))
                                            arrayArgument = data.ToString().Trim();
                                        else
                                            arrayArgument = arrayArgument + "," + data.ToString().Trim();
                                    }
                                }
                            }
                            catch{

                            }
                            if (isArray && !string.IsNullOrEmpty(arrayArgument)){
                                // Name and value are HTML-encoded, so only the b and br tags added
                                // here reach the dialog as markup.
                                cntMsg = cntMsg + "<b>" + HttpUtility.HtmlEncode(name) + "</b> : " + HttpUtility.HtmlEncode(arrayArgument) + " <br />";
                            }
                        }
                        else{
                            if (name != "MapFieldGrouping"){

                                string value = argument.Value.ToString().Trim();
                                // Any key containing "date", in any case (for example StartDate),
                                // is reformatted as yyyy-MM-dd; a value that does not parse is
                                // kept as it was.
                                int indDate = (name.ToLower().Trim().IndexOf("date"));
                                if (indDate >= 0)
                                {
                                    try{
                                        value = DateTime.Parse(value).ToString("yyyy-MM-dd");
                                    }catch{}
                                }
                                if (!string.IsNullOrEmpty(value)){
                                    cntMsg = cntMsg + "<b>" + HttpUtility.HtmlEncode(name) + "</b> : " + HttpUtility.HtmlEncode(value) + " <br />";
                                }
                            }
                            else{

                                // MapFieldGrouping is enumerated and each item's Value must be a
                                // dictionary holding Values and Description; each such item
                                // becomes a line with Description as the label and the joined
                                // Values as the text, and items missing either key are skipped.
                                var inList = ((IEnumerable)argument.Value).Cast<object>().ToList();
                                foreach (dynamic arr in inList){
                                    IDictionary<string, object> tmpArr = (IDictionary<string, object>)arr.Value;
                                    if (tmpArr.ContainsKey("Values") && tmpArr.ContainsKey("Description")){
                                        string description = tmpArr["Description"].ToString().Trim();
                                        string objectvalue = "";

                                        System.Collections.Generic.List<object> subArrayDyn = null;
                                        IDictionary<string, object> subExpand = null;
                                        try{
                                            subArrayDyn = (List<object>)tmpArr["Values"];
                                        }catch{

                                        }
                                        try{
                                            subExpand = (IDictionary<string, object>)tmpArr["Values"];
                                        }catch{

                                        }
                                        if (subArrayDyn == null && subExpand == null){
                                            continue;
                                        }
                                        try{
                                            if (subExpand != null){
                                                // Unlike the top-level case, a nested expando here
                                                // only stops the join, so the values gathered before
                                                // it are still shown.
                                                foreach (KeyValuePair<string, object> data in subExpand){
                                                    if (data.Value.GetType().Name == "ExpandoObject"){
                                                        break;
                                                    }

                                                    if (string.IsNullOrEmpty(objectvalue))
                                                        objectvalue = data.Value.ToTrim() ;
                                                    else
                                                        objectvalue = objectvalue + "," + data.Value.ToTrim();
                                                }
                                            }
                                        }
                                        catch{

                                        }
                                        try{
                                            if (subArrayDyn != null){
                                                // List entries are joined with ToString and are not
                                                // trimmed.
                                                foreach (var data in subArrayDyn){
                                                    if (string.IsNullOrEmpty(objectvalue))
                                                        objectvalue = data.ToString();
                                                    else
                                                        objectvalue = objectvalue + "," + data.ToString();
                                                }
                                            }
                                        }
                                        catch{

                                        }
                                        cntMsg = cntMsg + "<b>" + HttpUtility.HtmlEncode(description) + "</b> : " + HttpUtility.HtmlEncode(objectvalue) + " <br />";
                                    }
                                }
                            }
                        }

                    }

                    // The argument link is made visible only when at least one summary line was
                    // produced.
                    if (!string.IsNullOrEmpty(cntMsg)){
                        ibtnArgument.Visible = true;
                        var content = cntMsg.Trim();
                        ibtnArgument.OnClientClick = GetErrorLink(content);
                    }

                    // The download link is shown only when the hidden status is exactly "A" after
                    // trimming.
                    if (status.Value.Trim().Equals("A"))
                        file.Visible = true;
                    else
                        file.Visible = false;

                    // The label text is taken as milliseconds, and text that does not parse counts
                    // as 0, which renders as "000ms". Leading units that are zero are omitted:
                    // 3723456 becomes "01h : 02m : 03s : 456ms" and 65000 becomes "01m : 05s :
                    // 000ms".
                    if (!string.IsNullOrEmpty(durantion.Text.Trim())){
                        double decDurantion = 0;
                        try{
                            decDurantion = double.Parse(durantion.Text);
                        }catch{}
                        string strDurantion = "";

                        try
                        {
                            var t = TimeSpan.FromMilliseconds(decDurantion);
                            int hours = t.Hours;
                            int minutes = t.Minutes;
                            int seconds = t.Seconds;
                            int ms = t.Milliseconds;
                            string strHRs = "h";
                            string strMins = "m";
                            string strSecs = "s";
                            string strMss = "ms";
                            if(hours>0){
                                strDurantion = string.Format("{0:D2}" + strHRs + " : {1:D2}" + strMins + " : {2:D2}" + strSecs + " : {3:D3}" + strMss, hours, minutes, seconds, ms);
                            } else if (minutes > 0){
                                strDurantion = string.Format("{0:D2}" + strMins + " : {1:D2}" + strSecs + " : {2:D3}" + strMss, minutes, seconds, ms);
                            }
                            else if (seconds > 0){
                                strDurantion = string.Format("{0:D2}" + strSecs + " : {1:D3}" + strMss, seconds, ms);
                            }
                            else{
                                strDurantion = string.Format("{0:D3}" + strMss, ms);
                            }

                        }catch{
                            strDurantion = durantion.Text.Trim();
                        }
                        durantion.Text = strDurantion;

                    }
                }
            }
        }

        /// <summary>
        /// The message is JavaScript-string-encoded so that quotes and line breaks cannot end the
        /// literal early; the dialog receives it as HTML content, and the method is virtual so a
        /// derived page can supply its own script.
        /// </summary>
        public virtual string GetErrorLink(string message){
            var js = "javascript: $OpenDialog('Error', {htmlContent: '" + HttpUtility.JavaScriptStringEncode(message) + "'}); return false;";
            return js;
        }
    }
}
