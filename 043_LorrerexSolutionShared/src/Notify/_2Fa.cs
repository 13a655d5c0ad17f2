/*
 * Sends one-time-password emails for two-factor sign-in and makes sure a mail configuration row
 * exists for them. GetTo and GetSubSubject return values set on the instance first and fall back
 * otherwise. GetViewBag adds employee details and the password to the base view data.
 * LoadMailConfig looks for an existing System/2FA configuration and calls CreateMailConfig to
 * insert one only when none is found.
 */
using System;
using System.Data;
using System.Reflection;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.PayrollMerge;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Notify
{
    public class _2Fa : Notify
    {
        public _2Fa(CredentialToken credential)
            : base(credential)
        {
        }
        public _2Fa(CredentialToken credential, BaseToken token)
            : base(credential, token)
        {
        }

        /// <summary>
        /// Declared with new, so it hides the base To: code holding this object as a Notify reads
        /// the base property, while GetTo reads this one.
        /// </summary>
        public new string To { get; set; }
        public string SubSubject { get; set; }

        public override string TemplateName
        {
            get
            {
                return "2FA.aspx";
            }
        }

        public override string GetSubSubject(IItem iitem)
        {
            if (!string.IsNullOrEmpty(SubSubject))
                return SubSubject;
            return base.GetSubSubject(iitem);
        }
        public override string GetTo(IItem iitem)
        {
            // The cast throws InvalidCastException if the item is not a PItem.
            PItem item = (PItem)iitem;
            if (!string.IsNullOrEmpty(To))
                return To;
            // The EmpEmail lookup runs even when a branch below replaces it. Users get the admin
            // address, PayrollLogin items get the e-payroll address, and all others keep this one.
            string to = EmpEmail[item.EmpNo];
            if (item.IsUser)
                to = new AdminHandler(CredentialToken).GetEmail(item.EmpNo);
            else if (item.LoginMethod == "PayrollLogin")
                to = new EPayrollHandler(CredentialToken).GetEmail(item.EmpNo);
            return to;
        }
        public override object GetViewBag(IItem iitem)
        {
            PItem item = (PItem)iitem;
            // Emp is indexed twice with the same EmpNo.
            string empName = Emp[item.EmpNo].EmpName;
            string empAlias = Emp[item.EmpNo].EmpAlias;
            dynamic viewBag = base.GetViewBag(iitem);
            viewBag.EmpNo = item.EmpNo;
            viewBag.EmpName = empName;
            viewBag.EmpAlias = empAlias;
            viewBag.Pwd = item.Password;
            // A null or empty ExpiredMinutes becomes the string "2"; a value such as "5" passes
            // through unchanged.
            viewBag.ExpiredMinutes = (string.IsNullOrEmpty(item.ExpiredMinutes)) ? "2" : item.ExpiredMinutes;
            return viewBag;
        }

        public int LoadMailConfig()
        {
            MailConfigParam p = new MailConfigParam();
            p.Query.Module = "System";
            p.Query.Value = "2FA";
            DataTable dt = new MailConfigAdapter(this.DbPointer).Open(p, null);
            // Returns 0 when any matching row exists, so repeated calls insert nothing more.
            if (dt.Rows.Count > 0)
                return 0;
            int affectedRowCount = 0;
            affectedRowCount += CreateMailConfig();
            return affectedRowCount;
        }
        public int CreateMailConfig()
        {
            MailConfigEntity e = new MailConfigEntity();
            e.Module = "System";
            // Flow is stored lowercased as "system", while Module keeps "System".
            e.Flow = "System".ToLower();
            e.Value = "2FA";
            e.Subject = "One Time Password";
            e.From = "postmaster@mailhost.example";
            e.Template = "2FA.aspx";
            e.Active = "1";

            // Returns the handler's affected row count unchanged.
            int affectedRowCount = new MailConfigHandler(CredentialToken).Insert(e, false);
            return affectedRowCount;
        }
    }
}
