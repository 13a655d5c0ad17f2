/*
 * Reads, adds, changes and removes IntPass rows through IntPassAdapter, using the DbPointer
 * inherited from BaseHandler. GetEntity and GetEntities map the DataTable from Get onto entities.
 * Insert reuses Get as a duplicate check on EmpNo, and GetEmpPassword reads one employee's
 * PASSWORD column. No method here catches exceptions, so adapter failures reach the caller as
 * thrown rather than as a CustomException.
 */
using System.Data;

using System.Collections.Generic;
using Lorrerex.Shared.Items;

using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public sealed class IntPassHandler : BaseHandler
    {
        #region "Constructor"

        public IntPassHandler(
            CredentialToken credentialToken
        )
            : base(credentialToken)
        {
        }

        #endregion

        #region "Public members"

        public IntPassEntity GetEntity(
            IntPassParam param
        )
        {
            return Get(param).ToClass<IntPassEntity>();
        }

        public IEnumerable<IntPassEntity> GetEntities(
            IntPassParam param
        )
        {
            return Get(param).ToCollection<IntPassEntity>();
        }

        /// <summary>
        /// Uses OpenWithChild only when param.Child is set, otherwise Open. A new adapter is built
        /// on the shared DbPointer for each call.
        /// </summary>
        public DataTable Get(
            IntPassParam param
        )
        {
            IntPassAdapter dataAdapter = new IntPassAdapter(DbPointer);

            DataTable dataTable = param.Child != null ? dataAdapter.OpenWithChild(param) : dataAdapter.Open(param);

            return dataTable;
        }

        /// <summary>
        /// Returns the first row's PASSWORD value after ToTrim, or null when the lookup gives no
        /// table or no rows. If several rows match EmpNo, only the first is read.
        /// </summary>
        public string GetEmpPassword(string empNo) {
            var param = new IntPassParam {
                Query = { EmpNo = empNo }};

            var dataTable = base.Get<IntPassEntity>(param);
            if (dataTable != null && dataTable.Rows.Count > 0)
                return dataTable.Rows[0]["PASSWORD"].ToTrim();
            else
                return null;
        }

        /// <summary>
        /// Returns -1 with ErrMsg set when any row already has ent.EmpNo, so callers must read
        /// ErrMsg to tell this from a row count. Otherwise it returns the adapter's affected-row
        /// count.
        /// </summary>
        public int Insert(
            IntPassEntity ent
        )
        {
            IntPassParam param = new IntPassParam
            {
                Query = { EmpNo = ent.EmpNo }
            };

            DataTable dataTable = Get(param);

            if (dataTable.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }

            IntPassAdapter dataAdapter = new IntPassAdapter(DbPointer);
            int rowsAffected = dataAdapter.Insert(ent);

            return rowsAffected;
        }

        public int Update(
            IntPassEntity ent
        )
        {
            // An entity without an Id is refused before the adapter is reached: the method returns
            // -1 with ErrMsg set.
            if (!ent.Id.HasValue)
            {
                ErrMsg = " ID is missing to update. ";
                return -1;
            }

            IntPassAdapter dataAdapter = new IntPassAdapter(DbPointer);
            int rowsAffected = dataAdapter.Update(ent);

            return rowsAffected;
        }

        public int Delete(
            IntPassEntity ent
        )
        {
            IntPassAdapter dataAdapter = new IntPassAdapter(DbPointer);

            int rowsAffected = dataAdapter.Delete(ent);

            return rowsAffected;
        }

        #endregion
    }
}
