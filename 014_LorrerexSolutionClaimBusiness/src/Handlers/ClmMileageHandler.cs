/*
 * Reads and writes ClmMileage records through ClmMileageAdapter, creating a fresh adapter on the
 * inherited DbPointer for each call. Get calls the adapter's Get rather than Open, and GetEntity
 * and GetEntities map its table to ClmMileageEntity. Insert and Update pass the entity straight
 * through, with no duplicate or Id check, and return whatever int the adapter reports.
 */
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public class ClmMileageHandler : BaseHandler
    {
        public ClmMileageHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public DataTable Get(ClmMileageParam param)
        {
            var adp = new ClmMileageAdapter(DbPointer);
            DataTable tbl = adp.Get(param);
            return tbl;
        }

        public ClmMileageEntity GetEntity(ClmMileageParam param)
        {
            return Get(param).ToClass<ClmMileageEntity>();
        }

        public System.Collections.Generic.IEnumerable<ClmMileageEntity> GetEntities(ClmMileageParam param)
        {
            return Get(param).ToCollection<ClmMileageEntity>();
        }

        public int Insert(ClmMileageEntity ent)
        {
            var adp = new ClmMileageAdapter(DbPointer);
            int retInt = adp.Insert(ent);

            return retInt;
        }

        public int Update(ClmMileageEntity ent)
        {
            var adp = new ClmMileageAdapter(DbPointer);
            int retInt = adp.Update(ent);

            return retInt;
        }
    }
}
