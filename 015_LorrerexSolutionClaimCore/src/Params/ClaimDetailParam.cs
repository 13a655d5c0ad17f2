/*
 * Holds the filters for a claim detail lookup: employee number, transaction number and claim code.
 * Its Field, GroupBy and OrderBy enums each have only a Default member. It can be created empty,
 * or filled from another object through CopyValue.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class ClaimDetailParam : BaseParam
    {
        #region Constructor
        public ClaimDetailParam() { }
        /// <summary>
        /// Hands all population to CopyValue. Which members get filled, and what happens when obj
        /// is null, are decided there, not here.
        /// </summary>
        public ClaimDetailParam(object obj)
        {
            this.CopyValue(obj);
        }
        #endregion

        #region Field
        public enum Fields
        {
            Default = 0,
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
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            /// <summary>
            /// These three filters start as null, unlike the string.Empty defaults that most
            /// sibling Querys classes use.
            /// </summary>
            public string EmpNo = null;
            public string TransNo = null;
            public string ClaimCode = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
