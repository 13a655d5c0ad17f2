/*
 * Provides the shared base page for the claim module: it keeps a per-session claim token, opens
 * and closes database connections from the sign-in token and application settings, fills list
 * controls and grids, and edits XML template files. OnInit tags the sign-in token with the module
 * and takes a role from the request. OnLoad copies the sign-in location into the credential.
 * OnPreRender fills travel form codes into the claim token and registers client scripts that call
 * page methods to update sub-claim, GL account, default value, GST and exchange-rate fields.
 * Travel settings are cached in ViewState under keys the caller chooses, so helpers that read a
 * key rely on an earlier store or get call within the same view state.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Lorrerex.Data.Utils;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Web.Controls;
using BaseHandler = Lorrerex.Solution.Claim.Business.Handlers.BaseHandler;
namespace Lorrerex.Solution.Claim.Web.Core
{
    /// <summary>
    /// Extends the shared web base page, whose SignInToken, Credential and RequestKeys are used
    /// throughout; claim pages derive from this class to get the session claim token, database
    /// helpers and client scripts.
    /// </summary>
    public class BasePage : Lorrerex.Solution.Web.Base.BasePage
    {
        /// <summary>
        /// Settings last passed to OpenConnection by OpenDb; assigned only after the connection
        /// opens, so it keeps the previous token if opening throws.
        /// </summary>
        protected DbToken DbToken;
        /// <summary>
        /// Created on demand by OpenDb and cleared by CloseDb, so it is null before the first
        /// OpenDb and after every CloseDb.
        /// </summary>
        protected DbConnect DbConn;
        /// <summary>
        /// Backing field for Handler; once filled it is reused for the rest of this page instance.
        /// </summary>
        private BaseHandler _handler;

        /// <summary>
        /// Kept in session under the key "ClaimToken" so it survives across requests; the getter
        /// returns null until a token has been stored.
        /// </summary>
        public ClaimToken ClaimToken
        {
            get
            {
                if (HttpContext.Current.Session["ClaimToken"] != null)
                {
                    return (ClaimToken)HttpContext.Current.Session["ClaimToken"];
                }
                return null;
            }
            set
            {
                HttpContext.Current.Session["ClaimToken"] = value;
            }
        }
        /// <summary>
        /// Built on first access from the Credential and ClaimToken current at that moment; a claim
        /// token stored in session later is not seen by the cached handler.
        /// </summary>
        protected BaseHandler Handler { get => _handler ?? (_handler = new BaseHandler(Credential, ClaimToken)); }
        /// <summary>
        /// Tags the sign-in token with the "Claim" module before base.OnInit runs, so the base
        /// initialisation already sees the module.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (SignInToken != null) SignInToken.Module = "Claim";
            base.OnInit(e);
            if (Context != null)
            {
                if (SignInToken != null)
                {
                    // A "role" request key overrides the credential role, trimmed, and only when a
                    // sign-in token exists.
                    if (RequestKeys.ContainsKey("role")) Credential.Role = RequestKeys["role"].Trim();
                }
            }
        }

        /// <summary>
        /// Runs after base.OnPreRender; it first completes the travel codes on the claim token,
        /// then emits the client scripts whose text depends on claim token settings.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The codes are written onto the session token, so the settings lookup runs only while
            // one of the two codes is still empty.
            if (ClaimToken.EnableTravelRequest)
            {
                if (string.IsNullOrEmpty(ClaimToken.TravelRequestCode) || string.IsNullOrEmpty(ClaimToken.TravelExpenseCode))
                {
                    // Loaded through GetTravelSetting, which caches the table in ViewState under
                    // "VsTravelSetting" after the first database read.
                    DataTable dt = GetTravelSetting("VsTravelSetting");

                    if (string.IsNullOrEmpty(ClaimToken.TravelRequestCode))
                    {
                        // The first row flagged as the request form supplies the request code; if
                        // no row is flagged, the code stays empty and the lookup is tried again on
                        // the next request.
                        DataView dv = new DataView(dt) { RowFilter = "IS_REQUEST_FORM = 1" };

                        if (dv.Count > 0)
                        {
                            ClaimToken.TravelRequestCode = dv[0].Row["CODE"].ToTrim();
                        }
                    }

                    if (string.IsNullOrEmpty(ClaimToken.TravelExpenseCode))
                    {
                        DataView dv = new DataView(dt) { RowFilter = "IS_REQUEST_EXP_FORM = 1" };

                        // The first row flagged as the expense form supplies both the expense code
                        // and its template file name, so those two values always come from the
                        // same row.
                        if (dv.Count > 0)
                        {
                            string code = dv[0].Row["CODE"].ToTrim();
                            string templateFile = dv[0].Row["TEMPLATE_FILE"].ToTrim();

                            ClaimToken.TravelExpenseCode = code;
                            ClaimToken.TravelExpenseTemplateName = templateFile;
                        }
                    }
                }
            }

            // CallFailed is the shared error callback passed to every PageMethods call below; it
            // shows the server message in an alert.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("CallbackFailed"))
            {
                Page.ClientScript.RegisterClientScriptBlock(
                    this.GetType(), "CallbackFailed", "<script language=javascript>\n" +
                    "function CallFailed(res, destCtrl) { alert(res.get_message()); }\n</script>");
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("CheckSubClaim"))
            {
                // BaseType is non-null for any class other than object, so for pages deriving from
                // this class the block is always built.
                Type baseType = this.GetType().BaseType;
                if (baseType != null)
                {
                    // Both request values are JavaScript-string encoded because they are placed
                    // inside single-quoted literals in the script; null values become empty
                    // strings.
                    string empNo = HttpUtility.JavaScriptStringEncode(RequestKeys["empno"] ?? "");
                    string claimCode = HttpUtility.JavaScriptStringEncode(RequestKeys["claimcode"] ?? "");

                    // OnChangeValue sends the chosen sub-claim to CheckSubClaim and
                    // GetGlAccountCode, and to GetSubClaimDefaultValue only when
                    // EnableSubClaimDefaultValue is set; CesJs is prepended to the block and
                    // CesJsMethod runs at the end of OnChangeValue. In SubClaim_CallBack, ids
                    // before '|' are split on '@' and cleared and disabled, ids after it are split
                    // on '!' and cleared and enabled; a reply without '|' at a position after the
                    // first character is split on '@' and every id is enabled.
                    string jsCode = ClaimToken.CesJs + @"
                    function OnChangeValue(sender)
                    {
                        var id = $(sender).attr('id');
                        $('#body_hidSubClaim').val(sender.value);
                        PageMethods.CheckSubClaim(sender.value,'" + claimCode + @"', id, SubClaim_CallBack, CallFailed);

                        var acid = GetId(sender, 'ACCOUNT_CODE');
                        PageMethods.GetGlAccountCode(sender.value,'" + claimCode + "','" + empNo + @"', acid, GlAccount_CallBack, CallFailed);" +
                        (ClaimToken.EnableSubClaimDefaultValue ? @"
                        var id = GetId(sender, 'RECEIPT_AMOUNT');
                        PageMethods.GetSubClaimDefaultValue(sender.value,'" + claimCode + "', id, DefaultValue_CallBack, CallFailed);" : "") + @"    " + ClaimToken.CesJsMethod + @"
                    } function OnCodeChange(sender, i)
                    {
                        var id = GetId(sender, 'RECEIPT_AMOUNT');" +
                        (ClaimToken.EnableSubCodeDefaultValue ? @"
                        PageMethods.GetSubCodeDefaultValue(sender.value,'" + claimCode + @"', id, DefaultValue_CallBack, CallFailed);" : "") + @"
                    }

                    function OnSubCategoryChange(sender, i)
                    {
                        $('#body_hidSubCategoryCode').val(sender.value);
                        $('#body_hidSubClaim').val(i.value);
                    }

                    function OnParentChildChange(sender, i)
                    {
                        $('#body_hidParentChildCode').val(sender.value + ',' + i);
                    }

                    function OnDropDownChange(sender, i)
                    {
                        $('#body_hidDropDownCode').val(sender.value + ',' + i);
                    }

                    function SubClaim_CallBack(response)
                    {
                        if (response)
                        {
                            var varValue = response;
                            if (varValue.indexOf('|') > 0)
                            {
                                var results = response.split('|')[0];
                                if (results != null)
                                {
                                    var filterDisable = results.split('@');
                                    for (i = 0; i < filterDisable.length; i++)
                                    {
                                        if (filterDisable[i].toString() == null || filterDisable[i].toString() == '')
                                            continue;

                                        var varControl = $('#' + filterDisable[i].toString().trim());
                                        if (varControl != null)
                                        {
                                            if (filterDisable[i].toString().indexOf('EXCHANGE_RATE') > -1)
                                                varControl.val('" + AppUtil.ReturnDecimal(0, ClaimToken.ExgRateDecimalPoint) + @"');
                                            else if (filterDisable[i].toString().indexOf('TIME') > -1)
                                                varControl.val('00:00');
                                            else if (filterDisable[i].toString().indexOf('CURRENCY') > -1)
                                                varControl.val('0.00');
                                            else
                                                varControl.val('');

                                            if (filterDisable[i].toString().indexOf('DATE') > -1)
                                            {
                                                varControl.val(null);
                                                $('#' + filterDisable[i].toString().trim() + '_txt').attr('disabled' , true);
                                            }

                                            varControl.attr('disabled', true);
                                        }
                                    }
                                }

                                var results2 = response.split('|')[1];
                                if (results2 != null)
                                {
                                    var varFilter = results2.split('!');
                                    for (y = 0; y < varFilter.length; y++)
                                    {
                                        if (varFilter[y].toString() == null || varFilter[y].toString() == '')
                                            continue;

                                        var varControl = $('#' + varFilter[y].toString().trim());
                                        if (varControl != null)
                                        {
                                            if (varFilter[y].toString().indexOf('EXCHANGE_RATE') > -1)
                                                varControl.val('" + AppUtil.ReturnDecimal(0, ClaimToken.ExgRateDecimalPoint) + @"');
                                            else if (varFilter[y].toString().indexOf('TIME') > -1)
                                                varControl.val('00:00');
                                            else if (varFilter[y].toString().indexOf('CURRENCY') > -1)
                                                varControl.val('0.00');
                                            else
                                                varControl.val('');

                                            if (varFilter[y].toString().indexOf('DATE') > -1)
                                            {
                                                varControl.val(new Date());
                                                $('#' + varFilter[y].toString().trim() + '_txt').attr('disabled' , false);
                                            }

                                            varControl.attr('disabled', false);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                var results = response.split('@');
                                if (results != null)
                                {
                                    for (y = 0; y < results.length; y++)
                                    {
                                        if (results[y].toString() == null || results[y].toString() == '')
                                            continue;

                                        var varControl = $('#' + results[y].toString().trim());
                                        if (varControl != null)
                                        {
                                            if (results[y].toString().indexOf('TIME') > -1)
                                                varControl.val('00:00');
                                            else if (results[y].toString().indexOf('CURRENCY') > -1)
                                                varControl.val('0.00');
                                            else
                                                varControl.val('');

                                            if (results[y].toString().indexOf('DATE') > -1)
                                            {
                                                varControl.val(new Date());
                                                $('#' + results[y].toString().trim() + '_txt').attr('disabled' , false);
                                            }

                                            varControl.attr('disabled' , false);
                                        }
                                    }
                                }
                            }
                        }
                        $('select[readonly] option').attr('disabled', true);
                        $('select option:selected').attr('disabled', false);
                    }

                    function GlAccount_CallBack(response)
                    {
                        if (response)
                        {
                            var results = response.split('@');
                            var id = results[0].toString();

                            if (id.length > 0)
                            {
                                var control = $('#' + id);

                                if (control != null)
                                {
                                    control.val(results[1]);
                                    SetSelectedOptionAttribute(results[0], results[1], 'disabled', false);
                                }
                            }
                        }
                    }

                    function DefaultValue_CallBack(response)
                    {
                        if (response)
                        {
                            var results = response.split('@');

                            if(results != null)
                            {
                                var varControl = $('#' + results[0].toString());

                                if(varControl != null)
                                {
                                    varControl.val(results[1].toString());" +
                                    (!string.IsNullOrEmpty(ClaimToken.GstFormula) ? @"
                                    OnFocusChanged(varControl[0]);" : "") + @"
                                }
                            }
                        }
                    }
                ";
                    // DefaultValue_CallBack calls OnFocusChanged only when GstFormula is set, and
                    // that function comes from the "GST" block, so the two blocks depend on each
                    // other. Example reply "A_DATE@B|C_TIME!" disables A_DATE, its A_DATE_txt box
                    // and B, then enables C_TIME with value 00:00.
                    Page.ClientScript.RegisterClientScriptBlock(
                        this.GetType(), "CheckSubClaim",
                        "<script language=javascript>\n" + jsCode + "\n</script>");
                }
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("GST"))
            {
                // The formula is upper-cased and "[GST]" becomes the script variable gstVal, then
                // the text is pasted as a script expression where RECEIPT_AMOUNT and gstVal are in
                // scope; "[GST]*RECEIPT_AMOUNT/100" becomes " gstVal*RECEIPT_AMOUNT/100".
                string formula = ClaimToken.GstFormula.ToTrim().ToUpper().Replace("[GST]", " gstVal");
                // GstField holds two comma-separated id suffixes: the first names the Y/N/M option
                // field and the second the amount-before-GST field.
                string fieldString = ClaimToken.GstField;

                // OnFocusChanged exists only when a formula is configured; scripts that call it
                // wrap the call in try, or check GstFormula before emitting it.
                if (!string.IsNullOrEmpty(formula))
                {
                    // The GST percent is fetched synchronously for the row's MEDICAL_DATE, and the
                    // last item's Value wins; the receipt amount keeps only digits and dots, so
                    // "1,234.50" becomes 1234.5.
                    string jsCode = @"
                        function OnFocusChanged(sender)
                        {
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

                            var RECEIPT_AMOUNT = Number(sender.value.replace(/[^0-9\.]+/g,''));
                            var gst = " + formula + @";

                            var id = GetId(sender, 'GST_AMOUNT');
                            var varControl = $('#' + id);

                            if (varControl != null)
                                varControl.val(gst);";

                    // With option Y or M the before-GST amount becomes receipt minus GST, for
                    // example 107 - 7 = 100; with N both the GST and before-GST amounts are set to
                    // zero.
                    if (!string.IsNullOrEmpty(fieldString))
                    {
                        jsCode += @"
                            var bfrAmount = RECEIPT_AMOUNT - gst;
                            var option = $('#' + GetId(sender, '" + fieldString.Split(',')[0] + @"')).val();
                            var varControl2 = $('#' + GetId(sender, '" + fieldString.Split(',')[1] + @"'));

                            if (option == 'Y')
                            {
                               varControl2.val(bfrAmount);
                            }
                            else if (option == 'N')
                            {
                                varControl.val(0);
                                varControl2.val(0);
                            }
                            else if (option == 'M')
                            {
                                varControl2.val(bfrAmount);
                            }";
                    }

                    // Closes OnFocusChanged; it must come after the optional GstField part so that
                    // part stays inside the function body.
                    jsCode += @"
                        }";

                    // Registered under "GST", the key this whole section is guarded by, so the
                    // OnChanged block below is also written only once per page.
                    Page.ClientScript.RegisterClientScriptBlock(
                        this.GetType(), "GST",
                        "<script language=javascript>\n" + jsCode + "\n</script>");
                }

                // Set GST onchange field
                if (!string.IsNullOrEmpty(fieldString))
                {
                    // OnChanged handles a change of the option field itself, starting from the GST
                    // and receipt amounts already shown in that row.
                    string jsCode = @"
                        function OnChanged(sender)
                        {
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

                            var option = sender.value;
                            var gst = $('#' + GetId(sender, 'GST_AMOUNT')).val();
                            var RECEIPT_AMOUNT = $('#' + GetId(sender, 'RECEIPT_AMOUNT')).val();
                        ";

                    // Without a formula, the GST amount already in the field is kept and only the
                    // before-GST amount is recomputed.
                    if (!string.IsNullOrEmpty(formula))
                    {
                        jsCode += @"
                            gst = " + formula + ";";
                    }

                    // GstField must contain a comma, since Split(',')[1] is read here. Y fills and
                    // locks both fields, N zeroes and locks them, M fills them and leaves them
                    // editable for manual change.
                    jsCode += @"
                            var bfrAmount = RECEIPT_AMOUNT - gst;
                            var varControl1 = $('#' + GetId(sender, 'GST_AMOUNT'));
                            var varControl2 = $('#' + GetId(sender, '" + fieldString.Split(',')[1] + @"'));

                            if (option == 'Y')
                            {
                                varControl1.val(gst);
                                varControl2.val(bfrAmount);
                                varControl1.attr('readonly', 'readonly');
                                varControl2.attr('readonly', 'readonly');
                            }
                            else if (option == 'N')
                            {
                                varControl1.val(0);
                                varControl2.val(0);
                                varControl1.attr('readonly', 'readonly');
                                varControl2.attr('readonly', 'readonly');
                            }
                            else if (option == 'M')
                            {
                                varControl1.val(gst);
                                varControl2.val(bfrAmount);
                                varControl1.removeAttr('readonly');
                                varControl2.removeAttr('readonly');
                            }
                        }";

                    Page.ClientScript.RegisterClientScriptBlock(
                        this.GetType(), "GSTFLD",
                        "<script language=javascript>\n" + jsCode + "\n</script>");
                }
            }

            // Set currency code onchange event
            if (!Page.ClientScript.IsClientScriptBlockRegistered("ExgRateControl"))
            {
                // OnCurrencyChange and OnMedicalDateChange both ask CheckCurrencyCode for the
                // row's rate using the receipt date; the date handler skips the call when the rate
                // id or currency is blank. SetMedicalDateEvent binds blur and change on the date's
                // _txt box and uses e.handled to act once per event, refreshing the rate and then
                // the GST through OnFocusChanged, with errors swallowed when that function is
                // absent.
                string js = @"
                    function OnCurrencyChange(sender)
                    {
                        var id = GetId(sender, 'EXCHANGE_RATE');
                        var receiptDate = $('#' + GetId(sender, 'MEDICAL_DATE') + '_txt').val();

                        PageMethods.CheckCurrencyCode(sender.value, id, receiptDate, Currency_CallBack, CallFailed);
                    }

                    function SetMedicalDateEvent(sender)
                    {
                        var id = sender.id + '_txt';
     
                        $('#' + id).on('blur change', function(e)
                        {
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

                    function OnMedicalDateChange(sender)
                    {
                        var id = GetId(sender, 'EXCHANGE_RATE');
                        var currency = $('#' + GetId(sender, 'CURRENCY_CODE')).val();

                        if(id != null && id != '' && currency != null && currency != '')
                            PageMethods.CheckCurrencyCode(currency, id, sender.value, Currency_CallBack, CallFailed);
                    }

                    function Currency_CallBack(response)
                    {
                        if (response)
                        {
                            var results = response.split('@');
                            var id = results[0].toString();

                            if (id.length > 0)
                            {
                                var control = $('#' + id);

                                if (control != null)
                                {
                                    var num = parseFloat(results[1]);
                                    var value = num.toFixed(" + (ClaimToken.ExgRateDecimalPoint > 0 ? ClaimToken.ExgRateDecimalPoint : 7).ToString() + @");
                                    control.val(value);
                                }
                            }
                        }
                    }
                 ";

                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), "ExgRateControl",
                    "<script language=javascript>\n" + js + "\n</script>");
            }

            // Set tokenInput js and css reference
            if (!Page.ClientScript.IsClientScriptBlockRegistered("jQueryTokenInput"))
            {
                // The tokenInput script and stylesheet go out as one block; ResolveClientUrl turns
                // the "~" paths into URLs relative to the current page.
                string token = "<script type='text/javascript' src='" + ResolveClientUrl("~/js/jTokenInput/jquery.tokeninput.js") + "'></script>" +
                    "<link rel='stylesheet' href='" + ResolveClientUrl("~/js/jTokenInput/css/token-input.css") + "' /> ";

                Page.ClientScript.RegisterClientScriptBlock(
                    GetType(), "jQueryTokenInput", token);
            }
        }

        /// <summary>
        /// Runs after base.OnLoad and copies the sign-in location into the credential on every
        /// load, so handlers created afterwards see the current location.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Credential.Location = SignInToken.Location;
        }

        /// <summary>
        /// Index positions into a grid row's DataKeys values; Control (0) is the approval flag that
        /// SetRowStatus reads.
        /// </summary>
        protected struct Column
        {
            public const int Control = 0;
            public const int TransNo = 3;
            public const int RequestId = 4;
            public const int EmpNo = 5;
        }
        /// <summary>
        /// Asks for joined employees only, returning just number, name and alias, and materialises
        /// the result with ToList so the query runs once.
        /// </summary>
        public IEnumerable<EmpEntity> GetEmps()
        {
            EmpParam param = new EmpParam { Field = EmpParam.Fields.Joined };
            param.Column.CustomField = "EMP_NO, EMP_NAME, EMP_ALIAS";
            var result = (new EmpHandler(Credential)).GetEntities(param).ToList();
            return result;
        }
        /// <summary>
        /// Builds a DbToken from the sign-in DbType and Company plus application settings, then
        /// opens DbConn with it; it always returns true, and failures surface as exceptions from
        /// the settings reads or OpenConnection.
        /// </summary>
        protected bool OpenDb()
        {
            // initialize DB connect
            DbToken dbToken = new DbToken();
            string dbType = SignInToken.DbType;
            string db = SignInToken.Company;
            // Default user and password pair, replaced below by the access file and then by
            // explicit settings.
            string[] dbAccess = new[] { "<db-user>", "<db-password>" };

            // The pair is read from the access file only for SQL, and only when both the file path
            // and user settings are present.
            if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null && dbType == "SQL")
            {
                AccessUtil accUtil = new AccessUtil();
                dbAccess = accUtil.GetAccess(ConfigurationManager.AppSettings["DBUserFilePath"], ConfigurationManager.AppSettings["DBUser"]);
            }

            string dbRoot;

            // DbSource is 1 for SQL, 2 for ADSOLEDB and 3 for ADS. ParamSyntax is "@" for SQL and
            // ":" for ADS, while ADSOLEDB leaves it unchanged. Any other DbType leaves the server,
            // database and user unset.
            switch (dbType)
            {
                case "SQL":
                    dbToken.Server = ConfigurationManager.AppSettings["SqlServer"].Trim();
                    dbToken.Database = db;
                    dbToken.User = dbAccess[0];
                    dbToken.Id = dbAccess[1];

                    // Explicit SqlUser and SqlPassword settings take precedence over the pair from
                    // the access file.
                    if (ConfigurationManager.AppSettings["SqlUser"] != null)
                        dbToken.User = ConfigurationManager.AppSettings["SqlUser"];
                    if (ConfigurationManager.AppSettings["SqlPassword"] != null)
                        dbToken.Id = ConfigurationManager.AppSettings["SqlPassword"];

                    dbToken.ParamSyntax = "@";
                    dbToken.DbSource = 1;
                    break;

                case "ADSOLEDB":
                    dbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim();
                    // A per-company "<company>-AdvDBRoot" setting overrides the shared AdvDBRoot;
                    // root "D:\Data" with company "C01" gives "D:\Data\Company\C01\C01.add".
                    dbToken.Database = (ConfigurationManager.AppSettings[db + "-AdvDBRoot"] ?? ConfigurationManager.AppSettings["AdvDBRoot"]).Trim() + @"\Company\" + db + @"\" + db + ".add";
                    dbToken.User = dbAccess[0];
                    dbToken.Id = dbAccess[1];
                    dbToken.DbSource = 2;
                    break;

                case "ADS":
                    // Same root rule as the ADSOLEDB case, written as a conditional instead of a
                    // null-coalescing operator.
                    dbRoot = ConfigurationManager.AppSettings[db + "-AdvDBRoot"] != null
                        ? ConfigurationManager.AppSettings[db + "-AdvDBRoot"].Trim()
                        : ConfigurationManager.AppSettings["AdvDBRoot"].Trim();

                    dbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim();
                    dbToken.Database = dbRoot + @"\Company\" + db + @"\" + db + ".add";
                    dbToken.User = dbAccess[0];
                    dbToken.Id = dbAccess[1];

                    dbToken.ParamSyntax = ":";
                    dbToken.DbSource = 3;
                    break;
            }

            // Uses LogFilePath only when the key exists and is non-empty; otherwise it logs to
            // Log\Log.txt under the application root.
            dbToken.DebugFilePath = ConfigurationManager.AppSettings.AllKeys.Contains("LogFilePath") && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["LogFilePath"])
                ? ConfigurationManager.AppSettings["LogFilePath"].Trim() : HttpContext.Current.Server.MapPath(@"~\Log\Log.txt");

            // An existing DbConnect is reused, so calling OpenDb again opens the new token on the
            // same object without closing it first.
            if (DbConn == null) DbConn = new DbConnect();

            DbConn.OpenConnection(dbToken);
            DbToken = dbToken;

            return true;
        }

        /// <summary>
        /// The null check lets CloseDb run before OpenDb or twice in a row without calling
        /// CloseConnection on nothing; clearing the field makes the next OpenDb create a fresh
        /// DbConnect.
        /// </summary>
        protected void CloseDb()
        {
            if (DbConn != null) DbConn.CloseConnection();
            DbConn = null;
        }

        /// <summary>
        /// Chooses the adapter from dbconn.DbSource, lists the columns of obj's type minus the
        /// excluded names, loads the data for sql and returns the default view of the first table
        /// through dv.
        /// </summary>
        public void InitializeDataAdapter(ref DbConnect dbconn, ref IAdapter dataAdapter, ref DataView dv, string[] primaryColumns, string tableName,
            object obj, string sql, params object[] objExcludeColumn)
        {
            // For a DbSource other than 1 or 3, the dataAdapter passed by the caller is used
            // unchanged.
            SwitchDbType(ref dbconn, ref dataAdapter, dbconn.DbSource);

            TableInfo tableInfo = new TableInfo
            {
                TableName = tableName,
                PrimaryColumns = primaryColumns
            };

            List<string> columns = new List<string>(AppUtil.GetColumns(obj.GetType()).ToArray());

            // Exclusions are compared as trimmed strings; List.Remove drops only the first match
            // and ignores names that are not present.
            if (objExcludeColumn != null && objExcludeColumn.Length > 0)
            {
                foreach (object o in objExcludeColumn)
                    columns.Remove(o.ToTrim());
            }

            tableInfo.Columns = columns.ToArray();

            dataAdapter.SetAdapter(sql, tableInfo);
            dv = dataAdapter.DS.Tables[0].DefaultView;
        }

        /// <summary>
        /// Only 1 (SQL) and 3 (ADS) create an adapter on the open connection; any other value
        /// leaves adp as it was.
        /// </summary>
        public static void SwitchDbType(ref DbConnect dbconn, ref IAdapter adp, int iDbSource)
        {
            switch (iDbSource)
            {
                case 1: adp = new SqlAdapter(dbconn.dbConn); break;
                case 3: adp = new AdsAdapter(dbconn.dbConn); break;
            }
        }

        /// <summary>
        /// The list is cleared first, so a null or empty table leaves it empty; with isJoin the
        /// text combines code and description using the sign-in DdlCodeLayout, and values are
        /// always the trimmed code.
        /// </summary>
        protected void BindDdl(DropDownList ddl, DataTable dt, bool isJoin = false, string valueField = "CODE", string textField = "DESC")
        {
            ddl.Items.Clear();

            if (dt == null || dt.Rows.Count == 0) return;

            foreach (DataRow dr in dt.Rows)
                ddl.Items.Add(isJoin
                    ? new ListItem(Web.Core.Utils.WebUtil.GetDdlText(dr[valueField].ToTrim(), dr[textField].ToTrim(), SignInToken.DdlCodeLayout), dr[valueField].ToTrim())
                    : new ListItem(dr[textField].ToTrim(), dr[valueField].ToTrim()));
        }

        /// <summary>
        /// Same rules as the DropDownList overload, but adds LstItem entries to a plain list in one
        /// AddRange.
        /// </summary>
        protected void BindDdl(List<LstItem> ddl, DataTable dt, bool isJoin = false, string valueField = "CODE", string textField = "DESC")
        {
            ddl.Clear();

            if (dt == null || dt.Rows.Count == 0) return;

            ddl.AddRange(dt.Rows.Cast<DataRow>().Select(dr => new LstItem
            {
                Text = isJoin
                    ? Web.Core.Utils.WebUtil.GetDdlText(dr[valueField].ToTrim(), dr[textField].ToTrim(), SignInToken.DdlCodeLayout)
                    : dr[textField].ToTrim(),
                Value = dr[valueField].ToTrim()
            }));
        }

        /// <summary>
        /// Same rules as the DropDownList overload, applied to a UiMultiSelect.
        /// </summary>
        protected void BindDdl(UiMultiSelect ddl, DataTable dt, bool isJoin = false, string valueField = "CODE", string textField = "DESC")
        {
            ddl.Items.Clear();

            if (dt == null || dt.Rows.Count == 0) return;

            foreach (DataRow dr in dt.Rows)
                ddl.Items.Add(isJoin
                    ? new ListItem(Web.Core.Utils.WebUtil.GetDdlText(dr[valueField].ToTrim(), dr[textField].ToTrim(), SignInToken.DdlCodeLayout), dr[valueField].ToTrim())
                    : new ListItem(dr[textField].ToTrim(), dr[valueField].ToTrim()));
        }

        /// <summary>
        /// Each key becomes the item value and each dictionary value its text, in the dictionary's
        /// enumeration order; there is no empty check, so an empty dictionary leaves a cleared
        /// list.
        /// </summary>
        protected void BindDdl(DropDownList ddl, Dictionary<string, string> dts, bool isJoin = false)
        {
            ddl.Items.Clear();

            foreach (KeyValuePair<string, string> s in dts)
                ddl.Items.Add(isJoin
                    ? new ListItem(Lorrerex.Solution.Claim.Web.Core.Utils.WebUtil.GetDdlText(s.Key, s.Value, SignInToken.DdlCodeLayout), s.Key)
                    : new ListItem(s.Value, s.Key));
        }

        /// <summary>
        /// Same as the DropDownList dictionary overload, applied to a UiMultiSelect.
        /// </summary>
        protected void BindDdl(UiMultiSelect ddl, Dictionary<string, string> dts, bool isJoin = false)
        {
            ddl.Items.Clear();

            foreach (KeyValuePair<string, string> s in dts)
                ddl.Items.Add(isJoin
                    ? new ListItem(Lorrerex.Solution.Claim.Web.Core.Utils.WebUtil.GetDdlText(s.Key, s.Value, SignInToken.DdlCodeLayout), s.Key)
                    : new ListItem(s.Value, s.Key));
        }

        /// <summary>
        /// Colours each grid row from its DataKeys: index 0 is the approval flag and index 1 the
        /// request id, so the grid's DataKeyNames must list them in that order.
        /// </summary>
        protected void SetRowStatus(GridView gv, bool onlyApprove = false)
        {
            if (gv.Rows.Count > 0)
            {
                for (int i = 0; i < gv.Rows.Count; i++)
                {
                    string IS_APPROVED = gv.DataKeys[i].Values[Column.Control].ToTrim();
                    string REQUEST_ID = gv.DataKeys[i].Values[1].ToTrim();

                    // With onlyApprove a blank flag counts as approved. Otherwise a blank flag
                    // gives one colour when a request id is present and another when it is absent;
                    // "TRUE" and "FALSE" are matched without regard to case.
                    if (IS_APPROVED.EqualsIngoreCase("TRUE") || (onlyApprove && string.IsNullOrEmpty(IS_APPROVED)))
                        gv.Rows[i].BackColor = System.Drawing.Color.FromName("#fff380");
                    else if (IS_APPROVED.EqualsIngoreCase("FALSE"))
                        gv.Rows[i].BackColor = System.Drawing.Color.FromName("#f778a1");
                    else
                        gv.Rows[i].BackColor = System.Drawing.Color.FromName(!string.IsNullOrEmpty(REQUEST_ID) ? "#ffffff" : "#ccfb5d");

                    // When withdrawing pending claims is enabled, a non-blank STATUS_CODE key
                    // overrides every earlier colour, so STATUS_CODE must also be among the
                    // DataKeyNames.
                    if (ClaimToken.EnableWithdrawPendingClaim && !string.IsNullOrEmpty(gv.DataKeys[i].Values["STATUS_CODE"].ToTrim()))
                    {
                        gv.Rows[i].BackColor = System.Drawing.Color.FromName("#db33ff");
                    }
                }
            }
        }

        /// <summary>
        /// Loads travel settings for one claim code in index order and caches them only when rows
        /// come back; otherwise the ViewState key is left as it was.
        /// </summary>
        protected void StoreTravelExpenseSettingsIntoViewState(string vsTravelExpenseSetting, string category)
        {
            TravelSettingParam param = new TravelSettingParam
            {
                Query = { ClaimCode = category },
                OrderBy = TravelSettingParam.OrderBys.Index,
                Child = new ChildItem()
            };

            DataTable dt = (new TravelSettingHandler(Credential)).Get(param);

            if (dt != null && dt.Rows.Count > 0)
                ViewState.Add(vsTravelExpenseSetting, dt);
        }

        /// <summary>
        /// The first call for a key reads all travel expense settings through CodeManager and
        /// stores them; later calls in the same view state return the cached table, even one stored
        /// by StoreTravelExpenseSettingsIntoViewState.
        /// </summary>
        protected DataTable GetTravelSetting(string vsTravelExpenseSetting)
        {
            if (ViewState[vsTravelExpenseSetting] != null)
                return (DataTable)ViewState[vsTravelExpenseSetting];
            else
            {
                DataTable dt = (new CodeManager(Credential)).GetTravelExpenseSetting();
                ViewState.Add(vsTravelExpenseSetting, dt);
                return dt;
            }
        }

        /// <summary>
        /// Replaces the cached table with a copy holding only predefined rows, sorted by sort
        /// number, sub-claim and id, so later reads of that key see the filtered table; it returns
        /// null when nothing is cached.
        /// </summary>
        protected DataTable GetTravelExpenseSettingTable(string vsTravelExpenseSetting)
        {
            if (ViewState[vsTravelExpenseSetting] != null)
            {
                DataView dv = new DataView((DataTable)ViewState[vsTravelExpenseSetting])
                {
                    RowFilter = "IS_PREDEFINED=true",
                    Sort = "SORT_NO,SUB_CLAIM,ID"
                };
                ViewState[vsTravelExpenseSetting] = dv.ToTable();
                return (DataTable)ViewState[vsTravelExpenseSetting];
            }
            else return null;
        }

        /// <summary>
        /// Gives the same sort as GetTravelExpenseSettingTable without filtering and without
        /// overwriting the cache, so the full cached rows remain available.
        /// </summary>
        protected DataTable GetOriginExpSettingTable(string vsTravelExpenseSetting)
        {
            if (ViewState[vsTravelExpenseSetting] != null)
            {
                DataView dv = new DataView((DataTable)ViewState[vsTravelExpenseSetting])
                {
                    Sort = "SORT_NO,SUB_CLAIM,ID"
                };
                return dv.ToTable();
            }
            return null;
        }

        /// <summary>
        /// Uses its own "VsTemp" cache key and returns the first row's code, or an empty string
        /// when there are no settings.
        /// </summary>
        protected string GetTravelCode()
        {
            DataTable dt = GetTravelSetting("VsTemp");

            if (dt != null && dt.Rows.Count > 0) return dt.Rows[0]["CODE"].ToTrim();

            return string.Empty;
        }

        /// <summary>
        /// Reads only from ViewState: a travelType of "IsTravelRequest" picks the request-form row,
        /// and any other value picks the expense-form row. It returns the first match's trimmed
        /// field, or an empty string when the key or row is missing.
        /// </summary>
        protected string GetTravelSettingValue(string viewStateName, string fieldName, string travelType)
        {
            if (ViewState[viewStateName] != null)
            {
                DataTable dt = (DataTable)ViewState[viewStateName];

                DataView dv = new DataView(dt)
                {
                    RowFilter = travelType == "IsTravelRequest" ? "IS_REQUEST_FORM=1" : "IS_REQUEST_EXP_FORM=1"
                };

                if (dv.Count > 0) return dv[0][fieldName].ToString().Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Caches the category list under viewStateName only when rows come back, so an empty
        /// result leaves any earlier cached table in place.
        /// </summary>
        protected void GetCode(string viewStateName, string category, string claimCode)
        {
            DropDownListManager listManager = new DropDownListManager(Credential, ClaimToken);

            DataTable dt = listManager.GetCategory(category, claimCode);

            if (dt != null && dt.Rows.Count > 0)
            {
                ViewState.Add(viewStateName, dt);
            }
        }

        /// <summary>
        /// Creates a mail template for a claim code whose name is the description plus " TEMPLATE",
        /// for example "Medical TEMPLATE", linked to the first MAILHEADER entry's code, or to no
        /// link when there is none.
        /// </summary>
        protected void PopulateMailTemplate(Page page, string claimCode, string description)
        {
            TemplateManager templateManager = new TemplateManager(Credential, ClaimToken);
            DropDownListManager dropManager = new DropDownListManager(Credential, ClaimToken);
            int? linkid = null;

            DataTable tempHeader = dropManager.Get("MAILHEADER").ToTable().Trim();

            if (tempHeader != null && tempHeader.Rows.Count > 0)
            {
                linkid = tempHeader.Rows[0]["CODE"].ToInt();
            }

            //create the template
            MailTemplateEntity template = new MailTemplateEntity
            {
                LinkId = linkid,
                ClaimCode = claimCode,
                Name = description + " TEMPLATE"
            };

            // The claim's template columns come from the XML template folder and are passed with
            // the new entity to InsertTemplate.
            DataSet result = templateManager.GetTemplateByClaimCode(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath), claimCode);
            MailManager mailManager = new MailManager(Credential);
            mailManager.InsertTemplate(template, result);
        }

        /// <summary>
        /// Reindexes the template ids only when the first Template node lacks an Id attribute, then
        /// always writes the document back to the same file.
        /// </summary>
        protected void InitTemplateIdAttribute(string file)
        {
            string fileFullPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + file);
            XmlDocument doc = XmlUtil.GetXmlDoc(fileFullPath);
            XmlNodeList list = doc.SelectSingleNode("Templates").ChildNodes;

            XmlNode cmdTemplate = doc.SelectSingleNode("Templates/Template");
            if (cmdTemplate != null && cmdTemplate.Attributes["Id"] == null)
            {
                TemplateUtil.ReIndexId(list);
            }

            doc.Save(fileFullPath);
        }

        /// <summary>
        /// Adds to the given template file every default template whose UseField it lacks, removes
        /// amount fields from travel request templates, then reindexes ids and saves the file in
        /// place.
        /// </summary>
        protected void AddDefaultColumns(string file)
        {
            #region Settings

            string defaultPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + "DefaultTemplate.xml");

            XmlDocument docDefault = XmlUtil.GetXmlDoc(defaultPath);
            DataTable dtDefault = XmlUtil.GetXmlMenuTable(defaultPath);

            string currentPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + file);

            XmlDocument doc = XmlUtil.GetXmlDoc(currentPath);
            DataTable dt = XmlUtil.GetXmlMenuTable(currentPath);

            XmlNodeList list = doc.SelectSingleNode("Templates").ChildNodes;

            // The travel-request check below compares against this key built from the file name
            // without its extension.
            string fileKey = TemplateUtil.GetUniqueKey(Path.GetFileNameWithoutExtension(file));

            #endregion

            foreach (DataRow dr in dtDefault.Rows)
            {
                string id = dr["Id"].ToTrim();
                string key = dr["UseField"].ToTrimUp();

                XmlNode cmd = docDefault.SelectSingleNode("Templates/Template[@Id='" + id + "']");

                // A default entry counts as present when the current file has any template with
                // the same UseField, compared after trimming and upper-casing the default key.
                DataView dv = new DataView(dt) { RowFilter = "UseField='" + key + "'" };

                if (dv.Count == 0 && cmd != null)
                {
                    // ImportNode with deep copy is required because a node from
                    // DefaultTemplate.xml cannot be appended to a different document directly.
                    XmlNode newNode = doc.ImportNode(cmd, true);

                    doc.DocumentElement.AppendChild(newNode);
                }

                // Remove the amount fields from travel request templates
                if (ClaimToken.EnableTravelRequest && fileKey.Contain("travel_req"))
                {
                    // The removal runs while looping over default rows whose key is CLAIM_AMOUNT
                    // or EMPLOYEE_AMOUNT, so a node imported just above for that key is removed
                    // again.
                    switch (key)
                    {
                        case "CLAIM_AMOUNT":
                        case "EMPLOYEE_AMOUNT":
                            XmlNode cmdRemove = doc.SelectSingleNode("Templates/Template/UseField[text()='" + key + "']").ParentNode;

                            if (cmdRemove != null)
                                doc.DocumentElement.RemoveChild(cmdRemove);
                            break;
                    }
                }
            }

            // list is the live child list of Templates, so the reindex covers appended nodes and
            // skips removed ones.
            TemplateUtil.ReIndexId(list);
            doc.Save(currentPath);
        }

        public List<MapFieldItem> GetGrouping(string page)
        {
            // Delegates to the cached Handler for the "Claim" module and the given page, passing
            // the session claim token and true.
            return Handler.GetGrouping(ClaimToken, "Claim", page, true);
        }

        public string PreviewEmpName(string no, string name, string alias)
        {
            // Delegates to the cached Handler, which builds the employee name shown for the given
            // number, name and alias.
            return Handler.PreviewEmpName(no, name, alias);
        }
    }
}
