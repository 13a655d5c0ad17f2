/*
 * Wraps GroupFieldAdapter to select, insert, update and delete GroupField records on the inherited
 * DbPointer connection. GetEntity and GetEntities both call Get and convert the resulting
 * DataTable into entities. Insert runs Get with the entity's Id as a duplicate check before
 * writing. Update first requires an Id. Both methods report a refusal as -1 with text in ErrMsg,
 * and otherwise pass the adapter's result through.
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
    // 1.0 GroupField
    public sealed class GroupFieldHandler : BaseHandler
    {
        public GroupFieldHandler(CredentialToken credentialToken) : base(credentialToken) { }

        // 1.1 GetEntity
        public GroupFieldEntity GetEntity(GroupFieldParam param)
        {
            return Get(param).ToClass<GroupFieldEntity>();
        }

		// 1.2 GetEntities
		public IEnumerable<GroupFieldEntity> GetEntities(GroupFieldParam param)
		{
			return Get(param).ToCollection<GroupFieldEntity>();
		}


        // 2.0 Get
        public DataTable Get(GroupFieldParam param)
        {
            var adapter = new GroupFieldAdapter(DbPointer);
            // Child decides between the adapter's OpenWithChild and Open queries for the same
            // param.
            var dataTable = param.Child != null ? adapter.OpenWithChild(param) : adapter.Open(param);
            return dataTable;
		}

        // 3.0 Insert
        public int Insert(GroupFieldEntity ent)
        {
            // Only Id is put into the lookup query, so an existing row with that Id counts as a
            // duplicate.
            var queryParam = new GroupFieldParam() { Query = { Id = ent.Id } };
            DataTable dt = Get(queryParam);
            if (dt.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }

			var adapter = new GroupFieldAdapter(DbPointer);
			int result = adapter.Insert(ent);
            return result;
		}
		
        // 4.0 Update
        public int Update(GroupFieldEntity ent)
        {
            // Id is nullable here; a missing value returns -1 before any adapter call.
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

			var adapter = new GroupFieldAdapter(DbPointer);
			int result = adapter.Update(ent);
            return result;
		}
		
        // 5.0 Delete
        public int Delete(GroupFieldEntity ent)
        {
			var adapter = new GroupFieldAdapter(DbPointer);
			int result = adapter.Delete(ent);
            return result;
		}
    }
}
