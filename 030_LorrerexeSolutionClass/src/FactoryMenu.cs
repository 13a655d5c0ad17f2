/*
 * Finds and creates an IMenu implementation by name. Generic loads the assembly named by
 * vNamespace and walks its types in GetTypes order, looking at those that implement an interface
 * named IMenu and carry an AttributeMenu. The first whose Attri equals vName exactly is
 * instantiated through its public parameterless constructor. If none match, it returns null.
 */
using System;
using System.Reflection;

namespace Lorrerex.eSolution.Class
{
    public class FactoryMenu
    {
        public IMenu Generic(string vNamespace, string vName)
        {
            IMenu iMenu = null;
            AttributeMenu attributeMenu;

            Assembly assemblyMenu = Assembly.Load(vNamespace);
            Type[] types = assemblyMenu.GetTypes();

            foreach (Type objMenu in types)
            {
                if (objMenu.GetInterface("IMenu") != null)
                {
                    // An IMenu type without AttributeMenu yields null here and is skipped, so the
                    // rest of the types are still checked.
                    attributeMenu = (AttributeMenu)Attribute.GetCustomAttribute(objMenu, typeof(AttributeMenu));

                    if (attributeMenu == null)
                    {
                        continue;
                    }

                    string sAttri = attributeMenu.Attri;

                    // An exact, case-sensitive match; the loop stops at the first hit, so a later
                    // type with the same Attri is never used.
                    if (sAttri == vName)
                    {
                        iMenu = (IMenu)Activator.CreateInstance(objMenu);
                        break;
                    }
                }
            }

            return iMenu;
        }
    }
}
