/*
 * Reads and writes AlcProject records through AlcProjectAdapter on the inherited DbPointer. Get is
 * the single read path: GetEntity and GetEntities convert its DataTable to typed objects, and
 * Insert calls it first to reject an Id that is already stored. Rejected writes return -1 and
 * leave text in ErrMsg instead of throwing.
 */
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class AlcProjectHandler : BaseHandler
    {
        public AlcProjectHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public AlcProjectEntity GetEntity(AlcProjectParam param)
        {
            return Get(param).ToClass<AlcProjectEntity>();
        }

        public System.Collections.Generic.IEnumerable<AlcProjectEntity> GetEntities(AlcProjectParam param)
        {
            return Get(param).ToCollection<AlcProjectEntity>();
        }

        public DataTable Get(AlcProjectParam param)
        {
            var adp = new AlcProjectAdapter(DbPointer);
            // A non-null Child on the param selects the adapter's OpenWithChild query; otherwise
            // the plain Open query runs with the same param.
            var tbl = param.Child != null ? adp.OpenWithChild(param) : adp.Open(param);
            return tbl;
        }

        public int Insert(AlcProjectEntity ent)
        {
            // Duplicate check on the incoming Id: any returned row, e.g. one existing row for Id
            // 5, makes Insert return -1 without calling the adapter.
            var prm = new AlcProjectParam { Query = { Id = ent.Id } };
            DataTable tbl = Get(prm);
            if (tbl.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }

            var adp = new AlcProjectAdapter(DbPointer);
            return adp.Insert(ent);
        }

        public int Update(AlcProjectEntity ent)
        {
            // Update needs Id to locate the row, so a null Id returns -1 before any adapter is
            // created.
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

            var adp = new AlcProjectAdapter(DbPointer);
            return adp.Update(ent);
        }

        public int Delete(AlcProjectEntity ent)
        {
            var adp = new AlcProjectAdapter(DbPointer);
            return adp.Delete(ent);
        }
    }
}
