/*
 * Extends the report parameters with three code selection lists, each null until assigned.
 */
using System.Collections.Generic;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.Shared.Chart
{
    public class ChartParam : BaseReportParam
    {
        public List<string> Code1;
        public List<string> Code2;
        public List<string> Code3;
    }
}
