/*
 * Plain holder pairing a table and column name with SQL text.
 */
namespace Lorrerex.Solution.Shared.Index.Items
{
    public class IndexItem
    {
        public string TableName { get; set; }
        public string ColumnName { get; set; }
        public string Sql { get; set; }
    }
}
