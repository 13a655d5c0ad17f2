/*
 * Gives access to push logs for one credential. Each method creates a PushLogAdapter over the
 * inherited DbPointer and forwards a param or entity to it. Lookups return DataTables, which
 * GetEntities maps into PushLogEntity objects.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class PushLogHandler : BaseHandler
    {
        public PushLogHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        /// <summary>
        /// Builds a PushLogParam with only Query.Id set here and opens it, which is the same as
        /// calling Get(PushLogParam) with that param.
        /// </summary>
        public DataTable Get(int id)
        {
            var prm = new PushLogParam();
            prm.Query.Id = id;
            var dt = new PushLogAdapter(DbPointer).Open(prm);
            return dt;
        }

        public DataTable Get(PushLogParam param)
        {
            var dt = new PushLogAdapter(DbPointer).Open(param);
            return dt;
        }

        public IEnumerable<PushLogEntity> GetEntities(PushLogParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<PushLogEntity>();
        }

        public int Insert(PushLogEntity ent)
        {
            var result = new PushLogAdapter(DbPointer).Insert(ent);
            return result;
        }

        public int Update(PushLogEntity ent)
        {
            var result = new PushLogAdapter(DbPointer).Update(ent);
            return result;
        }
    }
}
