/*
 * Selects fields and ordering for rate lookups, filtered by Id, a list of Ids, code and an active
 * flag.
 */
using System.Collections.Generic;
namespace Lorrerex.Solution.CasualLabour.Params
{
    public class RateParam : BaseParam
    {
        public RateParam.Fields Field;
        public RateParam.OrderBys OrderBy;
        public RateParam.GroupBys GroupBy;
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
            Code,
            /// <summary>
            /// ID and Id are separate members, since enum names are case-sensitive.
            /// </summary>
            ID,
            Code_Asc
        }

        #region QUERYS
        public class Querys
        {
            public int? Id;
            public List<int> InId;
            public string Code;
            /// <summary>
            /// A plain bool, so it is false unless a caller sets it.
            /// </summary>
            public bool Active;
        }

        #endregion
    }
}
