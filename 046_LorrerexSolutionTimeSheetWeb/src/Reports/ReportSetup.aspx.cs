/*
 * Declares the report setup page in this site's Reports namespace as a class with no members of
 * its own, so all of its behavior comes from the inherited base report setup page.
 */
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Misc.Utils;
using WCC = Lorrerex.Web.Controls;
using System.Web.UI.WebControls;
using Lorrerex.Web.Controls;
using System.Web.UI;
using Lorrerex.Solution.Shared.Managers;

namespace Lorrerex.Solution.TimeSheet.Web.Reports
{
    public class ReportSetup : Lorrerex.Solution.TimeSheet.Web.Base.Reports.ReportSetup
    {
    }
}
