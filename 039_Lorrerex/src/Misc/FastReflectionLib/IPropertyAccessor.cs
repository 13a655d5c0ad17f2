namespace Lorrerex.Misc.FastReflectionLib
{
    /// <summary>
    /// Represents a property accessor interface.
    /// </summary>
    public interface IPropertyAccessor
    {
        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <param name="instance">Instance object.</param>
        /// <returns>Returns the property value.</returns>
        object GetValue(object instance);
        /// <summary>
        /// Sets the property value.
        /// </summary>
        /// <param name="instance">Instance object.</param>
        /// <param name="value">Property value.</param>
        void SetValue(object instance, object value);
    }
}
