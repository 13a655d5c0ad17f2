/*
 * Pass-through CRUD for custom transfer records. Each method builds a new transfer adapter on the
 * inherited database pointer and returns its result. There is no validation here: a blank Id or an
 * empty entity goes straight to the adapter, unlike the check in the factor delete.
 */
using System.Data;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class TransferCustomHandler : BaseHandler
    {
        public TransferCustomHandler(CredentialToken credentialToken) : base(credentialToken) { }

        #region Read
        public DataTable Get(TransferCustomParam param)
        {
            return new Adapters.TransferCustomAdapter(base.DbPointer).Open(param);
        }
        #endregion
        #region Create
        public int Insert(TransferCustomEntity ent)
        {
            return new Adapters.TransferCustomAdapter(base.DbPointer).Insert(ent);
        }
        #endregion
        #region Update
        public int Update(TransferCustomEntity ent)
        {
            return new Adapters.TransferCustomAdapter(base.DbPointer).Update(ent);
        }
        #endregion
        #region Delete
        public int Delete(TransferCustomEntity ent)
        {
            return new Adapters.TransferCustomAdapter(base.DbPointer).Delete(ent);
        }
        #endregion
    }
}
