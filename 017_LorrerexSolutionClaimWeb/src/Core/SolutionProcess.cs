/*
 * Declares the web-layer SolutionProcess, which inherits everything from Base.Core.SolutionProcess
 * and adds only an empty public constructor.
 */
namespace Lorrerex.Solution.Claim.Web.Core {
    using System.Web;
    using System.Web.UI;
    using System.Web.Security;
    using System.Web.UI.HtmlControls;

    /// <summary>
    /// Summary description for SolutionProcess
    /// </summary>
    public class SolutionProcess : Base.Core.SolutionProcess {
        public SolutionProcess() {
        }
    }
}
