/*
 * Maps a MAIL row keyed by ID: category, sender, recipients, CC, subject, body, an HTML flag, and
 * queue and send times. Each setter except Id's calls base.Set with the column named in its Field
 * attribute and then stores the value. The string fields start as string.Empty and the two dates
 * as null.
 */
using System;
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MailEntity : BaseEntity
    {
   		#region Table Structure
		
		[Field("ID", true, "")]
		public int? Id { get; set; }
		
		[Field("CATEGORY", true, "")]
		public string Category
		{
			get { return this._category; }
			set { base.Set("CATEGORY"); this._category = value; }
		}
		
		/// <summary>
		/// TransNo reads and writes the ESCALATOR_SUPERVISOR_CODE column, so its value is whatever
		/// that column holds; the property name is not the column name.
		/// </summary>
		[Field("ESCALATOR_SUPERVISOR_CODE", true, "")]
		public string TransNo
		{
			get { return this._transNo; }
			set { base.Set("ESCALATOR_SUPERVISOR_CODE"); this._transNo = value; }
		}
		
		[Field("MAIL_ID", true, "")]
		public string MailId
		{
			get { return this._mailId; }
			set { base.Set("MAIL_ID"); this._mailId = value; }
		}
		
		[Field("MAIL_FROM", true, "")]
		public string MailFrom
		{
			get { return this._mailFrom; }
			set { base.Set("MAIL_FROM"); this._mailFrom = value; }
		}
		
		[Field("MAIL_TO", true, "")]
		public string MailTo
		{
			get { return this._mailTo; }
			set { base.Set("MAIL_TO"); this._mailTo = value; }
		}
		
		[Field("MAIL_CC", true, "")]
		public string MailCc
		{
			get { return this._mailCc; }
			set { base.Set("MAIL_CC"); this._mailCc = value; }
		}
		
		[Field("MAIL_SUBJECT", true, "")]
		public string MailSubject
		{
			get { return this._mailSubject; }
			set { base.Set("MAIL_SUBJECT"); this._mailSubject = value; }
		}
		
		[Field("MAIL_BODY", true, "")]
		public string MailBody
		{
			get { return this._mailBody; }
			set { base.Set("MAIL_BODY"); this._mailBody = value; }
		}
		
		/// <summary>
		/// This is a string, not a bool, so the flag's text is stored as given and nothing here
		/// converts it.
		/// </summary>
		[Field("IS_BODY_HTML", true, "")]
		public string IsBodyHtml
		{
			get { return this._isBodyHtml; }
			set { base.Set("IS_BODY_HTML"); this._isBodyHtml = value; }
		}
		
		/// <summary>
		/// QueueDate maps QUEUE_ON, and SendDate below maps SEND_ON. Both are null until assigned,
		/// so a row can carry a queue time with no send time.
		/// </summary>
		[Field("QUEUE_ON", true, "")]
		public DateTime? QueueDate
		{
			get { return this._queueDate; }
			set { base.Set("QUEUE_ON"); this._queueDate = value; }
		}
		
		[Field("SEND_ON", true, "")]
		public DateTime? SendDate
		{
			get { return this._sendDate; }
			set { base.Set("SEND_ON"); this._sendDate = value; }
		}

		#endregion

		#region Private variables and Construtor

        private const string _table = "MAIL";
        private const string _key = "ID";

		private string _category = string.Empty;
		private string _transNo = string.Empty;
		private string _mailId = string.Empty;
		private string _mailFrom = string.Empty;
		private string _mailTo = string.Empty;
		private string _mailCc = string.Empty;
		private string _mailSubject = string.Empty;
		private string _mailBody = string.Empty;
		private string _isBodyHtml = string.Empty;
		private DateTime? _queueDate;
		private DateTime? _sendDate;
        #endregion

        public MailEntity() 
            : base(_table, _key)
        { }
	}
}
