/*
 * Wraps a jQuery UI datepicker in a user control. The visible text box shows the date, and a
 * hidden field stores it as dd/MM/yyyy for the server to parse. Page_Load copies the hidden value
 * into the text box and registers the scripts that load jQuery and attach the picker. The picker's
 * onSelect writes the chosen date to the hidden field and can then rewrite the visible text using
 * DisplayFormat. Value and DisplayValue read and write these two fields.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Lorrerex.Web.Controls
{
    public class DatePicker : System.Web.UI.UserControl
    {
        protected TextBox txtDatePicker;
        protected HiddenField hidDatePicker;
        protected ImageButton imgbtnClear;

        private bool _registerJQuery = true;

        /// <summary>
        /// Gives the text box and hidden field instances from construction; imgbtnClear is not
        /// created here, so Page_Load expects it to be supplied by the control's markup.
        /// </summary>
        public DatePicker()
        {
            txtDatePicker = new TextBox();
            hidDatePicker = new HiddenField();
        }

        /// <summary>
        /// Register the jQuery and jQuery UI scripts inside browser.
        /// </summary>
        public bool RegisterJQuery
        {
            get { return _registerJQuery; }
            set { _registerJQuery = value; }
        }
        /// <summary>
        /// Determine whether the textbox is disabled.
        /// </summary>
        public bool Disabled { get; set; }
        /// <summary>
        /// Determine whether the clear button is shown.
        /// </summary>
        public bool ShowClearButton { get; set; }
        /// <summary>
        /// Occur when the day is selected.
        /// </summary>
        public string OnSelect { get; set; }
        /// <summary>
        /// Show date in such format after sel the date.
        /// </summary>
        public string DisplayFormat { get; set; }

        /// <summary>
        /// Initialization on page load.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Copying the hidden value back on every load makes the box show the stored dd/MM/yyyy
            // string after a postback, not the DisplayFormat text.
            CreateHeaderFiles();
            this.txtDatePicker.Text = hidDatePicker.Value;
            // Calls a client function named "Clear" plus this control's ClientID, e.g. ClearucDate
            // for ucDate. The trailing return false stops the image button from posting back.
            this.imgbtnClear.OnClientClick = "javascript:Clear" + this.ClientID + "();return false;";
            this.imgbtnClear.Visible = ShowClearButton;
        }
        
        /// <summary>
        /// Registers the jQuery scripts and the date picker initialization script.
        /// </summary>
        private void CreateHeaderFiles()
        {
            if (RegisterJQuery)
            {
                // Writes jQuery 1.9.1 only when window.jQuery is missing, then jQuery UI only when
                // $ or $.ui is still missing, so a page that already loads them keeps its own
                // copies.
                string jquery = " window.jQuery || document.write(\"<script src='" + ResolveClientUrl("~/js/jQuery1.9.1/jquery-1.9.1.js") + "' ><\\/script> \") \n ";
                jquery += " if( typeof ($) == 'undefined' || typeof ($.ui) == 'undefined'){ \n ";
                jquery += "     document.write(\" <script src='" + ResolveClientUrl("~/js/jQuery1.9.1/jQueryUI/jquery-ui-1.10.2.min.js") + "' ><\\/script> \") \n ";
                jquery += " } ";

                Page.ClientScript.RegisterStartupScript(
                    this.GetType(),
                    this.ClientID + "JQueryScript",
                    "<script type=\"text/javascript\">  \n" + jquery + "</script>  \n");
            }

            // A disabled control gets no picker at all, so the box stays a plain text field.
            if (!Disabled)
            {
                string jqueryTextBoxPicker = "";
                //function calendar initialization
                jqueryTextBoxPicker += " function " + txtDatePicker.ClientID + "DatepickerInitialization(){   \n ";
                jqueryTextBoxPicker += " try {   \n ";
                jqueryTextBoxPicker += "     $(document).ready(function() {  \n ";
                jqueryTextBoxPicker += "         $('#" + txtDatePicker.ClientID + "').datepicker({  \n ";
                jqueryTextBoxPicker += "             changeMonth: true,  \n ";
                jqueryTextBoxPicker += "             changeYear: true,  \n ";
                jqueryTextBoxPicker += "             dateFormat: 'dd/mm/yy',  \n ";
                jqueryTextBoxPicker += "             onSelect: function(datestr, obj) {  \n ";
                // The hidden field is written before the OnSelect text runs. OnSelect is inserted
                // verbatim into the callback body, so it must be complete JavaScript statements
                // that can use datestr and obj.
                jqueryTextBoxPicker += "                 $('#" + hidDatePicker.ClientID + "').val(datestr);  \n ";
                jqueryTextBoxPicker += (!string.IsNullOrEmpty(OnSelect) ? OnSelect : "");

                if (!string.IsNullOrEmpty(DisplayFormat))
                {
                    jqueryTextBoxPicker += "                 try { \n ";
                    jqueryTextBoxPicker += "                  var oriVal = document.getElementById('" + this.hidDatePicker.ClientID + "').value; ";
                    jqueryTextBoxPicker += "                  var arrStr = oriVal.split('/');  \n ";
                    // Rebuilds the selected date as a local date from its year, month and day. For example,
                    // 25/12/2023 becomes 25 December 2023 before it is formatted with DisplayFormat.
                    jqueryTextBoxPicker += "                  var now = new Date(arrStr[2], arrStr[1] - 1, arrStr[0]); \n ";
                    // With DisplayFormat 'yy-mm-dd' the box shows 2023-12-25 while the hidden
                    // field keeps 25/12/2023 for Value to parse.
                    jqueryTextBoxPicker += "                  $('#" + txtDatePicker.ClientID + "').val($.datepicker.formatDate('" + DisplayFormat + "', now)); \n ";
                    jqueryTextBoxPicker += "                 } catch(p) { alert(p); } \n ";
                }

                jqueryTextBoxPicker += "             }  \n ";
                jqueryTextBoxPicker += "         });  \n ";
                jqueryTextBoxPicker += "     });  \n ";
                // Any element with id 'anim' on the page switches this picker's showAnim option to
                // slideDown when that element changes.
                jqueryTextBoxPicker += "     $('#anim').change(function() {  \n ";
                jqueryTextBoxPicker += "         $('#" + txtDatePicker.ClientID + "').datepicker('option', 'showAnim', 'slideDown');  \n ";
                jqueryTextBoxPicker += "     });  \n ";
                jqueryTextBoxPicker += " }catch(e) {  \n ";
                jqueryTextBoxPicker += "     alert(e);  \n ";
                jqueryTextBoxPicker += " }  \n ";
                jqueryTextBoxPicker += " }  \n ";

                //individual calling according to script manager
                jqueryTextBoxPicker += "if(window.Sys && Sys.WebForms && Sys.WebForms.PageRequestManager)";
                jqueryTextBoxPicker += "      {";
                // With the ASP.NET AJAX page request manager present, the initializer runs once
                // now and again after every async postback, because an update panel refresh
                // replaces the text box element and drops the attached picker.
                jqueryTextBoxPicker += txtDatePicker.ClientID + "DatepickerInitialization();";
                jqueryTextBoxPicker += " Sys.WebForms.PageRequestManager.getInstance().add_endRequest(function(sender, args){" +
                    txtDatePicker.ClientID + "DatepickerInitialization();} );";
                jqueryTextBoxPicker += "    }";
                jqueryTextBoxPicker += "     else";
                jqueryTextBoxPicker += "   {";
                jqueryTextBoxPicker += "      " + txtDatePicker.ClientID + "DatepickerInitialization();";
                jqueryTextBoxPicker += "  }";

                Page.ClientScript.RegisterStartupScript(
                    this.GetType(),
                    this.ClientID + "JQueryDateTime",
                    "<script type=\"text/javascript\">  \n" + jqueryTextBoxPicker + "</script>  \n");
            }
        }

        /// <summary>
        /// Pass in or receive back the value of this control. It is actually a direct link to the hidden field within the control which is the
        /// actual place where the value saved.
        /// </summary>
        public DateTime? Value
        {
            get
            {
                // Empty or whitespace gives null, and so does text that does not match dd/MM/yyyy.
                if (string.IsNullOrEmpty(hidDatePicker.Value.Trim())) return null;

                try
                {
                    // The exact invariant-culture format matches what the picker's 'dd/mm/yy'
                    // writes, since jQuery UI's yy is a four-digit year.
                    DateTime dt = DateTime.ParseExact(hidDatePicker.Value, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    return dt;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                // The date goes to text and back through the current culture, then to dd/MM/yyyy
                // invariant. For example, 25 December 2023 14:30 becomes "25/12/2023", dropping
                // the time; null clears both fields.
                string strDateTime = !value.HasValue ? "" : value.ToString();
                string strVal = String.IsNullOrEmpty(strDateTime.Trim()) ? "" : DateTime.Parse(strDateTime).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);

                this.txtDatePicker.Text = strVal;
                this.hidDatePicker.Value = strVal;
            }
        }

        /// <summary>
        /// The displayed text of this control. Setting it also sets the stored value.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                return this.txtDatePicker.Text;
            }
            set
            {
                // Both fields receive the same text, so Value returns null afterward unless that
                // text is in dd/MM/yyyy form.
                this.txtDatePicker.Text = value;
                this.hidDatePicker.Value = value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // Keyed by typeof(DatePicker), so this jQuery check is written once per page. It runs
            // whatever RegisterJQuery is set to, while the jQuery UI stylesheet depends on
            // RegisterJQuery.
            Page.ClientScript.RegisterClientScriptBlock(typeof(DatePicker), "jQuery", "\n<script>if (typeof($) == 'undefined') { document.write(\"<script src='" + ResolveClientUrl("~/js/jquery.min.js") + "'><\\/script>\") }</script>");
            if (RegisterJQuery)
            {
                Page.ClientScript.RegisterClientScriptBlock(typeof(DatePicker), "jQueryUI", "\n<link rel='stylesheet' type='text/css' href='" + ResolveClientUrl("~/js/jquery-ui/ui-lightness/jquery-ui.css") + "' />");
            }
            base.OnInit(e);
        }
    }
}
