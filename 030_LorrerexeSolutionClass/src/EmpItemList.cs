/*
 * An untyped ArrayList of employee records, where AddItem builds each EmpItem from a number, a
 * name and an alias.
 */
namespace Lorrerex.eSolution.Class
{
    using System;
    using System.Collections;

    [Serializable]
    public class EmpItemList : ArrayList
    {
        public EmpItemList()
        {
        }

        public void AddItem(string sEmpNo, string sEmpName, string sEmpAlias)
        {
            base.Add(new EmpItem(sEmpNo, sEmpName, sEmpAlias));
        }
    }
}
