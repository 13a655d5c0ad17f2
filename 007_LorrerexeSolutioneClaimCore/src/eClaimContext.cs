/*
 * Keeps one eClaimContext per web request in HttpContext.Current.Items and gives keyed access to
 * that same Items store. Current must be read inside a request: with no HttpContext it throws,
 * while the indexer just returns null or ignores writes.
 */
using System.Web;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class eClaimContext
    {
        /// <summary>
        /// Captured when the instance is built. Because Current builds it inside a request, it is
        /// that request's context.
        /// </summary>
        private readonly HttpContext _context = HttpContext.Current;

        public static eClaimContext Current
        {
            get
            {
                // The first read in a request creates the instance and stores it under
                // "eClaimContext", and later reads in the same request return the stored one.
                if (HttpContext.Current.Items["eClaimContext"] == null)
                {
                    eClaimContext eCtx = new eClaimContext();
                    HttpContext.Current.Items.Add("eClaimContext", eCtx);
                    return eCtx;
                }
                return ((eClaimContext)HttpContext.Current.Items["eClaimContext"]);
            }
        }

        public object this[string key]
        {
            get 
            {
                if (_context == null)
                    return null;

                // A key that is missing and a key stored with a null value both read back as null.
                if (_context.Items[key] != null)
                    return _context.Items[key];

                return null;
            }

            set 
            {
                if (_context != null)
                {
                    // Removing first lets Add overwrite, because Items.Add on an existing key
                    // would throw.
                    _context.Items.Remove(key);
                    _context.Items.Add(key, value);
                }
            }
        }
    }
}
