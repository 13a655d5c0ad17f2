/*
 * Public-field employee criteria. Each of six attributes (company, department, section, cost
 * centre, category and division) has a single-value field and an In list. These sit alongside
 * nullable hire, termination and confirm-due dates, a confirm-due date pair, and map field
 * groupings. The four custom and like strings default to empty on a new instance, and every other
 * field starts null.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    public class EmpItem
    {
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

        public string Division;
        public List<string> InDivision;

        public DateTime? HiredDate;
        public DateTime? TerminationDate;
        public DateTime? ConfirmDueDate;
        /// <summary>
        /// Both dates in the pair are non-nullable, so an unset range is a null tuple rather than
        /// null dates.
        /// </summary>
        public Tuple<DateTime, DateTime> ConfirmDueDateBetween;
        public List<MapFieldItem> MapFieldGrouping;

        /// <summary>
        /// Use for select additional link field from employee header
        /// </summary>
        public string EmpField;
        public string CustomField = string.Empty;
        public string CustomGroupBy = string.Empty;
        public string CustomOrderBy = string.Empty;
        public string LikeEmpName = string.Empty;
        public DateTime? GreaterConfirmDueDate;
    }
}
