/*
 * Binds LOG_W3C as the table name. Every query step is left to BaseAdapter.
 */
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Interfaces;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class W3cAdapter:BaseAdapter
    {
        #region Constructor

        public W3cAdapter(DbPointer dbPointer) : base(dbPointer) { }

        #endregion

        #region Common

        public override string TableName { get { return "LOG_W3C"; } }

        #endregion
    }
}
