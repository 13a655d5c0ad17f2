namespace Lorrerex.eSolution.Language
{
    #region Using Directives

    using System.Web.UI;
    using System.Web.UI.WebControls;

    #endregion

    /// <summary>
    /// Render context holding the page
    /// </summary>
    public class RenderContex: IRenderContex
    {
        #region Instance Fields
        /// <summary>
        /// Starts null, and nothing here checks it, so callers of the page property must handle an
        /// unset page.
        /// </summary>
        private Page _page = null;
        #endregion

        #region Constructors, Destructors, and Dispose
        /// <summary>
        /// Initialize a new instance of the RenderContex class.
        /// </summary>
        public RenderContex()
        {

        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~RenderContex() { }

        /// <summary>
        /// Release resource
        /// </summary>
        public virtual void Dispose() { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets/Sets Page
        /// </summary>
        /// <value>page</value>
        public Page page
        {
            get
            {
                // Returns whatever was last assigned, including null.
                return this._page;
            }
            set
            {
                this._page = value;
            }
        }
        #endregion
    }
}
