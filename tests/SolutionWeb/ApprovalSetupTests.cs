using Lorrerex.Misc.Utils;
using Xunit;

namespace Lorrerex.Tests.SolutionWeb
{
    /// <summary>
    /// 049's approval setup fills its category and range lists through the module's approval controller and
    /// leaves a list empty when the controller gives null: TimeSheet's controller has neither method.
    /// </summary>
    public class ApprovalSetupTests
    {
        [Fact]
        public void AListTheModulesControllerLacksGivesNull()
        {
            const string web = "Lorrerex.Solution.TimeSheet.Web.Base";
            Assert.Null(ReflectionUtilSingleton.Instance.InvokeMethod(web, web + ".Approval.ApprovalController", "FillDdlCategory", new object[] { null, null }));
        }
    }
}
