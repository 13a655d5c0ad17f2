/*
 * Calls the inherited LoadDashBoardData on every load, postbacks included; all remaining behavior
 * lives in the base page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Handlers;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseLoadDashBoard : BaseLoadDashBoardPage
    {        
        #region Page Events
        protected void Page_Load(object sender, EventArgs e)
        {            
            LoadDashBoardData();
        }
        #endregion
    }
}
