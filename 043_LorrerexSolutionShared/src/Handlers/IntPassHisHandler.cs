/*
 * Reads and adds login history rows through IntPassHisAdapter, and Insert refuses to add a second
 * row for the same employee and company.
 */
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class IntPassHisHandler : BaseHandler
    {
        #region Contructor
        public IntPassHisHandler(CredentialToken credentialToken) : base(credentialToken) { }
        #endregion

        #region Public Methods
        public DataTable Get(IntPassHisParam param)
        {
            var adapter = new IntPassHisAdapter(DbPointer);

            var dt = adapter.Open(param);
            return dt;
        }

        public int Insert(IntPassHisEntity ent)
        {
            var param = new IntPassHisParam
            {
                Query =
                {
                    EmpNo = ent.EmpNo,
                    Company = ent.Company
                }
            };
            var existing = Get(param);
            // The duplicate check uses EmpNo plus Company only. On a match, ErrMsg is set and -1
            // returned without writing; otherwise the adapter's insert result is returned.
            if (existing.Rows.Count > 0)
            {
                ErrMsg = "Same record exists.";
                return -1;
            }
            var result = new IntPassHisAdapter(DbPointer).Insert(ent);
            return result;
        }
        #endregion
    }
}
