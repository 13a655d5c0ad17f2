/*
 * Binds the page header on init so data-binding expressions inside it are evaluated.
 */
using System;
using System.Web.UI;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseDialog : MasterPage
    {
        protected void Page_Init(object sender, EventArgs e)
        {
            Page.Header.DataBind();
        }
    }
}
