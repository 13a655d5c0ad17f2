/*
 * Reads and maintains CC group rows through CcGroupAdapter. Get(param) chooses the query by
 * whether Emp is set. The string overload builds a param from its arguments and narrows the result
 * to one code. Inserts and updates prepare audit fields first. Deleting an entity requires an Id.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class CcGroupHandler : BaseHandler

	{
		public CcGroupHandler(CredentialToken credentialToken) : base(credentialToken) { }

		#region Common methods
		public CcGroupEntity GetEntity(CcGroupParam param)
		{
			var dt = Get(param);
			return dt.ToClass<CcGroupEntity>();
		}

		public IEnumerable<CcGroupEntity> GetEntities(string module, string empNo, string type, string role, string code)
		{
			var dt = Get(module, empNo, type, role, code);
			return dt.ToCollection<CcGroupEntity>();
		}

		public DataTable Get(string module, string empNo, string type, string role, string code)
		{
			var param = new CcGroupParam
			{
				Query = { Module = "Leave", EmpNo = empNo, Role = role }
			};

			// "Apply" sets Query.Apply to T and "Approve" sets Query.Approve to T; any other type
			// sets neither.
			if (type == "Apply")
				param.Query.Apply = "T";
			else if (type == "Approve")
				param.Query.Approve = "T";

			var dt = Get(param);
			var dv = dt.AsDataView();
			// Filters on CODE with single quotes doubled, so an apostrophe in the code does not
			// break the filter expression.
			dv.RowFilter = string.Format("CODE='{0}'", code == null ? null : code.Replace("'", "''"));

			// When no row has the code, the whole unfiltered table comes back rather than an empty
			// one. For example, a code of X that is absent returns every row the query found.
			return dv.Count > 0 ? dv.ToTable() : dt;
		}

		public DataTable Get(CcGroupParam param)
		{
			var adp = new CcGroupAdapter(DbPointer);
			// A null Emp uses Open, and otherwise OpenByEmp is used.
			var dt = param.Emp == null ? adp.Open(param) : adp.OpenByEmp(param);
			return dt;
		}


		public int Insert(CcGroupEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			var ret = new CcGroupAdapter(DbPointer).Insert(ent, audit);
			return ret;
		}

		public int Update(CcGroupEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			var ret = new CcGroupAdapter(DbPointer).Update(ent, audit);
			return ret;
		}

		public int Delete(CcGroupEntity ent, bool audit = false)
		{
			// Checked before PrepareRecordAudit, so an entity without an Id sets ErrMsg and
			// returns -1 without touching the entity.
			if (!ent.Id.HasValue)
			{
				this.ErrMsg = "The record Id must not be blank.";
				return -1;
			}

			PrepareRecordAudit(ent);
			var ret = new CcGroupAdapter(DbPointer).Delete(ent, audit);
			return ret;
		}

		/// <summary>
		/// Passes the conditions and the optional transaction straight through, with no audit
		/// preparation.
		/// </summary>
		public int Delete(Dictionary<string, object> conditions, IDbTransaction trans = null)
		{
			var ret = new CcGroupAdapter(DbPointer).Delete(conditions, trans);
			return ret;
		}
		#endregion
	}
}
