/*
 * Sets the public image_folder field to PathHelper.eClaimImagePath on each load. Before Page_Load
 * runs, the field holds its empty initial value.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public class ucClaimGuide : UserControlBasePage
    {
        public string image_folder = "";
        
        protected void Page_Load(object sender, EventArgs e)
        {
            image_folder = PathHelper.eClaimImagePath;
        }
    }
}
