/*
 * Provides the base page for the Claim module on top of the shared web base page. At init it tags
 * the sign-in token with the "Claim" module and may take the role from the request. At prerender
 * it fills missing travel codes in the session ClaimToken and registers client script blocks for
 * sub-claims, GST, exchange rates and token input; each block is emitted only if its key is not
 * yet registered. Derived pages call OpenDb before data work and CloseDb afterwards, and use the
 * helpers to build adapters, bind lists, colour grid rows, cache travel settings in ViewState and
 * maintain template XML files.
 */
#region

using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc;
using System.Collections.Generic;
using Lorrerex.Data.Utils;
using Lorrerex.Solution.Web.Base;

#endregion

namespace Lorrerex.Solution.Claim.Web.Base.Core
{
    /// <summary>
    /// Inherits SignInToken, Credential and RequestKeys from the shared base page; every member
    /// below relies on them being set by the base lifecycle.
    /// </summary>
    public class BasePage : Lorrerex.Solution.Web.Base.BasePage
    {
        #region Variable Declaration

        /// <summary>
        /// Holds the settings of the last successful OpenDb call; it is assigned only after the
        /// connection has been opened.
        /// </summary>
        protected DbToken DbToken;
        /// <summary>
        /// Created by OpenDb on first use and set back to null by CloseDb, so the next OpenDb
        /// builds a fresh DbConnect.
        /// </summary>
        protected DbConnect DbConn;
        /// <summary>
        /// Backing field for Handler, filled on first access and then kept for the life of this
        /// page instance.
        /// </summary>
        private BaseHandler _handler;

        #endregion Variable Declaration

        #region Instance

        /// <summary>
        /// Keeps the claim token in session under "ClaimToken", so every page of the same session
        /// shares one instance; the getter returns null when nothing is stored.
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
        /// Built once per page with the Credential and ClaimToken current at first access; it keeps
        /// that token even if ClaimToken is replaced later in the request.
        /// </summary>
        protected BaseHandler Handler => _handler ?? (_handler = new BaseHandler(Credential, ClaimToken));

        /// <summary>
        /// Reads straight from Credential, so it reflects any role override applied in OnInit.
        /// </summary>
        protected string Role => Credential.Role;


        #endregion Instance

        /// <summary>
        /// The module is set before base.OnInit so the base initialisation already sees "Claim";
        /// the role override runs afterwards so it replaces whatever role the base left in
        /// Credential.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (SignInToken != null)
            {
                SignInToken.Module = "Claim";
            }

            base.OnInit(e);

            if (Context != null && SignInToken != null)
            {
                if (RequestKeys.ContainsKey("role"))
                {
                    // Applied only when the request carries a "role" key; the value is trimmed, so
                    // " MGR " becomes "MGR".
                    Credential.Role = RequestKeys["role"].Trim();
                }
            }
        }

