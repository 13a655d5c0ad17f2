/*
 * Loads XML files into DataSets, XmlMenu-built DataSets or XmlDocuments, returning null instead of
 * throwing when the file does not exist, and sets or creates child element text in a loaded
 * document.
 */
using System.Data;
using System.IO;
using Lorrerex.Misc.Utils;
using System.Xml;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    public class XmlUtil
    {
        public static DataSet GetXml(string fileName)
        {
            var xmlFilePath = new FileInfo(fileName);
            if (!xmlFilePath.Exists) return null;

            var ds = new DataSet();
            ds.ReadXml(fileName);
            return ds;
        }

        public static DataSet GetXmlMenu(string fileName)
        {
            var xmlFilePath = new FileInfo(fileName);
            if (!xmlFilePath.Exists) return null;

            var menu = new XmlMenu(fileName);
            return menu.LoadXml();
        }

        public static DataTable GetXmlMenuTable(string fileName)
        {
            var ds = GetXmlMenu(fileName);
            if (ds != null)
            {
                // Copies the Template table's rows into a clone detached from the menu DataSet;
                // the set must contain a Template table.
                var dt = ds.Tables["Template"].Clone();
                foreach (DataRow dr in ds.Tables["Template"].Rows)
                {
                    var drTable = dt.NewRow();
                    drTable.ItemArray = dr.ItemArray;
                    dt.Rows.Add(drTable);
                }

                return dt;
            }
            return null;
        }

        public static XmlDocument GetXmlDoc(string fileName)
        {
            var xmlFilePath = new FileInfo(fileName);
            if (!xmlFilePath.Exists) return null;

            var doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // during Load.
            doc.XmlResolver = null;
            doc.Load(fileName);

            return doc;
        }

        /// <summary>
        /// name is used as an XPath relative to item: the first match gets the value, otherwise a
        /// new child element with that name and text is appended to item.
        /// </summary>
        public static void SetXmlNodeValue(XmlDocument doc, XmlNode item, string name, string value)
        {
            var node = item.SelectSingleNode(name);
            if (node != null)
            {
                node.InnerText = value;
            }
            else
            {
                var nd1 = doc.CreateElement(name);
                nd1.InnerText = value;
                item.AppendChild(nd1);
            }
        }
    }
}
