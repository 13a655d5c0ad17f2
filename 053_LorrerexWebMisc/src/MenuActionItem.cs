/*
 * Holds menu action entries. MenuActionItem is a plain record of action, module, role and two
 * action values. MenuActionItemList collects them: AddItem builds each entry, and Items returns
 * the entries as a typed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Lorrerex.Misc;

namespace Lorrerex.Web.Misc
{
    public class MenuActionItem
    {
        /// <summary>
        /// Fields start as empty strings, but the constructor can overwrite them with null.
        /// </summary>
        string sAction = string.Empty;
        string sModule = string.Empty;
        string sActionValue1 = string.Empty;
        string sActionValue2 = string.Empty;
        string sRole = string.Empty;

        public MenuActionItem()
        { }

        /// <summary>
        /// Role comes before the two action values here, unlike the order in which the fields are
        /// declared.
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
            get { return sAction; }
            set { sAction = value; }
        }
        public string Module
        {
            get { return sModule; }
            set { sModule = value; }
        }
        public string ActionValue1
        {
            get { return sActionValue1; }
            set { sActionValue1 = value; }
        }

        public string ActionValue2
        {
            get { return sActionValue2; }
            set { sActionValue2 = value; }
        }
        public string Role
        {
            get { return sRole; }
            set { sRole = value; }
        }
    }
    public class MenuActionItemList : ArrayList
    {
        /// <summary>
        /// ActionValue2 defaults to an empty string. The inherited Add method still accepts objects
        /// of any type.
        /// </summary>
        public void AddItem(string sAction, string sModule, string sRole, string sActionValue1, string sActionValue2 = "")
        {
            this.Add(new MenuActionItem(sAction, sModule, sRole, sActionValue1, sActionValue2));
        }
        public List<MenuActionItem> Items
        {
            get
            {
                // Converts the stored items through ToList<MenuActionItem> on every read.
                return this.ToList<MenuActionItem>();
            }
        }
    }
}
