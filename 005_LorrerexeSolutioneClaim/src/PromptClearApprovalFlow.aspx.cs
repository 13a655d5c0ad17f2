/*
 * The page inherits ApprovalFlowBasePage and adds no logic. Page_Load is empty, and the btnYes
 * button declared for it has no click handler in this class.
 */
using System;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim
{
    public partial class PromptClearApprovalFlow : ApprovalFlowBasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

    }

}
