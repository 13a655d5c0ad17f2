/*
 * Holds one entry from the supported-languages XML: a language name, its display name in that
 * language, and a Supported flag. LanguageManager fills a list of these from a DataSet through
 * DataSetHelper.ConvertDsToList.
 */
namespace Lorrerex.Solution.Language
{
    public class LanguageElement
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _localName;

        public string LocalName
        {
            get { return _localName; }
            set { _localName = value; }
        }
        /// <summary>
        /// GetSupportLanguages lists a language only when this value is Y, in either letter case.
        /// </summary>
        private string _supported;

        public string Supported
        {
            get { return _supported; }
            set { _supported = value; }
        }

        public LanguageElement()
        {
        }

        ~LanguageElement()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
