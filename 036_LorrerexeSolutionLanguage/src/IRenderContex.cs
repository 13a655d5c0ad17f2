/*
 * Declares one settable Page property for implementers to carry.
 */
using System.Web.UI;

namespace Lorrerex.eSolution.Language
{
    public interface IRenderContex
    {
        Page page { get; set; }
    }
}
