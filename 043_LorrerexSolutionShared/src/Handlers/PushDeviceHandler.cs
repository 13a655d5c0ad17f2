/*
 * Reads and writes push device rows for the caller's credential. Each call builds a new
 * PushDeviceAdapter on the inherited DbPointer. Reads return a DataTable or map it into entities.
 * Insert and Update pass the whole entity to the adapter, while the two targeted updates each
 * change a single column on the rows matched by link id and token.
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
    public class PushDeviceHandler : BaseHandler
    {
        public PushDeviceHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(PushDeviceParam param)
        {
            var dt = new PushDeviceAdapter(DbPointer).Open(param);
            return dt;
        }

        public IEnumerable<PushDeviceEntity> GetEntities(PushDeviceParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<PushDeviceEntity>();
        }

        public int Insert(PushDeviceEntity ent)
        {
            return new PushDeviceAdapter(DbPointer).Insert(ent);
        }

        public int InsertReturnId(PushDeviceEntity ent)
        {
            return new PushDeviceAdapter(DbPointer).InsertReturnId(ent);
        }

        public int Update(PushDeviceEntity ent)
        {
            return new PushDeviceAdapter(DbPointer).Update(ent);
        }

        /// <summary>
        /// Matches rows on both LinkId and Token and writes only IS_READ, so other columns of those
        /// rows stay as they are. The first dictionary handed to the adapter holds the new values
        /// and the second holds the condition. It returns the adapter's int result.
        /// </summary>
        public int UpdateRead(PushDeviceEntity ent)
        {
            var cnd = new Dictionary<string, object>()
            {
                { "LINK_ID",ent.LinkId },
                { "TOKEN",ent.Token }
            };

            var d = new Dictionary<string, object>()
            {
                { "IS_READ",ent.IsRead }
            };

            return new PushDeviceAdapter(DbPointer).Update(d, cnd);
        }

        /// <summary>
        /// Uses the same LINK_ID and TOKEN condition as UpdateRead but writes only RECEIVE_TIME
        /// from the entity.
        /// </summary>
        public int UpdateRecieve(PushDeviceEntity ent)
        {
            var cnd = new Dictionary<string, object>()
            {
                { "LINK_ID",ent.LinkId },
                { "TOKEN",ent.Token }
            };

            var d = new Dictionary<string, object>()
            {
                { "RECEIVE_TIME",ent.ReceiveTime }
            };

            return new PushDeviceAdapter(DbPointer).Update(d, cnd);
        }
    }
}
