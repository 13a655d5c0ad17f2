/*
 * Gives this namespace's parameter classes one local base over Shared.Params.BaseParam, and
 * declares only a parameterless constructor.
 */
namespace Lorrerex.Solution.Claim.Core.Params
{
    public class BaseParam : Shared.Params.BaseParam
    {
        #region Constructor
        public BaseParam() { }
        #endregion
    }
}
