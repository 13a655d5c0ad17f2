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
    /// Display the Action Detail.
    /// </summary>
    public class ActionDetailHandler : BaseHandler
    {
        /// <summary>
        /// Getting the CredentialToken.
        /// </summary>
        /// <param name="credentialToken">Credential details of the user.</param>
        public ActionDetailHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }
     
        /// <summary>
        /// Get.
        /// </summary>
        /// <param name="param">
        /// Input Parameter details.
        /// </param>
        /// <returns>
        /// Handled data will gets returned.
        /// </returns>
        public DataTable Get(ActionDetailParam param)
        {
            ActionDetailAdapter adapter = new ActionDetailAdapter(DbPointer);
            
            // A null Child reads only the detail rows. Any Child value switches to the adapter's
            // child-aware query.
            DataTable dte = (param.Child == null) ? adapter.Open(param) : adapter.OpenWithChild(param);

            return dte;
        }


        /// <summary>
        /// Get Entities.
        /// </summary>
        /// <param name="param">
        /// Input Parameter details.
        /// </param>
        /// <returns>
        /// The handled data will be called as collection entities method.
        /// </returns>
        public IEnumerable<ActionDetailEntity> GetEntities(ActionDetailParam param)
        {
            return Get(param).ToCollection<ActionDetailEntity>();
        }
    }
}
