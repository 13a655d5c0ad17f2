/*
 * Fills pnlControl with travel-calendar detail markup when both id and ccode request parameters
 * are present, and otherwise leaves it empty. It looks up the template file for ccode, loads its
 * XML as a DataView, and has TravelCalendarManager build markup for record id.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;

namespace Lorrerex.eSolution.eClaim
{
    public class TravelCalendarDetail : FrontEndBasePage
    {
        protected HtmlForm form1;
        protected Panel pnlControl;

        #region Page_Load
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.Params["id"] != null && Request.Params["ccode"] != null)
            {
                string sDetails = string.Empty;

                // One open connection, shared by ref, serves the template lookup and the detail
                // query, and is closed before the markup is added.
                OpenDB();
                TemplateHelper tempHelper =  new TemplateHelper();
                string sFile = tempHelper.GetTemplateFileName(ref DbConn, Request.Params["ccode"]);
                DataView dv = tempHelper.GetTemplateXml(sFile);

                sDetails = new TravelCalendarManager().GetPopupTravelCalendar(ref DbConn, dv, Request.Params["id"].ToInt());
                CloseDB();
                pnlControl.Controls.Add(new LiteralControl(sDetails));
            }
        }
        #endregion
    }
}
