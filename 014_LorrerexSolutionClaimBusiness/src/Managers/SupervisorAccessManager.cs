/*
 * Manages supervisor access setup for claims. It lists medical claim codes not yet configured and
 * reads the stored setup type. It can switch every non-editable access row to editable, and it
 * checks whether one level and claim code allow editing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Managers {
    public class SupervisorAccessManager : BaseManager {
        public SupervisorAccessManager(CredentialToken credentialToken)
            : base(credentialToken) {
        }

        public SupervisorAccessManager(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken) {
        }

        /// <summary>
        /// Takes the trimmed CODE values of the MED category and adds a null entry unless a null
        /// claim code is already configured. It then removes codes already in supervisor access.
        /// Except also drops duplicates. For example, category A and B with A configured gives B
        /// and null.
        /// </summary>
        public List<string> GetClaimCodes() {
            DropDownListManager distnictManager = new DropDownListManager(this.CredentialToken, this.ClaimToken);
            DataTable dtDistinct = distnictManager.GetCategory("MED");

            List<string> all = dtDistinct.AsEnumerable().Select(o => o.Field<string>("CODE") != null ? o.Field<string>("CODE").Trim() : o.Field<string>("CODE")).ToList();

            SupAccessParam supParam = new SupAccessParam() { Field = SupAccessParam.Fields.ClaimCode, Query = { ClaimCode = null } };
            DataTable dt = base.Get<SupAccessEntity>(supParam);

            List<string> already = dt.AsEnumerable().Select(o => o.Field<string>("CLAIM_CODE") != null ? o.Field<string>("CLAIM_CODE").Trim() : o.Field<string>("CLAIM_CODE")).ToList();

            if (!already.Contains(null)) all.Add(null);

            return all.Except(already).ToList();
        }

        /// <summary>
        /// Returns STATUSTYPE from the first setup row, or 0 when there is no row.
        /// </summary>
        public int GetSupervisorEditSetupType(string empNo = null) {
            SupAccessParam supParam = new SupAccessParam() { Field = SupAccessParam.Fields.Setup };
            DataTable dt = base.Get<SupAccessEntity>(supParam);

            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0]["STATUSTYPE"].ToInt();

            return 0;
        }

        /// <summary>
        /// The condition targets rows whose Editable is false, so all of them become editable in
        /// one update; the update's result is returned.
        /// </summary>
        public int UpdateSupervisorEditType() {
            SupAccessEntity ent = new SupAccessEntity() {
                Editable = true,
                Conditions = new[] {
                    new ConditionItem() { Name = "Editable", Value = false }
                }
            };

            return base.Update<SupAccessEntity>(ent, null, true);
        }

        /// <summary>
        /// Reads EDITABLE from the first row matching the level and claim code. It is false when no
        /// row matches.
        /// </summary>
        public bool IsEditable(int? level, string claimCode) {
            SupAccessParam supParam = new SupAccessParam() { Field = SupAccessParam.Fields.Editable, Query = { ExistClaimCode = claimCode, Level = level } };
            DataTable dt = base.Get<SupAccessEntity>(supParam);

            if (dt != null && dt.Rows.Count > 0)
                return dt.Rows[0]["EDITABLE"].ToBoolean();

            return false;
        }
    }
}
