/*
 * Reads dependant family records through FamilyAdapter. Get returns the raw table, and GetEntities
 * maps every row into FamilyEntity objects; there are no writes.
 */
using Lorrerex.Shared.Interfaces;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// 眷屬資料 FamilyHandler
    /// </summary>
    public class FamilyHandler : BaseHandler
    {
        public FamilyHandler(CredentialToken credentialToken) : base(credentialToken) { }
        /// <summary>
        /// Get - FamilyParam
        /// </summary>
        /// <param name="param">FamilyParam</param>
        /// <returns></returns>
        public DataTable Get(FamilyParam param)
        {
            // The param is forwarded unchanged to a fresh adapter on DbPointer.
            DataTable dtr = new FamilyAdapter(DbPointer).Open(param);
            return dtr;
        }
        /// <summary>
        /// GetEntities
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public IEnumerable<FamilyEntity> GetEntities(FamilyParam param)
        {
            // Reuses Get so both methods run the same query before mapping.
            DataTable dtr = Get(param);
            IEnumerable<FamilyEntity> entites = dtr.ToCollection<FamilyEntity>();
            return entites;
        }
    }
}                                
