/*
 * Looks up a time sheet report by name and returns its input controls, after handing the report
 * the caller's tokens and its name.
 */
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Attributes;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.TimeSheet.Entities;
using FlexCel.Report;
using FlexCel.Core;
using Lorrerex.Shared.Handlers;
using System.Data.Sql;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using System.Xml.XPath;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    public class ReportManager : BaseReportManager
    {
        public ReportManager(CredentialToken credentialToken) : base(credentialToken)
        {

        }

        public ReportManager(CredentialToken credentialToken, BaseToken baseToken) : base(credentialToken)
        { 
            // Only this overload sets Token; the other constructor leaves it unset here.
            Token = baseToken;
        }

        public override IControl GetControls<T>(string report, string customKey = "")
        {
            var r = GetReport(NameSpace, report, customKey);
            if (r != null)
            {
                // These must be set before GetControls runs, because ReportItem reads
                // CredentialToken for the role check and Name for the grouping lookup.
                r.Token = Token;
                r.CredentialToken = CredentialToken;
                r.Name = report;
                return r.GetControls<T>();
            }

            // Returns null when no report matches the name and custom key.
            return null;
        }
    }
}
