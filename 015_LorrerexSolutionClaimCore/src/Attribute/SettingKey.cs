using System;

namespace Lorrerex.Solution.Claim.Core.Attribute
{
    /// <summary>
    /// This class used to get the property name of Setting Key.
    /// Default key defined in each claim setting class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class SettingKey : System.Attribute
    {
        /// <summary>
        /// Get And Set Property Name.
        /// </summary>
        public string Name { get; set; }

        #region Constructor.
        /// <summary>
        /// Constructor with Name parameter.
        /// </summary>
        public SettingKey(string name) { Name = name; }
        #endregion
    }
}
