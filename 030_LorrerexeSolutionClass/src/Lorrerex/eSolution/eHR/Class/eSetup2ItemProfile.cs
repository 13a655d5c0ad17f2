/*
 * Holds a module name with its To and CC email strings; each field starts as an empty string, so
 * reads return "" rather than null until set.
 */
namespace Lorrerex.eSolution.eHR.Class
{
    public class eSetup2ItemProfile
    {
        private string sModule = string.Empty;
        public string Module
        {
            get { return this.sModule; }
            set { this.sModule = value; }
        }

        private string sEmailTo = string.Empty;
        public string EmailTo
        {
            get { return this.sEmailTo; }
            set { this.sEmailTo = value; }
        }

        private string sEmailCC = string.Empty;
        public string EmailCC
        {
            get { return this.sEmailCC; }
            set { this.sEmailCC = value; }
        }
    }
}
