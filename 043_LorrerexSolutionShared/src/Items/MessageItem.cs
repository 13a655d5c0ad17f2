/*
 * Holds employee filter values as public fields: single values paired with In lists for company,
 * department, section, cost centre and category, plus hire, termination and confirm-due dates and
 * a confirm-due range.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    public class MessageItem
    {
        /// <summary>
        /// Starts as an empty string, while the other reference fields start null.
        /// </summary>
        public string LikeEmpName = string.Empty;

        public string Company;
        public List<string> InCompany;
        public string Department;
        public List<string> InDepartment;
        public string Section;
        public List<string> InSection;
        public string CostCentre;
        public List<string> InCostCentre;
        public string Category;
        public List<string> InCategory;

        public DateTime? HiredDate;
        public DateTime? TerminationDate;
        public DateTime? ConfirmDueDate;

        public Tuple<DateTime, DateTime> ConfirmDueDateBetween;
        public List<MapFieldItem> MapFieldGrouping;
        public DateTime? GreaterConfirmDueDate;
    }
}
