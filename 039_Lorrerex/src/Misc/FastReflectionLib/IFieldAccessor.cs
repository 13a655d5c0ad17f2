namespace Lorrerex.Misc.FastReflectionLib
{
    /// <summary>
    /// Represents a field accessor interface.
    /// </summary>
    public interface IFieldAccessor
    {
        /// <summary>
        /// Gets the field value.
        /// </summary>
        /// <param name="instance">Instance object.</param>
        /// <returns>Returns the field value.</returns>
        object GetValue(object instance);
    }
}
