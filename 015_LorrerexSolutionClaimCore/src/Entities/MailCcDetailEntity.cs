/*
 * Maps a CLM_MAIL_CC_DTL row keyed by ID to a CC text, an employee number and LINK_ID, which
 * GroupId also exposes under a second name. Setters other than Id's call base.Set with the column
 * name before storing.
 */
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MailCcDetailEntity : BaseEntity
    {
        /// <summary>
        /// Holds one member, named after the GroupId property.
        /// </summary>
        public enum FieldName { GroupId }
        /// <summary>
        /// The CC group a detail row belongs to, held in LINK_ID.
        /// </summary>
        [Field("LINK_ID", true, "")]
        public int? GroupId { get => LinkId; set => LinkId = value; }
   		#region Table Structure
		
		[Field("ID", true, "")]
		public int? Id { get; set; }
		
		[Field("CC", true, "")]
		public string Cc
		{
			get { return this._cc; }
			set { base.Set("CC"); this._cc = value; }
		}
		
		[Field("EMP_NO", true, "")]
		public string EmpNo
		{
			get { return this._empNo; }
			set { base.Set("EMP_NO"); this._empNo = value; }
		}

		
		/// <summary>
		/// Both this property and GroupId carry the LINK_ID Field attribute. A write through
		/// GroupId runs this setter, so base.Set("LINK_ID") is called either way, and both
		/// properties read the same _linkId.
		/// </summary>
		[Field("LINK_ID", true, "")]
		public int? LinkId
		{
			get { return this._linkId; }
			set { base.Set("LINK_ID"); this._linkId = value; }
		}

		#endregion

		#region Private variables and Construtor

        private const string _table = "CLM_MAIL_CC_DTL";
        private const string _key = "ID";

		private string _cc = string.Empty;
		private string _empNo = string.Empty;
		private int? _linkId;
        #endregion

        public MailCcDetailEntity() 
            : base(_table, _key)
        { }
	}
}
