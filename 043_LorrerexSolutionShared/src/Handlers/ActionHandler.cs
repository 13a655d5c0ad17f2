using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// Handler Class for action.
    /// </summary>
    public class ActionHandler : BaseHandler
    {
        /// <summary>
        /// Getting the CredentialToken.
        /// </summary>
        /// <param name="credentialToken">Credential details of the user.</param>
        public ActionHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }
    
        /// <summary>
        /// Getting data for the given parameter.
        /// </summary>
        /// <param name="param">
        /// Input Parameter.
        /// </param>
        /// <returns>
        /// Returns the requested DataTable.
        /// </returns>
        public DataTable Get(ActionParam param)
        {
            ActionAdapter adapter = new ActionAdapter(DbPointer);
            
            // An empty Table keeps the adapter's default table. Otherwise the table named in param
            // is read instead.
            if (!string.IsNullOrEmpty(param.Table))
                adapter.TableName = param.Table;

            DataTable dte = adapter.Open(param);

            return dte;
        }

        /// <summary>
        /// Getting the handled data to call the Entity method.
        /// </summary>
        /// <param name="param">
        /// Input Parameter.
        /// </param>
        /// <returns>
        /// Returns the requested entity.
        /// </returns>
        public ActionEntity GetEntity(ActionParam param)
        {
            // Only the first row is mapped, by whatever ToClass does with the table.
            return Get(param).ToClass<ActionEntity>();
        }

        /// <summary>
        /// Getting the handled data from Get method.
        /// </summary>
        /// <param name="param">
        /// Input Details.
        /// </param>
        /// <returns>
        /// Returns as collection entities.
        /// </returns>
        public IEnumerable<ActionEntity> GetEntities(ActionParam param)
        {
            return Get(param).ToCollection<ActionEntity>();
        }
    }
}
