/*
 * Maps an INTPASS row: the ID column, read as the employee number and flagged true in its Field
 * attribute, and the PASSWORD column.
 */
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("INTPASS")]
    [Description("INTPASS Table")]
    public class PasswordItem
    {
        [Column("ID")]
        [Field("ID", true)]
        [Description("Employee No.")]
        public string sEmpNo { get; set; }

        [Column("PASSWORD")]
        [Field("PASSWORD")]
        [Description("Employee Password")]
        public string sPassword { get; set; }
    }
}
