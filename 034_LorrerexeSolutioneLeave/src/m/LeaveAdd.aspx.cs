/*
 * Marks the first footer tab active on the page's first load by setting MenuIndex on the master
 * page's footer control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave.m.Controls;

namespace Lorrerex.eSolution.eLeave.m
{
    public partial class LeaveAdd : mBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControl();
            }
        }

        /// <summary>
        /// Called from Page_Load, which ASP.NET raises on the page before its child controls' Load,
        /// so the footer sees the new index in its own Page_Load. A missing ucFooter, or one of
        /// another type, is skipped.
        /// </summary>
        private void InitControl()
        {
            Footer ucFooter = Master.FindControl("ucFooter") as Footer;
            if (ucFooter != null) ucFooter.MenuIndex = "0";
        }
    }
}
