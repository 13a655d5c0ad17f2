/*
 * Builds the dashboard grid for a signed-in user. Each configured dashboard row becomes a
 * grid-stack div added to phDashBoard, with a header of reload, collapse, maximize and close
 * icons, and an iframe or Ajax call that fetches the widget's content. LoadModuleControl drives
 * this: it reads module rows from ModuleHandler and dashboard rows from DashboardHandler, filters
 * them by the m request key, admin status and per-module role checks, and records each added div's
 * ID in BoxIds. OnPreInit must run first, because it ends requests without a sign-in token and
 * creates BoxIds, which every widget is added to. The derived loading page reuses InvokeMethod to
 * reach a module's dashboard manager.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Web.Base.Core;
using System.IO;
using Lorrerex.Solution.Shared.Core.Handlers;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using System.Data;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseDashboardPage : BasePage
    {
        #region MODULE CONTROL

        /// <summary>
        /// Receives every widget div built in LoadModuleControl; widgets appear in the order they
        /// are added here.
        /// </summary>
        protected PlaceHolder phDashBoard;
        #endregion

        /// <summary>
        /// Module code read from the m request key; a null or empty value means the main dashboard.
        /// </summary>
        private String CurrentModule
        {
            get
            {
                // The same RequestKeys collection supplies the module key to the derived loading
                // page.
                return RequestKeys["m"];
            }
        }

        /// <summary>
        /// True only when a module code was supplied, which switches LoadModuleControl from the
        /// main widgets to that one module's widgets and turns off the per-module and System
        /// widgets.
        /// </summary>
        private bool LoadByModule
        {
            get
            {
                bool blnReturn = false;

                if (!String.IsNullOrEmpty(CurrentModule))
                {
                    blnReturn = true;
                }

                return blnReturn;
            }
        }

        /// <summary>
        /// Stored in ViewState so it survives postbacks. When true, LoadModuleControl drops the
        /// configured rows and, on the main view, builds one Ajax widget per module instead.
        /// </summary>
        public bool LoadOldDashboard
        {
            get
            {
                // The first read stores false, so the unboxing cast below never meets null.
                if (this.ViewState["LoadOldDashboard"] == null) this.ViewState["LoadOldDashboard"] = false;
                return (bool)this.ViewState["LoadOldDashboard"];
            }
            set
            {
                this.ViewState["LoadOldDashboard"] = value;
            }
        }

        #region PRE INTI
        /// <summary>
        /// Checks both the SignInToken property and the raw session entry, and stops the request if
        /// either is missing. Later code dereferences SignInToken, for example its LogDateTime and
        /// SysDashboardText, without checking it again.
        /// </summary>
        protected override void OnPreInit(EventArgs e)
        {
            if (SignInToken == null)
            {
                Response.End();
            }
            if (Session["SignInToken"] == null)  
            {
                Response.End();
            }
            // BoxIds is created fresh for each request before base processing, so widget keys from
            // an earlier request never carry over.
            BoxIds = new Dictionary<string, string>();

            base.OnPreInit(e);
        }
        #endregion

        #region INVOKE METHOD
        /// <summary>
        /// Turns a module code into a manager type and calls LoadDashboard on it.
        /// ModuleEntity.FullName gives the base name, and Claim gets an extra .Business segment.
        /// The type moduleName + callFullName is created through reflection with the current
        /// Credential as its only constructor argument. For example, module Claim with
        /// .Managers.DashboardManager resolves to FullName.Business.Managers.DashboardManager.
        /// Exceptions from creation or from the call propagate, and both callers catch them and
        /// treat them as no data.
        /// </summary>
        public object InvokeMethod(object[] objParam, string module, string callFullName, string methodName)
        {
            var moduleEntity = new ModuleEntity { Value = module };
            String moduleName = moduleEntity.FullName;
            
            // This changes both the first argument and the type name passed to CreateInstance
            // below.
            if (module == "Claim")
                moduleName = moduleName + ".Business";

            dynamic objClass = ((DynamicUtil)ReflectionUtilSingleton.Instance).CreateInstance(moduleName ?? "", moduleName + callFullName, new Object[] { Credential });
            // This is a late-bound dynamic call, so a type without LoadDashboard fails at run
            // time, not at compile time.
            object objReturn = objClass.LoadDashboard();

            return objReturn;
        }
        #endregion

        /// <summary>
        /// Spinner markup shown while a widget loads. It uses only single quotes because
        /// LoadModuleControl embeds it inside a double-quoted JavaScript string in the Ajax
        /// beforeSend handler, where a double quote would end that string.
        /// </summary>
        protected virtual string GetLoadingScreen()
        {

            StringBuilder sb = new StringBuilder();
            sb.Append("      <div class='loading_screen' align='center'>  ");
            sb.Append("          <table class='free-bs'>  ");
            sb.Append("              <tr>  ");
            sb.Append("                  <td>&nbsp;</td>  ");
            sb.Append("                  <td style='width:32px;'><div class='loadingImg' height='32px' width='32px' /></td>  ");
            sb.Append("                  <td>&nbsp;</td>  ");
            sb.Append("              </tr>  ");
            sb.Append("          </table>  ");
            sb.Append("      </div>  ");

            return sb.ToString();
        }

        #region LOAD MODULE
        /// <summary>
        /// Builds every widget for the request. It narrows the company's modules to the requested
        /// one (or keeps all of them), then fetches active dashboard rows: that module's rows, or
        /// the main ones when no module is requested, ordered by module. Each page, box or cbox row
        /// must pass an admin-role or module-role check before it becomes an iframe widget. On the
        /// main view it may then add one Ajax widget per module and a single System widget. Nothing
        /// is added when the filtered module table or the dashboard table is null.
        /// </summary>
        public void LoadModuleControl()
        {
            var moduleHandler = new ModuleHandler(Credential, false);
            // Modules available to the signed-in company; their CODE and DESCRIPTION columns are
            // read below.
            var dtModule = moduleHandler.GetModules(false, Credential.Company, false);
            // Working copy of the module list; in module mode it is replaced by a single-row table
            // or by null.
            var dtTmp = dtModule.Copy();

            if (LoadByModule)
            {
                // It stays null unless the requested code matches a module row, so an unknown code
                // produces no widgets at all.
                dtTmp = null;

                // Single quotes are doubled so the value forms a valid DataTable filter literal;
                // for example, A'B becomes 'A''B'.
                DataRow[] drRows = dtModule.Select("CODE = '" + CurrentModule.Replace("'", "''") + "'");

                if (drRows.Any())
                {
                    dtTmp = drRows.CopyToDataTable();
                }
            }

            var dashboardHandler = new Solution.Shared.Handlers.DashboardHandler(Credential);

            var dashboardParam = new Solution.Shared.Params.DashboardParam();
            // Only active rows are returned: in module mode that module's rows, otherwise only
            // rows flagged as main.
            dashboardParam.Query.Active = "1";

            if (LoadByModule)
            {
                dashboardParam.Query.Module = CurrentModule;
            }
            else
            {
                dashboardParam.Query.Main = "1";
            }

            // The widgets are added to the grid in this order, so one module's widgets sit
            // together.
            dashboardParam.OrderBy = Solution.Shared.Params.DashboardParam.OrderBys.MODULE;

            // The result can be null, which skips all widget building below.
            var dtDashboard = dashboardHandler.Get(dashboardParam);

            if (dtTmp != null && dtDashboard != null)
            {
                // Clearing the rows means the loop adds nothing, so only the per-module widgets
                // further down appear, and only on the main view.
                if (LoadOldDashboard)
                    dtDashboard.Clear();

                foreach (DataRow dr in dtDashboard.Rows)
                {
                    // Every listed column must exist in the result or the indexer throws. An empty
                    // WIDTH or HEIGHT later falls back to 3 grid cells.
                    String strId = dr["ID"].ToString().Trim();
                    String strModule = dr["MODULE"].ToString().Trim();
                    String strRole = dr["ROLE"].ToString().Trim();
                    String strValue = dr["VALUE"].ToString().Trim();
                    String strType = dr["TYPE"].ToString().Trim();
                    String strWidth = dr["WIDTH"].ToString().Trim();
                    String strHeight = dr["HEIGHT"].ToString().Trim();
                    String strFlow = dr["FLOW"].ToString().Trim();
                    String strName = dr["NAME"].ToString().Trim();
                    String strUrl = dr["URL"].ToString().Trim();
                    String strMain = dr["MAIN"].ToString().Trim();

                    // Finds the row's module among the allowed modules; escaping works as in the
                    // filter above.
                    DataRow[] drRows = dtTmp.Select(String.Format("CODE = '{0}'", strModule.Replace("'", "''")));

                    // System rows skip both module checks. When no module row matches, the
                    // description below falls back to the row's module code.
                    if (strModule.Equals("System"))
                    {
                    }
                    else
                    {
                        if (LoadByModule)
                        {
                            // In module mode, main-flagged rows are left out so that only the
                            // module's own widgets show.
                            if (strMain.Equals("1")) continue;
                        }

                        if (!drRows.Any()) continue;
                    }

                    String strDesc = drRows.Any() ? drRows[0]["DESCRIPTION"].ToTrim() : "";
                    String strModule2 = drRows.Any() ? drRows[0]["CODE"].ToString().Trim() : strModule;

                    // An empty description leaves the module code as the widget title.
                    if (String.IsNullOrEmpty(strDesc))
                    {
                        strDesc = strModule2;
                    }


                    // Page rows load the module's Dashboard.aspx, or the row's own URL, in an
                    // iframe; box and cbox rows further down load LoadBoxDashboard.aspx. Both
                    // sides are upper-cased, so the type match ignores case.
                    if (strType.ToUpper().Equals("page".ToUpper()))
                    {
                        // Admins see only rows whose role is hr or admin. Everyone else goes
                        // through a role check for the row's module, except on System rows, which
                        // skip it.
                        if (Credential.IsAdmin)
                        {
                            if (strRole == "hr" || strRole == "admin")
                            {
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            //Chek Permission
                            if (strModule.Equals("System"))
                            {
                            }
                            else
                            {
                                // Copies the signed-in credential but sets Module to this row's
                                // module, so the token that InitializeToken builds is for this
                                // module. A blank Language defaults to En.
                                var inCredential = new CredentialToken()
                                {
                                    Company = Credential.Company,
                                    LoginId = Credential.LoginId,
                                    EmpNo = Credential.EmpNo,
                                    EmpName = Credential.EmpName,
                                    EmpField = Credential.EmpField,
                                    Period = Credential.Period,
                                    Ip = Credential.Ip,
                                    Location = Location,
                                    SolutionName = Credential.SolutionName,
                                    Language = !string.IsNullOrEmpty(Credential.Language) ? Credential.Language : "En",
                                    LogDateTime = SignInToken.LogDateTime.ToDateTime(),
                                    Module = strModule,
                                    IsUser = Credential.IsUser
                                };
                                ((Lorrerex.Shared.Tokens.CredentialToken)inCredential).DbType = ((Lorrerex.Shared.Tokens.CredentialToken)Credential).DbType;

                                // ModuleHandler is the instance created at the top, so one handler
                                // serves the module list and every role check.
                                var credential = (BaseToken)moduleHandler.InitializeToken(inCredential);

                                // The row is skipped when the token's role does not include the
                                // row's ROLE value.
                                if (!credential.Role.IsRole(strRole))
                                {
                                    continue;
                                }
                            }
                        }


                        // A configured NAME replaces the module description as the header title.
                        if (!string.IsNullOrEmpty(strName))
                        {
                            strDesc = strName;
                        }

                        // A fresh 32-hex-digit GUID per widget keeps element IDs and the generated
                        // JavaScript function name unique, even when the same module and role
                        // appear twice.
                        string strGuid = Guid.NewGuid().ToString().Replace("-", "");
                        // This is the ID of the content div; GenerateHeader suffixes it to build
                        // the icon IDs.
                        string strContentId = "dv" + strModule + strRole + strGuid;

                        // Key used in BoxIds; the trailing underscore separates it from the GUID
                        // added for the control ID. Module HR, role admin and id 7 give
                        // dvHR_admin_7_.
                        string strModuleId = "dv" + strModule + "_" + strRole + "_" + strId + "_";

                        var control = new HtmlGenericControl("div");
                        control.ID = strModuleId + strGuid;
                        control.Attributes.Add("class", "grid-stack-item");
                        control.Attributes.Add("data-gs-auto-position", "true");
                        // These are gridstack size attributes; an empty configured value falls
                        // back to 3 cells.
                        control.Attributes.Add("data-gs-width", !string.IsNullOrEmpty(strWidth) ? strWidth : "3");
                        control.Attributes.Add("data-gs-height", !string.IsNullOrEmpty(strHeight) ? strHeight : "3");

                        // The parentheses are included so the same string works both as the
                        // function declaration and as the call; for example,
                        // LoadHR_admin<guid>_html().
                        string strMethodName = "Load" + strModule + "_" + strRole + strGuid + "_html()";
                        string strHeader = GenerateHeader(strContentId, strDesc, strMethodName, strWidth, strHeight);

                        // The row's settings travel to the target page as one string passed
                        // through AesEncrypt, not as separate plain parameters.
                        string param = string.Format("module={0}&id={1}&role={2}&value={3}&flow={4}", strModule, strId,
                                                     strRole, strValue, strFlow);

                        string encryptText = param.AesEncrypt();
                        string strUrlPath = strModule + "/Dashboard.aspx?" + encryptText;

                        // A configured URL replaces Module/Dashboard.aspx. If it has its own
                        // query, that query is appended to the row parameters and the whole is
                        // encrypted again: Rpt/View.aspx?x=1 becomes Rpt/View.aspx? +
                        // AesEncrypt(module=…&flow=…&x=1).
                        if (!string.IsNullOrEmpty(strUrl))
                        {
                            string[] arrStr_1 = strUrl.Split('?');

                            if (arrStr_1.Length > 1)
                            {
                                strUrlPath = arrStr_1[0] + "?" + (param + "&" + arrStr_1[1]).AesEncrypt();
                            }
                            else
                            {
                                strUrlPath = strUrl + "?" + encryptText;
                            }
                        }

                        // The loader function sets the iframe src. It is declared first and called
                        // once by the trailing script, and the header's reload icon calls it
                        // again. The iframe starts at zero height; on load it hides the spinner
                        // and grows to the height of its content.
                        control.InnerHtml = "<script type='text/javascript'>  \n" +
                                            "  function " + strMethodName + " {  \n" +
                                            "     try {  \n" +
                                            "       $('#" + strGuid + "').attr('src', '" + strUrlPath + "'); \n" +
                                            "     } catch(h) { alert(h); }  \n" +
                                            " }   \n" +
                                            "</script> \n" +
                                            "<div class='grid-stack-item-header'> " + strHeader + " </div>" +
                                            "<div id='" + strContentId + "' class='grid-stack-item-content'>" +
                                            "<div id='img" + strGuid + "'>" + GetLoadingScreen() + "</div>" +
                                            "<iframe id='" + strGuid + "' src='" + strUrlPath + "' frameborder='0' scrolling='no' allowTransparency='true' style='background:none transparent; width:100%; height:0;' onload='$(\"#img" + strGuid + "\").hide();$(this).height($(this).contents().height());'></iframe>" +
                                            "</div>" +
                                            "<script type='text/javascript'>  \n" +
                                            "   " + strMethodName + "; \n" +
                                            "</script> \n";

                        // The control is added before its ClientID is read below, so the ID
                        // reflects its place in the page's control tree.
                        phDashBoard.Controls.Add(control);

                        // Dictionary.Add throws if the same module, role and id key was already
                        // added in this request.
                        BoxIds.Add(strModuleId, control.ClientID);

                    }
                    else if (strType.ToUpper().Equals("box".ToUpper()) || strType.ToUpper().Equals("cbox".ToUpper()))
                    {
                        // The admin rule is the same as in the page branch: only hr and admin
                        // roles are shown.
                        if (Credential.IsAdmin)
                        {
                            if (strRole == "hr" || strRole == "admin")
                            {
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            //Chek Permission
                            if (strModule.Equals("System"))
                            {
                            }
                            else
                            {
                                // Per-module token for the role check, built like the page
                                // branch's token with Module set to this row's module.
                                var inCredential = new CredentialToken()
                                {
                                    Company = Credential.Company,
                                    LoginId = Credential.LoginId,
                                    EmpNo = Credential.EmpNo,
                                    EmpName = Credential.EmpName,
                                    EmpField = Credential.EmpField,
                                    Period = Credential.Period,
                                    Ip = Credential.Ip,
                                    Location = Location,
                                    SolutionName = Credential.SolutionName,
                                    Language = !string.IsNullOrEmpty(Credential.Language) ? Credential.Language : "En",
                                    LogDateTime = SignInToken.LogDateTime.ToDateTime(),
                                    Module = strModule
                                };
                                ((Lorrerex.Shared.Tokens.CredentialToken)inCredential).DbType = ((Lorrerex.Shared.Tokens.CredentialToken)Credential).DbType;


                                var credential = (BaseToken)moduleHandler.InitializeToken(inCredential);

                                if (!credential.Role.IsRole(strRole))
                                {
                                    continue;
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(strName))
                        {
                            strDesc = strName;
                        }

                        string strGuid = Guid.NewGuid().ToString().Replace("-", "");
                        string strContentId = "dv" + strModule + strRole + strGuid;
                        string strModuleId = "dv" + strModule + "_" + strRole + "_" + strId + "_";

                        var control = new HtmlGenericControl("div");
                        control.ID = strModuleId + strGuid;
                        control.Attributes.Add("class", "grid-stack-item");
                        control.Attributes.Add("data-gs-auto-position", "true");
                        control.Attributes.Add("data-gs-width", !string.IsNullOrEmpty(strWidth) ? strWidth : "3");
                        control.Attributes.Add("data-gs-height", !string.IsNullOrEmpty(strHeight) ? strHeight : "3");


                        string strMethodName = "Load" + strModule + "_" + strRole + strGuid + "_html()";
                        string strHeader = GenerateHeader(strContentId, strDesc, strMethodName, strWidth, strHeight);

                        // Only the row id is passed, encrypted; no module, role, value or flow
                        // parameters are sent.
                        string strUrlPath = "LoadBoxDashboard.aspx?" + ("id=" + strId).AesEncrypt();

                        control.InnerHtml = "<script type='text/javascript'>  \n" +
                                         "  function " + strMethodName + " {  \n" +
                                         "     try {  \n" +
                                         "       $('#" + strGuid + "').attr('src', '" + strUrlPath + "'); \n" +
                                         "     } catch(h) { alert(h); }  \n" +
                                         " }   \n" +
                                         "</script> \n" +
                                         "<div class='grid-stack-item-header'> " + strHeader + " </div>" +
                                         "<div id='" + strContentId + "' class='grid-stack-item-content'>" +
                                         "<div id='img" + strGuid + "'>" + GetLoadingScreen() + "</div>" +
                                         "<iframe id='" + strGuid + "' src='" + strUrlPath + "' frameborder='0' scrolling='no' allowTransparency='true' style='background:none transparent; width:100%; height:0;' onload='$(\"#img" + strGuid + "\").hide();$(this).height($(this).contents().height());'></iframe>" +
                                         "</div>" +
                                         "<script type='text/javascript'>  \n" +
                                         "   " + strMethodName + "; \n" +
                                         "</script> \n";

                        phDashBoard.Controls.Add(control);

                        BoxIds.Add(strModuleId, control.ClientID);
                    }
                }

                // Main view only: the optional per-module widgets and the System widget.
                if (!LoadByModule)
                {
                    if (LoadOldDashboard)
                    {
                        // A default parameter object queries without the active and main filters,
                        // so each module's untyped row can be found here.
                        var tmpDashboardParam = new Solution.Shared.Params.DashboardParam();
                        var tmpDtDashboard = dashboardHandler.Get(tmpDashboardParam);

                        foreach (DataRow dr in dtTmp.Rows)
                        {
                            String strDesc = dr["DESCRIPTION"].ToTrim();
                            String strModule2 = dr["CODE"].ToString().Trim();

                            if (String.IsNullOrEmpty(strDesc))
                            {
                                strDesc = strModule2;
                            }

                            // A module's row with an empty or null TYPE acts as its on/off switch.
                            // If that row exists and ACTIVE is neither 1 nor TRUE in any case, the
                            // module is skipped; if no such row exists, the module stays.
                            DataRow[] drRows = tmpDtDashboard.Select("MODULE = '" + strModule2 + "' AND (TYPE = '' OR TYPE IS NULL) ");

                            if (drRows.Any())
                            {
                                // Only the first matching row is consulted.
                                var strActive = drRows[0]["ACTIVE"].ToString().ToUpper().Trim();

                                if (!strActive.Equals("1") && !strActive.Equals("TRUE"))
                                {
                                    continue;
                                }
                            }

                            object i;

                            try
                            {
                                // Probes whether the module's dashboard manager returns anything;
                                // the true argument is only passed along.
                                i = InvokeMethod(new object[] { true }, strModule2, ".Managers.DashboardManager", "LoadDashboard");
                            }
                            catch
                            {
                                // Any failure, including a missing type, counts as no data.
                                i = null;
                            }

                            // A module is shown only if the probe returned data or the module has
                            // its own Controls/SummaryControl.ascx, the same two sources the
                            // loading page renders from.
                            if (i == null && !File.Exists(Server.MapPath("~/" + strModule2 + "/Controls/SummaryControl.ascx")))
                            {
                                continue;
                            }

                            string strGuid = Guid.NewGuid().ToString().Replace("-", "");
                            string strContentId = "dv" + strModule2 + strGuid;
                            // The ID is just dv plus the code, one per module, so BoxIds keys here
                            // differ as long as module codes do.
                            string strModuleId = "dv" + strModule2;

                            var control = new HtmlGenericControl("div");
                            control.ID = strModuleId;
                            control.Attributes.Add("class", "grid-stack-item");
                            control.Attributes.Add("data-gs-auto-position", "true");
                            control.Attributes.Add("data-gs-width", "3");
                            control.Attributes.Add("data-gs-height", "3");

                            // Dots are removed so a dotted module code still forms a valid
                            // JavaScript function name.
                            string strMethodName = "Load" + strModule2.Replace(".", "") + strGuid + "_html()";
                            string strHeader = GenerateHeader(strContentId, strDesc, strMethodName);

                            // Content comes by Ajax from LoadDashBoard.aspx with the encrypted
                            // module code. The response HTML is put into the content div, then
                            // each top-level script element in it is also run through eval. The
                            // spinner is shown in beforeSend, which is why GetLoadingScreen must
                            // avoid double quotes.
                            string strHtmlBlock =
                                    "<script type='text/javascript'>  \n" +
                                    "  function " + strMethodName + " {  \n" +
                                    "     try {  \n" +
                                    "     jQuery.ajax({   \n" +
                                    "         url: 'LoadDashBoard.aspx?" + ("module=" + strModule2).AesEncrypt() + "',  \n" +
                                    "         beforeSend: function() { $('#" + strContentId + "').html(\"" + GetLoadingScreen() + "\"); },  \n" +
                                    "         success: function(data, textStatus, jqXHR) {   \n" +
                                    "             jQuery('#" + strContentId + "').html(jqXHR.responseText); \n" +
                                    "             var reponse = jQuery(jqXHR.responseText);   \n" +
                                    "             var reponseScript = reponse.filter('script');   \n" +
                                    "             jQuery.each(reponseScript, function(idx, val) { eval(val.text); } );   \n" +
                                    "         }   \n" +
                                    "     });  \n" +
                                    "     } catch(h) { alert(h); }  \n" +
                                    " }   \n" +
                                    "</script> \n" +
                                    "<div class='grid-stack-item-header'> " + strHeader + " </div>" +
                                    "<div id='" + strContentId + "' class='grid-stack-item-content'></div>" +
                                    "<script type='text/javascript'>  \n" +
                                    "   " + strMethodName + "; \n" +
                                    "</script> \n";

                            // The content div stays empty until the Ajax call fills it.
                            control.InnerHtml = strHtmlBlock;

                            phDashBoard.Controls.Add(control);

                            BoxIds.Add(strModuleId, control.ClientID);
                        }
                    }

                    // The System widget needs non-empty SysDashboardText on the sign-in token and
                    // a non-null result from SolutionProcess.LoadDashboard.
                    if (!String.IsNullOrEmpty(SignInToken.SysDashboardText))
                    {
                        object s;

                        try
                        {
                            // The method is found by assembly and type name through reflection,
                            // called with true; the loading page calls it with false to get the
                            // items it renders.
                            s = ((DynamicUtil)ReflectionUtilSingleton.Instance).InvokeMethod("Lorrerex.Solution.Web.Base", "Lorrerex.Solution.Web.Base.Core.SolutionProcess", "LoadDashboard", new object[] { true });
                        }
                        catch
                        {
                            s = null;
                        }

                        // Null, whether returned or caused by an exception, adds no System widget.
                        if (s != null)
                        {
                            var strModuleType = "System";
                            var strDescription = "System";
                            string strGuid = Guid.NewGuid().ToString().Replace("-", "");
                            string strContentId = "dv" + strModuleType + strGuid;
                            // The fixed ID dvSystem allows at most one System widget per page.
                            string strModuleId = "dv" + strModuleType;

                            var control = new HtmlGenericControl("div");
                            control.ID = strModuleId;
                            control.Attributes.Add("class", "grid-stack-item");
                            control.Attributes.Add("data-gs-auto-position", "true");
                            control.Attributes.Add("data-gs-width", "3");
                            control.Attributes.Add("data-gs-height", "3");

                            // No GUID is added: the function is always LoadSystem(), which stays
                            // unique because only one System widget exists.
                            string strMethodName = "Load" + strModuleType.Replace(".", "") + "()";

                            string strHeader = GenerateHeader(strContentId, strDescription, strMethodName);

                            string strHtmlBlock =
                                    "<script type='text/javascript'>  \n" +
                                    "  function " + strMethodName + " {  \n" +
                                    "     try {  \n" +
                                    "     jQuery.ajax({   \n" +
                                    "         url: 'LoadDashBoard.aspx?" + ("module=" + strModuleType).AesEncrypt() + "',  \n" +
                                    "         beforeSend: function() { $('#" + strContentId + "').html(\"" + GetLoadingScreen() + "\"); },  \n" +
                                    "         success: function(data, textStatus, jqXHR) {   \n" +
                                    "             jQuery('#" + strContentId + "').html(jqXHR.responseText); \n" +
                                    "             var reponse = jQuery(jqXHR.responseText);   \n" +
                                    "             var reponseScript = reponse.filter('script');   \n" +
                                    "             jQuery.each(reponseScript, function(idx, val) { eval(val.text); } );   \n" +
                                    "         }   \n" +
                                    "     });  \n" +
                                    "     } catch(h) { alert(h); }  \n" +
                                    " }   \n" +
                                    "</script> \n" +
                                    "<div class='grid-stack-item-header'> " + strHeader + " </div>" +
                                    "<div id='" + strContentId + "' class='grid-stack-item-content'></div>" +
                                    "<script type='text/javascript'>  \n" +
                                    "   " + strMethodName + "; \n" +
                                    "</script> \n";

                            control.InnerHtml = strHtmlBlock;

                            phDashBoard.Controls.Add(control);

                            BoxIds.Add(strModuleId, control.ClientID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the header title row with four icons whose IDs end in the content div's ID. Only
        /// the reload icon has an inline handler, which calls the widget's loader function again.
        /// The collapse and maximize icons carry data-height and data-width (each defaulting to 3),
        /// and close has no inline handler.
        /// </summary>
        protected virtual string GenerateHeader(string moduleContentId, string description, string menthodName, string currentWidth = "", string currentHeight = "")
        {
            return @"<table class='free-bs'>" +
                   "<tr>" +
                   "<td class='title'>" + description + "</td>" +
                   "<td><img id='btnReload_" + moduleContentId + "' onclick='" + menthodName + ";' class='grid-stack-item-header-icon' src='Images/refresh.png' alt='Reload' /></td>" +
                   "<td><img id='btnCollapse_" + moduleContentId + "' class='grid-stack-item-header-icon collapse' src='Images/up.png' data-height='" + (!string.IsNullOrEmpty(currentHeight) ? currentHeight : "3") + "' alt='Collapse' /></td>" +
                   "<td><img id='btnMaximize_" + moduleContentId + "' class='grid-stack-item-header-icon maximize' src='Images/plus.png' data-width='" + (!string.IsNullOrEmpty(currentWidth) ? currentWidth : "3") + "' alt='Maximize' /></td>" +
                   "<td><img id='btnClose_" + moduleContentId + "' class='grid-stack-item-header-icon' src='Images/cross.png' alt='Close' /></td>" +
                   "</tr>" +
                   "</table>";
        }

        #endregion

        /// <summary>
        /// Maps each widget's key (dv+module_role_id_ for rows, dv+module for per-module and System
        /// widgets) to its rendered client ID. It is filled by LoadModuleControl and created in
        /// OnPreInit.
        /// </summary>
        public Dictionary<string, string> BoxIds { get; set; }
    }
}
