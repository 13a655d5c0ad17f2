/*
 * Reads and writes GlEmpMapping records through GlEmpMappingAdapter on the inherited DbPointer
 * connection. All reads go through Get, and GetEntity and GetEntities convert its DataTable into
 * typed objects. Insert also calls Get, so that it can refuse an Id that already exists. A
 * rejected call returns -1 and leaves a message in the inherited ErrMsg.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Adapters;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    // 1.0 GlEmpMapping
    public sealed class GlEmpMappingHandler : BaseHandler
    {
        public GlEmpMappingHandler(CredentialToken credentialToken) : base(credentialToken) { }

        // 1.1 GetEntity
        public GlEmpMappingEntity GetEntity(GlEmpMappingParam param)
        {
            return Get(param).ToClass<GlEmpMappingEntity>();
        }

		// 1.2 GetEntities
		public IEnumerable<GlEmpMappingEntity> GetEntities(GlEmpMappingParam param)
		{
			return Get(param).ToCollection<GlEmpMappingEntity>();
		}


        // 2.0 Get
        public DataTable Get(GlEmpMappingParam param)
        {
            var adapter = new GlEmpMappingAdapter(DbPointer);
            // A non-null Child on the param selects the adapter's OpenWithChild query; otherwise
            // the plain Open query runs.
            var dataTable = param.Child != null ? adapter.OpenWithChild(param) : adapter.Open(param);
            return dataTable;
		}

        // 3.0 Insert
        public int Insert(GlEmpMappingEntity ent)
        {
            // The nested initializer sets Id on the Query object the new param already holds
            // rather than assigning a new one, so that object must exist once the param is built.
            var queryParam = new GlEmpMappingParam() { Query = { Id = ent.Id } };
            DataTable dt = Get(queryParam);
            // If even one row matches, the insert stops here and the adapter's Insert is never
            // called.
            if (dt.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }

			var adapter = new GlEmpMappingAdapter(DbPointer);
			int result = adapter.Insert(ent);
            return result;
		}
		
        // 4.0 Update
        public int Update(GlEmpMappingEntity ent)
        {
            // Without an Id the adapter is not called at all; -1 is the same value Insert uses for
            // a duplicate.
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

			var adapter = new GlEmpMappingAdapter(DbPointer);
			int result = adapter.Update(ent);
            return result;
		}
		
        // 5.0 Delete
        public int Delete(GlEmpMappingEntity ent)
        {
			var adapter = new GlEmpMappingAdapter(DbPointer);
			int result = adapter.Delete(ent);
            return result;
		}
    }
}
