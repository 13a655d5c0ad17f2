/*
 * Hands out the LanguageManager for the request's cookie language from the application-wide
 * ASP.NET cache. It builds and caches one manager per language name on first use, so all requests
 * share one manager per language. FireRefreshManagerEvent replaces a cached manager so that
 * reloaded resources take effect.
 */
using System.Web;
using System.Web.Caching;

namespace Lorrerex.Solution.Language
{
    public class LanguageFactory
    {
        private LanguageManager _manager;
        public LanguageFactory()
        {
        }
        /// <summary>
        /// get current manager 
        /// if not exist create manager
        /// </summary>
        public LanguageManager Manager
        {
            get
            {
                Cache cache = HttpContext.Current.Cache;
                if (cache[Lang.CurrentLanguage] == null)
                    cache.Insert(Lang.CurrentLanguage, new LanguageManager(Lang.CurrentLanguage));
                _manager = (LanguageManager)cache[Lang.CurrentLanguage];
                return _manager;
            }
            set { _manager = value; }
        }
        public void FireRefreshManagerEvent(string language)
        {
            Cache cache = HttpContext.Current.Cache;

            // Languages never requested have nothing to refresh; their manager is built fresh on
            // first access.
            if (cache[language] == null) return;
            cache.Insert(language, new LanguageManager(language));
        }
    }
}
