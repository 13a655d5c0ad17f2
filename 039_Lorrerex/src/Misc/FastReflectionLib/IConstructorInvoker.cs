namespace Lorrerex.Misc.FastReflectionLib
{
    /// <summary>
    /// Represents a constructor invoke interface.
    /// </summary>
    public interface IConstructorInvoker
    {
        /// <summary>
        /// Creates a new instance of the constructor's declaring type.
        /// </summary>
        /// <param name="parameters">Invocation parameters.</param>
        /// <returns>Returns a new instance of the constructor's declaring type.</returns>
        object Invoke(params object[] parameters);
    }
}
