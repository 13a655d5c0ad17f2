/*
 * Class attribute whose Attri text FactoryMenu.Generic compares exactly with the requested name to
 * choose which IMenu type to create.
 */
using System;

namespace Lorrerex.eSolution.Class
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AttributeMenu : Attribute
    {
        private string _attri;

        public string Attri
        {
            set { _attri = value; }
            get { return _attri; }
        }

        public AttributeMenu(string vAttri)
        {
            _attri = vAttri;
        }
    }

}
