/*
 * Emits the client scripts that the claim pages rely on before rendering, and checks the session
 * before init. OnPreRender does nothing extra for physical paths that contain "Admin". Otherwise
 * it first registers jQuery and its plug-ins, because every later block calls $. After that it
 * registers blocks for help toggling, minimised panels, sub-code and default-value callbacks, time
 * and day-of-week fields, overtime hours, GST and VAT, exchange rates, token input and date
 * choosers. EClaimSession settings, read at render time, decide the content of most blocks.
 * OnPreInit runs earlier: it redirects to a timeout page when a session token is missing, and
 * otherwise puts the login token in TokenLogin for derived pages.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Controls;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eClaim
{
    /// <summary>
    /// Extends Lorrerex.eSolution.Class.BasePage, which has the same simple name. Its two overrides
    /// hook PreInit and PreRender, so derived pages get the session check and the scripts without
    /// calling anything themselves.
    /// </summary>
    public class BasePage : Lorrerex.eSolution.Class.BasePage
    {
        /// <summary>
        /// Set in OnPreInit from Session["LoginToken"]. It is null when the stored object is not a
        /// LoginToken, and it is not assigned at all when the redirect ends the request.
        /// </summary>
        public LoginToken TokenLogin;

        /// <summary>
        /// Builds and registers every client script block, then hands over to the base PreRender.
        /// Blocks are emitted in the order they are registered, which is why the jQuery block comes
        /// first: later blocks run $ calls at document ready and use $.cookie from the plug-ins
        /// loaded there.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            //just only eclaim
            if (Request.PhysicalPath.IndexOf("Admin") != -1)
            {
                // A physical path containing "Admin" (case-sensitive match) gets none of the
                // scripts below, only the base PreRender. The return stops the final base call
                // from running a second time.
                base.OnPreRender(e);
                return;
            }

            // RegisterClientScriptBlock ignores a second block with the same type and key, so each
            // block below reaches the page at most once.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("JQuery"))
            {
                // The plug-ins below load from the claim JS folder under PathHelper.eClaimPath.
                // jQuery and jquery-ui come from the application-root ~/js folder through
                // ResolveClientUrl.
                string sPath = PathHelper.eClaimPath + "JS/";

                // The inline test loads the local jquery.min.js only when window.jQuery is not yet
                // defined. Its closing tag is written as <\/script> so the browser does not end
                // the outer script element early. The plug-ins follow it because they extend
                // jQuery.
                string strJQueryScript = @"
                                <script type='text/javascript'>window.jQuery || document.write(""<script src='" + ResolveClientUrl("~/js/jquery.min.js") + @"'><\/script>"")</script>
                                <script type='text/javascript' src='" + sPath + @"jquery.cookie.js'></script>
                                <script type='text/javascript' src='" + sPath + @"jquery.timers.js'></script>
                                <script type='text/javascript' src='" + sPath + @"jquery.autoScroller.js'></script>
                                <script type='text/javascript' src='" + sPath + @"jnewsscroll.js'></script>
                                <script type='text/javascript' src='" + sPath + @"jsclaim.js'></script>";


                // When SelfSelectApproval is set for the session, the page also gets jquery-ui
                // core, widget and accordion, a multi-open accordion plug-in, fancybox and their
                // stylesheets. They are appended after jQuery for the same dependency reason.
                if (EClaimSession.SelfSelectApproval)
                {
                    strJQueryScript += @"
                                <script type='text/javascript' src='" + ResolveClientUrl("~/js/jquery-ui/jquery.ui.core.js") + @"'></script>
                                <script type='text/javascript' src='" + ResolveClientUrl("~/js/jquery-ui/jquery.ui.widget.js") + @"'></script>
                                <script type='text/javascript' src='" + ResolveClientUrl("~/js/jquery-ui/jquery.ui.accordion.js") + @"'></script>
                                <script type='text/javascript' src='" + ResolveClientUrl("~/js/jquery-ui/jquery.multi-open-accordion-1.5.2.min.js") + @"'></script>
                                <script type='text/javascript' src='" + ResolveClientUrl("~/js/fancybox/jquery.fancybox.js") + @"'></script>
                
                                <link rel='stylesheet' href='" + ResolveClientUrl("~/js/jquery-ui/ui-lightness/jquery-ui.css") + @"' />
                                <link type='text/css' rel='stylesheet' href='" + ResolveClientUrl("~/js/fancybox/jquery.fancybox.css") + @"' media='screen'></link>
                                ";
                }

                // This string already contains its own script and link tags, so it is registered
                // as is, unlike the later blocks that get wrapped in <script language=javascript>.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "JQuery", strJQueryScript);
            }

            // Marks the response as not cacheable on every non-Admin page, whether or not the
            // jQuery block was registered just now.
            WebHelper.SetPageNoCache(this);

            if (!Page.ClientScript.IsClientScriptBlockRegistered("ShowHideDiv1"))
            {
                // ShowHideDiv runs on window load. The server flag ShowHelpGuide is written in as
                // a literal: ToString gives True or False, and ToLower turns that into valid
                // JavaScript. When true, div_input_help is shown and divHelp is hidden; when
                // false, the reverse. Nothing changes if either element is missing from the page.
                string sJS = @"
                    window.onload = function(){ ShowHideDiv(); }

                    function ShowHideDiv()
                    {
                        var varCheck = " + EClaimSession.ShowHelpGuide.ToString().ToLower() + @";
                        var varControl = document.getElementById('div_input_help');
                        var varControlHelp = document.getElementById('divHelp');
                                                
                        if(varControl != null && varControlHelp != null)
                        {
                            if(!varCheck)
                            {
                               varControl.style.display = 'none';
                               varControlHelp.style.display = 'block';
                            }
                            else
                            {
                               varControl.style.display = 'block';
                               varControlHelp.style.display = 'none';
                            }
                        }
                    }
                ";

                Page.ClientScript.RegisterClientScriptBlock(GetType(), "ShowHideDiv1", "<script language=javascript>\n" + sJS + "\n</script>");
            }


            // Needs jQuery and jquery.cookie from the first block, because it calls $ and
            // $.cookie.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("DvMinimize"))
            {
                // At document ready, prepends a div_formlist container holding an empty div_list
                // to the body. It then calls HideDiv on each .minimize panel whose id appears in
                // the ECLAIM cookie; the check is a substring test on the raw cookie text, so an
                // id contained in a longer listed id also matches. Hovering a panel appends a
                // close element that calls CloseParent, and leaving it removes every
                // .minimize_close element.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "DvMinimize", "<script language=javascript>\n" + @"
                     $(document).ready(function() {
                         $('body').prepend(""<div class='div_formlist'><div id='div_list'></div><div class='div_clear'></div></div>"");

                        var form_list = $.cookie('ECLAIM');
                        
                        if (form_list != null) {
                            $('.minimize').each(function() {
                                var id = $(this).attr('id');
                                if (form_list.indexOf(id) != -1)
                                    HideDiv(this,''); //cookie without changes.
                            });
                        }

                        $('.minimize').hover(function() {
                            $(this).append(""<div class='minimize_close' onclick='CloseParent(this)'/>"");
                            },
                            function(){
                            $('.minimize_close').remove();
                        });
                    });
                    " + "\n</script>");
            }

            #region CallBack Failed

            if (!Page.ClientScript.IsClientScriptBlockRegistered("CallbackFailed"))
            {
                // Shared failure callback, passed as the last argument to every PageMethods call
                // below. It shows the server error text from res.get_message() in an alert.
                string sJS = @"function CallFailed(res, destCtrl) {  alert(res.get_message());  }";

                Page.ClientScript.RegisterClientScriptBlock(GetType(), "CallbackFailed", "<script language=javascript>\n" + sJS + "\n</script>");
            }

            #endregion

            #region Check SubCode

            // Registers the handlers that controls call on code changes, plus the two callbacks
            // for the server replies. DefaultValue_CallBack expects 'id@value': it finds that
            // editor, sets the trimmed value and, when a GST formula exists, calls onfocuschanged
            // on the 'igtxt'-prefixed element so the GST amount is recomputed. onfocuschanged is
            // defined by the GST block, which is registered under the same condition.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("CheckSubCode"))
            {
                // The script is built only when the runtime page type has a base type.
                Type pType = GetType().BaseType;

                if (pType != null)
                {
                    // claim is read from Request.Params (query string, form, cookies or server
                    // variables) and is empty when absent. It is JavaScript-string-encoded because
                    // it goes inside the single-quoted literals of the PageMethods calls.
                    string strClaim = HttpUtility.JavaScriptStringEncode(Request.Params["claim"] ?? "");

                    // OnChangeValue keeps the id up to and including its last underscore
                    // ('grid_r1_SUB' gives 'grid_r1_') and stores the value in hdnSubCode. It then
                    // asks PageMethods.CheckSubCode which fields to change, and when
                    // SubClaimDefaultValue is set it also requests a default value. OnCodeChange
                    // instead cuts at the first underscore found from position 15 onward,
                    // optionally calls GetSubCodeDefaultValue and, when IsValrobex is set, calls
                    // OnAfterCodeChange. The other three handlers only copy values into hidden
                    // fields; the last two join them with a comma.
                    string sJS = @"
                     function OnChangeValue(sender)
                     {
                        var id = $(sender).attr('id');
                        var sId = id.substring(0, id.lastIndexOf('_') + 1); 
   
                        document.getElementById('hdnSubCode').value = sender.value;
                        PageMethods.CheckSubCode(sender.value,'" + strClaim + @"', sId, SubCode_CallBack, CallFailed);" + (EClaimSession.SubClaimDefaultValue ? @"PageMethods.GetSubClaimDefaultValue(sender.value,'" + strClaim + @"', sId, DefaultValue_CallBack, CallFailed);" : "") + @"}

                     function OnCodeChange(sender, i)
                     {
                        var id = $(sender).attr('id');
                        var sId = id.substring(0, id.indexOf('_', 15) + 1);" + (EClaimSession.SubCodeDefaultValue ? @"PageMethods.GetSubCodeDefaultValue(sender.value,'" + strClaim + @"', sId, DefaultValue_CallBack, CallFailed);" : "") + (EClaimSession.IsValrobex ? "OnAfterCodeChange(sender);" : "") + @"
                    }

                     function OnSubCatChange(sender, i)
                     {
                        $('#hdnSubCatCode').val(sender.value);
                        $('#hdnSubCode').val(i.value);}

                     function OnParentChildChange(sender, i)
                     {
                        $('#hdnParentChildCode').val(sender.value + ',' + i);
                     }

                     function OnDropDownChange(sender, i)
                     {
                        $('#hdnDropDownCode').val(sender.value + ',' + i);
                     }

                    function SubCode_CallBack(response) {
                        if (response) {
                            var varValue = response;

                            if (varValue.indexOf('|') > 0) {
                                var results = response.split('|')[0];
                                var FilterDisable = results.split('@');

                                if (results != null) {
                                    for (i = 0; i < FilterDisable.length; i++) {
                                        if (FilterDisable[i].toString() == null)
                                            continue;

                                        var varControl = document.getElementById(FilterDisable[i].toString());
                                        if (varControl == null) {
                                            FilterDisable[i] = FilterDisable[i].toString().replace('igtxt', '');
                                            varControl = document.getElementById(FilterDisable[i].toString());
                                        }

                                        if (varControl != null) {
                                            var ToolTips = varControl.title;
                                            if (FilterDisable[i].toString().indexOf('EXG_RATE') > -1)
                                                varControl.value = '" + Helper.GenerateNullText(EClaimSession.ExgRateDecimalPoint) + @"';
                                            else {
                                                if (ToolTips.indexOf('13:59') > -1)
                                                    varControl.value = '00:00';
                                                else if (FilterDisable[i].toString().indexOf('CURRENCY') > -1)
                                                    varControl.value = '0.00';
                                                else
                                                    varControl.value = '';
                                            }

                                            if (FilterDisable[i].toString().indexOf('DATE') > -1) {
                                                igdrp_getComboById(FilterDisable[i].toString()).setEnabled(false);
                                                igdrp_getComboById(FilterDisable[i].toString()).setValue(null);
                                            } else
                                                varControl.disabled = true;
                                        }
                                    }
                                }

                                var results2 = response.split('|')[1];
                                if (results2 != null) {
                                    var varFilter = results2.split('!');
                                    for (y = 0; y < varFilter.length; y++) {
                                        if (varFilter[y].toString() == null)
                                            continue;

                                        var varControl = document.getElementById(varFilter[y].toString());
                                        if (varControl == null)
                                            varControl = document.getElementById(varFilter[y].toString().replace('igtxt', ''));

                                        if (varControl != null) {
                                            var ToolTips = varControl.title;
                                            if (varFilter[y].toString().indexOf('EXG_RATE') > -1)
                                                varControl.value = '" + Helper.GenerateNullText(EClaimSession.ExgRateDecimalPoint) + @"';
                                            else {
                                                if (ToolTips.indexOf('13:59') > -1)
                                                    varControl.value = '00:00';
                                                else if (varFilter[y].toString().indexOf('CURRENCY') > -1)
                                                    varControl.value = '0.00';
                                                else
                                                    varControl.value = '';
                                            }

                                            if (varFilter[y].toString().indexOf('DATE') > -1) {
                                                igdrp_getComboById(varFilter[y].toString().replace('igtxt', '')).setEnabled(true);
                                                var newDate = new Date();
                                                igdrp_getComboById(varFilter[y].toString().replace('igtxt', '')).setValue(newDate);
                                            } else
                                                varControl.disabled = false;
                                        }
                                    }
                                }
                            } else {
                                var results = response.split('@');

                                if (results != null) {
                                    for (y = 0; y < results.length; y++) {
                                        if (results[y].toString() == null)
                                            continue;

                                        var varControl = document.getElementById(results[y].toString());
                                        if (varControl == null)
                                            varControl = document.getElementById(results[y].toString().replace('igtxt', ''));

                                        if (varControl != null) {
                                            var ToolTips = varControl.title;

                                            if (ToolTips.indexOf('13:59') > -1)
                                                varControl.value = '00:00';
                                            else if (results[y].toString().indexOf('CURRENCY') > -1)
                                                varControl.value = '0.00';
                                            else
                                                varControl.value = '';

                                            if (results[y].toString().indexOf('DATE') > -1) {
                                                igdrp_getComboById(results[y].toString().replace('igtxt', '')).setEnabled(true);
                                                var newDate = new Date();
                                                igdrp_getComboById(results[y].toString().replace('igtxt', '')).setValue(newDate);
                                            } else
                                                varControl.disabled = false;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    function DefaultValue_CallBack(response) {
                        if (response) {
                            var results = response.split('@');

                            if(results != null) {
                                var varControl = igedit_getById(results[0].toString());
                        
                                if(varControl != null) { 
                                    //varControl.value = results[1].toString().trim();
                                    varControl.setValue(results[1].toString().trim());

                                    " + (!string.IsNullOrEmpty(EClaimSession.GSTFormula) ? "onfocuschanged(document.getElementById('igtxt' + results[0].toString()));" : "") + @"
                                }
                            }
                        }
                    }
                ";

                    // SubCode_CallBack accepts two reply formats. When a '|' appears after the
                    // first character, the ids before it (split on '@') are cleared and disabled,
                    // with their date combos disabled and emptied; the ids after it (split on '!')
                    // are cleared and enabled, with their date combos set to now. Otherwise the
                    // whole reply is a list of '@'-separated ids that are cleared and enabled. An
                    // id that is not found is retried without 'igtxt'. A cleared field gets the
                    // GenerateNullText text for EXG_RATE ids (first format only), '00:00' when its
                    // title contains '13:59', '0.00' for CURRENCY ids, and empty text otherwise.
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "CheckSubCode",
                                                            "<script language=javascript>\n" + sJS + "\n</script>");
                }
            }

            #endregion

            #region TimeControl

            if (!Page.ClientScript.IsClientScriptBlockRegistered("CheckTimeControl"))
            {
                // WebHelper.TimeControlScript supplies the whole time-control script; here it is
                // only wrapped in a script tag.
                string sJS = WebHelper.TimeControlScript();

                Page.ClientScript.RegisterClientScriptBlock(GetType(), "CheckTimeControl", "<script language=javascript>\n" + sJS + "\n</script>");
            }

            #endregion

            #region DayOfWeek Control

            if (!Page.ClientScript.IsClientScriptBlockRegistered("DayOfWeekControl"))
            {
                // datevaluechange drops the last two underscore-separated parts of the chooser ID
                // to get the row prefix ('r1_VISIT_DATE_dc' gives 'r1_VISIT_'). It maps getDay()
                // to a three-letter name such as 'Mon' and sends the name and prefix to
                // PageMethods.CheckDayOfWeek. DayOfWeek_CallBack expects 'id@value' and writes the
                // value into that element when it exists.
                string sJS = @"
                    function datevaluechange(oDateChooser, value, oEvent) {
                        var id = oDateChooser.ID;
                        var sId = id.substring(0, id.lastIndexOf('_'));
                        sId = sId.substring(0, sId.lastIndexOf('_') + 1);

                        var dayOfWeek = new Array();
                        dayOfWeek[0] = 'Sun';
                        dayOfWeek[1] = 'Mon';
                        dayOfWeek[2] = 'Tue';
                        dayOfWeek[3] = 'Wed';
                        dayOfWeek[4] = 'Thu';
                        dayOfWeek[5] = 'Fri';
                        dayOfWeek[6] = 'Sat';

                        var date = oDateChooser.getValue();
                        var myDate = new Date(date);
                        PageMethods.CheckDayOfWeek(dayOfWeek[myDate.getDay()], sId, DayOfWeek_CallBack, CallFailed);
                    }

                   function DayOfWeek_CallBack(response)
		            {
                        var results = response.split('@');

                        if(results != null)
                        {
                            var varControl = document.getElementById(results[0].toString());
                        
                            if(varControl != null)
                            {
                                varControl.value = results[1].toString();
                            }
                        }
                    }
                ";

                Page.ClientScript.RegisterClientScriptBlock(GetType(), "DayOfWeekControl",
                                        "<script language=javascript>\n" + sJS + "\n</script>");
            }

            #endregion

            #region OT_Hour

            if (!Page.ClientScript.IsClientScriptBlockRegistered("OTHOUR"))
            {
                // OtHour is a comma list of three field suffixes: start time, end time and hours.
                // It needs at least three parts, because index 2 is read for the hours editor.
                string sOtHour = EClaimSession.OtHour;
                // When no list is configured, no overtime script is emitted.
                if (!string.IsNullOrEmpty(sOtHour))
                {
                    // Reacts to a document-level textchanged event whose data.ID contains the
                    // start or end suffix. It takes the prefix up to the last underscore and stops
                    // if either time editor is missing. Both times are placed on 01/01/2001 and
                    // measured in hours past 18:00, with earlier times counting as 0; the hours
                    // field gets end minus start, or 0 if that is negative. Example: 19:00 to
                    // 21:30 gives 1 and 3.5, so 2.5; 17:00 to 20:00 gives 0 and 2, so 2.
                    string sScript = @"
                    $(document).on('textchanged', function (e, data) {
                    $controls = '" + sOtHour + @"'.split(',');

                    if ((data.ID.indexOf($controls[0]) >= 0) || (data.ID.indexOf($controls[1]) >= 0))
                    {
                        $pref = data.ID.substring(0, data.ID.lastIndexOf('_') + 1);
                
                        $edit_start = igedit_getById($pref + $controls[0]);
                        $edit_end = igedit_getById($pref + $controls[1]);
                        $edit_hours = igedit_getById($pref + $controls[2]);

                        if (($edit_end == null) || ($edit_start == null))
                            return;

                        //get datetime diff
                        $ss = '01/01/2001 ' + $edit_start.getValue();
                        $se = '01/01/2001 ' + $edit_end.getValue();
			
                        console.log($ss,$se);
                        $start = new Date('01/01/2001 18:00');
			
                        $s = new Date($ss);
                        $e = new Date($se);
			
			
                        $diff_s =  $s < $start ? 0: (new Date( $s  - $start) ) /1000/60/60;
                        $diff_e =  $e < $start ? 0: (new Date( $e  - $start) ) /1000/60/60;
			
                        $diff = $diff_e < $diff_s ? 0 : $diff_e - $diff_s;

                        console.log($diff);

                        $edit_hours.setValue($diff);
                        }
                    })  
                    " ;

                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "OTHOUR",
                                                                "<script language=javascript>\n" + sScript + "\n</script>");
                }
            }
            #endregion


            #region GST

            // Only the GST key guards this region; the GSTFLD and OCEVAT blocks inside it have
            // their own keys.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("GST"))
            {
                string sGst = EClaimSession.GSTFormula;
                // GstField is a comma pair. Part 0 is the suffix of the option control, and part 1
                // is the suffix of the editor that receives the amount less GST. Part 1 is read in
                // every branch that uses the field, so the value must contain a comma or
                // Split(',')[1] throws while rendering.
                string sGstField = EClaimSession.GstField;

                if (!string.IsNullOrEmpty(sGst))
                {
                    // onfocuschanged gets the row prefix by cutting at the last underscore and
                    // removing 'igtxt', then sets currency1 to the sender's value. The GSTFormula
                    // text is inserted verbatim as a JavaScript expression, so the formula can
                    // refer to currency1. The result goes into the row's _GST_AMOUNT editor when
                    // that editor exists.
                    string script = @"
                        function onfocuschanged(sender) {
                            var id = $(sender).attr('id');
                            var sId = id.substring(0, id.lastIndexOf('_')).replace('igtxt', '');
               
                            var currency1 = sender.value;
                            var dGst = " + sGst + @";

                            var varControl = igedit_getById(sId + '_GST_AMOUNT');

                            if (varControl != null)
                                //if (  $('#igtxt' + sId + '_GST_AMOUNT').attr('disabled') == false)
                                    varControl.setValue(dGst);
                        ";

                    if (!string.IsNullOrEmpty(sGstField))
                    {
                        // With GstField set, the option control decides the split. 'Y' and 'M'
                        // write currency1 minus GST into the second editor, 'N' zeroes both the
                        // GST editor and the second editor, and any other option leaves them
                        // unchanged. Example: currency1 107 with a formula giving 7 writes 100.
                        script += @"
                            var bfrAmount = currency1 - dGst;
                            var option = $('#' + sId + '_" + sGstField.Split(',')[0] + @"').val();
                            var varControl2 = igedit_getById(sId + '_" + sGstField.Split(',')[1] + @"');

                            if (option == 'Y'){
                               varControl2.setValue(bfrAmount);
                            }
                            else if (option == 'N'){
                                varControl.setValue(0);
                                varControl2.setValue(0);
                            }
                            else if (option == 'M'){
                                varControl2.setValue(bfrAmount);
                            }
                            ";
                    }

                    // Closes onfocuschanged; the body is built in pieces so the GstField part can
                    // sit before the closing brace.
                    script += @"
                        }";

                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "GST",
                                                                "<script language=javascript>\n" + script + "\n</script>");
                }


                if (!string.IsNullOrEmpty(sGstField))
                {
                    // onchanged runs when the option itself changes. sender.value is the option,
                    // and CURRENCY1 and GST_AMOUNT are read from the row's 'igtxt' inputs. This
                    // block depends only on GstField, so it is emitted even without a GST formula.
                    string script = @"
                         function onchanged(sender) {
                           var id = $(sender).attr('id');
                           var sId = id.substring(0, id.lastIndexOf('_')).replace('igtxt', '');

                           var option = sender.value;
                           var currency1 = $('#igtxt' + sId + '_CURRENCY1').val();
                           var gst = $('#igtxt' + sId + '_GST_AMOUNT').val();
                        ";

                    if (!string.IsNullOrEmpty(sGst))
                    {
                        // With a formula, gst is recomputed from it instead of taken from the
                        // GST_AMOUNT input; currency1 is already declared above for the formula to
                        // use.
                        script += "gst = " + sGst + ";";
                    }

                    // 'Y' writes GST and the remaining amount and disables both inputs. 'N' writes
                    // 0 to both and disables them. 'M' writes the same values as 'Y' but leaves
                    // both inputs editable. Any other option changes nothing. bfrAmount relies on
                    // JavaScript subtraction turning the input strings into numbers.
                    script += @"
                            var bfrAmount = currency1 - gst;
                            var varControl1 = igedit_getById(sId + '_GST_AMOUNT');
                            var varControl2 = igedit_getById(sId + '_" + sGstField.Split(',')[1] + @"');

                            if (option == 'Y'){
                                varControl1.setValue(gst);
                                varControl2.setValue(bfrAmount);
                                $('#igtxt' + sId + '_GST_AMOUNT').attr('disabled', 'disabled');
                                $('#igtxt' + sId + '_" + sGstField.Split(',')[1] + @"').attr('disabled', 'disabled');
                            }
                            else if (option == 'N'){
                                varControl1.setValue(0);
                                varControl2.setValue(0);
                                $('#igtxt' + sId + '_GST_AMOUNT').attr('disabled', 'disabled');
                                $('#igtxt' + sId + '_" + sGstField.Split(',')[1] + @"').attr('disabled', 'disabled');
                            }
                            else if (option == 'M'){
                                varControl1.setValue(gst);
                                varControl2.setValue(bfrAmount);
                                $('#igtxt' + sId + '_GST_AMOUNT').removeAttr('disabled');
                                $('#igtxt' + sId + '_" + sGstField.Split(',')[1] + @"').removeAttr('disabled');
                            }
                        }
                        ";

                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "GSTFLD",
                                                                "<script language=javascript>\n" + script + "\n</script>");
                }


                if (!string.IsNullOrEmpty(EClaimSession.OceVatField))
                {
                    // onfocuschangedvat gets the row prefix by removing 'igtxt' and dropping two
                    // underscore-separated parts. It writes 22 into that row's OceVatField control
                    // when the sender's value is above 0, and 16 otherwise, which includes empty
                    // or non-numeric input.
                    string script = @"
                            function onfocuschangedvat(sender) {
                                var id = $(sender).attr('id');
                                var sId = id.substring(0, id.lastIndexOf('_')).replace('igtxt', '');
                                sId = sId.substring(0, sId.lastIndexOf('_') + 1);
               
                                var dGst = sender.value;
                                var sVat = dGst > 0 ? 22 : 16;

                                $('#' + sId + '" + EClaimSession.OceVatField + @"').val(sVat);
                            }";

                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "OCEVAT",
                                                                "<script language=javascript>\n" + script + "\n</script>");
                }
            }

            #endregion

            #region Exg_Rate

            if (!Page.ClientScript.IsClientScriptBlockRegistered("ExgRateControl"))
            {
                // CurrencyOnChangeValue drops two underscore-separated parts from the sender id to
                // get the row prefix. It sends the currency code, the prefix and the row's
                // MEDICAL_DATE_input value to PageMethods.CheckCurrencyCode. SetMedicalDateEvent
                // binds a blur handler to the chooser's _input element, so MedicalDateOnChange
                // repeats the request with the new date, but only when both the prefix and the
                // row's CURRENCY_CODE are non-empty.
                string sJS = @"
                   function CurrencyOnChangeValue(sender) {
                       var id = $(sender).attr('id');
                       var sId = id.substring(0, id.lastIndexOf('_'));
                       sId = sId.substring(0, sId.lastIndexOf('_') + 1);

                       var vMedDate = $('#' + sId + 'MEDICAL_DATE_input').val();
                       PageMethods.CheckCurrencyCode(sender.value, sId, vMedDate, CurrencyCode_CallBack, CallFailed);
                   }

                    function SetMedicalDateEvent(sender) {
                        var id = sender.id + '_input';

                        $('#' + id).blur(function(e){
                            MedicalDateOnChange(this);
                        });
                    }

                    function MedicalDateOnChange(sender){
                        var id = sender.id;
                        var sId = id.replace('MEDICAL_DATE_input', '');
                        var sCurrency = $('#' + sId + 'CURRENCY_CODE').val();

                        if(sId != null && sId != '' && sCurrency != null && sCurrency != '')
                            PageMethods.CheckCurrencyCode(sCurrency, sId, sender.value, CurrencyCode_CallBack, CallFailed);
                    }

                    function CurrencyCode_CallBack(response) {
                        if (response) {
                            var results = response.split('@');

                            if (results != null) {
                                var varControl = igedit_getById(results[0].toString());

                                if (varControl != null) {
                                    var num = parseFloat(results[1]);
                                    var dValue = num.toFixed(" + (EClaimSession.ExgRateDecimalPoint > 0 ? EClaimSession.ExgRateDecimalPoint : 7) + @");
                                    varControl.setValue(dValue);
                                }
                            }
                        }
                    }
                 ";

                // CurrencyCode_CallBack expects 'id@rate'. It parses the rate and formats it with
                // toFixed to ExgRateDecimalPoint places, or 7 places when that setting is 0 or
                // less; for example, '1.5' with the setting at 0 becomes '1.5000000'.
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "ExgRateControl", "<script language=javascript>\n" + sJS + "\n</script>");
            }

            #endregion

            #region Token Input

            if (!Page.ClientScript.IsClientScriptBlockRegistered("jQueryTokenInput"))
            {
                // Loads the token-input plug-in and its stylesheet from the application-root js
                // folder. Like the first block, it carries its own tags, so it is registered
                // unwrapped.
                string sText = @"
                    <script type='text/javascript' src='" + ResolveClientUrl("~/js/jTokenInput/jquery.tokeninput.js") + @"'></script>
                    <link rel='stylesheet' href='" + ResolveClientUrl("~/js/jTokenInput/css/token-input.css") + @"' /> ";

                Page.ClientScript.RegisterClientScriptBlock(GetType(), "jQueryTokenInput", sText);
            }

            #endregion

            #region ResizeScale WebDateChooser 12.1

            if (!Page.ClientScript.IsClientScriptBlockRegistered("InitWebDateChooser"))
            {
                // initDateChooser replaces the chooser's ExpandEffects.applyFilter with an empty
                // function, but only when ig_shared.IsIE holds and MajorIEVersion is above 9; in
                // every other case the original is kept.
                string strScript = @"function initDateChooser(dc)
                                        {
                                            if (ig_shared.IsIE && ig_shared.MajorIEVersion > 9)
                                                dc.ExpandEffects.applyFilter = function()
                                            {
                                            }
                                            ;
                                        }  ";
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "InitWebDateChooser", "<script language=javascript>\n" + strScript + "\n</script>");
            }
            #endregion
            // Runs last, so the base class works after all blocks above are registered; on the
            // Admin path it was already called before returning.
            base.OnPreRender(e);
        }
        /// <summary>
        /// Authenticate the user
        /// </summary>
        /// <param name="e"></param>


        protected override void OnPreInit(EventArgs e)
        {
            // Both LoginToken and DbToken must be in the session; a missing DbToken redirects just
            // like a missing login token, although only LoginToken is read here.
            if (Session["LoginToken"] == null || Session["DbToken"] == null)
            {
                // The timeout page sits at the site root under the solution name: solution 'X'
                // gives '/X/timeout.html'. Response.Redirect with only a URL ends the response, so
                // on this path TokenLogin is not assigned and the base PreInit is not reached.
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/timeout.html");
            }

            // Reads the same session through HttpContext.Current, and the 'as' cast gives null
            // instead of throwing when the entry has another type. Setting it at PreInit makes it
            // available to the Page_Load of derived pages.
            TokenLogin = System.Web.HttpContext.Current.Session["LoginToken"] as LoginToken;

            base.OnPreInit(e);
        }
    }
}
