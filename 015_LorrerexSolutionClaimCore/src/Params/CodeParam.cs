using Lorrerex.Solution.Claim.Core.Params.Querys;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Module;
using FlexCel.Core;

namespace Lorrerex.Solution.Claim.Core.Params
{
    /// <summary>
    /// Selects codes. Field picks one set of columns; for example Code returns the claim code or
    /// the setting code.
    /// </summary>
    public class CodeParam : Shared.Params.CodeParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Id = 1,
            /// <summary>
            /// ClaimCode or SettingCode
            /// </summary>
            Code = 2,
            /// <summary>
            /// ClaimCodeName or SettingCodeDesc
            /// </summary>
            CodeDescription = 3,
            Category = 4,
            CategoryCode = 5,
            ClaimSetting = 6,
            ClaimTemplate = 7,
            CompanyCurrency = 8,
            GlCostCentre = 9,
            SubClaim = 10,
            BenefitScheme = 11,
            Template = 12,
            ClaimCodeDetail = 13,
            IsTransportClaim = 14,
            IncludePending = 15,
            Method = 16,
            MapChildCode = 17,
            FlowGroup = 18,
            DefaultValue = 19,
            TravelSetting = 20,
            ClaimCode = 21,
            Custom = 22,
        }
        public Fields Field = Fields.Default;
        #endregion

        #region GroupBy
        /// <summary>
        /// The new keyword hides the inherited GroupBy with the shared CodeParam type; a caller
        /// that sees this object as the shared type gets the hidden field, not this one.
        /// </summary>
        public new Shared.Params.CodeParam.GroupBys GroupBy;
        #endregion

        #region OrderBy
        public enum OrderBys
        {
            Default = 0,
            Id = 1,
            Code = 2,
            Desc = 3,
            ClaimCode_Code = 4,
            CompanyCode_Code = 5,
            /// <summary>
            /// Sorts by code, then description, then flow group.
            /// </summary>
            Code_Description_FlowGroup = 6,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public CodeQuerys Query = new CodeQuerys();
        #endregion

        #region Scheme
        /// <summary>
        /// Holds its own scheme filters, kept apart from the code filters in Query.
        /// </summary>
        public MedSchParam Scheme = new MedSchParam();
        #endregion
    }
}
