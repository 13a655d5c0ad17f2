namespace Lorrerex.Misc.FastReflectionLib
{
    /// <summary>
    /// Represents a method invoke interface.
    /// </summary>
    public interface IMethodInvoker
    {
        /// <summary>
        /// Invokes a method.
        /// </summary>
        /// <param name="instance">Invocation instance.</param>
        /// <param name="parameters">Invocation parameters.</param>
        /// <returns>Returns a method invoke result.</returns>
        object Invoke(object instance, params object[] parameters);
    }
}
