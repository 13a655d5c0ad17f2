using System;
using System.Web.UI;
using Lorrerex.Web.Misc.Scripts.ClientScripts;
using Lorrerex.Web.Misc.SmartExceptions;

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
