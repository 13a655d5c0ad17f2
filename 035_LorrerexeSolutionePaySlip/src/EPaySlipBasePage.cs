/*
 * Base class for this module's pages, derived from the shared eSolution BasePage; its OnInit and
 * OnPreRender overrides only call the base implementations, so a page built on it behaves as a
 * plain BasePage.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePaySlip
{
    public class EPaySlipBasePage : Lorrerex.eSolution.Class.BasePage
    {

        #region "Baseclass Process (eg. OnInit, OnPreRender)"

        protected override void OnInit(EventArgs e)
        {

            base.OnInit(e);

        }

        protected override void OnPreRender(EventArgs e)
        {

            base.OnPreRender(e);
        }

        #endregion

    }

}
