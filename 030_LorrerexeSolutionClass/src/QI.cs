/*
 * Pairs an Item string with values; params lets callers list them inline.
 */
namespace Lorrerex.eSolution.Class
{
    public class QI
    {
        public QI(string item, params object[] value)
        {
            this.Item = item;
            this.Value = value;
        }

        public string Item { get; set; }

        public object[] Value { get; set; }
    }
}
