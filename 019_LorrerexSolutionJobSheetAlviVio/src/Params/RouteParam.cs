/*
 * Carries route lookup filters and field, grouping and ordering choices, built on the TimeSheet
 * base param rather than the shared one used by the other params here.
 */
using System;

namespace Lorrerex.Solution.JobSheet.AlviVio.Params
{
    public class RouteParam : Solution.TimeSheet.Params.BaseParam
    {
        public new Fields Field;
        public new GroupBys GroupBy;
        public new OrderBys OrderBy;


        public new Querys Query = new Querys();

        public class Querys
        {
            /// <summary>
            /// These filters start as empty strings rather than null, and Key2 has separate lower
            /// and upper bound fields.
            /// </summary>
            public string Flow = String.Empty;
            public string EmpNo = String.Empty;
            public string Key1 = String.Empty;
            public string GreaterEqualKey2 = String.Empty;
            public string LesserEqualKey2 = String.Empty;
        }

        public enum Fields
        {
            Default, 
            Key1
        }

        public enum GroupBys
        {
            Default, 
            Key1
        }

        public enum OrderBys
        {
            Default, 
            Key1
        }
    }
}
