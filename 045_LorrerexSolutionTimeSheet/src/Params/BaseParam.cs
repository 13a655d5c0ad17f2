using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    /// <summary>
    /// Shared base for the time-sheet query parameters: the column lists a sheet's setup picks.
    /// </summary>
    public class BaseParam : Shared.Params.BaseParam
    {
        public CustomFields CustomField = new CustomFields();

        public class CustomFields
        {
            public List<string> SumSheet;
            public List<string> WeeklySheet;
            public List<string> OtReqSheet;
            public List<string> TimeSheetBreak;
        }
    }
}
