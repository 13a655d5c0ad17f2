/*
 * Mails an employee a credential through the SendP.aspx template. The recipient is looked up by
 * employee number. The view model carries the employee's name, alias and password, and SetUrl puts
 * the employee number into the url's user id. LoadMailConfig queries for a mail configuration with
 * module System and value Password, and calls CreateMailConfig to insert one only when none is
 * found, so repeated calls add no duplicates.
 */
namespace Lorrerex.Solution.Shared.Notify;

using System;
using Lorrerex.Shared.Interfaces;
using System.Data;

using Misc;
using Shared;
using Shared.Items;
using Shared.Tokens;
using Shared.Params;
using Shared.Handlers;
using Shared.Entities;
using Shared.Adapters;
using Shared.Interfaces;

using Dictionary = System.Collections.Generic.Dictionary<string, object>;

public class SendP : Notify
{
    public SendP(CredentialToken credential) : base(credential) { }
    public SendP(CredentialToken credential, BaseToken token) : base(credential, token) { }

    public override string TemplateName { get { return "SendP.aspx"; } }

    public override string GetTo(IItem iitem)
    {
        PItem item = (PItem)iitem;
        return this.EmpEmail[item.EmpNo];
    }

    public override Object GetViewBag(IItem iitem)
    {
        PItem item = (PItem)iitem;
        string EmpName = Emp[item.EmpNo].EmpName;
        string EmpAlias = Emp[item.EmpNo].EmpAlias;
        dynamic ViewBag = base.GetViewBag(iitem);
        // For example, a PasswordType of "PIN" gives the title "The PIN is as below - ".
        ViewBag.Title = $"The {item.PasswordType} is as below - ";
        ViewBag.EmpNo = item.EmpNo;
        ViewBag.EmpName = EmpName;
        ViewBag.EmpAlias = EmpAlias;
        ViewBag.Pwd = item.Password;
        return ViewBag;
    }

    public int LoadMailConfig()
    {
        MailConfigParam Param = new()
        {
            Query = { Module = "System", Value = "Password" }
        };

        DataTable Table = new MailConfigAdapter(DbPointer).Open(Param);
        // Returns 0 as soon as any matching row exists. Otherwise the insert's result is returned.
        if (Table.Rows.Count > 0) return 0;

        return CreateMailConfig();
    }

    public int CreateMailConfig()
    {
        MailConfigEntity Entity = new()
        {
            Module = "System",
            Flow = "System".ToLower(),
            Value = "Password",
            Subject = "Credential Info",
            From = "postmaster@mailhost.example",
            Template = "SendP.aspx",
            Active = "1"
        };

        return new MailConfigHandler(CredentialToken).Insert<MailConfigEntity>(Entity);
    }

    public override void SetUrl(IItem iitem)
    {
        SignInToken Token = (SignInToken)this.Token;
        PItem item = (PItem)iitem;

        // The base url is set up first, so that the employee number assigned next is the value
        // that remains in Url.UserId.
        base.SetUrl(iitem);
        ((BaseDataItem)iitem).Url.UserId = item.EmpNo;
    }
}
