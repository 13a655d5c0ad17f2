/*
 * Extends the shared EmpParam for employee lookups. Field chooses column sets built from employee
 * number, name, IC, cost centre, department and section. OrderBy chooses the sort, and Query holds
 * an EmpQuerys filter object.
 */
using Lorrerex.Solution.Claim.Core.Params.Querys;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class EmployeeParam : Shared.Params.EmpParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            EmpNoEmpName = 2,
            BenefitScheme = 3,
            CostCentre = 4,
            Department = 5,
            Section = 6,
            EmpNoEmpNameIc = 7,
            All = 8,
            EmpNoName = 9,
            CostCentreCode = 10,
            DepartmentCode = 11,
            SectionCode = 12,
            EmpNoNameIc = 13,
            LookUp = 14,
            None = 15,
            /// <summary>
            /// Resign equals Default (0) and EmpName equals EmpNoName (9). Fields.EmpName is 9,
            /// while OrderBys.EmpName is 3.
            /// </summary>
            Resign = Default,
            EmpName = EmpNoName,
        }
        public Fields Field = Fields.Default;
        #endregion

        #region GroupBy
        /// <summary>
        /// Hides the base GroupBy with a field of the shared enum type. It has no initializer, so
        /// it starts at zero, and a reference typed as the base class reads the base field instead.
        /// </summary>
        public new Shared.Params.EmpParam.GroupBys GroupBy;
        #endregion

        #region OrderBy
        public enum OrderBys
        {
            Default = 0,
            Id = 1,
            EmpNo = 2,
            EmpName = 3,
            Name = 4,
            NameAndEmpNo = 5,
            CompcodeEmpno = 6,
            /// <summary>
            /// EMP_NO and AscendingByEmpNo both equal EmpNo (2), so they sort the same way as
            /// EmpNo.
            /// </summary>
            EMP_NO = EmpNo,
            AscendingByEmpNo = EmpNo,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Query
        public EmpQuerys Query = new EmpQuerys();
        #endregion
    }
}
