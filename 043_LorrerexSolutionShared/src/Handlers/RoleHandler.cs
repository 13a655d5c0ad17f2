using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// Handler over the role assignments (CFG_ROLE); with a Child set the role descriptions are
    /// joined in.
    /// </summary>
    public class RoleHandler : BaseHandler
    {
        public RoleHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public DataTable Get(RoleParam param)
        {
            var adapter = new RoleAdapter(DbPointer);
            return param.Child != null ? adapter.OpenWithChild(param) : adapter.Open(param);
        }

        /// <summary>
        /// The roles with their descriptions from the role master (ACS_ROLE), joined by JoinType.
        /// </summary>
        public DataTable GetRoleWithMaster(RoleParam param)
        {
            return new RoleAdapter(DbPointer).OpenWithChild(param);
        }

        /// <summary>
        /// The roles with their holders' employee details, joined by JoinType.
        /// </summary>
        public DataTable GetWithEmp(RoleParam param)
        {
            return new RoleAdapter(DbPointer).OpenWithEmp(param);
        }

        public IEnumerable<RoleEntity> GetEntities(RoleParam param)
        {
            return Get(param).ToCollection<RoleEntity>();
        }

        public int Insert(RoleEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            return new RoleAdapter(DbPointer).Insert(ent, audit);
        }

        public int Update(RoleEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            return new RoleAdapter(DbPointer).Update(ent, audit);
        }

        public int Delete(RoleEntity ent, bool audit = false)
        {
            PrepareRecordAudit(ent);
            return new RoleAdapter(DbPointer).Delete(ent, audit);
        }

        /// <summary>
        /// Moves the roles to another employee; false with ErrMsg when the update fails.
        /// </summary>
        public bool ChangeEmpNo(string fromEmpNo, string toEmpNo, string module, string flow, string category, List<string> roles)
        {
            try
            {
                new RoleAdapter(DbPointer).ChangeEmpNo(fromEmpNo, toEmpNo, module, flow, category, roles);
                return true;
            }
            catch (System.Exception ex)
            {
                ErrMsg = ex.Message;
                return false;
            }
        }
    }
}
