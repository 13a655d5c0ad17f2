/*
 * XML-serialisable wizard template with a name and a list of items, each holding a relative path
 * and a description.
 */
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;

namespace Lorrerex.Solution.Shared.Items
{
    [XmlRoot("WizardTemplateItem")]
    public class WizardTemplateItem
    {
        [XmlElement("Name")]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Written as a WizardItems element with one WizardItem child per entry.
        /// </summary>
        [XmlArray("WizardItems")]
        [XmlArrayItem("WizardItem")]
        public List<WizardItem> WizardItems
        {
            get;
            set;
        }
    }

    public class WizardItem
    {
        public string RelativePath;
        public string Description;
    }
}
