/*
 * Loads and saves journal records through JournalAdapter and maps the results into JournalEntity
 * objects. Get chooses between a plain query and a query with child data, depending on whether the
 * parameter carries a Child. Failures are reported in two ways. Get and Insert store the wrapped
 * exception in CustomException and rethrow it, while Update and Delete store it and return -1.
 * Unlike the other record handlers here, no write calls PrepareRecordAudit or takes an audit flag.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Adapters;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Adapters;
using Lorrerex.Solution.CasualLabour.Entities;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class JournalHandler : BaseHandler
    {
        public JournalHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        /// <summary>
        /// Both entity helpers call Get, so whether child data is used follows param.Child in the
        /// same way.
        /// </summary>
        public JournalEntity GetEntity(JournalParam param)
        {
            return Get(param).ToClass<JournalEntity>();
        }

        public IEnumerable<JournalEntity> GetEntities(JournalParam param)
        {
            return Get(param).ToCollection<JournalEntity>();
        }

        /// <summary>
        /// A read failure is stored in CustomException and rethrown as the table-adapter error
        /// type.
        /// </summary>
        public DataTable Get(JournalParam param)
        {
            var adapter = new JournalAdapter(DbPointer);
            DataTable ret;
            try
            {
                // For example, a param with Child set goes to OpenWithChild, and a param with
                // Child null goes to Open.
                ret = param.Child != null ? adapter.OpenWithChild(param) : adapter.Open(param);
            }
            catch (System.Exception e)
            {
                CustomException = new CustomException { Exception = e, ExceptionType = ExceptionType.DA_DataAdapterTableAdapterError };
                throw CustomException;
            }
            return ret;
        }

        /// <summary>
        /// A failed insert is stored with the insert error type and rethrown, so the caller never
        /// gets -1 from this method.
        /// </summary>
        public int Insert(JournalEntity ent)
        {
            var adapter = new JournalAdapter(this.DbPointer);
            int result;
            try
            {
                result = adapter.Insert(ent);
            }
            catch (System.Exception e)
            {
                CustomException = new CustomException { Exception = e, ExceptionType = ExceptionType.DA_DataAdapterInsertError };
                throw CustomException;
            }
            return result;
        }

        /// <summary>
        /// A missing Id returns -1 with ErrMsg set. An adapter failure also returns -1, but sets
        /// CustomException instead. Callers that see -1 must check both fields to learn the cause.
        /// </summary>
        public int Update(JournalEntity ent)
        {
            var adapter = new JournalAdapter(this.DbPointer);
            int result;
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

            try
            {
                result = adapter.Update(ent);
            }
            catch (System.Exception e)
            {
                // Not rethrown: the exception is kept in CustomException and the method falls
                // through to return -1.
                CustomException = new CustomException { Exception = e, ExceptionType = ExceptionType.DA_DataAdapterUpdateError };
                return -1;
            }
            return result;
        }

        /// <summary>
        /// There is no Id check here, unlike Update. Whatever the entity holds goes straight to the
        /// adapter.
        /// </summary>
        public int Delete(JournalEntity ent)
        {
            var adapter = new JournalAdapter(this.DbPointer);
            int result;
            try
            {
                result = adapter.Delete(ent);
            }
            catch (System.Exception e)
            {
                // Same pattern as Update: the failure is recorded with the delete error type and
                // -1 is returned, not thrown.
                CustomException = new CustomException { Exception = e, ExceptionType = ExceptionType.DA_DataAdapterDeleteError };
                return -1;
            }
            return result;
        }
    }
}
