using System;

namespace Lorrerex.Solution.Claim.Core.Attribute
{
    /// <summary>
    /// Marks a class or property with a claim process name that callers read back through
    /// reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class ClaimProcess : System.Attribute
    {
        /// <summary>
        /// Get And Set Property Name.
        /// </summary>
        public string Name { get; set; }
        #region Constructor.
        /// <summary>
        /// Constructor with Name parameter.
        /// </summary>
        public ClaimProcess(string name) { Name = name; }
        #endregion
    }
}
