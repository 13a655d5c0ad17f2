/*
 * Maps one LEAVE_LOG_SETTING row to properties through the Table and Field attributes. Every
 * column is marked Loggable(true), and ID is the only field whose second Field argument is true.
 */
using System;

namespace Lorrerex.eSolution.Class
{
    [Table("LEAVE_LOG_SETTING")]
    public class LeaveLogSettingItem
    {
        [Field("STATUS", false)]
        [Loggable(true)]
        public string Status { get; set; }

        [Field("ACTION", false)]
        [Loggable(true)]
        public string Action { get; set; }

        [Field("LOG", false)]
        [Loggable(true)]
        public int Log { get; set; }

        [Field("APPROVER_LEVEL", false)]
        [Loggable(true)]
        public string AppoverLevel { get; set; }

        [Field("ID", true)]
        [Loggable(true)]
        public int Id { get; set; }

    }
}
