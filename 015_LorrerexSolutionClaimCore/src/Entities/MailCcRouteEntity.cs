/*
 * Maps a CLM_MAIL_CC_ROUTE row keyed by ID to a LinkId, a claim code and an event string, and each
 * setter except Id's calls base.Set with its column name before storing.
 */
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MailCcRouteEntity : BaseEntity
    {
   		#region Table Structure
		
		[Field("ID", true, "")]
		public int? Id { get; set; }
		
		/// <summary>
		/// LinkId is an int? that starts as null, while ClaimCode and Event start as string.Empty.
		/// </summary>
		[Field("LINK_ID", true, "")]
		public int? LinkId
		{
			get { return this._linkId; }
			set { base.Set("LINK_ID"); this._linkId = value; }
		}
		
		[Field("CLAIM_CODE", true, "")]
		public string ClaimCode
		{
			get { return this._claimCode; }
			set { base.Set("CLAIM_CODE"); this._claimCode = value; }
		}
		
		[Field("EVENT", true, "")]
		public string Event
		{
			get { return this._event; }
			set { base.Set("EVENT"); this._event = value; }
		}

		#endregion

		#region Private variables and Construtor

        private const string _table = "CLM_MAIL_CC_ROUTE";
        private const string _key = "ID";

		private int? _linkId;
		private string _claimCode = string.Empty;
		private string _event = string.Empty;
        #endregion

        public MailCcRouteEntity() 
            : base(_table, _key)
        { }
	}
}
