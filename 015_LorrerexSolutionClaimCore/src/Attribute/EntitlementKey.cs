using System;

namespace Lorrerex.Solution.Claim.Core.Attribute
{
    /// <summary>
    /// This class used to get the property name of Entitlement Key.
    /// Default key defined in application setting of each claim.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class EntitlementKey : System.Attribute
    {
        /// <summary>
        /// Get And Set Property Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Constructor with Name parameter.
        /// </summary>
        public EntitlementKey(string name) { Name = name; }
    }
}
