/*
 * Maps a CLM_GL row keyed by ID: account code and description, company, currency code and
 * category. Each setter except Id's calls base.Set with its column name and then stores the value;
 * Id is an auto-property and makes no such call. All five string fields start as string.Empty, so
 * an unset column reads as empty, not null.
 */
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class GlEntity : BaseEntity
    {
   		#region Table Structure
		
		[Field("ID", true, "")]
		public int? Id { get; set; }
		
		[Field("ACCOUNT_CODE", true, "")]
		public string AccountCode
		{
			get { return this._accountCode; }
			set { base.Set("ACCOUNT_CODE"); this._accountCode = value; }
		}
		
		/// <summary>
		/// AccountDescription maps the shorter column name ACCOUNT_DESC.
		/// </summary>
		[Field("ACCOUNT_DESC", true, "")]
		public string AccountDescription
		{
			get { return this._accountDescription; }
			set { base.Set("ACCOUNT_DESC"); this._accountDescription = value; }
		}
		
		[Field("COMPANY", true, "")]
		public string Company
		{
			get { return this._company; }
			set { base.Set("COMPANY"); this._company = value; }
		}
		
		[Field("CURRENCY_CODE", true, "")]
		public string CurrencyCode
		{
			get { return this._currencyCode; }
			set { base.Set("CURRENCY_CODE"); this._currencyCode = value; }
		}
		
		[Field("CATEGORY", true, "")]
		public string Category
		{
			get { return this._category; }
			set { base.Set("CATEGORY"); this._category = value; }
		}

		#endregion

		#region Private variables and Construtor

        private const string _table = "CLM_GL";
        private const string _key = "ID";

		private string _accountCode = string.Empty;
		private string _accountDescription = string.Empty;
		private string _company = string.Empty;
		private string _currencyCode = string.Empty;
		private string _category = string.Empty;
        #endregion

        public GlEntity() 
            : base(_table, _key)
        { }
	}
}
