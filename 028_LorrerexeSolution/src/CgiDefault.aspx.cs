using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution
{
    /// <summary>
    /// WebPage class for module 'Default'.
    /// </summary>
    public partial class CgiDefault : BasePage
    {
        #region Event / Handler

        /// <summary>
        /// Triggers when the web page initated.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // All request handling happens inside the CGIInterface constructor, which is given the
            // page; the instance itself is never used again.
            CGIInterface oCGIInterface = new CGIInterface(this.Page);
        }

        #endregion
    }
}
