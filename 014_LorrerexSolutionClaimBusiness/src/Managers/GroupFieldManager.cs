/*
 * Reads group-field rows for a claim code, each linking a SUB_CLAIM to a FIELD, and turns them
 * into client control lists or an on/off flag. Both SetSubClaimStatus and GetControlStatus fetch
 * all rows for the claim code, ordered by sub-claim, and filter them in memory.
 */
using System;
using System.Data;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Claim.Business.Managers
{
	/// <summary>
	/// 自动带出关联控件
	/// </summary>
	public class GroupFieldManager : BaseManager
	{
		public GroupFieldManager(CredentialToken credentialToken)
			: base(credentialToken)
		{

		}

		public DataTable GetGroupField(string claimCode)
		{
			GroupFieldParam param = new GroupFieldParam
			{
				Field = GroupFieldParam.Fields.Base,
				Query = { ClaimCode = claimCode },
				Child = new ChildItem(),
				OrderBy = GroupFieldParam.OrderBys.SubClaim
			};

			return new GroupFieldHandler(CredentialToken).Get(param);
		}

		public DataTable GetGroupField(string claimCode, string subClaim)
        {
            GroupFieldParam param = new GroupFieldParam
            {
                Field = GroupFieldParam.Fields.Base,
                Query = { ClaimCode = claimCode, SubClaim = subClaim },
                Child = new ChildItem(),
                OrderBy = GroupFieldParam.OrderBys.SubClaim
            };

            return new GroupFieldHandler(CredentialToken).Get(param);
        }

		/// <summary>
		/// clientId is a template whose "SUBCODE" is replaced by each field name. Fields of other
		/// sub-claims end with "@"; a "|" and then the selected sub-claim's fields, each ending
		/// with "!", follow only if it has any. Example: template "txtSUBCODE", field A on another
		/// sub-claim, field B on the selected one → "txtA@|txtB!".
		/// </summary>
		public string SetSubClaimStatus(string subClaim, string claimCode, string clientId)
		{
			DataTable dt = GetGroupField(claimCode);

			string result = string.Empty;

			DataView dv = dt.DefaultView;
			dv.RowFilter = "SUB_CLAIM<>'" + subClaim + "'";

			if (dv.Count > 0)
			{
				for (int i = 0; i < dv.Count; i++)
					result += clientId.Replace("SUBCODE", dv[i].Row["FIELD"].ToTrim()) + "@";
			}

			// DefaultView is the same object each time, so the new RowFilter replaces the first
			// filter rather than combining with it.
			dv = dt.DefaultView;
			dv.RowFilter = "SUB_CLAIM='" + subClaim + "'";
			if (dv.Count > 0)
			{
				result += "|";
				for (int i = 0; i < dv.Count; i++)
					result += clientId.Replace("SUBCODE", dv[i].Row["FIELD"].ToTrim()) + "!";
			}

			return result;
		}

		/// <summary>
		/// Returns false only when the column belongs solely to other sub-claims; it returns true
		/// when the column is only on this sub-claim, on both or on neither, and when subClaim is
		/// empty or there are no rows.
		/// </summary>
		public bool GetControlStatus(string claimCode,string subClaim, string columnName)
		{
			DataTable dt = GetGroupField(claimCode);
			if (dt != null && dt.Rows.Count > 0 && !string.IsNullOrEmpty(subClaim))
			{
				DataView dvs = new DataView(dt) { RowFilter = "SUB_CLAIM='" + subClaim + "' AND FIELD='" + columnName + "'"};
				DataView dvn = new DataView(dt) { RowFilter = "SUB_CLAIM<>'" + subClaim + "' AND FIELD='" + columnName + "'" };

				if (dvs.Count > 0 && dvn.Count == 0)
					return true;
				else if (dvs.Count == 0 && dvn.Count > 0)
					return false;
			}
			return true;
		}
	}
}
