using System.Collections.Specialized;
using System.Runtime.Caching;

namespace Lorrerex.Shared.Cache
{
    /// <summary>A named in-memory cache of values of one type.</summary>
    public class MemoryCacheWrapper<T> : MemoryCache
    {
        public MemoryCacheWrapper(string name, NameValueCollection config) : base(name, config)
        {
        }
    }
}
