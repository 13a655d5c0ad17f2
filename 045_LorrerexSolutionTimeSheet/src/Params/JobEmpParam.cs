/*
 * Carries the filters for employee job queries: by Id, Code, Category, or one or several
 * employees. Only Default exists for the column, grouping and ordering choices.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class JobEmpParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default }
        public enum GroupBys { Default }
        public enum OrderBys { Default }

        public class Querys
        {
            public string Category;
            public string Code;
            public string EmpNo;
            public int? Id;
            /// <summary>
            /// A list of employees, set next to or instead of the single EmpNo.
            /// </summary>
            public List<string> InEmpNo;
        }
    }
}
