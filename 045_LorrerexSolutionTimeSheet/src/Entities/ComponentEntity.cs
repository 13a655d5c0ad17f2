/*
 * Plain holder of a rate, hours, amount, a flag and text, with no base class or column mapping.
 */
namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class ComponentEntity
    {
        public double Rate { get; set; }
        public double Hour { get; set; }
        public double Amount { get; set; }
        public bool HasAmountField { get; set; }
        public string Text { get; set; }
    }
}
