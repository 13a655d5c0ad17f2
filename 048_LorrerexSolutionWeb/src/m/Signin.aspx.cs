/*
 * Mobile sign-in page that reuses BaseSignIn with Mobile fixed to "1".
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Lorrerex.Solution.Web.m
{
    public partial class Signin : Web.Base.BaseSignIn
    {
        protected override string Mobile { get { return "1"; } }
    }
}
