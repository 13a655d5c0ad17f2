#region Using Directives

using System;

#endregion Using Directives

namespace Lorrerex.Solution.TimeSheet.Managers
{
	#region Query Parameter Class -------------------------------------------

	/// <summary>
	/// Summary description for Parameter.
	/// </summary>
	public class Parameter
	{
		/// <summary>
		/// ConnectionType
		/// </summary>
		public String ConnectionType { get; set; }

		/// <summary>
		/// PayPeriod
		/// </summary>
		public String PayPeriod { get; set; }

		/// <summary>
		/// PayCycle
		/// </summary>
		public String PayCycle { get; set; }

		/// <summary>
		/// DateFrom - Minimum date to select all rows
		/// </summary>
		public DateTime DateFrom { get; set; }

		/// <summary>
		/// DateTo - Maximum date to select all rows
		/// </summary>
		public DateTime DateTo { get; set; }

		/// <summary>
		/// Approved From date - Minimum date for DDTR_STATUS must be -1
		/// </summary>
		public DateTime? ApprovedFrom { get; set; }

		/// <summary>
		/// Approved To date - Maximum date for DDTR_STATUS must be -1
		/// </summary>
		public DateTime? ApprovedTo { get; set; }

		/// <summary>
		/// Query
		/// </summary>
		public String Query { get; set; }

		/// <summary>
		/// Query With Wildcard Selection Sql
		/// </summary>
		public string QuerySql { get; set; }

		/// <summary>
		/// Other Query Filter
		/// </summary>
		public string QueryFilter { get; set; }

		/// <summary>
		/// Company
		/// </summary>
		public String Company { get; set; }

		/// <summary>
		/// Department
		/// </summary>
		public String Department { get; set; }

		/// <summary>
		/// Category
		/// </summary>
		public String Category { get; set; }

		/// <summary>
		/// Employee
		/// </summary>
		public String Employee { get; set; }

		/// <summary>
		/// Search Field or Keyword
		/// </summary>
		public String Search { get; set; }

		/// <summary>
		/// IsPaySE
		/// </summary>
		public Boolean IsPaySe { get; set; }

		/// <summary>
		/// IsPaySN
		/// </summary>
		public Boolean IsPaySn { get; set; }

		/// <summary>
		/// IsPayD
		/// </summary>
		public Boolean IsPayD { get; set; }

		/// <summary>
		/// IsPayH
		/// </summary>
		public Boolean IsPayH { get; set; }

		/// <summary>
		/// IsSplit
		/// </summary>
		public Boolean IsSplit { get; set; }

		/// <summary>
		/// IsExcludeTermination
		/// </summary>
		public Boolean IsExcludeTermination { get; set; }

		/// <summary>
		/// Section
		/// </summary>
		public String Section { get; set; }

		/// <summary>
		/// Cost Centre
		/// </summary>
		public String CostCentre { get; set; }

		/// <summary>
		/// Work Group
		/// </summary>
		public String WorkGroup { get; set; }

		/// <summary>
		/// IsUpdatePayPeriod
		/// </summary>
		public Boolean IsUpdatePayPeriod { get; set; }
	}

	#endregion Query Parameter Class ----------------------------------------
}
