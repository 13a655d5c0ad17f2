/*
 * Forwards an advanced report query parameter, checked against a chosen type, to a GetReportQuery
 * overload that is picked at run time.
 */
namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// 报表高级查询
    /// </summary>
    public partial class AdvanceReportAdapter : BaseAdapter
    {
        public AdvanceReportAdapter(Lorrerex.Shared.Items.DbPointer dbPointer) : base(dbPointer)
        {

        }


        /// <summary>
        /// 高级查询，查询模板的获取
        /// </summary>
        public virtual void GetReportQuery<T>(Lorrerex.Shared.Interfaces.IParam iparam)
        {
            // The cast to T throws if iparam is not a T; dynamic then selects the overload from
            // the argument's runtime type.
            GetReportQuery((dynamic)(T)(object)iparam);
        }

    }
}
