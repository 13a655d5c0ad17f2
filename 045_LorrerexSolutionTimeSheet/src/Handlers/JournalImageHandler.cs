/*
 * Thin data access for JournalImage records: each method creates a new JournalImageAdapter on the
 * handler's DbPointer and passes the call through. GetEntity and GetEntities both run Get and then
 * map the returned DataTable with the ToClass and ToCollection extensions.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Adapters;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class JournalImageHandler : BaseHandler
    {
        public JournalImageHandler(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        #region Handler

        public JournalImageEntity GetEntity(JournalImageParam param)
        {
            return Get(param).ToClass<JournalImageEntity>();
        }

        public IEnumerable<JournalImageEntity> GetEntities(JournalImageParam param)
        {
            return Get(param).ToCollection<JournalImageEntity>();
        }

        public DataTable Get(JournalImageParam prm)
        {
            return new JournalImageAdapter(DbPointer).Open(prm);
        }

        /// <summary>
        /// Auditing is off unless the caller asks for it, whereas OtReq2Handler defaults to
        /// auditing.
        /// </summary>
        public int InsertReturnId(JournalImageEntity ent, bool audit = false)
        {
            return new JournalImageAdapter(DbPointer).InsertReturnId(ent, audit);
        }

        #endregion Handler
    }
}
