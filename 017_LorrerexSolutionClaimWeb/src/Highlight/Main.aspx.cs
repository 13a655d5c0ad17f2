/*
 * Renders the landing page's greeting label and the "CLM" news literal, then sets the
 * travel-request flag when the module is Travel. Page_Load records the location on every request,
 * but the data binding and the flag run only on the first request, with BindData before
 * InitDefaultSetting. BindData takes the employee name and module from the sign-in and credential
 * objects. It fetches the news entity by category and writes its text into litNews only when that
 * text is non-empty.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Highlight
{
    public partial class Main : BasePage
    {
        /// <summary>
        /// Page load event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {           
            // Set on every request, postbacks included, so the location is current whatever
            // triggered the request.
            SignInToken.Location = "Highlight";

            // init.
            if (!Page.IsPostBack)
            {
                // Runs only on the initial request, not when the page posts back to itself.
                BindData();
                InitDefaultSetting();
            }
        }

        /// <summary>
        /// Page unload event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Unload(object sender, EventArgs e)
        {
            
        }

        #region Method

        /// <summary>
        /// Bind data for main page.
        /// </summary>
        private void BindData()
        {
            // For example, a 14:xx request with module "Travel" yields "Good Afternoon <name>.
            // Welcome to Travel Module."
            lblHello.Text = GetGreeting(SignInToken.EmpName,Credential.Module);

            var param = new NewsParam
                        {
                            Field = NewsParam.Fields.Category,
                            Query =
                            {
                                Category = "CLM"
                            }
                        };
            var news = Handler.GetEntity<NewsEntity>(param);

            // The order of the two replacements matters: every "?" becomes "&nbsp;" first, so the
            // tag being removed can only match in its "&nbsp;" form.
            if (news != null && !string.IsNullOrEmpty(news.News))
                litNews.Text = Handler.GetEntity<NewsEntity>(param).News.Replace("?","&nbsp;").Replace("<&nbsp;xml:namespace prefix = o /&nbsp;>","");
        }

        /// <summary>
        /// Get greeting.
        /// </summary>
        /// <param name="empName">Employee name.</param>
        /// <param name="module">Module.</param>
        /// <returns>String greeting.</returns>
        private string GetGreeting(string empName, string module)
        {
            string greeting;
            
            // Hour boundaries are 0–11 morning, 12–17 afternoon and 18–23 evening; for example,
            // hour 12 is afternoon and hour 18 is evening.
            if (DateTime.Now.TimeOfDay.Hours >= 18)
                greeting = "Good Evening ";
            else if (DateTime.Now.TimeOfDay.Hours >= 12)
                greeting = "Good Afternoon ";
            else
                greeting = "Good Morning ";
         
            return greeting + empName + ". Welcome to " + module + " Module.";
        }

        /// <summary>
        /// Initialize default setting for window theme indicator.
        /// </summary>
        private void InitDefaultSetting()
        {
            // Equals is an exact, case-sensitive match, so "travel" would leave the flag unset.
            if (Credential.Module.Equals("Travel"))
                ClaimToken.EnableTravelRequest = true;
        }

        #endregion Method
    }
}
