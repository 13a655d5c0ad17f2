/*
 * XML-serialisable vocabulary list in which LanguageItem is the root element and each
 * VocabularyItem is a key and value pair.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml.Serialization;

namespace Lorrerex.Solution.Shared.Items
{
    [XmlRoot("LanguageItem")]
    public class LanguageItem
    {
        /// <summary>
        /// XmlSerializer writes this list as a VocabularyItems element with one VocabularyItem
        /// child per entry. Renaming these attributes changes the XML that is read and written.
        /// </summary>
        [XmlArray("VocabularyItems")]
        [XmlArrayItem("VocabularyItem")]

        public List<VocabularyItem> VocabularyItems
        {
            get;
            set;
        }

    }

    [Serializable()]
    public class VocabularyItem
    {
        public String Key
        {
            get;
            set;
        }

        public String Value
        {
            get;
            set;
        }

    }
}
