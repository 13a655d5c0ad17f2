/*
 * Selects fields and ordering for rate detail rows, filtered by Id, parent link, rate code, code,
 * employee type and rate type.
 */
namespace Lorrerex.Solution.CasualLabour.Params
{
    public class RateDetailParam : BaseParam
    {
        public RateDetailParam.Fields Field;
        public RateDetailParam.OrderBys OrderBy;
        public RateDetailParam.GroupBys GroupBy;
        public Querys Query = new Querys();

        public enum Fields
        {            
            Default ,
            Basic
        }

        public enum OrderBys
        {            
            Default ,
            Code ,
            /// <summary>
            /// Orders by code, then employee type, then rate type.
            /// </summary>
            Code_EmpType_RateType,
            Code_Asc
        }

        #region QUERYS
        public class Querys
        {
            public int? Id;
            /// <summary>
            /// Points to the parent rate record; null leaves the link unfiltered.
            /// </summary>
            public int? LinkId;
            public string RateCode;
            public string Code;
            public string EmpType;
            public string RateType;
        }

        #endregion
    }
}
