/*
 * Builds the application-relative folder paths the web application uses, all rooted at "/Claim/"
 * and each derived from another property. Every bare name has no trailing slash and its Path twin
 * adds one. Each getter rebuilds its string on every call and the class keeps no state, so
 * changing Path or any intermediate property moves every path built on it. CompanyUploadPath nests
 * a per-company folder under the upload root, and ServerMapPath turns any of these virtual paths
 * into a physical path on the server.
 */
namespace Lorrerex.Solution.Claim.Web.Core.Utils {
    using System;
    using System.Web;

    /// <summary>
    /// 文件路径
    /// </summary>
    public class WebPathUtil {
        /// <summary>
        /// 主路径
        /// </summary>
        public static String Path {
            get {
                // Root of every other path here. It starts and ends with a slash so children can
                // be appended directly: Path + "Log" gives "/Claim/Log".
                return "/Claim/";
            }
        }
        /// <summary>
        /// 审批路径
        /// </summary>
        public static String Approval {
            get {
                // Gives "/Claim/Approval". ApprovalPath below adds the slash, "/Claim/Approval/",
                // so file names can be appended.
                return Path + "Approval";
            }
        }
        /// <summary>
        /// 审批路径
        /// </summary>
        public static String ApprovalPath {
            get {
                return Approval + "/";
            }
        }

        /// <summary>
        /// 日志文件
        /// </summary>
        public static String Log {
            get {
                // Parent of LogMail and LogReport, which build on LogPath so they read
                // "/Claim/Log/Mail" and "/Claim/Log/Report".
                return Path + "Log";
            }
        }
        /// <summary>
        /// 日志文件
        /// </summary>
        public static String LogPath {
            get {
                return Log + "/";
            }
        }
        /// <summary>
        /// 日志文件
        /// </summary>
        public static String LogMail {
            get {
                // LogMailPath below then yields "/Claim/Log/Mail/".
                return LogPath + "Mail";
            }
        }
        /// <summary>
        /// 日志文件
        /// </summary>
        public static String LogMailPath {
            get {
                return LogMail + "/";
            }
        }

        /// <summary>
        /// 日志报表
        /// </summary>
        public static String LogReport {
            get {
                return LogPath + "Report";
            }
        }
        /// <summary>
        /// 日志报表
        /// </summary>
        public static String LogReportPath {
            get {
                return LogReport + "/";
            }
        }

        /// <summary>
        /// 模板文件
        /// </summary>
        public static String Template {
            get {
                // "/Claim/Template" is the parent of the Mail, Ledger, Report, Setting, Xml,
                // Import and Receipt folders, each appended to TemplatePath. For example,
                // TemplateMailPath is "/Claim/Template/Mail/".
                return Path + "Template";
            }
        }
        /// <summary>
        /// 模板文件
        /// </summary>
        public static String TemplatePath {
            get {
                return Template + "/";
            }
        }
        /// <summary>
        /// 邮件文件
        /// </summary>
        public static String TemplateMail {
            get {
                return TemplatePath + "Mail";
            }
        }
        /// <summary>
        /// 邮件文件
        /// </summary>
        public static String TemplateMailPath {
            get {
                return TemplateMail + "/";
            }
        }

        /// <summary>
        /// 分类账文件
        /// </summary>
        public static String TemplateLedger {
            get {
                return TemplatePath + "Ledger";
            }
        }
        /// <summary>
        /// 分类账文件
        /// </summary>
        public static String TemplateLedgerPath {
            get {
                return TemplateLedger + "/";
            }
        }

        /// <summary>
        /// 报表文件
        /// </summary>
        public static String TemplateReport {
            get {
                return TemplatePath + "Report";
            }
        }
        /// <summary>
        /// 报表文件
        /// </summary>
        public static String TemplateReportPath {
            get {
                return TemplateReport + "/";
            }
        }

        /// <summary>
        /// 系统设置
        /// </summary>
        public static String TemplateSetting {
            get {
                return TemplatePath + "Setting";
            }
        }
        /// <summary>
        /// 系统设置
        /// </summary>
        public static String TemplateSettingPath {
            get {
                return TemplateSetting + "/";
            }
        }

        /// <summary>
        /// XML文件
        /// </summary>
        public static String TemplateXml {
            get {
                return TemplatePath + "Xml";
            }
        }
        /// <summary>
        /// XML文件
        /// </summary>
        public static String TemplateXmlPath {
            get {
                return TemplateXml + "/";
            }
        }

        /// <summary>
        /// Import文件
        /// </summary>
        public static String TemplateImport {
            get {
                return TemplatePath + "Import";
            }
        }
        /// <summary>
        /// Import文件
        /// </summary>
        public static String TemplateImportPath {
            get {
                return TemplateImport + "/";
            }
        }

        /// <summary>
        /// Receipt文件
        /// </summary>
        public static String TemplateReceipt {
            get {
                return TemplatePath + "Receipt";
            }
        }
        /// <summary>
        /// Receipt文件
        /// </summary>
        public static String TemplateReceiptPath {
            get {
                return TemplateReceipt + "/";
            }
        }


        /// <summary>
        /// 上传文件
        /// </summary>
        public static String Upload {
            get {
                // Upload root, "/Claim/Upload". UploadPath, "/Claim/Upload/", is the base for the
                // per-company folders.
                return Path + "Upload";
            }
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        public static String UploadPath {
            get {
                return Upload + "/";
            }
        }
        /// <summary>
        /// 公司代码文件夹
        /// </summary>
        public static String CompanyUploadPath(String companyCode) {
            // Uses the company code as given, so the caller decides its form. SaveFile passes the
            // signed-in company, maps the result with ServerMapPath and creates the folder when it
            // is missing.
            return UploadPath + "/" + companyCode + "/";
        }

        public static String ServerMapPath(String path) {
            // Prefixes "~" so "/Claim/Upload/" becomes "~/Claim/Upload/", which is resolved
            // against the application root rather than the site root. It reads
            // HttpContext.Current, which is null outside a request.
            return HttpContext.Current.Server.MapPath("~" + path);
        }
    }
}
