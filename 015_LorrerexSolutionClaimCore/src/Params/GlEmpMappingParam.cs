/*
 * Filters GL-to-employee mapping rows by Id, employee number, vendor code and termination date.
 * Field offers Default or Basic, and OrderBy offers Default or Id. ID is an alias of Id (1).
 */
using System;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class GlEmpMappingParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
        }
        public Fields Field = Fields.Default;
        #endregion

        #region GroupBy
        public enum GroupBys
        {
            Default = 0,
        }
        public GroupBys GroupBy = GroupBys.Default;
        #endregion

        #region OrderBy
        public enum OrderBys
        {
            Default = 0,
            Id = 1,
            ID = Id,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            public string EmpNo = string.Empty;
            public string VendorCode = string.Empty;
            /// <summary>
            /// TerminationDate is the only date filter here and starts null. The System import
            /// exists for its DateTime type.
            /// </summary>
            public DateTime? TerminationDate = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
