/*
 * Declares a control type that adds nothing to its base class.
 */
using Lorrerex.Solution.Claim.Core;

namespace Lorrerex.Solution.Claim.Web.Controls
{
    public class IconLegend : ControlBagePage
    {
    }
}
