using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Lorrerex.Misc
{
    public static class CloneExtensions
    {
        /// <summary>A full copy of a serializable object: changes to the copy leave the original as it was.</summary>
        public static T DeepClone<T>(this T obj)
        {
            using (var ms = new MemoryStream())
            {
                var bf = new BinaryFormatter();
                bf.Serialize(ms, obj);
                ms.Position = 0;
                return (T)bf.Deserialize(ms);
            }
        }
    }
}
