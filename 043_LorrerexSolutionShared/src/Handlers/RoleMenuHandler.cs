/*
 * Reads and maintains role menu rows via MenuAdapter. DeleteByModule finds the rows for a module,
 * profile and role and removes them one at a time through Delete. Each removal therefore gets
 * PrepareRecordAudit, with audit on by default.
 */
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class RoleMenuHandler : BaseHandler
    {
        public RoleMenuHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(MenuParam prm)
        {
            var dt = new MenuAdapter(DbPointer).Open(prm);
            return dt;
        }

        public int DeleteByModule(string module, string profile, string role)
        {
            var prm = new MenuParam();
            prm.Query.Module = module;
            prm.Query.Profile = profile;
            prm.Query.Role = role;

            // Each matched row is deleted separately and the adapter results are summed, so no
            // matching rows gives 0.
            var adt = new MenuAdapter(DbPointer);
            var ents = adt.Open(prm).ToCollection<MenuEntity>();
            var result = 0;
            foreach (var ent in ents)
                result += Delete(ent);

            return result;

        }

        /// <summary>
        /// PrepareRecordAudit runs on the entity before the adapter call, and audit defaults to
        /// true, as in Delete.
        /// </summary>
        public int Insert(MenuEntity ent, bool audit = true)
        {
            PrepareRecordAudit(ent);
            var result = new MenuAdapter(DbPointer).Insert(ent, audit);
            return result;
        }

        public int Delete(MenuEntity ent, bool audit = true)
        {
            PrepareRecordAudit(ent);
            var result = new MenuAdapter(DbPointer).Delete(ent, audit);
            return result;
        }


    }
}
