/*
 * Builds a dashboard of gridstack widgets, one per module that provides a dashboard. For each
 * module row it tries to create that module's DashboardManager by reflection, or looks for a
 * SummaryControl.ascx in the module folder. Each widget gets a header and an empty content div,
 * plus a script that loads LoadDashBoard.aspx by AJAX with an AES-encrypted module query. A System
 * widget is added last when the sign-in token has dashboard text and SolutionProcess returns a
 * result. The site map bar is hidden before widgets are built.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Core;
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ModuleParam = Lorrerex.Solution.Shared.Core.Entities.ModuleEntity;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseDashboard : BasePage
    {
        protected Label lblTitle;
        protected HtmlGenericControl divParam;
        protected PlaceHolder summaryControls;

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
        }

        private void LoadModuleControl()
        {
            ModuleHandler moduleHandler = new ModuleHandler(Credential, false);
            // Modules are listed as a payroll user when the sign-in method is PayrollLogin.
            var user = SignInToken.LoginMethod == "PayrollLogin";
            DataTable dtModules = moduleHandler.GetModules(user, Credential.Company, false);
            string strComp = Credential.Company;

            if (dtModules != null && dtModules.Rows.Count > 0)
            {
                int i = 0;
                foreach (DataRow dr in dtModules.Rows)
                {
                    var strDescription = dr["DESCRIPTION"].ToTrim();
                    string strModule = dr["CODE"].ToString().Trim();

                    if (string.IsNullOrEmpty(strDescription))
                    {
                        // A blank description falls back to the module code for the widget title.
                        strDescription = strModule;
                    }
                    object typedResult;
                    // Any failure to create or call the module's manager is treated as no
                    // dashboard for that module.
                    try { typedResult = InvokeMethod(new object[] { true }, strModule, strComp, ".Managers.DashboardManager", "LoadDashboard"); }
                    catch { typedResult = null; }

                    // A module gets a widget if its manager returned a value or its summary
                    // control file exists.
                    if (typedResult != null || File.Exists(Server.MapPath("~/" + strModule + "/Controls/SummaryControl.ascx")))
                    {
                        // A dash-free GUID makes each content div id unique across widgets and
                        // reloads.
                        var strUniqueId = Guid.NewGuid().ToString().Replace("-", "");
                        var strControlId = "dv" + strModule + strUniqueId;
                        HtmlGenericControl objDiv = new HtmlGenericControl("div");
                        objDiv.ID = "dv" + strModule;
                        objDiv.Attributes.Add("class", "grid-stack-item");
                        objDiv.Attributes.Add("data-gs-auto-position", "true");
                        objDiv.Attributes.Add("data-gs-width", "3");
                        objDiv.Attributes.Add("data-gs-height", "3");

                        // The loader function name joins module code and widget counter. For
                        // example, module "HR" as the first widget gives LoadHR0(). The counter
                        // rises only when a widget is added.
                        var strCallFunct = "Load" + strModule + i.ToString() + "()";

                        var strHtml = "<table><tr><td class='title'>" + strDescription + "</td>" +
                                        "<td><img id='btnReload_" + strControlId + "' onclick='" + strCallFunct + ";' class='grid-stack-item-header-icon' src='Images/refresh.png' alt='Reload' /></td>" +
                                        "<td><img id='btnCollapse_" + strControlId + "' class='grid-stack-item-header-icon collapse' src='Images/up.png' alt='Collapse' /></td>" +
                                        "<td><img id='btnMaximize_" + strControlId + "' class='grid-stack-item-header-icon maximize' src='Images/plus.png' alt='Maximize' /></td>" +
                                        "<td><img id='btnClose_" + strControlId + "' class='grid-stack-item-header-icon' src='Images/cross.png' alt='Close' /></td></tr></table>";

                        // The script writes the loading markup before the request and puts the
                        // response into the content div. It then runs the response's script
                        // elements with eval, because jQuery html alone does not run them here.
                        objDiv.InnerHtml = "<script type='text/javascript'>  \n" +
                                            "  function " + strCallFunct.Replace(".", "") + " {  \n" +
                                            "     try {  \n" +
                                            "     jQuery.ajax({   \n" +
                                            "         url: 'LoadDashBoard.aspx?" + EncryptUtil.AesEncrypt("module=" + strModule) + "',  \n" +
                                            "         beforeSend: function() { $('#" + strControlId + "').html(\"" + GetLoadingScreen() + "\"); },  \n" +
                                            "         success: function(data, textStatus, jqXHR) {   \n" +
                                            "             jQuery('#" + strControlId + "').html(jqXHR.responseText); \n" +
                                            "             var reponse = jQuery(jqXHR.responseText);   \n" +
                                            "             var reponseScript = reponse.filter('script');   \n" +
                                            "             jQuery.each(reponseScript, function(idx, val) { eval(val.text); } );   \n" +
                                            "         }   \n" +
                                            "     });  \n" +
                                            "     } catch(h) { alert(h); }  \n" +
                                            " }   \n" +
                                            "</script> \n" +
                                            "<div class='grid-stack-item-header'> " + strHtml + " </div>" +
                                            "<div id='" + strControlId + "' class='grid-stack-item-content'></div>" +
                                            "<script type='text/javascript'>  \n" +
                                            "   " + strCallFunct.Replace(".", "") + "; \n" +
                                            "</script> \n";

                        summaryControls.Controls.Add(objDiv);
                        i++;
                    }
                }

                if (!string.IsNullOrEmpty(SignInToken.SysDashboardText))
                {
                    object typedResult;

                    // The System widget is created only when SolutionProcess.LoadDashboard runs
                    // without error and returns a non-null result.
                    try { typedResult = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Web.Base", "Lorrerex.Solution.Web.Base.Core.SolutionProcess", "LoadDashboard", new object[] { true }); }
                    catch { typedResult = null; }

                    if (typedResult != null)
                    {
                        var strModule = "System";
                        var strDescription = "System";
                        var strUniqueId = Guid.NewGuid().ToString().Replace("-", "");
                        var strControlId = "dv" + strModule + strUniqueId;
                        HtmlGenericControl objDiv = new HtmlGenericControl("div");
                        objDiv.ID = "dv" + strModule;
                        objDiv.Attributes.Add("class", "grid-stack-item");
                        objDiv.Attributes.Add("data-gs-auto-position", "true");
                        objDiv.Attributes.Add("data-gs-width", "3");
                        objDiv.Attributes.Add("data-gs-height", "3");

                        // Uses the counter after the last module widget, so the System loader name
                        // does not clash with them.
                        var strCallFunct = "Load" + strModule + i.ToString() + "()";

                        var strHtml = "<table><tr><td class='title'>" + strDescription + "</td>" +
                                        "<td><img id='btnReload_" + strControlId + "' onclick='" + strCallFunct + ";' class='grid-stack-item-header-icon' src='Images/refresh.png' alt='Reload' /></td>" +
                                        "<td><img id='btnCollapse_" + strControlId + "' class='grid-stack-item-header-icon collapse' src='Images/up.png' alt='Collapse' /></td>" +
                                        "<td><img id='btnMaximize_" + strControlId + "' class='grid-stack-item-header-icon maximize' src='Images/plus.png' alt='Maximize' /></td>" +
                                        "<td><img id='btnClose_" + strControlId + "' class='grid-stack-item-header-icon' src='Images/cross.png' alt='Close' /></td></tr></table>";

                        objDiv.InnerHtml = "<script type='text/javascript'>  \n" +
                                            "  function " + strCallFunct.Replace(".", "") + " {  \n" +
                                            "     try {  \n" +
                                            "     jQuery.ajax({   \n" +
                                            "         url: 'LoadDashBoard.aspx?" + EncryptUtil.AesEncrypt("module=" + strModule) + "',  \n" +
                                            "         beforeSend: function() { $('#" + strControlId + "').html(\"" + GetLoadingScreen() + "\"); },  \n" +
                                            "         success: function(data, textStatus, jqXHR) {   \n" +
                                            "             jQuery('#" + strControlId + "').html(jqXHR.responseText); \n" +
                                            "             var reponse = jQuery(jqXHR.responseText);   \n" +
                                            "             var reponseScript = reponse.filter('script');   \n" +
                                            "             jQuery.each(reponseScript, function(idx, val) { eval(val.text); } );   \n" +
                                            "         }   \n" +
                                            "     });  \n" +
                                            "     } catch(h) { alert(h); }  \n" +
                                            " }   \n" +
                                            "</script> \n" +
                                            "<div class='grid-stack-item-header'> " + strHtml + " </div>" +
                                            "<div id='" + strControlId + "' class='grid-stack-item-content'></div>" +
                                            "<script type='text/javascript'>  \n" +
                                            "   " + strCallFunct.Replace(".", "") + "; \n" +
                                            "</script> \n";

                        summaryControls.Controls.Add(objDiv);
                    }
                }

            }
        }

        private object InvokeMethod(object[] objParam, string module, string company, string callFullName, string methodName)
        {
            // The module code is turned into a namespace through the entity's FullName. Claim
            // classes sit one level deeper, under ".Business".
            ModuleParam iInfo = new ModuleParam { Value = module };
            string strNs = iInfo.FullName;
            if (!string.IsNullOrEmpty(company)) Credential.Company = company;
            if (module == "Claim") strNs += ".Business";
            // Creates the manager named by the namespace plus callFullName, giving it the current
            // Credential. LoadDashboard is then called dynamically with no arguments.
            dynamic typedResult = ReflectionUtilSingleton.Instance.CreateInstance(strNs ?? "", strNs + callFullName, new object[] { Credential });
            return typedResult.LoadDashboard();
        }

        private string GetLoadingScreen()
        {
            StringBuilder sb = new StringBuilder();

            // Uses single quotes only, because the result is placed inside a double-quoted
            // JavaScript string.
            sb.Append("      <div class='loading_screen' align='center'>  ");
            sb.Append("          <table>  ");
            sb.Append("              <tr>  ");
            sb.Append("                  <td>&nbsp;</td>  ");
            sb.Append("                  <td style='width:32px;'><div class='loadingImg' height='32px' width='32px' /></td>  ");
            sb.Append("                  <td>&nbsp;</td>  ");
            sb.Append("              </tr>  ");
            sb.Append("          </table>  ");
            sb.Append("      </div>  ");

            return sb.ToString();
        }

        private void InitControls()
        {
            if (Master != null)
            {
                // Hides the master page's "smb" site map bar, which the dashboard does not use.
                Control ctl = Master.FindControl("smb");
                if (ctl != null)
                {
                    ctl.Visible = false;
                }
            }

            LoadModuleControl();
        }
    }
}