        /// <summary>
        /// Runs after the page's own event handling, so script blocks are built from the final
        /// ClaimToken settings of this request.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The lookup runs only when travel requests are enabled and one of the two codes is
            // still empty; found codes are written into the session token, so later requests skip
            // the query.
            if (ClaimToken.EnableTravelRequest)
            {
                if (string.IsNullOrEmpty(ClaimToken.TravelRequestCode) || string.IsNullOrEmpty(ClaimToken.TravelExpenseCode))
                {
                    // Uses the "VsTravelSetting" ViewState entry; GetTravelSetting loads it from
                    // CodeManager on the first call and reuses it on postbacks.
                    var dt = GetTravelSetting("VsTravelSetting");

                    if (string.IsNullOrEmpty(ClaimToken.TravelRequestCode))
                    {
                        // The first row flagged as the request form supplies the code; if no row
                        // matches, the code stays empty and the lookup is repeated on the next
                        // prerender.
                        var dv = new DataView(dt) { RowFilter = "IS_REQUEST_FORM = 1" };
                        if (dv.Count > 0)
                        {
                            ClaimToken.TravelRequestCode = dv[0].Row["CODE"].ToTrim();
                        }
                    }

                    if (string.IsNullOrEmpty(ClaimToken.TravelExpenseCode))
                    {
                        // The expense form row supplies both the code and the template file name,
                        // so the two session values are always set together.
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

            // CallFailed is the error handler passed to every PageMethods call in the blocks
            // below, so this block must exist whenever those scripts run; it shows the server
            // message in an alert.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("CallbackFailed"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "CallbackFailed",
                    "<script language=javascript>\n" + "function CallFailed(res, destCtrl) { alert(res.get_message()); }\n" +
                    "</script>");
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("CheckSubClaim"))
            {
                // publicMethods is the base type of the runtime page class; the sub-claim block is
                // emitted only when that type exists.
                var publicMethods = GetType().BaseType;

                if (publicMethods != null)
                {
                    // Missing request keys become empty strings, and both values are
                    // JavaScript-string-encoded before being placed inside single-quoted literals
                    // in the script.
                    var tempEmpNo = HttpUtility.JavaScriptStringEncode(RequestKeys["empno"] ?? "");
                    var tempClaimCode = HttpUtility.JavaScriptStringEncode(RequestKeys["claimcode"] ?? "");

                    // Builds the sub-claim script. OnChangeValue stores the chosen sub-claim in a
                    // hidden field, then asks the server through CheckSubClaim which fields to
                    // lock or unlock and through GetGlAccountCode for the row's ACCOUNT_CODE. The
                    // default-amount call is written into the script only when
                    // EnableSubClaimDefaultValue is on, and the sub-code one only when
                    // EnableSubCodeDefaultValue is on. The other On* handlers just copy values
                    // into hidden fields for the postback.
                    var builder = $@"
                    function OnChangeValue(sender)
                    {{
                        var id = $(sender).attr('id');
                        $('#body_hidSubClaim').val(sender.value);
                        PageMethods.CheckSubClaim(sender.value,'{tempClaimCode}', id, SubClaim_CallBack, CallFailed);

                        var acid = GetId(sender, 'ACCOUNT_CODE');
                        PageMethods.GetGlAccountCode(sender.value,'{tempClaimCode}','{tempEmpNo}', acid, GlAccount_CallBack, CallFailed);{(ClaimToken.EnableSubClaimDefaultValue ? @"
                        var id = GetId(sender, 'RECEIPT_AMOUNT');
                        PageMethods.GetSubClaimDefaultValue(sender.value,'" + tempClaimCode + @"', id, DefaultValue_CallBack, CallFailed);" : "")}
                    }}

                    function OnCodeChange(sender, i)
                    {{
                        var id = GetId(sender, 'RECEIPT_AMOUNT');{(ClaimToken.EnableSubCodeDefaultValue ? @"
                        PageMethods.GetSubCodeDefaultValue(sender.value,'" + tempClaimCode + @"', id, DefaultValue_CallBack, CallFailed);" : "")}
                    }}

                    function OnSubCategoryChange(sender, i)
                    {{
                        $('#body_hidSubCategoryCode').val(sender.value);
                        $('#body_hidSubClaim').val(i.value);
                    }}

                    function OnParentChildChange(sender, i)
                    {{
                        $('#body_hidParentChildCode').val(sender.value + ',' + i);
                    }}

                    function OnDropDownChange(sender, i)
                    {{
                        $('#body_hidDropDownCode').val(sender.value + ',' + i);
                    }}

                    function SubClaim_CallBack(response)
                    {{
                        if (response)
                        {{
                            var varValue = response;
                            if (varValue.indexOf('|') > 0)
                            {{
                                var results = response.split('|')[0];
                                if (results != null)
                                {{
                                    var filterDisable = results.split('@');
                                    for (i = 0; i < filterDisable.length; i++)
                                    {{
                                        if (filterDisable[i].toString() == null || filterDisable[i].toString() == '')
                                            continue;

                                        var varControl = $('#' + filterDisable[i].toString().trim());
                                        if (varControl != null)
                                        {{
                                            if (filterDisable[i].toString().indexOf('EXCHANGE_RATE') > -1)
                                                varControl.val('{AppUtil.ReturnDecimal(0, ClaimToken.ExgRateDecimalPoint)}');
                                            else if (filterDisable[i].toString().indexOf('TIME') > -1)
                                                varControl.val('00:00');
                                            else if (filterDisable[i].toString().indexOf('CURRENCY') > -1)
                                                varControl.val('0.00');
                                            else
                                                varControl.val('');

                                            if (filterDisable[i].toString().indexOf('DATE') > -1)
                                            {{
                                                varControl.val(null);
                                                $('#' + filterDisable[i].toString().trim() + '_txt').attr('disabled' , true);
                                            }}

                                            varControl.attr('disabled' , true);
                                            varControl.attr('style', 'background-color:LightGrey');

                                        }}
                                    }}
                                }}

                                var results2 = response.split('|')[1];
                                if (results2 != null)
                                {{
                                    var varFilter = results2.split('!');
                                    for (y = 0; y < varFilter.length; y++)
                                    {{
                                        if (varFilter[y].toString() == null || varFilter[y].toString() == '')
                                            continue;

                                        var varControl = $('#' + varFilter[y].toString().trim());
                                        if (varControl != null)
                                        {{
                                            if (varFilter[y].toString().indexOf('EXCHANGE_RATE') > -1)
                                                varControl.val('{AppUtil.ReturnDecimal(0, ClaimToken.ExgRateDecimalPoint)}');
                                            else if (varFilter[y].toString().indexOf('TIME') > -1)
                                                varControl.val('00:00');
                                            else if (varFilter[y].toString().indexOf('CURRENCY') > -1)
                                                varControl.val('0.00');
                                            else
                                                varControl.val('');

                                            if (varFilter[y].toString().indexOf('DATE') > -1)
                                            {{
                                                varControl.val(new Date());
                                                $('#' + varFilter[y].toString().trim() + '_txt').attr('disabled' , false);
                                            }}

                                            varControl.attr('disabled' , false);
                                            varControl.attr('style', '');
                                        }}
                                    }}
                                }}
                            }}
                            else
                            {{
                                var results = response.split('@');
                                if (results != null)
                                {{
                                    for (y = 0; y < results.length; y++)
                                    {{
                                        if (results[y].toString() == null || results[y].toString() == '')
                                            continue;

                                        var varControl = $('#' + results[y].toString().trim());
                                        if (varControl != null)
                                        {{
                                            if (results[y].toString().indexOf('TIME') > -1)
                                                varControl.val('00:00');
                                            else if (results[y].toString().indexOf('CURRENCY') > -1)
                                                varControl.val('0.00');
                                            else
                                                varControl.val('');

                                            if (results[y].toString().indexOf('DATE') > -1)
                                            {{
                                                varControl.val(new Date());
                                                $('#' + results[y].toString().trim() + '_txt').attr('disabled' , false);
                                            }}

                                            varControl.attr('disabled' , false);
                                        }}
                                    }}
                                }}
                            }}
                        }}
                        $('select[readonly] option').attr('disabled', true);
                        $('select option:selected').attr('disabled', false);
                    }}

                    function GlAccount_CallBack(response)
                    {{
                        if (response)
                        {{
                            var results = response.split('@');
                            var id = results[0].toString();

                            if (id.length > 0)
                            {{
                                var control = $('#' + id);

                                if (control != null)
                                {{
                                    control.val(results[1]);
                                    SetSelectedOptionAttribute(results[0], results[1], 'disabled', false);
                                }}
                            }}
                        }}
                    }}

                    function DefaultValue_CallBack(response)
                    {{
                        if (response)
                        {{
                            var results = response.split('@');

                            if(results != null)
                            {{
                                var varControl = $('#' + results[0].toString());

                                if(varControl != null)
                                {{
                                    varControl.val(results[1].toString());{(!string.IsNullOrEmpty(ClaimToken.GstFormula) ? @"
                                    OnFocusChanged(varControl[0]);" : "" )}
                                }}
                            }}
                        }}
                    }}
                ";
                    // SubClaim_CallBack expects "ids|ids": ids before '|' are split on '@',
                    // cleared and disabled; ids after it are split on '!', cleared and enabled.
                    // For example, "R_DATE@R_CURRENCY|R_TIME" empties R_DATE and disables its _txt
                    // box, sets R_CURRENCY to 0.00 and disables it, and sets R_TIME to 00:00 and
                    // enables it. A response without '|', or with '|' at index 0, is read as one
                    // '@' list whose fields are all reset and enabled. GlAccount_CallBack and
                    // DefaultValue_CallBack expect "id@value".
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "CheckSubClaim", "<script language=javascript>\n" +
                                                                                             builder + "\n" + "</script>");
                }
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("GST"))
            {
                // Turns the stored formula into a JavaScript expression: upper-casing makes field
                // names match the script variable RECEIPT_AMOUNT, and [GST] becomes the gstVal
                // variable. For example, "receipt_amount*[gst]/100" becomes "RECEIPT_AMOUNT*
                // gstVal/100".
                var gstValue = ClaimToken.GstFormula.ToTrim().ToUpper().Replace("[GST]", " gstVal");
                // GstField is read as "optionField,targetField": part 0 names the Y/N/M option
                // control and part 1 the control that receives the amount before GST.
                var gstField = ClaimToken.GstField;

                if (!string.IsNullOrEmpty(gstValue))
                {
                    // OnFocusChanged fetches the GST percent for the row's MEDICAL_DATE with a
                    // synchronous GET, keeping the Value of the last item returned, so the formula
                    // sees gstVal before it is evaluated. It strips everything but digits and dots
                    // from the receipt amount, so "1,080.00" becomes 1080, and writes the result
                    // into GST_AMOUNT.
                    var builder = $@"
                        function OnFocusChanged(sender)
                        {{
                            var rd = $('#' + GetId(sender, 'MEDICAL_DATE') + '_txt').val();
                            var gstVal = '';
                            $.ajax({{
                                type: 'GET',
                                url: 'GetGstPercent.aspx?datetime=' + rd,
                                async: false,
                                success: function (data) {{
                                    if (data != null) {{
			                        $.each(data, function (index, item) {{
				                        gstVal = this.Value;
			                        }});
			                    }} 
                                }}
                            }});

                            var RECEIPT_AMOUNT = Number(sender.value.replace(/[^0-9\.]+/g,''));
                            var gst = {gstValue};

                            var id = GetId(sender, 'GST_AMOUNT');
                            var varControl = $('#' + id);

                            if (varControl != null)
                                varControl.val(gst);";
                    // With an option field configured, Y and M put the receipt amount minus GST
                    // into the target field, while N zeroes both the GST and target fields.
                    if (!string.IsNullOrEmpty(gstField))
                    {
                        builder += @"
                            var bfrAmount = RECEIPT_AMOUNT - gst;
                            var option = $('#' + GetId(sender, '" + gstField.Split(',')[0] + @"')).val();
                            var varControl2 = $('#' + GetId(sender, '" + gstField.Split(',')[1] + @"'));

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
                    builder += @"
                        }";
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "GST", "<script language=javascript>\n" + builder + "\n" + "</script>");
                }


                // OnChanged handles the option control itself and needs GstField even when no
                // formula exists. Y fills and locks both fields, N zeroes and locks them, and M
                // fills them but leaves them editable for manual input.
                if (!string.IsNullOrEmpty(gstField))
                {
                    var builder = @"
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
                    // Without a formula, gst keeps the value already typed into GST_AMOUNT; with
                    // one, it is recomputed from the receipt amount and the fetched gstVal.
                    if (!string.IsNullOrEmpty(gstValue))
                    {
                        builder += @"
                            gst = " + gstValue + ";";
                    }
                    builder += @"
                            var bfrAmount = RECEIPT_AMOUNT - gst;
                            var varControl1 = $('#' + GetId(sender, 'GST_AMOUNT'));
                            var varControl2 = $('#' + GetId(sender, '" + gstField.Split(',')[1] + @"'));

                            if (option == 'Y')
                            {
                                varControl1.val(gst);
                                varControl2.val(bfrAmount);
                                varControl1.attr('disabled', 'disabled');
                                varControl2.attr('disabled', 'disabled');
                            }
                            else if (option == 'N')
                            {
                                varControl1.val(0);
                                varControl2.val(0);
                                varControl1.attr('disabled', 'disabled');
                                varControl2.attr('disabled', 'disabled');
                            }
                            else if (option == 'M')
                            {
                                varControl1.val(gst);
                                varControl2.val(bfrAmount);
                                varControl1.removeAttr('disabled');
                                varControl2.removeAttr('disabled');
                            }
                        }";

                    // Registered under its own key "GSTFLD", separate from the "GST" key checked
                    // above.
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "GSTFLD", "<script language=javascript>\n" + builder + "\n" + "</script>");
                }
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered("ExgRateControl"))
            {
                var popScript = $@"
                    function OnCurrencyChange(sender)
                    {{
                        var id = GetId(sender, 'EXCHANGE_RATE');
                        var receiptDate = $('#' + GetId(sender, 'MEDICAL_DATE') + '_txt').val();

                        PageMethods.CheckCurrencyCode(sender.value, id, receiptDate, Currency_CallBack, CallFailed);
                    }}

                    function SetMedicalDateEvent(sender)
                    {{
                        var id = sender.id + '_txt';

                        $('#' + id).on('blur change', function(e)
                        {{
                            if(e.handled !== true) // This will prevent event triggering more then once
                            {{
                                try {{ OnMedicalDateChange(this); }} catch {{ }}

                                try {{
                                    var raId = GetId(sender, 'RECEIPT_AMOUNT');
                                    var raCtrl = document.getElementById(raId);
                                    OnFocusChanged(raCtrl);
                                }} catch {{ }}

                                e.handled = true;
                            }}
                        }});
                    }}

                    function OnMedicalDateChange(sender)
                    {{
                        var id = GetId(sender, 'EXCHANGE_RATE');
                        var currency = $('#' + GetId(sender, 'CURRENCY_CODE')).val();

                        if(id != null && id != '' && currency != null && currency != '')
                            PageMethods.CheckCurrencyCode(currency, id, sender.value, Currency_CallBack, CallFailed);
                    }}

                    function Currency_CallBack(response)
                    {{
                        if (response)
                        {{
                            var results = response.split('@');
                            var id = results[0].toString();

                            if (id.length > 0)
                            {{
                                var control = $('#' + id);

                                if (control != null)
                                {{
                                    var num = parseFloat(results[1]);
                                    var value = num.toFixed({(ClaimToken.ExgRateDecimalPoint > 0 ? ClaimToken.ExgRateDecimalPoint : 7)});
                                    control.val(value);
                                }}
                            }}
                        }}
                    }}
                 ";
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "ExgRateControl",
                    "<script language=javascript>\n" + popScript + "\n" + "</script>");
            }

            // The script and stylesheet paths are resolved relative to the current page, so the
            // tags work from pages in any folder.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("jQueryTokenInput"))
            {
                var style = "<script type='text/javascript' src='" +
                            ResolveClientUrl("~/js/jTokenInput/jquery.tokeninput.js") + "'></script>";

                style += "<link rel='stylesheet' href='" +
                         ResolveClientUrl("~/js/jTokenInput/css/token-input.css") + "' /> ";
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "jQueryTokenInput", style);
            }
        }

        /// <summary>
        /// Location is copied after base.OnLoad, so it overwrites any value the base load set on
        /// Credential.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Credential.Location = SignInToken.Location;
        }

        /// <summary>
        /// Builds connection settings from SignInToken.DbType and Company plus app settings, then
        /// opens them on DbConn. Any failure inside OpenConnection is not caught here; the method
        /// returns true whenever it completes.
        /// </summary>
        protected bool OpenDb()
        {
            var tempDbToken = new DbToken();
            var dbtype = SignInToken.DbType;
            var company = SignInToken.Company;
            // Index 0 is used as the user and index 1 as the password in every branch below.
            var dbUser = new[] { "<DB_USER>", "<DB_PASSWORD>" };

            // The access file replaces the pair only for SQL databases and only when both
            // DBUserFilePath and DBUser are configured.
            if (ConfigurationManager.AppSettings["DBUserFilePath"] != null && ConfigurationManager.AppSettings["DBUser"] != null && dbtype == "SQL")
            {
                var accessUtil = new AccessUtil();
                dbUser = accessUtil.GetAccess(ConfigurationManager.AppSettings["DBUserFilePath"], ConfigurationManager.AppSettings["DBUser"]);
            }

            // A company-specific key wins over the shared one; for company "C01" the key
            // "C01-AdvDBRoot" is checked first, then "AdvDBRoot". It is read for every database
            // type, SQL included.
            var dbRoot = ConfigurationManager.AppSettings[company + "-AdvDBRoot"] != null ? ConfigurationManager.AppSettings[company + "-AdvDBRoot"].Trim() : ConfigurationManager.AppSettings["AdvDBRoot"].Trim();

            switch (dbtype)
            {
                // For company "C01" the database becomes "<root>\Company\C01\C01.add"; parameters
                // use ':' and DbSource 3 selects the AdsAdapter in SwitchDbType.
                case "ADS":
                    tempDbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim();
                    tempDbToken.Database = dbRoot + "\\Company\\" + company + "\\" + company + ".add";
                    tempDbToken.User = dbUser[0];
                    tempDbToken.Id = dbUser[1];
                    tempDbToken.ParamSyntax = ":";
                    tempDbToken.DbSource = 3;
                    break;

                // Same file path as ADS but DbSource 2 and no ParamSyntax; SwitchDbType has no
                // case for 2.
                case "ADSOLEDB":
                    tempDbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim();
                    tempDbToken.Database = dbRoot + "\\Company\\" + company + "\\" + company + ".add";
                    tempDbToken.User = dbUser[0];
                    tempDbToken.Id = dbUser[1];
                    tempDbToken.DbSource = 2;
                    break;

                // The database is named after the company, SqlUser and SqlPassword override the
                // pair when present, and parameters use '@'. Any other DbType leaves Server and
                // Database unset.
                case "SQL":
                    tempDbToken.Server = ConfigurationManager.AppSettings["SqlServer"].Trim();
                    tempDbToken.Database = company;
                    tempDbToken.User = dbUser[0];
                    tempDbToken.Id = dbUser[1];
                    if (ConfigurationManager.AppSettings["SqlUser"] != null) tempDbToken.User = ConfigurationManager.AppSettings["SqlUser"];
                    if (ConfigurationManager.AppSettings["SqlPassword"] != null) tempDbToken.Id = ConfigurationManager.AppSettings["SqlPassword"];
                    tempDbToken.ParamSyntax = "@";
                    tempDbToken.DbSource = 1;
                    break;
            }

            // Uses LogFilePath when that setting exists and is non-empty; otherwise the log goes
            // to Log\Log.txt under the application root.
            tempDbToken.DebugFilePath = ConfigurationManager.AppSettings.AllKeys.Contains("LogFilePath") && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["LogFilePath"]) ? ConfigurationManager.AppSettings["LogFilePath"].Trim() : HttpContext.Current.Server.MapPath(@"~\Log\Log.txt");

            // An existing DbConnect is reused; only CloseDb clears it.
            if (DbConn == null) DbConn = new DbConnect();
            DbConn.OpenConnection(tempDbToken);

            // Assigned only after OpenConnection returns, so DbToken never describes a connection
            // that failed to open.
            DbToken = tempDbToken;

            return true;
        }

