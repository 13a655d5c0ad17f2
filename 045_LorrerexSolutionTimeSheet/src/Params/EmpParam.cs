using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    /// <summary>
    /// The shared EmpParam with the time-sheet filters; Query also stands as the shared Query, so the
    /// shared adapter reads the same filters.
    /// </summary>
    public class EmpParam : Shared.Params.EmpParam
    {
        public new Querys Query = new Querys();

        public EmpParam()
        {
            base.Query = Query;
        }

        public new class Querys : Shared.Params.Querys.EmpQuerys
        {
            public string BatchNo;
            public List<string> InWorkGroups;
            public string WorkGroup;
        }
    }
}
