using System;
using System.Reflection;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// ReflectionUtil with calls by assembly and class name and property reads; the instance
    /// ReflectionUtilSingleton hands out.
    /// </summary>
    public class DynamicUtil : ReflectionUtil
    {
        /// <summary>
        /// Calls the named method of the class (static, or on a new instance made with no
        /// arguments) and returns its result; throws when the class is not found, null when it has no such
        /// method (the approval screens fill a drop-down the module's controller does not offer by default).
        /// </summary>
        public object InvokeMethod(string assemblyName, string classFullName, string methodName, object[] args = null)
        {
            var type = GetInstanceType(assemblyName, classFullName);
            if (type == null) throw new TypeLoadException(classFullName + ", " + assemblyName);
            var method = type.GetMethod(methodName);
            if (method == null) return null;
            // A method that takes nothing is called without the arguments some callers still hand
            // it (MappingGroupSetup and EmpSearchSetup give GetPages the credential).
            return method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type), method.GetParameters().Length == 0 ? null : args);
        }

        /// <summary>
        /// Like InvokeMethod, but null when the assembly, class or method is not there (types
        /// picks the overload by its parameter types).
        /// </summary>
        public object InvokeMethodNull(string assemblyName, string classFullName, string methodName, object[] args = null, Type[] types = null)
        {
            Type type;
            try { type = GetInstanceType(assemblyName, classFullName); }
            catch (Exception) { return null; }
            var method = type == null ? null : types == null ? type.GetMethod(methodName) : type.GetMethod(methodName, types);
            if (method == null) return null;
            return method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type), args);
        }

        /// <summary>
        /// The property's value; null when there is no instance (class not found) or no such property.
        /// </summary>
        public object GetPropertyValue(object instance, string propertyName)
        {
            return instance?.GetType().GetProperty(propertyName)?.GetValue(instance, null);
        }

        public object GetFieldValue(object instance, string fieldName)
        {
            return instance.GetType().GetField(fieldName).GetValue(instance);
        }

        public void SetSessionInstance(string sessionName, object instance)
        {
            System.Web.HttpContext.Current.Session[sessionName] = instance;
        }
    }
}
