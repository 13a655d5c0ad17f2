/*
 * Describes a query over employee progression records: the enums pick the column set, grouping and
 * sort, and Querys holds optional filters as nullable values and lists. A new instance has Field
 * and GroupBy at Default but OrderBy at EffectiveDateDesc, because that enum has no Default and
 * its first member is zero.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params
{
    public class EmpProsParam : BaseParam
    {
        #region "Constructors"

        public EmpProsParam() { }
        #endregion

        #region "Fields"    
        public Fields Field;

        public enum Fields
        {
            Default,
            Basic,
            MaxRecord,
            EmpCode,
            EmpCode_PROGRESSION_DATE,
            EmpNo,
            EmpJoinDate
        }
        
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
            Default,                        
            EmpCodeCodes
           
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {                      
            EffectiveDateDesc,
            EmpCodeProgressionDateDesc
           
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {            
            /// <summary>
            /// Unlike most query classes here, the string filters start as null rather than empty.
            /// </summary>
            public int? Id = null;
            public string EmpCode = null;
            public List<string> InEmpCode = null;
            public string Code = null;
            public List<string> InCode = null;
            /// <summary>
            /// Each range is a pair of nullable dates, and the pair itself may also be null, so
            /// three levels need checking: the Tuple, then Item1 and Item2.
            /// </summary>
            public Tuple<DateTime?, DateTime?> BetweenEffectiveDate = null;
            public DateTime? EffectiveDateBefore = null;            
            public Tuple<DateTime?, DateTime?> BetweenProgressionDate = null;     
        }

        #endregion


    }
}
