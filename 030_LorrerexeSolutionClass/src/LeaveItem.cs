namespace Lorrerex.eSolution.Class
{
    using System.Collections;

    /// <summary>One leave code of a page's cached list: code, description, variable budget flag and method.</summary>
    public class LeaveItem
    {
        public string Code = "", Desc = "", VarBudget = "", Method = "";
    }

    public class LeaveItemList : ArrayList
    {
        public void AddItem(string sCode, string sDesc, string sVarBudget, string sMethod)
        {
            Add(new LeaveItem { Code = sCode, Desc = sDesc, VarBudget = sVarBudget, Method = sMethod });
        }
    }
}
