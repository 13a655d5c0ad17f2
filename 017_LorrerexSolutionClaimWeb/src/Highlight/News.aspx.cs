/*
 * Shows the "CLM" category news text, but only to users whose credential role is "emp".
 * InitControls runs first on every request: it turns off caching, hides divMain when there is no
 * role, and otherwise records the location. Page_Load then binds the news on the first request for
 * "emp" users and hides divMain for any other role. The text gets the same "?" to "&nbsp;"
 * replacement and tag stripping as the landing page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core;
using Lorrerex.Solution.Claim.Web.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Highlight
{
    public partial class News : BasePage
    {
        // ReSharper disable InconsistentNaming
        /// <summary>
        /// Page load event handler.
        /// </summary>
        /// <param name="sender">Referece of caller control.</param>
        /// <param name="e">Event arguments.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // The match is exact and case-sensitive, so any value other than "emp", including an
            // empty role, takes the default branch.
            switch (Credential.Role)
            {
                case "emp":

                    if (!Page.IsPostBack)
                    {
                        BindData();
                    }                    
                    break;
                default:
                    // For an empty role this repeats the hiding already done in InitControls.
                    divMain.Visible = false;
                    break;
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
        /// Bind data for news.
        /// </summary>
        private void BindData()
        {
            var param = new NewsParam { 
                Field = NewsParam.Fields.Category, 
                Query = 
                {
                    Category = "CLM"
                }
            };
            var news = Handler.GetEntity<NewsEntity>(param);

            // Nothing is written when the entity is missing or its text is empty, so the literal
            // keeps its markup default.
            if (news != null && !string.IsNullOrEmpty(news.News))
                litNews.Text = news.News.Replace("?", "&nbsp;").Replace("<&nbsp;xml:namespace prefix = o /&nbsp;>","");
        }

        /// <summary>
        /// Initialize control.
        /// </summary>
        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if (string.IsNullOrEmpty(Credential.Role))
            {
                divMain.Visible = false;
            }
            else SignInToken.Location = "News";
        }
        #endregion Method

        // ReSharper restore InconsistentNaming
    }
}
