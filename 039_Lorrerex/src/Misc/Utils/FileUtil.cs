using System.Web;

namespace Lorrerex.Misc.Utils
{
    public static class FileUtil
    {
        /// <summary>
        /// The content type of a file extension such as ".pdf".
        /// </summary>
        public static string GetMimeType(string ext)
        {
            return MimeMapping.GetMimeMapping("file" + ext);
        }
    }
}
