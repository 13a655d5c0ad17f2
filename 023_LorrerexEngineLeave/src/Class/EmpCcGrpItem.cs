/*
 * Maps a row of the EMPCCGRP table onto properties through Table, Field and Loggable attributes.
 * ID is the only column flagged as identity and the only one marked not loggable. The other seven
 * columns are loggable strings with no checks.
 */
using Lorrerex.eSolution.Class;

namespace Lorrerex.Engine.Leave.Class
{
    [Table("EMPCCGRP")]
    public class EmpCcGrpItem
    {
        [FieldAttribute("ID", true)]
        [Loggable(false)]
        public int ID { get; set; }
        
        [Field("EMPNO", false)]
        [Loggable(true)]
        public string EmpNo { get; set; }

		[Field("LINKCOM", false)]
        [Loggable(true)]
        public string LinkCom { get; set; }

		[Field("LINKNO", false)]
        [Loggable(true)]
        public string LinkNo { get; set; }

		[Field("APPLY", false)]
        [Loggable(true)]
        public string Apply { get; set; }

		[Field("APPROVE", false)]
        [Loggable(true)]
        public string Approve { get; set; }

		[Field("ROLE", false)]
        [Loggable(true)]
        public string Role { get; set; }

		[Field("LEAVE_CODE", false)]
        [Loggable(true)]
        public string Leave_Code { get; set; }
    }
}
