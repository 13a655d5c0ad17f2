/*
 * Maps a CLM_MAIL_CC row keyed by ID to an Id and a Name. The Name setter calls base.Set("NAME")
 * before storing, while Id is an auto-property.
 */
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class MailCcEntity : BaseEntity
    {
        public enum FieldName { Id }
   		#region Table Structure
		
		[Field("ID", true, "")]
		public int? Id { get; set; }
		
		[Field("NAME", true, "")]
		public string Name
		{
			get { return this._name; }
			set { base.Set("NAME"); this._name = value; }
		}

		#endregion

		#region Private variables and Construtor

        private const string _table = "CLM_MAIL_CC";
        private const string _key = "ID";

		private string _name = string.Empty;
        #endregion

        public MailCcEntity() 
            : base(_table, _key)
        { }
	}
}
