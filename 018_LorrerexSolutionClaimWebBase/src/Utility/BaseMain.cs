/*
 * Fills the claim landing page on the first request: a time-of-day greeting naming the employee
 * and module, and the news text for category CLM. It also switches travel requests on when the
 * module is Travel.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Base.Core;

namespace Lorrerex.Solution.Claim.Web.Base.Utility
{
    public class BaseMain : BasePage
    {
        protected ScriptManager ScriptManager1;
        protected Label lblHello;
        protected Literal litNews;

        protected void Page_Load(object sender, EventArgs e)
        {
            SignInToken.Location = "Highlight";

            if (!Page.IsPostBack)
            {
                BindData();
                InitDefaultSetting();
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        private void BindData()
        {
            lblHello.Text = GetGreeting(SignInToken.EmpName, Credential.Module);

            var param = new NewsParam
            {
                Field = NewsParam.Fields.Content,
                Query = { Category = "CLM" }
            };
            var entity = Handler.GetEntity<NewsEntity>(param);
            // The second Replace matches text produced by the first one, because its pattern
            // contains the &nbsp; that replaced each question mark; the two calls must stay in
            // this order.
            if (entity != null && !string.IsNullOrEmpty(entity.News)) litNews.Text = Handler.GetEntity<NewsEntity>(param).News
                .Replace("?", "&nbsp;")
                .Replace("<&nbsp;xml:namespace prefix = o /&nbsp;>", "");
        }

        /// <summary>
        /// Uses the server clock. Hour 18 or later gives evening, 12 to 17 afternoon, and earlier
        /// hours morning; at 13:00 with module Claim the result is "Good Afternoon " + name + ".
        /// Welcome to Claim Module."
        /// </summary>
        private string GetGreeting(string empName, string module)
        {
            string greeting;
            if (DateTime.Now.TimeOfDay.Hours >= 18) greeting = "Good Evening ";
            else if (DateTime.Now.TimeOfDay.Hours >= 12) greeting = "Good Afternoon ";
            else greeting = "Good Morning ";

            return greeting + empName + ". Welcome to " + module + " Module.";
        }

        private void InitDefaultSetting()
        {
            // The comparison is case-sensitive and only ever sets the flag to true.
            if (Credential.Module.Equals("Travel"))
                ClaimToken.EnableTravelRequest = true;
        }
    }
}
