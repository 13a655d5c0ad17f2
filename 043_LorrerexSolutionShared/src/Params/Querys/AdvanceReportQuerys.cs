/*
 * Holds filter values for a report query; the text fields start empty, while the lists and Amount1
 * start null. Date, period and year bounds are strings rather than DateTime, so their format is up
 * to the code that reads them.
 */
using Lorrerex.Solution.Shared.Items;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params.Querys
{
    public class AdvanceReportQuerys
    {
        public string UserId = string.Empty;
        public string Department = string.Empty;
        public List<string> InEmpNo = null;
        public List<string> InCompanyField = null;
        public string EmpNo = string.Empty;
        public string GreaterEqualDate = string.Empty;
        public string LesserEqualDate = string.Empty;
        public string GreaterEqualPeriod = string.Empty;
        public string LesserEqualPeriod = string.Empty;
        public string GreaterEqualYear = string.Empty;
        public string LesserEqualYear = string.Empty;
        public List<MapFieldItem> MapFieldGrouping = null;
        public string Sql = string.Empty;
        public string SubQuery = string.Empty;
        public string LogInPeriod = string.Empty;
        public double? Amount1 = null;
    }
}
