/*
 * Records one run with its status, user, argument text, start and completion times and a message.
 * A null CompleteDateTime means no completion time has been recorded.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class IrasApiLog
    {
        public int Id { get; set; }
        public string? Status { get; set; }
        public string? UserId { get; set; }
        public string? Argument { get; set; }
        public DateTime? RunDateTime { get; set; }
        public DateTime? CompleteDateTime { get; set; }
        public string? Msg { get; set; }

    }
}
