/*
 * Builds the application-relative folder paths of the Claim site by joining strings onto one root,
 * and maps them to physical disk paths. Each folder appears twice: a name without a trailing
 * slash, and a matching …Path property that adds "/". Child folders and file names are joined to
 * the …Path form. Every property is rebuilt on each read, so nothing is cached or shared.
 */
using System.Web;

namespace Lorrerex.Solution.Claim.Web.Base.Core.Utils
{
    public class WebPathUtil
    {
        #region path
        /// <summary>
        /// Root of every other path here, so changing it moves all folders at once.
        /// </summary>
        public static string Path { get { return "/Claim/"; } }
        public static string Approval { get { return Path + "Approval"; } }
        public static string ApprovalPath { get { return Approval + "/"; } }
        public static string Log { get { return Path + "Log"; } }
        public static string LogPath { get { return Log + "/"; } }
        public static string LogMail { get { return LogPath + "Mail"; } }
        public static string LogMailPath { get { return LogMail + "/"; } }
        public static string LogReport { get { return LogPath + "Report"; } }
        public static string LogReportPath { get { return LogReport + "/"; } }
        public static string Template { get { return Path + "Template"; } }
        public static string TemplatePath { get { return Template + "/"; } }
        public static string TemplateMail { get { return TemplatePath + "Mail"; } }
        public static string TemplateMailPath { get { return TemplateMail + "/"; } }
        public static string TemplateLedger { get { return TemplatePath + "Ledger"; } }
        public static string TemplateLedgerPath { get { return TemplateLedger + "/"; } }
        public static string TemplateReport { get { return TemplatePath + "Report"; } }
        public static string TemplateReportPath { get { return TemplateReport + "/"; } }
        public static string TemplateSetting { get { return TemplatePath + "Setting"; } }
        public static string TemplateSettingPath { get { return TemplateSetting + "/"; } }
        public static string TemplateXml { get { return TemplatePath + "Xml"; } }
        public static string TemplateXmlPath { get { return TemplateXml + "/"; } }
        public static string TemplateImport { get { return TemplatePath + "Import"; } }
        public static string TemplateImportPath { get { return TemplateImport + "/"; } }
        public static string TemplateReceipt { get { return TemplatePath + "Receipt"; } }
        public static string TemplateReceiptPath { get { return TemplateReceipt + "/"; } }
        public static string Upload { get { return Path + "Upload"; } }
        public static string UploadPath { get { return Upload + "/"; } }
        /// <summary>
        /// Joins with an extra "/", so company "C01" gives "/Claim/Upload//C01/".
        /// </summary>
        public static string CompanyUploadPath(string companyCode) { return UploadPath + "/" + companyCode + "/"; }
        /// <summary>
        /// Prefixes "~" to make the path application-relative, e.g. "/Claim/Log/" becomes
        /// "~/Claim/Log/" before mapping. It reads HttpContext.Current, so it can only run while a
        /// request is being served.
        /// </summary>
        public static string ServerMapPath(string path) { return HttpContext.Current.Server.MapPath("~" + path); }
        #endregion
    }
}
