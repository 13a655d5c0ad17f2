/*
 * Builds Office 365 records from an item, hands them to Office365Manager for sending, and reports
 * the outcome as a ResultItem. Subclasses override GetRecords to build the records and
 * GetReturnIds to build the Data string. Upload calls GetRecords first and calls GetReturnIds only
 * after the send reports success. The base versions yield no records and an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Office365
{
    public class BaseOffice365 : BaseHandler
    {
        public BaseToken Token { get; set; }

        public BaseOffice365(CredentialToken credential) : base(credential)
        {
        }

        public BaseOffice365(CredentialToken credential, BaseToken token) : base(credential)
        {
            Token = token;
        }

        /// <summary>
        /// 오피스 365 전송 대상 리스트 획득
        /// </summary>
        public virtual IEnumerable<Office365Record> GetRecords(IItem iitem)
        {
            return Enumerable.Empty<Office365Record>();
        }

        /// <summary>
        /// JSON결과에 나올 Returnid배열 획득
        /// </summary>
        public virtual string GetReturnIds(IItem iitem, IEnumerable<Office365Record> records)
        {
            return "";
        }

        /// <summary>
        /// 오피스 365 전송
        /// </summary>
        public virtual ResultItem Upload(IItem iitem)
        {
            var ret = new ResultItem();

            try
            {
                // The item must be a BaseDataItem. Any other IItem makes this cast throw, and the
                // catch below turns that into Status -1 with the exception text.
                var templateId = ((BaseDataItem) iitem).TemplateId;
                var templateId2 = ((BaseDataItem) iitem).TemplateId2;
                var loginId = ((BaseDataItem) iitem).LoginId;
                var userId = ((BaseDataItem) iitem).EmpNo;
                var key1 = ((BaseDataItem) iitem).Key1;
                var key2 = ((BaseDataItem) iitem).Key2;
                var key3 = ((BaseDataItem) iitem).Key3;
                var type = ((BaseDataItem) iitem).Type;
                var location = ((BaseDataItem) iitem).Location;
                var action = ((BaseDataItem) iitem).Action;
                var async = ((BaseDataItem) iitem).Async;
                var asyncRetry = ((BaseDataItem) iitem).AsyncRetry;
                var asyncDuration = ((BaseDataItem) iitem).AsyncDuration;
                var nonHttp = ((BaseDataItem) iitem).NonHttp;

                // The same records sequence goes to the manager and later to GetReturnIds, so both
                // see what this call produced.
                var records = GetRecords(iitem);

                var item = new Office365Item
                {
                    Async = async,
                    AsyncRetry = asyncRetry,
                    AsyncDuration = asyncDuration,
                    Records = records
                };

                var manager = new Office365Manager(CredentialToken);

                // When Async is set, Send returns true as soon as the work is queued. Status 1 and
                // the return ids then only mean the upload was started, not that it finished.
                var result = manager.Send(item);

                if (!result)
                {
                    ret.Status = -1;
                    ret.Message = manager.Message;
                }
                else
                {
                    ret.Status = 1;
                    ret.Data = GetReturnIds(iitem, records);
                }
            }
            catch (Exception e)
            {
                // Any failure, including one thrown by a subclass override, ends here with Status
                // -1 and the full exception text as the message.
                ret.Status = -1;
                ret.Message = e.ToString();
            }

            return ret;
        }
    }
}
