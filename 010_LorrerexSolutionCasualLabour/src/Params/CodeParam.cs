/*
 * Extends the shared code parameters with casual-labour field and order choices and a CodeQuerys
 * filter object. The constructor makes the shared base Query and this class's Query the same
 * object.
 */
using Lorrerex.Solution.CasualLabour.Params.Querys;

namespace Lorrerex.Solution.CasualLabour.Params
{
    public class CodeParam : Shared.Params.CodeParam
    {
        public CodeParam.Fields Field;
        public GroupBys GroupBy;
        public CodeParam.OrderBys OrderBy;
        public CodeQuerys Query = new CodeQuerys();
        /// <summary>
        /// Points the base Query at this instance's CodeQuerys, so filters set through either
        /// reference land on one object.
        /// </summary>
        public CodeParam() { base.Query = Query; }

        public enum Fields
        {            
            Default ,
            Basic ,
            CostCentre,
            EventShift,
            /// <summary>Code and description, for drop-down lists.</summary>
            Code,
            /// <summary>The rate list (RATETABLE) of a cost centre.</summary>
            Rate,
            Description,
            /// <summary>
            /// Enum names are case-sensitive, so Code, CODE, Description and DESC are all separate
            /// members with their own values.
            /// </summary>
            AllCode_,
            CODE_DESC,
            CODE
        }

        public enum OrderBys
        {            
            Default ,
            Code ,
            Desc,
            Table,
            Description,
            CodeDesc,
            DESC,
            CODE
        }

    }
}
