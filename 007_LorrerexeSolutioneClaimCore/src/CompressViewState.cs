/*
 * Gzip-compresses and restores byte arrays in memory; Decompress reverses Compress, so data passed
 * through both comes back byte for byte.
 */
using System.IO;
using System.IO.Compression;
using System.Web.UI;

namespace Lorrerex.eSolution.eClaim.Core
{
    public static class CompressViewState
    {
        public static byte[] Compress(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            GZipStream gzip = new GZipStream(output, CompressionMode.Compress, true);
            gzip.Write(data, 0, data.Length);
            // Closing writes the gzip trailer, so reading output before this gives truncated data;
            // the true leaveOpen flag keeps output readable afterwards.
            gzip.Close();
            return output.ToArray();
        }

        public static byte[] Decompress(byte[] data)
        {
            MemoryStream input = new MemoryStream();
            input.Write(data, 0, data.Length);
            input.Position = 0;

            GZipStream gzip = new GZipStream(input, CompressionMode.Decompress, true);

            MemoryStream output = new MemoryStream();
            // Reads in 64-byte chunks until Read returns 0 at end of stream.
            byte[] buff = new byte[64];
            int read = -1;

            read = gzip.Read(buff, 0, buff.Length);
            while (read > 0)
            {
                output.Write(buff, 0, read);
                read = gzip.Read(buff, 0, buff.Length);
            }

            gzip.Close();

            return output.ToArray();
        }
    }
}
