/*
 * Reads, inserts, updates and deletes message rows through MessageAdapter, passing each entity
 * through PrepareRecordAudit before the adapter call and handing the audit flag on. When listing
 * messages, each one gets an Own flag set from the caller's token. The list overloads reuse one
 * adapter and add up the per-row results.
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
    public class MessageHandler : BaseHandler
    {
        public MessageHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(MessageParam param) => new MessageAdapter(DbPointer).Open(param);

        public MessageEntity GetEntity(MessageParam param)
        {
            var model = Get(param).ToClass<MessageEntity>();
            return model;
        }

        public IEnumerable<MessageEntity> GetEntities(MessageParam param)
        {
            var rst = Get(param).ToCollection<MessageEntity>();
            foreach (var model in rst)
            {
                // Admins own messages sent as "ADMIN", and anyone else owns a message whose From
                // equals its EmpNo, so for an admin the employee number is never compared here.
                if (CredentialToken.IsAdmin)
                    model.Own = model.From == "ADMIN";
                else
                    model.Own = model.EmpNo == model.From;
            }
            return rst;
        }

        public int Insert(List<MessageEntity> ents,bool audit=false)
        {
            // One adapter serves the whole list, and the return is the sum of the adapter results:
            // 0 for an empty list, or 3 when three rows each return 1.
            var adapter = new MessageAdapter(DbPointer);
            var rst = 0;
            foreach (var ent in ents)
            {
                PrepareRecordAudit(ent);
                rst+= adapter.Insert(ent,audit);
            }
            return rst;
        }

        public int Insert(MessageEntity ent,bool audit=false)
        {
            PrepareRecordAudit(ent);
            var rst = new MessageAdapter(DbPointer).Insert(ent,audit);
            return rst;
        }

        public int Update(MessageEntity ent,bool audit=false)
        {
            PrepareRecordAudit(ent);
            var rst = new MessageAdapter(DbPointer).Update(ent,audit);
            return rst;
        }
        public int Update(List<MessageEntity> ents,bool audit=false)
        {
            // This sums the results the same way as the list Insert; an empty list returns 0
            // without touching the adapter.
            var adapter = new MessageAdapter(DbPointer);
            var rst = 0;
            foreach (var ent in ents)
            {
                PrepareRecordAudit(ent);
                rst += adapter.Update(ent,audit);
            }
            return rst;
        }

        public int Delete(MessageEntity ent,bool audit=false)
        {
            PrepareRecordAudit(ent);
            var rst = new MessageAdapter(DbPointer).Delete(ent,audit);
            return rst;
        }
    }
}
