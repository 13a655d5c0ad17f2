using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
    public partial class ClaimPolicy
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected ucPageNavigation ucPageNavigation1;
        protected System.Web.UI.WebControls.Literal litPolicyMsg;
    }
}
