using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public class BaseAdapter : Shared.Adapters.BaseAdapter
    {
        public BaseAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName { get; set; }
    }
}
