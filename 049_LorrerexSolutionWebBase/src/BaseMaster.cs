/*
 * Master page base that data-binds the page header during Page_Init, so binding expressions in the
 * header markup are evaluated on each request.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseMaster : MasterPage
    {
        /// <summary>
		/// Data-binds the page header.
		/// </summary>
		protected void Page_Init(object sender, EventArgs e)
        {
            this.Page.Header.DataBind();
        }
    }
}
