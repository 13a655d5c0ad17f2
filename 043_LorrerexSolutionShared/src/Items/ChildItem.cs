/*
 * Public fields naming a child table, its parent and child link fields, and a nullable link id.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class ChildItem
    {
        public string TableName;
        public string ParentField;
        public string ChildField;
        public int? LinkId;
    }
}
