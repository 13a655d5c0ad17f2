/*
 * Creates an object by name. Provider builds a Factory, which loads the named assembly and walks
 * all its types. It instantiates the first type that has an interface named like T and carries an
 * AttributeEx whose Attri equals method, ignoring case in the current culture. If nothing matches,
 * the result is default(T).
 */
using System;
using System.Reflection;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class Factory<T> where T : IBase
    {
        public T Generic(string namespaceName, string method)
        {
            T obj = default(T);
            Type[] module = Assembly.Load(namespaceName).GetTypes();

            foreach (Type t in module)
            {
                // The interface is matched by simple name only, so a same-named interface from
                // another namespace also qualifies.
                if (t.GetInterface(typeof(T).Name) != null)
                {
                    var attr = (AttributeEx)Attribute.GetCustomAttribute(t, typeof(AttributeEx));
                    if (attr != null && attr.Attri.Equals(method, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Activator needs a public parameterless constructor; the loop stops at
                        // the first hit.
                        obj = (T)Activator.CreateInstance(t);
                        break;
                    }
                }
            }
            return obj;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class AttributeEx : Attribute
    {
        public AttributeEx(string vAttri)
        {
            _attri = vAttri;
        }

        private string _attri;
        public string Attri
        {
            get { return _attri; }
            set { _attri = value; }
        }
    }

    public static class Provider<T> where T : IBase
    {
        public static T Provide(string namespaceName, string method)
        {
            var factory = new Factory<T>();
            return factory.Generic(namespaceName, method);
        }
    }
}
