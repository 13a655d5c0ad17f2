/*
 * Holds one translatable entry: an ID that is matched exactly against control IDs or shared
 * resource IDs, and the Value text returned for it. LanguageManager fills a list of these per page
 * through DataSetHelper.ConvertDsToList.
 */
namespace Lorrerex.Solution.Language
{
    public class ResourceElement
    {
      
      
        private string _id;
        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _value;

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public ResourceElement()
        {
        }

        ~ResourceElement()
        {
        }

        public virtual void Dispose()
        {
        }
    }

 
}
