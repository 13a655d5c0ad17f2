/*
 * Thin wrapper over the factor data adapter: reads, inserts, updates and deletes factor records,
 * building a new adapter on the inherited database pointer for each call and returning the
 * adapter's result unchanged. Only Delete checks its input first.
 */
using System.Data;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class FactorHandler : BaseHandler
    {
        public FactorHandler(CredentialToken credentialToken) : base(credentialToken) { }

        #region Read
        public DataTable Get(FactorParam param)
        {
            return new Adapters.FactorAdapter(base.DbPointer).Open(param);
        }
        #endregion
        #region Create
        public int Insert(FactorEntity ent)
        {
            return new Adapters.FactorAdapter(base.DbPointer).Insert(ent);
        }
        #endregion
        #region Update
        public int Update(FactorEntity ent)
        {
            return new Adapters.FactorAdapter(base.DbPointer).Update(ent);

        }
        #endregion
        #region Delete
        public int Delete(FactorEntity ent)
        {
            // A delete needs a record Id. Without one, the adapter is not called, ErrMsg is set
            // and -1 is returned.
            if (!ent.Id.HasValue)
            {
                base.ErrMsg = "Blank record Id.";
                return -1;
            }

            return new Adapters.FactorAdapter(base.DbPointer).Delete(ent);
        }
        #endregion
    }
}
