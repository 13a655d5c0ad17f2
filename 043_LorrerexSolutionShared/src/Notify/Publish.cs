/*
 * Builds the mail for a publish event. Subject, sender and recipients come straight from the
 * item's mail setup, and the view model for the Publish.aspx template adds the publish record's
 * date, status, item and description to the base values. Each override first casts the incoming
 * IItem to PublishItem, so any other item type fails with an InvalidCastException.
 */
namespace Lorrerex.Solution.Shared.Notify;

using System;
using Lorrerex.Shared.Interfaces;
using System.Collections.Generic;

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

public class Publish : Notify
{
    public Publish(CredentialToken credential) : base(credential) { }
    public Publish(CredentialToken credential, BaseToken token) : base(credential, token) { }

    public override string TemplateName { get { return "Publish.aspx"; } }

    public override string GetSubject(IItem iitem)
    {
        PublishItem item = (PublishItem)iitem;
        return item.MailSetup.Subject;
    }

    public override string GetFrom(IItem iitem)
    {
        PublishItem item = (PublishItem)iitem;
        return item.MailSetup.From;
    }

    public override string GetTo(IItem iitem)
    {
        PublishItem item = (PublishItem)iitem;
        return item.MailSetup.To;
    }

    public override Object GetViewBag(IItem iitem)
    {
        PublishItem item = (PublishItem)iitem;
        dynamic ViewBag = base.GetViewBag(iitem);
        // The date is formatted with ToShortDateString, so its format follows the current culture
        // and the time of day is dropped.
        ViewBag.Date = item.Publish.Date.ToDateTime().ToShortDateString();
        ViewBag.Status = item.Publish.Status;
        ViewBag.Item = item.Publish.Item;
        ViewBag.Description = item.Publish.Description;
        return ViewBag;
    }
}
