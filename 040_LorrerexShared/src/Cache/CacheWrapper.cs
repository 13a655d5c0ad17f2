/*
 * Holds one static MemoryCacheWrapper for each type argument T, all built with the same arguments.
 */
namespace Lorrerex.Shared.Cache
{
    public class CacheWrapper<T>
    {
        public static MemoryCacheWrapper<T> Wrapper = new MemoryCacheWrapper<T>(
            "lorrerex", 
            null);
    }
}
