namespace Lorrerex.eSolution.Language
{
    #region Using Directives


    #endregion

    /// <summary>
    /// Language Element
    /// </summary>
    public class LanguageElement
    {
        #region Instance Fields
        /// <summary>
        /// Name is the key of the table GetSupportLanguages builds, so two supported entries with
        /// the same Name make Hashtable.Add throw.
        /// </summary>
        private string _name;
        /// <summary>
        /// LocalName is the value stored against Name in that table.
        /// </summary>
        private string _localName;
        /// <summary>
        /// Kept as text. Only "Y" in any case counts as supported, and a null flag throws on
        /// ToUpper.
        /// </summary>
        private string _supported;
        #endregion

        #region Constructors, Destructors, and Finalizers
        /// <summary>
        /// Initialize a new instance of the LanguageElement class.
        /// </summary>
        public LanguageElement() { }

        /// <summary>
        /// Destructor
        /// </summary>
        ~LanguageElement() { }

        /// <summary>
        /// Resources Dispose
        /// </summary>
        public virtual void Dispose() { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets/Sets Name
        /// </summary>
        /// <value>Name</value>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>
        /// Gets/Sets LocalName
        /// </summary>
        /// <value>LocalName</value>
        public string LocalName
        {
            get
            {
                return _localName;
            }
            set
            {
                _localName = value;
            }
        }
        /// <summary>
        /// Gets/Sets Supported
        /// </summary>
        /// <value>Supported</value>
        public string Supported
        {
            get
            {
                return _supported;
            }
            set
            {
                _supported = value;
            }
        }
        #endregion
    }
}
