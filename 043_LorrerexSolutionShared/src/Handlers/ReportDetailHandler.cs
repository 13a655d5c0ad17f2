/*
 * Wraps ReportDetailAdapter for REPORTDETAIL lines, building a fresh adapter over DbPointer for
 * every call so no adapter state carries over.
 */
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// Handler over the report query lines (REPORTDETAIL) of the SQL Server family.
    /// </summary>
    public class ReportDetailHandler : BaseHandler
    {
        public ReportDetailHandler(CredentialToken credentialToken) : base(credentialToken) { }

        public string GetExpression(string code, string alias = "")
        {
            return new ReportDetailAdapter(DbPointer).GetExpession(code, alias);
        }

        public int Insert(ReportDetailEntity ent, bool audit = false)
        {
            // PrepareRecordAudit runs on the entity before the adapter inserts it, so whatever it
            // fills in goes into the inserted row; the audit flag passes through unchanged.
            PrepareRecordAudit(ent);
            return new ReportDetailAdapter(DbPointer).Insert(ent, audit);
        }
    }
}
