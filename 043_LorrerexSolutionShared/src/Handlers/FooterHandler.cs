/*
 * Reads memo footer records through FooterAdapter, returning either the raw DataTable or one
 * FooterEntity mapped with ToClass.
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
    /// 備忘錄 FooterHandler
    /// </summary>
    public class FooterHandler : BaseHandler
    {
        public FooterHandler(CredentialToken credentialToken) : base(credentialToken) { }
        /// <summary>
        /// Get - FooterParam
        /// </summary>
        /// <param name="param">FooterParam</param>
        /// <returns></returns>
        public DataTable Get(FooterParam param)
        {
            // The param goes unchanged to a new adapter.
            DataTable dtr = new FooterAdapter(DbPointer).Open(param);
            return dtr;
        }
        /// <summary>
        /// GetEntity
        /// </summary>
        /// <param name="param">FooterParam</param>
        /// <returns></returns>
        public FooterEntity GetEntity(FooterParam param)
        {
            // Reuses Get so the entity read matches the table read.
            DataTable dtr = Get(param);
            FooterEntity ent = dtr.ToClass<FooterEntity>();
            return ent;
        }
    }
}                                
