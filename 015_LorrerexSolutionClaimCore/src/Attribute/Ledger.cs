using System;

namespace Lorrerex.Solution.Claim.Core.Attribute
{
    /// <summary>
    /// Marks a class with a ledger name so the class can be found by that name through reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class Ledger : System.Attribute
    {
        /// <summary>
        /// Get And Set Ledger Name.
        /// </summary>
        public string Name { get; set; }
        #region Constructor.
        /// <summary>
        /// Pass Ledger Name.
        /// </summary>
        public Ledger(string name) { Name = name; }
        #endregion
    }
}
