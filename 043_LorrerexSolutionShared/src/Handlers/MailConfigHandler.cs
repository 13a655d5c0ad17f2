/*
 * Reads and writes mail configuration through MailConfigAdapter on the inherited DbPointer. The
 * second constructor first looks up the module's "merged_company" parameter. When that parameter
 * has a value, it switches both the credential and the DbPointer to that company, so every later
 * call on this handler uses it. Insert, Update and Delete stamp audit data before the adapter
 * call.
 */
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class MailConfigHandler : BaseHandler
    {
        public MailConfigHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public MailConfigHandler(CredentialToken credentialToken, bool mergeCom) : base(credentialToken)
        {
            var prm = new ParamParam()
            {
                Field = ParamParam.Fields.Token,
                Query =
                {
                    Module = credentialToken.Module,
                    Code = "merged_company"
                }
            };

            // The lookup uses its own ParamHandler built from the same credential token and asks
            // for the token field of the module's "merged_company" entry.
            var param = new ParamHandler(credentialToken).GetEntity(prm);

            if(!string.IsNullOrEmpty(param.Value1))
            {
                // Both the credential and the database pointer are set to the same company; with
                // an empty Value1 neither one changes.
                this.CredentialToken.Company = param.Value1;
                this.DbPointer.Company = param.Value1;
            }
        }

        public DataTable Get(MailConfigParam param)
        {
            var adapter = new MailConfigAdapter(DbPointer);
            var dt = adapter.Open(param);

            return dt;
        }

        /// <summary>
        /// Maps the table from Get into one MailConfigEntity with ToClass.
        /// </summary>
        public MailConfigEntity GetEntity(MailConfigParam param)
        {
            var dt = this.Get(param);
            return dt.ToClass<MailConfigEntity>();
        }

        public int Insert(MailConfigEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);

            var adapter = new MailConfigAdapter(DbPointer);
            var id = adapter.Insert(ent, audit);

            return id;
        }

        public int Update(MailConfigEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);

            var adapter = new MailConfigAdapter(DbPointer);
            var result = adapter.Update(ent, audit);

            return result;
        }

        public int Delete(MailConfigEntity ent, bool audit = false)
        {
            this.PrepareRecordAudit(ent);

            var adapter = new MailConfigAdapter(DbPointer);
            var result = adapter.Delete(ent, audit);

            return result;
        }
    }
}
