/*
 * Gives the casual labour module a chart class that keeps all of BaseChart's behavior unchanged.
 */
using System.Data.Common;
using Lorrerex.Solution.Shared.Chart;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Chart
{
    public class Chart : BaseChart
    {
    }
}
