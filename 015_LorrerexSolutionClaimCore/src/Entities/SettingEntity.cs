/*
 * Maps a CLM_SETTING row keyed by ID: a code, category, benefit scheme, key and value, plus
 * remove, default, text and type columns. ClaimCode, Category, BenefitScheme, SettingKey and
 * SettingValue call base.Set with their column names before storing. Remove, DefaultValue,
 * SettingText, SettingType and Id are auto-properties and make no such call.
 */
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class SettingEntity : BaseEntity
    {
   		#region Table Structure
		
		[Field("ID", true, "")]
		public int? Id { get; set; }
		
		/// <summary>
		/// ClaimCode maps the CODE column through the _code field.
		/// </summary>
		[Field("CODE", true, "")]
		public string ClaimCode
		{
			get { return this._code; }
			set { base.Set("CODE"); this._code = value; }
		}
		
		[Field("CATEGORY", true, "")]
		public string Category
		{
			get { return this._category; }
			set { base.Set("CATEGORY"); this._category = value; }
		}
		
		[Field("BENEFIT_SCHEME", true, "")]
		public string BenefitScheme
		{
			get { return this._benefitScheme; }
			set { base.Set("BENEFIT_SCHEME"); this._benefitScheme = value; }
		}
		
		[Field("SETTINGKEY", true, "")]
		public string SettingKey
		{
			get { return this._settingKey; }
			set { base.Set("SETTINGKEY"); this._settingKey = value; }
		}
		
		[Field("SETTINGVALUE", true, "")]
		public string SettingValue
		{
			get { return this._settingValue; }
			set { base.Set("SETTINGVALUE"); this._settingValue = value; }
		}

		[Field("REMOVE", true, "")]
		public bool? Remove { get; set; }
		
		[Field("DEFAULT", true, "")]
		public string DefaultValue { get; set; }
		
		[Field("SETTINGTEXT", true, "")]
		public string SettingText { get; set; }
		
		[Field("SETTINGTYPE", true, "")]
		public string SettingType { get; set; }
		#endregion

		#region Private variables and Construtor

        private const string _table = "CLM_SETTING";
        private const string _key = "ID";

        private string _code = string.Empty;
        private string _category = string.Empty;
        private string _benefitScheme = string.Empty;
        private string _settingKey = string.Empty;
        private string _settingValue = string.Empty;
        #endregion

        public SettingEntity()
            : base(_table, _key)
        {
            // This gives Remove the value false instead of null on each new instance; because
            // Remove is an auto-property, the assignment makes no base.Set call.
            Remove = false;
        }
	}
}
