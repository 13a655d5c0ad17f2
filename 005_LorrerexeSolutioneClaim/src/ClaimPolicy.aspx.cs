/*
 * Loads the policy message into litPolicyMsg. Each "?" becomes "&nbsp;" first, so the second
 * Replace must match the namespace tag in its already-replaced form.
 */
#region NameSpaces

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;

#endregion

namespace Lorrerex.eSolution.eClaim
{
    /// <summary>
    /// Display claim policy
    /// </summary>
    public partial class ClaimPolicy : BasePage
    {
        protected void Page_Load(object sender, System.EventArgs e)
        {
            PolicyAdapter pl = new PolicyAdapter();
            OpenDB();
            litPolicyMsg.Text = pl.GetPolicyMsg(ref DbConn).Replace("?", "&nbsp;").Replace("<&nbsp;xml:namespace prefix = o /&nbsp;>", string.Empty); 
            CloseDB();
        }
    }
}
