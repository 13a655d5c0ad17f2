/*
 * Reads and writes employee claim records through EmpClaimAdapter, creating a fresh adapter on
 * DbPointer for each call. Get picks the query by whether the param carries an Emp part, and
 * GetEntity and GetEntities convert its table. Insert uses Get to refuse an existing Id. Problems
 * found here set ErrMsg and return -1 instead of throwing.
 */
#region

using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;

#endregion

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class EmpClaimHandler : BaseHandler
    {
        public EmpClaimHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        #region "DATA"

        public EmpClaimEntity GetEntity(EmpClaimParam param, string tableName = null)
        {
            return Get(param, tableName).ToClass<EmpClaimEntity>();
        }

        public System.Collections.Generic.IEnumerable<EmpClaimEntity> GetEntities(EmpClaimParam param, string tableName = null)
        {
            return Get(param, tableName).ToCollection<EmpClaimEntity>();
        }

        /// <summary>
        /// tableName reaches the adapter unchanged. A non-null Emp selects OpenWithEmp; otherwise
        /// Open runs.
        /// </summary>
        public DataTable Get(EmpClaimParam param, string tableName = null)
        {
            var adapter = new EmpClaimAdapter(DbPointer);
            DataTable dt = param.Emp != null
                               ? adapter.OpenWithEmp(param, tableName)
                               : adapter.Open(param, tableName);
            return dt;
        }

        #endregion

        #region "INSERT, UPDATE & DELETE"

        /// <summary>
        /// The duplicate check calls Get without a tableName, so it queries with null whatever
        /// table the caller reads from. A found row sets ErrMsg and returns -1.
        /// </summary>
        public int Insert(EmpClaimEntity ent)
        {
            // check existiing record
            var param = new EmpClaimParam {Query = {Id = ent.Id}};
            DataTable dt = Get(param);
            if (dt.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }
            var adapter = new EmpClaimAdapter(DbPointer);
            int retVal = adapter.Insert(ent);
            return retVal;
        }

        /// <summary>
        /// Only a null Id stops the update; the adapter's result is returned as is.
        /// </summary>
        public int Update(EmpClaimEntity ent)
        {
            // Conditions for Placing Update Operation 
            if (ent.Id == null)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }
            var adapter = new EmpClaimAdapter(DbPointer);
            int retVal = adapter.Update(ent);
            return retVal;
        }

        /// <summary>
        /// No check runs before the delete; the entity goes straight to a new adapter.
        /// </summary>
        public int Delete(EmpClaimEntity ent)
        {
            var adapter = new EmpClaimAdapter(DbPointer);
            int retVal = adapter.Delete(ent);
            return retVal;
        }

        #endregion
    }
}
