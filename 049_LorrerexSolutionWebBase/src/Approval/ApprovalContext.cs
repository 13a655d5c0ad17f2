/*
 * Gives each web request one shared set of named values. Current creates the object on first use
 * and caches it in HttpContext.Items, and the indexer reads and writes that same Items dictionary.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Lorrerex.Solution.Web.Base.Approval
{
    public class ApprovalContext
    {
        public static ApprovalContext Current
        {
            get
            {
                // This needs a live request, because HttpContext.Current is null outside one.
                if (HttpContext.Current.Items["ApprovalContext"] == null)
                {
                    ApprovalContext objContext = new ApprovalContext();
                    HttpContext.Current.Items.Add("ApprovalContext", objContext);
                    return objContext;
                }
                else
                {
                    return (ApprovalContext)HttpContext.Current.Items["ApprovalContext"];
                }
            }
        }

        /// <summary>
        /// Reading a missing key gives null. Writing first removes any existing entry, so the key
        /// is overwritten rather than added twice.
        /// </summary>
        public object this[String key]
        {
            get
            {
                if (_context == null)
                {
                    return null;
                }
                else if (_context.Items[key] != null)
                {
                    return _context.Items[key];
                }
                return null;
            }
            set
            {
                if (_context != null)
                {
                    _context.Items.Remove(key);
                    _context.Items.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Captured when the object is built, so an instance always works on the request it was
        /// created in.
        /// </summary>
        readonly System.Web.HttpContext _context = System.Web.HttpContext.Current;
        public ApprovalContext()
        {
        }
    }
}
