/*
 * Maps one row of the ALC_PROJECT table, keyed by ID, to properties, and the constructor passes
 * the table and key names to BaseEntity. Each mapped property except Id calls base.Set with its
 * column name, which is the same name its Field attribute carries, and then stores the new value
 * in a private backing field. Id is an auto-property, so assigning it makes no such call.
 */
using System;
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class AlcProjectEntity : BaseEntity
    {
   		#region Table Structure
		
		[Field("ID", true, "")]
		public int? Id { get; set; }
		
		[Field("COMPANY_CODE", true, "")]
		public string CompanyCode
		{
			get { return this._companyCode; }
			set { base.Set("COMPANY_CODE"); this._companyCode = value; }
		}
		
		[Field("CODE", true, "")]
		public string Code
		{
			get { return this._code; }
			set { base.Set("CODE"); this._code = value; }
		}
		
		[Field("NAME", true, "")]
		public string Name
		{
			get { return this._name; }
			set { base.Set("NAME"); this._name = value; }
		}
		
		[Field("TITLE", true, "")]
		public string Title
		{
			get { return this._title; }
			set { base.Set("TITLE"); this._title = value; }
		}
		
		[Field("DESCRIPTION", true, "")]
		public string Description
		{
			get { return this._description; }
			set { base.Set("DESCRIPTION"); this._description = value; }
		}
		
		[Field("TYPE", true, "")]
		public string Type
		{
			get { return this._type; }
			set { base.Set("TYPE"); this._type = value; }
		}
		
		/// <summary>
		/// StartDate and EndDate are nullable and start as null, while the string fields start as
		/// string.Empty, so an unset date reads as null but an unset text column reads as an empty
		/// string.
		/// </summary>
		[Field("START_DATE", true, "")]
		public DateTime? StartDate
		{
			get { return this._startDate; }
			set { base.Set("START_DATE"); this._startDate = value; }
		}
		
		[Field("END_DATE", true, "")]
		public DateTime? EndDate
		{
			get { return this._endDate; }
			set { base.Set("END_DATE"); this._endDate = value; }
		}
		
		[Field("STATUS", true, "")]
		public string Status
		{
			get { return this._status; }
			set { base.Set("STATUS"); this._status = value; }
		}
		
		/// <summary>
		/// This flag has three states: null until assigned, then true or false.
		/// </summary>
		[Field("INDIRECT", true, "")]
		public bool? Indirect
		{
			get { return this._indirect; }
			set { base.Set("INDIRECT"); this._indirect = value; }
		}
		
		[Field("COST_CENTRE_CODE", true, "")]
		public string CostCentreCode
		{
			get { return this._costCentreCode; }
			set { base.Set("COST_CENTRE_CODE"); this._costCentreCode = value; }
		}
		
		[Field("DIVISION_CODE", true, "")]
		public string DivisionCode
		{
			get { return this._divisionCode; }
			set { base.Set("DIVISION_CODE"); this._divisionCode = value; }
		}

		#endregion

		#region Private variables and Construtor

        /// <summary>
        /// These are passed to the base constructor; the key names the ID column, which Id maps.
        /// </summary>
        private const string _table = "ALC_PROJECT";
        private const string _key = "ID";

		private string _companyCode = string.Empty;
		private string _code = string.Empty;
		private string _name = string.Empty;
		private string _title = string.Empty;
		private string _description = string.Empty;
		private string _type = string.Empty;
		private DateTime? _startDate;
		private DateTime? _endDate;
		private string _status = string.Empty;
		private bool? _indirect;
		private string _costCentreCode = string.Empty;
		private string _divisionCode = string.Empty;
        #endregion

        public AlcProjectEntity() 
            : base(_table, _key)
        { }
	}
}
