/*
 * Maps one row of table ENTITLEMENT_CARRY_FORWARD holding an employee number, an integer Year and
 * a double Entitlement; unlike the other mapped items it has no ID property, and every Field
 * attribute passes false.
 */
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core.DataObject
{
	[Table("ENTITLEMENT_CARRY_FORWARD")]
	[Description("ENTITLEMENT_CARRY_FORWARD Table")]
	public class EntitlementCarryForwardItem
	{
		/// <summary>
		/// emp_no
		/// </summary>
		[Column("EMP_NO")]
		[Field("EMP_NO", false)]
		[Description("EMP_NO")]
		public string EmpNo { get; set; }

		/// <summary>
		/// year
		/// </summary>
		[Column("YEAR")]
		[Field("YEAR", false)]
		[Description("YEAR")]
		public int Year { get; set; }

		/// <summary>
		/// entitlement
		/// </summary>
		[Column("ENTITLEMENT")]
		[Field("ENTITLEMENT", false)]
		[Description("ENTITLEMENT")]
		public double Entitlement { get; set; }

	}
}
