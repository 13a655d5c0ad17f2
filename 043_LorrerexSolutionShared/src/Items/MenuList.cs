using System.Collections;
using System.Collections.Generic;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Shared.Items
{
    /* Same as add parameter. For easy add
     * 
     * Menu Action > Url
     * Menu Module > Module
     * Role > Role
     * Menu ActionValue1 > value for index 1        
     * Menu ActionValue2 > value for index 2
     */

    /// <summary>
    /// Use for manual menu for I_Menu
    /// </summary>
    public class MenuList : ArrayList
    {
        /// <summary>
        /// Usage Menu.Add(new MenuItem{Action:"Default/Normal",Module:"TimeMachine/Approval",Role:"emp/sup/hr/entry"})
        /// </summary>
        public void AddItem(MenuItem item)
        {
            // ArrayList takes any object, so only these AddItem overloads keep entries as
            // MenuItem.
            Add(item);
        }

        /// <summary>
        /// Add menu item through function, no need import library
        /// </summary>
        public void AddItem(string sAction, string sModule, string sRole, string sActionValue1, string sActionValue2 = "", string title = null)
        {
            Add(new MenuItem { Action = sAction, Module = sModule, Role = sRole, ActionValue1 = sActionValue1, ActionValue2 = sActionValue2, Title = title });
        }

        /// <summary>
        /// Converts every entry to MenuItem on each read, giving a new list each time.
        /// </summary>
        public List<MenuItem> Items => this.ToList<MenuItem>();
    }
}
