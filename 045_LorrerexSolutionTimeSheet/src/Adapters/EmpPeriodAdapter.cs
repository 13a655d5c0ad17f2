/*
 * Maps employee-period query requests onto the BRIRENEX_PERIOD_EMP table by casting an incoming
 * IParam to a concrete parameter type and handing it, with the shared query list and condition
 * map, to another GetQuery overload.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    public partial class EmpPeriodAdapter : BaseAdapter
    {
        public EmpPeriodAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }
        //**************************************************************************
        public override string TableName
        {
            get { return "BRIRENEX_PERIOD_EMP"; }
        }
        //**************************************************************************
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            // Throws InvalidCastException unless iparam is an EmpPeriodParam.
            EmpPeriodParam param1 = (EmpPeriodParam)iparam;
            // Casting to object keeps overload resolution off these IParam overloads, so this call
            // cannot recurse into itself.
            GetQuery((object)param1, queries, conditions);
        }
        //**************************************************************************
        public override void GetQuery<T>(IParam iparam, List<string> queries, Dictionary<string, object> conditions)
        {
            // call overloaded version based on runtime type
            dynamic param = (T)(object)iparam;
            // Because param is dynamic, the overload is chosen at runtime from the object's actual
            // type.
            GetQuery(param, queries, conditions);
        }
    }
}
