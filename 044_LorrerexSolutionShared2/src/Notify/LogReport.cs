/*
 * Supplies the parts of the notification mail sent when a report has been generated: a fixed
 * subject, the sender and recipient taken from the item, the report file as the single attachment,
 * and a body built from the base template. GetBody loads the report log entry by the item's Id and
 * treats the log's Value as a report id to look up the report name. It then replaces each ViewBag
 * placeholder in the template with HTML-encoded log fields. GetFrom, GetTo, GetAttachment and
 * GetBody cast the item to LogReportItem, so other item types throw InvalidCastException.
 */
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Core.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Handlers;
using Lorrerex.Solution.Shared2.Items;
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Lorrerex.Solution.Shared2.Notify
{
    public class LogReport : BaseNotify
    {
        #region - Constructors -

        public LogReport(CredentialToken credential)
            : base(credential)
        {
        }

        #endregion

        #region - Methods -

        public override string TemplateName
        {
            get { return "LogReport.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            return "Report has been generated successfully";
        }

        public override string GetFrom(IItem iitem)
        {
            var item = (LogReportItem)iitem;
            var from = item.Sender;

            return from;
        }

        /// <summary>
        /// The item's Attachment tuple holds the file name first and the bytes second; here it is
        /// rebuilt in the bytes-then-name order the return type uses.
        /// </summary>
        public override List<Tuple<byte[], string>> GetAttachment(IItem iitem, Lorrerex.Solution.Shared.Managers.Approval.Approver approver = null)
        {
            var item = (LogReportItem)iitem;
            var attachment = new List<Tuple<byte[], string>>()
                                 {
                                     new Tuple<byte[], string>(item.Attachment.Item2, item.Attachment.Item1)
                                 };

            return attachment;
        }

        public override string GetTo(IItem iitem)
        {
            var item = (LogReportItem)iitem;
            return item.Employee.Email;
        }

        /// <summary>
        /// The log's Value is parsed as the report id, and when no report row exists the ReportName
        /// placeholder becomes empty. SubmitDateTime, CompleteDateTime and RunDateTime must all
        /// have values, because .Value throws on a null nullable. Duration may be null and is then
        /// replaced by an empty string.
        /// </summary>
        public override string GetBody(IItem iitem)
        {
            var item = (LogReportItem)iitem;
            var body = base.GetBody(iitem);

            var param = new ReportLogParam();
                param.Query.Id = item.Id;
            var handler = new ReportLogHandler(CredentialToken);
            var entity = handler.GetEntity(param);

            var reportId = entity.Value.ToInt();
            var reportName = "";
            var rpParam = new Lorrerex.Solution.Shared.Params.ReportParam();
            rpParam.Query.Id = reportId;
            var rpHandler = new Lorrerex.Solution.Shared.Handlers.ReportHandler(CredentialToken);
            var rpTable = rpHandler.Get(rpParam);
            if (rpTable != null && rpTable.Rows.Count > 0)
                reportName = rpTable.Rows[0]["NAME"].ToString();

            body = body.Replace("<%= ViewBag.LoginId %>", WebUtility.HtmlEncode(entity.LoginId));
            body = body.Replace("<%= ViewBag.EmpNo %>", WebUtility.HtmlEncode(entity.EmpNo));
            body = body.Replace("<%= ViewBag.Role %>", WebUtility.HtmlEncode(entity.Role));
            body = body.Replace("<%= ViewBag.Module %>", WebUtility.HtmlEncode(entity.Module));
            body = body.Replace("<%= ViewBag.Period %>", WebUtility.HtmlEncode(entity.Period));
            body = body.Replace("<%= ViewBag.Value %>", WebUtility.HtmlEncode(entity.Value));
            body = body.Replace("<%= ViewBag.Name %>", WebUtility.HtmlEncode(entity.Name));
            // Argument holds XML, which FormatXml flattens into bracketed pairs before encoding.
            body = body.Replace("<%= ViewBag.Argument %>", WebUtility.HtmlEncode(FormatXml(entity.Argument)));
            body = body.Replace("<%= ViewBag.PId %>", WebUtility.HtmlEncode(entity.PId));
            body = body.Replace("<%= ViewBag.Messsage %>", WebUtility.HtmlEncode(entity.Messsage));
            body = body.Replace("<%= ViewBag.Category %>", WebUtility.HtmlEncode(entity.Category));
            body = body.Replace("<%= ViewBag.Namespace %>", WebUtility.HtmlEncode(entity.Namespace));
            // The QueryCode placeholder is blanked regardless of the log's contents.
            body = body.Replace("<%= ViewBag.QueryCode %>", "");
            body = body.Replace("<%= ViewBag.ReportName %>", WebUtility.HtmlEncode(reportName));
            // The three timestamps are formatted day first with a 24-hour clock and are not
            // HTML-encoded.
            body = body.Replace("<%= ViewBag.SubmitDateTime %>", entity.SubmitDateTime.Value.ToString("dd/MM/yyyy HH:mm:ss"));
            body = body.Replace("<%= ViewBag.CompleteDateTime %>", entity.CompleteDateTime.Value.ToString("dd/MM/yyyy HH:mm:ss"));
            body = body.Replace("<%= ViewBag.RunDateTime %>", entity.RunDateTime.Value.ToString("dd/MM/yyyy HH:mm:ss"));
            body = body.Replace("<%= ViewBag.Duration %>", entity.Duration == null ? "" : entity.Duration.ToString());

            return body;
        }

        /// <summary>
        /// Walks every leaf element in document order and emits "[name : value] " pairs, so
        /// &lt;a&gt;&lt;X&gt;1&lt;/X&gt;&lt;Y&gt;2&lt;/Y&gt;&lt;/a&gt; gives "[X : 1] [Y : 2] ".
        /// Repeated names get the suffixes _0, _1 and so on, counted against names already stored.
        /// Sql, ReportId and Service leaves, empty values, and the listed dates that parse to
        /// MinValue or earlier are left out. XDocument.Parse throws XmlException when data is not
        /// well-formed.
        /// </summary>
        private string FormatXml(string data)
        {
            var strResult = "";

            var xDoc = XDocument.Parse(data);

            var dicResult = new Dictionary<string, string>();
            foreach (var elem in xDoc.Descendants().Where(p => !p.HasElements))
            {
                var i = 0;
                var columnName = elem.Name.LocalName;
                // A skipped leaf is never stored, so a later leaf with the same name keeps the
                // plain name.
                while (dicResult.ContainsKey(columnName))
                    columnName = elem.Name.LocalName + "_" + i++;

                // Skip SQL value and empty
                if (columnName.Equals("Sql"))
                    continue;

                if (columnName.Trim().Equals("ReportId"))
                    continue;

                if (columnName.Trim().Equals("Service"))
                    continue;

                // StartDate, EndDate and TerminatedDate are dropped when ToDateTime yields
                // MinValue or less; otherwise their raw text is kept, not the parsed date.
                if (columnName.Trim().Equals("StartDate") || columnName.Trim().Equals("EndDate") || columnName.Trim().Equals("TerminatedDate"))
                {
                    var dateValue = elem.Value.ToDateTime();
                    if (dateValue <= DateTime.MinValue)
                        continue;
                }

                if (!string.IsNullOrEmpty(elem.Value))
                    dicResult.Add(columnName, elem.Value);
            }

            foreach (var dic in dicResult)
                strResult += "[" + dic.Key + " : " + dic.Value + "] ";

            return strResult;
        }

        /// <summary>
        /// Sets the item's Url to null through a BaseDataItem cast rather than the LogReportItem
        /// cast used elsewhere.
        /// </summary>
        public override void SetUrl(IItem iitem)
        {
            ((BaseDataItem)iitem).Url = null;
        }

        #endregion
    }
}
