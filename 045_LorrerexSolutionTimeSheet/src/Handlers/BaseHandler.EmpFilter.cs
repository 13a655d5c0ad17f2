/*
 * Narrows a list of dynamic rule items to those that match the employee on a timesheet. The
 * generic overload casts the items to dynamic and passes them to the second overload. That
 * overload takes the field name from the first item with a non-empty EmpField. It keeps items
 * whose comma-separated EmpValue contains the employee's code for that field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;

using System.Data;
using System.Data.SqlClient;

using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.TimeSheet;


namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public partial class BaseHandler : Shared.Handlers.BaseHandler
    {
        public IEnumerable<T> FilterEmp<T>(dynamic sheet, IEnumerable<T> items)
        {
            return FilterEmp<T>(sheet, items.Cast<dynamic>());
        }

        public IEnumerable<T> FilterEmp<T>(dynamic sheet, IEnumerable<dynamic> items)
        {
            var emps = items.Where(ent => !string.IsNullOrEmpty(ent.EmpField));
            // If no item names a field, every item is returned unfiltered, cast to T.
            if (emps.Any() == false)
                return new List<T>(items.Select(itm => (T)itm));

            // This one field name is applied to every item, including items that name a different
            // field.
            dynamic emp_field = emps.First().EmpField;
            List<T> result = new List<T>();
            List<T> rulesWithoutValues = new List<T>();

            foreach (var itm in items)
            {
                if (string.IsNullOrEmpty(itm.EmpValue))
                    rulesWithoutValues.Add(itm);
                else
                {
                    // Codes are not trimmed, so "D1, D2" matches "D1" but not "D2".
                    var vals = itm.EmpValue.Split(',');
                    foreach (var cd in vals)
                    {
                        if (emp_field == "DEPARTMENT_CODE")
                        {
                            if (cd == sheet.Emp.DepartmentCode)
                                result.Add(itm);
                        }
                        else if (emp_field == "SECTION_CODE")
                        {
                            if (cd == sheet.Emp.SectionCode)
                                result.Add(itm);
                        }
                        else if (emp_field == "CATEGORY_CODE")
                        {
                            if (cd == sheet.Emp.CategoryCode)
                                result.Add(itm);
                        }
                        else if (emp_field == "PAY_TYPE")
                        {
                            if (cd == sheet.Emp.PayType)
                                result.Add(itm);
                        }
                    }
                }
            }

            // Items with no value serve as defaults only when nothing matched. For example, with
            // values "A" and empty and an employee code of "B", only the empty-value item comes
            // back.
            return result.Any() ? result : rulesWithoutValues;
        }
    }
}
