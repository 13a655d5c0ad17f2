using Lorrerex.Solution.Shared2.Items;

namespace Lorrerex.Solution.Shared2.Params
{
    /// <summary>
    /// The Shared base param with the EMPS join (employee filters by period).
    /// </summary>
    public class BaseParam : Lorrerex.Solution.Shared.Params.BaseParam
    {
        public EmpsItem Emps;
    }
}
