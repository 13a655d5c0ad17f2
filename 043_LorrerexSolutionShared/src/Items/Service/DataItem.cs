/*
 * Pairs a column name with a string value and two flags. The constructor sets both flags false,
 * which is already their bool default.
 */
namespace Lorrerex.Solution.Shared.Items.Service
{
    public class DataItem
    {
        public DataItem()
        {
            CheckNull = false;
            IsCompositeKey = false;
        }
        public string ColumnName { get; set; }
        public string Value { get; set; }
        public bool CheckNull { get; set; }
        public bool IsCompositeKey { get; set; }//Custom as composite key (multi)

    }
}