        /// <summary>
        /// Can be called when nothing is open; DbConn is always null afterwards, so the next OpenDb
        /// creates a new DbConnect.
        /// </summary>
        protected void CloseDb()
        {
            if (DbConn != null) DbConn.CloseConnection();
            DbConn = null;
        }

        /// <summary>
        /// Chooses the adapter from dbconn.DbSource, takes the column list from obj's type and
        /// removes each excluded name after trimming it, then loads sql through SetAdapter. dv is
        /// set to the default view of the first loaded table. For example, columns [ID, NAME, NOTE]
        /// with exclusion " NOTE" leave [ID, NAME].
        /// </summary>
        public void InitializeDataAdapter(ref DbConnect dbconn, ref IAdapter dataAdapter, ref DataView dv, string[] primaryColumns, string tableName, object obj, string sql, params object[] objExcludeColumn)
        {
            SwitchDbType(ref dbconn, ref dataAdapter, dbconn.DbSource);
            var info = new TableInfo { TableName = tableName, PrimaryColumns = primaryColumns };

            var listColumn = new List<string>(AppUtil.GetColumns(obj.GetType()).ToArray());
            if (objExcludeColumn != null && objExcludeColumn.Length > 0)
            {
                foreach (var s in objExcludeColumn)
                    listColumn.Remove(s.ToTrim());
            }

            info.Columns = listColumn.ToArray();
            dataAdapter.SetAdapter(sql, info);
            dv = dataAdapter.DS.Tables[0].DefaultView;
        }

