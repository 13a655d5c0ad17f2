/*
 * Sets the approval table as the default route table; TableName is left for each derived adapter
 * to assign.
 */
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public class BaseAdapter : Shared.Scanner.Adapters.BaseAdapter
    {
        public override string TableName { get; set; }
        public override string RouteTableName { get; set; } = Core.Resource.TableName.Approval;

        public BaseAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }
    }
}
