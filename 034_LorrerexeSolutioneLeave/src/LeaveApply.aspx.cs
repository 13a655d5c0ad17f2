/*
 * Declares the leave application page's form, site map bar and script manager fields. Its load
 * handler is empty, so this code-behind adds no behaviour of its own.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.eLeave.Adapter;

namespace Lorrerex.eSolution.eLeave
{
    public class LeaveApply : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected System.Web.UI.ScriptManager ScriptManager1;




        protected void Page_Load(object sender, System.EventArgs e)
        {

        }

    } // class
	    
} // namespace
