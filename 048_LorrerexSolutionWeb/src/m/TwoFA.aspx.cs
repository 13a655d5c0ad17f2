using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Solution.Web.Base;

namespace Lorrerex.Solution.Web.m
{
    public partial class TwoFA : BaseTwoFA
    {

    }
}
