using System.IO;
using System.Web;

namespace Lorrerex.Misc.Utils
{
    public static class PathUtil
    {
        /// <summary>
        /// The virtual directory links are built under: the SolutionName setting, else the
        /// application's own.
        /// </summary>
        public static string GetSolutionName()
        {
            var name = ConfigUtil.Key("SolutionName");
            if (name.Length == 0 && HttpRuntime.AppDomainAppVirtualPath != null)
                name = HttpRuntime.AppDomainAppVirtualPath.Trim('/');
            return name;
        }

        /// <summary>
        /// The file an employee's photo is exported to: Photo/{company}/{empNo}.jpg under the
        /// application folder.
        /// </summary>
        public static string GetEmpPhotoServer(string company, string empNo)
        {
            var folder = Path.Combine(HttpRuntime.AppDomainAppPath ?? System.AppDomain.CurrentDomain.BaseDirectory, "Photo", company);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, empNo + ".jpg");
        }

        /// <summary>
        /// The web address of the same file.
        /// </summary>
        public static string GetEmpPhotoWeb(string company, string empNo)
        {
            return $"/{GetSolutionName()}/Photo/{company}/{empNo}.jpg";
        }
    }
}
