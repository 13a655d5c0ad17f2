/*
 * Serializable data record for one approver, with no behavior of its own. Its StandIn, Group and
 * Adhoc lists hold further Approver objects, so one approver can carry nested approvers and form a
 * tree that is serialized with it.
 */
using System;
using System.Collections.Generic;

#region Approval
namespace Lorrerex.Solution.Shared.Managers.Approval
{
    [Serializable]
    public class Approver
    {
        public string EmpNo { get; set; }
        public string LoginId { get; set; }
        public string EmpName { get; set; }
        public string EmpAlias { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Level is a plain int and reads 0 when unset, while the level and sort values below are
        /// nullable and stay null until assigned.
        /// </summary>
        public int Level { get; set; }
        public int? StandInLevel { get; set; }
        public int? GroupLevel { get; set; }
        public int? SortNo { get; set; }
        public string Role { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// These three lists start null, so a caller must create each list before adding to it.
        /// </summary>
        public List<Approver> StandIn { get; set; }
        public List<Approver> Group { get; set; }
        public List<Approver> Adhoc { get; set; }
        public bool IsAdhocApprover { get; set; }
        public string Remark { get; set; }
        public string SubmitType { get; set; }
        public string Category { get; set; }
        public DateTime? Date { get; set; }
        public TimeSpan? Time { get; set; }
        public string Code { get; set; }
        public bool Flat { get; set; }
        public int? FlatLevel { get; set; }
        public bool EnableRoute { get; set; }
    }
}
#endregion
