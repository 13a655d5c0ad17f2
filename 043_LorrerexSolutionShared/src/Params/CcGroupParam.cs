/*
 * Holds filter values in a nested Query object, plus field, group-by and order-by selectors. Each
 * selector starts at its zero member, Default, until a caller sets it.
 */
using System.Collections.Generic;
using Lorrerex.Data;

namespace Lorrerex.Solution.Shared.Params
{
    public class CcGroupParam : BaseParam
    {
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string Module = string.Empty;
            public string EmpNo = string.Empty;
            public string Apply = string.Empty;
            public string Approve = string.Empty;
            public string Role = string.Empty;
            public string Code = string.Empty;
            public string Cc = string.Empty;
            public bool IsEmptyRole = false;
            /// <summary>
            /// Starts as an empty list rather than null, unlike the list filters in ActionParam and
            /// DashboardParam, so values can be added without creating it first.
            /// </summary>
            public List<string> InEmpNo = new List<string>();
        }

        public enum Fields
        {
            Default,
        }
        public Fields Field;

        public enum GroupBys
        {
            Default,
        }
        public GroupBys GroupBy;

        public enum OrderBys
        {
            Default,

            Company_CcTo,
        }
        public OrderBys OrderBy;
    };
};
