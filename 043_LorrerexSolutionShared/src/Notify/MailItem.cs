/*
 * Carries one outgoing mail through MailManager: template inputs (ViewBag, Model, Template), flags
 * that choose rendering, synchronous or background sending and insert-or-update logging, and the
 * keys copied into the mail log.
 */
using System.Collections.Generic;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Shared.Notify
{
    public class MailItem : MailUtil.Item
    {
        public string Template { get; set; }

        public string LoginId;
        public string EmpNo;
        public int? Id;

        // link id
        public string RecordId;

        // base foreignkey key
        public string Key1;
        public string Key2;
        public string Key3;

        public string Type;
        public string Location;
        public string Action;

        // object for template to render model
        public dynamic ViewBag
        { get; set; }

        // model for template to render model
        public IEnumerable<BaseEntity> Model
        { get; set; }

        public string Url;

        public bool Resent;
        public bool LogResent;

        public bool Async;

        /// <summary>
        /// AsyncRetry is the total number of send attempts and AsyncDuration the pause in seconds
        /// between them, so the defaults give at most 3 attempts with 5 s waits.
        /// </summary>
        public int AsyncRetry = 3;
        public int AsyncDuration = 5;

        public bool NonHttp;

        public string TemplateId { get; set; }
        public string TemplateId2 { get; set; }

        public bool ExportFile { get; set; }
    }
}
