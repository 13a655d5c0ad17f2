/*
 * Declares the time-sheet chart type; it adds no members, so all of its behavior comes from
 * BaseChart.
 */
using Lorrerex.Solution.Shared.Chart;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using System.Web;
using Lorrerex.Web.Controls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Chart
{
    public class Chart:  Lorrerex.Solution.Shared.Chart.BaseChart
    {
        


    }


}
