using System;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// Finds types by assembly name and full class name, and creates or calls them by reflection.
    /// </summary>
    public class ReflectionUtil
    {
        /// <summary>
        /// Null when the assembly or class is not found.
        /// </summary>
        public Type GetInstanceType(string assemblyName, string classFullName)
        {
            return Type.GetType(classFullName + ", " + assemblyName);
        }

        /// <summary>
        /// A new instance through the constructor that takes args; null when the assembly or class is not found
        /// (the callers check for null, or take a default).
        /// </summary>
        public object CreateInstance(string assemblyName, string classFullName, params object[] args)
        {
            var type = GetInstanceType(assemblyName, classFullName);
            return type == null ? null : Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Calls the named public method of instance and returns its result (null for void, and when
        /// instance has no such method: the notifiers' optional FilterTrans).
        /// </summary>
        public object InvokeMethod(object instance, string methodName, params object[] args)
        {
            var method = instance.GetType().GetMethod(methodName);
            return method == null ? null : method.Invoke(instance, args);
        }
    }

    public class ReflectionUtilSingleton
    {
        public static DynamicUtil Instance { get; } = new DynamicUtil();
    }
}
