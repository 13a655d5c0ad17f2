/*
 * Serves as the common base page for eLeave pages; both overrides only pass control on to
 * BasePage.
 */
using System;
using System.Web;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave
{
    public class ELeaveBasePage : BasePage
    {
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }
    }
}