        /// <summary>
        /// Source 1 gives a SqlAdapter and 3 an AdsAdapter over the same connection object; any
        /// other value leaves adp as it was passed in.
        /// </summary>
        public static void SwitchDbType(ref DbConnect dbconn, ref IAdapter adp, int iDbSource)
        {
            switch (iDbSource)
            {
                case 1:
                    adp = new SqlAdapter(dbconn.dbConn);
                    break;

                case 3:
                    adp = new AdsAdapter(dbconn.dbConn);
                    break;
            }
        }

        /// <summary>
        /// Always clears the list first, so a null or empty table leaves it empty. With isJoin, the
        /// text combines code and description in the user's DdlCodeLayout; the value is always the
        /// code column.
        /// </summary>
        protected void BindDdl(DropDownList ddl, DataTable dt, bool isJoin = false, string valueField = "CODE", string textField = "DESC")
        {
            ddl.Items.Clear();
            if (dt == null || dt.Rows.Count == 0) return;
            foreach (DataRow dr in dt.Rows)
            {
                ddl.Items.Add(isJoin
                    ? new ListItem(WebUtil.GetDdlText(dr[valueField].ToTrim(), dr[textField].ToTrim(), SignInToken.DdlCodeLayout),
                        dr[valueField].ToTrim())
                    : new ListItem(dr[textField].ToTrim(), dr[valueField].ToTrim()));
            }
        }

