/*
 * Builds the mail announcing a generated report: sender, recipient and attachment come straight
 * from the LogReportItem, and the body is the base template text with its ViewBag placeholders
 * replaced. GetBody looks up the report log record by the item's Id through ReportLogHandler and
 * fills the placeholders from it, flattening the stored XML arguments with FormatXml. Members that
 * read the item cast it, so they need a LogReportItem (a BaseDataItem for SetUrl) and throw
 * InvalidCastException otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Notify
{
    public class LogReport : Notify
    {
        public LogReport(CredentialToken credential): base(credential)
        {

        }

        public override string TemplateName
        {
            get
            {
                return "LogReport.aspx";
            }
        }

        public override string GetSubject(IItem iitem)
        {
            return "Report has been generated successfully";
        }

        public override string GetFrom(IItem iitem)
        {
            var itm = (Items.LogReportItem)iitem;
            return itm.Sender;
        }

        public override List<Tuple<byte[],string >> GetAttachment(IItem iitem, Approver approver = null)
        {
            var itm = (Items.LogReportItem)iitem;
            // The item's pair holds the name first and the bytes second; it is flipped into the
            // bytes-then-name order that is returned, as a single attachment.
            return new List<Tuple<byte[], string >> { new Tuple<byte[], string >(itm.Attachment.Item2,itm.Attachment.Item1) };
        }

        public override string GetTo(IItem iitem)
        {
            var itm = (Items.LogReportItem)iitem;
            return itm.Employee.EmailAddress;
        }

        public override string GetBody(IItem iitem)
        {
            var item = (Items.LogReportItem)iitem;
            var r = base.GetBody(iitem);
            var p = new Params.ReportLogParam();
            p.Query.Id = item.Id;
            var x = new ReportLogHandler(CredentialToken);
            var entity = x.GetEntity(p);
            // Values are HTML-encoded, so characters such as < or & in the record appear as text
            // instead of being read as markup.
            r = r.Replace("<%= ViewBag.LoginId %>", WebUtility.HtmlEncode(entity.LoginId));
            r = r.Replace("<%= ViewBag.EmpNo %>", WebUtility.HtmlEncode(entity.EmpNo));
            r = r.Replace("<%= ViewBag.Role %>", WebUtility.HtmlEncode(entity.Role));
            r = r.Replace("<%= ViewBag.Module %>", WebUtility.HtmlEncode(entity.Module));
            r = r.Replace("<%= ViewBag.Period %>", WebUtility.HtmlEncode(entity.Period));
            r = r.Replace("<%= ViewBag.Value %>", WebUtility.HtmlEncode(entity.Value));
            r = r.Replace("<%= ViewBag.Name %>", WebUtility.HtmlEncode(entity.Name));
            r = r.Replace("<%= ViewBag.Argument %>", WebUtility.HtmlEncode(FormatXml(entity.Argument)));
            r = r.Replace("<%= ViewBag.PId %>", WebUtility.HtmlEncode(entity.PId));
            r = r.Replace("<%= ViewBag.Messsage %>", WebUtility.HtmlEncode(entity.Messsage));
            r = r.Replace("<%= ViewBag.Category %>", WebUtility.HtmlEncode(entity.Category));
            r = r.Replace("<%= ViewBag.Namespace %>", WebUtility.HtmlEncode(entity.Namespace));
            r = r.Replace("<%= ViewBag.QueryCode %>", "");
            // The date casts need the record to carry these values, since casting a null DateTime?
            // throws; they are written as day/month/year with 24-hour time to the second.
            r = r.Replace("<%= ViewBag.SubmitDateTime %>", ((DateTime)entity.SubmitDateTime).ToString("dd/MM/yyyy HH:mm:ss"));
            r = r.Replace("<%= ViewBag.CompleteDateTime %>", ((DateTime)entity.CompleteDateTime).ToString("dd/MM/yyyy HH:mm:ss"));
            r = r.Replace("<%= ViewBag.RunDateTime %>", ((DateTime)entity.RunDateTime).ToString("dd/MM/yyyy HH:mm:ss"));
            r = r.Replace("<%= ViewBag.Duration %>", !entity.Duration.HasValue ? "" : entity.Duration.ToString());

            return r;
        }
        private string FormatXml(string data)
        {
           string xml="" ;
            // A null or malformed argument string makes Parse throw, and that exception is not
            // caught here or in GetBody.
            var rootArg = System.Xml.Linq.XDocument.Parse(data);
            var dict = new Dictionary<string, string>();
            foreach (var node in rootArg.Descendants().Where(p => !p.HasElements))
            {
                var i = 0;
                var key = node.Name.LocalName;
                // Repeated leaf names get a numeric suffix: three elements named Name become Name,
                // Name_0 and Name_1, since i starts at 0 for each node and climbs until a free key
                // is found.
                while (dict.ContainsKey(key))
                    key = node.Name.LocalName + "_" + (i++);
                // A skipped Sql key is never added, so every later Sql element also resolves to
                // plain Sql and is skipped too.
                if (key.Equals("Sql"))
                    continue;
                dict.Add(key, node.Value);
            }
               
            // The output is a space-separated run of pairs such as [Name : x] [Name_0 : y] .
            foreach (var kv in dict)
                xml = xml + "[" + kv.Key + " : " + kv.Value + "] ";
            return xml;
        }

        public override void SetUrl(IItem iitem)
        {
            var item = (Items.BaseDataItem)iitem;
            item.Url = null;
        }
    }


}
