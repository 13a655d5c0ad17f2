using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace Lorrerex.Misc.Utils
{
    public class AttachUtil
    {
        /// <summary>
        /// The .txt files of folder, keyed by their upper-cased name without the extension, each
        /// with its full path (the maintenance check logs, named [module][time][company]).
        /// </summary>
        public Dictionary<string, string> GetAllTxtFiles(string folder)
        {
            var files = new Dictionary<string, string>();
            foreach (var file in Directory.GetFiles(folder, "*.txt")) files[Path.GetFileNameWithoutExtension(file).ToUpper()] = file;
            return files;
        }

        /// <summary>
        /// Stores file in the zip zipFile (replacing it unless overwrite is false), protected by password when given.
        /// </summary>
        public static bool Upload(string file, string zipFile, string password = null, bool overwrite = true)
        {
            if (!overwrite && File.Exists(zipFile)) return false;
            using (var zip = new ZipFile())
            {
                if (!string.IsNullOrEmpty(password)) zip.Password = password;
                zip.AddFile(file, string.Empty);
                zip.Save(zipFile);
            }
            return true;
        }

        /// <summary>
        /// The file kept in the zip zipFile, opened with password; its name goes to fileName. Null
        /// with the reason in message when it cannot be read.
        /// </summary>
        public static byte[] Download(string zipFile, string folder, string password, ref string fileName, ref string message)
        {
            try
            {
                using (var zip = ZipFile.Read(zipFile))
                using (var ms = new MemoryStream())
                {
                    var entry = zip[0];
                    entry.ExtractWithPassword(ms, password);
                    fileName = Path.GetFileName(entry.FileName);
                    return ms.ToArray();
                }
            }
            catch (System.Exception ex)
            {
                message = ex.Message;
                return null;
            }
        }
    }
}
