/*
 * Extension methods that make plain reflection calls on PropertyInfo, ConstructorInfo and
 * MethodInfo, with nothing cached between calls.
 */
using System.Reflection;

namespace Lorrerex.Misc.FastReflectionLib
{
    /// <summary>
    /// Reflection calls by the names the code uses (FastGetValue, FastSetValue, FastInvoke).
    /// </summary>
    public static class FastReflectionExtensions
    {
        public static object FastGetValue(this PropertyInfo propertyInfo, object instance)
        {
            // The index argument is always null, so only non-indexed properties can be read this
            // way.
            return propertyInfo.GetValue(instance, null);
        }

        public static void FastSetValue(this PropertyInfo propertyInfo, object instance, object value)
        {
            // The value must already be of the property's type; no conversion happens here.
            propertyInfo.SetValue(instance, value, null);
        }

        public static object FastInvoke(this ConstructorInfo constructorInfo, params object[] parameters)
        {
            return constructorInfo.Invoke(parameters);
        }

        public static object FastInvoke(this MethodInfo methodInfo, object instance, params object[] parameters)
        {
            // For a static method the instance argument is ignored, so null can be passed.
            return methodInfo.Invoke(instance, parameters);
        }
    }
}
