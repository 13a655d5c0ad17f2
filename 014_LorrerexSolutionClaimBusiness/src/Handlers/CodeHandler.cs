/*
 * Reads and writes claim code records through a new CodeAdapter over DbPointer for each call, and
 * exposes code, sub-claim and template queries filtered by employee and benefit scheme. GetEntity
 * and GetEntities shape the table that Get returns, and Get picks the child-aware query when the
 * param has a Child. Insert and Update return -1 and set ErrMsg on a rejected request; otherwise
 * they return the adapter's result.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class CodeHandler : BaseHandler
    {
        /// <summary>
        /// Constructor of the handler
        /// </summary>
        public CodeHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public CodeEntity GetEntity(CodeParam param)
        {
            // Turns the table from Get into a single CodeEntity with ToClass.
            return this.Get(param).ToClass<CodeEntity>();
        }

        public IEnumerable<CodeEntity> GetEntities(CodeParam param)
        {
            return this.Get(param).ToCollection<CodeEntity>();
        }

        public DataTable Get(CodeParam param)
        {
            var adapter = new CodeAdapter(DbPointer);
            // A non-null Child sends the query through OpenWithChild, so child rows are loaded
            // too.
            return param.Child != null ? adapter.OpenWithChild<CodeParam>(param) : adapter.Open<CodeParam>(param);
        }

        public DataTable GetAllClaimCodeAndSubClaim()
        {
            var adapter = new CodeAdapter(DbPointer);
            return adapter.GetAllClaimCodeAndSubClaim();
        }

        public DataTable GetClaimCode(string empNo, string benefitScheme, string claimCode = null, string ignorePrefixText = null)
        {
            var adapter = new CodeAdapter(DbPointer);
            var dt = adapter.GetClaimCodeTable(empNo, benefitScheme, claimCode, ignorePrefixText);
            return dt;
        }

        public DataTable GetClaimCodeSupport(string empNo, string benefitScheme, string ignorePrefixText = null, string hideClaimCodePrefix = null, bool isEnableInActiveCode = false, bool isEnableClaimCodeByCompany = false, string company = "", bool isEnableRangeEntitlement = false, bool showHidden = false, int? age = null, int? serviceYear = null, int? anniversary = null, int? contractMonth = null)
        {
            var adapter = new CodeAdapter(DbPointer);
            var dt = adapter.GetClaimCodeSupport(empNo, benefitScheme, ignorePrefixText, hideClaimCodePrefix, isEnableInActiveCode, isEnableClaimCodeByCompany, company, isEnableRangeEntitlement, showHidden, age, serviceYear, anniversary, contractMonth);
            return dt;
        }

        public DataTable GetSubClaimSupport(string empNo, string benefitScheme, string ignorePrefixText = null, string hideClaimCodePrefix = null, bool isEnableInActiveCode = false, bool isEnableClaimCodeByCompany = false, string company = "", bool isEnableRangeEntitlement = false, bool showHidden = false, int? age = null, int? serviceYear = null, int? anniversary = null, int? contractMonth = null)
        {
            var adapter = new CodeAdapter(DbPointer);
            var dt = adapter.GetSubClaimSupport(empNo, benefitScheme, ignorePrefixText, hideClaimCodePrefix, isEnableInActiveCode, showHidden);
            return dt;
        }

        public DataTable GetTemplateByTransNo(string transNo, bool isTravelRequest)
        {
            var adapter = new CodeAdapter(DbPointer);
            var xmlTemplate = adapter.GetTemplateByTransNo(transNo, isTravelRequest);
            // An empty or null template gives null rather than an empty table, so callers must
            // check for null.
            return !string.IsNullOrEmpty(xmlTemplate) ? xmlTemplate.GetXmlTemplateTable() : null;
        }

        /// <summary>
        /// Looks up the Id first, and any existing row stops the insert with -1 and an ErrMsg
        /// before the adapter writes anything.
        /// </summary>
        public int Insert(CodeEntity ent)
        {
            var param = new CodeParam()
            {
                Query = { Id = ent.Id }
            };
            var dt = this.Get(param);
            if (dt.Rows.Count > 0)
            {
                ErrMsg = "Same record exists."; return -1;
            }
            var rec = new CodeAdapter(DbPointer).Insert(ent);
            return rec;
        }

        public int Update(CodeEntity ent)
        {
            // A missing Id is rejected before any database call.
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

            var rec = new CodeAdapter(DbPointer).Update(ent);
            return rec;
        }

        public int Delete(CodeEntity ent)
        {
            // No existence check is made here, so the adapter's return value alone shows whether a
            // row was removed.
            var rec = new CodeAdapter(DbPointer).Delete(ent);
            return rec;
        }

    }
}
