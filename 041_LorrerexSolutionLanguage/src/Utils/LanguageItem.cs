/*
 * One translated entry read from a page's XML file: ID is matched against a control ID or a
 * resource ID, and Value is the text put in its place. Its finalizer and Dispose do no work.
 */
namespace Lorrerex.Solution.Language.Utils
{
    public class LanguageItem
    {
        #region Methods

        #endregion

        #region Fields
        private string _id;
        private string _value;
        #endregion Fields

        #region Properties

        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        #endregion Properties

        #region Constructors

        ~LanguageItem()
        {
        }

        public LanguageItem()
        {
        }

        #endregion Constructors

        #region Destructor

        public virtual void Dispose()
        {
        }

        #endregion Destructor - Dispose
    }
}
