/*
 * Gives out one shared WebReflectionUtil through a lazily built nested-class singleton. It uses
 * reflection to read or write a named property on an object held in ASP.NET session state.
 */
using System;
using System.Web;
using System.Reflection;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc.FastReflectionLib;

namespace Lorrerex.Solution.Web.Misc.Utils
{
    public class WebReflectionUtilSingleton
    {
        public static WebReflectionUtil Instance
        {
            get
            {
                return Nested.instance;
            }
        }
        /// <summary>
        /// The nested class's static field is initialised only when Instance is first read, and the
        /// CLR runs that initialiser once.
        /// </summary>
        private sealed class Nested
        {
            internal static readonly WebReflectionUtil instance = new WebReflectionUtil();
        }
    }

    public class WebReflectionUtil : ReflectionUtil
    {
        /// <summary>
        /// The property is looked up on the type resolved from assemblyName and classFullName, not
        /// on the session object's own type. Nothing happens if the session entry or the property
        /// is missing.
        /// </summary>
        public void SetSessionInstanceValue(string sessionName, string assemblyName, string classFullName, string propertyName, Object propertyValue)
        {
            Type type = GetInstanceType(assemblyName, classFullName);
            Object obj = GetSessionInstance(sessionName);
            if (obj != null)
            {
                PropertyInfo pi = type.GetProperty(propertyName);
                if (pi!=null) pi.FastSetValue(obj,propertyValue);
            }
        }

        /// <summary>
        /// Returns null when the session entry or the property is absent, as well as when the
        /// property's value is null.
        /// </summary>
        public Object GetSessionInstanceValue(string sessionName, string assemblyName, string classFullName, string propertyName)
        {
            Object result=null;
            Type type = GetInstanceType(assemblyName, classFullName);
            Object obj = GetSessionInstance(sessionName);
            if (obj != null)
            {
                PropertyInfo pi = type.GetProperty(propertyName);
                if (pi != null) result = pi.FastGetValue(obj);
            }

            return result;
        }

        public void SetSessionInstance(string sessionName,object instance)
        {
            HttpContext.Current.Session[sessionName] = instance;
        }

        public Object GetSessionInstance(string sessionName)
        {
            return HttpContext.Current.Session[sessionName];
        }                
    }
}
