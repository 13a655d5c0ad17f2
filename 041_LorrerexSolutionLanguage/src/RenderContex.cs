/*
 * Implements IRenderContex as a plain holder for one ASP.NET Page, exposed through the page
 * property; its finalizer and Dispose do nothing.
 */
using System.Web.UI;

namespace Lorrerex.Solution.Language
{
    public class RenderContex : IRenderContex
    {
        private Page _page;

        public RenderContex()
        {
        }

        ~RenderContex()
        {
        }

        public virtual void Dispose()
        {
        }

        public Page page
        {
            get { return _page; }
            set { _page = value; }
        }
    }
}
