/*
 * Selects fields and ordering for log lookups, filtered by Id, employee number and a time range
 * held as a pair.
 */
using System;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.CasualLabour.Params
{
    public class LogParam : BaseParam
    {
        public LogParam.Fields Field;
        public LogParam.OrderBys OrderBy;
        public LogParam.GroupBys GroupBy;
        public Querys Query = new Querys();

        public enum Fields
        {
            Default,
            Basic
        }

        public enum OrderBys
        {
            Default,
            Id
        }

        #region QUERYS
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// Starts as an empty string, not null, unlike the other filters here.
            /// </summary>
            public string EmpNo = string.Empty;
            /// <summary>
            /// Holds a start and end time pair; null means no range is set.
            /// </summary>
            public Tuple<DateTime?, DateTime?> BetweenTime = null;
        }

        #endregion
    }
}
