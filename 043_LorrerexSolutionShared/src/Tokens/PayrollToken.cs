using System;

namespace Lorrerex.Solution.Shared.Tokens
{
    /// <summary>
    /// The payroll settings carried by the sign-in token.
    /// </summary>
    [Serializable]
    public class PayrollToken : BaseToken
    {
        public bool IsMasterUser { get; set; }
    }
}