        /// <summary>
        /// Same binding rules as the DropDownList overload, but produces LstItem objects for
        /// callers that build item lists without a control.
        /// </summary>
        protected void BindDdl(List<LstItem> ddl,
            DataTable dt, bool isJoin = false, string valueField = "CODE", string textField = "DESC")
        {
            ddl.Clear();
            if (dt == null || dt.Rows.Count == 0) return;

            ddl.AddRange(dt.Rows.Cast<DataRow>().Select(dr =>
            {
                if (!isJoin)
                    return new LstItem()
                    {
                        Text = dr[textField].ToTrim(),
                        Value = dr[valueField].ToTrim(),

                    };
                else
                    return new LstItem()
                    {
                        Text = WebUtil.GetDdlText(dr[valueField].ToTrim(), dr[textField].ToTrim(),
                            SignInToken.DdlCodeLayout),
                        Value = dr[valueField].ToTrim(),
                    };
            }));
        }

        /// <summary>
        /// Same rules as the DropDownList overload, applied to a multi-select control.
        /// </summary>
        protected void BindDdl(BaseUiMultiSelect ddl, DataTable dt, bool isJoin = false, string valueField = "CODE", string textField = "DESC")
        {
            ddl.Items.Clear();
            if (dt == null || dt.Rows.Count == 0) return;
            foreach (DataRow dr in dt.Rows)
                ddl.Items.Add(isJoin
                    ? new ListItem(WebUtil.GetDdlText(dr[valueField].ToTrim(), dr[textField].ToTrim(), SignInToken.DdlCodeLayout),
                        dr[valueField].ToTrim())
                    : new ListItem(dr[textField].ToTrim(), dr[valueField].ToTrim()));
        }

