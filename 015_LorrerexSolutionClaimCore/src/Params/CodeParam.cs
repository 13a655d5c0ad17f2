/*
 * Extends the shared CodeParam for code-table lookups. Field selects which columns or joined data
 * come back, OrderBy selects the sort, GroupBy reuses the shared enum, and Query carries the
 * filters. The constructor passes the same CodeQuerys instance to the base class, so the shared
 * query code and this class read one set of filters. Scheme nests a MedSchParam so that scheme
 * criteria can travel with the code request. Many Fields and OrderBys names are aliases that share
 * another member's value, so they add names without adding new behaviour.
 */
using Lorrerex.Solution.Claim.Core.Params.Querys;
using Lorrerex.Misc;
using FlexCel.Core;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class CodeParam : Shared.Params.CodeParam
    {
        /// <summary>
        /// By implicit numbering ADD is 0 and EDIT is 1. Reordering the two would change any value
        /// that is stored or compared.
        /// </summary>
        public enum CommandActions { ADD, EDIT }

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
            IdCodeDesc = 23,
            IdCodeDescMapcliam = 24,
            IdCodeDescMapcliamRel = 25,
            IdCodeDescTemplateFile1 = 26,
            IdCodeDescTemplateFile2 = 27,
            IdCodeDescTemplateFile3 = 28,
            IdCodeDescCompany = 29,
            IdCodeDescMapCode = 30,
            IdCodeBenefitScheme = 31,
            IdCodeDescCategory = 32,
            IdCodeDescTemplateFile4 = 33,
            IdCodeDescTemplateFile5 = 34,
            OnlyTransportClaim = 35,
            MapRel = 36,
            Percents = 37,
            CodeDescTemplateFile = 38,
            CustomField = 39,
            Category_Asc = 40,
            Detail = 41,
            Description = 42,
            TravelExpenseSetting = 43,
            Desc = 44,
            mMapRel = 45,
            Percent = 46,
            CodeCategory = 47,
            CodeOnLookUp = 48,
            LookUp = 49,
            All = 50,
            MedicalDetail = 51,
            /// <summary>
            /// ClaimType is an alias of IdCodeDescTemplateFile2, so both are 27.
            /// </summary>
            ClaimType = IdCodeDescTemplateFile2,
            /// <summary>
            /// Medical, and every name on the next two lines set to Default, equals 0. Choosing any
            /// of them is the same as leaving Field at its initial value.
            /// </summary>
            Medical = Default,
            Gets = Default, FileName = Default, CODE_DESCRIPTION1 = Default,
            ClaimedCode = Default, Scheme = Default, CostCentreMapping = Default,
            /// <summary>
            /// DescriptionRefer reuses 4, Category's value, and TemplateFile reuses 32,
            /// IdCodeDescCategory's value. At runtime Name, DescriptionRefer and Category are
            /// therefore one value, and so are TemplateFile and IdCodeDescCategory.
            /// </summary>
            DescriptionRefer = 4, TemplateFile = 32, // Code | DescriptionRefer | TemplateFile = CodeDescTemplateFile (38)
            Name = DescriptionRefer,
            /// <summary>
            /// The enum has no Flags attribute, so the combination is plain integer arithmetic.
            /// Trace: Code 2 | Category 4 = 6, then | CategoryCode 5 = 7, then | Description 42 =
            /// 47.
            /// </summary>
            CATEGORY = Category, CATEGORYCODE = CategoryCode, CODE = Code, DESCRIPTION = Description, // together CodeCategory (47)
            /// <summary>
            /// Formula resolves to 39, the same value as CustomField.
            /// </summary>
            Formula = CustomField, // Migrate: its Column.CustomField "ID,FORMULA"
        }
        public Fields Field = Fields.Default;
        #endregion

        #region GroupBy
        /// <summary>
        /// Hides the inherited GroupBy with a field of the shared GroupBys type. It has no
        /// initializer, so it starts at that enum's zero value. Code holding the object as
        /// Shared.Params.CodeParam reads the base field, not this one.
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
            Code_Description_FlowGroup = 6,
            MapClaimCode = 7,
            Company = 8,
            FlowGroup = 9,
            Seq_Asc = 10,
            CodeAsc = 11,
            DescAndCode = 12,
            /// <summary>
            /// CodeSorting, BigCode, CODE, Code_Asc and CODE_ASC all equal Code (2), and
            /// DescUpdateDate equals Default (0). None of these names adds a new sort order.
            /// </summary>
            CodeSorting = Code,
            BigCode = Code,
            CODE = Code,
            Code_Asc = Code,
            CODE_ASC = Code,
            DescUpdateDate = Default,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        /// <summary>
        /// Field initializers run before the constructor body, so Query already exists when the
        /// constructor copies it into base.Query. If Query is replaced later, the base member is
        /// not updated.
        /// </summary>
        public CodeQuerys Query = new CodeQuerys();
        // The shared CODE query builder reads the base Query: both name the same filters.
        public CodeParam() { base.Query = Query; }
        #endregion

        #region Scheme
        /// <summary>
        /// Scheme is created along with the parameter object, so callers can set its Field, OrderBy
        /// and Query without checking for null first.
        /// </summary>
        public MedSchParam Scheme = new MedSchParam();
        #endregion
    }
}
