/*
 * Employee filter data: groupings, each a named, coded category with its selectable codes, plus a
 * selected employee and an employee list. Codes and Employees start as empty sequences so they can
 * be enumerated before being filled, while Groupings has no default and starts as null.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared2.Entities;

namespace Lorrerex.Solution.Shared2.Items
{
    public class GroupingItem
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Category { get; set; }
        public IEnumerable<LstItem> Codes = Enumerable.Empty<LstItem>();
    }

    public class EmpFilterItem
    {
        public IEnumerable<GroupingItem> Groupings;
        public string Employee;
        public IEnumerable<LstItem> Employees = Enumerable.Empty<LstItem>();
    }
}
