/*
 * Builds the claim module's folder paths from a configurable root. BaseDirectory chooses the root
 * per company: it reads the company from the credential token, looks up a "<company>-SolutionPath"
 * config key, falls back to the general "SolutionPath" key, and uses the application domain's base
 * directory if both are empty. Every folder property extends Path, which is that root plus
 * "Claim/". Each folder has a bare form and a "...Path" form ending in "/", so a file name can be
 * appended directly. The static CredentialToken is process-wide state that must be set before the
 * paths reflect a company.
 */
using System;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Core.Utils
{

    public class AppPathUtil
    {
        /// <summary>
        /// Shared by every caller in the process, so assigning it changes the root for all later
        /// path reads.
        /// </summary>
        public static CredentialToken CredentialToken
        {
            get;
            set;
        }

        public static string BaseDirectory
        {
            get
            {
                // With no token the company is empty, and the lookup key becomes just
                // "-SolutionPath".
                var company = (CredentialToken != null ? CredentialToken.Company : "");

                var solutionPath = Misc.Utils.ConfigUtil.Key("SolutionPath");
                var solutionPathComByKey = Misc.Utils.ConfigUtil.Key(company + "-SolutionPath");
                var solutionPathByKey = string.IsNullOrEmpty(solutionPathComByKey) ? solutionPath : solutionPathComByKey;

                // A configured root gets "/" appended, so company "X" with "X-SolutionPath" set to
                // "D:/Sol" yields "D:/Sol/" and Path "D:/Sol/Claim/"; the domain base directory is
                // returned unchanged.
                return !string.IsNullOrEmpty(solutionPathByKey) ? solutionPathByKey + "/" : AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        #region 資料夾路徑

        public static string Path
        {
            get { return BaseDirectory + "Claim/"; }
        }

        public static string Approval
        {
            get { return Path + "Approval"; }
        }

        public static string ApprovalPath
        {
            get { return Approval + "/"; }
        }

        public static string Log
        {
            get { return Path + "Log"; }
        }

        public static string LogPath
        {
            get { return Log + "/"; }
        }

        public static string LogMail
        {
            get { return LogPath + "Mail"; }
        }

        public static string LogMailPath
        {
            get { return LogMail + "/"; }
        }

        public static string LogReport
        {
            get { return LogPath + "Report"; }
        }

        public static string LogReportPath
        {
            get { return LogReport + "/"; }
        }

        public static string Template
        {
            get { return Path + "Template"; }
        }

        public static string TemplatePath
        {
            get { return Template + "/"; }
        }

        public static string TemplateMail
        {
            get { return TemplatePath + "Mail"; }
        }

        public static string TemplateMailPath
        {
            get { return TemplateMail + "/"; }
        }

        public static string TemplateReport
        {
            get { return TemplatePath + "Report"; }
        }

        public static string TemplateReportPath
        {
            get { return TemplateReport + "/"; }
        }

        public static string TemplateSetting
        {
            get { return TemplatePath + "Setting"; }
        }

        public static string TemplateSettingPath
        {
            get { return TemplateSetting + "/"; }
        }

        public static string TemplateXml
        {
            get { return TemplatePath + "Xml"; }
        }

        public static string TemplateXmlPath
        {
            get { return TemplateXml + "/"; }
        }

        public static string TemplateLedger
        {
            get { return TemplatePath + "Ledger"; }
        }

        public static string TemplateLedgerPath
        {
            get { return TemplateLedger + "/"; }
        }

        #endregion

    }

}
