/*
 * Loads a menu definition from an XML file into a DataSet named MenuDataSet. It returns null when
 * the path is empty or when the session flags mark an ePayroll payroll login.
 */
using System.Data;

namespace Lorrerex.WebUtil
{
    public class XmlMenu
    {
        private string sFilePath = string.Empty;

        public XmlMenu(string sPath)
        {
            sFilePath = sPath;
        }

        public string FilePath
        {
            get { return sFilePath; }
            set { sFilePath = value; }
        }

        public DataSet LoadMenu()
        {
            if (LoginSession.PayrollLogin == "1" && LoginSession.EApplication.Equals("ePayroll", System.StringComparison.CurrentCultureIgnoreCase))
                return null;
            else if (!string.IsNullOrEmpty(FilePath))
            {
                DataSet ds = new DataSet("MenuDataSet");
                // ReadXml throws if the file is missing or malformed, and there is no catch here.
                ds.ReadXml(FilePath);
                return ds;
            }
            else
                return null;
        }
    }
}
