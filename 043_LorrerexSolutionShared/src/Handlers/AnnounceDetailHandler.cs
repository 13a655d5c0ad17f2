/*
 * Reads and writes announcement detail rows through AnnounceDetailAdapter, building a fresh
 * adapter on the inherited DbPointer for each call. Reads return the adapter's DataTable, which
 * GetEntity and GetEntities map into entities. Entity writes call PrepareRecordAudit on each
 * entity before passing it to the adapter. The list overloads add up the adapter's results. Delete
 * by link id removes rows by LINK_ID and does no audit preparation.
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
    public class AnnounceDetailHandler : BaseHandler

	{
		public AnnounceDetailHandler(CredentialToken credentialToken) : base(credentialToken) { }

		#region Common methods

		public DataTable Get(AnnounceDetailParam param)
		{
			DataTable dt = new AnnounceDetailAdapter(DbPointer).Open(param);
			return dt;
		}

		public AnnounceDetailEntity GetEntity(AnnounceDetailParam param)
		{
			// Any filtering comes from param through Get; ToClass maps the resulting table to one
			// entity.
			AnnounceDetailEntity ent = Get(param).ToClass<AnnounceDetailEntity>();
			return ent;
		}

		public IEnumerable<AnnounceDetailEntity> GetEntities(AnnounceDetailParam param)
		{
			IEnumerable<AnnounceDetailEntity> ents = Get(param).ToCollection<AnnounceDetailEntity>();
			return ents;
		}

		/// <summary>
		/// One adapter serves every entity in the list, and the return is the sum of the adapter
		/// results. For example, three entities that each return 1 give 3, and an empty list gives
		/// 0.
		/// </summary>
		public int Insert(List<AnnounceDetailEntity> ents, bool audit = false)
		{
			var adp = new AnnounceDetailAdapter(DbPointer);

			int ret = 0;
			foreach (var ent in ents)
			{
				PrepareRecordAudit(ent);
				ret += adp.Insert(ent, audit);
			}
			return ret;
		}

		public int Insert(AnnounceDetailEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			int ret = new AnnounceDetailAdapter(DbPointer).Insert(ent, audit);
			return ret;
		}

		public int Update(AnnounceDetailEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			int ret = new AnnounceDetailAdapter(DbPointer).Update(ent, audit);
			return ret;
		}

		public int Update(List<AnnounceDetailEntity> ents, bool audit = false)
		{
			var adp = new AnnounceDetailAdapter(DbPointer);
			int ret = 0;
			foreach (var ent in ents)
			{
				PrepareRecordAudit(ent);
				ret += adp.Update(ent, audit);
			}
			return ret;
		}

		public int Delete(AnnounceDetailEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			int ret = new AnnounceDetailAdapter(DbPointer).Delete(ent, audit);
			return ret;
		}

		/// <summary>
		/// Removes every row whose LINK_ID equals linkId by passing a one-entry condition
		/// dictionary. Unlike the entity overload, it takes no audit flag and calls no
		/// PrepareRecordAudit.
		/// </summary>
		public int Delete(int linkId)
		{
			Dictionary<string, object> conditions = new Dictionary<string, object> { { "LINK_ID", linkId } };
			int ret = new AnnounceDetailAdapter(DbPointer).Delete(conditions);
			return ret;
		}
		#endregion
	}
}
