/*
 * Passes location reads and writes to a new LocationAdapter on the handler's DbPointer, returning
 * the adapter's results unchanged.
 */
using System.Data;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class LocationHandler : BaseHandler
    {
        public LocationHandler(CredentialToken credentialToken) 
            : base(credentialToken) 
        { }

        public DataTable Get(LocationParam prm)
        {
            return new LocationAdapter(DbPointer).Open(prm);
        }

        public int Insert(LocationEntity ent)
        {
            return new LocationAdapter(DbPointer).Insert(ent);
        }

        public int Update(LocationEntity ent)
        {
            // Update and Delete require an Id; without one they return -1 and never reach the
            // database, while Insert has no such check.
            if (!ent.Id.HasValue) return -1;
            return new LocationAdapter(DbPointer).Update(ent);
        }

        public int Delete(LocationEntity ent)
        {
            if (!ent.Id.HasValue) return -1;
            return new LocationAdapter(DbPointer).Delete(ent);
        }
    }
}
