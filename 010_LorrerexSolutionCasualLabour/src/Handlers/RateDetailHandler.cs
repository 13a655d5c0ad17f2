/*
 * Reads and writes rate detail records through RateDetailAdapter over the inherited DbPointer,
 * with results mapped into RateDetailEntity objects. Get wraps any adapter failure in a
 * CustomException, stores it and rethrows it, and the entity helpers build on Get. Each write
 * calls PrepareRecordAudit first and passes the audit flag on to the adapter. Delete refuses an
 * entity whose Id has no value.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class RateDetailHandler : BaseHandler
    {
        public RateDetailHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// A new adapter is created on each call, so no adapter state carries over between queries.
        /// </summary>
        public DataTable Get(RateDetailParam param)
        {
            var adapter = new RateDetailAdapter(DbPointer);
            DataTable ret;
            try
            {
                ret = adapter.Open(param);
            }
            catch (System.Exception e)
            {
                // The table-adapter error type is used for read failures; the write methods here
                // don't catch adapter exceptions at all.
                CustomException = new CustomException { Exception = e, ExceptionType = ExceptionType.DA_DataAdapterTableAdapterError };
                throw CustomException;
            }
            return ret;
        }

        /// <summary>
        /// Maps the table from Get to a single entity through ToClass.
        /// </summary>
        public RateDetailEntity GetEntity(RateDetailParam param)
        {
            var i = Get(param);
            return i.ToClass<RateDetailEntity>();
        }

        /// <summary>
        /// Maps the same query result to a sequence through ToCollection.
        /// </summary>
        public IEnumerable<RateDetailEntity> GetEntities(RateDetailParam param)
        {
            var i = Get(param);
            return i.ToCollection<RateDetailEntity>();
        }

        /// <summary>
        /// PrepareRecordAudit runs before the adapter call, so the entity is prepared before it is
        /// written.
        /// </summary>
        public int Insert(RateDetailEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);

            var result = new RateDetailAdapter(DbPointer).Insert(ent, audit);
            return result;
        }

        /// <summary>
        /// Same steps as Insert, but it returns the adapter's InsertReturnId result directly.
        /// </summary>
        public int InsertReturnId(RateDetailEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            return new RateDetailAdapter(DbPointer).InsertReturnId(ent, audit);
        }

        public int Update(RateDetailEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);

            var result = new RateDetailAdapter(DbPointer).Update(ent, audit);
            return result;
        }

        /// <summary>
        /// With no Id, the method returns -1 and sets ErrMsg without preparing or touching the
        /// entity further.
        /// </summary>
        public int Delete(RateDetailEntity ent, bool audit = false)
        {
            if (!ent.Id.HasValue)
            {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }

            PrepareRecordAudit(ent);
            var result = new RateDetailAdapter(DbPointer).Delete(ent, audit);
            return result;
        }
    }
}
