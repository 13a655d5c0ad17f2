/*
 * Six general-purpose string slots whose meaning this class does not fix.
 */
namespace Lorrerex.Solution.TimeSheet.Items
{
    public class ReportCustomItem
    {
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public string Value3 { get; set; }
        public string Value4 { get; set; }
        public string Value5 { get; set; }
        public string Value6 { get; set; }
    }
}
