/*
 * Page class that adds nothing to Core.BasePage, so all its behaviour is inherited.
 */
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Claim.Web.CodeSelection
{
    public class SelectionController : Core.BasePage
    {
    }
}
