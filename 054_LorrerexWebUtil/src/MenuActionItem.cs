/*
 * Holds a menu action as five strings (action, module, role and two values) and gathers such items
 * in an ArrayList subclass, whose AddItem builds and appends one item and whose Items returns them
 * as a typed list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.WebUtil
{
    public class MenuActionItem
    {
        
        private string sAction = string.Empty;
        private string sModule = string.Empty;
        private string sActionValue1 = string.Empty;
        private string sActionValue2 = string.Empty;
        private string sRole = string.Empty;

        public MenuActionItem() { }

        /// <summary>
        /// Parameter order is action, module, role, then the two values, and AddItem uses the same
        /// order. Arguments are stored as given, so a null passed here replaces the empty-string
        /// default.
        /// </summary>
        public MenuActionItem(string sAction, string sModule, string sRole, string sActionValue1, string sActionValue2)
        {
            this.Action = sAction;
            this.Module = sModule;
            this.Role = sRole;
            this.ActionValue1 = sActionValue1;
            this.ActionValue2 = sActionValue2;
        }


        public string Action
        {
            get { return this.sAction; }
            set { this.sAction = value; }
        }


        public string Module
        {
            get { return this.sModule; }
            set { this.sModule = value; }
        }

        public string ActionValue1
        {
            get { return this.sActionValue1; }
            set { this.sActionValue1 = value; }
        }

        public string ActionValue2
        {
            get { return this.sActionValue2; }
            set { this.sActionValue2 = value; }
        }

        public string Role
        {
            get { return this.sRole; }
            set { this.sRole = value; }
        }
    }

    public class MenuActionItemList : System.Collections.ArrayList
    {
        public void AddItem(string sAction, string sModule, string sRole, string sActionValue1, string sActionValue2)
        {
            this.Add(new MenuActionItem(sAction, sModule, sRole, sActionValue1, sActionValue2));
        }

        public List<MenuActionItem> Items
        {
            // Builds a new List on every call, so adding to it leaves this ArrayList unchanged.
            // The ArrayList must hold only MenuActionItem objects, since Cast throws
            // InvalidCastException on anything else added through the base Add.
            get { return this.Cast<MenuActionItem>().ToList(); }
        }
    }
}