        /// <summary>
        /// Each dictionary key becomes the item value and each dictionary value becomes the text;
        /// items follow the dictionary's enumeration order.
        /// </summary>
        protected void BindDdl(DropDownList ddl, Dictionary<string, string> dts, bool isJoin = false)
        {
            ddl.Items.Clear();

            foreach (var pair in dts)
                ddl.Items.Add(isJoin
                    ? new ListItem(WebUtil.GetDdlText(pair.Key, pair.Value, SignInToken.DdlCodeLayout), pair.Key)
                    : new ListItem(pair.Value, pair.Key));
        }

        /// <summary>
        /// Dictionary binding for UiMultiSelect, with the same key and value roles as the
        /// DropDownList overload.
        /// </summary>
        protected void BindDdl(UiMultiSelect ddl, Dictionary<string, string> dts, bool isJoin = false)
        {
            ddl.Items.Clear();

            foreach (var pair in dts)
                ddl.Items.Add(isJoin
                    ? new ListItem(WebUtil.GetDdlText(pair.Key, pair.Value, SignInToken.DdlCodeLayout), pair.Key)
                    : new ListItem(pair.Value, pair.Key));
        }

        /// <summary>
        /// The grid's DataKeys must hold the status at index 0, a message at index 1 and a key
        /// named STATUS_CODE. Status TRUE in any case, or an empty status when onlyApprove is set,
        /// gets one colour and FALSE another; any other row is white when it has a message and a
        /// third colour otherwise.
        /// </summary>
        protected void SetRowStatus(GridView gv, bool onlyApprove = false)
        {
            if (gv.Rows.Count > 0)
            {
                for (var i = 0; i < gv.Rows.Count; i++)
                {
                    var status = gv.DataKeys[i].Values[0].ToTrim();
                    var message = gv.DataKeys[i].Values[1].ToTrim();

                    if (status.EqualsIngoreCase("TRUE") || (onlyApprove && string.IsNullOrEmpty(status)))
                        gv.Rows[i].BackColor = System.Drawing.Color.FromName("#fff380");
                    else if (status.EqualsIngoreCase("FALSE"))
                        gv.Rows[i].BackColor = System.Drawing.Color.FromName("#f778a1");
                    else
                        gv.Rows[i].BackColor = System.Drawing.Color.FromName(!string.IsNullOrEmpty(message) ? "#ffffff" : "#ccfb5d");

                    // Checked last, so a non-empty STATUS_CODE overrides the status colour
                    // whenever withdrawing pending claims is enabled.
                    if(ClaimToken.EnableWithdrawPendingClaim && !string.IsNullOrEmpty(gv.DataKeys[i].Values["STATUS_CODE"].ToTrim()))
                      gv.Rows[i].BackColor = System.Drawing.Color.FromName("#db33ff");
                }
            }
        }

