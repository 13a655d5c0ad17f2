/*
 * Turns an ASP.NET TextBox into a jQuery-enhanced input by emitting client scripts chosen from
 * InputType and related settings, all kept in ViewState. The sealed subclasses use OnInit to
 * register the plugin files (input mask, watermark, live filter, TinyMCE) that those settings call
 * for. The base class uses OnPreRender to register the per-control calls that attach the plugins
 * to the rendered element. Each call goes through ScriptManager when InUpdatePanel is set;
 * otherwise it goes through Page.ClientScript inside $(document).ready. Registration keys join
 * UniqueID with a suffix so each box on a page gets its own script.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.ComponentModel;
using System.Data.SqlClient;

using Lorrerex.Misc;
using System.Web.UI.Design;

namespace Lorrerex.Web.Controls
{
    /// <summary>
    /// Holds the settings and builds each instance's plugin-initialization script during
    /// OnPreRender. It does not include the plugin files; CustomTextBox and CustomTextBox2 do that
    /// during OnInit.
    /// </summary>
    [Themeable(true)]
    public class BaseCustomTextBox : TextBox
    {
        /// <summary>
        /// None gets no mask script, RichText becomes a TinyMCE textarea, and AutoComplete uses
        /// Source instead of a mask. The remaining members each map to one inputmask alias or regex
        /// in OnPreRender.
        /// </summary>
        public enum TextBoxType { None, Alpha, Integer, Numeric, AlphaNumeric, Currency, Date, Time, DateTime, Custom, RichText, AutoComplete }

        #region Properties
        
        /// <summary>
        /// Every property keys ViewState by its own name plus ID, e.g. "InputType" + "txtAmount"
        /// gives "InputTypetxtAmount". The getter parses the stored value's ToString() back into
        /// the enum, so it accepts either the enum or its name, and yields None when unset.
        /// </summary>
        [Browsable(true), Category("Behavior"), Description("The input data type.")]
        public TextBoxType InputType { get { if (ViewState["InputType" + ID] == null)  return TextBoxType.None; else return (TextBoxType)Enum.Parse(typeof(TextBoxType), ViewState["InputType" + ID].ToString()); } set { ViewState["InputType" + ID] = value; } }

        /// <summary>
        /// Unset gives 0. It is read only by the Numeric case, where it becomes the inputmask
        /// digits option.
        /// </summary>
        [Browsable(true), Category("Behavior"), Description("Allows to set the number of decimal point for input type of Numeric.")]
        public int DecimalPoint { get { return ViewState["DecimalPoint" + ID] == null ? 0 : ViewState["DecimalPoint" + ID].ToInt(); } set { ViewState["DecimalPoint" + ID] = value; } }

        /// <summary>
        /// Spliced between single quotes as the regex option of the Custom mask, so the pattern
        /// text ends up inside a JavaScript string literal.
        /// </summary>
        [Browsable(true), Category("Behavior"), Description("Allows to set a custom Regular Expression to validate the input data for input type of Custom. This is used to validate complex data like email.")]
        public string CustomPattern { get { if (ViewState["CustomPattern" + ID] == null) return string.Empty; else return ViewState["CustomPattern" + ID].ToString(); } set { ViewState["CustomPattern" + ID] = value; } }

        /// <summary>
        /// Stored under "AlertText" plus ID rather than the property name. When non-empty,
        /// OnPreRender adds an onincomplete handler that shows this text in an alert.
        /// </summary>
        [Browsable(true), Category("Behavior"), Description("The message prompt when the input is not completed input to match with defined input type. Apply to input type of Alpha, AlphaNumeric, Date, Time, DateTime & Custom.")]
        public string InCompleteAlertText { get { if (ViewState["AlertText" + ID] == null) return string.Empty; else return ViewState["AlertText" + ID].ToString(); } set { ViewState["AlertText" + ID] = value; } }

        /// <summary>
        /// A non-empty value makes OnInit include the watermark plugin and OnPreRender call it.
        /// This applies to every InputType except RichText.
        /// </summary>
        [Browsable(true), Category("Appearance"), Description("The text to show when the control has no value. Apply to input type of None, Alpha, Integer, Numeric, AlphaNumeric, Date, Time, DateTime & Custom.")]
        public string WaterMarkText { get { if (ViewState["WaterMarkText" + ID] == null) return string.Empty; else return ViewState["WaterMarkText" + ID].ToString(); } set { ViewState["WaterMarkText" + ID] = value; } }

        /// <summary>
        /// Holds the server ID of a sibling control, not a jQuery selector; FilterElementId
        /// resolves it through the parent's FindControl.
        /// </summary>
        [Browsable(true), Category("Behavior"), Description("The element id in jquery format to be filtered by the input. Apply to all input types.")]
        public string FilterElement { get { if (ViewState["FilterElement" + ID] == null) return string.Empty; else return ViewState["FilterElement" + ID].ToString(); } set { ViewState["FilterElement" + ID] = value; } }

        /// <summary>
        /// Looks up FilterElement among the controls of this box's parent and returns that
        /// control's rendered ClientID for use in the liveFilter selector. It is read only when the
        /// filter script is built.
        /// </summary>
        public string FilterElementId { get { return this.Parent.FindControl(FilterElement).ClientID; } }

        /// <summary>
        /// Defaults to false. When true, scripts go through ScriptManager so they also run after
        /// partial postbacks instead of only on the first document ready.
        /// </summary>
        [Browsable(true), Category("Behavior"), Description("To indicate the input control in update panel. Apply to all input types which define in Update Panel.")]
        public bool InUpdatePanel { get { return ViewState["InUpdatePanel" + ID] == null ? false : (bool)ViewState["InUpdatePanel" + ID]; } set { ViewState["InUpdatePanel" + ID] = value; } }

        /// <summary>
        /// Expected as "url;data": the part before the first semicolon is the POST URL and the part
        /// after it becomes the body of the JSON object sent to that URL.
        /// </summary>
        [Browsable(true), Category("Behavior"), Description("To indicate the data source for input type of AutoComplete")]
        public string Source { get { if (ViewState["Source" + ID] == null) return string.Empty; else return ViewState["Source" + ID].ToString(); } set { ViewState["Source" + ID] = value; } }

        #endregion

        /// <summary>
        /// Runs base rendering preparation first, then registers the scripts that attach plugins to
        /// this box's ClientID. RichText takes a separate branch that only changes how the box
        /// renders.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The mceEditor class matches editor_selector in the TinyMCE init registered by the
            // subclasses, and MultiLine makes the box render as a textarea, which that init's
            // 'textareas' mode requires. Any CssClass set earlier is replaced.
            if (InputType == TextBoxType.RichText)
            {
                this.CssClass = "mceEditor";
                TextMode = TextBoxMode.MultiLine;
            }
            else
            {
                // Masks apply to every type except None and AutoComplete; RichText never reaches
                // this point.
                if (InputType != TextBoxType.None && InputType != TextBoxType.AutoComplete)
                {
                    // inputmaskType carries its own trailing comma because it is the first
                    // argument before the options object. It stays empty for the regex-based
                    // types, so the options object becomes the only argument.
                    string inputmaskType = string.Empty;
                    string inputmaskOptions = string.Empty;
                    // Prepared for every masked type but appended only when InCompleteAlertText is
                    // non-empty.
                    string oncompleteOptions = "'onincomplete': function(){ alert('" + InCompleteAlertText + "'); }";
                    // Numeric takes its digit count from DecimalPoint, e.g. 3 gives "digits: 3".
                    // Currency fixes two required digits padded with '0'. The date and time types
                    // differ only in inputFormat.
                    switch (InputType)
                    {
                        case TextBoxType.Alpha: inputmaskType = ""; inputmaskOptions = "regex: '[a-zA-Z]+'"; break;
                        case TextBoxType.AlphaNumeric: inputmaskType = ""; inputmaskOptions = "regex: '[a-zA-Z0-9]+'"; break;
                        case TextBoxType.Integer: inputmaskType = "'integer',"; break;
                        case TextBoxType.Numeric: inputmaskType = "'numeric',"; inputmaskOptions = "radixPoint: '.', digits: " + DecimalPoint + ", autoGroup: true, groupSeparator: ',', groupSize: 3, allowMinus: true"; break;
                        case TextBoxType.Currency: inputmaskType = "'numeric',"; inputmaskOptions = "radixPoint: '.', digits: 2, autoGroup: true, groupSeparator: ',', groupSize: 3, allowMinus: true, digitsOptional: false, placeholder: '0'"; break;
                        case TextBoxType.Date: inputmaskType = "'datetime',"; inputmaskOptions = "inputFormat: 'dd/mm/yyyy'";break;
                        case TextBoxType.Time: inputmaskType = "'datetime',"; inputmaskOptions = "inputFormat: 'HH:MM'"; break;
                        case TextBoxType.DateTime: inputmaskType = "'datetime',"; inputmaskOptions = "inputFormat: 'dd/mm/yyyy HH:MM'"; break;
                        case TextBoxType.Custom: inputmaskType = ""; inputmaskOptions = "regex: '" + CustomPattern + "'"; break;
                    }

                    // clearIncomplete is always first, so the input is emptied when the user
                    // leaves it unfinished.
                    string inputmaskAllOptions = @"'clearIncomplete': true";

                    // Because inputmaskAllOptions already holds clearIncomplete, each further
                    // option group is appended after a comma.
                    if (!string.IsNullOrEmpty(inputmaskOptions))
                        inputmaskAllOptions += string.IsNullOrEmpty(inputmaskAllOptions) ? inputmaskOptions : "," + inputmaskOptions;
                    if (!string.IsNullOrEmpty(InCompleteAlertText))
                        inputmaskAllOptions += string.IsNullOrEmpty(inputmaskAllOptions) ? oncompleteOptions : "," + oncompleteOptions;

                    // The options string becomes a JavaScript object literal. For Date with no
                    // alert text this gives {'clearIncomplete': true,inputFormat: 'dd/mm/yyyy'}.
                    inputmaskAllOptions = "{" + inputmaskAllOptions + "}";

                    // For Integer with alert text "Required" on a box whose ClientID is txtQty,
                    // this yields $('#txtQty').inputmask('integer',{'clearIncomplete':
                    // true,'onincomplete': function(){ alert('Required'); }});.
                    string script_inputmask = "$('#" + this.ClientID + "').inputmask(" + inputmaskType + inputmaskAllOptions + ");";
                    // Inside an update panel the script is registered through ScriptManager and is
                    // not wrapped in document ready, so it reruns after each async postback that
                    // renders this control.
                    if (InUpdatePanel)
                        ScriptManager.RegisterStartupScript(this, this.GetType(), this.UniqueID + "Mask", script_inputmask, true);
                    else
                        Page.ClientScript.RegisterStartupScript(this.GetType(), this.UniqueID + "Mask", "$(document).ready(function () { " + script_inputmask + " }); ", true);
                }

                // Registered independently of the mask, so a box can have both a mask and a
                // watermark, each under its own key suffix.
                if (!string.IsNullOrEmpty(WaterMarkText))
                {
                    string script_watermark = "$('#" + this.ClientID + "').watermark('" + WaterMarkText + "');";
                    if (InUpdatePanel)
                        ScriptManager.RegisterStartupScript(this, this.GetType(), this.UniqueID + "WaterMark", script_watermark, true);
                    else
                        Page.ClientScript.RegisterStartupScript(this.GetType(), this.UniqueID + "WaterMark", "$(document).ready(function () { " + script_watermark + " }); ", true);
                }

                // The CssClass must be exactly "filter" (a case-sensitive Equals), and
                // FilterElement must be set. OnInit tests the same condition before including the
                // liveFilter plugin.
                if (!string.IsNullOrEmpty(FilterElement) && !string.IsNullOrEmpty(CssClass) && CssClass.Equals("filter"))
                {
                    // liveFilter is applied to the target element, not to this box, and receives
                    // this box's value as it stands when the startup script runs.
                    string script_filter = "$('#" + FilterElementId + "').liveFilter('basic', {speed:'2000'}, $('#" + this.ClientID + "').val());";
                    if (InUpdatePanel)
                        ScriptManager.RegisterStartupScript(this, this.GetType(), this.UniqueID + "Filter", script_filter, true);
                    else
                        Page.ClientScript.RegisterStartupScript(this.GetType(), this.UniqueID + "Filter", "$(document).ready(function () { " + script_filter + " }); ", true);
                }

                // Runs only for AutoComplete with a non-empty Source; autocomplete is jQuery UI's
                // widget, whose files CustomTextBox includes in OnInit.
                if (!string.IsNullOrEmpty(Source) && InputType.Equals(TextBoxType.AutoComplete))
                {
                    // For Source "Names.asmx/Find;prefix: \"ab\"" the URL is "Names.asmx/Find" and
                    // the data is prefix: 'ab' after the quote swap. Any text after a second
                    // semicolon is ignored.
                    string[] paramArr = Source.Split(';');
                    string url = paramArr[0];
                    string data = paramArr[1].Replace("\"", "'");
                    // The source callback POSTs the term-independent data as JSON. It unwraps a
                    // 'd' property when the response has one, as ASP.NET JSON services return it,
                    // and otherwise passes the response through whole.
                    string inputmaskAllOptions = @"
    source: function (request, response) {
        $.ajax({
            type: 'POST',
            url: '" + url + @"',
            data: JSON.stringify({ " + data + @" }),
            dataType: 'json',
            contentType: 'application/json; charset = utf-8',
            success: function(data) {
                if (data.hasOwnProperty('d')){
                    response(data.d);
                } else {
                    response(data);
                }
            },
            error: function(e) {
                alert(e.ResponseText);
            }
        });
    }";

                    inputmaskAllOptions = "{" + inputmaskAllOptions + "}";

                    // Attaches jQuery UI autocomplete with the source callback as its only option.
                    string script_autocomplete = "$('#" + this.ClientID + "').autocomplete(" + inputmaskAllOptions + ");";
                    if (InUpdatePanel)
                        ScriptManager.RegisterStartupScript(this, this.GetType(), this.UniqueID + "AutoComplete", script_autocomplete, true);
                    else
                        Page.ClientScript.RegisterStartupScript(this.GetType(), this.UniqueID + "AutoComplete", "$(document).ready(function () { " + script_autocomplete + " }); ", true);
                }
            }
        }
    }

    /// <summary>
    /// Includes plugin files through RegisterClientScriptBlock under typeof(CustomTextBox) and
    /// fixed keys. Each file is therefore written once per page however many boxes need it, and it
    /// is placed ahead of the startup scripts that call it.
    /// </summary>
    [Themeable(true)]
    public sealed class CustomTextBox : BaseCustomTextBox
    {
        /// <summary>
        /// OnInit reads the settings as they stand at initialization, so values assigned later in
        /// the lifecycle do not change which files are included.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // jQuery UI script and stylesheet are included for every CustomTextBox, whatever its
            // InputType.
            Page.ClientScript.RegisterClientScriptBlock(typeof(CustomTextBox), "jquery-ui-js", "\n<script src='" + ResolveClientUrl("~/js/jquery-ui/jquery-ui.min.js") + "'></script>");
            Page.ClientScript.RegisterClientScriptBlock(typeof(CustomTextBox), "jquery-ui-css", "\n<link rel='stylesheet' type='text/css' href='" + ResolveClientUrl("~/js/jquery-ui/ui-lightness/jquery-ui.css") + "'/>");

            // RichText includes TinyMCE and registers its init here, instead of in OnPreRender as
            // the other types do.
            if (InputType == TextBoxType.RichText)
            {
                Page.ClientScript.RegisterClientScriptBlock(typeof(CustomTextBox), "tinymce", "\n<script src='" + ResolveClientUrl("~/js/tinymce/tiny_mce.js") + "'></script>");
                // The init targets every textarea with class mceEditor. OnPreRender gives this box
                // that class and the MultiLine mode that renders it as a textarea.
                string script_richtext = @" tinyMCE.init({
                    // General options
                    mode: 'textareas',
                    editor_selector: 'mceEditor', // Test box class name
                    theme: 'advanced',
                    plugins: 'autolink,lists,spellchecker,pagebreak,style,layer,table,save,advhr,advimage,advlink,emotions,iespell,inlinepopups,insertdatetime,preview,media,searchreplace,print,contextmenu,paste,directionality,fullscreen,noneditable,visualchars,nonbreaking,xhtmlxtras,template',

                    // Theme options
                    theme_advanced_buttons1: 'bold,italic,underline,strikethrough,|,justifyleft,justifycenter,justifyright,justifyfull,|,styleselect,formatselect,fontselect,fontsizeselect',
                    theme_advanced_buttons2: 'cut,copy,paste,pastetext,pasteword,|,search,replace,|,bullist,numlist,|,outdent,indent,blockquote,|,undo,redo,|,link,unlink,anchor,image,cleanup,help,code,|,insertdate,inserttime,preview,|,forecolor,backcolor',
                    theme_advanced_buttons3: 'tablecontrols,|,hr,removeformat,visualaid,|,sub,sup,|,charmap,emotions,iespell,media,advhr,|,print,|,ltr,rtl,|,fullscreen',
                    theme_advanced_buttons4: 'insertlayer,moveforward,movebackward,absolute,|,styleprops,spellchecker,|,cite,abbr,acronym,del,ins,attribs,|,visualchars,nonbreaking,template,blockquote,pagebreak,|,insertfile,insertimage',
                    theme_advanced_toolbar_location: 'top',
                    theme_advanced_toolbar_align: 'left',
                    theme_advanced_statusbar_location: 'bottom',
                    theme_advanced_resizing: true,

                    // Skin options
                    skin: 'o2k7',
                    skin_variant: 'silver',

                    // Example content CSS (should be your site CSS)
                    content_css: 'css/content.css',

                    // Drop lists for link/image/media/template dialogs
                    template_external_list_url: 'js/template_list.js',
                    external_link_list_url: 'js/link_list.js',
                    external_image_list_url: 'js/image_list.js',
                    media_external_list_url: 'js/media_list.js'
                }); ";

                // The init uses the same ScriptManager or document-ready choice as the scripts in
                // OnPreRender.
                if (InUpdatePanel)
                    ScriptManager.RegisterStartupScript(this, this.GetType(), this.UniqueID + "RichText", script_richtext, true);
                else
                    Page.ClientScript.RegisterStartupScript(this.GetType(), this.UniqueID + "RichText", "$(document).ready(function () { " + script_richtext + " }); ", true);
            }
            else
            {
                // The core mask files are included for every non-None type, AutoComplete included,
                // even though OnPreRender builds no mask for AutoComplete.
                if (InputType != TextBoxType.None)
                {
                    Page.ClientScript.RegisterClientScriptBlock(typeof(CustomTextBox), "input-mask-js", "\n<script src='" + ResolveClientUrl("~/js/inputmask4/js/inputmask.js") + "'></script>");
                    Page.ClientScript.RegisterClientScriptBlock(typeof(CustomTextBox), "jquery-mask-js", "\n<script src='" + ResolveClientUrl("~/js/inputmask4/js/jquery.inputmask.js") + "'></script>");

                    // Date, Time and DateTime use the 'datetime' alias, which comes from the date
                    // extension.
                    if (InputType == TextBoxType.Date || InputType == TextBoxType.Time || InputType == TextBoxType.DateTime)
                    {
                        Page.ClientScript.RegisterClientScriptBlock(typeof(CustomTextBox), "jquery-mask-ext-date-js", "\n<script src='" + ResolveClientUrl("~/js/inputmask4/js/inputmask.date.extensions.js") + "'></script>");
                    }
                    // Integer, Numeric and Currency use the 'integer' and 'numeric' aliases from
                    // the numeric extension.
                    if (InputType == TextBoxType.Integer || InputType == TextBoxType.Numeric || InputType == TextBoxType.Currency)
                    {
                        Page.ClientScript.RegisterClientScriptBlock(typeof(CustomTextBox), "jquery-mask-ext-numeric-js", "\n<script src='" + ResolveClientUrl("~/js/inputmask4/js/inputmask.numeric.extensions.js") + "'></script>");
                    }
                    // Alpha, AlphaNumeric and Custom use the regex option, which this extension
                    // file supplies.
                    if (InputType == TextBoxType.Alpha || InputType == TextBoxType.AlphaNumeric || InputType == TextBoxType.Custom)
                    {
                        Page.ClientScript.RegisterClientScriptBlock(typeof(CustomTextBox), "jquery-mask-ext-regex-js", "\n<script src='" + ResolveClientUrl("~/js/inputmask4/js/inputmask.extensions.js") + "'></script>");
                    }
                }

                // Included under the same non-empty WaterMarkText test that OnPreRender uses
                // before calling watermark.
                if (!string.IsNullOrEmpty(WaterMarkText))
                {
                    Page.ClientScript.RegisterClientScriptBlock(typeof(CustomTextBox), "jquery-watermark-js", "\n<script src='" + ResolveClientUrl("~/js/jquery-watermark/jquery.watermark.min.js") + "'></script>");
                }

                if (!string.IsNullOrEmpty(FilterElement) && !string.IsNullOrEmpty(CssClass) && CssClass.Equals("filter"))
                {
                    Page.ClientScript.RegisterClientScriptBlock(typeof(CustomTextBox), "jquery-fastLiveFilter-js", "\n<script src='" + ResolveClientUrl("~/js/jquery.livefilter.js") + "'></script>");
                }
            }
        }
    }

    /// <summary>
    /// Follows the same include rules as CustomTextBox, but it loads the mask files from
    /// ~/js/inputmask, registers every include as a startup script keyed by this.GetType(), and
    /// includes no jQuery UI files.
    /// </summary>
    [Themeable(true)]
    public sealed class CustomTextBox2 : BaseCustomTextBox
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            
            if (InputType == TextBoxType.RichText)
            {
                // Startup scripts registered here in OnInit come before the ones OnPreRender
                // registers, which places the includes ahead of the plugin calls.
                Page.ClientScript.RegisterStartupScript(this.GetType(), "tinymce", string.Format("\n<script type='text/javascript' src='{0}'></script>", ResolveClientUrl("~/js/tinymce/tiny_mce.js")));
                string script_richtext = @" tinyMCE.init({
                    // General options
                    mode: 'textareas',
                    editor_selector: 'mceEditor', // Test box class name
                    theme: 'advanced',
                    plugins: 'autolink,lists,spellchecker,pagebreak,style,layer,table,save,advhr,advimage,advlink,emotions,iespell,inlinepopups,insertdatetime,preview,media,searchreplace,print,contextmenu,paste,directionality,fullscreen,noneditable,visualchars,nonbreaking,xhtmlxtras,template',

                    // Theme options
                    theme_advanced_buttons1: 'bold,italic,underline,strikethrough,|,justifyleft,justifycenter,justifyright,justifyfull,|,styleselect,formatselect,fontselect,fontsizeselect',
                    theme_advanced_buttons2: 'cut,copy,paste,pastetext,pasteword,|,search,replace,|,bullist,numlist,|,outdent,indent,blockquote,|,undo,redo,|,link,unlink,anchor,image,cleanup,help,code,|,insertdate,inserttime,preview,|,forecolor,backcolor',
                    theme_advanced_buttons3: 'tablecontrols,|,hr,removeformat,visualaid,|,sub,sup,|,charmap,emotions,iespell,media,advhr,|,print,|,ltr,rtl,|,fullscreen',
                    theme_advanced_buttons4: 'insertlayer,moveforward,movebackward,absolute,|,styleprops,spellchecker,|,cite,abbr,acronym,del,ins,attribs,|,visualchars,nonbreaking,template,blockquote,pagebreak,|,insertfile,insertimage',
                    theme_advanced_toolbar_location: 'top',
                    theme_advanced_toolbar_align: 'left',
                    theme_advanced_statusbar_location: 'bottom',
                    theme_advanced_resizing: true,

                    // Skin options
                    skin: 'o2k7',
                    skin_variant: 'silver',

                    // Example content CSS (should be your site CSS)
                    content_css: 'css/content.css',

                    // Drop lists for link/image/media/template dialogs
                    template_external_list_url: 'js/template_list.js',
                    external_link_list_url: 'js/link_list.js',
                    external_image_list_url: 'js/image_list.js',
                    media_external_list_url: 'js/media_list.js'
                }); ";

                // Same registration choice as CustomTextBox, with the same UniqueID-based key.
                if (InUpdatePanel)
                    ScriptManager.RegisterStartupScript(this, this.GetType(), this.UniqueID + "RichText", script_richtext, true);
                else
                    Page.ClientScript.RegisterStartupScript(this.GetType(), this.UniqueID + "RichText", "$(document).ready(function () { " + script_richtext + " }); ", true);
            }
            else
            {
                // Selects the mask core and extension files under the same type groups as
                // CustomTextBox.
                if (InputType != TextBoxType.None)
                {
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "input-mask-js", string.Format("\n<script type='text/javascript' src='{0}'></script>", ResolveClientUrl("~/js/inputmask/js/inputmask.js")));
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "jquery-mask-js", string.Format("\n<script type='text/javascript' src='{0}'></script>", ResolveClientUrl("~/js/inputmask/js/jquery.inputmask.js")));

                    if (InputType == TextBoxType.Date || InputType == TextBoxType.Time || InputType == TextBoxType.DateTime)
                    {
                        Page.ClientScript.RegisterStartupScript(this.GetType(), "jquery-mask-ext-date-js", string.Format("\n<script type='text/javascript' src='{0}'></script>", ResolveClientUrl("~/js/inputmask/js/inputmask.date.extensions.js")));
                    }
                    if (InputType == TextBoxType.Integer || InputType == TextBoxType.Numeric || InputType == TextBoxType.Currency)
                    {
                        Page.ClientScript.RegisterStartupScript(this.GetType(), "jquery-mask-ext-numeric-js", string.Format("\n<script type='text/javascript' src='{0}'></script>", ResolveClientUrl("~/js/inputmask/js/inputmask.numeric.extensions.js")));
                    }
                    if (InputType == TextBoxType.Alpha || InputType == TextBoxType.AlphaNumeric || InputType == TextBoxType.Custom)
                    {
                        Page.ClientScript.RegisterStartupScript(this.GetType(), "jquery-mask-ext-regex-js", string.Format("\n<script type='text/javascript' src='{0}'></script>", ResolveClientUrl("~/js/inputmask/js/inputmask.extensions.js")));
                    }
                }

                // Uses the same watermark file and key as CustomTextBox.
                if (!string.IsNullOrEmpty(WaterMarkText))
                {
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "jquery-watermark-js", string.Format("\n<script type='text/javascript' src='{0}'></script>", ResolveClientUrl("~/js/jquery-watermark/jquery.watermark.min.js")));
                }

                // Same "filter" class and FilterElement test as OnPreRender.
                if (!string.IsNullOrEmpty(FilterElement) && !string.IsNullOrEmpty(CssClass) && CssClass.Equals("filter"))
                {
                    Page.ClientScript.RegisterStartupScript(this.GetType(), "jquery-fastLiveFilter-js", string.Format("\n<script type='text/javascript' src='{0}'></script>", ResolveClientUrl("~/js/jquery.livefilter.js")));
                }
            }
        }
    }
}
