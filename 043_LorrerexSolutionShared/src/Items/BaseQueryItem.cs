/*
 * Serializable bag of optional query criteria that travels as one object: nested employee, code
 * and route items, an id, date and period bounds, status and type strings, two nullable counts, a
 * year and a numeric range. Members left unset stay null.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Managers.Approval;

namespace Lorrerex.Solution.Shared.Items
{
    [Serializable]
    public class BaseQueryItem
    {
        /// <summary>
        /// Companies, Employees, Codes and Supervisors start as empty strings, so callers can test
        /// or append to them without a null check. Every other reference or nullable member starts
        /// null.
        /// </summary>
        public BaseQueryItem()
        {
            Companies = string.Empty;
            Employees = string.Empty;
            Codes = string.Empty;
            Supervisors = string.Empty;
        }

        public EmpItem Emp { get; set; }
        public CodeItem Code { get; set; }
        public RouteItem Route { get; set; }
        public int? Id { get; set; }
        public string Companies { get; set; }
        public List<MapFieldItem> MapFieldGrouping { get; set; }
        public string Employees { get; set; }
        public string Codes { get; set; }
        public string Supervisors { get; set; }
        public DateTime? Date { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string Period { get; set; }
        public string Cycle { get; set; }
        public string StartPeriod { get; set; }
        public string EndPeriod { get; set; }
        public string Status { get; set; }
        public string QueryCode { get; set; }
        public string Module { get; set; }
        public string FlowType { get; set; }
        public string DataType { get; set; }
        public int? Top { get; set; }
        public int? StartAt { get; set; }
        public string Year { get; set; }
        public double? RangeFrom { get; set; }
        public double? RangeTo { get; set; }
    }
}