        /// <summary>
        /// Loads travel settings for one claim code, ordered by category, and caches them only when
        /// rows exist, so a missing key later means no settings were found.
        /// </summary>
        protected void StoreTravelExpenseSettingsIntoViewState(string vsTravelExpenseSetting, string category)
        {
            var param = new TravelSettingParam
            {
                Query =
                {
                    ClaimCode = category
                },
                OrderBy = TravelSettingParam.OrderBys.Category,
                Child = new ChildItem()
            };

            var dt = new TravelSettingHandler(Credential).Get(param);
            if (dt != null && dt.Rows.Count > 0)
                ViewState.Add(vsTravelExpenseSetting, dt);
        }

        /// <summary>
        /// The first call for a key queries CodeManager and caches the result in ViewState; later
        /// calls and postbacks with the same key reuse the cached table.
        /// </summary>
        protected DataTable GetTravelSetting(string vsTravelExpenseSetting)
        {
            if (ViewState[vsTravelExpenseSetting] != null)
            {
                return (DataTable)ViewState[vsTravelExpenseSetting];
            }

            var dt = new CodeManager(Credential).GetTravelExpenseSetting();
            ViewState.Add(vsTravelExpenseSetting, dt);

            return dt;
        }

        /// <summary>
        /// Keeps only predefined rows sorted by SORT_NO, SUB_CLAIM and ID, and writes that result
        /// back into ViewState. Later reads of the same key, including GetOriginExpSettingTable,
        /// therefore see only the filtered rows.
        /// </summary>
        protected DataTable GetTravelExpenseSettingTable(string vsTravelExpenseSetting)
        {
            if (ViewState[vsTravelExpenseSetting] != null)
            {
                var dv = new DataView((DataTable)ViewState[vsTravelExpenseSetting])
                {
                    RowFilter = "IS_PREDEFINED=true",
                    Sort = "SORT_NO,SUB_CLAIM,ID"
                };
                ViewState[vsTravelExpenseSetting] = dv.ToTable();
                return (DataTable)ViewState[vsTravelExpenseSetting];
            }

            return null;
        }

        /// <summary>
        /// Returns a sorted copy and leaves the ViewState entry untouched; it returns null when
        /// nothing is cached under the key.
        /// </summary>
        protected DataTable GetOriginExpSettingTable(string vsTravelExpenseSetting)
        {
            if (ViewState[vsTravelExpenseSetting] != null)
            {
                var dv = new DataView((DataTable)ViewState[vsTravelExpenseSetting])
                {
                    Sort = "SORT_NO,SUB_CLAIM,ID"
                };
                return dv.ToTable();
            }

            return null;
        }

        /// <summary>
        /// Uses its own "VsTemp" cache key and returns the first row's CODE regardless of the form
        /// flags, or an empty string when there are no rows.
        /// </summary>
        protected string GetTravelCode()
        {
            var dt = GetTravelSetting("VsTemp");
            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0]["CODE"].ToTrim();

