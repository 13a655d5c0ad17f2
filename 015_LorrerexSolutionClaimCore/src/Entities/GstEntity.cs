/*
 * Maps a CLM_GST row keyed by ID to a start date, an end date and a double value, all nullable and
 * null until set. Setters other than Id's call base.Set with the column name before storing.
 */
using System;
using Lorrerex.Misc.Attributes;
namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class GstEntity : BaseEntity
    {
   		#region Table Structure
		
		[Field("ID", true, "")]
		public int? Id { get; set; }
		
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
		
		/// <summary>
		/// Value is null until assigned, so an unset value reads differently from 0.
		/// </summary>
		[Field("VALUE", true, "")]
		public double? Value
		{
			get { return this._value; }
			set { base.Set("VALUE"); this._value = value; }
		}

		#endregion

		#region Private variables and Construtor

        private const string _table = "CLM_GST";
        private const string _key = "ID";

		private DateTime? _startDate;
		private DateTime? _endDate;
		private double? _value;
        #endregion

        public GstEntity() 
            : base(_table, _key)
        { }
	}
}
