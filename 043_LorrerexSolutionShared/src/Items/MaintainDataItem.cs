/*
 * XML-serialisable root that holds LinkageDataItem entries. Each entry has two script type
 * strings, a relative path and a file description.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;

namespace Lorrerex.Solution.Shared.Items
{
    [XmlRoot("MaintainDataItem")]
    public class MaintainDataItem
    {
        /// <summary>
        /// Serialised as a LinkageDataItems element containing LinkageDataItem children, so
        /// existing XML must use these element names.
        /// </summary>
        [XmlArray("LinkageDataItems")]
        [XmlArrayItem("LinkageDataItem")]
        public List<LinkageDataItem> LinkageDataItems
        {
            get;
            set;
        }
    }

    public class LinkageDataItem
    {
        public string ScriptType;
        public string ScriptType2;
        public string RelativePath;
        public string FileDescription;
    }
}
