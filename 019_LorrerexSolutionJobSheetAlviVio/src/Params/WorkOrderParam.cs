/*
 * Carries work order lookup filters by id, company, work order number and Active flag, with a
 * default field choice and ordering by default or work order number.
 */
namespace Lorrerex.Solution.JobSheet.AlviVio.Params
{
    public class WorkOrderParam : Solution.Shared.Params.BaseParam
    {
        public new Fields Field;
        public new GroupBys GroupBy;
        public new OrderBys OrderBy;


        public new Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string CompanyCode;
            public string WorkOrderNo;
            public int? Active;
        }

        public enum Fields
        {
            Default
        }

        public enum OrderBys
        {
            Default,
            WorkOrderNo
        }
    }
}
