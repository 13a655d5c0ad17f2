/*
 * Reads batch add/update records through ImportAdapter, passing the caller's ImportParam straight
 * through and returning the raw DataTable; there are no write methods.
 */
using Lorrerex.Shared.Interfaces;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// 批次添增/修改 ImportHandler
    /// </summary>
    public class ImportHandler : BaseHandler
    {
        public ImportHandler(CredentialToken credentialToken)
            : base(credentialToken) { }
        /// <summary>
        /// 批次新增修改 - Get
        /// </summary>
        /// <param name="param">ImportParam</param>
        /// <returns></returns>
        public DataTable Get(ImportParam param)
        {
            // A fresh adapter on DbPointer runs the query for each call.
            DataTable dtr = new ImportAdapter(DbPointer).Open(param);
            return dtr;
        }
    }
}                                
