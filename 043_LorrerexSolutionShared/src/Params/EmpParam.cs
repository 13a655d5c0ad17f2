/*
 * Carries the choices for an employee query: which column set to use (Field), grouping and
 * ordering as enums, and the filter values in an EmpQuerys. Many enum names are aliases that share
 * a value with another member, so several spellings select the same case. An instance can be built
 * empty or from another object through CopyValue.
 */
using Lorrerex.Solution.Shared.Params.Querys;

namespace Lorrerex.Solution.Shared.Params
{
    public class EmpParam : BaseParam
    {
        #region "Constructors"

        public EmpParam() { }

        /// <summary>
        /// Field initializers run before this body, so Query already holds a fresh EmpQuerys when
        /// this, obj and a null third argument are handed to CopyValue.
        /// </summary>
        public EmpParam(object obj)
        {
            Lorrerex.Misc.Extensions.CopyValue(this, obj, null);
        }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            Basic,
            Count,
            Custom,
            All,
            AllColumns = All,
            Authorise,
            IdEmpNoEmpNameBatchNoHiredDateTerminationDateEmailAcNoPayTypePayGroupWorkGroupPatternCodeNational,
            /// <summary>
            /// EmpNo takes the long member's value (6), and OptRecord continues from it as 7; the
            /// count runs on to EMP_NO_AND_NAME at 20.
            /// </summary>
            EmpNo = IdEmpNoEmpNameBatchNoHiredDateTerminationDateEmailAcNoPayTypePayGroupWorkGroupPatternCodeNational,
            OptRecord,
            WithResigned,
            EmpInfo,
            SupNo,
            Base,
            BatchNo,
            Simple,
            Emp,
            MachineNo,
            EmpCodeMaster,
            CcEmail,
            CodeList,
            /// <summary>
            /// CustomField has its own value (19), unlike Custom (3), which the aliases below
            /// reuse.
            /// </summary>
            CustomField,
            EMP_NO_AND_NAME,
            Name = Custom, EmpNoName = Custom, Email = Custom, Sql = Custom, Closed = Custom, Joined = Custom, Full = Custom,
            LoginIdAndGrace = Basic,
            EmpNoWithNameAndAlias = Basic,
            EMP_NAME_TERMINATION_DATE_TERTIARY = All, EMP_NO = EmpNo, Personal = All, Minimum = Basic,
        }


        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
            Default,
            Custom,
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            EmpNo,
            EmpName,
            EmpAlias,
            Custom,
            SupNo,
            /// <summary>
            /// EmpNoAsc and Code both equal EmpNo (1), and Order2 equals Custom (4).
            /// </summary>
            EmpNoAsc = EmpNo, Code = EmpNo,
            Order2 = Custom
        }
        #endregion

        #region "Query"
        public EmpQuerys Query = new EmpQuerys();

        #endregion


    }
}
