/*
 * Declares a settable ASP.NET Page property for implementers to carry.
 */
using System.Web.UI;

namespace Lorrerex.Solution.Language.Utils
{
    public interface IRenderContex
    {
        System.Web.UI.Page page { get; set; }
    }
}
