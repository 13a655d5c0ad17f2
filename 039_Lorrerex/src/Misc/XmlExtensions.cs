using System.IO;
using System.Xml.Serialization;

namespace Lorrerex.Misc
{
    public static partial class Extensions
    {
        /// <summary>
        /// Reads a T back from its XmlSerializer text (a report's stored parameters).
        /// </summary>
        public static T ToObject<T>(this string xml)
        {
            using (var reader = new StringReader(xml))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
