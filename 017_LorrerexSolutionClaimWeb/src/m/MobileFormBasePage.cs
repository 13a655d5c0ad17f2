/*
 * Completes each mobile claim form just before it renders. When travel requests are enabled, it
 * fills any missing travel request and travel expense codes in the session ClaimToken from the
 * cached travel setting. It then registers client script blocks, each at most once per page, under
 * these keys: a shared failure handler, sub-claim handlers, GST calculation (two blocks),
 * exchange-rate lookup, and the jQuery token-input plugin. The scripts call PageMethods on the
 * derived page (CheckSubClaim, GetGlAccountCode, CheckCurrencyCode and the default-value methods).
 * Those methods reply with strings split on '@', '|' and '!', which the callbacks map back to
 * element ids. Several functions depend on others: DefaultValue_CallBack and SetMedicalDateEvent
 * call OnFocusChanged.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.m
{
    /// <summary>
    /// Form pages derive from this class to get the travel-code defaults and the client scripts
    /// below, on top of MobileBasePage.
    /// </summary>
    public class MobileFormBasePage : MobileBasePage
    {
        protected override void OnPreRender(EventArgs e)
        {
            // The base pre-render runs before any scripts are registered here.
            base.OnPreRender(e);

            // The code lookup runs only when a code is missing. ClaimToken is the session object,
            // so codes written here persist, and later renders in the same session skip the
            // lookup.
            if (ClaimToken.EnableTravelRequest)
            {
                if (string.IsNullOrEmpty(ClaimToken.TravelRequestCode) || string.IsNullOrEmpty(ClaimToken.TravelExpenseCode))
                {
                    var dt = GetTravelSetting("VsTravelSetting");

                    if (string.IsNullOrEmpty(ClaimToken.TravelRequestCode))
                    {
                        // The first row with IS_REQUEST_FORM = 1 supplies the code. If no row
                        // matches, the code stays empty and the lookup repeats on the next render.
                        var dv = new DataView(dt) { RowFilter = "IS_REQUEST_FORM = 1" };

                        if (dv.Count > 0)
                        {
                            ClaimToken.TravelRequestCode = dv[0].Row["CODE"].ToTrim();
                        }
                    }

                    if (string.IsNullOrEmpty(ClaimToken.TravelExpenseCode))
                    {
                        // The first row with IS_REQUEST_EXP_FORM = 1 supplies both the expense
                        // code and its TEMPLATE_FILE.
                        var dv = new DataView(dt) { RowFilter = "IS_REQUEST_EXP_FORM = 1" };

                        if (dv.Count > 0)
                        {
                            var code = dv[0].Row["CODE"].ToTrim();
                            var template = dv[0].Row["TEMPLATE_FILE"].ToTrim();

                            ClaimToken.TravelExpenseCode = code;
                            ClaimToken.TravelExpenseTemplateName = template;
                        }
                    }
                }
            }

            // CallFailed is the failure callback passed to every PageMethods call in the blocks
            // below. It alerts the server's error message.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("CallbackFailed"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "CallbackFailed", "<script language=javascript>\n" +
                    "function CallFailed(res, destCtrl) { alert(res.get_message()); }\n" +
                    "</script>");
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("CheckSubClaim"))
            {
                // BaseType is always non-null here, because every instance derives from
                // MobileBasePage.
                var t = GetType().BaseType;

                if (t != null)
                {
                    // JavaScriptStringEncode escapes quotes and backslashes, so the values stay
                    // inside the single-quoted script literals they are spliced into. A missing
                    // key becomes an empty string.
                    var empNo = HttpUtility.JavaScriptStringEncode(RequestKeys["empno"] ?? "");
                    var claimCode = HttpUtility.JavaScriptStringEncode(RequestKeys["claimcode"] ?? "");

                    // OnChangeValue copies the chosen sub-claim into hidSubClaim. It asks
                    // CheckSubClaim which fields to toggle and GetGlAccountCode for the
                    // ACCOUNT_CODE field. When EnableSubClaimDefaultValue is set, it also asks
                    // GetSubClaimDefaultValue for a default. OnCodeChange targets RECEIPT_AMOUNT
                    // and only calls the server when EnableSubCodeDefaultValue is set. The
                    // sub-category, parent-child and drop-down handlers just store "value" or
                    // "value,index" in hidden fields for postback.
                    var script =
                        @"
                    function OnChangeValue(sender)
                    {
                        var id = $(sender).attr('id');
                        document.getElementById('MainContentPlaceHolder_hidSubClaim').value = sender.value;
                        PageMethods.CheckSubClaim(sender.value,'" + claimCode + @"', id, SubClaim_CallBack, CallFailed);

                        var acid = GetId(sender, 'ACCOUNT_CODE');
                        PageMethods.GetGlAccountCode(sender.value,'" + claimCode + @"','" + empNo + @"', acid, GlAccount_CallBack, CallFailed);" +
                        (ClaimToken.EnableSubClaimDefaultValue ? @"PageMethods.GetSubClaimDefaultValue(sender.value,'" + claimCode + @"', id, DefaultValue_CallBack, CallFailed);" : "") +
                    @"}

                    function OnCodeChange(sender, i)
                    {
                        var id = GetId(sender, 'RECEIPT_AMOUNT');" +
                        (ClaimToken.EnableSubCodeDefaultValue ? @"PageMethods.GetSubCodeDefaultValue(sender.value,'" + claimCode + @"', id, DefaultValue_CallBack, CallFailed);" : "") +
                    @"}

                    function OnSubCategoryChange(sender, i)
                    {
                        $('#MainContentPlaceHolder_hidSubCategoryCode').val(sender.value);
                        $('#MainContentPlaceHolder_hidSubClaim').val(i.value);}

                    function OnParentChildChange(sender, i)
                    {
                        $('#MainContentPlaceHolder_hidParentChildCode').val(sender.value + ',' + i);
                    }

                    function OnDropDownChange(sender, i)
                    {
                        $('#MainContentPlaceHolder_hidDropDownCode').val(sender.value + ',' + i);
                    }

                    function SubClaim_CallBack(response) {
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
                                        if (varControl != null) {
                                            var ToolTips = varControl.title;
                                            if (FilterDisable[i].toString().indexOf('EXCHANGE_RATE') > -1)
                                            { varControl.value = '" + AppUtil.ReturnDecimal(0d, ClaimToken.ExgRateDecimalPoint) + @"'; }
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
                                        if (varControl != null) {
                                            var ToolTips = varControl.title;
                                            if (varFilter[y].toString().indexOf('EXCHANGE_RATE') > -1)
                                                varControl.value = '" + AppUtil.ReturnDecimal(0d, ClaimToken.ExgRateDecimalPoint) + @"';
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

                    function GlAccount_CallBack(response)
                    {
                        if (response)
                        {
                            var results = response.split('@');

                            if (results != null)
                            {
                                var control = $('#' + results[0].toString());

                                if (control != null)
                                {
                                    control.val(results[1]);
                                }
                            }
                        }
                    }

                    function DefaultValue_CallBack(response) {
                        if (response) {
                            var results = response.split('@');

                            if(results != null) {
                                var varControl = $('#' + results[0].toString().trim());
                        
                                if(varControl != null) { 
                                    varControl.val(results[1].toString().trim()); " +
                                            (!string.IsNullOrEmpty(ClaimToken.GstFormula) ? "OnFocusChanged(varControl[0]);" : "") +
                                    @"
                                }
                            }
                        }
                    }
                ";

                    // SubClaim_CallBack reads a response such as "A_DATE@B|C!D_DATE". Ids before
                    // '|' (split on '@') are cleared and disabled; ids after '|' (split on '!')
                    // are cleared and re-enabled, and date pickers are set to today. EXCHANGE_RATE
                    // fields get zero formatted to ExgRateDecimalPoint. A response without '|', or
                    // starting with it, is split on '@' and all those fields are enabled.
                    // GlAccount_CallBack and DefaultValue_CallBack expect "id@value".
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "CheckSubClaim",
                      "<script language=javascript>\n" +
                          script +
                      "\n</script>");
                }
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("GST"))
            {
                // The formula becomes a client-side expression. "receipt_amount * [gst] / 100"
                // turns into "RECEIPT_AMOUNT *  gstVal / 100". Upper-casing lets it match the
                // RECEIPT_AMOUNT variable declared in OnFocusChanged.
                var formula = ClaimToken.GstFormula.ToTrim().ToUpper().Replace("[GST]", " gstVal");
                // GstField is read as "optionField,targetField". Both Split(',')[0] and
                // Split(',')[1] are used below, so the value needs at least two comma-separated
                // parts.
                var section = ClaimToken.GstField;

                if (!string.IsNullOrEmpty(formula))
                {
                    // OnFocusChanged fetches the GST rate for the row's MEDICAL_DATE with a
                    // synchronous GET to GetGstPercent.aspx, keeping the last item's Value. It
                    // strips non-numeric characters from the receipt amount, applies the formula
                    // and writes the rounded result to the matching GST_AMOUNT field. For 106 at
                    // rate 6 with "RECEIPT_AMOUNT * [GST] / 106", 6 is written.
                    var script =
                        @"
                        function OnFocusChanged(sender) {

                            var rd = $('#' + GetId(sender, 'MEDICAL_DATE') + '_txt').val();
                            var gstVal = '';
                            $.ajax({
                                type: 'GET',
                                url: 'GetGstPercent.aspx?datetime=' + rd,
                                async: false,
                                success: function (data) {
                                    if (data != null) {
				                        $.each(data, function (index, item) {
					                            gstVal = this.Value;
				                        });
			                        } 
                                }
                            });

                            var id = $(sender).attr('id');
                            var RECEIPT_AMOUNT = Number(sender.value.replace(/[^0-9\.]+/g,''));
                            var gst = " + formula + @";
                            var varControl = $('#' + id.replace('RECEIPT_AMOUNT', 'GST_AMOUNT'));

                            if (varControl != null)
                                varControl.val(Math.round(gst * 100) / 100);
                        ";

                    // Extends OnFocusChanged using the row's option field. "Y" or "M" put the
                    // amount before GST (receipt minus GST) into the target field. "N" zeroes both
                    // the GST and target fields.
                    if (!string.IsNullOrEmpty(section))
                    {
                        script += @"
                            var bfrAmount = RECEIPT_AMOUNT - gst;
                            var option = $('#' + GetId(sender, '" + section.Split(',')[0] + @"')).val();
                            var varControl2 = $('#' + GetId(sender, '" + section.Split(',')[1] + @"'));

                            if (option == 'Y'){
                               varControl2.val(bfrAmount);
                            }
                            else if (option == 'N'){
                                varControl.val(0);
                                varControl2.val(0);
                            }
                            else if (option == 'M'){
                                varControl2.val(bfrAmount);
                            }";
                    }

                    // This closing brace ends OnFocusChanged. It must be appended after the
                    // optional section code so that code stays inside the function body.
                    script += @"
                        }";

                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "GST",
                      "<script language=javascript>\n" +
                          script +
                      "\n</script>");
                }

                // This block depends only on GstField, so it is built even when no formula is
                // configured.
                if (!string.IsNullOrEmpty(section))
                {
                    // OnChanged derives the row prefix from the option control's id.
                    // "igtxtRow1_INCL" becomes sId "Row1", and the function then reads
                    // "#igtxtRow1_RECEIPT_AMOUNT" and "#igtxtRow1_GST_AMOUNT".
                    var script =
                        @"
                         function OnChanged(sender) {
                           var id = $(sender).attr('id');
                           var sId = id.substring(0, id.lastIndexOf('_')).replace('igtxt', '');

                           var option = sender.value;
                           var currency1 = $('#igtxt' + sId + '_RECEIPT_AMOUNT').val();
                           var RECEIPT_AMOUNT = Number(String(currency1).replace(/[^0-9\.]+/g,''));
                           var gst = $('#igtxt' + sId + '_GST_AMOUNT').val();
                        ";

                    // Without a formula, gst keeps the value already typed in the GST_AMOUNT
                    // field.
                    if (!string.IsNullOrEmpty(formula))
                    {
                        script += @"gst = " + formula + @";";
                    }
                    
                    // "Y" fills GST and the amount before GST, then locks both fields. "N" zeroes
                    // and locks them. "M" fills them and leaves both editable.
                    script += @"
                            var bfrAmount = RECEIPT_AMOUNT - gst;
                            var varControl1 = igedit_getById(sId + '_GST_AMOUNT');
                            var varControl2 = igedit_getById(sId + '_" + section.Split(',')[1] + @"');

                            if (option == 'Y'){
                                varControl1.setValue(gst);
                                varControl2.setValue(bfrAmount);
                                $('#igtxt' + sId + '_GST_AMOUNT').attr('disabled', 'disabled');
                                $('#igtxt' + sId + '_" + section.Split(',')[1] + @"').attr('disabled', 'disabled');
                            }
                            else if (option == 'N'){
                                varControl1.setValue(0);
                                varControl2.setValue(0);
                                $('#igtxt' + sId + '_GST_AMOUNT').attr('disabled', 'disabled');
                                $('#igtxt' + sId + '_" + section.Split(',')[1] + @"').attr('disabled', 'disabled');
                            }
                            else if (option == 'M'){
                                varControl1.setValue(gst);
                                varControl2.setValue(bfrAmount);
                                $('#igtxt' + sId + '_GST_AMOUNT').removeAttr('disabled');
                                $('#igtxt' + sId + '_" + section.Split(',')[1] + @"').removeAttr('disabled');
                            }
                        }
                        ";

                    // Registered under "GSTFLD", separate from the "GST" key checked above, so it
                    // is added even when the formula block is not.
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "GSTFLD",
                      "<script language=javascript>\n" +
                          script +
                      "\n</script>");
                }
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("ExgRateControl"))
            {
                // OnCurrencyChange drops the sender id's last '_' segment as the row suffix and
                // three more segments to reach the row prefix. It reads that row's MEDICAL_DATE
                // and sends "prefix@row" to CheckCurrencyCode. SetMedicalDateEvent binds blur and
                // change on the date's "_txt" input once, using e.handled. It wraps each call in
                // try, so a failure such as OnFocusChanged being undefined (no formula) does not
                // stop the other call. OnMedicalDateChange first drops the "_txt" suffix and only
                // calls the server when a currency is chosen.
                var script =
                    @"
                   function OnCurrencyChange(sender) {
                       var id = $(sender).attr('id');
                       var row = id.substring(id.lastIndexOf('_'));
                       var id = id.substring(0, id.lastIndexOf('_'));
                       var id = id.substring(0, id.lastIndexOf('_'));
                       var id = id.substring(0, id.lastIndexOf('_'));

                       var receiptDate = $('#' + id + '_MEDICAL_DATE' + row + '_txt').val();

                       id = id + '@' + row;

                       PageMethods.CheckCurrencyCode(sender.value, id, receiptDate, Currency_CallBack, CallFailed);
                   }

                    function SetMedicalDateEvent(sender) {
                        var id = sender.id + '_txt';

                        $('#' + id).on('blur change', function(e) {
                            if(e.handled !== true) // This will prevent event triggering more then once
                            {
                                try { OnMedicalDateChange(this); } catch { }

                                try {
                                    var raId = GetId(sender, 'RECEIPT_AMOUNT');
                                    var raCtrl = document.getElementById(raId);
                                    OnFocusChanged(raCtrl);
                                } catch { }

                                e.handled = true;
                            }
                        });
                    }

                    function OnMedicalDateChange(sender){
                        var id = $(sender).attr('id');
                        var id = id.substring(0, id.lastIndexOf('_'));
                        var row = id.substring(id.lastIndexOf('_'));
                        var id = id.substring(0, id.lastIndexOf('_'));
                        var id = id.substring(0, id.lastIndexOf('_'));
                        var id = id.substring(0, id.lastIndexOf('_'));

                        var currency = $('#' + id + '_CURRENCY_CODE' + row).val();

                       id = id + '@' + row;

                        if(id != null && id != '' && currency != null && currency != '')
                            PageMethods.CheckCurrencyCode(currency, id, sender.value, Currency_CallBack, CallFailed);
                    }

                    function Currency_CallBack(response) {
                        if (response) {
                            var results = response.split('@');

                            if (results != null) {
                                var control = $('#' + results[0].toString());

                                if (control != null) {
                                    var num = parseFloat(results[1]);
                                    var value = num.toFixed(" + (ClaimToken.ExgRateDecimalPoint > 0 ? ClaimToken.ExgRateDecimalPoint : 7).ToString() + @");
                                    control.val(value);
                                }
                            }
                        }
                    }
                 ";

                // Currency_CallBack expects "id@rate" and formats the rate with
                // ExgRateDecimalPoint decimals, or 7 when that setting is zero or less. With 4,
                // "3.1" is shown as "3.1000".
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "ExgRateControl",
                    "<script language=javascript>\n" + script + "\n</script>");
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("jQueryTokenInput"))
            {
                // ResolveClientUrl turns the app-relative plugin paths into URLs valid from this
                // page's folder. The script tag and stylesheet link go out together as one block.
                var htmlText = "<script type='text/javascript' src='" + ResolveClientUrl("~/js/jTokenInput/jquery.tokeninput.js") + "'></script>" +
                    "<link rel='stylesheet' href='" + ResolveClientUrl("~/js/jTokenInput/css/token-input.css") + "' /> ";
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "jQueryTokenInput", htmlText);
            }
        }
    }
}
