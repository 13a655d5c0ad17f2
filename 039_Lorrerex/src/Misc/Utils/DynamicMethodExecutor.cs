using System.Reflection;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// Calls one method on any instance.
    /// </summary>
    public class DynamicMethodExecutor
    {
        private readonly MethodInfo _method;

        public DynamicMethodExecutor(MethodInfo method)
        {
            _method = method;
        }

        public object Execute(object instance, object[] parameters)
        {
            // null for a method the type lacks (the notifiers' optional GetCc, GetAttachment … default to empty)
            return _method == null ? null : _method.Invoke(_method.IsStatic ? null : instance, parameters);
        }
    }
}
