/*
 * Extends the shared CodeEntity with the claim-specific columns of a code row: mapping codes,
 * scheme, formula, flow and approval settings, limits and a set of flags. Each property setter
 * calls base.Set with the column name from its Field attribute and then stores the value in a
 * private field. No constructor is declared, so construction goes through the base class's
 * parameterless constructor, and any table and key names come from there. Several property names
 * differ from their columns, so match stored data by column name, not by property name.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class CodeEntity : Shared.Entities.CodeEntity
    {
        #region Table Structure

        /// <summary>
        /// CategoryDesc reads and writes the LONG_DESC column.
        /// </summary>
        [Field("LONG_DESC",true,"")]
        public string CategoryDesc
        {
            get { return this._categoryDesc; }
            set { base.Set("LONG_DESC"); this._categoryDesc = value; }
        }

        [Field("MAPCLAIM", true, "")]
        public string MapClaimCode
        {
            get { return this._mapClaimCode; }
            set { base.Set("MAPCLAIM"); this._mapClaimCode = value; }
        }

        /// <summary>
        /// MapSubClaim maps MAP_REF, and MapChildCode below maps MAP_REL.
        /// </summary>
        [Field("MAP_REF", true, "")]
        public string MapSubClaim
        {
            get { return this._mapSubClaim; }
            set { base.Set("MAP_REF"); this._mapSubClaim = value; }
        }

        [Field("MAP_REL", true, "")]
        public string MapChildCode
        {
            get { return this._mapChildCode; }
            set { base.Set("MAP_REL"); this._mapChildCode = value; }
        }

        [Field("BENEFIT_SCHEME", true, "")]
        public string BenefitScheme
        {
            get { return this._benefitScheme; }
            set { base.Set("BENEFIT_SCHEME"); this._benefitScheme = value; }
        }

        [Field("FORMULA", true, "")]
        public string Formula
        {
            get { return this._formula; }
            set { base.Set("FORMULA"); this._formula = value; }
        }

        /// <summary>
        /// ProrateMethod maps the METHOD column, and its backing field is _method.
        /// </summary>
        [Field("METHOD", true, "")]
        public string ProrateMethod
        {
            get { return this._method; }
            set { base.Set("METHOD"); this._method = value; }
        }

        /// <summary>
        /// AllowanceCode maps the MAPFIELD column, not a column of its own name.
        /// </summary>
        [Field("MAPFIELD", true, "")]
        public string AllowanceCode
        {
            get { return this._allowanceCode; }
            set { base.Set("MAPFIELD"); this._allowanceCode = value; }
        }

        /// <summary>
        /// BlockYear maps the DAY column and is held as a string, so no numeric or date check
        /// happens here.
        /// </summary>
        [Field("DAY", true, "")]
        public string BlockYear
        {
            get { return this._blockYear; }
            set { base.Set("DAY"); this._blockYear = value; }
        }

        [Field("TEMPLATE_FILE", true, "")]
        public string TemplateFile
        {
            get { return this._templateFile; }
            set { base.Set("TEMPLATE_FILE"); this._templateFile = value; }
        }

        [Field("FLOW_GROUP", true, "")]
        public string FlowGroup
        {
            get { return this._flowGroup; }
            set { base.Set("FLOW_GROUP"); this._flowGroup = value; }
        }

        [Field("PROCESS_METHOD", true, "")]
        public string ProcessMethod
        {
            get { return this._processMethod; }
            set { base.Set("PROCESS_METHOD"); this._processMethod = value; }
        }

        /// <summary>
        /// MapCode maps MAPCODE; MapClaimCode (MAPCLAIM) above and MCode (MCODE) below are separate
        /// columns.
        /// </summary>
        [Field("MAPCODE", true, "")]
        public string MapCode
        {
            get { return this._mapCode; }
            set { base.Set("MAPCODE"); this._mapCode = value; }
        }

        /// <summary>
        /// The backing field is _approvalMethod.
        /// </summary>
        [Field("APPROVAL_FLOW_METHOD", true, "")]
        public string ApprovalFlowMethod
        {
            get { return this._approvalMethod; }
            set { base.Set("APPROVAL_FLOW_METHOD"); this._approvalMethod = value; }
        }

        [Field("MCODE", true, "")]
        public string MCode
        {
            get { return this._mCode; }
            set { base.Set("MCODE"); this._mCode = value; }
        }

        [Field("INSTALL_KEY", true, "")]
        public string InstallKey
        {
            get { return this._installKey; }
            set { base.Set("INSTALL_KEY"); this._installKey = value; }
        }

        /// <summary>
        /// The new modifier hides a base member named Default, so code holding this object through
        /// a Shared.Entities.CodeEntity reference reaches the base member, not this PERCENTS value.
        /// Only a reference of the derived type sees this double?.
        /// </summary>
        [Field("PERCENTS", true, "")]
        public new double? Default
        {
            get { return this._default; }
            set { base.Set("PERCENTS"); this._default = value; }
        }

        /// <summary>
        /// MaxClaim maps MAXBF and is null until assigned, so an unset limit reads differently from
        /// 0.
        /// </summary>
        [Field("MAXBF", true, "")]
        public double? MaxClaim
        {
            get { return this._maxClaim; }
            set { base.Set("MAXBF"); this._maxClaim = value; }
        }

        /// <summary>
        /// The bool? flags from here down to WithSubClaim start as null, so each has three states:
        /// unset, true or false.
        /// </summary>
        [Field("IS_TRANSPORT_CLAIM", true, "")]
        public bool? IsTransportClaim
        {
            get { return this._isTransportClaim; }
            set { base.Set("IS_TRANSPORT_CLAIM"); this._isTransportClaim = value; }
        }

        [Field("INCLUDE_PENDING", true, "")]
        public bool? IsIncludePending
        {
            get { return this._isIncludePending; }
            set { base.Set("INCLUDE_PENDING"); this._isIncludePending = value; }
        }

        [Field("PROCEED_EXCEEDED", true, "")]
        public bool? IsProceedExceeded
        {
            get { return this._isProceedExceeded; }
            set { base.Set("PROCEED_EXCEEDED"); this._isProceedExceeded = value; }
        }
        
        /// <summary>
        /// IsTravelRequest maps IS_REQUEST_FORM, and IsTravelExpense below maps
        /// IS_REQUEST_EXP_FORM.
        /// </summary>
        [Field("IS_REQUEST_FORM", true, "")]
        public bool? IsTravelRequest
        {
            get { return this._isTravelRequest; }
            set { base.Set("IS_REQUEST_FORM"); this._isTravelRequest = value; }
        }

        [Field("IS_REQUEST_EXP_FORM", true, "")]
        public bool? IsTravelExpense
        {
            get { return this._isTravelExpense; }
            set { base.Set("IS_REQUEST_EXP_FORM"); this._isTravelExpense = value; }
        }

        [Field("WITHGST", true, "")]
        public bool? WithGst
        {
            get { return this._withGst; }
            set { base.Set("WITHGST"); this._withGst = value; }
        }

        [Field("WITHSUBCLAIM", true, "")]
        public bool? WithSubClaim
        {
            get { return this._withSubClaim; }
            set { base.Set("WITHSUBCLAIM"); this._withSubClaim = value; }
        }

        /// <summary>
        /// Despite the Is prefix this is a string mapped to ISENTITLED, so it holds whatever text
        /// the column holds, not a bool.
        /// </summary>
        [Field("ISENTITLED", true, "")]
        public string IsHiddenClaim
        {
            get { return this._isHiddenClaim; }
            set { base.Set("ISENTITLED"); this._isHiddenClaim = value; }
        }

        /// <summary>
        /// This is also a string, mapped to CALCMETH.
        /// </summary>
        [Field("CALCMETH", true, "")]
        public string IsNegativeClaim
        {
            get { return this._isNegativeClaim; }
            set { base.Set("CALCMETH"); this._isNegativeClaim = value; }
        }

        [Field("N1CLAIM", true, "")]
        public string N1Claim
        {
            get { return this._n1Claim; }
            set { base.Set("N1CLAIM"); this._n1Claim = value; }
        }

        [Field("N2CLAIM", true, "")]
        public string N2Claim
        {
            get { return this._n2Claim; }
            set { base.Set("N2CLAIM"); this._n2Claim = value; }
        }

        /// <summary>
        /// Query is a plain string column; nothing here parses or runs it.
        /// </summary>
        [Field("QUERY", true, "")]
        public string Query
        {
            get { return this._query; }
            set { base.Set("QUERY"); this._query = value; }
        }

        /// <summary>
        /// The backing fields of Pcard, CcEmp, RateTable, JobNo and ApyMsg have no initializer, so
        /// these read as null until set, unlike the string.Empty default of most other strings
        /// here.
        /// </summary>
        [Field("PCARD", true, "")]
        public string Pcard
        {
            get { return this._pcard; }
            set { base.Set("PCARD"); this._pcard = value; }
        }

        [Field("CCEMP", true, "")]
        public string CcEmp
        {
            get { return this._ccEmp; }
            set { base.Set("CCEMP"); this._ccEmp = value; }
        }

        [Field("RATETABLE", true, "")]
        public string RateTable
        {
            get { return this._rateTable; }
            set { base.Set("RATETABLE"); this._rateTable = value; }
        }

        [Field("JOBNO", true, "")]
        public string JobNo
        {
            get { return this._jobNo; }
            set { base.Set("JOBNO"); this._jobNo = value; }
        }

        [Field("APY_MSG", true, "")]
        public string ApyMsg
        {
            get { return this._apyMsg; }
            set { base.Set("APY_MSG"); this._apyMsg = value; }
        }

        #endregion

        #region Private variables and Construtor

        private string _categoryDesc = string.Empty;
        private string _mapClaimCode = string.Empty;
        private string _mapSubClaim = string.Empty;
        private string _mapChildCode = string.Empty;
        private string _benefitScheme = string.Empty;
        private string _formula = string.Empty;
        private string _method = string.Empty;
        private string _allowanceCode = string.Empty;
        private string _blockYear = string.Empty;
        private string _templateFile = string.Empty;
        private string _flowGroup = string.Empty;
        private string _processMethod = string.Empty;
        private string _mapCode = string.Empty;
        private string _approvalMethod = string.Empty;
        private string _mCode = string.Empty;
        private string _installKey = string.Empty;
        /// <summary>
        /// These two fields also start as null rather than string.Empty.
        /// </summary>
        private string _isHiddenClaim;
        private string _isNegativeClaim;
        private bool? _isTransportClaim;
        private bool? _isIncludePending;
        private bool? _isProceedExceeded;
        private bool? _isTravelRequest;
        private bool? _isTravelExpense;
        private bool? _withGst;
        private bool? _withSubClaim;
        /// <summary>
        /// _default backs the hiding Default property, not the base member.
        /// </summary>
        private double? _default;
        private double? _maxClaim;
        private string _pcard;
        private string _ccEmp;
        private string _rateTable;
        private string _n1Claim = string.Empty;
        private string _n2Claim = string.Empty;
        private string _query = string.Empty;
        private string _jobNo;
        private string _apyMsg;

        #endregion
    }
}
