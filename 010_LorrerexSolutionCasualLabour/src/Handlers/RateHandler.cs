/*
 * Wraps RateAdapter for rate rows: Get returns a DataTable that GetEntity and GetEntities convert
 * to RateEntity. Only Get wraps failures in a CustomException, and the write methods let adapter
 * exceptions propagate unchanged. Each call makes a fresh adapter on the inherited DbPointer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Handlers {
    public class RateHandler : BaseHandler {
        public RateHandler(CredentialToken credentialToken) : base(credentialToken) {
        }

        public DataTable Get(RateParam param) {
            var adapter = new RateAdapter(DbPointer);
            try {
                return adapter.Open(param);
            } catch (Exception e) {
                CustomException = new CustomException {
                    Exception = e,
                    ExceptionType = ExceptionType.Retrieving
                };

                throw CustomException;
            }
        }

        public RateEntity GetEntity(RateParam param) {
            var dt = Get(param);
            return dt.ToClass<RateEntity>();
        }

        public IEnumerable<RateEntity> GetEntities(RateParam param) {
            var dt = Get(param);
            return dt.ToCollection<RateEntity>();
        }

        public int Insert(RateEntity ent, bool audit = false) {
            // PrepareRecordAudit runs on every write that reaches the adapter, whatever the audit
            // flag, and the flag is only forwarded to the adapter.
            PrepareRecordAudit(ent);
            var moduleId = new RateAdapter(DbPointer).Insert(ent, audit);
            return moduleId;
        }

        public int InsertReturnId(RateEntity ent, bool audit = false) {
            PrepareRecordAudit(ent);
            // InsertReturnId differs from Insert only in which adapter method it calls. Both
            // return the adapter's int as is.
            var moduleId = new RateAdapter(DbPointer).InsertReturnId(ent, audit);
            return moduleId;
        }

        public int Update(RateEntity ent, bool audit = false) {
            PrepareRecordAudit(ent);
            var moduleId = new RateAdapter(DbPointer).Update(ent, audit);
            return moduleId;
        }

        public int Delete(RateEntity ent, bool audit = false) {
            // Delete refuses an entity without Id before any audit preparation or adapter call,
            // returning -1 with ErrMsg set.
            if (ent.Id == null) {
                ErrMsg = "The record Id must not be blank.";
                return -1;
            }

            PrepareRecordAudit(ent);
            var moduleId = new RateAdapter(DbPointer).Delete(ent, audit);
            return moduleId;
        }
    }
}
