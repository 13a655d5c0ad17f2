/*
 * Reads and writes announcements through AnnounceAdapter. Get chooses between a plain query and
 * one inner-joined to SYS_ANNOUNCE_DTL, depending on whether the query carries a code. GetEntity
 * and GetEntities map that table into entities. Writes call PrepareRecordAudit and then delegate.
 * The list overloads reuse one adapter and sum its results.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class AnnounceHandler : BaseHandler

	{
		public AnnounceHandler(CredentialToken credentialToken) : base(credentialToken) { }

		#region Common methods

		public DataTable Get(AnnounceParam param)
		{
			DataTable dt = new DataTable();
			var adp = new AnnounceAdapter(DbPointer);
			// A null or empty Query.Code takes the plain Open path with no detail join.
			if (string.IsNullOrEmpty(param.Query.Code))
				dt = adp.Open(param);
			else
			{
				// The caller's param is changed in place: it gets a child link from ID to
				// SYS_ANNOUNCE_DTL.LINK_ID with LinkId taken from Query.Id, plus an inner join.
				// Only announcements with matching detail rows come back, and param keeps Child
				// and JoinType after the call.
				param.Child = new ChildItem
				{
					LinkId = param.Query.Id,
					ParentField = "ID",
					TableName = "SYS_ANNOUNCE_DTL",
					ChildField = "LINK_ID"
				};
				param.JoinType = BaseParam.JoinTypes.Inner;
				dt = adp.OpenWithChild(param);
			}
			return dt;
		}

		public AnnounceEntity GetEntity(AnnounceParam param)
		{
			AnnounceEntity ent = Get(param).ToClass<AnnounceEntity>();
			return ent;
		}

		public IEnumerable<AnnounceEntity> GetEntities(AnnounceParam param)
		{
			IEnumerable<AnnounceEntity> ents = Get(param).ToCollection<AnnounceEntity>();
			return ents;
		}

		public int Insert(List<AnnounceEntity> ents, bool audit = false)
		{
			var adp = new AnnounceAdapter(DbPointer);

			int ret = 0;
			foreach (var ent in ents)
			{
				PrepareRecordAudit(ent);
				ret += adp.Insert(ent, audit);
			}
			return ret;
		}

		public int Insert(AnnounceEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			int ret = new AnnounceAdapter(DbPointer).Insert(ent, audit);
			return ret;
		}

		/// <summary>
		/// Same as the single Insert, except it returns the result of the adapter's InsertReturnId
		/// instead of Insert.
		/// </summary>
		public int InsertReturnId(AnnounceEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			int ret = new AnnounceAdapter(DbPointer).InsertReturnId(ent, audit);
			return ret;
		}

		public int Update(AnnounceEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			int ret = new AnnounceAdapter(DbPointer).Update(ent, audit);
			return ret;
		}

		public int Update(List<AnnounceEntity> ents, bool audit = false)
		{
			var adp = new AnnounceAdapter(DbPointer);
			int ret = 0;
			foreach (var ent in ents)
			{
				PrepareRecordAudit(ent);
				ret += adp.Update(ent, audit);
			}
			return ret;
		}

		public int Delete(AnnounceEntity ent, bool audit = false)
		{
			PrepareRecordAudit(ent);
			int ret = new AnnounceAdapter(DbPointer).Delete(ent, audit);
			return ret;
		}
		#endregion
	}
}
