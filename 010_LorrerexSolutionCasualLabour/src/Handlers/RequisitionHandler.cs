/*
 * Wraps RequisitionAdapter for requisition rows, choosing among three read queries and offering
 * insert, update and delete-by-link writes. Reads and inserts rethrow failures as a
 * CustomException. Update and DeleteByLinkId keep the wrapped exception on the handler and return
 * -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Handlers {
    public class RequisitionHandler : BaseHandler {
        public RequisitionHandler(CredentialToken credentialToken) : base(credentialToken) {
        }
        public DataTable Get(RequisitionParam param) {
            var adapter = new RequisitionAdapter(DbPointer);
            try {
                // Emp decides the query: with Emp and Child both set, OpenWithChildAndEmp runs,
                // and with Emp alone, OpenWithEmp runs. Without Emp a plain Open runs, even if
                // Child is set.
                return param.Emp != null && param.Child != null ? adapter.OpenWithChildAndEmp(param) :
                    param.Emp != null ? adapter.OpenWithEmp(param) : adapter.Open(param);
            } catch (Exception e) {
                CustomException = new CustomException {
                    Exception = e,
                    ExceptionType = ExceptionType.Retrieving
                };

                throw CustomException;
            }
        }

        public RequisitionEntity GetEntity(RequisitionParam param) {
            var dt = Get(param);
            return dt.ToClass<RequisitionEntity>();
        }

        public IEnumerable<RequisitionEntity> GetEntities(RequisitionParam param) {
            var dt = Get(param);
            return dt.ToCollection<RequisitionEntity>();
        }

        public int InsertReturnId(RequisitionEntity ent, bool audit = false) {
            try {
                // Audit fields are prepared only when audit is true. DeleteByLinkId prepares them
                // always, and Update never does.
                if (audit) {
                    PrepareRecordAudit(ent);
                }

                return new RequisitionAdapter(DbPointer).InsertReturnId(ent, audit);
            } catch (Exception e) {
                CustomException = new CustomException {
                    Exception = e,
                    ExceptionType = ExceptionType.Inserting
                };

                throw CustomException;
            }
        }

        public int Update(RequisitionEntity ent, bool audit = false) {
            try {
                // Update passes the entity straight through with no Id check and no audit
                // preparation.
                return new RequisitionAdapter(DbPointer).Update(ent, audit);
            } catch (Exception e) {
                CustomException = new CustomException {
                    Exception = e,
                    ExceptionType = ExceptionType.Updating
                };

                return -1;
            }
        }

        public int DeleteByLinkId(int linkId, bool audit = false) {
            try {
                // Deletes by condition instead of Id. DeleteByLinkId(42) builds a blank entity
                // whose only condition is EventId = 42, so the match is on EventId rather than on
                // a record Id.
                var conditions = new[] {new ConditionItem {Name = "EventId", Value = linkId}};
                var ent = new RequisitionEntity {Conditions = conditions};
                PrepareRecordAudit(ent);

                return new RequisitionAdapter(DbPointer).Delete(ent, audit);
            } catch (Exception e) {
                CustomException = new CustomException {
                    Exception = e,
                    ExceptionType = ExceptionType.Updating
                };

                return -1;
            }
        }
    }
}
