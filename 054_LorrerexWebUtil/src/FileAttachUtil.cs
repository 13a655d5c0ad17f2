using System;
using System.Configuration;
using System.IO;
using Ionic.Zip;

namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Attachment archives: the password they are zipped with (setting "AttachPassword").
    /// </summary>
    public class FileAttachUtil
    {
        public static string Password
        {
            get { return ConfigurationManager.AppSettings["AttachPassword"]; }
        }

        /// <summary>
        /// The file kept in the archive sPathFile (under sCompanyPath), opened with sPassword; its
        /// name goes to sFileName. Null with the reason in sMessage when it cannot be read.
        /// </summary>
        public static byte[] Download(string sPathFile, string sCompanyPath, string sPassword, ref string sFileName, ref string sMessage)
        {
            try
            {
                using (ZipFile zip = ZipFile.Read(sPathFile))
                using (MemoryStream ms = new MemoryStream())
                {
                    ZipEntry entry = zip[0];
                    entry.ExtractWithPassword(ms, sPassword);
                    sFileName = Path.GetFileName(entry.FileName);
                    return ms.ToArray();
                }
            }
            catch (Exception ex)
            {
                sMessage = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Zips sFile into the archive sZipFile under sPassword (an existing archive is kept unless
        /// bOverwrite). False when the archive cannot be written.
        /// </summary>
        public static bool Upload(string sFile, string sZipFile, string sPassword, bool bOverwrite)
        {
            if (!bOverwrite && File.Exists(sZipFile)) return false;
            try
            {
                using (ZipFile zip = new ZipFile())
                {
                    zip.Password = sPassword;
                    zip.AddFile(sFile, string.Empty);
                    zip.Save(sZipFile);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
