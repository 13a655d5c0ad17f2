/*
 * Stores a file path and reads the XML file at that path into a DataSet, returning null when no
 * path is set.
 */
using System.IO;
using System.Xml;
using System.Security;
using System.Security.Policy;
using System.Data;

namespace Lorrerex.Misc.Utils
{
    public class XmlMenu
    {
        public string FilePath { get => _filePath; set => _filePath = value; }

        private string _filePath = string.Empty;

        public XmlMenu(string path)
        {
            this._filePath = path;
        }

        /// <summary>
        /// A null or empty path yields null; a missing file or a document containing a DTD makes
        /// the call throw.
        /// </summary>
        public DataSet LoadXml()
        {
            // Read the XML file into a DataSet
            if (!string.IsNullOrEmpty(this.FilePath))
            {
                using (DataSet ds = new DataSet("dsXml"))
                {
                    // A null resolver stops the reader from fetching external resources, and
                    // prohibited DTD processing makes any DOCTYPE raise an XmlException.
                    XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader reader = XmlReader.Create(this.FilePath, settings))
                    {
                        // With no schema defined, ReadXml infers tables and columns from the
                        // document's elements.
                        ds.ReadXml(reader);
                    }

                    return ds;
                }
            }
            else
                return null;
        }

    }
}
