using System.IO;
using Ionic.Zip;

namespace Lorrerex.Misc.Utils
{
    public static class AttachUtil
    {
        /// <summary>
        /// Stores file in the zip zipFile (replacing it), protected by password when given.
        /// </summary>
        public static void Upload(string file, string zipFile, string password = null)
        {
            using (var zip = new ZipFile())
            {
                if (!string.IsNullOrEmpty(password)) zip.Password = password;
                zip.AddFile(file, string.Empty);
                zip.Save(zipFile);
            }
        }
    }
}
