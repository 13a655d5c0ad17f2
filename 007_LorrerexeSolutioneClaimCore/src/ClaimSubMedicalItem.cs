/*
 * Links one transaction number to another through TRANS_NO and TRANS_NO_FK. Its properties carry
 * Field and Description attributes, but the class itself has no Table attribute.
 */
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    ///    This model is for claim_Card_Sub which is for subordinate own behalf case
    /// </summary>
    public class ClaimSubMedicalItem
    {
        #region Public Properties
        [Column("ID")]
        [Field("ID", true)]
        [Description("Id")]
        [Loggable(false)]
        public int Id { get; set; }

        [Column("TRANS_NO")]
        [Field("TRANS_NO", false)]
        [Description("TRANS_NO")]
        public string TransNo { get; set; }

        /// <summary>
        /// Stored as a string, matching the string TRANS_NO used by the other claim classes.
        /// </summary>
        [Column("TRANS_NO_FK")]
        [Field("TRANS_NO_FK", false)]
        [Description("TRANS_NO_FK")]
        public string TransNoFk { get; set; }

        #endregion Public Properties
    }
}
