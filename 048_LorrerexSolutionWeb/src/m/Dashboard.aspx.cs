/*
 * Builds the mobile dashboard: one grid tile per module that has a dashboard, plus an optional
 * System tile. ModuleHandler supplies the module list; for each module, a loader created by
 * reflection returns a LoadDashboard result, and that result or a SummaryControl.ascx file in the
 * module folder decides whether the module gets a tile. Each tile is a div with grid data
 * attributes, a header with reload, collapse, maximize and close icons, and inline script. That
 * script at once fetches LoadDashBoard.aspx with an AES-encrypted module query and runs the script
 * blocks in the response. The side menu is hidden first, and the tiles are rebuilt on every
 * request.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Web.Base;

namespace Lorrerex.Solution.Web.m
{
    public partial class Dashboard : MobileBasePage
    {
        /// <summary>
        /// Runs on postbacks too, because the tiles are dynamic controls that must be recreated
        /// each time.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            this.InitControls();
        }

        private void LoadModuleControl()
        {
            ModuleHandler handler = new ModuleHandler(Credential, false);
            // Users who signed in by payroll login get that variant of the module list; system
            // modules are excluded here and handled separately below.
            DataTable dt = handler.GetModules((SignInToken.LoginMethod == "PayrollLogin"), type: "",sysModuleIncluded:false);

            // With no modules, the return also skips the System tile block further down.
            if (dt == null || dt.Rows.Count <= 0) return;

            var i = 0;
            foreach (DataRow dr in dt.Rows)
            {
                // The description falls back to the code, so the tile title is not empty when CODE
                // has a value.
                string moduleDesc = dr["DESCRIPTION"].ToTrim();
                string moduleCode = dr["CODE"].ToString().Trim();

                if (String.IsNullOrEmpty(moduleDesc))
                {
                    moduleDesc = moduleCode;
                }

                object hasDashboard;
                try
                {
                    // Any exception during loading counts as no dashboard; InvokeMethod always
                    // calls LoadDashboard on the created object.
                    hasDashboard = InvokeMethod(new object[] { true }, moduleCode, ".Managers.DashboardManager", "LoadDashboardMobile");
                }
                catch
                {
                    hasDashboard = null;
                }

                //Skip module that has no dashboard
                if (hasDashboard == null && !File.Exists(Server.MapPath("~/" + moduleCode + "/Controls/SummaryControl.ascx")))
                {
                    // A module still gets a tile when LoadDashboard returns null if the module
                    // ships a Controls/SummaryControl.ascx.
                    continue;
                }

                // The random suffix makes the content div id unique per request, while the outer
                // div ID is just 'dv' plus the code, so two rows with the same code give two
                // controls with the same ID.
                string key = Guid.NewGuid().ToString().Replace("-", "");
                string id = "dv" + moduleCode + key;
                HtmlGenericControl div = new HtmlGenericControl("div")
                {
                    ID = "dv" + moduleCode
                };

                div.Attributes.Add("class", "grid-stack-item");
                div.Attributes.Add("data-gs-auto-position", "true");
                // Every tile starts at 3 by 3 and is placed automatically by the client-side grid.
                div.Attributes.Add("data-gs-width", "3");
                div.Attributes.Add("data-gs-height", "3");
                // The counter makes the function name unique, e.g. the third tile shown, for
                // module HR, gets LoadHR2(); dots in the code are stripped where the function is
                // declared and called.
                var funcName = "Load" + moduleCode + i.ToString() + "()";
                string header = "<table><tr><td class='title'>" + moduleDesc + "</td>" +
                                "<td><img id='btnReload_" + id + "' onclick='" + funcName + ";' class='grid-stack-item-header-icon' src='../Images/refresh.png' alt='Reload' /></td>" +
                                "<td><img id='btnCollapse_" + id + "' class='grid-stack-item-header-icon collapsed' src='../Images/up.png' alt='Collapse' /></td>" +
                                "<td><img id='btnMaximize_" + id + "' class='grid-stack-item-header-icon maximize' src='../Images/plus.png' alt='Maximize' /></td>" +
                                "<td><img id='btnClose_" + id + "' class='grid-stack-item-header-icon' src='../Images/cross.png' alt='Close' /></td></tr></table>";

                // The first script defines the loader, the markup adds the header and an empty
                // content div, and the trailing script calls the loader at once. beforeSend fills
                // the content div with the loading screen; on success the response replaces it,
                // and each script element in the response is evaluated so the fragment's scripts
                // run.
                div.InnerHtml = "<script type='text/javascript'>  \n" +
                                "  function " + funcName.Replace(".", "") + " {  \n" +
                                "     try {  \n" +
                                "     jQuery.ajax({   \n" +
                                "         url: 'LoadDashBoard.aspx?" + EncryptUtil.AesEncrypt("module=" + moduleCode) + "',  \n" +
                                "         beforeSend: function() { $('#" + id + "').html(\"" + this.GetLoadingScreen() + "\"); },  \n" +
                                "         success: function(data, textStatus, jqXHR) {   \n" +
                                "             jQuery('#" + id + "').html(jqXHR.responseText); \n" +
                                "             var reponse = jQuery(jqXHR.responseText);   \n" +
                                "             var reponseScript = reponse.filter('script');   \n" +
                                "             jQuery.each(reponseScript, function(idx, val) { eval(val.text); } );   \n" +
                                "         }   \n" +
                                "     });  \n" +
                                "     } catch(h) { alert(h); }  \n" +
                                " }   \n" +
                                "</script> \n" +
                                "<div class='grid-stack-item-header'> " + header + " </div><div id='" + id + "' class='grid-stack-item-content'></div><script type='text/javascript'>  \n" +
                                "   " + funcName.Replace(".", "") + "; \n" +
                                "</script> \n";

                summaryControls.Controls.Add(div);
                // Counts only tiles actually added, so skipped modules do not use up a number.
                i++;
            }

            // The System tile appears only when the token has dashboard text and the solution's
            // own LoadDashboard returns non-null; it has no SummaryControl fallback.
            if (!string.IsNullOrEmpty(SignInToken.SysDashboardText))
            {
                object hasDashboard;

                try
                {
                    hasDashboard = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Web", "Lorrerex.Solution.Web.Core.SolutionProcess", "LoadDashboard", new object[] { true });
                }
                catch
                {
                    hasDashboard = null;
                }

                //Skip module that has no dashboard
                if (hasDashboard != null)
                {
                    // Same tile layout as the module tiles, with a fixed code and title; its image
                    // paths are relative to the current folder instead of '../', and it continues
                    // the counter i.
                    string moduleCode = "System";
                    string moduleDesc = "System";
                    string key = Guid.NewGuid().ToString().Replace("-", "");
                    string id = "dv" + moduleCode + key;
                    HtmlGenericControl div = new HtmlGenericControl("div")
                    {
                        ID = "dv" + moduleCode
                    };

                    div.Attributes.Add("class", "grid-stack-item");
                    div.Attributes.Add("data-gs-auto-position", "true");
                    div.Attributes.Add("data-gs-width", "3");
                    div.Attributes.Add("data-gs-height", "3");
                    var funcName = "Load" + moduleCode + i.ToString() + "()";
                    string header = "<table><tr><td class='title'>" + moduleDesc + "</td>" +
                                    "<td><img id='btnReload_" + id + "' onclick='" + funcName + ";' class='grid-stack-item-header-icon' src='Images/refresh.png' alt='Reload' /></td>" +
                                    "<td><img id='btnCollapse_" + id + "' class='grid-stack-item-header-icon collapse' src='Images/up.png' alt='Collapse' /></td>" +
                                    "<td><img id='btnMaximize_" + id + "' class='grid-stack-item-header-icon maximize' src='Images/plus.png' alt='Maximize' /></td>" +
                                    "<td><img id='btnClose_" + id + "' class='grid-stack-item-header-icon' src='Images/cross.png' alt='Close' /></td></tr></table>";
                    div.InnerHtml = "<script type='text/javascript'>  \n" +
                                    "  function " + funcName.Replace(".", "") + " {  \n" +
                                    "     try {  \n" +
                                    "     jQuery.ajax({   \n" +
                                    "         url: 'LoadDashBoard.aspx?" + EncryptUtil.AesEncrypt("module=" + moduleCode) + "',  \n" +
                                    "         beforeSend: function() { $('#" + id + "').html(\"" + this.GetLoadingScreen() + "\"); },  \n" +
                                    "         success: function(data, textStatus, jqXHR) {   \n" +
                                    "             jQuery('#" + id + "').html(jqXHR.responseText); \n" +
                                    "             var reponse = jQuery(jqXHR.responseText);   \n" +
                                    "             var reponseScript = reponse.filter('script');   \n" +
                                    "             jQuery.each(reponseScript, function(idx, val) { eval(val.text); } );   \n" +
                                    "         }   \n" +
                                    "     });  \n" +
                                    "     } catch(h) { alert(h); }  \n" +
                                    " }   \n" +
                                    "</script> \n" +
                                   "<div class='grid-stack-item-header'> " + header + " </div><div id='" + id + "' class='grid-stack-item-content'></div><script type='text/javascript'>  \n" +
                                    "   " + funcName.Replace(".", "") + "; \n" +
                                    "</script> \n";

                    summaryControls.Controls.Add(div);
                }
            }
        }

        #region //Methods's

        private object InvokeMethod(object[] objParam, string module, string callFullName, string methodName)
        {
            // ModuleEntity maps the code to an assembly FullName; the loader for the Claim module
            // is looked up in that name with '.Business' appended.
            ModuleEntity entity = new ModuleEntity() { Value = module };
            string assemblyName = entity.FullName;

            if (module == "Claim") assemblyName += ".Business";

            // The loader is constructed with the page credential as its only constructor argument.
            object instance = ReflectionUtilSingleton.Instance.CreateInstance(assemblyName ?? "", assemblyName + callFullName, new object[] { Credential });

            dynamic dynamicObj = instance;
            // Late-bound call, so the type only needs a parameterless LoadDashboard; if it lacks
            // one, the binder exception is caught by LoadModuleControl and treated as null.
            dynamic result = dynamicObj.LoadDashboard();

            return result;
        }

        #endregion

        /// <summary>
        /// Uses only single-quoted attributes because the result is inserted into a double-quoted
        /// JavaScript string inside the tile script.
        /// </summary>
        private string GetLoadingScreen()
        {
            StringBuilder stbReturn = new StringBuilder();

            stbReturn.Append("      <div class='loading_screen' align='center'>  ");
            stbReturn.Append("          <table>  ");
            stbReturn.Append("              <tr>  ");
            stbReturn.Append("                  <td>&nbsp;</td>  ");
            stbReturn.Append("                  <td style='width:32px;'><div class='loadingImg' height='32px' width='32px' /></td>  ");
            stbReturn.Append("                  <td>&nbsp;</td>  ");
            stbReturn.Append("              </tr>  ");
            stbReturn.Append("          </table>  ");
            stbReturn.Append("      </div>  ");

            return stbReturn.ToString();
        }

        private void InitControls()
        {
           
            if (Master != null)
            {
                // Hides the master page's 'smb' control when the master has one.
                Control sideMenu = Master.FindControl("smb");
                if (sideMenu != null)
                {
                    sideMenu.Visible = false;
                }
            }

            this.LoadModuleControl();
        }
    }
}
