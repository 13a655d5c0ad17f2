/*
 * Turns the control into a jQuery UI multiselect widget by emitting startup scripts in
 * OnPreRender. It first registers the plugin's script and stylesheet files, plus the filter and
 * sort add-ons when those are enabled. It then builds one JavaScript statement that creates the
 * widget from the control's properties, chains the filter or sort plugin, and disables the widget
 * when needed. That statement runs in a document-ready handler registered under the control's
 * ClientID, so each instance gets its own setup while the shared files are emitted once.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Web.Controls
{
    [ToolboxData("<{0}:UiMultiSelect2 runat=server></{0}:UiMultiSelect2>")]
    public class UiMultiSelect2 : BaseUiMultiSelect
    {

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Added as the v= query string on every file URL, so changing it makes browsers fetch
            // fresh copies.
            string appVer = "20160712";

            #region Register JS and CSS 
            // Keys are registered against typeof(UiMultiSelect), so several instances on one page
            // emit each file only once.
            Page.ClientScript.RegisterStartupScript(typeof(UiMultiSelect), "jquery-uimultiselect-js", "\n"
                + "<script src='" + ResolveClientUrl(string.Format("~/js/multiselect/jquery.multiselect.js?v={0}", appVer)) + "'></script>");

            Page.ClientScript.RegisterStartupScript(typeof(UiMultiSelect), "jquery-uimultiselect-css", "\n"
                + "<link rel='stylesheet' type='text/css' href='" + ResolveClientUrl(string.Format("~/js/multiselect/jquery.multiselect.css?v={0}", appVer)) + "'/>");

            if (this.EnableFilter == true)
            {
                Page.ClientScript.RegisterStartupScript(typeof(UiMultiSelect), "jquery-uimultiselectfilter-js", "\n"
                                       + "<script src='" + ResolveClientUrl(string.Format("~/js/multiselect/jquery.multiselect.filter.js?v={0}", appVer)) + "'></script>");

                Page.ClientScript.RegisterStartupScript(typeof(UiMultiSelect), "jquery-uimultiselectfilter-css", "\n"
                    + "<link rel='stylesheet' type='text/css' href='" + ResolveClientUrl(string.Format("~/js/multiselect/jquery.multiselect.filter.css?v={0}", appVer)) + "'/>");
            }

            if (this.EnableSorting == true)
            {
                Page.ClientScript.RegisterStartupScript(typeof(UiMultiSelect), "jquery-jshashtable-js", "\n"
                                       + "<script src='" + ResolveClientUrl(string.Format("~/js/multiselect/jshashtable.js?v={0}", appVer)) + "'></script>");
                Page.ClientScript.RegisterStartupScript(typeof(UiMultiSelect), "jquery-uimultiselectsort-js", "\n"
                                      + "<script src='" + ResolveClientUrl(string.Format("~/js/multiselect/jquery.multiselect.sort.js?v={0}", appVer)) + "'></script>");
            }
            #endregion

            #region Script ของ multiselect plugin
            var script = new StringBuilder(512);
            script.AppendLine(string.Format("$('#{0}').multiselect(", this.ClientID));
            script.AppendLine("{");

            // HeaderText takes precedence over Header; with neither set, no header option is
            // written and the plugin's default applies.
            if (!string.IsNullOrEmpty(this.HeaderText))
                script.AppendLine(string.Format("header: \"{0}\",", this.HeaderText));
            else if (this.Header == false)
                script.AppendLine("header: false,");
            script.AppendLine(string.Format("noneSelectedText: \"{0}\",", this.NonSelectText));
            script.AppendLine(string.Format("multiple: {0},", this.Multiple.ToString().ToLower()));
            // Single-select mode forces selectedList to 1, and checkBoxAllText is written only in
            // multiple mode.
            script.AppendLine(string.Format("selectedList: {0},", Multiple ? this.SelectedList.ToString() : "1"));
            if (Multiple)
            {
                script.AppendLine(string.Format("checkBoxAllText: \"{0}\",", this.CheckBoxAllText));
            }
            if (!Multiple || CheckBoxAll == false)
            {
                script.AppendLine("checkBoxAll: false,");
            }
            // MaxSelect
            if (MaxChecked > 0)
            {
                script.AppendLine("click: function(e){");
                // Example: with MaxChecked 3, a click made while the widget holds four checked
                // inputs returns false from the click callback.
                script.AppendLine("     if( $(this).multiselect(\"widget\").find(\"input:checked\").length > " + MaxChecked + " ){return false;}},");
            }

            // PostBack
            if (this.AutoPostBack)
            {
                // close has no trailing comma because it is the last option before the object
                // literal is closed.
                script.AppendLine("close: function(){selecttionChanged_" + this.ClientID + "();}");
                // The generated function runs OnClose, if any, and then the postback from
                // GetPostBackEventReference, inside a try/catch that alerts any error; the
                // ClientID in its name and key keeps instances apart.
                string _script = " function selecttionChanged_" + this.ClientID + "() { "
                    + "try { \r\n "
                    + (string.IsNullOrEmpty(OnClose) ? "" : OnClose + ";\r\n ")
                    + this.Page.ClientScript.GetPostBackEventReference(this, "")
                    + " } "
                    + "catch(o) { alert(o); } }\r\n";
                Page.ClientScript.RegisterStartupScript(this.GetType(), "PostbackScript" + this.ClientID, _script, true);
            }
            else if (!string.IsNullOrEmpty(OnClose))
            {
                // Without AutoPostBack, close still calls a function with the same name, but that
                // function only runs OnClose.
                script.AppendLine("close: function(){selecttionChanged_" + this.ClientID + "();}");
                string _script = " function selecttionChanged_" + this.ClientID + "() { "
                    + "try { " + OnClose + " } "
                    + "catch(o) { alert(o); } }\r\n";
                Page.ClientScript.RegisterStartupScript(this.GetType(), "PostbackScript" + this.ClientID, _script, true);
            }
            // Sorting
            StringBuilder sSort = new StringBuilder(512);
            if (this.EnableSorting)
            {
                // The sort options form a separate object literal for multiselectsort; each
                // optional text is added only when non-empty, wrapped in double quotes as given.
                sSort.Append("{");
                sSort.Append(string.Format("sortBy: \"{0}\"", this.SortBy.ToString()));
                if (!string.IsNullOrEmpty(SortLabel)) sSort.Append(string.Format(",label: \"{0}\"", SortLabel));
                if (!string.IsNullOrEmpty(SortTextLabel)) sSort.Append(string.Format(",textLabel: \"{0}\"", SortTextLabel));
                if (!string.IsNullOrEmpty(this.SortValueLabel)) sSort.Append(string.Format(",valueLabel: \"{0}\"", SortValueLabel));
                if (!string.IsNullOrEmpty(this.SortTextFormat)) sSort.Append(string.Format(",textFormat: \"{0}\"", SortTextFormat));
                if (!string.IsNullOrEmpty(this.SortAppendTo)) sSort.Append(string.Format(",appendTo: \"{0}\"", SortAppendTo));
                if (!string.IsNullOrEmpty(this.HiddenSortByElement)) sSort.Append(string.Format(",hiddenSortBy: \"{0}\"", HiddenSortByElement));
                if (AddiFieldSort)
                {
                    sSort.Append(",addiSort: true");
                    if (!string.IsNullOrEmpty(this.SortAddiLabel)) sSort.Append(string.Format(",addiLabel: \"{0}\"", SortAddiLabel));
                }
                // addiLabel depends on AddiFieldSort, but addiTextFormat and addiField are written
                // whenever they are set.
                if (!string.IsNullOrEmpty(this.SortAddiTextFormat)) sSort.Append(string.Format(",addiTextFormat: \"{0}\"", SortAddiTextFormat));
                if (!string.IsNullOrEmpty(this.DataAdditionalField)) sSort.Append(string.Format(",addiField: \"{0}\"", DataAdditionalField));
                sSort.Append("}");
            }
            // Filter & Sorting
            string plugin = "multiselect()";
            // Example: with both enabled the statement ends in
            // .multiselect({...}).multiselectfilter().multiselectsort({sortBy: ...}); with
            // neither, multiselect() is chained once more.
            if (this.EnableSorting && this.EnableFilter) plugin = string.Format("multiselectfilter().multiselectsort({0})", sSort.ToString());
            else if (this.EnableFilter) plugin = "multiselectfilter()";
            else if (this.EnableSorting) plugin = string.Format("multiselectsort({0})", sSort.ToString());

            script.AppendLine("})." + plugin + ";");
            // Disable
            if (this.Enabled == false) script.AppendLine(string.Format("var $widget = $('#{0}').multiselect();$widget.multiselect('disable');", this.ClientID));

            // Regist script ของ multiselect plugin
            string _multiselectScript = "$(document).ready(function () { " + script.ToString() + "try { $('.ui-multiselect-filter input').addClass('form-control form-control-sm'); } catch (yy) {   } try { $('.ui-multiselect-filter').addClass('form-group form-inline row'); } catch (yy) {   }  }); ";
            // Everything runs in document ready, followed by CSS class additions to the filter
            // input, each in its own try/catch; keying by ClientID registers each instance once.
            Page.ClientScript.RegisterStartupScript(this.GetType(), this.ClientID, _multiselectScript, true);

            #endregion




        }


    }
}
