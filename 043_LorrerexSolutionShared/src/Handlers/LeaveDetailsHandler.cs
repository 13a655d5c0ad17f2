/*
 * Reads and changes leave detail records through LeaveDetailsAdapter on the inherited DbPointer.
 * Get picks an adapter query according to which of Emp and Child are set, and the entity helpers
 * map its table with ToClass or ToCollection. GetByRole instead chooses a query from the caller's
 * role. Insert, Update(entity) and DeleteByLinkId stamp audit data first, and Delete rejects an
 * entity without an Id before reaching the database.
 */
using Lorrerex.Misc;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class LeaveDetailsHandler : BaseHandler
    {
        public LeaveDetailsHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(LeaveDetailsParam param)
        {
            var adapter = new LeaveDetailsAdapter(DbPointer);
            DataTable dt;

            // Emp and Child together select the combined query; either one alone selects its own
            // variant, and with neither the plain Open is used.
            if (param.Emp != null && param.Child != null)
                dt = adapter.OpenWithChildAndEmp(param);
            else if (param.Emp != null)
                dt = adapter.OpenWithEmp(param);
            else if (param.Child != null)
                dt = adapter.OpenWithChild(param);
            else dt = adapter.Open(param);

            return dt;
        }

        /// <summary>
        /// Checks three cases in order: the role-based query when token.Role passes IsValidRole
        /// against the credential's role, otherwise the queries for the literal credential roles
        /// "sup" and "emp". Any other role leaves the result null, so callers must check for it.
        /// </summary>
        public DataTable GetByRole(LeaveDetailsParam param, BaseToken token)
        {
            var adapter = new LeaveDetailsAdapter(DbPointer);
            DataTable dt = null;

            if (token.Role.IsValidRole(CredentialToken.Role))
            {
                dt = adapter.OpenByRole(param);
            }
            else if (CredentialToken.Role == "sup")
            {
                dt = adapter.OpenBySup(param);
            }
            else if (CredentialToken.Role == "emp")
            {
                dt = adapter.OpenByEmp(param);
            }

            return dt;
        }

        /// <summary>
        /// The generic form maps the same query into any row type; the non-generic overloads fix T
        /// to LeaveDetailsEntity.
        /// </summary>
        public T GetEntity<T>(LeaveDetailsParam param)
        {
            var dt = this.Get(param);
            return dt.ToClass<T>();
        }

        public LeaveDetailsEntity GetEntity(LeaveDetailsParam param)
        {
            return this.GetEntity<LeaveDetailsEntity>(param);
        }

        public IEnumerable<T> GetEntities<T>(LeaveDetailsParam param)
        {
            var dt = this.Get(param);
            return dt.ToCollection<T>();
        }

        public IEnumerable<LeaveDetailsEntity> GetEntities(LeaveDetailsParam param)
        {
            return this.GetEntities<LeaveDetailsEntity>(param);
        }

        public int Insert(LeaveDetailsEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);

            var adapter = new LeaveDetailsAdapter(DbPointer);
            var id = adapter.Insert(ent, audit);
  
            return id;
        }

        public int Update(LeaveDetailsEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);

            var adapter = new LeaveDetailsAdapter(DbPointer);
            var result = adapter.Update(ent, audit);

            return result;
        }

        public int Update(Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            var adapter = new LeaveDetailsAdapter(DbPointer);
            var result = adapter.Update(values, conditions);

            return result;
        }

        /// <summary>
        /// A null Id stops here with ErrMsg set and -1 returned.
        /// </summary>
        public int Delete(LeaveDetailsEntity ent, bool audit = false)
        {
            if (!ent.Id.HasValue)
            {
                this.ErrMsg = "The record Id must not be blank.";
                return -1;
            }

            var adapter = new LeaveDetailsAdapter(DbPointer);
            var result = adapter.Delete(ent, audit);

            return result;
        }

        /// <summary>
        /// Wraps the id in an entity and takes the default audit value of false.
        /// </summary>
        public int Delete(int id)
        {
            var ent = new LeaveDetailsEntity()
            {
                Id = id
            };

            return this.Delete(ent);
        }

        /// <summary>
        /// The entity carries only a LinkId condition and no Id, and the adapter is called
        /// directly, so the Id check in Delete does not apply.
        /// </summary>
        public int DeleteByLinkId(int linkId, bool audit = false)
        {
            ConditionItem[] cdtItms = new ConditionItem[]
            {
                new ConditionItem()
                {
                    Name = "LinkId",
                    Value = linkId
                }
            };

            var ent = new LeaveDetailsEntity()
            {
                Conditions = cdtItms
            };
            this.PrepareRecordAudit(ent);

            var adapter = new LeaveDetailsAdapter(DbPointer);
            var result = adapter.Delete(ent, audit);

            return result;
        }
    }
}
