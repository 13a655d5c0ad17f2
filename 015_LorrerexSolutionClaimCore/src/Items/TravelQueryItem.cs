/*
 * Collects the filters for a travel search: id, employee, transaction number, status, caller role,
 * dates, and lists of employees, departures and destinations.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class TravelQueryItem
    {
        public int? Id { get; set; }
        public string EmpNo { get; set; }
        public string TransNo { get; set; }
        public string LikeTransNo { get; set; }
        public string Status { get; set; }
        public string LoginUser { get; set; }
        public string RoleQuery { get; set; }
        public DateTime LoginDate { get; set; }
        public DateTime TerminationDate { get; set; }
        /// <summary>
        /// StartDate and EndDate are nullable and stay null when unset, while LoginDate and
        /// TerminationDate default to DateTime.MinValue.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsEntryOfficer { get; set; }
        public List<string> EmpNos { get; set; }
        public List<string> Departures { get; set; }
        public List<string> Destinations { get; set; }
    }
}