            return string.Empty;
        }

        /// <summary>
        /// travelType "IsTravelRequest" picks the request-form row and any other value picks the
        /// expense-form row; the result is empty when nothing is cached or no row matches.
        /// </summary>
        protected string GetTravelSettingValue(string viewStateName, string fieldName, string travelType)
        {
            if (ViewState[viewStateName] != null)
            {
                var dt = (DataTable)ViewState[viewStateName];
                var dv = new DataView(dt)
                {
                    RowFilter = travelType == "IsTravelRequest" ? "IS_REQUEST_FORM=1" : "IS_REQUEST_EXP_FORM=1"
                };

                if (dv.Count > 0)
                    return dv[0][fieldName].ToString().Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Category rows are cached only when some exist, so callers can treat a missing ViewState
        /// entry as having no codes.
        /// </summary>
        protected void GetCode(string viewStateName, string category, string claimCode)
        {
            var dropDownListManager = new DropDownListManager(Credential, ClaimToken);
            var dt = dropDownListManager.GetCategory(category, claimCode, null, false);

            //store it into ViewState
            if (dt != null && dt.Rows.Count > 0)
            {
                ViewState.Add(viewStateName, dt);
            }
        }

        /// <summary>
        /// Links the new mail template to the first MAILHEADER code, or to null when there is none,
        /// and names it after the description; for example, "Medical" gives "Medical TEMPLATE". The
        /// template content comes from the XML templates for the claim code.
        /// </summary>
        protected void PopulateMailTemplate(Page page, string claimCode, string description)
        {
            var templateManager = new TemplateManager(Credential, ClaimToken);
            var dropDownListManager = new DropDownListManager(Credential, ClaimToken);
            int? id;
            id = null;

            var dt =
                dropDownListManager.Get("MAILHEADER", null, null).ToTable().Trim();
            if (dt != null && dt.Rows.Count > 0)
            {
                id = dt.Rows[0]["CODE"].ToInt();
            }

            var mailTemplateEntity = new MailTemplateEntity
            {
                LinkId = id,
                ClaimCode = claimCode,
                Name = description + " TEMPLATE"
            };

            var ds = templateManager.GetTemplateByClaimCode(WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath), claimCode);
            new MailManager(Credential).InsertTemplate(mailTemplateEntity, ds);
        }

        /// <summary>
        /// Assigns Ids to all templates only when the first Template node has no Id attribute; the
        /// file is saved in every case.
        /// </summary>
        protected void InitTemplateIdAttribute(string file)
        {
            var filePath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + file);
            var xmlDoc = XmlUtil.GetXmlDoc(filePath);
            var xmlList = xmlDoc.SelectSingleNode("Templates").ChildNodes;
            var xmlNode = xmlDoc.SelectSingleNode("Templates/Template");

            if (xmlNode != null && xmlNode.Attributes["Id"] == null)
            {
                TemplateUtil.ReIndexId(xmlList);
            }
            xmlDoc.Save(filePath);
        }

        /// <summary>
        /// Appends to the target file a copy of each default template whose UseField the target
        /// lacks. When travel requests are enabled and the file is a travel_req template, it
        /// removes the CLAIM_AMOUNT and EMPLOYEE_AMOUNT entries, including any copied in the same
        /// pass. Ids are then renumbered and the file saved.
        /// </summary>
        protected void AddDefaultColumns(string file)
        {
            var defaultFilePath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + "DefaultTemplate.xml");
            var defaultXmlDoc = XmlUtil.GetXmlDoc(defaultFilePath);
            var defaultXmlTable = XmlUtil.GetXmlMenuTable(defaultFilePath);

            var filePath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath + file);
            var xmlDoc = XmlUtil.GetXmlDoc(filePath);
            var xmlTable = XmlUtil.GetXmlMenuTable(filePath);
            // ChildNodes is a live list, so the final ReIndexId also covers nodes appended in the
            // loop and skips removed ones.
            var xmlList = xmlDoc.SelectSingleNode("Templates").ChildNodes;
            var templateType = TemplateUtil.GetUniqueKey(Path.GetFileNameWithoutExtension(file));


            foreach (DataRow dr in defaultXmlTable.Rows)
            {
                var extId = dr["Id"].ToTrim();
                var useField = dr["UseField"].ToTrimUp();
                // The default node is found by its Id; rows whose Id has no node in the defaults
                // file are never copied.
                var defaultNode = defaultXmlDoc.SelectSingleNode("Templates/Template[@Id='" + extId + "']");
                // Matching uses the table read from the target file before the loop, so a UseField
                // that appears twice in the defaults file is copied twice when the target lacks
                // it.
                var xmlDv = new DataView(xmlTable) { RowFilter = "UseField='" + useField + "'" };

                if (xmlDv.Count == 0 && defaultNode != null)
                {
                    XmlNode xmlNode = xmlDoc.ImportNode(defaultNode, true);
                    xmlDoc.DocumentElement.AppendChild(xmlNode);
                }

                // Only CLAIM_AMOUNT and EMPLOYEE_AMOUNT reach the removal below; every other field
                // continues to the next row.
                if (ClaimToken.EnableTravelRequest && templateType.Contain("travel_req"))
                {
                    switch (useField)
                    {
                        case "CLAIM_AMOUNT":
                        case "EMPLOYEE_AMOUNT":
                            break;

                        default:
                            continue;
                    }

                    // Removes the first Template whose UseField text matches.
                    var xmlNode = xmlDoc.SelectSingleNode("Templates/Template/UseField[text()='" + useField + "']")?.ParentNode;
                    if (xmlNode != null)
                        xmlDoc.DocumentElement.RemoveChild(xmlNode);
                }

            }
            // Renumbers Ids after all additions and removals, so the saved file has a consecutive
            // Id sequence.
            TemplateUtil.ReIndexId(xmlList);

            xmlDoc.Save(filePath);
        }
        #region Enum

        /// <summary>
        /// Integer constants grouped under Column for use by derived pages; as constants they are
        /// fixed at compile time.
        /// </summary>
        protected struct Column
        {
            public const int Control = 0;
            public const int TransNo = 3;
            public const int RequestId = 4;
            public const int EmpNo = 5;
        }

        #endregion Enum

        #region Common

        /// <summary>
        /// Passes the session ClaimToken, the "Claim" module and the page name to the lazily
        /// created Handler, with the flag set to true.
        /// </summary>
        public List<MapFieldItem> GetGrouping(string page)
        {
            return Handler.GetGrouping(ClaimToken, "Claim", page, true);
        }

        #endregion Common
    }
}
