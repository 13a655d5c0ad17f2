/*
 * Wraps MailLogAdapter for reading, inserting and updating mail log rows, and each call builds a
 * fresh adapter from the handler's DbPointer. The second constructor can switch both the
 * credential token and DbPointer to another company before any query runs. An extra Insert
 * overload records sign-in and sign-out entries through the base class's generic Insert rather
 * than through the mail log adapter.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class MailLogHandler : BaseHandler
    {
        public MailLogHandler(CredentialToken credentialToken) : base(credentialToken) {}

        public MailLogHandler(CredentialToken credentialToken, bool mergeCom) : base(credentialToken)
        {
            //Get company code
            var param = new ParamParam
            {
                Field = ParamParam.Fields.Token,
                Query = { Module = credentialToken.Module, Code = "merged_company" }
            };
            // The lookup runs with the token as passed in, before any company override, and uses
            // the token's module with the fixed code "merged_company".
            var ent = new ParamHandler(credentialToken).GetEntity(param);
            // Only a non-empty Value1 replaces the company; otherwise the token keeps its own
            // company.
            if (!string.IsNullOrEmpty(ent.Value1))
            {
                CredentialToken.Company = ent.Value1;
                // Setting DbPointer as well as the token means every adapter this handler builds
                // afterwards receives the merged company.
                DbPointer.Company = ent.Value1;
            }
        }

        //Get
        public DataTable Get(MailLogParam param) => new MailLogAdapter(DbPointer).Open(param);

        public MailLogEntity GetEntity(MailLogParam param) => Get(param).ToClass<MailLogEntity>();

        public IEnumerable<MailLogEntity> GetEntities(MailLogParam param) => Get(param).ToCollection<MailLogEntity>();

        //Insert
        public int Insert(MailLogEntity ent)
        {
            var rst = new MailLogAdapter(DbPointer).Insert(ent);
            return rst;
        }

        /// <summary>
        /// A sign-in or sign-out of a user, logged in LOG_LOCATION.
        /// </summary>
        public int Insert(string module, string userId, string location, string action, string result, string ip)
        {
            // The user id fills both LoginId and EmpNo. Date and Time come from two separate reads
            // of the clock, and Time is cut to hours and minutes, for example 14:07.
            return Insert<LocationEntity>(new LocationEntity { Module = module, LoginId = userId, EmpNo = userId, Location = location, Action = action, Result = result, Ip = ip, Date = System.DateTime.Now, Time = System.DateTime.Now.ToString("HH:mm").ToTime() });
        }

        //Update
        public int Update(MailLogEntity ent)
        {
            // A missing Id stops before any adapter call and returns -1 with ErrMsg set.
            if (ent.Id == null)
            {
                ErrMsg = "Record Id is missing.";
                return -1;
            }

            var rst = new MailLogAdapter(DbPointer).Update(ent);
            return rst;
        }
    }
}
