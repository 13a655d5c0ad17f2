using System.IO;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    public class FileUtil
    {
        /// <summary>
        /// Write the value in the stream and return the byte array
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static byte[] WriteToStream(string value)
        {
            // The writer's default encoding is UTF-8 without a preamble, and WriteLine adds a
            // trailing newline to the bytes.
            var ms = new MemoryStream();
            var sw = new StreamWriter(ms);
            sw.WriteLine(value);
            sw.Flush();
            // ToArray returns the whole buffer whatever the position, so the Seek does not change
            // the result.
            ms.Seek(0, SeekOrigin.Begin);

            return ms.ToArray();
        }
    }
}
