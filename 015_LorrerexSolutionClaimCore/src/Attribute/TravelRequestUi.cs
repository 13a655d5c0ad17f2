using System;

namespace Lorrerex.Solution.Claim.Core.Attribute
{
    /// <summary>
    /// This class used to get the property name of Travel Request UI Setting.
    /// Default key defined in travel request class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public class TravelRequestUi : System.Attribute
    {
        /// <summary>
        /// Get And Set Property Name.
        /// </summary>
        public string Name { get; set; }

        #region Constructor.
        /// <summary>
        /// Constructor with Name parameter.
        /// </summary>
        public TravelRequestUi(string name) { Name = name; }
        #endregion
    }
}
