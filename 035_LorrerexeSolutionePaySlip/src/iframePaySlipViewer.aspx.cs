/*
 * Sends the PDF bytes held in session under "ipdf" straight to the browser as an inline
 * application/pdf named payslip.pdf, replacing the page's own output. When that entry is absent,
 * the page renders normally.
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
    public partial class iframePaySlipViewer : EPaySlipBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Returning early leaves the normal page rendering in place.
            if (HttpContext.Current.Session["ipdf"] == null) return;

            Response.Clear();
            Response.ClearHeaders();
            Response.ClearContent();
            Response.ContentType = "application/pdf";
            Response.AddHeader("content-disposition", "inline;filename=payslip.pdf");
            // The session value must be a byte[]; any other type makes this cast throw.
            Response.BinaryWrite((byte[])HttpContext.Current.Session["ipdf"]);
            Response.Flush();
            // Ending the response here stops the page markup from being appended after the PDF.
            Response.End();
        }
    }
}
