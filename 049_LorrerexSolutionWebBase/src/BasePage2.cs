/*
 * Base page that, when the IllegalQueryString config key is "1", rejects any request carrying both
 * __VIEWSTATE and __VIEWSTATEGENERATOR in its query string by throwing during OnInit.
 */
using System;
using System.Web;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;

namespace Lorrerex.Solution.Web.Base
{
    /// <summary>
    /// Process the page's class generally.
    /// </summary>
    public abstract class BasePage2 : System.Web.UI.Page
   {
        protected override void OnInit(EventArgs e)
        {
            if (Context != null)
            {
                // The check runs before base initialization, so a rejected request stops there.
                IllegalQueryString();
            }

            base.OnInit(e);
        }
        
        private void IllegalQueryString()
        {
            if (ConfigUtil.Key("IllegalQueryString") == "1")
            {
                if (!String.IsNullOrEmpty(Request.QueryString["__VIEWSTATEGENERATOR"])
                     && !String.IsNullOrEmpty(Request.QueryString["__VIEWSTATE"]))
                    throw new Exception(String.Format(Alert.IllegalQueryString));
            }
        }
    }
}
