/*
 * Creates a page object from a name at run time. Generic loads the assembly named vNamespace and
 * walks every type it contains. It instantiates the first type that implements IPage and carries
 * an AttributePage whose Attri equals vName. PageProvider.Provide is a static shortcut that builds
 * a new FactoryPage on every call.
 */
using System;
using System.Reflection;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 頁面工廠類別
    /// </summary>
    public class FactoryPage
    {
        public IPage Generic(string vNamespace, string vName)
        {
            IPage ip = null;
            AttributePage ar;

            Assembly assembly = Assembly.Load(vNamespace);
            Type[] t_types = assembly.GetTypes();

            foreach (Type t_type in t_types)
            {
                // The interface is matched by its simple name, so any interface called IPage
                // qualifies; types without an AttributePage are skipped.
                if (t_type.GetInterface("IPage") != null)
                {

                    ar = (AttributePage)Attribute.GetCustomAttribute(t_type, typeof(AttributePage));
                    String t_attri = ar != null ? ar.Attri : null;

                    if (ar != null && t_attri == vName)
                    {
                        // The matched type needs a public parameterless constructor, otherwise
                        // Activator throws.
                        ip = (IPage)Activator.CreateInstance(t_type);
                        break;
                    }
                }
            }
            // Null when no type matches; a missing assembly makes Assembly.Load throw instead.
            return ip;
        }
    }

    /// <summary>
    /// 頁面實例化類別
    /// </summary>
    public static class PageProvider
    {
        public static IPage Provide(String vNamespace, String vName)
        {
            FactoryPage fp = new FactoryPage();
            return fp.Generic(vNamespace, vName);
        }
    }
}
