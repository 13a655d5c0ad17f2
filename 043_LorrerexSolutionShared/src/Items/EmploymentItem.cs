/*
 * Empty class with only a parameterless constructor and no data members.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class EmploymentItem
    {
        public EmploymentItem()
        {
        }
    }
}
