/*
 * Contract for objects that carry a settable ASP.NET Page.
 */
using System.Web;
using System.Web.UI;

namespace Lorrerex.Solution.Language
{
    public interface IRenderContex
    {
        Page page { get; set; }
    }
}
