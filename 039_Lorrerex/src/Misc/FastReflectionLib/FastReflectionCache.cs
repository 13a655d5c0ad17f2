namespace Lorrerex.Misc.FastReflectionLib
{
    /// <summary>
    /// Represents a fast reflection cache interface.
    /// </summary>
    /// <typeparam name="TKey">Key type parameter.</typeparam>
    /// <typeparam name="TValue">Value type parameter.</typeparam>
    public interface IFastReflectionCache<TKey, TValue>
    {
        /// <summary>
        /// Gets a value.
        /// </summary>
        /// <param name="key">Reflection object key.</param>
        /// <returns>Returns a value.</returns>
        TValue Get(TKey key);
    }
    /// <summary>
    /// Represents a fast reflection factory interface.
    /// </summary>
    /// <typeparam name="TKey">Key type parameter.</typeparam>
    /// <typeparam name="TValue">Value type parameter.</typeparam>
    public interface IFastReflectionFactory<TKey, TValue>
    {
        /// <summary>
        /// Creates a value.
        /// </summary>
        /// <param name="key">Reflection object key.</param>
        /// <returns>Returns a value.</returns>
        TValue Create(TKey key);
    }
}
