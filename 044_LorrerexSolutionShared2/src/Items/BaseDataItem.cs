/*
 * Extends the shared data item with an employee entity field, Employee.
 */
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared2.Entities;

namespace Lorrerex.Solution.Shared2.Items
{
    public class BaseDataItem : Shared.Items.BaseDataItem
    {
        public EmpsEntity Employee;
    }
}
