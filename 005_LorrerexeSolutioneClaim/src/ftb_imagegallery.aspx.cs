/*
 * Hosts an image gallery control in a form; Page_Load is empty, so the page adds no behaviour of
 * its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.Controls;


namespace Lorrerex.eSolution.eClaim
{
    public class ftb_imagegallery : Page
    {
        protected HtmlForm form1;
        protected FreeTextBoxControls.ImageGallery ImageGallery1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
}
}
