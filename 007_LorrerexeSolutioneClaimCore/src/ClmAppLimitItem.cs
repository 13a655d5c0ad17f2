/*
 * Holds one CLM_APP_LIMIT row, a Limit_From to Limit_To pair with an ordering number, and can copy
 * itself.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClmAppLimitItem
    [Table("CLM_APP_LIMIT")]
    [Description("CLM_APP_LIMIT Table")]
    public class ClmAppLimitItem
    {       
        #region Public Properties

        [Column("ID")]
        [Field("ID", true)]
        [Description("ID")]
        public int Id { get; set; }

        [Column("LIMIT_FROM")]
        [Field("LIMIT_FROM", false)]
        [Description("Limit From")]
        public double Limit_From { get; set; }

        [Column("LIMIT_TO")]
        [Field("LIMIT_TO", false)]
        [Description("Limit To")]
        public double Limit_To { get; set; }

        /// <summary>
        /// Order is filled from the ORDERING column; nothing in this class sorts by it.
        /// </summary>
        [Column("ORDERING")]
        [Field("ORDERING", false)]
        [Description("Ordering")]
        public int Order { get; set; }

        #endregion Public Properties

        #region Helper
        private IEnumerable<ClmAppLimitItem> itemClmAppLimit;
        #endregion

        #region Methods

        /// <summary>
        /// MemberwiseClone gives a shallow copy. With only int and double properties, the copy's
        /// values change independently of the source.
        /// </summary>
        public ClmAppLimitItem GetClone()
        {
            return (ClmAppLimitItem)this.MemberwiseClone();
        }

        #endregion Methods
    }
    #endregion

}
