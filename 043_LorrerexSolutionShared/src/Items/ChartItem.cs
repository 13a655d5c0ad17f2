/*
 * One chart point with its position in Index, a label, a colour string and a numeric Value.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class ChartItem
    {
        public int Index { get; set; }
        public string Label { get; set; }
        public string Color { get; set; }
        public double Value { get; set; }
    }
}
