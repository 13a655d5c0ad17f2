/*
 * Holds one parameter record as five independent strings: name, value, memo, description and
 * category. Every property starts as null and stores whatever it is given, with no trimming or
 * checks.
 */
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 實例化Parameter處理
    /// </summary>
    public class ParameterItem
    {
        private string sParameterName;
        private string sParameterValue;
        private string sMEMO;
        private string sDescription;
        private string sCategory;

        
        /// <summary>
        /// No uniqueness or non-empty rule is kept for ParameterName, so code that looks items up
        /// by name must handle duplicates and nulls itself.
        /// </summary>
        public string ParameterName
        {
            set
            {
                sParameterName = value;
            }
            get 
            {
                return sParameterName;
            }
        }

        /// <summary>
        /// The value is always kept as text, so numbers or dates must be parsed by whoever reads
        /// it.
        /// </summary>
        public string ParameterValue
        {
            set
            {
                sParameterValue = value;
            }
            get 
            {
                return sParameterValue;
            }
        }

        public string MEMO
        {
            set
            {
                sMEMO = value;
            }
            get 
            {
                return sMEMO;
            }
        }

        public string Description
        {
            set
            {
                sDescription = value;
            }
            get 
            {
                return sDescription;
            }
        }

        public string Category
        {
            set
            {
                sCategory = value;
            }
            get 
            {
                return sCategory;
            }
        }
        
    }
	
}
