namespace Lorrerex.eSolution.Language
{
    #region Using Directives

    using System.Data.OleDb;

    #endregion

    /// <summary>
    /// Resource Element Class
    /// </summary>
    public class ResourceElement
    {
        #region Instance Fields
        /// <summary>
        /// ID is matched exactly by both Eval overloads and by EvalByControlID.
        /// </summary>
        private string _id;
        /// <summary>
        /// GetSupportProjects groups Project ignoring case, and a null value throws there.
        /// </summary>
        private string _project;
        /// <summary>
        /// Page is compared case-sensitively by EvalByControlID but ignoring case by
        /// EvalPageControls.
        /// </summary>
        private string _page;
        /// <summary>
        /// Control becomes the key in the table EvalPageControls builds, so it must be non-null and
        /// unique within a page.
        /// </summary>
        private string _control;
        /// <summary>
        /// Value is the text every lookup returns for a matching entry.
        /// </summary>
        private string _value;
        private string _rowID;
        #endregion

        #region Constructors, Destructors, and Finalizers
        /// <summary>
        /// Initialize a new instance of the ResourceElement class.
        /// </summary>
        public ResourceElement() { }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ResourceElement() { }

        /// <summary>
        /// Resources Dispose
        /// </summary>
        public virtual void Dispose() { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets/Sets Resource ID
        /// </summary>
        /// <value>ID</value>
        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Gets/Sets Project
        /// </summary>
        /// <value>Project</value>
        public string Project
        {
            get
            {
                return _project;
            }
            set
            {
                _project = value;
            }
        }

        /// <summary>
        /// Gets/Sets Page
        /// </summary>
        /// <value>Page</value>
        public string Page
        {
            get
            {
                return _page;
            }
            set
            {
                _page = value;
            }
        }

        /// <summary>
        /// Gets/Sets Control
        /// </summary>
        /// <value>Control</value>
        public string Control
        {
            get
            {
                return _control;
            }
            set
            {
                _control = value;
            }
        }

        /// <summary>
        /// Gets/Sets Value
        /// </summary>
        /// <value>Value</value>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Gets/Sets RowID
        /// </summary>
        /// <value>RowID</value>
        public string RowID
        {
            get
            {
                return _rowID;
            }
            set
            {
                _rowID = value;
            }
        }
        #endregion
    }
}
