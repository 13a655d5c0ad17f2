using System.Web.Caching;
using System.Web;

namespace Lorrerex.eSolution.Language
{
    /// <summary>
    /// Class that returns instance of the Language Manager.
    /// </summary>
    public class LanguageFactory
    {
        /// <summary>
        /// Holds the last manager read, per factory instance; the cache remains the shared copy.
        /// </summary>
        LanguageManager _manager;

        /// <summary>
        /// Constructor
        /// </summary>
        public LanguageFactory()
        {
        }

        /// <summary>
        /// Language manager wtill be cached.
        /// </summary>
        public LanguageManager Manager
        {
            get
            {
                Cache cache = HttpContext.Current.Cache;
                // The cache key is the bare language name, so any other cache entry under the same
                // string would collide.
                if (cache[LanguageDictionary.CurrentLanguage] == null)
                {
                    // Check and insert are not atomic, so two concurrent first requests may each
                    // build a manager, and the later insert wins.
                    cache.Insert(LanguageDictionary.CurrentLanguage, new LanguageManager(LanguageDictionary.CurrentLanguage));
                }
                // Reads the cache again rather than keeping the new object, so whichever instance
                // was inserted last is returned.
                _manager = (LanguageManager)cache[LanguageDictionary.CurrentLanguage];

                return _manager;
            }
            set
            {
                _manager = value;
            }
        }

        /// <summary>
        /// Fires new instance of the language manager.
        /// </summary>
        /// <example>
        /// Call this method after the multi lingual file 
        /// has been modifed to take an immediate effect.
        /// </example>
        public void FireRefreshManagerEvent(string language)
        {
            Cache cache = HttpContext.Current.Cache;

            // Skipping uncached languages keeps a refresh from loading a file nobody has asked for
            // yet.
            if (cache[language] == null) return;

            cache.Insert(language, new LanguageManager(language));
        }
    }
}
