/*
 * Both methods run under this provider's Credential. Generate builds a new Misc provider with the
 * same Credential and Token and returns its Get result. Submit stores the parameter as XML
 * together with the user's module, login, employee number, role and period.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.Web.Base.Reports
{
    /// <summary>
    /// The report provider of the web pages: Generate sends the report to the browser through the
    /// Web.Misc provider, Submit queues it in LOG_REPORT for the report log page.
    /// </summary>
    public class BaseWebReportProvider : BaseReportProvider
    {
        public bool Generate(BaseReportParam param)
        {
            return new Misc.Reports.BaseReportProvider { Credential = Credential, Token = Token }.Get(param);
        }

        public ResultItem Submit(BaseReportParam param)
        {
            var xml = new StringWriter();
            // The serializer is built for the runtime type, so the members of a derived parameter
            // class are kept; a type it cannot serialize throws here, before the try.
            new XmlSerializer(param.GetType()).Serialize(xml, param);
            var entity = new ReportLogEntity
            {
                Module = Credential.Module,
                LoginId = Credential.UserId,
                EmpNo = Credential.EmpNo,
                Role = Credential.Role,
                Period = Credential.Period,
                Name = param.ReportName,
                Namespace = param.GetType().Namespace,
                Value = xml.ToString(),
                Status = "P",
                SubmitDateTime = DateTime.Now
            };
            // Only the insert is guarded: its failure comes back as an Error result carrying the
            // exception and its message.
            try
            {
                new ReportLogHandler(Credential).Insert(entity);
                return new ResultItem { Status = (int)ResultItem.Statuses.Ok };
            }
            catch (Exception ex)
            {
                return new ResultItem { Status = (int)ResultItem.Statuses.Error, Message = ex.Message, Exception = ex };
            }
        }
    }
}
