/*
 * Extends the shared query item with an Emps filter whose EmpsItem adds a Period string, empty by
 * default.
 */
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared2.Items
{
    public class BaseQueryItem : Shared.Items.BaseQueryItem
    {
        public EmpsItem Emps { get; set; }
    }

    public class EmpsItem : EmpItem
    {
        public string Period = string.Empty;
    }
}
