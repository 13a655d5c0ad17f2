/*
 * Holds the field, order and group selectors plus filter values for a cache lookup, with the
 * filters gathered in a Querys object.
 */
using System;

namespace Lorrerex.Solution.CasualLabour.Params
{
    public class CacheParam : BaseParam
    {
        public CacheParam.Fields Field;
        public CacheParam.OrderBys OrderBy;
        /// <summary>
        /// GroupBys is not declared here, so it is the one inherited through BaseParam.
        /// </summary>
        public CacheParam.GroupBys GroupBy;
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
            public string Nric;
            public DateTime? Date;            
            /// <summary>
            /// A plain bool, so it is false unless a caller sets it.
            /// </summary>
            public bool TimeOutIsNull;            
        }
        #endregion

    }
}
