/*
 * Runs raw statements and a country existence check through MaintainAdapter. Any exception becomes
 * the full exception text in ErrMsg plus a fallback result of -1 or false.
 */
using System;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class MaintainHandler : BaseHandler
    {
        public MaintainHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public object ExecuteNonQuery(string query)
        {
            try
            {
                // The adapter result is returned boxed as object; -1 means an exception was
                // caught.
                var result = new MaintainAdapter(DbPointer).ExecuteNonQuery(query);
                return result;
            }
            catch (Exception e)
            {
                ErrMsg = e.ToString();
            }

            return -1;
        }

        public bool CheckCountry(string country)
        {
            try
            {
                var dt = new MaintainAdapter(DbPointer).GetCountry(country);
                // Returns true only when at least one row comes back; no rows and a failure both
                // give false.
                if (dt.Rows.Count > 0) return true;
            }
            catch (Exception e)
            {
                ErrMsg = e.ToString();
            }
            return false;
        }
    }
}
