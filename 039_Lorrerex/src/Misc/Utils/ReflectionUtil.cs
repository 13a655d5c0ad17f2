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
        /// A new instance through the constructor that takes args; throws when the type is not found
        /// (the notifiers fall back to another class on that).
        /// </summary>
        public object CreateInstance(string assemblyName, string classFullName, params object[] args)
        {
            var type = GetInstanceType(assemblyName, classFullName);
            if (type == null) throw new TypeLoadException(classFullName + ", " + assemblyName);
            return Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Calls the named public method of instance and returns its result (null for void).
        /// </summary>
        public object InvokeMethod(object instance, string methodName, params object[] args)
        {
            return instance.GetType().GetMethod(methodName).Invoke(instance, args);
        }
    }

    public class ReflectionUtilSingleton
    {
        public static DynamicUtil Instance { get; } = new DynamicUtil();
    }
}
