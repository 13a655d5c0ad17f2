/*
 * Selects fields and ordering for journal lookups, filtered by Id, a date-time range and a status
 * flag.
 */
using System;
using Lorrerex.Solution.CasualLabour.Params.Querys;

namespace Lorrerex.Solution.CasualLabour.Params
{
    public class JournalParam : BaseParam
    {
        public JournalParam.Fields Field;
        public JournalParam.OrderBys OrderBy;
        public JournalParam.GroupBys GroupBy;
        /// <summary>
        /// Inside the class, Querys resolves to the nested JournalParam.Querys class, which takes
        /// precedence over the imported Params.Querys namespace.
        /// </summary>
        public Querys Query = new Querys();

        public enum Fields
        {            
            Default ,
            Basic
        }
        public enum OrderBys
        {            
            Default ,
            Id ,
            DateTime
        }

        #region QUERYS
        public class Querys
        {
            public int? Id = null;
            public DateTime? GreaterEqualDateTime;
            public DateTime? LesserEqualDateTime;
            /// <summary>
            /// A plain bool, false unless set.
            /// </summary>
            public bool IsNullOrFailStatus;
        }
        #endregion

    }
}
