using System.Configuration;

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
    }
}
