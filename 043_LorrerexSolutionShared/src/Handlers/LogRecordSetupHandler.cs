/*
 * Reads and replaces log record setup rows through LogRecordSetupAdapter on the inherited
 * DbPointer. Save clears a module's rows and inserts a new set, and Delete removes rows matching a
 * tag and role pair.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Adapters;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class LogRecordSetupHandler : BaseHandler
    {
        public LogRecordSetupHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(LogRecordSetupParam param)
        {
            var adapter = new LogRecordSetupAdapter(DbPointer);
            var dt = adapter.Open(param);

            return dt;
        }

        /// <summary>
        /// Replaces a module's whole setup: rows with that MODULE are deleted first, then each
        /// entity is inserted in list order. An empty list leaves the module with no rows, and the
        /// method returns 1 once it completes.
        /// </summary>
        public int Save(string module, List<LogRecordSetupEntity> entities)
        {
            var adapter = new LogRecordSetupAdapter(this.DbPointer);

            var cdts = new Dictionary<string, object>()
            {
                ["MODULE"] = module
            };

            int result = adapter.Delete(cdts);

            foreach (var entity in entities)
                result = adapter.Insert(entity);

            return 1;
        }

        public int Delete(string tag, string role)
        {
            // Both TAG and ROLE go into the delete conditions together.
            var cdts = new Dictionary<string, object>()
            {
                ["TAG"] = tag,
                ["ROLE"] = role
            };

            var adapter = new LogRecordSetupAdapter(this.DbPointer);
            var result = adapter.Delete(cdts);

            return result;
        }
    }
}
