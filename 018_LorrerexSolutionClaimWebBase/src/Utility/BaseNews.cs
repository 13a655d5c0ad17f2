/*
 * Shows the claim module's news text to employees. Page_Load binds it once on the first request
 * for the emp role and hides the main container for every other role. BindData fetches the news
 * entity for category CLM through Handler and writes its text into a Literal after two string
 * replacements.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;

namespace Lorrerex.Solution.Claim.Web.Base.Utility
{
    public class BaseNews : BasePage
    {
        #region Controls

        protected HtmlGenericControl divMain;
        protected ScriptManager ScriptManager1;
        protected Literal litNews;

        #endregion

        #region Event : Page Event

        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();

            // Only the emp role sees the news; any other role, including an empty one that
            // InitControls has already handled, gets divMain hidden.
            switch (Credential.Role)
            {
                default:
                    divMain.Visible = false;
                    break;

                case "emp":
                    if (!Page.IsPostBack)
                    {
                        BindData();
                    }
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        { 
        }

        #endregion

        #region Method : BindData

        private void BindData()
        {
            // Passes Fields.None with CLM as the only query value; the single entity that
            // Handler.GetEntity returns is what the page shows.
            var p = new Lorrerex.Solution.Claim.Core.Params.NewsParam
            {
                Field = Lorrerex.Solution.Claim.Core.Params.NewsParam.Fields.None,
                Query = { Category = "CLM" }
            };
            var entity = Handler.GetEntity<Lorrerex.Solution.Claim.Core.Entities.NewsEntity>(p);
            // A missing entity or a null News body leaves the literal empty instead of failing.
            if (entity == null || entity.News == null)
            {
                litNews.Text = String.Empty;
                return;
            }
            // Each "?" is replaced with a non-breaking space first. That is why the second Replace
            // has to match "&nbsp;" inside the xml:namespace tag. Reversing the two calls would
            // leave the tag in place.
            litNews.Text = entity.News
                .Replace("?", "&nbsp;")
                .Replace("<&nbsp;xml:namespace prefix = o /&nbsp;>", "")
                ;
        }


        #endregion

        #region Method : InitControls

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            if(String.IsNullOrEmpty(Credential.Role))
            {
                divMain.Visible = false;
                return; 
            }

            SignInToken.Location = "News";
        }

        #endregion
    }
}
